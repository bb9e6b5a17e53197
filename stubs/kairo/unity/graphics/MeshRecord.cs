// Stand-in for the engine's recorded mesh: the drawings a Graphics kept between BeginMeshRecord and EndMeshRecord (their depths).
using System.Collections.Generic;

namespace kairo.unity.graphics
{
	public class MeshRecord
	{
		private readonly List<int> depths_ = new List<int>();

		public void Add(int depth)
		{
			depths_.Add(depth);
		}

		// one record holding the drawings of a, then of b (either may be null)
		public static MeshRecord Combine(MeshRecord a, MeshRecord b)
		{
			if (a == null)
			{
				return b;
			}
			if (b == null)
			{
				return a;
			}
			MeshRecord r = new MeshRecord();
			r.depths_.AddRange(a.depths_);
			r.depths_.AddRange(b.depths_);
			return r;
		}
	}
}
