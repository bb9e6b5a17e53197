using main;
using Xunit;

namespace tests
{
	/// <summary>The debug screens, shops and the garage, played through the Player.</summary>
	public class ShopJobTests
	{
		/// <summary>A row of a list: the first tap selects it, the second opens it.</summary>
		private static void Open(string label)
		{
			Play.Tap(label);
			Play.Tap(label);
			Play.Do("wait 5");
		}

		/// <summary>Main menu > 比赛 > 樱町新人赛 > 出发, through to the race itself.</summary>
		private static void ToRace()
		{
			Play.ToFactory();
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
			Open("樱町新人赛");
			Play.Do("key 1048576");
			Play.WaitFor("登录出场者");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			if (Play.Frame.Contains("由于燃料不足"))
			{
				Open("参赛");
			}
			for (int i = 0; i < 10 && !Play.Frame.Contains("RaceForm"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Play.WaitFor("RaceForm");
		}

		[Fact]
		public void DebugFormOpensFromTheRaceMenuAndAddsMoney()
		{
			ToRace();
			for (int i = 0; i < 30 && !Play.Frame.Contains("菜单"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			// the race menu opens the debug screen on key 1 (NUM0) whatever Config.DEBUG says
			Play.Tap("菜单");
			Play.Do("wait 3");
			Play.Do("key NUM0");
			Play.Do("wait 3");
			Assert.Contains("DebugForm", Play.Frame);
			Assert.Contains("30,000 G", Play.Frame);
			AppData apdat = AppData.GetInstance();
			long money = apdat.save_.lngs[0];
			Play.Tap("资金");	// selects the row
			Play.Do("key RIGHT");
			Play.Do("wait 1");
			Assert.Equal(money + 100000L, apdat.save_.lngs[0]);
			Assert.Contains("130,000 G", Play.Frame);
			Play.Do("key SOFT2");	// 返回
			Play.Do("wait 3");
			Assert.DoesNotContain("DebugForm", Play.Frame.Split('\n')[0]);
		}

		[Fact]
		public void TreasureShopSellsForMedalsOnly()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			data.ItemData item = apdat.itemData_[202];
			long money = apdat.save_.lngs[0];
			int medals = apdat.GetMedal();
			int stock = item.GetStock();
			OpenShop("宝物商店", "高级合成材料");
			Assert.DoesNotContain("香蕉", Play.Frame);	// item-shop goods stay in the item shop
			Play.Tap("高级合成材料");	// the first row is selected: one tap buys
			Play.Do("wait 10");
			Assert.Equal(medals - 3, apdat.GetMedal());
			Assert.Equal(money, apdat.save_.lngs[0]);
			Assert.Equal(stock + 1, item.GetStock());
		}

		[Fact]
		public void TreasureShopRefusesWhenMedalsAreShort()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			data.ItemData item = apdat.itemData_[202];
			apdat.AddMedal(2 - apdat.GetMedal(), 0);	// 2 medals, the goods cost 3
			int stock = item.GetStock();
			OpenShop("宝物商店", "高级合成材料");
			Play.Tap("高级合成材料");
			Play.WaitFor("1枚不足");
			Assert.Equal(2, apdat.GetMedal());
			Assert.Equal(stock, item.GetStock());
		}

		/// <summary>Menu, then a shop of the shop panel: one tap on its label opens it.</summary>
		private static void OpenShop(string shop, string shows)
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap(shop);
			Play.Do("wait 5");
			Assert.Contains(shows, Play.Frame);
		}

		[Fact]
		public void EachLabelOfTheShopPanelOpensItsShop()
		{
			Play.ToFactory();
			Assert.True(AppData.GetInstance().itemData_[200].shopSale_);	// found at the start, with no sale terms: on sale
			OpenShop("汽车商店", "樱花GT");
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			OpenShop("道具商店", "香蕉");
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			OpenShop("宝物商店", "高级合成材料");
		}

		/// <summary>Taps a list row until the money changes (the first tap on a row not chosen yet chooses it).</summary>
		private static void Buy(string label)
		{
			long money = AppData.GetInstance().save_.lngs[0];
			for (int i = 0; i < 2 && money == AppData.GetInstance().save_.lngs[0]; i++)
			{
				Play.Tap(label);
				Play.Do("wait 5");
			}
		}

		[Fact]
		public void ShopsSellForMoneyAndTheStoreAndTheSaveKeepTheGoods()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			long money = apdat.save_.lngs[0];
			int bananas = apdat.itemData_[200].GetStock();
			long price = apdat.itemData_[200].GetPrice();	// 500元, less a member's discount skill
			OpenShop("道具商店", "香蕉");
			Buy("香蕉");
			Assert.Equal(money - price, apdat.save_.lngs[0]);
			Assert.Equal(bananas + 1, apdat.itemData_[200].GetStock());
			Assert.Contains("香蕉", Play.Frame);	// no sale count: the goods stay on sale
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			// the car shop sells the cars on sale as kits
			OpenShop("汽车商店", "樱花GT");
			Assert.Contains("5,000元", Play.Frame);
			Buy("樱花GT");
			Assert.Equal(money - price - 5000, apdat.save_.lngs[0]);
			Assert.Single(game.Store.GetInstance().kits_);
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			Play.Tap("仓库");
			Play.Do("wait 3");
			Play.Do("key 1048576");
			Play.WaitFor("持有物");
			Play.WaitFor("樱花GT");	// the kit among the store's goods
			Play.Do("key SOFT2");
			Play.Do("wait 10");
			// the save keeps it
			Play.Do("key SOFT1");
			Play.Choose("系统", "变更设定");
			Assert.Contains("存档完毕。", Play.Tap("存档"));
			Play.Start(keepSaves: true);
			Play.Tap("新游戏");
			Play.Do("tap 10 14");
			apdat = AppData.GetInstance();
			Assert.Equal(money - price - 5000, apdat.save_.lngs[0]);
			Assert.Equal(bananas + 1, apdat.itemData_[200].GetStock());
			Assert.Single(game.Store.GetInstance().kits_);
		}

