/*
 * Wraps one game object with an integer type tag, a count and optional integer options, so reward,
 * shop and material lists can hold mixed kinds. The tag is worked out from the object's runtime
 * class at construction. Get<T> returns the object or, for parts, cars and kits, their data.
 * GetName dispatches on the tag to the matching class's name.
 */
using System;
using data;
using main;

namespace game
{
	/// <summary>
	/// One packed element (a reward, a shop row, a material …): what it is (type_), the object
	/// itself, a count (num_) and free options (opt_, e.g. opt_[0] = the number of items).
	/// </summary>
	public class DataPack
	{
		/// <summary>
		/// Type tags held in type_; Group writes them into save data, so their values must stay
		/// fixed.
		/// </summary>
		public	const	int	TYPE_NONE		=	-1;
		public	const	int	TYPE_PARTSDATA	=	0;
		public	const	int	TYPE_PARTS		=	1;
		public	const	int	TYPE_CARDATA	=	2;
		public	const	int	TYPE_CAR		=	3;
		public	const	int	TYPE_ITEM		=	4;
		public	const	int	TYPE_CHARACTER	=	5;
		public	const	int	TYPE_INT		=	6;
		public	const	int	TYPE_SKILL		=	7;
		public	const	int	TYPE_TECHNOLOGY	=	8;
		public	const	int	TYPE_KIT		=	9;
		public	const	int	TYPE_DRIVE		=	10;
		public	const	int	TYPE_SPONSOR	=	11;
		public	const	int	TYPE_BODYSTYLE	=	12;
		public	const	int	TYPE_PARTSTYPE	=	13;
		public	const	int	TYPE_TRAINING	=	14;
		public	const	int	TYPE_BILLING	=	15;
		public	const	int	TYPE_OTHER		=	16;

		public	int		type_;
		public	object	data_;
		public	int		num_;
		public	int[]	opt_;

		public DataPack()
		{
			this.type_	=	TYPE_NONE;
			this.data_	=	null;
			// A pack counts one unit unless set otherwise.
			this.num_	=	1;
			this.opt_	=	null;
		}

		public DataPack(object data) : this()
		{
			// Passing another DataPack copies it: data_ is shared, but opt_ is cloned so that
			// changing options on the copy leaves the source alone.
			DataPack src = data as DataPack;
			if (src != null)
			{
				this.type_	=	src.type_;
				this.data_	=	src.data_;
				this.num_	=	src.num_;
				this.opt_	=	src.opt_ == null ? null : (int[])src.opt_.Clone();
				return;
			}
			this.data_	=	data;
			this.type_	=	TypeOf(data);
		}

		public static int TypeOf(object data)
		{
			// Checks run in order and the first match wins; anything unmatched becomes TYPE_OTHER,
			// and a boxed int gives TYPE_INT.
			if (data == null)				return TYPE_NONE;
			if (data is PartsData)			return TYPE_PARTSDATA;
			if (data is Parts)				return TYPE_PARTS;
			if (data is CarData)			return TYPE_CARDATA;
			if (data is Car)				return TYPE_CAR;
			if (data is ItemData)			return TYPE_ITEM;
			if (data is Character)			return TYPE_CHARACTER;
			if (data is int)				return TYPE_INT;
			if (data is SkillData)			return TYPE_SKILL;
			if (data is TechnologyData)		return TYPE_TECHNOLOGY;
			if (data is CarKit)				return TYPE_KIT;
			if (data is DriveData)			return TYPE_DRIVE;
			if (data is SponsorData)		return TYPE_SPONSOR;
			if (data is BodyStyleData)		return TYPE_BODYSTYLE;
			if (data is PartsTypeData)		return TYPE_PARTSTYPE;
			if (data is TrainingData)		return TYPE_TRAINING;
			if (data is system.billing.ui.BillingItem)	return TYPE_BILLING;
			return TYPE_OTHER;
		}

		public T Get<T>()
		{
			if (this.data_ is T)
			{
				return (T)this.data_;
			}
			// a part, car or kit answers for its data too (ItemData.GetPartsData, the kit rows of TYPE_CREATE_CAR)
			object data = this.data_ is Parts ? ((Parts)this.data_).GetData() : this.data_ is Car ? ((Car)this.data_).GetData() : this.data_ is CarKit ? ((CarKit)this.data_).GetData() : null;
			if (data is T)
			{
				return (T)data;
			}
			// When neither the object nor its data is a T, the result is default(T): null for
			// classes, 0 for int.
			return default(T);
		}

		public DataPack SetOption(params int[] opt)
		{
			// Keeps the array itself, not a copy; returning this lets the call chain onto a
			// constructor, as in new DataPack(x).SetOption(3).
			this.opt_	=	opt;
			return this;
		}

		public string GetName()
		{
			switch (this.type_)
			{
				case TYPE_PARTSDATA:	return Get<PartsData>().GetName();
				case TYPE_PARTS:		return Get<Parts>().GetName();
				case TYPE_CARDATA:		return Get<CarData>().GetName();
				case TYPE_CAR:			return Get<Car>().name_;
				case TYPE_ITEM:			return Get<ItemData>().name_;
				case TYPE_CHARACTER:	return Get<Character>().name_;
				case TYPE_INT:			return string.Empty + Get<int>();
				case TYPE_SKILL:		return Get<SkillData>().name_;
				case TYPE_TECHNOLOGY:	return Get<TechnologyData>().name_;
				case TYPE_KIT:			return Get<CarKit>().GetName();
				case TYPE_DRIVE:		return Get<DriveData>().name_;
				case TYPE_SPONSOR:		return Get<SponsorData>().name_;
				case TYPE_BODYSTYLE:	return Get<BodyStyleData>().name_;
				case TYPE_PARTSTYPE:	return Get<PartsTypeData>().name_;
				case TYPE_TRAINING:		return Get<TrainingData>().name_;
				case TYPE_BILLING:		return Get<system.billing.ui.BillingItem>().GetName();
			}
			// TYPE_NONE, TYPE_OTHER and unknown tags fall back to the object's ToString, or to an
			// empty string when there is no object.
			return this.data_ == null ? string.Empty : this.data_.ToString();
		}
	}
}
