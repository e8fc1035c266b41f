/*
 * Fills the level list with one item per level of the current room. It then scrolls to the last
 * unlocked level and keeps the scroll view disabled for a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.LevelListPopup
{
    public class LevelListUI : UIScreen
    {
        [SerializeField]
        private Button m_closeButton;

        [SerializeField] private Text m_titleLabel;

        [SerializeField] 
        private VerticalLayoutGroup m_roomListGroup;

        [SerializeField] 
        private RectTransform m_levelListGroup;

        [SerializeField]
        private LevelItemUI m_levelItemPrefab;

        [SerializeField] 
        private RoomItemUI m_roomItemPrefab;

        [SerializeField] 
        private ScrollRect m_scrollRect;

        public override bool KeepAlive
        {
            get { return false; }
        }

        public UnityEngine.Events.UnityAction<LevelReference> OnLevelSelected;
        public UnityEngine.Events.UnityAction OnClose;
        
        public void Setup()
        {
            RectTransform rect = null;
            foreach (LevelReference level in SingletonManager.Get<Levels.LevelManager>().CurrentRoom.Levels)
            {
                LevelItemUI item = Object.Instantiate(m_levelItemPrefab, m_levelListGroup, false);
                // Copies the callback's current value, so OnLevelSelected must be set before
                // Setup.
                item.OnLevelSelected = OnLevelSelected;
                item.Setup(level);
                if(!level.IsLocked)
                {
                    // Overwritten for each unlocked level, so it ends on the last unlocked one in
                    // list order, or stays null if none is unlocked.
                    rect = item.GetComponent<RectTransform>();
                }
            }

            m_closeButton.onClick.AddListener(OnClose);

            m_scrollRect.enabled = false;
            // Forces a layout pass so the new items have their positions before centering.
            Canvas.ForceUpdateCanvases();
            m_scrollRect.CenterOnChild(rect);
            // Invoke calls the method by name after 0.1 seconds, so renaming EnableScrollView
            // breaks this without a compile error.
            this.Invoke("EnableScrollView", 0.1f);
        }

        private void EnableScrollView()
        {
            m_scrollRect.enabled = true;
        }
    }
}
