/*
 * Once the link resolves, plays its PlayableDirector. When m_waitUntilFinished is set, it holds
 * the task for the director's duration in seconds.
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
	[CreateAssetMenu(fileName = "RunTimelineAction",menuName="TaskActions/RunTimelineAction")]
	public class RunTimelineAction : TaskAction {

		public RuntimeLink m_playableDirectorLink;
		public bool m_waitUntilFinished = true;

		protected override IEnumerator RunActionInternal()
		{
			while (!m_playableDirectorLink.IsResolved) {
				yield return null;
			}

			var timeLine = m_playableDirectorLink.ResolveAs<PlayableDirector> ();
			timeLine.Play ();
			if (m_waitUntilFinished) {
				yield return new WaitForSeconds ((float)timeLine.duration);
			}
		}

		public override void CompleteInstant ()
		{
			// Jumps playback to 0.1 s before the end and plays, so the timeline reaches its final
			// state almost at once. Nothing happens while the link is unresolved.
			if (m_playableDirectorLink.IsResolved) {
				var timeLine = m_playableDirectorLink.ResolveAs<PlayableDirector> ();
				timeLine.time = timeLine.duration - .1f;
				timeLine.Play ();
			}
		}
	}
}
