/*
 * Starts registered loadable systems once every system they depend on has loaded. Instance finds
 * the loader in the scene, or makes one. Each frame, Update starts the waiting systems whose
 * dependencies report IsLoaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenlera
{
	public class SystemLoader : MonoBehaviour
	{
		private static SystemLoader s_instance;

		private List<ILoadableSystem> m_waiting = new List<ILoadableSystem>();

		public static SystemLoader Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<SystemLoader>();
				}
				if (s_instance == null)
				{
					s_instance = new GameObject("SystemLoader").AddComponent<SystemLoader>();
				}
				return s_instance;
			}
		}

		public void RegisterLoadable(ILoadableSystem system, string systemName)
		{
			Debug.Log("SystemLoader: registered " + systemName);
			m_waiting.Add(system);
		}

		private void Update()
		{
			for (int i = 0; i < m_waiting.Count; i++)
			{
				ILoadableSystem system = m_waiting[i];
				bool ready = true;
				foreach (ILoadableSystem dependency in system.GetDependencies())
				{
					ready &= dependency.IsLoaded();
				}
				if (ready)
				{
					m_waiting.RemoveAt(i--);
					system.StartLoad();
				}
			}
		}
	}
}
