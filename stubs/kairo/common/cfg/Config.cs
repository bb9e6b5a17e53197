// Stand-in for the engine's settings; the values agree with cfg.MyConfig, which derives from it.
namespace kairo.common.cfg
{
	public class Config
	{
		public static int APPLI_TYPE = 3;
		public static bool DEBUG = false;
		public static bool PTW = false;
		public static bool PRINT = (DEBUG) ? true : false;
		public static bool DEBUG_CMD = (DEBUG) ? true : false;
		public static bool TRIAL_VERSION = false;
		public static bool ADMOB_ENABLE = true;
		public static bool UNITY_EDITOR = false;
		public static int PID = 132;

		// the maker's site and the save upload address: pages open in a browser (printed), uploads go to the
		// game server stand-in on this machine (see system.Http).
		public static string URL_SITE = "http://studio.example/";
		public static string URL_SP = "http://studio.example/sp?pid=" + PID;
	}
}
