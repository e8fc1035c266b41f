/*
 * Flies a pooled energy bolt from an origin to a target over a given time, then plays a hit and
 * returns to the pool. TriggerEffect applies colour and value, picks one force curve and one
 * trajectory curve at random, and stores origin, target, flight time and distance for the Effect
 * coroutine. Effect runs charge-up and core particles, moves m_animNode along the path each frame
 * while trail particles emit, then plays the hit, the landing sound and the pool return.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

public class FXEnergyBolt : FXTrigger{
	private Vector3 m_origin;
	private Vector3 m_target;
	[SerializeField]
    private AnimationCurve[] m_forceCurves;
	[SerializeField]
    private AnimationCurve[] m_trajectoryCurves;
	/// <summary>
	/// Curves picked per trigger. The force curve sets how far along the straight line the bolt is;
	/// the trajectory curve sets its sideways offset.
	/// </summary>
	private AnimationCurve m_currentTrajectoryCurve;
	private AnimationCurve m_currentForceCurve;
	private float m_time;
	private float m_timeCounter;
	private float m_distance;
	/// <summary>
	/// Taken from the first charge-up system's particle lifetime, and the time Effect waits before
	/// flight begins.
	/// </summary>
	private float m_chargeUpTime;
	public ParticleSystemHelper[] m_particlesChargeUp;
	public ParticleSystemHelper[] m_particlesCore;
	public ParticleSystemHelper[] m_particlesTrail;
	public ParticleSystemHelper[] m_particlesHit;
	[SerializeField]
	private SetFXProperty[] m_fxPropertySetters;
	[SerializeField]
	private Transform m_animNode;
	[SerializeField]
	private string m_spawnAudioEvent;
	[SerializeField]
	private string m_landAudioEvent;
	public float m_returnToPoolDelay = 1.0f;


	void OnEnable() {
		InitialiseParticles();
	}

	public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue) {
		InitialiseParticles();

		for (int i = 0; i < m_fxPropertySetters.Length; i++) {
			m_fxPropertySetters[i].SetProperties(fxColour,associatedValue);
		}

		// Both curve arrays need at least one entry, because Random.Range(0, 0) returns 0 and
		// index 0 would then be read from an empty array.
		m_currentForceCurve = m_forceCurves[Random.Range(0, m_forceCurves.Length)];
		m_currentTrajectoryCurve = m_trajectoryCurves[Random.Range(0, m_trajectoryCurves.Length)];

		if (m_particlesChargeUp.Length > 0) {
			m_chargeUpTime = m_particlesChargeUp[0].GetParticlesLifeTime();
		}
		m_origin = origin;
		m_target = target;
		m_time = time;

		StopAllCoroutines();
		// The moving node starts at the origin so the charge-up plays there before the flight.
		m_animNode.position = m_origin;
		m_distance = Vector3.Distance(m_origin, m_target);

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_spawnAudioEvent);

		StartCoroutine(Effect());
	}

	IEnumerator Effect() {
		if (m_particlesChargeUp != null) {
			for (int i = 0; i < m_particlesChargeUp.Length; i++) {
				m_particlesChargeUp[i].EmitParticlesBurst();
			}
			for (int i = 0; i < m_particlesCore.Length; i++) {
				// The core's lifetime spans charge-up plus flight, so a core emitted at the start
				// stays alive until the bolt lands; with 0.3 s charge-up and a 1 s flight it lives
				// 1.3 s.
				m_particlesCore[i].SetParticlesLifeTime(m_time + m_chargeUpTime);
				m_particlesCore[i].EmitParticlesBurst();
			}
			yield return new WaitForSeconds(m_chargeUpTime);
		} else {
			for (int i = 0; i < m_particlesCore.Length; i++) {
				m_particlesCore[i].SetParticlesLifeTime(m_time);
				m_particlesCore[i].EmitParticlesBurst();
			}
		}

		for (int i = 0; i < m_particlesTrail.Length; i++) {
			m_particlesTrail[i].StartParticleEmission();
		}

		m_timeCounter = 0f;

		// Aims the bolt's forward axis at the target, with world forward as the up hint, so the
		// local X offset set below lies across the flight line.
		transform.LookAt(m_target, Vector3.forward);

		while (m_timeCounter < m_time) {
			// The added 0.001 keeps the first frame from evaluating the curves at exactly 0;
			// halfway through a 1 s flight, progress is 0.501.
			float progress = m_timeCounter / m_time + 0.001f;

			Vector3 pos = Vector3.Lerp(m_origin, m_target, m_currentForceCurve.Evaluate(progress));

			m_animNode.position = pos;
			// Overwrites only local X after placing the node on the line, so the trajectory curve
			// bends the path sideways in proportion to distance: a curve value of 0.25 over a
			// distance of 4 gives a local X of 1.
			m_animNode.localPosition = new Vector3(m_currentTrajectoryCurve.Evaluate(progress) * m_distance, m_animNode.localPosition.y, m_animNode.localPosition.z);

			m_timeCounter += Time.deltaTime;

			yield return null;
		}

		for (int i = 0; i < m_particlesTrail.Length; i++) {
			m_particlesTrail[i].StopParticleEmission();
		}

		for (int i = 0; i < m_particlesHit.Length; i++) {
            // Resets the hit systems' local rotation so the impact plays unrotated relative to the
            // bolt.
            m_particlesHit[i].transform.localRotation = Quaternion.identity;
			m_particlesHit[i].EmitParticlesBurst();
		}

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_landAudioEvent);

		yield return new WaitForSeconds(m_returnToPoolDelay);

		InitialiseParticles();
				
		SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);

		yield return null;
	}

	void InitialiseParticles() {
		for (int i = 0; i < m_particlesChargeUp.Length; i++) {
			m_particlesChargeUp[i].Initialise();
		}
		for (int i = 0; i < m_particlesCore.Length; i++) {
			m_particlesCore[i].Initialise();
		}
		for (int i = 0; i < m_particlesTrail.Length; i++) {
			m_particlesTrail[i].Initialise();
		}
		for (int i = 0; i < m_particlesHit.Length; i++) {
			m_particlesHit[i].Initialise();
		}
	}
}
