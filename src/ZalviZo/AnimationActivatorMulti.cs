/*
 * Plays parallel sets of legacy Animation clips to show or hide an object, with an optional start
 * delay, an audio event, collider toggling and idle clips queued after showing. Show and Hide
 * store the target clips, flags and audio event in shared fields, cancel any running sequence and
 * start SetBoolWithDelay. That coroutine plays every clip, then hands off to a waiter that runs
 * the callback once the clips finish, and after hiding also deactivates the object. The arrays are
 * matched by index: entry i of each clip array belongs to m_animation[i].
 */
using UnityEngine;
using System.Collections;

namespace ZalviZo
{
	public class AnimationActivatorMulti : CustomActivator
	{
		[SerializeField] bool m_activateOnEnable = false;
		[SerializeField] float m_defaultDelay = 0;
		[SerializeField] float m_crossfadeTime = 0;
		/// <summary>
		/// When Enabled, each clip plays at a random speed between Min and Max instead of 1.
		/// </summary>
		[SerializeField] MinMax m_randomAnimSpeed;
		
		[SerializeField] Animation[] m_animation;
		[SerializeField] AnimationClip[] m_animClipShow;
		[SerializeField] AnimationClip[] m_animClipIdle;
		[SerializeField] AnimationClip[] m_animClipHide;

		/// <summary>
		/// Holds either m_animClipShow or m_animClipHide, so SetBoolWithDelay and the idle check
		/// can tell which sequence is running by comparing references.
		/// </summary>
		AnimationClip[] m_currentAnimationClip;

		[SerializeField] string m_activateAudioEvent; //This audio event will be used when the object is shown
		[SerializeField] string m_hideAudioEvent; //This audio event will be used when the object is hidden

		Collider[] m_colliders;

		private string m_audioEventValue = string.Empty; //This is the current audio event that we will post based on if we show or hide

		float m_delay = 0;
		bool m_boolValue = false;
		bool m_enableColliders = false;

		void OnEnable()
		{
			// Colliders are gathered on every enable, including those on inactive children, so
			// EnableColliders can later toggle all of them.
			GetColliders();
			if (m_activateOnEnable) Show(null, null);
		}

		public override void Show(float? delay, ActivatorCallback callback)
		{
			if (m_animClipShow != null)
			{
				if (gameObject.activeInHierarchy)
				{
					// Stops any pending show or hide sequence and its waiter, so an earlier
					// callback or deactivation cannot fire after this call.
					this.StopAllCoroutines();

					if (delay.HasValue) m_delay = delay.Value;
					else m_delay = m_defaultDelay;

					m_currentAnimationClip = m_animClipShow;
					m_boolValue = true;
					m_enableColliders = true;
					m_audioEventValue = m_activateAudioEvent;

					if (gameObject.activeInHierarchy) StartCoroutine(SetBoolWithDelay(callback));
				}
			}
			else
			{
				// Without show clips, the callback runs before the object is activated, with no
				// animation, sound or collider change.
				if (callback != null)
				{
					callback();
				}

				gameObject.SetActive(true);
			}
		}

		public override void Hide(ActivatorCallback callback)
		{
			if (m_animClipHide != null)
			{
                // A Hide is ignored while the first hide clip is already playing, and also when
                // the object is inactive.
                if (!m_animation[0].IsPlaying(m_animClipHide[0].name) && gameObject.activeInHierarchy)
				{
					this.StopAllCoroutines();

					m_currentAnimationClip = m_animClipHide;
					// Hiding never waits, whatever delay a previous Show used.
					m_delay = 0;
					m_boolValue = false;
					m_enableColliders = false;
					m_audioEventValue = m_hideAudioEvent;

					StartCoroutine(SetBoolWithDelay(callback));
				}
			}
			else
			{
				if (callback != null)
				{
					callback();
				}

				gameObject.SetActive(false);
			}
		}

		public override bool IsActive()
		{
			return m_active;
		}

		private IEnumerator SetBoolWithDelay(ActivatorCallback callback = null)
		{
			if (m_delay > 0)
			{
				// During the delay each show clip is started and frozen at speed 0, so it holds
				// its first frame instead of the previous pose; the speed is restored after the
				// wait.
				if (m_currentAnimationClip == m_animClipShow)
				{
					for (int i = 0; i < m_animation.Length; i++)
					{
						m_animation[i].clip = m_animClipShow[i];
						m_animation[i].Rewind();
						m_animation[i].Play();
						m_animation[i][m_animClipShow[i].name].speed = 0;
					}
				}

				yield return new WaitForSeconds(m_delay);
			}

            if (!string.IsNullOrEmpty(m_audioEventValue))
            {
                WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventValue);
            }

			// Each clip is restarted from time zero and sampled at once, so its first frame is
			// applied this frame.
			for (int i = 0; i < m_animation.Length; i++)
			{
				if (!m_randomAnimSpeed.Enabled)
				{
					m_animation[i][m_currentAnimationClip[i].name].speed = 1;
				}
				else
				{
					m_animation[i][m_currentAnimationClip[i].name].speed = Random.Range(m_randomAnimSpeed.Min, m_randomAnimSpeed.Max);
				}

				m_animation[i].Stop();
				m_animation[i].clip = m_currentAnimationClip[i];
				m_animation[i].Rewind();
				m_animation[i].Play();
				m_animation[i].Sample();
			}

			if (!m_boolValue)
			{
				StartCoroutine(DeactivateWhenHidden(callback));
			}
			else
			{
				StartCoroutine(CallbackWhenShown(callback));
			}
	
			for (int i = 0; i < m_animation.Length; i++)
			{
				// Idle clips are queued only after a show, and only for slots that have an idle
				// clip; with a crossfade time above zero they blend in over that many seconds.
				if (m_currentAnimationClip[i] == m_animClipShow[i] && m_animClipIdle.Length > 0 && m_animClipIdle[i] != null)
				{
					if (m_crossfadeTime > 0)
					{
						m_animation[i].CrossFadeQueued(m_animClipIdle[i].name, m_crossfadeTime);
					}
					else
					{
						m_animation[i].PlayQueued(m_animClipIdle[i].name);
					}
				}
			}

			// m_active and the colliders change only after the delay, so a delayed Show reports
			// inactive and takes no input until its animation starts.
			m_active = m_boolValue;

			EnableColliders(m_enableColliders);
		}
		
		IEnumerator CallbackWhenShown(ActivatorCallback callback = null)
		{
			// Waits frame by frame until every show clip has stopped, checking each Animation in
			// turn.
			for(int i = 0; i < m_animation.Length; i++)
			{
				while (m_animation[i].IsPlaying(m_animClipShow[i].name)) yield return null;
			}

			if(callback != null)
			{
				callback();
			}
		}
		
		IEnumerator DeactivateWhenHidden(ActivatorCallback callback = null)
		{
			for (int i = 0; i < m_animation.Length; i++)
			{
				while (m_animation[i].IsPlaying(m_animClipHide[i].name)) yield return null;
			}

			if (callback != null)
			{
				callback();
			}

			// Deactivating runs the base OnDisable, which clears m_active.
			gameObject.SetActive(false);
		}

		void GetColliders()
		{
			m_colliders = gameObject.GetComponentsInChildren<Collider>(true);
		}

		void EnableColliders(bool enable)
		{
			if(m_colliders != null)
			{
				foreach (Collider col in m_colliders)
				{
					if(col != null)
					{
						col.enabled = enable;
					}
				}
			}
		}

		[System.Serializable] class MinMax
		{
			public bool Enabled = false;
			public float Min = 0.9f;
			public float Max = 1.1f;
		}
	}
}
