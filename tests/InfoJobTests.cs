using game;
using game.map;
using main;
using Xunit;

namespace tests
{
	/// <summary>The factory's information screens, skill info and the soft-key bar over form buttons.</summary>
	public class InfoJobTests
	{
		[Fact]
		public void TeamInfoPagesAndGroupInfoShowTheTeam()
		{
			AppData apdat = Play.Factory();
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("本部");
			Play.Do("wait 3");
			Play.Tap("本部");
			Play.Do("wait 5");
			Play.Tap("队伍情报");
			Play.Do("wait 3");
			Play.Tap("队伍情报");
			Play.Do("wait 5");
			// page 1 runs past the car table (it has unused ids) to the parts
			Assert.Contains("队伍情报 1/4", Play.Frame);
			Assert.Contains(apdat.teamData_[0].GetName(), Play.Frame);
			Assert.Contains("部件", Play.Frame);
			Play.Tap(">");
			Play.Do("wait 3");
			Assert.Contains("获得车种一览", Play.Frame);
			Play.Tap(">");
			Play.Do("wait 3");
			Assert.Contains("C级执照", Play.Frame);
			Assert.Contains("未取得", Play.Frame);
			Play.Tap("返回");
			Play.Do("wait 5");
			Assert.DoesNotContain("队伍情报", Play.Frame);

			// the group row behind the menu opens the group's info
			Play.Do("key SOFT1");
			Play.Do("wait 5");
			Play.Do("tap 5 214");
			Play.Do("wait 5");
			Group group = apdat.groups_[0];
			Assert.Contains(group.GetName() + " - " + apdat.characters_[group.driver_].name_ + " 1/", Play.Frame);
			Assert.Contains("训练", Play.Frame);
		}

		[Fact]
		public void OfferShowsTheCandidatesSkills()
		{
			AppData apdat = Play.Factory();
			apdat.save_.ints[87] = 0;
			Play.Do("key SOFT1");
			Play.Do("wait 5");
			Play.Do("tap 5 214");
			Play.Do("wait 5");
			Play.Do("tap 200 232");
			Play.Do("wait 6");
			Play.Do("tap 152 224");
			Play.Do("wait 10");
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Assert.Contains("雇用人才", Play.Frame);
			Play.Do("tap 150 80");
			Play.Do("wait 5");
			Assert.Contains("的技能", Play.Frame);
			Assert.Equal(1, apdat.save_.ints[87]);
			string description = Description(Play.Frame);
			Play.Do("tap 100 60");
			Play.Do("wait 3");
			Assert.NotEqual(description, Description(Play.Frame));
			// the row tapped again closes the list
			Play.Do("tap 100 60");
			Play.Do("wait 5");
			Assert.Contains("雇用人才", Play.Frame);
			Assert.DoesNotContain("的技能", Play.Frame);
		}

		/// <summary>The skill's explanation under the list.</summary>
		private static string Description(string frame)
		{
			foreach (string line in frame.Split('\n'))
			{
				if (line.StartsWith("text 72 1"))
				{
					return line;
				}
			}
			return "";
		}

		[Fact]
		public void ButtonsUnderTheSoftKeyBarWinOverItAndTheSoftKeyStillWorks()
		{
			AppData apdat = Play.Factory();
			Building garage = apdat.mapFactory_.modelBuildings_[215][0];
			SelectCell(garage.mapchip_.GetXi(), garage.mapchip_.GetYi());
			Play.Do("wait 3");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("车库", Play.Frame);
			// the garage's sell button lies at y 248, under the 返回 soft key's area
			Play.Do("tap 190 251");
			Play.Do("wait 3");
			Play.Do("tap 190 251");
			Play.Do("wait 5");
			Assert.Contains("中进行出售吗？", Play.Frame);
			Play.Tap("否");
			Play.Do("wait 5");
			Assert.Single(apdat.GetCars());
			// (the garage takes the first soft key after a closed dialog as the dialog's)
			Play.Tap("返回");
			Play.Do("wait 5");
			Play.Tap("返回");
			Play.Do("wait 5");
			Assert.DoesNotContain("樱花GT", Play.Frame);
		}

