// Stand-in for the engine's Java-style System and Math helpers (java.lang System.arraycopy/currentTimeMillis, Math.abs).
using System;

namespace java.lang
{
	public class JSystem
	{
		public static void Arraycopy(Array src, int srcPos, Array dest, int destPos, int length)
		{
			Array.Copy(src, srcPos, dest, destPos, length);
		}

		public static long CurrentTimeMillis()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}

	public class JMath
	{
		public static int Abs(int v)
		{
			return v < 0 ? -v : v;
		}

		public static float Abs(float v)
		{
			return v < 0 ? -v : v;
		}
	}
}
