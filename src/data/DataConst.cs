namespace data
{
	/** 決まった役のキャラのID */
	public enum CHARA
	{
		/** 部品ショップの店員 */
		SNIPER = 6,
	}

	/** セーブデータ（save_.ints）の番号 */
	public enum ISV
	{
		/** チームのランク */
		TEAM_RANK = 53,
	}

	/** ポップアップの表示 */
	public static class POPUPACTION
	{
		/** 入荷のアイコン（ItemData の入荷と同じ） */
		public const int ICON_PARTS = 44;
	}
}
