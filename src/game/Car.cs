/*
 * Holds one team car and works out its values on demand from its CarData. Base values, level and
 * grade bonuses, equipped parts and drive bonus are combined each time a value is asked for,
 * instead of being stored. Durability is kept as a share of the maximum, so every change that
 * moves the maximum (level, grade, parts) rescales it. Parts moved onto or off the car also move
 * out of or into the Store. Equip changes can be grouped between BeginEquip and EndEquip, so
 * durability is rescaled once at the end. The static apdat_ is set only by the constructor, so the
 * static members need at least one Car built first. Two stream formats exist: the full save format
 * and a shorter upload format tagged with UPLOAD_CODE.
 */
using System;
using System.Collections.Generic;
using kairo.unity.graph;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// A car of a team: built on a CarData (base_), with its own level, grade (evolution), drive,
	/// equipped parts, durability, nitro and state in the garage.
	/// </summary>
	public class Car
	{
		public	const	int	STATE_NORMAL	=	0;
		public	const	int	STATE_DEVELOP	=	1;
		public	const	int	STATE_BROKEN	=	5;
		public	const	int	STATE_ONLINE	=	8;

		public	const	int	LEVEL_MAX		=	99;
		public	const	int	PARTS_SLOT_MAX	=	8;

		// 装備枠のカテゴリ (パーツ種類の id、-1 は自由枠)
		private	static readonly int[]	EQUIP_CATEGORY	=	new int[]{ 0, 1, 2, -1, -1, -1, -1, -1 };

		/// <summary>
		/// Written first by SerializeUpload; DeserializeUpload throws if the tag read back is
		/// different.
		/// </summary>
		private	const	int	UPLOAD_CODE		=	3;

		public	int		id_;
		public	int		team_;
		public	int		base_;
		public	int		drive_;
		public	string	name_;
		public	int		color_;
		public	int		level_;
		public	int		exp_;
		public	int		grade_;
		public	int		state_;
		public	int[]	speck_;
		public	int		durability_;
		public	int		durabilityRecord_;
		public	float	repair_;
		public	int		nitro_;
		public	int		kers_;
		public	int		tire_;
		public	int		analyze_;
		public	int[]	driveBonus_;
		public	Parts[]	parts_;
		public	CarKit	devKit_;
		public	bool	lock_;
		public	bool	mob_;
		public	bool	sample_;
		public	bool	isLots_;

		/// <summary>
		/// Non-null only between BeginEquip and EndEquip. SetEquip uses it to tell whether to
		/// rescale durability now or leave that to EndEquip.
		/// </summary>
		private	Parts[]	equipBackup_;

		private static AppData apdat_;

		public Car(int team, int id, int baseId, int drive = 0)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.team_		=	team;
			this.id_		=	id;
			this.base_		=	baseId;
			this.drive_		=	drive;
			// base が無い (セーブを読む前など) ときは空のクルマ
			CarData data	=	baseId < 0 || baseId >= apdat_.carData_.Length ? null : apdat_.carData_[baseId];
			this.name_		=	data == null ? string.Empty : data.name_;
			this.color_		=	0;
			this.level_		=	1;
			this.exp_		=	0;
			this.grade_		=	0;
			this.state_		=	STATE_NORMAL;
			this.speck_		=	new int[CarData.SPECK_END];
			for (int i = 0; data != null && i < this.speck_.Length; i++)
			{
				this.speck_[i]	=	data.GetSpeck(i, this.GetDrive(), true, true);
			}
			this.durability_	=	this.speck_[CarData.SPECK_DURABILITY];
			this.durabilityRecord_	=	this.durability_;
			this.repair_	=	0f;
			this.nitro_		=	0;
			this.kers_		=	0;
			this.tire_		=	data == null ? 0 : data.tire_;
			this.analyze_	=	0;
			this.driveBonus_	=	new int[4];
			this.parts_		=	new Parts[PARTS_SLOT_MAX];
			this.devKit_	=	null;
		}

		/// <summary>
		/// Parts_ is copied with Array.Clone, which copies references, so both cars share the same
		/// Parts objects and devKit_. equipBackup_ is not copied and stays null.
		/// </summary>
		public Car(Car src) : this(src.team_, src.id_, src.base_, src.drive_)
		{
			this.name_		=	src.name_;
			this.color_		=	src.color_;
			this.level_		=	src.level_;
			this.exp_		=	src.exp_;
			this.grade_		=	src.grade_;
			this.state_		=	src.state_;
			this.speck_		=	(int[])src.speck_.Clone();
			this.durability_	=	src.durability_;
			this.durabilityRecord_	=	src.durabilityRecord_;
			this.repair_	=	src.repair_;
			this.nitro_		=	src.nitro_;
			this.kers_		=	src.kers_;
			this.tire_		=	src.tire_;
			this.analyze_	=	src.analyze_;
			this.driveBonus_	=	(int[])src.driveBonus_.Clone();
			this.parts_		=	(Parts[])src.parts_.Clone();
			this.devKit_	=	src.devKit_;
			this.lock_		=	src.lock_;
			this.mob_		=	src.mob_;
			this.sample_	=	src.sample_;
			this.isLots_	=	src.isLots_;
		}

		public CarData GetData()
		{
			return apdat_.carData_[this.base_];
		}

		public DriveData GetDrive()
		{
			return this.drive_ < 0 ? null : apdat_.driveData_[this.drive_];
		}

		public BodyStyleData GetBodyStyle()
		{
			return this.GetData().GetBodyStyle();
		}

		public SkillData GetFeature()
		{
			return this.GetData().GetFeature();
		}

		public int GetRank()
		{
			return this.GetData().GetRank();
		}

		public int GetRare()
		{
			return this.GetData().rare_;
		}

		public int GetTire()
		{
			return this.tire_;
		}

		public void ChangeState(int state)
		{
			this.state_	=	state;
		}

		// 開発中
		public bool IsDevelop()
		{
			return this.state_ == STATE_DEVELOP;
		}

		// レースに出られるか
		public bool CanEntry(EntryData entry)
		{
			if (this.state_ == STATE_BROKEN || this.IsDevelop() || this.durability_ <= 0)
			{
				return false;
			}
			if (entry != null && !entry.CheckQualification(this))
			{
				return false;
			}
			return true;
		}

		// このクルマを持つ班
		public int GetGroup()
		{
			for (int i = 0; i < apdat_.groups_.Length; i++)
			{
				if (apdat_.groups_[i].car_ == this)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The car's performance: its base values (speck_, with the model's tunes baked in), with growth
		/// (level, evolution grade) and with the equipped parts and the drive bonus of the race.
		/// </summary>
		public int GetSpeck(int speckId, bool growth = true, bool equip = true)
		{
			CarData data = this.GetData();
			int value = this.speck_[speckId];
			// Growth adds the level and grade bonuses, then scales by the body-style reinforce
			// percent for specks listed in EVOL_SPECKS. The percent applies to the sum so far.
			if (growth)
			{
				value += data.GetSpeckLevelBonus(speckId, this.level_);
				value += data.GetSpeckEvolutionBonus(speckId, this.grade_);
				if (Array.IndexOf(CarData.EVOL_SPECKS, speckId) != -1)
				{
					value += value * Parts.GetReinforce(data.bodyStyle_) / 100;
				}
			}
			// Flat part values are added before the part percent is applied, so the percent also
			// scales them. For example, a base of 110 with parts adding 20 and 10 percent gives
			// 130 + 13 = 143. A drive bonus of 2 then makes 145. The drive bonus exists only for
			// speck ids below driveBonus_.Length, which is 4.
			if (equip)
			{
				int add = 0;
				int ratio = 0;
				this.GetPartsSpeck(speckId, ref add, ref ratio);
				if (speckId == CarData.SPECK_WEIGHT)
				{
					add += this.GetPartsWeight();
				}
				value += add;
				value += value * ratio / 100;
				if (speckId < this.driveBonus_.Length)
				{
					value += this.driveBonus_[speckId];
				}
			}
			// Negative totals are clamped to 0.
			return AppData.ClampMin(value, 0);
		}

		// 特性 (車種スキル) を反映した性能
		public int GetSpeck2(int speckId, bool growth = true, bool equip = true)
		{
			return this.GetData().GetFeatureSpeck(speckId, this.GetSpeck(speckId, growth, equip));
		}

		/// <summary>
		/// Adds onto the caller's add and ratio instead of resetting them, so callers start both at
		/// 0. Each performance is routed by its parameters: it must map to speckId, and its ratio
		/// flag decides whether it goes to ratio (percent) or add (flat).
		/// </summary>
		private void GetPartsSpeck(int speckId, ref int add, ref int ratio)
		{
			int[] performances = new int[PartsData.PERID_END];
			for (int i = 0; i < this.parts_.Length; i++)
			{
				Parts parts = this.parts_[i];
				if (parts == null)
				{
					continue;
				}
				parts.GetPerformances(performances);
				for (int p = 0; p < performances.Length; p++)
				{
					if (performances[p] == 0 || PartsData.GetPerformanceParam(p, PartsData.PERPARAM_SPECK) != speckId)
					{
						continue;
					}
					if (PartsData.GetPerformanceParam(p, PartsData.PERPARAM_IS_RATIO) == 1)
					{
						ratio += performances[p];
					}
					else
					{
						add += performances[p];
					}
				}
			}
		}

		private int GetPartsWeight()
		{
			int weight = 0;
			foreach (Parts parts in this.parts_)
			{
				if (parts != null)
				{
					weight += parts.GetWeight();
				}
			}
			return weight;
		}

		public int GetWeight()
		{
			return this.GetSpeck(CarData.SPECK_WEIGHT, true, true);
		}

		// 燃費 (パーツ込み)
		public int GetFuelCost(bool equip)
		{
			int cost = this.GetData().GetFuelCost(this.level_);
			if (equip)
			{
				foreach (Parts parts in this.parts_)
				{
					if (parts != null)
					{
						cost += parts.GetFuelCost();
					}
				}
			}
			return cost;
		}

		public int GetNitroTankNum()
		{
			return this.GetSpeck(CarData.SPECK_NITRO_NUM, true, true);
		}

		public int GetNitroTankCapacity()
		{
			// The parts total from GetPartsRatio is used as a percent. For example, a capacity of
			// 50 with parts worth 20 gives 50 * 120 / 100 = 60. The result is at least 1.
			return AppData.ClampMin(this.GetData().GetNitroTankCapacity(this.level_) * (100 + this.GetPartsRatio(CarData.SPECK_NITRO_CAP)) / 100, 1);
		}

		private int GetPartsRatio(int speckId)
		{
			int add = 0;
			int ratio = 0;
			this.GetPartsSpeck(speckId, ref add, ref ratio);
			// Flat and percent part values are summed into one number.
			return ratio + add;
		}

		public int GetNitroMax()
		{
			return this.GetNitroTankNum() * this.GetNitroTankCapacity();
		}

		// KERS の蓄電容量 (増幅性能に比例)
		public int GetKersCapacity()
		{
			// For example, a boost of 7 gives 70, which is raised to the floor of 100.
			return AppData.ClampMin(this.GetSpeck(CarData.SPECK_BOOST, true, true) * 10, 100);
		}

		// 装備枠の数
		public int GetPartsMax()
		{
			// Read with equip off, so parts never change the slot count. The result is clamped to
			// the 8 physical slots.
			return AppData.Clamp(this.GetSpeck(CarData.SPECK_EXTENSION, true, false), 0, this.parts_.Length);
		}

		// 種類ごとの装備できる数
		public int GetPartsMax(int partsType)
		{
			int max = 0;
			int slots = this.GetPartsMax();
			// Only the first GetPartsMax slots count. For example, with 5 slots, type 1 fits slot
			// 1 plus free slots 3 and 4 (if it is a free-slot type), so the result is 3.
			for (int i = 0; i < slots; i++)
			{
				if (EQUIP_CATEGORY[i] == partsType || (EQUIP_CATEGORY[i] == -1 && IsFreeSlotType(partsType)))
				{
					max++;
				}
			}
			return max;
		}

		// 種類ごとの装備している数
		public int GetPartsNum(int partsType)
		{
			int num = 0;
			foreach (Parts parts in this.parts_)
			{
				if (parts != null && parts.GetPartsType().id_ == partsType)
				{
					num++;
				}
			}
			return num;
		}

		private static bool IsFreeSlotType(int partsType)
		{
			PartsTypeData type = apdat_.partsTypeData_[partsType];
			// A type may go into a free slot only if it has the FAST flag and lacks the NOT flag.
			return type.Check((int)PartsTypeData.TYPE.FAST) && !type.Check((int)PartsTypeData.TYPE.NOT);
		}

		public int[] GetEquipCategory()
		{
			return EQUIP_CATEGORY;
		}

		// 枠に付けられるパーツが倉庫にあるか
		public bool IsPartsChangePossible(int slot)
		{
			if (slot >= this.GetPartsMax())
			{
				return false;
			}
			int category = EQUIP_CATEGORY[slot];
			// Only store parts not currently fitted to any car can be offered.
			foreach (DataPack pack in Store.GetInstance().stock_)
			{
				if (pack.type_ != DataPack.TYPE_PARTS)
				{
					continue;
				}
				Parts parts = pack.Get<Parts>();
				if (parts.GetEquipCar() != null)
				{
					continue;
				}
				int type = parts.GetPartsType().id_;
				if (category == -1 ? IsFreeSlotType(type) : category == type)
				{
					return true;
				}
			}
			return false;
		}

		// クルマと同じランクのパーツは相性が良い
		public bool IsPartsBonus(Parts parts)
		{
			return parts != null && parts.GetData().GetRank() == this.GetRank();
		}

		// 付け替え : 装備画面の中 (BeginEquip〜EndEquip) では耐久は EndEquip でまとめて直す
		public void SetEquip(int slot, Parts parts)
		{
			// The maximum is read before the swap, so the old maximum can be used to rescale
			// durability after it.
			int max = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			// 外したパーツは倉庫へ戻し、付けるパーツは倉庫から出す
			if (this.parts_[slot] != null)
			{
				Store.GetInstance().Add(this.parts_[slot], false);
			}
			if (parts != null)
			{
				Store.GetInstance().Sub(parts);
			}
			this.parts_[slot]	=	parts;
			// Outside an equip session, durability is rescaled at once. For example, 60 of 100
			// becomes 72 when the maximum rises to 120. Inside a session, EndEquip does this
			// instead.
			if (this.equipBackup_ == null)
			{
				this.durability_	=	this.GetDurabilityOf(max, this.GetSpeck(CarData.SPECK_DURABILITY, true, true));
			}
		}

		// { 付け替え後の耐久値, 付け替え後の最大耐久 }
		public int[] GetEquipDurability(int slot, Parts parts)
		{
			Parts old = this.parts_[slot];
			// In a session, durability_ has not yet been rescaled since BeginEquip, so the maximum
			// recorded then is the right base. The slot is swapped only to measure the new
			// maximum, then restored, and the Store is not touched.
			int max = this.equipBackup_ != null ? this.durabilityRecord_ : this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.parts_[slot]	=	parts;
			int newMax = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.parts_[slot]	=	old;
			return new int[]{ this.GetDurabilityOf(max, newMax), newMax };
		}

		// 最大耐久が変わったときの耐久値 (割合を保つ)
		private int GetDurabilityOf(int oldMax, int newMax)
		{
			if (oldMax <= 0)
			{
				return newMax;
			}
			// The product is done in long so that durability times maximum cannot overflow int. If
			// the old maximum is 0 or less, the car gets full durability.
			return AppData.Clamp((int)((long)this.durability_ * newMax / oldMax), 0, newMax);
		}

		public void UpdateEquipDurabilityRecord()
		{
			this.durabilityRecord_	=	this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
		}

		public void RemoveAllParts()
		{
			for (int i = 0; i < this.parts_.Length; i++)
			{
				if (this.parts_[i] != null)
				{
					// Goes through SetEquip so each removed part is returned to the Store.
					this.SetEquip(i, null);
				}
			}
		}

		// 装備画面の前の装備を覚えておく
		public void BeginEquip()
		{
			// Records the parts and the maximum durability before any changes. The maximum is
			// needed by EndEquip and GetEquipDurability.
			this.equipBackup_	=	(Parts[])this.parts_.Clone();
			this.UpdateEquipDurabilityRecord();
		}

		// 装備画面の後: 最大耐久の変化に合わせて耐久値を直す
		public void EndEquip()
		{
			if (this.equipBackup_ == null)
			{
				return;
			}
			int max = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			// Nitro is also capped, because parts may have lowered the tank total.
			this.durability_	=	AppData.ClampMax(this.GetDurabilityOf(this.durabilityRecord_, max), max);
			this.nitro_	=	AppData.ClampMax(this.nitro_, this.GetNitroMax());
			this.equipBackup_	=	null;
			this.UpdateEquipDurabilityRecord();
		}

		// 修理 : point 分の耐久を戻す。端数は repair_ に貯める
		public void Repair(float point, bool complete)
		{
			int max = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			// Fractional points carry over between calls. For example, 0.4 stored plus 1.8 is 2.2:
			// 2 is added to durability and 0.2 is kept. Reaching the maximum, or passing complete,
			// discards the fraction.
			this.repair_	+=	point;
			int add = (int)this.repair_;
			this.repair_	-=	add;
			this.durability_	=	AppData.ClampMax(this.durability_ + add, max);
			if (complete || this.durability_ >= max)
			{
				this.durability_	=	max;
				this.repair_	=	0f;
			}
		}

		// 研究データで修理する費用
		public int GetRepairPoint()
		{
			int damage = this.GetSpeck(CarData.SPECK_DURABILITY, true, true) - this.durability_;
			// For example, damage 30 with value 5 and grade 1 gives 30 * 6 / 10 = 18 before
			// rounding. An undamaged car costs 0; any damage costs at least 1.
			int point = damage * (this.GetData().GetValue() + this.grade_) / 10;
			return damage <= 0 ? 0 : AppData.ClampMin(Util.GetRoundValue(point), 1);
		}

		// 壊れたクルマを GP メダルで直す枚数
		public int GetRepairCoin()
		{
			// For example, value 3 at grade 0 gives 3 / 2 = 1. The result is never below 1.
			return AppData.ClampMin((this.GetData().GetValue() + this.grade_ * 2) / 2, 1);
		}

		// 売却価格
		public int GetSalePrice()
		{
			int price = this.GetData().GetSpeck(CarData.SPECK_COST) + this.GetData().GetSpeckEvolutionBonus(CarData.SPECK_COST, this.grade_);
			// The price rises 2 percent per level above 1 and is then divided by 4. For example,
			// 1000 at level 11 gives 1200 / 4 = 300. That is rounded, truncated to a multiple of
			// 10 and raised to at least 10.
			price = price * (100 + (this.level_ - 1) * 2) / 100 / 4;
			return AppData.ClampMin(Util.GetRoundValue(price) / 10 * 10, 10);
		}

		public int GetNextExp()
		{
			if (this.level_ >= LEVEL_MAX)
			{
				// Returns -1 at the level cap, so no further experience target exists.
				return -1;
			}
			return this.GetData().GetNextExp(this.level_);
		}

		public void SetLevel(int level)
		{
			// The maximum is captured before the level changes so durability keeps its share. The
			// same pattern is used in SetGrade.
			int max = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.level_	=	AppData.Clamp(level, 1, LEVEL_MAX);
			this.durability_	=	this.GetDurabilityOf(max, this.GetSpeck(CarData.SPECK_DURABILITY, true, true));
		}

		public void LevelUp()
		{
			this.SetLevel(this.level_ + 1);
		}

		// exp を加えたときの { 上がるレベル数, 残り経験値 }
		public int[] GetLevelUpInfo(int exp)
		{
			// Works out the result without changing the car. For example, exp_ 50 plus 100 with
			// steps of 80 and then 120 leaves 70 after one level, and 70 is less than 120, so the
			// result is {1, 70}.
			int level = this.level_;
			int rest = this.exp_ + exp;
			while (level < LEVEL_MAX)
			{
				int next = this.GetData().GetNextExp(level);
				if (rest < next)
				{
					break;
				}
				rest -= next;
				level++;
			}
			return new int[]{ level - this.level_, rest };
		}

		public void SetGrade(int grade)
		{
			int max = this.GetSpeck(CarData.SPECK_DURABILITY, true, true);
			this.grade_	=	AppData.Clamp(grade, 0, this.GetData().gradeMax_);
			this.durability_	=	this.GetDurabilityOf(max, this.GetSpeck(CarData.SPECK_DURABILITY, true, true));
		}

		public int GetGradeLimit()
		{
			return AppData.ClampMax(this.GetBodyStyle().gradeLimit_, this.GetData().gradeMax_);
		}

		public int GetEvolutionCost()
		{
			// The grade is capped at the last index of the cost table, so grades past it reuse the
			// last entry. GetEvolutionTime does the same with its table.
			return this.GetData().GetEvolutionCost(AppData.ClampMax(this.grade_, CarData.EVOLUTION_COST.Length - 1));
		}

		public long GetEvolutionTime()
		{
			return this.GetData().GetEvolutionTime(AppData.ClampMax(this.grade_, CarData.EVOLUTION_TIME.Length - 1));
		}

		// 進化後の名前 : 元の車名なら次のグレードの車名、付けた名前ならそのまま
		public static string GetEvolutionName(CarData data, string name, int grade)
		{
			// A name equal to the model's default name for any grade index counts as the default.
			// Only then is it replaced with the name for the new grade; any other name is kept.
			for (int i = 0; i < AppData.CAR_GRADE_FOOTER.Length; i++)
			{
				if (name == data.GetName(i))
				{
					return data.GetName(grade);
				}
			}
			return name;
		}

		// 進化の素材 (同じ車種のクルマ・キットと進化アイテム)
		public List<DataPack> GetEvolutionCars()
		{
			return GetEvolutionCars(this.GetData(), this, null);
		}

		public static List<DataPack> GetEvolutionCars(CarData data, Car self, CarKit selfKit)
		{
			List<DataPack> list = new List<DataPack>();
			foreach (Car car in apdat_.garage_)
			{
				// The list takes cars of the same model other than this one that are in normal
				// state, not locked and not in any group. Store kits other than selfKit and the
				// model's evolution items in stock follow.
				if (car != self && car.GetData() == data && car.state_ == STATE_NORMAL && !car.lock_ && car.GetGroup() == -1)
				{
					list.Add(new DataPack(car));
				}
			}
			foreach (DataPack pack in Store.GetInstance().kits_)
			{
				CarKit kit = pack.Get<CarKit>();
				if (kit != null && kit != selfKit && kit.car_ == data && !kit.lock_)
				{
					list.Add(pack);
				}
			}
			foreach (ItemData item in data.evolItems_)
			{
				if (item.GetStock() > 0)
				{
					list.Add(new DataPack(item));
				}
			}
			return list;
		}

		// 分析 : 貯まった分析データ
		public int GetAnalyzeValue()
		{
			return this.analyze_ / 1000;
		}

		public long GetAnalysisProgressMax()
		{
			// Progress is counted in milliseconds: one hour for each rank step plus one. For
			// example, rank 2 gives 3 hours, or 10,800,000.
			return 60L * 60L * 1000L * (1 + this.GetRank());
		}

		// 分析データから得られる研究データ (班の分析力で増える)
		public int GetResearchFromAnalyze(Group group = null)
		{
			int research = this.GetData().GetResearchFromAnalyze(this.analyze_);
			if (group != null)
			{
				// The group bonus is in thousandths. For example, 200 research with analysis 150
				// gives 200 + 30 = 230.
				research += research * group.GetAnalysys(-1) / 1000;
			}
			return research;
		}

		/// <summary>
		/// The write order must match Deserialize field for field. Base and drive are narrowed to
		/// short. Each of the 8 slots gets a presence flag followed by the part if one is present.
		/// </summary>
		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteInt(os, this.id_);
			StreamUtil.WriteInt(os, this.team_);
			StreamUtil.WriteShort(os, (short)this.base_);
			StreamUtil.WriteShort(os, (short)this.drive_);
			StreamUtil.WriteString(os, this.name_);
			this.SerializeBody(os);
			StreamUtil.WriteShort(os, (short)this.state_);
			StreamUtil.WriteInt(os, this.durabilityRecord_);
			StreamUtil.WriteFloat(os, this.repair_);
			StreamUtil.WriteInt(os, this.analyze_);
			StreamUtil.WriteBoolean(os, this.lock_);
			for (int i = 0; i < this.parts_.Length; i++)
			{
				Parts parts = this.parts_[i];
				StreamUtil.WriteBoolean(os, parts != null);
				if (parts != null)
				{
					parts.Serialize(os);
				}
			}
			StreamUtil.WriteBoolean(os, this.devKit_ != null);
			if (this.devKit_ != null)
			{
				this.devKit_.Serialize(os);
			}
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.id_	=	StreamUtil.ReadInt(stream);
			this.team_	=	StreamUtil.ReadInt(stream);
			this.base_	=	StreamUtil.ReadShort(stream);
			this.drive_	=	StreamUtil.ReadShort(stream);
			this.name_	=	StreamUtil.ReadString(stream);
			// Speck values are taken from the stream and not recomputed from CarData. This method
			// relies on parts_ already having PARTS_SLOT_MAX entries from the constructor.
			this.DeserializeBody(stream);
			this.state_	=	StreamUtil.ReadShort(stream);
			this.durabilityRecord_	=	StreamUtil.ReadInt(stream);
			this.repair_	=	StreamUtil.ReadFloat(stream);
			this.analyze_	=	StreamUtil.ReadInt(stream);
			this.lock_	=	StreamUtil.ReadBoolean(stream);
			for (int i = 0; i < this.parts_.Length; i++)
			{
				this.parts_[i]	=	null;
				if (StreamUtil.ReadBoolean(stream))
				{
					this.parts_[i]	=	new Parts((TeamData)null);
					this.parts_[i].Deserialize(stream);
				}
			}
			this.devKit_	=	null;
			if (StreamUtil.ReadBoolean(stream))
			{
				this.devKit_	=	new CarKit((Car)null);
				this.devKit_.Deserialize(stream);
			}
		}

		private void SerializeBody(java.io.OutputStream os)
		{
			StreamUtil.WriteShort(os, (short)this.color_);
			StreamUtil.WriteShort(os, (short)this.level_);
			StreamUtil.WriteInt(os, this.exp_);
			StreamUtil.WriteShort(os, (short)this.grade_);
			// The count is written first so DeserializeBody can read streams whose speck count
			// differs.
			StreamUtil.WriteShort(os, (short)this.speck_.Length);
			for (int i = 0; i < this.speck_.Length; i++)
			{
				StreamUtil.WriteInt(os, this.speck_[i]);
			}
			StreamUtil.WriteInt(os, this.durability_);
			StreamUtil.WriteInt(os, this.nitro_);
			StreamUtil.WriteInt(os, this.kers_);
			StreamUtil.WriteShort(os, (short)this.tire_);
		}

		private void DeserializeBody(java.io.InputStream stream)
		{
			this.color_	=	StreamUtil.ReadShort(stream);
			this.level_	=	StreamUtil.ReadShort(stream);
			this.exp_	=	StreamUtil.ReadInt(stream);
			this.grade_	=	StreamUtil.ReadShort(stream);
			int num = StreamUtil.ReadShort(stream);
			for (int i = 0; i < num; i++)
			{
				int value = StreamUtil.ReadInt(stream);
				// Extra values beyond the array are read and dropped. When the stream has fewer
				// values, the remaining entries keep their current contents.
				if (i < this.speck_.Length)
				{
					this.speck_[i]	=	value;
				}
			}
			this.durability_	=	StreamUtil.ReadInt(stream);
			this.nitro_	=	StreamUtil.ReadInt(stream);
			this.kers_	=	StreamUtil.ReadInt(stream);
			this.tire_	=	StreamUtil.ReadShort(stream);
		}

		// 対戦用に送るクルマ (装備パーツ込みの性能を含む)
		public void SerializeUpload(java.io.OutputStream os)
		{
			StreamUtil.WriteByte(os, UPLOAD_CODE);
			StreamUtil.WriteShort(os, (short)this.base_);
			StreamUtil.WriteShort(os, (short)this.drive_);
			StreamUtil.WriteString(os, this.name_);
			this.SerializeBody(os);
			for (int i = 0; i < this.parts_.Length; i++)
			{
				Parts parts = this.parts_[i];
				StreamUtil.WriteBoolean(os, parts != null);
				if (parts != null)
				{
					parts.Serialize(os);
				}
			}
		}

		public void DeserializeUpload(java.io.InputStream stream)
		{
			int uploadCode = StreamUtil.ReadByte(stream);
			if (uploadCode != UPLOAD_CODE)
			{
				throw new System.Exception("ｸﾙﾏのﾃﾞｰﾀｺｰﾄﾞが不正:" + uploadCode);
			}
			this.base_	=	StreamUtil.ReadShort(stream);
			this.drive_	=	StreamUtil.ReadShort(stream);
			this.name_	=	StreamUtil.ReadString(stream);
			this.DeserializeBody(stream);
			for (int i = 0; i < this.parts_.Length; i++)
			{
				this.parts_[i]	=	null;
				if (StreamUtil.ReadBoolean(stream))
				{
					this.parts_[i]	=	new Parts((TeamData)null);
					this.parts_[i].Deserialize(stream);
				}
			}
			// Cars read this way are flagged mob_, while id_ and team_ keep whatever the
			// constructor set.
			this.mob_	=	true;
		}
	}
}
