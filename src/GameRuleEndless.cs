/*
 * Endless-mode rule in which every hook is empty and OnIsland returns false, so this rule never
 * calls Win or Lose.
 */
using UnityEngine;

public class GameRuleEndless : GameRules
{
    public override void Reset()
    {
    }

    public override void OnBoardSetUpComplete(GameBoard board)
    {
    }

    public override void OnDestroyPiece(ActivePiece pieceType)
    {
    }

    public override void OnPostMove(GameBoard board)
    {
    }

    public override void OnHarvest(Harvestable harvest, GameBoardSpace gbs, Transform fromTransform)
    {
    }

    public override bool OnIsland(PieceType pieceType, int count, GameBoardSpace sourceSpace)
    {
        return false;
    }
}
