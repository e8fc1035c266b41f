/*
 * Keeps the persisted SaveModel in step with gameplay by listening to task, currency, level,
 * task-action, item and core events, writing each change into the model and storing the model as
 * one JSON string under a single PlayerPrefs key. Initialisation waits for the LevelManager,
 * registers for events, then loads or creates the model and announces it with a Loaded event.
 * Readiness is only signalled later, on GameStarted, right after a PostLoad event. Writes are held
 * back while a level is in progress and resume when it ends.
 */
using Currencies;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Rooms;
using Main.Rooms.Items;
using Main.Rooms.Tasks;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

namespace Main.Save
{
	public class SaveSystem : SingletonBehaviour,
        IGameEventReceiver<TaskEvent>,
        IGameEventReceiver<CurrencyEvent>,
        IGameEventReceiver<LevelEvent>,
        IGameEventReceiver<TaskActionEvent>,
        IGameEventReceiver<ItemEvent>,
        IGameEventReceiver<CoreEvent>
	{
		public SaveModel Data { get { return m_saveModel; } }

		private SaveModel m_saveModel;
		/// <summary>
		/// Counts levels in progress: LevelStarted raises it, LevelEnded lowers it, and Save writes
		/// nothing while it is above zero.
		/// </summary>
		private int m_waitForSaveRefCount;

		#region singleton overrides

        public override IEnumerator CoroutineInitialise()
        {
            // Polled once per frame until the LevelManager reports ready.
            while(!SingletonManager.IsReady<Levels.LevelManager>())
            {
                yield return null;
            }

            GameEventManager.RegisterForEvents(this);


            // First run: an empty model is written straight away so the key exists on the next
            // launch.
            if(!PlayerPrefs.HasKey("SaveGame"))
            {
                m_saveModel = new SaveModel();

                PlayerPrefs.SetString("SaveGame", JsonConvert.SerializeObject(m_saveModel));

                GameEventManager.FireEvent<SaveSystemEvent>(new SaveSystemEvent(SaveSystemEvent.eSaveSystemEvent.Loaded, m_saveModel));
            }
			else
			{
				m_saveModel = JsonConvert.DeserializeObject<SaveModel>( PlayerPrefs.GetString("SaveGame") );
                GameEventManager.FireEvent<SaveSystemEvent>(new SaveSystemEvent(SaveSystemEvent.eSaveSystemEvent.Loaded, m_saveModel));
			}
        }

		
        #endregion

        private void Save()
		{
			// Changes made to the model while a level runs stay in memory and reach PlayerPrefs
			// with the first Save call after the count drops back to zero.
			if (m_waitForSaveRefCount > 0)
			{
				return;
			}

            string payload = JsonConvert.SerializeObject(m_saveModel);

            PlayerPrefs.SetString( "SaveGame", payload );
		}

        #region event handler implementations
        public void OnEventReceived(TaskEvent eventData)
        {
            if (eventData.IsEventType(TaskEvent.eTaskEventType.TaskCompleted | 
                TaskEvent.eTaskEventType.TaskUnlocked | 
                TaskEvent.eTaskEventType.TaskStarted | 
                TaskEvent.eTaskEventType.TaskActionCompleted))
            {
                RoomTask task = eventData.GetPayloadAs<RoomTask>();
                if(task != null)
                {
                    m_saveModel.SetTaskData(task);
                    Save();
                }
            }
        }

        public void OnEventReceived(CurrencyEvent eventData)
        {
            CurrencyManager.Currencies currency = eventData.GetPayloadAs<CurrencyManager.Currencies>();
            if (currency != null)
            {
                m_saveModel.SetCurrencyBalance(currency);
                Save();
            }
        }

        public void OnEventReceived(LevelEvent eventData)
        {
            if(eventData.IsEventType(LevelEvent.eLevelEvent.TutorialCompleted))
            {
                BoardTemplate template = eventData.GetPayloadAs<BoardTemplate>();
                if(template != null)
                {
                    // Only the model is updated here; the flag reaches PlayerPrefs with the next
                    // Save call, such as the one on LevelEnded.
                    m_saveModel.SetTutorialComplete(template.m_boardTutorial.GetId());
                }
            }

            if(eventData.IsEventType(LevelEvent.eLevelEvent.LevelStarted))
            {
                m_waitForSaveRefCount++;
            }
            else if(eventData.IsEventType(LevelEvent.eLevelEvent.LevelEnded))
            {
                // Lowered before the LevelEnded save below, so with one level running the count
                // goes from 1 to 0 and that save goes through.
                m_waitForSaveRefCount--;
            }

			if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelEnded | LevelEvent.eLevelEvent.LevelUnlocked))
			{
				LevelReference levelReference = eventData.GetPayloadAs<LevelReference>();
				if (levelReference != null)
				{
					m_saveModel.SetLevelData(levelReference);
					Save();
				}
			}
        }

        public void OnEventReceived(TaskActionEvent eventData)
        {
            if(eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockLevelListButton))
            {
                m_saveModel.UnlockLevelListButton();
            }

            if(eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockTaskListButton))
            {
                m_saveModel.UnlockTaskListButton();
            }

            if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockStarVault))
            {
                m_saveModel.UnlockStarVault();
            }

            if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockPrestige))
            {
                m_saveModel.UnlockPrestige();
            }

            if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockCommonMagic))
            {
                m_saveModel.UnlockCommonMagic();
            }

            if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockEnergy))
            {
                m_saveModel.UnlockEnergy();
            }

            if (eventData.HasEventType(TaskActionEvent.eTaskActionType.UnlockPremiumCurrency))
            {
                m_saveModel.UnlockPremiumCurrency();
            }

            // Runs for every task-action event, whether or not any unlock flag matched.
            Save();
        }

        public void OnEventReceived(ItemEvent eventData)
        {
            if(eventData.IsEventType(ItemEvent.eItemEventType.UpgradeFinished))
            {
                Item item = eventData.GetPayloadAs<Item>();
                if(item != null)
                {
                    // NextUpgradeLevel is recorded as the item's stored upgrade level.
                    m_saveModel.SetCurrentUpgradeLevelForItem(item.name, item.NextUpgradeLevel);
                    Save();
                }
            }
        }

        public void OnEventReceived(CoreEvent eventData)
        {
            if(eventData.IsEventType(CoreEvent.eEventInfo.GameStarted))
            {
                // PostLoad is fired before IsReady is set; IsReady stays false from load until
                // this event arrives.
                GameEventManager.FireEvent<SaveSystemEvent>(new SaveSystemEvent(SaveSystemEvent.eSaveSystemEvent.PostLoad, m_saveModel));

                IsReady = true;
            }
        }
		#endregion
	}
}
