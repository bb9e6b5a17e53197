/*
 * Holds SubForm's key and soft-label numbers, the step numbers for one multi-step process, other
 * names for existing screen-type numbers, and three small helpers: a way to reach the current
 * application, a packer for touch values and a date comparison.
 */
using kairo.unity.ui;

namespace form
{
	/// <summary>
	/// 名前だけ使われていて、どこにも置かれていなかった SubForm の定数と小さな道具。
	/// </summary>
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// 次へ進むキー（決定）
		private const int TOUCH_TO_NEXT = KEY_SELECT;
		/// 左右の選択キー
		private const int SELECT_LEFT = KEY_LEFT;
		private const int SELECT_RIGHT = KEY_RIGHT;
		/// 閉じるソフトキー（AppData.softLabels_ の番号）
		private const int SOFT_LABEL_IDX_EXIT = 3;

		/// ﾁﾝﾄﾞﾝ屋の手順（processStep_）
		private const int STEP_CHINDON_START = 0;
		private const int STEP_CHINDON_START_SELECT = 1;
		private const int STEP_CHINDON_START_APP = 2;

		/// 開かれることのない画面の種類（TYPE_END より後）
		public const int TYPE_RANKUP_FINISH = TYPE_END + 1;
		/// 出場登録（TYPE_ENTRY_MACHINE）の別名：TYPE_RACE_READY と同じ画面
		public const int TYPE_LVUP_RACE_READY = TYPE_ENTRY_MACHINE;
		/// 開発の担当者選び（実験・試走）と設計・実験・試走の演出：Update の振り分けで TYPE_DESIGNER_SELECT / TYPE_DESIGN と同じ処理に並ぶ番号
		public const int TYPE_CHANGE_COLOR = TYPE_EXPERIMENTER_SELECT;
		public const int TYPE_CHANGE_MARK = TYPE_TESTER_SELECT;
		public const int TYPE_CREATE_COLOR = TYPE_DESIGN;
		public const int TYPE_CREATE_MARK = TYPE_EXPERIMENT;
		public const int TYPE_EQUIP_MARK = TYPE_TEST;

		/// <summary>
		/// Calls IApplication.GetCurrentApp() on every read and keeps no copy, so it always
		/// reflects whichever application is current at that moment.
		/// </summary>
		private IApplication app_
		{
			get { return IApplication.GetCurrentApp(); }
		}

		/// タッチの値：上位 16 ビットが種類、下位 16 ビットが値
		private static int Tv(int type, int value)
		{
			// The type is masked rather than shifted, so it must already sit in the upper 16 bits;
			// for example Tv(0x20000, 5) gives 0x20005, or 131077.
			return (int)(type & 0xFFFF0000L) | (value & 0xFFFF);
		}

		/// 日付の比較（x が後なら正）
		private static long DateCompare(long x, long y)
		{
			// Only the sign is meant to be read; for example DateCompare(10, 7) is 3, meaning x is
			// later.
			return x - y;
		}
	}
}
