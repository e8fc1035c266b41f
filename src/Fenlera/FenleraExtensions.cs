/*
 * Adds a string null-or-empty shorthand and a RectTransform size estimate that climbs through
 * parents stretched on each axis, summing their offset spans, until the root or a fixed-anchored
 * ancestor's sizeDelta completes the total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenlera
{
	public static class RectTransformExtensions
	{
		public static Vector2 GetRealSizeForRectTransform(this RectTransform transform)
		{
			float width = 0;
			float height = 0;

			RectTransform tempParent = transform;
			// Each axis stops at the root or at the first ancestor whose anchors on that axis
			// coincide; the cast requires every parent on the way to be a RectTransform.
			while (tempParent.parent != null && tempParent.anchorMin.x != tempParent.anchorMax.x)
			{
				width += tempParent.offsetMax.x - tempParent.offsetMin.x;
				tempParent = (RectTransform)tempParent.parent;
			}
			width += tempParent.sizeDelta.x;

			tempParent = transform;
			while (tempParent.parent != null && tempParent.anchorMin.y != tempParent.anchorMax.y)
			{
				height += tempParent.offsetMax.y - tempParent.offsetMin.y;
				tempParent = (RectTransform)tempParent.parent;
			}
			height += tempParent.sizeDelta.y;

			return new Vector2(width, height);
		}
	}

	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}
	}
}
