using main;
using Xunit;

namespace tests
{
	/// <summary>Shops and garage screens played in longer mixed runs.</summary>
	public class PlaytestShopTests
	{
		/// <summary>A race run to its end counts in the team's totals that 本部 > 队伍情报 shows as 「<0>战<1>胜」
		/// (save_.ints[50] / [51]; nothing wrote them, so the screen kept 0战0胜 after a won race).</summary>
		[Fact]
		public void RaceRunCountsInTheTeamsRecordOfTheTeamInfo()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Choose("比赛", "对话窗口");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.EnterRace("樱町新人赛");
			Play.Tap("参赛");
			Play.Tap("参赛");
			Play.WaitFor("RaceForm");
			for (int i = 0; i < 200 && !(i > 5 && Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3")); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 20");
			}
			int wins = apdat.entryData_[0].highRank_ == 0 ? 1 : 0;
			Assert.Equal(1, apdat.save_.ints[50]);
			Assert.Equal(wins, apdat.save_.ints[51]);

			FactoryJobTests.Office("队伍情报");
			Assert.Contains("1战" + wins + "胜", Play.Frame);
		}

		/// <summary>The team registration's colour grid (TYPE_CAR_COLOR_SELECT, 3 x 3) offers 9 colours: its last cell
		/// threw every frame in the registration's draw while the game had only 6 team colours.</summary>
		[Fact]
		public void LastCellOfTheColourGridIsATeamColour()
		{
			Play.Start();
			Play.Tap("新游戏");
			Play.Do("tap 60 150");	// 队伍颜色
			Play.Do("wait 5");
			Play.Do("tap 180 172");	// the bottom-right cell: the first tap selects it, the second decides
			Play.Do("wait 3");
			Play.Do("tap 180 172");
			Play.Do("wait 5");
			Assert.Contains("text 56 149 " + AppData.TEAMCOLOR_NAME[8], Play.Frame);
			Play.Tap("继续 >>");
			Play.Tap("开始游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(8, AppData.GetInstance().garage_[0].color_);
		}
	}
}
