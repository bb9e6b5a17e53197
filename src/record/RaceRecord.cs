/*
 * Holds one race's result, the finishers in order and each team's points and place, and saves or
 * loads both tables through StreamUtil in the same order.
 */
namespace @record
{
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;

	/** レース一回の記録 */
	public class RaceRecord
	{
		/** 着順の走者 {チームID, キャラID, タイム} */
		public int[][]	racers_;
		/** チームの成績 {チームID, 点, 順位（-1は完走なし）} */
		public int[][]	teams_;

		public RaceRecord()
		{
			racers_ = new int[0][];
			teams_ = new int[0][];
		}

		/** チームの成績、走っていないチームは {チームID, 0, -1} */
		public int[] GetTeamRecord(int team)
		{
			foreach (int[] rec in teams_)
			{
				if (rec[0] == team)
				{
					return rec;
				}
			}
			// A team with no row gets a fresh {team, 0, -1}; it is not added to teams_, so
			// changing it alters nothing stored.
			return new int[] { team, 0, -1 };
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteArray(os, racers_, 4);
			StreamUtil.WriteArray(os, teams_, 4);
		}

		public void Deserialize(InputStream stream)
		{
			racers_ = StreamUtil.ReadArray<int[][]>(stream, 4);
			teams_ = StreamUtil.ReadArray<int[][]>(stream, 4);
		}
	}
}
