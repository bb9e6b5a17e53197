// Stand-in for the engine's random number generator (a seeded 48-bit linear congruential generator).
namespace kairo.dx
{
	public class Random
	{
		private long seed_;

		public Random() : this(System.DateTime.Now.Ticks)
		{
		}

		public Random(long seed)
		{
			SetSeed(seed);
		}

		public void SetSeed(long seed)
		{
			seed_ = (seed ^ 0x5DEECE66DL) & ((1L << 48) - 1);
		}

		public int NextInt()
		{
			return Next(32);
		}

		/// 0 (inclusive) to n (exclusive).
		public int NextInt(int n)
		{
			return (int)(((long)(uint)Next(31) * n) >> 31);
		}

		private int Next(int bits)
		{
			seed_ = (seed_ * 0x5DEECE66DL + 0xBL) & ((1L << 48) - 1);
			return (int)(seed_ >> (48 - bits));
		}
	}
}
