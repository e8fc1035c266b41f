/*
 * Abstract base for level rules, together with the serializable level data they read. A subclass
 * receives its RuleData through SetRuleData and gets board, harvest, island and post-move
 * callbacks. It ends the level through Win and Lose, which report to the game flow manager.
 */
using System;
using UnityEngine;
using Utilities.SingletonPattern;

public abstract class GameRules : MonoBehaviour
{
    [Serializable]
    public class RuleData
    {
        [Serializable]
        public class GatherTarget
        {
            [Serializable]
            public class RewardTier
            {
                [SerializeField]
                public int m_target;

                [SerializeField]
                public PlayerReward m_reward = new PlayerReward();
            }

            [SerializeField]
            public HarvestableReference[] m_gatherTargetREFs;

            [SerializeField]
            public RewardTier[] m_rewardTiers;

            /// <summary>
            /// Extra moves that exist only at runtime and are not saved with the asset;
            /// GetNumberOfMoves adds them to the move limit.
            /// </summary>
            [NonSerialized]
            public int m_teamplayMovesGathered;
        }

        [Serializable]
        public class HarvestTarget
        {
            [SerializeField]
            public HarvestableReference[] m_harvestableREFs;

            [SerializeField]
            public int m_totalRequired;
        }

        [SerializeField]
        public RuleSelection m_ruleSelection;

        [SerializeField]
        public int m_numberOfMoves;

        [SerializeField]
        public int m_requiredScore;

        [SerializeField]
        public int m_twoStarScore;

        [SerializeField]
        public int m_threeStarScore;

        [SerializeField]
        public GatherTarget m_gatherTarget;

        [SerializeField]
        public HarvestTarget[] m_harvestTargets;

        [SerializeField]
        public int m_digTargetDepth;

        /// <summary>
        /// Example: 20 moves with 3 team-play moves gathered gives 23; without a gather target, the
        /// base count is returned.
        /// </summary>
        public int GetNumberOfMoves()
        {
            return m_numberOfMoves + (m_gatherTarget != null ? m_gatherTarget.m_teamplayMovesGathered : 0);
        }
    }

    public enum RuleSelection
    {
        ScoreMoveLimit,
        Endless,
        Harvest,
        Clear,
        Dig,
        OrderedSpecifiedMatches,
        MultiPlayGather
    }

    /// <summary>
    /// GameRuleSelection matches this against RuleData.m_ruleSelection to pick which rule component
    /// applies.
    /// </summary>
    [SerializeField]
    RuleSelection m_activeForRuleType;

    protected RuleData m_ruleData;

    public void SetRuleData(RuleData ruleData)
    {
        m_ruleData = ruleData;
    }

    public abstract void OnBoardSetUpComplete(GameBoard board);
    public abstract void OnDestroyPiece(ActivePiece pieceType);
    public abstract void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform);
    public abstract void OnPostMove(GameBoard board);
    public abstract bool OnIsland(PieceType pieceType, int count, GameBoardSpace sourceSpace);

    public abstract void Reset();

    protected void Lose()
    {
        SingletonManager.Get<GameFlowManager>().LevelLost();
    }

    protected void Win()
    {
        SingletonManager.Get<GameFlowManager>().LevelWon();
    }

    /// <summary>
    /// Spends each remaining turn and runs OnPostMove after each one, so the rule can decide win or
    /// loss as if the moves had been played: with 7 of 10 used, three more turns run. The loop
    /// relies on UseTurn raising the move count, and it uses m_numberOfMoves without team-play
    /// moves.
    /// </summary>
    public void End(GameBoard gb)
    {
        while (SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() < m_ruleData.m_numberOfMoves)
        {
            SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().UseTurn();

            OnPostMove(gb);
        }
    }

    public RuleSelection GetRuleType()
    {
        return m_activeForRuleType;
    }
}
