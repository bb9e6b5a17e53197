/*
 * Holds one car's catalogue entry, parsed from a tab-separated line, along with its per-save
 * progress: tune counts, discovery state, shop flags, records and acquisition times. Spec values
 * are read through GetSpeck, which starts from the raw or softened spec array and layers drive
 * effects and tuning on top. The evolution, level, tune and skill helpers build on that result.
 * Load must run before NewGame, and NewGame before Deserialize, because Deserialize fills the
 * highRecord_ array that NewGame allocates. Shared tables are reached through a static AppData
 * instance cached on the first Load.
 */
using System;
using System.Collections.Generic;
using form;
using game;
using game.factory;
using kairo;
using kairo.unity;
using kairo.unity.graph;
using kairo.unity.ui;
using kairo.unity.util;
using main;

namespace data{
	public class CarData : BaseData {
		/// <summary>
		/// Spec indices shared by speck_, devSpeck_, SPECKPARAMS and both name tables; SPECK_END is
		/// their count, 28.
		/// </summary>
		public	const	int	SPECK_DURABILITY	=	0;
		public	const	int	SPECK_SPEED			=	1;
		public	const	int	SPECK_ACCEL			=	2;
		public	const	int	SPECK_CURVE			=	3;
		public	const	int	SPECK_EXTENSION		=	4;
		public	const	int	SPECK_NITRO_NUM		=	5;
		public	const	int	SPECK_NITRO_CAP		=	6;
		public	const	int	SPECK_MILEAGE		=	7;
		public	const	int	SPECK_FUELRATIO		=	8;
		public	const	int	SPECK_PUBLICITY		=	9;
		public	const	int	SPECK_REPAIR		=	10;
		public	const	int	SPECK_ANALYSIS		=	11;
		public	const	int	SPECK_EXPERIENCE	=	12;
		public	const	int	SPECK_DRIVE_ASSIST	=	13;
		public	const	int	SPECK_BRAKE			=	14;
		public	const	int	SPECK_GUARD			=	15;
		public	const	int	SPECK_SLIPSTREAM	=	16;
		public	const	int	SPECK_STARTDASH		=	17;
		public	const	int	SPECK_DOWNFORCE		=	18;
		public	const	int	SPECK_BOOST			=	19;
		public	const	int	SPECK_GEAR			=	20;
		public	const	int	SPECK_POWER			=	21;
		public	const	int	SPECK_ONROAD		=	22;
		public	const	int	SPECK_OFFROAD		=	23;
		public	const	int	SPECK_WET			=	24;
		public	const	int	SPECK_FROZEN		=	25;
		public	const	int	SPECK_WEIGHT		=	26;
		public	const	int	SPECK_COST			=	27;
		public	const	int	SPECK_END			=	28;
		
		/// <summary>
		/// One display name per spec index, 28 entries in SPECK_* order; SPECKNAMES2 holds shorter
		/// labels in the same order.
		/// </summary>
		public	static	readonly	string[]	SPECKNAMES	=
		{
			"强度",
			"速度",
			"加速",
			"转弯",
			"扩张性",
			"硝化",
			"硝化",
			"油耗",
			"油耗补正",
			"宣传效果",
			"修理效率",
			"分析效率",
			"经验效率",
			"运转辅助",
			"刹车",
			"坚固",
			"滑流",
			"起始冲刺",
			"下压力",
			"增幅",
			"齿轮",
			"速度",
			"公路",
			"越野",
			"湿路",
			"冰雪路",
			"重量",
			"开发费",
		};
		
		public	static	readonly	string[]	SPECKNAMES2	=
		{
			"强度",
			"速度",
			"加速",
			"转弯",
			"扩张",
			"硝化",
			"硝化",
			"油耗",
			"油耗",
			"宣传",
			"修理",
			"分析",
			"经验",
			"驾驶",
			"刹车",
			"坚固",
			"滑流",
			"起始",
			"下压力",
			"增幅",
			"齿轮",
			"速度",
			"公路",
			"越野",
			"湿路",
			"冰雪",
			"重量",
			"开发费",
		};
		
		public	static readonly int[] SPECKICONS =
		{
			SPECK_GEAR,
			SPECK_POWER,
			SPECK_ONROAD,
			SPECK_OFFROAD,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			240,
			241,
			242,
			243,
			-2,
		};
		
		/// <summary>
		/// One row per spec index, whose five columns are read through the SPECKPARAM_* constants:
		/// level bonus base and ratio, evolution base and ratio, and SPECKFLAG_* bits. For example,
		/// speed's 704 is 512+128+64, which is LEVEL, RANDOM and DRIVE_MUL2.
		/// </summary>
		public static readonly int[][] SPECKPARAMS	=
		{
			//	アップ基本値		アップ補正	出現進化値	成長補正	フラグ		項目名
			new[]{	0,	0,	0,	50,		64	},	//強度
			new[]{	50,	10,	30,	20,		704	},	//速度
			new[]{	50,	10,	30,	20,		704	},	//加速
			new[]{	50,	10,	30,	20,		704	},	//転弯
			new[]{	0,	0,	0,	0,		16	},	//拡張性
			new[]{	0,	0,	0,	0,		16	},	//ニトロ数
			new[]{	0,	0,	0,	0,		2048+16	},	//ニトロ容量
			new[]{	0,	0,	0,	-20,	2048+32	},	//油費
			new[]{	0,	0,	0,	0,		20	},	//油費補正
			new[]{	0,	0,	0,	0,		20	},	//宣伝	
			new[]{	0,	0,	0,	0,		20	},	//修理	
			new[]{	0,	0,	0,	0,		20	},	//分析	
			new[]{	0,	0,	0,	0,		20	},	//経験	
			new[]{	0,	0,	0,	0,		20	},	//運転	
			new[]{	0,	0,	0,	0,		20	},	//ブレーキ	
			new[]{	0,	0,	0,	0,		20	},	//固さ	
			new[]{	0,	0,	0,	0,		20	},	//滑流	
			new[]{	0,	0,	0,	0,		20	},	//発進	
			new[]{	0,	0,	0,	200,	16	},	//下方圧力	
			new[]{	0,	0,	0,	200,	16	},	//増幅	
			new[]{	0,	0,	0,	0,		1024	},	//ギア
			new[]{	0,	0,	0,	0,		4	},	//パワー
			new[]{	0,	0,	0,	0,		28	},	//公道	
			new[]{	0,	0,	0,	0,		28	},	//悪路	
			new[]{	0,	0,	0,	0,		28	},	//湿路	
			new[]{	0,	0,	0,	0,		28	},	//寒冷	
			new[]{	0,	0,	0,	0,		256+32	},	//重量	
			new[]{	0,	0,	0,	0,		2048+512+32+2	},	//開発費	
		};
		
