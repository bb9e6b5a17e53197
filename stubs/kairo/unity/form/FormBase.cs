// Stand-in for the engine's form (screen) base class: the virtuals the game's forms override.
using kairo.unity.ui;
using kairo.unity.surface;

namespace kairo.unity.form
{
	public abstract class FormBase
	{
		public const int KEY_LEFT = 0x10000;
		public const int KEY_UP = 0x20000;
		public const int KEY_RIGHT = 0x40000;
		public const int KEY_DOWN = 0x80000;
		public const int KEY_CENTER = 0x100000;
		public const int KEY_SELECT = 0x100000;
		public const int KEY_SOFT1 = 0x200000;
		public const int KEY_SOFT2 = 0x400000;

		protected Canvas canvas_;
		protected global::surface.GameView view_;
		protected FormManager formMan_;
		protected GamePad pad_;
		public int loopCounter_;

		private int id_;
		internal bool alive_;
		// true once the form has been updated as the top form (FormManager.Push).
		internal bool shown_;
		internal FormBase parent_;

		public FormBase(int id)
		{
			id_ = id;
			canvas_ = Canvas.GetInstance();
			view_ = global::surface.GameView.GetInstance();
			formMan_ = FormManager.GetInstance();
			pad_ = GamePad.GetInstance();
		}

		public int GetId()
		{
			return id_;
		}

		// true from Init until Finish: while the form is in the form stack.
		public bool IsAlive()
		{
			return alive_;
		}

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		// called when the forms above this one are gone and it is the top form again.
		public virtual bool Resume()
		{
			return true;
		}

		public virtual bool Finish()
		{
			return true;
		}

		// true: the form covers the whole screen, forms below it are not drawn.
		public virtual bool CheckMainWindow()
		{
			return true;
		}

		public virtual int GetTouchValue(int type, int index)
		{
			return -1;
		}

		public virtual void SetTouchValue(int type, int value)
		{
		}

		// false: the form took the touch, the engine does nothing more with it.
		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return true;
		}

		// application events (pause, stop, close); true when handled.
		public virtual bool ProcessEvent(AppEvent evt)
		{
			return false;
		}

		// advances the form's own frame counter without input, for forms shown under a waiting one.
		public virtual void Frame()
		{
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;
		}

		public virtual bool Push(FormBase form)
		{
			return formMan_.Push(this, form);
		}

		public virtual bool Pop()
		{
			return formMan_.Pop(this);
		}
	}
}
