/*
 * Plain data record of an id, a line, wait and hour values, a riding character, an interval, and
 * string and int arguments. The record is written to a stream and read back in a fixed field
 * order. Serialize and Deserialize must keep the same order: six ints, the string, then the argi
 * length followed by that many ints. A null argi_ is written as length 0 and reads back as an
 * empty array; a null args_ is written as an empty string.
 */
using kairo.unity.util;
using kairo;
using data;

using main;

namespace game
{
	public class DelayEvent
	{
		public int delayId_;

		public int line_;
		public int wait_;
		public int hour_;

		public int rideChara_;
		
		public int interval_;

		public string args_;
		public int[] argi_;

		/// <summary>
		/// delayId_, hour_ and rideChara_ use -1 as the unset value, and argi_ stays null.
		/// </summary>
		public DelayEvent()
		{
			this.delayId_ = -1;

			this.line_ = 0;
			this.wait_ = 0;
			this.hour_ = -1;

			this.rideChara_ = -1;

			this.args_ = string.Empty;
			this.interval_ = 0;
		}

		/// <summary>
		/// interval defaults to 20. argi is copied into a new array of the same length instead of
		/// being kept as given.
		/// </summary>
		public DelayEvent(int delayId, int line, int wait, int hour, int rideChara, string args, int[] argi, int interval = 20)
		{
			this.delayId_ = delayId;

			this.line_ = line;
			this.wait_ = wait;
			this.hour_ = hour;

			this.rideChara_ = rideChara;

			this.interval_ = interval;

			this.args_ = args;
			this.argi_ = null;
			if(argi != null) {
				this.argi_ = new int[argi.Length];
				java.lang.JSystem.Arraycopy(argi, 0, this.argi_, 0, argi_.Length);
			}
		}

		public void Serialize(java.io.OutputStream stream)
		{
			StreamUtil.WriteInt(stream, this.delayId_);
			StreamUtil.WriteInt(stream, this.line_);
			StreamUtil.WriteInt(stream, this.wait_);
			StreamUtil.WriteInt(stream, this.hour_);
			StreamUtil.WriteInt(stream, this.rideChara_);
			StreamUtil.WriteInt(stream, this.interval_);
			StreamUtil.WriteString(stream, this.args_ == null ? string.Empty : this.args_);
			if(argi_ == null) {
				StreamUtil.WriteInt(stream, 0);
			}
			else {
				StreamUtil.WriteInt(stream, this.argi_.Length);
				for(int t=0; t<argi_.Length; t++) {
					StreamUtil.WriteInt(stream, this.argi_[t]);
				}
			}
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.delayId_ = StreamUtil.ReadInt(stream);
			this.line_ = StreamUtil.ReadInt(stream);
			this.wait_ = StreamUtil.ReadInt(stream);
			this.hour_ = StreamUtil.ReadInt(stream);
			this.rideChara_ = StreamUtil.ReadInt(stream);
			this.interval_ = StreamUtil.ReadInt(stream);
			this.args_ = StreamUtil.ReadString(stream);
			// The length prefix decides how many ints follow, so it must match what Serialize
			// wrote.
			this.argi_ = new int[StreamUtil.ReadInt(stream)];
			
			for(int t=0; t<this.argi_.Length; t++) {
				this.argi_[t] = StreamUtil.ReadInt(stream);
			}
		}
	}
}
