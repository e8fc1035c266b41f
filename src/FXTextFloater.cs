/*
 * Shows a pooled floating text. TriggerEffect passes the colour and value to the value setters,
 * then restarts a coroutine. That coroutine waits m_returnToPoolDelay, two seconds by default,
 * then returns the object to the pool. Origin, target and time are ignored, so any movement of the
 * text comes from the setters or the prefab itself.
 */
using System.Collections;
using UnityEngine;
using Utilities.SingletonPattern;

public class FXTextFloater : FXTrigger
{
    [SerializeField]
    private SetFXProperty[] m_valueSetters;
    [SerializeField]
    private float m_returnToPoolDelay = 2.0f;

    void OnEnable() {
        InitialiseParticles();
    }

    public override void TriggerEffect(Vector3 origin, Vector3 target, float time,
                                       BoardEffects.EffectColor fxColour, int associatedValue) {
        InitialiseParticles();

        for (int i = 0; i < m_valueSetters.Length; i++) {
            m_valueSetters[i].SetProperties(fxColour, associatedValue);
        }

        StopAllCoroutines();
        StartCoroutine(Effect());
    }

    private IEnumerator Effect() {
        yield return new WaitForSeconds(m_returnToPoolDelay);
        InitialiseParticles();
        SingletonManager.Get<PoolManager>().ReturnToPool(gameObject);
        yield return null;
    }

    private void InitialiseParticles() {

    }
}
