/*
 * Holds one technology's definition plus its per-game level and found state. GetLevelLimit derives
 * the reachable level from laboratory size. GetLevelUpCost gives the cost of the next level, and
 * GetReinforceValue maps a level to its boost. level_, state_ and new_ are saved in that order.
 */
namespace data
{
	using AppData      = main.AppData;
	using Building     = game.map.Building;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** 技術 */
	public class TechnologyData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;

		/** 研究所のチップ */
		public const int MODEL_LABO = 204;

		private static AppData apdat_;

		public string	name_;
		public int		icon_;
		public int		firstLevel_;
		public int		levelMax_;
		/** レベルアップに必要なバナナ（現在のレベルごと） */
		public int[]	levelCost_;
		/** 研究所の規模ごとに上がる上限レベル（-1は変化なし） */
		public int[]	laboLevels_;
		/** 強化対象（-1なし、100未満は車体の型、100以上は部品の種類+100） */
		public int		reinforceType_;
		/** レベルごとの強化率（%） */
		public int[]	reinforceValues_;
		public string	explain_;

		public int		level_;
		public int		state_;
		public bool		new_;

		public TechnologyData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_					= JInteger.ParseInt(tmp[pp++]);
			name_				= tmp[pp++];
			icon_				= JInteger.ParseInt(tmp[pp++]);
			firstLevel_			= JInteger.ParseInt(tmp[pp++]);
			levelMax_			= JInteger.ParseInt(tmp[pp++]);
			levelCost_			= AppData.GetIntArray(tmp[pp++]);
			laboLevels_			= AppData.GetIntArray(tmp[pp++]);
			reinforceType_		= JInteger.ParseInt(tmp[pp++]);
			reinforceValues_	= AppData.GetIntArray(tmp[pp++]);
			explain_			= tmp[pp++];
			flag_				= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			level_ = firstLevel_;
			state_ = STATE_UNFINDED;
			new_ = false;
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}
		}

		public void ChangeState(int state)
		{
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}
			state_ = state;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteShort(os, (short)level_);
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}

		public override void Deserialize(InputStream stream)
		{
			level_ = StreamUtil.ReadShort(stream);
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}

		public int GetLevelMax()
		{
			return levelMax_;
		}

		/**
		 * 研究所の規模で決まる上限レベル
		 * @param labo 研究所（nullなら一番大きな研究所）
		 */
		public int GetLevelLimit(Building labo)
		{
			// An unfound technology has a limit of 0.
			if (state_ == STATE_UNFINDED)
			{
				return 0;
			}
			int laboLevel = 0;
			// Without a given lab, it uses the highest level among MODEL_LABO buildings; if the
			// factory map or its building table is null, the lab level stays 0.
			if (labo != null)
			{
				laboLevel = labo.level_;
			}
			else if (apdat_.mapFactory_ != null && apdat_.mapFactory_.modelBuildings_ != null)
			{
				foreach (Building b in apdat_.mapFactory_.modelBuildings_[MODEL_LABO])
				{
					if (b.level_ > laboLevel)
					{
						laboLevel = b.level_;
					}
				}
			}
			int limit = firstLevel_;
			// Each non -1 entry up to the lab level overrides the limit. With firstLevel_ 1, {-1,
			// 3, -1, 5} and lab level 2, the limit is 3, then capped at levelMax_.
			for (int i = 0; i <= laboLevel && i < laboLevels_.Length; i++)
			{
				if (laboLevels_[i] != -1)
				{
					limit = laboLevels_[i];
				}
			}
			return AppData.ClampMax(limit, levelMax_);
		}

		/** 次のレベルに上げるために必要なバナナ、上げられない場合-1 */
		public int GetLevelUpCost()
		{
			// Indexed by the current level, so level 2 pays levelCost_[2]; returns -1 when the
			// level is negative, past the table or at levelMax_.
			if (level_ < 0 || level_ >= levelCost_.Length || level_ >= levelMax_)
			{
				return -1;
			}
			return levelCost_[level_];
		}

		/** 強化率（%）。level -1 は現在のレベル */
		public int GetReinforceValue(int level)
		{
			if (level == -1)
			{
				level = level_;
			}
			if (level <= 0 || reinforceValues_.Length == 0)
			{
				return 0;
			}
			// Levels past the table use the last entry, and level 0 or lower gives 0.
			return reinforceValues_[AppData.ClampMax(level, reinforceValues_.Length) - 1];
		}
	}
}
