/*
 * Holds one race entry: its fixed definition read from a tab-separated row, its per-playthrough
 * progress, and derived numbers (level, prize money, rank points, sub racers) that are recomputed
 * from the main racer row. Load fills the definition fields, NewGame copies them into the working
 * fields and calls SetAutoData, and Deserialize restores the working fields in exactly the order
 * Serialize writes them before forcing SetAutoData again. An attempt starts with Entry,
 * nextCircuit_ selects the current circuits_ row for the per-race getters, Retire builds a
 * provisional result for a race, and EntryFinish closes the attempt; LevelUp raises the main
 * racer's stats and rebuilds everything derived from them. Every instance shares the static
 * AppData reference apdat_, through which circuit, team, character and car tables are looked up by
 * the integer IDs stored in circuits_ and racers_ rows.
 */
using System;
using System.Collections.Generic;
using java.io;
using kairo.unity.graph;
using kairo.unity.util;
using main;
using @record;

using form;
using game;

namespace data
{
    ///////////////////////////////////////////////////////////////////////////
    // エントリーデータ

    public class EntryData : BaseData
    {
        // エントリーの種類
        public const int TYPE_RECYCLE = -1;
        /// <summary>
        /// Entry kinds stored in type_. They decide which fields Serialize writes, whether NewGame
        /// and Deserialize go back to the CSV values, and how prizes, fuel cost and rank points are
        /// worked out. TYPE_RECYCLE (-1) makes NewGame, ResetWeather, Serialize and Deserialize
        /// stop right after the type.
        /// </summary>
        public const int TYPE_FREE = 0;   // フリー
        public const int TYPE_GRANDPRIX = 1;   // GP
        public const int TYPE_MATCH = 2;   // 対戦
        public const int TYPE_SPECIAL = 3;   // スペシャル
        public const int TYPE_LICENSE = 4;   // ライセンス
        public const int TYPE_WEEK = 5;   // その週限定
        public const int TYPE_RIVAL = 6;   // ライバル戦

        // サーキットパラメータ
        public const int CIRCUIT_ID = 0;   // サーキットのＩＤ
        /// <summary>
        /// Column indexes into each circuits_ row; CIRCUIT_END is the row length InitOriginalEntry
        /// allocates. CIRCUIT_OPEN_TIME holds milliseconds, a CIRCUIT_WEATHER of -1 means choose
        /// automatically, and a CIRCUIT_TEMPER of 0 means roll a random temperature in
        /// ResetWeather.
        /// </summary>
        public const int CIRCUIT_TIMEZONE = 1;   // 時間帯
        public const int CIRCUIT_WEATHER = 2;   // 豪雨・雪
        public const int CIRCUIT_TEMPER = 3;   // 気温
        public const int CIRCUIT_OPEN_TIME = 4;   // 発進時間
        public const int CIRCUIT_LAPS = 5;   // 周回数
        public const int CIRCUIT_PRIZE = 6;   // 賞金
        public const int CIRCUIT_TROPHY = 7;   // トロフィー
        public const int CIRCUIT_END = 8;

        // レーサーパラメータ
        public const int RACER_TEAM = 0;   // チームのＩＤ
        /// <summary>
        /// Column indexes into each racers_ row, RACER_END columns long. Row 0 is the main racer
        /// whose speed, accel and curve drive level, prize and experience; SetAutoData and
        /// MakeSubRacers derive the other rows from it, with -1 as the "not set" marker.
        /// </summary>
        public const int RACER_CAR = 1;   // マシンのＩＤ
        public const int RACER_CHARA = 2;   // キャラのＩＤ
        public const int RACER_SPEED = 3;   // 最高速度
        public const int RACER_ACCEL = 4;   // 加速力
        public const int RACER_CURVE = 5;   // 旋回力
        public const int RACER_DOWNFORCE = 6;   // ダウンフォース
        public const int RACER_ONROAD = 7;   // オンロード適性
        public const int RACER_OFFROAD = 8;   // オフロード適性
        public const int RACER_WET = 9;   // 湿地適性
        public const int RACER_FROZEN = 10;   // 冠雪適性
        public const int RACER_PARTS1 = 11;   // パーツ１ ID
        public const int RACER_PARTSLV1 = 12;   // パーツ１ レベル
        public const int RACER_PARTS2 = 13;   // パーツ２ ID
        public const int RACER_PARTSLV2 = 14;   // パーツ２ レベル
        public const int RACER_END = 15;

        // エントリーフラグ
        public const int FLAG_INIT_FIND = 0x1;   // 初期状態で「発見済み」になっているか
        /// <summary>
        /// Bits tested with Check on flag_. NewGame may add FLAG_WORLD, and GetPrizeRatio switches
        /// to the easier prize table when FLAG_PRIZE_REVISE is set.
        /// </summary>
        public const int FLAG_WORLD = 0x2;   // ワールドマップに出現するか
        public const int FLAG_MAINGP = 0x4;   // メインＧＰ
        public const int FLAG_GRID_REVISE = 0x8;   // グリッドに賞金補正をかけるか
        public const int FLAG_PRIZE_REVISE = 0x10;   // 賞金に補正をかけるか
        public const int FLAG_REVIEW = 0x20;   // 再挑戦

        // ステート
        public const int STATE_UNFINDED = 0;   // 未発見
        /// <summary>
        /// Values of state_. ChangeState treats only the move from STATE_UNFINDED to STATE_FINDED
        /// specially; EntryFinish sets STATE_COMPLETE or STATE_CLOSE.
        /// </summary>
        public const int STATE_FINDED = 1;   // 発見場所
        public const int STATE_FINISH = 2;   // 終了
        public const int STATE_CLOSE = 3;   // リトライ期間待ち
        public const int STATE_COMPLETE = 4;   // コンプリート

        // ＧＰエントリー有効時間
        public const long GPENTRY_TIME_LENGTH = 3 * 60 * 60 * 1000L;

        // 天気
        public const int WEATHER_FINE = 0;   // 晴
        /// <summary>
        /// Indexes into WEATHER_NAMES and WEATHERICONS; the per-race weather in weathers_ is also
        /// passed to CircuitData.GetRoad to pick the road type.
        /// </summary>
        public const int WEATHER_RAIN = 1;   // 雨
        public const int WEATHER_SNOW = 2;   // 雪
        public const int WEATHER_SNOW2 = 3;   // 降雪

        // 時間帯
        public const int TIMEZONE_MORNING = 0;   // 朝
        /// <summary>
        /// Indexes into TIMEZONECOLORS and TIMEZONENAMES; IsNight counts both TIMEZONE_EVENING and
        /// TIMEZONE_NIGHT as night.
        /// </summary>
        public const int TIMEZONE_DAYTIME = 1;   // 昼
        public const int TIMEZONE_EVENING = 2;   // 夕
        public const int TIMEZONE_NIGHT = 3;   // 夜

        // 特殊エントリー：登場周期
        public const long SPECIALENTRY_APPEAR_LENGTH = 8;

        // 実績特効：経験値
        public const int SPECIALEFFECT_EXP = 0;

        /// <summary>
        /// Indexed by weather value, so the four entries line up with WEATHER_FINE through
        /// WEATHER_SNOW2; WEATHER_SNOW2 reuses the fine label.
        /// </summary>
        public static readonly string[] WEATHER_NAMES = new string[] { "晴", "雨", "雪", "晴" };
        /// <summary>
        /// Icon index per weather value, with -1 for fine and for WEATHER_SNOW2.
        /// </summary>
        public static readonly int[] WEATHERICONS = new int[] { -1, 0, 1, -1 };
        /// <summary>
        /// One RGB triple per time zone, in the order of the TIMEZONE_ constants.
        /// </summary>
        public static readonly int[][] TIMEZONECOLORS = new int[][] { new int[] { 200, 230, 255 }, new int[] { 255, 255, 255 }, new int[] { 255, 160, 80 }, new int[] { 17, 40, 126 } };
        /// <summary>
        /// Display names per time zone, in the same order as TIMEZONECOLORS.
        /// </summary>
        public static readonly string[] TIMEZONENAMES = new string[] { "早晨", "中午", "傍晚", "夜晚" };
        // 特殊エントリー：登場時刻
        public static readonly int[] SPECIALENTRY_APPEAR_TIMING = new int[] { 4, 12, 20 };

        // その週限定レース
        public const int ID_MASTER_GP = 9;
        /// <summary>
        /// Besides naming an entry, this value is the save_.ints index where Entry stores the id of
        /// a running non-GP entry and EntryFinish writes -1 back.
        /// </summary>
        public const int ID_TOCHIGI = 22;
        /// <summary>
        /// Entry IDs of the weekly races listed in WEEKRACES.
        /// </summary>
        public const int ID_EXP_RACE = 110;
        public const int ID_OIL_RACE = 111;
        public const int ID_COIN_RACE = 112;
        public const int ID_EGG_RACE = 113;

        // その週限定レースのパラメータ
        public const int WR_RACE = 0;
        /// <summary>
        /// Column indexes into each WEEKRACES row.
        /// </summary>
        public const int WR_CHARA = 1;
        public const int WR_WEEK = 2;
        public const int WR_DAYS = 3;
        public const int WR_EVENT = 4;

        /// <summary>
        /// One row per weekly race, columns in WR_ order, so WEEKRACES[i][WR_RACE] is the entry ID
        /// and WEEKRACES[i][WR_EVENT] the event number.
        /// </summary>
        public static readonly int[][] WEEKRACES = new int[][] {
                // エントリーＩＤ、キャラ、曜日、日数、イベント
                new int[] { ID_EXP_RACE, 18, 2, 1, 429 }
                ,
                new int[] { ID_OIL_RACE, 19, 1, 1, 430 }
                ,
                new int[] { ID_COIN_RACE, 20, 6, 2, 431 }
                ,
                new int[] { ID_EGG_RACE, 21, 3, 1, 432 }};

        // 賞金割合（入賞順）
        private static readonly int[] PRIZE_RATIO_EASY = new int[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10, 10, 10 };
        /// <summary>
        /// Percent of the prize paid by finishing position, read by GetPrizeRatio with
        /// PRIZE_RATIO_EASY in its place when FLAG_PRIZE_REVISE is set; both have 12 entries, so
        /// ranks must stay within 0..11.
        /// </summary>
        private static readonly int[] PRIZE_RATIO = new int[] { 100, 50, 40, 30, 20, 10, 10, 10, 10, 10, 10, 10 };
        /// <summary>
        /// Read by GetMatchGrainRatio for ranks 0..11; rank -1 is answered there with 10 without
        /// touching the table.
        /// </summary>
        private static readonly int[] NATCH_GRAIN_RATIO = new int[] { 100, 50, 45, 40, 35, 30, 30, 30, 10, 10, 10, 10 };
        // ランキングポイント（入賞順）
        private static readonly int[] RANK_POINTS = new int[] { 13, 10, 8, 6, 5, 4, 3, 2, 1, 0 };
        // 饗宴ランキング割合（エントリー内順位）
        private static readonly int[] RANK_EXP_RATIO = new int[] { 100, 90, 80, 70, 60, 50, 40, 30, 30, 30, 30, 30 };

        ///////////////////////////////////////////////////////////////////////
        // 初期状態エントリー

        static public AppData apdat_;
        // 名前
        public string name_;
        // 種類
        public int type_;
        // 必要ライセンスＩＤ
        public int license_;
        // トロフィーＩＤ
        public int trophy_;
        // 表彰式の背景画像ＩＤ
        public int ceremony_;
        // 最初に入手できるキャスケット数
        public int casketsFirst_;
        // 難易度
        public int difficulty_;
        // 最初の賞金
        public int prizeMoneyFirst_;
        // 最初に出現するアイテム、消費アイテム
        public int[][] prizeItemFirst_;
        /// <summary>
        /// Same layout as prizeItemFirst_: rows of {packed DataPack, quantity}, where a first value
        /// of -1 means no item. NewGame passes both lists through Util.ArrayCopy into prizes_ and
        /// partic_.
        /// </summary>
        public int[][] prizeParticFirst_;
        // 実績特効
        public int specialEffectId_;
        /// <summary>
        /// Only a specialEffectId_ equal to SPECIALEFFECT_EXP has an effect, in GetExperience,
        /// which scales by specialEffectValue_ percent; Load resets both to -1 and 0.
        /// </summary>
        public int specialEffectValue_;
        // 参加条件（排気量）
        public int qualifyDisplace_;
        // 参加条件（ボディスタイル）
        public int qualifyBodyStyle_;
        // 観客数
        public int audienceCount_;
        // 最初の観客
        public int[] audiencesFirst_;
        // リトライ可能時間の長さ
        public long reAppearTimeLength_;
        // エントリー時のＳＥ
        public int entrySE_;
        // 最初のサーキットＩＤ、時間帯、天気、気温
        public int[][] circuitsFirst_;
        // 最初のレーサー
        public int[][] racersFirst_;
        // 出現、終了タイミング
        public int timing_;
        // 出現条件
        public int[][] termsScript_;
        // スクリプト：発見時
        public int[][] findsScript_;
        // スクリプト：タイトル獲得条件
        public int[][] champScriptTerm_;
        // スクリプト：タイトル獲得時
        public int[][] champScriptTrue_;
        // スクリプト：タイトルを獲得できなかった
        public int[][] champScriptFalse_;
        // 解説文
        public string explain_;

