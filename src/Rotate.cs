/*
 * Spins the object about transform.up at 200 degrees per second, scaled by frame time so the speed
 * does not depend on frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	void Update () {
		transform.Rotate (Vector3.up, 200 * Time.deltaTime);
	}
}
