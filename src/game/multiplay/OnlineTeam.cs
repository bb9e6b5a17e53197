/*
 * Holds an opponent team for match races, built from a search record, from built-in default data,
 * or from a BattleLog info string. The record and BattleLog paths both go through UnpackInfo,
 * which builds the owner, car, driver and spec array from the comma-separated values. Each path
 * gives the car the online state and marks it as a mob. Each path also builds a fresh driver
 * through MakeDriver.
 */
using System;
using system;
using data;
using main;

namespace game.multiplay
{
	/// <summary>
	/// Another player's team met in match races: name, league point, owner, car and driver.
	/// </summary>
	public class OnlineTeam
	{
		public	int			friendId_;
		public	string		name_;
		public	int			leaguePoint_;
		public	long		money_;
		public	int			grain_;
		public	int			color_;
		public	long		defensed_;
		public	Owner		owner_;
		public	Car			car_;
		public	Character	driver_;
		public	int[]		carSpeck_;

		public OnlineTeam()
		{
			this.friendId_		=	-1;
			this.name_			=	string.Empty;
			this.leaguePoint_	=	0;
			this.money_			=	0;
			this.grain_			=	0;
			this.color_			=	0;
			this.defensed_		=	0;
			this.owner_			=	new Owner();
			this.car_			=	null;
			this.driver_		=	null;
			// Sized to SPECK_END so that the Array.Copy in UnpackInfo fits exactly.
			this.carSpeck_		=	new int[CarData.SPECK_END];
		}

		// 検索結果の1件から
		public OnlineTeam(GameDataRecord rd) : this()
		{
			this.friendId_		=	rd.GetFriendId();
			this.leaguePoint_	=	(int)rd.GetValue("v0");
			this.name_			=	rd.GetString("t_user.name");
			this.money_			=	rd.GetValue("money");
			this.grain_			=	(int)rd.GetValue("grain");
			// If the info is complete, this replaces the league point read from "v0" with the
			// info's own value.
			this.UnpackInfo(rd.GetString("s_info"));
			if (this.name_ == null)
			{
				this.name_	=	MyFormBase.Comma(this.friendId_);
			}
		}

		// 既定のチーム (通信できないときの相手)
		public OnlineTeam(OnlineTeamData data) : this()
		{
			this.name_			=	data.name_;
			this.leaguePoint_	=	data.leaguePoint_;
			this.color_			=	data.color_;
			this.owner_.gender_	=	data.ownerGender_;
			this.owner_.head_	=	data.ownerHead_;
			this.owner_.career_	=	data.ownerCareer_;
			this.car_			=	new Car(-1, -1, data.carId_, data.carDrive_);
			// The car takes the team colour, since the default data has no separate car colour.
			this.car_.color_	=	data.color_;
			this.car_.SetLevel(data.carLevel_);
			this.car_.nitro_	=	data.carNitro_;
			this.car_.durability_	=	this.car_.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.car_.mob_		=	true;
			this.car_.ChangeState(Car.STATE_ONLINE);
			this.driver_		=	MakeDriver(data.driverSkill_);
			// Specs come from the built car here, not from a stored list.
			for (int i = 0; i < this.carSpeck_.Length; i++)
			{
				this.carSpeck_[i]	=	this.car_.GetSpeck(i, true, true);
			}
		}

		// ドライバー id の者に似せた、この対戦だけのドライバー (名前と能力; DeserializeUpload と同じく NewGame した作成キャラ)
		private static Character MakeDriver(int id)
		{
			Character driver = new Character(id);
			Character[] table = AppData.GetInstance().characters_;
			// An id outside the character table, or a null entry, leaves the driver with only its
			// id before NewGame.
			if (table != null && 0 <= id && id < table.Length && table[id] != null)
			{
				driver.name_ = table[id].name_;
				driver.statusInit_ = table[id].statusInit_;
			}
			// Type and flag are set before NewGame runs.
			driver.type_ = Character.TYPE_CREATE;
			driver.flag_ = Character.FLAG_DRIVER;
			driver.NewGame();
			return driver;
		}

		// BattleLog.MakeInfo で作った情報から姿・クルマ・ドライバー・性能を作る
		public void UnpackInfo(string info)
		{
			int[] values = BattleLog.ReadInfo(info);
			// Needs at least 12 + SPECK_END values. Shorter info returns early and leaves every
			// field as it was.
			if (values.Length < 12 + CarData.SPECK_END)
			{
				return;
			}
			this.leaguePoint_	=	values[0];
			this.color_			=	values[1];
			// Parses the same string a second time to read the owner from indices 2–4.
			this.owner_			=	BattleLog.MakeOwner(info);
			this.car_			=	new Car(-1, -1, values[5], values[9]);
			this.car_.grade_	=	values[6];
			this.car_.color_	=	values[7];
			this.car_.SetLevel(values[8]);
			this.car_.durability_	=	this.car_.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.car_.mob_		=	true;
			this.car_.ChangeState(Car.STATE_ONLINE);
			this.driver_		=	MakeDriver(values[10]);
			// Set after MakeDriver has already run NewGame.
			this.driver_.level_	=	values[11];
			// Any simulator powers after the specs are not read here.
			System.Array.Copy(values, 12, this.carSpeck_, 0, CarData.SPECK_END);
		}
	}
}
