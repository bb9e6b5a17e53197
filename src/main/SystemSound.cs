namespace main
{
	/// <summary>
	/// 決まった場面で鳴らす音とその表示の番号。
	/// </summary>
	public static class SystemSound
	{
		/// <summary>レベルアップの効果音（resSound_.sound の番号）</summary>
		public const int SE_LEVEL_UP = 7;
		/// <summary>レベルアップの短いジングル</summary>
		public const int JIN_LVUP_S = 5;
		/// <summary>「タッチして次へ」の表示（resCom_.seb の番号）</summary>
		public const int SEB_TOUCH_TO_NEXT = 4;
	}
}
