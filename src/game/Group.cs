/*
 * Models one factory team: a driver id, a list of mechanic ids, the car it holds and one ongoing
 * mechanic job. Members' status values are summed into powers and turned into a percent speed by
 * GetWorkRatio. That speed is used both to estimate remaining time and to advance progress in
 * ProgressWork, so the two stay consistent. When remaining time reaches zero, CompleteWork pushes
 * a result form and ResetWork clears the job; CancelWork refunds spent research points first.
 * Saving stores cars and work items as positions in the garage and store, so those must be loaded
 * before Deserialize.
 */
using System;
using System.Collections.Generic;
using java.lang;
using java.util;
using kairo.unity.util;
using data;
using form;
using main;
using game.factory;

namespace game
{
	/// <summary>
	/// A work team of the factory: a driver, mechanics and a car, and the mechanic work they do
	/// (mecWork_: 0 free (auto repair), 1 develop, 2 research, 3 repair, 4 tune, 6 analysis,
	/// 7 evolution) which goes on with time.
	/// </summary>
	public class Group
	{
		/// <summary>
		/// Work codes are compared and saved as plain numbers, so their values must not change.
		/// </summary>
		public	const	int	WORK_NONE		=	0;
		public	const	int	WORK_DEVELOP	=	1;
		public	const	int	WORK_RESEARCH	=	2;
		public	const	int	WORK_REPAIR		=	3;
		public	const	int	WORK_TUNE		=	4;
		public	const	int	WORK_ANALYSIS	=	6;
		public	const	int	WORK_EVOLUTION	=	7;

		/// <summary>
		/// Length of devCarParts_, which is recreated whenever development starts.
		/// </summary>
		public	const	int	DEVCAR_PARTS	=	8;

		// 開発の段階 (設計・実験・試走) ごとに効くステータスと割合 (%)
		public	static readonly int[][]	PHASE_STATUS	=	new int[][]{
			new int[]{ Character.STATUS_INT, 60, Character.STATUS_TEC, 40 },
			new int[]{ Character.STATUS_TEC, 50, Character.STATUS_ANALYSIS, 50 },
			new int[]{ Character.STATUS_AGI, 60, Character.STATUS_STR, 40 },
		};

		// 1耐久を直す基本時間 (ミリ秒)
		private	const	long	REPAIR_TIME_BASE	=	5L * 1000L;

		/// <summary>
		/// Team position; GetName shows it one-based and AutoRepair compares it with a car's group.
		/// </summary>
		public	int		id_;
		/// <summary>
		/// Character id of the driver, or -1 when there is none.
		/// </summary>
		public	int		driver_;
		/// <summary>
		/// Boxed character ids of the mechanics; the first one counts as chief mechanic.
		/// </summary>
		public	Vector	mechanic_;
		public	Car		car_;
		/// <summary>
		/// Car this team is marked as repairing; AutoRepair skips a car that another team holds
		/// here.
		/// </summary>
		public	Car		repair_;

		public	int		mecWork_;
		/// <summary>
		/// Work done in base-time units; for development it holds raw elapsed milliseconds instead.
		/// </summary>
		public	long	mecProgress_;
		/// <summary>
		/// Elapsed development seconds, derived from mecProgress_.
		/// </summary>
		public	int		mecTime_;
		/// <summary>
		/// Development length in seconds, taken from the car data.
		/// </summary>
		public	int		mecMaxTime_;
		public	long	mecLastTime_;
		public	int		mecResearchItem_;
		public	int		mecCar_;
		public	int		mecCarTune_;
		/// <summary>
		/// Research points spent on the current job, refunded by CancelWork.
		/// </summary>
		public	int		mecCostPoint_;
		/// <summary>
		/// Object being evolved; saved as a garage or store position by WriteWorkData.
		/// </summary>
		public	DataPack	mecData_;
		public	DataPack	evolMaterial_;

		public	int[]	devCarParts_;
		/// <summary>
		/// One row of three entries per development phase, -1 while empty.
		/// </summary>
		public	int[][]	phaseLog_;
		public	int		carFrame_;
		public	long	lastPutAuraTime_;

