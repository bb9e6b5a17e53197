using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace tests
{
	/// <summary>Drives the game through the Player, as a person at the terminal would.</summary>
	public static class Play
	{
		public static string Last { get; private set; } = string.Empty;

		/// <summary>Starts the game afresh on an empty save folder of its own (agreeing to the terms it shows first),
		/// or on the save folder of the last start.</summary>
		public static string Start(bool keepSaves = false)
		{
			if (!keepSaves)
			{
				Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
				Last = Player.Start();
				Do("wait 1");
				return Tap("同意开始游戏");
			}
			return Last = Player.Start();
		}

		public static string Do(string command)
		{
			Last = Player.Command(command);
			Assert.DoesNotContain("exception:", Last);
			return Last;
		}

		/// <summary>The strings and touch areas of the last frame printed.</summary>
		public static string Frame
		{
			get
			{
				int i = Last.LastIndexOf("frame ", StringComparison.Ordinal);
				return i < 0 ? Last : Last.Substring(i);
			}
		}

		/// <summary>Taps the middle of the first touch area that holds the place where the label is drawn.</summary>
		public static string Tap(string label)
		{
			string[] lines = Frame.Split('\n');
			foreach (string line in lines)
			{
				if (line.StartsWith("text ", StringComparison.Ordinal) && line.Split(' ', 4)[3].TrimEnd('\r') == label)
				{
					string[] w = line.Split(' ', 4);
					float x = float.Parse(w[1], CultureInfo.InvariantCulture) + 2;
					float y = float.Parse(w[2], CultureInfo.InvariantCulture) + 4;
					return Do("tap " + (int)x + " " + (int)y);
				}
			}
			throw new Xunit.Sdk.XunitException("no \"" + label + "\" on the screen:\n" + Frame);
		}

		/// <summary>Taps a menu entry by its label until the screen shows the text its screen draws
		/// (the first tap may only select the entry).</summary>
		public static string Choose(string label, string shows)
		{
			for (int i = 0; i < 2 && !Frame.Contains(shows); i++)
			{
				Tap(label);
				Do("wait 3");
			}
			Assert.Contains(shows, Frame);
			return Frame;
		}

		/// <summary>From the title, a new game up to the factory screen.</summary>
		public static string NewGame()
		{
			Start();
			Tap("新游戏");
			Tap("继续 >>");
			Tap("开始游戏");
			return WaitFor("GameForm");
		}

		/// <summary>A new game up to the factory with the opening talks paged away.</summary>
		public static void ToFactory()
		{
			NewGame();
			for (int i = 0; i < 8; i++)
			{
				Do("key 1048576");
				Do("wait 10");
			}
		}

		/// <summary>From the race list: the race's 参加比赛, then 出发 on the entry screen (登录出场者).</summary>
		public static void EnterRace(string name)
		{
			Tap(name);
			Tap(name);
			Do("wait 5");
			for (int i = 0; i < 3 && !Frame.Contains("登录出场者"); i++)	// a passing notice may take the key
			{
				Do("key 1048576");
				for (int j = 0; j < 20 && !Frame.Contains("登录出场者"); j++)
				{
					Do("wait 2");
				}
			}
			WaitFor("登录出场者");
			Do("key 1048576");
			Do("wait 5");
		}

		/// <summary>A new game to the factory, its opening talks paged and its menu key back; the game's state.</summary>
		public static main.AppData Factory()
		{
			ToFactory();
			Assert.Contains("菜单", Frame);
			return main.AppData.GetInstance();
		}

		/// <summary>Runs frames until the frame shows the text (team registration runs on a thread of its own).</summary>
		public static string WaitFor(string text)
		{
			for (int i = 0; i < 200 && !Frame.Contains(text); i++)
			{
				Do("wait 2");
				System.Threading.Thread.Sleep(10);
			}
			Assert.Contains(text, Frame);
			return Frame;
		}
	}
}
