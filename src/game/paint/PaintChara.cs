using data;
using game;

namespace game.paint
{
	/// <summary>
	/// Who sits in a car AppData.DrawCar draws: a character or the owner, the body sprite
	/// (Seb, -1 for the head and body layers of the car itself), its frame (-1: the car's
	/// direction), the drawing flags and the head direction. The default value is nobody.
	/// </summary>
	public struct PaintChara
	{
		public Character Chara;
		public Owner Owner;
		public int Seb;
		public int Frame;
		public int Flag;
		public int HeadDir;

		public PaintChara(Character chara) : this(chara, -1, -1, 0, -1)
		{
		}

		public PaintChara(Character chara, int seb, int frame, int flag, int headDir)
		{
			this.Chara = chara;
			this.Owner = null;
			this.Seb = seb;
			this.Frame = frame;
			this.Flag = flag;
			this.HeadDir = headDir;
		}

		/// <summary>Nobody yet, with the defaults (no body sprite, the car's frame, head as is).</summary>
		public static PaintChara New()
		{
			return new PaintChara(null, -1, -1, 0, -1);
		}

		public bool IsEmpty()
		{
			return this.Chara == null && this.Owner == null;
		}
	}
}
