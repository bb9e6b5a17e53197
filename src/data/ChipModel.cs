/*
 * Describes one kind of chip placed on the factory map, loaded from a tab-separated row, along
 * with its per-game state: whether it can be built and which blueprint stocks are held. Load fills
 * the fixed definition fields. NewGame resets state, adds firstStock_ level-1 stocks and unlocks
 * the model if the init flag is set. Serialize and Deserialize handle only state_, new_ and the
 * stock list, in the same order. Level lookups clamp the level into the array range, and GetWayMap
 * builds entrance grids per direction and caches them.
 */
namespace data
{
	using System.Collections.Generic;
	using AppData      = main.AppData;
	using Graphics     = kairo.unity.ui.Graphics;
	using Seb          = kairo.unity.ui.Seb;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** 工場マップに建てるチップ（施設・道路など）の型 */
	public class ChipModel : BaseData
	{
		public enum STATE
		{
			/** 設計図なし */
			NONE	= 0,
			/** 建設できる */
			USE		= 1,
		}

		public const int FLAG_INIT_FIND	= 1;

		/** 路面（公路、越野、湿路、冰雪路）の文字色 */
		public static readonly int[] ROADTYPECOLORS =
		{
			Graphics.GetColorOfRGB(60, 60, 60),
			Graphics.GetColorOfRGB(150, 90, 30),
			Graphics.GetColorOfRGB(40, 90, 220),
			Graphics.GetColorOfRGB(80, 180, 230),
		};

		/** 建てられる施設（設計図）一つ */
		public class Stock
		{
			public int Level { get; set; }
			public string Name { get; set; }

			public Stock(int level, string name)
			{
				Level = level;
				Name = name;
			}
		}

		private static AppData apdat_;

		public string	name_;
		public int		category_;
		public int		sort_;
		public int		sizeWidth_;
		public int		sizeHeight_;
		/** 規模ごとの絵（種類*1000+番号） */
		public int[]	sebIds_;
		public int		buildCost_;
		public int		upkeepCost_;
		/** 撤去費用 */
		public int		removalCost_;
		/** 建設時間（分） */
		public int		buildTime_;
		public int		levelMax_;
		/** 規模ごとの効果値 */
		public int[]	values_;
		public int		environment_;
		public string	effName_;
		public string	effOmit_;
		public string	effUnit_;
		/** 生産物の種類（-1は生産しない） */
		public int		productType_;
		/** 生産にかかる時間（分） */
		public int		productTime_;
		/** 生産物のアイテム */
		public int		cropItem_;
		public int		mecTrainings_;
		/** 最初の向き */
		public int		frame_;
		/** 向きごとの出入口：周り1マスを含む (幅+2)*(高さ+2) の升目の番号 */
		public int[][]	ways_;
		public int[]	solidLayers_;
		public int[]	terrainTable_;
		public int		firstStock_;
		public string	explain_;

		public int			state_;
		public bool			new_;
		public List<Stock>	stocks_ = new List<Stock>();

		private bool[][][]	wayMaps_;

		public ChipModel(int id, string src)
		{
			// Load overwrites sort_ from the row's fourth column, just as it overwrites id_ from
			// the first.
			sort_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_				= JInteger.ParseInt(tmp[pp++]);
			name_			= tmp[pp++];
			category_		= JInteger.ParseInt(tmp[pp++]);
			sort_			= JInteger.ParseInt(tmp[pp++]);
			sizeWidth_		= JInteger.ParseInt(tmp[pp++]);
			sizeHeight_		= JInteger.ParseInt(tmp[pp++]);
			sebIds_			= AppData.GetIntArray(tmp[pp++]);
			buildCost_		= JInteger.ParseInt(tmp[pp++]);
			upkeepCost_		= JInteger.ParseInt(tmp[pp++]);
			removalCost_	= JInteger.ParseInt(tmp[pp++]);
			buildTime_		= JInteger.ParseInt(tmp[pp++]);
			levelMax_		= JInteger.ParseInt(tmp[pp++]);
			values_			= AppData.GetIntArray(tmp[pp++]);
			environment_	= JInteger.ParseInt(tmp[pp++]);
			effName_		= tmp[pp++];
			effOmit_		= tmp[pp++];
			effUnit_		= tmp[pp++];
			productType_	= JInteger.ParseInt(tmp[pp++]);
			productTime_	= JInteger.ParseInt(tmp[pp++]);
			cropItem_		= JInteger.ParseInt(tmp[pp++]);
			mecTrainings_	= JInteger.ParseInt(tmp[pp++]);
			frame_			= JInteger.ParseInt(tmp[pp++]);
			// Uses the script syntax, giving one integer list per direction; GetWayMap reads each
			// list as cell numbers.
			ways_			= EventData.ReadScript(tmp[pp++]);
			solidLayers_	= ReadIntArray(tmp[pp++]);
			terrainTable_	= ReadIntArray(tmp[pp++]);
			firstStock_		= JInteger.ParseInt(tmp[pp++]);
			explain_		= tmp[pp++];
			flag_			= JInteger.ParseInt(tmp[pp++]);
		}

		private static int[] ReadIntArray(string src)
		{
			// A blank or whitespace-only column becomes an empty array instead of being passed to
			// AppData.GetIntArray.
			if (src.Trim().Length == 0)
			{
				return new int[0];
			}
			return AppData.GetIntArray(src.Trim());
		}

