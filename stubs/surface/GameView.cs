// Stand-in for the engine's game view: its size, and the touch areas registered while drawing and hit by taps.
using System.Collections.Generic;
using kairo.unity.form;
using kairo.unity.surface;
using kairo.unity.ui;

namespace surface
{
	public class GameView
	{
		// the game screen: the layout centres a 240 x 240 picture on it (cfg.MyConfig.GAMESCREEN_WIDTH/HEIGHT).
		public const int GAME_WIDTH = 240;
		public const int GAME_HEIGHT = 240;

		private static GameView instance_;

		private List<TouchComponent> areas_ = new List<TouchComponent>();
		private List<TouchComponent> lastAreas_ = new List<TouchComponent>();
		private bool registEnable_ = true;
		private bool tapPending_;
		private int tapX_, tapY_;
		private TouchComponent pressed_;
		private bool touching_;

		public static GameView GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new GameView();
			}
			return instance_;
		}

		public int GetGameWidth()
		{
			return GAME_WIDTH;
		}

		public int GetGameHeight()
		{
			return GAME_HEIGHT;
		}

		// width of a soft-key strip at each side of the game view: the soft keys sit under it instead.
		public int GetSideSoftWidth()
		{
			return 0;
		}

		// a form drawn as a window over the others: only the top form registers touch areas here, so nothing more to do.
		public void BeginWindow(Graphics g)
		{
		}

		public void EndWindow()
		{
		}

		public void SetTouchRegistEnable(bool enable)
		{
			registEnable_ = enable;
		}

		// the area under the finger this frame.
		public bool CheckTouch(int id)
		{
			return pressed_ != null && pressed_.id == id;
		}

		public bool CheckTouch(int id, int value)
		{
			return pressed_ != null && pressed_.id == id && pressed_.value == value;
		}

		public bool IsTouch()
		{
			return touching_;
		}

		// forgets the touched area (the list under it changed).
		public static void ClearMarker()
		{
			GetInstance().pressed_ = null;
		}

		// ---- registration (while drawing)

		public static void AddTouch(int id)
		{
			AddTouch(id, 0, null);
		}

		public static void AddTouch(int id, TouchOption option)
		{
			AddTouch(id, 0, option);
		}

		public static void AddTouch(int id, int value)
		{
			AddTouch(id, value, null);
		}

		// an area over the whole game view, hit when no other area is.
		public static void AddTouch(int id, int value, TouchOption option)
		{
			TouchComponent c = new TouchComponent();
			c.id = id;
			c.value = value;
			c.x = 0;
			c.y = 0;
			c.w = GAME_WIDTH;
			c.h = GAME_HEIGHT;
			c.fullScreen = true;
			c.option = option;
			c.keyValue = true;
			GetInstance().Regist(c);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h)
		{
			AddTouch(g, id, x, y, w, h, 0, null, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value)
		{
			AddTouch(g, id, x, y, w, h, value, null, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption option)
		{
			AddTouch(g, id, x, y, w, h, value, option, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption option, int[] arg)
		{
			TouchComponent c = new TouchComponent();
			c.id = id;
			c.value = value;
			c.x = x + (int)g.GetOriginX();
			c.y = y + (int)g.GetOriginY();
			c.w = w;
			c.h = h;
			c.option = option;
			c.arg = arg != null ? arg : (option != null ? option.arg_ : null);
			GetInstance().Regist(c);
		}

		// an area the size of a sprite frame drawn at (x, y); a value under 32 is the number of the key it presses.
		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value)
		{
			AddTouch(g, id, x, y, seb, frame, value, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value, TouchOption option)
		{
			int[] r = SpriteRect(seb, frame);
			int count = GetInstance().areas_.Count;
			AddTouch(g, id, x + r[0], y + r[1], r[2], r[3], value, option, null);
			if (GetInstance().areas_.Count > count)	// not while registration is off
			{
				GetInstance().areas_[count].keyValue = true;
			}
		}

		private static int[] SpriteRect(Seb seb, int frame)
		{
			int[] s = seb != null ? seb.GetSprite(frame, 0) : null;
			if (s == null || s.Length < 8 || s[4] <= 0 || s[5] <= 0)
			{
				return new int[] { -8, -8, 16, 16 };
			}
			return new int[] { s[6], s[7], s[4], s[5] };
		}

		// a soft key under the game view (drawn by the canvas).
		public static void AddSoftKey(int x, int y, int w, int h, int key)
		{
			TouchComponent c = new TouchComponent();
			c.id = -1;
			c.x = x;
			c.y = y;
			c.w = w;
			c.h = h;
			c.option = TouchOption.Create().Keys(key);
			GameView v = GetInstance();
			v.areas_.Add(c);
			FrameRecord.AddTouch(c.id, c.x, c.y, c.w, c.h);
		}

		private void Regist(TouchComponent c)
		{
			if (!registEnable_)
			{
				return;
			}
			areas_.Add(c);
			FrameRecord.AddTouch(c.id, c.x, c.y, c.w, c.h);
		}

		// ---- frames and taps (engine side)

		public void BeginFrame()
		{
			areas_.Clear();
			registEnable_ = true;
		}

		public void EndFrame()
		{
			List<TouchComponent> t = lastAreas_;
			lastAreas_ = areas_;
			areas_ = t;
			areas_.Clear();
			touching_ = false;
			pressed_ = null;
		}

		// a touch at (x, y) in game coordinates, handled at the start of the next frame.
		public void Tap(int x, int y)
		{
			tapPending_ = true;
			tapX_ = x;
			tapY_ = y;
		}

		// the form's own areas come before the soft keys (id -1): some screens draw buttons under the soft-key bar.
		private TouchComponent HitTest(int x, int y)
		{
			for (int i = lastAreas_.Count - 1; i >= 0; i--)
			{
				if (!lastAreas_[i].fullScreen && lastAreas_[i].id != -1 && lastAreas_[i].Contains(x, y))
				{
					return lastAreas_[i];
				}
			}
			for (int i = lastAreas_.Count - 1; i >= 0; i--)
			{
				if (!lastAreas_[i].fullScreen && lastAreas_[i].Contains(x, y))
				{
					return lastAreas_[i];
				}
			}
			for (int i = lastAreas_.Count - 1; i >= 0; i--)
			{
				if (lastAreas_[i].fullScreen && x >= 0 && y >= 0 && x < GAME_WIDTH && y < GAME_HEIGHT)
				{
					return lastAreas_[i];
				}
			}
			return null;
		}

		// hands the pending tap to the form: touch events, then (unless the form took them) the area's value and keys.
		public void DispatchTouch(FormBase form)
		{
			if (!tapPending_)
			{
				return;
			}
			tapPending_ = false;
			touching_ = true;
			TouchComponent c = HitTest(tapX_, tapY_);
			pressed_ = c;
			if (c == null)
			{
				return;
			}
			Canvas canvas = Canvas.GetInstance();
			if (form == null || c.id == -1)
			{
				canvas.PressKey(c.option.keys_);
				return;
			}
			// down, up and click go to the form; when it took none of them, the engine does the default
			bool free = form.OnTouchEvent(new TouchEvent(c, TouchEvent.TYPE_DOWN, tapX_, tapY_));
			if (form.IsAlive())
			{
				free &= form.OnTouchEvent(new TouchEvent(c, TouchEvent.TYPE_UP, tapX_, tapY_));
			}
			if (form.IsAlive())
			{
				free &= form.OnTouchEvent(new TouchEvent(c, TouchEvent.TYPE_CLICK, tapX_, tapY_));
			}
			if (free && form.IsAlive())
			{
				ApplyTouch(form, c, canvas);
			}
		}

		private void ApplyTouch(FormBase form, TouchComponent c, Canvas canvas)
		{
			TouchOption o = c.option;
			int flags = o != null ? o.flags_ : 0;
			int keys = o != null ? o.keys_ : 0;
			bool decide = false;
			int type = (int)(c.value & 0xFFFF0000L);
			if (type == 0x10000 || (type == 0 && c.keyValue && 0 < c.value && c.value < 32))
			{
				keys |= 1 << (c.value & 31);
			}
			else if (type != 0)
			{
				int index = c.value & 0xFFFF;
				bool bar = false;
				if (o != null && o.drag_)
				{
					index = Step(tapX_ - o.dragX_, o.dragW_, o.dragSteps_);
					bar = true;
				}
				else if (o != null && o.scroll_ != null && o.scroll_.Length >= 2)
				{
					index = Step(tapY_ - c.y, c.h, System.Math.Max(1, o.scroll_[0] - o.scroll_[1] + 1));
					bar = true;
				}
				int current = form.GetTouchValue(c.value, index);
				form.SetTouchValue(c.value, index);
				// a scroll bar keeps the selection (value type scroll_[2]) among the rows it shows
				if (bar && !o.drag_ && o.scroll_.Length >= 3 && o.scroll_[2] != -1)
				{
					form.SetTouchValue(o.scroll_[2], System.Math.Min(System.Math.Max(form.GetTouchValue(o.scroll_[2], 0), index), index + o.scroll_[1] - 1));
				}
				// a value the form does not keep decides at once.
				bool kept = form.GetTouchValue(c.value, index) == index;
				decide = !bar && (flags & TouchOption.FLAG_VALUE_ONLY) == 0 && (current == index || !kept || (flags & TouchOption.FLAGS_DECIDE) != 0);
			}
			else
			{
				decide = c.value == 0 && (flags & TouchOption.FLAG_VALUE_ONLY) == 0;
			}
			if (o != null)
			{
				foreach (int v in o.extendValues_)
				{
					if ((v & 0xFFFF0000L) == 0x10000)
					{
						keys |= 1 << (v & 31);
					}
					else
					{
						form.SetTouchValue(v, v & 0xFFFF);
					}
				}
			}
			if (keys != 0)
			{
				canvas.PressKey(keys);
			}
			else if (decide)
			{
				canvas.PressKey(FormBase.KEY_SELECT);
			}
		}

		private static int Step(float offset, float length, int steps)
		{
			if (steps <= 1 || length <= 0)
			{
				return 0;
			}
			int i = (int)System.Math.Round(offset * (steps - 1) / length);
			return System.Math.Max(0, System.Math.Min(steps - 1, i));
		}
	}
}
