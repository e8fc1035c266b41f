/*
 * After a half-second pause, adds the combo's effectiveness value as magic currency.
 */
using System.Collections;
using UnityEngine;

public class EarnCurrencyComboReaction : ComboReaction 
{
	protected override IEnumerator ProcessCombo(ComboHarvestable comboType, Transform effectsPosition)
	{
		yield return new WaitForSeconds(0.5f);
		Utilities.SingletonPattern.SingletonManager.Get<Currencies.CurrencyManager>().AddMagic(comboType.GetEffectiveness());
	}
}
