/*
 * Behaviour that moves an object from where it is when its clip starts to the target's position,
 * in step with the clip's progress, and leaves it on the target when the clip has run to its end.
 */
using UnityEngine;
using UnityEngine.Playables;

public class LerpMoveObjectPlayable : PlayableBehaviour
{
	private GameObject m_objectToMove;
	private Transform m_moveTo;
	private Vector3 m_startPosition;

	public void Initialize(GameObject objectToMove, Transform moveTo)
	{
		m_objectToMove = objectToMove;
		m_moveTo = moveTo;
	}

	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		if (m_objectToMove != null)
			m_startPosition = m_objectToMove.transform.position;
	}

	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		MoveTo((float)(playable.GetTime() / playable.GetDuration()));
	}

	public override void OnBehaviourPause(Playable playable, FrameData info)
	{
		if (playable.GetTime() >= playable.GetDuration())
			MoveTo(1f);
	}

	private void MoveTo(float progress)
	{
		if (m_objectToMove != null && m_moveTo != null)
			m_objectToMove.transform.position = Vector3.Lerp(m_startPosition, m_moveTo.position, progress);
	}
}
