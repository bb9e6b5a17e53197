/*
 * Runs the factory screen of the game. state_ picks the mode: factory, build, road, destruct,
 * replace, or moving to and back from races. ChangeState and the Mode methods switch it and reset
 * frame_ and the soft labels. Each _update step advances game time: scripts, events, sponsor
 * payments and contracts, group work, repair and the walkers on the map, then it settles the
 * pending car-status gains. The cursor is held in cells and the camera in draw pixels; key and
 * touch input move the cursor, and GetBuildPossible checks a site before BuildRun changes the map
 * and autosaves. Drawing clips the map to the band below the header, then adds the header and,
 * when this form is on top, the info bar and panels.
 */
using System;
using System.Collections.Generic;
using data;
using game;
using game.map;
using game.ui;
using java.lang;
using kairo.unity.form;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using cfg_ = cfg.MyConfig;

namespace form
{
	/// <summary>
	/// 工場画面：状態、カーソルとカメラ、建設・道路・撤去・移設の各モード、時間の進行、描画。
	/// state_ 0 起動処理、1 工場、3 レースへ移動、5 レースから戻った直後、6 建設、7 道路、8 撤去、9 移設
	/// </summary>
	public partial class GameForm : MyFormBase, JRunnable
	{
		//region 定数
		public static int VIEW_X = 0;
		public static int VIEW_Y = 20;
		/// <summary>
		/// Init recomputes this as the configured screen height minus VIEW_Y minus 20; a screen 240
		/// high gives 200.
		/// </summary>
		public static int VIEW_H = 200;
		public const int BOTTOM_INFO_BAR_MAX = 60;
		public const int DLGID_BUILD = 101;
		public const int DLGID_TESTLIMIT = 102;

		private const int TOUCH_MAP = 60;
		private const int TOUCH_FACTORY_INFO = 61;
		private const int PASSER_MAX = 5;
		private const int PASSERS = 5;	// 通行人の apdat_.humans_ の番号（0..3 は班、4 はﾁﾝﾄﾞﾝ屋）
		private const int MEMBER_SPACE = 8;
		/// <summary>
		/// Bit masks passed to Check on map chips and chip models.
		/// </summary>
		private const int FLAG_BUILDING = 64;
		private const int FLAG_ROAD = 2097152;

		/// <summary>
		/// Result codes of GetBuildPossible. Only REASON_OK allows building; the others select a
		/// text in GetBuildImpossibleExplain.
		/// </summary>
		private const int REASON_OK = 0;
		private const int REASON_OUTSIDE = 1;
		private const int REASON_OCCUPIED = 2;
		private const int REASON_NO_BUILDING = 3;
		private const int REASON_FACTORY = 4;
		//endregion

		/// 工場の中のもの（GetRoomObject / GetSelectObject）：4 倉庫、8 ﾁﾝﾄﾞﾝ屋
		public class RoomObject
		{
			public int type_;
			public Building building_;
			public Human human_;

			public RoomObject(int type, Building building, Human human)
			{
				type_ = type;
				building_ = building;
				human_ = human;
			}
		}

		public int state_;
		public int frame_;
		private int startFrame_;
		private int eventWait_;
		private int errFunc_;
		private int errLine_;
		private long loginNewsDate_;
		private bool initialMatchUpdate_;
		private int lastCheckRank_ = -1;
		private int[] lastCheckTechnology_;
		private bool playChime_;
		private int wayCheckTime_;
		private int pullFactoryInfoFrame_;
		private bool pullFactoryInfo_;

		private SubForm menu_;
		public PopupPanel popupPanel_;
		public ShopPanel shopPanel_;
		public bool ReserveAutoSave;

		// 建設
		private int buildNo_ = -1;
		/// <summary>
		/// Orientation frame of the model being placed. RotateBuildModel cycles it, and ReplaceMode
		/// copies it from the picked building.
		/// </summary>
		private int buildFrame_;
		/// <summary>
		/// While true, AutoRotateBuilde leaves buildFrame_ alone; the shown code only ever sets it
		/// false.
		/// </summary>
		private bool buildRotate_;
		public int buildEffectWait_;
		private int buildEffectX_;
		private int buildEffectY_;
		/// <summary>
		/// A start of -1 means no road start point has been chosen, so GetBuildRoadList returns
		/// only the cursor cell.
		/// </summary>
		private int buildRoadStartX_ = -1;
		private int buildRoadStartY_ = -1;
		private int destructRoadModel_ = -1;
		/// <summary>
		/// Origin cell of the building being moved in state 9; -1 while none has been picked.
		/// </summary>
		private int replaceFromX_ = -1;
		private int replaceFromY_ = -1;
		private int extentionKind_;

		// カーソルとカメラ（カーソルはマスの位置、カメラは描画座標）
		private int cursorX_;
		/// <summary>
		/// The cursor is in map cells and is clamped to the map in MoveCursor. The camera is a
		/// pixel offset subtracted from chip draw positions when drawing.
		/// </summary>
		private int cursorY_;
		private int camX_;
		private int camY_;

		// 車のステータス表示（グループ別：ニトロ、加速、コーナー）
		public int[][] showCarStatus_;
		/// <summary>
		/// Pending gain per group and stat. After the frame counter passes 60 in _update, the gain
		/// is added to showCarStatus_ and both are cleared.
		/// </summary>
		public int[][] showCarStatusAdd_;
		public int[][] showCarStatusFrame_;

		/// <summary>
		/// Rebuilt by UpdateFactoryObjects: type 4 for store buildings, type 8 for walkers in
		/// humans_[4].
		/// </summary>
		private List<RoomObject> roomObjects_ = new List<RoomObject>();

		// 通信
		private JThread th_;
		private object thExp_;
		private int thState_;
		private int thMode_;
		private object thResult_;

		public GameForm() : base(3)
		{
			popupPanel_ = new PopupPanel();
			shopPanel_ = new ShopPanel();
		}

		public override string ToString()
		{
			return "GameForm:" + state_;
		}

