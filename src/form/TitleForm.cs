/*
 * Runs the title menu, which offers a new game and, when save data exists, a continue entry, then
 * hands control to the game form. Update first pushes the terms sub form until its flag in the
 * system save equals 1. It then handles the result of whichever sub form it last pushed (save menu
 * or team registration) before it reads any keys. Those two sub forms are kept in fields so that a
 * later Update can read their result_. Each field is cleared before its result is acted on, so
 * each result is handled once.
 */
namespace form
{
	using game;
	using java.util;
	using kairo.unity.surface;
	using kairo.unity.ui;
	using main;

	/// <summary>
	/// タイトル画面: 新しく始める / 続きから
	/// </summary>
	public class TitleForm : MyFormBase
	{
		/// <summary>
		/// The menu index is also the draw order in Draw, so MENU_NEW is the first box and
		/// MENU_CONTINUE the second.
		/// </summary>
		private const int MENU_NEW = 0;
		private const int MENU_CONTINUE = 1;
		/// <summary>
		/// Touch areas are registered as TOUCH_MENU | index, and the touch handlers mask with
		/// 0x7FFF0000 to recognise them. For example, item 1 registers 131073, and 131073 &amp;
		/// 0x7FFF0000 = 131072, which matches.
		/// </summary>
		private const int TOUCH_MENU = 131072;

		private int select_;
		private bool existSave_;
		private SubForm makeTeam_;
		private SubForm saveMenu_;

		public TitleForm() : base(1)
		{
		}

		public override bool Init()
		{
			existSave_ = apdat_.ExistSaveData();
			// The cursor starts on continue when a save exists, otherwise on the only entry.
			select_ = existSave_ ? MENU_CONTINUE : MENU_NEW;
			makeTeam_ = null;
			saveMenu_ = null;
			SetSoftLabel(null, null, null, null);
			return true;
		}

		public override bool Resume()
		{
			SetSoftLabel(null, null, null, null);
			return true;
		}

		public override bool Update()
		{
			loopCounter_++;
			// This check runs before any other handling, so no menu input is read until the flag
			// is set.
			if (apdat_.sysSave_.ints[23] != 1)
			{
				// 利用規約 (同意するまで閉じません)
				return Push(new SubForm(SubForm.TYPE_KIYAKU));
			}
			if (saveMenu_ != null)
			{
				// セーブメニュー: 0 続きから / 1 最初から (上書き) / 2 削除
				int result = saveMenu_.result_;
				saveMenu_ = null;
				if (result == 0)
				{
					return Continue();
				}
				if (result == 1)
				{
					return StartNewGame();
				}
				// After the record is deleted the menu shrinks to one entry, so the cursor is
				// moved back to new game to stay inside it.
				if (result == 2)
				{
					AppData.DeleteRecord(AppData.GAME_RECORD);
					existSave_ = false;
					select_ = MENU_NEW;
				}
				return true;
			}
			if (makeTeam_ != null)
			{
				// チーム登録画面が閉じた
				bool created = makeTeam_.result_ == 1 && apdat_.save_ != null && apdat_.owner_ != null;
				makeTeam_ = null;
				if (created)
				{
					apdat_.SaveGame();
					return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
				}
				existSave_ = apdat_.ExistSaveData();
				return true;
			}
			// The menu wraps around. With two entries, pressing up on 0 gives (0 - 1 + 2) % 2 = 1.
			// With one entry, select_ always stays 0.
			int menuNum = existSave_ ? 2 : 1;
			if (canvas_.CheckKeyRepeat(KEY_UP))
			{
				select_ = (select_ - 1 + menuNum) % menuNum;
			}
			if (canvas_.CheckKeyRepeat(KEY_DOWN))
			{
				select_ = (select_ + 1) % menuNum;
			}
			if (canvas_.CheckKeyPulse(KEY_CENTER))
			{
				if (select_ == MENU_NEW)
				{
					// When a save already exists, a new game goes through the save menu so the
					// player picks overwrite or delete first.
					if (existSave_)
					{
						saveMenu_ = new SubForm(SubForm.TYPE_SAVE_MENU);
						return Push(saveMenu_);
					}
					return StartNewGame();
				}
				if (select_ == MENU_CONTINUE && existSave_)
				{
					return Continue();
				}
			}
			return true;
		}

		private bool Continue()
		{
			// If loading fails, the continue entry is dropped and the cursor reset, so later Draw
			// calls show only new game. Control stays on this form.
			if (!apdat_.LoadGame())
			{
				existSave_ = false;
				select_ = MENU_NEW;
				return Push(LT("读取存档失败了。"));
			}
			return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
		}

		/// <summary>
		/// チーム登録画面を開きます。チームの色ごとに最初の車を並べます
		/// </summary>
		private bool StartNewGame()
		{
			// Builds one Human per team colour, each with colour index i, as the choices for the
			// team registration sub form.
			Vector humans = new Vector();
			for (int i = 0; i < AppData.TEAMCOLOR_NAME.Length; i++)
			{
				Human human = new Human(1, 1000 + AppData.START_CAR);
				human.color_ = i;
				humans.AddElement(human);
			}
			makeTeam_ = new SubForm(SubForm.TYPE_MAKE_TEAM);
			makeTeam_.ary1_ = humans;
			makeTeam_.text_ = LT("新车队");
			return Push(makeTeam_);
		}

		public override void SetTouchValue(int type, int value)
		{
			if ((type & 0x7FFF0000) == TOUCH_MENU)
			{
				select_ = value;
			}
		}

		public override int GetTouchValue(int type, int index)
		{
			if ((type & 0x7FFF0000) == TOUCH_MENU)
			{
				return select_;
			}
			return base.GetTouchValue(type, index);
		}

		public override void Draw(Graphics g)
		{
			int width = view_.GetGameWidth();
			int height = view_.GetGameHeight();
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.FillRect(0, 0, width, height);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.PushFont(24);
			g.DrawString(LT("赛车队经营"), width / 2, 60, 2);
			g.PopFont();

			string[] menus = existSave_ ? new string[] { LT("新游戏"), LT("继续游戏") } : new string[] { LT("新游戏") };
			int menuW = 120;
			int menuH = 24;
			// The boxes are 120 by 24, centred, and start at y = 130 with a 32-pixel step, so the
			// second box is drawn at y = 162.
			int y = 130;
			for (int i = 0; i < menus.Length; i++)
			{
				int x = (width - menuW) / 2;
				bool selected = (select_ == i);
				g.SetColor(selected ? AppData.COLOR_SELECT_BG : Graphics.GetColorOfRGB(255, 255, 255));
				g.FillRect(x, y, menuW, menuH);
				g.SetColor(AppData.COLOR_LINE);
				g.DrawRect(x, y, menuW - 1, menuH - 1);
				g.SetColor(selected ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
				g.DrawString(menus[i], width / 2, y + 6, 2);
				surface.GameView.AddTouch(g, 2, x, y, menuW, menuH, TOUCH_MENU | i, TouchOption.Create(258));
				y += menuH + 8;
			}
			// The prompt blinks: while loopCounter_ / 20 is even (counter 0 to 19, 40 to 59, and
			// so on) it is drawn, otherwise it is hidden.
			if ((loopCounter_ / 20) % 2 == 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(LT("请选择"), width / 2, height - 30, 2);
			}
		}
	}
}
