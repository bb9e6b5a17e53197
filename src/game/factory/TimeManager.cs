using main;

namespace game.factory
{
	/// <summary>
	/// Work times of the factory (research, tuning …) and the GP medals that skip a remaining time.
	/// </summary>
	public class TimeManager
	{
		public enum Type
		{
			DevelopItem,
			Research,
			Tune,
		}

		private const long MINUTE = 60L * 1000L;

		// 作業の基本時間 (分) : 種類ごと
		private static readonly int[] BASE_MINUTES = new int[]{ 10, 30, 20 };

		// 作業の時間 (ミリ秒)。レベルが上がるほど長くなり、5分単位に丸める
		public static long GetTime(Type type, int level)
		{
			long level2 = AppData.ClampMin(level, 1);
			long minutes = BASE_MINUTES[(int)type] * level2 + BASE_MINUTES[(int)type] * level2 * level2 / 4;
			minutes = AppData.ClampMin(minutes / 5L * 5L, 5L);
			return minutes * MINUTE;
		}

		// 残り時間を飛ばすのに要るGPメダル数 : 始まった1時間ごとに1枚
		public static int GetSkipTimeMedal(long time)
		{
			if (time <= 0)
			{
				return 0;
			}
			return (int)((time + 60L * MINUTE - 1) / (60L * MINUTE));
		}
	}
}
