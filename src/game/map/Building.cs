/*
 * Models a building on the factory map: its model, cells, level and name, plus timed processes
 * that advance by wall-clock milliseconds. Update measures the time since lastTickTime_ and feeds
 * it to construction, upgrade or the lab power-up. Construction and upgrade return early, so while
 * one runs nothing else in Update advances. UpdateCrop separately fills stock_ on its own clock,
 * lastUpdateTime_, or, for a hen house, turns team grain into eaten grain; Crop then hands the
 * produce to the team. Ending construction or an upgrade makes the map recount environments, which
 * feed GetValue's bonus. Serialize writes the model, place and identity first for the map to read;
 * Deserialize reads only the rest.
 */
using data;
using game;
using kairo.unity.util;
using main;

namespace game.map
{
	/// <summary>
	/// A building standing on the factory map: its model and footprint (mapchips_, rows of
	/// chips with mapchip_ the first), its level and name, construction and upgrade progress,
	/// what it has produced (stock_), the environment around it and the work of a laboratory.
	/// Times are milliseconds of AppData.GetTimeMillis.
	/// </summary>
	public class Building
	{
		/** 入口が必要な施設 */
		public const int FLAG_NEED_GATE = 0x800000;
		/** 研究データで動かす実験室 */
		public const int FLAG_POWERUP_LABO = 0x2000000;
		/** 鸡舍 */
		public const int MODEL_HEN = 249;

		/** 持ち物でなく手元の数で持つ生産物 (item.txt) */
		private const int ITEM_MONEY = 0;
		private const int ITEM_POINT = 1;
		private const int ITEM_MEDAL = 2;
		private const int ITEM_FUEL = 3;
		private const int ITEM_NITRO = 4;
		private const int ITEM_GRAIN = 5;

		/** 吃谷物：一个蛋要吃的谷物 */
		private const int HEN_EAT_GRAIN = 10;
		/** 一个蛋要的时间 */
		private const long HEN_EGG_TIME = 30L * 60L * 1000L;
		/// <summary>
		/// One hour: how long the lab power-up (isToggle_) stays on before Update turns it off.
		/// </summary>
		private const long POWERUP_LABO_TIME = 60L * 60L * 1000L;
		/// <summary>
		/// Base training time of three hours, shortened by level in GetTrainingTime.
		/// </summary>
		private const long TRAINING_TIME = 3L * 60L * 60L * 1000L;

		/// <summary>The grain a hen house has eaten, which it turns into eggs.</summary>
		public class Hen
		{
			/// <summary>
			/// Grain eaten and not yet turned into eggs; each HEN_EAT_GRAIN of it becomes one egg
			/// at Crop.
			/// </summary>
			public int eatGrain_;
		}

		private AppData apdat_;

		public Map map_;
		public ChipModel model_;
		/// <summary>
		/// The top-left cell. Serialize saves its coordinates, and the map measures entrances and
		/// environment range from it.
		/// </summary>
		public MapChipF mapchip_;
		public MapChipF[][] mapchips_;
		public int frame_;
		/// <summary>
		/// At least 1 from the constructor, and capped at the model's level max by UpgradeEnd.
		/// </summary>
		public int level_;
		public string name_;
		/// <summary>
		/// Environment points from nearby chips; GetEnvironmentBonus adds that many percent of the
		/// value.
		/// </summary>
		public int environment_;
		/// <summary>
		/// Set by the map when an entrance cell touches a road joined to the gate.
		/// </summary>
		public bool linkedGate_;

		public bool isConstruct_;
		/// <summary>
		/// Milliseconds of construction done so far, compared with the model's build time.
		/// </summary>
		public long progressConstructTime_;
		public bool isUpgrade_;
		public long progressUpgradeTime_;
		public bool isToggle_;
		public long toggleProgTime_;

		/// <summary>
		/// Produce waiting to be collected; UpdateCrop fills it up to the building's value.
		/// </summary>
		public int stock_;
		/// <summary>
		/// Production clock. UpdateCrop moves it forward one unit at a time, and jumps it to now
		/// when production stops.
		/// </summary>
		public long lastUpdateTime_;
		/// <summary>
		/// Clock for Update's elapsed time, kept apart from lastUpdateTime_ so production and
		/// construction are timed separately.
		/// </summary>
		private long lastTickTime_;

		/// <summary>
		/// Index into sponsorData_; it starts at -1.
		/// </summary>
		public int sponsor_;
		public LaboTask laboTask_;
		public Hen hen_;

