// Stand-in for the engine's tweening helpers (eased interpolation over time, quadratic Bezier in 4096ths).
using System;

namespace kairo.unity.graph
{
	public class Graph
	{
		/// Value going from start to end while time runs from 0 to duration (held outside). ease (0 when left out)
		/// runs from -100 (slow start) through 0 (linear) to 100 (slow end).
		public static float Easing(float start, float end, float duration, float time, float ease = 0)
		{
			return start + (end - start) * Rate(duration, time, ease);
		}

		public static int Easing(int start, int end, int duration, int time, int ease = 0)
		{
			return (int)(start + (end - start) * (double)Rate(duration, time, ease));
		}

		public static long Easing(long start, long end, long duration, long time, int ease = 0)
		{
			return (long)(start + (end - start) * (double)Rate(duration, time, ease));
		}

		private static float Rate(double duration, double time, double ease)
		{
			double t = duration <= 0 ? 1 : Math.Max(0, Math.Min(1, time / duration));
			double w = Math.Max(-100, Math.Min(100, ease)) / 100.0;
			double curve = w >= 0 ? 1 - (1 - t) * (1 - t) : t * t;
			return (float)(t + (curve - t) * Math.Abs(w));
		}

		/// Point at t (0 to 4096) on the quadratic Bezier from (x1, y1) over (x2, y2) to (x3, y3);
		/// written into result when given, else into a new int[2].
		public static int[] Bezier(int x1, int y1, int x2, int y2, int x3, int y3, int t, int[] result)
		{
			if (result == null)
			{
				result = new int[2];
			}
			long u = 4096 - t;
			long s = t;
			result[0] = (int)((u * u * x1 + 2 * u * s * x2 + s * s * x3) / (4096L * 4096L));
			result[1] = (int)((u * u * y1 + 2 * u * s * y2 + s * s * y3) / (4096L * 4096L));
			return result;
		}
	}
}
