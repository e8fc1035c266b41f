/*
 * Starts the dark transition without waiting for it. After m_switchObjectsIn seconds it
 * deactivates one linked object and activates the other; if either link is unresolved then,
 * neither changes. CompleteInstant does the swap right away.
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
	[CreateAssetMenu(fileName = "SwitchObjectsWithTransitionAction",menuName="TaskActions/SwitchObjectsWithTransitionAction")]
	public class SwitchObjectsWithTransitionAction : TaskAction {
		[SerializeField]
		private RuntimeLink m_disableThis;
		[SerializeField]
		private RuntimeLink m_enableThis;
		[SerializeField]
		private float m_switchObjectsIn = 1f;
		protected override IEnumerator RunActionInternal()
		{
			// Run alongside; only the wait below holds the action.
			CoroutineRunner.Run(SingletonManager.Get<UICoordinator>().DarkTransition.PlayFull ());
			yield return new WaitForSeconds (m_switchObjectsIn);
			if (m_disableThis.IsResolved && m_enableThis.IsResolved) {
				m_disableThis.Get ().SetActive (false);
				m_enableThis.Get ().SetActive (true);
			}
		}

		public override void CompleteInstant ()
		{
			m_disableThis.Get ().SetActive (false);
			m_enableThis.Get ().SetActive (true);
		}
	}
}
