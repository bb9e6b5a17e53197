/*
 * Holds one training menu entry read from a tab-separated row, plus its per-game discovery state.
 * Load fills the fields in a fixed column order. NewGame resets the state and marks entries
 * flagged as found at start. Find and ChangeState move an entry from unfound to found, raising
 * new_ and posting a popup. Serialize and Deserialize store only state_ and new_, in matching
 * order.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** 練習 */
	public class TrainingData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;

		/** 効果の並び（力量、灵巧、技术、ＩＱ、分析、魅力）とキャラのステータス */
		public static readonly int[] TRAINING_TO_STATUS =
		{
			Character.STATUS_STR,
			Character.STATUS_AGI,
			Character.STATUS_TEC,
			Character.STATUS_INT,
			Character.STATUS_ANALYSIS,
			Character.STATUS_CHR,
		};

		/// <summary>
		/// Fetched lazily on the first Load and shared by every instance; Find posts its popup
		/// through it, so an entry must have been loaded first.
		/// </summary>
		private static AppData apdat_;

		public int		sort_;
		public string	name_;
		public int		icon_;
		public int		rank_;
		public int		animation_;
		public int		seb_;
		public int[]	offset_;
		/** 費用（負の値は収入） */
		public int		cost_;
		public int		stamina_;
		/** ステータスごとの上昇量 {基本値, 乱数幅} */
		public int[][]	effect_;
		public int[][]	execsScript_;
		public string	explain_;

		public int		state_;
		public bool		new_;

		public TrainingData(int id, string src)
		{
			// sort_ takes the constructor's id, while id_ is overwritten by Load from the row's
			// first column.
			sort_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			// pp walks the 13 columns in order, id through flag. A shorter row fails on the array
			// index; a non-numeric field fails in ParseInt.
			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			name_			= tmp[pp++];
			icon_			= JInteger.ParseInt(tmp[pp++]);
			rank_			= JInteger.ParseInt(tmp[pp++]);
			animation_		= JInteger.ParseInt(tmp[pp++]);
			seb_			= JInteger.ParseInt(tmp[pp++]);
			offset_			= AppData.GetIntArray(tmp[pp++]);
			cost_			= JInteger.ParseInt(tmp[pp++]);
			stamina_		= JInteger.ParseInt(tmp[pp++]);
			effect_			= AppData.GetInt2Array(tmp[pp++]);
			execsScript_	= EventData.ReadScript(tmp[pp++]);
			explain_		= tmp[pp++];
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
			// flag_ comes from the last column. Going through ChangeState instead of setting
			// state_ also raises new_ for entries that start found.
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}
		}

		public void ChangeState(int state)
		{
			// new_ is raised only on the unfound-to-found step. Setting found twice, or going back
			// to unfound, leaves it as it was.
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}
			state_ = state;
		}

		/** 練習メニューを獲得する */
		public void Find()
		{
			// The early return makes the popup appear at most once per entry, until NewGame resets
			// it.
			if (state_ != STATE_UNFINDED)
			{
				return;
			}
			ChangeState(STATE_FINDED);
			apdat_.AddPopupMessage(0, main.MyFormBase.LT("追加了新的训练<0>。", name_));
		}

		public override void Serialize(OutputStream os)
		{
			// state_ is written as a single signed byte, so only values from -128 to 127
			// round-trip. Deserialize must read in the same order.
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}

		/** キャラのレベルで変わる費用 */
		public int GetCost(Character chara)
		{
			return chara.GetTrainingCost(this);
		}

		/** 練習中の体のアニメーション、-1は車 */
		public int GetSeb()
		{
			return seb_;
		}

		/** 描画位置の補正 {x, y, 高さ} */
		public int[] GetOffset()
		{
			return offset_;
		}

		public int GetRank()
		{
			return rank_;
		}
	}
}
