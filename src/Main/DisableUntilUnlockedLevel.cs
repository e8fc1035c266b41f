/*
 * Hides a target object until the save system is ready and the current room's level reaches a set
 * index, then shows it. The wait restarts on each enable.
 */
namespace Main
{
	using System.Collections;
	using Levels;
	using Save;
	using UnityEngine;
	using Utilities.SingletonPattern;

	public class DisableUntilUnlockedLevel : MonoBehaviour
	{
		[SerializeField]
		private int m_levelIndexUnlocked;

		[SerializeField]
		private GameObject m_object;

		private Coroutine m_wait;

		void OnEnable()
		{
			m_wait = StartCoroutine(Wait());
		}

		private void OnDisable()
		{
			// Stops the wait so it does not continue while this component is disabled.
			StopCoroutine(m_wait);
		}

		private IEnumerator Wait()
		{
			if (m_object != null)
			{
				m_object.SetActive(false);
			}

			while (!SingletonManager.IsReady<SaveSystem>())
			{
				yield return null;
			}

			// With m_levelIndexUnlocked set to 3, the object stays hidden while CurrentLevel is 0,
			// 1 or 2 and is shown once it reaches 3.
			while (SingletonManager.Get<LevelManager>().CurrentRoom.CurrentLevel < m_levelIndexUnlocked)
			{
				yield return null;
			}

			if (m_object != null)
			{
				m_object.SetActive(true);
			}
		}
	}
}
