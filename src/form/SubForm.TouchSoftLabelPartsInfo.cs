/*
 * Draws the sub-form's numeric input fields, tune gauges, parts tables and parts or item info
 * panels. It also picks soft-key labels for each form type and state, hires and lays off
 * characters, and routes touch input. Touch values pass through SetTouchValue and GetTouchValue,
 * keyed by the high 16 bits of a type code; the low bits carry an index, as in the rows
 * DrawPartsTable registers with 131072 | i. Shared fields such as select_, scrollValue_, page_ and
 * list1_ drive both drawing and labels. DrawPartsInfo and DrawPartsSpeckInfo fill the shared
 * drawPartsInfo_pos column table before drawing performance columns.
 */
using System;
using System.Collections.Generic;
using data;
using game;
using game.ui;
using kairo.unity;
using kairo.unity.surface;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Draws value at x = right with anchor 4. When active outside input mode, the whole field
		/// is highlighted: fig = 3 gives width 20, so the fill runs from right - 21 and is 22 px
		/// wide. In input mode only the cell of the digit being edited is highlighted.
		/// </summary>
		public void DrawInputValue(Graphics g, int right, int top, int value, bool inputMode, bool active, int color, int fig)
		{
			g.SetColor(AppData.COLOR_SELECT_BG);
			int width = 6 * fig + 2;
			if (active)
			{
				if (!inputMode)
				{
					g.FillRect(right - width - 1, top - 1, width + 2, 14f);
				}
				else
				{
					g.SetColor(AppData.COLOR_SELECT_BG);
					// Each digit cell is 6 px wide, counted from the right edge, so inputFig_ = 0
					// puts the cell at right - 7, the last digit.
					g.FillRect(right - 6 - this.inputFig_ * 6 - 1, top, 6f, 12f);
					if (this.apdat_.IsTopForm(this))
					{
						// Frames 0 and 1 sit on either side of the field, and frames 2 and 3 sit
						// above and below the edited digit. They are drawn only while this form is
						// the top form.
						this.apdat_.resCom_.seb[11].DrawFrame(g, right - (width + 10) + 5, top + 4 - 1, this.apdat_.resCom_.img, 0, -1);
						this.apdat_.resCom_.seb[11].DrawFrame(g, right + 1, top + 4 - 1, this.apdat_.resCom_.img, 1, -1);
						this.apdat_.resCom_.seb[11].DrawFrame(g, right - 7 - this.inputFig_ * 6, top - 4 - 1, this.apdat_.resCom_.img, 2, -1);
						this.apdat_.resCom_.seb[11].DrawFrame(g, right - 7 - this.inputFig_ * 6, top + 12 + 3 - 1, this.apdat_.resCom_.img, 3, -1);
					}
				}
			}
			g.SetColor(color);
			g.DrawString(java.lang.JString.ValueOf(value), right, top, 4);
		}

		/// <summary>
		/// A form counts as a menu when column 3 of its configData_ row is 1. OnTouchEvent uses
		/// this to give the factory info and shop panel touches first.
		/// </summary>
		public bool IsMenu()
		{
			return configData_[this.type_][3] == 1;
		}

		/// <summary>
		/// The header line sits 16 px above the box top. DrawPartsTable draws its category title
		/// there.
		/// </summary>
		public static int GetBoxHeaderY(int boxTop)
		{
			return boxTop - 16;
		}

		public static int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 4;
		}

		public override bool CheckMainWindow()
		{
			return this.type_ == SubForm.TYPE_LOTTERY;
		}

		/// <summary>
		/// Starts from configData_ columns 0 and 1 as indices into AppData.softLabels_. The else-if
		/// chain then overrides them for the current type, and only the first matching branch
		/// applies.
		/// </summary>
		public void SetSoftLabel()
		{
			int left = configData_[this.type_][0];
			int right = configData_[this.type_][1];
			if (this.type_ == SubForm.TYPE_TRAINING)
			{
				if (this.mode_ != 0)
				{
					left = 0;
					right = 0;
				}
				else
				{
					left = 32;
				}
			}
			else if (this.type_ == SubForm.TYPE_SETUP)
			{
				if (this.page_ == 4)
				{
					right = 0;
				}
			}
			else if (this.type_ == SubForm.TYPE_LOTTERY)
			{
				// The right label keeps its configured index only in modes 1 to 4.
				if (this.mode_ != 1 && this.mode_ != 2 && this.mode_ != 3 && this.mode_ != 4)
				{
					right = 0;
				}
			}
			else if (this.type_ == SubForm.TYPE_CREATE_CAR)
			{
				if (this.mode_ == 0)
				{
					left = 26;
				}
			}
			else if (this.type_ == SubForm.TYPE_LOGIN_NEWS)
			{
				if (this.mode_ == 0)
				{
					right = 0;
				}
			}
			else if (this.type_ == SubForm.TYPE_MATCHRACE_LOG)
			{
				// Page 0 uses index 30 and page 1 uses index 31; other pages keep the configured
				// left index.
				if (this.page_ == 0)
				{
					left = 30;
				}
				if (this.page_ == 1)
				{
					left = 31;
				}
			}
			else if (this.type_ == SubForm.TYPE_BUILD)
			{
				bool buildable = false;
				// select_ must fall inside the current category's build list. An entry with a
				// negative build[0], or whose chip model id is 222, leaves buildable false, and
				// the left index becomes 0.
				if (this.buildList_ != null && this.select_ < this.buildList_[this.buildCategory_].Length)
				{
					int[] build = this.buildList_[this.buildCategory_][this.select_];
					if (build[0] >= 0)
					{
						ChipModel chipModel = this.apdat_.chipModels_[build[1]];
						if (chipModel.id_ != 222)
						{
							buildable = true;
						}
					}
				}
				if (!buildable)
				{
					left = 0;
				}
			}
			else if ((this.type_ == SubForm.TYPE_USE_TOOL_CHARA || this.type_ == SubForm.TYPE_USE_CHARA_TOOL) && this.mode_ != 0)
			{
				right = 0;
			}
			else if (this.type_ == SubForm.TYPE_USE_TOOL && this.mode_ != 0)
			{
				right = 0;
			}
			else if (this.type_ == SubForm.TYPE_MEMBER || this.type_ == SubForm.TYPE_DESIGNER_SELECT || this.type_ == 101 || this.type_ == 103)
			{
				// Scans the whole stock with no early exit. Left becomes 33 if any item has
				// useType_ 0, or has useType_ 2 while the character at list1_[page_] passes
				// Check(4).
				foreach (DataPack dataPack in this.apdat_.store_.stock_)
				{
					if (dataPack.type_ == DataPack.TYPE_ITEM)
					{
						ItemData itemData = dataPack.Get<ItemData>();
						if (itemData.useType_ == 0 || (itemData.useType_ == 2 && this.apdat_.characters_[this.list1_[this.page_]].Check(4)))
						{
							left = 33;
						}
					}
				}
			}
			else if (this.type_ == SubForm.TYPE_STORE || this.type_ == SubForm.TYPE_GARBAGE || this.type_ == SubForm.TYPE_EVOLUTION_SELECT)
			{
				// Requires a valid page with a non-empty list. select_ is used as an index into
				// that list without a bounds check.
				if (this.page_ < this.dataTable_.Count && this.dataTable_[this.page_].List.Count > 0)
				{
					DataPack selected = this.dataTable_[this.page_].List[this.select_];
					if (selected != null && selected.type_ == DataPack.TYPE_PARTS)
					{
						left = 30;
					}
				}
			}
			else if (this.type_ == SubForm.TYPE_BUILD_INFO)
			{
				if (this.building_ != null)
				{
					left = SubForm.TYPE_TUNE_MACHINE_LIST;
				}
			}
			base.SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[right], null, null);
		}

		/// <summary>
		/// Maps each index through softLabels_ and turns -1 into null. For example, SetSoftLabel(5,
		/// -1) sets softLabels_[5] on the left and null for the other three labels.
		/// </summary>
		public void SetSoftLabel(int left, int right, int soft3 = -1, int soft4 = -1)
		{
			string left2 = (left == -1) ? null : AppData.softLabels_[left];
			string right2 = (right == -1) ? null : AppData.softLabels_[right];
			string soft5 = (soft3 == -1) ? null : AppData.softLabels_[soft3];
			string soft6 = (soft4 == -1) ? null : AppData.softLabels_[soft4];
			base.SetSoftLabel(left2, right2, soft5, soft6);
		}

		/// <summary>
		/// Splits [left, right] into max cells. The first count cells use sprite frame 1 and the
		/// rest use frame 0. When actibe is set, the cell at index count gets a fill and an
		/// outline. Each cell is drawn as a left cap, a right cap and a stretched middle.
		/// </summary>
		public void DrawTuneGauge(Graphics g, int left, int right, int y, int count, int max, bool actibe)
		{
			// A non-positive max draws nothing and never calls GetEvenlyDivisionArea.
			if (max <= 0)
			{
				return;
			}
			Seb seb = this.apdat_.resGame_.seb[23];
			for (int i = 0; i < max; i++)
			{
				int[] evenlyDivisionArea = this.apdat_.GetEvenlyDivisionArea(left, right, 1, i, max, true);
				if (i == max - 1)
				{
					// The last cell is forced to end exactly at right, so rounding in the division
					// leaves no gap.
					evenlyDivisionArea[1] = right;
				}
				int cellWidth = evenlyDivisionArea[1] - evenlyDivisionArea[0] + 1;
				int frame = 0;
				if (i < count)
				{
					frame = 1;
				}
				if (actibe && frame == 0 && i == count)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, SubForm.TYPE_MATCHRACE_RESULT, 0));
					g.FillRect(evenlyDivisionArea[0] - 1, y - 1, cellWidth, 12f);
				}
				int[] sprite = seb.GetSprite(frame, 0);
				Image image = this.apdat_.resGame_.img[sprite[1]];
				// The DrawImage calls below use sprite[2] and sprite[3] as source x and y,
				// sprite[4] as the sprite width and sprite[5] as its height. Each cap takes half
				// of the width.
				int leftWidth = sprite[4] / 2;
				int rightWidth = sprite[4] / 2;
				int middleWidth = cellWidth - (leftWidth + rightWidth);
				// A cell narrower than the sprite trims the caps one pixel at a time, left first
				// and then right. Example: sprite width 10 gives caps of 5 and 5; cell width 7
				// gives middle -3; after trimming, left is 3, right is 4 and middle is 0.
				while (middleWidth < 0)
				{
					leftWidth--;
					middleWidth++;
					if (middleWidth < 0)
					{
						rightWidth--;
						middleWidth++;
					}
				}
				g.DrawImage(image, evenlyDivisionArea[0], y, sprite[2], sprite[3], leftWidth, sprite[5]);
				// The right cap copies the rightmost rightWidth pixels of the sprite.
				g.DrawImage(image, evenlyDivisionArea[1] - rightWidth, y, sprite[2] + sprite[4] - rightWidth, sprite[3], rightWidth, sprite[5]);
				// The middle repeats the single sprite column at offset leftWidth, one pixel at a
				// time.
				for (int j = 0; j < middleWidth; j++)
				{
					g.DrawImage(image, evenlyDivisionArea[0] + leftWidth + j, y, sprite[2] + leftWidth, sprite[3], 1, sprite[5]);
				}
				// The outline is drawn after the cell image so that it sits on top.
				if (actibe && frame == 0 && i == count)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, SubForm.TYPE_MATCHRACE_RESULT, 0));
					g.DrawRect(evenlyDivisionArea[0] - 1, y - 1, cellWidth - 1, 11f);
				}
			}
		}

		/// <summary>
		/// Charges a positive contract cost and records a report with subtype 2 or 3 depending on
		/// Check(4). It then runs the character's employ script or, without one, a cost-banded
		/// event. Finally it adds the character to the group and refreshes room objects and the
		/// average level. Bands: with Check(8), 300 or less gives 183, 600 or less gives 184 and
		/// anything higher gives 185. Otherwise a negative cost gives 179, 1200 or less gives 180,
		/// 2500 or less gives 181 and anything higher gives 182. Example: cost 1500 without flag 8
		/// charges 1500 and fires 181.
		/// </summary>
		public void Employ(int group, Character chara)
		{
			// The character id is stored in save_.ints[8] before the script or event runs.
			this.apdat_.save_.ints[8] = chara.id_;
			if (chara.GetContractCost() > 0)
			{
				this.apdat_.SubMoney(chara.GetContractCost(), true);
				if (chara.Check(4))
				{
					this.apdat_.AddReport(1, 2, chara.GetContractCost());
				}
				else
				{
					this.apdat_.AddReport(1, 3, chara.GetContractCost());
				}
			}
			if (chara.employScript_.Length > 0)
			{
				this.apdat_.ExecuteScript(chara.employScript_, true, null, null, 0);
			}
			else if (chara.Check(8))
			{
				if (chara.GetContractCost() <= 300)
				{
					this.apdat_.ExecEvent(183, null, null);
				}
				else if (chara.GetContractCost() <= 600)
				{
					this.apdat_.ExecEvent(184, null, null);
				}
				else
				{
					this.apdat_.ExecEvent(185, null, null);
				}
			}
			else if (chara.GetContractCost() < 0)
			{
				this.apdat_.ExecEvent(179, null, null);
			}
			else if (chara.GetContractCost() <= 1200)
			{
				this.apdat_.ExecEvent(180, null, null);
			}
			else if (chara.GetContractCost() <= 2500)
			{
				this.apdat_.ExecEvent(181, null, null);
			}
			else
			{
				this.apdat_.ExecEvent(182, null, null);
			}
			this.apdat_.groups_[group].Emproy(chara);
			this.apdat_.ResetRoomObjects(group);
			this.apdat_.UpdateAvgLevel();
		}

		/// <summary>
		/// The group is read before removal, so the room reset below targets the group the
		/// character left. A character in no group (-1) is ignored.
		/// </summary>
		public void Layoff(Character chara)
		{
			int group = chara.GetGroup();
			if (group == -1)
			{
				return;
			}
			this.apdat_.groups_[group].Layoff(chara);
			this.apdat_.save_.ints[8] = chara.id_;
			if (chara.layoffScript_.Length > 0)
			{
				this.apdat_.ExecuteScript(chara.layoffScript_, true, null, null, 0);
			}
			else
			{
				// With no layoff script, the event whose id equals TYPE_LICENSE runs.
				this.apdat_.ExecEvent(SubForm.TYPE_LICENSE, null, null);
			}
			this.apdat_.ResetRoomObjects(group);
		}

		public override void SetTouchValue(int type, int value)
		{
			// Masking with 0xFFFF0000 keeps only the key. A touch registered as 131072 | 3
			// therefore lands in the 131072 case, and its row arrives through value.
			type = (int)(type & 4294901760L);
			switch (type)
			{
			case 131072:
				this.select_ = value;
				// In member and offer lists whose first entry is -10 or below, selecting row 0
				// moves to row 1. The scroll is then recomputed for 7 visible rows and pulled back
				// to 0 when it landed on 1, so the first row stays visible.
				if ((this.type_ == SubForm.TYPE_MEMBERLIST || this.type_ == SubForm.TYPE_OFFERLIST) && 1 < this.list1_.Length && this.list1_[0] <= -10 && this.select_ == 0)
				{
					this.select_ = 1;
					this.ScrollUpdate(this.list1_.Length, 7);
					if (this.scrollValue_ == 1 && this.select_ == 1)
					{
						this.scrollValue_ = 0;
					}
				}
				return;
			case 327680:
				this.buildCategory_ = value;
				this.scrollValue_ = 0;
				// Changing category resets the scroll, and select_ % 2 keeps only 0 or 1.
				this.select_ %= 2;
				return;
			case 262144:
				this.scrollValue_ = value;
				return;
			case 786432:
				if (this.type_ == SubForm.TYPE_RACE_READY || this.type_ == SubForm.TYPE_RACE_READY_RETRY || this.type_ == 111)
				{
					// Race-ready types pack two bytes into value. For example, 0x0305 sets
					// list1_[0] to 3 and list1_[1] to 5.
					this.list1_[0] = ((value & 65280) >> 8);
					this.list1_[1] = (value & 255);
					return;
				}
				this.list1_[0] = value;
				return;
			case 851968:
				this.list1_[1] = value;
				return;
			case 917504:
				this.value3_ = value;
				return;
			case 983040:
				// Bits 8 to 15 choose the index and the low byte is the value. For example, 0x0207
				// sets list1_[2] to 7.
				this.list1_[(value & 65280) >> 8] = (value & 255);
				return;
			case 1114112:
				this.list3_[this.page_] = value;
				if (this.type_ == SubForm.TYPE_TUNE_PARTS_LIST)
				{
					// For the tune parts list, the stored scroll is passed through ScrollControl
					// for 6 visible rows.
					this.list3_[this.page_] = this.ScrollControl(this.qlist1_[this.page_].Length, 6, this.list3_[this.page_]);
				}
				return;
			case 1376256:
				this.select2_ = value;
				return;
			case 1769472:
				this.select3_ = value;
				return;
			case 1441792:
				this.focus_ = value;
				return;
			case 1703936:
				// Clamped between list1_[0] and list1_[1], the bounds set through keys 786432 and
				// 851968.
				this.value1_ = AppData.Clamp(value, this.list1_[0], this.list1_[1]);
				return;
			case 1835008:
				this.page_ = value;
				return;
			case 1900544:
			{
				// The low 16 bits are split into two signed bytes. GetTouchValue joins them back
				// with BitUtil.Join.
				sbyte[] values = BitUtil.Split((short)value);
				this.selects_[0] = values[0];
				this.selects_[1] = values[1];
				return;
			}
			default:
				base.SetTouchValue(type, value);
				return;
			}
		}

		/// <summary>
		/// Mirrors SetTouchValue with the same key mask. Keys with no case here, such as 983040, go
		/// to the base class.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			type = (int)(type & 4294901760L);
			switch (type)
			{
			case 131072:
				return this.select_;
			case 327680:
				return this.buildCategory_;
			case 262144:
				return this.scrollValue_;
			case 786432:
				return this.list1_[0];
			case 851968:
				return this.list1_[1];
			case 917504:
				return this.value3_;
			case 1114112:
				return this.list3_[this.page_];
			case 1376256:
				return this.select2_;
			case 1769472:
				return this.select3_;
			case 1441792:
				return this.focus_;
			case 1703936:
				return this.value1_;
			case 1835008:
				return this.page_;
			case 1900544:
				return BitUtil.Join((byte)this.selects_[0], (byte)this.selects_[1]);
			default:
				return base.GetTouchValue(type, index);
			}
		}

		/// <summary>
		/// Offers the event in order to the popup panel, the two swipe boxes, the menu panels, this
		/// form's component checks and finally the base class. A false return from a child handler
		/// stops processing here.
		/// </summary>
		public override bool OnTouchEvent(TouchEvent e)
		{
			if (this.popupPanel_ != null && !this.popupPanel_.OnTouchEvent(e))
			{
				// If the popup swallowed the event while this form is inactive and the popup is
				// closed, the form pops itself.
				if (!this.Active() && !this.popupPanel_.IsOpen())
				{
					return base.Pop();
				}
				return false;
			}
			else
			{
				if (this.swipeBox2_ != null && !this.swipeBox2_.OnTouchEvent(e))
				{
					return false;
				}
				if (this.swipeBox_ != null && !this.swipeBox_.OnTouchEvent(e))
				{
					return false;
				}
				// Menu forms other than the race menu let the factory info and shop panel handle
				// touches first. If either takes the touch while this is not the top form, all
				// menu forms are removed.
				if (this.IsMenu() && this.type_ != SubForm.TYPE_RACE_MENU)
				{
					if (!this.apdat_.frmGame_.OnTouchFactoryInfo(e))
					{
						if (!this.apdat_.IsTopForm(this))
						{
							this.apdat_.RemoveAllMenuForms();
						}
						return false;
					}
					if (!this.apdat_.frmGame_.OnTouchShopPanel(e))
					{
						if (!this.apdat_.IsTopForm(this))
						{
							this.apdat_.RemoveAllMenuForms();
						}
						return false;
					}
				}
				if (e.component.id == SubForm.TYPE_GARAGE && e.type == 5)
				{
					// The garage index comes from the low 16 bits. A car below its maximum is
					// filled from stock, up to the smaller of the missing amount and the stock. A
					// full car is drained into stock, up to the free stock space. Example: max
					// 100, car 40, stock 25 moves 25, leaving the car at 65 and the stock at 0.
					int index = e.component.value & 65535;
					if (0 <= index && index < this.apdat_.garage_.Count)
					{
						Car car = this.apdat_.garage_[index];
						if (car.nitro_ == 0 && this.apdat_.GetNitro() <= 0)
						{
							Toast.Add("補充出来るナイトロがありません", Graphics.GetColorOfRGB(0, 255, 255));
						}
						else if (car.nitro_ < car.GetNitroMax() && this.apdat_.GetNitro() > 0)
						{
							int amount = AppData.ClampMax(car.GetNitroMax() - car.nitro_, this.apdat_.GetNitro());
							if (amount > 0)
							{
								// Records the start time, the car and the old nitro value for the
								// refill animation before changing the value.
								this.nitroAnimationTime_ = java.lang.JSystem.CurrentTimeMillis();
								this.nitroAnimCar_ = car;
								this.nitroAnimValue_ = car.nitro_;
								car.nitro_ += amount;
								this.apdat_.SubNitro(amount);
								Toast.Add("补充了硝化氮气。", Graphics.GetColorOfRGB(0, 255, 255));
								this.apdat_.PlaySe(SubForm.TYPE_SCRAP);
								this.apdat_.save_.ints[SubForm.TYPE_USE_TOOL] = 0;
							}
						}
						else
						{
							int amount = AppData.ClampMax(car.nitro_, this.apdat_.GetNitroMax() - this.apdat_.GetNitro());
							if (amount > 0)
							{
								this.nitroAnimationTime_ = java.lang.JSystem.CurrentTimeMillis();
								this.nitroAnimCar_ = car;
								this.nitroAnimValue_ = car.nitro_;
								car.nitro_ -= amount;
								this.apdat_.AddNitro(amount, true);
								Toast.Add("回收了硝化氮气。", Graphics.GetColorOfRGB(0, 255, 255));
								this.apdat_.PlaySe(SubForm.TYPE_LEVELUP_MACHINE_PARTS);
								this.apdat_.save_.ints[SubForm.TYPE_USE_TOOL] = 0;
							}
						}
					}
				}
				// Tapping a category 7 item in the item shop fires event 436, but only if it has
				// not already run.
				if (this.type_ == SubForm.TYPE_ITEM_SHOP && e.component.id == 11 && e.type == 0)
				{
					int itemIndex = e.component.value & 65535;
					List<DataPack> list = this.dataTable_[this.page_].List;
					if (itemIndex < list.Count)
					{
						DataPack dataPack = list[itemIndex];
						if (dataPack.type_ == DataPack.TYPE_ITEM)
						{
							ItemData itemData = dataPack.Get<ItemData>();
							if (itemData.category_ == 7 && !this.apdat_.CheckAlreadyEvent(436))
							{
								this.apdat_.ExecEvent(436, null, null);
							}
						}
					}
				}
				if (e.component.id == SubForm.TYPE_EMPROY_GROUP && e.type == 5)
				{
					int group = -1;
					// Component values 2, 3 and 4 select groups 0, 1 and 2. The group info form is
					// pushed and this form is popped.
					if (e.component.value == 2)
					{
						group = 0;
					}
					if (e.component.value == 3)
					{
						group = 1;
					}
					if (e.component.value == 4)
					{
						group = 2;
					}
					if (group != -1)
					{
						SubForm subForm = new SubForm(SubForm.TYPE_GROUPINFO);
						subForm.value1_ = group;
						base.Push(subForm);
						return base.Pop();
					}
					// Value 13 opens the evolution window on car_ when set, otherwise on parts_.
					if (e.component.value == 13)
					{
						this.dialog_ = new SubForm(SubForm.TYPE_EVOLUTION_WINDOW);
						if (this.car_ != null)
						{
							this.dialog_.data_ = new DataPack(this.car_);
						}
						else
						{
							this.dialog_.data_ = new DataPack(this.parts_);
						}
						return base.Push(this.dialog_);
					}
				}
				// Switches to mode 2 and collects the non-null lotteries whose category matches
				// the chosen one. A new swipe box is then sized to their count.
				if (e.component.id == SubForm.TYPE_EVOLUTION_GROUP && e.type == 0)
				{
					this.mode_ = 2;
					this.frame_ = 0;
					this.lotMan_.category_ = this.lotMan_.categories_[e.component.value].category_;
					List<LotData> lotteries = new List<LotData>();
					foreach (LotData lotData in this.apdat_.lotData_)
					{
						if (lotData != null && lotData.category_ == this.lotMan_.category_)
						{
							lotteries.Add(lotData);
						}
					}
					this.lotMan_.lotteries_ = lotteries.ToArray();
					this.swipeBox_ = new SwipeBox();
					this.swipeBox_.Init(SubForm.TYPE_COMPOSE_MATERIAL, SubForm.TYPE_LEVELUP_MACHINE_PARTS, this.lotMan_.lotteries_.Length, 0, true);
				}
				return base.OnTouchEvent(e);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private void DrawPartsTable(Graphics g, int[] wnd, int cateId, java.util.Vector list, int pageId)
		{
			this.DrawPartsTable(g, wnd, cateId, list, pageId, null);
		}

		/// <summary>
		/// Draws a scrolling list of 5 rows starting at scrollValue_, with the selected part's info
		/// below. Entries holding a car draw as a group heading. Returns the selected Parts, or
		/// null when select_ is out of range. As used here, wnd[6] is the top, wnd[7] the right,
		/// wnd[8] the bottom, wnd[9] the left and wnd[10] the width.
		/// </summary>
		private Parts DrawPartsTable(Graphics g, int[] wnd, int cateId, java.util.Vector list, int pageId, Car equipCar)
		{
			int iconX = wnd[9] + 10;
			// The right edge is widened by 2 only for the scroll bar and restored at once, so the
			// later x positions are unaffected.
			wnd[7] += 2;
			this.DrawScroll(g, wnd, list.Size(), 5, 0, 131072);
			wnd[7] -= 2;
			int y = SubForm.GetBoxHeaderY(wnd[6]);
			g.SetColor(SubForm.TYPE_OFFER, 100, 200);
			if (cateId == -1)
			{
				g.DrawString(MyFormBase.LT("全部"), wnd[9], y);
			}
			else
			{
				PartsTypeData partsTypeData = this.apdat_.partsTypeData_[this.list1_[this.page_]];
				this.apdat_.resCom_.DrawSeb(g, wnd[9], y - 2, 8, partsTypeData.icon_);
				g.DrawString(partsTypeData.name_, wnd[9] + 20, y);
			}
			g.SetColor(SubForm.TYPE_OFFER, 100, 200);
			g.DrawString("重量", wnd[7] - 10 + 3, y, 4);
			y = wnd[6] + 7;
			// When a car is given but nothing can be equipped, a message is shown and touch 2, 22
			// is registered.
			if (equipCar != null && list.Size() == 0)
			{
				g.SetColor(SubForm.TYPE_OFFER, 100, 200);
				g.DrawString(MyFormBase.LT("没有能装备的部件。"), 120f, y, 2);
				GameView.AddTouch(2, 22);
			}
			for (int i = this.scrollValue_; i < this.scrollValue_ + 5; i++)
			{
				if (i >= list.Size())
				{
					break;
				}
				DataPack dataPack = (DataPack)list.ElementAt(i);
				Parts parts = dataPack.Get<Parts>();
				Car car = dataPack.Get<Car>();
				if (car != null)
				{
					int left = wnd[9] + 5;
					int right = wnd[7] - 5;
					g.SetColor(Graphics.GetColorOfRGB(255, 200, 100));
					g.FillRect(left, y - 3, right - left, 16f);
					g.SetColor(SubForm.TYPE_OFFER, 100, 200);
					g.DrawString(MyFormBase.LT("<0>的部件", car.name_), wnd[9] + 30, y - 1);
					g.SetColor(SubForm.TYPE_FRIENDAUB_EDIT, SubForm.TYPE_FRIENDAUB_EDIT, SubForm.TYPE_FRIENDAUB_EDIT);
					g.DrawLine(left, y + 13, right - 1, y + 13, 1f);
				}
				else
				{
					int textX = iconX + 20;
					int rowLeft = textX;
					int rowRight = wnd[7] - 10;
					if (this.select_ == i)
					{
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(rowLeft - 1, y - 1, rowRight - rowLeft + 2, 14f);
					}
					// The row index is OR-ed into key 131072, so tapping a row sets select_ to i
					// through SetTouchValue.
					GameView.AddTouch(g, 11, rowLeft - 1, y - 1, rowRight - rowLeft + 2, 14, 131072 | i);
					int color = (this.select_ == i) ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30);
					if (this.type_ == SubForm.TYPE_COMPOSE_PARTS_SELECT && !parts.HasLevel())
					{
						color = Graphics.GetColorOfRGB(SubForm.TYPE_MATCHRACE_RESULT, SubForm.TYPE_MATCHRACE_RESULT, SubForm.TYPE_MATCHRACE_RESULT);
					}
					// A null part marks the row that removes the equipped part.
					if (parts == null)
					{
						g.SetColor(color);
						g.DrawString(MyFormBase.LT("[卸下部件]"), 120f, y, 2);
					}
					else
					{
						if (this.car_ != null && this.car_.IsPartsBonus(parts))
						{
							this.apdat_.resCom_.DrawSeb(g, wnd[7] - 8, y, SubForm.TYPE_COMPOSE_CAR_SELECT, 0);
						}
						this.apdat_.DrawIcon(g, iconX, y - 2, parts, true, true, 50);
						g.SetColor(color);
						// Page 0 shows the name and the weight; the weight column for the
						// equip-parts form is placed at a different offset. Page 1 shows the name
						// only for parts type 10, and shows the weight at another column.
						if (pageId == 0)
						{
							g.DrawString(new DataPack(parts), textX, y, 0);
							if (this.type_ == SubForm.TYPE_EQUIP_PARTS)
							{
								g.DrawString(this.apdat_.GetWeight(parts.GetWeight(), 2), wnd[7] - SubForm.TYPE_SPONSOR_PAY, y, 4);
							}
							else
							{
								g.DrawString(this.apdat_.GetWeight(parts.GetWeight(), 2), wnd[7] - 10, y, 4);
							}
						}
						else if (pageId == 1)
						{
							if (parts.GetPartsType().id_ == 10)
							{
								g.DrawString(new DataPack(parts), iconX + 20, y, 0);
							}
							textX = wnd[7] - SubForm.TYPE_GETITEM;
							g.DrawString(this.apdat_.GetWeight(parts.GetWeight(), 2), textX, y, 4);
						}
						// Parts contained in ary3_ get an extra marker at the right edge.
						if (this.ary3_ != null && this.ary3_.Contains(parts))
						{
							this.apdat_.resCom_.DrawSeb(g, wnd[7] - 8, y, SubForm.TYPE_COMPOSE_PARTS_SELECT);
						}
					}
					if (this.select_ == i)
					{
						this.apdat_.resCom_.seb[1].Draw(g, iconX - 10, y + 6, this.apdat_.resCom_.img, -1);
					}
				}
				y += 20;
			}
			y = wnd[8] - SubForm.TYPE_LEVELUP;
			g.SetColor(AppData.COLOR_RULED_LINE);
			g.DrawLine(wnd[9] + 2, y, wnd[7] - 3, y, 1f);
			y += 6;
			Parts result = null;
			// An out-of-range select_ returns null and draws no info panel.
			if (0 <= this.select_ && this.select_ < list.Size())
			{
				DataPack selected = (DataPack)list.ElementAt(this.select_);
				result = selected.Get<Parts>();
				this.DrawPartsInfo(g, wnd[9] + 5, y, wnd[10] - 10, result, null, true, 10);
			}
			return result;
		}

		/// <summary>
		/// Items passing Check(4) list their compatible entries: entries with [1] == 1 are shown,
		/// and -1 stands for the car icon. Categories 6, 7 and 15 draw a fuel, nitro or grain gauge
		/// showing the level after use.
		/// </summary>
		public void DrawItemInfo(Graphics g, int x, int y, int width, ItemData item)
		{
			if (item.Check(4))
			{
				g.PushFont(10);
				g.SetColor(SubForm.TYPE_OFFER, 100, 200);
				g.DrawString("契合度不错", x + 5, y);
				int iconX = x + SubForm.TYPE_TRAINING;
				foreach (int[] compatible in item.composeCompatible_)
				{
					if (compatible[1] == 1)
					{
						string text = string.Empty;
						float scale = 0.875f;
						// Icons are scaled by 0.875 under a pushed matrix that is popped before
						// the text is drawn. The car icon advances x by (int)(19 * 0.875) + 2 = 18
						// and a part icon by 16.
						g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
						if (compatible[0] == -1)
						{
							text = "车";
							this.apdat_.resCom_.DrawSeb(g, iconX, y - 2.5f, 8, 20);
							iconX += (int)(19f * scale) + 2;
						}
						else
						{
							text = this.apdat_.partsTypeData_[compatible[0]].name_;
							this.apdat_.resCom_.DrawSeb(g, iconX, y - 2.5f, 8, this.apdat_.partsTypeData_[compatible[0]].icon_);
							iconX += (int)(16f * scale) + 2;
						}
						g.PopMatrix();
						g.SetColor(30, 30, 30);
						g.DrawString(text, iconX, y);
						iconX += g.StringWidth(text) + 5;
					}
				}
				g.PopFont();
				return;
			}
			if (item.category_ == 6)
			{
				// The gain is data_[0][0] percent of the maximum, capped at the free space.
				// Example: max 200, fuel 150 and 50 percent give 100, capped to 50, so the gauge
				// shows 200 of 200.
				int amount = AppData.ClampMax(item.data_[0][0] * this.apdat_.GetFuelMax() / 100, this.apdat_.GetFuelMax() - this.apdat_.GetFuel());
				int gaugeLeft = SubForm.TYPE_BUILD_LIST;
				int gaugeWidth = x + width - 5 - gaugeLeft;
				this.apdat_.DrawSebGauge(g, gaugeLeft, y - 2, gaugeWidth, SubForm.TYPE_RECEIVED_INSTALLBONUS, this.apdat_.GetFuel() + amount, this.apdat_.GetFuelMax(), 0, 3);
				this.apdat_.DrawNumFuelMax(g, this.apdat_.GetFuel() + amount, this.apdat_.GetFuelMax(), 125f, y + 1, 4);
				return;
			}
			if (item.category_ == 7)
			{
				int amount = AppData.ClampMax(item.data_[0][0] * this.apdat_.GetNitroMax() / 100, this.apdat_.GetNitroMax() - this.apdat_.GetNitro());
				int gaugeLeft = SubForm.TYPE_BUILD_LIST;
				int gaugeWidth = x + width - 5 - gaugeLeft;
				this.apdat_.DrawSebGauge(g, gaugeLeft, y - 2, gaugeWidth, SubForm.TYPE_RECEIVED_INSTALLBONUS, this.apdat_.GetNitro() + amount, this.apdat_.GetNitroMax(), 0, 4);
				this.apdat_.DrawNumFuelMax(g, this.apdat_.GetNitro() + amount, this.apdat_.GetNitroMax(), 125f, y + 1, 4);
				return;
			}
			if (item.category_ == 15)
			{
				int amount = AppData.ClampMax(item.data_[0][0] * this.apdat_.GetGrainMax() / 100, this.apdat_.GetGrainMax() - this.apdat_.GetGrain());
				int gaugeLeft = SubForm.TYPE_BUILD_LIST;
				int gaugeWidth = x + width - 5 - gaugeLeft;
				this.apdat_.DrawSebGauge(g, gaugeLeft, y - 2, gaugeWidth, SubForm.TYPE_RECEIVED_INSTALLBONUS, this.apdat_.GetGrain() + amount, this.apdat_.GetGrainMax(), 0, 5);
				this.apdat_.DrawNumFuelMax(g, this.apdat_.GetGrain() + amount, this.apdat_.GetGrainMax(), 125f, y + 1, 4);
			}
		}

		/// <summary>
		/// Takes the data from parts when given, draws a parts-type label box, the spec columns
		/// and, when explain is set, the centred explanation. With neither parts nor data, the font
		/// is popped before returning to keep pushes and pops paired.
		/// </summary>
		public void DrawPartsInfo(Graphics g, int x, int y, int width, Parts parts, PartsData data = null, bool explain = false, int padding = 10)
		{
			g.PushFont(10);
			int left = x + 30 + 9;
			int right = x + width - 4;
			int[][] positions = drawPartsInfo_pos;
			if (parts == null && data == null)
			{
				g.PopFont();
				return;
			}
			if (parts != null)
			{
				data = parts.GetData();
			}
			PartsTypeData partsType = data.GetPartsType();
			for (int i = 0; i < positions.Length; i++)
			{
				// Three columns share [left, right]. Column 0 gains 3 on the right, column 1
				// shifts 3 and widens by 3, and column 2 starts 6 further in. DrawPartsSpeckInfo
				// recomputes the same span with the same adjustments.
				int[] evenlyDivisionArea = this.apdat_.GetEvenlyDivisionArea(left, right, padding, i, 3, true);
				if (i == 0)
				{
					evenlyDivisionArea[1] += 3;
				}
				if (i == 1)
				{
					evenlyDivisionArea[0] += 3;
					evenlyDivisionArea[1] += 6;
				}
				if (i == 2)
				{
					evenlyDivisionArea[0] += 6;
				}
				// Only the start and end of each column are copied into the shared table.
				java.lang.JSystem.Arraycopy(evenlyDivisionArea, 0, positions[i], 0, 2);
			}
			int labelX = x + 1 + 15;
			int labelY = y;
			g.SetColor(30, SubForm.TYPE_RIVALRACE_RESULT, SubForm.TYPE_COMPOSE_EXECUTE);
			g.FillRect(labelX - 15 - 1, labelY - 0.5f, 32f, 11f);
			g.SetColor(255, 255, 255);
			g.DrawString(partsType.name_, labelX, labelY, 2);
			this.DrawPartsSpeckInfo(g, left, y, right - left, parts, data, padding);
			if (explain)
			{
				g.SetColor(SubForm.TYPE_OFFER, 100, 200);
				g.DrawString2((parts != null) ? parts.GetExplain() : data.explain_, x + width / 2, y + 16, 2);
			}
			g.PopFont();
		}

		/// <summary>
		/// Draws up to displayPerformances_.Length performance columns, stopping when one returns
		/// false. It then draws a separator bar and the fuel cost, right-edged at the end of the
		/// third column.
		/// </summary>
		public void DrawPartsSpeckInfo(Graphics g, int x, int y, int width, Parts parts, PartsData data = null, int padding = 10)
		{
			if (parts == null && data == null)
			{
				return;
			}
			if (data == null)
			{
				data = parts.GetData();
			}
			int[][] positions = drawPartsInfo_pos;
			for (int i = 0; i < positions.Length; i++)
			{
				int[] evenlyDivisionArea = this.apdat_.GetEvenlyDivisionArea(x, x + width, padding, i, 3, true);
				if (i == 0)
				{
					evenlyDivisionArea[1] += 3;
				}
				if (i == 1)
				{
					evenlyDivisionArea[0] += 3;
					evenlyDivisionArea[1] += 6;
				}
				if (i == 2)
				{
					evenlyDivisionArea[0] += 6;
				}
				java.lang.JSystem.Arraycopy(evenlyDivisionArea, 0, positions[i], 0, 2);
			}
			if (data.displayPerformances_.Length > 0)
			{
				int rowY = y;
				for (int j = 0; j < data.displayPerformances_.Length; j++)
				{
					bool drawn = this.DrawPartsPerfomanceInfo(g, positions[j][0], rowY, positions[j][1] - positions[j][0], data.displayPerformances_[j], parts, data, padding);
					if (!drawn)
					{
						break;
					}
				}
			}
			g.SetColor(AppData.COLOR_LINE);
			g.FillRect(positions[2][1] - SubForm.TYPE_TUNE_MACHINE_LIST, y, 2f, 10f);
			g.SetColor(30, 30, 30);
			g.DrawString(MyFormBase.Comma((parts != null) ? parts.GetFuelCost(-1) : data.GetFuelCost(1)), positions[2][1], y, 4);
		}

		/// <summary>
		/// When performance_ has at least 3 entries and the id is 12 to 15, a grip graphic is drawn
		/// instead and false is returned, which ends the caller's column loop.
		/// </summary>
		public bool DrawPartsPerfomanceInfo(Graphics g, int x, int y, int width, int index, Parts parts, PartsData data = null, int padding = 10)
		{
			int rowY = y;
			if (data == null)
			{
				data = parts.GetData();
			}
			int performanceId = data.performance_[index][0];
			if (data.performance_.Length >= 3 && (performanceId == 12 || performanceId == 13 || performanceId == 15 || performanceId == 14))
			{
				this.DrawPartsGrip(g, x + width + 2, y - 1, parts, 0, 4, 0.857142866f);
				return false;
			}
			g.SetColor(SubForm.TYPE_OFFER, 100, 200);
			g.DrawString(PartsData.PERNAMES[performanceId], x, rowY);
			g.SetColor(30, 30, 30);
			int performance;
			if (parts != null)
			{
				performance = parts.GetPerformance(performanceId);
			}
			else
			{
				performance = data.GetPerformance(performanceId);
			}
			// The value turns red when PartsData.GetPerformanceParam(performanceId, 5) == 1
			// matches whether the value is negative. For example, param 1 with -3 is red, and
			// param 0 with 5 is also red.
			if ((PartsData.GetPerformanceParam(performanceId, 5) == 1) == (performance < 0))
			{
				g.SetColor(255, 0, 0);
			}
			if (parts != null)
			{
				g.DrawString(parts.GetPerformanceText(performanceId), x + width, rowY, 4);
			}
			else
			{
				g.DrawString(data.GetPerformanceText(performanceId), x + width, rowY, 4);
			}
			return true;
		}
	}
}
