/*
 * Level rule in which harvest targets must be met one at a time, in their listed order. Each
 * reported island, with its piece type and size, is checked only against the current target; an
 * island large enough and of an allowed type marks that target done and advances the index. After
 * a move, the level is won once all targets are done within the move limit, and lost when the
 * limit is reached first.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class GameRuleOrderedExactHarvest : GameRules
{
    /// <summary>
    /// Index of the next target to meet; it equals the number of targets once all are done.
    /// </summary>
    int m_currentProgress = 0;

    /// <summary>
    /// One counter per target, created on demand by GetCounterFor; Reset must run before it is
    /// used.
    /// </summary>
    List<SmartCounter> m_counters;

    public override void Reset()
    {
        m_currentProgress = 0;
        m_counters = new List<SmartCounter>();
    }

    public override void OnBoardSetUpComplete(GameBoard board)
    {

    }

    public override void OnDestroyPiece(ActivePiece piece)
    {
        
    }

    public override void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
    {
       
    }

    /// <summary>
    /// Returns true when the current target was met. At most one target advances per call, even if
    /// the island would also satisfy the next one.
    /// </summary>
    public override bool OnIsland(PieceType islandType, int count, GameBoardSpace sourceSpace)
    {
        bool progress = false;

        if (!SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver())
        {
            if (m_currentProgress < m_ruleData.m_harvestTargets.Length)
            {
                GameRules.RuleData.HarvestTarget harvTarget = m_ruleData.m_harvestTargets[m_currentProgress];

                bool reqImplemented = false;

                bool hasNullRef = false;

                // A null reference, or one that resolves to null, marks the target as accepting
                // any piece type.
                foreach (HarvestableReference harvestableReference in harvTarget.m_harvestableREFs)
                {
                    if (harvestableReference == null || harvestableReference.Get() == null)
                    {
                        hasNullRef = true;
                    }
                    else if ((harvestableReference != null) && (harvestableReference.Get() == islandType))
                    {
                        reqImplemented = true;
                    }
                }

                if (reqImplemented && count >= harvTarget.m_totalRequired)
                {
                    GetCounterFor(m_currentProgress).Set(1, 1, false, sourceSpace.transform, islandType.m_effectColor);

                    m_currentProgress++;
                    progress = true;
                }
                else if (harvTarget.m_harvestableREFs.Length == 0 || hasNullRef)
                {
                    if (count >= harvTarget.m_totalRequired)
                    {
                        GetCounterFor(m_currentProgress).Set(1, 1, false, sourceSpace.transform, islandType.m_effectColor);

                        m_currentProgress++;
                        progress = true;
                    }
                }
            }
        }

        return progress;
    }

    public override void OnPostMove(GameBoard board)
    {
        bool hasWon = false;

        if (m_currentProgress == m_ruleData.m_harvestTargets.Length)
        {
            hasWon = true;
        }

        // Moves are compared with m_numberOfMoves alone, not with GetNumberOfMoves.
        if (hasWon && SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() <= m_ruleData.m_numberOfMoves)
        {
            Win();
        }
        else if (SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() >= m_ruleData.m_numberOfMoves)
        {
            Lose();
        }
    }

    public int GetCurrentProgress()
    {
        return m_currentProgress;
    }

    /// <summary>
    /// Grows the list with new counters up to the index: index 2 on an empty list adds three
    /// counters and returns the third.
    /// </summary>
    public SmartCounter GetCounterFor(int index)
    {
        while (index >= m_counters.Count)
        {
            m_counters.Add(new SmartCounter());
        }

        return m_counters[index];
    }
}
