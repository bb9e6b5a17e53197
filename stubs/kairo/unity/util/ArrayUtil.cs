// Stand-in for the engine's array helpers (swap-based stable sort with compare/swap callbacks, search, jagged arrays).
using System;
using System.Collections.Generic;

namespace kairo.unity.util
{
	public class ArrayUtil
	{
		/// Negative when a comes before b, positive when after, 0 when equal.
		public delegate long CompareMethod<T>(T a, T b);

		/// Swaps the entries at index1 and index2 (of the sorted list and of anything that follows it).
		public delegate void ChangeMethod(int index1, int index2);

		/// True when array[index1] comes before array[index2].
		public delegate bool OrderMethod(int[] array, int index1, int index2);

		/// Sorts list in place (stable). Without compare the natural order is used; with change
		/// the swaps are left to change, which must swap list too.
		private static void SortList<T>(IList<T> list, CompareMethod<T> compare, ChangeMethod change)
		{
			if (compare == null)
			{
				compare = (a, b) => Comparer<T>.Default.Compare(a, b);
			}
			for (int i = 1; i < list.Count; i++)
			{
				for (int j = i; j > 0 && compare(list[j - 1], list[j]) > 0; j--)
				{
					if (change != null)
					{
						change(j - 1, j);
					}
					else
					{
						Change(list, j - 1, j);
					}
				}
			}
		}

		public static void Sort<T>(T[] array, CompareMethod<T> compare, ChangeMethod change)
		{
			SortList(array, compare, change);
		}

		public static void Sort<T>(List<T> list, CompareMethod<T> compare, ChangeMethod change)
		{
			SortList(list, compare, change);
		}

		/// Sorts array in place (stable) so that no entry comes before one that order puts before it.
		public static void Sort(int[] array, OrderMethod order)
		{
			for (int i = 1; i < array.Length; i++)
			{
				for (int j = i; j > 0 && order(array, j, j - 1); j--)
				{
					Change(array, j - 1, j);
				}
			}
		}

		public static void Change<T>(IList<T> list, int index1, int index2)
		{
			T t = list[index1];
			list[index1] = list[index2];
			list[index2] = t;
		}

		/// Index of the first entry equal to value (by compare when given), or -1.
		public static int Search<T>(T[] array, T value, CompareMethod<T> compare)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (compare != null ? compare(array[i], value) == 0 : EqualityComparer<T>.Default.Equals(array[i], value))
				{
					return i;
				}
			}
			return -1;
		}

		/// Makes a jagged array of type T (e.g. int[][]) with the given lengths per level.
		public static T MakeArray<T>(params int[] lengths)
		{
			return java.util.JTool.MakeArray<T>(lengths);
		}
	}
}
