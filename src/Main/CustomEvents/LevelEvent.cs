/*
 * A level lifecycle event with a private flag value and an optional payload. Callers test it only
 * through IsEventType, and ToString returns the flag's name.
 */
using Main.Rooms.Tasks;
using UnityEngine.Events;

namespace Main.CustomEvents
{
	public class LevelEvent : GameEvent
	{
		[System.Flags]
		public enum eLevelEvent
		{
			None = 0,
			LastHurrah = 1 << 0,
			LevelWasWon = 1 << 1,
			LevelWasLost = 1 << 2,
			LevelStarted = 1 << 3,
			LevelEnded = 1 << 4,
			TutorialCompleted = 1 << 5,
			LevelUnlocked = 1 << 6,
			LevelResumed = 1 << 7,
			LevelSelected = 1 << 8,
			ShowLevelList = 1 << 9,
			PlayLevelClicked = 1 << 10,
			CollectedStar = 1 << 11,
			HarvestedMana = 1 << 12,
			ShowSettings = 1 << 13,
			/// <summary>
			/// Combines two bits, so a single IsEventType call matches either a win or a loss.
			/// </summary>
			LevelWasLostOrWon = LevelWasLost | LevelWasWon,
		}

		/// <summary>
		/// A public callback slot that this class never invokes itself.
		/// </summary>
		public UnityAction Finished;

		private eLevelEvent LevelEventType;

		public LevelEvent(eLevelEvent levelEvent)
		{
			LevelEventType = levelEvent;
		}

		public LevelEvent(eLevelEvent levelEvent, object payload)
		{
			LevelEventType = levelEvent;

			EventPayload = payload;
		}

		public bool IsEventType(eLevelEvent flag)
		{
			return (flag & LevelEventType) != 0;
		}

		public override string ToString()
		{
			// A combined value prints as its flag names, for example "LastHurrah, LevelStarted".
			return LevelEventType.ToString();
		}
	}
}
