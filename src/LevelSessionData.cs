using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.SingletonPattern;

/// <summary>
/// Holds data accumulated during level.
/// Level score, Number of Specials Achieved, Number of Bombs Diffused, etc
/// </summary>
public class LevelSessionData
{
    private BoardTemplate m_currentBoardTemplate = null;

    private MoveSessionData m_currentMoveData = new MoveSessionData();

    private SmartCounter m_score = new SmartCounter();

    private bool m_noValidMovesAvailable = false;

    private bool m_bombExplodedDuringRound = false;

    private bool m_didPlayerWinRound = false;

    private bool m_hintsUsedDuringLevel = false;

    private int m_triedMoves = 0;

    private int m_actualTriedMoves = 0;

    private int m_extremeFeverMoves = 0;

    private int m_clearModeSpacesCleared = 0;

    private int m_clearModeSpacesToClear = 0;

    private int m_numberOfInvalidMovesTried = 0;

    private int m_commonMagic = 0;

    private int m_movesRemainingBeforeLastHurrah = 0;

    private float m_totalCurrencyEarnedByMatching = 0;

    private int m_numberOfMovesPlayed = 0;

    private int m_numberOfContinuesUsed = 0;

    private int m_numberOfTimesInvitedFriendsForFreeContinue = 0;

    private List<SpecialCombination> m_specialMatchesAchieved = new List<SpecialCombination>();

    private Dictionary<PieceType, int> m_piecesCreatedByPieceType = new Dictionary<PieceType, int>();

    private Dictionary<PieceType, int> m_currentNumberOfPiecesOnBoardByPieceTypeName = new Dictionary<PieceType, int>();
    private Dictionary<PieceType, int> m_highestNumberOfPiecesOnBoardByPieceTypeName = new Dictionary<PieceType, int>();

    private Dictionary<PieceType, int> m_piecesClearedByPieceTypeName = new Dictionary<PieceType, int>();
    private Dictionary<PieceModification.ModificationType, int> m_piecesClearedByModification = new Dictionary<PieceModification.ModificationType, int>();

    private Dictionary<PieceType, int> m_combosAchievedByPieceTypeName = new Dictionary<PieceType, int>();

    private Dictionary<int, int> m_bombsDefusedByTimeOnCountdown = new Dictionary<int, int>();

    private Dictionary<string, int> m_harvestLeft = null;

    private Dictionary<string, int> m_winterComboRewards = new Dictionary<string, int>();

    private int m_trickCombos = 0;

    private int m_treatCombos = 0;

    private BoardTemplate.DropBiasSetupInGame[] m_dropPiecesWithUpdatedBias;

    private Dictionary<PieceType, int> m_numberOfPreGameBoostsUsedByPieceType = new Dictionary<PieceType, int>();

    private float m_standardPieceBiasIfNoBoostsUsed;

    private HashSet<PieceType> m_pieceTypes = new HashSet<PieceType>();

    public LevelSessionData()
    {
        SingletonManager.Get<GameFlowManager>().OnRoundWinConditionsMet += HandleRoundWinConditionsMet;
    }

    private void HandleRoundWinConditionsMet()
    {
        m_numberOfMovesPlayed = m_triedMoves;
        m_didPlayerWinRound = true;
    }

    /// <summary>
    /// Prepairs new data ready for a new level (clearing old data etc).
    /// </summary>
    /// <param name="boardTemplate">Board template.</param>
	public void StartNewLevel(BoardTemplate boardTemplate)
    {
        ClearLevelData();
        ClearCurrentMoveData();
        m_currentBoardTemplate = boardTemplate;
        UpdatePieceBiases(boardTemplate);
    }

    public void UpdatePieceBiases(BoardTemplate boardTemplate)
    {
        m_numberOfPreGameBoostsUsedByPieceType.Clear();
        int pieceTypeCount = m_currentBoardTemplate.m_dropPieces.Length;
        m_standardPieceBiasIfNoBoostsUsed = (100 / pieceTypeCount);
        m_dropPiecesWithUpdatedBias = new BoardTemplate.DropBiasSetupInGame[pieceTypeCount];
        m_pieceTypes.Clear();

        for (int i = 0; i < pieceTypeCount; i++)
        {
            BoardTemplate.DropBiasSetup dropBiasSetup = m_currentBoardTemplate.m_dropPieces[i];
            BoardTemplate.DropBiasSetupInGame dropBiasSetupInGame = new BoardTemplate.DropBiasSetupInGame();
            dropBiasSetupInGame.m_pieceType = (dropBiasSetup.GetObject() as PieceTypeReference).Get();
            dropBiasSetupInGame.m_chanceBias = dropBiasSetup.GetBiasAmount();
            m_dropPiecesWithUpdatedBias[i] = dropBiasSetupInGame;
            m_pieceTypes.Add(dropBiasSetupInGame.m_pieceType);
        }
    }

