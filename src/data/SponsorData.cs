/*
 * Holds one sponsor's definition from a tab-separated row and its per-game state: found or
 * contracted, satisfaction, weekly attention and rewards received. NewGame resets all of it and
 * finds the sponsor immediately if the init flag is set. Find turns an unfound sponsor into a
 * candidate, runs its find script and posts a popup. CheckEnable blocks a contract while another
 * contracted sponsor shares the business, and pay and reward thresholds come from pay_, attention_
 * and rewardsGet_.
 */
namespace data
{
	using AppData      = main.AppData;
	using MyFormBase   = main.MyFormBase;
	using JInteger     = java.lang.JInteger;
	using InputStream  = java.io.InputStream;
	using OutputStream = java.io.OutputStream;
	using StreamUtil   = kairo.unity.util.StreamUtil;
	using StringUtil   = kairo.unity.util.StringUtil;

	/** スポンサー */
	public class SponsorData : BaseData
	{
		public const int FLAG_INIT_FIND = (1 << 0);

		public const int STATE_UNFINDED = 0;
		public const int STATE_FINDED   = 1;
		public const int STATE_CONTRACT = 2;

		public const int BENEFIT_ITEM  = 2;

		/** 業種 */
		public static readonly string[] BUSINESS_CATEGORY = { "汽车", "食品", "电器", "金融", "服装" };

		/** スポンサー料の支払日（曜日、日曜=1） */
		public static readonly int[] SPONSOR_DAY = { 2 };

		private static AppData apdat_;

		public string	name_;
		/** 担当者の役職 */
		public string	post_;
		public int		business_;
		public int		icon_;
		/** 担当者のキャラ */
		public int		character_;
		/** 契約に必要な事務所の規模 */
		public int		officeLevel_;
		/** 基本スポンサー料 */
		public int		pay_;
		public int		benefitType_;
		public int		benefitContents_;
		public int		benefitValue_;
		/** 評価が満たされるたびにもらえる品 {アイテムID, 数} */
		public int[][]	rewards_;
		public int[][]	findsScript_;
		public int[][]	bonusScript_;
		public string	explain_;

		public int		state_;
		public bool		new_;
		/** 活動評価 */
		public int		satisfaction_;
		/** 今週の注目度 */
		public int		attention_;
		public int		rewardsGet_;
		/** 契約変更できない */
		public bool		cancelLock_;

		public SponsorData(int id, string src)
		{
			id_ = id;
			Load(src);
		}

		public void Load(string src)
		{
			if (apdat_ == null) { apdat_ = AppData.GetInstance(); }

			int pp = 0;
			string[] tmp = StringUtil.Split(src, "\t");

			id_					= JInteger.ParseInt(tmp[pp++]);
			name_				= tmp[pp++];
			post_				= tmp[pp++];
			business_			= JInteger.ParseInt(tmp[pp++]);
			icon_				= JInteger.ParseInt(tmp[pp++]);
			character_			= JInteger.ParseInt(tmp[pp++]);
			officeLevel_		= JInteger.ParseInt(tmp[pp++]);
			pay_				= JInteger.ParseInt(tmp[pp++]);
			benefitType_		= JInteger.ParseInt(tmp[pp++]);
			benefitContents_	= JInteger.ParseInt(tmp[pp++]);
			benefitValue_		= JInteger.ParseInt(tmp[pp++]);
			// rewards_ goes straight to GetInt2Array, while both script columns use ReadScript,
			// which also accepts blank text.
			rewards_			= AppData.GetInt2Array(tmp[pp++]);
			findsScript_		= EventData.ReadScript(tmp[pp++]);
			bonusScript_		= EventData.ReadScript(tmp[pp++]);
			explain_			= tmp[pp++];
			flag_				= JInteger.ParseInt(tmp[pp++]);
		}

		public override void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
			satisfaction_ = 0;
			attention_ = 0;
			rewardsGet_ = 0;
			cancelLock_ = false;
			if (Check(FLAG_INIT_FIND))
			{
				ChangeState(STATE_FINDED);
			}
		}

		public void ChangeState(int state)
		{
			if (state_ == STATE_UNFINDED && state == STATE_FINDED)
			{
				new_ = true;
			}
			state_ = state;
		}

		public override void Serialize(OutputStream os)
		{
			// The order must match Deserialize; state_ is stored as a byte and rewardsGet_ as a
			// short.
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, satisfaction_);
			StreamUtil.WriteInt(os, attention_);
			StreamUtil.WriteShort(os, (short)rewardsGet_);
			StreamUtil.WriteBoolean(os, cancelLock_);
		}

		public override void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			satisfaction_ = StreamUtil.ReadInt(stream);
			attention_ = StreamUtil.ReadInt(stream);
			rewardsGet_ = StreamUtil.ReadShort(stream);
			cancelLock_ = StreamUtil.ReadBoolean(stream);
		}

		/** 紹介される（契約できるようになる） */
		public form.SubForm Find()
		{
			if (state_ != STATE_UNFINDED)
			{
				return null;
			}
			ChangeState(STATE_FINDED);
			// The find script runs before the popup, with name_ passed along.
			apdat_.ExecuteScript(findsScript_, true, name_, null, 0);
			apdat_.AddPopupMessage(0, MyFormBase.LT("<0>成为了赞助商候补。", name_));
			return null;
		}

		/** 同じ業種のスポンサーとは同時に契約できない */
		public bool CheckEnable()
		{
			foreach (SponsorData sponsor in apdat_.sponsorData_)
			{
				// A sponsor blocks this one only if it is contracted and shares business_; this
				// sponsor itself is skipped, so its own contract never blocks it.
				if (sponsor != null && sponsor != this && sponsor.state_ == STATE_CONTRACT && sponsor.business_ == business_)
				{
					return false;
				}
			}
			return true;
		}

		/** 契約の難しさ（事務所の規模） */
		public int GetHope()
		{
			return officeLevel_;
		}

		public int GetBasePay()
		{
			return pay_;
		}

		/** 注目度による追加のスポンサー料 */
		public int GetBonusPay()
		{
			// Attention is capped at 100, and the result is rounded down to a multiple of 10, so
			// pay_ 1234 at attention 37 gives 45658/100 = 456, which becomes 450.
			return AppData.ClampMax(attention_, 100) * pay_ / 100 / 10 * 10;
		}

		public int GetTotalPay()
		{
			return GetBasePay() + GetBonusPay();
		}

		/** 次の品をもらえる活動評価 */
		public int GetSatisfactionMax()
		{
			// The threshold rises by 50 per reward received: 100, then 150, then 200.
			return 100 + rewardsGet_ * 50;
		}

		/** 契約特典の説明、特典なしならnull */
		public string GetBenefitExplain()
		{
			// Only BENEFIT_ITEM produces text; the item name and count text are joined with a tab
			// into one argument.
			if (benefitType_ == BENEFIT_ITEM)
			{
				ItemData item = apdat_.itemData_[benefitContents_];
				return MyFormBase.LT("<0>补充到<1>", item.name_ + "\t" + item.GetNumText(benefitValue_));
			}
			return null;
		}
	}
}
