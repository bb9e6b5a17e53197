// Stand-in for the engine's archive reader: a zip archive given as bytes, or a folder/zip named under the game's res folder.
using System;
using System.IO;
using System.IO.Compression;

namespace kairo.unity.util
{
	public class JarInflater
	{
		private ZipArchive zip_;
		private string dir_;

		/// data null (a record that was never downloaded): an empty archive.
		public JarInflater(byte[] data)
		{
			if (data != null)
			{
				zip_ = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
			}
		}

		/// name is a folder under res/, or a zip file res/<name> (or res/<name>.jar).
		public JarInflater(string name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "res", name);
			if (Directory.Exists(path))
			{
				dir_ = path;
			}
			else
			{
				if (!File.Exists(path))
				{
					path += ".jar";
				}
				zip_ = ZipFile.OpenRead(path);
			}
		}

		public bool Exist(string name)
		{
			return dir_ != null ? File.Exists(Path.Combine(dir_, name)) : zip_ != null && zip_.GetEntry(name) != null;
		}

		/// The bytes of the entry name, or null when there is none.
		public byte[] GetData(string name)
		{
			if (!Exist(name))
			{
				return null;
			}
			if (dir_ != null)
			{
				return File.ReadAllBytes(Path.Combine(dir_, name));
			}
			using (Stream s = zip_.GetEntry(name).Open())
			{
				MemoryStream m = new MemoryStream();
				s.CopyTo(m);
				return m.ToArray();
			}
		}

		public void Close()
		{
			if (zip_ != null)
			{
				zip_.Dispose();
				zip_ = null;
			}
		}
	}
}
