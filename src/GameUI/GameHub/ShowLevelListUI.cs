/*
 * Wraps the button that opens the level list. Setup passes its clicks to the given callback and
 * registers for save events. A Loaded save sets IsUnlocked from the level list flag, and that
 * setter also turns the GameObject on or off.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI.GameHub
{
  public class ShowLevelListUI : MonoBehaviour, IUnlockableGraphic, IGameEventReceiver<SaveSystemEvent>
  {
    [SerializeField]
    private Button m_onShowLevelListPopup;
    private bool m_isVisible;

    public void Setup(UnityAction OnShowListClicked)
    {
      this.m_onShowLevelListPopup.onClick.AddListener(OnShowListClicked);
      GameEventManager.RegisterForEvents(this);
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
      this.IsUnlocked = eventData.GetPayloadAs<SaveModel>().GetIsLevelListButtonVisible();
    }
  }
}