        ///////////////////////////////////////////////////////////////////////
        // 保存項目

        // 発見しているか、どのくらい進んでいるか
        public int state_;
        // 新しく出現したエントリーか
        public bool new_;
        // 読んだか
        public bool read_;
        // 最後のレースを行った時刻
        public long lastRaceTime_;
        // 次に行うレース
        public int nextCircuit_;
        // エントリー中に記録した最高順位
        public int highRank_;
        // レース結果の記録
        public EntryRecord record_;
        // 挑戦回数
        public int entries_;
        // 優勝した回数
        public int championCount_;
        // エントリーした回数
        public int entryCount_;
        // 最後に挑戦した結果の記録
        public EntryRecord oldRecord_;
        // 出現するアイテム、消費アイテム
        public int[][] prizes_;
        /// <summary>
        /// Working prize lists with {packed, quantity} rows; Serialize writes a length of -1 for
        /// null. GetPrizeItem and GetPrizePartic unpack them through caches, and LevelUp halves the
        /// quantities on the first level-up.
        /// </summary>
        public int[][] partic_;
        // サーキット順の気温
        public int[] temperatures_;
        // サーキット順の天気
        public int[] weathers_;
        // 再挑戦可能時刻
        public long appearBeginTime_;
        // 再挑戦可能になるまでの時間
        public long appearTimeLength_;

        ///////////////////////////////////////////////////////////////////////
        // 作成項目

        // エントリーレベル
        public int level_;
        // 賞金
        public int prizeMoney_;
        // サーキット順のＩＤ、時間帯、天気、気温
        public int[][] circuits_;
        // サーキット順のＩＤ、速度、加速力、旋回力
        public int[][] racers_;
        // 表示順序
        public int sort_;
        // 速度アップ
        public int speckUp_;
        // 観客
        public int[] audiences_;
        // 周回数アップ回数
        public int levelupCount_;
        // 周回数アップ可能
        public bool levelupPossible_;
        // 所有キャスケット数
        public int caskets_;
        // ランクポイント
        private int rankPoint_;
        // ランクポイントが下がる可能性
        public bool rankPointDown_;
        // 入賞賞品を取得済み
        public bool acquireWinningPrize_;
        // 参加賞を取得済み
        public bool acquireParticPrize_;
        // ライバル
        public Car rivalCar_;
        // 勝率
        public int winningPercent_;
        /// <summary>
        /// Best winning percentage; stored only for TYPE_RIVAL, in place of the prize lists.
        /// </summary>
        public int highWinningPercent_;
        // 優勝したときのベストタイム
        public int bestTime_;
        // 優勝したときの記録
        public CarRecord winningRecord_;
        // ＧＰの出現開始時刻
        public long gpEntryTimeBegin_;

        // 賞品のキャッシュ
        public DataPack[] GetPrizeItem_Result;
        /// <summary>
        /// Snapshot of prizes_ taken when GetPrizeItem_Result was built; GetPrizeItem compares it
        /// pair by pair and rebuilds the cache on any difference.
        /// </summary>
        public int[][] GetPrizeItem_Item;
        /// <summary>
        /// Cache for GetPrizePartic, checked against the copy of partic_[0] kept in
        /// GetPrizePartic_Item.
        /// </summary>
        public DataPack GetPrizePartic_Result;
        public int[] GetPrizePartic_Item;

        ///////////////////////////////////////////////////////////////////////
        // コンストラクタ

        // プログラムにて新作る場合
        public EntryData()
        {
            // Fills the fields with the InitOriginalEntry defaults; circuitsFirst_, racersFirst_
            // and prizeMoneyFirst_ stay at their language defaults.
            InitOriginalEntry();
        }

        // プログラムにて新作る場合
        public EntryData(int no)
        {
            // apdat_ is static and shared by every entry, so the first constructor to run fetches
            // the singleton and later ones reuse it.
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
            }
            // Only the id and display order are set here; every other field keeps its language
            // default (null arrays, zero numbers, false flags).
            id_ = sort_ = no;
        }

