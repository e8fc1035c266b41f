/*
 * Popup for the current room's tasks. Setup reads the room from the LevelManager singleton and
 * creates one TaskItemUI row per open task. It also fills a progress bar with the stars earned so
 * far against the stars the whole room requires.
 */
namespace GameUI.TaskListPopup
{
    using UnityEngine;
    using UnityEngine.UI;
    using Levels;
    using Main.Rooms.Tasks;
    using Utilities.SingletonPattern;
    public class TaskListUI : UIScreen
    {
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private Text m_roomTitle;
        [SerializeField]
        private Image m_previewImage;
        [SerializeField]
        private ProgressBarUI m_progressBar;
        [SerializeField]
        private TaskItemUI m_taskItemUIPrefab;
        [SerializeField]
        private RectTransform m_listTransform;

        public UnityEngine.Events.UnityAction<RoomTask, Transform> OnTaskSelected;
        public UnityEngine.Events.UnityAction OnClose;

        public override bool KeepAlive
        {
            get
            {
                return false;
            }
        }


        public void Setup()
        {
            var room = SingletonManager.Get<LevelManager>().CurrentRoom;
            m_roomTitle.text = room.RoomName;

            // AddListener stores the OnClose value it has now, so OnClose must be assigned before
            // Setup; assigning it later has no effect on the button.
            m_closeButton.onClick.AddListener(OnClose);
            int starsRequired = 0;
            int starsObjectivesComplete = 0;
            foreach (var task in room.Tasks)
            {
                // Every task adds to the total, including hidden and completed ones, so the bar's
                // maximum is the star cost of the whole room.
                starsRequired += task.RequiredStars;
                if (task.VisibleInTaskList && !task.IsCompleted)
                {
                    var taskUI = GameObject.Instantiate(m_taskItemUIPrefab, m_listTransform, false);
                    taskUI.name = task.Id;
                    // Each row gets a copy of the current OnTaskSelected delegate, so handlers
                    // must be set before Setup creates the rows.
                    taskUI.OnTaskSelected = OnTaskSelected;
                    taskUI.Setup(task);
                }
                else if (task.IsCompleted && task.CountsTowardsProgress)
                {
                    // Example: a completed task costing 3 that counts towards progress, plus an
                    // open task costing 5, gives progress 3 of 8.
                    starsObjectivesComplete += task.RequiredStars;
                }
            }

            m_progressBar.SetProgressPercentage(starsObjectivesComplete, starsRequired);
        }
    }
}
