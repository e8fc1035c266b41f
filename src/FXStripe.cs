/*
 * Sweeps a set of trail renderers from the effect's origin along fixed offsets, with a particle
 * burst at the start, then returns to the pool. OnEnable caches each trail's configured time and
 * starting local position once, then sets the time to zero. TriggerEffect places the object at the
 * origin and restarts Effect. Effect restores the trail times, moves each trail over
 * m_stripeDuration, waits, and zeroes the times again before pooling.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

public class FXStripe : FXTrigger{
	[SerializeField]
	private TrailRenderer[] m_trailRenderers;
	/// <summary>
	/// Holds each trail's configured time. The live value is kept at zero while idle and restored
	/// only while a stripe plays.
	/// </summary>
	private float[] m_trailRendererTimes;
	private bool m_trailRendererSettingsChached = false;
	[SerializeField]
	private Vector3[] m_targetPositions;
	private Vector3[] m_originOffsets;
	[SerializeField]
	private ParticleSystemHelper[] m_particlesBurst;
	[SerializeField]
	private SetFXProperty[] m_fxPropertySetters;
	[SerializeField]
	private float m_stripeDuration = 1.0f;
	[SerializeField]
	private float m_returnToPoolDelay = 1.0f;

	void OnEnable() {
		if (!m_trailRendererSettingsChached) {
			m_trailRendererTimes = new float[m_trailRenderers.Length];
			m_originOffsets = new Vector3[m_trailRenderers.Length];
			for (int i = 0; i < m_trailRendererTimes.Length; i++) {
				m_trailRendererTimes[i] = m_trailRenderers[i].time;
				// A zero trail time leaves no trail behind when the renderers jump back to their
				// start between uses.
				m_trailRenderers[i].time = 0f;
				m_originOffsets[i] = m_trailRenderers[i].transform.localPosition;
			}
			m_trailRendererSettingsChached = true;
		}
		InitialiseParticles();
	}

	public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue) {
		InitialiseParticles();

		for (int i = 0; i < m_fxPropertySetters.Length; i++) {
			m_fxPropertySetters[i].SetProperties(fxColour,associatedValue);
		}
			
		StopAllCoroutines();

        transform.position = origin;

		StartCoroutine(Effect());

	}

	IEnumerator Effect() {

		for (int i = 0; i < m_trailRenderers.Length; i++) {
			m_trailRenderers[i].time = m_trailRendererTimes[i];	
		}

		float counter = 0f;
		float progress = 0f;

		for (int i = 0; i < m_particlesBurst.Length; i++) {
			m_particlesBurst[i].EmitParticlesBurst();
		}

		// The counter is checked before progress is computed, so progress never exceeds 1.
		while (counter <= m_stripeDuration) {
			progress = counter / m_stripeDuration;
			for (int i = 0; i < m_trailRenderers.Length; i++) {
				// Each trail moves linearly from origin plus its offset to that point plus its
				// target offset; with a 1 s duration, a trail a quarter of a second in is 25%
				// along.
				m_trailRenderers[i].transform.position = Vector3.Lerp(transform.position + m_originOffsets[i], transform.position + m_originOffsets[i] + m_targetPositions[i], progress);
			}
			counter += Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds(m_returnToPoolDelay);

		InitialiseParticles(); 
		for (int i = 0; i < m_trailRenderers.Length; i++) {
			// Zeroing the times again clears the trails before the object goes back to the pool.
			m_trailRenderers[i].time = 0.0f;
		}

        SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);
		
		yield return null;
		
	}

	void InitialiseParticles() {
		for (int i = 0; i < m_particlesBurst.Length; i++) {
			m_particlesBurst[i].Initialise();
		}
	}
}