		/// <summary>
		/// Balloon sprite index, starting at -1; fukidashiFrame_ is the number of frames it shows.
		/// </summary>
		public int fukidashi_;
		public int fukidashiFrame_;
		/** 吹き出しに出す効果値の変化 */
		public int drawFukidashiArg_;

		public Building(Map map, ChipModel model, MapChipF[][] mapchips, int frame, int level, string name)
		{
			this.apdat_ = AppData.GetInstance();
			this.map_ = map;
			this.model_ = model;
			this.mapchips_ = mapchips;
			// mapchips needs at least one row and one column.
			this.mapchip_ = mapchips[0][0];
			this.frame_ = frame;
			this.level_ = AppData.ClampMin(level, 1);
			this.name_ = name == null ? string.Empty : name;
			this.environment_ = 0;
			this.linkedGate_ = false;
			this.isConstruct_ = false;
			this.progressConstructTime_ = 0;
			this.isUpgrade_ = false;
			this.progressUpgradeTime_ = 0;
			this.isToggle_ = false;
			this.toggleProgTime_ = 0;
			this.stock_ = 0;
			// Both clocks start now, so a new building has no backlog.
			this.lastUpdateTime_ = AppData.GetTimeMillis();
			this.lastTickTime_ = this.lastUpdateTime_;
			this.sponsor_ = -1;
			this.laboTask_ = new LaboTask(this);
			this.hen_ = new Hen();
			this.fukidashi_ = -1;
			this.fukidashiFrame_ = 0;
			this.drawFukidashiArg_ = 0;
		}

		public string GetName()
		{
			// A null or empty custom name falls back to the model's name.
			if (this.name_ != null && this.name_.Length > 0)
			{
				return this.name_;
			}
			return this.model_.name_;
		}

		public bool Check(int flag)
		{
			return this.model_.Check(flag);
		}

		public int GetRotateDirect()
		{
			return this.model_.GetRotateDirect(this.frame_);
		}

		public bool IsConstructing()
		{
			return this.isConstruct_;
		}

		public bool IsProduct()
		{
			return this.model_.IsProduct();
		}

		public bool IsPowerUpLabo()
		{
			return Check(FLAG_POWERUP_LABO);
		}

		/// <summary>The effect value at level (-1: the building's), with the environment bonus when bonus.</summary>
		public int GetValue(bool bonus, int level = -1)
		{
			int lv = level == -1 ? this.level_ : level;
			int value = this.model_.GetValue(lv);
			if (bonus)
			{
				value += GetEnvironmentBonus(lv);
			}
			return value;
		}

		/// <summary>What the environment adds: one percent of the value per point.</summary>
		public int GetEnvironmentBonus()
		{
			return GetEnvironmentBonus(this.level_);
		}

		private int GetEnvironmentBonus(int level)
		{
			if (this.model_.environment_ == -1)
			{
				return 0;
			}
			// For example, a value of 200 with environment 15 gives 200 * 15 / 100 = 30, and
			// integer division drops any fraction. A model with environment_ -1 gets no bonus.
			return this.model_.GetValue(level) * this.environment_ / 100;
		}

		public long GetUpgradeCost(int level)
		{
			int lv = level == -1 ? this.level_ : level;
			// Level -1 means the current level. Cost grows linearly: a buildCost_ of 500 at level
			// 2 costs 500 * 3 = 1500.
			return (long)this.model_.buildCost_ * (lv + 1);
		}

		public long GetUpgradeTime(int level)
		{
			int lv = level == -1 ? this.level_ : level;
			// Build time, at least one minute, times (level + 1) / 2. For example, a 10-minute
			// build at level 3 gives 20 minutes.
			return AppData.ClampMin(this.model_.GetBuildTime(), 60L * 1000L) * (lv + 1) / 2;
		}

		/// <summary>
		/// Level n + 1 (from 3 up) needs the championship of the (n - 1)th grand prix; req is that
		/// entry when it is not won yet.
		/// </summary>
		public bool CheckUpgradeCondition(out EntryData req)
		{
			req = null;
			// Counts grand prix entries in entryData_ order. A level-2 building needs the first
			// grand prix won, while a level-1 building has no requirement.
			int need = this.level_ - 1;
			if (need <= 0)
			{
				return true;
			}
			int count = 0;
			foreach (EntryData entry in this.apdat_.entryData_)
			{
				if (entry == null || entry.type_ != EntryData.TYPE_GRANDPRIX)
				{
					continue;
				}
				count++;
				if (count == need)
				{
					if (entry.championCount_ > 0)
					{
						return true;
					}
					req = entry;
					return false;
				}
			}
			// With fewer grand prix entries than need, no requirement applies.
			return true;
		}

