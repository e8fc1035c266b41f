/*
 * Spinner that plays an intro animation, rotates to a target angle over a random duration using a
 * curve, posts audio cues, flags completion, plays an outro and destroys itself. Callers start it
 * with Spin and poll IsAnimationComplete.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpecialComboSpinner : MonoBehaviour
{
	[SerializeField]
	private float m_spinTimeMinimum;
	[SerializeField]
	private float m_spinTimeMaximum;
	[SerializeField]
	private float m_completeBeforeEndTime;
	[SerializeField]
	private Transform m_transformToRotate;
	[SerializeField]
	private AnimationCurve m_rotationCompletionCurve;
	[SerializeField] private AnimationClip m_onAnim;
	[SerializeField] private AnimationClip m_offAnim;
	[SerializeField]
	private float m_onAnimDelay;
	[SerializeField]
	private float m_offAnimDelay;
	private float m_animationLength;
	private String m_currentAnimString;
	private bool m_isCompleted;

	public void Spin(float toAngle, string completionAudio)
	{
		float spinLength = UnityEngine.Random.Range(m_spinTimeMinimum, m_spinTimeMaximum);
		StartCoroutine(DoSpin(toAngle, spinLength, completionAudio));
	}

	private void DoAngle(float amt, float targetAngle)
	{
		// The curve maps normalized time to a fraction of the total angle, around the Z axis.
		m_transformToRotate.rotation = Quaternion.AngleAxis(m_rotationCompletionCurve.Evaluate(amt) * targetAngle, Vector3.forward);
	}

	private IEnumerator DoSpin(float targetAngleUnmodified, float spinLength, string completionAudio)
	{
		WingroveAudio.WingroveRoot.Instance.PostEvent("SPINNER_ON");
		GetComponent<Animation>().Play(m_onAnim.name);
		
		yield return new WaitForSeconds(m_onAnimDelay);
		
		WingroveAudio.WingroveRoot.Instance.PostEvent("SPINNER_START");

		// The integer Range excludes its maximum, so one or two full turns are added: a target of
		// 90 becomes 450 or 810.
		float targetAngle = targetAngleUnmodified + (360 * UnityEngine.Random.Range(1, 3));

		float t = 0.0f;
		while (t < spinLength)
		{
			// amt is taken before t advances, so the first frame shows 0 and the loop never
			// reaches 1. The final DoAngle(1) lands exactly on the target.
			float amt = t / spinLength;
			
			t += Time.deltaTime;

			DoAngle(amt, targetAngle);
			
			yield return null;
		}

		DoAngle(1.0f, targetAngle);

		WingroveAudio.WingroveRoot.Instance.PostEvent("SPINNER_STOP");
		if (!string.IsNullOrEmpty(completionAudio))
		{
			WingroveAudio.WingroveRoot.Instance.PostEvent(completionAudio);
		}

		yield return new WaitForSeconds(m_completeBeforeEndTime);

		// The flag is set before the outro, so a waiting caller resumes while the outro plays.
		// After the outro the object is destroyed.
		m_isCompleted = true;

		WingroveAudio.WingroveRoot.Instance.PostEvent("SPINNER_OFF");
		GetComponent<Animation>().Play(m_offAnim.name);
		
		yield return new WaitForSeconds(m_offAnimDelay);

		Destroy(gameObject);
	}

	public bool IsAnimationComplete()
	{
		return m_isCompleted;
	}
}
