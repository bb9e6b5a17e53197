/*
 * Records one match race against another player's team and rebuilds that team from the
 * comma-separated info string stored with it. MakeInfo writes the team's numbers in a fixed order.
 * ReadInfo parses them back into integers, and MakeOwner and OnlineTeam.UnpackInfo read them by
 * index. Serialize and Deserialize store the log as a fixed sequence of fields. After reading,
 * Deserialize rebuilds the opponent team from vsInfo_.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game.multiplay
{
	/// <summary>
	/// One match race against another player's team (type_ 0 = our attack, 1 = their attack on
	/// us), with its result, scores and the chance of revenge. MakeInfo/MakeOwner pack and unpack
	/// the short team info ("s_info") that players exchange.
	/// </summary>
	public class BattleLog
	{
		/// <summary>
		/// One day in milliseconds (24 × 60 × 60 × 1000 = 86,400,000), counted from timestamp_.
		/// </summary>
		public	const	long	REVENGE_TIME	=	24L * 60L * 60L * 1000L;

		public	int			type_;
		public	OnlineTeam	team_;
		public	int			vsFriendid_;
		public	string		vsInfo_;
		public	int			result_;
		public	bool		decision_;
		public	bool		isRevenge_;
		public	int			myScore_;
		public	int			revengeScore_;
		public	long		timestamp_;
		public	bool		new_;
		public	bool		read_;

		public BattleLog()
		{
			this.type_			=	0;
			this.team_			=	new OnlineTeam();
			this.vsFriendid_	=	-1;
			this.vsInfo_		=	string.Empty;
			this.result_		=	-1;
			this.decision_		=	false;
			this.isRevenge_		=	false;
			this.myScore_		=	0;
			this.revengeScore_	=	0;
			// The revenge window starts when the log object is created, not when it is read or
			// saved.
			this.timestamp_		=	AppData.GetTimeMillis();
			this.new_			=	true;
			this.read_			=	false;
		}

		// 仕返しできる残り時間
		public long GetRevangeRemainTime()
		{
			// Example: a log made 10 hours ago gives 86,400,000 − 36,000,000 = 50,400,000 ms left;
			// after 24 hours the negative difference is clamped to 0.
			return AppData.ClampMin(this.timestamp_ + REVENGE_TIME - AppData.GetTimeMillis(), 0L);
		}

		/// <summary>
		/// The team info: league point, team colour, owner (gender, head, career), car (base,
		/// grade, colour, level, drive), driver (id, level), the car's performance (all specks)
		/// and the simulator powers, as numbers separated by commas.
		/// </summary>
		public static string MakeInfo(TeamData team, int leaguePoint, Owner owner, Car car, Character driver, int[] simulatorPowers)
		{
			// Index layout that MakeOwner and UnpackInfo depend on: 0 league point, 1 team colour,
			// 2–4 owner, 5–9 car, 10–11 driver, then SPECK_END specks from index 12, then the
			// simulator powers.
			List<int> values = new List<int>();
			values.Add(leaguePoint);
			values.Add(team.color_);
			values.Add(owner.gender_);
			values.Add(owner.head_);
			values.Add(owner.career_);
			values.Add(car.base_);
			values.Add(car.grade_);
			values.Add(car.color_);
			values.Add(car.level_);
			values.Add(car.drive_);
			values.Add(driver.id_);
			values.Add(driver.level_);
			for (int i = 0; i < CarData.SPECK_END; i++)
			{
				values.Add(car.GetSpeck(i, true, true));
			}
			// With null powers the string ends after the specks.
			if (simulatorPowers != null)
			{
				values.AddRange(simulatorPowers);
			}
			return string.Join(",", values);
		}

		public static int[] ReadInfo(string info)
		{
			if (info == null || info.Length == 0)
			{
				// Null or empty info gives no values, so readers of the result fall back to their
				// defaults.
				return new int[0];
			}
			string[] items = StringUtil.Split(info, ",");
			int[] values = new int[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				// int.Parse throws FormatException on any item that is not an integer.
				values[i] = int.Parse(items[i]);
			}
			return values;
		}

		public static Owner MakeOwner(string info)
		{
			Owner owner = new Owner();
			int[] values = ReadInfo(info);
			// At least five values are needed to reach index 4; shorter info leaves the owner at
			// its defaults.
			if (values.Length > 4)
			{
				owner.gender_	=	values[2];
				owner.head_		=	values[3];
				owner.career_	=	values[4];
			}
			return owner;
		}

		/// <summary>
		/// The write order must match Deserialize field for field. Of the team, only its name and
		/// league point are stored; the rest comes back from vsInfo_.
		/// </summary>
		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)this.type_);
			// Null strings are written as empty strings, so reading them back never yields null
			// from here.
			StreamUtil.WriteString(os, this.team_.name_ == null ? string.Empty : this.team_.name_);
			StreamUtil.WriteInt(os, this.team_.leaguePoint_);
			StreamUtil.WriteInt(os, this.vsFriendid_);
			StreamUtil.WriteString(os, this.vsInfo_ == null ? string.Empty : this.vsInfo_);
			StreamUtil.WriteInt(os, this.result_);
			StreamUtil.WriteBoolean(os, this.decision_);
			StreamUtil.WriteBoolean(os, this.isRevenge_);
			StreamUtil.WriteInt(os, this.myScore_);
			StreamUtil.WriteInt(os, this.revengeScore_);
			StreamUtil.WriteLong(os, this.timestamp_);
			StreamUtil.WriteBoolean(os, this.new_);
			StreamUtil.WriteBoolean(os, this.read_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.type_			=	StreamUtil.ReadByte(stream);
			this.team_			=	new OnlineTeam();
			this.team_.name_	=	StreamUtil.ReadString(stream);
			this.team_.leaguePoint_	=	StreamUtil.ReadInt(stream);
			this.vsFriendid_	=	StreamUtil.ReadInt(stream);
			this.vsInfo_		=	StreamUtil.ReadString(stream);
			this.result_		=	StreamUtil.ReadInt(stream);
			this.decision_		=	StreamUtil.ReadBoolean(stream);
			this.isRevenge_		=	StreamUtil.ReadBoolean(stream);
			this.myScore_		=	StreamUtil.ReadInt(stream);
			this.revengeScore_	=	StreamUtil.ReadInt(stream);
			this.timestamp_		=	StreamUtil.ReadLong(stream);
			this.new_			=	StreamUtil.ReadBoolean(stream);
			this.read_			=	StreamUtil.ReadBoolean(stream);
			// Runs after the stored league point has been read. If the info is complete,
			// UnpackInfo overwrites that league point with the info's index 0.
			this.team_.friendId_	=	this.vsFriendid_;
			this.team_.UnpackInfo(this.vsInfo_);
		}
	}
}