		/// <summary>
		/// Bit values combined in the SPECKPARAM_FLAG column and tested with BitUtil.Check;
		/// GetSpeck, GetSpeckText and the bonus methods branch on them.
		/// </summary>
		public	const	int	SPECKFLAG_RANK				=	1;
		public	const	int	SPECKFLAG_MONEY				=	2;
		public	const	int	SPECKFLAG_RATIO				=	4;
		public	const	int	SPECKFLAG_ROAD				=	8;
		public	const	int	SPECKFLAG_DRIVE_ADD			=	16;
		public	const	int	SPECKFLAG_DRIVE_MUL			=	32;
		public	const	int	SPECKFLAG_DRIVE_MUL2		=	64;
		public	const	int	SPECKFLAG_RANDOM			=	128;
		public	const	int	SPECKFLAG_DECIMAL			=	256;
		public	const	int	SPECKFLAG_LEVEL				=	512;
		public	const	int	SPECKFLAG_SET				=	1024;
		public	const	int	SPECKFLAG_COMMA				=	2048;
		
		public	const	int	SPECKPARAM_LV_BASE		=	0;
		public	const	int	SPECKPARAM_LV_RATIO		=	1;
		public	const	int	SPECKPARAM_EV_BASE		=	2;
		public	const	int	SPECKPARAM_EV_RATIO		=	3;
		public	const	int	SPECKPARAM_FLAG			=	4;
		
		/// <summary>
		/// Bits for the flag_ value read last in Load; GetImage and GetImageFile test FLAG_PAINT
		/// and FLAG_DAMAGED_PAINT through Check.
		/// </summary>
		public	const	int	FLAG_INIT_FIND			=	1;
		public	const	int	FLAG_SHAKE				=	2;
		public	const	int	FLAG_PAINT				=	4;
		public	const	int	FLAG_DAMAGED_PAINT		=	8;
		public	const	int	FLAG_RANDOM				=	16;
		public	const	int	FLAG_LAMP_FLUSH			=	32;
		public	const	int	FLAG_HEADLIGHT			=	64;
		public	const	int	FLAG_MOB				=	128;
		public	const	int	FLAG_FREE_LOT			=	256;
		public	const	int	FLAG_FLY				=	512;
		public	const	int	FLAG_HIDE				=	1024;
		
		public	const	int	STATE_UNFINDED			=	0;
		public	const	int	STATE_FINDED			=	1;
		
		/// <summary>
		/// TUNEMAX caps each tuneCount_ entry; the TUNE_* slots follow the order GetSpeckTuneBonus
		/// maps: speed, accel, curve, durability.
		/// </summary>
		public	const	int	TUNEMAX					=	10;
		public	const	int	TUNE_SPEED				=	0;
		public	const	int	TUNE_ACCEL				=	1;
		public	const	int	TUNE_CURVE				=	2;
		public	const	int	TUNE_DURABILITY			=	3;
		public	const	int	TUNE_END				=	4;
		
		public	const	int	BOOSTTYPE_FLY				=	0;
		public	const	int	BOOSTTYPE_PATLIGHT_SINGLE	=	1;
		public	const	int	BOOSTTYPE_PATLIGHT_TRIPLE	=	2;
		
		public	const	int	ID_AIRPLANE				=	37;
		
		public	int		sort_;
		public	string	name_;
		public	string	omitName_;
		public	int		bodyStyle_;
		public	bool	isShop_;
		public	bool	isLottery_;
		public	int[][]	saleTerms_;
		public	int		appearRank_;
		public	sbyte[]	appearTechnology_;
		
		public	int		sebId_;
		
		public	int		tire_;
		public	int		lamp_;
		public	int		nose_;
		
		public	int		kitScale_;
		
		public	int		boostType_;
		public	int[][]	boostOffset_;
		public	int[][]	slipstreamOffset_;
		
		private	int 	value_;
		public	int		rare_;
		public	int		lotRatio_;
		private	int		rank_;
		private	int		composeExp_;
		public	int		waisted_;
		private	int[]	speck_;
		public	int		feature_;
		
		public	string	explain_;
		
		/// <summary>
		/// Compared against 0 and 1, matching STATE_UNFINDED and STATE_FINDED.
		/// </summary>
		public	int		state_;
		private	int[]	devSpeck_;
		/// <summary>
		/// Steps done per TUNE_* slot, each from 0 to TUNEMAX.
		/// </summary>
		public	int[]	tuneCount_	=	new int[4];
		
		public	bool	new_;
		public	int		devcnt_;
		
		public	bool	read_;
		
		public	bool	shopSale_;
		public	bool	shopNew_;
		
		public	int[]	highRecord_;
		
		public	bool	acquired_;
		/// <summary>
		/// Time each grade was first reached, 0 meaning not yet; index 0 is stamped when the car is
		/// found.
		/// </summary>
		public	long[]	acquireDate_	=	new long[4];
		
		public	int		tuneBonus_;
		
		public	bool	isAppearTerm_;
		
		public	int		gradeMax_;
		
		public	bool	tunePossible_;
		public	bool	tuneNew_;
		
		public	ItemData[]	evolItems_;
		
