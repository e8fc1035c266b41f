/*
 * Combo reaction that turns random plain pieces on the board into specials, one for each point of
 * effectiveness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnSpecialComboReaction : ComboReaction 
{
	[SerializeField]
	private GameBoard m_gameBoard;
	[SerializeField]
	private GameObject m_fxPrefab;
	[SerializeField]
	private PieceModificationReference[] m_specialsREF;

	/// <summary>
	/// Each pick is removed from the list so no space is chosen twice. The loop stops early when
	/// candidates run out. Each space gets a random entry from m_specialsREF, which must not be
	/// empty.
	/// </summary>
	private IEnumerator SpawnSpecial(ComboHarvestable comboType, List<GameBoardSpace> potentials, int numToCreate, Transform vfxSource)
	{
		for (int i = 0; i < numToCreate && potentials.Count > 0; ++i)
		{
			int selectedIndex = Random.Range(0, potentials.Count);
			GameBoardSpace selected = potentials[selectedIndex];

			Utilities.SingletonPattern.SingletonManager.Get<EffectHelper>().SpawnFX(m_fxPrefab, vfxSource, selected.transform, comboType.GetEffectColor());

			yield return new WaitForSeconds(0.2f);
			selected.GetActivePiece().SetModification(m_specialsREF[Random.Range(0, m_specialsREF.Length)].Get());
			potentials.RemoveAt(selectedIndex);
		}
	}

	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		int numToCreate = comboType.GetEffectiveness();

		Debug.Log("spawning " + numToCreate + " special pieces");

		//get list of valid
		List<GameBoardSpace> potentials = new List<GameBoardSpace>();

		int width = m_gameBoard.GetWidth();
		int height = m_gameBoard.GetHeight();
		for (int i = 0; i < width; ++i)
		{
			for (int j = 0; j < height; ++j)
			{
				GameBoardSpace gbs = m_gameBoard.Get(i, j);
				// Only matchable pieces with no piece or behaviour modification and not created
				// from a match qualify. For example, a piece that is already special is skipped.
				if (gbs.IsFilled() && gbs.GetActivePiece().GetPieceType().Matchable() == true &&
					gbs.GetPieceModification() == null && gbs.GetActivePiece().GetBehaviourModification() == null &&
					gbs.GetPieceType().GetPieceCreatedFromMatch() == null)
				{
					potentials.Add(gbs);
				}
			}
		}

		yield return StartCoroutine(SpawnSpecial(comboType, potentials, numToCreate, effectsPosition));
	}
}
