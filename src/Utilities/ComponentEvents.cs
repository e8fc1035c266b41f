/*
 * Exposes a game object's enable, disable and destroy callbacks as C# events. The component
 * attaches itself on first request through Get, so any script can subscribe to another object's
 * lifecycle.
 */
using UnityEngine;

namespace Utilities
{
	public class ComponentEvents : MonoBehaviour
	{
		public event System.Action Enabled;
		public event System.Action Disabled;
		public event System.Action Destroyed;

		public static ComponentEvents Get(GameObject go)
		{
			// Unity's null check, not ??, which takes the editor's placeholder for a missing component.
			ComponentEvents events = go.GetComponent<ComponentEvents>();
			if(events == null)
			{
				events = go.AddComponent<ComponentEvents>();
			}
			return events;
		}

		void OnEnable()
		{
			if(Enabled != null)
			{
				Enabled();
			}
		}

		void OnDisable()
		{
			if(Disabled != null)
			{
				Disabled();
			}
		}

		void OnDestroy()
		{
			if(Destroyed != null)
			{
				Destroyed();
			}

			// Dropping all subscribers after the final event releases the delegates held by this
			// component.
			Enabled = null;
			Disabled = null;
			Destroyed = null;
		}
	}
}
