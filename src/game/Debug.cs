/*
 * Static diagnostic routines that read tables from the AppData singleton and compute balance
 * figures for cars, parts, characters, items, chip models and gearing. Each routine builds a
 * tab-separated text table and sends it to Log.Info as one string. The routines are independent of
 * one another. Each gathers rows from the data arrays, skips null slots, and appends a header row
 * followed by value rows. Several build throwaway Car or Parts objects and level them to sample
 * stats. PrintCharaInitStatus and PrintCharaStatus instead level the Character objects held in
 * app.characters_, so calling them changes that shared state.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using kairo;
using data;
using main;

namespace game
{
	public class Debug
	{
		public static void PrintRepair()
		{
			AppData app = AppData.GetInstance();
		}

		/// <summary>
		/// Counts the units of item id 200 given by three sources: audience gifts, the first entry
		/// prize and sponsor rewards. It logs one row per source and a final row comparing the
		/// total with the summed level costs of every technology.
		/// </summary>
		public static void PrintBanana()
		{
			AppData app = AppData.GetInstance();
			int sum = 0;
			foreach(TechnologyData tech in app.technologyData_) {
				if(tech == null) {
					continue;
				}
				for(int t=0; t<tech.levelCost_.Length; t++) {
					sum += tech.levelCost_[t];
				}
			}


			string text = string.Empty;
			int total = 0;
			int count = 0;

			foreach(Character chara in app.characters_) {
				if(chara == null || !chara.Check(128)) {
					continue;
				}

				// audienceCompGift_ is read as a pair. Index 0 is an itemData_ index, and index 1
				// is the count added when that item's id_ is 200.
				ItemData comp = app.itemData_[chara.audienceCompGift_[0]];
				if(comp.id_ != 200) {
					continue;
				}

				count += chara.audienceCompGift_[1];
			}
			total += count;
			text += "观众\t" + count + "\n";

			count = 0;
			foreach(EntryData entry in app.entryData_) {
				if(entry == null) {
					continue;
				}
				
				// Only prize 0 of each entry is counted, and only when it is an item pack whose
				// id_ is 200. Its amount comes from opt_[0].
				DataPack pack = entry.GetPrizeItem(0);
				if(pack == null) {
					continue;
				}

				if(pack.type_ != DataPack.TYPE_ITEM) {
					continue;
				}

				ItemData prize = pack.Get<ItemData>();
				if(prize.id_ != 200) {
					continue;
				}

				count += pack.opt_[0];
			}
			total += count;
			text += "奖品\t" + count + "\n";

			count = 0;
			foreach(SponsorData sponsor in app.sponsorData_) {
				if(sponsor == null) {
					continue;
				}

				for(int t=0; t<sponsor.rewards_.Length; t++) {
					// Each reward row is [item index, count]. For example, a row {k, 5} where
					// itemData_[k].id_ is 200 adds 5.
					int categoryId = sponsor.rewards_[t][0];
					int itemCount = sponsor.rewards_[t][1];
					ItemData rewardItem = app.itemData_[categoryId];
					if(rewardItem.id_ != 200) {
						continue;
					}

					count += itemCount;
				}
			}
			total += count;
			text += "赞助商\t" + count + "\n";

			// Last row reads total/sum. For example, it shows 30/120 when the three sources give
			// 30 units and the technology level costs add to 120.
			text += "合计\t" + total + "/" + sum;
			Log.Info(text);
		}

		public static void PrintRankBonus()
		{
			AppData app = AppData.GetInstance();

			// Rank 200 only decides which item indexes get a column. Items with zero or negative
			// sales at that rank are left out of every block.
			int[] sale = RankBonusData.GetRankSales(200);
			List<List<int>> lists = new List<List<int>>();

			lists.Add(new List<int>());
			for(int t=0; t<sale.Length; t++) {
				if(sale[t] <= 0) {
					continue;
				}

				// A new block starts once the current one holds 20 indexes. So 45 qualifying items
				// give blocks of 20, 20 and 5, each printed with its own header row.
				if(lists[lists.Count-1].Count >= 20) {
					lists.Add(new List<int>());
				}
				lists[lists.Count-1].Add(t);
			}

			string text = string.Empty;
			foreach(List<int> list in lists) {
				for(int t=0; t<list.Count; t++) {
					// Category 1 items get an extra label in front of the name.
					text += "\t" + (app.itemData_[list[t]].category_ == 1 ? "图" : string.Empty) + app.itemData_[list[t]].name_;
				}
				text += "\n";

				// Sampled ranks are 1, 5, 10, 20, …, 100. After 1 comes 5, after 5 comes 10, then
				// steps of 10 until t reaches 110 and the loop ends. That gives 12 rows per block.
				for(int t=1; t<=100;) {
					text += string.Empty + t;
					sale = RankBonusData.GetRankSales(t);
					for(int s=0; s<list.Count; s++) {
						text += "\t" + sale[list[s]];
					}
					text += "\n";

					if(t == 1) {
						t = 5;
					}
					else if(t == 5) {
						t = 10;
					}
					else {
						t += 10;
					}
				}
			}

			Log.Info(text);
		}

		public static void PrintSpeck()
		{
			AppData app = AppData.GetInstance();

			// Both arrays are indexed by GetValue(0), so that value must stay within 0..10. The
			// first entry found for each slot is kept.
			CarData[] cars = new CarData[11];
			PartsData[] parts = new PartsData[11];

			foreach(CarData car in app.carData_) {
				if(car == null) {
					continue;
				}

				if(car.bodyStyle_ != 1) {
					continue;
				}

				if(cars[car.GetValue(0)] == null) {
					cars[car.GetValue(0)] = car;
				}
			}

			foreach(PartsData part in app.partsData_) {
				if(part == null) {
					continue;
				}

				if(part.type_ != 1) {
					continue;
				}

				if(parts[part.GetValue(0)] == null) {
					parts[part.GetValue(0)] = part;
				}
			}

			// Speck indexes printed per car. -1 is a marker for a column averaging specks 1, 2 and
			// 3, not an index.
			int[] specks = new int[]{
				1, 2, 3, 7,
				-1,
			};
			
			string text = string.Empty;
			// t = -1 writes the car name header and t = 0 the speck name header. t = 1..100 write
			// one row per level, giving 102 rows in all.
			for(int t=-1; t<=100; t++) {
				if(t > 0) {
					text += string.Empty + t;
				}

				for(int c=0; c<cars.Length; c++) {
					CarData car = cars[c];
					if(car == null) {
						continue;
					}
					// A fresh Car is built for every car and row. Its speck_ is refilled from the
					// CarData base values, and the level is set only on real level rows.
					Car carOp = new Car(0, 0, car.id_);
					if(t > 0) {
						carOp.SetLevel(t);
					}

					for(int i=0; i<carOp.speck_.Length; i++) {
						carOp.speck_[i] = car.GetSpeck(i, null, false, true);
					}

					for(int s=0; s<specks.Length; s++) {
						int i = specks[s];
						if(t == -1) {
							if(s == 0) {
								text += "\t" + car.GetValue(0) + " " + car.name_;
							}
							else {
								text += "\t";
							}
						}
						else if(t == 0) {
							text += "\t" + (i == -1 ? "平均" : CarData.SPECKNAMES[i]);
						}
						else if(i == -1) {
							// Average of specks 1, 2 and 3 as returned by GetSpeck on the levelled
							// car.
							text += "\t" + (carOp.GetSpeck(1, true, true) +
							carOp.GetSpeck(2, true, true) + carOp.GetSpeck(3, true, true)) / 3;
						}
						else {
							text += "\t" + carOp.GetSpeck2(i, true, true);
						}
					}
				}
				text += "\n";
			}

			Log.Info(text);
		}

		/// <summary>
		/// Tabulates next-level exp for levels 1..98. There is one column per distinct car exp
		/// curve, and curves are told apart only by their level-98 value. Each column is headed by
		/// the first car found with that curve.
		/// </summary>
		public static void PrintCarExp()
		{
			AppData app = AppData.GetInstance();

			List<int[]> lists = new List<int[]>();
			foreach(CarData car in app.carData_) {
				if(car == null) {
					continue;
				}

				int exp = car.GetNextExp(98);
				// found stays true only when no earlier column has the same level-98 exp, meaning
				// this car opens a new column.
				bool found = true;
				foreach(int[] arr in lists) {
					if(arr[98] == exp) {
						found = false;
					}
				}

				if(!found) {
					continue;
				}

				// Slot 0 holds the car id_ and slots 1..98 the exp for those levels. The output is
				// transposed, with one text row per slot.
				int[] newArr = new int[99];
				newArr[0] = car.id_;
				for(int i=1; i<newArr.Length; i++) {
					newArr[i] = car.GetNextExp(i);
				}
				lists.Add(newArr);
			}

			// Columns are ordered by level-1 exp, ascending.
			ArrayUtil.Sort(lists, (x, y) => x[1] - y[1], null);

			string text = string.Empty;
			for(int t=0; t<99; t++) {
				string line = string.Empty;
				foreach(int[] arr in lists) {
					if(t == 0) {
						// The header looks the car up as carData_[arr[0]], so it relies on id_
						// matching the car's index in carData_.
						line += "\t" + app.carData_[arr[0]].GetValue(0) + ":" + app.carData_[arr[0]].name_;
					}
					else {
						if(line.Length == 0) {
							// The level label is written once, before the first value of the row.
							line += t;
						}
						line += "\t" + arr[t];
					}
				}
				if(text.Length > 0) {
					text += "\n";
				}
				text += line;
			}

			Log.Info(text);
		}

		public static void PrintCarFuelCost()
		{
			AppData app = AppData.GetInstance();

			// For each body style, slots 0, 1 and 2 hold the cheapest, middle (Count/2) and
			// priciest car by level-1 fuel cost. For example, 7 cars give indexes 0, 3 and 6. A
			// body style with no cars makes tmp[0] throw.
			CarData[][] arr = ArrayUtil.MakeArray<CarData[][]>(new int[]{app.bodyStyleData_.Length, 3});
			for(int t=0; t<app.bodyStyleData_.Length; t++) {
				List<CarData> tmp = new List<CarData>();
				foreach(CarData car in app.carData_) {
					if(car != null && car.bodyStyle_ == t) {
						tmp.Add(car);
					}
				}
				ArrayUtil.Sort(tmp, (x, y) => x.GetFuelCost(1) - y.GetFuelCost(1), null);
				arr[t][0] = tmp[0];
				arr[t][1] = tmp[tmp.Count / 2];
				arr[t][2] = tmp[tmp.Count - 1];
			}

			PartsData[][] parts = ArrayUtil.MakeArray<PartsData[][]>(new int[]{app.partsTypeData_.Length, 3});
			for(int t=0; t<app.partsTypeData_.Length; t++) {
				List<PartsData> tmp = new List<PartsData>();
				foreach(PartsData part in app.partsData_) {
					if(part != null && part.type_ == t) {
						tmp.Add(part);
					}
				}
				ArrayUtil.Sort(tmp, (x, y) => x.GetFuelCost(1) - y.GetFuelCost(1), null);
				// Parts types with no parts are skipped, leaving their three slots null.
				if(tmp.Count == 0) {
					continue;
				}
				parts[t][0] = tmp[0];
				parts[t][1] = tmp[tmp.Count / 2];
				parts[t][2] = tmp[tmp.Count - 1];
			}

			string[] phases = new string[]{
				"初期", "低部件", "低部件+MAX", "中部件", "中部件+MAX", "高部件", "高部件+MAX"
			};

			string line = string.Empty;
			for(int i=0; i<phases.Length; i++) {
				line += "\t" + phases[i];
			}
			line += "\n";

			// map gives the parts type to fit into each equip slot g. Only as many slots as speck
			// 4 of the car allows are filled.
			int[] map = new int[]{0, 1, 2, 5, 4, 8, 6, 10};
			List<int> fuels = new List<int>();
			for(int t=0; t<arr.Length; t++) {
				for(int s=0; s<arr[t].Length; s++) {
					for(int x=0; x<2; x++) { // 初期、Lv99
						if(x == 0) {
							line += arr[t][s].name_;
						}
						else {
							line += "Lv 99";
						}

						// Phase 0 is the bare car. For phase i >= 1, (i-1)/2 picks the low, mid or
						// high part (0, 1 or 2), and an odd (i-1) raises that part to level 99.
						// For example, phase 4 uses the middle part at level 99.
						for(int i=0; i<phases.Length; i++) {
							Car carOp = new Car(0, 0, arr[t][s].id_);
							// Specks 0..27 are copied from the car data, so speck_ must hold at
							// least 28 entries.
							for(int g=0; g<28; g++) {
								carOp.speck_[g] = arr[t][s].GetSpeck(g, null, false, true);
							}
							if(x == 1) {
								carOp.SetLevel(99);
							}

							if(i >= 1) {
								for(int g=0; g<map.Length; g++) {
									if(g >= carOp.GetSpeck(4, true, true)) {
										break;
									}
									
									int k = map[g];
									// parts[k] must have been filled for every type listed in map,
									// or the Parts is built from a null entry.
									Parts p = new Parts(parts[k][(i-1)/2], null);
									if((i-1) % 2 == 1) {
										p.level_ = 99;
									}
									carOp.SetEquip(g, p);
								}
							}

							int fuel = carOp.GetFuelCost(true);
							line += "\t" + fuel;
							fuels.Add(fuel);
						}
						line += "\n";
					}
				}
			}

			Log.Info(line);
		}

		public static void PrintComposeCost()
		{
			AppData app = AppData.GetInstance();

			// Each table keeps the first entry found per GetValue slot, 0..10.
			CarData[] cars = new CarData[11];
			PartsData[] parts = new PartsData[11];
			ItemData[] items = new ItemData[11];
			ItemData[] ticket = new ItemData[11];

			foreach(CarData car in app.carData_) {
				if(car != null && cars[car.GetValue(0)] == null) {
					cars[car.GetValue(0)] = car;
				}
			}
			foreach(PartsData part in app.partsData_) {
				if(part != null && parts[part.GetValue(0)] == null) {
					parts[part.GetValue(0)] = part;
				}
			}
			foreach(ItemData item in app.itemData_) {
				if(item == null) {
					continue;
				}
				// Items passing Check(4) are material candidates. Those also passing Check(16) go
				// to ticket, and the rest go to items.
				if(item.Check(4)) {
					if(item.Check(16)) {
						if(ticket[item.GetValue()] == null) {
							ticket[item.GetValue()] = item;
						}
					}
					else if(items[item.GetValue()] == null) {
						items[item.GetValue()] = item;
					}
				}
			}

			string text = string.Empty;
			foreach(CarData result in cars) {
				if(result == null) {
					continue;
				}

				// t steps by 1 up to 10, then by 10: 0..10, 20, …, 100. Row 0 is the header row.
				for(int t=0; t<=100; t+=(t>=10 ? 10 : 1)) {
					if(t == 0) {
						text += result.GetValue(0) + " " + result.name_;
					}
					else {
						text += "" + t;
					}
					Car resultOp = new Car(0, 0, result.id_);
					resultOp.SetLevel(t);

					foreach(CarData src in cars) {
						if(src == null) {
							continue;
						}
						
						if(t == 0) {
							text += "\t" + src.GetValue(0) + " 车";
						}
						else {
							// The material is a DataPack around a fresh base car. The car argument
							// is set and the parts argument is null.
							text += "\t" + app.GetComposeCost(resultOp, null, new DataPack(new Car(0, 0, src.id_)));
						}
					}

					foreach(ItemData src in items) {
						if(src == null) {
							continue;
						}
						if(t == 0) {
							text += "\t" + src.GetValue() + " 道具";
						}
						else {
							text += "\t" + app.GetComposeCost(resultOp, null, new DataPack(src));
						}
					}
					text += "\n";
				}
				// break stops after the first non-null car, so only one car table is printed.
				break;
			}

			foreach(PartsData result in parts) {
				if(result == null) {
					continue;
				}

				for(int t=0; t<=100; t+=(t>=10 ? 10 : 1)) {
					if(t == 0) {
						text += result.GetValue(0) + " " + result.name_;
					}
					else {
						text += "" + t;
					}
					Parts resultOp = new Parts(result, null);
					resultOp.level_ = t;

					foreach(PartsData src in parts) {
						if(src == null) {
							continue;
						}
						
						if(t == 0) {
							text += "\t" + src.GetValue(0) + " 部件";
						}
						else {
							// For the parts table the car argument is null and the parts argument
							// set, mirroring the car table.
							text += "\t" + app.GetComposeCost(null, resultOp, new DataPack(new Parts(src, null)));
						}
					}

					foreach(ItemData src in items) {
						if(src == null) {
							continue;
						}
						if(t == 0) {
							text += "\t" + src.GetValue() + " 道具";
						}
						else {
							text += "\t" + app.GetComposeCost(null, resultOp, new DataPack(src));
						}
					}
					text += "\n";
				}
				// Likewise, only the first non-null parts entry gets a table.
				break;
			}
			Log.Info(text);
		}

		/// <summary>
		/// Takes characters passing Check(16) and splits them into a Check(4) group and a Check(8)
		/// group; a character can fall in both. It prints the six status values as they stand, then
		/// again after levelling to 60.
		/// </summary>
		public static void PrintCharaInitStatus()
		{
			AppData app = AppData.GetInstance();

			List<Character>[] chara = new List<Character>[2];
			for(int t=0; t<chara.Length; t++) {
				chara[t] = new List<Character>();
			}
			foreach(Character src in app.characters_) {
				if(src == null || !src.Check(16)) {
					continue;
				}
				if(src.Check(4)) {
					chara[0].Add(src);
				}
				if(src.Check(8)) {
					chara[1].Add(src);
				}
			}

			string text = string.Empty;
			for(int t=0; t<chara.Length; t++) {
				for(int s=0; s<6; s++) {
					text += "\t" + Character.STATUSNAME[s];
				}
				for(int s=0; s<6; s++) {
					text += "\t" + Character.STATUSNAME[s];
				}
				text += "\n";

				for(int s=0; s<chara[t].Count; s++) {
					text += chara[t][s].name_;
					for(int c=0; c<6; c++) {
						text += "\t" + chara[t][s].status_[c];
					}
					// This levels the live objects from app.characters_, so the change stays after
					// the call. A character in both groups is levelled only once, so its second
					// row shows the levelled values twice.
					while(chara[t][s].level_ < 60) {
						chara[t][s].LevelUp();
					}
					for(int c=0; c<6; c++) {
						text += "\t" + chara[t][s].status_[c];
					}

					text += "\n";
				}
			}

			Log.Info(text);
		}

		/// <summary>
		/// Picks at most one level-1, Check(16) character per rank row and side: Check(4) goes to
		/// column 0 and Check(8) to column 1. It prints status values and GetEnergyMax at levels 1,
		/// 10, …, 100.
		/// </summary>
		public static void PrintCharaStatus()
		{
			AppData app = AppData.GetInstance();

			Character[][] chara = new Character[6][];
			for(int t=0; t<chara.Length; t++) {
				chara[t] = new Character[2];
			}
			foreach(Character src in app.characters_) {
				if(src == null || !src.Check(16)) {
					continue;
				}
				if(src.level_ > 1) {
					continue;
				}
				// potential_ 0..11 maps to rows 0..5; for example, potential 7 goes to row 3.
				// Values of 12 or more fall outside the 6-row array.
				int rank = src.potential_ / 2;
				if(src.Check(4) && chara[rank][0] == null) {
					chara[rank][0] = src;
				}
				if(src.Check(8) && chara[rank][1] == null) {
					chara[rank][1] = src;
				}
			}

			string text = string.Empty;
			int[] levels = new int[]{1, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100};
			for(int t=0; t<chara.Length; t++) {
				if(chara[t] == null) {
					continue;
				}
				// Two header rows. s = 0 names each character with its rank label; s = 1 lists the
				// six status names plus a seventh energy column.
				for(int s=0; s<2; s++) {
					text += "\t";
					for(int c=0; c<chara[t].Length; c++) {
						Character ch = chara[t][c];
						if(ch == null) {
							continue;
						}
						for(int i=0; i<7; i++) {
							if(s == 0) {
								if(i == 0) {
									text += AppData.RANKNAMES[ch.potential_] + " " + ch.name_;
								}
							}
							else if(i < 6) {
								text += Character.STATUSNAME[i];
							}
							else {
								text += "气力";
							}
							text += "\t";
						}
					}
					text += "\n";
				}

				for(int s=0; s<levels.Length; s++) {
					int level = levels[s];
					// Before the level-1 row, an extra row shows each status's level-up range as
					// min - max.
					if(s == 0) {
						text += "\t";
						for(int c=0; c<chara[t].Length; c++) {
							Character ch = chara[t][c];
							if(ch == null) {
								continue;
							}
							for(int i=0; i<7; i++) {
								if(i < 6) {
									text += ch.lvupStatusRange_[i][0] + " - " + ch.lvupStatusRange_[i][1];
								}
								else {
									text += string.Empty;
								}
								text += "\t";
							}
						}
						text += "\n";
					}
					text += level + "\t";

					for(int c=0; c<chara[t].Length; c++) {
						Character ch = chara[t][c];
						if(ch == null) {
							continue;
						}
						// Levels accumulate across rows because the same Character is levelled in
						// place, and it is left levelled after the call.
						while(ch.level_ < level) {
							ch.LevelUp();
						}

						for(int i=0; i<7; i++) {
							if(i < 6) {
								text += ch.GetStatus(i);
							}
							else {
								text += ch.GetEnergyMax();
							}
							text += "\t";
						}
					}
					text += "\n";
				}
			}

			Log.Info(text);
		}

		/// <summary>
		/// Same layout as PrintCarExp, over partsData_: one column per distinct level-98 exp curve,
		/// sorted by level-1 exp.
		/// </summary>
		public static void PrintPartsExp()
		{
			AppData app = AppData.GetInstance();

			List<int[]> lists = new List<int[]>();

			foreach(PartsData parts in app.partsData_) {
				if(parts == null) {
					continue;
				}

				int exp = parts.GetNextExp(98);
				bool found = true;
				foreach(int[] arr in lists) {
					if(arr[98] == exp) {
						found = false;
					}
				}

				if(!found) {
					continue;
				}

				int[] newArr = new int[99];
				newArr[0] = parts.id_;
				for(int i=1; i<newArr.Length; i++) {
					newArr[i] = parts.GetNextExp(i);
				}
				lists.Add(newArr);
			}

			ArrayUtil.Sort(lists, (x, y) => x[1] - y[1], null);

			string text = string.Empty;
			for(int t=0; t<99; t++) {
				string line = string.Empty;
				foreach(int[] arr in lists) {
					if(t == 0) {
						// Relies on a part's id_ matching its index in partsData_.
						line += "\t" + app.partsData_[arr[0]].GetValue(0) + ":" + app.partsData_[arr[0]].name_;
					}
					else {
						if(line.Length == 0) {
							line += t;
						}
						line += "\t" + arr[t];
					}
				}
				if(text.Length > 0) {
					text += "\n";
				}
				text += line;
			}

			Log.Info(text);
		}

		public static void PrintCharaExp()
		{
			AppData app = AppData.GetInstance();

			string text = string.Empty;
			for(int t=0; t<AppData.nextExpTable_.Length; t++) {
				// Rows are numbered from 1 while the table index starts at 0.
				text += (t+1) + "\t" + AppData.nextExpTable_[t] + "\n";
			}

			Log.Info(text);
		}

		/// <summary>
		/// Lists the initial status of Check(16) characters, first those passing Check(8), then,
		/// after a blank line, those passing Check(4). Each row is prefixed with recruitEnv_.
		/// </summary>
		public static void PrintCharaStatus2()
		{
			AppData app = AppData.GetInstance();

			string text = string.Empty;
			foreach(Character chara in app.characters_) {
				if(chara == null) {
					continue;
				}

				if(chara.Check(8) && chara.Check(16)) {
					text += "[" + chara.recruitEnv_ + "] " + chara.name_;
					for(int t=0; t<chara.statusInit_.Length; t++) {
						text += "\t" + chara.statusInit_[t];
					}
					text += "\n";
				}
			}

			text += "\n";

			foreach(Character chara in app.characters_) {
				if(chara == null) {
					continue;
				}

				if(chara.Check(4) && chara.Check(16)) {
					text += "[" + chara.recruitEnv_ + "] " + chara.name_;
					for(int t=0; t<chara.statusInit_.Length; t++) {
						text += "\t" + chara.statusInit_[t];
					}
					text += "\n";
				}
			}

			Log.Info(text);
		}

		/// <summary>
		/// Only chip models whose GetValue(1) is positive are tabulated.
		/// </summary>
		public static void PrintBuildSpeck()
		{
			AppData app = AppData.GetInstance();

			List<ChipModel> builds = new List<ChipModel>();
			foreach(ChipModel build in app.chipModels_) {
				if(build == null) {
					continue;
				}
				if(build.GetValue(1) <= 0) {
					continue;
				}
				builds.Add(build);
			}

			string text = string.Empty;
			int highest = 0;
			foreach(ChipModel b in builds) {
				highest = Math.Max(highest, b.levelMax_);
			}

			// Rows run from 1 to the highest levelMax_ among those models. Cells beyond a model's
			// own levelMax_ are left empty.
			for(int t=0; t<=highest; t++) {
				if(t == 0) {
					text += "设施效果";
				}
				else {
					text += "" + t;
				}

				foreach(ChipModel build in builds) {
					if(t == 0) {
						text += "\t" + build.name_;
					}
					else if(t <= build.levelMax_) {
						text += "\t" + build.GetValue(t);
					}
					else {
						text += "\t";
					}
				}
				text += "\n";
			}

			Log.Info(text);
		}

		/// <summary>
		/// Simulates gear-based acceleration for every pair of sampled speed and acceleration
		/// stats. It prints top value, step count, summed time and two steering-based speeds.
		/// </summary>
		public static void PrintGear()
		{
			string line = "速度性能\t加速性能\t最高速度\t时间\t距离\t转弯\t下压力\n";
			List<int> stats = new List<int>();
			// Samples go in steps of 50 up to 200, then in steps of 100: 50, 100, 150, 200, 300,
			// …, 900, which is 11 values.
			for(int t=50; t<=900; t+=50) {
				if(t > 200) {
					t += 50;
				}
				stats.Add(t);
			}

			for(int i=0; i<stats.Count; i++) {
				int statUp = stats[i];

				for(int k=0; k<stats.Count; k++) {
					int accelUp = stats[k];

					float rapid = Human.GetMaxRapid(statUp);
					float acceleration = Human.GetAccel(accelUp, 100.0f);
					float[] speeds = new float[2];
					for(int t=0; t<speeds.Length; t++) {
						int addCorner = 0;
						if(t == 1) {
							addCorner = 100;
						}
						speeds[t] = Human.GetSteering(statUp, addCorner, 100.0f);
					}

					if(k == 0){
						line += statUp;
					}

					line += "\t" + accelUp + "\t" + rapid;
					int count = 0;
					float time = 0;
					float distance = 0;

					int gear = 1;
                    float nextRapid = rapid;

					// distance rises by each step's gain until it reaches rapid, and each pass of
					// this loop is one step.
					while(distance < rapid) {
						float temp = acceleration;
						float nextGear = Human.GetGearRevise(gear);
						float power = nextGear * temp;

						{
							// Soft cap. Each 0.05 threshold that power exceeds halves the excess
							// above it. For example, 0.09 becomes 0.05 + 0.02 = 0.07, which is
							// below 0.10, so it stops there.
							int step = 1;
							while(true) {
								float next = step * 0.05f;
								if(power > next) {
									power = next + (power - next) / 2;
								}
								else {
									break;
								}
								++step;
							}
						}

						if(acceleration > 0) {
							// This makes nextRapid equal the capped power when acceleration is
							// positive.
							nextGear = power / acceleration;
						}
						nextRapid = nextGear * acceleration;

						// The gain is added in chunks. Each chunk stops at the current gear's
						// change point, and a NaN height means no limit. Any remainder is rescaled
						// by the ratio of the next gear's revise to the current one before the
						// gear goes up.
						while(nextRapid > 0) {
							float height = Human.GetGearChangeRapid(gear);
							float cut = nextRapid;
							if(!float.IsNaN(height)) {
								cut = AppData.ClampMax(cut, height-distance);
							}
							if(cut > 0) {
								distance += cut;
								nextRapid -= cut;
							}

							if(nextRapid > 0) {
								nextRapid = (nextRapid / Human.GetGearRevise(gear)) * Human.GetGearRevise(gear+1);
								++gear;
							}
						}

						// time adds the running distance after every step, and count counts steps.
						// The output shows count/20 beside time.
						time += distance;
						++count;
					}

					line += "\t" + (count / 20f) + "\t" + time;

					// Both columns use a fixed 200 input, with steering for a corner bonus of 0
					// and of 100.
					line += "\t" + Human.CalcSpeed(200f, speeds[0]);
					line += "\t" + Human.CalcSpeed(200f, speeds[1]);

					line += "\n";
				}
			}

			Log.Info(line);
		}
	}
}
