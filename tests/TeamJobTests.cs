using data;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of the team: members, offers, hiring and lay-offs.</summary>
	public class TeamJobTests
	{
		/// <summary>Presses SELECT (talks page, lists choose) until the frame shows the text.</summary>
		private static void SelectUntil(string text)
		{
			for (int i = 0; i < 12 && !Play.Frame.Contains(text); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains(text, Play.Frame);
		}

		/// <summary>Menu, the row of group 1 under it, then the employ icon of the group info's icon panel.</summary>
		private static void OpenOfferList()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("第1班 待机中");
			Play.Do("wait 5");
			Assert.Contains("第1班 - 山田翔", Play.Frame);
			Play.Do("tap 200 232");
			Play.Do("wait 6");
			Play.Do("tap 152 224");
			Play.Do("wait 10");
		}

		[Fact]
		public void DriverIsHiredInPlaceOfTheOneLaidOff()
		{
			AppData apdat = Play.Factory();
			long money = apdat.save_.lngs[0];
			Character veteran = apdat.characters_[18];
			OpenOfferList();
			SelectUntil("雇用人才");
			Assert.Contains("老练驾驶员", Play.Frame);
			Assert.Contains("20,000元", Play.Frame);
			// group 1 already has a driver: the lay-off screen asks for him
			SelectUntil("嘻嘻，你能解雇我吗……");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("要解雇山田翔吗？", Play.Frame);
			Play.Tap("是");
			Play.Do("wait 10");
			Play.Tap("是");
			Play.Do("wait 10");
			SelectUntil("新人驾驶员");
			Assert.Equal(money - 20000, apdat.save_.lngs[0]);
			Assert.Equal(18, apdat.groups_[0].driver_);
			Assert.Equal(0, veteran.GetGroup());
			Assert.Null(apdat.characters_[1].team_);
			Assert.Equal(-1, apdat.characters_[1].GetGroup());

			// a save keeps it
			Assert.True(apdat.SaveGame());
			Play.Start(keepSaves: true);
			Play.Tap("继续游戏");
			Play.WaitFor("GameForm");
			Assert.Equal(18, AppData.GetInstance().groups_[0].driver_);
			Assert.Null(AppData.GetInstance().characters_[1].team_);
		}

		[Fact]
		public void OfferIsRefusedWithoutTheContractMoney()
		{
			AppData apdat = Play.Factory();
			OpenOfferList();
			SelectUntil("雇用人才");
			apdat.save_.lngs[0] = 100;
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.Contains("资金不足。", Play.Frame);
			Assert.Equal(100, apdat.save_.lngs[0]);
			Assert.Equal(1, apdat.groups_[0].driver_);
		}

		[Fact]
		public void OfferListTakesOnlyEmployableCharacters()
		{
			AppData apdat = GameRuleTests.NewGame();
			// the starting candidates: found at the start and employable, not yet in a team
			foreach (Character c in apdat.characters_)
			{
				if (c != null)
				{
					Assert.Equal(c.Check(Character.FLAG_INIT_FIND) && c.Check(Character.FLAG_EMPLOY) && c.team_ == null, c.isOffer_);
				}
			}
			// a rank-up finds more: never a rival driver (not FLAG_EMPLOY)
			apdat.UpdateOfferList(5);
			Assert.False(apdat.characters_[11].isOffer_);
		}
		[Fact]
		public void LastMemberOfABusyGroupIsNotLaidOff()
		{
			AppData apdat = Play.Factory();
			Group group = apdat.groups_[0];
			group.Layoff(apdat.characters_[group.driver_]);
			group.mecWork_ = 2;	// research of 设计所图纸
			group.mecResearchItem_ = 300;
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Do("tap 6 208");
			Play.Do("wait 5");
			Play.Do("tap 200 232");
			Play.Do("wait 6");
			Play.Do("tap 176 224");
			Play.Do("wait 10");
			Assert.Contains("团队成员", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("解雇 1/3", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 10");
			Assert.Contains("田中健正在进行研究的工作，现", Play.Frame);
			Assert.Same(apdat.teamData_[0], apdat.characters_[3].team_);
		}

		/// <summary>The number of the owner's face on the owner page of a new team.</summary>
		private static int Face()
		{
			return int.Parse(System.Text.RegularExpressions.Regex.Match(Play.Frame, @"text 1\d\d 63 (\d+)").Groups[1].Value);
		}

		/// <summary>Where (x) the picked face of the head list is drawn, and its number.</summary>
		private static int[] Picked()
		{
			var m = System.Text.RegularExpressions.Regex.Match(Play.Frame, @"text (\d+)\S* 125 (\d+)");
			return new int[] { int.Parse(m.Groups[1].Value) + 1, int.Parse(m.Groups[2].Value) };
		}

		[Fact]
		public void OwnersFaceIsChosenFromTheHeadList()
		{
			Play.Start();
			Play.Tap("新游戏");
			Play.Tap("继续 >>");
			int face = Face();
			// 脸 opens TYPE_HEAD_SELECT over the page; a tap picks a neighbour, a tap on the picked one decides
			Play.Do("tap 170 68");
			Play.Do("wait 3");
			Assert.Equal(face, Picked()[1]);
			int gender = Play.Frame.Contains("text 116 63 女") ? 1 : 0;
			Play.Do(face < form.SubForm.OWNER_HEADS[gender].Length ? "tap 180 160" : "tap 60 160");
			Play.Do("wait 3");
			Play.Do("tap " + Picked()[0] + " 160");
			Play.Do("wait 5");
			int chosen = Face();
			Assert.NotEqual(face, chosen);
			Play.Tap("开始游戏");
			Play.WaitFor("GameForm");
			Owner owner = AppData.GetInstance().owner_;
			Assert.Equal(form.SubForm.OWNER_HEADS[owner.gender_][chosen - 1], owner.head_);
		}

		/// <summary>Moves the factory's cursor (and camera) so that the garage (车库) is on the screen, and taps it.</summary>
		private static void OpenGarageInfo()
		{
			for (int i = 0; i < 5; i++)
			{
				Play.Do("key RIGHT");
				Play.Do("wait 2");
			}
			for (int i = 0; i < 6; i++)
			{
				Play.Do("key DOWN");
				Play.Do("wait 2");
			}
			Play.Tap("车库");
			Play.Do("wait 5");
			Assert.Contains("车辆一览", Play.Frame);
		}

		[Fact]
		public void GarageShowsTheTeamsCar()
		{
			AppData apdat = Play.Factory();
			Car car = apdat.garage_[0];
			OpenGarageInfo();
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.Contains("樱花GT", Play.Frame);
			Assert.Contains("text 135 77 " + car.GetSpeck(CarData.SPECK_SPEED), Play.Frame);
			Assert.Contains(car.durability_ + "/" + car.GetSpeck(CarData.SPECK_DURABILITY), Play.Frame);
		}

		[Fact]
		public void WarehouseListsWhatTheTeamHolds()
		{
			Play.Factory();
			Play.Tap("仓库");
			Play.Do("wait 5");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.Contains("持有物", Play.Frame);
			Assert.Contains("车体券", Play.Frame);
			Assert.Contains("5根", Play.Frame);
		}

		/// <summary>Menu, the shop panel's car shop, its "sell" row: the pawn shop with the shop's keeper.</summary>
		private static void OpenPawnShop()
		{
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("汽车商店");
			Play.Do("tap 150 164");
			Play.Do("wait 5");
			TapUntil("出售持有物", "购买");
		}

		/// <summary>Taps a list row (the first tap on a row not chosen yet chooses it) until the frame shows the text.</summary>
		private static void TapUntil(string label, string text)
		{
			for (int i = 0; i < 2 && !Play.Frame.Contains(text); i++)
			{
				Play.Tap(label);
				Play.Do("wait 5");
			}
			Assert.Contains(text, Play.Frame);
		}

		[Fact]
		public void PawnShopBuysAnItemButNotOneThatIsNotForSale()
		{
			AppData apdat = Play.Factory();
			OpenPawnShop();
			TapUntil("车体券", "非卖品");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			long money = apdat.save_.lngs[0];
			TapUntil("香蕉", "4根");
			Assert.Equal(money + 500, apdat.save_.lngs[0]);
			Assert.Equal(4, apdat.itemData_[200].GetStock());
		}
		[Fact]
		public void RepairOrderIsGivenOnlyForADamagedCar()
		{
			AppData apdat = Play.Factory();
			Car car = apdat.garage_[0];
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("第1班 待机中");
			Play.Do("wait 5");
			TapUntil("下达修理指示", "没有可修理的车辆。");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			car.durability_ = 40;
			TapUntil("下达修理指示", "樱花GT");
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Group group = apdat.groups_[0];
			Assert.Same(car, group.repair_);
			Assert.Equal(3, group.mecWork_);
		}
		[Fact]
		public void MechanicIsLaidOffFromTheGroupsMemberList()
		{
			AppData apdat = Play.Factory();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("第1班 待机中");
			Play.Do("wait 5");
			Play.Do("tap 200 232");
			Play.Do("wait 6");
			Play.Do("tap 176 224");
			Play.Do("wait 10");
			Assert.Contains("团队成员", Play.Frame);
			TapUntil("田中健", "解雇 2/4");
			Play.Do("key 1048576");
			Play.Do("wait 10");
			Assert.Contains("要解雇田中健吗？", Play.Frame);
			// 是: the first tap chooses it, the next one answers
			for (int i = 0; i < 2 && apdat.characters_[3].team_ != null; i++)
			{
				Play.Do("tap 78 135");
				Play.Do("wait 10");
			}
			Assert.Null(apdat.characters_[3].team_);
			Assert.Equal(0, apdat.groups_[0].mechanic_.Size());
			Assert.Equal(1, apdat.humans_[0].Size());	// the group's figures are made again: the driver alone
		}
	}
}
