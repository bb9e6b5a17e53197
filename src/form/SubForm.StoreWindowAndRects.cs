/*
 * Part of the SubForm screen: static checks and drawing helpers plus instance methods that rebuild
 * the lists a window shows. Combine, upgrade and store windows all work the same way: one method
 * fills shared fields from AppData (apdat_) and the store, and the drawing code reads them back.
 * SetComposeTarget fills ary1_/ary2_, ResetEvolutionWindow fills car_/kit_/parts_ with list1_ and
 * textAry_, and ResetStoreWindow turns dataList_ into the tab tables in dataTable_. Paging fields
 * (page_, select_, scrollValue_, arg1_) must be set before a rebuild, because the rebuild reads
 * arg1_ and the draw code reads the others.
 */
namespace form
{
	using kairo = global::kairo;
	using main = global::main;
	using system = global::system;
	using data = global::data;
	using java.lang;
	using java.util;
	using game;
	using game.ui;
	using kairo.unity;
	using kairo.unity.ui;
	using kairo.unity.graphics;
	using kairo.unity.graph;
	using kairo.unity.util;
	using main;
	using system.friend.ui;
	using system.billing;
	using system.billing.ui;
    using kairo.unity.surface;
    using game.multiplay;
    using System.Collections.Generic;

    public partial class SubForm : MyFormBase, global::java.lang.JRunnable
	{
		/// <summary>
		/// Returns true as soon as any watched record in the given menu group is both available and
		/// flagged new_. With the default -1 every group is scanned, except the friend update
		/// check, which runs only when menu is 31 or 0.
		/// </summary>
		public static bool CheckNewMenu(int menu = -1)
		{
			AppData instance = AppData.GetInstance();
			if (menu == 27 || menu == -1)
			{
				for (int i = 0; i < instance.chipModels_.Length; i++)
				{
					if (instance.chipModels_[i] != null && instance.chipModels_[i].state_ == 1 && instance.chipModels_[i].new_)
					{
						return true;
					}
				}
			}
			// Items count only when global flag 8 is set, and only those in category 1.
			if (menu == 10 || menu == -1)
			{
				if (instance.Check(8))
				{
					for (int j = 0; j < instance.itemData_.Length; j++)
					{
						if (instance.itemData_[j] != null && instance.itemData_[j].category_ == 1 && instance.itemData_[j].new_)
						{
							return true;
						}
					}
				}
			}
			if (menu == 19 || menu == -1)
			{
				for (int k = 0; k < instance.characters_.Length; k++)
				{
					data.Character character = instance.characters_[k];
					// A character counts only if it has no team and is on offer. It must also
					// either lack flag 8 or have bit 16 set in save slot 6.
					if (character != null && character.team_ == null && character.isOffer_)
					{
						if (!character.Check(8) || BitUtil.Check(instance.save_.ints[6], 16))
						{
							if (character.new_)
							{
								return true;
							}
						}
					}
				}
			}
			if (menu == 17 || menu == -1)
			{
				for (int l = 0; l < instance.entryData_.Length; l++)
				{
					data.EntryData entryData = instance.entryData_[l];
					if (entryData != null)
					{
						// Passes only entries whose type_ is 0, 1 or 6.
						if (!(entryData.type_ != 0) || !(entryData.type_ != 1) || !(entryData.type_ != 6))
						{
							if (entryData.state_ == 1 && entryData.new_)
							{
								return true;
							}
						}
					}
				}
				for (int m = 0; m < instance.licenseData_.Length; m++)
				{
					data.LicenseData licenseData = instance.licenseData_[m];
					if (licenseData != null)
					{
						if (licenseData.state_ == 1 && licenseData.new_)
						{
							return true;
						}
					}
				}
				// With flag 4096 set, save slot 129 holding 1 also marks this group as new.
				if (instance.Check(4096) && instance.save_.ints[129] == 1)
				{
					return true;
				}
			}
			if (menu == 31 || menu == 0)
			{
				if (FriendData.GetInstance().IsFriendDataUpdated())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the combine window for a car (type_ 3) or part target. ary1_ starts as five
		/// null slots. ary2_ collects candidate materials, each tagged with option 0 as its
		/// available count, and ary3_ starts empty. Selection and scroll are reset last.
		/// </summary>
		public void SetComposeTarget(DataPack target)
		{
			ary1_ = new Vector();
			for (int i = 0; i < 5; i++)
			{
				ary1_.Add(null);
			}
			ary2_ = new Vector();
			ary3_ = new Vector();
			foreach (data.ItemData itemData in apdat_.itemData_)
			{
				if (itemData != null)
				{
					// Only items with flag 4 and a positive stock are listed, with the stock as
					// their count.
					if (itemData.Check(4))
					{
						int stock = itemData.GetStock();
						if (stock > 0)
						{
							ary2_.Add(new DataPack(itemData).SetOption(0, stock));
						}
					}
				}
			}
			if (target.type_ == DataPack.TYPE_CAR)
			{
				List<Car> cars = apdat_.GetCars();
				for (int j = 0; j < cars.Count; j++)
				{
					Car car = cars[j];
					// Every other car is a material with count 1; the target itself is skipped by
					// reference comparison.
					if (!(car == target.Get<Car>()))
					{
						ary2_.Add(new DataPack(car).SetOption(0, 1));
						// Event 406 fires at most once, on the first material car found;
						// CheckAlreadyEvent stops repeats. Event 407 below does the same for
						// parts.
						if (!apdat_.CheckAlreadyEvent(406))
						{
							apdat_.ExecEvent(406, null, null);
						}
					}
				}
				// Kits come from this form's store_, not apdat_.store_; packs that hold no CarKit
				// are skipped.
				for (int k = 0; k < store_.kits_.Count; k++)
				{
					CarKit carKit = store_.kits_[k].Get<CarKit>();
					if (carKit != null)
					{
						ary2_.Add(new DataPack(carKit).SetOption(0, 1));
					}
				}
				apdat_.ClearTouchGuide(15);
			}
			else
			{
				for (int l = 0; l < store_.stock_.Count; l++)
				{
					Parts parts = store_.stock_[l].Get<Parts>();
					if (parts != null)
					{
						if (!(parts == target.Get<Parts>()))
						{
							ary2_.Add(new DataPack(parts).SetOption(0, 1));
							if (!apdat_.CheckAlreadyEvent(407))
							{
								apdat_.ExecEvent(407, null, null);
							}
						}
					}
				}
				apdat_.ClearTouchGuide(24);
			}
			select_ = 0;
			scrollValue_ = 0;
		}

		/// <summary>
		/// Builds the command bar for the part shown at page_. page_ must be a valid index into
		/// ary1_, and every non-empty ary1_ slot must hold a Parts. Command 7 is added only for an
		/// equipped part, 2 and 9 depend on global flags, and 8 is always last. The SwipeBox is
		/// recreated with one slot per command and cannot scroll.
		/// </summary>
		private void UpdatePartsInfoCommand()
		{
			if (ary1_.Size() <= 0)
			{
				return;
			}
			Parts parts = (Parts)ary1_.ElementAt(page_);
			List<int> list = new List<int>();
			if (parts.GetEquipCar() != null)
			{
				list.Add(7);
			}
			if (apdat_.Check(16777216))
			{
				list.Add(2);
			}
			if (apdat_.Check(262144))
			{
				list.Add(9);
			}
			list.Add(8);
			commands_ = list.ToArray();
			swipeBox_ = new SwipeBox();
			swipeBox_.Init(40, 40, commands_.Length, 2, true);
			swipeBox_.scrollEnable_ = false;
		}

		/// <summary>
		/// Builds an evolution preview from data_: a copy one grade higher with its level cut to 90
		/// percent (integer division, at least 1). For example level 15 gives 15*90/100 = 13, and
		/// level 1 gives 0, which is clamped to 1. list1_ holds old level, new level, old grade,
		/// new grade, and textAry_ holds the old and new names. Any type other than 3, 9 or 1
		/// leaves the previews null and list1_ unchanged.
		/// </summary>
		private void ResetEvolutionWindow()
		{
			car_ = null;
			kit_ = null;
			parts_ = null;
			if (data_.type_ == DataPack.TYPE_CAR)
			{
				dataList_ = data_.Get<Car>().GetEvolutionCars();
				car_ = new Car(data_.Get<Car>());
				car_.SetGrade(car_.grade_ + 1);
				car_.SetLevel(AppData.ClampMin(data_.Get<Car>().level_ * 90 / 100, 1));
				car_.name_ = Car.GetEvolutionName(car_.GetData(), car_.name_, car_.grade_);
				Car car = data_.Get<Car>();
				list1_ = new int[]
				{
					car.level_,
					car_.level_,
					car.grade_,
					car_.grade_
				};
				textAry_ = new string[]
				{
					car.name_,
					car_.name_
				};
			}
			if (data_.type_ == DataPack.TYPE_KIT)
			{
				dataList_ = data_.Get<CarKit>().GetEvolutionCars();
				kit_ = new CarKit(data_.Get<CarKit>());
				kit_.grade_++;
				kit_.level_ = AppData.ClampMin(data_.Get<CarKit>().level_ * 90 / 100, 1);
				kit_.name_ = Car.GetEvolutionName(kit_.GetData(), kit_.name_, kit_.grade_);
				CarKit carKit = data_.Get<CarKit>();
				list1_ = new int[]
				{
					carKit.level_,
					kit_.level_,
					carKit.grade_,
					kit_.grade_
				};
				textAry_ = new string[]
				{
					carKit.name_,
					kit_.name_
				};
			}
			if (data_.type_ == DataPack.TYPE_PARTS)
			{
				dataList_ = data_.Get<Parts>().GetEvolutionParts();
				parts_ = new Parts(data_.Get<Parts>());
				// Parts go up with GradeUp and keep GetName(), while cars and kits get a new
				// evolution name from Car.GetEvolutionName.
				parts_.GradeUp();
				parts_.level_ = AppData.ClampMin(data_.Get<Parts>().level_ * 90 / 100, 1);
				Parts parts = data_.Get<Parts>();
				list1_ = new int[]
				{
					parts.level_,
					parts_.level_,
					parts.grade_,
					parts_.grade_
				};
				textAry_ = new string[]
				{
					parts.GetName(),
					parts_.GetName()
				};
			}
		}

		/// <summary>
		/// Groups store stock into tabs for the window type in type_, filtered by arg1_: 0 shows
		/// everything, 1 items only, 2 parts only, 3 kits only. The per-kind counts decide which
		/// tabs exist. The result is left in dataTable_, and dataList_ is cleared at the end.
		/// </summary>
		private void ResetStoreWindow()
		{
			store_.Sort(null);
			dataList_ = new List<DataPack>();
			List<DataPack> list = apdat_.store_.stock_;
			if (type_ == TYPE_GARBAGE)
			{
				list = apdat_.store_.GetGarbageStocks();
			}
			else
			{
				list = apdat_.store_.GetStocks();
			}
			// Counters: array per item category (categories must be below 20), array2 per parts
			// type, and array3 with slot 0 for cars and slot 1 for kits. array4 merges items by id
			// so each id shows once.
			int[] array = new int[20];
			int[] array2 = new int[apdat_.partsTypeData_.Length];
			int[] array3 = new int[10];
			DataPack[] array4 = new DataPack[apdat_.itemData_.Length];
			for (int i = 0; i < list.Count; i++)
			{
				DataPack dataPack = list[i];
				if (dataPack.type_ == DataPack.TYPE_ITEM)
				{
					if (arg1_ != 0)
					{
						if (arg1_ != 1)
						{
							continue;
						}
					}
					// Type 139 never lists items. It also skips any part or kit for which
					// CheckWorkEvolution returns true.
					if (type_ == TYPE_EVOLUTION_SELECT)
					{
						continue;
					}
					data.ItemData itemData = dataPack.Get<data.ItemData>();
					array[itemData.category_]++;
					// A repeat item id raises num_ on the one copied pack already listed, rather
					// than adding a second row.
					if (array4[itemData.id_] != null)
					{
						array4[itemData.id_].num_++;
					}
					else
					{
						array4[itemData.id_] = new DataPack(dataPack);
						dataList_.Add(array4[itemData.id_]);
					}
				}
				else if (dataPack.type_ == DataPack.TYPE_PARTS)
				{
					if (arg1_ != 0)
					{
						if (arg1_ != 2)
						{
							continue;
						}
					}
					Parts parts = dataPack.Get<Parts>();
					if (type_ == TYPE_EVOLUTION_SELECT && apdat_.CheckWorkEvolution(parts))
					{
						continue;
					}
					array2[parts.GetData().type_]++;
					dataList_.Add(new DataPack(dataPack));
				}
				else if (dataPack.type_ == DataPack.TYPE_KIT)
				{
					if (arg1_ != 0)
					{
						if (arg1_ != 3)
						{
							continue;
						}
					}
					CarKit carKit = dataPack.Get<CarKit>();
					if (type_ == TYPE_EVOLUTION_SELECT && apdat_.CheckWorkEvolution(carKit))
					{
						continue;
					}
					array3[1]++;
					dataList_.Add(new DataPack(dataPack));
				}
			}
			// Type 86 also lists parts fitted to every garage car, unless the filter is items-only
			// or kits-only.
			if (type_ == TYPE_STORE)
			{
				if (arg1_ == 0 || arg1_ == 2)
				{
					foreach (Car car in apdat_.garage_)
					{
						foreach (Parts parts2 in car.parts_)
						{
							if (parts2 != null)
							{
								array2[parts2.GetData().type_]++;
								dataList_.Add(new DataPack(parts2));
							}
						}
					}
				}
			}
			// Type 139 adds garage cars with state_ 0 that pass the CheckWorkEvolution test, then
			// the parts fitted to every state_ 0 car. Each car, kit or part is then tagged: option
			// 1 when grade_ has reached GetGradeLimit, option 2 when it has no evolution targets,
			// otherwise 0.
			if (type_ == TYPE_EVOLUTION_SELECT)
			{
				foreach (Car car2 in apdat_.garage_)
				{
					if (car2.state_ == 0)
					{
						if (!apdat_.CheckWorkEvolution(car2))
						{
							array3[0]++;
							dataList_.Add(new DataPack(car2));
						}
					}
				}
				foreach (Car car3 in apdat_.garage_)
				{
					if (car3.state_ == 0)
					{
						foreach (Parts parts3 in car3.parts_)
						{
							if (parts3 != null)
							{
								array2[parts3.GetData().type_]++;
								dataList_.Add(new DataPack(parts3));
							}
						}
					}
				}
				if (type_ == TYPE_EVOLUTION_SELECT)
				{
					foreach (DataPack dataPack2 in dataList_)
					{
						if (dataPack2.type_ == DataPack.TYPE_CAR)
						{
							Car car4 = dataPack2.Get<Car>();
							if (car4.grade_ >= car4.GetGradeLimit())
							{
								dataPack2.SetOption(1);
							}
							else if (car4.GetEvolutionCars().Count <= 0)
							{
								dataPack2.SetOption(2);
							}
							else
							{
								dataPack2.SetOption(0);
							}
						}
						else if (dataPack2.type_ == DataPack.TYPE_KIT)
						{
							CarKit carKit2 = dataPack2.Get<CarKit>();
							if (carKit2.grade_ >= carKit2.GetGradeLimit())
							{
								dataPack2.SetOption(1);
							}
							else if (carKit2.GetEvolutionCars().Count <= 0)
							{
								dataPack2.SetOption(2);
							}
							else
							{
								dataPack2.SetOption(0);
							}
						}
						else if (dataPack2.type_ == DataPack.TYPE_PARTS)
						{
							Parts parts4 = dataPack2.Get<Parts>();
							if (parts4.grade_ >= parts4.GetGradeLimit())
							{
								dataPack2.SetOption(1);
							}
							else if (parts4.GetEvolutionParts().Count <= 0)
							{
								dataPack2.SetOption(2);
							}
							else
							{
								dataPack2.SetOption(0);
							}
						}
					}
				}
			}
			store_.Sort(dataList_);
			// Tab ids: -1 is the all tab, 0-19 an item category, 200+k cars (k=0) or kits (k=1),
			// and 100+l a parts type. Tabs are added in that order.
			List<int> list2 = new List<int>();
			list2.Add(-1);
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j] > 0)
				{
					list2.Add(j);
				}
			}
			for (int k = 0; k < array3.Length; k++)
			{
				if (array3[k] > 0)
				{
					list2.Add(200 + k);
				}
			}
			for (int l = 0; l < array2.Length; l++)
			{
				if (array2[l] > 0)
				{
					list2.Add(100 + l);
				}
			}
			// If only one tab exists besides the all tab, it would repeat the all tab, so it is
			// dropped. For example items only in category 3 give [-1, 3], which becomes [-1].
			if (list2.Count == 2)
			{
				list2.RemoveAt(list2.Count - 1);
			}
			dataTable_ = new List<game.map.DataTable>();
			for (int m = 0; m < list2.Count; m++)
			{
				int num = list2[m];
				game.map.DataTable dataTable = new game.map.DataTable(0, null);
				dataTable.Id = num;
				foreach (DataPack dataPack3 in dataList_)
				{
					// Decodes the tab id: num/100 picks the kind and num%100 the category. For -1
					// this gives 0 and -1, which no category matches, so only the all-tab flag
					// lets packs in.
					bool flag = num == -1;
					int num2 = num / 100;
					int num3 = num % 100;
					if (dataPack3.type_ == DataPack.TYPE_ITEM && num2 == 0 && num3 == dataPack3.Get<data.ItemData>().category_)
					{
						flag = true;
					}
					if (dataPack3.type_ == DataPack.TYPE_PARTS && num2 == 1 && num3 == dataPack3.Get<Parts>().GetData().type_)
					{
						flag = true;
					}
					if (dataPack3.type_ == DataPack.TYPE_KIT && num2 == 2 && num3 == 1)
					{
						flag = true;
					}
					if (dataPack3.type_ == DataPack.TYPE_CAR && num2 == 2 && num3 == 0)
					{
						flag = true;
					}
					if (flag)
					{
						dataTable.List.Add(dataPack3);
					}
				}
				dataTable_.Add(dataTable);
			}
			dataList_ = null;
		}

