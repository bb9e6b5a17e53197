/*
 * Defines one car part parsed from a tab-separated line, together with its progress in a game:
 * found state, shop sale flags, and an acquire timestamp for each grade. NewGame works out the
 * derived data the other methods need: the performance rows to display, the grade ceiling, and the
 * sorted evolution items. After that it may mark the part found and put it on sale. Performance
 * values come from the base and max of each performance_ row, eased over the grade, plus a level
 * bonus built in three segments from LEVELBONUS. Shop sale state is kept in this object and in the
 * shared AppData.salePartsList_.
 */
namespace data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ArrayUtil    = kairo.unity.util.ArrayUtil;
	using Graph        = kairo.unity.graph.Graph;
	using JInteger     = java.lang.JInteger;
	using JString      = java.lang.JString;
	using StringEx     = java.lang.StringEx;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using AppData      = main.AppData;
	using Util         = main.Util;
	using Language     = kairo.unity.util.Language;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;
	using Log          = kairo.unity.util.Log;

	public class PartsData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);
		public const int FLAG_FREE_LOT  = (1 << 1);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;

		public const int GRADE_MAX = 5;

		public const int PERELEM_ID     = 0;
		public const int PERELEM_FACTOR = 1;
		public const int PERELEM_BASE   = 2;
		public const int PERELEM_MAX    = 3;

		public const int		PERID_SPEED			= 0;
		public const int		PERID_ACCEL			= 1;
		public const int		PERID_CURVE			= 2;
		public const int		PERID_DURABILITY	= 3;
		public const int		PERID_PUBLICITY		= 4;
		public const int		PERID_REPAIR		= 5;
		public const int		PERID_ANALYSIS		= 6;
		public const int		PERID_EXPERIENCE	= 7;
		public const int		PERID_DRIVE_ASSIST	= 8;
		public const int		PERID_BRAKE			= 9;
		public const int		PERID_TURBO			= 10;
		public const int		PERID_SCHARGER		= 11;
		public const int		PERID_ONROAD		= 12;
		public const int		PERID_OFFROAD		= 13;
		public const int		PERID_WET			= 14;
		public const int		PERID_FROZEN		= 15;
		public const int		PERID_GEAR			= 16;
		public const int		PERID_DOWNFORCE		= 17;
		public const int		PERID_SLIPSTREAM	= 18;
		public const int		PERID_NITRO_CAP		= 19;
		public const int		PERID_NITRO_NUM		= 20;
		public const int		PERID_BOOST			= 21;
		public const int		PERID_POWER			= 22;
		public const int		PERID_FUELRATIO		= 23;
		public const int		PERID_SPEED_RATIO	= 24;
		public const int		PERID_ACCEL_RATIO	= 25;
		public const int		PERID_CURVE_RATIO	= 26;
		public const int		PERID_END			= 27;
		
		/// <summary>
		/// Labels indexed by PERID. IsRoadType compares a string against three of these entries.
		/// </summary>
		public static readonly string[] PERNAMES = new string[PERID_END]{
			"速度", "加速", "转弯", "耐久", "宣传", "修理", "分析", "经验",
			"驾驶", "刹车", "涡轮", "超充", "公路", "越野", "湿路", "冰雪路",
			"齿轮", "空气动力", "S气流", "硝化", "硝化气体罐", "增幅", "速力", "油耗",
			"速度", "加速", "转弯"
		};

		public const int PERPARAM_BASE     = 0;
		public const int PERPARAM_RATIO    = 1;
		public const int PERPARAM_SPECK    = 2;
		public const int PERPARAM_SHOW     = 3;
		public const int PERPARAM_NPC      = 4;
		public const int PERPARAM_GOOD     = 5;
		public const int PERPARAM_FIX      = 6;
		public const int PERPARAM_IS_RATIO = 7;

		private const int LEVEL_MAX = 99;

		/// <summary>
		/// One row for each PERID, with columns indexed by the PERPARAM_ constants. NewGame reads
		/// SHOW, AddPerformance reads BASE, RATIO and GOOD, and GetPerformanceText reads IS_RATIO
		/// through GetPerformanceParam.
		/// </summary>
		public static readonly int[][] PERPARAMS = new int[][]
		{
			//PERID_SPEED
			new int[]{30, 150, 1, 1, 0, 1, 0, 0},
			//PERID_ACCEL
			new int[]{30, 150, 2, 1, 0, 1, 0, 0},
			//PERID_CURVE
			new int[]{30, 150, 3, 1, 0, 1, 0, 0},
			//PERID_DURABILITY
			new int[]{0, 0, 0, 1, 0, 1, 0, 0},
			//PERID_PUBLICITY
			new int[]{30, 150, 9, 1, 0, 1, 0, 1},
			//PERID_REPAIR
			new int[]{30, 150, PERID_TURBO, 1, 0, 1, 0, 1},
			//PERID_ANALYSIS
			new int[]{30, 150, PERID_SCHARGER, 1, 0, 1, 0, 1},
			//PERID_EXPERIENCE
			new int[]{30, 150, PERID_ONROAD, 1, 0, 1, 0, 1},
			//PERID_DRIVE_ASSIST
			new int[]{30, 150, PERID_OFFROAD, 1, 0, 1, 0, 0},
			//PERID_BRAKE
			new int[]{30, 150, PERID_WET, 1, 1, 1, 0, 0},
			//PERID_TURBO
			new int[]{30, 150, -1, 1, 1, 1, 0, 0},
			//PERID_SCHARGER
			new int[]{30, 150, -1, 1, 1, 1, 0, 0},
			//PERID_ONROAD
			new int[]{0, 0, PERID_POWER, 1, 0, 1, 1, 0},
			//PERID_OFFROAD
			new int[]{0, 0, PERID_FUELRATIO, 1, 0, 1, 1, 0},
			//PERID_WET
			new int[]{0, 0, PERID_FUELRATIO, 1, 0, 1, 1, 0},
			//PERID_FROZEN
			new int[]{0, 0, PERID_ACCEL_RATIO, 1, 0, 1, 1, 0},
			//PERID_GEAR
			new int[]{0, 0, PERID_NITRO_NUM, 0, 0, 1, 1, 0},
			//PERID_DOWNFORCE
			new int[]{30, 150, PERID_SLIPSTREAM, 1, 0, 1, 0, 0},
			//PERID_SLIPSTREAM
			new int[]{30, 150, PERID_GEAR, 1, 0, 1, 0, 0},
			//PERID_NITRO_CAP
			new int[]{0, 0, 6, 1, 0, 1, 1, 0},
			//PERID_NITRO_NUM
			new int[]{0, 0, 5, 1, 0, 1, 1, 0},
			//PERID_BOOST
			new int[]{30, 150, PERID_NITRO_CAP, 1, 0, 1, 0, 0},
			//PERID_POWER
			new int[]{0, 0, PERID_BOOST, 1, 0, 1, 0, 0},
			//PERID_FUELRATIO
			new int[]{0, 0, 8, 1, 0, 0, 0, 0},
			//PERID_SPEED_RATIO
			new int[]{0, 0, 1, 1, 0, 1, 0, 1},
			//PERID_ACCEL_RATIO
			new int[]{0, 0, 2, 1, 0, 1, 0, 1},
			//PERID_CURVE_RATIO
			new int[]{0, 0, 3, 1, 0, 1, 0, 1}
		};

		/// <summary>
		/// Each row holds the upper level of a bonus segment and a percentage of level0. The
		/// segments run from 1 to 10, 10 to 30 and 30 to 99, at 50%, 50% and 200%.
		/// </summary>
		private static readonly int[][] LEVELBONUS = new int[][]
		{
			new int[]{PERID_TURBO, 50},
			new int[]{30         , 50},
			new int[]{LEVEL_MAX  , 200}
		};

		public static readonly int[] EVOLUTION_COST = new int[]{50, 100, 200, 300, 400};
		/// <summary>
		/// Times are in milliseconds and run from 1 hour to 8 hours for grades 0 to 4.
		/// </summary>
		public static readonly long[] EVOLUTION_TIME = new long[]{1*60*60000, 2*60*60000, 3*60*60000, 5*60*60000, 8*60*60000};

		/// <summary>
		/// One shared buffer. Every GetPerformance call made without dst returns this same array,
		/// so the next such call overwrites the values.
		/// </summary>
		private static int[] performance_tmp = new int[PERID_END];

		private static ArrayUtil.CompareMethod<ItemData> compareBySort_;

		private static AppData apdat_;

		/// <summary>
		/// One timestamp per grade, 0 to GRADE_MAX. A value of 0 means that grade has not been
		/// acquired.
		/// </summary>
		public long[]		 acquireDate_= new long[GRADE_MAX + 1];

		public string		 name_;
		public int			 type_;
		public bool			 isShop_;
		public bool			 isLottery_;
		public int[][]		 saleTerms_;
		public int			 appearRank_;
		public sbyte[]		 appearTechnology_;
		private int			 value_;
		public int			 rare_;
		private int			 rank_;
		private int			 composeExp_;
		public int			 image_;
		public int			 carImage_;
		public int			 imageX_;
		public int			 imageY_;
		public int			 shadowImage_;
		public int			 shadowSX_;
		public int			 shadowSY_;
		public bool			 shadowClip_;
		public int			 iconX_;
		public int			 iconY_;
		public int			 iconScale_;
		/// <summary>
		/// Each row is laid out by the PERELEM_ constants: performance id, factor, base value and
		/// grade-max value.
		/// </summary>
		public int[][]		 performance_;
		private int			 fuel_;
		private int			 weight_;
		private int			 cost_;
		public int[][]		 data_;
		public string		 explain_;
		public int			 state_;
		public bool			 new_;
		public int			 highRecord_;
		public int			 sort_;
		public bool			 read_;
		public bool			 shopSale_;
		public bool			 shopNew_;
		public bool			 acquired_;
		public bool			 isAppearTerm_;
		/// <summary>
		/// Holds 0 when no row can grow with grade, and GRADE_MAX otherwise. NewGame sets it, and
		/// AddPerformance needs it.
		/// </summary>
		public int			 gradeMax_;
		/// <summary>
		/// Indexes into performance_ for the rows whose PERPARAM_SHOW is 1.
		/// </summary>
		public int[]		 displayPerformances_;
		public ItemData[] evolItems_;
		
		public PartsData(int id, string src)
		{
			sort_ = id;
			Load(src);
		}

		public override void NewGame()
		{
			new_ = false;
			highRecord_ = 0;
			shopSale_ = false;
			shopNew_ = false;
			// A fresh array of the same length clears every grade's date.
			acquireDate_ = new long[acquireDate_.Length];

			List<int> performances = new List<int>();
			for (int i = 0; i < performance_.Length; i++)
			{
				int[] performance = performance_[i];
				if (PERPARAMS[performance[0]][PERPARAM_SHOW] == 1)
				{
					performances.Add(i);
				}
			}
			displayPerformances_ = performances.ToArray();

			// 最大強化値
			gradeMax_ = 0;
			// A row whose base equals its max does not change with grade. One row that differs is
			// enough to allow grades up to 5.
			foreach (int[] performance in performance_)
			{
				if (performance[2] == performance[3])
				{
					continue;
				}
				gradeMax_ = GRADE_MAX;
				break;
			}

			// 進化アイテム
			List<ItemData> evolItems = new List<ItemData>();
			// Collects research items whose first exec script has 33 as its first value, a second
			// value under 100, and a second value equal to this part's type.
			foreach (ItemData item in apdat_.researchItemData_)
			{
				int[] execScript = item.execsScript_[0];
				if (execScript[0] == 33
					&& execScript[1] < 100
					&& type_ == execScript[1])
				{
					evolItems.Add(item);
				}
			}
			if (compareBySort_ == null)
			{
				compareBySort_ = new ArrayUtil.CompareMethod<ItemData>(CompareBySort);
			}
			// The comparer is cached in a static field the first time it is needed. It orders
			// items by ascending sort_.
			ArrayUtil.Sort<ItemData>(evolItems, compareBySort_, null);
			evolItems_ = evolItems.ToArray();

			// Resetting to unfound first means a part marked for initial finding gets new_ set
			// and, if it is sold in the shop, is put on sale at grade 0 without a popup.
			ChangeState(STATE_UNFINDED);
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);

				if (isShop_)
				{
					StartShopSale(false, 0);
				}
			}
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_						= JInteger.ParseInt(tmp[pp++]);
			name_					= tmp[pp++];
			type_					= JInteger.ParseInt(tmp[pp++]);
			isShop_					= JInteger.ParseInt(tmp[pp++]) == 1;
			isLottery_				= JInteger.ParseInt(tmp[pp++]) == 1;
			saleTerms_				= EventData.ReadScript(tmp[pp++]);
			appearRank_				= JInteger.ParseInt(tmp[pp++]);
			appearTechnology_		= Util.GetSByteArray(tmp[pp++]);
			value_					= JInteger.ParseInt(tmp[pp++]);
			rare_					= JInteger.ParseInt(tmp[pp++]);
			rank_					= JInteger.ParseInt(tmp[pp++]);
			composeExp_				= JInteger.ParseInt(tmp[pp++]);
			image_					= JInteger.ParseInt(tmp[pp++]);
			carImage_				= JInteger.ParseInt(tmp[pp++]);
			imageX_					= JInteger.ParseInt(tmp[pp++]);
			imageY_					= JInteger.ParseInt(tmp[pp++]);
			shadowImage_			= JInteger.ParseInt(tmp[pp++]);
			shadowSX_				= JInteger.ParseInt(tmp[pp++]);
			shadowSY_				= JInteger.ParseInt(tmp[pp++]);
			shadowClip_				= JInteger.ParseInt(tmp[pp++]) == 1;
			iconX_					= JInteger.ParseInt(tmp[pp++]);
			iconY_					= JInteger.ParseInt(tmp[pp++]);
			iconScale_				= JInteger.ParseInt(tmp[pp++]);
			performance_			= AppData.GetInt2Array(tmp[pp++]);
			fuel_					= JInteger.ParseInt(tmp[pp++]);
			weight_					= JInteger.ParseInt(tmp[pp++]);
			cost_					= JInteger.ParseInt(tmp[pp++]);
			data_					= AppData.GetInt2Array(tmp[pp++]);
			explain_				= tmp[pp++];
			flag_					= JInteger.ParseInt(tmp[pp++]);

			// Within the first "<po=...>" tag only, the first 'm' or 'b' is removed, so "<po=m3>"
			// becomes "<po=3>". If there is no closing '>', indexEnd is -1 and the loop does
			// nothing.
			int index = explain_.IndexOf("<po=");
			if (index != -1)
			{
				int indexEnd = explain_.IndexOf(">", index);
				int replaceIndex = -1;
				for (int i = index; i <= indexEnd; i++)
				{
					char c = StringEx.CharAt(explain_, i);
					if (c == 'm' || c == 'b')
					{
						replaceIndex = i;
						break;
					}
				}
				if (replaceIndex != -1)
				{
					explain_ = StringEx.SubstringJ(explain_, 0, replaceIndex) + StringEx.SubstringJ(explain_, replaceIndex + 1, StringEx.Length(explain_));
				}
			}

			// Any non-negative rank or technology requirement turns on the appear check. A value
			// of -1 means there is no requirement.
			if (appearRank_ >= 0)
			{
				isAppearTerm_ = true;
			}
			for (int i = 0; i < appearTechnology_.Length; i++)
			{
				if (appearTechnology_[i] >= 0)
				{
					isAppearTerm_ = true;
				}
			}

			if (value_ == -1)
			{
				// A missing value of -1 is derived from rank_ by easing from 0 to 10 over 11
				// steps.
				value_ = Graph.Easing(0, 10, 11, rank_);
			}
		}

		public void ChangeState(int state)
		{
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
				// UpdateShopSale runs before state_ changes. A part with no sale terms therefore
				// still reads as unfound here and is not put on sale by this call.
				UpdateShopSale();
			}

			state_ = state;
		}

		public override void Serialize(OutputStream os)
		{
			StreamUtil.WriteShort(os, (short)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteShort(os, (short)highRecord_);
			StreamUtil.WriteBoolean(os, shopSale_);
			StreamUtil.WriteBoolean(os, shopNew_);
			StreamUtil.WriteBoolean(os, acquired_);
			// The date block has a length prefix. Deserialize reads it back in the same field
			// order.
			StreamUtil.WriteShort(os, (short)acquireDate_.Length);
			for (int i = 0; i < acquireDate_.Length; i++)
			{
				StreamUtil.WriteLong(os, acquireDate_[i]);
			}
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadShort(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			highRecord_ = StreamUtil.ReadShort(stream);
			shopSale_ = StreamUtil.ReadBoolean(stream);
			shopNew_ = StreamUtil.ReadBoolean(stream);
			acquired_ = StreamUtil.ReadBoolean(stream);
			// The dates are cleared first, so any grade not read from the stream stays at 0.
			acquireDate_ = new long[acquireDate_.Length];	// かなり気休めのコードですが、パーツ改修前のデータを読むときのために一応
			// The date block is read only when the save's stored int at index 13 is at least 16.
			// The stored length must not be more than the array length of 6.
			if (apdat_.save_.ints[13] >= 16)
			{
				int len = StreamUtil.ReadShort(stream);
				for (int i = 0; i < len; i++)
				{
					acquireDate_[i] = StreamUtil.ReadLong(stream);
				}
			}
		}

		public bool CheckType(int bits)
		{
			return apdat_.partsTypeData_[type_].Check(bits);
		}

		public int GetTypeIcon()
		{
			return apdat_.partsTypeData_[type_].icon_;
		}

		public PartsTypeData GetPartsType()
		{
			return apdat_.partsTypeData_[type_];
		}

		public form.SubForm Find(bool popup = true)
		{
			ChangeState(STATE_FINDED);
			if (isShop_)
			{
				StartShopSale(popup);
			}

			// Always returns null. Callers only get the side effects of finding the part and
			// putting it on sale.
			return null;
		}

		public string GetName(int grade = 0, int feature = -1)
		{
			string name = name_;
			if (name.Contains('@'))
			{
				// Each '@' becomes the digit '4' + grade, so grade 1 gives '5'. Names without '@'
				// get "+grade" added instead, as in "Name+2".
				name = name.Replace('@', (char)('4' + grade));
			}
			else if (0 < grade)
			{
				name += "+" + grade;
			}

			if (feature != -1)
			{
				// The feature's name is passed to Language.LT as the first argument and the part
				// name as the argument after it.
				return Language.LT(apdat_.partsFeatureData_[feature].name_, name);
			}

			return name;
		}

		// 性能を取得
		public int GetPerformance(int perId)
		{
			int[] performances = GetPerformances();
			return performances[perId];
		}

		// 性能を取得
		public int GetPerformance(int perId, int level, int grade)
		{
			int[] performances = GetPerformances(level, grade);
			return performances[perId];
		}

		// 性能を取得
		public int[] GetPerformances(int[] dst = null)
		{
			if (dst == null)
			{
				dst = performance_tmp;
			}

			// The no-level form uses level 1 and grade 0.
			GetPerformances(1, 0, dst);

			return dst;
		}

		// 性能を取得
		public int[] GetPerformances(int level, int grade, int[] dst = null)
		{
			if (dst == null)
			{
				dst = performance_tmp;
			}
			// The whole buffer is cleared so that ids with no row in performance_ read as 0. dst
			// needs at least PERID_END entries.
			for (int i = 0; i < dst.Length; i++)
			{
				dst[i] = 0;
			}
			AddPerformance(level, grade, dst);
			return dst;
		}

		// 性能をテキストにして取得
		public string GetPerformanceText(int perId)
		{
			return GetPerformanceText(perId, GetPerformance(perId));
		}

		// 性能をテキストにして取得
		public static string GetPerformanceText(int perId, int value)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			return (GetPerformanceParam(perId, PERPARAM_IS_RATIO) == 1
				? (value >= 0 ? "+" : string.Empty) + value + "%"
				: JString.ValueOf(value));
		}

		public static int GetPerformanceParam(int perId, int index)
		{
			return PERPARAMS[perId][index];
		}


		// 性能を加算
		private void AddPerformance(int level, int grade, int[] performance)
		{
			for (int i = 0; i < performance_.Length; i++)
			{
				int[] param = performance_[i];

				// The grade part eases from base to max over gradeMax_ steps. When gradeMax_ is 0,
				// no row can grow with grade.
				int value = Graph.Easing(param[PERELEM_BASE], param[PERELEM_MAX], gradeMax_, grade);
				int bonus = 0;
				try
				{
					int[] perParam = PERPARAMS[param[PERELEM_ID]];
					// The level bonus applies only when the GOOD flag agrees with the sign of the
					// base. A good stat needs a positive base, and a stat marked not good, such as
					// FUELRATIO, needs a base of 0 or less.
					if ((perParam[PERPARAM_GOOD] == 1) == (param[PERELEM_BASE] > 0))
					{
						// 成長値
						int level0 = param[PERELEM_BASE] * perParam[PERPARAM_RATIO] / 100;

						// 基本性能分を足す
						if (param[PERELEM_BASE] >= PERID_TURBO)
						{
							level0 += perParam[PERPARAM_BASE];
						}

						// The level cap grows with the part's value and rarity: it eases from 30
						// toward 99 on GetValue() + rare_ * 3.
						int levelMax = Graph.Easing(30, LEVEL_MAX, 10, GetValue(0) + rare_ * 3);

						{
							int lv = level;
							int prev = 1;
							// Example at level 20: segment 1 uses now 19 and next 9, segment 2
							// uses now 10 and next 20, and segment 3 stops because now is -10.
							// With level0 at 90, the first two segments each ease toward 45.
							for (int i2 = 0; i2 < LEVELBONUS.Length; i2++)
							{
								int now = lv - prev;
								int next = LEVELBONUS[i2][0] - prev;
								int max = levelMax - prev;
								if (now <= 0)
								{
									break;
								}
								int value1 = Graph.Easing(0, level0 * LEVELBONUS[i2][1] / 100, next, now);
								int value2 = Graph.Easing(0, level0 * LEVELBONUS[i2][1] / 100, next, max);
								if (value1 > value2)
								{
									// If the current level's bonus is more than the bonus at
									// levelMax, only half of the excess is kept.
									value1 = value2 + (value1 - value2) / 2;
								}
								bonus += value1;
								prev = LEVELBONUS[i2][0];
							}
						}
					}
				}
				catch (Exception)
				{
					// An exception in the bonus math is logged with the part name and row length,
					// and the row keeps the bonus added up so far.
					Log.Info(name_ + ":" + param.Length, null);
				}
				// This assigns and does not add, so two rows with the same id leave only the later
				// one's value.
				performance[param[PERELEM_ID]] = value + bonus;
			}
		}

		// 初期速度
		public int GetBaseSpeed()
		{
			return apdat_.GetSpeedFromDevelopRank(rank_);
		}

		public static bool IsRoadType(string str)
		{
			// Returns true only for exact matches with the labels at ONROAD, OFFROAD or FROZEN.
			if (PERNAMES[PERID_ONROAD] == str)
			{
				return true;
			}

			if (PERNAMES[PERID_OFFROAD] == str)
			{
				return true;
			}

			if (PERNAMES[PERID_FROZEN] == str)
			{
				return true;
			}

			return false;
		}

		public void StartShopSale(bool popup, int grade = 0)
		{
			bool exists = false;
			for (int i = 0; i < apdat_.salePartsList_.Count; i++)
			{
				if (apdat_.salePartsList_[i].GetData() == this)
				{
					exists = true;
					break;
				}
			}
			// If the part is not in the list but shopSale_ is already set, it is not listed again.
			// Otherwise the sale flags are set before the entry is added.
			if (!exists)
			{
				if (shopSale_)
				{
					return;
				}
				shopSale_ = true;
				shopNew_ = true;
			}

			game.Parts parts;
			bool sale = AddShopSale(grade, out parts);
			if (popup)
			{
				// パーツをお店に仕入れました
				if (!Check(FLAG_INIT_FIND) || grade != 0)
				{
					apdat_.AddPopupScriptBuffer(null, 0, Language.LT("『<co=0,0,200><0></co>』进货了", parts.GetName()), apdat_.characters_[(int)CHARA.SNIPER], -1, POPUPACTION.ICON_PARTS, 0);
				}
			}
		}

		private bool AddShopSale(int grade, out game.Parts parts)
		{
			for (int i = 0; i < apdat_.salePartsList_.Count; i++)
			{
				// Sale entries are unique by part and grade. An existing entry is returned through
				// parts, and false means nothing was added.
				if (apdat_.salePartsList_[i].GetData() == this && apdat_.salePartsList_[i].grade_ == grade)
				{
					parts = apdat_.salePartsList_[i];
					return false;
				}
			}
			parts = new game.Parts(this, null);
			parts.SetGrade(grade);
			parts.new_ = true;

			apdat_.salePartsList_.Add(parts);

			return true;
		}

		public void UpdateShopSale(bool popup = true)
		{
			// Does nothing once the part is on sale or if it is not a shop part. Sale terms decide
			// when they exist, and the found state decides when they do not.
			if (shopSale_ || !isShop_)
			{
				return;
			}

			bool term = false;
			if (saleTerms_.Length > 0)
			{
				term = apdat_.CheckTermScript(saleTerms_);
			}
			else
			{
				term = (state_ != STATE_UNFINDED);
			}
			if (term)
			{
				StartShopSale(popup);
			}
		}

		public bool CheckAppearTerm()
		{
			return CheckAppearTerm(isAppearTerm_, appearRank_, appearTechnology_);
		}

		public static bool CheckAppearTerm(bool isAppearTerm, int appearRank, sbyte[] appearTechnology)
		{
			if (!isAppearTerm)
			{
				return false;
			}

			AppData apdat = AppData.GetInstance();

			// Example: a required rank of 3 when the team rank is 2 blocks the part.
			if (appearRank >= 0 && appearRank > apdat.save_.ints[(int)ISV.TEAM_RANK])
			{
				return false;
			}

			if (appearTechnology != null)
			{
				for (int i = 0; i < appearTechnology.Length; i++)
				{
					// Each technology index with a requirement needs technologyData_[i].level_ to
					// be at least that requirement.
					if (appearTechnology[i] >= 0 && appearTechnology[i] > apdat.technologyData_[i].level_)
					{
						return false;
					}
				}
			}
			return true;
		}

		public int GetValue(int grade = 0)
		{
			// The grade argument is ignored.
			return value_ != -1 ? value_ : 1;
		}

		public int GetRank(int grade = 0)
		{
			return rank_;
		}

		public int GetPrice(int level, int grade = 0)
		{
			int price = cost_;

			int l = (level - 1);

			// Example: cost 1000 at level 5 and grade 0 gives l = 4, so 1000 + 100 + 80 = 1180,
			// before the grade multiplier and rounding.
			price = price + l * price / 40 + l * l * 5 + grade * 4000;
			price = price * Graph.Easing(100, 300, 5, grade) / 100;

			return Util.GetRoundValue(price);
		}

		public int GetWeight(int grade = 0)
		{
			// Truncated down to a multiple of 100, so 1250 becomes 1200.
			return weight_ / 100 * 100;
		}

		public int GetComposeExp(int grade = 0)
		{
			int value = composeExp_;
			for (int i = 0; i < grade; i++)
			{
				// Example: 100 becomes 120 at grade 1 and 140 at grade 2. The second step is 142 /
				// 5 = 28.4, which truncates to 28, times 5.
				value = (int)((value * 1.1f + 10f) / 5f) * 5;
			}
			return value;
		}

		public int GetEvolutionCost(int grade)
		{
			// Half of the table entry, so grade 0 costs 25. Grades outside 0 to 4 run past the
			// table.
			return EVOLUTION_COST[grade] / 2;
		}

		public long GetEvolutionTime(int grade)
		{
			return EVOLUTION_TIME[grade];
		}

		public int GetGear(int grade = 0)
		{
			for (int i = 0; i < performance_.Length; i++)
			{
				if (performance_[i][0] == PERID_GEAR)
				{
					// Uses level 1 and the shared performance buffer. Parts with no gear row get
					// 0.
					return GetPerformance(PERID_GEAR, 1, grade);
				}
			}

			return 0;
		}

		public int GetNextExp(int level)
		{
			if (level >= LEVEL_MAX)
			{
				return -1;
			}

			// Level 99 and above returns -1. Example: level 3 with a multiplier of 100 gives 27,
			// which truncates to 25.
			int v = (15 + (level - 1) * 6) * Graph.Easing(100, 400, 9, GetValue() - 1) / 100;
			v = (v / 5) * 5;

			return v;
		}

		public int GetFuelCost(int level = 1)
		{
			int l = level - 1;
			int v;
			// Type 4 starts from 3500 and not from 300.
			if (type_ == 4)
			{
				v = 3500 + l * 100 + l * l * 5;
			}
			else
			{
				v = 300 + l * 140 + l * l * 5;
			}
			// Example: level 1 with both multipliers at 100 gives 300 / 15 = 20. The clamp keeps
			// the result at least 1 before rounding.
			v = v * Graph.Easing(100, 300, 10, GetValue()) / 100;
			v = v * fuel_ / 100;
			v /= 15;
			v = AppData.ClampMin(v, 1);

			return Util.GetRoundValue(v);
		}

		public void UpdateAcquireDate(int grade)
		{
			// Only the first acquisition of each grade is stored. Grades outside the array are
			// ignored.
			if (grade < acquireDate_.Length && acquireDate_[grade] == 0)
			{
				acquireDate_[grade] = AppData.GetTimeMillis();
			}
		}

		private static long CompareBySort(ItemData x, ItemData y)
		{
			// The difference is returned as a long and gives ascending sort_ order.
			return x.sort_ - y.sort_;
		}
	}
}
