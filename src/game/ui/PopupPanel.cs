using System.Collections.Generic;
using kairo.unity.surface;
using kairo.unity.ui;
using main;

namespace game.ui
{
	/// <summary>
	/// A panel of command icons at the bottom of a window that slides open and shut with its tab.
	/// Each added group is one icon; a group of several types shows one of them and a touch on it
	/// moves to the next. Its areas are touch id 48 with the type as value.
	/// </summary>
	public class PopupPanel
	{
		/// <summary>The icons; the value is the frame of sprite 82 in resGame_. SubForm.OnTouchEvent opens the group
		/// info for 2..4 (groups 1..3) and the evolution window for 13.</summary>
		public enum PopupType
		{
			Employ = 0,
			Layoff = 1,
			Group1 = 2,
			Group2 = 3,
			Group3 = 4,
			Store = 5,
			Item = 6,
			Parts = 7,
			Kit = 8,
			Paint = 9,
			Tune = 10,
			Lock = 11,
			Evolution = 13,
		}

		public const int TOUCH_ID = 48;
		private const int TAB_VALUE = 100;
		private const int ICON_SIZE = 20;
		private const int ICON_SPACE = 4;
		private const int OPEN_FRAMES = 4;

		private AppData apdat_;
		private List<PopupType[]> groups_ = new List<PopupType[]>();
		private List<int> shows_ = new List<int>();
		private int x_;
		private int bottom_;
		private bool open_;
		private int frame_;
		private int touch_ = -1;
		private int[] tabRect_;
		private List<int[]> iconRects_ = new List<int[]>();

		public PopupPanel()
		{
			this.apdat_ = AppData.GetInstance();
		}

		/// <summary>Places the panel (x is its middle, bottom its lower edge) and opens or shuts it.</summary>
		public void Open(int x, int bottom, bool open)
		{
			this.x_ = x;
			this.bottom_ = bottom;
			this.open_ = open;
			this.frame_ = open ? OPEN_FRAMES : 0;
		}

		public void Close(bool anim)
		{
			this.open_ = false;
			if (!anim)
			{
				this.frame_ = 0;
			}
		}

		public bool IsOpen()
		{
			return this.open_;
		}

		public void SetBottom(int bottom)
		{
			this.bottom_ = bottom;
		}

		public void Add(PopupType type)
		{
			Add(new PopupType[] { type });
		}

		public void Add(PopupType[] types)
		{
			if (types == null || types.Length == 0)
			{
				return;
			}
			this.groups_.Add(types);
			this.shows_.Add(0);
		}

		public void Draw(Graphics g)
		{
			this.tabRect_ = null;
			this.iconRects_.Clear();
			if (this.groups_.Count == 0)
			{
				return;
			}
			if (this.open_ && this.frame_ < OPEN_FRAMES)
			{
				this.frame_++;
			}
			else if (!this.open_ && this.frame_ > 0)
			{
				this.frame_--;
			}
			int rowH = ICON_SIZE + 6;
			int rowTop = this.bottom_ - rowH * this.frame_ / OPEN_FRAMES;
			int width = this.groups_.Count * (ICON_SIZE + ICON_SPACE) + ICON_SPACE;
			int left = this.x_ - width / 2;
			int ox = g.GetOriginX();
			int oy = g.GetOriginY();

			// the tab
			g.SetColor(60, 100, 200);
			g.FillRect(this.x_ - 12, rowTop - 8, 24, 8);
			this.tabRect_ = new int[] { this.x_ - 12 + ox, rowTop - 8 + oy, 24, 8 };
			surface.GameView.AddTouch(g, TOUCH_ID, this.x_ - 12, rowTop - 8, 24, 8, TAB_VALUE, TouchOption.Create(TouchOption.FLAG_VALUE_ONLY));
			if (this.frame_ <= 0)
			{
				return;
			}
			g.SetColor(219, 214, 188);
			g.FillRect(left, rowTop, width, this.bottom_ - rowTop);
			for (int i = 0; i < this.groups_.Count; i++)
			{
				PopupType type = this.groups_[i][this.shows_[i]];
				int cx = left + ICON_SPACE + i * (ICON_SIZE + ICON_SPACE) + ICON_SIZE / 2;
				int cy = rowTop + rowH / 2;
				bool touch = this.touch_ == i;
				g.PushMatrix(Matrix.ScaleTemporary(touch ? 0.55f : 0.5f, touch ? 0.55f : 0.5f));
				this.apdat_.resGame_.DrawSebAnchor(g, cx, cy, 82, (int)type, 34);
				g.PopMatrix();
				if (this.open_ && this.frame_ >= OPEN_FRAMES)
				{
					this.iconRects_.Add(new int[] { cx - ICON_SIZE / 2 + ox, cy - ICON_SIZE / 2 + oy, ICON_SIZE, ICON_SIZE });
					surface.GameView.AddTouch(g, TOUCH_ID, cx - ICON_SIZE / 2, cy - ICON_SIZE / 2, ICON_SIZE, ICON_SIZE, (int)type, TouchOption.Create(TouchOption.FLAG_VALUE_ONLY));
				}
			}
			this.touch_ = -1;
		}

