/*
 * Grants extra moves for a combo. The count comes from the combo's effectiveness, and the effects
 * fly to the moves target before the moves are given one by one.
 */
using UnityEngine;
using System.Collections;

public class AddMovesComboReaction : ComboReaction
{
  [SerializeField]
  private GameBoard m_gameBoard;

  [SerializeField]
  private Transform m_movesTarget;

  [SerializeField]
  private GameObject m_fxPrefab;

  /// <summary>
  /// The effects spawn first and the moves come after; each phase spreads its steps over about half
  /// a second, so 2 moves wait 0.25 s per step.
  /// </summary>
  private IEnumerator IncrementMoves(ComboHarvestable comboType, int numMoves, Transform vfxSource)
  {
    for (int index = 0; index < numMoves; index++)
    {
      Utilities.SingletonPattern.SingletonManager.Get<EffectHelper>().SpawnFX(m_fxPrefab, vfxSource, m_movesTarget, comboType.GetEffectColor(), 1f / 2f, EffectHelper.GameLayerType.UILayerNormal);
      yield return new WaitForSeconds((1f / 2f) / numMoves);
    }

    for (int index = 0; index < numMoves; index++)
    {
      Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GiveExtraMoves(1);

      yield return new WaitForSeconds((1f / 2f) / numMoves);
    }
  }

  protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
  {
    int numExtraMoves = comboType.GetEffectiveness();

    yield return StartCoroutine(IncrementMoves(comboType, numExtraMoves, effectsPosition));
  }
}
