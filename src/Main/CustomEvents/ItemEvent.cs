/*
 * An item upgrade or click event with a flag value and an untyped payload.
 */
using UnityEngine;

namespace Main.CustomEvents
{
	public class ItemEvent : GameEvent
	{
		[System.Flags]
		public enum eItemEventType
		{
			None = 0,
			UpgradeStarted = 1 << 0,
			UpgradeFXShown = 1 << 1,
			UpgradeFinished = 1 << 2,
			ClickedItem = 1 << 3,
			UpgradeItemFromTask = 1 << 4,
			UpgradeInProgress = 1 << 5,
		}
		
		public eItemEventType EventType;

		public ItemEvent(eItemEventType eventType, object payload)
		{
			EventType = eventType;
			EventPayload = payload;
		}

		public bool IsEventType(eItemEventType flag)
		{
			// Matches when any bit is shared, so testing UpgradeStarted | UpgradeFinished is true
			// for either one.
			return (flag & EventType) != 0;
		}
	}
}
