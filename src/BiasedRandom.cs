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
		int num = 0;
		using (List<T>.Enumerator enumerator = selection.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				num += enumerator.Current.GetBiasAmount();
			}
		}
		if (num == 0)
		{
			return (T)null;
		}
		// Rolls in [0, total) and walks the running sums; the first item whose sum exceeds the
		// roll wins. Example: biases 2, 0, 3 give a total of 5, and a roll of 3 passes the first
		// item (sum 2), skips the zero item, then returns the third (sum 5).
		int num2 = Random.Range(0, num);
		int num3 = 0;
		using (List<T>.Enumerator enumerator = selection.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (num2 < num3)
				{
					continue;
				}
				T current = enumerator.Current;
				if (current.GetBiasAmount() != 0)
				{
					num3 += current.GetBiasAmount();
					if (num2 < num3)
					{
						return current;
					}
				}
			}
		}
		return (T)null;
	}

	public static BiasedRandomItem GetRandomBiased(BiasedRandomItem[] selection)
	{
		int num = 0;
		BiasedRandomItem[] array = selection;
		foreach (BiasedRandomItem biasedRandomItem in array)
		{
			num += biasedRandomItem.GetBiasAmount();
		}
		if (num == 0)
		{
			return null;
		}
		int num2 = Random.Range(0, num);
		int num3 = 0;
		array = selection;
		foreach (BiasedRandomItem biasedRandomItem2 in array)
		{
			if (num2 < num3 || biasedRandomItem2.GetBiasAmount() == 0)
			{
				continue;
			}
			num3 += biasedRandomItem2.GetBiasAmount();
			if (num2 < num3)
			{
				return biasedRandomItem2;
			}
		}
		return null;
	}
}
