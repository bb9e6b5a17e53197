/*
 * Keeps the results of one entry: a record for each race and a running team standing.
 * AddRaceRecord stores a race in the next slot of records_, adds each team's points to its row in
 * temas_ and re-sorts the rows by points. The constructor leaves both arrays empty and no rows are
 * ever added here, so they must be sized and given team IDs elsewhere before races count.
 * Serialize and Deserialize handle progress_, temas_, the record count and each record, in that
 * same order.
 */
namespace @record
{
	using EntryData    = data.EntryData;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;

	/** エントリー（大会）一回ぶんの記録 */
	public class EntryRecord
	{
		/** チームごとの成績 {チームID, 合計点}（点の高い順） */
		public int[][]		temas_;
		/** レースごとの記録 */
		public RaceRecord[]	records_;
		/** 記録したレースの数 */
		public int			progress_;

		public EntryRecord()
		{
			temas_ = new int[0][];
			records_ = new RaceRecord[0];
			progress_ = 0;
		}

		public RaceRecord GetRaceRecord(int index)
		{
			return records_[index];
		}

		/** レースの結果を記録してチームの合計点を更新する */
		public void AddRaceRecord(RaceRecord record, EntryData entry)
		{
			if (records_.Length > 0)
			{
				// The slot is progress_ clamped to the last index, so extra races overwrite the
				// final slot. With an empty array nothing is stored, but progress_ still counts
				// up.
				int index = System.Math.Min(progress_, records_.Length - 1);
				records_[index] = record;
			}
			progress_++;

			foreach (int[] team in record.teams_)
			{
				// Teams in the race that have no row in temas_ are ignored.
				for (int i = 0; i < temas_.Length; i++)
				{
					if (temas_[i][0] == team[0])
					{
						temas_[i][1] += team[1];
						break;
					}
				}
			}

			// 点の高い順（同点は前の順位のまま）
			for (int i = 0; i < temas_.Length - 1; i++)
			{
				// Bubble sort on points; the strict less-than keeps tied teams in their previous
				// order.
				for (int j = temas_.Length - 1; j > i; j--)
				{
					if (temas_[j - 1][1] < temas_[j][1])
					{
						int[] tmp = temas_[j - 1];
						temas_[j - 1] = temas_[j];
						temas_[j] = tmp;
					}
				}
			}
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, progress_);
			StreamUtil.WriteArray(os, temas_, 4);
			StreamUtil.WriteInt(os, records_.Length);
			for (int i = 0; i < records_.Length; i++)
			{
				StreamUtil.WriteObject(os, records_[i]);
			}
		}

		public void Deserialize(InputStream stream)
		{
			progress_ = StreamUtil.ReadInt(stream);
			temas_ = StreamUtil.ReadArray<int[][]>(stream, 4);
			records_ = new RaceRecord[StreamUtil.ReadInt(stream)];
			for (int i = 0; i < records_.Length; i++)
			{
				records_[i] = StreamUtil.ReadObject<RaceRecord>(stream);
			}
		}
	}
}
