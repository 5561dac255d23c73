/*
 * Array helpers: an in-place random reorder, and an expansion that repeats each item a given
 * number of times.
 */
using UnityEngine;
using System;

public static class ArrayExt
{
	public static void Shuffle<T>(this T[] array)
	{
		var r = new System.Random();
		// Walks from the end and swaps each slot with a random earlier or equal slot, so every
		// index is visited once.
		for (int i = array.Length; i > 1; i--)
		{
			int j = r.Next(i);
			var tmp = array[j];
			array[j] = array[i - 1];
			array[i - 1] = tmp;
		}
	}

	/// <summary>
	/// For example, instances {2,1} with data {A,B} gives {A,A,B}; data must hold at least as many
	/// items as instances.
	/// </summary>
	public static T[] GenerateXtimesY<T>(int[] instances, T[] data)
	{
		int totalCount = 0;
		for (int i = 0; i < instances.Length; i++)
			totalCount += instances[i];

		var array = new T[totalCount];

		int a = 0;
		int b;
		for (int i = 0; i < instances.Length; i++)
			for (b = 0; b < instances[i]; ++b)
				array[a++] = data[i];

		return array;
	}
}
