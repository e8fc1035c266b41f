/*
 * Holds one analytics snapshot: level results, an item upgrade, or a mana-completion level index,
 * each filled by its own setter and read back through get-only properties. Construction reads the
 * current level of LevelManager's current room, so the LevelManager singleton must already be
 * available with a current room.
 */
using System;
using System.Collections.Generic;
using Levels;
using Utilities.SingletonPattern;

[Serializable]
public class AnalyticData
{
    /// <summary>
    /// NonSerialized keeps every field out of serialization of this Serializable class, so a
    /// serialized copy carries none of these values.
    /// </summary>
    [NonSerialized] private int m_levelIndex;
    [NonSerialized] private float m_manaCollectedThisPlay;
    [NonSerialized] private int m_movesRemaining;
    [NonSerialized] private Dictionary<string, int> m_harvestLeft;

    [NonSerialized] private string m_itemName = string.Empty;
    [NonSerialized] private int m_upgradeLevel;
    [NonSerialized] private int m_upgradeCost;

    [NonSerialized] private int m_furthestLevel;

    public int LevelIndex
    {
        get { return m_levelIndex; }
    }

    public float ManaCollectedThisPlay
    {
        get { return m_manaCollectedThisPlay; }
    }

    public int MovesRemaining
    {
        get { return m_movesRemaining; }
    }

    public string ItemName
    {
        get { return m_itemName; }
    }

    public int UpgradeLevel
    {
        get { return m_upgradeLevel; }
    }

    public int UpgradeCost
    {
        get { return m_upgradeCost; }
    }

    public int FurthestLevel
    {
        get { return m_furthestLevel; }
    }

    public Dictionary<string, int> HarvestLeft
    {
        get { return m_harvestLeft; }
    }

    public AnalyticData()
    {
        // we dont need the level index for this one
        var levelManager = SingletonManager.Get<LevelManager>();
        // Taken once at construction; no setter changes it afterwards.
        m_furthestLevel = levelManager.CurrentRoom.CurrentLevel;
    }

    public void SetLevelData(int levelIndex, float manaCollected, int movesRemaining, Dictionary<string, int> harvestLeft)
    {
        m_levelIndex = levelIndex;
        m_manaCollectedThisPlay = manaCollected;
        m_movesRemaining = movesRemaining;
        // The caller's dictionary reference is kept, so later changes to that dictionary show
        // through HarvestLeft.
        m_harvestLeft = harvestLeft;
    }

    public void SetItemUpgrade(string itemName, int upradeLevel, int upgradeCost)
    {
        m_itemName = itemName;
        m_upgradeLevel = upradeLevel;
        m_upgradeCost = upgradeCost;
    }

    /// <summary>
    /// Sets only the level index; mana, moves and harvest keep whatever an earlier SetLevelData
    /// stored.
    /// </summary>
    public void SetCollectedAllMana(int levelIndex)
    {
        m_levelIndex = levelIndex;
    }
}