		public override void NewGame()
		{
			state_ = (int)STATE.NONE;
			new_ = false;
			stocks_ = new List<Stock>();
			// Adds firstStock_ blueprints at level 1 with empty names; a zero or negative count
			// adds none.
			for (int i = 0; i < firstStock_; i++)
			{
				PushStock(1, string.Empty);
			}
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState((int)STATE.USE);
			}
		}

		public void ChangeState(int state)
		{
			// new_ is raised only on the NONE to USE transition; Deserialize assigns state_
			// directly, so loading never raises it.
			if (state_ == (int)STATE.NONE && state == (int)STATE.USE)
			{
				new_ = true;
			}
			state_ = state;
		}

		public override void Serialize(OutputStream os)
		{
			// The write order must match Deserialize, and state_ must fit in a signed byte.
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, stocks_.Count);
			foreach (Stock s in stocks_)
			{
				StreamUtil.WriteInt(os, s.Level);
				StreamUtil.WriteString(os, s.Name);
			}
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			stocks_ = new List<Stock>();
			int num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				int level = StreamUtil.ReadInt(stream);
				stocks_.Add(new Stock(level, StreamUtil.ReadString(stream)));
			}
		}

		/** 設計図を一つ加える */
		public void PushStock(int level, string name)
		{
			stocks_.Add(new Stock(level, name));
		}

		public int GetStockNum()
		{
			return stocks_.Count;
		}

		public int GetWidthNum()
		{
			return sizeWidth_;
		}

		public int GetHeightNum()
		{
			return sizeHeight_;
		}

		/** 建設時間（ミリ秒） */
		public long GetBuildTime()
		{
			// Converts minutes to milliseconds in long arithmetic, so buildTime_ 5 gives 300000.
			return buildTime_ * 60L * 1000L;
		}

		/** 生産一回にかかる時間（ミリ秒）、規模が大きいほど速い */
		public long GetProductTime(int level)
		{
			long time = productTime_ * 60L * 1000L;
			// Each level above 1 adds 10 to the divisor, so 10 minutes (600000 ms) at level 3
			// gives 600000*100/120 = 500000 ms; levels below 1 count as 1.
			return time * 100 / (100 + (AppData.ClampMin(level, 1) - 1) * 10);
		}

		public ItemData GetCropItem()
		{
			return cropItem_ == -1 ? null : apdat_.itemData_[cropItem_];
		}

		public int GetMecTrainings()
		{
			return mecTrainings_;
		}

		public int GetLevelMax()
		{
			return levelMax_;
		}

		public bool HasLevel()
		{
			return levelMax_ > 1;
		}

		public bool IsProduct()
		{
			return productType_ != -1;
		}

		/** 規模ごとの効果値 */
		public int GetValue(int level)
		{
			if (values_.Length == 0)
			{
				return 0;
			}
			// Clamps the level to 1..Length, so with {10, 20, 30} level 0 gives 10 and level 5
			// gives 30.
			return values_[AppData.Clamp(level, 1, values_.Length) - 1];
		}

		public int GetSebId(int level)
		{
			// Clamps like GetValue but has no empty check, so sebIds_ needs at least one entry.
			return sebIds_[AppData.Clamp(level, 1, sebIds_.Length) - 1];
		}

		public Seb GetSeb()
		{
			int sebId = GetSebId(1);
			// The level-1 id splits into type*1000+number, so 1002 means type 1, number 2. Only
			// type 1 with a number below 3 picks the resChip_ sub-table by that number; everything
			// else uses sub-table 0.
			int chipType = sebId / 1000;
			int chipWork = 0;
			if (chipType == 1 && sebId % 1000 < 3)
			{
				chipWork = sebId % 1000;
			}
			return apdat_.resChip_[chipType][chipWork].seb[sebId % 1000];
		}

		/** 向きが左右反転しているなら1 */
		public int GetRotateDirect(int frame)
		{
			return frame % 2;
		}

		/** 出入口の升目（周り1マスを含む）。向きごとに作って使い回す */
		public bool[][] GetWayMap(int frame)
		{
			if (wayMaps_ == null)
			{
				wayMaps_ = new bool[AppData.ClampMin(ways_.Length, 1)][][];
			}
			// Wraps the frame by the number of directions, so with 4 directions frame 5 uses index
			// 1.
			int index = ways_.Length == 0 ? 0 : frame % ways_.Length;
			if (wayMaps_[index] == null)
			{
				// Adds a one-cell border, so a 2x3 footprint becomes a grid 4 wide and 5 high.
				int w = GetWidthNum() + 2;
				int h = GetHeightNum() + 2;
				bool[][] map = new bool[h][];
				for (int y = 0; y < h; y++)
				{
					map[y] = new bool[w];
				}
				if (ways_.Length > 0)
				{
					foreach (int cell in ways_[index])
					{
						// Cells are row-major over the bordered grid, so with w 4 cell 9 is row 2,
						// column 1; out-of-range cells are skipped.
						if (0 <= cell && cell < w * h)
						{
							map[cell / w][cell % w] = true;
						}
					}
				}
				wayMaps_[index] = map;
			}
			return wayMaps_[index];
		}
	}
}
