/*
 * Gathers board and rule values for the on-screen labels behind one singleton. Initialisation
 * waits for each runtime link to resolve before setting IsReady. The getters then read the
 * resolved rule objects, the current level's session data, or the board template given by
 * SetCurrentBoardTemplate. That template must be set before any getter that uses it.
 * GetLevelProgressPercentage turns whichever rule the template selects into a completion figure
 * from 0 to 100.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Utilities.RuntimeLinking;
using Utilities.SingletonPattern;

public class GUIGameInterface : SingletonBehaviour
{
	[SerializeField]
	private RuntimeLink m_gameBoardLink;

	[SerializeField]
	private RuntimeLink m_harvestGameModeLink;

	[SerializeField]
	private RuntimeLink m_clearGameModeLink;

	[SerializeField]
	private RuntimeLink m_orderedHarvestLink;

	private GameBoard m_gameBoard;

	private GameRuleHarvest m_harvestGameMode;

	private GameRuleClear m_clearGameMode;

	private GameRuleOrderedExactHarvest m_orderedHarvest;

	private Digger m_digger;

	private BoardTemplate m_currentBoardTemplate;

	/// <summary>
	/// Links resolve one after another, so IsReady becomes true only after all five have resolved.
	/// </summary>
	public override IEnumerator CoroutineInitialise()
	{
		yield return StartCoroutine(m_gameBoardLink.WhenResolved(new UnityAction<GameBoard>((GameBoard g) => m_gameBoard = g)));
		yield return StartCoroutine(m_harvestGameModeLink.WhenResolved(new UnityAction<GameRuleHarvest>((GameRuleHarvest g) => m_harvestGameMode = g)));
		yield return StartCoroutine(m_clearGameModeLink.WhenResolved(new UnityAction<GameRuleClear>((GameRuleClear g) => m_clearGameMode = g)));
		yield return StartCoroutine(m_orderedHarvestLink.WhenResolved(new UnityAction<GameRuleOrderedExactHarvest>((GameRuleOrderedExactHarvest g) => m_orderedHarvest = g)));
		// The Digger is taken from the game board's link, not from a separate link.
		yield return StartCoroutine(m_gameBoardLink.WhenResolved(new UnityAction<Digger>((Digger g) => m_digger = g)));
		IsReady = true;
	}

	/// <summary>
	/// The stored template supplies the target score, move limit, dig target, order target and the
	/// rule used for progress.
	/// </summary>
	public void SetCurrentBoardTemplate(BoardTemplate board)
	{
		m_currentBoardTemplate = board;
	}

	public void SetMaxScore()
	{
		SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetMaxScore();
	}

	public int GetCurrentScore()
	{
		return SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetScore();
	}

	public int GetTargetScore()
	{
		return m_currentBoardTemplate.m_ruleData.m_requiredScore;
	}

	/// <summary>
	/// Goes negative once the move count passes the allowed number; the label that shows it clamps
	/// it to zero.
	/// </summary>
	public int GetMovesRemaining()
	{
		return m_currentBoardTemplate.m_ruleData.GetNumberOfMoves() - SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount();
	}

	public int GetDigTarget()
	{
		return m_currentBoardTemplate.m_ruleData.m_digTargetDepth;
	}

	public int GetDigDepth()
	{
		return m_digger.GetDepth();
	}

	public GameRuleHarvest.HarvestTargetTracker GetTrackerForHarvestable(Harvestable h)
	{
		return m_harvestGameMode.GetTrackerForHarvestable(h);
	}

	public int GetTargetPiecesToClear()
	{
		return m_clearGameMode.GetTargetPiecesToClear();
	}

	public int GetNumberOfUnclearedPieces()
	{
		return m_clearGameMode.GetNumberOfUnclearedPieces();
	}

	public int GetOrderTarget()
	{
		return m_currentBoardTemplate.m_ruleData.m_harvestTargets.Length;
	}

	public int GetOrderProgress()
	{
		return m_orderedHarvest.GetCurrentProgress();
	}

	public int GetCommonMagic()
	{
		return SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetCommonMagic();
	}

	public float GetLevelProgressPercentage()
	{
		float target = 0f;
		float progress = 0f;
		switch (m_currentBoardTemplate.m_ruleData.m_ruleSelection)
		{
		case GameRules.RuleSelection.ScoreMoveLimit:
			target = GetTargetScore();
			progress = GetCurrentScore();
			break;
		case GameRules.RuleSelection.Harvest:
		{
			foreach (GameRules.RuleData.HarvestTarget harvestTarget in m_currentBoardTemplate.m_ruleData.m_harvestTargets)
			{
				// Only the first harvestable of each target is used to find its tracker.
				GameRuleHarvest.HarvestTargetTracker trackerForHarvestable = m_harvestGameMode.GetTrackerForHarvestable(harvestTarget.m_harvestableREFs[0]);
				target += trackerForHarvestable.Target;
				progress += trackerForHarvestable.TotalHarvested;
			}
			break;
		}
		case GameRules.RuleSelection.OrderedSpecifiedMatches:
			target = GetOrderTarget();
			progress = GetOrderProgress();
			break;
		case GameRules.RuleSelection.Clear:
			target = GetTargetPiecesToClear();
			// Progress for Clear is the number of pieces already cleared: a target of 30 with 12
			// left gives 18.
			progress = target - GetNumberOfUnclearedPieces();
			break;
		case GameRules.RuleSelection.Dig:
			target = GetDigTarget();
			progress = GetDigDepth();
			break;
		}
		// 18 of 30 gives 60; overshooting, such as a score of 1200 against 1000, is clamped to
		// 100.
		return Mathf.Clamp(progress / target * 100f, 0f, 100f);
	}
}
