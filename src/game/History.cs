/*
 * Keeps dated event records in one list per RecordType; Add appends them and GetRecord searches
 * them newest first. Start, Entry, Victory and Destroy fill in the argument layout each type uses,
 * and Victory and Destroy attach a CarRecord snapshot. Saving writes the number of types and then
 * each list; a record's type is not saved but taken from the list it is read into.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// The team's history: dated records of what happened (rank reached, races entered and won,
	/// people employed …), one list per record type.
	/// </summary>
	public class History
	{
		public enum RecordType
		{
			Rank,
			Moving,
			Employ,
			LayOff,
			MakeCar,
			Build,
			Entry,
			Victory,
			Start,
			Destroy,
			Sponsor,
			License,
			Research,
			Friend,
			/// <summary>
			/// End is only the count of types and sizes records_; new types must go before it.
			/// </summary>
			End,
		}

		public class Record
		{
			public	RecordType	type_;
			public	long		date_;
			public	int[]		args_;
			public	string		str_;
			public	CarRecord	car_;

			public Record(RecordType type, int[] args, string str)
			{
				this.type_	=	type;
				this.date_	=	AppData.GetTimeMillis();
				// Null args become an empty array, so Serialize and GetRecord can read Length
				// without a null check.
				this.args_	=	args == null ? new int[0] : args;
				this.str_	=	str;
				this.car_	=	null;
			}

			public void Serialize(java.io.OutputStream os)
			{
				StreamUtil.WriteLong(os, this.date_);
				StreamUtil.WriteShort(os, (short)this.args_.Length);
				for (int i = 0; i < this.args_.Length; i++)
				{
					StreamUtil.WriteInt(os, this.args_[i]);
				}
				// A null string is written as empty, so it loads back as an empty string rather
				// than null.
				StreamUtil.WriteString(os, this.str_ == null ? string.Empty : this.str_);
				StreamUtil.WriteObject(os, this.car_);
			}

			public void Deserialize(java.io.InputStream stream)
			{
				this.date_	=	StreamUtil.ReadLong(stream);
				this.args_	=	new int[StreamUtil.ReadShort(stream)];
				for (int i = 0; i < this.args_.Length; i++)
				{
					this.args_[i]	=	StreamUtil.ReadInt(stream);
				}
				this.str_	=	StreamUtil.ReadString(stream);
				this.car_	=	StreamUtil.ReadObject<CarRecord>(stream);
			}
		}

		public	List<Record>[]	records_;

		public History()
		{
			this.records_	=	new List<Record>[(int)RecordType.End];
			for (int i = 0; i < this.records_.Length; i++)
			{
				this.records_[i]	=	new List<Record>();
			}
		}

		public Record Add(RecordType type, int[] args, string str = null)
		{
			Record record = new Record(type, args, str);
			this.records_[(int)type].Add(record);
			return record;
		}

		// 種類と先頭の引数が一致する記録 (新しいものから)
		public Record GetRecord(RecordType type, int[] args)
		{
			List<Record> list = this.records_[(int)type];
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Record record = list[i];
				bool match = true;
				// args is matched as a prefix: a record with more arguments still matches, and
				// empty args return the newest record of that type.
				for (int j = 0; j < args.Length; j++)
				{
					if (j >= record.args_.Length || record.args_[j] != args[j])
					{
						match = false;
						break;
					}
				}
				if (match)
				{
					return record;
				}
			}
			return null;
		}

		// チーム設立
		public void Start(Owner owner)
		{
			// Only the first call records a start; later calls do nothing.
			if (this.records_[(int)RecordType.Start].Count == 0)
			{
				this.Add(RecordType.Start, new int[]{ owner.gender_, owner.head_, owner.career_ });
			}
		}

		// 大会に初参加 (args_[1] : 結果の順位、-1 は参加中)
		public void Entry(EntryData entry)
		{
			this.Add(RecordType.Entry, new int[]{ entry.id_, -1 });
		}

		// 大会で優勝
		public void Victory(EntryData entry, Car car, Character driver)
		{
			Record record = this.Add(RecordType.Victory, new int[]{ entry.id_ });
			if (car != null)
			{
				record.car_	=	new CarRecord(CarRecord.Type.Entry, car, driver);
			}
		}

		// クルマの爆発
		public void Destroy(EntryData entry, Car car, Character driver)
		{
			Record record = this.Add(RecordType.Destroy, new int[]{ car.base_, entry.id_ });
			// Unlike Victory, Destroy needs a car, because car.base_ is read first.
			record.car_	=	new CarRecord(CarRecord.Type.Entry, car, driver);
		}

		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteShort(os, (short)this.records_.Length);
			for (int i = 0; i < this.records_.Length; i++)
			{
				StreamUtil.WriteInt(os, this.records_[i].Count);
				foreach (Record record in this.records_[i])
				{
					record.Serialize(os);
				}
			}
		}

		public void Deserialize(java.io.InputStream stream)
		{
			int types = StreamUtil.ReadShort(stream);
			for (int i = 0; i < types; i++)
			{
				int num = StreamUtil.ReadInt(stream);
				List<Record> list = new List<Record>();
				for (int j = 0; j < num; j++)
				{
					// The type comes from the list position, since records don't save it.
					Record record = new Record((RecordType)i, null, null);
					record.Deserialize(stream);
					list.Add(record);
				}
				// Types beyond the current count are still read, so the stream stays in step, and
				// then dropped; types missing from the save keep their empty lists.
				if (i < this.records_.Length)
				{
					this.records_[i]	=	list;
				}
			}
		}
	}
}
