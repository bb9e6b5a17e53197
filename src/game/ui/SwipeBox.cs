using kairo.unity.surface;
using kairo.unity.ui;
using main;

namespace game.ui
{
	/// <summary>
	/// A row (or column) of touchable items that scrolls inside a box. Each item is drawn by an
	/// ItemRender. A touch selects an item; touching the selected item again (or any item with
	/// singleTouch_) decides it, and the form reads it with GetDecide.
	/// </summary>
	public class SwipeBox
	{
		public delegate void ItemRender(Graphics g, int x, int y, int width, int height, SwipeItem item);

		/// <summary>
		/// One item: its index and where it was drawn last (in the coordinates given to Draw).
		/// </summary>
		public class SwipeItem
		{
			public int index_;
			public int x_;
			public int y_;

			private SwipeBox box_;
			private bool enable_ = true;

			public SwipeItem(SwipeBox box, int index)
			{
				this.box_ = box;
				this.index_ = index;
			}

			public int Index
			{
				get { return this.index_; }
			}

			public int Width
			{
				get { return this.box_.ItemWidth; }
			}

			public int Height
			{
				get { return this.box_.ItemHeight; }
			}

			public bool Enable
			{
				get { return this.enable_; }
				set { this.enable_ = value; }
			}
		}

		private static int touchIdSeed_ = 0;

		public SwipeItem[] items_ = new SwipeItem[0];
		public bool scrollEnable_ = true;
		public bool singleTouch_ = false;
		public bool focusLight_ = true;
		public bool focusScale_ = true;
		public bool markerEnable_ = false;
		public int decideDelayFrame_ = 0;

		private int touchId_;
		private int itemWidth_;
		private int itemHeight_;
		private int itemSpace_;
		private bool horizontal_ = true;
		private bool selectEnable_ = true;
		private int[] space_ = new int[4];
		private int[] itemPadding_ = new int[4];
		private ItemRender render_;
		private ItemRender lightRender_;
		private int select_ = -1;
		private int decide_ = -1;
		private int decideWait_ = 0;
		private int marker_ = -1;
		private int scroll_ = 0;
		private int viewLength_ = 0;
		private bool scrollToSelect_ = false;
		// the items' touch rectangles of the last Draw, in screen coordinates (x, y, w, h, index)
		private System.Collections.Generic.List<int[]> touchRects_ = new System.Collections.Generic.List<int[]>();

		public SwipeBox()
		{
			touchIdSeed_ = (touchIdSeed_ + 1) % 1000;
			this.touchId_ = 9000 + touchIdSeed_;
		}

		public int ItemWidth
		{
			get { return this.itemWidth_; }
		}

		public int ItemHeight
		{
			get { return this.itemHeight_; }
		}

		/// <summary>Whether touching an item selects and decides it (false: a list to look at).</summary>
		public bool SelectEnable
		{
			get { return this.selectEnable_; }
			set { this.selectEnable_ = value; }
		}

		/// <summary>
		/// Sets the item size, the number of items, the space between items and the direction
		/// (true: a row scrolling sideways, false: a column scrolling up and down).
		/// </summary>
		public void Init(int itemWidth, int itemHeight, int count, int space, bool horizontal)
		{
			this.itemWidth_ = itemWidth;
			this.itemHeight_ = itemHeight;
			this.itemSpace_ = space;
			this.horizontal_ = horizontal;
			this.items_ = new SwipeItem[AppData.ClampMin(count, 0)];
			for (int i = 0; i < this.items_.Length; i++)
			{
				this.items_[i] = new SwipeItem(this, i);
			}
			this.scroll_ = 0;
			this.decide_ = -1;
			this.decideWait_ = 0;
			if (this.select_ >= this.items_.Length)
			{
				this.select_ = -1;
			}
			if (this.marker_ >= this.items_.Length)
			{
				this.marker_ = -1;
			}
		}

		/// <summary>Insets of the scrolling area inside the box (left, right, top, bottom).</summary>
		public void SetSpace(int left, int right, int top, int bottom)
		{
			this.space_ = new int[] { left, right, top, bottom };
		}

