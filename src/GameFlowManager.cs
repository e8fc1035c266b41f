/*
 * Runs one round of the board game and tracks its outcome. CoroutineInitialise creates the
 * minigame screen and waits, one frame per check, for three singletons and two runtime links. It
 * then resolves the board, last-hurrah and game screen components and sets IsReady last. Callers
 * set a level with SetLevelReference, call SetupBoard to rebuild the board and UI, then RunLevel
 * to enable play. LevelWon or LevelLost record the result and raise events, and ExitRound clears
 * the level. CurrentBoard, SetupBoard, RunLevel and DoLastHurrah all read the current level, so
 * they need a level set first.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;
using Utilities.RuntimeLinking;
using System;
using ZalviZo;
using Main;

public class GameFlowManager : SingletonBehaviour
{
	[SerializeField]
	private AssetSelectionTable m_assetTable;

	[SerializeField]
	private RuntimeLink m_boardControllerGameObject;

	[SerializeField]
	private RuntimeLink m_gameScreenLink;

	[SerializeField]
	private MapTemplate m_debugMapTemplate;

	public event System.Action OnRoundWinConditionsMet;
	public event System.Action OnRoundLoseConditionsMet;
	public event System.Action OnRoundBegin;
	public event System.Action OnRoundExit;

	private GameBoard m_gameBoard;
	private LastHurrah m_lastHurrah;
	private GameScreen m_gameScreen;
	private LevelReference m_currentLevelReference;
	private bool m_isRoundRunning;
	/// <summary>
	/// Stays null until LevelWon or LevelLost sets it, and nothing here resets it.
	/// </summary>
	private bool? m_roundWasWon;

	/// <summary>
	/// Backs WasWon. Unlike HasWon, SetupBoard and RunLevel never clear it, so it keeps the last
	/// round's result across rounds.
	/// </summary>
	private bool m_wonThisSession;

	[SerializeField]
	private Main.PotionPopMinigame m_potionPopMinigamePrefab;

	private Main.PotionPopMinigame m_potionPopMinigame;

	private bool m_isPaused;

	private bool m_gotExtraMoves;

	public bool HasWon { get; private set; }

	public bool HasLost { get; private set; }

	public bool WasWon
	{
		get { return m_wonThisSession; }
	}

	public bool HasOpenedSettings { get; private set; }

	public bool IsRunning
	{
		get { return m_isRoundRunning; }
	}

	public MapTemplate LevelList
	{
		get { return m_debugMapTemplate; }
	}

	public GameBoard Board
	{
		get { return m_gameBoard; }
	}

	public LevelReference CurrentLevel
	{
		get { return m_currentLevelReference; }
	}

	public BoardTemplate CurrentBoard
	{
		// Dereferences the current level, so this throws after ExitRound until SetLevelReference
		// is called again.
		get { return m_currentLevelReference.GetBoard(); }
	}

	public Main.PotionPopMinigame MiniGame
	{
		get { return m_potionPopMinigame; }
	}

	public override IEnumerator CoroutineInitialise()
	{
		m_potionPopMinigame = Instantiate(m_potionPopMinigamePrefab);
		yield return null;
		// Initialise runs one frame after instantiation, not in the same frame.
		m_potionPopMinigame.Initialise();

		// Each loop polls once per frame, so initialisation never completes while any of these
		// singletons or links stays unready.
		while (!SingletonManager.IsReady<GUIGameInterface>())
		{
			yield return null;
		}

		while (!SingletonManager.IsReady<LanguageProvider>())
		{
			yield return null;
		}

		while (!SingletonManager.IsReady<LoadAudioScene>())
		{
			yield return null;
		}

		while (!m_boardControllerGameObject.IsResolved)
		{
			yield return null;
		}

		while (!m_gameScreenLink.IsResolved)
		{
			yield return null;
		}

		m_gameBoard = m_boardControllerGameObject.ResolveAs<GameBoard>();
		m_lastHurrah = m_boardControllerGameObject.ResolveAs<LastHurrah>();
		m_gameScreen = m_gameScreenLink.ResolveAs<GameScreen>();

		// The asset table is optional, and its lookup is built only when one is assigned.
		if (m_assetTable != null)
		{
			m_assetTable.CreateOptimisedLookUp();
		}

		// Set only after every reference above is resolved, so anything waiting on this singleton
		// never sees null components.
		IsReady = true;
	}

	public AssetSelectionTable GetAssetTable()
	{
		return m_assetTable;
	}

	public void SetupBoard()
	{
		m_potionPopMinigame.gameObject.SetActive(true);
		m_isRoundRunning = true;
		HasWon = false;
		HasLost = false;
		HasOpenedSettings = false;

		// OnRoundBegin fires before the old board is torn down, so handlers still see the previous
		// round's board.
		if (OnRoundBegin != null)
		{
			OnRoundBegin();
		}

		// Clears the previous round's board before the new template is applied below.
		m_gameBoard.TearDown();

		SingletonManager.Get<EffectHelper>().Clear();

        BoardTemplate boardTemplate = m_currentLevelReference.GetBoard();

		SingletonManager.Get<GUIGameInterface>().SetCurrentBoardTemplate(boardTemplate);

		m_gameBoard.SetUp(boardTemplate,m_currentLevelReference);

		m_gameScreen.SetUpGameUI(boardTemplate);

        //Enable the UI for the game

        SingletonManager.Get<UIScreenManager>().ShowScreen("GameScreen");
	}

	public IEnumerator DoLastHurrah()
	{
		SingletonManager.Get<InputLayerInterface>().DisableAllLayers();

		// Input layers stay disabled for the whole last-hurrah coroutine and are re-enabled only
		// once it completes.
		yield return StartCoroutine(m_lastHurrah.DoLastHurrah(m_currentLevelReference.GetBoard()));

		SingletonManager.Get<InputLayerInterface>().EnableAllLayers();
	}

	public void DoRoundLost()
	{
		// Kick off tile checks to explode bombs on the board
		m_gameBoard.CheckBombExplosions(true);
	}

	public void ExitRound()
	{
		if (OnRoundExit != null)
		{
			OnRoundExit.Invoke();
		}

		// Cleared after the exit event, so OnRoundExit handlers can still read CurrentLevel.
		m_currentLevelReference = null;
	}

	public void RunLevel()
	{
		// Resets the same flags as SetupBoard but does not rebuild the board. It also enables
		// interaction and starts the tutorial for the current board.
		m_isRoundRunning = true;
		HasOpenedSettings = false;
		HasLost = false;
		HasWon = false;

		m_gameBoard.SetInteractive(true);
		m_gameBoard.ShowHints();
		SingletonManager.Get<BoardTutorialRunner>().StartBoard(m_currentLevelReference.GetBoard(), m_gameBoard);
	}

	public void SettingsOpened()
	{
		HasOpenedSettings = true;
		// Stopping the round here makes IsMainPartOfRoundOver return true while settings are open.
		m_isRoundRunning = false;
	}

	public void LevelLost()
	{
		HasLost = true;
		m_wonThisSession = false;
		m_isRoundRunning = false;
		m_roundWasWon = false;

		if (OnRoundLoseConditionsMet != null)
		{
			OnRoundLoseConditionsMet.Invoke();
		}
	}

	public void LevelWon()
	{
		HasWon = true;
		m_wonThisSession = true;
		m_isRoundRunning = false;
		m_roundWasWon = true;

		if (OnRoundWinConditionsMet != null)
		{
			OnRoundWinConditionsMet.Invoke();
		}
	}

	public bool IsLastHurrahRunning()
	{
		return m_lastHurrah.IsLastHurrahRunning();
	}

	public bool IsMainPartOfRoundOver()
	{
		// True while the last hurrah runs, or once the round has stopped by a win, a loss or
		// opened settings.
		return m_lastHurrah.IsLastHurrahRunning() || !m_isRoundRunning;
	}

	public void SetLevelReference(LevelReference level)
	{
		m_currentLevelReference = level;
	}
}
