/*
 * Shared helpers for the game: a seedable random source with weighted picks, small array and
 * jagged-array routines, parsing of comma- and ampersand-separated integer lists, fixed-point and
 * rounded number text, easing, and drawing of shadowed text, shine animations and vertical
 * gradients. All members are static. The only state is the one generator that Random and
 * RandomChoice draw from, and Randomize replaces it. The generic weighted pick turns per-item
 * weights into an int array and hands it to the array overload. DrawTextShadow and
 * FillVerticalRect build on DrawStringShadow and MixColor.
 */
namespace main
{
	using System;
	using System.Collections.Generic;
	using java.lang;
	using java.util;
	using kairo.unity.ui;
	using kairo.unity.util;

	/// <summary>
	/// 汎用の処理
	/// </summary>
	public class Util
	{
		/// <summary>
		/// 重み付き抽選で要素の重みを返すメソッド
		/// </summary>
		public delegate int RandomWeightMeyhod<T>(T item);

		/// <summary>
		/// The one generator behind every draw here; after Randomize replaces it, the sequence of
		/// later draws follows the given seed.
		/// </summary>
		private static System.Random random_ = new System.Random();

		#region 乱数

		/// <summary>
		/// 乱数の種を設定し、設定した種を返します
		/// </summary>
		public static long Randomize(long seed)
		{
			// Folds the 64-bit seed into 32 bits by XORing the high half into the low half before
			// the cast, so seeds that differ only above bit 31 still differ; e.g. seed 1L << 32
			// becomes 0x100000001 and then 1.
			random_ = new System.Random((int)(seed ^ (seed >> 32)));
			return seed;
		}

		/// <summary>
		/// 0以上max未満の乱数
		/// </summary>
		public static int Random(int max)
		{
			// Guards against negative bounds, which System.Random.Next rejects with an exception;
			// any max of zero or less gives 0.
			if (max <= 0)
			{
				return 0;
			}
			return random_.Next(max);
		}

		/// <summary>
		/// 重みの配列から添字を抽選します
		/// </summary>
		public static int RandomChoice(int[] ratios)
		{
			// Returns -1 when the weights add up to zero or less, so a caller can tell that
			// nothing was eligible.
			int sum = Sum(ratios);
			if (sum <= 0)
			{
				return -1;
			}
			// Walks the weights, subtracting each from r until r falls inside one; e.g. {2, 0, 3}
			// has sum 5, and r = 3 skips index 0 (r becomes 1), passes over the zero and lands on
			// index 2.
			int r = Random(sum);
			for (int i = 0; i < ratios.Length; i++)
			{
				// Zero and negative weights are skipped, so those indices are never returned by
				// the loop.
				if (ratios[i] <= 0)
				{
					continue;
				}
				if (r < ratios[i])
				{
					return i;
				}
				r -= ratios[i];
			}
			return ratios.Length - 1;
		}

		/// <summary>
		/// Each item's weight is read once, in list order, before a single draw is made through the
		/// array overload.
		/// </summary>
		public static int RandomChoice<T>(IList<T> items, RandomWeightMeyhod<T> weight)
		{
			int[] ratios = new int[items.Count];
			for (int i = 0; i < ratios.Length; i++)
			{
				ratios[i] = weight(items[i]);
			}
			return RandomChoice(ratios);
		}

		#endregion

		#region 配列

		public static int Sum(int[] ary)
		{
			int sum = 0;
			foreach (int v in ary)
			{
				sum += v;
			}
			return sum;
		}

		public static int Search(int[] ary, int value)
		{
			return Search(ary, value, 0, -1);
		}

		/// <summary>
		/// 配列から値を探します。end が -1 なら最後まで
		/// </summary>
		public static int Search(int[] ary, int value, int begin, int end)
		{
			if (ary == null)
			{
				return -1;
			}
			// An end of -1 or past the array means the last element; begin is used as given, so it
			// must be within range.
			if (end == -1 || end > ary.Length)
			{
				end = ary.Length;
			}
			for (int i = begin; i < end; i++)
			{
				if (ary[i] == value)
				{
					return i;
				}
			}
			return -1;
		}

