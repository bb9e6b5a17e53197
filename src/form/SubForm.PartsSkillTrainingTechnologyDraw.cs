/*
 * Draws several SubForm screens: part details, the skill level-up animation, the skill picker, the
 * mechanic training result and plan, the present box, and the technology evolution result and
 * picker. Every method paints from shared form state: list1_, ary1_, qlist1_, page_, select_,
 * scrollValue_, mode_ and switch1_, plus the chara_, skill_ and technology_ being shown. Most
 * methods start with DrawWindow and place everything relative to the returned int array. Animation
 * is driven by frame_, which the drawing code only reads, except in the training result, where
 * each draw advances the per-row counter in qlist1_. Rows and buttons register touch areas through
 * GameView.AddTouch; list rows use 131072 OR'ed with the row index.
 */
using System;


using kairo.unity;
using kairo.unity.form;
using kairo.unity.surface;
using kairo.unity.ui;
using kairo.unity.util;
using static kairo.unity.ui.Graphics;
using static main.AppData;
using static main.Util;


using surface;
using game.ui;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{

		////部品情報
		private void TYPE_PARTS_INFO_Draw(Graphics g)
		{
			// Below, the returned array is used as: index 9 left edge, 7 right edge, 10 inner
			// width, 6 content top, 8 content bottom.
			int[] wnd = DrawWindow(g, 198, 186, "部件情报", 0x8, 24, TYPE_MACINE_MENU, 0x4, page_, ary1_.Size(), 0, 0);
			// page_ indexes ary1_, and the cast requires that element to be a game.Parts.
			game.Parts parts = (game.Parts)ary1_.ElementAt(page_);
			data.PartsData data_ = parts.GetData();

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);
			int headerY = y;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(parts.GetData().GetPartsType().name_, wnd[9], headerY);
			g.SetColor(30, 30, 30);
			g.DrawString(parts.GetName(), 140, y, 2);
			y = wnd[6] + 5;

			g.PushFont(10);
			int xx = wnd[9] + 20;
			int py = wnd[6] + 20 + 10;
			int xx_ = 32;
			int py_ = 32;
			apdat_.DrawParts(g, xx + 16, py + 24, parts, 100, apdat_.GetDrawParts(false, true, true, false, true), true, false);

			int rowX = xx + xx_ + 20;
			int rowY = wnd[6] + 9;
			int valueX = rowX + 45;
			// The rarity badge and level number are drawn only for parts that have a level; the
			// grade row below is always drawn.
			if (parts.HasLevel())
			{
				apdat_.DrawSebLevel(g, xx, rowY - 2 + 1, parts.GetRare(), 0);
				apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, parts.level_, xx + xx_, rowY - 1, 0, 4);
			}
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("等级", rowX, rowY);
			apdat_.DrawGrade(g, valueX, rowY - 1, parts.GetData(), parts.grade_, 0);
			rowY += 14;
			// pans_ is indexed by performance type, not by row, so it must be long enough to hold
			// every type id found in performance_.
			int[] pans_ = parts.GetPerformances(null);
			// Rows 0 and 1 show the first two performance entries and row 2 is always weight. If
			// the data has only one performance, row 1 stays blank but rowY still advances, so
			// weight keeps its position.
			for (int q = 0; q < 3; q++)
			{
				if ((q < data_.performance_.Length) && (q < 2))
				{
					int type = data_.performance_[q][0];
					g.SetColor(TYPE_OFFER, 100, 200);
					// Types 12 through 15 share the grip label and are drawn by DrawPartsGrip
					// instead of as a plain number.
					if (type == 12 || type == 13 || type == 14 || type == 15)
					{
						g.DrawString("抓地性", rowX, rowY);
						DrawPartsGrip(g, valueX, rowY - 1, parts, 0, 0, 0.85714287f);
					}
					else
					{
						g.DrawString(data.PartsData.PERNAMES[type], rowX, rowY);
						int switch_ = 0;
						// list1_ holds the comparison values, indexed by type. A higher value on
						// this part gives 1 (blue) and a lower one gives -1 (red). For example,
						// list1_[type]=40 and pans_[type]=50 gives blue.
						if (list1_ != null)
						{ // 比較
							if (list1_[type] < pans_[type])
							{
								switch_ = 1;
							}
							if (list1_[type] > pans_[type])
							{
								switch_ = -1;
							}
						}
						// When parameter 5 of the type is 0, the sign flips so that a lower value
						// counts as better; the 40-versus-50 example then turns red.
						if (data.PartsData.GetPerformanceParam(type, 5) == 0)
						{
							switch_ = -switch_;
						}
						g.SetColor(30, 30, 30);
						if (switch_ == 1)
						{
							g.SetColor(0, 0, 255);
						}
						else if (switch_ == -1)
						{
							g.SetColor(255, 0, 0);
						}
						g.DrawString(pans_[type].ToString(), valueX, rowY);
					}
				}
				else if (q == 2)
				{ // 重量
					g.SetColor(TYPE_OFFER, 100, 200);
					g.DrawString("重量", rowX, rowY);
					int switch2 = 0;
					// parts_ is the weight reference. A heavier part gives -1 (red) and a lighter
					// one gives 1 (blue), and there is no inversion as there is for performances.
					if (parts_ != null)
					{
						if (parts_.GetWeight() < parts.GetWeight())
						{
							switch2 = -1;
						}
						else if (parts_.GetWeight() > parts.GetWeight())
						{
							switch2 = 1;
						}
					}
					g.SetColor(30, 30, 30);
					if (switch2 == 1)
					{
						g.SetColor(0, 0, 255);
					}
					else if (switch2 == -1)
					{
						g.SetColor(255, 0, 0);
					}
					g.DrawString(apdat_.GetWeight(parts.GetWeight(), 0), valueX, rowY);
				}
				rowY += 14;
			}

			// The explanation text is anchored 35 px above the content bottom, whatever the number
			// of rows above it.
			rowY = wnd[8] - 35;
			g.SetColor(30, 30, 30);
			g.DrawText(parts.GetExplain(), wnd[9] + 4, rowY, wnd[10] - 8, 2);

			if (apdat_.CheckWorkEvolution(parts))
			{
				apdat_.DrawWorkEvolutionMark(g, wnd[9] + 3, rowY - 2, data_, 0);
			}

			rowY = wnd[8] - 16;

			// 区切り線
			g.SetColor(COLOR_RULED_LINE);
			g.DrawLine(wnd[9] + 2, rowY - 4, wnd[7] - 3, rowY - 4, 1f);

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("装备", wnd[9] + 10, rowY);
			// An unequipped part shows dashes in place of the car icon and name.
			game.Car car = parts.GetEquipCar();
			rowX = wnd[9] + TYPE_TRAINING;
			if (car == null)
			{
				g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
				g.DrawString("--------", rowX + 20, rowY);
			}
			else
			{
				apdat_.DrawIcon(g, rowX, rowY - 4, car, true);
				g.SetColor(30, 30, 30);
				g.DrawString(car.name_, rowX + 20, rowY);
			}

			g.PopFont();

			rowY = wnd[8];
			g.SetColor(GetColorOfRGB(30, 30, 30));
			// The swipe box fills the space from the content bottom down to one pixel above
			// wnd[2], and each command is rendered through PartsCommandRender.
			swipeBox_.Draw(g, wnd[3], rowY, wnd[4], wnd[2] - rowY - 1, PartsCommandRender);
		}

		// 技能強化を表示する
		private void TYPE_LVUP_SKILL_Draw(Graphics g)
		{
			int[] wnd = DrawWindow(g, 203, 170, chara_.name_, 8, 8, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			int top = wnd[6] + 5;

			kairo.unity.ui.ResourceManager resources = resEvents_[2];
			// n and o are the width and height used to centre the tool graphic on x=120 and to
			// place the character inside it.
			int n = 179;
			int o = 80;
			//器具
			int toolX = 120 - n / 2;
			int toolY = wnd[6] + 4;

			resources.DrawSeb(g, toolX, toolY, 0, 0);
			int p = toolX + n / 2;
			int q = toolY + o - 5;
			apdat_.DrawChara(g, p, q, 3, apdat_.GetBodyFrame(3, frame_), chara_, 0, -1);
			int u = frame_;
			// The effect advances one frame every two draw frames and stops once u/2 reaches the
			// sequence's frame count.
			if (0 <= u && u / 2 < apdat_.resCom_.seb[TYPE_MEC_TRAINING_MEMBER].GetMaxFrame())
			{
				apdat_.resCom_.DrawSeb(g, p, q - 22, TYPE_MEC_TRAINING_MEMBER, u / 2);
			}
			// The key icon starts 12 frames later and eases upward 30 px over 8 frames.
			u -= 12;
			//キー
			if (0 <= u)
			{
				apdat_.DrawIcon(g, p - 7, q - 32 - kairo.unity.graph.Graph.Easing(0, 30, 8, u, TYPE_COMPOSE_EXECUTE), skill_);
			}

			// テキスト
			y = wnd[8] - 22 - 16; // 上

			u = frame_;
			// The clip grows 2 px per frame up to 28, revealing the text from the top. For
			// example, frame 5 shows 10 px and frame 14 onward shows it fully.
			int clipHeight = main.AppData.Clamp(u * 2, 0, 28); // 上
			g.ClipRect(0, y,
				view_.GetGameWidth(),
				clipHeight,
				true);
			String text = MyFormBase.LT("强化了\n『<co=60,100,200><0></co>』!!");

			// A current level of 0 means the skill is new, so the "learned" wording replaces the
			// "strengthened" one.
			if (chara_.skillLevels_[skill_.id_] == 0)
			{
				text = MyFormBase.LT("学会了\n『<co=60,100,200><0></co>』!!");
			}
			kairo.unity.ui.TextLayout.Draw(g, MyFormBase.LT(text, skill_.name_), wnd[9], y, wnd[10], 28, GetColorOfRGB(TYPE_SALE_CAR, TYPE_SALE_CAR, TYPE_SALE_CAR),
				4, 34);
			g.PopClip();
			// From frame 20 on, the OK command is enabled through switch1_ and value2_ is set to
			// 1.
			if (u >= 20)
			{
				value2_ = 1;
				switch1_ = true;
			}

			// 矢印
			y = GetBoxFooterY(wnd[8]);

			// Touch 2 is registered in both branches; only the visible command depends on
			// switch1_.
			if (switch1_)
			{ //14.11.4
				g.SetColor(0, 0, 0);
				DrawCommand(g, MyFormBase.LT("明白。"), TYPE_PARTS_INFO, y, 2, true, 10, false);
				surface.GameView.AddTouch(2);
			}
			else
			{ //14.11.4
				surface.GameView.AddTouch(2);
			}
		}

		// 技能強化を表示する（選択）
		private void TYPE_LVUP_SKILL_SELECT_Draw(Graphics g)
		{
			String s3 = "要学习哪个技能？";
			if (type_ == TYPE_SKILL_INFO)
			{
				s3 = chara_.name_ + "的技能";
			}
			int sy_ = 218;//高さいつもの
			// In info mode the window shrinks 18 px per row below nine, counting at least two
			// rows. For example, 4 skills gives 218-18*5=128 and 1 skill gives 218-18*7=92.
			if (type_ == TYPE_SKILL_INFO)
			{
				// 縮む
				sy_ -= 18 * (9 - main.AppData.ClampMin(list1_.Length, 2));
			}
			int[] wnd = DrawWindow(g, 218, sy_, s3, 8, 8, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);
			// Nine rows are visible; the 131072 tag matches the code OR'ed into each row's touch
			// id below.
			DrawScroll(g, wnd, list1_.Length, 9, 0, 131072);//15.7.14/z
			g.PushFont(10);
			y = wnd[6] + 8;
			int p = scrollValue_;
			// Draws rows scrollValue_ through scrollValue_+8, stopping early at the end of the
			// list.
			while (p < scrollValue_ + 9)
			{
				if (p >= list1_.Length)
				{
					break;
				}
				int selectType = -1;//選択中のタイプ
				if (p < list1_.Length)
				{
					selectType = list1_[p];
				}
				data.SkillData skillData = null;
				if (selectType != -1)
				{
					skillData = apdat_.skillData_[selectType];
				}
				g.SetColor(30, 30, 30);
				if (select_ == p)
				{//15.7.14/z
					g.SetColor(COLOR_SELECT_BG);
					g.FillRect(x, y - 1, wnd[7] - 10 - x + 1, 14);
					g.SetColor(COLOR_SELECT_TEXT);
				}
				// The touch id carries the list index in its low bits (131072|p), so a tap selects
				// the absolute row, not the visible slot.
				surface.GameView.AddTouch(g, 0xb, x, y - 1, wnd[7] - 10 - x + 1, 14, 131072 | p
					, kairo.unity.surface.TouchOption.Create(16));
				if (skillData != null)
				{
					// point is the current skill level, and nextP is the value for the next level,
					// where -1 means nothing is shown.
					int point = chara_.skillLevels_[skillData.id_];
					int nextP = skillData.GetLevelupData(chara_, point + 1);
					apdat_.DrawIcon(g, x, y - 1, skillData);
					g.DrawString(skillData.name_, x + 20, y + 1);// 11
					g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0, 0)); // #スケール
					int dx = wnd[7] - TYPE_OFFER;
					if (type_ == TYPE_SKILL_INFO)
					{
						dx = wnd[7] - 10;
					}
					if (point > 0)
					{
						apdat_.resCom_.DrawSebAnchor(g, dx - 10, y + 1 + 1, 50, 0, 4);
						apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, point, dx, y + 1 + 0.5f, 0, 4); // SP
					}
					if (type_ == TYPE_LVUP_SKILL_SELECT)
					{
						apdat_.resCom_.DrawSebAnchor(g, wnd[7] - 32, y - 2 + 1, 45, 4);
						if (nextP != -1)
						{
							// The number uses a different sprite set when nextP exceeds
							// save_.ints[21].
							int sebFrame = nextP > apdat_.save_.ints[21] ? TYPE_REPORT : TYPE_EVOLUTION_SELECT;
							apdat_.DrawNumImage(g, sebFrame, nextP, wnd[7] - 10, y + 1, 0, 4); // SP
						}
					}
					g.PopMatrix();
				}
				if (select_ == p)
				{
					apdat_.resCom_.seb[1].Draw(g, x - 10, y + 6, apdat_.resCom_.img, -1);
				}
				y += 18;
				g.SetColor(COLOR_LINE2);
				g.DrawLine(wnd[9] + 10, y - 4, wnd[7] - 10, y - 4, 1f);
				// When the next skill has a different type_, a thicker separator is drawn and y
				// shifts 1 px, grouping the skills by type.
				if (((p + 1) < list1_.Length) && (skillData.type_ != apdat_.skillData_[list1_[p + 1]].type_))
				{
					g.SetColor(COLOR_LINE3);
					g.FillRect(wnd[9] + 10, y - 3, wnd[10] - 20, 1);
					y++;
				}
				p++;
			}
			g.PopFont();

			// 説明
			y = GetBoxFooterY(wnd[8]);
			// The footer shows the explanation of the selected skill when select_ is inside the
			// list.
			if (select_ < list1_.Length && list1_[select_] != -1)
			{
				data.SkillData skill = apdat_.skillData_[list1_[select_]];
				g.SetColor(TYPE_OFFER, 100, 200);
				g.DrawString(skill.explain_, 120, y, 2);
			}
		}

		////機械師
		private void TYPE_MEC_TRAINING_RESULT_Draw(Graphics g)
		{
			// Drawing happens only while this form is on top.
			if (!apdat_.IsTopForm(this)) // 14.11.10
			{
				return;
			}

			// Each trainee adds 17 px; three trainees give 98+51=149.
			int height = 98 + qlist1_.Length * 17; // 高さ増減
			int[] wnd = DrawWindow(g, 203, height, "教育完毕", 8, 8, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);
			int select = eventIds_[page_];
			kairo.unity.ui.Seb myseb = resEvents_[select].seb[0];
			myseb.DrawFrame(g, wnd[9] + 4, wnd[6] + 4, resEvents_[select].img, 1, -1);
			int sebHeight = myseb.GetBoundingRect(1)[3];

			for (int q = 0; q < qlist1_.Length; q++)
			{
				// Each qlist1_ row holds the character id at [0], the gain at [1] and an animation
				// counter at [3].
				int pID = qlist1_[q][0];
				data.Character chara_ = apdat_.characters_[pID];
				// Sprites are spaced 30 px apart and centred on TYPE_PARTS_INFO; with three
				// trainees the offsets are -30, 0 and +30.
				int charaX = TYPE_PARTS_INFO - (qlist1_.Length - 1) * 30 / 2 + q * 30;
				int charaY = wnd[6] + 4 + sebHeight - 2 + 0;
				int sebId = 12;
				int gain = qlist1_[q][1];
				if (mode_ == 3)
				{
					sebId = 10;
				}
				apdat_.DrawChara(g, charaX, charaY, sebId, apdat_.GetBodyFrame(sebId, frame_), chara_, 0, -1);
			}
			g.PushFont(10);

			y = wnd[6] + sebHeight + 11;// 範囲長方形の高さ +
			int listTop = y;
			//テキスト
			for (int q = 0; q < qlist1_.Length; q++)
			{
				int[] row = qlist1_[q];
				int charaId = qlist1_[q][0];
				data.Character chara = apdat_.characters_[charaId];
				if (q != 0)
				{
					g.SetColor(COLOR_LINE2);
					g.DrawLine(wnd[9] + 5, y - 4, wnd[7] - 5, y - 4, 1f);
				}
				apdat_.DrawChara(g, x + 7, y + 13, 0, 2, chara, 0, -1);
				int rowX = x + 20;
				int rowY = y;
				int w = 30;
				g.SetColor(0, 0, 0);
				g.DrawText(chara.omit_, rowX, rowY, w, 0);
				rowX += w + 5;
				int bounce = 0;
				// A positive counter makes the level number bounce and, below, plays the shine
				// frames.
				if (qlist1_[q][3] > 0)
				{
					bounce = main.Util.Easing2(0, 3, 3, qlist1_[q][3] - 2, TYPE_COMPOSE_EXECUTE);
				}
				g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0, 0)); // #スケール
				apdat_.resCom_.DrawSeb(g, rowX, y - 0.5f + 1, 50);
				apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, chara.level_, rowX + 30, rowY - bounce, 0, 4);
				g.PopMatrix();
				if (qlist1_[q][3] > 0)
				{
					int nY = qlist1_[q][3] - 1;
					if (nY < apdat_.resCom_.seb[TYPE_HEAD_SELECT].GetMaxFrame())
					{
						apdat_.resCom_.DrawSeb(g, rowX + 30 - 5, rowY + 3, TYPE_HEAD_SELECT, nY);//輝き
					}
					// Incrementing here makes each draw advance that row's bounce and shine by one
					// frame.
					qlist1_[q][3]++;
				}
				rowX += TYPE_TRAINING;
				w = wnd[7] - 10 - 24 - rowX;
				apdat_.DrawSebGauge(g, rowX, y + 1, w, TYPE_SPONSOR_PAY, chara.exp_, chara.GetNextExp(), 0, 3);
				rowX += w;
				// Mode 0 hides the gain. Mode 1 slides it in 3 px over 3 frames, and any other
				// mode shows it in place; a gain of 0 or less is never shown.
				if (mode_ != 0)
				{
					if (mode_ == 1)
					{
						rowX = kairo.unity.graph.Graph.Easing(rowX - 3, rowX, 3, frame_, TYPE_COMPOSE_EXECUTE);
					}
					if (row[1] > 0)
					{
						g.SetColor(GetColorOfRGB(0, 0, 255));
						g.DrawString("+" + row[1], rowX + 1, y);
					}
				}
				y += 17;
			}

			g.PopFont();
			g.SetColor(COLOR_LINE);
			// The outline spans from just above the first row to the last row's bottom, so its
			// height follows the number of trainees.
			g.DrawRect2(wnd[9] + 5, listTop - 4, wnd[10] - 10, y - (listTop - 4) - 3);

			y = GetBoxFooterY(wnd[8]);
			// Mode 3 is the finished state: it shows the completion message and the blinking
			// arrow, and registers touch 4.
			if (mode_ == 3)
			{
				g.SetColor(30, 30, 30);
				g.DrawString2("教育完成了。", 120, y, 2);
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g, wnd[1] - 17, wnd[2] - 14, apdat_.resCom_.img, -1);
				surface.GameView.AddTouch(4);
			}
		}


		// 機械いじりのプラン
		private void TYPE_MEC_TRAINING_PLAN_Draw(Graphics g)
		{
			int[] wnd = DrawWindow(g, 202, TYPE_FRIEND_GIFT, LT("机械师的训练计划"), 8, 24, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);

			y = GetBoxHeaderY(wnd[6]);
			x = wnd[9] + 10;
			// The confirmation bubble is spoken by characters_[0].
			apdat_.DrawSideFukidashi(g, wnd[9] + 5, y + 1, wnd[10] - 10, apdat_.characters_[0], "要以此内容实施吗？");

			int line_ = 20;
			y = wnd[6] + 10;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("实施内容", x, y);
			// With no training chosen the name shows dashes.
			String text = training_ == null ? "--------" : training_.name_;
			g.SetColor(30, 30, 30);
			if (text != null)
			{
				g.DrawString(text, wnd[7] - 10, y, 4);
			}
			y += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("训练生", x, y);
			// One icon per trainee, 18 px apart and right-aligned so the last ends 16 px left of
			// wnd[7]-10. For example, 3 trainees start at wnd[7]-62.
			int iconsX = wnd[7] - 10 - 16 - 18 * (list1_.Length - 1);
			for (int q = 0; q < list1_.Length; q++)
			{
				int iconX = iconsX + q * 18;
				apdat_.resCom_.DrawSeb(g, iconX, y - 1, TYPE_LOTTERY, 0);
			}
			y += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("小时", x, y);
			g.SetColor(30, 30, 30);
			g.DrawString(apdat_.GetTimeString(0), wnd[7] - 10, y, 4);
			y += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("费用", x, y);
			g.SetColor(30, 30, 30);
			g.DrawString(YEN(1000), wnd[7] - 10, y, 4);

			y = GetBoxFooterY(wnd[2]);
		}

		////プレゼント
		private void TYPE_PRESENT_Draw(Graphics g)
		{
			// ベル
			kairo.unity.ui.ResourceManager res = resEvents_[2];
			int x = view_.GetGameWidth() / 2;
			int y = view_.GetGameHeight() / 2;
			res.DrawSeb(g, x, y, 1);

			// 箱
			int boxX = x;
			int boxY = y + 20;

			int boxFrame = 0;
			// list1_ supplies three frame thresholds: the drop length, the frame the box opens,
			// and the frame the item list appears.
			int dropFrames = list1_[0];
			int sebframe = list1_[1];
			int listStart = list1_[2];
			// まだフレーム
			if (frame_ < dropFrames)
			{
				// The box starts dropFrames px above its rest position and eases down over
				// dropFrames frames; with 10 it falls 10 px in 10 frames.
				boxY = kairo.unity.graph.Graph.Easing(boxY - dropFrames, boxY, dropFrames, frame_, 25);
			}
			// もう開いている
			if (frame_ >= sebframe)
			{
				boxFrame = 1;
			}

			// 豪華版
			for (int q = 0; q < apdat_.audienceGifts_.Count; q++)
			{
				int pdx = (int)apdat_.audienceGifts_[q][0];
				game.DataPack pack = (game.DataPack)apdat_.audienceGifts_[q][1];
				if (1 < pack.opt_.Length && pack.opt_[1] == 1)
				{
					boxFrame += 2;
					break;
				}
			}
			// 明滅
			int alpha = kairo.unity.graph.Graph.Easing(0, 255, 10, frame_, 0);
			g.SetRenderMode(1, alpha, 255 - alpha);
			apdat_.resCom_.DrawSeb(g, boxX, boxY - main.Util.Easing2(0f, 2f, 5f, frame_ - sebframe, 80f), 117, boxFrame);
			g.SetRenderMode();

			if (frame_ >= sebframe)
			{
				int openFrame = frame_ - sebframe;
				// The opening effect plays once, from sebframe until its last frame.
				if (0 <= openFrame && openFrame < apdat_.resCom_.seb[83].GetMaxFrame())
				{
					apdat_.resCom_.DrawSeb(g, boxX, boxY - 6, 83, openFrame);
				}
			}

			// お品書き
			if (frame_ >= listStart)
			{ // もう開いている
				int listFrame = frame_ - listStart;
				int listY = GameForm.VIEW_Y;
				int listHeight = view_.GetGameHeight() - GameForm.VIEW_Y - 20;
				DrawGetItemWindow(g, 0, listY, view_.GetGameWidth(), listHeight, listFrame, ary1_, false);
			}
			else
			{ // まだフレーム
				surface.GameView.AddTouch(3);
			}
		}

		////
		private void TYPE_TECHNOLOGY_LVUP_Draw(Graphics g)
		{
			if (!apdat_.IsTopForm(this)) // 14.11.10
			{
				return;
			}

			String tex = LT("科技进化完毕");
			apdat_.DrawWindow(g, 200, 170, 0, tex, 0, 0);
			apdat_.DrawBox(g, 25, 59, 212, 199);

			int j = eventIds_[page_];
			int top = 61 + 2 + 1;
			int frameX = 30;
			int frameW = 177;
			int frameH = 77;
			// 背景・囲い
			g.SetColor(68, 19, 21);
			// A dark red border one pixel outside the black backdrop.
			g.FillRect(frameX - 1, top - 1, frameW + 2, frameH + 2);
			g.SetColor(0, 0, 0);
			g.FillRect(frameX, top, frameW, frameH);

			// 技術データ
			int qiax;
			int picX = 29;
			int qivx = 61 + 2;
			int qixx = resEvents_[j].seb[0].GetBoundingRect(0)[2];
			int picH = resEvents_[j].seb[0].GetBoundingRect(0)[3];
			resEvents_[j].seb[0].DrawFrame(g, picX, qivx, resEvents_[j].img, 0, -1);
			int qizx = 61 + 42 + 34 - 3;
			int centerX = frameX + frameW / 2;
			// The owner, icon and effects are clipped to the backdrop until PopClip.
			g.PushClip(frameX, top, frameW, frameH);//クリッピング処理

			int ownerY = qizx - 3 + 5;
			// The owner's animation starts 10 frames late and is held at frame 0 until then.
			int ownerFrame = main.AppData.ClampMin(frame_ - 10, 0);
			apdat_.DrawOwner(g, centerX, ownerY, 28, apdat_.GetBodyFrame(28, ownerFrame), apdat_.owner_);
			// 輝き
			int alpha = kairo.unity.graph.Graph.Easing(0, 255, 3, frame_, 0);
			int iconY = ownerY - 35 - kairo.unity.graph.Graph.Easing(0, 15, 8, frame_, TYPE_COMPOSE_EXECUTE);
			g.SetRenderMode(1, alpha, 255 - alpha);
			apdat_.resCom_.DrawSebAnchor(g, centerX, iconY, 8, technology_.icon_, 2);
			g.SetRenderMode();
			// The effect starts at frame 10 and runs at half speed until its frames run out.
			if (frame_ >= 10)
			{
				qiax = (frame_ - 10) / 2;
				if (qiax < apdat_.resCom_.seb[TYPE_MEC_TRAINING_MEMBER].GetMaxFrame())
				{
					apdat_.resCom_.DrawSeb(g, centerX, iconY + 8, TYPE_MEC_TRAINING_MEMBER, qiax);
				}
			}
			// The shine starts after frame 19, with a small 3 px lift.
			if (frame_ > 19)
			{
				main.Util.DrawShine(g, centerX, iconY - 4 - kairo.unity.graph.Graph.Easing(0, 3, 3, frame_ - 19, TYPE_COMPOSE_EXECUTE), apdat_.resCom_.seb[TYPE_MEMBERLIST], 0, loopCounter_, 1f, TYPE_TRAINING, 1);
			}
			// 星と紙吹雪
			DrawConffetti(g, picX + 1, qivx + 1, qixx - 2, picH - 2);
			// クリッピング終了
			g.PopClip();
			top = 61 + 85;
			// The text is revealed 3 px per frame from frame 20, capped at TYPE_EVOLUTION_GROUP.
			qiax = frame_ - 20;
			int clipHeight = qiax * 3;
			if (clipHeight >= TYPE_EVOLUTION_GROUP)
			{
				clipHeight = TYPE_EVOLUTION_GROUP;
			}
			g.SetClip(28f, top, 182f, clipHeight);
			// テキスト
			int y = top;
			int width = 182;
			int height = 44;
			String text = LT("<co=3c64c8><0></co>的科技\n进化了!!", technology_.name_);
			if (text != null)
			{
				kairo.unity.ui.TextLayout.Draw(g, text, 28f, y, width, height, GetColorOfRGB(TYPE_TUNE_MACHINE, 35, TYPE_SCRAP), 4, 2);
			}

			// レベル
			qivx = top + 36;
			apdat_.resCom_.DrawSeb(g, 60, qivx - 3 + 1, 50, 0);
			// The old level (level_-1) is drawn only when it is not negative.
			if (technology_.level_ - 1 >= 0)
			{
				apdat_.DrawNumImage(g, 35, technology_.level_ - 1, 110, qivx - 1, 0, 4);//数字前
			}

			// 右
			for (qixx = 0; qixx < 3; qixx++)
			{
				apdat_.resCom_.DrawSeb(g, TYPE_PARTS_INFO + qixx * 8, qivx + 5, 17, 1);
			}
			apdat_.DrawNumImage(g, 35, technology_.level_, 152, qivx - 1, 0, 0);//数字後

			g.ClearClip();

			// 開始表示
			if (switch1_)
			{
				apdat_.resCom_.seb[4].Draw(g, 203, top + 55, apdat_.resCom_.img, -1);
			}


			surface.GameView.AddTouch(2);
		}
		////
		private void TYPE_TECHNOLOGY_Draw(Graphics g)
		{
			int[] wnd = DrawWindow(g, 218, 194, LT("要进化什么？"), 8, 24, 21, 4);

			int x = wnd[9] + 10;
			int y = GetBoxHeaderY(wnd[6]);
			// Item 200 is the consumable whose stock is shown in the header.
			data.ItemData itemData = apdat_.itemData_[200];

			y = GetBoxHeaderY(wnd[6]);
			x = wnd[9] + 10;

			// スクロール
			DrawScroll(g, wnd, list1_.Length, 6, 0, 0x20000);

			// 消耗物
			apdat_.resGame_.DrawSeb(g, wnd[9], y - 4, 124);
			g.PushFont(10);// 10
			apdat_.DrawIcon(g, wnd[9] + 5, y - 2.5f, itemData, false);
			apdat_.DrawNumImage(g, 95, itemData.GetStock(), wnd[9] + 38, y + 1, 1, 2);
			g.SetColor(255, 255, 255);
			main.Util.DrawStringShadow(g, "持有", wnd[9] + 75, y + 1, GetColorOfRGB(TYPE_OFFER, 100, 200), 4);
			g.PopFont();

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("消耗量", wnd[7] - 10, y, 4);
			// /消耗物
			int rowHeight = 21;
			// 部品の一覧表
			g.PushFont(10);
			y = wnd[6] + 11 - 3;
			for (int q = scrollValue_; q < scrollValue_ + 6; q++)
			{
				if (q >= list1_.Length)
				{
					break;
				}
				data.TechnologyData technolgyData = null;
				if (list1_[q] != -1)
				{
					technolgyData = apdat_.technologyData_[list1_[q]];
				}
				bool SELECT = select_ == q;
				int color = SELECT ? COLOR_SELECT_TEXT : GetColorOfRGB(30, 30, 30);
				// As in the skill list, the touch id carries the absolute list index.
				surface.GameView.AddTouch(g, 0xb, x + 20 - 1, y - 1, wnd[7] - 10 - (x + 20) + 2, 14, 131072 | q);
				if (technolgyData != null)
				{
					DrawTechnologyBar(g, wnd[9] + 6, y, technolgyData, SELECT, 0);
				}
				// 矢印
				if (select_ == q)
				{
					apdat_.resCom_.seb[1].Draw(g, x - 10, y + 6, apdat_.resCom_.img, -1);
				}
				y += rowHeight;
			}
			g.PopFont();

			// 説明文
			y = GetBoxFooterY(wnd[8]);
			// The footer shows the explanation of the technology selected in list1_.
			if (list1_[select_] != -1)
			{
				g.SetColor(30, 30, 30);
				g.DrawString(apdat_.technologyData_[list1_[select_]].explain_, 120, y, 2);
			}
		}

	}
}
