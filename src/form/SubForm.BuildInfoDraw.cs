/*
 * Draws the facility information window for a chip model, either as a placed building (building_
 * set) or as a model browsed before building (building_ null). The DrawWindow result info serves
 * as the frame: info[9] and info[7] as left and right inner edges, info[6] and info[8] as top and
 * bottom, and info[10] as width. Flag 1048576 or id 246 selects a large picture with an
 * explanation. Otherwise an icon box, stat rows, a countdown or upgrade strip, an explanation and
 * a footer command follow. Drawing also registers touch ids 33 and 2 and advances value1_.
 */
using System;
using java.util;
using kairo.unity;
using kairo.unity.ui;
using data;
using kairo.unity.surface;
using surface;

namespace form {
    public partial class SubForm : MyFormBase, java.lang.JRunnable {

	/// <summary>
	/// Only an unbuilt model passes page_ and list1_.Length, so paging appears only while browsing
	/// models.
	/// </summary>
	private void TYPE_BUILD_INFO_Draw(Graphics g) {
			string caption_ = LT("设施情报");
			int[] info = null;
			if (building_ == null) {
				info = DrawWindow(g, 218, 186, caption_, 8, 24, 21, 4, page_, list1_.Length, 0, 0);
			} else {
				info = DrawWindow(g, 218, 186, caption_, 8, 24, 21, 4);
			}
			int START_X = info[9] + 10;
			int START_Y = GetBoxHeaderY(info[6]);
			int textX, h;

			String name_ = chipModel_.name_;
			if (building_ != null) {
				name_ = building_.GetName();
			}
			// 入口を通って訪れる事ができるか
			bool visited_ = building_ == null || !building_.Check(8388608) || building_.linkedGate_;

			// When the environment value is shown on the right, the name is centered at 80;
			// otherwise it is centered at 120, the same center the footer commands use.
			if (!chipModel_.Check(1048576) && chipModel_.environment_ != -1 && building_ != null) {
				g.SetColor(30, 30, 30);
				g.DrawString(name_, 80, START_Y, 2);
				g.SetColor(60, 100, 200);
				g.DrawString("环境", info[7] - TYPE_TRAINING, START_Y, 4);
				apdat_.DrawNumImage(g, TYPE_RANKUP, building_.environment_, info[7] - 5, START_Y, 0, 4);
			} else {
				g.SetColor(30, 30, 30);
				g.DrawString(name_, 120, START_Y, 2);
			}

			int x = info[9] + 10;
			int w = 60;
			int y = info[6] + 12;
			int h2 = TYPE_DEVELOPED_MACHINE;
			textX = x + w + 10;

			// 規模数
			int level = 1;
			// These defaults also cover an unbuilt model whose stocks_ is empty; in that case
			// level stays 1.
			int env = 0;
			int val = 0;
			int val_ = 0;
			// A placed building reports val from GetValue(false, -1) and val_ from GetValue(true,
			// -1). The car-capacity row shows val_, and the stat frame shows val.
			if (building_ != null) {
				level = building_.level_;
				env = building_.environment_;
				val = building_.GetValue(false, -1);
				val_ = building_.GetValue(true, -1);
			} else {
				// チップの最大規模のものを表示する
				foreach (ChipModel.Stock s in chipModel_.stocks_) {
					// Keeps the highest level among stocks_: levels 2, 4 and 3 give level 4 and
					// val = GetValue(4), and val_ then equals val.
					if (s.Level > level) {
						level = s.Level;
					}
				}

				env = chipModel_.environment_;
				val = chipModel_.GetValue(level);
				val_ = val;
			}

			// 描画処理
			if (chipModel_.Check(1048576) || chipModel_.id_ == 246) {
				g.PushFont(10);
				int x1 = info[9];
				int y1 = info[6] + 2;
				int w1 = info[10];
				int h1 = 60;
				if (chipModel_.id_ == 246) {
					h1 += 16;
				}
				g.SetClip(x1, y1, w1, h1);
				
				int WN = chipModel_.GetWidthNum() - 1;
				int HN = chipModel_.GetHeightNum() - 1;
				// Centers the sprite, then shifts it by half the width-minus-height difference of
				// the footprint at 30 pixels per cell. A footprint 3 wide and 2 high gives WN - HN
				// = 1, so x moves right by 15.
				x = x1 + w1 / 2 - 30 + (WN - HN) * 30 / 2;
				y = y1 + h1 - 29;
				// For id 241 the model is drawn 26 pixels lower and the clip is dropped, so the
				// lower position is not confined to the band.
				if (chipModel_.id_ == 241) {
					y += 26;
					g.ClearClip();
				}

				int frame = chipModel_.frame_;
				if (building_ != null) {
					frame = building_.frame_;
				}

				apdat_.DrawChipModel(g, chipModel_, x, y, true, frame, false);
				if (chipModel_.id_ == 241) {
					// Id 241 also draws garage_[0] with characters_[10] beside the model; the side
					// and the car direction argument follow GetRotateDirect(frame).
					if (chipModel_.GetRotateDirect(frame) == 1) {
						apdat_.DrawCar(g, x + 60 - 6, y - 21, new game.paint.PaintCar(apdat_.garage_[0], 4, 0, 0, 0), new game.paint.PaintChara(apdat_.characters_[10], 5, -1, 0, -1), 1, -1);
					} else {
						apdat_.DrawCar(g, x + 6, y - 21, new game.paint.PaintCar(apdat_.garage_[0], 2, 0, 0, 0), new game.paint.PaintChara(apdat_.characters_[10], 5, -1, 0, -1), 1, -1);
					}
				}
				g.ClearClip();

				h = info[8] - TYPE_SCRAP;

				if (chipModel_.Check(1048576)) {
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("环境", 115, h + 1, 4);
					apdat_.DrawNumImage(g, TYPE_RANKUP, ":", chipModel_.environment_, String.Empty, 125, h, 0f, 0);
				}

				// A text box 28 pixels high that ends 7 pixels above info[8].
				int h1_ = info[8] - 5 - 28 - 2;
				int h2_ = 28;
				String text_ = chipModel_.explain_;
				
				// explain_ is used as a template and filled with the team name. When entryData_[9]
				// has a winning record, a date line is appended, with the three calendar values
				// passed tab-separated to placeholders <0>, <1> and <2>.
				if (chipModel_.id_ == 241) {
					text_ = LT(text_, apdat_.GetTeamName());
					game.CarRecord win_ = apdat_.entryData_[9].winningRecord_;
					if (win_ != null) {
						int[] data_ = apdat_.GetCalendar(apdat_.entryData_[9].winningRecord_.date_, false);
						text_ = text_ + "\n" + LT("～ <0>年 <1>月 <2>日 ～", data_[0] + "\t" + data_[1] + "\t" + data_[2]);
					}
				}

				TextLayout.Draw(g, text_, info[9] + 8, h1_, info[7] - info[9] - 16, h2_, Graphics.GetColorOfRGB(30, 30, 30), 4, 34);
				g.PopFont();
			} else {
				// v404対応:枠線は濃い色の塗りつぶされた枠線で（建物一覧のアイコン枠線と同じ）
				g.SetColor(30, 30, 30);
				// Draws the dark one-pixel border by filling a rectangle one pixel larger on every
				// side before the gradient covers its inside.
				g.FillRect(x - 1, y - 1, w + 2, h2 + 2);
				main.Util.FillVerticalRect(g, x, y, w, h2, Graphics.GetColorOfRGB(2, TYPE_GARAGE, 255), Graphics.GetColorOfRGB(TYPE_LOGIN_BONUS, TYPE_MATCH_GIFT, 255));

				// The clip keeps the facility sprite inside the box; it is popped before the
				// gauge, which sits on the box's top edge.
				g.PushClip(x, y, w, h2);
				// 施設描画
				if (building_ == null) {
					apdat_.DrawChipModel(g, chipModel_, x + w / 2, y + h2 - 29 - 6, false, chipModel_.frame_, true);
				} else {
					apdat_.DrawChipModel(g, building_, x + w / 2, y + h2 - 29 - 6, true);
				}

				g.PopClip();

				// The production gauge appears only for a placed product building or id 249, and
				// only while it is neither under construction nor upgrading.
				if (chipModel_.IsProduct() || chipModel_.id_ == 249) {
					if (building_ != null) {
						if (!building_.IsConstructing() && !building_.isUpgrade_) {
							// 資材
							long progress = 0;
							int prodval = 0;
							int stock = 0;
							// For id 249, capacity, stock and fill time come from the hen's grain
							// values, with capacity and time multiplied by 5. Other products use
							// GetValue(true, -1), stock_ and GetProductTime(1).
							if (chipModel_.id_ == 249) {
								prodval = building_.GetHenEatGrain() * 5;
								stock = building_.hen_.eatGrain_;
								progress = building_.GetHenEggTime() * 5L;
							} else {
								progress = chipModel_.GetProductTime(1);
								prodval = building_.GetValue(true, -1);
								stock = building_.stock_;
							}
							// Remaining time is the fill time for the missing units minus the time
							// since lastUpdateTime_. Example: capacity 10, stock 4, fill time
							// 60000 and 5000 elapsed give 6 * 60000 / 10 - 5000 = 31000.
							progress = (prodval - stock) * progress / prodval - (main.AppData.GetTimeMillis() - building_.lastUpdateTime_);
							int IX = x;
							int IY = y - 1;
							
							if (chipModel_.id_ == 249) {
								g.PushMatrix(Matrix.ScaleTemporary(0.75f, 0.75f, 0, 0));
								apdat_.DrawIcon(g, IX - 1, IY - 1, apdat_.eggItemData_[0], false);
								g.PopMatrix();
							}
							else {
								g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
								apdat_.resGame_.DrawSebAnchor(g, IX + 5, IY + 3, TYPE_ANALYSIS_GROUP, chipModel_.productType_, 2);
								g.PopMatrix();
							}
							IX += 10;
							apdat_.DrawGauge(g, IX, IY, x + w - IX, stock, prodval, 0);
							// The countdown is not drawn once it reaches zero or less, as when the
							// stock is full.
							if (progress > 0) {
								g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
								apdat_.DrawTimeDigital(g, x + w - 3, IY + 4.5f, progress, 4);
								g.PopMatrix();
							}
						}
					}
				}

				// サロン(タイトル保留中)
				if (chipModel_.id_ == 221 && building_ != null) {
					if (!building_.IsConstructing() && !building_.isUpgrade_) {
						// Finds the next sponsor weekday. Starting the day after cal[3], it steps
						// forward modulo 7 until some SPONSOR_DAY entry minus 1 matches. With
						// cal[3] = 5 and entries {1, 4}, day 6 fails and day 0 matches, so
						// WEEKS[0] is shown. Today is chosen only after wrapping a full week.
						int[] cal = apdat_.GetCalendar(null, false);
						int hire = -1;
						while (hire == -1) {
							cal[3] = (cal[3] + 1) % 7;
							for (int i = 0; i < SponsorData.SPONSOR_DAY.Length; i++) {
								if (SponsorData.SPONSOR_DAY[i] - 1 == cal[3]) {
									hire = cal[3];
									break;
								}
							}
						}
						Balloon balloon1_ = new Balloon("下次 " + main.AppData.WEEKS[hire].Trim(), -15972869);
						balloon1_.Draw(g, x + w / 2, y + 5);
					}
				}
				
				// value1_ acts as a frame counter. Any positive value plays frame value1_ - 1 and
				// is incremented on every draw, so the effect stops once the count passes the
				// animation length while value1_ keeps growing.
				if (value1_ > 0) { // 火の粉
					int frame_ = value1_ - 1;
					if (frame_ < apdat_.resCom_.seb[TYPE_HEAD_SELECT].GetMaxFrame()) {
						apdat_.resCom_.DrawSeb(g, x + w / 2, y + h2 - 29 - 6, TYPE_HEAD_SELECT, frame_);
					}
					value1_++;
				}

				// 規模の星
				apdat_.resCom_.DrawSeb(g, x + 2, y + h2 - 13 + 1, 50);
				apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, level, x + 20, y + h2 + 1 - 13, 0, 0);

				// task_ counts queued lab work only for id 208; a positive count replaces the stat
				// frame with trainee slots.
				int task_ = 0;
				if (chipModel_.id_ == 208 && building_ != null && building_.laboTask_ != null) {
					task_ = building_.laboTask_.workTask_.Size();
				}
				g.PushFont(10);
				// Rows start 13 pixels below the window top, or 4 pixels lower for an unbuilt
				// model.
				h = info[6] + 13;
				if (building_ == null) {
					h += 4;
				}
				String build_str_ = null;
				long build_time_ = 0;
				int build_medal = 0;
				// The construction countdown is set first, and any active lab task overwrites it,
				// so task time wins. A non-null build_str_ later hides the upgrade strip and
				// switches the footer to the instant-finish command.
				if (building_ != null) {
					if (building_.IsConstructing()) {
						build_time_ = building_.model_.GetBuildTime() - building_.progressConstructTime_;
						build_str_ = building_.model_.name_ + " 距离完成";
					}
					if (building_.laboTask_ != null) {
						// type_ 0 names the target technology and type 1 is education. Other types
						// that are not -1 set build_time_ but keep the earlier string.
						if (building_.laboTask_.type_ != -1) {
							int task_type = building_.laboTask_.type_;
							build_time_ = building_.laboTask_.GetRemainingTime();
							if (task_type == 0) {
								build_str_ = building_.laboTask_.target_.Get<TechnologyData>().name_ + "距离进化完成";
							} else if (task_type == 1) {
								build_str_ = "距离教育完成";
							}
						}
					}
					// The skip medal cost is computed only for a positive remaining time;
					// otherwise build_medal stays 0.
					if (build_time_ > 0) {
						build_medal = game.factory.TimeManager.GetSkipTimeMedal(build_time_);
					}
				}
				x = textX;
				// Stat frame: two stacked cells 17 pixels high sharing one edge, with a vertical
				// divider region_ pixels in, labels on the left and values on the right.
				int w1_ = (info[7] - 10) - textX;
				int x1_ = x - 2;
				int w2_ = (x + w1_) - x1_;
				int h_ = h - 4;
				int h2_ = 17;
				// Shown only when the model has an environment value and no lab tasks are running.
				if (chipModel_.environment_ != -1 && task_ <= 0) {
					int region_ = TYPE_GROUPINFO;

					// 額縁
					g.SetColor(206, 187, TYPE_FRIENDAUB_EDIT);
					g.DrawRect2(x1_, h_, w2_, h2_);
					g.DrawRect2(x1_, h_ + h2_ - 1, w2_, h2_);
					g.FillRect(x1_ + region_ - 1, h_, 1, h2_ * 2 - 1);
					
					g.SetColor(60, 100, 200);
					g.DrawText(chipModel_.effName_, x1_ + 2, h, region_ - 4, 2);
					g.DrawText("奖励", x1_ + 2, h + 16, region_ - 4, 2);
					int x2_ = x1_ + region_ + 2;
					int w3_ = x + w1_ - 4;
					// Product models show their crop item: an item with id 0 appears as text only,
					// and any other item gets a 0.75-scale icon. Non-product models show
					// Comma(val) plus effUnit_.
					ItemData tip = chipModel_.IsProduct() ? chipModel_.GetCropItem() : null;
					if (tip != null && tip.id_ == 0) {
						g.SetColor(30, 30, 30);
						g.DrawText(tip.GetNumText(val), x2_, h, w3_ - x2_, 4);
					} else {
						String num_ = String.Empty;
						if (tip != null) {
							num_ = tip.GetNumText(val);
						} else {
							num_ = Comma(val) + chipModel_.effUnit_;
						}
						if (tip != null) {
							g.PushMatrix(Matrix.ScaleTemporary(0.75f, 0.75f, 0, 0));
							apdat_.DrawIcon(g, x2_, h - 2, tip, false);
							g.PopMatrix();
						}
						g.SetColor(30, 30, 30);
						g.DrawText(num_, x2_, h, w3_ - x2_, 4);
					}
					if (building_ != null) {
						// The environment bonus line appears only for a placed building with a
						// positive bonus.
						int env_ = building_.GetEnvironmentBonus();
						if (env_ > 0) {
							String plusNum = String.Empty;
							if (tip != null) {
								plusNum = tip.GetNumText(env_);
							} else {
								plusNum = Comma(env_) + building_.model_.effUnit_;
							}
							g.SetColor(0, 0, 255);
							g.DrawText("+" + plusNum, x2_, h + 16, w3_ - x2_, 4);
						}
					}
				}
				// Extra rows depend on the model id; ids 206, 207, 250 and 214 add none.
				if (chipModel_.id_ == 206 || chipModel_.id_ == 207 || chipModel_.id_ == 250 || chipModel_.id_ == 214) {
					// なし
				} else if (chipModel_.id_ == 215) {
					g.SetColor(60, 100, 200);
					g.DrawString(chipModel_.effName_, textX, h);
					g.SetColor(30, 30, 30);
					g.DrawString(val_ + "辆", info[7] - 10, h, 4);
					h += 16;
					g.SetColor(60, 100, 200);
					g.DrawString("全体", textX, h);
					g.SetColor(30, 30, 30);
					// Overall car count and capacity, with a gauge starting 25 pixels right of the
					// label.
					g.DrawString(apdat_.GetCarTotal() + "/" + apdat_.GetCarMax() + "辆", info[7] - 10, h, 4);

					int gauge_x_ = textX + 25;
					int gauge_w_ = info[7] - 60 - gauge_x_;
					apdat_.DrawGauge(g, gauge_x_, h - 1, gauge_w_, apdat_.GetCarTotal(), apdat_.GetCarMax(), 0);
				} else if (chipModel_.id_ == 204) {
					ItemData item_ = apdat_.itemData_[200];
					apdat_.DrawIcon(g, textX, h - 4, item_, false);
					g.SetColor(60, 100, 200);
					g.DrawString(item_.name_, textX + 20, h);
					g.SetColor(30, 30, 30);
					g.DrawString(item_.GetNumText(item_.GetStock()), info[7] - 10, h, 4);
					h += 16;
					g.SetColor(60, 100, 200);
					g.DrawString("进化可能", textX, h);
					int num_ = 0;
					// Counts technologies still below their level limit, skipping null entries.
					for (int i = 0; i < apdat_.technologyData_.Length; i++) {
						TechnologyData data_ = apdat_.technologyData_[i];
						if (data_ != null && data_.level_ < data_.GetLevelLimit(null)) {
							num_++;
						}
					}
					g.SetColor(30, 30, 30);
					g.DrawString(num_ + "件", info[7] - 10, h, 4);
				}
				else if (chipModel_.id_ == 208 && task_ > 0) {
					g.SetColor(60, 100, 200);
					g.DrawString("训练中的机械师", textX, h);
					h += 16;
					
					game.LaboTask task = null;
					if (building_ != null) {
						task = building_.laboTask_;
					}
					// One slot per GetMecTrainings(). Slot i is filled from workTask_ element i
					// when that element exists and its index 8 is not -1; index 8 also selects the
					// character and the sprite frame. Slots are 19 pixels apart, so slot 2 starts
					// at textX + 39.
					int num_ = chipModel_.GetMecTrainings();
					for (int i = 0; i < num_; i++) {
						int[] training_ = null;
						if (task != null) {
							if (i < task.workTask_.Size()) {
								training_ = (int[]) task.workTask_.ElementAt(i);
							}
						}
						int IX = textX + i * (16 + 3) + 1;
						apdat_.resCom_.DrawSeb(g, IX, h - 2, TYPE_LOTTERY, (training_ != null && training_[8] != -1) ? 1 : 0);
						if (training_ != null && training_[8] != -1) {
							g.PushClip(IX, h - 2, 16, 16);
							apdat_.DrawChara(g, IX + 8, h - 2 + 15, 0, 2, apdat_.characters_[training_[8]], 0, -1);
							g.PopClip();
						}
					}
				}
				// Countdown strip: the banner sprite and label are centered over the text column.
				// The clock icon and time are then centered as one block, 10 pixels plus the text
				// width.
				if (build_str_ != null) {
					h = y + h2 - 31;
					g.PushFont(8);
					
					int tex_w_ = apdat_.resGame_.seb[TYPE_WAIRO_GIFT].GetBoundingRect()[2];
					int text_x_ = textX;
					int text_y_ = h;
					apdat_.resGame_.DrawSebAnchor(g, text_x_ + tex_w_ / 2, text_y_, TYPE_WAIRO_GIFT, 0, 2);
					g.SetColor(60, 100, 200);
					g.DrawString(build_str_, text_x_ + tex_w_ / 2, text_y_ + 7, 2);
					String time_ = main.AppData.GetTimeTextUnit(build_time_, true, 4, true, ' ');
					int time_w_ = 10 + g.StringWidth(time_);
					int time_x_ = text_x_ + tex_w_ / 2 - time_w_ / 2;
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
					apdat_.resCom_.DrawSeb(g, time_x_, text_y_ + 21.5f, TYPE_TREASURE_SHOP);
					g.PopMatrix();
					time_x_ += 10;
					g.SetColor(30, 30, 30);
					g.DrawString(time_, time_x_, text_y_ + 21);
					
					g.PopFont();
				}
				// Unbuilt model: stock and build time appear on the left, with "-" when flag 64 is
				// clear or the build time is 0. The cost is centered to the right.
				if (building_ == null) {
					h = y + h2 - 31 + 4;
					int value_x_ = info[7] - TYPE_SALE_CAR;
					int value_y_ = h;
					g.SetColor(60, 100, 200);
					g.DrawString("设施库存", textX, value_y_);
					g.SetColor(30, 30, 30);
					if (chipModel_.Check(64)) {
						g.DrawString(chipModel_.GetStockNum() + "个", value_x_, value_y_, 4);
					} else {
						g.DrawString("-", value_x_, value_y_, 4);
					}
					g.SetColor(60, 100, 200);
					g.DrawString("建造时间", textX, h + 16);
					g.SetColor(30, 30, 30);
					if (chipModel_.GetBuildTime() > 0) {
						g.DrawString(main.AppData.GetTimeTextUnit(chipModel_.GetBuildTime(), false, 1, false, ' '), value_x_, h + 16, 4);
					} else {
						g.DrawString("-", value_x_, h + 16, 4);
					}
	
					value_x_ += 5;
					// middle_x_ lies halfway between value_x_ and five pixels inside info[7].
					int middle_x_ = value_x_ + (info[7] - 5 - value_x_) / 2;
					
					g.SetColor(60, 100, 200);
					g.DrawString("费用", middle_x_, h, 2);
					g.SetColor(30, 30, 30);
					// The cost turns red when CheckMoney fails.
					if (!apdat_.CheckMoney(chipModel_.buildCost_)) {
						g.SetColor(255, 0, 0);
					}
					g.DrawString(YEN(chipModel_.buildCost_), middle_x_, h + 16, 2);
				}
				if (build_str_ == null) {
					if (building_ != null && !building_.IsConstructing()) {
						// touch_ decides whether the pressed overlay is drawn later on the upgrade
						// or finish button.
						bool touch_ = view_.CheckTouch(33, 0); // 矢印タッチ判定（長押しリピートチェック用）
						// An upgrade needs app flag 65536 and a level below GetLevelMax(); only
						// then is IsUpgradePossible consulted.
						bool up_poss_ = (apdat_.Check(65536) && building_.level_ < building_.model_.GetLevelMax());
						bool up_poss__ = false;
						if (up_poss_) {
							up_poss__ = building_.IsUpgradePossible();
						}
						// Button sprite frame: 1 when an upgrade is possible, 0 when not. An
						// upgrade in progress forces 2; a failed upgrade condition or no idle
						// carpenters forces 3. These checks run in that order.
						int up_ = up_poss__ ? 1 : 0;
						if (building_.isUpgrade_) { // アニメ中
							up_ = 2;
						} else if (!building_.CheckUpgradeCondition()) {
							up_ = 3;
						} else if (apdat_.GetIdleCarpenters() <= 0) {
							up_ = 3;
						}
						int AREA_UPGRADE_H = 31;
						h = y + h2 - AREA_UPGRADE_H;
						
						int y3 = h;
						x = textX + (info[7] - 10 - textX) / 2;
						int[] uprect = apdat_.resGame_.seb[TYPE_ENTRY_RACE].GetBoundingRect();
						// upgxl and upgxr are the button's bounding-rect edges around x, each
						// inset by 10 pixels.
						int upgxl = x + uprect[0] - uprect[2] / 2 + 10;
						int upgxr = x + uprect[0] + uprect[2] / 2 - 10;
						apdat_.resGame_.DrawSebAnchor(g, x, y3 + uprect[3] / 2, TYPE_ENTRY_RACE, up_, 34);
						g.PushFont(9);
						h = y3 + 7;
						int ty1 = y3 + 18;
						if (building_.isUpgrade_) { // アニメ中
							String construct_ = "升级中";
							// Pads to three characters with dots or spaces, so the width stays
							// constant while loopCounter_ / 4 % 4 cycles from 0 to 3.
							for (int i = 0; i < 3; i++) {
								if (i < loopCounter_ / 4 % 4) {
									construct_ += ".";
								} else {
									construct_ += " ";
								}
							}
							// Percent done is progressUpgradeTime_ * 100 / GetUpgradeTime(-1):
							// 30000 of 120000 gives 25%.
							construct_ = construct_ + (int)(building_.progressUpgradeTime_ * 100 / building_.GetUpgradeTime(-1)) + "%";
							g.SetColor(255, 255, 255);
							g.DrawStringBold(construct_, x, h, Graphics.GetColorOfRGB(60, 100, 200), 2);

							long up_time_ = building_.GetUpgradeTime(-1) - building_.progressUpgradeTime_;
							String time_ = main.AppData.GetTimeTextUnit(up_time_, true, 2, false, ' ');
							int gap_ = 2;
							int time_x_ = upgxl;
							g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
							apdat_.resCom_.DrawSeb(g, time_x_, ty1 + 1, TYPE_TREASURE_SHOP);
							g.PopMatrix();
							time_x_ += 7 + gap_;

							g.SetColor(30, 30, 30);
							g.DrawString(time_, time_x_, ty1);
							time_x_ = upgxr + 13;
							int[] checkrect = apdat_.resGame_.seb[TYPE_ENTRY_RACE].GetSprite(1, 0);
							int[] checkct = Graphics.GetAnchorPosition(time_x_, ty1, checkrect[4] / 2, checkrect[5] / 2, 4);
							// The finish button gets its touch area only when up_poss__ holds.
							if (up_poss__) {
								GameView.AddTouch(g, 33, checkct[0] + uprect[0], checkct[1] + uprect[1], uprect[2] / 2, uprect[3] / 2, 0, TouchOption.Create(1024).Keys(Key.SELECT));
							}
							// checkct is passed by ref, and the draws that follow use its values;
							// EndLocalCoordination below closes this block.
							g.BeginLocalCoordination(ref checkct[0], ref checkct[1]);
							g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
							apdat_.resGame_.DrawSeb(g, checkct[0], checkct[1], TYPE_ENTRY_RACE, 1);
							g.PopMatrix();
							g.PushFont(6);
							construct_ = "完毕";
							int skip_m_ = game.factory.TimeManager.GetSkipTimeMedal(up_time_);
							// The raw scale 19.2 / (digits * 8) shrinks as the medal count gains
							// digits (4 digits give 0.6) and is passed through ClampMax with 0.8.
							// The y offset (9.6 - 12 * scale_) / 2 keeps the shrunk digits
							// vertically centered.
							float scale_ = main.AppData.ClampMax(19.2f / (main.Util.GetNumFigures(skip_m_) * 8f), 0.8f);
							int medal_w_ = 11;
							
							int num_w_ = (int) (main.Util.GetNumFigures(skip_m_) * apdat_.resCom_.seb[TYPE_CAR_SHOP].GetBoundingRect()[2] * scale_);
							int all_w_ = medal_w_ + num_w_ + g.StringWidth(construct_);
							int num_x_ = checkct[0] + checkrect[4] / 4 - all_w_ / 2;
							g.PushMatrix(Matrix.ScaleTemporary(0.3f, 0.3f, 0, 0));
							apdat_.resCom_.DrawSeb(g, num_x_, checkct[1] + 3, TYPE_WAIRO_GIFT, 1);
							g.PopMatrix();
							num_x_ += medal_w_;
							g.PushMatrix(Matrix.ScaleTemporary(scale_, scale_, 0, 0));
							apdat_.DrawNumImage(g, TYPE_CAR_SHOP, skip_m_, num_x_, checkct[1] + 3 + (9.6f - 12 * scale_) / 2, 0, 0);
							g.PopMatrix();
							num_x_ += num_w_;
							g.SetColor(0, 0, 0);
							g.DrawString(construct_, num_x_, checkct[1] + 3 + 3);
							g.PopFont();

							// Pressed overlay: redraws the button with render and blend modes
							// pushed, then pops them in reverse order.
							if (touch_) {
								g.PushRenderMode(1, 0x80, 0x80);
								g.PushBlendMode(1, 0xFF, 0xFF, 0xFF, 0xFF);
								g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
								apdat_.resGame_.DrawSeb(g, checkct[0], checkct[1], TYPE_ENTRY_RACE, 1);
								g.PopMatrix();
								g.PopBlendMode();
								g.PopRenderMode();
							}
							g.EndLocalCoordination();
						} else {
							EntryData reqdata_ = null;
							bool upgcon_ = building_.CheckUpgradeCondition(out reqdata_);
							// The reason shown is chosen in order. If no upgrade is possible,
							// nothing is shown. If no carpenter is idle, chipModels_[246] is
							// named. If the condition fails, the entry that must be won is shown.
							// Otherwise time and cost are shown.
							bool carpos_ = (apdat_.GetIdleCarpenters() > 0);
							g.SetColor(0xFF, 0xFF, 0xFF);
							int upgcol_ = up_poss__ ? Graphics.GetColorOfRGB(60, 100, 200) : Graphics.GetColorOfRGB(0x80, 0x80, 0x80);
							// The label is grey unless up_poss__ holds, and it sits 5 pixels
							// further right when no carpenter is idle.
							g.DrawStringBold("升级！", x + ((carpos_ ? 0 : 5)), h, upgcol_, 2);
							g.PushFont(8);
							if (!up_poss_) {
								// なし
							} else if (!carpos_) {
								upgxl += 10;
								g.SetColor(30, 30, 30);
								g.DrawText(LT("所有的<0>都在工作中", apdat_.chipModels_[246].name_), upgxl, ty1, upgxr - upgxl, 2);
								apdat_.resCom_.DrawSebAnchor(g, upgxl - 1, ty1 + 5, TYPE_RIVALRACE_ENTRY, 0, TYPE_DEVELOPED_PARTS);
							} else if (!upgcon_) {
								g.SetColor(30, 30, 30);
								g.DrawText(reqdata_.GetName(false) + "需要获得冠军", upgxl, ty1, upgxr - upgxl, 2);
							} else {
								String mon_ = YEN(building_.GetUpgradeCost(-1));
								String time_ = main.AppData.GetTimeTextUnit(building_.GetUpgradeTime(-1), true, 2, false, ' ');
								int gap_ = 2;
								int interval_ = 10;
								// Total width of the clock icon, the time, a 10-pixel gap, the yen
								// icon and the amount, centered on x.
								int all_w_ = 7 + gap_ + g.StringWidth(time_) + interval_ + (7 + gap_ + g.StringWidth(mon_));
								int time_x_ = x - all_w_ / 2;
								g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
								apdat_.resCom_.DrawSeb(g, time_x_, ty1 + 1, TYPE_TREASURE_SHOP);
								g.PopMatrix();
								time_x_ += 7 + gap_;
								
								g.SetColor(30, 30, 30);
								g.DrawString(time_, time_x_, ty1);
								time_x_ += g.StringWidth(time_) + interval_;
								
								g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
								apdat_.resCom_.DrawSeb(g, time_x_, ty1 + 1, TYPE_ITEM_SHOP);
								g.PopMatrix();
								time_x_ += 7 + gap_;
								
								g.SetColor(30, 30, 30);
								if (!apdat_.CheckMoney(building_.GetUpgradeCost(-1))) {
									g.SetColor(255, 0, 0);
								}
								g.DrawString(mon_, time_x_, ty1);
								
								// Touch 33 covers the whole button, and only when an upgrade is
								// possible.
								if (up_poss__) {
									GameView.AddTouch(g, 33, x + uprect[0] - uprect[2] / 2, y3 + uprect[1], uprect[2], uprect[3], 0, TouchOption.Create(1024).Keys(Key.SELECT));
								}
								
								if (touch_) {
									g.PushRenderMode(1, 0x80, 0x80);
									g.PushBlendMode(1, 0xFF, 0xFF, 0xFF, 0xFF);
									apdat_.resGame_.DrawSebAnchor(g, x, y3, TYPE_ENTRY_RACE, up_, 2);
									g.PopBlendMode();
									g.PopRenderMode();
								}
							}
							// Pops the size 8 font; the next PopFont pops the size 9 font pushed
							// for the upgrade strip.
							g.PopFont();
						}
						g.PopFont();
					}
				}

				h = info[8] - 35;
				// サロン(タイトル保留中)
				if (chipModel_.id_ == 221 && building_ != null && building_.GetSponsor() != null) {
					// Sponsor area: base pay, then the next reward item while rewardsGet_ is below
					// rewards_.Length, a satisfaction gauge, and the benefit text when present.
					// Other buildings show explain_ here instead.
					SponsorData sponsor_ = building_.GetSponsor();
					int kyouzann_x_ = info[9] + 10 + TYPE_TRAINING + 10;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("赞助费", info[9] + 10, h);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(YEN(sponsor_.GetBasePay()), kyouzann_x_, h);
					x = kyouzann_x_ + TYPE_TUNEUPD_MACHINE;
					if (sponsor_.rewardsGet_ < sponsor_.rewards_.Length) {
						// Element 0 of each reward entry is an index into itemData_.
						ItemData item_ = apdat_.itemData_[sponsor_.rewards_[sponsor_.rewardsGet_][0]];
						apdat_.DrawIcon(g, x, h - 4, item_, false);
					}
					x += 18;
					apdat_.DrawSebGauge(g, x, h, info[7] - 10 - x, TYPE_DUMMY1, sponsor_.satisfaction_, sponsor_.GetSatisfactionMax(), 4, 3);

					h += 14;
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("签约赠品", START_X, h);
					String exp = sponsor_.GetBenefitExplain();
					g.SetColor(30, 30, 30);
					if (exp != null) {
						g.DrawText(sponsor_.GetBenefitExplain(), kyouzann_x_, h, info[7] - kyouzann_x_, 0);
					}
				} else {
					TextLayout.Draw(g, chipModel_.explain_, info[9] + 5, h, info[10] - 10, 28, Graphics.GetColorOfRGB(30, 30, 30), 4, 34);
				}
				// Pops the size 10 font pushed before the stat rows.
				g.PopFont();

				h = GetBoxFooterY(info[8]);
				if (building_ != null) {
					// Instant-finish command: its width is the medal icon offset, plus the medal
					// digits times the glyph width plus 2, plus the label. The whole command is
					// centered at 120.
					if (build_str_ != null) {
						String str = "立刻完成";
						int str_x_ = 40 - 25;
						int medal_w_ = main.Util.GetNumFigures(build_medal) * apdat_.resCom_.seb[TYPE_CAR_SHOP].GetBoundingRect()[2] + 2;
						int command_w_ = str_x_ + medal_w_ + g.StringWidth(str);
						int command_x_ = 120 - command_w_ / 2;
						int[] rect_ = this.DrawCommand(g, String.Empty, command_x_ - 5, h, command_w_ + 10, 2, true, false);
						GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
						g.PushMatrix(Matrix.ScaleTemporary(0.88f, 0.88f, 0, 0));
						apdat_.DrawMedal(g, command_x_, h - 1, 0.5f);
						g.PopMatrix();
						command_x_ += str_x_;
						apdat_.DrawNumImage(g, TYPE_CAR_SHOP, build_medal, command_x_, h, 0, 0);
						command_x_ += medal_w_;
						g.SetColor(0, 0, 0);
						g.DrawString(str, command_x_, h);
					} else {
						// update_ starts as isUpgrade_, and only the car-list and belongings
						// branches clear it. Every later branch requires no upgrade in progress,
						// so during an upgrade the footer shows the upgrading label instead of a
						// command.
						bool update_ = building_.isUpgrade_;

						// visited_ is false only when the building has flag 8388608 and
						// linkedGate_ is unset; in that case this red message replaces every
						// command.
						if (!visited_) {
							g.SetColor(255, 0, 0);
							g.DrawString("无法从入口到达", 120, h, 2);
						} else if (building_.model_.id_ == 215) {
							g.SetColor(0, 0, 0);
							// Greyed when there are no cars, but the touch area is still
							// registered.
							if (apdat_.GetCarTotal() <= 0) {
								g.SetColor(0x80, 0x80, 0x80);
							}

							int[] rect_ = this.DrawCommand(g, "车辆一览", 120, h, 2, true, 10, false);
							GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
							update_ = false;
						} else if (building_.model_.id_ == 214) {
							g.SetColor(0, 0, 0);
							if (store_.GetTotal() <= 0) {
								g.SetColor(0x80, 0x80, 0x80);
							}

							int[] rect_ = this.DrawCommand(g, "持有物一览", 120, h, 2, true, 10, false);
							GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
							update_ = false;
						} else if (building_.model_.id_ == 221 && !building_.isUpgrade_) {
							SponsorData sp = building_.GetSponsor();
							if (sp == null) {
								g.SetColor(0, 0, 0);
								int[] rect_ = this.DrawCommand(g, "寻找赞助商", 120, h, 2, true, 10, false);
								GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
							} else {
								// サロン(タイトル保留中)
								String str = "<co=60,100,200>" + SponsorData.BUSINESS_CATEGORY[sp.business_] + "</co> " + sp.name_;
								int sw_ = g.StringWidth(str) + 15;
								int sx_ = 120 - sw_ / 2;
								g.SetColor(main.AppData.COLOR_SELECT_BG);
								g.FillRect(sx_ - 1, h - 1, sw_ + 2, 14);
								g.PushMatrix(Matrix.ScaleTemporary(0.75f, 0.75f, 0, 0));
								apdat_.DrawIcon(g, sx_, h, sp);
								g.PopMatrix();
								g.SetColor(main.AppData.COLOR_SELECT_TEXT);
								g.DrawString(str, sx_ + 15, h);
								GameView.AddTouch(g, 2, sx_ - 1, h - 1, sw_ + 2, 14);
							}
						} else if (building_.model_.id_ == 208 && !building_.isUpgrade_) {
							int bene_ = 0;
							String text_ = "教育机械师";
							foreach (game.Group group_ in apdat_.groups_) {
								// Counts mechanics across all groups; a total of zero greys the
								// command.
								bene_ += group_.mechanic_.Size();
							}
							g.SetColor(0, 0, 0);
							if (bene_ <= 0) {
								g.SetColor(0x80, 0x80, 0x80);
							}
							
							int[] rect_ = this.DrawCommand(g, text_, 120, h, 2, true, 10, false);
							GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
						} else if (building_.model_.id_ == 204 && !building_.isUpgrade_) {
							if (building_.laboTask_.type_ == -1) {
								g.SetColor(0, 0, 0);
								int[] rect_ = this.DrawCommand(g, "进化科技", 120, h, 2, true, 10, false);
								GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
							} else {
								String time_ = "完毕";
								// Finish-now command for a running task, with its width sized from
								// the number of digits in the medal count.
								int medal_ = game.factory.TimeManager.GetSkipTimeMedal(building_.laboTask_.GetRemainingTime());
								int medal_x = 15 + 3;
								int time_w = main.Util.GetNumFigures(medal_) * apdat_.resCom_.seb[TYPE_CAR_SHOP].GetBoundingRect()[2] + 1;
								int command_w_ = medal_x + time_w + g.StringWidth(time_);
								int menu_x_ = 120 - command_w_ / 2;
								int[] rect_ = this.DrawCommand(g, String.Empty, menu_x_ - 10, h, command_w_ + 20, 2, true, true);
								apdat_.DrawMedal(g, menu_x_, h - 2, 0.5f);
								menu_x_ += medal_x;
								apdat_.DrawNumImage(g, TYPE_CAR_SHOP, medal_, menu_x_, h, 0, 0);
								menu_x_ += time_w + 2;
								g.SetColor(main.AppData.COLOR_COMMAND_TEXT);
								g.DrawString(time_, menu_x_, h);
								GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
							}
						} else if (building_.model_.Check(33554432) && !building_.isUpgrade_) {
							if (building_.isToggle_) {
								String stat_ = "启动中";
								// Appends 0 to 3 dots according to loopCounter_ / 4 % 4.
								for (int i = 0; i < loopCounter_ / 4 % 4; i++) {
									stat_ += ".";
								}

								g.SetColor(60, 100, 200);
								g.DrawString(stat_, info[9] + 10, h);
								long time_ = building_.GetPowerUpLaboTime() - building_.toggleProgTime_;
								g.SetColor(30, 30, 30);
								g.DrawString(main.AppData.GetTimeText(time_), info[7] - 10, h, 4);
							} else {
								// Two commands split the window into halves: start this building
								// at GetPowerUpLaboCost, or start all at GetAllPowerLaboCost. The
								// touch value ORs the index into 1376256, and select2_ marks the
								// highlighted command.
								for (int i = 0; i < 2; i++) {
									int[] f = apdat_.GetEvenlyDivisionArea(info[9], info[7], 0, i, 2, true);
									String str = String.Empty;
									int cos = 0;
									if (i == 0) {
										str = "启动";
										cos = building_.GetPowerUpLaboCost();
									} else {
										str = "全部启动";
										cos = GetAllPowerLaboCost();
									}

									g.SetColor(0, 0, 0);
									int[] rect_ = this.DrawCommandPoint(g, f[2], h, cos, str, 1, 2, select2_ == i);
									GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3], 1376256 | i);
								}
							}
						} else if (building_.IsProduct() && !building_.isUpgrade_) {
							ItemData product_ = building_.model_.GetCropItem();
							if (product_ != null) {
								apdat_.DrawIcon(g, info[9] + 5, h - 2, product_, false);
								g.SetColor(30, 30, 30);
								g.DrawString(product_.GetNumText(building_.stock_), info[9] + 5 + 20, h);
							}
							g.SetColor(0, 0, 0);
							// Greyed when nothing is stocked.
							if (building_.stock_ <= 0) {
								g.SetColor(0x80, 0x80, 0x80);
							}

							int[] rect_ = this.DrawCommand(g, "回收", TYPE_RIVALRACE_RESULT, h, 2, true, 10, false);
							GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
						} else if (!building_.isUpgrade_) {
							g.SetColor(0, 0, 0);
							int[] rect_ = this.DrawCommand(g, "关闭", 120, h, 2, true, 10, false);
							GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
						}

						if (update_) {
							g.SetColor(60, 100, 200);
							g.DrawString("升级中", 120, h, 2);
						}
					}
				}
			}
			// Build command for an unbuilt model. It is greyed when a tracked stock is 0, or when
			// the model takes build time and no carpenter is idle; its touch area is registered
			// either way.
			if (building_ == null) {
				h = GetBoxFooterY(info[8]);
				g.SetColor(0, 0, 0);
				if (chipModel_.Check(64)) {
					if (chipModel_.GetStockNum() <= 0) {
						g.SetColor(0x80, 0x80, 0x80);
					}
				}
				if (apdat_.GetIdleCarpenters() <= 0 && chipModel_.GetBuildTime() > 0) {
					g.SetColor(0x80, 0x80, 0x80);
				}

				int[] rect_ = this.DrawCommand(g, "建造", 120, h, 2, true, 10, false);
				GameView.AddTouch(g, 2, rect_[0], rect_[1], rect_[2], rect_[3]);
			}
		}
	}
}
