/*
 * Parses one career row from tab-separated text into its name, two more strings, a skill id, two
 * integer lists and an explanation, and resolves that skill id against the application's shared
 * skill table.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class CareerData : BaseData
	{
		private static AppData apdat_;

		public string	name_;
		public string	call_;
		public int		skill_;
		public int[]	body_;
		public int[]	cap_;
		public string	explain_;

		public CareerData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_			= JInteger.ParseInt(tmp[pp++]);
			name_		= tmp[pp++];
			call_		= tmp[pp++];
			skill_		= JInteger.ParseInt(tmp[pp++]);
			body_		= AppData.GetIntArray(tmp[pp++]);
			cap_		= AppData.GetIntArray(tmp[pp++]);
			explain_	= tmp[pp++];
			flag_		= JInteger.ParseInt(tmp[pp++]);
		}

		/** 経歴の特技 */
		public SkillData GetSKill()
		{
			// skill_ indexes apdat_.skillData_ directly, so it must be a valid index into that
			// table.
			return apdat_.skillData_[skill_];
		}
	}
}
