/*
 * Defines what reaching a rank (the id_) grants, loaded from a tab-separated row, plus whether it
 * has run. Execute grants items or money and runs the first script. Only if every technology
 * requirement is met does it start shop sales and run the second script. GetRankSales totals the
 * item quantities that all bonuses up to a rank would stock.
 */
namespace data
{
	using AppData      = main.AppData;
	using DataPack     = game.DataPack;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** ランクアップ時の特典（id_ = ランク） */
	public class RankBonusData : BaseData
	{
		public const int STATE_NONE     = 0;
		public const int STATE_EXECUTED = 1;

		private static AppData apdat_;

		/** もらえるアイテム {アイテムID, 数} */
		public int[][]	bonus_;
		/** 入荷する商品 {パック番号, 数} */
		public int[][]	sales_;
		/** 必要な技術レベル（技術ごと、-1は条件なし） */
		public int[]	technology_;
		/** ランクアップ時のスクリプト */
		public int[][]	script1_;
		/** 技術の条件を満たした時のスクリプト */
		public int[][]	script2_;

		public int		state_;

		public RankBonusData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			bonus_			= EventData.ReadScript(tmp[pp++]);
			sales_			= EventData.ReadScript(tmp[pp++]);
			technology_		= AppData.GetIntArray(tmp[pp++]);
			script1_		= EventData.ReadScript(tmp[pp++]);
			script2_		= EventData.ReadScript(tmp[pp++]);
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			state_ = STATE_NONE;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)state_);
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
		}

		/** 技術の条件を満たしているか */
		public bool CheckPass()
		{
			// Checks only indices present in both arrays; -1 passes. For example {-1, 3} passes
			// once technology 1 reaches level 3.
			for (int i = 0; i < technology_.Length && i < apdat_.technologyData_.Length; i++)
			{
				if (technology_[i] != -1 && apdat_.technologyData_[i].level_ < technology_[i])
				{
					return false;
				}
			}
			return true;
		}

		/** 特典を実行する */
		public void Execute(bool popup)
		{
			// Marked executed before anything is granted, even when the technology check later
			// skips the sales.
			state_ = STATE_EXECUTED;

			foreach (int[] bonus in bonus_)
			{
				// ID_MONEY goes to AddMoney; any other id adds stock to that item.
				if (bonus[0] == ItemData.ID_MONEY)
				{
					apdat_.AddMoney(bonus[1], popup);
				}
				else
				{
					apdat_.itemData_[bonus[0]].AddStock(bonus[1]);
				}
			}

			apdat_.ExecuteScript(script1_, popup, null, null, 0);

			// A failed check skips both the sales and script2_, but the grants and script1_ have
			// already run.
			if (!CheckPass())
			{
				return;
			}
			foreach (int[] sale in sales_)
			{
				DataPack pack = apdat_.UnpackElements(sale[0]);
				if (pack.type_ == DataPack.TYPE_ITEM)
				{
					ItemData item = pack.Get<ItemData>();
					item.rankBonusSales_ += sale[1];
					item.AddShopSale(popup, sale[1]);
				}
				else if (pack.type_ == DataPack.TYPE_PARTS)
				{
					pack.Get<game.Parts>().GetData().StartShopSale(popup, pack.Get<game.Parts>().grade_);
				}
				else if (pack.type_ == DataPack.TYPE_CAR)
				{
					pack.Get<game.Car>().GetData().StartShopSale(popup);
				}
			}
			apdat_.ExecuteScript(script2_, popup, null, null, 0);
		}

		/** 指定ランクまでの特典で入荷するアイテムの数（アイテムIDごと） */
		public static int[] GetRankSales(int rank)
		{
			AppData app = AppData.GetInstance();
			int[] sales = new int[app.itemData_.Length];
			foreach (RankBonusData data in app.rankBonusData_)
			{
				// Skips null slots and higher ranks; every rank up to and including rank counts.
				if (data == null || data.id_ > rank)
				{
					continue;
				}
				foreach (int[] sale in data.sales_)
				{
					DataPack pack = app.UnpackElements(sale[0]);
					if (pack != null && pack.type_ == DataPack.TYPE_ITEM)
					{
						sales[pack.Get<ItemData>().id_] += sale[1];
					}
				}
			}
			return sales;
		}
	}
}
