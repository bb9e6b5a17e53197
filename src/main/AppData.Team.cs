/*
 * Team-level state for the game is queried and changed here: game objects are packed into integer
 * codes and back, touch-guide flags are set and cleared, the walking figures in each work group's
 * room are rebuilt, cars move in and out of the garage and the groups that drive or work on them,
 * staff, sponsors, compose and evolution costs, shop lists, race entries, league points and map
 * chips are handled. Most methods read or write the shared tables (characters_, garage_, groups_,
 * entryData_, teamData_, itemData_) and the save_.ints counters, so a change made by one method is
 * seen by all the others. The public GetWinningPercentage overloads all lead to one private method
 * that compares lap times, and the race-result methods push a result form once the score is
 * settled.
 */
namespace main
{
	using System;
	using System.Collections.Generic;
	using data;
	using form;
	using game;
	using game.multiplay;
	using java.lang;
	using java.util;
	using kairo.unity.ui;
	using kairo.unity.util;

	/// <summary>
	/// AppData: チーム・車・人・レースの問い合わせと操作
	/// </summary>
	public partial class AppData : kairo.unity.ui.SaveRecorder
	{
		#region 物の番号 (DataPack と整数)

		/// <summary>
		/// 物を整数にします: 種類 × 10000000 + グレード × 100000 + 番号
		/// </summary>
		public int PackElements(DataPack pack)
		{
			// The code is type × 10000000 + grade × 100000 + id. For example, type 2, grade 3 and
			// id 45 give 20300045. The id must stay below 100000 and the grade below 100, or
			// UnpackElementsInfo reads a different item back. A type above 214 overflows int.
			int id = 0;
			int grade = 0;
			switch (pack.type_)
			{
				case DataPack.TYPE_PARTS:
					id = pack.Get<Parts>().GetData().id_;
					grade = pack.Get<Parts>().grade_;
					break;
				case DataPack.TYPE_CAR:
					id = pack.Get<Car>().base_;
					grade = pack.Get<Car>().grade_;
					break;
				// A plain integer is stored whole in the id field, with grade 0.
				case DataPack.TYPE_INT:
					id = pack.Get<int>();
					break;
				default:
					// For any other type, the id of a BaseData payload is used, or 0 when the
					// payload is not a BaseData.
					BaseData data = pack.data_ as BaseData;
					id = (data != null) ? data.id_ : 0;
					break;
			}
			return pack.type_ * 10000000 + grade * 100000 + id;
		}

		/// <summary>
		/// {種類, 0, グレード, 番号}
		/// </summary>
		public int[] UnpackElementsInfo(int code)
		{
			// Reverses PackElements. For 20300045, 20300045 / 10000000 = 2, 20300045 / 100000 %
			// 100 = 3, and 20300045 % 100000 = 45. The second slot is always 0.
			return new int[] { code / 10000000, 0, code / 100000 % 100, code % 100000 };
		}

		public DataPack UnpackElements(int code)
		{
			// A negative code gives null. A type that no case handles gives an empty DataPack
			// rather than null.
			if (code < 0)
			{
				return null;
			}
			int[] info = UnpackElementsInfo(code);
			int id = info[3];
			// Rebuilt parts are given the first team as owner, or null when there are no teams
			// yet.
			TeamData team = teamData_.Length > 0 ? teamData_[0] : null;
			switch (info[0])
			{
				case DataPack.TYPE_PARTSDATA: return new DataPack(partsData_[id]);
				case DataPack.TYPE_PARTS:
				{
					// The rebuilt part and car are new objects made from the table id, with only
					// the packed grade restored. Any other state the packed object had is not
					// carried back.
					Parts parts = new Parts(partsData_[id], team);
					parts.grade_ = info[2];
					return new DataPack(parts);
				}
				case DataPack.TYPE_CARDATA: return new DataPack(carData_[id]);
				case DataPack.TYPE_CAR:
				{
					Car car = new Car(0, -1, id);
					car.grade_ = info[2];
					return new DataPack(car);
				}
				case DataPack.TYPE_ITEM: return new DataPack(itemData_[id]);
				case DataPack.TYPE_CHARACTER: return new DataPack(characters_[id]);
				case DataPack.TYPE_INT: return new DataPack(id);
				case DataPack.TYPE_SKILL: return new DataPack(skillData_[id]);
				case DataPack.TYPE_TECHNOLOGY: return new DataPack(technologyData_[id]);
				case DataPack.TYPE_DRIVE: return new DataPack(driveData_[id]);
				case DataPack.TYPE_SPONSOR: return new DataPack(sponsorData_[id]);
				case DataPack.TYPE_BODYSTYLE: return new DataPack(bodyStyleData_[id]);
				case DataPack.TYPE_PARTSTYPE: return new DataPack(partsTypeData_[id]);
				case DataPack.TYPE_TRAINING: return new DataPack(trainingData_[id]);
			}
			return new DataPack();
		}

		#endregion

		#region タッチガイド

		/// <summary>
		/// touchGuide_[id]: {0:表示中なら1, 1:一度でも出したら1}
		/// </summary>
		public void SetTouchGuide(int id)
		{
			// Ids outside touchGuide_ are ignored. Slot 0 marks the guide as showing and slot 1
			// marks that it was ever shown.
			if (0 <= id && id < touchGuide_.Length)
			{
				touchGuide_[id][0] = 1;
				touchGuide_[id][1] = 1;
			}
		}

		public void ClearTouchGuide(int id)
		{
			if (0 <= id && id < touchGuide_.Length)
			{
				// Only the "showing" slot is cleared, so the "ever shown" slot stays 1 after the
				// guide is dismissed.
				touchGuide_[id][0] = 0;
			}
		}

		public bool IsTouchGuide(int id)
		{
			return 0 <= id && id < touchGuide_.Length && touchGuide_[id][0] == 1;
		}

		public bool IsTouchGuideVisible(int id)
		{
			return IsTouchGuide(id);
		}

		/// <summary>
		/// 進化できるようになったらガイドを出します
		/// </summary>
		public void UpdateEvolutionTouchGuide()
		{
			// The evolution guide is set unconditionally whenever this is called.
			SetTouchGuide(TOUCHGUIDE_EVOLUTION);
		}

		public const int TOUCHGUIDE_EVOLUTION = 20;

		#endregion

		#region 表示用の体

