/*
 * Drives sponsor and driver contracts through the factory office screens and checks SponsorData,
 * Character and AppData state after each step. Some tests sign through the screens; others call
 * SponsorContract directly, then move lngs[23] back eight days so the pay day falls due during the
 * next waits. The helpers page talks, tap rows of the sponsor space by height, tap the last drawn
 * copy of a label, and age a driver's contract until the renewal window shows.
 */
using System.Linq;
using data;
using main;
using Xunit;

namespace tests
{
	/// <summary>Jobs of sponsors: contracts at the office, their pay and rewards, the sponsor space; the drivers' contracts.</summary>
	public class SponsorJobTests
	{
		/// <summary>Pages talks with SELECT until the frame shows the text.</summary>
		private static void PageUntil(string text)
		{
			// Presses at most 12 times; if the text never appears, the assertion fails with it
			// rather than the loop running on.
			for (int i = 0; i < 12 && !Play.Frame.Contains(text); i++)
			{
				Play.Do("key 1048576");
				Play.Do("wait 10");
			}
			Assert.Contains(text, Play.Frame);
		}

		/// <summary>Taps a row of the sponsor space: a tap selects it, a tap on the selected row opens it.</summary>
		private static void SpaceRow(int y, int taps)
		{
			// With taps of 1 the row is only selected; 2 selects and opens it, provided the row
			// was not already selected. The rows at heights 130 and 147 are the current sponsor
			// and the remaining space.
			for (int i = 0; i < taps; i++)
			{
				Play.Do("tap 190 " + y);
				Play.Do("wait 5");
			}
		}

		[Fact]
		public void SponsorSpaceSignsANewSponsorShowsItAndCancelsIt()
		{
			AppData apdat = Play.Factory();
			FactoryJobTests.Office("赞助商");
			PageUntil("剩余赞助商位置");
			// Free sponsor places: signing below takes one, and cancelling gives it back.
			int space = apdat.GetSponsorSpace();
			SpaceRow(130, 1);
			Assert.Contains("没有签约的赞助商。", Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 5");

			// 剩余赞助商位置: the sponsors found; signing one puts it in a free office
			SpaceRow(147, 2);
			PageUntil("与赞助商签约");
			// The shown sponsor is found by its name preceded by a space in the frame, which keeps
			// a name from matching inside other text.
			SponsorData sponsor = apdat.sponsorData_.First(d => d != null && Play.Frame.Contains(" " + d.name_));
			Play.Tap("申请签约");
			Play.Do("wait 5");
			Play.Tap("是");
			PageUntil("剩余赞助商位置");
			Assert.Equal(SponsorData.STATE_CONTRACT, sponsor.state_);
			// The first building of list 221 is the office that holds the contract.
			Assert.Same(sponsor, apdat.mapFactory_.modelBuildings_[221][0].GetSponsor());
			Assert.Equal(space - 1, apdat.GetSponsorSpace());

			// 现在的赞助商: the contract shown; SELECT cancels it
			SpaceRow(130, 2);
			Assert.Contains("现在的赞助商", Play.Frame);
			Assert.Contains(sponsor.name_, Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Play.Tap("是");
			Play.Do("wait 5");
			// Cancelling returns the state to found, not unfound.
			Assert.Equal(SponsorData.STATE_FINDED, sponsor.state_);
			Assert.Null(apdat.mapFactory_.modelBuildings_[221][0].GetSponsor());
			Assert.Equal(space, apdat.GetSponsorSpace());
		}

		[Fact]
		public void SponsorsBonusIntroducesASponsorNotYetFound()
		{
			AppData apdat = Play.Factory();
			SponsorData sponsor = apdat.sponsorData_[1];
			SponsorData unfound = apdat.sponsorData_[2];
			Assert.Equal(SponsorData.STATE_UNFINDED, unfound.state_);
			apdat.SponsorContract(sponsor, apdat.mapFactory_.modelBuildings_[221][0]);
			// Satisfaction at twice its maximum and a pay time eight days back make the next waits
			// run the pay day together with its reward.
			sponsor.satisfaction_ = sponsor.GetSatisfactionMax() * 2;
			apdat.save_.lngs[23] -= 8L * AppData.MILLISPERDAY;
			for (int i = 0; i < 10 && !Play.Frame.Contains("继续"); i++)
			{
				Play.Do("wait 10");
			}
			Assert.Contains("支付赞助费", Play.Frame);
			Play.Tap("继续");

			// its bonus script (sponsor.txt) thanks, gives the reward and introduces the sponsors not found yet
			for (int i = 0; i < 20 && !Play.Frame.Contains("介绍赞助商"); i++)
			{
				Play.Do("wait 10");
				if (Play.Frame.Contains("介绍赞助商"))
				{
					break;
				}
				// When the continue button shows, it is tapped at 120,180; otherwise the key press
				// pages the talk.
				Play.Do(Play.Frame.Contains("继续") ? "tap 120 180" : "key 1048576");
			}
			Assert.Contains("介绍赞助商", Play.Frame);
			Assert.Contains(unfound.name_, Play.Frame);
			Play.Do("key 1048576");
			Play.Do("wait 5");
			Assert.Contains("介绍了" + unfound.name_ + "。", Play.Frame);
			Play.Tap("是");
			Play.Do("wait 5");
			Assert.Equal(SponsorData.STATE_FINDED, unfound.state_);
			Assert.Equal(1, sponsor.rewardsGet_);
		}

		/// <summary>Taps the last place the label is drawn (a window's title may carry the same word).</summary>
		private static void TapLast(string label)
		{
			// Frame lines read "text x y label". The last line ending in the label is used; its x
			// and y are parsed with the invariant culture, cut to integers and moved 2 right and 4
			// down into the text. For "text 150.5 200 续约" the tap goes to 152 204.
			string line = Play.Frame.Split('\n').Last(l => l.StartsWith("text ") && l.EndsWith(" " + label));
			string[] w = line.Split(' ');
			Play.Do("tap " + ((int)float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) + 2) + " " + ((int)float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture) + 4));
			Play.Do("wait 5");
		}

