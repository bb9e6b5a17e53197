/*
 * Holds one part type's name, icon and offset from a tab-separated row, plus a per-game grade
 * limit that NewGame zeroes and the save stores as a 16-bit short.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class PartsTypeData : BaseData
	{
		/** 部品の種類フラグ */
		public enum TYPE
		{
			/** 汎用スロットに装備できる */
			FAST	= 1,
			/** 汎用スロットに装備できない */
			NOT		= 2,
			/** 硝化罐の種類ID（partstype.txt の 4） */
			NITRO	= 4,
		}

		/** 部品の種類ごとの得意スキル */
		public static readonly SkillData.Script[] PARTS_SCRIPT =
		{
			SkillData.Script.PartsEngine,
			SkillData.Script.PartsTire,
			SkillData.Script.PartsSuspension,
			SkillData.Script.PartsAero,
			SkillData.Script.PartsNitro,
			SkillData.Script.PartsElectronics,
		};

		private static AppData apdat_;

		public int		sort_;
		public string	name_;
		public int		icon_;
		public int		offset_;

		public int		gradeLimit_;

		public PartsTypeData(int id, string src)
		{
			// Load never reads sort_, so unlike id_ it keeps the value passed to the constructor.
			sort_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_			= JInteger.ParseInt(tmp[pp++]);
			name_		= tmp[pp++];
			icon_		= JInteger.ParseInt(tmp[pp++]);
			offset_		= JInteger.ParseInt(tmp[pp++]);
			flag_		= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			gradeLimit_ = 0;
		}

		public override void Serialize(OutputStream os)
		{
			// gradeLimit_ is narrowed to short, so it must stay within -32768..32767 to load back
			// unchanged.
			StreamUtil.WriteShort(os, (short)gradeLimit_);
		}

		public override void Deserialize(InputStream stream)
		{
			gradeLimit_ = StreamUtil.ReadShort(stream);
		}
	}
}
