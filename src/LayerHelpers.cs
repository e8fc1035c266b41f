/*
 * Recursively assigns one layer to a transform's object and all its descendants.
 */
using UnityEngine;

public static class LayerHelpers
{
	public static void SetLayerInChildren(int layer, Transform obj)
	{
		obj.gameObject.layer = layer;

        int childCount = obj.childCount;

		for (int i = 0; i < childCount; ++i)
		{
			SetLayerInChildren(layer, obj.GetChild(i));
		}
	}
}
