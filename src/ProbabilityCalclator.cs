/*
 * Random helpers: percent chance checks and weighted picks from dictionaries of weights.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ProbabilityCalclator
{
	public static bool DetectFromPercent(int percent)
	{
		return DetectFromPercent((float)percent);
	}

	public static bool DetectFromPercent(float percent)
	{
		int decimalPlaces = 0;
		// Decimal places widen the range so fractions count. For 12.5, pow is 10 and
		// Random.Range(0, 1000) < 125 gives a 12.5% chance.
		if (percent.ToString(CultureInfo.InvariantCulture).IndexOf(".") > 0)
		{
			decimalPlaces = percent.ToString(CultureInfo.InvariantCulture).Split('.')[1].Length;
		}
		int pow = (int)Mathf.Pow(10, decimalPlaces);
		int maxPercent = 100 * pow;
		int targetPercent = (int)(pow * percent);
		return Random.Range(0, maxPercent) < targetPercent;
	}

	public static T DetermineFromDict<T>(Dictionary<T,int> targetDict)
	{
		Dictionary<T, float> copiedDict = new Dictionary<T, float>();
		foreach(var kvp in targetDict)
		{
			copiedDict.Add(kvp.Key, kvp.Value);
		}
		return DetermineFromDict<T>(copiedDict);
	}

	public static T DetermineFromDict<T>(Dictionary<T, float> targetDict)
	{
		float totalPer = 0.0f;
		foreach(var per in targetDict.Values)
		{
			totalPer += per;
		}

		// With weights {a:1, b:3}, the total is 4. A draw of 2.5 minus 1 leaves 1.5, and minus 3
		// drops to 0 or below, so b is picked. The last line covers a draw left above zero.
		float rand = Random.Range(0f, totalPer);
		foreach(var kvp in targetDict)
		{
			rand -= kvp.Value;
			if(rand <= 0)
			{
				return kvp.Key;
			}
		}
		return new List<T>(targetDict.Keys)[0];
	}

	public static T DetermineFromDictIncludeMissing<T>(Dictionary<T, float> targetDict,float totalPer)
	{
		// The missing share is totalPer minus the weights. The draw is lowered by up to half of
		// it, and a result at or below zero returns default(T).
		float missingPer = totalPer;
		foreach (var per in targetDict.Values)
		{
			missingPer -= per;
		}

		float rand = Random.Range(0f, totalPer);
		float randForMiss = Random.Range(0f, missingPer/2);
		rand -= randForMiss;
		if (rand <= 0)
		{
			return default(T);
		}
		foreach (var kvp in targetDict)
		{
			rand -= kvp.Value;
			if (rand <= 0)
			{
				return kvp.Key;
			}
		}
		return default(T);
	}
}
