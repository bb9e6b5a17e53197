/*
 * Draws the shared screen pieces for AppData: windows, boxes, gradients, rounded rectangles,
 * scroll bars, selectable menu items, number, money and time text, icons picked by the runtime
 * type of a data object, gauges, and speech bubbles. Each method draws straight into the Graphics
 * it is given, mostly through the class's resource managers (resCom_, resGame_, resRace_,
 * resChip_, resDevCar_) and its colour constants. Sprites drawn at a scale sit between a
 * PushMatrix and a PopMatrix, and dimmed or highlighted sprites sit between a PushBlendMode and a
 * PopBlendMode. Every push is popped in the same method, so the Graphics state is as it was once
 * each call returns. Several helpers draw with whatever colour is already set on the Graphics, so
 * callers must set it first.
 */
namespace main
{
	using System;
	using System.Collections.Generic;
	using data;
	using form;
	using game;
	using kairo.unity.form;
	using kairo.unity.ui;

	/// <summary>
	/// AppData: 共通の描画 (アイコン、数字、ゲージ、吹き出し、窓)
	/// </summary>
	public partial class AppData : kairo.unity.ui.SaveRecorder
	{
		#region 枠・窓

		public float[] DrawSeb(Graphics g, float x, float y, Seb seb, Image[] imgs, int frame, int w1000, int h1000)
		{
			// Forwards to the longer overload, filling its two extra trailing parameters with -1.
			return DrawSeb(g, x, y, seb, imgs, frame, w1000, h1000, -1, -1);
		}

		/// <summary>
		/// 画面中央の窓 (幅, 高さ, 形, 題)
		/// </summary>
		public void DrawWindow(Graphics g, int width, int height, int style, string title, int page = 0, int pageMax = 0)
		{
			// Centres the window in a 240×240 area; width 200 gives x = 20, and an odd width such
			// as 201 rounds down to 19.
			int x = (240 - width) / 2;
			int y = (240 - height) / 2;
			DrawWindow(g, x, y, width, height, style);
			// The title is drawn only when it is non-empty, at x 120 (the centre) and 6 px below
			// the window top, with anchor 2, which this class uses for horizontal centring.
			if (title != null && title.Length > 0)
			{
				g.SetColor(COLOR_FONT_BLACK);
				g.DrawString(LT(title), 120, y + 6, 2);
			}
		}

		/// <summary>
		/// 窓の枠と地
		/// </summary>
		public void DrawWindow(Graphics g, int x, int y, int width, int height, int style)
		{
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.FillRect(x, y, width, height);
			// Style 0 outlines with COLOR_LINE and any other style with COLOR_RULED_LINE; the
			// outline is one pixel smaller than the fill, as in DrawBox.
			g.SetColor(style == 0 ? COLOR_LINE : COLOR_RULED_LINE);
			g.DrawRect(x, y, width - 1, height - 1);
		}

		/// <summary>
		/// 内側の囲み (左上と右下の座標)
		/// </summary>
		public void DrawBox(Graphics g, int left, int top, int right, int bottom)
		{
			g.SetColor(Graphics.GetColorOfRGB(245, 245, 235));
			// The corners are inclusive, so the fill adds 1: left 10 and right 19 give a width of
			// 10.
			g.FillRect(left, top, right - left + 1, bottom - top + 1);
			g.SetColor(COLOR_LINE2);
			g.DrawRect(left, top, right - left, bottom - top);
		}

		public void DrawRirekiBox(Graphics g, int x, int y, int w)
		{
			// The box spans y to y + 14 inclusive, so the row is 15 px tall.
			DrawBox(g, x, y, x + w - 1, y + 14);
		}

		/// <summary>
		/// グラデーション (type 0: 縦 それ以外: 横)
		/// </summary>
		public static void FillGradientRect(Graphics g, int x, int y, int w, int h, int color1, int color2, int type)
		{
			// Type 0 hands off to Util.FillVerticalRect. Any other type paints one-pixel columns
			// whose colour Util.MixColor blends by i out of w. A width of 0 or less draws nothing.
			if (type == 0)
			{
				Util.FillVerticalRect(g, x, y, w, h, color1, color2);
				return;
			}
			for (int i = 0; i < w; i++)
			{
				g.SetColor(Util.MixColor(color1, color2, i, w));
				g.FillRect(x + i, y, 1, h);
			}
		}

