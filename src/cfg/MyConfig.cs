/*
 * Holds the build's static settings and fixed margins. Static field initializers run in text order
 * when the class is first used, so flags derived from DEBUG and PTW take the values those fields
 * were given at that time. Assigning DEBUG at runtime does not change these flags.
 */
using kairo.common.cfg;

namespace cfg {
	public class MyConfig : Config
	{
		/// <summary>
		/// FX = (720 - 712) / 2 = 4, so the fill rectangle moves 4 left and gets 8 wider, centred
		/// on the original.
		/// </summary>
		private const int FX = (720 - 712) / 2;
		/// <summary>
		/// FY = (436 - 434) / 2 = 1, giving an offset of -1 and 2 extra height.
		/// </summary>
		private const int FY = (436 - 434) / 2;
		public const int fillMarginX = -FX;
		public const int fillMarginY = -FY;
		public const int fillMarginW = FX * 2;
		public const int fillMarginH = FY * 2;

		/// <summary>
		/// TX = (720 - 688) / 2 = 16 and TY = (436 - 420) / 2 = 8, so the touch area grows by 16 on
		/// each side horizontally and 8 on each side vertically.
		/// </summary>
		private const int TX = (720 - 688) / 2;
		private const int TY = (436 - 420) / 2;
		public const int touchMarginX = -TX;
		public const int touchMarginY = -TY;
		public const int touchMarginW = TX * 2;
		public const int touchMarginH = TY * 2;

		/**
		 * 端末パッケージ
		 **/
		public static int APPLI_TYPE = 3;

		/**
		 * デバッグ版 true 無効化
		 * リリース版 false
		 **/
		public static bool DEBUG 				= false;
		public static bool PTW 					= false;

		public static bool COUNT_ENABLE 	= (DEBUG) ? true : false;
		public static bool PRINT 				= (DEBUG) ? true : false;
		/// <summary>
		/// True only when DEBUG is on and PTW is off. PTW is declared above this line, so its value
		/// is already set here.
		/// </summary>
		public static bool USE_UNUSE_CHECK		= (DEBUG) ? (PTW==false) : false;

		public static int LANGUAGE				= 0;
		public static bool LOWDEPTH_TEST		= false;
		public static bool FULLSCREEN 			= false;
		public static int AD_SIZE 				= 0;
		public static bool LOCALIZE_FONT_SCALE 	= false;

		public static bool ICLOUD				= false;
		public static string BASE64_PUBLIC_KEY  = "YOUR_BASE64_PUBLIC_KEY";
		
		public static string AD_UNIT_ID			= "YOUR_AD_UNIT_ID";
		
		public static bool TRACE_URL			= (DEBUG) ? true : false;
		public static bool DEBUG_UID			= true;
		public static string UID				= "NULLGWDOCOMO";
		public static bool REGIST_ENABLE 		= true;
		public static bool TRIAL_VERSION 		= false;
		public static bool ADMOB_ENABLE			= true;
		public static bool DEBUG_CMD 			= (DEBUG) ? true : false;
		/// <summary>
		/// Both branches are false, so SHOW_DEBUG and SHOW_MEM stay off whatever DEBUG is.
		/// </summary>
		public static bool SHOW_DEBUG			= ((DEBUG) ? false : false);
		public static bool SHOW_FPS				= ((DEBUG) ? (PTW==false) : false);
		public static bool SHOW_MEM				= ((DEBUG) ? false : false);
		public static bool DEFENSE_DISABLE		= (DEBUG) ? true : false;
		public static bool AUTOSAVE_DISABLE 	= false;
		public static bool REVIEW_ENABLE		= false;
		public static bool RACESKIP_ENABLE		= false;
		public static bool UNITY_EDITOR			= false;
		public static int PID					= 132;
		public static string APPLI_NAME			= "Paddock2_ja";
		public static string OUTPUT_CSV_NAME	= "Grand Prix Story2";

		public static int SCREEN_WIDTH			= 240;
		public static int SCREEN_HEIGHT			= 240;
		public static int GAMESCREEN_WIDTH		= 240;
		public static int GAMESCREEN_HEIGHT		= 240;
	}
}
