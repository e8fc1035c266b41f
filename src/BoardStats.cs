/*
 * Counts pieces per piece type; Add and Remove treat a missing type as zero, so Remove on an
 * unseen type stores -1, and Clear swaps in a new empty dictionary.
 */
using Utilities.SingletonPattern;
using System.Collections.Generic;

public class BoardStats : SingletonBehaviour
{
	public Dictionary<PieceType,int> m_pieceTypeCounts = new Dictionary<PieceType, int>();

	public void Clear()
	{
		m_pieceTypeCounts = new Dictionary<PieceType, int>();
	}

	public void Add(PieceType pt)
	{
		int current = 0;
		m_pieceTypeCounts.TryGetValue(pt, out current);
		m_pieceTypeCounts[pt] = current + 1;
	}

	public void Remove(PieceType pt)
	{
		int current = 0;
		m_pieceTypeCounts.TryGetValue(pt, out current);
		m_pieceTypeCounts[pt] = current - 1;
	}

	public int GetNumOfType(PieceType pt)
	{
		int count = 0;
		m_pieceTypeCounts.TryGetValue(pt, out count);
		return count;
	}
}
