/*
 * Slide-up panel listing three shop screens. Open and Close set the target state, and each Draw
 * call moves frame_ one step toward fully raised (5) or hidden (0). While open, Draw registers one
 * touch row per shop, and OnTouchEvent turns a click on a row into pushing the matching SubForm.
 */
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// 工場画面の下から出てくる店のパネル：店を選ぶと、その店の画面を開く。
	/// </summary>
	public class ShopPanel
	{
		public const int TOUCH_ID = 70;
		private const int ROW_H = 20;

		private static readonly int[] SHOPS = { SubForm.TYPE_CAR_SHOP, SubForm.TYPE_ITEM_SHOP, SubForm.TYPE_TREASURE_SHOP };
		private static readonly string[] NAMES = { "汽车商店", "道具商店", "宝物商店" };	// 当铺 opens from a shop (its keeper)

		private bool open_;
		private int frame_;

		public void Open(bool anim)
		{
			open_ = true;
			// Without animation frame_ starts at 5, so the first Draw already shows the panel
			// fully raised.
			frame_ = anim ? 0 : 5;
		}

		public void Close(bool anim)
		{
			open_ = false;
			frame_ = anim ? 5 : 0;
		}

		public void Draw(Graphics g)
		{
			if (!open_ && frame_ <= 0)
				return;
			// frame_ changes here once per Draw call, so a slide lasts five draws.
			if (open_ && frame_ < 5)
				frame_++;
			else if (!open_)
				frame_--;
			int width = 120;
			// Three rows of 20 plus 8 padding give a height of 68; x works out to 240 - 120 - 4 =
			// 116.
			int height = SHOPS.Length * ROW_H + 8;
			int bottom = GameForm.VIEW_Y + GameForm.VIEW_H - AppData.GetInstance().frmGame_.GetFactoryInfoHeight();
			int y = Graph.Easing(bottom, bottom - height, 5, frame_, 0);
			int x = 240 - width - 4;
			g.SetColor(Graphics.GetColorOfRGB(51, 102, 153));
			g.FillRect(x, y, width, height);
			g.SetColor(Graphics.GetColorOfRGB(0, 153, 204));
			g.DrawRect(x, y, width - 1, height - 1);
			// During the closing slide only the empty box is drawn and no rows are registered, so
			// taps cannot reach a shop while it hides.
			if (!open_)
				return;
			for (int i = 0; i < SHOPS.Length; i++)
			{
				int ry = y + 4 + i * ROW_H;
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(MyFormBase.LT(NAMES[i]), x + 8, ry + 4);
				surface.GameView.AddTouch(g, TOUCH_ID, x, ry, width, ROW_H, i);
			}
		}

		/// false：パネルが触れた（店を開いた）
		public bool OnTouchEvent(TouchEvent e)
		{
			// Returns true, leaving the event to other handlers, unless the panel is open and the
			// event is a click on one of its rows.
			if (!open_ || e.component == null || e.component.id != TOUCH_ID || e.type != TouchEvent.TYPE_CLICK)
				return true;
			int index = e.component.value;
			if (index < 0 || index >= SHOPS.Length)
				return true;
			AppData apdat = AppData.GetInstance();
			// Closing without animation hides the panel at once, before the menu forms are cleared
			// and the shop form is pushed.
			Close(false);
			apdat.RemoveAllMenuForms();
			apdat.Push(new SubForm(SHOPS[index]));
			return false;
		}
	}
}
