/*
 * Handles task events: it opens the task list, passes completed tasks to the currency manager, and
 * spends stars on a task picked in the list or through a ClickTaskInList event. When the pick
 * comes with a transform, a hub effect is applied per star with that transform before the star is
 * spent; the ClickTaskInList event passes none, so it spends at once.
 */
namespace Main.CustomEvents
{ // Shortcuts: m_.
    using CustomEvents.EventReciverInterfaces;
    using GameUI.GameHub;
    using GameUI.TaskListPopup;
    using Rooms.Tasks;
    using UnityEngine;

    public class TaskEventManager : MonoBehaviour, IGameEventReceiver<TaskEvent>
    {
        [SerializeField] private TaskListUI    m_taskListPopupPrefab;
        [SerializeField] private Currencies.CurrencyManager m_currencyManager;
        [SerializeField] private UICoordinator m_uiCoordinator;
        private TaskListUI m_taskListPopup;

        private void Awake()
        {
            GameEventManager.RegisterForEvents(this);
        }

        public void OnEventReceived(TaskEvent eventData)
        {
            if (eventData.IsEventType(TaskEvent.eTaskEventType.ShowTaskList))
            {
                OnShowTaskList();
            }
            else if (eventData.IsEventType(TaskEvent.eTaskEventType.TaskCompleted))
            {
                // The payload goes through an as-cast, so a payload of another type reaches
                // CompleteTask as null.
                m_currencyManager.CompleteTask(eventData.GetPayloadAs<RoomTask>());
            }
            else if (eventData.IsEventType(TaskEvent.eTaskEventType.ClickTaskInList))
            {
                var task = eventData.GetPayloadAs<RoomTask>();
                if (task != null)
                {
                    OnClickTaskInTaskList(task, null);
                }
            }
        }

        private void OnShowTaskList()
        {
            m_taskListPopup = m_uiCoordinator.Open<TaskListUI>(m_taskListPopupPrefab);
            m_taskListPopup.OnClose = () => m_uiCoordinator.Close(m_taskListPopup);
            m_taskListPopup.OnTaskSelected = OnClickTaskInTaskList;
            m_taskListPopup.Setup();
            m_uiCoordinator.HubShow(HubUI.eHubElements.PrestigeUI | HubUI.eHubElements.StarVaultUI | HubUI.eHubElements.EnergyUI, additive: false);
        }

        private void OnClickTaskInTaskList(RoomTask task, Transform t)
        {
            if (m_currencyManager.CanSpendStarOnTask(task))
            {
                float delay = 0f;
                // Whatever RequiredStars is, SpendStar is called once, on the last index; with 0
                // or fewer required, the loop never runs and nothing is spent.
                for (int i = 0; i < task.RequiredStars; i++)
                {
                    // Copied per iteration so each lambda keeps its own index instead of sharing
                    // the single loop variable and seeing its final value.
                    int finalIndex = i;
                    if (t != null)
                    {
                        m_uiCoordinator.ApplyHubEffect(HubUI.eHubElements.StarVaultUI, t, () =>
                                                                           {
                                                                               if (finalIndex == task.RequiredStars - 1)
                                                                               {
                                                                                   m_uiCoordinator.Close(m_taskListPopup); // might be null here, but whatevs
                                                                                   task.SpendStar();
                                                                               }
                                                                           }, delay);
                        // Effects are staggered by 0.2 seconds; with 3 stars the delays are 0, 0.2
                        // and 0.4, and only the third callback closes the list and spends the
                        // star.
                        delay += 0.2f;
                    }
                    else if (finalIndex == task.RequiredStars - 1)
                    {
                        task.SpendStar();
                    }
                }
            }
            else
            {
                // A task that cannot be paid for just closes the list.
                m_uiCoordinator.Close(m_taskListPopup); // might be null here, but whatevs
            }
        }
    }
}
