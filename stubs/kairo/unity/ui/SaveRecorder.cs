// Stand-in for the engine's save recorder, the base of main.AppData: save properties kept in records of record store 0.
using System;
using System.IO;
using System.Text;
using kairo.unity.io;

namespace kairo.unity.ui
{
	public class SaveRecorder
	{
		public const int STORE = 0;

		// a set of saved values (ints, longs, strings, byte arrays) in one record of store 0, with their defaults.
		public class Property
		{
			public int record_;
			public int[] ints;
			public long[] lngs;
			public string[] strs;
			public byte[][] bins;

			private readonly int[] defInts_;
			private readonly long[] defLngs_;
			private readonly string[] defStrs_;
			private readonly byte[][] defBins_;

			public Property(int record, int[] ints, long[] lngs, string[] strs, byte[][] bins)
			{
				record_ = record;
				defInts_ = ints != null ? ints : new int[0];
				defLngs_ = lngs != null ? lngs : new long[0];
				defStrs_ = strs != null ? strs : new string[0];
				defBins_ = bins != null ? bins : new byte[0][];
				Reset();
			}

			// back to the defaults.
			public void Reset()
			{
				ints = (int[])defInts_.Clone();
				lngs = (long[])defLngs_.Clone();
				strs = (string[])defStrs_.Clone();
				bins = new byte[defBins_.Length][];
				for (int i = 0; i < bins.Length; i++)
				{
					bins[i] = defBins_[i] != null ? (byte[])defBins_[i].Clone() : new byte[0];
				}
			}

			public bool Exists()
			{
				return RecordStore.ExistsRecord(STORE, record_);
			}

			// reads the record; false (and the defaults) when there is none.
			public bool Load()
			{
				byte[] data = RecordStore.ReadRecord(STORE, record_);
				if (data == null)
				{
					Reset();
					return false;
				}
				Load(data);
				return true;
			}

			// values missing from data (an older, shorter save) keep their defaults; byte arrays keep their saved length.
			public void Load(byte[] data)
			{
				Reset();
				using (BinaryReader r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
				{
					int n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						int v = r.ReadInt32();
						if (i < ints.Length) ints[i] = v;
					}
					n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						long v = r.ReadInt64();
						if (i < lngs.Length) lngs[i] = v;
					}
					n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						string v = r.ReadBoolean() ? r.ReadString() : null;
						if (i < strs.Length) strs[i] = v;
					}
					n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						byte[] v = r.ReadBytes(r.ReadInt32());
						if (i < bins.Length)
						{
							if (v.Length >= bins[i].Length)
							{
								bins[i] = v;
							}
							else
							{
								Array.Copy(v, bins[i], v.Length);
							}
						}
					}
				}
			}

			public byte[] ToByteArray()
			{
				MemoryStream ms = new MemoryStream();
				using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
				{
					w.Write(ints.Length);
					foreach (int v in ints) w.Write(v);
					w.Write(lngs.Length);
					foreach (long v in lngs) w.Write(v);
					w.Write(strs.Length);
					foreach (string v in strs)
					{
						w.Write(v != null);
						if (v != null) w.Write(v);
					}
					w.Write(bins.Length);
					foreach (byte[] v in bins)
					{
						w.Write(v.Length);
						w.Write(v);
					}
				}
				return ms.ToArray();
			}

			public void Save()
			{
				RecordStore.WriteRecord(STORE, record_, ToByteArray());
			}
		}

		// raw records of store 0, for data that is not a Property (the game's serialized tables).
		public static byte[] ReadRecord(int record)
		{
			return RecordStore.ReadRecord(STORE, record);
		}

		public static void WriteRecord(int record, byte[] data)
		{
			RecordStore.WriteRecord(STORE, record, data);
		}

		public static bool ExistsRecord(int record)
		{
			return RecordStore.ExistsRecord(STORE, record);
		}

		public static void DeleteRecord(int record)
		{
			RecordStore.DeleteRecord(STORE, record);
		}
	}
}
