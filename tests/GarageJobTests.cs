using data;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of the garage: the car list and its paint and tune icons, and parts put on a car.</summary>
	public class GarageJobTests
	{
		/// <summary>From the factory, the menu's 车库 (the garage list).</summary>
		internal static AppData GarageList()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			// the map's own 车库 label comes first in the frame: tap the menu's (the last one)
			for (int i = 0; i < 2 && !Play.Frame.Contains("开发新车"); i++)
			{
				string line = System.Array.FindLast(Play.Frame.Split('\n'), l => l.StartsWith("text ") && l.EndsWith(" 车库"));
				string[] w = line.Split(' ');
				Play.Do("tap " + (int)float.Parse(w[1]) + " " + ((int)float.Parse(w[2]) + 4));
				Play.Do("wait 3");
			}
			Assert.Contains("开发新车", Play.Frame);
			return AppData.GetInstance();
		}

		/// <summary>Opens the icon panel under the garage list and taps its icon number i.</summary>
		private static void TapIcon(int i, int icons)
		{
			Play.Do("tap 120 232");
			Play.Do("wait 8");
			Play.Do("tap " + (120 - (icons * 24 + 4) / 2 + 14 + i * 24) + " 224");
			Play.Do("wait 10");
		}

		/// <summary>Pages talk windows with the select key.</summary>
		private static void Page(int times)
		{
			for (int i = 0; i < times; i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
		}

		[Fact]
		public void GarageListPaintsTheChosenCar()
		{
			// the team colour chosen at the registration (TYPE_CAR_COLOR_SELECT) is the car's
			Play.Start();
			Play.Tap("新游戏");
			Play.Do("key DOWN");
			Play.Do("wait 2");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Play.Do("key RIGHT");
			Play.Do("wait 2");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			string chosen = System.Array.Find(Play.Frame.Split('\n'), l => l.StartsWith("text 56 149 ")).Substring(12);
			Play.Tap("继续 >>");
			Play.Tap("开始游戏");
			Play.WaitFor("GameForm");
			Page(8);
			AppData apdat = GarageList();
			Car car = apdat.garage_[0];
			Assert.Equal(chosen, AppData.TEAMCOLOR_NAME[car.color_]);
			Assert.Contains("樱花GT", Play.Frame);
			car.color_ = 0;
			long money = apdat.save_.lngs[0];
			TapIcon(0, 2);
			Assert.Contains("涂装 1/9", Play.Frame);
			Play.Do("key RIGHT");
			Play.Do("key RIGHT");
			Play.Do("wait 3");
			Assert.Contains("黄", Play.Frame);
			Assert.Contains("5,000元", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("支付5,000元", Play.Frame);
			for (int i = 0; i < 2 && Play.Frame.Contains("支付5,000元"); i++)
			{
				Play.Tap("是");
				Play.Do("wait 10");
			}
			Assert.Contains("车的涂装完成了！", Play.Frame);
			Assert.Equal(2, car.color_);
			Assert.Equal(money - 5000, apdat.save_.lngs[0]);
			// the save keeps it
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(2, AppData.GetInstance().garage_[0].color_);
		}

		[Fact]
		public void PaintIsRefusedWithoutTheMoneyAndFreeForTheSameColour()
		{
			Play.ToFactory();
			AppData apdat = GarageList();
			Car car = apdat.garage_[0];
			car.color_ = 0;
			apdat.save_.lngs[0] = 100;
			TapIcon(0, 2);
			Play.Do("key LEFT");
			Play.Do("wait 3");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(0, car.color_);
			for (int i = 0; i < 3 && Play.Frame.Contains("资金不足。"); i++)
			{
				Play.Do("tap 168 159");
				Play.Do("wait 10");
			}
			// back on the car's own colour the paint screen closes and nothing is paid
			Play.Tap(">");
			Play.Do("wait 3");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("开发新车", Play.Frame);
			Assert.Equal(100, apdat.save_.lngs[0]);
			Assert.Equal(0, car.color_);
		}

		/// <summary>From the factory, the car shop's 标准引擎 (on sale from the start) into the store; back to the factory.</summary>
		internal static void BuyEngine()
		{
			BuyPart("标准引擎");
		}

		private static void BuyPart(string name)
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Choose("汽车商店", "出售持有物");
			for (int i = 0; i < 2 && !Store.GetInstance().GetStocks().Exists(d => d.type_ == DataPack.TYPE_PARTS); i++)
			{
				Play.Tap(name);
				Play.Do("wait 10");
			}
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			for (int i = 0; i < 8 && Play.Frame.Contains("对话窗口"); i++)
			{
				Page(1);
			}
		}

		/// <summary>From the factory: the camera to the garage building (车库), its info, its car (TYPE_GARAGE).</summary>
		private static void GarageCar()
		{
			for (int i = 0; i < 5; i++) Play.Do("key RIGHT");
			for (int i = 0; i < 6; i++) Play.Do("key DOWN");
			Play.Do("wait 1");
			Play.Do("tap 140 67");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("潜力", Play.Frame);
		}

		/// <summary>On the garage list: the car row opens the car (TYPE_GARAGE); its 5th command is 出售.</summary>
		private static void TapSell()
		{
			for (int i = 0; i < 2 && !Play.Frame.Contains("潜力"); i++)
			{
				Play.Do("tap 100 40");
				Play.Do("wait 5");
			}
			Assert.Contains("潜力", Play.Frame);
			Play.Do("tap 193 251");
			Play.Do("wait 3");
			Play.Do("tap 193 251");
			Play.Do("wait 10");
		}

		[Fact]
		public void LockIconLocksTheChosenCar()
		{
			Play.ToFactory();
			AppData apdat = GarageList();
			Car car = apdat.garage_[0];
			TapIcon(1, 2);
			Assert.True(car.lock_);
			// a locked car is not offered for sale: the garage's 出售 command (the 5th) does nothing
			TapSell();
			Assert.DoesNotContain("出售吗", Play.Frame);
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Page(3);
			apdat = GarageList();
			car = apdat.garage_[0];
			Assert.True(car.lock_);
			// unlocked, the same command asks about the sale
			TapIcon(1, 2);
			Assert.False(car.lock_);
			TapSell();
			Assert.Contains("出售吗", Play.Frame);
		}

		[Fact]
		public void PartBoughtIsPutOnTheCar()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Car car = apdat.garage_[0];
			int speed = car.GetSpeck(CarData.SPECK_SPEED);
			BuyEngine();
			Parts parts = Store.GetInstance().GetStocks().Find(d => d.type_ == DataPack.TYPE_PARTS).Get<Parts>();
			Assert.Equal("标准引擎", parts.GetName());
			// the garage building, its car, the first part slot
			GarageCar();
			// the tyre slot: no tyre in the store
			Play.Do("tap 57 230");
			Play.Do("wait 5");
			Assert.Contains("没有能装备在那里的部件。", Play.Frame);
			Play.Do("tap 32 230");
			Play.Do("wait 5");
			Assert.Contains("请选择要装备的部件", Play.Frame);
			for (int i = 0; i < 2 && Play.Frame.Contains("请选择要装备的部件"); i++)
			{
				Play.Tap("标准引擎");
				Play.Do("wait 10");
			}
			Assert.Same(parts, car.parts_[0]);
			Assert.True(car.GetSpeck(CarData.SPECK_SPEED) > speed);
			Assert.Contains("text 135 77 " + car.GetSpeck(CarData.SPECK_SPEED), Play.Frame);
			// the part left the store for the car
			Assert.DoesNotContain(Store.GetInstance().GetStocks(), d => d.type_ == DataPack.TYPE_PARTS);
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal("标准引擎", AppData.GetInstance().garage_[0].parts_[0].GetName());
		}

		[Fact]
		public void PartInfoTakesThePartOffTheCarAndSellsIt()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Car car = apdat.garage_[0];
			Parts parts = new Parts(apdat.partsData_[0], null);
			Store.GetInstance().Add(parts, false);
			car.SetEquip(0, parts);
			Assert.DoesNotContain(Store.GetInstance().GetStocks(), d => d.type_ == DataPack.TYPE_PARTS);
			GarageList();
			Play.Do("tap 120 2");
			Play.Do("wait 5");
			OpenPartsInfo();
			Assert.Contains("text 89 204 樱花GT", Play.Frame);
			// its first command (off the car) puts it back in the store
			Play.Do("tap 41 223");
			Play.Do("wait 3");
			Play.Do("tap 41 223");
			Play.Do("wait 10");
			Assert.Null(car.parts_[0]);
			Assert.Contains(Store.GetInstance().GetStocks(), d => d.data_ == parts);
			// sold for its price: out of the store
			long money = apdat.save_.lngs[0];
			OpenPartsInfo();
			Assert.Contains("text 89 204 --------", Play.Frame);
			Play.Do("tap 41 223");
			Play.Do("wait 3");
			Play.Do("tap 41 223");
			Play.Do("wait 10");
			for (int i = 0; i < 2 && Play.Frame.Contains("信息"); i++)
			{
				Play.Tap("是");
				Play.Do("wait 10");
			}
			Assert.Equal(money + parts.GetPurchasePrice(), apdat.save_.lngs[0]);
			Assert.DoesNotContain(Store.GetInstance().GetStocks(), d => d.type_ == DataPack.TYPE_PARTS);
		}

		/// <summary>On the garage list's parts tab: the first row's parts info (部件情报).</summary>
		private static void OpenPartsInfo()
		{
			for (int i = 0; i < 2 && !Play.Frame.Contains("部件情报"); i++)
			{
				Play.Do("tap 60 24");
				Play.Do("wait 5");
			}
			Assert.Contains("部件情报", Play.Frame);
		}

		[Fact]
		public void TuneOfACarModelNeedsItsResearchData()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			// the research 车种改良 opens tuning (the garage list's tune icon)
			apdat.itemData_[303].ChangeState(ItemData.STATE_COMPLETE);
			Assert.True(apdat.Check(0x2000));
			GarageList();
			TapIcon(1, 3);
			Assert.Contains("要改良哪个车种？", Play.Frame);
			Play.Tap("樱花GT");
			Play.Do("wait 10");
			Page(1);
			Assert.Contains("点击开始进行改良", Play.Frame);
			CarData data = apdat.carData_[0];
			int cost = data.GetTuneResearch(0);
			// too little research data: the answer the code gives, nothing starts
			apdat.save_.ints[21] = cost - 1;
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("研究数据不足。", Play.Frame);
			for (int i = 0; i < 3 && Play.Frame.Contains("研究数据不足。"); i++)
			{
				Play.Do("tap 168 159");
				Play.Do("wait 10");
			}
			Assert.Equal(Group.WORK_NONE, apdat.groups_[0].mecWork_);
			// enough: a group is chosen and starts the tune, paying its research data
			apdat.save_.ints[21] = cost + 10;
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("改良团队 1/4", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			for (int i = 0; i < 8 && Play.Frame.Contains("对话窗口"); i++)
			{
				Page(1);
			}
			Group group = apdat.groups_[0];
			Assert.Equal(Group.WORK_TUNE, group.mecWork_);
			Assert.Equal(data.id_, group.mecCar_);
			Assert.Equal(0, group.mecCarTune_);
			Assert.Equal(10, apdat.save_.ints[21]);
			Assert.Contains("开发新车", Play.Frame);
			// the work ends: its result screen raises the model's cars once, and counts the tune when closed
			Car car = apdat.garage_[0];
			int speed = car.GetSpeck(CarData.SPECK_SPEED);
			int gain = data.GetSpeck(CarData.SPECK_SPEED, null, true, true);
			data.tuneCount_[0]++;
			gain = data.GetSpeck(CarData.SPECK_SPEED, null, true, true) - gain;
			data.tuneCount_[0]--;
			group.mecLastTime_ -= 24L * 60 * 60 * 1000;
			for (int i = 0; i < 4 && !Play.Frame.Contains("forms GameForm:3\n"); i++)
			{
				Play.Do("key SOFT2");	// back to the factory, where the groups' work goes on
				Play.Do("wait 5");
			}
			Play.WaitFor("车种的改良结果");
			Assert.Equal(Group.WORK_NONE, group.mecWork_);
			Play.Do("wait 100");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.DoesNotContain("车种的改良结果", Play.Frame);
			Assert.Equal(1, data.tuneCount_[0]);
			Assert.True(gain > 0);
			Assert.Equal(speed + gain, car.GetSpeck(CarData.SPECK_SPEED));
			Assert.Equal(speed + gain, new Car(0, -1, data.id_, car.drive_).GetSpeck(CarData.SPECK_SPEED));	// new cars of the model come tuned
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			apdat = AppData.GetInstance();
			Assert.Equal(1, apdat.carData_[0].tuneCount_[0]);
			Assert.Equal(speed + gain, apdat.garage_[0].GetSpeck(CarData.SPECK_SPEED));
		}
		[Fact]
		public void NitroIsChargedIntoTheCarsTank()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			apdat.itemData_[305].ChangeState(ItemData.STATE_COMPLETE);
			BuyPart("小型硝化罐");
			GarageCar();
			// the tank goes into a free slot; then the nitro command (the first of the row)
			Play.Do("tap 107 230");
			Play.Do("wait 5");
			for (int i = 0; i < 2 && Play.Frame.Contains("请选择要装备的部件"); i++)
			{
				Play.Tap("小型硝化罐");
				Play.Do("wait 10");
			}
			Car car = apdat.garage_[0];
			Assert.True(car.GetNitroMax() > 0);
			int nitro = apdat.GetNitro();
			Play.Do("tap 25 251");
			Play.Do("wait 3");
			Play.Do("tap 25 251");
			Play.Do("wait 10");
			Assert.Contains("补充硝化气体", Play.Frame);
			Assert.Contains("text 81.5 98.5 " + nitro, Play.Frame);
			// right fills the tank in tenths of its size, up to what the team holds
			Play.Do("key RIGHT");
			Play.Do("wait 2");
			Play.Tap("补充");
			Play.Do("wait 3");
			Play.Tap("补充");
			Play.Do("wait 5");
			Assert.Contains("补充了硝化氮气。", Play.Frame);
			int filled = System.Math.Min(nitro, car.GetNitroMax() / 10);
			Assert.Equal(filled, car.nitro_);
			Assert.Equal(nitro - filled, apdat.GetNitro());
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(filled, AppData.GetInstance().garage_[0].nitro_);
		}
		/// <summary>Main menu > 比赛 > 樱町新人赛 > 参加比赛: the entry screen (登录出场者) with its driver and car rows.</summary>
		private static void OpenEntry()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			Play.Do("wait 5");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Page(1);
			}
			EntryFromList();
		}

		/// <summary>From the race list (比赛一览): 樱町新人赛 > 参加比赛 to the entry screen.</summary>
		private static void EntryFromList()
		{
			Play.WaitFor("比赛一览");
			Play.Tap("樱町新人赛");
			Play.Tap("樱町新人赛");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			for (int i = 0; i < 5 && !Play.Frame.Contains("登录出场者"); i++)
			{
				Page(1);
			}
			Assert.Contains("登录出场者", Play.Frame);
		}

		[Fact]
		public void RaceCarIsChosenOnTheEntryScreen()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			// one car, already on the first row: nothing to choose for the second
			OpenEntry();
			Play.Do("tap 124 162");
			Play.Do("wait 10");
			Assert.Contains("没有能参赛的赛车。", Play.Frame);
			Page(1);
			for (int i = 0; i < 4 && !Play.Frame.Contains("比赛一览"); i++)
			{
				Play.Do("key SOFT2");
				Play.Do("wait 5");
			}
			// a second car in the garage is proposed for the second row
			Car second = new Car(0, apdat.NewCarId(), 0);
			second.name_ = "二号车";
			apdat.garage_.Add(second);
			EntryFromList();
			Assert.Contains("text 124 95 樱花GT", Play.Frame);
			Assert.Contains("text 124 162 二号车", Play.Frame);
			// the row's car: its first command takes it off the row; then the row offers it again
			TapEntryCar();
			Assert.Contains("text 124 95 樱花GT", Play.Frame);
			Assert.DoesNotContain("text 124 162 二号车", Play.Frame);
			TapEntryCar();
			Assert.Contains("text 124 162 二号车", Play.Frame);
		}

		/// <summary>On the entry screen: the second row's car, then the first command of the car screen.</summary>
		private static void TapEntryCar()
		{
			Play.Do("tap 124 162");
			Play.Do("wait 10");
			Assert.Contains("出场的赛车", Play.Frame);
			Assert.Contains("二号车", Play.Frame);
			Play.Do("tap 25 251");
			Play.Do("wait 3");
			Play.Do("tap 25 251");
			Play.Do("wait 10");
			Assert.Contains("登录出场者", Play.Frame);
		}
	}
}
