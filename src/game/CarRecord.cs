/*
 * Takes a snapshot of a car's identity, tuning figures and driver id at the moment of recording,
 * kept apart from the live car so later changes don't alter it. History attaches one to victory
 * and destruction records. Serialize and Deserialize must write and read the fields in the same
 * order, and both pass the same 4 to StreamUtil for speck_.
 */
namespace game
{
	using AppData      = main.AppData;
	using CarData      = data.CarData;
	using Character    = data.Character;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;

	/** 記録に残す車（優勝した車など）の写し */
	public class CarRecord
	{
		public enum Type
		{
			/** 大会で優勝した */
			Entry,
		}

		public Type		type_;
		public long		date_;
		public int		base_;
		public string	name_;
		public int		color_;
		public int		grade_;
		public int		level_;
		public int[]	speck_;
		public int		driver_;
		public int		time_;

		private CarRecord()
		{
		}

		public CarRecord(Type type, Car car, Character driver)
		{
			type_ = type;
			date_ = AppData.GetTimeMillis();
			base_ = car.base_;
			name_ = car.name_;
			color_ = car.color_;
			grade_ = car.grade_;
			level_ = car.level_;
			// Cloned so that later tuning of the live car leaves the recorded figures unchanged.
			speck_ = (int[])car.speck_.Clone();
			// -1 stands for no driver.
			driver_ = driver == null ? -1 : driver.id_;
			time_ = 0;
		}

		public CarData GetData()
		{
			// base_ indexes AppData's carData_ table, so it must still be a valid index after
			// loading.
			return AppData.GetInstance().carData_[base_];
		}

		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, (int)type_);
			StreamUtil.WriteLong(os, date_);
			StreamUtil.WriteInt(os, base_);
			StreamUtil.WriteString(os, name_);
			StreamUtil.WriteInt(os, color_);
			StreamUtil.WriteInt(os, grade_);
			StreamUtil.WriteInt(os, level_);
			StreamUtil.WriteArray(os, speck_, 4);
			StreamUtil.WriteInt(os, driver_);
			StreamUtil.WriteInt(os, time_);
		}

		public void Deserialize(InputStream stream)
		{
			type_ = (Type)StreamUtil.ReadInt(stream);
			date_ = StreamUtil.ReadLong(stream);
			base_ = StreamUtil.ReadInt(stream);
			name_ = StreamUtil.ReadString(stream);
			color_ = StreamUtil.ReadInt(stream);
			grade_ = StreamUtil.ReadInt(stream);
			level_ = StreamUtil.ReadInt(stream);
			speck_ = StreamUtil.ReadArray<int[]>(stream, 4);
			driver_ = StreamUtil.ReadInt(stream);
			time_ = StreamUtil.ReadInt(stream);
		}
	}
}