		/// <summary>
		/// Shared by all teams and set on first construction; static helpers such as WriteWorkData
		/// and ReadWorkData rely on at least one Group having been built.
		/// </summary>
		private static AppData apdat_;

		public Group(int id)
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.id_		=	id;
			this.driver_	=	-1;
			this.mechanic_	=	new Vector();
			this.car_		=	null;
			this.repair_	=	null;
			this.devCarParts_	=	new int[DEVCAR_PARTS];
			this.phaseLog_	=	new int[PHASE_STATUS.Length][];
			for (int i = 0; i < this.phaseLog_.Length; i++)
			{
				this.phaseLog_[i]	=	new int[]{ -1, -1, -1 };
			}
			this.carFrame_	=	5;
			this.lastPutAuraTime_	=	0;
			// Passing true also clears the research item, tune car and evolution references to
			// their empty values.
			this.ResetWork(true);
		}

		public string GetName()
		{
			return "第" + (this.id_ + 1) + "班";
		}

		//--------------------------------------------------------------------------------
		// メンバー

		public void Emproy(Character chara)
		{
			// A driver replaces driver_ outright; anyone else is appended to the mechanics.
			if (chara.Check(Character.FLAG_DRIVER))
			{
				this.driver_	=	chara.id_;
			}
			else
			{
				this.mechanic_.AddElement(new JInteger(chara.id_));
			}
			chara.team_ = apdat_.teamData_[0];
			// 雇う（続約する）たびに契約は CONTRACT_DAYS 日から数え直す
			chara.contract_ = Character.CONTRACT_DAYS;
			chara.contractLastCheckTime_ = AppData.GetTimeMillis();
			apdat_.history_.Add(History.RecordType.Employ, new int[]{ chara.id_ });
		}

		public void Layoff(Character chara)
		{
			if (this.driver_ == chara.id_)
			{
				this.driver_	=	-1;
			}
			// Walks backwards so that removing an entry doesn't skip the next one; every matching
			// id is removed, duplicates included.
			for (int i = this.mechanic_.Size() - 1; i >= 0; i--)
			{
				if (((JInteger)this.mechanic_.ElementAt(i)).IntValue() == chara.id_)
				{
					this.mechanic_.RemoveElementAt(i);
				}
			}
			chara.team_ = null;
			apdat_.history_.Add(History.RecordType.LayOff, new int[]{ chara.id_ });
		}

		public int GetDriverId()
		{
			return this.driver_;
		}

		public Character GetDriver()
		{
			return this.driver_ == -1 ? null : apdat_.characters_[this.driver_];
		}

		public Character GetChiefMechanic()
		{
			// The chief is whoever sits first in mechanic_.
			return this.mechanic_.Size() == 0 ? null : apdat_.characters_[((JInteger)this.mechanic_.ElementAt(0)).IntValue()];
		}

		public int GetMemberNum()
		{
			// Counts the driver only when one is set.
			return (this.driver_ != -1 ? 1 : 0) + this.mechanic_.Size();
		}

		public Character[] GetMembers()
		{
			List<Character> list = new List<Character>();
			if (this.driver_ != -1)
			{
				list.Add(apdat_.characters_[this.driver_]);
			}
			for (int i = 0; i < this.mechanic_.Size(); i++)
			{
				list.Add(apdat_.characters_[((JInteger)this.mechanic_.ElementAt(i)).IntValue()]);
			}
			return list.ToArray();
		}

		// 話す人 : 作業の話は主任メカニック、いなければドライバー
		public int GetMainTalkChara()
		{
			Character chief = this.GetChiefMechanic();
			if (chief != null)
			{
				return chief.id_;
			}
			return this.driver_;
		}

		//--------------------------------------------------------------------------------
		// 能力 (extra : まだ班にいない人を加えて見るときのキャラ id、-1 で無し)

