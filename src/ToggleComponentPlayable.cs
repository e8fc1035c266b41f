/*
 * Behaviour that sets a component's enabled state to the start value when its clip starts, and to
 * the end value when the clip has run to its end.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ToggleComponentPlayable : PlayableBehaviour
{
	private MonoBehaviour m_component;
	private bool m_enabledOnStart;
	private bool m_enabledOnEnd;

	public void Initialize(MonoBehaviour component, bool enabledOnStart, bool enabledOnEnd)
	{
		m_component = component;
		m_enabledOnStart = enabledOnStart;
		m_enabledOnEnd = enabledOnEnd;
	}

	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		if (m_component != null)
			m_component.enabled = m_enabledOnStart;
	}

	public override void OnBehaviourPause(Playable playable, FrameData info)
	{
		if (m_component != null && playable.GetTime() >= playable.GetDuration())
			m_component.enabled = m_enabledOnEnd;
	}
}
