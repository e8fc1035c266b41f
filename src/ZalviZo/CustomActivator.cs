/*
 * Defines the show, hide and state contract that GameObjectExtensions.CustomActivate calls;
 * m_active is reset whenever the component is disabled.
 */
using UnityEngine;

namespace ZalviZo
{
	public delegate void ActivatorCallback();

	public abstract class CustomActivator : MonoBehaviour
	{
		protected bool m_active = false;

		public abstract void Show(float? delay, ActivatorCallback callback);
		public abstract void Hide(ActivatorCallback callback);

		public abstract bool IsActive();

		public virtual void OnDisable()
		{
			m_active = false;
		}
	}
}
