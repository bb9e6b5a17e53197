// Stand-in for the engine's off-screen renderer: runs a drawing method on the graphics of an image (nothing is painted or recorded).
using kairo.unity.ui;

namespace kairo.unity.graphics
{
	public class Offscreen
	{
		public delegate bool RenderMethod(Graphics g, Offscreen offscreen);

		private readonly Image image_;

		private Offscreen(Image image)
		{
			image_ = image;
		}

		// draws into image with method; true when the method finished the picture
		public static bool Render(Image image, RenderMethod method)
		{
			Offscreen offscreen = new Offscreen(image);
			Graphics g = image.GetGraphics();
			try
			{
				return method(g, offscreen);
			}
			finally
			{
				g.Dispose(false);
			}
		}
	}
}
