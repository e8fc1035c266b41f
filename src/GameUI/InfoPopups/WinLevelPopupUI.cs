/*
 * Shows the level-won popup. Setup picks the star or no-star hierarchy depending on whether this
 * is the first win, wires the continue button to OnClose and draws the mana bar. Each UpdateUI
 * call then advances the displayed mana by one.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class WinLevelPopupUI : UIScreen
    {
        [SerializeField]
        private ProgressBarUI m_progressBarUI;

        [SerializeField]
        private Button m_tapToContinue;

        [SerializeField] private RectTransform m_starHierarchy;

        [SerializeField] private RectTransform m_noStarHierarchy;
        
        private LevelReference m_wonLevel;
        private float m_currentTotalMana;

        public LevelReference Level
        {
            get { return m_wonLevel; }
        }

        public override RenderMode RenderIn
        {
            get { return RenderMode.ScreenSpaceCamera; }
        }

        public UnityEngine.Events.UnityAction OnClose;

        public void Setup(LevelReference levelWon, bool firstTimeWin)
        {
            m_starHierarchy.gameObject.SetActive(firstTimeWin);
            m_noStarHierarchy.gameObject.SetActive(!firstTimeWin);
				
			m_wonLevel = levelWon;
            // OnClose is read now, so it must be assigned before Setup.
            m_tapToContinue.onClick.AddListener(OnClose);
            m_currentTotalMana = m_wonLevel.TotalCollectedMana;

            m_progressBarUI.gameObject.SetActive(levelWon.TotalAvailableMana > 0);

            m_progressBarUI.SetProgressNumbers(m_currentTotalMana, levelWon.TotalAvailableMana);
        }

        public void UpdateUI()
        {
            // The field grows by 1 on every call: starting from 3 of 10, the bar shows 4 / 10, 5 /
            // 10 and so on. It then holds at 10 / 10, because ProgressBarUI clamps only the
            // displayed value.
            m_progressBarUI.SetProgressNumbers(m_currentTotalMana += 1.0f, m_wonLevel.TotalAvailableMana);
        }
    }
}
