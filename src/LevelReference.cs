/*
 * Holds one level's serialized board template and mana cap, plus runtime progress: lock state, win
 * and full-completion flags, and collected mana. Load restores progress from a SaveModel by index,
 * CollectMana adds one play's mana capped at the available total, and setting IsLocked fires a
 * LevelUnlocked event carrying this instance.
 */
using Main.CustomEvents;
using Main.Save;
using System;
using UnityEngine;
using Utilities.SingletonPattern;

[Serializable]
public class LevelReference
{
	[SerializeField]
	private BoardTemplate m_boardTemplate;
	[SerializeField]
	private float m_manaAvailable = 100f;

	[NonSerialized]
	private float m_totalManaCollected = 0f;
	[NonSerialized]
	private float m_manaCollectedThisPlay = 0f;
	[NonSerialized]
	private int m_identifierIndex = 0;
	[NonSerialized]
	private bool m_isLocked = true;
	[NonSerialized]
	private bool m_isFullyCompleted = false;
	/// <summary>
	/// Null means no win recorded; WasLevelWon reads it as false.
	/// </summary>
	[NonSerialized]
	private bool? m_wasWon = null;

	private const int m_starValue = 1;
	private AnimationCurve m_magicAwardOverTotal = null;
	private const float m_initalMagicReward = 0f;

	public LevelReference()
	{
	}

	public int Index
	{
		set { m_identifierIndex = value; }
	}

	public int StarValue
	{
		get { return m_starValue; }
	}

	public bool IsLocked
	{
		get { return m_isLocked; }
		// Fires LevelUnlocked on every assignment, even when locking or unchanged; Load writes the
		// field directly, so restoring never fires it.
		set
		{
			m_isLocked = value;
			LevelEvent newEvent = new LevelEvent(
				LevelEvent.eLevelEvent.LevelUnlocked) { EventPayload = this };
			GameEventManager.FireEvent(newEvent);
		}
	}

	public bool IsFullyCompleted
	{
		get { return m_isFullyCompleted; }
	}

	public bool WasLevelWon
	{
		get { return m_wasWon ?? false; }
		set { m_wasWon = value; }
	}

	public float PreviousCollectedMana
	{
		get;
		private set;
	}

	public float ManaCollectedThisPlay
	{
		get { return m_manaCollectedThisPlay; }
	}

	public float TotalCollectedMana
	{
		get { return m_totalManaCollected; }
	}

	public float TotalAvailableMana
	{
		get { return m_manaAvailable; }
	}

	public BoardTemplate GetBoard()
	{
		return m_boardTemplate;
	}

	public int GetIndex()
	{
		return m_identifierIndex;
	}

	public int CollectStar()
	{
		return m_starValue;
	}

	public void CollectMana(bool wasWon, float? debugCollected = null)
	{
		if (m_magicAwardOverTotal != null && m_magicAwardOverTotal.length == 0)
		{
			m_magicAwardOverTotal = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		}

		// Snapshot before adding, so callers can compare old and new totals.
		PreviousCollectedMana = m_totalManaCollected;

		// 0.0f - 1.0f
		float currentCollectionPercentage = m_totalManaCollected/TotalAvailableMana;

		// A supplied debugCollected replaces the amount read from the GUIGameInterface singleton.
		m_manaCollectedThisPlay = 
			debugCollected ?? SingletonManager.Get<GUIGameInterface>().GetCommonMagic();

		m_totalManaCollected += m_manaCollectedThisPlay;

		// Clamped at the cap: 80 saved plus 30 this play on a cap of 100 gives 100; full
		// completion also needs a win.
		if (m_totalManaCollected >= TotalAvailableMana)
		{
			m_totalManaCollected = TotalAvailableMana;

			if (wasWon)
			{
				m_isFullyCompleted = true;
			}
		}
	}

	public void Load(int index, SaveModel save)
	{
		m_identifierIndex = index;
		// Index 0 starts unlocked without a save; saved level data still overrides it below.
		if (m_identifierIndex == 0)
		{
			m_isLocked = false;
		}

		if (save != null)
		{
			SaveModel.LevelData levelData = save.GetLevelData(m_identifierIndex);

			if (levelData != null)
			{
				// Saved flags can only set these true, never clear them.
				if (levelData.HasWonLevel)
				{
					m_wasWon = true;
				}


				if (levelData.IsFullyCompleted)
				{
					m_isFullyCompleted = true;
				}

				m_totalManaCollected = levelData.ManaCollected;
				m_isLocked = levelData.IsLocked;
			}
		}
	}
}
