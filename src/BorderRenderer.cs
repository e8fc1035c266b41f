/*
 * Chooses the border and corner sprites for one board cell from which nearby cells in a filled
 * grid are filled. SetUp stores the grid and its size, computes a 4-bit edge mask and a 4-bit
 * corner mask for the target cell, and uses each mask to index an enabled table and format a
 * sprite name. A filled target cell hides both renderers.
 */
using UnityEngine;

public class BorderRenderer : MonoBehaviour 
{
	public class FilledMapWrapper
	{
		public bool[ , ] filledMap;
	}

	bool[ , ] m_filledMap;
	int m_width;
	int m_height;
	int m_primaryValue;
	int m_secondaryValue;

	[SerializeField]
	string m_borderSpriteFormat;
	[SerializeField]
	string m_cornerSpriteFormat;

	[SerializeField]
	tk2dSprite[] m_borderSprite;
	[SerializeField]
	Renderer[] m_borderRenderer;

	[SerializeField]
	bool[] m_secondaryEnabledValues;
	[SerializeField]
	bool[] m_primaryEnabledValues;

	/// <summary>
	/// Renderer and sprite 0 show the edge, 1 the corner. Both masks range 0 to 15, so each
	/// enabled-values array needs 16 entries.
	/// </summary>
	public void SetUp(int targetX, int targetY, FilledMapWrapper filledMap, int width, int height)
	{
		m_filledMap = filledMap.filledMap;
		m_width = width;
		m_height = height;
		m_primaryValue = CalculatePrimaryValueAt(targetX, targetY);
		m_secondaryValue = CalculateSecondaryValueAt(targetX, targetY);

		if(Filled(targetX, targetY))
		{
			foreach(Renderer renderer in m_borderRenderer)
				renderer.enabled = false;

			return;
		}

		if(m_primaryEnabledValues[m_primaryValue])
		{
			m_borderRenderer[0].enabled = true;
			m_borderSprite[0].SetSprite(string.Format(m_borderSpriteFormat, m_primaryValue));
		}
		else
		{
			m_borderRenderer[0].enabled = false;
		}

		if(m_secondaryEnabledValues[m_secondaryValue])
		{
			m_borderRenderer[1].enabled = true;
			m_borderSprite[1].SetSprite(string.Format(m_cornerSpriteFormat, m_secondaryValue));
		}
		else
		{
			m_borderRenderer[1].enabled = false;
		}
	}
				
	int CalculatePrimaryValueAt(int x, int y)
	{
		int result = 0;
		// Bit 1 is up (y+1), 2 right, 4 down, 8 left; filled cells above and to the left give
		// 0x09.
		result |= Filled(x,   y + 1) ? 0x01 : 0;
		result |= Filled(x+1, y)     ? 0x02 : 0;
		result |= Filled(x,   y - 1) ? 0x04 : 0;
		result |= Filled(x-1, y)     ? 0x08 : 0;

		return result;
	}

	int CalculateSecondaryValueAt(int x, int y)
	{
		int result = 0;
		// Each bit is set when the neighbour in that direction itself touches any filled cell.
		result |= CalculatePrimaryValueAt(x,   y + 1) != 0 ? 0x01 : 0;
		result |= CalculatePrimaryValueAt(x+1, y)     != 0 ? 0x02 : 0;
		result |= CalculatePrimaryValueAt(x,   y - 1) != 0 ? 0x04 : 0;
		result |= CalculatePrimaryValueAt(x-1, y)     != 0 ? 0x08 : 0;

		// Drops directions where this cell already touches a filled cell directly, since those are
		// drawn as edges.
		result &= ~CalculatePrimaryValueAt(x,y);

		int result2 = 0;
		// A corner pair counts only when both sides qualify and the diagonal cell is filled;
		// up-right and down-right together give 0x07.
		if((result & 0x03) == 0x03 && Filled(x+1,y+1))
			result2 |= 0x03;
		if((result & 0x06) == 0x06 && Filled(x+1,y-1))
			result2 |= 0x06;
		if((result & 0x09) == 0x09 && Filled(x-1,y+1))
			result2 |= 0x09;
		if((result & 0x0C) == 0x0C && Filled(x-1,y-1))
			result2 |= 0x0C;

		return result2;
	}

	bool Filled(int x, int y)
	{
		// Cells outside the grid count as empty, so cells along the rim still get borders.
		if(x <= -1 || y <= -1)
			return false;
		if(x >= m_width || y >= m_height)
			return false;
		return m_filledMap[x,y];
	}
	
	
	
}
