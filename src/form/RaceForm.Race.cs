/*
 * Runs a race from qualifying to results. Init loads the course map and resources, then MakeRacers
 * fixes every racer's qualifying and total time up front. UpdateRace does not simulate driving: it
 * only advances raceFrame_ until the slowest total time is reached, and then Goal calls MakeResult
 * and queues the result windows. Update dispatches by state_: 0 and 3 go to UpdateWindow, 1 goes
 * to UpdateRace, 4 goes to the ceremony. NextMode pops modeStack_ one mode at a time. Mode 12
 * switches to the ceremony, and MODE_SCENE_CHANGE hands control back to the game form.
 */
using System;
using System.Collections.Generic;
using data;
using game;
using game.map;
using java.lang;
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using record;
using surface;

namespace form
{
	/// <summary>
	/// レースの本体：予選結果、スタートシグナル、走行（性能とドライバーからのタイムで周回）、順位、ゴール、結果の画面の流れ。
	/// state_ 0 予選結果、1 走行、3 結果、4 表彰
	/// </summary>
	public partial class RaceForm : MyFormBase
	{
		//region 定数
		public const int MODE_SIGNAL = 2;
		public const int MODE_SCENE_CHANGE = 17;
		/// <summary>
		/// The ceremony code also uses MODE_RESULT_RIVAL as a 20-frame count and confetti range,
		/// and MODE_SIGNAL as a sound index.
		/// </summary>
		public const int MODE_RESULT_RIVAL = 20;
		public const int MODE_WCHAMPCELEMONY = 40;

		/// 1：結果のウィンドウを出すモード
		private static readonly int[] MODEFLAG = MakeModeFlag();

		/// 状態ごとのソフトキー（AppData.softLabels_ の番号）
		private static readonly int[][] softLabels_ = { new int[] { 0, 1 }, new int[] { 8, 27 }, null, new int[] { 0, 1 }, null };

		/// <summary>
		/// Touch area ids, passed to GameView.AddTouch and view_.CheckTouch.
		/// </summary>
		private const int TOUCH_NEXT = 4;
		private const int TOUCH_RETRY = 5;
		/// 走行がおよそこのフレーム数で終わるように早送りする
		private const int RACE_FRAMES = 200;
		/// <summary>
		/// Each light stays for 20 frames, so four steps take 80 updates before the race clock
		/// moves.
		/// </summary>
		private const int SIGNAL_FRAMES = 20;
		//endregion

		private static int[] MakeModeFlag()
		{
			// The array is sized so that any mode up to MODE_WCHAMPCELEMONY can index it.
			int[] flag = new int[MODE_WCHAMPCELEMONY + 1];
			foreach (int m in new int[] { 3, 5, 6, 7, 8, 9, 10, 11 })
				flag[m] = 1;
			return flag;
		}

		public int state_;
		public int frame_;
		public int mode_;
		public int modeFrame_;
		/// <summary>
		/// A queue of boxed mode numbers that NextMode reads from the front.
		/// </summary>
		private java.util.Vector modeStack_ = new java.util.Vector();
		/// <summary>
		/// Rows shown in the result window, kept between 1 and 10.
		/// </summary>
		private int windowSize_ = 10;
		private kairo.unity.ui.IApplication app_;
		private Image offScreen_;

		// レース
		public EntryData entry_;
		public CircuitData circuit_;
		private Human[] players_;
		private java.util.Vector racers_ = new java.util.Vector();	// Human
		private int[][] raceTimes_;		// racers_ と同じ並び：{チーム, キャラ, 総タイム（フレーム）, 予選タイム}
		/// <summary>
		/// Qualifying rows: {team, character, grid, qualifying time, then zeros}.
		/// </summary>
		private java.util.Vector prelimRacers_ = new java.util.Vector();
		/// <summary>
		/// Result rows: {team, character, rank, qualifying time, 0, total time, 0, 0, prize}.
		/// </summary>
		private java.util.Vector resultRacers_ = new java.util.Vector();
		private java.util.Vector resultTeams_ = new java.util.Vector();
		private int[][] teamInfo_ = new int[0][];
		/// <summary>
		/// {team, character, total time} in finishing order. InitCelemony and DrawCelemony read it.
		/// </summary>
		private int[][] winners_ = new int[0][];
		/// <summary>
		/// The player's best finishing rank, or -1 when no player car raced.
		/// </summary>
		private int bestPlayer_ = -1;
		/// 合格時間を切った資格証の試験（取得の画面を出す）
		private LicenseData licensePass_;
		/// <summary>
		/// Never below 1.
		/// </summary>
		private int laps_ = 1;
		private int raceFrame_;
		/// <summary>
		/// Race frames added per update; skip mode multiplies it by 10.
		/// </summary>
		private int raceStep_ = 1;
		private bool skip_;
		/// <summary>
		/// Updates since the green light. "GO!!" shows while it is below 20.
		/// </summary>
		private int signalTime_;
		/// <summary>
		/// Values 0 to 3 are the number of red lights lit; 4 means racing.
		/// </summary>
		private int signalMode_;
		private int signalFrame_;
		private int carInfoFrame_;
		private int camX_;
		private int camY_;

