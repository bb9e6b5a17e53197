// Stand-in for the game's online service (player id, game data records, rankings, match search, gift codes): a local
// service on this machine; the player's own state is kept in record store 2 of $GAME_SAVE_DIR, the records of all the
// players (teams uploaded for matches) in $GAME_SERVER_DIR/records.dat (default: the save folder, this player alone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using kairo.unity.io;

namespace system
{
	public class KairoText
	{
		// texts are shown as the game gives them.
		public static string LT(string text)
		{
			return text;
		}
	}

	// one record of the service: values (numbers, texts, bytes) by column name, of one player and record type.
	public class GameDataRecord
	{
		private int friendId_;
		private int type_;
		private bool write_;
		public readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		// a record of this player.
		public GameDataRecord(int type, bool write) : this(-1, type, write)
		{
		}

		public GameDataRecord(int friendId, int type, bool write)
		{
			friendId_ = friendId;
			type_ = type;
			write_ = write;
		}

		public int GetFriendId()
		{
			return friendId_ != -1 ? friendId_ : KairoService.GetInstance().GetFriendIdInt();
		}

		public int GetRecordType()
		{
			return type_;
		}

		// a column to read back.
		public void Add(string key)
		{
			if (!values_.ContainsKey(key))
			{
				values_[key] = null;
			}
		}

		public void Add(string key, long value)
		{
			values_[key] = value;
		}

		public void Add(string key, string value)
		{
			values_[key] = value;
		}

		public void Add(string key, byte[] value)
		{
			values_[key] = value;
		}

		public long GetValue(string key)
		{
			object v;
			return values_.TryGetValue(key, out v) && v is long ? (long)v : 0L;
		}

		public string GetString(string key)
		{
			object v;
			return values_.TryGetValue(key, out v) ? v as string : null;
		}

		public byte[] GetData(string key)
		{
			object v;
			return values_.TryGetValue(key, out v) ? v as byte[] : null;
		}
	}

	public class KairoService
	{
		private const int STORE = 2;
		private const int RECORD_STATE = 1;
		private const int RECORD_DATA = 2;

		private static KairoService instance_;

		private string dir_;
		private int friendId_;
		private int flags_;
		private string name_;
		private readonly List<GameDataRecord> records_ = new List<GameDataRecord>();

		public static KairoService GetInstance()
		{
			// another save folder is another install of the game: another player
			if (instance_ == null || instance_.dir_ != RecordStore.GetDirectory())
			{
				instance_ = new KairoService();
				instance_.dir_ = RecordStore.GetDirectory();
				instance_.Load();
			}
			return instance_;
		}

		// ---- this player

		public string GetFriendId()
		{
			return GetFriendIdInt().ToString();
		}

		public int GetFriendIdInt()
		{
			if (friendId_ == 0)
			{
				friendId_ = new Random().Next(10000000, 100000000);
				Save();
			}
			return friendId_;
		}

		public string GetName()
		{
			return name_;
		}

		public void SetName(string name)
		{
			name_ = name;
		}

		public bool IsCheater()
		{
			return false;
		}

		public bool Check(int flag)
		{
			return (flags_ & flag) != 0;
		}

		public void On(int flag)
		{
			flags_ |= flag;
		}

		// ---- storage

		private void Load()
		{
			byte[] state = RecordStore.ReadRecord(STORE, RECORD_STATE);
			if (state != null)
			{
				using (BinaryReader r = new BinaryReader(new MemoryStream(state), Encoding.UTF8))
				{
					friendId_ = r.ReadInt32();
					flags_ = r.ReadInt32();
					name_ = r.ReadBoolean() ? r.ReadString() : null;
				}
			}
			byte[] data = File.Exists(GetRecordsPath()) ? File.ReadAllBytes(GetRecordsPath()) : null;
			if (data != null)
			{
				using (BinaryReader r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
				{
					int n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						GameDataRecord rd = new GameDataRecord(r.ReadInt32(), r.ReadInt32(), true);
						int m = r.ReadInt32();
						for (int j = 0; j < m; j++)
						{
							string key = r.ReadString();
							switch (r.ReadByte())
							{
							case 1: rd.Add(key, r.ReadInt64()); break;
							case 2: rd.Add(key, r.ReadString()); break;
							case 3: rd.Add(key, r.ReadBytes(r.ReadInt32())); break;
							}
						}
						records_.Add(rd);
					}
				}
			}
		}

		public void Save()
		{
			MemoryStream ms = new MemoryStream();
			using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
			{
				w.Write(friendId_);
				w.Write(flags_);
				w.Write(name_ != null);
				if (name_ != null) w.Write(name_);
			}
			RecordStore.WriteRecord(STORE, RECORD_STATE, ms.ToArray());
		}

		public void SaveAll()
		{
			Save();
			MemoryStream ms = new MemoryStream();
			using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
			{
				w.Write(records_.Count);
				foreach (GameDataRecord rd in records_)
				{
					w.Write(rd.GetFriendId());
					w.Write(rd.GetRecordType());
					int n = 0;
					foreach (KeyValuePair<string, object> kv in rd.values_) if (kv.Value != null) n++;
					w.Write(n);
					foreach (KeyValuePair<string, object> kv in rd.values_)
					{
						if (kv.Value is long) { w.Write(kv.Key); w.Write((byte)1); w.Write((long)kv.Value); }
						else if (kv.Value is string) { w.Write(kv.Key); w.Write((byte)2); w.Write((string)kv.Value); }
						else if (kv.Value is byte[]) { w.Write(kv.Key); w.Write((byte)3); w.Write(((byte[])kv.Value).Length); w.Write((byte[])kv.Value); }
					}
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(GetRecordsPath()));
			File.WriteAllBytes(GetRecordsPath(), ms.ToArray());
		}

		// the server's records of all the players.
		private string GetRecordsPath()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
			return string.IsNullOrEmpty(dir) ? Path.Combine(dir_, "rs" + STORE + "_" + RECORD_DATA + ".dat") : Path.Combine(dir, "records.dat");
		}

