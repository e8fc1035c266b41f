/*
 * A UI event for dialogue, speech bubbles and input toggling, with long-backed flags tested
 * bitwise.
 */
namespace Main.CustomEvents
{
	public class UIEvent : GameEvent
	{
		public UIEvent(UIEventType eventType)
		{
			EventType = eventType;
		}

		[System.Flags]
		public enum UIEventType : long
		{
			DialogueUIOpened = 1 << 0,
			DialogueUIClosed = 1 << 1,

			SpeechBubbleOpen = 1 << 2,
			SpeechBubbleClose = 1 << 3,

			DisableInput = 1 << 4,
			EnableInput = 1 << 5,

			/// <summary>
			/// These composites let a single HasEventType call match either the open or the close
			/// of the same element.
			/// </summary>
			Dialogue = DialogueUIOpened | DialogueUIClosed,
			SpeechBubble = SpeechBubbleOpen | SpeechBubbleClose,
		}

		public UIEventType EventType;

		public bool HasEventType(UIEventType flag)
		{
			return (flag & EventType) != 0;
		}
	}
}
