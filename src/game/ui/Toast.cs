using System.Collections.Generic;
using kairo.unity.ui;

namespace game.ui
{
	/// <summary>
	/// Short notices shown over the screen for a while, newest at the bottom.
	/// </summary>
	public static class Toast
	{
		private const int SHOW_FRAMES = 60;
		private const int MAX = 4;

		private class Message
		{
			public string text_;
			public int color_;
			public int frame_;
		}

		private static List<Message> messages_ = new List<Message>();

		public static void Add(string text)
		{
			Add(text, Graphics.GetColorOfRGB(255, 255, 255));
		}

		public static void Add(string text, int color)
		{
			Message m = new Message();
			m.text_ = text;
			m.color_ = color;
			m.frame_ = 0;
			messages_.Add(m);
			while (messages_.Count > MAX)
			{
				messages_.RemoveAt(0);
			}
		}

		/// <summary>Draws the notices over everything (once a frame, after the forms) and ages them.</summary>
		public static void Draw(Graphics g)
		{
			int y = surface.GameView.GetInstance().GetGameHeight() - 40 - (messages_.Count - 1) * 14;
			int x = surface.GameView.GetInstance().GetGameWidth() / 2;
			for (int i = 0; i < messages_.Count; i++)
			{
				Message m = messages_[i];
				g.SetColor(0, 0, 0, 160);
				g.FillRect(0, y - 1, surface.GameView.GetInstance().GetGameWidth(), 13);
				g.SetColor(m.color_);
				g.DrawString(m.text_, x, y, 2);
				m.frame_++;
				y += 14;
			}
			messages_.RemoveAll(m => m.frame_ >= SHOW_FRAMES);
		}
	}
}
