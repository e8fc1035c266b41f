/*
 * Runs the level flow from level events. The level list leads to a pre-game popup, a play click
 * must pass the currency check, and OnStartNewLevel then hides the map, sets up the board and
 * stays in a per-frame loop for the whole round. When the flow manager stops running, the loop
 * opens a win, out-of-moves or quit popup and waits for that popup's callback to set a
 * continuation choice; Continue resumes the round and Exit ends it. After the loop it reports the
 * result, closes the popup or minigame with a transition, returns to the map and may restart the
 * level on a retry.
 */
namespace Main.CustomEvents
{ // Shortcuts: m_.
    using System.Collections;
    using CustomEvents.EventReciverInterfaces;
    using GameUI;
    using GameUI.GameHub;
    using GameUI.InfoPopups;
    using GameUI.LevelListPopup;
    using Levels;
    using UnityEngine;
    using UnityEngine.Events;
    using Utilities.SingletonPattern;

    public class LevelEventManager : MonoBehaviour, IGameEventReceiver<LevelEvent>
    {
        /// <summary>
        /// Written by popup callbacks and polled each frame by OnStartNewLevel; Waiting means the
        /// player has not answered yet.
        /// </summary>
        private enum eContinuationChoice
        {
            Waiting,
            Exit,
            Continue
        }

        [SerializeField] private LevelListUI           m_levelListPrefab;
        [SerializeField] private PregamePopupUI        m_preGamePopupPrefab;
        [SerializeField] private WinLevelPopupUI       m_winLevelPopupPrefab;
        [SerializeField] private OutOfMovesPopupUI     m_outOfMovesPopupPrefab;
        [SerializeField] private QuitLevelPopupUI      m_quitLevelPopupPrefab;
        [SerializeField] private UICoordinator         m_uiCoordinator;
        [SerializeField] private GameFlowManager       m_gameFlowManager;
        [SerializeField] private Currencies.CurrencyManager     m_currencyManager;
        private                  WinLevelPopupUI       m_winLevelPopup;
        private                  LevelListUI           m_levelList;
        private                  PregamePopupUI        m_pregamePopup;
        private                  OutOfMovesPopupUI     m_outOfMovesPopup;
        private                  QuitLevelPopupUI      m_quitLevelPopup;

        private void Awake()
        {
            GameEventManager.RegisterForEvents(this);
        }

        /// <summary>
        /// The payload may be a LevelReference or a BoxedValue holding an index into the current
        /// room's levels; with 4 levels, IntValue 2 yields Levels[2], while -1 or 4 leaves the
        /// result null.
        /// </summary>
        private LevelReference GetLevelReferenceFromEventData(LevelEvent data)
        {
            var level = data.GetPayloadAs<LevelReference>();
            var levelRef = data.GetPayloadAs<GameEvent.BoxedValue>();
            var levelManager = SingletonManager.Get<LevelManager>();
            if (level == null && levelRef != null && levelRef.IntValue >= 0 && levelRef.IntValue < levelManager.CurrentRoom.Levels.Count)
            {
                level = levelManager.CurrentRoom.Levels[levelRef.IntValue];
            }
            return level;
        }

