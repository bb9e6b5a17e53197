/*
 * Keeps a list of MyObject instances that callers add to, look up by type, purge of killed entries
 * and reorder by z. Search and SearchAll skip objects whose kill flag is set, so a killed object
 * stops being found at once but stays in list_ until CheckAndKill runs.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using kairo.unity.ui;

namespace form
{
	/// <summary>
	/// 演出用の物体（game.MyObject）の一覧：追加、種類での検索、消去、重なり順の並べ替え。
	/// </summary>
	public class MyObjectManager
	{
		/// <summary>
		/// ZSort replaces this list with a new one, so a reference taken before a sort does not see
		/// objects added afterwards.
		/// </summary>
		public List<MyObject> list_ = new List<MyObject>();

		public MyObject Add(int type, int id, float x, float y, float h, int z, int state, Seb seb, int frame)
		{
			// Same as the full overload, with loop set to 1.
			return Add(type, id, x, y, h, z, state, seb, frame, 1);
		}

		public MyObject Add(int type, int id, float x, float y, float h, int z, int state, Seb seb, int frame, int loop)
		{
			MyObject obj = new MyObject(type, id, x, y, h, z, state, seb, frame, loop);
			list_.Add(obj);
			return obj;
		}

		/// 指定の種類で最初の、消えていない物体
		public MyObject Search(int type)
		{
			foreach (MyObject obj in list_)
				if (obj.type == type && !obj.kill)
					return obj;
			return null;
		}

		public MyObject[] SearchAll(int type)
		{
			List<MyObject> found = new List<MyObject>();
			foreach (MyObject obj in list_)
				if (obj.type == type && !obj.kill)
					found.Add(obj);
			// When nothing matches, the result is an empty array rather than null.
			return found.ToArray();
		}

		/// kill の立った物体を取り除く
		public void CheckAndKill()
		{
			list_.RemoveAll(obj => obj.kill);
		}

		/// 奥（z の小さい方）から手前へ。同じ z は追加順
		public void ZSort()
		{
			// OrderBy is a stable sort, which is what keeps objects with equal z in the order they
			// were added.
			list_ = list_.OrderBy(obj => obj.z).ToList();
		}
	}
}
