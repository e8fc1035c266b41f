/*
 * Fires one-shot bursts from several particle systems, each after its own delay. Awake turns off
 * continuous emission and works out how long a run lasts. Trigger restarts a coroutine that adds
 * each frame's time to a counter and emits a setting's burst once the counter reaches its delay.
 * The Spent flag makes each burst fire only once per trigger.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZalviZo
{
	public class EffectTrigger : MonoBehaviour
	{
		[Serializable]
		public class ParticleEmissionSetting
		{
			public ParticleSystem m_particleSystem;

			public int m_emissionAmount;

			public float m_delay;

			private bool spent;

			public bool Spent
			{
				get
				{
					return spent;
				}
				set
				{
					spent = value;
				}
			}
		}

		[SerializeField]
		private ParticleEmissionSetting[] m_particleSystems;

		private float m_counter;

		private float m_effectEmissionTime;

		private void Awake()
		{
			DisableParticleEmission();
			SetEffectEmmissionTime();
		}

		public void Trigger()
		{
			// Calling Trigger again mid-run stops the current run and clears every flag, so all
			// bursts fire again from time zero.
			StopAllCoroutines();
			SetSpentFalse();
			StartCoroutine(TriggerEffect());
		}

		private void EmitParticles(ParticleEmissionSetting partEmissionSetting)
		{
			partEmissionSetting.m_particleSystem.Emit(partEmissionSetting.m_emissionAmount);
		}

		private void DisableParticleEmission()
		{
			foreach (ParticleEmissionSetting particleEmissionSetting in m_particleSystems)
			{
				particleEmissionSetting.m_particleSystem.enableEmission = false;
			}
		}

		private void SetSpentFalse()
		{
			foreach (ParticleEmissionSetting particleEmissionSetting in m_particleSystems)
			{
				particleEmissionSetting.Spent = false;
			}
		}

		private void SetEffectEmmissionTime()
		{
			m_effectEmissionTime = 0f;
			foreach (ParticleEmissionSetting particleEmissionSetting in m_particleSystems)
			{
				// A run lasts half a second past the longest delay; for example, delays of 0.2 and
				// 1.0 give 1.5 seconds.
				if (particleEmissionSetting.m_delay + 0.5f > m_effectEmissionTime)
				{
					m_effectEmissionTime = particleEmissionSetting.m_delay + 0.5f;
				}
			}
		}

		private IEnumerator TriggerEffect()
		{
			m_counter = 0f;
			while (m_counter <= m_effectEmissionTime)
			{
				m_counter += Time.deltaTime;
				foreach (ParticleEmissionSetting particleEmissionSetting in m_particleSystems)
				{
					if (m_counter >= particleEmissionSetting.m_delay && !particleEmissionSetting.Spent)
					{
						EmitParticles(particleEmissionSetting);
						particleEmissionSetting.Spent = true;
					}
				}
				yield return null;
			}
			// Clears the flags so that a later Trigger starts fresh.
			SetSpentFalse();
			yield return null;
		}
	}
}
