// Stand-in for the engine's font: a fixed-width measure (size/2 per ASCII character, size per other character).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace kairo.unity.ui
{
	public class Font
	{
		public const int DEFAULT_SIZE = 12;

		private static readonly Regex TAG = new Regex("<co=[^>]*>|</co>|<po=[^>]*>|</po>|</?c>|<pic=[^>]*>|<br>");
		private static readonly Stack<bool> localizeStack_ = new Stack<bool>();
		private static bool localize_ = true;

		private readonly int size_;

		public Font(int size)
		{
			size_ = size;
		}

		public int GetSize()
		{
			return size_;
		}

		public int StringWidth(string text)
		{
			return (int)StringWidthF(text);
		}

		// the widest line of the text; a <pic=...> counts as one full-width character, the other tags count nothing.
		public float StringWidthF(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0f;
			}
			float max = 0f;
			foreach (string line in TAG.Replace(text.Replace("<br>", "\n"), m => m.Value.StartsWith("<pic=") ? "\u3000" : string.Empty).Split('\n'))
			{
				float w = 0f;
				foreach (char ch in line)
				{
					w += ch < 0x80 ? size_ / 2f : size_;
				}
				if (w > max)
				{
					max = w;
				}
			}
			return max;
		}

		// the number of lines of the text (a new line is "\n" or <br>)
		public static int LineCount(string text)
		{
			return string.IsNullOrEmpty(text) ? 0 : text.Replace("<br>", "\n").Split('\n').Length;
		}

		// the text as a reader sees it: colour and picture tags removed, <br> as a new line.
		public static string PlainText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			return TAG.Replace(text, m => m.Value == "<br>" ? "\n" : string.Empty);
		}

		// whether the per-language layout settings (Graphics.DrawString with a layout) are in force
		public static bool IsLocalize()
		{
			return localize_;
		}

		public static void PushLocalizeSetting(bool localize)
		{
			localizeStack_.Push(localize_);
			localize_ = localize;
		}

		public static void PopLocalizeSetting()
		{
			if (localizeStack_.Count > 0)
			{
				localize_ = localizeStack_.Pop();
			}
		}
	}
}