		// 結果（ファン、経験値）
		private java.util.Vector audiences_ = new java.util.Vector();
		private AudienceManager audienceMan_;
		private List<DataPack>[] audienceGifts_ = new List<DataPack>[0];
		private int[][] audienceParam_ = new int[0][];
		/// <summary>
		/// Points still to pour into each audience character, in step with audiences_.
		/// </summary>
		private int[] publicity_ = new int[0];
		private java.util.Vector expList_ = new java.util.Vector();
		/// <summary>
		/// Experience still to give to each player driver, in step with expList_.
		/// </summary>
		private int[] experience_ = new int[0];
		private int[] lvupList_;
		private int[] levelupFrame_ = new int[0];
		private int expAnalyzeMode_;
		private int expAnalyzeFrame_;
		private Character expAnalyzer_;

		// 再挑戦ボタン
		private int retryMode_;
		private int retryFrame_;
		private bool showRetryButton_;

		// 表彰
		public bool championshipCelemony_;
		private int celemonyCamX_;
		private int celemonyCamY_;
		private int celemonyFrame_;
		private int celemonyMode_;
		private int celemonyMsgFrame_;
		private int celemonyProcess_;
		private bool celemonyEnd_;
		private List<int[]> celemonyAudience_;
		private int[][] championCharas_;
		private Car[] championCars_;
		private java.util.Vector confettis_;
		private int fadeType_;
		private int fadeFrame_;

		/// <summary>
		/// Delegates are cached so the ceremony does not create a new one each time.
		/// </summary>
		private static Util.RandomWeightMeyhod<int[]> audiencePositionWeight_;
		private static kairo.unity.util.ArrayUtil.CompareMethod<int[]> compareAudienceDepth_;

		/// 観客の場所を選ぶ重み
		private static int AudiencePositionWeight(int[] position)
		{
			// The weight is the seat's current value, which InitCelemony halves next to every
			// pick.
			return position[1];
		}

		/// 観客を奥から並べる
		private static long CompareAudienceDepth(int[] x, int[] y)
		{
			// Gives ascending order by position number.
			return x[0] - y[0];
		}

		public RaceForm() : base(2)
		{
		}

		public override string ToString()
		{
			return "RaceForm:" + state_;
		}

		//region フォーム
		public override bool Init()
		{
			base.Init();
			app_ = kairo.unity.ui.IApplication.GetCurrentApp();
			audienceMan_ = AudienceManager.GetInstance();
			frame_ = 0;
			skip_ = false;
			retryMode_ = 0;
			showRetryButton_ = false;
			fadeType_ = 0;
			celemonyEnd_ = false;
			licensePass_ = null;
			// The championship path skips all race setup. entry_ may be null here when
			// save_.ints[24] is -1. MakeTeamInfo(null) builds season rows that show 0 points for
			// this race.
			if (championshipCelemony_)
			{
				// 年間の表彰だけ
				entry_ = apdat_.save_.ints[24] != -1 ? apdat_.entryData_[apdat_.save_.ints[24]] : null;
				if (entry_ != null)
				{
					circuit_ = entry_.GetCircuit(-1);
					MakeTeamInfo(null);
				}
				ChampionshipCelemony();
				return true;
			}
			// On this path save_.ints[24] must be a valid entry index.
			entry_ = apdat_.entryData_[apdat_.save_.ints[24]];
			circuit_ = entry_.GetCircuit(-1);
			laps_ = AppData.ClampMin(entry_.GetCircuitParam(-1)[EntryData.CIRCUIT_LAPS], 1);
			// コースの地図
			if (apdat_.mapRace_ != null)
				apdat_.mapRace_.Dispose();
			// The map file name is "course" plus the course number, padded with '0' to two
			// characters.
			apdat_.mapRace_ = apdat_.LoadMap("course" + Format(circuit_.course_, 2, '0') + ".mab", true, null);
			apdat_.mapRace_.Setup(entry_.GetStage(), entry_.IsReverse());
			audienceMan_.Create(apdat_.mapRace_);
			apdat_.LoadMapResource(apdat_.mapRace_);
			// RaceForm.Finish releases the race pack after each race
			apdat_.resRace_ = new kairo.unity.ui.ResourceManager("race_img.inf", "race_seb.inf", null, null, null, null, null);
			MakeRacers();
			mode_ = -1;
			ChangeState(0);
			modeStack_ = new java.util.Vector();
			// Mode 3 plays the 33-frame window opening, then mode 5 waits for a key to start the
			// race.
			modeStack_.AddElement(new JInteger(3));
			modeStack_.AddElement(new JInteger(5));
			NextMode();
			apdat_.PlayBgm(-1);
			return true;
		}

