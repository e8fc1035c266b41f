/*
 * Score-target rule with a single check after each move: reaching the required score wins at once,
 * and otherwise the level is lost on the move whose count equals the move limit.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class GameRuleScoreMoveLimit : GameRules
{
    public override void Reset()
    {
    }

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

    public override void OnPostMove(GameBoard board)
    {
        if (SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetScore() >= m_ruleData.m_requiredScore)
        {
            //win
            Win();
        }
        else if (SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() == m_ruleData.m_numberOfMoves)
        {
            if (SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetScore() >= m_ruleData.m_requiredScore)
            {
                //win
                Win();
            }
            else
            {
                //lost
                Lose();
            }
        }
    }
}
