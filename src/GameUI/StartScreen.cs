/*
 * Start screen that forwards play-button clicks and unlock-all-levels toggle changes to callbacks
 * supplied by the caller.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    public class StartScreen : UIScreen
    {
        [SerializeField] private Button m_playButton;
        [SerializeField] private Toggle m_unlockAllLevels;


        public void Setup(UnityEngine.Events.UnityAction OnPlayClicked, UnityEngine.Events.UnityAction<bool> onUnlockLevelsClick)
        {
            m_playButton.onClick.AddListener(OnPlayClicked);
            // The toggle is hidden, but its listener is still attached, so it only has an effect
            // if something reactivates it.
            m_unlockAllLevels.gameObject.SetActive(false);
            m_unlockAllLevels.onValueChanged.AddListener(onUnlockLevelsClick);
        }
    }
}
