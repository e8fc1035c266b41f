using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "ChangeAmbientColorTaskAction", menuName = "TaskActions/ChangeAmbientColorTaskAction")]
    public class ChangeAmbientColorTaskAction : TaskAction 
	{
		public Color m_changeColorTo;

		protected override IEnumerator RunActionInternal()
		{
			//Lets change the color immediately
			CompleteInstant();
			yield return null;
		}

		//Gets called when we deserialize the task and need to make sure the ccanned quence gets played
		public override void CompleteInstant()
		{
			RenderSettings.ambientLight = m_changeColorTo;
		}
	}
}
