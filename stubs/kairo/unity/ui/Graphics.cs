// Stand-in for the engine's renderer: keeps the drawing state (origin, matrices, fonts, clips, modes) and records every string a frame draws on the screen in FrameRecord; nothing is painted.
using System;
using System.Collections.Generic;
using kairo.unity.graphics;

namespace kairo.unity.ui
{
	public class Graphics
	{
		private readonly bool screen_;

		private float originX_;
		private float originY_;
		private readonly Stack<float[]> origins_ = new Stack<float[]>();

		private readonly Matrix matrix_ = new Matrix();
		private readonly Stack<Matrix> matrices_ = new Stack<Matrix>();

		// BeginLocalCoordination: the saved origin and the matrix translation at the start
		private class LocalFrame
		{
			public float originX, originY, baseX, baseY;
		}
		private readonly Stack<LocalFrame> locals_ = new Stack<LocalFrame>();

		private Font font_ = new Font(Font.DEFAULT_SIZE);
		private readonly Stack<Font> fonts_ = new Stack<Font>();

		private int color_ = GetColorOfRGB(0, 0, 0);
		private int flipMode_;

		private int[] renderMode_ = { 0, 255, 0 };
		private readonly Stack<int[]> renderModes_ = new Stack<int[]>();
		private int[] blendMode_ = { 0, 0, 0, 0, 0 };
		private readonly Stack<int[]> blendModes_ = new Stack<int[]>();

		private float[] clip_;
		private readonly Stack<float[]> clips_ = new Stack<float[]>();
		private bool clipEnable_ = true;
		private float[] imageClip_;
		private readonly Stack<float[]> imageClips_ = new Stack<float[]>();
		private bool figureClipRecording_;
		private bool figureClip_;

		private bool glRender_;
		private readonly MeshManager meshManager_ = new MeshManager();
		private MeshRecord meshRecord_;
		private bool disposed_;

		// the graphics of the screen: what it draws is recorded in FrameRecord.
		public Graphics()
		{
			screen_ = true;
		}

		// the graphics of an off-screen image: nothing it draws reaches the screen record.
		internal Graphics(Image target)
		{
			screen_ = false;
		}

		// the state at the start of a frame: origin 0,0, no matrix, clip, local coordination, pushed font or mode
		public void Reset()
		{
			originX_ = originY_ = 0f;
			origins_.Clear();
			matrix_.Set(new Matrix());
			matrices_.Clear();
			locals_.Clear();
			font_ = new Font(Font.DEFAULT_SIZE);
			fonts_.Clear();
			renderMode_ = new int[] { 0, 255, 0 };
			renderModes_.Clear();
			blendMode_ = new int[] { 0, 0, 0, 0, 0 };
			blendModes_.Clear();
			clip_ = imageClip_ = null;
			clips_.Clear();
			imageClips_.Clear();
			figureClipRecording_ = figureClip_ = false;
			flipMode_ = 0;
		}

		public void Dispose(bool disposeImage)
		{
			disposed_ = true;
		}

		//-- colours

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return unchecked((int)0xFF000000) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
		}

		public int GetColor()
		{
			return color_;
		}

		public void SetColor(int argb)
		{
			color_ = argb;
		}

		public void SetColor(int r, int g, int b)
		{
			color_ = GetColorOfRGB(r, g, b);
		}

		public void SetColor(int r, int g, int b, int a)
		{
			color_ = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
		}

		//-- origin and matrices

		public int GetOriginX()
		{
			return (int)originX_;
		}

		public int GetOriginY()
		{
			return (int)originY_;
		}

		public void SetOrigin(float x, float y)
		{
			originX_ = x;
			originY_ = y;
		}

		// relative: the new origin is added to the current one; else it replaces it.
		public void PushOrigin(float x, float y, bool relative)
		{
			origins_.Push(new float[] { originX_, originY_ });
			if (relative)
			{
				originX_ += x;
				originY_ += y;
			}
			else
			{
				originX_ = x;
				originY_ = y;
			}
		}