		public static void FillRect(Graphics g, int x, int y, int w, int h, int[] rgb1, int[] rgb2, int type)
		{
			// Each array must hold at least three entries, read as red, green and blue.
			FillGradientRect(g, x, y, w, h, Graphics.GetColorOfRGB(rgb1[0], rgb1[1], rgb1[2]), Graphics.GetColorOfRGB(rgb2[0], rgb2[1], rgb2[2]), type);
		}

		public static void FillGradientRect(Graphics g, int x, int y, int w, int h, int r1, int g1, int b1, int r2, int g2, int b2, int type)
		{
			FillGradientRect(g, x, y, w, h, Graphics.GetColorOfRGB(r1, g1, b1), Graphics.GetColorOfRGB(r2, g2, b2), type);
		}

		/// <summary>
		/// 角の丸い四角 (r: 角の大きさ)
		/// </summary>
		public void FillArcRect(Graphics g, float x, float y, float w, float h, int r)
		{
			// Uses the colour already set on g. These two overlapping rectangles form a cross, and
			// the loop below rounds off the four corner squares row by row.
			g.FillRect(x + r, y, w - r * 2, h);
			g.FillRect(x, y + r, w, h - r * 2);
			for (int i = 0; i < r; i++)
			{
				// d is how far row i is inset from the circle's edge. For r = 4: at i = 0, d = 4 -
				// √0 = 4; at i = 2, d = 4 - √12 ≈ 0.54. Each row is mirrored to the bottom at y +
				// h - 1 - i. With r = 0 only the cross is drawn.
				float d = r - (float)System.Math.Sqrt(r * r - (r - i) * (r - i));
				g.FillRect(x + d, y + i, w - d * 2, 1);
				g.FillRect(x + d, y + h - 1 - i, w - d * 2, 1);
			}
		}

		public void DrawHorizontallScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			g.SetColor(Graphics.GetColorOfRGB(196, 27, 123));
			g.FillRect(x, y + h / 2, w, 1);
			// With a negative maximum only the track line is drawn.
			if (maximum < 0)
			{
				return;
			}
			// The bar's length is largeChange's share of maximum + 1 steps, at least 2 px. For w
			// 100, maximum 9, largeChange 3 and value 5, barW is 30 and barX is x + 50.
			int barW = ClampMin(largeChange * w / (maximum + 1), 2);
			int barX = x + value * w / (maximum + 1);
			g.SetColor(Graphics.GetColorOfRGB(242, 30, 129));
			// The width is capped at the distance to the track's right end, so the bar never runs
			// past x + w.
			g.FillRect(barX, y, ClampMax(barW, x + w - barX), h);
		}

		/// <summary>
		/// 区間 left～right を max 等分した index 番目 {左, 右, 中央}
		/// </summary>
		public int[] GetEvenlyDivisionArea(int left, int right, int space, int index, int max, bool center = false)
		{
			// Spans are inclusive. max is raised to at least 1 so the divide cannot be by zero.
			// For left 0, right 99, space 4 and max 3: width 100, cell (100 - 8) / 3 = 30; index 1
			// gives l 34, r 63, centre 49. A fourth element, the cell width, is also returned.
			int width = right - left + 1;
			int cell = (width - space * (max - 1)) / ClampMin(max, 1);
			int l = left + index * (cell + space);
			int r = l + cell - 1;
			return new int[] { l, r, l + cell / 2, cell };
		}

		/// <summary>
		/// 通信中の表示
		/// </summary>
		public void DrawConnecting(Graphics g, int x, int y)
		{
			// Cycles 0 to 3 trailing dots, moving on one step every 10 loop counts.
			int n = (kairo.unity.form.FormManager.GetInstance().loopCounter_ / 10) % 4;
			g.SetColor(COLOR_FONT_BLACK);
			g.DrawString(LT("通信中") + new string('.', n), x, y, 2);
		}

