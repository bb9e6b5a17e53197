// Stand-in for Unity's float math (Mathf.Floor).
namespace UnityEngine
{
	public struct Mathf
	{
		public static float Floor(float f)
		{
			return (float)System.Math.Floor(f);
		}
	}
}
