/*
 * Holds a fixed online opponent team, built from an id passed in and a tab-separated line of name,
 * league points, owner look, driver skill, car settings and flags. NewGame, Serialize and
 * Deserialize do nothing, so no part of this record goes into the save and it comes only from the
 * source line.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class OnlineTeamData : BaseData
	{
		private static AppData apdat_;

		public string	name_;
		public int		leaguePoint_;
		public int		color_;
		public int		ownerGender_;
		public int		ownerHead_;
		public int		ownerCareer_;
		public int		driverSkill_;
		public int		carId_;
		public int		carDrive_;
		public int		carLevel_;
		public int		carNitro_;

		public OnlineTeamData(int id, string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			// The id is supplied by the caller because the source line begins with the name and
			// has no id column.
			id_ = id;
			Load(src);
		}

		/// <summary>
		/// There is no per-game state to reset.
		/// </summary>
		public override void NewGame()
		{
		}

		public void Load(string src)
		{
			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			// Columns are read strictly in order, and the line must have at least 12 of them, with
			// flags last.
			name_			= tmp[pp++];
			leaguePoint_	= JInteger.ParseInt(tmp[pp++]);
			color_			= JInteger.ParseInt(tmp[pp++]);
			ownerGender_	= JInteger.ParseInt(tmp[pp++]);
			ownerHead_		= JInteger.ParseInt(tmp[pp++]);
			ownerCareer_	= JInteger.ParseInt(tmp[pp++]);
			driverSkill_	= JInteger.ParseInt(tmp[pp++]);
			carId_			= JInteger.ParseInt(tmp[pp++]);
			carDrive_		= JInteger.ParseInt(tmp[pp++]);
			carLevel_		= JInteger.ParseInt(tmp[pp++]);
			carNitro_		= JInteger.ParseInt(tmp[pp++]);
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		/// <summary>
		/// Writes nothing and reads nothing, so save streams contain no bytes for this type.
		/// </summary>
		public override void Serialize(OutputStream os)
		{
		}

		public override void Deserialize(InputStream stream)
		{
		}
	}
}
