/*
 * Runs the per-frame update for several SubForm screen types: a car setup mini-game, group and
 * member screens, dismissing staff, event and talk playback, choosing a kit and drive type, save
 * confirmation, team info pages and plain menus. Each method reads input from canvas_, changes
 * shared fields such as page_, frame_, select_, list1_ and the qlist arrays, and returns true to
 * stay open or the result of base.Push/base.Pop. A child screen is pushed and kept in dialog_. On
 * a later frame the method reads dialog_.type_ or dialog_.result_ and then clears dialog_, so
 * child results come back through that field.
 */
using System;
using System.Collections.Generic;
using game;
using game.ui;
using java.lang;
using java.util;
using kairo.common.cfg;
using kairo.unity.graph;
using kairo.unity.util;
using main;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Pages 0 to 3 reveal one row each and page 4 shows the result. qlist3_[i][1] is each
		/// row's state: 0 rolls random values, 1 is armed to insert the target list1_[i], 2 means
		/// the target is on the strip, and 3 means it is locked. carSetup_ slots hold the animation
		/// counters.
		/// </summary>
		private bool TYPE_SETUP_Update()
		{
			data.Character driver = human_.driver_;

			// Slot 0 falls by slot 2 (a copy of slot 4) each frame and slot 10 falls by slot 11.
			// Slot 3 counts frames since the form started and later drives scroll speed and random
			// tween gating.
			carSetup_[CARSETUP_SPEED] = carSetup_[CARSETUP_SPEED_MAX];
			carSetup_[CARSETUP_POS] = carSetup_[CARSETUP_POS] - carSetup_[CARSETUP_SPEED];
			carSetup_[CARSETUP_CAMERA] = carSetup_[CARSETUP_CAMERA] - carSetup_[CARSETUP_CAMERA_SPEED];
			carSetup_[CARSETUP_FRAME]++;

			// On the result page after frame 20, slot 11 decays by 10% a frame (50 becomes 45).
			// Otherwise, once slot 0 has fallen more than 40 below slot 10, slot 11 closes half
			// its gap to slot 2 (for example 3 toward 10 grows by 7/2=3).
			if (page_ == 4 && frame_ >= 20)
			{
				carSetup_[CARSETUP_CAMERA_SPEED] = carSetup_[CARSETUP_CAMERA_SPEED] * 90 / 100;
			}
			else if (carSetup_[CARSETUP_POS] - carSetup_[CARSETUP_CAMERA] < -40 && carSetup_[CARSETUP_CAMERA_SPEED] < carSetup_[CARSETUP_SPEED])
			{
				carSetup_[CARSETUP_CAMERA_SPEED] += AppData.ClampMin((carSetup_[CARSETUP_SPEED] - carSetup_[CARSETUP_CAMERA_SPEED]) / 2, 1);
			}

			// A nonzero slot 5 is a running tween of slot 1 from slot 6 to slot 7 over slot 8
			// frames. It eases to midpoint b for the first half and to slot 7 for the rest. For
			// example, from 0 to 20 over 15 frames gives a=7 and b=10.
			if (carSetup_[CARSETUP_LINE_MOVE] > 0)
			{
				int a = carSetup_[CARSETUP_LINE_LEN] / 2;
				int b = carSetup_[CARSETUP_LINE_BEGIN] + (carSetup_[CARSETUP_LINE_TO] - carSetup_[CARSETUP_LINE_BEGIN]) / 2;
				if (carSetup_[CARSETUP_LINE_MOVE] < a)
				{
					carSetup_[CARSETUP_LINE] = Graph.Easing(carSetup_[CARSETUP_LINE_BEGIN], b, a, carSetup_[CARSETUP_LINE_MOVE], -80);
				}
				else if (carSetup_[CARSETUP_LINE_MOVE] >= a)
				{
					carSetup_[CARSETUP_LINE] = Graph.Easing(b, carSetup_[CARSETUP_LINE_TO], carSetup_[CARSETUP_LINE_LEN] - a, carSetup_[CARSETUP_LINE_MOVE] - a, 80);
				}
				carSetup_[CARSETUP_LINE_MOVE]++;
				// Passing slot 8 returns slot 5 to 0, so the idle branch below can start the next
				// tween.
				if (carSetup_[CARSETUP_LINE_MOVE] > carSetup_[CARSETUP_LINE_LEN])
				{
					carSetup_[CARSETUP_LINE_MOVE] = 0;
				}
			}
			else if (carSetup_[CARSETUP_FRAME] > 10 && Util.Random(20) == 0)
			{
				for (;;)
				{
					int c = Util.Random(50) - 25;
					if (System.Math.Abs(c - carSetup_[CARSETUP_LINE]) < 10) continue;
					carSetup_[CARSETUP_LINE_BEGIN] = carSetup_[CARSETUP_LINE];
					carSetup_[CARSETUP_LINE_TO] = c;
					carSetup_[CARSETUP_LINE_MOVE] = 1;
					carSetup_[CARSETUP_LINE_LEN] = 5 + System.Math.Abs(carSetup_[CARSETUP_LINE_TO] - carSetup_[CARSETUP_LINE_BEGIN]) / 2;
					break;
				}
			}

			frame_++;

			// Pages advance on their own after 70 frames on page 0 and 10 frames on the others.
			// Entering a page arms that row. Page 3 waits until every row is past state 1, so the
			// result page appears only once all targets have been inserted or locked.
			int wait = 10;
			if (page_ == 0)
			{
				wait += 60;
			}
			if (page_ < 4 && frame_ > wait)
			{
				if (page_ < qlist3_.Length)
				{
					qlist3_[page_][1] = 1;
				}

				bool isNext = true;
				if (page_ == 3)
				{
					for (int i = 0; i < qlist3_.Length; i++)
					{
						if (qlist3_[i][1] <= 1)
						{
							isNext = false;
						}
					}
				}
				if (isNext)
				{
					page_++;
					frame_ = 0;
				}
			}

			// With aura type 2, frame 15 of page 0 adds the list5_ bonus to each target and to
			// both ends of that row's random range. This keeps the rolled values around the new
			// target.
			if (driver.useAuraType_ == 2 && page_ == 0 && frame_ == 15)
			{
				for (int i = 0; i < list1_.Length; i++)
				{
					list1_[i] += list5_[i];
					qlist1_[i][0] += list5_[i];
					qlist1_[i][1] += list5_[i];
				}
			}

			if (driver.auraLevel_ != -1)
			{
				// An aura can be retriggered until frame 10 of page 3. The restart lands on page 0
				// at frame 13, so the bonus step at frame 15 runs two frames later with the new
				// list5_.
				if (page_ < 3 || page_ == 3 && frame_ < 10)
				{
					if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT))
					{
						apdat_.PlaySe(45);

						kairo.unity.ui.Canvas.Vibrator(50L);

						page_ = 0;
						frame_ = 13;
						driver.UseAura(2);
						for (int i = 0; i < qlist3_.Length; i++)
						{
							qlist3_[i][1] = 0;
						}

						// Each retrigger raises slot 4 by 5 before the result page scales it by
						// mode.
						carSetup_[CARSETUP_SPEED_MAX] += 5;

						data.EntryData entryData = apdat_.entryData_[apdat_.save_.ints[24]];
						data.Character chara_ = human_.driver_;
						game.Car car_ = human_.car_;

						// The aura level's base total is split into shares of rate1's percentages
						// and placed in random rows. Level 0 with a total of 100 gives 100, 55 and
						// 25 in shuffled order. The inner loop keeps drawing until it finds a slot
						// still at zero.
						int baseTotal = data.Character.AURAPARAM[chara_.useAuraLevel_][4];
						int[][] rate1 = new int[][] { new int[] { 100, 55, 25 }, new int[] { 100, 60, 30 }, new int[] { 100, 65, 35 }, new int[] { 100, 70, 40 } };

						int[] result = new int[list1_.Length];
						for (int i = 0; i < result.Length; i++)
						{
							int k = Util.Random(result.Length);
							while (result[k] != 0)
							{
								k = Util.Random(result.Length);
							}
							result[k] = baseTotal * rate1[chara_.useAuraLevel_][i] / 100;
						}

						for (int i = 0; i < list1_.Length; i++)
						{
							list5_[i] = result[i];
						}

						DecideSetupSpeck();

						// Drive bonuses 1 to 3 take each of the first three rows' target plus
						// bonus. The max rapid and the preliminary time are then recomputed so
						// result_ reflects the new setup.
						car_.driveBonus_[1] = list1_[0] + list5_[0];
						car_.driveBonus_[2] = list1_[1] + list5_[1];
						car_.driveBonus_[3] = list1_[2] + list5_[2];

						human_.baseMaxRapid_ = human_.GetMaxRapid(false);
						result_ = apdat_.circuitData_[arg1_].GetPreliminary(entryData, 0, car_, true, human_);
						result_ = RevisePreliminaryTime(entryData, result_);
						for (int i = 0; i < list4_.Length; i++)
						{
							list4_[i] = 0;
						}
					}
				}
			}

			// The confirm key skips the wait on pages 0 to 2 and arms the current row at once.
			if (page_ < 3 && canvas_.CheckKeyPulse(KEY_SELECT))
			{
				qlist3_[page_][1] = 1;
				page_++;
				frame_ = 0;
			}
			for (int i = 0; i < qlist2_.Length; i++)
			{
				// Scroll speed eases from 0 to 50 over the first 20 counted frames. The row
				// accumulator gains that much each frame, and every time it reaches 100 the strip
				// shifts one slot left and the last slot is emptied to -1. At full speed that is
				// one shift every two frames.
				int a = Graph.Easing(0, 50, 20, carSetup_[CARSETUP_FRAME], 0);
				if (qlist3_[i][1] < 3)
				{
					qlist3_[i][0] += a;
					if (qlist3_[i][0] >= 100)
					{
						qlist3_[i][0] %= 100;

						for (int j = 0; j < qlist2_[i].Length - 1; j++)
						{
							qlist2_[i][j] = qlist2_[i][j + 1];
						}
						qlist2_[i][qlist2_[i].Length - 1] = -1;

						// A row holding its target locks once the target reaches slot 1. Locked
						// rows (state 3) skip all of this scrolling.
						if (qlist3_[i][1] == 2 && qlist2_[i][1] == list1_[i])
						{
							qlist3_[i][0] = 0;
							qlist3_[i][1] = 3;
							apdat_.PlaySe(51);
						}
					}

					for (int j = 0; j < qlist2_[i].Length; j++)
					{
						if (qlist2_[i][j] != -1) continue;

						// An armed row receives its exact target once, in the first empty slot,
						// and then moves to state 2. Every other empty slot gets a random roll.
						if (qlist3_[i][1] == 1)
						{
							qlist2_[i][j] = list1_[i];
							qlist3_[i][1] = 2;
						}
						else
						{
							int start = qlist1_[i][0];
							int wide = qlist1_[i][1] - qlist1_[i][0];
							// A range narrower than 5 becomes a 5-wide window starting 2, 1 or 0
							// below the target. Otherwise the start moves down by sub, capped at
							// start so it never goes below zero, and the width grows by the same
							// amount.
							if (wide < 5)
							{
								start = list1_[i] - 2 + Util.Random(3);
								wide = 5;
							}
							else
							{
								int sub = AppData.ClampMin(wide / 5, 10);
								if (start < sub)
								{
									sub = start;
								}
								start -= sub;
								wide += sub;
							}
							int roll = start + Util.Random(wide);
							// Rolls below half the target are lifted by half the target. With a
							// target of 40, a roll of 15 becomes 35.
							if (roll < list1_[i] / 2)
							{
								roll += list1_[i] / 2;
							}
							qlist2_[i][j] = roll;
						}
					}
				}
			}
			// On the first result frame the aura is cleared, the final slot 1 value is kept in
			// slot 9, and slot 4 is scaled by mode. Mode 0 gives 100%, 1 gives 150%, 2 gives 175%
			// and any other mode 200%, so 30 in mode 2 becomes 52.
			if (page_ == 4 && frame_ == 20)
			{
				driver.useAuraType_ = -1;
				carSetup_[CARSETUP_DECIDE_LINE] = carSetup_[CARSETUP_LINE];
				int ratio = 200;
				if (mode_ == 0)
				{
					ratio = 100;
				}
				else if (mode_ == 1)
				{
					ratio = 150;
				}
				else if (mode_ == 2)
				{
					ratio = 175;
				}
				else if (mode_ == 3)
				{
					ratio = 200;
				}
				carSetup_[CARSETUP_SPEED_MAX] = carSetup_[CARSETUP_SPEED_MAX] * ratio / 100;
			}
			if (page_ == 4 && frame_ > 20 && canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// Best values per row are saved to save ints 41 and up, and a saved value is only
				// ever raised. The racer's corner speed and target section are then reset before
				// closing.
				for (int i = 0; i < list1_.Length; i++)
				{
					if (apdat_.save_.ints[41 + i] < list1_[i])
					{
						apdat_.save_.ints[41 + i] = list1_[i];
					}
				}
				human_.ResetCornerSpeed();
				human_.SetTargetSection(1);
				return base.Pop();
			}
			return true;
		}

		/// <summary>
		/// list1_ lists the group's members: the driver id or -1 for an empty seat, then the
		/// mechanics, then -2 as an open mechanic slot while below the maximum. select_ 0 is the
		/// top action row, and select_ n refers to list1_[n-1].
		/// </summary>
		private bool TYPE_GROUPINFO_Update()
		{
			game.Group group = apdat_.groups_[value1_];
			if (dialog_ != null)
			{
				// A confirmed training or repair child closes this screen. Dialogs 104 and 109,
				// when confirmed, run skip or cancel of the current work. Any other child may have
				// changed membership, so list1_ is rebuilt and select_ clamped.
				if (dialog_.type_ == TYPE_TRAINING)
				{
					if (dialog_.result_ == 0)
					{
						return base.Pop();
					}
				}
				else if (dialog_.type_ == TYPE_REPAIR_CAR)
				{
					if (dialog_.result_ == 0)
					{
						return base.Pop();
					}
				}
				else if (dialog_.dialogId_ == DLGID_TIMESKIP)
				{
					if (dialog_.result_ == 0)
					{
						GroupWorkDecideSkip(group);
					}
				}
				else if (dialog_.dialogId_ == DLGID_CANCEL)
				{
					if (dialog_.result_ == 0)
					{
						GroupWorkDecideCancel(group);
					}
				}
				else
				{
					Vector ary = new Vector();
					if (group.driver_ == -1)
					{
						ary.AddElement(new JInteger(-1));
					}
					else
					{
						ary.AddElement(new JInteger(group.driver_));
					}
					for (int i = 0; i < group.mechanic_.Size(); i++)
					{
						ary.AddElement(group.mechanic_.ElementAt(i));
					}
					if (group.mechanic_.Size() < apdat_.GetMechanicMax())
					{
						ary.AddElement(new JInteger(-2));
					}
					list1_ = apdat_.IntegerVectorToIntAry(ary);
					select_ = AppData.ClampMax(select_, 1 + list1_.Length - 1);
				}
				dialog_ = null;
			}

			// Up and down wrap over the action row plus members. With 3 entries in list1_ there
			// are 4 positions, and up from 0 goes to 3. scrollValue_ records whether the cursor is
			// on the action row (0) or on the list (1).
			int menuSize = 1 + list1_.Length;
			frame_++;
			bool reset = false;
			if (canvas_.CheckKeyRepeat(KEY_UP))
			{
				select_ = (select_ - 1 + menuSize) % menuSize;
				reset = true;
			}
			else if (canvas_.CheckKeyRepeat(KEY_DOWN))
			{
				select_ = (select_ + 1 + menuSize) % menuSize;
				reset = true;
			}
			if (reset)
			{
				if (select_ == 0)
				{
					scrollValue_ = 0;
				}
				else
				{
					scrollValue_ = 1;
				}
			}

			int menuSize2;
			int selectValue;
			// Left and right cycle the group being shown in group info. In type 50 they page
			// through list1_, and otherwise through groups using page_.
			if (type_ == TYPE_GROUPINFO)
			{
				menuSize2 = apdat_.groups_.Length;
				selectValue = value1_;
			}
			else if (type_ == TYPE_RACE_GROUP)
			{
				menuSize2 = list1_.Length;
				selectValue = page_;
			}
			else
			{
				menuSize2 = apdat_.groups_.Length;
				selectValue = page_;
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				selectValue = (selectValue - 1 + menuSize2) % menuSize2;
			}
			if (canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				selectValue = (selectValue + 1 + menuSize2) % menuSize2;
			}
			if (type_ == TYPE_GROUPINFO)
			{
				// A group change rebuilds list1_ in the same layout and puts the cursor on the
				// first member row.
				if (value1_ != selectValue)
				{
					value1_ = selectValue;
					group = apdat_.groups_[value1_];
					Vector ary = new Vector();
					if (group.driver_ == -1)
					{
						ary.AddElement(new JInteger(-1));
					}
					else
					{
						ary.AddElement(new JInteger(group.driver_));
					}
					for (int i = 0; i < group.mechanic_.Size(); i++)
					{
						ary.AddElement(group.mechanic_.ElementAt(i));
					}
					if (group.mechanic_.Size() < apdat_.GetMechanicMax())
					{
						ary.AddElement(new JInteger(-2));
					}
					list1_ = apdat_.IntegerVectorToIntAry(ary);
					select_ = 1;
				}
			}
			else
			{
				page_ = selectValue;
			}

			if (scrollValue_ == 0)
			{
				if (canvas_.CheckKeyPulse(KEY_SELECT))
				{
					// While the group is on work 2, 4, 6 or 7, action 0 offers skip and action 1
					// offers cancel. Otherwise 0 starts training, which needs a driver. Action 1
					// starts repair, which needs members, a repairable car and no work already in
					// progress; each missing condition shows its own message.
					if (group.mecWork_ == 2 || group.mecWork_ == 4 || group.mecWork_ == 6 || group.mecWork_ == 7)
					{
						if (value3_ == 0)
						{
							return GroupWorkSelectSkip(group);
						}
						else if (value3_ == 1)
						{
							return GroupWorkSelectCancel(group);
						}
					}
					else
					{
						if (value3_ == 0)
						{
							if (group.driver_ == -1)
							{
								return base.Push(MakeDialog("没有可进行训练的成员。"));
							}
							dialog_ = new SubForm(TYPE_TRAINING);
							dialog_.chara_ = group.GetMembers()[0];
							dialog_.value1_ = group.id_;
							return base.Push(dialog_);
						}
						else if (value3_ == 1)
						{
							if (group.GetMemberNum() == 0)
							{
								return base.Push(MakeDialog("没有所属的人员。"));
							}
							else if (apdat_.GetRepairCars() == 0)
							{
								return base.Push(MakeDialog("没有可修理的车辆。"));
							}
							else if (group.CheckWorkOccupy())
							{
								return base.Push(MakeDialog("正在进行其他的工作。"));
							}
							dialog_ = new SubForm(TYPE_REPAIR_CAR);
							dialog_.arg1_ = group.id_;
							return base.Push(dialog_);
						}
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return base.Pop();
				}
				else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT))
				{
					// select3_ 0 means the driver seat and n means mechanic n-1. An occupied seat
					// opens the member screen over the driver and the mechanics that are not -1,
					// positioned at that character. An empty seat opens the offer list: arg1_ 1 is
					// for a driver and 2 for a mechanic.
					int characterId = -1;
					if (select3_ == 0)
					{
						characterId = group.driver_;
					}
					else
					{
						if (select3_ - 1 < group.mechanic_.Size())
						{
							characterId = ((JInteger)group.mechanic_.ElementAt(select3_ - 1)).IntValue();
						}
					}
					if (characterId != -1)
					{
						List<int> characters = new List<int>();
						if (group.driver_ != -1)
						{
							characters.Add(group.driver_);
						}
						for (int i = 0; i < group.mechanic_.Size(); i++)
						{
							int id = ((JInteger)group.mechanic_.ElementAt(i)).IntValue();
							if (id != -1)
							{
								characters.Add(id);
							}
						}
						SubForm f = new SubForm(TYPE_MEMBER);
						f.list1_ = characters.ToArray();
						for (int i = 0; i < f.list1_.Length; i++)
						{
							if (f.list1_[i] == characterId)
							{
								f.page_ = i;
								break;
							}
						}
						return base.Push(f);
					}
					else
					{
						dialog_ = new SubForm(TYPE_OFFERLIST);
						dialog_.value1_ = value1_;
						if (select3_ == 0)
						{
							dialog_.arg1_ = 1;
						}
						else
						{
							dialog_.arg1_ = 2;
						}
						dialog_.arg3_ = 1;
						return base.Push(dialog_);
					}
				}
			}
			else
			{
				if (canvas_.CheckKeyPulse(KEY_SELECT))
				{
					int select2 = select_ - 1;
					int i = list1_[select2];
					// A -1 or -2 placeholder row opens the offer list for that slot kind. A real
					// member opens the member screen over only the non-negative ids, positioned at
					// the chosen one.
					if (i == -1 || i == -2)
					{
						dialog_ = new SubForm(TYPE_OFFERLIST);
						dialog_.value1_ = value1_;
						if (i == -1)
						{
							dialog_.arg1_ = 1;
						}
						else
						{
							dialog_.arg1_ = 2;
						}
						dialog_.arg3_ = 1;
						return base.Push(dialog_);
					}
					Vector ary = new Vector();
					for (int j = 0; j < list1_.Length; j++)
					{
						if (list1_[j] >= 0)
						{
							ary.AddElement(new JInteger(list1_[j]));
						}
					}
					SubForm f = new SubForm(TYPE_MEMBER);
					f.list1_ = apdat_.IntegerVectorToIntAry(ary);
					for (int j = 0; j < f.list1_.Length; j++)
					{
						if (f.list1_[j] == i)
						{
							f.page_ = j;
						}
					}
					return base.Push(f);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return base.Pop();
				}
			}
			return true;
		}

		private bool TYPE_LAYOFF_Update()
		{
			if (dialog_ != null)
			{
				// Confirming with no chara_ set dismisses the shown character, drops it from
				// list1_, clamps page_, and closes the screen once nobody is left. With chara_
				// set, the chosen id is returned in result_ and nobody is dismissed.
				if (dialog_.result_ == 0)
				{
					if (chara_ == null)
					{
						int charaId = list1_[page_];
						Layoff(apdat_.characters_[charaId]);
						Vector ary = new Vector();
						for (int j = 0; j < list1_.Length; j++)
						{
							if (list1_[j] != charaId)
							{
								ary.AddElement(new JInteger(list1_[j]));
							}
						}
						list1_ = apdat_.IntegerVectorToIntAry(ary);
						page_ = AppData.ClampMax(page_, list1_.Length - 1);
						if (list1_.Length == 0)
						{
							return base.Pop();
						}
					}
					else
					{
						result_ = list1_[page_];
						return base.Pop();
					}
				}
				dialog_ = null;
			}

			// Paging wraps by list1_.Length, so list1_ must not be empty here.
			if (canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			}
			else if (canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}

			if (canvas_.CheckKeyPulse(KEY_SELECT))
			{
				data.Character chara = apdat_.characters_[list1_[page_]];
				game.Group group = apdat_.groups_[chara.GetGroup()];
				// When arg1_ is 0, the last member of a busy group is not offered for dismissal.
				// Event 264 runs instead with the name and the work label, separated by a tab.
				// Work codes not listed leave the label empty.
				if (group.GetMemberNum() == 1 && group.CheckWorkOccupy() && arg1_ == 0)
				{
					string mecWork = string.Empty;
					if (group.mecWork_ == 1)
					{
						mecWork = "开发赛车";
					}
					else if (group.mecWork_ == 2)
					{
						mecWork = "研究";
					}
					else if (group.mecWork_ == 4)
					{
						mecWork = "车种的改良";
					}
					else if (group.mecWork_ == 5)
					{
						mecWork = "改良部件";
					}
					else if (group.mecWork_ == 6)
					{
						mecWork = "分析赛车";
					}
					else if (group.mecWork_ == 7)
					{
						mecWork = "进化";
					}
					apdat_.ExecEvent(264, chara.name_ + "\t" + mecWork, null);
				}
				else
				{
					dialog_ = MakeDialog(LT("要解雇<0>吗？", chara.name_), "是\t否", 1);
					return base.Push(dialog_);
				}
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				return base.Pop();
			}
			else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT))
			{
				SubForm f = new SubForm(TYPE_SKILL_INFO);
				f.chara_ = apdat_.characters_[list1_[page_]];
				return base.Push(f);
			}
			return true;
		}

		private bool TYPE_EVENT_Update()
		{
			// The debug key hold jumps straight past the 17-frame input delay and also acts as a
			// held confirm below.
			if (Config.DEBUG_CMD == true && canvas_.CheckKeyState(64))
			{
				frame_ = 17;
			}

			if (frame_ >= 17)
			{
				apdat_.resCom_.seb[4].Frame();
				{
					if (canvas_.CheckKeyPulse(KEY_SELECT) || (Config.DEBUG_CMD == true && canvas_.CheckKeyState(64)))
					{
						// Each confirm moves to the next entry of eventIds_. If SetEvent throws,
						// the error is logged when PRINT is on and the screen closes; running past
						// the last entry also closes it.
						page_++;
						if (page_ < eventIds_.Length)
						{
							try
							{
								SetEvent(page_);
							}
							catch (System.Exception e)
							{
								if (Config.PRINT == true)
								{
									Log.Info(e);
								}
								return base.Pop();
							}
						}
						else
						{
							return base.Pop();
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// mode_ 0 chooses a kit from dataTable_[0] and mode_ 1 chooses a drive type from
		/// dataTable_[1], with each step's index kept in list1_[mode_]. The two SwipeBoxes are
		/// swapped through object_ when the step changes. switch1_ marks a step's first frame so
		/// its intro event runs once.
		/// </summary>
		private bool TYPE_CREATE_CAR_Update()
		{
			// These are read from the current selections before any input, and they are what the
			// development group dialog receives.
			CarKit kit = dataTable_[0].List[list1_[0]].Get<CarKit>();
			data.CarData carData = dataTable_[0].List[list1_[0]].Get<data.CarData>();
			data.DriveData drive = dataTable_[1].List[list1_[1]].Get<data.DriveData>();
			if (dialog_ != null)
			{
				if (dialog_.type_ == TYPE_DEVCAR_GROUP || dialog_.type_ == TYPE_DESIGNER_SELECT)
				{
					// A pick made in the group or designer child is stored in group_, event 198
					// runs the first time only, and the form closes with Pop(0). A cancel while
					// arg1_ is 1 in mode 0 closes the form too.
					if (dialog_.result_ != -1)
					{
						group_ = dialog_.group_;
						if (!apdat_.CheckAlreadyEvent(198))
						{
							apdat_.ExecEvent(198, null, null);
						}
						return Pop(0);
					}
					else
					{
						if (arg1_ == 1 && mode_ == 0)
						{
							return base.Pop();
						}
					}
				}
				dialog_ = null;
			}

			List<DataPack> list = dataTable_[mode_].List;
			int sel = -1;
			// With arg1_ 1 in mode 0 the first kit is chosen once, without input, after the intro
			// frame. Otherwise a swipe decision beats a hover selection, which beats the arrow
			// keys; the keys wrap around list.Count.
			if (mode_ == 0 && arg1_ == 1)
			{
				if (!switch1_ && frame_++ == 0)
				{
					sel = 0;
				}
			}
			else if (!switch1_)
			{
				sel = swipeBox_.GetDecide();
				if (swipeBox_.GetDecide() != -1)
				{
					list1_[mode_] = swipeBox_.GetDecide();
					swipeBox_.CancelDecide();
				}
				else if (swipeBox_.GetSelect() != -1)
				{
					list1_[mode_] = swipeBox_.GetSelect();
				}
				else if (canvas_.CheckKeyRepeat(KEY_LEFT))
				{
					list1_[mode_] = (list1_[mode_] - 1 + list.Count) % list.Count;
				}
				else if (canvas_.CheckKeyRepeat(KEY_RIGHT))
				{
					list1_[mode_] = (list1_[mode_] + 1 + list.Count) % list.Count;
				}
			}

			bool next = false;
			if (mode_ == 0)
			{
				if (switch1_)
				{
					switch1_ = false;

					if (!apdat_.CheckAlreadyEvent(195) && !apdat_.CheckAlreadyEvent(209))
					{
						if (dataTable_[0].List.Count == 1)
						{
							apdat_.ExecEvent(195, LT(dataTable_[0].List[list1_[0]].GetName()), null);
						}
						else
						{
							apdat_.ExecEvent(209, null, null);
						}
					}
					else
					{
						apdat_.ExecEvent(119, null, null);
					}
				}
				else if (sel != -1)
				{
					// The cost uses drive -1 while only the kit is known. When money is short, the
					// notice is pushed with the cost. A table with a single drive type skips the
					// second step.
					long cost = apdat_.GetDevelopCarCost(dataTable_[0].List[list1_[0]], -1);
					if (!apdat_.CheckMoney(cost))
					{
						return Push("资金不足。", 0, cost);
					}
					if (dataTable_[1].List.Count == 1)
					{
						next = true;
					}
					else
					{
						swipeBox_.ResetMarker();
						var tmp = (SwipeBox)object_;
						object_ = swipeBox_;
						swipeBox_ = tmp;
						mode_ = 1;
						switch1_ = true;
						swipeBox_.SetSelect(list1_[mode_]);
						swipeBox_.SetMarker(list1_[mode_]);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return base.Pop();
				}
			}
			if (mode_ == 1)
			{
				if (switch1_)
				{
					switch1_ = false;

					if (!apdat_.CheckAlreadyEvent(196))
					{
						apdat_.ExecEvent(196, null, null);
					}
					else if (dataTable_[0].List[list1_[0]].Get<data.CarData>().devcnt_ == 0)
					{
						apdat_.ExecEvent(270, LT(dataTable_[0].List[list1_[0]].GetName()), null);
					}
					else
					{
						apdat_.ExecEvent(120, null, null);
					}
				}
				else if (sel != -1)
				{
					long cost = apdat_.GetDevelopCarCost(dataTable_[0].List[list1_[0]], dataTable_[1].List[list1_[1]].Get<data.DriveData>().id_);
					if (!apdat_.CheckMoney(cost))
					{
						return Push("资金不足。", 0, cost);
					}
					next = true;
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					// Back in step 2 closes the form when arg1_ is 1. Otherwise it swaps the boxes
					// back and restores the kit selection. switch1_ stays false, so the kit intro
					// event does not run again.
					if (arg1_ == 1)
					{
						return base.Pop();
					}
					swipeBox_.ResetMarker();
					var tmp = (SwipeBox)object_;
					object_ = swipeBox_;
					swipeBox_ = tmp;
					mode_ = 0;
					swipeBox_.SetSelect(list1_[mode_]);
					swipeBox_.SetMarker(list1_[mode_]);
				}
			}

			if (next)
			{
				// First-time events run before the group dialog so their talk shows first. Event
				// 271 needs a main talk character in group 0 and is skipped when there is none.
				if (!apdat_.CheckAlreadyEvent(197))
				{
					apdat_.ExecEvent(197, null, null);
				}
				else
				{
					apdat_.ExecEvent(142, LT(dataTable_[0].List[list1_[0]].GetName()), null);
				}

				if (!apdat_.CheckAlreadyEvent(271))
				{
					int id = apdat_.groups_[0].GetMainTalkChara();
					if (id != -1)
					{
						apdat_.ExecEvent(271, LT(apdat_.characters_[id].name_), null);
					}
				}

				dialog_ = new SubForm(TYPE_DEVCAR_GROUP);
				dialog_.kit_ = kit;
				dialog_.carData_ = carData;
				dialog_.drive_ = drive;
				dialog_.data_ = dataTable_[0].List[list1_[0]];
				return base.Push(dialog_);
			}
			else if (apdat_.IsPushSoftLabel(26))
			{
				// Soft label 26 toggles value1_ between 0 and 1.
				value1_ = (value1_ + 1) % 2;
			}
			return true;
		}

		private bool TYPE_TALK_Update()
		{
			data.Character human = apdat_.characters_[humanCharaIndex_];
			textLay_.Frame();
			apdat_.resCom_.seb[4].Frame();

			// Confirm while text is still laying out shows it all at once. Once the text has
			// finished, confirm moves to the next line of textAry_.
			if (canvas_.CheckKeyPulse(KEY_SELECT) || (Config.DEBUG_CMD == true && canvas_.CheckKeyState(64)))
			{
				if (textLay_.IsEnd())
				{
					textIdx_++;
					if (textIdx_ < textAry_.Length)
					{
						textLay_.SetText(textAry_[textIdx_]);
					}
					else
					{
						if (nextIndex_ == -1)
						{
							return base.Pop();
						}
						else
						{
							// A talk entry is tab-separated: character id, next entry index, then
							// the text lines. Id -1 means the character saved in save ints 8, and
							// 0 if that is also -1. A next index of -1 ends the chain.
							string s = AppData.talks_[nextIndex_];
							if (talkArg_ != null)
							{
								s = apdat_.Replace(s, talkArg_);
							}
							string[] aryy = StringUtil.Split(s, "\t");
							int charaId = JInteger.ParseInt(aryy[0]);
							if (charaId == -1)
							{
								charaId = apdat_.save_.ints[8];
							}
							if (charaId == -1)
							{
								charaId = 0;
							}
							human = apdat_.characters_[charaId];
							humanCharaIndex_ = charaId;
							nextIndex_ = JInteger.ParseInt(aryy[1]);
							textAry_ = new string[aryy.Length - 2];
							JSystem.Arraycopy(aryy, 2, textAry_, 0, aryy.Length - 2);
							textIdx_ = 0;
							textLay_.SetText(textAry_[textIdx_]);
						}
					}
				}
				else
				{
					textLay_.Flush();
				}
			}
			return true;
		}

		private bool TYPE_SAVE_MENU_Update()
		{
			if (dialog_ != null)
			{
				// Only a confirmed overwrite or delete closes the screen, with result_ already
				// naming the action for the parent. Declining keeps the menu open.
				if (dialog_.result_ == 0)
				{
					return base.Pop();
				}
				dialog_ = null;
			}

			int[] result = FrameMenu();
			if (result != null)
			{
				int select = result[0];
				int select2 = result[1];
				// Item 6 closes at once with result 0. Items 7 and 8 set result_ to 1 or 2 before
				// asking for confirmation.
				if (select == 6)
				{
					result_ = 0;
					return base.Pop();
				}
				else if (select == 7)
				{
					result_ = 1;
					dialog_ = MakeDialog("确定要覆盖\n现有的存档吗？", "是\t否", 1);
					return base.Push(dialog_);
				}
				else if (select == 8)
				{
					result_ = 2;
					dialog_ = MakeDialog("确定要删除\n现有的存档吗？", "是\t否", 1);
					return base.Push(dialog_);
				}
			}
			return true;
		}

		private bool TYPE_TEAMINFO_Update()
		{
			if (dialog_ != null)
			{
				// On return from the model car view, the grid cell holding the last car viewed
				// becomes the cursor, and the scroll is updated to match.
				if (dialog_.type_ == TYPE_MODELCAR_INFO)
				{
					int charaId = dialog_.list1_[dialog_.page_];
					for (int i = 0; i < qlist1_.Length; i++)
					{
						for (int j = 0; j < qlist1_[i].Length; j++)
						{
							if (charaId == qlist1_[i][j])
							{
								selects_[0] = i;
								selects_[1] = j;
								select_ = i;
								break;
							}
						}
					}
					ScrollUpdate(qlist1_.Length, 3);
					dialog_ = null;
				}
				dialog_ = null;
			}

			// Four pages wrap left and right. A page change resets the cursor and the scroll.
			int size = 4;
			if (canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_ - 1 + size) % size;
			}
			if (canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_ + 1 + size) % size;
			}
			if (oldPage_ != page_)
			{
				oldPage_ = page_;
				select_ = 0;
				scrollValue_ = 0;
			}

			if (page_ == 0)
			{
			}
			else if (page_ == 1)
			{
				if (canvas_.CheckKeyPulse(KEY_SELECT))
				{
					// Confirm on an acquired car builds the list of every acquired car in grid
					// order, skipping -1 cells. It then opens the model car view at that car's
					// position in the list.
					int carId = qlist1_[selects_[0]][selects_[1]];
					if (carId != -1 && apdat_.carData_[carId].acquired_)
					{
						List<int> ary = new List<int>();
						int selectIdx = -1;
						for (int i = 0; i < qlist1_.Length; i++)
						{
							for (int j = 0; j < qlist1_[i].Length; j++)
							{
								if (qlist1_[i][j] == -1)
								{
									continue;
								}
								data.CarData carData = apdat_.carData_[qlist1_[i][j]];
								if (!carData.acquired_)
								{
									continue;
								}
								ary.Add(carData.id_);
								if (carId == carData.id_)
								{
									selectIdx = ary.Count - 1;
								}
							}
						}
						dialog_ = new SubForm(TYPE_MODELCAR_INFO);
						dialog_.list1_ = ary.ToArray();
						dialog_.page_ = selectIdx;
						return base.Push(dialog_);
					}
				}
			}
			else if (page_ == 2)
			{
				// Pages 2 and 3 scroll over list2_ and ary2_, showing 7 entries.
				ScrollControl(list2_.Length, 7);
			}
			else if (page_ == 3)
			{
				ScrollControl(ary2_.Size(), 7);
			}
			if (apdat_.IsPushSoftLabel(3))
			{
				return base.Pop();
			}
			return true;
		}

		private bool TYPE_TALENT_MENU_Update()
		{
			int[] result = FrameMenu();
			if (result != null)
			{
				int select = result[0];
				int select2 = result[1];
				// Any choice made in this menu closes every open menu form.
				return apdat_.RemoveAllMenuForms();
			}
			return true;
		}

		private bool TYPE_MACINE_MENU_Update()
		{
			int[] result = FrameMenu();
			if (result != null)
			{
				int select = result[0];
				int select2 = result[1];
				// Any choice made here also closes every open menu form.
				return apdat_.RemoveAllMenuForms();
			}
			return true;
		}

		private bool TYPE_MEMBER_MENU_Update()
		{
			if (dialog_ != null)
			{
				// A confirmed dismissal removes character value1_ from its group, if it has one.
				// The id is saved in save ints 8 before event 124, which is the slot talk entries
				// with character -1 fall back to. Any dialog result then closes the screen.
				if (dialog_.result_ == 0)
				{
					int groupViewId = apdat_.characters_[value1_].GetGroup();
					if (groupViewId != -1)
					{
						apdat_.groups_[groupViewId].Layoff(apdat_.characters_[value1_]);
						apdat_.save_.ints[8] = value1_;
						apdat_.ExecEvent(124, null, null);
						apdat_.ResetRoomObjects(groupViewId);
					}
					result_ = 0;
				}
				return base.Pop();
			}

			int[] result = FrameMenu();
			if (result != null)
			{
				int select = result[0];
				int select2 = result[1];
				return apdat_.RemoveAllMenuForms();
			}
			return true;
		}
	}
}