		//region フォーム
		public override bool Init()
		{
			base.Init();
			VIEW_H = cfg_.GAMESCREEN_HEIGHT - VIEW_Y - 20;
			if (menu_ == null)
				menu_ = new SubForm(SubForm.TYPE_MAIN_MENU);
			// Clamped to at least 1, so the status arrays keep one row even when there are no
			// groups.
			int groups = AppData.ClampMin(apdat_.groups_.Length, 1);
			// The arrays are reallocated only when the group count changes, so pending gains
			// survive re-entering the form otherwise.
			if (showCarStatus_ == null || showCarStatus_.Length != groups)
			{
				showCarStatus_ = java.util.JTool.MakeArray<int[][]>(new int[] { groups, 3 });
				showCarStatusAdd_ = java.util.JTool.MakeArray<int[][]>(new int[] { groups, 3 });
				showCarStatusFrame_ = java.util.JTool.MakeArray<int[][]>(new int[] { groups, 3 });
			}
			startFrame_ = 0;
			frame_ = 0;
			if (apdat_.mapFactory_ != null)
			{
				// Cursor, camera and room objects all read the factory map, so they are set only
				// when one exists.
				ResetCursor();
				ResetCamera();
				UpdateFactoryObjects();
				// 班の人（新しいゲーム・続きから・レースの後は誰もいない）
				foreach (Group group in apdat_.groups_)
					if (apdat_.humans_[group.id_].Size() == 0)
						apdat_.ResetRoomObjects(group.id_);
			}
			if (state_ >= 6)
				SetStateSoftLabel(state_);	// 建設・道路・撤去・移設のモードへ（メニューを閉じて戻った）
			else if (state_ != 0)
				ChangeState(5);	// レースなどから戻った
			else
				SetSoftLabel(-1, -1, -1, -1);
			return true;
		}

		public override bool Resume()
		{
			// Only the factory and the four edit modes restore their soft labels here.
			if (state_ == 1 || state_ >= 6)
				SetStateSoftLabel(state_);
			return base.Resume();
		}

		public override bool Update()
		{
			startFrame_++;
			// The save waits while another form is on top; the flag stays set until a later Update
			// finds this form on top.
			if (ReserveAutoSave && apdat_.IsTopForm(this))
			{
				ReserveAutoSave = false;
				apdat_.AutoSave();
			}
			return _update();
		}

		public override bool OnTouchEvent(TouchEvent e)
		{
			// Each handler returns false once it has consumed the touch. The info bar therefore
			// comes first, then the shop, then popups, and only then the map.
			if (!OnTouchFactoryInfo(e))
				return false;
			if (!OnTouchShopPanel(e))
				return false;
			if (!popupPanel_.OnTouchEvent(e))
				return false;
			if (e.component != null && e.component.id == TOUCH_MAP && apdat_.mapFactory_ != null)
			{
				// 触れた所に一番近いマスへカーソルを移す
				int[] cell = GetCellAt(e.x + camX_, e.y - VIEW_Y + camY_);
				if (cell != null)
				{
					cursorX_ = cell[0];
					cursorY_ = cell[1];
				}
			}
			return true;
		}

		public bool OnTouchFactoryInfo(TouchEvent e)
		{
			if (e.component == null || e.component.id != TOUCH_FACTORY_INFO || e.type != TouchEvent.TYPE_CLICK)
				return true;
			// The flag only sets the direction; DrawFactoryInfo slides pullFactoryInfoFrame_
			// toward 3 or back to 0.
			pullFactoryInfo_ = !pullFactoryInfo_;
			return false;
		}

		public bool OnTouchShopPanel(TouchEvent e)
		{
			return shopPanel_.OnTouchEvent(e);
		}

		private void SetStateSoftLabel(int state)
		{
			// Build (6) and replace (9) share one set of labels. States without a case, such as 0,
			// 3 and 5, pass -1 to all four slots.
			switch (state)
			{
				case 1:	SetSoftLabel(8, 34, 25, -1); break;
				case 6:
				case 9:	SetSoftLabel(3, 28, -1, -1); break;
				case 7:	SetSoftLabel(3, 24, -1, -1); break;
				case 8:	SetSoftLabel(3, -1, -1, -1); break;
				default: SetSoftLabel(-1, -1, -1, -1); break;
			}
		}

		public void ChangeState(int state)
		{
			// Going back to the factory drops any pending build, road start or replace source, and
			// removes the guidance popups posted with id 100.
			if (state == 1)
			{
				buildNo_ = -1;
				buildRoadStartX_ = -1;
				buildRoadStartY_ = -1;
				replaceFromX_ = -1;
				replaceFromY_ = -1;
				apdat_.RemovePopupMessages(100);
			}
			// frame_ restarts at 0 on every change, so per-state frame counts begin fresh.
			state_ = state;
			frame_ = 0;
			SetStateSoftLabel(state);
		}
		//endregion