		// a search condition "column op value" (op =, != or <=); a column the record lacks reads 0.
		private bool Matches(GameDataRecord rd, string condition)
		{
			string[] w = condition.Trim().Split(new string[] { "!=", "<=", "=" }, 2, StringSplitOptions.None);
			string column = w[0].Trim();
			long value = long.Parse(w[1].Trim());
			long have = column == "friendid" ? rd.GetFriendId() : rd.GetValue(column);
			return condition.Contains("!=") ? have != value : condition.Contains("<=") ? have <= value : have == value;
		}

		private GameDataRecord Find(int friendId, int type)
		{
			foreach (GameDataRecord rd in records_)
			{
				if (rd.GetFriendId() == friendId && rd.GetRecordType() == type)
				{
					return rd;
				}
			}
			return null;
		}

		private GameDataRecord Answer(GameDataRecord stored, IEnumerable<string> keys)
		{
			GameDataRecord a = new GameDataRecord(stored.GetFriendId(), stored.GetRecordType(), false);
			foreach (KeyValuePair<string, object> kv in stored.values_)
			{
				a.values_[kv.Key] = kv.Value;
			}
			if (stored.GetFriendId() == GetFriendIdInt() && name_ != null)
			{
				a.values_["t_user.name"] = name_;
			}
			if (keys != null)
			{
				foreach (string key in keys)
				{
					if (!a.values_.ContainsKey(key)) a.values_[key] = null;
				}
			}
			return a;
		}

		// ---- connections

		// the records are kept on this machine; when GAME_SERVER_URL names the server, it must answer first
		// (nothing listening there: Http's error 1, a ConnectionException, as with an unreachable server).
		private static void Reach()
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			{
				Http.Connect("/", null, false);
			}
		}

		// writes the values given and reads back the whole record.
		public GameDataRecord ConnectGameData(GameDataRecord rd)
		{
			Reach();
			GameDataRecord stored = Find(rd.GetFriendId(), rd.GetRecordType());
			if (stored == null)
			{
				if (rd.GetFriendId() != GetFriendIdInt())
				{
					Http.SetError(2, "没有该玩家的数据。", "gamedata");
					throw new ConnectionException("no such player", 404);
				}
				stored = new GameDataRecord(rd.GetFriendId(), rd.GetRecordType(), true);
				stored.Add("pid", (long)kairo.common.cfg.Config.PID);
				stored.Add("reg_friend", 1L);
				records_.Add(stored);
			}
			foreach (KeyValuePair<string, object> kv in rd.values_)
			{
				if (kv.Value != null)
				{
					stored.values_[kv.Key] = kv.Value;
				}
			}
			if (stored.GetFriendId() == GetFriendIdInt() && name_ != null)
			{
				stored.values_["t_user.name"] = name_;
			}
			SaveAll();
			return Answer(stored, rd.values_.Keys);
		}

		// the players' records of type 0 that meet the conditions, with key between min and max: up to counts ("below,above")
		// of them under and over center.
		public GameDataRecord[] ConnectGameDataSearch(string columns, string where, string order, string key, long min, long center, long max, string counts, int type)
		{
			Reach();
			string[] n = counts.Split(',');
			int[] left = { int.Parse(n[0]), int.Parse(n[1]) };
			List<GameDataRecord> found = new List<GameDataRecord>();
			foreach (GameDataRecord rd in records_)
			{
				long v = rd.GetValue(key);
				int side = v < center ? 0 : 1;
				if (rd.GetRecordType() == 0 && min <= v && v <= max && left[side] > 0 && Array.TrueForAll(where.Split(','), c => Matches(rd, c)))
				{
					left[side]--;
					found.Add(Answer(rd, null));
				}
			}
			return found.ToArray();
		}

		// [0]: the best `count` players by key; [1]: the players around this one. Each record has its "_rank".
		public GameDataRecord[][] ConnectGameDataRanking(string friendId, string columns, string where, string key, string count, bool around, string option)
		{
			Reach();
			List<GameDataRecord> all = new List<GameDataRecord>();
			foreach (GameDataRecord rd in records_)
			{
				if (rd.GetRecordType() == 0)
				{
					all.Add(Answer(rd, null));
				}
			}
			all.Sort((a, b) => b.GetValue(key).CompareTo(a.GetValue(key)));
			for (int i = 0; i < all.Count; i++)
			{
				all[i].Add("_rank", (long)(i + 1));
			}
			int n = int.Parse(count);
			List<GameDataRecord> top = all.GetRange(0, Math.Min(n, all.Count));
			int me = all.FindIndex(r => r.GetFriendId().ToString() == friendId);
			List<GameDataRecord> near = new List<GameDataRecord>();
			if (around && me >= 0)
			{
				int from = Math.Max(0, me - n / 2);
				near = all.GetRange(from, Math.Min(n, all.Count - from));
			}
			return new GameDataRecord[][] { top.ToArray(), near.ToArray() };
		}

		// gift codes: this machine issues none, so a code gives nothing.
		public string[] ConnectGift(string code)
		{
			Reach();
			return new string[0];
		}

		// the log of a match another player fought against this one: there are no other players here.
		public byte[] ConnectArenaLogData(object battleLog)
		{
			Reach();
			Http.SetError(2, "没有对战记录。", "arena");
			throw new ConnectionException("no match log", 404);
		}

		public void ConnectArenaLogClear()
		{
			Reach();
		}
	}
}
