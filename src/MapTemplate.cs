/*
 * Holds a map's level boards in order and returns the one at a level index, or null past the end.
 */
using System;
using UnityEngine;

public class MapTemplate : ScriptableObject
{
	[SerializeField]
	public BoardTemplate[] m_boardTemplates;

	public BoardTemplate GetBoardForLevelIndex(int levelIndex)
	{
		if (m_boardTemplates.Length > levelIndex)
		{
			return m_boardTemplates[levelIndex];
		}
		return null;
	}

	public int TotalNumberOfLevels()
	{
		return m_boardTemplates.Length;
	}

	public void SortLevels()
	{
		Array.Sort(m_boardTemplates, (BoardTemplate a, BoardTemplate b) => a.name.CompareTo(b.name));
	}
}
