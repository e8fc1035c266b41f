/*
 * Places the active children of this transform on a grid of equal cells, filling each row left to
 * right and the rows top to bottom. RepositionChildren sizes the whole grid from the active child
 * count, the column limit, the cell size and the padding. For each active child it centres the
 * renderer bounds in its cell, shifts the child inside the cell by the cell alignment, and shifts
 * the whole grid by the grid alignment. CalculateMaximumCellDimensions can set the cell size from
 * the children before a layout.
 */
using UnityEngine;

public class FixedLayout : LayoutController
{
	[SerializeField] HorizontalAlignment m_cellHorizontalAlignment = HorizontalAlignment.Centre;
	[SerializeField] VerticalAlignment m_cellVerticalAlignment = VerticalAlignment.Middle;
	
	[SerializeField] VerticalAlignment m_verticalAlignment;
	[SerializeField] HorizontalAlignment m_horizontalAlignment;
	
	[SerializeField] Vector2 m_cellDimensions;
	[SerializeField] Vector2 m_cellPadding;
	[SerializeField] int m_numberOfColumns;
		
	public override void RepositionChildren()
	{
		int numberOfItems = GetNumberOfActiveChildren();

		// With fewer items than m_numberOfColumns, the grid shrinks to one row of that many
		// columns. Example: 7 items in 3 columns give ceil(7/3) = 3 rows; with 100 by 50 cells and
		// 10 by 5 padding the grid is 3*100+2*10 = 320 wide and 3*50+2*5 = 160 tall.
		int numberOfColumns = numberOfItems < m_numberOfColumns ? numberOfItems : m_numberOfColumns;
		int numberOfRows = Mathf.CeilToInt((float)numberOfItems / (float)numberOfColumns);

		Vector2 menuDimensions = Vector2.zero;
		menuDimensions.x = numberOfColumns * m_cellDimensions.x + (numberOfColumns - 1) * m_cellPadding.x;
		menuDimensions.y = numberOfRows * m_cellDimensions.y + (numberOfRows - 1) * m_cellPadding.y;

		// Only active children are counted, so inactive ones leave no gap in the grid.
		int elementNumber = -1;

		for (int i = 0; i < transform.childCount; i++) {
			var child = transform.GetChild (i);
			if (child.gameObject.activeSelf) {
				elementNumber++;
				int elementColumn = elementNumber % numberOfColumns;
				int elementRow = elementNumber / numberOfColumns;
				Bounds bounds = DisplayUtils.GetRendererBoundsInChildren(child);
				//Measure the size of the child
				Vector2 elementSize = Vector2.zero;
				elementSize.x = bounds.size.x * child.localScale.x;
				elementSize.y = bounds.size.y * child.localScale.y;

				// The bounds centre is scaled like the size, so subtracting it puts the visual
				// centre, not the pivot, at the cell centre.
				Vector3 elementCenter = bounds.center;
				elementCenter.x *= child.localScale.x;
				elementCenter.y *= child.localScale.y;
				elementCenter.z *= child.localScale.z;

				//Determine the position relative to the cell
				Vector3 newPos = Vector3.zero;
				//Align it to the left top corner of the cell.

				newPos.x = 0.5f * m_cellDimensions.x + m_cellDimensions.x * elementColumn + m_cellPadding.x * elementColumn;
				// This gives the cell centre with the grid's top-left corner at the origin and y
				// growing downward. In the example, element 4 sits in column 1, row 1, at x =
				// 50+100+10 = 160 and y = -(25+50+5) = -80.
				newPos.y -= 0.5f * m_cellDimensions.y + m_cellDimensions.y * elementRow + m_cellPadding.y * elementRow;

				newPos -= elementCenter;

				switch (m_cellHorizontalAlignment)
				{
				case HorizontalAlignment.Left:
					// Moves the element so its left edge meets the cell's left edge: a 60 wide
					// element in a 100 wide cell shifts by -20.
					newPos.x += 0.5f * (elementSize.x - m_cellDimensions.x);
					break;
				case HorizontalAlignment.Centre:
					//The element will already be aligned to the centre
					break;
				case HorizontalAlignment.Right:
					newPos.x += 0.5f * (m_cellDimensions.x - elementSize.x);
					break;
				}

				switch (m_cellVerticalAlignment)
				{
				case VerticalAlignment.Top:
					newPos.y += 0.5f * (m_cellDimensions.y - elementSize.y);
					break;
				case VerticalAlignment.Middle:
					//The element will already be aligned to the middle
					break;
				case VerticalAlignment.Bottom:
					newPos.y += 0.5f * (elementSize.y - m_cellDimensions.y);
					break;
				}

				switch (m_horizontalAlignment)
				{
				case HorizontalAlignment.Left:
					//The cell will already be aligned to the left
					break;
				case HorizontalAlignment.Centre:
					// Centre and Middle move the grid so its centre sits at the origin. In the
					// example x becomes 160-160 = 0 and y becomes -80+80 = 0, the middle cell.
					newPos.x -= 0.5f * menuDimensions.x;
					break;
				case HorizontalAlignment.Right:
					newPos.x -= menuDimensions.x;
					break;
				}

				switch(m_verticalAlignment)
				{
				case VerticalAlignment.Top:
					//The cell will already be aligned to the top
					break;
				case VerticalAlignment.Middle:
					newPos.y += 0.5f * menuDimensions.y;
					break;
				case VerticalAlignment.Bottom:
					newPos.y += menuDimensions.y;
					break;
				}

				child.localPosition = newPos;
			}
		}
	}

	public int GetNumberOfActiveChildren()
	{
		int numberOfItems = 0;

		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				numberOfItems++;
			}
		}

		return numberOfItems;
	}

	public void CalculateMaximumCellDimensions()
	{
		Vector2 maxDimensions = Vector2.zero;

		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				Bounds bounds = DisplayUtils.GetRendererBoundsInChildren(child);
				Vector2 elementSize = Vector2.zero;
				elementSize.x = bounds.size.x * child.localScale.x;
				elementSize.y = bounds.size.y * child.localScale.y;

				// Each axis keeps its own maximum, so a wide child and a tall child both fit the cell.
				if (elementSize.x >= maxDimensions.x)
				{
					maxDimensions.x = elementSize.x;
				}
				if (elementSize.y >= maxDimensions.y)
				{
					maxDimensions.y = elementSize.y;
				}
			}
		}

		m_cellDimensions = maxDimensions;
	}

	public enum HorizontalAlignment {Left, Centre, Right }
	public enum VerticalAlignment {Top, Middle, Bottom}
}
