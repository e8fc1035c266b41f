/*
 * Builds the hub's currency and button widgets from prefabs and keeps them in step with game
 * events. Initialise instantiates each widget under this transform, gives it starting values and
 * click callbacks, binds runtime links, and then registers this screen for CurrencyEvent and
 * TaskActionEvent. CurrentFlags records which elements the hub wants shown. Show combines that
 * mask with each widget's own IsUnlocked, which the widgets set for themselves from the loaded
 * save. Currency events refresh the shown balances, and task unlock events add one element to the
 * mask.
 */
using Currencies;
using Main;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.RuntimeLinking;

namespace GameUI.GameHub
{
  public class HubUI : UIScreen, IGameEventReceiver<CurrencyEvent>, IGameEventReceiver<TaskActionEvent>
  {
    [SerializeField]
    private PrestigeUI m_prestigeUIPrefab;
    [SerializeField]
    private StarVaultUI m_starVaultUIPrefab;
    [SerializeField]
    private EnergyUI m_energyUIPrefab;
    [SerializeField]
    private PremiumCurrencyUI m_currencyUIPrefab;
    [SerializeField]
    private CommonMagicUI m_commonMagicUIPrefab;
    [SerializeField]
    private SpecialMagicUI m_specialMagicUIPrefab;
    [SerializeField]
    private ShowLevelListUI m_showLevelListPrefab;
    [SerializeField]
    private ShowTaskListUI m_showTaskListPrefab;
    [SerializeField]
    private GameUI.TaskListPopup.TaskListUI m_taskListPopupPrefab;
    [SerializeField]
    private CanvasGroup m_canvasGroup;
    /// <summary>
    /// Instances are created in Initialise and are null until then, so Show, ApplyHubEffect and
    /// IsUnlocked need Initialise to have run first.
    /// </summary>
    private PrestigeUI m_prestigeUI;
    private StarVaultUI m_starVaultUI;
    private EnergyUI m_energyUI;
    private PremiumCurrencyUI m_currencyUI;
    private CommonMagicUI m_commonMagicUI;
    private SpecialMagicUI m_specialMagicUI;
    private ShowLevelListUI m_showLevelList;
    private ShowTaskListUI m_showTaskList;
    private GameUI.LevelListPopup.LevelListUI m_levelListPopup;
    private GameUI.TaskListPopup.TaskListUI m_taskListPopup;
    /// <summary>
    /// Holds the mask of elements the hub wants visible; it stays Nothing until Show sets it.
    /// </summary>
    private HubUI.eHubElements CurrentFlags;

    public override bool KeepAlive
    {
      get
      {
        return true;
      }
    }

    public void Initialise(MapTemplate room)
    {
      // Each prefab is instantiated with worldPositionStays false, so it keeps its prefab layout
      // relative to this transform.
      this.m_prestigeUI = Instantiate(this.m_prestigeUIPrefab, this.transform, false);
      this.m_starVaultUI = Instantiate(this.m_starVaultUIPrefab, this.transform, false);
      this.m_energyUI = Instantiate(this.m_energyUIPrefab, this.transform, false);
      this.m_currencyUI = Instantiate(this.m_currencyUIPrefab, this.transform, false);
      this.m_commonMagicUI = Instantiate(this.m_commonMagicUIPrefab, this.transform, false);
      this.m_specialMagicUI = Instantiate(this.m_specialMagicUIPrefab, this.transform, false);
      this.m_showLevelList = Instantiate(this.m_showLevelListPrefab, this.transform, false);
      this.m_showTaskList = Instantiate(this.m_showTaskListPrefab, this.transform, false);
      // Values start at zero with an XP target of 100 until a CurrencyEvent carries real balances;
      // PrestigeUI.Setup also measures its bar width here.
      this.m_prestigeUI.Setup(0, 0, 100);
      this.m_starVaultUI.Setup(0);
      this.m_energyUI.Setup(new UnityAction(this.OnGetMoreEnergy));
      this.m_currencyUI.Setup(0, new UnityAction(this.OnGetMoreCurrency));
      this.m_commonMagicUI.Setup(0);
      this.m_specialMagicUI.Setup(0);
      this.m_showLevelList.Setup(new UnityAction(this.OnShowLevelList));
      this.m_showTaskList.Setup(new UnityAction(this.OnShowTaskList));
      // This runs after the instantiations, so links inside the new widgets are found and bound
      // too.
      foreach (ClaimRuntimeLink link in this.GetComponentsInChildren<ClaimRuntimeLink>())
        link.Bind();
      // Registration comes last, so no event reaches this screen before every widget exists.
      GameEventManager.RegisterForEvents(this);
    }

