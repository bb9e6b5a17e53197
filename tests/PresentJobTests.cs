using main;
using Xunit;

namespace tests
{
	/// <summary>The fans' presents (TYPE_PRESENT, opened by event 313's script 26), played through the Player.</summary>
	public class PresentJobTests
	{
		/// <summary>Pages windows and talks with SELECT until the frame shows the text.</summary>
		private static string PageTo(string text, System.Text.StringBuilder seen)
		{
			for (int i = 0; i < 200 && !Play.Frame.Contains(text); i++)
			{
				seen.Append(Play.Do("key 1048576"));
				seen.Append(Play.Do("wait 20"));
			}
			Assert.Contains(text, Play.Frame);
			return Play.Frame;
		}

		[Fact]
		public void FansPresentIsHandedOverInTheFactoryAndKeptInASave()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			data.ItemData gift = apdat.itemData_[apdat.characters_[21].audienceGift_[0][1]];
			int stock = gift.GetStock();
			// 樱町新人赛 (its audience: 热心车迷 21)
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("比赛");
			Play.Tap("比赛");
			Play.Do("wait 5");
			System.Text.StringBuilder seen = new System.Text.StringBuilder();
			PageTo("比赛一览", seen);
			Play.Tap("樱町新人赛");
			Play.Tap("樱町新人赛");
			Play.Do("wait 5");
			PageTo("由于燃料不足", seen);
			Play.Tap("参赛");
			Play.Tap("参赛");
			PageTo("热心车迷送来了礼物！", seen);
			Assert.NotEmpty(apdat.audienceGifts_);
			Play.Do("key 1048576");	// the talk closes on the present: the bell, then the box opens
			Play.Do("wait 10");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("赠送者", Play.Frame);
			string shown = Play.Frame;
			Assert.Contains("热心车迷", shown);
			Play.Do("key 1048576");
			Play.Do("wait 3");
			int got = gift.GetStock() - stock;
			Assert.True(got > 0);
			// the store gets what the list shows (the same item from one fan merged into one row)
			Assert.Contains("香蕉 " + got + "根", shown);
			Assert.Empty(apdat.audienceGifts_);
			Assert.DoesNotContain("赠送者", Play.Frame);

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(stock + got, AppData.GetInstance().itemData_[gift.id_].GetStock());
		}
	}
}