		private List<Character> GetWorkers(int extra, bool mechanicOnly)
		{
			List<Character> list = new List<Character>();
			foreach (Character chara in this.GetMembers())
			{
				// With mechanicOnly the driver is left out, so development, analysis and repair
				// use the mechanics alone, while charm counts everyone.
				if (mechanicOnly && chara.id_ == this.driver_)
				{
					continue;
				}
				list.Add(chara);
			}
			// The extra character is added only if not already a member, so previewing a current
			// member doesn't count them twice.
			if (extra != -1 && !list.Contains(apdat_.characters_[extra]))
			{
				list.Add(apdat_.characters_[extra]);
			}
			return list;
		}

		public int GetCharm(int extra)
		{
			int value = 0;
			foreach (Character chara in this.GetWorkers(extra, false))
			{
				value += chara.GetStatus(Character.STATUS_CHR);
			}
			return value;
		}

		public int GetDevelopmentPower(CarData car, int extra)
		{
			int value = 0;
			foreach (Character chara in this.GetWorkers(extra, true))
			{
				// Example: TEC 60 and INT 40 give 50; a skill value of 20 for this car adds 50 *
				// 20 / 100 = 10, making 60. Integer division drops fractions.
				int power = (chara.GetStatus(Character.STATUS_TEC) + chara.GetStatus(Character.STATUS_INT)) / 2;
				if (car != null)
				{
					power += power * chara.GetSkillValue(car, true) / 100;
				}
				value += power;
			}
			return value;
		}

		public int GetAnalysys(int extra)
		{
			int value = 0;
			foreach (Character chara in this.GetWorkers(extra, true))
			{
				int power = chara.GetStatus(Character.STATUS_ANALYSIS);
				// The skill adds a percent of the analysis status, again with integer division.
				power += power * chara.GetSkillValue(SkillData.Script.Analysis, true) / 100;
				value += power;
			}
			return value;
		}

		public int GetRepairSpeed(int extra)
		{
			int value = 0;
			foreach (Character chara in this.GetWorkers(extra, true))
			{
				value += (chara.GetStatus(Character.STATUS_STR) + chara.GetStatus(Character.STATUS_TEC)) / 2;
			}
			return value;
		}

		// 能力値から作業速度 (%)
		private static long GetWorkRatio(int power)
		{
			// Example: a power of 80 gives 100 + 40 = 140, so work runs 1.4 times as fast; any
			// non-negative power gives at least 100.
			return 100L + AppData.ClampMin(power, 0) / 2;
		}

		//--------------------------------------------------------------------------------
		// 作業時間 (progress : 残りの作業量 = 基本時間)

		public long GetResearchTime(ItemData item, long progress)
		{
			// Converts remaining base time into real milliseconds: 60000 units at a ratio of 150
			// take 60000 * 100 / 150 = 40000 ms.
			return AppData.ClampMin(progress, 0L) * 100L / GetWorkRatio(this.GetDevelopmentPower(null, -1));
		}

		public long GetTuneTime(CarData car, int tune, long progress)
		{
			return AppData.ClampMin(progress, 0L) * 100L / GetWorkRatio(this.GetDevelopmentPower(car, -1));
		}

		public long GetAnalysisTime(Car car, long progress)
		{
			return AppData.ClampMin(progress, 0L) * 100L / GetWorkRatio(this.GetAnalysys(-1));
		}

		public long GetEvolutionTime(DataPack data, long progress)
		{
			// Only a car being evolved brings its own skill bonus; kits and parts use plain
			// development power.
			CarData car = data != null && data.type_ == DataPack.TYPE_CAR ? data.Get<Car>().GetData() : null;
			return AppData.ClampMin(progress, 0L) * 100L / GetWorkRatio(this.GetDevelopmentPower(car, -1));
		}

