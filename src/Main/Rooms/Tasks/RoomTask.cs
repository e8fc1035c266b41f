/*
 * Holds one task as an ordered list of TaskActions plus the tasks it waits for. PostLoad counts
 * unfinished prerequisites and hooks their completion; when the count reaches zero the task
 * becomes visible and, if RunTaskOnStart is set or it was partway through, starts. RunTask plays
 * the actions from m_currentTaskIndex onward, advancing that index after each. The task counts as
 * completed when the index equals the action count. Load restores the index and comes before
 * PostLoad, which reads it.
 */
using UnityEngine;
using System.Collections;
using Main.CustomEvents;
using Utilities.RuntimeLinking;
using GameUI.GameHub;
using Fenlera;
using System;
using UnityEngine.EventSystems;
using Currencies;
using System.Collections.Generic;
using Utilities.SingletonPattern;
using UnityEngine.Events;
using Levels;
using UnityEngine.UI;
using UnityEngine.Playables;
using System.Linq;
using Main.Rooms;
using Main.Rooms.Items;

namespace Main.Rooms.Tasks
{
	[System.Serializable,CreateAssetMenu]
	public class RoomTask : ScriptableObject
	{
		/// <summary>
		/// The setter does the unlocking. At zero or below, with the task unfinished, it shows the
		/// task and runs it if RunTaskOnStart or a resumed index allows. Example: with two
		/// prerequisites of which one is done, the count goes 2, then 1, then 0 when the other
		/// fires OnTaskCompleted.
		/// </summary>
		private int TasksNeededToCompleted{
			get{
				return m_tasksNeededToBeCompleted;
			}set{
				m_tasksNeededToBeCompleted = value;
				if(m_tasksNeededToBeCompleted<=0 && IsCompleted == false){
					VisibleInTaskList = true;
					if(RunTaskOnStart == true || m_currentTaskIndex > 0)
						CoroutineRunner.Run (RunTask());
				}
			}
		}

		public event Action OnTaskCompleted;

		[SerializeField]
		private string m_id = string.Empty;
		public string Id{
			get{ return m_id; }
		}

		[SerializeField]
		private string m_taskDescription;

		[SerializeField]
		private Item m_associatedItem;

		[SerializeField]
		private int m_xpAwardOnComplete = 10;

		[SerializeField]
		private int m_starsRequired;

		[SerializeField]
		private Sprite m_taskIcon;

		[SerializeField]
		private bool m_countsTowardsProgress = true;

		[SerializeField]
		private List<TaskAction> m_taskActions;

		[NonSerialized]
		private bool m_visibleInTaskList;

		[SerializeField]
		private List<RoomTask> m_waitForTasks;

		[NonSerialized]
		private int m_currentTaskIndex;
		public int TaskActionIndex{
			get{ return m_currentTaskIndex; }
		}

		[NonSerialized]
		private int m_tasksNeededToBeCompleted;

		[SerializeField]
		private float m_initialDelay;


		[NonSerialized]
		private bool m_isRunning;

		public bool RunTaskOnStart;


		/// <summary>
		/// TaskUnlocked fires only when the value changes to true, so repeated assignments do not
		/// repeat the event.
		/// </summary>
		public bool VisibleInTaskList{
			get{
				return m_visibleInTaskList;
			}private set{
				if(m_visibleInTaskList != value){
					m_visibleInTaskList = value;

					if(m_visibleInTaskList){
						GameEventManager.FireEvent(new TaskEvent(TaskEvent.eTaskEventType.TaskUnlocked,this));
					}
				}
			}
		}

		public string Description{
			get{
				return m_taskDescription;
			}
		}

		public Sprite TaskIcon{
			get{
				return m_taskIcon;
			}
		}

		public int XpAward{
			get{
				return m_xpAwardOnComplete;
			}
		}

		public void SpendStar(){
			if (m_associatedItem != null) {
				m_associatedItem.Upgrade (true);
			}
		}

		/// <summary>
		/// a task is completed if the m_currentTaskIndex has reached the end of the list of actions
		/// </summary>
		public bool IsCompleted{
			// Setting true raises OnTaskCompleted and TaskCompleted only when the index is at the
			// end; setting false does nothing.
			get {
				return m_currentTaskIndex == m_taskActions.Count;
			}set {
				if (m_currentTaskIndex == m_taskActions.Count && value) {
					if(OnTaskCompleted!=null)
						OnTaskCompleted ();

					GameEventManager.FireEvent (new TaskEvent(TaskEvent.eTaskEventType.TaskCompleted, this));
				}
			}
		}

		public int RequiredStars{
			get {
				return m_starsRequired;
			}
		}

		public bool CountsTowardsProgress{
			get {
				return m_countsTowardsProgress;
			}
		}

		public void PostLoad(){

			// With no prerequisites this first assignment is already zero, so the task unlocks
			// right here.
			TasksNeededToCompleted = m_waitForTasks.Count;
			foreach (var item in m_waitForTasks) {
				if(item.IsCompleted){
					TasksNeededToCompleted--;
				}else{
					item.OnTaskCompleted += ()=>{
						TasksNeededToCompleted--;
					};
				}
			}
			// Replays OnComplete for actions finished before the load, so listeners on them see
			// their effects again.
			for(int i=0;i<m_currentTaskIndex;i++){
				if(m_taskActions[i].OnComplete != null){
					m_taskActions[i].OnComplete();
				}
			}
		}

		/// <summary>
		/// Finds saved data by asset name and leaves the index unchanged when there is none.
		/// Actions before that index that are flagged EnsureActionCompletedOnLoad then restore
		/// their end state through CompleteInstant.
		/// </summary>
		public void Load(Save.SaveModel save){

			var taskDatas = save.GetTaskSaveData (this.name);
			if (taskDatas != null) {
				m_currentTaskIndex = taskDatas.TaskActionIndex;
			}
			for (int i = 0; i < m_currentTaskIndex; i++) {
				if (m_taskActions [i].EnsureActionCompletedOnLoad) {
					m_taskActions [i].CompleteInstant ();
				}
			}
		}

		/// <summary>
		/// m_isRunning stops a second call from replaying the actions while one run is active. A
		/// call for a finished task only raises OnTaskCompleted, without the TaskCompleted event.
		/// </summary>
		public IEnumerator RunTask(){
			if (m_isRunning)
				yield break;
			m_isRunning = true;

			if(m_currentTaskIndex < m_taskActions.Count){
				GameEventManager.FireEvent(new TaskEvent(TaskEvent.eTaskEventType.TaskStarted,this));

				yield return new WaitForSeconds(m_initialDelay);
				for (int i = m_currentTaskIndex; i<m_taskActions.Count; i++) {
					yield return CoroutineRunner.Run(m_taskActions [i].RunAction());
					// The index advances only after the action's coroutine ends, so until then it
					// names the action in progress.
					m_currentTaskIndex++;
					GameEventManager.FireEvent(new TaskEvent(TaskEvent.eTaskEventType.TaskActionCompleted,this));
				}
				IsCompleted = true;
			}else{
				if(OnTaskCompleted!=null)
					OnTaskCompleted();
			}
			m_isRunning = false;
		}

	}
}
