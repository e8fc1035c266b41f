/*
 * Combo reaction that spins a wheel to pick a weighted prize, records it in session data, then
 * grants it as currency, extra moves or rainbow pieces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class WinterSpecialComboReaction : ComboReaction 
{
	/// <summary>
	/// One wheel outcome. m_chanceAmt is its relative weight, and m_spinnerAngles lists the angles
	/// the wheel may stop at for it.
	/// </summary>
	[Serializable]
	public class ChanceSetUp
	{
		[SerializeField]
		public ChanceResult m_result;
		[SerializeField]
		public int m_numberGiven;
		[SerializeField]
		public int m_chanceAmt;
		[SerializeField]
		public string m_resultAudioTrigger;
		[SerializeField]
		public float[] m_spinnerAngles;
	}

	public enum ChanceResult
	{
		Rainbows,			   
		MagicBeans,
		Gems,
		ExtraMoves,
		ExtraLives,
	}

	[SerializeField]
	private GameBoard m_gameBoard;
	[SerializeField]
	private GameObject m_fxPrefab;
	[SerializeField]
	private ChanceSetUp[] m_chanceSetUp;
	[SerializeField]
	private int m_minBombRange;
	[SerializeField]
	private int m_maxBombRange;
	[SerializeField]
	private PieceTypeReference m_rainbowPiece;
	[SerializeField]
	private GameObject m_trickOrTreatSpinner;
	[SerializeField]
	private Transform m_movesTarget;

	/// <summary>
	/// When set, the next spin uses s_forceNextSpinIndex instead of a weighted roll. ProcessCombo
	/// clears the flag once the award has been given.
	/// </summary>
	public static bool s_forceNextSpin;
	public static int s_forceNextSpinIndex;
	
	/// <summary>
	/// Plays all the flying effects first, then adds moves one at a time. Each loop spreads over
	/// about half a second: 5 moves wait 0.1 seconds each.
	/// </summary>
	private IEnumerator IncrementMoves(ComboHarvestable comboType, int numMoves, Transform vfxSource)
	{
		for (int i = 0; i < numMoves; ++i)
		{
			SingletonManager.Get<EffectHelper>().SpawnFX(m_fxPrefab, vfxSource, m_movesTarget, comboType.GetEffectColor(), 0.5f, EffectHelper.GameLayerType.UILayerNormal);
			yield return new WaitForSeconds(0.5f / numMoves);
		}

		for (int i = 0; i < numMoves; ++i)
		{
			SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GiveExtraMoves(1);
			yield return new WaitForSeconds(0.5f / numMoves);
		}
	}

	/// <summary>
	/// Handles only the currency outcomes. Extra moves and rainbows have their own coroutines.
	/// </summary>
	private IEnumerator DoAward(ComboHarvestable comboType, ChanceResult resultType, int amount, Transform vfxSource)
	{
		yield return new WaitForSeconds(0.75f);

		Currencies.CurrencyManager currencyManager = SingletonManager.Get<Currencies.CurrencyManager>();
		switch (resultType)
		{
			case ChanceResult.MagicBeans:
				currencyManager.AddMagic(amount);
				break;
			case ChanceResult.Gems:
				currencyManager.AddPremiumCurrency(amount);
				break;
			case ChanceResult.ExtraLives:
				currencyManager.AddEnergy(amount);
				break;
		}
	}

	/// <summary>
	/// Uses the same eligibility filter as SpawnSpecialComboReaction, but replaces each chosen
	/// space's piece with a new rainbow piece instead of modifying it.
	/// </summary>
	private IEnumerator SpawnRainbow(ComboHarvestable comboType, int numToCreate, Transform vfxSource)
	{
		List<GameBoardSpace> potentials = new List<GameBoardSpace>();

		int width = m_gameBoard.GetWidth();
		int height = m_gameBoard.GetHeight();
		for (int i = 0; i < width; ++i)
		{
			for (int j = 0; j < height; ++j)
			{
				GameBoardSpace gbs = m_gameBoard.Get(i, j);
				if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().Matchable() == true &&
					gbs.GetPieceModification() == null && gbs.GetActivePiece().GetBehaviourModification() == null &&
					gbs.GetPieceType().GetPieceCreatedFromMatch() == null)
				{
					potentials.Add(gbs);
				}
			}
		}

		int numMade = 0;
		for (int i = 0; i < numToCreate; ++i)
		{
			if (potentials.Count > 0)
			{
				int selectedIndex = UnityEngine.Random.Range(0, potentials.Count);
				GameBoardSpace selected = potentials[selectedIndex];

				SingletonManager.Get<EffectHelper>().SpawnFX(m_fxPrefab, vfxSource, selected.transform, comboType.GetEffectColor());

				yield return new WaitForSeconds(0.2f);
				m_gameBoard.ClearSpaceInstant(selected);

				m_gameBoard.GetPieceCreator().CreatePiece(selected, m_rainbowPiece.Get(), Vector2.zero, false, false);
				selected.GetActivePiece().Go3D(true);
				potentials.RemoveAt(selectedIndex);

				numMade += 1;
			}
			else
			{
				break;
			}
		}

		Debug.Log("made " + numMade + " specials!");
	}

	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		int numToCreate = comboType.GetEffectiveness();

		// The spinner is created before the roll, and numToCreate is not used further on this
		// path.
		var newSpinner = Instantiate(m_trickOrTreatSpinner);

		int selectedIndex = s_forceNextSpinIndex;
		if (!s_forceNextSpin)
		{
			// Weighted roll over cumulative weights. With weights 5, 3 and 2 the total is 10, and
			// a roll of 6 passes 5 but falls below 8, selecting index 1. If no entry is reached,
			// the index keeps the value of s_forceNextSpinIndex.
			int totalChance = 0;
			foreach (ChanceSetUp c in m_chanceSetUp)
			{
				totalChance += c.m_chanceAmt;
			}

			int chosen = UnityEngine.Random.Range(0, totalChance);
			int chanceSoFar = 0;
			int count = 0;
			foreach (ChanceSetUp c in m_chanceSetUp)
			{
				chanceSoFar += c.m_chanceAmt;
				if (chosen < chanceSoFar)
				{
					selectedIndex = count;
					break;
				}

				count += 1;
			}
		}

		ChanceSetUp selectedChance = m_chanceSetUp[selectedIndex];

		var spinner = newSpinner.GetComponent<SpecialComboSpinner>();
		float ang = 0.0f;
		// With no angles configured, the wheel stops at 0 plus the extra turns.
		if (selectedChance.m_spinnerAngles.Length > 0)
		{
			ang = selectedChance.m_spinnerAngles[UnityEngine.Random.Range(0, selectedChance.m_spinnerAngles.Length)];
		}
		spinner.Spin(ang, selectedChance.m_resultAudioTrigger);

		// The null check covers the spinner destroying itself after its outro.
		while (spinner != null && !spinner.IsAnimationComplete())
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);

		Debug.Log("WINTER COMBO: " + selectedChance.m_result + " x" + selectedChance.m_numberGiven);

		// The result is recorded in session data before it is awarded.
		SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddWinterCombo(selectedChance.m_result, selectedChance.m_numberGiven);

		switch (selectedChance.m_result)
		{
			case ChanceResult.ExtraLives:
			case ChanceResult.MagicBeans:
			case ChanceResult.Gems:
				yield return StartCoroutine(DoAward(comboType, selectedChance.m_result, selectedChance.m_numberGiven, effectsPosition));
				break;

			case ChanceResult.ExtraMoves:
				yield return StartCoroutine(IncrementMoves(comboType, selectedChance.m_numberGiven, effectsPosition));
				break;

			case ChanceResult.Rainbows:
				yield return StartCoroutine(SpawnRainbow(comboType, selectedChance.m_numberGiven, effectsPosition));
				break;
		}

		s_forceNextSpin = false;
	}
}
