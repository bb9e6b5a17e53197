/*
 * Draws four SubForm screens: the member, offer, group-info and mechanic-training lists; the paint
 * selector; the car-analysis animation; and the upgrade-finished notice. Each method gets a rect
 * array from DrawWindow and places content by it. rect[9] and rect[7] serve as the left and right
 * edges, rect[6] as the top of the content area and rect[8] as its bottom. Rows, pages and
 * animation steps come from shared fields such as list1_, list2_, ary3_, page_, scrollValue_,
 * select_ and frame_. Touch regions are registered with GameView.AddTouch during drawing. Some
 * draws also change state: the training list rewrites ary3_, the offer list increments list3_, and
 * the upgrade screen advances frame_.
 */
namespace form
{
	using System;

	using Graph = kairo.unity.graph.Graph;
	using KairoMath = kairo.unity.math.KairoMath;
	using Graphics = kairo.unity.ui.Graphics;
	using MyFormBase = main.MyFormBase;
	using GameView = surface.GameView;
	using TouchOption = kairo.unity.surface.TouchOption;
	using JString = java.lang.JString;
	using JRunnable = java.lang.JRunnable;
	using Vector = java.util.Vector;
	using game;
	using main;
	using kairo.unity.ui;
	using kairo.unity.m3d4.util3d;

	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Draws one scrolling list for several form types, with the columns chosen by the current
		/// tab. Each entry of list1_ is a row: a non-negative value indexes apdat_.characters_, and
		/// a negative value marks an action row or a section band.
		/// </summary>
		void TYPE_MEMBERLIST_Draw(Graphics g)
		{
			// h and h2 size the window. Group info shortens h2 by 10, and mechanic training
			// lengthens it by 22 to leave room for the slot strip drawn near rect[8].
			int h = 218, h2 = 196;
			int ofsY = 8;
			int listNum = 7;
			String title = "";
			if (type_ == TYPE_MEMBERLIST || type_ == TYPE_GROUPINFO)
				title = "团队成员";
			else if (type_ == TYPE_MEC_TRAINING_MEMBER)
				title = "登录要教育的机械师";
			else
				title = "可签约的人才";

			if (type_ == TYPE_GROUPINFO)
			{
				h = 218;
				h2 = 196 - 10;
			}
			else if (type_ == TYPE_MEC_TRAINING_MEMBER)
			{
				h2 += 22;
				ofsY = 21;
			}
			else
				ofsY = 21;

			// In group info the page arrows step through apdat_.groups_ at position value1_, not
			// through tabs_.
			int page = page_;
			int pageMax = tabs_.Length;

			// チーム情報なら
			if (type_ == TYPE_GROUPINFO)
			{
				pageMax = apdat_.groups_.Length;
				page = value1_;
			}

			int[] rect = DrawWindow(g, h, h2, title, 8, 24, ofsY, 4, page, pageMax, 0, 0);
			int x = rect[9] + 10;
			int wy = GetBoxHeaderY(rect[6]);


			// The tab is always looked up through page_, even in group info where the arrows use
			// value1_.
			int currentTab = tabs_[page_];

			// チーム情報なら
			if (type_ == TYPE_GROUPINFO)
			{
				DrawScroll(g, rect, 2, 1, 0, 0x20000);
			}
			else
			{
				int allNum = list1_.Length;
				// With six entries whose first is a band (<= -10), the scrollbar counts five rows
				// against seven visible.
				if (list1_.Length + 1 == listNum && list1_[0] <= -10)
				{	// もし<=-10なら、空行なので行数を減らす
					allNum--;
				}

				DrawScroll(g, rect, allNum, listNum, 0, 0x20000);
			}

			wy = GetBoxHeaderY(rect[6]);

			apdat_.resCom_.DrawSebAnchor(g, x + 35, wy + 1, 50, 0, 0x04);
			g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));

			if (currentTab == 0)
			{
				g.DrawString("姓名", x + 40, wy);
			}
			else if (currentTab == 1)
			{
				g.PushFont(10);

				// メイン能力値描画
				for (int i = 0; i < data.Character.MAIN_STATUS.Length; ++i)
				{
					int s = data.Character.MAIN_STATUS[i];
					// Columns are right-aligned, 24 px apart, ending at rect[7]-10. With three
					// statuses, column 0 sits at rect[7]-58 and column 2 at rect[7]-10. Rows use
					// the same formula so values line up under these headers, which are shifted 5
					// px left.
					int sx = rect[7] - 10 - (data.Character.MAIN_STATUS.Length - i - 1) * 24;
					g.DrawString(data.Character.STATUSNAME[s], sx - 5, wy + 1, 2);
				}

				g.PopFont();
			}
			else if (currentTab == 2)
			{
				g.DrawString("姓名", x + 40, wy);
				g.DrawString("现在", rect[7] - 40, wy, 4);
				apdat_.resCom_.DrawSeb(g, rect[7] - 24, wy - 2, TYPE_RESEARCH_GROUP);
			}
			else if (currentTab == 3)
			{
				g.DrawString("姓名", x + 40, wy);

				// 所属チームが存在すれば
				if (arg1_ == 0 || arg1_ == 1)
					g.DrawString("签约金", rect[7] - 10, wy, 4);
			}
			else if (currentTab == 4)
			{
				g.DrawString("姓名", x + 40, wy);
				g.DrawString("费用", rect[7] - 10, wy, 4);
			}
			else if (currentTab == 5 || currentTab == 6)
			{
				g.DrawString("技能", x + 40, wy);
			}


			// Rows start 6 px below the content top, and 4 px further down in group info.
			wy = rect[6] + 6;
			if (type_ == TYPE_GROUPINFO)
				wy += 4;

			if (list1_.Length == 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));

				if (type_ == TYPE_OFFERLIST)
					g.DrawString("没有人前来应募", 120, wy + 4, 0x02);
			}


			// idx1 is the first row drawn and idx2 the row that gets the cursor. In group info
			// drawing starts at row 0, select_ is one ahead of the row, and idxAdd adds that one
			// back into the touch id so a tap reports the same value as select_.
			int idx1 = scrollValue_;
			int idx2 = select_;
			int idxAdd = 0;
			if (type_ == TYPE_GROUPINFO)
			{
				idx1 = 0;
				idx2 = select_ - 1;
				idxAdd = 1;
			}

			int lwy = wy;

			// スクロールバー描画
			for (int i = idx1; i < scrollValue_ + listNum; ++i)
			{
				if (i >= list1_.Length)
					break;

				// カーソル描画
				if (idx2 == i && list1_[idx2] > -10 && select2_ == 0)
				{
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(x - 1, wy - 1, rect[7] - 10 - x + 2, 14);
				}

				TouchOption opt = TouchOption.Create().ExtendValues(0x150000);

				// 名前が存在するとき
				if (list1_[i] > -10)
				{
					// The touch id carries the row index in its low bits. For example, row 3 in
					// group info gives 0x020000 | 4.
					GameView.AddTouch(g, 11, x - 1, wy - 1, rect[7] - 10 - x + 2, 14, 0x020000 | (i + idxAdd), opt);
				}
				else
				{
					GameView.AddTouch(g, 11, x - 1, wy - 1, rect[7] - 10 - x + 2, 14, 0x020000 | (i + idxAdd), opt);
				}

				int id = list1_[i];

				// 署名・雇用
				if (id < 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0xff));

					if (id == -1)
					{	// 掲示する
						g.DrawString("与车手签约", rect[9] + 30, wy);
					}
					else if (id == -2)
					{	// 掲示する
						g.DrawString("雇用机械师", rect[9] + 30, wy);
					}
					else
					{	// 情報表示
						int lx1 = rect[9] + 2 + 5;
						int lx2 = rect[7] - 2 - 5;

						g.SetColor(Graphics.GetColorOfRGB(0xff, 0xff, 0xc8));
						g.FillRect(lx1, wy - 2, lx2 - lx1, 16);

						g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));

						// タイプ描画
						if (-10 >= id && id > -15)
							g.DrawString("车手", rect[9] + 30, wy);
						else if (-15 >= id && id > -20)
							g.DrawString("机械师", rect[9] + 30, wy);
						else if (id == -100 || id == -101)
							g.DrawString("团队", rect[9] + 30, wy);

						g.SetColor(Graphics.GetColorOfRGB(0x99, 0x99, 0x99));
						g.DrawLine(lx1, wy + 8 + 6, lx2 - 1, wy + 8 + 6, 1f);

						// The icon frame comes from the id's distance within its group of five.
						// -12 gives 12 % 5 - 1 = 1, while -10 and -15 give -1, so no icon is
						// drawn. -100 and -101 are forced to 0 and 1. An icon appears only when
						// more than one group exists, at frame team color * 3 + teamIcon.
						int teamIcon = -id % 5 - 1;

						if (id == -100)
							teamIcon = 0;

						if (id == -101)
							teamIcon = 1;

						if (teamIcon >= 0 && apdat_.groups_.Length > 1)
						{
							apdat_.resGame_.DrawSeb(g, lx2 - 14, wy - 2, 30, apdat_.teamData_[0].color_ * 3 + teamIcon);
						}
					}
				}
				else
				{
					data.Character chara = apdat_.characters_[id];

					// A non-negative id indexes apdat_.characters_, so each drawn row shows that
					// character's face and level.
					apdat_.DrawChara(g, x + 4 + 3, wy + 12, 0, 2, chara, 0, -1);

					// レベル描画
					apdat_.DrawNumImage(g, TYPE_ENTRY_LIST, chara.level_, x + 35, wy + 1, 0x02, 0x04);

					g.PushFont(10);
					int CHARA_Y = wy + 1;

					// 名前描画
					if (currentTab == 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
						g.DrawString(chara.name_, x + 40, CHARA_Y);

						// 契約してなければ残り期間をうすく表示
						if (chara.Check(4))
						{
							// Remaining contract_ is inserted into the "<0>日" template.
							g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));
							g.DrawString("剩余", rect[7] - 58, CHARA_Y, 4);

							g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
							g.DrawString(MyFormBase.LT("<0>日", chara.contract_), rect[7] - 10, CHARA_Y, 4);
						}
					}
					else if (currentTab == 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));

						// メイン能力値描画
						for (int i2 = 0; i2 < data.Character.MAIN_STATUS.Length; ++i2)
						{
							int s = data.Character.MAIN_STATUS[i2];
							int sx = rect[7] - 10 - (data.Character.MAIN_STATUS.Length - i2 - 1) * 24;
							g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));

							int val = chara.GetStatus(s);

							// 機械師で整備能力0なら-を表示
							if (chara.Check(8) && val == 0)
								g.DrawString("－", sx, CHARA_Y, 4);
							else
								g.DrawString(JString.ValueOf(val), sx, CHARA_Y, 4);
						}
					}
					else if (currentTab == 3)
					{
						g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
						g.DrawString(chara.name_, x + 40, CHARA_Y);

						// フリーの人なら
						if (chara.GetContractCost() < 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0xff));
							g.DrawString("持有", rect[7] - 58, CHARA_Y, 4);
							g.DrawString(MyFormBase.YEN(-chara.GetContractCost()), rect[7] - 10, CHARA_Y, 4);
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));

							if (apdat_.save_.lngs[0] < chara.GetContractCost())
								g.SetColor(Graphics.GetColorOfRGB(0xff, 0, 0));

							g.DrawString(MyFormBase.YEN(chara.GetContractCost()), rect[7] - 10, CHARA_Y, 4);
						}
					}
					else if (currentTab == 4)
					{
						g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
						g.DrawString(chara.name_, x + 40, CHARA_Y);

						// num counts the filled slots in list2_ and adds one if a slot is still
						// free. With 2 of 4 filled, num is 3 and affordability is checked for 3 *
						// GetTrainingCost(), but only the per-person cost is printed.
						int num = 0;

						foreach (int chIdx in list2_)
						{
							if (chIdx != -1)
								++num;
						}

						if (num < list2_.Length)
							++num;

						int cost = num * building_.GetTrainingCost();

						g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));

						if (!apdat_.CheckMoney(cost))
							g.SetColor(255, 0, 0);

						g.DrawString(MyFormBase.YEN(building_.GetTrainingCost()), rect[7] - 10, CHARA_Y, 4);
					}
					else if (currentTab == 5 || currentTab == 6)
					{
						// スキル
						int[] sks = chara.GetSkillSlots();

						// The name appears only for the tab's skill: skill 0 on tab 5, skill 1 on
						// tab 6. On tab 5, skill 0's value sits at offset and skill 1's icon at
						// offset + 6. On tab 6, the first value sits at x+76 and the second skill
						// starts at x+82. After each skill the value column moves to rect[7]-10.
						int offset = rect[7] - 10 - 36 - 6;

						int sx = x + 40;
						int sx2 = offset; // 値の幅

						// 2つめなら同一行
						if (currentTab == 6)
							sx2 = sx + 36;

						// 各スキル描画
						for (int j = 0; j < sks.Length; ++j)
						{
							data.SkillData ski = apdat_.skillData_[sks[j]];

							// スキルアイコン描画
							apdat_.DrawIcon(g, sx, CHARA_Y - 2, ski);

							// 機械師の場合で整備スキルなら
							bool b = currentTab == 5 ? j == 0 : j == 1;

							// スキル名描画
							g.SetColor(30, 30, 30);
							if (b)
								g.DrawText(ski.name_, sx + 18, CHARA_Y, 60, 0);

							// レベル描画
							if (chara.skillLevels_[ski.id_] == 0)
							{
								g.DrawString("未学会", sx2, CHARA_Y, 4);
							}
							else
							{
								g.DrawString("Lv." + chara.skillLevels_[ski.id_], sx2, CHARA_Y, 4);
							}

							// 次の値へ
							sx = sx2 + 6;
							sx2 = rect[7] - 10;
						}
					}

					g.PopFont();

					// In the offer list, list3_ at the character's id is incremented on every draw
					// in which a new character is visible.
					if (chara.new_ && type_ == TYPE_OFFERLIST)
					{
						apdat_.resCom_.DrawSeb(g, x - 15 - 2, CHARA_Y + 4, 16);

						list3_[chara.id_]++;
					}
				}

				// カーソル描画
				if (idx2 == i && list1_.Length > 0 && list1_[idx2] > -10 && select2_ == 0)
				{
					apdat_.resCom_.seb[1].Draw(g, x - 10, wy + 6, apdat_.resCom_.img, -1);
				}

				// The 18 px row pitch must match the 18 used when effect start points are computed
				// from row indices.
				wy += 18;
			}

			int wy2 = 0;
			// The training strip sits 22 px above rect[8]. Its top y is kept in wy2 as the target
			// y of the flying faces.
			if (type_ == TYPE_MEC_TRAINING_MEMBER)
			{
				wy = rect[8] - 22;
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine(rect[9] + 2, wy, rect[7] - 3, wy, 1f);

				wy += 4;
				wy2 = wy;
				int cost = 0;

				// チケット枚数算出
				foreach (int chIdx in list2_)
				{
					// The displayed fee is the training cost times the number of filled slots.
					if (chIdx != -1)
						cost += building_.GetTrainingCost();
				}

				for (int j = 0; j < list2_.Length; ++j)
				{
					int x2 = rect[9] + 5 + j * 17;

					// While an ary3_ entry of kind 1 or 100 is still headed to slot j, that slot
					// stays drawn empty, so the face appears only once the effect entry is gone.
					bool bf = true;

					// エフェクトがあるかどうか
					for (int i2 = 0; i2 < ary3_.Size(); ++i2)
					{
						int[] av = (int[])ary3_.ElementAt(i2);

						if (av[0] == 1 || av[0] == 100)
						{
							if (av[1] == j)
								bf = false;
						}
					}

					// 枠だけ描画
					apdat_.resCom_.DrawSeb(g, x2, wy - 2, TYPE_LOTTERY, (bf && list2_[j] != -1) ? 1 : 0);

					if (list2_[j] != -1 && bf)
					{
						g.PushClip(x2, wy - 2, 16, 16);

						// 顔描画
						apdat_.DrawChara(g, x2 + 8, wy - 2 + 15, 0, 2, apdat_.characters_[list2_[j]], 0, -1);

						g.PopClip();
					}
				}

				g.SetColor(0x3c, 0x64, 0xc8);
				g.DrawString("费用", rect[7] - 68, wy, 4);

				g.SetColor(30, 30, 30);

				if (!apdat_.CheckMoney(cost))
					g.SetColor(255, 0, 0);

				g.DrawString(MyFormBase.YEN(cost), rect[7] - 5, wy, 4);
			}

			wy = GetBoxFooterY(rect[8]);

			// 右下に一言
			if (type_ == TYPE_MEMBERLIST || type_ == TYPE_OFFERLIST)
			{
				if (type_ == TYPE_OFFERLIST && list1_.Length == 0)
				{
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));
					g.DrawString("点击查看详细信息", 120, wy, 0x02);
				}
			}

			if (type_ == TYPE_MEC_TRAINING_MEMBER)
			{
				// 実行エフェクト描画
				for (int j = 0; j < ary3_.Size(); ++j)
				{
					// Each ary3_ entry is {kind, slot, row, step, steps, fromX, fromY, toX, toY}.
					// Kinds 100 and -100 are requests that become flights of kind 1 (row to slot)
					// or -1 (slot to row).
					int[] ary = (int[])ary3_.ElementAt(j);

					// 移動
					if (ary[0] == 100 || ary[0] == -100)
					{
						int px2 = x + 7;
						// Start y tracks the row on screen: row 5 with scrollValue_ 2 gives lwy +
						// 66.
						int py2 = lwy + (ary[2] - scrollValue_) * 18 + 12;

						int px3 = rect[9] + 5 + ary[1] * 18 + 8;
						int py3 = wy2;

						int dx = px3 - px2;
						int dy = py3 - py2;
						// Flight length grows with distance. A 250 px gap gives 4 + 2 = 6 steps.
						int n7 = 4 + (int)(FastMath.Sqrt(dx * dx + dy * dy) / 100.0f);

						if (ary[0] == 100)
						{
							// The flight is appended, so this same loop reaches it later. Removing
							// the request and decrementing j keeps the next element from being
							// skipped.
							ary3_.Add(new int[] { 1, ary[1], ary[2], 0, n7, px2, py2, px3, py3 });
						}
						else if (ary[0] == -100)
						{
							ary3_.Add(new int[] { -1, ary[1], ary[2], 0, n7, px3, py3, px2, py2 });
						}

						// 消去
						ary3_.RemoveElementAt(j);
						--j;
					}
					else if (ary[0] == 1 || ary[0] == -1)
					{
						float[] c = KairoMath.GetNormalVector2D(ary[5], ary[6], ary[7], ary[8]);
						Vector3D normal = new Vector3D(c[0], c[1], 0);
						normal.Normalize();
						// The Bezier control point is the midpoint pushed against the normal by 10
						// px per step, so a 6-step flight bows by 60 px.
						int mx = ary[5] + (ary[7] - ary[5]) / 2 + (int)(-normal.GetX() * 10 * ary[4]);
						int my = ary[6] + (ary[8] - ary[6]) / 2 + (int)(-normal.GetY() * 10 * ary[4]);

						int[] route = null;
						if (ary[0] == -1)
						{
							// The position runs from 0 to 4096 over ary[4] steps at step ary[3].
							// Reverse flights use a different curve mode.
							route = Graph.Bezier(ary[5], ary[6], mx, my, ary[7], ary[8], Graph.Easing(0, 4096, ary[4], ary[3], TYPE_COMPOSE_EXECUTE), null);
						}
						else
						{
							route = Graph.Bezier(ary[5], ary[6], mx, my, ary[7], ary[8], Graph.Easing(0, 4096, ary[4], ary[3], -80), null);
						}

						// Forward flights fade from 255 to 0 while growing from 0.5 to 1.1.
						// Reverse flights fade in and shrink.
						int a = Graph.Easing(255, 0, ary[4], ary[3], -80);
						float scale = Graph.Easing(0.5f, 1.1f, ary[4], ary[3], 80);

						if (ary[0] == -1)
						{
							a = Graph.Easing(0, 255, ary[4], ary[3], TYPE_COMPOSE_EXECUTE);
							scale = Graph.Easing(1.1f, 0.5f, ary[4], ary[3], -80);
						}

						// Blend, matrix and local coordinates are popped in the reverse order they
						// were pushed.
						g.PushBlendMode(1, 255, 255, 255, a);
						g.PushMatrix(Matrix.Scale(scale, scale, 0, 0));

						int x4 = route[0];
						int y4 = route[1];
						g.BeginLocalCoordination(ref x4, ref y4);

						int id2 = list1_[ary[2]];

						apdat_.DrawChara(g, x4, y4, 0, 2, apdat_.characters_[id2], 0, -1);

						g.EndLocalCoordination();
						g.PopMatrix();
						g.PopBlendMode();
					}
				}

				long time = 0;
				// 合計時間
				for (int j = 0; j < list2_.Length; ++j)
				{
					if (list2_[j] != -1)
						time += building_.GetTrainingTime();
				}

				int px = rect[9];
				int py = wy + 2;

				g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
				apdat_.resCom_.DrawSeb(g, px, py + 1, 94);
				g.PopMatrix();

				string s = AppData.GetTimeTextUnit(time, true, 2, false, ' ');

				g.PushFont(8);
				g.SetColor(255, 255, 255);
				g.DrawString(s, px + 7 + 1 + 0.5f, py + 0.5f);

				g.SetColor(0, 0, 0);
				g.DrawString(s, px + 7 + 1, py);
				g.PopFont();

				// ボタン描画
				g.SetColor(0, 0, 0);
				// The start button is highlighted and pressed when select2_ is 1.
				int[] rect2 = DrawCommand(g, "开始", 120, wy, 0x2, (select2_ == 1), 10, (select2_ == 1));
				GameView.AddTouch(g, 0x02, rect2[0], rect2[1], rect2[2], rect2[3], 0x150001, TouchOption.Create(256));
			}
		}


		/// <summary>
		/// list1_ holds team color indices and page_ picks one. The car preview, name and cost all
		/// follow that choice. The cost shows "----" when the car already has that color, and turns
		/// red when it exceeds save_.lngs[0].
		/// </summary>
		void TYPE_PAINT_Draw(Graphics g)
		{
			Car car = car_;

			int[] rect = DrawWindow(g, 154, 138, "涂装", 8, 8, 21, 4, page_, list1_.Length, 0, 0);
			int wy = GetBoxHeaderY(rect[6]);

			wy = rect[6] + 10;

			apdat_.DrawCar(g, 120, wy + 35, new game.paint.PaintCar(car, 2, 0, 0, 0).SetColor(list1_[page_]), 0, -1);

			// チーム名描画
			wy = rect[8] - 18 - 16;
			g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
			g.DrawString(AppData.TEAMCOLOR_NAME[list1_[page_]], 120, wy, 0x02);

			wy += 16;

			g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));
			g.DrawString("费用", 120 - 5, wy, 0x04);

			int cost = AppData.TEAMCOLOR_COST[list1_[page_]];

			g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
			if (car.color_ == list1_[page_])
			{
				g.DrawString("----", 120 + 5, wy);
			}
			else
			{
				if (cost > apdat_.save_.lngs[0])
					g.SetColor(Graphics.GetColorOfRGB(0xff, 0x00, 0x00));

				g.DrawString(MyFormBase.YEN(cost), 120 + 5, wy);
			}

			wy = GetBoxFooterY(rect[8]);
			g.SetColor(Graphics.GetColorOfRGB(0x3c, 0x64, 0xc8));
			g.DrawString("点击进行涂装", 120, wy, 0x02);

			GameView.AddTouch(0x04, TouchOption.Create(0x02));
		}

		/**
		 * 分析赛车画面
		 */
		void TYPE_ANALYSIS_Draw(Graphics g)
		{
			if (!apdat_.IsTopForm(this))
				return;

			Car car = car_;

			// The animation is keyed to frame_. Before 45 "analyzing" is shown, before 50 the bare
			// car, and from 50 scrap flames advance one frame every two. From 54 parts fall inside
			// a clip, from 58 a result box rises while counting to value1_, and from 76 text is
			// revealed.
			int[] rect = DrawWindow(g, 203, 186, "分析赛车", 8, 24, 8, 4);
			int wy = GetBoxHeaderY(rect[6]);

			g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
			g.DrawString(car.name_, 120, wy, 0x02);

			// イベント画像描画
			int idx = eventIds_[page_];

			resEvents_[idx].seb[0].DrawFrame(g, rect[9] + 4, rect[6] + 4, resEvents_[idx].img, 0, -1);

			int pfy1 = rect[6] + 4 + 75;


			int imgIdx = 0;

			resEvents_[idx].DrawSeb(g, 120, pfy1 - 39, 1);

			// 部品描画
			int frame = frame_ - 54;
			if (frame >= 0)
			{	// 部品が降って来る

				// 矩形取得
				short[] rect2 = resEvents_[idx].seb[1].GetBoundingRect(0);

				g.PushClip(120 + rect2[0] + 3, pfy1 - 39 + rect2[1] + 3, rect2[2] - 6, rect2[3] - 6);

				int py2 = pfy1 - 39 + 24;

				apdat_.DrawKit(g, TYPE_PARTS_INFO, py2, kit_, 0.75f, true, true);

				g.PopClip();
			}

			// 素体描画
			if (frame_ < 50)
			{
				apdat_.DrawCar(g, 120, pfy1 - 39 + 24, new game.paint.PaintCar(car, 4, 0, 0, 0), 0, -1);
			}
			else
			{
				// 炎: 2frameに1つずつ増える
				imgIdx = (frame_ - 50) / 2;

				if (imgIdx < apdat_.resCom_.seb[TYPE_SCRAP].GetMaxFrame())
				{
					apdat_.resCom_.DrawSeb(g, 120, pfy1 - 39 + 24 - 12, TYPE_SCRAP, imgIdx);
				}
			}

			// 『完了』枠描画
			if (frame_ >= 58)
			{
				// 枠アニメ
				imgIdx = frame_ - 58;

				int ay = pfy1 - 30 + 10;

				if (imgIdx < 7)
				{
					// The box rises over 7 frames, starting at step 3 of a 10-step ease, then
					// settles back from -25 to 0. val counts from 0 to value1_ over 17 frames.
					ay += Graph.Easing(0, -25, 10, 3 + imgIdx, TYPE_COMPOSE_EXECUTE);
				}
				else
				{
					ay += Graph.Easing(-25, 0, 10, imgIdx - 7, -80);
				}

				int val = Graph.Easing(0, value1_, 17, imgIdx, 0);

				// 枠
				apdat_.resCom_.DrawSeb(g, 103, ay, 45);

				// 数値
				apdat_.DrawNumImage(g, 139, val, 103 + 20, ay + 2, 2, 0);
			}


			// 機械師表示
			if (list1_.Length > 0)
			{
				int id = list1_[0];

				int x2 = 133;
				int wy2 = pfy1 + 6 - 16;
				int imgNum = 40;
				int motion = 14;

				// For frames 0 to 19 the mechanic alternates frames 6 and 7 every 5 frames. For
				// frames 20 to 39 it shifts 29 px left and alternates frames 0 and 1. From 40 to
				// 64 it holds a still pose, and after 64 it plays body motion 10.
				if (frame_ < imgNum)
				{
					// 間にバウンドアニメ
					if (frame_ < imgNum / 2)
					{
						imgIdx = 6 + frame_ / 5 % 2;
					}
					else
					{
						x2 -= 29;
						wy2 += 4;
						imgIdx = 0 + frame_ / 5 % 2;
					}
				}
				else if (frame_ > 64)
				{
					// 夢中でうわー
					motion = 10;
					imgIdx = apdat_.GetBodyFrame(10, frame_ - 64);
					x2 -= 38;
					wy2 += 6;
				}
				else
				{
					motion = 10;
					imgIdx = 0;
					x2 -= 38;
					wy2 += 6;
				}

				apdat_.DrawChara(g, x2, wy2, motion, imgIdx, apdat_.characters_[id], 8, -1);
			}

			wy = pfy1 + 6;

			g.PushFont(10);

			// 文章描画
			int imgY = AppData.ClampMax((frame_ - 75) * 3, 48);
			if (imgY > 0)
			{
				g.SetClip(0, wy, 240, imgY);

				int cnt = 0;
				// Counts occupied parts slots and adds a note line when any are found.
				for (int i = 0; i < car.parts_.Length; ++i)
				{
					if (car.parts_[i] != null)
						++cnt;
				}

				string s = LT("<0>G", value1_);

				if (cnt > 0)
					s += "\n※将部件放回仓库了";

				TextLayout.Draw(g, s, rect[9] + 5, wy, rect[7] - rect[9] - 10, 44f, Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e), 4, 0x22);
				g.ClearClip();
			}

			if (frame_ < 45)
			{
				g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
				g.DrawString("分析中…", 120, wy + 22, 0x22);
			}

			g.PopFont();


			wy = GetBoxFooterY(rect[8]);

			if (mode_ == 1)
			{
				apdat_.resCom_.seb[4].Draw(g, rect[7] - 5, rect[2] - 5, apdat_.resCom_.img, -1);
			}

			GameView.AddTouch(0x04);
		}

		/**
		 * アップグレード終了表示
		 */
		void TYPE_UPGRADE_FINISH_Draw(Graphics g)
		{
			if (!apdat_.IsTopForm(this))
				return;

			String s = LT("建造完成");
			apdat_.DrawWindow(g, 200, 154, 0, s, 0, 0);

			apdat_.DrawBox(g, 25, 62, 212, 191);

			// 背景描画
			int idx = eventIds_[page_];

			resEvents_[idx].seb[0].DrawFrame(g, 20 + 0 + 5 + 4, 46 + 18 + 2, resEvents_[idx].img, 0, -1);

			// ☆ 完成時の表示

			int pax = 30;
			int pay = 46 + 18 + 3;
			int paw = 177;
			int pah = 78;

			// クリップ開始
			g.SetClip(pax, pay, paw, pah);

			frame_++;

			int ay1 = (frame_) * 3;
			if (ay1 >= 49)
				ay1 = 49;

			// クリップ
			g.SetClip(pax - 1, pay - 2, paw + 2, pah + 5);

			resEvents_[idx].DrawSeb(g, 120, pay + pah - 40, 1, 0);

			int[] rect2 = resEvents_[idx].seb[1].GetBoundingRect();

			g.PushClip(120 + rect2[0] + 3, pay + pah - 40 + rect2[1] + 3, rect2[2] - 6, rect2[3] - 6);

			int py2 = pay + pah - 24 - 11;

			apdat_.DrawChipModel(g, building_, TYPE_PARTS_INFO, py2, true);

			g.PopClip();
			g.ClearClip();

			// アニメエフェクト描画
			resEvents_[idx].DrawSeb(g, 60, 64 + 76, 2, loopCounter_ % resEvents_[idx].seb[2].GetMaxFrame());
			resEvents_[idx].DrawSeb(g, 180, 64 + 76, 2, loopCounter_ % resEvents_[idx].seb[2].GetMaxFrame());

			g.ClearClip();
			g.SetClip(28, 64 + 90, 182, ay1);

			// テキスト描画
			int wy2 = 64 + 90;
			int wh2 = 44;

			// The building name and level, joined by a tab, fill the single <0> slot of the
			// template.
			string s2 = LT("<co=3c64c8><0></co>的\n升级完成了!!",
				building_.GetName() + "\t" + building_.level_);
			if (s2 != null)
			{
				TextLayout.Draw(g, s2, 28, wy2, 182, wh2, Graphics.GetColorOfRGB(0x25, 0x23, 0x36), 0x04, 0x2);
			}

			g.ClearClip();

			if (frame_ >= 17)
			{
				apdat_.resCom_.seb[4].Draw(g, 203 + 0, 64 + 145 - 16, apdat_.resCom_.img, -1);
			}

			// 時間経過でyes
			GameView.AddTouch(0x02);
		}
	}
}
