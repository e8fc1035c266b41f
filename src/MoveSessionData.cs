/*
 * Accumulates what a move achieved: points, clear-mode spaces, special combinations, pieces
 * cleared by type and by modification, and bombs defused by countdown value. Every tally only
 * grows until Reset empties them all.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using System;

public class MoveSessionData
{
    private int m_pointsScored = 0;
    private int m_clearModeSpacesCleared = 0;
    private List<SpecialCombination> m_specialMatchesAchieved = new List<SpecialCombination>();
    /// <summary>
    /// Keyed by piece type name; every cleared piece is counted here exactly once.
    /// </summary>
    private Dictionary<string, int> m_piecesClearedByPieceTypeName = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by the modification type's enum name and counts only modified pieces, so a modified
    /// piece also appears in the type tally.
    /// </summary>
    private Dictionary<string, int> m_piecesClearedByModification = new Dictionary<string, int>();
    private Dictionary<int, int> m_bombsDefusedByTimeOnCountdown = new Dictionary<int, int>();

    public void Reset()
    {
        m_pointsScored = 0;
        m_clearModeSpacesCleared = 0;
        m_piecesClearedByPieceTypeName.Clear();
        m_piecesClearedByModification.Clear();
        m_specialMatchesAchieved.Clear();
        m_bombsDefusedByTimeOnCountdown.Clear();
    }

    public void ScorePoints(int val)
    {
        m_pointsScored += val;
    }

    public int GetScore()
    {
        return m_pointsScored;
    }

    public void AddPieceCleared(ActivePiece piece)
    {
        PieceType pieceType = piece.GetPieceType();

        if (!m_piecesClearedByPieceTypeName.ContainsKey(pieceType.name))
            m_piecesClearedByPieceTypeName.Add(pieceType.name, 1);
        else
            m_piecesClearedByPieceTypeName[pieceType.name]++;

        if (piece.GetModification() != null)
        {
            // The enum member's name becomes the key that
            // GetPiecesClearedByPieceTypeOrModificationName looks up.
            string modKey = piece.GetModification().GetModificationType().ToString();

            if (!m_piecesClearedByModification.ContainsKey(modKey))
                m_piecesClearedByModification.Add(modKey, 1);
            else
                m_piecesClearedByModification[modKey]++;
        }
    }

    public void AddClearModeSpaceCleared(int numberOfSpacesCleared)
    {
        m_clearModeSpacesCleared += numberOfSpacesCleared;
    }

    public int GetClearModeSpacesCleared()
    {
        return m_clearModeSpacesCleared;
    }

    public void AddSpecialMatch(SpecialCombination sc)
    {
        m_specialMatchesAchieved.Add(sc);
    }

    public int GetSpecialMatchesWhereBothAre(PieceModification.ModificationType modificationType)
    {
        // Counts the recorded combinations for which ContainsMatchOfTwoOfSameType is true, so a
        // combination that is added twice counts twice.
        return m_specialMatchesAchieved.Where(x => x.ContainsMatchOfTwoOfSameType(modificationType) == true).Count();
    }

    public int GetTotalPiecesCleared()
    {
        // Sums only the type tally, so a modified piece is not counted a second time.
        int _totalCount = 0;

        foreach (var count in m_piecesClearedByPieceTypeName.Values)
            _totalCount += count;

        return _totalCount;
    }

    public int GetPiecesClearedByPieceTypeOrModificationName(string key)
    {
        int val = 0;

        // Type names are checked first. When the key exists there, the modification tally is never
        // added, and an unknown key gives 0.
        if (m_piecesClearedByPieceTypeName.ContainsKey(key))
            val += m_piecesClearedByPieceTypeName[key];
        else if (m_piecesClearedByModification.ContainsKey(key))
            val += m_piecesClearedByModification[key];

        return val;
    }

    public void AddBombDefused(int countdownValue)
    {
        // Grouped by the countdown value a bomb showed when defused; two bombs defused at 3 give
        // an entry of 3 mapped to 2.
        if (!m_bombsDefusedByTimeOnCountdown.ContainsKey(countdownValue))
            m_bombsDefusedByTimeOnCountdown.Add(countdownValue, 1);
        else
            m_bombsDefusedByTimeOnCountdown[countdownValue]++;
    }

    public int GetTotalBombsDefused()
    {
        int _totalCount = 0;

        foreach (var count in m_bombsDefusedByTimeOnCountdown.Values)
            _totalCount += count;

        return _totalCount;
    }

    public int GetBombsDefusedWithCountdownOf(int countdown)
    {
        return (m_bombsDefusedByTimeOnCountdown.ContainsKey(countdown) == true) ? m_bombsDefusedByTimeOnCountdown[countdown] : 0;
    }
}
