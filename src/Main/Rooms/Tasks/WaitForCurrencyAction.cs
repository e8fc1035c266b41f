/*
 * Checks the currency manager once per frame until the chosen balance, stars or energy, reaches
 * m_waitForValue. CompleteInstant grants that amount through the debug add method instead.
 */
using UnityEngine;
using System.Collections;
using Main.CustomEvents;
using Utilities.RuntimeLinking;
using GameUI.GameHub;
using Fenlera;
using System;
using UnityEngine.EventSystems;
using Currencies;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using UnityEngine.Events;
using Levels;
using UnityEngine.UI;
using UnityEngine.Playables;
using Main.Rooms;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "WaitForCurrencyAction",menuName="TaskActions/WaitForCurrencyAction")]
	public class WaitForCurrencyAction: TaskAction {

		public enum eWaitForCurrencyType {
			Stars,Energy
		};

		public eWaitForCurrencyType m_currencyType;
		public int m_waitForValue;
		[NonSerialized]
		private bool m_valueFound;

		protected override IEnumerator RunActionInternal()
		{
			var currencyManager = SingletonManager.Get<CurrencyManager>();
			// The test is >=, so with m_waitForValue 5 a balance of 5 or more ends the wait; the
			// yield after each check makes at least one frame pass.
			while (!m_valueFound) {
				switch (m_currencyType) {
					case eWaitForCurrencyType.Stars:
						m_valueFound = currencyManager.StarBalance >= m_waitForValue;
						break;
					case eWaitForCurrencyType.Energy:
						m_valueFound = currencyManager.Energy >= m_waitForValue;
						break;
				}
				yield return null;
			}

		}

		public override void CompleteInstant ()
		{
			var currencyManager = SingletonManager.Get<CurrencyManager>();
			// Adds the whole m_waitForValue on top of the current balance: a balance of 2 with
			// value 5 becomes 7.
			currencyManager.AddCurrencyDebug (m_currencyType, m_waitForValue);
		}
	}
}