		/// 出場者を作り、予選タイムを出す
		private void MakeRacers()
		{
			// Clears the humans left over from the previous race.
			apdat_.RemoveAllHumans(false);
			racers_ = new java.util.Vector();
			List<Human> mine = new List<Human>();
			// Two player slots, each {group index, car id}, read from save ints 25 to 28.
			int[][] entries = { new int[] { apdat_.save_.ints[25], apdat_.save_.ints[26] }, new int[] { apdat_.save_.ints[27], apdat_.save_.ints[28] } };
			// 前回エントリー (save_.ints 29,30,31,32：1p駆動,1p車,2p駆動,2p車、-1 は空き)
			apdat_.save_.ints[29] = apdat_.save_.ints[30] = apdat_.save_.ints[31] = apdat_.save_.ints[32] = -1;
			foreach (int[] e in entries)
			{
				// An empty slot, a missing car or a driverless group skips that slot. Later slots
				// pack forward because the save index uses mine.Count: if slot 1 is skipped, slot
				// 2 is written to ints 29 and 30.
				if (e[0] == -1 || e[1] == -1)
					continue;
				Car car = apdat_.SearchGarage(e[1]);
				Group group = apdat_.groups_[e[0]];
				if (car == null || group.driver_ == -1)
					continue;
				Human h = new Human(Human.TYPE_CAR, car.base_);
				h.car_ = car;
				h.driver_ = apdat_.characters_[group.driver_];
				h.team_ = 0;
				h.color_ = car.color_;
				apdat_.save_.ints[29 + mine.Count * 2] = group.driver_;
				apdat_.save_.ints[30 + mine.Count * 2] = car.id_;
				mine.Add(h);
				racers_.AddElement(h);
			}
			players_ = mine.ToArray();
			// Opponents come from the entry. Rows with a negative team or character are skipped.
			int[][] npc = entry_.GetRacers();
			for (int i = 0; npc != null && i < npc.Length; i++)
			{
				int[] r = npc[i];
				if (r[EntryData.RACER_TEAM] < 0 || r[EntryData.RACER_CHARA] < 0)
					continue;
				Car car = entry_.MakeCar(i, apdat_.carData_[0]);
				Human h = new Human(Human.TYPE_CAR, car.base_);
				h.car_ = car;
				h.driver_ = apdat_.characters_[r[EntryData.RACER_CHARA]];
				h.team_ = r[EntryData.RACER_TEAM];
				h.color_ = car.color_;
				racers_.AddElement(h);
			}

			// 燃料：出場する車の分を使う。足りなければ最高速度が落ちる（足りた割合、半分まで）
			int fuelNeeded = 0;
			foreach (Human h in players_)
				fuelNeeded += entry_.GetFuelCost(-1, h.car_);
			// Only player cars count toward fuel cost. The rate is taken before the fuel is
			// subtracted.
			int fuelRate = apdat_.GetFuelSpeedRate(fuelNeeded);
			apdat_.AddFuel(-fuelNeeded);

			// 予選：一周のタイム（少しのぶれ）で並べる
			raceTimes_ = new int[racers_.Size()][];
			for (int i = 0; i < racers_.Size(); i++)
			{
				Human h = (Human)racers_.ElementAt(i);
				int lap = circuit_.GetPreliminary(entry_, h.team_, h.car_, true, h);
				// When fuel is short, the lap is recomputed for the player team with top speed
				// scaled, e.g. speed 200 at rate 80 becomes 160.
				if (fuelRate < 100 && h.team_ == 0)
					lap = circuit_.GetPreliminary(entry_, h.team_, h.car_.GetSpeck(CarData.SPECK_SPEED, true, true) * fuelRate / 100,
						h.car_.GetSpeck(CarData.SPECK_ACCEL, true, true), h.car_.GetSpeck(CarData.SPECK_CURVE, true, true), h.car_, h.driver_);
				// Qualifying is the lap scaled by (980 + Util.Random(41)) / 1000. A 60000 ms lap
				// with a draw of 20 stays at 60000 ms, which ToFrame turns into 1200 frames.
				int prelim = ToFrame(lap * (980 + Util.Random(41)) / 1000);
				// Computed in long so that a long lap times many laps cannot overflow. Five 60000
				// ms laps with a draw of 30 give 300000 ms, or 6000 frames.
				int race = ToFrame((long)lap * laps_ * (970 + Util.Random(61)) / 1000);
				raceTimes_[i] = new int[] { h.team_, h.driver_.id_, race, prelim };
			}
			// The grid is in order of qualifying time.
			int[] order = SortIndex(3);
			prelimRacers_ = new java.util.Vector();
			for (int g = 0; g < order.Length; g++)
			{
				int i = order[g];
				Human h = (Human)racers_.ElementAt(i);
				// Grid slot and data rank both take the qualifying place.
				h.grid_ = g;
				h.dataRank_ = g;
				apdat_.allHumans_.AddElement(h);
				prelimRacers_.AddElement(new int[] { raceTimes_[i][0], raceTimes_[i][1], g, raceTimes_[i][3], 0, 0, 0, 0, 0 });
			}
			windowSize_ = AppData.Clamp(prelimRacers_.Size(), 1, 10);
			int last = 0;
			foreach (int[] t in raceTimes_)
				last = System.Math.Max(last, t[2]);
			raceFrame_ = 0;
			// Race frames per update are set so the slowest car finishes after about 200 updates.
			// A slowest time of 6000 frames gives a step of 30; with skip on, it takes about 20
			// updates.
			raceStep_ = AppData.ClampMin(last / RACE_FRAMES, 1);
			signalMode_ = 0;
			signalFrame_ = 0;
			signalTime_ = 0;
		}

		/// 予選・レースのタイム（ミリ秒）をフレームに
		private static int ToFrame(long ms)
		{
			// 20 frames per second, never below 1, so every time stays positive for DrawRace to
			// divide by.
			return (int)AppData.ClampMin(ms * 20 / 1000, 1);
		}

