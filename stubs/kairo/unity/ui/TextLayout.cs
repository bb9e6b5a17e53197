// Stand-in for the engine's text layout (colour tags, line breaks, wrapping, letter-by-letter display); draws through Graphics.
using System;
using System.Collections.Generic;
using kairo.unity.ui;

namespace kairo.unity.ui
{
	/// <summary>
	/// 文章のレイアウト：&lt;co=r,g,b&gt;…&lt;/co&gt; の色、改行（\n と &lt;br&gt;）、枠の幅での折り返し、
	/// 一文字ずつの表示（SetSpeed / Frame）を扱う。
	/// </summary>
	public class TextLayout
	{
		private class Piece
		{
			public string text_;
			public int color_;	// -1 = 既定色
			public int start_;	// 文章全体の中での先頭の文字番号
		}

		private string text_ = "";
		private List<List<Piece>> lines_ = new List<List<Piece>>();
		private int length_;
		private float width_ = 240f;
		private float height_ = 320f;
		private int speed_;
		private float shown_;
		private int lineSpace_;
		private int color_ = Graphics.GetColorOfRGB(0, 0, 0);
		private int fontSize_ = -1;
		private int anchor_;
		private bool wrap_ = true;
		private bool clip_ = true;
		private Graphics layoutGraphics_;

		public TextLayout()
		{
		}

		public TextLayout(bool wrap, bool clip)
		{
			wrap_ = wrap;
			clip_ = clip;
		}

		public void SetText(string text)
		{
			text_ = RemovePositionTag(text ?? "");
			shown_ = speed_ > 0 ? 0 : int.MaxValue;
			layoutGraphics_ = null;
			lines_.Clear();
		}

		public void SetSize(float width, float height)
		{
			width_ = width;
			height_ = height;
			layoutGraphics_ = null;
		}

		/// 1000 で 1 フレームに 1 文字
		public void SetSpeed(int speed)
		{
			speed_ = speed;
			if (speed_ > 0 && shown_ >= int.MaxValue)
				shown_ = 0;
		}

		public void SetLineSpace(int space) { lineSpace_ = space; }

		public void SetColor(int color) { color_ = color; }

		public void SetFontSize(int size)
		{
			fontSize_ = size;
			layoutGraphics_ = null;
		}

		public void SetAnchor(int anchor) { anchor_ = anchor; }

		/// 残りの文字をすべて表示する
		public void Flush() { shown_ = int.MaxValue; }

		/// 1 フレーム分だけ文字送りを進める
		public void Frame()
		{
			if (shown_ < int.MaxValue)
				shown_ += speed_ > 0 ? speed_ / 1000f : int.MaxValue;
		}

		public bool IsEnd()
		{
			Layout(null);
			return shown_ >= length_;
		}

		public int GetLineHeight()
		{
			return fontSize_ > 0 ? fontSize_ : 12;
		}

		public int GetLineStep()
		{
			return GetLineHeight() + lineSpace_;
		}

		/// 文章全体の高さ
		public int GetHeight()
		{
			Layout(null);
			return lines_.Count * GetLineStep();
		}

		/// 表示済みの文字までの高さ
		public int GetRenderingHeight()
		{
			Layout(null);
			int count = 0;
			for (int i = 0; i < lines_.Count; i++)
			{
				List<Piece> line = lines_[i];
				if (line.Count > 0 && line[0].start_ >= shown_ && i > 0)
					break;
				count++;
			}
			return count * GetLineStep();
		}

		public void Draw(Graphics g, float x, float y)
		{
			Draw(g, x, y, 0);
		}

		public void Draw(Graphics g, float x, float y, int scroll)
		{
			if (fontSize_ > 0)
				g.PushFont(fontSize_);
			Layout(g);
			if (clip_)
				g.PushClip(x, y, width_, height_);
			int step = GetLineStep();
			for (int i = 0; i < lines_.Count; i++)
			{
				float ly = y + i * step - scroll;
				if (clip_ && (ly + step < y || ly > y + height_))
					continue;
				DrawLine(g, lines_[i], x, ly, width_, anchor_, color_, (int)Math.Min(shown_, int.MaxValue));
			}
			if (clip_)
				g.PopClip();
			if (fontSize_ > 0)
				g.PopFont();
		}

