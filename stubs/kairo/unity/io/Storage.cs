// Stand-in for the engine's file storage: named files of numbered areas, kept under $GAME_SAVE_DIR/storage<area>/.
using System.IO;

namespace kairo.unity.io
{
	public class Storage
	{
		public static string GetPath(int area, string name)
		{
			return Path.Combine(RecordStore.GetDirectory(), "storage" + area, name);
		}

		public static void Write(int area, bool append, string name, byte[] data)
		{
			string path = GetPath(area, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream fs = new FileStream(path, append ? FileMode.Append : FileMode.Create))
			{
				fs.Write(data, 0, data.Length);
			}
		}
	}
}
