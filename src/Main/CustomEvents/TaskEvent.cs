/*
 * A task list and task progress event. One constructor takes a payload and the other leaves the
 * payload unset.
 */
using UnityEngine;

namespace Main.CustomEvents
{
	public class TaskEvent : GameEvent
	{
		[System.Flags]
		public enum eTaskEventType
		{
			None = 1 << 0,
			ShowTaskList = 1 << 1,
			ClickTaskInList = 1 << 2,
			TaskCompleted = 1 << 3,
			TaskUnlocked = 1 << 4,
            TaskStarted = 1 << 5,
			TaskActionCompleted = 1 << 6,
			DebugSkipToTask = 1 << 7,
		}

		public TaskEvent(eTaskEventType type, object payload)
		{
			EventType = type;
			EventPayload = payload;
		}

		public TaskEvent(eTaskEventType type)
		{
			EventType = type;
		}

		public eTaskEventType EventType;

		public bool IsEventType(eTaskEventType flag)
		{
			// True when the tested mask shares at least one bit with EventType.
			return (flag & EventType) != 0;
		}
	}
}