		public	static readonly int[]	TUNESTATUS	=	new[]{1,2,3,0};
		public	static readonly int[]	MAINSPECKS	=	new[]{0,1,2,3};
		public	static readonly int[]	ROADSPECKS	=	new[]{SPECK_ONROAD,SPECK_OFFROAD,SPECK_WET,SPECK_FROZEN};
		public	static readonly int[]	EVOL_SPECKS	=	new[]{1,2,3};
		/// <summary>
		/// Twelve rows, the same count as DEVELOP_TIME and ANALYZE_DATA, which are indexed by
		/// rank_; the columns are named by the RANKPARAM_* constants.
		/// </summary>
		public	static readonly int[][]	RANKPARAMS	=
		{
			new[]{	80,		100,	10,		10	},
			new[]{	85,		125,	SPECK_GEAR,	SPECK_GEAR	},
			new[]{	90,		150,	60,		LEVEL_HIGH	},
			new[]{	95,		175,	80,		40	},
			new[]{	100,	200,	100,	50	},
			new[]{	105,	225,	120,	60	},
			new[]{	110,	250,	140,	70	},
			new[]{	115,	275,	160,	80	},
			new[]{	120,	300,	180,	90	},
			new[]{	125,	325,	200,	100	},
			new[]{	130,	350,	220,	110	},
			new[]{	135,	375,	240,	120	},
		};
		public	const	int	RANKPARAM_MUL	=	0;
		public	const	int	RANKPARAM_DEC	=	1;
		public	const	int	RANKPARAM_TEC	=	2;
		public	const	int	RANKPARAM_BONUS	=	3;
		
		public	const	int	GRADE_MAX	=	3;
		public	static readonly string[]	GRADEFILES	=	new[]{"","_s","_ss","_sss"};
		
		public	static readonly int[]	DESIGNSPECKS	=	new[]{1,2,3};
		
		public	static readonly int[]	EVOLUTION_COST	=	new[]{80,250,600};
		/// <summary>
		/// Evolution durations in milliseconds, one per grade step: 1, 4 and 10 hours.
		/// </summary>
		public	static readonly long[]	EVOLUTION_TIME	=	new[]{
			1000L*60L*60L*1L,
			1000L*60L*60L*4L,
			1000L*60L*60L*10L,
		};
		
		private	const	int	LEVEL_MAX	=	99;
		private	const	int	LEVEL_HIGH	=	30;
		/// <summary>
		/// Segments for GetSpeckLevelBonus: each row gives the level a segment ends at and the
		/// percent of the level bonus it grants. Levels up to 10 and up to 30 each give 50%, and
		/// levels up to 99 give 200%.
		/// </summary>
		private	static readonly int[][]	LEVELBONUS	=	new[]{
			new[]{	  10,	50	},
			new[]{	LEVEL_HIGH,	50	},
			new[]{	LEVEL_MAX,	200	},
		};
		
		/// <summary>
		/// Development days per rank_; GetDevelopTime converts them to seconds.
		/// </summary>
		private static readonly int[]	DEVELOP_TIME	=	new[]{	2,	2,	3,	3,	4,	4,	5,	5,	6,	6,	7,	7	};
		
		private static readonly int[]	ANALYZE_DATA	=	new[]{	SPECK_GEAR,	SPECK_GEAR,	LEVEL_HIGH,	LEVEL_HIGH,	40,	40,	55,	55,	70,	70,	90,	90	};
		
		/// <summary>
		/// Cached on the first Load and shared by every instance and by static helpers such as
		/// GetSpeckText's compatibility-rank path.
		/// </summary>
		private static AppData	apdat_;
		
		/// <summary>
		/// Created once in NewGame and reused for every later sort.
		/// </summary>
		private static ArrayUtil.CompareMethod<ItemData>	sortComparer_;
		
		/// <summary>
		/// sort_ takes the constructor's id, while id_ comes from the first field of src, so the
		/// two can differ.
		/// </summary>
		public CarData(int id, string src) {
			this.sort_ = id;
			this.Load(src);
		}
		
		public override void NewGame() {
			this.tuneCount_		=	new int[4];
			this.devcnt_		=	0;
			this.new_			=	false;
			this.highRecord_	=	new int[4];
			
			this.tuneBonus_		=	0;
			
			this.shopSale_		=	false;
			this.shopNew_		=	false;
			
			this.tunePossible_	=	false;
			this.tuneNew_		=	false;
			
			this.gradeMax_	=	GRADE_MAX;
			
			this.acquireDate_	=	new long[this.acquireDate_.Length];
			
			// Collects this body style's evolution items. With bodyStyle_ 3, an item whose first
			// script row is {33, 103, ...} is kept, but {33, 3, ...} is not, because the second
			// value must be at least 100.
			List<ItemData> list = new List<ItemData>();
			
			foreach (ItemData itemData in apdat_.researchItemData_)
			{
				int[] script = itemData.execsScript_[0];
				if (script[0] == 33 && 100 <= script[1] && this.bodyStyle_ == script[1] % 100)
				{
					list.Add(itemData);
				}
			}
			
			List<ItemData> list2 = list;
			if (sortComparer_ == null)
			{
				sortComparer_ = new ArrayUtil.CompareMethod<ItemData>(CompareSort);
			}
			// Orders the items ascending by sort_ through CompareSort.
			ArrayUtil.Sort<ItemData>(list2, sortComparer_, null);
			this.evolItems_	=	list.ToArray();
			
			// Resetting to 0 first lets the following ChangeState(1) see a 0-to-1 transition, so
			// cars found from the start still get their acquisition flags and shop check.
			this.ChangeState(0);
			
			// 1 here is the value of FLAG_INIT_FIND.
			if (this.Check(1))
			{
				this.ChangeState(1);
			}
		}
		
		/// <summary>
		/// Reads 27 tab-separated fields in a fixed order. A short line throws
		/// IndexOutOfRangeException, and a non-numeric integer field throws a FormatException from
		/// int.Parse.
		/// </summary>
		public void	Load(string src)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			
			int	idx	=	0;
			string[] sary	=	StringUtil.Split(src, "\t");
			