		/// raceTimes_ の column の小さい順の番号
		private int[] SortIndex(int column)
		{
			int[] order = new int[raceTimes_.Length];
			for (int i = 0; i < order.Length; i++)
				order[i] = i;
			// Ties on the column fall back to the racer index, so the order is always the same.
			Array.Sort(order, (a, b) => raceTimes_[a][column] != raceTimes_[b][column] ? raceTimes_[a][column] - raceTimes_[b][column] : a - b);
			return order;
		}

		public override bool Update()
		{
			frame_ = (frame_ + 1) % int.MaxValue;
			// ダイアログ（案内、レビューのお願い）は閉じたら忘れる
			dialog_ = null;
			// The ceremony state is handled before any soft-key check.
			if (state_ == 4)
				return _celemonyUpdate(1);
			// The menu key is read before UpdateRace, so the race does not advance on the frame it
			// opens.
			if (state_ == 1 && apdat_.IsPushSoftLabel(8))
				return Push(new SubForm(SubForm.TYPE_RACE_MENU));
			if (state_ == 0 || state_ == 3)
				return UpdateWindow();
			if (state_ == 1)
				return UpdateRace();
			return true;
		}

		/// 結果のウィンドウ：開く演出のあと、決定で次へ
		private bool UpdateWindow()
		{
			modeFrame_++;
			// Next comes from the select key, the next touch area or soft key 1.
			bool next = canvas_.CheckKeyPulse(KEY_SELECT) || view_.CheckTouch(TOUCH_NEXT) || apdat_.IsPushSoftLabel(1);
			if (mode_ == 3)
			{
				// Mode 3 advances on its own after 34 frames.
				if (modeFrame_ > 33)
					NextMode();
			}
			else if (mode_ == 5)
			{
				// A key in mode 5 starts the race.
				if (next)
					ChangeState(1);
			}
			else if (mode_ == 9)
			{
				// 年間順位を一つずつ出す
				if (modeFrame_ % 10 == 0 && resultTeams_.Size() < teamInfo_.Length)
					resultTeams_.AddElement(teamInfo_[resultTeams_.Size()]);
				// Season rows appear one every 10 frames, and the key does nothing until all are
				// shown.
				if (next && resultTeams_.Size() >= teamInfo_.Length)
					NextMode();
			}
			else if (mode_ == 10)
			{
				// `rest` is checked before adding, so the first key press pours out all remaining
				// points and a second press moves on.
				bool rest = false;
				for (int i = 0; i < publicity_.Length; i++)
				{
					if (publicity_[i] <= 0)
						continue;
					rest = true;
					// Without a key, each character gets at most 2 points per frame.
					AddPublicity(i, next ? publicity_[i] : AppData.ClampMax(publicity_[i], 2));
				}
				if (next && !rest)
					NextMode();
			}
			else if (mode_ == 11)
			{
				// Experience trickles in every frame. The first key press gives all that is left,
				// and a later press moves on.
				UpdateExperience();
				if (next)
				{
					bool rest = false;
					foreach (int e in experience_)
						if (e > 0)
							rest = true;
					if (rest)
						FlushExperience();
					else
						NextMode();
				}
			}
			else if (mode_ == 16)
			{
				// 資格証の取得（閉じたら次へ）
				if (licensePass_ != null)
				{
					SubForm f = new SubForm(SubForm.TYPE_LICENSE_ACQUIRE);
					f.license_ = licensePass_;
					// Cleared before the push, so that when the sub-form closes this mode calls
					// NextMode instead of opening it again.
					licensePass_ = null;
					return Push(f);
				}
				NextMode();
			}
			else if (next && (mode_ != 6 || modeFrame_ > 10))
			{
				// Mode 6 ignores the key for its first 10 frames.
				NextMode();
			}
			return true;
		}

		/// シグナルのあと、全員が走り終えるまで
		private bool UpdateRace()
		{
			carInfoFrame_++;
			if (signalMode_ < 4)
			{
				// 赤 3 つのあと青
				signalFrame_++;
				// Each light steps every 20 frames. Sound 5 plays for each red light and sound 6
				// for green.
				if (signalFrame_ >= SIGNAL_FRAMES)
				{
					signalFrame_ = 0;
					signalMode_++;
					apdat_.PlaySe(signalMode_ < 4 ? 5 : 6);
				}
				return true;
			}
			if (apdat_.IsPushSoftLabel(27))
			{
				// 早送りは優勝したことのあるコースだけ（レースメニューと同じ）
				if (circuit_.highRank_ != 0)
					return Push("只有已经获得过冠军的\n比赛可以进行快进。");
				// skip_ is set only when circuit_.highRank_ is 0. Otherwise a message is pushed
				// and the race does not advance this update.
				skip_ = true;
			}
			signalTime_++;
			raceFrame_ += skip_ ? raceStep_ * 10 : raceStep_;
			for (int i = 0; i < racers_.Size(); i++)
			{
				Human h = (Human)racers_.ElementAt(i);
				h.frame_++;
			}
			// The slowest total time is the finish line for the whole race, the same value
			// MakeRacers used for the step.
			int last = 0;
			foreach (int[] t in raceTimes_)
				last = System.Math.Max(last, t[2]);
			if (raceFrame_ >= last)
				Goal(false);
			return true;
		}

