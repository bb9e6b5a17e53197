/*
 * Holds one part feature parsed from a tab-separated line, with a name, ratio, value and
 * description, and tracks whether the player has found it. NewGame resets the record to unfound
 * and then finds it if FLAG_INIT_FIND is set, which also marks it new. The state is saved as a
 * single byte followed by the new_ flag, and must be read back in that order.
 */
namespace data
{
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using AppData      = main.AppData;
	using ArrayUtil    = kairo.unity.util.ArrayUtil;
	using Language     = kairo.unity.util.Language;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;
	
	public class PartsFeatureData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);

		public const int STATE_UNFINDED	= 0;
		public const int STATE_FINDED	= 1;	

		public const int ID_CHARM	= 0;
		public const int ID_ECO		= 1;
		public const int ID_EXP		= 2;
		public const int ID_PRIZE	= 3;

		private static AppData apdat_;

		public string name_;
		public int ratio_;
		public int value_;
		public string explain_;
		public int state_;
		public bool new_;
		
		public PartsFeatureData(int id, string src)
		{
			// Load overwrites this id with the first column of the source line.
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }
			
			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");
			
			// These columns use int.Parse, but the flag column uses JInteger.ParseInt.
			id_								= int.Parse(tmp[pp++]);
			name_							= tmp[pp++];
			ratio_							= int.Parse(tmp[pp++]);
			value_							= int.Parse(tmp[pp++]);
			explain_						= tmp[pp++];
			flag_							= java.lang.JInteger.ParseInt(tmp[pp++]);
		}

		public void ChangeState(int state)
		{
			// new_ is set only on the move from unfound to found, so calling it again with the
			// same state changes nothing.
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}

			state_ = state;
		}

		public override void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;

			// state_ is already unfound at this point, so this call leaves new_ false. Only the
			// FINDED call that follows can set new_.
			ChangeState(STATE_UNFINDED);
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}

		public override void Serialize(OutputStream os)
		{
			// The state is written as an sbyte, so it keeps the values 0 and 1 that the STATE_
			// constants use.
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}
	}
}