		public bool CheckUpgradeCondition()
		{
			EntryData req;
			return CheckUpgradeCondition(out req);
		}

		public bool IsUpgradePossible()
		{
			// Upgrading is refused while the building is under construction or already at the
			// model's max level.
			return !this.isConstruct_ && this.level_ < this.model_.GetLevelMax()
				&& CheckUpgradeCondition();
		}

		public void StartUpgrade()
		{
			this.isUpgrade_ = true;
			this.progressUpgradeTime_ = 0;
			// Resets the tick clock so that time before the start does not count.
			this.lastTickTime_ = AppData.GetTimeMillis();
		}

		public void UpgradeEnd()
		{
			this.isUpgrade_ = false;
			this.progressUpgradeTime_ = 0;
			// The values before and after the level rise give the balloon's change; for example,
			// 120 to 150 shows +30.
			int value = GetValue(true, -1);
			this.level_ = AppData.ClampMax(this.level_ + 1, this.model_.GetLevelMax());
			this.drawFukidashiArg_ = GetValue(true, -1) - value;
			this.lastUpdateTime_ = AppData.GetTimeMillis();
			if (this.map_ != null)
			{
				// Asks the map to recount environments and to tell the player when one went up.
				this.map_.UpdateEnviroments(true);
			}
		}

		/// <summary>Starts building it: it stands unfinished until its build time has passed.</summary>
		public void StartConstruct()
		{
			// A model with no build time is finished at once, so isConstruct_ stays false.
			this.isConstruct_ = this.model_.GetBuildTime() > 0;
			this.progressConstructTime_ = 0;
			this.lastTickTime_ = AppData.GetTimeMillis();
		}

		/// <summary>Finishes the construction; notify tells the player with a popup.</summary>
		public void BuildEnd(bool notify)
		{
			this.isConstruct_ = false;
			// Progress is set to the full build time so it reads as complete.
			this.progressConstructTime_ = this.model_.GetBuildTime();
			this.lastUpdateTime_ = AppData.GetTimeMillis();
			if (notify)
			{
				this.apdat_.AddPopupMessage(0, "<co=60,100,200>" + GetName() + "</co>已完成");
			}
			if (this.map_ != null)
			{
				this.map_.UpdateEnviroments(true);
			}
		}

		/// <summary>Advances construction, upgrade, the laboratory and the lab power-up to now.</summary>
		public void Update(bool notify)
		{
			long now = AppData.GetTimeMillis();
			// Clamped to 0 so that a clock set back does not subtract progress.
			long passed = AppData.ClampMin(now - this.lastTickTime_, 0L);
			this.lastTickTime_ = now;
			if (this.isConstruct_)
			{
				this.progressConstructTime_ += passed;
				if (this.progressConstructTime_ >= this.model_.GetBuildTime())
				{
					BuildEnd(notify);
				}
				// The return also skips the upgrade, the power-up and the lab while building.
				return;
			}
			if (this.isUpgrade_)
			{
				this.progressUpgradeTime_ += passed;
				// Time past the target is dropped, not carried into anything else.
				if (this.progressUpgradeTime_ >= GetUpgradeTime(-1))
				{
					UpgradeEnd();
					if (notify)
					{
						this.apdat_.AddPopupMessage(0, "<co=60,100,200>" + GetName() + "</co>升级完成");
						this.apdat_.Push(new form.SubForm(form.SubForm.TYPE_UPGRADE_FINISH) { building_ = this });
					}
				}
				return;
			}
			if (this.isToggle_)
			{
				this.toggleProgTime_ += passed;
				if (this.toggleProgTime_ >= GetPowerUpLaboTime())
				{
					SetToggle(false);
				}
			}
			if (this.laboTask_ != null)
			{
				// The lab task receives the absolute time, not the step.
				this.laboTask_.Update(now);
			}
		}

