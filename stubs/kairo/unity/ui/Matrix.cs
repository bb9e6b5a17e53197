// Stand-in for the engine's 2D affine matrix (scale, rotate, translate) that Graphics.PushMatrix applies to what is drawn.
using System;

namespace kairo.unity.ui
{
	public class Matrix
	{
		// x' = a * x + c * y + tx, y' = b * x + d * y + ty
		public float a = 1f, b, c, d = 1f, tx, ty;

		public Matrix()
		{
		}

		public Matrix(Matrix m)
		{
			Set(m);
		}

		public void Set(Matrix m)
		{
			a = m.a; b = m.b; c = m.c; d = m.d; tx = m.tx; ty = m.ty;
		}

		// this = this * m (m acts first on a point)
		public void Concat(Matrix m)
		{
			float na = a * m.a + c * m.b;
			float nb = b * m.a + d * m.b;
			float nc = a * m.c + c * m.d;
			float nd = b * m.c + d * m.d;
			float ntx = a * m.tx + c * m.ty + tx;
			float nty = b * m.tx + d * m.ty + ty;
			a = na; b = nb; c = nc; d = nd; tx = ntx; ty = nty;
		}

		public float MapX(float x, float y)
		{
			return a * x + c * y + tx;
		}

		public float MapY(float x, float y)
		{
			return b * x + d * y + ty;
		}

		public float GetScaleX()
		{
			return (float)Math.Sqrt(a * a + b * b);
		}

		public float GetScaleY()
		{
			return (float)Math.Sqrt(c * c + d * d);
		}

		// scale by (sx, sy) about the point (px, py)
		public static Matrix Scale(float sx, float sy, float px = 0f, float py = 0f)
		{
			Matrix m = new Matrix();
			m.a = sx;
			m.d = sy;
			m.tx = px - sx * px;
			m.ty = py - sy * py;
			return m;
		}

		public static Matrix ScaleTemporary(float sx, float sy, float px = 0f, float py = 0f)
		{
			return Scale(sx, sy, px, py);
		}

		public static Matrix Translate(float x, float y)
		{
			Matrix m = new Matrix();
			m.tx = x;
			m.ty = y;
			return m;
		}

		public static Matrix TranslateTemporary(float x, float y)
		{
			return Translate(x, y);
		}

		// rotation by degrees about the point (px, py)
		public static Matrix Rotate(float degrees, float px, float py)
		{
			double r = degrees * Math.PI / 180.0;
			float cos = (float)Math.Cos(r);
			float sin = (float)Math.Sin(r);
			Matrix m = new Matrix();
			m.a = cos;
			m.b = sin;
			m.c = -sin;
			m.d = cos;
			m.tx = px - cos * px + sin * py;
			m.ty = py - sin * px - cos * py;
			return m;
		}

		public static Matrix RotateTemporary(float degrees, float px, float py)
		{
			return Rotate(degrees, px, py);
		}

		// this = T * this: the translation acts after this matrix; returns this
		public Matrix PostTranslate(float x, float y)
		{
			tx += x;
			ty += y;
			return this;
		}

		// this = this * R: the rotation acts before this matrix
		public void PreRotate(float degrees, float px, float py)
		{
			Concat(Rotate(degrees, px, py));
		}
	}
}
