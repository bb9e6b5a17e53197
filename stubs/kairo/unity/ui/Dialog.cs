// Stand-in for the platform's modal message box: prints its text; no one answers it, so Show answers OK, or No to a yes/no question.
using System;

namespace kairo.unity.ui
{
	public class UIException : Exception
	{
		private readonly int status_;

		public UIException(string message, int status) : base(message)
		{
			status_ = status;
		}

		public int GetStatus()
		{
			return status_;
		}
	}

	public class Dialog
	{
		// type 0: OK; type 3: yes / no.
		public const int BUTTON_OK = 1;
		public const int BUTTON_NO = 16;

		private readonly int type_;
		private readonly string title_;
		private string text_;

		public Dialog(int type, string title)
		{
			type_ = type;
			title_ = title;
		}

		public void SetText(string text)
		{
			text_ = text;
		}

		public int Show()
		{
			Console.WriteLine("dialog: " + title_ + ": " + text_);
			return type_ == 3 ? BUTTON_NO : BUTTON_OK;
		}
	}
}
