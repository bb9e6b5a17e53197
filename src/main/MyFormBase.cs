/*
 * Base for game screens: it holds the shared AppData, dialog state and drawing helpers. The Push
 * overloads open SubForm dialogs, keeping multi-command dialogs in dialog_, and Pop(int) leaves
 * its code in result_. Config touch values map to system save slots, while other touch values go
 * to the base form. LT fills <n> or {n} placeholders, and DrawWindow returns a rect array whose
 * inner edges DrawScroll reads to place its bar.
 */
namespace main
{
	using System;
	using form;
	using kairo.unity.form;
	using kairo.unity.ui;
	using kairo.unity.util;

	/// <summary>
	/// ゲームの画面の基底クラス
	/// </summary>
	public class MyFormBase : FormBase
	{
		/// <summary>
		/// These colour values are read once, when the class is initialized.
		/// </summary>
		public static readonly int COLOR_LINE = AppData.COLOR_LINE;
		public static readonly int COLOR_LINE2 = AppData.COLOR_LINE2;
		public static readonly int COLOR_LINE3 = Graphics.GetColorOfRGB(180, 180, 180);
		public static readonly int COLOR_RULED_LINE = AppData.COLOR_RULED_LINE;
		public static readonly int COLOR_SELECT_BG = AppData.COLOR_SELECT_BG;
		public static readonly int COLOR_SELECT_TEXT = AppData.COLOR_SELECT_TEXT;

		public AppData apdat_;
		public SubForm dialog_;
		/// <summary>
		/// Set by Pop(int) before the form is popped; starts at -1.
		/// </summary>
		public int result_ = -1;
		/// <summary>
		/// Incremented on every DrawWindow call, wrapping back to 0 before reaching int.MaxValue.
		/// </summary>
		public int draw_;

		public MyFormBase(int id) : base(id)
		{
			apdat_ = AppData.GetInstance();
		}

		/// <summary>
		/// 一番上の画面か
		/// </summary>
		public bool Active()
		{
			return apdat_.IsTopForm(this);
		}

		/// <summary>
		/// お知らせ (ボタン一つ): 答えを読むことはないので dialog_ にしない
		/// </summary>
		public bool Push(string text)
		{
			return Push(SubForm.MakeDialog(text));
		}

		public bool Push(string text, string commands)
		{
			// Stored in dialog_, unlike the one-button Push, so the answer can be read later.
			dialog_ = SubForm.MakeDialog(text, commands);
			return Push(dialog_);
		}

		public bool Push(string text, string commands, int defaultSelect)
		{
			dialog_ = SubForm.MakeDialog(text, commands, defaultSelect);
			return Push(dialog_);
		}

		public bool Pop(int result)
		{
			// Stored before popping so result_ is already set when Pop runs.
			result_ = result;
			return Pop();
		}

		public void SetSoftLabel(string left, string right, string soft3, string soft4)
		{
			canvas_.SetSoftLabel(0, left);
			canvas_.SetSoftLabel(1, right);
		}

		/// <summary>
		/// softLabels_ の番号でソフトキーを設定します (-1 は無し)
		/// </summary>
		public void SetSoftLabel(int left, int right, int soft3 = -1, int soft4 = -1)
		{
			// Each id is turned into text first; an invalid id becomes null.
			SetSoftLabel(GetSoftLabelText(left), GetSoftLabelText(right), GetSoftLabelText(soft3), GetSoftLabelText(soft4));
		}

		private static string GetSoftLabelText(int id)
		{
			// Null for negative or out-of-range ids and when no label table is loaded.
			return (id < 0 || AppData.softLabels_ == null || id >= AppData.softLabels_.Length) ? null : AppData.softLabels_[id];
		}

		/// <summary>
		/// 設定画面の値 (SubForm.CONFIG_VALUES) を置く sysSave_.ints の番号: 画面 1, 音效 4, BGM 5, 速度の単位 6 (-1 は設定でない)
		/// </summary>
		private static int GetConfigIndex(int type)
		{
			// Only bits 16 to 30 pick the setting, so low bits and the sign bit are ignored; for
			// example 0x90003 maps to slot 4.
			switch (type & 0x7FFF0000)
			{
				case 0x60000: return 1;
				case 0x90000: return 4;
				case 0x80000: return 5;
				case 0x130000: return 6;
			}
			return -1;
		}

