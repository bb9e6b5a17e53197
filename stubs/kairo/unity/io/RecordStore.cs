// Stand-in for the engine's record store: numbered records of numbered stores, kept as files in $GAME_SAVE_DIR (default ./save).
using System;
using System.IO;

namespace kairo.unity.io
{
	public class RecordStore
	{
		private readonly int id_;

		private RecordStore(int id)
		{
			id_ = id;
		}

		public static string GetDirectory()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
			if (string.IsNullOrEmpty(dir))
			{
				dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
			}
			return dir;
		}

		private static string GetPath(int store, int record)
		{
			return Path.Combine(GetDirectory(), "rs" + store + "_" + record + ".dat");
		}

		public static RecordStore OpenRecordStore(int id)
		{
			return new RecordStore(id);
		}

		public void CloseRecordStore()
		{
		}

		// the bytes of the record, or null when it was never written.
		public static byte[] ReadRecord(int store, int record)
		{
			string path = GetPath(store, record);
			if (!File.Exists(path))
			{
				return null;
			}
			return File.ReadAllBytes(path);
		}

		public static void WriteRecord(int store, int record, byte[] data)
		{
			Directory.CreateDirectory(GetDirectory());
			string path = GetPath(store, record);
			string tmp = path + ".tmp";
			File.WriteAllBytes(tmp, data);
			File.Move(tmp, path, true);
		}

		public static bool ExistsRecord(int store, int record)
		{
			return File.Exists(GetPath(store, record));
		}

		public static void DeleteRecord(int store, int record)
		{
			string path = GetPath(store, record);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}

	// Stand-in for the handset's scratch pad: numbered byte areas, kept as files beside the record store.
	public class ScratchPad
	{
		private static string GetPath(int pad)
		{
			return Path.Combine(RecordStore.GetDirectory(), "sp" + pad + ".dat");
		}

		public static int GetSPSize(int pad)
		{
			string path = GetPath(pad);
			return File.Exists(path) ? (int)new FileInfo(path).Length : 0;
		}

		public static byte[] ReadByteArray(int pad, int offset, int length)
		{
			byte[] result = new byte[length];
			string path = GetPath(pad);
			if (File.Exists(path))
			{
				byte[] all = File.ReadAllBytes(path);
				int n = Math.Max(0, Math.Min(length, all.Length - offset));
				Array.Copy(all, offset, result, 0, n);
			}
			return result;
		}
	}
}