        // ＣＳＶから読み込む場合
        public EntryData(int no, string src)
        {
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
            }
            id_ = sort_ = no;
            // Load overwrites id_ with the first column of the row, while sort_ keeps the
            // constructor argument, so the two differ if the row's id is not no.
            Load(src);
        }

        // チーム対戦を作る場合
        public EntryData(TeamData team, int[] circuitParams, int money, DataPack[] prizes, DataPack[] partic = null)
        {
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
            }
            CircuitData circuit = apdat_.circuitData_[circuitParams[0]];
            game.multiplay.OnlineTeam enemy = team.onlineTeam_;

            // Defaults come first so the match-specific assignments below replace them.
            InitOriginalEntry();

            // A match has exactly one circuit; the caller's circuitParams row is stored by
            // reference, and temperatures_ and weathers_ take their fixed values from it rather
            // than from ResetWeather.
            type_ = TYPE_MATCH;
            circuits_ = new int[][] { circuitParams };
            temperatures_ = new int[] { circuitParams[CIRCUIT_TEMPER] };
            weathers_ = new int[] { circuitParams[CIRCUIT_WEATHER] };
            if (prizes != null)
            {
                prizes_ = new int[prizes.Length][];
                for (int k=0;k<prizes.Length;k++)
                {
                    // The quantity defaults to 1 when the DataPack carries no option array,
                    // otherwise its first option value is used; the pack itself is stored in
                    // packed integer form via PackElements.
                    int opt = 1;
                    if (prizes[k].opt_ != null)
                    {
                        opt = prizes[k].opt_[0];
                    }
                    prizes_[k] = new int[] { apdat_.PackElements(prizes[k]), opt };
                }
            }
            // Same conversion as the prizes. When partic is null, partic_ keeps whatever it held;
            // GetPrizePartic returns null for matches before reading it.
            if (partic != null)
            {
                partic_ = new int[partic.Length][];
                for (int k=0 ; k<partic.Length ; k++)
                {
                    int opt = 1;
                    if (partic[k].opt_ != null)
                    {
                        opt = partic[k].opt_[0];
                    }
                    partic_[k] = new int[] { apdat_.PackElements(partic[k]), opt };
                }
            }

            // Indexes 1, 2 and 3 of the opposing team's car spec are speed, accel and curve, the
            // same slots MakeCar writes; they seed the single main racer row, whose other columns
            // start at -1 so SetAutoData later fills defaults.
            int[] backup = Util.ArrayCopy(enemy.carSpeck_);
            racers_ = new int[1][] { new int[RACER_END] };
            Util.ArrayInit(racers_, -1);
            racers_[0][RACER_TEAM] = team.id_;
            racers_[0][RACER_SPEED] = backup[1];
            racers_[0][RACER_ACCEL] = backup[2];
            racers_[0][RACER_CURVE] = backup[3];
            // MakeSubRacers calls GetCircuit and GetRoad, which read circuits_ and weathers_, so
            // those are assigned above first; it also reads downforce at index 18 and the four
            // aptitudes at 22 to 25 of the full spec array.
            MakeSubRacers(backup);
            // The title is built from the team passed in rather than looked up in
            // apdat_.teamData_.
            ResetName(team);
            // Forced, so level, rank points, prize and the sub racers' stats are all recomputed
            // from the new main row; prizeMoney_ is then replaced by the caller's amount.
            SetAutoData(true);
            prizeMoney_ = money;
        }

        // エントリー初期化（初めて作る用）
        public void InitOriginalEntry()
        {
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
            }
            // id_ of -1 marks an entry not tied to a CSV row; constructors that take a number
            // assign id_ themselves.
            id_ = -1;
            name_ = string.Empty;
            type_ = TYPE_FREE;
            level_ = 1;
            license_ = -1;
            trophy_ = 0;
            ceremony_ = 0;
            prizeMoney_ = 0;
            casketsFirst_ = 0;
            // difficulty_ and audienceCount_ start at 100; the restriction fields (license,
            // qualification, special effect) use -1 for none.
            difficulty_ = 100;

            // The placeholder row {-1, 1} is read as "no item" by GetPrizeItemNum, GetPrizeItem
            // and GetPrizePartic.
            prizeItemFirst_ = new int[][] { new int[] { -1, 1 } };
            prizeParticFirst_ = new int[][] { new int[] { -1, 1 } };

            specialEffectId_ = -1;
            specialEffectValue_ = 0;
            qualifyBodyStyle_ = -1;
            qualifyDisplace_ = -1;
            audienceCount_ = 100;
            audiencesFirst_ = new int[0];
            reAppearTimeLength_ = 0;
            entrySE_ = 0;

            // One all-zero circuit row keeps index 0 valid for GetCircuit and the other per-race
            // getters; temperatures_ and weathers_ get one matching slot.
            circuits_ = new int[][] { new int[CIRCUIT_END] };
            timing_ = 0;
            termsScript_ = new int[0][];
            findsScript_ = new int[0][];
            champScriptTerm_ = new int[0][];
            champScriptTrue_ = new int[0][];
            champScriptFalse_ = new int[0][];
            explain_ = string.Empty;
            flag_ = 0x0;

            prizes_ = new int[0][];
            temperatures_ = new int[1];
            weathers_ = new int[1];

            // Candidates are characters with flag 0x80 and state_ 1; random removals trim the list
            // until at most three remain, so five candidates lose two randomly chosen ones.
            List<int> audiences = new List<int>();
            foreach (Character chara in apdat_.characters_)
            {
                if (chara != null && chara.Check(0x80) && chara.state_ == 1)
                {
                    audiences.Add(chara.id_);
                }
            }
            while (3 < audiences.Count)
            {
                audiences.RemoveAt(Util.Random(audiences.Count));
            }
            // audiences_ and audiencesFirst_ end up referring to the same array object.
            audiences_ = audiencesFirst_ = audiences.ToArray();
        }

        // エントリーデータデータ初期化（ＣＳＶファイルから読み込む場合）
        public void Load(string src)
        {
            // Columns are consumed strictly in order through n, so adding a column to the data
            // means adding a read at the same position here. Numbers go through JInteger.ParseInt
            // or JLong.ParseLong, lists through the Util and AppData array parsers, and scripts
            // through EventData.ReadScript.
            int n = 0;
            string[] buf = StringUtil.Split(src, "\t");
            id_ = java.lang.JInteger.ParseInt(buf[n++]);
            name_ = buf[n++];
            type_ = java.lang.JInteger.ParseInt(buf[n++]);
            license_ = java.lang.JInteger.ParseInt(buf[n++]);
            trophy_ = java.lang.JInteger.ParseInt(buf[n++]);
            ceremony_ = java.lang.JInteger.ParseInt(buf[n++]);
            casketsFirst_ = java.lang.JInteger.ParseInt(buf[n++]);
            difficulty_ = java.lang.JInteger.ParseInt(buf[n++]);
            prizeMoneyFirst_ = java.lang.JInteger.ParseInt(buf[n++]);
            prizeItemFirst_ = Util.GetInt2Array(buf[n++]);
            prizeParticFirst_ = Util.GetInt2Array(buf[n++]);
            // The special effect is not a column of the row; it is reset to none here.
            specialEffectId_ = -1;
            specialEffectValue_ = 0;
            qualifyDisplace_ = java.lang.JInteger.ParseInt(buf[n++]);
            qualifyBodyStyle_ = java.lang.JInteger.ParseInt(buf[n++]);
            audienceCount_ = java.lang.JInteger.ParseInt(buf[n++]);
            audiencesFirst_ = AppData.GetIntArray(buf[n++]);
            reAppearTimeLength_ = java.lang.JLong.ParseLong(buf[n++]);
            entrySE_ = java.lang.JInteger.ParseInt(buf[n++]);

            circuitsFirst_ = AppData.GetInt2Array(buf[n++]);
            racersFirst_ = AppData.GetInt2Array(buf[n++]);

            timing_ = java.lang.JInteger.ParseInt(buf[n++]);
            termsScript_ = EventData.ReadScript(buf[n++]);
            findsScript_ = EventData.ReadScript(buf[n++]);
            champScriptTerm_ = EventData.ReadScript(buf[n++]);
            champScriptTrue_ = EventData.ReadScript(buf[n++]);
            champScriptFalse_ = EventData.ReadScript(buf[n++]);
            explain_ = buf[n++];
            flag_ = java.lang.JInteger.ParseInt(buf[n++]);

            // For a grand prix, any circuit whose open time is not positive gets a default in
            // milliseconds: 60,000 for the first race, 1,800,000 for the last and 900,000 for the
            // ones between. Four zero rows become 60,000, 900,000, 900,000, 1,800,000; a one-race
            // GP takes the first-race value because t == 0 is tested first.
            if (type_ == EntryData.TYPE_GRANDPRIX)
            {
                for (int t = 0; t < circuitsFirst_.Length; t++)
                {
                    if (circuitsFirst_[t][EntryData.CIRCUIT_OPEN_TIME] > 0)
                    {
                        continue;
                    }
                    if (t == 0)
                    {
                        circuitsFirst_[t][EntryData.CIRCUIT_OPEN_TIME] = 1000 * 60;
                    }
                    else if (t == circuitsFirst_.Length - 1)
                    {
                        circuitsFirst_[t][EntryData.CIRCUIT_OPEN_TIME] = 1000 * 60 * 30;
                    }
                    else
                    {
                        circuitsFirst_[t][EntryData.CIRCUIT_OPEN_TIME] = 1000 * 60 * 15;
                    }
                }
            }

            // These are reference assignments, so in-place edits to rows of circuits_ or racers_
            // are also seen through circuitsFirst_ and racersFirst_.
            prizeMoney_ = prizeMoneyFirst_;
            circuits_ = circuitsFirst_;
            racers_ = racersFirst_;

            // For non-rival entries, entries_ counts distinct team IDs among the racers with a
            // 128-slot table, so team IDs must be below 128; racers on teams 3, 3 and 5 give 2.
            // Rival entries count every racer row.
            bool[] check = new bool[128];
            if (type_ == TYPE_RIVAL)
            {
                entries_ = racers_.Length;
            }
            else
            {
                for (int i = 0; i < racers_.Length; i++)
                {
                    check[racers_[i][RACER_TEAM]] = true;
                }
                entries_ = 0;
                for (int i = 0; i < check.Length; i++)
                {
                    if (check[i])
                    {
                        entries_++;
                    }
                }
            }
        }

        // 新しく出現したエントリーのフラグを立てる
        public void ChangeState(int state)
        {
            // Only the first discovery, from UNFINDED to FINDED, sets new_ and, for a grand prix,
            // turns on app flag 0x1 when it is off; every other transition only stores the new
            // state.
            if (state_ == STATE_UNFINDED)
            {
                if (state == STATE_FINDED)
                {
                    new_ = true;

                    // 世界地図フラグを立てる
                    if (type_ == TYPE_GRANDPRIX && !apdat_.Check(0x1))
                    {
                        apdat_.On(0x1);
                    }
                }
            }

            state_ = state;
        }

        // ニューゲーム時にエントリーデータを初期化
        public override void NewGame()
        {
            // Recycled slots keep whatever they hold.
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }

            // Resets the per-playthrough progress; record_, oldRecord_, lastRaceTime_, bestTime_
            // and level_ are not touched here.
            state_ = STATE_UNFINDED;
            new_ = false;
            nextCircuit_ = 0;
            highRank_ = -1;
            championCount_ = 0;
            entryCount_ = 0;
            // The working prize lists come from the definition lists; later level-ups and
            // acquisition flags act on prizes_ and partic_.
            prizes_ = Util.ArrayCopy(prizeItemFirst_);
            partic_ = Util.ArrayCopy(prizeParticFirst_);
            speckUp_ = 0;
            audiences_ = audiencesFirst_;
            levelupCount_ = 0;
            levelupPossible_ = false;
            caskets_ = casketsFirst_;
            rankPoint_ = 0;
            rankPointDown_ = false;
            acquireWinningPrize_ = false;
            acquireParticPrize_ = false;
            winningPercent_ = 0;
            highWinningPercent_ = 0;
            winningRecord_ = null;

            // 参加賞：おたっしゃ針
            if (prizeParticFirst_.Length > 0)
            {
                // When the first participation prize is item 0 with a quantity of 0 or less, a
                // quantity is computed from the main racer: 600 plus 30% of GetBasePrize, rounded
                // by Util.GetRoundValue. A base prize of 6741 gives 600 + 2022 = 2622 before
                // rounding.
                DataPack dp = apdat_.UnpackElements(prizeParticFirst_[0][0]);
                if (dp != null && dp.type_ == DataPack.TYPE_ITEM && dp.Get<ItemData>().id_ == 0 && prizeParticFirst_[0][1] <= 0)
                {
                    prizeParticFirst_[0][1] = Util.GetRoundValue(600 + GetBasePrize(racers_[0][RACER_SPEED], racers_[0][RACER_ACCEL], racers_[0][RACER_CURVE]) * 30 / 100);
                }
            }

            // サーキットの試走周回数を初期化
            for (int i = 0; i < circuits_.Length; i++)
            {
                // Raises each circuit's lap count to at least that circuit's lapsMin_.
                CircuitData circuit = apdat_.circuitData_[circuits_[i][CIRCUIT_ID]];
                circuits_[i][CIRCUIT_LAPS] = AppData.ClampMin(circuits_[i][CIRCUIT_LAPS], circuit.lapsMin_);
            }

            // Match and rival entries start with rankPointDown_ set, which makes GetRankPoint pay
            // the reduced share.
            if (type_ == TYPE_MATCH || type_ == TYPE_RIVAL)
            {
                rankPointDown_ = true;
            }

            // ＧＰ、ライセンスはステ時の内容を戻す
            if (type_ == TYPE_FREE || type_ == TYPE_GRANDPRIX || type_ == TYPE_LICENSE || type_ == TYPE_RIVAL)
            {
                // Free, grand prix, license and rival entries go back to the CSV prize, circuits
                // and racers; match, special and weekly entries keep their current ones.
                prizeMoney_ = prizeMoneyFirst_;
                circuits_ = circuitsFirst_;
                racers_ = racersFirst_;
            }

            // Weather and temperature are rolled after the circuit list is final, so they match
            // the rows now in circuits_.
            ResetWeather();

            // ワールド出現
            if (type_ != TYPE_GRANDPRIX)
            {
                // Every type except grand prix gets FLAG_WORLD when its first circuit has
                // chartCountry_ -1; the bit is only added here, never cleared.
                CircuitData circuit = apdat_.circuitData_[circuits_[0][CIRCUIT_ID]];
                if (circuit.chartCountry_ == -1)
                {
                    flag_ |= FLAG_WORLD;
                }
            }

            // Forcing UNFINDED first makes the following ChangeState(STATE_FINDED) count as a
            // first discovery, so entries flagged FLAG_INIT_FIND get new_ set.
            ChangeState(STATE_UNFINDED);
            if (Check(FLAG_INIT_FIND))
            {
                ChangeState(STATE_FINDED);
            }

            if (type_ == TYPE_RIVAL)
            {
                // Rival entries build the rival car from racer row 0, regenerate the sub racers
                // from that car's spec, and store the result as racersFirst_, so later restores to
                // racersFirst_ bring those sub racers back.
                rivalCar_ = MakeCar(0);

                // サブレーサー作成
                int[] speck = Util.ArrayCopy(rivalCar_.speck_);
                MakeSubRacers(speck);
                racersFirst_ = racers_;
            }

            // Not forced, so only values still at their unset markers are filled: stats at -1,
            // level_ 0, rankPoint_ 0 (reset above) and prizeMoney_ at 0 or below.
            SetAutoData();
        }

        // 自動で設定するデータをセットする
        public void SetAutoData(bool force = false)
        {
            // メインデータからサブレーサーを求める
            int[] upkeys = new int[] { RACER_SPEED, RACER_ACCEL, RACER_CURVE };
            // With no racer rows nothing is derived, including level, rank points and prize.
            if (racers_ == null || racers_.Length == 0)
            {
                return;
            }
            int[] mains = racers_[0];
            int[] gaps = new int[3];
            // Step between consecutive racers per stat: need/30 (need/20 for matches), plus a
            // Graph.Easing bonus once the main value reaches 100 and another at 150, capped at
            // need/(racers + 1) so the last racer stays above zero. For need 90 with five racers
            // the step is 3, giving 90, 87, 84, 81, 78.
            for (int i = 0; i < gaps.Length; i++)
            {
                int need = mains[upkeys[i]];
                gaps[i] = need / 30;
                if (type_ == TYPE_MATCH)
                {
                    gaps[i] = need / 20;
                }
                if (need >= 100)
                {
                    gaps[i] += Graph.Easing(0, 5, 50, need - 100, 0);
                }
                if (need >= 150)
                {
                    gaps[i] += Graph.Easing(0, 5, 50, need - 150, 0);
                }
                gaps[i] = AppData.ClampMax(gaps[i], need / (racers_.Length + 1));
            }
            // A stat is written only while it is -1 unless force is set; row 0 always gets its own
            // value back because i is 0.
            for (int i = 0; i < racers_.Length; i++)
            {
                int[] racer = racers_[i];
                for (int j = 0; j < upkeys.Length; j++)
                {
                    int key = upkeys[j];
                    if (racer[key] == -1 || force)
                    {
                        racer[key] = mains[key] - i * gaps[j];
                    }
                }
                // Every sub racer takes the main row's columns from RACER_DOWNFORCE to the end
                // (aptitudes and parts) as they stand, replacing its own; row 0 is processed
                // first, so its defaults below are already filled when they are copied.
                if (i != 0)
                {
                    int sta = RACER_DOWNFORCE;
                    Array.Copy(mains, sta, racer, sta, RACER_END - sta);
                }
                // Defaults for columns still at -1: downforce 0, on-road, off-road and wet 100,
                // frozen 80.
                if (racer[RACER_DOWNFORCE] == -1)
                {
                    racer[RACER_DOWNFORCE] = 0;
                }
                if (racer[RACER_ONROAD] == -1)
                {
                    racer[RACER_ONROAD] = 100;
                }
                if (racer[RACER_OFFROAD] == -1)
                {
                    racer[RACER_OFFROAD] = 100;
                }
                if (racer[RACER_WET] == -1)
                {
                    racer[RACER_WET] = 100;
                }
                if (racer[RACER_FROZEN] == -1)
                {
                    racer[RACER_FROZEN] = 80;
                }
            }

            // レベル設定
            if (level_ == 0 || force)
            {
                // CalcLevel works from the main row; level_ is recomputed only when 0 or forced.
                level_ = CalcLevel();
            }

            // ランクポイント
            if (rankPoint_ == 0 || force)
            {
                // A rankPoint_ of 0 is treated as not yet computed.
                ResetRankPoint();
            }

            // 賞金設定
            int prize = GetBasePrize(mains[RACER_SPEED], mains[RACER_ACCEL], mains[RACER_CURVE]);
            // prizeMoney_ is set from the main row's GetBasePrize only when it is 0 or below or
            // forced; a grand prix total is ten times the base before rounding.
            if (prizeMoney_ <= 0 || force)
            {
                if (type_ == TYPE_GRANDPRIX)
                {
                    prizeMoney_ = Util.GetRoundValue(prize * 10);
                }
                else
                {
                    prizeMoney_ = prize;
                }
            }

            // サーキットごとの賞金設定
            if (type_ == TYPE_GRANDPRIX)
            {
                // Per-circuit GP prizes are filled where not positive, or everywhere when forced.
                // The percentage comes from Graph.Easing with 60 and the value of ID_EXP_RACE
                // (110) as end points, circuits_.Length - 1 as span and the circuit index as
                // position; the product is taken in long, divided by 100, then truncated to
                // hundreds.
                for (int i = 0; i < circuits_.Length; i++)
                {
                    if (!force && circuits_[i][CIRCUIT_PRIZE] > 0)
                    {
                        continue;
                    }
                    circuits_[i][CIRCUIT_PRIZE] = (int)(prize * (long)Graph.Easing(60, EntryData.ID_EXP_RACE, circuits_.Length - 1, i, 0) / 100 / 100 * 100);
                }
            }
        }

        /// <summary>
        /// Base prize from the average of the three stats: 1200 + 500 per level + average squared /
        /// 100 + 400 per level squared, clamped to 1000..1000000 and rounded by Util.GetRoundValue.
        /// With all stats 210 the level is 3 and the sum is 1200 + 1500 + 441 + 3600 = 6741.
        /// </summary>
        public static int GetBasePrize(int speed, int accel, int curve)
        {
            int level = CalcLevel(speed, accel, curve);
            int rawspeed = (speed + accel + curve) / 3;
            long prize = 1200 + level * 500 + rawspeed * rawspeed / 100 + level * level * 400;
            return Util.GetRoundValue((int)AppData.Clamp(prize, 1000, 1000000));
        }

        // デシリアライズ
        public override void Deserialize(InputStream stream)
        {
            // Reads fields in exactly the order Serialize writes them, so a change to one side
            // needs the same change on the other. The type comes first because it decides which
            // optional blocks follow.
            type_ = StreamUtil.ReadInt(stream);
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }
            // Working prize, circuits, racers and audiences, read with the same width argument 4
            // that the matching WriteArray calls use.
            prizeMoney_ = StreamUtil.ReadInt(stream);
            circuits_ = StreamUtil.ReadArray<int[][]>(stream, 4);
            racers_ = StreamUtil.ReadArray<int[][]>(stream, 4);
            audiences_ = StreamUtil.ReadArray<int[]>(stream, 4);

            // やり直し後最初の１回目はデフォルトの賞金、レース状況を使用する
            if (type_ == TYPE_FREE || type_ == TYPE_LICENSE || type_ == TYPE_RIVAL || (type_ == TYPE_GRANDPRIX && championCount_ == 0))
            {
                // The values just read are replaced with the CSV ones for free, license and rival
                // entries, and for a grand prix while championCount_ is 0; championCount_ here is
                // the value already in memory, as the stored counter is read further down.
                prizeMoney_ = prizeMoneyFirst_;
                circuits_ = circuitsFirst_;
                racers_ = racersFirst_;
            }

            // Match and special entries carry their definition fields in the save; this block must
            // stay one for one with the matching block in Serialize, including both termsScript_
            // entries.
            if (type_ == TYPE_MATCH || type_ == TYPE_SPECIAL)
            {
                name_ = StreamUtil.ReadString(stream);
                license_ = StreamUtil.ReadInt(stream);
                trophy_ = StreamUtil.ReadInt(stream);
                ceremony_ = StreamUtil.ReadInt(stream);
                difficulty_ = StreamUtil.ReadInt(stream);
                prizeItemFirst_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                specialEffectId_ = StreamUtil.ReadInt(stream);
                specialEffectValue_ = StreamUtil.ReadInt(stream);
                qualifyDisplace_ = StreamUtil.ReadInt(stream);
                qualifyBodyStyle_ = StreamUtil.ReadInt(stream);
                audienceCount_ = StreamUtil.ReadInt(stream);
                entrySE_ = StreamUtil.ReadInt(stream);
                timing_ = StreamUtil.ReadInt(stream);
                termsScript_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                findsScript_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                champScriptTerm_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                champScriptTrue_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                champScriptFalse_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                termsScript_ = StreamUtil.ReadArray<int[][]>(stream, 4);
                entries_ = StreamUtil.ReadInt(stream);
            }
            // Weekly entries carry only these four definition fields.
            if (type_ == TYPE_WEEK)
            {
                ceremony_ = StreamUtil.ReadInt(stream);
                specialEffectId_ = StreamUtil.ReadInt(stream);
                specialEffectValue_ = StreamUtil.ReadInt(stream);
                audienceCount_ = StreamUtil.ReadInt(stream);
            }

            // state_ is stored as one byte.
            state_ = StreamUtil.ReadByte(stream);
            new_ = StreamUtil.ReadBoolean(stream);
            lastRaceTime_ = StreamUtil.ReadLong(stream);
            nextCircuit_ = StreamUtil.ReadInt(stream);
            highRank_ = StreamUtil.ReadInt(stream);
            championCount_ = StreamUtil.ReadInt(stream);
            entryCount_ = StreamUtil.ReadInt(stream);
            bool flag;
            // A boolean precedes each optional record, so a null record_ or oldRecord_ comes back
            // as null.
            flag = StreamUtil.ReadBoolean(stream);
            if (flag)
            {
                record_ = new EntryRecord();
                record_.Deserialize(stream);
            }
            flag = StreamUtil.ReadBoolean(stream);
            if (flag)
            {
                oldRecord_ = new EntryRecord();
                oldRecord_.Deserialize(stream);
            }
            // Rival entries store no prize lists: they are taken from the definition and the two
            // win percentages are read instead. Other types read each list as a length, -1 for
            // null, followed by {packed, quantity} pairs.
            if (type_ == TYPE_RIVAL)
            {
                prizes_ = Util.ArrayCopy(prizeItemFirst_);
                partic_ = Util.ArrayCopy(prizeParticFirst_);

                winningPercent_ = StreamUtil.ReadInt(stream);
                highWinningPercent_ = StreamUtil.ReadInt(stream);
            }
            else
            {
                prizes_ = null;
                partic_ = null;
                int length = StreamUtil.ReadInt(stream);
                if (length != -1)
                {
                    prizes_ = new int[length][];
                    for (int i = 0; i < prizes_.Length; i++)
                    {
                        prizes_[i] = new int[2];
                        prizes_[i][0] = StreamUtil.ReadInt(stream);
                        prizes_[i][1] = StreamUtil.ReadInt(stream);
                    }
                }
                length = StreamUtil.ReadInt(stream);
                if (length != -1)
                {
                    partic_ = new int[length][];
                    for (int i = 0; i < partic_.Length; i++)
                    {
                        partic_[i] = new int[2];
                        partic_[i][0] = StreamUtil.ReadInt(stream);
                        partic_[i][1] = StreamUtil.ReadInt(stream);
                    }
                }
            }
            weathers_ = StreamUtil.ReadArray<int[]>(stream, 4);
            temperatures_ = StreamUtil.ReadArray<int[]>(stream, 4);
            levelupCount_ = StreamUtil.ReadInt(stream);
            levelupPossible_ = StreamUtil.ReadBoolean(stream);

            caskets_ = StreamUtil.ReadInt(stream);

            // Appearance timing exists only for special and weekly entries, and the GP start time
            // and speckUp_ only for a grand prix, matching the conditions in Serialize.
            if (type_ == TYPE_SPECIAL || type_ == TYPE_WEEK)
            {
                appearBeginTime_ = StreamUtil.ReadLong(stream);
                appearTimeLength_ = StreamUtil.ReadLong(stream);
            }
            if (type_ == TYPE_GRANDPRIX)
            {
                gpEntryTimeBegin_ = StreamUtil.ReadLong(stream);
                speckUp_ = StreamUtil.ReadInt(stream);
            }
            rankPoint_ = StreamUtil.ReadInt(stream);
            rankPointDown_ = StreamUtil.ReadBoolean(stream);
            acquireWinningPrize_ = StreamUtil.ReadBoolean(stream);
            acquireParticPrize_ = StreamUtil.ReadBoolean(stream);
            // These two trailing fields are read only when save_.ints at index RACER_PARTS2 (14)
            // is at least 8 and at least 14 respectively.
            if (apdat_.save_.ints[EntryData.RACER_PARTS2] >= 8)
            {
                bestTime_ = StreamUtil.ReadInt(stream);
            }
            if (apdat_.save_.ints[EntryData.RACER_PARTS2] >= RACER_PARTS2)
            {
                winningRecord_ = StreamUtil.ReadObject<CarRecord>(stream);
            }

            // 古いセーブデータ修正
            SetAutoData(true);
            // After the forced SetAutoData above rebuilds the derived values, free and GP entries
            // that have never leveled up get the definition's prize lists back for any prize not
            // yet acquired.
            if (type_ == TYPE_FREE || type_ == TYPE_GRANDPRIX)
            {
                if (levelupCount_ == 0)
                {
                    if (!acquireWinningPrize_)
                    {
                        prizes_ = Util.ArrayCopy(prizeItemFirst_);
                    }
                    if (!acquireParticPrize_)
                    {
                        partic_ = Util.ArrayCopy(prizeParticFirst_);
                    }
                }
            }
        }

        // シリアライズ
        public override void Serialize(OutputStream os)
        {
            // Writes in the order Deserialize reads. The whole body sits in try, so an exception
            // stops writing at that point and is only logged; the caller is not told.
            try
            {
                StreamUtil.WriteInt(os, type_);
                if (type_ == TYPE_RECYCLE)
                {
                    return;
                }
                StreamUtil.WriteInt(os, prizeMoney_);
                StreamUtil.WriteArray(os, circuits_, 4);
                StreamUtil.WriteArray(os, racers_, 4);
                StreamUtil.WriteArray(os, audiences_, 4);
                if (type_ == TYPE_MATCH || type_ == TYPE_SPECIAL)
                {
                    StreamUtil.WriteString(os, name_);
                    StreamUtil.WriteInt(os, license_);
                    StreamUtil.WriteInt(os, trophy_);
                    StreamUtil.WriteInt(os, ceremony_);
                    StreamUtil.WriteInt(os, difficulty_);
                    StreamUtil.WriteArray(os, prizeItemFirst_, 4);
                    StreamUtil.WriteInt(os, specialEffectId_);
                    StreamUtil.WriteInt(os, specialEffectValue_);
                    StreamUtil.WriteInt(os, qualifyDisplace_);
                    StreamUtil.WriteInt(os, qualifyBodyStyle_);
                    StreamUtil.WriteInt(os, audienceCount_);
                    StreamUtil.WriteInt(os, entrySE_);
                    StreamUtil.WriteInt(os, timing_);
                    StreamUtil.WriteArray(os, termsScript_, 4);
                    StreamUtil.WriteArray(os, findsScript_, 4);
                    StreamUtil.WriteArray(os, champScriptTerm_, 4);
                    StreamUtil.WriteArray(os, champScriptTrue_, 4);
                    StreamUtil.WriteArray(os, champScriptFalse_, 4);
                    StreamUtil.WriteArray(os, termsScript_, 4);
                    StreamUtil.WriteInt(os, entries_);
                }
                if (type_ == TYPE_WEEK)
                {
                    StreamUtil.WriteInt(os, ceremony_);
                    StreamUtil.WriteInt(os, specialEffectId_);
                    StreamUtil.WriteInt(os, specialEffectValue_);
                    StreamUtil.WriteInt(os, audienceCount_);
                }

                // state_ is narrowed to a signed byte; the STATE_ values 0 to 4 fit.
                StreamUtil.WriteByte(os, (sbyte)state_);
                StreamUtil.WriteBoolean(os, new_);
                StreamUtil.WriteLong(os, lastRaceTime_);
                StreamUtil.WriteInt(os, nextCircuit_);
                StreamUtil.WriteInt(os, highRank_);
                StreamUtil.WriteInt(os, championCount_);
                StreamUtil.WriteInt(os, entryCount_);
                // Presence flag before each optional record, read back the same way in
                // Deserialize.
                StreamUtil.WriteBoolean(os, record_ != null);
                if (record_ != null)
                {
                    record_.Serialize(os);
                }
                StreamUtil.WriteBoolean(os, oldRecord_ != null);
                if (oldRecord_ != null)
                {
                    oldRecord_.Serialize(os);
                }
                if (type_ == TYPE_RIVAL)
                {
                    StreamUtil.WriteInt(os, winningPercent_);
                    StreamUtil.WriteInt(os, highWinningPercent_);
                }
                else
                {
                    // -1 stands for a null list; otherwise the length is followed by each pair.
                    if (prizes_ == null)
                    {
                        StreamUtil.WriteInt(os, -1);
                    }
                    else
                    {
                        StreamUtil.WriteInt(os, prizes_.Length);
                        for (int i = 0; i < prizes_.Length; i++)
                        {
                            StreamUtil.WriteInt(os, prizes_[i][0]);
                            StreamUtil.WriteInt(os, prizes_[i][1]);
                        }
                    }
                    if (partic_ == null)
                    {
                        StreamUtil.WriteInt(os, -1);
                    }
                    else
                    {
                        StreamUtil.WriteInt(os, partic_.Length);
                        for (int i = 0; i < partic_.Length; i++)
                        {
                            StreamUtil.WriteInt(os, partic_[i][0]);
                            StreamUtil.WriteInt(os, partic_[i][1]);
                        }
                    }
                }

                StreamUtil.WriteArray(os, weathers_, 4);
                StreamUtil.WriteArray(os, temperatures_, 4);
                StreamUtil.WriteInt(os, levelupCount_);
                StreamUtil.WriteBoolean(os, levelupPossible_);
                StreamUtil.WriteInt(os, caskets_);

                if (type_ == TYPE_SPECIAL || type_ == TYPE_WEEK)
                {
                    StreamUtil.WriteLong(os, appearBeginTime_);
                    StreamUtil.WriteLong(os, appearTimeLength_);
                }
                if (type_ == TYPE_GRANDPRIX)
                {
                    StreamUtil.WriteLong(os, gpEntryTimeBegin_);
                    StreamUtil.WriteInt(os, speckUp_);
                }
                StreamUtil.WriteInt(os, rankPoint_);
                StreamUtil.WriteBoolean(os, rankPointDown_);
                StreamUtil.WriteBoolean(os, acquireWinningPrize_);
                StreamUtil.WriteBoolean(os, acquireParticPrize_);
                StreamUtil.WriteInt(os, bestTime_);
                StreamUtil.WriteObject(os, winningRecord_);
            }
            catch (System.Exception e)
            {
                Log.Info(e);
            }
        }

        // 記録をクリア
        public void ClearRecord()
        {
            // The previous record is kept as oldRecord_ before a fresh one is built.
            oldRecord_ = record_;

            // クリア時に必ずチームをつくる
            bool[] sw = new bool[apdat_.teamData_.Length];
            // Team 0 is always included even without a racer row; the flags are indexed by team
            // id, so every racer's team id must be below teamData_.Length.
            sw[0] = true;
            for (int i = 0; i < racers_.Length; i++)
            {
                sw[racers_[i][RACER_TEAM]] = true;
            }
            // Collecting in index order gives team ids in ascending order; each temas_ row becomes
            // {team id, 0}.
            java.util.Vector temas = new java.util.Vector();
            for (int i = 0; i < sw.Length; i++)
            {
                if (sw[i])
                {
                    temas.AddElement(new java.lang.JInteger(i));
                }
            }
            int[] temaAry = apdat_.IntegerVectorToIntAry(temas);

            record_ = new EntryRecord();
            record_.temas_ = java.util.JTool.MakeArray<int[][]>(new int[] { temaAry.Length, 2 });
            for (int i = 0; i < temaAry.Length; i++)
            {
                record_.temas_[i][0] = temaAry[i];
            }
            // One empty RaceRecord per circuit, indexed like circuits_ and read by GetRaceRank and
            // GetRacePoint.
            record_.records_ = new RaceRecord[circuits_.Length];
            for (int i = 0; i < record_.records_.Length; i++)
            {
                record_.records_[i] = new RaceRecord();
            }
        }

        /// <summary>
        /// -1 means the current race, nextCircuit_; any other index is used as given, without the
        /// clamping GetCircuit does.
        /// </summary>
        public int[] GetCircuitParam(int index = -1)
        {
            if (index == -1)
            {
                index = nextCircuit_;
            }
            return circuits_[index];
        }

        /// <summary>
        /// Out-of-range indexes are clamped to the first or last circuit.
        /// </summary>
        public CircuitData GetCircuit(int index = -1)
        {
            if (index == -1)
            {
                index = nextCircuit_;
            }
            index = AppData.Clamp(index, 0, circuits_.Length - 1);
            return apdat_.circuitData_[circuits_[index][CIRCUIT_ID]];
        }

        /// <summary>
        /// An index at or past the end falls back to circuit 0.
        /// </summary>
        public int GetTimeZone(int index = -1)
        {
            if (index == -1)
            {
                index = nextCircuit_;
            }
            if (index >= circuits_.Length)
            {
                index = 0;
            }
            return circuits_[index][CIRCUIT_TIMEZONE];
        }

        /// <summary>
        /// Uses the current race's time zone; evening counts as night.
        /// </summary>
        public bool IsNight()
        {
            int timezone = GetTimeZone();
            return (timezone == TIMEZONE_EVENING || timezone == TIMEZONE_NIGHT);
        }

        public int GetStage()
        {
            return GetCircuit().stage_;
        }

        /// <summary>
        /// A reversible circuit flips direction for three level-ups out of every six: levelupCount_
        /// 3, 4 and 5 flip, 0 to 2 and 6 to 8 do not.
        /// </summary>
        public bool IsReverse()
        {
            CircuitData circuit = GetCircuit();
            bool reverse = circuit.reverse_;
            // ミラーコース時に正順になるか
            if (circuit.reversible_ && (levelupCount_ / 3) % 2 == 1)
            {
                reverse = !reverse;
            }
            return reverse;
        }

        /// <summary>
        /// Temperature rolled by ResetWeather for that race; an index past the end falls back to 0.
        /// </summary>
        public int GetTemperature(int index = -1)
        {
            if (index == -1)
            {
                index = nextCircuit_;
            }
            if (index >= temperatures_.Length)
            {
                index = 0;
            }
            return temperatures_[index];
        }

        /// <summary>
        /// Weather rolled by ResetWeather for that race; an index past the end falls back to 0.
        /// </summary>
        public int GetWeather(int index = -1)
        {
            if (index == -1)
            {
                index = nextCircuit_;
            }
            if (index >= weathers_.Length)
            {
                index = 0;
            }
            return weathers_[index];
        }

        /// <summary>
        /// A grand prix uses that circuit's CIRCUIT_PRIZE instead of prizeMoney_. Each level-up
        /// adds 10%, the human's prize skill adds its percent, and each fitted part with feature 3
        /// adds that feature's percent on the running total. The rank ratio comes last, then the
        /// result is truncated to tens with a floor of 10: 5000 with two level-ups becomes 6000,
        /// and rank 1 at 50% gives 3000.
        /// </summary>
        public int GetPrize(int race, int rank, Human h = null)
        {
            int prize = prizeMoney_;

            if (type_ == TYPE_GRANDPRIX)
            {
                prize = circuits_[race][CIRCUIT_PRIZE];
            }

            // 賞金補正
            if (levelupCount_ > 0)
            {
                prize += prize * (levelupCount_ * 10) / 100;
            }

            if (h != null)
            {
                prize += prize * h.GetSkillValue(SkillData.Script.Prize) / 100;
            }

            if (h != null)
            {
                for (int i = 0; i < h.car_.parts_.Length; i++)
                {
                    Parts parts = h.car_.parts_[i];
                    if (parts != null && parts.feature_ == 3)
                    {
                        prize += prize * apdat_.partsFeatureData_[3].value_ / 100;
                    }
                }
            }

            prize = prize * GetPrizeRatio(rank) / 100;
            return AppData.ClampMin(prize / 10 * 10, 10);
        }

        // 賞金（ＧＰ用）
        public int GetPrize(int rank = 0)
        {
            // This overload has no race index: it starts from prizeMoney_, takes the skill value
            // from apdat_ rather than a Human, and ignores parts.
            int prize = prizeMoney_;

            // 賞金補正
            if (levelupCount_ > 0)
            {
                prize += prize * (levelupCount_ * 10) / 100;
            }

            prize += prize * apdat_.GetSkillValue(SkillData.Script.Prize) / 100;
            prize = prize * GetPrizeRatio(rank) / 100;
            return AppData.ClampMin(prize / 10 * 10, 10);
        }

        /// <summary>
        /// rank must be 0..11 to index the 12-entry tables.
        /// </summary>
        public int GetPrizeRatio(int rank)
        {
            if (Check(FLAG_PRIZE_REVISE))
            {
                return PRIZE_RATIO_EASY[rank];
            }
            else
            {
                return PRIZE_RATIO[rank];
            }
        }

        /// <summary>
        /// -1 gets a flat 10; any other rank indexes NATCH_GRAIN_RATIO.
        /// </summary>
        public int GetMatchGrainRatio(int rank)
        {
            if (rank == -1)
            {
                return 10;
            }
            else
            {
                return NATCH_GRAIN_RATIO[rank];
            }
        }

        /// <summary>
        /// Free, special and weekly entries take the trophy of the given circuit; other types
        /// return trophy_.
        /// </summary>
        public int GetTrophy(int race)   // 対戦、レースでは使えない
        {
            int trophy = trophy_;
            if (type_ == TYPE_FREE || type_ == TYPE_SPECIAL || type_ == TYPE_WEEK)
            {
                trophy = circuits_[race][CIRCUIT_TROPHY];
            }
            return trophy;
        }

        public int GetTrophy()
        {
            return trophy_;
        }

        /// <summary>
        /// Ranks past the end of RANK_POINTS get its last value, 0; first place gets 13.
        /// </summary>
        public int GetPoint(int rank)
        {
            return RANK_POINTS[AppData.ClampMax(rank, RANK_POINTS.Length - 1)];
        }

        // 新しくエントリー
        public void Entry()
        {
            // Starts a new attempt at circuit 0 with speckUp_ cleared and a fresh record_ from
            // ClearRecord. The history is told only on the first entry, because entryCount_ is
            // incremented after the check.
            AppData apdat = AppData.GetInstance();
            lastRaceTime_ = AppData.GetTimeMillis();
            nextCircuit_ = 0;
            speckUp_ = 0;
            if (entryCount_ == 0)
            {
                apdat_.history_.Entry(this);
            }
            entryCount_++;
            ClearRecord();
            if (type_ == TYPE_GRANDPRIX)
            {
                // A grand prix stores its id in save_.ints[23] and runs event 249 only once; other
                // types store it at index ID_TOCHIGI. EntryFinish writes -1 back into the same
                // slot.
                apdat.save_.ints[23] = id_;
                if (!apdat_.CheckAlreadyEvent(249))
                {
                    apdat_.ExecEvent(249);
                }
            }
            else
            {
                apdat.save_.ints[ID_TOCHIGI] = id_;
            }

            // save_.ints[91] is zeroed on every entry.
            apdat_.save_.ints[91] = 0;

            // リトライするとき観客をランダムで選ぶ
            if (type_ == TYPE_GRANDPRIX)
            {
                // Only grand prix entries re-roll their audience here, which also fixes the
                // audience at three (see ResetRandomAudience).
                ResetRandomAudience();
            }
        }

        // エントリー終了
        public void EntryFinish()
        {
            AppData apdat = AppData.GetInstance();
            lastRaceTime_ = AppData.GetTimeMillis();

            // A grand prix with at least one championship becomes COMPLETE; otherwise a positive
            // retry wait moves the entry to CLOSE, and with no wait the state is left as it was.
            if (type_ == TYPE_GRANDPRIX && championCount_ > 0)
            {
                ChangeState(STATE_COMPLETE);
            }
            else if (reAppearTimeLength_ > 0)
            {
                ChangeState(STATE_CLOSE);
            }

            if (type_ == TYPE_GRANDPRIX)
            {
                apdat.save_.ints[23] = -1;
            }
            else
            {
                apdat.save_.ints[ID_TOCHIGI] = -1;
            }
        }

        // リタイヤ（結果表示を飛ばしたりしたときに）
        public void Retire()
        {
            // Builds a result for the current race without running it. Each racer gives {team,
            // character, time}; time stays 0 except for free and grand prix entries, where it is
            // the circuit's preliminary value for that racer times the current lap count.
            AppData apdat = AppData.GetInstance();
            CircuitData circuit = GetCircuit();
            // 仮の記録を作成
            RaceRecord record = new RaceRecord();
            record.racers_ = java.util.JTool.MakeArray<int[][]>(new int[] { racers_.Length, 3 });
            for (int i = 0; i < record.racers_.Length; i++)
            {
                int[] racer = racers_[i];
                int[] rec = record.racers_[i];
                rec[0] = racer[RACER_TEAM];
                rec[1] = racer[RACER_CHARA];
                rec[2] = 0;
                if (type_ == TYPE_FREE || type_ == TYPE_GRANDPRIX)
                {
                    rec[2] = circuit.GetPreliminary(this, racer[RACER_TEAM], racer[RACER_SPEED], racer[RACER_ACCEL], racer[RACER_CURVE], null, apdat_.characters_[racer[RACER_CHARA]]) * circuits_[nextCircuit_][CIRCUIT_LAPS];
                }
            }

            // 予選結果を並び替え：予選順位は隠す
            for (int i = 0; i < record.racers_.Length - 1; i++)
            {
                // Bubble sort ascending by time, so the smallest time ranks first; equal times
                // keep their order, which leaves the racer order unchanged when every time is 0.
                for (int j = record.racers_.Length - 1; j > i; j--)
                {
                    int[] prev = record.racers_[j - 1];
                    int[] now = record.racers_[j];
                    if (prev[2] > now[2])
                    {
                        record.racers_[j] = prev;
                        record.racers_[j - 1] = now;
                    }
                }
            }

            // Each team row is {team, points, position}, where position is the first, and so best,
            // sorted slot holding one of its racers and points come from GetPoint for that slot; a
            // team with no racer keeps 0 points and position -1.
            record.teams_ = java.util.JTool.MakeArray<int[][]>(new int[] { record_.temas_.Length, 3 });
            for (int i = 0; i < record.teams_.Length; i++)
            {
                int[] team = record_.temas_[i];
                int[] rec = record.teams_[i];
                rec[0] = team[0];
                rec[2] = -1;
                rec[1] = 0;
                for (int j = 0; j < record.racers_.Length; j++)
                {
                    if (record.racers_[j][0] == rec[0])
                    {
                        rec[2] = j;
                        rec[1] = GetPoint(j);
                        break;
                    }
                }
            }

            // ポイント順で並び替え
            for (int i = 0; i < record.teams_.Length - 1; i++)
            {
                // Bubble sort by points, highest first; ties keep their order.
                for (int j = record.teams_.Length - 1; j > i; j--)
                {
                    int[] prev = record.teams_[j - 1];
                    int[] now = record.teams_[j];
                    if (prev[1] < now[1])
                    {
                        record.teams_[j] = prev;
                        record.teams_[j - 1] = now;
                    }
                }
            }

            // The rank below is read from record_.temas_ as it stands after this call.
            record_.AddRaceRecord(record, this);

            // リタイヤ時の順位を記録
            int rank = int.MaxValue;
            // The rank stored in save_.ints[17] is the racer count, one past last place, unless
            // this is the final race of a grand prix, where it is the index of team 0 in
            // record_.temas_; ClearRecord always puts team 0 there.
            if (type_ == TYPE_FREE || type_ == TYPE_SPECIAL || type_ == TYPE_WEEK || type_ == TYPE_RIVAL || nextCircuit_ + 1 < circuits_.Length)
            {
                rank = record.racers_.Length;
            }
            else
            {
                for (int i = 0; i < record_.temas_.Length; i++)
                {
                    if (record_.temas_[i][0] == 0)
                    {
                        rank = i;
                    }
                }
            }
            apdat.save_.ints[17] = rank;

            // ＧＰ最終戦の結果イベント
            if (type_ == TYPE_GRANDPRIX && nextCircuit_ + 1 >= circuits_.Length)
            {
                // After a grand prix's final race, event 166 runs with the entry name when team 0
                // is first; otherwise event 165 gets the name and the one-based position, so index
                // 2 is sent as 3.
                rank = 0;
                for (int i = 0; i < record_.temas_.Length; i++)
                {
                    if (record_.temas_[i][0] == 0)
                    {
                        rank = i;
                        break;
                    }
                }
                if (rank == 0)
                {
                    apdat_.ExecEvent(166, MyFormBase.LT(name_));
                }
                else
                {
                    apdat_.ExecEvent(165, MyFormBase.LT(name_) + "\t" + (rank + 1));
                }
            }

            lastRaceTime_ = AppData.GetTimeMillis();
        }

        /// <summary>
        /// -1 before any record exists; otherwise rec[2] is the team's position in that race's
        /// record.
        /// </summary>
        public int GetRaceRank(int race, int team)
        {
            if (record_ == null)
            {
                return -1;
            }
            int[] rec = record_.records_[race].GetTeamRecord(team);
            return rec[2];
        }

        /// <summary>
        /// Points for the team in one race, or -1 when there is no record or the team has no
        /// position in it.
        /// </summary>
        public int GetRacePoint(int race, int team)
        {
            if (record_ == null)
            {
                return -1;
            }
            int[] rec = record_.records_[race].GetTeamRecord(team);
            if (rec[2] == -1)
            {
                return -1;
            }
            return rec[1];
        }

        ///////////////////////////////////////////////////////////////////////

        public override int GetTiming()
        {
            return timing_;
        }

        // 条件が満たされているか
        public override bool CheckTerm()
        {
            // Evaluating the condition has a side effect: each true result runs Find, which sets
            // the state and runs the find script and events.
            bool flag = apdat_.CheckTermScript(termsScript_);
            if (flag)
            {
                Find();
            }
            return flag;
        }

        // まだ発見していないか
        public override bool CheckNotFind()
        {
            return state_ == STATE_UNFINDED;
        }

        // 新しいエントリーを発見
        public void Find(bool popup = true)
        {
            // Marks the entry found (new_ is set only on the first discovery), runs the find
            // script with the entry name, then notifies by type: an event for a grand prix, a
            // challenge popup, save slot 8 and an event for a rival, and one shared popup with id
            // 10002 for the others.
            ChangeState(STATE_FINDED);

            apdat_.ExecuteScript(findsScript_, true, name_);

            if (type_ == EntryData.TYPE_GRANDPRIX)
            {
                apdat_.ExecEvent(360, GetName(false));
            }
            else if (type_ == EntryData.TYPE_RIVAL)
            {
                Character chara = apdat_.characters_[racers_[0][RACER_CHARA]];
                if (popup)
                {
                    apdat_.AddPopupMessage(0, Language.LT(@"<co=60,100,200><0></co>申请进行对战!!", chara.name_), null, -1, null, 44);
                }
                apdat_.save_.ints[8] = chara.id_;

                // Event 415 runs until it has run once; after that event 414 runs with the
                // character's short name.
                if (!apdat_.CheckAlreadyEvent(415))
                {
                    apdat_.ExecEvent(415, chara.alsoKnownAs_ + "\t" + chara.name_);
                }
                else
                {
                    apdat_.ExecEvent(414, chara.alsoKnownAs_ + "\t" + chara.omit_);
                }
                apdat_.On(0x2000000);
            }
            else if (!apdat_.ExistPopupMessages(10002) && popup)
            {
                // The generic popup is added only when popup is set and no 10002 popup is already
                // queued, so several discoveries at once show one message.
                apdat_.RemovePopupMessages(10002);
                apdat_.AddPopupMessage(0, "追加了新的比赛。", null, 10002, null, 44);
            }
        }

        public DataPack GetPrizeItem(int index = 0)
        {
            // Returns null for an index past the list or a row whose packed value is -1. The
            // unpacked DataPacks are cached for the whole list and rebuilt when its length changes
            // or any {packed, quantity} pair differs from the snapshot, so repeated calls return
            // the same DataPack objects.
            if (prizes_.Length <= index || prizes_[index][0] == -1)
            {
                return null;
            }
            bool first = GetPrizeItem_Result == null || !(GetPrizeItem_Result.Length == prizes_.Length);
            if (!first)
            {
                for (int i = 0; i < prizes_.Length; i++)
                {
                    if (GetPrizeItem_Item[i][0] != prizes_[i][0] || GetPrizeItem_Item[i][1] != prizes_[i][1])
                    {
                        first = true;
                        break;
                    }
                }
            }
            if (first)
            {
                GetPrizeItem_Item = Util.ArrayCopy(prizes_);
                GetPrizeItem_Result = new DataPack[prizes_.Length];
                for (int i = 0; i < prizes_.Length; i++)
                {
                    GetPrizeItem_Result[i] = apdat_.UnpackElements(prizes_[i][0]);
                    GetPrizeItem_Result[i].SetOption(prizes_[i][1]);
                }
            }
            return GetPrizeItem_Result[index];
        }

        public DataPack GetPrizePartic()
        {
            if (type_ == TYPE_MATCH)
            {
                return null;
            }
            // Only the first participation prize row is used; a first value of -1 means none.
            if (partic_.Length == 0 || partic_[0][0] == -1)
            {
                return null;
            }
            bool first = GetPrizePartic_Result == null;
            if (!first)
            {
                if (GetPrizePartic_Item[0] != partic_[0][0] || GetPrizePartic_Item[1] != partic_[0][1])
                {
                    first = true;
                }
            }
            if (first)
            {
                GetPrizePartic_Item = Util.ArrayCopy(partic_[0]);
                GetPrizePartic_Result = apdat_.UnpackElements(partic_[0][0]);
                GetPrizePartic_Result.SetOption(partic_[0][1]);
            }
            return GetPrizePartic_Result;
        }

        /// <summary>
        /// 0 when the list is empty or starts with the -1 placeholder; otherwise every row counts.
        /// </summary>
        public int GetPrizeItemNum()
        {
            if (prizes_.Length <= 0 || prizes_[0][0] == -1)
            {
                return 0;
            }
            return prizes_.Length;
        }

        public int GetExperience()
        {
            if (racers_ == null || racers_.Length == 0)
            {
                return 0;
            }
            // Experience from the main racer: average stat squared / 150, scaled by
            // specialEffectValue_ percent when the special effect is SPECIALEFFECT_EXP, divided by
            // 10, with only half of anything above 100 kept. An average of 300 gives 600 then 60;
            // an average of 500 gives 1666, then 166, then 133.
            int speed = (racers_[0][RACER_SPEED] + racers_[0][RACER_ACCEL] + racers_[0][RACER_CURVE]) / 3;
            speed = speed * speed / 150;
            if (specialEffectId_ == SPECIALEFFECT_EXP)
            {
                speed = speed * specialEffectValue_ / 100;
            }
            speed = speed / 10;
            if (speed > 100)
            {
                speed = 100 + (speed - 100) / 2;
            }
            return speed;
        }

        public int GetDistance(int race = -1)
        {
            if (race == -1)
            {
                race = nextCircuit_;
            }
            // The clamped index picks the circuit; distance is the circuit's GetDistance times the
            // lap count.
            race = AppData.Clamp(race, 0, circuits_.Length - 1);
            CircuitData circuit = apdat_.circuitData_[circuits_[race][EntryData.CIRCUIT_ID]];
            return circuit.GetDistance() * circuits_[race][EntryData.CIRCUIT_LAPS];
        }

        public int GetRoad(int race = -1)
        {
            if (race == -1)
            {
                race = nextCircuit_;
            }
            race = AppData.Clamp(race, 0, circuits_.Length - 1);
            CircuitData circuit = apdat_.circuitData_[circuits_[race][EntryData.CIRCUIT_ID]];
            // The road type depends on the rolled weather for that race, so it can change after
            // ResetWeather.
            return circuit.GetRoad(weathers_[race]);
        }

        // 燃料代（円）
        public int GetFuelCost(int race, Car car)
        {
            // Takes the car's fuel cost from Car.GetFuelCost(true) and hands it to the integer
            // overload.
            return GetFuelCost(race, car.GetFuelCost(true));
        }

        public int GetFuelCost(int race, int fuelCost)
        {
            // レース記録から決定する
            int distance = GetDistance(race);
            // cost is a percentage that grows by 50 per 2500 of distance. Match, rival and license
            // entries charge a quarter of the car's fuel cost, weekly entries double it. Distance
            // 5000 gives 150%, so a car cost of 400 in a match becomes 100, then 150 before
            // Util.GetRoundValue.
            int cost = 50 + (distance * 50 / 2500);
            int sum = fuelCost;
            if (type_ == TYPE_MATCH)
            {
                sum = sum / 4;
            }
            else if (type_ == TYPE_RIVAL)
            {
                sum = sum / 4;
            }
            else if (type_ == TYPE_LICENSE)
            {
                sum = sum / 4;
            }
            else if (type_ == TYPE_WEEK)
            {
                sum = sum * 2;
            }
            sum = sum * cost / 100;
            return Util.GetRoundValue(sum);
        }

        // トロフィーアイコン
        public int GetTrophyImage(int rank)
        {
            // Three images per trophy, one per podium rank: trophy 4 at rank 1 gives 13; ranks
            // outside 0..2 give -1.
            if (rank < 0 || 3 <= rank)
            {
                return -1;
            }
            return trophy_ * 3 + rank;
        }

        // 名前取得
        public string GetName(bool grandprix = false)
        {
            // Rival entries show "vs." and the rival character's name; with grandprix set the
            // first circuit's country is used; otherwise name_, or a default pattern when empty,
            // gets the first circuit's place through Language.LT.
            if (circuits_ == null)
            {
                return name_;
            }
            if (type_ == TYPE_RIVAL)
            {
                return Language.LT("vs.<0>", apdat_.characters_[racers_[0][RACER_CHARA]].name_);
            }
            CircuitData first = apdat_.circuitData_[circuits_[0][CIRCUIT_ID]];
            if (grandprix)
            {
                return Language.LT("<0>GP", first.country_);
            }
            else
            {
                string text = name_;
                if (text.Length == 0)
                {
                    text = "<0>比赛";
                }
                // After level-ups the ordinal of levelupCount_ + 1 is appended: one level-up gives
                // "2nd", two give "3rd". Values up to 20 take "th" from 4 upward, while above 20
                // the suffix follows the last digit, so 21 gives "21st" and 22 gives "22nd".
                if (levelupCount_ > 0)
                {
                    string append = string.Empty;
                    int ary = levelupCount_ + 1;
                    append = string.Empty + ary;
                    if (ary > 20)
                    {
                        ary %= 10;
                    }
                    if (ary == 1)
                    {
                        append += "st";
                    }
                    else if (ary == 2)
                    {
                        append += "nd";
                    }
                    else if (ary == 3)
                    {
                        append += "rd";
                    }
                    else
                    {
                        append += "th";
                    }
                    text += " " + append;
                }
                return Language.LT(text, first.place_);
            }
        }

        // 気温・天気をセット
        public void ResetWeather()
        {
            // A fixed CIRCUIT_WEATHER is used as is; otherwise the race is fine, or WEATHER_SNOW2
            // when circuit data flag 0x2 is set. A nonzero CIRCUIT_TEMPER is used as is, while 0
            // means roll one, so a fixed 0° cannot be set.
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }
            // Arrays are created only when null; existing ones are reused and need one slot per
            // circuit.
            if (temperatures_ == null)
            {
                temperatures_ = new int[circuits_.Length];
            }
            if (weathers_ == null)
            {
                weathers_ = new int[circuits_.Length];
            }
            if (circuits_ == null)
            {
                return;
            }
            for (int i = 0; i < circuits_.Length; i++)
            {
                int[] circuit = circuits_[i];
                CircuitData data = apdat_.circuitData_[circuit[CIRCUIT_ID]];
                if (circuit[CIRCUIT_WEATHER] != -1)
                {
                    weathers_[i] = circuit[CIRCUIT_WEATHER];
                }
                else
                {
                    weathers_[i] = WEATHER_FINE;
                    if (weathers_[i] != WEATHER_SNOW && data.Check(2))
                    {
                        weathers_[i] = WEATHER_SNOW2;
                    }
                }
                if (circuit[CIRCUIT_TEMPER] != 0)
                {
                    temperatures_[i] = circuit[CIRCUIT_TEMPER];
                }
                else
                {
                    temperatures_[i] = GetRandomTempertature(data, circuit[CIRCUIT_TIMEZONE], weathers_[i]);
                }
            }
        }

        // ランダムで気温を得る
        public static int GetRandomTempertature(CircuitData circuit, int timezone = TIMEZONE_DAYTIME, int weather = WEATHER_FINE)
        {
            // The base temperature is drawn between the two bounds of the climate row, indexed by
            // climate_ plus 3. Morning and evening subtract 2 and a Util.Random(2) amount, night 4
            // and a Util.Random(4) amount; rain subtracts 3 more plus Util.Random(3) and keeps 90%
            // of a positive result.
            int[] temper = CircuitData.CLIMATETEMPERTATURES[circuit.climate_ + 3];
            int main = temper[0] + Util.Random(temper[1] - temper[0] + 1);
            if (timezone == TIMEZONE_MORNING || timezone == TIMEZONE_EVENING)
            {
                main = main - 2 - Util.Random(2);
            }
            if (timezone == TIMEZONE_NIGHT)
            {
                main = main - 4 - Util.Random(4);
            }
            if (weather == WEATHER_RAIN)
            {
                main = main - 3 - Util.Random(3);
                if (0 < main)
                {
                    main = main * 90 / 100;
                }
            }
            else if (weather == WEATHER_SNOW)
            {
                // Snow subtracts 10 plus Util.Random(5), halves a positive result, and replaces
                // anything still above 3 with Util.Random(4).
                main = main - 10 - Util.Random(5);
                if (0 < main)
                {
                    main = main * 50 / 100;
                }
                if (3 < main)
                {
                    main = Util.Random(4);
                }
            }
            // Below -30 only half of the excess is kept, so -40 becomes -35.
            if (main < -30)
            {
                main = -30 - (-30 - main) / 2;
            }
            return main;
        }

        // 気温レベル
        public static int GetTemperaturesLevel(int temperatures)
        {
            // -1 below 10, 0 from 10 to 34, 1 from 35 up.
            if (temperatures < 10)
            {
                return -1;
            }
            else if (temperatures < 35)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        // 参加条件をダイアログでNoticeするときのスクリプト
        public string GetQualification()
        {
            // null when neither condition is set. Only the body style condition adds text, with
            // its name passed as argument <1> after a tab and argument <0> empty.
            if (qualifyBodyStyle_ == -1 && qualifyDisplace_ == -1)
            {
                return null;
            }

            string str = string.Empty;
            if (qualifyBodyStyle_ != -1)
            {
                str = "只有<co=220,64,0><1></co>能够参加。";
            }
            string b = string.Empty;
            string c = string.Empty;
            if (qualifyBodyStyle_ != -1)
            {
                c = apdat_.bodyStyleData_[qualifyBodyStyle_].name_;
            }
            return Language.LT(str, b + "\t" + c);
        }

        // 参加条件（クルマデータ）
        public bool CheckQualification(Car car)
        {
            // Only the body style is checked; qualifyDisplace_ is not consulted in either
            // overload.
            CarData data = car.GetData();
            if (qualifyBodyStyle_ != -1 && data.bodyStyle_ != qualifyBodyStyle_)
            {
                return false;
            }
            return true;
        }

        // 参加条件（クルマデータ）
        public bool CheckQualification(CarData car)
        {
            if (qualifyBodyStyle_ != -1 && car.bodyStyle_ != qualifyBodyStyle_)
            {
                return false;
            }
            return true;
        }

        // 再挑戦までの残り時間を取得する
        public long GetRemainingTime()
        {
            // Milliseconds left until a retry is allowed, never negative: a 3,600,000 ms wait
            // begun 1,000,000 ms ago leaves 2,600,000.
            return AppData.ClampMin(appearTimeLength_ - (AppData.GetTimeMillis() - appearBeginTime_), 0);
        }

        // チームが変わったときやセーブデータを読み込んだときなど
        public void ResetName(TeamData team = null)
        {
            // Only match and special entries get generated names. A match uses the given team or,
            // when none is given, the team of racer row 0; a special entry joins the circuit
            // place, the body style name if any, and a fixed suffix.
            if (type_ == TYPE_MATCH)
            {
                CircuitData circuit = GetCircuit();
                if (team == null)
                {
                    team = apdat_.teamData_[racers_[0][RACER_TEAM]];
                }
                name_ = "vs." + team.GetName() + "单挑赛";
            }
            else if (type_ == TYPE_SPECIAL)
            {
                // 挑戦
                CircuitData circuit = GetCircuit();
                string body = string.Empty;
                if (qualifyBodyStyle_ != -1)
                {
                    body = string.Empty + apdat_.bodyStyleData_[qualifyBodyStyle_].name_;
                }
                name_ = circuit.place_ + body + "挑战";
            }
        }

        // 周回数アップを行ったとき
        public void LevelUp()
        {
            // Starts the next lap-count level: clears highRank_ and rankPointDown_, re-rolls
            // weather, then raises the main racer's speed, accel and curve by 5% + 30, or 8% + 15
            // for weekly entries, so 200 becomes 240, or 231.
            levelupCount_++;
            levelupPossible_ = false;
            highRank_ = -1;
            rankPointDown_ = false;

            ResetWeather();

            // 次のレベルのクルマを作成
            int[] upkeys = new int[] { EntryData.RACER_SPEED, EntryData.RACER_ACCEL, EntryData.RACER_CURVE };
            int[] mains = racers_[0];
            for (int i = 0; i < upkeys.Length; i++)
            {
                int key = upkeys[i];
                if (type_ == TYPE_WEEK)
                {
                    mains[key] += mains[key] * 8 / 100 + 15;
                }
                else
                {
                    mains[key] += mains[key] * 5 / 100 + 30;
                }
            }
            // Forced, so the sub racers, level, rank points, prize and GP circuit prizes are
            // rebuilt from the raised stats.
            SetAutoData(true);

            for (int i = 0; i < 1; i++)
            {
                // Adds 1 plus a Util.Random(3) amount of caskets; the loop body runs once.
                caskets_ += 1 + Util.Random(3);
            }

            // Both prizes can be collected again after a level-up.
            acquireParticPrize_ = false;
            acquireWinningPrize_ = false;

            // 賞金を減らしていく
            if (levelupCount_ == 1)
            {
                // On the first level-up only, quantities above 1 are halved, so 5 becomes 2,
                // except item 2, which is set to 5; later level-ups leave the counts alone.
                for (int i = 0; i < prizes_.Length; i++)
                {
                    DataPack dp = GetPrizeItem(i);
                    // ペットボトルセットだけはそのまま行く
                    if (dp != null && dp.type_ == DataPack.TYPE_ITEM && dp.Get<ItemData>().id_ == 2)
                    {
                        prizes_[i][1] = 5;
                    }
                    else if (prizes_[i][1] > 1)
                    {
                        prizes_[i][1] = prizes_[i][1] / 2;
                    }
                }
            }
            ResetRankPoint();
        }

        public int[][] GetRacers()
        {
            return racers_;
        }

        public int GetAudiencePointRatio()
        {
            // 10 percent per level-up.
            return levelupCount_ * 10;
        }

        private int CalcLevel()
        {
            // 0 with no racers, otherwise the static CalcLevel of the main row.
            int[][] racers = GetRacers();
            if (racers.Length <= 0)
            {
                return 0;
            }
            else
            {
                return CalcLevel(racers[0][RACER_SPEED], racers[0][RACER_ACCEL], racers[0][RACER_CURVE]);
            }
        }

        public static int CalcLevel(int speed, int accel, int curve)
        {
            // Average of the three stats divided by 70: an average of 140 is level 2, 69 is level
            // 0.
            int sp = (speed + accel + curve) / 3;
            return sp / 70;
        }

        public LicenseData GetLicense()
        {
            // Linear search for the license whose entry_ equals this id; null when none matches.
            for (int i=0 ; i<apdat_.licenseData_.Length ; i++)
            {
                if (apdat_.licenseData_[i] != null && apdat_.licenseData_[i].entry_ == id_)
                {
                    return apdat_.licenseData_[i];
                }
            }
            return null;
        }

        // エントリーの種類に応じたランクポイント
        public int GetRankPoint(int rank = 0)
        {
            // License and match entries give none. rankPoint_ is scaled by 100 and cut to 30%
            // unless this is first place in the final race with rankPointDown_ clear; Graph.Easing
            // then moves it toward 70% of that across entries_ positions by rank, and the result
            // is divided by 100 with a floor of 1.
            if ((type_ == TYPE_LICENSE) || (type_ == TYPE_MATCH))
            {
                return 0;
            }
            int point = rankPoint_ * 100;
            if (rank != 0 || rankPointDown_ || nextCircuit_ + 1 < circuits_.Length)
            {
                point = point * 30 / 100;
            }
            // 順位で得られる値が変わる
            point = Graph.Easing(point, point * 70 / 100, entries_, rank);
            return AppData.ClampMin(point / 100, 1);
        }

        // ランクポイントの初期化
        private void ResetRankPoint()
        {
            // From the main racer's average stat: 12 + average squared / 5000 + average / 20, at
            // least 1. An average of 200 gives 12 + 8 + 10 = 30.
            int level = 0;
            if (racers_ != null && 0 < racers_.Length)
            {
                level = (racers_[0][RACER_SPEED] + racers_[0][RACER_ACCEL] + racers_[0][RACER_CURVE]) / 3;
            }
            rankPoint_ = AppData.ClampMin(12 + level * level / 5000 + level / 20, 1);
        }

        // 指定したインデックスのレーサーデータカー作成
        public Car MakeCar(int index, CarData defaultCar = null)
        {
            // Builds a mob car for the racer row at index. A -1 car id uses defaultCar, which then
            // must not be null. The color comes from the racer's character when the team has flag
            // 0x2, otherwise from the team.
            int[] speck = racers_[index];
            int[] param = racers_[0];
            TeamData team = apdat_.teamData_[speck[EntryData.RACER_TEAM]];
            int upspeck = 0;
            if (type_ == TYPE_GRANDPRIX)
            {
                upspeck = speckUp_;
            }

            CarData carData = speck[EntryData.RACER_CAR] == -1 ? defaultCar : apdat_.carData_[speck[EntryData.RACER_CAR]];
            Car car = new Car(team.id_, 0, carData.id_);

            if (team.Check(0x2))
            {
                car.color_ = apdat_.characters_[speck[EntryData.RACER_CHARA]].GetColor();
            }
            else
            {
                car.color_ = team.color_;
            }

            // マシンデータをベースにステータスを作る
            for (int i = 0; i < 28; i++)
            {
                // The first 28 spec values come from the car data and durability starts at spec 0;
                // speed, accel and curve (1 to 3) are then replaced by the row plus speckUp_ for a
                // grand prix, and downforce (18) and the four aptitudes (22 to 25) by the row,
                // with -1 falling back to 0 or 100.
                car.speck_[i] = carData.GetSpeck(i);
            }
            car.durability_ = car.speck_[0];

            car.speck_[1] = speck[EntryData.RACER_SPEED] + upspeck;
            car.speck_[2] = speck[EntryData.RACER_ACCEL] + upspeck;
            car.speck_[3] = speck[EntryData.RACER_CURVE] + upspeck;

            car.speck_[18] = speck[EntryData.RACER_DOWNFORCE] == -1 ? 0 : speck[EntryData.RACER_DOWNFORCE];
            car.speck_[22] = speck[EntryData.RACER_ONROAD] == -1 ? 100 : speck[EntryData.RACER_ONROAD];
            car.speck_[23] = speck[EntryData.RACER_OFFROAD] == -1 ? 100 : speck[EntryData.RACER_OFFROAD];
            car.speck_[24] = speck[EntryData.RACER_WET] == -1 ? 100 : speck[EntryData.RACER_WET];
            car.speck_[25] = speck[EntryData.RACER_FROZEN] == -1 ? 100 : speck[EntryData.RACER_FROZEN];
            car.mob_ = true;

            // タイヤを同レベルのクルマに合わせる
            int road = GetRoad();
            // Tires follow the current race's road type: road 0 sets tire 0 only from level_ 4,
            // road 1 sets 1, road 3 sets 2, and any other road keeps the Car's own tire.
            if (road == 0)
            {
                if (level_ >= 4)
                {
                    car.tire_ = 0;
                }
            }
            else if (road == 1)
            {
                car.tire_ = 1;
            }
            else if (road == 3)
            {
                car.tire_ = 2;
            }

            return car;
        }

        // サブのライダーを作る
        public void MakeSubRacers(int[] specks)
        {
            // Rebuilds racers_ around the existing main row with up to five racers, fewer when not
            // enough teams qualify. Teams must have an id other than 0, type 0, and the group
            // picked by the average stat: 2 from 500, 1 from 250, else 0.
            CircuitData circuit = GetCircuit();
            int road = GetRoad();
            entries_ = 5;
            int speed = specks[1];
            int accel = specks[2];
            int curve = specks[3];
            int downforce = specks[18];
            int level = (speed + accel + curve) / 3;
            int[] mapImage = new int[4];
            for (int i = 0; i < mapImage.Length; i++)
            {
                mapImage[i] = specks[22 + i];
            }
            // 豪雨適正
            int wet = Graph.Easing(10, 30, 500, level);
            // 降雪適正
            int snow = 0;
            if (level >= 500)
            {
                snow = 2;
            }
            else if (level >= 250)
            {
                snow = 1;
            }

            List<TeamData> teams = new List<TeamData>();
            foreach (TeamData t in apdat_.teamData_)
            {
                if (t != null && t.id_ != 0 && t.type_ == 0 && t.group_ == snow)
                {
                    teams.Add(t);
                }
            }

            // Capping at teams.Count + 1 gives every sub racer its own team, since each pick is
            // removed from the list below.
            entries_ = AppData.ClampMax(entries_, teams.Count + 1);
            // The new rows start at -1 so the SetAutoData call below fills the sub racers' stats;
            // row 0 keeps the old main row by reference when racers_ already existed.
            int[][] newRacers = java.util.JTool.MakeArray<int[][]>(new int[] { entries_, EntryData.RACER_END });
            Util.ArrayInit(newRacers, -1);
            if (racers_ != null)
            {
                newRacers[0] = racers_[0];
            }
            racers_ = newRacers;

            SetAutoData();

            for (int i = 1; i < racers_.Length; i++)
            {
                // Each sub racer gets a random team from those left and a car drawn by weight from
                // cars with flag 0x10. A car whose GetValue(0) exceeds the level value from
                // Graph.Easing is skipped; otherwise its weight of 100 halves once per point of
                // gap, so gaps of 0, 1 and 2 give 100, 50 and 25.
                int[] sub = racers_[i];

                // 出現するマシンをランダムで決定する
                // バトルではあるのでチーム出現はランダム
                int random = Util.Random(teams.Count);
                // 特定クルマ：速い場合はレベルを求め、出現クルマを決める
                int value = Graph.Easing(0, 10, 999, (speed + accel + curve) / 3);
                int[] cars = new int[apdat_.carData_.Length];
                for (int j = 0; j < apdat_.carData_.Length; j++)
                {
                    CarData data = apdat_.carData_[j];
                    if (data == null || !data.Check(FLAG_PRIZE_REVISE))
                    {
                        continue;
                    }
                    // 速く、ライセンスマシンである
                    int must = value - data.GetValue(0);
                    if (must < 0)
                    {
                        continue;
                    }
                    int ratio = 100;
                    for (int k = 0; k < must; k++)
                    {
                        ratio /= 2;
                    }
                    // Weights also depend on the circuit's dry road type: on road 0 body style 3
                    // is quartered, on road 1 body style 1 is quartered and 2 excluded, on road 3
                    // body style 1 is cut to an eighth and 2 excluded.
                    int bodyStyle = circuit.GetRoad(0);
                    if (bodyStyle == 0)
                    {
                        if (data.bodyStyle_ == 3)
                        {
                            ratio /= 4;
                        }
                    }
                    else if (bodyStyle == 1)
                    {
                        if (data.bodyStyle_ == 1)
                        {
                            ratio /= 4;
                        }
                        if (data.bodyStyle_ == 2)
                        {
                            ratio = 0;
                        }
                    }
                    else if (bodyStyle == 3)
                    {
                        if (data.bodyStyle_ == 1)
                        {
                            ratio /= 8;
                        }
                        if (data.bodyStyle_ == 2)
                        {
                            ratio = 0;
                        }
                    }
                    cars[j] = ratio;
                }
                sub[EntryData.RACER_TEAM] = teams[random].id_;
                sub[EntryData.RACER_CAR] = Util.RandomChoice(cars);
                sub[EntryData.RACER_CHARA] = apdat_.teamData_[sub[EntryData.RACER_TEAM]].driver_;

                // ダウンフォースを合わせる
                sub[EntryData.RACER_DOWNFORCE] = downforce;

                // Removing the chosen team keeps the sub racers on distinct teams.
                teams.RemoveAt(random);
            }
        }

        // 観客をセットする
        public void ResetRandomAudience()
        {
            // フリーエントリーをレベル順に並べてキャラクターの出現密度を求める
            List<EntryData> entries = new List<EntryData>();
            // Ranks this entry among all free entries by level, then fills extra audience slots
            // with characters whose audienceHope_ position is near that rank.
            foreach (EntryData entry in apdat_.entryData_)
            {
                if (entry != null && entry.type_ == TYPE_FREE)
                {
                    entries.Add(entry);
                }
            }

            // 上手いエントリー順に並び替え
            for (int i = 0; i < entries.Count - 1; i++)
            {
                // Bubble sort ascending by level_.
                for (int j = entries.Count - 1; j > i; j--)
                {
                    if (entries[j - 1].level_ > entries[j].level_)
                    {
                        Util.ArrayChange(entries, j - 1, j);
                    }
                }
            }

            // 出現しているキャラクターデータを取得
            List<Character> characters = new List<Character>();
            // Only characters with flag 0x80 are candidates; they are then sorted ascending by
            // audienceHope_.
            foreach (Character chara in apdat_.characters_)
            {
                if (chara == null)
                {
                    continue;
                }
                if (chara.Check(0x80))
                {
                    characters.Add(chara);
                }
            }
            // 熱い順に並び変え
            for (int i = 0; i < characters.Count - 1; i++)
            {
                for (int j = characters.Count - 1; j > i; j--)
                {
                    if (characters[j - 1].audienceHope_ > characters[j].audienceHope_)
                    {
                        Util.ArrayChange(characters, j - 1, j);
                    }
                }
            }
            // 現在のランクを取得
            int current = 0;
            // current is the percentile of the last free entry whose level does not exceed this
            // one: with ten free entries and this level below the fifth, current is 3 * 100 / 10 =
            // 30.
            for (int i = 0; i < entries.Count; i++)
            {
                if (level_ < entries[i].level_)
                {
                    break;
                }
                current = i * 100 / entries.Count;
            }

            // 観客をランダムで決定
            int size = AppData.ClampMax(audiencesFirst_.Length + 2 + Util.Random(2), 3);
            // The size is the fixed audience plus two or more extra, capped at 3, and exactly 3
            // for a grand prix; the fixed audience is copied to the front.
            if (type_ == TYPE_GRANDPRIX)
            {
                size = 3;
            }
            audiences_ = new int[size];
            Array.Copy(audiencesFirst_, 0, audiences_, 0, audiencesFirst_.Length);
            int present = 0;
            // present counts fixed audience members still flagged 0x80; each accepted pick adds
            // one, moving the target percentile up by 5.
            for (int i = 0; i < audiencesFirst_.Length; i++)
            {
                if (apdat_.characters_[audiencesFirst_[i]].Check(0x80))
                {
                    present++;
                }
            }
            int random = 10;
            for (int i = audiencesFirst_.Length; i < audiences_.Length; i++)
            {
                // 今の状態より熱い
                int check = AppData.ClampMin(current - 5 + present * 5, 0);
                // Each candidate scores 100 minus the distance between its percentile position and
                // the target check, with the distance doubled for candidates below the target,
                // never below 0.
                int[][] ary = new int[characters.Count][];
                for (int j = 0; j < characters.Count; j++)
                {
                    Character chara = characters[j];
                    ary[j] = new int[2];
                    ary[j][0] = chara.id_;
                    int now = j * 100 / characters.Count;
                    if (check <= now)
                    {
                        ary[j][1] = AppData.ClampMin(100 - Math.Abs(check - now), 0);
                    }
                    else
                    {
                        ary[j][1] = AppData.ClampMin(100 - Math.Abs(check - now) * 2, 0);
                    }
                }
                // 評価値順に並び替え
                for (int j = 0; j < ary.Length - 1; j++)
                {
                    // Sort by score, highest first.
                    for (int k = ary.Length - 1; k > j; k--)
                    {
                        if (ary[k - 1][1] < ary[k][1])
                        {
                            Util.ArrayChange(ary, k - 1, k);
                        }
                    }
                }
                // 選択範囲の最後の位置を求める
                int weight = ary[ary.Length * random / 100][1];
                // The score found random percent of the way down the list sets the cutoff, which
                // then moves to the last candidate with that score so ties stay eligible; the pick
                // is uniform from position 0 to the cutoff. With 20 candidates and random 10, the
                // score at position 2 decides.
                for (int j = ary.Length - 1; j >= 0; j--)
                {
                    if (ary[j][1] == weight)
                    {
                        weight = j;
                        break;
                    }
                }

                int rand = Util.Random(weight + 1);
                // 候補
                bool cond = true;
                // A pick is rejected if it repeats a chosen character or shares an audienceHope_
                // value with one; the slot is then retried with random raised by 10, widening the
                // cutoff, and random returns to 10 after a success.
                for (int j = 0; j < i; j++)
                {
                    Character chara = apdat_.characters_[audiences_[j]];
                    Character next = apdat_.characters_[ary[rand][0]];
                    if (chara == next || chara.audienceHope_ == next.audienceHope_)
                    {
                        cond = false;
                    }
                }
                if (!cond)
                {
                    i--;
                    random = random + 10;
                }
                else
                {
                    audiences_[i] = ary[rand][0];
                    present++;
                    random = 10;
                }
            }

            // 観客を並び替える
            SortAudiences();
        }

        // 観客を熱い順に並び替える
        public void SortAudiences()
        {
            // Sorts audiences_ by audienceHope_ ascending, with characters lacking flag 0x80 given
            // 100000 so they go last; the key array and audiences_ are swapped together so they
            // stay aligned.
            if (audiences_.Length == 0)
            {
                return;
            }
            // 並び替えの評価値
            int[] don = new int[audiences_.Length];
            for (int i = 0; i < audiences_.Length; i++)
            {
                Character chara = apdat_.characters_[audiences_[i]];
                don[i] = chara.audienceHope_;
                if (!chara.Check(0x80))
                {
                    don[i] = 100000;
                }
            }

            for (int i = 0; i < don.Length - 1; i++)
            {
                for (int j = don.Length - 1; j > i; j--)
                {
                    if (don[j - 1] > don[j])
                    {
                        Util.ArrayChange(don, j - 1, j);
                        Util.ArrayChange(audiences_, j - 1, j);
                    }
                }
            }
        }

        // 順位に対する饗宴ランキングの加算値の割合
        public static int GetRankExpRatio(int rank)
        {
            // Ranks past 11 use the last value, 30.
            return RANK_EXP_RATIO[AppData.ClampMax(rank, RANK_EXP_RATIO.Length - 1)];
        }

        public bool IsWorld()
        {
            // True when save_.ints at index FLAG_PRIZE_REVISE (16) is 2 or more; otherwise
            // FLAG_WORLD on this entry decides.
            if (apdat_.save_.ints[EntryData.FLAG_PRIZE_REVISE] >= 2)
            {
                return true;
            }
            return Check(EntryData.FLAG_WORLD);
        }
    }

}