		public void PopOrigin()
		{
			if (origins_.Count > 0)
			{
				float[] o = origins_.Pop();
				originX_ = o[0];
				originY_ = o[1];
			}
		}

		// m acts on what is drawn before the matrices pushed earlier.
		public void PushMatrix(Matrix m)
		{
			matrices_.Push(new Matrix(matrix_));
			matrix_.Concat(m);
		}

		public void PopMatrix()
		{
			if (matrices_.Count > 0)
			{
				matrix_.Set(matrices_.Pop());
			}
		}

		// Outside a local coordination a matrix acts on each drawing around the point it is drawn at; inside one
		// (BeginLocalCoordination) it acts on the coordinates themselves, around the local origin.
		public bool CheckLocalMatrix()
		{
			return locals_.Count > 0;
		}

		// The point (x, y) becomes the local origin and x, y are set to 0.
		public void BeginLocalCoordination(ref int x, ref int y)
		{
			LocalFrame f = new LocalFrame();
			f.originX = originX_;
			f.originY = originY_;
			float sx = ScreenX(x, y);
			float sy = ScreenY(x, y);
			f.baseX = matrix_.tx;
			f.baseY = matrix_.ty;
			locals_.Push(f);
			originX_ = sx;
			originY_ = sy;
			x = 0;
			y = 0;
		}

		public void EndLocalCoordination()
		{
			if (locals_.Count > 0)
			{
				LocalFrame f = locals_.Pop();
				originX_ = f.originX;
				originY_ = f.originY;
			}
		}

		// the screen place of the point (x, y) given to a drawing
		private float ScreenX(float x, float y)
		{
			if (locals_.Count > 0)
			{
				return originX_ + matrix_.MapX(x, y) - locals_.Peek().baseX;
			}
			return originX_ + x + matrix_.tx;
		}

		private float ScreenY(float x, float y)
		{
			if (locals_.Count > 0)
			{
				return originY_ + matrix_.MapY(x, y) - locals_.Peek().baseY;
			}
			return originY_ + y + matrix_.ty;
		}

		//-- anchors: 1/0 left, 2 centre, 4 right; 0x10/0 top, 0x20 middle, 0x40 bottom

		public static int[] GetAnchorPosition(int x, int y, int width, int height, int anchor)
		{
			float[] p = GetAnchorPositionF(x, y, width, height, anchor);
			return new int[] { (int)p[0], (int)p[1], width, height };
		}

		public static float[] GetAnchorPositionF(float x, float y, float width, float height, int anchor)
		{
			if ((anchor & 2) != 0)
			{
				x -= width / 2;
			}
			else if ((anchor & 4) != 0)
			{
				x -= width;
			}
			if ((anchor & 0x20) != 0)
			{
				y -= height / 2;
			}
			else if ((anchor & 0x40) != 0)
			{
				y -= height;
			}
			return new float[] { x, y, width, height };
		}

		//-- fonts and text

		public void PushFont(int size)
		{
			fonts_.Push(font_);
			font_ = new Font(size);
		}

		public void PopFont()
		{
			if (fonts_.Count > 0)
			{
				font_ = fonts_.Pop();
			}
		}

		public Font GetFont(Font font = null)
		{
			return font ?? font_;
		}

		public int StringWidth(string text)
		{
			return font_.StringWidth(text);
		}

		public void DrawString(string text, float x, float y)
		{
			DrawString(text, x, y, 0);
		}

		public void DrawString(string text, float x, float y, int anchor)
		{
			RecordString(text, x, y, anchor, font_);
		}

		// a number in decimal
		public void DrawString(long value, float x, float y)
		{
			DrawString(value, x, y, 0);
		}

		public void DrawString(long value, float x, float y, int anchor)
		{
			RecordString(value.ToString(), x, y, anchor, font_);
		}

