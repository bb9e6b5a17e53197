// Stand-in for the engine's Java-style boxed integer and number parsing (java.lang Integer / Long).
using System;
using System.Globalization;

namespace java.lang
{
	public class JInteger
	{
		private readonly int value_;

		public JInteger(int value)
		{
			value_ = value;
		}

		public int IntValue()
		{
			return value_;
		}

		public static int ParseInt(string s)
		{
			if (s == null)
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			int v;
			// Only ASCII digits parse here, whereas Java's parseInt also accepts other Unicode
			// decimal digits.
			if (!int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out v))
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			return v;
		}

		public override bool Equals(object obj)
		{
			return obj is JInteger && ((JInteger)obj).value_ == value_;
		}

		public override int GetHashCode()
		{
			return value_;
		}

		public override string ToString()
		{
			return value_.ToString(CultureInfo.InvariantCulture);
		}
	}

	public class JLong
	{
		public static long ParseLong(string s)
		{
			if (s == null)
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			long v;
			if (!long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out v))
			{
				throw new NumberFormatException("For input string: \"" + s + "\"");
			}
			return v;
		}
	}
}