			this.id_			=	int.Parse(sary[idx++]);
			this.name_			=	sary[idx++];
			this.omitName_		=	sary[idx++];
			this.bodyStyle_		=	int.Parse(sary[idx++]);
			this.isShop_		=	int.Parse(sary[idx++]) == 1;
			this.isLottery_		=	int.Parse(sary[idx++]) == 1;
			this.saleTerms_		=	EventData.ReadScript(sary[idx++]);
			this.appearRank_	=	int.Parse(sary[idx++]);
			this.appearTechnology_	=	Util.GetSByteArray(sary[idx++]);
			this.sebId_			=	int.Parse(sary[idx++]);
			this.tire_			=	int.Parse(sary[idx++]);
			this.lamp_			=	int.Parse(sary[idx++]);
			this.nose_			=	int.Parse(sary[idx++]);
			this.kitScale_		=	int.Parse(sary[idx++]);
			this.boostType_		=	int.Parse(sary[idx++]);
			this.boostOffset_	=	Util.GetInt2Array(sary[idx++]);
			this.slipstreamOffset_	=	Util.GetInt2Array(sary[idx++]);
			this.value_			=	int.Parse(sary[idx++]);
			this.rare_			=	int.Parse(sary[idx++]);
			this.lotRatio_		=	int.Parse(sary[idx++]);
			this.rank_			=	int.Parse(sary[idx++]);
			this.composeExp_	=	int.Parse(sary[idx++]);
			this.waisted_		=	int.Parse(sary[idx++]);
			this.speck_			=	AppData.GetIntArray(sary[idx++]);
			this.feature_		=	int.Parse(sary[idx++]);
			this.explain_		=	sary[idx++];
			this.flag_			=	int.Parse(sary[idx++]);
			
			// isAppearTerm_ is only ever set to true here, when the rank or any technology
			// requirement is non-negative; negative values therefore mean no requirement.
			if (this.appearRank_ >= 0)
			{
				this.isAppearTerm_	=	true;
			}
			
			for (int i = 0; i < this.appearTechnology_.Length; i++)
			{
				if (this.appearTechnology_[i] >= 0)
				{
					this.isAppearTerm_	=	true;
				}
			}
			
			if (this.value_ == -1)
			{
				// Fills in an eased value from rank_ when none is given; the third argument is
				// SPECK_ANALYSIS, whose value is 11.
				this.value_	=	Graph.Easing(0, 10, SPECK_ANALYSIS, this.rank_);
			}
			
			// devSpeck_ copies speck_ but softens speed, accel and curve above 65. A raw 90
			// becomes 65 + 25/5 = 70, while 65 or less stays the same. GetSpeck reads this copy by
			// default.
			this.devSpeck_	=	new int[this.speck_.Length];
			
			System.Array.Copy(this.speck_, 0, this.devSpeck_, 0, this.devSpeck_.Length);
			
			foreach (int tune in new[]{SPECK_SPEED, SPECK_ACCEL, SPECK_CURVE})
			{
				if (this.devSpeck_[tune] > 65)
				{
					this.devSpeck_[tune]	=	65 + (this.devSpeck_[tune] - 65) / 5;
				}
			}
		}
		
		/// <summary>
		/// Only the 0-to-1 transition has side effects: it marks the car new and acquired, stamps
		/// acquireDate_[0], and opens tuning the first time. state_ is assigned before
		/// UpdateShopSale because, for a car without sale terms, that method requires state_ != 0.
		/// </summary>
		public void	ChangeState(int state)
		{
			if (this.state_ == 0 && state == 1)
			{
				this.new_	=	true;
				
				if (!this.tunePossible_)
				{
					this.tuneNew_		=	true;
					this.tunePossible_	=	true;
				}
				
				this.acquired_	=	true;
				this.acquireDate_[0] = AppData.GetTimeMillis();
				
				this.state_	=	state;
				this.UpdateShopSale(true);
			}
			
			this.state_	=	state;
		}
		
		/// <summary>
		/// The field order here must match Deserialize exactly. state_, tuneBonus_ and each high
		/// record are cast to short, so values outside -32768..32767 keep only their low 16 bits.
		/// </summary>
		public override void Serialize(java.io.OutputStream os)
		{
			//tune
			StreamUtil.WriteArray(os, this.tuneCount_, 4);
			
			//devenop
			StreamUtil.WriteInt(os, this.devcnt_);
			
			//イベント
			StreamUtil.WriteShort(os, (short) this.state_);
			StreamUtil.WriteBoolean(os, this.new_);
			
			//ショップ
			StreamUtil.WriteBoolean(os, this.shopSale_);
			StreamUtil.WriteBoolean(os, this.shopNew_);
			
			//獲得フラグ
			StreamUtil.WriteBoolean(os, this.acquired_);
			//tune新規フラグ
			StreamUtil.WriteBoolean(os, this.tuneNew_);
			//tune可能フラグ
			StreamUtil.WriteBoolean(os, this.tunePossible_);
			
			StreamUtil.WriteShort(os, (short) this.tuneBonus_);
			
			for (int i = 0; i < this.highRecord_.Length; i++)
			{
				StreamUtil.WriteShort(os, (short) this.highRecord_[i]);
			}
			
			// The count prefix tells Deserialize how many longs follow.
			StreamUtil.WriteShort(os, (short) this.acquireDate_.Length);
			for (int i = 0; i < acquireDate_.Length; i++)
			{
				StreamUtil.WriteLong(os, this.acquireDate_[i]);
			}
		}
		
		/// <summary>
		/// Fills arrays in place, so highRecord_ must already be allocated, and its length decides
		/// how many shorts are read.
		/// </summary>
		public override void Deserialize(java.io.InputStream stream)
		{
			//tune
			this.tuneCount_		=	StreamUtil.ReadArray<int[]>(stream, 4);
			
			//devenop
			this.devcnt_		=	StreamUtil.ReadInt(stream);
			
			//イベント
			this.state_			=	StreamUtil.ReadShort(stream);
			this.new_			=	StreamUtil.ReadBoolean(stream);
			
			//ショップ
			this.shopSale_		=	StreamUtil.ReadBoolean(stream);
			this.shopNew_		=	StreamUtil.ReadBoolean(stream);
			
			//獲得フラグ
			this.acquired_	=	StreamUtil.ReadBoolean(stream);
			
			// The tune flags are read only when the save's int at index 13 (the value of
			// SPECK_DRIVE_ASSIST) is at least 4; otherwise they keep their current values.
			if(apdat_.save_.ints[SPECK_DRIVE_ASSIST] >= 4)
			{
				this.tuneNew_	=	StreamUtil.ReadBoolean(stream);
				this.tunePossible_	=	StreamUtil.ReadBoolean(stream);
			}
			
			this.tuneBonus_		=	StreamUtil.ReadShort(stream);
			
			for (int i = 0; i < this.highRecord_.Length; i++)
			{
				this.highRecord_[i]	=	StreamUtil.ReadShort(stream);
			}
			
			// Dates start zeroed at the current length and are read only when that save int is at
			// least 16; the stored count then decides how many longs are read.
			this.acquireDate_	=	new long[this.acquireDate_.Length];
			if(apdat_.save_.ints[SPECK_DRIVE_ASSIST] >= 16)
			{
				var num	=	StreamUtil.ReadShort(stream);
				for (int i = 0; i < num; i++)
				{
					this.acquireDate_[i]	=	StreamUtil.ReadLong(stream);
				}
			}
		}
		
