// Stand-in for the paid-coin wallet of the billing service: it holds the coins handed over (none unless bought) and their history.
using System.Collections.Generic;
using kairo.unity.util;

namespace system.coin
{
	using system.coin.ui;

	public class MyCoin
	{
		// kinds of coin log lines: bought, used, given
		public static readonly string[] LOGTYPENAMES = new string[] { "购买", "使用", "获得" };

		private static MyCoin instance_;
		private readonly List<CoinSet> coins_ = new List<CoinSet>();
		private readonly List<CoinLogRecord> log_ = new List<CoinLogRecord>();

		public static MyCoin GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyCoin();
			}
			return instance_;
		}

		public List<CoinSet> GetCoinList()
		{
			return coins_;
		}

		public List<CoinLogRecord> GetLog()
		{
			return log_;
		}

		// coins handed over: bought ones of a product, or free ones (productId -1), with a line in the history.
		public void Add(int productId, int num)
		{
			long now = java.lang.JSystem.CurrentTimeMillis();
			int before = GetPayCoin() + GetFreeCoin();
			CoinSet coin = new CoinSet();
			coin.ItemId = productId;
			coin.Num = num;
			coin.PurchaseTime = now;
			coins_.Add(coin);
			CoinLogRecord record = new CoinLogRecord();
			record.Before = before;
			record.After = before + num;
			record.Time = now;
			record.Type = productId != -1 ? 0 : 2;
			log_.Add(record);
		}

		public int GetPayCoin()
		{
			int n = 0;
			foreach (CoinSet c in coins_)
			{
				if (c.ItemId != -1 && !c.Expiration) n += (int)c.Num;
			}
			return n;
		}

		public int GetFreeCoin()
		{
			int n = 0;
			foreach (CoinSet c in coins_)
			{
				if (c.ItemId == -1 && !c.Expiration) n += (int)c.Num;
			}
			return n;
		}
	}
}

namespace system.coin.ui
{
	public class CoinSet
	{
		public long ItemId = -1;
		public long Num;
		public bool Expiration;
		public long PurchaseTime;
		public SecureNumber RemainDays = new SecureNumber(0);
	}

	public class CoinLogRecord
	{
		public long Before;
		public long After;
		public long Time;
		public int Type;
	}
}
