/*
 * Holds one racing circuit's definition from a tab-separated row, plus the saved best rank and
 * best time. GetRoad picks the surface for a given weather. GetChart creates a blank image sized
 * from the map info and caches it until DisposeChart. GetPreliminary turns car specs and driver
 * skill into a one-lap qualifying time. Only highRank_ and bestTime_ are saved, as two ints in
 * that order.
 */
namespace data
{
	using AppData      = main.AppData;
	using Car          = game.Car;
	using Human        = game.Human;
	using Image        = kairo.unity.ui.Image;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** サーキット */
	public class CircuitData : BaseData
	{
		/// <summary>
		/// Road surface codes; GetRoad returns one of these or road_ itself.
		/// </summary>
		public const int ROAD_ON     = 0;
		public const int ROAD_WET    = 2;
		public const int ROAD_FROZEN = 3;

		/** 気候（-3 寒冷 ～ 3 酷暑）ごとの気温 {最低, 最高} */
		public static readonly int[][] CLIMATETEMPERTATURES =
		{
			new int[] { -15, 0 },
			new int[] { -5, 8 },
			new int[] { 3, 15 },
			new int[] { 12, 25 },
			new int[] { 20, 30 },
			new int[] { 26, 35 },
			new int[] { 32, 42 },
		};

		private static AppData apdat_;

		public string	name_;
		public string	place_;
		public string	country_;
		/** 世界地図の国（-1は世界地図に出ない） */
		public int		chartCountry_;
		public int		climate_;
		/** 対戦相手に選ばれる最低ランク */
		public int		rank_;
		public int		course_;
		public int		stage_;
		public int		road_;
		/** 路面ごとの割合（%） */
		public int[]	stageRoads_;
		/** 一周の距離（m） */
		public int		distance_;
		public int		lapsMin_;
		/** タイムへの影響 {最高速度, 加速, 旋回}（合計100） */
		public int[]	balance_;
		public bool		reverse_;
		public bool		reversible_;
		public bool		hasLight_;
		/** 雨、雪の降りやすさ */
		public int[]	weatherRatios_;

		public int		highRank_;
		public int		bestTime_;

		private Image	chart_;

