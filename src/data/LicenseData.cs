/*
 * Builds one license record from a tab-separated line and tracks whether the player has not yet
 * found it, has found it, or has acquired it. The shared AppData instance is fetched on the first
 * Load, and the constructor always calls Load, so it is ready before NewGame, ChangeState or
 * CheckAchievementTerm read it. NewGame sorts the entries that belong to this license into grand
 * prix and free-race lists. Moving the license into the acquired state finds the entries that
 * qualify. Only state_ and new_ go into the save stream.
 */
namespace data
{
	using System.Collections.Generic;

	using ArrayUtil    = kairo.unity.util.ArrayUtil;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using AppData      = main.AppData;
	using Util         = main.Util;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	public class LicenseData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);
		public const int FLAG_NATIONAL  = (1 << 1);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;
		public const int STATE_ACQUIRE  = 2;

		/// <summary>
		/// Static, so every LicenseData shares it. Load fills it the first time and does not
		/// replace it after that.
		/// </summary>
		private static AppData apdat_;

		public string		name_;
		public int			icon_;
		/// <summary>
		/// Each row is read by CheckAchievementTerm as an entry id into entryData_, followed by the
		/// rank that is required.
		/// </summary>
		public int[][]		termRace_;
		public int[][]		termScript_;
		public int			cost_;
		public int			entry_;
		public int			passTime_;
		public int			charaStaff_;
		public int			charaPresident_;
		public int[][]		prizes_;
		public int[][]		script_;
		public string		explain_;
		/// <summary>
		/// Holds one of the STATE_ values. ChangeState sets new_ only on the move from unfound to
		/// found.
		/// </summary>
		public int			state_;
		public bool			new_;
		public bool			read_;
		public int[]		freeRaces_;
		public int[]		grandprixs_;

		public LicenseData(string src)
		{
			Load(src);
		}

		public override void NewGame()
		{
			new_ = false;
			// Resetting to unfound first makes the next ChangeState(STATE_FINDED) a real
			// transition, so licenses marked for initial finding start with new_ set.
			ChangeState(STATE_UNFINDED);

			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}

			List<int> freeRaces = new List<int>();
			List<int> grandprixs = new List<int>();

			foreach (EntryData entry in apdat_.entryData_)
			{
				if (entry == null || entry.license_ != id_)
				{
					continue;
				}

				// Entries whose type_ is 1 go to grandprixs_. Every other type linked to this
				// license goes to freeRaces_.
				if (entry.type_ == 1)
				{
					grandprixs.Add(entry.id_);
				}
				else
				{
					freeRaces.Add(entry.id_);
				}
			}

			grandprixs_ = grandprixs.ToArray();
			freeRaces_ = freeRaces.ToArray();
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			name_			= tmp[pp++];
			icon_			= JInteger.ParseInt(tmp[pp++]);
			termRace_		= Util.GetInt2Array(tmp[pp++]);
			termScript_		= EventData.ReadScript(tmp[pp++]);
			cost_			= JInteger.ParseInt(tmp[pp++]);
			entry_			= JInteger.ParseInt(tmp[pp++]);
			passTime_		= JInteger.ParseInt(tmp[pp++]);
			charaStaff_		= JInteger.ParseInt(tmp[pp++]);
			charaPresident_	= JInteger.ParseInt(tmp[pp++]);
			prizes_			= Util.GetInt2Array(tmp[pp++]);
			script_			= EventData.ReadScript(tmp[pp++]);
			explain_		= tmp[pp++];
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		public void ChangeState(int state)
		{
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}

			// This runs only on the move into STATE_ACQUIRE, so a second call with STATE_ACQUIRE
			// finds nothing. An entry qualifies if its state is 0, its type is 0 or 1, it belongs
			// to this license, its term script passes and GetTiming() returns 1.
			if (state_ != STATE_ACQUIRE && state == STATE_ACQUIRE)
			{
				List<EntryData> ends = new List<EntryData>();

				foreach (EntryData entry in apdat_.entryData_)
				{
					if (entry == null || entry.state_ != 0)
					{
						continue;
					}
					if (entry.type_ != 0 && entry.type_ != 1)
					{
						continue;
					}
					if (entry.license_ == id_
					 && apdat_.CheckTermScript(entry.termsScript_)
					 && entry.GetTiming() == 1)
					{
						// グランプリを優先させる
						if (entry.type_ == 1)
						{
							// Grand prix entries are inserted at the front, so they are found
							// first. Collecting free A, then GP B, then GP D gives the order D, B,
							// A, which means the grand prix entries end up in reverse.
							ends.Insert(0, entry);
						}
						else
						{
							ends.Add(entry);
						}
					}
				}

				for (int i = 0; i < ends.Count; i++)
				{
					ends[i].Find(true);
				}
			}

			// The state is assigned only after the Find calls, so code run by Find still sees the
			// old license state.
			state_ = state;
		}

		public override void Serialize(OutputStream stream)
		{
			// The write order, a short and then a boolean, must match the read order in
			// Deserialize.
			StreamUtil.WriteShort(stream, (short)state_);
			StreamUtil.WriteBoolean(stream, new_);
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadShort(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}

		//============================================================
		/** 免許取得条件の満足かを返します */
		public bool CheckAchievementTerm()
		{
			foreach (int[] term in termRace_)
			{
				// highRank_ of -1 always fails. Otherwise the term passes only when highRank_ is
				// at most term[1] - 1. A requirement of 3 passes for highRank_ 0 to 2 and fails at
				// 3.
				EntryData race = apdat_.entryData_[term[0]];
				if (race.highRank_ == -1 || race.highRank_ > term[1] - 1)
				{
					return false;
				}
			}
			if (!apdat_.CheckTermScript(termScript_))
			{
				return false;
			}
			return true;
		}
	}
}