		/// <summary>Room kept before the first and after the last item (left, right, top, bottom).</summary>
		public void SetItemSpace(int left, int right, int top, int bottom)
		{
			this.itemPadding_ = new int[] { left, right, top, bottom };
		}

		public void SetRender(ItemRender render)
		{
			this.render_ = render;
		}

		/// <summary>Draws the light over the focused item instead of the plain white one.</summary>
		public void SetLightRender(ItemRender render)
		{
			this.lightRender_ = render;
		}

		public SwipeItem[] GetItems()
		{
			return this.items_;
		}

		public int GetSelect()
		{
			return this.select_;
		}

		public void SetSelect(int index)
		{
			this.select_ = (0 <= index && index < this.items_.Length) ? index : -1;
			this.scrollToSelect_ = this.select_ != -1;
		}

		/// <summary>The decided item, once its delay has run out; -1 if none.</summary>
		public int GetDecide()
		{
			if (this.decideWait_ > 0)
			{
				return -1;
			}
			return this.decide_;
		}

		public void CancelDecide()
		{
			this.decide_ = -1;
			this.decideWait_ = 0;
		}

		public void SetMarker(int index)
		{
			this.marker_ = index;
		}

		public void ResetMarker()
		{
			this.marker_ = -1;
		}

		/// <summary>Whether a finger is on the box this frame.</summary>
		public bool IsTouch()
		{
			return surface.GameView.GetInstance().CheckTouch(this.touchId_);
		}

		public int GetScrollValue()
		{
			return this.scroll_;
		}

		public int GetScrollLargeChange()
		{
			return this.viewLength_;
		}

		public int GetScrollMaximum()
		{
			return AppData.ClampMin(GetContentLength(), this.viewLength_);
		}

		public void Draw(Graphics g, int x, int y, int width, int height)
		{
			Draw(g, x, y, width, height, null);
		}

		/// <summary>
		/// Draws the visible items with render (or the one set by SetRender), the focus light, the
		/// marker, and registers a touch area for each item.
		/// </summary>
		public void Draw(Graphics g, int x, int y, int width, int height, ItemRender render)
		{
			if (render == null)
			{
				render = this.render_;
			}
			if (this.decideWait_ > 0)
			{
				this.decideWait_--;
			}
			int left = x + this.space_[0];
			int top = y + this.space_[2];
			int viewW = width - this.space_[0] - this.space_[1];
			int viewH = height - this.space_[2] - this.space_[3];
			this.viewLength_ = this.horizontal_ ? viewW : viewH;
			if (this.scrollToSelect_)
			{
				this.scrollToSelect_ = false;
				ScrollTo(this.select_);
			}
			ClampScroll();

			this.touchRects_.Clear();
			g.PushClip(left, top, viewW, viewH);
			for (int i = 0; i < this.items_.Length; i++)
			{
				SwipeItem item = this.items_[i];
				int pos = GetItemPosition(i) - this.scroll_;
				if (this.horizontal_)
				{
					item.x_ = left + pos;
					item.y_ = top + (viewH - this.itemHeight_) / 2;
				}
				else
				{
					item.x_ = left + (viewW - this.itemWidth_) / 2;
					item.y_ = top + pos;
				}
				int end = pos + (this.horizontal_ ? this.itemWidth_ : this.itemHeight_);
				if (end <= 0 || this.viewLength_ <= pos)
				{
					continue;
				}
				bool focus = this.selectEnable_ && i == this.select_;
				bool scaled = focus && this.focusScale_;
				if (scaled)
				{
					g.PushMatrix(Matrix.ScaleTemporary(1.1f, 1.1f, item.x_ + this.itemWidth_ / 2, item.y_ + this.itemHeight_ / 2));
				}
				if (render != null)
				{
					render(g, item.x_, item.y_, this.itemWidth_, this.itemHeight_, item);
				}
				if (focus && this.focusLight_)
				{
					if (this.lightRender_ != null)
					{
						this.lightRender_(g, item.x_, item.y_, this.itemWidth_, this.itemHeight_, item);
					}
					else
					{
						g.PushRenderMode(1, 64, 255);
						g.SetColor(255, 255, 255);
						g.FillRect(item.x_, item.y_, this.itemWidth_, this.itemHeight_);
						g.PopRenderMode();
					}
				}
				if (scaled)
				{
					g.PopMatrix();
				}
				if (this.markerEnable_ && i == this.marker_)
				{
					g.SetColor(255, 200, 0);
					g.DrawRect2(item.x_, item.y_, this.itemWidth_ - 1, this.itemHeight_ - 1);
					g.DrawRect2(item.x_ + 1, item.y_ + 1, this.itemWidth_ - 3, this.itemHeight_ - 3);
				}
				int tx = AppData.ClampMin(item.x_, left);
				int ty = AppData.ClampMin(item.y_, top);
				int tw = AppData.ClampMax(item.x_ + this.itemWidth_, left + viewW) - tx;
				int th = AppData.ClampMax(item.y_ + this.itemHeight_, top + viewH) - ty;
				this.touchRects_.Add(new int[] { tx + g.GetOriginX(), ty + g.GetOriginY(), tw, th, i });
				surface.GameView.AddTouch(g, this.touchId_, tx, ty, tw, th, i, TouchOption.Create(TouchOption.FLAG_VALUE_ONLY));
			}
			g.PopClip();
		}

