/*
 * Base for combo reactions. DoCombo records the combo in the current level's session data, then
 * runs the subclass's ProcessCombo as a coroutine on this component and waits for it to finish.
 */
using UnityEngine;
using System.Collections;

public abstract class ComboReaction : MonoBehaviour 
{
  [SerializeField]
  ComboHarvestable.ComboResultType m_resultType;

  public ComboHarvestable.ComboResultType GetResultType()
  {
    return m_resultType;
  }
  
  public IEnumerator DoCombo(ComboHarvestable comboType, Transform effectSourcePosition)
  {
    Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().ComboAchieved(comboType.GetPieceForComboStep());

    // do stuff and wrap it up in subclasses
    yield return StartCoroutine(ProcessCombo(comboType, effectSourcePosition)); 
  }
  
  protected abstract IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectSourcePosition);
}
