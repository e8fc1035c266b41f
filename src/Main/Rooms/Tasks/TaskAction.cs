/*
 * Base for the steps of a RoomTask. RunAction waits m_startDelay, then runs the subclass coroutine
 * again each time it ends until the optional linked action reports IsFinished. Finally it calls
 * OnComplete and sets IsFinished.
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
	[System.Serializable]
	public abstract class TaskAction : ScriptableObject
	{
		[NonSerialized]
		public UnityEngine.Events.UnityAction OnComplete;
		[NonSerialized]
		public bool IsFinished;

		public bool EnsureActionCompletedOnLoad;

		[SerializeField]
		private float m_startDelay;

		[SerializeField]
		private TaskAction m_keepRunningUntilThisActionIsCompleted;

		protected abstract IEnumerator RunActionInternal();
		
		/// <summary>
		/// this is called on load to bring the game into the state the action leaves it in
		/// </summary>
		public abstract void CompleteInstant();

		public IEnumerator RunAction(){
			yield return new WaitForSeconds (m_startDelay);
			IsFinished = false;
			// The body runs at least once. Without a linked action it runs exactly once; with one,
			// it restarts after each pass while that action is unfinished.
			while (true) {
				yield return CoroutineRunner.Run (RunActionInternal ());
				if(m_keepRunningUntilThisActionIsCompleted == null || m_keepRunningUntilThisActionIsCompleted.IsFinished)
					break;
			}
			// OnComplete runs before IsFinished turns true, so a callback still sees this action
			// as unfinished.
			if (OnComplete != null) {
				OnComplete ();
			}
			IsFinished = true;
		}
	}
}