		//region 時間の進行
		/// 1 回分のゲームの進行（時間加速中は 1 フレームに数回）
		private void _update(int cnt)
		{
			// now is read once and reused by ProgressRepair for this step.
			long now = AppData.GetTimeMillis();
			// cnt 0 is the first step of a frame. Later steps in the same frame skip the frame
			// counter, scripts, events, sponsor and contract checks, and spawning passers.
			if (cnt == 0)
				frame_ = (frame_ + 1) % int.MaxValue;
			// 遅れて動くスクリプトと、時期の来たイベント
			if (cnt == 0 && apdat_.IsTopForm(this))
				apdat_.UpdateDelayScripts();
			// Timing events are checked once every 600 loops, only on a frame's first step.
			if (cnt == 0 && loopCounter_ % 600 == 0)
				apdat_.CheckTimingEvents(0);
			if (cnt == 0 && state_ == 1 && apdat_.IsTopForm(this))
				CheckSponsorPay();
			if (cnt == 0 && state_ == 1 && apdat_.IsTopForm(this))
				CheckContracts();
			// tick is true here, so groups get their completion popup and no 10-second shortcut.
			foreach (Group group in apdat_.groups_)
			{
				if (group != null)
					ProgressGroupWork(group, true);
			}
			// Adding cnt keeps repair on every 30th step during acceleration; loopCounter_ 28 with
			// cnt 2 gives 30 and runs it.
			if ((loopCounter_ + cnt) % 30 == 0)
				ProgressRepair(now);

			// 通行人とﾁﾝﾄﾞﾝ屋
			if (cnt == 0)
				Appear();
			UpdateChindon();
			// Humans whose Update returns false are collected here and removed after the pass.
			List<Human> leave = new List<Human>();
			for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--)
			{
				Human h = (Human)apdat_.allHumans_.ElementAt(j);
				if (!h.Update(1))
					leave.Add(h);
			}
			foreach (Human h in leave)
				RemoveHuman(h);
			// Break and movement run as separate passes, so every human finishes one phase before
			// any starts the next.
			for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--)
				((Human)apdat_.allHumans_.ElementAt(j)).UpdateBreak(1);
			for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--)
			{
				Human h = (Human)apdat_.allHumans_.ElementAt(j);
				h.UpdateMove(1);
				h.RecordPosition();
			}

			if (buildEffectWait_ > 0)
				buildEffectWait_--;
			if (eventWait_ > 0)
				eventWait_--;
			// A pending gain is applied on the 61st counted frame. With Add 5 and Frame 0,
			// showCarStatus_ rises by 5 when Frame reaches 61, and both reset to 0.
			for (int i = 0; i < showCarStatusFrame_.Length; i++)
				for (int s = 0; s < showCarStatusFrame_[i].Length; s++)
				{
					if (showCarStatusAdd_[i][s] == 0)
						continue;
					showCarStatusFrame_[i][s]++;
					if (showCarStatusFrame_[i][s] > 60)
					{
						showCarStatus_[i][s] += showCarStatusAdd_[i][s];
						showCarStatusAdd_[i][s] = 0;
						showCarStatusFrame_[i][s] = 0;
					}
				}
		}

		/// グループの作業を経過時間だけ進める。tick が偽（バックグラウンド）なら残り 10 秒以下の作業は完成させる。
		/// 作業が終わっている（手が空いている）なら真。
		public bool ProgressGroupWork(Group group, bool tick)
		{
			// Keeping mecLastTime_ at now while idle means the next job counts time only from its
			// start.
			if (group.mecWork_ == 0)
			{
				group.mecLastTime_ = AppData.GetTimeMillis();	// 手の空いていた時間で修理 (ProgressRepair) は進まない
				return true;
			}
			if (group.mecWork_ == 3)	// 修理は ProgressRepair が進める
				return false;
			long now = AppData.GetTimeMillis();
			// With no previous time the step counts 0 ms. A clock that moved backwards is clamped
			// to 0.
			long time = group.mecLastTime_ > 0 ? AppData.ClampMin(now - group.mecLastTime_, 0) : 0;
			// With 15 s left and 6 s elapsed, 15 ≤ 16, so 10 s is added and the 16 s step finishes
			// the job.
			if (!tick && group.GetMecWorkRemainTime() <= time + 10 * 1000)
				time += 10 * 1000;
			group.mecLastTime_ = now;
			// Thirds of development reached before this step: mecTime_ 40 of 120 gives 1. Other
			// work uses 2, which skips the selection loop.
			int phase = group.mecWork_ == 1 && group.mecMaxTime_ > 0 ? group.mecTime_ * 3 / group.mecMaxTime_ : 2;
			bool done = group.ProgressWork(time);
			// 開発の 1/3・2/3 を越えたら（閉じている間に越えた分も）風洞実験・試走の担当者選び（設計は開発を始めるときに済んでいる）
			for (; !done && phase < 2 && group.mecTime_ * 3 / group.mecMaxTime_ > phase; phase++)
			{
				SubForm sub = new SubForm(phase == 0 ? SubForm.TYPE_EXPERIMENTER_SELECT : SubForm.TYPE_TESTER_SELECT);
				sub.group_ = group;
				sub.car_ = group.car_;
				sub.carData_ = group.car_.GetData();
				sub.drive_ = group.car_.GetDrive();
				sub.kit_ = group.car_.devKit_;
				apdat_.Push(sub);
			}
			if (done)
			{
				// Finished work resets that group's room humans.
				apdat_.ResetRoomObjects(group.id_);
				if (tick)
					apdat_.AddPopupMessage(0, LT("<co=0000c8><0></co>的工作完成了。", group.GetName()));
			}
			return done;
		}

		/// ドライバーの契約：残り日数 (contract_) は contractLastCheckTime_ から一日ごとに減り、切れたら続約か解約を選ぶ画面を開く。
		private void CheckContracts()
		{
			long now = AppData.GetTimeMillis();
			foreach (Character chara in apdat_.characters_)
			{
				// Only team-0 drivers with a recorded check time are counted.
				if (chara == null || chara.GetTeamId() != 0 || !chara.Check(Character.FLAG_DRIVER) || chara.contractLastCheckTime_ == 0)
					continue;
				// Whole days are used up one at a time. After 2.5 days with contract 5, contract
				// becomes 3 and the check time moves 2 days forward, keeping the half day.
				for (; chara.contract_ > 0 && now - chara.contractLastCheckTime_ >= AppData.MILLISPERDAY; chara.contract_--)
					chara.contractLastCheckTime_ += AppData.MILLISPERDAY;
				if (chara.contract_ <= 0)
				{
					SubForm sub = new SubForm(SubForm.TYPE_RECONTRACT);
					sub.list1_ = new int[] { chara.id_ };
					base.Push(sub);
					// Returns after the first expired driver, so each call opens at most one
					// recontract screen.
					return;
				}
			}
		}

		/// スポンサー料：前回の支払いから支払日（SponsorData.SPONSOR_DAY の曜日）を越えたら、契約中のスポンサーの支払い画面を開く。
		/// 支払った時刻は save_.lngs[23]（契約がない間は今に合わせ、契約後の最初の支払日から払う）。
		private void CheckSponsorPay()
		{
			long now = AppData.GetTimeMillis();
			long last = apdat_.save_.lngs[23];
			// With no stamp or no contracts, the stamp just tracks now, so days spent without a
			// contract never lead to a payment.
			if (last == 0 || apdat_.GetContractSponsors().Length == 0)
			{
				apdat_.save_.lngs[23] = now;
				return;
			}
			int[] today = apdat_.GetCalendar(now, false);
			// Scans the seven days after the last payment. Dates compare as year*10000 + month*100
			// + day, so integer order matches date order, and the scan stops at the first day
			// after today.
			for (int k = 1; k <= 7; k++)
			{
				int[] cal = apdat_.GetCalendar(last + k * 24L * 60 * 60 * 1000, false);
				if (cal[0] * 10000 + cal[1] * 100 + cal[2] > today[0] * 10000 + today[1] * 100 + today[2])
					return;
				if (Array.IndexOf(SponsorData.SPONSOR_DAY, cal[3] + 1) >= 0)
				{
					// The stamp moves to now, not to the pay day, before the payment screen opens.
					apdat_.save_.lngs[23] = now;
					base.Push(new SubForm(SubForm.TYPE_SPONSOR_PAY));
					return;
				}
			}
		}

		/// 連続して起動した日数を数える（日付が変わって最初の起動で）
		public void UpdateBootDays()
		{
			long now = AppData.GetTimeMillis();
			int[] today = apdat_.GetCalendar(now, false);
			// A stored 0 means no boot has been recorded yet. That case starts the streak at 1 and
			// gives no bonus.
			bool first = apdat_.save_.lngs[19] == 0;
			if (!first)
			{
				int[] last = apdat_.GetCalendar(apdat_.save_.lngs[19], false);
				// A second boot on the same day returns before saving, so the bonus is granted at
				// most once per day.
				if (last[0] == today[0] && last[1] == today[1] && last[2] == today[2])
					return;
				// 連続起動日数 (save_.ints[77]): 前回が昨日なら続く、空いたら 1 から
				int[] yesterday = apdat_.GetCalendar(now - AppData.MILLISPERDAY, false);
				if (last[0] == yesterday[0] && last[1] == yesterday[1] && last[2] == yesterday[2])
					apdat_.save_.ints[77]++;
				else
					apdat_.save_.ints[77] = 1;
			}
			else
				apdat_.save_.ints[77] = 1;
			// The stamp is updated and saved before the bonus screen is pushed.
			apdat_.save_.lngs[19] = now;
			apdat_.AutoSave();
			// ログインボーナス (日付が変わった)
			if (!first)
				base.Push(new SubForm(SubForm.TYPE_LOGIN_BONUS));
		}

		/// 工場の中のものと建物の進行（建設・生産）、倉庫
		private void UpdateFactoryObjects()
		{
			// Rebuilt from scratch on each call. The map and the store update only when frame_ is
			// a multiple of 30, which includes the call from Init with frame_ 0.
			roomObjects_.Clear();
			if (apdat_.mapFactory_ != null && frame_ % 30 == 0)
				apdat_.mapFactory_.Update();
			if (apdat_.mapFactory_ != null && apdat_.mapFactory_.buildings_ != null)
			{
				for (int i = 0; i < apdat_.mapFactory_.buildings_.Size(); i++)
				{
					Building b = (Building)apdat_.mapFactory_.buildings_.ElementAt(i);
					if (b.model_ != null && b.model_.id_ == Store.MODEL_STORE)
						roomObjects_.Add(new RoomObject(4, b, null));
				}
			}
			for (int i = 0; i < apdat_.humans_[4].Size(); i++)
				roomObjects_.Add(new RoomObject(8, null, (Human)apdat_.humans_[4].ElementAt(i)));
			if (frame_ % 30 == 0)
				Store.GetInstance().Update();
		}

		public RoomObject GetRoomObject(int type)
		{
			foreach (RoomObject obj in roomObjects_)
				if (obj.type_ == type)
					return obj;
			return null;
		}

		/// カーソルの下にあるもの（ﾁﾝﾄﾞﾝ屋はカーソルのマスの近くを歩いていれば）
		public RoomObject GetSelectObject()
		{
			MapChipF chip = GetCursorChip();
			if (chip == null)
				return null;
			// A walker within 16 pixels of the cursor chip on both axes takes priority over the
			// building on that chip.
			foreach (RoomObject obj in roomObjects_)
				if (obj.human_ != null && System.Math.Abs(obj.human_.x_ - chip.GetDrawX()) <= 16 && System.Math.Abs(obj.human_.y_ - chip.GetDrawY()) <= 16)
					return obj;
			Building b = chip.GetBuilding();
			foreach (RoomObject obj in roomObjects_)
				if (obj.building_ != null && obj.building_ == b)
					return obj;
			return null;
		}

		/// 通行人を出す
		public void Appear()
		{
			// While fewer than PASSER_MAX passers walk, each call spawns one with a 1-in-200
			// chance.
			if (apdat_.mapFactory_ == null || apdat_.humans_[PASSERS].Size() >= PASSER_MAX || Util.Random(200) != 0)
				return;
			if (apdat_.characters_ == null || apdat_.characters_.Length == 0)
				return;
			// The character shown is picked at random from all characters.
			Human h = new Human(Human.TYPE_CHARA, Util.Random(apdat_.characters_.Length));
			h.belong_ = PASSERS;
			SetPasserRoute(h);
			h.leave_ = true;
			apdat_.humans_[PASSERS].AddElement(h);
			apdat_.allHumans_.AddElement(h);
		}

		/// ﾁﾝﾄﾞﾝ屋を呼ぶ（もういれば偽）：先頭（chindonNumber_ 0、GetChindonTrack）と二人が一列に工場の前の道を練り歩く
		public bool AppearChindon()
		{
			if (apdat_.humans_[4].Size() > 0 || apdat_.characters_ == null || apdat_.characters_.Length == 0)
				return false;
			for (int n = 0; n < CHINDON_MEMBERS; n++)
			{
				Human h = new Human(Human.TYPE_CHARA, 0);
				h.belong_ = 4;
				h.chindonNumber_ = n;
				SetPasserRoute(h);
				// With spacing 12, members start at x, x-12 and x-24 on the passer start point.
				h.x_ -= n * CHINDON_SPACE;	// 先頭の後ろに並ぶ
				apdat_.humans_[4].AddElement(h);
				apdat_.allHumans_.AddElement(h);
			}
			apdat_.save_.ints[137] = 1;	// 町にいる（次の起動でもまた来る）
			UpdateFactoryObjects();
			return true;
		}

		private const int CHINDON_MEMBERS = 3;
		private const int CHINDON_SPACE = 12;

		/// ﾁﾝﾄﾞﾝ屋：道の端に着いたら折り返す。CM が終わっていれば（chindonCmEnd_）そのまま去る。
		private void UpdateChindon()
		{
			Map map = apdat_.mapFactory_;
			for (int i = 0; i < apdat_.humans_[4].Size(); i++)
			{
				Human h = (Human)apdat_.humans_[4].ElementAt(i);
				// Only members with no route left and not leaving get a new target.
				if (h.route_.Count > 0 || h.leave_)
					continue;
				if (h.chindonCmEnd_)
				{
					h.leave_ = true;
					continue;
				}
				if (map == null || map.GetWidthNum() <= 0 || map.GetHeightNum() <= 0)
					continue;
				int row = map.GetHeightNum() - 1;
				MapChip left = map.mapchips_[row][0][0];
				MapChip right = map.mapchips_[row][map.GetWidthNum() - 1][0];
				// The target is whichever road end is farther away. A member nearer the right end
				// turns back toward the left.
				MapChip to = System.Math.Abs(h.x_ - right.GetDrawX()) < System.Math.Abs(h.x_ - left.GetDrawX()) ? left : right;
				h.route_.Add(new float[] { to.GetDrawX(), to.GetDrawY() });
			}
			// Once every member has been removed, the saved flag is cleared.
			if (apdat_.humans_[4].Size() == 0 && apdat_.save_.ints[137] == 1)
				apdat_.save_.ints[137] = 0;	// 去った
		}

		public void RemoveHuman(Human h)
		{
			apdat_.allHumans_.Remove(h);
			// The bounds check lets humans whose belong_ lies outside humans_ be dropped from
			// allHumans_ alone.
			if (0 <= h.belong_ && h.belong_ < apdat_.humans_.Length)
				apdat_.humans_[h.belong_].Remove(h);
		}

		/// 班の人：工場の入口（建物の最初のマス）から工場の中の班のマスへ歩き、そこに立つ（n 人目は横にずれる）
		public void SetMemberRoute(Human h, int n)
		{
			Building factory = apdat_.mapFactory_ == null ? null : apdat_.mapFactory_.GetFactoryChip();
			if (factory == null)
				return;
			MapChipF[][] cells = factory.mapchips_;
			MapChipF from = cells[0][0];
			// Stands on the factory's last row, in the column belong_ modulo the row width; width
			// 3 and group 4 give column 1.
			MapChipF to = cells[cells.Length - 1][h.belong_ % cells[0].Length];
			h.x_ = from.GetDrawX();
			h.y_ = from.GetDrawY();
			h.route_.Clear();
			// The n-th member is offset 8 pixels to the right per index.
			h.route_.Add(new float[] { to.GetDrawX() + n * MEMBER_SPACE, to.GetDrawY() });
		}

		/// 工場の前の道を左端から右端へ歩く
		private void SetPasserRoute(Human h)
		{
			Map map = apdat_.mapFactory_;
			if (map == null || map.GetWidthNum() <= 0 || map.GetHeightNum() <= 0)
				return;
			int row = map.GetHeightNum() - 1;
			MapChip from = map.mapchips_[row][0][0];
			MapChip to = map.mapchips_[row][map.GetWidthNum() - 1][0];
			h.x_ = from.GetDrawX();
			h.y_ = from.GetDrawY();
			h.route_.Clear();
			h.route_.Add(new float[] { to.GetDrawX(), to.GetDrawY() });
		}
		//endregion

		//region 各モード
		/// レースの出場：レース画面へ移る
		public void TransportMode()
		{
			// ints[24] holds the entry chosen in ProgramMode; -1 means none, so nothing happens.
			if (apdat_.save_.ints[24] == -1)
				return;
			ChangeState(3);
			apdat_.AutoSave();
			formMan_.ChangeCurrentForm(apdat_.frmRace_, false);
		}

		/// 大奖赛の途中なら次のレースの出発準備（決まれば dialogId_ 100 で TransportMode）、でなければ出場できるレースの一覧
		public void ProgramMode()
		{
			// ints[23] is the running tournament entry; -1 means none, so the entry list opens.
			if (apdat_.save_.ints[23] == -1)
			{
				Push(new SubForm(SubForm.TYPE_ENTRY_LIST));
				return;
			}
			EntryData entry = apdat_.entryData_[apdat_.save_.ints[23]];
			// Wait = the next circuit's interval minus time since the last race. With 3600000 and
			// 1000000 elapsed, 2600000 ms remain. Once every circuit is done, rest is 0.
			long rest = entry.nextCircuit_ < entry.circuits_.Length ? entry.circuits_[entry.nextCircuit_][4] - (AppData.GetTimeMillis() - entry.lastRaceTime_) : 0;
			if (rest > 0)
			{
				Push(SubForm.MakeDialog(LT("距下一战还有<0>。", AppData.GetTimeTextUnit(rest, true, 1, false, ' '))));
				return;
			}
			// The entry is stored before the ready screen opens, so TransportMode can go ahead
			// once dialogId_ 100 is confirmed.
			apdat_.save_.ints[24] = entry.id_;
			dialog_ = new SubForm(SubForm.TYPE_RACE_READY);
			dialog_.dialogId_ = 100;
			Push(dialog_);
		}

		/// 建物の移設（移す建物を選ぶところから）
		public void MovingMode()
		{
			ReplaceMode(null);
		}

		/// 拡張：建てられる施設の一覧を開く
		public void ExtentionMode(int kind)
		{
			extentionKind_ = kind;
			Push(new SubForm(SubForm.TYPE_BUILD_LIST));
		}

		public bool BuildMode(int no)
		{
			return BuildMode(no, true);
		}

		/// 建設モード（道路は道路モード）。init が真ならカーソルを工場の前に置き、案内を出す。
		public bool BuildMode(int no, bool init)
		{
			// Rejects an out-of-range or empty model slot, or a missing map, without changing
			// state.
			if (no < 0 || no >= apdat_.chipModels_.Length || apdat_.chipModels_[no] == null || apdat_.mapFactory_ == null)
				return false;
			ChipModel model = apdat_.chipModels_[no];
			buildNo_ = no;
			buildRotate_ = false;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			if (init)
			{
				buildFrame_ = 0;
				ResetCursor();
			}
			// Road models go to road mode (7); all others to build mode (6).
			state_ = model.Check(FLAG_ROAD) ? 7 : 6;
			frame_ = 0;
			SetStateSoftLabel(state_);
			apdat_.RemovePopupMessages(100);
			// Posted with id 100 so that ChangeState and the other modes can remove it.
			apdat_.AddPopupMessage(0, model.Check(FLAG_ROAD) ? LT("请选择<0>的起点。", model.name_) : LT("请选择建造<0>的位置。", model.name_), 100, 3, SubForm.TYPE_TALENT_MENU, 0);
			return true;
		}

		/// 撤去モード
		public bool DestructMode(bool init)
		{
			if (apdat_.mapFactory_ == null)
				return false;
			buildNo_ = -1;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			destructRoadModel_ = -1;
			if (init)
				ResetCursor();
			state_ = 8;
			frame_ = 0;
			SetStateSoftLabel(state_);
			apdat_.RemovePopupMessages(100);
			apdat_.AddPopupMessage(0, LT("请选择要撤去的设施。"), 100, 3, SubForm.TYPE_TALENT_MENU, 0);
			return true;
		}

		/// 移設モード：chip が null なら移す建物を選ぶ。建物のマスなら、その建物を持ち上げる。
		public bool ReplaceMode(MapChip chip)
		{
			if (apdat_.mapFactory_ == null)
				return false;
			buildRotate_ = false;
			apdat_.RemovePopupMessages(100);
			MapChipF chipF = chip as MapChipF;
			Building building = chipF == null ? null : chipF.GetBuilding();
			if (building == null)
			{
				buildNo_ = -1;
				replaceFromX_ = -1;
				replaceFromY_ = -1;
				apdat_.AddPopupMessage(0, LT("请选择要移动的设施。"), 100, 3, SubForm.TYPE_TALENT_MENU, 0);
			}
			else
			{
				// Uses the building's own origin chip and falls back to the touched chip, so the
				// move starts from the footprint's reference cell.
				MapChipF origin = building.mapchip_ != null ? building.mapchip_ : chipF;
				buildNo_ = building.model_.id_;
				// The moved building keeps its current orientation.
				buildFrame_ = building.frame_;
				replaceFromX_ = origin.GetXi();
				replaceFromY_ = origin.GetYi();
				cursorX_ = replaceFromX_;
				cursorY_ = replaceFromY_;
				apdat_.AddPopupMessage(0, LT("请选择<0>的新位置。", building.GetName()), 100, 3, SubForm.TYPE_TALENT_MENU, 0);
			}
			state_ = 9;
			frame_ = 0;
			SetStateSoftLabel(state_);
			return true;
		}

		public void RotateBuildModel()
		{
			if (buildNo_ < 0)
				return;
			// ClampMin avoids dividing by zero when a model has no frames. With 4 frames, 3 wraps
			// to 0.
			buildFrame_ = (buildFrame_ + 1) % AppData.ClampMin(apdat_.chipModels_[buildNo_].frame_, 1);
		}

		/// 向きを決めていなければ、道につながる向きを選ぶ
		private void AutoRotateBuilde()
		{
			if (buildRotate_ || buildNo_ < 0)
				return;
			MapChip chip = GetCursorChip();
			ChipModel model = apdat_.chipModels_[buildNo_];
			if (chip == null || !model.Check(Building.FLAG_NEED_GATE) || GetBuildPossible(buildNo_, chip.GetXi(), chip.GetYi()) != REASON_OK)
				return;
			// Tries frames from 0 and keeps the first that CheckLink accepts. If none passes, the
			// previous frame is restored.
			int old = buildFrame_;
			for (int f = 0; f < AppData.ClampMin(model.frame_, 1); f++)
			{
				buildFrame_ = f;
				if (CheckLink(chip, model))
					return;
			}
			buildFrame_ = old;
		}

		private void BuildBefore()
		{
			apdat_.RemovePopupMessages(100);
		}

		private void BuildAfter()
		{
			UpdateFactoryObjects();
			apdat_.AutoSave();
		}

		/// カーソルの位置に建てる（移設中なら元の建物を移す）
		private void BuildRun()
		{
			MapChip chip = GetCursorChip();
			if (chip == null || buildNo_ < 0)
				return;
			ChipModel model = apdat_.chipModels_[buildNo_];
			BuildBefore();
			ChipModel.Stock stock = null;
			bool replace = state_ == 9;
			if (replace)
			{
				// The level and name are taken into a Stock before the source is destructed, and
				// the building is then rebuilt at the cursor. No money is subtracted for a move.
				MapChipF from = (MapChipF)apdat_.mapFactory_.mapchips_[replaceFromY_][replaceFromX_][0];
				Building building = from.GetBuilding();
				if (building != null)
					stock = new ChipModel.Stock(building.level_, building.name_);
				apdat_.mapFactory_.Destruct(from, false, true, false);
			}
			else
			{
				// Stocks are used last-in first-out; a stocked copy is used before a fresh one.
				if (model.stocks_.Count > 0)
				{
					stock = model.stocks_[model.stocks_.Count - 1];
					model.stocks_.RemoveAt(model.stocks_.Count - 1);
				}
				apdat_.SubMoney(model.buildCost_, true);
			}
			apdat_.mapFactory_.Build(buildNo_, chip.GetXi(), chip.GetYi(), stock, !replace);
			apdat_.PlaySe(49);
			buildEffectWait_ = 20;
			buildEffectX_ = chip.GetXi();
			buildEffectY_ = chip.GetYi();
			ResetOffscreen();
			BuildAfter();
			// After a move, the mode goes back to picking a building. After a build, it leaves for
			// the factory once money (lngs[0]) can't pay for another.
			if (replace)
				ReplaceMode(null);
			else if (model.buildCost_ > apdat_.save_.lngs[0])
				ChangeState(1);
		}

		public bool IsBuildPossible(int no, int x, int y)
		{
			return GetBuildPossible(no, x, y) == REASON_OK;
		}

		/// 建てられるか：0 建てられる、1 土地の外、2 ふさがっている、3 建物がない（移設の選択）、4 工場の敷地
		private int GetBuildPossible(int no, int x, int y)
		{
			Map map = apdat_.mapFactory_;
			if (map == null || y < 0 || map.GetHeightNum() <= y || x < 0 || map.GetWidthNum() <= x)
				return REASON_OUTSIDE;
			// A negative no means picking a building to move: the cell must be a building chip
			// other than the factory.
			if (no < 0)
			{
				MapChipF target = (MapChipF)map.mapchips_[y][x][0];
				Building b = target.GetBuilding();
				if (!target.Check(FLAG_BUILDING) || b == null || b == map.GetFactoryChip())
					return REASON_NO_BUILDING;
				return REASON_OK;
			}
			ChipModel model = apdat_.chipModels_[no];
			Building from = null;
			if (state_ == 9 && replaceFromX_ != -1)
				from = ((MapChipF)map.mapchips_[replaceFromY_][replaceFromX_][0]).GetBuilding();
			for (int i = 0; i < model.GetHeightNum(); i++)
			{
				for (int j = 0; j < model.GetWidthNum(); j++)
				{
					// (x,y) is the footprint's bottom-right cell. A 2-wide, 3-high model at (5,5)
					// covers x 4..5 and y 3..5.
					int cx = x - (model.GetWidthNum() - 1) + j;
					int cy = y - (model.GetHeightNum() - 1) + i;
					if (cy < 0 || map.GetHeightNum() <= cy || cx < 0 || map.GetWidthNum() <= cx)
						return REASON_OUTSIDE;
					MapChipF c = (MapChipF)map.mapchips_[cy][cx][0];
					// Empty and terrain chips are free, and so are cells of the building being
					// moved.
					if (c.GetModel() == null || c.GetModelId() == Map.MODEL_TERRAIN)
						continue;
					if (from != null && c.GetBuilding() == from)
						continue;
					// The first occupied cell decides the result; a factory cell reports
					// REASON_FACTORY.
					if (c.GetBuilding() != null && c.GetBuilding() == map.GetFactoryChip())
						return REASON_FACTORY;
					return REASON_OCCUPIED;
				}
			}
			return REASON_OK;
		}

		private string GetBuildImpossibleExplain(int reason)
		{
			switch (reason)
			{
				case REASON_OUTSIDE:		return "超出了土地的范围。";
				case REASON_OCCUPIED:		return "那里已经有别的东西了。";
				case REASON_NO_BUILDING:	return "那里没有可以移动的设施。";
				case REASON_FACTORY:		return "工厂的用地内无法建造。";
			}
			return "无法在那里建造。";
		}

		/// 道路の起点からカーソルまで（横、次に縦）のマス
		private java.util.Vector GetBuildRoadList()
		{
			java.util.Vector list = new java.util.Vector();
			int[] cell = GetCurCellLocation();
			if (buildRoadStartX_ == -1)
			{
				list.AddElement(new int[] { cell[0], cell[1] });
				return list;
			}
			Map map = apdat_.mapFactory_;
			int x = buildRoadStartX_;
			int y = buildRoadStartY_;
			// The end is clamped to the map. The path goes horizontally, then vertically, both
			// ends included: (2,3) to (4,1) gives (2,3),(3,3),(4,3),(4,2),(4,1).
			int ex = AppData.Clamp(cell[0], 0, map.GetWidthNum() - 1);
			int ey = AppData.Clamp(cell[1], 0, map.GetHeightNum() - 1);
			list.AddElement(new int[] { x, y });
			while (x != ex)
			{
				x += x < ex ? 1 : -1;
				list.AddElement(new int[] { x, y });
			}
			while (y != ey)
			{
				y += y < ey ? 1 : -1;
				list.AddElement(new int[] { x, y });
			}
			return list;
		}

		private int GetBuildRoadPrice(int no)
		{
			int num = 0;
			java.util.Vector roads = GetBuildRoadList();
			for (int i = 0; i < roads.Size(); i++)
			{
				int[] pos = (int[])roads.ElementAt(i);
				// Only cells that pass the build check are charged, so existing road or blocked
				// cells cost nothing.
				if (IsBuildPossible(no, pos[0], pos[1]))
					num++;
			}
			return num * apdat_.chipModels_[no].buildCost_;
		}

		private int GetDestructRoadPrice(int modelId)
		{
			if (modelId < 0)
				return 0;
			int num = 0;
			int factoryY = apdat_.mapFactory_.GetFactoryChip().mapchips_[0][0].GetYi();
			java.util.Vector roads = GetBuildRoadList();
			for (int i = 0; i < roads.Size(); i++)
			{
				int[] pos = (int[])roads.ElementAt(i);
				ChipModel model = apdat_.mapFactory_.mapchips_[pos[1]][pos[0]][0].GetModel();
				// Only matching road cells at least two rows above the factory's top row are
				// counted; with factoryY 10 that is rows 0 to 8.
				if (model != null && model.id_ == modelId && pos[1] < factoryY - 1)
					num++;
			}
			return num * apdat_.chipModels_[modelId].removalCost_;
		}

		/// 建物の絵の作り置きはしないので、描き直しの指示だけ
		private void ResetOffscreen()
		{
			buildEffectWait_ = AppData.ClampMin(buildEffectWait_, 0);
		}

		/// レース結果のチャートを捨てる
		private void DisposeChart()
		{
			foreach (CircuitData circuit in apdat_.circuitData_)
			{
				if (circuit != null)
					circuit.DisposeChart();
			}
		}
		//endregion

		//region カーソルとカメラ
		private void ResetCursor()
		{
			Map map = apdat_.mapFactory_;
			Building factory = map.GetFactoryChip();
			if (factory != null && factory.mapchips_ != null)
			{
				MapChipF c = factory.mapchips_[factory.mapchips_.Length - 1][0];
				cursorX_ = c.GetXi();
				// One row below the factory's last row, clamped to the map's bottom row.
				cursorY_ = AppData.ClampMax(c.GetYi() + 1, map.GetHeightNum() - 1);
			}
			else
			{
				cursorX_ = map.GetWidthNum() / 2;
				cursorY_ = map.GetHeightNum() / 2;
			}
		}

		/// 方向キーでカーソルを 1 マス動かし、画面の外に出たらカメラを寄せる。工場では決定キーで建物の情報を開く。
		private void MoveCursor()
		{
			Map map = apdat_.mapFactory_;
			if (map == null)
				return;
			// Only one direction moves per frame; left takes priority over right, up and down.
			if (canvas_.CheckKeyRepeat(KEY_LEFT))
				cursorX_--;
			else if (canvas_.CheckKeyRepeat(KEY_RIGHT))
				cursorX_++;
			else if (canvas_.CheckKeyRepeat(KEY_UP))
				cursorY_--;
			else if (canvas_.CheckKeyRepeat(KEY_DOWN))
				cursorY_++;
			cursorX_ = AppData.Clamp(cursorX_, 0, map.GetWidthNum() - 1);
			cursorY_ = AppData.Clamp(cursorY_, 0, map.GetHeightNum() - 1);

			MapChip chip = map.mapchips_[cursorY_][cursorX_][0];
			int sx = chip.GetDrawX() - camX_;
			int sy = chip.GetDrawY() - camY_;
			// When the cursor comes within 20 pixels of an edge, the camera recenters on it.
			if (sx < 20 || GetGameWidth() - 20 < sx || sy < 20 || GetGameHeight() - 20 < sy)
				SetCameraPosition(chip.GetDrawX() - GetGameWidth() / 2, chip.GetDrawY() - GetGameHeight() / 2);

			if (state_ == 1 && canvas_.CheckKeyPulse(KEY_SELECT))
			{
				Building b = ((MapChipF)chip).GetBuilding();
				RoomObject selected = GetSelectObject();
				// A chindon walker near the cursor is chosen before the building under it.
				if (selected != null && selected.type_ == 8)
					base.Push(SubForm.CreateChindon());	// ﾁﾝﾄﾞﾝ屋に話しかける
				else if (b != null)
				{
					SubForm sub = new SubForm(SubForm.TYPE_BUILD_INFO);
					sub.building_ = b;
					sub.mapchip_ = chip;
					base.Push(sub);
				}
			}
		}

		public int[] GetCurCellLocation()
		{
			return new int[] { cursorX_, cursorY_ };
		}

		public MapChipF GetCursorChip()
		{
			Map map = apdat_.mapFactory_;
			if (map == null || cursorY_ < 0 || map.GetHeightNum() <= cursorY_ || cursorX_ < 0 || map.GetWidthNum() <= cursorX_)
				return null;
			return (MapChipF)map.mapchips_[cursorY_][cursorX_][0];
		}

		/// 描画座標に一番近いマス
		private int[] GetCellAt(int x, int y)
		{
			Map map = apdat_.mapFactory_;
			int[] best = null;
			long bestDist = long.MaxValue;
			// Scans every cell and compares squared distances in long. Ties keep the first cell in
			// row order, and an empty map returns null.
			for (int cy = 0; cy < map.GetHeightNum(); cy++)
			{
				for (int cx = 0; cx < map.GetWidthNum(); cx++)
				{
					MapChip c = map.mapchips_[cy][cx][0];
					long dx = c.GetDrawX() - x;
					long dy = c.GetDrawY() - y;
					if (dx * dx + dy * dy < bestDist)
					{
						bestDist = dx * dx + dy * dy;
						best = new int[] { cx, cy };
					}
				}
			}
			return best;
		}

		public void SetCameraPosition(int x, int y)
		{
			camX_ = x;
			camY_ = y;
		}

		public int GetGameWidth()
		{
			return view_.GetGameWidth();
		}

		public int GetGameHeight()
		{
			// The map band height, not the full screen.
			return VIEW_H;
		}
		//endregion

		//region 描画
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(96, 160, 64));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			if (apdat_.mapFactory_ != null)
				DrawMap(g);
			DrawHeader(g);
			// The info bar and panels are drawn, and their touch areas added, only while this form
			// is on top.
			if (apdat_.IsTopForm(this))
			{
				DrawFactoryInfo(g, false);
				shopPanel_.Draw(g);
				popupPanel_.Draw(g);
			}
		}

		private void DrawMap(Graphics g)
		{
			Map map = apdat_.mapFactory_;
			// Everything drawn until PopClip is limited to the map band.
			g.PushClip(VIEW_X, VIEW_Y, GetGameWidth(), VIEW_H);
			surface.GameView.AddTouch(g, TOUCH_MAP, VIEW_X, VIEW_Y, GetGameWidth(), VIEW_H, 0, TouchOption.Create().Keys(KEY_SELECT));

			// 道路
			for (int cy = 0; cy < map.GetHeightNum(); cy++)
			{
				for (int cx = 0; cx < map.GetWidthNum(); cx++)
				{
					MapChip c = map.mapchips_[cy][cx][0];
					if (!c.Check(FLAG_ROAD))
						continue;
					g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(c.GetDrawX() - camX_ - 4, c.GetDrawY() - camY_ + VIEW_Y - 2, 8, 4);
				}
			}

			// 建物
			if (map.buildings_ != null)
			{
				for (int i = 0; i < map.buildings_.Size(); i++)
				{
					Building b = (Building)map.buildings_.ElementAt(i);
					MapChipF c = b.mapchip_;
					if (c == null)
						continue;
					int x = c.GetDrawX() - camX_;
					int y = c.GetDrawY() - camY_ + VIEW_Y;
					// Buildings whose origin lies well outside the band are skipped; the margins
					// allow labels that stick out.
					if (x < -60 || GetGameWidth() + 60 < x || y < VIEW_Y - 20 || VIEW_Y + VIEW_H + 20 < y)
						continue;
					g.SetColor(b.isConstruct_ ? Graphics.GetColorOfRGB(160, 160, 160) : Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(b.GetName(), x, y - 12, 2);
					if (b.isConstruct_ || b.isUpgrade_)
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 0));
						g.DrawString(LT(b.isConstruct_ ? "建造中" : "升级中"), x, y, 2);
					}
				}
			}

			// 人
			for (int i = 0; i < apdat_.allHumans_.Size(); i++)
			{
				Human h = (Human)apdat_.allHumans_.ElementAt(i);
				g.SetColor(Graphics.GetColorOfRGB(255, 220, 180));
				g.FillRect((int)h.x_ - camX_ - 2, (int)h.y_ - camY_ + VIEW_Y - 6, 4, 6);
			}

			// カーソル
			if (state_ == 1 || state_ >= 6)
			{
				MapChip cur = GetCursorChip();
				if (cur != null)
				{
					int x = cur.GetDrawX() - camX_;
					int y = cur.GetDrawY() - camY_ + VIEW_Y;
					bool ok = true;
					// && binds tighter than ||, so the check covers build mode, or replace mode
					// once a building has been picked.
					if (state_ == 6 || state_ == 9 && buildNo_ >= 0)
					{
						ok = IsBuildPossible(buildNo_, cur.GetXi(), cur.GetYi());
						g.SetColor(ok ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(255, 0, 0));
						g.DrawString(apdat_.chipModels_[buildNo_].name_, x, y - 24, 2);
					}
					else if (state_ == 7)
					{
						java.util.Vector roads = GetBuildRoadList();
						for (int i = 0; i < roads.Size(); i++)
						{
							int[] pos = (int[])roads.ElementAt(i);
							MapChip c = map.mapchips_[pos[1]][pos[0]][0];
							g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawRect(c.GetDrawX() - camX_ - 4, c.GetDrawY() - camY_ + VIEW_Y - 2, 8, 4);
						}
					}
					// Build and replace modes tint the cursor red where building is refused; other
					// modes keep it yellow.
					g.SetColor(ok ? Graphics.GetColorOfRGB(255, 255, 0) : Graphics.GetColorOfRGB(255, 0, 0));
					g.DrawRect(x - 8, y - 4, 16, 8);
				}
			}
			g.PopClip();
		}

		private void DrawHeader(Graphics g)
		{
			g.SetColor(Graphics.GetColorOfRGB(51, 102, 153));
			g.FillRect(0, 0, view_.GetGameWidth(), VIEW_Y);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			int[] cal = apdat_.GetCalendar(AppData.GetTimeMillis(), false);
			g.DrawString(LT("<0>月<1>日", cal[1] + "\t" + cal[2]), 4, 4);
			g.DrawString(YEN(apdat_.save_.lngs[0]), view_.GetGameWidth() - 4, 4, 4);
		}

		/// 画面下の工場の情報（グループの作業）。menu が真ならメニューの後ろに描く。
		public void DrawFactoryInfo(Graphics g, bool menu)
		{
			// Slides one step per draw, taking three draws to open or close.
			if (pullFactoryInfo_ && pullFactoryInfoFrame_ < 3)
				pullFactoryInfoFrame_++;
			else if (!pullFactoryInfo_ && pullFactoryInfoFrame_ > 0)
				pullFactoryInfoFrame_--;
			int height = GetFactoryInfoHeight();
			int y = VIEW_Y + VIEW_H - height;
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.FillRect(0, y, view_.GetGameWidth(), height);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			int row = 0;
			foreach (Group group in apdat_.groups_)
			{
				if (group == null || group.GetMemberNum() <= 0)
					continue;
				// Rows are 14 pixels apart, and drawing stops at the first row that would not fit
				// the bar.
				if (4 + row * 14 + 12 > height)
					break;
				string text = group.mecWork_ == 0 ? LT("待机中") : group.GetMecWorkText();
				g.DrawString(group.GetName() + " " + text, 4, y + 4 + row * 14);
				// behind the menu a group's row opens its group info (SubForm.OnTouchEvent: touch 48, value 2 + group)
				if (menu)
					surface.GameView.AddTouch(g, PopupPanel.TOUCH_ID, 0, y + 2 + row * 14, view_.GetGameWidth(), 14, (int)PopupPanel.PopupType.Group1 + group.id_, kairo.unity.surface.TouchOption.Create(TouchOption.FLAG_VALUE_ONLY));
				row++;
			}
			// The bar's own toggle area is added only when the bar is not drawn behind the menu.
			if (!menu)
				surface.GameView.AddTouch(g, TOUCH_FACTORY_INFO, 0, y, view_.GetGameWidth(), height);
		}
		//endregion
	}
}
