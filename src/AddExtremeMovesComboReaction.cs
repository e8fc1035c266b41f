/*
 * Grants extreme moves for a combo. The combo's effectiveness sets the count, and one effect per
 * move flies to the moves target before the moves are added one at a time.
 */
using UnityEngine;
using System.Collections;

public class AddExtremeMovesComboReaction : ComboReaction
{
  [SerializeField]
  private GameBoard m_gameBoard;

  [SerializeField]
  private Transform m_movesTarget;

  [SerializeField]
  private GameObject m_fxPrefab;

  /// <summary>
  /// Two phases of about half a second each: with 4 moves, every step waits 0.125 s. With 0 moves
  /// both loops are skipped and nothing waits.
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
      Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().AddExtremeMoves(1);

      yield return new WaitForSeconds((1f / 2f) / numMoves);
    }
  }

  protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
  {
    int numExtremeMoves = comboType.GetEffectiveness();

    yield return StartCoroutine(IncrementMoves(comboType, numExtremeMoves, effectsPosition));
  }
}
