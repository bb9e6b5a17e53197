using System.Linq;
using data;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of development: research in the laboratory, cars and parts.</summary>
	public class DevelopJobTests
	{
		/// <summary>The factory once the first research item is found and its talk paged (the main menu stays as it is).</summary>
		private static AppData Settled()
		{
			AppData apdat = Play.Factory();
			// the timing-0 check runs every 600 loops
			for (int i = 0; i < 20 && !apdat.Check(8); i++)
			{
				Play.Do("wait 60");
			}
			for (int i = 0; i < 4; i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			return apdat;
		}

		/// <summary>Pages talks with SELECT until the frame shows the text.</summary>
		internal static void PageUntil(string text)
		{
			for (int i = 0; i < 12 && !Play.Frame.Contains(text); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains(text, Play.Frame);
		}

		/// <summary>The factory, then 菜单 > 车库 > 开发新车 > the car kind (its talks paged).</summary>
		private static AppData CreateCar()
		{
			AppData apdat = Settled();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			// the map names its garage 车库 too: tap the menu's row
			string row = Play.Frame.Split('\n').First(l => l.StartsWith("text 36 ") && l.EndsWith(" 车库"));
			int y = (int)float.Parse(row.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture) + 4;
			Play.Do("tap 40 " + y);
			Play.Do("wait 3");
			Play.Do("tap 40 " + y);
			Play.Do("wait 10");
			Play.Choose("开发新车", "对话窗口");
			PageUntil("选择车种");
			return apdat;
		}

		/// <summary>From the car kinds: the first kind and drive, the first team and designer; the design show's end.</summary>
		private static void Develop()
		{
			Play.Do("tap 46 149");
			Play.Do("wait 3");
			Play.Do("tap 46 149");
			DevelopFromTheDrive();
		}

		/// <summary>From the drive choice: the first drive, the first team and designer; the design show's end.</summary>
		private static void DevelopFromTheDrive()
		{
			PageUntil("选择驱动方式");
			Play.Do("tap 39 149");
			Play.Do("wait 3");
			Play.Do("tap 39 149");
			PageUntil("开发团队 1/4");
			Play.Tap("交给这个团队");
			PageUntil("委托设计车体的人");
			Play.Tap("开始设计");
			PageUntil("车体设计中");
			for (int i = 0; i < 40 && !Play.Frame.Contains("完成"); i++)
			{
				Play.Do("wait 30");
			}
			PageUntil("开发中 : 樱花GT");
		}

		/// <summary>The factory, then 菜单 > 研究 (the entry shows once the first research item is found).</summary>
		internal static AppData Laboratory()
		{
			AppData apdat = Settled();
			// finding the first research item turned the 研究 menu entry on
			Assert.True(apdat.Check(8));
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("研究");
			Play.Do("wait 3");
			Play.Tap("研究");
			Play.Do("wait 10");
			Assert.Contains("可以研究全新的技术", Play.Frame);
			return apdat;
		}

		[Fact]
		public void ResearchStartsFromTheLaboratory()
		{
			AppData apdat = Laboratory();
			int points = apdat.GetPoint();
			ItemData plan = apdat.itemData_.First(d => d != null && d.name_ == "设计所图纸");
			Play.Tap("设计所图纸");
			Play.Do("wait 10");
			Assert.Contains("研究团队 1/4", Play.Frame);
			// the group is chosen; the talk is paged, then the laboratory starts the research
			for (int i = 0; i < 6 && plan.state_ != ItemData.STATE_RESEARCH; i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.True(ItemData.STATE_RESEARCH == plan.state_, Play.Frame);
			Assert.Equal(plan.id_, apdat.groups_[0].mecResearchItem_);
			Assert.Equal(2, apdat.groups_[0].mecWork_);
			Assert.Equal(points - plan.devPoint_, apdat.GetPoint());

			// its time over, the research is complete and its script gives the 设计所 plan
			PageUntil("菜单");
			apdat.groups_[0].mecProgress_ = plan.GetResearchProgressMax();
			Play.Do("wait 2");
			Assert.Equal(ItemData.STATE_COMPLETE, plan.state_);
			Assert.Equal(1, apdat.chipModels_[225].state_);
			Assert.Equal(game.Group.WORK_NONE, apdat.groups_[0].mecWork_);
			Play.Do("wait 30");
			Assert.Contains("新的设施", Play.Frame);	// TYPE_GETITEM shows the plan
			Assert.Contains("设计所", Play.Frame);
		}

		[Fact]
		public void NewCarIsDesignedDevelopedTriedAndStandsInTheGarage()
		{
			AppData apdat = CreateCar();
			long money = apdat.save_.lngs[0];
			int cars = apdat.garage_.Count;
			Develop();
			// the design show's gains go into the new car; the team starts developing it
			game.Car car = apdat.garage_[cars];
			game.Group group = apdat.groups_[0];
			Assert.True(car.IsDevelop());
			Assert.Same(car, group.car_);
			Assert.Equal(game.Group.WORK_DEVELOP, group.mecWork_);
			Assert.Equal(car.GetData().GetDevelopTime(car.drive_), group.mecMaxTime_);
			Assert.Equal(money - apdat.GetDevelopCarCost(car.GetData(), car.drive_), apdat.save_.lngs[0]);
			game.Car sample = apdat.MakeSampleCar(car.GetData(), null, car.GetDrive());
			Assert.True(car.GetSpeck(1, false, true) + car.GetSpeck(2, false, true) + car.GetSpeck(3, false, true) > sample.GetSpeck(1, false, true) + sample.GetSpeck(2, false, true) + sample.GetSpeck(3, false, true));

			// a third of the time on, the wind tunnel; two thirds on, the test run
			string[] phases = { "委托进行风洞实验的人", "委托进行试跑的人" };
			string[] starts = { "开始实验", "开始试跑" };
			for (int p = 0; p < 2; p++)
			{
				group.mecLastTime_ -= group.mecMaxTime_ * 1000L / 3 + 1000;
				Play.Do("wait 2");
				PageUntil(phases[p]);
				Play.Tap(starts[p]);
				for (int i = 0; i < 40 && !Play.Frame.Contains("完成"); i++)
				{
					Play.Do("wait 30");
				}
				PageUntil("开发中 : 樱花GT");
			}
			Assert.True(car.IsDevelop());

			// the time over, the result; the car stands in the garage
			group.mecLastTime_ -= group.mecMaxTime_ * 1000L;
			Play.Do("wait 2");
			PageUntil("赛车的开发结果");
			Play.Do("wait 60");
			PageUntil("待机中");
			Assert.Equal(game.Car.STATE_NORMAL, car.state_);
			Assert.Equal(game.Group.WORK_NONE, group.mecWork_);
			int speed = car.GetSpeck(1, false, true);

			// a save keeps it
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			game.Car kept = AppData.GetInstance().garage_[cars];
			Assert.Equal(game.Car.STATE_NORMAL, kept.state_);
			Assert.Equal(speed, kept.GetSpeck(1, false, true));
		}

		[Fact]
		public void DevelopmentMarksPassedWhileTheGameWasClosedOpenTheirChoicesOnTheNextStart()
		{
			AppData apdat = CreateCar();
			Develop();
			game.Group group = apdat.groups_[0];
			// the clock goes on past both marks between two starts
			apdat.save_.lngs[3] += group.mecMaxTime_ * 1000L * 5 / 6;
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			PageUntil("委托进行风洞实验的人");
			Play.Tap("开始实验");
			// the wind tunnel's show and talks paged, the test run's choice follows
			for (int i = 0; i < 40 && !Play.Frame.Contains("委托进行试跑的人"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains("委托进行试跑的人", Play.Frame);
			Assert.True(AppData.GetInstance().groups_[0].car_.IsDevelop());
		}

		[Fact]
		public void NewCarWantsItsCostInMoney()
		{
			AppData apdat = CreateCar();
			int cars = apdat.garage_.Count;
			apdat.save_.lngs[0] = 500;
			Play.Do("tap 46 149");
			Play.Do("wait 3");
			Play.Do("tap 46 149");
			Play.Do("wait 5");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.DoesNotContain("选择驱动方式", Play.Frame);
			Assert.Equal(cars, apdat.garage_.Count);
			Assert.Equal(500, apdat.save_.lngs[0]);
		}

		[Fact]
		public void ResearchWantsItsResearchData()
		{
			AppData apdat = Laboratory();
			apdat.SubResearch(apdat.GetPoint());
			Play.Tap("设计所图纸");
			Play.Do("wait 10");
			Assert.Contains("研究数据不足。", Play.Frame);
			Assert.DoesNotContain("研究团队", Play.Frame);
		}

		[Fact]
		public void PartResearchedAtTheLaboratoryStandsInTheStore()
		{
			AppData apdat = Laboratory();
			ItemData plan = apdat.itemData_[306];	// 赛车电脑开发: its script gives part 5 (赛车电脑)
			for (int i = 0; i < 4; i++)
			{
				Play.Do("key DOWN");
				Play.Do("wait 2");
			}
			Assert.Contains("辅助驾驶。", Play.Frame);	// the part's data under the list
			Play.Tap("赛车电脑开发");
			Play.Do("wait 10");
			for (int i = 0; i < 6 && plan.state_ != ItemData.STATE_RESEARCH; i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			PageUntil("菜单");
			apdat.groups_[0].mecProgress_ = plan.GetResearchProgressMax();
			Play.Do("wait 2");
			Assert.Contains("获得部件", Play.Frame);
			PageUntil("菜单");
			Assert.Equal(ItemData.STATE_COMPLETE, plan.state_);
			Assert.Contains(apdat.salePartsList_, p => p.GetData().id_ == 5);

			// the store lists it with the performance of its data; a save keeps it
			Play.Tap("仓库");
			Play.Do("wait 3");
			Play.Do("key 1048576");
			Play.WaitFor("赛车电脑");
			Assert.Contains("text 63 186 驾驶\ntext 98 186 10\n", Play.Frame);
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			game.Parts part = game.Store.GetInstance().stock_.Select(d => d.Get<game.Parts>()).Single(p => p != null);
			Assert.Equal(5, part.GetData().id_);
			Assert.Equal(10, part.GetPerformance(data.PartsData.PERID_DRIVE_ASSIST));
		}

		[Fact]
		public void KitFromTheGarageListIsDevelopedIntoACar()
		{
			AppData apdat = Settled();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Choose("汽车商店", "樱花GT");
			for (int i = 0; i < 3 && game.Store.GetInstance().kits_.Count == 0; i++)
			{
				Play.Tap("樱花GT");
				Play.Do("wait 5");
			}
			game.CarKit kit = game.Store.GetInstance().kits_[0].Get<game.CarKit>();
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			PageUntil("菜单");
			long money = apdat.save_.lngs[0];
			int cars = apdat.garage_.Count;
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			string row = Play.Frame.Split('\n').First(l => l.StartsWith("text 36 ") && l.EndsWith(" 车库"));
			int y = (int)float.Parse(row.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture) + 4;
			Play.Do("tap 40 " + y);
			Play.Do("wait 3");
			Play.Do("tap 40 " + y);
			Play.Do("wait 10");
			// the kit tab, its kit chosen: TYPE_CREATE_CAR with the kit goes straight to the drive
			Play.Do("tap 75 2");
			Play.Do("wait 10");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			DevelopFromTheDrive();
			game.Car car = apdat.garage_[cars];
			Assert.True(car.IsDevelop());
			Assert.Same(kit, car.devKit_);
			Assert.Empty(game.Store.GetInstance().kits_);
			Assert.Equal(money - kit.GetPrice(), apdat.save_.lngs[0]);
		}
	}
}
