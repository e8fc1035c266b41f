/*
 * Represents one level in the level list. Setup shows the level number, the mana progress, a
 * filled or empty star for whether the level was won, the locked or unlocked hierarchy and a
 * fully-completed marker. A pointer click reports the level through OnLevelSelected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.LevelListPopup
{
    public class LevelItemUI : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GameObject m_lockedHierarchy;

        [SerializeField]
        private GameObject m_unlockedHierarchy;

        [SerializeField] 
        private Text m_lockedLevelNumber;

        [SerializeField]
        private GameObject m_fullyCompletedIndicator;
        
        [SerializeField] 
        private Text m_levelNumber;

        [SerializeField]
        private ProgressBarUI m_progressBar;

        [SerializeField] 
        private RectTransform m_starUnfilled;

        [SerializeField]
        private RectTransform m_starFilled;
        
        private LevelReference m_level;

        public UnityEngine.Events.UnityAction<LevelReference> OnLevelSelected;

        public void Setup(LevelReference level)
        {
            m_levelNumber.text = (level.GetIndex() + 1).ToString();
            // Both labels show the same 1-based number, so index 4 shows "5" whichever hierarchy
            // is active.
            m_lockedLevelNumber.text = m_levelNumber.text;
            m_progressBar.gameObject.SetActive(level.TotalAvailableMana > 0);
            m_progressBar.SetProgressNumbers(level.TotalCollectedMana, level.TotalAvailableMana);
            
            m_starFilled.gameObject.SetActive(level.WasLevelWon);
            m_starUnfilled.gameObject.SetActive(!level.WasLevelWon);

            m_level = level;

            m_lockedHierarchy.SetActive(level.IsLocked);
            m_unlockedHierarchy.SetActive(!level.IsLocked);
            m_fullyCompletedIndicator.SetActive(level.IsFullyCompleted);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks on locked or fully completed levels are ignored; only unlocked levels that
            // are not yet fully completed are reported.
            if (!m_level.IsLocked && !m_level.IsFullyCompleted)
            {
                if (OnLevelSelected != null)
                {
                    OnLevelSelected.Invoke(m_level);
                }
            }
        }
    }
}
