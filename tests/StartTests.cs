/*
 * Checks the game's start through the Play driver: the terms prompt on a fresh save folder, a new
 * game reaching the factory menu, and a saved game restored through 继续游戏. Kept serializes members,
 * items, cars and owner into one byte array, so a restored game can be compared byte for byte with
 * the state at the save. Every test here works on the shared AppData instance.
 */
using main;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	public class StartTests
	{
		[Fact]
		public void TitleIsDrawnAtStartOnceTheTermsAreAgreed()
		{
			// A new empty save folder for each run means no save exists yet, so the title shows
			// the terms and not 继续游戏.
			System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gametest-" + System.Guid.NewGuid().ToString("N")));
			Player.Start();
			string frame = Play.Do("wait 1");
			Assert.Contains("同意开始游戏", frame);
			Assert.Contains("同意开始游戏", Play.Do("wait 5"));
			frame = Play.Tap("同意开始游戏");
			Assert.Contains("新游戏", frame);
			Assert.Contains("touch ", frame);
			Assert.DoesNotContain("继续游戏", frame);
			Assert.DoesNotContain("同意开始游戏", Play.Start(keepSaves: true) + Play.Do("wait 1"));
		}

		[Fact]
		public void NewGameReachesTheFactoryAndItsMainMenuOpens()
		{
			Play.NewGame();
			Assert.NotNull(AppData.GetInstance().owner_);
			Play.Do("wait 60");
			for (int i = 0; i < 8; i++)
			{
				Play.Do("key SELECT");
			}
			Play.Do("wait 10");
			Play.Do("key SOFT1");
			Assert.Contains("GameForm", Play.Frame);
			foreach (string entry in new string[] { "建造", "比赛", "本部", "系统" })
			{
				Assert.Contains(" " + entry + "\n", Play.Frame.Replace("\r", ""));
			}
		}

		/// <summary>The state a save keeps: members, items, cars, the owner.</summary>
		private static byte[] Kept(AppData apdat)
		{
			java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream();
			foreach (data.BaseData[] table in new data.BaseData[][] { apdat.characters_, apdat.itemData_ })
			{
				foreach (data.BaseData d in table)
				{
					// Empty slots in the tables are skipped.
					d?.Serialize(os);
				}
			}
			foreach (game.Car car in apdat.garage_)
			{
				car.Serialize(os);
			}
			apdat.owner_.Serialize(os);
			return os.ToByteArray();
		}

		[Fact]
		public void SavedGameIsContinuedFromTheTitle()
		{
			Play.NewGame();
			Play.Do("wait 60");
			AppData apdat = AppData.GetInstance();
			apdat.AddMoney(12345, false);
			Assert.True(apdat.SaveGame());
			byte[] game = Kept(apdat);
			int[] ints = (int[])apdat.save_.ints.Clone();
			long[] lngs = (long[])apdat.save_.lngs.Clone();
			// Money changed after the save lets the later checks show that the state was loaded
			// from the save, not left in memory.
			apdat.AddMoney(1, false);

			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Assert.Contains("GameForm", Play.Frame);
			apdat = AppData.GetInstance();
			Assert.Equal(lngs, apdat.save_.lngs);
			Assert.Equal(ints, apdat.save_.ints);
			Assert.Equal(game, Kept(apdat));
			Assert.NotEmpty(apdat.garage_);
		}
	}
}
