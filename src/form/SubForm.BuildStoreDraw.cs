/*
 * Draws two sub-form screens with an immediate-mode Graphics and registers their touch areas in
 * the same pass. TYPE_BUILD_Draw grows a panel over three frames, then fills a three-category tab
 * row, a 2×3 grid of build cards paged by scrollValue_, a scroll strip, arrows and a cursor, and
 * ends with a screen-space title bar. TYPE_STORE_Draw opens a window (eased in for TYPE_STORE),
 * lists up to six DataPack rows of the current page and fills an info area for the selected row.
 * Both read select_, scrollValue_, frame_, buildCategory_ and page_, and both set read_ on entries
 * they draw, so drawing changes that state.
 */
using UnityEngine;

namespace form {
	public partial class SubForm : MyFormBase, java.lang.JRunnable {
		private void TYPE_BUILD_Draw(kairo.unity.ui.Graphics g) {
			// The card grid, tabs and arrows below are placed from this x, y; the title bar later
			// reuses y in screen space.
			int x = -26, y = 4;		// 表示座標
			{
				// 出現演出の更新
				frame_++;
				// frame_ grows by one per draw and stops at 3, so every "* frame / 3" size below
				// reaches full size on the third frame: a 168-wide outline is 56, 112, then 168
				// wide.
				if(frame_ >  3) {
					frame_ = 3;
				}
			}
			int m;
			int p;
			// Panel corner sits 64 px right of x and 24 px below y; the three nested rectangles
			// below share it.
			int cx = x + 8 * 8, cy = y + 8 * 3;		// 枠の位置
			int frame = frame_;

			g.SetColor(61, 60, 56);	// アイテム枠の色
			g.DrawRect(cx - 1, cy - 1, 168 * frame / 3, 188 * frame / 3);

			g.SetColor(177, 178, 180);	// 背景の色
			g.DrawRect(cx, cy, 166 * frame / 3, 186 * frame / 3);

			g.SetColor(209, 210, 211);	// 背景の枠の色
			g.DrawRect(cx, cy, 166 * frame / 3 - 1, 186 * frame / 3 - 1);

			string[] categoryLabel = { "环境 ", "储藏 ", "设施 ", };
			int[] chipCategorys = { 0, 1, 2, };
			int idleCarpenters = apdat_.GetIdleCarpenters();
			for(int i = 0; i < categoryLabel.Length; i++) {
				// Passed twice to DrawSeb as a 0–1000 growth value: 333, 666, then 1000 as frame_
				// goes 1 to 3.
				int count = 1000 * frame_ / 3;
				int buttonX = x + 66 + 53 * i;
				// LT is applied and the padded labels are trimmed before drawing.
				categoryLabel[i] = MyFormBase.LT(categoryLabel[i]).Trim();

				// The first DrawSeb call passes a null Graphics only to get the button's bounding
				// rectangle, as the matching comment in the card loop states; the second call at
				// the same place does the drawing. Frame 1 is chosen for the active category, 0
				// otherwise.
				float[] rect0 = apdat_.DrawSeb(null, buttonX, y + 20 + 6, apdat_.resCom_.seb[TYPE_GARAGE_LIST], apdat_.resCom_.img, i == buildCategory_ ? 1 : 0, count, count);
				// The last tab's rectangle is 5 px wider, so its fill reaches further right.
				if(i == 2) {
					rect0[2] += 5;
				}

				// 画像部分を塗りつぶし
				g.SetColor(236, 238, 238);	// 背景の色
				g.FillRect(rect0[0] - 1, rect0[1] - 1, rect0[2] + 2, rect0[3] + 2);

				// Drawn over the fill just made, so the button sits on the light background.
				apdat_.DrawSeb(g, buttonX, y + 20 + 6, apdat_.resCom_.seb[TYPE_GARAGE_LIST], apdat_.resCom_.img, i == buildCategory_ ? 1 : 0, count, count);
				if(i == buildCategory_) {
					g.SetColor(255, 237, 237);
					g.DrawString(categoryLabel[i], buttonX + 26, y + 31 - 2, 2);
				}
				else {
					g.SetColor(145, 156, 178);
					g.DrawString(categoryLabel[i], buttonX + 26, y + 31 - 2, 2);
				}

				// 指定種類chipModels配列要素
				bool isNew = false;
				// A tab gets a NEW mark if any non-null chip model with new_ set has the tab's
				// category; the scan stops at the first match.
				for(int j = 0; j < apdat_.chipModels_.Length; j++) {
					// アイテム未生成はスルー
					if(apdat_.chipModels_[j] == null || apdat_.chipModels_[j].new_ == false) {
						continue;
					}
					if(apdat_.chipModels_[j].category_ == chipCategorys[i]) {
						isNew = true;
						break;
					}
				}
				if(isNew) {
					apdat_.resCom_.DrawSeb(g, buttonX + 3, y + 29 - 5, 16);
				}

				// ボタンにガイド表示
				if(i != buildCategory_ && i == 2 && apdat_.IsTouchGuideVisible(10)) {
					apdat_.DrawTouchGuide(g, buttonX + 26, y + 30, 2);
				}
			}

			// Six cells in two columns: u = i % 2 picks the column, v = i / 2 the row; i = 5 gives
			// u = 1, v = 2. The entry shown is scrollValue_ * 2 + i, so one scroll step moves one
			// row of two.
			for(int i = 0; i < 6; i++) {
				int u = i % 2;
				int v = i / 2;

				int count = 1000 * frame_ / 3;
				// The bottom row uses sprite frames 4/5 and the others 2/3; one is added when
				// select_ equals this cell's entry index.
				int uvFlg = (v == 2) ? 4 : 2;

				// シーブサイズを算出
				float[] rect = apdat_.DrawSeb(null, x + 69 + 78 * u - 2, y + 49 + 54 * v - 3, apdat_.resCom_.seb[TYPE_GARAGE_LIST], apdat_.resCom_.img, (uvFlg + (select_ == scrollValue_ * 2 + i ? 1 : 0)), count, count);
				// Widen the measured rectangle per column and row before filling it, so the fill
				// covers the whole card sprite.
				if(u == 0) {
					rect[0] -= 1;
					rect[2] += 1;
				}
				if(u == 1) {
					rect[2] += 7;
				}
				if(v == 2) {
					rect[3] += 1;
				}

				// 画像部分を塗りつぶし
				g.SetColor(236, 238, 238);	// 背景の色
				g.FillRect(rect[0] - 1, rect[1] - 1, rect[2] + 2, rect[3] + 2);

				apdat_.DrawSeb(g, x + 69 + 78 * u - 2, y + 49 + 54 * v - 3, apdat_.resCom_.seb[TYPE_GARAGE_LIST], apdat_.resCom_.img, (uvFlg + (select_ == scrollValue_ * 2 + i ? 1 : 0)), count, count);
				// The touch id ORs 131072 with the entry index; the width and height grow with
				// frame_, like the panel.
				surface.GameView.AddTouch(g, 11, x + 66 + 78 * u, y + 46 + 54 * v, 79 * frame_ / 3, 56 * frame_ / 3, 131072 | ((scrollValue_ * 2) + i), kairo.unity.surface.TouchOption.Create(16).Margin(u == 0 ? 10 : 0, 0, 0, 0));

				int index = scrollValue_ * 2 + i;
				// Cells past the end of the category list are drawn as empty cards with a touch
				// area but no contents.
				if(index < buildList_[buildCategory_].Length) {
					// Clip to the card so large chip art cannot spill into nearby cells; ClearClip
					// at the end of this block undoes it.
					g.SetClip(x + 69 + 78 * u, y + 49 + 54 * (i / 2) - 1, 73 * frame_ / 3, 51 * frame_ / 3);

					m = x + TYPE_TUNEUPD_PARTS + TYPE_COMPOSE_PARTS_SELECT * u + 9 - 2;
					p = y + TYPE_EVOLUTION_GROUP + TYPE_SCRAP * v + TYPE_TALENT_MENU - 2 - 25;

					// The starting corner is kept because m and p are reused below for the repair
					// count and the level position.
					int oldX = m;
					int oldY = p;

					int[] a = buildList_[buildCategory_][index];
					// a[0] of -1 or -2 marks the two special entries; for other entries a[1]
					// indexes chipModels_ and a[0] is the number shown after ":".
					if(a[0] == -1) {	// 撤去の場合
						apdat_.resGame_.seb[TYPE_SCRAP].Draw(g, m, p, apdat_.resGame_.img, -1);
					}
					else if(a[0] == -2) {	// 配置替えの場合
						apdat_.resGame_.seb[TYPE_TUNEUPD_MACHINE].Draw(g, m - 6, p + 10, apdat_.resGame_.img, -1);
					}
					else {
						data.ChipModel chipModel = apdat_.chipModels_[a[1]];

						int widthNum = chipModel.GetWidthNum() - 1;
						int heightNum = chipModel.GetHeightNum() - 1;
						// Moves the chip so its footprint stays in the card whatever its size.
						// Width 3, height 1 gives widthNum 2, heightNum 0: x = m - (-2*30/2) = m +
						// 30, y = p - (-2*15/4) = p - (-7) = p + 7 (integer division rounds toward
						// zero).
						int cRealX = m - ((-widthNum + heightNum) * 30 / 2);
						int cRealY = p - ((-widthNum - heightNum) * 15 / 4);
						apdat_.DrawChipModel(g, chipModel, cRealX, cRealY, true, false);

						int cardBoxX = x + 69 + 78 * u;
						int cardBoxy = y + 49 + 54 * (i / 2);

						int buildMarkX = oldX + 2;
						int buildMarkY = oldY + 54 - 14;

						// 建設できない場合はカードを暗くする
						if((idleCarpenters <= 0 && chipModel.GetBuildTime() > 0) || (chipModel.Check(64) && a[0] <= 0)) {
							g.SetColor(0, 0, 0, 128);
							g.FillRect(cardBoxX - 5, cardBoxy - 5, 8 * 11, 8 * 8);
						}

						// 構築に時間がかかる時は木づちシーブと時間を描画する
						if(chipModel.GetBuildTime() > 0) {
							// The mallet sprite is drawn at half scale; the matrix is popped at
							// once so the time text keeps normal size.
							g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0.0f, 0.0f));
							apdat_.resCom_.DrawSeb(g, buildMarkX, buildMarkY + 1, TYPE_TREASURE_SHOP);
							g.PopMatrix();

							string text = main.AppData.GetTimeTextUnit(chipModel.GetBuildTime(), true, 2, false, ' ');
							g.PushFont(8);
							g.SetColor(0, 0, 0);
							// A black copy half a pixel down-right, then the white text, gives the
							// time a drop shadow.
							g.DrawString(text, buildMarkX + 7 + 1 + 0.5f, buildMarkY + 0.5f);
							g.SetColor(255, 255, 255);
							g.DrawString(text, buildMarkX + 7 + 1, buildMarkY);
							g.PopFont();
						}
						// 大工が余っていないなら工事中アニメーションを描画する
						if(idleCarpenters <= 0 && chipModel.GetBuildTime() > 0) {
							apdat_.resCom_.DrawSebAnchor(g, oldX + 78 - 5, oldY + 54 - 5, 149, 0, 68);
						}
						// "NEW"印の描画
						if(apdat_.chipModels_[chipModel.id_].new_) {
							apdat_.resCom_.DrawSeb(g, x + 69 + 78 * u + 2, y + 49 + 54 * (i / 2) + 3, 16);
						}

						// 改修回数の表示
						if(chipModel.Check(64)) {
							m = x + 69 + 78 * u + 73;
							p = y + 49 + 54 * (i / 2);
							// Shows a[0] after a ":" at the card's top-right edge.
							apdat_.DrawNumImage(g, 26, ":" + a[0], m - 2, p + 3, 2, 4);
						}

						// レベルを持つ場合はレベルの値を表示
						if(chipModel.HasLevel() && chipModel.stocks_.Count > 0) {
							m = x + 69 + 78 * u + 78 - 6;
							p = y + 49 + 54 * (i / 2) + 54 - 6;
							g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(8 * 0.1f, 8 * 0.1f, 0, 0));
							// レベル値の描画
							apdat_.DrawNumImage(g, 80, chipModel.stocks_[0].Level, m, p, 0, 68);
							// Moves the label left past the digits drawn at 0.8 scale: level 12
							// has 2 figures, 2*8*0.8+2 = 14.8, cast to 14.
							m -= (int)(main.Util.GetNumFigures(chipModel.stocks_[0].Level) * 8 * 0.8f + 2);
							apdat_.resCom_.DrawSebAnchor(g, m, p, 50, 68);
							g.PopMatrix();
						}

						// 特定のチップの場合、チュートリアル誘導を表示
						if(apdat_.IsTouchGuideVisible(10) && chipModel.id_ == 216) {
							// The clip is cleared first so the guide can be drawn outside the
							// card.
							g.ClearClip();
							apdat_.DrawTouchGuide(g, cardBoxX + TYPE_ENTRY_GRANDPRIX, cardBoxy + 10, 2);
						}
					}

