using System.Linq;
using game;
using game.map;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of the factory map and the office: buildings, technology.</summary>
	public class FactoryJobTests
	{
		[Fact]
		public void BuildingIsPlacedPaidFinishedAndUpgraded()
		{
			AppData apdat = Play.Factory();
			long money = apdat.save_.lngs[0];
			int stands = apdat.mapFactory_.modelBuildings_[5].Count;
			Play.Do("key SOFT1");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Tap("储藏");
			Play.Do("wait 3");
			Play.Do("tap 80 78");
			Assert.Contains("请选择建造看台的位置。", Play.Frame);
			// upgrades open with the first build (event 321)
			Assert.True(apdat.Check(65536));
			int[] cell = FreeCell(5);
			SelectCell(cell[0], cell[1]);
			Play.Do("key SOFT1");
			Assert.Contains("菜单", Play.Frame);
			Assert.Equal(money - 5000, apdat.save_.lngs[0]);
			Assert.Equal(stands + 1, apdat.mapFactory_.modelBuildings_[5].Count);
			Building stand = apdat.mapFactory_.modelBuildings_[5][stands];
			Assert.True(stand.IsConstructing());

			// selecting it opens its info; a medal finishes the construction
			SelectCell(cell[0], cell[1]);
			Play.Do("wait 3");
			Assert.Contains("设施情报", Play.Frame);
			Play.Do("key SELECT");
			Play.Tap("是");
			Assert.False(stand.IsConstructing());
			Play.Do("wait 3");
			Play.Do("tap 154 101");
			Play.Do("wait 3");
			Assert.Contains("要进行升级吗？", Play.Frame);
			Play.Do("tap 119 164");
			Assert.Equal(money - 5000 - 10000, apdat.save_.lngs[0]);
			Assert.True(stand.isUpgrade_);

			// its info shows the time left; a medal finishes the upgrade, whatever money is left
			apdat.save_.lngs[0] = 9400;
			SelectCell(cell[0], cell[1]);
			Play.Do("wait 3");
			Assert.Contains("30分", Play.Frame);
			Assert.Contains("touch 33 157 111 8 8", Play.Frame);	// the 完毕 button beside its label
			Play.Do("tap 161 115");
			Play.Tap("是");
			Play.Do("wait 3");
			Assert.Equal(2, stand.level_);
			Assert.Contains("100人", Play.Frame);
			Play.Tap("返回");

			// a save keeps it
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Building kept = AppData.GetInstance().mapFactory_.modelBuildings_[5][stands];
			Assert.Equal(2, kept.level_);
			Assert.Equal(stand.mapchip_.GetXi(), kept.mapchip_.GetXi());
		}

		/// <summary>Moves the factory's cursor to the cell with the arrow keys and presses SELECT there.</summary>
		internal static void SelectCell(int x, int y)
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

		internal static int[] FreeCell(int model)
		{
			AppData apdat = AppData.GetInstance();
			for (int y = 0; y < apdat.mapFactory_.GetHeightNum(); y++)
			{
				for (int x = 0; x < apdat.mapFactory_.GetWidthNum(); x++)
				{
					if (apdat.frmGame_.IsBuildPossible(model, x, y))
					{
						return new int[] { x, y };
					}
				}
			}
			return null;
		}

		[Fact]
		public void FactoryMapRefusesWhatItCannotTakeAndRemovesAndMoves()
		{
			AppData apdat = Play.Factory();
			Building bed = apdat.mapFactory_.modelBuildings_[6][0];
			int bx = bed.mapchip_.GetXi(), by = bed.mapchip_.GetYi();
			MapChipF factory = apdat.mapFactory_.GetFactoryChip().mapchip_;

			// the flower bed's cell is taken; on the factory's ground nothing is built
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Tap("储藏");
			Play.Do("wait 3");
			Play.Do("tap 157 78");
			Play.Do("tap 157 78");
			Assert.Contains("请选择建造花坛的位置。", Play.Frame);
			SelectCell(bx, by);
			Assert.Contains("那里已经有别的东西了。", Play.Frame);
			Play.Do("key SELECT");
			SelectCell(factory.GetXi(), factory.GetYi());
			Assert.Contains("工厂的用地内无法建造。", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("key SOFT1");

			// the info screen's 移动 moves the bed for nothing
			long money = apdat.save_.lngs[0];
			int[] free = FreeCell(6);
			SelectCell(bx, by);
			Play.Do("wait 3");
			Play.Tap("移动");
			SelectCell(free[0], free[1]);
			Assert.Equal(6, apdat.mapFactory_.mapchips_[free[1]][free[0]][0].GetModelId());
			Assert.Single(apdat.mapFactory_.modelBuildings_[6]);
			Assert.Equal(Map.MODEL_TERRAIN, apdat.mapFactory_.mapchips_[by][bx][0].GetModelId());
			Assert.Equal(money, apdat.save_.lngs[0]);
			Play.Do("key SOFT1");

			// 撤去 takes it off for its removal cost
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Do("tap 157 78");
			Play.Do("tap 157 78");
			Assert.Contains("请选择要撤去的设施。", Play.Frame);
			SelectCell(free[0], free[1]);
			Assert.Empty(apdat.mapFactory_.modelBuildings_[6]);
			Assert.Equal(money - apdat.chipModels_[6].removalCost_, apdat.save_.lngs[0]);
			Play.Do("key SOFT1");

			// a range of roads goes for the removal cost of each
			for (int x = 3; x <= 5; x++)
			{
				apdat.mapFactory_.Build(0, x, 5, null, false);
			}
			money = apdat.save_.lngs[0];
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Do("tap 157 78");
			Play.Do("tap 157 78");
			SelectCell(3, 5);
			SelectCell(5, 5);
			Assert.Equal(Map.MODEL_TERRAIN, apdat.mapFactory_.mapchips_[5][4][0].GetModelId());
			Assert.Equal(money - 3 * apdat.chipModels_[0].removalCost_, apdat.save_.lngs[0]);
			Play.Do("key SOFT1");

			// with too little money the build list says so
			apdat.save_.lngs[0] = 50;
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Do("tap 80 78");
			Assert.Contains("资金不足。", Play.Frame);
		}

		/// <summary>Main menu > 本部 > the office entry of that label.</summary>
		internal static void Office(string label)
		{
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Choose("本部", "成员列表");
			Play.Do("wait 5");
			Play.Tap(label);
			Play.Do("wait 3");
			if (Play.Frame.Contains("成员列表"))
			{
				Play.Tap(label);
			}
			Play.Do("wait 5");
		}

		[Fact]
		public void TechnologyEvolvesInTheLabAtItsCost()
		{
			AppData apdat = Play.Factory();
			data.ItemData item = apdat.itemData_[200];
			Office("科技");
			Assert.Contains("要进化什么？", Play.Frame);
			Play.Do("tap 110 60");
			Play.Do("wait 3");
			Play.Do("tap 110 60");
			Play.Do("wait 5");
			Assert.Contains("确认进化内容 1/3", Play.Frame);
			data.TechnologyData tech = apdat.technologyData_.First(t => Play.Frame.Contains(t.name_ + "的科技"));
			int level = tech.level_, cost = tech.GetLevelUpCost(), stock = item.GetStock();
			Play.Do("tap 119 220");
			Play.Do("wait 3");
			Assert.Equal(stock - cost, item.GetStock());
			LaboTask task = apdat.mapFactory_.modelBuildings_[data.TechnologyData.MODEL_LABO][0].laboTask_;
			Assert.Equal(LaboTask.TYPE_TECHNOLOGY, task.type_);

			// its time over, the lab levels it up and the factory shows it
			task.passageTime_ = task.totalTime_;
			Play.Do("wait 31");
			Assert.Equal(level + 1, tech.level_);
			Assert.Equal(LaboTask.TYPE_NONE, task.type_);
			Play.Do("wait 20");
			Assert.Contains("的研究完成了！", Play.Frame);	// event 311: its talk, then the level-up screen
			for (int i = 0; i < 4 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains("科技进化完毕", Play.Frame);

			// a save keeps it
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(level + 1, AppData.GetInstance().technologyData_[tech.id_].level_);
			Assert.Equal(stock - cost, AppData.GetInstance().itemData_[200].GetStock());
		}

		[Fact]
		public void TechnologyNeedsItsItems()
		{
			AppData apdat = Play.Factory();
			apdat.itemData_[200].SubStock(apdat.itemData_[200].GetStock());
			Office("科技");
			Play.Do("tap 110 60");
			Play.Do("wait 3");
			Play.Do("tap 110 60");
			Play.Do("wait 5");
			Play.Do("tap 119 220");
			Assert.Contains(apdat.itemData_[200].name_ + "不足。", Play.Frame);
			Assert.Equal(LaboTask.TYPE_NONE, apdat.mapFactory_.modelBuildings_[data.TechnologyData.MODEL_LABO][0].laboTask_.type_);
		}
	}
}
