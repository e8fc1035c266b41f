/*
 * Stores one level's board definition as an asset. It holds the grid size and per-space setup, the
 * drop, dig and modification weightings, spawn rules, per-edge drop flags, star bar positions,
 * tutorial and text keys, and game rules. EnsureMatchesDimensions keeps the per-space and per-edge
 * arrays sized to the width and height. The nested serializable classes hold per-entry settings,
 * and the three bias classes expose a weight and an object for BiasedRandom.
 */
using System;
using UnityEngine;
using Utilities;
using ZalviZo;

public class BoardTemplate : ScriptableObject
{
    [SerializeField] public SpawnRule[] m_spawnRules;
    [SerializeField] public SetUpSpace[] m_spaceLayout;
    [SerializeField] public DropBiasSetup[] m_dropPieces;
    [SerializeField] public PieceTypeReference[] m_availableBoostsForLevel;
    [SerializeField] public int m_numberOfRecommendations;
    [SerializeField] public ModifyBiasSetup[] m_modifyPieces;
    [SerializeField] public bool[] m_topDropSlots;
    [SerializeField] public bool[] m_lowRiseSlots;
    /// <summary>
    /// Sized to the height, one flag per row, unlike the top and low-rise arrays, which follow the
    /// width.
    /// </summary>
    [SerializeField] public bool[] m_rightDropSlots;
    [SerializeField] public bool[] m_leftDropSlots;
    [SerializeField] public int m_width;
    [SerializeField] public int m_height;
    /// <summary>
    /// Star positions default to 50 and 75 when an asset does not set them.
    /// </summary>
    public float m_starBarPositionFirstStar = 50;
    public float m_starBarPositionSecondStar = 75;
    [SerializeField] public BoardTutorial m_boardTutorial;
    [SerializeField] public string m_namedTextPreGameBanner;
    [SerializeField] public string m_namedTextFailText;
    [SerializeField] public bool m_alwaysUseDirectMovement = false;
    [SerializeField] public DefaultDropStyle m_defaultDropStyle = DefaultDropStyle.Default;
    [SerializeField] public GameRules.RuleData m_ruleData;

    [SerializeField] public bool m_enablePostMoveDig;
    [SerializeField] public DropBiasSetup[] m_digPieceBiases;

    public void EnsureMatchesDimensions()
    {
        // Check if we have set up spaces for every space, if not create new ones
        if (m_spaceLayout == null || m_width * m_height != m_spaceLayout.Length)
        {
            // A size mismatch discards the whole layout rather than resizing it, so every space
            // goes back to a fresh SetUpSpace; an 8 by 9 board holds 72 entries.
            m_spaceLayout = new SetUpSpace[m_width * m_height];
            for (int i = 0; i < m_width * m_height; i++)
            {
                m_spaceLayout[i] = new SetUpSpace();
            }
        }
        // Top and low-rise flags get one entry per column and default to true when rebuilt.
        if (m_topDropSlots == null || m_topDropSlots.Length != m_width)
        {
            m_topDropSlots = new bool[m_width];
            for (int i = 0; i < m_width; i++)
            {
                m_topDropSlots[i] = true;
            }
        }
        if (m_lowRiseSlots == null || m_lowRiseSlots.Length != m_width)
        {
            m_lowRiseSlots = new bool[m_width];
            for (int i = 0; i < m_width; i++)
            {
                m_lowRiseSlots[i] = true;
            }
        }
        // Side flags get one entry per row and, as new bool arrays, default to false.
        if (m_rightDropSlots == null || m_rightDropSlots.Length != m_height)
        {
            m_rightDropSlots = new bool[m_height];
        }
        if (m_leftDropSlots == null || m_leftDropSlots.Length != m_height)
        {
            m_leftDropSlots = new bool[m_height];
        }
    }

    public string GetId()
    {
        // The id is the asset's name, so renaming the asset changes the id.
        return name;
    }

