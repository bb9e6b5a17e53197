// Stand-in for the engine's float rectangle (left, top, right, bottom) that a Balloon hands to its space drawing method.
namespace kairo.unity.graphics
{
	public class RectangleF
	{
		public float left, top, right, bottom;

		public RectangleF(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