		/// <summary>
		/// Picks a car and driver for display. It starts with the first driver and first car found
		/// across groups_, and falls back to the first owned car. Save pairs (25,26) and then
		/// (27,28) hold a group index and a garage id. The first pair with neither value at -1
		/// overrides both choices.
		/// </summary>
		private void GetDefaultCarDriver(out Car car, out data.Character driver)
		{
			driver = null;
			car = null;
			for (int i = 0; i < apdat_.groups_.Length; i++)
			{
				if (driver == null)
				{
					driver = apdat_.groups_[i].GetDriver();
				}
				if (car == null)
				{
					car = apdat_.groups_[i].car_;
				}
			}
			if (car == null && apdat_.GetCars().Count > 0)
			{
				car = apdat_.GetCars()[0];
			}
			for (int j = 0; j < 2; j++)
			{
				int num = -1;
				int id = -1;
				if (j == 0)
				{
					num = apdat_.save_.ints[25];
					id = apdat_.save_.ints[26];
				}
				else
				{
					num = apdat_.save_.ints[27];
					id = apdat_.save_.ints[28];
				}
				if (num != -1)
				{
					if (id != -1)
					{
						driver = apdat_.groups_[num].GetDriver();
						car = apdat_.SearchGarage(id);
						break;
					}
				}
			}
		}

