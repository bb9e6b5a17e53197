/*
 * Plays the game through Play's text commands and taps, then reads the drawn Frame text and the
 * AppData state. OpenSystemMenu starts a new game and reaches the system settings menu, where most
 * tests begin; the building test starts in the factory instead. Play.Start(keepSaves: true)
 * restarts with what was written kept, so every assertion after it checks what was stored rather
 * than what was held in memory.
 */
using main;
using Xunit;

namespace tests
{
	/// <summary>Saving, the save menu, and the settings kept across starts.</summary>
	public class SaveJobTests
	{
		private static void OpenSystemMenu()
		{
			Play.NewGame();
			Play.Do("wait 60");
			for (int i = 0; i < 8; i++)
			{
				Play.Do("key SELECT");
			}
			Play.Do("wait 10");
			Play.Do("key SOFT1");
			Play.Choose("系统", "变更设定");
		}

		[Fact]
		public void SaveScreenSavesAndTheSaveMenuDeletesTheSave()
		{
			OpenSystemMenu();
			Assert.Contains("存档完毕。", Play.Tap("存档"));

			Play.Start(keepSaves: true);
			Assert.Contains("删除存档", Play.Tap("新游戏"));
			Play.Do("tap 10 14");
			Assert.Contains("GameForm", Play.Frame);	// the save menu's continue

			Play.Start(keepSaves: true);
			Play.Tap("新游戏");
			// Each label is tapped twice, the first tap selecting it and the second acting on it,
			// for the delete entry and again for its confirmation.
			Play.Tap("删除存档");
			Play.Tap("删除存档");
			Play.Tap("是");
			Play.Tap("是");
			Assert.DoesNotContain("继续游戏", Play.Frame);
			Assert.False(AppData.GetInstance().ExistSaveData());
		}

		[Fact]
		public void SaveThatCannotBeWrittenIsReported()
		{
			OpenSystemMenu();
			string dir = System.Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
			string file = System.IO.Path.GetTempFileName();
			try
			{
				// The temp file exists as a plain file, so no directory can be made beneath it and
				// writing the save throws.
				System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", System.IO.Path.Combine(file, "save"));	// under a file
				Play.Tap("存档");
				Play.Do("wait 3");
				Assert.Contains("存档失败【", Play.Frame);	// and the exception
				Play.Tap("明白。");
				Assert.DoesNotContain("存档失败", Play.Frame);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
				System.IO.File.Delete(file);
			}
		}

		[Fact]
		public void BuildingIsAutoSavedWithoutTheSaveScreen()
		{
			Play.ToFactory();
			AppData ap = AppData.GetInstance();
			// Money and the count of list 5 are read before building, so the check after the
			// restart can expect one stand more and 5000 less.
			long money = ap.save_.lngs[0];
			int stands = ap.mapFactory_.modelBuildings_[5].Count;
			Play.Do("key SOFT1");
			Play.Tap("建造");
			Play.Do("wait 3");
			Play.Tap("储藏");
			Play.Do("wait 3");
			Play.Do("tap 80 78");	// 看台
			int[] cell = FactoryJobTests.FreeCell(5);
			FactoryJobTests.SelectCell(cell[0], cell[1]);

			Play.Start(keepSaves: true);	// no 存档, no quit: BuildAfter's AutoSave kept it
			Play.Tap("继续游戏");
			Play.Do("wait 10");
			ap = AppData.GetInstance();
			Assert.Equal(money - 5000, ap.save_.lngs[0]);
			Assert.Equal(stands + 1, ap.mapFactory_.modelBuildings_[5].Count);
		}

		[Fact]
		public void ConfigButtonsChangeTheSettingsAndTheyAreKeptAcrossStarts()
		{
			OpenSystemMenu();
			Play.Choose("变更设定", "BGM");
			// The drawn BGM value starts at 3. Two taps on + bring it to 5, and one tap on the
			// effect minus leaves the effect value at 2. These are the values read back from
			// ints[5] and ints[4] of the system save.
			Assert.Contains("text 76 77 3", Play.Frame);
			Play.Do("tap 200 80");	// BGM +
			Play.Do("tap 200 80");
			Play.Do("tap 65 104");	// 音效 -
			Play.Tap("优先速度");
			Play.Do("wait 2");
			Assert.Contains("text 76 77 5", Play.Frame);
			Assert.Contains("text 76 101 2", Play.Frame);
			Play.Tap("返回");
			Assert.DoesNotContain("BGM", Play.Frame);

			Play.Start(keepSaves: true);	// kept in the system save, not in the game
			int[] ints = AppData.GetInstance().sysSave_.ints;
			Assert.Equal(new[] { 0, 2, 5 }, new[] { ints[1], ints[4], ints[5] });
		}
	}
}
