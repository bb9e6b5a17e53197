/*
 * Per-frame update handlers for several SubForm screens. Each returns true to stay active, or the
 * result of a Push or Pop on the form stack. The material-compose handler keeps the chosen
 * materials in fixed slots of ary1_ and tracks how many of each candidate are used and available
 * in opt_[0] and opt_[1] of the DataPacks in ary2_. It also queues short slot animation records in
 * ary3_. A confirm dialog left in dialog_ is read back at the top of a later update to finish the
 * action. The result screens count frame_ to time sounds and wait for START, while the sponsor pay
 * screen reveals each contract's pay step by step before paying out and queuing rewards.
 */
using System;
using java.lang;
using java.io;
using java.util;
using kairo.unity.form;
using kairo.unity.ui;
using kairo.common;
using kairo.common.cfg;
using main;
using game;
using game.ui;
using form;

using data;

namespace form {
	public partial class SubForm : MyFormBase, JRunnable {

		/// <summary>
		/// Runs one frame of the material picker. The compose target is worked out first because
		/// both the dialog result and the cost total depend on it. After that the pending dialog is
		/// consumed, page swipes retarget, animation records age, and keys add or remove materials.
		/// </summary>
		private bool TYPE_COMPOSE_MATERIAL_Update() {
			DataPack pack;

			//処理の都合でpartsに対象パーツの情報を格納しておく
			Car composeTargetCar = null;
			Parts composeTargetParts = null;
			// With a car, a tabs_[page_] value of -1 makes the whole car the target, and any other
			// value indexes car_.parts_. Without a car, the standalone parts_ is the target.
			if (car_ != null) {
				if (tabs_[page_] == -1) {
					composeTargetCar = car_;
				} else {
					composeTargetParts = car_.parts_[tabs_[page_]];
				}
			} else {
				composeTargetParts = parts_;
			}


			if (dialog_ != null) {
				// An evolution window pops this form with result 1 as soon as it yields anything
				// other than -1.
				if (dialog_.type_ == TYPE_EVOLUTION_WINDOW) {
					if (dialog_.result_ != -1) {
						return Pop(1);
					}
				} else if (dialog_.result_ == 0) {
					// dialogId_ 1 marks the equipped-parts question raised in the add path. On
					// yes, object_ holds the held-back add record {100, slot, candidate index,
					// repeat flag}, and the add is applied now in the same way as the normal add
					// path.
					if (dialog_.dialogId_ == 1) {
						int[] t = (int[])object_;
						pack = (DataPack)ary2_.ElementAt(t[2]);
						ary1_.SetElementAt(pack, t[1]);
						pack.opt_[0]++;
						apdat_.PlaySe(TYPE_TUNEUP_GROUP);
						ary3_.Add(t);
					} else {
						//車両合成実施
						int cost = 0;
						// Any other yes confirms composing. The cost is summed over every slot
						// with the same call SELECT uses, and it is paid before the execute form
						// is pushed.
						for (int i = 0, imax = ary1_.Size(); i<imax; i++) {
							cost += apdat_.GetComposeCost(composeTargetCar, composeTargetParts, (DataPack)ary1_.ElementAt(i));
						}
						apdat_.SubMoney(cost, true);

						// The execute form gets its own vector of the chosen packs, because the
						// slots here are cleared right after the push.
						SubForm form = new SubForm(TYPE_COMPOSE_EXECUTE);
						form.car_ = composeTargetCar;
						form.parts_ = composeTargetParts;
						form.ary1_ = new Vector();
						for (int i = 0; i < ary1_.Size(); i++) {
							form.ary1_.Add(ary1_.ElementAt(i));
						}

						base.Push(form);
						// Used counts are taken out of the available counts, so a candidate at
						// opt_ {2, 5} ends at {0, 3}.
						for (int i = 0, imax = ary2_.Size(); i<imax; i++) {
							DataPack p = (DataPack)ary2_.ElementAt(i);
							if (p.opt_[0] > 0) {
								p.opt_[1] -= p.opt_[0];
								p.opt_[0] = 0;
							}
						}

						// Slots are set to null rather than removed, so the slot count stays fixed
						// for IndexOf(null) in the add path.
						dialog_ = null;
						for(int i = 0, imax = ary1_.Size(); i < imax; i++) {
							ary1_.SetElementAt(null, i);
						}
						return true;	
					}
				}

				// Any other outcome, including no, just drops the dialog.
				dialog_ = null;
			}

			int oldPage = page_;
			// A decided swipe changes the tab page. If the page really changed and there is a car,
			// the target is rebuilt from the new tab and this frame ends there.
			if (swipeBox_ != null && swipeBox_.GetDecide() != -1) {
				page_ = swipeBox_.GetDecide();
				swipeBox_.CancelDecide();
				surface.GameView.ClearMarker();
			}
			if (oldPage != page_ && car_ != null) {
				DataPack newPack;
				if (tabs_[page_] == -1) {
					newPack = new DataPack(car_);
				} else {
					newPack = new DataPack(car_.parts_[tabs_[page_]]);
				}
				SetComposeTarget(newPack);
				return true;
			}

			// Walking back to front lets RemoveElementAt drop a record without skipping the next
			// one. Only records whose first value is -1 or 1 age, and each one goes once t[3]
			// reaches t[4].
			for (int i = ary3_.Size() - 1; i >= 0; i--) {
				int[] t = (int[])ary3_.ElementAt(i);
				if (t[0] == -1 || t[0] == 1) {
					t[3]++;
					if (t[3] >= t[4]) { ary3_.RemoveElementAt(i); }
				}
			}

			// value2_ remembers the last cursor row, and moving the cursor resets the START
			// direction in value1_ to adding.
			ScrollControl(ary2_.Size(), 5);
			if (value2_ != select_) {
				value1_ = 0;
				value2_ = select_;
			}

			if (ary2_.Size() > 0) {
				//使っているものダブらない
				pack = (DataPack)ary2_.ElementAt(select_);
				bool autoRepeat = false;
				int change = 0;

				// START adds while the candidate has stock left and a slot is free, and otherwise
				// removes; value1_ records the direction (0 add, 1 remove). While ary3_ holds
				// records, START won't switch direction. Example: at opt_ {2, 2} with ary3_ empty,
				// START removes and sets value1_ to 1, and at {1, 2} it keeps removing because
				// value1_ is 1.
				if (canvas_.CheckKeyPulse(Key.START)) {
					autoRepeat = true;
					bool decided = false;
					if (pack.opt_[0] < pack.opt_[1] && ary1_.Contains(null)) {
						if (pack.opt_[0] == 0 || value1_ == 0) {
							if (value1_ == 1 && ary3_.Size() > 0) { }
							else {
								change = 1;
								value1_ = 0;
							}
							decided = true;
						}
					}

					//マイナス
					if (!decided && pack.opt_[0] > 0) {
						if (!(value1_ == 0 && ary3_.Size() > 0)) {
							change = -1;
							value1_ = 1;
						}
					}

				}

				// PLUS and MINUS add or remove one directly and reset the START direction to
				// adding.
				if (canvas_.CheckKeyPulse(Key.PLUS	)) {
					change = 1;
					value1_ = 0;
				} else
				if (canvas_.CheckKeyPulse(Key.MINUS	)) {
					change = -1;
					value1_ = 0;
				}

				// Locked cars, kits and parts can't be added or removed, and any other pack type
				// counts as unlocked.
				bool flg = false;
				if (pack.type_ == DataPack.TYPE_PARTS) { flg = pack.Get<Parts>().lock_; }
				if (pack.type_ == DataPack.TYPE_CAR) { flg = pack.Get<Car>().lock_; }
				if (pack.type_ == DataPack.TYPE_KIT) { flg = pack.Get<CarKit>().lock_; }

				if (!flg) {
					//たす
					int x = -1;
					// An add takes the first empty slot; with no free slot nothing happens.
					if (change > 0 && pack.opt_[0] < pack.opt_[1]) {
						x = ary1_.IndexOf(null);
						if (x != -1) {

//装備中の部品が使われているか調べる。
//使われていたら、装備から外すか確認する
if (pack.type_ == DataPack.TYPE_CAR) {
	Car car = pack.Get<Car>();
	bool b = false;
	// A car counts as equipped when any of its part slots is non-null. An equipped car raises a
	// yes/no dialog, and the add is replayed from object_ only if the answer is yes.
	for (int i = 0; i < car.parts_.Length; i++) {
		if (car.parts_[i] != null) {
			b = true;
		}
	}
	if (b) {
		dialog_ = MakeDialog(LT("去除装备中的部件\n进行车辆合成"),LT("是\t否"));
	}
}
if (dialog_ != null) {
	dialog_.dialogId_ = 1;
	object_ = new int[] { 100, x, select_, autoRepeat ? 1 : 0 };
	return base.Push(dialog_);
}

							ary1_.SetElementAt(pack, x);
							pack.opt_[0]++;
							apdat_.PlaySe(TYPE_TUNEUP_GROUP);
							// Queues the slot animation record {100, slot, candidate index, repeat
							// flag}; a removal queues the same shape with -100.
							ary3_.Add(new int[] {  100, x, select_, autoRepeat ? 1 : 0 });
						}
					} else
					//へらす
					if (change < 0 && 0 < pack.opt_[0]) {
						// Removal looks for a slot holding the same underlying object. With
						// several matches the last one found is used.
						for (int i = 0; i < ary1_.Size(); i++) {
							DataPack t = (DataPack)ary1_.ElementAt(i);
							if (t == null) { continue; }
							if (pack.type_ == DataPack.TYPE_CAR && pack.Get<Car>() == t.Get<Car>()) { x = i; }
							if (pack.type_ == DataPack.TYPE_KIT && pack.Get<CarKit>() == t.Get<CarKit>()) { x = i; }
							if (pack.type_ == DataPack.TYPE_PARTS && pack.Get<Parts>() == t.Get<Parts>()) { x = i; }
							if (pack.type_ == DataPack.TYPE_ITEM && pack.Get<ItemData>() == t.Get<ItemData>()) { x = i; }
						}
						if (x != -1) {
							ary1_.Set(null, x);
							pack.opt_[0]--;
							apdat_.PlaySe(TYPE_DEVCAR_GROUP);
							ary3_.Add(new int[] { -100, x, select_, autoRepeat ? 1 : 0 });
						}
					}
				}
			}


			// SELECT totals the cost over all slots and counts materials of rank 8 or more. When
			// the total is 0 nothing happens. Otherwise a money shortfall shows a notice, rank-8
			// materials bring a separate warning, and anything else gets a plain confirm.
			if (canvas_.CheckKeyPulse(Key.SELECT)) {
				int cost = 0;
				int[] count = new int[1];
				for (int i = 0, imax = ary1_.Size(); i<imax; i++) {
					pack = (DataPack)ary1_.ElementAt(i);
					if (pack != null) {
						//A級以上の素材がある
						if (pack.type_ == DataPack.TYPE_CAR && pack.Get<Car>().GetRank() >= 8) { count[0]++; }
						if (pack.type_ == DataPack.TYPE_KIT && pack.Get<CarKit>().GetRank() >= 8) { count[0]++; }
					}
					cost += apdat_.GetComposeCost(composeTargetCar, composeTargetParts, pack);
				}
				if (cost > 0) {

					if (!apdat_.CheckMoney(cost)) {
						return Push(LT("资金不足。"), 0, cost);
					}
					if (count[0] > 0) {
						return Push(LT("含有A级以上的素材，\n要开始合成吗？"), LT("是\t否"), 1);
					}

					return Push(LT("耗费素材\n开始合成"), LT("是\t否"));
				}
			} else if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1)) {
				return base.Pop();
			} else if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON3)) {
				// BUTTON3 flips mode_ between 0 and 1.
				mode_ = (mode_ + 1) % 2;
			}


			return true;
		}

		/// <summary>
		/// When the material picker returns, this form pops with the picker's result unless that
		/// result is -1. START opens the picker only for a part that HasLevel.
		/// </summary>
		private bool TYPE_COMPOSE_PARTS_SELECT_Update() {
			if (dialog_ != null) {
				if (dialog_.result_ != -1) {
					return Pop(dialog_.result_);
				}
				dialog_ = null;
			}

			Parts pp = ControlPartsTable();


			if (canvas_.CheckKeyPulse(Key.START)) {
				if (pp != null && pp.HasLevel()) {
					dialog_ = new SubForm(TYPE_COMPOSE_MATERIAL);
					dialog_.parts_ = pp;
					return base.Push(dialog_);
				}
			} else if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1)) {
				return base.Pop();
			}

			return true;
		}

		/// <summary>
		/// START on the colour the car already has just pops. Otherwise the cost is checked against
		/// save_.lngs[0] and a confirm is shown. On yes, the cost is reported and paid, the car and
		/// any Human tied to it take the new colour, and the form pops.
		/// </summary>
		private bool TYPE_PAINT_Update() {

			if (dialog_ != null) {
				if (dialog_.result_ == 0) {
					int cost = AppData.TEAMCOLOR_COST[list1_[page_]];
					apdat_.AddReport(1, 4, cost);
					apdat_.SubMoney(cost, true);
					Car car = car_;
					car.color_ = list1_[page_];
					apdat_.ExecEvent(226);
					Human h = apdat_.SearchCar(car);
					if (h != null) {
						h.color_ = car.color_;
					}
					return base.Pop();
				} 
				dialog_ = null;
			}

			if (canvas_.CheckKeyRepeat(Key.LEFT	)) {
				// Adding list1_.Length before the modulo keeps page_ non-negative: with 9 colours,
				// (0 - 1 + 9) % 9 = 8.
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			} else
			if (canvas_.CheckKeyRepeat(Key.RIGHT	)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyPulse(Key.START)) {
				Car car = car_;
				int cost = AppData.TEAMCOLOR_COST[list1_[page_]];
				if (list1_[page_] == car.color_) {
					return base.Pop();
				}
				if (apdat_.save_.lngs[0] < cost) {
					return Push("资金不足。", 0, cost);
				}

				dialog_ = MakeDialog(LT("支付<0>\n改变颜色", YEN(cost)), "是\t否");
				return base.Push(dialog_);
			} else if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1)) {
				return base.Pop();
			}

			return true;
		}
		//--------------------------------
		private bool TYPE_ANALYSIS_Update() {
			// Sounds play at frames 1 and 50. Past the threshold, START returns the car's parts to
			// store_, adds value1_ to research, removes the car from the garage and adds kit_ to
			// the Store instance before saving.
			frame_++;
			if (frame_ == 1) {
				apdat_.PlaySe(TYPE_REPAIR_CAR);
			}
			if (frame_ == 50) {
				apdat_.PlaySe(TYPE_PAINT);
			}

			if (frame_ > TYPE_GIFT) {	//演出終了
				mode_ = 1;	//強制表示
				apdat_.resCom_.seb[4].Frame();
				if (canvas_.CheckKeyPulse(Key.START)) {
					foreach (Parts parts in car_.parts_) {
						if (parts != null) {
							store_.Add(parts, false);
						}
					}

					apdat_.AddResearch(value1_);
					apdat_.RemoveGarageCar(car_);
					Store store = Store.GetInstance();
					store.Add(kit_);
					apdat_.AutoSave();
					return base.Pop();
				}
			}
			return true;
		}

		private bool TYPE_TUNEUPD_PARTS_Update() {
			// The tune bonus reset and the tuneCount_[arg3_] increment on carData_[arg2_] happen
			// only when START confirms after the animation, and are followed by an autosave.
			frame_++;
			if (frame_ > TYPE_PAINT) {	//演出終了
				mode_ = 1;	//強制表示
				apdat_.resCom_.seb[4].Frame();
				if (canvas_.CheckKeyPulse(Key.START)) {
					apdat_.carData_[arg2_].tuneBonus_ = 0;
					apdat_.carData_[arg2_].tuneCount_[arg3_]++;
					apdat_.AutoSave();
					return base.Pop();
				}
			}
			if (frame_ == 24) {
				apdat_.PlaySe(7);
			}
			return true;
		}

		private bool TYPE_UPGRADE_FINISH_Update() {
			// With debug commands on, holding SPACE jumps frame_ to 17 and also closes the screen.
			if (Config.DEBUG_CMD && canvas_.CheckKeyState(KeyEvent.KEYCODE_SPACE)) {
				frame_ = 17;
			}
			if (frame_ >= 17) {	//演出終了
				apdat_.resCom_.seb[4].Frame();
				if (canvas_.CheckKeyPulse(Key.START) ||
					(Config.DEBUG_CMD && canvas_.CheckKeyState(KeyEvent.KEYCODE_SPACE))) {
					return base.Pop();
				}
			}
			return true;
		}

		//--------------------------------
		private bool TYPE_DEVELOPED_MACHINE_Update() {
			Group group = apdat_.groups_[arg1_];
			Car car = group.car_;
			frame2_++;
			// After a 10-frame delay, the rows of list1_ count toward list4_[1..3] one at a time.
			// Each step is a fifth of the remaining gap but at least 1, so from 0 toward 100 the
			// steps are 20, 16, 12 and so on.
			if (frame2_ < 10) { return true; }
			int[] idxs = { 1, 2, 3 };
			if (select_ < list1_.Length) {
				int n = list4_[idxs[select_]];
				if (n != list1_[select_]) {
					list1_[select_] += AppData.ClampMin((n - list1_[select_]) / 5, 1);
				} else {
					select_++;
				}
			}
			if (select_ >= list1_.Length) {
				frame_++;
				apdat_.resCom_.seb[4].Frame();
				if (canvas_.CheckKeyPulse(Key.START)) {
					// On START, each value above the car data's stored highRecord_ replaces it.
					CarData cardata = car.GetData();
					for (int i = 0; i < list1_.Length; i++) {
						if (cardata.highRecord_[i] < list1_[i]) {
							cardata.highRecord_[i] = list1_[i];
						}
					}
					// now is list3_[0] as a percentage of list3_[1], and past adds 30 to the
					// divisor. Example: 130 against 100 gives now 130 and past 100, which picks
					// jingle 5 and event 173.
					int now = list3_[0] * 100 / list3_[1];
					int past = list3_[0] * 100 / (list3_[1] + 30);


					if (now >= 100) {
						jingle_ = 5;
					} else {
						jingle_ = 6;
					}

					if (now < 60) { apdat_.ExecEvent(175); }
					else
					if (now < 100) { apdat_.ExecEvent(174); }
					else
					if (past < 120) { apdat_.ExecEvent(173); }	//とにかく勝てた
					else
					if (past < 140) { apdat_.ExecEvent(172); }
					else { apdat_.ExecEvent(171); }				//楽勝
					return base.Pop();
				}
			}
			return true;
		}


		//リポート
		private bool TYPE_REPORT_Update() {
			// frame_ cycles 0 to 19, and LEFT or RIGHT flips between two pages.
			frame_ = (frame_ + 1) % 20;

			if (canvas_.CheckKeyRepeat(Key.LEFT	)) { page_ = (page_ - 1 + 2) % 2; }
			if (canvas_.CheckKeyRepeat(Key.RIGHT	)) { page_ = (page_ + 1    ) % 2; }
			if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1)) {
				return base.Pop();
			}
			return true;
		}


		/// <summary>
		/// On page 0, each contracted sponsor's row in qlist1_ is filled one value per frame: 1,
		/// then base pay, then bonus pay. A 10-frame pause (frame_ = -10) follows before the next
		/// sponsor. The row after the last sponsor takes the total value3_.
		/// </summary>
		private bool TYPE_SPONSOR_PAY_Update() {
			SponsorData[] sponsorData = apdat_.GetContractSponsors();
			bool exit = false;


			if (page_ == 0) {
				frame_++;
				// select_ starts at -1, which gives a 10-frame lead-in before the first row.
				if (select_ == -1 && frame_ > 10) {
					select_++;
					frame_ = 0;
					value1_ = 0;
				}

				//表示と演出
				if (0 <= select_ && select_ < sponsorData.Length) {
					SponsorData sponsor = sponsorData[select_];
					int[] list = qlist1_[select_];
					if (frame_ > 0) {
						if (value1_ == 0) {
							list[value1_] = 1;
							value1_++;
							frame_ = 0;
						} else
						if (value1_ == 1) {
							list[value1_] = sponsor.GetBasePay();
							value1_++;
							frame_ = 0;
						} else
						if (value1_ == 2) {
							list[value1_] = sponsor.GetBonusPay();
							frame_ = -10;
							value1_ = 0;
							select_++;
							apdat_.PlaySe(TYPE_TUNEUPD_MACHINE);
						}
					}
				} else
				if (select_ == sponsorData.Length) {
					if (frame_ == 2) { apdat_.PlaySe(TYPE_TUNEUPD_MACHINE); }
					if (frame_ > 1) {
						int[] list = qlist1_[sponsorData.Length];
						list[0] = value3_;
					}
					if (frame_ > 6) {
						frame_ = 0;
						select_++;
					}
				}
				//終了待ち
				if (select_ == qlist1_.Length) {
					// Paying out credits value3_, clears attention and cuts satisfaction to 90% in
					// integer math, so 55 becomes 49.
					if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1, Key.START)) {
						apdat_.AddReport(0, 1, value3_);
						apdat_.AddMoney(value3_, true);
						int rc = 0;
						foreach (SponsorData data in apdat_.sponsorData_) {
							if (data == null) { continue; }
							data.attention_ = 0;
							data.satisfaction_ = data.satisfaction_ * 90/100;
							// Sponsors in state 2 with benefit type 2 send the screen to page 1
							// first; without any, it exits at once.
							if (data.state_ == 2 && data.benefitType_ == 2) { rc++; }
						}
						if (rc > 0) {
							page_ = 1;
							frame_ = 0;
						} else {
							exit = true;
						}
					}
				}
			} else {
				if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1, Key.START)) {
					exit = true;
				}
			}

			// On exit, each contracted sponsor whose satisfaction has reached its maximum resets
			// to 0 and gives its next reward if any remain. The rewards queue as delayed scripts
			// whose delay grows by TYPE_OFFER per reward given in this pass.
			if (exit) {
				//イベントやらアイテム開放やら
				int wa = 0;
				for (int i = 0; i < sponsorData.Length; i++) {
					SponsorData sponsor = sponsorData[i];
					if (sponsor.satisfaction_ >= sponsor.GetSatisfactionMax()) {
						sponsor.satisfaction_ = 0;
						if (sponsor.rewardsGet_ < sponsor.rewards_.Length) {
							apdat_.save_.ints[8] = sponsor.character_;
							ItemData id = apdat_.itemData_[sponsor.rewards_[sponsor.rewardsGet_][0]];
							int stock = sponsor.rewards_[sponsor.rewardsGet_][1];
							int[][] bs = apdat_.eventData_[409].execsScript_;
							// A sponsor's own bonus script replaces the default one from event 409
							// when it is non-empty.
							if (sponsor.bonusScript_ != null && sponsor.bonusScript_.Length > 0) {
								bs = sponsor.bonusScript_;
							}
							string io = id.name_;
							// A stock above 1 adds a count text, with a space only when the name
							// isn't empty.
							if (stock > 1) {
								if (io.Length > 0) { io += " "; }
								io += id.GetNumText(stock);
							}
							apdat_.AddDelayScript(bs, sponsor.name_ + "\t" + sponsor.post_ + "\t" + io, new int[] { sponsor.id_, sponsor.rewardsGet_ }, 20 + wa * TYPE_OFFER);
							sponsor.rewardsGet_++;
							wa++;
						}
					}
				}
				//契約メリットの特別イベント
				for (int i = 0; i < sponsorData.Length; i++) {
					SponsorData data = sponsorData[i];
					if (data.benefitType_ == 2) {
						ItemData id = apdat_.itemData_[data.benefitContents_];
						ItemData them = id.useAfter_ == -1 ? null : apdat_.itemData_[id.useAfter_];
						if (them != null) {
							them.SubStock(them.GetStock());
						}
						int n = data.benefitValue_ - id.GetStock();
						if (n > 0) {
							id.AddStock(n);
						}
						if (!apdat_.CheckAlreadyEvent(410)) {
							apdat_.save_.ints[8] = data.character_;
							apdat_.ExecEvent(410, id.name_);
						}
					}
				}
				return base.Pop();
			}
			return true;
		}



		//UI
		private bool TYPE_EMPROY_GROUP_Update() {
			// START pops with result_ set to the chosen group index, while BUTTON1 pops without
			// setting it.
			if (canvas_.CheckKeyRepeat(Key.LEFT	)) {
				page_ = (page_ - 1 + apdat_.groups_.Length) % apdat_.groups_.Length;
			} else
			if (canvas_.CheckKeyRepeat(Key.RIGHT	)) {
				page_ = (page_ + 1 + apdat_.groups_.Length) % apdat_.groups_.Length;
			}
			if (canvas_.CheckKeyPulse(Key.START)) {
				result_ = page_;
				return base.Pop();
			} else if (apdat_.IsPushSoftLabel(KeyEvent.KEYCODE_BUTTON1)) {
				return base.Pop();
			}
			return true;
		}

		//基本ソート

		private static long CompareIntsByElement2(int[] x, int[] y) { return x[2] - y[2]; }
		/// <summary>
		/// Comparators return a difference in which negative puts x first. CompareDescending and
		/// CompareHistoryNewestFirst swap the operands so larger values come first.
		/// </summary>
		private static long CompareObjectsByElement2(object[] x, object[] y) { return ((int)x[2]) - ((int)y[2]); }
		private static long CompareDescending(int x, int y) { return y - x; }

		/// <summary>
		/// Licenses in state 2 with a winning record sort by that record's date_ / 1000. All others
		/// use int.MaxValue and sort after them.
		/// </summary>
		private long CompareLicenseByWinDate(int x, int y) {
			int v1 = int.MaxValue;
			int v2 = int.MaxValue;
			if (apdat_.licenseData_[x].state_ == 2) {
				if (apdat_.entryData_[apdat_.licenseData_[x].entry_].winningRecord_ != null) {
					v1 = (int)(apdat_.entryData_[apdat_.licenseData_[x].entry_].winningRecord_.date_ / 1000);
				}
			}
			if (apdat_.licenseData_[y].state_ == 2) {
				if (apdat_.entryData_[apdat_.licenseData_[y].entry_].winningRecord_ != null) {
					v2 = (int)(apdat_.entryData_[apdat_.licenseData_[y].entry_].winningRecord_.date_ / 1000);
				}
			}
			return v1 - v2;
		}
		//歴史記録 日付け新しい順
		private static long CompareHistoryNewestFirst(History.Record x,  History.Record y) { return y.date_ - x.date_; }
		//練習場 価格順
		private long CompareTrainingByCostDescending(int x, int y) { return apdat_.trainingData_[y].cost_ - apdat_.trainingData_[x].cost_; }

		/// <summary>
		/// Row type for the match ranking arrays, which TYPE_MATCHRACE_LOG_Init creates empty.
		/// </summary>
		private class MatchRankingRecord {
			public int rank_;
			public int friendId_;
			public string teamName_;
			public int score_;
			public game.Owner owner_; 
		}

		private class UserException : System.Exception {
			public UserException(string msg) : base(msg) {
			}
		}

		/// <summary>
		/// Bundles a screen's init, per-frame update and draw callbacks; TYPE_CHINDON_Init installs
		/// one into process_.
		/// </summary>
		public class Process {
			public Init init_;
			public Update update_;
			public Draw draw_;

			public Process(Init init, Update update, Draw draw) {
				this.init_ = init;
				this.update_ = update;
				this.draw_ = draw;
			}
			public delegate void Init();
			public delegate bool Update();
			public delegate void Draw(Graphics g);
		}
		public delegate void ButtonRender(Graphics g, int x, int y, int width, int heght);

	}
}