		// durability 分の修理時間
		public long GetRepairTime(Car car, float durability)
		{
			// Time per point of durability grows with the car's rank and shrinks with team speed
			// and the car's repair spec. Example: rank 1 and ratio 125 give 5000 * 2 * 100 / 125 =
			// 8000 ms; a repair spec of 200 halves that to 4000 ms, so 2.5 points take 10000 ms.
			long unit = REPAIR_TIME_BASE * (1 + car.GetRank()) * 100L / GetWorkRatio(this.GetRepairSpeed(-1));
			// The repair spec is floored at 1 so that a zero spec can't divide by zero.
			unit = unit * 100L / AppData.ClampMin(car.GetSpeck(CarData.SPECK_REPAIR, true, true), 1);
			return (long)(AppData.ClampMin(unit, 1L) * durability);
		}

		// time ミリ秒で直る耐久
		public float GetRepairProgress(Car car, long time)
		{
			// Inverse of GetRepairTime: the durability repaired in time ms, as a fraction of a
			// point or more.
			return time / (float)this.GetRepairTime(car, 1f);
		}

		// 残りの作業量 (基本時間)
		private long GetRemainProgress()
		{
			// Development and repair have no base-time total, so they give 0 here and their
			// callers handle them separately.
			switch (this.mecWork_)
			{
				case WORK_RESEARCH:
					return apdat_.itemData_[this.mecResearchItem_].GetResearchProgressMax() - this.mecProgress_;
				case WORK_TUNE:
					return apdat_.carData_[this.mecCar_].GetTuneProgressMax(this.mecCarTune_) - this.mecProgress_;
				case WORK_ANALYSIS:
					return this.car_.GetAnalysisProgressMax() - this.mecProgress_;
				case WORK_EVOLUTION:
					return apdat_.GetEvolutionTime(this.mecData_) - this.mecProgress_;
			}
			return 0;
		}

		// 今の作業の残り時間
		public long GetMecWorkRemainTime()
		{
			long remain = this.GetRemainProgress();
			switch (this.mecWork_)
			{
				case WORK_DEVELOP:
					// Development runs on real time: mecMaxTime_ seconds as milliseconds minus the
					// elapsed milliseconds, never below 0.
					return AppData.ClampMin(this.mecMaxTime_ * 1000L - this.mecProgress_, 0L);
				case WORK_RESEARCH:
					return this.GetResearchTime(apdat_.itemData_[this.mecResearchItem_], remain);
				case WORK_REPAIR:
					// Remaining repair is maximum durability minus current durability minus the
					// car's repair_ value.
					return this.car_ == null ? 0 : this.GetRepairTime(this.car_, this.car_.GetSpeck(CarData.SPECK_DURABILITY, true, true) - this.car_.durability_ - this.car_.repair_);
				case WORK_TUNE:
					return this.GetTuneTime(apdat_.carData_[this.mecCar_], this.mecCarTune_, remain);
				case WORK_ANALYSIS:
					return this.GetAnalysisTime(this.car_, remain);
				case WORK_EVOLUTION:
					return this.GetEvolutionTime(this.mecData_, remain);
			}
			return 0;
		}

		/// <summary>
		/// Lets the work go on for time milliseconds (at the team's speed); completes it when it
		/// is done. Returns true when the work is finished (or there is none).
		/// </summary>
		public bool ProgressWork(long time)
		{
			switch (this.mecWork_)
			{
				case WORK_DEVELOP:
					// 開発は実時間 (ミリ秒を貯めて秒にする)
					this.mecProgress_	+=	time;
					this.mecTime_	=	(int)AppData.ClampMax(this.mecProgress_ / 1000L, int.MaxValue);
					break;
				case WORK_RESEARCH:
				case WORK_TUNE:
				case WORK_ANALYSIS:
				case WORK_EVOLUTION:
					// Progress adds time scaled by the same ratio used for the time estimate,
					// capped at what remains. With ratio 150, 1000 ms adds 1500 units, and 60000
					// remaining units finish after 40000 ms, matching GetResearchTime.
					this.mecProgress_	+=	AppData.ClampMin(AppData.ClampMax(time * this.GetWorkSpeed() / 100L, this.GetRemainProgress()), 0L);
					break;
				// Repair and no work return true here without changing progress.
				default:
					return true;
			}
			// Completion is judged on remaining time rather than progress, which also covers
			// development's seconds-based limit.
			if (this.GetMecWorkRemainTime() <= 0)
			{
				this.CompleteWork();
				return true;
			}
			return false;
		}

