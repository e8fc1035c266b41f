/*
 * After m_delay seconds it requests level m_loadThisLevel through a PlayLevelClicked event
 * carrying the index as a boxed int. It then waits until a handler calls the event's Finished
 * callback. CompleteInstant instead credits a win for that level through the currency manager.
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
	[CreateAssetMenu(fileName = "RunLevelAction",menuName="TaskActions/RunLevelAction")]
	public class RunLevelAction : TaskAction {

		[SerializeField]
		private int m_loadThisLevel;
		[SerializeField]
		private float m_delay;

		protected override IEnumerator RunActionInternal()
		{
			yield return new WaitForSeconds(m_delay);
			var evt = new LevelEvent(LevelEvent.eLevelEvent.PlayLevelClicked){
				EventPayload = new GameEvent.BoxedValue(){Type = GameEvent.eBoxedValueType.IntType,IntValue = m_loadThisLevel}
			};
			bool finishedLevel = false;
			evt.Finished = ()=>{
				finishedLevel = true;
			};
			GameEventManager.FireEvent(evt);

			// If no handler ever invokes Finished, this loop does not end.
			while (true) {
				if(finishedLevel)
					break;
				yield return null;
			}
		}

		public override void CompleteInstant ()
		{
			var levelManager = SingletonManager.Get<LevelManager>();
			// m_loadThisLevel indexes the current room's level list, so it must be in range for
			// that room.
			var levelRef = levelManager.CurrentRoom.Levels[m_loadThisLevel];
			var cm = SingletonManager.Get<CurrencyManager>();
			cm.WinLevel (levelRef);
		}
	}
}