		/// <summary>A new game whose first driver's contract (CONTRACT_DAYS from the employment) has run out.</summary>
		private static Character ContractRunOut(AppData apdat)
		{
			// Takes the first driver in team 0; a fresh game gives it the full CONTRACT_DAYS.
			Character driver = apdat.characters_.First(c => c != null && c.GetTeamId() == 0 && c.Check(Character.FLAG_DRIVER));
			Assert.Equal(Character.CONTRACT_DAYS, driver.contract_);
			// Moving the last check back by the whole contract length makes the next wait count it
			// down to 0 and show the renewal window.
			driver.contractLastCheckTime_ -= Character.CONTRACT_DAYS * AppData.MILLISPERDAY;
			Play.Do("wait 2");
			PageUntil("更新费");
			Assert.Contains(driver.name_, Play.Frame);
			Assert.Equal(0, driver.contract_);
			return driver;
		}

		[Fact]
		public void DriverContractRunsOutAndIsRenewedForItsCost()
		{
			AppData apdat = Play.Factory();
			Character driver = ContractRunOut(apdat);
			// firstCost_ is fixed so the renewal cost is known. Money one short of it is refused,
			// and exactly that money is spent down to 0 and restores the full contract.
			driver.firstCost_ = 10000;
			int cost = driver.GetReContractCost();
			apdat.save_.lngs[0] = cost - 1;
			TapLast("续约");
			Assert.Contains("资金不足。", Play.Frame);
			PageUntil("更新费");
			Assert.Equal(0, driver.contract_);

			apdat.save_.lngs[0] = cost;
			TapLast("续约");
			Assert.Contains("续签契约吗？", Play.Frame);
			Play.Tap("是");
			Play.Do("wait 5");
			Assert.Equal(0, apdat.save_.lngs[0]);
			Assert.Equal(Character.CONTRACT_DAYS, driver.contract_);
			Assert.Equal(0, driver.GetTeamId());
		}

		[Fact]
		public void DriverWhoseContractRunsOutLeavesWhenItIsEnded()
		{
			AppData apdat = Play.Factory();
			Character driver = ContractRunOut(apdat);
			TapLast("解约");
			TapLast("解约");
			Assert.Contains("确定要解约吗？", Play.Frame);
			Play.Tap("是");
			Play.Tap("是");
			Play.Do("wait 5");

			// A group of -1 shows that the driver has left.
			Assert.Equal(-1, driver.GetGroup());
			Assert.DoesNotContain("更新费", Play.Frame);
		}

