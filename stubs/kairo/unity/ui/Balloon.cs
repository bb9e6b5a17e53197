// Stand-in for the engine's speech balloon: a text in a box whose tail points at the place given to Draw, with optional spaces beside the text drawn by the caller.
using kairo.unity.graphics;

namespace kairo.unity.ui
{
	public class Balloon
	{
		public delegate void SpaceRender(Graphics g, float y, RectangleF left, RectangleF right);

		private const float PADDING = 4f;
		private const float TAIL = 5f;

		private readonly string text_;
		private readonly int color_;
		private bool tail_ = true;
		private float spaceLeft_, spaceRight_, spaceTop_, spaceBottom_;
		private SpaceRender spaceRender_;

		public float Scale = 1f;
		// the frame of the box; null draws the text alone
		public Seb Seb;

		public Balloon(string text, int color)
		{
			text_ = text;
			color_ = color;
		}

		public void SetTail(bool tail)
		{
			tail_ = tail;
		}

		// room left/right of and above/below the text; render draws into the left and right room
		public void SetSpace(float left, float right, float top, float bottom, SpaceRender render = null)
		{
			spaceLeft_ = left;
			spaceRight_ = right;
			spaceTop_ = top;
			spaceBottom_ = bottom;
			spaceRender_ = render;
		}

		// the tail's point (or the bottom centre of the box) is at (x, y)
		public void Draw(Graphics g, float x, float y)
		{
			Font font = g.GetFont();
			float s = Scale;
			float textW = font.StringWidthF(text_);
			float textH = font.GetSize() * Font.LineCount(text_);
			float width = (spaceLeft_ + textW + spaceRight_ + PADDING * 2) * s;
			float height = (spaceTop_ + textH + spaceBottom_ + PADDING * 2) * s;
			float left = x - width / 2;
			float top = y - height - (tail_ ? TAIL * s : 0f);
			if (Seb != null)
			{
				g.PushMatrix(Matrix.ScaleTemporary(s, s));
				Seb.DrawFrame(g, left, top, Seb.GetManager().img, 0);
				g.PopMatrix();
			}
			float textX = left + (PADDING + spaceLeft_) * s;
			float textY = top + (PADDING + spaceTop_) * s;
			if (!string.IsNullOrEmpty(text_))
			{
				int color = g.GetColor();
				g.SetColor(color_);
				g.PushMatrix(Matrix.ScaleTemporary(s, s));
				g.DrawString(text_, textX, textY);
				g.PopMatrix();
				g.SetColor(color);
			}
			if (spaceRender_ != null)
			{
				float bottom = top + height;
				RectangleF leftSpace = new RectangleF(left + PADDING * s, top, textX, bottom);
				RectangleF rightSpace = new RectangleF(textX + textW * s, top, textX + (textW + spaceRight_) * s, bottom);
				spaceRender_(g, textY, leftSpace, rightSpace);
			}
		}
	}
}
