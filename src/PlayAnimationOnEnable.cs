/*
 * Restarts the assigned animation from its beginning each time this object is enabled.
 */
using UnityEngine;

public class PlayAnimationOnEnable : MonoBehaviour
{
	[SerializeField] private Animation m_animation;
	void OnEnable ()
	{
		m_animation.Rewind ();
		m_animation.Play ();
	}	
}