		/// <summary>
		/// Takes the touches on this box's items (its areas, or any touch within an item): a click selects (and scrolls the item into the
		/// middle), a click on the selected item or with singleTouch_ decides it. Returns false when
		/// the touch was the box's own.
		/// </summary>
		public bool OnTouchEvent(TouchEvent e)
		{
			if (e == null)
			{
				return true;
			}
			int index = -1;
			if (e.component != null && e.component.id == this.touchId_)
			{
				index = e.component.value;
			}
			else
			{
				// another area laid over the box: the place decides
				foreach (int[] r in this.touchRects_)
				{
					if (r[0] <= e.x && e.x < r[0] + r[2] && r[1] <= e.y && e.y < r[1] + r[3])
					{
						index = r[4];
					}
				}
				if (index == -1)
				{
					return true;
				}
			}
			if (e.type != TouchEvent.TYPE_CLICK || index < 0 || index >= this.items_.Length)
			{
				return false;
			}
			if (this.scrollEnable_)
			{
				ScrollTo(index);
			}
			if (!this.selectEnable_ || !this.items_[index].Enable)
			{
				return false;
			}
			if (this.singleTouch_ || this.select_ == index)
			{
				this.select_ = index;
				this.decide_ = index;
				this.decideWait_ = this.decideDelayFrame_;
			}
			else
			{
				this.select_ = index;
			}
			return false;
		}

		private int GetItemPosition(int index)
		{
			int size = this.horizontal_ ? this.itemWidth_ : this.itemHeight_;
			int before = this.horizontal_ ? this.itemPadding_[0] : this.itemPadding_[2];
			return before + index * (size + this.itemSpace_);
		}

		private int GetContentLength()
		{
			if (this.items_.Length == 0)
			{
				return 0;
			}
			int after = this.horizontal_ ? this.itemPadding_[1] : this.itemPadding_[3];
			int size = this.horizontal_ ? this.itemWidth_ : this.itemHeight_;
			return GetItemPosition(this.items_.Length - 1) + size + after;
		}

		// puts the item in the middle of the view, as far as the scroll goes.
		private void ScrollTo(int index)
		{
			if (!this.scrollEnable_ || index < 0 || index >= this.items_.Length)
			{
				return;
			}
			int size = this.horizontal_ ? this.itemWidth_ : this.itemHeight_;
			this.scroll_ = GetItemPosition(index) + size / 2 - this.viewLength_ / 2;
			ClampScroll();
		}

		private void ClampScroll()
		{
			if (!this.scrollEnable_)
			{
				this.scroll_ = 0;
				return;
			}
			this.scroll_ = AppData.Clamp(this.scroll_, 0, AppData.ClampMin(GetContentLength() - this.viewLength_, 0));
		}
	}
}
