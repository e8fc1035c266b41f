/*
 * Spawns pieces into board spaces from a pooled tile prefab and chooses each piece's type by one
 * of several strategies. CreatePiece alone builds and places a piece; the other public creators
 * only decide a type or a target space and then call it, falling back on one another when a choice
 * finds nothing. Type choices read the level's drop list and biases from session data and piece
 * counts from BoardStats. Start waits for the pool manager, registers the prefabs, and
 * re-registers them whenever the pools are cleared. The reusable collections are shared fields
 * cleared at the start of each use, so creation calls must not overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Utilities.SingletonPattern;

public class PieceCreationAlgorithms : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_board;
    [SerializeField]
    private GameObject m_tilePrefab;
    [SerializeField]
    private Transform m_pieceLocationNode;
    [SerializeField]
    private SearchTools m_searchTools;
    [SerializeField]
    private Vector3 m_temporaryPieceScale;

    /// <summary>
    /// Set through SetGridSpacing and passed to every new piece in SetUp, so it must be set before
    /// pieces are created.
    /// </summary>
    private float m_gridSpacing;

    /// <summary>
    /// Collects distinct nearby types so each type is equally likely whatever the number of
    /// neighbours holding it.
    /// </summary>
    private HashSet<PieceType> m_reusableNearbyTypes = new HashSet<PieceType>();
    private List<GameBoardSpace> m_reusableIslandH = new List<GameBoardSpace>(8);
    private List<GameBoardSpace> m_reusableIslandV = new List<GameBoardSpace>(8);
    private List<BoardTemplate.DropBiasSetupInGame> m_reusablePossiblePieces = new List<BoardTemplate.DropBiasSetupInGame>(32);

    /// <summary>
    /// The four orthogonal neighbours used to look for lines a new piece could extend.
    /// </summary>
    private GameBoard.Offset[] s_adjacents = new GameBoard.Offset[]
    {
        new GameBoard.Offset(-1,0),
        new GameBoard.Offset(1,0),
        new GameBoard.Offset(0,-1),
        new GameBoard.Offset(0,1)
    };
    private List<BoardTemplate.DropBiasSetupInGame> m_reusableToRemove = new List<BoardTemplate.DropBiasSetupInGame>(16);
    /// <summary>
    /// Per-type piece count plus jitter, rebuilt on each balanced choice.
    /// </summary>
    private Dictionary<PieceType, int> m_reusablePieceTypeCount = new Dictionary<PieceType, int>();
    private IEnumerator Start()
    {
        // Polls once per frame until the pool manager exists, since registering prefabs needs it.
        while (!SingletonManager.IsReady<PoolManager>())
        {
            yield return null;
        }

        // Subscribes first, then pools once now, so the prefabs are pooled initially and again
        // after every clear.
        SingletonManager.Get<PoolManager>().PoolsWereCleared += RepoolObjects;
        RepoolObjects();
    }
    private void OnDestroy()
    {
        // Unsubscribes only while the pool manager still exists, so destroying this object does
        // not fail when the manager is gone.
        if (SingletonManager.Get<PoolManager>() != null)
        {
            SingletonManager.Get<PoolManager>().PoolsWereCleared -= RepoolObjects;
        }
    }
    private void RepoolObjects()
    {
        // Prewarms 128 tiles, plus 24 instances of each bound prefab that resolves to a non-null
        // object.
        SingletonManager.Get<PoolManager>().PoolPrefab(m_tilePrefab, 128);
        foreach (AssetSelectionTable.PrefabBinding bind in SingletonManager.Get<GameFlowManager>().GetAssetTable().m_prefabBindings)
        {
            GameObject obj = bind.m_prefabREF.Get();
            if (obj != null)
            {
                SingletonManager.Get<PoolManager>().PoolPrefab(obj, 24);
            }
        }
    }
    public void SetGridSpacing(float spacing)
    {
        m_gridSpacing = spacing;
    }
    public Transform GetPieceNode()
    {
        return m_pieceLocationNode;
    }

    /// <summary>
    /// A type is creatable only if it is in the current level's regular drop list.
    /// </summary>
    private bool CanCreatePieceType(PieceType pt)
    {
        return SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetIsPieceInRegularDropListForLevel(pt);
    }

    public void CreateSimilarPiece(GameBoardSpace gbs, Vector2 offset, bool useModifyChance)
    {
        m_reusableNearbyTypes.Clear();
        PieceType selected = null;
        int gbsX = gbs.GetX();
        int gbsY = gbs.GetY();
        // Scans the 3x3 block centred on the space, itself included; for a space at (4,4) that is
        // x and y from 3 to 5. Off-board positions come back null and are skipped.
        for (int x=-1; x<=1; x++)
        {
            for (int y=-1; y<=1; ++y)
            {
                GameBoardSpace check = m_board.Get(gbsX + x, gbsY + y);
                if (check != null)
                {
                    PieceType pieceType = check.GetPieceType();
                    if (pieceType != null && CanCreatePieceType(pieceType))
                    {
                        m_reusableNearbyTypes.Add(pieceType);
                    }
                }
            }
        }

        if (m_reusableNearbyTypes.Count > 0)
        {
            selected = m_reusableNearbyTypes.ToList()[Random.Range(0, m_reusableNearbyTypes.Count)];
        }

        // Falls back to a biased random type when no neighbour holds a creatable type.
        if (selected == null)
        {
            CreateRandomPiece(gbs, offset, useModifyChance);
        }
        else
        {
            CreatePiece(gbs, selected, offset, useModifyChance);
        }
    }

    public void CreatePiece(GameBoardSpace gbs, PieceType pt, Vector2 offset, bool useModifyChance = false, bool isFixedStartingPosition = false)
    {
        // Counted in BoardStats before building, which feeds the least-represented choice in
        // CreateBalancedPiece.
        Utilities.SingletonPattern.SingletonManager.Get<BoardStats>().Add(pt);

        GameObject inst = SingletonManager.Get<PoolManager>().GetFromPool(m_tilePrefab);
        inst.transform.parent = m_pieceLocationNode;
        inst.transform.localScale = m_temporaryPieceScale;
        inst.transform.position = gbs.transform.position;
        // The offset is in tile heights on both axes; for example (0,2) starts the piece two tiles
        // up from its space in the parent's local space.
        inst.transform.localPosition += new Vector3(m_board.GetTileHeight() * offset.x, m_board.GetTileHeight() * offset.y, 0);
        bool playStarFX = !isFixedStartingPosition;
        ActivePiece ap = inst.GetComponent<ActivePiece>();
        ap.SetUp(pt, m_gridSpacing, playStarFX);
        // The last argument is true only when the piece starts away from its space, that is when
        // the offset is non-zero.
        ap.SetTargetSpace(gbs, false, offset.magnitude > 0);

        //forced special type
        if (pt.GetForcedSpecialType() != null)
        {
            ap.SetModification(pt.GetForcedSpecialType());
        }

        // behaviour modification generation.
        if (pt.GetForcedModifyType() != null)
        {
            ap.SetBehaviourModification(pt.GetForcedModifyType(),null);
        }
        else if(useModifyChance && pt.GetPieceCreatedFromMatch() == null)
			{
			BoardTemplate.ModifyBiasSetup msetup = BiasedRandom.GetRandomBiased(m_board.CurrentBoard.m_modifyPieces) as BoardTemplate.ModifyBiasSetup;
			
			// The biased pick may not be a ModifyBiasSetup, in which case no modification is
			// added.
			if (msetup != null)
			{
				ap.SetBehaviourModification(msetup.m_pieceTypeREF, msetup.m_range);
			}
		}


        // Assigned to the space only after setup and modifications, so the space receives a
        // complete piece.
        gbs.SetActivePiece(ap);

        if (m_board.IsIn3dMode())
        {
            ap.Go3D(true);
        }
    }
    public void CreateRandomPiece(GameBoardSpace gbs, Vector2 offset, bool useModifyChance)
    {
        // Picks from the level's pieces using their current updated bias weights.
        BoardTemplate.DropBiasSetupInGame bias = BiasedRandom.GetRandomBiased(Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetPiecesWithUpdatedBias()) as BoardTemplate.DropBiasSetupInGame;

        PieceType pt = bias.m_pieceType;
        CreatePiece(gbs, pt, offset, useModifyChance);
    }

    /// <summary>
    /// Picks a type that will not complete a line of three. For each orthogonal neighbour it finds
    /// the horizontal and vertical island there; an island of two or more means one more piece of
    /// that type would make a match, so that type is removed. For example, two reds in a horizontal
    /// run to the left remove red. If every type is removed, it falls back to an unrestricted
    /// random piece.
    /// </summary>
    public void CreatePieceWithoutMakingMatch(GameBoardSpace gbs, Vector2 offset, bool useModifyChance)
    {

        m_reusablePossiblePieces.Clear();
        m_reusablePossiblePieces.AddRange(Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetPiecesWithUpdatedBias());

        int x = gbs.GetX();
        int y = gbs.GetY();
        foreach (GameBoard.Offset o in s_adjacents)
        {//do horiz match check for island one
            m_searchTools.GetIslandAt(x + o.m_x, y + o.m_y, true, false, ref m_reusableIslandH);
            if (m_reusableIslandH.Count >= 2)
            {
                PieceType type = m_reusableIslandH[0].GetPieceType();
                m_reusableToRemove.Clear();
                foreach (BoardTemplate.DropBiasSetupInGame b in m_reusablePossiblePieces)
                {
                    if (b.m_pieceType == type)
                    {
                        m_reusableToRemove.Add(b);
                    }
                }
                // Removal happens in a second loop because the list cannot be changed while it is
                // being enumerated.
                foreach (BoardTemplate.DropBiasSetupInGame b in m_reusableToRemove)
                {
                    m_reusablePossiblePieces.Remove(b);
                }
            }
            m_searchTools.GetIslandAt(x + o.m_x, y + o.m_y, false, true, ref m_reusableIslandV);
            if (m_reusableIslandV.Count >= 2)
            {
                PieceType type = m_reusableIslandV[0].GetPieceType();
                m_reusableToRemove.Clear();
                foreach (BoardTemplate.DropBiasSetupInGame b in m_reusablePossiblePieces)
                {
                    if (b.m_pieceType == type)
                    {
                        m_reusableToRemove.Add(b);
                    }
                }
                foreach (BoardTemplate.DropBiasSetupInGame b in m_reusableToRemove)
                {
                    m_reusablePossiblePieces.Remove(b);
                }
            }
        }

        if (m_reusablePossiblePieces.Count > 0)
        {
            BoardTemplate.DropBiasSetupInGame bias = BiasedRandom.GetRandomBiased(m_reusablePossiblePieces);
            CreatePiece(gbs, bias.m_pieceType, offset, useModifyChance);
        }
        else
        {
            CreateRandomPiece(gbs, offset, useModifyChance);
        }
    }


    public void CreateBalancedPiece(GameBoardSpace gbs, Vector2 offset, bool useModifyChance)
    {

        // Range(0, 10) gives 0 to 9: 0-3 (40%) copy a neighbour, 4-5 (20%) take the
        // least-represented type, 6-9 (40%) avoid making a match.
        int selection = UnityEngine.Random.Range(0, 10);

        if (selection < 4)
        {
            CreateSimilarPiece(gbs, offset, useModifyChance);
        }
        else if (selection < 6)
        {
            m_reusablePieceTypeCount.Clear();
            foreach (BoardTemplate.DropBiasSetupInGame setup in SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetPiecesWithUpdatedBias())
            {
                PieceType type = setup.m_pieceType;
                // Adds jitter of 0 to 15 to each count, so the rarest type usually but not always
                // wins; counts of 5 and 9 can swap order.
                m_reusablePieceTypeCount[type] = SingletonManager.Get<BoardStats>().GetNumOfType(type) + Random.Range(0, 16);
            }

            // Starts from the first drop entry and replaces it with whichever type has the lowest
            // jittered count.
            PieceType selectedType = SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetPiecesWithUpdatedBias()[0].m_pieceType;
            int lowestNum = int.MaxValue;
            foreach (KeyValuePair<PieceType, int> keyVal in m_reusablePieceTypeCount)
            {
                if (keyVal.Value < lowestNum)
                {
                    lowestNum = keyVal.Value;
                    selectedType = keyVal.Key;
                }
            }

            CreatePiece(gbs, selectedType, offset, useModifyChance);
        }
        else
        {
            CreatePieceWithoutMakingMatch(gbs, offset, useModifyChance);
        }
    }

    /// <summary>
    /// Places a piece rising from below in one of the template's low-rise columns, returning false
    /// when no column has a usable space.
    /// </summary>
    public bool CreateRisingPiece(PieceType pt, BehaviourModification bh, PieceModification pm, BoardTemplate.Range range, BoardTemplate bTemp)
    {

        List<GameBoardSpace> possibleSpaces = new List<GameBoardSpace>();
        GameBoardSpace[,] spaces = m_board.GetSpaces();

        foreach (GameBoardSpace space in spaces)
        {
            if (bTemp.m_lowRiseSlots[space.GetX()])// the low rise column space can be empty
            {
                // A candidate must be its own landing spot and fillable, and either empty or
                // holding a matchable piece.
                if (m_board.GetLandingSpot(space, true) == space && space.IsFillableSpaceIfEmpty())
                {
                    if (!space.IsFilled())//an empty low rise space can be selected
                    {
                        possibleSpaces.Add(space);
                    }
                    else//if there is a piece, check if it is matchable
                    {
                        if (space.GetPieceType().Matchable())
                        {
                            possibleSpaces.Add(space);
                        }
                    }
                    
                }
            }
        }

        List<GameBoardSpace> topSpaces = new List<GameBoardSpace>();
        // Keeps one space per column, the candidate with the smallest Y; candidates at Y 3 and 5
        // in one column leave only Y 3.
        foreach (GameBoardSpace gbs in possibleSpaces)
        {
            bool isTop = true;
            GameBoardSpace toRemove = null;
            foreach (GameBoardSpace testAgainst in topSpaces)
            {
                if (testAgainst.GetX() == gbs.GetX())
                {//column is the same
                    if (testAgainst.GetY() < gbs.GetY())
                    {//existing topmost of column is above new member so gbs is not correct.
                        isTop = false;
                    }
                    else
                    {//new member is above the existing topmost
                        toRemove = testAgainst;
                    }
                }
            }

            if (isTop)
            {//new member is above found one or new one, remove if exists, and add new one.
                if (toRemove != null)
                {
                    topSpaces.Remove(toRemove);
                }
                topSpaces.Add(gbs);
            }
        }


        GameBoardSpace selected = null;
        if (topSpaces.Count != 0)
        {
            selected = topSpaces[Random.Range(0, topSpaces.Count)];
        }

        if (selected != null)
        {
            // Any existing piece is removed at once; the new piece starts one tile-height lower on
            // the y axis and moves into the space.
            m_board.ClearSpaceInstant(selected);
            CreatePiece(selected, pt, new Vector2(0, -1), false);
            if (bh != null)
            {
                selected.GetActivePiece().SetBehaviourModification(bh, range);
            }
            if (pm != null)
            {
                selected.GetActivePiece().SetModification(pm);
            }
            return true;
        }

        return false;
    }

    

    //compares pieces around the active spot, and if it finds a completion, sets it's type to that.
    public bool CreateMatchablePiece(GameBoardSpace gbs, Vector2 offset, bool useModifyChance)
    {

        bool created = false;
        //get the center of matchup

        //populate the shape with the matches around them, ensure that shape has one type or empty
        //if the find check for the empty spots is the same type then return true, else try a different area of the shape

        //if no center pieces can make a match then make next piece without a match, however if there is a match there then create it.

        GameBoardSpace check = gbs;
        int x = check.GetX();
        int y = check.GetY();
        List<PieceType> possibles = new List<PieceType>();
        // An island shape counts only if every offset from this space lands on the board on a
        // piece of creatable type, and all those pieces match the first one found.
        foreach (GameBoard.MatchableIsland island in m_board.GetMatchableIslands())
        {
            bool isValidMatch = true;
            PieceType matchType = null;
            foreach (GameBoard.Offset off in island.m_offsets)
            {
                GameBoardSpace testSpace = m_board.Get(x + off.m_x, y + off.m_y);
                if (testSpace != null)
                {
                    if (testSpace.GetActivePiece() != null && CanCreatePieceType(testSpace.GetActivePiece().GetPieceType()))
                    {
                        if (matchType == null)
                        {
                            matchType = testSpace.GetActivePiece().GetPieceType();
                        }
                        else
                        {
                            if (!testSpace.GetActivePiece().GetPieceType().Matches(matchType))
                            {
                                isValidMatch = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isValidMatch = false;
                        break;
                    }
                }
                else
                {
                    isValidMatch = false;
                    break;
                }
            }
            if (isValidMatch)
            {
                //check offsets
                bool isValidChosen = true;
                // The shape is rejected if any avoid-offset space already holds exactly the match
                // type.
                foreach (GameBoard.Offset off in m_board.GetAvoidOffsets())
                {
                    GameBoardSpace testSpace = m_board.Get(x + off.m_x, y + off.m_y);
                    if (testSpace != null && testSpace.GetActivePiece() != null && testSpace.GetActivePiece().GetPieceType() == matchType)
                    {
                        isValidChosen = false;
                        break;
                    }
                }
                if (isValidChosen)
                {
                    created = true;
                    possibles.Add(matchType);
                    // Stops at the first valid shape, so possibles holds at most one type and the
                    // random pick returns it.
                    break;
                }
            }
        }

        if (possibles.Count == 0)
        {
            // Without a completable shape the choice falls to the balanced strategy, and the
            // method returns false.
            CreateBalancedPiece(gbs, offset, useModifyChance);
        }
        else
        {
            CreatePiece(gbs, possibles[Random.Range(0, possibles.Count)], offset, useModifyChance);
        }

        return created;
    }
}
