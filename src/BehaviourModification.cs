/*
 * Defines a per-piece behaviour layer, configured as an asset, that gives a board piece its own
 * health, countdown or spreading rules on top of its piece type. Board code calls OnDirectDestroy
 * and OnAdjacentDestroy when the piece or a neighbour is hit. Each hit spends health, and at zero
 * the destroy effect plays and the modification is detached from its piece. Each turn,
 * OnPostTurnActivate arms it; OnPostTurn then ticks a bomb, spreads copies to nearby pieces or
 * moves the piece, and CheckForBombExplosion loses the level once an armed bomb reaches zero.
 * m_isActivated is the state these calls share, and a move clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using System;

public class BehaviourModification : Harvestable 
{
    [SerializeField]
    private int m_health;

    [SerializeField]
    private string m_textureName;

    [SerializeField]
    private bool m_useTexture;

    [SerializeField]
    private bool m_spriteBehind;

    [SerializeField]
    private bool m_freeOnDirectDestroy;

    [SerializeField]
    private bool m_freeOnAdjacentDestroy;

    [SerializeField]
    private bool m_bombCountdown;

    [SerializeField]
    private bool m_preventMovementIfHasHealth;

    [SerializeField]
    private bool m_preventMatchIfHasHealth;

    [SerializeField]
    private bool m_showHealthAsNumber;

    [SerializeField]
    private BehaviourModificationReference m_generatesREF;

    [SerializeField]
    private GameBoard.Offset[] m_generationOffsets;

    [SerializeField]
    private string m_generatePreventTag;

    [SerializeField]
    private bool m_blocksFallThrough;

    [SerializeField]
    private bool m_preventsFalling;

    [SerializeField]
    private bool m_healthFromRange;

    [SerializeField]
    private GameObject m_explosionPrefab;

    [SerializeField]
    private string m_destroyAudioEvent;

    [SerializeField]
    private BoardEffects.EffectType m_destroyEffectType;

    [SerializeField]
    private GameBoard.Offset m_movementOffset;

    [SerializeField]
    private bool m_riseUp;

    /// <summary>
    /// Set by OnPostTurnActivate and read by the bomb, generation and movement code. A move or rise
    /// clears it, and an explosion clears it so the level is not lost twice.
    /// </summary>
    private bool m_isActivated;

    /// <summary>
    /// Upper bound on how many neighbouring pieces OnPostTurn converts in one turn.
    /// </summary>
    [SerializeField]
    private int m_maxGenerationSquares = 4;

	/// <summary>
	/// Returns whether health changed. With both free flags set, one direct hit can spend two
	/// health points, one for each block. The prevent tag is marked in every case, and a bomb
	/// reports its remaining health as defused even when health did not change.
	/// </summary>
	public bool OnDirectDestroy(GameBoard gb, GameBoardSpace gbs)
    {
        bool changed = false;

        // Health of zero or less skips this block, so a modification already at zero is not
        // damaged again.
        if (m_freeOnDirectDestroy && m_health > 0)
        {
            m_health--;

            changed = true;
            
			if(m_health <= 0)
            {
                if (!string.IsNullOrEmpty(m_destroyAudioEvent))
                {
                    WingroveAudio.WingroveRoot.Instance.PostEvent(m_destroyAudioEvent);
                }

                // Clamped so the value left after detaching is never negative.
                m_health = 0;

                SingletonManager.Get<BoardEffects>().DoEffect(m_destroyEffectType, gbs.transform, gbs.GetPieceType().m_effectColor);

                // Detaching removes this modification from the active piece, so later hooks on
                // that piece no longer reach it.
                gbs.GetActivePiece().SetBehaviourModification(null, null);
            }
        }

        if(m_freeOnAdjacentDestroy && m_health > 0)
        {
            m_health--;
            changed = true;

            if(m_health <= 0)
            {
                m_health = 0;

                SingletonManager.Get<BoardEffects>().DoEffect(m_destroyEffectType, gbs.transform, gbs.GetPieceType().m_effectColor);

                gbs.GetActivePiece().SetBehaviourModification(null, null);
            }
        }

        if (!string.IsNullOrEmpty(m_generatePreventTag))
        {
            // Marking the tag makes HasBeenDestroyedThisTurn true for it, which stops generation
            // in OnPostTurn for this turn.
            gb.MarkDestroyed(m_generatePreventTag);
        }

        if (m_bombCountdown)
        {
            // Reports the health left after this hit's decrement, so a bomb freed at zero reports
            // 0.
            SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddBombDefused(m_health);
        }

        return changed;
    }

    public int GetHealth()
    {
        return m_health;
    }

    public bool UseTexture()
    {
        return m_useTexture;
    }

    public bool HealthFromRange()
    {
        return m_healthFromRange;
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so max + 1 makes the range inclusive: min 2
    /// and max 4 give 2, 3 or 4. Without m_healthFromRange the serialized health stays.
    /// </summary>
    public void SetRange(BoardTemplate.Range range)
    {
        if(m_healthFromRange)
            m_health = UnityEngine.Random.Range(range.m_min, range.m_max + 1);
    }

    /// <summary>
    /// Counts the same way as the adjacent block of OnDirectDestroy, except that it plays the
    /// destroy audio, compares health with exactly zero and leaves the bomb-defused total alone.
    /// </summary>
    public bool OnAdjacentDestroy(GameBoard gb, GameBoardSpace gbs, GameBoardSpace adjacent)
    {
        bool changed = false;

        if (m_freeOnAdjacentDestroy && m_health > 0)
        {
            m_health--;
            changed = true;

            if (m_health == 0)
            {
                if (!string.IsNullOrEmpty(m_destroyAudioEvent))
                {
                    WingroveAudio.WingroveRoot.Instance.PostEvent(m_destroyAudioEvent);
                }

                gbs.GetActivePiece().SetBehaviourModification(null, null);

                SingletonManager.Get<BoardEffects>().DoEffect(m_destroyEffectType, gbs.transform, gbs.GetPieceType().m_effectColor);
            }
        }

        if (!string.IsNullOrEmpty(m_generatePreventTag))
        {
            gb.MarkDestroyed(m_generatePreventTag);
        }

        return changed;
    }

    /// <summary>
    /// Returns true when the piece moved this turn, either by its movement offset or by rising. The
    /// bomb tick, generation, movement and rising run in that order within one call.
    /// </summary>
    public bool OnPostTurn(GameBoard gb, GameBoardSpace gbs)
    {
        bool completedMovingThisTurn = false;

        if (m_bombCountdown)
        {
            if (m_isActivated)
            {
                // There is no tick once the main part of the round is over, so the countdown
                // freezes then.
                if (!SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver())
                {
                    m_health--;

                    if (m_health <= 0)
                    {
                        m_health = 0;
                    }

                    SingletonManager.Get<BoardEffects>().DoEffect(BoardEffects.EffectType.BombTickDown, gbs.transform, gbs.GetPieceType().m_effectColor);
                }
            }
        }

        if (m_generatesREF != null && m_isActivated)
        {
            // Generation is skipped for the whole turn when the prevent tag was marked destroyed
            // this turn.
            if (!gb.HasBeenDestroyedThisTurn(m_generatePreventTag))
            {
                List<ActivePiece> generationCandidates = new List<ActivePiece>();

                // A space counts only if it exists, holds a piece and that piece has no behaviour
                // modification, so no piece is given a second one.
                foreach (GameBoard.Offset offset in m_generationOffsets)
                {
                    GameBoardSpace space = gb.Get(gbs.GetX() + offset.m_x, gbs.GetY() + offset.m_y);

                    if (space != null && space.GetActivePiece() != null && space.GetActivePiece().GetBehaviourModification() == null)
                    {
                        generationCandidates.Add(space.GetActivePiece());
                    }
                }

                int generateCount = 0;

                // Each pick is removed from the list, so no piece is chosen twice. With 6
                // candidates and a limit of 4, four random pieces are converted; with 2
                // candidates, only those 2.
                while (generateCount < m_maxGenerationSquares && generationCandidates.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, generationCandidates.Count);

                    generationCandidates[index].SetBehaviourModification(m_generatesREF.Get(), null);

                    generateCount++;
                    generationCandidates.RemoveAt(index);
                }
            }
        }

        if (m_movementOffset.m_x != 0 || m_movementOffset.m_y != 0)
        {
            if (m_isActivated)
            {
                // Clearing m_isActivated here also skips the rise-up block below in this same
                // call.
                gb.Swap(gbs.GetX(), gbs.GetY(), gbs.GetX() + m_movementOffset.m_x, gbs.GetY() + m_movementOffset.m_y, false, false, true, true, false);

                m_isActivated = false;
                completedMovingThisTurn = true;
            }
        }
        if(m_riseUp && m_isActivated)
        {
            // The rise target comes from the board's fall-from lookup for this space; null means
            // there is nothing to swap with.
            GameBoardSpace space = gb.GetFallFromSpace(gbs.GetX(), gbs.GetY(), true, false);

            if (space != null)
            {
                gbs.GetActivePiece().Climb();
                gb.Swap(gbs.GetX(), gbs.GetY(), space.GetX(), space.GetY(), false, false, true, true, false);
                completedMovingThisTurn = true;
            }

            // Deactivated even when no space was found, so a blocked rise waits for the next
            // activation.
            m_isActivated = false;
        }

        return completedMovingThisTurn;
    }

    /// <summary>
    /// forceExplodeEvenIfRoundEnded lets a caller detonate after the main part of the round is
    /// over, when the countdown in OnPostTurn no longer ticks.
    /// </summary>
    public void CheckForBombExplosion(GameBoard gb, GameBoardSpace gbs, bool forceExplodeEvenIfRoundEnded)
    {
        if (m_bombCountdown)
        {
            if (m_isActivated)
            {
                if (forceExplodeEvenIfRoundEnded || !SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver())
                {
                    if (m_health <= 0)
                    {
                        SingletonManager.Get<BoardEffects>().DoEffect(BoardEffects.EffectType.BombExplode, gbs.transform, gbs.GetPieceType().m_effectColor);

                        WingroveAudio.WingroveRoot.Instance.PostEvent("BOMBEXPLODE");

                        gb.LoseDueToBombExplosion();
                        // Disarming prevents a second loss if this check runs again before the
                        // next activation.
                        m_isActivated = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same test as CheckForBombExplosion but without the round-over check, so it can be
    /// true when a non-forced check would not explode.
    /// </summary>
    public bool GetIsBombDueToExplodeThisTurn()
    {
        return m_bombCountdown && m_isActivated && m_health <= 0;
    }

    /// <summary>
    /// Arms the modification for the next OnPostTurn or CheckForBombExplosion; the board arguments
    /// are not used.
    /// </summary>
    public void OnPostTurnActivate(GameBoard gb, GameBoardSpace gbs)
    {
        m_isActivated = true;
    }

    public bool PreventUserMovement()
    {
        if(m_preventMovementIfHasHealth)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool PreventMatch()
    {
        if (m_preventMatchIfHasHealth)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override string GetTextureName()
    {
        return m_textureName;
    }

    public bool IsSpriteBehind()
    {
        return m_spriteBehind;
    }

    /// <summary>
    /// Text shown on the piece: the current health as a number, or an empty string when it is
    /// hidden.
    /// </summary>
    public string GetMessage()
    {
        if (m_showHealthAsNumber)
        {
            return m_health.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    public bool BlocksFallThrough()
    {
        return m_blocksFallThrough;
    }

    public bool PreventsFalling()
    {
        return m_preventsFalling;
    }
    
	public string GetDestroyAudioEvent()
	{
	    return m_destroyAudioEvent;
	}
}
