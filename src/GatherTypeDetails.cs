/*
 * Shows progress toward a gather goal as a bar with reward tier items, plus an icon for each
 * harvestable to collect. Setup clears the previous state, subscribes to the given SmartCounter,
 * spawns reward and gather items, then marks the panel ready for fetching. Counter changes only
 * set a target fraction. Update ramps the bar toward it each frame and passes the matching whole
 * count to each reward item. Awake must create the lists before Setup, since Setup's Reset
 * iterates them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

public class GatherTypeDetails : SmartCounterFetch
{
    [SerializeField]
    private tk2dUIProgressBar m_progressBar;

    [SerializeField]
    private float m_rampTime;
    
    [SerializeField]
    private GameObject m_gatherDetailItemPrefab;

    [SerializeField]
    private Transform m_gatherItemParentTransform;

    [SerializeField]
    private GameObject m_rewardItemPrefab;

    [SerializeField]
    private Transform m_rewardItemParentTransform;

    private List<GatherDetailsItem> m_gatherDetailItems;

    private List<DailyChallengeRewardItem> m_rewardItems;

    /// <summary>
    /// Gap between the bar and its target when the last change arrived; Update covers it in
    /// m_rampTime seconds.
    /// </summary>
    private float m_incrementAmount;
    private float m_targetProgess;

    /// <summary>
    /// Count at which the bar is full, raised to the largest reward tier target.
    /// </summary>
    private int m_maxValue;

    private bool m_initialised;

    private SmartCounter[] m_smartCounter;

    private GameRules.RuleData.GatherTarget m_gatherTarget;

    public override bool ReadyToFetch() {
        return m_initialised;
    }

    public override SmartCounter[] GetSmartCounters() {
        return m_smartCounter;
    }

    /// <summary>
    /// True while the bar is still ramping; the Min clamp in Update makes the bar land exactly on
    /// the target, so this turns false once it arrives.
    /// </summary>
    public bool IsUpdating() {
        return m_progressBar.Value != m_targetProgess;
    }

    public void Setup(GameRules.RuleData.GatherTarget gt, SmartCounter sc) {
        // Unsubscribes from the previous counter and destroys previously spawned items, so calling
        // Setup again does not double the listeners or the items.
        Reset();

        m_gatherTarget = gt;
        m_smartCounter = new SmartCounter[] { sc };

        sc.OnValueChange += UpdateProgress;

        foreach (var tier in m_gatherTarget.m_rewardTiers) {
            if (tier.m_target > m_maxValue) {
                m_maxValue = tier.m_target;
            }
        }

        float barWidth = DisplayUtils.GetRendererBoundsInChildren(m_progressBar.transform).size.x;
        foreach (var tier in m_gatherTarget.m_rewardTiers) {
            float percentage = (float)tier.m_target / (float)m_maxValue;

            Vector3 position = new Vector3(percentage * barWidth, 0, 0);

            GameObject go = Fenlera.SpawningHelper.InstantiateUnderWithIdentityTransforms(m_rewardItemPrefab, m_rewardItemParentTransform);
            go.transform.localPosition = position;

            DailyChallengeRewardItem item = go.GetComponent<DailyChallengeRewardItem>();
            item.Setup(tier);
            m_rewardItems.Add(item);
        }

        foreach (Harvestable h in m_gatherTarget.m_gatherTargetREFs) {
            GameObject go = Fenlera.SpawningHelper.InstantiateUnderWithIdentityTransforms(m_gatherDetailItemPrefab, m_gatherItemParentTransform);

            GatherDetailsItem item = go.GetComponent<GatherDetailsItem>();

            item.SetUpFor(h);

            m_gatherDetailItems.Add(item);
        }

        StartCoroutine(Reposition());

        m_initialised = true;
    }

    /// <summary>
    /// Waits one frame before asking the gather parent's LayoutController to lay out the newly
    /// spawned items.
    /// </summary>
    private IEnumerator Reposition() {
        yield return null;
        m_gatherItemParentTransform.GetComponent<LayoutController>().RepositionChildren();
    }

    private void UpdateProgress(int newValue, int change, bool reset, Transform origin, BoardEffects.EffectColor color) {

        // The new count becomes a fraction of the full value; with 30 collected and a largest tier
        // of 60, the target is 0.5.
        m_targetProgess = (float)newValue / (float)m_maxValue;
        m_incrementAmount = m_targetProgess - m_progressBar.Value;
    }

    private void Reset() {

        if (m_smartCounter != null) {
            m_smartCounter[0].OnValueChange -= UpdateProgress;
        }

        m_targetProgess = 0;
        m_incrementAmount = 0;
        m_progressBar.Value = 0;
        m_maxValue = 0;

        foreach (var item in m_gatherDetailItems) {
            Destroy(item.gameObject);
        }
        m_gatherDetailItems.Clear();

        foreach (var item in m_rewardItems) {
            Destroy(item.gameObject);
        }
        m_rewardItems.Clear();
    }

    private void Awake() {
        m_rewardItems = new List<DailyChallengeRewardItem>();
        m_gatherDetailItems = new List<GatherDetailsItem>();
    }

    /// <summary>
    /// Clearing the flag means the panel reports not ready after being hidden until Setup runs
    /// again.
    /// </summary>
    void OnDisable() {
        m_initialised = false;
    }

    void Update() {
        // Moves a share of the recorded gap each frame: with a gap of 0.5 and m_rampTime of 2, the
        // bar rises 0.25 per second and arrives in 2 s. A lower target is applied at once, because
        // Min then picks the target.
        float increment = (Time.deltaTime * m_incrementAmount) / m_rampTime;
        m_progressBar.Value = Mathf.Min(m_progressBar.Value + increment, m_targetProgess);

        foreach (var reward in m_rewardItems) {
            // Reward items receive the count the bar currently shows, rounded down; with the bar
            // at 0.5 and a full value of 60, each gets 30.
            reward.UpdateScore(Mathf.FloorToInt(m_progressBar.Value * m_maxValue));
        }
    }
}
