using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnSpecialComboReaction : ComboReaction 
{
	[SerializeField]
	private GameBoard m_gameBoard;
	[SerializeField]
	private GameObject m_fxPrefab;

	private IEnumerator SpawnSpecial(ComboHarvestable comboType, List<GameBoardSpace> potentials, int numToCreate, Transform vfxSource)
	{
		yield break;
	}

	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		int numToCreate = comboType.GetEffectiveness();

		Debug.Log("spawning " + numToCreate + " special pieces");

		//get list of valid
		List<GameBoardSpace> potentials = new List<GameBoardSpace>();

		int width = 0;
		int height = 0;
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

		yield return StartCoroutine(SpawnSpecial(comboType, potentials, numToCreate, effectsPosition));
	}
}