    /// <summary>
    /// Tests for any shared bit, not all of them: with CurrentFlags = EnergyUI (4), HasFlag(TopBar)
    /// gives 4 &amp; 31 = 4, which is true.
    /// </summary>
    public bool HasFlag(HubUI.eHubElements flag)
    {
      return (this.CurrentFlags & flag) != HubUI.eHubElements.Nothing;
    }

    /// <summary>
    /// StarVaultUI and CommonMagicUI fly a graphic toward target. EnergyUI calls finished at once
    /// and ignores target and delay. Any other element does nothing and never calls finished.
    /// </summary>
    public void ApplyHubEffect(HubUI.eHubElements element, Transform target, UnityAction finished = null, float delay = 0.0f)
    {
      switch (element)
      {
        case HubUI.eHubElements.StarVaultUI:
          this.m_starVaultUI.MoveGraphicToTarget(target, finished, delay);
          break;
        case HubUI.eHubElements.EnergyUI:
          if (finished == null)
            break;
          finished();
          break;
        case HubUI.eHubElements.CommonMagicUI:
          this.m_commonMagicUI.MoveGraphicToTarget(target, finished, delay);
          break;
      }
    }

    /// <summary>
    /// Only EnergyUI asks its widget; every other element reports unlocked.
    /// </summary>
    public bool IsUnlocked(HubUI.eHubElements element)
    {
      switch (element)
      {
        case HubUI.eHubElements.EnergyUI:
          return this.m_energyUI.IsUnlocked;
        default:
          return true;
      }
    }

    /// <summary>
    /// Additive mode ORs the new bits in; otherwise the mask is replaced. From TopBar (31),
    /// Show(ShowTaskListUI) makes 95, while Show(ShowTaskListUI, false) leaves 64 and hides the top
    /// bar.
    /// </summary>
    public void Show(HubUI.eHubElements elements, bool additive = true)
    {
      if (!additive)
        this.CurrentFlags = elements;
      else
        this.CurrentFlags |= elements;
      // A widget is active only when both its save-driven IsUnlocked and the mask allow it.
      this.m_prestigeUI.gameObject.SetActive(this.m_prestigeUI.IsUnlocked && this.HasFlag(HubUI.eHubElements.PrestigeUI));
      this.m_starVaultUI.gameObject.SetActive(this.m_starVaultUI.IsUnlocked && this.HasFlag(HubUI.eHubElements.StarVaultUI));
      this.m_energyUI.gameObject.SetActive(this.m_energyUI.IsUnlocked && this.HasFlag(HubUI.eHubElements.EnergyUI));
      this.m_currencyUI.gameObject.SetActive(this.m_currencyUI.IsUnlocked && this.HasFlag(HubUI.eHubElements.PremiumCurrencyUI));
      this.m_commonMagicUI.gameObject.SetActive(this.m_commonMagicUI.IsUnlocked && this.HasFlag(HubUI.eHubElements.CommonMagicUI));
      this.m_showLevelList.gameObject.SetActive(this.m_showLevelList.IsUnlocked && this.HasFlag(HubUI.eHubElements.ShowLevelListUI));
      this.m_showTaskList.gameObject.SetActive(this.m_showTaskList.IsUnlocked && this.HasFlag(HubUI.eHubElements.ShowTaskListUI));
    }

