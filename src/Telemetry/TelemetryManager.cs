/*
 * Turns game analytic and room-task events into named telemetry records and sends each one to
 * every provider component found under this object. Initialisation collects the providers, waits
 * until the save system reports ready, then registers for events, so nothing is received before
 * then. Each handler fills a short-lived TelemetryLogger inside a using block. Disposing the
 * logger at the end of that block is what actually sends the event to all providers through
 * LogEvent.
 */
using System.Collections;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using Main.Rooms.Tasks;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Save;

namespace Telemetry
{
	public class TelemetryManager : SingletonBehaviour, IGameEventReceiver<AnalyticEvent>, IGameEventReceiver<TaskEvent>
	{
		/// <summary>
		/// Filled once in CoroutineInitialise; every logged event goes to each entry in turn.
		/// </summary>
		private ITelemetryProvider[] m_providers = null;

		public override IEnumerator CoroutineInitialise()
		{
			// Get providers
			m_providers = GetComponentsInChildren<ITelemetryProvider>();

			// Wait for dependencies
			while(!SingletonManager.Get<SaveSystem>().IsReady)
			{
				yield return null;
			}
			
			// Registration comes last, so events raised before the save system is ready are never
			// received here.
			GameEventManager.RegisterForEvents(this);
		}

		public void OnEventReceived(AnalyticEvent eventData)
		{
			AnalyticData analyticData = eventData.GetPayloadAs<AnalyticData>();

			if(analyticData == null)
			{
				UnityEngine.Debug.LogError("No AnalyticData being sent as payload");
				return;
			}

			// Event types not matched below leave the name unset, so Dispose sends nothing for
			// them.
			using(TelemetryLogger logger = new TelemetryLogger())
			{
				if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.LevelStarted))
				{
					logger.SetEventName("LevelStarted");
					logger.AddEventInfo("LevelIndex", analyticData.LevelIndex);
				}
				else if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.LevelLost))
				{
					logger.SetEventName("LevelLost");
					logger.AddEventInfo("LevelIndex", analyticData.LevelIndex);
					logger.AddEventInfo("CollectedMana", analyticData.ManaCollectedThisPlay);
					logger.AddEventInfo("MovesRemaining", analyticData.MovesRemaining);

					if(analyticData.HarvestLeft != null)
					{
						foreach(KeyValuePair<string, int> kvp in analyticData.HarvestLeft)
						{
							// Each remaining harvest entry becomes its own attribute; for example, key
							// Wheat with value 3 becomes HarvestLeft_Wheat = 3.
							logger.AddEventInfo("HarvestLeft_" + kvp.Key, kvp.Value);
						}
					}
				}
				else if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.LevelWon))
				{
					logger.SetEventName("LevelWon");
					logger.AddEventInfo("LevelIndex", analyticData.LevelIndex);
					logger.AddEventInfo("CollectedMana", analyticData.ManaCollectedThisPlay);
					logger.AddEventInfo("MovesRemaining", analyticData.MovesRemaining);
				}
				else if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.CollectedAllMana))
				{
					logger.SetEventName("CollectedAllMana");
					logger.AddEventInfo("LevelIndex", analyticData.LevelIndex);
				}
				else if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.UpgradePurchased))
				{
					logger.SetEventName("UpgradePurchased");
					logger.AddEventInfo("ItemName", analyticData.ItemName);
					logger.AddEventInfo("UpgradeLevel", analyticData.UpgradeLevel);
					logger.AddEventInfo("Cost", analyticData.UpgradeCost);
				}
				else if(eventData.IsEventType(AnalyticEvent.eAnalyticEvent.StartedGameFromPushNotification))
				{
					logger.SetEventName("ReturnedFromPushNotification");
					// Returning still disposes the logger, so this event is sent with no
					// attributes and without FurthestLevel.
					return;
				}

				// Added after the branches, so every matched event except the push-notification
				// one carries it.
				logger.AddEventInfo("FurthestLevel", analyticData.FurthestLevel);				
			}
		}

		private void LogEvent(string eventName, Dictionary<string, object> customAttributes = null)
		{
			foreach(var provider in m_providers)
			{
				provider.LogEvent(eventName, customAttributes);
			}
		}

		public void OnEventReceived(TaskEvent eventData)
		{
			RoomTask task = eventData.GetPayloadAs<RoomTask>();

			if(task == null)
			{
				return;
			}

			using(TelemetryLogger logger = new TelemetryLogger())
			{
				if(eventData.IsEventType(TaskEvent.eTaskEventType.TaskStarted))
				{
					logger.SetEventName("StartTask");
					logger.AddEventInfo("TaskName", task.name);
				}
				else if(eventData.IsEventType(TaskEvent.eTaskEventType.TaskCompleted))
				{
					logger.SetEventName("FinishTask");
					logger.AddEventInfo("TaskName", task.name);
				}
				else if(eventData.IsEventType(TaskEvent.eTaskEventType.TaskActionCompleted))
				{
					logger.SetEventName("TaskActionCompleted");
					logger.AddEventInfo("TaskName", task.name);
					// Reports one less than the task's current action index; for example, an index
					// of 3 is logged as 2.
					logger.AddEventInfo("CurrentTaskAction", task.TaskActionIndex - 1);
				}
			}
		}

		private class TelemetryLogger : System.IDisposable
		{
			private Dictionary<string, object> m_customAttributes;
			private string m_eventName;

			public TelemetryLogger()
			{

			}

			public void SetEventName(string name)
			{
				m_eventName = name;

				// Ensures that an event with no added info still sends an empty dictionary rather
				// than null.
				if(m_customAttributes == null)
				{
					m_customAttributes = new Dictionary<string, object>();
				}
			}

			public void AddEventInfo(string key, object value)
			{
				if(m_customAttributes == null)
				{
					m_customAttributes = new Dictionary<string, object>();
				}

				// The first value for a key wins, and later adds with the same key are silently
				// dropped.
				if(!m_customAttributes.ContainsKey(key))
				{
					m_customAttributes.Add(key, value);
				}
			}

			public void Dispose()
			{
				// Without a name nothing is sent, which makes unmatched event types a no-op.
				if(string.IsNullOrEmpty(m_eventName))
				{
					return;
				}

				// Reaches the manager through the singleton registry rather than through a stored
				// reference.
				SingletonManager.Get<TelemetryManager>().LogEvent(m_eventName, m_customAttributes);
			}
		}
	}
}
