/*
 * Wraps one PartsData with its own level, experience, grade and feature. Performance comes from
 * the data's level and grade table, raised by the summed technology bonus for the part's type. The
 * class also previews level-ups without changing state, lists evolution materials from the store
 * stock and item stocks, and finds the equipping car by searching the garage. Serialize and
 * Deserialize share one field order.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// One owned part: a PartsData with its own level, experience, grade (evolution) and feature.
	/// </summary>
	public class Parts
	{
		public	const	int	LEVEL_MAX	=	99;

		/// <summary>
		/// Null until Init; most methods dereference it, so a part built only from a team must be
		/// initialised or deserialised first.
		/// </summary>
		public	PartsData	data_;
		public	TeamData	team_;
		public	int		modelId_;
		public	int		level_;
		public	int		exp_;
		public	int		grade_;
		public	int		feature_;
		public	bool	lock_;
		public	bool	new_;
		public	bool	read_;

		private static AppData apdat_;

		public Parts(TeamData team)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.team_		=	team;
			this.data_		=	null;
			this.modelId_	=	-1;
			this.level_		=	1;
			this.exp_		=	0;
			this.grade_		=	0;
			this.feature_	=	-1;
			this.lock_		=	false;
			this.new_		=	false;
			this.read_		=	false;
		}

		public Parts(PartsData data, TeamData team) : this(team)
		{
			this.Init(data);
		}

		/// <summary>
		/// Copies the values and shares the same data_ and team_ references.
		/// </summary>
		public Parts(Parts src) : this(src.team_)
		{
			this.data_		=	src.data_;
			this.modelId_	=	src.modelId_;
			this.level_		=	src.level_;
			this.exp_		=	src.exp_;
			this.grade_		=	src.grade_;
			this.feature_	=	src.feature_;
			this.lock_		=	src.lock_;
			this.new_		=	src.new_;
			this.read_		=	src.read_;
		}

		/// <summary>
		/// Resets level, experience, grade and feature but leaves the lock, new and read flags as
		/// they were.
		/// </summary>
		public void Init(PartsData data)
		{
			this.data_		=	data;
			this.modelId_	=	data.id_;
			this.level_		=	1;
			this.exp_		=	0;
			this.grade_		=	0;
			this.feature_	=	-1;
		}

		public PartsData GetData()
		{
			return this.data_;
		}

		public PartsTypeData GetPartsType()
		{
			return this.data_.GetPartsType();
		}

		public string GetName()
		{
			return this.data_.GetName(this.grade_, this.feature_);
		}

		public string GetExplain()
		{
			string text = this.data_.explain_;
			if (this.feature_ != -1)
			{
				text += "\n" + apdat_.partsFeatureData_[this.feature_].explain_;
			}
			return text;
		}

		public void SetGrade(int grade)
		{
			// Clamped to 0..gradeMax_, so GradeUp at the maximum leaves the grade unchanged.
			this.grade_	=	AppData.Clamp(grade, 0, this.data_.gradeMax_);
		}

		public void GradeUp()
		{
			this.SetGrade(this.grade_ + 1);
		}

		public int GetGradeLimit()
		{
			// The smaller of the part type's limit and this part's own maximum grade.
			return AppData.ClampMax(this.GetPartsType().gradeLimit_, this.data_.gradeMax_);
		}

		// 特性をランダムに付ける (PartsFeatureData.ratio_ が百分率の出現率)
		public void SetRandomFeature()
		{
			// Cleared first, so when no running sum exceeds r the part has no feature.
			this.feature_	=	-1;
			int r = Util.Random(100);
			int sum = 0;
			foreach (PartsFeatureData feature in apdat_.partsFeatureData_)
			{
				if (feature == null)
				{
					continue;
				}
				// With ratios 5 and 10, r below 5 picks the first feature, r from 5 to 14 the
				// second, and anything higher picks none.
				sum += feature.ratio_;
				if (r < sum)
				{
					this.feature_	=	feature.id_;
					// The drawn feature is marked as found.
					feature.ChangeState(PartsFeatureData.STATE_FINDED);
					break;
				}
			}
		}

		// 技術で強化された性能
		public int GetPerformance(int perId)
		{
			return this.GetPerformances(new int[PartsData.PERID_END])[perId];
		}

		public int[] GetPerformances(int[] dst = null)
		{
			int[] performances = this.data_.GetPerformances(this.level_, this.grade_, dst);
			// The bonus target is 100 plus the part type; integer math truncates, so a 10% bonus
			// on 155 adds 15.
			int reinforce = GetReinforce(100 + this.data_.type_);
			for (int i = 0; reinforce != 0 && i < performances.Length; i++)
			{
				performances[i]	+=	performances[i] * reinforce / 100;
			}
			return performances;
		}

		// 技術による強化率 (%) : target は TechnologyData.reinforceType_ (100 + パーツ種類、ボディタイプ)
		public static int GetReinforce(int target)
		{
			int value = 0;
			foreach (TechnologyData technology in AppData.GetInstance().technologyData_)
			{
				if (technology != null && technology.reinforceType_ == target)
				{
					value	+=	technology.GetReinforceValue(-1);
				}
			}
			return value;
		}

		public string GetPerformanceText(int perId)
		{
			return PartsData.GetPerformanceText(perId, this.GetPerformance(perId));
		}

		// レベルで性能が伸びるか
		public bool HasLevel()
		{
			// Compares the level 1 and level 99 tables at the current grade; any difference means
			// leveling changes performance.
			int[] low = this.data_.GetPerformances(1, this.grade_, new int[PartsData.PERID_END]);
			int[] high = this.data_.GetPerformances(LEVEL_MAX, this.grade_, new int[PartsData.PERID_END]);
			for (int i = 0; i < low.Length; i++)
			{
				if (low[i] != high[i])
				{
					return true;
				}
			}
			return false;
		}

		// 合成で経験値を受け取れるか
		public bool IsCompose()
		{
			return this.HasLevel() && this.GetNextExp() != -1;
		}

		/// <summary>
		/// Passes the current level to the data's table; IsCompose and GetLevelUpInfo treat -1 as
		/// no next level.
		/// </summary>
		public int GetNextExp()
		{
			return this.data_.GetNextExp(this.level_);
		}

		public void LevelUp()
		{
			if (this.level_ < LEVEL_MAX)
			{
				this.level_++;
			}
		}

		// exp を加えたときの { 上がるレベル数, 残り経験値 }
		public int[] GetLevelUpInfo(int exp)
		{
			// Simulates without changing the part: at level 5 with 30 exp, adding 100 against
			// steps of 80 and 90 leaves 50 over after one level, giving {1, 50}.
			int level = this.level_;
			int rest = this.exp_ + exp;
			while (level < LEVEL_MAX)
			{
				int next = this.data_.GetNextExp(level);
				if (next == -1 || rest < next)
				{
					break;
				}
				rest -= next;
				level++;
			}
			return new int[]{ level - this.level_, rest };
		}

		public int GetRare()
		{
			return this.data_.rare_;
		}

		public int GetWeight()
		{
			return this.data_.GetWeight(this.grade_);
		}

		public int GetFuelCost(int level = -1)
		{
			return this.data_.GetFuelCost(level == -1 ? this.level_ : level);
		}

		public long GetPrice()
		{
			return this.data_.GetPrice(this.level_, this.grade_);
		}

		public int GetPoint()
		{
			return 0;
		}

		public int GetMedal()
		{
			return 0;
		}

		// 質屋の買い取り価格
		public long GetPurchasePrice()
		{
			// A fifth of the price, at least 500: 10000 gives 2000, and 1500 gives 500.
			return AppData.ClampMin(this.GetPrice() / 5, 500L);
		}

		public int GetEvolutionCost()
		{
			// Grades beyond the cost table use its last entry.
			return this.data_.GetEvolutionCost(AppData.ClampMax(this.grade_, PartsData.EVOLUTION_COST.Length - 1));
		}

		// 装備しているクルマ
		public Car GetEquipCar()
		{
			// Compares every slot of every car in garage_ by reference; returns null when no car
			// carries this part.
			foreach (Car car in apdat_.garage_)
			{
				for (int i = 0; i < car.parts_.Length; i++)
				{
					if (car.parts_[i] == this)
					{
						return car;
					}
				}
			}
			return null;
		}

		// 進化の素材 (同じパーツと進化アイテム)
		public List<DataPack> GetEvolutionParts()
		{
			List<DataPack> list = new List<DataPack>();
			foreach (DataPack pack in Store.GetInstance().stock_)
			{
				if (pack.type_ == DataPack.TYPE_PARTS)
				{
					Parts parts = pack.Get<Parts>();
					// Other unlocked parts built on the same PartsData, never this part itself.
					if (parts != this && parts.data_ == this.data_ && !parts.lock_)
					{
						list.Add(pack);
					}
				}
			}
			foreach (ItemData item in this.data_.evolItems_)
			{
				// Evolution items count only while some are in stock, and each is wrapped in a new
				// DataPack.
				if (item.GetStock() > 0)
				{
					list.Add(new DataPack(item));
				}
			}
			return list;
		}

		public void Serialize(java.io.OutputStream os)
		{
			// Deserialize reads in this order; the data id is saved as a short and resolved
			// through partsData_ on load.
			StreamUtil.WriteShort(os, (short)this.data_.id_);
			StreamUtil.WriteShort(os, (short)this.level_);
			StreamUtil.WriteInt(os, this.exp_);
			StreamUtil.WriteShort(os, (short)this.grade_);
			StreamUtil.WriteShort(os, (short)this.feature_);
			StreamUtil.WriteBoolean(os, this.lock_);
			StreamUtil.WriteBoolean(os, this.new_);
			StreamUtil.WriteBoolean(os, this.read_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			// Init first resets the part from the saved id; the fields read after it then
			// overwrite those defaults.
			this.Init(apdat_.partsData_[StreamUtil.ReadShort(stream)]);
			this.level_		=	StreamUtil.ReadShort(stream);
			this.exp_		=	StreamUtil.ReadInt(stream);
			this.grade_		=	StreamUtil.ReadShort(stream);
			this.feature_	=	StreamUtil.ReadShort(stream);
			this.lock_		=	StreamUtil.ReadBoolean(stream);
			this.new_		=	StreamUtil.ReadBoolean(stream);
			this.read_		=	StreamUtil.ReadBoolean(stream);
		}
	}
}
