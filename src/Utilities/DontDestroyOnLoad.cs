/*
 * Keeps the object it sits on, with its children, alive across scene loads from the moment it
 * wakes.
 */
using UnityEngine;

namespace Utilities
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		private void Awake()
		{
			GameObject.DontDestroyOnLoad(gameObject);
		}
	}
}
