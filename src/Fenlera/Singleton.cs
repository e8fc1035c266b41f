/*
 * Base for a component that exists once in the scene. Instance finds it on first use and stays
 * null while none exists. OnDestroy forgets it and lets subclasses clean up in DoOnDestroy.
 */
using UnityEngine;

namespace Fenlera
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
				}
				return s_instance;
			}
		}

		private void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
			DoOnDestroy();
		}

		protected virtual void DoOnDestroy()
		{
		}
	}
}
