using System.Collections.Generic;
using data;

namespace game.map
{
	/// <summary>
	/// The audience of a course: the stands (看台) give the seats; Create counts them for a course
	/// map, and how full they get depends on the stage's weather.
	/// </summary>
	public class AudienceManager
	{
		public const int MODEL_STAND = 5;

		private static AudienceManager instance_;

		/** 天気ごとの客の入り (%) */
		private static readonly int[] FILL_BY_WEATHER = { 100, 60, 80, 70 };

		public int seatMax_;
		public int audienceTotal_;
		private List<int[]> seats_ = new List<int[]>();

		public static AudienceManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new AudienceManager();
			}
			return instance_;
		}

		/// <summary>Finds the stand cells of the map (each seats its model's value of people) and the audience that came.</summary>
		public void Create(Map map)
		{
			this.seats_.Clear();
			this.seatMax_ = 0;
			this.audienceTotal_ = 0;
			for (int y = 0; y < map.GetHeightNum(); y++)
			{
				for (int x = 0; x < map.GetWidthNum(); x++)
				{
					ChipModel model = map.mapchips_[y][x][0].GetModel();
					if (model == null || model.id_ != MODEL_STAND)
					{
						continue;
					}
					int seats = model.GetValue(1);
					this.seats_.Add(new int[] { x, y, seats });
					this.seatMax_ += seats;
				}
			}
			int fill = FILL_BY_WEATHER[main.AppData.Clamp(map.weather_, 0, FILL_BY_WEATHER.Length - 1)];
			this.audienceTotal_ = this.seatMax_ * fill / 100;
		}
	}
}
