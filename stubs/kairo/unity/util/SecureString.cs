// Stand-in for the engine's guarded string holder (kept as is in memory here).
namespace kairo.unity.util
{
	public class SecureString
	{
		private readonly string value_;

		public SecureString(string value)
		{
			value_ = value;
		}

		public static string ToString(SecureString s)
		{
			return s == null ? null : s.value_;
		}
	}
}
