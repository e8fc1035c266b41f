using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "CompoundAction", menuName = "TaskActions/CompoundAction")]
	public class CompoundAction : TaskAction
	{
		[SerializeField]
		List<TaskAction> m_taskActionSet;

		//Lets override the running of the task as we need to track "all tasks completed" rather than move to the next task
		protected override IEnumerator RunActionInternal()
		{
			//Lets start all the tasks
			int tasks = m_taskActionSet.Count;

			foreach (TaskAction taskAction in m_taskActionSet)
			{
				CoroutineRunner.Run(taskAction.RunAction());

				//Setup a hook to count how many completed
				taskAction.OnComplete += delegate
				{
					tasks--;
				};
			}

			//Now we wait until we're complete;
			while (tasks > 0)
				yield return null;
		}

		public override void CompleteInstant()
		{
			//Loop through any items that should be doen
			foreach (TaskAction taskAction in m_taskActionSet)
			{
				if (taskAction.EnsureActionCompletedOnLoad)
					taskAction.CompleteInstant();
			}
		}
	}
}
