using System;
using main;
using Xunit;

namespace tests
{
	/// <summary>The debug screens, offered by a build with DEBUG / PTW turned on in cfg.MyConfig (shipped off).</summary>
	public class DebugJobTests
	{
		/// <summary>Runs the body with DEBUG and PTW set so in cfg.MyConfig, restoring them afterwards.</summary>
		private static void With(bool debug, bool ptw, Action body)
		{
			bool[] old = { cfg.MyConfig.DEBUG, cfg.MyConfig.PTW };
			try
			{
				cfg.MyConfig.DEBUG = debug;
				cfg.MyConfig.PTW = ptw;
				body();
			}
			finally
			{
				cfg.MyConfig.DEBUG = old[0];
				cfg.MyConfig.PTW = old[1];
				if (AppData.GetInstance().save_ != null)
				{
					AppData.GetInstance().save_.lngs[3] = 0;	// the debug clock shift stays with this test
				}
			}
		}

		[Fact]
		public void DebugFormOpensFromTheFactoryAndItsDayShiftBringsTheNextDay()
		{
			With(true, false, () =>
			{
				Play.ToFactory();
				Play.Do("key NUM0");
				Play.Do("wait 3");
				Assert.Contains("DebugForm", Play.Frame);
				AppData ap = AppData.GetInstance();
				int day = ap.GetCalendar(AppData.GetTimeMillis(), false)[2];
				Play.Tap("经过时间(+1d)");	// selects the row
				Play.Do("key RIGHT");
				Play.Do("wait 1");
				Assert.Equal(86400000L, ap.save_.lngs[3]);
				int next = ap.GetCalendar(AppData.GetTimeMillis(), false)[2];
				Assert.NotEqual(day, next);
				Assert.Contains("text 120 24 " + next + "天", Play.Frame);
				Play.Do("key SOFT2");	// 返回
				Play.Do("wait 3");
				Assert.DoesNotContain("DebugForm", Play.Frame.Split('\n')[0]);
				Play.Do("quit");	// GameForm saves

				Play.Start(keepSaves: true);	// the kept shift makes this start the next day: the login bonus
				Play.Tap("继续游戏");
				Play.Do("wait 40");
				int[] cal = AppData.GetInstance().GetCalendar(AppData.GetTimeMillis(), false);
				Assert.Equal(next, cal[2]);
				Assert.Contains(cal[1] + "月" + cal[2] + "日", Play.Frame);
				Assert.Equal(2, AppData.GetInstance().save_.ints[77]);	// two days in a row
			});
		}

		[Fact]
		public void ShippedSettingsOfferNeitherScreenAndPtwOffersSpForm()
		{
			With(false, false, () =>
			{
				Play.ToFactory();
				Play.Do("key NUM0");
				Play.Do("wait 3");
				Assert.DoesNotContain("DebugForm", Play.Frame);
				Play.Do("key SOFT1");
				Play.Do("wait 3");
				Play.Choose("系统", "变更设定");
				Assert.DoesNotContain("发送SP", Play.Frame);
				Play.Tap("返回");	// back to the main menu
				Play.Do("wait 3");
			});
			With(false, true, () =>
			{
				Play.Choose("系统", "变更设定");
				Play.Choose("发送SP", "详细情报请访问官方网站。");
				Assert.Contains("SpForm", Play.Frame.Split('\n')[0]);
				Play.Do("key SELECT");
				Play.Do("wait 3");
				Assert.DoesNotContain("SpForm", Play.Frame.Split('\n')[0]);
			});
			With(true, true, () =>	// the PTW debug screen has the clock row only, which goes no earlier than now
			{
				Play.Do("key NUM0");
				Play.Do("wait 3");
				Assert.Contains("经过时间(+1h)", Play.Frame);
				Assert.DoesNotContain("资金", Play.Frame);
				Play.Do("key LEFT");
				Assert.Equal(0L, AppData.GetInstance().save_.lngs[3]);
				Play.Do("key RIGHT");
				Assert.Equal(3600000L, AppData.GetInstance().save_.lngs[3]);
			});
		}
	}
}
