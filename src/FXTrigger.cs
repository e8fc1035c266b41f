/*
 * Base type every pooled effect implements, so spawners can start any effect through one call;
 * each subclass uses only the arguments it needs.
 */
using UnityEngine;

public abstract class FXTrigger : MonoBehaviour {
	public abstract void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue = 0);
}
