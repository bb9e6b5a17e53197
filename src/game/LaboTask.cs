using data;
using game.map;
using kairo.unity.util;
using main;

namespace game
{
	/// <summary>
	/// The work of a laboratory building: evolving a technology (type 0) or training mechanics
	/// (type 1); -1 is idle. Each work task is an int[] { kind, minutes of work, -, -, -, -, -, -,
	/// character or -1 }; the tasks run one after another and the whole work takes totalTime_.
	/// </summary>
	public class LaboTask
	{
		public const int TYPE_NONE = -1;
		public const int TYPE_TECHNOLOGY = 0;
		public const int TYPE_TRAINING = 1;

		public const int WORK_KIND = 0;
		public const int WORK_TIME = 1;
		public const int WORK_CHARA = 8;

		private AppData apdat_;
		private Building building_;

		public int type_;
		public DataPack target_;
		public java.util.Vector workTask_;
		public long passageTime_;
		public long totalTime_;
		private long lastTime_;
		// rows {character, exp} of the trainings ended, shown by TYPE_MEC_TRAINING_RESULT when the last task ends
		private java.util.Vector trained_ = new java.util.Vector();

		public LaboTask(Building building)
		{
			this.apdat_ = AppData.GetInstance();
			this.building_ = building;
			this.workTask_ = new java.util.Vector();
			Stop();
		}

		/// <summary>The work time of the next level of a technology (milliseconds): longer at each level.</summary>
		public static int GetWorkTimeTechnology(TechnologyData tech)
		{
			return (tech.level_ + 1) * 30 * 60 * 1000;
		}

		public void Init(int type, DataPack target)
		{
			this.type_ = type;
			this.target_ = target;
			this.workTask_.RemoveAllElements();
			this.passageTime_ = 0;
			this.totalTime_ = 0;
		}

		public void AddWorkTaskTechnology(int workTime)
		{
			int[] task = new int[WORK_CHARA + 1];
			task[WORK_KIND] = TYPE_TECHNOLOGY;
			task[WORK_TIME] = workTime / 60000;
			task[WORK_CHARA] = -1;
			this.workTask_.AddElement(task);
		}

		public void AddWorkTaskTraining(Character chara)
		{
			int[] task = new int[WORK_CHARA + 1];
			task[WORK_KIND] = TYPE_TRAINING;
			task[WORK_TIME] = (int)(this.building_.GetTrainingTime() / 60000);
			task[WORK_CHARA] = chara.id_;
			this.workTask_.AddElement(task);
		}

		/// <summary>Starts the work: the total time is that of all the tasks.</summary>
		public void Start()
		{
			// an evolution spends the technology's cost in item 200 (what TYPE_TECH_UPGRADE checks and shows)
			if (this.type_ == TYPE_TECHNOLOGY && this.target_ != null)
			{
				this.apdat_.itemData_[200].SubStock(this.target_.Get<TechnologyData>().GetLevelUpCost());
			}
			this.totalTime_ = 0;
			for (int i = 0; i < this.workTask_.Size(); i++)
			{
				this.totalTime_ += ((int[])this.workTask_.ElementAt(i))[WORK_TIME] * 60000L;
			}
			this.passageTime_ = 0;
			this.lastTime_ = AppData.GetTimeMillis();
		}

		public void Stop()
		{
			this.type_ = TYPE_NONE;
			this.target_ = null;
			this.workTask_.RemoveAllElements();
			this.passageTime_ = 0;
			this.totalTime_ = 0;
		}

		public long GetRemainingTime()
		{
			return AppData.ClampMin(this.totalTime_ - this.passageTime_, 0L);
		}

		/// <summary>
		/// Ends the first task: a trained mechanic earns the experience of a level; after the last
		/// task the result screen hands it over (and opens TYPE_LEVELUP for the levels gained).
		/// </summary>
		public void EndWorkTask()
		{
			if (this.workTask_.Size() <= 0)
			{
				return;
			}
			int[] task = (int[])this.workTask_.ElementAt(0);
			this.workTask_.RemoveElementAt(0);
			if (task[WORK_KIND] == TYPE_TRAINING && task[WORK_CHARA] != -1)
			{
				Character chara = this.apdat_.characters_[task[WORK_CHARA]];
				this.trained_.AddElement(new int[] { chara.id_, AppData.ClampMin(chara.GetNextExp() - chara.exp_, 0) });
			}
			if (this.workTask_.Size() == 0 && this.trained_.Size() > 0)
			{
				form.SubForm result = new form.SubForm(form.SubForm.TYPE_MEC_TRAINING_RESULT);
				result.qlist1_ = new int[this.trained_.Size()][];
				for (int i = 0; i < result.qlist1_.Length; i++)
				{
					result.qlist1_[i] = (int[])this.trained_.ElementAt(i);
				}
				this.trained_.RemoveAllElements();
				this.apdat_.Push(result);
			}
		}

		/// <summary>
		/// Advances the work to now; when it is done the tasks end, and an evolved technology
		/// is announced by event 311 (as when its time is skipped with medals).
		/// </summary>
		public void Update(long now)
		{
			if (this.type_ == TYPE_NONE)
			{
				this.lastTime_ = now;
				return;
			}
			this.passageTime_ += AppData.ClampMin(now - this.lastTime_, 0L);
			this.lastTime_ = now;
			if (this.passageTime_ < this.totalTime_)
			{
				return;
			}
			while (this.workTask_.Size() > 0)
			{
				EndWorkTask();
			}
			if (this.type_ == TYPE_TECHNOLOGY && this.target_ != null)
			{
				TechnologyData tech = this.target_.Get<TechnologyData>();
				this.apdat_.ExecEvent(311, tech.name_ + "\t" + (tech.level_ + 1), new int[] { tech.id_ });
			}
			Stop();
		}

		public void Serialize(java.io.OutputStream stream)
		{
			StreamUtil.WriteInt(stream, this.type_);
			int targetId = -1;
			if (this.target_ != null && this.target_.Get<TechnologyData>() != null)
			{
				targetId = this.target_.Get<TechnologyData>().id_;
			}
			StreamUtil.WriteInt(stream, targetId);
			StreamUtil.WriteInt(stream, this.workTask_.Size());
			for (int i = 0; i < this.workTask_.Size(); i++)
			{
				int[] task = (int[])this.workTask_.ElementAt(i);
				StreamUtil.WriteInt(stream, task[WORK_KIND]);
				StreamUtil.WriteInt(stream, task[WORK_TIME]);
				StreamUtil.WriteInt(stream, task[WORK_CHARA]);
			}
			StreamUtil.WriteLong(stream, this.passageTime_);
			StreamUtil.WriteLong(stream, this.totalTime_);
			StreamUtil.WriteLong(stream, this.lastTime_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.type_ = StreamUtil.ReadInt(stream);
			int targetId = StreamUtil.ReadInt(stream);
			this.target_ = targetId == -1 ? (this.type_ == TYPE_NONE ? null : new DataPack()) : new DataPack(this.apdat_.technologyData_[targetId]);
			this.workTask_.RemoveAllElements();
			int num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				int[] task = new int[WORK_CHARA + 1];
				task[WORK_KIND] = StreamUtil.ReadInt(stream);
				task[WORK_TIME] = StreamUtil.ReadInt(stream);
				task[WORK_CHARA] = StreamUtil.ReadInt(stream);
				this.workTask_.AddElement(task);
			}
			this.passageTime_ = StreamUtil.ReadLong(stream);
			this.totalTime_ = StreamUtil.ReadLong(stream);
			this.lastTime_ = StreamUtil.ReadLong(stream);
		}
	}
}
