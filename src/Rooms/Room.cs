using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Main;
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using Main.Rooms.Tasks;
using Levels;
using Main.Rooms.Items;
using Utilities.SingletonPattern;
using GameUI.GameHub;
using Utilities.RuntimeLinking;
using Currencies;

namespace Rooms
{
	[CreateAssetMenu]
	public class Room : ScriptableObject, IGameEventReceiver<LevelEvent>, IGameEventReceiver<SaveSystemEvent>, IGameEventReceiver<CurrencyEvent>
	{
		//The init sequence "Do this, then play this"
		[SerializeField]
		private RoomTask m_introSequence;

		//Cached items in the room (everything we need to cycle through and do something)
		[SerializeField]
		List<Item> m_roomItems = new List<Item>();

		//Any UI Messages we need to process before running the intro sequence
		[SerializeField]
		List<RoomTask> m_roomTasks = new List<RoomTask>();

		//Order of the overall levels
		[SerializeField]
		List<LevelReference> m_roomLevels;
		public List<LevelReference> Levels { get { return m_roomLevels;} }

		//This is the spot the room is currently bound to (hacky, but not too hacky)
		public RuntimeLink m_bindedTo;
		public RuntimeLink m_fullyCompleted;

		#region Private Vars
		//The name of the room
		[SerializeField]
		string m_roomName;

		//Default position of the room on the tmp camera
		[SerializeField]
		Vector3 m_defaultCameraPos = new Vector3(0, 4, -12);

		//Default rotation of the room on the tmp camera
		[SerializeField]
		Vector3 m_defaultCameraRot = new Vector3(10, 0, 0);

		//Keep track of the index we're on
		[System.NonSerialized]
		private int m_currentLevel = 0;
		#endregion

		#region Public Interfaces
		public List<Item> Items
		{
			get { return m_roomItems; }
		}

		public List<RoomTask> Tasks
		{
			get { return m_roomTasks; }
		}

		public string RoomName
		{
			get { return m_roomName; }
		}
		public Vector3 DefaultCameraPos { get { return m_defaultCameraPos; } }
		public Vector3 DefaultCameraRot { get { return m_defaultCameraRot; } }

		//Set the room name (used to make sure we have robust save files even as we rename)
		public void SetName(string name)
		{
			m_roomName = name;
		}

		public GameObject FullyFurnishedHierarchy { get { return (m_fullyCompleted.IsResolved) ? m_fullyCompleted.Get() : null; } }

		public void Setup()
		{
			GameEventManager.RegisterForEvents(this);
		}

		public int CurrentLevel { get { return m_currentLevel; } }
		#endregion

		//Lets run this room's intro sequence
		public void RunRoomIntroSequence()
		{
			CoroutineRunner.Run(RoomIntroSequence(m_introSequence));
		}

		//This lets the "intro" animation (the new items appearing) play, and THEN do "Task X Complete, do animation Y"
		IEnumerator RoomIntroSequence(RoomTask introTask)
		{ 
			GameEventManager.FireEvent<UIEvent>( new UIEvent(UIEvent.UIEventType.DisableInput) );
			SingletonManager.Get<UICoordinator>().Transition.TransitionIn();

			yield return CoroutineRunner.Run(introTask.RunTask());

			GameEventManager.FireEvent<CoreEvent>(new CoreEvent(CoreEvent.eEventInfo.GameStarted)); 
			GameEventManager.FireEvent<UIEvent>( new UIEvent(UIEvent.UIEventType.EnableInput) );
		}

		//Called when the room 'gets' a new level to play
		public void OnEventReceived(LevelEvent eventData)
		{
			//Here because level rules dictate we should not move on because we are before the room
			//that has the star currencies for this level
			if (eventData.IsEventType(LevelEvent.eLevelEvent.LevelWasWon))
			{
				//Lets see if this is the current level?
				LevelReference lr = eventData.GetPayloadAs<LevelReference>();
				int index = lr.GetIndex() + 1;
				if (index < m_roomLevels.Count && index > m_currentLevel)
				{
					//Unlock the next level
					m_roomLevels[index].IsLocked = false;
					m_currentLevel = index;
				}
			}
		}

		//Called when there were not enough stars for a task, so the first level not yet won gets selected
		public void OnEventReceived(CurrencyEvent eventData)
		{
			if(eventData.IsEventType(CurrencyEvent.eEventInfo.NotEnoughStarsForTask))
			{
				for (int i = 0; i < m_roomLevels.Count; i++)
				{
					if (m_roomLevels[i].WasLevelWon == false)
					{
						GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelSelected) { EventPayload = m_roomLevels[i] });
						break;
					}
				}
			}
		}

		public void UnlockNextLevel()
		{
			if (m_currentLevel < m_roomLevels.Count)
			{
				m_roomLevels[m_currentLevel].CollectMana(true, m_roomLevels[m_currentLevel].TotalAvailableMana);
				SingletonManager.Get<CurrencyManager>().AddMagic((int)m_roomLevels[m_currentLevel].TotalAvailableMana);
				m_roomLevels[m_currentLevel].WasLevelWon = true;
				GameEventManager.FireEvent<LevelEvent>(new LevelEvent(LevelEvent.eLevelEvent.LevelWasWon, m_roomLevels[m_currentLevel]));
			}
		}

		//Specifically related to handling room stuffs of initialization variety
		public void OnEventReceived(SaveSystemEvent eventData)
		{
			//If we loaded
			if (eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.Loaded))
			{
				Main.Save.SaveModel data = eventData.GetPayloadAs<Main.Save.SaveModel>();

				//Lets load all the items
				foreach (Item i in Items)
					i.Load(data);
				//Lets load all the tasks
				foreach (RoomTask taskData in m_roomTasks)
					taskData.Load(data);

				//Do our own loading, since we don't do the CurrencyEvent.eEventInfo.NotEnoughStarsForTask if we don;t 
				//meet the requirements each time
				for (int i = 0; i < m_roomLevels.Count; i++)
				{
					//Make sure level tracker and save match
					m_roomLevels[i].Load(i, data);
					if (m_roomLevels[i].WasLevelWon)
						m_currentLevel++;

					//Remove the lock if we have the special
					if (SingletonManager.Get<LevelManager>().UnlockAllLevels == true)
						m_roomLevels[i].IsLocked = false;
				}

				//Now load the room related things
				m_introSequence.Load(data);
			}
			//Once we've loaded everything, we want to do some post-operation init
			else if (eventData.IsEventType(SaveSystemEvent.eSaveSystemEvent.PostLoad))
			{		
				//Lets load all the tasks
				foreach (RoomTask taskData in m_roomTasks)
					taskData.PostLoad();

				//Lets load all the items
				foreach (Item i in Items)
					i.PostLoad();
			}
		}
	}
}
