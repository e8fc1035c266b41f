/*
 * Emits a fixed burst of particles, twelve by default, each time Trigger is called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSystemBurst : MonoBehaviour
{
	public ParticleSystem m_particleSystem;
	public int m_burstAmount = 12;

	public void Trigger()
	{
		m_particleSystem.Emit (m_burstAmount);	
	}
}