		public void SetSkipMode(bool skip)
		{
			skip_ = skip;
		}

		/// ゴール。giveUp なら棄権（工場で処理される）
		public void Goal(bool giveUp)
		{
			// Giving up stores 1 in save_.ints[84] and -1 in save_.ints[17], then goes straight to
			// the scene change without results.
			if (giveUp)
			{
				apdat_.save_.ints[84] = 1;
				apdat_.save_.ints[17] = -1;
				modeStack_ = new java.util.Vector();
				modeStack_.AddElement(new JInteger(MODE_SCENE_CHANGE));
				NextMode();
				return;
			}
			// Stops a second goal once the state has left 1.
			if (state_ != 1)
				return;
			apdat_.save_.ints[84] = 0;	// a match counts as given up from its start (SubForm thMode 4) until it is run to the end
			MakeResult();
			ChangeState(3);
			modeStack_ = new java.util.Vector();
			// Results queue: 3 and 6 to 7, grand prix standings 8 and 9, then fans 10, experience
			// 11 and licence 16 when there is data for them.
			foreach (int m in new int[] { 3, 6, 7 })
				modeStack_.AddElement(new JInteger(m));
			if (entry_.type_ == EntryData.TYPE_GRANDPRIX)
			{
				modeStack_.AddElement(new JInteger(8));
				modeStack_.AddElement(new JInteger(9));
			}
			if (audiences_.Size() > 0)
				modeStack_.AddElement(new JInteger(10));
			if (expList_.Size() > 0)
				modeStack_.AddElement(new JInteger(11));
			if (licensePass_ != null)
				modeStack_.AddElement(new JInteger(16));
			// A win leads to the ceremony; any other result returns to the game form.
			modeStack_.AddElement(new JInteger(bestPlayer_ == 0 ? 12 : MODE_SCENE_CHANGE));
			NextMode();
		}

