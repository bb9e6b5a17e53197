// Stand-in for the engine's Java-style date and calendar (java.util Date / Calendar, local time).
using System;

namespace java.util
{
	public class JDate
	{
		private readonly long millis_;

		public JDate(long millis)
		{
			millis_ = millis;
		}

		public long GetTime()
		{
			return millis_;
		}
	}

	public class JCalendar
	{
		private DateTime time_;

		private JCalendar()
		{
			time_ = DateTime.Now;
		}

		public static JCalendar GetInstance()
		{
			return new JCalendar();
		}

		public void SetTime(JDate date)
		{
			time_ = DateTimeOffset.FromUnixTimeMilliseconds(date.GetTime()).LocalDateTime;
		}

		/// Java field numbers: 1 YEAR, 2 MONTH (0-11), 5 DAY_OF_MONTH, 7 DAY_OF_WEEK (1 Sunday - 7 Saturday),
		/// 11 HOUR_OF_DAY, 12 MINUTE, 13 SECOND.
		public int Get(int field)
		{
			switch (field)
			{
			case 1: return time_.Year;
			case 2: return time_.Month - 1;
			case 5: return time_.Day;
			case 7: return (int)time_.DayOfWeek + 1;
			case 11: return time_.Hour;
			case 12: return time_.Minute;
			case 13: return time_.Second;
			}
			throw new ArgumentException("field " + field);
		}
	}
}