    /// <summary>
    /// Resets all level data to prepare session data for a new game when level ends. So the data from the level played is not overwritten.
    /// </summary>
    public void ResetDataOnLevelEnd()
    {
        ClearLevelData();
        ClearCurrentMoveData();
    }

    /// <summary>
    /// Clears all data enabling the work to be done on a new level.
    /// </summary>
    private void ClearLevelData()
    {
        m_currentBoardTemplate = null;
        m_piecesCreatedByPieceType.Clear();
        m_piecesClearedByPieceTypeName.Clear();
        m_piecesClearedByModification.Clear();
        m_specialMatchesAchieved.Clear();
        m_combosAchievedByPieceTypeName.Clear();
        m_bombsDefusedByTimeOnCountdown.Clear();
        
        m_currentNumberOfPiecesOnBoardByPieceTypeName.Clear();
        m_highestNumberOfPiecesOnBoardByPieceTypeName.Clear();

        m_noValidMovesAvailable = false;
        m_bombExplodedDuringRound = false;
        m_didPlayerWinRound = false;
        m_hintsUsedDuringLevel = false;

        m_score.Set(0, 0, true, null, BoardEffects.EffectColor.None);
        m_commonMagic = 0;
        m_triedMoves = 0;
        m_actualTriedMoves = 0;
        m_extremeFeverMoves = 0;
        m_clearModeSpacesCleared = 0;
        m_clearModeSpacesToClear = 0;
        m_numberOfContinuesUsed = 0;
        m_numberOfTimesInvitedFriendsForFreeContinue = 0;
        m_harvestLeft = null;
        m_numberOfInvalidMovesTried = 0;
        m_totalCurrencyEarnedByMatching = 0f;
        m_movesRemainingBeforeLastHurrah = 0;
        m_trickCombos = 0;
        m_treatCombos = 0;
        m_winterComboRewards.Clear();
    }
    
