using main;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	public class StartTests
	{
		[Fact]
		public void TitleIsDrawnAtStart()
		{
			string frame = Play.Start();
			Assert.Contains("新游戏", frame);
			Assert.Contains("touch ", frame);
			Assert.DoesNotContain("继续游戏", frame);
		}

		[Fact]
		public void NewGameReachesTheFactory()
		{
			Play.NewGame();
			Assert.Contains("GameForm", Play.Frame);
			Assert.NotNull(AppData.GetInstance().owner_);
		}

		[Fact]
		public void SavedGameIsContinuedFromTheTitle()
		{
			Play.NewGame();
			AppData apdat = AppData.GetInstance();
			long money = apdat.AddMoney(12345, false);
			int members = apdat.save_.ints.Length;
			Assert.True(apdat.SaveGame());
			apdat.AddMoney(1, false);

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Assert.Contains("GameForm", Play.Frame);
			Assert.Equal(money, AppData.GetInstance().save_.lngs[0]);
		}
	}
}
