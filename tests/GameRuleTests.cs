using System;
using System.IO;
using data;
using game;
using game.ui;
using main;
using Xunit;

namespace tests
{
	/// <summary>Rules the game's own classes hold: a car's performance, lottery draws, a group's work.</summary>
	public class GameRuleTests
	{
		/// <summary>The tables as the program loads them, and a new game on a save folder of its own.</summary>
		internal static AppData NewGame()
		{
			Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
			AppData apdat = AppData.GetInstance();
			apdat.LoadData();
			apdat.NewGame("T", 0);
			return apdat;
		}

		[Fact]
		public void TextPlaceholdersWithoutAnArgumentVanish()
		{
			// a gift's text, as TYPE_WAIRO_GIFT formats it with its one label
			Assert.Equal("[<co=3c64c8>研究数据19个</co>]获得啦!!", MyFormBase.LT("[<co=3c64c8><0></co><1>]获得啦!!", "研究数据19个"));
			Assert.Equal("进度 %", MyFormBase.LT("进度 {0}%"));
		}

		[Fact]
		public void CarReportsItsDataWithLevelGradeAndParts()
		{
			AppData apdat = NewGame();
			CarData data = apdat.carData_[1];
			Car car = new Car(0, apdat.NewCarId(), data.id_);
			int speed = data.GetSpeck(CarData.SPECK_SPEED, car.GetDrive(), false, true);
			Assert.Equal(speed, car.GetSpeck(CarData.SPECK_SPEED));

			// level and grade add the CarData's bonuses
			car.SetLevel(30);
			car.SetGrade(2);
			speed += data.GetSpeckLevelBonus(CarData.SPECK_SPEED, 30) + data.GetSpeckEvolutionBonus(CarData.SPECK_SPEED, 2);
			Assert.True(speed > data.GetSpeck(CarData.SPECK_SPEED, car.GetDrive(), false, true));
			Assert.Equal(speed, car.GetSpeck(CarData.SPECK_SPEED));
			Assert.Equal(data.GetSpeck(CarData.SPECK_SPEED, car.GetDrive(), false, true), car.GetSpeck(CarData.SPECK_SPEED, false, true));

			// an engine adds its speed; a part whose performance is a ratio scales the sum
			Parts engine = new Parts(apdat.partsData_[0], apdat.teamData_[0]);
			car.SetEquip(0, engine);
			speed += engine.GetPerformance(PartsData.PERID_SPEED);
			Assert.Equal(speed, car.GetSpeck(CarData.SPECK_SPEED));
			Parts ratio = new Parts(new PartsData(90, "90\tturbo\t0\t1\t1\t\t-1\t-1,-1,-1,-1,-1\t1\t0\t0\t10\t0\t-1\t0\t0\t-1\t100\t100\t0\t0\t0\t100\t24,100,10,20\t100\t10\t1000\t0\tx\t0"), apdat.teamData_[0]);
			int percent = ratio.GetPerformance(PartsData.PERID_SPEED_RATIO);
			Assert.True(percent > 0);
			car.SetEquip(3, ratio);
			Assert.Equal(speed + speed * percent / 100, car.GetSpeck(CarData.SPECK_SPEED));

			// a part that raises the durability keeps the car's share of it
			int max = car.GetSpeck(CarData.SPECK_DURABILITY);
			car.durability_ = max / 2;
			car.SetEquip(2, new Parts(apdat.partsData_[2], apdat.teamData_[0]));
			int newMax = car.GetSpeck(CarData.SPECK_DURABILITY);
			Assert.True(newMax > max);
			Assert.InRange(car.durability_, newMax / 2 - 1, newMax / 2 + 1);

			// the screens' GetSpeck2 adds the car's feature (a small car: accel + its value in %)
			Assert.Equal(SkillData.Script.SmallCar, data.GetFeature().script_);
			int accel = car.GetSpeck(CarData.SPECK_ACCEL);
			Assert.Equal(accel + accel * data.GetFeature().GetValue(1) / 100, car.GetSpeck2(CarData.SPECK_ACCEL));
			Assert.Equal(car.GetSpeck(CarData.SPECK_SPEED), car.GetSpeck2(CarData.SPECK_SPEED));
		}

		[Fact]
		public void LotteryDrawsPrizesByTheLotRatios()
		{
			AppData apdat = NewGame();
			LotteryManager lottery = new LotteryManager();

			// all the weight on parts: parts only, and a common rope (premium 0) gives common parts
			LotData parts = new LotData("90\tp\t2\t50\t1\t-1\t0,1,0\tp\t0");
			for (int i = 0; i < 200; i++)
			{
				DataPack prize = lottery.MakeLotteryItem(parts, 0, false);
				Assert.Equal(DataPack.TYPE_PARTS, prize.type_);
				Assert.Equal(0, prize.Get<Parts>().GetRare());
			}

			// all the weight on cars: a premium rope gives only rare cars, a free draw only the cars marked free
			LotData cars = new LotData("91\tc\t0\t100\t1\t-1\t1,0,0\tc\t0");
			for (int i = 0; i < 200; i++)
			{
				Assert.True(lottery.MakeLotteryItem(cars, 2, false).Get<CarKit>().car_.rare_ >= 2);
				Assert.True(lottery.MakeLotteryItem(cars, 0, true).Get<CarKit>().car_.Check(256));
			}

			// over many draws the cars of a body style come by the weights of their value ranks
			int[] count = new int[apdat.carData_.Length];
			for (int i = 0; i < 10000; i++)
			{
				count[lottery.MakeLotteryItem(cars, 0, false).Get<CarKit>().car_.id_]++;
			}
			Assert.Equal(1, apdat.carData_[19].GetValue());
			Assert.Equal(2, apdat.carData_[1].GetValue());
			Assert.Equal(2, apdat.carData_[6].GetValue());
			double expected = (double)ValueRatio.GetRatio(ValueRatio.Type.Car, 1, true) / ValueRatio.GetRatio(ValueRatio.Type.Car, 2, true);
			Assert.InRange((double)count[19] / (count[1] + count[6]), expected * 0.85, expected * 1.15);
			Assert.InRange((double)count[1] / count[6], 0.8, 1.25);
			Assert.Equal(0, count[2] + count[3] + count[18]);
		}

