// Stand-in for the engine's bit helpers (flag tests on int bit sets, packing two values into one).
namespace kairo.unity.util
{
	public class BitUtil
	{
		/// True when any bit of mask is set in flag.
		public static bool Check(int flag, int mask)
		{
			return (flag & mask) != 0;
		}

		public static int On(int flag, int mask)
		{
			return flag | mask;
		}

		public static int Off(int flag, int mask)
		{
			return flag & ~mask;
		}

		/// Packs two bytes: high is the first, low the second.
		public static int Join(byte high, byte low)
		{
			return (high << 8) | low;
		}

		/// Unpacks what Join(byte, byte) packed: { high, low }.
		public static sbyte[] Split(short v)
		{
			return new sbyte[] { (sbyte)(v >> 8), (sbyte)v };
		}

		/// Unpacks two shorts, high and low: { high, low }.
		public static short[] Split(int v)
		{
			return new short[] { (short)(v >> 16), (short)v };
		}
	}
}