		/// <summary>
		/// 動きのコマ: BODY_PARAMS[seb][1] フレームごとに体の絵 seb のコマを進めます
		/// </summary>
		public int GetBodyFrame(int seb, int counter)
		{
			// The seb index is clamped into BODY_PARAMS. The wait and the frame count are raised
			// to at least 1 so that neither division is by zero. With wait 4, counter 10 and 3
			// frames, the result is 10 / 4 = 2, and 2 % 3 = 2.
			int wait = BODY_PARAMS[Clamp(seb, 0, BODY_PARAMS.Length - 1)][1];
			return counter / ClampMin(wait, 1) % ClampMin(resBody_.seb[seb].GetMaxFrame(), 1);
		}

		/// <summary>
		/// 人と車の絵を用意します (仮の絵)
		/// </summary>
		public void UpdateResource(Vector humans)
		{
			// Entries that are not Human are skipped. Only car figures, or figures with
			// characterIndex_ of 1000 or more, need a vehicle image.
			for (int i = 0; i < humans.Size(); i++)
			{
				Human h = humans.ElementAt(i) as Human;
				if (h == null)
				{
					continue;
				}
				if (h.type_ == Human.TYPE_CAR || h.characterIndex_ >= 1000)
				{
					CarData data = h.GetCarData();
					if (data != null && data.id_ < imgVehicle_.Length)
					{
						int grade = h.car_ != null ? h.car_.grade_ : 0;
						// The colour and grade are clamped into the image table. An empty slot is
						// filled with a blank 64×64 image, so later drawing finds an image there.
						Image[] imgs = imgVehicle_[data.id_][Clamp(h.color_, 0, TEAMCOLOR_NAME.Length - 1)];
						if (imgs[Clamp(grade, 0, imgs.Length - 1)] == null)
						{
							imgs[Clamp(grade, 0, imgs.Length - 1)] = Image.CreateImage(64, 64);
						}
					}
				}
			}
		}

		public void AddRoomDefaultResource(Vector humans)
		{
			// Every figure in allHumans_ is appended to humans unless humans already holds it, so
			// no figure is added twice.
			for (int i = 0; i < allHumans_.Size(); i++)
			{
				if (!humans.Contains(allHumans_.ElementAt(i)))
				{
					humans.AddElement(allHumans_.ElementAt(i));
				}
			}
		}

		/// <summary>
		/// 作業班の部屋の人を作り直します: 班の人 (ドライバーとメカニック) が工場の中の班の場所へ歩きます
		/// </summary>
		public void ResetRoomObjects(int group)
		{
			// The loop walks backwards so that RemoveElementAt does not shift and skip later
			// figures. Old figures of the group must be removed before the new ones are added, or
			// the new ones would be removed too.
			for (int i = allHumans_.Size() - 1; i >= 0; i--)
			{
				Human h = allHumans_.ElementAt(i) as Human;
				if (h != null && h.belong_ == group)
				{
					allHumans_.RemoveElementAt(i);
					humans_[group].Remove(h);
				}
			}
			Character[] members = groups_[group].GetMembers();
			for (int n = 0; n < members.Length; n++)
			{
				// One new figure is made per current member. The member's position n is passed to
				// SetMemberRoute, so each member gets its own route.
				Human h = new Human(Human.TYPE_CHARA, members[n].id_);
				h.belong_ = group;
				frmGame_.SetMemberRoute(h, n);
				humans_[group].AddElement(h);
				allHumans_.AddElement(h);
			}
		}

		public void RemoveAllHumans(bool all)
		{
			allHumans_.RemoveAllElements();
			for (int i = 0; i < humans_.Length; i++)
			{
				// When all is false, humans_[4] keeps its figures while every other list and
				// allHumans_ are emptied.
				if (all || i != 4)
				{
					humans_[i].RemoveAllElements();
				}
			}
		}

		public Human SearchHuman(int charaId)
		{
			// Returns the first match in allHumans_, or null when none matches.
			for (int i = 0; i < allHumans_.Size(); i++)
			{
				Human h = allHumans_.ElementAt(i) as Human;
				if (h != null && h.type_ != Human.TYPE_CAR && h.characterIndex_ == charaId && h.belong_ < GROUP_MAX)	// a team member, not a passer
				{
					return h;
				}
			}
			return null;
		}

		public Human SearchCar(Car car)
		{
			// Figures are matched by car reference, not by car id.
			for (int i = 0; i < allHumans_.Size(); i++)
			{
				Human h = allHumans_.ElementAt(i) as Human;
				if (h != null && h.car_ == car)
				{
					return h;
				}
			}
			return null;
		}

		#endregion

		#region 車庫

		public List<Car> GetCars()
		{
			// Returns a copy of the garage, so the caller can change the list without changing
			// garage_.
			return new List<Car>(garage_);
		}

		public int GetCarTotal()
		{
			return garage_.Count;
		}

		public int GetCarMax()
		{
			// The garage holds 5 cars plus the team rank. At rank 3 it holds 8.
			return 5 + save_.ints[(int)ISV.TEAM_RANK];
		}

		public Car SearchGarage(int carId)
		{
			// Returns the first car with the given id_, or null.
			foreach (Car car in garage_)
			{
				if (car.id_ == carId)
				{
					return car;
				}
			}
			return null;
		}

		public void RemoveGarageCar(Car car)
		{
			// The car also leaves every group that drives it, so no group keeps pointing at a car
			// that is gone from the garage.
			garage_.Remove(car);
			foreach (Group g in groups_)
			{
				if (g.car_ == car)
				{
					g.SetCar(null);
				}
			}
		}

		public void RemoveGarageCar(int index)
		{
			// An index outside the garage does nothing.
			if (0 <= index && index < garage_.Count)
			{
				RemoveGarageCar(garage_[index]);
			}
		}

