// Stand-in for the engine's string helpers (splitting on a separator, <n> placeholders, padding).
using System.Collections.Generic;

namespace kairo.unity.util
{
	public class StringUtil
	{
		/// Splits src at every sep; empty pieces stay, so tab-separated columns keep their places.
		public static string[] Split(string src, string sep)
		{
			return Split(src, sep, false, false, false);
		}

		/// trim: trims each piece; removeEmpty: drops empty pieces; removeLastEmpty: drops the
		/// empty pieces at the end (as a trailing separator leaves).
		public static string[] Split(string src, string sep, bool trim, bool removeEmpty, bool removeLastEmpty)
		{
			List<string> list = new List<string>(src.Split(sep));
			for (int i = 0; i < list.Count; i++)
			{
				if (trim)
				{
					list[i] = list[i].Trim();
				}
			}
			if (removeEmpty)
			{
				list.RemoveAll(s => s.Length == 0);
			}
			while (removeLastEmpty && list.Count > 0 && list[list.Count - 1].Length == 0)
			{
				list.RemoveAt(list.Count - 1);
			}
			return list.ToArray();
		}

		public static string Replace(string src, string oldValue, string newValue)
		{
			return src.Replace(oldValue, newValue);
		}

		/// Puts the tab-separated args into the placeholders <0>, <1>, ... of src.
		public static string Replace(string src, string args)
		{
			if (src == null || args == null)
			{
				return src;
			}
			string[] values = Split(args, "\t");
			for (int i = 0; i < values.Length; i++)
			{
				src = src.Replace("<" + i + ">", values[i]);
			}
			return src;
		}

		/// Pads src on the left with spaces to the width.
		public static string FormatString(string src, int width)
		{
			return FormatString(src, width, ' ');
		}

		/// Pads src on the left with pad to the width.
		public static string FormatString(string src, int width, char pad)
		{
			return src.PadLeft(width, pad);
		}
	}
}