		/// <summary>
		/// Produces to now: a product building fills stock_ to its value in the product time of
		/// level 1; a hen house eats the grain its eggs need.
		/// </summary>
		public void UpdateCrop()
		{
			long now = AppData.GetTimeMillis();
			// No produce builds up during construction or an upgrade. The clock moves to now so
			// the paused time is not paid out afterwards.
			if (this.isConstruct_ || this.isUpgrade_)
			{
				this.lastUpdateTime_ = now;
				return;
			}
			if (this.model_.id_ == MODEL_HEN)
			{
				// Eats at most five eggs' worth of grain ahead, one grain per unit of egg time. At
				// level 1 an egg takes 30 minutes, so a grain takes 3 minutes.
				int max = GetHenEatGrain() * 5;
				long unit = GetHenEggTime() / GetHenEatGrain();
				// Each pass takes one team grain and moves the clock by exactly one unit, so
				// leftover time carries into the next call.
				while (this.hen_.eatGrain_ < max && now - this.lastUpdateTime_ >= unit && this.apdat_.GetGrain() > 0)
				{
					this.apdat_.AddGrain(-1, false);
					this.hen_.eatGrain_++;
					this.lastUpdateTime_ += unit;
				}
				// When full or out of grain, the clock jumps to now so idle time is not turned
				// into grain eaten later.
				if (this.hen_.eatGrain_ >= max || this.apdat_.GetGrain() <= 0)
				{
					this.lastUpdateTime_ = now;
				}
				return;
			}
			if (!IsProduct())
			{
				return;
			}
			int value = GetValue(true, -1);
			if (value <= 0)
			{
				return;
			}
			// Each unit takes the level-1 product time divided by the value, at least 1 ms. For
			// example, 60000 ms with a value of 20 gives one unit every 3000 ms, filling stock_ to
			// 20 in a minute.
			long unitTime = AppData.ClampMin(this.model_.GetProductTime(1) / value, 1L);
			while (this.stock_ < value && now - this.lastUpdateTime_ >= unitTime)
			{
				this.stock_++;
				this.lastUpdateTime_ += unitTime;
			}
			// Once full, the clock moves to now so time spent full is not banked.
			if (this.stock_ >= value)
			{
				this.lastUpdateTime_ = now;
			}
		}

		/// <summary>Takes in what was produced (the crop item, or the eggs of a hen house).</summary>
		public void Crop()
		{
			// Brings produce up to now before collecting.
			UpdateCrop();
			if (this.model_.id_ == MODEL_HEN)
			{
				// Only whole eggs are taken; 25 grain eaten gives 2 eggs and leaves 5.
				int eggs = this.hen_.eatGrain_ / GetHenEatGrain();
				if (eggs <= 0)
				{
					return;
				}
				this.hen_.eatGrain_ -= eggs * GetHenEatGrain();
				this.apdat_.eggItemData_[0].AddStock(eggs);
				this.apdat_.PlaySe(7);
				this.apdat_.AddPopupMessage(0, this.apdat_.eggItemData_[0].name_ + " +" + eggs);
				return;
			}
			ItemData item = this.model_.GetCropItem();
			if (this.stock_ <= 0 || item == null)
			{
				return;
			}
			// The first six ids go to the team's own totals; any other crop item raises that
			// item's stock.
			switch (item.id_)
			{
				case ITEM_MONEY:	this.apdat_.AddMoney(this.stock_, false);	break;
				case ITEM_POINT:	this.apdat_.AddPoint(this.stock_);	break;
				case ITEM_MEDAL:	this.apdat_.AddMedal(this.stock_, 0);	break;
				case ITEM_FUEL:		this.apdat_.AddFuel(this.stock_);	break;
				case ITEM_NITRO:	this.apdat_.AddNitro(this.stock_, false);	break;
				case ITEM_GRAIN:	this.apdat_.AddGrain(this.stock_, false);	break;
				default:			item.AddStock(this.stock_);	break;
			}
			this.apdat_.PlaySe(7);
			this.apdat_.AddPopupMessage(0, item.name_ + " " + item.GetNumText(this.stock_));
			// Emptying stock_ and resetting the clock starts the next fill from the moment of
			// collection.
			this.stock_ = 0;
			this.lastUpdateTime_ = AppData.GetTimeMillis();
		}

		public int GetHenEatGrain()
		{
			return HEN_EAT_GRAIN;
		}

		/// <summary>The time an egg takes; bigger hen houses are quicker.</summary>
		public long GetHenEggTime()
		{
			// Shorter at higher levels: level 1 gives 30 * 10 / 10 = 30 minutes, and level 6 gives
			// 30 * 10 / 15 = 20 minutes.
			return HEN_EGG_TIME * 10 / (9 + this.level_);
		}

