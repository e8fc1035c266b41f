/*
 * Finds groups of matching pieces on the game board. It has a flood fill that collects connected
 * same-type spaces along chosen axes, a bounding-extent measure of such a group, and a scan that
 * reports straight runs of three or more matching spaces. The scan walks each column and then each
 * row, building runs in pooled lists. It records which run each space landed in, so a row run that
 * crosses an earlier run absorbs it into one group. The pooled lists are created in Awake and
 * reused on every scan. The scan reads CurrentBoard for its size and m_gameBoard for the spaces,
 * so both must be set before it runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SearchTools : MonoBehaviour
{
    public bool m_useNewMatcher = true;

    [SerializeField]
    private GameBoard m_gameBoard;

    /// <summary>
    /// Pool of run lists filled in Awake. The scan builds its current run in the entry at
    /// currentListIndex and moves to the next entry whenever a run is kept. The reported lists are
    /// these pooled objects, so the next scan clears and refills their contents.
    /// </summary>
    private List<List<GameBoardSpace>> m_reusableIslandLists = new List<List<GameBoardSpace>>(64);
    /// <summary>
    /// Maps each space in a kept run to the list now holding it. The row pass uses it to find
    /// column runs, or earlier row runs, that share a space with a new run.
    /// </summary>
    private Dictionary<GameBoardSpace, List<GameBoardSpace>> m_reusableUsedAlready = new Dictionary<GameBoardSpace, List<GameBoardSpace>>( 64 );
    /// <summary>
    /// Scratch list for spaces taken from absorbed runs that are not already in the new run.
    /// </summary>
    private List<GameBoardSpace> m_reusableToMergeIn = new List<GameBoardSpace>(8);
    private Vector2[] m_vertLineDirections = new Vector2[] { Vector2.up, Vector2.down };
    private Vector2[] m_horizLineDirections = new Vector2[] { Vector2.left, Vector2.right };

    #region PublicMethods
    public BoardTemplate CurrentBoard { get; set; }

    /// <summary>
    /// Fills the pool before any scan, since EvaluateLinesFast indexes entry 0 straight away.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 64; ++i)
        {
            m_reusableIslandLists.Add(new List<GameBoardSpace>());
        }
    }

    public bool IslandHasLine(int minLength, List<GameBoardSpace> island)
    {
        int longest = GetLongestLineLength(island);
        return (longest >= minLength);
    }

    /// <summary>
    /// Returns the larger side of the island's bounding box, not a count of contiguous spaces. For
    /// example, spaces (1,2),(2,2),(2,3) span x 1..2 and y 2..3, giving 2. An empty island leaves
    /// the sentinels in place and yields a large negative number, so IslandHasLine is false for any
    /// positive minLength.
    /// </summary>
    public int GetLongestLineLength(List<GameBoardSpace> island)
    {
        int lowestX = int.MaxValue, highestX = -1, lowestY = int.MaxValue, highestY = -1;
        foreach (var space in island)
        {
            lowestX = Mathf.Min(space.GetX(), lowestX);
            lowestY = Mathf.Min(space.GetY(), lowestY);
            highestX = Mathf.Max(space.GetX(), highestX);
            highestY = Mathf.Max(space.GetY(), highestY);
        }
        int longest = Mathf.Max(highestX - lowestX + 1, highestY - lowestY + 1);
        return longest;
    }

    /// <summary>
    /// Clears listIn, then flood-fills from (x,y) using the start space's type. A missing start
    /// space, or one with no piece type, leaves the list empty.
    /// </summary>
    public void GetIslandAt(int x, int y, bool useX, bool useY, ref List<GameBoardSpace> listIn)
    {
        listIn.Clear();

        var gbs = m_gameBoard.Get(x, y);
        if (gbs != null)
        {
            PieceType startType = gbs.GetPieceType();
            if (startType != null)
            {
                AddToListRecursive(listIn, x, y, startType, useX, useY);
            }
        }
    }

    /// <summary>
    /// Depth-first fill: a space joins when its type matches pt, the starting space's type, rather
    /// than its neighbour's. useX lets the fill spread left and right, and useY lets it spread up
    /// and down. A null from Get, a non-matching type or a space already in the list ends that
    /// branch.
    /// </summary>
    public void AddToListRecursive(List<GameBoardSpace> inList, int x, int y, PieceType pt, bool useX, bool useY)
    {
        var gbs = m_gameBoard.Get(x, y);
        if (gbs != null)
        {
            PieceType newPt = gbs.GetPieceType();
            if(newPt != null && gbs.GetActivePiece().GetBehaviourModification() != null && gbs.GetActivePiece().GetBehaviourModification().PreventMatch())
            {
                // only the Rampage piece has a modification that has PreventMatch()
                // and it always has its PieceType kept at move Rampage.
                // don't try to evaluate this space based on that.
                return;
            }
            else if (newPt != null && newPt.Matches(pt) && !inList.Contains(gbs))
            {
                // Adding before recursing is what stops neighbours from walking back into this
                // space forever.
                inList.Add(gbs);

                if(useX)
                {
                    AddToListRecursive(inList, x + 1, y, pt, useX, useY);
                    AddToListRecursive(inList, x - 1, y, pt, useX, useY);
                }
                if(useY)
                {
                    AddToListRecursive(inList, x, y + 1, pt, useX, useY);
                    AddToListRecursive(inList, x, y - 1, pt, useX, useY);
                }
            }
        }
    }

    private enum eLine
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Builds one straight line through (currentX,currentY), with the start space always first. It
    /// then steps each way along the chosen direction pair while each next space matches the one
    /// before it, so the match chains from neighbour to neighbour.
    /// </summary>
    private List<GameBoardSpace> CheckMatches(int currentX, int currentY, eLine line)
    {
        Vector2[] possibleDirections = m_vertLineDirections;
        switch (line)
        {
            case eLine.Vertical: possibleDirections = m_vertLineDirections; break;
            case eLine.Horizontal: possibleDirections = m_horizLineDirections; break;
        }

        int startNewY = currentY;
        int startNewX = currentX;
        List<GameBoardSpace> inList = new List<GameBoardSpace>();
        var gbsBase = m_gameBoard.Get(currentX, currentY);
        inList.Add(gbsBase);
        foreach (var dir in possibleDirections)
        {
            var checkX = currentX;
            var checkY = currentY;
            while (true)
            {
                // The direction vectors hold whole numbers, so the cast yields exact steps of one.
                int newX = (int)(checkX + dir.x);
                int newY = (int)(checkY + dir.y);
                var gbs = m_gameBoard.Get(newX, newY);
                if (gbs != null && gbs.GetPieceType() != null)
                {
                    bool matches = m_gameBoard.Get(checkX, checkY).GetPieceType().Matches(gbs.GetPieceType());
                    // When the start space's piece has a modification that prevents matching, no
                    // step matches, so the result holds only the start space.
                    if(gbsBase.GetActivePiece().GetBehaviourModificationOriginal() != null)
                    {
                        // only the Rampage piece has a modification that has PreventMatch()
                        // and it always has its PieceType kept at move Rampage.
                        if(gbsBase.GetActivePiece().GetBehaviourModification().PreventMatch())
                        {
                            // don't try to evaluate this space based on that.
                            matches = false;
                        }
                    }

                    if (matches)
                    {
                        inList.Add(gbs);
                        checkX = newX;
                        checkY = newY;
                        continue;
                    }
                }
                break;
            }
            checkX = startNewX;
            checkY = startNewY;
        }
        return inList;
    }

    /// <summary>
    /// Delegates to EvaluateLinesFast.
    /// </summary>
    public void EvaluateLinesTest(ref List<List<GameBoardSpace>> outputList, List<GameBoardSpace> spaces)
    {
        EvaluateLinesFast(ref outputList);
    }

    /// <summary>
    /// Scans columns first and keeps each run of three or more as it is. It then scans rows, where
    /// a kept run absorbs any earlier kept run that shares a space. For example, a column run
    /// (2,0),(2,1),(2,2) and a row run (0,1),(1,1),(2,1) share (2,1). The row run takes in (2,0)
    /// and (2,2) and is reported as one group of five in place of the column run.
    /// </summary>
    public void EvaluateLinesFast(ref List<List<GameBoardSpace>> outputList)
    {
        outputList.Clear();

        var bt = CurrentBoard;
        int currentListIndex = 0;
        m_reusableIslandLists[0].Clear();
        m_reusableUsedAlready.Clear();
        m_reusableToMergeIn.Clear();

        // EVAL VERTICAL TO HORIZONTAL ----
        for (int x = 0; x < bt.m_width; ++x)
        {
            GameBoardSpace start = null;
            // start is the previous space of the current run, and the run continues only while
            // each space matches start's type. For a column A,A,A,B, the first A opens the run and
            // the next two extend it. B then flushes the three A's to the output and opens a new
            // run.
            for (int tracker = 0; tracker < bt.m_height; ++tracker)
            {
                bool addToList = false;
                bool allowReset = true;
                // Expects Get to return a space for every cell inside CurrentBoard's width and
                // height, since the result is used without a null check.
                GameBoardSpace gbst = m_gameBoard.Get(x, tracker);
                var pt = gbst.GetPieceType();
                if (start != null &&
                    start.GetPieceType() != null &&
                    pt != null &&
                    pt.Matches(start.GetPieceType()))
                {
                    addToList = true;
                }

                // check modifications
                if (pt != null && gbst.GetActivePiece().GetBehaviourModificationOriginal() != null 
                    && gbst.GetActivePiece().GetBehaviourModification().PreventMatch())
                {
                    // only the Rampage piece has a modification that has PreventMatch()
                    // and it always has its PieceType kept at move Rampage.
                    // don't try to evaluate this space based on that.
                    addToList = false;
                    // A blocking space breaks the run and is not put into any run. start stays
                    // null, so the space after it cannot match it.
                    allowReset = false;
                }

                if(addToList == false)
				{
                    // A run of three or more is kept, each of its spaces is mapped to it, and the
                    // next pooled list becomes current; shorter runs are discarded. A space with
                    // no piece type still opens a one-space run, but nothing can match it, so that
                    // run is dropped at the next space.
                    if(m_reusableIslandLists[currentListIndex].Count >= 3)
                    {
                        outputList.Add(m_reusableIslandLists[currentListIndex]);
                        foreach (var b in m_reusableIslandLists[currentListIndex])
                        {
                            m_reusableUsedAlready[b] = m_reusableIslandLists[currentListIndex];
                        }
                        currentListIndex++;
                        m_reusableIslandLists[currentListIndex].Clear();
                    }
                    else
					{
                        m_reusableIslandLists[currentListIndex].Clear();
                    }
                    start = null;
                }

                // Reached both when extending a run and when opening one, so the current space is
                // added unless it blocks.
                if(allowReset)
				{
                    start = gbst;
                    m_reusableIslandLists[currentListIndex].Add(start);
                }
                else
				{
                    start = null;
                }
            }

            // Flushes the run still open at the column's end, since no non-matching space follows
            // it to trigger the flush.
            if(m_reusableIslandLists[currentListIndex].Count >= 3)
            {
                outputList.Add(m_reusableIslandLists[currentListIndex]);
                foreach (var b in m_reusableIslandLists[currentListIndex])
                {
                    m_reusableUsedAlready[b] = m_reusableIslandLists[currentListIndex];
                }
                currentListIndex++;
                m_reusableIslandLists[currentListIndex].Clear();
            }
            else
            {
                m_reusableIslandLists[currentListIndex].Clear();
            }
        }

        // EVAL HORIZONTAL TO VERTICAL ----
        for (int y = 0; y < bt.m_height; ++y)
        {
            GameBoardSpace start = null;
            for (int tracker = 0; tracker < bt.m_width; ++tracker)
            {
                bool addToList = false;
                bool allowReset = true;
                GameBoardSpace gbst = m_gameBoard.Get(tracker, y);
                var pt = gbst.GetPieceType();
                if (start != null &&
                    start.GetPieceType() != null &&
                    pt != null &&
                    pt.Matches(start.GetPieceType()))
                {
                    addToList = true;
                }

                // check modifications
                if (pt != null && gbst.GetActivePiece().GetBehaviourModificationOriginal() != null
                    && gbst.GetActivePiece().GetBehaviourModificationOriginal().PreventMatch())
                {
                    // only the Rampage piece has a modification that has PreventMatch()
                    // and it always has its PieceType kept at move Rampage.
                    // don't try to evaluate this space based on that.
                    addToList = false;
                    allowReset = false;
                }

                if (addToList == false)
                {
                    if(m_reusableIslandLists[currentListIndex].Count >= 3)
                    {
                        // For each space of the new row run that already sits in a kept run, that
                        // run is dropped from the output. Its spaces not already in the new run
                        // are collected, and its whole mapping is removed so its other spaces
                        // don't trigger a second merge.
                        m_reusableToMergeIn.Clear();
                        foreach (var b in m_reusableIslandLists[currentListIndex])
                        {
                            List<GameBoardSpace> matched = null;
                            m_reusableUsedAlready.TryGetValue(b, out matched);
                            if (matched != null)
                            {
                                outputList.Remove(matched);
                                m_reusableToMergeIn.AddRange(matched.FindAll(s => !m_reusableIslandLists[currentListIndex].Contains(s)));
                                foreach (var c in matched)
                                {
                                    m_reusableUsedAlready.Remove(c);
                                }
                            }
                        }
                        // After merging, the new run holds every absorbed space and each of them
                        // is mapped to it. A later row run crossing any of them therefore absorbs
                        // the whole group.
                        m_reusableIslandLists[currentListIndex].AddRange(m_reusableToMergeIn);
                        foreach (var b in m_reusableIslandLists[currentListIndex])
                        {
                            m_reusableUsedAlready[b] = m_reusableIslandLists[currentListIndex];
                        }
                        outputList.Add(m_reusableIslandLists[currentListIndex]);
                        currentListIndex++;
                        m_reusableIslandLists[currentListIndex].Clear();
                    }
                    else
                    {
                        m_reusableIslandLists[currentListIndex].Clear();
                    }
                    start = null;
                }

                if (allowReset)
                {
                    start = gbst;
                    m_reusableIslandLists[currentListIndex].Add(start);
                }
                else
                {
                    start = null;
                }
            }

            // Same flush-and-merge as above, for the run still open at the row's end.
            if(m_reusableIslandLists[currentListIndex].Count >= 3)
            {
                // remove & merge lines!
                m_reusableToMergeIn.Clear();
                foreach (var b in m_reusableIslandLists[currentListIndex])
                {
                    List<GameBoardSpace> matched = null;
                    m_reusableUsedAlready.TryGetValue(b, out matched);
                    if (matched != null)
                    {
                        outputList.Remove(matched);
                        m_reusableToMergeIn.AddRange(matched.FindAll(s => !m_reusableIslandLists[currentListIndex].Contains(s)));
                        foreach (var c in matched)
                        {
                            m_reusableUsedAlready.Remove(c);
                        }
                    }
                }
                m_reusableIslandLists[currentListIndex].AddRange(m_reusableToMergeIn);
                foreach (var b in m_reusableIslandLists[currentListIndex])
                {
                    m_reusableUsedAlready[b] = m_reusableIslandLists[currentListIndex];
                }
                outputList.Add(m_reusableIslandLists[currentListIndex]);
                currentListIndex++;
                m_reusableIslandLists[currentListIndex].Clear();
            }
            else
            {
                m_reusableIslandLists[currentListIndex].Clear();
            }
        }
    }
    #endregion
}
