// Stand-in for the game-pad button names: Canvas key masks.
namespace gplay
{
	public static class Button
	{
		// the pad is held sideways: its LEFT/RIGHT are the screen's up/down (the config rows), its UP/DOWN the screen's
		// left/right (the config values and manual pages, whose - / + arrows press Canvas KEY_LEFT / KEY_RIGHT)
		public const int LEFT = 0x20000;
		public const int UP = 0x10000;
		public const int RIGHT = 0x80000;
		public const int DOWN = 0x40000;
		// any key at all
		public const int ANY = -1;
		// the debug skip key
		public const int JUMP = 64;
	}
}