		public void DrawTopBar(Graphics g, bool active, int left, int right)
		{
			g.SetColor(Graphics.GetColorOfRGB(40, 40, 40));
			g.FillRect(0, 0, 240, 16);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			// Money and points are drawn only once a save is loaded. The money comes from lngs[0]
			// and is drawn at the left; the points are drawn at x 236 with anchor 4, which is
			// right-aligned.
			if (save_ != null)
			{
				g.DrawString(MyFormBase.YEN(save_.lngs[0]), 4, 2, 0);
				g.DrawString("pt " + GetPoint(), 236, 2, 4);
			}
		}

		public void DrawChatButton(Graphics g, int x, int y)
		{
			resCom_.DrawSeb(g, x, y, 20, 0);
			// Registers a 28×28 touch area at the same position as the chat sprite.
			surface.GameView.AddTouch(g, 2, x, y, 28, 28, 0, kairo.unity.surface.TouchOption.Create(1024));
		}

		/// <summary>
		/// 選べる項目。返り値は x, y, 幅, 高さ
		/// </summary>
		public int[] DrawSelect(Graphics g, string text, int x, int y, int width, int anchor, bool active, bool cursor, FormBase form, int counter)
		{
			// The item is 16 px tall, and the anchor is resolved against the given width.
			int[] pos = Graphics.GetAnchorPosition(x, y, width, 16, anchor);
			if (cursor)
			{
				g.SetColor(COLOR_SELECT_BG);
				// The highlight starts 2 px above the text line so the text sits inside it.
				g.FillRect(pos[0], pos[1] - 2, width, 16);
				g.SetColor(COLOR_SELECT_TEXT);
				// The cursor wobbles 1 px, toggling every 5 counts.
				g.DrawString(">", pos[0] - 6 + (counter / 5) % 2, pos[1], 0);
			}
			// Inactive items use the ruled-line colour. Active items use the select colour under
			// the cursor and black elsewhere.
			g.SetColor(active ? (cursor ? COLOR_SELECT_TEXT : COLOR_FONT_BLACK) : COLOR_RULED_LINE);
			g.DrawString(LT(text), pos[0] + width / 2, pos[1], 2);
			// The returned rectangle matches the highlight, not the text position.
			return new int[] { pos[0], pos[1] - 2, width, 16 };
		}

		public int[] DrawSelect(Graphics g, string text, int x, int y, int anchor, bool active, int margin, bool cursor, FormBase form, int counter, int color = -1)
		{
			// The width is the measured text plus margin on each side.
			int width = g.StringWidth(LT(text)) + margin * 2;
			int[] rect = DrawSelect(g, text, x, y, width, anchor, active, cursor, form, counter);
			// A colour of -1 keeps the default colours. Any other colour redraws the text over
			// itself, but only for active items; the + 2 undoes the rectangle's -2 offset to reach
			// the text line.
			if (color != -1 && active)
			{
				g.SetColor(color);
				g.DrawString(LT(text), rect[0] + width / 2, rect[1] + 2, 2);
			}
			return rect;
		}

		#endregion

		#region 数字・文字

