// Stand-in for the platform's text input panel: there is no keyboard, so the panel closes with its text unchanged.
using System;
using kairo.unity.ui;

namespace system.panel
{
	public class InputPanel
	{
		private readonly string title_;
		private readonly string text_;
		private readonly int max_;

		public InputPanel(string title, string text, int max, int mode, string caption)
		{
			title_ = title;
			text_ = text;
			max_ = max;
		}

		public void Show(Canvas canvas, Action<string> done)
		{
			done(text_);
		}
	}
}
