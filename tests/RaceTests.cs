using main;
using Xunit;

namespace tests
{
	/// <summary>Races (entry, the race, results, ceremony) and race licences, played through the Player.</summary>
	public class RaceTests
	{
		/// <summary>Pages talks and notices until the factory is alone on the screen.</summary>
		private static void Quiet()
		{
			for (int i = 0; i < 20 && !Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
		}

		/// <summary>Main menu > 比赛 (a talk, then TYPE_ENTRY_LIST).</summary>
		private static void OpenEntryList()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			for (int i = 0; i < 2 && !Play.Frame.Contains("比赛一览"); i++)	// the menu may come back on the race list
				Play.Tap("比赛");
			Play.Do("wait 5");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.WaitFor("比赛一览");
		}

		/// <summary>A row of a list: the first tap selects it, the second opens it.</summary>
		private static void Open(string label)
		{
			Play.Tap(label);
			Play.Tap(label);
			Play.Do("wait 5");
		}

		/// <summary>From 登录出场者 (TYPE_ENTRY_MACHINE): 出发, and 参赛 on the fuel warning if it comes.</summary>
		private static void Start()
		{
			Play.Do("key 1048576");
			Play.Do("wait 5");
			if (Play.Frame.Contains("由于燃料不足"))
			{
				Open("参赛");
			}
			for (int i = 0; i < 10 && !Play.Frame.Contains("RaceForm"); i++)
			{
				Play.Do("key 1048576");	// talks before the race (the team's chances)
				Play.Do("wait 10");
			}
			Play.WaitFor("RaceForm");
		}

