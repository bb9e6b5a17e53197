using System.Linq;
using game;
using game.map;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of the factory map and the office: buildings, technology, training, sponsors.</summary>
	public class FactoryJobTests
	{
		/// <summary>A new game to the factory, its opening talks paged, soft keys back.</summary>
		private static AppData Factory()
		{
			Play.ToFactory();
			Assert.Contains("菜单", Play.Frame);
			return AppData.GetInstance();
		}

		[Fact]
		public void BuildingIsPlacedPaidFinishedAndUpgraded()
		{
			AppData apdat = Factory();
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

			// when the upgrade time has passed the factory shows it done
			stand.progressUpgradeTime_ = stand.GetUpgradeTime(-1);
			Play.Do("wait 31");
			Assert.Contains("升级完成了!!", Play.Frame);
			Assert.Equal(2, stand.level_);
			Play.Do("wait 20");
			Play.Do("tap 120 120");
			Assert.DoesNotContain("升级完成了!!", Play.Frame);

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

		private static int[] FreeCell(int model)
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
			AppData apdat = Factory();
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

			// with too little money the build list says so
			apdat.save_.lngs[0] = 50;
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Do("tap 80 78");
			Assert.Contains("资金不足。", Play.Frame);
		}

		/// <summary>Main menu > 本部 > the office entry at y.</summary>
		private static void Office(int y)
		{
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Choose("本部", "成员列表");
			Play.Do("wait 5");
			Play.Do("tap 110 " + y);
			Play.Do("wait 3");
			Play.Do("tap 110 " + y);
			Play.Do("wait 5");
		}

		[Fact]
		public void TechnologyEvolvesInTheLabAtItsCost()
		{
			AppData apdat = Factory();
			data.ItemData item = apdat.itemData_[200];
			Office(150);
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
			AppData apdat = Factory();
			apdat.itemData_[200].SubStock(apdat.itemData_[200].GetStock());
			Office(150);
			Play.Do("tap 110 60");
			Play.Do("wait 3");
			Play.Do("tap 110 60");
			Play.Do("wait 5");
			Play.Do("tap 119 220");
			Assert.Contains(apdat.itemData_[200].name_ + "不足。", Play.Frame);
			Assert.Equal(LaboTask.TYPE_NONE, apdat.mapFactory_.modelBuildings_[data.TechnologyData.MODEL_LABO][0].laboTask_.type_);
		}

		[Fact]
		public void TrainingRaisesStatsAndASkillIsLearnedForPoints()
		{
			AppData apdat = Factory();
			Office(65);
			Assert.Contains("团队成员", Play.Frame);
			data.Character chara = apdat.characters_.First(c => c != null && Play.Frame.Contains(" 69 70 " + c.name_));
			Play.Do("tap 100 75");
			Play.Do("wait 3");
			Play.Do("tap 100 75");
			Play.Do("wait 5");
			Assert.Contains("学习技能", Play.Frame);
			int[] stats = Enumerable.Range(0, 6).Select(chara.GetStatus).ToArray();
			long money = apdat.save_.lngs[0];

			// 训练 > 跑步 (100元): the member's numbers go up for its cost
			Play.Tap("训练");
			Play.Do("wait 5");
			for (int i = 0; i < 4 && !Play.Frame.Contains("跑步"); i++)
			{
				Play.Do("tap 120 120");
				Play.Do("wait 5");
			}
			Play.Do("tap 140 78");
			Play.Do("wait 3");
			Play.Do("tap 140 78");
			Play.Do("wait 30");
			Assert.Contains("跑步中", Play.Frame);
			Assert.Equal(money - 100, apdat.save_.lngs[0]);
			for (int i = 0; i < 10 && Play.Frame.Contains("跑步中"); i++)
			{
				Play.Do("wait 10");
				Play.Do("tap 120 120");
			}
			Assert.True(Enumerable.Range(0, 6).Sum(chara.GetStatus) > stats.Sum());
			Play.Do("key SOFT2");
			Play.Do("wait 3");
			Assert.Contains("学习技能", Play.Frame);

			// 学习技能 > 体力 for 10 research points
			data.SkillData skill = apdat.skillData_.First(k => k != null && k.name_ == "体力");
			int level = chara.skillLevels_[skill.id_], points = apdat.save_.ints[21];
			Play.Do("tap 150 203");
			Play.Do("wait 3");
			Play.Do("tap 150 203");
			Play.Do("wait 5");
			Assert.Contains("要学习哪个技能？", Play.Frame);
			Play.Do("tap 100 62");
			Play.Do("wait 3");
			Play.Do("tap 100 62");
			Play.Do("wait 5");
			Play.Tap("是");
			Play.Do("wait 40");
			Assert.Contains("学会了", Play.Frame);
			Play.Do("tap 120 120");
			Play.Do("wait 3");
			Assert.Equal(level + 1, chara.skillLevels_[skill.id_]);
			Assert.Equal(points - 10, apdat.save_.ints[21]);
		}

		[Fact]
		public void SponsorSignedAtTheOfficePaysOnItsDayAndRewards()
		{
			AppData apdat = Factory();
			Office(94);
			Play.Tap("事务所");
			Play.Do("wait 3");
			Play.Tap("事务所");
			Play.Do("wait 5");
			Assert.Contains("设施情报", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("申请签约", Play.Frame);
			data.SponsorData sponsor = apdat.sponsorData_.First(d => d != null && Play.Frame.Contains(d.name_));
			Play.Tap("申请签约");
			Play.Do("wait 5");
			Play.Tap("是");
			for (int i = 0; i < 6 && Play.Frame.Contains("SubForm"); i++)
			{
				Play.Do("key SELECT");
				Play.Do("wait 5");
			}
			Assert.Equal(data.SponsorData.STATE_CONTRACT, sponsor.state_);
			Assert.Same(sponsor, apdat.mapFactory_.modelBuildings_[221][0].GetSponsor());

			// a week on, the sponsor day pays its money; enough satisfaction brings its reward
			long money = apdat.save_.lngs[0];
			data.ItemData reward = apdat.itemData_[sponsor.rewards_[0][0]];
			int stock = reward.GetStock();
			sponsor.satisfaction_ = sponsor.GetSatisfactionMax() * 2;
			apdat.save_.lngs[23] -= 8L * 24 * 60 * 60 * 1000;
			Play.Do("wait 30");
			Assert.Contains("SubForm", Play.Frame);
			Play.Do("wait 30");
			Assert.Contains("支付赞助费", Play.Frame);
			Play.Tap("接受");
			Assert.Equal(money + sponsor.GetTotalPay(), apdat.save_.lngs[0]);
			Play.Do("wait 40");
			for (int i = 0; i < 10 && Play.Frame.Contains("SubForm"); i++)
			{
				Play.Do("wait 30");
				Play.Do("tap 120 120");
			}
			Assert.Equal(1, sponsor.rewardsGet_);
			Assert.Equal(stock + sponsor.rewards_[0][1], reward.GetStock());
		}

		[Fact]
		public void MechanicsTrainedAtTheTrainingLabLevelUp()
		{
			AppData apdat = Factory();
			int[] cell = FreeCell(208);
			Building lab = apdat.mapFactory_.Build(208, cell[0], cell[1], null, false);
			Play.Do("wait 2");
			SelectCell(cell[0], cell[1]);
			Play.Do("wait 5");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("登录要教育的机械师", Play.Frame);
			Play.Do("tap 120 236");
			Assert.Contains("点击机械师", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 3");
			data.Character mechanic = apdat.characters_.First(c => c != null && Play.Frame.Contains(" 69 70 " + c.name_));
			int level = mechanic.level_;
			long money = apdat.save_.lngs[0];
			Play.Do("tap 100 74");
			Play.Do("wait 10");
			Play.Do("tap 120 236");
			Play.Do("wait 5");
			Assert.Equal(money - lab.GetTrainingCost(), apdat.save_.lngs[0]);
			Assert.Equal(LaboTask.TYPE_TRAINING, lab.laboTask_.type_);

			// the training over, the mechanic goes up a level
			lab.laboTask_.passageTime_ = lab.laboTask_.totalTime_;
			Play.Do("wait 31");
			Assert.Equal(level + 1, mechanic.level_);
			Assert.Equal(LaboTask.TYPE_NONE, lab.laboTask_.type_);
		}
	}
}