		[Fact]
		public void SponsorSignedAtTheOfficePaysOnItsDayAndRewards()
		{
			AppData apdat = Play.Factory();
			FactoryJobTests.Office("设施一览");
			Play.Tap("事务所");
			Play.Do("wait 3");
			Play.Tap("事务所");
			Play.Do("wait 5");
			Assert.Contains("设施情报", Play.Frame);
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("申请签约", Play.Frame);
			data.SponsorData sponsor = apdat.sponsorData_.First(d => d != null && Play.Frame.Contains(d.name_));
			Play.Tap("申请签约");
			Play.Do("wait 5");
			Play.Tap("是");
			// Closes at most six windows after signing.
			for (int i = 0; i < 6 && Play.Frame.Contains("SubForm"); i++)
			{
				Play.Do("key SELECT");
				Play.Do("wait 5");
			}
			Assert.Equal(data.SponsorData.STATE_CONTRACT, sponsor.state_);
			Assert.Same(sponsor, apdat.mapFactory_.modelBuildings_[221][0].GetSponsor());

			// a week on, the sponsor day pays its money; enough satisfaction brings its reward
			long money = apdat.save_.lngs[0];
			data.ItemData reward = apdat.itemData_[sponsor.rewards_[0][0]];
			int stock = reward.GetStock();
			sponsor.satisfaction_ = sponsor.GetSatisfactionMax() * 2;
			// Eight days in milliseconds, written out, moving the pay time back past the sponsor
			// day.
			apdat.save_.lngs[23] -= 8L * 24 * 60 * 60 * 1000;
			Play.Do("wait 30");
			Assert.Contains("SubForm", Play.Frame);
			Play.Do("wait 30");
			Assert.Contains("支付赞助费", Play.Frame);
			Play.Tap("接受");
			Assert.Equal(money + sponsor.GetTotalPay(), apdat.save_.lngs[0]);
			Play.Do("wait 40");
			for (int i = 0; i < 10 && Play.Frame.Contains("SubForm"); i++)
			{
				Play.Do("wait 30");
				Play.Do("tap 120 120");
			}
			Assert.Equal(1, sponsor.rewardsGet_);
			// rewards_[0] holds the item id, then the count the reward adds.
			Assert.Equal(stock + sponsor.rewards_[0][1], reward.GetStock());
		}

		/// <summary>设施一览 > 事务所 > 设施情报 > SELECT: the office's contract screen.</summary>
		private static void OfficeContract()
		{
			FactoryJobTests.Office("设施一览");
			Play.Tap("事务所");
			Play.Do("wait 3");
			Play.Tap("事务所");
			Play.Do("wait 5");
			Play.Do("key SELECT");
			Play.Do("wait 5");
			Assert.Contains("与赞助商签约", Play.Frame);
		}

		[Fact]
		public void NewSponsorContractCannotBeChangedBeforeItsPayDay()
		{
			AppData apdat = Play.Factory();
			SponsorData sponsor = apdat.sponsorData_[0];
			// Signed directly, the contract is new and so is locked until its first pay.
			apdat.SponsorContract(sponsor, apdat.mapFactory_.modelBuildings_[221][0]);
			OfficeContract();
			Assert.Contains("在周一前无法变更。", Play.Frame);
			Assert.DoesNotContain("解除契约", Play.Frame);
			Play.Do("key SOFT2");
			Play.Do("wait 5");
			Play.Do("key SOFT2");
			Play.Do("wait 5");

			// the pay day lifts the lock
			apdat.save_.lngs[23] -= 8L * AppData.MILLISPERDAY;
			for (int i = 0; i < 10 && !Play.Frame.Contains("接受"); i++)
			{
				Play.Do("wait 10");
			}
			Play.Tap("接受");
			Play.Do("wait 10");
			// Accepting the pay clears the lock, and the contract screen then offers to end the
			// contract.
			Assert.False(sponsor.cancelLock_);
			OfficeContract();
			Assert.Contains("解除契约", Play.Frame);
		}
	}
}
