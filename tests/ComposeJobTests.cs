using data;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of composing: a garage car takes materials from the store for experience and money.</summary>
	public class ComposeJobTests
	{
		/// <summary>A new game, its opening talks paged, then the garage building (车库) and its car screen.</summary>
		private static AppData Garage()
		{
			Play.ToFactory();
			for (int i = 0; i < 5; i++) Play.Do("key RIGHT");
			for (int i = 0; i < 6; i++) Play.Do("key DOWN");
			Play.Do("wait 1");
			Play.Do("tap 140 67");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("樱花GT", Play.Frame);
			return AppData.GetInstance();
		}

		/// <summary>The garage's second command (合成), then one 合成材料 into the slots and 开始合成.</summary>
		private static void ChooseMaterial()
		{
			Play.Do("tap 67 251");
			Play.Do("wait 3");
			Play.Do("tap 67 251");
			Play.Do("wait 10");
			Assert.Contains("请选择合成素材", Play.Frame);
			Assert.Contains("2个", Play.Frame);
			Play.Tap("合成材料");
			Play.Do("wait 5");
			Assert.Contains("1个", Play.Frame);
			Play.Tap("开始合成");
			Play.Do("wait 8");
		}

		[Fact]
		public void CarLevelsUpOnComposedMaterial()
		{
			AppData apdat = Garage();
			Car car = apdat.garage_[0];
			ItemData material = apdat.itemData_[201];
			int level = car.level_;
			long money = apdat.save_.lngs[0];
			int cost = apdat.GetComposeCost(car, null, new DataPack(material));
			ChooseMaterial();
			Assert.Contains("耗费素材", Play.Frame);
			Play.Tap("是");
			Play.Do("wait 10");
			Assert.Contains("进行合成", Play.Frame);
			Play.Do("wait 150");
			Assert.Contains("等级提升了", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("请选择合成素材", Play.Frame);
			Assert.True(car.level_ > level);
			Assert.Equal(money - cost, apdat.save_.lngs[0]);
			Assert.Equal(1, Store.GetInstance().GetStock(material));
			// the save keeps it
			int composed = car.level_;
			Play.Start(keepSaves: true);
			Play.Tap("新游戏");
			Play.Do("tap 10 14");
			apdat = AppData.GetInstance();
			Assert.Equal(composed, apdat.garage_[0].level_);
			Assert.Equal(1, Store.GetInstance().GetStock(apdat.itemData_[201]));
		}

		[Fact]
		public void ComposeIsRefusedWithoutTheMoney()
		{
			AppData apdat = Garage();
			apdat.save_.lngs[0] = 10;
			ChooseMaterial();
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(2, Store.GetInstance().GetStock(apdat.itemData_[201]));
			Assert.Equal(10, apdat.save_.lngs[0]);
			// the dialog offers the missing money for medals (TYPE_WAIRO_GIFT hands it over)
			apdat.AddMedal(5 - apdat.GetMedal(), 0);
			Assert.Contains("要购买GP徽章吗？", Play.Frame);
			Play.Do("tap 73 159");
			Play.Do("tap 73 159");
			Play.Do("wait 20");
			Assert.Contains("资金1,990元", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Equal(2000, apdat.save_.lngs[0]);
			Assert.Equal(4, apdat.GetMedal());
		}

		[Fact]
		public void EmptySlotsAreFreeAndTheSameBaseCountsDouble()
		{
			Play.NewGame();
			AppData apdat = AppData.GetInstance();
			Car car = apdat.garage_[0];
			ItemData material = apdat.itemData_[201];
			// an empty slot costs and gives nothing
			Assert.Equal(0, apdat.GetComposeCost(car, null, null));
			Assert.Equal(0, apdat.GetComposeExp(car, null, null));
			// an item gives its own compose experience at 100 per level of the target
			Assert.Equal(material.composeExperience_, apdat.GetComposeExp(car, null, new DataPack(material)));
			Assert.Equal(100 * (car.level_ + 1), apdat.GetComposeCost(car, null, new DataPack(material)));
			// a car of the same base halves the cost and doubles the experience
			Car same = new Car(car.team_, car.id_, car.base_);
			Assert.Equal(50 * (car.level_ + 1), apdat.GetComposeCost(car, null, new DataPack(same)));
			Assert.Equal(2 * 10 * (same.level_ + 1), apdat.GetComposeExp(car, null, new DataPack(same)));
			// the medals a shortfall costs follow the item id the dialog names
			Assert.Equal(apdat.GetMedalOfMoney(1990), apdat.GetMedalOfItem(0, 1990));
			Assert.Equal(apdat.GetMedalOfPoint(40), apdat.GetMedalOfItem(1, 40));
			Assert.Equal(apdat.GetMedalOfFuel(40), apdat.GetMedalOfItem(3, 40));
		}

		[Fact]
		public void ComposeIsClosedWithNoMaterial()
		{
			AppData apdat = Garage();
			Store.GetInstance().Sub(apdat.itemData_[201], 2);
			Play.Do("tap 67 251");
			Play.Do("wait 3");
			Play.Do("tap 67 251");
			Play.Do("wait 10");
			Assert.DoesNotContain("请选择合成素材", Play.Frame);
			Assert.Contains("樱花GT", Play.Frame);
		}
			/// <summary>The warehouse's use key on an egg: the member it is used on gets back energy (useScript 6,30).</summary>
		[Fact]
		public void EggIsEatenByAMember()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Store.GetInstance().Add(apdat.itemData_[500], 2);
			Play.Tap("仓库");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Play.Tap("鸡蛋");
			Play.Do("wait 5");
			Play.Do("key 33554432");
			Play.Do("wait 10");
			Assert.Contains("要对谁进行使用？", Play.Frame);
			Assert.Contains("山田翔", Play.Frame);
			Character driver = apdat.characters_[1];
			driver.energy_ = 0;
			Play.Tap("使用");
			Play.Do("wait 60");
			Assert.Equal(1, apdat.itemData_[500].GetStock());
			Assert.Equal(driver.GetEnergyMax() * 30 / 100, driver.energy_);
			Assert.Contains("气力回复了!!", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("持有物", Play.Frame);
		}
			/// <summary>The member screen's 道具 label lists the use items held for that member; one is used on him.</summary>
		[Fact]
		public void MemberScreenUsesAnItemOnHim()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Store.GetInstance().Add(apdat.itemData_[511], 1);
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Choose("本部", "成员列表");
			Play.Tap("成员列表");
			Play.Tap("成员列表");
			Play.Do("wait 5");
			Play.Do("tap 100 92");
			Play.Do("tap 100 92");
			Play.Do("wait 5");
			Character mechanic = System.Array.Find(apdat.characters_, c => c != null && c.name_ == "田中健");
			mechanic.energy_ = 0;
			Play.Do("key SOFT1");
			Play.Do("wait 10");
			Assert.Contains("要使用哪一个？", Play.Frame);
			Assert.Contains("小鸡蛋 1个", Play.Frame);
			Play.Tap("使用");
			Play.Do("wait 60");
			Assert.Equal(0, apdat.itemData_[511].GetStock());
			Assert.Equal(mechanic.GetEnergyMax() * 10 / 100, mechanic.energy_);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("小鸡蛋 0个", Play.Frame);
		}
	}
}