		public static int Search<T>(T[] ary, T value, int begin, int end)
		{
			if (ary == null)
			{
				return -1;
			}
			if (end == -1 || end > ary.Length)
			{
				end = ary.Length;
			}
			for (int i = begin; i < end; i++)
			{
				// The static object.Equals copes with null on either side, so a null value finds
				// the first null element.
				if (Equals(ary[i], value))
				{
					return i;
				}
			}
			return -1;
		}

		public static void ArrayChange<T>(IList<T> ary, int a, int b)
		{
			T tmp = ary[a];
			ary[a] = ary[b];
			ary[b] = tmp;
		}

		public static void ArrayChange<T>(T[] ary, int a, int b)
		{
			T tmp = ary[a];
			ary[a] = ary[b];
			ary[b] = tmp;
		}

		public static T[] ArrayCopy<T>(T[] src)
		{
			if (src == null)
			{
				return null;
			}
			T[] dst = new T[src.Length];
			Array.Copy(src, dst, src.Length);
			return dst;
		}

		public static T[] ArrayExpand<T>(T[] src, int length)
		{
			T[] dst = new T[length];
			// Copies up to the shorter length, so the result is either truncated or padded with
			// default values.
			Array.Copy(src, dst, System.Math.Min(src.Length, length));
			return dst;
		}

		public static void ArrayInit<T>(T[] ary, T value)
		{
			for (int i = 0; i < ary.Length; i++)
			{
				ary[i] = value;
			}
		}

		/// <summary>
		/// 2段の配列の中身をすべて value にします
		/// </summary>
		public static void ArrayInit(int[][] ary, int value)
		{
			// Null rows are left alone rather than throwing.
			foreach (int[] row in ary)
			{
				if (row != null)
				{
					ArrayInit(row, value);
				}
			}
		}

		public static T[] ArrayRemove<T>(T[] src, int index)
		{
			// index must be within the array; an empty source fails at once because the new length
			// would be -1.
			T[] dst = new T[src.Length - 1];
			Array.Copy(src, 0, dst, 0, index);
			Array.Copy(src, index + 1, dst, index, src.Length - index - 1);
			return dst;
		}

		/// <summary>
		/// 配列をずらして端に値を入れます (forward: 後ろへずらして先頭に入れる)
		/// </summary>
		public static void ArrayShift(int[] ary, bool forward, int value)
		{
			if (ary.Length == 0)
			{
				return;
			}
			// Array.Copy keeps the old values when source and destination overlap, so the shift is
			// correct in place; e.g. {1, 2, 3} forward with 9 gives {9, 1, 2}, and backward gives
			// {2, 3, 9}.
			if (forward)
			{
				Array.Copy(ary, 0, ary, 1, ary.Length - 1);
				ary[0] = value;
			}
			else
			{
				Array.Copy(ary, 1, ary, 0, ary.Length - 1);
				ary[ary.Length - 1] = value;
			}
		}

		public static int Compare(int a, int b)
		{
			return (a < b) ? -1 : ((a > b) ? 1 : 0);
		}

		/// <summary>
		/// 配列を先頭から順に比較します
		/// </summary>
		public static int Compare(int[] a, int[] b)
		{
			// Compares element by element; when one array is a prefix of the other, the shorter
			// one sorts first, e.g. {1, 2} against {1, 2, 0} gives -1.
			int n = System.Math.Min(a.Length, b.Length);
			for (int i = 0; i < n; i++)
			{
				int result = Compare(a[i], b[i]);
				if (result != 0)
				{
					return result;
				}
			}
			return Compare(a.Length, b.Length);
		}

		public static int[] IntegerVectorToIntAry(Vector ary)
		{
			int[] result = new int[ary.Size()];
			for (int i = 0; i < result.Length; i++)
			{
				// Every element must be a JInteger, or the cast throws.
				result[i] = ((JInteger)ary.ElementAt(i)).IntValue();
			}
			return result;
		}