		/// 順位、賞金、点、記録、経験値
		private void MakeResult()
		{
			// Finishing order is by total time.
			int[] order = SortIndex(2);
			resultRacers_ = new java.util.Vector();
			winners_ = new int[order.Length][];
			bestPlayer_ = -1;
			int playerRank = -1;
			RaceRecord record = new RaceRecord();
			record.racers_ = new int[order.Length][];
			for (int rank = 0; rank < order.Length; rank++)
			{
				int i = order[rank];
				int[] t = raceTimes_[i];
				Human h = (Human)racers_.ElementAt(i);
				int prize = entry_.GetPrize(entry_.nextCircuit_, rank, h.team_ == 0 ? h : null);
				// Outside a grand prix, only the top three are paid.
				if (rank >= 3 && entry_.type_ != EntryData.TYPE_GRANDPRIX)
					prize = 0;
				resultRacers_.AddElement(new int[] { t[0], t[1], rank, t[3], 0, t[2], 0, 0, prize });
				winners_[rank] = new int[] { t[0], t[1], t[2] };
				record.racers_[rank] = new int[] { t[0], t[1], t[2] };
				// Team 0 rows belong to the player. The first one sets playerRank, and each one
				// pays its prize and can lower the course best time.
				if (t[0] == 0)
				{
					if (playerRank == -1)
						playerRank = rank;
					if (prize > 0)
						apdat_.AddMoney(prize, false);
					if (circuit_.bestTime_ <= 0 || t[2] < circuit_.bestTime_)
						circuit_.bestTime_ = t[2];
				}
			}
			bestPlayer_ = playerRank;
			// チームの通算成績 (队伍情报 の「<0>战<1>胜」= save_.ints[50] / [51])
			if (playerRank != -1)
			{
				apdat_.save_.ints[50]++;
				if (playerRank == 0)
					apdat_.save_.ints[51]++;
			}

			// 資格証の試験：自分の一番速い車が合格時間以内なら合格
			if (entry_.type_ == EntryData.TYPE_LICENSE && playerRank != -1)
			{
				LicenseData license = entry_.GetLicense();
				// The time checked is that of the player's best-placed car.
				int time = raceTimes_[order[playerRank]][2];
				if (license != null && license.state_ != LicenseData.STATE_ACQUIRE)
				{
					if (time <= license.passTime_)
						licensePass_ = license;
					else
						apdat_.AddPopupMessage(0, LT("没有达到<0>的合格时间。", license.name_));
				}
			}

			// チームの点
			List<int[]> teams = new List<int[]>();
			for (int rank = 0; rank < record.racers_.Length; rank++)
			{
				// A team scores only with its first-placed racer; later team-mates are ignored.
				// Teams A, B, A, C score GetPoint(0), GetPoint(1) and GetPoint(3).
				int team = record.racers_[rank][0];
				int[] found = null;
				foreach (int[] t in teams)
					if (t[0] == team)
						found = t;
				if (found == null)
					teams.Add(new int[] { team, entry_.GetPoint(rank), teams.Count });	// [2] チームの中の順位
			}
			record.teams_ = teams.ToArray();
			// The season record is updated before MakeTeamInfo reads the totals.
			entry_.record_.AddRaceRecord(record, entry_);
			MakeTeamInfo(record);

			// 順位（年間の最終戦はシリーズの順位）
			int result = playerRank == -1 ? record.racers_.Length : playerRank;
			// On the final grand prix race, the result is the player team's row in the season
			// table instead of the race rank.
			if (entry_.type_ == EntryData.TYPE_GRANDPRIX && entry_.nextCircuit_ + 1 >= entry_.circuits_.Length)
			{
				for (int i = 0; i < entry_.record_.temas_.Length; i++)
					if (entry_.record_.temas_[i][0] == 0)
					{
						result = i;
						break;
					}
			}
			// When no player raced, the result is the racer count.
			apdat_.save_.ints[17] = result;
			entry_.lastRaceTime_ = AppData.GetTimeMillis();

			// 観客：自分のチームの順位に応じた人気（ファンゲージに入る点）
			audiences_ = new java.util.Vector();
			List<int> points = new List<int>();
			int[] watchers = entry_.audiences_ != null ? entry_.audiences_ : new int[0];
			foreach (int id in watchers)
			{
				// Invalid ids are skipped, so publicity_ stays aligned with audiences_.
				if (id < 0 || id >= apdat_.characters_.Length || apdat_.characters_[id] == null)
					continue;
				audiences_.AddElement(new JInteger(id));
				// Every watcher gets the same points. With 8 racers, first place and a ratio of
				// 50, that is 8 * 10 * 150 / 100 = 120; with no player it is 0.
				int point = playerRank == -1 ? 0 : (record.racers_.Length - playerRank) * 10 * (100 + entry_.GetAudiencePointRatio()) / 100;
				points.Add(point);
			}
			publicity_ = points.ToArray();
			audienceGifts_ = new List<DataPack>[publicity_.Length];
			audienceParam_ = new int[publicity_.Length][];
			for (int i = 0; i < publicity_.Length; i++)
			{
				audienceGifts_[i] = new List<DataPack>();
				audienceParam_[i] = new int[] { 0 };
			}

			// ドライバーの経験値
			expList_ = new java.util.Vector();
			List<int> exps = new List<int>();
			foreach (Human h in players_)
			{
				int rank = 0;
				for (int r = 0; r < record.racers_.Length; r++)
					if (record.racers_[r][1] == h.driver_.id_)
						rank = r;
				// A driver not found in the record counts as rank 0. Experience is never below 1.
				int exp = entry_.GetExperience() * EntryData.GetRankExpRatio(rank) / 100;
				expList_.AddElement(new int[] { 0, h.driver_.id_ });
				exps.Add(AppData.ClampMin(exp, 1));
				// 走った車の分析データ（分析性能 100 で経験値 1 につき 1000、車库の「分析」が使う）
				h.car_.analyze_ += AppData.ClampMin(exp, 1) * h.car_.GetSpeck(CarData.SPECK_ANALYSIS, true, true) * 10;
				// 分析のタッチガイド（イベント 219、41,7 が調べる）はこの車を指す
				apdat_.save_.ints[90] = h.car_.id_;
				// 走った距離だけ耐久が減り、0 で壊れる (工場でイベント 381/382)
				h.car_.durability_ = AppData.ClampMin(h.car_.durability_ - AppData.ClampMin(entry_.GetDistance(-1) / 1000, 1), 0);
				// Distance 4500 takes 4 durability, and even a short race takes at least 1.
				if (h.car_.durability_ <= 0)
					h.car_.ChangeState(Car.STATE_BROKEN);
			}
			experience_ = exps.ToArray();
			lvupList_ = new int[experience_.Length];
			levelupFrame_ = new int[experience_.Length];
			// Saves after money, records, experience and car state have all changed.
			apdat_.AutoSave();
		}

		/// 年間の成績：{チーム, 出場数, ドライバー, 今回の点, 前回までの点, 順位, 合計}
		private void MakeTeamInfo(RaceRecord record)
		{
			int[][] temas = entry_.record_.temas_;
			teamInfo_ = new int[temas.Length][];
			resultTeams_ = new java.util.Vector();
			for (int i = 0; i < temas.Length; i++)
			{
				int team = temas[i][0];
				// Without a record, this race's points are 0.
				int[] rec = record != null ? record.GetTeamRecord(team) : new int[] { team, 0, -1 };
				int count = 0;
				int driver = -1;
				if (raceTimes_ != null)
					foreach (int[] t in raceTimes_)
						if (t[0] == team)
						{
							count++;
							if (driver == -1)
								driver = t[1];
						}
				// Row: {team, cars in this race, first driver, this race's points, previous points
				// = total - this race, season row, total}. A total of 30 with 10 this race shows
				// 20 before.
				teamInfo_[i] = new int[] { team, count, driver, rec[1], temas[i][1] - rec[1], i, temas[i][1] };
			}
			// 点の表示（モード 8）は前回までの順
			java.util.Vector before = new java.util.Vector();
			foreach (int[] info in teamInfo_)
				before.AddElement(info);
			// Sorted by previous points, highest first, for mode 8. Mode 9 clears the list and
			// refills it in season-table order.
			before.Sort((a, b) => ((int[])b)[4] - ((int[])a)[4]);
			resultTeams_ = before;
		}

		/// {チーム, その回の出場数}
		private int[] GetTeamInfo(int team)
		{
			// Counts this race's cars for one team.
			int count = 0;
			if (raceTimes_ != null)
				foreach (int[] t in raceTimes_)
					if (t[0] == team)
						count++;
			return new int[] { team, count };
		}

