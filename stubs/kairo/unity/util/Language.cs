// Stand-in for the engine's localisation: the game's strings are already in the shown language (Chinese).
namespace kairo.unity.util
{
	public class Language
	{
		private const int JAPANESE = 0;
		private const int ENGLISH = 1;
		private const int CHINESE = 2;

		private static int language_ = CHINESE;

		public static bool Japanese()
		{
			return language_ == JAPANESE;
		}

		public static bool English()
		{
			return language_ == ENGLISH;
		}

		/// The text as given, with the tab-separated args in its <0>, <1>, ... places.
		public static string LT(string text, string args)
		{
			return StringUtil.Replace(text, args);
		}
	}
}