		[Fact]
		public void GroupWorkGoesOnWithTimeAndCompletes()
		{
			AppData apdat = NewGame();
			Group group = apdat.groups_[0];

			// research, as the laboratory starts it: done when its time has gone by; a cancel gives the points back
			ItemData item = apdat.itemData_[300];
			item.ChangeState(ItemData.STATE_RESEARCH);
			group.SetMechanicWork(Group.WORK_RESEARCH, 0, true);
			group.mecResearchItem_ = item.id_;
			group.mecCostPoint_ = 7;
			int points = apdat.GetPoint();
			group.CancelWork();
			Assert.Equal(points + 7, apdat.GetPoint());
			Assert.Equal(ItemData.STATE_FINDED, item.state_);

			item.ChangeState(ItemData.STATE_RESEARCH);
			group.SetMechanicWork(Group.WORK_RESEARCH, 0, true);
			group.mecResearchItem_ = item.id_;
			long remain = group.GetMecWorkRemainTime();
			Assert.True(remain > 10000);
			Assert.False(group.ProgressWork(remain - 10000));
			Assert.Equal(ItemData.STATE_RESEARCH, item.state_);
			Assert.InRange(group.GetMecWorkRemainTime(), 1, 10100);
			Assert.True(group.ProgressWork(10000));
			Assert.Equal(ItemData.STATE_COMPLETE, item.state_);
			Assert.Equal(Group.WORK_NONE, group.mecWork_);

			Car car = apdat.garage_[0];
			kairo.unity.form.FormManager forms = kairo.unity.form.FormManager.GetInstance();

			// an analysis turns the car's gathered data into research points
			car.analyze_ = 50000;
			int max = car.GetData().GetAnalyzeResearchDataMax();
			car.analyze_ = 3 * max * 1000;	// past the rank's maximum each point counts a fifth
			Assert.Equal(max + 2 * max / 5, car.GetResearchFromAnalyze());
			car.analyze_ = 50000;
			int research = car.GetResearchFromAnalyze(group);
			Assert.True(research > 0);
			points = apdat.GetPoint();
			car.ChangeState(4);
			group.SetCar(car);
			group.SetMechanicWork(Group.WORK_ANALYSIS, 0, true);
			Assert.True(group.ProgressWork(group.GetMecWorkRemainTime()));
			// its screen (分析赛车, shown after the research's screen) adds them and takes the car apart (InfoJobTests plays it)
			form.SubForm analysis = null;
			for (int i = 0; i < forms.GetFormsNum(); i++)
			{
				if (forms.GetForm(i) is form.SubForm f && f.type_ == form.SubForm.TYPE_ANALYSIS)
				{
					analysis = f;
				}
			}
			Assert.NotNull(analysis);
			forms.Pop(analysis);
			Assert.Equal(research, analysis.value1_);
		}

		/// <summary>The factory's background pass (ProgressGroupWork, tick false) gives a work its time gone by and
		/// completes it only when 10 seconds or less are left: a research takes its time however often the pass runs.</summary>
		[Fact]
		public void ResearchTakesItsTimeHoweverOftenTheBackgroundPassRuns()
		{
			AppData apdat = Play.Factory();
			Group group = apdat.groups_[0];
			ItemData item = apdat.itemData_[301];
			form.GameForm factory = apdat.frmGame_;
			foreach (long step in new long[] { 30 * 1000, 61 * 1000, 10 * 60 * 1000 })
			{
				item.ChangeState(ItemData.STATE_RESEARCH);
				group.SetMechanicWork(Group.WORK_RESEARCH, 0, true);
				group.mecResearchItem_ = item.id_;
				long start = AppData.GetTimeMillis(), total = group.GetMecWorkRemainTime();
				do
				{
					apdat.save_.lngs[3] += step;
				}
				while (!factory.ProgressGroupWork(group, false) && AppData.GetTimeMillis() - start < 2 * total);
				Assert.Equal(ItemData.STATE_COMPLETE, item.state_);
				Assert.InRange(AppData.GetTimeMillis() - start, total - 10 * 1000, total + step);
			}
		}

		[Fact]
		public void FactoryRepairsADamagedCarWithAFreeGroupOverTime()
		{
			AppData apdat = NewGame();
			Car car = apdat.garage_[0];
			int max = car.GetSpeck(CarData.SPECK_DURABILITY);
			car.durability_ = max - 10;
			form.GameForm factory = new form.GameForm();
			long now = AppData.GetTimeMillis();
			foreach (Group g in apdat.groups_)
			{
				g.mecLastTime_ = now - 1;
			}
			factory.ProgressRepair(now);
			Group group = Array.Find(apdat.groups_, g => g.car_ == car);
			Assert.Equal(Group.WORK_REPAIR, group.mecWork_);
			long time = group.GetRepairTime(car, 10f);
			factory.ProgressRepair(now + time / 2);
			Assert.InRange(car.durability_, max - 6, max - 4);
			factory.ProgressRepair(now + time + 1);
			Assert.Equal(max, car.durability_);
			Assert.Equal(Group.WORK_NONE, group.mecWork_);
		}
	}
}