		/// <summary>
		/// Starts from devSpeck_, or from raw speck_ when develop is false. A drive effect is
		/// applied by the first matching flag, in the order RANK, DRIVE_MUL, DRIVE_MUL2, and
		/// otherwise by plain addition. The tune bonus is then added if requested, and the result
		/// is clamped at 0.
		/// </summary>
		public int GetSpeck(int speckId, DriveData drive = null, bool tune = false, bool develop = true) {
			int value = this.speck_[speckId];
			
			if (develop)
			{
				value	=	this.devSpeck_[speckId];
			}
			
			int flag = SPECKPARAMS[speckId][SPECKPARAM_FLAG];
			
			if (drive != null && drive.effect_[speckId] != 0) {
				int drivevalue = drive.effect_[speckId];
				
				if (BitUtil.Check(flag, SPECKFLAG_RANK)) {
					value += drivevalue;
				} else if (BitUtil.Check(flag, SPECKFLAG_DRIVE_MUL)) {
					// Percentage scale: a value of 120 with an effect of 90 gives 108.
					value = value * drivevalue / 100;
				} else if (BitUtil.Check(flag, SPECKFLAG_DRIVE_MUL2)) {
					// DRIVE_MUL2 uses only the effect's sign, not its size. Half the value (a
					// tenth for durability) is halved above 15 and again above 30. Value 200 gives
					// 100, then 15+85/2 = 57, then 30+27/2 = 43, so ±43; durability 500 gives 50,
					// then 32, then 31.
					int base2 = value * 50 / 100;
					if (speckId == SPECK_DURABILITY) {
						base2 = value * 10 / 100;
					}
					
					int threshold = 15;
					for (int i = 0; i < 2; i++) {
						if (base2 > threshold) {
							base2 = threshold + (base2 - threshold) / 2;
						}
						threshold *= 2;
					}
					
					if (drivevalue > 0) {
						value += base2;
					} else {
						value -= base2;
					}
				} else {
					value += drivevalue;
				}
			}
			
			if (tune) {
				value += this.GetSpeckTuneBonus(speckId);
			}
			
			// Subtractive effects that go below zero end at 0.
			return AppData.ClampMin(value, 0);
		}
		
		/// <summary>
		/// Adjusts an already computed value by the car's single feature skill. GetSkillValue
		/// returns 0 for any script but the feature's own, so at most one adjustment applies. Guard
		/// 50 with a skill value of 20 becomes 60.
		/// </summary>
		public int GetFeatureSpeck(int speckId, int value) {
			SkillData.Script effect	=	SkillData.Script.None;
			if(speckId == 15)	effect	=	SkillData.Script.Guard;
			if(speckId == 16)	effect	=	SkillData.Script.SlipStream;
			if(speckId == 17)	effect	=	SkillData.Script.StartDash;
			if(speckId == 10)	effect	=	SkillData.Script.RepairUp;
			
			if(effect != SkillData.Script.None)
			{
				value += value*this.GetSkillValue(effect)/100;
			}
			if (this.GetSkillValue(SkillData.Script.SmallCar) > 0)
			{
				int val	=	this.GetSkillValue(SkillData.Script.SmallCar);
				// A small car gives accel and curve val percent more and extension (index 4) one
				// less; a large car does the opposite below.
				if(speckId == 2 || speckId == 3)
				{
					value += value*val/100;
				}
				if(speckId == 4)
				{
					value	-=	1;
				}
			}
			if (this.GetSkillValue(SkillData.Script.LargeCar) > 0)
			{
				int val	=	this.GetSkillValue(SkillData.Script.LargeCar);
				if(speckId == 2 || speckId == 3)
				{
					value -= value*val/100;
				}
				if(speckId == 4)
				{
					value	+=	1;
				}
			}
			if(speckId == CarData.SPECK_DOWNFORCE && this.GetSkillValue(SkillData.Script.DownForce) > 0)
			{
				int val	=	this.GetSkillValue(SkillData.Script.DownForce);
				// Downforce 200 with a skill value of 10 gives 200 + 5 + 20 = 225.
				value	=	value + val/2 + value*val/100;
			}
			return value;
		}
		
