/*
 * Defines a special pairing of two piece modifications and the chain of destruction patterns it
 * sets off. Matches checks two board spaces against the allowed pairs, in either order. Do then
 * runs each destroy pattern in turn on the game board. For each one it plays audio, scores and
 * spawns an effect, then waits for the pattern to finish. Do reads the piece types on both spaces,
 * so the pair must still be on the board when it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using WingroveAudio;
using Utilities;
using Utilities.SingletonPattern;

public class SpecialCombination : Harvestable
{
    [SerializeField] private Combination[] m_possibleCombinations;
    [SerializeField] private DestroySettings[] m_destroyPatterns;
    [SerializeField] private string m_textureName;

    public override string GetTextureName()
    {
        return m_textureName;
    }

    [Serializable]
    public class Combination
    {
        [SerializeField] public PieceModificationReference m_modificationAREF;
        [SerializeField] public PieceModificationReference m_modificationBREF;
    }

    [Serializable]
    private class DestroySettings
    {
        [SerializeField] public DamagePatterns.DestroyStyle m_destroyStyle;
        [SerializeField] public int m_width;
        [SerializeField] public ScoringData.ScoreType m_scoreType;
        [SerializeField] public ScoringData.ScoreType m_scoreTypeBase;
        [SerializeField] public float m_delay;
        [SerializeField] public string m_destroyAudioEvent;
        [SerializeField] public string m_destroyPatternAudioEvent;
        [SerializeField] public string m_postPatternDestroyAudioEvent;
        [SerializeField] public BoardEffects.EffectType m_effectType;
        [SerializeField] public bool m_useAltOrigin;
    }


    public Combination[] GetCombinations()
    {
        return m_possibleCombinations;
    }

    /// <summary>
    /// A space with no modification qualifies only if it holds a matchable active piece whose type
    /// creates nothing from a match. That null modification can then pair with a combination entry
    /// whose reference resolves to null, because both sides compare as null.
    /// </summary>
    public bool Matches(GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        PieceModification pmA = gbsA.GetPieceModification();
        PieceModification pmB = gbsB.GetPieceModification();
        if (pmA == null)
        {
            if (gbsA.GetActivePiece() == null || !gbsA.GetActivePiece().IsMatchable() || gbsA.GetPieceType().GetPieceCreatedFromMatch() != null)
            {
                return false;
            }
        }

        if (pmB == null)
        {
            if (gbsB.GetActivePiece() == null || !gbsB.GetActivePiece().IsMatchable() || gbsB.GetPieceType().GetPieceCreatedFromMatch() != null)
            {
                return false;
            }
        }

        // Each entry is tried in both orders, so an entry (X, Y) accepts spaces holding Y and X as
        // well as X and Y.
        foreach (Combination c in m_possibleCombinations)
        {
            PieceModification cmA = c.m_modificationAREF.Get();
            PieceModification cmB = c.m_modificationBREF.Get();
            if (cmA == pmA && cmB == pmB)
            {
                return true;
            }
            if (cmB == pmA && cmA == pmB)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Compares modification types rather than instances, and returns true when an entry has the
    /// given type on both sides.
    /// </summary>
    public bool ContainsMatchOfTwoOfSameType(PieceModification.ModificationType pmA)
    {
        foreach (Combination c in m_possibleCombinations)
        {
            if (c.m_modificationAREF.Get() == null || c.m_modificationBREF.Get() == null)
            {
                continue;
            }
            if (c.m_modificationAREF.Get().GetModificationType() == pmA && c.m_modificationBREF.Get().GetModificationType() == pmA)
            {
                return true;
            }
            if (c.m_modificationBREF.Get().GetModificationType() == pmA && c.m_modificationAREF.Get().GetModificationType() == pmA)
            {
                return true;
            }
        }

        return false;
    }

    public IEnumerator Do(DamagePatterns damagePatterns, GameBoard gameBoard, ScoringData scoreSettings, GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        // The first space is the origin unless its piece type is not matchable. In that case the
        // spaces swap, so scoring and effects start from the matchable side.
        GameBoardSpace origin = gbsA;
        GameBoardSpace other = gbsB;
        if (!origin.GetPieceType().Matchable())
        {
            origin = gbsB;
            other = gbsA;
        }
        // Patterns run strictly in array order, and each one is awaited through the board's
        // coroutine before the next starts.
        foreach (DestroySettings ds in m_destroyPatterns)
        {
            if (!string.IsNullOrEmpty(ds.m_destroyAudioEvent))
            {
                WingroveRoot.Instance.PostEvent(ds.m_destroyAudioEvent);
            }

            // The base score is awarded at the origin before the pattern runs. The pattern's own
            // score type is handed to the damage pattern to award.
            gameBoard.Score(origin, scoreSettings.GetScoreFor(ds.m_scoreTypeBase));

            GameObject effectInstance;
            // The alternative origin only moves where the effect spawns; its colour still comes
            // from the origin's piece type.
            if (ds.m_useAltOrigin)
            {
                effectInstance = SingletonManager.Get<BoardEffects>().DoEffect(ds.m_effectType, other.transform, origin.GetPieceType().m_effectColor);
            }
            else
            {
                effectInstance = SingletonManager.Get<BoardEffects>().DoEffect(ds.m_effectType, origin.transform, origin.GetPieceType().m_effectColor);
            }
            // The delay is floored at 0.05 seconds, so a zero or negative setting becomes 0.05.
            // The spaces are passed in their original order, not the swapped one.
            yield return gameBoard.StartCoroutine(damagePatterns.DoDestroyStyle(gameBoard, ds.m_destroyStyle, ds.m_width, ds.m_destroyPatternAudioEvent, origin, scoreSettings.GetScoreFor(ds.m_scoreType), Mathf.Max(ds.m_delay, 0.05f), gbsA, gbsB, effectInstance));

            if (!string.IsNullOrEmpty(ds.m_postPatternDestroyAudioEvent))
            {
                WingroveRoot.Instance.PostEvent(ds.m_postPatternDestroyAudioEvent);
            }
        }
    }
}
