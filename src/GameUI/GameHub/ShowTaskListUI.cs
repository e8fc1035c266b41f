/*
 * Wraps the button that opens the task list. Setup passes its clicks to the given callback and
 * registers for save events. A Loaded save sets IsUnlocked from the task list flag, and that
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
  public class ShowTaskListUI : MonoBehaviour, IUnlockableGraphic, IGameEventReceiver<SaveSystemEvent>
  {
    [SerializeField]
    private Button m_onShowTaskListPopup;
    private bool m_isVisible;

    public void Setup(UnityAction OnShowTasksClicked)
    {
      this.m_onShowTaskListPopup.onClick.AddListener(OnShowTasksClicked);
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
      this.IsUnlocked = eventData.GetPayloadAs<SaveModel>().GetIsTaskListButtonVisible();
    }
  }
}
