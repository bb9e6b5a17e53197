/*
 * Per-frame update handlers for several SubForm types: the system, grand prix, office, race and
 * main menus, the extended dialog, training and level-up, car repair, and race entry. The menu
 * handlers share one pattern: FrameMenu yields null until an item is chosen, then the item id
 * picks a form to push, and most paths end by closing the menu chain with RemoveAllMenuForms.
 * Confirmations are kept in dialog_ and pushed. On a later frame, once the dialog is gone, the
 * handler reads dialog_.result_ (0 is the first button) and clears dialog_. Each handler returns
 * the result of Push, Pop or RemoveAllMenuForms, or true to stay open.
 */
namespace form {
	using System;
	using System.Collections.Generic;
	using java.lang;
	using kairo.common.cfg;
	using kairo.dx;
	using kairo.unity;
	using kairo.unity.ui;
	using kairo.unity.form;
	using main;
	using data;
	using game;
	using game.factory;
	using system.form;
	using system.friend.ui;

    using Random = kairo.dx.Random;
    using Object = System.Object;
    using Exception = System.Exception;
    using ArgumentException = System.ArgumentException;
    using String = System.String;
    using Character = data.Character;
    using Util = main.Util;
	using RuntimeException = java.lang.RuntimeException;
	using NumberFormatException = java.lang.NumberFormatException;
	using InterruptedException = java.lang.InterruptedException;
	using IndexOutOfBoundsException = java.lang.IndexOutOfBoundsException;
	
    public partial class SubForm : MyFormBase , JRunnable {


		/// <summary>
		/// The answer to a confirmation pushed on an earlier frame is consumed before any new menu
		/// input. Result 0 from the designer-select dialog opens the site. Result 0 from the quit
		/// dialog removes every form. Any other outcome just drops dialog_.
		/// </summary>
		private bool TYPE_SYSTEM_MENU_Update() {
			if (dialog_!=null) {
				if (dialog_.result_ == 0) {
					if (dialog_.dialogId_==TYPE_DESIGNER_SELECT) {
						dialog_ = null;
						Canvas.OpenBrowser(Config.URL_SITE);
					} else {
						return formMan_.RemoveAllForms();
					}
				}	
				dialog_ = null;
			}
			// res[0] is the chosen item id and res[1] its pos value. res stays null while nothing
			// is chosen.
			int[] res = FrameMenu();
			if (res != null) {
				int id = res[0];
				int pos = res[1];
				if (id == 1) {
					Push(new SubForm(TYPE_SAVE));	
				} else if (id == 2) {
					Push(new SubForm(TYPE_CONFIG));
				} else if (id == 3) {
					// The help page path depends on whether GetPlatform returns 2 and on
					// Config.PID.
					Canvas.OpenBrowser("http://studio.example/"+ (AppData.GetPlatform() == 2?"android":"iphone")+"/howto/howto_gm"+Config.PID+".html");	
				} else if (id == 4) {
					// Trial builds push a talk form and return early, so the menus stay open
					// beneath it.
					if (Config.TRIAL_VERSION) return Push(MakeTalkForm(0,"在正式版中会有最高分记录功能!!"));
					RankForm.CALL_FORM = 1;
					Push(new RankForm());
				} else if (id == 5) {
					// Returns right after pushing, without closing the menus, so the top of this
					// method can read the answer on a later frame.
					dialog_ = MakeDialog("确定要结束游戏吗？","是\t否",1);
					return Push(dialog_);
				} else if (id == 9) {
					return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
				} else if (id == 31) {
					Push(FriendData.GetInstance().GetCurrentForm());
				} else if (id == 34) {
					Push(new SpForm());
				} else if (id == 35) {
					Canvas.OpenBrowser("https://twitter.com/example_studio");
					apdat_.SaveGame();
				}
				// Items that did not return early end here: any form they pushed is already on the
				// stack when the menu forms are removed.
				return apdat_.RemoveAllMenuForms();
			} else if (apdat_.IsPushSoftLabel(11)) {
				Canvas.OpenBrowser(Config.URL_SITE);
				return true;
			}
			return true;				
		}
		
		private bool TYPE_GRANDPRIX_MENU_Update() {
			int[] res = FrameMenu();
			if (res != null) {
				int id = res[0];
				int pos = res[1];
				if (id == 14) {
					apdat_.frmGame_.ProgramMode();
				} else if (id == 15) {
					SubForm f = new SubForm(TYPE_RANK);
					Push(f);
				}
				// Both items and any unhandled id close the menus.
				return apdat_.RemoveAllMenuForms();
			} else {
				return true;
			}				
		}
		
