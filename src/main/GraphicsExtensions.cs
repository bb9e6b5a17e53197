/*
 * Draws a DataPack as its icon followed by its name.
 */
namespace main
{
	using game;
	using kairo.unity.ui;

	/// <summary>
	/// Graphics に物 (DataPack) を描く拡張
	/// </summary>
	public static class GraphicsExtensions
	{
		/// <summary>
		/// 物のアイコンと名前を描きます
		/// </summary>
		public static void DrawString(this Graphics g, DataPack pack, float x, float y, int anchor = 0)
		{
			if (pack == null)
			{
				return;
			}
			string name = pack.GetName();
			float w = 18 + g.StringWidth(name);
			// Bit 2 centres and bit 4 right-aligns the icon-plus-name width; 40-pixel text gives w
			// 58, so centring shifts x left by 29.
			if ((anchor & 2) != 0)
			{
				x -= w / 2;
			}
			else if ((anchor & 4) != 0)
			{
				x -= w;
			}
			AppData.GetInstance().DrawIcon(g, x, y - 2, pack, false);
			g.DrawString(name, x + 18, y, 0);
		}
	}
}
