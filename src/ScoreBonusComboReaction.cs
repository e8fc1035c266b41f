/*
 * Adds the combo's effectiveness to the score with no source piece, sends a UI-layer effect toward
 * the score display, then waits half a second so the awaiting tracker stays locked during the
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class ScoreBonusComboReaction : ComboReaction 
{
	[SerializeField]
	private GameBoard m_gameBoard;
	[SerializeField]
	private Transform m_scoreTarget;
	[SerializeField]
	private GameObject m_fxPrefab;

	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		int scoreBonus = comboType.GetEffectiveness();

		m_gameBoard.Score(null, scoreBonus);
		SingletonManager.Get<EffectHelper>().SpawnFX(m_fxPrefab, effectsPosition, m_scoreTarget, comboType.GetEffectColor(), 0.5f, EffectHelper.GameLayerType.UILayerNormal);

		yield return new WaitForSeconds(0.5f);
	}
}