		/// <summary>
		/// For entries with flag 8 and at least five past entries, the time is replaced with one
		/// between rival preliminary times. Racers with team_ 0 are left out of the list. After
		/// sorting, num is one past the highest index whose time is below the given time. With the
		/// list [100, 110, 130] and time 120, num is 2 and the result is 100 + (110 - 100) / 2 =
		/// 105. When one or no rival time is below the given time, the time is returned unchanged.
		/// </summary>
		private int RevisePreliminaryTime(data.EntryData entry, int time)
		{
			if (entry.Check(8))
			{
				if (entry.entryCount_ >= 5)
				{
					data.CircuitData circuit = entry.GetCircuit(-1);
					List<int> list = new List<int>();
					for (int i = 0; i < apdat_.mapRace_.racers_.Count; i++)
					{
						Human human = apdat_.mapRace_.racers_[i];
						if (human.team_ != 0)
						{
							list.Add(circuit.GetPreliminary(entry, human.team_, human.car_, true, human));
						}
					}
					ArrayUtil.Sort<int>(list, null, null);
					int num = 0;
					for (int j = list.Count - 1; j >= 0; j--)
					{
						if (list[j] < time)
						{
							num = j + 1;
							break;
						}
					}
					if (num > 1)
					{
						return list[num - 2] + (list[num - 1] - list[num - 2]) / 2;
					}
				}
			}
			return time;
		}

