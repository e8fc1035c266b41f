/*
 * Plays a spoken reaction chosen by how many pieces were just destroyed, briefly shows a matching
 * object, and then waits for the chosen threshold's delay. NotifyPiecesDestroyedCount is a
 * coroutine, so callers can yield on it to hold further processing for that delay.
 */
using System;
using UnityEngine;
using System.Collections;
using WingroveAudio;

public class BoardSpeechTriggers : MonoBehaviour
{
	/// <summary>
	/// Shared across all thresholds, so an index played from one threshold also blocks the same
	/// index in another.
	/// </summary>
	int m_lastIndex;
	[SerializeField]
	SpeechTriggerThreshold[] m_thresholds;

	[System.Serializable]
	public class SpeechTriggerThreshold
	{
		[SerializeField]
		public int m_triggerThreshold;
		[SerializeField]
		public string[] m_audioEventList;
		[SerializeField]
		public float m_delayLength;
		[SerializeField]
		public GameObject[] m_enableHierarchy;
	}

	public IEnumerator TurnOffObject(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(go != null) go.SetActive(false);
	}

	public IEnumerator NotifyPiecesDestroyedCount(int count)
	{
		// Picks the threshold with the largest value strictly below count; with thresholds 3 and
		// 6, a count of 6 picks 3. If none qualifies, nothing plays and the coroutine ends
		// immediately.
		SpeechTriggerThreshold best = null;
		foreach(SpeechTriggerThreshold threshold in m_thresholds)
		{
			if(count > threshold.m_triggerThreshold)
			{
				if(best == null || threshold.m_triggerThreshold > best.m_triggerThreshold)
				{
					best = threshold;
				}
			}
		}

		if(best != null)
		{
			int index = UnityEngine.Random.Range(0, best.m_audioEventList.Length);
			// Avoids repeating the previous line when there is a choice; with three events and a
			// last index of 2, a roll of 2 wraps to 0.
			if(index == m_lastIndex && best.m_audioEventList.Length > 1)
			{
				++index;
				if(index >= best.m_audioEventList.Length)
					index = 0;
			}

			WingroveRoot.Instance.PostEvent(best.m_audioEventList[index]);
			m_lastIndex = index;
			if(best.m_enableHierarchy.Length > index && best.m_enableHierarchy[index] != null)
			{
				// Turning the object off before on restarts it if it is still showing from an
				// earlier trigger.
				best.m_enableHierarchy[index].SetActive(false);
				best.m_enableHierarchy[index].SetActive(true);
				if(best.m_enableHierarchy != null)
					StartCoroutine(TurnOffObject(best.m_enableHierarchy[index], best.m_delayLength + 2.0f));
			}

			yield return new WaitForSeconds(best.m_delayLength);
		}
	}
}
