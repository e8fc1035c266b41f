/*
 * Measures what a transform shows: the bounds of all renderers under it, in its own space.
 */
using UnityEngine;

public static class DisplayUtils
{
	public static Bounds GetRendererBoundsInChildren(Transform root)
	{
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>())
		{
			Vector3 min = root.InverseTransformPoint(renderer.bounds.min);
			Vector3 max = root.InverseTransformPoint(renderer.bounds.max);
			if (first)
			{
				bounds = new Bounds(min, Vector3.zero);
				first = false;
			}
			bounds.Encapsulate(min);
			bounds.Encapsulate(max);
		}
		return bounds;
	}
}