					g.ClearClip();
				}
			}

			// The scroll strip counts rows of two, rounding up: 7 entries give (7+1)/2 = 4 rows.
			surface.GameView.AddTouch(g, 14, cx + 164 - 6 + 1, y + 46 + 1, 3, 163, 262144, kairo.unity.surface.TouchOption.Create(new int[] { (buildList_[buildCategory_].Length + 1) / 2, 3, 131072 }));

			// カテゴリボタン
			for(int i = 0; i < 3; i++) {
				int buttonX = x + 66 + 53 * i;

				// Each tab touch id is (20 << 14) | tab index, and all three map the PLUS key.
				surface.GameView.AddTouch(g, 3, buttonX, y + 20 + 6, 54, 25, (20 << 14) | i, kairo.unity.surface.TouchOption.Create().Margin(0, 0, 30, 0).Keys(kairo.unity.ui.Key.PLUS));
			}

			// 矢印
			surface.GameView.AddTouch(g, 18, cx + 10 - loopCounter_ % 20 / 5 - 5, y + 31 + 4, apdat_.resCom_.seb[5], 3, 16, kairo.unity.surface.TouchOption.Create().Margin(50, -10, 20, 0));
			surface.GameView.AddTouch(g, 18, cx + 164 - 10 + loopCounter_ % 20 / 5, y + 31 + 4, apdat_.resCom_.seb[5], 1, 18, kairo.unity.surface.TouchOption.Create().Margin(-10, 50, 20, 0));

			// 選択中のもの
			int x1 = (select_ - scrollValue_ * 2) % 2;
			int y1 = (select_ - scrollValue_ * 2) / 2;
			apdat_.resCom_.seb[0].Draw(g, x + 135 + 78 * x1, 80 + 54 * y1 - 2, apdat_.resCom_.img, -1);

			// The window ends before the title bar, and the origin is saved and set to zero so the
			// bar is placed in screen space at the bottom of the game view.
			view_.EndWindow();

			int originX = g.GetOriginX();
			int originY = g.GetOriginY();

			g.SetOrigin(0, 0);
			int y2 = view_.GetGameHeight();

			// タイトルバー
			y = y2 - 14;
			apdat_.resGame_.DrawSebAnchor(g, 0, y2, TYPE_LEVELUP_MACHINE_PARTS, 64);
			g.PushFont(10);

			// select_ is used here directly as an index into the current category's list.
			if(select_ < buildList_[buildCategory_].Length) {
				int[] a = buildList_[buildCategory_][select_];
				string label = string.Empty;
				// -1 means no price: the removal entry keeps it, the relocation entry shows 0 and
				// chip entries show buildCost_.
				int cost = -1;		// 構築コスト
				int cost2 = -1;		// 維持コスト
				data.ChipModel chipModel = null;
				if(a[0] == -1) {
					label = "撤去";
				}
				else if(a[0] == -2) {
					label = "更换配置";
					cost = 0;
				}
				else {
					chipModel = apdat_.chipModels_[a[1]];
					label = chipModel.name_;
					cost = chipModel.buildCost_;
					cost2 = chipModel.upkeepCost_;
				}

				g.SetColor(255, 255, 255);
				g.DrawString(label, 8, y);	   // ItemName
				if(cost != -1) {
					int addX = 8 * 28;

					g.SetColor(255, 255, 255);
					// 所持金と比較して不足していたら文字部分を赤色にして表示
					if(!apdat_.CheckMoney(cost)) {
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(200, 0, 0));
					}
					g.DrawString(MyFormBase.YEN(cost), view_.GetGameWidth() - 8, y, 4);
				}
			}

			g.PopFont();
			// The saved origin is restored so later drawing keeps its window coordinates.
			g.SetOrigin(originX, originY);
		}

		private void TYPE_STORE_Draw(kairo.unity.ui.Graphics g) {
			int x = 27 * 8 + 2;
			int y = 26 * 8;

			// Only TYPE_STORE animates: y eases from one tenth of its value toward the full value
			// as frame_ grows.
			if(type_ == TYPE_STORE) {
				// 開く時は、高さの 1/10 からイージングで広がる
				y = kairo.unity.graph.Graph.Easing(y / 10, y, 5, frame_, 80);
			}

			// ウィンドウ部分描画
			string title = type_ == TYPE_STORE ? "持有物" : "无法放进仓库中的持有物";
			if(type_ == TYPE_EVOLUTION_SELECT) {
				title = "进化选择";
			}
			// pos holds the window geometry used below; pos[3], pos[0], pos[4] and pos[6] - pos[0]
			// give the list's left, top, width and height.
			int[] pos = DrawWindow(g, x, y + 0, title, 1 + 6 + 1, 24, 21, 4);

			// 倉庫が開き終わるまで待機
			if(type_ == TYPE_STORE && frame_ < 5) {
				return;
			}

			int currentPage = dataTable_[page_].Id;
			System.Collections.Generic.List<game.DataPack> dataTablePackList = dataTable_[page_].List;

			// 描画する座標を決める
			x = pos[9] + 15;
			int x0;
			int x1 = pos[7];
			int y0 = GetBoxHeaderY(pos[6]);

			// The store and evolution-select modes show the swipe list; other modes draw a base
			// sprite and the collection time from store_ instead.
			if(type_ == TYPE_STORE || type_ == TYPE_EVOLUTION_SELECT) {
				// 下地を描画してスワイプリストを描画
				g.PushImageClip(pos[3] - 1, pos[0] + 1, pos[4] + 2, pos[6] - pos[0] - 1);
				apdat_.resCom_.DrawSeb(g, pos[3] - 1, pos[0] + 1, 111, 0);
				g.PopImageClip();

				g.PushClip(pos[3], pos[0], pos[4], pos[6] - pos[0]);
				swipeBox_.Draw(g, pos[3] - 1, pos[0], pos[4] + 2, pos[6] - pos[0], null);
				g.PopClip();

				DrawSwipeScroll(g, pos, swipeBox_);

			}
			else {
				// 下地部分を描画
				apdat_.resGame_.DrawSeb(g, pos[9], y0 - 4, TYPE_OFFER, 0);

				// 収集時間を表示
				string text = main.AppData.GetTimeTextUnit(store_.GetCollectTime(), true, 2, false, ' ');
				g.SetColor(60, 100, 200);
				g.DrawString(MyFormBase.LT("倉庫:", text), pos[9] + 25, y0);
			}

			// スクロールバーを描画
			DrawScroll(g, pos, dataTablePackList.Count, 6, 0, 131072);

			y = pos[6] + 8;

			int partsTouchY = -1;

			//	アイテムリスト描画
			for(int i = scrollValue_; i < scrollValue_ + 6; i++) {
				if(i >= dataTablePackList.Count) {
					break;
				}
				game.DataPack pack = dataTablePackList[i];
				bool selected = select_ == i;
				int rx = pos[7] - 10;		// 右端座標
				int rx2 = pos[7] - 10;		// 右端座標
				int color = selected ? main.AppData.COLOR_SELECT_TEXT : kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30);
				if(type_ == TYPE_EVOLUTION_SELECT) {
					// In evolution select, a row is greyed when opt_ is null or opt_[0] is not 0;
					// any row with num_ 0 or less is greyed as well.
					if(pack.opt_ == null || pack.opt_[0] != 0) {
						// 選択できないもの
						color = kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128);
					}
				}
				if(pack.num_ <= 0) {
					// 所有してないもの
					color = kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128);
				}

				if(selected) {
					x0 = x + 20;
					g.SetColor(main.AppData.COLOR_SELECT_BG);
					g.FillRect(x0 - 1, y - 1, rx - x0 + 2, 7 * 2);
				}

				kairo.unity.surface.TouchOption touchOption = null;
				// Parts rows, and every row in evolution select, get TouchOption 16; other rows
				// get none.
				if(pack.type_ == game.DataPack.TYPE_PARTS || type_ == TYPE_EVOLUTION_SELECT) {
					touchOption = kairo.unity.surface.TouchOption.Create(16);
				}
				surface.GameView.AddTouch(g, 11, x + 20 - 1, y - 1, rx - (x + 20) + 2, 7 * 2, 131072 | i, touchOption);

				// アイテムの種類ごとの情報
				int rank = -1;
				int level = -1;
				int weight = -1;
				bool isNew = false;
				switch(pack.type_) {
					// Cases 4, 1, 9 and 3 draw item, parts, kit and car rows; other types leave
					// the row blank apart from the touch area and marks.
					case 4:
						data.ItemData item = pack.Get<data.ItemData>();
						apdat_.DrawIcon(g, x, y - 2, item, true);
						g.PushFont(10);
						g.SetColor(color);
						g.DrawString(item.name_, x + 20, y + 1, 17);
						if(pack.num_ > 0 && item.IsUsable()) {
							int useX = x + 110;
							int useY = y - 1;
							int width = apdat_.resCom_.seb[TYPE_RIVALRACE_RESULT].GetBoundingRect()[2];
							int height = apdat_.resCom_.seb[TYPE_RIVALRACE_RESULT].GetBoundingRect()[3];

							// The use button is drawn half-blended while CheckTouch reports it
							// touched, and its touch area shares the row's id.
							bool opened = view_.CheckTouch(3, 131072 | i);

							if(opened) g.PushBlendMode(1, 255, 255, 255, 128);
							apdat_.resCom_.DrawSeb(g, useX, useY, TYPE_RIVALRACE_RESULT);
							if(opened) g.PopBlendMode();

							surface.GameView.AddTouch(g, 3, useX, useY, width, height, 131072 | i, kairo.unity.surface.TouchOption.Create().Keys(kairo.unity.ui.Key.SELECT).Margin(10, 10, 3, 3));
						}
						g.SetColor(color);
						g.DrawString(item.GetNumText(pack.num_), x1 - 10, y + 1, 4);
						// Drawing a row marks the item read; the NEW badge follows storeNew_.
						item.read_ = true;
						isNew = item.storeNew_;
						g.PopFont();
						break;
					case 1:
						// 部品
						game.Parts parts = pack.Get<game.Parts>();
						apdat_.DrawIcon(g, x, y - 2, parts, true, true, 50);
						g.PushFont(10);
						int tw = x + 20;
						// Mode 0 shows name, parts type and rarity/level; other modes clip the
						// name to 60 px and show performance columns.
						if(mode_ == 0) {
							g.SetColor(color);
							main.GraphicsExtensions.DrawString(g, pack, tw, y, 0);

							g.SetColor(60, 100, 200);
							g.DrawString(parts.GetPartsType().name_, x1 - 70, y, 2);

							if(parts.HasLevel()) {
								apdat_.DrawSebLevel(g, x1 - 32, y, parts.GetRare(), 4);
								apdat_.DrawLevel(g, x1 - 10, y, parts, parts.level_, 4);
							}
						}
						else {
							g.PushClip(tw, y - 2, 60, 7 * 2);
								g.SetColor(color);
								main.GraphicsExtensions.DrawString(g, pack, tw, y, 0);
							g.PopClip();

							data.PartsData pData = parts.GetData();
							int width = 45;
							x0 = x1 - 10 - width;
							// Performance columns are placed from the right edge leftward, 45 px
							// wide with 5 px gaps; the loop stops early when
							// DrawPartsPerfomanceInfo returns false.
							x0 -= (width + 5) * main.AppData.ClampMax(pData.displayPerformances_.Length - 1, 1);
							for(int j = 0; j < pData.displayPerformances_.Length; j++) {
								bool rc = DrawPartsPerfomanceInfo(g, x0, y, width, pData.displayPerformances_[j], parts, null, 10);
								if(rc == false) {
									break;
								}
								x0 += width + 5;
							}
						}
						if(apdat_.CheckWorkEvolution(pack)) {
							apdat_.DrawWorkEvolutionMark(g, pos[9] - 8, y - 3, pack, 0);
						}
						parts.GetData().read_ = true;
						isNew = parts.GetData().new_;
						g.PopFont();
						weight = parts.GetWeight();

						game.Car equipCar = parts.GetEquipCar();
						if(equipCar != null) {
							apdat_.DrawIcon(g, pos[9] - 6, y - 2, equipCar, true);
						}

						// Records only the first visible composable parts row while guide 24 is
						// visible, so one tap hint is drawn after the loop.
						if(partsTouchY == -1 && parts.IsCompose() && apdat_.IsTouchGuideVisible(24)) {
							partsTouchY = y;
						}
						break;
					case 9:
						// キットカー
						game.CarKit carKit = pack.Get<game.CarKit>();
						game.Car kitCar = carKit.GetCar();
						data.CarData kitCarD = kitCar.GetData();
						apdat_.DrawIcon(g, x, y - 2, carKit, true);
						g.PushFont(10);
						g.SetColor(color);
						g.DrawString(carKit.GetName(true), x + 20, y + 1, 17);
						g.SetColor(60, 100, 200);
						g.DrawString(carKit.GetBodyStyle().omit_, x1 - 70, y + 1, 2);
						x0 = x1 - TYPE_COMPOSE_EXECUTE;
						rank = carKit.GetRank();
						level = carKit.level_;
						kitCarD.read_ = true;
						isNew = kitCarD.new_;
						g.PopFont();
						weight = carKit.GetWeight();
					  break;
					case 3:
						// 車
						game.Car car = pack.Get<game.Car>();
						data.CarData carD = car.GetData();
						apdat_.DrawIcon(g, x, y - 2, car, true);
						g.PushFont(10);
						g.SetColor(color);
						g.DrawString(car.name_, x + 20, y + 1, 17);
						g.SetColor(60, 100, 200);
						g.DrawString(car.GetBodyStyle().omit_, x1 - 70, y + 1, 2);
						x0 = x1 - TYPE_COMPOSE_EXECUTE;
						rank = car.GetRank();
						level = car.level_;
						carD.read_ = true;
						isNew = carD.new_;
						g.PopFont();
						weight = car.GetWeight();
						break;
					default:
					  break;
				}
				// rank is set only by the kit and car cases, so only those rows get the rank
				// badge.
				if(rank != -1) {
					apdat_.resGame_.DrawSebAnchor(g, x1 - 30, y + 2, TYPE_SPONSOR_INTRODUCTION, 4);
					apdat_.resCom_.DrawSebAnchor(g, x1 - 10, y, 100, rank, 4);
				}
				if(apdat_.CheckWorkEvolution(pack)) {
					apdat_.DrawWorkEvolutionMark(g, pos[9] - 8, y + 14, pack, 64);
				}
				if(isNew) {
					apdat_.DrawNew(g, x - 6, y - 2, 0, 0.67f);
				}

				y += 20;
			}

			// 部品リストを閲覧した時、部品の情報からタップを誘導するように促す
			if(partsTouchY != -1) {
				apdat_.DrawTouchGuide(g, pos[9] + 20 * 6, partsTouchY + 5, 3);
			}

			{
				// 情報: 水平線、説明文
				y = pos[8] - 19;
				g.SetColor(main.AppData.COLOR_RULED_LINE);
				g.DrawLine(pos[9] + 2, y, pos[7] - 3, y, 1);

				y += 4;

				// 情報描画
				string explain = null;
				// Details are shown only when select_ is within the current page's list.
				if(0 <= select_ && select_ < dataTablePackList.Count) {
					if(dataTablePackList[select_].type_ == game.DataPack.TYPE_ITEM) {
						data.ItemData data2 = dataTablePackList[select_].Get<data.ItemData>();
						DrawItemInfo(g, pos[9] + 5, y, pos[10] - (5 * 2), data2);
						explain = data2.GetExplain();
					}
					else if(dataTablePackList[select_].type_ == game.DataPack.TYPE_PARTS) {
						game.Parts item2 = dataTablePackList[select_].Get<game.Parts>();
						// アイテム情報の部品表示なので、選択無し扱いで
						DrawPartsInfo(g, pos[9] + 5, y, pos[10] - (5 * 2), item2, null, false, 10);
						explain = item2.GetExplain();
					}
					else if(dataTablePackList[select_].type_ == game.DataPack.TYPE_KIT) {
						game.CarKit item2 = dataTablePackList[select_].Get<game.CarKit>();
						DrawCarKitInfo(g, pos[9] + 5, y, pos[10] - (5 * 2), item2, 5);
						explain = "使用零件制作新车";
					}
					else if(dataTablePackList[select_].type_ == game.DataPack.TYPE_CAR) {
						game.Car item2 = dataTablePackList[select_].Get<game.Car>();
						DrawCarInfo(g, pos[9] + 5, y, pos[10] - (5 * 2), item2, 5);
					}
				}

				// 説明文の表示
				y = GetBoxFooterY(pos[8]);
				g.SetColor(60, 100, 200);
				// Evolution select replaces the description with the selected entry's body style
				// or parts type, its grade amount and its point cost.
				if(type_ == TYPE_EVOLUTION_SELECT) {
					// 進化素材選択方式で開いた場合
					if(0 <= select_ && select_ < dataTablePackList.Count) {
						game.DataPack pack = dataTablePackList[select_];

						x1 = pos[9];
						g.PushFont(10);
						g.SetColor(60, 100, 200);
						if(pack.type_ == game.DataPack.TYPE_CAR || pack.type_ == game.DataPack.TYPE_KIT) {
							// 車体名を表示
							data.BodyStyleData bd = null;
							if(pack.type_ == game.DataPack.TYPE_CAR) {
								bd = pack.Get<game.Car>().GetBodyStyle();
							}
							else {
								bd = pack.Get<game.CarKit>().GetBodyStyle();
							}
							apdat_.DrawIcon(g, x1, y - 2, apdat_.skillData_[bd.masterly_]);
							g.DrawString(bd.name_, x1 + 20, y + 1);
						}
						else {
							// 部品名を表示
							data.PartsTypeData item = pack.Get<game.Parts>().GetPartsType();
							apdat_.DrawIcon(g, x1, y - 2, item);
							g.DrawString(item.name_, x1 + 20, y + 1);
						}

						int amount;
						int point;
						int cate = GetGrade(pack, out amount, out point);
						x1 = pos[7] - 90;
						g.SetColor(60, 100, 200);
						g.DrawString("为止", x1 + 11 - 1, y + 1);
						// An amount of 0 or less shows "--"; parts show a number and cars/kits a
						// sprite frame chosen by amount.
						if(amount <= 0) {
							g.SetColor(30, 30, 30);
							g.DrawString("--", x1, y + 1, 2);
						}
						else if(pack.type_ == game.DataPack.TYPE_PARTS) {
							apdat_.DrawNumImage(g, 178, ":", amount, string.Empty, x1, y, 0, 2);
						}
						else {
							apdat_.resCom_.DrawSebAnchor(g, x1, y, 133, amount, 2);
						}

						g.SetColor(60, 100, 200);
						g.DrawString("进化", x1 - 11, y + 1, 4);
						apdat_.resCom_.DrawSebAnchor(g, pos[7] - 30, y - 2, 45, 4);
						// point -1 hides the cost; the last argument is true when CheckPoint
						// rejects the point value.
						if(point != -1) {
							apdat_.DrawPointNum(g, pos[7] - 5, y, point, 4, !apdat_.CheckPoint(point));
						}
						g.PopFont();
					}
				}
				else if(explain != null) {
					g.DrawString2(explain, 120, y, 2);
				}
			}
		}
	}
}
