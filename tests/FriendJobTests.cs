using main;
using Xunit;

namespace tests
{
	/// <summary>Friends: the friend screen of the system menu and the jewels of the friends' bonus
	/// (本部 > 宝珠奖励, TYPE_FRIENDAUB_EDIT), played through the Player.</summary>
	public class FriendJobTests
	{
		/// <summary>Main menu > row > sub-menu row (each row selected by the first tap, opened by the second).</summary>
		private static void OpenMenu(string row, string entry, string shows)
		{
			for (int i = 0; i < 5 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 5");
			}
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Choose(row, entry);
			Play.Choose(entry, shows);
		}

		[Fact]
		public void FriendScreenAndTheJewelsOfTheFriendsBonus()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();

			// 系统 > 好友: the friend service's screen (no other players on this machine), its own soft keys
			OpenMenu("系统", "好友", "还没有好友。");
			Assert.Contains("FriendForm", Play.Frame);
			Assert.Contains("text 122 242 返回", Play.Frame);
			Assert.DoesNotContain("官网", Play.Frame);
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			Assert.DoesNotContain("FriendForm", Play.Frame);

			// 本部 > 宝珠奖励: the first visit's talk, then the slots
			OpenMenu("本部", "宝珠奖励", "对话窗口");
			Play.Do("key 1048576");
			Play.WaitFor("使用宝珠");
			data.AubBonusData speed = apdat.aubBonusData_[0];
			int kind = speed.aubs_[0];	// the jewel the first slot takes
			string jewel = apdat.aubItemData_[kind].name_;
			apdat.save_.ints[101 + kind] = 0;
			Play.Do("key 1048576");	// SELECT on the first slot without its jewel
			Play.Do("wait 2");
			Assert.Contains(jewel + "没有。", Play.Frame);
			Assert.False(speed.setup_[0]);

			apdat.save_.ints[101 + kind] = 10;	// one jewel (10 points), as a friend's gift gives
			Play.Do("key 1048576");
			Play.Do("wait 2");
			Assert.True(speed.setup_[0]);
			Assert.Equal(0, apdat.save_.ints[101 + kind]);
			Assert.True(speed.GetValue() > 0);
			Assert.DoesNotContain("速度 + 0.0%", Play.Frame);
			Play.Do("key SOFT2");
			Play.Do("wait 3");
			Assert.True(apdat.SaveGame());

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.True(AppData.GetInstance().aubBonusData_[0].setup_[0]);
			Assert.Equal(kind, AppData.GetInstance().aubBonusData_[0].aubs_[0]);
		}

		[Fact]
		public void JewelTakenOffTheSlotComesBack()
		{
			Play.ToFactory();
			AppData apdat = AppData.GetInstance();
			OpenMenu("本部", "宝珠奖励", "对话窗口");
			Play.Do("key 1048576");
			Play.WaitFor("使用宝珠");
			data.AubBonusData speed = apdat.aubBonusData_[0];
			int kind = speed.aubs_[0];
			apdat.save_.ints[101 + kind] = 10;
			Play.Do("key 1048576");
			Play.Do("wait 2");
			Play.Do("key 1048576");	// SELECT on the filled slot takes the jewel off
			Play.Do("wait 2");
			Assert.False(speed.setup_[0]);
			Assert.Equal(10, apdat.save_.ints[101 + kind]);
			Assert.Contains("速度 + 0.0%", Play.Frame);
		}
	}
}
