/*
 * Helpers for the same form cover confetti particles, level-up steps, race entry decisions, group
 * work skip and cancel, and button drawing. They also draw medal or point priced commands,
 * technology bars, and pick racers automatically for an entry. Several fields are reused per
 * screen: ary1_ holds int[4] confetti pieces for CreateConfetti, UpdateConfetti and DrawConffetti,
 * but {character index, levels} pairs for NextLevelUp. qlist1_ holds group index and car id rows
 * for entry, but value ranges for DecideSetupSpeck. GroupWorkSelect* methods push a dialog tagged
 * with a dialog id, and GroupWorkDecide* methods carry out the skip or cancel.
 */
using System;
using System.Collections.Generic;
using java.util;
using main;
using kairo.unity.form;
using kairo.unity.surface;

namespace form{
public partial class SubForm : MyFormBase, java.lang.JRunnable{
	/// <summary>
	/// Adds confetti to ary1_ without clearing pieces already there.
	/// </summary>
	void CreateConfetti()
	{
		if (ary1_ == null)
		{
			ary1_ = new java.util.Vector();
		}
		int offsetX = 0;
		int speckX = 4;
		int speckY = -6;
		// Rows start at y = -14 and step up by 6 while y >= -150, giving 23 rows above the view.
		// Horizontal spacing starts at 4 and grows by 3 per row, and offsetX cycles 0, 8, 16, 4,
		// 12, 0.
		for (int y = -14; y >= -150; y += speckY)
		{
			for (int x = 10; x < view_.GetGameWidth(); x += speckX)
			{
				int px = x + offsetX + main.Util.Random(6) - 3;
				int py = y + main.Util.Random(6) - 3;
				// Each piece is {x, y, sprite frame from Random(9), phase from Random(20)}, with
				// positions jittered by Random(6) minus 3.
				ary1_.AddElement(new int[]{ px, py, main.Util.Random(9), main.Util.Random(20) });
			}
			offsetX = (offsetX + 8) % 20;
			speckX += 3;
		}
	}
	void UpdateConfetti()
	{
		if (ary1_ != null)
		{
			// The loop runs backwards, so RemoveElementAt(i) does not skip the following piece.
			for (int i = ary1_.Size() - 1; i >= 0; i--)
			{
				int[] v = (int[])ary1_.ElementAt(i);
				// Pieces fall 1 plus Random(2) per update, one pixel less while the previous phase
				// (mod 30) is below 4 or above 26.
				v[1] += 1 + main.Util.Random(2);
				if (v[3] % 30 < 4 || 26 < v[3] % 30)
				{
					v[1] -= 1;
				}
				// The phase advances by 1 plus Random(5), wrapping at 60. The first half forces an
				// even frame and the second half the odd one of the same pair, e.g. frame 5 shows
				// as 4 then 5.
				v[3] = (v[3] + 1 + main.Util.Random(5)) % 60;
				if (v[3] < 30)
				{
					v[2] = (v[2] / 2) * 2;
				}
				if (v[3] >= 30)
				{
					v[2] = (v[2] / 2) * 2 + 1;
				}
				// Pieces drift right for phases 11 to 19 and left for 31 to 49.
				if (10 < v[3] && v[3] < 20)
				{
					v[0]++;
				}
				if (30 < v[3] && v[3] < 50)
				{
					v[0]--;
				}
				// Pieces are dropped once y passes 152.
				if (v[1] > 152)
				{
					ary1_.RemoveElementAt(i);
				}
			}
		}
	}
	public void DrawConffetti(kairo.unity.ui.Graphics g, int x, int y, int width, int height)
	{
		if (ary1_ == null)
		{
			return;
		}
		// Pieces are drawn clipped to the given rectangle and shifted 20 px left, using sprite set
		// 83 with each piece's frame.
		g.BeginGLRender(true);
		g.PushClip(x, y, width, height);
		for (int i = 0; i < ary1_.Size(); i++)
		{
			int[] v = (int[])ary1_.ElementAt(i);
			apdat_.resGame_.DrawSeb(g, x + v[0] - 20, y + v[1], 83, v[2]);
		}
		g.PopClip();
		g.EndGLRender(false);
	}
	bool NextLevelUp()
	{
		// Advances page_ through ary1_ pairs and returns false past the last one.
		page_++;
		if (page_ >= ary1_.Size())
		{
			return false;
		}
		int[] v = (int[])ary1_.ElementAt(page_);
		chara_ = apdat_.characters_[v[0]];
		// Lowers the level by the gained count v[1] and snapshots level, energy and six stats. It
		// then calls LevelUp v[1] times, so the diff shows what those levels add.
		chara_.level_ -= v[1];
		int oldLevel = chara_.level_;
		int oldEnergy = chara_.energy_;
		int[] oldStatus = new int[6];
		for (int i = 0; i < oldStatus.Length; i++)
		{
			oldStatus[i] = chara_.GetStatus(i);
		}
		for (int j = 0; j < v[1]; j++)
		{
			chara_.LevelUp();
		}
		// list2_ holds each stat's gain, and value2_ counts stats that changed, e.g. gains
		// {2,0,1,0,0,0} give 2.
		list2_ = new int[6];
		for (int k = 0; k < list2_.Length; k++)
		{
			list2_[k] = chara_.GetStatus(k) - oldStatus[k];
		}
		value2_ = 0;
		for (int l = 0; l < list2_.Length; l++)
		{
			if (list2_[l] != 0)
			{
				value2_++;
			}
		}
		// Leaves the character at the lowered level with the snapshot energy and stats. mode_ 1
		// and frame_ 0 then start the display.
		chara_.level_ = oldLevel;
		chara_.energy_ = oldEnergy;
		for (int m = 0; m < chara_.status_.Length; m++)
		{
			chara_.status_[m] = oldStatus[m];
		}
		mode_ = 1;
		frame_ = 0;
		return true;
	}
	/// <summary>
	/// Sums the entry fuel cost over qlist1_ rows that have both a group index and a car id and
	/// whose car is found in the garage. The next circuit is passed only for the race-ready types,
	/// else -1.
	/// </summary>
	int GetEntryFuelCost()
	{
		int nextCircuit = -1;
		if (type_ == TYPE_RACE_READY || type_ == TYPE_RACE_READY_RETRY)
		{
			nextCircuit = entry_.nextCircuit_;
		}
		int totalFuel = 0;
		for (int i = 0; i < qlist1_.Length; i++)
		{
			if (qlist1_[i][0] == -1 || qlist1_[i][1] == -1)
			{
				continue;
			}
			game.Car carr_ = apdat_.SearchGarage(qlist1_[i][1]);
			if (carr_ != null)
			{
				totalFuel += entry_.GetFuelCost(nextCircuit, carr_);
			}
		}
		return totalFuel;
	}
	/// <summary>
	/// Without force, an entry of type 2 starts the match race thread instead. The race-ready and
	/// machine-entry types first start a server update when one is required, and both paths return
	/// false.
	/// </summary>
	bool DecideRaceEntry(bool force = false)
	{
		if (!force && entry_.type_ == 2)
		{
			ThreadStart(THMODE_MATCHRACE_START);
			return false;
		}
		game.ServerData server = game.ServerData.GetInstance();
		if (!force)
		{
			if (type_ == TYPE_RACE_READY || type_ == TYPE_ENTRY_MACHINE)
			{
				if (server.IsSendRequired())
				{
					ThreadStart(THMODE_SERVER_UPDATE);
					return false;
				}
			}
		}
		int medal = 0;
		game.Car car1_ = null;
		game.Car car2_ = null;
		game.Group group1_ = null;
		game.Group group2_ = null;
		// Each qlist1_ row is {group index, car id}. The first valid row fills the first racer and
		// each later one overwrites the second. The test is on car1_, so a car missing from the
		// garage lets the next row fill the first slot again.
		for (int i = 0; i < qlist1_.Length; i++)
		{
			int rectangleIndex = qlist1_[i][0];
			int carId = qlist1_[i][1];
			if (carId == -1 || rectangleIndex == -1)
			{
				continue;
			}
			if (car1_ == null)
			{
				car1_ = apdat_.SearchGarage(carId);
				group1_ = apdat_.groups_[rectangleIndex];
			}
			else
			{
				car2_ = apdat_.SearchGarage(carId);
				group2_ = apdat_.groups_[rectangleIndex];
			}
		}
		// save_.ints
		// 25,26,27,28,29,30,31,32,33:lastEntry(1p駆動,1p車,2p駆動,2p車,1p駆動,1p車,2p駆動,2p車,連携)
		apdat_.save_.ints[25] = apdat_.save_.ints[27] = -1;
		apdat_.save_.ints[26] = apdat_.save_.ints[28] = -1;
		if (group1_ != null)
		{
			apdat_.save_.ints[25] = group1_.id_;
		}
		if (car1_ != null)
		{
			apdat_.save_.ints[26] = car1_.id_;
		}
		if (group2_ != null)
		{
			apdat_.save_.ints[27] = group2_.id_;
		}
		if (car2_ != null)
		{
			apdat_.save_.ints[28] = car2_.id_;
		}
		// "RaceEstimationEvent"連携
		List<object[]> candidtateList = new List<object[]>();
		if (car1_ != null && group1_ != null)
		{
			candidtateList.Add(new object[]{ car1_, group1_ });
		}
		if (car2_ != null && group2_ != null)
		{
			candidtateList.Add(new object[]{ car2_, group2_ });
		}
		// Only in the race-ready type is one complete car and group pair picked at random for the
		// race estimation event, together with circuit_.
		if (type_ == TYPE_RACE_READY && candidtateList.Count > 0)
		{
			int rndIndex = Util.Random(candidtateList.Count);
			apdat_.ExecRaceEstimationEvent(entry_, circuit_, (game.Car)candidtateList[rndIndex][0], (game.Group)candidtateList[rndIndex][1]);
		}
		result_ = 1;
		return true;
	}
	/// <summary>
	/// Lays out six stat labels in a 3 × 2 grid 33 px above wnd[2], with columns from
	/// GetEvenlyDivisionArea.
	/// </summary>
	void DrawTrainingStatus(kairo.unity.ui.Graphics g, int[] wnd, data.TrainingData training)
	{
		int sposY = wnd[2] - 32 - 1;
		for (int i = 0; i < 6; i++)
		{
			// Labels go through TRAINING_TO_STATUS, while the effect is read by the training index
			// i.
			int statusIndex = data.TrainingData.TRAINING_TO_STATUS[i];
			int[] wnd2 = apdat_.GetEvenlyDivisionArea(wnd[9] + 2, wnd[7], 5, i % 3, 3);
			int y_ = sposY + (i / 3 * 16);
			g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(data.Character.STATUSNAME[statusIndex], wnd2[0], y_);
			if (training != null)
			{
				int num2 = training.effect_[i][0];
				int num3 = 1;
				// Arrow count grows with the effect size: above 150 gives 3, above 100 gives 2,
				// otherwise 1. Sprite 24 is used for positive effects and 25 for negative ones,
				// and a zero effect draws none.
				if (System.Math.Abs(num2) > 150)
				{
					num3 = 3;
				}
				else if (System.Math.Abs(num2) > 100)
				{
					num3 = 2;
				}
				for (int j = 0; j < num3; j++)
				{
					// Three arrows sit at -9, 0 and +9 px from the base position. Two sit at -9
					// and 0, since 2 / 2 × 9 = 9.
					int headX = wnd2[1] - 10 - 8 - (num3 / 2 * 9) + j * 9;
					if (num2 > 0)
					{
						apdat_.resCom_.DrawSebAnchor(g, headX, y_ + 1, 24, 11, 2);
					}
					else if (num2 < 0)
					{
						apdat_.resCom_.DrawSebAnchor(g, headX, y_ + 1, 25, 11, 2);
					}
				}
			}
		}
	}
	int[] DrawCommandMedal(kairo.unity.ui.Graphics g, int x, int y, int medal, string text, int margin = 10, int anchor = 0, bool active = false)
	{
		int seqWidth = 15;
		// Width is 15 px for the medal, plus digit count times the seb 92 digit width plus 2, plus
		// the text width. For medal 150 and 6 px digits that is 15 + 20 + text. The margin is
		// added on both sides before anchoring.
		int numWidth = main.Util.GetNumFigures(medal) * apdat_.resCom_.seb[92].GetBoundingRect()[2] + 2;
		int width = seqWidth + numWidth + g.StringWidth(text);
		int[] rect = kairo.unity.ui.Graphics.GetAnchorPosition(x, y, width + margin * 2, 12, anchor);
		x = rect[0];
		y = rect[1];
		// DrawCommand draws the empty button, and the medal, number and text are laid over it left
		// to right. The returned rectangle comes from DrawCommand.
		int[] res = DrawCommand(g, string.Empty, x - margin, y, width + margin * 2, 2, active);
		g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.88f, 0.88f));
		apdat_.DrawMedal(g, x, y - 1, 0.5f);
		g.PopMatrix();
		x += seqWidth;
		apdat_.DrawNumImage(g, 92, medal, x, y);
		x += numWidth;
		g.SetColor(0, 0, 0);
		g.DrawString(text, x, y);
		return res;
	}
	int[] DrawCommandPoint(kairo.unity.ui.Graphics g, int x, int y, int point, string text, int margin = 10, int anchor = 0, bool active = false)
	{
		// Digit set 139 is used when CheckPoint(point) passes and 63 when it fails; the width is
		// measured with the set actually drawn.
		int num = 139;
		if (!apdat_.CheckPoint(point))
		{
			num = 63;
		}
		int seqWidth = 19;
		int numWidth = main.Util.GetNumFigures(point) * apdat_.resCom_.seb[num].GetBoundingRect()[2] + 2;
		int width = seqWidth + numWidth + g.StringWidth(text);
		int[] rect = kairo.unity.ui.Graphics.GetAnchorPosition(x, y, width + margin * 2, 12, anchor);
		x = rect[0];
		y = rect[1];
		int[] res = DrawCommand(g, string.Empty, x - margin, y, width + margin * 2, 2, active);
		g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.88f, 0.88f));
		apdat_.resCom_.DrawSeb(g, x, y - 1, 45);
		g.PopMatrix();
		x += seqWidth;
		apdat_.DrawNumImage(g, num, point, x, y + 0.5f);
		x += numWidth;
		g.SetColor(0, 0, 0);
		g.DrawString(text, x, y);
		return res;
	}
	int GetAllPowerLaboCost()
	{
		int totalCost = 0;
		for (int i = 0; i < apdat_.mapFactory_.buildings_.Size(); i++)
		{
			game.map.Building building = (game.map.Building)apdat_.mapFactory_.buildings_.ElementAt(i);
			// Only power-up labs that are not toggled, constructing or upgrading add to the total.
			if (building != null && building.IsPowerUpLabo() && !building.isToggle_ && !building.IsConstructing() && !building.isUpgrade_)
			{
				totalCost += building.GetPowerUpLaboCost();
			}
		}
		return totalCost;
	}
	public static int[] DrawButton(kairo.unity.ui.Graphics g, string text, int x, int y, kairo.unity.ui.Seb seb, int frame, int scale = 100, bool focus = false, int anchor = 17)
	{
		int[] rect = seb.GetBoundingRect();
		// scale is a percentage, e.g. 80 gives 0.8 and a font of (int)(16 + 0.1) = 16. Frame 0
		// draws grey text.
		float rateXY = scale / 100f;
		float[] pos = kairo.unity.ui.Graphics.GetAnchorPositionF(x, y, rect[2] * rateXY, rect[3] * rateXY, anchor);
		g.PushMatrix(kairo.unity.ui.Matrix.Scale(rateXY, rateXY));
		seb.DrawFrame(g, pos[0], pos[1], seb.GetManager().img, frame);
		g.PopMatrix();
		g.PushFont((int)(20 * rateXY + 0.1f));
		g.SetColor(0, 0, 0);
		if (frame == 0)
		{
			g.SetColor(128, 128, 128);
		}
		g.DrawString(text, pos[0] + rect[2] * rateXY / 2, pos[1] + rect[3] * rateXY / 2 - 0.5f, 34);
		g.PopFont();
		// Focus redraws the same frame with an extra render and blend mode on top.
		if (focus)
		{
			g.PushRenderMode(1, 128, 255);
			g.PushBlendMode(1, 255, 255, 255, 255);
			g.PushMatrix(kairo.unity.ui.Matrix.Scale(rateXY, rateXY));
			seb.DrawFrame(g, pos[0], pos[1], seb.GetManager().img, frame);
			g.PopMatrix();
			g.PopBlendMode();
			g.PopRenderMode();
		}
		// The result is the shared static DrawButton_Result, overwritten by the next call, so
		// callers must read it before drawing another button.
		DrawButton_Result[0] = (int)pos[0];
		DrawButton_Result[1] = (int)pos[1];
		DrawButton_Result[2] = (int)(rect[2] * rateXY + 0.1f);
		DrawButton_Result[3] = (int)(rect[3] * rateXY + 0.1f);
		return DrawButton_Result;
	}
	public static int[] DrawButton(kairo.unity.ui.Graphics g, ButtonRender render, int x, int y, kairo.unity.ui.Seb seb, int frame, int scale = 100, bool focus = false, int anchor = 17)
	{
		int[] rect = seb.GetBoundingRect();
		int width = rect[2];
		int height = rect[3];
		float rateXY = scale / 100f;
		float[] pos = kairo.unity.ui.Graphics.GetAnchorPositionF(x, y, width * rateXY, height * rateXY, anchor);
		float x2 = pos[0];
		float y2 = pos[1];
		g.PushMatrix(kairo.unity.ui.Matrix.Scale(rateXY, rateXY));
		seb.DrawFrame(g, x2, y2, seb.GetManager().img, frame);
		g.PopMatrix();
		g.PushFont((int)(20 * rateXY + 0.1f));
		g.SetColor(0, 0, 0);
		if (frame == 0)
		{
			g.SetColor(128, 128, 128);
		}
		// The callback runs with the scaled font already pushed and the colour set, and gets the
		// position and size truncated to int. Any font it pushes must be popped before it returns.
		render(g, (int)x2, (int)y2, (int)(width * rateXY), (int)(height * rateXY));
		g.PopFont();
		if (focus)
		{
			g.PushRenderMode(1, 128, 128);
			g.PushBlendMode(1, 255, 255, 255, 255);
			g.PushMatrix(kairo.unity.ui.Matrix.Scale(rateXY, rateXY));
			seb.DrawFrame(g, x2, y2, seb.GetManager().img, frame);
			g.PopMatrix();
			g.PopBlendMode();
			g.PopRenderMode();
		}
		DrawButton_Result[0] = (int)x2;
		DrawButton_Result[1] = (int)y2;
		DrawButton_Result[2] = (int)(width * rateXY + 0.1f);
		DrawButton_Result[3] = (int)(height * rateXY + 0.1f);
		return DrawButton_Result;
	}
	public bool GroupWorkSelectSkip(game.Group group)
	{
		int medal = 0;
		// The medal cost comes from the time left for the current work: research (2), tuning (4),
		// analysis (6) or evolution (7). Time left is the work's maximum progress minus
		// mecProgress_; any other work value costs 0.
		if (group.mecWork_ == 2)
		{
			data.ItemData itemData = apdat_.itemData_[group.mecResearchItem_];
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetResearchTime(itemData, itemData.GetResearchProgressMax() - group.mecProgress_));
		}
		if (group.mecWork_ == 4)
		{
			data.CarData carData = apdat_.carData_[group.mecCar_];
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetTuneTime(carData, group.mecCarTune_, carData.GetTuneProgressMax(group.mecCarTune_) - group.mecProgress_));
		}
		if (group.mecWork_ == 6)
		{
			game.Car car = group.car_;
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetAnalysisTime(car, car.GetAnalysisProgressMax() - group.mecProgress_));
		}
		if (group.mecWork_ == 7)
		{
			game.DataPack data2 = group.mecData_;
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetEvolutionTime(data2, apdat_.GetEvolutionTime(data2) - group.mecProgress_));
		}
		// A shortage opens the medal purchase dialog with item id 2; otherwise a confirmation
		// tagged DLGID_TIMESKIP is pushed.
		if (!apdat_.CheckMedal(medal))
		{
			return Push("GP徽章不足。", 2, medal);
		}
		dialog_ = MakeDialog("使用徽章后，\n就能马上结束。", "是\t否");
		dialog_.dialogId_ = DLGID_TIMESKIP;
		return base.Push(dialog_);
	}
	public void GroupWorkDecideSkip(game.Group group)
	{
		// Uses the same cost formula as GroupWorkSelectSkip, so both must change together. The
		// cost is recomputed at confirmation from the progress at that moment.
		int medal = 0;
		if (group.mecWork_ == 2)
		{
			data.ItemData itemData = apdat_.itemData_[group.mecResearchItem_];
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetResearchTime(itemData, itemData.GetResearchProgressMax() - group.mecProgress_));
		}
		if (group.mecWork_ == 4)
		{
			data.CarData carData = apdat_.carData_[group.mecCar_];
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetTuneTime(carData, group.mecCarTune_, carData.GetTuneProgressMax(group.mecCarTune_) - group.mecProgress_));
		}
		if (group.mecWork_ == 6)
		{
			game.Car car = group.car_;
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetAnalysisTime(car, car.GetAnalysisProgressMax() - group.mecProgress_));
		}
		if (group.mecWork_ == 7)
		{
			game.DataPack data = group.mecData_;
			medal = game.factory.TimeManager.GetSkipTimeMedal(group.GetEvolutionTime(data, apdat_.GetEvolutionTime(data) - group.mecProgress_));
		}
		// Medals are taken without a new CheckMedal, then the work completes.
		apdat_.SubMedal(medal, 4);
		group.CompleteWork();
	}
	public bool GroupWorkSelectCancel(game.Group group)
	{
		string text = string.Empty;
		// Work types other than 2, 4, 6 and 7 give an empty message.
		if (group.mecWork_ == 2)
		{
			text = "中止研究，\n将使用的<pic=pt>研究数据复原。";
		}
		if (group.mecWork_ == 4)
		{
			text = "中止改良车种，\n将使用的<pic=pt>研究数据复原。";
		}
		if (group.mecWork_ == 6)
		{
			text = "将中止赛车的分析。";
		}
		if (group.mecWork_ == 7)
		{
			text = "中止进化，\n将使用的<pic=pt>研究数据复原。";
		}
		dialog_ = MakeDialog(text, "是\t否", 1);
		dialog_.dialogId_ = DLGID_CANCEL;
		return base.Push(dialog_);
	}
	public void GroupWorkDecideCancel(game.Group group)
	{
		group.CancelWork();
	}
	public int[] RemoveGarageList(int[] list, int index)
	{
		// Removes one position and keeps the rest a dense ranking: every value at or above the
		// removed one drops by 1. Removing index 1 from {3,0,2,1} gives {2,1,0}.
		int num = list[index];
		list = main.Util.ArrayRemove(list, index);
		for (int i = 0; i < list.Length; i++)
		{
			if (num <= list[i])
			{
				list[i]--;
			}
		}
		return list;
	}
	public void DecideSetupSpeck()
	{
		game.Car car = human_.car_;
		data.Character driver = human_.driver_;
		game.map.Map map = apdat_.mapRace_;
		int num = 0;
		// Tension 1 biases the result down by 1, tension 3 up by 1 and tension 4 up by 2. Aura
		// type 2 adds 1 through ClampMin with 2.
		if (driver.tension_ == 1)
		{
			num--;
		}
		if (driver.tension_ == 3)
		{
			num++;
		}
		if (driver.tension_ == 4)
		{
			num += 2;
		}
		if (driver.useAuraType_ == 2)
		{
			num = AppData.ClampMin(num + 1, 2);
		}
		for (int i = 0; i < 100; i++)
		{
			for (int j = 0; j < list1_.Length; j++)
			{
				// While save slot 50 is 1 or less, every value is fixed at 30 percent of its range
				// plus 1; otherwise it is random within the range. For a range of 100 to 200 the
				// fixed value is 131.
				if (apdat_.save_.ints[50] <= 1)
				{
					list1_[j] = qlist1_[j][0] + (qlist1_[j][1] - qlist1_[j][0]) * 30 / 100 + 1;
				}
				else
				{
					list1_[j] = qlist1_[j][0] + Util.Random(qlist1_[j][1] - qlist1_[j][0] + 1);
				}
			}
			int num2 = 0;
			for (int k = 0; k < qlist1_.Length; k++)
			{
				// The average position within the ranges, in percent, picks mode_: below 30 gives
				// 0, below 65 gives 1, below 95 gives 2, else 3. The 131 example gives 31, so
				// mode_ 1.
				num2 += (list1_[k] - qlist1_[k][0]) * 100 / (qlist1_[k][1] - qlist1_[k][0]);
			}
			num2 /= qlist1_.Length;
			if (num2 < 30)
			{
				mode_ = 0;
			}
			else if (num2 < 65)
			{
				mode_ = 1;
			}
			else if (num2 < 95)
			{
				mode_ = 2;
			}
			else
			{
				mode_ = 3;
			}
			// Tries are rejected by bias: 1 rejects mode 0, 2 rejects 0 and 1, 3 or more needs 3,
			// 0 rejects 3, -1 rejects 2 and 3, and -2 or less needs 0. After 100 rejections the
			// last try stays. With fixed values every try repeats, so a rejected result is kept.
			if (num == 1)
			{
				if (mode_ == 0)
				{
					continue;
				}
			}
			else if (num == 2)
			{
				if (mode_ == 0 || mode_ == 1)
				{
					continue;
				}
			}
			else if (num >= 3)
			{
				if (mode_ != 3)
				{
					continue;
				}
			}
			else if (num == 0)
			{
				if (mode_ == 3)
				{
					continue;
				}
			}
			else if (num == -1)
			{
				if (mode_ == 3 || mode_ == 2)
				{
					continue;
				}
			}
			else if (num <= -2)
			{
				if (mode_ == 0)
				{
				}
				else
				{
					continue;
				}
			}
			break;
		}
	}
	public void DecideBuild(data.ChipModel model)
	{
		int cost = model.buildCost_;
		// Flag 64 with no stock explains whether no such building exists or existing ones must be
		// removed. Missing money opens the medal dialog with the cost.
		if (model.Check(64) && model.GetStockNum() <= 0)
		{
			if (apdat_.mapFactory_.modelBuildings_[model.id_].Count == 0)
			{
				base.Push(MakeDialog("现在没有那个设施。"));
			}
			else
			{
				base.Push(MakeDialog("没有库存，<br>请撤去现有的设施。"));
			}
		}
		else if (!apdat_.CheckMoney(cost))
		{
			Push("资金不足。", 0, cost);
		}
		else if (apdat_.frmGame_.BuildMode(model.id_))
		{
			apdat_.frmGame_.buildEffectWait_ = 0;
			formMan_.ChangeCurrentForm(apdat_.frmGame_);
			if (apdat_.frmGame_.state_ == 6 && !apdat_.CheckAlreadyEvent(321))
			{
				apdat_.ExecEvent(321, model.name_);
			}
			else if (apdat_.frmGame_.state_ == 7 && !apdat_.CheckAlreadyEvent(322))
			{
				apdat_.ExecEvent(322, model.name_);
			}
		}
	}
	public void DrawPopupIcon(kairo.unity.ui.Graphics g, int x, int y, game.ui.PopupPanel.PopupType popup, bool possible = true, bool touch = true, float scale = 0.5f)
	{
		// A touched icon is drawn 10 percent larger with frame 13 overlaid; an unavailable one is
		// drawn under a blend mode.
		bool isTouch = view_.CheckTouch(48, (int)popup);
		if (isTouch)
		{
			scale *= 1.1f;
		}
		if (!possible)
		{
			g.PushBlendMode(3, 0);
		}
		g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(scale, scale));
		apdat_.resGame_.DrawSebAnchor(g, x, y, 82, (int)popup, 34);
		if (isTouch)
		{
			g.PushBlendMode(1, 255, 255, 255, 255);
			g.PushRenderMode(1, 128, 128);
			apdat_.resGame_.DrawSebAnchor(g, x, y, 82, 13, 34);
			g.PopRenderMode();
			g.PopBlendMode();
		}
		g.PopMatrix();
		if (!possible)
		{
			g.PopBlendMode();
		}
		if (possible && touch)
		{
			// The touch area is 20 × 20 centred on (x, y) with 8 px margins and uses the popup
			// type as its id. It is added only when the icon is available and touch is requested.
			surface.GameView.AddTouch(g, 48, x - 10, y - 10, 20, 20, (int)popup, kairo.unity.surface.TouchOption.Create(4).Keys(kairo.unity.ui.Key.PLUS).Margin(8, 8, 8, 8));
		}
	}
	public bool Push(string text, int itemId, long num)
	{
		return base.Push(MakeDialog(text, itemId, num));
	}
	public static SubForm MakeDialog(string text, int itemId, long num)
	{
		SubForm form;
		// Item id 2 uses a fixed medal-shortage text and ignores text; other ids append the
		// purchase question. num is narrowed to int in dialogExtension_.
		if (itemId == 2)
		{
			form = MakeDialog(AppData.GetInstance().Replace("GP徽章不足……\n要购买的话，需要前往彩票店。", string.Empty));
		}
		else
		{
			form = MakeDialog(text + "\n要购买GP徽章吗？");
		}
		form.dialogExtension_ = new int[]{ itemId, (int)num };
		form.dialogId_ = DLGID_MEDAL;
		return form;
	}
	void DrawTechnologyBar(kairo.unity.ui.Graphics g, int x, int y, data.TechnologyData tech, bool focus, int anchor = 0)
	{
		data.ItemData itemData = apdat_.itemData_[200];
		int width = apdat_.resGame_.seb[125].GetBoundingRect()[2];
		int height = apdat_.resGame_.seb[125].GetBoundingRect()[3];
		int[] rect = kairo.unity.ui.Graphics.GetAnchorPosition(x, y, width, height, anchor);
		x = rect[0];
		y = rect[1];
		apdat_.resGame_.DrawSeb(g, x, y - 3, 125, focus ? 1 : 0);
		g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.78f, 0.78f));
		apdat_.DrawIcon(g, x + 2, y - 1, tech);
		g.PopMatrix();
		if (tech.level_ > 0)
		{
			g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.67f, 0.67f));
			apdat_.resCom_.DrawSebAnchor(g, x + 2, y + 14, 50, 1, 64);
			apdat_.DrawNumImage(g, 80, tech.level_, x + 12, y + 14, 0, 64);
			g.PopMatrix();
		}
		g.SetColor(30, 30, 30);
		main.Util.DrawStringShadow(g, tech.name_, x + 29, y + 1, kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
		int num3 = x + 29 + 35;
		int num4 = y + 1;
		int num5 = num3;
		// The gauge is a left cap, then GetLevelMax() - 1 middle pieces, then a right cap.
		apdat_.resGame_.DrawSeb(g, num5, num4, 89, 0);
		num5 += apdat_.resGame_.seb[89].GetBoundingRect(0)[2];
		for (int num6 = 0; num6 < tech.GetLevelMax() - 1; num6++)
		{
			apdat_.resGame_.DrawSeb(g, num5, num4, 89, 1);
			num5 += apdat_.resGame_.seb[89].GetBoundingRect(1)[2];
		}
		apdat_.resGame_.DrawSeb(g, num5, num4, 89, 2);
		int num7 = 8;
		int num8 = num7 + 1;
		// One pip per level up to GetLevelLimit, 9 px apart, filled where level_ exceeds the
		// index. Level 2 of 4 fills two pips.
		for (int num9 = 0; num9 < tech.GetLevelLimit(null); num9++)
		{
			int x2 = num3 + num9 * num8;
			apdat_.resGame_.DrawSeb(g, x2, num4 - 1, 90, (tech.level_ <= num9) ? 0 : 1);
		}
		// Time and cost are shown only below the limit. A cost of -1 hides the cost, and digit set
		// 96 instead of 95 marks a stock of item 200 below the cost.
		if (tech.level_ < tech.GetLevelLimit(null))
		{
			int workTimeTechnology = game.LaboTask.GetWorkTimeTechnology(tech);
			string str = AppData.GetTimeTextUnit(workTimeTechnology);
			int x3 = x + width - 55;
			g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f));
			apdat_.resCom_.DrawSebAnchor(g, x3, y - 0.5f, 94, 2);
			g.PopMatrix();
			g.PushFont(6);
			g.SetColor(60, 100, 200);
			g.DrawString(str, x3, y + 7, 2);
			g.PopFont();
			int levelUpCost = tech.GetLevelUpCost();
			if (levelUpCost != -1)
			{
				apdat_.DrawIcon(g, x + width - 34, y - 2.5f, itemData, false);
				apdat_.DrawNumImage(g, (itemData.GetStock() < levelUpCost) ? 96 : 95, levelUpCost, x + width - 8, y + 1, 0, 4);
			}
		}
	}
	bool UseAfter()
	{
		mode_ = 0;
		switch1_ = false;
		return true;
	}
	internal int[][] GetAutoEntryRacers(data.EntryData entry)
	{
		// Two racer rows are used when there are at least two groups, but entry type 4 always uses
		// one. Each row is {group id, car id}, starting at -1.
		int mecNum = 1;
		if (apdat_.groups_.Length >= 2)
		{
			mecNum = 2;
		}
		if (entry.type_ == 4)
		{
			mecNum = 1;
		}
		int[][] racers = java.util.JTool.MakeArray<int[][]>(new int[]{ mecNum, 2 });
		Util.ArrayInit(racers, -1);
		data.CircuitData circuit_ = entry.GetCircuit(0);
		List<game.Group> groups = new List<game.Group>();
		List<game.Car> cars = new List<game.Car>();
		// The pools hold groups with a driver and cars that CanEntry this race and have state_ 0.
		foreach (game.Group group1_ in apdat_.groups_)
		{
			if (group1_.GetDriver() != null)
			{
				groups.Add(group1_);
			}
		}
		foreach (game.Car car1_ in apdat_.GetCars())
		{
			if (car1_.CanEntry(entry) && car1_.state_ == 0)
			{
				cars.Add(car1_);
			}
		}
		int count = 0;
		for (int i = 0; i < mecNum; i++)
		{
			int lastDriverId = -1;
			int lastCarId = -1;
			// Row 0 remembers slots 29 and 30, row 1 slots 31 and 32.
			if (i == 0)
			{
				// save_.ints
				// 25,26,27,28,29,30,31,32,33:lastEntry(1p駆動,1p車,2p駆動,2p車,1p駆動,1p車,2p駆動,2p車,連携)
				lastDriverId = apdat_.save_.ints[29];
				lastCarId = apdat_.save_.ints[30];
			}
			else
			{
				// save_.ints
				// 25,26,27,28,29,30,31,32,33:lastEntry(1p駆動,1p車,2p駆動,2p車,1p駆動,1p車,2p駆動,2p車,連携)
				lastDriverId = apdat_.save_.ints[31];
				lastCarId = apdat_.save_.ints[32];
			}
			// 「前回エントリー」が有効ならそれをデフォルト選択
			game.Group group2_ = null;
			if (lastDriverId != -1)
			{
				// The search continues after a match, so the last group with that driver id wins.
				for (int j = 0; j < apdat_.groups_.Length; j++)
				{
					if (apdat_.groups_[j].GetDriverId() == lastDriverId)
					{
						group2_ = apdat_.groups_[j];
					}
				}
			}
			game.Car car2_ = null;
			if (lastCarId != -1)
			{
				List<game.Car> list_ = apdat_.GetCars();
				for (int k = 0; k < list_.Count; k++)
				{
					if (list_[k].id_ == lastCarId && list_[k].CanEntry(entry) && list_[k].state_ == 0)
					{
						car2_ = list_[k];
					}
				}
			}
			// count advances only when a remembered group or car is found, so a second remembered
			// pair lands in row 0 if the first found nothing.
			if (car2_ == null && group2_ == null)
			{
				continue;
			}
			cars.Remove(car2_);
			groups.Remove(group2_);
			if (group2_ != null)
			{
				racers[count][0] = group2_.id_;
			}
			if (car2_ != null)
			{
				racers[count][1] = car2_.id_;
			}
			count++;
		}
		// Empty group cells take pool groups in order.
		for (int l = 0; l < racers.Length && groups.Count > 0; l++)
		{
			if (racers[l][0] != -1)
			{
				continue;
			}
			racers[l][0] = groups[0].id_;
			groups.RemoveAt(0);
		}
		for (int m = 0; m < racers.Length && cars.Count > 0; m++)
		{
			if (racers[m][1] != -1)
			{
				continue;
			}
			// Car cells are left empty while save slot 95 + m is 1.
			if (apdat_.save_.ints[95 + m] == 1)
			{
				continue;
			}
			int num3 = int.MinValue;
			int num4 = -1;
			for (int n = 0; n < cars.Count; n++)
			{
				game.Car car3_ = cars[n];
				// Score = (specks 1 + 2 + 3) × durability / speck 0, then × the road speck / 100.
				// A sum of 300, durability 80 and speck 0 of 100 give 240; a road speck of 90
				// gives 216. The highest-scoring car is taken out of the pool.
				int num5 = car3_.GetSpeck(1) + car3_.GetSpeck(2) + car3_.GetSpeck(3);
				num5 = num5 * car3_.durability_ / car3_.GetSpeck(0);
				num5 = num5 * car3_.GetSpeck(22 + entry.GetRoad(-1)) / 100;
				if (num3 < num5)
				{
					num3 = num5;
					num4 = n;
				}
			}
			if (num4 != -1)
			{
				racers[m][1] = cars[num4].id_;
				cars.RemoveAt(num4);
			}
		}
		if (racers.Length <= 1)
		{
			return racers;
		}
		int[] first = racers[0];
		int[] second = racers[1];
		// When both rows are incomplete, row 1's group and car move into row 0's empty cells.
		// {-1,7} and {4,-1} become {4,7} and {-1,-1}.
		if (first[0] == -1 || first[1] == -1)
		{
			if (second[0] == -1 || second[1] == -1)
			{
				if (first[0] == -1 && second[0] != -1)
				{
					first[0] = second[0];
					second[0] = -1;
				}
				if (first[1] == -1 && second[1] != -1)
				{
					first[1] = second[1];
					second[1] = -1;
				}
				else
				{
					return racers;
				}
			}
		}
		return racers;
	}
}
}
