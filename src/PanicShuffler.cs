/*
 * Randomly redistributes movable pieces among the spaces they already occupy. It collects filled
 * spaces whose piece is matchable, swappable, not shuffle-locked, not invincible and without a
 * behaviour modification; specially modified pieces join only when allowSpecialsToMove is true.
 * Each collected space then receives a random piece from the same pool, so only the pairing
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class PanicShuffler : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_board;

    public void PanicShuffle(bool allowSpecialsToMove)
    {
        WingroveAudio.WingroveRoot.Instance.PostEvent("SHUFFLE");
        List<ActivePiece> pieces = new List<ActivePiece>();
        List<GameBoardSpace> spaces = new List<GameBoardSpace>();
        GameBoardSpace[,] boardSpaces = m_board.GetSpaces();
        foreach (GameBoardSpace space in boardSpaces)
        {
            if (space.IsFilled() &&
                space.GetActivePiece().GetBehaviourModification() == null &&
                space.GetActivePiece().IsMatchable() &&
                space.GetActivePiece().IsSwappable() &&
                !space.GetPieceType().IsSemiInvincible() &&
                !space.GetPieceType().IsInvincible() && !space.GetActivePiece().IsShuffleLocked())
            {
                if (allowSpecialsToMove || space.GetPieceModification() == null)
                {
                    pieces.Add(space.GetActivePiece());
                    spaces.Add(space);
                }
            }
        }

        foreach (GameBoardSpace space in spaces)
        {
            // Drawing without replacement means each piece lands in exactly one space.
            int index = Random.Range(0, pieces.Count);
            space.SetActivePiece(pieces[index]);
            pieces[index].SetTargetSpace(space, false, false);
            pieces.RemoveAt(index);
        }
    }
}
