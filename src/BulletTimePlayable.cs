/*
 * Behaviour that sets Time.timeScale to the clip's time scale while its clip plays, and puts back the
 * scale it found when the clip stops.
 */
using UnityEngine;
using UnityEngine.Playables;

public class BulletTimePlayable : PlayableBehaviour
{
	private float m_timeScale;
	private float m_previousTimeScale = 1f;
	private bool m_isSlowed;

	public void Initialize(float timeScale)
	{
		m_timeScale = timeScale;
	}

	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		m_previousTimeScale = Time.timeScale;
		Time.timeScale = m_timeScale;
		m_isSlowed = true;
	}

	public override void OnBehaviourPause(Playable playable, FrameData info)
	{
		if (!m_isSlowed)
			return;
		m_isSlowed = false;
		Time.timeScale = m_previousTimeScale;
	}
}