		/// <summary>
		/// Takes the touches that land on the panel (by place, as the window may lay its own areas
		/// over it): the tab opens or shuts it, an icon of several types moves to the next type.
		/// Returns false when the touch was the panel's.
		/// </summary>
		public bool OnTouchEvent(TouchEvent e)
		{
			if (e == null)
			{
				return true;
			}
			if (Inside(this.tabRect_, e.x, e.y))
			{
				if (e.type == TouchEvent.TYPE_CLICK)
				{
					this.open_ = !this.open_;
				}
				return false;
			}
			for (int i = 0; i < this.iconRects_.Count; i++)
			{
				if (!Inside(this.iconRects_[i], e.x, e.y))
				{
					continue;
				}
				this.touch_ = i;
				if (e.type == TouchEvent.TYPE_CLICK && this.groups_[i].Length > 1)
				{
					this.shows_[i] = (this.shows_[i] + 1) % this.groups_[i].Length;
				}
				else if (e.type == TouchEvent.TYPE_CLICK)
				{
					return Decide(this.groups_[i][0]);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// A single icon was clicked. The group icons and the evolution icon are opened by the window's own
		/// SubForm.OnTouchEvent (true hands the touch on); employ and lay-off open, over the group info window
		/// that holds them, the offer list of its group and the team's member list in lay-off mode (arg2_ 2).
		/// </summary>
		private bool Decide(PopupType type)
		{
			form.SubForm owner = kairo.unity.form.FormManager.GetInstance().GetTopForm() as form.SubForm;
			if (owner != null && owner.type_ == form.SubForm.TYPE_GARAGE_LIST && (type == PopupType.Paint || type == PopupType.Tune || type == PopupType.Lock))
			{
				return DecideGarage(owner, type);
			}
			if (owner == null || owner.type_ != form.SubForm.TYPE_GROUPINFO || (type != PopupType.Employ && type != PopupType.Layoff))
			{
				return type != PopupType.Employ && type != PopupType.Layoff;
			}
			form.SubForm f;
			if (type == PopupType.Employ)
			{
				f = new form.SubForm(form.SubForm.TYPE_OFFERLIST);
				f.value1_ = owner.value1_;
				f.group_ = this.apdat_.groups_[owner.value1_];
			}
			else
			{
				// all the team's members (arg1_ -1), the cursor on the group's first (TYPE_MEMBERLIST_Init reads group_)
				f = new form.SubForm(form.SubForm.TYPE_MEMBERLIST);
				f.arg1_ = -1;
				f.group_ = this.apdat_.groups_[owner.value1_];
				f.arg2_ = 2;
			}
			owner.dialog_ = f;
			owner.Push(f);
			return false;
		}

		/// <summary>
		/// The garage list's paint icon opens the paint screen of the car chosen on its car tab; the tune
		/// icon opens the list of car models to improve; the lock icon locks or unlocks the chosen car, kit
		/// or part (a locked one is not sold nor used up as material).
		/// </summary>
		private bool DecideGarage(form.SubForm owner, PopupType type)
		{
			form.SubForm f;
			if (type == PopupType.Lock)
			{
				if (owner.page_ == 0 && owner.list1_.Length > 0 && owner.list1_[owner.select_] >= 0)
				{
					Car car = this.apdat_.garage_[owner.list1_[owner.select_]];
					car.lock_ = !car.lock_;
				}
				else if (owner.page_ > 0 && owner.select_ < owner.dataTable_[owner.page_ - 1].List.Count)
				{
					DataPack pack = owner.dataTable_[owner.page_ - 1].List[owner.select_];
					if (pack.type_ == DataPack.TYPE_PARTS)
					{
						pack.Get<Parts>().lock_ = !pack.Get<Parts>().lock_;
					}
					else
					{
						pack.Get<CarKit>().lock_ = !pack.Get<CarKit>().lock_;
					}
				}
				return false;
			}
			if (type == PopupType.Tune)
			{
				f = new form.SubForm(form.SubForm.TYPE_TUNE_MACHINE_LIST);
			}
			else
			{
				if (owner.page_ != 0 || owner.list1_.Length == 0 || owner.list1_[owner.select_] < 0)
				{
					return false;
				}
				f = new form.SubForm(form.SubForm.TYPE_PAINT);
				f.car_ = this.apdat_.garage_[owner.list1_[owner.select_]];
			}
			owner.Push(f);
			return false;
		}

		private static bool Inside(int[] rect, int x, int y)
		{
			return rect != null && rect[0] <= x && x < rect[0] + rect[2] && rect[1] <= y && y < rect[1] + rect[3];
		}
	}
}