		[Fact]
		public void RacedCarIsAnalysedInTheGarageAndTakenApartForResearch()
		{
			AppData apdat = Play.Factory();
			Car car = apdat.GetCars()[0];
			// a race gives the car analysis data; its first result talk opens the analysis (flag 0x20000)
			OpenEntryList();
			Play.Choose("樱町新人赛", "参加比赛");
			Race();
			Assert.True(car.GetAnalyzeValue() > 0);
			Assert.True(apdat.Check(0x20000));

			OpenGarage(apdat);
			Assert.Contains(car.GetAnalyzeValue() + ";", Play.Frame);	// the analysis command shows the car's data
			TapTwice("tap 151 251");
			Play.WaitFor("分析团队 1/");
			Play.Choose("分解之后进行分析", "对话窗口");
			for (int i = 0; i < 10 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");	// the garage takes the group when the talks are closed
				Play.Do("wait 10");
			}
			Group group = apdat.groups_[0];
			Assert.Equal(Group.WORK_ANALYSIS, group.mecWork_);
			Assert.Equal(4, car.state_);
			// the work takes real hours: move its clock back
			group.mecLastTime_ -= 24L * 60 * 60 * 1000;
			Assert.Contains(car.name_, Play.WaitFor("分析赛车"));
			int research = apdat.save_.ints[21];
			int kits = Store.GetInstance().kits_.Count;
			Play.Do("wait 100");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.DoesNotContain("分析赛车", Play.Frame);
			Assert.Empty(apdat.GetCars());
			Assert.True(apdat.save_.ints[21] > research);
			Assert.Equal(kits + 1, Store.GetInstance().kits_.Count);
			research = apdat.save_.ints[21];
			Assert.True(apdat.SaveGame());

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Empty(AppData.GetInstance().GetCars());
			Assert.Equal(research, AppData.GetInstance().save_.ints[21]);
		}

		[Fact]
		public void FirstWinOfTheCupBringsTheNewsAndANewRaceEvent()
		{
			AppData apdat = Play.Factory();
			data.EntryData cup = apdat.entryData_[1];
			foreach (int[] r in cup.racers_)
			{
				r[3] = r[4] = r[5] = 1;	// slow rivals: the team wins
			}
			OpenEntryList();
			Play.Choose("港町杯", "参加比赛");
			string seen = Race();
			Assert.Equal(1, cup.championCount_);
			// the cup's champion script: a wait, the news with its notice, an event
			for (int i = 0; i < 30 && !seen.Contains("最新号"); i++)
			{
				seen += Play.Do("wait 5");
				if (!Play.Frame.Contains("forms GameForm:3\n"))
				{
					seen += Play.Do("key 1048576");
				}
			}
			Assert.Contains("出现了新的比赛。", seen);
			Assert.Contains(cup.GetName(false) + "获得了冠军", seen);
			Assert.Contains("最新号", seen);
			for (int i = 0; i < 10 && !Play.Frame.Contains("forms GameForm:3\n"); i++)
			{
				Play.Do("key 1048576");	// each closes on SELECT, the wait by itself
				Play.Do("wait 20");
			}
			Assert.Contains("forms GameForm:3\n", Play.Frame);
		}

