/*
 * Draws the boxed entry for a won or gifted data pack, runs the prize lottery and renders the
 * swipe-list cells for lottery choices, car development, parts and garage commands and grand prix
 * rounds. lotteryDecide must run before lotteryRun, because it fills the lotMan_ ropes and
 * scissors_ that lotteryRun reads; each of the two sets mode_ and frame_ for the next stage. The
 * command cells call GetCommandInfo, whose result decides two things: a value of 0 or less draws
 * the cell dimmed, and a positive value is shown as a count, cost or price. The menu helpers
 * search MENU_HIERARCHY rows, whose first entry is a parent menu, to decide whether a visible
 * touch guide points at a menu.
 */
using kairo.unity.ui;
using kairo.unity.graph;
using java.lang;
using game.paint;
using game.map;
using System;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Draws one prize box at the size of sprite 138's bounding rect. The pack's type picks the
		/// icon, rarity and name: type 4 reads ItemData, 1 reads Parts and 9 reads CarKit, and any
		/// other type gets no icon and no rarity. A null obj draws the box as not newly acquired. A
		/// non-null chara adds the giver's avatar and name and moves the icon 2 px right.
		/// </summary>
		public void DrawGetItemBox(Graphics g, int x, int y, game.ui.LotObject obj, game.DataPack data, bool lottery, data.Character chara, int anchor = 0x0)
		{
			int boxHeight = 33;
			int iconWidth = 44;
			// Elements 2 and 3 of the rect are the width and height, and they feed both the anchor
			// shift and every right-aligned position below.
			int[] boundingRect = this.apdat_.resGame_.seb[138].GetBoundingRect();
			int width = boundingRect[2];
			int height = boundingRect[3];
			// x and y are replaced by the anchor-adjusted position, so every later offset is
			// measured from it.
			int[] anchorPosition = Graphics.GetAnchorPosition(x, y, width, height, anchor);
			x = anchorPosition[0];
			y = anchorPosition[1];
			this.apdat_.resGame_.DrawSeb(g, x, y, 138);
			// With boxHeight 33 this works out to y + 16 - 1, which is y + 15.
			int iconY = y + boxHeight / 2 - 1;
			// rare stays 0 for types other than 4, 1 and 9, and then the rarity mark at the end is
			// skipped.
			int rare = 0;
			if (data.type_ == game.DataPack.TYPE_ITEM)
			{
				rare = data.Get<data.ItemData>().rare_;
			}
			else if (data.type_ == game.DataPack.TYPE_PARTS)
			{
				rare = data.Get<game.Parts>().GetData().rare_;
			}
			else if (data.type_ == game.DataPack.TYPE_KIT)
			{
				rare = data.Get<game.CarKit>().car_.rare_;
			}
			int textX = x + iconWidth + 5;
			int textY = y + 18;
			// The render mode applies only to strip sprite 135 and is reset right after it.
			g.SetRenderMode(1, 64, 255);
			this.apdat_.resGame_.DrawSeb(g, x + iconWidth, textY - 2, 135);
			g.SetRenderMode();
			bool acquired = false;
			int iconOffsetX = 0;
			int iconOffsetY = 0;
			if (chara != null)
			{
				iconOffsetX = 2;
			}
			string name = data.GetName();
			g.SetColor(0, 0, 0);
			if (data.type_ == game.DataPack.TYPE_ITEM)
			{
				data.ItemData itemData = data.Get<data.ItemData>();
				if (obj != null)
				{
					acquired = obj.acquire_;
				}
				// Newly acquired packs have their icon drawn 3 px lower, and they get the
				// half-scale mark drawn after the type branches.
				if (acquired)
				{
					iconOffsetY = 3;
				}
				// The frame of sprite 137 follows the type: 0 for items, 1 for parts and 2 for car
				// kits.
				this.apdat_.resGame_.DrawSeb(g, x, y - 1, 137, 0);
				this.apdat_.DrawIcon(g, x + iconWidth / 2 - 7 + iconOffsetX, iconY + iconOffsetY - 4, itemData, true);
			}
			else if (data.type_ == game.DataPack.TYPE_PARTS)
			{
				game.Parts parts = data.Get<game.Parts>();
				if (obj != null)
				{
					acquired = obj.acquire_;
				}
				if (acquired)
				{
					iconOffsetY = 3;
				}
				this.apdat_.resGame_.DrawSeb(g, x, y - 1, 137, 1);
				this.apdat_.DrawIcon(g, x + iconWidth / 2 - 8 + iconOffsetX, iconY + iconOffsetY - 5, parts, true, true, 50);
			}
			else if (data.type_ == game.DataPack.TYPE_KIT)
			{
				game.CarKit carKit = data.Get<game.CarKit>();
				if (obj != null)
				{
					acquired = obj.acquire_;
				}
				if (acquired)
				{
					iconOffsetY = 3;
				}
				name = carKit.GetName(false);
				this.apdat_.resGame_.DrawSeb(g, x, y - 1, 137, 2);
				this.apdat_.DrawIcon(g, x + iconWidth / 2 - 8 + iconOffsetX, iconY + iconOffsetY - 5, carKit, false);
			}
			if (acquired)
			{
				// The mark is drawn at half scale, centred on the icon column, and the push and
				// pop keep that scale from reaching later drawing.
				g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
				this.apdat_.resGame_.DrawSebAnchor(g, x + iconWidth / 2, y + 2, 136, 2);
				g.PopMatrix();
			}
			if (chara != null)
			{
				this.apdat_.DrawResident(g, x + 10, y + boxHeight - 2, 1, 1, chara);
				int labelX = x + width - 70;
				string label = "赠送者";
				g.PushFont(7);
				g.SetColor(0xff, 0xff, 0xff);
				// The label is drawn twice, first in white half a pixel lower and then in colour
				// on top, which gives a shadow; the giver's name below is drawn the same way.
				g.DrawString(label, labelX, y + 4 + 0.5f);
				g.SetColor(0x3c, 100, 200);
				g.DrawString(label, labelX, y + 4);
				labelX += g.StringWidth(label);
				g.SetColor(0xff, 0xff, 0xff);
				// The name is confined to the width between 5 px after the label and 10 px before
				// the right edge.
				g.DrawText(chara.name_, labelX + 5, y + 4 + 0.5f, x + width - labelX - 10, 0x0);
				g.SetColor(30, 30, 30);
				g.DrawText(chara.name_, labelX + 5, y + 4, x + width - labelX - 10, 0x0);
				g.PopFont();
				// The length check keeps packs with a single opt_ entry from being indexed past
				// their end.
				if (1 < data.opt_.Length && data.opt_[1] == 1)
				{
					this.apdat_.resCom_.DrawSebAnchor(g, x + width - 6, textY - 1, 39, 1, 4);
				}
			}
			// Outside the lottery, an item pack with opt_[0] above 1 gets its count text appended;
			// for example, 3 appends " " + GetNumText(3).
			if (!lottery && data.type_ == game.DataPack.TYPE_ITEM)
			{
				data.ItemData itemData = data.Get<data.ItemData>();
				if (data.opt_[0] > 1)
				{
					name = name + " " + itemData.GetNumText(data.opt_[0]);
				}
			}
			g.SetColor(30, 30, 30);
			g.DrawString(name, textX, textY);
			// A car kit adds its body-style name, right-aligned, plus frame GetRank() of sprite 34
			// for its rank.
			if (data.type_ == game.DataPack.TYPE_KIT)
			{
				game.CarKit kit = data.Get<game.CarKit>();
				g.SetColor(0x3c, 100, 200);
				g.DrawString(kit.GetBodyStyle().name_, x + width - 6, textY, 4);
				this.apdat_.resGame_.DrawSebAnchor(g, x + width - 6 - 14, textY - 15 + 2, 74, 4);
				this.apdat_.resCom_.DrawSebAnchor(g, x + width - 6, textY - 15, 34, kit.GetRank(), 4);
			}
			// Rarity n uses frame n - 1 of sprite 139 at 0.34 scale, so rarity 1 shows frame 0.
			if (rare > 0)
			{
				int rareY = textY - 2;
				g.PushMatrix(Matrix.Scale(0.34f, 0.34f, 0f, 0f));
				this.apdat_.resGame_.DrawSebAnchor(g, textX, rareY, 139, rare - 1, 0x40);
				g.PopMatrix();
			}
		}
		
		/// <summary>
		/// Prepares a draw for lot. It enters mode 3, empties lotMan_'s box, effect and buffer
		/// vectors, and builds 15 ropes whose third constructor argument is i * 13, which runs from
		/// 0 to 182.
		/// </summary>
		private void lotteryDecide(data.LotData lot)
		{
			this.lot_ = lot;
			this.mode_ = 3;
			this.frame_ = 0;
			this.lotMan_.boxes_ = new java.util.Vector();
			this.lotMan_.effects_ = new java.util.Vector();
			this.lotMan_.boxBuffer_ = new java.util.Vector();
			this.lotMan_.lotRopes_ = new System.Collections.Generic.List<game.ui.LotObject>();
			for (int i = 0; i < 15; i++)
			{
				this.lotMan_.lotRopes_.Add(new game.ui.LotObject(0, 0, i * 13, 0, 0));
			}
			// A lot passing Check(2) marks 8 distinct ropes as premium, and any other lot marks
			// one. The loop retries until it finds an unmarked rope, so it can only finish while
			// the marks needed do not exceed the 15 ropes.
			if (lot.Check(2))
			{
				int premiumCount = 8;
				while (premiumCount > 0)
				{
					int index = main.Util.Random(this.lotMan_.lotRopes_.Count);
					if (this.lotMan_.lotRopes_[index].premium_ != 0)
					{
						continue;
					}
					// premium_ is still 0 at this point, so the increment gives 1, the same value
					// the other branch sets.
					this.lotMan_.lotRopes_[index].premium_++;
					this.lotMan_.lotRopes_[index].shine_ = true;
					premiumCount--;
				}
			}
			else
			{
				int premiumCount = 1;
				while (premiumCount > 0)
				{
					int index = main.Util.Random(this.lotMan_.lotRopes_.Count);
					if (this.lotMan_.lotRopes_[index].premium_ != 0)
					{
						continue;
					}
					this.lotMan_.lotRopes_[index].premium_ = 1;
					this.lotMan_.lotRopes_[index].shine_ = true;
					premiumCount--;
				}
			}
			this.lotMan_.shake_ = 0;
			this.lotMan_.scissorFrame_ = 0;
			// One scissor is created per prize: num_ distinct rope indices, chosen by retrying.
			// num_ must not exceed the rope count, or the retry loop never ends.
			int length = this.lot_.num_;
			this.lotMan_.scissors_ = new int[length];
			// Pre-filling with -1 stops Search from matching empty slots; with the default 0, rope
			// 0 could never be picked.
			main.Util.ArrayInit(this.lotMan_.scissors_, -1);
			for (int i = 0; i < this.lotMan_.scissors_.Length; i++)
			{
				int rope = main.Util.Random(this.lotMan_.lotRopes_.Count);
				if (main.Util.Search(this.lotMan_.scissors_, rope, 0, -1) != -1)
				{
					// Stepping i back repeats the same slot whenever the rolled rope is already
					// taken.
					i--;
				}
				else
				{
					this.lotMan_.scissors_[i] = rope;
				}
			}
		}
		
		/// <summary>
		/// Resolves the draw that lotteryDecide prepared. It makes one prize per cut rope, in
		/// ascending rope order, lays out the result boxes, charges the draw, moves the prizes into
		/// the store and then autosaves.
		/// </summary>
		private void lotteryRun()
		{
			// The copy leaves scissors_ in pick order for marking the cut ropes later, while
			// sorted gives rope order; for example, {7, 2, 11} becomes {2, 7, 11}.
			int[] sorted = new int[this.lotMan_.scissors_.Length];
			for (int i = 0; i < this.lotMan_.scissors_.Length; i++)
			{
				sorted[i] = this.lotMan_.scissors_[i];
			}
			for (int i = 0; i < sorted.Length - 1; i++)
			{
				for (int j = sorted.Length - 1; j > i; j--)
				{
					if (sorted[j - 1] > sorted[j])
					{
						main.Util.ArrayChange(sorted, j - 1, j);
					}
				}
			}
			java.util.Vector items = new java.util.Vector();
			for (int i = 0; i < sorted.Length; i++)
			{
				int rope = sorted[i];
				// Each prize's tier comes from the cut rope's premium_ value, together with
				// whether the draw is free.
				game.DataPack data = this.lotMan_.MakeLotteryItem(this.lot_, this.lotMan_.lotRopes_[rope].premium_, this.lot_.free_);
				game.ui.LotObject lotObject = new game.ui.LotObject(1, 0, 0, 0, 0);
				lotObject.data_ = data;
				lotObject.x_ = this.view_.GetGameWidth() / 2;
				lotObject.shine_ = this.lotMan_.lotRopes_[rope].shine_;
				lotObject.premium_ = this.lotMan_.lotRopes_[rope].premium_;
				// A first acquisition is flagged on both the data and the box, so DrawGetItemBox
				// shows the acquired mark. Items that IsNeedStoreNew approves also get storeNew_.
				if (data.type_ == game.DataPack.TYPE_ITEM && !data.Get<data.ItemData>().acquired_)
				{
					data.ItemData itemData = data.Get<data.ItemData>();
					itemData.acquired_ = (lotObject.acquire_ = true);
					if (itemData.IsNeedStoreNew())
					{
						itemData.storeNew_ = true;
					}
				}
				if (data.type_ == game.DataPack.TYPE_PARTS && !data.Get<game.Parts>().GetData().acquired_)
				{
					data.Get<game.Parts>().GetData().acquired_ = (lotObject.acquire_ = true);
				}
				if (data.type_ == game.DataPack.TYPE_KIT && !data.Get<game.CarKit>().car_.acquired_)
				{
					data.Get<game.CarKit>().car_.acquired_ = (lotObject.acquire_ = true);
				}
				// A single result keeps x at the centre of the game width.
				if (sorted.Length > 1)
				{
					// Each group of five results takes two rows, three and then two. For example,
					// i = 7 gives column 2 of 3 in row 2, and i = 8 gives column 0 of 2 in row 3.
					int column = i % 5;
					int row = i / 5 * 2;
					int columns = 3;
					if (column >= 3)
					{
						row++;
						column -= 3;
						columns = 2;
					}
					int[] evenlyDivisionArea = this.apdat_.GetEvenlyDivisionArea(5, this.view_.GetGameWidth() - 5, 0, column, columns, true);
					// In two-wide rows the left box moves 15 right and the right box moves 10
					// left.
					if (columns == 2)
					{
						if (column == 0)
						{
							evenlyDivisionArea[2] += 15;
						}
						else
						{
							evenlyDivisionArea[2] -= 10;
						}
					}
					lotObject.x_ = evenlyDivisionArea[2];
					lotObject.y_ = row * 35;
					// Ten or more results lift the whole grid by 42, and five to nine results lift
					// it by 17.
					if (sorted.Length >= 10)
					{
						lotObject.y_ -= 42f;
					}
					else if (sorted.Length >= 5)
					{
						lotObject.y_ -= 17f;
					}
				}
				items.Add(lotObject);
				// Each prize also sits in lotteryGiftBuffer_ until it has been added to the store
				// further down, where it is removed again.
				this.apdat_.lotteryGiftBuffer_.Add(data);
			}
			this.lotMan_.boxes_ = new java.util.Vector();
			this.lotMan_.boxBuffer_ = new java.util.Vector();
			// The result boxes are stored together as a single buffer entry.
			this.lotMan_.boxBuffer_.AddElement(items);
			for (int i = 0; i < this.lotMan_.scissors_.Length; i++)
			{
				int rope = this.lotMan_.scissors_[i];
				// Only the cut ropes get frame_ 1.
				this.lotMan_.lotRopes_[rope].frame_ = 1;
			}
			this.mode_ = 5;
			this.frame_ = 0;
			this.apdat_.PlaySe(52);
			// Payment goes in this order: a free draw is used first and consumed by clearing
			// free_, then one free ticket, and otherwise coin_ medals, which are also counted.
			if (this.lot_.free_)
			{
				this.lot_.free_ = false;
			}
			else if (this.lot_.GetFreeTicketsNum() > 0)
			{
				data.ItemData freeTicket = this.lot_.GetFreeTicket();
				freeTicket.SubStock(1);
			}
			else
			{
				int coin = this.lot_.coin_;
				main.Counter.CountUp(main.Counter.Type.Lottery, coin, this.lot_);
				this.apdat_.SubMedal(coin, 4, new int[0]);
			}
			// Items are added one at a time, parts with true and kits on their own, and each one's
			// new_ flag is cleared.
			game.Store instance = game.Store.GetInstance();
			for (int i = 0; i < items.Size(); i++)
			{
				game.ui.LotObject box = (game.ui.LotObject)items.ElementAt(i);
				game.DataPack pack = box.data_;
				if (pack.type_ == game.DataPack.TYPE_ITEM)
				{
					data.ItemData itemData = pack.Get<data.ItemData>();
					instance.Add(itemData, 1);
					itemData.new_ = false;
				}
				else if (pack.type_ == game.DataPack.TYPE_PARTS)
				{
					game.Parts parts = pack.Get<game.Parts>();
					instance.Add(parts, true);
					parts.GetData().new_ = false;
				}
				else if (pack.type_ == game.DataPack.TYPE_KIT)
				{
					game.CarKit carKit = pack.Get<game.CarKit>();
					instance.Add(carKit);
					carKit.car_.new_ = false;
				}
				this.apdat_.lotteryGiftBuffer_.Remove(pack);
			}
			// Saving comes after both the payment and the store changes.
			this.apdat_.AutoSave();
		}
		
		/// <summary>
		/// Draws the card for lotteries_[item.Index]: its background, a badge chosen by draw count,
		/// and then a price area.
		/// </summary>
		private void LotterySelectRender(Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item)
		{
			this.apdat_.resLottery_.DrawSeb(g, x, y, 22);
			data.LotData lotData = this.lotMan_.lotteries_[item.Index];
			int drawX = x + width / 2;
			int drawY = y + 10;
			// The badge is translated and then scaled at half size, and the two pops run in
			// reverse order.
			g.PushMatrix(Matrix.TranslateTemporary(drawX, drawY));
			g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
			// The badge frame is 0 for num_ 1, 1 for num_ 5 and 2 for any other count.
			int frame = 0;
			if (lotData.num_ == 1)
			{
				frame = 0;
			}
			else if (lotData.num_ == 5)
			{
				frame = 1;
			}
			else
			{
				frame = 2;
			}
			this.apdat_.resLottery_.DrawSebAnchor(g, 0f, 0f, 25, frame, 2);
			g.PopMatrix();
			g.PopMatrix();
			// The price area follows the same priority as payment: a free draw first, then
			// tickets, then coins.
			if (lotData.free_)
			{
				g.PushMatrix(Matrix.TranslateTemporary(x + width / 2, y + height / 2 + 13));
				g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
				this.apdat_.resLottery_.DrawSebAnchor(g, 0f, 0f, 27, 0, 34);
				this.apdat_.resLottery_.DrawSebAnchor(g, 0f, 0f, 27, 1, 34);
				g.PopMatrix();
				g.PopMatrix();
			}
			else if (lotData.GetFreeTicketsNum() > 0)
			{
				data.ItemData freeTicket = lotData.GetFreeTicket();
				this.apdat_.DrawIcon(g, x + width / 2 - 25, y + height - 23, freeTicket, false);
				int ticketX = x + width - 30;
				int ticketY = y + height - 20;
				// This draws 1 right-anchored and the owned ticket count left-anchored, on either
				// side of frame 10 of sprite 95.
				this.apdat_.DrawNumImage(g, 95, 1L, ticketX - 5, ticketY, 0, 4);
				this.apdat_.DrawNumImage(g, 95, lotData.GetFreeTicketsNum(), ticketX + 5, ticketY, 0, 0);
				this.apdat_.resCom_.DrawSebAnchor(g, ticketX, ticketY, 95, 10, 2);
			}
			else
			{
				// The block width is 14 for the medal plus the digit width times the digit count.
				// For example, 300 coins with a 10 px digit width gives 44, so the block starts 22
				// left of centre.
				int priceWidth = 14 + this.apdat_.resCom_.seb[92].GetBoundingRect()[2] * main.Util.GetNumFigures(lotData.coin_);
				drawX = x + width / 2 - priceWidth / 2;
				drawY = y + height - 22;
				this.apdat_.DrawMedal(g, drawX, drawY, 0.38f);
				this.apdat_.DrawNumImage(g, 92, lotData.coin_, drawX + 14, drawY, 0, 0);
			}
		}
		
		/// <summary>
		/// Returns the first entry of the first row whose later entries contain menu, or -1 if none
		/// does. A row's own first entry is not searched, so a top menu returns -1 unless another
		/// row lists it.
		/// </summary>
		public int GetParentMenu(int menu)
		{
			for (int i = 0; i < SubForm.MENU_HIERARCHY.Length; i++)
			{
				for (int j = 1; j < SubForm.MENU_HIERARCHY[i].Length; j++)
				{
					if (SubForm.MENU_HIERARCHY[i][j] == menu)
					{
						return SubForm.MENU_HIERARCHY[i][0];
					}
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Two menus are connected when they are equal, or when one heads a row that also contains
		/// the other. The search starts at index 0, so it includes the head itself.
		/// </summary>
		public bool CheckConnectMenu(int menu1, int menu2)
		{
			if (menu1 == menu2)
			{
				return true;
			}
			for (int i = 0; i < SubForm.MENU_HIERARCHY.Length; i++)
			{
				if (SubForm.MENU_HIERARCHY[i][0] == menu1 && main.Util.Search(SubForm.MENU_HIERARCHY[i], menu2, 0, -1) != -1)
				{
					return true;
				}
				if (SubForm.MENU_HIERARCHY[i][0] == menu2 && main.Util.Search(SubForm.MENU_HIERARCHY[i], menu1, 0, -1) != -1)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Only visible guides whose parameter 0 is 0 take part here, and each one is tested
		/// against its target menu in parameter 1.
		/// </summary>
		public bool CheckConnectMenuGuide(int menu)
		{
			for (int i = 0; i < this.apdat_.touchGuide_.Length; i++)
			{
				if (this.apdat_.IsTouchGuideVisible(i))
				{
					if (main.AppData.TOUCHGUIDE_PARAMS[i][0] == 0)
					{
						if (this.CheckConnectMenu(main.AppData.TOUCHGUIDE_PARAMS[i][1], menu))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first guide whose target menu matches, whether or not it is visible.
		/// TOUCHGUIDE_PARAMS needs at least as many rows as touchGuide_.
		/// </summary>
		public int GetGuideId(int menu)
		{
			for (int i = 0; i < this.apdat_.touchGuide_.Length; i++)
			{
				if (main.AppData.TOUCHGUIDE_PARAMS[i][1] == menu)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Draws a cell for car development. In mode_ 0 it lists cars from dataTable_[0], and in
		/// mode_ 1 it lists drives from dataTable_[1]; list1_ holds the chosen index for each mode.
		/// </summary>
		public void CreateCarRender(Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item)
		{
			bool selected = item.Index == this.list1_[this.mode_];
			if (selected)
			{
				g.SetColor(main.AppData.COLOR_SELECT_BG);
				g.FillRect(x, y, width, height);
			}
			// The defaults are the currently chosen car and drive, so a drive cell in mode 1 is
			// priced with the chosen car.
			game.CarKit carKit = this.dataTable_[0].List[this.list1_[0]].Get<game.CarKit>();
			data.CarData carData = this.dataTable_[0].List[this.list1_[0]].Get<data.CarData>();
			data.DriveData driveData = this.dataTable_[1].List[this.list1_[1]].Get<data.DriveData>();
			game.DataPack dataPack = this.dataTable_[this.mode_].List[item.Index];
			long cost = 0L;
			if (this.mode_ == 0)
			{
				carKit = dataPack.Get<game.CarKit>();
				carData = dataPack.Get<data.CarData>();
				// Drive id -1 is passed when pricing a car on its own.
				cost = this.apdat_.GetDevelopCarCost(dataPack, -1);
			}
			if (this.mode_ == 1)
			{
				driveData = dataPack.Get<data.DriveData>();
				cost = this.apdat_.GetDevelopCarCost(this.dataTable_[0].List[this.list1_[0]], driveData.id_);
			}
			string name = string.Empty;
			if (this.mode_ == 0)
			{
				name = ((carKit != null) ? carKit.GetName(false) : this.dataTable_[this.mode_].List[item.Index].GetName());
			}
			else
			{
				name = this.dataTable_[this.mode_].List[item.Index].GetName();
			}
			int centerX = x + width / 2;
			int carY = y + height - 26;
			if (this.mode_ == 0)
			{
				if (carKit != null)
				{
					this.apdat_.DrawKit(g, centerX, carY + 2, carKit, 0.84f, true, true);
				}
				else
				{
					// A pack without a kit is drawn from its CarData through PaintCar, animated by
					// loopCounter_.
					this.apdat_.DrawCar(g, centerX, carY, new PaintCar(carData, 3, -1, -1, false, 0, 0, 0, 0).SetLoop(this.loopCounter_), 0, -1);
				}
				// Kits with opt_[0] above 1 show that count at the top left.
				if (carKit != null && dataPack != null && dataPack.opt_[0] > 1)
				{
					this.apdat_.DrawNumImage(g, 26, ":", dataPack.opt_[0], string.Empty, x, y + 14, 1f, 0x40);
				}
				if (this.mode_ == 0 && carKit != null && this.apdat_.CheckWorkEvolution(carKit))
				{
					this.apdat_.DrawWorkEvolutionMark(g, x, y + height - 21, carKit, 0x40);
				}
			}
			else if (this.mode_ == 1)
			{
				this.apdat_.resGame_.DrawSebAnchor(g, centerX, carY + 8, 18, driveData.id_, 66);
			}
			g.PushFont(8);
			int textY = y + height - 10 - 8;
			g.SetColor(0x3c, 200, 100);
			main.Util.DrawTextShadow(g, name, x, textY, width, Graphics.GetColorOfRGB(30, 30, 30), 2);
			textY += 9;
			// The text colour is chosen in layers: the default, then the selection colour, then
			// red if cost can't be afforded, which overrides both.
			g.SetColor(30, 30, 30);
			if (selected)
			{
				g.SetColor(main.AppData.COLOR_SELECT_TEXT);
			}
			if (!this.apdat_.CheckMoney(cost))
			{
				g.SetColor(0xff, 0, 0);
			}
			string price = YEN(cost);
			if (this.mode_ == 0)
			{
				// When more than one drive has state_ 1, a suffix mark is added to the car's
				// price.
				int driveCount = 0;
				for (int j = 0; j < this.apdat_.driveData_.Length; j++)
				{
					if (this.apdat_.driveData_[j] != null && this.apdat_.driveData_[j].state_ == 1)
					{
						driveCount++;
					}
				}
				if (driveCount > 1)
				{
					price += "～";
				}
			}
			g.DrawString(price, x + width / 2, textY, 0x2);
			g.PopFont();
		}
		
		/// <summary>
		/// Draws a command button for the part at page_ in ary1_. A positive GetCommandInfo value
		/// enables it, and a disabled button is drawn inside blend mode 3, which is popped after
		/// the icon.
		/// </summary>
		public void PartsCommandRender(Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item)
		{
			game.Parts parts = (game.Parts)this.ary1_.ElementAt(this.page_);
			int command = this.commands_[item.Index];
			bool guide = false;
			int commandInfo = this.GetCommandInfo(parts, command, out guide);
			bool enabled = commandInfo > 0;
			if (!enabled)
			{
				g.PushBlendMode(3, 0);
			}
			this.apdat_.resGame_.DrawSeb(g, x, y, 84, command);
			int iconX = 14;
			int iconY = 15;
			// An enabled command 8 also shows the part's purchase price.
			if (command == 8 && enabled)
			{
				this.apdat_.resGame_.DrawSeb(g, x + iconX, y + iconY, 85, command);
				long purchasePrice = parts.GetPurchasePrice();
				g.PushFont(7);
				g.SetColor(byte.MaxValue, byte.MaxValue, 128);
				main.Util.DrawStringShadow(g, YEN(purchasePrice), x + 18, y + 26, Graphics.GetColorOfRGB(30, 30, 30), 2);
				g.PopFont();
			}
			else
			{
				this.apdat_.resGame_.DrawSeb(g, x + iconX, y + iconY, 85, command);
			}
			if (!enabled)
			{
				g.PopBlendMode();
			}
			if (enabled)
			{
				// Clipping is cleared only while the guide is drawn, so the guide can reach
				// outside the cell, and PopClip restores it.
				g.PushClip();
				g.ClearClip();
				if (guide)
				{
					this.apdat_.DrawTouchGuide(g, x + width / 2, y + 7, 2);
				}
				g.PopClip();
			}
		}
		
		/// <summary>
		/// Draws a command button for the garage car at list1_[page_]. It uses the same enabled and
		/// dimmed scheme as the parts buttons, plus extra counts and costs.
		/// </summary>
		public void GarageCommandRender(Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item)
		{
			game.Car car = this.apdat_.garage_[this.list1_[this.page_]];
			int command = this.commands_[item.Index];
			bool guide = false;
			int commandInfo = this.GetCommandInfo(car, command, out guide);
			bool enabled = commandInfo > 0;
			if (!enabled)
			{
				g.PushBlendMode(3, 0);
			}
			this.apdat_.resGame_.DrawSeb(g, x, y, 84, command);
			int iconX = 14;
			int iconY = 15;
			// The command 4 icon sits 2 px further left.
			if (command == 4)
			{
				iconX = 12;
			}
			if (command == 3 && enabled)
			{
				// The number of icons comes from Graph.Easing applied to the analyze value. Each
				// copy is 3 px left of the next, so for a count of 3 the offsets are -6, -3 and 0.
				int count = Graph.Easing(1, 3, 100, commandInfo, 0);
				for (int i = 0; i < count; i++)
				{
					this.apdat_.resGame_.DrawSeb(g, x + iconX + (i - count + 1) * 3, y + iconY, 85, command);
				}
				g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f).PostTranslate(x + 24, y + height - 8));
				this.apdat_.DrawNumImage(g, 127, string.Empty, commandInfo, ";", 0f, 0f, 0f, 66);
				g.PopMatrix();
			}
			else if (command == 8 && enabled)
			{
				this.apdat_.resGame_.DrawSeb(g, x + iconX, y + iconY, 85, command);
				int salePrice = car.GetSalePrice();
				g.PushFont(7);
				g.SetColor(byte.MaxValue, byte.MaxValue, 128);
				main.Util.DrawStringShadow(g, YEN(salePrice), x + 18, y + 26, Graphics.GetColorOfRGB(30, 30, 30), 2);
				g.PopFont();
			}
			else
			{
				this.apdat_.resGame_.DrawSeb(g, x + iconX, y + iconY, 85, command);
			}
			// The repair button shows the cost: for state_ 5 a coin sprite with number set 92, and
			// otherwise sprite 45 with number set 139.
			if (command == 1 && enabled)
			{
				if (car.state_ == 5)
				{
					g.PushMatrix(Matrix.ScaleTemporary(0.25f, 0.25f, 0f, 0f).PostTranslate(x + 10, y + height - 15));
					this.apdat_.resCom_.DrawSebAnchor(g, 0f, 0f, 91, 1, 66);
					g.PopMatrix();
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f).PostTranslate(x + 10, y + height - 8));
					this.apdat_.DrawNumImage(g, 92, commandInfo, 0f, 0f, 0, 66);
					g.PopMatrix();
				}
				else
				{
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f).PostTranslate(x + 10, y + height - 15));
					this.apdat_.resCom_.DrawSebAnchor(g, 0f, 0f, 45, 1, 66);
					g.PopMatrix();
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f).PostTranslate(x + 10, y + height - 8));
					this.apdat_.DrawNumImage(g, 139, commandInfo, 0f, 0f, 0, 66);
					g.PopMatrix();
				}
			}
			if (!enabled)
			{
				g.PopBlendMode();
			}
			if (enabled)
			{
				g.PushClip();
				g.ClearClip();
				if (guide)
				{
					this.apdat_.DrawTouchGuide(g, x + width / 2, y + 7, 2);
				}
				g.PopClip();
			}
		}
		
		/// <summary>
		/// Draws round item.Index of the entry at list1_[page_]: the course chart, a circuit icon,
		/// the round label, the place name and the road type.
		/// </summary>
		public void GrandprixRender(Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item)
		{
			data.EntryData entryData = this.apdat_.entryData_[this.list1_[this.page_]];
			data.CircuitData circuitData = this.apdat_.circuitData_[entryData.circuits_[item.Index][0]];
			kairo.unity.ui.Image chart = circuitData.GetChart(false);
			int[] mapInfo = this.apdat_.mapInfo_[circuitData.course_][circuitData.stage_];
			// The source size in mapInfo[3] and [4] is scaled by ClampMax of the two width ratios.
			// The chart is centred on width / 2 vertically as well, plus 10.
			float scale = main.AppData.ClampMax(width / (float)mapInfo[3], width / (float)mapInfo[4]);
			int chartWidth = (int)(mapInfo[3] * scale);
			int chartHeight = (int)(mapInfo[4] * scale);
			int chartX = x + width / 2 - chartWidth / 2;
			int chartY = y + width / 2 - chartHeight / 2 + 10;
			// mapInfo[1] to [4] give the source rectangle within the chart image.
			g.DrawScaledImage(chart, chartX, chartY, chartWidth, chartHeight, mapInfo[1], mapInfo[2], mapInfo[3], mapInfo[4]);
			g.PushFont(8);
			int textY = y + height - 19;
			g.PushMatrix(Matrix.TranslateTemporary(x + width / 2 - 10 - 2, y + 1));
			g.PushMatrix(Matrix.ScaleTemporary(0.7f, 0.7f, 0f, 0f));
			this.apdat_.DrawCircuitIcon(g, 0, 0, entryData, circuitData, false);
			g.PopMatrix();
			g.PopMatrix();
			g.SetColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
			// Round labels count from 1, so index 0 shows "R1".
			g.DrawString("R" + (item.Index + 1), x + width / 2 + 2 - 2, y + 1);
			g.SetColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
			g.DrawText(circuitData.place_, x - 4, textY, width + 8, 2);
			textY += 10;
			// The road type picks both the name, offset by 22 into SPECKNAMES, and the colour from
			// ROADTYPECOLORS.
			string roadName = data.CarData.SPECKNAMES[22 + entryData.GetRoad(item.Index)];
			g.SetColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
			g.DrawStringBold(roadName, x + width / 2, textY, data.ChipModel.ROADTYPECOLORS[entryData.GetRoad(item.Index)], 2);
			g.PopFont();
		}
		
		/// <summary>
		/// Returns 0 to disable a car command and a positive count, cost or 1 to enable it, and
		/// sets tguide when a touch guide should be shown. The guards run first: a car in
		/// development blocks everything, state_ 5 allows only 1 and 8, and a lock blocks 8.
		/// </summary>
		public int GetCommandInfo(game.Car car, int cmd, out bool tguide)
		{
			tguide = false;
			if (car.IsDevelop())
			{
				return 0;
			}
			if (car.state_ == 5 && cmd != 1 && cmd != 8)
			{
				return 0;
			}
			if (car.lock_ && cmd == 8)
			{
				return 0;
			}
			if (cmd == 0)
			{
				if (this.apdat_.Check(0x80000))
				{
					return 1;
				}
				return 0;
			}
			else if (cmd == 2)
			{
				game.Store instance = game.Store.GetInstance();
				System.Collections.Generic.List<game.Car> cars = this.apdat_.GetCars();
				// The count is the other cars, meaning the total minus this car, plus the kits
				// plus the stock items passing Check(4). For example, 3 cars, 2 kits and 1 item
				// give 2 + 2 + 1 = 5.
				int count = cars.Count - 1 + instance.kits_.Count;
				foreach (game.DataPack dataPack in instance.stock_)
				{
					if (dataPack.type_ == game.DataPack.TYPE_ITEM && dataPack.Get<data.ItemData>().Check(4))
					{
						count++;
					}
				}
				// Only when that count is 0 does a composable part on the car, together with any
				// part in stock, still enable the command, returning 1 without a guide.
				if (count == 0)
				{
					for (int i = 0; i < car.parts_.Length; i++)
					{
						game.Parts parts = car.parts_[i];
						if (parts == null || !parts.IsCompose())
						{
							continue;
						}
						foreach (game.DataPack stock in instance.stock_)
						{
							if (stock.type_ == game.DataPack.TYPE_PARTS)
							{
								return 1;
							}
						}
					}
				}
				if (count > 0 && this.apdat_.IsTouchGuide(15))
				{
					tguide = true;
				}
				return count;
			}
			else if (cmd == 1)
			{
				// A state_ 5 car returns its coin cost and any other car its repair points, so a
				// result of 0 disables repair.
				if (car.state_ == 5)
				{
					return car.GetRepairCoin();
				}
				return car.GetRepairPoint();
			}
			else if (cmd == 3)
			{
				if (!this.apdat_.Check(0x20000))
				{
					return 0;
				}
				int analyzeValue = car.GetAnalyzeValue();
				// Guide 18 is shown only for the car whose id equals save_.ints[90].
				if (analyzeValue > 0 && this.apdat_.IsTouchGuide(18) && car.id_ == this.apdat_.save_.ints[90])
				{
					tguide = true;
				}
				return analyzeValue;
			}
			else
			{
				// Every other command is enabled, except command 5, which requires the car to pass
				// entry_'s qualification check.
				if (cmd != 5)
				{
					return 1;
				}
				return this.entry_.CheckQualification(car) ? 1 : 0;
			}
		}
		
		/// <summary>
		/// Follows the same contract for a part: 0 disables the command, and a positive value
		/// enables it or gives a count.
		/// </summary>
		public int GetCommandInfo(game.Parts parts, int cmd, out bool tguide)
		{
			tguide = false;
			if (cmd == 2)
			{
				game.Store instance = game.Store.GetInstance();
				int count = 0;
				foreach (game.DataPack dataPack in instance.stock_)
				{
					if (dataPack.type_ == game.DataPack.TYPE_PARTS)
					{
						count++;
					}
					else if (dataPack.type_ == game.DataPack.TYPE_ITEM && dataPack.Get<data.ItemData>().Check(4))
					{
						count++;
					}
				}
				// A part that can't be composed disables command 2 whatever is in stock.
				if (!parts.IsCompose())
				{
					count = 0;
				}
				if (count > 0 && this.apdat_.IsTouchGuide(24))
				{
					tguide = true;
				}
				return count;
			}
			if (cmd == 9)
			{
				// Command 9 returns the evolution count only when CheckWorkEvolution(parts) is
				// false, and 0 otherwise.
				if (!this.apdat_.CheckWorkEvolution(parts))
				{
					return parts.GetEvolutionParts().Count;
				}
				return 0;
			}
			else
			{
				// This is a reference comparison, so command 6 is disabled when the paged part is
				// the same object as parts_.
				if (cmd == 6 && this.parts_ == this.ary1_.ElementAt(this.page_))
				{
					return 0;
				}
				return 1;
			}
		}
		
		/// <summary>
		/// Maps the type_ pairs 99/100, 101/102 and 103/104 to phases 0, 1 and 2, and any other
		/// type to -1.
		/// </summary>
		private int GetDevCarPhase()
		{
			if (this.type_ == TYPE_DESIGNER_SELECT || this.type_ == TYPE_DESIGN)
			{
				return 0;
			}
			if (this.type_ == TYPE_EXPERIMENTER_SELECT || this.type_ == TYPE_EXPERIMENT)
			{
				return 1;
			}
			if (this.type_ == TYPE_TESTER_SELECT || this.type_ == TYPE_TEST)
			{
				return 2;
			}
			return -1;
		}
		
		public string GetPhaseText(int id)
		{
			string name = this.car_.GetData().name_;
			string driveName = this.car_.GetDrive().name_;
			int devCarPhase = this.GetDevCarPhase();
			// The phase is clamped to the last index of the row; for example, phase 2 in a row of
			// two entries gives 1.
			devCarPhase = main.AppData.ClampMax(devCarPhase, SubForm.PHASE_STR[id].Length - 1);
			// An empty phase string falls back to entry 0. The car name and drive name are joined
			// with a tab as the text arguments.
			if (SubForm.PHASE_STR[id][devCarPhase].Length > 0)
			{
				return LT(SubForm.PHASE_STR[id][devCarPhase], name + "\t" + driveName);
			}
			return LT(SubForm.PHASE_STR[id][0], name + "\t" + driveName);
		}
		
		/// <summary>
		/// Ends every queued work task first, and the loop relies on EndWorkTask shrinking
		/// workTask_. Type 0 then fires event 311 and stops, type 1 only stops, and any other type
		/// is left running.
		/// </summary>
		public void LaboTaskFinish(game.map.Building building)
		{
			game.LaboTask laboTask = building.laboTask_;
			while (laboTask.workTask_.Size() > 0)
			{
				laboTask.EndWorkTask();
			}
			if (laboTask.type_ == 0)
			{
				data.TechnologyData technologyData = laboTask.target_.Get<data.TechnologyData>();
				// The event text is the technology name and the next level, joined with a tab, so
				// level 2 sends name + "\t3"; the technology id goes in the int array.
				this.apdat_.ExecEvent(311, technologyData.name_ + "\t" + (technologyData.level_ + 1), new int[1]
				{
				technologyData.id_
				});
				laboTask.Stop();
				return;
			}
			if (laboTask.type_ == 1)
			{
				laboTask.Stop();
			}
		}
	}
}
