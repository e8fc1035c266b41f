/*
 * Saves a PlayableDirector's time and this object's position and rotation on disable, then
 * restores them on enable. Playback resumes only if the saved time is above zero.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Restore timeline to same state when player returns to game.
/// </summary>
public class RestorePlayableDirectorState : MonoBehaviour
{
	private PlayableDirector m_director;
	private double m_timeDisabled;

	private Vector3 m_positionOnDisabled;
	private Quaternion m_rotationOnDisabled;
    private Animator m_animator;

    private void Awake()
	{
		m_director = GetComponent<PlayableDirector>();
        m_animator = GetComponent<Animator>();
		if (m_director == null)
			Destroy (this);

		// Captured in Awake because OnEnable runs right after it and would otherwise apply default
		// values. m_timeDisabled likewise starts at 0, so the first enable sets time 0 and does
		// not play.
		m_positionOnDisabled = transform.position;
		m_rotationOnDisabled = transform.rotation;

    }

	private void OnEnable()
	{
		if (m_director == null)
			return;

		m_director.time = m_timeDisabled;

        if (m_director.time > 0)
            m_director.Play();


        transform.position = m_positionOnDisabled;
		transform.rotation = m_rotationOnDisabled;
	}

	private void OnDisable()
	{
		if (m_director == null)
			return;

		m_timeDisabled = m_director.time;

		m_positionOnDisabled = transform.position;
		m_rotationOnDisabled = transform.rotation;
	}
}
