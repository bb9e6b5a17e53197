using main;
using Xunit;

namespace tests
{
	/// <summary>Online match and rival races, played through the Player; friends are in FriendJobTests.</summary>
	public class OnlineJobTests
	{
		/// <summary>Main menu > 比赛 (TYPE_ENTRY_LIST), talks paged away.</summary>
		private static void OpenEntryList()
		{
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			Play.Do("wait 5");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.WaitFor("比赛一览");
		}

		/// <summary>From the entry window (登录出场者): 出发, the fuel warning's 参赛, the talks, the race and its windows,
		/// back to the factory; returns every frame seen after the race.</summary>
		private static string RaceFromTheEntryWindow()
		{
			Play.Do("tap 120 244");	// 出发
			Play.Do("wait 5");
			Play.Tap("参赛");	// a new game's tank is short: the code warns, the team races slower
			if (Play.Frame.Contains("由于燃料不足"))
			{
				Play.Tap("参赛");
			}
			System.Text.StringBuilder seen = new System.Text.StringBuilder();
			for (int i = 0; i < 80 && !(i > 20 && Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3")); i++)
			{
				seen.Append(Play.Do("key 1048576"));
				seen.Append(Play.Do("wait 20"));
			}
			Assert.EndsWith("forms GameForm:3", Play.Frame.Split('\n')[0]);
			Assert.Contains("RaceForm", seen.ToString());
			return seen.ToString();
		}

		[Fact]
		public void MatchRaceFindsAnOpponentOnTheServerStandInAndIsRacedAndLogged()
		{
			AppData apdat = Play.Factory();
			apdat.On(4096);	// rank 2's bonus opens 对战 (rankbonus.txt script1 7,4096)
			OpenEntryList();
			Play.Tap("对战(1)");
			Assert.Contains("与其他队伍进行对战", Play.Frame);
			Play.Do("key 1048576");
			Play.WaitFor("单挑赛 报名");
			Assert.Contains("挑战", Play.Frame);
			Assert.Contains("找另外的", Play.Frame);
			long money = apdat.save_.lngs[0];

			// 找另外的: the next opponent for 100元
			Play.Do("tap 169 227");
			Play.Do("tap 169 227");
			Play.Do("wait 10");
			Assert.Equal(money - 100, apdat.save_.lngs[0]);

			// 挑战: the entry window for the race against the team found, then the race
			Play.Do("tap 68 227");
			Play.Do("tap 68 227");
			Play.Do("wait 5");
			Play.WaitFor("登录出场者");
			Assert.Contains("出发", Play.Frame);
			int grain = apdat.GetGrain();
			string seen = RaceFromTheEntryWindow();

			// the result window (对战结果), the league points it moved and the log of the match, kept by a save
			Assert.Contains("对战结果", seen);
			Assert.Single(apdat.matchLog_[0]);
			game.multiplay.BattleLog log = apdat.matchLog_[0][0];
			Assert.True(log.decision_);
			Assert.Contains(log.result_ == 1 ? "战胜了" : "输给了", seen);
			Assert.Equal(log.result_ == 1, log.myScore_ > 0);
			int league = System.Math.Max(0, log.myScore_);
			Assert.Equal(league, apdat.GetLeaguePoint());
			Assert.Equal(1, apdat.save_.ints[80]);
			Assert.True(apdat.GetGrain() >= grain + 10);	// the match's prize (grain chips, event 447)

			// the team raced was uploaded to the server stand-in, and reads back as the game reads a team found there
			system.GameDataRecord rd = new system.GameDataRecord(0, false);
			rd.Add("s_info");
			rd.Add("d0");
			rd = system.KairoService.GetInstance().ConnectGameData(rd);
			game.multiplay.OnlineTeam uploaded = new game.multiplay.OnlineTeam(rd);
			java.io.ByteArrayInputStream stream = new java.io.ByteArrayInputStream(rd.GetData("d0"));
			uploaded.owner_.DeserializeUpload(stream);
			uploaded.car_.DeserializeUpload(stream);
			uploaded.driver_.DeserializeUpload(stream);
			data.Character driver = apdat.characters_[uploaded.driver_.id_];
			Assert.Equal(driver.status_, uploaded.driver_.status_);
			Assert.Equal(apdat.GetTeamName(), uploaded.name_);
			Assert.True(apdat.SaveGame());

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			apdat = AppData.GetInstance();
			Assert.Equal(league, apdat.GetLeaguePoint());
			Assert.Equal(log.result_, apdat.matchLog_[0][0].result_);
			Assert.Equal(log.team_.name_, apdat.matchLog_[0][0].team_.name_);
		}

		[Fact]
		public void MatchWindowShowsItsEntrysWinRateWhileAGroupHoldsACarForRepair()
		{
			AppData apdat = Play.Factory();
			apdat.On(4096);
			game.Group group = apdat.groups_[1];	// a repair ordered (TYPE_REPAIR_CAR): the group holds the car
			group.repair_ = apdat.garage_[0];
			group.SetCar(apdat.garage_[0]);
			group.SetMechanicWork(3, 0, true);
			OpenEntryList();
			Play.Tap("对战(1)");
			Play.Do("key 1048576");
			Play.WaitFor("单挑赛 报名");
			Play.Do("wait 30");	// the gauge counts up to the rate
			int rate = ((form.SubForm)kairo.unity.form.FormManager.GetInstance().GetTopForm()).value1_;
			Assert.InRange(rate, 1, 99);
			Assert.Contains("胜 率", Play.Frame);
			Assert.Contains(" " + rate + ":", Play.Frame);

			// 挑战: the entry screen of the match shows the same rate for the car it proposes
			Play.Do("tap 68 227");
			Play.Do("tap 68 227");
			Play.WaitFor("登录出场者");
			Assert.Contains("胜率 " + rate + "%", Play.Frame);
		}

		[Fact]
		public void RivalRaceWonGivesTheMatchGiftAndClosesTheRivalry()
		{
			AppData apdat = Play.Factory();
			data.EntryData rival = apdat.entryData_[3];	// 对决 against 黑泽 (type 6)
			rival.Find(true);
			Play.Do("wait 5");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			foreach (int[] r in rival.racers_)
			{
				if (r[0] == rival.racers_[0][0])
				{
					r[3] = r[4] = r[5] = 1;	// the rival's cars crawl: the race is won
				}
			}
			int stock = apdat.itemData_[150].GetStock();
			OpenEntryList();
			Play.Choose("黑泽", "单挑赛 报名");
			Assert.Contains("一决胜负", Play.Frame);
			Play.Do("tap 119 211");	// the 一决胜负 button (right of its label)
			Play.Do("tap 119 211");
			Play.WaitFor("登录出场者");
			string seen = RaceFromTheEntryWindow();

			Assert.Contains("战胜了", seen);
			Assert.Contains("比赛升级券", seen);	// TYPE_MATCH_GIFT: the entry's prize
			Assert.Contains("入手!!", seen);
			Assert.Equal(stock + 1, apdat.itemData_[150].GetStock());
			Assert.Equal(4, rival.state_);
		}

		[Fact]
		public void ServerUnreachableShowsTheCommunicationError()
		{
			AppData apdat = Play.Factory();
			apdat.On(4096);
			OpenEntryList();
			Play.Tap("对战(1)");
			string url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			try
			{
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
				Play.Do("key 1048576");
				Play.WaitFor("发生了通信错误。");
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			}
			Assert.DoesNotContain("单挑赛 报名", Play.Frame);
			Play.Tap("明白。");	// Play.Do fails on an exception printed on the way
			Play.Do("wait 5");
			Assert.Contains("比赛一览", Play.Frame);
		}

		[Fact]
		public void AnotherOpponentCostsMoneyAndTooLittleGetsTheCodesAnswer()
		{
			AppData apdat = Play.Factory();
			apdat.On(4096);
			OpenEntryList();
			Play.Tap("对战(1)");
			Play.Do("key 1048576");
			Play.WaitFor("单挑赛 报名");
			apdat.save_.lngs[0] = 50;
			Play.Do("tap 169 227");
			Play.Do("wait 3");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(50, apdat.save_.lngs[0]);
		}
	}
}