		#endregion

		#region 文字列

		/// <summary>
		/// カンマ区切りの整数 (空なら長さ0)
		/// </summary>
		public static int[] GetIntArray(string src)
		{
			// A null or blank string gives an empty array without reaching AppData.
			if (src == null || src.Trim().Length == 0)
			{
				return new int[0];
			}
			return AppData.GetIntArray(src);
		}

		/// <summary>
		/// 「&amp;」区切りの行をそれぞれカンマ区切りの整数にします (空なら長さ0)
		/// </summary>
		public static int[][] GetInt2Array(string src)
		{
			if (src == null || src.Trim().Length == 0)
			{
				return new int[0][];
			}
			// Rows are split on "&" and each row on commas, e.g. "1,2&3" gives {{1, 2}, {3}}.
			string[] rows = StringUtil.Split(src, "&");
			int[][] result = new int[rows.Length][];
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = GetIntArray(rows[i]);
			}
			return result;
		}

		public static sbyte[] GetSByteArray(string src)
		{
			int[] ints = GetIntArray(src);
			sbyte[] result = new sbyte[ints.Length];
			for (int i = 0; i < ints.Length; i++)
			{
				// The cast keeps the low 8 bits, so 200 becomes -56.
				result[i] = (sbyte)ints[i];
			}
			return result;
		}

		/// <summary>
		/// 1/10^decimals を単位とした値を小数の文字列にします (figures: 小数の桁数)
		/// </summary>
		public static string GetDecimalInt(long value, int decimals, int figures)
		{
			// unit is 10^decimals. Trace for (-12345, 3, 2): unit 1000, sign "-", whole part 12,
			// fraction "345" cut to "34", result "-12.34".
			long unit = 1;
			for (int i = 0; i < decimals; i++)
			{
				unit *= 10;
			}
			// The sign is kept apart from the digits so values between -1 and 0 still show it,
			// e.g. (-5, 1, 1) gives "-0.5".
			string sign = value < 0 ? "-" : string.Empty;
			value = System.Math.Abs(value);
			string text = sign + (value / unit);
			if (figures > 0)
			{
				// The fraction is zero-padded on the left to the full number of decimals, then cut
				// or right-padded to figures; e.g. (7, 2, 3) gives "0.070".
				string dec = (value % unit).ToString().PadLeft(decimals, '0');
				if (dec.Length > figures)
				{
					dec = dec.Substring(0, figures);
				}
				text += "." + dec.PadRight(figures, '0');
			}
			return text;
		}

		/// <summary>
		/// 桁数
		/// </summary>
		public static int GetNumFigures(long value)
		{
			// The minus sign counts as a figure, so -123 gives 4.
			return System.Math.Abs(value).ToString().Length + (value < 0 ? 1 : 0);
		}

		/// <summary>
		/// 上から2桁を残して丸めます
		/// </summary>
		public static int GetRoundValue(int value)
		{
			return (int)GetRoundValue((long)value);
		}

		public static long GetRoundValue(long value)
		{
			long unit = 1;
			long abs = System.Math.Abs(value);
			// Grows unit until fewer than three digits remain above it; e.g. 12345 reaches unit
			// 1000 and gives 12000. Division truncates toward zero, so -12345 gives -12000, and
			// anything under 100 is unchanged.
			while (abs >= 100 * unit)
			{
				unit *= 10;
			}
			return (value / unit) * unit;
		}

		#endregion

		#region 補間