		/// <summary>
		/// Switches the store filter tab. arg1_ must be assigned before ResetStoreWindow, because
		/// the rebuild reads it. The swipe tabs are remade only after dataTable_ exists.
		/// </summary>
		public void ChangeStoreWindow(int type)
		{
			page_ = 0;
			arg1_ = type;
			select_ = 0;
			scrollValue_ = 0;
			ResetStoreWindow();
			MakeDataTableSwipe();
			surface.GameView.ClearMarker();
		}

		/// <summary>
		/// Field-by-field equality for kits. name_ is compared with C# string ==, which compares
		/// contents.
		/// </summary>
		private bool EqualsKit(CarKit kit1, CarKit kit2)
		{
			return kit1.car_ == kit2.car_ && kit1.grade_ == kit2.grade_ && kit1.level_ == kit2.level_ && kit1.color_ == kit2.color_ && kit1.isLots_ == kit2.isLots_ && kit1.name_ == kit2.name_;
		}

		/// <summary>
		/// Draws blinking arrows when content goes past the window edges. An arrow shows at wnd[1]
		/// if the last item reaches or passes it, and at wnd[3] if the first item starts at or
		/// before it. loopCounter_/10%2 switches between 0 and 1 every ten ticks, which moves each
		/// arrow by one pixel.
		/// </summary>
		private void DrawSwipeScroll(Graphics g, int[] wnd, SwipeBox swipe)
		{
			if (swipe.items_.Length <= 0)
			{
				return;
			}
			SwipeBox.SwipeItem swipeItem = swipe.items_[swipe.items_.Length - 1];
			if (wnd[1] <= swipeItem.x_ + swipeItem.Width)
			{
				apdat_.resCom_.DrawSebAnchor(g, wnd[1] - 1 + loopCounter_ / 10 % 2, swipeItem.y_ + swipeItem.Height / 2, 17, 1, 33);
			}
			swipeItem = swipe.items_[0];
			if (swipeItem.x_ <= wnd[3])
			{
				apdat_.resCom_.DrawSebAnchor(g, wnd[3] + 2 - loopCounter_ / 10 % 2, swipeItem.y_ + swipeItem.Height / 2, 17, 0, 36);
			}
		}

