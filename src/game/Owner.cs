/*
 * Keeps the owner's look, career and a skill gauge. UpdateSkillGague fills the gauge in proportion
 * to the real time since its last call, capped at 300. Serialize and Deserialize save every field,
 * while the upload pair writes only the look and career behind a one-byte code that the reader
 * checks.
 */
using System;
using kairo.unity.util;
using data;
using main;

namespace game
{
	/// <summary>
	/// The team owner (the player's figure): look (gender, head), career, and the skill gauge
	/// that fills with time (100 points a level, three levels).
	/// </summary>
	public class Owner
	{
		private	const	int		SKILL_GAUGE_MAX		=	300;
		/// <summary>
		/// Twelve hours in milliseconds: filling all 300 points takes 12 hours, so one level of 100
		/// takes 4.
		/// </summary>
		private	const	long	SKILL_GAUGE_TIME	=	12L * 60L * 60L * 1000L;
		private	const	int		UPLOAD_CODE			=	1;

		public	int		gender_;
		public	int		head_;
		public	int		career_;
		public	float	skillGauge_;
		public	long	skillTime_;

		public Owner()
		{
			this.gender_	=	0;
			this.head_		=	0;
			this.career_	=	0;
			// Starts the gauge empty and times it from now.
			this.NewGame();
		}

		public void NewGame()
		{
			this.skillGauge_	=	0f;
			this.skillTime_		=	AppData.GetTimeMillis();
		}

		public CareerData GetCareer()
		{
			return AppData.GetInstance().careerData_[this.career_];
		}

		public int GetSkillGaugeMax()
		{
			return SKILL_GAUGE_MAX;
		}

		// ゲージが空から満タンになるまでの時間
		public long GetSkillGaugeTime()
		{
			return SKILL_GAUGE_TIME;
		}

		// 溜まったゲージの本数
		public int GetSkillLevel()
		{
			// Rounds down: 250 points is level 2, and only a full 300 reaches 3.
			return (int)(this.skillGauge_ / 100f);
		}

		// 前回からの経過時間だけゲージを溜める
		public void UpdateSkillGague()
		{
			long now = AppData.GetTimeMillis();
			long elapsed = now - this.skillTime_;
			// Two hours elapsed add 2/12 of 300 = 50 points; a negative interval adds nothing but
			// still moves the reference time to now.
			if (elapsed > 0)
			{
				this.skillGauge_	=	Math.Min(this.skillGauge_ + (float)elapsed * SKILL_GAUGE_MAX / SKILL_GAUGE_TIME, SKILL_GAUGE_MAX);
			}
			this.skillTime_	=	now;
		}

		public void Serialize(java.io.OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)this.gender_);
			StreamUtil.WriteShort(os, (short)this.head_);
			StreamUtil.WriteShort(os, (short)this.career_);
			StreamUtil.WriteFloat(os, this.skillGauge_);
			StreamUtil.WriteLong(os, this.skillTime_);
		}

		public void Deserialize(java.io.InputStream stream)
		{
			this.gender_	=	StreamUtil.ReadByte(stream);
			this.head_		=	StreamUtil.ReadShort(stream);
			this.career_	=	StreamUtil.ReadShort(stream);
			this.skillGauge_	=	StreamUtil.ReadFloat(stream);
			this.skillTime_	=	StreamUtil.ReadLong(stream);
		}

		// 対戦相手に見せる姿
		public void SerializeUpload(java.io.OutputStream os)
		{
			// The code byte comes first, so DeserializeUpload throws on any other value before
			// reading the rest.
			StreamUtil.WriteByte(os, UPLOAD_CODE);
			StreamUtil.WriteByte(os, (sbyte)this.gender_);
			StreamUtil.WriteShort(os, (short)this.head_);
			StreamUtil.WriteShort(os, (short)this.career_);
		}

		public void DeserializeUpload(java.io.InputStream stream)
		{
			int uploadCode = StreamUtil.ReadByte(stream);
			if (uploadCode != UPLOAD_CODE)
			{
				throw new System.Exception("ｵｰﾅｰのﾃﾞｰﾀｺｰﾄﾞが不正:" + uploadCode);
			}
			this.gender_	=	StreamUtil.ReadByte(stream);
			this.head_		=	StreamUtil.ReadShort(stream);
			this.career_	=	StreamUtil.ReadShort(stream);
		}
	}
}
