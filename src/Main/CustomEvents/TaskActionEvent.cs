/*
 * An event asking for a UI action such as dialogue or unlocking a feature button. It has no
 * payload.
 */
using UnityEngine;

namespace Main.CustomEvents
{
	public class TaskActionEvent : GameEvent
	{
		[System.Flags]
		public enum eTaskActionType
		{
            //UI
			RunDialogue = 1 << 0,
			UnlockTaskListButton = 1 << 1,
			UnlockLevelListButton = 1 << 2,
			UnlockStarVault = 1 << 3,
			UnlockPrestige = 1 << 4,
			UnlockCommonMagic = 1 << 5,
			UnlockEnergy = 1 << 6,
			UnlockPremiumCurrency = 1 << 7,
			/// <summary>
			/// The union of every unlock bit, so HasEventType(UnlockedUI) is true for any unlock
			/// action but false for RunDialogue alone.
			/// </summary>
			UnlockedUI = UnlockTaskListButton | UnlockLevelListButton | UnlockStarVault | UnlockPrestige | UnlockCommonMagic | UnlockEnergy | UnlockPremiumCurrency
		}
		
		public eTaskActionType ActionType;

		public TaskActionEvent(eTaskActionType actionType)
		{
			ActionType = actionType;
		}

		public bool HasEventType(eTaskActionType flag)
		{
			return (flag & ActionType) != 0;
		}
	}
}
