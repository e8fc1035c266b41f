/*
 * Polls each frame until the CurrencyManager singleton exists. With a task assigned, it waits
 * until the star balance covers that task's RequiredStars and then fires ClickTaskInList for it;
 * with no task, it removes one star.
 */
using UnityEngine;
using System.Collections;
using Main.CustomEvents;
using Utilities.RuntimeLinking;
using GameUI.GameHub;
using Fenlera;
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
	[CreateAssetMenu(fileName = "SpendStarAction",menuName="TaskActions/SpendStarAction")]
	public class SpendStarAction : TaskAction {

		public RoomTask m_task;

		protected override IEnumerator RunActionInternal()
		{
			var currencyManager = SingletonManager.Get<CurrencyManager> ();
			while (currencyManager == null) {
				currencyManager = SingletonManager.Get<CurrencyManager> ();
				yield return null;
			}
			if (m_task != null) {
				// StarBalance is read again every frame, so RequiredStars 3 holds the action until
				// the balance reaches 3.
				while (currencyManager.StarBalance < m_task.RequiredStars) {
					yield return null;
				}

				GameEventManager.FireEvent (new TaskEvent (TaskEvent.eTaskEventType.ClickTaskInList, m_task));
			} else if(m_task == null){
				currencyManager.RemoveStar ();
			}
			yield return null;
		}

		public override void CompleteInstant ()
		{
		}
	}
}
