/*
 * Runs a pooled particle stream that keeps emitting until StopEffect is called, and can fire bolts
 * from itself while active. TriggerEffect posts the darken sound, applies colour and value, and
 * restarts Effect. Effect starts the stream and waits each frame until m_streaming becomes false.
 * It then stops emission, waits m_returnToPoolDelay, resets and returns to the pool. Callers pair
 * DoBoltTowards with GetBoltTime to know when a bolt lands.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

public class FXStream : FXTrigger{
	[SerializeField]
	private ParticleSystemHelper[] m_particlesStream;
	private bool m_streaming;
	[SerializeField]
	private SetFXProperty[] m_fxPropertySetters;
	[SerializeField]
	private GameObject m_boltFXPrefab;
	[SerializeField]
	private float m_boltTime;
	[SerializeField]
	private string m_darkenAudioTrigger;
	[SerializeField]
	private string m_boltAudioTrigger;
	[SerializeField]
	private float m_returnToPoolDelay = 1.0f;

#if UNITY_EDITOR
	void Update() {
		// In the editor, the Return key starts the stream with zero positions and red colour, and
		// right Shift stops it.
		if (Input.GetKeyDown(KeyCode.Return)) {
			TriggerEffect(Vector3.zero, Vector3.zero, 0f, BoardEffects.EffectColor.Red, 0);
		}
		if (Input.GetKeyDown(KeyCode.RightShift)) {
			StopEffect();
		}
	}
#endif
	void OnEnable() {
		InitialiseParticles();
	}

	public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue) {
		InitialiseParticles();

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_darkenAudioTrigger);

		for (int i = 0; i < m_fxPropertySetters.Length; i++) {
			m_fxPropertySetters[i].SetProperties(fxColour,associatedValue);
		}

		StopAllCoroutines();
		StartCoroutine(Effect());
	}

	IEnumerator Effect() {
		// StopEffect only clears this flag; the loop below notices it on the next frame and runs
		// the shutdown steps.
		m_streaming = true;
		for (int i = 0; i < m_particlesStream.Length; i++) {
			m_particlesStream[i].StartParticleEmission();
		}

		while (m_streaming) {

			yield return null;
		}

		for (int i = 0; i < m_particlesStream.Length; i++) {
			m_particlesStream[i].StopParticleEmission();
		}

		yield return new WaitForSeconds(m_returnToPoolDelay);
		
		InitialiseParticles();
		
        SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);

		yield return null;

	}

	public void StopEffect() {
		m_streaming = false;
	}

	public void DoBoltTowards(Transform target, BoardEffects.EffectColor color) {
        WingroveAudio.WingroveRoot.Instance.PostEvent(m_boltAudioTrigger);
		// Spawns the bolt prefab through EffectHelper, flying from this object's transform to the
		// target over m_boltTime on the game layer.
		SingletonManager.Get<EffectHelper>().SpawnFX(m_boltFXPrefab, transform, target, color, m_boltTime, EffectHelper.GameLayerType.GameLayer);
	}
	public float GetBoltTime() {
		return m_boltTime;
	}

	void InitialiseParticles() {
		for (int i = 0; i < m_particlesStream.Length; i++) {
			m_particlesStream[i].Initialise();
		}
	}
}
