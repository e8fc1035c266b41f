/*
 * Rebuilds a 2D Toolkit sprite every frame, taking the sprite from the same object when none is
 * assigned.
 */
using UnityEngine;

public class AnimateTk2dSpriteColor : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite m_uiSprite;

	private void Awake()
	{
		if (m_uiSprite == null)
		{
			m_uiSprite = GetComponent<tk2dBaseSprite>();
		}
	}

	private void Update()
	{
		m_uiSprite.ForceBuild();
	}
}
