/*
 * Holds one lot definition parsed from a tab-separated line: category, coin price, count, ticket
 * item, ratio list and flags. Only free_ changes during play. NewGame sets it from FLAG_FREE, and
 * it is the only value written to and read from the save stream. The ticket helpers look up the
 * ticket item in AppData, where -1 means the lot has no ticket.
 */
namespace data
{
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using AppData      = main.AppData;
	using Util         = main.Util;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class LotData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);
		public const int FLAG_RARE      = (1 << 1);
		public const int FLAG_FREE      = (1 << 2);

		public const int RATIO_CAR   = 0;
		public const int RATIO_PARTS = 1;
		public const int RATIO_ITEM  = 2;

		public const int CATEGORY_CAR     = 0;
		public const int CATEGORY_PREMIUM = 1;
		public const int CATEGORY_ETC     = 2;

		/// <summary>
		/// Public and static. Each constructor call assigns it again.
		/// </summary>
		public static AppData apdat_;

		public string	name_;
		public int		category_;
		public int		coin_;
		public int		num_;
		public int		ticket_;
		public int[]	ratios_;
		public string	explain_;
		public bool		free_;

		public LotData(string src)
		{
			apdat_ = AppData.GetInstance();
			Load(src);
		}

		public void Load(string src)
		{
			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_			= JInteger.ParseInt(tmp[pp++]);
			name_		= tmp[pp++];
			category_	= JInteger.ParseInt(tmp[pp++]);
			coin_		= JInteger.ParseInt(tmp[pp++]);
			num_		= JInteger.ParseInt(tmp[pp++]);
			ticket_		= JInteger.ParseInt(tmp[pp++]);
			// Util.GetIntArray turns the one column into the whole ratio array.
			ratios_		= Util.GetIntArray(tmp[pp++]);
			explain_	= tmp[pp++];
			flag_		= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			free_ = Check(FLAG_FREE);
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteBoolean(os, free_);
		}

		public override void Deserialize(InputStream stream)
		{
			free_ = StreamUtil.ReadBoolean(stream);
		}

		public ItemData GetFreeTicket()
		{
			// Returns null when ticket_ is -1. Any other value must be a valid index into
			// itemData_.
			return (ticket_ != -1) ? apdat_.itemData_[ticket_] : null;
		}

		public int GetFreeTicketsNum()
		{
			// Returns 0 when there is no ticket. Otherwise it returns the stock held for that
			// ticket item.
			return (ticket_ != -1) ? apdat_.itemData_[ticket_].GetStock() : 0;
		}
	}
}
