/*
 * Draws several SubForm screens: the result of a car's development, the coin purchase history and
 * change log, the terms prompt, the delivery report for a purchase, the purchase confirmation, a
 * billing error message, the purchase notes and the box-opening screen. Each routine reads state
 * kept on the form (page_, select_, frame_, scrollValue_, the list and ary1_ fields) and draws it
 * through Graphics. Several routines also register touch areas with GameView.AddTouch. frame_
 * paces the animations, so the report and terms screens assume it counts up from zero while they
 * are shown. The development-result screen also advances the per-row counters in list2_ each time
 * it is drawn.
 */
namespace form
{
	using data;
	using game;
	using game.paint;
	using kairo.unity.form;
	using kairo.unity.graph;
	using kairo.unity.surface;
	using kairo.unity.ui;
	using kairo.unity.util;
	using main;
	using surface;
	using system;
	using system.billing;
	using system.billing.ui;
	using system.coin;
	using system.coin.ui;
	using System;
	using java.lang;
	using java.util;
	public partial class SubForm : MyFormBase, JRunnable
	{
		private void TYPE_DEVELOPED_MACHINE_Draw(Graphics g)
		{
			// When another form is on top, nothing is drawn, and the per-row counters in list2_ do
			// not advance either.
			if (!this.apdat_.IsTopForm(this))
			{
				return;
			}
			Group group = this.apdat_.groups_[this.arg1_];
			Car car = group.car_;
			CarData data = car.GetData();
			string caption = "赛车的开发结果";
			int height = 190;
			// In this file, entries 6 and 9 of the returned array are used as the content's top y
			// and left x, entry 7 as a right-hand x and entry 8 as a lower y.
			int[] rect = this.DrawWindow(g, 203, height, caption, 8, 8, 8, 4);
			int eventIndex = this.eventIds_[this.page_];
			this.resEvents_[eventIndex].seb[0].DrawFrame(g, rect[9] + 4, rect[6] + 4, this.resEvents_[eventIndex].img, 0, -1);
			int baseY = rect[6] + 4 + 79;
			int bodyFrame = 0;
			if (this.select_ >= this.list1_.Length && this.list3_[0] > this.list3_[1])
			{
				bodyFrame = this.frame_;
			}
			this.resEvents_[eventIndex].DrawSeb(g, 120f, baseY - 39, 1);
			this.apdat_.DrawCar(g, 120f, baseY - 39 + 24, new PaintCar(car, 4, 0, 0, 0), 0, -1);
			// With no members, two sprite animations are drawn at x 60 and 180 instead of
			// characters. Sprite 4 is used once every row is revealed and list3_[0] is below
			// list3_[1]; otherwise sprite 2 is used. frame_ wraps modulo the sprite's frame count.
			if (group.GetMemberNum() == 0)
			{
				int seb = 2;
				if (this.select_ >= this.list1_.Length && this.list3_[0] < this.list3_[1])
				{
					seb = 4;
				}
				this.resEvents_[eventIndex].DrawSeb(g, 60f, baseY - 1, seb, this.frame_ % this.resEvents_[eventIndex].seb[seb].GetMaxFrame());
				this.resEvents_[eventIndex].DrawSeb(g, 180f, baseY - 1, seb, this.frame_ % this.resEvents_[eventIndex].seb[seb].GetMaxFrame());
			}
			else
			{
				int memberNum = group.GetMemberNum();
				int offset = 0;
				// Without a driver, offset 1 skips slot 0 (x offset 23), so mechanics start at the
				// -47 slot. With a driver and two mechanics, positions 0, 1 and 2 fall at x 143,
				// 73 and 167. offsetsX has seven slots, so memberNum plus offset must not exceed
				// 7.
				if (group.driver_ == -1)
				{
					offset = 1;
				}
				int[] offsetsX = new int[]
				{
					23,
					-47,
					47,
					-62,
					62,
					-77,
					77
				};
				for (int i = 0; i < memberNum; i++)
				{
					int charaIndex = -1;
					int charaY = baseY - 1;
					if (group.driver_ == -1)
					{
						charaIndex = ((JInteger)group.mechanic_.ElementAt(i)).IntValue();
					}
					else if (i == 0)
					{
						charaIndex = group.driver_;
						// The driver is drawn 5 pixels higher than the mechanics.
						charaY -= 5;
					}
					else
					{
						charaIndex = ((JInteger)group.mechanic_.ElementAt(i - 1)).IntValue();
					}
					int position = offset + i;
					int pose = 3;
					if (this.select_ >= this.list1_.Length && this.list3_[0] < this.list3_[1])
					{
						pose = 4;
					}
					// Each character's animation frame is frame_ shifted by the pose's second
					// BODY_PARAMS entry minus 4, and is then mapped through GetBodyFrame.
					bodyFrame = this.frame_ + AppData.BODY_PARAMS[pose][1] - 4;
					this.apdat_.DrawChara(g, 120 + offsetsX[position], charaY, pose, this.apdat_.GetBodyFrame(pose, bodyFrame), this.apdat_.characters_[charaIndex], 0, -1);
				}
			}
			int rowY = baseY + 6;
			rowY--;
			int[] specs = new int[]
			{
				1,
				2,
				3
			};
			// j starts at -1 so the first pass draws the header row, which has no left cell.
			// Passes 0 to 2 draw the rows for specs 1, 2 and 3. Each pass moves rowY down 3 + 13 =
			// 16 pixels, matching the 16-pixel cells.
			int j = -1;
			while (j < specs.Length)
			{
				g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
				if (j != -1)
				{
					g.DrawRect(32f, rowY, 36f, 16f);
				}
				g.DrawRect(68f, rowY, 37f, 16f);
				g.DrawRect(105f, rowY, 103f, 16f);
				rowY += 3;
				if (j == -1)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.PushFont(10);
					g.DrawString("设计", 88f, rowY, 2);
					g.PopFont();
					g.DrawString("开发结果", 158f, rowY, 2);
				}
				else
				{
					int spec = specs[j];
					g.PushFont(11);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(CarData.SPECKNAMES[spec], 52f, rowY, 2);
					g.PopFont();
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					// list5_ is indexed by the spec number, while list1_, list2_ and highRecord_
					// are indexed by the row j. The design value and the result are therefore
					// looked up differently.
					g.DrawString(this.list5_[spec], 100f, rowY, 4);
					int valueX = 140;
					this.apdat_.DrawNumImage(g, 23, this.list1_[j], valueX, rowY + 1, 0, 4);
					// The record marker appears only when a positive high record exists and this
					// result is above it.
					if (data.highRecord_[j] > 0 && data.highRecord_[j] < this.list1_[j])
					{
						this.apdat_.resCom_.DrawSeb(g, 201f, rowY + 2, 64);
					}
					// Rows are revealed as select_ grows: a row shows its difference once j is
					// below select_. list2_[j] counts the draws since the row was revealed and
					// feeds the easing of the arrow's bob.
					if (j < this.select_)
					{
						int diff = this.list1_[j] - this.list5_[spec];
						if (diff == 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						}
						else if (diff > 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
						}
						if (diff > 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
							g.DrawString("+" + diff, valueX + 5, rowY);
							// A gain draws arrow frame 0 with the easing offset added. A loss
							// draws frame 1 five pixels to the left with the offset subtracted. An
							// unchanged value draws no arrow.
							this.apdat_.resCom_.DrawSeb(g, valueX + 35 + 5, rowY - 1 + Graph.Easing(3, 0, 5, this.list2_[j], 80), 51, 0);
						}
						else if (diff < 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
							g.DrawString(JString.ValueOf(diff), valueX + 5, rowY);
							this.apdat_.resCom_.DrawSeb(g, valueX + 35, rowY - 1 - Graph.Easing(3, 0, 5, this.list2_[j], 80), 51, 1);
						}
						this.list2_[j]++;
					}
				}
				rowY += 13;
				j++;
			}
			// Once select_ reaches list1_.Length, every row is revealed and the prompt sprite is
			// drawn at the window's lower edge.
			if (this.select_ >= this.list1_.Length)
			{
				this.apdat_.resCom_.seb[4].Draw(g, 203f, rect[8] + 3, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(4);
		}
		private void TYPE_MARKET_RIREKI_Draw(Graphics g)
		{
			// Page 0 lists the coin purchase sets in ary1_. Any other page lists the coin log from
			// MyCoin.
			string caption = (this.page_ == 0) ? MyFormBase.LT("徽章的购买记录") : MyFormBase.LT("徽章的增减状况");
			int[] rect = this.DrawWindow(g, 218, 197, KairoText.LT(caption), 9, 24, 21, 4, this.page_, 2, 0, 0);
			int left = rect[9] + 10;
			int y = base.GetBoxHeaderY(rect[6]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			System.Collections.Generic.List<CoinLogRecord> log = MyCoin.GetInstance().GetLog();
			int count = 0;
			if (this.page_ == 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(MyFormBase.LT("合计"), rect[9] + 10, y);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				if (MyFormBase.Jp())
				{
					// The Japanese text joins value1_ and value2_ with a tab as the template's
					// arguments. Other languages draw only value1_.
					g.DrawString(MyFormBase.LT("<0>枚", this.value1_ + "\t" + this.value2_), rect[9] + 40, y);
				}
				else
				{
					g.DrawString(value1_, rect[9] + 40, y);
				}
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(KairoText.LT("购买日"), rect[7] - 10, y, 4);
				count = this.ary1_.Size();
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(MyFormBase.LT("最近的徽章取得・使用记录"), 120f, y, 2);
				count = log.Count;
			}
			// The list shows 7 rows. 131072 is 0x20000, which sets the type in the upper 16 bits
			// with a low value of 0.
			base.DrawScroll(g, rect, count, 7, 0, 131072);
			MyBilling billing = MyBilling.GetInstance();
			MyCoin myCoin = MyCoin.GetInstance();
			y = rect[6] + 9;
			// Rows run from scrollValue_ to scrollValue_ + 6, stop early at count and are spaced
			// 18 pixels apart.
			for (int i = this.scrollValue_; i < this.scrollValue_ + 7; i++)
			{
				if (i >= count)
				{
					break;
				}
				if (this.select_ == i)
				{
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(left - 1, y - 1, rect[7] - 10 - left + 2, 14f);
				}
				// The row index goes into the low 16 bits; for example, row 3 gives 131075.
				GameView.AddTouch(g, 11, left - 1, y - 1, rect[7] - 10 - left + 2, 14, 131072 | i);
				if (this.page_ == 0)
				{
					CoinSet coinSet = (CoinSet)this.ary1_.ElementAt(i);
					BillingItem item = billing.GetItem((int)coinSet.ItemId);
					// A set is greyed out when it has expired or has no coins left. The selected
					// row overrides this with the selection text color.
					int color = (!coinSet.Expiration && (int)coinSet.Num > 0) ? Graphics.GetColorOfRGB(30, 30, 30) : Graphics.GetColorOfRGB(128, 128, 128);
					color = ((this.select_ != i) ? color : AppData.COLOR_SELECT_TEXT);
					g.SetColor(color);
					g.PushMatrix(kairo.unity.ui.Matrix.Scale(0.8f, 0.8f, 0f, 0f));
					this.apdat_.resCom_.DrawSeb(g, rect[3] + 20, y - 1, 91);
					g.PopMatrix();
					// The item name is split on "|" into the text before and after the provision
					// value, so at least two parts are expected.
					string[] nameParts = StringUtil.Split(item.GetName(), "|");
					int nameX = rect[3] + 20 + 16;
					g.DrawString(MyFormBase.LF(",+40,"), nameParts[0] + " " + item.GetProvisionValue() + nameParts[1], nameX, y, 1);
					int[] purchaseDate = this.apdat_.GetCalendar(coinSet.PurchaseTime, false);
					g.DrawString(string.Concat(new object[]
					{
						purchaseDate[0],
						"/",
						MyFormBase.Format(purchaseDate[1], 2, '0'),
						"/",
						MyFormBase.Format(purchaseDate[2], 2, '0')
					}), rect[7] - 10, y, 4);
				}
				else
				{
					// The log is read from its end, so row 0 shows the newest record.
					CoinLogRecord record = log[log.Count - 1 - i];
					int color = Graphics.GetColorOfRGB(30, 30, 30);
					color = ((this.select_ != i) ? color : AppData.COLOR_SELECT_TEXT);
					// A record whose balance fell is shown in red, even on the selected row.
					if ((int)record.Before > (int)record.After)
					{
						color = Graphics.GetColorOfRGB(255, 0, 0);
					}
					g.SetColor(color);
					int[] logDate = this.apdat_.GetCalendar(record.Time, false);
					g.DrawString(MyFormBase.Format(logDate[4], 2) + ":" + MyFormBase.Format(logDate[5], 2, '0'), left, y);
					g.DrawString(MyCoin.LOGTYPENAMES[record.Type], left + 40, y);
					int coinX = rect[7] - 80;
					g.PushMatrix(kairo.unity.ui.Matrix.Scale(0.5f, 0.5f, 0f, 0f));
					this.apdat_.resCom_.DrawSeb(g, coinX - 4, y - 2, 91, 1);
					g.PopMatrix();
					g.DrawString(MyFormBase.LT("<0>⇒<1>", record.Before + "\t" + record.After), coinX + 14, y);
				}
				if (this.select_ == i)
				{
					this.apdat_.resCom_.seb[1].Draw(g, left - 10, y + 6, this.apdat_.resCom_.img, -1);
				}
				y += 18;
			}
			y = base.GetBoxFooterY(rect[8]);
			if (this.page_ == 0)
			{
				if (this.ary1_.Size() == 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(MyFormBase.LT("没有徽章的购买记录"), 120f, y, 2);
				}
				else
				{
					// The footer describes the set at select_, so select_ must index ary1_
					// whenever the list is not empty.
					CoinSet selected = (CoinSet)this.ary1_.ElementAt(this.select_);
					if (selected.Expiration)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(MyFormBase.LT("超过期限"), left, y);
					}
					else if ((int)selected.Num > 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(MyFormBase.LT("剩余 <0>枚", (int)selected.Num), left, y);
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(MyFormBase.LT("已使用"), left, y);
					}
					// The remaining valid days are shown only while days remain and coins are
					// left.
					if ((long)selected.RemainDays > 0L && (int)selected.Num > 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(MyFormBase.LT("有效期间 <0>日", selected.RemainDays.ToString()), rect[7] - 10, y, 4);
					}
				}
			}
			else
			{
				int payCoin = myCoin.GetPayCoin();
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(MyFormBase.LT("收费"), rect[9] + 15, y);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(MyFormBase.LT(string.Empty, payCoin), 105f, y, 4);
				int freeCoin = myCoin.GetFreeCoin();
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(MyFormBase.LT("免费"), 135f, y);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(MyFormBase.LT(string.Empty, freeCoin), rect[7] - 15, y, 4);
			}
		}
		private void TYPE_KIYAKU_Draw(Graphics g)
		{
			// Both the panel's top and its alpha are eased from frame_, so the panel slides and
			// fades in together. The blend set here is reset at the end of the method so later
			// drawing is not faded.
			int top = 33 + Graph.Easing(10, 0, 10, this.frame_, 0);
			int alpha = Graph.Easing(10, 255, 10, this.frame_, 80);
			g.SetRenderMode(1, alpha, 255 - alpha);
			int[] panel = this.FillCaption4(g, 6, top, 228, 144, Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(152, 152, 252), Graphics.GetColorOfRGB(152, 152, 252));
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(MyFormBase.LT("在开始游戏前……"), panel[0] + panel[2] / 2, panel[1] + 15, 2);
			g.DrawString(MyFormBase.LT("请阅读并同意用户守则。"), panel[0] + panel[2] / 2, panel[1] + 35, 2);
			int[] button = this.FillCaption(g, panel[0] + (panel[2] - 146) / 2, panel[1] + 58, 146, 22, Graphics.GetColorOfRGB(54, 54, 212));
			AppData.FillGradientRect(g, button[0] + 1, button[1] + 1, button[2] - 2, button[3] - 2, Graphics.GetColorOfRGB(199, 199, 248), Graphics.GetColorOfRGB(143, 143, 241), 0);
			TextLayout.Draw(g, MyFormBase.LT("确认"), button[0], button[1], button[2], button[3], Graphics.GetColorOfRGB(255, 255, 255), 0, 34);
			// Both buttons use type 0x20000, with low values 100 (131172) and 101 (131173) telling
			// the confirm button from the agree button.
			GameView.AddTouch(g, 52, button[0], button[1], button[2], button[3], 131172, TouchOption.Create(2048).Margin(0, 0, 0, 0), new int[0]);
			button = this.FillCaption(g, panel[0] + panel[2] / 2 - 52, panel[1] + 89, 105, 42, Graphics.GetColorOfRGB(115, 115, 115));
			AppData.FillGradientRect(g, button[0] + 1, button[1] + 1, button[2] - 2, button[3] - 2, Graphics.GetColorOfRGB(178, 206, 255), Graphics.GetColorOfRGB(93, 152, 255), 0);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawStringBold(MyFormBase.LT("同意开始游戏"), button[0] + button[2] / 2, button[1] + button[3] / 2, Graphics.GetColorOfRGB(1, 43, 113), 34);
			GameView.AddTouch(g, 52, button[0], button[1], button[2], button[3], 131173, TouchOption.Create(2048).Margin(0, 0, 0, 0), new int[0]);
			g.SetRenderMode(0, 255, 0);
		}
		private void TYPE_RECEIVED_MARKET_Draw(Graphics g)
		{
			string caption = KairoText.LT("报告");
			int style = 4;
			int[] rect = this.DrawWindow(g, 214, 118, caption, 6, 4, 7, style);
			this.apdat_.resBilling_.DrawSeb(g, rect[9] + 4, rect[6] + 6, 5, 0);
			int delay = 20;
			int x = rect[9] + 46;
			int y = rect[6] + 70;
			int bodyFrame = 0;
			// The owner's body animation holds its first frame until frame_ reaches 20.
			if (this.frame_ >= delay)
			{
				bodyFrame = this.frame_;
			}
			if (this.apdat_.owner_ != null)
			{
				this.apdat_.DrawOwner(g, x, y, 28, this.apdat_.GetBodyFrame(28, bodyFrame), this.apdat_.owner_);
			}
			else
			{
				int maxFrame = this.apdat_.resBilling_.seb[6].GetMaxFrame();
				this.apdat_.resBilling_.seb[6].DrawFrame(g, x, y, this.apdat_.resBilling_.img, bodyFrame % maxFrame, -1);
			}
			x = rect[9] + 14 + 10;
			y = rect[6] + 15;
			this.apdat_.DrawMedal(g, x, y, 0.5f);
			this.apdat_.resBilling_.DrawSeb(g, x + 20, y + 3, 8);
			// During frames 4 to 19, sprite 9 steps through frames 0 to 3, one every 4 frames.
			// Sound 16 plays only on frame 4.
			if (this.frame_ >= 4 && this.frame_ < 20)
			{
				bodyFrame = (this.frame_ - 4) / 4;
				this.apdat_.resBilling_.DrawSeb(g, x + 8, y + 8, 9, bodyFrame);
				if (this.frame_ == 4)
				{
					this.apdat_.PlaySe(16);
				}
			}
			int slide = 0;
			y = rect[6] + 41 - 25;
			g.SetColor(0, 128, 255);
			// During the first 10 frames, the name line slides in from 80 pixels to the left. It
			// is clipped to a 100 by 16 box.
			if (this.frame_ < 10)
			{
				slide = Graph.Easing(-80, 0, 10, this.frame_, -80);
			}
			g.SetClip(117f, y, 100f, 16f);
			// For TYPE_RECEIVED_MARKET, the text comes from applyTask_, with the provision value
			// placed between the two "|" parts when there are two. Otherwise, item 2's name is
			// followed by value1_ and the count word.
			if (this.type_ == TYPE_RECEIVED_MARKET)
			{
				string[] nameParts = StringUtil.Split(kairo.unity.util.SecureString.ToString(this.applyTask_.name_), "|");
				if (nameParts.Length == 1)
				{
					g.DrawString(nameParts[0], 167 + slide, y, 2);
				}
				else
				{
					g.DrawString(KairoText.LT(nameParts[0]) + this.applyTask_.provisionValueI_ + KairoText.LT(nameParts[1]), 167 + slide, y, 2);
				}
			}
			else
			{
				g.DrawString(string.Concat(this.apdat_.itemData_[2].name_, this.value1_, KairoText.LT("枚")), 167 + slide, y, 2);
			}
			g.ClearClip();
			if (this.frame_ >= 25)
			{
				y = rect[6] + 41;
				// From frame 25, the clip grows by one pixel per frame, capped at the bottom of
				// the game area, so the message is revealed from the top down.
				int clipHeight = this.frame_ - 25;
				if (clipHeight > this.view_.GetGameHeight() - y)
				{
					clipHeight = this.view_.GetGameHeight() - y;
				}
				g.SetClip(0f, y, this.view_.GetGameWidth(), clipHeight);
				string text = KairoText.LT("道具已经\n平安送到了");
				TextLayout.Draw(g, text, rect[9] + 102 - 4, y, 100f, 30f, Graphics.GetColorOfRGB(55, 55, 55), 4, 1);
				g.ClearClip();
			}
			// The closing prompt appears from frame 50.
			if (this.frame_ >= 50)
			{
				this.apdat_.resCom_.seb[4].Draw(g, rect[1] - 17, rect[2] - 14, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
		private void TYPE_BUY_BILLING_ITEM_Draw(Graphics g)
		{
			int[] rect = this.DrawWindow(g, 222, 191, KairoText.LT("购买道具"), 9, 21, 25, 4);
			g.SetColor(Graphics.GetColorOfRGB(55, 55, 55));
			int y = rect[0] + 5;
			int[] command = this.DrawCommand(g, KairoText.LT("阅读用户守则(必读)"), 120, y, 2, this.select_ == 0, 10, this.select_ == 0);
			// The two commands carry low values 0 and 1, matching the select_ values that
			// highlight them.
			GameView.AddTouch(g, 3, command[0], command[1], command[2], command[3], 131072, TouchOption.Create(256).Arg(new int[]
			{
				command[0],
				command[1],
				command[2],
				command[3]
			}).Margin(20, 20, 20, 20), new int[0]);
			y = rect[6] + 4 + 8;
			int x = 23;
			int width = 193;
			int height = 54;
			// Outside Japanese, the blue box starts 2 pixels further left and is 4 pixels wider.
			if (!MyFormBase.Jp())
			{
				x = 21;
				width = 197;
				height = 54;
			}
			g.SetColor(Graphics.GetColorOfRGB(19, 73, 130));
			g.DrawRect(x, y, width - 1, height - 1);
			AppData.FillGradientRect(g, x + 1, y + 1, width - 2, height - 2, Graphics.GetColorOfRGB(12, 175, 255), Graphics.GetColorOfRGB(140, 228, 255), 0);
			// The clip ends at the bottom of the gradient box, so the owner and billing sprites
			// cannot spill below it.
			g.SetClip(0f, 0f, this.view_.GetGameWidth(), y + 1 + height - 2);
			if (this.apdat_.owner_ != null)
			{
				this.apdat_.DrawOwner(g, rect[9] + 68, rect[6] + 74, 27, this.apdat_.GetBodyFrame(27, 0), this.apdat_.owner_);
			}
			this.apdat_.resBilling_.DrawSeb(g, rect[9] + 84, rect[6] + 74, 3);
			this.apdat_.resBilling_.DrawSeb(g, rect[3] + 128, rect[6] + 73, 0, 1);
			g.ClearClip();
			x = rect[9] + 35;
			FillRect2(g, x, 87, 132, 21, Graphics.GetColorOfRGB(79, 79, 79), Graphics.GetColorOfRGB(236, 241, 249));
			string provisionType = this.billingItem_.GetProvisionType();
			// For medal items, the third "|" part of the name is placed after the drawn number at
			// 9 pixels per digit; for example, a value of 100 shifts it by 27 pixels plus a 3 or 5
			// pixel gap.
			if (provisionType.Equals("medal"))
			{
				this.apdat_.DrawMedal(g, x + 4, y + 6 + 9, 0.5f);
				string[] nameParts = StringUtil.Split(this.billingItem_.GetName(), "|");
				this.apdat_.DrawNumImage(g, 24, this.billingItem_.GetProvisionValue(), x + 4 + 18 + 3, y + 3 + 6 + 9 + 1, 0, 1);
				g.SetColor(Graphics.GetColorOfRGB(79, 79, 79));
				g.DrawString(MyFormBase.LF("10,,+2"), nameParts[2], x + 4 + 18 + 9 * StringEx.Length(JString.ValueOf(this.billingItem_.GetProvisionValue())) + (MyFormBase.Jp() ? 3 : 5), y + 3 + 6 + 9, 1);
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(79, 79, 79));
				g.DrawString(MyFormBase.LF("10,+70,+3"), this.billingItem_.GetName(), x + 4, y + 3 + 6 + 9, 1);
			}
			g.SetColor(Graphics.GetColorOfRGB(248, 248, 251));
			// The price is drawn only when it is not empty.
			if (StringEx.Length(this.billingItem_.GetPrice()) > 0)
			{
				g.DrawStringBold(this.billingItem_.GetPrice(), rect[9] + 162, y + 3 + 6 + 9, Graphics.GetColorOfRGB(29, 73, 156), 4);
			}
			y = rect[6] + 59 + 8;
			x = 23;
			int barHeight = 46;
			FillRect3(g, x, y, width, barHeight, Graphics.GetColorOfRGB(7, 57, 159), Graphics.GetColorOfRGB(206, 217, 152), Graphics.GetColorOfRGB(114, 140, 174));
			string text = KairoText.LT("同意用户守则并移动到市场");
			g.SetColor(Graphics.GetColorOfRGB(255, 251, 240));
			y += 8;
			g.DrawString(MyFormBase.LF("10,,+1"), text, 120f, y + 14, 2);
			g.SetColor(Graphics.GetColorOfRGB(55, 55, 55));
			y = base.GetBoxFooterY(rect[8]);
			// The footer command's label depends on skipUpdateBillingSales_. Its highlight follows
			// select_ == 1.
			command = this.DrawCommand(g, this.skipUpdateBillingSales_ ? KairoText.LT("前去购买") : KairoText.LT("同意用户守则并去购买"), 120, y + 2, 2, this.select_ == 1, 10, this.select_ == 1);
			GameView.AddTouch(g, 3, command[0], command[1], command[2], command[3], 131073, TouchOption.Create(256).Arg(new int[]
			{
				command[0],
				command[1],
				command[2],
				command[3]
			}).Margin(20, 20, 20, 20), new int[0]);
		}
		private void TYPE_BILLING_ERR_Draw(Graphics g)
		{
			int width = 190;
			int height = 180;
			this.apdat_.DrawWindow(g, width, height, 0, KairoText.LT("信息"), 0, 0);
			this.apdat_.DrawBox(g, 34, 54, 206, 181);
			// The message comes from textLay_, which must already hold the laid-out text before
			// this draw.
			this.textLay_.Draw(g, 40f, 68f);
			base.DrawCommand(g, KairoText.LT("明白。"), 120, 189, 2, true, true);
			GameView.AddTouch(4);
		}
		private void TYPE_MARKET_NOTES_Draw(Graphics g)
		{
			int style = 3;
			// The caption shows the note page as page_ + 1 over the number of notes; for example,
			// page_ 0 of 3 notes reads 1/3.
			base.DrawWindow(g, 180, 180, KairoText.LT("购买须知") + " " + (this.page_ + 1) + "/" + this.marketNotes_.Length, 7, 25, 9, style);
			this.apdat_.DrawBox(g, 37, 55, 203, 202);
			this.textLay_.Draw(g, 48f, 70f);
		}
		private void TYPE_BOX_OPEN_Draw(Graphics g)
		{
			// Delegates to DrawGetItemWindow over the full 240 by 240 area, passing frame_ and the
			// items in ary1_.
			DrawGetItemWindow(g, 0, 0, 240, 240, this.frame_, this.ary1_, false);
		}
	}
}