		/// 枠の中に文章をまとめて描画する（space：行間、anchor：2 中央、4 右、32 上下中央、16 下）
		public static void Draw(Graphics g, string text, float x, float y, float width, float height, int color, int space, int anchor)
		{
			TextLayout lay = new TextLayout(true, false);
			lay.SetSize(width, height);
			lay.SetLineSpace(space);
			lay.SetColor(color);
			lay.SetText(text);
			lay.Layout(g);
			int h = lay.lines_.Count * lay.GetLineStep() - space;
			float top = y;
			if ((anchor & 32) != 0)
				top = y + (height - h) / 2;
			else if ((anchor & 16) != 0)
				top = y + height - h;
			for (int i = 0; i < lay.lines_.Count; i++)
				DrawLine(g, lay.lines_[i], x, top + i * lay.GetLineStep(), width, anchor, color, int.MaxValue);
		}

		public static string RemovePositionTag(string text)
		{
			if (text == null)
				return null;
			while (true)
			{
				int index = text.IndexOf("<po=");
				if (index == -1)
					break;
				int end = text.IndexOf(">", index);
				if (end == -1)
					break;
				text = text.Substring(0, index) + text.Substring(end + 1);
			}
			return text.Replace("</po>", "");
		}

		private static void DrawLine(Graphics g, List<Piece> line, float x, float y, float width, int anchor, int color, int shown)
		{
			string all = "";
			foreach (Piece p in line)
				all += p.text_;
			float lineWidth = g.GetFont().StringWidth(all);
			float px = x;
			if ((anchor & 2) != 0)
				px = x + (width - lineWidth) / 2;
			else if ((anchor & 4) != 0)
				px = x + width - lineWidth;
			foreach (Piece p in line)
			{
				if (p.start_ >= shown)
					break;
				string s = p.text_;
				if (p.start_ + s.Length > shown)
					s = s.Substring(0, shown - p.start_);
				g.SetColor(p.color_ == -1 ? color : p.color_);
				g.DrawString(s, px, y);
				px += g.GetFont().StringWidth(s);
			}
		}

		/// 文章を行とかたまりに分ける
		private void Layout(Graphics g)
		{
			if (lines_.Count > 0 && (g == null || g == layoutGraphics_))
				return;
			layoutGraphics_ = g;
			lines_.Clear();
			string text = text_.Replace("<br>", "\n");
			List<Piece> line = new List<Piece>();
			lines_.Add(line);
			float lineWidth = 0;
			int color = -1;
			int count = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '<')
				{
					int end = text.IndexOf('>', i);
					if (end != -1)
					{
						string tag = text.Substring(i + 1, end - i - 1);
						if (tag.StartsWith("co="))
						{
							color = ParseColor(tag.Substring(3));
							i = end;
							continue;
						}
						if (tag == "/co")
						{
							color = -1;
							i = end;
							continue;
						}
						if (tag.StartsWith("pic="))
						{
							i = end;
							continue;
						}
					}
				}
				if (c == '\n')
				{
					line = new List<Piece>();
					lines_.Add(line);
					lineWidth = 0;
					continue;
				}
				float cw = g != null ? g.GetFont().StringWidth(c.ToString()) : GetLineHeight();
				if (wrap_ && lineWidth + cw > width_ && line.Count > 0)
				{
					line = new List<Piece>();
					lines_.Add(line);
					lineWidth = 0;
				}
				if (line.Count == 0 || line[line.Count - 1].color_ != color)
					line.Add(new Piece { text_ = "", color_ = color, start_ = count });
				line[line.Count - 1].text_ += c;
				lineWidth += cw;
				count++;
			}
			length_ = count;
		}

		private static int ParseColor(string value)
		{
			try
			{
				string[] rgb = value.Split(',');
				if (rgb.Length >= 3)
					return Graphics.GetColorOfRGB(int.Parse(rgb[0].Trim()), int.Parse(rgb[1].Trim()), int.Parse(rgb[2].Trim()));
				int v = Convert.ToInt32(value.Trim(), 16);
				return Graphics.GetColorOfRGB((v >> 16) & 0xff, (v >> 8) & 0xff, v & 0xff);
			}
			catch (Exception)
			{
				return -1;
			}
		}
	}
}
