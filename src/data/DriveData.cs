/*
 * Holds one drive type's name texts and per-spec corrections from a tab-separated row, plus
 * whether the player has found it. NewGame resets it to unfound and finds it immediately if the
 * init flag is set. Find turns an unfound drive into a found one and posts a popup. Only state_
 * and new_ are saved.
 */
namespace data
{
	using AppData      = main.AppData;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** 駆動方式 */
	public class DriveData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;

		private static AppData apdat_;

		public string	name_;
		public string	engine_;
		public string	drive_;
		/** 車体性能（CarData.SPECK_*）ごとの補正 */
		public int[]	effect_;
		public string	explain_;

		public int		state_;
		public bool		new_;

		public DriveData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_			= JInteger.ParseInt(tmp[pp++]);
			name_		= tmp[pp++];
			engine_		= tmp[pp++];
			drive_		= tmp[pp++];
			int[] effect = AppData.GetIntArray(tmp[pp++]);
			explain_	= tmp[pp++];
			flag_		= JInteger.ParseInt(tmp[pp++]);

			// effect_ always has CarData.SPECK_END entries; extra column values are dropped and
			// missing ones stay 0.
			effect_ = new int[CarData.SPECK_END];
			System.Array.Copy(effect, 0, effect_, 0, System.Math.Min(effect.Length, effect_.Length));
		}

		public override void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}
		}

		public void ChangeState(int state)
		{
			// new_ is set only on the move from unfound to found.
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}
			state_ = state;
		}

		/** 駆動方式を獲得する */
		public form.SubForm Find()
		{
			// An already found drive returns without a message, so repeated calls post one popup
			// at most.
			if (state_ != STATE_UNFINDED)
			{
				return null;
			}
			ChangeState(STATE_FINDED);
			apdat_.AddPopupMessage(0, main.MyFormBase.LT("获得了<0>的驱动方式。", name_));
			return null;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}
	}
}
