/*
 * Singleton that starts a session and holds the current Room. CoroutineInitialise schedules a
 * notification a day ahead and loads the Castle scene additively. It then binds every
 * ClaimRuntimeLink in that scene and waits until the room is resolved. It hides the hub, opens the
 * start screen, waits for CoroutineRunner, sets up the room and runs RunStartGame. That coroutine
 * marks the manager ready once Play is clicked, then closes the start screen, shows the hub and
 * runs the room intro. PotionPopCombos maps piece types to the levels at which their combos
 * unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GameUI;
using GameUI.GameHub;
using Main;
using Main.CustomEvents;
using Rooms;
using Utilities.RuntimeLinking;
using Utilities.SingletonPattern;
using Main.CustomEvents.EventReciverInterfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using Main.Rooms.Items;
using Prime31;

namespace Levels
{
  public class LevelManager : SingletonBehaviour, IGameEventReceiver<SaveSystemEvent>
  {
        /// <summary>
        /// Serialized table giving the level at which each colour's combo unlocks.
        /// </summary>
        [Serializable]
        class PotionPopCombos
        {
            public int UnlockLevelRedCombo;
            public int UnlockLevelYellowCombo;
            public int UnlockLevelBlueCombo;
            public int UnlockLevelPurpleCombo;
            public int UnlockLevelOrangeCombo;
            public int UnlockLevelGreenCombo;

            /// <summary>
            /// Minimum over the six colour fields; WhitePiece has no field and is not counted.
            /// Example: red 5, yellow 3 and the rest 8 gives 3.
            /// </summary>
            public int GetLowestComboUnlockLevel()
            {
                int lowest = this.UnlockLevelRedCombo;
                lowest = Mathf.Min(lowest, UnlockLevelYellowCombo);
                lowest = Mathf.Min(lowest, UnlockLevelBlueCombo);
                lowest = Mathf.Min(lowest, UnlockLevelPurpleCombo);
                lowest = Mathf.Min(lowest, UnlockLevelOrangeCombo);
                lowest = Mathf.Min(lowest, UnlockLevelGreenCombo);
                return lowest;
            }
            public int GetComboUnlockLevelForPieceType(PieceType pieceType, out bool isValidCombo)
            {
                int UnlockLevel = int.MaxValue;
                isValidCombo = true;
                // Matches on the PieceType asset name: WhitePiece always gives 0, and any unlisted
                // name gives -1 with isValidCombo false.
                switch (pieceType.name)
                {
                    case "BluePiece":
                        UnlockLevel = UnlockLevelBlueCombo;
                        break;
                    case "GreenPiece":
                        UnlockLevel = UnlockLevelGreenCombo;
                        break;
                    case "RedPiece":
                        UnlockLevel = UnlockLevelRedCombo;
                        break;
                    case "YellowPiece":
                        UnlockLevel = UnlockLevelYellowCombo;
                        break;
                    case "OrangePiece":
                        UnlockLevel = UnlockLevelOrangeCombo;
                        break;
                    case "PurplePiece":
                        UnlockLevel = UnlockLevelPurpleCombo;
                        break;
                    case "WhitePiece":
                        UnlockLevel = 0;
                        break;
                    default:
                        isValidCombo = false;
                        UnlockLevel = -1;
                        break;
                }
                return UnlockLevel;
            }
        }

#pragma warning disable 0414
        [SerializeField] PotionPopCombos m_comboSetup;

        [SerializeField] Room m_roomData;

        [SerializeField] private StartScreen m_startScreenPopupPrefab;
        private StartScreen m_startScreen;
#pragma warning restore 0414

        public bool UnlockAllLevels;

        public Room CurrentRoom
        {
            get { return m_roomData; }
        }

        /// <summary>
        /// Acts on the active scene, which is Castle once CoroutineInitialise has set it.
        /// </summary>
        public void DisableScene()
        {
            var rootGOs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var go in rootGOs)
                go.SetActive(false);
        }

        public void EnableScene()
        {
            var rootGOs = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var go in rootGOs)
                go.SetActive(true);
        }

        public int GetComboUnlockLevelForPieceType(PieceType pieceType, out bool isValidCombo)
        {
            return m_comboSetup.GetComboUnlockLevelForPieceType(pieceType, out isValidCombo);
        }

        public int GetLowestComboUnlockLevel()
        {
            return m_comboSetup.GetLowestComboUnlockLevel();
        }

        void OnReceievedNotification(string s)
        {
            // The notification string is attached as the analytics event's payload.
            AnalyticEvent analyitcalEvent = new AnalyticEvent(AnalyticEvent.eAnalyticEvent.StartedGameFromPushNotification, s);
                
            GameEventManager.FireEvent<AnalyticEvent>(analyitcalEvent);
        }

        public override IEnumerator CoroutineInitialise()
        {
            DateTime notificationTime = DateTime.Now.AddHours(24);
            // The result is about one day, converted to seconds for the notification delay.
            TimeSpan OneDayPeriod = notificationTime - DateTime.Now;
            EtceteraAndroid.scheduleNotification(new AndroidNotificationConfiguration((long)OneDayPeriod.TotalSeconds, "I need your help!", "We have to solve this mystery", "We have to solve this mystery") { smallIcon = "notification_icon_small", largeIcon = "notification_icon_large" });

            EtceteraAndroidManager.notificationReceivedEvent += OnReceievedNotification;
            EtceteraAndroid.checkForNotifications();
            //load castle
            var loadArea = SceneManager.LoadSceneAsync("Castle", LoadSceneMode.Additive);
            yield return loadArea;
            var getScene = SceneManager.GetSceneByName("Castle");
            // The Castle scene becomes the active scene, so later scene-wide calls such as
            // DisableScene act on it.
            SceneManager.SetActiveScene(getScene);
            var rootGOs = getScene.GetRootGameObjects();

            foreach (var go in rootGOs)
            {
                // The true argument includes inactive children, so links on disabled objects are
                // bound too.
                var runtimeLinks = go.GetComponentsInChildren<ClaimRuntimeLink>(true);
                foreach (var rl in runtimeLinks)
                    rl.Bind();
            }
            //wait until room has been resolved
            while (!m_roomData.m_bindedTo.IsResolved)
                yield return null;

            //close UI 
            SingletonManager.Get<UICoordinator>().HubShow(false);
            SingletonManager.Get<UICoordinator>().HubShow(HubUI.eHubElements.Nothing);
            // The opened screen is kept so RunStartGame can attach its callbacks to it.
            m_startScreen = SingletonManager.Get<UICoordinator>().Open<StartScreen>(m_startScreenPopupPrefab);
            GameEventManager.RegisterForEvents(this);

            WaitingFor.SetIsWaitingFor<CoroutineRunner>();

            // CoroutineRunner.Run looks the singleton up, so RunStartGame can only be started once
            // CoroutineRunner is ready.
            while (!SingletonManager.IsReady<CoroutineRunner>())
                yield return null;

            m_roomData.Setup();
            // Started on CoroutineRunner, so this initialiser can finish while RunStartGame keeps
            // waiting for the play click.
            CoroutineRunner.Run(RunStartGame());

            yield return null;
        }

        IEnumerator RunStartGame()
        {
            bool playGame = false;
            // The lambda captures the local playGame, which the loop below polls once per frame.
            UnityEngine.Events.UnityAction onPlayClicked = () => { playGame = true; };
            m_startScreen.Setup(onPlayClicked, (unlockLevels) => { UnlockAllLevels = unlockLevels; });
            while (true)
            {
                if (playGame)
                    break;

                yield return null;
            }
            // IsReady turns true only after Play is clicked, not when CoroutineInitialise
            // finishes.
            IsReady = true;
            //animate the title screen off
            SingletonManager.Get<UICoordinator>().CloseWithTransition<StartScreen>(() => {
                SingletonManager.Get<UICoordinator>().HubShow(true);
                SingletonManager.Get<UICoordinator>().HubShow(HubUI.eHubElements.All);
            }, m_roomData.RunRoomIntroSequence);
        }

        public void OnEventReceived(SaveSystemEvent eventData)
        {
        }
    }

}