		public CircuitData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			name_			= tmp[pp++];
			place_			= tmp[pp++];
			country_		= tmp[pp++];
			chartCountry_	= JInteger.ParseInt(tmp[pp++]);
			climate_		= JInteger.ParseInt(tmp[pp++]);
			rank_			= JInteger.ParseInt(tmp[pp++]);
			course_			= JInteger.ParseInt(tmp[pp++]);
			stage_			= JInteger.ParseInt(tmp[pp++]);
			road_			= JInteger.ParseInt(tmp[pp++]);
			stageRoads_		= AppData.GetIntArray(tmp[pp++]);
			distance_		= JInteger.ParseInt(tmp[pp++]);
			lapsMin_		= JInteger.ParseInt(tmp[pp++]);
			balance_		= AppData.GetIntArray(tmp[pp++]);
			// These flag columns are integers, and only 1 counts as true.
			reverse_		= JInteger.ParseInt(tmp[pp++]) == 1;
			reversible_		= JInteger.ParseInt(tmp[pp++]) == 1;
			hasLight_		= JInteger.ParseInt(tmp[pp++]) == 1;
			weatherRatios_	= AppData.GetIntArray(tmp[pp++]);
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			highRank_ = -1;
			bestTime_ = 0;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, highRank_);
			StreamUtil.WriteInt(os, bestTime_);
		}

		public override void Deserialize(InputStream stream)
		{
			highRank_ = StreamUtil.ReadInt(stream);
			bestTime_ = StreamUtil.ReadInt(stream);
		}

		/** 天気で変わる路面 */
		public int GetRoad(int weather)
		{
			// Rain turns only a ROAD_ON road wet, and either snow value freezes any surface; all
			// other weather returns road_ unchanged.
			if (weather == EntryData.WEATHER_RAIN && road_ == ROAD_ON)
			{
				return ROAD_WET;
			}
			if (weather == EntryData.WEATHER_SNOW || weather == EntryData.WEATHER_SNOW2)
			{
				return ROAD_FROZEN;
			}
			return road_;
		}

		/** 一周の距離（m） */
		public int GetDistance()
		{
			return distance_;
		}

		/** 周回数ぶんの距離（km）の文字列 */
		public string GetCourseKm(int laps, int decimals)
		{
			// distance_ 4500 over 3 laps gives 13.5 before formatting.
			return main.MyFormBase.Format(distance_ * laps / 1000.0f, decimals);
		}

		/** コース図（絵がないので白紙） */
		public Image GetChart(bool hold)
		{
			if (chart_ == null)
			{
				int w = 240;
				int h = 240;
				// Keeps 240x240 unless mapInfo_ has non-null entries for course_ and stage_. In
				// that case it uses info[1]+info[3] by info[2]+info[4], each at least 1.
				if (apdat_.mapInfo_ != null && course_ < apdat_.mapInfo_.Length && apdat_.mapInfo_[course_] != null
					&& stage_ < apdat_.mapInfo_[course_].Length && apdat_.mapInfo_[course_][stage_] != null)
				{
					int[] info = apdat_.mapInfo_[course_][stage_];
					w = AppData.ClampMin(info[1] + info[3], 1);
					h = AppData.ClampMin(info[2] + info[4], 1);
				}
				chart_ = Image.CreateImage(w, h, Image.Format.ARGB_8888, Image.Filter.NEAREST);
			}
			return chart_;
		}

		public void DisposeChart()
		{
			chart_ = null;
		}

		/** 車とドライバーの予選タイム（一周、ミリ秒） */
		public int GetPreliminary(EntryData entry, int team, Car car, bool tune, Human human)
		{
			// A null human gives a null character, which skips the driver adjustments.
			Character chara = human != null ? human.driver_ : null;
			return GetPreliminary(entry, team,
				car.GetSpeck(CarData.SPECK_SPEED, tune, true),
				car.GetSpeck(CarData.SPECK_ACCEL, tune, true),
				car.GetSpeck(CarData.SPECK_CURVE, tune, true),
				car, chara);
		}

		/** 性能とドライバーから予選タイム（一周、ミリ秒）を求める */
		public int GetPreliminary(EntryData entry, int team, int speed, int accel, int curve, Car car, Character chara)
		{
			// An entry's road replaces the circuit's base surface.
			int road = entry != null ? entry.GetRoad(-1) : road_;
			// balance_ weights the specs as percentages, so speed 200, accel 100 and curve 150
			// with {50, 30, 20} give 16000/100 = 160.
			long power = ((long)speed * balance_[0] + (long)accel * balance_[1] + (long)curve * balance_[2]) / 100;

			// 路面の相性
			if (car != null)
			{
				// The car's spec for this surface scales power as a percentage, so road must index
				// CarData.ROADSPECKS.
				power = power * car.GetSpeck(CarData.ROADSPECKS[road], true, true) / 100;
			}

			// ドライバーの腕とコースの慣れ
			if (chara != null)
			{
				// Drive power adds at most 50%, so GetDrivePower 150 gives a factor of 130/100.
				// Learning adds at most 20 out of 200, and only if circuitLearning_ covers id_.
				power = power * (100 + AppData.ClampMax(chara.GetDrivePower() / 5, 50)) / 100;
				if (chara.circuitLearning_ != null && id_ < chara.circuitLearning_.Length)
				{
					power = power * (200 + AppData.ClampMax(chara.circuitLearning_[id_], 20)) / 200;
				}
			}

			// Power is floored at 1 to avoid dividing by zero; 5000 m at power 160 gives
			// 5000*3600/160 = 112500 ms.
			power = AppData.ClampMin(power, 1L);
			return (int)(distance_ * 3600L / power);
		}
	}
}
