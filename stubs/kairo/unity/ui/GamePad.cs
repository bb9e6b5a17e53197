// Stand-in for the engine's game pad: none is attached, the game is played by touch (mode 0).
namespace kairo.unity.ui
{
	public class GamePad
	{
		// 0: touch; 1: keys; 2: a pad with side soft keys
		public const int MODE_TOUCH = 0;

		private static GamePad instance_;

		public static GamePad GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new GamePad();
			}
			return instance_;
		}

		public int GetMode()
		{
			return MODE_TOUCH;
		}
	}
}
