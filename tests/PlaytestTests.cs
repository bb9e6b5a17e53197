using main;
using Xunit;

namespace tests
{
	/// <summary>Races and menus played in longer mixed runs.</summary>
	public class PlaytestTests
	{
		/// <summary>Main menu > 比赛 > 樱町新人赛 > 参加比赛 > 出发, the race and its windows back to a quiet factory.</summary>
		private static string Race()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Do("wait 5");
			if (!Play.Frame.Contains("比赛一览") && !Play.Frame.Contains("对话窗口"))
			{
				Play.Tap("比赛");	// the first tap only selected the row
				Play.Do("wait 5");
			}
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.EnterRace("樱町新人赛");
			if (Play.Frame.Contains("由于燃料不足"))
			{
				Play.Tap("参赛");
				Play.Tap("参赛");
			}
			Play.WaitFor("RaceForm");
			System.Text.StringBuilder seen = new System.Text.StringBuilder();
			for (int i = 0; i < 200 && !(i > 5 && Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3")); i++)
			{
				seen.Append(Play.Do("key 1048576"));
				seen.Append(Play.Do("wait 20"));
			}
			return seen.ToString();
		}

		/// <summary>RaceForm.Finish releases the race pack (resRace_) after each race; the next race of the same run
		/// drew its windows with it.</summary>
		[Fact]
		public void SecondRaceOfARunIsRacedToItsResult()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			Assert.Contains("决胜赛结果", Race());
			apdat.AddFuel(apdat.GetFuelMax());	// the first race used the new game's fuel
			Assert.Contains("决胜赛结果", Race());
			Assert.Equal(2, apdat.entryData_[0].entryCount_);
		}

		/// <summary>The group info's scroll bar switches between the command row and the member rows; the cursor
		/// follows it onto a member, whose screen SELECT opens.</summary>
		[Fact]
		public void ScrollBarOfTheGroupInfoTakesTheCursorToAMember()
		{
			Play.ToFactory();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Do("tap 5 208");
			Play.WaitFor("第1班 - 山田翔");
			Play.Do("wait 5");
			Play.Do("tap 223 181");	// the scroll bar's lower half: the member rows
			Play.Do("key 1048576");
			Play.Do("wait 5");
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");	// the member screen's first talk
				Play.Do("wait 5");
			}
			Assert.Contains("成员 1/2", Play.Frame);
			Assert.Contains("山田翔", Play.Frame);
		}
	}
}
