/*
 * Row in the task list: shows one room task's text, icon and star cost, and reports clicks through
 * OnTaskSelected.
 */
namespace GameUI.TaskListPopup
{
    using Main.Rooms.Tasks;
    using UnityEngine;
    using UnityEngine.UI;

    public class TaskItemUI : MonoBehaviour
    {
        [SerializeField]
        private Text m_taskTitle;
        [SerializeField]
        private Image m_taskImage;
        [SerializeField]
        private Text m_taskCost;
        [SerializeField]
        private Button m_taskButton;   

        private RoomTask m_task;

        public UnityEngine.Events.UnityAction<RoomTask, Transform> OnTaskSelected;

        public void Setup(RoomTask task)
        {
            m_task = task;
            m_taskTitle.text = task.Description;
            m_taskImage.sprite = task.TaskIcon;
            m_taskCost.text = task.RequiredStars.ToString();
            // The lambda reads OnTaskSelected when the button is clicked, not when Setup runs, so
            // the callback can be assigned after Setup; Find returns null if the button has no
            // "StarIcon" child.
            m_taskButton.onClick.AddListener(() =>
            {
                if (OnTaskSelected != null)
                {
                    OnTaskSelected(m_task, m_taskButton.transform.Find("StarIcon"));
                }
            });
        }
    }
}