		private bool TYPE_OFFICE_MENU_Update() {
			int[] res = FrameMenu();
			if (res != null) {
				int id = res[0];
				int pos = res[1];
				if (id == 16) {
					Push(new SubForm(TYPE_SPONSOR_SPACE));
				} else if (id == 20) {
					SubForm f = new SubForm(TYPE_MEMBERLIST);
					// arg1_ = -1 is passed to the member list form as its argument.
					f.arg1_ = -1;
					Push(f);
				} else if (id == 30) {
					SubForm f2 = new SubForm(TYPE_BUILD_LIST);
					Push(f2);
				} else if (id == 23) {
					Push(new SubForm(TYPE_TEAMINFO));
				} else if (id == 29) {
					Push(new SubForm(TYPE_TECHNOLOGY));
				} else if (id == 32) {
					Push(new SubForm(TYPE_FRIENDAUB_EDIT));
				}
				return apdat_.RemoveAllMenuForms();
			} else {
				return true;
			}				
		}
		/// <summary>
		/// Result 0 from the give-up confirmation ends the race through Goal(true) and pops this
		/// menu. Any other result only clears dialog_.
		/// </summary>
		private bool TYPE_RACE_MENU_Update() {
			if (dialog_ != null) {
				if (dialog_.result_ == 0) {
					apdat_.frmRace_.Goal(true);
					return Pop();
				}
				dialog_ = null;
			}
			int[] res = FrameMenu();
			if (res != null) {
				int id = res[0];
				int pos = res[1];
				if (id == 2) {
					Push(new SubForm(TYPE_CONFIG));
				} else if (id == 3) {
					Canvas.OpenBrowser("http://studio.example/"+ (AppData.GetPlatform() == 2?"android":"iphone")+"/howto/howto_gm"+Config.PID+".html");	
				} else if (id == 22) {
					dialog_ = MakeDialog("确定要放弃比赛吗？","是\t否",1);
					return Push(dialog_);
				} else if (id == 33) {
					// pos 0 means fast-forward is not allowed for this race. A message is pushed
					// instead, and skip mode is never set.
					if (pos == 0) return Push("只有已经获得过冠军的\n比赛可以进行快进。");
					apdat_.frmRace_.SetSkipMode(true);
				}
				return apdat_.RemoveAllMenuForms();
			} else if (canvas_.CheckKeyPulse(1)) {
				return Push(new DebugForm());
			} else {
				return true;
			}
		}
		
		/// <summary>
		/// Result -1 from a pending dialog closes all menus. Any other result only clears dialog_,
		/// and the menu keeps running.
		/// </summary>
		private bool TYPE_MAIN_MENU_Update() {
			if (dialog_ != null) {
				int r = dialog_.result_;
				dialog_ = null;
				if (r == -1) return apdat_.RemoveAllMenuForms();
			}
			int[] res = FrameMenu();
			if (res != null) {
				int id = res[0];
				int pos = res[1];
				if (id == 27) {
					Push(new SubForm(TYPE_BUILD));
				} else if (id == 14) {
					return Pop();
				} else if (id == 15) {
					SubForm f2 = new SubForm(TYPE_RANK);
					Push(f2);
				} else if (id == 11) {
					// Submenus are placed beside the selected row (y_ + 28 * select_). Returning
					// early keeps the main menu open under them.
					return Push(new SubForm(TYPE_OFFICE_MENU, x_ + TYPE_SPONSOR_INTRODUCTION, y_ + 28 * select_));
				} else if (id == 17) {
					// pos 0 means nothing is scheduled, so only a message is shown.
					if (pos == 0) return Push(MakeDialog("没有要预定\n举办的比赛。"));
					// Sums entryCount_ over the non-null entry slots. Only when that total is 0
					// does the garage get checked.
					int entryTotal = 0;
					for (int i=0; i < apdat_.entryData_.Length;i++) {
						if (apdat_.entryData_[i] != null) entryTotal += apdat_.entryData_[i].entryCount_;
					}
					if (entryTotal == 0) {
						int count = 0;
						int count2 = 0;
						// count holds all cars and count2 the cars with state_ 0. Example: 3 cars
						// all at state_ 1 gives count 3 and count2 0, so event 222 runs and the
						// menu stays. An empty garage runs event 221 and closes the menus.
						// Otherwise the code goes on to the entry step.
						for (int i=0; i < apdat_.garage_.Count;i++) {
							if (apdat_.garage_[i].state_ == 0) count2++;
							count++;
						}
						if (count == 0) {
							apdat_.ExecEvent(221);
							return apdat_.RemoveAllMenuForms();
						} else if (count2 == 0) {
							apdat_.ExecEvent(222);
							return true;
						}
					}
					// A save value of -1 in slot 22 opens the entry list. Any other value switches
					// the game form to program mode.
					if (apdat_.save_.ints[22] == -1) {
						Push(new SubForm(TYPE_ENTRY_LIST));
					} else {
						apdat_.frmGame_.ProgramMode();
					}
				} else if (id == 10) {
					if (pos == 0) return Push(MakeDialog("没有可研究之物。"));
					SubForm f = new SubForm(TYPE_LABORATORY);
					Push(f);
				} else if (id == 18) {
					SubForm f = new SubForm(TYPE_GARAGE_LIST);
					Push(f);
				} else if (id == 19) {
					return Push(new SubForm(TYPE_TALENT_MENU, x_ + TYPE_SPONSOR_INTRODUCTION, y_ + 28 * select_));
				} else if (id == 0) {
					return Push(new SubForm(TYPE_SYSTEM_MENU, x_ + TYPE_SPONSOR_INTRODUCTION, y_ + 28 * select_));
				}
				return apdat_.RemoveAllMenuForms();
			} else if (apdat_.IsPushSoftLabel(7)) {
				Push(new SubForm(TYPE_SAVE));
				return apdat_.RemoveAllMenuForms();
			} else {
				return true;
			}
		}

