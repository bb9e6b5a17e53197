/*
 * Stores a car in the Store as a kit: a snapshot of its model, level, experience, grade, colour,
 * drive and durability share, without parts. The Car constructor takes that snapshot. GetCar
 * builds a fresh Car from it again, with team 0 and id -1. Passing a null car gives default values
 * (no model, drive -1, level 1, full durability); the copy constructor and Deserialize start from
 * these. Prices are derived from the model's cost and evolution bonus, raised per level.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// A car kept as a kit in the store: the CarData (car_) with the level, grade, colour, drive and
	/// durability ratio of the car it was made from; GetCar() builds that car again.
	/// </summary>
	public class CarKit
	{
		public	CarData	car_;
		public	string	name_;
		public	string	realName_;
		public	int		drive_;
		public	int		color_;
		public	int		level_;
		public	int		exp_;
		public	int		grade_;
		public	int		duraRatio_;
		public	bool	lock_;
		public	bool	isLots_;

		private static AppData apdat_;

		public CarKit(Car car)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.drive_		=	-1;
			this.level_		=	1;
			this.duraRatio_	=	100;
			if (car == null)
			{
				return;
			}
			this.car_		=	car.GetData();
			// The kit takes the model's default name for the car's grade, and realName_ starts
			// null, so the car's own name_ is not carried over.
			this.name_		=	this.car_.GetName(car.grade_);
			this.realName_	=	null;
			this.drive_		=	car.drive_;
			this.color_		=	car.color_;
			this.level_		=	car.level_;
			this.exp_		=	car.exp_;
			this.grade_		=	car.grade_;
			// The share is measured against the maximum without parts, because GetCar rebuilds a
			// car with no parts. For example, 45 of 60 gives 75.
			int max = car.GetSpeck(CarData.SPECK_DURABILITY, true, false);
			this.duraRatio_	=	max <= 0 ? 100 : AppData.Clamp(car.durability_ * 100 / max, 0, 100);
			this.lock_		=	car.lock_;
			this.isLots_	=	car.isLots_;
		}

		public CarKit(CarKit src) : this((Car)null)
		{
			this.car_		=	src.car_;
			this.name_		=	src.name_;
			this.realName_	=	src.realName_;
			this.drive_		=	src.drive_;
			this.color_		=	src.color_;
			this.level_		=	src.level_;
			this.exp_		=	src.exp_;
			this.grade_		=	src.grade_;
			this.duraRatio_	=	src.duraRatio_;
			this.lock_		=	src.lock_;
			this.isLots_	=	src.isLots_;
		}

		public CarData GetData()
		{
			return this.car_;
		}

		// real : 付けた名前があればそれ
		public string GetName(bool real = true)
		{
			if (real && this.realName_ != null)
			{
				return this.realName_;
			}
			return this.name_;
		}

		public BodyStyleData GetBodyStyle()
		{
			return this.car_.GetBodyStyle();
		}

		public int GetRank()
		{
			return this.car_.GetRank();
		}

		// キットから組み立てたクルマ
		public Car GetCar()
		{
			Car car = new Car(0, -1, this.car_.id_, this.drive_);
			car.name_	=	this.realName_ != null ? this.realName_ : this.name_;
			car.color_	=	this.color_;
			car.SetLevel(this.level_);
			car.exp_	=	this.exp_;
			car.SetGrade(this.grade_);
			// This overwrites the durability that SetLevel and SetGrade rescaled, using the stored
			// share. For example, a maximum of 80 at 75 percent gives 60.
			car.durability_	=	car.GetSpeck(CarData.SPECK_DURABILITY, true, false) * this.duraRatio_ / 100;
			car.isLots_	=	this.isLots_;
			return car;
		}

		public int GetWeight()
		{
			return this.car_.GetSpeck(CarData.SPECK_WEIGHT);
		}

		public int GetGradeLimit()
		{
			return AppData.ClampMax(this.GetBodyStyle().gradeLimit_, this.car_.gradeMax_);
		}

		public int GetEvolutionCost()
		{
			return this.car_.GetEvolutionCost(AppData.ClampMax(this.grade_, CarData.EVOLUTION_COST.Length - 1));
		}

		public List<DataPack> GetEvolutionCars()
		{
			return Car.GetEvolutionCars(this.car_, null, this);
		}

		// 売値 : 開発費を元にレベル・グレードで上がる
		public long GetPrice()
		{
			long price = this.car_.GetSpeck(CarData.SPECK_COST) + this.car_.GetSpeckEvolutionBonus(CarData.SPECK_COST, this.grade_);
			// The price rises 2 percent per level above 1. For example, 10000 at level 6 becomes
			// 11000 before rounding.
			price = price * (100 + (this.level_ - 1) * 2) / 100;
			return Util.GetRoundValue((int)price);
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
			// Pays one fifth of GetPrice, but never less than 500. For example, a price of 10000
			// gives 2000.
			return AppData.ClampMin(this.GetPrice() / 5, 500L);
		}

		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteShort(os, (short)this.car_.id_);
			StreamUtil.WriteString(os, this.name_);
			// A presence flag comes before the optional real name, so Deserialize can restore
			// null.
			StreamUtil.WriteBoolean(os, this.realName_ != null);
			if (this.realName_ != null)
			{
				StreamUtil.WriteString(os, this.realName_);
			}
			StreamUtil.WriteShort(os, (short)this.drive_);
			StreamUtil.WriteShort(os, (short)this.color_);
			StreamUtil.WriteShort(os, (short)this.level_);
			StreamUtil.WriteInt(os, this.exp_);
			StreamUtil.WriteShort(os, (short)this.grade_);
			StreamUtil.WriteShort(os, (short)this.duraRatio_);
			StreamUtil.WriteBoolean(os, this.lock_);
			StreamUtil.WriteBoolean(os, this.isLots_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			// The model id read back indexes apdat_.carData_, so it must be an id that exists
			// there.
			this.car_		=	apdat_.carData_[StreamUtil.ReadShort(stream)];
			this.name_		=	StreamUtil.ReadString(stream);
			this.realName_	=	StreamUtil.ReadBoolean(stream) ? StreamUtil.ReadString(stream) : null;
			this.drive_		=	StreamUtil.ReadShort(stream);
			this.color_		=	StreamUtil.ReadShort(stream);
			this.level_		=	StreamUtil.ReadShort(stream);
			this.exp_		=	StreamUtil.ReadInt(stream);
			this.grade_		=	StreamUtil.ReadShort(stream);
			this.duraRatio_	=	StreamUtil.ReadShort(stream);
			this.lock_		=	StreamUtil.ReadBoolean(stream);
			this.isLots_	=	StreamUtil.ReadBoolean(stream);
		}
	}
}
