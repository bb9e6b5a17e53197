/*
 * Per-frame update handlers for one multi-purpose sub-screen, where type_ picks the handler and
 * each returns true to stay on screen or the result of Push/Pop to change screens. Many screens
 * open a child SubForm as dialog_ and, on the next update after it closes, read its result_, page_
 * or type_ to act on the user's choice. Shared fields such as frame_, select_, page_, list1_,
 * list2_, qlist1_ and switch1_ hold per-screen state whose meaning depends on the type. Timed
 * effects count frame_ up and fire sounds or animation at fixed frames. Most screens advance on
 * TOUCH_TO_NEXT and leave on the exit soft label.
 */
using System;
using System.Collections.Generic;
using form;
using kairo;
using kairo.common;
using kairo.common.cfg;
using kairo.unity;
using kairo.unity.form;
using kairo.unity.graph;
using kairo.unity.io;
using main;

namespace form{
	public partial class SubForm:MyFormBase, java.lang.JRunnable{
		
		/// <summary>
		/// Skill level-up effect: sound on frame 1, jingle on frame 10. The touch is only read
		/// while switch1_ is true, which this method does not set. On touch it ends the event, runs
		/// reserved tasks, autosaves and pops with value1_.
		/// </summary>
		private bool TYPE_LVUP_SKILL_Update(){
			frame_++;
			// value2_ set to 1 on leaving moves to 2 on the next update.
			if(value2_ == 1){
				value2_ = 2;
			}
			
			if(frame_ == 1){
				apdat_.PlaySe(SystemSound.SE_LEVEL_UP);
			}
			if(frame_ == 10){
				apdat_.PlayJingle(SystemSound.JIN_LVUP_S, 20);
			}
			if(switch1_){
				apdat_.resCom_.seb[SystemSound.SEB_TOUCH_TO_NEXT].Frame();
				if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
					value2_ = 1;
					switch1_ = true;
					apdat_.EndEvent(453);
					apdat_.ProcessReserveTask();
					apdat_.AutoSave();
					return Pop(value1_);
				}
			}
			return true;
		}
		
		
		
		
		/// <summary>
		/// A touch on a learnable skill pushes a yes/no confirmation when enough points are held.
		/// When that dialog closes, result 0 deducts the cost and pushes the TYPE_LVUP_SKILL effect
		/// for the same skill and character.
		/// </summary>
		private bool TYPE_LVUP_SKILL_SELECT_Update(){
			// result_ 0 is the first button, "是"; any other answer only clears dialog_ so the list
			// stays open.
			if(dialog_ != null){
				if(dialog_.result_ == 0){
					var  skill     = apdat_.skillData_[list1_[select_]];
					// The cost is the one for the next level, so a skill at Lv2 is charged its Lv3
					// price; it is computed again here because points may have changed.
					int  skillNext = skill.GetLevelupData(chara_, chara_.skillLevels_[skill.id_] + 1);
					apdat_.SubPoint(skillNext);
					dialog_ = null;
					var sub = new SubForm(TYPE_LVUP_SKILL);
					sub.skill_ = skill;
					sub.chara_ = chara_;
					return Push(sub);
				}else{
					dialog_ = null;
				}
			}
			if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				if(select_ < list1_.Length){
					// -1 entries in list1_ are rows that cannot be chosen.
					if(list1_[select_] != -1){
						// Other types sharing this handler just close on a valid selection.
						if(type_ == TYPE_LVUP_SKILL_SELECT){
							var  skill     = apdat_.skillData_[list1_[select_]];
							int  skillNext = skill.GetLevelupData(chara_, chara_.skillLevels_[skill.id_] + 1);
							// -1 means there is no further level, so the touch does nothing.
							if(skillNext != -1){
								// The held points are in save_.ints[21]; when short, a message
								// with the cost is pushed and nothing is spent.
								if(skillNext > apdat_.save_.ints[21]){
									return Push("<pic=pt>研究数据不足。", 1, skillNext);
								}else{
									string text = "使用<pic=pt>研究数据<co=60,100,200><0>P</co>\n学习<co=60,100,200><1></co>。";
									// The level number is shown only for a skill already learned.
									// The tab-separated arguments fill <0>, <1> and <2> in order.
									if(chara_.skillLevels_[skill.id_] > 0){
										text =   "使用<pic=pt>研究数据<co=60,100,200><0>P</co>\n学习<co=60,100,200><1> Lv<2></co>。";
									}
									return Push(MyFormBase.LT(text, skillNext + "\t" + skill.name_ + "\t" + (chara_.skillLevels_[skill.id_] + 1)), "是\t否");
								}
							}
						}else{
							return Pop();
						}
					}
				}
			}else if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				return Pop();
			}
			return true;
		}
		
		
		
		
		
		
		/// <summary>
		/// Training result: mode_ 0 and 1 each last 10 frames, mode 2 drains experience into
		/// characters one step per frame, and mode 3 waits for a touch. Each qlist1_ row is
		/// {character index, remaining exp, level-up count, effect flag}.
		/// </summary>
		private bool TYPE_MEC_TRAINING_RESULT_Update(){
			frame_++;
			if(mode_ == 0 && frame_ >= 10){
				mode_ = 1;
				frame_ = 0;
			}
			if(mode_ == 1 && frame_ >= 10){
				mode_ = 2;
				frame_ = 0;
			}
			if(mode_ == 2){
				bool isEnd = true;
				for(int i = 0; i < qlist1_.Length; i++){
					int[] li         = qlist1_[i];
					int  currentExp  = li[1];
					if(currentExp <= 0){
						continue;
					}
					isEnd = false;
					var  chara       = apdat_.characters_[li[0]];			// キャラの取得
					// Example: 200 remaining gives 10 this frame; 40 gives 2, raised to the
					// minimum of 4.
					var  addExp      = AppData.ClampMin(currentExp / 20, 4);	// 残り経験値の 20%, 最低4 を獲得
					int  nextExp     = chara.GetNextExp();
					// -1 means no next level, so all remaining exp is dropped at once and none is
					// added.
					if(nextExp == -1){
						addExp = currentExp;
					}
					// Keeps the grant within what is left, e.g. 3 remaining with a minimum of 4
					// gives 3, so li[1] reaches exactly 0.
					addExp = AppData.ClampMax(addExp, currentExp);
					li[1] -= addExp;	// 残り経験値を減らす
					// 経験値を加える
					if(nextExp != -1){
						chara.exp_ += addExp;
						// One grant can span several levels, and leftover exp carries over: exp
						// 90, next 100, add 30 gives 120, then Lv+1 with 20.
						while(nextExp <= chara.exp_ && nextExp != -1){
							chara.exp_ -= nextExp;
							chara.level_++;
							nextExp = chara.GetNextExp();
							apdat_.PlaySe(SystemSound.SE_LEVEL_UP);
							li[2]++;	// レベルアップ数
							li[3] = 1;	// 演出中
						}
					}
				}
				// isEnd stays true only when no row has exp left.
				if(isEnd){
					mode_ = 3;
					frame_ = 0;
				}
			}
			// Only characters that gained levels are gathered as {id, level-ups}. The level-up
			// screen is pushed through apdat_ while this form pops itself.
			if(mode_ == 3 && canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				java.util.Vector ary = new java.util.Vector();
				for(int i = 0; i < qlist1_.Length; i++){
					if(qlist1_[i][2] <= 0){
						continue;
					}
					var  chara = apdat_.characters_[qlist1_[i][0]];
					ary.Add(new int[]{chara.id_, qlist1_[i][2]});
				}
				if(ary.Size() > 0){
					var  sub = new SubForm(TYPE_LEVELUP);
					sub.ary1_ = ary;
					apdat_.Push(sub);
				}
				return Pop();
			}
			return true;
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Plan screen has no input except closing.
		/// </summary>
		private bool TYPE_MEC_TRAINING_PLAN_Update(){
			if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				return Pop();
			}
			return true;
		}
		
		
		
		
		
		/// <summary>
		/// Gift screen: list1_[1] and list1_[2] are the frames for the sound and the jingle. A
		/// touch before switch1_ is set and after frame 5 skips ahead to the jingle frame.
		/// </summary>
		private bool TYPE_PRESENT_Update(){
			frame_++;
			int  time1 = list1_[0];
			int  time2 = list1_[1];
			int  time3 = list1_[2];
			if(frame_ == time2){
				apdat_.PlaySe(SystemSound.SE_LEVEL_UP);
			}
			if(frame_ == time3){
				apdat_.PlayJingle(SystemSound.JIN_LVUP_S, 20);
			}
			if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				if(switch1_){
					var  store = game.Store.GetInstance();
					int  ln    = ary1_.Size();
					// Every row shown (same items merged) is added to the store with its opt_[0] value. An item
					// passing Check(256) and not already on sale starts a shop sale.
					for(int i = 0; i < ln; i++){
						game.DataPack present = (game.DataPack)((object[])ary1_.ElementAt(i))[1];
						var item = present.Get<data.ItemData>();
						store.Add(item, present.opt_[0]);
						if(item.Check(256) && !item.shopSale_){
							item.StartShopSale(false);
						}
					}
					// The gift list is cleared only after all gifts are granted, then saved, so
					// they are not granted again.
					apdat_.audienceGifts_.Clear();
					apdat_.AutoSave();
					return Pop();
				}else{
					if(frame_ > 5 && frame_ < time3){
						apdat_.PlayJingle(SystemSound.JIN_LVUP_S, 20);
						frame_ = time3;
					}
				}
			}
			return true;
		}
		
		
		
		
		
		
		/// <summary>
		/// Technology level-up effect: jingle at frame 20, confetti created at 25 and updated every
		/// frame. switch1_ is set once frame_ reaches the value of TYPE_TRAINING.
		/// </summary>
		private bool TYPE_TECHNOLOGY_LVUP_Update(){
			frame_++;
			if(frame_ == 25){
				CreateConfetti();
			}
			if(frame_ == 20){
				apdat_.PlayJingle(SystemSound.JIN_LVUP_S, 20);
			}
			UpdateConfetti();
			if(frame_ >= TYPE_TRAINING){
				switch1_ = true;
			}
			if(switch1_){
				apdat_.resCom_.seb[SystemSound.SEB_TOUCH_TO_NEXT].Frame();
				// && binds tighter than ||, so the held key state counts only when
				// Config.DEBUG_CMD is on.
				if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT) || Config.DEBUG_CMD && canvas_.CheckKeyState(64)){
					// At max level the event is run with the technology's name before the rank-up
					// bonus.
					if(technology_.level_ >= technology_.levelMax_){
						apdat_.ExecEvent(312, technology_.name_, null);
					}
					apdat_.ExecuteRankupBonus(true);
					return Pop();
				}
			}
			return true;
		}
		
		
		private bool TYPE_TECHNOLOGY_Update(){
			// When the upgrade dialog closes, the list selection follows the technology the dialog
			// was showing, so paging inside it moves the cursor here too.
			if(dialog_ != null){
				if(dialog_.type_ == TYPE_TECH_UPGRADE){
					int  id = dialog_.list1_[dialog_.page_];	// ポイント表示中のテクノロジーを取得
					// No break, so with duplicate ids the last match wins.
					for(int i = 0; i < list1_.Length; i++){
						if(list1_[i] == id){
							select_ = i;
						}
					}
					ScrollUpdate(list1_.Length, 6);
					
					// result_ 0 starts the building's lab task on this technology with its work
					// time, plays a sound and pops with that result.
					if(dialog_.result_ == 0){
						var  tech = apdat_.technologyData_[list1_[select_]];
						var _task = building_.laboTask_;
						_task.Init(0, new game.DataPack(tech));
						_task.AddWorkTaskTechnology(game.LaboTask.GetWorkTimeTechnology(tech));
						_task.Start();
						apdat_.PlaySe(45);
						return Pop(dialog_.result_);
					}
				}
				dialog_ = null;
			}
			var  store = game.Store.GetInstance(); 
			ScrollControl(list1_.Length, 6);
			var  pcd = apdat_.itemData_[200];
			if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				int id = list1_[select_];
				if(id != -1){
					var  tech = apdat_.technologyData_[id];
					// Technologies already at their level limit open nothing.
					if(tech.level_ < tech.GetLevelLimit(null)){
						dialog_ = new SubForm(TYPE_TECH_UPGRADE);
						dialog_.building_ = building_;
						dialog_.technology_ = tech;
						return Push(dialog_);
					}
				}
			}else if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				return Pop();
			}
			return true;
		}
		
		
		
		
		
		/// <summary>
		/// Nitro charge: on row 0 left/right change the target by a tenth of the nitro max within
		/// [list1_[0], list1_[1]]. On row 1 a touch returns how much to add.
		/// </summary>
		private bool TYPE_NITRO_CHARGE_Update(){
			if(select_ == 0){
				int  delta = car_.GetNitroMax() / 10;
				int  sub   = 0;
				// If both keys repeat on the same frame, right wins. Example: max 500 gives steps
				// of 50.
				if(canvas_.CheckKeyRepeat(SELECT_LEFT)){
					sub = -delta;
				}
				if(canvas_.CheckKeyRepeat(SELECT_RIGHT)){
					sub =  delta;
				}
				value1_ = AppData.Clamp(value1_ + sub, list1_[0], list1_[1]);
			}else if(select_ == 1 && canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				// Returns the difference from the current nitro; exit returns 0, meaning no
				// charge.
				return Pop(value1_ - car_.nitro_);
			}
			if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				return Pop(0);
			}
			return true;
		}
		
		
		
		
		
		/// <summary>
		/// Design show for types 100, 102 and 104. Holding the touch runs five steps per frame.
		/// list2_ is {stage, timer}. list1_[0] is the phase, [1] the end flag, [2] supporter, [3]
		/// message timer, [4] happening grade, [5] visitors left, [6] interval, [7] spawn
		/// countdown. ary1_ holds visitors, and each qlist1_ row is {stat gain, animation frame}.
		/// The final touch adds the gains to the car.
		/// </summary>
		private bool TYPE_DESIGN_Update(){
			bool  isTypeOld = (type_ == 100);
			bool  isTypeCar = (type_ == 104);
			int   times     = 1;
			if(canvas_.CheckKeyState(TOUCH_TO_NEXT)){
				times = 5;
			}
			for(int i = 0; i < times; i++){
				int bgm = -1;
				if(switch1_){
					bgm = 1;
				}else{
					bgm = 53;
				}
				apdat_.PlayBgm(bgm);
				// A negative frame_ is a start delay; returning here also ends the remaining
				// fast-forward steps.
				if(frame_ < 0){
					frame_++;
					return true;
				}
				bool setMessage = false;
				list2_[1]++;
				if(list2_[0] == 0){			// 来客演出
					if(list2_[1] >= 10){
						list2_[0] = 1;
						list2_[1] = 0;
					}
				}else if(list2_[0] == 2){	// デザイナー退場演出
					// The exit animation lasts half the visitor interval, then it returns to stage
					// 1 and asks for a new checkmark.
					if(list2_[1] >= list1_[6]/2){
						list2_[0] = 1;
						list2_[1] = 0;
						setMessage = true;
					}
				}
				if(type_ == 104){
					int  mode   = list2_[0];
					int  timer  = list2_[1];
					// 視聴者数.
					if(mode != TYPE_DESIGNER_SELECT){
						if(list1_[12] == 0){
							list1_[12] = 5;
						}
						list1_[12] = AppData.ClampMax(list1_[12]+1, 6 + AppData.ClampMin(list1_[0]-1, 0)*1);
						if(list1_[0] >= 4){
							list1_[12] += 3;
						}
					}else{
						list1_[12] = list1_[12] * 95 / 100;
					}
					list1_[10] -= list1_[12];
					// list1_[13] is the easing frame, counting from 1 up to list1_[16] and then
					// back to 0.
					if(list1_[13] > 0){
						list1_[13]++;
						if(list1_[13] > list1_[16]){
							list1_[13] = 0;
						}
					}
					// Reverse order so RemoveElementAt skips nothing. Each marker's speed drops to
					// 30%, e.g. 10, 3, 0, and the marker is removed after 10 steps.
					for(int j = ary2_.Size()-1; j >= 0; j--){
						var ary = (int[])ary2_.ElementAt(j);
						ary[2] = ary[2] * 30 / 100;
						ary[0] -= ary[2];
						ary[3]++;
						if(ary[3] >= 10){
							ary2_.RemoveElementAt(j);
						}
					}
					// チェックマーク演出.
					if(list1_[13] <= 0 && setMessage){
						list1_[13] = 1;
						list1_[14] = list1_[11];
						list1_[16] = 10 - list1_[0];
						if(list1_[14] == 0){
							list1_[16] /= 2;
						}
						list1_[15] = 7;
						if(list1_[14] > 0){
							list1_[15] = -list1_[15];
						}
						var  start = list1_[14];
						if(list1_[14] >= 0){
							start -= 2;
						}else{
							start += 2;
						}
						ary2_.Add(new int[]{list1_[10] - 10, start, list1_[12], 0});
						// Bubble sort keeps ary2_ ordered by ary[1] ascending.
						for(int j = 0 ; j < ary2_.Size() - 1; j++){
							for(int k = ary2_.Size() - 1 ; k > j; k--){
								var  ary1 = (int[])ary2_.ElementAt(k-1);
								var  ary2 = (int[])ary2_.ElementAt(k  );
								if(ary1[1] > ary2[1]){
									Util.ArrayChange(ary2_, k-1, k);
								}
							}
						}
					}
					if(list1_[13] > 0){
						list1_[11] = Graph.Easing(list1_[14], list1_[15], list1_[16],
								list1_[13], SubForm.TYPE_TRAINING);
					}
				}
				// The message is cleared 10 steps before its timer runs out, unless the show is
				// ending.
				if(list1_[3] == 10 && list1_[1] == 0){
					text_ = string.Empty;
				}
				// A new phase starts only when the previous message has timed out and the designer
				// is idle.
				if(list1_[3] == 0 && list2_[0] == 1){
					int  supporter = list1_[2];
					var  carData = car_.GetData().name_;
					var  driveData = car_.GetDrive().name_;
					bool isEnd = false;
					// With list1_[17] set, phase 2 jumps to 3 and takes supporter, grade and text
					// from easing on list1_[17]-1.
					if(list1_[0] == 2 && list1_[17] > 0){
						list1_[0]++;
						supporter = Graph.Easing(SubForm.TYPE_TRAINING, 300, 8, list1_[17]-1, 0);
						list1_[4] = Graph.Easing(1, 3, 7, list1_[17]-1, 0);
						text_ = GetPhaseText(18 + list1_[4] - 1);
						
					}else if(list1_[1] == 1){		// 完了.
						isEnd = true;
					}else{
						list1_[0]++;
						int  tip = list1_[0];
						if(tip == 1){
							text_ = GetPhaseText(0);
							list1_[4] = 1;
						}
						if(tip == 2){
							// Phase 2 ends the show early for low support on a random draw, or
							// when save_.ints[19] is 1.
							if((supporter <= 50 && Util.Random(2) <= 0) || apdat_.save_.ints[19] == 1){
								if(Util.Random(2) == 0){
									text_ = GetPhaseText(1);
									list1_[4] = 1;
								}else{
									text_ = GetPhaseText(2);
									list1_[4] = 2;
								}
								list1_[1] = 1;	// おしまいのサイン.
							}else{
								if(Util.Random(2) == 0){
									text_ = GetPhaseText(3);
									list1_[4] = 1;
								}else{
									text_ = GetPhaseText(4);
									list1_[4] = 2;
								}
							}
						}
						// With list1_[17] set, branches run one phase behind, e.g. phase 4 plays
						// the tip 3 branch.
						if(list1_[17] > 0){
							tip--;
						}
						if(tip >= 3){
							if(tip == 3){
								if((supporter <= 100 && Util.Random(3) <= 1) || Util.Random(9) == 0){
									if(Util.Random(2) == 0){
										text_ = GetPhaseText(5);
										list1_[1] = 1;
										list1_[4] = 1;
									}else{
										text_ = GetPhaseText(6);
										list1_[1] = 1;
										list1_[4] = 2;
									}
								}else{
									if(Util.Random(2) == 0){
										text_ = GetPhaseText(7);
										list1_[4] = 2;
									}else{
										text_ = GetPhaseText(8);
										list1_[4] = 3;
									}
								}
							}else if(tip == 4){
								// Phase 4 ends at support of 150 or less, or on a rare random
								// draw.
								if(supporter <= 150 || Util.Random(12) == 0){
									text_ = GetPhaseText(9);
									list1_[1] = 1;
									list1_[4] = 2;
								}else{
									if(Util.Random(2) == 0){
										text_ = GetPhaseText(9);
										list1_[4] = 2;
									}else{
										text_ = GetPhaseText(10);
										list1_[4] = 3;
									}
								}
							}else if(tip == 5){
								// Phase 5 always sets the end flag.
								if(Util.Random(2) == 0){
									text_ = GetPhaseText(11);
									list1_[4] = 2;
									list1_[1] = 1;
								}else{
									text_ = GetPhaseText(12);
									list1_[4] = 3;
									list1_[1] = 1;
								}
							}
						}
					}
					
					// The grade sets the visitor count and interval, with more visitors at higher
					// support. Grade 3 at 500 support gives 22 + r + 11 visitors.
					if(!isEnd){
						if(list1_[4] == 1){
							// 軽いハプニング.
							if(supporter <= 50 || Util.Random(3) <= 1){
								list1_[6] = 6;	// count.
								list1_[5] = 3 + Util.Random(2);
							}else{
								list1_[6] = 5;	// count.
								list1_[5] = 4 + Util.Random(2);
							}
						}
						if(list1_[4] == 2){
							// 中級ハプニング.
							if(supporter <= 100 || Util.Random(3) <= 1){
								list1_[6] = 4;	// count.
								list1_[5] = 5 + Util.Random(3);
							}else if(supporter > 150){
								list1_[6] = 4;	// count.
								list1_[5] = 6 + Util.Random(4);
							}else{
								list1_[6] = 3;	// count.
								list1_[5] = 8 + Util.Random(8);
							}
						}
						if(list1_[4] == 3){
							// 重いハプニング.
							if(supporter < 150){
								list1_[6] = 3;	// count.
								list1_[5] = 9 + Util.Random(6);
							}else{
								list1_[6] = 3;	// count.
								if(supporter < 230){
									list1_[5] = 10 + Util.Random(6) + supporter / 25;
								}else{
									list1_[5] = 22 + Util.Random(6) + (supporter - 230) * 25 / 600;
								}
							}
						}
						// Example: 6 visitors, interval 4, phase 2 gives 6*4+20+10 = 54 steps.
						list1_[3] = list1_[5] * list1_[6] + 20 + list1_[0] * 5; // メッセージ表示時間.
					}
				}else if(list1_[3] > 0){
					list1_[3]--;
				}
				if(list1_[5] > 0){
					// A visitor spawns when the countdown is 0. The countdown is reset only if
					// more remain, and the first spawn during stage 1 starts the designer's exit.
					if(list1_[7] == 0){
						// 新規登録者.
						int  type = 0;
						// The visitor's stat row depends on the variant: 100 mixes 1 to 3, 102
						// favors 3, and 104 favors 2.
						int  point = Util.Random(7);
						if(type_ == 100){
							if(point <= 2){
								type = 1;
							}else if(point <= 5){
								type = 2;
							}else if(point <= 6){
								type = 3;
							}
						}else if(type_ == 102){
							if(point <= 4){
								type = 3;
							}else if(point <= 6){
								type = 1;
							}
						}else if(type_ == 104){
							if(point <= 4){
								type = 2;
							}else if(point <= 6){
								type = 3;
							}
						}
						list1_[5]--;
						if(list1_[5] > 0){
							list1_[7] = list1_[6];
						}
						// Visitor record {stat row, x offset, counter, state}; state 1 is
						// arriving.
						int[] ary = new int[]{type, 0, 0, 1};
						ary1_.AddElement(ary);
						if(list2_[0] == 1){
							list2_[0] = 2;
							list2_[1] = 0;
						}
					}else{
						list1_[7]--;
					}
				}
				// Visitors move 3 per step, turn back past -55, and leave once x is above 0.
				// Leaving restarts their stat row's animation at 1.
				for(int j = ary1_.Size() - 1; j >= 0; j--){
					var  ary = (int[])ary1_.ElementAt(j);
					if(ary[3] == 1){
						ary[2]++;
						ary[1] -= 3;
					}else{
						ary[2]--;
						ary[1] += 3;
					}
					if(ary[3] == 1 && ary[1] < -55){		// 来場.
						ary[3] = 2;
					}
					if(ary[3] == 2 && (ary[1] > 0)){  // 退場.
						ary1_.RemoveElementAt(j);
						int  type = ary[0];
						// If that row was in frames 1 to 3, its point is added now so it is not
						// lost by the restart.
						if(qlist1_[type][1] >= 1 && qlist1_[type][1] <= 3){
							qlist1_[type][0]++;
						}
						qlist1_[type][1] = 1;
					}
				}
				// The show ends once, when the end flag is set, no visitor is on screen and no
				// stat row is animating. The closing text depends on the phase.
				if(list1_[1] == 1){
					bool isEnd = true;
					if(ary1_.Size() > 0){
						isEnd = false;
					}
					for(int j = 0; j < qlist1_.Length; j++){
						if(qlist1_[j][1] > 0){
							isEnd = false;
						}
					}
					if(isEnd && !switch1_){
						switch1_ = true;
						if(list1_[0] <= 3){
							if(Util.Random(2) == 0){
								text_ = GetPhaseText(13);
							}else{
								text_ = GetPhaseText(14);
							}
						}else if(list1_[0] == 4){
							if(Util.Random(2) == 0){
								text_ = GetPhaseText(15);
							}else{
								text_ = GetPhaseText(16);
							}
						}else if(list1_[0] >= 5){
							text_ = GetPhaseText(17);
						}
						list2_[0] = TYPE_DESIGNER_SELECT;
						list2_[1] = 0;
						list2_[2] = 0;
					}
				}
				// Each active stat row gains one point at frame 4 and stops once past
				// DESIGN_PARAM_ANIM.Length.
				for(int j = 0; j < qlist1_.Length; j++){
					if(qlist1_[j][1] != 0){
						qlist1_[j][1]++;
						if(qlist1_[j][1] == 4){
							qlist1_[j][0]++;
						}
						if(qlist1_[j][1] > DESIGN_PARAM_ANIM.Length){
							qlist1_[j][1] = 0;
						}
					}
				}
				// Gains go into car_.speck_. Rows 1 to 3 are mirrored into showCarStatus_ for
				// every group using this same car object.
				if(switch1_ && canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
					for(int j = 0; j < qlist1_.Length; j++){
						car_.speck_[j] += qlist1_[j][0];
					}
					for(int j = 0; j < apdat_.groups_.Length; j++){
						if(apdat_.groups_[j].car_ != car_){
							continue;
						}
						apdat_.frmGame_.showCarStatus_[j][0] += qlist1_[1][0];	// nitro
						apdat_.frmGame_.showCarStatus_[j][1] += qlist1_[2][0];
						apdat_.frmGame_.showCarStatus_[j][2] += qlist1_[3][0];	// beyond
					}
					return Pop();
				}
			}
			return true;
		}
		
		
		
		
		/// <summary>
		/// Designer select: left/right wrap around the candidates, e.g. 4 entries from page 0 left
		/// gives 3. The returning design show hands back its car_, and this form pops with 0.
		/// </summary>
		private bool TYPE_DESIGNER_SELECT_Update(){
			if(dialog_ != null){
				var  d_ = dialog_;
				car_ = d_.car_;
				return Pop(0);
			}
			if(canvas_.CheckKeyRepeat(SELECT_LEFT)){
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			}else if(canvas_.CheckKeyRepeat(SELECT_RIGHT)){
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				// This form's type sets the show variant: TYPE_DESIGNER_SELECT gives 100, 101
				// gives 102, 103 gives 104. The car data and the chosen character are copied into
				// it.
				if(type_ == SubForm.TYPE_DESIGNER_SELECT){
					dialog_ = new SubForm(100);
				}else if(type_ == 101){
					dialog_ = new SubForm(102);
				}else if(type_ == 103){
					dialog_ = new SubForm(104);
				}
				var sub    = dialog_;
				sub.car_      = car_;
				sub.carData_  = carData_;
				sub.kit_      = kit_;
				sub.drive_    = drive_;
				sub.data_     = data_;
				sub.chara_    = apdat_.characters_[list1_[page_]];
				sub.group_    = group_;
				return Push(dialog_);
			}else if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				return Pop();
			}
			// This key pulse opens the skill info of the shown character.
			if(canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)){
				var  sub = new SubForm(TYPE_SKILL_INFO);
				sub.chara_ = apdat_.characters_[list1_[page_]];
				return Push(sub);
			}
			return true;
		}
		
		
		
		
		/// <summary>
		/// Garage list: page 0 lists garage car indices plus a -1 row for a new car, page 1 lists
		/// kits, and later pages list parts from dataTable_[page_-1]. The first two pages scroll 3
		/// rows, the others 6.
		/// </summary>
		private bool TYPE_GARAGE_LIST_Update(){
			frame_++;
			int  dy = (page_ == 0 || page_ == 1)?3:6;
			System.Collections.Generic.List<game.DataPack>  ary = null;
			if(page_ > 0){
				ary = dataTable_[page_-1].List;
			}
			if(dialog_ != null){
				if(dialog_.type_ == SubForm.TYPE_PARTS_INFO){
					var  dialog = dialog_;
					// Any result other than -1 from a child closes the garage with it.
					if(dialog.result_ != -1){
						return Pop(dialog.result_);
					}else{
						game.Parts  p = null;
						if(dialog.ary1_.Size() > 0 && 0 <= dialog.page_ && dialog.page_ < dialog.ary1_.Size()){
							p = (game.Parts)dialog.ary1_.ElementAt(dialog.page_);
						}
						// After the parts dialog, parts no longer on a garage car or in store
						// stock of type 1 are pruned. The cursor goes to the part the dialog was
						// showing, or row 0.
						System.Collections.Generic.List<game.Parts>  all = new System.Collections.Generic.List<game.Parts>();
						foreach(var car in apdat_.garage_){
							foreach(var p_ in car.parts_){
								if(p_ != null){
									all.Add(p_);
								}
							}
						}
						foreach(var pack in store_.stock_){
							if(pack != null && pack.type_ == game.DataPack.TYPE_PARTS){
								all.Add(pack.Get<game.Parts>());
							}
						}
						for(int i = ary.Count - 1; i >= 0; i--){
							if(!all.Contains(ary[i].Get<game.Parts>())){
								ary.RemoveAt(i);
							}
						}
						int pos = 0;
						for(int i = 0; i < ary.Count; i++){
							if(ary[i].Get<game.Parts>() == p){
								pos = i;
								break;
							}
						}
						select_ =  AppData.ClampMin(pos, 0);
						ScrollUpdate(ary.Count, dy);
					}
				}else if(dialog_.type_ == SubForm.TYPE_GARAGE){
					if(dialog_.result_ != -1){
						return Pop(dialog_.result_);
					}else{
						// Garage list is rebuilt from the current car count so added or removed
						// cars show, with -1 kept last.
						java.util.Vector  v = new java.util.Vector();
						for(int i = 0; i < apdat_.garage_.Count; i++){
							v.Add(new java.lang.JInteger(i));
						}
						v.Add(new java.lang.JInteger(-1));
						list1_ = apdat_.IntegerVectorToIntAry(v);
						select_ =  AppData.ClampMin(dialog_.page_, 0);
						ScrollUpdate(list1_.Length, dy);
					}
				}else if(dialog_.type_ == TYPE_CREATE_CAR){
					if(dialog_.result_ != -1){
						return Pop(dialog_.result_);
					}
				}
				dialog_ = null;
			}
			// A swipe to another tab resets scroll and selection.
			if(swipeBox_ != null && swipeBox_.GetDecide() != -1){
				page_ = swipeBox_.GetDecide();
				scrollValue_ = 0;
				select_ = 0;
				swipeBox_.CancelDecide();
				surface.GameView.ClearMarker();
			}
			// Recomputed because the tab may have changed above.
			dy = (page_ == 0 || page_ == 1)?3:6;
			if(page_ > 0){
				ary = dataTable_[page_-1].List;
			}
			int  len = (page_ == 0)?list1_.Length:ary.Count;
			ScrollControl(len, dy);
			if(canvas_.CheckKeyPulse(TOUCH_TO_NEXT)){
				if(len > 0){
					if(page_ == 0){
						// The -1 row opens type 30 for a new car only when the garage has room.
						if(list1_[select_] == -1){
							if(apdat_.GetCarMax() <= apdat_.GetCarTotal()){
								return Push("车库中没有空位了。");
							}
							return Push(dialog_ = new SubForm(TYPE_CREATE_CAR));
						}else{
							dialog_ = new SubForm(SubForm.TYPE_GARAGE);
							dialog_.page_ = select_;
							return Push(dialog_);
						}
					}else if(page_ == 1){
						// A kit needs both enough money for its cost and a free garage slot before
						// type 30 opens with it.
						long cost = apdat_.GetDevelopCarCost(ary[select_], -1);
						if(!apdat_.CheckMoney(cost)){
							return Push("资金不足。");
						}else if(apdat_.GetCarMax() <= apdat_.GetCarTotal()){
							return Push("车库中没有空位了。");
						}else{
							game.CarKit  k = ary[select_].Get<game.CarKit>();
							dialog_ = new SubForm(TYPE_CREATE_CAR);
							dialog_.kit_ = k;
							dialog_.arg1_ = 1;
							return Push(dialog_);
						}
					}else{
						// The whole parts list is passed so the dialog can page through it.
						var  v = new java.util.Vector();
						foreach(var data in ary){
							v.Add(data.Get<game.Parts>());
						}
						dialog_ = new SubForm(SubForm.TYPE_PARTS_INFO);
						dialog_.ary1_  = v;
						dialog_.parts_ = ary[select_].Get<game.Parts>();
						return Push(dialog_);
					}
				}
			}else if(apdat_.IsPushSoftLabel(SOFT_LABEL_IDX_EXIT)){
				// -99 is left in result_ for whatever reads this form's result after exit.
				result_ = -99;
				return Pop();
			}
			return true;
		}
	}
}