        public void OnEventReceived(LevelEvent eventData)
        {
            if (eventData.IsEventType(LevelEvent.eLevelEvent.ShowLevelList))
            {
                OnShowLevelList();
            }
            else if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelSelected))
            {
                OnLevelSelected(GetLevelReferenceFromEventData(eventData));
            }
            else if (eventData.IsEventType(LevelEvent.eLevelEvent.PlayLevelClicked))
            {
                OnPlayLevelClick(GetLevelReferenceFromEventData(eventData), eventData.Finished);
            }
            else if (eventData.IsEventType(LevelEvent.eLevelEvent.ShowSettings))
            {
                // Only tells the flow manager; the quit popup itself is opened by the loop in
                // OnStartNewLevel once HasOpenedSettings is reported.
                m_gameFlowManager.SettingsOpened();
            }
        }

        private void PauseLevel(bool pause)
        {
            // A time scale of 0 freezes scaled time, but coroutines yielding null still run each
            // frame, so the waiting loops keep polling while paused.
            Time.timeScale = pause ? 0f : 1f;
        }

        private void OnShowSettings(LevelReference level, UnityAction<eContinuationChoice> callBack)
        {
            m_quitLevelPopup = m_uiCoordinator.Open<QuitLevelPopupUI>(m_quitLevelPopupPrefab, true);
            m_uiCoordinator.HubShow(HubUI.eHubElements.Nothing, additive: false);
            UnityAction returnToLevel = null;
            // Closing the popup and pressing Continue both resolve to Continue; only OnQuit
            // reports Exit.
            returnToLevel = () =>
                            {
                                returnToLevel = null;
                                if (callBack != null)
                                {
                                    callBack(eContinuationChoice.Continue);
                                }
                            };
            m_quitLevelPopup.OnClose = returnToLevel;
            m_quitLevelPopup.OnQuit = () =>
                                      {
                                          returnToLevel = null;
                                          if (callBack != null)
                                          {
                                              callBack(eContinuationChoice.Exit);
                                          }
                                      };
            m_quitLevelPopup.Continue = returnToLevel;
            m_quitLevelPopup.Setup(level);
            m_quitLevelPopup.UpdateUI();
        }

        private void OnOutOfMoves(LevelReference level, UnityAction<eContinuationChoice> callBack)
        {
            // Closing the out-of-moves popup ends the round with Exit; Continue first tries to buy
            // more moves.
            m_outOfMovesPopup = m_uiCoordinator.Open<OutOfMovesPopupUI>(m_outOfMovesPopupPrefab);
            m_uiCoordinator.HubShow(HubUI.eHubElements.PremiumCurrencyUI, additive: false);
            m_outOfMovesPopup.OnClose = () =>
                                        {
                                            if (callBack != null)
                                            {
                                                callBack(eContinuationChoice.Exit);
                                            }
                                        };
            m_outOfMovesPopup.Continue = () => OnClickBuyMoreMoves(callBack);
            m_outOfMovesPopup.Setup(level, true);
            m_outOfMovesPopup.UpdateUI();
        }

        private void OnClickBuyMoreMoves(UnityAction<eContinuationChoice> callBack)
        {
            // A purchase grants 5 extra moves to the current level session and closes the popup
            // before reporting Continue; a purchase that does not go through reports Exit and
            // leaves the popup for CleanPopups to close.
            m_currencyManager.BuyMoves((hasBought) =>
                                  {
                                      if (hasBought)
                                      {
                                          SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GiveExtraMoves(5);
                                          m_uiCoordinator.Close(m_outOfMovesPopup);
                                          m_outOfMovesPopup = null;
                                          if (callBack != null)
                                          {
                                              callBack(eContinuationChoice.Continue);
                                          }
                                      }
                                      else if (callBack != null)
                                      {
                                          callBack(eContinuationChoice.Exit);
                                      }
                                  });
        }

        private void ReturnToMap(LevelReference level)
        {
            // The win reward is paid only on the first win of a level; WasLevelWon is then set, so
            // later wins of the same level skip it, while mana collected this play is added every
            // time.
            if (m_gameFlowManager.HasWon && !level.WasLevelWon)
            {
                m_currencyManager.WinLevel(level);
                level.WasLevelWon = true; // to avoid fake rewards.
                GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.CollectedStar, level));
            }
            m_currencyManager.AddMagic((int)level.ManaCollectedThisPlay);
            m_gameFlowManager.ExitRound();
            GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelEnded) {EventPayload = level});
            // Unpauses before the map is shown again, since a lost or quit round leaves timeScale
            // at 0.
            PauseLevel(false);
            GameEventManager.FireEvent<CoreEvent>(new CoreEvent(CoreEvent.eEventInfo.ReturnToMap));
            SingletonManager.Get<LevelManager>().EnableScene();
            MapCamera.Instance.EnableCamera();
        }

        /// <summary>
        /// Hides the map scene and camera while the minigame runs; ReturnToMap turns both back on.
        /// </summary>
        private void EnterPotionPopLevel()
        {
            SingletonManager.Get<LevelManager>().DisableScene();
            MapCamera.Instance.DisableCamera();
        }

        private void OnWinLevel(LevelReference level, UnityAction<eContinuationChoice> callBack)
        {
            m_winLevelPopup = m_uiCoordinator.Open<WinLevelPopupUI>(m_winLevelPopupPrefab, true);
            m_uiCoordinator.HubShow(HubUI.eHubElements.CommonMagicUI, additive: false);
            m_uiCoordinator.Close<PotionPopMinigame>();
            // Refreshes the popup as magic is added, and skips the refresh once m_winLevelPopup
            // has been cleared.
            UnityAction updateUI = () =>
                                   {
                                       if (m_winLevelPopup != null)
                                       {
                                           m_winLevelPopup.UpdateUI();
                                       }
                                   };
            m_winLevelPopup.OnClose = () =>
                                      {
                                          updateUI = null;
                                          if (callBack != null)
                                          {
                                              callBack(eContinuationChoice.Exit);
                                          }
                                      };
            // firstTimeWin is read here, before ReturnToMap sets WasLevelWon.
            m_winLevelPopup.Setup(level, firstTimeWin: !level.WasLevelWon);
            CoroutineRunner.Run(m_currencyManager.AddMagic(SingletonManager.Get<GUIGameInterface>().GetCommonMagic(), updateUI));
        }

        private void OnPlayLevelClick(LevelReference level, UnityAction finished)
        {
            // The currency manager decides whether the level may be played; on refusal any open
            // pre-game, quit or out-of-moves popup is closed.
            m_currencyManager.PlayLevel(level, (canPlayLevel) =>
                                 {
                                     if (canPlayLevel)
                                     {
                                         PauseLevel(false);
                                         if (m_pregamePopup != null)
                                         {
                                             // From the pre-game popup, the energy effect plays
                                             // from its play button and the level starts only in
                                             // the effect's callback; without that popup, the
                                             // level starts at once.
                                             m_uiCoordinator.ApplyHubEffect(HubUI.eHubElements.EnergyUI, m_pregamePopup.PlayButton,
                                                                            () =>
                                                                            {
                                                                                m_uiCoordinator.Close(m_pregamePopup); // might be null here, but whatevs
                                                                                CoroutineRunner.Run(OnStartNewLevel(level, finished));
                                                                            }, 0f);
                                         }
                                         else
                                         {
                                             CoroutineRunner.Run(OnStartNewLevel(level, finished));
                                         }
                                     }
                                     else
                                     {
                                         CleanPopups();
                                     }
                                 });
        }

        private void CleanPopups()
        {
            m_uiCoordinator.Close<OutOfMovesPopupUI>();
            m_uiCoordinator.Close<QuitLevelPopupUI>();
            m_uiCoordinator.Close<PregamePopupUI>();
            m_outOfMovesPopup = null;
            m_quitLevelPopup = null;
            m_pregamePopup = null;
        }

        private IEnumerator OnStartNewLevel(LevelReference level, UnityAction finished)
        {
            // Setup runs behind the transition: the hub and map are hidden, the UI is locked and
            // the board is built before the minigame screen opens.
            yield return SingletonManager.Get<UICoordinator>().Transition.TransitionIn();
            m_uiCoordinator.HubShow(HubUI.eHubElements.Nothing, additive: false);
            EnterPotionPopLevel();
            m_uiCoordinator.RequestLock(this);
            m_gameFlowManager.MiniGame.Setup(level);
            m_gameFlowManager.SetLevelReference(level);
            m_gameFlowManager.SetupBoard();
            m_uiCoordinator.OpenScreen(m_gameFlowManager.MiniGame);

            // WaitForSeconds uses scaled time, which PauseLevel(false) in OnPlayLevelClick has set
            // back to 1 before this coroutine starts.
            yield return new WaitForSeconds(1f);
            yield return SingletonManager.Get<UICoordinator>().Transition.TransitionOut();

            // LevelStarted fires only after the transition out, when the board is on screen.
            GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelStarted){EventPayload = level});

            AnalyticData analyticData = new AnalyticData();
            // No mana, moves or harvest exist yet at the start, so zeros and null are sent.
            analyticData.SetLevelData(level.GetIndex(), manaCollected: 0f, movesRemaining: 0, harvestLeft: null);
            GameEventManager.FireEvent<AnalyticEvent>(new AnalyticEvent(AnalyticEvent.eAnalyticEvent.LevelStarted, analyticData));

            var choice = eContinuationChoice.Waiting;
            // Every popup gets this same callback, so the answer from any popup lands in this one
            // local.
            UnityAction<eContinuationChoice> choiceCallback = (c) => choice = c;
            m_gameFlowManager.RunLevel();

            bool skipHurrah = false;
            bool? retryLevel = null;

            while (true)
            {
                yield return null;

                // After the Continue branch below, choice still holds Continue, so on the next
                // pass the round is relocked, its screen reopened and run again, and only then is
                // the choice reset to Waiting.
                if (choice != eContinuationChoice.Waiting)
                {
                    m_uiCoordinator.RequestLock(this);
                    m_uiCoordinator.OpenScreen(m_gameFlowManager.MiniGame);
                    m_uiCoordinator.HubShow(HubUI.eHubElements.Nothing, additive: false);
                    m_gameFlowManager.RunLevel();
                    choice = eContinuationChoice.Waiting;
                }

                // Once the round stops, the UI lock is released and the board frozen before a
                // popup is opened for the reason: win, loss or settings.
                if (!m_gameFlowManager.IsRunning)
                {
                    m_uiCoordinator.ReleaseLock(this);
                    m_gameFlowManager.Board.SetInteractive(false);
                    if (m_gameFlowManager.HasWon)
                    {
                        if (!skipHurrah)
                        {
                            yield return CoroutineRunner.Run(m_gameFlowManager.DoLastHurrah());
                        }
                        OnWinLevel(level, choiceCallback);
                    }
                    else if (m_gameFlowManager.HasLost)
                    {
                        // The loss is recorded and time paused while the out-of-moves popup waits
                        // for the player.
                        m_gameFlowManager.DoRoundLost();
                        OnOutOfMoves(level, choiceCallback);
                        PauseLevel(true);
                    }
                    else if (m_gameFlowManager.HasOpenedSettings)
                    {
                        OnShowSettings(level, choiceCallback);
                        PauseLevel(true);
                    }
                    // Waits frame by frame until a popup callback replaces Waiting.
                    while (true)
                    {
                        yield return null;
                        if (choice != eContinuationChoice.Waiting)
                        {
                            break;
                        }
                    }
                    if (choice == eContinuationChoice.Exit)
                    {
                        // Leaving a round that was not won offers a retry: retryLevel becomes true
                        // on play and false on close, and the loop waits until one of them
                        // happens.
                        if (!m_gameFlowManager.HasWon)
                        {
                            // Show pre-game popup and wait for the player's choice:
                            m_pregamePopup = m_uiCoordinator.Open<PregamePopupUI>(m_preGamePopupPrefab, overrideRenderMode: RenderMode.ScreenSpaceOverlay);
                            m_pregamePopup.OnPlayClicked = () => retryLevel = true;
                            m_pregamePopup.OnClose = () => retryLevel = false;
                            m_pregamePopup.Setup(level, true);

                            while (retryLevel == null)
                            {
                                yield return null;
                            }
                        }
                        // The board is made interactive again before leaving the loop, whatever
                        // the retry popup returned.
                        m_gameFlowManager.Board.SetInteractive(true);
                        break;
                    }
                    else
                    {
                        // Continue closes the popups, unpauses and announces the resume; the round
                        // itself restarts at the top of the next pass.
                        CleanPopups();
                        PauseLevel(false);

                        GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelResumed, level));
                    }
                }
            }

            // finished is the callback carried by the PlayLevelClicked event; a retry started from
            // this method passes null.
            if (finished != null)
            {
                finished();
            }
            // Results are sent only after the loop ends, using the moves remaining before the last
            // hurrah and the harvest left in the current session.
            level.CollectMana(m_gameFlowManager.HasWon);
            var levelEndData = new AnalyticData();
            LevelSessionData session = SingletonManager.Get<SessionData>().GetCurrentLevelSessionData();
            levelEndData.SetLevelData(level.GetIndex(), level.ManaCollectedThisPlay, session.GetMovesRemainingBeforeLastHurrah(), session.GetHarvestLeft());
            if (m_gameFlowManager.HasWon)
            {
                GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelWasWon){EventPayload = level});

                GameEventManager.FireEvent<AnalyticEvent>(new AnalyticEvent(AnalyticEvent.eAnalyticEvent.LevelWon, levelEndData));
            }
            else
            {
                GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelWasLost){EventPayload = level});

                GameEventManager.FireEvent<AnalyticEvent>(new AnalyticEvent(AnalyticEvent.eAnalyticEvent.LevelLost, levelEndData));
                
                m_currencyManager.LoseLevel();
            }
            // Needs a positive total, so a level with no mana never reports collecting all of it;
            // with 30 available and 30 collected it fires, with 29 collected it does not.
            if (level.TotalAvailableMana <= level.TotalCollectedMana && level.TotalAvailableMana > 0f)
            {
                GameEventManager.FireEvent<AnalyticEvent>(new AnalyticEvent(AnalyticEvent.eAnalyticEvent.CollectedAllMana, levelEndData));
            }
            CleanPopups();
            // If the win popup is still open it is the screen closed with the transition;
            // otherwise the minigame screen is, and a retry may follow.
            if (m_uiCoordinator.IsOpen<WinLevelPopupUI>())
            {
                m_uiCoordinator.CloseWithTransition<WinLevelPopupUI>(null, () =>
                                                                           {
                                                                               ReturnToMap(level);
                                                                           });
                m_winLevelPopup = null;
            }
            else
            {
                m_uiCoordinator.CloseWithTransition<PotionPopMinigame>(null, () =>
                                                                             {
                                                                                 ReturnToMap(level);

                                                                                 // A retry with enough energy restarts through
                                                                                 // OnPlayLevelClick with no finished callback;
                                                                                 // without energy it fires PlayLevelClicked instead,
                                                                                 // sending the request through the event system. When
                                                                                 // retryLevel is null or false, nothing follows the
                                                                                 // return to the map.
                                                                                 if (m_currencyManager.HasEnergyForLevel() && retryLevel != null && retryLevel.Value)
                                                                                 {
                                                                                     OnPlayLevelClick(level, null);
                                                                                 }
                                                                                 else if (retryLevel != null && retryLevel.Value && !m_currencyManager.HasEnergyForLevel())
                                                                                 {
                                                                                     GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.PlayLevelClicked, level));
                                                                                 }
                                                                             }, 0f);
            }
        }

        private void OnLevelSelected(LevelReference level)
        {
            m_uiCoordinator.HubShow(HubUI.eHubElements.StarVaultUI | HubUI.eHubElements.EnergyUI | HubUI.eHubElements.CommonMagicUI, additive: false);
            m_pregamePopup = m_uiCoordinator.Open<PregamePopupUI>(m_preGamePopupPrefab);
            // Closing the pre-game popup goes back to the level list when the saved data marks its
            // button visible, otherwise to the task list.
            m_pregamePopup.OnClose += () =>
                                      {
                                          m_uiCoordinator.Close(m_pregamePopup);
                                          if (SingletonManager.Get<Save.SaveSystem>().Data.GetIsLevelListButtonVisible())
                                          {
                                              GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.ShowLevelList));
                                          }
                                          else
                                          {
                                              GameEventManager.FireEvent<TaskEvent>(new TaskEvent(TaskEvent.eTaskEventType.ShowTaskList));
                                          }
                                      };
            // Play is fired as a PlayLevelClicked event rather than called directly;
            // OnEventReceived handles that type by calling OnPlayLevelClick, which then finds this
            // popup in m_pregamePopup.
            m_pregamePopup.OnPlayClicked += () => GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.PlayLevelClicked, level));
            m_pregamePopup.Setup(level);
            m_uiCoordinator.Close(m_levelList);
        }

        private void OnShowLevelList()
        {
            m_uiCoordinator.HubShow(HubUI.eHubElements.StarVaultUI | HubUI.eHubElements.CommonMagicUI, additive: false);
            m_levelList = m_uiCoordinator.Open(m_levelListPrefab);
            m_levelList.OnClose = () => m_uiCoordinator.Close(m_levelList);
            // Selecting a level fires LevelSelected, whose handler opens the pre-game popup and
            // closes this list.
            m_levelList.OnLevelSelected = (LevelReference level) => GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelSelected, level));
            m_levelList.Setup();
        }
    }
}
