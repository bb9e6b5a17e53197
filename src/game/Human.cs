/*
 * Holds one map figure, a walker or a car. Each frame, Update advances the counters. It runs one
 * queued mechanic skill whenever no bubble is showing, counts down the bubble's wait and then its
 * display time, and ages the experience pop-up. UpdateBreak picks rapid_ by type and zeroes it
 * behind a same-type figure heading the same way. UpdateMove then spends rapid_ × step along
 * route_, removing each waypoint it reaches. Static formulas turn car specs into race speeds in
 * dots per frame. Serialize and Deserialize share one field order, and Deserialize indexes
 * characters_ and garage_.
 */
using System;
using System.Collections.Generic;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// A moving figure of the maps: a person walking on the factory map (type_ 0, 2, 4) or a car
	/// driving there or racing (type_ 1), with its position, movement, direction, speech bubble
	/// (fukidashi) and, in a race, its speed model (rapid_ : dots per frame).
	/// </summary>
	public class Human
	{
		public	const	int	TYPE_CHARA		=	0;
		public	const	int	TYPE_CAR		=	1;

		// 向き (0:下 1:左 2:上 3:右)
		public	const	int	DIR_DOWN		=	0;
		public	const	int	DIR_LEFT		=	1;
		public	const	int	DIR_UP			=	2;
		public	const	int	DIR_RIGHT		=	3;

		/// <summary>
		/// Dots per frame that UpdateBreak assigns to a figure with a route, so a car covers twice
		/// the distance of a walker.
		/// </summary>
		private	const	float	WALK_RAPID	=	1.0f;
		private	const	float	DRIVE_RAPID	=	2.0f;
		/// <summary>
		/// UpdateBreak stops a figure when another is less than this far ahead along its heading
		/// and less than half of it (6) off to the side.
		/// </summary>
		private	const	float	BREAK_DISTANCE	=	12f;
		/// <summary>
		/// Top gear: GetGearRevise clamps gears into 1..6, and GetGearChangeRapid returns NaN from
		/// this gear on.
		/// </summary>
		private	const	int		GEAR_MAX	=	6;

		public	int			type_;
		public	int			characterIndex_;
		public	int			color_;
		public	int			team_;
		public	int			belong_;
		/// <summary>
		/// Filled from characters_ by the two-argument constructor for non-car figures;
		/// GetCharacter returns it for cars, and GetSkillValue and GetMaxRapid check it for null.
		/// </summary>
		public	Character	driver_;
		public	Car			car_;

		public	float	x_;
		public	float	y_;
		public	float	h_;
		/// <summary>
		/// Copied from x_/y_ by RecordPosition and at the end of Deserialize, so it equals the
		/// position right after a load.
		/// </summary>
		public	float	oldPaintX_;
		public	float	oldPaintY_;
		public	int		dir_;
		public	int		headDir_;
		public	int		frame_;
		public	int		flag_;
		/// <summary>
		/// Speed for the current frame, set by UpdateBreak; UpdateMove multiplies it by the step
		/// count.
		/// </summary>
		public	float	rapid_;
		public	bool	lamp_;
		public	bool	brakeLamp_;
		public	bool	destroy_;

		// 移動先 (x, y) の列
		public	List<float[]>	route_;
		/// <summary>
		/// Once route_ is empty, this makes Update return false.
		/// </summary>
		public	bool	leave_;

		// 吹き出し
		public	int		fukidashi_;
		public	int		fukidashiTime_;
		/// <summary>
		/// Frames left before the bubble appears; while above 0, GetFukidashi returns -1 and
		/// fukidashiFrame_ does not advance.
		/// </summary>
		public	int		fukidashiWait_;
		public	int		fukidashiFrame_;
		/// <summary>
		/// Skill id stored by ExecuteCommand together with the FUKIDASHI_SKILL bubble.
		/// </summary>
		public	int		fukidashiArg_;

		public	int		acquireExp_;
		/// <summary>
		/// 0 hides the experience pop-up; ExecuteCommand starts it at 1, and Update clears it and
		/// acquireExp_ once it passes 30.
		/// </summary>
		public	int		acquireExpFrame_;
		public	int		attention_;

		// 話しかけたときのスクリプト
		public	int[][]	script_;

		// メカニックの技能の実行待ち (技能 id)
		public	List<int>	commands_;

		public	int		chindonNumber_;
		public	int		chindonTalkCnt_;
		public	int		chindonReadCnt_;
		public	bool	chindonCmEnd_;

		// レース
		public	int		grid_;
		public	int		dataRank_;
		public	float	gridDashRatio_;
		public	float	baseMaxRapid_;
		public	float	cornerRapid_;
		public	int		targetSection_;
		/// <summary>
		/// Percentage applied to top speed and corner speed; the default 100 leaves them unchanged.
		/// </summary>
		public	int		fuelSpeckRatio_;
		public	bool	nitroSwitch_;
		public	int		nitroIgnitionFrame_;
		public	int		nitroPower_;
		/// <summary>
		/// Decremented by one per Update call whatever the step.
		/// </summary>
		public	int		kersFrame_;
		public	int		downForce_;
		public	int		startFrames_;

		/// <summary>
		/// Shared by every Human and filled on first use by the parameterless constructor, which
		/// the other constructor chains to.
		/// </summary>
		private static AppData apdat_;

		public Human()
		{
			if (apdat_ == null)
			{
				apdat_	=	AppData.GetInstance();
			}
			this.type_			=	TYPE_CHARA;
			this.characterIndex_	=	-1;
			this.color_			=	0;
			this.team_			=	-1;
			this.belong_		=	-1;
			this.driver_		=	null;
			this.car_			=	null;
			this.dir_			=	DIR_DOWN;
			this.headDir_		=	-1;
			this.route_			=	new List<float[]>();
			this.fukidashi_		=	-1;
			this.script_		=	null;
			this.commands_		=	new List<int>();
			this.chindonNumber_	=	-1;
			this.dataRank_		=	-1;
			this.fuelSpeckRatio_	=	100;
			this.targetSection_	=	0;
		}

		public Human(int type, int characterIndex) : this()
		{
			this.type_				=	type;
			this.characterIndex_	=	characterIndex;
			// A car, or a negative index, leaves driver_ null.
			if (type != TYPE_CAR && characterIndex >= 0)
			{
				this.driver_	=	apdat_.characters_[characterIndex];
			}
		}

		public Character GetCharacter()
		{
			// A car answers driver_, which can be null; any other figure needs characterIndex_ to
			// be a valid index into characters_ (the default -1 is not).
			if (this.type_ == TYPE_CAR)
			{
				return this.driver_;
			}
			return apdat_.characters_[this.characterIndex_];
		}

		public CarData GetCarData()
		{
			if (this.car_ != null)
			{
				return this.car_.GetData();
			}
			// Without a car_, the index is characterIndex_ mod 1000, so 1003 reads carData_[3].
			return apdat_.carData_[this.characterIndex_ % 1000];
		}

		public int GetDirect()
		{
			return this.dir_;
		}

		public int GetSkillValue(SkillData.Script script)
		{
			// Without a driver the skill counts as 0.
			if (this.driver_ == null)
			{
				return 0;
			}
			return this.driver_.GetSkillValue(script, true);
		}

		//--------------------------------------------------------------------------------
		// 吹き出し

		// type の吹き出しを wait フレーム後に time フレーム出す
		public void SetFukidashi(int type, int time, int wait = 0)
		{
			this.fukidashi_		=	type;
			this.fukidashiTime_	=	time;
			this.fukidashiWait_	=	wait;
			// Restarting the display counter makes a new bubble replace the current one from its
			// start.
			this.fukidashiFrame_	=	0;
		}

		public int GetFukidashi()
		{
			// -1 both when no bubble is set and while one is still waiting.
			if (this.fukidashiWait_ > 0)
			{
				return -1;
			}
			return this.fukidashi_;
		}

		public void ClearScript()
		{
			this.script_	=	null;
		}

		//--------------------------------------------------------------------------------
		// メカニックの技能 (干劲・治疗・教学) : 班の仲間に効く

		private	const	int	SKILL_HEAPUP	=	113;
		private	const	int	SKILL_HEAL		=	116;
		private	const	int	SKILL_STUDY		=	117;
		/// <summary>
		/// Bubble type shown for 60 frames after a skill is executed.
		/// </summary>
		private	const	int	FUKIDASHI_SKILL	=	32;

		public void AddCommandHeapUp()
		{
			// Queued skills run one per Update, and only when no bubble is up, so the 60-frame
			// skill bubble spaces them out.
			this.commands_.Add(SKILL_HEAPUP);
		}

		public void AddCommandHeal()
		{
			this.commands_.Add(SKILL_HEAL);
		}

		public void AddCommandStudy()
		{
			this.commands_.Add(SKILL_STUDY);
		}

		// 待っている技能を1つ実行する
		private void ExecuteCommand()
		{
			Character actor = this.GetCharacter();
			SkillData skill = apdat_.skillData_[this.commands_[0]];
			// The command is dequeued before the group check, so an actor without a group drops it
			// with no effect and no bubble.
			this.commands_.RemoveAt(0);
			int group = actor.GetGroup();
			if (group == -1)
			{
				return;
			}
			// The actor's skill value, raised to at least 1, scales every effect below; the actor
			// itself is skipped.
			int value = AppData.ClampMin(actor.GetSkillValue(skill, false), 1);
			foreach (Character member in apdat_.groups_[group].GetMembers())
			{
				if (member == actor)
				{
					continue;
				}
				if (skill.id_ == SKILL_HEAPUP)
				{
					// Tension rises by a tenth of the value, at least 1: value 35 gives 3, value 5
					// gives 1.
					member.TensionUp(AppData.ClampMin(value / 10, 1));
				}
				else if (skill.id_ == SKILL_HEAL)
				{
					// Heals value percent of the member's maximum energy, at least 1, capped at
					// the maximum: max 200 at value 15 adds 30.
					member.energy_	=	AppData.ClampMax(member.energy_ + AppData.ClampMin(member.GetEnergyMax() * value / 100, 1), member.GetEnergyMax());
				}
				else if (skill.id_ == SKILL_STUDY)
				{
					// Gives value percent of the actor's experience, at least 1: actor exp 400 at
					// value 25 gives 100 to each member.
					int exp = AppData.ClampMin(actor.GetExpInt() * value / 100, 1);
					member.exp_	+=	exp;
					// Carries leftover experience through several levels; GetNextExp returning -1
					// ends the loop, and the experience stays unspent.
					while (member.GetNextExp() != -1 && member.exp_ >= member.GetNextExp())
					{
						member.exp_	-=	member.GetNextExp();
						member.LevelUp();
					}
					// The member's map figure, when found by id, shows the amount gained as a
					// pop-up.
					Human human = apdat_.SearchHuman(member.id_);
					if (human != null)
					{
						human.acquireExp_		=	exp;
						human.acquireExpFrame_	=	1;
					}
				}
			}
			// Stamps the time this skill was last used, indexed by skill id.
			actor.lastPutSkillTime_[skill.id_]	=	AppData.GetTimeMillis();
			this.fukidashiArg_	=	skill.id_;
			this.SetFukidashi(FUKIDASHI_SKILL, 60);
		}

		//--------------------------------------------------------------------------------
		// マップ上の移動

		/// <summary>
		/// One frame of the figure's own state (animation, bubble, exp pop-up). Returns false when
		/// a leaving figure has walked its whole route and is to be removed.
		/// </summary>
		public bool Update(int step)
		{
			// A step of zero or less still counts as one frame.
			int frames = step <= 0 ? 1 : step;
			this.frame_	+=	frames;
			if (this.commands_.Count > 0 && this.fukidashi_ == -1)
			{
				this.ExecuteCommand();
			}
			if (this.fukidashi_ != -1)
			{
				if (this.fukidashiWait_ > 0)
				{
					// The frame that brings the wait to 0 does not count toward the display time.
					this.fukidashiWait_	=	AppData.ClampMin(this.fukidashiWait_ - frames, 0);
				}
				else
				{
					this.fukidashiFrame_	+=	frames;
					if (this.fukidashiFrame_ >= this.fukidashiTime_)
					{
						// With large steps the frame count can overshoot fukidashiTime_; the
						// bubble still ends at that point.
						this.fukidashi_	=	-1;
					}
				}
			}
			if (this.acquireExpFrame_ > 0)
			{
				this.acquireExpFrame_	+=	frames;
				if (this.acquireExpFrame_ > 30)
				{
					this.acquireExpFrame_	=	0;
					this.acquireExp_	=	0;
				}
			}
			if (this.kersFrame_ > 0)
			{
				this.kersFrame_--;
			}
			if (this.route_.Count == 0 && this.leave_)
			{
				return false;
			}
			return true;
		}

		// 前に誰かいたら止まる
		public void UpdateBreak(int step)
		{
			this.brakeLamp_	=	false;
			if (this.route_.Count == 0)
			{
				// Without a route the figure stands still, and the brake lamp stays off.
				this.rapid_	=	0f;
				return;
			}
			// Starts at the type's speed; the loop below may zero it.
			this.rapid_	=	this.type_ == TYPE_CAR ? DRIVE_RAPID : WALK_RAPID;
			float[] target = this.route_[0];
			float dx = target[0] - this.x_;
			float dy = target[1] - this.y_;
			float len = (float)Math.Sqrt(dx * dx + dy * dy);
			if (len <= 0f)
			{
				// Already on the waypoint: the speed is kept so that UpdateMove removes that
				// waypoint.
				return;
			}
			java.util.Vector humans = apdat_.allHumans_;
			for (int i = 0; i < humans.Size(); i++)
			{
				Human other = (Human)humans.ElementAt(i);
				// Only figures of the same type that have a route of their own can block, so
				// walkers ignore cars.
				if (other == this || other.type_ != this.type_ || other.route_.Count == 0)
				{
					continue;
				}
				// 同じ向きに進んでいる相手の後ろでだけ止まる (すれ違いでは止まらない)
				float[] otherTarget = other.route_[0];
				// The dot product of the two headings is zero or negative when the other figure
				// moves across or against this one, and such a figure never blocks.
				if ((otherTarget[0] - other.x_) * dx + (otherTarget[1] - other.y_) * dy <= 0f)
				{
					continue;
				}
				float ox = other.x_ - this.x_;
				float oy = other.y_ - this.y_;
				// ahead is the offset projected on this figure's heading, and side is the
				// perpendicular distance from the cross product: heading (10,0) with the other at
				// (8,3) gives ahead 8 and side 3, which brakes.
				float ahead = (ox * dx + oy * dy) / len;
				float side = Math.Abs(ox * dy - oy * dx) / len;
				if (ahead > 0f && ahead < BREAK_DISTANCE && side < BREAK_DISTANCE / 2)
				{
					this.rapid_	=	0f;
					this.brakeLamp_	=	true;
					return;
				}
			}
		}

		// rapid_ だけ次の移動先へ進む
		public void UpdateMove(int step)
		{
			// Distance budget for this call: rapid 2 over a step of 3 gives 6 dots.
			float move = this.rapid_ * (step <= 0 ? 1 : step);
			while (move > 0f && this.route_.Count > 0)
			{
				float[] target = this.route_[0];
				float dx = target[0] - this.x_;
				float dy = target[1] - this.y_;
				float len = (float)Math.Sqrt(dx * dx + dy * dy);
				// The larger axis picks the direction, and a tie goes horizontal; standing exactly
				// on the target leaves dir_ unchanged.
				if (Math.Abs(dx) >= Math.Abs(dy))
				{
					if (dx != 0f)
					{
						this.dir_	=	dx < 0 ? DIR_LEFT : DIR_RIGHT;
					}
				}
				else
				{
					this.dir_	=	dy < 0 ? DIR_UP : DIR_DOWN;
				}
				// Reaching a waypoint snaps onto it and carries the rest on: a budget of 6 with 4
				// left to the waypoint moves 2 further toward the next one.
				if (len <= move)
				{
					this.x_	=	target[0];
					this.y_	=	target[1];
					this.route_.RemoveAt(0);
					move	-=	len;
				}
				else
				{
					// Moves part of the way along the unit vector toward the target, spending the
					// whole budget.
					this.x_	+=	dx * move / len;
					this.y_	+=	dy * move / len;
					move	=	0f;
				}
			}
		}

		public void RecordPosition()
		{
			this.oldPaintX_	=	this.x_;
			this.oldPaintY_	=	this.y_;
		}

		//--------------------------------------------------------------------------------
		// レースの速度モデル

		// 速度性能から最高速 (ドット/フレーム)
		public static float GetMaxRapid(int speed)
		{
			// 2 plus half the square root of the speed spec: 100 gives 7, and a negative spec
			// counts as 0, giving 2.
			return 2f + (float)Math.Sqrt(AppData.ClampMin(speed, 0)) * 0.5f;
		}

		// このクルマとドライバーの最高速 (bonus : セッティングのボーナスを含める)
		public float GetMaxRapid(bool bonus = true)
		{
			if (this.car_ == null)
			{
				return GetMaxRapid(0);
			}
			// With bonus false, the settings bonus for speed is taken back out of the spec.
			int speed = this.car_.GetSpeck(CarData.SPECK_SPEED, true, true);
			if (!bonus)
			{
				speed -= this.car_.driveBonus_[CarData.SPECK_SPEED];
			}
			float rapid = GetMaxRapid(speed);
			if (this.driver_ != null)
			{
				// The driver adds drive power / 2000 of the speed: power 200 lifts 7 to 7.7.
				rapid += rapid * this.driver_.GetDrivePower() / 2000f;
			}
			// The fuel ratio is applied last: 7.7 at 90 gives 6.93.
			return rapid * this.fuelSpeckRatio_ / 100f;
		}

		// 加速性能から1フレームの加速量 (ratio : %)
		public static float GetAccel(int accel, float ratio)
		{
			// Accel 100 at ratio 100 gives (0.02 + 0.02) × 1 = 0.04 per frame.
			return (0.02f + AppData.ClampMin(accel, 0) / 5000f) * ratio / 100f;
		}

		// 転回性能からコーナーでの速度 (addCorner : 下方圧力などの上乗せ)
		public static float GetSteering(int curve, int addCorner, float ratio)
		{
			// Curve 64 plus addCorner 36 gives √100 = 10, so 2 + 4 = 6 before the ratio.
			return (2f + (float)Math.Sqrt(AppData.ClampMin(curve + addCorner, 0)) * 0.4f) * ratio / 100f;
		}

		// ギアごとの加速の伸び
		public static float GetGearRevise(int gear)
		{
			// Gear 1 gives 1, gear 3 gives 1/1.7 ≈ 0.59, and gear 6 gives 1/2.75 ≈ 0.36.
			return 1f / (1f + (AppData.Clamp(gear, 1, GEAR_MAX) - 1) * 0.35f);
		}

		// 次のギアに上がる速度 (最上段は NaN)
		public static float GetGearChangeRapid(int gear)
		{
			if (gear >= GEAR_MAX)
			{
				return float.NaN;
			}
			// Gear 2 shifts up at 5; the NaN at the top gear makes every comparison with it false.
			return gear * 2.5f;
		}

		// 速度 (ドット/フレーム) を時速に (scale : 1ドットのセンチ数)
		public static float CalcSpeed(float scale, float rapid)
		{
			// Rapid 5 at scale 10 gives 5 × 20 × 10 × 3.6 / 100 = 36.
			return rapid * 20f * scale * 3.6f / 100f;
		}

		public void ResetCornerSpeed()
		{
			if (this.car_ == null)
			{
				this.cornerRapid_	=	GetSteering(0, 0, 100f);
				return;
			}
			// The downforce spec is added to the curve spec, and the fuel ratio scales the result.
			this.cornerRapid_	=	GetSteering(this.car_.GetSpeck(CarData.SPECK_CURVE, true, true), this.car_.GetSpeck(CarData.SPECK_DOWNFORCE, true, true), this.fuelSpeckRatio_);
		}

		public void SetTargetSection(int section)
		{
			this.targetSection_	=	section;
		}

		//--------------------------------------------------------------------------------
		// セーブ

		public void Serialize(java.io.OutputStream os)
		{
			// Deserialize reads back in this exact order; type_ and dir_ are narrowed to a byte,
			// and color, team, belong, route count, chindonNumber_ and the script lengths to a
			// short.
			StreamUtil.WriteByte(os, (sbyte)this.type_);
			StreamUtil.WriteInt(os, this.characterIndex_);
			StreamUtil.WriteShort(os, (short)this.color_);
			StreamUtil.WriteShort(os, (short)this.team_);
			StreamUtil.WriteShort(os, (short)this.belong_);
			// The driver is saved as its id and the car as its index in garage_, with -1 for none.
			StreamUtil.WriteInt(os, this.driver_ == null ? -1 : this.driver_.id_);
			StreamUtil.WriteInt(os, this.car_ == null ? -1 : apdat_.garage_.IndexOf(this.car_));
			StreamUtil.WriteFloat(os, this.x_);
			StreamUtil.WriteFloat(os, this.y_);
			StreamUtil.WriteByte(os, (sbyte)this.dir_);
			StreamUtil.WriteBoolean(os, this.leave_);
			StreamUtil.WriteShort(os, (short)this.route_.Count);
			foreach (float[] point in this.route_)
			{
				StreamUtil.WriteFloat(os, point[0]);
				StreamUtil.WriteFloat(os, point[1]);
			}
			StreamUtil.WriteShort(os, (short)this.chindonNumber_);
			StreamUtil.WriteInt(os, this.chindonTalkCnt_);
			StreamUtil.WriteInt(os, this.chindonReadCnt_);
			StreamUtil.WriteBoolean(os, this.chindonCmEnd_);
			StreamUtil.WriteBoolean(os, this.script_ != null);
			if (this.script_ != null)
			{
				StreamUtil.WriteShort(os, (short)this.script_.Length);
				foreach (int[] line in this.script_)
				{
					StreamUtil.WriteShort(os, (short)line.Length);
					foreach (int value in line)
					{
						StreamUtil.WriteInt(os, value);
					}
				}
			}
		}

		// garage_ を読んだ後に呼ぶ
		public void Deserialize(java.io.InputStream stream)
		{
			// Fields not saved here, such as frame_, rapid_, the bubble and the race values, keep
			// whatever they held before.
			this.type_			=	StreamUtil.ReadByte(stream);
			this.characterIndex_	=	StreamUtil.ReadInt(stream);
			this.color_			=	StreamUtil.ReadShort(stream);
			this.team_			=	StreamUtil.ReadShort(stream);
			this.belong_		=	StreamUtil.ReadShort(stream);
			int driver = StreamUtil.ReadInt(stream);
			int car = StreamUtil.ReadInt(stream);
			// The saved driver id is used directly as an index into characters_.
			this.driver_		=	driver == -1 ? null : apdat_.characters_[driver];
			this.car_			=	car == -1 ? null : apdat_.garage_[car];
			this.x_				=	StreamUtil.ReadFloat(stream);
			this.y_				=	StreamUtil.ReadFloat(stream);
			this.dir_			=	StreamUtil.ReadByte(stream);
			this.leave_			=	StreamUtil.ReadBoolean(stream);
			this.route_			=	new List<float[]>();
			for (int num = StreamUtil.ReadShort(stream), i = 0; i < num; i++)
			{
				float x = StreamUtil.ReadFloat(stream);
				float y = StreamUtil.ReadFloat(stream);
				this.route_.Add(new float[]{ x, y });
			}
			this.chindonNumber_	=	StreamUtil.ReadShort(stream);
			this.chindonTalkCnt_	=	StreamUtil.ReadInt(stream);
			this.chindonReadCnt_	=	StreamUtil.ReadInt(stream);
			this.chindonCmEnd_	=	StreamUtil.ReadBoolean(stream);
			this.script_		=	null;
			if (StreamUtil.ReadBoolean(stream))
			{
				this.script_	=	new int[StreamUtil.ReadShort(stream)][];
				for (int i = 0; i < this.script_.Length; i++)
				{
					this.script_[i]	=	new int[StreamUtil.ReadShort(stream)];
					for (int j = 0; j < this.script_[i].Length; j++)
					{
						this.script_[i][j]	=	StreamUtil.ReadInt(stream);
					}
				}
			}
			// Syncs the paint position so the loaded figure starts with no movement from an old
			// position.
			this.oldPaintX_	=	this.x_;
			this.oldPaintY_	=	this.y_;
		}
	}
}
