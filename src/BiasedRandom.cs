/*
 * Picks one item at random with probability proportional to its bias amount, for either a list or
 * an array; zero-bias items are never chosen, and a selection whose biases sum to zero yields
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BiasedRandom
{
	public interface BiasedRandomItem
	{
		int GetBiasAmount();

		object GetObject();
	}

	public static T GetRandomBiased<T>(List<T> selection) where T : class, BiasedRandomItem
	{
		int totalBias = 0;
		foreach (T item in selection)
		{
			totalBias += item.GetBiasAmount();
		}
		if (totalBias == 0)
		{
			return null;
		}
		// Rolls in [0, total) and walks the running sums; the first item whose sum exceeds the
		// roll wins. Example: biases 2, 0, 3 give a total of 5, and a roll of 3 passes the first
		// item (sum 2), skips the zero item, then returns the third (sum 5).
		int roll = Random.Range(0, totalBias);
		int runningTotal = 0;
		foreach (T current in selection)
		{
			if (roll < runningTotal)
			{
				continue;
			}
			if (current.GetBiasAmount() != 0)
			{
				runningTotal += current.GetBiasAmount();
				if (roll < runningTotal)
				{
					return current;
				}
			}
		}
		return null;
	}

	public static BiasedRandomItem GetRandomBiased(BiasedRandomItem[] selection)
	{
		int totalBias = 0;
		foreach (BiasedRandomItem biasedRandomItem in selection)
		{
			totalBias += biasedRandomItem.GetBiasAmount();
		}
		if (totalBias == 0)
		{
			return null;
		}
		int roll = Random.Range(0, totalBias);
		int runningTotal = 0;
		foreach (BiasedRandomItem biasedRandomItem in selection)
		{
			if (roll < runningTotal || biasedRandomItem.GetBiasAmount() == 0)
			{
				continue;
			}
			runningTotal += biasedRandomItem.GetBiasAmount();
			if (roll < runningTotal)
			{
				return biasedRandomItem;
			}
		}
		return null;
	}
}
