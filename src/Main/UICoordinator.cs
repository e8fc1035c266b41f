/*
 * Coordinates screens and input across a camera canvas and an overlay canvas: it instantiates
 * screens from prefabs, keeps at most one instance per screen type in a map, tracks the most
 * recently opened screen as the top one, and shows the hub again when that top screen closes.
 * Input is gated by one shared counter that callers raise and lower through per-type locks or
 * EnableInput; canvas raycasts work only while it is zero. UI and task-action events drive
 * dialogue and speech-bubble screens and input locking. The hub is created and registered during
 * initialisation, before other screens open.
 */
using Fenlera;
using GameUI;
using GameUI.GameHub;
using Levels;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace Main
{
	public class UICoordinator : SingletonBehaviour, 
        IGameEventReceiver<UIEvent>,
        IGameEventReceiver<TaskActionEvent>
	{
        #region serialized properties
        [SerializeField]
        private CanvasGroup m_mainCanvas;
        [SerializeField]
        private CanvasGroup m_overlayCanvasGroup;
        [SerializeField]
        private Canvas m_cameraCanvas;
        [SerializeField]
        private Canvas m_overlayCanvas;
        [SerializeField]
        private DialogueUI m_dialogUIPrefab;
        [SerializeField]
        private TransitionScreen m_transitionScreen;
        /// <summary>
        /// Prefab for the dark transition, instantiated by DarkTransition when first needed.
        /// </summary>
        [SerializeField]
        private TransitionScreen m_darkTransitionScreenPrefab;
        private TransitionScreen m_darkTransition;
        [SerializeField]
        private HubUI m_hubUIPrefab;
        private HubUI m_hubUI;
        [SerializeField]
        private SpeechBubbleUI m_speechBubbleUIPrefab;
        private SpeechBubbleUI m_speechBubbleUI;
        #endregion

        public TransitionScreen DarkTransition
        {
            get
            {
                // Created on first access under the camera canvas and reused afterwards.
                if(m_darkTransition == null)
                {
                    m_darkTransition = Instantiate(m_darkTransitionScreenPrefab, m_cameraCanvas.transform, false);
                }

                return m_darkTransition;
            }
        }

        public TransitionScreen Transition
        {
            get { return m_transitionScreen; }
        }

        public Canvas OverlayCanvas
        {
            get { return m_overlayCanvas; }
        }


        /// <summary>
        /// Shared by EnableInput and the lock methods; any nonzero value turns off raycasts on both
        /// canvas groups.
        /// </summary>
        private int m_disableInputRefCount;
		private int InputRefCount
		{
			get
			{
				return m_disableInputRefCount;
			}
			// Negative values are clamped to zero. blocksRaycasts is true only at zero: with two
			// outstanding locks the count is 2 and input is off, releasing one leaves 1 and input
			// stays off, and releasing the second restores input.
			set
			{
				m_disableInputRefCount = value;
				if (m_disableInputRefCount < 0)
				{
					m_disableInputRefCount = 0;
				}
				
				bool blockInput = (m_disableInputRefCount == 0);

				m_mainCanvas.blocksRaycasts = blockInput;

				m_overlayCanvasGroup.blocksRaycasts = blockInput;
			}
		}

        /// <summary>
        /// lock inputs per object ref: 
        /// we have to make sure objects wont override the blocking of any of others, and also after they are done, allow input again if this was the only object to block input.
        /// </summary>
        private Dictionary<System.Type, object> m_inputLocks = new Dictionary<System.Type, object>();
        /// <summary>
        /// One screen per concrete type; IsOpen, GetScreen and CloseScreen consult this map, and
        /// opening a type that is already registered reuses the stored instance.
        /// </summary>
        private Dictionary<System.Type, UIScreen> m_uiMap = new Dictionary<System.Type, UIScreen>();
        /// <summary>
        /// Most recently opened screen; cleared when it closes, which is also when the hub is shown
        /// again.
        /// </summary>
        private UIScreen m_transientTopScreen;

        public override IEnumerator CoroutineInitialise()
        {
			GameEventManager.RegisterForEvents(this);

			// create Hub UI right at the beginning so that it will be in place when levels are loaded.
			m_hubUI = Instantiate(m_hubUIPrefab);
			// Passing false keeps the prefab's local layout relative to the camera canvas instead
			// of preserving its world position.
			m_hubUI.transform.SetParent(m_cameraCanvas.transform, false);
			// Requires GameFlowManager to be available through SingletonManager at this point.
			m_hubUI.Initialise(SingletonManager.Get<GameFlowManager>().LevelList);
			m_uiMap.Add( typeof(HubUI), m_hubUI );

			IsReady = true;
            yield break;
        }

        /// <summary>
        /// Returns the registered instance when one of type T exists; otherwise instantiates the
        /// prefab and parents it. Either way the screen is activated and made the top screen.
        /// </summary>
        private T CreateScreen<T>(T screenPrefab, bool setAsFirstSibling = false, RenderMode? overideRenderMode = null) 
            where T : UIScreen
        {
            System.Type screenType = typeof(T);

            UIScreen newScreen = null;
            if(!m_uiMap.TryGetValue(screenType, out newScreen))
            {
                // create UI, render in overlay or in camera?
                newScreen = Instantiate(screenPrefab) as UIScreen;

                // An explicit override wins over the screen's own RenderIn; ScreenSpaceCamera goes
                // to the camera canvas, any other mode to the overlay canvas.
                RenderMode renderMode = overideRenderMode != null ? overideRenderMode.Value : newScreen.RenderIn;

                // parent to correct canvas
                newScreen.transform.SetParent( renderMode == RenderMode.ScreenSpaceCamera ? m_cameraCanvas.transform : m_overlayCanvas.transform, false);
                if (setAsFirstSibling)
                {
                    // Being first among siblings draws it beneath the canvas's other children;
                    // this applies only when the screen is newly created.
                    newScreen.transform.SetAsFirstSibling();
                }
            }

			newScreen.gameObject.SetActive( true );

			NewScreenOpened( newScreen );

            return newScreen as T;
        }

        public void ApplyHubEffect(HubUI.eHubElements element, Transform target, UnityAction finished = null, float delay = 0)
        {
			// When the element is locked the callback runs at once, so callers waiting on it still
			// continue.
			if (!IsUnlocked(element))
			{
				// element is not available just call back that effect is done.
				if (finished != null) finished();
				return;
			}

			m_hubUI.ApplyHubEffect(element, target, finished, delay);
        }

        public bool IsUnlocked(HubUI.eHubElements element)
        {
            return m_hubUI.IsUnlocked(element);
        }

		public void HubShow(bool show)
		{
			m_hubUI.Show( show );
		}
		
		public void HubShow(HubUI.eHubElements elements, bool additive = true)
		{
			m_hubUI.Show( elements, additive );
		}

		/// <summary>
		/// Locks are keyed by the caller's runtime type, so a second object of the same type adds
		/// nothing and any object of that type can release the lock; two locks from different types
		/// take the count to 2.
		/// </summary>
		public void RequestLock(object o)
		{
			System.Type type = o.GetType();

			object ret = null;

			if (!m_inputLocks.TryGetValue(type, out ret))
			{
				InputRefCount++;
				m_inputLocks.Add(type, o);
			}
		}

		public void ReleaseLock(object o)
		{
			System.Type type = o.GetType();

			object ret = null;

			if (m_inputLocks.TryGetValue(type, out ret))
			{
				InputRefCount--;
				m_inputLocks.Remove(type);
			}
		}
		
		/// <summary>
		/// force zeroes the counter regardless of outstanding locks; their map entries remain, and
		/// a later ReleaseLock decrement is clamped at zero.
		/// </summary>
		public void EnableInput(bool enable, bool force = false)
		{
			if (!enable)
			{
				InputRefCount++;
			}
			else if(force)
			{
				InputRefCount = 0;
			}
			else
			{
				InputRefCount--;
			}
		}

        public bool IsTop(UIScreen screen)
        {
            return m_transientTopScreen != null && m_transientTopScreen == screen;
        }

        public bool IsAnyOpen()
        {
            return m_transientTopScreen != null;
        }

        public bool IsOpen<T>() where T : UIScreen
        {
            System.Type screenType = typeof(T);

            // HubUI reads as open from initialisation onward, since it is registered then.
            return m_uiMap.ContainsKey(screenType);
        }

        public void Close<T>() where T : UIScreen
        {
            CloseScreen(GetScreen<T>());
        }

		public void CloseWithTransition<T>(UnityAction closeCallback = null, UnityAction midWayCallback = null, float delay = 0) where T : UIScreen
		{
			CoroutineRunner.Run(TransitionAndCloseScreen<T>(closeCallback, midWayCallback, delay));
		}
        
        public void Close(UIScreen screen)
        {
            CloseScreen(screen);
        }

		public void OpenScreen(UIScreen screen)
		{
			NewScreenOpened(screen);
			screen.Show();
		}

        public T Open<T>(T prefab, bool setAsFirstSibling = false, RenderMode? overrideRenderMode = null) 
            where T : UIScreen
        {
            return CreateScreen<T>(prefab, setAsFirstSibling, overrideRenderMode);
        }

        private void NewScreenOpened(UIScreen screen)
        {
            if(screen != null)
            {
                System.Type screenType = screen.GetType();

                UIScreen uiScreen = null;
                if(!m_uiMap.TryGetValue(screenType, out uiScreen))
                {
                    // Only the first registration of a type disables world clicks, so reopening a
                    // registered screen does not disable them again.
                    m_uiMap.Add(screenType, screen);

                    if(screen.BlockWorldInteractions)
                    {
                        MapCamera.Instance.DisableClicks();
                    }
                }

                // always show latest transient screen
                m_transientTopScreen = screen;
            }
        }

        private void CloseScreen(UIScreen screen)
        {
            if(screen != null)
            {
                System.Type screenType = screen.GetType();

                UIScreen removedScreen = null;
                if(m_uiMap.TryGetValue(screenType, out removedScreen))
                {
                    m_uiMap.Remove(screenType);

                    // Closing a screen that is not the top one leaves the hub and the top screen
                    // unchanged.
                    if(m_transientTopScreen == null || m_transientTopScreen == removedScreen)
                    {
                        m_hubUI.Show(HubUI.eHubElements.All, false); // show Hub UI when no more ui is active.
                        m_transientTopScreen = null;
                    }

                    if(!removedScreen.KeepAlive)
                    {
                        // remove object from scene if not needed anymore
                        removedScreen.Destroy();
                    }
                    else
                    {
                        removedScreen.Hide();
                    }
                }

                // Clicks are re-enabled for a blocking screen even when its type was not in the
                // map.
                if(screen.BlockWorldInteractions)
                {
                    MapCamera.Instance.EnableClicks();
                }
            }
        }

		private void HandleSpeechBubbleUI(UIEvent uiEvent)
		{
			if (uiEvent.HasEventType(UIEvent.UIEventType.SpeechBubbleOpen))
			{
                // show speech bubble only, when not dialog
                if (m_transientTopScreen == null)
                {
                    // open speechbubble
                    SpeechBubbleUI ui = Open(m_speechBubbleUIPrefab);
                    ui.SetText(uiEvent.GetPayloadAs<List<string>>());

                    NewScreenOpened(ui);
                }
            }
			else if (uiEvent.HasEventType(UIEvent.UIEventType.SpeechBubbleClose))
			{
				// close speechbubble
				CloseScreen(GetScreen<SpeechBubbleUI>());
			}
		}

		private void HandleDialogueUI(UIEvent uiEvent)
		{
			if (uiEvent.HasEventType(UIEvent.UIEventType.DialogueUIOpened))
			{
				// The dialogue instance is taken from the event payload rather than created here,
				// and is registered as the top screen.
				NewScreenOpened(uiEvent.GetPayloadAs<DialogueUI>());

                // With additive false the hub is asked to show only its top bar while the dialogue
                // is up.
                m_hubUI.Show(HubUI.eHubElements.TopBar, false);
            }
			else if (uiEvent.HasEventType(UIEvent.UIEventType.DialogueUIClosed))
			{
				CloseScreen(GetScreen<DialogueUI>());
			}
		}

        private TScreenType GetScreen<TScreenType>()
            where TScreenType : UIScreen
        {
            if(m_uiMap.ContainsKey(typeof(TScreenType)))
            {
                return m_uiMap[typeof(TScreenType)] as TScreenType;
            }

            return null;
        }

		/// <summary>
		/// The screen closes only after the transition has fully covered the view; midWayCallback
		/// runs while covered, then after delay seconds the transition reveals the view and
		/// closeCallback runs last.
		/// </summary>
		private IEnumerator TransitionAndCloseScreen<T>(UnityAction closeCallback = null, UnityAction midWayCallback = null, float delay = 0) where T : UIScreen
		{
			yield return StartCoroutine(Transition.TransitionIn());
			CloseScreen( GetScreen<T>() );
			if (midWayCallback != null)
			{
				midWayCallback();
			}
			yield return new WaitForSeconds(delay);
			yield return StartCoroutine(Transition.TransitionOut());

            if (closeCallback != null)
            {
                closeCallback();
            }
        }


        #region event handler implementations
        public void OnEventReceived(UIEvent uiEvent)
        {
            if (uiEvent.HasEventType(UIEvent.UIEventType.DisableInput))
            {
                // Using this object as the lock means repeated DisableInput events count once, and
                // a single EnableInput restores input.
                RequestLock(this);
                // Returning here skips dialogue and speech-bubble handling for the same event.
                return;
            }
            else if (uiEvent.HasEventType(UIEvent.UIEventType.EnableInput))
            {
                ReleaseLock(this);
                return;
            }

			if (uiEvent.HasEventType(UIEvent.UIEventType.Dialogue))
			{
				HandleDialogueUI(uiEvent);
			}
            else if (uiEvent.HasEventType(UIEvent.UIEventType.SpeechBubble))
            {
                HandleSpeechBubbleUI(uiEvent);
            }
        }

		public void OnEventReceived(TaskActionEvent eventData)
		{
			if (eventData.HasEventType(TaskActionEvent.eTaskActionType.RunDialogue))
			{
                // Create dialogue UI
				DialogueUI dialogueUi = CreateScreen<DialogueUI>(m_dialogUIPrefab);
				// The created screen is written back into the event payload, handing it to code
				// that reads the event after this handler.
				eventData.EventPayload = dialogueUi;
			}
		}
		#endregion
	}
}
