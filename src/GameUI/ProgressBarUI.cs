/*
 * Drives a fill-image progress bar and its label, shown either as "current / total" or as a whole
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    public class ProgressBarUI : MonoBehaviour
    {
        [SerializeField] private RectTransform m_background;
        [SerializeField] private Image m_progressBar;
        [SerializeField] private Text m_progressText;
        
        private float m_currentProgress;

        public void SetProgressNumbers(float current, float total)
        {
			// Clamps before dividing, so 12 of 10 fills the bar and reads "10 / 10".
			if (current > total) 
			{
				current = total;
			}
            m_currentProgress = current / total;
            m_progressText.text = string.Format(current + " / " + total, Mathf.FloorToInt(m_currentProgress * 100));
            m_progressBar.fillAmount = m_currentProgress;
        }

        public void SetProgressPercentage(float current, float total)
        {
            m_currentProgress = current / total;
            // Here the ratio is clamped after dividing; 3 of 8 gives 0.375, which is floored to 37
            // and shown as "37 %".
            if (m_currentProgress > 1)
            {
                m_currentProgress = 1.0f;
            }

            m_progressText.text = string.Format("{0:0} %", Mathf.FloorToInt(m_currentProgress * 100));
            m_progressBar.fillAmount = m_currentProgress;
        }
    }
}
