using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// A result decided on a screen and kept (saved) until the screen has shown it: the screen
	/// pushes it (AppData.PushReserveTask), saves, and runs it when the player goes on
	/// (AppData.ProcessReserveTask -> Execute), so a result is applied once even if the game stops
	/// in between.
	/// </summary>
	public class ReserveTask
	{
		public enum Type
		{
			Training,
			SkillLvup,
		}

		public	Type			type_;
		public	List<DataPack>	data_;
		public	List<int[]>		args_;

		private static AppData apdat_;

		public ReserveTask(Type type, DataPack[] data = null)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.type_	=	type;
			this.data_	=	new List<DataPack>();
			this.args_	=	new List<int[]>();
			if (data != null)
			{
				this.data_.AddRange(data);
			}
		}

		public void AddData(params DataPack[] data)
		{
			this.data_.AddRange(data);
		}

		public void AddArgs(params int[] args)
		{
			this.args_.Add(args);
		}

		/// <summary>
		/// Training : data (character, training), args (status ups, money earned).
		/// SkillLvup : data (character, skill); the points were paid when it was chosen.
		/// </summary>
		public void Execute()
		{
			Character chara = this.data_[0].Get<Character>();
			switch (this.type_)
			{
				case Type.Training:
				{
					TrainingData training = this.data_[1].Get<TrainingData>();
					int[] ups = this.args_[0];
					for (int i = 0; i < ups.Length && i < chara.status_.Length; i++)
					{
						chara.status_[i]	+=	ups[i];
					}
					chara.energy_	=	AppData.ClampMin(chara.energy_ - training.stamina_, 0);
					int money = this.args_.Count > 1 ? this.args_[1][0] : 0;
					if (money > 0)
					{
						apdat_.AddMoney(money, true);
					}
					break;
				}
				case Type.SkillLvup:
				{
					SkillData skill = this.data_[1].Get<SkillData>();
					chara.skillLevels_[skill.id_]++;
					break;
				}
			}
		}

		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)this.type_);
			StreamUtil.WriteShort(os, (short)this.data_.Count);
			foreach (DataPack pack in this.data_)
			{
				StreamUtil.WriteByte(os, (sbyte)pack.type_);
				StreamUtil.WriteInt(os, ((BaseData)pack.data_).id_);
			}
			StreamUtil.WriteShort(os, (short)this.args_.Count);
			foreach (int[] args in this.args_)
			{
				StreamUtil.WriteShort(os, (short)args.Length);
				foreach (int value in args)
				{
					StreamUtil.WriteInt(os, value);
				}
			}
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.type_	=	(Type)StreamUtil.ReadByte(stream);
			this.data_	=	new List<DataPack>();
			for (int num = StreamUtil.ReadShort(stream), i = 0; i < num; i++)
			{
				int type = StreamUtil.ReadByte(stream);
				int id = StreamUtil.ReadInt(stream);
				object data = null;
				if (type == DataPack.TYPE_CHARACTER)	data = apdat_.characters_[id];
				if (type == DataPack.TYPE_TRAINING)		data = apdat_.trainingData_[id];
				if (type == DataPack.TYPE_SKILL)		data = apdat_.skillData_[id];
				this.data_.Add(new DataPack(data));
			}
			this.args_	=	new List<int[]>();
			for (int num = StreamUtil.ReadShort(stream), i = 0; i < num; i++)
			{
				int[] args = new int[StreamUtil.ReadShort(stream)];
				for (int j = 0; j < args.Length; j++)
				{
					args[j]	=	StreamUtil.ReadInt(stream);
				}
				this.args_.Add(args);
			}
		}
	}
}
