/*
 * Plays a pooled particle burst with an optional charge-up. TriggerEffect resets the particle
 * systems, applies colour and value through the property setters, starts any animations and the
 * audio event, then restarts the Effect coroutine. Effect runs in a fixed order: charge burst, a
 * looping charge for m_chargeTime, the main burst, a wait, then a return to the pool. The origin,
 * target and time arguments are ignored, so the burst plays wherever the object already sits.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

public class FXBurst : FXTrigger{
	[SerializeField]
	private ParticleSystemHelper[] m_particlesChargeBurst;
	[SerializeField]
	private ParticleSystemHelper[] m_particlesChargeLoop;
	/// <summary>
	/// Seconds the charge loop emits before the main burst. At zero or below, the loop systems
	/// never start and the main burst follows the charge burst in the same frame.
	/// </summary>
	[SerializeField]
	private float m_chargeTime;
	[SerializeField]
	private ParticleSystemHelper[] m_particlesBurst;
	[SerializeField]
	private SetFXProperty[] m_fxPropertySetters;
    [SerializeField]
    private Animation[] m_animationsToPlay;
	[SerializeField]
	private string m_audioEvent;
	[SerializeField]
	private bool m_usePooling = true;
	[SerializeField]
	private float m_returnToPoolDelay = 1.0f;


	void OnEnable() {
		InitialiseParticles();
	}

	public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue) {
		InitialiseParticles();
		for (int i = 0; i < m_fxPropertySetters.Length; i++) {
			m_fxPropertySetters[i].SetProperties(fxColour,associatedValue);
		}

		for(int i = 0; i < m_animationsToPlay.Length; i++){
			m_animationsToPlay[i].Play();
		}
		// The audio event is posted only when a name is set, so effects without sound can leave it
		// empty.
		if(!string.IsNullOrEmpty(m_audioEvent)){
			WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEvent);
		} 
		// Stopping the running coroutine first makes a new trigger restart the sequence instead of
		// running alongside an old one that would return the object to the pool early.
		StopAllCoroutines();
		StartCoroutine(Effect());
	}

	IEnumerator Effect() {
		if (m_particlesChargeBurst.Length > 0) {
			for (int i = 0; i < m_particlesChargeBurst.Length; i++) {
				m_particlesChargeBurst[i].EmitParticlesBurst();
			}
		}
		if (m_chargeTime > 0f) {
			if (m_particlesChargeLoop.Length > 0) {
				for (int i = 0; i < m_particlesChargeLoop.Length; i++) {
					m_particlesChargeLoop[i].StartParticleEmission();
				}
			}

			yield return new WaitForSeconds(m_chargeTime);

			if (m_particlesChargeLoop.Length > 0) {
				for (int i = 0; i < m_particlesChargeLoop.Length; i++) {
					m_particlesChargeLoop[i].DisableParticleEmission();
				}
			}
		}

		for (int i = 0; i < m_particlesBurst.Length; i++) {
			m_particlesBurst[i].EmitParticlesBurst();
		}

		yield return new WaitForSeconds(m_returnToPoolDelay);

		if (m_usePooling) {
            SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);
		}

		// Resetting after the return leaves the systems clean for the next spawn, as well as in
		// OnEnable and TriggerEffect.
		InitialiseParticles();
		
		yield return null;

	}

	void InitialiseParticles() {
		for (int i = 0; i < m_particlesChargeBurst.Length; i++) {
			m_particlesChargeBurst[i].Initialise();
		}
		for (int i = 0; i < m_particlesChargeLoop.Length; i++) {
			m_particlesChargeLoop[i].Initialise();
		}
		for (int i = 0; i < m_particlesBurst.Length; i++) {
			m_particlesBurst[i].Initialise();
		}
	}
}
