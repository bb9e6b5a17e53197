// Stand-in for the engine's sprite sheet description (frames of sprites cut from images); a blank Seb has one frame of one blank sprite.
namespace kairo.unity.ui
{
	public class Seb
	{
		// sprite: [0] id, [1] image index, [2],[3] source x,y, [4],[5] width,height, [6],[7] offset x,y,
		// [8],[9] flip x,y, [10] colour negative, [11] colour (alpha = ratio)
		public const int SPRITE_LENGTH = 12;
		public const int BLANK_SIZE = 16;

		private static float[] clip_;

		private readonly ResourceManager manager_;
		private readonly int[][][] frames_;
		private int frame_;

		// a blank Seb of manager: one frame with one sprite of BLANK_SIZE from image 0
		public Seb(ResourceManager manager)
		{
			manager_ = manager;
			int[] sprite = new int[SPRITE_LENGTH];
			sprite[4] = BLANK_SIZE;
			sprite[5] = BLANK_SIZE;
			frames_ = new int[][][] { new int[][] { sprite } };
		}

		public ResourceManager GetManager()
		{
			return manager_;
		}

		public int GetMaxFrame()
		{
			return frames_.Length;
		}

		private int[][] FrameOf(int frame)
		{
			if (frame < 0)
			{
				frame = 0;
			}
			return frames_[frame % frames_.Length];
		}

		public int[][] GetSprites(int frame)
		{
			return FrameOf(frame);
		}

		public int[] GetSprite(int frame, int layer = 0)
		{
			int[][] sprites = FrameOf(frame);
			return sprites[layer < 0 || layer >= sprites.Length ? 0 : layer];
		}

		// the animation frame of Draw: advanced once per call
		public void Frame()
		{
			frame_ = (frame_ + 1) % frames_.Length;
		}

		// the rectangle (x, y, width, height) holding the sprites of the current frame
		public int[] GetBoundingRect()
		{
			short[] r = GetBoundingRect(frame_);
			return new int[] { r[0], r[1], r[2], r[3] };
		}

		public short[] GetBoundingRect(int frame)
		{
			int left = 0, top = 0, right = 0, bottom = 0;
			bool first = true;
			foreach (int[] s in FrameOf(frame))
			{
				if (s[1] < 0)
				{
					continue;
				}
				if (first || s[6] < left) left = s[6];
				if (first || s[7] < top) top = s[7];
				if (first || s[6] + s[4] > right) right = s[6] + s[4];
				if (first || s[7] + s[5] > bottom) bottom = s[7] + s[5];
				first = false;
			}
			return new short[] { (short)left, (short)top, (short)(right - left), (short)(bottom - top) };
		}

		public void Draw(Graphics g, float x, float y, Image[] imgs, int layer)
		{
			DrawFrame(g, x, y, imgs, frame_, layer);
		}

		// layer -1: all sprites of the frame
		public void DrawFrame(Graphics g, float x, float y, Image[] imgs, int frame, int layer = -1)
		{
			int[][] sprites = FrameOf(frame);
			for (int i = 0; i < sprites.Length; i++)
			{
				int[] s = sprites[i];
				if ((layer != -1 && layer != i) || s[1] < 0 || imgs == null || s[1] >= imgs.Length || imgs[s[1]] == null)
				{
					continue;
				}
				g.SetFlipMode(s[8] + s[9] * 2);
				g.DrawImage(imgs[s[1]], x + s[6], y + s[7], s[2], s[3], s[4], s[5]);
				g.SetFlipMode(0);
			}
		}

		// the clip of all Seb drawings, in screen coordinates
		public static void SetClip(float x, float y, float width, float height)
		{
			clip_ = new float[] { x, y, width, height };
		}

		public static void ClearClip()
		{
			clip_ = null;
		}
	}
}
