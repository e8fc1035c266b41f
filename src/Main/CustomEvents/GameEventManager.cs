/*
 * A static event hub keyed by event class. The static constructor creates one broadcaster for each
 * listed GameEvent subclass. FireEvent finds the broadcaster for the type argument T and passes
 * the event to it. Receivers are added or removed by reflection: each IGameEventReceiver<X>
 * interface a receiver implements selects X's broadcaster. An event class with no broadcaster is
 * ignored, whether it is fired, registered or deregistered.
 */
using Main.CustomEvents.EventBroadCasters;
using Main.CustomEvents.EventReciverInterfaces;

namespace Main.CustomEvents
{
	using System;
	using System.Collections.Generic;

	public static class GameEventManager
	{
		private static Dictionary<Type, GameEventBroadCaster> m_gameEventBroadCasters;

		//clients can join and leave events via the GameEventManager
		//the manager then passes the event data to the relevant event broadcaster
		//there is a different broadcaster for each class

		static GameEventManager()
		{
			m_gameEventBroadCasters = new Dictionary<Type, GameEventBroadCaster>();

			//default event broadcasters
			RegisterBroadCaster<TaskEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<UIEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<CurrencyEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<ItemEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<LevelEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<SaveSystemEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<TaskActionEvent>(new GameEventBroadCaster());
			RegisterBroadCaster<CoreEvent>(new GameEventBroadCaster());
            RegisterBroadCaster<AnalyticEvent>(new GameEventBroadCaster());
		}

		private static void RegisterBroadCaster<T>(GameEventBroadCaster broadcaster)
			where T : GameEvent
		{
			var type = typeof(T);
			GameEventBroadCaster caster = null;

			// On a duplicate type the first broadcaster is kept and the new one is dropped.
			if (!m_gameEventBroadCasters.TryGetValue(type, out caster))
			{
				m_gameEventBroadCasters.Add(type, broadcaster);
			}
		}

		public static void FireEvent<T>(T gameEvent)
			where T : GameEvent
		{
			// Uses the compile-time T, not gameEvent.GetType(). A LevelEvent passed through a
			// GameEvent-typed variable would look up GameEvent and reach no receivers.
			var type = typeof(T);
			GameEventBroadCaster caster = null;


			if (m_gameEventBroadCasters.TryGetValue(type, out caster))
			{
				caster.BroadcastEvent(gameEvent);
			}
		}

		public static void DeRegisterForEvent(IGameEventReceiverBase receiver)
		{
			GameEventBroadCaster caster = null;

			var types = GetCoupledReceiverType(receiver, typeof(IGameEventReceiver<>));

			foreach (var type in types)
			{
				if (m_gameEventBroadCasters.TryGetValue(type, out caster))
				{
					caster.DeRegisterReceiver(receiver);
				}
			}
		}

		/// <summary>
		/// Lazily yields the type argument of each matching generic interface. For example, a
		/// receiver implementing IGameEventReceiver&lt;LevelEvent&gt; and
		/// IGameEventReceiver&lt;UIEvent&gt; yields LevelEvent, then UIEvent.
		/// </summary>
		private static IEnumerable<Type> GetCoupledReceiverType(IGameEventReceiverBase receiver, Type isTypeOf)
		{
			var interfaces = receiver.GetType().GetInterfaces();

			foreach (var type in interfaces)
			{
				if (type.IsGenericType
				    && type.GetGenericTypeDefinition() == isTypeOf)
				{
					yield return type.GetGenericArguments()[0];
				}
			}
		}

		public static void RegisterForEvents(IGameEventReceiverBase receiver)
		{
			GameEventBroadCaster caster = null;

			var types = GetCoupledReceiverType(receiver, typeof(IGameEventReceiver<>));

			foreach (var type in types)
			{
				if (m_gameEventBroadCasters.TryGetValue(type, out caster))
				{
					caster.RegisterReceiver(receiver);
				}
			}
		}
	}
}