		// 今の作業の速さ (%)
		private long GetWorkSpeed()
		{
			switch (this.mecWork_)
			{
				case WORK_TUNE:
					return GetWorkRatio(this.GetDevelopmentPower(apdat_.carData_[this.mecCar_], -1));
				case WORK_ANALYSIS:
					return GetWorkRatio(this.GetAnalysys(-1));
				case WORK_EVOLUTION:
					return GetWorkRatio(this.GetDevelopmentPower(this.mecData_ != null && this.mecData_.type_ == DataPack.TYPE_CAR ? this.mecData_.Get<Car>().GetData() : null, -1));
			}
			// Research, development and any other code use plain development power, matching
			// GetResearchTime.
			return GetWorkRatio(this.GetDevelopmentPower(null, -1));
		}

		public bool CanMecWorkSkip()
		{
			// Only the base-time jobs can be skipped; development and repair can't.
			return this.mecWork_ == WORK_RESEARCH || this.mecWork_ == WORK_TUNE || this.mecWork_ == WORK_ANALYSIS || this.mecWork_ == WORK_EVOLUTION;
		}

		public int GetMecWorkSkipMedal()
		{
			return TimeManager.GetSkipTimeMedal(this.GetMecWorkRemainTime());
		}

		public string GetMecWorkText()
		{
			switch (this.mecWork_)
			{
				case WORK_DEVELOP:
					return "开发中 : " + (this.car_ == null ? string.Empty : this.car_.name_);
				case WORK_RESEARCH:
					return "研究中 : " + apdat_.itemData_[this.mecResearchItem_].name_;
				case WORK_REPAIR:
					return "修理中 : " + (this.car_ == null ? string.Empty : this.car_.name_);
				case WORK_TUNE:
					return "改良中 : " + apdat_.carData_[this.mecCar_].name_;
				case WORK_ANALYSIS:
					return "分析中 : " + (this.car_ == null ? string.Empty : this.car_.name_);
				case WORK_EVOLUTION:
					return "进化中 : " + (this.mecData_ == null ? string.Empty : this.mecData_.GetName());
			}
			return "待机中";
		}

		// 研究など修理以外の作業中か
		public bool CheckWorkOccupy()
		{
			return this.mecWork_ != WORK_NONE && this.mecWork_ != WORK_REPAIR;
		}

		// クルマを使う作業中か
		public bool CheckWorkCar()
		{
			if (this.car_ == null)
			{
				return false;
			}
			return this.mecWork_ == WORK_DEVELOP || this.mecWork_ == WORK_REPAIR || this.mecWork_ == WORK_ANALYSIS
				|| (this.mecWork_ == WORK_EVOLUTION && this.mecData_ != null && this.mecData_.type_ == DataPack.TYPE_CAR);
		}

		// 開発のしやすさ
		public string GetDevelopComment(int rank, bool detail, CarKit kit)
		{
			// Example: rank 2 with a grade 1 kit needs 40 + 80 + 40 = 160. A power of 330 reaches
			// twice that and gets the easiest message, while 70 is below half and gets the
			// hardest.
			int need = 40 + rank * 40 + (kit != null ? kit.grade_ * 40 : 0);
			int power = this.GetDevelopmentPower(null, -1);
			string text;
			if (power >= need * 2)
			{
				text = "能轻松开发。";
			}
			else if (power >= need)
			{
				text = "能顺利开发。";
			}
			else if (power * 2 >= need)
			{
				text = "开发会花些时间。";
			}
			else
			{
				text = "开发会非常辛苦。";
			}
			if (detail)
			{
				text += "(" + power + "/" + need + ")";
			}
			return text;
		}

		//--------------------------------------------------------------------------------
		// 作業の設定

		public void SetCar(Car car)
		{
			this.car_	=	car;
		}

