using System.Collections.Generic;

/// <summary>
/// Weighted random pick: each pushed weight is one outcome (its index), drawn with the chance
/// weight / sum of the weights. Uses UnityEngine.Random, so Random.InitState seeds it.
/// </summary>
public class Probability
{
	private readonly List<int> weights = new List<int>();
	private int totalWeight;

	/// <summary>Adds one outcome per weight, after those pushed before; a weight of 0 or less is never drawn.</summary>
	public void PushProbability(int[] probabilities)
	{
		for (int i = 0; i < probabilities.Length; ++i)
		{
			int weight = (0 < probabilities[i]) ? probabilities[i] : 0;

			weights.Add(weight);
			totalWeight += weight;
		}
	}

	/// <summary>The index of the outcome drawn, -1 when no outcome has a weight.</summary>
	public int CreateProbability()
	{
		if (0 >= totalWeight)
		{
			return -1;
		}

		int value = UnityEngine.Random.Range(0, totalWeight);
		for (int i = 0; i < weights.Count; ++i)
		{
			value -= weights[i];
			if (0 > value)
			{
				return i;
			}
		}

		return weights.Count - 1;
	}
}
