/*
 * Scrolls a ScrollRect so that a child of its content comes roughly to the middle of the view. It
 * does this by converting the child's position in content space into a normalised scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
	public static void CenterOnChild(this ScrollRect scrollRect, RectTransform target)
	{
		RectTransform thisRect = scrollRect.GetComponent<RectTransform>();
		
		Vector2 halfSize = thisRect.rect.size * 0.5f;
		
		Vector2 contentSize = scrollRect.content.rect.size;
		
		// The target's anchored position is taken to world space through its parent, then into
		// content space; below the content's top edge, y is negative.
		Vector3 positionInContent = scrollRect.content.transform.InverseTransformPoint(target.parent.TransformPoint(target.anchoredPosition));
		
		positionInContent = positionInContent + new Vector3(target.rect.size.x, target.rect.size.y, 0) * 0.25f;
		
		// Worked example: with a 400x600 view, 1000x1200 content and a 100x100 target at
		// (400,-300), the target shifts to (425,-275), giving x = 425/800 = 0.531 and y = 1 -
		// 275/900 = 0.694.
		Vector2 normalisedPosition = new Vector2(Mathf.Clamp01((positionInContent.x) / (contentSize.x - halfSize.x)), 1 - Mathf.Clamp01((positionInContent.y) / (-(contentSize.y - halfSize.y))));
		
		Vector2 normalisedoffset = new Vector2(halfSize.x / contentSize.x, halfSize.y / contentSize.y);
		
		// With offsets of 0.2 and 0.25, that example becomes x = 0.438 and y = 0.868 before the
		// final clamp.
		normalisedPosition.x -= (1 - normalisedPosition.x) * normalisedoffset.x;
		normalisedPosition.y += normalisedPosition.y * normalisedoffset.y;
		
		normalisedPosition.x = Mathf.Clamp01(normalisedPosition.x);
		normalisedPosition.y = Mathf.Clamp01(normalisedPosition.y);
		
		scrollRect.normalizedPosition = normalisedPosition;
	}
}