		/// <summary>Main menu > 比赛 (a talk, then the list of races).</summary>
		private static void OpenEntryList()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			for (int i = 0; i < 5 && !Play.Frame.Contains("比赛一览"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
		}

		/// <summary>From the race's 参加比赛: the start, the race and its windows back to the factory; the frames seen.</summary>
		private static string Race()
		{
			Play.Do("key 1048576");
			Play.WaitFor("登录出场者");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Play.Tap("参赛");	// too little fuel: the team races slower
			Play.Tap("参赛");
			Play.WaitFor("公式预选赛");
			string seen = "";
			for (int i = 0; i < 200 && (i < 6 || !Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3")); i++)
			{
				seen += Play.Do("key 1048576");
				seen += Play.Do("wait 20");
			}
			return seen;
		}

		[Fact]
		public void GarageOffersTheAnalysisOnlyWithTheFlagAndAnalysisData()
		{
			AppData apdat = Play.Factory();
			Car car = apdat.GetCars()[0];
			car.analyze_ = 5000;
			OpenGarage(apdat);
			TapTwice("tap 151 251");	// the garage's analysis command
			Assert.DoesNotContain("分析团队", Play.Frame);
			apdat.On(0x20000);
			car.analyze_ = 999;	// less than one point of analysis data
			TapTwice("tap 151 251");
			Assert.DoesNotContain("分析团队", Play.Frame);
			car.analyze_ = 5000;
			TapTwice("tap 151 251");
			Play.WaitFor("分析团队 1/");
		}

		[Fact]
		public void CircuitInfoOfALicenceTestAlreadyRunShowsItsCircuit()
		{
			AppData apdat = Play.Factory();
			data.EntryData entry = apdat.entryData_[apdat.licenseData_[0].entry_];
			entry.nextCircuit_ = entry.circuits_.Length;	// as the race leaves it
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			for (int i = 0; i < 5 && !Play.Frame.Contains("比赛一览"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.Choose("取得新的资格证", "接受考试");
			Play.Choose("接受考试", "登录出场者");
			Play.Do("key SOFT1");	// 赛程
			Play.Do("wait 5");
			Assert.Contains("绕圈数", Play.Frame);
			Assert.Equal(0, entry.nextCircuit_);
		}

		/// <summary>A command of the garage's row: the first tap selects it, the second decides.</summary>
		private static void TapTwice(string tap)
		{
			Play.Do("wait 2");	// the garage enables its commands in its update
			Play.Do(tap);
			Play.Do("wait 3");
			Play.Do(tap);
			Play.Do("wait 5");
		}

		[Fact]
		public void MembersWalkIntoTheFactoryAndComeBackForTheirGroup()
		{
			AppData apdat = Play.Factory();
			Group group = apdat.groups_[0];
			Human driver = apdat.SearchHuman(group.driver_);
			Assert.NotNull(driver);
			Assert.Equal(0, driver.belong_);
			Assert.Equal(group.GetMembers().Length, apdat.humans_[0].Size());
			Assert.NotNull(apdat.SearchHuman(3));
			Play.Do("wait 120");
			Assert.Empty(driver.route_);	// arrived at the group's place in the factory

			// a load makes them again
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(group.GetMembers().Length, AppData.GetInstance().humans_[0].Size());
		}

		/// <summary>Opens the garage building on the factory map.</summary>
		private static void OpenGarage(AppData apdat)
		{
			Building garage = apdat.mapFactory_.modelBuildings_[215][0];
			SelectCell(garage.mapchip_.GetXi(), garage.mapchip_.GetYi());
			Play.Do("wait 3");
			Play.Do("key SELECT");
			Play.WaitFor("车库");
		}

		/// <summary>Moves the factory's cursor to the cell with the arrow keys and presses SELECT there.</summary>
		private static void SelectCell(int x, int y)
		{
			form.GameForm game = AppData.GetInstance().frmGame_;
			for (int n = 0; n < 40; n++)
			{
				int[] c = game.GetCurCellLocation();
				if (c[0] == x && c[1] == y)
				{
					Play.Do("key SELECT");
					return;
				}
				Play.Do("key " + (c[0] < x ? "RIGHT" : c[0] > x ? "LEFT" : c[1] < y ? "DOWN" : "UP"));
			}
			Assert.Fail("cursor does not reach " + x + "," + y);
		}
	}
}
