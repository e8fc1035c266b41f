/*
 * Shows or hides an object through its CustomActivator when it has one, or by plain activation
 * otherwise. Its shown state is queried the same way.
 */
using UnityEngine;

namespace ZalviZo
{
	public static class GameObjectExtensions
	{
		public static void CustomActivate(this GameObject g, bool active, float? delay = null, ActivatorCallback callback = null)
		{
			CustomActivator activator = g.GetComponent<CustomActivator>();
			if (activator != null)
			{
				if (active)
				{
					// The object is activated before Show because the activator only starts its
					// animation on an object that is active in the hierarchy.
					g.SetActive(true);
					activator.Show(delay, callback);
				}
				else
				{
					// The object is not deactivated here; the activator does that itself once
					// hiding is done.
					activator.Hide(callback);
				}
			}
			else
			{
				if (active)
				{
					g.SetActive(true);
					if (callback != null) callback();
				}
				else
				{
					g.SetActive(false);
					if (callback != null) callback();
				}
			}
		}

        public static bool IsActivated(this GameObject g)
        {
            CustomActivator activator = g.GetComponent<CustomActivator>();
            if (activator != null) return activator.IsActive();
            // Without an activator, the object's active state in the hierarchy is used.
            return g.activeInHierarchy;
        }
    }
}
