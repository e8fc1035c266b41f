/*
 * Task action that turns the canned-sequence flag on the MapCamera on or off and can send the
 * camera back to its room point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "EnableCameraControlTaskAction", menuName = "TaskActions/EnableCameraControlTaskAction")]
    public class EnableCameraControlTaskAction : TaskAction 
	{
		public bool EnableCamera;
		public bool MoveToDefaultRoomPos;

		protected override IEnumerator RunActionInternal()
		{
			// Waits until the MapCamera singleton exists, since CompleteInstant uses it directly.
			while(Fenlera.Singleton<MapCamera>.Instance == null)
				yield return null;

			CompleteInstant();
			yield return null;
		}

		public override void CompleteInstant()
		{
			// EnableCamera true clears the canned-sequence flag; false sets it.
			Fenlera.Singleton<MapCamera>.Instance.IsPlayingCannedSequence = !EnableCamera;

			//Lets move the camera back to it's current room position on exit
			if (MoveToDefaultRoomPos)
				CoroutineRunner.Run(Fenlera.Singleton<MapCamera>.Instance.ReturnToRoomPoint());

		}
	}
}
