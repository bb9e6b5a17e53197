using game;

namespace game.ui
{
	/// <summary>
	/// A thing on the lottery screen: a rope to cut (type 0) or a prize box (type 1) with the
	/// prize it holds, its place, its height above the floor while falling and its animation.
	/// Boxes go mode 0 (waiting) -> 1 (falling) -> 2, or 5 for a premium prize (opening) -> 3 (open).
	/// </summary>
	public class LotObject
	{
		public int type_;
		public int mode_;
		public int frame_;
		public float x_;
		public float y_;
		public float h_;
		public float vh_;
		public int seb_;
		public int premium_;
		public bool shine_;
		public bool acquire_;
		public bool droped_;
		public DataPack data_;

		public LotObject(int type, int mode, float x, float y, float h)
		{
			this.type_ = type;
			this.mode_ = mode;
			this.frame_ = 0;
			this.x_ = x;
			this.y_ = y;
			this.h_ = h;
			this.vh_ = 0f;
			this.seb_ = 0;
			this.premium_ = 0;
			this.shine_ = false;
			this.acquire_ = false;
			this.droped_ = false;
			this.data_ = null;
		}

		/// <summary>Starts opening the box; a premium prize opens slowly.</summary>
		public void Open()
		{
			this.mode_ = this.premium_ > 0 ? 5 : 2;
			this.frame_ = 0;
		}
	}
}
