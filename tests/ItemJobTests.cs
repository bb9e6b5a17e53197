using data;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>Evolution, items and gifts.</summary>
	public class ItemJobTests
	{
		private static void ClearTalks()
		{
			for (int i = 0; i < 40 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key SELECT");
			}
		}

		/// <summary>A new game whose GT research (item 301 GT车进化) has ended: the GT cars may evolve one grade.</summary>
		private static AppData GtEvolutionResearched()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			apdat.itemData_[301].ChangeState(ItemData.STATE_COMPLETE);	// as the research ends: 33,100 raises the limit
			Play.Do("wait 5");
			ClearTalks();
			return apdat;
		}

		/// <summary>From the factory: the garage's 樱花GT, its 合成 command, the evolution icon of the material screen.</summary>
		private static void OpenEvolutionWindow()
		{
			for (int i = 0; i < 5; i++)
			{
				Play.Do("key RIGHT");
			}
			for (int i = 0; i < 6; i++)
			{
				Play.Do("key DOWN");
			}
			Play.Do("tap 140 67");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Play.Do("tap 67 251");
			Play.Do("tap 67 251");
			Play.Do("wait 10");
			Assert.Contains("请选择合成素材", Play.Frame);
			Play.Do("tap 19 274");	// the evolution icon (touch 48, value 13)
			Play.Do("wait 10");
			Assert.Contains("赛车进化", Play.Frame);
		}

		[Fact]
		public void CarEvolvesIntoItsNextGrade()
		{
			AppData apdat = GtEvolutionResearched();
			Store.GetInstance().Add(apdat.itemData_[301], 1);	// the evolution material
			Car car = apdat.garage_[0];
			int points = apdat.GetPoint();
			OpenEvolutionWindow();
			Assert.Contains("樱花GT+", Play.Frame);
			Assert.Contains("GT车进化", Play.Frame);	// 素材
			apdat.save_.lngs[3] += 42 * 60 * 1000;	// a long stay in the garage's menus
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("进化团队 1/4", Play.Frame);	// TYPE_EVOLUTION_GROUP
			Play.Tap("开始进化");
			Play.Do("wait 10");
			Group group = apdat.groups_[0];
			Assert.Equal(Group.WORK_EVOLUTION, group.mecWork_);
			Assert.Equal(6, car.state_);
			Assert.Equal(points - car.GetEvolutionCost(), apdat.GetPoint());	// the cost the window showed
			Assert.Contains("樱花GT的进化开始了。", Play.Frame);
			ClearTalks();
			long total = group.GetMecWorkRemainTime();

			// half a minute on, the garage shows it just begun; it ends after its whole time
			apdat.save_.lngs[3] += 30 * 1000;
			Play.Do("wait 5");
			Play.Tap("车库");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Matches(@"进化中\.\.\.[0-2]%", Play.Frame);
			Play.Tap("返回");
			Play.Do("wait 5");
			apdat.save_.lngs[3] += total - 150 * 1000;
			Play.Do("wait 30");
			Assert.Equal(Group.WORK_EVOLUTION, group.mecWork_);
			apdat.save_.lngs[3] += 3 * 60 * 1000;
			Play.Do("wait 100");
			Assert.Contains("进化完毕", Play.Frame);	// TYPE_EVOLUTION
			Assert.Contains("G2+", Play.Frame);
			Assert.Equal(1, car.grade_);
			Assert.Equal("樱花GT+", car.name_);
			Play.Do("key 1048576");
			Play.Do("wait 10");
			ClearTalks();
			Play.Do("quit");	// GameForm saves
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.Do("wait 20");
			Assert.Equal(1, AppData.GetInstance().garage_[0].grade_);
			Assert.Equal(Car.STATE_NORMAL, AppData.GetInstance().garage_[0].state_);
		}

		/// <summary>Without a material the evolution icon is greyed and takes no tap; without the research data the
		/// window refuses; nothing starts.</summary>
		[Fact]
		public void EvolutionNeedsAMaterialAndTheResearchData()
		{
			AppData apdat = GtEvolutionResearched();
			Store.GetInstance().Add(apdat.itemData_[301], 1);
			apdat.SubPoint(apdat.GetPoint());
			OpenEvolutionWindow();
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.Contains("研究数据不足。", Play.Frame);	// with the offer to buy it with medals (TYPE_WAIRO_GIFT)
			Play.Do("tap 168 159");
			Play.Do("tap 168 159");	// 否
			Play.Do("wait 5");
			Assert.Contains("赛车进化", Play.Frame);
			Play.Do("tap 150 250");	// 返回
			Play.Do("wait 5");
			Assert.Contains("请选择合成素材", Play.Frame);

			Store.GetInstance().Sub(apdat.itemData_[301], 1);
			Play.Do("wait 2");
			Assert.DoesNotContain("touch 48 ", Play.Frame);	// the icon is drawn greyed, with no touch area
			Play.Do("tap 19 274");
			Play.Do("wait 5");
			Assert.DoesNotContain("赛车进化", Play.Frame);
			Assert.Equal(Group.WORK_NONE, apdat.groups_[0].mecWork_);
			Assert.Equal(Car.STATE_NORMAL, apdat.garage_[0].state_);
			Assert.Equal(0, apdat.garage_[0].grade_);
		}

		/// <summary>An item used from the store (TYPE_USE_TOOL) is spent and runs its use script: 应急燃料罐 adds 30L.</summary>
		[Fact]
		public void ItemUsedFromTheStoreIsSpentAndFillsTheTank()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			ItemData can = apdat.itemData_[204];
			Assert.Equal(1, can.GetStock());	// held from the start
			apdat.AddFuel(-apdat.GetFuel() + 10);
			Play.Tap("仓库");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Play.Tap("应急燃料罐");
			Play.Do("wait 5");
			Play.Do("key 33554432");
			Play.Do("wait 10");
			Assert.Contains("使用道具", Play.Frame);
			Assert.Contains("应急燃料罐", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 20");
			Assert.DoesNotContain("使用道具", Play.Frame);
			Assert.Equal(0, can.GetStock());
			Assert.Equal(40, apdat.GetFuel());
		}
	}
}
