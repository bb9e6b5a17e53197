// Stand-in for the engine's touch types: options of a touch area, the area itself and the event handed to a form.
namespace kairo.unity.surface
{
	public class TouchOption
	{
		// flags: 4 = the touch only sets the area's value (no decide key);
		// 2, 256, 1024, 2048 = one touch both sets the value and decides.
		public const int FLAG_VALUE_ONLY = 4;
		public const int FLAGS_DECIDE = 2 | 256 | 1024 | 2048;

		public int flags_;
		public int keys_;
		public int marginLeft_, marginRight_, marginTop_, marginBottom_;
		public int[] extendValues_ = new int[0];
		public int[] arg_;
		// scroll bar: { total, shown, value type of the cursor }
		public int[] scroll_;
		// drag bar: absolute place and the number of steps
		public bool drag_;
		public float dragX_, dragY_, dragW_, dragH_;
		public int dragSteps_, dragStart_;

		public static TouchOption Create()
		{
			return new TouchOption();
		}

		public static TouchOption Create(int flags)
		{
			TouchOption o = new TouchOption();
			o.flags_ = flags;
			return o;
		}

		public static TouchOption Create(int[] scroll)
		{
			TouchOption o = new TouchOption();
			o.scroll_ = scroll;
			return o;
		}

		// a bar at (x, y, w, h) in screen coordinates whose touch place selects one of steps values.
		public static TouchOption Drag(float x, float y, float w, float h, int steps, int start)
		{
			TouchOption o = new TouchOption();
			o.drag_ = true;
			o.dragX_ = x;
			o.dragY_ = y;
			o.dragW_ = w;
			o.dragH_ = h;
			o.dragSteps_ = steps;
			o.dragStart_ = start;
			return o;
		}

		public TouchOption Keys(int keys)
		{
			keys_ |= keys;
			return this;
		}

		public TouchOption Margin(int left, int right, int top, int bottom)
		{
			marginLeft_ = left;
			marginRight_ = right;
			marginTop_ = top;
			marginBottom_ = bottom;
			return this;
		}

		public TouchOption ExtendValues(params int[] values)
		{
			extendValues_ = values;
			return this;
		}

		public TouchOption Arg(int[] arg)
		{
			arg_ = arg;
			return this;
		}

		public TouchOption Flag(int flag)
		{
			flags_ |= flag;
			return this;
		}
	}

	// a touch area registered while drawing, in screen coordinates.
	public class TouchComponent
	{
		public int id;
		public int value;
		public int x, y, w, h;
		public bool fullScreen;
		// a value under 32 names the key the area presses (arrows, full-view areas)
		public bool keyValue;
		public TouchOption option;
		public int[] arg;

		public bool Contains(int px, int py)
		{
			if (fullScreen)
			{
				return true;
			}
			int l = x, t = y, r = x + w, b = y + h;
			if (option != null)
			{
				l -= option.marginLeft_;
				r += option.marginRight_;
				t -= option.marginTop_;
				b += option.marginBottom_;
			}
			return l <= px && px < r && t <= py && py < b;
		}
	}

	public class TouchEvent
	{
		public const int TYPE_DOWN = 0;
		public const int TYPE_UP = 1;
		public const int TYPE_CLICK = 5;

		public TouchComponent component;
		public int type;
		public int x;
		public int y;

		public TouchEvent(TouchComponent component, int type, int x, int y)
		{
			this.component = component;
			this.type = type;
			this.x = x;
			this.y = y;
		}
	}
}
