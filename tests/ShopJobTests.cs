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
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Do("tap 150 199");	// 宝物商店 on the shop panel
			Play.Do("tap 150 199");
			Play.WaitFor("高级合成材料");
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
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Do("tap 150 199");
			Play.Do("tap 150 199");
			Play.WaitFor("高级合成材料");
			Play.Tap("高级合成材料");
			Play.WaitFor("1枚不足");
			Assert.Equal(2, apdat.GetMedal());
			Assert.Equal(stock, item.GetStock());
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
