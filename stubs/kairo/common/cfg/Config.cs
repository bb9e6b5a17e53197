// Stand-in for the engine's settings; the values agree with cfg.MyConfig, which derives from it.
namespace kairo.common.cfg
{
	public class Config
	{
		public static int APPLI_TYPE = 3;
		// DEBUG and PTW are the game's own settings (cfg.MyConfig): read from it, so that a build with MyConfig changed
		// is a debug build; PRINT and DEBUG_CMD follow DEBUG as MyConfig derives them.
		private static readonly System.Type game_ = System.Type.GetType("cfg.MyConfig, Program");
		public static bool DEBUG { get { return Setting("DEBUG"); } }
		public static bool PTW { get { return Setting("PTW"); } }
		public static bool PRINT { get { return DEBUG; } }
		public static bool DEBUG_CMD { get { return DEBUG; } }
		public static bool TRIAL_VERSION = false;
		public static bool ADMOB_ENABLE = true;
		public static bool UNITY_EDITOR = false;
		public static int PID = 132;

		// the maker's site and the save upload address: pages open in a browser (printed), uploads go to the
		// game server stand-in on this machine (see system.Http).
		public static string URL_SITE = "http://studio.example/";
		public static string URL_SP = "http://studio.example/sp?pid=" + PID;

		private static bool Setting(string name)
		{
			return game_ != null && (bool)game_.GetField(name).GetValue(null);
		}
	}
}
