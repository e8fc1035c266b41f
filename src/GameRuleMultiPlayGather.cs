/*
 * Runs a gather level: every harvest of a configured target adds one to a shared counter. After
 * each move, the level ends once every reward tier's target is reached or the move limit,
 * including team-play moves, runs out. On finishing, each reached tier pays its reward before the
 * win or loss is reported, so a level lost on moves can still pay its lower tiers.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class GameRuleMultiPlayGather : GameRules
{
    [SerializeField]
    private GameObject m_rewardPopup;

    [SerializeField]
    private GatherTypeDetails m_gatherDetails;
    
    public SmartCounter TotalGatheredCounter { get; private set; }

    public override void OnBoardSetUpComplete(GameBoard board)
    {
        // Zeroed before play so the limit from GetNumberOfMoves starts at the level's own move
        // count.
        m_ruleData.m_gatherTarget.m_teamplayMovesGathered = 0;

        TotalGatheredCounter = new SmartCounter();

        // The details view is given this same counter instance, so the counter must exist first;
        // Reset replaces it without calling Setup again.
        m_gatherDetails.Setup(m_ruleData.m_gatherTarget, TotalGatheredCounter);
    }

    public override void OnDestroyPiece(ActivePiece pieceType)
    {
    }

    public override bool OnIsland(PieceType pieceType, int count, GameBoardSpace sourceSpace)
    {
        return false;
    }

    public override void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
    {
        bool isGatherType = false;

        // Each resolved target is compared by identity; a harvest that matches several entries
        // still adds only one.
        foreach (HarvestableReference harvestableRef in m_ruleData.m_gatherTarget.m_gatherTargetREFs)
        {
            Harvestable target = harvestableRef;

            isGatherType |= harvest == target;
        }

        if (isGatherType)
        {
            // The effect starts at the space when there is one, otherwise at fromTransform. Its
            // colour comes from a PieceType or a ComboHarvestable, and is None for other kinds.
            TotalGatheredCounter.Set(TotalGatheredCounter.Get() + 1, 1, false, gbs == null ? fromTransform : gbs.transform, harvest is PieceType ? ((PieceType)harvest).m_effectColor : harvest is ComboHarvestable ? ((ComboHarvestable)harvest).GetEffectColor() : BoardEffects.EffectColor.None);
        }
    }

    public override void OnPostMove(GameBoard board)
    {
        bool gatheredAll = true;

        // With no reward tiers, gatheredAll stays true, so the level finishes on the first move.
        foreach (GameRules.RuleData.GatherTarget.RewardTier rewardTier in m_ruleData.m_gatherTarget.m_rewardTiers)
        {
            gatheredAll &= rewardTier.m_target <= TotalGatheredCounter.Get();
        }

        bool outOfTurns = SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() >= m_ruleData.GetNumberOfMoves();

        if (outOfTurns || gatheredAll)
        {
            StartCoroutine(FinishLevel(gatheredAll));
        }
    }

    public System.Collections.IEnumerator FinishLevel(bool gatheredAll)
    {
        GameFlowManager gameFlowManager = SingletonManager.Get<GameFlowManager>();
        // Guards against finishing twice when several moves start this coroutine.
        if (gameFlowManager.HasWon || gameFlowManager.HasLost)
        {
            yield break;
        }

        AwardReward();

        if (gatheredAll)
        {
            Win();
        }
        else
        {
            Lose();
        }
    }

    /// <summary>
    /// Example: with tiers of 10 and 25 and 18 gathered, only the first tier is awarded; each
    /// reward runs as its own coroutine.
    /// </summary>
    void AwardReward()
    {
        foreach (GameRules.RuleData.GatherTarget.RewardTier rewardTier in m_ruleData.m_gatherTarget.m_rewardTiers)
        {
            if (rewardTier.m_target <= TotalGatheredCounter.Get())
            {
                StartCoroutine(rewardTier.m_reward.AwardReward());
            }
        }
    }

    public override void Reset()
    {
        TotalGatheredCounter = new SmartCounter();
    }
}