		/// <summary>
		/// 数字の絵で数を描きます。返り値は右端
		/// </summary>
		public float DrawNumImage(Graphics g, int seb, long value, float x, float y)
		{
			return DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, 0, 0);
		}

		public float DrawNumImage(Graphics g, int seb, long value, float x, float y, float space, int anchor)
		{
			return DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, space, anchor);
		}

		public float DrawNumImage(Graphics g, int seb, string prefix, long value, string suffix, float x, float y, float space, int anchor)
		{
			// Builds one string, so prefix "x", value 12 and an empty suffix give "x12".
			return DrawNumImage(g, seb, prefix + value + suffix, x, y, space, anchor);
		}

		/// <summary>
		/// 数字と記号の文字列を数字の絵で描きます
		/// </summary>
		public float DrawNumImage(Graphics g, int seb, string text, float x, float y, float space, int anchor)
		{
			// The width includes one extra space per character. "123" with a text width of 18 and
			// a space of 1 gives 21. Anchor bit 2 centres and bit 4 right-aligns; the right edge
			// is returned.
			float w = g.StringWidth(text) + space * text.Length;
			if ((anchor & 2) != 0)
			{
				x -= w / 2;
			}
			else if ((anchor & 4) != 0)
			{
				x -= w;
			}
			g.DrawString(text, x, y, 0);
			return x + w;
		}

		/// <summary>
		/// お金を描き、左端を返します
		/// </summary>
		public int DrawMoney(Graphics g, int x, int y, long money, int anchor, int seb, bool sign)
		{
			// "+" is added only when sign is set and money is above zero; zero gets no sign.
			string text = (sign && money > 0 ? "+" : string.Empty) + MyFormBase.YEN(money);
			int w = g.StringWidth(text);
			// Anchoring assumes 12 px text height. The left edge after anchoring is returned.
			int[] pos = Graphics.GetAnchorPosition(x, y, w, 12, anchor);
			g.DrawString(text, pos[0], pos[1], 0);
			return pos[0];
		}

		public void DrawPointNum(Graphics g, int x, int y, int point, int anchor, bool shortage)
		{
			g.SetColor(shortage ? Graphics.GetColorOfRGB(255, 0, 0) : COLOR_FONT_BLACK);
			g.DrawString(point + "pt", x, y, anchor);
		}

		public void DrawNumFuel(Graphics g, int fuel, int x, int y, int anchor)
		{
			g.DrawString(GetFuelText(fuel), x, y, anchor);
		}

		public void DrawNumFuelMax(Graphics g, int value, int max, float x, float y, int anchor)
		{
			// Over-limit values show in red but are capped in the text, so 120 of 100 reads
			// "100/100".
			g.SetColor(value > max ? Graphics.GetColorOfRGB(255, 0, 0) : COLOR_FONT_BLACK);
			g.DrawString(ClampMax(value, max) + "/" + max, x, y, anchor);
		}

		public int DrawItemNum(Graphics g, int x, int y, ItemData item, int num, int anchor)
		{
			string text = item.GetNumText(num);
			int w = g.StringWidth(text);
			int[] pos = Graphics.GetAnchorPosition(x, y, w, 12, anchor);
			g.DrawString(text, pos[0], pos[1], 0);
			return pos[0];
		}

		/// <summary>
		/// 残り時間 (ミリ秒) を 時:分:秒 で
		/// </summary>
		public void DrawTimeDigital(Graphics g, float x, float y, long time, int anchor)
		{
			// Negative times clamp to 0 and milliseconds drop to whole seconds. 3,723,000 ms gives
			// 3723 s, shown as "01:02:03". Hours do not wrap at 24.
			long s = ClampMin(time, 0) / 1000;
			g.DrawString(MyFormBase.Format(s / 3600, 2, '0') + ":" + MyFormBase.Format(s / 60 % 60, 2, '0') + ":" + MyFormBase.Format(s % 60, 2, '0'), x, y, anchor);
		}

		public string GetWeight(int weight, int decimals)
		{
			return Util.GetDecimalInt(weight, 1, decimals) + "kg";
		}

		public void DrawSideFukidashi(Graphics g, int x, int y, int width, Character chara, string text)
		{
			// The box is 21 px tall, and the text starts 24 px in from its left edge.
			DrawBox(g, x, y, x + width - 1, y + 20);
			g.SetColor(COLOR_FONT_BLACK);
			g.DrawString(LT(text), x + 24, y + 4, 0);
		}

		#endregion

		#region アイコン

		/// <summary>
		/// 物のアイコン (DataPack, ItemData, PartsData, Parts, SkillData …)
		/// </summary>
		public void DrawIcon(Graphics g, float x, float y, object data, bool shadow = false, bool grade = false, int scale = 100)
		{
			// A DataPack is unwrapped first, so the type checks below see the object it carries.
			DataPack pack = data as DataPack;
			if (pack != null)
			{
				data = pack.data_;
			}
			if (data == null)
			{
				return;
			}
			int seb = 0;
			int frame = 0;
			// The type picks the sprite and frame: items by id_, skills and sponsors by icon_,
			// parts on sprite 33 frame 0. Any other type keeps sprite 0, frame 0.
			if (data is ItemData)
			{
				seb = 30;
				frame = ((ItemData)data).id_;
			}
			else if (data is SkillData)
			{
				seb = 31;
				frame = ((SkillData)data).icon_;
			}
			else if (data is SponsorData)
			{
				seb = 32;
				frame = ((SponsorData)data).icon_;
			}
			else if (data is Parts || data is PartsData)
			{
				seb = 33;
			}
			// scale is a percentage (100 = 1.0), applied around (x, y).
			g.PushMatrix(Matrix.ScaleTemporary(scale / 100f, scale / 100f, x, y));
			resCom_.DrawSeb(g, x, y, seb, frame);
			g.PopMatrix();
		}

		public void DrawIcon(Graphics g, float x, float y, object data, int anchor)
		{
			// The offsets assume a 16×16 icon: bit 2 centres (x - 8), bit 4 right-aligns (x - 16),
			// and bit 32 bottom-aligns (y - 16).
			if ((anchor & 2) != 0)
			{
				x -= 8;
			}
			else if ((anchor & 4) != 0)
			{
				x -= 16;
			}
			if ((anchor & 32) != 0)
			{
				y -= 16;
			}
			DrawIcon(g, x, y, data, false);
		}

		public void DrawMedal(Graphics g, float x, float y, float scale)
		{
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x, y));
			resCom_.DrawSeb(g, x, y, 40, 0);
			g.PopMatrix();
		}

		public void DrawNew(Graphics g, float x, float y, int frame, float scale)
		{
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x, y));
			resCom_.DrawSeb(g, x, y, 41, frame);
			g.PopMatrix();
			// The label is drawn after PopMatrix, so it is red and unscaled.
			g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
			g.DrawString("NEW", x, y, 0);
		}

		public void DrawLock(Graphics g, int x, int y, int anchor)
		{
			resCom_.DrawSebAnchor(g, x, y, 42, 0, anchor);
		}

		/// <summary>
		/// 珍しさ (星の数)
		/// </summary>
		public void DrawSebLevel(Graphics g, int x, int y, int rare, int anchor)
		{
			g.SetColor(Graphics.GetColorOfRGB(230, 160, 0));
			// Draws rare + 1 stars, never fewer than one: rare 2 gives "***" and rare -5 gives
			// "*".
			g.DrawString(new string('*', ClampMin(rare + 1, 1)), x, y, anchor);
		}

		public void DrawSebIconLevel(Graphics g, float x, float y, int rare, int anchor)
		{
			DrawSebLevel(g, (int)x, (int)y, rare, anchor);
		}

		public void DrawGrade(Graphics g, float x, float y, object data, int grade, int anchor)
		{
			// Out-of-range grades draw nothing. Grade 0 is shown as "G1" followed by
			// CAR_GRADE_FOOTER[0].
			if (grade < 0 || grade >= CAR_GRADE_FOOTER.Length)
			{
				return;
			}
			g.DrawString("G" + (grade + 1) + CAR_GRADE_FOOTER[grade], x, y, anchor);
		}

		public void DrawLevel(Graphics g, int x, int y, object data, int level, int anchor)
		{
			// A negative level falls back to the car's level_ when data is a Car, and to 0
			// otherwise. Levels are shown 1-based, so 0 reads "Lv1".
			if (level < 0)
			{
				Car car = data as Car;
				level = car != null ? car.level_ : 0;
			}
			g.DrawString("Lv" + (level + 1), x, y, anchor);
		}

		public void DrawLevel(Graphics g, int x, int y, Car car, CarKit kit, Parts parts, int level, bool up, int anchor)
		{
			// Without up, the text keeps whatever colour is already set on g.
			if (up)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 80, 0));
			}
			g.DrawString("Lv" + (level + 1), x, y, anchor);
		}

		public void DrawAubPoint(Graphics g, float x, float y, int kind, int value, int anchor)
		{
			resCom_.DrawSebAnchor(g, x, y, 43, kind, anchor);
			// The value always starts 12 px right of x with anchor 0, whatever anchor the sprite
			// used.
			g.DrawString(string.Empty + value, x + 12, y, 0);
		}

		public void DrawWorkEvolutionMark(Graphics g, int x, int y, object data, int anchor = 0)
		{
			if (CheckWorkEvolution(data))
			{
				resCom_.DrawSebAnchor(g, x, y, 44, 0, anchor);
			}
		}

		public void DrawTouchGuide(Graphics g, float x, float y, int dir)
		{
			// Two frames alternate every 4 loop counts, and each direction owns the pair dir * 2
			// and dir * 2 + 1.
			int frame = (kairo.unity.form.FormManager.GetInstance().loopCounter_ / 4) % 2;
			resCom_.DrawSeb(g, x, y, 46, dir * 2 + frame);
		}

		public void DrawCircuitIcon(Graphics g, int x, int y, EntryData entry, CircuitData circuit, bool large)
		{
			// The frame comes from entry.GetRoad(-1), or 0 when entry is null.
			resCom_.DrawSeb(g, x, y, 47, entry != null ? entry.GetRoad(-1) : 0);
		}

		public float GetCircuitIconWidth(Graphics g, EntryData entry, CircuitData circuit, bool large)
		{
			return 30;
		}

		public void DrawChipModel(Graphics g, object model, int x, int y, bool shadow, int frame, bool large)
		{
			ChipModel chip = model as ChipModel;
			// A map Building is unwrapped to its model_; anything that is neither draws nothing.
			if (chip == null && model is game.map.Building)
			{
				chip = ((game.map.Building)model).model_;
			}
			if (chip == null)
			{
				return;
			}
			// Only the last three digits of the id pick the sprite, so id 2015 draws sprite 15
			// from the first chip resource set.
			resChip_[0][0].DrawSebAnchor(g, x, y, chip.id_ % 1000, frame, 34);
		}

		public void DrawChipModel(Graphics g, object model, int x, int y, bool shadow, bool large = false)
		{
			DrawChipModel(g, model, x, y, shadow, 0, large);
		}

		/// <summary>
		/// true を立てた種類の部品を描く {影, 本体, 色, 模様, 印}
		/// </summary>
		public bool[] GetDrawParts(bool shadow, bool body, bool color, bool pattern, bool mark)
		{
			// The order matters: DrawParts reads index 1 as the body flag.
			return new bool[] { shadow, body, color, pattern, mark };
		}

		public void DrawParts(Graphics g, float x, float y, object parts, int layer, int scale, bool[] draw, bool active, bool selected = false)
		{
			// Skips drawing only when a body flag exists and is false; a null or one-element array
			// still draws.
			if (draw != null && draw.Length > 1 && !draw[1])
			{
				return;
			}
			g.PushMatrix(Matrix.ScaleTemporary(scale / 100f, scale / 100f, x, y));
			if (!active)
			{
				// Inactive parts are drawn under a grey blend, popped straight after so later
				// drawing is unaffected.
				g.PushBlendMode(1, 128, 128, 128, 255);
			}
			resCom_.DrawSebAnchor(g, x, y, 33, 0, 34);
			if (!active)
			{
				g.PopBlendMode();
			}
			g.PopMatrix();
		}

		public void DrawParts(Graphics g, float x, float y, object parts, int scale, bool[] draw, bool active, bool selected)
		{
			DrawParts(g, x, y, parts, 0, scale, draw, active, selected);
		}

		public void DrawPartsShadow(Graphics g, int x, int y, Parts parts, int scale, bool active, int layer)
		{
			DrawParts(g, x, y, parts, 0, scale, GetDrawParts(true, false, false, false, false), active, false);
		}

		public void DrawKit(Graphics g, float x, float y, object kit, float scale, bool shadow, bool active = true)
		{
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x, y));
			resDevCar_.DrawSebAnchor(g, x, y, 0, 0, 34);
			g.PopMatrix();
		}

		public void DrawSebShine(Graphics g, int x, int y, Seb seb, int frame, int counter)
		{
			seb.DrawFrame(g, x, y, seb.GetManager().img, frame, -1);
			// The white overlay shows for 20 counts out of every 60 (counter 0–19, 60–79, …),
			// giving a periodic flash.
			if ((counter / 20) % 3 == 0)
			{
				g.PushBlendMode(1, 255, 255, 255, 128);
				seb.DrawFrame(g, x, y, seb.GetManager().img, frame, -1);
				g.PopBlendMode();
			}
		}

		public void DrawSebScale(Graphics g, float x, float y, Seb seb, int frame, float width, float height)
		{
			int[] rect = seb.GetBoundingRect();
			// Stretches the sprite's bounding box to width × height; a zero-sized box keeps scale
			// 1. A box width of 32 with width 64 gives sx = 2.
			float sx = rect[2] > 0 ? width / rect[2] : 1f;
			float sy = rect[3] > 0 ? height / rect[3] : 1f;
			g.PushMatrix(Matrix.ScaleTemporary(sx, sy, x, y));
			seb.DrawFrame(g, x, y, seb.GetManager().img, frame, -1);
			g.PopMatrix();
		}

		/// <summary>
		/// 絵を横に繰り返して幅 width を埋めます
		/// </summary>
		public void DrawSebRepeat(Graphics g, ResourceManager res, float x, float y, int seb, int frame, float width)
		{
			// The tile width is at least 1 so the loop always advances. The last tile may
			// overhang: w 16 and width 40 draw at 0, 16 and 32.
			int w = ClampMin(res.seb[seb].GetBoundingRect()[2], 1);
			for (float i = 0; i < width; i += w)
			{
				res.DrawSeb(g, x + i, y, seb, frame);
			}
		}

		/// <summary>
		/// 左端・中・右端の3枚で幅 width を描きます
		/// </summary>
		public void DrawSeb3Piece(Graphics g, ResourceManager res, int x, int y, int seb, int frame, int width, int anchor)
		{
			// Uses frame for the left end, frame + 1 for the middle and frame + 2 for the right
			// end. With w 8 and width 40, the middles fall at 8, 16 and 24 and the right end at
			// 32; narrow widths can overlap the ends.
			int w = ClampMin(res.seb[seb].GetBoundingRect()[2], 1);
			res.DrawSeb(g, x, y, seb, frame);
			for (int i = w; i < width - w; i += w)
			{
				res.DrawSeb(g, x + i, y, seb, frame + 1);
			}
			res.DrawSeb(g, x + width - w, y, seb, frame + 2);
		}

		#endregion

		#region ゲージ

		public void DrawGauge(Graphics g, int x, int y, int w, long value, long max, int type)
		{
			g.SetColor(COLOR_LINE2);
			g.FillRect(x, y, w, 4);
			if (max > 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(60, 200, 60));
				// The value is clamped to [0, max] and the product is computed in long. w 40,
				// value 25 and max 100 fill 10 px. A max of 0 or less shows only the background.
				g.FillRect(x, y, (int)(w * Clamp(value, 0, max) / max), 4);
			}
		}

		public void DrawSebGauge(Graphics g, int x, int y, int w, int seb, long value, long max, int type, int h)
		{
			g.SetColor(COLOR_LINE2);
			g.FillRect(x, y, w, h);
			if (max > 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(60, 160, 240));
				// Same proportion as DrawGauge, but h px tall and in blue.
				g.FillRect(x, y, (int)(w * Clamp(value, 0, max) / max), h);
			}
		}

		public void DrawRankGauge(Graphics g, int x, int y, int w, int point, int next, int add)
		{
			DrawGauge(g, x, y, w, point, next, 0);
			if (add > 0 && next > 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 200, 0));
				// The long cast keeps w × point from overflowing int. For w 100, point 30, add 20
				// and next 100, the gain is painted from 30 to 50 px, capped at next.
				int from = (int)((long)w * Clamp(point, 0, next) / next);
				int to = (int)((long)w * Clamp(point + add, 0, next) / next);
				g.FillRect(x + from, y, to - from, 4);
			}
		}

		public void DrawCarGauge(Graphics g, int x, int y, int w, int speck, int value, int type)
		{
			// The value is measured against a fixed scale of 1000.
			DrawGauge(g, x, y, w, value, 1000, type);
		}

		public void DrawEnergyGauge(Graphics g, int x, int y, int energy, int max, float scale)
		{
			// The gauge is 40 px times scale, centred on x.
			int w = (int)(40 * scale);
			DrawGauge(g, x - w / 2, y, w, energy, max, 0);
		}

		public void DrawDuraCircle(Graphics g, int x, int y, int value, int max, float scale = 1f)
		{
			int w = (int)(20 * scale);
			DrawGauge(g, x - w / 2, y, w, value, max, 0);
		}

		public void DrawTankGauge(Graphics g, int x, int y, int value, int max, int seb)
		{
			DrawGauge(g, x, y, 40, value, max, 0);
		}

		public void DrawTankGauge(Graphics g, int x, int y, game.map.Building building)
		{
			if (building != null)
			{
				// A null building draws nothing. The capacity is raised to at least 1.
				DrawTankGauge(g, x, y, building.stock_, ClampMin(building.GetValue(true), 1), 207);
			}
		}

		public float DrawNitroTank(Graphics g, float x, float y, Car car, int type, int num, int anchor, float size)
		{
			int max = car.GetNitroMax();
			// A negative num shows the car's current nitro_.
			if (num < 0)
			{
				num = car.nitro_;
			}
			for (int i = 0; i < max; i++)
			{
				g.SetColor(i < num ? Graphics.GetColorOfRGB(0, 160, 255) : COLOR_LINE2);
				// One square per nitro slot with a 1 px gap; filled up to num. The x just past the
				// last square is returned.
				g.FillRect(x + i * (size + 1), y, size, size);
			}
			return x + max * (size + 1);
		}

		public void DrawCarKers(Graphics g, int x, int y, Car car, int kers, float value, int type, float scale, int anchor)
		{
			g.SetColor(kers > 0 ? Graphics.GetColorOfRGB(0, 200, 80) : COLOR_LINE2);
			g.DrawString("KERS", x, y, anchor);
		}

		public void DrawFans(Graphics g, int x, int y, Character chara, int fans, float scale, int anchor)
		{
			g.DrawString(MyFormBase.Comma(fans), x, y, anchor);
		}

		public void DrawBuildTime(Graphics g, int x, int y, long time, long max, int type)
		{
			// The gauge is 30 px centred on x and fills by max - time: time 0 is full and time
			// equal to max is empty.
			DrawGauge(g, x - 15, y, 30, max - time, max, type);
		}

		public void DrawNitroBoost(Graphics g, int x, int y, int frame, int dx, int dy, float power)
		{
			// Four frames cycle via frame % 4, offset by dx and dy.
			resRace_.DrawSeb(g, x + dx, y + dy, 80, frame % 4);
		}

		public void DrawDownForce(Graphics g, float x, float y, int dir, int frame, int power)
		{
			// Each direction owns four consecutive frames, starting at dir * 4.
			resRace_.DrawSeb(g, x, y, 81, dir * 4 + frame % 4);
		}

		public void DrawMapChip(Graphics g, int x, int y, game.map.MapChip chip, Seb seb, Image[] img, int frame, int layer)
		{
			if (seb == null)
			{
				return;
			}
			seb.DrawFrame(g, x, y, img, frame, layer);
		}

		#endregion

		#region 吹き出し

		public int GetFukidashiY(int y, int mode, int counter)
		{
			// Adds the mode's vertical offset from FUKIDASHIPARAM, then bobs 1 px up every other
			// 8-count step.
			return y + FUKIDASHIPARAM[mode][1] - (counter / 8) % 2;
		}

		/// <summary>
		/// 人の上の吹き出し (種類 icon)
		/// </summary>
		public void DrawFukidashi(Graphics g, int x, int y, int icon, int frame, float scale)
		{
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x, y));
			// The bubble base is drawn first, then the icon frame on top, both under the same
			// scale.
			resGame_.DrawSeb(g, x, y, 60, 0);
			resGame_.DrawSeb(g, x, y, 61, icon);
			g.PopMatrix();
		}

		public void DrawFukidashiWindow(Graphics g, int x, int y, int width, bool tap = false)
		{
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			// The bubble is 16 px tall and centred on (x, y).
			g.FillRect(x - width / 2, y - 8, width, 16);
			g.SetColor(COLOR_LINE);
			g.DrawRect(x - width / 2, y - 8, width - 1, 15);
		}

		public void DrawFukidashiWindow2(Graphics g, int x, int y, int width, bool tap, int height, string text, bool active)
		{
			// The box spans the inclusive height, and the text is inset 4 px from the top-left.
			DrawBox(g, x, y, x + width - 1, y + height - 1);
			g.SetColor(COLOR_FONT_BLACK);
			g.DrawString(LT(text), x + 4, y + 4, 0);
		}

		#endregion
	}
}
