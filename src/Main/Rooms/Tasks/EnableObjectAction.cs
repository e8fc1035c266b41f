/*
 * Task action that activates or deactivates a linked scene object once its runtime link resolves.
 */
using Utilities.RuntimeLinking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Main.Rooms.Tasks
{
	[CreateAssetMenu(fileName = "EnableObjectAction", menuName = "TaskActions/EnableObjectAction")]
    public class EnableObjectAction : TaskAction 
	{
		[SerializeField]
		RuntimeLink m_object;

		[SerializeField]
		bool m_enable;

		protected override IEnumerator RunActionInternal()
		{
			// Polls each frame until the link resolves; CompleteInstant skips this wait and calls
			// Get directly.
			while (m_object.IsResolved == false)
				yield return null;
			m_object.Get().SetActive(m_enable);
		}

		public override void CompleteInstant()
		{
			m_object.Get().SetActive(m_enable);
		}
	}
}
