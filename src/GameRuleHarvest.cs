/*
 * Collect-mode rule: each harvest target in the rule data gets a tracker that counts matching
 * harvests toward its required total and drives an on-screen counter. Every harvest is offered to
 * all trackers. Remaining amounts are pushed to the level session data after setup and after each
 * harvest. After each move the level is won if every tracker has reached its target within the
 * move limit, or lost when moves run out.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class GameRuleHarvest : GameRules
{
    public class HarvestTargetTracker
    {
        /// <summary>
        /// Any of several references can feed one target.
        /// </summary>
        HarvestableReference[] m_harvestables;
        
        public int Target { get; private set; }
        public int TotalHarvested { get; private set; }
        public SmartCounter SmartCounter { get; private set; }

        public HarvestTargetTracker(RuleData.HarvestTarget ht)
        {
            this.m_harvestables = ht.m_harvestableREFs;
            this.Target = ht.m_totalRequired;
            this.SmartCounter = new SmartCounter(this.Target);
        }

        public string GetIdentifier()
        {
            // The first reference's name stands for the whole target, so the array must not be
            // empty, and two trackers must not share this name or the Add in UpdateSessionData
            // throws.
            return m_harvestables[0].GetName();
        }

        public int GetRemaining()
        {
            return Target - TotalHarvested;
        }

        public bool HasReachedTarget()
        {
            // TotalHarvested is capped at Target, so once the target is met the equality holds and
            // GetRemaining never goes negative.
            return Target == TotalHarvested;
        }

        public bool IsTargetForHarvestable(Harvestable harvestType)
        {
            bool isTarget = false;
            foreach(var HRef in m_harvestables)
            {
                // Matches by comparing the harvestable's object name with each reference's name.
                isTarget |= harvestType.name == HRef.GetName();
            }

            return isTarget;
        }

        public void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
        {
            if (IsTargetForHarvestable(harvest))
            {
                TotalHarvested = Mathf.Min(TotalHarvested + 1, Target);

                BoardEffects.EffectColor _effectColor = BoardEffects.EffectColor.None;
                if (harvest is PieceType)
                {
                    _effectColor = (harvest as PieceType).m_effectColor;
                }
                else if (harvest is ComboHarvestable)
                {
                    _effectColor = (harvest as ComboHarvestable).GetEffectColor();
                }

                // This is the gap between the new remaining count and the counter's shown value,
                // e.g. shown 5 and remaining 4 give -1.
                var change = GetRemaining() - SmartCounter.Get();
                
                // The effect starts from the board space when one is given, and otherwise from
                // fromTransform.
                SmartCounter.Set(GetRemaining(), change, false, gbs == null ? fromTransform : gbs.transform, _effectColor);
            }
        }

    }

    private List<HarvestTargetTracker> m_targetTrackers = new List<HarvestTargetTracker>();

    public override void Reset()
    {
        m_targetTrackers.Clear();
    }

    public override void OnBoardSetUpComplete(GameBoard board)
    {
        m_targetTrackers.Clear();

        foreach(RuleData.HarvestTarget ht in m_ruleData.m_harvestTargets)
        {
            m_targetTrackers.Add(new HarvestTargetTracker(ht));
        }

        UpdateSessionData();
    }

    public override void OnDestroyPiece(ActivePiece piece)
    {
    }

    public override bool OnIsland(PieceType pieceType, int count, GameBoardSpace sourceSpace)
    {
        return false;
    }

    public override void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
    {
        // Harvests that arrive after the main part of the round is over are not counted.
        if (SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver() == false)
        {
            foreach (HarvestTargetTracker htt in m_targetTrackers)
            {
                // Each tracker tests the harvest itself, so a harvestable listed in two targets
                // counts toward both.
                htt.OnHarvest(harvest, gbs, fromTransform);
            }

            UpdateSessionData();
        }
    }

    public override void OnPostMove(GameBoard board)
    {
        bool _hasTargetBeenReached = true;
        foreach (HarvestTargetTracker htt in m_targetTrackers)
        {
            // With no trackers the flag stays true, so the first move within the limit wins.
            _hasTargetBeenReached &= htt.HasReachedTarget();
        }

        if (_hasTargetBeenReached && Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() <= m_ruleData.m_numberOfMoves)
        {
            Win();
        }
        else if (Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() >= m_ruleData.m_numberOfMoves)
        {
            Lose();
        }
    }

    public HarvestTargetTracker GetTrackerForHarvestable(Harvestable h)
    {
        // Returns the first tracker that matches, or null when none does.
        return m_targetTrackers.Find((htt) => htt.IsTargetForHarvestable(h));
    }

    private void UpdateSessionData()
    {
        Dictionary<string, int> harvestableDictionary = new Dictionary<string, int>();

        foreach(HarvestTargetTracker tracker in m_targetTrackers)
        {
            harvestableDictionary.Add(tracker.GetIdentifier(), tracker.GetRemaining());
        }

        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetHarvestLeft(harvestableDictionary);
        
    }
}