		[Fact]
		public void CarShopRefusesAKitWhenMoneyIsShort()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			apdat.save_.lngs[0] = 4000;	// the kit costs 5,000元
			OpenShop("汽车商店", "樱花GT");
			Play.Tap("樱花GT");
			Play.Tap("樱花GT");
			Play.WaitFor("资金不足。");
			Assert.Equal(4000, apdat.save_.lngs[0]);
			Assert.Empty(game.Store.GetInstance().kits_);
		}

		[Fact]
		public void ShopPagesTurnByKeysAndATabStartsAtItsFirstRow()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			OpenShop("道具商店", "香蕉");
			Play.Do("key RIGHT");	// the next page: one category, without the "sell" row
			Play.Do("wait 3");
			Assert.DoesNotContain("出售持有物", Play.Frame);
			Assert.Contains("香蕉", Play.Frame);
			Play.Do("key LEFT");	// back to ALL
			Play.Do("wait 3");
			Assert.Contains("出售持有物", Play.Frame);
			Play.Tap("合成材料");	// chooses the 6th row
			Play.Do("wait 3");
			Play.Do("tap 135 33");	// the last tab: 硝化补给 alone
			Play.Do("wait 5");
			Play.Do("tap 135 33");
			Play.Do("wait 5");
			int nitro = apdat.GetNitro();
			int medals = apdat.GetMedal();
			Play.Do("key SELECT");	// buys the tab's first row: the refill goes to the tank, not to the store
			Play.Do("wait 5");
			Assert.True(apdat.GetNitro() > nitro);
			Assert.True(apdat.GetMedal() < medals);
			Assert.Equal(0, apdat.itemData_[53].GetStock());
		}

		[Fact]
		public void NewTeamCarColourIsChosenOnTheColourScreen()
		{
			Play.Start();
			Play.Tap("新游戏");
			Play.Do("key DOWN");	// the car row
			Play.Do("wait 1");
			Play.Do("key SELECT");	// TYPE_CAR_COLOR_SELECT: nine colours
			Play.Do("wait 5");
			Assert.Contains("forms TitleForm:1 SubForm:5 SubForm:5", Play.Frame.Split('\n')[0]);
			Play.Do("key RIGHT");
			Play.Do("wait 2");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("红", Play.Frame);
			Play.Tap("继续 >>");
			Play.Tap("开始游戏");
			Play.WaitFor("GameForm");
		}
	}
}