		// layout "size,dx,dy" (an empty field keeps the value; "+n"/"-n" are relative) is the per-language setting of the text.
		public void DrawString(string layout, string text, float x, float y, int anchor)
		{
			Font font = font_;
			if (!string.IsNullOrEmpty(layout) && Font.IsLocalize())
			{
				string[] f = layout.Split(',');
				if (f.Length > 0 && f[0].Trim().Length > 0)
				{
					font = new Font((int)LayoutValue(f[0], font_.GetSize()));
				}
				if (f.Length > 1)
				{
					x = LayoutValue(f[1], x);
				}
				if (f.Length > 2)
				{
					y = LayoutValue(f[2], y);
				}
			}
			RecordString(text, x, y, anchor, font);
		}

		private static float LayoutValue(string field, float current)
		{
			field = field.Trim();
			float v;
			if (field.Length == 0 || !float.TryParse(field, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
			{
				return current;
			}
			return (field[0] == '+' || field[0] == '-') ? current + v : v;
		}

		// the text with a shadow
		public void DrawString2(string text, float x, float y, int anchor = 0)
		{
			RecordString(text, x, y, anchor, font_);
		}

		// the text with an outline of outlineColor
		public void DrawStringBold(string text, float x, float y, int outlineColor, int anchor = 0)
		{
			RecordString(text, x, y, anchor, font_);
		}

		// the text placed in the width from x (anchor 2 centres it, 4 puts it at the right end)
		public void DrawText(string text, float x, float y, float width, int anchor = 0)
		{
			float w = font_.StringWidthF(text);
			if (w < width)
			{
				if ((anchor & 2) != 0)
				{
					x += (width - w) / 2;
				}
				else if ((anchor & 4) != 0)
				{
					x += width - w;
				}
			}
			RecordString(text, x, y, anchor & ~0x06, font_);
		}

		// records the text at the top-left corner of its box on the screen
		private void RecordString(string text, float x, float y, int anchor, Font font)
		{
			if (!screen_ || disposed_ || figureClipRecording_ || string.IsNullOrEmpty(text))
			{
				return;
			}
			float sx = ScreenX(x, y);
			float sy = ScreenY(x, y);
			float w = font.StringWidthF(text) * matrix_.GetScaleX();
			float h = font.GetSize() * Font.LineCount(text) * matrix_.GetScaleY();
			float[] p = GetAnchorPositionF(sx, sy, w, h, anchor);
			FrameRecord.AddString(p[0], p[1], Font.PlainText(text));
		}

		//-- figures and images (nothing is painted)

		public void FillRect(float x, float y, float width, float height)
		{
			CountPrimitive();
		}

		public void FillRectPoint(float x1, float y1, float x2, float y2)
		{
			CountPrimitive();
		}

		public void DrawRect(float x, float y, float width, float height)
		{
			CountPrimitive();
		}

		public void DrawRect2(float x, float y, float width, float height)
		{
			CountPrimitive();
		}

		public void DrawLine(float x1, float y1, float x2, float y2)
		{
			DrawLine(x1, y1, x2, y2, 1f);
		}

		public void DrawLine(float x1, float y1, float x2, float y2, float width)
		{
			CountPrimitive();
		}

		public void FillArc(float x, float y, float width, float height, int startAngle, int arcAngle)
		{
			CountPrimitive();
		}

		public void DrawPolygons(Image image, float[] vertices, float[] uvs, int[] colors, int[] indices, Matrix matrix)
		{
			CountPrimitive();
		}

		// the part (sx, sy, width, height) of img at (x, y)
		public void DrawImage(Image img, float x, float y, float sx, float sy, float width, float height)
		{
			CountPrimitive();
		}

		// the part (sx, sy, sw, sh) of img stretched to (x, y, width, height)
		public void DrawScaledImage(Image img, float x, float y, float width, float height, float sx, float sy, float sw, float sh)
		{
			CountPrimitive();
		}

		public void SetFlipMode(int mode)
		{
			flipMode_ = mode;
		}

		//-- render and blend modes

		// op 0: normal; src/dst are the ratios (0-255) of the drawn and the underlying colour
		public void SetRenderMode(int op, int src, int dst)
		{
			renderMode_ = new int[] { op, src, dst };
		}

		public void SetRenderMode()
		{
			SetRenderMode(0, 255, 0);
		}

		public void PushRenderMode(int op, int src, int dst)
		{
			renderModes_.Push(renderMode_);
			SetRenderMode(op, src, dst);
		}

		public void PopRenderMode()
		{
			if (renderModes_.Count > 0)
			{
				renderMode_ = renderModes_.Pop();
			}
		}

		public int GetRenderModeOperator()
		{
			return renderMode_[0];
		}

		public int GetRenderModeSrcRatio()
		{
			return renderMode_[1];
		}

		public void PushBlendMode(int mode, int value)
		{
			PushBlendMode(mode, value, value, value, value);
		}

		public void PushBlendMode(int mode, int r, int g, int b, int a)
		{
			blendModes_.Push(blendMode_);
			blendMode_ = new int[] { mode, r, g, b, a };
		}

		public void PopBlendMode()
		{
			if (blendModes_.Count > 0)
			{
				blendMode_ = blendModes_.Pop();
			}
		}

		//-- clips (rectangles in the coordinates of the origin; null = none)

		public void SetClip(float x, float y, float width, float height)
		{
			clip_ = new float[] { originX_ + x, originY_ + y, width, height };
		}

		public void ClearClip()
		{
			clip_ = null;
		}

		public void PushClip()
		{
			clips_.Push(clip_);
		}

		public void PushClip(float x, float y, float width, float height)
		{
			clips_.Push(clip_);
			ClipRect(x, y, width, height, true);
		}

		public void PopClip()
		{
			if (clips_.Count > 0)
			{
				clip_ = clips_.Pop();
			}
		}

		// intersect: the clip becomes the common part of the current clip and the rectangle
		public void ClipRect(float x, float y, float width, float height, bool intersect)
		{
			float[] r = { originX_ + x, originY_ + y, width, height };
			if (intersect && clip_ != null)
			{
				float l = Math.Max(r[0], clip_[0]);
				float t = Math.Max(r[1], clip_[1]);
				float rr = Math.Min(r[0] + r[2], clip_[0] + clip_[2]);
				float bb = Math.Min(r[1] + r[3], clip_[1] + clip_[3]);
				r = new float[] { l, t, Math.Max(0f, rr - l), Math.Max(0f, bb - t) };
			}
			clip_ = r;
		}

		public void SetClipEnable(bool enable)
		{
			clipEnable_ = enable;
		}

		public void SetImageClip(float x, float y, float width, float height)
		{
			imageClip_ = new float[] { originX_ + x, originY_ + y, width, height };
		}

		public void ClearImageClip()
		{
			imageClip_ = null;
		}

		public void PushImageClip(float x, float y, float width, float height)
		{
			imageClips_.Push(imageClip_);
			SetImageClip(x, y, width, height);
		}

		public void PopImageClip()
		{
			if (imageClips_.Count > 0)
			{
				imageClip_ = imageClips_.Pop();
			}
		}

		// the figures drawn between Begin and End become the clip shape
		public void SetFigureClipBegin(bool clear)
		{
			figureClipRecording_ = true;
		}

		public void SetFigureClipEnd()
		{
			figureClipRecording_ = false;
			figureClip_ = true;
		}

		public void ClearFigureClip()
		{
			figureClipRecording_ = false;
			figureClip_ = false;
		}

		//-- batches and meshes

		public void BeginGLRender(bool begin)
		{
			glRender_ = true;
		}

		public void EndGLRender(bool end)
		{
			glRender_ = false;
		}

		public MeshManager GetMeshManager()
		{
			return meshManager_;
		}

		// the drawings until EndMeshRecord are kept in a mesh record
		public void BeginMeshRecord()
		{
			meshRecord_ = new MeshRecord();
		}

		public MeshRecord EndMeshRecord()
		{
			MeshRecord r = meshRecord_;
			meshRecord_ = null;
			return r;
		}

		private void CountPrimitive()
		{
			if (meshRecord_ != null)
			{
				meshRecord_.Add(meshManager_.GetDepth());
			}
		}
	}
}
