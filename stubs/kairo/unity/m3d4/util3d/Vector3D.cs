// Stand-in for the engine's 3D vector (x, y, z; normalising).
using System;

namespace kairo.unity.m3d4.util3d
{
	public class Vector3D
	{
		private float x_;
		private float y_;
		private float z_;

		public Vector3D(float x, float y, float z)
		{
			x_ = x;
			y_ = y;
			z_ = z;
		}

		/// Scales the vector to length 1 (a zero vector stays zero).
		public void Normalize()
		{
			float len = (float)Math.Sqrt(x_ * x_ + y_ * y_ + z_ * z_);
			if (len > 0)
			{
				x_ /= len;
				y_ /= len;
				z_ /= len;
			}
		}

		public float GetX()
		{
			return x_;
		}

		public float GetY()
		{
			return y_;
		}
	}
}
