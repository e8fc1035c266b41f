/*
 * A FixedLayout grid that can also empty itself: ClearChildren destroys every child, which is gone
 * by the next frame.
 */
using UnityEngine;

public class LayoutGrid : FixedLayout
{
	public void ClearChildren()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
