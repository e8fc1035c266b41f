/*
 * Builds a grid of board spaces from a BoardTemplate and runs every player turn on it. A turn is a
 * swap, then any special combination, then repeated rounds of finding lines, clearing islands,
 * destroying, dropping and spawning, then post-move hooks, spawn rules, the digger, bomb checks,
 * an optional panic shuffle and a loss check. Most of these steps are coroutines, and
 * WaitForFinished sits between them as the barrier that lets pieces finish moving. Three pieces of
 * state are shared: m_interactiveLocks gates input and hints, the accessibility list sorted by
 * distance from a spawn point sets the order DropAll walks spaces, and per-rule turn counters time
 * the spawn rules. SetUp must run before any other call, and TearDown must run before the next
 * SetUp. Update runs two passes every frame: first all pieces claim where they will move, then all
 * pieces resolve those claims.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WingroveAudio;
using Utilities.SingletonPattern;

public class GameBoard : MonoBehaviour
{
    #region PublicAccessors

    /// <summary>
    /// Before SetUp has stored a level this falls back to 0, the same value a level at index 0
    /// gives.
    /// </summary>
    public int CurrentLevelIndex
    {
        get
        {
            return m_currentLevel != null ? m_currentLevel.GetIndex() : 0;
        }
    }

    /// <summary>
    /// The template passed to the last SetUp, or null before the first one; SetUp can write default
    /// side drop-slot arrays into it.
    /// </summary>
    public BoardTemplate CurrentBoard
    {
        get
        {
            return m_board;
        }
    }

    #endregion

    #region Tear-down

    /// <summary>
    /// Runs in this order: shared counters and caches are reset, this behaviour's coroutines are
    /// stopped so no turn step keeps running against objects about to be destroyed, then spaces,
    /// borders and pieces are destroyed immediately. The accessibility list is emptied and the lock
    /// count is set to 1, so the board stays non-interactive until something calls
    /// SetInteractive(true).
    /// </summary>
    public void TearDown()
    {
        // reset this
        ActivePiece.s_lastMovedNum = 0;

        // reset this
        m_lowestInColumn = null;

        if (m_comboTracker != null)
        {
            m_comboTracker.Clear();
        }

        // stop other co-routines
        StopAllCoroutines();

        // destroy board pieces
        m_damagePatterns.TearDown();

        // destroy all game board objects
        if (m_gameBoard != null)
        {
            // Iterating a two-dimensional array visits every cell. Each space's piece is torn down
            // before the space object is destroyed, so the piece is never left pointing at a
            // destroyed space.
            foreach(GameBoardSpace gbs in m_gameBoard)
            {
                if (gbs.GetActivePiece()!=null)
                {
                    gbs.GetActivePiece().TearDown();
                }

                // DestroyImmediate takes the object off its parent now, not at the end of the
                // frame. That matters because SetUp treats any child still under the grid node as
                // leftover and logs it as an error.
                DestroyImmediate(gbs.gameObject);
            }
        }

        // destroy borders
        foreach (GameObject go in m_createdBorders)
        {
            DestroyImmediate(go);
        }
        // Clearing the list keeps TearDown from destroying the same border objects a second time
        // on a later call.
        m_createdBorders.Clear();

        // destroy all game board pieces
        while (m_pieceCreator.GetPieceNode().childCount != 0)
        {
            // The loop ends only because each pass takes child 0 off the piece node, either
            // through the piece's own TearDown or through DestroyImmediate. A pass that left the
            // child in place would spin forever.
            Transform child = m_pieceCreator.GetPieceNode().GetChild(0);
            if (child.GetComponent<ActivePiece>() != null)
            {
                child.GetComponent<ActivePiece>().TearDown();
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }

        // Null marks the board as gone; Update, StopHints and ShowHint test for it before touching
        // any space.
        m_gameBoard = null;

        // An empty list makes the next BuildAccessibilityIndex reseed from the new grid instead of
        // holding spaces that have been destroyed.
        m_accessibilityList.Clear();

        // Starting at 1 rather than 0 means one SetInteractive(true) is needed before the board
        // takes input, which matches the lock SetUp applies.
        m_interactiveLocks = 1;

        Resources.UnloadUnusedAssets();
        // UnloadUnused is async and doesn't help us on memory warning here - let's just GC
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }


    #endregion test

    /// <summary>
    /// Computes how many fall steps a space is from a spawn point and stores it on the index entry
    /// and on the space. The value is 0 when the space is a spawn entry: the top-most fillable
    /// space under a top drop slot, or the right-most or left-most one in a row with a side slot.
    /// Otherwise it is one more than the value of the space it would theoretically fall from, found
    /// by recursing depth-first. 999 means no spawn can reach it. Example: a column with a top slot
    /// and fillable rows 7, 6 and 5 gives 0, 1 and 2.
    /// </summary>
    private void ProcessSpace(AccessibilityIndex searchAi)
    {
        // Each entry is computed at most once per build, so recursion from later spaces reuses
        // values already worked out.
        if (searchAi.m_processed == true)
        {
            return;
        }

        GameBoardSpace searchGbs = searchAi.m_gameBoardSpace;

        // 999 is the unreachable marker; it survives for spaces that aren't fillable or whose fall
        // chain ends without reaching a spawn.
        int minA = 999;
        int dir = 0;

        // top
        int x = searchGbs.GetX();
        // The chain below tests the top slot first, then the right slot, then the left slot, so a
        // space that qualifies for several is recorded with only the first direction, dir 0, 1 or
        // -1 in that order.
        int y = searchGbs.GetY();

        // if this space has an active spawn trigger, spawn on it first
        if (m_board.m_topDropSlots[x] && searchGbs.IsFillableSpaceIfEmpty() && IsTopSpace(x, y))
        {
            minA = 0;
        }
        else if (m_board.m_rightDropSlots[y] && searchGbs.IsFillableSpaceIfEmpty() && IsMostSpaceInDirection(x,y,1,0))
        {
            minA = 0;
            dir = 1;
        }
        else if (m_board.m_leftDropSlots[y] && searchGbs.IsFillableSpaceIfEmpty() && IsMostSpaceInDirection(x,y,-1,0))
        {
            minA = 0;
            dir = -1;
        }
        else if (searchGbs.IsFillableSpaceIfEmpty())
        {
            // determine fall from space
            GameBoardSpace fallFromSpace = GetFallFromSpace(x, y, true, true);

            // if there is a fall from space, see if we've been processed
            if (fallFromSpace != null)
            {
                // The source is processed before its value is read, so the copy below always sees
                // a final number for it.
                AccessibilityIndex index = m_accessibilityIndex[fallFromSpace.GetX(), fallFromSpace.GetY()];
                if (index.m_processed == false)
                {
                    ProcessSpace(index);
                }

                // copy them if they're processed and accessible
                if (index.m_accessibility != 999)
                {
                    // An unreachable source leaves minA at 999 rather than 1000, so every
                    // unreachable space shares the same marker.
                    minA = index.m_accessibility + 1;
                }
            }
        }

        // set accessibility
        searchAi.m_processed = true;
        // The processed flag is set only after any recursion has returned.
        searchAi.m_accessibility = minA;
        searchAi.m_dir = dir;
        // The value is also pushed onto the space itself, so code outside this class can read it.
        searchGbs.SetAccessibility(minA);
    }

    /// <summary>
    /// Rebuilds accessibility for the current piece layout. It runs at the end of SetUp and at the
    /// start of every DropAll, because whether a space is top-most or side-most depends on which
    /// pieces block fall-through at that moment. The list is seeded only when it is empty, so it
    /// keeps the same entry objects from SetUp until TearDown.
    /// </summary>
    public void BuildAccessibilityIndex()
    {
        // The list is empty only after construction or TearDown, so seeding happens once per
        // board.
        if (m_accessibilityList.Count == 0)
        {
            // seed the prospect list with all our spaces
            IEnumerator e = m_gameBoard.GetEnumerator();
            while (e.MoveNext())
            {
                GameBoardSpace gbs = (GameBoardSpace)e.Current;

                // The constructor marks the entry processed, but the reset loop below clears that
                // before any values are computed.
                AccessibilityIndex ai = new AccessibilityIndex(gbs, 0);
                m_accessibilityList.Add(ai);
                // The coordinate grid lets ProcessSpace jump from a space to the entry of its
                // fall-from space without searching the list.
                m_accessibilityIndex[gbs.GetX(),gbs.GetY()] = ai;
            }
        }

        foreach(AccessibilityIndex ai in m_accessibilityList)
        {
            // Every flag is cleared so each build computes values afresh instead of keeping last
            // turn's results.
            ai.m_processed = false;
        }

        // populate accessibility, brute force depthfirst
        foreach(AccessibilityIndex ai in m_accessibilityList)
        {
            // get gbs
            int x = ai.m_gameBoardSpace.GetX();
            int y = ai.m_gameBoardSpace.GetY();

            // if we need it, process it
            if (m_accessibilityIndex[x,y].m_processed == false)
            {
                // Many entries are already processed by the time the outer loop reaches them,
                // because recursion from earlier spaces has filled them in.
                ProcessSpace(m_accessibilityIndex[x,y]);
            }
        }

        // restore the list to be sorted by accessibility - since it's highest first, we sort by negative accessibility
        m_accessibilityList.Sort(SortAccessibility);
    }

    /// <summary>
    /// Comparator for List.Sort. Higher accessibility sorts first, and ties sort by ascending x.
    /// Example: accessibility 3 against 1 gives -Clamp(2) = -1, so the 3 comes first. With equal
    /// accessibility and x of 2 against 5, Clamp(-3) = -1 puts x 2 first. Entries equal on both
    /// keys return 0 and keep no fixed order.
    /// </summary>
    private int SortAccessibility(AccessibilityIndex x, AccessibilityIndex y)
    {
        int result = -Mathf.Clamp(x.m_accessibility - y.m_accessibility, -1, 1);
        if (result == 0)
        {
            // Clamping keeps the result in -1..1; only its sign matters to Sort.
            result = Mathf.Clamp(x.m_gameBoardSpace.GetX() - y.m_gameBoardSpace.GetX(), -1, 1);
        }
        return result;
    }

    /// <summary>
    /// Builds a fresh board from a template. The steps are: reset level data, trackers and hints;
    /// rebuild the special-combo lookups; destroy any leftovers; create spaces, border tiles and
    /// column claims; place preset pieces, then fill the rest; default the side drop slots; panic
    /// shuffle so the board opens with no lines and at least one move; lock input; run post-move
    /// activation and the rules' setup hook; build accessibility last so it reflects the final
    /// layout.
    /// </summary>
    public void SetUp(BoardTemplate board, LevelReference level)
    {
        // Unloading and a full collection run before the new board's objects are created, so
        // memory from the previous board is freed first.
        Resources.UnloadUnusedAssets();
        // UnloadUnused is async and doesn't help us on memory warning here - let's just GC
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        // current level
        m_currentLevel = level;


        // store for use by clearers/panic shuffle routines/etc
        m_searchTools.CurrentBoard = board;

        // caching the pieces that can be changed around from other boards
        m_board = board;

        // match dimensions of layout to dimensions of board
        m_board.EnsureMatchesDimensions();

        // The session is told a new level has started before any pieces are created.
        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().StartNewLevel(m_board);

        // reset dig queue
        m_digger.Reset();

        // reset combo tracker
        if (m_comboTracker != null)
        {
            m_comboTracker.Clear();
        }

        // reset board stats
        SingletonManager.Get<BoardStats>().Clear();

        // stop hints
        StopHints();

        // setup combo lists for fast lookup
        m_specialComboFastLookup.Clear();
        // Both lookups are rebuilt from m_combinationData on every SetUp.
        m_specialComboFastLookUpNulls.Clear();
        // Each combination with two modifications is stored in both directions, so
        // FindSpecialCombination finds it in either swap order. A combination with one
        // modification goes into the single-sided map. One with none is skipped. A later
        // combination for the same pair overwrites an earlier one.
        foreach (SpecialCombination sc in m_combinationData)
        {
            SpecialCombination.Combination[] cList = sc.GetCombinations();
            foreach (SpecialCombination.Combination comboData in cList)
            {
                PieceModification aRef = comboData.m_modificationAREF.Get();
                PieceModification bRef = comboData.m_modificationBREF.Get();

                // if not null, it's not a null match
                if (aRef != null && bRef != null)
                {
                    Dictionary<PieceModification, SpecialCombination> dict = null;

                    // When the key is missing, TryGetValue leaves dict null, and the next step
                    // makes a new inner map.
                    m_specialComboFastLookup.TryGetValue(aRef, out dict);

                    if (dict == null)
                    {
                        dict = new Dictionary<PieceModification, SpecialCombination>();
                    }

                    // Writing the map back is needed only when it was just created; for an
                    // existing map it stores the same object again.
                    dict[bRef] = sc;

                    m_specialComboFastLookup[aRef] = dict;


                    dict = null;
                    m_specialComboFastLookup.TryGetValue(bRef, out dict);

                    if (dict == null)
                    {
                        dict = new Dictionary<PieceModification, SpecialCombination>();
                    }

                    // When aRef and bRef are the same modification, both writes go to one inner
                    // map under the same key.
                    dict[aRef] = sc;

                    m_specialComboFastLookup[bRef] = dict;
                }
                else
                {
                    // Single-sided combinations are keyed by whichever modification is present.
                    if (aRef != null)
                    {
                        m_specialComboFastLookUpNulls[aRef] = sc;
                    }

                    if (bRef != null)
                    {
                        m_specialComboFastLookUpNulls[bRef] = sc;
                    }
                }

            }
        }


        // destroy old game board
        if (m_gameBoard != null)
        {
            // Reaching here means SetUp ran without a TearDown. The old spaces are destroyed
            // without tearing down their pieces; the loops below remove any pieces and border
            // tiles that are left.
            Debug.LogError("BOARD WAS NOT DESTROYED PROPERLY");
            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                DestroyImmediate(gbs.gameObject);
            }
        }

        // destroy old pieces
        foreach (Transform t in m_pieceCreator.GetPieceNode())
        {
            // One error is logged for each leftover piece.
            Debug.LogError("BOARD WAS NOT DESTROYED PROPERLY");
            DestroyImmediate(t.gameObject);
        }

        // Border tiles are also parented to the grid node, so this catches the leftover borders.
        foreach(Transform t in m_gridLocationNode)
        {
            Debug.LogError("BOARD WAS NOT DESTROYED PROPERLY");
            DestroyImmediate(t.gameObject);
        }


        // The rules are chosen before any piece exists so that every later call to GetCurrentRules
        // during setup, such as OnBoardSetUpComplete, uses this board's rules.
        m_ruleSelections.SetRuleData(board);

        // create new game board
        Vector3 offset = new Vector3(-(m_board.m_width - 1) * m_tileWidth * 0.5f, -(m_board.m_height - 1) * m_tileHeight * 0.5f, 0);
        // The offset just above centres the grid on the node. Example: width 8 and tile width 100
        // give -(7 × 100 × 0.5) = -350, so the columns sit at -350 through 350.
        m_gameBoard = new GameBoardSpace[m_board.m_width, m_board.m_height];
        // These per-column and per-row counters push newly spawned pieces further off the board as
        // more spawn in one line during a drop step. DoPostDrop re-randomises them after each drop
        // sequence.
        m_stackedColumns = new float[m_board.m_width];
        m_leftOffsets = new float[m_board.m_height];
        m_rightOffsets = new float[m_board.m_height];

        // create the caching column claim system
        m_lowestInColumn = new ActivePiece.ColumnClaim[m_board.m_width];
        // One claim object per column, replaced on every SetUp and nulled by TearDown.
        for (int i = 0; i < m_board.m_width; i++)
        {
            m_lowestInColumn[i] = new ActivePiece.ColumnClaim();
        }

        // save this for later
        bool[,] filledMap = new bool[m_board.m_width, m_board.m_height];


        // Columns are built left to right, and each column from the top row down. Layout is
        // row-major, so (3,2) on an 8-wide board reads entry 3 + 2 × 8 = 19.
        for (int i = 0; i < m_board.m_width; i++)
        {
            for (int j = m_board.m_height - 1; j >= 0; j--)
            {
                // create a game board space
                GameObject gobj = Instantiate(m_spacePrefab);
                gobj.transform.parent = m_gridLocationNode;
                gobj.transform.localScale = Vector3.one;
                // Row j = 0 is placed lowest, so a larger y is higher on the board; the fall and
                // top-space checks rely on this.
                gobj.transform.localPosition = new Vector3(m_tileWidth * i, m_tileHeight * j) + offset;
                gobj.name = "T" + i + "_" + j;
                GameBoardSpace space = gobj.GetComponent<GameBoardSpace>();


                // apply the types to the spaces
                BoardTemplate.SetUpSpace sus = m_board.m_spaceLayout[i + j * m_board.m_width];
                // A layout entry with no type still gets a space, and the filled map records it as
                // not fillable.
                space.SetUp(sus.m_typeREF.Get(), this, i, j);

                // store it in the matrix
                m_gameBoard[i, j] = space;

                // The map marks fillable cells for every border tile, which receives its own
                // wrapper around the same array.
                filledMap[i, j] = sus.m_typeREF.Get() == null ? false : sus.m_typeREF.Get().IsFillable();

                // adjust the offset
                space.ClearSpecificDropFrom();
                // The fallback drop-from is cleared first. Overrides then add the main source and
                // then any extras, with X and Y arrays paired by index, so the Y array must be at
                // least as long as the X array.
                if (sus.m_alterDropFromBehaviour == true)
                {
                    space.SetSpecificDropFrom(sus.m_dropFromX, sus.m_dropFromY);
                    if (sus.m_additionalDropFromX != null)
                    {
                        // Extra sources are added after the main one, and GetFallFromSpace reads
                        // only the source that GetDropFromX and GetDropFromY return.
                        for (int k = 0; k < sus.m_additionalDropFromX.Length; k++)
                        {
                            space.SetSpecificDropFrom(sus.m_additionalDropFromX[k], sus.m_additionalDropFromY[k]);
                        }
                    }
                }
            }
        }


        // The border loop covers a ring one tile outside the grid: x runs -1..width and y runs
        // height..-1. An 8 × 8 board makes 10 × 10 = 100 border objects, all kept in
        // m_createdBorders for TearDown.
        for (int i = -1; i <= m_board.m_width; i++)
        {
            for (int j = m_board.m_height; j >= -1; j--)
            {
                // create a border wall for invisible walls
                // create a game board space
                GameObject gobj = Instantiate(m_borderPrefab);
                gobj.transform.parent = m_gridLocationNode;
                gobj.transform.localScale = Vector3.one;
                gobj.transform.localPosition = new Vector3(m_tileWidth * i, m_tileHeight * j) + offset;
                gobj.name = "B" + i + "_" + j;

                // Each border tile gets the filled map plus the board size, from which it works
                // out its own look.
                BorderRenderer.FilledMapWrapper wrapper = new BorderRenderer.FilledMapWrapper();
                wrapper.filledMap = filledMap;
                gobj.GetComponent<BorderRenderer>().SetUp(i, j, wrapper,m_board.m_width, m_board.m_height);
                m_createdBorders.Add(gobj);
            }
        }

        // Spacing is the world x distance between columns 0 and 1, read straight from the array,
        // so the board must be at least two columns wide.
        m_pieceCreator.SetGridSpacing(m_gameBoard[1, 0].transform.position.x - m_gameBoard[0, 0].transform.position.x);


        // spawn initial types
        for (int i = 0; i < m_board.m_width; i++)
        {
            // Preset pieces are placed in their own pass before the fill pass, so every preset is
            // already on the board when the fill pass picks pieces that avoid making a match.
            for (int j = m_board.m_height - 1; j >= 0; j--)
            {
                GameBoardSpace gbs = Get(i, j);
                // Entries whose preset piece is marked don't-place get no piece here, and the fill
                // pass skips them too because their preset reference is not null.
                if (m_board.m_spaceLayout[i + j * m_board.m_width].m_filledWithPieceREF != null && m_board.m_spaceLayout[i + j * m_board.m_width].m_filledWithPieceREF.Get().IsDontPlacePiece() == false)
                {
                    m_pieceCreator.CreatePiece(gbs, m_board.m_spaceLayout[i + j * m_board.m_width].m_filledWithPieceREF.Get(), Vector2.zero, false, true);
                }
            }
        }

        // spawn remaining types
        for (int i = 0; i < m_board.m_width; i++)
        {
            for (int j = m_board.m_height - 1; j >= 0; j--)
            {
                GameBoardSpace gbs = Get(i, j);
                // spawn a piece if i can have one
                if (m_board.m_spaceLayout[i + j * m_board.m_width].m_filledWithPieceREF == null)
                {
                    // Only spaces that can hold a piece right now are filled, with pieces chosen
                    // so they don't form a line.
                    if (gbs.CanBeFilledCurrently())
                    {
                        m_pieceCreator.CreatePieceWithoutMakingMatch(gbs, Vector2.zero, false);
                    }
                }

                // if it has a piece modification, set it
                if (m_board.m_spaceLayout[i + j * m_board.m_width].m_pieceModificationREF != null)
                {
                    gbs.GetActivePiece().SetModification((PieceModification)m_board.m_spaceLayout[i + j * m_board.m_width].m_pieceModificationREF);
                }

                // if it has a behaviour modification, set it
                if (m_board.m_spaceLayout[i + j * m_board.m_width].m_behaviourModifierREF != null)
                {
                    gbs.GetActivePiece().SetBehaviourModification((BehaviourModification)m_board.m_spaceLayout[i + j * m_board.m_width].m_behaviourModifierREF, m_board.m_spaceLayout[i + j * m_board.m_width].m_healthRange);
                }

                // if the piece should be locked
                BoardTemplate.SetUpSpace sus = m_board.m_spaceLayout[i + j * m_board.m_width];
                // The lock is applied before the panic shuffle below runs.
                if (sus.m_isFirstPieceLocked && gbs.GetActivePiece() != null)
                {
                    gbs.GetActivePiece().SetShuffleLocked();
                }
            }
        }



        // Missing side-slot arrays become all-false arrays the length of the board height, so
        // ProcessSpace can index them by y. The top slots get no such default and are indexed by
        // x, so the template must supply them.
        if (m_board.m_leftDropSlots == null)
        {
            m_board.m_leftDropSlots = new bool[m_board.m_height];
        }

        if (m_board.m_rightDropSlots == null)
        {
            m_board.m_rightDropSlots = new bool[m_board.m_height];
        }

        // dont allow any starting matches
        DoPanicShuffle();

        // reset
        m_triggerLoseAtEnd = false;

        // lock out the board while the game starts
        m_interactiveLocks = 1;

        // do post move activate
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            // Every space runs its post-move activation once at startup, as it will after each
            // valid turn.
            gbs.PostMoveActivate(this);
        }

        // do set up complete
        m_ruleSelections.GetCurrentRules().OnBoardSetUpComplete(this);

        // Accessibility is built last so it reflects the layout after the panic shuffle.
        BuildAccessibilityIndex();
    }

    public float GetTileHeight()
    {
        return m_tileHeight;
    }

    public BoardTemplate.DropBiasSetup[] GetDigBiases()
    {
        return m_board.m_digPieceBiases;
    }

    /// <summary>
    /// Only pieces already on the board are switched here; IsIn3dMode exposes the flag to other
    /// code.
    /// </summary>
    public void SwitchTo3d(bool in3dMode)
    {
        m_3dMode = in3dMode;

        foreach(GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.GetActivePiece() != null)
            {
                gbs.GetActivePiece().Go3D(in3dMode);
            }
        }
    }

    public bool UseDirectMovement()
    {
        return m_board.m_alwaysUseDirectMovement;
    }

    /// <summary>
    /// StopCoroutine with a string stops only coroutines that were started with the same string,
    /// which is why ShowHint is always started by name, here and at the end of a turn.
    /// </summary>
    public void ShowHints()
    {
        StopCoroutine("ShowHint");
        StartCoroutine("ShowHint");
    }

    /// <summary>
    /// After 5 seconds, if the board is unlocked, collects possible moves and picks one at random.
    /// If a combo step type is set, it picks the last listed non-special move of that type instead.
    /// It then bumps both pieces of the move every 5 seconds until the board locks or the coroutine
    /// is stopped.
    /// </summary>
    private IEnumerator ShowHint()
    {
        // after 5 seconds idle
        yield return new WaitForSeconds(5);

        // if nothing changed
        if (m_interactiveLocks == 0 && m_gameBoard != null)
        {
            // find a place we can swap
            List<PossibleMove> pm = new List<PossibleMove>(32);
            
            // The slow search spreads its work over frames and gives up if the board locks, so the
            // list can come back empty.
            yield return StartCoroutine(EvaluatePossibleMovesSlow(pm));
            Debug.Log("HINTS: Found : " + pm.Count + " moves!");

            // pick one
            if (pm.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so the index is
                // always valid.
                int index = UnityEngine.Random.Range(0, pm.Count);


                if (m_comboTracker != null && m_comboTracker.GetCombo() != null && m_comboTracker.GetCombo().m_comboType != null)
                {
                    // The loop has no break, so a later matching move replaces an earlier one.
                    int i = 0;
                    foreach (PossibleMove possible in pm)
                    {
                        PieceType type = m_comboTracker.GetCombo().m_comboType.GetPieceForComboStep();

                        if (!possible.m_isSpecial && possible.m_pieceType == type)
                        {
                            index = i;
                        }

                        i++;
                    }
                }

                // The loop exits only through the lock check; otherwise StopHints or TearDown ends
                // it. Both spaces are assumed to still hold pieces.
                while (true)
                {
                    // get the space and bump it (on and off)
                    GameBoardSpace gbsA = Get(pm[index].m_x, pm[index].m_y);
                    GameBoardSpace gbsB = Get(pm[index].m_xA, pm[index].m_yA);
                    gbsA.GetActivePiece().Bump(true);
                    gbsB.GetActivePiece().Bump(true);

                    // after 5 seconds idle
                    yield return new WaitForSeconds(5);

                    if (m_interactiveLocks != 0)
                    {
                        yield break;
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Stopping the coroutine leaves pieces raised, so every piece is set back with Bump(false).
    /// </summary>
    public void StopHints()
    {
        StopCoroutine("ShowHint");
        // reset all bumps by hand
        if (m_gameBoard != null)
        {
            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                if (gbs != null && gbs.GetActivePiece() != null)
                {
                    gbs.GetActivePiece().Bump(false);
                }
            }
        }
    }


    /// <summary>
    /// Tags collect during a player turn and are cleared at the end of each valid-piece swap in
    /// DoTrySwap.
    /// </summary>
    public void MarkDestroyed(string tag)
    {
        m_destroyedTags.Add(tag);
    }


    /// <summary>
    /// A HashSet makes the check constant-time no matter how many tags were marked.
    /// </summary>
    public bool HasBeenDestroyedThisTurn(string tag)
    {
        return m_destroyedTags.Contains(tag);
    }


    #region Utility

    /// <summary>
    /// Off-board coordinates return null instead of throwing; neighbour lookups throughout the
    /// class depend on this.
    /// </summary>
    public GameBoardSpace Get(int x, int y)
    {
        if (x >= 0 && y >= 0 && x < m_board.m_width && y < m_board.m_height)
        {
            return m_gameBoard[x, y];
        }
        else
        {
            return null;
        }
    }

    public int GetWidth()
    {
        return m_board.m_width;
    }

    public int GetHeight()
    {
        return m_board.m_height;
    }


    /// <summary>
    /// A barrier that yields each frame until no piece on the board is moving, the damage patterns
    /// are idle, and the combo tracker is idle or missing. If any of these never settles, the
    /// coroutine never ends.
    /// </summary>
    public IEnumerator WaitForFinished()
    {

        while (true)
        {
            // all possibilities for movement
            bool allClear = true;

            foreach (GameBoardSpace gbs in m_gameBoard)
            {
                ActivePiece ap = gbs.GetActivePiece();
                if (ap != null && ap.IsMoving())
                {
                    allClear = false;
                    break;
                }
            }

            // All three conditions must hold in the same frame before the barrier lets the caller
            // continue.
            if (allClear && !m_damagePatterns.IsRunning() && (m_comboTracker == null || !m_comboTracker.IsRunning()))
            {
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Follows where a piece at start would end up. It scans the grid for an empty-if-fillable
    /// space whose fall-from source is start and recurses from there, returning start once nothing
    /// draws from it. Unless theoretical is set, only spaces that can take a piece right now are
    /// followed. The fall-from lookup uses real fill state, and when several spaces qualify the
    /// first in array order wins.
    /// </summary>
    public GameBoardSpace GetLandingSpot(GameBoardSpace start, bool theoretical)
    {
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.CanBeFilledCurrently() || theoretical == true)
            {
                if (gbs.IsFillableSpaceIfEmpty() && GetFallFromSpace(gbs.GetX(), gbs.GetY(),true) == start)
                {
                    return GetLandingSpot(gbs, theoretical);
                }
            }
        }

        return start;
    }

    /// <summary>
    /// Walks from the neighbour in the given direction. Going off the board returns true, and a
    /// fillable neighbour returns false. A non-fillable neighbour holding a piece that blocks
    /// fall-through also returns false; any other non-fillable neighbour is stepped over. Example:
    /// on an 8-wide board, (6,y) with direction +1 and a pieceless gap at (7,y) reaches x = 8,
    /// which is off the board, so it returns true.
    /// </summary>
    public bool IsMostSpaceInDirection(int x, int y, int xDir, int yDir)
    {
        GameBoardSpace thisSpace = Get(x + xDir, y + yDir);
        if (thisSpace == null)
        {
            return true;
        }


        if (thisSpace.IsFillableSpaceIfEmpty() == false)
        {
            // spot is not free
            if (thisSpace.GetActivePiece() != null && thisSpace.GetPieceType().BlocksFallThrough() == true)
            {
                return false;
            }

            // fairly top but potentially falls
            return IsMostSpaceInDirection(x + xDir, y + yDir, xDir, yDir);
        }
        else
        {
            // spot is not actually empty
            return false;
        }
    }

    /// <summary>
    /// Same walk as IsMostSpaceInDirection, fixed to the upward direction.
    /// </summary>
    public bool IsTopSpace(int x, int y)
    {
        GameBoardSpace thisSpace = Get(x, y + 1);
        if (thisSpace == null)
        {
            return true;
        }


        if (thisSpace.IsFillableSpaceIfEmpty() == false)
        {
            // spot is not free
            if (thisSpace.GetActivePiece() != null && thisSpace.GetPieceType().BlocksFallThrough() == true)
            {
                return false;
            }

            // fairly top but potentially falls
            return IsTopSpace(x, y + 1);
        }
        else
        {
            // spot is not actually empty
            return false;
        }
    }

    /// <summary>
    /// A space is bottom-most only if no other space's specific drop-from points at it and the same
    /// walk, taken downward, reaches the board edge.
    /// </summary>
    public bool IsBottomSpace(int x, int y)
    {
        // we only are bottom if we can't have an offscreen fall from
        GameBoardSpace currentGuess = Get(x, y);

        // The drop-from check scans every space on the board, so each call costs a full-grid pass
        // before the walk starts.
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs != currentGuess && gbs.HasSpecificDropFrom())
            {
                GameBoardSpace dropFrom = GetFallFromSpace(gbs.GetX(), gbs.GetY(), true);

                if (dropFrom == currentGuess)
                {
                    return false;
                }
            }
        }

        // The downward walk runs only once no override draws from this space.
        GameBoardSpace thisSpace = Get(x, y - 1);
        if (thisSpace == null)
        {
            return true;
        }


        if (thisSpace.IsFillableSpaceIfEmpty() == false)
        {
            // spot is not free
            if (thisSpace.GetActivePiece() != null && thisSpace.GetPieceType().BlocksFallThrough() == true)
            {
                return false;
            }

            // fairly top but potentially falls
            return IsBottomSpace(x, y - 1);
        }
        else
        {
            // spot is not actually empty
            return false;
        }
    }

    /// <summary>
    /// In real mode the source must be fillable and hold a piece now. In theoretical mode it only
    /// needs to be able to hold one, which is what accessibility uses.
    /// </summary>
    private bool AcceptableFallFrom(GameBoardSpace space, bool theoretical)
    {
        if (!theoretical)
        {
            return space.IsFillableSpace() && space.IsFilled();
        }
        else
        {
            return space.IsFillableSpaceIfEmpty();
        }
    }

    // used by the clearer and piece drop checker to find where a piece falls from
    public GameBoardSpace GetFallFromSpace(int x, int y, bool allowDiagonals, bool theoretical = false)
    {
        // Priority: a space's specific drop-from override wins outright, even if its coordinates
        // are off the board, which gives null. Next comes the space directly above. Then,
        // depending on the board's drop style, either a diagonal above or, for JumpOverGaps, the
        // first fillable space two or more rows up. Otherwise null. The space at (x, y) itself
        // must be on the board.
        GameBoardSpace space = Get(x, y);
        if (space.HasSpecificDropFrom())
        {
            // hard coded spawn
            return Get(space.GetDropFromX(), space.GetDropFromY());
        }
        else
        {
            // do diagonals alternate falling
            GameBoardSpace up = Get(x, y + 1);
            if (up != null && AcceptableFallFrom(up,theoretical))
            {
                return up;
            }

            // Both the UseDiagonals and the Never drop styles take this diagonal branch.
            if (m_board.m_defaultDropStyle == BoardTemplate.DefaultDropStyle.UseDiagonals || 
                m_board.m_defaultDropStyle == BoardTemplate.DefaultDropStyle.Never)
            {
                if (allowDiagonals)
                {
                    GameBoardSpace right = Get(x+1,y+1);
                    GameBoardSpace left = Get(x - 1, y + 1);

                    // The seed's parity sets which diagonal is tried first. Example: seed 4 checks
                    // up-right first, seed 5 checks up-left first. DropAll increments every seed
                    // each step, so the preferred side alternates.
                    if (space.GetFallSeed() % 2 == 0)
                    {
                        if (right != null && AcceptableFallFrom(right, theoretical))
                        {
                            return right;
                        }
                        else if (left != null && AcceptableFallFrom(left, theoretical))
                        {
                            return left;
                        }
                    }
                    else
                    {
                        if (left != null && AcceptableFallFrom(left, theoretical))
                        {
                            return left;
                        }
                        else if (right != null && AcceptableFallFrom(right, theoretical))
                        {
                            return right;
                        }
                    }
                }
            }
            else if (m_board.m_defaultDropStyle == BoardTemplate.DefaultDropStyle.JumpOverGaps)
            {
                // The scan starts two rows up and stops at the board edge. Example: height 8 and y
                // = 2 check rows 4 through 7, then row 8 is off the board and the loop breaks. A
                // jump source is returned whether or not it holds a piece, and callers test that
                // themselves.
                for (int i = 2; i < m_board.m_height; i++)
                {
                    GameBoardSpace jump = Get(x, y + i);
                    if (jump == null)
                    {
                        break;
                    }
                    else
                    {
                        if (jump.IsFillableSpace())
                        {
                            return jump;
                        }
                    }
                }
            }

        }

        return null;
    }

    /// <summary>
    /// Removes a piece with no invincibility, health or behaviour checks, but still updates stats,
    /// tells the rules, and harvests the type and both modifications. The hooks read the piece
    /// before DestroyPiece, and the space is emptied even when it had no piece.
    /// </summary>
    public void ClearSpaceInstant(GameBoardSpace gbs)
    {
        ActivePiece ap = gbs.GetActivePiece();
        if (ap != null)
        {
            // The stats and rule hooks run before DestroyPiece, while the piece's type and
            // modifications can still be read.
            SingletonManager.Get<BoardStats>().Remove(ap.GetPieceType());
            m_ruleSelections.GetCurrentRules().OnDestroyPiece(ap);
            m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetPieceType(), gbs, null);

            if (ap.GetModification() != null)
            {
                m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetModification(), gbs, null);
            }
            if (ap.GetBehaviourModificationOriginal() != null)
            {
                m_ruleSelections.GetCurrentRules().OnHarvest(ap.GetBehaviourModificationOriginal(), gbs, null);
            }

            ap.DestroyPiece();
        }
        gbs.SetActivePiece(null);
    }

    /// <summary>
    /// Off-board or empty spaces are ignored; otherwise the piece applies its own damage, given the
    /// source space and the acting piece.
    /// </summary>
    public void Damage(int x, int y, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameBoardSpace from, ActivePiece ap)
    {
        GameBoardSpace spaceAt = Get(x, y);
        if (spaceAt != null && spaceAt.GetActivePiece() != null)
        {
            spaceAt.GetActivePiece().Damage(this, spaceAt, from, ap);
        }
    }

    /// <summary>
    /// Hits the four orthogonal neighbours in the order left, down, right, up.
    /// </summary>
    private void DamageAround(GameBoardSpace gbs, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, ActivePiece ap)
    {
        int x = gbs.GetX();
        int y = gbs.GetY();

        Damage(x - 1, y, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x, y - 1, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x + 1, y, comboIgnoreA, comboIgnoreB, gbs, ap);
        Damage(x, y + 1, comboIgnoreA, comboIgnoreB, gbs, ap);
    }

    /// <summary>
    /// Starts the clear without waiting for it, with no combo spaces to ignore and not as an island
    /// clear.
    /// </summary>
    public void ClearSpace(GameBoardSpace gbs)
    {
        StartCoroutine(ClearSpaceRegular(gbs,null, null,false));
    }

    /// <summary>
    /// Decides whether a piece survives a clear. Invincible pieces always survive. Semi-invincible
    /// ones survive unless the clear comes from an island. A behaviour modification can veto. A
    /// piece with health takes one hit and survives unless that brings it to 0. A destroyed piece
    /// is harvested, the space may change type, the piece is destroyed, and its modification's
    /// destroy settings may score and start a destroy pattern. If it survives, the space still
    /// changes type.
    /// </summary>
    public IEnumerator ClearSpaceRegular(GameBoardSpace gbs, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, bool isFromIslandDestroy)
    {
        // get the active piece
        ActivePiece ab = gbs.GetActivePiece();
        if (ab != null)
        {
            bool shouldDestroy = true;

            // These checks only set a flag; later checks still run, so a piece with health takes
            // its hit even when it is already invincible.
            if (ab.GetPieceType().IsInvincible())
            {
                shouldDestroy = false;
            }
            else if (ab.GetPieceType().IsSemiInvincible() && (!isFromIslandDestroy))
            {
                shouldDestroy = false;
            }

            // The behaviour hook is still called for invincible pieces, and it can only add
            // protection, never remove it.
            if (ab.GetBehaviourModification() != null)
            {
                if (ab.GetBehaviourModification().OnDirectDestroy(this, gbs) == true)
                {
                    shouldDestroy = false;
                }
            }

            // Example: health 2 drops to 1 and the piece survives; health 1 drops to 0 and, if
            // nothing else protected it, the piece is destroyed.
            if (ab.GetHealth() > 0)
            {
                ab.Damage(this, gbs, gbs,ab);
                if (ab.GetHealth() != 0)
                {
                    shouldDestroy = false;
                }
            }

            if (shouldDestroy == true)
            {
                SingletonManager.Get<BoardStats>().Remove(ab.GetPieceType());
                m_ruleSelections.GetCurrentRules().OnDestroyPiece(ab);
                m_ruleSelections.GetCurrentRules().OnHarvest(ab.GetPieceType(), gbs, null);

                if (ab.GetModification() != null)
                {
                    m_ruleSelections.GetCurrentRules().OnHarvest(ab.GetModification(), gbs, null);
                }
                if (ab.GetBehaviourModificationOriginal() != null)
                {
                    m_ruleSelections.GetCurrentRules().OnHarvest(ab.GetBehaviourModificationOriginal(), gbs, null);
                }

                // Rule and harvest hooks have already read the piece, so the space can be emptied
                // now.
                gbs.SetActivePiece(null);
                
                // changing the space type has to clear the piece first
                if (gbs.GetSpaceType().ChangeToType() != null)
                {
                    // When a counted space turns into an uncounted type under a clear rule, the
                    // rule's uncleared count is reduced once.
                    if (!gbs.GetSpaceType().ChangeToType().CountsAsUncleared() && gbs.GetSpaceType().CountsAsUncleared() && m_ruleSelections.GetCurrentRules() is GameRuleClear)
                    {
                        ((GameRuleClear)m_ruleSelections.GetCurrentRules()).TemporaryDecreaseNumberOfUnclearedPieces();
                    }
                    SingletonManager.Get<BoardEffects>().DoEffect(gbs.GetSpaceType().GetEffectType(), gbs.transform, BoardEffects.EffectColor.None);
                    if (!string.IsNullOrEmpty(gbs.GetSpaceType().GetChangeTypeAudioEvent()))
                    {
                        WingroveRoot.Instance.PostEvent(gbs.GetSpaceType().GetChangeTypeAudioEvent());
                    }
                    gbs.SetUp(gbs.GetSpaceType().ChangeToType(), this, gbs.GetX(), gbs.GetY());
                }
                ab.DestroyPiece();

                // Spaces passed as combo-ignore skip the destroy settings, so the two pieces of a
                // special combination don't also trigger their own destroy patterns.
                if (ab.GetModification() != null && gbs != comboIgnoreB && gbs != comboIgnoreA && ab.GetModification().GetDestroySettings() != null)
                {
                    PieceModification.DestroySettings s = ab.GetModification().GetDestroySettings();

                    m_scoreCalculator.ScorePoints(gbs.gameObject, s.m_scoreTypeBase, ab.GetPieceType().m_effectColor);
                    
                    if (s.m_destroyAudioEvent != string.Empty && s.m_destroyAudioEvent != null)
                    {
                        WingroveRoot.Instance.PostEvent(s.m_destroyAudioEvent);
                    }

                    GameObject go = SingletonManager.Get<BoardEffects>().DoEffect(s.m_effectType, gbs.transform, ab.GetPieceType().m_effectColor);
                    // The pattern coroutine is started, not awaited. WaitForFinished later waits
                    // for it through m_damagePatterns.IsRunning.
                    StartCoroutine(m_damagePatterns.DoDestroyStyle(this, s.m_destroyStyle, s.m_width, s.m_destroyPatternAudioEvent, gbs, m_scoringData.GetScoreFor(s.m_scoreType), s.m_delay, comboIgnoreA, comboIgnoreB, go));
                }
            }
            else
            {
                // A surviving piece still changes the space type, but without the effect or audio
                // that the destroy path plays.
                if (gbs.GetSpaceType().ChangeToType() != null)
                {
                    gbs.SetUp(gbs.GetSpaceType().ChangeToType(), this, gbs.GetX(), gbs.GetY());
                }
                bool val = false;
                if (val)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// A shared list that the line search reads, and that DoTrySwap empties after each search.
    /// </summary>
    public List<GameBoardSpace> EvaluateNext
    {
        get
        {
            return m_evaluateNext;
        }
    }

    /// <summary>
    /// Swaps the contents of two spaces. doReal swaps which piece each space owns; doMovement sends
    /// each piece toward the other space and plays its move sound. Both spaces must be fillable
    /// unless force is set. With doReal false the pieces move on screen while each space keeps its
    /// owner, which is how ShowSwap previews a swap.
    /// </summary>
    public void Swap(int xa, int ya, int xb, int yb, bool addToPositions, bool drop, bool doMovement, bool doReal, bool force=false)
    {
        GameBoardSpace gbsA = Get(xa, ya);
        GameBoardSpace gbsB = Get(xb, yb);

        if (gbsA != null && gbsB != null)
        {
            // if both are fillable, move
            if ((gbsA.IsFillableSpace() && gbsB.IsFillableSpace()) || force)
            {
                // get active pieces
                ActivePiece apA = gbsA.GetActivePiece();
                ActivePiece apB = gbsB.GetActivePiece();


                // Swapping ownership before movement means each piece's target is the space that
                // now owns it.
                if (doReal)
                {
                    // swap them scripting-wise
                    gbsA.SetActivePiece(apB);
                    gbsB.SetActivePiece(apA);
                }

                // if we should do graphical movement
                if (doMovement)
                {
                    if (apA != null)
                    {
                        apA.SetTargetSpace(gbsB, addToPositions, drop);
                        if (!string.IsNullOrEmpty(apA.GetPieceType().GetMoveAudioEvent()))
                        {
                            WingroveRoot.Instance.PostEvent(apA.GetPieceType().GetMoveAudioEvent());
                        }
                    }

                    if (apB != null)
                    {
                        apB.SetTargetSpace(gbsA, addToPositions, drop);
                        if (!string.IsNullOrEmpty(apB.GetPieceType().GetMoveAudioEvent()))
                        {
                            WingroveRoot.Instance.PostEvent(apB.GetPieceType().GetMoveAudioEvent());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends a space's own piece back to it with no drop, undoing the visual-only move from
    /// ShowSwap.
    /// </summary>
    private void ReturnToHome(int xa, int ya)
    {
        GameBoardSpace gbsA = Get(xa, ya);

        if (gbsA != null && gbsA.IsFillableSpace())
        {
            ActivePiece apA = gbsA.GetActivePiece();

            if (apA != null)
            {
                apA.SetTargetSpace(gbsA, false, false);
            }
        }
    }


    /// <summary>
    /// Counts pieces that match a spawn rule. A null type matches any type. The modification must
    /// equal the argument, or equal the type's forced special type when it has one; the original
    /// behaviour modification is treated the same way.
    /// </summary>
    private int Count(PieceType type, BehaviourModification behaviour, PieceModification modification)
    {
        int total = 0;

        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.IsFilled())
            {
                if (gbs.GetPieceType() == type || type == null)
                {
                    // Example: a rule with type T, no modification, and T forcing special S counts
                    // T pieces with no modification and T pieces carrying S.
                    if (gbs.GetPieceModification() == modification ||
                        (type != null && gbs.GetPieceModification() == type.GetForcedSpecialType() && type.GetForcedSpecialType() != null))
                    {
                        if (gbs.GetActivePiece().GetBehaviourModificationOriginal() == behaviour ||
                            (type != null && gbs.GetActivePiece().GetBehaviourModificationOriginal() == type.GetForcedModifyType() && type.GetForcedModifyType() != null))
                        {
                            total++;
                        }
                    }
                }
            }
        }

        return total;
    }


    /// <summary>
    /// EveryNTurns fires once the counter reaches the value: with value 3 it fires at counter 3 or
    /// more. MinOnBoard fires while fewer matching pieces exist than the value: with value 2 and
    /// one on the board it fires. EveryNTurnsDontExceed needs both the counter condition and a
    /// count below valueTwo.
    /// </summary>
    public bool ShouldSpawnRule(BoardTemplate.SpawnRule spawnRule)
    {
        bool should = false;

        if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.EveryNTurns)
        {
            if (GetTurnsSinceProcessed(spawnRule) >= spawnRule.m_value)
            {
                should = true;
            }
        }
        else if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.MinOnBoard)
        {
            if (Count((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF) < spawnRule.m_value)
            {
                should = true;
            }
        }
        else if (spawnRule.m_ruleType == BoardTemplate.SpawnRule.RuleType.EveryNTurnsDontExceed)
        {
            if (GetTurnsSinceProcessed(spawnRule) >= spawnRule.m_value && Count((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF) < spawnRule.m_valueTwo)
            {
                should = true;
            }
        }

        return should;
    }


    /// <summary>
    /// A rule never stored counts as 0.
    /// </summary>
    private int GetTurnsSinceProcessed(BoardTemplate.SpawnRule spawnRule)
    {
        int val = 0;
        m_turnsSinceProcessed.TryGetValue(spawnRule, out val);

        return val;
    }

    private void SetTurnsSinceProcessed(BoardTemplate.SpawnRule spawnRule, int val)
    {
        m_turnsSinceProcessed[spawnRule] =val;
    }

    /// <summary>
    /// One step of gravity and spawning, repeated by DoPostDrop until it returns false. It rebuilds
    /// accessibility, advances every fall seed, and lets each empty space take a piece from
    /// directly above. It then spawns into empty spawn-entry spaces. Only if none of that happened
    /// does it try fall-from sources again with diagonals allowed. Each call moves a piece at most
    /// one fall step.
    /// </summary>
    private bool DropAll(int numMatches)
    {
        BuildAccessibilityIndex();

        // do drops
        bool somethingChanged = false;
        int xHasSpawned = 0;

        // Every space advances its fall seed, so the diagonal preference flips on every step.
        for (int j = 0; j < m_board.m_height; j++)
        {
            for (int i = 0; i < m_board.m_width; i++)
            {
                m_gameBoard[i, j].IncrementFallSeed();
            }
        }

        // The list is sorted highest first, so walking from the end handles spawn entries (0)
        // first, then spaces further away, and unreachable ones (999) last.
        int cachedCount = m_accessibilityList.Count;

        // negative iterate for determinism
        for (int i = cachedCount - 1; i >= 0; i--)
        {
            int x = m_accessibilityList[i].m_gameBoardSpace.GetX();
            int y = m_accessibilityList[i].m_gameBoardSpace.GetY();

            // if this is a fillable space and it's empty
            if (m_gameBoard[x, y].CanBeFilledCurrently())
            {
                        // The mark starts false and turns true only when a piece falls into the
                        // space during this step.
                        m_gameBoard[x, y].MarkForNextSeed(false);
                // try to fall something into it
                GameBoardSpace fallFromSpace = GetFallFromSpace(x, y, false);


                // if there was a space above or theoretically could fall diagonally
                if (fallFromSpace != null && fallFromSpace.IsFilled() && fallFromSpace.DoesDrop())
                {
                    // The source is empty straight after the swap, so a space later in this pass
                    // can't take the same piece twice.
                    Swap(x, y, fallFromSpace.GetX(), fallFromSpace.GetY(),true, true, true, true);
                    somethingChanged = true;
                    m_gameBoard[x, y].MarkForNextSeed(true);
                }
            }
        }

        foreach (AccessibilityIndex ai in m_accessibilityList)
        {
            int x = ai.m_gameBoardSpace.GetX();
            int y = ai.m_gameBoardSpace.GetY();

            // if this is a fillable space and it's empty
            if (m_gameBoard[x, y].CanBeFilledCurrently() && ai.m_accessibility == 0)
            {
                // if there was no someThing created already
                bool spawnedSomeThing = false;


                // top works as normal
                Vector2 offset = Vector2.zero;

                // Each spawn in a line pushes the next further out. Example: a column counter of
                // 0.4 gives a first spawn 1.4 tiles up and a second 2.4 tiles up. Right spawns use
                // positive x and left spawns negative x.
                if (ai.m_dir == 0)
                {
                    m_stackedColumns[x] = m_stackedColumns[x] + 1;
                    offset = new Vector2(0, m_stackedColumns[x]);
                }
                else if (ai.m_dir == 1)
                {
                    m_rightOffsets[y] = m_rightOffsets[y] + 1;
                    offset = new Vector2(m_rightOffsets[y],0);
                }
                else if (ai.m_dir == -1)
                {
                    m_leftOffsets[y] = m_leftOffsets[y] + 1;
                    offset = new Vector2(-m_leftOffsets[y], 0);
                }

                // The first drop rule with a piece type that is due replaces the normal spawn.
                // Resetting its counter to 0 stops it firing again until the next swap attempt
                // raises the counter.
                foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                {
                    // if type and correct rule
                    if (GetTurnsSinceProcessed(spawnRule) != 0 && spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Drop && spawnRule.m_pieceTypeREF != null && ShouldSpawnRule(spawnRule))
                    {
                        // spawn enemy
                        m_pieceCreator.CreatePiece(m_gameBoard[x, y], (PieceType)spawnRule.m_pieceTypeREF, offset);
                        if (spawnRule.m_modificationREF != null)
                        {
                            m_gameBoard[x, y].GetActivePiece().SetModification((PieceModification)spawnRule.m_modificationREF);
                        }
                        if (spawnRule.m_behaviourREF != null)
                        {
                            m_gameBoard[x, y].GetActivePiece().SetBehaviourModification((BehaviourModification)spawnRule.m_behaviourREF, spawnRule.m_healthRange);
                        }
                        // reset timer
                        SetTurnsSinceProcessed(spawnRule, 0);

                        // The break means at most one typed rule fires per spawned space.
                        spawnedSomeThing = true;
                        break;
                    }
                }

                // Random.Range(0, 10) returns 0–9, so "> 7" is 20% and "> 5" is 40%. While fewer
                // than 5 matches exist and fewer than 2 matchable pieces were made in this call,
                // the odds are matchable 20%, balanced 16%, random 25.6% and no-match 38.4%.
                // Otherwise matchable is skipped.
                if (!spawnedSomeThing)
                {
                    // spawn regular piece
                    if (numMatches < 5 && xHasSpawned < 2 && Random.Range(0, 10) > 7)
                    {
                        xHasSpawned += m_pieceCreator.CreateMatchablePiece(m_gameBoard[x, y], offset, true) ? 1 : 0;
                    }
                    else if (Random.Range(0, 10) > 7)
                    {
                        m_pieceCreator.CreateBalancedPiece(m_gameBoard[x, y], offset, true);
                    }
                    else if (Random.Range(0, 10) > 5)
                    {
                        m_pieceCreator.CreateRandomPiece(m_gameBoard[x, y], offset, true);
                    }
                    else
                    {
                        m_pieceCreator.CreatePieceWithoutMakingMatch(m_gameBoard[x, y], offset, true);
                    }

                    // Drop rules with no piece type instead modify the plain piece just spawned:
                    // moveable, matchable, not chameleon, not created from a match, and without a
                    // modification. Once a rule gives it a modification, the modification check
                    // stops later rules from touching it.
                    foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                    {
                        // if not time processed (also means type but could be a location generator) and correct behaviour
                        if (GetTurnsSinceProcessed(spawnRule) != 0 && spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Drop && spawnRule.m_pieceTypeREF == null && ShouldSpawnRule(spawnRule))
                        {
                            if (m_gameBoard[x, y].GetPieceType().GetPieceCreatedFromMatch() == null && m_gameBoard[x, y].GetPieceType().IsUserMoveable() && m_gameBoard[x, y].GetPieceType().Matchable() && m_gameBoard[x, y].GetPieceType().GetPieceCreatedFromMatch() == null && m_gameBoard[x, y].GetActivePiece().GetModification() == null && m_gameBoard[x, y].GetPieceType().IsChameleon() == false)
                            {
                                // spawn enemy
                                if (spawnRule.m_modificationREF != null)
                                {
                                    m_gameBoard[x, y].GetActivePiece().SetModification((PieceModification)spawnRule.m_modificationREF);
                                }
                                if (spawnRule.m_behaviourREF != null)
                                {
                                    m_gameBoard[x, y].GetActivePiece().SetBehaviourModification((BehaviourModification)spawnRule.m_behaviourREF, spawnRule.m_healthRange);
                                }

                                // reset timer
                                SetTurnsSinceProcessed(spawnRule, 0);
                            }
                        }
                    }
                }

                // The step counts as a change even if piece creation didn't succeed.
                somethingChanged = true;
            }
        }


        if (somethingChanged == false)
        {
            // This fallback runs top row first, with diagonals allowed, and only when nothing fell
            // straight or spawned in this call.
            for (int j = m_board.m_height - 1; j >= 0; j--)
            {
                for (int i = 0; i < m_board.m_width; i++)
                {
                    // if this is a fillable space and it's empty
                    if (m_gameBoard[i, j].CanBeFilledCurrently())
                    {
                        m_gameBoard[i, j].MarkForNextSeed(false);
                        // try to fall something into it
                        GameBoardSpace fallFromSpace = GetFallFromSpace(i, j, true);

                        // if there was a space above or theoretically could fall diagonally
                        if (fallFromSpace != null && fallFromSpace.IsFilled() && fallFromSpace.DoesDrop())
                        {
                            Swap(i, j, fallFromSpace.GetX(), fallFromSpace.GetY(),true, true, true,true);
                            somethingChanged = true;
                            m_gameBoard[i, j].MarkForNextSeed(true);
                        }
                    }
                }
            }
        }
        return somethingChanged;
    }

    /// <summary>
    /// With a null origin the score gets no transform and no effect colour.
    /// </summary>
    public void Score(GameBoardSpace origin, int amt)
    {
        BoardEffects.EffectColor col = BoardEffects.EffectColor.None;

        if (origin != null && origin.GetPieceType() != null)
        {
            col = origin.GetPieceType().m_effectColor;
        }

        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().ScorePoints(amt, origin == null ? null : origin.transform, col);
    }

    /// <summary>
    /// Counts matchable pieces by type. A strict comparison keeps the first type reached at the
    /// highest count, and Dictionary enumeration order isn't guaranteed, so ties have no fixed
    /// winner. An empty board returns null.
    /// </summary>
    public PieceType GetMostCommonType()
    {
        Dictionary<PieceType, int> counter = new Dictionary<PieceType, int>();


        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            if (gbs.IsFilled() && gbs.GetActivePiece().IsMatchable())
            {
                int total = 0;
                counter.TryGetValue(gbs.GetActivePiece().GetPieceType(), out total);
                total++;

                counter[gbs.GetActivePiece().GetPieceType()] = total;
            }
        }


        PieceType bestCase = null;
        int bestCaseNum = 0;

        foreach (KeyValuePair<PieceType, int> kvp in counter)
        {
            // A count must strictly beat the current best, so equal counts never replace the type
            // already held.
            if (kvp.Value > bestCaseNum)
            {
                bestCase = kvp.Key;
                bestCaseNum = kvp.Value;
            }
        }

        return bestCase;

    }

    /// <summary>
    /// The swap sound plays before validity is known, so invalid attempts play it too.
    /// </summary>
    public void TrySwap(int xA, int yA, int xB, int yB)
    {
        WingroveRoot.Instance.PostEvent("SWAP_PIECES");
        StartCoroutine(DoTrySwap(xA, yA, xB, yB));
    }

    /// <summary>
    /// Finds a combination for two modifications. Two nulls give none, two non-nulls use the
    /// two-level map (filled in both orders by SetUp), and one non-null uses the single-sided map.
    /// </summary>
    private SpecialCombination FindSpecialCombination(PieceModification pmA, PieceModification pmB)
    {
        SpecialCombination spOut = null;

        if (pmA == null && pmB == null)
        {
            spOut = null;
        }
        else if (pmA != null && pmB != null)
        {
            Dictionary<PieceModification, SpecialCombination> dict = null;
            if (m_specialComboFastLookup.TryGetValue(pmA, out dict))
            {
                dict.TryGetValue(pmB, out spOut);
            }
        }
        else if (pmA != null)
        {
            m_specialComboFastLookUpNulls.TryGetValue(pmA, out spOut);
        }
        else if (pmB != null)
        {
            m_specialComboFastLookUpNulls.TryGetValue(pmB, out spOut);
        }
        return spOut;
    }

    /// <summary>
    /// Runs a matching combination to completion, harvests it, and removes both pieces outright,
    /// then waits for the board to settle. DoTrySwap passes the spaces as B then A, and the lookup
    /// gives the same result in either order.
    /// </summary>
    private IEnumerator DoCombo(GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        PieceModification pmA = gbsA.GetPieceModification();
        PieceModification pmB = gbsB.GetPieceModification();

        SpecialCombination sc = FindSpecialCombination(pmA, pmB);
        if (sc != null && sc.Matches(gbsA, gbsB))
        {
            SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddSpecialMatch(sc);

            yield return StartCoroutine(sc.Do(m_damagePatterns, this, m_scoringData, gbsA, gbsB));

            m_ruleSelections.GetCurrentRules().OnHarvest(sc, gbsA, null);

            ClearSpaceInstant(gbsA);
            ClearSpaceInstant(gbsB);
        }

        yield return StartCoroutine(WaitForFinished());
    }

    /// <summary>
    /// Checks only that both spaces hold swappable pieces; it does not check how far apart they
    /// are.
    /// </summary>
    public bool IsValidUserSwap(int xA, int yA, int xB, int yB)
    {
        GameBoardSpace gbsA = Get(xA, yA);
        GameBoardSpace gbsB = Get(xB, yB);
        bool beValid = false;
        if (gbsA != null & gbsB != null)
        {
            ActivePiece apA = gbsA.GetActivePiece();
            ActivePiece apB = gbsB.GetActivePiece();

            if (apA != null && apB != null && apA.IsSwappable() && apB.IsSwappable())
            {
                beValid = true;
            }
        }

        return beValid;
    }

    /// <summary>
    /// Movement only: the pieces slide toward each other while each space keeps its owner.
    /// </summary>
    public void ShowSwap(int xA, int yA, int xB, int yB)
    {
        Swap(xA, yA, xB, yB, true, false, true,false);
    }

    /// <summary>
    /// Pairs with ShowSwap: each piece goes back to the space that still owns it.
    /// </summary>
    public void ReturnSwap(int xA, int yA, int xB, int yB)
    {
        ReturnToHome(xA, yA);
        ReturnToHome(xB, yB);
    }

    /// <summary>
    /// Checks first and shuffles only if needed, so a board with no lines and at least one move is
    /// left alone. After 100 failed shuffles the round is marked lost for lack of moves and the
    /// lose flag is set for CheckIfRoundLost.
    /// </summary>
    public void DoPanicShuffle()
    {
        int times = 100;

        while (true)
        {
            // method call that uses pooling/gc efficiently
            m_searchTools.EvaluateLinesFast(ref m_reusableIslandList);

            // Both conditions are needed: no existing line on the board, and at least one move
            // that makes a match.
            if (EvaluatePossibleMovesInstantExist() && m_reusableIslandList.Count == 0)
            {
                break;
            }



            // Each failed check costs one shuffle, then the board is tested again from the top of
            // the loop.
            m_shuffler.PanicShuffle(true);

            times--;

            // Giving up leaves the last shuffled layout in place and ends the round later through
            // CheckIfRoundLost.
            if (times <= 0)
            {
                SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetDidRoundEndBecauseNoValidMoves(true);
                m_triggerLoseAtEnd = true;
                break;
            }
        }
    }

    /// <summary>
    /// Delay before each self-destroying piece is removed in TryDoInstantDestroy.
    /// </summary>
    [SerializeField]
    private float m_instantDestroyWaitTime = 0.75f;
    /// <summary>
    /// Pause after clearing each space of an island, which staggers the explosion.
    /// </summary>
    [SerializeField]
    private float m_islandDestroyDelay = 0.05f;

    /// <summary>
    /// Tags marked destroyed during the current turn.
    /// </summary>
    private HashSet<string> m_destroyedTags = new HashSet<string>();
    /// <summary>
    /// Per-rule turn counters. DoTrySwap raises each counter before checking the swap, so invalid
    /// attempts advance them too.
    /// </summary>
    private Dictionary<BoardTemplate.SpawnRule, int> m_turnsSinceProcessed = new Dictionary<BoardTemplate.SpawnRule, int>();
    private bool m_3dMode = true;

    /// <summary>
    /// Two-way lookup from a pair of modifications to their combination, filled in SetUp.
    /// </summary>
    private Dictionary<PieceModification, Dictionary<PieceModification, SpecialCombination>> m_specialComboFastLookup = new Dictionary<PieceModification, Dictionary<PieceModification, SpecialCombination>>();
    /// <summary>
    /// Combinations that need only one modification.
    /// </summary>
    private Dictionary<PieceModification, SpecialCombination> m_specialComboFastLookUpNulls = new Dictionary<PieceModification, SpecialCombination>();

    /// <summary>
    /// Clears the islands only when there are any, but always runs the process loop afterwards.
    /// </summary>
    public IEnumerator ClearIslandsDoProcesses(List<List<GameBoardSpace>> islands, int xA, int yA, int xB, int yB, int cascades)
    {
        if (islands.Count > 0)
        {
            yield return StartCoroutine(ClearIslands(islands, xA, yA, xB, yB, cascades));
        }

        yield return StartCoroutine(DoProcesses());
    }
    /// <summary>
    /// Repeats destroy, drop and instant-destroy passes until a pass neither destroys anything
    /// through DoDestroyStep nor drops anything. WaitForFinished runs between the steps so movement
    /// settles before the next check.
    /// </summary>
    public IEnumerator DoProcesses()
    {
        bool keepRunning = true;
        while (keepRunning)
        {
            keepRunning = DoDestroyStep();
            if (keepRunning)
            {
                yield return StartCoroutine(WaitForFinished());
            }

            PostDropResult pdr = new PostDropResult();

            yield return StartCoroutine(DoPostDrop(pdr));

            // A drop that moved or spawned anything forces another pass, since new pieces may need
            // destroying.
            keepRunning |= pdr.didSomethingEver;

            yield return StartCoroutine(WaitForFinished());

            yield return StartCoroutine(TryDoInstantDestroy());
        }
    }

    /// <summary>
    /// Pause before drops, not serialized.
    /// </summary>
    private float m_preDropDelay = 0.0f;

    /// <summary>
    /// Collects the orthogonal neighbours of island spaces that are not themselves in any island.
    /// Duplicates within one island collapse, but a space bordering two islands is listed twice.
    /// Example: an island of (2,3), (3,3), (4,3) gives (1,3), (5,3) and the three spaces above and
    /// three below, 8 in all.
    /// </summary>
    private List<GameBoardSpace> ExtremifyIslands(List<List<GameBoardSpace>> islands)
    {
        HashSet<GameBoardSpace> overall = new HashSet<GameBoardSpace>();
        foreach (List<GameBoardSpace> island in islands)
        {
            foreach (GameBoardSpace gbs in island)
            {
                overall.Add(gbs);
            }
        }

        List<GameBoardSpace> outSpaces = new List<GameBoardSpace>(24);

        foreach (List<GameBoardSpace> island in islands)
        {
            HashSet<GameBoardSpace> islandSpecific = new HashSet<GameBoardSpace>();

            foreach (GameBoardSpace gbs in island)
            {
                GameBoardSpace left = Get(gbs.GetX() - 1, gbs.GetY());
                GameBoardSpace right = Get(gbs.GetX() + 1, gbs.GetY());
                GameBoardSpace up = Get(gbs.GetX(), gbs.GetY() + 1);
                GameBoardSpace down = Get(gbs.GetX(), gbs.GetY() - 1);

                islandSpecific.Add(left);
                islandSpecific.Add(right);
                islandSpecific.Add(up);
                islandSpecific.Add(down);
            }

            foreach (GameBoardSpace gbs in islandSpecific)
            {
                // Off-board neighbours come back from Get as null and are dropped here.
                if (gbs != null && !overall.Contains(gbs))
                {
                    outSpaces.Add(gbs);
                }
            }
        }

        return outSpaces;
    }

    /// <summary>
    /// The whole player turn. Counters are bumped, then an invalid piece pair ends at once.
    /// Otherwise the board is locked and the swap animated. A special combination runs if one
    /// exists. Lines are then cleared round after round, and the swap is undone if nothing ever
    /// matched. A valid turn then runs post-move hooks, rise spawns, the digger, bomb checks,
    /// speech, a panic shuffle if no moves remain, and the loss check. Finally the lock is released
    /// and hints restart.
    /// </summary>
    private IEnumerator DoTrySwap(int xA, int yA, int xB, int yB)
    {
        foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
        {
            // Incremented before the validity check, so every attempt advances spawn timers.
            SetTurnsSinceProcessed(spawnRule, GetTurnsSinceProcessed(spawnRule) + 1);
        }


        if (IsValidUserSwap(xA, yA, xB, yB))
        {
            // lock the board while we want to do stuff
            SetInteractive(false);

            // no more hints
            StopHints();

            // do movement
            Swap(xA, yA, xB, yB, false, false, true,true);

            // do wait
            yield return StartCoroutine(WaitForFinished());

            // A fixed pause after the swap animation, before matches are evaluated.
            yield return new WaitForSeconds(m_swapDelay);

            // mark if the swap was valid
            bool valid = false;
            // Counts clearing rounds in this turn; a special combination counts as the first.
            int cascades = 0;

            // A previous move may have swapped the two pieces, and we can no longer trust the GBS's know what they're holding
            // this only matters for the combo hits, since everything else will go through this a second time without an extra turn
            GameBoardSpace gbsA = Get(xA, yA);
            GameBoardSpace gbsB = Get(xB, yB);


            // special match - but only if they're still there for some reason
            if (gbsA.GetActivePiece() != null && gbsB.GetActivePiece() != null)
            {
                // A combination consumes the turn and counts as a valid move even if no line forms
                // afterwards.
                if (CreateSpecialMatch(xA, yA, xB, yB))
                {
                    SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().UseTurn();



                    // Spaces are passed B then A; the lookup is symmetric, but Matches and Do
                    // receive them in this order.
                    yield return StartCoroutine(DoCombo(gbsB, gbsA));
                    valid = true;
                    cascades ++;

                    // do the window of operations
                    yield return StartCoroutine(DoProcesses());

                    yield return new WaitForSeconds(m_preDropDelay);

                    // do falldowns, to make it look prettier before the eval check
                    yield return StartCoroutine(DoPostDrop(new PostDropResult()));

                }
                yield return StartCoroutine(WaitForFinished());
            }


            // while more swaps can be chained...
            while (true)
            {
                // get a new list of matching states
                m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_evaluateNext);
                // Each pass is one clearing round: islands found on the board are scored and
                // cleared, then the board settles. The loop ends when a search finds no islands.
                m_evaluateNext.Clear(); // bad - temporary

                // get out of here if it's not valid
                if (m_reusableIslandList.Count == 0)
                {
                    if (!valid)
                    {
                        // The swap is undone with ownership and movement both, and no turn is
                        // used.
                        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddInvalidMoveTried();
                        WingroveRoot.Instance.PostEvent("BAD_SWAP");
                        // we had a turn - undo it BY HAND
                        Swap(xA, yA, xB, yB, false, false, true, true);
                        m_evaluateNext.Clear();

                        yield return StartCoroutine(WaitForFinished());
                    }

                    // get us out of the loop
                    break;
                }


                // The turn is used once, on the first clearing round, and only when no combination
                // already used it.
                if (!valid)
                {
                    // invalid swaps dont count
                    SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().UseTurn();
                }

                // if we've gotten this far then the swap was valid
                valid = true;

                // select a pattern to spawn
                List<GameBoardSpace> extremeSpaces = null;


                // Extreme moves apply only to the player's own match, not to cascades, and each
                // use consumes one.
                if (cascades == 0 && SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetExtremeMoveCount() > 0)
                {
                    extremeSpaces = ExtremifyIslands(m_reusableIslandList);
                    SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().UseExtremeMove();
                }


                // Exactly two islands in the first round earn the multiple-match bonus.
                if (cascades == 0 && m_reusableIslandList.Count == 2)
                {
                    m_scoreCalculator.ScorePoints(null, ScoringData.ScoreType.MultipleMatchBonus, BoardEffects.EffectColor.None);
                }
                else if (cascades != 0)
                {
                    // Cascade bonus is base + increase × (cascades − 1). Example: cascade 1 gives
                    // the base, cascade 3 gives base + 2 × increase.
                    Score(null, m_scoringData.GetScoreFor(ScoringData.ScoreType.CascadeBonus) + (m_scoringData.GetScoreFor(ScoringData.ScoreType.CascadeBonusIncrease) * (cascades - 1)));
                }

                // In the normal path the islands clear and the process loop runs in one call.
                if (extremeSpaces == null)
                {
                    yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));

                }
                else if (extremeSpaces != null)
                {
                    // setup island effects
                    foreach (GameBoardSpace gbs in extremeSpaces)
                    {
                        // Neighbours are flagged with an effect before the islands clear.
                        SingletonManager.Get<BoardEffects>().DoEffect(BoardEffects.EffectType.PreOrangeSpecial, gbs.transform, BoardEffects.EffectColor.Orange);
                    }


                    // do normal clear
                    yield return StartCoroutine(ClearIslands(m_reusableIslandList, xA, yA, xB, yB, cascades));

                    // do extreme face clears
                    foreach (GameBoardSpace gbs in extremeSpaces)
                    {
                        // Neighbours clear as non-island clears, so semi-invincible pieces among
                        // them survive.
                        yield return StartCoroutine(ClearSpaceRegular(gbs,null,null,false));
                    }


                    // do the window of operations
                    yield return StartCoroutine(WaitForFinished());

                    yield return StartCoroutine(DoProcesses());
                }

                // Every round, first or cascade, raises the count used for bonuses and extreme
                // moves.
                cascades++;

            }

            // if successfully cleared a line
            if (valid)
            {
                // move timed events
                bool changed = false;
                // Spaces run their post-move hooks in reverse list order, spawn entries first, and
                // any hook reporting a change forces a re-check below.
                int numInList = m_accessibilityList.Count;

                // negative iterate for determinism
                for (int i = numInList - 1; i >= 0; i--)
                {
                    if (m_accessibilityList[i].m_gameBoardSpace != null)
                    {
                        // notify gbs's that it's post-move so they can have hooks for activities
                        changed |= m_accessibilityList[i].m_gameBoardSpace.PostMove(this);
                    }
                }

                // move timed events - i don't care about changed
                foreach (BoardTemplate.SpawnRule spawnRule in m_board.m_spawnRules)
                {
                    // if RISE type, and it hasn't been done this cycle, and it should spawn
                    if (spawnRule.m_spawnType == BoardTemplate.SpawnRule.SpawnType.Rise && GetTurnsSinceProcessed(spawnRule) != 0 && ShouldSpawnRule(spawnRule))
                    {
                        // if you successfully created a rising piece
                        bool create = m_pieceCreator.CreateRisingPiece((PieceType)spawnRule.m_pieceTypeREF, (BehaviourModification)spawnRule.m_behaviourREF, (PieceModification)spawnRule.m_modificationREF, spawnRule.m_healthRange, m_board);

                        // A rise spawn that succeeds also forces the re-check; its counter resets
                        // only on success, so a failed rise retries next turn.
                        changed |= create;

                        if (create)
                        {
                            // reset timer
                            SetTurnsSinceProcessed(spawnRule, 0);
                        }
                    }
                }

                // if anything happened in that step, requery
                if (changed)
                {
                    yield return StartCoroutine(WaitForFinished());

                    // On the first pass changed is still true, so clearing and processes run at
                    // least once. After that the loop stops when no islands are found.
                    while (true)
                    {
                        // get a new list of matching states
                        m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_evaluateNext);

                        // get out of here if it's not valid
                        if (m_reusableIslandList.Count == 0 && !changed)
                        {
                            break;
                        }

                        m_evaluateNext.Clear(); // bad - temporary

                        // clear islands and do post falldown processes
                        yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                        changed = false;
                    }
                }

                // do post move activations / spawning of fx/whatever
                foreach (GameBoardSpace gbs in m_gameBoard)
                {
                    // Every space gets its post-move activation after the re-check settles.
                    gbs.PostMoveActivate(this);
                }



                // do digger operation
                if (m_board.m_enablePostMoveDig)
                {
                    // hack a check to see if there's something to do... might be an infinite loop i guess?

                    while (true)
                    {
                        // changed is false by this point, so the loop stops at the first dig that
                        // leaves no lines.
                        m_digger.OnPostMove(this);

                        yield return StartCoroutine(WaitForFinished());

                        m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_evaluateNext);

                        if (m_reusableIslandList.Count == 0 && !changed)
                        {
                            break;
                        }

                        m_evaluateNext.Clear(); // bad - temporary
                        // clear islands and do post falldown processes
                        yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                        changed = false;
                    }
                }

                // moving this down a little so that we get the pieces we setup for destruction at the end of a turn (special pieces usually)
                int numPiecesDestroyed = SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetTotalPiecesClearedDuringCurrentMove();

                // ambiguity to resolve
                OnPostMove();

                // check explodes, trigger speeches, and do rule evals
                CheckBombExplosions(false);

                // numPiecesDestroyed was read before OnPostMove called ClearCurrentMoveData.
                // Speech waits only while the round is still running.
                if (m_boardSpeechTriggers != null && !SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver())
                {
                    yield return StartCoroutine(m_boardSpeechTriggers.NotifyPiecesDestroyedCount(numPiecesDestroyed));
                }




                // A panic shuffle stops only once no lines remain, unless it gave up, so this loop
                // normally finds nothing. It still clears any lines the shuffle left.
                if (!EvaluatePossibleMovesInstantExist())
                {
                    DoPanicShuffle();

                    yield return StartCoroutine(WaitForFinished());

                    while (true)
                    {
                        // get a new list of matching states
                        m_searchTools.EvaluateLinesTest(ref m_reusableIslandList, m_evaluateNext);

                        // get out of here if it's not valid
                        if (m_reusableIslandList.Count == 0)
                        {
                            break;
                        }

                        m_evaluateNext.Clear(); // bad - temporary

                        // clear islands and do post falldown processes
                        yield return StartCoroutine(ClearIslandsDoProcesses(m_reusableIslandList, xA, yA, xB, yB, cascades));
                    }
                }

                // Loss is checked last, after every step that could set the lose flag.
                yield return StartCoroutine(CheckIfRoundLost());
                
            }

            // make us interactable again
            SetInteractive(true);

            // start hint ticking again
            Invoke("ClearBoostTags", 1.0f);

            // Restarted by name so that ShowHints and StopHints can stop it.
            StartCoroutine("ShowHint");

            // clear destruction tags
            m_destroyedTags.Clear();
        }
    }

    [SerializeField]
    private float m_swapDelay;


    /// <summary>
    /// A lose flag set during the turn ends the round after 1.5 seconds, unless the round is
    /// already over.
    /// </summary>
    public IEnumerator CheckIfRoundLost()
    {
        // anything that tagged the board as to end should end it here
        if (m_triggerLoseAtEnd && !SingletonManager.Get<GameFlowManager>().IsMainPartOfRoundOver())
        {
            yield return new WaitForSeconds(1.5f);
            m_ruleSelections.GetCurrentRules().End(this);
        }
    }

    /// <summary>
    /// Rules see the move before the session's per-move data is cleared.
    /// </summary>
    public void OnPostMove()
    {
        m_ruleSelections.GetCurrentRules().OnPostMove(this);
        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().ClearCurrentMoveData();
    }

    /// <summary>
    /// Only marks the loss; the round actually ends in CheckIfRoundLost.
    /// </summary>
    public void LoseDueToBombExplosion()
    {
        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().SetDidRoundEndBecauseBombExploded(true);
        m_triggerLoseAtEnd = true;
    }

    /// <summary>
    /// Each piece with a behaviour modification checks itself, top row first, left to right.
    /// </summary>
    public void CheckBombExplosions(bool forceExplosionEvenIfRoundAlreadyEnded)
    {
        for (int j = m_board.m_height - 1; j >= 0; j--)
        {
            for (int i = 0; i < m_board.m_width; i++)
            {
                if (m_gameBoard[i, j].GetActivePiece() != null && m_gameBoard[i, j].GetActivePiece().GetBehaviourModification() != null)
                {
                    m_gameBoard[i, j].GetActivePiece().GetBehaviourModification().CheckForBombExplosion(this, m_gameBoard[i, j], forceExplosionEvenIfRoundAlreadyEnded);
                }
            }
        }
    }
    /// <summary>
    /// Only checks whether a combination exists and matches; it changes nothing.
    /// </summary>
    private bool CreateSpecialMatch(int x, int y, int xA, int yA)
    {
        GameBoardSpace gbsA = Get(x, y);
        GameBoardSpace gbsB = Get(xA, yA);

        if (gbsA != null && gbsB != null)
        {
            if (gbsA.GetActivePiece() != null && gbsB.GetActivePiece() != null)
            {
                PieceModification pmA = gbsA.GetPieceModification();
                PieceModification pmB = gbsB.GetPieceModification();

                SpecialCombination sc = FindSpecialCombination(pmA, pmB);
                if (sc != null && sc.Matches(gbsA,gbsB))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }

    public bool IsIn3dMode()
    {
        return m_3dMode;
    }


    [SerializeField]
    private GameObject m_pregameBanner;

    /// <summary>
    /// Stops at the first playable move. It first tries each right and upward neighbour pair that
    /// forms a special combination. Then, for each island pattern and each anchor piece, it
    /// requires every offset space to hold a piece that matches the anchor now, and reads the swap
    /// from the first two offsets. Example: offsets (0,2) and (0,3) share x = 0, so the anchor
    /// swaps with (x, y+1) and lands in a three-line. Offsets (1,1) and (1,-1) share x = 1, so the
    /// anchor swaps into (x+1, y).
    /// </summary>
    public bool EvaluatePossibleMovesInstantExist()
    {
        for (int i = 0; i < m_board.m_width; i++)
        {
            for (int j = 0; j < m_board.m_height; j++)
            {
                // The last column has no right neighbour and the top row no upper one, so only
                // in-board pairs are tried.
                if (i != m_board.m_width - 1)
                {
                    if (IsPossibleMove(i, j, i + 1, j))
                    {
                        if (CreateSpecialMatch(i, j, i + 1, j))
                        {
                            return true;
                        }
                    }
                }
                if (j != m_board.m_height - 1)
                {
                    if (IsPossibleMove(i, j, i, j + 1))
                    {
                        if (CreateSpecialMatch(i, j, i, j + 1))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        // Patterns are tried in array order, and the first playable one returns.
        foreach (MatchableIsland mi in m_matchableIsland)
        {

            for (int i = 0; i < m_board.m_width; i++)
            {
                for (int j = 0; j < m_board.m_height; j++)
                {
                    GameBoardSpace cas = Get(i, j);
                    if (cas != null && cas.GetActivePiece() != null)
                    {
                        bool available = true;
                        foreach (Offset o in mi.m_offsets)
                        {
                            GameBoardSpace gbs = Get(i + o.m_x, j + o.m_y);
                            if (gbs != null)
                            {
                                if (gbs.GetActivePiece() != null)
                                {
                                    if (!(gbs.GetActivePiece().MatchesCurrently(cas.GetActivePiece())))
                                    {
                                        available = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    available = false;
                                    break;
                                }
                            }
                            else
                            {
                                available = false;
                                break;
                            }
                        }

                        if (available)
                        {
                            // Only the first two offsets set the direction; a pattern whose first
                            // two share neither x nor y is never played.
                            if (mi.m_offsets[0].m_x == mi.m_offsets[1].m_x)
                            {
                                if (mi.m_offsets[0].m_x == 0)
                                {
                                    if (IsPossibleMove(i, j, i, j + (int)Mathf.Sign(mi.m_offsets[0].m_y)))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(i, j, i + mi.m_offsets[0].m_x, j))
                                    {
                                        return true;
                                    }
                                }
                            }
                            else if (mi.m_offsets[0].m_y == mi.m_offsets[1].m_y)
                            {
                                // Horizontal case: with y = 0 the anchor steps one column toward
                                // the offsets; otherwise it moves to the offsets' row.
                                if (mi.m_offsets[0].m_y == 0)
                                {
                                    if (IsPossibleMove(i, j, i + (int)Mathf.Sign(mi.m_offsets[0].m_x), j))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (IsPossibleMove(i, j, i, j + mi.m_offsets[0].m_y))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Both spaces must exist and hold swappable pieces; whether the swap makes a match is decided
    /// by the caller.
    /// </summary>
    private bool IsPossibleMove(int x, int y, int xA, int yA)
    {
        GameBoardSpace gbsA = Get(x, y);
        GameBoardSpace gbsB = Get(xA, yA);

        // if null dont work
        if (gbsA == null || gbsB == null || gbsA.GetActivePiece() == null ||
            gbsB.GetActivePiece() == null || gbsA.GetActivePiece().IsSwappable() == false ||
            gbsB.GetActivePiece().IsSwappable() == false)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Same search as EvaluatePossibleMovesInstantExist, but it records every move instead of
    /// returning the first. It yields one frame per column. If the board locks partway it stops and
    /// adds nothing, since results are copied only at the end. Special moves carry no piece type;
    /// pattern moves carry the anchor's type.
    /// </summary>
    public IEnumerator EvaluatePossibleMovesSlow(List<PossibleMove> moveListResult)
    {
        List<PossibleMove> moveList = new List<PossibleMove>(32);
        for (int i = 0; i < m_board.m_width; i++)
        {
            // The check comes before each column's yield, so locking mid-search drops the partial
            // list.
            if (m_interactiveLocks != 0)
            {
                yield break;
            }
            yield return null;

            for (int j = 0; j < m_board.m_height; j++)
            {
                GameBoardSpace cas = Get(i, j);
                if (cas != null && cas.GetActivePiece() != null)
                {
                    // test special matches
                    if (CreateSpecialMatch(i, j, i + 1, j) && IsPossibleMove(i, j, i + 1, j))
                    {
                        // Special pairs are tested only to the right and upward, so each unordered
                        // pair is listed once.
                        moveList.Add(new PossibleMove(i, j, i + 1, j, true,null));
                    }

                    if (CreateSpecialMatch(i, j, i, j + 1) && IsPossibleMove(i, j, i, j + 1))
                    {
                        moveList.Add(new PossibleMove(i, j, i, j + 1, true,null));
                    }

                    // test certain types
                    foreach (MatchableIsland mi in m_matchableIsland)
                    {
                        // if all tiles are available
                        bool available = true;
                        foreach (Offset o in mi.m_offsets)
                        {
                            GameBoardSpace gbs = Get(i + o.m_x, j + o.m_y);
                            if (gbs != null)
                            {
                                if (gbs.GetActivePiece() != null)
                                {
                                    if (!(gbs.GetActivePiece().MatchesCurrently(cas.GetActivePiece())))
                                    {
                                        available = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    available = false;
                                    break;
                                }
                            }
                            else
                            {
                                available = false;
                                break;
                            }
                        }


                        if (available)
                        {
                            // vertical
                            if (mi.m_offsets[0].m_x == mi.m_offsets[1].m_x)
                            {
                                if (mi.m_offsets[0].m_x == 0)
                                {
                                    if (IsPossibleMove(i, j, i, j + (int)Mathf.Sign(mi.m_offsets[0].m_y)))
                                    {
                                        moveList.Add(new PossibleMove(i, j, i, j + (int)Mathf.Sign(mi.m_offsets[0].m_y),false,cas.GetPieceType()));
                                    }
                                }
                                else
                                {

                                    if (IsPossibleMove(i, j, i + mi.m_offsets[0].m_x, j))
                                    {
                                        moveList.Add(new PossibleMove(i, j, i + mi.m_offsets[0].m_x, j,false,cas.GetPieceType()));
                                    }
                                }
                            }
                            // horizontal
                            else if (mi.m_offsets[0].m_y == mi.m_offsets[1].m_y)
                            {
                                if (mi.m_offsets[0].m_y == 0)
                                {
                                    if (IsPossibleMove(i, j, i + (int)Mathf.Sign(mi.m_offsets[0].m_x), j))
                                    {
                                        moveList.Add(new PossibleMove(i, j, i + (int)Mathf.Sign(mi.m_offsets[0].m_x), j, false, cas.GetPieceType()));
                                    }
                                }
                                else
                                {

                                    if (IsPossibleMove(i, j, i, j + mi.m_offsets[0].m_y))
                                    {
                                        moveList.Add(new PossibleMove(i, j, i, j + mi.m_offsets[0].m_y, false, cas.GetPieceType()));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Results are appended, so the caller's list must start empty to hold only this search.
        moveListResult.AddRange(moveList);
    }

    #endregion Utility

    #region Accessors

    public MatchableIsland[] GetMatchableIslands()
    {
        return m_matchableIsland;
    }

    /// <summary>
    /// The grid array itself is returned, so writes through it change the board.
    /// </summary>
    public GameBoardSpace[,] GetSpaces()
    {
        return m_gameBoard;
    }

    public Offset[] GetAvoidOffsets()
    {
        return m_avoidOffsets;
    }

    public PieceCreationAlgorithms GetPieceCreator()
    {
        return m_pieceCreator;
    }

    #endregion

    #region Private

    /// <summary>
    /// Clears each island and decides what it upgrades into. The space kept for the upgrade is the
    /// swapped piece's space if that piece is still there and in the island, preferring B over A;
    /// otherwise the most recently moved piece; otherwise a random space. Each space damages its
    /// neighbours and is cleared as an island clear. Then either the base type's match piece or the
    /// first fitting match consequence is created at the kept space, and the island is scored.
    /// </summary>
    private IEnumerator ClearIslands(List<List<GameBoardSpace>> islands, int xA, int yA, int xB, int yB, int cascades)
    {
        GameBoardSpace swapAGBS = Get(xA, yA);
        GameBoardSpace swapBGBS = Get(xB, yB);

        ActivePiece swapA = swapAGBS != null ? Get(xA, yA).GetActivePiece() : null;
        ActivePiece swapB = swapBGBS != null ? Get(xB, yB).GetActivePiece() : null;

        // loop
        PieceType baseType = null;


        PieceType islandAComboType = null;
        PieceType islandBComboType = null;


        // clone so rules can remove my thingies
        List<List<GameBoardSpace>> safeIslands = new List<List<GameBoardSpace>>(islands.Count);
        // Islands are copied so the caller's list can change during the yields below without
        // affecting this clear.
        foreach (List<GameBoardSpace> island in islands)
        {
            List<GameBoardSpace> list = new List<GameBoardSpace>(island.Count);
            list.AddRange(island);
            safeIslands.Add(list);
        }

        // Calls OnIsland for each pending island. An island that returns true leaves the pending
        // list and costs a frame, and this repeats until a pass finds none returning true, so
        // islands that return false are asked again on every pass.
        List<List<GameBoardSpace>> islandsToProcess = new List<List<GameBoardSpace>>(4);
        islandsToProcess.AddRange(safeIslands);

        while (true)
        {
            List<GameBoardSpace> toRemove = null;


            foreach (List<GameBoardSpace> island in islandsToProcess)
            {
                // The rule sees the first space's type, the island size and the first space.
                bool state = m_ruleSelections.GetCurrentRules().OnIsland(island[0].GetPieceType(), island.Count, island[0]);

                if (state)
                {
                    toRemove = island;
                    break;
                }
            }

            // true if you can continue while i want to explode normally
            if (toRemove == null)
            {
                break;
            }
            else
            {
                islandsToProcess.Remove(toRemove);
                yield return null;
            }
        }

        foreach (List<GameBoardSpace> island in safeIslands)
        {
            GameBoardSpace toUpgrade = null;

            // The longest straight run in the island, used with the island size to pick a match
            // consequence.
            int lineLength = m_searchTools.GetLongestLineLength(island); // improve

            BoardEffects.EffectColor col = island[0].GetPieceType() == null ? BoardEffects.EffectColor.None : island[0].GetPieceType().m_effectColor;


            // if i am in it and it's become vertical, then i am now this piece
            if (swapAGBS != null && swapAGBS.GetActivePiece() == swapA && island.Contains(swapAGBS))
            {
                // baseType carries over between islands; it is replaced here or by the upgrade
                // piece below, otherwise the previous island's type stays.
                baseType = swapA.GetPieceType();
                toUpgrade = swapAGBS;
            }
            // if i am in it and it's become vertical, then i am now this piece
            if (swapBGBS != null && swapBGBS.GetActivePiece() == swapB && island.Contains(swapBGBS))
            {
                baseType = swapB.GetPieceType();
                toUpgrade = swapBGBS;
            }


            // These record the types for the combo tracker whether or not the swapped piece is
            // still there.
            if (swapAGBS != null && island.Contains(swapAGBS) && swapA != null)
            {
                islandAComboType = swapA.GetPieceType();
            }
            if (swapBGBS != null && island.Contains(swapBGBS) && swapB != null)
            {
                islandBComboType = swapB.GetPieceType();
            }

            // if i don't know what island is
            if (toUpgrade == null)
            {
                // -1 lets any piece with a non-negative move time win, and a strict comparison
                // keeps the first in island order on ties.
                long time = -1;
                // pick the most recently moved one
                foreach (GameBoardSpace gbs in island)
                {
                    if (gbs.IsFilled() && gbs.GetActivePiece().GetLastMovedTime() > time)
                    {
                        time = gbs.GetActivePiece().GetLastMovedTime();
                        toUpgrade = gbs;
                    }
                }

                // if something went screwy
                if (toUpgrade == null)
                {
                    // Reached only when no space in the island holds a piece.
                    toUpgrade = island[Random.Range(0, island.Count)];
                }
            }

            // The upgrade space's piece, if any, sets the type used for effects and creation.
            if (toUpgrade != null && toUpgrade.GetActivePiece() != null)
            {
                baseType = toUpgrade.GetActivePiece().GetPieceType();
            }



            // Example: if the base type makes a new piece when matched, each other space in the
            // island shows an effect travelling to the upgrade space.
            bool doUpgradeEffect = baseType.GetPieceCreatedFromMatch() != null;



            // RANDOM SORT TO CHANGE EXPLODE PATTERN
            WingroveRoot.Instance.PostEvent("ISLAND_DESTROY");
            island.Sort(delegate (GameBoardSpace oa, GameBoardSpace ob) { return UnityEngine.Random.Range(-1, 2); });
            foreach (GameBoardSpace gbs in island)
            {
                // has to happen before damage app
                if (gbs.GetActivePiece() != null)
                {
                    gbs.GetActivePiece().SetIsIsland();
                }
                DamageAround(gbs, null, null, gbs.GetActivePiece());
                if (doUpgradeEffect && gbs != toUpgrade)
                {
                    SingletonManager.Get<BoardEffects>().DoEffect(baseType.GetPieceCreatedFX(), gbs.transform, toUpgrade.transform, BoardEffects.EffectColor.None, EffectHelper.GameLayerType.GameLayer, 0.3f);
                }
                yield return StartCoroutine(ClearSpaceRegular(gbs,null,null,true));
                yield return new WaitForSeconds(m_islandDestroyDelay);
            }

            // STEP 2
            // determine what type it should turn into
            // if personal type matters, it has a piececreatedfrommatch AREF

            bool shouldDoCreationMatchConsequences = true;

            // A created match piece replaces normal consequences, though the consequence is still
            // scored.
            if (baseType.GetPieceCreatedFromMatch() != null)
            {
                PieceType actualCreateType = baseType.GetPieceCreatedFromMatch();
                // replace drop
                WingroveRoot.Instance.PostEvent(baseType.GetChangePieceAudioEvent());
                m_pieceCreator.CreatePiece(toUpgrade, actualCreateType, Vector2.zero);
                shouldDoCreationMatchConsequences = false;
            }

            // Consequences are tried in array order and the break takes only the first that fits,
            // so array order sets priority when more than one would match.
            foreach (MatchConsequence matchConsequence in m_matchConsequences)
            {
                if (matchConsequence.Matches(island.Count, lineLength))
                {
                    if (toUpgrade != null)
                    {
                        // xA == xB means the swap was vertical, which can pick a different
                        // modification and effect.
                        if (matchConsequence.GetConsequencePiece() || matchConsequence.GetConsequenceModification(xA == xB))
                        {
                            if (shouldDoCreationMatchConsequences)
                            {
                                // With no consequence piece, the base type is created again and
                                // only the modification is added.
                                PieceType toSpawn = matchConsequence.GetConsequencePiece() == null ? baseType : matchConsequence.GetConsequencePiece();
                                if (!string.IsNullOrEmpty(matchConsequence.GetConsequenceSFX()))
                                {
                                    WingroveRoot.Instance.PostEvent(matchConsequence.GetConsequenceSFX());
                                }
                                m_pieceCreator.CreatePiece(toUpgrade, toSpawn, Vector2.zero);
                                PieceModification spawnMod = matchConsequence.GetConsequenceModification(xA == xB);
                                if (spawnMod != null)
                                {
                                    toUpgrade.GetActivePiece().SetModification(spawnMod);
                                }

                                SingletonManager.Get<BoardEffects>().DoEffect(matchConsequence.GetEffectType(xA == xB), toUpgrade.transform, toUpgrade.GetPieceType().m_effectColor);
                            }
                        }

                        // we want rainbow island clears to go back to the main effect color so that you know it's your color
                        // which means that now rainbow should mean base color
                        m_scoreCalculator.ScorePoints(toUpgrade.gameObject, matchConsequence.GetScoreType(), col);
                    }
                    else
                    {
                        m_scoreCalculator.ScorePoints(null, matchConsequence.GetScoreType(), BoardEffects.EffectColor.None);
                    }
                    // Only the first consequence that fits the count and line length is scored or
                    // spawned.
                    break;
                }
            }
        }

        // Only the player's own round feeds the combo tracker, with B's type passed before A's.
        if (cascades == 0 && m_comboTracker != null)
        {
            m_comboTracker.AddToCombo(islandBComboType, islandAComboType);
        }

        // The board settles before the caller checks for the next round.
        yield return StartCoroutine(WaitForFinished());

        yield return new WaitForSeconds(m_preDropDelay);
    }

    /// <summary>
    /// Removes pieces that have been destroyed by damage, pieces that drop off the bottom of a
    /// low-rise column, and pieces that rise off the top of a top-drop column where nothing falls
    /// into them. Returns true if any were removed.
    /// </summary>
    private bool DoDestroyStep()
    {
        // return true if something changed
        bool changed = false;
        // do a destroy loop
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            // if i got hit hard, clear me out

            if (gbs.IsFilled() && gbs.GetActivePiece().IsDamageDestroyed())
            {
                // The later checks test IsFilled again, so a space emptied here is skipped by
                // them.
                ClearSpaceInstant(gbs);

                changed = true;
            }

            // Dropping off needs the piece's type to allow it, the space to be bottom-most and to
            // drop, and the column's low-rise slot to be set.
            if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().DropsOffBoard() && IsBottomSpace(gbs.GetX(),gbs.GetY()) && gbs.DoesDrop() && m_board.m_lowRiseSlots[gbs.GetX()])
            {
                ClearSpaceInstant(gbs);

                changed = true;
            }

            // Rising off needs a top-most space in a top-drop column that has no fall-from source,
            // so nothing could refill it from above.
            if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().RisesOffBoard() && GetFallFromSpace(gbs.GetX(), gbs.GetY(), true) == null && IsTopSpace(gbs.GetX(), gbs.GetY()) && m_board.m_topDropSlots[gbs.GetX()])
            {
                ClearSpaceInstant(gbs);

                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Each self-destroying piece waits m_instantDestroyWaitTime before it is removed, so several
    /// such pieces are removed one after another.
    /// </summary>
    private IEnumerator TryDoInstantDestroy()
    {
        foreach (GameBoardSpace gbs in m_gameBoard)
        {
            ActivePiece ap = gbs.GetActivePiece();

            if (ap != null)
            {
                PieceType pt = ap.GetPieceType();

                if (pt != null)
                {
                    if (pt.InstantlyDestroysItself() == true)
                    {
                        // The wait is per piece, so three such pieces take three times
                        // m_instantDestroyWaitTime.
                        yield return new WaitForSeconds(m_instantDestroyWaitTime);
                        ClearSpaceInstant(gbs);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A reference holder that lets a coroutine report back, since iterator methods can't take ref
    /// or out parameters.
    /// </summary>
    public class PostDropResult
    {
        public bool didSomethingEver = false;
    }

    /// <summary>
    /// Repeats DropAll, one step per frame, until a step changes nothing, then re-randomises the
    /// spawn offsets. numMatches starts at 3 when a move exists and at 0 otherwise, and rises each
    /// step. Since DropAll favours matchable spawns only below 5, that gives two favoured steps or
    /// five.
    /// </summary>
    public IEnumerator DoPostDrop(PostDropResult pdr)
    {
        // Checked once up front; numMatches is not re-evaluated against the board during the loop.
        int numMatches = EvaluatePossibleMovesInstantExist() ? 3 : 0;

        while (true)
        {
            bool didSomething = false;

            // drop things to spaces that wouldnt normally drop on their own
            didSomething |= DropAll(numMatches);

            pdr.didSomethingEver |= didSomething;
            if (!didSomething)
            {
                break;
            }
            else
            {
                // numMatches goes up by one per productive step.
                numMatches++;
                yield return null;
            }
        }

        // Offsets restart at a random value in 0–1 so each drop sequence staggers spawns
        // differently.
        for (int i = 0; i < m_board.m_width; i++)
        {
            m_stackedColumns[i] = Random.Range(0, 1.0f);
        }

        for (int i = 0; i < m_board.m_height; i++)
        {
            m_leftOffsets[i] = Random.Range(0, 1.0f);
            m_rightOffsets[i] = Random.Range(0, 1.0f);
        }
    }

    /// <summary>
    /// The raw lock count: 0 means interactive, and any positive number means locked.
    /// </summary>
    public int GetBoardInteractivityLevel()
    {
        return m_interactiveLocks;
    }

    /// <summary>
    /// Locks are counted, so nested lockers must each unlock. Example: two locks make a count of 2,
    /// and one unlock leaves it at 1, still locked. Unlocking never takes the count below 0. Every
    /// collider under the grid node is then switched to match.
    /// </summary>
    public void SetInteractive(bool interactive)
    {
        if (interactive)
        {
            m_interactiveLocks--;
            if (m_interactiveLocks <= 0)
            {
                m_interactiveLocks = 0;
            }
        }
        else
        {
            m_interactiveLocks++;
        }

        // only let the board take input while it's unlocked
        foreach (Collider col in m_gridLocationNode.GetComponentsInChildren<Collider>())
        {
            // Colliders follow the count on every call, locking or unlocking.
            col.enabled = IsInteractive();
        }
    }

    /// <summary>
    /// Only a count of exactly 0 takes input.
    /// </summary>
    public bool IsInteractive()
    {
        return m_interactiveLocks == 0;
    }

    #endregion

    #region SerializedFields

    [SerializeField]
    private GameObject m_spacePrefab;

    [SerializeField]
    private GameObject m_borderPrefab;

    /// <summary>
    /// Tile spacing in local units, used for both space and border positions and for the centring
    /// offset.
    /// </summary>
    [SerializeField]
    private int m_tileWidth;

    [SerializeField]
    private int m_tileHeight;

    [SerializeField]
    private ScoringData m_scoringData;

    [SerializeField]
    private Transform m_gridLocationNode;

    [SerializeField]
    private PanicShuffler m_shuffler;

    /// <summary>
    /// Patterns checked by both move searches.
    /// </summary>
    [SerializeField]
    private MatchableIsland[] m_matchableIsland;

    [SerializeField]
    private GameRuleSelection m_ruleSelections;

    [SerializeField]
    private PieceCreationAlgorithms m_pieceCreator;

    [SerializeField]
    private DamagePatterns m_damagePatterns;

    [SerializeField]
    private ComboTracker m_comboTracker;


    [SerializeField]
    private SpecialCombination[] m_combinationData;

    [SerializeField]
    private MatchConsequence[] m_matchConsequences;

    [SerializeField]
    private SearchTools m_searchTools;

    [SerializeField]
    private ScoreCalculator m_scoreCalculator;

    [SerializeField]
    private GameScreen m_gameScreen;

    [SerializeField]
    private Digger m_digger;

    [SerializeField]
    private BoardSpeechTriggers m_boardSpeechTriggers;



    #endregion

    #region Privates

    private BoardTemplate m_board;

    private LevelReference m_currentLevel;

    #endregion

    #region Privates

    /// <summary>
    /// Indexed [x, y] with y = 0 at the bottom; null when no board is set up.
    /// </summary>
    private GameBoardSpace[,] m_gameBoard;
    /// <summary>
    /// Per-column spawn stagger, grown by DropAll and re-randomised by DoPostDrop.
    /// </summary>
    private float[] m_stackedColumns;
    private float[] m_leftOffsets;
    private float[] m_rightOffsets;
    

    [SerializeField]
    private Offset[] m_avoidOffsets;

    /// <summary>
    /// Number of outstanding locks; see SetInteractive.
    /// </summary>
    private int m_interactiveLocks = 0;

    /// <summary>
    /// Set by a failed panic shuffle or a bomb explosion, and acted on in CheckIfRoundLost.
    /// </summary>
    private bool m_triggerLoseAtEnd = false;

    #endregion Privates

    #region Accessibility

    /// <summary>
    /// One entry per space: its distance from a spawn entry (0 at the entry, 999 if unreachable),
    /// whether the current build has computed it, and the spawn direction of entry spaces.
    /// </summary>
    public class AccessibilityIndex
    {
        public GameBoardSpace m_gameBoardSpace;
        /// <summary>
        /// 0 at a spawn entry, one more per fall step away from it, 999 when unreachable.
        /// </summary>
        public int m_accessibility;
        public bool m_processed;
        /// <summary>
        /// 0 top, 1 right, -1 left; read by DropAll to choose which offset staggers a spawn.
        /// </summary>
        public int m_dir;

        public AccessibilityIndex(GameBoardSpace gbs, int ai)
        {
            m_accessibility = ai;
            m_gameBoardSpace = gbs;
            m_processed = true;
        }
    }

    /// <summary>
    /// Allocated once at 8 by 8 and indexed by each space's x and y.
    /// </summary>
    private AccessibilityIndex[,] m_accessibilityIndex = new AccessibilityIndex[8, 8];
    /// <summary>
    /// Sorted by accessibility, highest first, after every build.
    /// </summary>
    private List<AccessibilityIndex> m_accessibilityList = new List<AccessibilityIndex>(64);
    private List<GameObject> m_createdBorders = new List<GameObject>();

    #endregion Accessibility
    
    /// <summary>
    /// A swap from (m_x, m_y) to (m_xA, m_yA). Special moves carry no piece type; pattern moves
    /// carry the anchor's type, which ShowHint compares with the combo step.
    /// </summary>
    public struct PossibleMove
    {
        public int m_x;
        public int m_y;
        public int m_xA;
        public int m_yA;

        public PieceType m_pieceType;
        /// <summary>
        /// True only for moves found through a special combination, never for pattern moves.
        /// </summary>
        public bool m_isSpecial;

        public PossibleMove(int x, int y, int xA, int yA, bool isSpecial, PieceType pieceType)
        {
            m_x = x;
            m_y = y;
            m_xA = xA;
            m_yA = yA;

            m_isSpecial = isSpecial;
            m_pieceType = pieceType;
        }
    }

    [System.Serializable]
    public class Offset
    {
        [SerializeField]
        public int m_x;
        [SerializeField]
        public int m_y;

        public Offset()
        {

        }
        public Offset(int x, int y)
        {
            m_x = x;
            m_y = y;
        }
    }

    private List<List<GameBoardSpace>> m_reusableIslandList = new List<List<GameBoardSpace>>();

    /// <summary>
    /// Offsets are relative to an anchor space. The move searches read the first two offsets to
    /// decide which neighbour the anchor swaps with, so every pattern needs at least two.
    /// </summary>
    [System.Serializable]
    public class MatchableIsland
    {
        [SerializeField]
        public Offset[] m_offsets;
    }


    /// <summary>
    /// Spaces the line search should look at next, shared through EvaluateNext.
    /// </summary>
    private List<GameBoardSpace> m_evaluateNext = new List<GameBoardSpace>();

    private ActivePiece.ColumnClaim[] m_lowestInColumn = null;

    /// <summary>
    /// Reused every frame; Update clears it before pieces claim.
    /// </summary>
    private Dictionary<GameBoardSpace, ActivePiece.GameBoardSpaceClaim> m_cachedClaimDictionary = new Dictionary<GameBoardSpace, ActivePiece.GameBoardSpaceClaim>(32);

    /// <summary>
    /// Two passes each frame, bottom row first. All pieces claim their movement before any piece
    /// resolves, so every piece resolves against the full set of this frame's claims, whatever the
    /// scan order.
    /// </summary>
    public void Update()
    {
        if (m_gameBoard != null)
        {
            // make claims
            m_cachedClaimDictionary.Clear();
            // Claims are made bottom row first, left to right.
            for (int j = 0; j < m_board.m_height; j++)
            {
                for (int i = 0; i < m_board.m_width; i++)
                {
                    if (m_gameBoard[i, j].IsFilled())
                    {
                        m_gameBoard[i, j].GetActivePiece().ClaimMovement(m_cachedClaimDictionary, m_gameBoard[i, j]);
                    }
                }
            }

            // resolve claims
            for (int j = 0; j < m_board.m_height; j++)
            {
                // Resolution runs only after every claim for this frame exists.
                for (int i = 0; i < m_board.m_width; i++)
                {
                    if (m_gameBoard[i, j].IsFilled())
                    {
                        m_gameBoard[i, j].GetActivePiece().MovementUpdate(m_gameBoard[i, j], m_cachedClaimDictionary);
                    }
                }
            }
        }
    }
}
