/*
 * Instantiates a prefab under a parent in three ways: keeping the prefab's own local rotation,
 * position and scale; resetting to identity local values; or placing it at a given world pose with
 * unit scale. Each returns the new instance, and a null parent leaves it at the scene root.
 */
using System;
using UnityEngine;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public static class SpawningHelper
	{
		public static GameObject InstantiateUnderWithPrefabTransforms(GameObject prefab, Transform transform)
		{
			var instantiated = UnityEngine.Object.Instantiate(prefab);
			// Passing false keeps local values rather than world pose, and the next lines then
			// copy the prefab's local values explicitly.
			instantiated.transform.SetParent(transform, false);
			instantiated.transform.localRotation = prefab.transform.localRotation;
			instantiated.transform.localPosition = prefab.transform.localPosition;
			instantiated.transform.localScale = prefab.transform.localScale;
			return instantiated;
		}

		public static GameObject InstantiateUnderWithIdentityTransforms(GameObject prefab, Transform transform)
		{
			GameObject instantiated = null;

			if (transform != null)
			{
				// The spawn pose is overwritten by the identity local values below, so the
				// instance ends exactly at the parent's origin, or at world origin when the parent
				// is null.
				instantiated = UnityEngine.Object.Instantiate(prefab, transform.position, transform.rotation);
			}
			else
			{
				instantiated = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			}

			instantiated.transform.SetParent(transform, false);
			instantiated.transform.localRotation = Quaternion.identity;
			instantiated.transform.localPosition = Vector3.zero;
			instantiated.transform.localScale = Vector3.one;

			return instantiated;
		}

		public static GameObject InstantiatePrefab(GameObject prefab, Transform transform, Vector3 worldPosition, Quaternion worldRotation)
		{
			GameObject instantiated = null;

			if (transform != null)
			{
				instantiated = UnityEngine.Object.Instantiate(prefab, transform.position, transform.rotation);
			}
			else
			{
				instantiated = UnityEngine.Object.Instantiate(prefab, worldPosition, worldRotation);
			}

			// Assigning the parent property keeps world pose, then position and rotation are set
			// in world space, so worldPosition and worldRotation win whichever branch spawned it;
			// only scale is set locally.
			instantiated.transform.parent = transform;
			instantiated.transform.position = worldPosition;
			instantiated.transform.localScale = Vector3.one;
			instantiated.transform.rotation = worldRotation;

			return instantiated;
		}
	}
}
