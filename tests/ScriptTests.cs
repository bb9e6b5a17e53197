using main;
using Xunit;

namespace tests
{
	/// <summary>Scripts (AppData.ExecuteScript) played in the factory through the Player.</summary>
	public class ScriptTests
	{
		/// <summary>Talks one script pushes at once show in the script's order, as the first-commit screens push them.</summary>
		[Fact]
		public void TalksOfOneScriptShowInScriptOrder()
		{
			Play.ToFactory();
			AppData.GetInstance().ExecuteScript(new int[][] { new int[] { 2, 171 }, new int[] { 2, 226 } }, true, null);
			Play.Do("wait 5");
			Assert.Contains("轻松获胜！", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Assert.Contains("车的涂装完成了！", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Assert.DoesNotContain("对话窗口", Play.Frame);
		}
	}
}
