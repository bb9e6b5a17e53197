// Stand-in for the engine's image: a blank placeholder of the size asked (no pixels are kept).
namespace kairo.unity.ui
{
	public class Image
	{
		public enum Format
		{
			ARGB_8888,
			RGB24,
			A8,
		}

		public enum Filter
		{
			Default,
			NEAREST,
			BILINEAR,
		}

		// the size of a placeholder for art whose size is not known (a sheet of a resource pack)
		public const int PLACEHOLDER_SIZE = 256;

		private readonly int width_;
		private readonly int height_;
		private readonly Format format_;
		private int transparentColor_;
		private bool transparentEnabled_;
		private bool disposed_;

		private Image(int width, int height, Format format)
		{
			width_ = width;
			height_ = height;
			format_ = format;
		}

		public static Image CreateImage(int width, int height)
		{
			return CreateImage(width, height, Format.ARGB_8888, Filter.Default);
		}

		public static Image CreateImage(int width, int height, Format format, Filter filter)
		{
			return new Image(width, height, format);
		}

		// an image from the bytes of an image file: a PNG gives its size, other data a placeholder; null for no data.
		public static Image Load(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return null;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				return new Image(ReadInt(data, 16), ReadInt(data, 20), Format.ARGB_8888);
			}
			return new Image(PLACEHOLDER_SIZE, PLACEHOLDER_SIZE, Format.ARGB_8888);
		}

		private static int ReadInt(byte[] data, int pos)
		{
			return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
		}

		// the name of the file holding the drawing options of the image file name
		public static string GetOptionFile(string name)
		{
			int dot = name.LastIndexOf('.');
			return (dot < 0 ? name : name.Substring(0, dot)) + ".opt";
		}

		// the drawing options of the image (nothing to apply to a blank image)
		public void LoadOptimize(byte[] data, object option)
		{
		}

		public int GetWidth()
		{
			return width_;
		}

		public int GetHeight()
		{
			return height_;
		}

		public Graphics GetGraphics()
		{
			return new Graphics(this);
		}

		public void SetTransparentColor(int color)
		{
			transparentColor_ = color;
		}

		public void SetTransparentEnabled(bool enabled)
		{
			transparentEnabled_ = enabled;
		}

		public void Dispose()
		{
			disposed_ = true;
		}
	}
}
