/*
 * Holds one skill's definition from a tab-separated row: its effect kind as a Script value,
 * per-level values and per-level costs. GetValue and GetLevelupData map a 1-based level onto those
 * arrays.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using JLong        = java.lang.JLong;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class SkillData : BaseData
	{
		/** スキルの効果 */
		public enum Script
		{
			None,
			Vit,
			Agi,
			Tec,
			Int,
			Analysis,
			Chr,
			GTCar,
			SportsCar,
			RacingCar,
			RallyCar,
			SmallCar,
			LargeCar,
			Guard,
			SlipStream,
			StartDash,
			RepairUp,
			DownForce,
			Prize,
			Discount,
			Design,
			Experimenter,
			TestDriver,
			PartsEngine,
			PartsTire,
			PartsSuspension,
			PartsAero,
			PartsNitro,
			PartsElectronics,
		}

		private static AppData apdat_;

		public int		sort_;
		public string	name_;
		public int		type_;
		public int		icon_;
		public int		learners_;
		public Script	script_;
		public int[]	values_;
		public int[]	costs_;
		public long		putInterval_;
		public string	explain_;

		public bool		debug_;

		public SkillData(int id, string src)
		{
			// Load replaces sort_ with the row's fourth column.
			sort_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			name_			= tmp[pp++];
			type_			= JInteger.ParseInt(tmp[pp++]);
			sort_			= JInteger.ParseInt(tmp[pp++]);
			icon_			= JInteger.ParseInt(tmp[pp++]);
			learners_		= JInteger.ParseInt(tmp[pp++]);
			// The column is cast straight to Script, so 0 is None, 1 is Vit, and so on in
			// declaration order.
			script_			= (Script)JInteger.ParseInt(tmp[pp++]);
			values_			= AppData.GetIntArray(tmp[pp++]);
			costs_			= AppData.GetIntArray(tmp[pp++]);
			putInterval_	= JLong.ParseLong(tmp[pp++]);
			explain_		= tmp[pp++];
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		/** レベルごとの効果値（レベル0以下は効果なし） */
		public int GetValue(int level)
		{
			if (level <= 0 || values_.Length == 0)
			{
				return 0;
			}
			// Levels past the end use the last value, so {5, 10, 15} gives 15 for level 7.
			return values_[AppData.ClampMax(level, values_.Length) - 1];
		}

		/** 指定レベルに上げるために必要な研究データ、上がらない場合-1 */
		public int GetLevelupData(Character chara, int level)
		{
			// costs_[level-1] is the cost of reaching level, so with {100, 300} level 2 costs 300
			// and level 3 returns -1.
			if (level <= 0 || level > costs_.Length)
			{
				return -1;
			}
			return costs_[level - 1];
		}

		public static int AddValue(SkillData skill, int val, int add)
		{
			return AddValue(skill.script_, val, add);
		}

		/** 100を基準とした効果率に効果値を加える */
		public static int AddValue(Script script, int val, int add)
		{
			return val + add;
		}
	}
}
