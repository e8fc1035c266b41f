/*
 * Each frame, scales SetLiquidAngle's normalized glint direction by the default clip's frame count
 * and shows that frame, e.g. ratio 0.5 of 8 frames shows frame 4.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class GlintController : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimator m_rotationalGlintAnim;
	
	private void Update()
	{
		float ratio = SingletonManager.Get<SetLiquidAngle>().GetGlintDirectionNormalized();		
		m_rotationalGlintAnim.SetFrame((int)Mathf.Clamp((float)m_rotationalGlintAnim.DefaultClip.frames.Length * ratio, 0f, (float)m_rotationalGlintAnim.DefaultClip.frames.Length));
	}
}
