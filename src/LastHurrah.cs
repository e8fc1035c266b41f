/*
 * Runs an end-of-level coroutine that turns each unspent move into a random special piece and lets
 * the board resolve them. DoLastHurrah records the remaining moves, locks input and shows a
 * display object, then loops: it upgrades up to m_maxAtOnce eligible pieces, clears every modified
 * piece, waits for drops and cascading matches, and repeats while moves remain or modified pieces
 * survive. Afterwards it settles remaining matches at normal time scale, restores input and clears
 * m_isRunning, which IsLastHurrahRunning exposes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;
using Main.CustomEvents;

public class LastHurrah : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_board;
    [SerializeField]
    private float m_startDelay = 1.5f;
    [SerializeField]
    private float m_midDelay = 2.0f;
    [SerializeField]
    private float m_endDelay = 1.5f;
    [SerializeField]
    private float m_betweenModificationsDelay = 0.5f;
    [SerializeField]
    private SearchTools m_searchTools;
    /// <summary>
    /// Indexed together with m_effectTypes by one random index, so m_effectTypes needs at least as
    /// many entries as this array.
    /// </summary>
    [SerializeField]
    private PieceModificationReference[] m_modifications;
    [SerializeField]
    private BoardEffects.EffectType[] m_effectTypes;

    /// <summary>
    /// Caps how many pieces are upgraded in one pass of the outer loop before the board clears
    /// them.
    /// </summary>
    [SerializeField]
    private int m_maxAtOnce;

    [SerializeField]
    private GameObject m_showHierarchy;

    [SerializeField]
    private ScoreCalculator m_scoringSystem;

    /// <summary>
    /// Filled by reference by EvaluateLinesTest and handed to ClearIslandsDoProcesses, so one list
    /// serves every cascade round.
    /// </summary>
    private List<List<GameBoardSpace>> m_reusableIslandList = new List<List<GameBoardSpace>>();
    private bool m_isRunning;
    /// <summary>
    /// Only the first clearing pass waits m_midDelay; later passes wait 0.2 seconds.
    /// </summary>
    private bool m_firstSet;

    public IEnumerator DoLastHurrah(BoardTemplate currentBoard)
    {
        // Called before any turns are consumed below, so it sees the move count as it stood when
        // the bonus began.
        Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetMovesRemainingBeforeLastHurrah();

        m_isRunning = true;
        m_firstSet = true;
        //give simple impulse to the player that they have earned additional moves!
        int moves = currentBoard.m_ruleData.GetNumberOfMoves();
        int taken = Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetMoveCount();
        // Unspent moves become upgrades; for example 20 allowed and 14 taken gives 6. Zero or less
        // gives no upgrades, only a clearing pass.
        int numMoves = moves - taken;

        WingroveAudio.WingroveRoot.Instance.PostEvent("POTIONPOP");
        GameEventManager.FireEvent(new LevelEvent(LevelEvent.eLevelEvent.LastHurrah));

        // Input stays off until the very end so the player cannot move pieces while the board
        // resolves itself.
        m_board.SetInteractive(false);

        m_showHierarchy.SetActive(true);

        yield return new WaitForSeconds(m_startDelay);
        // WaitForSeconds uses scaled time, so every wait below runs about 20% faster; reset to 1.0
        // after the loop.
        Time.timeScale = 1.2f;

        bool keepRunning = true;
        while (keepRunning)
        {

            GameBoardSpace[,] spaces = m_board.GetSpaces();
            if (numMoves > 0)
            {

                List<GameBoardSpace> potentials = new List<GameBoardSpace>(64);
                foreach (GameBoardSpace s in spaces)
                {
                    // Only plain pieces qualify: no behaviour or piece modification, matchable and
                    // not invincible, so a piece is never upgraded twice.
                    if (s.IsFilled() &&
                            s.GetActivePiece().GetBehaviourModification() == null &&
                            s.GetActivePiece().GetModification() == null &&
                            s.GetActivePiece().IsMatchable() &&
                            !s.GetPieceType().IsSemiInvincible() &&
                            !s.GetPieceType().IsInvincible())
                    {
                        potentials.Add(s);
                    }
                }

                int doneThisTime = 0;
                // Each iteration removes its pick from potentials, so no space is chosen twice in
                // one pass.
                while (potentials.Count > 0 && doneThisTime < m_maxAtOnce && numMoves > 0)
                {

                    int selectedIndex = UnityEngine.Random.Range(0, potentials.Count);
                    GameBoardSpace selected = potentials[selectedIndex];
                    potentials.RemoveAt(selectedIndex);

                    int modIndex = UnityEngine.Random.Range(0, m_modifications.Length);
                    // A candidate without a piece is dropped without consuming a move or counting
                    // toward m_maxAtOnce.
                    if (selected.GetActivePiece() != null)
                    {
                        selected.GetActivePiece().SetModification(m_modifications[modIndex].Get());
                        SingletonManager.Get<BoardEffects>().DoEffect(m_effectTypes[modIndex], selected.transform, selected.GetActivePiece().GetPieceType().m_effectColor);

                        //applying the power up that theory earned the player
                        Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().UseTurn();
                        
                        m_scoringSystem.ScorePoints(selected.gameObject, ScoringData.ScoreType.LastHurrahMoveBonus, selected.GetPieceType() == null ? BoardEffects.EffectColor.White : selected.GetPieceType().m_effectColor);
                        WingroveAudio.WingroveRoot.Instance.PostEvent("SPECIAL_CREATE");

                        yield return new WaitForSeconds(m_betweenModificationsDelay);

                        doneThisTime++;
                        numMoves--;
                    }
                }

            }
            else {
                // With no moves left this pass only clears existing specials; the check at the end
                // of the loop can still force another pass.
                keepRunning = false;
            }


            // Collected after upgrading, so it also includes modified pieces that were on the
            // board beforehand.
            List<GameBoardSpace> toDestroy = new List<GameBoardSpace>(64);
            foreach (GameBoardSpace s in spaces)
            {
                if (s.GetActivePiece() != null && s.GetPieceModification() != null)
                {
                    toDestroy.Add(s);
                }
            }

            if (m_firstSet)
            {
                m_firstSet = false;
                yield return new WaitForSeconds(m_midDelay);
            }
            else {
                yield return new WaitForSeconds(0.2f);
            }
            foreach (GameBoardSpace gbs in toDestroy)
            {
                // A collected space that has emptied since collection is skipped without a wait.
                if (gbs.IsFilled())
                {
                    yield return new WaitForSeconds(0.2f);
                    m_board.ClearSpace(gbs);
                    
                }
            }
            // Waits for clearing to finish, runs the drop, then waits again so the match search
            // sees settled pieces.
            yield return StartCoroutine(m_board.WaitForFinished());
            yield return StartCoroutine(m_board.DoPostDrop(new GameBoard.PostDropResult()));
            yield return StartCoroutine(m_board.WaitForFinished());
            int cascades = 0;
            while (true)
            {
                // Searches from the spaces queued in EvaluateNext; the queue is emptied after each
                // hit so the next round checks only newly affected spaces.
                m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_board.EvaluateNext);
                if (m_reusableIslandList.Count == 0) break;
                m_board.EvaluateNext.Clear();
                // The round counter is passed as the cascade depth and grows each round.
                yield return StartCoroutine(m_board.ClearIslandsDoProcesses(m_reusableIslandList, -1, -1, -1, -1, cascades));
                cascades++;
                yield return StartCoroutine(m_board.WaitForFinished());
            }

            // Any piece still carrying a modification forces another pass, even when numMoves has
            // reached zero.
            foreach (GameBoardSpace space in spaces)
            {
                if (space.GetActivePiece() != null && space.GetPieceModification() != null)
                {
                    keepRunning = true;
                    break;
                }
            }
        }

        Time.timeScale = 1.0f;
        while (true)
        {
            m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_board.EvaluateNext);
            if (m_reusableIslandList.Count == 0) break;
            m_board.EvaluateNext.Clear();
            // Settles remaining matches at normal speed; every round passes cascade depth 0.
            yield return StartCoroutine(m_board.ClearIslandsDoProcesses(m_reusableIslandList, -1, -1, -1, -1, 0));
            yield return StartCoroutine(m_board.WaitForFinished());
        }

        yield return new WaitForSeconds(m_endDelay);

        m_showHierarchy.SetActive(false);

        m_board.SetInteractive(true);
        m_isRunning = false;

    }

    public bool IsLastHurrahRunning()
    {
        return m_isRunning;
    }
}
