/*
 * Waits for the linked object to resolve, plays the named clip on its Animation component and
 * holds the task until the component stops playing. With no Animation, or if the clip does not
 * start, it ends at once; CompleteInstant does nothing.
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
	[CreateAssetMenu(fileName = "RunAnimationAction",menuName="TaskActions/RunAnimationAction")]
	public class RunAnimationAction : TaskAction {
			
		[SerializeField]
		private RuntimeLink m_animation;

		[SerializeField]
		private string m_clipName;

		protected override IEnumerator RunActionInternal()
		{

			while (!m_animation.IsResolved) {
				yield return null;
			}
			var anim = m_animation.Get().GetComponent<Animation>();
			if (anim != null && anim.Play (m_clipName)) {
				while(anim.isPlaying){
					yield return null;
				}
			}
		}

		public override void CompleteInstant ()
		{
		}
	}
}
