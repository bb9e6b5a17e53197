namespace game.ui
{
	/// <summary>
	/// How often a prize of each value rank (0 to 10) comes out: the higher the rank, the rarer.
	/// </summary>
	public static class ValueRatio
	{
		public enum Type
		{
			Car,
			Parts,
			Item,
		}

		private static readonly int[][] RATIOS =
		{
			new int[] { 400, 250, 160, 100, 60, 35, 20, 10, 5, 2, 1 },		// Car
			new int[] { 500, 300, 180, 100, 60, 35, 20, 10, 5, 2, 1 },		// Parts
			new int[] { 600, 300, 150, 80, 40, 20, 10, 5, 3, 2, 1 },		// Item
		};

		/// <summary>
		/// The weight of value rank for type; lottery draws use the table, any other draw weighs
		/// every rank the same.
		/// </summary>
		public static int GetRatio(Type type, int value, bool lottery)
		{
			int[] ratios = RATIOS[(int)type];
			if (value < 0 || value >= ratios.Length)
			{
				return 0;
			}
			return lottery ? ratios[value] : 1;
		}
	}
}
