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
			int[] b_ = DrawWindow(g, 198, 186, "部件情报", 0x8, 24, TYPE_MACINE_MENU, 0x4, page_, ary1_.Size(), 0, 0);
			game.Parts parts = (game.Parts)ary1_.ElementAt(page_);
			data.PartsData data_ = parts.GetData();

			int qix = b_[9] + 10;
			int qiqx = GetBoxHeaderY(b_[6]);
			int qiy = qiqx;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(parts.GetData().GetPartsType().name_, b_[9], qiy);
			g.SetColor(30, 30, 30);
			g.DrawString(parts.GetName(), 140, qiqx, 2);
			qiqx = b_[6] + 5;

			g.PushFont(10);
			int xx = b_[9] + 20;
			int py = b_[6] + 20 + 10;
			int xx_ = 32;
			int py_ = 32;
			apdat_.DrawParts(g, xx + 16, py + 24, parts, 100, apdat_.GetDrawParts(false, true, true, false, true), true, false);

			int qibx = xx + xx_ + 20;
			int qiby = b_[6] + 9;
			int qibx2 = qibx + 45;
			if (parts.HasLevel())
			{
				apdat_.DrawSebLevel(g, xx, qiby - 2 + 1, parts.GetRare(), 0);
				apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, parts.level_, xx + xx_, qiby - 1, 0, 4);
			}
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("等级", qibx, qiby);
			apdat_.DrawGrade(g, qibx2, qiby - 1, parts.GetData(), parts.grade_, 0);
			qiby += 14;
			int[] pans_ = parts.GetPerformances(null);
			for (int q = 0; q < 3; q++)
			{
				if ((q < data_.performance_.Length) && (q < 2))
				{
					int type = data_.performance_[q][0];
					g.SetColor(TYPE_OFFER, 100, 200);
					if (type == 12 || type == 13 || type == 14 || type == 15)
					{
						g.DrawString("抓地性", qibx, qiby);
						DrawPartsGrip(g, qibx2, qiby - 1, parts, 0, 0, 0.85714287f);
					}
					else
					{
						g.DrawString(data.PartsData.PERNAMES[type], qibx, qiby);
						int switch_ = 0;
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
						g.DrawString(pans_[type].ToString(), qibx2, qiby);
					}
				}
				else if (q == 2)
				{ // 重量
					g.SetColor(TYPE_OFFER, 100, 200);
					g.DrawString("重量", qibx, qiby);
					int switch2 = 0;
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
					g.DrawString(apdat_.GetWeight(parts.GetWeight(), 0), qibx2, qiby);
				}
				qiby += 14;
			}

			qiby = b_[8] - 35;
			g.SetColor(30, 30, 30);
			g.DrawText(parts.GetExplain(), b_[9] + 4, qiby, b_[10] - 8, 2);

			if (apdat_.CheckWorkEvolution(parts))
			{
				apdat_.DrawWorkEvolutionMark(g, b_[9] + 3, qiby - 2, data_, 0);
			}

			qiby = b_[8] - 16;

			// 区切り線
			g.SetColor(COLOR_RULED_LINE);
			g.DrawLine(b_[9] + 2, qiby - 4, b_[7] - 3, qiby - 4, 1f);

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("装备", b_[9] + 10, qiby);
			game.Car car = parts.GetEquipCar();
			qibx = b_[9] + TYPE_TRAINING;
			if (car == null)
			{
				g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
				g.DrawString("--------", qibx + 20, qiby);
			}
			else
			{
				apdat_.DrawIcon(g, (float)qibx, (float)(qiby - 4), car, true);
				g.SetColor(30, 30, 30);
				g.DrawString(car.name_, qibx + 20, qiby);
			}

			g.PopFont();

			qiby = b_[8];
			g.SetColor(GetColorOfRGB(30, 30, 30));
			swipeBox_.Draw(g, b_[3], qiby, b_[4], b_[2] - qiby - 1, PartsCommandRender);
		}

		// 技能強化を表示する
		private void TYPE_LVUP_SKILL_Draw(Graphics g)
		{
			int[] b_ = DrawWindow(g, 203, 170, chara_.name_, 8, 8, 21, 4);

			int qix = b_[9] + 10;
			int qiqx = GetBoxHeaderY(b_[6]);

			int qiy = b_[6] + 5;

			kairo.unity.ui.ResourceManager resources = resEvents_[2];
			int n = 179;
			int o = 80;
			//器具
			int qilx = 120 - n / 2;
			int qily = b_[6] + 4;

			resources.DrawSeb(g, (float)qilx, (float)qily, 0, 0);
			int p = qilx + n / 2;
			int q = qily + o - 5;
			apdat_.DrawChara(g, p, q, 3, apdat_.GetBodyFrame(3, frame_), chara_, 0, -1);
			int u = frame_;
			if (0 <= u && u / 2 < apdat_.resCom_.seb[TYPE_MEC_TRAINING_MEMBER].GetMaxFrame())
			{
				apdat_.resCom_.DrawSeb(g, (float)p, (float)(q - 22), TYPE_MEC_TRAINING_MEMBER, u / 2);
			}
			u -= 12;
			//キー
			if (0 <= u)
			{
				apdat_.DrawIcon(g, (float)(p - 7), (float)(q - 32 - kairo.unity.graph.Graph.Easing(0, 30, 8, u, TYPE_COMPOSE_EXECUTE)), skill_);
			}

			// テキスト
			qiqx = b_[8] - 22 - 16; // 上

			u = frame_;
			int qiux = main.AppData.Clamp(u * 2, 0, 28); // 上
			g.ClipRect(0, (float)(qiqx),
				(float)(view_.GetGameWidth()),
				(float)(qiux),
				true);
			String text = MyFormBase.LT("强化了\n『<co=60,100,200><0></co>』!!");

			if (chara_.skillLevels_[skill_.id_] == 0)
			{
				text = MyFormBase.LT("学会了\n『<co=60,100,200><0></co>』!!");
			}
			kairo.unity.ui.TextLayout.Draw(g, MyFormBase.LT(text, skill_.name_), (float)(b_[9]), (float)(qiqx), (float)(b_[10]), 28, GetColorOfRGB(TYPE_SALE_CAR, TYPE_SALE_CAR, TYPE_SALE_CAR),
				4, 34);
			g.PopClip();
			if (u >= 20)
			{
				value2_ = 1;
				switch1_ = true;
			}

			// 矢印
			qiqx = GetBoxFooterY(b_[8]);

			if (switch1_)
			{ //14.11.4
				g.SetColor(0, 0, 0);
				DrawCommand(g, MyFormBase.LT("明白。"), TYPE_PARTS_INFO, qiqx, 2, true, 10, false);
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
			if (type_ == TYPE_SKILL_INFO)
			{
				// 縮む
				sy_ -= 18 * (9 - main.AppData.ClampMin(list1_.Length, 2));
			}
			int[] b_ = DrawWindow(g, 218, sy_, s3, 8, 8, 21, 4);

			int qix = b_[9] + 10;
			int qiqx = GetBoxHeaderY(b_[6]);
			DrawScroll(g, b_, list1_.Length, 9, 0, 131072);//15.7.14/z
			g.PushFont(10);
			qiqx = b_[6] + 8;
			int p = scrollValue_;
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
					g.FillRect(qix, qiqx - 1, b_[7] - 10 - qix + 1, 14);
					g.SetColor(COLOR_SELECT_TEXT);
				}
				surface.GameView.AddTouch(g, 0xb, qix, qiqx - 1, b_[7] - 10 - qix + 1, 14, 131072 | p
					, kairo.unity.surface.TouchOption.Create(16));
				if (skillData != null)
				{
					int point = chara_.skillLevels_[skillData.id_];
					int nextP = skillData.GetLevelupData(chara_, point + 1);
					apdat_.DrawIcon(g, qix, qiqx - 1, skillData);
					g.DrawString(skillData.name_, qix + 20, qiqx + 1);// 11
					g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0, 0)); // #スケール
					int dx = b_[7] - TYPE_OFFER;
					if (type_ == TYPE_SKILL_INFO)
					{
						dx = b_[7] - 10;
					}
					if (point > 0)
					{
						apdat_.resCom_.DrawSebAnchor(g, dx - 10, qiqx + 1 + 1, 50, 0, 4);
						apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, point, dx, qiqx + 1 + 0.5f, 0, 4); // SP
					}
					if (type_ == TYPE_LVUP_SKILL_SELECT)
					{
						apdat_.resCom_.DrawSebAnchor(g, b_[7] - 32, qiqx - 2 + 1, 45, 4);
						if (nextP != -1)
						{
							int sebFrame = nextP > apdat_.save_.ints[21] ? TYPE_REPORT : TYPE_EVOLUTION_SELECT;
							apdat_.DrawNumImage(g, sebFrame, nextP, b_[7] - 10, qiqx + 1, 0, 4); // SP
						}
					}
					g.PopMatrix();
				}
				if (select_ == p)
				{
					apdat_.resCom_.seb[1].Draw(g, (float)(qix - 10), (float)(qiqx + 6), apdat_.resCom_.img, -1);
				}
				qiqx += 18;
				g.SetColor(COLOR_LINE2);
				g.DrawLine(b_[9] + 10, qiqx - 4, b_[7] - 10, qiqx - 4, 1f);
				if (((p + 1) < list1_.Length) && (skillData.type_ != apdat_.skillData_[list1_[p + 1]].type_))
				{
					g.SetColor(COLOR_LINE3);
					g.FillRect(b_[9] + 10, qiqx - 3, b_[10] - 20, 1);
					qiqx++;
				}
				p++;
			}
			g.PopFont();

			// 説明
			qiqx = GetBoxFooterY(b_[8]);
			if (select_ < list1_.Length && list1_[select_] != -1)
			{
				data.SkillData skill = apdat_.skillData_[list1_[select_]];
				g.SetColor(TYPE_OFFER, 100, 200);
				g.DrawString(skill.explain_, 120, qiqx, 2);
			}
		}

		////機械師
		private void TYPE_MEC_TRAINING_RESULT_Draw(Graphics g)
		{
			if (!apdat_.IsTopForm(this)) // 14.11.10
			{
				return;
			}

			int qiwx = 98 + qlist1_.Length * 17; // 高さ増減
			int[] b_ = DrawWindow(g, 203, qiwx, "教育完毕", 8, 8, 21, 4);

			int qix = b_[9] + 10;
			int qiqx = GetBoxHeaderY(b_[6]);
			int select = eventIds_[page_];
			kairo.unity.ui.Seb myseb = resEvents_[select].seb[0];
			myseb.DrawFrame(g, b_[9] + 4, b_[6] + 4, resEvents_[select].img, 1, -1);
			int qiwr = myseb.GetBoundingRect(1)[3];

			for (int q = 0; q < qlist1_.Length; q++)
			{
				int pID = qlist1_[q][0];
				data.Character chara_ = apdat_.characters_[pID];
				int qix_ = TYPE_PARTS_INFO - (qlist1_.Length - 1) * 30 / 2 + q * 30;
				int qiy = b_[6] + 4 + qiwr - 2 + 0;
				int qivx = 12;
				int qiqr = qlist1_[q][1];
				if (mode_ == 3)
				{
					qivx = 10;
				}
				apdat_.DrawChara(g, qix_, qiy, qivx, apdat_.GetBodyFrame(qivx, frame_), chara_, 0, -1);
			}
			g.PushFont(10);

			qiqx = b_[6] + qiwr + 11;// 範囲長方形の高さ +
			int qiux = qiqx;
			//テキスト
			for (int q = 0; q < qlist1_.Length; q++)
			{
				int[] qlistQ = qlist1_[q];
				int qlistQ_op1 = qlist1_[q][0];
				data.Character chara = apdat_.characters_[qlistQ_op1];
				if (q != 0)
				{
					g.SetColor(COLOR_LINE2);
					g.DrawLine(b_[9] + 5, qiqx - 4, b_[7] - 5, qiqx - 4, 1f);
				}
				apdat_.DrawChara(g, qix + 7, qiqx + 13, 0, 2, chara, 0, -1);
				int qibx = qix + 20;
				int qiby = qiqx;
				int qiax = 30;
				g.SetColor(0, 0, 0);
				g.DrawText(chara.omit_, qibx, qiby, qiax, 0);
				qibx += qiax + 5;
				int qipr = 0;
				if (qlist1_[q][3] > 0)
				{
					qipr = main.Util.Easing2(0, 3, 3, qlist1_[q][3] - 2, TYPE_COMPOSE_EXECUTE);
				}
				g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0, 0)); // #スケール
				apdat_.resCom_.DrawSeb(g, qibx, qiqx - 0.5f + 1, 50);
				apdat_.DrawNumImage(g, TYPE_COMPOSE_EXECUTE, chara.level_, qibx + 30, qiby - qipr, 0, 4);
				g.PopMatrix();
				if (qlist1_[q][3] > 0)
				{
					int nY = qlist1_[q][3] - 1;
					if (nY < apdat_.resCom_.seb[TYPE_HEAD_SELECT].GetMaxFrame())
					{
						apdat_.resCom_.DrawSeb(g, qibx + 30 - 5, qiby + 3, TYPE_HEAD_SELECT, nY);//輝き
					}
					qlist1_[q][3]++;
				}
				qibx += TYPE_TRAINING;
				qiax = b_[7] - 10 - 24 - qibx;
				apdat_.DrawSebGauge(g, qibx, qiqx + 1, qiax, TYPE_SPONSOR_PAY, chara.exp_, chara.GetNextExp(), 0, 3);
				qibx += qiax;
				if (mode_ != 0)
				{
					if (mode_ == 1)
					{
						qibx = kairo.unity.graph.Graph.Easing(qibx - 3, qibx, 3, frame_, TYPE_COMPOSE_EXECUTE);
					}
					if (qlistQ[1] > 0)
					{
						g.SetColor(GetColorOfRGB(0, 0, 255));
						g.DrawString("+" + qlistQ[1], qibx + 1, qiqx);
					}
				}
				qiqx += 17;
			}

			g.PopFont();
			g.SetColor(COLOR_LINE);
			g.DrawRect2(b_[9] + 5, qiux - 4, b_[10] - 10, qiqx - (qiux - 4) - 3);

			qiqx = GetBoxFooterY(b_[8]);
			if (mode_ == 3)
			{
				g.SetColor(30, 30, 30);
				g.DrawString2("教育完成了。", 120, qiqx, 2);
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g, b_[1] - 17, b_[2] - 14, apdat_.resCom_.img, -1);
				surface.GameView.AddTouch(4);
			}
		}


		// 機械いじりのプラン
		private void TYPE_MEC_TRAINING_PLAN_Draw(Graphics g)
		{
			int[] qib_ = DrawWindow(g, 202, TYPE_FRIEND_GIFT, LT("机械师的训练计划"), 8, 24, 21, 4);

			int qix = qib_[9] + 10;
			int qiqx = GetBoxHeaderY(qib_[6]);

			qiqx = GetBoxHeaderY(qib_[6]);
			qix = qib_[9] + 10;
			apdat_.DrawSideFukidashi(g, qib_[9] + 5, qiqx + 1, qib_[10] - 10, apdat_.characters_[0], "要以此内容实施吗？");

			int line_ = 20;
			qiqx = qib_[6] + 10;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("实施内容", qix, qiqx);
			String text = training_ == null ? "--------" : training_.name_;
			g.SetColor(30, 30, 30);
			if (text != null)
			{
				g.DrawString(training_ == null ? "--------" : training_.name_, qib_[7] - 10, qiqx, 4);
			}
			qiqx += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("训练生", qix, qiqx);
			int qicx = qib_[7] - 10 - 16 - 18 * (list1_.Length - 1);
			for (int q = 0; q < list1_.Length; q++)
			{
				int qcx = qicx + q * 18;
				apdat_.resCom_.DrawSeb(g, qcx, qiqx - 1, TYPE_LOTTERY, 0);
			}
			qiqx += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("小时", qix, qiqx);
			g.SetColor(30, 30, 30);
			g.DrawString(apdat_.GetTimeString(0), qib_[7] - 10, qiqx, 4);
			qiqx += line_;

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("费用", qix, qiqx);
			g.SetColor(30, 30, 30);
			g.DrawString(YEN(1000), qib_[7] - 10, qiqx, 4);

			qiqx = GetBoxFooterY(qib_[2]);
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
			int qix = x;
			int qiqx = y + 20;

			int qibx = 0;
			int qiyx = list1_[0];
			int sebframe = list1_[1];
			int qicx = list1_[2];
			// まだフレーム
			if (frame_ < qiyx)
			{
				qiqx = kairo.unity.graph.Graph.Easing(qiqx - qiyx, qiqx, qiyx, frame_, 25);
			}
			// もう開いている
			if (frame_ >= sebframe)
			{
				qibx = 1;
			}

			// 豪華版
			for (int q = 0; q < apdat_.audienceGifts_.Count; q++)
			{
				int pdx = (int)apdat_.audienceGifts_[q][0];
				game.DataPack pack = (game.DataPack)apdat_.audienceGifts_[q][1];
				if (1 < pack.opt_.Length && pack.opt_[1] == 1)
				{
					qibx += 2;
					break;
				}
			}
			// 明滅
			int qidx = kairo.unity.graph.Graph.Easing(0, 255, 10, frame_, 0);
			g.SetRenderMode(1, qidx, 255 - qidx);
			apdat_.resCom_.DrawSeb(g, qix, qiqx - main.Util.Easing2(0f, 2f, 5f, frame_ - sebframe, 80f), 117, qibx);
			g.SetRenderMode();

			if (frame_ >= sebframe)
			{
				int qiyy = frame_ - sebframe;
				if (0 <= qiyy && qiyy < apdat_.resCom_.seb[83].GetMaxFrame())
				{
					apdat_.resCom_.DrawSeb(g, qix, qiqx - 6, 83, qiyy);
				}
			}

			// お品書き
			if (frame_ >= qicx)
			{ // もう開いている
				int qiyx_ = frame_ - qicx;
				int qiux = GameForm.VIEW_Y;
				int qiox = view_.GetGameHeight() - GameForm.VIEW_Y - 20;
				DrawGetItemWindow(g, 0, qiux, view_.GetGameWidth(), qiox, qiyx_, ary1_, false);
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
			int qiqx = 61 + 2 + 1;
			int qix = 30;
			int qiox = 177;
			int qipx = 77;
			// 背景・囲い
			g.SetColor(68, 19, 21);
			g.FillRect(qix - 1, qiqx - 1, qiox + 2, qipx + 2);
			g.SetColor(0, 0, 0);
			g.FillRect(qix, qiqx, qiox, qipx);

			// 技術データ
			int qiax;
			int qiwx = 29;
			int qivx = 61 + 2;
			int qixx = resEvents_[j].seb[0].GetBoundingRect(0)[2];
			int qiyx = resEvents_[j].seb[0].GetBoundingRect(0)[3];
			resEvents_[j].seb[0].DrawFrame(g, qiwx, qivx, resEvents_[j].img, 0, -1);
			int qizx = 61 + 42 + 34 - 3;
			int qibx = qix + qiox / 2;
			g.PushClip(qix, qiqx, qiox, qipx);//クリッピング処理

			int qicx = qizx - 3 + 5;
			int qimr = main.AppData.ClampMin(frame_ - 10, 0);
			apdat_.DrawOwner(g, qibx, qicx, 28, apdat_.GetBodyFrame(28, qimr), apdat_.owner_);
			// 輝き
			int qidx = kairo.unity.graph.Graph.Easing(0, 255, 3, frame_, 0);
			int qidr = qicx - 35 - kairo.unity.graph.Graph.Easing(0, 15, 8, frame_, TYPE_COMPOSE_EXECUTE);
			g.SetRenderMode(1, qidx, 255 - qidx);
			apdat_.resCom_.DrawSebAnchor(g, qibx, qidr, 8, technology_.icon_, 2);
			g.SetRenderMode();
			if (frame_ >= 10)
			{
				qiax = (frame_ - 10) / 2;
				if (qiax < apdat_.resCom_.seb[TYPE_MEC_TRAINING_MEMBER].GetMaxFrame())
				{
					apdat_.resCom_.DrawSeb(g, qibx, qidr + 8, TYPE_MEC_TRAINING_MEMBER, qiax);
				}
			}
			if (frame_ > 19)
			{
				main.Util.DrawShine(g, qibx, qidr - 4 - kairo.unity.graph.Graph.Easing(0, 3, 3, frame_ - 19, TYPE_COMPOSE_EXECUTE), apdat_.resCom_.seb[TYPE_MEMBERLIST], 0, loopCounter_, 1f, TYPE_TRAINING, 1);
			}
			// 星と紙吹雪
			DrawConffetti(g, qiwx + 1, qivx + 1, qixx - 2, qiyx - 2);
			// クリッピング終了
			g.PopClip();
			qiqx = 61 + 85;
			qiax = frame_ - 20;
			int qide2 = qiax * 3;
			if (qide2 >= TYPE_EVOLUTION_GROUP)
			{
				qide2 = TYPE_EVOLUTION_GROUP;
			}
			g.SetClip(28f, qiqx, 182f, qide2);
			// テキスト
			int y = qiqx;
			int width = 182;
			int height = 44;
			String text = LT("<co=3c64c8><0></co>的科技\n进化了!!", technology_.name_);
			if (text != null)
			{
				kairo.unity.ui.TextLayout.Draw(g, text, 28f, y, width, height, GetColorOfRGB(TYPE_TUNE_MACHINE, 35, TYPE_SCRAP), 4, 2);
			}

			// レベル
			qivx = qiqx + 36;
			apdat_.resCom_.DrawSeb(g, 60, qivx - 3 + 1, 50, 0);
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
				apdat_.resCom_.seb[4].Draw(g, 203, qiqx + 55, apdat_.resCom_.img, -1);
			}


			surface.GameView.AddTouch(2);
		}
		////
		private void TYPE_TECHNOLOGY_Draw(Graphics g)
		{
			int[] _b = DrawWindow(g, 218, 194, LT("要进化什么？"), 8, 24, 21, 4);

			int qix = _b[9] + 10;
			int qiqx = GetBoxHeaderY(_b[6]);
			data.ItemData itemData = apdat_.itemData_[200];

			qiqx = GetBoxHeaderY(_b[6]);
			qix = _b[9] + 10;

			// スクロール
			DrawScroll(g, _b, list1_.Length, 6, 0, 0x20000);

			// 消耗物
			apdat_.resGame_.DrawSeb(g, _b[9], qiqx - 4, 124);
			g.PushFont(10);// 10
			apdat_.DrawIcon(g, _b[9] + 5, qiqx - 2.5f, itemData, false);
			apdat_.DrawNumImage(g, 95, itemData.GetStock(), _b[9] + 38, qiqx + 1, 1, 2);
			g.SetColor(255, 255, 255);
			main.Util.DrawStringShadow(g, "持有", _b[9] + 75, qiqx + 1, GetColorOfRGB(TYPE_OFFER, 100, 200), 4);
			g.PopFont();

			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString("消耗量", _b[7] - 10, qiqx, 4);
			// /消耗物
			int qiox = 21;
			// 部品の一覧表
			g.PushFont(10);
			qiqx = _b[6] + 11 - 3;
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
				int qiwx = SELECT ? COLOR_SELECT_TEXT : GetColorOfRGB(30, 30, 30);
				surface.GameView.AddTouch(g, 0xb, qix + 20 - 1, qiqx - 1, _b[7] - 10 - (qix + 20) + 2, 14, 131072 | q);
				if (technolgyData != null)
				{
					DrawTechnologyBar(g, _b[9] + 6, qiqx, technolgyData, SELECT, 0);
				}
				// 矢印
				if (select_ == q)
				{
					apdat_.resCom_.seb[1].Draw(g, qix - 10, qiqx + 6, apdat_.resCom_.img, -1);
				}
				qiqx += qiox;
			}
			g.PopFont();

			// 説明文
			qiqx = GetBoxFooterY(_b[8]);
			if (list1_[select_] != -1)
			{
				g.SetColor(30, 30, 30);
				g.DrawString(apdat_.technologyData_[list1_[select_]].explain_, 120, qiqx, 2);
			}
		}

	}
}
