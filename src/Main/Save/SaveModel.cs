/*
 * Holds the whole persisted game state as one object that Newtonsoft.Json writes and reads: item
 * upgrade levels, task progress, currency, per-level results, completed tutorials and cinematics,
 * and which hub elements are unlocked. Dictionaries and nested objects start non-null, so a fresh
 * instance serializes and answers queries immediately. Completion and unlock flags only move to
 * true; level, task and upgrade entries are created on first write and updated afterwards.
 */
using Currencies;
using Main.Rooms.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Main.Save
{
	/// <summary>
	/// OptOut includes public members by default; the JsonProperty attributes are what pull the
	/// private fields into the JSON.
	/// </summary>
	[JsonObject( MemberSerialization = MemberSerialization.OptOut )]
    public class SaveModel
	{
		#region serialized properties
		[JsonProperty]
		private int m_saveVersion;

		[JsonProperty]
		private Dictionary<string, int> m_itemUpgradeLevels = new Dictionary<string, int>();

		[JsonProperty]
		private Dictionary<string, TaskData> m_roomTasks = new Dictionary<string, TaskData>();

		[JsonProperty]
		private CurrencyManager.Currencies m_currency = new CurrencyManager.Currencies();

		[JsonProperty]
		private Dictionary<int, LevelData> m_levelProgressPerRoom = new Dictionary<int, LevelData>();

		[JsonProperty]
		private Dictionary<string, bool> m_potionPopCompletedTutorials = new Dictionary<string, bool>();

		[JsonProperty]
		private HubUIVisibleGraphics m_hubUIState = new HubUIVisibleGraphics();

		[JsonProperty]
		private Dictionary<string, bool> m_completedCinematicSequences = new Dictionary<string, bool>();
		#endregion

		/// <summary>
		/// Unknown names read as false, so a missing entry means the sequence has not been
		/// completed.
		/// </summary>
		public bool GetIsCinematicSequenceComplete(string sequenceName)
		{
			if (m_completedCinematicSequences.ContainsKey(sequenceName))
			{
				return m_completedCinematicSequences[sequenceName];
			}

			return false;
		}

		public void SetCinematicSequenceComplete(string sequenceName)
		{
			// Adding only when absent makes repeat calls harmless; nothing here sets an entry back
			// to false.
			if (!m_completedCinematicSequences.ContainsKey(sequenceName))
			{
				m_completedCinematicSequences.Add(sequenceName, true);
			}
		}

		#region hub ui methods and data
		/// <summary>
		/// Plain flag holder serialized with the model; each flag starts false and the Unlock
		/// methods below only ever set flags to true.
		/// </summary>
		public class HubUIVisibleGraphics
		{
			public bool TaskListButtonVisible;
			public bool LevelListButtonVisible;
			public bool StarVaultVisible;
			public bool PrestigeVisible;
			public bool CommonMagicVisible;
			public bool EnergyVisible;
			public bool PremiumCurrencyVisible;
		}

		public void UnlockTaskListButton()
		{
			m_hubUIState.TaskListButtonVisible = true;
		}

		public void UnlockLevelListButton()
		{
			m_hubUIState.LevelListButtonVisible = true;
		}

		public void UnlockStarVault()
		{
			m_hubUIState.StarVaultVisible = true;
		}

		public void UnlockPrestige()
		{
			m_hubUIState.PrestigeVisible = true;
		}

		public void UnlockCommonMagic()
		{
			m_hubUIState.CommonMagicVisible = true;
		}

		public void UnlockPremiumCurrency()
		{
			m_hubUIState.PremiumCurrencyVisible = true;
		}

		public void UnlockEnergy()
		{
			m_hubUIState.EnergyVisible = true;
		}

		public bool GetIsTaskListButtonVisible()
		{
			return m_hubUIState.TaskListButtonVisible;
		}

		public bool GetIsLevelListButtonVisible()
		{
			return m_hubUIState.LevelListButtonVisible;
		}

		public bool GetIsStarVaultVisible()
		{
			return m_hubUIState.StarVaultVisible;
		}

		public bool GetIsPrestigeVisible()
		{
			return m_hubUIState.PrestigeVisible;
		}

		public bool GetIsCommonMagicVisible()
		{
			return m_hubUIState.CommonMagicVisible;
		}

		public bool GetIsEnergyVisible()
		{
			return m_hubUIState.EnergyVisible;
		}

		public bool GetIsPremiumCurrencyVisible()
		{
			return m_hubUIState.PremiumCurrencyVisible;
		}
		#endregion

		public bool GetIsTutorialComplete(string tutorialID)
		{
			if (m_potionPopCompletedTutorials.ContainsKey(tutorialID))
			{
				return m_potionPopCompletedTutorials[tutorialID];
			}

			return false;
		}

		public void SetTutorialComplete(string tutorialID)
		{
			if (!m_potionPopCompletedTutorials.ContainsKey(tutorialID))
			{
				// Guarded like the cinematic setter, so an existing entry, even a false one loaded
				// from JSON, is left untouched.
				m_potionPopCompletedTutorials[tutorialID] = true;
			}
		}

		/// <summary>
		/// Returns null for an index with no recorded progress, so callers must check for null.
		/// </summary>
		public LevelData GetLevelData(int levelIndex)
		{
			LevelData ret = null;

			if (m_levelProgressPerRoom.TryGetValue(levelIndex, out ret))
			{
				return ret;
			}

			return null;
		}
		
		/// <summary>
		/// A level counts as fully completed when the reference already says so, or when it was won
		/// with all available mana collected: won with 30 of 30 mana gives true, won with 20 of 30
		/// gives false unless IsFullyCompleted is already set on the reference.
		/// </summary>
		public void SetLevelData(LevelReference level)
		{
            // Calculate if level was fully completed
            var isFullyCompleted = level.IsFullyCompleted || (level.WasLevelWon && level.TotalCollectedMana >= level.TotalAvailableMana);

			if (!m_levelProgressPerRoom.ContainsKey( level.GetIndex() ))
			{
				m_levelProgressPerRoom.Add(level.GetIndex(), new LevelData() {
					HasWonLevel = level.WasLevelWon,
					ManaCollected = level.TotalCollectedMana,
                    IsFullyCompleted = isFullyCompleted,
                    IsLocked = level.IsLocked
				});
			}
			else
			{
				if (!m_levelProgressPerRoom[level.GetIndex()].HasWonLevel && level.WasLevelWon)
				{
                    //only set, if not set previously => dont override previously achived win state.
					m_levelProgressPerRoom[level.GetIndex()].HasWonLevel = true;
                }

                // Unlike the win flag, mana, full completion and lock state are replaced with the
                // latest values, even when lower than before.
                m_levelProgressPerRoom[level.GetIndex()].ManaCollected = level.TotalCollectedMana;
                m_levelProgressPerRoom[level.GetIndex()].IsFullyCompleted = isFullyCompleted;
                m_levelProgressPerRoom[level.GetIndex()].IsLocked = level.IsLocked;
            }
        }
		
		/// <summary>
		/// Per-level progress record stored under its level index.
		/// </summary>
		public class LevelData
		{
			public float ManaCollected;
			public bool HasWonLevel;
			public bool IsFullyCompleted;
			public bool IsLocked;
		}


		public void SetCurrencyBalance(CurrencyManager.Currencies currency)
		{
			// The given object itself is stored, so changes made to it later are included in the
			// next serialization.
			m_currency = currency;
		}

		public CurrencyManager.Currencies GetCurrencyBalances()
		{
			return m_currency;
		}
		

        /// <summary>
        /// Null means the task has no saved entry yet.
        /// </summary>
        public TaskData GetTaskSaveData(string taskName)
        {
            if(m_roomTasks.ContainsKey(taskName))
            {
                return m_roomTasks[taskName];
            }

            return null;
        }

        /// <summary>
        /// Entries are keyed by the task's name, so two tasks with the same name share one record.
        /// </summary>
        public void SetTaskData(RoomTask task)
        {
            if(!m_roomTasks.ContainsKey(task.name))
            {
                m_roomTasks.Add(task.name, new TaskData()
                {
                    TaskActionIndex = task.TaskActionIndex
                }
                );
            }
            else
            {
                m_roomTasks[task.name].TaskActionIndex = task.TaskActionIndex;
            }
        }

        /// <summary>
        /// Returns null rather than zero when nothing is stored, letting callers tell an unrecorded
        /// item from one at level zero.
        /// </summary>
        public int? GetCurrentUpgradeLevelForItem(string itemName)
        {
            if(m_itemUpgradeLevels.ContainsKey(itemName))
            {
                return m_itemUpgradeLevels[itemName];
            }

            return null;
        }

        public void SetCurrentUpgradeLevelForItem(string itemName, int value)
        {
            if(!m_itemUpgradeLevels.ContainsKey(itemName))
            {
                m_itemUpgradeLevels.Add(itemName, value);
            }
            else
            {
                m_itemUpgradeLevels[itemName] = value;
            }
        }

        public class TaskData
        {
            public int TaskActionIndex;
        }
    }
}
