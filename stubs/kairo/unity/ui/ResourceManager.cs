// Stand-in for the engine's resource pack (images, sprite sheets, sounds): the art is blank placeholders, the sounds are silent.
using kairo.unity.sound;

namespace kairo.unity.ui
{
	public class ResourceManager
	{
		// the number of entries of each kind a pack hands out (the game indexes them by fixed numbers)
		public const int SLOTS = 1000;

		public const int LOAD_IMAGE = 1;
		public const int LOAD_SEB = 2;
		public const int LOAD_SOUND = 4;

		public Image[] img;
		public Seb[] seb;
		public SoundBase[] sound;

		// the names of the lists in the pack: images, sebs, sounds …
		private readonly string[] names_;
		private int recordNameBits_ = -1;

		public ResourceManager() : this(null, null, null, null, null, null, null)
		{
		}

		public ResourceManager(string imageList) : this(imageList, null, null, null, null, null, null)
		{
		}

		public ResourceManager(string imageList, string sebList, string soundList, string name4, string name5, string name6, string name7)
		{
			names_ = new string[] { imageList, sebList, soundList, name4, name5, name6, name7 };
			Load(null, LOAD_IMAGE | LOAD_SEB | LOAD_SOUND);
		}

		// which record names of the pack are read (bit per name)
		public ResourceManager SetRecordNameBits(int bits)
		{
			recordNameBits_ = bits;
			return this;
		}

		// reads the parts of the pack data that flags name (LOAD_IMAGE, LOAD_SEB, LOAD_SOUND); every entry is a blank placeholder.
		public void Load(byte[] data, int flags)
		{
			if ((flags & LOAD_IMAGE) != 0)
			{
				img = new Image[SLOTS];
				for (int i = 0; i < SLOTS; i++)
				{
					img[i] = Image.CreateImage(Image.PLACEHOLDER_SIZE, Image.PLACEHOLDER_SIZE);
				}
			}
			if ((flags & LOAD_SEB) != 0)
			{
				seb = new Seb[SLOTS];
				for (int i = 0; i < SLOTS; i++)
				{
					seb[i] = new Seb(this);
				}
			}
			if ((flags & LOAD_SOUND) != 0)
			{
				sound = new SoundBase[SLOTS];
				for (int i = 0; i < SLOTS; i++)
				{
					sound[i] = new SoundBase();
				}
			}
		}

		public void Dispose()
		{
			if (img != null)
			{
				foreach (Image image in img)
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
			}
			if (sound != null)
			{
				foreach (SoundBase s in sound)
				{
					if (s != null)
					{
						s.Stop();
					}
				}
			}
		}

		public void DrawSeb(Graphics g, float x, float y, int sebId, int frame = 0, int layer = -1)
		{
			seb[sebId].DrawFrame(g, x, y, img, frame, layer);
		}

		public void DrawSebAnchor(Graphics g, float x, float y, int sebId, int anchor)
		{
			DrawSebAnchor(g, x, y, sebId, 0, -1, anchor);
		}

		public void DrawSebAnchor(Graphics g, float x, float y, int sebId, int frame, int anchor)
		{
			DrawSebAnchor(g, x, y, sebId, frame, -1, anchor);
		}

		// (x, y) is the point of the frame's bounding rectangle that anchor names
		public void DrawSebAnchor(Graphics g, float x, float y, int sebId, int frame, int layer, int anchor)
		{
			short[] rect = seb[sebId].GetBoundingRect(frame);
			float[] p = Graphics.GetAnchorPositionF(x, y, rect[2], rect[3], anchor);
			DrawSeb(g, p[0] - rect[0], p[1] - rect[1], sebId, frame, layer);
		}
	}
}
