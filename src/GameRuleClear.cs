/*
 * Clear-mode rule: counts the board spaces whose type still counts as uncleared, records that
 * count as the target when the board is set up, and recounts after every move. Each drop since the
 * last recount is added to the level session data. The level is won when none remain within the
 * move limit, or lost once the limit is reached.
 */
using UnityEngine;

public class GameRuleClear : GameRules
{
    private int m_previousNumberOfUnclearedPieces = 0;
    private int m_currentNumberOfUnclearedPieces = 0;
    private int m_targetPiecesToClear;

    public override void Reset()
    {
    }

    public override void OnBoardSetUpComplete(GameBoard board)
    {
        // Seeding the previous count with the starting count makes the first OnPostMove report
        // only what that move cleared.
        m_targetPiecesToClear = m_previousNumberOfUnclearedPieces = m_currentNumberOfUnclearedPieces = UpdateNumberOfUnclearedPieces(board);

        Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetTotalSpacesToClear(m_targetPiecesToClear);
    }

    public override void OnDestroyPiece(ActivePiece pieceType)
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
        m_currentNumberOfUnclearedPieces = UpdateNumberOfUnclearedPieces(board);

        // Only drops are reported, e.g. a fall from 12 to 9 adds 3; a rise adds nothing but still
        // becomes the new baseline.
        if (m_currentNumberOfUnclearedPieces < m_previousNumberOfUnclearedPieces)
        {
            Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddClearModeSpaceCleared(m_previousNumberOfUnclearedPieces - m_currentNumberOfUnclearedPieces);
        }

        m_previousNumberOfUnclearedPieces = m_currentNumberOfUnclearedPieces;

        bool _hasPiecesLeft = m_currentNumberOfUnclearedPieces > 0;

        // Win is checked first, so clearing the last space on the final move (20 of 20) wins
        // rather than loses.
        if (_hasPiecesLeft == false && Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() <= m_ruleData.m_numberOfMoves)
        {
            Win();
        }
        else if (Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount() >= m_ruleData.m_numberOfMoves)
        {
            Lose();
        }
    }

    public int GetTargetPiecesToClear()
    {
        return m_targetPiecesToClear;
    }

    public int GetNumberOfUnclearedPieces()
    {
        return m_currentNumberOfUnclearedPieces;
    }

    public void TemporaryDecreaseNumberOfUnclearedPieces()
    {
        // Lasts only until the next OnPostMove or OnBoardSetUpComplete, both of which recount from
        // the board.
        m_currentNumberOfUnclearedPieces--;
    }

    private int UpdateNumberOfUnclearedPieces(GameBoard board)
    {
        int _boardWidth = board.GetWidth();
        int _boardHeight = board.GetHeight();

        int _numberOfUnclearedPieces = 0;

        for (int x = 0; x < _boardWidth; x++)
        {
            for (int y = 0; y < _boardHeight; y++)
            {
                GameBoardSpace _gameBoardSpace = board.Get(x, y);

                // Null positions are skipped and never add to the count.
                if (_gameBoardSpace != null)
                {
                    if (_gameBoardSpace.GetSpaceType().CountsAsUncleared() == true)
                    {
                        _numberOfUnclearedPieces++;
                    }
                }
            }
        }

        return _numberOfUnclearedPieces;
    }
}
