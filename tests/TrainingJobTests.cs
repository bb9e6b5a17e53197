using System.Linq;
using game;
using game.map;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of training and skills: a member's training, skills, mechanics trained at the lab.</summary>
	public class TrainingJobTests
	{
		/// <summary>Taps the skill list's 体力 row (the first tap may only choose it) until the frame shows the text.</summary>
		private static void TapRowUntil(string text)
		{
			for (int i = 0; i < 2 && !Play.Frame.Contains(text); i++)
			{
				Play.Do("tap 100 62");
				Play.Do("wait 5");
			}
			Assert.Contains(text, Play.Frame);
		}

		/// <summary>Answers 否 to "…不足。 要购买GP徽章吗？" (no medal is spent).</summary>
		private static void No()
		{
			for (int i = 0; i < 2 && Play.Frame.Contains("要购买GP徽章吗？"); i++)
			{
				Play.Do("tap 168 159");
				Play.Do("wait 5");
			}
			Assert.DoesNotContain("要购买GP徽章吗？", Play.Frame);
		}

		[Fact]
		public void TrainingRaisesStatsAndASkillIsLearnedForPoints()
		{
			AppData apdat = Play.Factory();
			FactoryJobTests.Office("成员列表");
			Assert.Contains("团队成员", Play.Frame);
			data.Character chara = apdat.characters_.First(c => c != null && Play.Frame.Contains(" 69 70 " + c.name_));
			for (int i = 0; i < 2 && !Play.Frame.Contains("学习技能"); i++)
			{
				Play.Do("tap 100 75");
				Play.Do("wait 5");
			}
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
			int level = chara.skillLevels_[skill.id_], points = apdat.save_.ints[21], str = chara.GetStatus(data.Character.STATUS_STR);
			Play.Do("tap 150 203");
			Play.Do("wait 3");
			Play.Do("tap 150 203");
			Play.Do("wait 5");
			Assert.Contains("要学习哪个技能？", Play.Frame);
			// with too few points it says so and nothing is spent
			apdat.save_.ints[21] = 9;
			TapRowUntil("研究数据不足。");
			No();
			Assert.Equal(level, chara.skillLevels_[skill.id_]);
			Assert.Equal(9, apdat.save_.ints[21]);
			apdat.save_.ints[21] = points;
			TapRowUntil("是");
			Play.Tap("是");
			Play.Do("wait 40");
			Assert.Contains("学会了", Play.Frame);
			Play.Do("tap 120 120");
			Play.Do("wait 3");
			Assert.Equal(level + 1, chara.skillLevels_[skill.id_]);
			Assert.Equal(points - 10, apdat.save_.ints[21]);
			Assert.True(chara.GetStatus(data.Character.STATUS_STR) > str);

			// a save keeps it
			int sum = Enumerable.Range(0, 6).Sum(chara.GetStatus);
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			data.Character kept = AppData.GetInstance().characters_[chara.id_];
			Assert.Equal(level + 1, kept.skillLevels_[skill.id_]);
			Assert.Equal(sum, Enumerable.Range(0, 6).Sum(kept.GetStatus));
		}

		[Fact]
		public void MechanicsTrainedAtTheTrainingLabLevelUp()
		{
			// the lab's plan is researched at the laboratory: its time over, the lab can be built
			AppData apdat = DevelopJobTests.Laboratory();
			data.ItemData plan = apdat.itemData_.First(d => d != null && d.name_ == "开发室图纸");
			for (int i = 0; i < 5; i++)
			{
				Play.Do("key DOWN");
				Play.Do("wait 2");
			}
			Play.Tap("开发室图纸");
			Play.Do("wait 10");
			for (int i = 0; i < 6 && plan.state_ != data.ItemData.STATE_RESEARCH; i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			DevelopJobTests.PageUntil("菜单");
			apdat.save_.lngs[3] += plan.devTime_;	// the clock goes on
			Play.Do("wait 30");
			Assert.Contains("新的设施", Play.Frame);
			Assert.Contains("开发室", Play.Frame);
			DevelopJobTests.PageUntil("菜单");

			// 菜单 > 建造 > 设施 > 开发室, placed on a free cell; its building time over, it stands
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Choose("建造", "设施");
			Play.Tap("设施");
			Play.Do("wait 3");
			Play.Do("tap 157 78");
			Play.Do("wait 3");
			Play.Do("tap 157 78");
			Assert.Contains("请选择建造开发室的位置。", Play.Frame);
			int[] cell = FactoryJobTests.FreeCell(208);
			FactoryJobTests.SelectCell(cell[0], cell[1]);
			Building lab = Assert.Single(apdat.mapFactory_.modelBuildings_[208]);
			apdat.save_.lngs[3] += apdat.chipModels_[208].GetBuildTime();
			Play.Do("wait 30");
			Assert.False(lab.IsConstructing());
			DevelopJobTests.PageUntil("菜单");
			FactoryJobTests.SelectCell(cell[0], cell[1]);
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
			// without the money it says so and nothing starts
			apdat.save_.lngs[0] = lab.GetTrainingCost() - 1;
			Play.Do("tap 120 236");
			Play.Do("wait 5");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(LaboTask.TYPE_NONE, lab.laboTask_.type_);
			No();
			apdat.save_.lngs[0] = money;
			Play.Do("tap 120 236");
			Play.Do("wait 5");
			Assert.Equal(money - lab.GetTrainingCost(), apdat.save_.lngs[0]);
			Assert.Equal(LaboTask.TYPE_TRAINING, lab.laboTask_.type_);

			// the training over, the result hands the mechanic a level's experience; TYPE_LEVELUP shows its numbers
			int[] stats = Enumerable.Range(0, 6).Select(mechanic.GetStatus).ToArray();
			lab.laboTask_.passageTime_ = lab.laboTask_.totalTime_;
			Play.Do("wait 30");
			Assert.Contains("教育完毕", Play.Frame);
			Assert.Equal(LaboTask.TYPE_NONE, lab.laboTask_.type_);
			Play.Do("wait 30");
			Assert.Contains("教育完成了。", Play.Frame);
			for (int i = 0; i < 6 && !Play.Frame.Contains("升级!!"); i++)
			{
				Play.Do("key SELECT");
				Play.Do("wait 30");
			}
			Assert.Contains("Lv." + (level + 1) + "升级!!", Play.Frame);
			Play.Do("wait 20");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.DoesNotContain("升级!!", Play.Frame);
			Assert.Equal(level + 1, mechanic.level_);
			Assert.True(Enumerable.Range(0, 6).Sum(mechanic.GetStatus) > stats.Sum());
		}
	}
}
