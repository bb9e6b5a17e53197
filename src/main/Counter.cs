/*
 * Adds amounts to per-Type counters in save_.lngs, starting at SAVE_INDEX; Lottery uses slot 40.
 */
namespace main
{
	/// <summary>
	/// 遊びの記録 (回数や使った量を数えて save_.lngs に残します)
	/// </summary>
	public static class Counter
	{
		public enum Type
		{
			Lottery,
		}

		/// <summary>save_.lngs の最初の番号</summary>
		public const int SAVE_INDEX = 40;

		public static void CountUp(Type type, long amount, object target)
		{
			AppData apdat = AppData.GetInstance();
			// Nothing is counted while no save is loaded.
			if (apdat.save_ != null)
			{
				apdat.save_.lngs[SAVE_INDEX + (int)type] += amount;
			}
		}
	}
}
