/*
 * Runs the per-frame update of further SubForm screens: contract renewal, purchase history, terms,
 * billing receipts and purchases, and queued compensation scripts. It also covers box rewards,
 * friend-item slots, a license award, technology and building upgrade previews, owner skills,
 * model car info and evolution. Each handler returns true to stay open, or the result of Push or
 * Pop. Choices come back through dialog_.result_ on a later frame, or go to the caller as Pop(0).
 * Most state is kept in shared fields such as frame_, mode_, select_, page_, ary1_ and qlist1_.
 */
using UnityEngine;
using System;
using kairo.unity;
using kairo.unity.form;
using game;
using game.ui;
using data;
using main;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		// 契約更新
		private bool TYPE_RECONTRACT_Update()
		{
			// list1_[0] holds the index of the character under review.
			Character character = apdat_.characters_[list1_[0]];
		
			// A closed dialog with result 0 confirms the choice in select_. Renewal charges the
			// cost, records a report, re-employs the character and runs event 186; otherwise the
			// character is laid off. Any other result just clears dialog_.
			if(dialog_ != null)
			{
				if(dialog_.result_ == 0)
				{
					if(select_ == 0)
					{
						Group group = apdat_.groups_[character.GetGroup()];
						
						int reContractCost = character.GetReContractCost();
						if(reContractCost > 0)
						{
							apdat_.AddReport(1, 2, reContractCost);
							apdat_.SubMoney(reContractCost, true);
						}
						group.Emproy(character);
						apdat_.save_.ints[8] = character.id_;
						apdat_.ExecEvent(186, null, null);
					}
					else
					{
						Layoff(character);
					}
					return Pop();
				}
				dialog_ = null;
			}
			
			if(canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				// Two options that wrap: (0+2-1)%2 = 1.
				select_ = (select_ + 2 - 1) % 2;
			}else if(canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				select_ = (select_ + 1) % 2;
			}
			
			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				if(select_ == 0)
				{
					int reContractCost = character.GetReContractCost();
					// Money in save_.lngs[0] is checked before asking, so the shortage message
					// replaces the dialog.
					if(reContractCost > 0 && apdat_.save_.lngs[0] < reContractCost)
					{
						return Push("资金不足。", 0, reContractCost);
					}
					
					if(reContractCost <= 0)
					{
						dialog_ = MakeDialog("确定要续约吗？", "是\t否");
					}
					else
					{
						dialog_ = MakeDialog(LT("确定要支付<0>元续约费，\n续签契约吗？", YEN(reContractCost)), "是\t否");
					}
					return Push(dialog_);
				}
				else
				{
					dialog_ = MakeDialog("确定要解约吗？", "是\t否", 1);
					return Push(dialog_);
				}
			}else if(canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT))
			{
				SubForm subForm = new SubForm(SubForm.TYPE_SKILL_INFO);
				subForm.chara_ = character;
				return Push(subForm);
			}
			
			return true;
		}

		// チンドン屋
		private bool TYPE_CHINDON_Update()
		{
			// The whole update is delegated to process_.update_ when it is set.
			if(process_ != null && process_.update_ != null)
			{
				return process_.update_();
			}

			return true;
		}

		// 販売履歴一覧
		private bool TYPE_MARKET_RIREKI_Update()
		{
			// Page 0 lists ary1_ and page 1 the coin log. Switching pages resets the selection and
			// the scroll.
			int oldPage = page_;

			if(canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_+2-1) % 2;
			}else if(canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_+1) % 2;
			}

			if(oldPage != page_)
			{
				select_ = scrollValue_ = 0;
			}

			if(page_ == 0)
			{
				ScrollControl(ary1_.Size(), 7);
			}
			else
			{
				ScrollControl(system.coin.MyCoin.GetInstance().GetLog().Count, 7);
			}

			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			
			if(apdat_.IsPushSoftLabel(38))
			{
				return Push(new SubForm(TYPE_MARKET_NOTES));
			}
			
			return true;
		}

		// 利用規約
		private bool TYPE_KIYAKU_Update()
		{
			// The modulo wraps frame_ to 0 at int.MaxValue instead of letting it go negative.
			frame_ = (frame_ + 1) % int.MaxValue;

			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// select_ 100 opens the terms page for the platform and language, and a failed
				// open shows a message. select_ 101 records acceptance in sysSave_.ints[23], saves
				// and closes.
				if(select_ == 100)
				{
					string url = null;
					if(AppData.GetPlatform() == 3)
					{
						if(Jp())
						{
							url = "http://policy.example/iphone/policy/app_gm"+kairo.common.cfg.Config.PID+"_kiyaku.html";
						}
						else
						{
							url = "http://policy.example/iphone/en/policy/app_gm"+kairo.common.cfg.Config.PID+"_kiyaku.html";
						}
					}
					else
					{
						if(Jp())
						{
							url = "http://policy.example/android/policy/app_gm"+kairo.common.cfg.Config.PID+"_kiyaku.html";
						}
						else
						{
							url = "http://policy.example/android/en/policy/app_gm"+kairo.common.cfg.Config.PID+"_kiyaku.html";
						}
					}

					if(!kairo.unity.ui.Canvas.OpenBrowser(url))
					{
						Push(LT("通信失败了。"));
					}
				}
				else if(select_ == 101)
				{
					apdat_.sysSave_.ints[23] = 1;
					apdat_.SaveSystem();
					return Pop();
				}
				return true;
			}
			
			return true;
		}

		// 入荷確定
		private bool TYPE_RECEIVED_MARKET_Update()
		{
			// A sound plays on the first frame and the reward animation runs from frame 50.
			if(frame_ == 0)
			{
				apdat_.PlaySe(16);
			}

			frame_ = (frame_ + 1) % int.MaxValue;

			if(frame_ >= 50)
			{
				apdat_.resCom_.seb[4].Frame();
			}

			// Before frame 50, the button skips to frame 50. After that, the receipt's applyTask_
			// is provisioned and the form closes.
			if(apdat_.IsPushSoftLabel(3, 1048576))
			{
				if(frame_ < 50)
				{
					frame_ = 50;
				}
				else
				{
					if(type_ == TYPE_RECEIVED_MARKET)
					{
						system.billing.MyBilling bill = system.billing.MyBilling.GetInstance();
						bill.Provisioning(applyTask_);
					}
					return Pop();
				}
			}
			
			return true;
		}

		// the purchases and gifts the billing holds are handed over, each on its report
		private void PushReceivedMarket()
		{
			// Pushes one receipt form for each pending apply task.
			foreach(system.billing.ApplyTask task in system.billing.BillingManager.GetInstance().GetApplyTasks())
			{
				SubForm received = new SubForm(TYPE_RECEIVED_MARKET);
				received.applyTask_ = task;
				base.Push(received);
			}
		}

		// 購入
		private bool TYPE_BUY_BILLING_ITEM_Update()
		{
			frame_++;

			// On the first frame, uninitialized billing shows an error dialog that waits 10 frames
			// and closes this form. Otherwise it starts thread mode 8.
			if(frame_ == 1)
			{
				if(!system.billing.MyBilling.GetInstance().IsInitialized())
				{
					SubForm subForm = MakeDialog("无法连接至Play商店，\n请确认账号。");
					subForm.wait_ = 10;
					Push(subForm);
					return Pop();
				}

				ThreadStart(8, null);
	
				SetSoftLabel();

				return true;
			}
			
			if(canvas_.CheckKeyRepeat(KEY_UP))
			{
				select_ = (select_ + 2 - 1) % 2;
			}else if(canvas_.CheckKeyRepeat(KEY_DOWN))
			{
				select_ = (select_ + 1) % 2;
			}
			
			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// Option 0 shows the notes, and option 1 starts thread mode 8 again.
				if(select_ == 0)
				{
					return Push( new SubForm( SubForm.TYPE_MARKET_NOTES ) );
				}
				else if(select_ == 1)
				{
					ThreadStart(8, null);
					return true;
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			
			return true;
		}

		// 購入エラー
		private bool TYPE_BILLING_ERR_Update()
		{
			if(canvas_.CheckKeyPulse(KEY_SELECT) || apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}

		// 注意事項
		private bool TYPE_MARKET_NOTES_Update()
		{
			frame_ = (frame_ + 1) % int.MaxValue;

			int oldPage = page_;

			if(canvas_.CheckKeyPulse(KEY_SELECT) || canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_+1) % marketNotes_.Length;
			}
			if(canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_+marketNotes_.Length-1) % marketNotes_.Length;
			}
			
			// Text is reset only when the page actually changes.
			if(oldPage != page_)
			{
				textLay_.SetText(marketNotes_[page_]);
				textLay_.Flush();
			}

			if(apdat_.IsPushSoftLabel(3, 1048576))
			{
				return Pop();
			}

			return true;
		}

		// 補償送り
		private bool TYPE_COMPENSATION_Update()
		{
			// One compensation script runs per frame. When the queue is empty, the game autosaves
			// and the form closes.
			if(apdat_.compensations_.Count == 0)
			{
				apdat_.AutoSave();
				return Pop();
			}

			string script = apdat_.compensations_[0];
			apdat_.compensations_.RemoveAt(0);
			
			// 各種データを設定する
			string[] strs1 = script.Split(new char[]{'|'});
			int[] ints1 = null;
			string text1 = null;
			int[] ints2 = null;
			
			for(int i = 0; i < strs1.Length; i++)
			{
				string[] strs2 = strs1[i].Split(new char[]{','});
				
				if(i == 0)
				{
					ints1 = new int[strs2.Length];
				}
				if(i == 1)
				{
					text1 = string.Empty;
				}
				if(i == 2)
				{
					ints2 = new int[strs2.Length];
				}
				
				for(int j = 0; j < strs2.Length; j++)
				{
					strs2[j] = strs2[j].Trim();
					
					if(i == 0)
					{
						ints1[j] = int.Parse(strs2[j]);
					}
					if(i == 1)
					{
						if(text1.Length > 0)
						{
							text1 += "\t";
						}
						text1 += strs2[j];
					}
					if(i == 2)
					{
						ints2[j] = int.Parse(strs2[j]);
					}
				}
			}
			
			apdat_.ExecuteScript(ints1, true, text1, ints2, null);
			
			return true;
		}

		// 抽選(集計後押し通信)
		private bool TYPE_BOX_OPEN_Update()
		{
			frame_++;

			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// Confirm grants the pack in slot 1 of each result to the store. Items use opt_[0]
				// as the count.
				Store store = Store.GetInstance();
				for(int i = 0; i < ary1_.Size(); i++)
				{
					object[] result = (object[])ary1_.ElementAt(i);
					DataPack pack = (DataPack)result[1];
					if(pack.type_ == DataPack.TYPE_ITEM)
					{
						store.Add(pack.Get<ItemData>(), pack.opt_[0]);
					}
					else if(pack.type_ == DataPack.TYPE_PARTS)
					{
						store.Add(pack.Get<game.Parts>(), true);
					}
					else if(pack.type_ == DataPack.TYPE_KIT)
					{
						store.Add(pack.Get<game.CarKit>());
					}
				}

				return Pop();
			}

			return true;
		}

		// フレンドアイテム編集
		private bool TYPE_FRIENDAUB_EDIT_Update()
		{
			// ary1_ holds effect records {bonus id, slot, effect index, age}. Each record ages
			// once per frame and is removed when it reaches that effect's max frame.
			for(int j = ary1_.Size()-1; j >= 0; --j)
			{
				int[] args = (int[])ary1_.ElementAt(j);
				++args[3];
				if(args[3] >= apdat_.resCom_.seb[args[2]].GetMaxFrame())
				{
					ary1_.RemoveElementAt(j);
				}
			}

			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				AubBonusData aubBonusData = apdat_.aubBonusData_[selects_[0]];
				int slotIndex = selects_[1];
				// The stock of each aub is kept at save index 101 + aub id. Removing an aub
				// refunds 10, and attaching one needs and spends 10.
				int saveAubIndex = 101 + aubBonusData.aubs_[slotIndex];

				if(aubBonusData.setup_[slotIndex] == true)
				{
					// 外す
					aubBonusData.SetAub(slotIndex, false);
		
					apdat_.save_.ints[saveAubIndex] += 10;
					ary1_.Add(new int[]{aubBonusData.id_, slotIndex, 84, 0});
					apdat_.PlaySe(56);
				}
				else if(apdat_.save_.ints[saveAubIndex] >= 10)
				{
					// 付ける
					aubBonusData.SetAub(slotIndex, true);

					apdat_.save_.ints[saveAubIndex] -= 10;
					ary1_.Add(new int[]{aubBonusData.id_, slotIndex, 83, 0});
					apdat_.PlaySe(7);
				}
				else
				{
					// 足りない
					Toast.Add(apdat_.aubItemData_[aubBonusData.aubs_[slotIndex]].name_+"没有。");
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				// Environments are recomputed only if the value of bonus 6 differs from
				// flist1_[6].
				if(flist1_[6] != apdat_.aubBonusData_[6].GetValue())
				{
					apdat_.mapFactory_.UpdateEnviroments(true);
				}
				return Pop();
			}

			return true;
		}
		
		// フレンドアイテムゲット
		private bool TYPE_FRIENDAUB_GET_Update()
		{
			++frame_;
			
			// Confirm is enabled from frame 15. Event 417 runs only the first time.
			if(frame_ >= 15)
			{
				switch1_ = true;
			}

			if(switch1_ && canvas_.CheckKeyPulse(KEY_SELECT))
			{
				if(!apdat_.CheckAlreadyEvent(417))
				{
					apdat_.ExecEvent(417, null, null);
				}
				return Pop();
			}
			
			if(apdat_.IsPushSoftLabel(35))
			{
				return Push(new SubForm(TYPE_FRIENDAUB_EDIT));
			}

			return true;
		}

		// ライセンス取得
		private bool TYPE_LICENSE_ACQUIRE_Update()
		{
			// Confetti starts at frame 3. Confirm from frame 10 sets the license to state 2 and
			// records its id in save_.ints[122].
			if(frame_ == 3)
			{
				CreateConfetti();
			}

			UpdateConfetti();
			
			++frame_;
			
			if(frame_ >= 10 && canvas_.CheckKeyPulse(KEY_SELECT))
			{
				license_.ChangeState(2);
				apdat_.save_.ints[122] = license_.id_;
				
				return Pop();
			}

			return true;
		}

		// 車体パーツ取得
		private bool TYPE_TECH_UPGRADE_Update()
		{
			if(ary1_ != null && ary1_.Size() > 0)
			{
				ScrollControl(ary1_.Size(), 3);
			}

			ItemData item = apdat_.itemData_[200];

			if(canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_+list1_.Length-1) % list1_.Length;
			}
			else if(canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_+1) % list1_.Length;
			}

			// The preview is rebuilt on first use or after a page change. It raises the technology
			// level by 1 while listing what that level brings, and finally restores the level even
			// if an exception is thrown.
			if(ary1_ == null || technology_ != apdat_.technologyData_[list1_[page_]])
			{
				technology_ = apdat_.technologyData_[list1_[page_]];
				
				int cacheLevel = technology_.level_;
				try
				{
					technology_.level_ = technology_.level_ + 1;
					ary1_ = new java.util.Vector();
					
					// パーツ性能
					if(technology_.reinforceType_ != -1)
					{
						int diff = technology_.GetReinforceValue(technology_.level_+1) - technology_.GetReinforceValue(-1);
						// reinforceType_ below 100 picks a body style. Otherwise the value modulo
						// 100 picks a parts type.
						DataPack pack = technology_.reinforceType_ < 100
						              ? new DataPack(apdat_.bodyStyleData_[technology_.reinforceType_])
						              : new DataPack(apdat_.partsTypeData_[technology_.reinforceType_ % 100]);
						ary1_.Add(new object[]{1, pack, LT("<co=60,100,200><0></co>的性能提升了<co=60,100,200><1>%</co>。", pack.GetName()+"\t"+diff)});
					}
					
					// Lists unreleased items (state_ 0) tied to this technology at the raised
					// level, but only those whose other technology requirements of 0 or more are
					// met by the current levels.
					foreach(ItemData itemData in apdat_.itemData_)
					{
						if(itemData == null || itemData.state_ != 0)
						{
							continue;
						}
						if(itemData.appearTechnology_[technology_.id_] != technology_.level_)
						{
							continue;
						}
						bool flag = true;
						for(int j = 0; j < itemData.appearTechnology_.Length; j++)
						{
							if(j == technology_.id_)
							{
								continue;
							}
							if(itemData.appearTechnology_[j] >= 0 && itemData.appearTechnology_[j] > apdat_.technologyData_[j].level_)
							{
								flag = false;
								break;
							}
						}
						if(flag)
						{
							ary1_.Add(new object[]{0, new DataPack(itemData), LT("可以研究<co=60,100,200><0></co>。", itemData.name_)});
						}
					}

					// Lists the sales of rank bonuses in state 1 that need this technology at the
					// raised level and pass their check. Items in state 2 are shown as
					// researchable; cars, parts and other items as arriving.
					foreach(RankBonusData rankBonusData in apdat_.rankBonusData_)
					{
						if(rankBonusData == null || rankBonusData.state_ != 1)
						{
							continue;
						}
						if(rankBonusData.technology_[technology_.id_] == technology_.level_ && rankBonusData.CheckPass())
						{
							foreach(int[] sales in rankBonusData.sales_)
							{
								DataPack bonusPack = apdat_.UnpackElements(sales[0]);
								string name = null;
								if(bonusPack.type_ == DataPack.TYPE_CAR)
								{
									name = bonusPack.Get<CarData>().name_;
								}else if(bonusPack.type_ == DataPack.TYPE_PARTS)
								{
									name = bonusPack.Get<Parts>().GetName();
								}
								else if(bonusPack.type_ == DataPack.TYPE_ITEM)
								{
									ItemData itemDataTmp = bonusPack.Get<ItemData>();
									if(itemDataTmp.state_ == 2)
									{
										ary1_.Add(new object[]{0, bonusPack, LT("可以研究<co=60,100,200><0></co>。", itemDataTmp.name_)});
									}else{
										name = itemDataTmp.name_;
									}
								}

								if(name != null)
								{
									ary1_.Add(new object[]{0, bonusPack, LT("<co=60,100,200><0></co>进货了。", bonusPack.GetName())});
								}
							}
						}
					}
				}
				finally
				{
					technology_.level_ = cacheLevel;
				}
			}
			
			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// Needs a lab in building_ and enough stock of itemData_[200]. Pop(0) hands result
				// 0 back to the caller.
				if(building_ == null)
				{
					return Push("没有可进行工作的研究所。");
				}
				else
				{
					int cost = technology_.GetLevelUpCost();
					if(item.GetStock() < cost)
					{
						return Push(LT("<0>不足。", item.name_));
					}
					else
					{
						return Pop(0);
					}
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			
			return true;
		}

		private bool TYPE_BUILD_UPGRADE_Update()
		{
			if(ary1_.Size() > 0)
			{
				ScrollControl(ary1_.Size(), 3);
			}

			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				// The upgrade is confirmed through Pop(0) only if the player can pay
				// GetUpgradeCost(-1).
				if(!apdat_.CheckMoney(building_.GetUpgradeCost(-1)))
				{
					return Push("资金不足。", 0, building_.GetUpgradeCost(-1));
				}
				else
				{
					return Pop(0);
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}

		// オーナー技
		private bool TYPE_OWNER_SKILL_Update()
		{
			++frame_;

			// Mode 0 plays a sound at frame 25 and applies the skill at frame 27, then moves to
			// mode 1.
			if(mode_ == 0)
			{
				if(frame_ == 25)
				{
					apdat_.PlaySe(7);
				}
				if(frame_ == 27)
				{
					ary1_ = new java.util.Vector();
					apdat_.PlayJingle(5, 20);
					
					DataPack dataPack = null;
					// The base percentage is 30, 50, 110 or 180 depending on value1_, plus a
					// random 0 to 19% of itself. For example, 110 plus 110*15/100 gives 126.
					int num = 30;
					if(value1_ == 1)
					{
						num = 50;
					}
					if(value1_ == 2)
					{
						num = 110;
					}
					if(value1_ == 3)
					{
						num = 180;
					}
					num += num * main.Util.Random(20) / 100;
					
					// The rank factor is team rank minus 1, capped at 99.
					int num2 = apdat_.save_.ints[(int)ISV.TEAM_RANK] - 1;
					num2 = main.AppData.ClampMax(num2, 99);
					if(skill_.id_ == 1)
					{
						// Money is 10000 + 1000r + 50r², scaled by num percent. With r 10 that is
						// 25000, and at 126% it is 31500 before rounding.
						int num3 = 10000 + num2 * 1000 + num2 * num2 * 50;
						num3 = Util.GetRoundValue(num3 * num / 100);
						dataPack = new DataPack(apdat_.itemData_[0]);
						dataPack.SetOption(num3);
						text_ = LT("运用资产，\n赚到了<co=60,100,200><0></co>元!!", YEN(dataPack.opt_[0]));
					}
					if(skill_.id_ == 2)
					{
						int num4 = 50 + num2 * 2;
						num4 = Util.GetRoundValue(num4 * num / 100);
						dataPack = new DataPack(apdat_.itemData_[1]);
						dataPack.SetOption(num4);
						text_ = LT("在进行自由研究后，\n发现了<pic=pt>研究数据<co=60,100,200><0>P</co>!!", dataPack.opt_[0]);
					}
					if(skill_.id_ == 0)
					{
						// Experience is 100 + 2r + 15r²/100 and is not scaled. Each member levels
						// up while a next threshold exists and is reached. Column 7 of qlist1_
						// counts the levels gained.
						int gainedExp = 100 + num2 * 2 + num2 * num2 * 15 / 100;
						dataPack = new DataPack(0);
						dataPack.SetOption(gainedExp);
						int num5 = 0;
						for(int i = 0; i < qlist1_.Length; i++)
						{
							Character character = apdat_.characters_[qlist1_[i][0]];
							character.exp_ += gainedExp;
							int num6 = 0;
							while(character.GetNextExp() != -1 && character.exp_ >= character.GetNextExp())
							{
								character.exp_ -= character.GetNextExp();
								num6++;
								character.level_++;
							}
							qlist1_[i][5] = 1;
							qlist1_[i][6] = 0;
							qlist1_[i][7] = num6;
							num5++;
						}
						text_ = LT("成功对<0>人进行了指导，\n积累了<co=60,100,200><1>P</co>经验!!", num5+"\t"+ dataPack.opt_[0]);
					}
					if(skill_.id_ == 3)
					{
						// Energy recovery ignores the random percentage and uses 30, 65 or 100 by
						// level. It is clamped to each member's maximum.
						if(value1_ == 1)
						{
							num = 30;
						}
						if(value1_ == 2)
						{
							num = 65;
						}
						if(value1_ == 3)
						{
							num = 100;
						}
						dataPack = new DataPack(0);
						dataPack.SetOption(num);
						int num7 = 0;
						for(int j = 0; j < qlist1_.Length; j++)
						{
							Character character2 = apdat_.characters_[qlist1_[j][0]];
							character2.energy_ = main.AppData.ClampMax(character2.energy_ + character2.GetEnergyMax() * num / 100, character2.GetEnergyMax());
							qlist1_[j][5] = 1;
							qlist1_[j][6] = 0;
							num7++;
						}
						text_ = LT("吃过美味料理后，\n气力回复了<co=60,100,200><0>%</co>!!", dataPack.opt_[0]);
					}
					if(skill_.id_ == 4)
					{
						// Level 1 to 3 raises tension for 30, 45 or 60% of the members, with at
						// least one. The list is shuffled, then a bubble pass moves members with
						// flag 4 to the front so they are picked first. With 10 members at level
						// 2, 4 are raised.
						int tensionRevise = 1;
						int num8 = 1;
						if(value1_ == 1)
						{
							tensionRevise = 1;
							num8 = main.AppData.ClampMin(qlist1_.Length * 30 / 100, 1);
						}
						if(value1_ == 2)
						{
							tensionRevise = 2;
							num8 = main.AppData.ClampMin(qlist1_.Length * 45 / 100, 1);
						}
						if(value1_ == 3)
						{
							tensionRevise = 3;
							num8 = main.AppData.ClampMin(qlist1_.Length * 60 / 100, 1);
						}
						dataPack = new DataPack(0);
						dataPack.SetOption(tensionRevise);
						int[] array = new int[qlist1_.Length];
						for(int k = 0; k < array.Length; k++)
						{
							array[k] = k;
						}
						for(int l = 0; l < array.Length; l++)
						{
							main.Util.ArrayChange(array, l, main.Util.Random(array.Length));
						}
						for(int m = 0; m < array.Length - 1; m++)
						{
							for(int n = array.Length - 1; n > m; n--)
							{
								if(!apdat_.characters_[qlist1_[array[n - 1]][0]].Check(4) && apdat_.characters_[qlist1_[array[n]][0]].Check(4))
								{
									main.Util.ArrayChange(array, n - 1, n);
								}
							}
						}
						for(int num9 = 0; num9 < num8; num9++)
						{
							int num10 = array[num9];
							Character character3 = apdat_.characters_[qlist1_[num10][0]];
							character3.AddTensionRevise(tensionRevise);

							qlist1_[num10][5] = 1;
							qlist1_[num10][6] = 0;
						}
						// A random number of picks from 1 to num8/3+1 mark column 7 for a randomly
						// chosen raised member. Picks can repeat.
						int num11 = main.AppData.ClampMin(main.Util.Random((int)Mathf.Floor(num8 / 3f) + 1), 1);
						for(int num12 = 0; num12 < num11; num12++)
						{
							int num13 = array[main.Util.Random(num8)];
							qlist1_[num13][7] = 1;
						}
						if(value1_ == 1)
						{
							text_ = LT("召开演奏会，\n提升了<co=60,100,200><0>人</co>的干劲!!", num8+"\t"+ dataPack.opt_[0]);
						}
						else if(value1_ == 2)
						{
							text_ = LT("召开了中规模的演奏会，\n提升了<co=60,100,200><0>人</co>的干劲!!", num8+"\t"+ dataPack.opt_[0]);
						}
						else if(value1_ == 3)
						{
							text_ = LT("召开了大规模的演奏会，\n提升了<co=60,100,200><0>人</co>的干劲!!", num8+"\t"+ dataPack.opt_[0]);
						}
					}
					if(skill_.id_ == 6)
					{
						// Repairs 25, 50 or 100% of spec 0 for every car that is not in state 5 or
						// 1, clamped to that spec.
						int revise = 25;
						if(value1_ == 2)
						{
							revise = 50;
						}
						if(value1_ == 3)
						{
							revise = 100;
						}
						dataPack = new DataPack(0);
						dataPack.SetOption(revise);
						foreach(Car current in apdat_.garage_)
						{
							if(current.state_ != 5 && current.state_ != 1)
							{
								current.durability_ = main.AppData.ClampMax(current.durability_ + current.GetSpeck(0, true, true) * revise / 100, current.GetSpeck(0, true, true));
							}
						}
						text_ = LT("全部赛车的耐久度\n回复了<co=60,100,200><0>%</co>!!", dataPack.opt_[0]);
					}
					if(skill_.id_ == 5)
					{
						// Grants 1, 2 or 4 random items, each an egg, seed or book, with one of
						// each. A space goes before odd entries and a line break before the third
						// entry.
						int num14 = 1;
						if(value1_ == 2)
						{
							num14 = 2;
						}
						if(value1_ == 3)
						{
							num14 = 4;
						}
						text_ = "";
						for(int num15 = 0; num15 < num14; num15++)
						{
							ItemData itemData = null;
							int num16 = main.Util.Random(3);
							if(num16 == 0)
							{
								itemData = apdat_.RandomChoiceEgg(false, false, false);
							}
							else if(num16 == 1)
							{
								itemData = apdat_.RandomChoiceSeed(false, false);
							}
							else
							{
								itemData = apdat_.RandomChoiceBook(false, false, false);
							}
							dataPack = new DataPack(itemData);
							dataPack.SetOption(1);
							ary1_.Add(dataPack);
							if(num15 % 2 == 1)
							{
								text_ += " ";
							}
							if(num15 == 2)
							{
								text_ += "\n";
							}
							text_ = text_ + "<co=60,100,200>" + dataPack.GetName() + "</co>";
						}
						text_ += "\n入手!!";
					}
					
					// The item skill has already added its packs, so a pack is added only if it is
					// not present yet.
					if(dataPack != null && !ary1_.Contains(dataPack))
					{
						ary1_.Add(dataPack);
					}
					mode_ = 1;
					frame2_ = 0;
				}
			}

			if(mode_ == 1)
			{
				// Mode 1 advances each member's animation counter and enables confirm after 10
				// frames.
				for(int i = 0; i < qlist1_.Length; i++)
				{
					qlist1_[i][6]++;
				}

				if(frame2_ >= 10)
				{
					switch1_ = true;
				}
				frame2_++;
			}

			if(switch1_)
			{
				apdat_.resCom_.seb[4].Frame();
				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
					// レベルアップフォームを作る
					if(skill_.id_ == 0)
					{
						for(int i = 0; i < qlist1_.Length; i++)
						{
							if(qlist1_[i][7] > 0)
							{
								SubForm subForm = new SubForm(TYPE_LEVELUP);
								subForm.ary1_ = new java.util.Vector();
								subForm.ary1_.AddElement(new int[]{qlist1_[i][0], qlist1_[i][7]});
								Push(subForm);
							}
						}
					}
					for(int i = 0; i < ary1_.Size(); i++)
					{
						DataPack dataPack = (DataPack)ary1_.ElementAt(i);
						if(dataPack.type_ == DataPack.TYPE_ITEM)
						{
							dataPack.Get<ItemData>().AddStock(dataPack.opt_[0]);
						}
					}

					apdat_.AutoSave();
					return Pop();
				}
			}
			
			return true;
		}

		// オーナー
		private bool TYPE_OWNER_INFO_Update()
		{
			if(dialog_ != null)
			{
				// Result 0 from the confirm dialog pushes the skill screen for the career's skill
				// and closes this form.
				if(dialog_.result_ == 0)
				{
					SubForm subForm = new SubForm(TYPE_OWNER_SKILL);
					subForm.skill_ = apdat_.owner_.GetCareer().GetSKill();
					Push(subForm);

					dialog_ = null;
					return Pop();
				}
				dialog_ = null;
			}

			owner_.UpdateSkillGague();

			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				if(select_ == 0)
				{
					CareerData careerData = apdat_.owner_.GetCareer();
					int skillId = careerData.GetSKill().id_;
					int skillTimes = apdat_.owner_.GetSkillLevel();

					// A gauge count of 0 blocks the skill. Skills 0 and 4 then need any driver or
					// mechanic, skill 3 a driver, and skill 6 a car not in state 5 or 1.
					if(skillTimes <= 0)
					{
						return Push("由于槽没有攒满，\n无法使用特技。");
					}
					else
					{
						if(skillId == 0 || skillId == 4)
						{
							int num = 0;
							foreach(Group group in apdat_.groups_)
							{
								if(group == null)
								{
									continue;
								}
								if(group.driver_ != -1)
								{
									num++;
								}
								num += group.mechanic_.Size();
							}
							if(num <= 0)
							{
								return Push("没有成员。");
							}
						}
						if(skillId == 3)
						{
							int num = 0;
							foreach(Group group in apdat_.groups_)
							{
								if(group == null)
								{
									continue;
								}
								if(group.driver_ != -1)
								{
									num++;
								}
							}
							if(num <= 0)
							{
								return Push("没有车手。");
							}
						}
						if(skillId == 6)
						{
							int num = 0;
							foreach(Car car in apdat_.garage_)
							{
								if(car == null)
								{
									continue;
								}
								if(car.state_ == 5 || car.state_ == 1)
								{
									continue;
								}
								num++;
							}
							if(num <= 0)
							{
								return Push("没有可修理的车辆。");
							}
						}

						Push(LT("确定要消耗<0>管槽，\n使用特技吗？", skillTimes+"\t"+careerData.GetSKill().name_), "是\t否");
					}
					return true;
				}
				else
				{
					// The other option swaps this form for the friend data's current form.
					Push(system.friend.ui.FriendData.GetInstance().GetCurrentForm());
					return Pop();
				}
			}
			else if(canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT))
			{
				return Push(new SubForm(TYPE_FRIENDAUB_EDIT));
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			else if(apdat_.IsPushSoftLabel(37))
			{
				Push(new SubForm(TYPE_TEAMINFO));
				return Pop();
			}

			return true;
		}

		// ミニカー情報
		private bool TYPE_MODELCAR_INFO_Update()
		{
			if(canvas_.CheckKeyRepeat(KEY_LEFT))
			{
				page_ = (page_+list1_.Length-1) % list1_.Length;
			}
			else if(canvas_.CheckKeyRepeat(KEY_RIGHT))
			{
				page_ = (page_+1) % list1_.Length;
			}
			
			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}

		// 進化通知
		private bool TYPE_EVOLUTION_Update()
		{
			++frame_;
			
			// Evolution is applied once, on the frame equal to TYPE_ENTRY_MENU. The grade rises by
			// 1 and the level drops to 90%, with a minimum of 1: level 25 becomes 22.
			if(frame_ == TYPE_ENTRY_MENU)
			{
				if(data_.type_ == DataPack.TYPE_CAR)
				{
					Car car = data_.Get<Car>();
					car.SetGrade(car.grade_+1);
					car.SetLevel(main.AppData.ClampMin(car.level_ * 90 / 100, 1));
					car.name_ = Car.GetEvolutionName(car.GetData(), car.name_, car.grade_);
					car.GetData().UpdateAcquireDate(car.grade_);
				}
				if(data_.type_ == DataPack.TYPE_PARTS)
				{
					Parts parts = data_.Get<Parts>();
					parts.SetGrade(parts.grade_+1);
					parts.level_ = main.AppData.ClampMin(parts.level_ * 90 / 100, 1);
					parts.GetData().UpdateAcquireDate(parts.grade_);
				}
				if(data_.type_ == DataPack.TYPE_KIT)
				{
					CarKit carKit = data_.Get<CarKit>();
					carKit.grade_++;
					carKit.level_ = main.AppData.ClampMin(carKit.level_ * 90 / 100, 1);
					carKit.name_ = Car.GetEvolutionName(carKit.GetData(), carKit.name_, carKit.grade_);
					carKit.GetData().UpdateAcquireDate(carKit.grade_);
				}
			}

			// Sound cues play at frames 1, 50 and 62, and confetti starts at frame 80.
			if(frame_ == 1)
			{
				apdat_.PlaySe(TYPE_REPAIR_CAR);
			}
			if(frame_ == 50)
			{
				apdat_.PlaySe(TYPE_RESEARCH_GROUP);
			}
			if(frame_ == 62)
			{
				apdat_.PlaySe(7);
			}
			if(frame_ == 80)
			{
				apdat_.PlayJingle(5, 20);
				CreateConfetti();
			}

			UpdateConfetti();

			// After frame 90, confirm autosaves and closes.
			if(frame_ > 90)
			{
				mode_ = 1;
				apdat_.resCom_.seb[4].Frame();
				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
					apdat_.AutoSave();

					return Pop();
				}
			}

			return true;
		}
	}
}