		// 作業を始める (作業の時間は始めた時から数える。resetTime なら経過秒 mecTime_ も 0 に戻す)
		public void SetMechanicWork(int work, int progress, bool resetTime)
		{
			this.mecWork_		=	work;
			this.mecProgress_	=	progress;
			// Stamps the start time; progress itself then grows only through ProgressWork.
			this.mecLastTime_	=	AppData.GetTimeMillis();
			if (resetTime)
			{
				this.mecTime_		=	0;
			}
			if (work == WORK_DEVELOP && this.car_ != null)
			{
				// Development length comes from the car data for the car's drive, and a fresh
				// parts array replaces any left from an earlier build.
				this.mecMaxTime_	=	this.car_.GetData().GetDevelopTime(this.car_.drive_);
				this.devCarParts_	=	new int[DEVCAR_PARTS];
			}
		}

		public void ResetWork(bool clearData)
		{
			this.mecWork_		=	WORK_NONE;
			this.mecProgress_	=	0;
			this.mecTime_		=	0;
			this.mecMaxTime_	=	0;
			this.mecLastTime_	=	AppData.GetTimeMillis();
			this.mecCostPoint_	=	0;
			if (clearData)
			{
				this.mecResearchItem_	=	-1;
				this.mecCar_		=	-1;
				this.mecCarTune_	=	-1;
				this.mecData_		=	null;
				this.evolMaterial_	=	null;
			}
		}

		// 空いている班が傷んだクルマを修理しに行く
		public Car AutoRepair(bool start)
		{
			foreach (Car car in apdat_.garage_)
			{
				// Skips cars that are not in the normal state or are already at full durability.
				if (car.state_ != Car.STATE_NORMAL || car.durability_ >= car.GetSpeck(CarData.SPECK_DURABILITY, true, true))
				{
					continue;
				}
				int owner = car.GetGroup();
				// A car assigned to another team is left to it; unassigned cars (-1) can be taken
				// by any team.
				if (owner != -1 && owner != this.id_)
				{
					continue;
				}
				bool taken = false;
				foreach (Group group in apdat_.groups_)
				{
					// A car counts as taken when another team holds it in repair_ or is currently
					// repairing it.
					if (group != this && (group.repair_ == car || (group.mecWork_ == WORK_REPAIR && group.car_ == car)))
					{
						taken = true;
					}
				}
				if (taken)
				{
					continue;
				}
				// With start false this only reports the car that would be picked: the first
				// eligible one in garage order.
				if (start)
				{
					this.SetCar(car);
					this.SetMechanicWork(WORK_REPAIR, 0, false);
				}
				return car;
			}
			return null;
		}

		// 作業の中止 (使った研究データを戻す)
		public void CancelWork()
		{
			switch (this.mecWork_)
			{
				case WORK_RESEARCH:
					// Puts the item back to the found state and refunds its research points so it
					// can be started again.
					apdat_.itemData_[this.mecResearchItem_].ChangeState(ItemData.STATE_FINDED);
					apdat_.AddResearch(this.mecCostPoint_);
					break;
				case WORK_TUNE:
					apdat_.AddResearch(this.mecCostPoint_);
					break;
				case WORK_ANALYSIS:
					// No points are refunded for analysis; the car just returns to the normal
					// state.
					if (this.car_ != null)
					{
						this.car_.ChangeState(Car.STATE_NORMAL);
					}
					break;
				case WORK_EVOLUTION:
					apdat_.AddResearch(this.mecCostPoint_);
					if (this.mecData_ != null && this.mecData_.type_ == DataPack.TYPE_CAR)
					{
						this.mecData_.Get<Car>().ChangeState(Car.STATE_NORMAL);
					}
					break;
			}
			// Clears the job and all its references, whatever the work was.
			this.ResetWork(true);
		}

