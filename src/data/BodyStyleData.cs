/*
 * Represents one body style. The caller supplies the id, and Load reads name_, omit_, icon_,
 * masterly_, explain_ and flag_ in that order from a tab-separated row. Only gradeLimit_ changes
 * during play and is written to the save stream.
 */
using java.io;
using kairo.unity.util;
using main;

namespace data {
	public class BodyStyleData : BaseData
	{
		
		public const int ID_GT = 0;
		public const int ID_SPORTS = 1;
		public const int ID_RACING = 2;
		public const int ID_RALLY = 3;
		
		private static AppData apdat_;
		
		public string name_;
		public string omit_;
		public int icon_;
		public int masterly_;
		public string explain_;
		
		public int gradeLimit_;
		
		public BodyStyleData (int id, string src)
		{
			this.id_ = id;
			Load (src);
		}
		
		public override void NewGame ()
		{
			// A new game clears the grade limit before any load sets it.
			gradeLimit_ = 0;
		}
		
		public void Load (string src)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance ();
			}

			int n = 0;
			string[] items = kairo.unity.util.StringUtil.Split (src, "\t");
			name_ = items [n ++];
			omit_ = items [n ++];
			icon_ = java.lang.JInteger.ParseInt (items [n ++]);
			masterly_ = java.lang.JInteger.ParseInt (items [n ++]);
			explain_ = items [n ++];
			flag_ = java.lang.JInteger.ParseInt (items [n ++]);
		}
		
		public override void Serialize (OutputStream os)
		{
			// Saved as a 16-bit short, so a gradeLimit_ outside -32768 to 32767 wraps on the cast
			// and reads back different.
			StreamUtil.WriteShort (os, (short) gradeLimit_);
		}
		
		public override void Deserialize (InputStream @is)
		{
			gradeLimit_ = StreamUtil.ReadShort (@is);
		}
	}
}
