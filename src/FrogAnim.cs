/*
 * Hop starts playback on the serialized tk2d sprite animator.
 */
using UnityEngine;

public class FrogAnim : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimator m_spriteToAnim;

	public void Hop()
	{
		m_spriteToAnim.Play();
	}
}