		public override int GetTouchValue(int type, int index)
		{
			int i = GetConfigIndex(type);
			// Config types read straight from the system save; all others fall back to the base
			// form.
			return i < 0 ? base.GetTouchValue(type, index) : apdat_.sysSave_.ints[i];
		}

		public override void SetTouchValue(int type, int value)
		{
			int i = GetConfigIndex(type);
			if (i < 0)
			{
				base.SetTouchValue(type, value);
				return;
			}
			// Written directly into the system save, without calling the base.
			apdat_.sysSave_.ints[i] = value;
		}

		/// <summary>
		/// 高フレームレートで動かすか
		/// </summary>
		public void SetFrameRate(bool high)
		{
		}

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return Graphics.GetColorOfRGB(r, g, b);
		}

		public int GetBoxHeaderY(int boxTop)
		{
			return boxTop - 16;
		}

		public int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 4;
		}

		/// <summary>
		/// 英語か
		/// </summary>
		public static bool En()
		{
			return Language.English();
		}

		/// <summary>
		/// 日本語か
		/// </summary>
		public static bool Jp()
		{
			return Language.Japanese();
		}

		/// <summary>
		/// テキストを変換します。&lt;0&gt;…はタブ区切りの引数で置き換え、引数のないものは消します
		/// </summary>
		public static string LT(string text)
		{
			return LT(text, (string)null);
		}

		public static string LT(string text, long arg)
		{
			return LT(text, arg.ToString());
		}

		public static string LT(string text, string args)
		{
			if (text == null)
			{
				return null;
			}
			// With no args, every placeholder is removed.
			string[] ary = args == null ? new string[0] : args.Split('\t');
			// Both <n> and {n} forms match; for example LT("<0>/{1}", "3\t5") gives "3/5", and a
			// <2> there would become empty.
			return System.Text.RegularExpressions.Regex.Replace(text, @"<(\d+)>|\{(\d+)\}", m =>
			{
				int i = int.Parse(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
				return i < ary.Length ? ary[i] : string.Empty;
			});
		}

		/// <summary>
		/// 文字のレイアウト指定 (大きさ,横のずれ,縦のずれ)。Graphics.DrawString がそのまま読みます
		/// </summary>
		public static string LT(string text, string[] args)
		{
			return LT(text, string.Join("\t", args));
		}

		public static string LF(string layout)
		{
			return layout;
		}

		public static string Comma(long value)
		{
			return AppData.CommaSeparate(value);
		}

		public static string YEN(long value)
		{
			return Comma(value) + "元";
		}

		public static string Format(long value, int figures)
		{
			return Format(value, figures, ' ');
		}

		public static string Format(long value, int figures, char pad)
		{
			// Pads on the left until the string is figures characters long: Format(42, 5) gives "
			// 42"; longer values are kept whole.
			string s = value.ToString();
			while (s.Length < figures)
			{
				s = pad + s;
			}
			return s;
		}

		public static string Format(float value, int decimals)
		{
			return value.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 画面中央にウィンドウを描きます
		/// 返り値 0:上 1:右 2:下 3:左 4:幅 5:高さ (外枠) 6:上 7:右 8:下 9:左 10:幅 11:高さ (内側)
		/// </summary>
		public int[] DrawWindow(Graphics g, int width, int height, string title, int margin, int header, int y, int style)
		{
			return DrawWindow(g, width, height, title, margin, header, y, style, -1, 0, 0, 0);
		}

		public int[] DrawWindow(Graphics g, int width, int height, string title, int margin, int header, int y, int style, int page, int pageMax, int arrow = 0, int offsetY = 0)
		{
			// Centres horizontally on a 240-pixel-wide screen: width 200 gives x 20.
			int x = (240 - width) / 2;
			y += offsetY;
			draw_ = (draw_ + 1) % int.MaxValue;
			int[] rect = new int[12];
			rect[0] = y;
			rect[1] = x + width - 1;
			rect[2] = y + height - 1;
			rect[3] = x;
			rect[4] = width;
			rect[5] = height;
			// The inner area starts below the header and is inset by margin on the other three
			// sides; with y 10, height 100, header 20 and margin 4 it spans y 30 to 105, 76 high.
			rect[6] = y + header;
			rect[7] = x + width - 1 - margin;
			rect[8] = y + height - 1 - margin;
			rect[9] = x + margin;
			rect[10] = rect[7] - rect[9] + 1;
			rect[11] = rect[8] - rect[6] + 1;
			apdat_.DrawWindow(g, x, y, width, height, style);
			if (title != null && title.Length > 0)
			{
				string text = LT(title);
				// Page text and arrows appear only when there is more than one page; page is
				// zero-based but shown one-based.
				if (page >= 0 && pageMax > 1)
				{
					text += " " + (page + 1) + "/" + pageMax;
				}
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(text, x + width / 2, y + 4, 2);
			}
			if (page >= 0 && pageMax > 1)
			{
				// Corner touch areas of 24 by 20 pixels send the left and right keys.
				surface.GameView.AddTouch(g, 2, x, y, 24, 20, 0, kairo.unity.surface.TouchOption.Create().Keys(KEY_LEFT));
				surface.GameView.AddTouch(g, 2, x + width - 24, y, 24, 20, 0, kairo.unity.surface.TouchOption.Create().Keys(KEY_RIGHT));
				g.DrawString("<", x + 6, y + 4, 0);
				g.DrawString(">", x + width - 6, y + 4, 4);
			}
			return rect;
		}

		/// <summary>
		/// コマンドボタンを描きます。返り値は x, y, 幅, 高さ
		/// </summary>
		public int[] DrawCommand(Graphics g, string text, int x, int y, int anchor, bool active, int margin, bool focus = false, int color = -1)
		{
			// Width is the converted text width plus margin on both sides.
			int width = g.StringWidth(LT(text)) + margin * 2;
			return DrawCommand(g, text, x, y, width, anchor, active, focus, color);
		}

		public int[] DrawCommand(Graphics g, string text, int x, int y, int anchor, bool active, bool focus)
		{
			return DrawCommand(g, text, x, y, anchor, active, 10, focus);
		}

		public int[] DrawCommand(Graphics g, string text, int x, int y, int width, int anchor, bool active)
		{
			// Here active also decides focus, and the default colour is used.
			return DrawCommand(g, text, x, y, width, anchor, active, active, -1);
		}

		public int[] DrawCommand(Graphics g, string text, int x, int y, int width, int anchor, bool active, bool focus, int color = -1)
		{
			int height = 16;
			int[] pos = Graphics.GetAnchorPosition(x, y, width, height, anchor);
			// The 16-pixel button is raised 2 pixels above the anchored y.
			int[] rect = new int[] { pos[0], pos[1] - 2, width, height };
			g.SetColor(focus ? AppData.COLOR_SELECT_BG : AppData.COLOR_COMMAND_BG);
			g.FillRect(rect[0], rect[1], rect[2], rect[3]);
			g.SetColor(AppData.COLOR_LINE);
			g.DrawRect(rect[0], rect[1], rect[2] - 1, rect[3] - 1);
			if (text != null && text.Length > 0)
			{
				// An explicit colour wins over the active or inactive colour.
				g.SetColor(color != -1 ? color : (active ? AppData.COLOR_COMMAND_TEXT : AppData.COLOR_RULED_LINE));
				g.DrawString(LT(text), rect[0] + width / 2, rect[1] + 2, 2);
			}
			return rect;
		}

		/// <summary>
		/// ウィンドウ右端のスクロールバーとそのタッチ領域
		/// </summary>
		public void DrawScroll(Graphics g, int[] wnd, int num, int showMax, int expand, int selectValueType)
		{
			// The bar is drawn only when not all items fit, but the touch area is added in every
			// case.
			if (num > showMax)
			{
				int h = wnd[8] - wnd[6] - 2 + expand;
				// Sits just right of the inner area, 3 pixels wide, lengthened by expand.
				apdat_.DrawVerticalScroll(g, wnd[7] + 2, wnd[6] + 1, 3, h, 0, num, showMax);
			}
			// The item count, visible count and selectValueType are passed along with the touch.
			surface.GameView.AddTouch(g, 12, wnd[7] + 2, wnd[6] + 1, 3, wnd[8] - wnd[6] - 2 + expand, 262144, kairo.unity.surface.TouchOption.Create(new int[] { num, showMax, selectValueType }));
		}
	}
}
