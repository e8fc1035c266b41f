/*
 * Runs a board's scripted tutorial as a coroutine, one sequence action at a time. StartBoard
 * starts it only when the save model has arrived, the board template has a tutorial id that is not
 * marked complete, and no tutorial is already running. While it runs, DoTutorial locks the board
 * and may wait on the board settling, the finger pointer's drag callback or continue-button
 * clicks. It raises highlight events so listeners can draw masks around spaces and HUD elements. A
 * round beginning or exiting calls StopTutorial, which aborts the coroutine and undoes the state
 * DoTutorial set up.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;
using ZalviZo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.RuntimeLinking;
using Utilities.SingletonPattern;

public class BoardTutorialRunner
	: SingletonBehaviour
	, IGameEventReceiver<SaveSystemEvent>
{
	#region Fields

	[SerializeField]
	private RuntimeLink m_tutorialCharacterLink;

	[SerializeField]
	private RuntimeLink m_cameraSwitcherLink;

	[SerializeField]
	private RuntimeLink m_boardFingerPointerLink;

	[SerializeField]
	private RuntimeLink m_uiFingerPointerLink;

	[SerializeField]
	private RuntimeLink m_continueButtonLink;

	[SerializeField]
	private RuntimeLink m_tutorialsEnabledHierarchyLink;

	private CharacterDisplayController m_tutorialCharacter;

	private CameraSwitcher m_cameraSwitcher;

	private FingerPointer m_boardFingerPointer;

	private FingerPointer m_uiFingerPointer;

	private tk2dUIItem m_continueButton;

	private GameObject m_tutorialsEnabledHierarchy;

	private GameBoard m_gameBoard;

	/// <summary>
	/// Set by OnDragComplete, which PromptForMove hands to the board finger pointer as its
	/// callback; cleared before each prompt and polled every frame until it turns true.
	/// </summary>
	private bool m_hasDragCompleted;

	/// <summary>
	/// Set by OnContinueClicked through the continue button's OnClick; cleared before each text
	/// line that needs a click, then polled until true.
	/// </summary>
	private bool m_continueClicked;

	/// <summary>
	/// Blocks StartBoard from starting a second run and tells StopTutorial whether there is
	/// anything to undo.
	/// </summary>
	private bool m_tutorialIsRunning = false;

	/// <summary>
	/// Stays null until a SaveSystemEvent arrives, and StartBoard starts no tutorial while it is
	/// null.
	/// </summary>
	private SaveModel m_saveSystem;

	public event Action OnTutorialStart;
	public event Action<string> OnHighlightElementStart;
	public event Action OnHighlightElementComplete;
	/// <summary>
	/// Arguments are the highlight mask object from the sequence action and the board space it
	/// should surround.
	/// </summary>
	public event Action<GameObject, GameObject> OnHighlightBoardStart;
	public event Action OnHighlightBoardComplete;
	public event Action OnTutorialComplete;

	#endregion

	#region Public Methods
	
	/// <summary>
	/// Registers for events before waiting so a SaveSystemEvent fired during the waits is still
	/// received. Each link is waited on in turn, one frame per check, and only then resolved. The
	/// round handlers are attached last, so round changes before initialisation finishes never
	/// reach StopTutorial.
	/// </summary>
	public override IEnumerator CoroutineInitialise()
	{
		GameEventManager.RegisterForEvents(this);

		while ( !m_tutorialCharacterLink.IsResolved )
		{ yield return null; }

		while ( !m_cameraSwitcherLink.IsResolved )
		{ yield return null; }

		while ( !m_boardFingerPointerLink.IsResolved )
		{ yield return null; }

		while ( !m_uiFingerPointerLink.IsResolved )
		{ yield return null; }

		while ( !m_continueButtonLink.IsResolved )
		{ yield return null; }

		while ( !m_tutorialsEnabledHierarchyLink.IsResolved )
		{ yield return null; }

		m_tutorialCharacter = m_tutorialCharacterLink.ResolveAs<CharacterDisplayController>();
		m_cameraSwitcher = m_cameraSwitcherLink.ResolveAs<CameraSwitcher>();
		m_boardFingerPointer = m_boardFingerPointerLink.ResolveAs<FingerPointer>();
		m_uiFingerPointer = m_uiFingerPointerLink.ResolveAs<FingerPointer>();
		m_continueButton = m_continueButtonLink.ResolveAs<tk2dUIItem>();
		m_tutorialsEnabledHierarchy = m_tutorialsEnabledHierarchyLink.Get();

		SingletonManager.Get<GameFlowManager>().OnRoundBegin += HandleRoundBegin;
		SingletonManager.Get<GameFlowManager>().OnRoundExit += HandleRoundExit;
	}

	public void OnEventReceived(SaveSystemEvent eventData)
	{
		m_saveSystem = eventData.GetPayloadAs<SaveModel>();
	}

	/// <summary>
	/// The board manager is stored even when no tutorial starts, so StopTutorial can re-enable
	/// whichever board is current.
	/// </summary>
	public void StartBoard(BoardTemplate board, GameBoard boardManager)
	{
		m_gameBoard = boardManager;

		if ( board.m_boardTutorial != null
		&& board.m_boardTutorial.GetId() != null
		&& m_saveSystem != null
		&& !m_saveSystem.GetIsTutorialComplete(board.m_boardTutorial.GetId())
		&& !m_tutorialIsRunning )
		{
			StartCoroutine(DoTutorial(board));
		}
	}

	private void HandleRoundExit()
	{
		StopTutorial();
	}

	private void HandleRoundBegin()
	{
		StopTutorial();
	}

	/// <summary>
	/// Does nothing unless a run is active. StopAllCoroutines ends DoTutorial mid-step, and also
	/// any other coroutine started on this behaviour, such as a GiveReward award still in progress.
	/// Because DoTutorial's closing steps never run after that, this method repeats them: it hides
	/// both pointers, clears and hides the characters, returns the camera, re-enables the board and
	/// unhooks the continue button. It does not fire the TutorialCompleted level event.
	/// </summary>
	private void StopTutorial()
	{
		if ( m_tutorialIsRunning )
		{
			StopAllCoroutines();

			if ( OnHighlightElementComplete != null )
			{
				OnHighlightElementComplete();
			}

			m_uiFingerPointer.gameObject.SetActive(false);
			m_boardFingerPointer.gameObject.SetActive(false);

			m_tutorialCharacter.ClearText();
			m_tutorialCharacter.HideAllCharacters();

			m_cameraSwitcher.Return();

			if ( OnTutorialComplete != null )
			{
				OnTutorialComplete();
			}

			if ( m_gameBoard != null )
			{
				m_gameBoard.SetInteractive(true);
			}

			m_continueButton.OnClick -= OnContinueClicked;
			m_tutorialsEnabledHierarchy.SetActive(false);
			m_tutorialIsRunning = false;
		}
	}

	/// <summary>
	/// Actions execute in their listed order, and actions that yield hold up every action after
	/// them.
	/// </summary>
	private IEnumerator DoTutorial( BoardTemplate bt )
	{
		m_tutorialsEnabledHierarchy.SetActive(true);

		// Subscribed once per run and removed either at the normal end or in StopTutorial.
		m_continueButton.OnClick += OnContinueClicked;

		m_boardFingerPointer.gameObject.SetActive(false);
		m_uiFingerPointer.gameObject.SetActive(false);

		if ( OnTutorialStart != null )
		{
			OnTutorialStart();
		}

		m_gameBoard.SetInteractive(false);

		// Read after locking the board; PromptForMove later waits until the board reports this
		// same level again before showing its prompt.
		int boardInteractivityLevel = m_gameBoard.GetBoardInteractivityLevel();

		m_tutorialIsRunning = true;

		// Waits about a tenth of a second and then one more frame before running the first action.
		yield return new WaitForSeconds(0.1f);
		yield return null;

		bool shouldExitEarly = false;
		foreach ( var action in bt.m_boardTutorial.GetSequenceActions() )
		{
			if ( shouldExitEarly )
			{ break; }

			switch ( action.m_sequenceAction )
			{
				case BoardTutorial.SequenceAction.PromptForMove:
				{
					// Waits for the board to finish its current work, then prompts a drag from
					// space A to space B. When the pointer reports the drag done, the runner
					// performs the swap itself with TrySwap and waits for the board to settle
					// again.
					yield return StartCoroutine(m_gameBoard.WaitForFinished());
					while ( boardInteractivityLevel != m_gameBoard.GetBoardInteractivityLevel() )
					{
						yield return null;
					}

					m_boardFingerPointer.gameObject.SetActive(true);

					m_hasDragCompleted = false;

					m_boardFingerPointer.PromptMove(
							m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA).gameObject,
							m_gameBoard.Get(action.m_swapHintXB, action.m_swapHintYB).gameObject,
							OnDragComplete);

					if ( OnHighlightBoardStart != null )
					{
						OnHighlightBoardStart(action.m_movePromptHighlightMaskREF,
								m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA).gameObject);
					}

					while ( !m_hasDragCompleted )
					{
						yield return null;
					}

					if ( OnHighlightBoardComplete != null )
					{
						OnHighlightBoardComplete();
					}

					m_boardFingerPointer.gameObject.SetActive(false);

					m_gameBoard.TrySwap(action.m_swapHintXA, action.m_swapHintYA, action.m_swapHintXB, action.m_swapHintYB);
					yield return StartCoroutine(m_gameBoard.WaitForFinished());
				} break;

				case BoardTutorial.SequenceAction.PromptUseRemovePieceBoost:
				{
					// The HUD button is highlighted only when a HighlightableUI service exists.
					// After that the UI pointer is hidden, and the board pointer targets space A,
					// whose OnPress is invoked through the pointer's callback.
					yield return StartCoroutine(m_gameBoard.WaitForFinished());

					if ( SingletonManager.Get<HighlightableUI>() != null )
					{
						m_uiFingerPointer.gameObject.SetActive(true);

						m_uiFingerPointer.HighlightButtonToPress(action.m_uiElementHookName);

						if ( OnHighlightElementStart != null )
						{
							OnHighlightElementStart(action.m_uiElementHookName);
						}
					}

					m_uiFingerPointer.gameObject.SetActive(false);

					if ( OnHighlightElementComplete != null )
					{
						OnHighlightElementComplete();
					}

					GameBoardSpace gbs = m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA);
					m_boardFingerPointer.gameObject.SetActive(true);

					m_boardFingerPointer.PointAtSpaceOnBoard(gbs.gameObject, () =>
					{
						gbs.OnPress();
					});

					if ( OnHighlightBoardStart != null )
					{
						OnHighlightBoardStart(action.m_movePromptHighlightMaskREF, gbs.gameObject);
					}

					if ( OnHighlightBoardComplete != null )
					{
						OnHighlightBoardComplete();
					}

					m_boardFingerPointer.gameObject.SetActive(false);
				} break;

				case BoardTutorial.SequenceAction.PromptUseSwapsieBoost:
				{
					// Same pattern as the remove-piece boost, but spaces A and B are pointed at in
					// turn, and space B uses the second highlight mask.
					yield return StartCoroutine(m_gameBoard.WaitForFinished());

					if ( SingletonManager.Get<HighlightableUI>() != null )
					{
						m_uiFingerPointer.gameObject.SetActive(true);

						m_uiFingerPointer.HighlightButtonToPress(action.m_uiElementHookName);

						if ( OnHighlightElementStart != null )
						{
							OnHighlightElementStart(action.m_uiElementHookName);
						}
					}

					m_uiFingerPointer.gameObject.SetActive(false);

					if ( OnHighlightElementComplete != null )
					{
						OnHighlightElementComplete();
					}

					GameBoardSpace gbsA = m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA);
					m_boardFingerPointer.gameObject.SetActive(true);

					m_boardFingerPointer.PointAtSpaceOnBoard(gbsA.gameObject, () =>
					{
						gbsA.OnPress();
					});

					if ( OnHighlightBoardStart != null )
					{
						OnHighlightBoardStart(action.m_movePromptHighlightMaskREF, gbsA.gameObject);
					}

					if ( OnHighlightBoardComplete != null )
					{
						OnHighlightBoardComplete();
					}

					GameBoardSpace gbsB = m_gameBoard.Get(action.m_swapHintXB, action.m_swapHintYB);

					m_boardFingerPointer.PointAtSpaceOnBoard(gbsB.gameObject, () =>
					{
							gbsB.OnPress();
					});

					if ( OnHighlightBoardStart != null )
					{
						OnHighlightBoardStart(action.m_secondMovePromptHighlightMaskREF, gbsB.gameObject);
					}

					if ( OnHighlightBoardComplete != null )
					{
						OnHighlightBoardComplete();
					}

					m_boardFingerPointer.gameObject.SetActive(false);
				} break;

				case BoardTutorial.SequenceAction.PromptUseSpellbook:
				{
					yield return StartCoroutine(m_gameBoard.WaitForFinished());

					if ( SingletonManager.Get<HighlightableUI>() != null )
					{
						m_uiFingerPointer.gameObject.SetActive(true);

						// Uses a fixed hook name instead of the action's m_uiElementHookName.
						m_uiFingerPointer.HighlightButtonToPress("SPELLBOOK_HUD");

						if ( OnHighlightElementStart != null )
						{
							OnHighlightElementStart("SPELLBOOK_HUD");
						}
					}

					m_uiFingerPointer.gameObject.SetActive(false);

					if ( OnHighlightElementComplete != null )
					{
						OnHighlightElementComplete();
					}
				} break;

				case BoardTutorial.SequenceAction.PointAtSpaceOnBoard:
				{
					// Only raises the highlight event; a later StopPointing action raises the
					// matching completion events and hides the pointers.
					if ( OnHighlightBoardStart != null )
					{
						OnHighlightBoardStart(action.m_movePromptHighlightMaskREF,
						 		m_gameBoard.Get(action.m_swapHintXA, action.m_swapHintYA).gameObject);
					}
				} break;

				case BoardTutorial.SequenceAction.ReturnToNormalView:
				{
					m_cameraSwitcher.Return();
				} break;

				case BoardTutorial.SequenceAction.ShowTutorialText:
				{
					int index = 0;
					foreach ( var line in action.m_textKeys )
					{
						m_tutorialCharacter.ShowCharacter(
								action.m_useContinueButton
										|| index < action.m_textKeys.Length - 1,
										action.m_characterLandscapePosition,
										action.m_characterPortraitPosition);

						m_tutorialCharacter.SetText(
							SingletonManager.Get<ZalviZo.LanguageProvider>().GetNamedTextImmediate(line),
							action.m_characterLandscapePosition,
							action.m_characterPortraitPosition);

						if ( action.m_useContinueButton
							|| index < action.m_textKeys.Length - 1 )
						{
							m_continueClicked = false;
							while ( !m_continueClicked )
							{
								yield return null;
							}
						}

						++index;
					}

					if ( action.m_useContinueButton )
					{
						m_tutorialCharacter.HideAllCharacters();
					}
				} break;

				case BoardTutorial.SequenceAction.ZoomIn:
				{
					m_gameBoard.SwitchTo3d(true);
					// A zoom of zero is replaced by 2 on the action object itself, so the stored
					// value stays 2 for later runs.
					if ( action.m_zoomAmount == 0.0f )
					{
						action.m_zoomAmount = 2;
					}

					m_cameraSwitcher.FocusOn(
						m_gameBoard.Get(action.m_gridZoomX, action.m_gridZoomY).gameObject, action.m_zoomAmount);
				} break;

				case BoardTutorial.SequenceAction.HideCharacter:
				{
					m_tutorialCharacter.HideAllCharacters();
				} break;

				case BoardTutorial.SequenceAction.Wait:
				{
					// Suspends the sequence for m_waitTime seconds of scaled time.
					yield return new WaitForSeconds(action.m_waitTime);
				} break;

				case BoardTutorial.SequenceAction.PointAtHudElement:
				{
					if ( SingletonManager.Get<HighlightableUI>() != null )
					{
						if ( OnHighlightElementStart != null )
						{
							OnHighlightElementStart(action.m_uiElementHookName);
						}
					}
				} break;

				case BoardTutorial.SequenceAction.StopPointing:
				{
					if ( OnHighlightElementComplete != null )
					{
						OnHighlightElementComplete();
					}

					m_uiFingerPointer.gameObject.SetActive(false);

					if ( OnHighlightBoardComplete != null )
					{
						OnHighlightBoardComplete();
					}

					m_boardFingerPointer.gameObject.SetActive(false);
				} break;

				case BoardTutorial.SequenceAction.GiveReward:
				{
					// Started without yielding, so the next action runs while the reward is still
					// being awarded.
					StartCoroutine(action.m_rewardToGive.AwardReward());
				} break;

				case BoardTutorial.SequenceAction.BailIfNamedPermanentPurchased:
				{
				} break;

				case BoardTutorial.SequenceAction.ForceNextSpecialSpinnerResult:
				{
					// m_gridZoomX is used here as the forced spinner index, not as a grid
					// coordinate.
					WinterSpecialComboReaction.s_forceNextSpin = true;
					WinterSpecialComboReaction.s_forceNextSpinIndex = action.m_gridZoomX;
				} break;
			}
		}

		// Normal finish, reached after the last action: undoes the setup done at the start of
		// DoTutorial.
		m_continueButton.OnClick -= OnContinueClicked;

		m_tutorialCharacter.HideAllCharacters();
		m_cameraSwitcher.Return();

		if ( OnTutorialComplete != null )
		{
			OnTutorialComplete();
		}

		// Raised only on a normal finish, with the board template as the payload.
		GameEventManager.FireEvent( new LevelEvent( LevelEvent.eLevelEvent.TutorialCompleted ){ EventPayload = bt } );
		m_gameBoard.SetInteractive(true);
		m_tutorialsEnabledHierarchy.SetActive(false);
		m_tutorialIsRunning = false;
	}

	public void OnDragComplete()
	{
		m_hasDragCompleted = true;
	}

	public void OnContinueClicked()
	{
		m_continueClicked = true;
	}

	public bool GetIsTutorialRunning()
	{
		return m_tutorialIsRunning;
	}

	/// <summary>
	/// The round handlers are removed only if a GameFlowManager can still be found at destruction
	/// time.
	/// </summary>
	void OnDestroy()
	{
		if ( SingletonManager.Get<GameFlowManager>() != null )
		{
			SingletonManager.Get<GameFlowManager>().OnRoundBegin -= HandleRoundBegin;
			SingletonManager.Get<GameFlowManager>().OnRoundExit -= HandleRoundExit;
		}
		SingletonManager.UnRegisterService(this);
	}
	#endregion
}
