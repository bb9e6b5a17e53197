// Stand-in for the engine's Java-style string helpers (java.lang String.valueOf, new String(bytes), length/charAt/substring/getBytes).
using System;
using System.Globalization;
using System.Text;

namespace java.lang
{
	public class JString
	{
		public static string ValueOf(int v)
		{
			return v.ToString(CultureInfo.InvariantCulture);
		}

		public static string New(byte[] bytes)
		{
			return Encoding.UTF8.GetString(bytes);
		}
	}

	public static class StringEx
	{
		public static int Length(this string s)
		{
			return s.Length;
		}

		public static char CharAt(this string s, int index)
		{
			return s[index];
		}

		/// Java substring(begin): from begin to the end.
		public static string SubstringJ(this string s, int begin)
		{
			return s.Substring(begin);
		}

		/// Java substring(begin, end): end is exclusive.
		public static string SubstringJ(this string s, int begin, int end)
		{
			return s.Substring(begin, end - begin);
		}

		public static byte[] GetBytes(this string s)
		{
			return Encoding.UTF8.GetBytes(s);
		}

		public static byte[] GetBytes(this string s, string charset)
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			return Encoding.GetEncoding(charset).GetBytes(s);
		}
	}
}