		/// <summary>Runs the race and its windows (results, prizes, fans, experience, ceremony) back to a quiet factory;
		/// returns every frame seen on the way.</summary>
		private static string RunRace()
		{
			System.Text.StringBuilder seen = new System.Text.StringBuilder();
			for (int i = 0; i < 200; i++)
			{
				seen.Append(Play.Do("key 1048576"));
				seen.Append(Play.Do("wait 20"));
				if (i > 5 && Play.Frame.StartsWith("frame") && Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3"))
				{
					break;
				}
			}
			Assert.EndsWith("forms GameForm:3", Play.Frame.Split('\n')[0]);
			return seen.ToString();
		}

		[Fact]
		public void RaceFromTheEntryListPaysItsPrizeAndIsKeptInASave()
		{
			AppData apdat = Play.Factory();
			long money = apdat.save_.lngs[0];
			data.EntryData entry = apdat.entryData_[0];
			Assert.Equal(0, entry.entryCount_);

			OpenEntryList();
			Open("樱町新人赛");
			Assert.Contains("参加比赛", Play.Frame);
			Play.Do("key 1048576");
			Play.WaitFor("登录出场者");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			// a new game has 50 mL, the race needs more: the code warns and lets the team race slower
			Assert.Contains("由于燃料不足", Play.Frame);
			Open("参赛");
			Play.WaitFor("公式预选赛");
			string seen = RunRace();

			Assert.Contains("决胜赛结果", seen);
			Assert.Contains("取得经验值", seen);
			Assert.Equal(1, entry.entryCount_);
			Assert.InRange(entry.highRank_, 0, 4);
			Assert.Equal(0, apdat.GetFuel());
			if (entry.highRank_ < 3)
			{
				Assert.True(apdat.save_.lngs[0] > money);
			}
			if (entry.highRank_ == 0)
			{
				Assert.Contains("颁奖典礼", seen);
			}
			int rank = entry.highRank_;
			long kept = apdat.save_.lngs[0];
			Assert.True(apdat.SaveGame());

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			apdat = AppData.GetInstance();
			Assert.Equal(rank, apdat.entryData_[0].highRank_);
			Assert.Equal(1, apdat.entryData_[0].entryCount_);
			Assert.Equal(kept, apdat.save_.lngs[0]);
		}

		/// <summary>From 比赛一览: 樱町新人赛 > 参加比赛, to the entry screen (登录出场者).</summary>
		private static void OpenEntry()
		{
			Open("樱町新人赛");
			for (int i = 0; i < 5 && !Play.Frame.Contains("登录出场者"); i++)
			{
				Play.Do("key 1048576");	// 参加, then the talks before the entry
				Play.Do("wait 10");
			}
			Assert.Contains("登录出场者", Play.Frame);
		}

		[Fact]
		public void EntryOffersEachCarOnceAndProposesTheCarsLastRaced()
		{
			AppData apdat = Play.Factory();
			OpenEntryList();
			OpenEntry();
			// one car, two drivers: the first driver's row has the car, the second's none
			Assert.Contains("text 124 95 樱花GT", Play.Frame);
			Assert.DoesNotContain("text 124 162 樱花GT", Play.Frame);
			Start();
			RunRace();

			// a faster car bought after the race: the next entry still proposes the car last raced first
			game.Car second = new game.Car(0, apdat.NewCarId(), 1);
			second.name_ = "二号车";
			apdat.garage_.Add(second);
			OpenEntryList();
			OpenEntry();
			Assert.Contains("text 124 95 樱花GT", Play.Frame);
			Assert.Contains("text 124 162 二号车", Play.Frame);
		}

		/// <summary>The win rate the race list asks for (no car: the entry screen's proposal) is the entry screen's for the
		/// car it proposes, worked out from the race's own lap figures: the first race reads high and is won; 港町杯 with
		/// the starting car, slowed on a new game's tank like every race that needs more fuel than it holds, reads low.</summary>
		[Fact]
		public void WinRateOfTheRaceListIsTheEntryScreensAndAgreesWithTheRace()
		{
			AppData apdat = Play.Factory();
			data.EntryData first = apdat.entryData_[0];
			OpenEntryList();
			int listed = apdat.GetWinningPercentage(first, null, null);
			int harbour = apdat.GetWinningPercentage(apdat.entryData_[1], null, null);
			OpenEntry();
			int[][] proposed = ((form.SubForm)kairo.unity.form.FormManager.GetInstance().GetTopForm()).qlist1_;
			Assert.Equal(listed, apdat.GetWinningPercentage(first, apdat.groups_[proposed[0][0]], apdat.SearchGarage(proposed[0][1])));
			Assert.InRange(listed, 70, 99);
			Assert.InRange(harbour, 1, 30);
			Start();
			RunRace();
			Assert.Equal(0, first.highRank_);
		}

		[Fact]
		public void RaceWearsTheCarAndTheGarageRepairsOnlyTheLossForItsShownCost()
		{
			AppData apdat = Play.Factory();
			game.Car car = apdat.garage_[0];
			int max = car.GetSpeck(data.CarData.SPECK_DURABILITY, true, true);
			int points = apdat.save_.ints[21];
			foreach (game.Group g in apdat.groups_)
			{
				g.mecLastTime_ -= 10 * 60 * 1000;	// ten idle minutes in the factory before the race
			}
			OpenEntryList();
			OpenEntry();
			Start();
			RunRace();
			Play.Do("wait 60");
			Assert.True(car.durability_ < max);

			// the garage list's car (TYPE_GARAGE), its repair command (the third) with research data
			GarageJobTests.GarageList();
			for (int i = 0; i < 2 && !Play.Frame.Contains("潜力"); i++)
			{
				Play.Do("tap 100 40");
				Play.Do("wait 5");
			}
			TapRepair();
			System.Text.RegularExpressions.Match cost = System.Text.RegularExpressions.Regex.Match(Play.Frame, @" (\d+)P\r?\n");
			Assert.True(cost.Success, Play.Frame);
			Assert.Contains("回复耐久度。", Play.Frame);
			for (int i = 0; i < 2 && Play.Frame.Contains("回复耐久度"); i++)
			{
				Play.Tap("是");
				Play.Do("wait 10");
			}
			Assert.Equal(max, car.durability_);
			points -= int.Parse(cost.Groups[1].Value);
			Assert.Equal(points, apdat.save_.ints[21]);
			Assert.Contains("樱花GT的修理完成了！", Play.Frame);

			// a whole car: the command offers no repair and takes nothing
			for (int i = 0; i < 4 && !Play.Frame.Contains("潜力"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains("潜力", Play.Frame);
			TapRepair();
			Assert.DoesNotContain("回复耐久度", Play.Frame);
			Assert.Equal(points, apdat.save_.ints[21]);
		}

		/// <summary>On the garage's car (TYPE_GARAGE): its third command, repair (the first tap selects it).</summary>
		private static void TapRepair()
		{
			Play.Do("tap 109 251");
			Play.Do("wait 3");
			Play.Do("tap 109 251");
			Play.Do("wait 10");
		}

		[Fact]
		public void EnoughRankPointsRaiseTheRankWithItsScreenAndAFullTank()
		{
			AppData apdat = Play.Factory();
			Assert.Equal(0, apdat.save_.ints[53]);
			apdat.save_.ints[61] = apdat.GetNextRankPoint(-1);	// the points a few races would give
			Play.Do("wait 30");
			Assert.Contains("等级提升!!", Play.Frame);
			Assert.Equal(1, apdat.save_.ints[53]);
			Assert.Equal(0, apdat.save_.ints[61]);
			for (int i = 0; i < 10 && apdat.GetFuel() < apdat.GetFuelMax(); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 20");
			}
			Assert.Equal(apdat.GetFuelMax(), apdat.GetFuel());	// the rank-up gift fills the tank
		}

		[Fact]
		public void GrandPrixEntryThenItsNextRoundStartsFromTheProgramme()
		{
			AppData apdat = Play.Factory();
			apdat.licenseData_[0].ChangeState(data.LicenseData.STATE_ACQUIRE);	// opens 地区大奖赛
			apdat.AddFuel(apdat.GetFuelMax());
			Play.Do("wait 10");
			Quiet();
			data.EntryData gp = apdat.entryData_[2];
			OpenEntryList();
			Play.Tap("大奖赛(1)");
			Play.Do("wait 5");
			Play.Tap("地区大奖赛");	// the only row, already selected
			Play.WaitFor("大奖赛 报名");
			Play.Do("key 1048576");
			Play.WaitFor("报名参加地区大奖赛吗？");
			Play.Tap("是");	// selected already: one tap decides
			Play.Do("wait 5");
			Assert.Equal(gp.id_, apdat.save_.ints[23]);	// the grand prix is under way
			Assert.Equal(0, gp.nextCircuit_);
			Quiet();
			Play.Do("key SOFT1");	// during a grand prix the menu has the series ranking (TYPE_RANK)
			Play.Do("wait 3");
			Open("队伍排名");
			Assert.Contains("1. 新车队", Play.Frame);	// no points yet: the player's team first
			Assert.Contains("0P", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 3");
			Quiet();
			Play.Do("key SOFT2");	// the factory's 比赛 key during a grand prix: its next round
			Play.WaitFor("距下一战还有1分。");	// the first round opens a minute after the entry
			Play.Tap("明白。");
			Quiet();
			gp.lastRaceTime_ -= 60 * 60 * 1000;	// an hour later

			Play.Do("key SOFT2");
			Play.WaitFor("出发前往");
			Start();
			RunRace();
			Assert.Equal(1, gp.nextCircuit_);
			Assert.Equal(gp.id_, apdat.save_.ints[23]);
		}

		private static int Field(object o, string name)
		{
			return (int)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
		}

		[Fact]
		public void ParadeComesBackOnBootWalksItsTrackAndTalksWhenTapped()
		{
			AppData apdat = Play.Factory();
			apdat.save_.ints[137] = 1;	// the troupe was in town when the game was saved
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Play.Do("wait 30");
			Quiet();
			apdat = AppData.GetInstance();
			Assert.Equal(3, apdat.humans_[4].Size());	// the leader (GetChindonTrack) and two behind
			game.Human leader = (game.Human)apdat.humans_[4].ElementAt(0);
			Assert.Equal(0, leader.chindonNumber_);
			float x = leader.x_;
			Play.Do("wait 20");
			Assert.NotEqual(x, leader.x_);	// walking along the road in front of the factory

			// a tap on the leader talks to the troupe (TYPE_CHINDON): its offer of an advert for badges
			form.GameForm game = apdat.frmGame_;
			int tx = (int)leader.x_ - Field(game, "camX_");
			int ty = (int)leader.y_ - Field(game, "camY_") + form.GameForm.VIEW_Y;
			Play.Do("tap " + tx + " " + ty);
			Play.Do("wait 5");
			for (int i = 0; i < 6 && !Play.Frame.Contains("观看广告"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Assert.Contains("观看广告，获得徽章吧!!", Play.Frame);
			Play.Tap("是");
			Play.Do("wait 5");
			Assert.Contains("通信失败了。", Play.Frame);	// no advert network here: the code's answer
			Assert.Equal(0, leader.chindonReadCnt_);
		}

		[Fact]
		public void ParadeTurnsAtTheRoadsEndAndLeavesOnceItsAdvertIsDone()
		{
			AppData apdat = Play.Factory();
			Assert.True(apdat.frmGame_.AppearChindon());
			Assert.False(apdat.frmGame_.AppearChindon());	// one troupe at a time
			game.Human leader = (game.Human)apdat.humans_[4].ElementAt(0);
			float start = leader.x_;
			float end = leader.route_[0][0];
			leader.x_ = end;
			leader.route_.Clear();
			Play.Do("wait 2");
			Assert.Single(leader.route_);
			Assert.True(System.Math.Abs(leader.route_[0][0] - start) < 1f);	// back the other way

			foreach (game.Human h in new System.Collections.Generic.List<object>(EnumerateHumans(apdat)))
			{
				h.chindonCmEnd_ = true;
				h.route_.Clear();
			}
			Play.Do("wait 5");
			Assert.Equal(0, apdat.humans_[4].Size());
			Assert.Equal(0, apdat.save_.ints[137]);
		}

		private static System.Collections.Generic.IEnumerable<object> EnumerateHumans(AppData apdat)
		{
			for (int i = 0; i < apdat.humans_[4].Size(); i++)
			{
				yield return apdat.humans_[4].ElementAt(i);
			}
		}

		[Fact]
		public void LevelUpTicketRaisesAWonRaceFromTheStore()
		{
			AppData apdat = Play.Factory();
			data.EntryData entry = apdat.entryData_[0];
			apdat.itemData_[150].AddStock(1);	// 比赛升级券 (item shop)
			entry.levelupPossible_ = true;	// won once
			int level = entry.level_;
			long prize = entry.GetPrize(0);
			Play.Tap("仓库");	// 设施情报 > 持有物一览 (TYPE_STORE), the ticket is the first row
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.WaitFor("比赛升级券");
			Play.Do("key 0x2000000");	// use
			Play.WaitFor("晋级可能的比赛一览");	// TYPE_LVUP_RACE_LIST
			Play.Do("key 1048576");
			Play.WaitFor("赛车晋级");	// TYPE_LVUP_RACE
			Play.Do("key 1048576");
			Play.WaitFor("挑战上位比赛吗？");
			Play.Tap("是");
			Play.Do("wait 5");
			Assert.Equal(0, apdat.itemData_[150].GetStock());
			Assert.True(entry.level_ > level);
			Assert.True(entry.GetPrize(0) > prize);
		}

		[Fact]
		public void StrongerCarAndDriverMakeAFasterLap()
		{
			AppData apdat = Play.Factory();
			data.EntryData entry = apdat.entryData_[0];
			data.CircuitData circuit = entry.GetCircuit(-1);
			int slow = circuit.GetPreliminary(entry, 0, 50, 50, 50, null, null);
			int fast = circuit.GetPreliminary(entry, 0, 80, 50, 50, null, null);
			Assert.True(fast < slow);
			int rookie = circuit.GetPreliminary(entry, 0, 50, 50, 50, null, apdat.characters_[17]);
			int ace = circuit.GetPreliminary(entry, 0, 50, 50, 50, null, apdat.characters_[15]);
			Assert.True(ace < rookie);
			Assert.True(rookie <= slow);
		}

		[Fact]
		public void LicenceExamWithinThePassTimeWinsTheLicenceAndItsRaces()
		{
			AppData apdat = Play.Factory();
			data.LicenseData license = apdat.licenseData_[0];
			Assert.Equal(data.LicenseData.STATE_FINDED, license.state_);
			Assert.Equal(0, apdat.entryData_[22].state_);
			Assert.Equal(0, apdat.entryData_[2].state_);	// 地区大奖赛 needs the C licence
			apdat.AddFuel(apdat.GetFuelMax());	// a full tank: the exam at full speed

			OpenEntryList();
			Play.Tap("取得新的资格证");	// the selected row opens at the first tap
			Play.WaitFor("新资格证");
			Assert.Contains("『 C级执照 』", Play.Frame);
			Assert.Contains("合格时间", Play.Frame);
			Play.Do("key 1048576");
			Play.WaitFor("登录出场者");
			Start();
			string seen = RunRace();

			Assert.Contains("确认资格证", seen);
			Assert.Equal(data.LicenseData.STATE_ACQUIRE, license.state_);
			Assert.NotEqual(0, apdat.entryData_[22].state_);	// the races the licence gates are found
			Assert.NotEqual(0, apdat.entryData_[2].state_);
			Assert.True(apdat.SaveGame());

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(data.LicenseData.STATE_ACQUIRE, AppData.GetInstance().licenseData_[0].state_);
		}

		[Fact]
		public void LicenceExamSlowerThanThePassTimeKeepsTheLicenceOpen()
		{
			AppData apdat = Play.Factory();
			data.LicenseData license = apdat.licenseData_[0];
			OpenEntryList();
			Play.Tap("取得新的资格证");	// the selected row opens at the first tap
			Play.WaitFor("新资格证");
			Play.Do("key 1048576");
			Play.WaitFor("登录出场者");
			Start();	// 50 mL for an 85 mL exam: the car runs slower than the pass time
			string seen = RunRace();

			Assert.DoesNotContain("确认资格证", seen);
			Assert.Equal(data.LicenseData.STATE_FINDED, license.state_);
			Assert.Equal(0, apdat.entryData_[22].state_);
		}

		[Fact]
		public void HighScoreScreenShowsTheKeptScores()
		{
			AppData apdat = Play.Factory();
			apdat.AddMoney(70000, false);	// 100,000: a new money high score
			Assert.Equal(100000, apdat.GetMoneyHighScore());
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("系统");
			Play.Tap("系统");
			Play.Do("wait 3");
			Open("高分记录");
			Assert.Contains("最高分 1/2", Play.Frame);
			Assert.Contains("最高通关点数", Play.Frame);
			Play.Do("key RIGHT");
			Play.Do("wait 3");
			Assert.Contains("最高分 2/2", Play.Frame);
			Assert.Contains("100,000", Play.Frame);
		}

		[Fact]
		public void LicenceIsFoundOnlyWhenItsRaceResultsAreMet()
		{
			Play.NewGame();
			AppData apdat = AppData.GetInstance();
			data.LicenseData b = apdat.licenseData_[1];	// needs 港町杯 won and 地区大奖赛 in the top 3
			Assert.Equal(data.LicenseData.STATE_UNFINDED, b.state_);
			Assert.False(b.CheckAchievementTerm());
			apdat.entryData_[1].highRank_ = 0;
			apdat.entryData_[2].highRank_ = 3;
			Assert.False(b.CheckAchievementTerm());
			apdat.entryData_[2].highRank_ = 2;
			Assert.True(b.CheckAchievementTerm());
		}

		[Fact]
		public void RacingFromTheStartReachesRankTwoAndItsMatches()
		{
			AppData apdat = Play.Factory();
			string ranks = "";	// each rank-up screen: "+" when it shows the rank before and after
			for (int i = 0; i < 15 && apdat.save_.ints[53] < 2; i++)
			{
				apdat.AddFuel(apdat.GetFuelMax());	// what the fuel tank yields between races
				apdat.save_.lngs[3] += 60 * 60 * 1000;	// an hour: a free group repairs the raced car
				Play.Do("wait 5");
				OpenEntryList();
				OpenEntry();
				Start();
				RunRace();
				Play.Do("wait 30");
				if (Play.Frame.Contains("队伍的等级提升了!!"))
					ranks += Play.Frame.Contains("text 104 169 " + apdat.save_.ints[53] + "\ntext 152 169 " + (apdat.save_.ints[53] + 1)) ? "+" : "?";
				Quiet();	// the rank-up screen and its gift
			}
			Assert.Equal(2, apdat.save_.ints[53]);
			Assert.Equal("++", ranks);
			OpenEntryList();
			Assert.Contains("对战(", Play.Frame);
		}
	}
}
