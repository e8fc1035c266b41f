/*
 * Combo reaction that clears as many board spaces as the combo's effectiveness, targeting the
 * listed piece types and blockers first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.SingletonPattern;

public class DestroyBlockerComboReaction : ComboReaction 
{
	[SerializeField]
	private GameBoard m_gameBoard;
	[SerializeField]
	private BehaviourModificationReference[] m_blockersToDestroyREF;
	[SerializeField]
	private PieceTypeReference[] m_piecesToDestroyREF;
	[SerializeField]
	private GameObject m_effectPrefab;

	/// <summary>
	/// Runs in two phases. The first clears random matching targets. The second covers any
	/// shortfall with random filled spaces whose space type counts as uncleared. For example, with
	/// effectiveness 3 and one target on the board, one target is cleared, then two fallback
	/// spaces.
	/// </summary>
	private IEnumerator RemoveBlockers(ComboHarvestable comboType, int numToCreate, Transform vfxSource)
	{
		int numMade = 0;

		//get list of valid
		List<GameBoardSpace> potentials = new List<GameBoardSpace>();

		int width = m_gameBoard.GetWidth();
		int height = m_gameBoard.GetHeight();
		for (int i = 0; i < width; ++i)
		{
			for (int j = 0; j < height; ++j)
			{
				GameBoardSpace gbs = m_gameBoard.Get(i, j);
				if (gbs.IsFilled())
				{
					foreach (PieceTypeReference ptr in m_piecesToDestroyREF)
					{
						if (ptr.Get() == gbs.GetPieceType())
						{
							potentials.Add(gbs);
							break;
						}	
					}

					// A space matching both a piece type and a blocker, or several blocker
					// entries, is added more than once, which raises its chance of being picked.
					foreach (BehaviourModificationReference bmr in m_blockersToDestroyREF)
					{
						if (bmr.Get() != null && bmr.Get() == gbs.GetActivePiece().GetBehaviourModificationOriginal())
						{
							potentials.Add(gbs);
						}
					}
				}
			}
		}

		for (int i = 0; i < numToCreate; ++i)
		{
			// Once all candidates are used, the board is scanned again. If the rescan finds
			// nothing, the loop breaks and the fallback phase takes over.
			if (potentials.Count == 0)
			{
				for (int j = 0; j < width; ++j)
				{
					for (int k = 0; k < height; ++k)
					{
						GameBoardSpace gbs = m_gameBoard.Get(j, k);
						if (gbs.IsFilled())
						{
							foreach (PieceTypeReference ptr in m_piecesToDestroyREF)
							{
								if (ptr.Get() == gbs.GetPieceType())
								{
									potentials.Add(gbs);
									break;
								}	
							}

							foreach (BehaviourModificationReference bmr in m_blockersToDestroyREF)
							{
								if (bmr.Get() != null && bmr.Get() == gbs.GetActivePiece().GetBehaviourModificationOriginal())
								{
									potentials.Add(gbs);
								}
							}
						}
					}
				}
			}

			if (potentials.Count > 0)
			{
				int selectedIndex = Random.Range(0, potentials.Count);
				GameBoardSpace selected = potentials[selectedIndex];

				if (m_effectPrefab != null)
				{
					SingletonManager.Get<EffectHelper>().SpawnFX(m_effectPrefab, vfxSource, selected.transform, comboType.GetEffectColor());
				}

				// The delay lets the effect travel from the source before the space is cleared.
				yield return new WaitForSeconds(0.2f);
				m_gameBoard.ClearSpace(selected);
				potentials.RemoveAt(selectedIndex);

				numMade += 1;
			}
			else
			{
				break;
			}
		}

		// The fallback list is rebuilt on every pass, so it reflects spaces cleared earlier, and
		// it stops when nothing uncleared remains.
		while (numMade < numToCreate)
		{
			potentials.Clear();
			for (int i = 0; i < width; ++i)
			{
				for (int j = 0; j < height; ++j)
				{
					GameBoardSpace gbs = m_gameBoard.Get(i, j);
					if (gbs.IsFilled() && gbs.GetSpaceType().CountsAsUncleared())
					{
						potentials.Add(gbs);
					}
				}
			}

			if (potentials.Count() == 0)
			{
				break;
			}

			int selectedIndex = Random.Range(0, potentials.Count);
			GameBoardSpace selected = potentials[selectedIndex];

			if (m_effectPrefab != null)
			{
				SingletonManager.Get<EffectHelper>().SpawnFX(m_effectPrefab, vfxSource, selected.transform, comboType.GetEffectColor());
			}

			yield return new WaitForSeconds(0.2f);
			m_gameBoard.ClearSpace(selected);
			numMade += 1;
		}
	}

	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		int numToCreate = comboType.GetEffectiveness();

		yield return StartCoroutine(RemoveBlockers(comboType, numToCreate, effectsPosition));
	}
}
