/*
 * Switches between menu screens found under a linked UI root, keeping one active screen and
 * remembering the one before it. CoroutineInitialise must finish first. It waits for the link,
 * gathers every UIScreen below the root, inactive ones included, and hides them all before marking
 * itself ready. Screens are then shown by object or by name, and OnScreenShown reports each
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.SingletonPattern;
using Utilities.RuntimeLinking;

/// <summary>
/// The manager switches between UI screen (MainMenu, Selection, Settings etc...)
/// </summary>
namespace ZalviZo
{
    public class UIScreenManager : SingletonBehaviour
    {
        [SerializeField] private RuntimeLink m_uiRootLink;

        private UIScreen m_activeScreen;
        private UIScreen m_previousScreen;
        private UIScreen[] m_displayableScreens;

        public UIScreen ActiveScreen
        {
            get { return m_activeScreen; }
        }
        public UIScreen PreviousScreen
        {
            get{ return m_previousScreen; }
        }

        public event ScreenEventDelegate OnScreenShown;

        public void ShowScreen(string screenName)
        {
            Debug.Log("SHOW SCREEN: " + screenName);
            // Names must compare equal with CompareTo. No match does nothing; with several matches
            // the first is shown and a warning is logged.
            UIScreen[] ss = m_displayableScreens.Select(s => s).Where(s => s.name.CompareTo(screenName) == 0).ToArray();
            
            if (ss.Length > 0)
            {
                ShowScreen(ss[0]);
            }
            if (ss.Length > 1)
            {
                Debug.LogWarning("More than one matching screen found with name " + screenName);
            }
        }

        public void ShowScreen(UIScreen screen)
        {
            // Showing the already active screen does nothing, so the previous screen is kept.
            // Passing null hides the current screen and reports null to listeners.
            if (m_activeScreen != screen)
            {
                if (m_activeScreen != null)
                {
                    m_activeScreen.gameObject.CustomActivate(false);
                }

                m_previousScreen = m_activeScreen;
                m_activeScreen = screen;

                if (m_activeScreen != null)
                {
                    m_activeScreen.gameObject.CustomActivate(true);
                }

                if (OnScreenShown != null)
                {
                    OnScreenShown(m_activeScreen);
                }
            }
        }

        public override IEnumerator CoroutineInitialise()
        {
            while (!m_uiRootLink.IsResolved)
            {
                yield return null;
            }
            
            m_displayableScreens = m_uiRootLink.Get().GetComponentsInChildren<UIScreen>(true);

            foreach (UIScreen screen in m_displayableScreens)
            {
                screen.gameObject.SetActive(false);
            }

            IsReady = true;
        }

        protected override void OnAwake()
        {
            
        }
    }
}
