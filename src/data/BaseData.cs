/*
 * Base record with an id and bit flags, plus virtual hooks for new-game setup, save and load.
 */
using java.io;

namespace data
{
	public class BaseData
	{
		public int id_;
		public int flag_;
		
		public BaseData ()
		{
		}
		
		public bool Check (int bit)
		{
			// True when any bit of the mask is set; flag_ 5 with bit 4 gives true.
			return ! ((flag_ & bit) == 0);
		}
		
		public virtual int GetTiming ()
		{
			return 0;
		}
		
		public virtual bool CheckTerm ()
		{
			return false;
		}
		
		public virtual bool CheckNotFind ()
		{
			return false;
		}
		
		public virtual void NewGame ()
		{
		}
		
		public virtual void Deserialize (InputStream stream)
		{
		}
		
		public virtual void Serialize (OutputStream os)
		{
		}
	}
}
