// Stand-in for the engine's math helpers (Sin/Cos of an angle in degrees, Sqrt).
using System;

namespace kairo.unity.m3d4.util3d
{
	public class FastMath
	{
		public static float Sin(float degrees)
		{
			return (float)Math.Sin(degrees * Math.PI / 180.0);
		}

		public static float Cos(float degrees)
		{
			return (float)Math.Cos(degrees * Math.PI / 180.0);
		}

		public static float Sqrt(float v)
		{
			return (float)Math.Sqrt(v);
		}
	}
}