    /// <summary>
    /// Fades the whole hub through the canvas group's alpha only; the flags and active states stay
    /// as they are.
    /// </summary>
    public void Show(bool shouldShow)
    {
      this.m_canvasGroup.alpha = !shouldShow ? 0.0f : 1f;
    }

    private void OnShowTaskList()
    {
      GameEventManager.FireEvent<TaskEvent>(new TaskEvent(TaskEvent.eTaskEventType.ShowTaskList));
    }

    private void OnShowLevelList()
    {
      GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.ShowLevelList));
    }

    private void OnGetMoreCurrency()
    {
      // Reuses the NotEnoughCoins event, with a two-slot array of nulls as its payload.
      GameEventManager.FireEvent<CurrencyEvent>(new CurrencyEvent(CurrencyEvent.eEventInfo.NotEnoughCoins, new object[2]));
    }

    private void OnGetMoreEnergy()
    {
      GameEventManager.FireEvent<CurrencyEvent>(new CurrencyEvent(CurrencyEvent.eEventInfo.GetMoreEnergy));
    }

    private void UpdateCurrencies(CurrencyManager.Currencies currency)
    {
      this.m_starVaultUI.UpdateUI(currency.Stars);
      // The level is shown one higher than stored, so a PrestigeLevel of 0 displays as 1.
      this.m_prestigeUI.UpdateUI(currency.PrestigeLevel + 1, currency.Xp, currency.XpNeeded);
      this.m_currencyUI.UpdateUI(currency.PremiumCurrency);
      // Magic is truncated to int, so 12.9 shows as 12.
      this.m_commonMagicUI.UpdateUI((int) currency.Magic);
      this.m_specialMagicUI.UpdateUI(currency.SpecialMagic);
    }

    /// <summary>
    /// A Currencies payload refreshes every balance. Failing that, a BoxedValue payload updates
    /// only common magic, and any other payload is ignored.
    /// </summary>
    public void OnEventReceived(CurrencyEvent eventData)
    {
      CurrencyManager.Currencies currencies = eventData.GetPayloadAs<CurrencyManager.Currencies>();
      if (currencies != null)
      {
        this.UpdateCurrencies(currencies);
      }
      else
      {
        GameEvent.BoxedValue magic = eventData.GetPayloadAs<GameEvent.BoxedValue>();
        if (magic == null)
          return;
        this.m_commonMagicUI.UpdateUI((int) magic.FloatValue);
      }
    }

    public void OnEventReceived(TaskActionEvent eventData)
    {
      // Only events flagged UnlockedUI count. The first matching unlock type below wins, so one
      // event reveals at most one element. That element is added to the mask without clearing the
      // others, and it still appears only if its own IsUnlocked is true.
      if (!eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockedUI))
        return;
      if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockPrestige))
        this.Show(HubUI.eHubElements.PrestigeUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockCommonMagic))
        this.Show(HubUI.eHubElements.CommonMagicUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockEnergy))
        this.Show(HubUI.eHubElements.EnergyUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockPremiumCurrency))
        this.Show(HubUI.eHubElements.PremiumCurrencyUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockStarVault))
        this.Show(HubUI.eHubElements.StarVaultUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockLevelListButton))
        this.Show(HubUI.eHubElements.ShowLevelListUI, true);
      else if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockTaskListButton))
        this.Show(HubUI.eHubElements.ShowTaskListUI, true);
    }

    /// <summary>
    /// Bit values let elements combine: TopBar is 31, BottomBar is 96 and All is 127. All can refer
    /// to later members because enum members may reference each other in any order.
    /// </summary>
    [Flags]
    public enum eHubElements
    {
      Nothing = 0,
      PrestigeUI = 1,
      StarVaultUI = 2,
      EnergyUI = 4,
      PremiumCurrencyUI = 8,
      CommonMagicUI = 16,
      ShowLevelListUI = 32,
      ShowTaskListUI = 64,
      All = TopBar | BottomBar,
      TopBar = CommonMagicUI | PremiumCurrencyUI | EnergyUI | StarVaultUI | PrestigeUI,
      BottomBar = ShowTaskListUI | ShowLevelListUI,
    }
  }
}