		/// 観客のファンゲージに人気を入れる。満ちるとファンが増え、贈り物が届くことがある。
		private void AddPublicity(int index, int add)
		{
			// Overflow carries over: with a gauge maximum of 100, a gauge of 90 plus 30 gains one
			// fan and keeps 20.
			publicity_[index] -= add;
			Character chara = apdat_.characters_[((JInteger)audiences_.ElementAt(index)).IntValue()];
			chara.fanGauge_ += add;
			while (chara.fanGauge_ >= chara.GetFanGaugeMax())
			{
				chara.fanGauge_ -= chara.GetFanGaugeMax();
				chara.FanUp();
				DataPack gift = chara.RandomGift();
				if (gift != null)
				{
					audienceGifts_[index].Add(gift);
					audienceParam_[index][0] = 0;
					apdat_.audienceGifts_.Add(new object[] { chara.id_, gift });
				}
			}
		}

		private void UpdateExperience()
		{
			for (int i = 0; i < experience_.Length; i++)
			{
				if (experience_[i] <= 0)
					continue;
				int[] exp = (int[])expList_.ElementAt(i);
				Character chara = apdat_.characters_[exp[1]];
				// Gives a tenth of what is left, at least 1 and never more than is left, so 95
				// gives 9, then 86 gives 8.
				int add = AppData.ClampMax(experience_[i], AppData.ClampMin(experience_[i] / 10, 1));
				AddExperience(i, chara, add);
			}
		}

		private void FlushExperience()
		{
			for (int i = 0; i < experience_.Length; i++)
			{
				int[] exp = (int[])expList_.ElementAt(i);
				// Gives everything that is left, including zero for drivers who are already done.
				AddExperience(i, apdat_.characters_[exp[1]], experience_[i]);
			}
		}

		private void AddExperience(int index, Character chara, int add)
		{
			// The remainder is always reduced, so the meter empties even for a driver at maximum
			// level, whose GetNextExp is -1.
			experience_[index] -= add;
			if (chara.GetNextExp() == -1)
				return;
			chara.exp_ += add;
			// One large gain can raise several levels. The -1 check is repeated after each one.
			while (chara.GetNextExp() != -1 && chara.exp_ >= chara.GetNextExp())
			{
				chara.exp_ -= chara.GetNextExp();
				chara.LevelUp();
				lvupList_[index]++;
				levelupFrame_[index] = 0;
				apdat_.PlaySe(7);
			}
		}

		/// モードの列の次へ
		private void NextMode()
		{
			modeFrame_ = 0;
			if (modeStack_ == null || modeStack_.Size() == 0)
			{
				mode_ = -1;
				return;
			}
			// Modes are taken from the front of the queue.
			mode_ = ((JInteger)modeStack_.ElementAt(0)).IntValue();
			modeStack_.RemoveElementAt(0);
			// Winning switches to state 4 with no queued mode, so the ceremony branches of
			// _celemonyUpdate run.
			if (mode_ == 12)
			{
				// 優勝：表彰へ
				mode_ = -1;
				ChangeState(4);
			}
			else if (mode_ == 16)
			{
				// On the last grand prix race outside the championship ceremony, a scene change is
				// put at the front, ahead of whatever was still queued.
				if (entry_ != null && entry_.type_ == EntryData.TYPE_GRANDPRIX && entry_.nextCircuit_ + 1 >= entry_.circuits_.Length && !championshipCelemony_)
					modeStack_.Insert(0, new JInteger(MODE_SCENE_CHANGE));
			}
			else if (mode_ == MODE_SCENE_CHANGE)
			{
				mode_ = -1;
				apdat_.PlayBgm(-1);
				// Music is switched before handing control to the game form.
				formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
			}
			else if (mode_ == 3)
			{
				// The window shows result rows after the race and qualifying rows before it.
				windowSize_ = AppData.Clamp(state_ == 3 ? resultRacers_.Size() : prelimRacers_.Size(), 1, 10);
			}
			else if (mode_ == 8 || mode_ == 9)
			{
				windowSize_ = AppData.Clamp(teamInfo_.Length, 1, 10);
				if (mode_ == 9)
					resultTeams_ = new java.util.Vector();
			}
			else if (mode_ == 10)
			{
				// One extra row beyond the audience count.
				windowSize_ = AppData.Clamp(audiences_.Size() + 1, 1, 10);
			}
			else if (mode_ == 11)
			{
				windowSize_ = AppData.Clamp(expList_.Size(), 1, 10);
			}
		}

		private void PlaySe(int se, object position)
		{
			apdat_.PlaySe(se);
		}

		private void ResetOffscreen()
		{
			if (offScreen_ != null)
				offScreen_.Dispose();
			offScreen_ = null;
		}

		private void SetCursor(int x, int y)
		{
			// Centres the view on the point: a screen 240 wide puts x 300 at camX_ 180.
			camX_ = x - view_.GetGameWidth() / 2;
			camY_ = y - view_.GetGameHeight() / 2;
		}

		private void SetCenterOrigin(Graphics g, int width, int height)
		{
			// Centres a box of the given size on the screen.
			g.SetOrigin((view_.GetGameWidth() - width) / 2, (view_.GetGameHeight() - height) / 2);
		}
		//endregion