		// 作業の完了
		public void CompleteWork()
		{
			switch (this.mecWork_)
			{
				case WORK_DEVELOP:
					if (this.car_ != null)
					{
						this.car_.ChangeState(Car.STATE_NORMAL);
						apdat_.history_.Add(History.RecordType.MakeCar, new int[]{ this.car_.base_ });
						// 開発結果の画面（list4_ は出来上がった車の性能）
						SubForm result = new SubForm(SubForm.TYPE_DEVELOPED_MACHINE);
						result.arg1_	=	this.id_;
						// Copies 28 spec values, indexes 0 to 27, from the finished car.
						result.list4_	=	new int[28];
						for (int i = 0; i < result.list4_.Length; i++)
						{
							result.list4_[i]	=	this.car_.GetSpeck(i, false, true);
						}
						apdat_.Push(result);
					}
					break;
				case WORK_RESEARCH:
					apdat_.itemData_[this.mecResearchItem_].ChangeState(ItemData.STATE_COMPLETE);
					apdat_.history_.Add(History.RecordType.Research, new int[]{ this.mecResearchItem_ });
					break;
				case WORK_TUNE:
				{
					// 改良結果の画面 (TYPE_TUNEUPD_MACHINE) が車種のクルマに改良を反映し、閉じるときに tuneCount_ を足す
					SubForm form = new SubForm(SubForm.TYPE_TUNEUPD_MACHINE);
					form.arg1_	=	this.id_;
					form.arg2_	=	this.mecCar_;
					form.arg3_	=	this.mecCarTune_;
					apdat_.Push(form);
					break;
				}
				case WORK_ANALYSIS:
					if (this.car_ != null)
					{
						// 分析赛车 (TYPE_ANALYSIS) が研究データを足し、車を部品とキットに分ける
						SubForm form = new SubForm(SubForm.TYPE_ANALYSIS);
						form.car_	=	this.car_;
						form.group_	=	this;
						apdat_.Push(form);
					}
					break;
				case WORK_EVOLUTION:
					// The evolved car returns to normal before the form opens; the form receives
					// the pack itself.
					if (this.mecData_ != null)
					{
						if (this.mecData_.type_ == DataPack.TYPE_CAR)
						{
							this.mecData_.Get<Car>().ChangeState(Car.STATE_NORMAL);
						}
						SubForm form = new SubForm(SubForm.TYPE_EVOLUTION);
						form.data_	=	this.mecData_;
						apdat_.Push(form);
					}
					break;
			}
			// ResetWork leaves car_ set, so the team keeps its car after any job; the pushed forms
			// already hold what they need.
			this.ResetWork(true);
		}

