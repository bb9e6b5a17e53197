/*
 * Per-type initializers that SubForm.Init dispatches to, covering group, team, offer and member
 * lists, race preparation and setup, repair, team creation, saving, clear points, painting, config
 * and the manual. Each reads the AppData held in apdat_ and fills the form's working fields, such
 * as list1_, tabs_, qlist1_, ary1_, select_ and page_. Character lists use negative values as
 * non-character rows: -1 where a group has no driver, -2 where it has fewer mechanics than
 * GetMechanicMax, and -10, -15 or -100 - j as section headers. Several initializers fire a
 * one-time event through CheckAlreadyEvent/ExecEvent, or queue Humans into updateResourceHumans_
 * and call UpdateResource. They depend on fields set before Init, such as value1_, arg1_, arg2_,
 * entry_, human_, car_ or ary1_.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game.map;
using game.ui;
using java.lang;
using java.util;
using kairo.unity.graph;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using UnityEngine;
using data;
using game;
using System.Text.RegularExpressions;
using Object = System.Object;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
	{
        private void TYPE_GROUPINFO_Init()
		{
			// value1_ must already hold a valid group index.
			game.Group group = this.apdat_.groups_[this.value1_];
			Vector vector = new Vector();
			if (group.driver_ == -1)
			{
				// list1_ rows are the driver (or -1 when there is none), each mechanic, then -2 if
				// the group has room below GetMechanicMax. For example, no driver, two mechanics
				// and a maximum of 3 give {-1, m1, m2, -2}.
				vector.AddElement(new JInteger(-1));
			}
			else
			{
				vector.AddElement(new JInteger(group.driver_));
			}
			for (int i = 0; i < group.mechanic_.Size(); i++)
			{
				vector.AddElement(group.mechanic_.ElementAt(i));
			}
			if (group.mechanic_.Size() < this.apdat_.GetMechanicMax())
			{
				vector.AddElement(new JInteger(-2));
			}
			this.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
			vector = new Vector();
			// Tabs 0, 1 and 5 are always present. A 6 is appended once for each listed character
			// with more than one skill slot, so two such members add two 6s.
			vector.AddElement(new JInteger(0));
			vector.AddElement(new JInteger(1));
			vector.AddElement(new JInteger(5));
			for (int j = 0; j < this.list1_.Length; j++)
			{
				if (this.list1_[j] >= 0 && this.apdat_.characters_[this.list1_[j]].GetSkillSlots().Length > 1)
				{
					vector.AddElement(new JInteger(6));
				}
			}
			this.tabs_ = this.apdat_.IntegerVectorToIntAry(vector);
			this.apdat_.ClearTouchGuide(7);
			this.popupPanel_ = new PopupPanel();
			// The popup is anchored at w/2 + w/3 of the game width (e.g. 120 + 80 = 200 for w =
			// 240) and at 3 units less than the game height.
			this.popupPanel_.Open(this.view_.GetGameWidth() / 2 + this.view_.GetGameWidth() / 3, this.view_.GetGameHeight() - 3, false);
			this.popupPanel_.Add(new PopupPanel.PopupType[]
			{
				PopupPanel.PopupType.Employ
			});
			this.popupPanel_.Add(new PopupPanel.PopupType[]
			{
				PopupPanel.PopupType.Layoff
			});
			this.popupPanel_.Add(new PopupPanel.PopupType[]
			{
				PopupPanel.PopupType.Group1
			});
			// Group2 and Group3 entries are added only when that many groups exist.
			if (this.apdat_.groups_.Length >= 2)
			{
				this.popupPanel_.Add(new PopupPanel.PopupType[]
				{
					PopupPanel.PopupType.Group2
				});
			}
			if (this.apdat_.groups_.Length >= 3)
			{
				this.popupPanel_.Add(new PopupPanel.PopupType[]
				{
					PopupPanel.PopupType.Group3
				});
			}
		}

		private void TYPE_TEAMINFO_Init()
		{
			// ary1_ collects {character index, y, x offset} for every mechanic of every group,
			// followed by every driver.
			this.ary1_ = new Vector();
			for (int i = 0; i < this.apdat_.groups_.Length; i++)
			{
				for (int j = 0; j < this.apdat_.groups_[i].mechanic_.Size(); j++)
				{
					int num = ((JInteger)this.apdat_.groups_[i].mechanic_.ElementAt(j)).IntValue();
					int size = this.ary1_.Size();
					// Mechanics are placed in pairs. Even positions sit at y = 20*(n/2) with
					// offset 0; odd positions at that y + 12 with offset -8. Positions 0 to 3
					// therefore give (0,0), (12,-8), (20,0) and (32,-8).
					int num2 = 20 * (size / 2) + 12 * (size % 2);
					int num3 = size % 2 * -8;
					this.ary1_.AddElement(new int[]
					{
						num,
						num2,
						num3
					});
				}
			}
			int num4 = 1;
			// num5 is the mechanic row count rounded up ((n + 1) / 2). Drivers follow at 20*(num5
			// + k) for k = 1, 2, …, so 3 mechanics put the first driver at 60 and the next at 80.
			int num5 = (this.ary1_.Size() + 1) / 2;
			for (int k = 0; k < this.apdat_.groups_.Length; k++)
			{
				if (this.apdat_.groups_[k].driver_ != -1)
				{
					int num6 = 20 * (num5 + num4);
					int num7 = 0;
					this.ary1_.AddElement(new int[]
					{
						this.apdat_.groups_[k].driver_,
						num6,
						num7
					});
					num4++;
				}
			}
			// list1_ holds the y span of all rows, widened by 8 at each end; ary1_ must be
			// non-empty here.
			int num8 = ((int[])this.ary1_.FirstElement())[1] - 8;
			int num9 = ((int[])this.ary1_.LastElement())[1] + 8;
			this.list1_ = new int[]
			{
				num8,
				num9
			};
            List<List<CarData>> list = new List<List<CarData>>();
			List<CarData> list2 = new List<CarData>();
			foreach (CarData carData in this.apdat_.carData_)
			{
				// Cars for which Check(1024) is true are left out.
				if (carData != null && !carData.Check(1024))
				{
					list2.Add(carData);
				}
			}
			// Adjacent-swap sort into ascending sort_ order.
			for (int num10 = 0; num10 < list2.Count - 1; num10++)
			{
				for (int num11 = list2.Count - 1; num11 > num10; num11--)
				{
					if (list2[num11 - 1].sort_ > list2[num11].sort_)
					{
						Util.ArrayChange(list2, num11 - 1, num11);
					}
				}
			}
			CarData carData2 = null;
			foreach (CarData carData3 in list2)
			{
				if (carData3 != null)
				{
					// A new row starts for the first car, at each bodyStyle_ change, or when the
					// current row already holds 4 cars. For example, styles A,A,A,A,A,B give rows
					// of 4, 1 and 1.
					if (carData2 == null || carData3.bodyStyle_ != carData2.bodyStyle_ || list.Last().Count >= 4)
					{
						list.Add(new List<CarData>());
					}
					list.Last().Add(carData3);
					carData2 = carData3;
				}
			}
			this.qlist1_ = new int[list.Count][];
			for (int num12 = 0; num12 < list.Count; num12++)
			{
				this.qlist1_[num12] = new int[4];
				// Each qlist1_ row has a fixed size of 4 ids, with unused slots padded with -1.
				Util.ArrayInit(this.qlist1_[num12], -1);
				for (int num13 = 0; num13 < list[num12].Count; num13++)
				{
					this.qlist1_[num12][num13] = list[num12][num13].id_;
				}
			}
			this.selects_ = new int[2];
            List<int> list3 = new List<int>();
            foreach (LicenseData licenseData in this.apdat_.licenseData_)
            {
                if (licenseData != null && licenseData.state_ != 0)
                {
                    list3.Add(licenseData.id_);
                }
            }
            // Only licenses with a non-zero state_ are listed. The comparator returns the second
            // argument's DecideLicenseNo minus the first argument's.
            ArrayUtil.Sort<int>(list3, (int rData, int lData) => this.apdat_.DecideLicenseNo(lData) - this.apdat_.DecideLicenseNo(rData), null);
            this.list2_ = list3.ToArray();
            List<History.Record> list4 = new List<History.Record>();
            // History records are filtered per category index j before merging. j = 8 keeps only
            // its first record, and j = 0 keeps records whose args_[0] is a multiple of 10. j = 6
            // and j = 7 drop records whose args_[0] is outside entryData_, and j = 6 also drops
            // records whose entry has type_ 6 and a non-zero args_[1]. Every other category keeps
            // all its records.
            for (int j = 0 ; j < this.apdat_.history_.records_.Length ; j++) {
                List<History.Record> list5 = this.apdat_.history_.records_[j];
                if (8 == j) {
                    if (0 < list5.Count) {
                        list4.Add(list5[0]);
                    }
                } else if (0 == j) {
                    foreach (History.Record record in list5) {
                        if (0 == record.args_[0] % 10) {
                            list4.Add(record);
                        }
                    }
                } else if (6 == j) {
                    foreach (History.Record record2 in list5) {
                        if (record2.args_[0] < 0 || this.apdat_.entryData_.Length <= record2.args_[0]) continue;
                        if (6 == this.apdat_.entryData_[record2.args_[0]].type_ && 0 != record2.args_[1]) continue;
                        list4.Add(record2);
                    }
                } else if (7 == j) {
                    foreach (History.Record record3 in list5) {
                        if (record3.args_[0] < 0 || this.apdat_.entryData_.Length <= record3.args_[0]) continue;
                        list4.Add(record3);
                    }
                } else {
                    foreach (History.Record record4 in list5) {
                        list4.Add(record4);
                    }
                }
            }
            // list6 is the same list object as list4, so sorting it reorders list4, which the loop
            // below walks. As in the license sort, the comparator passes its second parameter
            // first.
            List<History.Record> list6 = list4;
            ArrayUtil.Sort<History.Record>(list6, (History.Record rData, History.Record lData) => {
                return DateCompare(lData.date_, rData.date_);
            }, null);
            
            this.ary2_ = new Vector();
			// ary2_ inserts a date_ object before the first record of each calendar day. The first
			// three GetCalendar fields are packed into one key, so {2, 3, 14} gives 20314. num14
			// starts at -1, so the first record always gets a header.
			int num14 = -1;
			for (int l = 0; l < list4.Count; l++)
			{
				int[] calendar = this.apdat_.GetCalendar(list4[l].date_, false);
				int num15 = calendar[0] * 10000 + calendar[1] * 100 + calendar[2];
				if (num15 != num14)
				{
					this.ary2_.Add(list4[l].date_);
					num14 = num15;
				}
				this.ary2_.Add(list4[l]);
			}
		}

		private void TYPE_OFFERLIST_Init()
		{
			// A list1_ filled before Init is kept. Otherwise it is built from characters passing
			// CheckOfferList: arg1_ 1 requires Check(4), arg1_ 2 requires Check(8), and any other
			// value takes all of them.
			if (this.list1_ == null)
			{
				Vector vector = new Vector();
				for (int i = 0; i < this.apdat_.characters_.Length; i++)
				{
					data.Character character = this.apdat_.characters_[i];
					if (character != null)
					{
						if (character.CheckOfferList())
						{
							if ((this.arg1_ != 1 || character.Check(4)) && (this.arg1_ != 2 || character.Check(8)))
							{
								vector.AddElement(new JInteger(i));
							}
						}
					}
				}
				this.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
			}
			// Adjacent-swap sort into descending order of a key: contract cost, plus 1,000,000 for
			// Check(4), plus 100,000,000 for new_. A new character costing 500 (key 100,000,500)
			// therefore precedes an older Check(4) character costing 20,000 (key 1,020,000).
			for (int j = 0; j < this.list1_.Length - 1; j++)
			{
				for (int k = this.list1_.Length - 1; k > j; k--)
				{
					int num = this.apdat_.characters_[this.list1_[k - 1]].GetContractCost();
					if (this.apdat_.characters_[this.list1_[k - 1]].Check(4))
					{
						num += 1000000;
					}
					if (this.apdat_.characters_[this.list1_[k - 1]].new_)
					{
						num += 100000000;
					}
					int num2 = this.apdat_.characters_[this.list1_[k]].GetContractCost();
					if (this.apdat_.characters_[this.list1_[k]].Check(4))
					{
						num2 += 1000000;
					}
					if (this.apdat_.characters_[this.list1_[k]].new_)
					{
						num2 += 100000000;
					}
					if (num < num2)
					{
						int num3 = this.list1_[k];
						this.list1_[k] = this.list1_[k - 1];
						this.list1_[k - 1] = num3;
					}
				}
			}
			int num4 = 0;
			int num5 = 0;
			// num4 counts Check(4) characters and num5 counts all others; both counts drive the
			// section headers and event text below.
			for (int l = 0; l < this.list1_.Length; l++)
			{
				if (this.list1_[l] >= 0)
				{
					data.Character character2 = this.apdat_.characters_[this.list1_[l]];
					if (character2.Check(4))
					{
						num4++;
					}
					else
					{
						num5++;
					}
					// Levels are fixed once per character through decideLevel_. The save_.ints
					// value for the character's kind gives low and high bounds:
					// TYPE_COMPOSE_EXECUTE and TYPE_GIFT percentages of it, minus and plus 3, each
					// passed through ClampMin with 1. A random value between them, plus
					// firstLevel_ minus 1, goes through ClampMax with TYPE_DESIGNER_SELECT.
					// LevelUp then repeats while level_ is below that value, so a character
					// already at or above it is unchanged.
					if (!character2.decideLevel_)
					{
						character2.decideLevel_ = true;
						int num6 = 0;
						if (character2.Check(4))
						{
							num6 = this.apdat_.save_.ints[TYPE_LOTTERY];
						}
						else
						{
							num6 = this.apdat_.save_.ints[TYPE_GARAGE_LIST];
						}
						int num7 = AppData.ClampMin(num6 * TYPE_COMPOSE_EXECUTE / 100 - 3, 1);
						int num8 = AppData.ClampMin(num6 * TYPE_GIFT / 100 + 3, 1);
						int level = AppData.ClampMax(num7 + Util.Random(num8 - num7 + 1) - 1 + character2.firstLevel_, TYPE_DESIGNER_SELECT);
						while (character2.level_ < level)
						{
							character2.LevelUp();
						}
					}
					// A character whose tension_ is 0 gets a random amount added through
					// AddTensionR.
					if (character2.tension_ == 0)
					{
						character2.AddTensionR(Util.Random(360));
					}
				}
			}
			this.list3_ = new int[this.apdat_.characters_.Length];
			Vector vector2 = new Vector();
			// With arg1_ 0, the list is rebuilt into two sections. -10 is followed by the Check(4)
			// characters, then -15 by the Check(8) characters, and each header appears only when
			// num4 or num5 is positive. Setting select_ to 1 puts the cursor on the first row
			// after the leading header.
			if (this.arg1_ == 0)
			{
				if (num4 > 0)
				{
					vector2.AddElement(new JInteger(-10));
					for (int m = 0; m < this.list1_.Length; m++)
					{
						if (this.apdat_.characters_[this.list1_[m]].Check(4))
						{
							vector2.AddElement(new JInteger(this.list1_[m]));
						}
					}
				}
				if (num5 > 0)
				{
					vector2.AddElement(new JInteger(-15));
					for (int n = 0; n < this.list1_.Length; n++)
					{
						if (this.apdat_.characters_[this.list1_[n]].Check(8))
						{
							vector2.AddElement(new JInteger(this.list1_[n]));
						}
					}
				}
				this.list1_ = this.apdat_.IntegerVectorToIntAry(vector2);
				this.select_ = 1;
			}
			vector2 = new Vector();
			// Here the tabs start 3, 1, 5 instead of 0, 1, 5; header rows are negative and add no
			// 6.
			vector2.AddElement(new JInteger(3));
			vector2.AddElement(new JInteger(1));
			vector2.AddElement(new JInteger(5));
			for (int num9 = 0; num9 < this.list1_.Length; num9++)
			{
				if (this.list1_[num9] >= 0 && this.apdat_.characters_[this.list1_[num9]].GetSkillSlots().Length > 1)
				{
					vector2.AddElement(new JInteger(6));
				}
			}
			this.tabs_ = this.apdat_.IntegerVectorToIntAry(vector2);
			// Event 206 fires once, only when mechanic candidates exist, with GetMechanicMax as
			// its text argument.
			if (!this.apdat_.CheckAlreadyEvent(206) && num5 > 0)
			{
				this.apdat_.ExecEvent(206, JString.ValueOf(this.apdat_.GetMechanicMax()), null);
			}
			// Events 203 and 256 exclude each other: neither fires once either has run. The count
			// message goes to 256 when arg1_ is 2 and there are no mechanic candidates, and to 203
			// otherwise; with both counts zero, the text stays empty.
			if (!this.apdat_.CheckAlreadyEvent(203) && !this.apdat_.CheckAlreadyEvent(256))
			{
				string text = string.Empty;
				if (num4 > 0)
				{
					text += LT("募集する人材はスカウト可能な<0>人です", num4);
				}
				if (num5 > 0)
				{
					if (num4 > 0)
					{
						text += LT("与");
					}
					text += LT("そしてメカニック候補は<0>人です", num5);
				}
				if (this.arg1_ == 2 && num5 == 0)
				{
					this.apdat_.ExecEvent(256, text, null);
				}
				else
				{
					this.apdat_.ExecEvent(203, text, null);
				}
			}
			this.apdat_.ClearTouchGuide(17);
		}

		private void TYPE_MEMBERLIST_Init()
		{
			game.Group group = null;
			// arg1_ -1 lists every group; any other value lists only that group.
			if (this.arg1_ != -1)
			{
				group = this.apdat_.groups_[this.arg1_];
			}
			Vector vector = new Vector();
			if (group != null)
			{
				// Single-group layout: -10 header, driver or -1, -15 header, the mechanics, then
				// -2 when there is room for another mechanic.
				vector.AddElement(new JInteger(-10));
				if (group.driver_ == -1)
				{
					vector.AddElement(new JInteger(-1));
				}
				else
				{
					vector.AddElement(new JInteger(group.driver_));
				}
				vector.AddElement(new JInteger(-15));
				for (int i = 0; i < group.mechanic_.Size(); i++)
				{
					vector.AddElement(group.mechanic_.ElementAt(i));
				}
				if (group.mechanic_.Size() < this.apdat_.GetMechanicMax())
				{
					vector.AddElement(new JInteger(-2));
				}
			}
			else
			{
				for (int j = 0; j < this.apdat_.groups_.Length; j++)
				{
					game.Group group2 = this.apdat_.groups_[j];
					if (this.apdat_.groups_[j].GetMemberNum() != 0)
					{
						// Group headers are -100 - j (group 2 gives -102) and appear only when
						// there is more than one group. arg2_ 1 leaves drivers out.
						if (this.apdat_.groups_.Length > 1)
						{
							vector.AddElement(new JInteger(-100 - j));
						}
						if (this.arg2_ != 1)
						{
							if (group2.driver_ != -1)
							{
								// If group_ is set and select_ is still 0, the cursor goes to that
								// group's first listed row, which is the vector size at that
								// moment.
								if (this.group_ != null && this.group_ == group2 && this.select_ == 0)
								{
									this.select_ = vector.Size();
								}
								vector.AddElement(new JInteger(group2.driver_));
							}
						}
						for (int k = 0; k < group2.mechanic_.Size(); k++)
						{
							if (this.group_ != null && this.group_ == group2 && this.select_ == 0)
							{
								this.select_ = vector.Size();
							}
							vector.AddElement(group2.mechanic_.ElementAt(k));
						}
					}
				}
			}
			this.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
			// Fallback: selects the first row above -10. Headers (-10, -15, -100 - j) are skipped,
			// but the -1 and -2 placeholders can be selected. A list of one row or none keeps 0.
			if (this.select_ == 0)
			{
				for (int l = 0; l < this.list1_.Length; l++)
				{
					if (this.list1_[l] > -10)
					{
						this.select_ = l;
						break;
					}
				}
				if (this.list1_.Length <= 1)
				{
					this.select_ = 0;
				}
			}
			vector = new Vector();
			// Both arg2_ branches give the same base tabs: 0, 1 and 5.
			if (this.arg2_ == 1)
			{
				vector.AddElement(new JInteger(0));
				vector.AddElement(new JInteger(1));
				vector.AddElement(new JInteger(5));
			}
			else
			{
				vector.AddElement(new JInteger(0));
				vector.AddElement(new JInteger(1));
				vector.AddElement(new JInteger(5));
			}
			for (int m = 0; m < this.list1_.Length; m++)
			{
				if (this.list1_[m] >= 0 && this.apdat_.characters_[this.list1_[m]].GetSkillSlots().Length > 1)
				{
					vector.AddElement(new JInteger(6));
				}
			}
			this.tabs_ = this.apdat_.IntegerVectorToIntAry(vector);
		}

		private void TYPE_RACE_READY_Init()
		{
			// For the named race-ready types, entry_ is loaded from save_.ints[24]; type 111 keeps
			// the entry_ set before Init.
			if (this.type_ == TYPE_RACE_READY || this.type_ == TYPE_RACE_READY_RETRY)
			{
				this.entry_ = this.apdat_.entryData_[this.apdat_.save_.ints[24]];
			}
			int num = 1;
			if (this.apdat_.groups_.Length >= 2)
			{
				num = 2;
			}
			if (this.entry_.type_ == 4)
			{
				num = 1;
			}
			// qlist1_ holds the auto-entry racers, and list1_ becomes {1, 2 * racer count}; for
			// example, 10 racers give {1, 20}.
			this.qlist1_ = this.GetAutoEntryRacers(this.entry_);
			// Type 111 uses circuit 0 of the entry; the other types pass -1 to GetCircuit.
			if (this.type_ == 111)
			{
				this.circuit_ = this.entry_.GetCircuit(0);
			}
			else
			{
				this.circuit_ = this.entry_.GetCircuit(-1);
			}
			this.list1_ = new int[2];
			this.list1_[0] = 1;
			this.list1_[1] = this.qlist1_.Length * 2;
		}

		private void TYPE_SPONSOR_SPACE_Init()
		{
			// Event 215 fires once, with the current sponsor space as its argument.
			if (!this.apdat_.CheckAlreadyEvent(215))
			{
				this.apdat_.ExecEvent(215, JString.ValueOf(this.apdat_.GetSponsorSpace()), null);
			}
		}

		private void TYPE_REPAIR_CAR_Init()
		{
			Vector vector = new Vector();
			for (int i = 0; i < this.apdat_.garage_.Count; i++)
			{
				game.Car car = this.apdat_.garage_[i];
				// Only cars with state_ 0 whose durability_ is below GetSpeck(0, true, true) are
				// listed. list1_ holds their garage_ indices, not the cars themselves.
				if (car.state_ == 0)
				{
						if (car.durability_ < car.GetSpeck(0, true, true))
						{
							vector.AddElement(new JInteger(i));
						}
				}
			}
			this.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
		}

		private void TYPE_MAKE_TEAM_Init()
		{
			bool flag = false;
			// If any takeCars_ row has 1 in column 0, mode_ becomes 1. list1_ then records the
			// first such car row and the first takeParts_ row flagged the same way, with -1 for
			// parts when none is flagged.
			for (int i = 0; i < this.apdat_.takeCars_.Length; i++)
			{
				if (this.apdat_.takeCars_[i][0] == 1)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				this.mode_ = 1;
				this.list1_ = new int[2];
				this.list1_[0] = -1;
				for (int j = 0; j < this.apdat_.takeCars_.Length; j++)
				{
					if (this.apdat_.takeCars_[j][0] == 1)
					{
						this.list1_[0] = j;
						break;
					}
				}
				this.list1_[1] = -1;
				for (int k = 0; k < this.apdat_.takeParts_.Length; k++)
				{
					if (this.apdat_.takeParts_[k][0] == 1)
					{
						this.list1_[1] = k;
						break;
					}
				}
			}
			// ary1_ must be set before Init, because value1_ is drawn from its size.
			this.value1_ = Util.Random(this.ary1_.Size());
			this.owner_ = new Owner();
			this.list2_ = new int[2];
			// The new Owner gets a random career_ index and a gender_ of 0 or 1. list2_ gets one
			// random position per OWNER_HEADS row.
			this.owner_.career_ = Util.Random(this.apdat_.careerData_.Length);
			this.owner_.gender_ = Util.Random(2);
			for (int l = 0; l < this.list2_.Length; l++)
			{
				this.list2_[l] = Util.Random(OWNER_HEADS[l].Length);
			}
		}

		private void TYPE_SAVE_MENU_Init()
		{
			AddMenu(6, 1);
			AddMenu(7, 1);
			AddMenu(8, 1);
		}

		private void TYPE_EVENT_Init()
		{
			// Five resource slots for the events parsed by MakeEvent; SetEvent(0) starts the first
			// one.
			this.resEvents_ = new ResourceManager[5];
			this.SetEvent(0);
		}

		private void TYPE_CLEARPOINT_Init()
		{
			// array holds the raw total for each slot, edPoints_ the scaled points and edItems_
			// the formatted lines. All three have the eleven slots of POINT_STR.
			long[] array = new long[11];
			this.edItems_ = new string[11];
			this.edPoints_ = new long[11];
			this.edEffectPoints_ = new long[11];
			// Slots 0, 1 and 9 come straight from save data. Slots 2 and 3 count entries with
			// highRank_ 0 whose type_ is 0 and 1 respectively.
			array[0] = this.apdat_.save_.lngs[0];
			array[1] = this.apdat_.save_.ints[21];
			array[9] = this.apdat_.save_.ints[TYPE_EVOLUTION_GROUP];
			for (int i = 0; i < this.apdat_.entryData_.Length; i++)
			{
				EntryData entryData = this.apdat_.entryData_[i];
				if (entryData != null)
				{
					if (entryData.highRank_ == 0)
					{
						if (entryData.type_ == 0)
						{
							array[2] += 1L;
						}
						if (entryData.type_ == 1)
						{
							array[3] += 1L;
						}
					}
				}
			}
			for (int j = 0; j < this.apdat_.carData_.Length; j++)
			{
				CarData carData = this.apdat_.carData_[j];
				// Cars with state_ 1 add to slot 5 and their tuneCount_ values to slot 7. Parts
				// and sponsors with state_ 1 count into slots 6 and 8.
				if (carData.state_ == 1)
				{
					array[5] += 1L;
					for (int k = 0; k < carData.tuneCount_.Length; k++)
					{
						array[7] += carData.tuneCount_[k];
					}
				}
			}
			for (int l = 0; l < this.apdat_.partsData_.Length; l++)
			{
				PartsData partsData = this.apdat_.partsData_[l];
				if (partsData.state_ == 1)
				{
					array[6] += 1L;
				}
			}
			for (int m = 0; m < this.apdat_.sponsorData_.Length; m++)
			{
				SponsorData sponsorData = this.apdat_.sponsorData_[m];
				if (sponsorData.state_ == 1)
				{
					array[8] += 1L;
				}
			}
			for (int n = 0; n < array.Length; n++)
			{
				// Example: a count of 4 in slot 5 scores 4 * 250000 / 100 = 10000.
				this.edPoints_[n] = array[n] * POINT_MUL[n] / 100L;
			}
			int[] array2 = new int[]
			{
				30000,
				60000,
				100000,
				150000,
				200000
			};
			// Slots 0 and 9 are damped: above each threshold in turn, the excess is halved. 80000
			// becomes 30000 + 25000 = 55000. 250000 becomes 140000 after the first threshold and
			// 100000 after the second, and the later thresholds no longer apply.
			foreach (int num in new int[]
			{
				0,
				9
			})
			{
				for (int num2 = 0; num2 < array2.Length; num2++)
				{
					if (this.edPoints_[num] > array2[num2])
					{
						this.edPoints_[num] = array2[num2] + (this.edPoints_[num] - array2[num2]) / 2L;
					}
				}
			}
			// Slot 4 totals edPoints_ 0–2 (POINT_PAGE[0] - 2 = 3 slots). Slot 10 then totals slots
			// 0–8, which includes slot 4 as just set.
			for (int num3 = 0; num3 < POINT_PAGE[0] - 2; num3++)
			{
				array[4] += this.edPoints_[num3];
			}
			this.edPoints_[4] = array[4];
			for (int num4 = 0; num4 < POINT_PAGE[1] - 2; num4++)
			{
				array[10] += this.edPoints_[num4];
			}
			this.edPoints_[10] = array[10];
            // POINT_STR is rebuilt on every call, with each template passed through LT.
            POINT_STR = new string[] { MyFormBase.LT("最终资金  <0>万"), MyFormBase.LT("研究数据  <0>pt"), MyFormBase.LT("冠军比赛   <0>种"), MyFormBase.LT("冠军GP    <0>种"), MyFormBase.LT("合计 <0>P"), MyFormBase.LT("车种      <0>种"), MyFormBase.LT("部件      <0>种"), MyFormBase.LT("改良次数  <0>次"), MyFormBase.LT("赞助商    <0>家"), MyFormBase.LT("累计宣传  <0>pt"), MyFormBase.LT("合计 <0>P !!") };
            for (int l = 0; l < this.edPoints_.Length; l++)
			{
				// Each line shows the raw value from array, not edPoints_; only slots 4 and 10 of
				// array hold summed points.
				this.edItems_[l] = StringUtil.Replace(POINT_STR[l], "<0>", AppData.CommaSeparate(array[l]));
			}
		}

		private void TYPE_SETUP_Init()
		{
			// human_ must be set before Init, because its driver and car feed every calculation
			// below.
			data.Character driver_ = this.human_.driver_;
			game.Car car_ = this.human_.car_;
			this.carSetup_ = new int[CARSETUP_END];
			this.carSetup_[CARSETUP_SPEED_MAX] = (int)this.human_.GetMaxRapid();
			this.carSetup_[CARSETUP_SPEED] = this.carSetup_[CARSETUP_SPEED_MAX];
			this.carSetup_[CARSETUP_CAMERA_SPEED] = 0;
			this.carSetup_[CARSETUP_POS] = 30;
			EntryData entryData = this.apdat_.entryData_[this.apdat_.save_.ints[24]];
			data.CircuitData circuit = entryData.GetCircuit(-1);
			game.map.Map mapRace_ = this.apdat_.mapRace_;
			// BONUS and ESTIMATE start from the same GetSetupBonus value. For entries whose type_
			// is not 2, only BONUS is then scaled by an Easing percentage of the driver's
			// circuitLearning_ for this circuit.
			this.carSetup_[CARSETUP_BONUS] = (this.carSetup_[CARSETUP_ESTIMATE] = this.apdat_.GetSetupBonus(car_, driver_, mapRace_.weather_, mapRace_.temperature_, mapRace_.timezone_));
			if (entryData.type_ != 2)
			{
				this.carSetup_[CARSETUP_BONUS] = this.carSetup_[CARSETUP_BONUS] * Graph.Easing(TYPE_COMPOSE_EXECUTE, TYPE_PARTS_INFO, 5, driver_.circuitLearning_[circuit.id_], 0) / 100;
			}
			int temperature = this.entry_.GetTemperature(-1);
			int temperaturesLevel = EntryData.GetTemperaturesLevel(temperature);
			data.SkillData skillData = this.apdat_.skillData_[TYPE_LOGIN_NEWS];
			data.SkillData skillData2 = this.apdat_.skillData_[TYPE_MATCHRACE_ENTRY];
			data.SkillData skillData3 = this.apdat_.skillData_[TYPE_ENTRY_LIST];
			data.SkillData skillData4 = this.apdat_.skillData_[TYPE_MATCHRACE_REVANGE];
			this.ary4_ = new Vector();
			// A temperature level of -1 or 1 adds one modifier row {skill or null, label, value}.
			// The first skill the driver has is used; if neither applies, a -20 row with a fixed
			// label is added. When the level is -1, skillData gives -30 and skillData2 gives its
			// own value; when it is 1, the roles are swapped.
			if (temperaturesLevel == -1)
			{
				if (driver_.GetSkillValue(skillData, true) > 0)
				{
					this.ary4_.Add(new object[]
					{
						skillData,
						skillData.name_,
						-30
					});
				}
				else if (driver_.GetSkillValue(skillData2, true) > 0)
				{
					this.ary4_.Add(new object[]
					{
						skillData2,
						skillData2.name_,
						driver_.GetSkillValue(skillData2, true)
					});
				}
				else
				{
							this.ary4_.Add(new object[]
							{
								null,
								"气温很低",
								-20
							});
				}
			}
			else if (temperaturesLevel == 1)
			{
				if (driver_.GetSkillValue(skillData, true) > 0)
				{
					this.ary4_.Add(new object[]
					{
						skillData,
						skillData.name_,
						driver_.GetSkillValue(skillData, true)
					});
				}
				else if (driver_.GetSkillValue(skillData2, true) > 0)
				{
					this.ary4_.Add(new object[]
					{
						skillData2,
						skillData2.name_,
						-30
					});
				}
				else
				{
					this.ary4_.Add(new object[]
					{
						null,
						"气温很高",
						-20
					});
				}
			}
			// Extra rows are added for skillData3 on type_ 1 entries and for skillData4 when
			// GetTimeZone(-1) is 3.
			if (driver_.GetSkillValue(skillData3, true) > 0 && this.entry_.type_ == 1)
			{
				this.ary4_.Add(new object[]
				{
					skillData3,
					skillData3.name_,
					driver_.GetSkillValue(skillData3, true)
				});
			}
			if (driver_.GetSkillValue(skillData4, true) > 0 && this.entry_.GetTimeZone(-1) == 3)
			{
				this.ary4_.Add(new object[]
				{
					skillData4,
					skillData4.name_,
					driver_.GetSkillValue(skillData4, true)
				});
			}
			// Each row's value is added to BONUS, ESTIMATE and value4_ (which starts at 100); rows
			// of -20 and +15, for example, give value4_ 95. BONUS and value4_ then go through
			// ClampMin with 1, but ESTIMATE does not.
			this.value4_ = 100;
			for (int i = 0; i < this.ary4_.Size(); i++)
			{
				object[] array = (object[])this.ary4_.ElementAt(i);
				this.carSetup_[CARSETUP_BONUS] += (int)array[2];
				this.carSetup_[CARSETUP_ESTIMATE] += (int)array[2];
				this.value4_ += (int)array[2];
			}
			this.carSetup_[CARSETUP_BONUS] = AppData.ClampMin(this.carSetup_[CARSETUP_BONUS], 1);
			this.value4_ = AppData.ClampMin(this.value4_, 1);
			this.arg2_ = TYPE_TRAINING;
			this.page_ = 0;
			if (driver_.auraLevel_ != -1)
			{
				this.value3_ = 1;
			}
			int[] array2 = new int[]
			{
				0,
				1,
				2
			};
			// qlist1_ comes from GetSetupStatusRange using the final BONUS, so this call must
			// follow the modifier loop.
			this.qlist1_ = this.apdat_.GetSetupStatusRange(car_, driver_, this.carSetup_[CARSETUP_BONUS], this.apdat_.GetSimulatorPower(this.entry_, this.apdat_.GetSimulatorPowers()));
			this.list1_ = new int[3];
			this.list5_ = new int[3];
			this.DecideSetupSpeck();
			this.qlist2_ = JTool.MakeArray<int[][]>(new int[]
			{
				3,
				3
			});
			Util.ArrayInit(this.qlist2_, -1);
			this.qlist3_ = JTool.MakeArray<int[][]>(new int[]
			{
				3,
				3
			});
			Util.ArrayInit(this.qlist3_, 0);
			// list1_ is copied into driveBonus_[1..3] after DecideSetupSpeck has run, and
			// baseMaxRapid_ is read only after that copy.
			car_.driveBonus_[1] = this.list1_[0];
			car_.driveBonus_[2] = this.list1_[1];
			car_.driveBonus_[3] = this.list1_[2];
			this.human_.baseMaxRapid_ = this.human_.GetMaxRapid(false);
			// result_ is the preliminary time for circuitData_[arg1_], then adjusted by
			// RevisePreliminaryTime.
			this.result_ = this.apdat_.circuitData_[this.arg1_].GetPreliminary(this.entry_, 0, car_, true, this.human_);
			this.result_ = this.RevisePreliminaryTime(this.entry_, this.result_);
			this.arg2_ = TYPE_TRAINING;
			this.page_ = 0;
			this.list4_ = new int[3];
			if (driver_.auraLevel_ != -1)
			{
				this.value3_ = 1;
			}
			// Event 208 fires once, with the driver's name passed through LT.
			if (!this.apdat_.CheckAlreadyEvent(208))
			{
				this.apdat_.ExecEvent(208, LT(driver_.name_), null);
			}
			base.SetFrameRate(true);
		}

		private void TYPE_PAINT_Init()
		{
			// list1_ lists every team colour index from 0 to TEAMCOLOR_NAME.Length - 1. page_
			// moves to the car's current colour and keeps its previous value if none matches.
			Vector vector = new Vector();
			for (int i = 0; i < AppData.TEAMCOLOR_NAME.Length; i++)
			{
				vector.AddElement(new JInteger(i));
			}
			this.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
			game.Car car = this.car_;
			for (int j = 0; j < this.list1_.Length; j++)
			{
				if (this.list1_[j] == car.color_)
				{
					this.page_ = j;
					break;
				}
			}
			for (int k = 0; k < this.list1_.Length; k++)
			{
				// One Human per colour, with id 1000 + car.base_, is queued, and UpdateResource
				// then runs over the whole shared queue.
				game.Human value = new game.Human(1, 1000 + car.base_);
				value.color_ = this.list1_[k];
				this.apdat_.updateResourceHumans_.AddElement(value);
			}
			this.apdat_.UpdateResource(this.apdat_.updateResourceHumans_);
		}

		private void TYPE_SAVE_Init()
		{
			// Reuses the dialog fields, with the default single button.
			this.InitDialog("保存游戏中", string.Empty);
		}

		private void TYPE_CONFIG_Init()
		{
			// The English branch defines four items and sets CONFIG_CHANGE_SPEED to 3. The other
			// branch defines three items and leaves CONFIG_CHANGE_SPEED at its previous value.
			// Both leave CONFIG_SPEED, CONFIG_CURRENCY and CONFIG_ORIENTATION at -1.
			if (Language.English())
			{
				CONFIG_QUALITY = 0;
				CONFIG_BGM = 1;
				CONFIG_SE = 2;
				CONFIG_CHANGE_SPEED = 3;
				// CONFIG_NAMES, CONFIG_VALUE_NAMES, CONFIG_VALUES, CONFIG_VALUE_REVERSE and
				// CONFIG_VALUE_MAX are parallel arrays with one entry per item, and the CONFIG_*
				// indices point into them. BGM and SE have no value names and a maximum of 6; the
				// two-choice items have named values and a maximum of 2. Only the quality item is
				// reversed.
				CONFIG_NAMES = new string[]
				{
					"画面",
					"BGM",
					"音效",
					"速度单位"
				};
				CONFIG_VALUE_NAMES = new string[][]
				{
					new string[]
					{
						"优先画面",
						"优先速度"
					},
					new string[0],
					new string[0],
					new string[]
					{
						"km/h",
						"mph"
					}
				};
				CONFIG_VALUES = new int[]
				{
					393216,
					524288,
					589824,
					1245184
				};
				CONFIG_VALUE_REVERSE = new bool[]
				{
					true,
					false,
					false,
					false
				};
				CONFIG_VALUE_MAX = new int[]
				{
					2,
					6,
					6,
					2
				};
			}
			else
			{
				CONFIG_QUALITY = 0;
				CONFIG_BGM = 1;
				CONFIG_SE = 2;
				CONFIG_NAMES = new string[]
				{
					"画面",
					"BGM",
					"音效"
				};
				CONFIG_VALUE_NAMES = new string[][]
				{
					new string[]
					{
						"优先画面",
						"优先速度"
					},
					new string[0],
					new string[0]
				};
				CONFIG_VALUES = new int[]
				{
					393216,
					524288,
					589824
				};
				CONFIG_VALUE_REVERSE = new bool[]
				{
					true,
					false,
					false
				};
				CONFIG_VALUE_MAX = new int[]
				{
					2,
					6,
					6
				};
			}
			// Working copies of save_.ints[9] and save_.ints[15].
			this.value1_ = this.apdat_.save_.ints[9];
			this.value2_ = this.apdat_.save_.ints[15];
		}

		private void TYPE_MANUAL_Init()
		{
			this.textLay_ = new TextLayout(false, true);
			// When Jp() is true, the page is 146×124 with line space 6; otherwise it is 186×124
			// with line space 8 and font size 11.
			if (Jp())
			{
				this.textLay_.SetSize(146f, 124f);
				this.textLay_.SetLineSpace(6);
			}
			else
			{
				this.textLay_.SetSize(186f, 124f);
				this.textLay_.SetLineSpace(8);
				this.textLay_.SetFontSize(11);
			}
			this.textLay_.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
			// page_ selects the manual text and must be a valid index into manualTexts_.
			this.textLay_.SetText(this.apdat_.manualTexts_[this.page_]);
			this.textLay_.Flush();
			// When mapRace_ is set, ary3_ takes a snapshot of the current updateResourceHumans_
			// entries. One more Human (id 1006, in team 0's colour) is then appended and resources
			// are refreshed.
			if (this.apdat_.mapRace_ != null)
			{
				this.ary3_ = new Vector();
				for (int i = 0; i < this.apdat_.updateResourceHumans_.Size(); i++)
				{
					this.ary3_.AddElement(this.apdat_.updateResourceHumans_.ElementAt(i));
				}
				game.Human value = new game.Human(1, 1006);
				value.color_ = this.apdat_.teamData_[0].color_;
				this.apdat_.updateResourceHumans_.AddElement(value);
				this.apdat_.UpdateResource(this.apdat_.updateResourceHumans_);
			}
		}
	}
}