		/// <summary>
		/// frame_ counts updates. A non-null dialogExtension_ selects the two-button purchase
		/// variant, whose item index is dialogExtension_[0]. Otherwise this is a plain dialog over
		/// selectButtons_.
		/// </summary>
		private bool TYPE_DIALOG_Update() {
			frame_++;
			if (dialogExtension_ != null) {
				if (dialog_ != null) {
					// A nested dialog answered with -1 closes this one. Any other answer sets
					// switch1_, which enables the balance check below.
					if (dialog_.result_ == -1) return Pop();
					switch1_ = true;
					dialog_ = null;
				}
			
				// 购入ポイント未処理の確認
				if (switch1_ && TapjoyForm.AcquireBalance()) {
					
					return true;
				}
				
				int index = dialogExtension_[0];
				if (textLay_!=null) textLay_.Frame();
				ItemData itemPoint = apdat_.itemData_[2];
				ItemData itemInout = apdat_.itemData_[index];
				if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					// With two buttons, both directions flip select_ between 0 and 1; the +2 keeps
					// the left case from going negative.
					select_ = (select_ + 1) % 2;
				} else if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					select_ = (select_ + 2 - 1) % 2;
				} else if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					// value2_ 0 means there is no medal price. Button 0 opens the treasure shop
					// with arg1_ 1, and button 1 shows the offerwall. Both then pop with 0.
					if (value2_ == 0) {
						if (select_ == 0) {
							SubForm f = new SubForm(TYPE_TREASURE_SHOP);
							f.arg1_ = 1;
							Push(f);
						} else {
							TapjoyForm.ShowOfferwall();
						}
						return Pop(0);
					}
					if (select_ == 1) return Pop();
					// When medals are short, a nested dialog showing value2_ is pushed, and its
					// answer is handled at the top on a later frame.
					if (!apdat_.CheckMedal(value2_)) {
						dialog_ = MakeDialog("GP徽章不足。",2,value2_);
						return Push(dialog_);
					}
					// Medals are taken before the gift form is pushed. That form gets the item at
					// index with option value1_.
					apdat_.SubMedal(value2_, 4);
					SubForm f2 = new SubForm(TYPE_WAIRO_GIFT);
					f2.data_ = new DataPack(apdat_.itemData_[index]).SetOption(value1_);
					Push(f2);
					return Pop(0);
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				// Wraps across all buttons. Example: with 3 buttons, LEFT from 0 gives (0+3-1)%3 =
				// 2.
				select_ = (select_ + 1) % selectButtons_.Length;
			} else if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				select_ = (select_ + selectButtons_.Length-1) % selectButtons_.Length;
			} else if (canvas_.CheckKeyPulse(KEY_SELECT) || Config.DEBUG_CMD && canvas_.CheckKeyState(64)) {
				// result_ keeps the chosen button for whoever opened the dialog, and formMan_.Pop
				// removes the top form. For TYPE_NO_MYMENU, button 0 also opens the site.
				result_ = select_;
				formMan_.Pop();
				if (type_ == TYPE_NO_MYMENU && result_ == 0) {
					Canvas.OpenBrowser(Config.URL_SITE);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				// Cancel pops without touching result_, so result_ keeps whatever value it already
				// held.
				formMan_.Pop();
			}
			return true;
		}
		
		/// <summary>
		/// Serves TYPE_TRAINING and TYPE_LEVELUP. mode_ 0 is selection, 1 the training animation,
		/// and 2 the result screen, with frame_ timing modes 1 and 2. A confirmed DLGID_HEAL dialog
		/// spends the medals stored in its arg1_ and refills energy.
		/// </summary>
		private bool TYPE_TRAINING_Update() {
			if (dialog_ != null) {
				if (dialog_.dialogId_ == DLGID_HEAL && dialog_.result_==0) {
					apdat_.SubMedal(dialog_.arg1_, 4);
					chara_.energy_=chara_.GetEnergyMax();
					apdat_.ExecEvent(434,chara_.name_);
				}
				dialog_ = null;
			}
			int oldMode = mode_;
			chara_.UpdateEnergy();
			if (mode_ == 0) {
				if (type_ == TYPE_TRAINING) {
					ScrollControl(list1_.Length, 5);
					if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						// page_ steps through the characters listed in list3_. Adding the length
						// before the modulo keeps LEFT from going negative.
						page_ = (page_ + list3_.Length-1) % list3_.Length;
					} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						page_ = (page_ + list3_.Length+1) % list3_.Length;
					}
					// On a page change, value4_ keeps the new character's energy from before
					// UpdateEnergy runs.
					if (chara_ != apdat_.characters_[list3_[page_]]) {
						chara_ = apdat_.characters_[list3_[page_]];
						value4_ = chara_.energy_;
						chara_.UpdateEnergy();
					}
					if (!apdat_.CheckAlreadyEvent(361) && chara_.Check(4)) {
						apdat_.ExecEvent(361, null, null);
					} else if (!apdat_.CheckAlreadyEvent(442)) {
						EntryData entryData = apdat_.entryData_[22];
						if (entryData.state_ == 1 && entryData.highRank_ != 0) {
							apdat_.ExecEvent(442, entryData.GetName(false));
						}
					}
					if (canvas_.CheckKeyPulse(KEY_SELECT)) {
						// Rows holding -1 cannot be chosen.
						if (list1_[select_] != -1) {
							TrainingData data = apdat_.trainingData_[list1_[select_]];
							// The money check comes first. The two branches below then stop the
							// action through events, and save slot 8 holds the character id for
							// them.
							if (!apdat_.CheckMoney(data.GetCost(chara_))) return Push("资金不足。",0,data.GetCost(chara_));
							if (data.cost_ < 0 && chara_.Check(8)) {
								apdat_.save_.ints[8] = chara_.id_;
								apdat_.ExecEvent(435);
								return true;
							}
							if (chara_.energy_ < data.stamina_) {
								apdat_.save_.ints[8] = chara_.id_;
								apdat_.ExecEvent(TYPE_EVOLUTION_WINDOW);
								return true;
							}
							// Only a positive cost is charged and reported. The forms are redrawn
							// at once.
							if (0<data.cost_) {
								apdat_.AddReport(1, 2, data.GetCost(chara_));
								apdat_.SubMoney(data.GetCost(chara_),true);
								formMan_.DrawAllForms();
							}
							mode_ = 1;
							frame_ = 0;
							bool cheerEffect = false;
							// Cheer is forced when the save slot indexed by TYPE_TUNE_MACHINE
							// holds 2. Otherwise a chance comes from the entry count: 5+ gives 50,
							// 4 gives TYPE_TRAINING, 3 gives 30, 2 gives 20, and less gives 0.
							// Tension 0 zeroes the chance, 1 halves it, 3 and 4 scale it by
							// percents, and 2 leaves it. Example: count 3 with tension 1 gives
							// 30*50/100 = 15, so cheer fires when Util.Random(100) < 15.
							if (data.cost_ > 0) {
								if (apdat_.save_.ints[TYPE_TUNE_MACHINE]==2) {
									cheerEffect = true;
								}
								int entryCount = apdat_.save_.ints[TYPE_ENTRY_RACE];
								int cheerLevel = 0;
								if (5 <= entryCount) {
									cheerLevel = 50;
								} else if (4 <= entryCount) {
									cheerLevel = TYPE_TRAINING;
								} else if (3 <= entryCount) {
									cheerLevel = 30;
								} else if (2 <= entryCount) {
									cheerLevel = 20;
								}
								if (chara_.tension_ == 0) {
									cheerLevel = 0;
								}
								if (chara_.tension_ == 1) {
									cheerLevel = cheerLevel*50/100;
								}
								if (chara_.tension_ == 3) {
									cheerLevel = cheerLevel * TYPE_PARTS_INFO / 100;
								}
								if (chara_.tension_ == 4) {
									cheerLevel = cheerLevel * TYPE_RIVALRACE_RESULT / 100;
								}
								if (Util.Random(100) < cheerLevel) {
									cheerEffect = true;
								}
							}
							// An active aura cancels cheer and is used up.
							if (chara_.auraLevel_!=-1) {
								cheerEffect = false;
								chara_.UseAura(0);
							}
							// With an aura type set, the other group members become skill
							// triggers. A non-null trigger result replaces the cheer effect.
							if (chara_.useAuraType_!=0) {
								Group group = apdat_.groups_[chara_.GetGroup()];
								SkillData skillData = apdat_.skillData_[TYPE_MEC_TRAINING_RESULT];
								List<Character> triggers = new List<Character>();
								foreach (Character c in group.GetMembers()) {
									if (c != chara_) triggers.Add(c);
								}
								trainingCheer_ = apdat_.SetPutSkillTrigger(group, triggers.ToArray(), TYPE_MEC_TRAINING_RESULT);
								if (trainingCheer_!=null) {
									cheerEffect = false;
								}
							}
							list2_ = apdat_.GetTrainingUpStatus(data, chara_, cheerEffect,trainingCheer_,out trainingBigBonus_);
							value3_ = 0;
							// For negative-cost trainings, value3_ is the positive amount. When no
							// aura type is set, or a cheer trigger fired (forcing level 0), it is
							// scaled by the AURAPARAM percent. Example: a cost of -200 at 150
							// percent gives 300.
							if (data.cost_ < 0) {
								value3_ = -data.GetCost(chara_);
								if (chara_.useAuraType_ == 0 || trainingCheer_!=null) {
									int level = chara_.useAuraLevel_;
									if (trainingCheer_!=null) level = 0;
									value3_ = value3_ * Character.AURAPARAM[level][2] / 100;
								}
							}
							value2_ = 0;
							for (int i = 0;i < list2_.Length;i++) {
								if (list2_[i]!=0) value2_++;
							}
							if (data.cost_ > 0) {
								// Clamped at int.MaxValue - 1 so the counter cannot overflow.
								apdat_.save_.ints[TYPE_TUNE_MACHINE] = AppData.ClampMax(apdat_.save_.ints[TYPE_TUNE_MACHINE] + 1, int.MaxValue - 1);
								apdat_.ClearTouchGuide(11);
							}
							// The gains are queued as a reserve task and saved here. They are
							// applied only when the result screen is dismissed (ProcessReserveTask
							// below).
							ReserveTask t = new ReserveTask(ReserveTask.Type.Training);
							t.AddData(new DataPack[]{new DataPack(chara_),new DataPack(data)});
							t.AddArgs(list2_);
							t.AddArgs(value3_);
							apdat_.PushReserveTask(t);
							apdat_.AutoSave();
						}
					} else if (apdat_.IsPushSoftLabel(3)) {
						// Leaving clears the new_ mark on every listed training.
						for (int i = 0;i < list1_.Length;i++) {
							apdat_.trainingData_[list1_[i]].new_ = false;
						}
						return Pop();
					} else if (apdat_.IsPushSoftLabel(32)) {
						return Push(new SubForm(TYPE_STATUS_HINT));
					} else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
						// The heal cost comes from the missing energy times the heal time.
						// Example: 10 missing at 60 each gives 600 for GetSkipTimeMedal, and at
						// least 1 medal is charged. The confirmation carries that amount in arg1_
						// and is handled at the top.
						long time = (chara_.GetEnergyMax() - chara_.energy_) * chara_.GetEnergyHealTime();
						if (0 < time) {
							int medal = AppData.ClampMin(TimeManager.GetSkipTimeMedal(time), 1);
							if (!apdat_.CheckMedal(medal)) {
								return Push("",2,medal);
							}
							dialog_ = MakeDialog(LT("",medal),"是\t否");
							dialog_.dialogId_ = DLGID_HEAL;
							dialog_.arg1_ = medal;
							return Push(dialog_);
						}
					}
				} else if (type_ == TYPE_LEVELUP) {
					// Level-up has no selection and goes straight to the animation.
					mode_ = 1;
					frame_ = 0;
				}
			} else {
				frame_++;
				// SELECT skips mode 1 to frame 50, and mode 2 to TYPE_TUNEUPD_PARTS.
				if (mode_ == 1 && frame_ < 50 && canvas_.CheckKeyPulse(KEY_SELECT)) {
					frame_ = 50;
				}
				if (mode_ == 2 && frame_ < TYPE_TUNEUPD_PARTS && canvas_.CheckKeyPulse(KEY_SELECT)) {
					frame_ = TYPE_TUNEUPD_PARTS;
				}
				if (mode_ == 1 && 34 <= frame_ && chara_.useAuraType_ == 0) {
					chara_.useAuraType_ = -1;
				}
				// Mode 1 ends at frame TYPE_MEMBER_MENU. Mode 2 starts at frame 5, or at
				// TYPE_GETITEM when nothing rose. A pending aura type of 0 becomes -1.
				if (mode_ == 1 && TYPE_MEMBER_MENU <= frame_) {
					mode_ = 2;
					frame_ = 5;
					if (value2_ == 0) frame_ = TYPE_GETITEM;
					if (type_ == TYPE_TRAINING && apdat_.trainingData_[list1_[select_]].cost_ < 0) {
						apdat_.PlaySe(7);
					}
					if (chara_.useAuraType_ == 0) {
						chara_.useAuraType_ = -1;
					}
				}

				// The sound at frame 13 plays for level-ups. For training it plays only when
				// something rose or the cost was negative.
				if (mode_ == 2 && frame_ == 13) {
					if (type_ == TYPE_LEVELUP) {
						apdat_.PlaySe(7);
					} else {
						TrainingData data = apdat_.trainingData_[list1_[select_]];
						if (0 < value2_ || data.cost_ < 0) {
							apdat_.PlaySe(7);
						}
					}
				}

				// Dismissal is accepted only after TYPE_TUNEUPD_PARTS. Training applies the queued
				// task, saves and resets to selection. Level-up adds addLevel[1] levels, refills
				// energy, adds list2_ to status_, and pops once NextLevelUp returns false.
				if (mode_ == 2 && TYPE_TUNEUPD_PARTS < frame_ && canvas_.CheckKeyPulse(KEY_SELECT)) {
					if (type_ == TYPE_TRAINING) {
						TrainingData trainingData = apdat_.trainingData_[list1_[select_]];
						apdat_.ProcessReserveTask();
						apdat_.AutoSave();
						mode_ = 0;
						frame_ = 0;
						trainingBigBonus_ = false;
						trainingCheer_ = null;
					} else {
						int[] addLevel = (int[])ary1_.ElementAt(page_);
						chara_.level_ += addLevel[1];

						if (chara_.energy_ < chara_.GetEnergyMax()) {
							chara_.energy_ = chara_.GetEnergyMax();
						}
						for (int i = 0;i < list2_.Length;i++) {
							chara_.status_[i] += list2_[i];
						}
						if (!NextLevelUp()) return Pop();
					}
				}
			}
			return true;
		}
		private bool TYPE_REPAIR_CAR_Update() {
			// arg1_ picks the group being assigned. page_ cycles through the garage indices in
			// list1_.
			Group group = apdat_.groups_[arg1_];
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ + list1_.Length-1) % list1_.Length;
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + list1_.Length+1) % list1_.Length;
			}
			if (apdat_.IsPushSoftLabel(13)) {
				// Soft label 13 clears the group's repair and returns -99 as the result.
				result_ = -99;
				group.repair_ = null;
				return Pop();
			} else if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				Car car = apdat_.garage_[list1_[page_]];
				// A car is repaired by at most one group, so any other group pointing at it is
				// cleared first.
				for (int i = 0;i < apdat_.groups_.Length;i++) {
					if (apdat_.groups_[i].repair_ == car) apdat_.groups_[i].repair_ = null;
				}
				group.repair_ = car;
				// If the mechanic is already on work 3, mecTime_ is reset before
				// SetMechanicWork(3, 0, true) runs.
				if (group.mecWork_ == 3) group.mecTime_ = 0;
				group.SetCar(car);
				group.SetMechanicWork(3, 0, true);
				Character driver = null;
				if (group.driver_ != -1) driver = apdat_.characters_[group.driver_];
				apdat_.ResetRoomObjects(group.id_);
				result_ = 0;
				// Popups with id 100 are removed before this one is added, so only the latest
				// repair message remains.
				apdat_.RemovePopupMessages(100);
				apdat_.AddPopupMessage(0, LT("下达了修理<co=000080><0></co>的命令。",car.name_), 100, 3, TYPE_TALENT_MENU, 0);
				return Pop();
			} else if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			} else {
				return true;
			}

		}
		/// <summary>
		/// switch1_ is set after an online match entry. On the next frame the game form switches to
		/// transport mode and this form pops with 0.
		/// </summary>
		private bool TYPE_ENTRY_RACE_Update() {
			if (switch1_) {
				apdat_.frmGame_.TransportMode();
				return Pop(0);
			} else if (dialog_ != null) {
				// Type 111 is the entry confirmation form. Any result other than -1 accepts the
				// entry.
				if (dialog_.type_ == 111) {
					if (dialog_.result_ != -1) {
					    EntryData data = dialog_.entry_;
						// type_ 2 is an online team. The team, entry and driver are registered,
						// racer slot 0 is filled with the team and driver ids, and both are
						// linked.
						if (data.type_ == 2) {
							TeamData team = dialog_.team_;
							Character driver = team.onlineTeam_.driver_;
							apdat_.AddTeam(team, true);
							apdat_.AddEntry(data, true);
							apdat_.AddCharacter(driver, true);
							data.racers_[0][0] = team.id_;
							data.racers_[0][2] = driver.id_;
							data.Entry();
							driver.team_ = team;
							team.driver_ = driver.id_;
							int point = apdat_.GetLeaguePoint() * 100 / AppData.ClampMin(team.onlineTeam_.leaguePoint_,1);
							int messageId = 348;
							// Message 348 is the default. 349 runs when our points are below 95%
							// of the opponent's minus 100, and 347 when above 105% plus 100.
							// Example: an opponent at 2000 gives bounds of 1800 and 2200, so 1700
							// picks 349.
							if (apdat_.GetLeaguePoint() < team.onlineTeam_.leaguePoint_ * 0.95 - 100) {
								messageId = 349;
							}
							if (apdat_.GetLeaguePoint() > team.onlineTeam_.leaguePoint_ * 1.05 + 100) {
								messageId = 347;
							}
							apdat_.save_.ints[8] = driver.id_;
							apdat_.ExecEvent(messageId, team.GetName());
							apdat_.save_.ints[24] = data.id_;
							apdat_.save_.ints[TYPE_DUMMY2] = 0;
							apdat_.save_.ints[TYPE_STORE] = 0;
							apdat_.battleMatchLog_ = battleLog_;
							apdat_.AutoSave();
							switch1_ = true;
							return true;
						} else {
							data.Entry();
							for (int i=0;i < list2_.Length;i++) {
								if (0 < list2_[i]) {
									apdat_.entryData_[i].new_ = false;
								}
							}
							// Types other than 1 record the entry and start transport now. Type 1
							// only announces the time and circuit, with event TYPE_BUILD_LIST for
							// types 0, 3 and 5 and TYPE_USE_TOOL_CHARA for the rest.
							if (data.type_ != 1) {
								apdat_.save_.ints[24] = data.id_;
								apdat_.frmGame_.TransportMode();
							} else {
								String prefix = AppData.GetTimeTextUnit(data.circuits_[0][4], true, 1, false, ' ')+"\t"+LT(apdat_.circuitData_[data.circuits_[0][0]].name_);	
								if (data.type_ == 0 || data.type_ == 3 || data.type_ == 5) {
									apdat_.ExecEvent(TYPE_BUILD_LIST, LT(data.GetName(false))+"\t"+prefix);
								} else {
									apdat_.ExecEvent(TYPE_USE_TOOL_CHARA, LT(data.GetName(false))+"\t"+prefix);
								}
							}
							result_ = 0;
							return Pop();
						}
					}
				} else if (dialog_.result_ == 0) {
					EntryData data = apdat_.entryData_[list1_[page_]];
					// The race level-up shows the prize before and after LevelUp and uses one
					// item.
					if (dialog_.dialogId_ == DLGID_RACE_LEVELUP) {
						int pri = data.GetPrize(0);
						data.LevelUp();
						apdat_.ExecEvent(357, data.GetName(false)+"\t"+YEN(pri)+"\t"+YEN(data.GetPrize(0)));
						apdat_.itemData_[TYPE_RIVALRACE_RESULT].SubStock(1);
						return Pop(0);
					} else {
						String prefix = AppData.GetTimeTextUnit(data.circuits_[0][4], true, 1, false, ' ')+"\t"+LT(apdat_.circuitData_[data.circuits_[0][0]].name_);	
						if (data.type_ == 0) {
							apdat_.ExecEvent(TYPE_BUILD_LIST, LT(data.name_)+"\t"+prefix);
						} else {
							apdat_.ExecEvent(TYPE_USE_TOOL_CHARA, LT(data.name_)+"\t"+prefix);
						}
						data.Entry();
						for (int i=0;i < list2_.Length;i++) {
							if (0 < list2_[i]) {
								apdat_.entryData_[i].new_ = false;
							}
						}
						apdat_.AutoSave();
						result_ = 0;
						return Pop();
					}
				} 
				// Any other answer only clears dialog_.
				dialog_ = null;
			}
			if (type_ == TYPE_MATCHRACE_ENTRY || type_ == TYPE_MATCHRACE_REVANGE) {
				// Without opponent teams there is nothing to show, so the form closes.
				if (matchRaceTeams_ == null) return Pop();
				frame_++;
				// Mode 1 lasts to frame 8, then the 100 fee is charged and saved. Mode 2 returns
				// to idle at frame 3.
				if (mode_ == 1 && 8 <= frame_) {
					mode_ = 2;
					frame_ = 2;
					apdat_.SubMoney(100,true);
					apdat_.AutoSave();
				}
				if (mode_ == 2 && 3 <= frame_) {
					mode_ = 0;
					frame_ = 0;
				}
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					// Button 1 on a new match skips to the next opponent for 100. Past the last
					// one, a new search thread starts.
					if (type_ == TYPE_MATCHRACE_ENTRY && select_ == 1) {
						if (!apdat_.CheckMoney(100)) {
							return Push("资金不足。",0,100);
						}
						if (page_ + 1 < matchRaceTeams_.Count) {
							page_++;
							mode_ = 1;
							frame_ = 5;
							value1_ = -1;
						} else {
							ThreadStart(THMODE_MATCHRACE_SEARCH);
						}
					} else {
						dialog_ = new SubForm(111);
						// The new team takes the next free id, teamData_.Length. The circuit,
						// money and prize lists are read in parallel at page_.
						dialog_.team_ = new TeamData(apdat_.teamData_.Length, matchRaceTeams_[page_]);
						dialog_.entry_ = new EntryData(dialog_.team_, matchRaceCircuits_[page_], matchRaceMonies_[page_], matchRacePrizes_[page_]);
						dialog_.battleLog_ = battleLog_;
						return Push(dialog_);
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else {
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ + list1_.Length-1) % list1_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + list1_.Length+1) % list1_.Length;
				}
				EntryData newData = apdat_.entryData_[list1_[page_]];
				// A new entry resets value1_. In grand prix, every circuit chart is disposed and
				// row 0 is rebuilt, and the swipe box spacing is 20 for up to 4 circuits, else 10.
				if (entry_ != newData) {
					value1_ = -1;
					entry_ = newData;
					if (type_ == TYPE_ENTRY_GRANDPRIX) {
						for (int i = imgCircuits_.Length-1;0 <= i;i--) {
							for (int j = imgCircuits_[i].Length-1;0 <= j;j--) {
								if (imgCircuits_[i][j]!=null) imgCircuits_[i][j].Dispose();
							}
						}
						imgCircuits_[0] = new Image[newData.circuits_.Length];
						for (int i = 0;i < newData.circuits_.Length;i++) {
							CircuitData data = apdat_.circuitData_[newData.circuits_[i][0]];
							imgCircuits_[0][i] = data.GetChart(true);
						}
						swipeBox_.Init(swipeBox_.ItemWidth,swipeBox_.ItemHeight,newData.circuits_.Length, newData.circuits_.Length <=4?20:10, true);
						textLay_ = null;
					}
				}
				if (type_ != TYPE_LVUP_RACE && 0 < newData.caskets_ && !apdat_.CheckAlreadyEvent(376)) {
					apdat_.ExecEvent(376);
				}
				
				// A decided swipe opens circuit info on that circuit. CancelDecide stops it from
				// reopening on the next frame.
				if (type_ == TYPE_ENTRY_GRANDPRIX && swipeBox_.GetDecide() != -1) {
					CircuitData circuit = apdat_.circuitData_[newData.circuits_[swipeBox_.GetDecide()][0]];
					SubForm f = new SubForm(TYPE_CIRCUIT_INFO);
					f.arg1_ = newData.id_;
					f.list1_ = new int[newData.circuits_.Length];
					for (int i = 0;i < newData.circuits_.Length;i++) {
						f.list1_[i] = i;
					}
					f.page_ = swipeBox_.GetDecide();
					Push(f); 
					swipeBox_.CancelDecide();
					return true;
				}
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					// An empty list just closes the form.
					if (list1_.Length==0) return Pop();
					if (type_ == TYPE_ENTRY_GRANDPRIX) {
						dialog_ = MakeDialog(LT("确定要\n报名参加<0>吗？",newData.name_),"是\t否");
					} else if (type_ == TYPE_LVUP_RACE) {
						ItemData item = apdat_.itemData_[TYPE_RIVALRACE_RESULT];
						// Without levelupPossible_ or item stock, SELECT does nothing.
						if (newData.levelupPossible_ && 0 < item.GetStock()) {
							dialog_ = MakeDialog(item.name_+"，要使用此道具\n挑战上位比赛吗？","是\t否");
							dialog_.dialogId_ = DLGID_RACE_LEVELUP;
							return Push(dialog_);
						}
						return true;
					} else {
						dialog_ = new SubForm(111);
						dialog_.entry_ = newData;
					}
					return Push(dialog_);
				} else if (apdat_.IsPushSoftLabel(3)) {
					// list2_ is indexed like entryData_. Every entry with a positive value loses
					// its new_ mark.
					for (int i=0;i < list2_.Length;i++) {
						if (0 < list2_[i]) {
							apdat_.entryData_[i].new_ = false;
						}
					}
					return Pop();
				} else if (apdat_.IsPushSoftLabel(14)) {
					// Soft label 14 opens circuit info at the first circuit, with every circuit
					// index listed.
					SubForm f = new SubForm(TYPE_CIRCUIT_INFO);
					f.arg1_ = newData.id_;
					f.page_ = 0;
					f.list1_ = new int[newData.circuits_.Length];
					for (int i=0;i < f.list1_.Length;i++) {
						f.list1_[i]=i;
					}
					return Push(f);
				}
			}
			return true;
		}
	}
}