		/// <summary>
		/// Returns grade_ and sets its grade limit and evolution cost for a kit, car or part. Any
		/// other pack type gives -1 for all three.
		/// </summary>
		private int GetGrade(DataPack data, out int limit, out int cost)
		{
			if (data.type_ == DataPack.TYPE_KIT)
			{
				CarKit carKit = data.Get<CarKit>();
				limit = carKit.GetGradeLimit();
				cost = carKit.GetEvolutionCost();
				return carKit.grade_;
			}
			if (data.type_ == DataPack.TYPE_CAR)
			{
				Car car = data.Get<Car>();
				limit = car.GetGradeLimit();
				cost = car.GetEvolutionCost();
				return car.grade_;
			}
			if (data.type_ == DataPack.TYPE_PARTS)
			{
				Parts parts = data.Get<Parts>();
				limit = parts.GetGradeLimit();
				cost = parts.GetEvolutionCost();
				return parts.grade_;
			}
			limit = -1;
			cost = -1;
			return -1;
		}

		/// <summary>
		/// Draws one hint balloon for an entry when entry, car and group are all present. Win
		/// percentage takes priority, and only entry types 2 and 6 compute it. Type 2 uses the
		/// online team's car and the entry's road, weather, temperature and time zone, so team must
		/// not be null there. When no percentage is computed and checkRoad is set, a road hint may
		/// be drawn instead.
		/// </summary>
		private void DrawEntryEstimate(Graphics g, int x, int y, data.EntryData entry, data.TeamData team, Group group, Car car, bool checkWinPer = true, bool checkRoad = true)
		{
			if (entry != null)
			{
				if (car != null)
				{
					if (group != null)
					{
						int num = -1;
						if (checkWinPer)
						{
							if (entry.type_ == 2 || entry.type_ == 6)
							{
								if (group != null)
								{
									if (car != null)
									{
										if (entry.type_ == 2)
										{
											num = apdat_.GetWinningPercentage(entry, team.onlineTeam_.car_, team.onlineTeam_, entry.GetRoad(-1), entry.GetWeather(-1), entry.GetTemperature(-1), entry.GetTimeZone(-1), group, car);
										}
										else
										{
											num = apdat_.GetWinningPercentage(entry, group, car);
										}
									}
								}
							}
						}
						if (num != -1)
						{
							// The percentage is shown dark gray by default, red at 30 or less and
							// blue at 70 or more. For example 25 is red and 70 is blue.
							string text = "<co=30,30,30>";
							if (num <= 30)
							{
								text = "<co=255,0,0>";
							}
							if (num >= 70)
							{
								text = "<co=0,0,255>";
							}
							Balloon balloon = new Balloon(MyFormBase.LT("胜率 <0><1>%</co>", new string[]
							{
								text + "\t" + num
							}), -15972869);
							balloon.Draw(g, x, y);
						}
						else if (checkRoad)
						{
							// The road hint uses the car's stat at index 22 plus the road id. It
							// shows only when the rank is below 2 and the car data lacks flag 512,
							// and the rank icon is drawn at 0.8 scale beside the label.
							int rank = apdat_.GetCompatiRank(car.GetSpeck(22 + entry.GetRoad(-1), true, true));
							if (rank < 2)
							{
								if (!car.GetData().Check(512))
								{
									Balloon balloon2 = new Balloon("路面", -51144);
									balloon2.SetSpace(0, 15, 0, 0, delegate(Graphics bg, float by, RectangleF bleft, RectangleF bright)
									{
										g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0f, 0f));
										apdat_.resCom_.DrawSebAnchor(g, bright.right + 2f, bright.top - 6f, 43, rank, 4);
										g.PopMatrix();
									});
									balloon2.Draw(g, x, y);
								}
							}
						}
					}
				}
			}
		}

		public static void DrawLine(Graphics g, int x1, int y1, int x2, int y2, int color)
		{
			g.SetColor(color);
			g.DrawLine(x1, y1, x2, y2, 1f);
		}

		/// <summary>
		/// Draws dots by placing a 1-pixel segment every 3 pixels from x1 toward x2, so x1 must be
		/// less than x2 or nothing is drawn. Devices that report weak drawing get a solid line
		/// instead.
		/// </summary>
		public static void DrawDotLine(Graphics g, int x1, int y1, int x2, int y2, int color)
		{
			g.SetColor(color);
			if (KairoPlugin.IsWeakDrawDevice())
			{
				g.DrawLine(x1, y1, x2, y2, 1f);
			}
			else
			{
				for (int i = x1; i < x2; i += 3)
				{
					g.DrawLine(i, y1, i + 1, y2, 1f);
				}
			}
		}

		public static void DrawRect(Graphics g, int x, int y, int width, int height, int color)
		{
			g.SetColor(color);
			g.DrawRect(x, y, width, height);
		}

		/// <summary>
		/// DrawRect2 and DrawRect3 nest outlines, each inset 1 pixel on every side and 2 pixels
		/// narrower and shorter.
		/// </summary>
		public static void DrawRect2(Graphics g, int x, int y, int width, int height, int color1, int color2)
		{
			g.SetColor(color1);
			g.DrawRect(x, y, width, height);
			g.SetColor(color2);
			g.DrawRect(x + 1, y + 1, width - 2, height - 2);
		}

		public static void DrawRect3(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
		{
			g.SetColor(color1);
			g.DrawRect(x, y, width, height);
			g.SetColor(color2);
			g.DrawRect(x + 1, y + 1, width - 2, height - 2);
			g.SetColor(color3);
			g.DrawRect(x + 2, y + 2, width - 4, height - 4);
		}

		public static void FillRect(Graphics g, int x, int y, int width, int height, int color)
		{
			g.SetColor(color);
			g.FillRect(x, y, width, height);
		}

		/// <summary>
		/// The outline is drawn at width-1 and height-1 so it lands on the last pixel. The fill
		/// then covers the inside starting 1 pixel in.
		/// </summary>
		public static void FillRect2(Graphics g, int x, int y, int width, int height, int color1, int color2)
		{
			DrawRect(g, x, y, width - 1, height - 1, color1);
			FillRect(g, x + 1, y + 1, width - 2, height - 2, color2);
		}

		public static void FillRect3(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
		{
			DrawRect(g, x, y, width - 1, height - 1, color1);
			DrawRect(g, x + 1, y + 1, width - 3, height - 3, color2);
			FillRect(g, x + 2, y + 2, width - 4, height - 4, color3);
		}

		public static void FillRect4(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3, int color4)
		{
			DrawRect(g, x, y, width - 1, height - 1, color1);
			DrawRect(g, x + 1, y + 1, width - 3, height - 3, color2);
			DrawRect(g, x + 2, y + 2, width - 5, height - 5, color3);
			FillRect(g, x + 3, y + 3, width - 6, height - 6, color4);
		}

		/// <summary>
		/// Draws an outline with a shadow line along the inner bottom and right edges, then fills
		/// the remaining area.
		/// </summary>
		public static void FillRectShadow(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
		{
			DrawRect(g, x, y, width - 1, height - 1, color1);
			DrawLine(g, x + 1, y + (height - 2), x + (width - 2), y + (height - 2), color2);
			DrawLine(g, x + (width - 2), y + 1, x + (width - 2), y + (height - 2), color2);
			FillRect(g, x + 1, y + 1, width - 3, height - 3, color3);
		}

		/// <summary>
		/// A horizontal band: 1-pixel lines in color1 on top and bottom, with color2 between them.
		/// </summary>
		public static void DrawObi(Graphics g, int x, int y, int width, int height, int color1, int color2)
		{
			FillRect(g, x, y, width, 1, color1);
			FillRect(g, x, y + 1, width, height - 2, color2);
			FillRect(g, x, y + height - 1, width, 1, color1);
		}

		/// <summary>
		/// Returns the shared FillCaption_result array rather than a new one. The next call
		/// overwrites it, so a caller that keeps the rectangle must copy it. FillCaption4 works the
		/// same way.
		/// </summary>
		public int[] FillCaption(Graphics g, int x, int y, int w, int h, int color)
		{
			g.SetColor(color);
			g.FillRect(x, y, w, h);
			FillCaption_result[0] = x;
			FillCaption_result[1] = y;
			FillCaption_result[2] = w;
			FillCaption_result[3] = h;
			return FillCaption_result;
		}

		public int[] FillCaption4(Graphics g, int x, int y, int w, int h, int color1, int color2, int color3, int color4)
		{
			g.SetColor(color1);
			g.DrawRect(x, y, w - 1, h - 1);
			g.SetColor(color2);
			g.DrawRect(x + 1, y + 1, w - 3, h - 3);
			g.SetColor(color3);
			g.DrawRect(x + 2, y + 2, w - 5, h - 5);
			g.SetColor(color4);
			g.FillRect(x + 3, y + 3, w - 6, h - 6);
			FillCaption4_result[0] = x;
			FillCaption4_result[1] = y;
			FillCaption4_result[2] = w;
			FillCaption4_result[3] = h;
			return FillCaption4_result;
		}

		/// <summary>
		/// Picks one billing item to show per sale series. Items with a series number that share a
		/// series name get one group index. Items without a series number (-1) each get their own
		/// group.
		/// </summary>
		public void UpdateSaleList()
		{
			MyBilling instance = MyBilling.GetInstance();
			BillingItem[] sales = instance.GetSales();
			int[] array = new int[sales.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = -1;
			}
			int num = 0;
			for (int j = 0; j < sales.Length; j++)
			{
				if (array[j] == -1)
				{
					if (sales[j].GetSeriesNumber() != -1)
					{
						for (int k = j + 1; k < sales.Length; k++)
						{
							if (sales[k].GetSeriesNumber() != -1 && sales[j].GetSeriesName().Equals(sales[k].GetSeriesName()))
							{
								array[k] = num;
							}
						}
					}
					array[j] = num;
					num++;
				}
			}
			Vector vector = new Vector();
			// In each group, the item with state 0 and the lowest series number wins. If no item
			// has state 0, the one with the highest series number is used. For example a series at
			// numbers 1-3 where 1 is in another state shows number 2.
			for (int l = 0; l < num; l++)
			{
				BillingItem billingItem = null;
				BillingItem billingItem2 = null;
				int num2 = int.MaxValue;
				int num3 = int.MinValue;
				for (int m = 0; m < array.Length; m++)
				{
					if (array[m] == l)
					{
						BillingItem billingItem3 = sales[m];
						if (billingItem3.GetState() == 0)
						{
							if (billingItem3.GetSeriesNumber() < num2)
							{
								num2 = billingItem3.GetSeriesNumber();
								billingItem = billingItem3;
							}
						}
						if (billingItem3.GetState() != 0)
						{
							if (billingItem3.GetSeriesNumber() > num3)
							{
								num3 = billingItem3.GetSeriesNumber();
								billingItem2 = billingItem3;
							}
						}
					}
				}
				if (billingItem != null)
				{
					vector.AddElement(billingItem);
				}
				else if (billingItem2 != null)
				{
					vector.AddElement(billingItem2);
				}
			}
			// For type 94, each chosen item is wrapped in a DataPack with option -1.
			if (type_ == TYPE_TREASURE_SHOP)
			{
				Vector vector2 = new Vector();
				for (int n = 0; n < vector.Size(); n++)
				{
					BillingItem billingItem4 = (BillingItem)vector.ElementAt(n);
					vector2.Add(new DataPack(billingItem4).SetOption(-1));
				}
			}
		}

		/// <summary>
		/// Draws the nitro button sized by tank count and returns the x of its right edge. The
		/// content width is 10 + (tanks-1)*11, so three tanks give 32. The touch box starts 5
		/// pixels left of and 4 pixels above the anchor, and is 11 wider and 25 tall (43x25 here).
		/// Pressing touch 53 for this car's garage index switches the frames to offset 3 and moves
		/// the tank down 1 pixel.
		/// </summary>
		public int DrawNitroButton(Graphics g, int x, int y, Car car)
		{
			int num = 11;
			int nitroTankNum = car.GetNitroTankNum();
			float[] anchorPositionF = Graphics.GetAnchorPositionF(x, y, 10 + (nitroTankNum - 1) * num, 16f, 0);
			int num2 = (nitroTankNum - 1) * num + 10;
			int num3 = 16;
			int num4 = (int)anchorPositionF[0] - 5;
			int num5 = (int)anchorPositionF[1] - 4;
			int num6 = num2 + 11;
			int num7 = 25;
			bool flag = view_.CheckTouch(53, apdat_.garage_.IndexOf(car));
			int num8 = flag ? 3 : 0;
			int num9 = num4;
			int num10 = num5;
			// Background frames are drawn at half scale, so positions and the repeated middle
			// width are doubled (num6*2 - 40) to cover num6 on screen.
			g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
			g.BeginLocalCoordination(ref num9, ref num10);
			apdat_.resCom_.DrawSebAnchor(g, num9, num10, 184, num8, 0);
			apdat_.DrawSebRepeat(g, apdat_.resCom_, num9 + 20, num10, 184, num8 + 1, num6 * 2 - 40);
			apdat_.resCom_.DrawSebAnchor(g, num9 + num6 * 2, num10, 184, num8 + 2, 4);
			g.EndLocalCoordination();
			g.PopMatrix();
			int num11 = flag ? 1 : 0;
			// While this car is animating, the tank level eases from nitroAnimValue_ to nitro_
			// over 500 ms from nitroAnimationTime_. The animation ends once the level reaches
			// nitro_.
			if (nitroAnimCar_ == car)
			{
				int num12 = (int)Graph.Easing(nitroAnimValue_, car.nitro_, 500L, JSystem.CurrentTimeMillis() - nitroAnimationTime_, 80);
				apdat_.DrawNitroTank(g, x, y + num11, car, 1, num12, 0, 11f);
				if (num12 == car.nitro_)
				{
					nitroAnimCar_ = null;
				}
			}
			else
			{
				apdat_.DrawNitroTank(g, x, y + num11, car, 1, -1, 0, 11f);
			}
			surface.GameView.AddTouch(g, 53, num4, num5, num6, num7, apdat_.garage_.IndexOf(car), TouchOption.Create(4));
			return num4 + num6;
		}
	}
}
