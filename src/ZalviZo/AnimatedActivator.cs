/*
 * Shows and hides an object by driving an Animator bool named "Show" after an optional delay. It
 * posts an audio event, toggles child colliders and sets m_active. Callbacks wait for layer-0
 * states tagged "Showing" or "Hidden", and hiding finishes by deactivating the GameObject. Every
 * Show or Hide cancels the object's running coroutines, so the latest request wins.
 */
using System.Collections;
using UnityEngine;

namespace ZalviZo
{
	[RequireComponent(typeof(Animator))]
	public class AnimatedActivator : CustomActivator
	{
		[SerializeField]
		private Animator m_animator;
		[SerializeField]
		private string m_activateAudioEvent;
		[SerializeField]
		private string m_hideAudioEvent;

		private Collider[] m_colliders;
		
		private float m_delay;
		private bool m_boolValue;
		private bool m_enableColliders;
		private string m_animID = string.Empty;
		private string m_audioEventValue = string.Empty;
		
		public bool m_activateOnEnable;
		public float m_defaultDelay;

		/// <summary>
		/// Colliders are cached on each enable, including inactive children, so ones added since
		/// the last enable are picked up.
		/// </summary>
		void OnEnable()
		{
			if (m_animator == null)
			{
				m_animator = gameObject.GetComponent<Animator>();				
			}
			GetColliders();
			if (m_activateOnEnable)
			{
				Show();
			}
		}

		/// <summary>
		/// Does nothing on an inactive object, because coroutines cannot start there. Without a
		/// delay argument, m_defaultDelay applies.
		/// </summary>
		public override void Show(float? delay = null, ActivatorCallback callback = null)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			StopAllCoroutines();
			
			if (delay.HasValue)
			{
				m_delay = delay.Value;
			}
			else
			{
				m_delay = m_defaultDelay;
			}

			m_animID = "Show";
			m_boolValue = true;
			m_enableColliders = true;
			m_audioEventValue = m_activateAudioEvent;

			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(SetBoolWithDelay(callback));
			}
		}

		public override void Hide(ActivatorCallback callback = null)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			
			// Hide always runs without a delay and also cancels any pending show or trigger
			// coroutine.
			StopAllCoroutines();
			
			m_delay = 0;
			m_animID = "Show";
			m_boolValue = false;
			m_enableColliders = false;
			m_audioEventValue = m_hideAudioEvent;
			
			StartCoroutine(SetBoolWithDelay(callback));
		}

		public override bool IsActive()
		{
			return m_active;
		}

		/// <summary>
		/// Reads the fields set by Show or Hide when it resumes. The waiting coroutine starts
		/// before the bool is set, so it polls from the next frame on.
		/// </summary>
		private IEnumerator SetBoolWithDelay(ActivatorCallback callback = null)
		{
			if (m_delay > 0)
			{
				yield return new WaitForSeconds(m_delay);
			}

			if (!string.IsNullOrEmpty(m_audioEventValue))
			{
				WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventValue);
			}

			if (!m_boolValue)
			{
				StartCoroutine(DeactivateWhenHidden(callback));
			}
			else
			{
				StartCoroutine(CallbackWhenShown(callback));
			}

			m_active = m_boolValue;
			EnableColliders(m_enableColliders);
			m_animator.SetBool(m_animID, m_boolValue);
		}

		public void SetTrigger(string id, float delay)
		{
			m_animID = id;
			m_delay = delay;
			// Started by name, so the string form of StopCoroutine is needed to cancel an earlier
			// pending trigger.
			StopCoroutine("SetTriggerWithDelay");
			StartCoroutine("SetTriggerWithDelay");
		}

		private IEnumerator SetTriggerWithDelay()
		{
			if (m_delay > 0)
			{
				yield return new WaitForSeconds(m_delay);
			}
			m_animator.SetTrigger(m_animID);
		}

		/// <summary>
		/// If no animator state carries the "Showing" tag, this waits forever and the callback
		/// never fires.
		/// </summary>
		private IEnumerator CallbackWhenShown(ActivatorCallback callback = null)
		{
			while (!m_animator.GetCurrentAnimatorStateInfo(0).IsTag("Showing"))
			{
				yield return null;
			}
			if (callback != null)
			{
				callback();
			}
		}

		private IEnumerator DeactivateWhenHidden(ActivatorCallback callback = null)
		{
			while (!m_animator.GetCurrentAnimatorStateInfo(0).IsTag("Hidden"))
			{
				yield return null;
			}
			if (callback != null)
			{
				callback();
			}
			// Deactivation happens after the callback, so the callback runs while the object is
			// still active.
			gameObject.SetActive(false);
		}

		private void GetColliders()
		{
			m_colliders = gameObject.GetComponentsInChildren<Collider>(true);
		}

		private void EnableColliders(bool enable)
		{
			foreach (Collider c in m_colliders)
			{
				if (c != null)
				{
					c.enabled = enable;
				}
			}
		}
	}
}
