/*
 * Draw paints the whole game area white with one centered line of text. Update pops the form when
 * SELECT pulses or when soft label 3 is pressed; that is the only label Init sets.
 */
using kairo.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// システムメニュー（PTW 版だけの項目 34）から開く画面：案内を出し、決定か戻るで閉じる。
	/// </summary>
	public class SpForm : MyFormBase
	{
		public SpForm() : base(7)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(null, AppData.softLabels_[3], null, null);
			return true;
		}

		public override bool Update()
		{
			if (canvas_.CheckKeyPulse(KEY_SELECT) || apdat_.IsPushSoftLabel(3))
				return Pop();
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LT("详细情报请访问官方网站。"), view_.GetGameWidth() / 2, view_.GetGameHeight() / 2, 2);
			// Registers one touch area covering the whole screen, carrying KEY_SELECT through
			// TouchOption; this is the key Update checks.
			surface.GameView.AddTouch(g, 0, 0, 0, view_.GetGameWidth(), view_.GetGameHeight(), 0, kairo.unity.surface.TouchOption.Create().Keys(KEY_SELECT));
		}
	}
}