    public int GetTotaliserValue(string lookUpGroup, string pieceIdentifier)
    {
        int value = 0;
        switch (lookUpGroup)
        {
            case "ClearedPieceType":
                foreach (KeyValuePair<PieceType, int> kvp in m_piecesClearedByPieceTypeName)
                {
                    if(kvp.Key.name == pieceIdentifier)
                    {
                        value = kvp.Value;
                    }
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// Clears the score obtained during a single move.
    /// </summary>
    public void ClearCurrentMoveData()
    {
        m_currentMoveData.Reset();
    }

    public void SetMaxScore()
    {
        m_score.Set(m_currentBoardTemplate.m_ruleData.m_threeStarScore, 0, false, null, BoardEffects.EffectColor.None);
    }

    /// <summary>
    /// Scores the points.
    /// </summary>
    /// <param name="val">Value.</param>
    /// <param name="fromTransform">Transform the points were scored from.</param>
    /// <param name="color">Effect color.</param>
    public void ScorePoints(int val, Transform fromTransform, BoardEffects.EffectColor color)
    {
        m_score.Set(m_score.Get() + val, val, false, fromTransform, color);

        m_currentMoveData.ScorePoints(val);
    }

    /// <summary>
    /// Gets the common magic.
    /// </summary>
    /// <returns>The common magic.</returns>
    public int GetCommonMagic()
    {
        if(Utilities.SingletonPattern.SingletonManager.Get<GameFlowManager>().CurrentLevel != null)
        {
            LevelReference currentLevel = Utilities.SingletonPattern.SingletonManager.Get<GameFlowManager>().CurrentLevel;

            int commonMagicRequired = (int)currentLevel.TotalAvailableMana - (int)currentLevel.TotalCollectedMana;
            int bluesInLevel = GetPiecesClearedByPieceTypeOrModificationName("BluePiece");
            if(bluesInLevel > commonMagicRequired)
            {
                m_commonMagic = commonMagicRequired;
            }
            else
            {
                m_commonMagic = bluesInLevel;
            }
        }

        return m_commonMagic;
    }

    /// <summary>
    /// Gets the score.
    /// </summary>
    /// <returns>The score.</returns>
    public int GetScore()
    {
        return m_score.Get();

    }

    /// <summary>
    /// Gets the score counter.
    /// </summary>
    /// <returns>The score counter.</returns>
    public SmartCounter GetScoreCounter()
    {
        return m_score;
    }

    /// <summary>
    /// Sets the moves remaining before last hurrah.
    /// </summary>
    public void SetMovesRemainingBeforeLastHurrah()
    {
        m_movesRemainingBeforeLastHurrah = m_currentBoardTemplate.m_ruleData.m_numberOfMoves - m_triedMoves;
    }

    /// <summary>
    /// Gets the moves remaining before last hurrah.
    /// </summary>
    /// <returns>The moves remaining before last hurrah.</returns>
    public int GetMovesRemainingBeforeLastHurrah()
    {
        return m_movesRemainingBeforeLastHurrah;
    }

    /// <summary>
    /// Gets the score obtained during a single move.
    /// </summary>
    /// <returns>The score during current move.</returns>
    public int GetScoreDuringCurrentMove()
    {
        return m_currentMoveData.GetScore();
    }

    /// <summary>
    /// Gets the total spaces to clear.
    /// </summary>
    /// <returns>The total spaces to clear.</returns>
    public int GetTotalSpacesToClear()
    {
        return m_clearModeSpacesToClear;
    }

    /// <summary>
    /// Sets the total spaces to clear.
    /// </summary>
    /// <param name="clearSpaces">Clear spaces.</param>
    public void SetTotalSpacesToClear(int clearSpaces)
    {
        m_clearModeSpacesToClear = clearSpaces;
    }

    /// <summary>
    /// Adds spaces cleared.
    /// </summary>
    /// <param name="numberOfSpacesCleared">Number of spaces cleared.</param>
    public void AddClearModeSpaceCleared(int numberOfSpacesCleared)
    {
        m_clearModeSpacesCleared += numberOfSpacesCleared;
        m_currentMoveData.AddClearModeSpaceCleared(numberOfSpacesCleared);
    }
    
    /// <summary>
    /// Gets the clear mode spaces cleared.
    /// </summary>
    /// <returns>The clear mode spaces cleared.</returns>
    public int GetClearModeSpacesCleared()
    {
        return m_clearModeSpacesCleared;
    }
    
    /// <summary>
    /// Gets the clear mode spaces cleared during current move.
    /// </summary>
    /// <returns>The clear mode spaces cleared during current move.</returns>
    public int GetClearModeSpacesClearedDuringCurrentMove()
    {
        return m_currentMoveData.GetClearModeSpacesCleared();
    }

    /// <summary>
    /// Adds an invalid move to try.
    /// </summary>
    public void AddInvalidMoveTried()
    {
        m_numberOfInvalidMovesTried = m_numberOfInvalidMovesTried + 1;
    }

    /// <summary>
    /// Gets the number of invalid moves play.
    /// </summary>
    /// <returns>The invalid moves tried.</returns>
    public int GetInvalidMovesTried()
    {
        return m_numberOfInvalidMovesTried;
    }

    /// <summary>
    /// Adds the created piece.
    /// </summary>
    /// <param name="piece">Piece.</param>
    public void AddPieceCreated(ActivePiece piece)
    {
        PieceType piece_type = piece.GetPieceType();
        if(!m_piecesCreatedByPieceType.ContainsKey(piece_type))
        {
            m_piecesCreatedByPieceType.Add(piece_type, 1);
        }
        else
        {
            m_piecesCreatedByPieceType[piece_type]++;
        }

        if(!m_currentNumberOfPiecesOnBoardByPieceTypeName.ContainsKey(piece_type))
        {
            m_currentNumberOfPiecesOnBoardByPieceTypeName.Add(piece_type, 1);
        }
        else
        {
            m_currentNumberOfPiecesOnBoardByPieceTypeName[piece_type]++;
        }

        if(!m_highestNumberOfPiecesOnBoardByPieceTypeName.ContainsKey(piece_type))
        {
            m_highestNumberOfPiecesOnBoardByPieceTypeName.Add(piece_type, m_currentNumberOfPiecesOnBoardByPieceTypeName[piece_type]);
        }
        else
        {
            m_highestNumberOfPiecesOnBoardByPieceTypeName[piece_type] = Mathf.Max(m_highestNumberOfPiecesOnBoardByPieceTypeName[piece_type], m_currentNumberOfPiecesOnBoardByPieceTypeName[piece_type]);
        }
    }

    /// <summary>
    /// Gets a dictionary detailing the number of pieces (by its PieceType) created during the level.
    /// </summary>
    /// <returns>The all pieces created dictionary.</returns>
    public Dictionary<PieceType, int> GetAllPiecesCreatedDuringRound()
    {
        return m_piecesCreatedByPieceType;
    }

    /// <summary>
    /// Adds the cleared piece.
    /// </summary>
    /// <param name="piece">Piece.</param>
    public void AddPieceCleared(ActivePiece piece)
    {
        PieceType piece_type = piece.GetPieceType();
        if(!m_piecesClearedByPieceTypeName.ContainsKey(piece_type))
        {
            m_piecesClearedByPieceTypeName.Add(piece_type, 1);
        }
        else
        {
            m_piecesClearedByPieceTypeName[piece_type]++;
        }

        if(m_currentNumberOfPiecesOnBoardByPieceTypeName.ContainsKey(piece_type))
        {
            m_currentNumberOfPiecesOnBoardByPieceTypeName[piece_type]--;
        }

        if(piece.GetModification() != null)
        {
            PieceModification.ModificationType modification_type = piece.GetModification().GetModificationType();
            if(!m_piecesClearedByModification.ContainsKey(modification_type))
            {
                m_piecesClearedByModification.Add(modification_type, 1);
            }
            else
            {
                m_piecesClearedByModification[modification_type]++;
            }
        }

        m_currentMoveData.AddPieceCleared(piece);
    }

    /// <summary>
    /// Gets the total pieces cleared during level.
    /// </summary>
    /// <returns>The total pieces cleared.</returns>
    public int GetTotalPiecesClearedDuringLevel()
    {
        int totalPiecesCleared = 0;

        foreach (int pieceCleared in m_piecesClearedByPieceTypeName.Values)
        {
            totalPiecesCleared = totalPiecesCleared + pieceCleared;
        }

        return totalPiecesCleared;
    }

    /// <summary>
    /// Gets the pieces cleared by piece type or modification name.
    /// </summary>
    /// <returns>The cleared by piece type or modification name.</returns>
    /// <param name="key">Key.</param>
    public int GetPiecesClearedByPieceTypeOrModificationName(string key)
    {
        int clearedPieces = 0;

        bool pieceFound = false;
        foreach (KeyValuePair<PieceType, int> clearedPiece in m_piecesClearedByPieceTypeName)
        {
            if (clearedPiece.Key.name.CompareTo(key) == 0)
            {
                clearedPieces = clearedPieces + clearedPiece.Value;
                pieceFound = true;
            }
        }

        if (!pieceFound)
        {
            foreach (KeyValuePair<PieceModification.ModificationType, int> clearedPiece in m_piecesClearedByModification)
            {
                if (clearedPiece.Key.ToString().CompareTo(key) == 0)
                {
                    clearedPieces = clearedPieces + clearedPiece.Value;
                }
            }
        }

        return clearedPieces;
    }

    public int GetHighestNumberOfPiecesOnBoardByPieceTypeName(string key)
    {
        int highestCount = 0;

        foreach (KeyValuePair<PieceType, int> highestPiece in m_highestNumberOfPiecesOnBoardByPieceTypeName)
        {
            if (highestPiece.Key.name.CompareTo(key) == 0)
            {
                highestCount = highestCount + highestPiece.Value;
            }
        }

        return highestCount;
    }
    
    /// <summary>
    /// Gets the total pieces cleared in current move.
    /// </summary>
    /// <returns>The total pieces cleared during current move.</returns>
    public int GetTotalPiecesClearedDuringCurrentMove()
    {
        return m_currentMoveData.GetTotalPiecesCleared();
    }
    
    /// <summary>
    /// Gets the pieces cleared by piece type or modification name during current move.
    /// </summary>
    /// <returns>The cleared by piece type or modification name.</returns>
    /// <param name="key">Key.</param>
    public int GetPiecesClearedDuringCurrentMoveByPieceTypeOrModificationName(string key)
    {
        return m_currentMoveData.GetPiecesClearedByPieceTypeOrModificationName(key);
    }

    /// <summary>
    /// Adds the special match.
    /// </summary>
    /// <param name="sc">Special match</param>
    public void AddSpecialMatch(SpecialCombination sc)
    {
        m_specialMatchesAchieved.Add(sc);
        m_currentMoveData.AddSpecialMatch(sc);
    }

    /// <summary>
    /// Gets number of specials if both pieces in the special were a given PieceModification.ModificationType
    /// </summary>
    /// <param name="modificationType">Modification type.</param>
    public int GetSpecialMatchesWhereBothAre(PieceModification.ModificationType modificationType)
    {
        return m_specialMatchesAchieved.Where(x => x.ContainsMatchOfTwoOfSameType(modificationType)).Count();
    }

    /// <summary>
    /// Gets how many specials were cleared in the move where both pieces where of the given PieceModification.ModificationType
    /// </summary>
    /// <param name="modificationType">Modification type.</param>
    public int GetSpecialMatchesDuringCurrentMoveWhereBothAre(PieceModification.ModificationType modificationType)
    {
        return m_currentMoveData.GetSpecialMatchesWhereBothAre(modificationType);
    }

    public BoardTemplate.DropBiasSetupInGame[] GetPiecesWithUpdatedBias()
    {
        return m_dropPiecesWithUpdatedBias;
    }

    public bool GetIsPieceInRegularDropListForLevel(PieceType pieceType)
    {
        return m_pieceTypes.Contains(pieceType);
    }

    public bool GetIsPieceOnBoardAtStart(PieceType pieceType)
    {
        bool isPieceOnBoard = false;
        foreach (BoardTemplate.SetUpSpace setupSpace in m_currentBoardTemplate.m_spaceLayout)
        {
            if(setupSpace.m_filledWithPieceREF.Get() == pieceType)
            {
                isPieceOnBoard = true;
                break;
            }
        }

        return isPieceOnBoard;
    }

    public bool GetDoesSpawnRuleExistForPiece(PieceType pieceType)
    {
        bool doesSpawnRuleExist = false;
        foreach(BoardTemplate.SpawnRule spawnRule in m_currentBoardTemplate.m_spawnRules)
        {
            if(spawnRule.m_behaviourREF != null && spawnRule.m_pieceTypeREF.Get() == pieceType)
            {
                doesSpawnRuleExist = true;
                break;
            }
        }

        return doesSpawnRuleExist;
    }

    public bool GetIsBehaviourModificationOnBoardAtStart(BehaviourModification behaviourModification)
    {
        bool isPieceOnBoard = false;
        foreach (BoardTemplate.SetUpSpace setupSpace in m_currentBoardTemplate.m_spaceLayout)
        {
            if (setupSpace.m_behaviourModifierREF.Get() == behaviourModification)
            {
                isPieceOnBoard = true;
                break;
            }
        }
        
        return isPieceOnBoard;
    }

    public bool GetDoesSpawnRuleExistForBehaviourModification(BehaviourModification behaviourModification)
    {
        bool doesSpawnRuleExist = false;
        foreach (BoardTemplate.SpawnRule spawnRule in m_currentBoardTemplate.m_spawnRules)
        {
            if (spawnRule.m_behaviourREF != null && spawnRule.m_behaviourREF.Get() == behaviourModification)
            {
                doesSpawnRuleExist = true;
                break;
            }
        }
        
        return doesSpawnRuleExist;
    }

    /// <summary>
    /// Gets the move count.
    /// </summary>
    /// <returns>The move count.</returns>
    public int GetMoveCount()
    {
        return m_triedMoves;
    }

    /// <summary>
    /// Gets the move count before any extra moves awarded
    /// </summary>
	public int GetActualMovesUsed()
    {
        return m_actualTriedMoves;
    }
    
    /// <summary>
    /// Returns the number of moves played in order to complete the level, and if you achieved a bonus score value based on how quickly the level was completed.
    /// Does not count extra moves you may have gotten during the level. 
    /// Does return the move number at time of win condition if the round IS completed as soon as round is won.
    /// Does return the current move count if round is NOT won as round is not over yet.
    /// </summary>
    /// <returns>The number of moves played.</returns>
    public int GetNumberOfMovesPlayed()
    {
        if(m_didPlayerWinRound == true)
        {
            return m_numberOfMovesPlayed;
        }

        return m_triedMoves;
    }

    /// <summary>
    /// Uses a turn.
    /// </summary>
    public void UseTurn()
    {
        m_triedMoves = m_triedMoves + 1;
		m_actualTriedMoves = m_actualTriedMoves + 1;
    }
    
    /// <summary>
    /// Gives extra moves.
    /// </summary>
    /// <param name="amt">Amount.</param>
    public void GiveExtraMoves(int amt)
    {
        m_triedMoves = m_triedMoves - amt;
    }

    /// <summary>
    /// Adds extreme fever moves
    /// </summary>
    /// <param name="num">Number of moves.</param>
    public void AddExtremeMoves(int num)
    {
        m_extremeFeverMoves = m_extremeFeverMoves + num;
    }

    /// <summary>
    /// Returns the number of extreme fever moves
    /// </summary>
    public int GetExtremeMoveCount()
    {
        return m_extremeFeverMoves;
    }

    /// <summary>
    /// uses an extreme fever move
    /// </summary>
    public void UseExtremeMove()
    {
        m_extremeFeverMoves--;
    }

    /// <summary>
    /// Records a continue having been used
    /// </summary>
    public void AddContinueUsed()
    {
        m_numberOfContinuesUsed++;
    }

    public void InvitedFriendsForFreeContinue()
    {
        m_numberOfTimesInvitedFriendsForFreeContinue++;
    }

    /// <summary>
    /// Gets the number of continues used.
    /// </summary>
    /// <returns>The number of continues used.</returns>
    public int GetNumberOfContinuesUsed()
    {
        return m_numberOfContinuesUsed;
    }
    
    /// <summary>
    /// Gets the number of times friends were invited for a free continue.
    /// </summary>
    /// <returns>The number of times friends were invited for a free continue.</returns>
    public int GetNumberOfTimesInvitedFriendsForFreeContinue()
    {
        return m_numberOfTimesInvitedFriendsForFreeContinue;
    }

    /// <summary>
    /// Adds the bomb defused with a given countdown value.
    /// </summary>
    /// <param name="countdownValue">Countdown value.</param>
    public void AddBombDefused(int countdownValue)
    {
        if(!m_bombsDefusedByTimeOnCountdown.ContainsKey(countdownValue))
        {
            m_bombsDefusedByTimeOnCountdown.Add(countdownValue, 1);
        }
        else
        {
            m_bombsDefusedByTimeOnCountdown[countdownValue]++;
        }

        m_currentMoveData.AddBombDefused(countdownValue);
    }

    /// <summary>
    /// Gets the total bombs defused in level.
    /// </summary>
    /// <returns>The total bombs defused.</returns>
    public int GetTotalBombsDefused()
    {
        int totalBombsDefused = 0;
        
        foreach (int bombDefused in m_bombsDefusedByTimeOnCountdown.Values)
        {
            totalBombsDefused = totalBombsDefused + bombDefused;
        }
        
        return totalBombsDefused;
    }
    
    /// <summary>
    /// Gets the bombs defused with a given countdown during the level.
    /// </summary>
    /// <returns>The bombs defused with countdown.</returns>
    public int GetBombsDefusedWithCountdownOf(int countdown)
    {
        return m_bombsDefusedByTimeOnCountdown.ContainsKey(countdown) ? m_bombsDefusedByTimeOnCountdown[countdown] : 0;
    }
    
    /// <summary>
    /// Gets the total bombs defused in current move.
    /// </summary>
    /// <returns>The total bombs defused during current move.</returns>
    public int GetTotalBombsDefusedDuringCurrentMove()
    {
        return m_currentMoveData.GetTotalBombsDefused();
    }
    
    /// <summary>
    /// Gets the bombs defused with a given countdown during  the current move.
    /// </summary>
    /// <returns>The bombs defused with countdown during current move.</returns>
    public int GetBombsDefusedWithCountdownOfDuringCurrentMove(int countdown)
    {
        return m_currentMoveData.GetBombsDefusedWithCountdownOf(countdown);
    }

    /// <summary>
    /// Sets the harvest level target.
    /// </summary>
    /// <param name="harvestTarget">Harvest target.</param>
    public void SetHarvestLeft(Dictionary<string, int> harvestTarget)
    {
        m_harvestLeft = harvestTarget;
    }

    /// <summary>
    /// Gets the harvest left.
    /// </summary>
    /// <returns>The harvest left.</returns>
    public Dictionary<string, int> GetHarvestLeft()
    {
        return m_harvestLeft;
    }
    
    /// <summary>
    /// Adds the combo achieved with pieceType.
    /// </summary>
    /// <param name="pieceType">Piece type.</param>
    public void ComboAchieved(PieceType pieceType)
    {
        if(!m_combosAchievedByPieceTypeName.ContainsKey(pieceType))
        {
            m_combosAchievedByPieceTypeName.Add(pieceType, 1);
        }
        else
        {
            m_combosAchievedByPieceTypeName[pieceType]++;
        }
    }
    
    /// <summary>
    /// Gets the number of combos achieved for a piece.
    /// </summary>
    /// <returns>The number of combos achieved for piece.</returns>
    /// <param name="pieceTypeName">Piece type name.</param>
    public int GetCombosAchievedForPiece(string pieceTypeName)
    {
        foreach (KeyValuePair<PieceType, int> combosAchieved in m_combosAchievedByPieceTypeName)
        {
            if(combosAchieved.Key.name.CompareTo(pieceTypeName) == 0)
            {
                return combosAchieved.Value;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Gets or sets whether the round ended because there were no valid moves available. (So that the begin round can set the timeout correctly)
    /// </summary>
    /// <returns>The did round end because no valid moves.</returns>
    public bool GetDidRoundEndBecauseNoValidMoves()
    {
        return m_noValidMovesAvailable;
    }

    /// <summary>
    /// Sets the did round end because no valid moves.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetDidRoundEndBecauseNoValidMoves(bool state)
    {
        m_noValidMovesAvailable = state;
    }

    /// <summary>
    /// Gets or sets whether the round ended because the bomb exploded. (As this results in pause skill checks being disabled)
    /// </summary>
    public bool GetDidRoundEndBecauseBombExploded()
    {
        return m_bombExplodedDuringRound;
    }

    /// <summary>
    /// Sets the did round end because bomb exploded.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetDidRoundEndBecauseBombExploded(bool state)
    {
        m_bombExplodedDuringRound = state;
    }

    /// <summary>
    /// Gets or sets whether the round ended in a win.
    /// </summary>
    public bool GetDidPlayerWinRound()
    {
        return m_didPlayerWinRound;
    }

    /// <summary>
    /// Sets the hints used.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetHintsUsed(bool state)
    {
        if (state == true)
        {
            m_hintsUsedDuringLevel = true;
        }
    }

    /// <summary>
    /// Gets the were hints used during level.
    /// </summary>
    /// <returns><c>true</c>, if hints used during level was gotten, <c>false</c> otherwise.</returns>
    public bool GetWereHintsUsedDuringLevel()
    {
        return m_hintsUsedDuringLevel;
    }

    /// <summary>
    /// Gets the currency earned by destroying pieces.
    /// </summary>
    /// <returns>The currency earned by destroying pieces.</returns>
    public int GetCurrencyEarnedByDestroyingPieces()
    {
        return Mathf.RoundToInt(m_totalCurrencyEarnedByMatching);
    }

    /// <summary>
    /// Adds the trick comboing.
    /// </summary>
    public void AddTrickCombo()
    {
        m_trickCombos++;
    }
    /// <summary>
    /// Gets the trick combos achieved.
    /// </summary>
    /// <returns>The trick combos achieved.</returns>
    public int GetTrickCombosAchieved()
    {
        return m_trickCombos;
    }
    /// <summary>
    /// Adds the treat comboing.
    /// </summary>
    public void AddTreatCombo()
    {
        m_treatCombos++;
    }

    /// <summary>
    /// Gets the treat combos achieved.
    /// </summary>
    /// <returns>The treat combos achieved.</returns>
    public int GetTreatCombosAchieved()
    {
        return m_treatCombos;
    }

    public void AddWinterCombo(WinterSpecialComboReaction.ChanceResult rewardType, int quantity)
    {
        string key = rewardType.ToString() + "_" + quantity.ToString();
        if(!m_winterComboRewards.ContainsKey(key))
        {
            m_winterComboRewards.Add(key, 0);
        }
        m_winterComboRewards[key]++;
    }

    public Dictionary<string, int> GetWinterComboRewards()
    {
        return m_winterComboRewards;
    }
}
