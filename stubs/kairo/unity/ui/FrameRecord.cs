// Stand-in for the engine's screen: what the last frame drew (strings with their places, touch areas), read by stubs/Player.
using System.Collections.Generic;

namespace kairo.unity.ui
{
	public static class FrameRecord
	{
		public struct Text { public float x, y; public string text; }
		public struct Touch { public int id; public float x, y, w, h; }

		public static readonly List<Text> Strings = new List<Text>();
		public static readonly List<Touch> Touches = new List<Touch>();

		public static void Begin()
		{
			Strings.Clear();
			Touches.Clear();
		}

		public static void AddString(float x, float y, string text)
		{
			if (!string.IsNullOrEmpty(text)) Strings.Add(new Text { x = x, y = y, text = text });
		}

		public static void AddTouch(int id, float x, float y, float w, float h)
		{
			Touches.Add(new Touch { id = id, x = x, y = y, w = w, h = h });
		}
	}
}
