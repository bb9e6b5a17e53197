// Stand-in for the engine's mesh manager of a Graphics: keeps the depth at which the next drawings are sorted.
namespace kairo.unity.graphics
{
	public class MeshManager
	{
		private int depth_;

		// the depth of the following drawings
		public void SetDepth(int depth, bool fix)
		{
			depth_ = depth;
		}

		public int GetDepth()
		{
			return depth_;
		}
	}
}