		//--------------------------------------------------------------------------------
		// セーブ

		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteInt(os, this.driver_);
			StreamUtil.WriteInt(os, this.mechanic_.Size());
			for (int i = 0; i < this.mechanic_.Size(); i++)
			{
				StreamUtil.WriteInt(os, ((JInteger)this.mechanic_.ElementAt(i)).IntValue());
			}
			// Cars are saved as garage positions; -1 means none and loads back as null.
			StreamUtil.WriteInt(os, apdat_.garage_.IndexOf(this.car_));
			StreamUtil.WriteInt(os, apdat_.garage_.IndexOf(this.repair_));
			StreamUtil.WriteInt(os, this.mecWork_);
			StreamUtil.WriteLong(os, this.mecProgress_);
			StreamUtil.WriteInt(os, this.mecTime_);
			StreamUtil.WriteInt(os, this.mecMaxTime_);
			StreamUtil.WriteLong(os, this.mecLastTime_);
			StreamUtil.WriteInt(os, this.mecResearchItem_);
			StreamUtil.WriteInt(os, this.mecCar_);
			StreamUtil.WriteInt(os, this.mecCarTune_);
			StreamUtil.WriteInt(os, this.mecCostPoint_);
			// evolMaterial_ is not saved and is cleared on load.
			WriteWorkData(os, this.mecData_);
			for (int i = 0; i < this.phaseLog_.Length; i++)
			{
				for (int j = 0; j < this.phaseLog_[i].Length; j++)
				{
					StreamUtil.WriteInt(os, this.phaseLog_[i][j]);
				}
			}
			StreamUtil.WriteLong(os, this.lastPutAuraTime_);
		}

		// garage_ と倉庫 (Store) を読んだ後に呼ぶ
		public void Deserialize(java.io.InputStream stream)
		{
			this.driver_	=	StreamUtil.ReadInt(stream);
			this.mechanic_	=	new Vector();
			// The mechanic count comes first, then that many ids.
			for (int num = StreamUtil.ReadInt(stream), i = 0; i < num; i++)
			{
				this.mechanic_.AddElement(new JInteger(StreamUtil.ReadInt(stream)));
			}
			int car = StreamUtil.ReadInt(stream);
			int repair = StreamUtil.ReadInt(stream);
			// Positions index the garage as loaded, so the garage must be in the same order it had
			// when saved.
			this.car_		=	car == -1 ? null : apdat_.garage_[car];
			this.repair_	=	repair == -1 ? null : apdat_.garage_[repair];
			this.mecWork_		=	StreamUtil.ReadInt(stream);
			this.mecProgress_	=	StreamUtil.ReadLong(stream);
			this.mecTime_		=	StreamUtil.ReadInt(stream);
			this.mecMaxTime_	=	StreamUtil.ReadInt(stream);
			this.mecLastTime_	=	StreamUtil.ReadLong(stream);
			this.mecResearchItem_	=	StreamUtil.ReadInt(stream);
			this.mecCar_		=	StreamUtil.ReadInt(stream);
			this.mecCarTune_	=	StreamUtil.ReadInt(stream);
			this.mecCostPoint_	=	StreamUtil.ReadInt(stream);
			this.mecData_		=	ReadWorkData(stream);
			this.evolMaterial_	=	null;
			// phaseLog_ keeps the shape the constructor gave it; only the values are saved, not
			// the row count or lengths.
			for (int i = 0; i < this.phaseLog_.Length; i++)
			{
				for (int j = 0; j < this.phaseLog_[i].Length; j++)
				{
					this.phaseLog_[i][j]	=	StreamUtil.ReadInt(stream);
				}
			}
			this.lastPutAuraTime_	=	StreamUtil.ReadLong(stream);
		}

		// 進化中のもの : 種類と、ガレージ・倉庫での位置
		private static void WriteWorkData(java.io.OutputStream os, DataPack pack)
		{
			int type = pack == null ? DataPack.TYPE_NONE : pack.type_;
			int index = -1;
			// A car is found by reference in the garage; kits and parts are matched by their data_
			// in the store's kits_ or stock_ list.
			if (type == DataPack.TYPE_CAR)
			{
				index = apdat_.garage_.IndexOf(pack.Get<Car>());
			}
			else if (type == DataPack.TYPE_KIT || type == DataPack.TYPE_PARTS)
			{
				List<DataPack> list = type == DataPack.TYPE_KIT ? Store.GetInstance().kits_ : Store.GetInstance().stock_;
				for (int i = 0; i < list.Count; i++)
				{
					// Without a break, the last matching position is the one kept.
					if (list[i].data_ == pack.data_)
					{
						index = i;
					}
				}
			}
			// When no position is found the type is written as TYPE_NONE, so loading gives null.
			StreamUtil.WriteInt(os, index == -1 ? DataPack.TYPE_NONE : type);
			StreamUtil.WriteInt(os, index);
		}

		private static DataPack ReadWorkData(java.io.InputStream stream)
		{
			int type = StreamUtil.ReadInt(stream);
			int index = StreamUtil.ReadInt(stream);
			if (type == DataPack.TYPE_CAR)
			{
				// A car gets a new wrapper pack, while kits and parts return the store's own pack,
				// so changes to those show in the store.
				return new DataPack(apdat_.garage_[index]);
			}
			if (type == DataPack.TYPE_KIT)
			{
				return Store.GetInstance().kits_[index];
			}
			if (type == DataPack.TYPE_PARTS)
			{
				return Store.GetInstance().stock_[index];
			}
			return null;
		}
	}
}
