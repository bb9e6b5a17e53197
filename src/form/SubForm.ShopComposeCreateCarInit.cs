/*
 * Sets up the per-screen state of a SubForm, with one Init method per screen type. Each method
 * fills shared fields such as dataList_, dataTable_, ary1_, list1_ to list5_, tabs_ and swipeBox_
 * for the drawing and input code to read later. Several methods gather entries from the store,
 * garage or data tables, give each entry a numeric sort key, then run a bubble sort that swaps the
 * key and the entry together. Result and reward screens share one pattern: five resource slots,
 * event id 2 started through SetEvent(0), and jingle 5. Many methods depend on fields set before
 * they run, such as type_, arg1_, select_, car_, parts_, store_, chara_ and list4_.
 */
using System;
using kairo.unity.graphics;
using kairo.unity.ui;
using game;
using data;
using game.map;
using System.Collections.Generic;
using game.ui;
using kairo.unity.util;
using main;
using java.lang;
using java.util;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		// TYPE_CAR_SHOP, TYPE_ITEM_SHOP, TYPE_TREASURE_SHOP, TYPE_PAWN_SHOP
		private void TYPE_CAR_SHOP_Init()
		{
			// Shop index for GetShopItems: 0 for the car shop and the default, 1 for the item
			// shop, 2 for the treasure shop.
			int shopType = 0;
			if (type_ == TYPE_ITEM_SHOP) shopType = 1;
			if (type_ == TYPE_TREASURE_SHOP) shopType = 2;

			dataList_ = new List<DataPack>();
			bool dataNew = false;
			if (type_ == TYPE_PAWN_SHOP)
			{
				// Indexed by item id_ and sized to the item table. Repeated type-4 stock collapses
				// into the first listed pack, and num_ counts the copies.
				DataPack[] pawnItems = new DataPack[apdat_.itemData_.Length];
				List<int> sorts = new List<int>();
				List<DataPack> unstored = apdat_.store_.GetStocks();
				for (int i = 0; i < unstored.Count; i++)
				{
					DataPack d = unstored[i];
					// Only types 4, 1 and 9 are listed. Every listed entry adds exactly one key,
					// so sorts stays index-aligned with dataList_.
					if (d.type_ == DataPack.TYPE_ITEM)
					{
						ItemData dd = d.Get<ItemData>();
						if (pawnItems[dd.id_] != null)
						{
							pawnItems[dd.id_].num_++;
							continue;
						}
						pawnItems[dd.id_] = new DataPack(d);
						dataList_.Add(pawnItems[dd.id_]);
						// Items use sort_ as is, while parts and kits add 1000 so they follow
						// items. A new_ entry subtracts 100000 and moves ahead of all others. For
						// example, an item with sort_ 5 gives 5, a part with sort_ 5 gives 1005,
						// and a new part gives -98995.
						int sort = 0 + dd.sort_;
						if (dd.new_) sort -= 100000;
						sorts.Add(sort);
					}
					if (d.type_ == DataPack.TYPE_PARTS)
					{
						PartsData gameData = d.Get<Parts>().GetData();
						dataList_.Add(new DataPack(d.Get<Parts>()));
						int sort = 1000 + gameData.sort_;
						if (gameData.new_) sort -= 100000;
						sorts.Add(sort);
					}
					if (d.type_ == DataPack.TYPE_KIT)
					{
						CarData gameData = d.Get<CarKit>().GetData();
						dataList_.Add(new DataPack(d.Get<CarKit>()));
						int sort = 1000 + gameData.sort_;
						if (gameData.new_) sort -= 100000;
						sorts.Add(sort);
					}
				}
				// Bubble sort from the end that swaps key and entry in step. Equal keys are never
				// swapped, so stock order holds among ties.
				for (int i = 0; i < dataList_.Count - 1; i++)
				{
					for (int j = dataList_.Count - 1; j > i; j--)
					{
						if (sorts[j - 1] > sorts[j])
						{
							int t = sorts[j];
							sorts[j] = sorts[j - 1];
							sorts[j - 1] = t;
							DataPack tt = dataList_[j];
							dataList_[j] = dataList_[j - 1];
							dataList_[j - 1] = tt;
						}
					}
				}
			}
			else
			{
				apdat_.GetShopItems(shopType, out dataNew, dataList_);
			}
			if (type_ == TYPE_CAR_SHOP || type_ == TYPE_ITEM_SHOP)
			{
				// Inserted after loading and sorting, so this pack is always first in the car and
				// item shops.
				dataList_.Insert(0, new DataPack(0));		// ガレージへ
			}

			List<DataPack> sub = new List<DataPack>();
			// With arg1_ 1, the treasure shop keeps only sale-parts items.
			if (type_ == TYPE_TREASURE_SHOP && arg1_ == 1)
			{
				foreach (DataPack p in dataList_)
				{
					if (p != null && p.type_ == DataPack.TYPE_ITEM && p.Get<ItemData>().category_ == (int)ItemData.CATEGORY.SALE_PARTS)
					{
						sub.Add(p);
					}
				}
			}

			// A non-zero arg1_ picks one item category: 1 point reset, 2 supply, 3 metal. Only
			// type-4 packs can pass.
			if (type_ == TYPE_ITEM_SHOP && arg1_ != 0)
			{
				foreach (DataPack p in dataList_)
				{
					if (p != null && p.type_ == DataPack.TYPE_ITEM)
					{
						ItemData g = p.Get<ItemData>();
						
						if ((
							(arg1_ == 1 && g.category_ == (int)ItemData.CATEGORY.POINT_RESET)
						 || (arg1_ == 2 && g.category_ == (int)ItemData.CATEGORY.SUPPLY)		// 補給品
						 || (arg1_ == 3 && g.category_ == (int)ItemData.CATEGORY.METAL)
						))
						{
							sub.Add(p);
						}
					}
				}
			}
			// A filter that matches nothing leaves the full list in place instead of an empty one.
			if (sub.Count > 0)
			{
				dataList_ = sub;
			}

			// Built after filtering, so the table and swipe list show the final list.
			dataTable_ = MakeDataTable(dataList_);

			MakeDataTableSwipe();

			scrollMax_ = 6;
			if (type_ == TYPE_TREASURE_SHOP) scrollMax_++;

			// Each shop takes its keeper from characters_ 6, 7 or 8 and its event row from
			// SHOPEVENTTABLE. The pawn shop keeps the chara_ set before this call, so chara_ must
			// not be null there.
			if (type_ == TYPE_CAR_SHOP) { chara_ = apdat_.characters_[6]; list5_ = SHOPEVENTTABLE[0];}
			if (type_ == TYPE_ITEM_SHOP) { chara_ = apdat_.characters_[7]; list5_ = SHOPEVENTTABLE[1]; }
			if (type_ == TYPE_TREASURE_SHOP) { chara_ = apdat_.characters_[8]; list5_ = SHOPEVENTTABLE[2]; }

			if (type_ == TYPE_PAWN_SHOP) { 
				// The pawn shop builds its own row, the same length as a shop row and filled with
				// -1 for no event. Only slots 1 and 3 are set, and only when the keeper is
				// character 6 or 7.
				list5_ = new int[SHOPEVENTTABLE[0].Length];
				Util.ArrayInit(list5_, -1);
				if (chara_.id_ == 6)
				{
					list5_[1] = 282;
					list5_[3] = 283;
				}
				if (chara_.id_ == 7)
				{
					list5_[1] = 289;
					list5_[3] = 290;
				}
			}
			// Slot 0 is an opening event that runs until CheckAlreadyEvent reports it done. After
			// that, slot 1 runs on each plain entry (arg1_ 0). For the pawn shop, slot 0 is always
			// -1, so only slot 1 can fire.
			if (list5_[0] != -1 && !apdat_.CheckAlreadyEvent(list5_[0]))
			{
				apdat_.ExecEvent(list5_[0]);
			}
			else
			{
				if (list5_[1] != -1 && arg1_ == 0) apdat_.ExecEvent(list5_[1]);
			}
		}

		// 
		private void TYPE_GIFT_Init()
		{
			// Both gift types also pick the presenting character: character 8 for TYPE_WAIRO_GIFT
			// and the sponsor's character for sponsor rewards. Other types keep chara_ as it was.
			resEvents_ = new ResourceManager[5];
			eventIds_ = new int[]{ 2 };
			SetEvent(0);
			jingle_ = 5;

			if (type_ == TYPE_WAIRO_GIFT) chara_ = apdat_.characters_[8];
			if (type_ == TYPE_SPONSOR_REWARDS) chara_ = apdat_.characters_[sponsor_.character_];
		}

		// 
		private void TYPE_BUILD_Init()
		{
			// グループ分け
			Vector[] ary = new Vector[3];
			for (int i = 0; i < ary.Length; i++)
			{
				ary[i] = new Vector();
			}
			// Only chip models in the USE state that pass Check(TYPE_MATCHRACE_RESULT) are
			// grouped. A negative category_ is clamped into group 0.
			for (int i = 0; i < apdat_.chipModels_.Length; i++)
			{
				if (apdat_.chipModels_[i] == null || apdat_.chipModels_[i].state_ != (int)ChipModel.STATE.USE)
				{
					continue;
				}
				ChipModel m = apdat_.chipModels_[i];
				if (!m.Check(TYPE_MATCHRACE_RESULT))
				{
					continue;
				}
				int j = AppData.ClampMin(m.category_, 0);
				ary[j].AddElement(new JInteger(i));
			}
			// ソート
			for (int i = 0; i < ary.Length; i++)
			{
				// Bubble sort of each group's chip-model indices by the models' sort_, ascending.
				Vector ary2 = ary[i];
				for (int j = 0; j < ary2.Size() - 1; j++)
				{
					for (int k = ary2.Size() - 1; k > j; k--)
					{
						if (apdat_.chipModels_[((JInteger)ary2.ElementAt(k - 1)).IntValue()].sort_
						> apdat_.chipModels_[((JInteger)ary2.ElementAt(k)).IntValue()].sort_)
						{
							object t = ary2.ElementAt(k);
							ary2.SetElementAt(ary2.ElementAt(k - 1), k);
							ary2.SetElementAt(t, k - 1);
						}
					}
				}
			}

			// Flag 64 decides whether group 0 gets a build-all entry as well as the back entry.
			bool allbuild = apdat_.Check(64);
			
			buildList_ = new int[3][][];
			for (int i = 0; i < ary.Length; i++)
			{
				int sp = 0;
				if (i == 0)
				{
					if (allbuild)	sp = 2;		// 戻るとすべて建設つける
					else			sp = 1;		// 戻るつける
				}
				// sp leading slots in group 0 are left empty for menu entries, and each model
				// entry is {stock count, chip model index}.
				buildList_[i] = new int[ary[i].Size() + sp][];
				for (int j = 0; j < ary[i].Size(); j++)
				{
					int tableId = ((JInteger)ary[i].ElementAt(j)).IntValue();
					buildList_[i][j + sp] = new int[]{ apdat_.chipModels_[tableId].GetStockNum(), tableId };
				}
			}
			// Moves the reserved slots between models. With allbuild, [_, _, m0, m1, m2...]
			// becomes [m0, back, m1, build-all, m2...]. Without it, [_, m0, m1...] becomes [m0,
			// back, m1...]. Group 0 therefore needs at least two models when allbuild is set and
			// one otherwise.
			if (allbuild)
			{
				buildList_[0][0] = buildList_[0][2];
				buildList_[0][1] = new int[]{ -1 };		// 戻る
				buildList_[0][2] = buildList_[0][3];
				buildList_[0][3] = new int[]{ -2 };		// すべて建設
			}
			else
			{
				buildList_[0][0] = buildList_[0][1];
				buildList_[0][1] = new int[]{ -1 };		// 戻る
			}
			buildCategory_ = 0;
		}

		// 
		private void TYPE_STORE_Init()
		{
			// ウィンドウの除去
			ResetStoreWindow();

			if (type_ == TYPE_STORE)
			{
				popupPanel_ = new PopupPanel();
				// Horizontal position is half the game width minus a third of it. For example, a
				// width of 30 gives 15 - 10 = 5.
				popupPanel_.Open(view_.GetGameWidth() / 2 - view_.GetGameWidth() / 3, view_.GetGameHeight() - 3, false);
				popupPanel_.Add(new PopupPanel.PopupType[]{ PopupPanel.PopupType.Store, PopupPanel.PopupType.Item, PopupPanel.PopupType.Parts, PopupPanel.PopupType.Kit });
			}
			
			if (type_ == TYPE_STORE || type_ == TYPE_EVOLUTION_SELECT)
			{
				MakeDataTableSwipe();
			}
			if (type_ == TYPE_EVOLUTION_SELECT)
			{
				// Evolution select clears touch guide 22 (18 + 4).
				apdat_.ClearTouchGuide(18 + 4);
			}
		}

		// 
		private void TYPE_UPGRADE_FINISH_Init()
		{
			resEvents_ = new ResourceManager[5];
			eventIds_ = new int[]{ 2 };
			SetEvent(0);
			jingle_ = 5;
		}

		// 
		private void TYPE_BUILD_INFO_Init()
		{
			// A building's model takes priority over a map chip's. If both are null, chipModel_
			// keeps its previous value.
			if (building_ != null){
				chipModel_ = building_.model_;
			}else if (mapchip_ != null){
				chipModel_ = mapchip_.GetModel();
			}
		}

		// 
		private void TYPE_EQUIP_PARTS_Init()
		{
			bool backMenu = false;
			ary1_ = new Vector();
			// A part that is already given goes first after an empty slot, with select_ on it. If
			// the car's state_ is 5, the store listing below is skipped entirely.
			if (parts_ != null)
			{
				ary1_.Add(null);
				ary1_.Add(new DataPack(parts_));
				focus_ = 0;
				select_ = 1;
				if (car_.state_ == 5) backMenu = true;
			}
			if (!backMenu)
			{
				// number is the equip category of slot arg1_. -1 accepts any part type flagged
				// FAST and not flagged NOT, while other values accept only that part type.
				int number = car_.GetEquipCategory()[arg1_];
				// Sorting the store first makes the list follow store order, and the part sort
				// below keeps that order among ties.
				store_.Sort(null);
				int end2 = store_.stock_.Count;
				for (int ary1 = 0; ary1 < end2; ary1++)
				{
					PartsData gdata = null;
					DataPack d = null;
					d = store_.stock_[ary1];
					if (d.type_ != DataPack.TYPE_PARTS)
					{
						continue;
					}
					Parts b = d.Get<Parts>();
					if (b != null)
					{
						gdata = b.GetData();
					}
					int ptype = gdata.GetPartsType().id_;
					if (number != -1 && ptype != number)
					{
						continue;
					}
					if (number == -1)
					{
						if (!apdat_.partsTypeData_[ptype].Check((int)PartsTypeData.TYPE.FAST)) continue;

						if (apdat_.partsTypeData_[ptype].Check((int)PartsTypeData.TYPE.NOT))	continue;
					}
					d = new DataPack(d);
					// In a category-free slot, a part is marked with option 0 when another slot of
					// the car already holds the same part type. For nitro, the match is on the
					// same part data instead.
					if (number == -1)
					{
						bool addickon = false;
						if (ptype == (int)PartsTypeData.TYPE.NITRO)
						{
							for (int j = 0; j < car_.parts_.Length; j++)
							{
								if (j != arg1_ && car_.parts_[j] != null && car_.parts_[j].GetData() == b.GetData())
								{
									addickon = true;
								}
							}
						}
						else
						{
							for (int j = 0; j < car_.parts_.Length; j++)
							{
								if (j != arg1_ && car_.parts_[j] != null && car_.parts_[j].GetPartsType() == b.GetPartsType())
								{
									addickon = true;
								}
							}
						}
						if (addickon)
						{
							d.SetOption(0);
						}
					}
					ary1_.Add(d);
				}
				// Order: empty slot, given part, then same type and same model, then same type
				// with another model, then the rest. Adding the index i keeps ties in list order.
				// For example, index 5 with the same model scores -29995, and index 3 with another
				// model scores -19997.
				if (parts_ != null)
				{
					// ソート
					int[] score = new int[ary1_.Size()];
					for (int i = 0; i < score.Length; i++)
					{
						DataPack dp = (DataPack)ary1_.ElementAt(i);
						score[i] = i;
						if (i == 0) score[i] -= 50000;
						else if (i == 1) score[i] -= 40000;
						else if (dp != null && dp.Get<Parts>().GetPartsType() == parts_.GetPartsType())
						{
							if (dp.Get<Parts>().modelId_ == parts_.modelId_) score[i] -= 30000;
							else score[i] -= 20000;
						}
					}
					// The swap callback moves score and ary1_ together, so the entries follow
					// their keys.
					ArrayUtil.Sort(score, null, (x, y) => {ArrayUtil.Change(score, x, y); ArrayUtil.Change(ary1_, x, y);});
				}
				apdat_.EndEvent(213);
			}
		}

		// 
		private void TYPE_HEAD_SELECT_Init()
		{
			swipeBox_ = new SwipeBox();
			swipeBox_.Init(TYPE_RESEARCH_GROUP, 50, list1_.Length, 15, true);
			swipeBox_.SetSelect(select_);
			swipeBox_.decideDelayFrame_ = 1;
		}

		// 
		private void TYPE_COMPOSE_EXECUTE_Init()
		{
			resEvents_ = new ResourceManager[5];
			eventIds_ = new int[]{ 2 };
			// Null entries are dropped so each material gets one object and one exp share.
			SetEvent(0);

			Vector e = new Vector();
			for (int i = 0; i < ary1_.Size(); i++)
			{
				DataPack p = (DataPack)ary1_.ElementAt(i);
				if (p != null)
				{
					e.Add(p);
				}
			}
			ary1_ = e;

			objMan_ = new MyObjectManager();

			MyObject obj;
			// Object 0 holds the upgrade target: the car if one is set, otherwise the part.
			obj = objMan_.Add(0, 0, 120f, 0f, 0f, 0, 0, null, 0);
			if (car_ != null)
			{
				obj.data = new DataPack(car_);
			}
			else
			{
				obj.data = new DataPack(parts_);
			}
			
			for (int i = 0; i < ary1_.Size(); i++)
			{
				obj = objMan_.Add(1, i, 0, 0, 0, 20, 0, null, 0, -1);
				obj.data = (DataPack)ary1_.ElementAt(i);
				// Fans the materials 33 apart around zero using integer division. Three materials
				// give -33, 0 and 33. Four give -49, -16, 17 and 50.
				obj.angle = -(e.Size() - 1) * 33 / 2 + i * 33;
				// A negative count for later materials staggers their start.
				obj.count = - i * 1;
				
			}
			
			obj = objMan_.Add(3, 0, 0, 0, 0, 5, 0, null, 0);
			
			// A one-in-eight roll doubles the total exp below.
			value1_ = Util.Random(8) == 0 ? 1 : 0;

			list1_ = new int[4];
			for (int i = 0; i < ary1_.Size(); i++)
			{
				DataPack p = (DataPack)ary1_.ElementAt(i);
				// list1_[0] is the total exp, list1_[1] a copy of it, and list1_[2] the target's
				// current level.
				list1_[0] += apdat_.GetComposeExp(car_, parts_, p);
			}
			if (value1_ == 1)
			{
				list1_[0] *= 2;
			}
			list1_[1] = list1_[0];
			list1_[2] = car_ != null ? car_.level_ : parts_.level_;
			// Column 0 of each row records a current value: 28 car specs or 27 part performance
			// values. The other nine columns start at zero.
			if (car_ != null)
			{
				qlist1_ = new int[28][];
				for (int i = 0; i < qlist1_.Length; i++)
				{
					qlist1_[i] = new int[10];
					qlist1_[i][0] = car_.GetSpeck(i, true, true);
				}
			}
			else
			{
				qlist1_ = new int[27][];
				for (int i = 0; i < qlist1_.Length; i++)
				{
					qlist1_[i] = new int[10];
					qlist1_[i][0] = parts_.GetPerformance(i);
				}
			}
			if (list1_[3] > 0)
			{
				value2_ = 1;
			}
		}

		// 
		private void TYPE_COMPOSE_MATERIAL_Init()
		{
			store_.Sort(null);
			if (car_ != null){
				SetComposeTarget(new DataPack(car_));
			}else{
				SetComposeTarget(new DataPack(parts_));
			}
			tabs_ = new int[]{-1};
			// Tab -1 is the car itself, followed by each fitted part slot that IsCompose. A part
			// target gets only tab -1, and no swipe box is built for it.
			if (car_ != null)
			{
				Vector t = new Vector();
				t.Add(new JInteger(-1));
				for (int i = 0; i < car_.parts_.Length; i++)
				{
					if (car_.parts_[i] != null && car_.parts_[i].IsCompose()){
						t.Add(new JInteger(i));
					}
				}
				tabs_ = Util.IntegerVectorToIntAry(t);
			}
			if (car_ != null)
			{
				swipeBox_ = new SwipeBox();
				swipeBox_.Init(30, 16, tabs_.Length, 4, true);
				swipeBox_.singleTouch_ = true;
				swipeBox_.focusLight_ = false;
				swipeBox_.focusScale_ = false;
				swipeBox_.SetSpace(0, 30, 0, 0);
				swipeBox_.SetItemSpace(0, 30, 0, 0);
				swipeBox_.SetRender((g, x, y, width, height, item) => {
					// Centres a 16-pixel icon in the tab. The focused tab, item.Index equal to
					// page_, gets a marker and rises 2 or 1 pixels on frame2_ 1 or 2.
					int tx = x + item.Width / 2 - 8, ty = y + item.Height / 2 - 8;
					bool isFocus = item.Index == page_;
					if (isFocus) apdat_.resCom_.DrawSebAnchor(g, tx + 8, ty - 2, 112, isFocus ? 1 : 0, 2);
					int x2 = tx, y2 = ty;
					if (isFocus) { if (frame2_ == 1) y2 -= 2; if (frame2_ == 2) y2 -= 1; }
					if (tabs_[item.Index] == -1 )
					{
						apdat_.DrawIcon(g, x2 + 1, y2 + 1, car_, true);
					}
					else
					{
						apdat_.DrawIcon(g, x2 + 1, y2 + 1, car_.parts_[tabs_[item.Index]], true, true, 50);
					}
				});
			}
		}

		// 
		private void TYPE_COMPOSE_PARTS_SELECT_Init()
		{
			ary1_ = new Vector();
			Vector v = new Vector();
			for (int i = 0; i < store_.stock_.Count; i++)
			{
				Parts p = store_.stock_[i].Get<Parts>();
				// Each candidate is {part, owning car}, where the car is null for parts in the
				// store. Garage parts count only if IsCompose.
				if (p != null) v.AddElement(new object[]{ p, null });
			}
			for (int i = 0; i < apdat_.garage_.Count; i++)
			{
				Car c = apdat_.garage_[i];
				if (c == null) continue;
				for (int j = 0; j < c.parts_.Length; j++)
				{
					Parts p = c.parts_[j];
					if (p == null || !p.IsCompose())continue;
					v.AddElement(new object[]{ p, c});
				}
			}
			ary1_ = GetPartsTable(v, false);
			tabs_ = new int[]{ 0, 1 };
			tab_ = 0;
			if (ary1_.Size() > 0)
			{
				object[] obj = (object[])ary1_.FirstElement();
				Vector v2 = (Vector)obj[1];
				// When the first group holds more than one entry and starts with a car pack, the
				// selection moves to index 1.
				if (v2.Size() > 1)
				{
					DataPack d = ((DataPack)v2.FirstElement());
					Car c = d.Get<Car>();
					if (c != null){
						select_ = 1;
					}
				}
			}

			// Splits the first group into sublists, each starting at a car pack and holding the
			// entries up to the next car. Entries before the first car are dropped.
			Vector out_v = new Vector();
			if (ary1_.Size() > 0)
			{
				object[] obj = (object[])ary1_.FirstElement();
				Vector v2 = (Vector)obj[1];
				Vector v3 = null;
				for (int j = 0; j < v2.Size(); j++)
				{
					DataPack d = ((DataPack)v2.ElementAt(j));
					Car c = d.Get<Car>();
					if (c != null)
					{
						v3 = new Vector();
						v3.Add(d);
						out_v.Add(new object[]{ new JInteger(-1), v3 });
					}
					else if (v3 != null)
					{
						v3.Add(d);
					}
				}
			}
			// value4_ stays -1 when no car sublist exists, and ary2_ is then left unchanged.
			value4_ = -1;
			if (out_v.Size() > 0)
			{
				ary2_ = out_v;
				value4_ = 0;
			}
		}

		// 
		private void TYPE_DEVELOPED_MACHINE_Init()
		{
			Group g = apdat_.groups_[arg1_];
			Car c = g.car_;
			CarData d = c.GetData();
			// The sample car is built from the group car's data, dev kit and drive, and its specs
			// go into list5_.
			Car tar = apdat_.MakeSampleCar(d, c.devKit_, c.GetDrive());
			list5_ = new int[28];
			for (int i = 0; i < list5_.Length; i++)
			{
				list5_[i] = tar.GetSpeck(i, false, true);
			}

			resEvents_ = new ResourceManager[5];
			eventIds_ = new int[]{ 2 };
			SetEvent(0);

			list1_ = new int[3];
			list2_ = new int[3];

			// Sums specs 1 to 3 of the sample (list5_) and of list4_, which must be filled before
			// this call. list3_ holds {list4_ total, list5_ total}.
			int before_total = list5_[1] + list5_[2] + list5_[3];
			int now_total = list4_[1] + list4_[2] + list4_[3];

			list3_ = new int[]{ now_total, before_total };

			// Event 458 fires once, only while a dev kit is fitted and durability is at most 25%
			// of spec 0. For example, durability 20 of 80 gives 25 and fires it. The kit is
			// cleared only after this check, since the check reads devKit_.
			if (!apdat_.CheckAlreadyEvent(458) && c.devKit_ != null && c.durability_ * 100 / c.GetSpeck(0, true, true) <= 25)
				apdat_.ExecEvent(458, c.name_);
			c.devKit_ = null;
		}

		// 
		private void TYPE_SPONSOR_CONTRACT_Init()
		{
			list2_ = new int[apdat_.sponsorData_.Length];
		}
		
		// 
		private void TYPE_GARAGE_Init()
		{
			// Built only on first entry, so a list1_ set earlier keeps its order. Each garage car
			// starts equipping once here.
			if (list1_ == null)
			{
				Vector head = new Vector();
				for (int i = 0; i < apdat_.garage_.Count; i++)
				{
					head.AddElement(new JInteger(i));
					apdat_.garage_[i].BeginEquip();
				}
				list1_ = apdat_.IntegerVectorToIntAry(head);
			}
			if (type_ == TYPE_GARAGE)	commands_ = new int[]{ 0, 2, 1, 3, 8 } ;
			else						commands_ = new int[]{ 5, 0, 2, 1 } ;
			
			// The race-machine screen swaps its first command to 7 when the selected garage car is
			// already car_, and to 5 otherwise.
			if (type_ == TYPE_RACE_MACHINE)
			{
				// 出る車が選択されていたら
				if (car_ == apdat_.garage_[list1_[select_]])
				{
					commands_[0] = 7;
				}else{
					commands_[0] = 5;
				}
			}
			
			
			swipeBox_ = new SwipeBox();
			swipeBox_.Init(TYPE_TRAINING, 40, commands_.Length, 2, true);
			swipeBox_.scrollEnable_ = false;
		}

		// 
		private void TYPE_GETITEM_Init()
		{
			resEvents_ = new ResourceManager[5];
			eventIds_ = new int[]{ 2 };
			SetEvent(0);
			jingle_ = 5;

			// list1_[0] selects the reward kind: 2 unpacks list1_[1] into parts_, and 5 loads the
			// default car and driver.
			if (list1_[0] == 2)
			{
				parts_ = apdat_.UnpackElements(list1_[1]).Get<Parts>();
			}
			if (list1_[0] == 5)
			{
				GetDefaultCarDriver(out car_, out chara_);
			}
		}

		// 
		private void TYPE_LABORATORY_Init()
		{
			Vector items = new Vector();
			for (int i = 0; i < apdat_.itemData_.Length; i++)
			{
				ItemData item = apdat_.itemData_[i];
				// Only research items with state_ 1 are collected, in item-table order.
				if (item == null || item.category_ != (int)ItemData.CATEGORY.RESEARCH)
				{
					continue;
				}
				if (item.state_ == 1)
				{
					items.AddElement(new JInteger(i));
				}
			}
			list1_ = apdat_.IntegerVectorToIntAry(items);
			for (int i = 0; i < list1_.Length - 1; i++)
			{
				for (int j = list1_.Length - 1; j > i; j--)
				{
					// The key is the item index plus 1000 when state_ is 1, so items with equal
					// state stay ordered by index.
					int ii1 = list1_[j - 1];
					if (apdat_.itemData_[ii1].state_ == 1) ii1 += 1000;
					int ii2 = list1_[j];
					if (apdat_.itemData_[ii2].state_ == 1) ii2 += 1000;
					if (ii1 > ii2)
					{
						int t = list1_[j];
						list1_[j] = list1_[j - 1];
						list1_[j - 1] = t;
					}
				}
			}
			
			// One slot per item-table entry, indexed by item id.
			list2_ = new int[apdat_.itemData_.Length];

			apdat_.ClearTouchGuide(13);
		}

		// 
		private void TYPE_CREATE_CAR_Init()
		{
			apdat_.ClearTouchGuide(6);

			dataTable_ = new List<DataTable>();
			DataTable t = new DataTable(0);
			if (kit_ != null)
			{
				t.List.Add(new DataPack(kit_));
			}
			else
			{
				// Kits that EqualsKit treats as the same merge into one entry. opt_[0] counts the
				// copies, starting from SetOption(1), and the entry keeps the kit with the highest
				// exp_.
				foreach (DataPack dp in store_.kits_)
				{
					bool exists = false;
					CarKit k2 = dp.Get<CarKit>();
					for (int j = 0; j < t.List.Count; j++)
					{
						CarKit k = t.List[j].Get<CarKit>();
						if (EqualsKit(k, k2))
						{
							t.List[j].opt_[0]++;
							if (k.exp_ < k2.exp_)
							{
								t.List[j].data_ = k2;
							}
							exists = true;
							break;
						}
					}
					if (exists)
					{
						continue;
					}
					DataPack d = new DataPack(k2).SetOption(1);
					t.List.Add(d);
				}
				// Car data marked shopSale_ follows the owned kits. Table 1 lists the drives with
				// state_ 1.
				foreach (CarData c in apdat_.carData_)
				{
					if (c != null && c.shopSale_)
					{
						t.List.Add(new DataPack(c));
					}
				}
			}
			dataTable_.Add(t);
			
			t = new DataTable(1);
			foreach (DriveData c in apdat_.driveData_)
			{
				if (c.state_ == 1)
				{
					t.List.Add(new DataPack(c));
				}
			}
			dataTable_.Add(t);

			foreach (DataTable p in dataTable_)
			{
				int[] sort = new int[p.List.Count];
				for (int i = 0; i < sort.Length; i++)
				{
					DataPack dp = p.List[i];
					if (dp.type_ == DataPack.TYPE_KIT)
					{
						CarKit k = dp.Get<CarKit>();
						// Keys: kits sort_*10 + grade_, car data 10000 + sort_*10, drives 20000 +
						// id_*10. For example, a kit with sort_ 3 and grade_ 2 gives 32, and car
						// data with sort_ 3 gives 10030.
						sort[i] = 0 + k.GetData().sort_ * 10 + k.grade_;
					}
					else if (dp.type_ == DataPack.TYPE_CARDATA)
					{
						CarData k = dp.Get<CarData>();
						sort[i] = 10000 + k.sort_ * 10;
					}
					else if (dp.type_ == DataPack.TYPE_DRIVE)
					{
						DriveData k = dp.Get<DriveData>();
						sort[i] = 20000 + k.id_ * 10;
					}
				}
				for (int i = 0; i < sort.Length - 1; i++)
				{
					for (int j = sort.Length - 1; j > i; j--)
					{
						if (sort[j - 1] > sort[j])
						{
							Util.ArrayChange(sort, j - 1, j);
							Util.ArrayChange(p.List, j - 1, j);
						}
					}
				}
			}
			
			// One sample car per table-0 entry, index-aligned with the sorted list.
			cars_ = new Car[dataTable_[0].List.Count];
			for (int i = 0; i < cars_.Length; i++)
			{
				DataPack p = dataTable_[0].List[i];
				cars_[i] = apdat_.MakeSampleCar(dataTable_[0].List[i], null);
			}
			
			list1_ = new int[2];
			for (int i = 0; i < 2; i++)
			{
				SwipeBox sb = new SwipeBox();
				// Box 0 becomes swipeBox_. Box 1 is kept in object_ with scrolling off. Both start
				// and mark at select_.
				if (i == 0) sb.Init(50,TYPE_OFFER, dataTable_[i].List.Count, 2, true);
				else		sb.Init(TYPE_TUNE_MACHINE_LIST, TYPE_OFFER, dataTable_[i].List.Count, 2, true);
				sb.SetSelect(select_);
				sb.focusScale_ = false;
				sb.markerEnable_ = true;
				sb.SetMarker(select_);
				sb.SetLightRender((g, x, y, width, height, item) => {
							g.PushRenderMode(1, 64, 255);
							g.SetColor(255, 255, 255);
							g.FillRect(x, y, width, height);
							g.PopRenderMode();
				});

				if (i == 1)
				{
					sb.scrollEnable_ = false;
				}

				if (i == 0)
				{
					swipeBox_ = sb;
				}
				else
				{
					object_ = sb;
				}
			}
			
			// Header background prerendered 2 pixels larger than a swipe item to fit the offset
			// shadow.
			imgHeadBack_ = Image.CreateImage(swipeBox_.ItemWidth + 2, swipeBox_.ItemHeight + 2, Image.Format.ARGB_8888, Image.Filter.NEAREST);
			Offscreen.Render(imgHeadBack_, (g, ofs) => {
				g.SetClipEnable(true);

				// Layers: a dark shadow offset by 2, a dark frame, then a white inner border.
				g.SetColor(26, 26, 74);
				apdat_.FillArcRect(g, 2, 2, swipeBox_.ItemWidth, swipeBox_.ItemHeight, 5);
				apdat_.FillArcRect(g, 0, 0, swipeBox_.ItemWidth, swipeBox_.ItemHeight, 5);
				g.SetColor(254, 254, 254);
				apdat_.FillArcRect(g, 1, 1, swipeBox_.ItemWidth - 2, swipeBox_.ItemHeight - 2, 4);

				// The blue rounded fill becomes the clip figure, so the gradient below paints only
				// inside it.
				g.SetFigureClipBegin(true);
				
				g.SetColor(2, 53, 255);
				apdat_.FillArcRect(g, 2, 2, swipeBox_.ItemWidth - 4, swipeBox_.ItemHeight - 4, 3);

				g.SetFigureClipEnd();

				float[] vertices = new float[]{
					0, 0, 0, swipeBox_.ItemWidth, 0, 0, swipeBox_.ItemWidth, swipeBox_.ItemHeight, 0, 0, swipeBox_.ItemHeight, 0
				};
				int[] colors = new int[]{
					Graphics.GetColorOfRGB(2, 53, 255), Graphics.GetColorOfRGB(2, 53, 255), Graphics.GetColorOfRGB(125, 151, 255), Graphics.GetColorOfRGB(125, 151, 255)
				};
				// Two triangles (0,1,3 and 1,2,3) cover the item, shading from blue at the top to
				// lighter blue at the bottom.
				g.DrawPolygons(null, vertices, null, colors, new int[]{ 0, 1, 3, 1, 2, 3 }, null);

				g.ClearFigureClip();
				return true;
			});
			
			// switch1_ starts on, except when arg1_ is 1.
			switch1_ = true;
			if (arg1_ == 1)
			{
				switch1_ = false;
			}
		}
	}
}
