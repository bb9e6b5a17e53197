// Stand-in for the engine's image atlas: places images side by side on one sheet (rows of at most MAX_WIDTH) and describes the placement.
using System.Text;

namespace kairo.unity.ui
{
	public class ImageAtlas
	{
		public const int MAX_WIDTH = 2048;

		private readonly Image[] images_;
		// per image: x, y, width, height on the sheet
		private readonly int[][] places_;
		private readonly int width_;
		private readonly int height_;

		public ImageAtlas(Image[] images, int padding)
		{
			images_ = images;
			places_ = new int[images.Length][];
			int x = 0, y = 0, rowHeight = 0, width = 0;
			for (int i = 0; i < images.Length; i++)
			{
				int w = images[i].GetWidth();
				int h = images[i].GetHeight();
				if (x > 0 && x + w > MAX_WIDTH)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				places_[i] = new int[] { x, y, w, h };
				x += w + padding;
				if (x - padding > width)
				{
					width = x - padding;
				}
				if (h > rowHeight)
				{
					rowHeight = h;
				}
			}
			width_ = width;
			height_ = y + rowHeight;
		}

		// the placement: the sheet size, then one line "index<TAB>x<TAB>y<TAB>width<TAB>height" per image
		public string GetHint()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(width_).Append('\t').Append(height_).Append('\n');
			for (int i = 0; i < places_.Length; i++)
			{
				int[] p = places_[i];
				sb.Append(i).Append('\t').Append(p[0]).Append('\t').Append(p[1]).Append('\t').Append(p[2]).Append('\t').Append(p[3]).Append('\n');
			}
			return sb.ToString();
		}
	}
}
