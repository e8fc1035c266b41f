/*
 * Waits, checking each frame, until the item's NextUpgradeLevel equals m_upgradeLevel.
 * CompleteInstant awards prestige from the item's next upgrade and sets its current upgrade to
 * m_upgradeLevel.
 */
using UnityEngine;
using System.Collections;
using Main.CustomEvents;
using Utilities.RuntimeLinking;
using GameUI.GameHub;
using Fenlera;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using UnityEngine.Events;
using Levels;
using UnityEngine.UI;
using UnityEngine.Playables;
using Main.Rooms.Items;
using Currencies;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "WaitForItemUpgradeAction",menuName="TaskActions/WaitForItemUpgradeAction")]
	public class WaitForItemUpgradeAction : TaskAction {
		[SerializeField]
		private Item m_item;
		[SerializeField]
		private int m_upgradeLevel;

		protected override IEnumerator RunActionInternal()
		{
			while (m_item.NextUpgradeLevel != m_upgradeLevel) {
				yield return null;
			}

		}

		public override void CompleteInstant ()
		{
			var currencyManager = SingletonManager.Get<CurrencyManager> ();
			// The award is read before SetCurrentUpgrade, so it comes from the upgrade that was
			// next before the jump.
			currencyManager.AddPrestige(m_item.NextUpgrade.XPAward);
			this.m_item.SetCurrentUpgrade (m_upgradeLevel,true);
		}
	}
}
