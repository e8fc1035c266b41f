/*
 * Before each cull of the camera on this object, publishes its camera-to-world matrix as the
 * global shader matrix _Camera2World.
 */
using UnityEngine;

public class Camera2WorldMatrix : MonoBehaviour {
	
	public Camera2WorldMatrix() {}

	void OnPreCull() {
		Shader.SetGlobalMatrix("_Camera2World", GetComponent<Camera>().cameraToWorldMatrix);
	}
}
