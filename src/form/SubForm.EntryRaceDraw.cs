/*
 * Draws the race entry window for ordinary entries, level-up races, match races, match-race
 * rematches and rival races, branching on type_ and on the entry that page_ selects through
 * list1_. The window is first sized and animated by mode_ and frame_, with early returns while it
 * opens or closes. It then draws a header, a course chart bar, a left column of rank, prize and
 * record data or an opponent car, a right column of road, distance, place, weather and
 * temperature, and a footer button that is registered as a touch area. Match races read circuit,
 * team, prize and money from parallel arrays indexed by page_.
 */
using java.io;
using java.lang;
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using game;
using data;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		#region メソッド定義
		#region TYPE_ENTRY_RACE
		/// <summary>
		/// Draws one frame of the window; fields it writes (list2_, circuit_, value1_, value2_)
		/// carry over between frames.
		/// </summary>
		private void TYPE_ENTRY_RACE_Draw(Graphics g)
		{
			// While switch1_ is set nothing is drawn; UseAfter clears it together with mode_.
			if (switch1_)
				return;

			// The rematch type counts as a match race here, so both match-race types share every
			// matchRace branch. Only the footer button and the balloon tell them apart.
			bool matchRace = type_ == TYPE_MATCHRACE_ENTRY || type_ == TYPE_MATCHRACE_REVANGE;
			bool rivalrace = type_ == TYPE_RIVALRACE_ENTRY;
			EntryData entry = null;
			// An entry is looked up only for non-match types and only while page_ is inside
			// list1_. Otherwise entry stays null, which later selects the "no race" message for
			// ordinary types.
			if (!matchRace && page_ < list1_.Length)
			    entry = apdat_.entryData_[list1_[page_]];

			// Besides the countdown drawn in the header, this flag shifts the race name 15 px left
			// to make room for it.
			bool limitedRace = (entry != null) && (entry.type_ == 3 || entry.type_ == 5);	// 等級・環境問わず締め切りあり
			int X = 21;
			int H = 181;
			// Fetched up front but only shown in the bottom frame, when none of the prize cells
			// could be drawn.
			string qualificationText = entry == null ? null : entry.GetQualification();

			int Y = 218;
			int boxItemCount = 30;
			// Match and rival races use an 8-item box shifted 10 px right, and match races are
			// also 16 px taller. Ordinary entries instead add TYPE_GROUPINFO to the height.
			if (matchRace)
			{
			    boxItemCount = 8;
			    X += 10;
			    H += 16;
			}
			else if (rivalrace)
			{
			    boxItemCount = 8;
			    X += 10;
			}
			else
			    H += TYPE_GROUPINFO;

			string title = "参加比赛";
			if (matchRace || rivalrace)
			    title = "单挑赛 报名";
			if (type_ == TYPE_LVUP_RACE)
			    title = "赛车晋级";

			// While the window closes (mode_ 1), Y and H are passed through Graph.Easing with
			// frame_.
			if (mode_ == 1)
			{
			    Y = Graph.Easing(Y, 0, 2, frame_, -80);
			    H = Graph.Easing(H, 0, 2, frame_, -80);
			}
			// While it opens (mode_ 2), frames 0 to 2 ease toward 103 percent of the full size,
			// e.g. a height of 200 targets 206. From frame 3 on, the unmodified values are used.
			if (mode_ == 2)
			{
			    int sub = frame_;
			    if (sub <= 2)
			    {
			        Y = Graph.Easing(0, (Y * 103) / 100, 2, sub, TYPE_COMPOSE_EXECUTE);
			        H = Graph.Easing(0, (H * 103) / 100, 2, sub, TYPE_COMPOSE_EXECUTE);
			    }
			}
			// A window still below this height is not drawn at all unless forceDraw_ is set.
			if (H < TYPE_TRAINING && !forceDraw_)
			    return;

			// Match races pass no page_/list1_.Length pair to DrawWindow. Later code uses box[6]
			// and box[8] as the top and bottom of the content, box[9] and box[7] as its left and
			// right, and box[10] as its width.
			int[] box;
			if (matchRace)
			    box = DrawWindow(g, Y, H, title, 8, boxItemCount, X, 4);
			else
			    box = DrawWindow(g, Y, H, title, 8, boxItemCount, X, 4, page_, list1_.Length);
			// During either animation only the empty frame is drawn; the contents appear once
			// mode_ returns to 0.
			if (mode_ != 0 && !forceDraw_)
			    return;
			int prizeX = box[9] + 10;

			#region ヘッダ
			int CURSOR_Y = GetBoxHeaderY(box[6]);
			CURSOR_Y = GetBoxHeaderY(box[6]);
			if (entry != null && !rivalrace)
			{
				if (entry.highRank_ != -1)
				{
					// A trophy is drawn only for a recorded highRank_ of 2 or lower.
					if (entry.highRank_ <= 2)
					{
						int trophyImage = entry.GetTrophyImage(entry.highRank_);	
						int fixY = CURSOR_Y + 12;
						int[] spriteInfo = apdat_.resCom_.seb[TYPE_TRAINING].GetSprite(trophyImage);
						// Short sprites are centred in a 12 px slot, e.g. height 8 moves up 2.
						// Sprites taller than 23 move down by the excess, e.g. height 27 moves
						// down 4.
						if (spriteInfo[5] < 12)
							fixY -= (12 - spriteInfo[5]) / 2;
						if (spriteInfo[5] > 23)
							fixY += spriteInfo[5] - 23;	// 頭が切れる

						apdat_.resCom_.DrawSeb(g, box[9] + 7, fixY, TYPE_TRAINING, trophyImage);
					}
				}
				// アイコンと大会名
#pragma warning disable 219
				string name = entry.GetName(false);
				// The icon and name are centred as one block on TYPE_PARTS_INFO. With a name 80 px
				// wide, the block is 100 px, the icon starts 50 px left of centre and the text 20
				// px after it.
				int nameWidth = g.StringWidth(name) + 20;
				int x = TYPE_PARTS_INFO - (nameWidth / 2);
				if (limitedRace)
				    x -= 15;
				// アイコン
				apdat_.DrawIcon(g, x, CURSOR_Y, entry);
				g.SetColor(30, 30, 30);
				// 大会名
				g.DrawString(entry.GetName(false), x + 20, CURSOR_Y);
				if (limitedRace)
				{
				    g.PushFont(8);
				    g.SetColor(60, 100, 200);
				    g.DrawString("剩余时间", box[7] - 23, CURSOR_Y + 1, TYPE_DUMMY1);
				    g.PopFont();
				    // Remaining time is appearTimeLength_ minus the milliseconds elapsed since
				    // appearBeginTime_, passed through ClampMin with 0 before being drawn as a
				    // digital clock.
				    long timeL = AppData.ClampMin(entry.appearTimeLength_ - (AppData.GetTimeMillis() - entry.appearBeginTime_), 0);
				    apdat_.DrawTimeDigital(g, box[7] - 5, CURSOR_Y + 3, timeL, 4);
				}
			}
			// list2_[entry.id_] is incremented on every frame the window shows a new entry, so it
			// counts frames drawn rather than views.
			if (entry != null && entry.new_)
			{
			    apdat_.resCom_.DrawSeb(g, box[9], box[6] - 1, 16);
				list2_[entry.id_]++;
			}
			#endregion

			CURSOR_Y = box[6] + 14;
			g.PushFont(11);
			if (entry == null && !matchRace)
			{
			    // The two message lines are centred vertically between box[6] and box[8].
			    int writeY = box[6] + (box[8] - box[6]) / 2;
			    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			    g.DrawString("并没有举办", 120, writeY - 14, 2);
			    g.DrawString("能报名参加的大会。", 120, writeY - 14 + 16, 2);
			}
			else
			{
			    // From the reads below, circuitArray[0] is the circuit index, [2] and [3] a match
			    // race's weather and temperature, [5] the distance level given to GetCourseKm, and
			    // [1] is passed to GetWinningPercentage. Non-match races use the entry's first
			    // circuit.
			    int[] circuitArray = null;
			    if (matchRace)
			        circuitArray = matchRaceCircuits_[page_];
			    else
			        circuitArray = entry.circuits_[0];
			    data.CircuitData circuitData = apdat_.circuitData_[circuitArray[0]];
			    int stage = circuitData.stage_;
			    int ___distance_level = circuitArray[5];

			    int road; int weather; int temperature;
			    // Match races derive the road from the circuit and the chosen weather. Other races
			    // take the entry's first weather and temperature and ask the entry for the road
			    // with -1.
			    if (matchRace)
			    {
			        weather = circuitArray[2];
			        temperature = circuitArray[3];
			        road = circuitData.GetRoad(weather);
			    }
			    else
			    {
			        weather = entry.weathers_[0];
			        temperature = entry.temperatures_[0];
			        road = entry.GetRoad(-1);
			    }
			    #region バーの上2行
			    int barX; int barY;
			    int barWidth = box[7] - 10 - TYPE_PARTS_INFO;
			    int barHeight = TYPE_OFFER;
			    barX = TYPE_PARTS_INFO;
			    barY = box[6] + 10;
			    // With the circuit name drawn above it, the chart bar moves 10 px right, loses 10
			    // px of width and drops 16 px.
			    if (matchRace || rivalrace)
			    {
			        g.SetColor(60, 255, 100);
			        Util.DrawStringShadow(g, circuitData.name_, barX + (barWidth / 2) - 5, barY, Graphics.GetColorOfRGB(30, 30, 30), 2);

			        barX += 10;
			        barWidth -= 10;
			        barY += 16;
			    }
			    if (matchRace)
			    {
			        // circuit_ is reloaded only when the page shows a different circuit id;
			        // DecideRaceEntry later passes circuit_ to the race estimation event.
			        if (circuit_ == null || circuit_.id_ != matchRaceCircuits_[page_][0])
			            circuit_ = apdat_.circuitData_[matchRaceCircuits_[page_][0]];
			    }
			    #endregion
			    #region バーの本体
			    Image chart = circuitData.GetChart(false);
			    int[] course = apdat_.mapInfo_[circuitData.course_][stage];

			    // 画像がないと見れないよ
			    if (course != null && chart != null)
			        g.DrawScaledImage(chart, barX + (barWidth - course[3] / 2) / 2, barY + (barHeight - course[4] / 2) / 2, course[3] / 2, course[4] / 2, course[1], course[2], course[3], course[4]);
			    #endregion
			    int rightX = TYPE_MEC_TRAINING_SELECT;
			    int rightDivW = rightX - 10;
			    int leftX = prizeX;
			    int DESIRED_Y = CURSOR_Y + 24;
			    // Although computed from box[8] like a horizontal value, RACE_AVAIL_X is used
			    // below as the vertical start of the match or rival team block and of the right
			    // column.
			    int RACE_AVAIL_X = box[8] - TYPE_SCRAP - 2;
			    if (matchRace)
			        RACE_AVAIL_X -= 20;

			    int finalY;
			    int prizeIndex;
			    if (!matchRace && !rivalrace)
			    {
			        #region コース画像
			        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			        g.DrawString("等级", leftX, CURSOR_Y);

			        CURSOR_Y += 18;
			        // エントリーランク	
			        int rCount = AppData.ClampMin((entry.level_ + 1) / 2, 5);
			        int rWidth = 17;
			        int rHeight = 14;
			        // Stars sit five to a row, 17 px apart, with 14 px between rows, and the whole
			        // block rises 3 px when there are more than five. Each star stands for two
			        // levels: level 4 gives stars 0 and 1 gold, while level 5 also makes star 2
			        // yellow (2 × 2 == 5 - 1).
			        for (int i = 0; i < rCount; i++)
			        {
			            int x = leftX + i % 5 * rWidth;
			            int y = CURSOR_Y - 4 + i / 5 * rHeight;
			            if (rCount > 5)
			                y -= 3;

			            int seb = 0;
			            if (i * 2 == entry.level_ - 1)		// 黄色ス
			                seb = 1;
			            else if (i * 2 < entry.level_ - 1)		// 金色ス
			                seb = 2;

			            // Frame 0 is drawn first as the empty star, then the chosen frame on top.
			            apdat_.resGame_.DrawSeb(g, x, y, 22, 0);
			            apdat_.resGame_.DrawSeb(g, x, y, 22, seb);
			        }
			        // Prize rows restart from DESIRED_Y, so their position does not depend on how
			        // many star rows were drawn.
			        CURSOR_Y = DESIRED_Y;

			        CURSOR_Y += 18;
			        g.SetColor(60, 100, 200);
			        g.DrawString("奖金", leftX, CURSOR_Y);	// 賞金
			        g.SetColor(30, 30, 30);
			        g.DrawString(YEN(entry.GetPrize(0)), rightDivW, CURSOR_Y, 4);

			        CURSOR_Y += 18;
			        g.SetColor(60, 100, 200);
			        // 大会参加状況
			        g.DrawString("成绩", leftX, CURSOR_Y);

			        g.SetColor(30, 30, 30);
			        // entryCount_ and championCount_ are passed as one tab-separated string for
			        // the template's <0> and <1> slots.
			        g.DrawString(LT("<0>战<1>胜", entry.entryCount_ + "\t" + entry.championCount_), rightDivW, CURSOR_Y, 4);
			        CURSOR_Y += 18;

			        g.SetColor(60, 100, 200);
			        g.DrawString("BEST", leftX, CURSOR_Y);
			        g.SetColor(30, 30, 30);
			        g.DrawString(apdat_.GetTimeString(circuitData.bestTime_), rightDivW, CURSOR_Y, 4);
			        #endregion
			    }
			    else
			    {
			        #region マッチレース画像

			        // A match race takes team, owner, car and driver from matchRaceTeams_[page_].
			        // A rival race uses the entry's rival car and the character at racers_[0][2],
			        // and coverTeam staying null skips the team block below.
			        game.multiplay.OnlineTeam coverTeam = null;
			        game.Owner coverOwner = null;
			        game.Car driverCar = null;
			        data.Character driverData = null;
			        if (matchRace)
			        {
			            coverTeam = matchRaceTeams_[page_];
			            coverOwner = coverTeam.owner_;
			            driverCar = coverTeam.car_;
			            driverData = coverTeam.driver_;
			        }
			        else
			        {
			            driverCar = entry.rivalCar_;
			            driverData = apdat_.characters_[entry.racers_[0][2]];
			        }

			        const int STR_MODOKI = 50;	// ロゴが原寸大で表示されないため
			        int xCenter = leftX + ((rightDivW - leftX) / 2);
			        CURSOR_Y = box[6] + 10;
			        // The car is drawn STR_MODOKI px below the name line, and 10 px lower still
			        // for a rematch or a rival race. The two types are exclusive, so at most one
			        // offset applies.
			        int PAINT_DEPEND_Y = CURSOR_Y + STR_MODOKI;
			        if (type_ == TYPE_MATCHRACE_REVANGE)
			            PAINT_DEPEND_Y += 10;

			        if (type_ == TYPE_RIVALRACE_ENTRY)
			            PAINT_DEPEND_Y += 10;

			        apdat_.DrawCar(g, xCenter - 10, PAINT_DEPEND_Y, new game.paint.PaintCar(driverCar, 4, 0, 0, 0).SetLoop(loopCounter_), new game.paint.PaintChara(driverData), 0, -1);
			        g.SetColor(255, 100, 60);
			        Util.DrawStringShadow(g, matchRace ? coverTeam.name_ : driverData.name_, xCenter, CURSOR_Y, Graphics.GetColorOfRGB(30, 30, 30), 2);

			        if (type_ == TYPE_MATCHRACE_REVANGE)
			        {
			            Balloon bl = new Balloon("一决胜负吧!!", -15972869) { Scale = 0.8f };
			            bl.Draw(g, xCenter - 10, PAINT_DEPEND_Y - 28);
			        }
			        // The team or prize rows start at RACE_AVAIL_X, not below the car.
			        CURSOR_Y = RACE_AVAIL_X;
			        #endregion
			        #region マッチレース参戦チーム情報
			        if (coverTeam != null)
			        {
			            int bg_rightX = rightDivW;
			            apdat_.resCom_.DrawSeb(g, leftX + 3, CURSOR_Y - 1, TYPE_BUILD_LIST);
			            apdat_.DrawNumImage(g, TYPE_USE_TOOL_CHARA, coverTeam.leaguePoint_, leftX + 25, CURSOR_Y + 1, 0, 0);
			            CURSOR_Y += 18;

			            // Both results come from the player's league point, a saved value and the
			            // team's league point, differing only in the last flag. The losing score
			            // is drawn as its absolute value next to its own marker sprite.
			            int winP = apdat_.GetLeagueResultScore(apdat_.GetLeaguePoint(), apdat_.save_.ints[TYPE_COMPOSE_EXECUTE], coverTeam.leaguePoint_, true);
			            int loseP = apdat_.GetLeagueResultScore(apdat_.GetLeaguePoint(), apdat_.save_.ints[TYPE_COMPOSE_EXECUTE], coverTeam.leaguePoint_, false);
			            g.SetColor(64, 64, 255);
			            g.DrawString("胜利", leftX, CURSOR_Y);
			            apdat_.DrawNumImage(g, TYPE_LVUP_RACE, winP, bg_rightX - 12, CURSOR_Y + 1, 0, 0);
			            apdat_.resCom_.DrawSebAnchor(g, bg_rightX - 12 - 1, CURSOR_Y + 1, TYPE_LVUP_RACE, 10, 4);
			            CURSOR_Y += 18;

			            g.SetColor(255, 64, 64);
			            g.DrawString("败北", leftX, CURSOR_Y);
			            apdat_.DrawNumImage(g, TYPE_LVUP_RACE_LIST, System.Math.Abs(loseP), bg_rightX - 12, CURSOR_Y + 1, 0, 0);
			            apdat_.resCom_.DrawSebAnchor(g, bg_rightX - 12 - 1, CURSOR_Y + 1, TYPE_LVUP_RACE_LIST, 11, 4);
			            CURSOR_Y += 18;

			            g.SetColor(60, 100, 200);
			            g.DrawString("奖金", leftX, CURSOR_Y);	// 賞金
			            g.SetColor(30, 30, 30);
			            g.DrawString(YEN(matchRaceMonies_[page_]), bg_rightX, CURSOR_Y, 4);
			        }
			        if (rivalrace)
			        {
			            CURSOR_Y += 18;
			            g.SetColor(60, 100, 200);
			            g.DrawString("奖金", leftX, CURSOR_Y);	// 賞金
			            g.SetColor(30, 30, 30);
			            g.DrawString(YEN(entry.GetPrize(0)), rightDivW, CURSOR_Y, 4);

			            CURSOR_Y += 18;
			            // A single prize is drawn as icon and count when it is an item whose icon
			            // may be shown; otherwise its name is drawn as text.
			            if (entry.GetPrizeItemNum() == 1)
			            {
			                DataPack pItem = entry.GetPrizeItem(0);
			                g.SetColor(60, 100, 200);
			                g.DrawString("奖品", leftX, CURSOR_Y);
			                if (pItem.type_ == DataPack.TYPE_ITEM && !pItem.Get<ItemData>().IsIconOmitable())
			                {
			                    int[] ia1 = apdat_.GetEvenlyDivisionArea(leftX, rightDivW, 6, 1, 2);
			                    ia1[0] -= 7;
			                    apdat_.DrawIcon(g, ia1[0], CURSOR_Y - 2, pItem, 0);
			                    apdat_.DrawNumImage(g, 24, pItem.opt_[0], ia1[1], CURSOR_Y + 1, 0, 4);
			                }
			                else
			                {
			                    string sn = pItem.GetName();
			                    int j3 = leftX + 20;
			                    g.SetColor(30, 30, 30);
			                    g.DrawText(sn, j3, CURSOR_Y, rightDivW - j3, 4);
			                }
			            }
			            else
			            {
			                // Two fixed slots are laid out, the first prize in division 1 and the
			                // second in division 0 of GetEvenlyDivisionArea. Slots beyond
			                // GetPrizeItemNum stay empty.
			                for (prizeIndex = 0; prizeIndex < 2; prizeIndex++)
			                {
			                    int[] ia2 = apdat_.GetEvenlyDivisionArea(leftX, rightDivW, 6, (prizeIndex + 1) % 2, 2);
			                    if (prizeIndex == 0)
			                        ia2[0] -= 7;
			                    else
			                        ia2[1] -= 7;
			                    if (prizeIndex < entry.GetPrizeItemNum())
			                    {
			                        DataPack pItem = entry.GetPrizeItem(prizeIndex);
			                        apdat_.DrawIcon(g, ia2[0], CURSOR_Y - 2, pItem, 0);
			                        apdat_.DrawNumImage(g, 24, pItem.opt_[0], ia2[1], CURSOR_Y + 1, 0, 4);
			                    }
			                }
			            }
			        }
			        #endregion
			    }
			    // Ordinary entries start the right column a fixed distance below DESIRED_Y. Match
			    // and rival races start it one row below RACE_AVAIL_X.
			    finalY = DESIRED_Y;
			    finalY += TYPE_TUNE_MACHINE_LIST;
			    if (matchRace || rivalrace)
			        finalY = RACE_AVAIL_X + 18;
			    if (entry != null)
			    {
			        // The casket count appears only when it is positive, with its icon scaled to
			        // 0.8.
			        if (entry.caskets_ > 0)
			        {
			            g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0, 0));
			            apdat_.resCom_.DrawSebAnchor(g, rightX + 2, finalY - 18 + 11 + 2, TYPE_TECH_UPGRADE, 1, 65);
			            g.PopMatrix();
			            int x = rightX + 20;
			            apdat_.DrawNumImage(g, TYPE_LVUP_SKILL, entry.caskets_, x, finalY - 18 + 11, 0, 64);
			        }
			    }
			    g.PushMatrix(Matrix.ScaleTemporary(0.78f, 0.78f, 0, 0));
			    apdat_.resCom_.DrawSeb(g, rightX + 2, finalY, TYPE_ANALYSIS_GROUP, road);
			    g.PopMatrix();
			    {
			        // The stage road value is shown beside the road icon only in weather 0, and
			        // only while it is 80 or less.
			        if (weather == 0)
			        {
			            int distanceLevel = circuitData.stageRoads_[road];
			            if (distanceLevel <= 80)
			            {
			                g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
			                apdat_.DrawNumImage(g, TYPE_MATCHRACE_ENTRY, string.Empty, distanceLevel, ";", rightX + 2 + 5, finalY + 9, 0, 2);
			                g.PopMatrix();
			            }
			        }
			    }
			    // Road colour and name share the road index; SPECKNAMES is read at 22 + road, the
			    // same offset GetAutoEntryRacers uses with GetSpeck.
			    g.SetColor(ChipModel.ROADTYPECOLORS[road]);
			    g.DrawString(CarData.SPECKNAMES[22 + road], rightX + 17, finalY);

			    g.DrawString(circuitData.GetCourseKm(___distance_level, 1) + "Km", box[7] - 10, finalY, 4);
			    finalY += 18;

			    g.SetColor(30, 30, 30);
			    // A temperature level of -1 turns the place and temperature text blue, +1
			    // orange-red; any other level keeps them dark grey.
			    int tempType = EntryData.GetTemperaturesLevel(temperature);
			    if (tempType == -1)		// 低温
			        g.SetColor(0, 128, 255);
			    if (tempType == +1)		// 高温
			        g.SetColor(255, 64, 0);

			    apdat_.DrawCircuitIcon(g, rightX, finalY, entry, circuitData, false);
			    g.DrawString(circuitData.place_, rightX + 17, finalY);

			    int overlayImg = EntryData.WEATHERICONS[weather];
			    // Weathers mapped to -1 in WEATHERICONS draw no overlay.
			    if (overlayImg != -1)
			    {
			        g.PushMatrix(Matrix.ScaleTemporary(0.78f, 0.78f, 0, 0));
			        apdat_.resCom_.DrawSeb(g, box[7] - TYPE_DEVCAR_GROUP, finalY, TYPE_STATUS_HINT, overlayImg);
			        g.PopMatrix();
			    }
			    g.DrawString(temperature + "℃", box[7] - 10, finalY, 4);

			    if (matchRace)
			    {
			        finalY += 18;
			        DataPack prize = matchRacePrizes_[page_][0];

			        g.PushMatrix(Matrix.ScaleTemporary(0.78f, 0.78f, 0, 0));
			        apdat_.DrawIcon(g, rightX, finalY - 1, prize.Get<ItemData>(), false);
			        g.PopMatrix();
			        apdat_.DrawNumImage(g, 24, prize.opt_[0], rightX + 17, finalY, 0, 0);	// 数
			    }
			    #region 画面下部の四角い枠
			    if (!matchRace && !rivalrace)
			    {
			        // The bottom frame belongs to ordinary entries only and starts 44 px above
			        // box[8], under a ruled line.
			        DataPack pPrizeItem = entry.GetPrizeItem(0);
			        DataPack pPrizeParticipation = entry.GetPrizePartic();
			        finalY = box[8] - 26 - 18;
			        g.SetColor(AppData.COLOR_RULED_LINE);
			        g.FillRect(box[9] + 2, finalY, box[10] - 4, 1);
			        finalY += 7;

			        g.SetColor(60, 100, 200);
			        g.DrawString("等级点数", prizeX, finalY);
			        g.SetColor(30, 30, 30);
			        g.DrawString("+" + entry.GetRankPoint(0), rightDivW + 20, finalY, 4);
			        int x = rightX + 20;
			        g.PushMatrix(Matrix.ScaleTemporary(0.67f, 0.67f, 0, 0));
			        apdat_.resCom_.DrawSeb(g, x, finalY - 1, TYPE_RECEIVED_MARKET, 0);
			        g.PopMatrix();
			        // The gauge gets a saved rank value, the next rank threshold, and this race's
			        // rank point gain.
			        apdat_.DrawRankGauge(g, x, finalY + 6, box[7] - 10 - x, apdat_.save_.ints[TYPE_LAYOFF], apdat_.GetNextRankPoint(-1), entry.GetRankPoint(0));
			        finalY += 18;

			        x = rightDivW - 30 - 2 - 16 + 20;
			        int x1 = finalY + 10;
			        int i1 = 0;
			        // Up to three cells are drawn: winner prize, participation prize, and special
			        // effect. A missing one is skipped before i1 increments, so i1 counts the
			        // cells actually drawn. The first drawn cell right-aligns at rightDivW + 20;
			        // later cells start at rightX + 20, and the second also gets a divider.
			        for (int i = 0; i < 3; i++)
			        {
			            #region
			            string sName = null;
			            DataPack pPrizeD = null;
			            bool acquire = false;
			            int startX = box[9] + 10;
			            int rightX1 = box[7] - 10;
			            if (i == 0)
			            {
			                sName = "冠军奖品";
			                pPrizeD = pPrizeItem;
			                acquire = entry.acquireWinningPrize_;
			                if (pPrizeD == null)
			                    continue;
			            }
			            if (i == 1)
			            {
			                sName = "参加奖";
			                pPrizeD = pPrizeParticipation;
			                acquire = entry.acquireParticPrize_;
			                if (pPrizeD == null)
			                    continue;
			            }
			            if (i == 2)
			            {
			                sName = "";
			                if (entry.specialEffectId_ == -1)
			                    continue;
			            }
			            if (i1 == 0)
			            {
			                rightX1 = rightDivW + 20;
			            }
			            else
			            {
			                startX = rightX + 20;
			            }
			            
			            g.SetColor(60, 100, 200);
			            g.DrawString(sName, startX, finalY);
			            if (i < 2)
			            {
			                // Prizes already received show a marker instead of their amount.
			                if (acquire)
			                {
			                    #region 取得済み
			                    g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
			                    apdat_.resGame_.DrawSebAnchor(g, rightX1, finalY - 1.5f, TYPE_DUMMY2, 0, 4);
			                    g.PopMatrix();
			                    #endregion
			                }
			                else
			                {
			                    #region 未取得
			                    ItemData pHeap = pPrizeD.Get<ItemData>();
			                    // Item id 0 is drawn as money using the prize's first option
			                    // value.
			                    if (pHeap.id_ == 0)
			                    {
			                        #region 金銭
			                        g.SetColor(30, 30, 30);
			                        g.DrawString(YEN(pPrizeD.opt_[0]), rightX1, finalY, 4);
			                        #endregion
			                    }
			                    else if (pHeap.id_ == 3 || pHeap.id_ == 4 || pHeap.id_ == 5)	// 注入剤・工具・偏光フィルター が何個か
			                    {
			                        // The number and icon are shrunk to fit 49 px. For 5 digits,
			                        // numsPlus is (5 - 1) / 3 = 1 and allowedX is 35 + 6 + 16 =
			                        // 57, so 49/57 (about 0.86) goes to ClampMax with 1.
			                        int itemByte = pPrizeD.opt_[0];
			                        int itemFigures = Util.GetNumFigures(itemByte);
			                        int numsPlus = (itemFigures - 1) / 3;
			                        int allowedX = itemFigures * 7 + (numsPlus) * 6 + 16;
			                        float scale = AppData.ClampMax(49f / allowedX, 1f);
			                        g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0, 0));
			                        apdat_.DrawNumFuel(g, itemByte, rightX1, finalY + 1 + 5, TYPE_TUNE_MACHINE_LIST);
			                        // The icon is placed left of the scaled number and re-centred
			                        // vertically by (16 - 16 × scale) / 2.
			                        apdat_.DrawIcon(g, rightX1 - allowedX * scale, finalY - 2 + (16f - 16f * scale) / 2, pHeap, false);
			                        g.PopMatrix();
			                    }
			                    else
			                    {
			                        // DrawItemNum returns the drawn width, and the icon goes 18 px
			                        // further left.
			                        int X_dest = apdat_.DrawItemNum(g, rightX1, finalY + 1, pHeap, pPrizeD.opt_[0], 4);
			                        apdat_.DrawIcon(g, rightX1 - X_dest - 18, finalY - 2, pHeap, false);
			                    }
			                    #endregion
			                }
			            }
			            else
			            {
			                string spvW = string.Empty;
			                if (entry.specialEffectId_ == 0)
			                {
			                    // The value is in hundredths and keeps only the tenths digit, e.g.
			                    // 1250 gives "12.5". A zero tenths digit is dropped, so 1205 gives
			                    // "12".
			                    spvW = string.Empty + entry.specialEffectValue_ / 100 + (((entry.specialEffectValue_ % 100) / 10) > 0 ? "." + ((entry.specialEffectValue_ % 100) / 10) + "" : "");	// 小数以下の処理
			                    spvW = LT("", spvW);	// 提供条件
			                }
			                g.SetColor(30, 30, 30);
			                g.DrawString(spvW, startX, finalY);
			            }

			            if (i1 == 1)
			            {
			                g.SetColor(AppData.COLOR_RULED_LINE);
			                g.FillRect(startX - 5, finalY, 1, 11);
			            }
			            i1++;
			            #endregion
			        }
			        // When no prize cell was drawn, the row shows the entry's qualification text
			        // instead, or a fixed "none" label when it has none.
			        if (i1 == 0)
			        {
			            string conditionLabel = "参加条件";
			            g.SetColor(60, 100, 200);
			            g.DrawText(conditionLabel, prizeX, finalY, box[10] - 20, 0);
			            x = prizeX + g.StringWidth(conditionLabel) + 10;
			            if (qualificationText != null)
			            {
			                g.SetColor(30, 30, 30);
			                g.DrawText(qualificationText, x, finalY, box[7] - 5 - x, 0);
			            }
			            else
			            {
			                g.SetColor(30, 30, 30);
			                g.DrawString("無し", rightDivW + 20, finalY, 4);
			            }
			        }
			    }
			    #endregion

			    // Pops the font pushed before the content branch.
			    g.PopFont();

			    #region 参加
			    finalY = GetBoxFooterY(box[8]);
			    if (type_ == TYPE_MATCHRACE_ENTRY)
			    {
			        for (int fc = 0; fc < 2; fc++)
			        {
			            // The match-race footer splits the window into two halves: fc 0 is the
			            // challenge button, fc 1 searches for another team at a shown price of
			            // 100.
			            int[] df = apdat_.GetEvenlyDivisionArea(box[9], box[7], 0, fc, 2);
			            int df2 = 1;
			            if (fc == 1)
			                df2 = 2;

			            // The callback reads fc while DrawButton runs it during this iteration, so
			            // the shared loop variable still holds the current button's value.
			            int[] rows = DrawButton(g, new ButtonRender((btnG, btnX, btnY, btnW, btnH) => 
						{
							string text = fc == 0 ? "挑战" : "找另外的";
						    btnG.PushFont(9);
						    int btnTextX = btnX + btnW / 2;
						    int btnTextY = btnY + 9;
						    if (fc == 1)
						    {
						        btnG.PushFont(8);
						        string price = YEN(100);
						        apdat_.resGame_.DrawSebAnchor(btnG, btnX + 20, btnY + btnH / 2 - 1, TYPE_SKILL_INFO, 0, 34);
						        int btnPriceWidth = 3 + 4 + 1 + btnG.StringWidth(price);
						        int btnPriceX = btnX + 20 - btnPriceWidth / 2;
						        int btnPriceY = btnY + btnH - 10;
						        g.SetColor(255, 255, 255, 128);
						        g.FillRect(btnPriceX - 1, btnPriceY, btnPriceWidth + 2, 9);
						        btnG.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
						        apdat_.resCom_.DrawSeb(btnG, btnPriceX, btnPriceY + 1, TYPE_ITEM_SHOP);
						        btnG.PopMatrix();
						        btnPriceX += 8;
						        btnG.SetColor(30, 30, 30);
						        // The price turns red when CheckMoney(100) fails.
						        if (!apdat_.CheckMoney(100))
						            btnG.SetColor(255, 0, 0);
						        Util.DrawStringShadow(btnG, price, btnPriceX, btnPriceY, Graphics.GetColorOfRGB(255, 255, 255));
						        btnG.PopFont();
						        btnTextX += 20;
						    }
						    btnG.SetColor(255, 255, 255);
						    btnG.DrawStringBold(text, btnTextX, btnTextY, Graphics.GetColorOfRGB(60, 100, 200), 2);
						    btnG.PopFont();
						}), df[2], finalY - 2, apdat_.resGame_.seb[TYPE_ENTRY_RACE], df2, TYPE_COMPOSE_EXECUTE, view_.CheckTouch(3, 131072 | fc), 2);

			            // The touch id 1 << 17 | fc equals the 131072 | fc passed to CheckTouch,
			            // so each button highlights with its own touch.
			            surface.GameView.AddTouch(g, 3, rows[0], rows[1], rows[2], rows[3], 1 << 17 | fc, TouchOption.Create(1024));
			        }
			    }
			    else if (type_ == TYPE_RIVALRACE_ENTRY)
			    {
			        int[] rows = DrawButton(g, new ButtonRender((btnG, btnX, btnY, btnW, btnH) =>
			        {
                        string text = "一决胜负";
			            btnG.PushFont(9);
			            int btnTextX = btnX + btnW / 2;
			            int btnTextY = btnY + 8;
			            btnG.SetColor(255, 255, 255);
			            btnG.DrawStringBold(text, btnTextX, btnTextY, Graphics.GetColorOfRGB(60, 100, 200), 2);
			            btnG.PopFont();
			        }), TYPE_PARTS_INFO, finalY - 2, apdat_.resGame_.seb[TYPE_ENTRY_RACE], 1, TYPE_COMPOSE_EXECUTE, view_.CheckTouch(3, 1310720), 2);

			        surface.GameView.AddTouch(g, 3, rows[0], rows[1], rows[2], rows[3], 1310720, TouchOption.Create(1024));
			    }
			    else if (type_ == TYPE_MATCHRACE_REVANGE)
			    {
			        int[] rows = DrawButton(g, new ButtonRender((btnG, btnX, btnY, btnW, btnH) =>
			        {
			            string text2 = "接受挑战";
			            btnG.PushFont(9);
			            int btnTextX = btnX + btnW / 2;
			            int btnTextY = btnY + 8;
			            btnG.SetColor(255, 255, 255);
			            btnG.DrawStringBold(text2, btnTextX, btnTextY, Graphics.GetColorOfRGB(60, 100, 200), 2);

			            btnG.PopFont();
			        }), TYPE_PARTS_INFO, finalY - 2, apdat_.resGame_.seb[TYPE_ENTRY_RACE], 1, TYPE_COMPOSE_EXECUTE, view_.CheckTouch(3, 1310720), 2);
			        surface.GameView.AddTouch(g, 3, rows[0], rows[1], rows[2], rows[3], 1310720, TouchOption.Create(1024));
			    }
			    else if (type_ == TYPE_LVUP_RACE)
			    {
			        g.SetColor(0, 0, 0);
			        // Level-up races and ordinary entries use a plain command button in touch
			        // group 2 with no id.
			        int[] rows = DrawCommand(g, "晋级", TYPE_PARTS_INFO, finalY, 2, true, 10);
			        surface.GameView.AddTouch(g, 2, rows[0], rows[1], rows[2], rows[3]);
			    }
			    else
			    {
			        g.SetColor(0, 0, 0);
			        int[] rows = DrawCommand(g, "参加", TYPE_PARTS_INFO, finalY, 2, true, 10);
			        surface.GameView.AddTouch(g, 2, rows[0], rows[1], rows[2], rows[3]);
			    }
			    #endregion

			    #region マッチレース専用の勝率ゲージ
			    if (matchRace || rivalrace)
			    {
			        game.multiplay.OnlineTeam team = null;
			        DataPack[] prizeArray = null;
			        int monies = 0;
			        DataPack prize = null;
			        if (matchRace)
			        {
			            team = matchRaceTeams_[page_];
			            prizeArray = matchRacePrizes_[page_];
			            monies = matchRaceMonies_[page_];
			            prize = prizeArray[0];
			        }

			        // value1_ == -1 marks the win rate as not yet computed. It is computed once,
			        // and value2_ restarts from 0.
			        if (value1_ == -1)
			        {
			            if (matchRace)
			                value1_ = apdat_.GetWinningPercentage(entry, matchRaceTeams_[page_], road, weather, temperature, circuitArray[1]);
			            else
			                value1_ = entry.winningPercent_;

			            value2_ = 0;
			        }
			        // The shown rate value2_ moves toward value1_ by a third of the gap each
			        // frame, e.g. toward 60: 0, 20, 33, 42. Small gaps go through ClampMin with 1
			        // (ClampMax with -1 when falling).
			        int difWnP = value1_ - value2_;
			        if (difWnP > 0)
			            value2_ += AppData.ClampMin(difWnP / 3, 1);
			        if (difWnP < 0)
			            value2_ += AppData.ClampMax(difWnP / 3, -1);

			        int iconX = rightDivW + 10;
			        // The gauge is centred between rightDivW and TYPE_PARTS_INFO.
			        iconX = rightDivW + (TYPE_PARTS_INFO - rightDivW) / 2;
			        int iconY = box[6] + 48;
			        if (rivalrace)
			            iconY += 5;

			        g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
			        apdat_.resGame_.DrawSebAnchor(g, iconX, iconY, TYPE_MEC_TRAINING_SELECT, 0, 34);
			        g.PopMatrix();

			        // The digit style follows the target rate value1_, not the animating value2_.
			        int numImg = TYPE_COMPENSATION;
			        if (value1_ <= 30)
			            numImg = TYPE_NEW_ENTRY;
			        if (value1_ >= TYPE_TUNEUPD_MACHINE)
			            numImg = TYPE_BOX_OPEN;
			        apdat_.DrawNumImage(g, numImg, string.Empty, value2_, ":", iconX, iconY + 4, 0, 34);	// 勝率
			        g.PushFont(6);
			        g.SetColor(60, 100, 200);
			        g.DrawString("胜 率", iconX, iconY - 6, TYPE_DUMMY1);
			        g.PopFont();
			    }
			    #endregion
			}
		}
		#endregion
		#endregion
	}
}
