/*
 * Dig-mode rule that compares the digger's depth with the target depth after each move.
 */
using UnityEngine;

public class GameRuleDig : GameRules
{
    [SerializeField]
    private Digger m_digger;

    public override void OnDestroyPiece(ActivePiece pieceType)
    {
    }

    public override void OnBoardSetUpComplete(GameBoard board)
    {
    }

    public override void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
    {
    }

    public override bool OnIsland(PieceType pieceType, int count, GameBoardSpace sourceSpace)
    {
        return false;
    }

    public override void Reset()
    {
    }

    public override void OnPostMove(GameBoard board)
    {
        // Once moves run out, depth decides the result: with a target of 10, depth 9 loses and
        // depth 10 wins. Before that, reaching 10 wins early.
        if (Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() >= m_ruleData.m_numberOfMoves)
        {
            if (m_digger.GetDepth() < m_ruleData.m_digTargetDepth)
                Lose();
            else
                Win();
        }
        else if (m_digger.GetDepth() >= m_ruleData.m_digTargetDepth)
        {
            Win();
        }
    }
}
