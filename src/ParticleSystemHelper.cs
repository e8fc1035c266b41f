/*
 * Drives one particle system for the FX scripts: Initialise turns continuous emission off,
 * EmitParticlesBurst emits the burst count at once, Start/Stop/DisableParticleEmission switch
 * continuous emission, and the particle system's start life time is read and set here.
 */
using UnityEngine;

public class ParticleSystemHelper : MonoBehaviour
{
	[SerializeField] private ParticleSystem m_particleSystem;
	[SerializeField] private int m_burstCount = 10;

	public void Initialise()
	{
		if (m_particleSystem == null)
		{
			m_particleSystem = GetComponent<ParticleSystem>();
		}
		m_particleSystem.enableEmission = false;
	}

	public void EmitParticlesBurst()
	{
		m_particleSystem.Emit(m_burstCount);
	}

	public void StartParticleEmission()
	{
		m_particleSystem.enableEmission = true;
		m_particleSystem.Play();
	}

	public void StopParticleEmission()
	{
		m_particleSystem.Stop();
	}

	public void DisableParticleEmission()
	{
		m_particleSystem.enableEmission = false;
	}

	public float GetParticlesLifeTime()
	{
		return m_particleSystem.startLifetime;
	}

	public void SetParticlesLifeTime(float lifeTime)
	{
		m_particleSystem.startLifetime = lifeTime;
	}
}
