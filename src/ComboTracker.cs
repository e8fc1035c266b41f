/*
 * Tracks runs of consecutive matches of one piece type and shows their progress on a cauldron.
 * AddToCombo is the entry point. It picks which of the two matched pieces counts,
 * FinishExistingCombos drops a run of a different type, and UpdateCombo either starts a run or
 * extends it. When a run reaches m_maxCombo, ComboFinished starts DoComboProcesses, which plays
 * every ComboReaction whose result type matches and then passes the combo to the current game
 * rules. Lock and Unlock keep a counter that IsRunning reports while those coroutines run. Unlock
 * checks compare the current level with LevelManager thresholds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class ComboTracker : MonoBehaviour
{
	[SerializeField]
	private ComboHarvestableReference[] m_validCombosREF;
	[SerializeField]
	private ComboReaction[] m_reactionTypes;
	[SerializeField]
	private ComboCauldronCharacter m_comboCauldron;
	[SerializeField]
	private GameRuleSelection m_ruleSelection;

	/// <summary>
	/// The first match of a type only starts a run at m_amt 0, so with the default of 2 the third
	/// consecutive match finishes the combo.
	/// </summary>
	[SerializeField]
	private int m_maxCombo = 2;
	[SerializeField]
	private float m_comboPreWaitTime = 0.8f;

	private int m_runningCombos;
	private CurrentCombo m_currentCombo = new CurrentCombo();

	/// <summary>
	/// Set after CAULDRONEMPTY plays, so repeated empty updates stay silent until a fill, burst or
	/// Clear resets it.
	/// </summary>
	private bool m_lvl0SFXPlayedLast;

	public event Action ComboTearDown;

	/// <summary>
	/// Fill level is m_amt + 1: a new run shows 1 and the next match shows 2. CAULDRONFILL plays
	/// only on that second step.
	/// </summary>
	private void ComboUpdated()
	{
		if (IsAnyComboUnlocked())
		{
			if (m_comboCauldron != null)
			{
				if (m_currentCombo.m_comboType != null)
				{
					m_comboCauldron.SetIconSprite(m_currentCombo.m_comboType.GetIconSprite());
					if (m_currentCombo.m_comboType.IsSuperCombo())
					{
						m_comboCauldron.SetSprites(m_currentCombo.m_comboType.GetPieceForComboStep().m_effectColor);
					}
					m_comboCauldron.SetFillLevel(m_currentCombo.m_amt + 1, m_currentCombo.m_comboType.GetPieceForComboStep().m_effectColor);
					if (m_currentCombo.m_amt == 1)
					{
						WingroveAudio.WingroveRoot.Instance.PostEvent("CAULDRONFILL");
						m_lvl0SFXPlayedLast = false;
					}
				}
				else
				{
					if (!m_lvl0SFXPlayedLast)
					{
						WingroveAudio.WingroveRoot.Instance.PostEvent("CAULDRONEMPTY");
						m_lvl0SFXPlayedLast = true;
					}
					m_comboCauldron.SetFillLevel(0, BoardEffects.EffectColor.None);
					m_comboCauldron.SetSpritesDefault();
				}
				
			}
		}
	}

	/// <summary>
	/// The combo is read into a local and passed to the coroutine because UpdateCombo resets
	/// m_currentCombo right after this returns.
	/// </summary>
	private void ComboFinished()
	{
		if (IsAnyComboUnlocked())
		{
			ComboHarvestable ch = m_currentCombo.m_comboType;
			WingroveAudio.WingroveRoot.Instance.PostEvent("CAULDRONBURST");
			m_lvl0SFXPlayedLast = false;
			StartCoroutine(DoComboProcesses(ch));
		}
	}

	/// <summary>
	/// Lock comes first so IsRunning is true through the pre-wait, each reaction in turn and the
	/// harvest call. The cauldron is forced to level 3, the full state.
	/// </summary>
	private IEnumerator DoComboProcesses(ComboHarvestable comboCompleted)
	{
		Lock();
		m_comboCauldron.SetIconSprite(comboCompleted.GetIconSprite());
		m_comboCauldron.SetFillLevel(3, comboCompleted.GetPieceForComboStep().m_effectColor);

		yield return new WaitForSeconds(m_comboPreWaitTime);

		foreach (ComboReaction cr in m_reactionTypes)
		{
			if (cr.GetResultType() == comboCompleted.GetResultType())
			{
				yield return StartCoroutine(cr.DoCombo(comboCompleted, m_comboCauldron.GetBoltEffectSource()));
			}
		}

		m_ruleSelection.GetCurrentRules().OnHarvest(comboCompleted, null, m_comboCauldron.GetBoltEffectSource());

		Unlock();
	}

	public void Clear()
	{
		m_currentCombo = new CurrentCombo();
		// -1 is passed rather than 0, which ComboUpdated uses for an empty cauldron.
		m_comboCauldron.SetFillLevel(-1, BoardEffects.EffectColor.None);
		m_lvl0SFXPlayedLast = false;

		// The running counter is zeroed here, so an Unlock from a coroutine still in flight is
		// absorbed by the clamp in Unlock.
		m_runningCombos = 0;
		if (ComboTearDown != null)
		{
			ComboTearDown();
		}
		// The cauldron object is visible only while some combo is unlocked for the current level.
		if (IsAnyComboUnlocked() != m_comboCauldron.gameObject.activeSelf)
		{
			m_comboCauldron.gameObject.SetActive(IsAnyComboUnlocked());
		}
	}

	public bool IsRunning()
	{
		return m_runningCombos != 0;
	}

	public void Lock()
	{
		m_runningCombos += 1;
	}

	public void Unlock()
	{
		m_runningCombos -=1;
		// Clamped so an Unlock without a matching Lock never leaves the counter negative.
		if (m_runningCombos < 0)
		{
			m_runningCombos = 0;
		}
	}

	/// <summary>
	/// Returns the first entry, in array order, that accepts the piece type, or null when none
	/// does.
	/// </summary>
	private ComboHarvestable FindComboForPieceType(PieceType pt)
	{
		foreach (ComboHarvestableReference c in m_validCombosREF)
		{
			ComboHarvestable ch = c.Get();
			if (ch.CheckValidForComboStep(pt))
			{
				return (ComboHarvestable)c;
			}
		}

		return null;
	}

	private PieceType CurrentComboPieceType()
	{
		if (m_currentCombo == null || m_currentCombo.m_comboType == null)
		{
			return null;
		}

		return m_currentCombo.m_comboType.GetPieceForComboStep();
	}

	/// <summary>
	/// A null argument ends any active run. When no run is active, null equals null and nothing
	/// happens.
	/// </summary>
	private void FinishExistingCombos(PieceType comboPiece)
	{
		if (CurrentComboPieceType() != comboPiece)
		{
			m_currentCombo.Reset();
			ComboUpdated();
		}
	}

	/// <summary>
	/// Returns true only when a new run was started. The handled flag matters because a finished
	/// run is reset to no type, which would otherwise let the same call start a new run at once.
	/// </summary>
	private bool UpdateCombo(PieceType pt)
	{
		bool created = false;
		bool handled = false;

		if (CurrentComboPieceType() == pt && GetIsComboUnlocked(pt))
		{
			m_currentCombo.m_amt += 1;
			if (m_currentCombo.m_amt == m_maxCombo)
			{
				ComboFinished();
				m_currentCombo.Reset();
			}
			else
			{
				ComboUpdated();
			}
			handled = true;
		}

		if (!handled && CurrentComboPieceType() == null && GetIsComboUnlocked(pt))
		{
			// This may be null if no combo accepts the piece, which leaves the tracker idle even
			// though created is true.
			m_currentCombo.m_comboType = FindComboForPieceType(pt);
			ComboUpdated();
			created = true;
		}

		return created;
	}

	public CurrentCombo GetCombo()
	{
		return m_currentCombo;
	}

	/// <summary>
	/// Prefers a, but falls back to b when a is null, was created from a match, or is locked. A
	/// plain locked a with no b ends the current run. A piece created from a match never ends a
	/// run; it is just skipped.
	/// </summary>
	public void AddToCombo(PieceType a, PieceType b)
	{
		PieceType pt = a;
		if (a == null || a.GetPieceCreatedFromMatch() != null || GetIsComboUnlocked(a) == false)
		{
			if (pt != null && pt.GetPieceCreatedFromMatch() == null && b == null)
			{
				FinishExistingCombos(null);
			}
			pt = b;
		}

		if (pt != null)
		{
			if (pt.GetPieceCreatedFromMatch() != null || GetIsComboUnlocked(pt) == false)
			{
				if (pt.GetPieceCreatedFromMatch() == null)
				{
					FinishExistingCombos(null);
				}
				pt = null;
			}
		}

		if (pt != null)
		{
			FinishExistingCombos(pt);
			UpdateCombo(pt);
		}
	}

	private bool IsAnyComboUnlocked()
	{
		int unlockLevel = SingletonManager.Get<Levels.LevelManager>().GetLowestComboUnlockLevel();
		// Unlocked when CurrentLevel + 1 reaches the threshold, for example CurrentLevel 4 against
		// an unlock level of 5.
		return SingletonManager.Get<Levels.LevelManager>().CurrentRoom.CurrentLevel + 1 >= unlockLevel;
	}

	private bool GetIsComboUnlocked(PieceType pieceType)
	{
		// A null piece counts as unlocked. A piece with no entry in the unlock table counts as
		// locked.
		bool unlocked = true;
		if (pieceType != null)
		{
			bool found = false;
			int unlockLevel = SingletonManager.Get<Levels.LevelManager>().GetComboUnlockLevelForPieceType(pieceType, out found);
			unlocked = found == true && (SingletonManager.Get<Levels.LevelManager>().CurrentRoom.CurrentLevel + 1 >= unlockLevel);
		}
		return unlocked;
	}

	public class CurrentCombo
	{
		public ComboHarvestable m_comboType;
		/// <summary>
		/// Counts matches after the one that started the run.
		/// </summary>
		public int m_amt;

		public void Reset()
		{
			m_comboType = null;
			m_amt = 0;
		}
	}
}