    /// <summary>
    /// Per-space setup: the space type, the starting piece, the behaviour and piece modifications,
    /// and a health range. It also holds optional drop-from coordinates, extra drop-from X and Y
    /// arrays, and whether the first piece is locked.
    /// </summary>
    [Serializable]
    public class SetUpSpace
    {
        [SerializeField] public SpaceTypeReference m_typeREF;
        [SerializeField] public bool m_alterDropFromBehaviour;
        [SerializeField] public int m_dropFromX;
        [SerializeField] public int m_dropFromY;

        [SerializeField] public int[] m_additionalDropFromX;
        [SerializeField] public int[] m_additionalDropFromY;

        [SerializeField] public PieceTypeReference m_filledWithPieceREF;
        [SerializeField] public BehaviourModificationReference m_behaviourModifierREF;
        [SerializeField] public PieceModificationReference m_pieceModificationREF;

        [SerializeField] public Range m_healthRange;
        [SerializeField] public bool m_isFirstPieceLocked;
    }

    /// <summary>
    /// Weighted entry for BiasedRandom that returns the unresolved piece type reference as its
    /// object, whereas DropBiasSetupInGame returns the PieceType itself.
    /// </summary>
    [Serializable]
    public class DropBiasSetup : BiasedRandom.BiasedRandomItem
    {
        [SerializeField] public PieceTypeReference m_pieceTypeREF;
        [SerializeField] public int m_chanceBias;

        public int GetBiasAmount()
        {
            return m_chanceBias;
        }
        public object GetObject()
        {
            return m_pieceTypeREF;
        }
    }

    [Serializable]
    public class DropBiasSetupInGame : BiasedRandom.BiasedRandomItem
    {
        [SerializeField] public PieceType m_pieceType;
        [SerializeField] public int m_chanceBias;

        public int GetBiasAmount()
        {
            return m_chanceBias;
        }
        public object GetObject()
        {
            return m_pieceType;
        }
    }

    /// <summary>
    /// Weighted entry whose object is the m_pieceTypeREF behaviour modification reference, paired
    /// with a range.
    /// </summary>
    [Serializable]
    public class ModifyBiasSetup : BiasedRandom.BiasedRandomItem
    {
        [SerializeField] public BehaviourModificationReference m_pieceTypeREF;
        [SerializeField] public int m_chanceBias;
        [SerializeField] public Range m_range;

        public int GetBiasAmount()
        {
            return m_chanceBias;
        }
        public object GetObject()
        {
            return m_pieceTypeREF;
        }
    }

    [Serializable]
    public class Range
    {
        [SerializeField] public int m_min;
        [SerializeField] public int m_max;
    }

    [Serializable]
    public class LockClass
    {
    }

    /// <summary>
    /// A rule for adding a piece, chosen by m_ruleType and placed by dropping or rising. m_value
    /// and m_valueTwo are its numeric settings, and the reference fields describe what is spawned.
    /// </summary>
    [Serializable]
    public class SpawnRule
    {
        [SerializeField] public RuleType m_ruleType;
        [SerializeField] public SpawnType m_spawnType = SpawnType.Drop;

        [SerializeField] public int m_value;

        [SerializeField] public int m_valueTwo;

        //Spawn Ref
        [SerializeField] public PieceTypeReference m_pieceTypeREF;
        [SerializeField] public BehaviourModificationReference m_behaviourREF;
        [SerializeField] public PieceModificationReference m_modificationREF;
        [SerializeField] public Range m_healthRange;

        public enum RuleType
        {
            MinOnBoard,
            EveryNTurns,
            EveryNTurnsDontExceed
        }

        public enum SpawnType
        {
            Drop,
            Rise
        }
    }

    /// <summary>
    /// Explicit values keep saved assets stable, since Unity stores enum fields by number; changing
    /// a value would remap existing boards.
    /// </summary>
    public enum DefaultDropStyle
    {
        Default = 0,
        JumpOverGaps = 1,
        UseDiagonals = 2,
        SpecifiedOrAboveOnly = 3,
        Never = 4
    }

}
