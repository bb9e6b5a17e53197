/*
 * Holds one event row: a timing value and two integer-list scripts, one of terms to test and one
 * of actions. CheckTerm evaluates the terms through AppData and, when they pass, has AppData
 * execute this event by id.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class EventData : BaseData
	{
		public static string[] stringTable_;

		private static AppData apdat_;

		public int		timing_;
		public int[][]	termsScript_;
		public int[][]	execsScript_;

		public EventData(int id, string src)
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
			timing_			= JInteger.ParseInt(tmp[pp++]);
			termsScript_	= ReadScript(tmp[pp++]);
			execsScript_	= ReadScript(tmp[pp++]);
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		/** スクリプト：命令ごとに '&'、数値ごとに ','（空欄は命令なし） */
		public static int[][] ReadScript(string src)
		{
			// Null or blank text gives an empty outer array, so callers can loop over the result
			// without null checks.
			if (src == null || src.Trim().Length == 0)
			{
				return new int[0][];
			}
			return AppData.GetInt2Array(src.Trim());
		}

		public override int GetTiming()
		{
			return timing_;
		}

		public override bool CheckTerm()
		{
			// An event with no terms never fires from CheckTerm.
			if (termsScript_.Length == 0)
			{
				return false;
			}
			bool res = apdat_.CheckTermScript(termsScript_);
			if (res)
			{
				apdat_.ExecEvent(id_);
			}
			return res;
		}

		public override bool CheckNotFind()
		{
			return !apdat_.CheckAlreadyEvent(id_);
		}
	}
}