		//region 描画
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(40, 40, 40));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			if (state_ == 4)
				DrawCelemony(g);
			else if (entry_ != null)
			{
				DrawRace(g);
				DrawWindow(g);
			}
		}

		/// 走行中の順位とシグナル
		private void DrawRace(Graphics g)
		{
			if (state_ != 1)
				return;
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			int lap = 1;
			int[] order = new int[raceTimes_.Length];
			float[] progress = new float[raceTimes_.Length];
			for (int i = 0; i < raceTimes_.Length; i++)
			{
				order[i] = i;
				// Progress is the share of a racer's total time already shown, capped at 1.
				progress[i] = System.Math.Min(1f, (float)raceFrame_ / raceTimes_[i][2]);
			}
			// Leaders first; equal progress falls back to racer index.
			Array.Sort(order, (a, b) => progress[b].CompareTo(progress[a]) != 0 ? progress[b].CompareTo(progress[a]) : a - b);
			// The lap comes from the leader: progress 0.5 over 3 laps gives lap 2.
			if (order.Length > 0)
				lap = AppData.Clamp((int)(progress[order[0]] * laps_) + 1, 1, laps_);
			g.DrawString(LT(circuit_.name_), 4, 4);
			g.DrawString("LAP " + lap + "/" + laps_, view_.GetGameWidth() - 4, 4, 4);
			g.DrawString(apdat_.GetTimeString(raceFrame_), view_.GetGameWidth() - 4, 18, 4);
			if (signalMode_ < 4)
			{
				for (int i = 0; i < 3; i++)
				{
					// The first signalMode_ lights are red and the rest grey.
					g.SetColor(i < signalMode_ ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(80, 80, 80));
					g.FillRect(view_.GetGameWidth() / 2 - 30 + i * 22, 60, 16, 16);
				}
				return;
			}
			if (signalTime_ < 20)
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 255, 0));
				g.DrawString("GO!!", view_.GetGameWidth() / 2, 60, 2);
			}
			// Only the first ten places are listed, with the player's team in blue.
			for (int p = 0; p < order.Length && p < 10; p++)
			{
				int i = order[p];
				TeamData team = apdat_.teamData_[raceTimes_[i][0]];
				g.SetColor(team.id_ == 0 ? Graphics.GetColorOfRGB(80, 160, 255) : Graphics.GetColorOfRGB(255, 255, 255));
				int y = 40 + p * 16;
				g.DrawString((p + 1) + ". " + apdat_.characters_[raceTimes_[i][1]].name_, 8, y);
				// A racer at full progress shows the finished label instead of a percentage.
				g.DrawString(progress[i] >= 1f ? LT("完赛") : (int)(progress[i] * 100) + "%", view_.GetGameWidth() - 8, y, 4);
			}
		}

		/// 表彰：上位の 3 人と紙吹雪
		private void DrawCelemony(Graphics g)
		{
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			int w = view_.GetGameWidth();
			if (championshipCelemony_)
			{
				// The title rides a quarter of the camera drop.
				g.DrawString(LT("<0> 总冠军", entry_ != null ? entry_.GetName(false) : ""), w / 2, 20 + celemonyCamY_ / 4, 2);
				if (championCharas_ != null)
					for (int i = 0; i < championCharas_.Length; i++)
						if (championCharas_[i][0] != -1)
							g.DrawString(apdat_.characters_[championCharas_[i][0]].name_, w / 2, 60 + i * 16, 2);
			}
			else
			{
				g.DrawString(LT("<0> 颁奖典礼", circuit_.name_), w / 2, 20 + celemonyCamY_ / 4, 2);
				for (int i = 0; i < winners_.Length && i < 3; i++)
				{
					g.SetColor(winners_[i][0] == 0 ? Graphics.GetColorOfRGB(80, 160, 255) : Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString((i + 1) + ". " + apdat_.characters_[winners_[i][1]].name_ + " " + apdat_.GetTimeString(winners_[i][2]), w / 2, 60 + i * 18, 2);
				}
			}
			if (confettis_ != null)
			{
				for (int i = 0; i < confettis_.Size(); i++)
				{
					int[] c = (int[])confettis_.ElementAt(i);
					g.SetColor(Graphics.GetColorOfRGB(255, 200 - c[2] * 20, c[2] * 25));
					g.FillRect(c[0], c[1], 2, 2);
				}
			}
			// The prompt blinks, 8 frames on and 8 frames off.
			if (celemonyMode_ == 1 && frame_ / 8 % 2 == 0)
				g.DrawString(LT("点击继续"), w / 2, view_.GetGameHeight() - 30, 2);
			// The whole screen acts as the select key.
			GameView.AddTouch(g, TOUCH_NEXT, 0, 0, w, view_.GetGameHeight(), 0, TouchOption.Create().Keys(KEY_SELECT));
		}

		/// 再挑戦ボタン（frame：-1 通常、0〜 押した演出、99 決定）
		private void DrawRetryButton(Graphics g, int x, int y, int frame)
		{
			// The touch area uses the rectangle that DrawCommand returns.
			int[] rect = DrawCommand(g, LT("重试"), x, y, 2, frame != 99, 10, frame >= 0);
			GameView.AddTouch(g, TOUCH_RETRY, rect[0], rect[1], rect[2], rect[3]);
		}
		//endregion
	}
}
