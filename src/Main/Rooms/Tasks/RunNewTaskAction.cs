/*
 * After m_delayTime seconds it starts another RoomTask's RunTask on the UICoordinator. With m_wait
 * set, this action lasts until that task ends; otherwise the other task runs alongside and this
 * action ends at once.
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
	[CreateAssetMenu(fileName = "RunNewTaskAction",menuName="TaskActions/RunNewTaskAction")]
	public class RunNewTaskAction : TaskAction {
		
		[SerializeField]
		private RoomTask m_task;
		[SerializeField]
		private bool m_wait;

		[SerializeField]
		private float m_delayTime;

		protected override IEnumerator RunActionInternal()
		{
			yield return new WaitForSeconds (m_delayTime);
			if (m_wait) {
				// Started through the UICoordinator, the child task's coroutine belongs to that
				// MonoBehaviour and stops if it is disabled or destroyed.
				yield return SingletonManager.Get<UICoordinator> ().StartCoroutine (m_task.RunTask ());
			} else {
				SingletonManager.Get<UICoordinator> ().StartCoroutine (m_task.RunTask ());
			}
		}

		public override void CompleteInstant ()
		{
		}
	}
}
