/*
 * Represents one bonus read from a tab-separated row. NewGame sizes the per-level arrays from
 * levelMax_, picks a value for each level from distributed_, and precomputes each level's power
 * increment. Deserialize restores the picks and setup flags. The value is the sum of power over
 * the levels that are switched on. NewGame must run before Deserialize or SetAub, because both use
 * the arrays it allocates.
 */
using java.io;
using java.lang;
using kairo.unity.graph;
using kairo.unity.util;
using main;

namespace data {
	public class AubBonusData : BaseData
	{
		
		public const int ID_SPEED	= 0;
		public const int ID_ACCEL	= 1;
		public const int ID_CURVE	= 2;
		public const int ID_BOOST	= 3;
		public const int ID_AERO	= 4;
		public const int ID_SDASH	= 5;

		public const int ID_FACILITY = 6;
		
		private static AppData apdat_;
		
		public string name_;
		public int icon_;
		public int levelMax_;
		public int valueMax_;
		public int[] distributed_;
		public string explain_;
		public bool[] setup_;
		public int[] aubs_;
		public float[] power_;
		public float value_;
		
		public AubBonusData (string src)
		{
			Load (src);
		}
		
		public override void NewGame ()
		{
			aubs_ = new int[levelMax_];
			setup_ = new bool [levelMax_];
			power_ = new float[levelMax_];
			
			// The picks are made between a Randomize call with id_ and a second call with the
			// value that first call returned.
			long seed = Util.Randomize (id_);
			for (int i = 0; i < aubs_.Length; i ++) {
				aubs_ [i] = Util.RandomChoice (distributed_);
			}
			Util.Randomize (seed);
			
			// With valueMax_ = 100 this gives the band ends v = {35, 65, 85, 100}.
			int[] p = {35, 65, 85, 100};
			float[] v = new float[p.Length];
			for (int i = 0;i < v.Length;i ++) {
				v[i] = (float)valueMax_ * p[i] / 100;
			}
			
			// Each of the 4 bands gets rp = 4 eased steps, so 16 power entries are written.
			// levelMax_ must therefore be at least 16, and any entries beyond 16 stay 0.
			int rp = 4;
			float pv = 0;
			int index = 0;
			for (int i = 0;i < v.Length;i ++) {
				float vs = (i == 0) ? 0 : v[i - 1];
				float ve = v[i];
				for (int s = 0;s < rp;s ++) {
					float vv = Graph.Easing(vs, ve, rp, s + 1, 0);
					// Each entry is the rise over the previous eased value, truncated to one
					// decimal. The 0.01 is added so that a rise of 2.19 becomes 2.2. pv keeps the
					// untruncated value, so the rounding does not build up across steps.
					power_ [index] = (int)((vv - pv + 0.01f) * 10) / 10.0f;
					pv = vv;
					index ++;
				}
			}
			
			value_ = 0;
		}
		
		public void Load (string src)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance ();
			}

			int n = 0;
			string[] items = kairo.unity.util.StringUtil.Split (src, "\t");
			id_ = JInteger.ParseInt (items [n ++]);
			name_ = items [n ++];
			icon_ = JInteger.ParseInt (items [n ++]);
			levelMax_ = JInteger.ParseInt (items [n ++]);
			valueMax_ = JInteger.ParseInt (items [n ++]);
			distributed_ = Util.GetIntArray (items [n ++]);
			explain_ = items [n ++];
			flag_ = JInteger.ParseInt (items [n ++]);
		}
		
		public override void Serialize (OutputStream stream)
		{
			StreamUtil.WriteInt (stream, levelMax_);
			for (int i = 0;i < aubs_.Length;i ++) {
				StreamUtil.WriteInt (stream, aubs_ [i]);
				StreamUtil.WriteBoolean (stream, setup_ [i]);
			}
		}
		
		/// <summary>
		/// Reads as many pairs as were saved but keeps only those that fit aubs_. Levels beyond the
		/// saved count keep their NewGame values.
		/// </summary>
		public override void Deserialize (InputStream stream)
		{
			int nn = StreamUtil.ReadInt (stream);
			for (int i = 0;i < nn;i ++) {
				int n = StreamUtil.ReadInt (stream);
				bool b = StreamUtil.ReadBoolean (stream);
				if (i < aubs_.Length) {
					aubs_ [i] = n;
					setup_ [i] = b;
				}
			}
			UpdateValue ();
		}
		
		public float GetValue ()
		{
			return value_;
		}
		
		private void UpdateValue ()
		{
			value_ = 0;
			for (int i = 0; i < setup_.Length; i ++) {
				if (setup_ [i]) {
					value_ += power_ [i];
				}
			}
		}
		
		public void SetAub (int index, bool on)
		{
			setup_ [index] = on;
			UpdateValue ();
		}
	}
}
