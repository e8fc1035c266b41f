using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Main.Rooms.Tasks
{	
	//Lets you run 0 - many music events in a single operation
	//with no transitioning between them
	[CreateAssetMenu(fileName = "AudioEventAction", menuName = "TaskActions/AudioEventAction")]
	public class AudioEventAction : TaskAction 
	{
		[SerializeField]
		List<string> m_audioEvents = new List<string>();

		protected override IEnumerator RunActionInternal()
		{
			yield return null;
			//Lets post each audio event
			foreach (string audioEvent in m_audioEvents)
			{
				if (audioEvent != string.Empty)
					WingroveAudio.WingroveRoot.Instance.PostEvent(audioEvent);
			}
			yield return null;
		}

		//Gets called when we deserialize the task and need to make sure the ccanned quence gets played
		public override void CompleteInstant() { }
	}
}
