/*
 * Once the linked UI element resolves, marks the first IUnlockableGraphic under it, inactive
 * children included, as unlocked. It then fires a TaskActionEvent of the configured type and, if
 * enabled, starts a highlight the task does not wait for. CompleteInstant only sets the unlocked
 * flag, with no event or effect.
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
	[CreateAssetMenu(fileName = "UnlockUIElementAction",menuName="TaskActions/UnlockUIElementAction")]
	public class UnlockUIElementAction : TaskAction {

		[SerializeField]
		private RuntimeLink m_uiElement;

		[SerializeField]
		private TaskActionEvent.eTaskActionType m_actionType;

		[SerializeField]
		private bool m_playHighlightEffect = true;

		protected override IEnumerator RunActionInternal()
		{
			while (true) {
				if (m_uiElement.IsResolved)
					break;
				yield return null;
			}

			var unlockable = m_uiElement.Get ().GetComponentInChildren<IUnlockableGraphic> (true);
			// With no IUnlockableGraphic found, the action ends without firing an event.
			if (unlockable != null) {
				unlockable.IsUnlocked = true;
				GameEventManager.FireEvent (new TaskActionEvent(m_actionType));
				if(m_playHighlightEffect){
					CoroutineRunner.Run (PlayHighlightEffect(unlockable));
				}
			}
		}

		public override void CompleteInstant ()
		{
			var unlockable = m_uiElement.Get ().GetComponentInChildren<IUnlockableGraphic> (true);
			if (unlockable != null) {
				unlockable.IsUnlocked = true;
			}
		}

		/// <summary>
		/// The first check comes a frame after the unlock, so a release in that frame does not hide
		/// it. It then shows the first ParticleSystem under the graphic, inactive ones included,
		/// and hides it on the next left mouse-button release anywhere.
		/// </summary>
		private IEnumerator PlayHighlightEffect(IUnlockableGraphic unlockable){
			yield return null;
			MonoBehaviour asMono = unlockable as MonoBehaviour;
			if (asMono != null) {
				var particleSystem = asMono.GetComponentInChildren<ParticleSystem> (true);
				if (particleSystem != null) {
					particleSystem.gameObject.SetActive (true);
					while (true) {
						if (Input.GetMouseButtonUp(0)) {
							particleSystem.gameObject.SetActive (false);
							break;
						}
						yield return null;
					}
				}
			}
		}
	}
}
