using System.Linq;
using data;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of development: research in the laboratory, cars and parts.</summary>
	public class DevelopJobTests
	{
		/// <summary>A new game to the factory, its opening talks paged.</summary>
		private static AppData Factory()
		{
			Play.ToFactory();
			Assert.Contains("菜单", Play.Frame);
			return AppData.GetInstance();
		}

		/// <summary>The factory, then 菜单 > 研究 (the entry shows once the first research item is found).</summary>
		private static AppData Laboratory()
		{
			AppData apdat = Factory();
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
	}
}