		/// <summary>
		/// Returns how much a grade adds over the undeveloped, untuned base. The full-grade target
		/// is the base plus EV_BASE plus EV_RATIO percent of the base, scaled by rarity, and
		/// Graph.Easing then places grade between base and target over gradeMax_ steps. For speed
		/// with base 80 and rare_ 0: 30 + 16 = 46, times 80% is 36, so the target is 116.
		/// </summary>
		public int GetSpeckEvolutionBonus(int speckId, int grade = 0) {
			if (grade <= 0) {
				return 0;
			}
			
			int base2 = this.GetSpeck(speckId, null, false, false);
			int bonus = SPECKPARAMS[speckId][SPECKPARAM_EV_BASE] + base2 * SPECKPARAMS[speckId][SPECKPARAM_EV_RATIO] / 100;
			
			if (speckId != SPECK_COST) {
				//レアリティによって増加量が増減する
				if (this.rare_ <= 0) {
					bonus = bonus * 80 / 100;
				}
				if (this.rare_ >= 2) {
					bonus = bonus * 120 / 100;
				}
			}
			
			int max = base2 + bonus;
			
			switch (speckId) {
				// Development cost has zero evolution parameters, so its target starts at the base
				// and is tripled per grade, then floored to a multiple of 50: 1000 becomes 3000 at
				// grade 1 and 9000 at grade 2.
				case SPECK_COST: {
					for (int i = 0; i < grade; i++) {
						max = (max * 3 + 3) / 50 * 50;
					}
					break;
				}
			}
			
			// In the table, only development cost carries the MONEY flag.
			if (BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_MONEY)) {//10単位
				max = max / 10 * 10;
			}
			return Graph.Easing(base2, max, this.gradeMax_, grade, 0) - base2;
		}
		
		/// <summary>
		/// Only specs with the LEVEL flag (speed, accel, curve, cost) and levels above 1 get a
		/// bonus. The total, for example 50 + 10% of a base of 80 = 58 for speed, is split across
		/// the LEVELBONUS segments. Each segment eases its share by how far the level reaches into
		/// it, compared with the same curve at expectLevel, which is derived from value and rarity.
		/// </summary>
		public int GetSpeckLevelBonus(int speckId, int level) {
			if (!BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_LEVEL) || level <= 1) {
				return 0;
			}
			
			int base2 = this.GetSpeck(speckId, null, false, false);
			int bonus = SPECKPARAMS[speckId][SPECKPARAM_LV_BASE] + base2 * SPECKPARAMS[speckId][SPECKPARAM_LV_RATIO] / 100;
			int expectLevel = Graph.Easing(CarData.LEVEL_HIGH, CarData.LEVEL_MAX , 10, this.GetValue() + this.rare_ * 3);
			
			int sum = 0;
			
			int beforeLevel = level;
			int elapsedLevel = 1;
			
			// elapsedLevel holds the previous segment's end level. At level 5, the first segment
			// eases 29 (58*50/100) over 9 steps at step 4; the loop then breaks, because 5 - 10 is
			// not positive.
			for (int i = 0; i < LEVELBONUS.Length; i++) {
				int nowElapsedLevel = beforeLevel - elapsedLevel;
				
				//	最後までいかない場合、ループを抜ける
				if (nowElapsedLevel <= 0) {
					break;
				}
				
				int usetime = LEVELBONUS[i][0];
				
				int lv = Graph.Easing(0, bonus * LEVELBONUS[i][1] / 100, usetime - elapsedLevel, nowElapsedLevel);
				int ev = Graph.Easing(0, bonus * LEVELBONUS[i][1] / 100, usetime - elapsedLevel, expectLevel - elapsedLevel);
				
				//想定値を超えた分は伸びを悪くする
				if (lv > ev) {
					lv = ev + (lv - ev) / 2;
				}
				
				sum += lv;
				
				elapsedLevel = LEVELBONUS[i][0];
			}
			
			if (BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_MONEY)) {//10単位
				sum = sum / 10 * 10;
			}
			
			return sum;
		}
		
		/// <summary>
		/// Only speed, accel, curve and durability are tunable, mapped to tuneCount_ slots 0 to 3;
		/// other specs return 0. Because GetTuneMax returns TUNEMAX, maxBonus is 100 (200 for
		/// durability), eased over 10 steps by the slot's count.
		/// </summary>
		public int  GetSpeckTuneBonus(int speckId) {
			int target = -1;
			
			if (speckId == SPECK_SPEED) {
				target = 0;
			}
			if (speckId == SPECK_ACCEL) {
				target = 1;
			}
			if (speckId == SPECK_CURVE) {
				target = 2;
			}
			if (speckId == SPECK_DURABILITY) {
				target = 3;
			}
			
			if (target == -1) {
				return 0;
			}
			
			//10レベル=100%、9=95%、8=90%、7=85%、6=80%、5=75%、4=70%、3=65%、2=60%、1=55%
			int maxBonus = 100 - (TUNEMAX - this.GetTuneMax()) * 5;
			
			if (target == 3) {
				//耐久性は上がりが激しい
				maxBonus = maxBonus * 2;
			}
			
			return Graph.Easing(0, maxBonus, this.GetTuneMax(), tuneCount_[target]);
		}
		
		/// <summary>
		/// Formats by the spec's flag, first match wins. Ratio specs show a compatibility rank;
		/// when ratioToCompatible is false they show a signed offset from 100 instead, with no
		/// unit: 115 gives "+15", 92 gives "-8" and 100 gives an empty string. Otherwise the value
		/// is decimal, comma-separated or plain, followed by a space and any unit from
		/// GetSpeckUnit.
		/// </summary>
		public static string GetSpeckText(int speckId, int value, bool ratioToCompatible = true, bool unit = true) {
			string str = null;
			
			if (BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_RATIO)) {
				if (ratioToCompatible) {
					str = AppData.RANKS[apdat_.GetCompatiRank(value)];
				} else {
					int ratio = value - 100;
					if (ratio == 0) {
						return "";
					}
					return (ratio > 0 ? "+" : "") + ratio;
				}
			} else if (BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_DECIMAL)) {
				str = Util.GetDecimalInt(value, 2, 0);
			} else if (BitUtil.Check(SPECKPARAMS[speckId][SPECKPARAM_FLAG], SPECKFLAG_COMMA)) {
				str = MyFormBase.Comma(value);
			} else {
				str = "" + value;
			}
			
			if (!unit) {
				return str;
			}
			
			string suffix = GetSpeckUnit(speckId);
			
			if (suffix.Length > 0) {
				return str + " " + suffix;
			}
			
			return str;
		}
		
		public static string GetSpeckUnit(int speckId) {
			if (speckId == SPECK_NITRO_CAP) {
				return "g";
			}
			if (speckId == SPECK_WEIGHT) {
				return "kg";
			}
			if (speckId == SPECK_MILEAGE) {
				return "mL";
			}
			return "";
		}
		
		/// <summary>
		/// Converts rank_'s day count to seconds: rank 0 gives 2*86400 = 172800.
		/// </summary>
		public int GetDevelopTime(int drive) {
			return CarData.DEVELOP_TIME[this.rank_]*24*60*60;
		}
		
		/// <summary>
		/// Marks the car found and, for shop cars, opens its sale; the result is whatever
		/// StartShopSale returns.
		/// </summary>
		public SubForm Find(bool popup = true) {
			this.ChangeState(1);
			
			if (this.isShop_) {
				return this.StartShopSale(popup);
			}
			
			return null;
		}
		
		/// <summary>
		/// Grades outside the footer table's range leave the name without a suffix.
		/// </summary>
		public string GetName(int grade = 0) {
			string name = this.name_;
			
			if (0 <= grade && grade < AppData.CAR_GRADE_FOOTER.Length) {
				name += AppData.CAR_GRADE_FOOTER[grade];
			}
			
			return name;
		}
		
		public string GetOmitName(int grade = 0) {
			string name = this.omitName_;
			
			if (0 <= grade && grade < AppData.CAR_GRADE_FOOTER.Length) {
				name += AppData.CAR_GRADE_FOOTER[grade];
			}
			
			return name;
		}
		
		/// <summary>
		/// Returns the research cost of the next tune step for a slot, or -1 once it has TUNEMAX
		/// steps. With 3 steps done: 15 + 21 + 72 = 108 before rounding, which is then floored to a
		/// multiple of 5 and capped at 999.
		/// </summary>
		public int  GetTuneResearch(int tune) {
			if (this.tuneCount_[tune] >= TUNEMAX) {
				return -1;
			}
			
			int num	=	this.tuneCount_[tune];
			int data = 15 + num*7 + num*num*8;
			
			data = AppData.ClampMax(Util.GetRoundValue(data) / 5 * 5, 999);
			
			return data;
		}
		
		/// <summary>
		/// Percent of tune steps done across all slots: 20 of 40 gives 50. An empty tuneCount_
		/// reports 100.
		/// </summary>
		public int GetTuneRatio() {
			int max = 0;
			int num = 0;
			
			for (int i = 0; i < tuneCount_.Length; i++) {
				num += tuneCount_[i];
				
				max += GetTuneMax();
			}
			
			if (max <= 0) {
				return 100;
			}
			
			return num * 100 / max;
		}
		
		public int GetBaseSpeed() {
			return AppData.GetInstance().GetSpeedFromDevelopRank(this.rank_);
		}
		
		public int GetTuneMax() {
			return TUNEMAX;
		}
		
		public int GetAnalyzeResearchDataMax() {
			return ANALYZE_DATA[this.rank_];
		}
		
		/// <summary>
		/// Converts raw analysis data to research at one point per thousand, with diminishing
		/// returns: any excess above the rank's maximum, then above 1.5 times it, then above 2
		/// times it, is cut to a fifth each time. With a maximum of 40 and 300000 data: 300 becomes
		/// 40 + 52 = 92, then 60 + 6 = 66, which stays below 80.
		/// </summary>
		public int GetResearchFromAnalyze(int analyzeData) {
			int analyzeDataMax = GetAnalyzeResearchDataMax();
			int research = analyzeData / 1000;
			
			int threshold	=	analyzeDataMax;
			if(research > threshold)	research	=	threshold + (research - threshold)/5;
			threshold	=	analyzeDataMax + analyzeDataMax/2;
			if(research > threshold)	research	=	threshold + (research - threshold)/5;
			threshold	=	analyzeDataMax + analyzeDataMax/1;
			if(research > threshold)	research	=	threshold + (research - threshold)/5;
			return research;
		}
		
		/// <summary>
		/// Road types other than 0, 1 and 2 all map to frozen grip.
		/// </summary>
		public static int GetGripSpeckId(int roadType) {
			if (roadType == 0) {
				return SPECK_ONROAD;
			} else if (roadType == 1) {
				return SPECK_OFFROAD;
			} else if (roadType == 2) {
				return SPECK_WET;
			} else {
				return SPECK_FROZEN;
			}
		}
		
		public Seb GetSeb() {
			return apdat_.resVehicle_.seb[this.sebId_];
		}
		
		/// <summary>
		/// Cars without the matching paint flag always use color 0. The search walks down from the
		/// requested grade to 0 and returns the first loaded image, or null when none is loaded.
		/// </summary>
		public Image GetImage(int color, int grade, bool damaged = false) {
			if (damaged ? !Check(FLAG_DAMAGED_PAINT) : !Check(FLAG_PAINT)) {
				color = 0;
			}
			
			int grade2 = grade;
			
			if (damaged) {
				for (int i = grade2; i >= 0; i--) {
					if (apdat_.imgDamagedVehicle_[this.id_][color][i] != null) {
						return apdat_.imgDamagedVehicle_[this.id_][color][i];
					}
				}
				
				return null;
			} else {
				for (int i = grade2; i >= 0; i--) {
					if (apdat_.imgVehicle_[this.id_][color][i] != null) {
						return apdat_.imgVehicle_[this.id_][color][i];
					}
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Builds names such as car07, or car12_d followed by "_" and the team color file name and
		/// then _ss, for a damaged painted car at grade 2. Only ids below 10 get a leading zero.
		/// </summary>
		public string GetImageFile(int color, int grade, bool damaged = false) {
			string file = "car" + (this.id_ < 10 ? "0" : "") + this.id_;
			
			if (damaged) {
				file += "_d";
			}
			
			if (damaged ? Check(FLAG_DAMAGED_PAINT) : Check(FLAG_PAINT)) {
				file += "_" + AppData.TEAMCOLOR_FILE[color];
			}
			
			// GetGradeNum is gradeMax_ + 1, so the grade suffix is added whenever gradeMax_ is not
			// negative; grade 0 adds an empty string.
			if (GetGradeNum() > 0) {
				file += GRADEFILES[grade];
			}
			
			return file;
		}
		
		public int GetGradeNum() {
			return this.gradeMax_ + 1;
		}
		
		/// <summary>
		/// Opens the sale once and marks it new; later calls change nothing.
		/// </summary>
		public SubForm StartShopSale(bool popup) {
			if (this.shopSale_) {
				return null;
			}
			
			this.shopSale_	=	true;
			this.shopNew_	=	true;
			
			return null;
		}
		
		/// <summary>
		/// Skips non-shop cars and cars already on sale. With sale terms, the terms script decides;
		/// without terms, the car only needs to have been found.
		/// </summary>
		public void UpdateShopSale(bool popup = true) {
			if (this.shopSale_ || !this.isShop_) {
				return;
			}
			
			bool ok = false;
			
			if (this.saleTerms_.Length > 0) {
				ok = apdat_.CheckTermScript(this.saleTerms_);
			} else {
				ok = this.state_ != 0;
			}
			
			if (ok) {
				this.StartShopSale(popup);
			}
		}
		
		public string  GetExplain() {
			return StringUtil.Replace(this.explain_, this.name_);
		}
		
		public bool	CheckAppearTerm()
		{
			return	CheckAppearTerm(this.isAppearTerm_, this.appearRank_, this.appearTechnology_);
		}
		
		/// <summary>
		/// Negative requirement entries are ignored. A requirement fails when it exceeds the team
		/// rank or the matching technology's level. A car with no requirements at all never passes.
		/// </summary>
		public static bool	CheckAppearTerm(bool isAppearTerm, int appearRank, sbyte[] appearTechnology)
		{
			if(!isAppearTerm)
			{
				return	false;
			}
			var instance	=	AppData.GetInstance();
			if(appearRank >= 0 && appearRank > instance.save_.ints[(int)ISV.TEAM_RANK])
			{
				return	false;
			}
			if(appearTechnology != null)
			{
				for(int i=0; i<appearTechnology.Length; i++)
				{
					if(appearTechnology[i] >= 0 && appearTechnology[i] > instance.technologyData_[i].level_)
					{
						return	false;
					}
				}
			}
			return	true;
		}
		
		/// <summary>
		/// Starts from 20, adds eased steps for up to five levels after level 1 and 10 per level
		/// beyond those. The total is scaled by a percent eased from 100 to 500 by value, then
		/// floored to a multiple of 5.
		/// </summary>
		public int GetNextExp(int level) {
			int exp = 20;
			
			var num5	=	AppData.ClampMax(level - 1, 5);
			var num6	=	(level - num5) - 1;
			for (int i = 0; i < num5; i++) {
				exp	+=	Graph.Easing(10, 5, 5, i, 0);
			}
			exp	+=	(num6 * 10);
			
			exp	=	exp * Graph.Easing(100, 500, 9, this.GetValue() - 1) / 100;
			
			exp = exp / 5 * 5;
			
			return exp;
		}
		
		/// <summary>
		/// Returns 1 in place of -1.
		/// </summary>
		public int GetValue(int grade = 0) {
			if (this.value_ == -1) {
				return 1;
			}
			return this.value_;
		}
		
		public int GetRank() {
			return this.rank_;
		}
		
		/// <summary>
		/// Each grade multiplies by 1.1, adds 10 and floors to a multiple of 5: 100 becomes 120 at
		/// grade 1 and 140 at grade 2.
		/// </summary>
		public int GetComposeExp(int grade = 0) {
			int value = this.composeExp_;
			
			for (int i = 0; i < grade; i++) {
				value = (int) ((value * 1.1f + 10) / 5) * 5;
			}
			
			return value;
		}
		
		/// <summary>
		/// Nonzero only when feature_ is not -1 and that skill's script equals the requested one;
		/// the value is the skill's GetValue(1).
		/// </summary>
		public int GetSkillValue(SkillData.Script script) {
			if (script == SkillData.Script.None || this.feature_ == -1) {
				return 0;
			}
			
			SkillData skill = apdat_.skillData_[this.feature_];
			if (script == skill.script_) {
				return skill.GetValue(1);
			}
			return 0;
		}
		
		public SkillData GetFeature() {
			return this.feature_ == -1 ? null : apdat_.skillData_[this.feature_];
		}
		
		/// <summary>
		/// Time for the next tune step, looked up by steps done plus one.
		/// </summary>
		public long GetTuneProgressMax(int tuneId) {
			return TimeManager.GetTime(TimeManager.Type.Tune, 1 + this.tuneCount_[tuneId]);
		}
		
		public BodyStyleData GetBodyStyle() {
			return apdat_.bodyStyleData_[this.bodyStyle_];
		}
		
		/// <summary>
		/// Grade indexes a three-entry table, so valid grades are 0 to 2; the same holds for
		/// GetEvolutionTime.
		/// </summary>
		public int GetEvolutionCost(int grade) {
			return EVOLUTION_COST[grade];
		}
		
		public long GetEvolutionTime(int grade) {
			return EVOLUTION_TIME[grade];
		}
		
		/// <summary>
		/// Quadratic in level: level 1 gives 500, and level 3 gives 500 + 280 + 20 = 800. The
		/// result is scaled by a percent eased from 100 to 300 by value and by the mileage spec as
		/// a percent, then quartered, kept at least 1 and rounded.
		/// </summary>
		public int GetFuelCost(int level) {
			int num2	=	level - 1;
			int num = 500 + (num2 * 140) + ((num2 * num2) * 5);
			
			num = num * Graph.Easing(100, 300, 10, this.GetValue()) / 100;
			
			num = num * this.GetSpeck(7) / 100;
			
			num	/=	4;
			
			num = AppData.ClampMin(num, 1);
			
			return Util.GetRoundValue(num);
		}
		
		/// <summary>
		/// LEVEL_HIGH (30) is the per-level step: level 11 gives 500 + 300 + 20 = 820, which is
		/// then scaled by the nitro capacity spec as a percent.
		/// </summary>
		public int GetNitroTankCapacity(int level) {
			int num2	=	level - 1;
			int num = (int)(500 + (num2 * LEVEL_HIGH) + (num2 * num2 * 0.2f));
			
			num = num * this.GetSpeck(6) / 100;
			
			return Util.GetRoundValue(num);
		}
		
		/// <summary>
		/// Keeps only the first time each grade is reached; grades past the array's length are
		/// ignored.
		/// </summary>
		public void	UpdateAcquireDate(int grade)
		{
			if(grade < this.acquireDate_.Length && this.acquireDate_[grade] == 0)
			{
				this.acquireDate_[grade] = AppData.GetTimeMillis();
			}
		}
		
		/// <summary>
		/// Ascending by sort_; the difference is returned as a long.
		/// </summary>
		private static long CompareSort(ItemData x, ItemData y) {
			return x.sort_ - y.sort_;
		}
	}
}