		public int GetMecTrainings()
		{
			return this.model_.GetMecTrainings();
		}

		public int GetTrainingCost()
		{
			// Upkeep with a floor of 100, times the level; an upkeep of 80 at level 3 gives 300.
			return AppData.ClampMin(this.model_.upkeepCost_, 100) * this.level_;
		}

		public long GetTrainingTime()
		{
			// Level 1 gives three hours, and level 3 gives 3 * 10 / 12 = 2.5 hours.
			return TRAINING_TIME * 10 / (9 + this.level_);
		}

		public int GetPowerUpLaboCost()
		{
			return 10 * this.level_;
		}

		public long GetPowerUpLaboTime()
		{
			return POWERUP_LABO_TIME;
		}

		public void SetToggle(bool toggle)
		{
			this.isToggle_ = toggle;
			// Switching it on or off restarts its progress.
			this.toggleProgTime_ = 0;
		}

		/// <summary>The sponsor under contract at this office, or null.</summary>
		public SponsorData GetSponsor()
		{
			// Any out-of-range index, including -1, gives null, as does a sponsor not under
			// contract.
			if (this.sponsor_ < 0 || this.sponsor_ >= this.apdat_.sponsorData_.Length)
			{
				return null;
			}
			SponsorData sponsor = this.apdat_.sponsorData_[this.sponsor_];
			if (sponsor == null || sponsor.state_ != SponsorData.STATE_CONTRACT)
			{
				return null;
			}
			return sponsor;
		}

		/// <summary>Shows a balloon (fukidashi sprite) over the building for frames frames.</summary>
		public void SetFukidashi(int fukidashi, int frames)
		{
			this.fukidashi_ = fukidashi;
			this.fukidashiFrame_ = frames;
		}

		public void Serialize(java.io.OutputStream stream)
		{
			// The first six values are read by the map before it calls Deserialize. The rest must
			// stay in the order Deserialize reads them.
			StreamUtil.WriteInt(stream, this.model_.id_);
			StreamUtil.WriteInt(stream, this.mapchip_.GetXi());
			StreamUtil.WriteInt(stream, this.mapchip_.GetYi());
			StreamUtil.WriteInt(stream, this.frame_);
			StreamUtil.WriteInt(stream, this.level_);
			StreamUtil.WriteString(stream, this.name_);
			StreamUtil.WriteBoolean(stream, this.isConstruct_);
			StreamUtil.WriteLong(stream, this.progressConstructTime_);
			StreamUtil.WriteBoolean(stream, this.isUpgrade_);
			StreamUtil.WriteLong(stream, this.progressUpgradeTime_);
			StreamUtil.WriteBoolean(stream, this.isToggle_);
			StreamUtil.WriteLong(stream, this.toggleProgTime_);
			StreamUtil.WriteInt(stream, this.stock_);
			StreamUtil.WriteLong(stream, this.lastUpdateTime_);
			StreamUtil.WriteLong(stream, this.lastTickTime_);
			StreamUtil.WriteInt(stream, this.sponsor_);
			StreamUtil.WriteInt(stream, this.hen_.eatGrain_);
			this.laboTask_.Serialize(stream);
		}

		/// <summary>Reads what Serialize wrote after the model, place, frame, level and name (read by the map).</summary>
		public void Deserialize(java.io.InputStream stream)
		{
			// Must follow Serialize's order after the name; the lab task comes last.
			this.isConstruct_ = StreamUtil.ReadBoolean(stream);
			this.progressConstructTime_ = StreamUtil.ReadLong(stream);
			this.isUpgrade_ = StreamUtil.ReadBoolean(stream);
			this.progressUpgradeTime_ = StreamUtil.ReadLong(stream);
			this.isToggle_ = StreamUtil.ReadBoolean(stream);
			this.toggleProgTime_ = StreamUtil.ReadLong(stream);
			this.stock_ = StreamUtil.ReadInt(stream);
			this.lastUpdateTime_ = StreamUtil.ReadLong(stream);
			this.lastTickTime_ = StreamUtil.ReadLong(stream);
			this.sponsor_ = StreamUtil.ReadInt(stream);
			this.hen_.eatGrain_ = StreamUtil.ReadInt(stream);
			this.laboTask_.Deserialize(stream);
		}
	}
}