		/// <summary>
		/// 車に乗る班 (無ければ -1)
		/// </summary>
		public int GetCarGroup(Car car)
		{
			// Returns the first group whose car_ is this exact car object.
			for (int i = 0; i < groups_.Length; i++)
			{
				if (groups_[i].car_ == car)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 車を作業 (修理・調整) している班 (無ければ -1)
		/// </summary>
		public int GetWorkCarGroup(Car car)
		{
			for (int i = 0; i < groups_.Length; i++)
			{
				// A group only counts while its mechanics have work. Inside that check the car may
				// match in any of four ways: as the repair target, by id in mecCar_, as the
				// group's car during analysis, or as the car held in mecData_. Because && binds
				// tighter than ||, the analysis case also needs WORK_ANALYSIS.
				if (groups_[i].mecWork_ != Group.WORK_NONE && (groups_[i].repair_ == car || groups_[i].mecCar_ == car.id_
					|| groups_[i].mecWork_ == Group.WORK_ANALYSIS && groups_[i].car_ == car	// 分析は SetCar、進化は mecData_
					|| groups_[i].mecData_ != null && groups_[i].mecData_.Get<Car>() == car))
				{
					return i;
				}
			}
			return -1;
		}

		public int GetTuneCarGroup(int carDataId)
		{
			for (int i = 0; i < groups_.Length; i++)
			{
				// Tuning is matched by car data id, not by a car object.
				if (groups_[i].mecWork_ == Group.WORK_TUNE && groups_[i].mecCarTune_ == carDataId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 修理の要る車の数
		/// </summary>
		public int GetRepairCars()
		{
			int n = 0;
			foreach (Car car in garage_)
			{
				// A car is counted when its durability_ is below the value GetSpeck(0, true, true)
				// returns for it.
				if (car.durability_ < car.GetSpeck(0, true, true))
				{
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// 見本の車 (店と開発画面の表示用)
		/// </summary>
		public Car MakeSampleCar(object data, CarKit kit, DriveData drive = null)
		{
			// A DataPack is unwrapped first. The car data is then taken from a CarData, a Car or a
			// CarKit. Any other input returns null.
			DataPack pack = data as DataPack;
			if (pack != null)
			{
				data = pack.data_;
			}
			CarData carData = data as CarData;
			if (carData == null && data is Car)
			{
				carData = ((Car)data).GetData();
			}
			// a kit row of TYPE_CREATE_CAR (the garage list's kit tab): its car, built from the kit
			if (carData == null && data is CarKit)
			{
				carData = ((CarKit)data).GetData();
				// A kit given as data becomes the development kit only when no kit was passed in.
				kit = kit ?? (CarKit)data;
			}
			if (carData == null)
			{
				return null;
			}
			// The sample car has id -1 and is flagged sample_. It is not added to the garage.
			Car car = new Car(0, -1, carData.id_, drive != null ? drive.id_ : 0);
			car.sample_ = true;
			car.devKit_ = kit;
			return car;
		}

		/// <summary>
		/// 新車の開発を始めます
		/// </summary>
		public Car StartDevelopCar(int group, int carDataId, int drive, CarKit kit)
		{
			// The steps run in a set order. The group records the car data id, a new car with a
			// fresh NewCarId is created and put in state 1, the car is added to the garage, and it
			// is assigned to the group before the develop work starts. The group index is not
			// range-checked.
			Group g = groups_[group];
			g.mecCar_ = carDataId;
			Car car = new Car(0, NewCarId(), carDataId, drive);
			car.devKit_ = kit;
			car.ChangeState(1);
			garage_.Add(car);
			g.SetCar(car);
			g.SetMechanicWork(Group.WORK_DEVELOP, 0, true);
			return car;
		}

		public long GetDevelopCarCost(object data, int drive)
		{
			DataPack pack = data as DataPack;
			if (pack != null)
			{
				data = pack.data_;
			}
			CarData carData = data as CarData;
			if (carData == null && data is CarKit)
			{
				carData = ((CarKit)data).GetData();
			}
			// A kit costs its own price, and the drive is ignored.
			if (data is CarKit)
			{
				return ((CarKit)data).GetPrice();
			}
			// Otherwise the cost is 1000 × (rank + 1), plus a tenth when the drive index names an
			// existing drive. For example, rank 2 gives 3000, or 3300 with a drive. Input that is
			// not car data costs 0.
			long cost = carData != null ? 1000L * (carData.GetRank() + 1) : 0;
			if (drive >= 0 && drive < driveData_.Length && driveData_[drive] != null)
			{
				cost += cost / 10;
			}
			return cost;
		}

		#endregion

		#region 人

		public string GetTeamName()
		{
			// Returns an empty string when no save is loaded.
			return (save_ != null) ? save_.strs[0] : string.Empty;
		}

		/// <summary>
		/// 雇っている人 (group: 班, -1 なら全員)
		/// </summary>
		public List<Character> GetStaffs(int group)
		{
			// Staff are the characters whose GetGroup() is not -1. Passing -1 as group returns all
			// of them, in table order.
			List<Character> list = new List<Character>();
			foreach (Character c in characters_)
			{
				if (c != null && c.GetGroup() != -1 && (group == -1 || c.GetGroup() == group))
				{
					list.Add(c);
				}
			}
			return list;
		}

		public List<Character> GetGroupMembers()
		{
			return GetStaffs(-1);
		}

		public int GetMechanicMax()
		{
			// Gives 2 mechanics plus one for every 3 team ranks, capped at 3 extra. Rank 7 gives 2
			// + 2 = 4, and rank 9 or above gives 5.
			return 2 + ClampMax(save_.ints[(int)ISV.TEAM_RANK] / 3, 3);
		}

		/// <summary>
		/// 手の空いている大工 (建設中でない班)
		/// </summary>
		public int GetIdleCarpenters()
		{
			// There is 1 carpenter plus one per 5 team ranks, less one for each building under
			// construction or upgrade, and never fewer than 0. Rank 10 with two buildings under
			// construction gives 1 + 2 − 2 = 1.
			int n = 1 + save_.ints[(int)ISV.TEAM_RANK] / 5;
			if (mapFactory_ != null)
			{
				for (int i = 0; i < mapFactory_.buildings_.Size(); i++)
				{
					game.map.Building b = (game.map.Building)mapFactory_.buildings_.ElementAt(i);
					if (b.IsConstructing() || b.isUpgrade_)
					{
						n--;
					}
				}
			}
			return ClampMin(n, 0);
		}

		public void AddCharacter(Character chara, bool popup)
		{
			// an online team's driver joins the table (as AddTeam)
			if (chara.id_ < 0 || chara.id_ >= characters_.Length || characters_[chara.id_] != chara)
			{
				// The character gets the next free id, equal to the old table length, and the
				// table is replaced by a longer array.
				List<Character> list = new List<Character>(characters_);
				chara.id_ = list.Count;
				list.Add(chara);
				characters_ = list.ToArray();
			}
			// The state is changed for characters already in the table too.
			chara.ChangeState(1);
			if (popup)
			{
				AddPopupMessage(0, LT("<0>加入了。", chara.name_));
			}
		}

		/// <summary>
		/// 平均レベルを更新します
		/// </summary>
		public void UpdateAvgLevel()
		{
			// The average is an integer division, and 0 is stored when there is no staff.
			int sum = 0;
			int n = 0;
			foreach (Character c in GetStaffs(-1))
			{
				sum += c.level_;
				n++;
			}
			save_.ints[POINT_AVG_LEVEL] = n > 0 ? sum / n : 0;
		}

		public const int POINT_AVG_LEVEL = 210;

		/// <summary>
		/// 雇える人の一覧を更新します: まだ載っていない雇える人 (FLAG_EMPLOY) を count 人、見つけてスカウトの一覧に載せます
		/// </summary>
		public void UpdateOfferList(int count)
		{
			foreach (Character c in characters_)
			{
				// Characters are taken in table order. A count of 0 or less still offers one
				// character, because the count is checked only after the first one is added.
				if (c != null && c.type_ == Character.TYPE_NORMAL && c.Check(Character.FLAG_EMPLOY) && c.team_ == null && !c.isOffer_ && c.CheckTerm())
				{
					c.ChangeState(Character.STATE_FINDED);
					c.AddOfferList();
					if (--count <= 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// チーム全体にかかる技の効果: オーナーの経歴の技 (レベルはオーナーの技ゲージ)
		/// </summary>
		public int GetSkillValue(SkillData.Script script)
		{
			// Returns 0 unless the owner's career index is valid and the career's skill uses this
			// script. The skill level passed in is at least 1.
			if (owner_ == null || careerData_ == null || owner_.career_ < 0 || owner_.career_ >= careerData_.Length)
			{
				return 0;
			}
			SkillData skill = owner_.GetCareer().GetSKill();
			if (skill == null || skill.script_ != script)
			{
				return 0;
			}
			return skill.GetValue(ClampMin(owner_.GetSkillLevel(), 1));
		}

		/// <summary>
		/// 班の中で技 skillId を持つ人が (間隔を空けて) 技を出します。出した人 (いなければ null)
		/// </summary>
		public Character SetPutSkillTrigger(Group group, Character[] triggers, int skillId)
		{
			// An unknown skill id returns null.
			if (skillId < 0 || skillId >= skillData_.Length || skillData_[skillId] == null)
			{
				return null;
			}
			SkillData skill = skillData_[skillId];
			long now = GetTimeMillis();
			foreach (Character c in triggers)
			{
				// All groups share one timer per group, lastPutAuraTime_. The first member with a
				// positive skill value fires once putInterval_ has passed since that group's last
				// skill. Firing resets the timer, so later skills in the same pass usually wait
				// unless their interval is 0.
				if (c.GetSkillValue(skill, true) > 0 && now - group.lastPutAuraTime_ >= skill.putInterval_)
				{
					group.lastPutAuraTime_ = now;
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// 班のメンバーに技 skills を出す機会を与えます
		/// </summary>
		public void SetPutSkillTrigger(Group group, int[] skills)
		{
			// Each skill is tried in array order against all of the group's members.
			foreach (int s in skills)
			{
				SetPutSkillTrigger(group, group.GetMembers(), s);
			}
		}

		public void SetPutSkillTrigger(int[] skills)
		{
			foreach (Group g in groups_)
			{
				SetPutSkillTrigger(g, skills);
			}
		}

		/// <summary>
		/// 訓練で上がる能力 (list[i]: 能力 i の増分)
		/// </summary>
		public int[] GetTrainingUpStatus(TrainingData data, Character chara, bool cheer, Character cheerChara, out bool bigBonus)
		{
			// The base gains come from GetTrainingUpStatusTest. A random extra from
			// Util.Random(variance + 1) is then added for each effect row with a positive
			// variance.
			int[] up = GetTrainingUpStatusTest(data, chara);
			// 効果の行 i = 能力 TRAINING_TO_STATUS[i] の {基本, ばらつき}
			for (int i = 0; i < data.effect_.Length && i < TrainingData.TRAINING_TO_STATUS.Length; i++)
			{
				if (data.effect_[i].Length >= 2 && data.effect_[i][1] > 0)
				{
					up[TrainingData.TRAINING_TO_STATUS[i]] += Util.Random(data.effect_[i][1] + 1);
				}
			}
			// A cheering character always gives the big bonus. Cheering alone gives it when
			// Util.Random(100) is below 10.
			bigBonus = cheerChara != null || (cheer && Util.Random(100) < 10);
			for (int i = 0; i < up.Length; i++)
			{
				// The cheer +1 is added to positive gains before doubling. A base gain of 3 with
				// cheer and the big bonus becomes (3 + 1) × 2 = 8.
				if (cheer && up[i] > 0)
				{
					up[i] += 1;
				}
				if (bigBonus)
				{
					up[i] *= 2;
				}
			}
			return up;
		}

		public int[] GetTrainingUpStatusTest(TrainingData data, Character chara)
		{
			// The result has 20 status slots. TRAINING_TO_STATUS maps effect row i to its status
			// slot, and only the base value at effect_[i][0] is added.
			int[] up = new int[20];
			for (int i = 0; i < data.effect_.Length && i < TrainingData.TRAINING_TO_STATUS.Length; i++)
			{
				up[TrainingData.TRAINING_TO_STATUS[i]] += data.effect_[i][0];
			}
			return up;
		}

		public bool CheckStatus()
		{
			// Returns false as soon as any staff member has no energy left. With no staff it
			// returns true.
			foreach (Character c in GetStaffs(-1))
			{
				if (c.energy_ <= 0)
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region スポンサー

		public SponsorData[] GetContractSponsors()
		{
			// Returns only the sponsors in the contract state, in table order.
			List<SponsorData> list = new List<SponsorData>();
			foreach (SponsorData s in sponsorData_)
			{
				if (s != null && s.state_ == SponsorData.STATE_CONTRACT)
				{
					list.Add(s);
				}
			}
			return list.ToArray();
		}

		public int GetSponsorSpace()
		{
			// Gives 2 slots plus one per 2 team ranks, less the current contracts, and never below
			// 0. Rank 4 with 3 contracts gives 1.
			return ClampMin(2 + save_.ints[(int)ISV.TEAM_RANK] / 2 - GetContractSponsors().Length, 0);
		}

		public void SponsorContract(SponsorData sponsor, game.map.Building building)
		{
			sponsor.state_ = SponsorData.STATE_CONTRACT;
			// 次の支払日まで変更できない (TYPE_SPONSOR_PAY_Init が解く)
			sponsor.cancelLock_ = true;
			if (building != null)
			{
				// The building, if one is given, shows this sponsor. The report is given the
				// sponsor's pay.
				building.sponsor_ = sponsor.id_;
			}
			AddReport(0, 1, sponsor.pay_);
		}

		public void SponsorCancel(SponsorData sponsor)
		{
			// The sponsor goes back to the found state, and every building showing it is reset to
			// -1.
			sponsor.state_ = SponsorData.STATE_FINDED;
			if (mapFactory_ != null)
			{
				for (int i = 0; i < mapFactory_.buildings_.Size(); i++)
				{
					game.map.Building b = (game.map.Building)mapFactory_.buildings_.ElementAt(i);
					if (b.sponsor_ == sponsor.id_)
					{
						b.sponsor_ = -1;
					}
				}
			}
		}

		#endregion

		#region 研究・合成・進化

		/// <summary>
		/// 相性の値 (0～1000) を RANKS の番号に
		/// </summary>
		public int GetCompatiRank(int value)
		{
			// Each 200 points is one rank. For example, 450 gives 2, and values past the last rank
			// are clamped to it.
			return Clamp(value / 200, 0, RANKS.Length - 1);
		}

		public int GetSpeedFromDevelopRank(int rank)
		{
			// Rank 0 gives 1000, and each further rank adds 1000.
			return 1000 * (rank + 1);
		}

		/// <summary>
		/// 合成できるか (1:相性よし 0:普通 -1:できない)
		/// </summary>
		public int GetComposeCompatible(Car car, Parts parts, DataPack data)
		{
			// Only a null material returns -1. The same part data, or a car with the same base,
			// returns 1, and anything else returns 0.
			if (data == null)
			{
				return -1;
			}
			if (parts != null && data.type_ == DataPack.TYPE_PARTS && data.Get<Parts>().GetData() == parts.GetData())
			{
				return 1;
			}
			if (car != null && data.type_ == DataPack.TYPE_CAR && data.Get<Car>().base_ == car.base_)
			{
				return 1;
			}
			return 0;
		}

		public int GetComposeCost(Car car, Parts parts, DataPack data)
		{
			if (data == null)
			{
				return 0;
			}
			// The level is the car's level when a car is given, otherwise the part's level. The
			// cost is 100 × (level + 1), halved when the material is compatible. Level 4 with a
			// compatible material costs 250.
			int level = car != null ? car.level_ : (parts != null ? parts.level_ : 0);
			return 100 * (level + 1) / (GetComposeCompatible(car, parts, data) == 1 ? 2 : 1);
		}

		public int GetComposeExp(Car car, Parts parts, DataPack data)
		{
			if (data == null)
			{
				return 0;
			}
			// A car material gives 10 × (level + 1) and a part gives 5 × (level + 1). An item
			// gives its own composeExperience_, and anything else gives 10. The result is doubled
			// when compatible.
			int exp = 10;
			if (data.type_ == DataPack.TYPE_CAR)
			{
				exp = 10 * (data.Get<Car>().level_ + 1);
			}
			else if (data.type_ == DataPack.TYPE_PARTS)
			{
				exp = 5 * (data.Get<Parts>().level_ + 1);
			}
			else if (data.type_ == DataPack.TYPE_ITEM)
			{
				exp = data.Get<ItemData>().composeExperience_;
			}
			return GetComposeCompatible(car, parts, data) == 1 ? exp * 2 : exp;
		}

		// the research data an evolution costs: the one the evolution window shows (the car's, kit's or part's own)
		public int GetEvolutionCost(DataPack data)
		{
			// Kinds other than car, kit or part cost 0.
			if (data.type_ == DataPack.TYPE_CAR)
			{
				return data.Get<Car>().GetEvolutionCost();
			}
			if (data.type_ == DataPack.TYPE_KIT)
			{
				return data.Get<CarKit>().GetEvolutionCost();
			}
			if (data.type_ == DataPack.TYPE_PARTS)
			{
				return data.Get<Parts>().GetEvolutionCost();
			}
			return 0;
		}

		public long GetEvolutionTime(DataPack data)
		{
			// One hour in milliseconds per grade step. Grade 2 gives 3 × 3600000 = 10800000 ms.
			return 60L * 60 * 1000 * (GetEvolutionGrade(data) + 1);
		}

		private int GetEvolutionGrade(DataPack data)
		{
			if (data == null)
			{
				return 0;
			}
			if (data.type_ == DataPack.TYPE_CAR)
			{
				return data.Get<Car>().grade_;
			}
			if (data.type_ == DataPack.TYPE_PARTS)
			{
				return data.Get<Parts>().grade_;
			}
			return 0;
		}

		/// <summary>
		/// 進化の作業中の物か
		/// </summary>
		public bool CheckWorkEvolution(object data)
		{
			DataPack pack = data as DataPack;
			// The unwrapped object is compared by reference with the object each group is
			// evolving.
			object target = pack != null ? pack.data_ : data;
			foreach (Group g in groups_)
			{
				if (g.mecWork_ == Group.WORK_EVOLUTION && g.mecData_ != null && g.mecData_.data_ == target)
				{
					return true;
				}
			}
			return false;
		}

		public int DecideLicenseNo(int licenseId)
		{
			LicenseData d = licenseData_[licenseId];
			// The license's state is the thousands part and its id the rest. State 2 with id 7
			// gives 2007.
			return d.state_ * 1000 + d.id_;
		}

		/// <summary>
		/// 使用中の道具
		/// </summary>
		public ItemData GetUsingItem(int itemId)
		{
			// Returns null for an item that is not in use.
			return usingItems_.Contains(itemId) ? itemData_[itemId] : null;
		}

		public void AddUsingItem(int itemId)
		{
			// An item already in use is not added again.
			if (!usingItems_.Contains(itemId))
			{
				usingItems_.Add(itemId);
			}
		}

		/// <summary>
		/// 効き目の切れた道具を外します
		/// </summary>
		public void UpdateUsingItems(bool popup)
		{
			// The loop walks backwards so removal does not skip entries. An item is dropped when
			// its data is missing or its stock is used up.
			for (int i = usingItems_.Count - 1; i >= 0; i--)
			{
				ItemData item = itemData_[usingItems_[i]];
				if (item == null || item.stock_ <= 0)
				{
					usingItems_.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// 店の品物
		/// </summary>
		public void GetShopItems(int shopType, out bool existNew, List<DataPack> list)
		{
			// The list passed in is cleared and refilled. A num_ of -1 means the amount is not
			// limited.
			existNew = false;
			list.Clear();
			if (shopType == ItemData.SHOP_CAR)
			{
				// 売り出し中の車はキット、パーツは salePartsList_ (数に限りなし)
				foreach (CarData d in carData_)
				{
					// The car shop sells one kit for each car data on sale, followed by every part
					// in salePartsList_.
					if (d != null && d.shopSale_)
					{
						list.Add(new DataPack(new CarKit(new Car(0, -1, d.id_))));
						list[list.Count - 1].num_ = -1;
					}
				}
				foreach (Parts p in salePartsList_)
				{
					list.Add(new DataPack(p));
					list[list.Count - 1].num_ = -1;
				}
				return;
			}
			foreach (ItemData item in itemData_)
			{
				// Only items of this shop that have been found and carry the store flag are
				// listed.
				if (item != null && item.saleShop_ == shopType && item.state_ != ItemData.STATE_UNFINDED && item.Check(ItemData.FLAG_STORE))
				{
					list.Add(new DataPack(item));
					// 入荷数 (saleNum_) で売る品だけ数に限りがある (ShopBuyGoods が減らす)
					list[list.Count - 1].num_ = item.Check(ItemData.FLAG_ARRIVAL) ? item.saleNum_ : -1;
				}
			}
		}

		private ItemData RandomChoiceItem(int flag)
		{
			// Picks uniformly among the items with the flag, or returns null when none has it.
			List<ItemData> list = new List<ItemData>();
			foreach (ItemData item in itemData_)
			{
				if (item != null && item.Check(flag))
				{
					list.Add(item);
				}
			}
			return list.Count == 0 ? null : list[Util.Random(list.Count)];
		}

		public ItemData RandomChoiceBook(bool a, bool b, bool c)
		{
			return RandomChoiceItem(ItemData.FLAG_BOOK);
		}

		public ItemData RandomChoiceEgg(bool a, bool b, bool c)
		{
			return RandomChoiceItem(ItemData.FLAG_EGG);
		}

		public ItemData RandomChoiceSeed(bool a, bool b)
		{
			return RandomChoiceItem(ItemData.FLAG_SEED);
		}

		#endregion

		#region レース

		/// <summary>普通のレース：フリー、その週限定、ライバル戦（ライセンスの試験は資格証の画面から）</summary>
		public int[] GetNormalEntries()
		{
			return GetEntries(EntryData.TYPE_FREE, EntryData.TYPE_WEEK, EntryData.TYPE_RIVAL);
		}

		public int[] GetGrandPrixEntries()
		{
			return GetEntries(EntryData.TYPE_GRANDPRIX);
		}

		public int[] GetSpecialEntries()
		{
			return GetEntries(EntryData.TYPE_SPECIAL);
		}

		public int[] GetMatchEntries()
		{
			return GetEntries(EntryData.TYPE_MATCH);
		}

		/// <summary>
		/// 見つかっている種類 types のレース
		/// </summary>
		private int[] GetEntries(params int[] types)
		{
			List<int> list = new List<int>();
			foreach (EntryData e in entryData_)
			{
				// An entry is listed when its type is one of those asked for and its state_ is not
				// 0. Ids are returned in table order.
				if (e != null && System.Array.IndexOf(types, e.type_) >= 0 && e.state_ != 0)
				{
					list.Add(e.id_);
				}
			}
			return list.ToArray();
		}

		public void AddEntry(EntryData entry, bool popup)
		{
			// a match entry made on the spot joins the table (as AddTeam)
			if (entry.id_ < 0 || entry.id_ >= entryData_.Length || entryData_[entry.id_] != entry)
			{
				// The entry gets the next id, equal to the old table length, and the table is
				// replaced.
				List<EntryData> list = new List<EntryData>(entryData_);
				entry.id_ = list.Count;
				list.Add(entry);
				entryData_ = list.ToArray();
			}
			entry.Find(popup);
		}

		public void AddTeam(TeamData team, bool popup)
		{
			// A team is always appended with the next id, even when it is already in the table.
			List<TeamData> list = new List<TeamData>(teamData_);
			team.id_ = list.Count;
			list.Add(team);
			teamData_ = list.ToArray();
		}

		/// <summary>
		/// 予想勝率 (%): レースを決めるのと同じ一周のタイム (CircuitData.GetPreliminary) とそのぶれ (970～1030/1000 倍) で、
		/// 車とドライバーが相手 (ライバル戦はライバルのチーム、対戦は渡された相手、ほかは出場する全員) より先に着く割合。
		/// 車が渡されなければ、出場の画面が勧める組と車で
		/// </summary>
		public int GetWinningPercentage(EntryData entry, Group group, Car car)
		{
			// No online rival is passed, so the opponents are taken from the entry's racers.
			return GetWinningPercentage(entry, null, group, car);
		}

		/// <summary>
		/// 対戦の窓 (entry なし): その相手を並べている窓のコースで、参加したときと同じ対戦のエントリーを作って
		/// </summary>
		public int GetWinningPercentage(EntryData entry, OnlineTeam team, int road, int weather, int temperature, int timezone)
		{
			kairo.unity.form.FormManager forms = kairo.unity.form.FormManager.GetInstance();
			// The search runs only while entry is null. It uses the first open SubForm that lists
			// this team, takes the circuit on the same page, and builds a team with the next free
			// id.
			for (int i = 0; entry == null && i < forms.GetFormsNum(); i++)
			{
				SubForm f = forms.GetForm(i) as SubForm;
				int page = f != null && f.matchRaceTeams_ != null ? f.matchRaceTeams_.IndexOf(team) : -1;
				if (page != -1)
				{
					entry = new EntryData(new TeamData(teamData_.Length, team), f.matchRaceCircuits_[page], 0, null);
				}
			}
			return GetWinningPercentage(entry, team, null, null);
		}

		/// <summary>
		/// 対戦の出場の画面
		/// </summary>
		public int GetWinningPercentage(EntryData entry, Car rivalCar, OnlineTeam team, int road, int weather, int temperature, int timezone, Group group, Car car)
		{
			// Only the entry, team, group and car reach the calculation.
			return GetWinningPercentage(entry, team, group, car);
		}

		private int GetWinningPercentage(EntryData entry, OnlineTeam rival, Group group, Car car)
		{
			if (car == null)
			{
				// With no car given, the first proposal from GetAutoEntryRacers is used. It gives
				// a group index, or -1, and a garage car id.
				int[] proposal = new SubForm().GetAutoEntryRacers(entry)[0];
				group = proposal[0] != -1 ? groups_[proposal[0]] : null;
				car = SearchGarage(proposal[1]);
			}
			if (group == null || car == null)
			{
				return 0;	// 出場できる組か車がない
			}
			CircuitData circuit = entry.GetCircuit(-1);
			// 燃料が足りなければ、レースと同じく最高速度が落ちる
			int fuelRate = GetFuelSpeedRate(entry.GetFuelCost(-1, car));
			int mine = circuit.GetPreliminary(entry, 0, car.GetSpeck(CarData.SPECK_SPEED, true, true) * fuelRate / 100,
				car.GetSpeck(CarData.SPECK_ACCEL, true, true), car.GetSpeck(CarData.SPECK_CURVE, true, true), car, group.GetDriver());
			List<int> laps = new List<int>();
			if (rival != null)
			{
				// 相手がレースで乗るのは走りの三つだけを写した車 (EntryData.MakeCar) なので、路面の相性は見ない
				laps.Add(circuit.GetPreliminary(entry, -1, rival.carSpeck_[CarData.SPECK_SPEED], rival.carSpeck_[CarData.SPECK_ACCEL], rival.carSpeck_[CarData.SPECK_CURVE], null, rival.driver_));
			}
			// With an online rival, the only opponent is that rival. Otherwise each racer with a
			// team and a character races. In rival races only racers on the team of the first
			// racer row count.
			int[][] racers = rival == null ? entry.GetRacers() : new int[0][];
			for (int i = 0; i < racers.Length; i++)
			{
				int[] r = racers[i];
				if (r[EntryData.RACER_TEAM] >= 0 && r[EntryData.RACER_CHARA] >= 0
					&& (entry.type_ != EntryData.TYPE_RIVAL || r[EntryData.RACER_TEAM] == racers[0][EntryData.RACER_TEAM]))
				{
					laps.Add(circuit.GetPreliminary(entry, r[EntryData.RACER_TEAM], entry.MakeCar(i, carData_[0]), true, new Human { driver_ = characters_[r[EntryData.RACER_CHARA]] }));
				}
			}
			// 自分のぶれ 61 通りのそれぞれで、どの相手もそれより遅い (同着は先に並ぶ自分の勝ち) 割合
			double rate = 0;
			// The own lap is scaled by each of 61 factors (970 + u) and each opponent's lap by 970
			// + v. For each u, the share of opponent factors that leave the opponent no faster is
			// multiplied across all opponents as if they were independent. Against one opponent
			// with an equal lap the sum is (1 + 2 + … + 61) / 3721 × 100 ≈ 50.8, giving 50. With
			// no opponents the sum is 100.
			for (int u = 0; u <= 60; u++)
			{
				double p = 100.0 / 61;
				foreach (int lap in laps)
				{
					int slower = 0;
					for (int v = 0; v <= 60; v++)
					{
						if ((long)mine * (970 + u) <= (long)lap * (970 + v))
						{
							slower++;
						}
					}
					p = p * slower / 61;
				}
				rate += p;
			}
			// The result is kept between 1 and 99, so no race shows as certain.
			return Clamp((int)rate, 1, 99);
		}

		public int GetPerformancePoint(object online, TeamData team, Car car, Character driver, int road, int weather, int temperature, int timezone)
		{
			// The point is GetSpeck(0, true, true) plus 10 per driver level.
			int point = car.GetSpeck(0, true, true);
			if (driver != null)
			{
				point += driver.level_ * 10;
			}
			return point;
		}

		public int GetSetupBonus(Car car, Character driver, int weather, int temperature, int timezone)
		{
			// The bonus is 100 plus the driver's level, or 100 with no driver.
			return 100 + (driver != null ? driver.level_ : 0);
		}

		public int[] GetSimulatorPowers()
		{
			List<int> list = new List<int>();
			if (mapFactory_ != null)
			{
				for (int i = 0; i < mapFactory_.buildings_.Size(); i++)
				{
					game.map.Building b = (game.map.Building)mapFactory_.buildings_.ElementAt(i);
					// Every building whose model id is 241 adds its value to the list.
					if (b.model_ != null && b.model_.id_ == 241)
					{
						list.Add(b.GetValue(true));
					}
				}
			}
			return list.ToArray();
		}

		public int GetSimulatorPower(EntryData entry, int[] powers)
		{
			// The total is the plain sum of the powers. The entry does not change it.
			int sum = 0;
			foreach (int p in powers)
			{
				sum += p;
			}
			return sum;
		}

		/// <summary>
		/// セッティング3項目の値の幅 {下限, 上限} (0～100、調整の効果とシミュレーターが強いほど狭く高く)
		/// </summary>
		public int[][] GetSetupStatusRange(Car car, Character driver, int bonus, int power)
		{
			int[][] range = new int[3][];
			// With bonus 120 and power 100, the width is 60 − 30 − 10 = 20 and the top is 70 + 12
			// + 5 = 87, so each item gets {67, 87}. The width is never below 10, and the top never
			// exceeds 100. All three items get the same range.
			int width = Clamp(60 - bonus / 4 - power / 10, 10, 60);
			for (int i = 0; i < range.Length; i++)
			{
				int high = Clamp(70 + bonus / 10 + power / 20, width, 100);
				range[i] = new int[] { high - width, high };
			}
			return range;
		}

		/// <summary>
		/// 特別賞 {物の番号, 個数}
		/// </summary>
		public int[] MakeSpecialPrize(int rank, bool online, EntryData entry)
		{
			// Rank 1 gives 4 medals and rank 4 or below gives 1. The prize is returned as a packed
			// element code.
			int medal = ClampMin(5 - rank, 1);
			return new int[] { PackElements(new DataPack(itemData_[ItemData.ID_MEDAL])), medal };
		}

		/// <summary>
		/// レース前の予想イベント
		/// </summary>
		public void ExecRaceEstimationEvent(EntryData entry, CircuitData circuit, Car car, Group group)
		{
			// The circuit name and car name are joined by a tab, and the win percentage is passed
			// as the event value.
			ExecEvent(EVENT_RACE_ESTIMATION, circuit.name_ + "\t" + car.name_, new int[] { GetWinningPercentage(entry, group, car) });
		}

		public const int EVENT_RACE_ESTIMATION = 433;

		#endregion

		#region 対戦

		public const int POINT_LEAGUE = 209;

		public int GetLeaguePoint()
		{
			return save_.ints[POINT_LEAGUE];
		}

		/// <summary>
		/// 勝ち負けで動く点 (相手が強いほど勝ちで多く、負けで少なく)
		/// </summary>
		public int GetLeagueResultScore(int myPoint, int streak, int rivalPoint, bool win)
		{
			// Every 10 points the rival is ahead adds 1 to the score, up to ±15. With mine 1000,
			// rival 1100 and a streak of 2, a win gives 20 + 10 + 2 = 32 and a loss gives −10. A
			// win gives at least 1 and a loss takes at least 1.
			int diff = Clamp((rivalPoint - myPoint) / 10, -15, 15);
			return win ? ClampMin(20 + diff + ClampMax(streak, 5), 1) : -ClampMin(20 - diff, 1);
		}

		public bool IsSendMatch()
		{
			return false;
		}

		public void SendMatch()
		{
		}

		public void ConnectMatchRaceUpdate(bool force)
		{
		}

		public void UpdateMatchLog()
		{
			for (int i = 0; i < matchLog_.Length; i++)
			{
				// Only the newest 20 logs are kept in each list, and the oldest are dropped first.
				while (matchLog_[i].Count > 20)
				{
					matchLog_[i].RemoveAt(0);
				}
			}
		}

		public void AddMatchOffenceLog(TeamData team, Car car, Character driver)
		{
			// The log records the rival's friend id and a snapshot of its league point, owner, car
			// and driver. It goes to matchLog_[0], which is then trimmed.
			BattleLog log = new BattleLog();
			OnlineTeam rival = team.onlineTeam_;
			log.team_ = rival;
			log.vsFriendid_ = rival.friendId_;
			log.vsInfo_ = BattleLog.MakeInfo(team, rival.leaguePoint_, rival.owner_, rival.car_, rival.driver_, null);
			matchLog_[0].Add(log);
			UpdateMatchLog();
		}

		/// <summary>
		/// 対戦の結果: 相手のチームより上の順位なら勝ち。点を動かし、記録に残して結果の画面を出します
		/// </summary>
		public void ProcessMatchRaceResult(EntryData entry)
		{
			TeamData team = teamData_[entry.racers_[0][0]];
			// A pending battleMatchLog_ takes priority. Otherwise the newest log in matchLog_[0]
			// is used, so a log must exist before a result is processed.
			BattleLog log = battleMatchLog_ != null ? battleMatchLog_ : matchLog_[0][matchLog_[0].Count - 1];
			int race = entry.nextCircuit_ - 1;
			// A lower rank number is a better finish. Team 0 wins when it placed ahead of the
			// opposing team in the last race run, nextCircuit_ − 1.
			bool win = entry.GetRaceRank(race, 0) < entry.GetRaceRank(race, team.id_);
			// The value at save_.ints[80] is passed as the streak.
			int score = GetLeagueResultScore(GetLeaguePoint(), save_.ints[80], team.onlineTeam_.leaguePoint_, win);
			log.result_ = win ? 1 : 0;
			log.decision_ = true;
			if (log.isRevenge_)
			{
				log.revengeScore_ = score;
			}
			else
			{
				log.myScore_ = score;
			}
			// League points never drop below 0.
			save_.ints[POINT_LEAGUE] = ClampMin(save_.ints[POINT_LEAGUE] + score, 0);
			SubForm f = new SubForm(SubForm.TYPE_MATCHRACE_RESULT);
			f.entry_ = entry;
			f.battleLog_ = log;
			f.onlineTeam_ = team.onlineTeam_;
			Push(f);
		}

		/// <summary>
		/// ライバル戦の結果: ライバルのチームより上なら勝ち (結果の画面が勝ったときに賞品を渡します)
		/// </summary>
		public void ProcessRivalRaceResult(EntryData entry)
		{
			int race = entry.nextCircuit_ - 1;
			SubForm f = new SubForm(SubForm.TYPE_RIVALRACE_RESULT);
			f.entry_ = entry;
			f.chara_ = characters_[entry.racers_[0][2]];
			// value1_ is 1 when team 0 finished ahead of the rival team named in the first racer
			// row. The rival driver comes from the same row.
			f.value1_ = entry.GetRaceRank(race, 0) < entry.GetRaceRank(race, entry.racers_[0][0]) ? 1 : 0;
			Push(f);
		}

		public int GetFriendInviteBonus()
		{
			return 5;
		}

		public int GetFriendInviteMax()
		{
			return 0;
		}

		public int GetFriendInviteRemainDays()
		{
			return 0;
		}

		#endregion

		#region 地図

		/// <summary>
		/// 地図 (res/map/&lt;name&gt;)
		/// </summary>
		public game.map.Map LoadMap(string name, bool race, byte[] data)
		{
			if (data == null)
			{
				// With no bytes given, the file is read from res/map under the application
				// directory. File.ReadAllBytes throws when the file is missing.
				data = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "res", "map", name));
			}
			return new game.map.Map(data, race);
		}

		public void LoadMapResource(game.map.Map map)
		{
			LoadMapChipResource(map);
		}

		/// <summary>
		/// 地図のチップの絵を用意します (絵は仮の空の絵; レースの後で解放されたパックは作り直します)
		/// </summary>
		public void LoadMapChipResource(game.map.Map map)
		{
			for (int i = 0; i < resChip_.Length; i++)
			{
				for (int j = 0; j < resChip_[i].Length; j++)
				{
					// Managers are created only for empty slots. Loading runs only while a manager
					// has no seb, so existing chips are not loaded twice.
					if (resChip_[i][j] == null)
					{
						resChip_[i][j] = new ResourceManager("chip" + i + "_img.inf", "chip" + i + "_seb.inf", null, null, null, null, null);
					}
					if (resChip_[i][j].seb == null)
					{
						resChip_[i][j].Load(null, ResourceManager.LOAD_IMAGE | ResourceManager.LOAD_SEB);
					}
				}
			}
		}

		#endregion
	}
}
