/*
 * Shows a list of dialogue lines while player input is disabled: it fires a RunDialogue event,
 * waits for a DialogueUI to appear as its payload, then plays each line before re-enabling input.
 */
using GameUI.GameHub;
using Main.CustomEvents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "DialougueAction", menuName = "TaskActions/DialougueAction")]
	public class DialougueAction : TaskAction 
	{
		[SerializeField]
		[TextArea]
		List<string> m_dialogTasks;

		protected override IEnumerator RunActionInternal()
		{
			GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.DisableInput));

			TaskActionEvent eventData = new TaskActionEvent(TaskActionEvent.eTaskActionType.RunDialogue);
			GameEventManager.FireEvent<TaskActionEvent>(eventData);
			// Loops frame by frame until a receiver of the event stores a DialogueUI as its
			// payload.
			while (eventData.GetPayloadAs<DialogueUI>() == null)
				yield return null;

			GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.DialogueUIOpened) { EventPayload = eventData.GetPayloadAs<DialogueUI>() });

			DialogueUI dialogUI = eventData.GetPayloadAs<DialogueUI>();
			if (dialogUI != null)
			{
				// Each line's coroutine runs on the UICoordinator and is yielded on, so lines show
				// one after another.
				foreach (string msg in m_dialogTasks)
					yield return SingletonManager.Get<UICoordinator>().StartCoroutine(dialogUI.ShowDialog(msg));
			}

			GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.DialogueUIClosed));
			GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.EnableInput));
			yield break;
		}

		public override void CompleteInstant()
		{
			// Input is re-enabled only if a dialogue was open when skipping.
			if(SingletonManager.Get<UICoordinator>().IsOpen<DialogueUI>() == true)
			{
				SingletonManager.Get<UICoordinator>().Close<DialogueUI>();
				GameEventManager.FireEvent<UIEvent>(new UIEvent(UIEvent.UIEventType.EnableInput));
			}
		}
	}
}
