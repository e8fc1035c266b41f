/*
 * GameObject helpers. CustomActivate shows or hides through a CustomActivator component when one
 * is present, otherwise by toggling the active state directly. IsActivated asks the same component
 * or falls back to activeInHierarchy, and GetAddComponent returns an existing component or adds
 * one.
 */
using System;
using UnityEngine;

namespace Fenlera
{
	public static class GameObjectExtensions
	{
		public static void CustomActivate (this GameObject gameObject, bool activate, float? delay = null, Action callback = null)
		{
			//These calls must have an associated CustomActivator (which will then use the functions defined here), or
			//will be directly active themselves
			CustomActivator customActivator = gameObject.GetComponent<CustomActivator> ();
			if (customActivator != null) {
				if (activate) {
					// The object is activated before the activator's show runs, and on hide it is
					// deactivated only once the activator's hide completes, so transitions play on
					// a live object.
					gameObject.SetActive (true);
					customActivator.Show (delay, callback);
				} else {
					customActivator.Hide (delay, () => {
						gameObject.SetActive (false);
						if (callback != null) {
							callback ();
						}
					});
				}
			} else if (activate) {
				gameObject.SetActive (true);
				if (callback != null) {
					callback ();
				}
			} else {
				gameObject.SetActive (false);
				if (callback != null) {
					callback ();
				}
			}
		}

		public static bool IsActivated(this GameObject g)
		{
			CustomActivator customActivator = g.GetComponent<CustomActivator>();
			return (customActivator != null) ? customActivator.IsActive : g.activeInHierarchy;
		}

		public static T GetAddComponent<T>(this GameObject g) where T : Component
		{
			T component = g.GetComponent<T>();
			if (component == null) {
				component = g.AddComponent<T>();
			}

			return component;
		}
	}
}
