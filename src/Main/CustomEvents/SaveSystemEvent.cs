/*
 * A save-system event with a flag type and a payload, tested bitwise by IsEventType.
 */
using UnityEngine;

namespace Main.CustomEvents
{
	public class SaveSystemEvent : GameEvent
	{
		[System.Flags]
		public enum eSaveSystemEvent
		{
			None = 0,
			Loaded = 1 << 0,
			/// <summary>
			/// 2 &lt;&lt; 0 equals 2, a separate bit from Loaded's 1.
			/// </summary>
			PostLoad = 2 << 0,
		}
		
		public SaveSystemEvent.eSaveSystemEvent EventType;

		public SaveSystemEvent(eSaveSystemEvent eventType, object payload)
		{
			EventType = eventType;
			EventPayload = payload;
		}

		public bool IsEventType(eSaveSystemEvent flag)
		{
			return (flag & EventType) != 0;
		}
	}
}