		/// <summary>
		/// start から end へ frames で変化する値。accel: 正で加速 負で減速 (百分率)
		/// </summary>
		public static float Easing2(float start, float end, float frames, float t, float accel)
		{
			// Past the last frame, or with no frames at all, the end value is returned; before the
			// start, the start value is returned.
			if (frames <= 0 || t >= frames)
			{
				return end;
			}
			if (t <= 0)
			{
				return start;
			}
			double r = t / frames;
			// accel 100 squares the progress, so halfway gives 0.25 of the distance; accel -100
			// gives 1 - 0.5² = 0.75.
			if (accel > 0)
			{
				r = System.Math.Pow(r, 1 + accel / 100.0);
			}
			else if (accel < 0)
			{
				r = 1 - System.Math.Pow(1 - r, 1 - accel / 100.0);
			}
			return (float)(start + (end - start) * r);
		}

		public static int Easing2(int start, int end, int frames, int t, int accel)
		{
			// The result is rounded to the nearest integer, not truncated.
			return (int)System.Math.Round(Easing2(start, end, frames, t, (float)accel));
		}

		#endregion

		#region 描画

		public static void DrawStringShadow(Graphics g, string text, float x, float y, int color, int anchor = 0)
		{
			// The black copy goes down first, one pixel right and below, and the real text is
			// drawn over it; the graphics colour is left set to color.
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.DrawString(text, x + 1, y + 1, anchor);
			g.SetColor(color);
			g.DrawString(text, x, y, anchor);
		}

		/// <summary>
		/// 幅に収まるように縮めて影付きで描きます
		/// </summary>
		public static void DrawTextShadow(Graphics g, string text, float x, float y, float width, int color, int anchor)
		{
			float w = g.StringWidth(text);
			if (width > 0 && w > width)
			{
				// width / w is passed as the x factor and 1 as the y factor, so only the width
				// shrinks; e.g. a 200-pixel string in 150 gets 0.75. A width of zero or less turns
				// the squeeze off.
				g.PushMatrix(Matrix.ScaleTemporary(width / w, 1f, x, y));
				DrawStringShadow(g, text, x, y, color, anchor);
				g.PopMatrix();
				return;
			}
			DrawStringShadow(g, text, x, y, color, anchor);
		}

		/// <summary>
		/// 光るアニメーション: period フレームごとに seb のフレームを進めます
		/// </summary>
		public static void DrawShine(Graphics g, int x, int y, Seb seb, int layer, int counter, float scale, int period, int loops)
		{
			int max = seb.GetMaxFrame();
			if (max <= 0 || period <= 0)
			{
				return;
			}
			// Only the first max × loops ticks of each period are drawn, and the rest of the
			// period shows nothing; e.g. 8 frames, period 60 and 2 loops draw on ticks 0 to 15.
			// layer shifts the starting frame modulo max.
			int frame = counter % period;
			if (frame >= max * System.Math.Max(loops, 1))
			{
				return;
			}
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x, y));
			seb.DrawFrame(g, x, y, seb.GetManager().img, (frame + layer) % max, -1);
			g.PopMatrix();
		}

		/// <summary>
		/// 縦のグラデーション
		/// </summary>
		public static void FillVerticalRect(Graphics g, int x, int y, int w, int h, int color1, int color2)
		{
			// The gradient is drawn as one 1-pixel row per line, each row with its own blended
			// colour.
			for (int i = 0; i < h; i++)
			{
				g.SetColor(MixColor(color1, color2, i, h));
				g.FillRect(x, y + i, w, 1);
			}
		}

		public static int MixColor(int color1, int color2, int n, int max)
		{
			// A max of 1 or less would divide by zero below, so it gives color1.
			if (max <= 1)
			{
				return color1;
			}
			int r1 = (color1 >> 16) & 255, g1 = (color1 >> 8) & 255, b1 = color1 & 255;
			int r2 = (color2 >> 16) & 255, g2 = (color2 >> 8) & 255, b2 = color2 & 255;
			// Each channel is blended linearly with integer division, so n = 0 gives color1 and n
			// = max - 1 gives color2. Only the low 24 bits of each colour are read.
			return Graphics.GetColorOfRGB(r1 + (r2 - r1) * n / (max - 1), g1 + (g2 - g1) * n / (max - 1), b1 + (b2 - b1) * n / (max - 1));
		}

		#endregion
	}
}
