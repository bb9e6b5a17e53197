// Stand-in for the engine's canvas: key state (pressed keys latched once a frame), soft labels, browser and vibrator.
using System;

namespace kairo.unity.ui
{
	public class Canvas
	{
		public const int KEY_SOFT1 = 0x200000;
		public const int KEY_SOFT2 = 0x400000;

		// frames a key is held before it repeats, and the repeat interval.
		private const int REPEAT_DELAY = 8;
		private const int REPEAT_INTERVAL = 2;

		private static Canvas instance_;

		private int keypad_;
		private int state_;
		private int pulse_;
		private int repeat_;
		private int heldFrames_;
		private readonly string[] softLabels_ = new string[4];

		public static Canvas GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new Canvas();
			}
			return instance_;
		}

		// presses keys for the next frame (a key typed or a touch area hit).
		public void PressKey(int keys)
		{
			keypad_ |= keys;
		}

		public int GetKeypadState()
		{
			return keypad_;
		}

		// latches the keypad into the key state of this frame: pressed, newly pressed, repeated.
		public void DecideKeyState()
		{
			int now = keypad_;
			pulse_ = now & ~state_;
			heldFrames_ = (now != 0 && now == state_) ? heldFrames_ + 1 : 0;
			repeat_ = pulse_;
			if (heldFrames_ >= REPEAT_DELAY && (heldFrames_ - REPEAT_DELAY) % REPEAT_INTERVAL == 0)
			{
				repeat_ |= now;
			}
			state_ = now;
		}

		public bool CheckKeyState(int key)
		{
			return (state_ & key) != 0;
		}

		public bool CheckKeyPulse(int key)
		{
			return (pulse_ & key) != 0;
		}

		public bool CheckKeyRepeat(int key)
		{
			return (repeat_ & key) != 0;
		}

		public void ClearKeyBuffer()
		{
			keypad_ = 0;
			state_ = 0;
			pulse_ = 0;
			repeat_ = 0;
			heldFrames_ = 0;
		}

		// end of an engine frame: keys pressed for one frame are released.
		public void EndFrame()
		{
			keypad_ = 0;
		}

		// index 0: left soft key (KEY_SOFT1), 1: right soft key (KEY_SOFT2).
		public void SetSoftLabel(int index, string text)
		{
			if (0 <= index && index < softLabels_.Length)
			{
				softLabels_[index] = text;
			}
		}

		public string GetSoftLabel(int index)
		{
			return (0 <= index && index < softLabels_.Length) ? softLabels_[index] : null;
		}

		public void UpdateSoftLabel()
		{
		}

		// the soft keys sit in a bar under the game view: their labels are drawn and touchable there.
		public void DrawSoftLabels(Graphics g)
		{
			int w = global::surface.GameView.GetInstance().GetGameWidth() / 2;
			int y = global::surface.GameView.GetInstance().GetGameHeight();
			for (int i = 0; i < 2; i++)
			{
				if (string.IsNullOrEmpty(softLabels_[i]))
				{
					continue;
				}
				FrameRecord.AddString(i * w + 2, y + 2, softLabels_[i]);
				global::surface.GameView.AddSoftKey(i * w, y, w, 20, i == 0 ? KEY_SOFT1 : KEY_SOFT2);
			}
		}

		public Graphics BeginPaint()
		{
			FrameRecord.Begin();
			return new Graphics();
		}

		public void EndPaint()
		{
		}

		// text input of the platform: the stand-in has none and keeps the text as given.
		public string ImeOnBlock(string text, int mode, int max)
		{
			return text;
		}

		public static bool OpenBrowser(string url)
		{
			Console.WriteLine("open browser: " + url);
			return true;
		}

		public static void Vibrator(long ms)
		{
		}
	}
}
