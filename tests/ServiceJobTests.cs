/*
 * Checks the daily services that run when a kept game is continued: the consecutive-boot login
 * bonus, the news of open week races, and compensation entries applied after a race.
 * ContinueDaysLater ages the saved game by editing its save arrays, writes it with AutoSave and
 * restarts with saves kept, so the date check runs as it would on a later start. ClearTalks pages
 * away the dialog windows that may come up before the screen under test.
 */
using System.Linq;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>Login bonus, news, compensation; store purchases are in BillingJobTests.</summary>
	public class ServiceJobTests
	{
		/// <summary>A new game kept on disk whose last boot was <paramref name="daysAgo"/> days ago, continued.</summary>
		private static void ContinueDaysLater(int daysAgo, int bootDays)
		{
			Play.NewGame();
			Play.Do("wait 20");
			AppData ap = AppData.GetInstance();
			// lngs[19] holds a time in milliseconds. Moving it back daysAgo days and putting
			// bootDays into ints[77] makes the continue see a gap of that length after that
			// streak.
			ap.save_.lngs[19] -= daysAgo * AppData.MILLISPERDAY;
			ap.save_.ints[77] = bootDays;
			ap.AutoSave();
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.Do("wait 10");
		}

		private static void ClearTalks()
		{
			// Stops after 40 presses, so a window that never closes fails the next assertion
			// instead of hanging.
			for (int i = 0; i < 40 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key SELECT");
			}
		}

		[Fact]
		public void NextDayGivesTheLoginBonusOnce()
		{
			ContinueDaysLater(1, 1);
			AppData ap = AppData.GetInstance();
			// One day after a streak of 1, the continue has already raised it to 2 before the
			// bonus window shows.
			Assert.Equal(2, ap.save_.ints[77]);
			ClearTalks();	// 初めての連続ボーナスの話 (event 344)
			Play.Do("wait 30");
			Assert.Contains("日期发生了改变", Play.Frame);
			Assert.Contains("2日连续启动!", Play.Frame);
			int medals = ap.GetMedal();
			int points = ap.GetPoint();
			Play.Do("key SELECT");
			Play.Do("wait 30");
			Assert.Contains("获得奖励", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.DoesNotContain("日期发生了改变", Play.Frame);
			Assert.Equal(medals + 10, ap.GetMedal());
			Assert.Equal(points + 2, ap.GetPoint());	// 研究数据 ×2 (2日目)

			Play.Do("wait 30");
			ClearTalks();
			Play.Do("quit");	// GameForm saves
			Play.Start(keepSaves: true);	// the same day again: no bonus, the kept streak
			Play.Tap("继续游戏");
			Play.Do("wait 40");
			Assert.DoesNotContain("日期发生了改变", Play.Frame);
			Assert.Equal(2, AppData.GetInstance().save_.ints[77]);
			Assert.Equal(medals + 10, AppData.GetInstance().GetMedal());
		}

		[Fact]
		public void SkippedDayRestartsTheStreakAndGivesNothing()
		{
			ContinueDaysLater(3, 5);
			AppData ap = AppData.GetInstance();
			// A three-day gap restarts the streak at 1, whatever the stored count of 5.
			Assert.Equal(1, ap.save_.ints[77]);
			int medals = ap.GetMedal();
			Play.Do("wait 30");
			Assert.Contains("日期发生了改变", Play.Frame);
			Assert.DoesNotContain("连续启动", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 30");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.DoesNotContain("日期发生了改变", Play.Frame);
			Assert.Equal(medals, ap.GetMedal());
		}

		[Fact]
		public void LoginNewsListsTheOpenWeekRacesAndClosesWhenNoneIsOpen()
		{
			Play.NewGame();
			Play.Do("wait 20");
			AppData ap = AppData.GetInstance();
			data.EntryData week = ap.entryData_.First(e => e != null && e.type_ == data.EntryData.TYPE_WEEK);
			// Opens the first week entry from now for two days, so its race is taking entries when
			// the kept game is continued.
			week.appearBeginTime_ = AppData.GetTimeMillis();
			week.appearTimeLength_ = 2 * AppData.MILLISPERDAY;
			ap.AutoSave();
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.Do("wait 12");
			Assert.Contains("〜 正在接受报名 〜", Play.Frame);
			Assert.Contains(week.GetName(false), Play.Frame);
			Play.Do("key SELECT");
			Assert.DoesNotContain("〜 正在接受报名 〜", Play.Frame);

			week = AppData.GetInstance().entryData_[week.id_];
			week.appearTimeLength_ = 0;	// closed: the news has nothing to tell and closes at once
			AppData.GetInstance().AutoSave();
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.Do("wait 6");
			Assert.DoesNotContain("正在接受报名", Play.Frame);
		}

		[Fact]
		public void CompensationIsAppliedOnceOnTheReturnToTheFactory()
		{
			Play.ToFactory();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			Play.Do("wait 5");
			ClearTalks();
			Play.WaitFor("比赛一览");
			Play.EnterRace("樱町新人赛");
			if (Play.Frame.Contains("由于燃料不足"))
			{
				Play.Tap("参赛");
				Play.Tap("参赛");
			}
			Play.WaitFor("RaceForm");
			AppData ap = AppData.GetInstance();
			ap.compensations_.Add("14, 777");	// research data +777, as the service would send it
			int points = ap.GetPoint();
			// Presses and waits for up to 200 rounds until the first frame line names the third
			// GameForm. The i > 5 guard makes at least six rounds run before that ending counts.
			for (int i = 0; i < 200 && !(i > 5 && Play.Frame.Split('\n')[0].EndsWith("forms GameForm:3")); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 20");
			}
			Assert.EndsWith("forms GameForm:3", Play.Frame.Split('\n')[0]);
			Assert.Empty(ap.compensations_);
			// Checked as at least, so other point changes on the way back do not fail it, while
			// the empty list shows the entry was taken.
			Assert.True(ap.GetPoint() >= points + 777);
		}
	}
}
