/*
 * Startup loads data, builds the title, game and race forms and shows the title; each frame then
 * runs the form manager and draws toasts on top.
 */
namespace main
{
	using form;
	using kairo.unity.form;
	using kairo.unity.sound;

	/// <summary>
	/// ゲームの起動: データを読み、タイトル・工場・レースの画面を作ってタイトルを表示します
	/// </summary>
	public class Main
	{
		/// <summary>
		/// Shared by all instances and read through GetJingle.
		/// </summary>
		private static SoundBase jingle_;
		private static int jingleWait_;

		public Main()
		{
			AppData apdat = AppData.GetInstance();
			apdat.LoadData();
			apdat.frmTitle_ = new TitleForm();
			apdat.frmGame_ = new GameForm();
			apdat.frmRace_ = new RaceForm();
			FormManager.GetInstance().ChangeCurrentForm(apdat.frmTitle_, true);
		}

		/// <summary>
		/// 1フレーム分、画面を動かして描きます
		/// </summary>
		public void Frame(kairo.unity.ui.Graphics g)
		{
			// The jingle stays reported for wait frames: after SetJingle(s, 3) it is cleared on
			// the third Frame call.
			if (jingle_ != null && --jingleWait_ <= 0)
			{
				jingle_ = null;
			}
			FormManager.GetInstance().Frame(g);
			game.ui.Toast.Draw(g);
		}

		/// <summary>
		/// 鳴っているジングル (wait フレームの間)
		/// </summary>
		public static SoundBase GetJingle()
		{
			return jingle_;
		}

		public static void SetJingle(SoundBase jingle, int wait)
		{
			jingle_ = jingle;
			jingleWait_ = wait;
		}
	}
}
