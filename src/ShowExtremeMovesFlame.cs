/*
 * Shows a flame effect while the current level has any extreme moves. It polls the count every
 * frame, and only when the on/off state flips does it toggle the effect and post the matching
 * start or stop audio event.
 */
using UnityEngine;
using Utilities.SingletonPattern;
using WingroveAudio;
using ZalviZo;

public class ShowExtremeMovesFlame : MonoBehaviour
{
    [SerializeField] private GameObject m_flameFxSwitch;

    private bool m_isOn;

    private void OnEnable()
    {
        // Starts hidden on every enable, so a count above zero turns the flame back on next frame
        // and posts the start event again.
        m_flameFxSwitch.SetActive(false);
        m_isOn = false;
    }

    private void Update()
    {
        if (m_isOn != SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetExtremeMoveCount() > 0)
        {
            m_isOn = SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetExtremeMoveCount() > 0;
            m_flameFxSwitch.CustomActivate(m_isOn);
            if (m_isOn)
            {
                WingroveRoot.Instance.PostEvent("ORANGECOMBOACTIVE");
            }
            else
            {
                WingroveRoot.Instance.PostEvent("ORANGECOMBOSTOP");
            }
        }
    }
}
