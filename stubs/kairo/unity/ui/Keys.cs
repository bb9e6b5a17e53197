// Stand-in for the engine's key names (key masks of Canvas; KEYCODE_BUTTON* are soft label numbers for AppData.IsPushSoftLabel).
namespace kairo.unity.ui
{
	public static class Key
	{
		public const int LEFT = 0x10000;
		public const int UP = 0x20000;
		public const int RIGHT = 0x40000;
		public const int DOWN = 0x80000;
		public const int START = 0x100000;
		// the keys of touch buttons
		public const int SELECT = 0x2000000;
		public const int PLUS = 0x4000000;
		public const int MINUS = 0x8000000;
	}

	public static class KeyEvent
	{
		public const int VK_LEFT = Key.LEFT;
		public const int VK_UP = Key.UP;
		public const int VK_RIGHT = Key.RIGHT;
		public const int VK_DOWN = Key.DOWN;
		public const int VK_PAGE_UP = Key.UP;
		public const int VK_PAGE_DOWN = Key.DOWN;
		public const int VK_ENTER = Key.START;
		public const int VK_SELECT_STATE = Key.SELECT;
		// the debug skip key
		public const int VK_0 = 64;
		public const int KEYCODE_SPACE = 64;
		// soft labels: back, and the left one of forms that have two
		public const int KEYCODE_BUTTON1 = 3;
		public const int KEYCODE_BUTTON3 = 30;
	}
}
