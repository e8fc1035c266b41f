/*
 * Developer harness that fires every FXTrigger under this object, active or inactive, from
 * m_startPos to m_endPos with a 1 s time and the chosen colour whenever Space is pressed.
 */
using UnityEngine;

public class FXTestTrigger : MonoBehaviour{
	private FXTrigger[] m_fxTriggers;
	[SerializeField]
	private Transform m_startPos;
	[SerializeField]
	private Transform m_endPos;
	[SerializeField]
	private BoardEffects.EffectColor m_effectColour;
	
	void Start () {
		m_fxTriggers = gameObject.GetComponentsInChildren<FXTrigger>(true);
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			foreach (FXTrigger trigger in m_fxTriggers) {
                trigger.TriggerEffect(m_startPos.position, m_endPos.position, 1f, m_effectColour, 0);
			}
		}
	}
}
