using game;
using game.map;
using main;
using Xunit;

namespace tests
{
	/// <summary>Issue 6 (the factory's information screens), 10 (skill info) and the soft-key bar over form buttons.</summary>
	public class InfoJobTests
	{
		/// <summary>A new game to the factory, its opening talks paged.</summary>
		private static AppData Factory()
		{
			Play.ToFactory();
			Assert.Contains("菜单", Play.Frame);
			return AppData.GetInstance();
		}

		[Fact]
		public void TeamInfoPagesAndGroupInfoShowTheTeam()
		{
			AppData apdat = Factory();
			Play.Do("key SOFT1");
			Play.Do("wait 8");
			Play.Tap("本部");
			Play.Do("wait 3");
			Play.Tap("本部");
			Play.Do("wait 5");
			Play.Tap("队伍情报");
			Play.Do("wait 3");
			Play.Tap("队伍情报");
			Play.Do("wait 5");
			// page 1 runs past the car table (it has unused ids) to the parts
			Assert.Contains("队伍情报 1/4", Play.Frame);
			Assert.Contains(apdat.teamData_[0].GetName(), Play.Frame);
			Assert.Contains("部件", Play.Frame);
			Play.Tap(">");
			Play.Do("wait 3");
			Assert.Contains("获得车种一览", Play.Frame);
			Play.Tap(">");
			Play.Do("wait 3");
			Assert.Contains("C级执照", Play.Frame);
			Assert.Contains("未取得", Play.Frame);
			Play.Tap("返回");
			Play.Do("wait 5");
			Assert.DoesNotContain("队伍情报", Play.Frame);

			// the group row behind the menu opens the group's info
			Play.Do("key SOFT1");
			Play.Do("wait 5");
			Play.Do("tap 5 214");
			Play.Do("wait 5");
			Group group = apdat.groups_[0];
			Assert.Contains(group.GetName() + " - " + apdat.characters_[group.driver_].name_ + " 1/", Play.Frame);
			Assert.Contains("训练", Play.Frame);
		}

		[Fact]
		public void OfferShowsTheCandidatesSkills()
		{
			AppData apdat = Factory();
			apdat.save_.ints[87] = 0;
			Play.Do("key SOFT1");
			Play.Do("wait 5");
			Play.Do("tap 5 214");
			Play.Do("wait 5");
			Play.Do("tap 200 232");
			Play.Do("wait 6");
			Play.Do("tap 152 224");
			Play.Do("wait 10");
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Assert.Contains("雇用人才", Play.Frame);
			Play.Do("tap 150 80");
			Play.Do("wait 5");
			Assert.Contains("的技能", Play.Frame);
			Assert.Equal(1, apdat.save_.ints[87]);
			string description = Description(Play.Frame);
			Play.Do("tap 100 60");
			Play.Do("wait 3");
			Assert.NotEqual(description, Description(Play.Frame));
			// the row tapped again closes the list
			Play.Do("tap 100 60");
			Play.Do("wait 5");
			Assert.Contains("雇用人才", Play.Frame);
			Assert.DoesNotContain("的技能", Play.Frame);
		}

		/// <summary>The skill's explanation under the list.</summary>
		private static string Description(string frame)
		{
			foreach (string line in frame.Split('\n'))
			{
				if (line.StartsWith("text 72 1"))
				{
					return line;
				}
			}
			return "";
		}

		[Fact]
		public void ButtonsUnderTheSoftKeyBarWinOverItAndTheSoftKeyStillWorks()
		{
			AppData apdat = Factory();
			Building garage = apdat.mapFactory_.modelBuildings_[215][0];
			SelectCell(garage.mapchip_.GetXi(), garage.mapchip_.GetYi());
			Play.Do("wait 3");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("车库", Play.Frame);
			// the garage's sell button lies at y 248, under the 返回 soft key's area
			Play.Do("tap 190 251");
			Play.Do("wait 3");
			Play.Do("tap 190 251");
			Play.Do("wait 5");
			Assert.Contains("中进行出售吗？", Play.Frame);
			Play.Tap("否");
			Play.Do("wait 5");
			Assert.Single(apdat.GetCars());
			// (the garage takes the first soft key after a closed dialog as the dialog's)
			Play.Tap("返回");
			Play.Do("wait 5");
			Play.Tap("返回");
			Play.Do("wait 5");
			Assert.DoesNotContain("樱花GT", Play.Frame);
		}

		/// <summary>Moves the factory's cursor to the cell with the arrow keys and presses SELECT there.</summary>
		private static void SelectCell(int x, int y)
		{
			form.GameForm game = AppData.GetInstance().frmGame_;
			for (int n = 0; n < 40; n++)
			{
				int[] c = game.GetCurCellLocation();
				if (c[0] == x && c[1] == y)
				{
					Play.Do("key SELECT");
					return;
				}
				Play.Do("key " + (c[0] < x ? "RIGHT" : c[0] > x ? "LEFT" : c[1] < y ? "DOWN" : "UP"));
			}
			Assert.Fail("cursor does not reach " + x + "," + y);
		}
	}
}
