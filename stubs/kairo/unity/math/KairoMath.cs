// Stand-in for the engine's 2D geometry helpers (segment normal, side of a line).
namespace kairo.unity.math
{
	public class KairoMath
	{
		/// A normal of the segment (x1, y1)-(x2, y2): the direction turned a quarter (not unit length).
		public static float[] GetNormalVector2D(float x1, float y1, float x2, float y2)
		{
			return new float[] { -(y2 - y1), x2 - x1 };
		}

		/// Which side of the line (x1, y1)-(x2, y2) the point (px, py) is on: -1, 0 (on it) or 1.
		public static int GetLineSide(int px, int py, int x1, int y1, int x2, int y2)
		{
			long cross = (long)(x2 - x1) * (py - y1) - (long)(y2 - y1) * (px - x1);
			return cross < 0 ? -1 : (cross > 0 ? 1 : 0);
		}
	}
}
