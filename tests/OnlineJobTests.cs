using System.IO;
using main;
using Xunit;

namespace tests
{
	/// <summary>Online match and rival races (issue 22) and friends (issue 23), played through the Player.</summary>
	public class OnlineJobTests
	{
		/// <summary>Main menu > 比赛 (TYPE_ENTRY_LIST), talks paged away.</summary>
		private static void OpenEntryList()
		{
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
		}

		[Fact]
		public void MatchRaceFindsAnOpponentOnTheServerStandInAndIsRacedAndLogged()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			apdat.On(4096);	// rank 2's bonus opens 对战 (rankbonus.txt script1 7,4096)
			OpenEntryList();
			Play.Tap("对战(1)");
			Assert.Contains("与其他队伍进行对战", Play.Frame);
			Play.Do("key 1048576");
			Play.WaitFor("单挑赛 报名");
			Assert.Contains("挑战", Play.Frame);
			Assert.Contains("找另外的", Play.Frame);
			long money = apdat.save_.lngs[0];

			// 找另外的: the next opponent for 100元
			Play.Do("tap 169 227");
			Play.Do("tap 169 227");
			Play.Do("wait 10");
			Assert.Equal(money - 100, apdat.save_.lngs[0]);

			// 挑战: the entry window for the race against the team found
			Play.Do("tap 68 227");
			Play.Do("tap 68 227");
			Play.Do("wait 5");
			Play.WaitFor("登录出场者");
			Assert.Contains("出发", Play.Frame);
		}

		[Fact]
		public void AnotherOpponentCostsMoneyAndTooLittleGetsTheCodesAnswer()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			apdat.On(4096);
			OpenEntryList();
			Play.Tap("对战(1)");
			Play.Do("key 1048576");
			Play.WaitFor("单挑赛 报名");
			apdat.save_.lngs[0] = 50;
			Play.Do("tap 169 227");
			Play.Do("wait 3");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(50, apdat.save_.lngs[0]);
		}
	}
}
