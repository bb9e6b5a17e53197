// Stand-in for the app store's billing: the store is never reached, so nothing is ever paid for (only a test may hand one in).
using System.Collections.Generic;
using kairo.unity.io;
using kairo.unity.util;
using system.billing.ui;

namespace system.billing
{
	public class MyBilling
	{
		// the character who keeps the shop of paid items (characters_[8], as the treasure shop shows).
		public const int SHOP_OWNER = 8;

		// the app store: none here (not reached). Only a test hands one in; the stand-in itself never pays.
		public static System.Action<BillingItem> store_;

		private static MyBilling instance_;
		private readonly Dictionary<int, BillingItem> items_ = new Dictionary<int, BillingItem>();

		public static MyBilling GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyBilling();
			}
			return instance_;
		}

		// false: the store could not be reached.
		public bool IsInitialized()
		{
			return store_ != null;
		}

		// the product as far as known here: not bought, no price from the store.
		public BillingItem GetItem(int productId)
		{
			BillingItem item;
			if (!items_.TryGetValue(productId, out item))
			{
				item = new BillingItem();
				items_[productId] = item;
			}
			return item;
		}

		// the products the store offers: none, as it is not reached.
		public BillingItem[] GetSales()
		{
			return new BillingItem[0];
		}

		public void UpdateBillingItems(bool force)
		{
			Http.SetError(1, null, "billing");
			throw new ConnectionException("the store is not reached", -1);
		}

		// a purchase is the store's: a paid one waits as a task until the game hands it over (Provisioning).
		public void LaunchPurchaseFlow(BillingItem item)
		{
			if (store_ == null)
			{
				Http.SetError(1, null, "billing");
				throw new ConnectionException("the store is not reached", -1);
			}
			store_(item);
		}

		public void UpdateApplyTask(bool force)
		{
			BillingManager.GetInstance().UpdateApplyTask(force);
		}

		// hands over what a task gives into the coin wallet: a purchase as bought coins, a gift as free coins.
		public void Provisioning(ApplyTask task)
		{
			if (task != null)
			{
				if (task.Enable() && BillingManager.GetInstance().Remove(task))
				{
					system.coin.MyCoin.GetInstance().Add(task.productId_, task.provisionValueI_);
				}
			}
		}
	}

	// a purchase or gift waiting to be handed to the player: "name<TAB>count", a '|' in the name splits the text
	// before and after the count (e.g. "research data|P").
	public class ApplyTask
	{
		public SecureString name_;
		public int provisionValueI_;
		public int productId_ = -1;
		private bool enable_;

		public ApplyTask(string src)
		{
			if (src == null)
			{
				return;
			}
			string[] items = src.Split('\t');
			if (items.Length < 2 || items[0].Trim().Length == 0)
			{
				return;
			}
			name_ = new SecureString(items[0].Trim());
			enable_ = int.TryParse(items[1].Trim(), out provisionValueI_) && provisionValueI_ > 0;
		}

		public bool Enable()
		{
			return enable_;
		}
	}

	public class BillingManager
	{
		private static BillingManager instance_;
		private readonly List<ApplyTask> tasks_ = new List<ApplyTask>();

		public static BillingManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new BillingManager();
			}
			return instance_;
		}

		public void AddApplyTask(ApplyTask task)
		{
			tasks_.Add(task);
		}

		public bool Remove(ApplyTask task)
		{
			return tasks_.Remove(task);
		}

		// the tasks waiting to be handed over.
		public List<ApplyTask> GetApplyTasks()
		{
			return new List<ApplyTask>(tasks_);
		}

		// drops the tasks that give nothing.
		public void UpdateApplyTask(bool force)
		{
			tasks_.RemoveAll(t => !t.Enable());
		}
	}
}

namespace system.billing.ui
{
	public class BillingItem
	{
		public enum STATE
		{
			NOT_PURCHASED = 0,
			PURCHASED = 1,
			SOLD_OUT = 2,
		}

		// what the store tells of the product: nothing, as it is not reached (a test may fill them in for its store).
		public string name_ = "|";
		public string price_ = string.Empty;
		public string provisionType_ = string.Empty;
		public int provisionValue_;
		public int state_ = (int)STATE.NOT_PURCHASED;

		// "name|unit" around the provided amount.
		public string GetName()
		{
			return name_;
		}

		// the store's price text.
		public string GetPrice()
		{
			return price_;
		}

		public string GetProvisionType()
		{
			return provisionType_;
		}

		public int GetProvisionValue()
		{
			return provisionValue_;
		}

		public string GetSeriesName()
		{
			return string.Empty;
		}

		public int GetSeriesNumber()
		{
			return -1;
		}

		public int GetState()
		{
			return state_;
		}
	}
}
