/*
 * Tracks the warehouse contents: item counts live on each ItemData's stock_, while parts and kits
 * are held in lists here. GetTotal counts items and parts, but not kits, against GetMax, which
 * grows with the number of store buildings on the factory map. On each call, Update starts a timer
 * when the total goes over capacity and clears it when the total is back under. Once COLLECT_TIME
 * has passed, it discards sellable items and parts from the end of the list until the total fits.
 * Serialize and Deserialize handle parts, kits and the timer start; item counts are not written
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using data;
using main;
using kairo.unity.util;

namespace game
{
	/// <summary>
	/// 倉庫：持ち物（アイテム・パーツ・キット）の在庫。
	/// アイテムの個数は ItemData.stock_ に持ち、パーツとキットはここで持つ。
	/// 容量（GetMax）を超えると期限（COLLECT_TIME）が始まり、過ぎると超えた分を処分する。
	/// </summary>
	public class Store
	{
		/// <summary>
		/// Base capacity with no store building. Each store building adds STOCK_MAX_BUILDING, so
		/// two store buildings give 100 + 2 * 50 = 200.
		/// </summary>
		public const int STOCK_MAX = 100;
		public const int STOCK_MAX_BUILDING = 50;
		/// <summary>
		/// Index into the factory map's modelBuildings_; the number of buildings in that entry
		/// raises capacity.
		/// </summary>
		public const int MODEL_STORE = 214;
		/// <summary>
		/// One day in milliseconds: how long the total may stay over capacity before Update
		/// discards the excess.
		/// </summary>
		public const long COLLECT_TIME = 24L * 60 * 60 * 1000;

		private static Store instance_;

		private List<DataPack> parts_ = new List<DataPack>();
		public List<DataPack> kits_ = new List<DataPack>();
		/// <summary>
		/// When true, Add(ItemData) caps an item's count at 9999.
		/// </summary>
		private bool adjust_ = true;
		/// <summary>
		/// The GetTimeMillis value when the total was first seen over capacity; 0 means no overflow
		/// is being timed.
		/// </summary>
		private long collectStart_;

		public static Store GetInstance()
		{
			if (instance_ == null)
				instance_ = new Store();
			return instance_;
		}

		/// アイテム（1 個ごとに 1 つ）とパーツ
		public List<DataPack> stock_
		{
			get
			{
				// Builds a new list on each read, with one pack per single item (option 1), so an
				// item with stock_ 3 gives three packs.
				List<DataPack> list = new List<DataPack>();
				AppData apdat = AppData.GetInstance();
				if (apdat.itemData_ != null)
					foreach (ItemData item in apdat.itemData_)
					{
						if (item == null)
							continue;
						for (int i = 0; i < item.stock_; i++)
							list.Add(new DataPack(item).SetOption(1));
					}
				list.AddRange(parts_);
				return list;
			}
		}

		/// 倉庫に並ぶすべて（アイテム・パーツ・キット）
		public List<DataPack> GetStocks()
		{
			// Appending kits does not change parts_, because stock_ returns a new list each time.
			List<DataPack> list = stock_;
			list.AddRange(kits_);
			return list;
		}

		/// 売却できるもの
		public List<DataPack> GetGarbageStocks()
		{
			List<DataPack> list = new List<DataPack>();
			foreach (DataPack pack in GetStocks())
			{
				// Items priced -1 are kept out of the sellable list, as are locked parts and
				// locked kits.
				if (pack.type_ == DataPack.TYPE_ITEM && pack.Get<ItemData>().GetPurchasePrice() == -1)
					continue;
				if (pack.type_ == DataPack.TYPE_PARTS && pack.Get<Parts>().lock_)
					continue;
				if (pack.type_ == DataPack.TYPE_KIT && pack.Get<CarKit>().lock_)
					continue;
				list.Add(pack);
			}
			return list;
		}

		public int GetStock(ItemData item)
		{
			return item.stock_;
		}

		public int GetTotal()
		{
			AppData apdat = AppData.GetInstance();
			// Kits are not counted toward capacity.
			int total = parts_.Count;
			if (apdat.itemData_ != null)
				foreach (ItemData item in apdat.itemData_)
					if (item != null)
						total += item.stock_;
			return total;
		}

		public int GetMax()
		{
			AppData apdat = AppData.GetInstance();
			int num = 0;
			// If the map, its table or the entry is missing, the store-building count is zero and
			// capacity falls back to STOCK_MAX.
			if (apdat.mapFactory_ != null && apdat.mapFactory_.modelBuildings_ != null
					&& MODEL_STORE < apdat.mapFactory_.modelBuildings_.Length && apdat.mapFactory_.modelBuildings_[MODEL_STORE] != null)
				num = apdat.mapFactory_.modelBuildings_[MODEL_STORE].Count;
			return STOCK_MAX + num * STOCK_MAX_BUILDING;
		}

		/// 容量超過分を処分するまでの残り時間（超過していなければ期限いっぱい）
		public long GetCollectTime()
		{
			// Not over capacity, so the full day remains.
			if (collectStart_ == 0)
				return COLLECT_TIME;
			// Clamped so an expired deadline reads as 0; for example, a timer started 25 hours ago
			// gives 0.
			return AppData.ClampMin(collectStart_ + COLLECT_TIME - AppData.GetTimeMillis(), 0);
		}

		/// 容量の超過を監視し、期限が過ぎたら超えた分を処分する
		public void Update()
		{
			if (GetTotal() <= GetMax())
			{
				// Back within capacity: clearing the timer gives a later overflow a fresh day.
				collectStart_ = 0;
				return;
			}
			if (collectStart_ == 0)
			{
				// The first call that sees the overflow only starts the clock; nothing is removed
				// yet.
				collectStart_ = AppData.GetTimeMillis();
				return;
			}
			if (GetCollectTime() > 0)
				return;
			List<DataPack> garbage = GetGarbageStocks();
			// Walks the sellable list from its end (parts follow items, and kits come last) and
			// removes one unit at a time, stopping as soon as the total fits. For example, a total
			// of 103 against a max of 100 removes the last three sellable items or parts.
			for (int i = garbage.Count - 1; i >= 0 && GetTotal() > GetMax(); i--)
			{
				DataPack pack = garbage[i];
				// Kits in the list are passed over; they do not count in GetTotal, so removing one
				// would not lower the total.
				if (pack.type_ == DataPack.TYPE_ITEM)
					Sub(pack.Get<ItemData>(), 1);
				else if (pack.type_ == DataPack.TYPE_PARTS)
					Sub(pack.Get<Parts>());
			}
			// The timer is cleared even if sellable stock ran out first, so another full day
			// starts the next time Update sees the overflow.
			collectStart_ = 0;
		}

		/// 個数を増やすときに上限で切りそろえるか否か
		public void SetAdjustEnable(bool enable)
		{
			adjust_ = enable;
		}

		public void Add(ItemData item, int num)
		{
			// 資金・研究データ・燃料・ニトロ・グレインは在庫でなく、チームの値に足す
			AppData apdat = AppData.GetInstance();
			switch (item.id_)
			{
				case ItemData.ID_MONEY: apdat.AddMoney(num, false); return;
				case ItemData.ID_POINT: apdat.AddResearch(num); return;
				case ItemData.ID_FUEL: apdat.AddFuel(num); return;
				case ItemData.ID_NITRO: apdat.AddNitro(num, false); return;
				case ItemData.ID_GRAIN: apdat.AddGrain(num, false); return;
			}
			// 補給品（燃料・ニトロ・グレイン）は実行スクリプトでその場で補給され、在庫にならない
			if (item.category_ == ItemData.CATEGORY_FUEL || item.category_ == ItemData.CATEGORY_NITRO || item.category_ == ItemData.CATEGORY_GRAIN)
				return;
			item.stock_ += num;
			// With adjust_ off, the count can go past 9999.
			if (adjust_ && item.stock_ > 9999)
				item.stock_ = 9999;
		}

		public void Sub(ItemData item, int num)
		{
			// Never goes below 0; removing 5 from 3 leaves 0.
			item.stock_ = AppData.ClampMin(item.stock_ - num, 0);
		}

		public void Add(Parts parts, bool isNew)
		{
			parts.new_ = isNew;
			parts_.Add(new DataPack(parts));
		}

		public void Sub(Parts parts)
		{
			// Matches by reference and removes only the first pack holding this part; a part that
			// is not held changes nothing.
			for (int i = 0; i < parts_.Count; i++)
				if (parts_[i].data_ == parts)
				{
					parts_.RemoveAt(i);
					return;
				}
		}

		public void Add(CarKit kit)
		{
			kits_.Add(new DataPack(kit));
		}

		public void Sub(CarKit kit)
		{
			for (int i = 0; i < kits_.Count; i++)
				if (kits_[i].data_ == kit)
				{
					kits_.RemoveAt(i);
					return;
				}
		}

		/// 並べ替え（list が null なら倉庫のパーツとキット）：種類、ID、レベルの順
		public void Sort(List<DataPack> list)
		{
			if (list == null)
			{
				Sort(parts_);
				Sort(kits_);
				return;
			}
			// 同じ順位のものは元の並びのまま（OrderBy は安定）
			List<DataPack> sorted = list.OrderBy(p => p, Comparer<DataPack>.Create(Compare)).ToList();
			// Refills the same list object, so holders of parts_ or kits_ see the new order.
			list.Clear();
			list.AddRange(sorted);
		}

		private static int Compare(DataPack a, DataPack b)
		{
			// Type comes first, with lower type values sorting first; then the sort key, then the
			// name compared ordinally.
			if (a.type_ != b.type_)
				return a.type_ - b.type_;
			int d = GetSortKey(a) - GetSortKey(b);
			if (d != 0)
				return d;
			return string.CompareOrdinal(a.GetName(), b.GetName());
		}

		private static int GetSortKey(DataPack pack)
		{
			switch (pack.type_)
			{
				case DataPack.TYPE_ITEM:	return pack.Get<ItemData>().id_;
				// Data id times 1000 minus level groups the same data id and puts higher levels
				// first. For example, id 3 gives 2998 at level 2 and 2999 at level 1. This keeps
				// ids apart only while levels stay below 1000.
				case DataPack.TYPE_PARTS:	return pack.Get<Parts>().GetData().id_ * 1000 - pack.Get<Parts>().level_;
				case DataPack.TYPE_KIT:		return pack.Get<CarKit>().GetData().id_ * 1000 - pack.Get<CarKit>().level_;
			}
			// Any other type gets key 0 and is ordered by name alone.
			return 0;
		}

		public void Serialize(java.io.OutputStream os)
		{
			// Layout is part count, each part, kit count, each kit, then collectStart_.
			// Deserialize reads in this order.
			StreamUtil.WriteInt(os, parts_.Count);
			foreach (DataPack pack in parts_)
				pack.Get<Parts>().Serialize(os);
			StreamUtil.WriteInt(os, kits_.Count);
			foreach (DataPack pack in kits_)
				pack.Get<CarKit>().Serialize(os);
			StreamUtil.WriteLong(os, collectStart_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			// Clears first, so loading replaces what is held instead of adding to it.
			parts_.Clear();
			kits_.Clear();
			int num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				// Parts and kits are created without a team or car before reading their own data.
				Parts parts = new Parts((data.TeamData)null);
				parts.Deserialize(stream);
				parts_.Add(new DataPack(parts));
			}
			num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				CarKit kit = new CarKit((Car)null);
				kit.Deserialize(stream);
				kits_.Add(new DataPack(kit));
			}
			// A saved timer carries over, and GetCollectTime measures against the current clock,
			// so time spent outside the game counts toward the deadline.
			collectStart_ = StreamUtil.ReadLong(stream);
		}

		/// 新しいゲーム：パーツとキットを空にする（アイテムの個数は ItemData が持つ）
		public void Clear()
		{
			parts_.Clear();
			kits_.Clear();
			// A new game also drops any running overflow timer.
			collectStart_ = 0;
		}
	}
}
