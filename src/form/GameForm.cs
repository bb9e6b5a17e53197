/*
 * Runs one frame of the main game screen. It first handles the result of any closed dialog and the
 * state of background work (thState_, thMode_). It then steps through a frame-counted start-up
 * sequence and updates rank points, facilities and events. Next it handles input for the current
 * mode in state_: factory view (1), building (6), replacing (9), road laying (7) and removal (8).
 * It ends by calling the inner _update(cnt) one or more times. Many branches push a form or start
 * work and then return early, so the rest of the frame waits for a later call.
 */
using System;
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using app_ = kairo.unity.ui.IApplication;
using cfg_ = cfg.MyConfig;
using utl_ = main.Util;
using game;
using game.map;
using system.form;
using data;

namespace form
{
	public partial class GameForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Returns true to keep the form running, or passes on the return value of a Push where a
		/// form is pushed; any early return skips every later step of this frame.
		/// </summary>
		private bool _update()
		{
			// VIEW_H is recomputed every frame as the screen height minus VIEW_Y minus a 20-pixel
			// margin; for example, a height of 800 with VIEW_Y 100 gives 680.
			VIEW_H = cfg_.GAMESCREEN_HEIGHT - VIEW_Y - 20;
			// errFunc_ is 1 while the frame runs and is set to -1 at clean exits; errLine_ moves
			// through the 2000–2025 checkpoints, so its last value shows how far the frame got.
			errFunc_ = 1;
			errLine_ = 0;

			// デバッグモード用
			if (Config.DEBUG)
				if (canvas_.CheckKeyPulse(1))
				{
					errFunc_ = -1;
					return formMan_.Push(new DebugForm());
				}

			// When save int 118 is 1, the whole update is skipped and errFunc_ stays at 1.
			if (apdat_.save_.ints[118] == 1)
				return true;
			errLine_ = 2000;

			// ダイアログの選択をチェック
			if (dialog_ != null)
			{
				// Each closed dialog is handled once by its dialogId_; dialog_ is set to null at
				// the end of this block only when no branch returned early.
				if (dialog_.dialogId_ == 100)
				{
					if (dialog_.result_ == 1)
						TransportMode();
				}
				else if (dialog_.dialogId_ == DLGID_TESTLIMIT)
				{ // 試用版の制限に達しています
					formMan_.RemoveAllForms();

					string urlPath = app_.GetCurrentApp().GetPackageName();
					// Removes the last character of the package name before it is put into the
					// link.
					urlPath = java.lang.StringEx.SubstringJ(urlPath, 0, java.lang.StringEx.Length(urlPath) - 1);
					Canvas.OpenBrowser("market://details?id=" + urlPath + "&referrer=utm_source%3Dappli%26utm_medium%3Dhouse_ad%26utm_content%3D" + urlPath + "_lite%26utm_campaign%3Dbanner");

					return true;
				}
				else if (dialog_.dialogId_ == DLGID_BUILD)
				{
					if (dialog_.result_ == 0)
						BuildRun();
				}
				else if (dialog_.dialogId_ == SubForm.DLGID_REVIEW)
				{ // レビューをうながす
					// Result 0 is the first button: it sets int 75 to 2, which the block further
					// down turns into -1 after event 342. Any other result resets int 75 to 0,
					// sets int 74 to 21 and runs event 343.
					if (dialog_.result_ == 0)
						apdat_.save_.ints[75] = 2; // 評価する
					else
					{
						apdat_.save_.ints[75] = 0;
						apdat_.save_.ints[74] = 21;
						apdat_.ExecEvent(343);
					}

					// The choice is saved before any browser is opened.
					apdat_.AutoSave();

					if (dialog_.result_ == 0)
					{ // ブラウザ起動
						string urlPath = app_.GetCurrentApp().GetPackageName();
						Canvas.OpenBrowser("market://details?id=" + urlPath + "&referrer=utm_source%3Dappli%26utm_medium%3Dhouse_ad%26utm_content%3D" + urlPath + "_lite%26utm_campaign%3Dbanner");
					}
				}
				else if (dialog_.dialogId_ == SubForm.DLGID_PROMOTER)
				{ // アイドル採用
					// The fee comes from value1_ on the dialog. If money is short, a shortage
					// message with the cost and then PushPromoterDialog's form are pushed, and the
					// branch returns without the AutoSave below.
					int cost = dialog_.value1_;
					if (dialog_.result_ == 0)
					{
						if (!apdat_.CheckMoney(cost))
						{
							base.Push(SubForm.MakeDialog("契约金不足。", 0, cost));
							base.Push(apdat_.PushPromoterDialog());
							return true;
						}
						else
						{
							apdat_.SubMoney(cost, true);
							// On accept, the money is taken, one unit of item 83 is used and event
							// 384 runs. On decline, event 385 runs the first time and event 448 on
							// later times, and lngs[13] records the time of the decline.
							apdat_.itemData_[83].SubStock(1);
							apdat_.ExecEvent(384);
						}
					}
					else
					{
						if (!apdat_.CheckAlreadyEvent(385))
							apdat_.ExecEvent(385);
						else
						{
							apdat_.ExecEvent(448);
						}

						apdat_.save_.lngs[13] = AppData.GetTimeMillis();
					}

					apdat_.AutoSave();
				}
				else if (dialog_.dialogId_ == SubForm.DLGID_MOVING)
				{ // アイドル引き抜き
					// int 16 picks one of two sets. Index 0 uses item 84 and events 395/396/449;
					// any other value uses item 85 and events 400/401/450.
					int index = apdat_.save_.ints[16];
					int cost = dialog_.value1_;
					if (dialog_.result_ == 0)
					{
						if (!apdat_.CheckMoney(cost))
						{
							base.Push(SubForm.MakeDialog("费用不足。", 0, cost));
							base.Push(apdat_.PushMovingDialog());

							return true;
						}
						else
						{
							apdat_.SubMoney(cost, true);
							apdat_.itemData_[index == 0 ? 84 : 85].SubStock(1);
							apdat_.ExecEvent(index == 0 ? 395 : 400);
						}
					}
					else
					{
						int ev = index == 0 ? 396 : 401;
						if (apdat_.CheckAlreadyEvent(ev))
						{
							ev = index == 0 ? 449 : 450;
						}

						apdat_.ExecEvent(ev);

						apdat_.save_.lngs[14] = AppData.GetTimeMillis();
					}
				}

				dialog_ = null;
			}

			// 処理中フォーム
			if (thState_ != 0)
			{
				// thState_ 1 means the work is still running, so the frame stops here. State 2
				// with thMode_ 2 saves. State 3 with thMode_ 0 rethrows thExp_, wrapping a
				// non-Exception in a new Exception with its text.
				if (thState_ == 1)
					return true;
				else
					try
					{
						if (thState_ == 2)
						{
							if (thMode_ == 2)
								apdat_.AutoSave();
						}
						else if (thState_ == 3)
						{
							if (thMode_ == 0)
							{
								if (thExp_ is Exception)
									throw (Exception)thExp_;
								else
									throw new Exception(thExp_.ToString());
							}
						}
					}
					finally
					{
						// The finally block clears the result and state even when an exception is
						// rethrown, so each finished job is handled only once.
						thResult_ = null;
						thState_ = 0;
					}
			}
			errLine_ = 2001;

			// ゲーム中
			if (state_ == 5)
			{
				// State 5 waits by frame count. Calls while frame_ is 5 or less return at once;
				// the next call queues a compensation SubForm if any compensations are pending,
				// then switches to state 1.
				frame_++;
				if (frame_ <= 5)
				{
					errFunc_ = -1;
					return true;
				}
				else
				{
					if (apdat_.compensations_.Count > 0)
						apdat_.Push(new SubForm(SubForm.TYPE_COMPENSATION));

					ChangeState(1); // 工場へ戻る
				}
			}


			// 初期化
			if (state_ == 0)
			{
				// Start-up runs one step per frame. wait starts at 3 and each check adds one, so
				// the steps match frame_ 3, 4 and 5, and the final step needs frame_ of 6 or more.
				// Every path returns or breaks, so the loop never repeats.
				for (int wait = 3; ; )
				{
					frame_++;
					// ログインニュース
					if (frame_ == wait++)
					{
						// Login news is due when loginNewsDate_ is 0 or when the first three
						// calendar fields differ from now.
						bool isLoginNews = false;

						long nowDate = AppData.GetTimeMillis();
						if (loginNewsDate_ == 0)
							isLoginNews = true;
						else
						{
							int[] lastDate = utl_.ArrayCopy(apdat_.GetCalendar(loginNewsDate_, false));
							int[] nowCal = utl_.ArrayCopy(apdat_.GetCalendar(nowDate, false));
							if (lastDate[0] != nowCal[0] || lastDate[1] != nowCal[1]
									|| lastDate[2] != nowCal[2])
								isLoginNews = true;
						}

						if (isLoginNews)
						{
							int[] cal = apdat_.GetCalendar(nowDate, false);
							loginNewsDate_ = nowDate;

							// 初回起動もしくは、一日経過をチェック
							if (apdat_.save_.ints[93] > 0)
							{
								SubForm sub = new SubForm(SubForm.TYPE_LOGIN_NEWS);
								sub.list1_ = utl_.ArrayCopy(cal);
								base.Push(sub);
							}

							apdat_.save_.ints[93]++;
						}

						if (!apdat_.IsTopForm(this))
							return true;
					}

					// Runs only when int 83 is 1. After UpdateMatchLog, it starts job 2 and
					// returns if IsSendMatch is true or initialMatchUpdate_ is false; frame_ keeps
					// counting, so the later steps still run on later frames.
					if (frame_ == wait++ && apdat_.save_.ints[83] == 1)
					{
						apdat_.UpdateMatchLog();
						if (apdat_.IsSendMatch() || !initialMatchUpdate_)
						{
							ThreadStart(2);
							return true;
						}
					}

					if (frame_ == wait++)
					{
						UpdateBootDays();
						if (!apdat_.IsTopForm(this))
							return true;
					}

					// Also needs startFrame_ of 6 or more. Until both hold, the else branch
					// returns each frame with errFunc_ at -1.
					if (frame_ >= wait++ && startFrame_ >= 6)
					{
						apdat_.save_.ints[DLGID_BUILD] = 1;
						eventWait_ = 10;
						if (apdat_.save_.ints[137] == 1)
						{
							AppearChindon();
						}

						if (apdat_.save_.ints[139] == 1)
						{
							apdat_.ExecEvent(471);
							// Setting int 139 to 2 makes event 471 run only once.
							apdat_.save_.ints[139] = 2;
						}

						ChangeState(1); // 工場へ戻る
						break;
					}
					else
					{
						errFunc_ = -1;
						return true;
					}
				}
			}

			// バックグラウンド進行
			if (AppData.GetTimeMillis() - apdat_.save_.lngs[18] > 60 * 1000)
				BackgroundRepair();

			if (state_ == 1 && apdat_.save_.ints[85] == 1)
			{
				apdat_.save_.ints[85] = 0;
				apdat_.AutoSave();
			}

			apdat_.save_.lngs[18] = AppData.GetTimeMillis();
			errLine_ = 2002;

			PlayBGM(); // BGMを管理
			errLine_ = 2003;

			errLine_ = 2004;
			if (canvas_.CheckKeyPulse(4) 
					&& apdat_.sysSave_.ints[7] == 1)
			{ // 時間加速のオンオフ切り替え
				// Key 4 flips int 10 between 0 and 1, but only when system flag 7 is 1.
				apdat_.save_.ints[10] = (apdat_.save_.ints[10] + 1) % 2;
			}

			errLine_ = 2005;
			// mcnt is how many times the inner _update runs this frame: 2 when int 10 is 1 in
			// state 1, otherwise 1. The debug keys raise it to 20, or 400 with both keys held.
			int mcnt = 1;
			if (apdat_.save_.ints[10] == 1)
				mcnt = 2;
			if (state_ != 1)
				mcnt = 1;

			if (Config.DEBUG)
				if (canvas_.CheckKeyState(16))
				{
					mcnt = 20;
					if (canvas_.CheckKeyState(32))
						mcnt = 400;
				}

			errLine_ = 2006;
			if (state_ != 3) // レース中
				RaceResult();

			// int 75 at 1 runs event 341 and shows the review dialog; at 2 it becomes -1 after
			// event 342. Both cases return.
			if (apdat_.save_.ints[75] == 1)
			{ // レビューをうながす
				apdat_.ExecEvent(341);

				dialog_ = SubForm.MakeDialog(LT("要评论吗？\n马上获得研究数据100PGET!!"),
						LT("好的\t之后再说"));
				dialog_.dialogId_ = SubForm.DLGID_REVIEW;
				base.Push(dialog_);

				return true;
			}
			else if (apdat_.save_.ints[75] == 2)
			{
				apdat_.save_.ints[75] = -1;
				apdat_.ExecEvent(342);
				return true;
			}

			errLine_ = 2017;

			// ソフトラベルに反応したら
			if (apdat_.IsPushSoftLabel(8))
			{
				shopPanel_.Open(false);
				popupPanel_.Close(false);
				errFunc_ = -1;
				// Soft label 8 opens the shop panel, closes the popup and pushes the menu; label 3
				// ends the current operation and the frame goes on.
				return base.Push(menu_);
			}
			else if (apdat_.IsPushSoftLabel(3))
			{ // 操作終了
				errLine_ = 2018;
				DisposeChart();
				ChangeState(1);
				errLine_ = 2019;
			}
			else if (apdat_.IsPushSoftLabel(25))
			{
				shopPanel_.Close(false);
				popupPanel_.Close(false);
			}
			else if (apdat_.IsPushSoftLabel(34))
			{
				// Entries are counted only when none exist. If the garage is empty, event 221 runs
				// and the menus are removed. If no car is ready (state_ 0), event 222 runs. In
				// both cases the race choice is never shown.
				int entryCount = 0;
				for (int i = 0; i < apdat_.entryData_.Length; i++)
					if (apdat_.entryData_[i] != null)
						entryCount += apdat_.entryData_[i].entryCount_;

				if (entryCount == 0)
				{
					int carCount = 0;
					int readyCount = 0;
					for (int i = 0; i < apdat_.garage_.Count; i++)
					{
						Car car = apdat_.garage_[i];
						if (car.state_ == 0)
							readyCount++;

						carCount++;
					}

					if (carCount == 0)
					{
						apdat_.ExecEvent(221);
						return apdat_.RemoveAllMenuForms();
					}
					else if (readyCount == 0)
					{
						apdat_.ExecEvent(222);
						return true;
					}
				}

				// int 22 at -1 shows the race-type list; any other value starts program mode
				// directly.
				if (apdat_.save_.ints[22] == -1)
					base.Push(new SubForm(SubForm.TYPE_ENTRY_LIST)); // レースタイプ
				else
					// プログラムモード
					apdat_.frmGame_.ProgramMode();

				apdat_.AutoSave();

				return true;
			}

			if (apdat_.audienceGifts_.Count > 0 && !apdat_.CheckAlreadyEvent(313))
			{
				// Element 0 of the first gift is a character index. It is stored in int 8, and
				// that character's name is passed to event 313, which runs only until it has been
				// seen.
				apdat_.save_.ints[8] = (int)apdat_.audienceGifts_[0][0];
				apdat_.ExecEvent(313,
						apdat_.characters_[(int)apdat_.audienceGifts_[0][0]].name_);
			}

			UpdateFactoryObjects();

			errLine_ = 2020;

			// リアルタイム配送管理
			wayCheckTime_++;
			// Every 200th frame, each building with flag 8388608 and no linkedGate_ gets
			// SetFukidashi(35, 40).
			if (wayCheckTime_ % 200 == 0)
				for (int i = 0; i < apdat_.mapFactory_.buildings_.Size(); i++)
				{
					Building b = (Building)apdat_.mapFactory_.buildings_.ElementAt(i);
					if (b.Check(8388608) && !b.linkedGate_)
						b.SetFukidashi(35, 40);
				}

			if (state_ == 1)
			{
				// タプジョイがデータを取得する
				if (TapjoyForm.AcquireBalance())
					return true;

				if (GetRoomObject(8) != null)
				{
					// Sound 55 plays only when room object 8 first appears, not on every frame it
					// exists.
					if (!playChime_)
						apdat_.PlaySe(55);

					playChime_ = true;
				}
				else
					playChime_ = false;

				if (frame_ > 15)
				{
					// Pending points in int 62 move into int 61 a little each frame. Clamp bounds
					// nextPoint / 30 by 1 and by a ClampMax of the points still needed and the
					// points pending, so a rank needing 300 gives a base step of 10. At the top
					// rank (-1), all pending points go at once and int 61 is reset to 0.
					if (apdat_.save_.ints[62] > 0)
					{
						int nextPoint = apdat_.GetNextRankPoint(-1);
						int addPoint = apdat_.save_.ints[62];
						if (nextPoint != -1)
							addPoint = AppData.Clamp(nextPoint / 30, 1, AppData.ClampMax(nextPoint - apdat_.save_.ints[61], apdat_.save_.ints[62]));

						apdat_.save_.ints[61] += addPoint;
						apdat_.save_.ints[62] -= addPoint;
						if (nextPoint == -1)
							apdat_.save_.ints[61] = 0;
					}

					int oldRank = apdat_.save_.ints[(int)ISV.TEAM_RANK];
					// Points are spent on every rank they reach. The rank is then set back to
					// oldRank so that RankUp(upCount) applies the whole gain itself before the
					// frame returns.
					while (true)
					{
						int needPoint = apdat_.GetNextRankPoint(-1);
						if (needPoint == -1 || needPoint > apdat_.save_.ints[61])
							break;

						apdat_.save_.ints[61] -= needPoint;
						apdat_.save_.ints[(int)ISV.TEAM_RANK]++;
					}

					if (oldRank < apdat_.save_.ints[(int)ISV.TEAM_RANK])
					{
						int upCount = apdat_.save_.ints[(int)ISV.TEAM_RANK] - oldRank;
						apdat_.save_.ints[(int)ISV.TEAM_RANK] = oldRank;
						apdat_.RankUp(upCount);
						return true;
					}
				}

				bool changed = false;
				// The array is sized on first use; any change in rank or technology level since
				// the last frame starts the rank/technology update once, while
				// UpdateRankOrTechnology runs every frame.
				if (lastCheckTechnology_ == null)
					lastCheckTechnology_ = new int[apdat_.technologyData_.Length];

				if (lastCheckRank_ != apdat_.save_.ints[(int)ISV.TEAM_RANK])
				{
					lastCheckRank_ = apdat_.save_.ints[(int)ISV.TEAM_RANK];
					changed = true;
				}

				for (int i = 0; i < apdat_.technologyData_.Length; i++)
				{
					if (apdat_.technologyData_[i].level_ != lastCheckTechnology_[i])
					{
						lastCheckTechnology_[i] = apdat_.technologyData_[i].level_;
						changed = true;
					}
				}

				if (changed)
					apdat_.StartUpdateRankOrTechnology();

				apdat_.UpdateRankOrTechnology(true);
				MoveCursor();
			}
			else if (state_ == 6)
			{
				MoveCursor();
				AutoRotateBuilde();
				MapChip chip = GetCursorChip();
				// The build effect is cancelled when the cursor leaves its chip or there is no
				// chip.
				if (chip == null || buildEffectWait_ > 0 && (chip.GetXi() != buildEffectX_ || chip.GetYi() != buildEffectY_))
					buildEffectWait_ = 0;

				if (canvas_.CheckKeyPulse(KEY_SELECT) && chip != null)
				{
					ChipModel model = apdat_.chipModels_[buildNo_];
					if (IsBuildPossible(buildNo_, chip.GetXi(), chip.GetYi()))
					{
						if (model.buildCost_ > apdat_.save_.lngs[0])
							return Push("资金不足。", 0, model.buildCost_);

						// For models with flag 8388608 and no road link, event 427 runs the first
						// time and the build goes ahead. After that, a yes/no dialog with
						// DLGID_BUILD is shown, and its result 0 calls BuildRun in the dialog
						// block.
						if (model.Check(8388608))
						{
							if (!CheckLink(chip, model))
							{
								if (!apdat_.CheckAlreadyEvent(427))
									apdat_.ExecEvent(427, model.name_);
								else
								{
									dialog_ = SubForm.MakeDialog("没有道路存在，\n要进行建造吗？", "是\t否");
									dialog_.dialogId_ = DLGID_BUILD;
									return base.Push(dialog_);
								}
							}
						}

						BuildRun();
					}
					else
					{
						// GetBuildPossible gives the reason code that GetBuildImpossibleExplain
						// turns into the message.
						int reason = GetBuildPossible(buildNo_, chip.GetXi(), chip.GetYi());
						return base.Push(SubForm.MakeDialog(GetBuildImpossibleExplain(reason)));
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					apdat_.RemovePopupMessages(100);
					ChangeState(1);
				}
				else if (apdat_.IsPushSoftLabel(28))
				{
					buildRotate_ = true;
					RotateBuildModel();
				}
			}
			else if (state_ == 9)
			{
				MoveCursor();
				// buildNo_ of -1 means no model is picked yet: selecting a buildable chip picks it
				// up through ReplaceMode(chip).
				if (buildNo_ != -1)
					AutoRotateBuilde();

				MapChipF chip = GetCursorChip();
				if (canvas_.CheckKeyPulse(KEY_SELECT) && chip != null)
				{
					if (buildNo_ != -1)
					{
						// Selecting the same origin cell and frame cancels the move through
						// ReplaceMode(null); any other cell goes through the same link and
						// confirmation flow as state 6.
						if (chip.GetXi() == replaceFromX_ && chip.GetYi() == replaceFromY_ && chip.GetFrame() == buildFrame_)
							ReplaceMode(null);
						else
						{
							ChipModel model = apdat_.chipModels_[buildNo_];
							if (IsBuildPossible(buildNo_, chip.GetXi(), chip.GetYi()))
							{
								if (0 > apdat_.save_.lngs[0])
									return Push("资金不足。", 0, 0L);

								if (model.Check(8388608))
								{
									if (!CheckLink(chip, model))
									{
										if (!apdat_.CheckAlreadyEvent(427))
											apdat_.ExecEvent(427, model.name_);
										else
										{
											dialog_ = SubForm.MakeDialog("没有道路存在，\n要进行建造吗？", "是\t否");
											dialog_.dialogId_ = DLGID_BUILD;
											return base.Push(dialog_);
										}
									}
								}

								BuildRun();
							}
							else
							{
								int reason = GetBuildPossible(buildNo_, chip.GetXi(), chip.GetYi());
								return base.Push(SubForm.MakeDialog(GetBuildImpossibleExplain(reason)));
							}
						}
					}
					else if (IsBuildPossible(buildNo_, chip.GetXi(), chip.GetYi()))
						ReplaceMode(chip);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					apdat_.RemovePopupMessages(100);
					ChangeState(1);
				}
				else if (apdat_.IsPushSoftLabel(28))
				{
					buildRotate_ = true;
					RotateBuildModel();
				}
			}
			else if (state_ == 7)
			{
				MoveCursor();
				int[] cell = GetCurCellLocation();
				if (canvas_.CheckKeyPulse(KEY_SELECT))
				{
					bool outside = cell[1] < 0 || apdat_.mapFactory_.GetHeightNum() <= cell[1]
							|| cell[0] < 0 || apdat_.mapFactory_.GetWidthNum() <= cell[0];
					// The first select inside the map sets the road start. The second select
					// charges GetBuildRoadPrice once for the whole line and builds each listed
					// cell (mapchips_ is indexed [y][x][0]) that passes IsBuildPossible.
					if (buildRoadStartX_ == -1)
					{
						if (!outside)
						{
							buildRoadStartX_ = cell[0];
							buildRoadStartY_ = cell[1];
						}
					}
					else
					{
						int price = GetBuildRoadPrice(buildNo_);
						if (price > apdat_.save_.lngs[0])
							return Push("资金不足。", 0, price);

						apdat_.SubMoney(price, true);
						BuildBefore();
						// update_ is turned off while the batch is built, then turned back on,
						// followed by a single ResetOffscreen.
						apdat_.mapFactory_.update_ = false;
						java.util.Vector roads = GetBuildRoadList();
						for (int i = 0; i < roads.Size(); i++)
						{
							int[] pos = (int[])roads.ElementAt(i);
							MapChip road = apdat_.mapFactory_.mapchips_[pos[1]][pos[0]][0];
							if (IsBuildPossible(apdat_.chipModels_[buildNo_].id_, road.GetXi(), road.GetYi()))
								apdat_.mapFactory_.Build(buildNo_, pos[0], pos[1], null, false);
						}

						apdat_.mapFactory_.update_ = true;
						ResetOffscreen();
						BuildMode(buildNo_, false);
						BuildAfter();
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					apdat_.RemovePopupMessages(100);
					ChangeState(1);
				}
				else if (apdat_.IsPushSoftLabel(24))
				{
					apdat_.RemovePopupMessages(100);
					// Soft label 24 clears the start cell, so the next select picks a new start.
					buildRoadStartX_ = -1;
					buildRoadStartY_ = -1;
				}
			}
			else if (state_ == 8)
			{
				MoveCursor();
				MapChip chip = GetCursorChip();
				if (chip == null || buildEffectWait_ > 0 && (chip.GetXi() != buildEffectX_ || chip.GetYi() != buildEffectY_))
					buildEffectWait_ = 0;

				if (canvas_.CheckKeyPulse(KEY_SELECT) && chip != null)
				{
					bool shortMoney = false;
					int cost = 0;
					// Removal only works on chips with flag 256. Money is checked only when the
					// cost is above 0.
					if (chip.Check(256))
					{
						int[] cell = GetCurCellLocation();
						if (buildRoadStartX_ != -1)
						{
							cost = GetDestructRoadPrice(destructRoadModel_);
							if (cost > 0 && cost > apdat_.save_.lngs[0])
								shortMoney = true;
							else
							{
								BuildBefore();
								apdat_.SubMoney(cost, true);
								apdat_.mapFactory_.update_ = false;
								java.util.Vector roads = GetBuildRoadList();
								for (int i = 0; i < roads.Size(); i++)
								{
									int[] pos = (int[])roads.ElementAt(i);
									MapChip road = apdat_.mapFactory_.mapchips_[pos[1]][pos[0]][0];
									ChipModel model = road.GetModel();
									int factoryY = apdat_.mapFactory_.GetFactoryChip().mapchips_[0][0].GetYi();
									// A road is skipped when its row is at or after the row just
									// above the factory's top chip; for example, with the factory
									// at row 10, rows 9 and later are kept.
									if (factoryY - 1 <= road.GetYi())
										continue;

									if (model != null && model.id_ == destructRoadModel_)
										apdat_.mapFactory_.Destruct(road, false, true, false);
								}

								apdat_.mapFactory_.update_ = true;
								ResetOffscreen();
								DestructMode(false);
								BuildAfter();
							}
						}
						else
						{
							bool outside = cell[1] < 0 || apdat_.mapFactory_.GetHeightNum() <= cell[1]
									|| cell[0] < 0 || apdat_.mapFactory_.GetWidthNum() <= cell[0];
							if (!outside)
							{
								MapChip target = apdat_.mapFactory_.mapchips_[cell[1]][cell[0]][0];
								// A flag 2097152 target starts a line removal of its model, using
								// the same start cell as road laying; any other target is removed
								// alone for its removalCost_.
								if (target.Check(2097152))
								{
									destructRoadModel_ = target.GetModelId();
									buildRoadStartX_ = cell[0];
									buildRoadStartY_ = cell[1];
								}
								else
								{
									cost = target.GetModel().removalCost_;
									if (!apdat_.CheckMoney(cost))
										shortMoney = true;
									else
									{
										BuildBefore();
										apdat_.PlaySe(50);
										apdat_.SubMoney(cost, true);
										// Buildings on flag 64 chips go back into their model's
										// stock with their level and name before the chip is
										// removed.
										if (chip.Check(64))
										{
											Building building = ((MapChipF)chip).GetBuilding();
											if (building != null)
											{
												int modelId = chip.GetModelId();
												apdat_.chipModels_[modelId].PushStock(building.level_, building.name_);
											}
										}

										apdat_.mapFactory_.Destruct(target, true, true, false);
										DestructMode(false);
										BuildAfter();
									}
								}
							}
						}

						if (shortMoney)
							return Push("资金不足。", 0, cost);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					apdat_.RemovePopupMessages(100);
					ChangeState(1);
				}
			}

			errLine_ = 2021;

			// MecSpeed
			foreach (Group group in apdat_.groups_)
			{
				// Only groups with a car in development progress. Each part counter that is
				// already running goes up by one each frame.
				if (group.car_ == null || !group.car_.IsDevelop())
					continue;

				for (int i = 0; i < group.devCarParts_.Length; i++)
				{
					if (group.devCarParts_[i] != 0)
						group.devCarParts_[i]++;
				}

				if (group.mecMaxTime_ <= 0)
					continue;

				// num is mecTime_ * parts / mecMaxTime_, capped at parts - 1, and parts 0..num are
				// started. With 4 parts, mecTime_ 50 and mecMaxTime_ 100, parts 0–2 start. The
				// check mecMaxTime_ <= 0 above keeps this from dividing by zero.
				int num = AppData.ClampMax(group.mecTime_ * group.devCarParts_.Length / group.mecMaxTime_, group.devCarParts_.Length - 1);

				for (int i = 0; i <= num && i < group.devCarParts_.Length; i++)
				{
					if (group.devCarParts_[i] == 0)
						group.devCarParts_[i] = 1;
				}
			}

			errLine_ = 2022;
			// レアパーツイベントチェック
			if (!apdat_.CheckAlreadyEvent(213))
			{
				bool rareParts = false;
				// Event 213 runs when any stock entry in apdat_.store_ is of parts type; event 326
				// checks Store.GetInstance() for items passing Check(4).
				foreach (DataPack data in apdat_.store_.stock_)
				{
					if (data.type_ != DataPack.TYPE_PARTS)
						continue;

					rareParts = true;
					break;
				}

				if (rareParts)
					apdat_.ExecEvent(213);
			}

			if (!apdat_.CheckAlreadyEvent(326))
			{
				Store store = Store.GetInstance();
				foreach (DataPack data in store.stock_)
				{
					if (data.type_ == DataPack.TYPE_ITEM
							&& data.Get<ItemData>().Check(4))
					{
						apdat_.ExecEvent(326);
						break;
					}
				}
			}

			// 燃料低下イベント
			if (!apdat_.CheckAlreadyEvent(327)
					&& frame_ % 20 == 5)
			{
				int maxConsumption = 0;
				for (int i = 0; i < apdat_.garage_.Count; i++)
				{
					Car car = apdat_.garage_[i];
					if (car.state_ != 0)
						continue;

					if (maxConsumption < car.GetFuelCost(true))
						maxConsumption = car.GetFuelCost(true);
				}

				if (maxConsumption * 3 >= apdat_.GetFuel())
				{
					int rp = apdat_.save_.ints[61] + apdat_.save_.ints[62];
					int rnp = apdat_.GetNextRankPoint(-1);
					if (rnp == -1 || rp < rnp)
						apdat_.ExecEvent(327);
				}
			}

			errLine_ = 2023;

			errLine_ = 2024;
			// Event 218 runs once when BitUtil.Check reports flag 1 in int 6.
			if (!apdat_.CheckAlreadyEvent(218) && BitUtil.Check(apdat_.save_.ints[6], 1))
			{
				apdat_.ExecEvent(218);
			}

			errLine_ = 2025;

			// 車の開発中のステートは行わせない
			for (int i = 0; i < apdat_.garage_.Count; i++)
			{
				Car car = apdat_.garage_[i];
				// Cars that are in development, or in state 2 or 4, but belong to no group are
				// reset to state 0.
				if (car.IsDevelop() || car.state_ == 2 || car.state_ == 4)
				{
					int groupNo = apdat_.GetCarGroup(car);
					if (groupNo == -1)
						car.ChangeState(0);
				}
			}

			apdat_.UpdateUsingItems(true);

			// メインループ
			for (int cnt = 0; cnt < mcnt; cnt++)
			{
				// The inner update stops as soon as another form is on top, even partway through
				// the mcnt repeats.
				if (!apdat_.IsTopForm(this))
					break;

				_update(cnt);
			}

			errFunc_ = -1;
			// loopCounter_ wraps to 0 on reaching int.MaxValue, so it never overflows.
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;
			return true;
		}
	}
}
