/*
 * Describes one team, either loaded from a tab-separated row or built from an online opponent.
 * GetName prefers the player's team name for id 0, then the online team's name, then the loaded
 * name. Only type_ and color_ are saved.
 */
namespace data
{
	using AppData      = main.AppData;
	using OnlineTeam   = game.multiplay.OnlineTeam;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class TeamData : BaseData
	{
		public const int TYPE_ONLINE  = 1;

		/** 車の色をドライバーの色にする */
		public const int FLAG_CHARA_COLOR = 0x2;

		private static AppData apdat_;

		public string		name_;
		public int			type_;
		/** 出場する雪の強さ */
		public int			group_;
		public int			color_;
		public int			driver_;
		public OnlineTeam	onlineTeam_;

		public TeamData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		/** 対戦相手のチーム */
		public TeamData(int id, OnlineTeam team)
		{
			// This constructor does not call Load, so it sets apdat_ itself.
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			id_ = id;
			name_ = team.name_;
			type_ = TYPE_ONLINE;
			// group_ and driver_ become -1, and flag_ is set to FLAG_CHARA_COLOR alone.
			group_ = -1;
			color_ = team.color_;
			driver_ = -1;
			flag_ = FLAG_CHARA_COLOR;
			onlineTeam_ = team;
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_			= JInteger.ParseInt(tmp[pp++]);
			name_		= tmp[pp++];
			type_		= JInteger.ParseInt(tmp[pp++]);
			group_		= JInteger.ParseInt(tmp[pp++]);
			color_		= JInteger.ParseInt(tmp[pp++]);
			driver_		= JInteger.ParseInt(tmp[pp++]);
			flag_		= JInteger.ParseInt(tmp[pp++]);
		}

		public string GetName()
		{
			if (id_ == 0)
			{
				return apdat_.GetTeamName();
			}
			if (onlineTeam_ != null)
			{
				return onlineTeam_.name_;
			}
			return name_;
		}

		public int GetFriendId()
		{
			// Returns -1 for teams with no online team, otherwise that team's friend id.
			return onlineTeam_ == null ? -1 : onlineTeam_.friendId_;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteInt(os, color_);
		}

		public override void Deserialize(InputStream stream)
		{
			type_ = StreamUtil.ReadInt(stream);
			color_ = StreamUtil.ReadInt(stream);
		}
	}
}
