/*
 * Per-frame update handlers for the SubForm screens: tuning lists, research, sponsors, member and
 * hiring lists, item use on a member, and a member's detail page. Each handler returns true to
 * stay on screen, or the result of Push or Pop to open or close a form. A handler that opens a
 * child form keeps it in dialog_. On a later frame it reads dialog_.result_, acts on it and clears
 * dialog_ before reading keys again. Screens reuse the shared fields list1_ to list4_, qlist1_,
 * page_, select_ and value1_ with a different meaning each, so callers must fill them the way the
 * matching handler reads them.
 */
using System.Collections.Generic;
using java.lang;
using data;
using game;
using main;
using JVector = java.util.Vector;

namespace form {
	public partial class SubForm : MyFormBase, JRunnable {
		bool TYPE_TUNE_MACHINE_LIST_Update () {
			if (dialog_ != null) {
				// A child result of -1 closes this list as well and reports 0 upward; any other
				// result keeps the list and scrolls back to the row that was opened.
				if (dialog_.result_ == -1) {
					result_ = 0;
					return Pop();
				} else {
					// Six is the visible row count here and in ScrollControl below, so the two
					// calls must agree.
					ScrollUpdate(list1_.Length, 6, select_);
					dialog_ = null;
					return true;
				}
			}
			ScrollControl(list1_.Length, 6);
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				if (list1_.Length > 0) {
					dialog_ = new SubForm(TYPE_TUNE_MACHINE);
					dialog_.list1_ = list1_;
					dialog_.page_ = select_;
					dialog_.value1_ = value1_;
					return Push(dialog_);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				// -99 tells the caller that the list was left with the back label rather than
				// through a child form.
				result_ = -99;
				return Pop();
			}
			return true;
		}
		bool TYPE_TUNE_PARTS_LIST_Update () {
			if (dialog_ != null) {
				if (dialog_.result_ == -1) {
					result_ = 0;
					return Pop();
				} else {
					// The child's result is an entry id, not a row, so the loop looks it up on the
					// current page; if it is not found, the dialog is dropped and the frame goes
					// on as normal input.
					int[] state = new int[]{dialog_.result_};
					for (int i = 0; i < qlist1_[page_].Length; i ++) {
						if (qlist1_[page_][i] == state[0]) {
							list3_[page_] = i;
							ScrollUpdate(qlist1_[page_].Length, 6, list3_[page_]);
							dialog_ = null;
							return true;
						}
					}
					dialog_ = null;
				}
			}
			// list3_ keeps the selected row for each page, so every page remembers its own cursor.
			list3_[page_] = ScrollControl(qlist1_[page_].Length, 6, list3_[page_]);
			int prepage = page_;
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				// Adding qlist1_.Length before the modulo keeps the index non-negative, for
				// example page 0 of 3 steps back to (0-1+3)%3 = 2.
				page_ = (page_ - 1 + qlist1_.Length) % qlist1_.Length;
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + qlist1_.Length) % qlist1_.Length;
			}
			// Each page keeps its own scroll offset in list4_: the old page's offset is saved
			// before the new page's offset is restored, so this order must not be swapped.
			if (page_ != prepage) {
				list4_[prepage] = scrollValue_;
				scrollValue_ = list4_[page_];
			}
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				if (qlist1_[page_].Length > 0) {
					dialog_ = new SubForm(TYPE_TUNE_PARTS);
					dialog_.list1_ = qlist1_[page_];
					dialog_.page_ = list3_[page_];
					dialog_.value1_ = value1_;
					return Push(dialog_);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				result_ = -99;
				return Pop();
			}
			return true;
		}
		bool TYPE_LABORATORY_Update () {
			if (dialog_ != null) {
				// The child's result is the index of the group chosen to do the research; -1 only
				// drops the child.
				if (dialog_.result_ != -1) {
					int[] state = new int[]{dialog_.result_};
					Group group = apdat_.groups_[state[0]];
					ItemData itemData = apdat_.itemData_[list1_[select_]];
					itemData.ChangeState(2);
					apdat_.save_.ints[8] = group.GetMainTalkChara();
					if (! apdat_.CheckAlreadyEvent(334)) {
						apdat_.ExecEvent(334, LT(itemData.name_), null);
					} else {
						apdat_.ExecEvent(TYPE_BUILD_UPGRADE, LT(itemData.name_), null);
					}
					group.SetMechanicWork(2, 0, true);
					group.mecResearchItem_ = itemData.id_;
					// The group records the item and its point cost before SubResearch removes the
					// points from the shared pool.
					group.mecCostPoint_ = itemData.devPoint_;
					apdat_.SubResearch(itemData.devPoint_);
					itemData.researchData_ = 0;
					apdat_.ResetRoomObjects(state[0]);
					// list2_ runs parallel to apdat_.itemData_ and flags the items shown as new,
					// so list2_ must be at least as long as the rows it is read over; these flags
					// are cleared on both ways out of this screen.
					for (int i = 0; i < list2_.Length; i ++) {
						if (list2_[i] > 0) {
							apdat_.itemData_[i].new_ = false;
						}
					}
					return Pop();
				} else {
					dialog_ = null;
				}
			}
			ScrollControl(list1_.Length, 4);
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				ItemData itemData = apdat_.itemData_[list1_[select_]];
				// The point check happens before the group picker opens, so a group is never asked
				// for research the team cannot afford.
				if (! apdat_.CheckPoint(itemData.devPoint_)) {
					return Push("<pic=pt>研究数据不足。", 1, itemData.devPoint_);
				}
				apdat_.ExecEvent(TYPE_EVOLUTION, LT(itemData.name_), null);
				dialog_ = new SubForm(TYPE_RESEARCH_GROUP);
				dialog_.itemData_ = itemData;
				return Push(dialog_);
			} else if (apdat_.IsPushSoftLabel(3)) {
				for (int i = 0; i < list2_.Length; i ++) {
					if (list2_[i] > 0) {
						apdat_.itemData_[i].new_ = false;
					}
				}
				return Pop();
			}
			return true;
		}
		bool TYPE_CIRCUIT_INFO_Update () {
			if (canvas_.CheckKeyPulse(KEY_SELECT) || apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}
		bool TYPE_SPONSOR_INFO_Update () {
			if (dialog_ != null) {
				// Result 0 is the first choice of the yes/no dialog, which cancels the sponsor
				// shown on the current page.
				if (dialog_.result_ == 0) {
					SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
					apdat_.SponsorCancel(sponsorData);
					apdat_.ExecEvent(TYPE_MEC_TRAINING_SELECT, null, null);
					return Pop();
				} else {
					dialog_ = null;
				}
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
				// When the building's own sponsor has cancelLock_ set, confirm does nothing. This
				// check looks at building_ and not at the sponsor on the current page.
				if (building_ != null && building_.GetSponsor() != null && building_.GetSponsor().cancelLock_) {
					// Do nothing
				} else {
					dialog_ = MakeDialog(LT("与<0>解除了\n赞助商契约。", sponsorData.name_), "是\t否");
					return Push(dialog_);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}
		bool TYPE_SPONSOR_CONTRACT_Update () {
			if (dialog_ != null) {
				if (dialog_.result_ == 0) {
					SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
					// Confirm toggles: a sponsor other than the building's current one is signed,
					// and the one already signed is cancelled. The prompt text below makes the
					// same choice.
					if (building_.GetSponsor() != sponsorData) {
						apdat_.SponsorContract(sponsorData, building_);
						apdat_.save_.ints[8] = sponsorData.character_;
						apdat_.ExecEvent(TYPE_RACE_READY_RETRY, LT(sponsorData.name_) + "\t" + LT(sponsorData.post_), null);
					} else {
						apdat_.SponsorCancel(sponsorData);
						apdat_.ExecEvent(TYPE_MEC_TRAINING_SELECT, null, null);
					}
					// The loop runs to the length of apdat_.sponsorData_, so list2_ must be at
					// least that long.
					for (int i = 0; i < apdat_.sponsorData_.Length; i ++) {
						if (list2_[i] > 0) {
							apdat_.sponsorData_[i].new_ = false;
						}
					}
					return Pop(0);
				} else {
					dialog_ = null;
				}
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
				if (building_.GetSponsor() != sponsorData) {
					return Push(LT("与<0>签订了\n赞助商契约。", sponsorData.name_), "是\t否");
				} else {
					return Push(LT("与<0>解除了\n赞助商契约。", sponsorData.name_), "是\t否");
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				for (int i = 0; i < apdat_.sponsorData_.Length; i ++) {
					if (list2_[i] > 0) {
						apdat_.sponsorData_[i].new_ = false;
					}
				}
				return Pop();
			}
			return true;
		}
		bool TYPE_SPONSOR_INTRODUCTION_Update () {
			if (dialog_ != null) {
				// Confirming the dialog calls Find on the sponsor and closes the screen. No
				// back-label branch is read here.
				if (dialog_.result_ == 0) {
					SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
					sponsorData.Find();
					return Pop();
				} else {
					dialog_ = null;
				}
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
				dialog_ = MakeDialog(LT("介绍了<0>。", sponsorData.name_), "是\t否");
				return Push(dialog_);
			}
			return true;
		}
		bool TYPE_SPONSOR_SPACE_Update () {
			if (canvas_.CheckKeyRepeat(KEY_UP)) {
				// Two options: select_ 1 lists sponsors that are enabled and have state_ 1, and
				// select_ 0 lists sponsors already under contract.
				select_ = (select_ - 1 + 2) % 2;
			} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
				select_ = (select_ + 1 + 2) % 2;
			}
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				if (select_ == 1) {
					JVector ary = new JVector();
					for (int i = 0; i < apdat_.sponsorData_.Length; i ++) {
						SponsorData sponsorData = apdat_.sponsorData_[i];
						if (sponsorData.CheckEnable() && sponsorData.state_ == 1) {
							ary.AddElement(new JInteger(i));
						}
					}
					// With no matching sponsor, the event runs and the screen stays open without a
					// child form.
					if (ary.Size() == 0) {
						apdat_.ExecEvent(TYPE_COMPENSATION, null, null);
						return true;
					}
					apdat_.ExecEvent(TYPE_MEC_TRAINING_MEMBER, JString.ValueOf(ary.Size()), null);
					dialog_ = new SubForm(TYPE_SPONSOR_CONTRACT);
					dialog_.building_ = apdat_.mapFactory_.modelBuildings_[221].Find(b => b.sponsor_ == -1) ?? apdat_.mapFactory_.modelBuildings_[221][0];
					dialog_.list1_ = apdat_.IntegerVectorToIntAry(ary);
					return Push(dialog_);
				} else {
					SponsorData[] sponsorDatas = apdat_.GetContractSponsors();
					if (sponsorDatas.Length == 0) {
						return Push(MakeDialog("没有签约的赞助商。"));
					}
					dialog_ = new SubForm(TYPE_SPONSOR_INFO);
					dialog_.list1_ = new int[sponsorDatas.Length];
					for (int i = 0; i < sponsorDatas.Length; i ++) {
						dialog_.list1_[i] = sponsorDatas[i].id_;
					}
					return Push(dialog_);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				// On leaving, event 240 runs once for the first sponsor found with state_ 2, only
				// if that event has not run before.
				if (! apdat_.CheckAlreadyEvent(240)) {
					for (int i = 0; i < apdat_.sponsorData_.Length; i ++) {
						if (apdat_.sponsorData_[i].state_ == 2) {
							apdat_.ExecEvent(240, LT(apdat_.sponsorData_[i].name_), null);
							break;
						}
					}
				}
				return Pop();
			}
			return true;
		}
		bool TYPE_MEMBERLIST_Update () {
			// Seven is the visible row count passed to ScrollUpdate.
			int sTempY = 7;
			if (dialog_ == null) {
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + tabs_.Length) % tabs_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1 + tabs_.Length) % tabs_.Length;
				}
				int addIndex = 0;
				if (canvas_.CheckKeyRepeat(KEY_UP)) {
					addIndex = -1;
				} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
					addIndex = 1;
				}
				if (addIndex != 0) {
					// Moving skips entries of -10 or less and gives up after list1_.Length steps.
					// For example, with [-10, 3, 5], going down from row 2 wraps to row 0, skips
					// it and stops on row 1.
					for (int i = 0; i < list1_.Length; i ++) {
						select_ = (select_ + addIndex + list1_.Length) % list1_.Length;
						if (list1_[select_] > -10) {
							break;
						}
					}
					ScrollUpdate(list1_.Length, sTempY);
					// When row 1 is selected with the list scrolled by one, the scroll snaps back
					// to 0 so row 0 stays visible.
					if (scrollValue_ == 1 && select_ == 1) {
						scrollValue_ = 0;
					}
				}
			}
			if (type_ == TYPE_MEC_TRAINING_MEMBER) {
				// ary3_ holds animation entries. Those whose first value is -1 or 1 count state[3]
				// up to state[4] and are then removed. Walking backwards keeps the removal from
				// skipping the next entry.
				for (int i = ary3_.Size() - 1; i >= 0; i --) {
					int[] state = (int[])ary3_.ElementAt(i);
					if (state[0] == -1 || state[0] == 1) {
						state[3] ++;
						if (state[3] >= state[4]) {
							ary3_.RemoveElementAt(i);
						}
					}
				}
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					if (select2_ == 0) {
						int fixId = list1_[select_];
						if (fixId >= 0) {
							// The id goes into the first free slot (-1) of list2_. When every slot
							// is taken, the last slot is overwritten.
							int setIndex = list2_.Length - 1;
							for (int i = 0; i < list2_.Length; i ++) {
								if (list2_[i] == -1) {
									setIndex = i;
									break;
								}
							}
							list2_[setIndex] = list1_[select_];
							apdat_.PlaySe(TYPE_TUNEUP_GROUP);
							ary3_.Add(new int[]{100, setIndex, select_, 1});
						}
					} else {
						int cost = 0;
						// Every filled slot costs one building training fee, for example three
						// slots at 500 each give 1500.
						for (int i = 0; i < list2_.Length; i ++) {
							if (list2_[i] != -1) {
								cost += building_.GetTrainingCost();
							}
						}
						if (! apdat_.CheckMoney(cost)) {
							return Push("资金不足。", 0, cost);
						}
						// A cost of 0 means no slot is filled, so the player is prompted instead
						// of closing. Pop(1) reports that training was confirmed.
						if (cost == 0) {
							return Push("点击机械师，\n进行登录吧。");
						} else {
							return Pop(1);
						}
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				} else if (apdat_.IsPushSoftLabel(27)) {
					// Soft label 27 empties every slot.
					Util.ArrayInit(list2_, -1);
					apdat_.PlaySe(TYPE_DEVCAR_GROUP);
				}
			} else if (type_ == TYPE_OFFERLIST) {
				if (dialog_ != null) {
					// Result 0 from the offer form closes the list. Any other result means the
					// player came back, so the list is rebuilt without the characters whose team
					// id is now 0.
					if (dialog_.result_ == 0) {
						for (int i = 0; i < list3_.Length; i ++) {
							if (list3_[i] > 0) {
								apdat_.characters_[i].new_ = false;
							}
						}
						if (! apdat_.CheckAlreadyEvent(204)) {
							apdat_.ExecEvent(204, null, null);
						}
						return Pop();
					} else {
						JVector ary2 = new JVector();
						for (int i = 0; i < list1_.Length; i ++) {
							// Negative entries are always kept. Only non-negative ids are checked
							// against the characters table.
							if (list1_[i] >= 0 && apdat_.characters_[list1_[i]].GetTeamId() == 0) {
								continue;
							}
							ary2.AddElement(new JInteger(list1_[i]));
						}
						list1_ = apdat_.IntegerVectorToIntAry(ary2);
						// The cursor returns to the character last shown in the offer form. If
						// that character was removed, the old select_ is clamped into range
						// instead.
						int offerChara = dialog_.list1_[dialog_.page_];
						for (int i = 0; i < list1_.Length; i ++) {
							if (offerChara == list1_[i]) {
								select_ = i;
								break;
							}
						}
						select_ = AppData.Clamp(select_, 0, list1_.Length - 1);
						ScrollUpdate(list1_.Length, sTempY);
						dialog_ = null;
					}
				}
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					JVector ary2 = new JVector();
					// The offer form pages only over real character ids, so the cursor row is
					// turned into an index within that filtered array.
					for (int i = 0; i < list1_.Length; i ++) {
						if (list1_[i] >= 0) {
							ary2.AddElement(new JInteger(list1_[i]));
						}
					}
					if (ary2.Size() > 0) {
						int pageIndex = 0;
						int[] offerCharas = apdat_.IntegerVectorToIntAry(ary2);
						for (int i = 0; i < offerCharas.Length; i ++) {
							if (offerCharas[i] == list1_[select_]) {
								pageIndex = i;
								break;
							}
						}
						dialog_ = new SubForm(TYPE_OFFER);
						dialog_.value1_ = value1_;
						dialog_.list1_ = offerCharas;
						// The offer form is given the same list3_ array, so both forms read the
						// same new-character flags.
						dialog_.list2_ = list3_;
						dialog_.page_ = pageIndex;
						dialog_.arg1_ = arg1_;
						dialog_.arg3_ = arg3_;
						dialog_.group_ = group_;
						return Push(dialog_);
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					for (int i = 0; i < list3_.Length; i ++) {
						if (list3_[i] > 0) {
							apdat_.characters_[i].new_ = false;
						}
					}
					if (! apdat_.CheckAlreadyEvent(204)) {
						apdat_.ExecEvent(204, null, null);
					}
					return Pop();
				}
			} else {
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					int chara = list1_[select_];
					// Entries -1 and -2 open the offer list for arg1_ with mode 1 or 2. Push
					// followed by Pop replaces this screen instead of stacking on top of it.
					if (chara == -1 || chara == -2) {
						SubForm offerForm = new SubForm(TYPE_OFFERLIST);
						offerForm.value1_ = arg1_;
						if (chara == -1) {
							offerForm.arg1_ = 1;
						} else {
							offerForm.arg1_ = 2;
						}
						Push(offerForm);
						return Pop();
					}
					JVector ary2 = new JVector();
					for (int i = 0; i < list1_.Length; i ++) {
						if (list1_[i] >= 0) {
							ary2.AddElement(new JInteger(list1_[i]));
						}
					}
					SubForm sform = null;
					// arg2_ 2 opens the layoff screen; any other value opens the member page.
					// Either way the new form pages over the non-negative ids, starting at the
					// chosen character.
					if (arg2_ == 2) {
						sform = new SubForm(TYPE_LAYOFF);
					} else {
						sform = new SubForm(TYPE_MEMBER);
					}
					sform.list1_ = apdat_.IntegerVectorToIntAry(ary2);
					for (int i = 0; i < sform.list1_.Length; i ++) {
						if (sform.list1_[i] == chara) {
							sform.page_ = i;
						}
					}
					Push(sform);
					return Pop();
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			}
			return true;
		}
		bool TYPE_USE_TOOL_CHARA_Update () {
			if (mode_ == 1) {
				frame3_ ++;
				// state counts the frames after the first 15 of the animation, so effects start
				// after a short pause.
				int state = frame3_ - 15;
				if (state >= 0) {
					if (state == 0) {
						if (qlist1_.Length > 0) {
							apdat_.PlaySe(7);
						} else {
							apdat_.PlaySe(TYPE_MEMBERLIST);
						}
					}
					// Once every queued effect has no amount left, switch1_ lets the confirm key
					// end the animation.
					bool trust = true;
					for (int j = 0; j < qlist1_.Length; j ++) {
						if (qlist1_[j][1] != 0) {
							trust = false;
						}
					}
					if (trust) {
						switch1_ = true;
					}
					// Each queued entry is {kind, remaining, total}. A kind of 0 or more is a
					// status index. Negative kinds are energy (-1), aura (-2), experience (-3) and
					// tension (-4).
					for (int i = 0; i < qlist1_.Length; i ++) {
						int[] qarray = qlist1_[i];
						if (qarray[0] == -1) {
							// Energy rises by a tenth of the total each frame, at least 1 and
							// never more than what remains. For example, a total of 45 adds 4 per
							// frame and 1 at the end. The remaining amount drains even when energy
							// is already full.
							int temp = AppData.ClampMin(qarray[2] / 10, 1);
							temp = AppData.ClampMax(temp, qarray[1]);
							if (chara_.energy_ < chara_.GetEnergyMax()) {
								chara_.energy_ = AppData.ClampMax(chara_.energy_ + temp, chara_.GetEnergyMax());
							}
							qarray[1] -= temp;
						} else if (qarray[0] == -2) {
							if (state % 5 == 0) {
								int temp = AppData.ClampMax(qarray[1], 1);
								if (temp > 0) {
									chara_.PutAura(false, -1);
								}
								qarray[1] -= temp;
							}
						} else if (qarray[0] == -3) {
							if (qarray[1] > 0) {
								// Experience steps use a tenth of what is left, capped at a fifth
								// of the next level's requirement. When GetNextExp returns -1,
								// everything is added at once.
								int temp = AppData.ClampMin(qarray[1] / 10, 1);
								if (chara_.GetNextExp() == -1) {
									temp = qarray[1];
								} else {
									temp = AppData.ClampMax(temp, chara_.GetNextExp() / 5);
								}
								chara_.exp_ += temp;
								// A level is gained only when exp exceeds the requirement. The
								// surplus carries over, and list3_[1] records that a level-up
								// happened.
								if (chara_.exp_ > chara_.GetNextExp() && chara_.GetNextExp() != -1) {
									chara_.exp_ -= chara_.GetNextExp();
									chara_.LevelUp();
									apdat_.PlaySe(7);
									list3_[1] = 1;
								}
								qarray[1] -= temp;
								// When the experience is used up and the level is above the one
								// saved in list3_[0], the levels gained are reported, the game
								// autosaves and the screen leaves at once.
								if (qarray[1] <= 0 && list3_[0] < chara_.level_) {
									apdat_.ExecEvent(387, chara_.omit_ + "\t" + (chara_.level_ - list3_[0]), null);
									apdat_.AutoSave();
									if (type_ == TYPE_USE_TOOL_CHARA) {
										return Pop();
									} else {
										return UseAfter();
									}
								}
							}
						} else if (qarray[0] == -4) {
							if (qarray[1] > 0 && state % 5 == 0) {
								chara_.TensionUp(1);
								qarray[1] --;
							}
						} else if (state % 2 == 0) {
							int temp = AppData.ClampMax(qarray[1], 1);
							chara_.status_[qarray[0]] += (short)temp;
							qarray[1] -= temp;
						}
					}
				}
				if (switch1_ && canvas_.CheckKeyPulse(KEY_SELECT)) {
					apdat_.AutoSave();
					if (type_ == TYPE_USE_TOOL_CHARA) {
						return Pop();
					} else {
						return UseAfter();
					}
				}
				return true;
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			// TYPE_USE_TOOL_CHARA pages through characters for one item. The other type pages
			// through items for one character.
			if (type_ == TYPE_USE_TOOL_CHARA) {
				chara_ = apdat_.characters_[list1_[page_]];
			} else {
				itemData_ = apdat_.itemData_[list1_[page_]];
			}
			chara_.UpdateEnergy();
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				if (itemData_.GetStock() <= 0) {
					return true;
				}
				mode_ = 1;
				frame3_ = 0;
				// One item is used up. If useAfter_ names another item, one of that item is added
				// to stock.
				itemData_.SubStock(1);
				if (itemData_.useAfter_ != -1) {
					apdat_.itemData_[itemData_.useAfter_].AddStock(1);
				}
				// Only the first script of the item is applied.
				int[] useScript = itemData_.useScript_[0];
				int type = useScript[0];
				List<int[]> qlist = new List<int[]>();
				if (0 <= type && type <= 5) {
					int a = ItemData.USEEFF_TO_STATUS[type];
					// The amount is useScript[1] plus Util.Random(useScript[2] - useScript[1] +
					// 1).
					int random = useScript[1] + Util.Random(useScript[2] - useScript[1] + 1);
					qlist.Add(new int[]{a, random, random});
				} else if (type == 6) {
					// Energy restores a percentage of the maximum, for example 25 with a maximum
					// of 80 gives 20. A result of 0 queues nothing.
					int random = (chara_.GetEnergyMax() * useScript[1] / 100);
					if (random > 0) {
						qlist.Add(new int[]{-1, random, random});
					}
				} else if (type == 7) {
					// This queues 1 aura step only while auraLevel_ is 3 or below, so at level 4
					// nothing is queued.
					int temp = AppData.ClampMax(1, 4 - chara_.auraLevel_);
					if (temp > 0) {
						qlist.Add(new int[]{-2, temp, temp});
					}
				} else if (type == 8) {
					qlist.Add(new int[]{-3, useScript[1], useScript[1]});
					// The starting level is saved so the level-up report can count the levels
					// gained.
					list3_ = new int[]{chara_.level_, 0};
				} else if (type == 9) {
					qlist.Add(new int[]{-4, useScript[1], useScript[1]});
				}
				qlist1_ = qlist.ToArray();
				// The six status values are recorded before the animation changes them.
				list2_ = new int[6];
				for (int i = 0; i < list2_.Length; i ++) {
					list2_[i] = chara_.GetStatus(i);
				}
				return true;
			} else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
				SubForm sform = new SubForm(TYPE_LVUP_SKILL_SELECT);
				sform.chara_ = chara_;
				return Push(sform);
			} else if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}
		bool TYPE_MEMBER_Update () {
			if (dialog_ != null) {
				// The child is a confirmation identified by dialogId_: 104 skips the group's
				// current work and 109 cancels it, each only on result 0. Any other child is just
				// discarded.
				if (dialog_.dialogId_ == DLGID_TIMESKIP) {
					if (dialog_.result_ == 0) {
						GroupWorkDecideSkip(apdat_.groups_[apdat_.characters_[list1_[page_]].GetGroup()]);
					}
				} else if (dialog_.dialogId_ == DLGID_CANCEL) {
					if (dialog_.result_ == 0) {
						GroupWorkDecideCancel(apdat_.groups_[apdat_.characters_[list1_[page_]].GetGroup()]);
					}
				}
				dialog_ = null;
			}
			if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				page_ = (page_ - 1 + list1_.Length) % list1_.Length;
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				page_ = (page_ + 1 + list1_.Length) % list1_.Length;
			}
			Character chara = apdat_.characters_[list1_[page_]];
			// Event 403 runs once for a character that passes Check(4) with contract_ of 3 or
			// less.
			if (chara.Check(4) && ! apdat_.CheckAlreadyEvent(403) && chara.contract_ <= 3) {
				apdat_.ExecEvent(403, chara.name_, null);
			}
			chara.UpdateEnergy();
			if (canvas_.CheckKeyPulse(KEY_SELECT)) {
				if (select_ == 0) {
					SubForm sform = new SubForm(TYPE_TRAINING);
					sform.chara_ = chara;
					sform.value1_ = chara.GetGroup();
					return Push(sform);
				} else {
					SubForm sform = new SubForm(TYPE_LVUP_SKILL_SELECT);
					sform.chara_ = chara;
					return Push(sform);
				}
			} else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
				SubForm sform = new SubForm(TYPE_LVUP_SKILL_SELECT);
				sform.chara_ = apdat_.characters_[list1_[page_]];
				return Push(sform);
			} else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.PLUS)) {
				Group group = apdat_.groups_[apdat_.characters_[list1_[page_]].GetGroup()];
				// select3_ chooses between skipping and cancelling group work. Any other value
				// falls through and the screen stays.
				if (select3_ == 0) {
					return GroupWorkSelectSkip(group);
				} else if (select3_ == 1) {
					return GroupWorkSelectCancel(group);
				}
			} else if (apdat_.IsPushSoftLabel(3)) {
				return Pop();
			} else if (apdat_.IsPushSoftLabel(33)) {
				SubForm sform = new SubForm(TYPE_USE_CHARA_TOOL);
				sform.chara_ = chara;
				return Push(sform);
			}
			return true;
		}
		bool TYPE_OFFER_Update () {
			// fixGroup and fixId move one frame through three stages: reading input, placing the
			// character in a group and then removing the hired character from the list.
			int fixId = -1;
			int fixGroup = -1;
			if (dialog_ != null) {
				if (dialog_.type_ == TYPE_EMPROY_GROUP) {
					if (dialog_.result_ != -1) {
						fixGroup = dialog_.result_;
					}
				} else if (dialog_.type_ == TYPE_LAYOFF) {
					if (dialog_.result_ != -1) {
						Character chara = apdat_.characters_[list1_[page_]];
						// The layoff form returns the id of the member to dismiss. That member
						// leaves first, so the shown character can take the freed place in group
						// value1_.
						Layoff(apdat_.characters_[dialog_.result_]);
						Employ(value1_, chara);
						fixId = chara.id_;
					}
				}
				dialog_ = null;
			}
			if (fixGroup == -1 && fixId == -1) {
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1 + list1_.Length) % list1_.Length;
				}
				Character chara = apdat_.characters_[list1_[page_]];
				if (! apdat_.CheckAlreadyEvent(205)) {
					// Event 205 runs once for the first character with a negative contract cost
					// and uses up the frame, so no key is read.
					if (chara.GetContractCost() < 0) {
						apdat_.ExecEvent(205, LT(chara.name_) + "\t" + YEN(-chara.GetContractCost()), null);
						return true;
					}
				}
				if (canvas_.CheckKeyPulse(KEY_SELECT)) {
					// Only a positive cost is checked against the money in save_.lngs[0].
					if (chara.GetContractCost() > 0 && apdat_.save_.lngs[0] < chara.GetContractCost()) {
						return Push("资金不足。", 0, chara.GetContractCost());
					}
					// arg1_ 0 lets the player choose a group when there are two or more. Any other
					// arg1_ places the character in group value1_.
					if (arg1_ == 0) {
						if (apdat_.groups_.Length >= 2) {
							apdat_.ExecEvent(TYPE_LICENSE_ACQUIRE, LT(chara.name_), null);
							dialog_ = new SubForm(TYPE_EMPROY_GROUP);
							if (group_ != null) {
								dialog_.page_ = group_.id_;
							}
							return Push(dialog_);
						} else {
							fixGroup = 0;
						}
					} else {
						fixGroup = value1_;
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				} else if (canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
					apdat_.save_.ints[TYPE_GARBAGE] = 1;
					SubForm sform = new SubForm(TYPE_SKILL_INFO);
					sform.chara_ = chara;
					return Push(sform);
				}
			}
			if (fixGroup != -1) {
				value1_ = fixGroup;
				Group group = apdat_.groups_[fixGroup];
				Character chara = apdat_.characters_[list1_[page_]];
				// Characters that pass Check(4) fill group.driver_. Others join the mechanics up
				// to GetMechanicMax. When the place is full, a layoff form lists who can be
				// replaced, and its result is handled at the top of this method.
				if (chara.Check(4)) {
					if (group.driver_ == -1) {
						Employ(value1_, chara);
						fixId = chara.id_;
					} else {
						apdat_.ExecEvent(TYPE_RIVALRACE_ENTRY, LT(chara.name_) + "\t" + LT(apdat_.characters_[group.driver_].name_), null);
						dialog_ = new SubForm(TYPE_LAYOFF);
						dialog_.arg1_ = 1;
						dialog_.list1_ = new int[]{group.driver_};
						dialog_.chara_ = chara;
						return Push(dialog_);
					}
				} else {
					if (group.mechanic_.Size() < apdat_.GetMechanicMax()) {
						Employ(value1_, chara);
						fixId = chara.id_;
					} else {
						apdat_.ExecEvent(TYPE_RIVALRACE_RESULT, LT(chara.name_), null);
						dialog_ = new SubForm(TYPE_LAYOFF);
						dialog_.arg1_ = 1;
						dialog_.list1_ = apdat_.IntegerVectorToIntAry(group.mechanic_);
						dialog_.chara_ = chara;
						return Push(dialog_);
					}
				}
			}
			if (fixId != -1) {
				JVector ary = new JVector();
				for (int i = 0; i < list1_.Length; i ++) {
					if (list1_[i] != fixId) {
						ary.AddElement(new JInteger(list1_[i]));
					}
				}
				list1_ = apdat_.IntegerVectorToIntAry(ary);
				// page_ is clamped to the shorter list. The screen closes with result 0 when the
				// list is empty, when arg3_ is 1, or when a Check(4) character was hired with
				// arg1_ 1. Otherwise event 178 runs and the list stays open.
				page_ = AppData.ClampMax(page_, list1_.Length - 1);
				bool bResult = false;
				if (list1_.Length == 0 || arg3_ == 1) {
					bResult = true;
				} else if (apdat_.characters_[fixId].Check(4) && arg1_ == 1) {
					bResult = true;
				}
				if (bResult) {
					result_ = 0;
					return Pop();
				} else {
					apdat_.ExecEvent(178, null, null);
				}
			}
			return true;
		}
	}
}
