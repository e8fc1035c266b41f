/*
 * Asset that lets scene objects find a runtime object without a direct reference: one object binds
 * itself to the shared asset, and others read it or wait for it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Utilities.RuntimeLinking
{
	[CreateAssetMenu]
	public class RuntimeLink : ScriptableObject
	{
		/// <summary>
		/// Not serialised, so the binding lives only in memory and is never written into the asset.
		/// </summary>
		[System.NonSerialized]
		private GameObject m_runtimeObject;
		[System.NonSerialized]
		private bool m_isResolved;

		public bool IsResolved
		{
			get { return m_isResolved; }
		}

		public void UnBind()
		{
			m_isResolved = false;
			m_runtimeObject = null;
		}

		public void Bind(GameObject runtimeObject)
		{
			// The first binder wins, and later binds are ignored until UnBind is called.
			if(m_isResolved)
			{
				return;
			}

			m_runtimeObject = runtimeObject;
			m_isResolved = true;
		}

		public IEnumerator WhenResolved<T>(UnityAction<T> onResolved) where T : UnityEngine.Object
		{
			// Each frame this polls the stored object, not m_isResolved, until something is bound.
			while(m_runtimeObject == null)
			{
				yield return null;
			}

			if(onResolved != null)
			{
				onResolved(ResolveAs<T>());
			}
		}

		public GameObject Get()
		{
			return m_runtimeObject;
		}

		public T ResolveAs<T>() where T : UnityEngine.Object
		{
			if(m_runtimeObject == null)
			{
				return null;
			}

			// Returns null when the bound object has no component of type T.
			return m_runtimeObject.GetComponent<T>();
		}
	}
}
