// Stand-in for the engine's Java-style array helper (java.util JTool.MakeArray: new int[a][b] as jagged arrays).
using System;

namespace java.util
{
	public class JTool
	{
		/// Makes a jagged array of type T (e.g. int[][]) with the given lengths per level.
		public static T MakeArray<T>(params int[] lengths)
		{
			return (T)(object)Make(typeof(T), lengths, 0);
		}

		internal static Array Make(Type type, int[] lengths, int level)
		{
			Type element = type.GetElementType();
			Array array = Array.CreateInstance(element, lengths[level]);
			if (element.IsArray && level + 1 < lengths.Length)
			{
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Make(element, lengths, level + 1), i);
				}
			}
			return array;
		}
	}
}
