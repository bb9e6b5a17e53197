/*
 * Draws the bodies of several modal sub-windows: gem slot editing, gems received from friends, the
 * qualification celebration, technology and building upgrade confirmations, and the owner profile.
 * Each method first calls DrawWindow and positions everything from the returned array: wnd[9] and
 * wnd[7] act as the left and right content edges, wnd[6] and wnd[8] as top and bottom, and wnd[10]
 * and wnd[11] as width and height. The methods read form state that is set before drawing, such as
 * list1_, ary1_, scrollValue_, page_ and the animation counters frame_ and loopCounter_. They also
 * register touch areas with numeric tags through GameView.AddTouch. Every PushBlendMode,
 * PushMatrix, PushClip and PushFont is paired with its pop inside the same method, so later
 * drawing starts from a clean state.
 */
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.ui;

using util = kairo.unity.util;
using apdat = main.AppData;
using system.friend;
using data;
using game.friend;
using game;


namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{

		////////////////////////////////////////
		// 宝珠編集
		/////////////////////////////////////////
		private void TYPE_FRIENDAUB_EDIT_Draw(Graphics g) {
			int[] wnd = DrawWindow(g, 223, 209, "使用宝珠", 8, 25, 8, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			int wx = wnd[9];
			// The stock of gem kind i is kept in save_.ints[101 + i]. A stock below 10 is drawn
			// dimmed, and the blend mode is popped straight after so that only that one icon is
			// affected.
			for (int i = 0; i < apdat_.aubItemData_.Length; i++) {
				int value = apdat_.save_.ints[101 + i];
				bool disabled = value < 10;
				if (disabled) {
					g.PushBlendMode(3, 0);
				}
				apdat_.DrawAubPoint(g, wx, y - 5, i, value, 0);
				if (disabled) {
					g.PopBlendMode();
				}
				wx += 25;
			}
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawText("点击孔洞!!", wx, y, wnd[7] - wx, 2);

			// list1_ holds indexes into aubBonusData_. Two boxes fit on a page, and scrollValue_
			// is the index of the first visible one.
			DrawScroll(g, wnd, list1_.Length, 2, 0, 0x20000);

			y = wnd[6] + 10;
			int ly = y;
			int bh = 64;
			int iy = bh + 11;
			// Every bonus uses a row width taken from the first bonus data entry, which gives two
			// rows of slots. For example, levelMax_ 8 gives iw 4, so slots 0-3 sit on the top row
			// and slots 4-7 below.
			int iw = apdat_.aubBonusData_[0].levelMax_ / 2;

			// At most two boxes are drawn, starting at scrollValue_. The break stops early when
			// the list runs out.
			for (int i = scrollValue_; i < scrollValue_ + 2; i++) {
				if (i >= list1_.Length) break;
				data.AubBonusData aubBonus = apdat_.aubBonusData_[list1_[i]];

				// The frame starts 4 px left of and above the text, reaches 6 px inside the right
				// edge, and is bh + 8 tall.
				int bx = x - 4;
				int by = y - 4;
				int bw = wnd[7] - 10 + 4 - bx;
				int bZw = y + bh + 4 - by;

				/////////////////////////////////////
				// 枠表示
				/////////////////////////////////////

				g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
				g.DrawRect2(bx, by, bw, bZw);
				g.SetColor(64, 64, 64);
				g.DrawRect2(bx + 1, by + 1, bw - 1, bZw - 1);
				g.SetColor(0, TYPE_RECONTRACT, TYPE_STATUS_HINT);
				g.FillRect(bx + 1, by + 1, bw - 2, bZw - 2);
				g.SetColor(202, 243, 103);
				g.FillRect(bx + 1, by + 1, bw - 2, 17);
				g.SetColor(202, 243, 103, TYPE_MATCHRACE_RESULT);
				g.FillRect(bx + 1, by + 1 + 17, bw - 2, 1);

				int ty = y;
				apdat_.resCom_.DrawSeb(g, x, ty - 1, 8, aubBonus.icon_);
				float value = aubBonus.GetValue();
				g.SetColor(30, 30, 30);
				// The percentage is shown as the integer part plus one truncated decimal digit.
				// For a value of 12.34, (int)(123.4) % 10 is 3, so the text reads "12.3%".
				g.DrawString("<co=60,100,200>" + aubBonus.name_ + "</co> + " + (int)value + "." + (int)(value*10) % 10 + "%", x + 18, ty);
				ty += 16;

				g.BeginGLRender(true);
				for (int j = 0; j < aubBonus.levelMax_; j++) {
					// A slot's column is j % iw at 23 px steps and its row is j / iw at 24 px
					// steps. Columns in the right half get 2 extra px. With iw 4 and j 6, the slot
					// lands at column 2 and row 1, so tx = x + 1 + 46 + 2.
					int tx = x + 1 + j % iw * 23;
					int tty = ty + 3 + j/iw * (24);
					if (j % iw >= iw/2) {
						tx += 2;
					}
					// The half-scale matrix wraps only the sprite and is popped before the touch
					// area is added.
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
					// A filled slot shows frame aubs_[j], and an empty slot shows the frame 3
					// higher.
					if (aubBonus.setup_[j]) {
						apdat_.resCom_.DrawSeb(g, tx, tty, TYPE_END, aubBonus.aubs_[j]);
					}else{
						g.PushBlendMode(3, 0);
						apdat_.resCom_.DrawSeb(g, tx, tty, TYPE_END, aubBonus.aubs_[j]+3);
					}
					g.PopMatrix();

					// Slots on the top row widen the third margin argument by 10, and slots on the
					// lower row widen the fourth instead.
					int tlx = 2;
					int tly = 2;
					if (j/iw == 0) {
						tlx += 10;
					}else{
						tly += 10;
					}
					// The tag ORs a fixed base with BitUtil.Join of the list position i and the
					// slot index j, so a hit carries both values.
					surface.GameView.AddTouch(g, 3, tx, tty, 22, 20, 1900544 | util.BitUtil.Join((byte)i, (byte)j), TouchOption.Create().Margin(1, 1, tlx, tly));
					if (!aubBonus.setup_[j]) {
						g.PopBlendMode();
					}
				}
				g.EndGLRender(false);

				y += iy;
			}

			// A second pass over the same visible boxes draws the placed gems from ary1_. It runs
			// after EndGLRender so they appear over the slot sprites.
			y = ly;
			for (int i = scrollValue_; i < scrollValue_ + 2; i++) {
				if (i >= list1_.Length) break;
				data.AubBonusData aubBonus = apdat_.aubBonusData_[list1_[i]];
				// Each ary1_ entry is an int[] holding bonus id, slot index, sprite set and frame.
				// Only entries whose id matches this box's bonus are drawn here.
				for (int j = 0; j < ary1_.Size(); j++) {
					int[] pos = (int[])ary1_.ElementAt(j);
					if (pos[0] != aubBonus.id_) continue;
					// This uses the same column and row arithmetic as the slot loop, plus 16,
					// because the slots begin 16 px below the box top (ty += 16).
					int px = x + 1 + pos[1] % iw * 23;
					int py = y + 3 + pos[1]/iw * 24 + 16;
					if (pos[1] % iw >= iw/2) {
						px += 2;
					}
					// Sprites from the TYPE_HEAD_SELECT set are placed half a pixel left and 4 px
					// higher than the other sets.
					if(pos[2] == TYPE_HEAD_SELECT)
						apdat_.resCom_.DrawSeb(g, px+11 - 0.5f, py+10-1, pos[2], pos[3]);
					else
						apdat_.resCom_.DrawSeb(g, px+11, py+10+3, pos[2], pos[3]);
				}
				y += iy;
			}
			y = GetBoxFooterY(wnd[8]);
		}

		////////////////////////////////////////
		// 宝珠取得
		/////////////////////////////////////////
		private void TYPE_FRIENDAUB_GET_Draw(Graphics g) {
			int[] wnd = DrawWindow(g, 203, TYPE_COMPENSATION, "获得宝珠", 8, 8, 8, 4);

			// The event picture is chosen by page_ through eventIds_.
			int id = eventIds_[page_];
			resEvents_[id].DrawSeb(g, wnd[9] + 4, wnd[6] + 4, 0);

			int sy = wnd[6] + 4 + TYPE_COMPOSE_CAR_SELECT;
			// The clip keeps the friend figures inside the window while they are drawn.
			g.PushClip(wnd[9] + 1, wnd[6], wnd[10] - 2, wnd[11]);
			int frame;
			MyFriend friend = MyFriend.GetInstance();
			GameFriendManager gfMng = GameFriendManager.GetInstance();
			// At most 15 friends are drawn. friendId_ is parsed with int.Parse, which throws on
			// text that is not numeric.
			for (int i = 0; i < friend.friendList_.Size() && i < 15; i++) {
				system.friend.ui.Friend f = (system.friend.ui.Friend)friend.friendList_.ElementAt(i);
				GameFriend gf = gfMng.Get(int.Parse(f.friendId_.Get()));
				// All friends share one frame, which runs 6 frames behind frame_ and is clamped at
				// 0.
				frame = apdat.ClampMin(frame_ + 6 - 6*2, 0);
				// Friends alternate sides of TYPE_PARTS_INFO and spread out by 15 px for each
				// pair. For example, i = 0 sits at -18, i = 1 at +18, i = 2 at -33 and i = 3 at
				// +33.
				int x = TYPE_PARTS_INFO;
				if (i % 2 == 0) {
					x -= 18 + 15 * (i/2);
				}else{
					x += 18 + 15 * (i/2);
				}
				apdat_.DrawOwner(g, x, sy-8, 28, apdat_.GetBodyFrame(28, frame), gf.owner_);
			}
			g.PopClip();

			// The player's figure runs 12 frames ahead of the friends (frame_ + 6 against frame_ -
			// 6).
			frame = apdat.ClampMin(frame_ + 6, 0);
			apdat_.DrawOwner(g, 120, sy, 28, apdat_.GetBodyFrame(28, frame), apdat_.owner_);

			for (int i = 0; i < qlist1_.Length; i++) {
				int frame1 = frame_ - 6;
				// Gems ease over 10 frames from the centre to evenly spaced slots 30 px apart.
				// With 3 gems the targets are -30, 0 and +30. The easing starts 6 frames after
				// frame_ begins, and the y offset falls from 25 to 0.
				float ax = TYPE_PARTS_INFO + Graph.Easing(0, -30 * (qlist1_.Length - 1) / 2 + i*30, 10, frame1, TYPE_COMPOSE_EXECUTE);
				float ay = wnd[6] + 25 + Graph.Easing(25, 0, 10, frame1, TYPE_COMPOSE_EXECUTE);
				if (frame1 < 0) continue;
				// Each qlist1_ entry holds a gem kind and a count, and the count is passed
				// multiplied by 10.
				apdat_.DrawAubPoint(g, ax, ay, qlist1_[i][0], qlist1_[i][1]*10, 34);
				frame1 -= 10;
				// Once the 10-frame move ends, the TYPE_HEAD_SELECT effect plays once until its
				// last frame.
				if (0 <= frame1 && frame1 < apdat_.resCom_.seb[TYPE_HEAD_SELECT].GetMaxFrame()) {
					apdat_.resCom_.DrawSebAnchor(g, ax, ay, TYPE_HEAD_SELECT, frame1, 34);
				}
			}

			int ly = wnd[6] + TYPE_GIFT;
			int lh = TYPE_TALENT_MENU;
			int textFrame = apdat.ClampMin(frame_ - 15, 0);
			// The message is revealed by a clip that grows 3 px per frame after frame 15, capped
			// at lh + 20.
			g.SetClip(wnd[9], ly - 10, wnd[10], apdat.ClampMax(textFrame * 3, lh + 20));
			string text = LT("获得了<co=60,100,200><0>个</co>\n宝珠!!", "" + value1_);
			if (text != null) {
				kairo.unity.ui.TextLayout.Draw(g, text, 
					wnd[9] + 5, ly, wnd[10] - 10, lh,
					Graphics.GetColorOfRGB(TYPE_TUNE_MACHINE, 35, TYPE_SCRAP), 4, 2);
			}
			g.ClearClip();

			// The close button and its touch area appear only while switch1_ is set.
			if (switch1_) {
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g, wnd[7] - 5, wnd[2] - 5, apdat_.resCom_.img, -1);
				surface.GameView.AddTouch(2);
			}
		}

		////////////////////////////////////////
		// 資格取得確認
		/////////////////////////////////////////
		private void TYPE_LICENSE_ACQUIRE_Draw(Graphics g) {
			int[] wnd = DrawWindow(g, 212, TYPE_CHINDON, "确认资格证", 8, 8, 8, 4);

			// The scene is the size of the bounding rect of society sprite 0, centred on
			// TYPE_PARTS_INFO, and gets a 1 px border.
			int width = apdat_.resSociety_.seb[0].GetBoundingRect()[2];
			int height = apdat_.resSociety_.seb[0].GetBoundingRect()[3];
			int x = TYPE_PARTS_INFO - width/2;
			int y = wnd[6] + 7;
			g.SetColor(TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT);
			g.FillRect(x-1, y-1, width+2, height+2);
		
			// There are two scene layouts depending on license_.Check(2). The first passes
			// charaPresident_ to DrawResident directly, while the second looks it up in
			// characters_.
			if (license_.Check(2)) {
				apdat_.resSociety_.DrawSeb(g, x, y, 0, 0);
				for (int i = 0; i < 3; i++) {
					// (loopCounter_ + i) / 4 % 2 toggles every 4 ticks. The + i offset keeps the
					// three sprites blinking out of step.
					apdat_.resSociety_.DrawSeb(g, x + TYPE_SHOP_SELECT + 20*i, y + TYPE_LOTTERY, 6, i*2 + (loopCounter_ + i)/4%2);
				}
				apdat_.resSociety_.DrawSeb(g, x + TYPE_MATCHRACE_RESULT, y + TYPE_DUMMY2, 2, 0);
				apdat_.DrawResident(g, x + 105, y + TYPE_MEC_TRAINING_SELECT, 0, loopCounter_%apdat_.resResident_.seb[0].GetMaxFrame(), license_.charaPresident_);
				apdat_.resSociety_.DrawSeb(g, x + TYPE_GRANDPRIX_LIST, y + TYPE_SKILL_INFO, 6, 12 + (loopCounter_ + 4)/11%2);
				apdat_.resGame_.DrawSeb(g, x + TYPE_DEVCAR_GROUP, y + TYPE_MEC_TRAINING_MEMBER, TYPE_LOGIN_NEWS, loopCounter_/4%2);
				int px = x + TYPE_LEVELUP_MACHINE_PARTS;
				int py = y + TYPE_MEC_TRAINING_MEMBER;
				// After a 5-frame delay the owner switches pose every 11 frames. The icon offset
				// follows the pose so it stays on the figure.
				int frame = apdat.ClampMin(frame_ - 5, 0)/11%2;
				apdat_.DrawOwner(g, px, py, 28, frame, apdat_.owner_);
				if (frame == 0) {
					px += 3;
					py -= 8;
				}else{
					px += 4;
					py -= 16;
				}
				apdat_.resCom_.DrawSebAnchor(g, px, py, TYPE_BUILD_UPGRADE, license_.icon_, 64);
			}else{
				apdat_.resSociety_.DrawSeb(g, x, y, 1, 0);
				for (int i = 0; i < 3; i++) {
					apdat_.resSociety_.DrawSeb(g, x + TYPE_PAWN_SHOP + 20*i, y + TYPE_DESIGNER_SELECT, 6, 6 + i*2 + (loopCounter_ + i)/4%2);
				}
				apdat_.resSociety_.DrawSeb(g, x + TYPE_LOGIN_BONUS, y + TYPE_DUMMY2, 3, 0);
				apdat_.DrawResident(g, x + 102, y + TYPE_MEC_TRAINING_MEMBER, 0, loopCounter_%apdat_.resResident_.seb[0].GetMaxFrame(), apdat_.characters_[license_.charaPresident_]);
				apdat_.resSociety_.DrawSeb(g, x + TYPE_LICENSE, y + TYPE_SKILL_INFO, 6, 14 + (loopCounter_ + 4)/11%2);
				apdat_.resGame_.DrawSeb(g, x + 50, y + TYPE_MEC_TRAINING_SELECT, TYPE_LOGIN_NEWS, loopCounter_/4%2);
				int px = x + TYPE_TUNEUPD_PARTS;
				int py = y + TYPE_MEC_TRAINING_MEMBER;
				int frame = apdat.ClampMin(frame_ - 5, 0)/11%2;
				apdat_.DrawOwner(g, px, py, 28, frame, apdat_.owner_);
				if (frame == 0) {
					px += 3;
					py -= 8;
				}else{
					px += 4;
					py -= 16;
				}
				apdat_.resCom_.DrawSebAnchor(g, px, py, TYPE_BUILD_UPGRADE, license_.icon_, 64);
			}
			DrawConffetti(g, x, y, width, height);

			int frame3 = frame_ - 5;
			if (frame3 >= 0) {
				// The title appears from frame 5, fading through a white blend from alpha 255 to 0
				// while its scale eases from 0.6 to 0.5. The blend is pushed only when alpha is
				// not 0, and the pop checks the same condition.
				int alpha = Graph.Easing(255, 0, 5, frame3, -80);
				if (alpha != 0) {
					g.PushBlendMode(1, 255, 255, 255, alpha);
				}
				float scale = Graph.Easing(0.6f, 0.5f, 2f, frame3, 80f);
				g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0, 0));
				apdat_.resSociety_.DrawSebAnchor(g, 120, y+15+2, 4, license_.id_, 34);
				apdat_.resSociety_.DrawSebAnchor(g, 120, y+32 + 15+2, 5, license_.id_, 34);
				g.PopMatrix();
				if (alpha != 0) {
					g.PopBlendMode();
				}
			}

			// The close button and its touch area appear only once 10 frames have passed.
			if (frame_ >= 10) {
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g, wnd[1] - 16, wnd[2] - 5, apdat_.resCom_.img, -1);
				surface.GameView.AddTouch(2);
			}
		}

		////////////////////////////////////////
		// 技術確認
		/////////////////////////////////////////
		private void TYPE_TECH_UPGRADE_Draw(Graphics g) {
			// itemData_[200] is the item spent on the upgrade. Its stock is compared with
			// GetLevelUpCost for both colouring and the button state.
			data.ItemData itemD = apdat_.itemData_[200];
			int[] wnd = DrawWindow(g, 218, 188, "确认进化内容", 8, 24, 32, 4, page_, list1_.Length, 0, 0);
			// The list scrolls in pages of 3 rows and is shown only when ary1_ has entries.
			if (ary1_.Size() > 0) {
				DrawScroll(g, wnd, ary1_.Size(), 3, 0, 0x20000);
			}

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(LT("<0>的科技", technology_.name_), 120, y, 2);

			int cy = wnd[6] + 14;
			int cy2 = cy;
			int ih = cy2 + 21;
			int cx = wnd[9] + 25;

			// The technology icon is drawn at double scale.
			g.PushMatrix(Matrix.ScaleTemporary(2, 2, 0, 0));
			apdat_.DrawIcon(g, cx, cy2-2, technology_);
			g.PopMatrix();

			int cx1 = cx + TYPE_UPGRADE_FINISH;
			cx = cx1 + TYPE_RESEARCH_GROUP;
			apdat_.resCom_.DrawSeb(g, cx1, cy2+1, 50, 0);
			// This shows the current level, a nudging arrow and the next level. The arrow moves 1
			// px every 5 ticks.
			apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, technology_.level_, cx-8, cy2+1, 0, 4);
			apdat_.resCom_.DrawSeb(g, cx-2.5f+loopCounter_/5%2, cy2+6, 5, 5);
			apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, technology_.level_+1, cx+8, cy2+1, 0, 0);

			apdat_.DrawIcon(g, cx1-1, ih-2, itemD, false);

			g.PushMatrix(Matrix.ScaleTemporary(1.14f, 1.14f, 0, 0));
			// The sprite set is picked by whether the stock covers the cost. The same set is used
			// for the cost and stock numbers.
			int pay = (itemD.GetStock() >= technology_.GetLevelUpCost()) ? TYPE_PAWN_SHOP : TYPE_FRIEND_INVITE;
			apdat_.resCom_.DrawSebAnchor(g, cx, ih+1, pay, 10, 2);
			apdat_.DrawNumImage(g, pay, technology_.GetLevelUpCost(), cx-8, ih+1, 0, 4);
			apdat_.DrawNumImage(g, pay, itemD.GetStock(), cx+8, ih+1, 0, 0);
			g.PopMatrix();

			cy += TYPE_MACINE_MENU;

			if (ary1_.Size() > 0) {
				g.PushFont(10);
				// Three rows are drawn: the top line in the ruled-line colour, the others grey.
				// Row i shows ary1_ entry scrollValue_ + i, which is an object[] holding a flag, a
				// DataPack and a text.
				for (int i = 0; i < 3; i++) {
					if (i == 0) {
						g.SetColor(apdat.COLOR_RULED_LINE);
					}else{
						g.SetColor(200, 200, 200);
					}
					g.DrawLine(wnd[9] + 2, cy, wnd[7] - 2, cy, 1);
					int index = scrollValue_ + i;
					if (index < ary1_.Size()) {
						object[] info = (object[])ary1_.ElementAt(index);
						DataPack data = (DataPack)info[1];
						// A DataPack of type 14 is shown with the icon of the skill named by its
						// BodyStyleData masterly_. Other types use their own icon.
						if (data.type_ == 14) {
							apdat_.DrawIcon(g, x, cy+5-2, apdat_.skillData_[data.Get<BodyStyleData>().masterly_]);
						}else{
							apdat_.DrawIcon(g, x, cy+5-3, data, 0);
						}
						// A flag of 1 adds a marker sprite over the icon.
						if ((int)info[0] == 1) {
							apdat_.resCom_.DrawSebAnchor(g, 
								wnd[9] + 10 + 19, cy+5-3+16, 
								TYPE_RACE_READY_RETRY, 0, 
								TYPE_DEVELOPED_PARTS);
						}
						string text = (string)info[2];
						g.SetColor(30, 30, 30);
						g.DrawString(text, x+20, cy+5);
					}
					cy += 19;
				}
				g.PopFont();
			}

			y = GetBoxFooterY(wnd[8]);
			int power = 1;
			// power is 3 when there is no building_ or the stock is short of the cost, and 1
			// otherwise.
			if (building_ == null || itemD.GetStock() < technology_.GetLevelUpCost()) {
				power = 3;
			}

			int[] btn = DrawButton(g, delegate(Graphics btnG, int btnX, int btnY, int btnW, int btnH) {
					btnG.PushFont(9);
					string text = "开始";
					btnG.SetColor(255, 255, 255);
					btnG.DrawStringBold(text, btnX + btnW/2, btnY+8, Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200), 2);
					btnG.PopFont();
				}, 
				TYPE_PARTS_INFO, y, apdat_.resGame_.seb[TYPE_ENTRY_RACE], 
				power, TYPE_TUNEUPD_MACHINE, view_.CheckTouch(3, 0x20000), 2);
			// The touch tag of the start button is the same one used by the building upgrade
			// window.
			surface.GameView.AddTouch(g, 2, btn[0], btn[1], btn[2], btn[3], 1310720);
		}

		////////////////////////////////////////
		// 建物アップグレード確認
		/////////////////////////////////////////
		private void TYPE_BUILD_UPGRADE_Draw(Graphics g) {
			// Without change entries, the window loses TYPE_MEMBER of height.
			int height = 189;
			if (ary1_.Size() <= 0) {
				height -= TYPE_MEMBER;
			}
			int[] wnd = DrawWindow(g, 218, height, "要进行升级吗？", 8, 8, 32, 4);

			// building_ is dereferenced unchecked, so it must be set before this window is drawn.
			data.ChipModel m = building_.model_;

			if (ary1_.Size() > 0) {
				DrawScroll(g, wnd, ary1_.Size(), 3, 0, 0x20000);
			}

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			int bx = wnd[9] + 2;
			int by = wnd[6] + 2;
			int headW = TYPE_COMPOSE_EXECUTE;
			int headH = TYPE_LEVELUP_MACHINE_PARTS;
			int by2 = by + headH-29-8;
			// Models covering 4 or more cells are drawn 10 px lower. The clip trims them to the
			// head box.
			if (m.sizeHeight_ * m.sizeWidth_ >= 4) {
				by2 += 10;
			}
			g.SetClip(bx, by, headW, headH);
			apdat_.DrawChipModel(g, building_, bx + headW/2, by2, true);
			g.ClearClip();

			int tx = bx + headW+10;
			int tx0 = tx;
			int y3 = wnd[6] + 8;
			tx += 50;
			int tx1 = tx + 5+5;
			int tx2 = tx1 + 8+5;

			g.PushFont(10);
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(building_.GetName(), tx0, y3+1);
			y3 += 16;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("等级", tx0, y3+1);
			apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, building_.level_, tx, y3+1, 0, 4);
			apdat_.resCom_.DrawSeb(g, tx1 + loopCounter_/5%2, y3+5, 5, 5);
			apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, building_.level_+1, tx2, y3+1, 0, 0);
			y3 += 16;
			// The effect row appears only when effOmit_ has text. It shows GetValue at the current
			// and the next level.
			if (m.effOmit_ != null && m.effOmit_.Length > 0) {
				g.SetColor(TYPE_OFFER, 100, 200);
				g.DrawString(m.effOmit_, tx0, y3+1);
				g.SetColor(30, 30, 30);
				g.DrawString(building_.GetValue(false, building_.level_), tx, y3+1, 4);
				apdat_.resCom_.DrawSeb(g, tx1 + loopCounter_/5%2, y3+5, 5, 5);
				g.DrawString(building_.GetValue(false, building_.level_+1), tx2, y3+1);
			}
			y3 += 16;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("费用", tx0, y3+1);
			g.SetColor(30, 30, 30);
			// The cost is drawn in red when CheckMoney reports that the money is not enough for
			// GetUpgradeCost(-1).
			if (!apdat_.CheckMoney(building_.GetUpgradeCost(-1))) {
				g.SetColor(255, 0, 0);
			}
			g.DrawString(YEN(building_.GetUpgradeCost(-1)), tx1, y3+1, 2);
			g.PopFont();

			if (ary1_.Size() > 0) {
				g.PushFont(10);
				// The change list starts right below the head box and uses the same three-row
				// layout as the technology window.
				y = by + headH;
				for (int i = 0; i < 3; i++) {
					if (i == 0) {
						g.SetColor(apdat.COLOR_RULED_LINE);
					}else{
						g.SetColor(200, 200, 200);
					}
					g.DrawLine(wnd[9] + 2, y, wnd[7] - 2, y, 1);
					int index = scrollValue_ + i;
					if (index < ary1_.Size()) {
						object[] info = (object[])ary1_.ElementAt(index);
						DataPack data = (DataPack)info[1];
						apdat_.DrawIcon(g, x, y+5-3, data, 0);
						string text = (string)info[2];
						g.SetColor(30, 30, 30);
						g.DrawString(text, x+20, y+5);
					}
					y += 19;
				}
				g.PopFont();
			}

			y = GetBoxFooterY(wnd[8]);
			int[] btn = DrawButton(g, delegate(Graphics btnG, int btnX, int btnY, int btnW, int btnH) {
					btnG.PushFont(9);
					string text = "开始";
					btnG.SetColor(255, 255, 255);
					btnG.DrawStringBold(text, btnX + btnW/2, btnY+8, Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200), 2);
					btnG.PopFont();
				}, 
				TYPE_PARTS_INFO, y, apdat_.resGame_.seb[TYPE_ENTRY_RACE], 
				1, TYPE_TUNEUPD_MACHINE, view_.CheckTouch(3, 0x20000), 2);
			surface.GameView.AddTouch(g, 2, btn[0], btn[1], btn[2], btn[3], 1310720);
		}

		////////////////////////////////////////
		// オーナー情報
		/////////////////////////////////////////
		private void TYPE_OWNER_INFO_Draw(Graphics g) {
			// The career supplies the title, name, special skill and explanation text.
			data.CareerData career = apdat_.owner_.GetCareer();

			int[] wnd = DrawWindow(g, 202, 186, career.call_ + "情报", 8, 8, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			apdat_.DrawOwner(g, wnd[9] + 25, wnd[6] + TYPE_TUNEUP_GROUP, 27, apdat_.GetBodyFrame(27, loopCounter_), apdat_.owner_);

			// There are two pages: scrollValue_ 0 shows friends and gems, and any other value
			// shows the career explanation.
			DrawScroll(g, wnd, 2, 1, 0, -1);

			g.PushFont(10);
			int px = wnd[9] + 50;
			y = wnd[6] + 10;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("经历", px, y);
			g.SetColor(30, 30, 30);
			g.DrawString(career.name_, px + 25, y);
			y += 14;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("特技", px, y);
			g.SetColor(30, 30, 30);
			g.DrawString(career.GetSKill().name_, px + 25, y);
			g.PopFont();

			y += 12;
			// The gauge is split into three segments of width iw, each covering 100 points. For
			// example, skillGauge_ 250 gives fills of 100, 100 and 50, and the third is eased to
			// about half of iw.
			int iw = (wnd[7] - 10 - px - 2)/3;
			int ix = px;
			apdat_.resGame_.DrawSeb(g, ix, y, TYPE_GRANDPRIX_LIST, 0);
			ix++;
			for (int i = 0; i < 3; i++) {
				int lnw = apdat.Clamp((int)apdat_.owner_.skillGauge_ - 100*i, 0, 100);
				apdat_.DrawSebRepeat(g, apdat_.resGame_, ix, y, TYPE_GRANDPRIX_LIST, 1, iw);
				if (lnw > 0) {
					apdat_.DrawSebRepeat(g, apdat_.resGame_, ix, y+1, TYPE_GRANDPRIX_LIST, 4+i, Graph.Easing(1, iw, 100, lnw, 0));
				}
				ix += iw;
				if (i==2) {
					apdat_.resGame_.DrawSeb(g, ix, y, TYPE_GRANDPRIX_LIST, 2);
				}else{
					apdat_.resGame_.DrawSeb(g, ix, y, TYPE_GRANDPRIX_LIST, 3);
				}
				ix++;
			}
			// The remaining time is the missing share of the gauge times GetSkillGaugeTime, minus
			// the time elapsed since skillTime_. For example, a max of 300, a gauge of 150 and a
			// time of 600000 give 300000 minus the elapsed ms.
			long t = (long)((owner_.GetSkillGaugeMax() - owner_.skillGauge_)*owner_.GetSkillGaugeTime()/owner_.GetSkillGaugeMax() - (apdat.GetTimeMillis() - owner_.skillTime_));
			apdat_.DrawTimeDigital(g, ix + 2, y + 4, t, 4);
			
			g.SetColor(apdat.COLOR_RULED_LINE);
			g.DrawLine(wnd[9] + 2, y+16, wnd[7] - 3, y+16, 1);
			if (scrollValue_ == 0) {
				for (int i = 0; i < ary1_.Size(); i++) {
					// Each entry holds an Owner, an x offset, a y offset and a frame. The frame is
					// written back increased by one on every draw, so the walk animation advances
					// once per draw.
					object[] fevents = (object[])ary1_.ElementAt(i);
					game.Owner owner = (game.Owner)fevents[0];
					int ax = TYPE_PARTS_INFO + (int)fevents[1];
					int ay = wnd[8] - 5 + (int)fevents[2];
					apdat_.DrawOwner(g, ax, ay, 28, apdat_.GetBodyFrame(28, (int)fevents[3]), owner);
					fevents[3] = (int)fevents[3] + 1;
				}
				g.PushFont(10);
				// When no friend figures exist, a hint message fills the space instead.
				if (ary1_.Size() == 0) {
					int ty = y + 32;
					kairo.unity.ui.TextLayout.Draw(g, "好友增多之后，\n能够获得宝珠。", 
						wnd[9], ty, wnd[10], wnd[8] - ty,
						Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200), 4, 34);
				}
				g.PopFont();

				g.PushFont(10);
				g.SetColor(255, 255, 255);
				g.DrawStringBold("友好的队伍", wnd[9] + 5, y + 23, Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
				g.PopFont();
				int pw = 22;
				int xx = wnd[7] - 4 - pw*3;
				int yy = y + 19;
				// The gem row is highlighted while touch type 3 is active. Its touch area spans
				// all three gems plus 10 px on the left.
				bool sel = view_.CheckTouch(3, 0);
				if (sel) {
					g.PushBlendMode(1, 255, 255, 255, 196);
				}
				for (int i = 0; i < 3; i++) {
					apdat_.DrawAubPoint(g, xx + i*pw, yy, i, apdat_.save_.ints[101+i], 0);
				}
				if (sel) {
					g.PopBlendMode();
				}
				surface.GameView.AddTouch(g, 3, xx - 10, yy, pw*3+10, TYPE_TRAINING, 0, TouchOption.Create(2).Keys(Key.SELECT));
			}else{
				int fontWidth = 8;
				// Seven ruled lines are spaced fontWidth + 3 = 11 px apart, and the block ends 4
				// px above wnd[8].
				y = wnd[8] - 4 - 7 * (fontWidth+1+2);
				g.PushFont(fontWidth);
				for (int i = 0; i < 7; i++) {
					int ly = y + i *(fontWidth+1+2) + fontWidth+1;
					g.SetColor(200, 200, 200);
					g.DrawLine(wnd[9] + 8, ly, wnd[7] - 8, ly, 1);
				}
				kairo.unity.ui.TextLayout.Draw(g, career.explain_, 
					x, y, wnd[7] - 8 - x, (fontWidth+1+2)*7, 
					Graphics.GetColorOfRGB(30, 30, 30), 3, 0);
				g.PopFont();
			}
			y = GetBoxFooterY(wnd[8]);
			for (int i = 0; i < 2; i++) {
				// Two buttons split the footer evenly. The first is greyed when the skill level is
				// 0, select_ marks the highlighted one, and the tags are 0x20000 | i.
				int[] btnArea = apdat_.GetEvenlyDivisionArea(wnd[3], wnd[1], 0, i, 2, true);

				g.SetColor(30, 30, 30);
				if (i==0 && apdat_.owner_.GetSkillLevel() == 0) {
					g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
				}
				string text = (i == 0) ? "使用特技" : "寻找好友";
				int[] btn = DrawCommand(g, text, btnArea[2], y, 2, select_ == i, 5, select_ == i);
				surface.GameView.AddTouch(g, 2, btn[0], btn[1], btn[2], btn[3], 0x20000 | i);
			}
		}
	}
}
