/*
 * Shows one detail row for each harvest goal of the current board and keeps each row's remaining
 * count up to date. Enabling starts a rebuild coroutine: it clears the layout grid, waits for the
 * frame to end, creates one row per goal and lays the rows out. Update then refreshes every row
 * each frame, and starts a new rebuild whenever the number of rows no longer matches the number of
 * goals.
 */
using System.Collections;
using System.Collections.Generic;
using static GameRules;
using UnityEngine;
using Utilities.SingletonPattern;

public class ShowHarvestDetails : MonoBehaviour
{
    [SerializeField] private GameObject m_harvestDetailsPrefab;
    [SerializeField] private LayoutGrid m_layoutGrid;
    private GameBoard m_boardController;

    private List<GameObject> m_createdObjects = new List<GameObject>();
    /// <summary>
    /// True while a rebuild runs, so that Update does not start a second rebuild meanwhile.
    /// </summary>
    private bool m_isRefreshing;

    private GameScreen m_gameScreenReference;
	
    // Use this for initialization
    void Awake()
    {
        if (m_gameScreenReference == null)
        {
            m_gameScreenReference = GetComponentInParent<GameScreen>();
        }
    }

    void Refresh()
    {
        StartCoroutine(ClearAndRefreshLayoutGrid());
    }

    IEnumerator ClearAndRefreshLayoutGrid()
    {
        m_isRefreshing = true;
        // When the grid is inactive, nothing is built, so the counts stay mismatched and the next
        // Update asks for another rebuild.
        if (gameObject.activeInHierarchy && m_layoutGrid.gameObject.activeInHierarchy)
        {
            m_layoutGrid.ClearChildren();

            m_createdObjects.Clear();

            yield return new WaitForEndOfFrame();

            RuleData ruleData = m_gameScreenReference.CurrentBoard.m_ruleData;
            for (int i = 0; i < ruleData.m_harvestTargets.Length; i++)
            {
                GameObject harvestObject = Instantiate(m_harvestDetailsPrefab);
                harvestObject.transform.parent = m_layoutGrid.transform;
                harvestObject.transform.localScale = m_harvestDetailsPrefab.transform.localScale;
                m_createdObjects.Add(harvestObject);
            }
            UpdateChildren();
            m_layoutGrid.RepositionChildren();
        }
        m_isRefreshing = false;
        yield return null;
    }
                

    void UpdateChildren()
    {
        int childIndex = 0;

        RuleData ruleData = m_gameScreenReference.CurrentBoard.m_ruleData;

        if (m_createdObjects.Count != ruleData.m_harvestTargets.Length)
        {
            if (!m_isRefreshing)
            {
                Refresh();
                return;
            }
        }

        foreach (RuleData.HarvestTarget target in ruleData.m_harvestTargets)
        {
            // Only the first harvestable reference of each goal is used, both to find its tracker
            // and to set up the row.
            GameRuleHarvest.HarvestTargetTracker tracker = SingletonManager.Get<GUIGameInterface>().GetTrackerForHarvestable((Harvestable)target.m_harvestableREFs[0]);
            var remaining = tracker.GetRemaining();

            // During a rebuild, the row list can be shorter than the goal list; extra goals are
            // skipped rather than read past the end of the list.
            if (m_createdObjects.Count > childIndex)
            {
                m_createdObjects[childIndex].GetComponent<HarvestTypeDetails>().SetUpFor(target.m_harvestableREFs[0].Get(), remaining, tracker.SmartCounter);
                childIndex++;
            }
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateChildren();
    }
}
