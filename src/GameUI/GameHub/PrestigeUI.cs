/*
 * Displays prestige level and XP progress as text and a fill bar, with particle effects when
 * progress changes and at level-up. Setup measures the bar width once and registers for
 * SaveSystemEvent, whose Loaded payload decides visibility. UpdateUI then redraws everything on
 * each call.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.GameHub
{
  public class PrestigeUI : MonoBehaviour, IUnlockableGraphic, IGameEventReceiver<SaveSystemEvent>
  {
    [SerializeField]
    private ParticleSystem m_fillBarFX;
    [SerializeField]
    private ParticleSystem m_levelUpFX;
    [SerializeField]
    private Text m_currentPrestigeLevel;
    [SerializeField]
    private Text m_currentPrestigeProgress;
    [SerializeField]
    private Image m_progress;
    /// <summary>
    /// Bar width captured in Setup; the fill effect travels along it.
    /// </summary>
    private float m_progressWidth;
    private float m_previousPrestigeProgress;
    private bool m_isVisible;

    public void Setup(int currentPrestigeLevel, int currentPrestigeProgress, int totalXpNeeded)
    {
      this.m_progressWidth = this.m_progress.GetComponent<RectTransform>().sizeDelta.x;
      this.UpdateUI(currentPrestigeLevel, currentPrestigeProgress, totalXpNeeded);
      GameEventManager.RegisterForEvents(this);
    }

    public void UpdateUI(int currentPrestigeLevel, int currentPrestigeProgress, int totalXpNeeded)
    {
      this.m_currentPrestigeLevel.text = currentPrestigeLevel.ToString();
      this.m_currentPrestigeProgress.text = string.Format("{0} / {1}", currentPrestigeProgress, totalXpNeeded);
      this.m_progress.fillAmount = (float) currentPrestigeProgress / (float) totalXpNeeded;
      // Effects run only when progress differs from the last value, which is cast to int before
      // comparing. Setup(0,0,100) therefore plays nothing, because the previous value also starts
      // at 0.
      if (Mathf.Abs((float) (currentPrestigeProgress - (int) this.m_previousPrestigeProgress)) <= Mathf.Epsilon)
        return;
      this.m_previousPrestigeProgress = currentPrestigeProgress;
      this.m_fillBarFX.gameObject.SetActive(true);
      this.m_fillBarFX.Play();
      // The effect follows the end of the fill. At fill 0.4 it sits at 0.4 of the width with z of
      // -6, between -10 when empty and 0 when full.
      this.m_fillBarFX.transform.localPosition = Vector3.Lerp(new Vector3(0.0f, 0.0f, -10f), new Vector3(this.m_progressWidth, 0.0f, 0.0f), this.m_progress.fillAmount);
      // Progress within one of the target, such as 99 of 100, counts as a level-up: the fill
      // effect stops and the level-up effect plays together with its children.
      if (currentPrestigeProgress < totalXpNeeded - 1)
        return;
      this.m_fillBarFX.Stop();
      this.m_levelUpFX.Play(true);
    }

    public bool IsUnlocked
    {
      get
      {
        return this.m_isVisible;
      }
      set
      {
        this.m_isVisible = value;
        this.gameObject.SetActive(this.m_isVisible);
      }
    }

    public void OnEventReceived(SaveSystemEvent eventData)
    {
      if (!eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.Loaded))
        return;
      this.IsUnlocked = eventData.GetPayloadAs<SaveModel>().GetIsPrestigeVisible();
    }
  }
}
