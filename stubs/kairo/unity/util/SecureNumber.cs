// Stand-in for the engine's guarded number holder (kept as is in memory here).
using System.Globalization;

namespace kairo.unity.util
{
	public class SecureNumber
	{
		private readonly long value_;

		public SecureNumber(long value)
		{
			value_ = value;
		}

		public static explicit operator long(SecureNumber n)
		{
			return n.value_;
		}

		public static explicit operator int(SecureNumber n)
		{
			return (int)n.value_;
		}

		public override string ToString()
		{
			return value_.ToString(CultureInfo.InvariantCulture);
		}
	}
}
