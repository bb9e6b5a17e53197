/*
 * Runs the per-frame update of several SubForm screen types: a lottery draw with falling and
 * opening boxes, a friend invite, a shop, a gift receipt and a build menu. Each handler reads
 * input from canvas_ and apdat_. It returns true to keep the form open, or the result of Push or
 * Pop to change the form stack. State lives in shared fields such as mode_, frame_, select_,
 * page_, switch1_ and dialog_. A handler that pushes a dialog stores it in dialog_ and checks it
 * on the next frame, then clears it.
 */
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.system;
using kairo.unity.ui;
using main;
using System;
using System.Collections.Generic;
using System.Linq;
using system;
using system.billing.ui;
using UnityEngine;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Runs one frame of the lottery screen as a state machine on mode_. Mode 0 waits, 1 waits
		/// for back, and 2 picks a lottery. Mode 3 is an 8-frame lead-in to 4, where the draw is
		/// confirmed. Mode 5 animates the boxes, 6 waits after the result, and 7 returns to 2. The
		/// effect list is aged every frame, whatever the mode.
		/// </summary>
		private bool TYPE_LOTTERY_Update()
		{
			// Starts as the current lot_ and is replaced by the swiped choice in mode 2. Mode 5
			// reads its ratios_ to pick the box effect.
			data.LotData lotData = lot_;
			if(mode_ == 0)
			{
				frame_++;
				formMan_.DrawAllForms();
				// Leaves the first mode only after at least 15 frames and once th_ is null. Any
				// dialog still open is popped first.
				if(frame_ >= 15 && th_ == null)
				{
					if(dialog_ != null)
					{
						formMan_.Pop(dialog_);
					}
					dialog_ = null;
					frame_ = 0;
					mode_ = 1;
				}
				return true;
			}
			else if(mode_ == TYPE_DESIGNER_SELECT)
			{
				frame_++;
				if(frame_ >= 15)
				{
					return base.Pop();
				}
				return true;
			}
			// Records a confirm press in mode 6. It is acted on only after the effect list below
			// has been aged for this frame.
			bool flag = false;
			if(mode_ == 1)
			{
				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					return base.Pop();
				}
			}
			else if(mode_ == 2)
			{
				frame_++;
				if(swipeBox_.GetDecide() != -1)
				{
					// The decided index selects from lotMan_.lotteries_. CancelDecide clears it so
					// the same choice is not handled again on the next frame.
					lotData = lotMan_.lotteries_[swipeBox_.GetDecide()];
					swipeBox_.CancelDecide();
					// A lottery with ratios_[0] of at least 100 is refused when the store's kit
					// count plus num_ would pass 500. For example, 495 kits and num_ 10 give 505,
					// so the message is shown.
					if(lotData.ratios_[0] >= 100 && game.Store.GetInstance().kits_.Count + lotData.num_ > 500)
					{
						return Push("无法保存更多的零件了。");
					}
					// Free lotteries and those with free tickets skip the medal check. Otherwise
					// coin_ must not exceed the player's medals.
					if(lotData.free_ || lotData.GetFreeTicketsNum() > 0)
					{
						lotteryDecide(lotData);
					}
					else
					{
						if(lotData.coin_ > apdat_.GetMedal())
						{
							return Push("GP徽章不足。", 2, lotData.coin_);
						}
						lotteryDecide(lotData);
					}
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					return base.Pop();
				}
			}
			else if(mode_ == 3)
			{
				frame_++;
				// Mode 3 moves on to mode 4 after 8 frames. Back during that window returns to
				// mode 2.
				if(frame_ >= 8)
				{
					mode_ = 4;
					frame_ = 0;
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					mode_ = 2;
					frame_ = 0;
				}
			}
			else if(mode_ == 4)
			{
				frame_++;
				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
					apdat_.PlaySe(TYPE_RACE_MACHINE);
					lotteryRun();
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					mode_ = 2;
					frame_ = 0;
				}
				else
				{
					// While waiting in mode 4, scissors_ is refilled each frame with distinct
					// random rope indices. A value already present decrements k so that slot is
					// drawn again, which needs at least as many ropes as scissors slots.
					for(int k = 0; k < lotMan_.scissors_.Length; k++)
					{
						int num = main.Util.Random(lotMan_.lotRopes_.Count);
						if(main.Util.Search(lotMan_.scissors_, num, 0, -1) != -1)
						{
							k--;
						}
						else
						{
							lotMan_.scissors_[k] = num;
						}
					}
				}
			}
			else if(mode_ == 5)
			{
				// Holding select runs five animation steps per frame instead of one.
				int num2 = 1;
				if(canvas_.CheckKeyState(KEY_SELECT))
				{
					num2 = 5;
				}
				for(int k = 0; k < num2; k++)
				{
					frame_++;
					lotMan_.scissorFrame_++;
					// boxBuffer_ queues groups of boxes. When the current group is empty, the next
					// group is taken from the front of the queue.
					if(lotMan_.boxes_.Size() == 0 && lotMan_.boxBuffer_.Size() > 0)
					{
						lotMan_.boxes_ = (java.util.Vector)lotMan_.boxBuffer_.FirstElement();
						lotMan_.boxBuffer_.RemoveElementAt(0);
					}
					// Stays true only if every box ends this step in mode 3. Then the screen moves
					// to mode 6.
					bool flag2 = true;
					for(int l = 0; l < lotMan_.boxes_.Size(); l++)
					{
						game.ui.LotObject lotObject = (game.ui.LotObject)lotMan_.boxes_.ElementAt(l);
						lotObject.frame_++;
						if(lotObject.mode_ == 0)
						{
							//箱出現
							if(lotObject.frame_ >= 2)
							{
								lotObject.mode_ = 1;
								lotObject.frame_ = 0;
								// Start height is 200, plus any game height above 240, plus 5 for
								// each box after this one. With height 240, 3 boxes and l 0, this
								// gives 200+0+10 = 210. Groups of 5 or more add 17, and groups of
								// 10 or more add 52.
								lotObject.h_ = (200 + (view_.GetGameHeight() - 240) + (lotMan_.boxes_.Size() - l - 1) * 5);
								if(lotMan_.boxes_.Size() >= 10)
								{
									lotObject.h_ += 52f;
								}
								else if(lotMan_.boxes_.Size() >= 5)
								{
									lotObject.h_ += 17f;
								}
								lotObject.vh_ = 0f;
								// The box effect is 14 when ratios_[0] is 0 or less, and 16
								// otherwise.
								lotObject.seb_ = ((lotData.ratios_[0] <= 0) ? 14 : 16);
							}
						}
						else if(lotObject.mode_ == 1)
						{
							//箱落下アニメ
							if(!lotObject.droped_)
							{
								// Gravity: each step lowers velocity by 1 and then adds velocity
								// to the height.
								lotObject.vh_ -= 1f;
								lotObject.h_ += lotObject.vh_;
								if(lotObject.h_ <= 0f)
								{
									// On passing the ground, num4 is the fraction of the last step
									// spent below it. The velocity is reversed and cut to a sixth,
									// and the height becomes that fraction of the new velocity.
									// For example, h -3 and vh -12 give num4 0.25, vh 2 and h 0.
									float num4 = lotObject.h_ / lotObject.vh_;
									lotObject.vh_ = -lotObject.vh_ / 6f;
									lotObject.h_ = (int)(lotObject.vh_ * num4);
									// Once the bounce speed is 1 or less, the box rests. Only the
									// first box is opened here; later boxes are opened in a chain
									// from the box before them.
									if(java.lang.JMath.Abs(lotObject.vh_) <= 1f)
									{
										lotObject.vh_ = 0f;
										if(l == 0)
										{
											game.ui.LotObject lotObject2 = (game.ui.LotObject)lotMan_.boxes_.ElementAt(0);
											lotObject2.Open();
										}
										lotObject.droped_ = true;
									}
									else
									{
										// Each bounce that is still strong spawns two particles at
										// x-13 and x+13. Their horizontal speeds are -300 and
										// +300, since 13*300/13 = 300, with the sign taken from m.
										int num5 = 13;
										for(int m = -num5; m <= num5; m += 26)
										{
											int num6 = java.lang.JMath.Abs(m) * 300 / java.lang.JMath.Abs(num5);
											if(m < 0)
											{
												num6 *= -1;
											}
											// Particle record: index 0 is the kind, 1 the age, 2
											// to 4 the position, and 5 to 7 the velocity in
											// hundredths, as the effect loop below reads them.
											lotMan_.effects_.AddElement(new int[]
											{
												0,
												0,
												(int)lotObject.x_ + m,
												(int)lotObject.y_,
												0,
												num6,
												0,
												0
											});
										}
										apdat_.PlaySe(50);
									}
								}
							}
						}
						else if(lotObject.mode_ == 2)
						{
							// An opened box plays a sound at frame 20, opens the next box at frame
							// 35 and finishes at frame 50.
							int num7 = 50;
							if(lotObject.frame_ == 20)
							{
								apdat_.PlaySe(7);
							}
							if(lotObject.frame_ == 35)
							{
								if(l + 1 < lotMan_.boxes_.Size())
                                {
									((game.ui.LotObject)lotMan_.boxes_.ElementAt(l + 1)).Open();
                                }
							}
							if(lotObject.frame_ >= num7)
							{
								lotObject.mode_ = 3;
								lotObject.frame_ = 0;
							}
						}
						else if(lotObject.mode_ == 5)
						{
							// In mode 5 a box opens the next one and finishes on the same frame,
							// frame 100.
							int num8 = 100;
							if(lotObject.frame_ == 100)
							{
								if(l + 1 < lotMan_.boxes_.Size())
								{
									((game.ui.LotObject)lotMan_.boxes_.ElementAt(l + 1)).Open();
								}
							}
							if(lotObject.frame_ >= num8)
							{
								lotObject.mode_ = 3;
								lotObject.frame_ = 0;
							}
						}
						if(lotObject.mode_ != 3)
						{
							flag2 = false;
						}
					}
					// Rope counters advance only once something has started them above 0.
					for(int n = 0; n < lotMan_.lotRopes_.Count; n++)
					{
						if(lotMan_.lotRopes_[n].frame_ > 0)
						{
							lotMan_.lotRopes_[n].frame_++;
						}
					}
					if(flag2)
					{
						mode_ = 6;
						frame_ = 0;
						// Stops the remaining fast-forward steps once every box has finished.
						break;
					}
				}
			}
			else if(mode_ == 6)
			{
				frame_++;
				if(frame_ == 1)
				{
					// The jingle plays once, on the first frame of mode 6.
					apdat_.PlayJingle(TYPE_EMPROY_GROUP, 20);
				}
				// Confirm counts only after switch1_ has been set.
				if(switch1_ && canvas_.CheckKeyPulse(KEY_SELECT))
				{
					flag = true;
				}
			}
			else if(mode_ == 7)
			{
				frame_++;
				int num9 = 15;
				if(frame_ >= num9)
				{
					// Returns to lottery selection with frame_ at 10, clears swipeBox2_ and
					// empties the box group.
					mode_ = 2;
					frame_ = 10;
					swipeBox2_ = null;
					lotMan_.boxes_.RemoveAllElements();
				}
			}
			if(lotMan_.effects_ != null)
			{
				// Walks backward so that RemoveElementAt does not skip the next record.
				for(int n = lotMan_.effects_.Size() - 1; n >= 0; n--)
				{
					int[] array2 = (int[])lotMan_.effects_.ElementAt(n);
					if(array2[0] == 0)
					{
						// Kind 0 moves by velocity/100, and its x and y speeds decay to 99% each
						// frame. A speed of 300 moves 3 and then becomes 297. Every kind is
						// removed once it reaches age 10.
						array2[2] += array2[5] / 100;
						array2[3] += array2[6] / 100;
						array2[4] += array2[7] / 100;
						array2[5] = array2[5] * 99 / 100;
						array2[6] = array2[6] * 99 / 100;
						array2[7] = array2[7];
						if(++array2[1] >= 10)
						{
							lotMan_.effects_.RemoveElementAt(n);
						}
					}
					else if(array2[0] == 1)
					{
						if(++array2[1] >= 10)
						{
							lotMan_.effects_.RemoveElementAt(n);
						}
					}
					else if(array2[0] == 2)
					{
						if(++array2[1] >= 10)
						{
							lotMan_.effects_.RemoveElementAt(n);
						}
					}
				}
			}
			if(flag)
			{
				// After a result, an empty buffer autosaves and moves to the 15-frame exit mode 7.
				// Otherwise the boxes are cleared and mode 5 plays the next buffered group.
				if(lotMan_.boxBuffer_.Size() == 0)
				{
					apdat_.AutoSave();
					mode_ = 7;
					frame_ = 0;
				}
				else
				{
					lotMan_.boxes_.RemoveAllElements();
					mode_ = 5;
					frame_ = 0;
				}
			}
			return true;
		}

		/// <summary>
		/// フレンド招待
		/// </summary>
		private bool TYPE_FRIEND_INVITE_Update()
		{
			// A dialog_ still set here has been closed. If it was the gift dialog, save_.ints[58]
			// is set to 1 and saved, so the invite bonus is given only once.
			if(dialog_ != null)
			{
				if(dialog_.type_ == TYPE_GIFT)
				{
					apdat_.save_.ints[58] = 1;
					apdat_.AutoSave();
				}
				dialog_ = null;
			}
			// value1_ is set by a confirm press and handled on the next frame. It builds an invite
			// link from the app package name and the friend id, then opens the mailer.
			if(value1_ == 1)
			{
				value1_ = 0;

				string url = "https://play.google.com/store/apps/details?id=" + IApplication.GetCurrentApp().GetPackageName() + "&referrer=friend_invitation%3D" + KairoBase.GetInstance().GetFriendId();
				string subject = LT("好友介绍 开幕方程式赛车2");
				string body = LT("", url);
				AppPlugin.LaunchMailer(subject, body);

				apdat_.save_.ints[8] = chara_.id_;
				apdat_.ExecEvent(275, null, null);
				// Only while save_.ints[58] is 0: pushes a gift dialog for itemData_[2], with the
				// invite bonus as its option.
				if(apdat_.save_.ints[58] == 0)
				{
					//ダイアログを開く
					dialog_ = new SubForm(TYPE_GIFT);
					dialog_.data_ = new game.DataPack(apdat_.itemData_[2]).SetOption(apdat_.GetFriendInviteBonus());
					dialog_.chara_ = chara_;
					return base.Push(dialog_);
				}
			}

			// Confirm runs event 276 and leaves the mailer step to the next frame through value1_.
			if(canvas_.CheckKeyPulse(KEY_SELECT))
			{
				apdat_.ExecEvent(276, null, null);
				value1_ = 1;
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return base.Pop();
			}
			else if(canvas_.CheckKeyPulse(Key.SELECT))
			{
				apdat_.save_.ints[8] = chara_.id_;
				apdat_.ExecEvent(274, null, null);
			}
			return true;
		}

		/// <summary>
		/// Runs one frame of the shop. dataTable_ holds one item list per tab, page_ picks the tab
		/// and select_ the row. switch1_ asks for the lists to be rebuilt after a purchase or sale.
		/// </summary>
		private bool TYPE_CAR_SHOP_Update()
		{
			apdat_.save_.ints[8] = chara_.id_;
			// Once started, frame2_ counts 1, 2, 3, 4 and then wraps to 0, where it stops. This
			// gives a short timer after a tab change.
			if(frame2_ > 0)
			{
				frame2_ = (frame2_ + 1) % 5;
			}
			if(swipeBox_.GetDecide() != -1)
			{
				page_ = swipeBox_.GetDecide();
				frame2_ = 1;
				scrollValue_ = 0;
				select_ = 0;
				swipeBox_.CancelDecide();
			}
			// A dialog that has closed: the pawn-shop dialog triggers event list5_[4]. A confirm
			// dialog with result 0 runs ShopProcess and ends the frame.
			if(dialog_ != null)
			{
				if(dialog_.type_ == TYPE_PAWN_SHOP/*pawnおわりダイアログ*/)
				{
					if(list5_[4] != -1)
					{
						apdat_.ExecEvent(list5_[4], null, null);
					}
				}
				else if(dialog_.type_ == TYPE_DIALOG)
				{
					if(dialog_.result_ == 0)
					{
						ShopProcess(false);
						dialog_ = null;
						return true;
					}
				}
				dialog_ = null;
			}
			// Pass 0 handles input unless a rebuild is pending. Pass 1 only performs a rebuild, so
			// a purchase that sets switch1_ refreshes the lists in the same frame.
			for(int k = 0; k < 2; k++)
			{
				//k == 1でアイテム一覧構築のため再呼出し
				if(switch1_)
				{
					// The rebuild waits until this form is active again.
					if(!Active())
					{
						return true;
					}
					// Drops refill items of categories 6, 7 and 15 that cannot be used now. An
					// item goes when the maximum is 0, when a full refill (rate 100) finds the
					// gauge full, or when its amount exceeds the free space. For max 200, current
					// 150 and rate 30, amount 60 is more than 50, so the item is removed.
					foreach(game.map.DataTable table in dataTable_)
					{
						for(int i = table.List.Count - 1; i >= 0; i--)
						{
							game.DataPack pack = table.List[i];
							if(pack.type_ != game.DataPack.TYPE_ITEM)
							{
								continue;
							}
							data.ItemData item = pack.Get<data.ItemData>();
							if(item.category_ == 6 || item.category_ == 7 || item.category_ == 15)
							{
								int max = 0;
								int current = 0;
								if(item.category_ == 6)
								{
									max = apdat_.GetFuelMax();
									current = apdat_.GetFuel();
								}
								if(item.category_ == 7)
								{
									max = apdat_.GetNitroMax();
									current = apdat_.GetNitro();
								}
								if(item.category_ == 15)
								{
									max = apdat_.GetGrainMax();
									current = apdat_.GetGrain();
								}
								int rate = item.data_[0][0];
								int amount = max * rate / 100;
								if(max <= 0)
								{
									table.List.RemoveAt(i);
								}
								else if(rate == 100)
								{
									if(max <= current)
									{
										table.List.RemoveAt(i);
									}
								}
								else if(amount > max - current)
								{
									table.List.RemoveAt(i);
								}
							}
						}
					}
					// Clamping the maximum first and the minimum second leaves select_ at 0 when
					// the list is empty.
					select_ = main.AppData.ClampMax(select_, dataTable_[page_].List.Count - 1);
					select_ = main.AppData.ClampMin(select_, 0);
					ScrollUpdate(dataTable_[page_].List.Count, scrollMax_);
					// When the first tab is empty, either exit closes the shop. The arg1_ case
					// first runs event list5_[2], and the list5_[5] case runs that event; -1 means
					// no event.
					if(arg1_ != 0 && dataTable_[0].List.Count == 0)
					{
						if(list5_[2] != -1)
						{
							apdat_.ExecEvent(list5_[2], null, null);
						}
						return base.Pop();
					}
					if(list5_[5] != -1 && dataTable_[0].List.Count == 0)
					{
						apdat_.ExecEvent(list5_[5], null, null);
						return base.Pop();
					}
					if(list5_[4] != -1)
					{
						apdat_.ExecEvent(list5_[4], null, null);
					}
					switch1_ = false;
					break;
				}
				if(k != 0)
				{
					continue;
				}
				// frame_ cycles through 0 to 19.
				frame_ = (frame_ + 1) % 20;
				int num = page_;
				if(canvas_.CheckKeyRepeat(KEY_LEFT))
				{
					// Adding Count keeps the left wrap non-negative: page 0 of 3 tabs becomes 2.
					page_ = (page_ - 1 + dataTable_.Count) % dataTable_.Count;
				}
				else if(canvas_.CheckKeyRepeat(KEY_RIGHT))
				{
					page_ = (page_ + 1 + dataTable_.Count) % dataTable_.Count;
				}
				if(num != page_)
				{
					scrollValue_ = 0;
					select_ = 0;
				}
				System.Collections.Generic.List<game.DataPack> list = dataTable_[page_].List;
				if(list.Count > 0)
				{
					ScrollControl(list.Count, scrollMax_);
					if(canvas_.CheckKeyPulse(KEY_SELECT))
					{
						game.DataPack dataPack = System.Linq.Enumerable.ElementAt(list, select_);
						// Int packs are menu entries. Value 0 opens the pawn shop, if the store
						// has stock, and value 1 opens the notes.
						if(dataPack.type_ == game.DataPack.TYPE_INT && dataPack.Get<int>() == 0)
						{
							if(apdat_.store_.stock_.Count == 0)
							{
								return Push(LT("没有贩卖的物品"));
							}
							dialog_ = new SubForm(TYPE_PAWN_SHOP);
							dialog_.chara_ = chara_;
							return base.Push(dialog_);
						}
						else if(dataPack.type_ == game.DataPack.TYPE_INT && dataPack.Get<int>() == 1)
						{
							return base.Push(new SubForm(TYPE_MARKET_NOTES));
						}
						else
						{
							int num2;
							int num3;
							// GetPrice returns the money price and gives points in num2 and medals
							// in num3. Only the first positive one, in that order, is checked
							// against the player's funds.
							long price = GetPrice(dataPack, out num2, out num3);
							// In the pawn shop, selecting sells the entry. Items with flag 512 are
							// refused; other items are sold and the lists are rebuilt.
							if(type_ == TYPE_PAWN_SHOP)
							{
								if(dataPack.type_ == game.DataPack.TYPE_ITEM)
								{
									if(dataPack.Get<data.ItemData>().Check(512))
									{
										return Push("非卖品");
									}
									if(list5_[3] != -1)
									{
										apdat_.ExecEvent(list5_[3], dataPack.GetName() + "\t" + MyFormBase.YEN(dataPack.Get<data.ItemData>().GetPurchasePrice()), null);
									}
									ShopPurchaseGoods(dataPack);
									switch1_ = true;
								}
								else if(dataPack.type_ == game.DataPack.TYPE_PARTS)
								{
									ShopProcess(false);
								}
								else if(dataPack.type_ == game.DataPack.TYPE_KIT)
								{
									ShopProcess(false);
								}
							}
							else if(dataPack.num_ != 0)
							{
								if(num2 > 0)
								{
									if(!apdat_.CheckPoint(num2))
									{
										return Push("<pic=pt>研究数据不足。", 1, num2);
									}
								}
								else if(num3 > 0)
								{
									if(!apdat_.CheckMedal(num3))
									{
										return Push("GP徽章不足。", 2, num3);
									}
								}
								else if(price > 0L && !apdat_.CheckMoney(price))
								{
									return Push("资金不足。", 0, price);
								}
								if(dataPack.type_ == game.DataPack.TYPE_ITEM)
								{
									data.ItemData itemData = dataPack.Get<data.ItemData>();
									// A productId_ other than -1 marks a real-money item. Sold-out
									// items show the owner's message. The first time, three notice
									// forms are pushed and service flag 0x80000 is set and saved,
									// with any save exception swallowed.
									if(itemData.productId_ != -1)
									{
										//うひょ。課金アイテムである。
										system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
										BillingItem item = billing.GetItem(itemData.productId_);
										//在庫切れ
										if(item.GetState() == (int)BillingItem.STATE.SOLD_OUT)
                                        {
											return base.Push(MakeTalkForm(system.billing.MyBilling.SHOP_OWNER, KairoText.LT("啊，残念，<br>这已经<co=60,100,200>卖光了</co>。<br>请看看其它商品吧。"), java.lang.JString.ValueOf(-1)));
										}
										system.KairoService service = system.KairoService.GetInstance();
										if (service.Check(0x80000)==false)
                                        {
											base.Push(MakeTalkForm(system.billing.MyBilling.SHOP_OWNER, KairoText.LT("哎呀，眼光挺高的嘛。"), string.Empty));
											base.Push(MakeTalkForm(system.billing.MyBilling.SHOP_OWNER, KairoText.LT("这是<co=60,100,200>用真实货币购买</co>的牛逼商品。"), string.Empty));
											base.Push(MakeTalkForm(system.billing.MyBilling.SHOP_OWNER, KairoText.LT("儿童请在<co=60,100,200>监护人</co>的确认下购买商品。呵呵呵。"), string.Empty));
											service.On(0x80000);
											try
											{
												service.Save();
											}
											catch(System.Exception)
											{
											}
										}
										if(itemData.id_ != 20 && itemData.id_ != 21)
										{
											dialog_ = new SubForm(TYPE_BUY_BILLING_ITEM);
										}
										dialog_.billingItem_ = item;
										dialog_.skipUpdateBillingSales_ = true;
										return base.Push(dialog_);
									}
									// Ordinary items are bought directly. Event list5_[3] runs
									// with the item name if the form is still active, and switch1_
									// makes pass 1 rebuild the lists.
									ShopBuyGoods(dataPack, false);
									if(Active() && list5_[3] != -1)
									{
										apdat_.ExecEvent(list5_[3], dataPack.GetName(), null);
									}
									switch1_ = true;
								}
								else if(dataPack.type_ == game.DataPack.TYPE_PARTS || dataPack.type_ == game.DataPack.TYPE_PARTSDATA)
								{
									ShopProcess(false);
								}
								else if(dataPack.type_ == game.DataPack.TYPE_KIT)
								{
									ShopProcess(false);
								}
							}
						}
					}
				}
				if(apdat_.IsPushSoftLabel(3))
				{
					// Back interrupts th_ if it is running. Event list5_[2] runs only when arg1_
					// is 0 and something was bought.
					if(th_ != null)
					{
						th_.Interrupt();
					}
					if(list5_[2] != -1 && arg1_ == 0 && shopBuyCount_ > 0)
					{
						apdat_.ExecEvent(list5_[2], null, null);
					}
					return base.Pop();
				}
				//購入履歴
				if(canvas_.CheckKeyPulse(Key.PLUS))
				{
					return base.Push(new SubForm(TYPE_MARKET_RIREKI));
				}
				//課金についての特定商取引法ページへ
				else if(canvas_.CheckKeyPulse(Key.MINUS))
                {
					// Builds the help page address from the debug flag, the platform (3 or other),
					// the language and Config.PID, then opens it in the browser.
					string url = Config.DEBUG ? "http://test.gamesite.example/" : "http://gamesite.example/";
					if (main.AppData.GetPlatform() == 3)
                    {
						url += "iphone";
					}
					else url += "android";
					if (Jp() == false) url += "/en";
					url += "/faq";
					url += "/faq_gm" + Config.PID + ".html#billing";
					kairo.unity.ui.Canvas.OpenBrowser(url);
				}
				else if(apdat_.IsPushSoftLabel(TYPE_ENTRY_RACE))
				{
					return base.Push(new SubForm(TYPE_MARKET_NOTES));
				}
				else if(apdat_.IsPushSoftLabel(21))
				{
					// Soft label 21 clears the soft labels and asks for a shop password. The
					// callback runs later, and a non-empty password starts the compensation thread
					// mode.
					base.SetSoftLabel(string.Empty, string.Empty, null, null);
					canvas_.UpdateSoftLabel();
					password_ = null;
					system.panel.InputPanel inputPanel = new system.panel.InputPanel(KairoText.LT("请输入\n支援专用的商店密码"), string.Empty, 12, 0, KairoText.LT("商店密码"));
					inputPanel.Show(canvas_, delegate (string password)
					{
						password_ = password;
						if(password_ != null && java.lang.StringEx.Length(password_) > 0)
						{
							ThreadStart(THMODE_COMPENSATION, null);
						}
					});
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// アイテム購入時に表示する画面
		/// </summary>
		private bool TYPE_GIFT_Update()
		{
			// In debug builds, holding key 64 jumps straight to the end of the intro at frame 17.
			if(Config.DEBUG_CMD && canvas_.CheckKeyState(64))
			{
				frame_ = 17;
			}
			// Input is accepted only from frame 17 on. frame_ is not advanced in this handler.
			if(frame_ >= 17)
			{
				apdat_.resCom_.seb[4].Frame();
				if(canvas_.CheckKeyPulse(KEY_SELECT) || (Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
				{
					// Only these gift types grant their contents. Any other type just closes. A
					// match gift grants every pack in ary1_; the others grant the single data_.
					if(type_ == TYPE_GIFT || type_ == TYPE_WAIRO_GIFT || type_ == TYPE_SPONSOR_REWARDS || type_ == TYPE_MATCH_GIFT || type_ == TYPE_FRIEND_GIFT)
					{
						//ギフト、アイテム購入。
						game.Store store = game.Store.GetInstance();
						int num = 1;
						if(type_ == TYPE_MATCH_GIFT)
						{
							num = ary1_.Size();
						}
						for(int k = 0; k < num; k++)
						{
							game.DataPack dataPack = data_;
							if(type_ == TYPE_MATCH_GIFT)
							{
								dataPack = (game.DataPack)ary1_.ElementAt(k);
							}
							if(dataPack.type_ == game.DataPack.TYPE_ITEM)
							{
								data.ItemData itemData = dataPack.Get<data.ItemData>();
								int num2 = 1;
								// opt_[0] gives the quantity, which defaults to 1.
								if(dataPack.opt_ != null && 0 < dataPack.opt_.Length)
								{
									num2 = dataPack.opt_[0];
								}
								// Category 12 adds stock to the chip model indexed by
								// execsScript_[0][1] and moves it from state 0 to state 1.
								// Category 1 only marks the item as found. Other items run their
								// script and then add stock.
								if(itemData.category_ == 12)
								{
									data.ChipModel chipModel = apdat_.chipModels_[itemData.execsScript_[0][1]];
									for(int l = 0; l < num2; l++)
									{
										chipModel.PushStock(l, string.Empty);
									}
									if(chipModel.state_ == 0)
									{
										chipModel.ChangeState(1);
									}
								}
								else if(itemData.category_ == 1)
								{
									itemData.Find(true);//おまけでパーツの場合は見つかってる表示に
								}
								else
								{
									if(itemData.execsScript_.Length > 0)
									{
										apdat_.ExecuteScript(itemData.execsScript_, true, null, null, 0);
									}
									itemData.AddStock(num2);
								}
							}
							else if(dataPack.type_ == game.DataPack.TYPE_PARTS)
							{
								game.Parts parts = dataPack.Get<game.Parts>();
								store.Add(parts, true);
							}
							else if(dataPack.type_ == game.DataPack.TYPE_KIT)
							{
								game.CarKit carKit = dataPack.Get<game.CarKit>();
								store.Add(carKit);
							}
						}
					}
					return base.Pop();
				}
			}
			return true;
		}

		/// <summary>
		/// 設備投資
		/// </summary>
		private bool TYPE_BUILD_Update()
		{
			// Other forms are drawn every frame, so the game stays visible under the menu.
			formMan_.DrawAllForms();
			// Input is ignored for the first 3 frames.
			if(frame_ >= 3)
			{
				// Entries sit in a two-column grid, and num is the last selectable index. It is at
				// least 5 and is made odd so the last row is full: 8 entries give 7, and 7 entries
				// give 6, which becomes 7.
				int num = 5;
				if(buildList_[buildCategory_].Length - 1 > num)
				{
					num = buildList_[buildCategory_].Length - 1;
				}
				if(num % 2 == 0)
				{
					num++;
				}
				int num2 = buildCategory_;
				int num3 = select_;
				int num4 = 0;
				// Up moves one row. From the top row it wraps to the last row in the same column:
				// select_ 1 goes to num, which is odd, and select_ 0 goes to num-1.
				if(canvas_.CheckKeyRepeat(KEY_UP))
				{
					if(select_ - 2 >= 0)
					{
						select_ -= 2;
					}
					else
					{
						int num5 = select_ % 2;
						select_ = num;
						if(select_ % 2 != num5)
						{
							select_ = main.AppData.ClampMin(select_ - 1, 0);
						}
					}
				}
				// Down wraps from the last row to row 0 in the same column.
				if(canvas_.CheckKeyRepeat(KEY_DOWN))
				{
					if(select_ + 2 <= num)
					{
						select_ += 2;
					}
					else
					{
						int num6 = select_ % 2;
						select_ = 0;
						if(select_ % 2 != num6)
						{
							select_ = main.AppData.ClampMax(select_ + 1, num);
						}
					}
				}
				// Left from the left column and right from the right column change the category
				// instead. Categories wrap over 3, and moving left lands on select_ 1 in the right
				// column.
				if(canvas_.CheckKeyRepeat(KEY_LEFT))
				{
					if(select_ % 2 == 1)
					{
						select_--;
					}
					else
					{
						num4 = -1;
					}
				}
				if(canvas_.CheckKeyRepeat(KEY_RIGHT))
				{
					if(select_ % 2 == 0)
					{
						select_++;
					}
					else
					{
						num4 = 1;
					}
				}
				if(num4 != 0)
				{
					buildCategory_ = (buildCategory_ + num4 + 3) % 3;
					scrollValue_ = 0;
					select_ = 0;
					if(num4 == -1)
					{
						select_++;
					}
				}
				// When the selection changes, the first soft label becomes label 14 if the entry
				// is a building whose chip model has flag 16384.
				if(num2 != buildCategory_ || num3 != select_)
				{
					if(select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] >= 0 && apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(16384))
					{
						base.SetSoftLabel(main.AppData.softLabels_[14], main.AppData.softLabels_[configData_[type_][1]], null, null);
					}
					else
					{
						base.SetSoftLabel(main.AppData.softLabels_[configData_[type_][0]], main.AppData.softLabels_[configData_[type_][1]], null, null);
					}
				}
				// Three grid rows are visible. scrollValue_ keeps row select_/2 within
				// scrollValue_ to scrollValue_+2.
				int num7 = select_ / 2;
				if(num7 >= scrollValue_ + 3)
				{
					scrollValue_ = num7 - 2;
				}
				if(num7 < scrollValue_)
				{
					scrollValue_ = num7;
				}
				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
					if(select_ < buildList_[buildCategory_].Length)
					{
						int[] array = buildList_[buildCategory_][select_];
						// array[0] of -1 means destruct and -2 means move. Any other entry builds
						// the chip model at index array[1].
						if(array[0] == -1)
						{
							//解体
							if(apdat_.frmGame_.DestructMode(true))
							{
								return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
							}
						}
						else if(array[0] == -2)
						{
							//移動
							if(apdat_.frmGame_.ReplaceMode(null))
							{
								return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
							}
						}
						else//建設
						{
							data.ChipModel chipModel = apdat_.chipModels_[array[1]];
							int buildCost_ = chipModel.buildCost_;
							// Models with flag 64 need stock. The message depends on whether any
							// of them stands on the map.
							if(chipModel.Check(64) && chipModel.GetStockNum() <= 0)
							{
								if(apdat_.mapFactory_.modelBuildings_[chipModel.id_].Count == 0)
								{
									return base.Push(MakeDialog("现在没有那个设施。"));
								}
								return base.Push(MakeDialog("没有库存，<br>请撤去现有的设施。"));
							}
							if(!apdat_.CheckMoney(buildCost_))
							{
								return Push("资金不足。", 0, buildCost_);
							}
							// An idle carpenter is needed only when the build takes time.
							if(apdat_.GetIdleCarpenters() <= 0 && chipModel.GetBuildTime() > 0L)
							{
								return Push(LT("全部<co=60,100,200><0></co>都在工作中", apdat_.chipModels_[246].name_));
							}
							// When BuildMode accepts, the game form takes over and a first-time
							// event runs for game state 6 or 7. Otherwise DecideBuild handles the
							// model.
							if(apdat_.frmGame_.BuildMode(array[1], true))
							{
								apdat_.frmGame_.buildEffectWait_ = 0;
								formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
								if(apdat_.frmGame_.state_ == 6 && !apdat_.CheckAlreadyEvent(321))
								{
									apdat_.ExecEvent(321, chipModel.name_, null);
								}
								else if(apdat_.frmGame_.state_ == 7 && !apdat_.CheckAlreadyEvent(322))
								{
									apdat_.ExecEvent(322, chipModel.name_, null);
								}
								return true;
							}
							DecideBuild(chipModel);
							return true;
						}
					}
				}
				else if(apdat_.IsPushSoftLabel(14))
				{
					// Collects the model ids of every entry that has one, and notes where the
					// selected entry falls among them, for the info screen's paging.
					List<int> list = new List<int>();
					int num10 = 0;
					for(int n = 0; n < buildList_[buildCategory_].Length; n++)
					{
						if(buildList_[buildCategory_][n].Length > 1)
						{
							list.Add(buildList_[buildCategory_][n][1]);
							if(n == select_)
							{
								num10 = list.Count - 1;
							}
						}
					}
					SubForm subForm = new SubForm(TYPE_BUILD_INFO);
					subForm.list1_ = list.ToArray();
					subForm.page_ = num10;
					subForm.chipModel_ = apdat_.chipModels_[buildList_[buildCategory_][select_][1]];
					return base.Push(subForm);
				}
			}
			if(apdat_.IsPushSoftLabel(3))
			{
				return base.Pop();
			}
			return true;
		}
	}
}
