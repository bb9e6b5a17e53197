/*
 * Holds a display object's position, draw order and state, and steps its sprite animation once per
 * Update call according to loop, setting kill when a counted loop runs out.
 */
using kairo.unity.ui;

namespace game
{
	/// <summary>
	/// 演出用の小さな物体（MyObjectManager が持つ）：位置、高さ、重なり順、状態とカウンタ、
	/// 絵（seb）があればそのアニメーション。
	/// </summary>
	public class MyObject
	{
		public int type;
		public int id;
		public float x;
		public float y;
		public float h;
		public int z;
		public int state;
		public int count;
		public float angle;
		public bool kill;
		public Seb seb;
		public int frame;
		/// 絵のアニメーション：-1 なし、0 一度きりで最後の絵に止まる、1 以上 その回数で消える
		public int loop;
		public DataPack data;

		public MyObject(int type, int id, float x, float y, float h, int z, int state, Seb seb, int frame, int loop)
		{
			this.type = type;
			this.id = id;
			this.x = x;
			this.y = y;
			this.h = h;
			this.z = z;
			this.state = state;
			this.seb = seb;
			this.frame = frame;
			this.loop = loop;
		}

		public void Update()
		{
			count++;
			// count rises on every call, but frames advance only with a sprite, a positive count
			// and loop other than -1.
			if (seb == null || count <= 0 || loop == -1)
				return;
			frame++;
			if (frame >= seb.GetMaxFrame())
			{
				if (loop == 0)
				{
					frame = seb.GetMaxFrame() - 1;
				}
				else
				{
					frame = 0;
					// Each wrap uses up one loop, so loop 2 plays twice and then sets kill.
					kill = --loop == 0;
				}
			}
		}
	}
}
