using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	/// <summary>Starts the game through the Player, as `dotnet run --project stubs/Player` does.</summary>
	public class StartTests
	{
		public static string NewSaveDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
			return dir;
		}

		[Fact]
		public void TitleIsDrawnAtStart()
		{
			NewSaveDir();
			string frame = Player.Start();
			Assert.Contains("新游戏", frame);
			Assert.Contains("touch ", frame);
			Assert.DoesNotContain("继续", frame);
		}
	}
}
