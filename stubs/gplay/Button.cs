// Stand-in for the game-pad button names: Canvas key masks.
namespace gplay
{
	public static class Button
	{
		public const int LEFT = 0x10000;
		public const int UP = 0x20000;
		public const int RIGHT = 0x40000;
		public const int DOWN = 0x80000;
		// any key at all
		public const int ANY = -1;
		// the debug skip key
		public const int JUMP = 64;
	}
}
