using System.Linq;
using main;
using system.billing;
using system.billing.ui;
using system.coin;
using Xunit;

namespace tests
{
	/// <summary>Store purchases: the billing stand-in answers unpaid; only these tests set it to paid.</summary>
	public class BillingJobTests
	{
		private static void ClearTalks()
		{
			for (int i = 0; i < 40 && Play.Frame.Contains("对话窗口"); i++)
			{
				Play.Do("key SELECT");
			}
		}

		/// <summary>A new game, its first talks done, in the treasure shop (宝物商店 on the shop panel).</summary>
		private static void OpenTreasureShop()
		{
			Play.ToFactory();
			Play.Do("key SOFT1");
			Play.Do("wait 3");
			Play.Tap("宝物商店");
			Play.Do("wait 10");
			ClearTalks();
		}

		/// <summary>Taps 徽章袋 (a paid good, item 203) twice and pages the keeper's first words on paid goods.</summary>
		private static void BuyPaidGood()
		{
			Play.Tap("徽章袋");
			Play.Tap("徽章袋");
			Play.Do("wait 10");
			ClearTalks();
			Play.Do("wait 10");
		}

		[Fact]
		public void PaidGoodEndsUnpaidAndTheHistoryStaysEmpty()
		{
			OpenTreasureShop();
			AppData ap = AppData.GetInstance();
			Assert.Contains("彩票店", Play.Frame);
			int medals = ap.GetMedal();
			long money = ap.save_.lngs[0];
			Play.Tap("徽章袋");
			Play.Tap("徽章袋");
			Play.Do("wait 10");
			ClearTalks();	// the keeper's words on paid goods (first time)
			Play.Do("wait 10");
			Assert.Contains("请确认账号。", Play.Frame);	// the store is not reached: TYPE_BUY_BILLING_ITEM closes
			Play.Tap("明白。");
			Play.Do("wait 5");
			Assert.Contains("彩票店", Play.Frame);
			Assert.Equal(medals, ap.GetMedal());
			Assert.Equal(money, ap.save_.lngs[0]);
			Assert.Equal(0, ap.itemData_.First(d => d != null && d.id_ == 203).stock_);
			Assert.Empty(BillingManager.GetInstance().GetApplyTasks());

			Play.Tap("徽章的购买记录");
			Play.Do("wait 5");
			Assert.Contains("没有徽章的购买记录", Play.Frame);
			Assert.Contains("open browser: http://racing-portal.example/", Play.Tap("笔记"));	// TYPE_MARKET_NOTES: the notes page
		}

		/// <summary>A good the store reports sold out: the keeper says so and no purchase starts.</summary>
		[Fact]
		public void SoldOutGoodIsRefusedByTheKeeper()
		{
			BillingItem product = MyBilling.GetInstance().GetItem(1);
			product.state_ = (int)BillingItem.STATE.SOLD_OUT;
			try
			{
				OpenTreasureShop();
				Play.Tap("徽章袋");
				Play.Tap("徽章袋");
				Play.Do("wait 10");
				Assert.Contains("卖光了", Play.Frame);
				ClearTalks();
				Play.Do("wait 5");
				Assert.Contains("彩票店", Play.Frame);
				Assert.DoesNotContain("请确认账号。", Play.Frame);	// TYPE_BUY_BILLING_ITEM never opened
			}
			finally
			{
				product.state_ = (int)BillingItem.STATE.NOT_PURCHASED;
			}
		}

		[Fact]
		public void PaidPurchaseIsHandedOverAndListedInTheHistory()
		{
			BillingItem product = MyBilling.GetInstance().GetItem(1);	// 徽章袋's productId
			MyBilling.store_ = delegate(BillingItem item)	// a store that takes the payment: the bought good waits as a task
			{
				ApplyTask task = new ApplyTask(item.GetName() + "\t" + item.GetProvisionValue());
				task.productId_ = 1;
				BillingManager.GetInstance().AddApplyTask(task);
			};
			try
			{
				product.name_ = "GP徽章|枚|枚";
				product.provisionType_ = "medal";
				product.provisionValue_ = 10;
				OpenTreasureShop();
				BuyPaidGood();
				Assert.Contains("报告", Play.Frame);	// TYPE_RECEIVED_MARKET of the paid purchase
				Assert.Contains("GP徽章10枚", Play.Frame);
				Assert.Empty(MyCoin.GetInstance().GetCoinList());	// not handed over before the report is closed
				Play.Do("key SELECT");
				Play.Do("key SELECT");
				ClearTalks();	// the keeper's words on paid goods (first time), under the report
				Play.Do("wait 5");
				Assert.Empty(BillingManager.GetInstance().GetApplyTasks());
				Assert.Equal(10, MyCoin.GetInstance().GetPayCoin());

				Play.Tap("徽章的购买记录");
				Play.Do("wait 5");
				Assert.Contains("GP徽章 10枚", Play.Frame);
				Assert.DoesNotContain("没有徽章的购买记录", Play.Frame);
			}
			finally
			{
				MyBilling.store_ = null;
				product.name_ = "|";
				product.provisionType_ = string.Empty;
				product.provisionValue_ = 0;
				MyCoin.GetInstance().GetCoinList().Clear();
				MyCoin.GetInstance().GetLog().Clear();
			}
		}
	}
}
