/*
 * Holds one character's master data, read from a tab-separated row by Load, together with the
 * per-game progress that NewGame resets and that Serialize and Deserialize save and restore.
 * Drivers and mechanics also get generated starting stats and first skills, per-level stat growth
 * ranges, skill-based status bonuses, aura levels and a sine-driven tension cycle; audience
 * characters track fans and draw gifts. Every method reaches shared game state through the static
 * apdat_, which only Load assigns. Deserialize resets through NewGame before reading, then parks
 * the team id in a static queue that DeserializeFinal drains in the same order once team data
 * exists.
 */
using System.Collections.Generic;
using java.lang;
using java.io;
using kairo.unity.util;
using kairo.unity.graph;
using main;
using game;
using Vector = java.util.Vector;
using Graph = kairo.unity.graph.Graph;
using StreamUtil = kairo.unity.util.StreamUtil;
using BitUtil = kairo.unity.util.BitUtil;
using FastMath = kairo.unity.m3d4.util3d.FastMath;
namespace data
{
    /// <summary>
    /// type_ decides how a character is persisted: rows read by Load are TYPE_NORMAL, characters
    /// built from save or upload data are TYPE_CREATE and also carry their appearance and flags,
    /// and TYPE_RECYCLE characters write and read only the type word.
    /// </summary>
    public  class Character : BaseData
    {

        /// <summary>非常差</summary>
        public  const int TENSION_VERY_BAD = 0;
        /// <summary>較差</summary>
        public  const int TENSION_BAD = 1;
        /// <summary>普通</summary>
        public  const int TENSION_NORMAL = 2;
        /// <summary>較好</summary>
        public  const int TENSION_GOOD = 3;
        /// <summary>非常好</summary>
        public  const int TENSION_VERY_GOOD = 4;
        
        /// <summary>力量</summary>
        public  const int STATUS_STR = 0;
        /// <summary>灵巧</summary>
        public  const int STATUS_AGI = 1;
        /// <summary>技术</summary>
        public  const int STATUS_TEC = 2;
        /// <summary>ＩＱ</summary>
        public  const int STATUS_INT = 3;
        /// <summary>分析</summary>
        public  const int STATUS_ANALYSIS = 4;
        /// <summary>魅力</summary>
        public  const int STATUS_CHR = 5;
        /// <summary>終わる</summary>
        public  const int STATUS_END = 6;

        /// <summary>
        /// Flag values are distinct powers of two kept together in flag_ and tested through Check,
        /// so one character can combine several roles.
        /// </summary>
        public  const int FLAG_INIT_FIND = 1;
        /// <summary>初期メンバ</summary>
        public  const int FLAG_INIT_MEMBER = 2;
        /// <summary>
        /// FLAG_DRIVER and FLAG_MECHANIC gate the growth data: skill arrays, lastPutSkillTime_,
        /// initial-status generation and the role blocks in Serialize and Deserialize. When both
        /// are set, AcquireAbilities treats the character as a mechanic because that branch runs
        /// second.
        /// </summary>
        public  const int FLAG_DRIVER = 4;
        public  const int FLAG_MECHANIC = 8;
        /// <summary>
        /// CheckOfferPass requires FLAG_EMPLOY, and CheckOfferList also tests this same value as a
        /// bit inside apdat_.save_.ints[6] for mechanics.
        /// </summary>
        public  const int FLAG_EMPLOY = 16;
        public  const int FLAG_PASSER = 32;
        public  const int FLAG_WORKER = 64;
        /// <summary>
        /// With FLAG_AUDIENCE, FanUp grants 4 + Util.Random(6) fans instead of 1, and ChangeState
        /// and Deserialize adjust audienceHope_ unless FLAG_FORCE_AUDIENCE is also set.
        /// </summary>
        public  const int FLAG_AUDIENCE = 128;
        /// <summary>特別なキャラクタ。</summary>
        public  const int FLAG_SPECIAL = 256;
        public  const int FLAG_BASE = 512;
        /// <summary>ﾌｧﾝ固定。</summary>
        public  const int FLAG_FORCE_AUDIENCE = 1024;
        /// <summary>体調気分固定・ﾁｬﾝﾎﾟﾝ校ﾃﾞｰﾀ。</summary>
        public  const int FLAG_CHINDON = 2048;
        
        /// <summary>
        /// Index into GENDERNAMES.
        /// </summary>
        public  const int GENDER_MALE = 0;
        public  const int GENDER_FEMALE = 1;

        public  const int TYPE_NORMAL = 0;
        public  const int TYPE_CREATE = 1;
        public  const int TYPE_RECYCLE = -1;
        
        /// <summary>
        /// ChangeState runs its side effects only on a move from any other state into STATE_FINDED.
        /// </summary>
        public  const int STATE_UNFINDED = 0;
        public  const int STATE_FINDED = 1;

        /// <summary>
        /// Column indexes into each audienceGift_ row: fan threshold (-1 for none), item id, pick
        /// weight and the number passed to DataPack.SetOption. RandomGift reads audienceCompGift_
        /// with the first two of them.
        /// </summary>
        public  const int GIFTPARAM_FAN = 0;
        public  const int GIFTPARAM_ITEM = 1;
        public  const int GIFTPARAM_WEIGHT = 2;
        public  const int GIFTPARAM_NUM = 3;

        /// <summary>新人の契約は7日。</summary>
        public  const int CONTRACT_DAYS = 7;

        /// <summary>
        /// Aura levels index the rows of AURAPARAM. GetAuraLevelBase yields only blue, red or
        /// silver, so gold and rainbow are reached only through the +1 steps in PutAura.
        /// </summary>
        public  const int AURA_BLUE = 0;
        public  const int AURA_RED = 1;
        public  const int AURA_SILVER = 2;
        public  const int AURA_GOLD = 3;
        /// <summary>虹オーラ。</summary>
        public  const int AURA_RAINBOW = 4;
        /// <summary>終わり。</summary>
        public  const int AURA_END = 5;

        /// <summary>練習上昇。</summary>
        public  const int AURAP_TRAINING_UP = 0;
        /// <summary>練習補正最大。</summary>
        public  const int AURAP_TRAINING_MAX = 1;
        /// <summary>修繕、開発力、新車設計。</summary>
        public  const int AURAP_ARBEIT = 2;
        /// <summary>開発力。</summary>
        public  const int AURAP_DEVELOP = 3;
        /// <summary>セッティング時間。</summary>
        public  const int AURAP_SETUP = 4;
        /// <summary>レース補正。</summary>
        public  const int AURAP_RACE = 5;

        /// <summary>レース補正スピード。</summary>
        public  const int RACEAURA_SPEED = 150;
        /// <summary>レース補正アクセル。</summary>
        public  const int RACEAURA_ACCEL = 1000;
        /// <summary>レース補正コーナー。</summary>
        public  const int RACEAURA_CURVE = 500;

        /// <summary>練習。</summary>
        public  const int USEAURA_TRAINING = 0;
        /// <summary>開発。</summary>
        public  const int USEAURA_DEVELOP = 1;
        /// <summary>セッティング。</summary>
        public  const int USEAURA_SETUP = 2;
        /// <summary>レース。</summary>
        public  const int USEAURA_RACE = 3;
        /// <summary>終わり。</summary>
        public  const int USEAURA_END = 4;

        /// <summary>
        /// Caps level_ through CheckLevelMax, GetLevelMax and GetNextExp, and also caps the
        /// GetEnergyMax result.
        /// </summary>
        public  const int LEVEL_MAX = 99;
        
        /// <summary>
        /// Upper bound on type-1 skills: GetSkillSlots returns at most this many, and Deserialize
        /// stops adding first skills of that type once this count is reached.
        /// </summary>
        public  const int SKILL_MAX = 2;

        /// <summary>ｱｯﾌﾟﾛｰﾄﾞ種別</summary>
        public  const int UPLOAD_CODE = 0;

        /// <summary>
        /// Shared by every instance and assigned only in Load from AppData.GetInstance(). NewGame,
        /// Deserialize and most other methods dereference it, so at least one Load must run before
        /// they are used.
        /// </summary>
        private  static  AppData apdat_;

        public  static  readonly string[] TENSIONNAMES = new string[] { "非常差", "较差", "普通", "较好", "非常好" };

        /// <summary>
        /// Tension offsets indexed by TENSION_* value, parallel to TENSIONNAMES; TENSION_GOOD reads
        /// +10.
        /// </summary>
        public  static  readonly int[] TENSIONVALUES = new int[] { -20, -10, 0, +10, +20 };

        public  static  readonly string[] STATUSNAME = new string[] { "力量", "灵巧", "技术", "ＩＱ", "分析", "魅力" };

        /// <summary>
        /// One row per status in STATUS_* order, each holding two effect labels. The charm row's
        /// second label is null, so a reader of column 1 must allow for null.
        /// </summary>
        public  static  readonly string[][] STATUSEXPLAIN = new string[][] { new string[] { "速度提升", "试跑" }, new string[] { "加速提升", "修理速度" }, new string[] { "转弯提升", "开发力" }, new string[] { "经验值", "新车设计" }, new string[] { "分析力", "风洞实验" }, new string[] { "宣传力", null } };

        public  static  readonly string[] GENDERNAMES = new string[] { "男", "女" };

        /// <summary>
        /// FIFO of team ids that Deserialize enqueues and DeserializeFinal dequeues. It is static,
        /// so the two passes must visit non-recycled characters in the same order.
        /// </summary>
        private  static  Queue<int> deserializeBuffer_ = new Queue<int>();

        /// <summary>
        /// Rows are aura levels AURA_BLUE through AURA_RAINBOW and columns are AURAP_* indexes. For
        /// example, AURAPARAM[AURA_GOLD][AURAP_DEVELOP] is 125, while the rainbow row differs from
        /// gold only in the develop and race columns.
        /// </summary>
        public  static  readonly int[][] AURAPARAM = new int[][] {
            new int[] { 240, 140, 400, 110, 50, 10 },
            new int[] { 260, 160, 600, 115, 60, 15 },
            new int[] { 280, 180, 800, 120, 70, 20 },
            new int[] { 300, 200, 1000, 125, 80, 25 },
            new int[] { 300, 200, 1000, 130, 80, 30 },
        };

        /// <summary>
        /// The six statuses in index order; GetAuraLevelBase averages over them and LevelUp raises
        /// each one.
        /// </summary>
        public  static  readonly int[] MAIN_STATUS = new int[] { STATUS_STR, STATUS_AGI, STATUS_TEC, STATUS_INT, STATUS_ANALYSIS, STATUS_CHR };

        /// <summary>
        /// Twelve tier rows of [min, max]. ResetInitialStatus treats each small statusInit_ value
        /// as a tier index, capped at 11, and rolls the final value inside that row; for example,
        /// tier 3 draws from 36 to 49.
        /// </summary>
        private  static  int[][] AUTOSTATUS_TABLE = new int[][] {
            new int[] { 5, 10 }, new int[] { 10, 23 }, new int[] { 23, 36 }, new int[] { 36, 49 },
            new int[] { 49, 62 }, new int[] { 62, 78 }, new int[] { 78, 88 }, new int[] { 88, 101 },
            new int[] { 101, 114 }, new int[] { 114, 127 }, new int[] { 127, 140 }, new int[] { 140, 153 },
        };

        public  string name_;
        
        public  string omit_;

        public  int gender_;

        public  string home_;

        public  string alsoKnownAs_;

        public  string organization_;
        
        public  int head_;
        
        /// <summary>
        /// Load replaces body_[0] with head_ when it is -1 and head_ is not. Created characters
        /// store the whole array in saves.
        /// </summary>
        public  int[] body_;
        
        public  int talk_;
        
        public  int headHeight_;
        
        /// <summary>
        /// -1 makes GetColor fall back to team colors.
        /// </summary>
        public  int color_;
        
        public  int capHeight_;

        public  bool capCut_;
        
        /// <summary>
        /// A negative value is returned unrounded by GetContractCost.
        /// </summary>
        public  int firstCost_;
        
        /// <summary>
        /// CheckOfferPass compares this against apdat_.save_.ints[(int)ISV.TEAM_RANK].
        /// </summary>
        public  int recruitEnv_;
        
        public  int firstLevel_;
        
        /// <summary>
        /// Widens level-up ranges to 20 + potential_ points and chooses the level thresholds at
        /// which LevelUp halves gains.
        /// </summary>
        public  int potential_;
        
        /// <summary>
        /// Base values for the six statuses. NewGame copies them into status_,
        /// ResetLevelUpStatusRange derives growth from them, and ResetInitialStatus rewrites them
        /// when every value is below 10.
        /// </summary>
        public  int[] statusInit_;
        
        /// <summary>
        /// Skill ids that NewGame sets to level 0. ResetInitialStatus fills this when master data
        /// gives none.
        /// </summary>
        public  int[] firstSkills_;
        
        public  int firstAudienceHope_;
        
        public  int audienceMax_;
        
        public  int[] audienceCompGift_;
        
        /// <summary>
        /// Rows are read through the GIFTPARAM_* column indexes; see RandomGift.
        /// </summary>
        public  int[][] audienceGift_;
        
        public  int timing_;
        
        /// <summary>
        /// Parsed by EventData.ReadScript. CheckTerm evaluates termsScript_, and Find runs
        /// execsScript_.
        /// </summary>
        public  int[][] termsScript_;

        public  int[][] execsScript_;

        public  int[][] fanScript_;

        public  string employComment_;

        public  int[][] employScript_;

        public  string layoffComment_;

        public  int[][] layoffScript_;

        /// <summary>
        /// Set by AddOfferList and required by CheckOfferList; offerTime_ holds the
        /// AppData.GetTimeMillis value taken at that moment.
        /// </summary>
        public  bool isOffer_;

        public  long offerTime_;

        public  long contractLastCheckTime_;

        public  long layoffWaitTime_;


        /// <summary>
        /// Starts at firstLevel_; LevelUp adds one per call.
        /// </summary>
        public  int level_;

        /// <summary>
        /// -1 when no aura is held. PutAura raises it and UseAura moves it into useAuraLevel_
        /// before clearing it.
        /// </summary>
        public  int auraLevel_;

        /// <summary>
        /// Cleared by PutAura and UseAura. When PutAura runs while an aura is in use, it sets this
        /// to GetAuraBufMax() - 1.
        /// </summary>
        public  int auraBuf_;

        /// <summary>
        /// A pending aura level and its wait count, which the wait path of PutAura schedules; -1
        /// and 0 mean nothing is pending.
        /// </summary>
        public  int delayAuraLevel_;

        public  int delayAuraWait_;

        /// <summary>
        /// Per-circuit values, allocated for drivers only. Saves store both index and value as
        /// single bytes.
        /// </summary>
        public  int[] circuitLearning_;

        /// <summary>
        /// Indexed by skill id over apdat_.skillData_. -1 means not learned; 0 means learned but
        /// adding nothing, since GetSkillValue(script) skips levels of 0 or below.
        /// </summary>
        public  int[] skillLevels_;

        /// <summary>
        /// Per-skill-id timestamps read by CheckPutInterval; allocated only for drivers and
        /// mechanics.
        /// </summary>
        public  long[] lastPutSkillTime_;

        /// <summary>
        /// -1 when no skill is reserved; reset by NewGame and saved only for drivers and mechanics.
        /// </summary>
        public  int reservePutSKillId_;

        public  int reservePutSkillDelay_;

        public  bool decideLevel_;


        /// <summary>
        /// A TENSION_* level from 0 to 4, recomputed by AddTensionR and shifted by AddTensionRevise
        /// and TensionUp.
        /// </summary>
        public  int tension_ = TENSION_NORMAL;

        /// <summary>
        /// Phase fed to FastMath.Sin to pick the tension level. It starts at Util.Random(360), and
        /// AddTensionR wraps it with % 360.
        /// </summary>
        public  float tensionR_;

        /// <summary>
        /// Bonus added by AddTensionRevise that fades over a one-hour window (60 * 60 * 1000 ms)
        /// after tensionReviseTime_, computed through Graph.Easing.
        /// </summary>
        public  int tensionReviseValue_;

        public  long tensionReviseTime_;
        

        public  int type_;

        public  int state_;

        /// <summary>
        /// Set to true by ChangeState whenever the character becomes found.
        /// </summary>
        public  bool new_;


        /// <summary>
        /// Current raw values. GetStatus adds skill bonuses on top, so callers wanting effective
        /// values should use it.
        /// </summary>
        public  int[] status_;

        public  int[] trainingStatus_;

        /// <summary>
        /// null when the character is on no team. Team id 0 is treated specially for saving
        /// progress, aura data and skill bonuses.
        /// </summary>
        public  TeamData team_;

        public  int energy_;

        public  int contract_;

        public  int exp_;
        
        /// <summary>
        /// Holds int[] { key, count } pairs; see AddRaceRecord for how the key is built.
        /// </summary>
        public  Vector raceRecord_;

        /// <summary>
        /// Millisecond timestamp from which UpdateEnergy counts whole heal periods.
        /// </summary>
        public  long energyHealTime_;

        public  int audienceHope_;

        public  int entryCount_;

        public  int entryWin_;

        public  int sponsorPoint_;

        public  int prizeTotal_;

        /// <summary>
        /// Kept at or below GetFansMax() (audienceMax_) by FanUp.
        /// </summary>
        public  int fans_;

        public  int fanGauge_;

        /// <summary>
        /// Softened before use by GetFanGaugeMax and GetHope.
        /// </summary>
        public  int totalGift_;
        
        public  bool fansComplete_;

        /// <summary>
        /// Times each audienceGift_ row has been handed out, indexed by row. It has GIFTPARAM_NUM *
        /// 2 = 6 slots.
        /// </summary>
        public  int[] giftCount_ = new int[GIFTPARAM_NUM * 2];

        public  int employCount_;

        /// <summary>
        /// Six [min, max] per-level gains indexed by status; see ResetLevelUpStatusRange.
        /// </summary>
        public  int[][] lvupStatusRange_;

        /// <summary>
        /// USEAURA_* type of the aura being used, or -1. useAuraLevel_ and useAuraFrame_ are set
        /// alongside it by UseAura.
        /// </summary>
        public  int useAuraType_;

        public  int useAuraLevel_;

        public  int useAuraFrame_;
        
        /// <summary>
        /// Leaves every field at its default. apdat_ must already be set by some Load before
        /// NewGame or Deserialize runs on this instance.
        /// </summary>
        public Character()
        {
        }

        public Character(int id)
        {
            id_ = id;
        }

        /// <summary>
        /// Builds a master-data character from one tab-separated row.
        /// </summary>
        public Character(string src)
        {
            Load(src);
        }

        /// <summary>
        /// Resets all per-game progress from the master fields loaded by Load. Deserialize and
        /// DeserializeUpload call it first and then overwrite what the stream holds, so every field
        /// set here is also a default for values a save leaves out.
        /// </summary>
        public override void NewGame()
        {
            status_ = new int[6];
            // status_ always has six slots. Without statusInit_ the statuses stay zero, though the
            // ability roll below reads statusInit_ for drivers and mechanics.
            if (statusInit_ != null)
            {
                JSystem.Arraycopy(statusInit_, 0, status_, 0, statusInit_.Length);
            }
            trainingStatus_ = new int[6];
            energy_ = GetEnergyMax();
            team_ = null;
            level_ = firstLevel_;
            layoffWaitTime_ = 0;
            raceRecord_ = new Vector();

            // -1 marks no aura held, none in use and none pending.
            auraLevel_ = -1;
            auraBuf_ = 0;
            useAuraType_ = -1;
            useAuraLevel_ = -1;
            delayAuraLevel_ = -1;
            delayAuraWait_ = 0;
            useAuraFrame_ = 0;

            entryCount_ = 0;
            entryWin_ = 0;
            sponsorPoint_ = 0;
            prizeTotal_ = 0;

            fans_ = 0;
            fanGauge_ = 0;
            fansComplete_ = false;

            decideLevel_ = false;
            tension_ = TENSION_NORMAL;
            // A random starting phase, so each character's tension cycle is offset from the
            // others'.
            tensionR_ = Util.Random(360);

            exp_ = 0;

            isOffer_ = false;
            offerTime_ = 0;
            contractLastCheckTime_ = 0;

            employCount_ = 0;

            totalGift_ = 0;
            Util.ArrayInit(giftCount_, 0);

            audienceHope_ = firstAudienceHope_;


            // Sized to the whole skill table and filled with -1 for not learned. First skills
            // start at level 0, so their ids must be valid indexes into skillData_.
            skillLevels_ = new int[apdat_.skillData_.Length];
            Util.ArrayInit(skillLevels_, -1);
            if (firstSkills_ != null)
            {
                for (int c = 0; c < firstSkills_.Length; c++)
                {
                    int firstSkill = firstSkills_[c];
                    skillLevels_[firstSkill] = 0;
                }
            }

            // Non-created drivers and mechanics receive random ability levels based on their
            // average initial status.
            if (type_ != TYPE_CREATE)
            {
                if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
                {
                    SkillData[] driverAbilities = Check(FLAG_DRIVER) ? apdat_.driverAbilities_ : apdat_.mechanicAbilities_;
                    // The average of the six initial statuses; for example, 50, 70, 60, 60, 40 and
                    // 80 give 60.
                    int val = (statusInit_[STATUS_STR] + statusInit_[STATUS_INT] + statusInit_[STATUS_AGI] + statusInit_[STATUS_TEC] + statusInit_[STATUS_ANALYSIS] + statusInit_[STATUS_CHR]) / 6;
                    if (val > 0)
                    {
                        // Reseeds Util.Randomize from the name hash plus id_ and hands the
                        // returned value back afterward. The ability picks are therefore tied to
                        // that seed rather than to the ongoing random sequence.
                        long r = Util.Randomize(name_.GetHashCode() + id_);
                        // With an average of 60 the loop runs 1 + Util.Random(3) times. Each pass
                        // raises one randomly chosen ability, so a first hit on an unlearned
                        // ability lifts it from -1 to 0 and repeat hits raise it further.
                        for (int a = 1 + Util.Random(val / 30 + 1); a > 0; a--)
                        {
                            int ri = Util.Random(driverAbilities.Length);
                            skillLevels_[driverAbilities[ri].id_]++;
                        }
                        Util.Randomize(r);
                    }
                }
            }

            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                lastPutSkillTime_ = new long[apdat_.skillData_.Length];
            }

            reservePutSKillId_ = -1;
            reservePutSkillDelay_ = 0;

            new_ = false;

            // Forcing the unfound state first ensures the next ChangeState sees a real transition,
            // so FLAG_INIT_FIND characters get the find side effects on every new game.
            ChangeState(STATE_UNFINDED);

            if (Check(FLAG_INIT_FIND))
            {
                ChangeState(STATE_FINDED);
            }

            if (Check(FLAG_DRIVER))
            {
                circuitLearning_ = new int[apdat_.circuitData_.Length];
            }

            // Created characters skip ability grants and growth ranges here; their skills come
            // from the save or the upload stream.
            if (type_ != TYPE_CREATE)
            {
                AcquireAbilities();
                ResetLevelUpStatusRange();
            }
        }

        /// <summary>
        /// Generates starting stats for drivers and mechanics whose master statusInit_ is nearly
        /// empty, in two stages. When every value is below 1, it spends a point budget p =
        /// Graph.Easing(5, 40, max, index, 0) to build small tier numbers. When every value is
        /// below 10, it rolls each tier into a real value from AUTOSTATUS_TABLE. An all-zero row
        /// passes through both stages in turn. It then picks first skills when none are set. index
        /// and max feed only the two Easing calls; index is reused as a scratch variable afterward.
        /// </summary>
        public  void ResetInitialStatus(int index, int max)
        {
            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                // checkAll0 stays true only if every value is below 10, and checkAll1 only if
                // every value is below 1.
                bool checkAll0 = true, checkAll1 = true;
                for (int i = 0; i < statusInit_.Length; i++)
                {
                    if (statusInit_[i] >= 10)
                    {
                        checkAll0 = false;
                    }
                    if (statusInit_[i] >= 1)
                    {
                        checkAll1 = false;
                    }
                }
                if (checkAll1)
                {
                    // v is the highest tier a stat may keep after balancing; specialist builds
                    // raise it to 11.
                    int v = 9;
                    int p = Graph.Easing(5, 40, max, index, 0);
                    int c = p;
                    int maxStatus = 0;
                    int ni = 0;
                    int[] pbuf = new int[statusInit_.Length];
                    // A roll below 30 picks a balanced build (typeChoice 1), above 85 a specialist
                    // build (2), and anything else the plain random build (0).
                    int roll = Util.Random(100);
                    int typeChoice = 0;
                    if (roll < 30)
                    {
                        typeChoice = 1;
                    }
                    else if (roll > 85)
                    {
                        typeChoice = 2;
                    }
                    if (typeChoice == 2)
                    {
                        v = AUTOSTATUS_TABLE.Length - 1;
                        // Specialist builds first pour single points into one random stat, up to p
                        // / 4 of them and never past tier 11, each taken from the budget c.
                        for (int sp = Util.Random(6), spi = 0; spi < p / 4 && statusInit_[sp] < AUTOSTATUS_TABLE.Length - 1; spi++)
                        {
                            statusInit_[sp]++;
                            c--;
                        }
                    }
                    // Each pass resets the weights, draws one stat, and adds 1 point, or 2 when
                    // Util.Random(5) is 0, never more than remains in c.
                    while (c > 0)
                    {
                        for (int k = 0; k < pbuf.Length; k++)
                        {
                            pbuf[k] = 100;
                        }
                        // The first point never goes to analysis for a driver. For a mechanic it
                        // almost surely goes to technique (weight 10000 against 100) and never to
                        // charm.
                        if (ni < 1)
                        {
                            if (Check(FLAG_DRIVER))
                            {
                                pbuf[STATUS_ANALYSIS] = 0;
                            }
                            else
                            {
                                pbuf[STATUS_TEC] = 10000;
                                pbuf[STATUS_CHR] = 0;
                            }
                        }
                        else if (ni < p / 4)
                        {
                            // Until the p / 4-th pick these leanings soften: analysis gets half
                            // weight for drivers, while mechanics get 1.5x weight on technique and
                            // half weight on charm.
                            if (Check(FLAG_DRIVER))
                            {
                                pbuf[STATUS_ANALYSIS] = 50;
                            }
                            else
                            {
                                pbuf[STATUS_TEC] = 150;
                                pbuf[STATUS_CHR] = 50;
                            }
                        }
                        else if (typeChoice == 1)
                        {
                            // Balanced builds weight each stat by how far it trails the current
                            // maximum. A stat 2 below the top gets 100 + 200 = 300, against 100
                            // for the top stat itself.
                            int mnV = int.MaxValue;
                            int mxV = int.MinValue;
                            for (int l = 0; l < statusInit_.Length; l++)
                            {
                                if (statusInit_[l] < mnV)
                                {
                                    mnV = statusInit_[l];
                                }
                                if (statusInit_[l] > mxV)
                                {
                                    mxV = statusInit_[l];
                                }

                            }
                            for (int l = 0; l < statusInit_.Length; l++)
                            {
                                pbuf[l] = 100 + (mxV - statusInit_[l]) * 100;
                            }
                        }
                        int i2 = Util.RandomChoice(pbuf);
                        int n = 1;
                        if (Util.Random(5) == 0)
                        {
                            n++;
                        }
                        n = AppData.ClampMax(n, c);
                        statusInit_[i2] += n;
                        c -= n;
                        ni++;
                        if (maxStatus < statusInit_[i2])
                        {
                            maxStatus = statusInit_[i2];
                        }
                    }
                    // Except for specialists, each stat is raised to the floor Graph.Easing(0, 3,
                    // max, index, 0) by taking single points from random stats at or above that
                    // floor. The total stays the same.
                    if (typeChoice != 2)
                    {
                        int mnV = Graph.Easing(0, 3, max, index, 0);
                        for (int l = 0; l < statusInit_.Length; l++)
                        {
                            while (statusInit_[l] < mnV)
                            {

                                for (int k = 0; k < pbuf.Length; k++)
                                {
                                    pbuf[k] = 100;
                                    if (statusInit_[k] < mnV)
                                    {
                                        pbuf[k] = 0;
                                    }
                                }
                                index = Util.RandomChoice(pbuf);
                                // If RandomChoice returns -1, no donor is left and the stat stays
                                // below the floor.
                                if (index == -1)
                                {
                                    break;
                                }
                                statusInit_[l]++;
                                statusInit_[index]--;
                            }
                        }
                    }
                    // Any stat above tier v then hands single points to random stats below v. The
                    // sum is again unchanged, and the loop stops once RandomChoice finds no stat
                    // to receive.
                    for (int l = 0; l < statusInit_.Length; l++)
                    {
                        while (statusInit_[l] > v)
                        {
                            for (int k = 0; k < pbuf.Length; k++)
                            {
                                pbuf[k] = 100;
                                if (statusInit_[k] >= v)
                                {
                                    pbuf[k] = 0;
                                }
                            }
                            index = Util.RandomChoice(pbuf);
                            if (index == -1)
                            {
                                break;
                            }
                            statusInit_[l]--;
                            statusInit_[index]++;
                        }
                    }
                }
                if (checkAll0)
                {
                    for (int i = 0; i < statusInit_.Length; i++)
                    {
                        // Turns each tier index into a value; for example, tier 3 draws minV +
                        // Util.Random(14) from the row [36, 49].
                        int lv = AppData.ClampMax(statusInit_[i], AUTOSTATUS_TABLE.Length - 1);
                        int minV = AUTOSTATUS_TABLE[lv][0];
                        int maxV = AUTOSTATUS_TABLE[lv][1];
                        int nStatus = minV + Util.Random(maxV - minV + 1);
                        statusInit_[i] = nStatus;
                    }
                    // Mechanics get technique and IQ raised twice: first by a flat 10 +
                    // Util.Random(10), then by 10 percent of the result. For example, 40 plus 15
                    // gives 55, and 10 percent adds 5 for 60.
                    if (Check(FLAG_MECHANIC))
                    {
                        statusInit_[STATUS_TEC] += 10 + Util.Random(10);
                        statusInit_[STATUS_INT] += 10 + Util.Random(10);
                        statusInit_[STATUS_TEC] += statusInit_[STATUS_TEC] * 10 / 100;
                        statusInit_[STATUS_INT] += statusInit_[STATUS_INT] * 10 / 100;
                    }
                }
                // Runs only when master data gives no first skills. The chance of a second skill
                // is (average - 20) * 2 percent, so an average of 45 gives 50 percent and an
                // average of 20 or less never gives one.
                if (firstSkills_ == null || firstSkills_.Length <= 0)
                {
                    int val = (statusInit_[STATUS_STR] + statusInit_[STATUS_INT] + statusInit_[STATUS_AGI] + statusInit_[STATUS_TEC] + statusInit_[STATUS_ANALYSIS] + statusInit_[STATUS_CHR]) / 6;
                    if (val > 0)
                    {
                        long r = Util.Randomize(name_.GetHashCode() + id_);
                        int blsk = 1;
                        if (Util.Random(100) < ((val - 20) * 2))
                        {
                            blsk = 2;
                        }
                        List<SkillData> skAll = new List<SkillData>();
                        // Candidates are type-1 skills whose learners_ passes BitUtil.Check with 1
                        // for drivers or 2 for mechanics. A character with both flags must pass
                        // both checks.
                        foreach (SkillData skill in apdat_.skillData_)
                        {
                            if (skill == null || skill.type_ != 1)
                            {
                                continue;
                            }
                            if (Check(FLAG_DRIVER) && !BitUtil.Check(skill.learners_, 1))
                            {
                                continue;
                            }
                            if (Check(FLAG_MECHANIC) && !BitUtil.Check(skill.learners_, 2))
                            {
                                continue;
                            }
                            skAll.Add(skill);
                        }
                        List<int> sl = new List<int>();
                        // Picks without replacement and stops early when the candidates run out.
                        for (; blsk > 0 && skAll.Count > 0; blsk--)
                        {
                            index = Util.Random(skAll.Count);
                            sl.Add(skAll[index].id_);
                            skAll.RemoveAt(index);
                        }
                        firstSkills_ = sl.ToArray();
                        Util.Randomize(r);
                    }
                }
            }
        }

        /// <summary>
        /// Splits 20 + potential_ growth points over the six stats by each stat's percentage share
        /// of statusInit_. The max is 1 + rangeBuf * share / 100 and the min is 70 percent of that.
        /// For example, with potential 5 and a stat of 30 out of 120, the share is 25, the max is 1
        /// + 25 * 25 / 100 = 7 and the min is 4. If the sum is zero or less, every range is [0, 1].
        /// </summary>
        public  void ResetLevelUpStatusRange()
        {
            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                int rangeBuf = 20 + potential_;
                lvupStatusRange_ = new int[][] { new int[2], new int[2], new int[2], new int[2], new int[2], new int[2] };
                int sum = Util.Sum(statusInit_);
                for (int n = 0; n < 6; n++)
                {
                    if (sum <= 0)
                    {
                        lvupStatusRange_[n][1] = 1;
                    }
                    else
                    {
                        int val = statusInit_[n] * 100 / sum;
                        lvupStatusRange_[n][1] = 1 + rangeBuf * val / 100;
                        lvupStatusRange_[n][0] = lvupStatusRange_[n][1] * 70 / 100;
                    }
                }
            }
        }

        /// <summary>
        /// Reads 33 tab-separated columns in a fixed order into the master fields. Every numeric
        /// column must parse, and flag_ comes from the last column.
        /// </summary>
        public  void Load(string src)
        {
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
            }
            int i = 0;
            string[] t = StringUtil.Split(src, "\t");
            id_ = JInteger.ParseInt(t[i++]);
            name_ = t[i++];
            omit_ = t[i++];
            gender_ = JInteger.ParseInt(t[i++]);
            home_ = t[i++];
            alsoKnownAs_ = t[i++];
            organization_ = t[i++];
            head_ = JInteger.ParseInt(t[i++]);
            body_ = AppData.GetIntArray(t[i++]);
            talk_ = JInteger.ParseInt(t[i++]);
            headHeight_ = JInteger.ParseInt(t[i++]);
            color_ = JInteger.ParseInt(t[i++]);
            capHeight_ = JInteger.ParseInt(t[i++]);
            // Only the text 1 counts as true.
            capCut_ = JInteger.ParseInt(t[i++]) == 1;
            firstCost_ = JInteger.ParseInt(t[i++]);
            recruitEnv_ = JInteger.ParseInt(t[i++]);
            firstLevel_ = JInteger.ParseInt(t[i++]);
            potential_ = JInteger.ParseInt(t[i++]);
            statusInit_ = AppData.GetIntArray(t[i++]);
            firstSkills_ = AppData.GetIntArray(t[i++]);
            firstAudienceHope_ = JInteger.ParseInt(t[i++]);
            audienceMax_ = JInteger.ParseInt(t[i++]);
            audienceCompGift_ = AppData.GetIntArray(t[i++]);
            audienceGift_ = AppData.GetInt2Array(t[i++]);
            timing_ = JInteger.ParseInt(t[i++]);
            termsScript_ = EventData.ReadScript(t[i++]);
            execsScript_ = EventData.ReadScript(t[i++]);
            fanScript_ = EventData.ReadScript(t[i++]);

            employComment_ = t[i++];
            employScript_ = EventData.ReadScript(t[i++]);

            layoffComment_ = t[i++];
            layoffScript_ = EventData.ReadScript(t[i++]);

            flag_ = JInteger.ParseInt(t[i++]);

            // A body whose first entry is -1 reuses head_, unless head_ is -1 too.
            if (body_[0] == -1 && head_ != -1)
            {
                body_[0] = head_;
            }

            // An empty layoff comment is replaced by a stock line chosen by id_ % 12; for example,
            // id 25 takes the second line.
            if (StringEx.Length(layoffComment_) == 0)
            {
                string[] LAYOFFMEMOS = new string[] { 
                    "我还有30年的房贷要还啊……", "嘻嘻，你能解雇我吗……", 
                    "我觉得自己还能大展身手啊……", "我也想着差不多该引退了。",
                    "我从现在开始才正要成长啊。", "你可要想好了……",
                    "我的存款只有3000元啊？", "我非常期待下一次就职呢，",
                    "我觉得自己还能继续做贡献啊……", "不不，你应该解雇其他的人吧……",
                    "从明天开始，我会更加努力……", "我从现在开始才要使出真本事呢。",
                };
                layoffComment_ = LAYOFFMEMOS[id_ % LAYOFFMEMOS.Length];
            }

            // Rows from Load always count as normal. Created and recycled types come only from
            // Deserialize or DeserializeUpload.
            type_ = TYPE_NORMAL;
        }

        /// <summary>
        /// Sets state_, and on any move from another state into STATE_FINDED marks the character as
        /// new and records it in apdat_.sysSave_.bins[0][id_], so id_ must be a valid index there.
        /// </summary>
        public  void ChangeState(int state)
        {
            if (state_ != STATE_FINDED && state == STATE_FINDED)
            {
                if (Check(FLAG_AUDIENCE) && !Check(FLAG_FORCE_AUDIENCE))
                {
                    // Each non-forced audience character found adds the current value of
                    // save_.ints[78] to its hope and then increments that value, so every later
                    // find adds one more than the one before.
                    audienceHope_ += apdat_.save_.ints[78] * 1;
                    apdat_.save_.ints[78]++;
                }
                new_ = true;
                apdat_.sysSave_.bins[0][id_] = 1;
            }
            state_ = state;
        }
        
        /// <summary>
        /// Writes the save layout that Deserialize reads back field by field, so any change here
        /// needs the same change in the same order there. Which blocks are written depends on
        /// type_, flags and team, and Deserialize repeats those tests.
        /// </summary>
        public override void Serialize(OutputStream os)
        {
            StreamUtil.WriteInt(os, type_);
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }
            if (type_ == TYPE_CREATE)
            {
                StreamUtil.WriteInt(os, id_);
                StreamUtil.WriteInt(os, head_);
                StreamUtil.WriteInt(os, gender_);
                StreamUtil.WriteArray(os, body_, 4);
                StreamUtil.WriteInt(os, talk_);
                StreamUtil.WriteInt(os, flag_);
            }
            // Writes only the team id, or -1; the team object is looked up again in
            // DeserializeFinal.
            StreamUtil.WriteInt(os, team_ == null ? -1 : team_.id_);
            StreamUtil.WriteShort(os, (short)state_);
            StreamUtil.WriteBoolean(os, new_);
            // The progress block is written for non-special characters that are teamless or on
            // team 0, and always for created characters. Deserialize applies the same test to the
            // team id it reads.
            if ((!Check(FLAG_SPECIAL) && (team_ == null || team_.id_ == 0)) || type_ == TYPE_CREATE)
            {
                // Statuses, energy, contract and race counts are narrowed to short, so they must
                // stay within the 16-bit range to survive a save.
                for (int i = 0; i < status_.Length; i++)
                {
                    StreamUtil.WriteShort(os, (short)status_[i]);
                }
                for (int i = 0; i < trainingStatus_.Length; i++)
                {
                    StreamUtil.WriteShort(os, (short)trainingStatus_[i]);
                }
                StreamUtil.WriteShort(os, (short)energy_);
                StreamUtil.WriteLong(os, energyHealTime_);
                StreamUtil.WriteShort(os, (short)contract_);
                StreamUtil.WriteLong(os, offerTime_);
                StreamUtil.WriteBoolean(os, isOffer_);
                StreamUtil.WriteLong(os, contractLastCheckTime_);
                StreamUtil.WriteInt(os, level_);
                StreamUtil.WriteLong(os, layoffWaitTime_);

                StreamUtil.WriteShort(os, (short)raceRecord_.Size());
                for (int ri = 0; ri < raceRecord_.Size(); ri++)
                {
                    // Each record is saved as its int key followed by its count as a short.
                    int[] raceRe = (int[])raceRecord_.ElementAt(ri);
                    StreamUtil.WriteInt(os, raceRe[0]);
                    StreamUtil.WriteShort(os, (short)raceRe[1]);
                }
                if (Check(FLAG_DRIVER))
                {
                    StreamUtil.WriteInt(os, entryCount_);
                    StreamUtil.WriteInt(os, entryWin_);
                    StreamUtil.WriteInt(os, sponsorPoint_);
                    StreamUtil.WriteInt(os, prizeTotal_);
                }
            }
            if (Check(FLAG_DRIVER))
            {
                // Aura fields are saved only for drivers on team 0 and for created drivers; each
                // aura level is narrowed to one byte.
                if (GetTeamId() == 0 || type_ == TYPE_CREATE)
                {
                    StreamUtil.WriteByte(os, (sbyte)auraLevel_);
                    StreamUtil.WriteInt(os, auraBuf_);
                    StreamUtil.WriteByte(os, (sbyte)useAuraType_);
                    StreamUtil.WriteByte(os, (sbyte)useAuraLevel_);
                    StreamUtil.WriteByte(os, (sbyte)delayAuraLevel_);
                    StreamUtil.WriteByte(os, (sbyte)delayAuraWait_);
                    StreamUtil.WriteShort(os, (short)useAuraFrame_);
                }
            }

            // Fan and gift data are written for every non-recycled character; giftCount_ is
            // written as an array with element width 4.
            StreamUtil.WriteInt(os, audienceHope_);
            StreamUtil.WriteInt(os, fans_);
            StreamUtil.WriteInt(os, fanGauge_);
            StreamUtil.WriteBoolean(os, fansComplete_);
            StreamUtil.WriteInt(os, totalGift_);
            StreamUtil.WriteArray(os, giftCount_, 4);

            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                StreamUtil.WriteArray(os, statusInit_, 4);
                StreamUtil.WriteInt(os, exp_);
                StreamUtil.WriteBoolean(os, decideLevel_);
                StreamUtil.WriteInt(os, tension_);
                StreamUtil.WriteFloat(os, tensionR_);
                StreamUtil.WriteInt(os, tensionReviseValue_);
                StreamUtil.WriteLong(os, tensionReviseTime_);
                StreamUtil.WriteInt(os, employCount_);
            }

            if (Check(FLAG_DRIVER))
            {
                List<byte[]> cirl = new List<byte[]>();
                for (int i = 0; i < circuitLearning_.Length; i++)
                {
                    // Each circuit is saved as an index byte and a value byte, so both must fit in
                    // a byte.
                    cirl.Add(new byte[] { (byte)i, (byte)circuitLearning_[i] });
                }
                StreamUtil.WriteInt(os, cirl.Count);
                for (int i = 0; i < cirl.Count; i++)
                {
                    StreamUtil.WriteByte(os, cirl[i][0]);
                    StreamUtil.WriteByte(os, cirl[i][1]);
                }
            }

            // Only learned skills (level 0 or above) are saved, each as id, level and last-use
            // time. lastPutSkillTime_ must exist, and it is allocated for drivers and mechanics.
            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                List<int> li = new List<int>();
                for (int i = 0; i < skillLevels_.Length; i++)
                {
                    if (skillLevels_[i] >= 0)
                    {
                        li.Add(i);
                    }
                }
                StreamUtil.WriteInt(os, li.Count);
                for (int i = 0; i < li.Count; i++)
                {
                    StreamUtil.WriteInt(os, li[i]);
                    StreamUtil.WriteInt(os, skillLevels_[li[i]]);
                    StreamUtil.WriteLong(os, lastPutSkillTime_[li[i]]);
                }
                StreamUtil.WriteInt(os, reservePutSKillId_);
                StreamUtil.WriteInt(os, reservePutSkillDelay_);
            }
        }

        /// <summary>
        /// Restores a character written by Serialize. It calls NewGame first so any field the
        /// stream leaves out takes its fresh-game value, then reads in exactly Serialize's order.
        /// For created characters, flag_ is read before NewGame because NewGame branches on the
        /// flags.
        /// </summary>
        public override void Deserialize(InputStream stream)
        {
            type_ = StreamUtil.ReadInt(stream);
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }
            if (type_ == TYPE_CREATE)
            {
                id_ = StreamUtil.ReadInt(stream);
                head_ = StreamUtil.ReadInt(stream);
                gender_ = StreamUtil.ReadInt(stream);
                body_ = StreamUtil.ReadArray<int[]>(stream, 4);
                talk_ = StreamUtil.ReadInt(stream);
                flag_ = StreamUtil.ReadInt(stream);
            }
            NewGame();
            int tid = StreamUtil.ReadInt(stream);
            // Teams may not be loaded yet, so the id is queued and resolved later by
            // DeserializeFinal.
            deserializeBuffer_.Enqueue(tid);
            // Assigned directly, so loading skips ChangeState's find side effects.
            state_ = StreamUtil.ReadShort(stream);
            new_ = StreamUtil.ReadBoolean(stream);
            // Uses the raw team id, with -1 for no team, to mirror Serialize's team_ test.
            if ((!Check(FLAG_SPECIAL) && (tid == -1 || tid == 0)) || type_ == TYPE_CREATE)
            {
                status_ = new int[STATUS_END];
                for (int i = 0; i < status_.Length; i++)
                {
                    status_[i] = StreamUtil.ReadShort(stream);
                }
                trainingStatus_ = new int[STATUS_END];
                for (int i = 0; i < trainingStatus_.Length; i++)
                {
                    trainingStatus_[i] = StreamUtil.ReadShort(stream);
                }
                energy_ = StreamUtil.ReadShort(stream);
                energyHealTime_ = StreamUtil.ReadLong(stream);
                contract_ = StreamUtil.ReadShort(stream);
                offerTime_ = StreamUtil.ReadLong(stream);
                isOffer_ = StreamUtil.ReadBoolean(stream);
                contractLastCheckTime_ = StreamUtil.ReadLong(stream);
                level_ = StreamUtil.ReadInt(stream);
                layoffWaitTime_ = StreamUtil.ReadLong(stream);

                raceRecord_ = new Vector();
                for (int len = StreamUtil.ReadShort(stream), j = 0; j < len; j++)
                {
                    int a = StreamUtil.ReadInt(stream);
                    int b = StreamUtil.ReadShort(stream);
                    raceRecord_.AddElement(new int[] { a, b });
                }
                if (Check(FLAG_DRIVER))
                {
                    entryCount_ = StreamUtil.ReadInt(stream);
                    entryWin_ = StreamUtil.ReadInt(stream);
                    sponsorPoint_ = StreamUtil.ReadInt(stream);
                    prizeTotal_ = StreamUtil.ReadInt(stream);
                }
            }
            if (Check(FLAG_DRIVER))
            {
                if (tid == 0 || type_ == TYPE_CREATE)
                {
                    auraLevel_ = StreamUtil.ReadByte(stream);
                    auraBuf_ = StreamUtil.ReadInt(stream);
                    useAuraType_ = StreamUtil.ReadByte(stream);
                    useAuraLevel_ = StreamUtil.ReadByte(stream);
                    delayAuraLevel_ = StreamUtil.ReadByte(stream);
                    delayAuraWait_ = StreamUtil.ReadByte(stream);
                    useAuraFrame_ = StreamUtil.ReadShort(stream);
                }
            }

            audienceHope_ = StreamUtil.ReadInt(stream);
            fans_ = StreamUtil.ReadInt(stream);
            fanGauge_ = StreamUtil.ReadInt(stream);
            fansComplete_ = StreamUtil.ReadBoolean(stream);
            totalGift_ = StreamUtil.ReadInt(stream);
            giftCount_ = StreamUtil.ReadArray<int[]>(stream, 4);

            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                statusInit_ = StreamUtil.ReadArray<int[]>(stream, 4);
                exp_ = StreamUtil.ReadInt(stream);
                decideLevel_ = StreamUtil.ReadBoolean(stream);
                tension_ = StreamUtil.ReadInt(stream);
                tensionR_ = StreamUtil.ReadFloat(stream);
                tensionReviseValue_ = StreamUtil.ReadInt(stream);
                tensionReviseTime_ = StreamUtil.ReadLong(stream);
                // The employ count is read only when apdat_.save_.ints[13] is at least 2, while
                // Serialize always writes it.
                if (apdat_.save_.ints[13] >= 2)
                {
                    employCount_ = StreamUtil.ReadInt(stream);
                }
            }

            if (Check(FLAG_DRIVER))
            {
                for (int count = StreamUtil.ReadInt(stream), i = 0; i < count; i++)
                {
                    int n = StreamUtil.ReadByte(stream);
                    int v = StreamUtil.ReadByte(stream);
                    // Saved circuit indexes beyond the current circuit table are dropped, though
                    // their bytes are still consumed.
                    if (n < circuitLearning_.Length)
                    {
                        circuitLearning_[n] = v;
                    }
                }
            }

            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                // Replaces the skill arrays built by NewGame, so only saved skills, first skills
                // and abilities end up learned.
                lastPutSkillTime_ = new long[apdat_.skillData_.Length];
                skillLevels_ = new int[apdat_.skillData_.Length];
                Util.ArrayInit(skillLevels_, -1);
                for (int count = StreamUtil.ReadInt(stream), i = 0; i < count; i++)
                {
                    int c = StreamUtil.ReadInt(stream);
                    int l = StreamUtil.ReadInt(stream);
                    long i64 = StreamUtil.ReadLong(stream);
                    // Saved skill ids outside the current skill table are skipped.
                    if (c >= 0 && c < skillLevels_.Length)
                    {
                        skillLevels_[c] = l;
                        lastPutSkillTime_[c] = i64;
                    }
                }
                reservePutSKillId_ = StreamUtil.ReadInt(stream);
                reservePutSkillDelay_ = StreamUtil.ReadInt(stream);
            }

            // Restores first skills the save does not include. Type-1 first skills are added only
            // while fewer than SKILL_MAX type-1 skills are learned, and other first skills are
            // always added at level 0 when missing.
            if (firstSkills_ != null)
            {
                int asl = 0;
                for (int i = 0; i < skillLevels_.Length; i++)
                {
                    if (skillLevels_[i] != -1 && apdat_.skillData_[i].type_ == 1)
                    {
                        asl++;
                    }
                }
                for (int i = 0; i < firstSkills_.Length; i++)
                {
                    int firstSkillId = firstSkills_[i];
                    if (apdat_.skillData_[firstSkillId].type_ == 1)
                    {
                        if (asl >= SKILL_MAX)
                        {
                            continue;
                        }
                    }
                    if (skillLevels_[firstSkillId] == -1)
                    {
                        skillLevels_[firstSkillId] = 0;
                        if (apdat_.skillData_[firstSkillId].type_ == 1)
                        {
                            asl++;
                        }
                    }
                }
            }

            // Re-applies role abilities over the loaded levels, which also clears abilities of the
            // other role.
            AcquireAbilities();
            if (Check(FLAG_FORCE_AUDIENCE))
            {
                audienceHope_ = firstAudienceHope_;
            }
            // When save_.ints[13] is below 6, audience characters keep only half of their hope
            // gain. For example, a base of 50 and a saved value of 90 become 50 + 40 / 2 = 70.
            if (apdat_.save_.ints[13] < 6 && Check(FLAG_AUDIENCE))
            {
                audienceHope_ = firstAudienceHope_ + (audienceHope_ - firstAudienceHope_) / 2;
            }

            // Growth ranges are rebuilt from the restored statusInit_ rather than being saved.
            ResetLevelUpStatusRange();
        }


        /// <summary>
        /// Makes the character know every ability of its own role (drivers use driverAbilities_,
        /// mechanics use mechanicAbilities_) by lifting -1 to 0 without lowering existing levels.
        /// It then sets the other role's abilities back to -1 unless Util.Search finds them in the
        /// own list. Characters with neither flag are left unchanged.
        /// </summary>
        private  void AcquireAbilities()
        {
            SkillData[] lSkills = null;
            SkillData[] rSkills = null;
            if (Check(FLAG_DRIVER))
            {
                lSkills = apdat_.driverAbilities_;
                rSkills = apdat_.mechanicAbilities_;
            }
            if (Check(FLAG_MECHANIC))
            {
                lSkills = apdat_.mechanicAbilities_;
                rSkills = apdat_.driverAbilities_;
            }
            if (lSkills == null)
            {
                return;
            }
            foreach (SkillData ab in lSkills)
            {
                if (skillLevels_[ab.id_] == -1)
                {
                    skillLevels_[ab.id_] = 0;
                }
            }
            foreach (SkillData unab in rSkills)
            {
                if (Util.Search(lSkills, unab, 0, -1) != -1)
                {
                    continue;
                }
                if (skillLevels_[unab.id_] != -1)
                {
                    skillLevels_[unab.id_] = -1;
                }
            }
        }

        /// <summary>
        /// Second pass after Deserialize, once apdat_.teamData_ is filled. It dequeues the team id
        /// stored earlier and links team_, or leaves team_ null for -1. Recycled characters return
        /// before dequeuing, matching Deserialize, which returns before enqueuing for them.
        /// </summary>
        public  void DeserializeFinal()
        {
            if (type_ == TYPE_RECYCLE)
            {
                return;
            }
            int tid = deserializeBuffer_.Dequeue();
            team_ = null;
            if (tid != -1)
            {
                team_ = apdat_.teamData_[tid];
            }
        }
        

        /// <summary>
        /// Returns the index of the first group whose driver_ equals id_ or whose mechanic_ list
        /// holds id_ as a JInteger, or -1 if none does.
        /// </summary>
        public  int GetGroup()
        {
            for (int i = 0; i < apdat_.groups_.Length; i++)
            {
                Group group = apdat_.groups_[i];
                if (group.driver_ == id_)
                {
                    return i;
                }
                for (int j = 0; j < group.mechanic_.Size(); j++)
                {
                    if (((JInteger)group.mechanic_.ElementAt(j)).IntValue() == id_)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public override int GetTiming()
        {
            return timing_;
        }

        /// <summary>
        /// Evaluates the find conditions through apdat_.CheckTermScript, and on success marks the
        /// character found and runs its exec script via Find.
        /// </summary>
        public override bool CheckTerm()
        {
            bool res = apdat_.CheckTermScript(termsScript_);
            if (res)
            {
                Find();
            }
            return res;
        }

        public override bool CheckNotFind()
        {
            return state_ == STATE_UNFINDED;
        }

        /// <summary>
        /// ChangeState runs first, so the exec script already sees the character as found.
        /// </summary>
        public  void Find()
        {
            ChangeState(STATE_FINDED);
            apdat_.ExecuteScript(execsScript_, true, name_, null, 0);
        }
        



        public  bool CheckLevelMax()
        {
            return level_ >= LEVEL_MAX;
        }

        /// <summary>
        /// Negative costs pass through unchanged; other costs are rounded by Util.GetRoundValue.
        /// </summary>
        public  int GetContractCost()
        {
            if (firstCost_ < 0)
            {
                return firstCost_;
            }
            int val = firstCost_;
            return Util.GetRoundValue(val);
        }

        /// <summary>
        /// Half the contract cost, rounded again.
        /// </summary>
        public  int GetReContractCost()
        {
            int val = GetContractCost();
            return Util.GetRoundValue(val / 2);
        }

        /// <summary>
        /// Counts finishes per entry, circuit and rank by packing them into one key. For example,
        /// entry 3, circuit 12 and rank 1 give 31201. The parts stay distinct only while circuit
        /// and rank are below 100. Ranks of 0 or less are ignored, and a repeated key increments
        /// the existing count.
        /// </summary>
        public  void AddRaceRecord(int entry, int circuit, int rank)
        {
            if (rank <= 0)
            {
                return;
            }
            int key = entry * 10000 + circuit * 100 + rank;
            for (int i = 0; i < raceRecord_.Size(); i++)
            {
                int[] rr = (int[])raceRecord_.ElementAt(i);
                if (rr[0] == key)
                {
                    rr[1]++;
                    return;
                }
            }
            raceRecord_.AddElement(new int[] { key, 1 });
        }

        public  bool CheckOffer()
        {
            return isOffer_;
        }

        /// <summary>
        /// Moves the held aura into use and clears it, so a later PutAura starts from no held aura.
        /// </summary>
        public  void UseAura(int type)
        {
            useAuraType_ = type;
            useAuraLevel_ = auraLevel_;
            auraLevel_ = -1;
            auraBuf_ = 0;
            useAuraFrame_ = 0;
        }

        /// <summary>
        /// Averages GetStatus over the six statuses, including skill bonuses. An average below 200
        /// gives blue, below RACEAURA_CURVE (500) gives red, and anything else silver; for example,
        /// an average of 350 gives red.
        /// </summary>
        private  int GetAuraLevelBase()
        {
            int mainVal = 0;
            for (int m = 0; m < MAIN_STATUS.Length; m++)
            {
                mainVal += GetStatus(MAIN_STATUS[m]);
            }
            mainVal /= MAIN_STATUS.Length;
            int laucheLevel = -1;
            if (mainVal < 200)
            {
                laucheLevel = AURA_BLUE;
            }
            else if (mainVal < RACEAURA_CURVE)
            {
                laucheLevel = AURA_RED;
            }
            else
            {
                laucheLevel = AURA_SILVER;
            }
            return laucheLevel;
        }

        /// <summary>
        /// Computes the base aura level, adds one step for a bonus capped at rainbow, and passes it
        /// to the int overload.
        /// </summary>
        public  void PutAura(bool bonus = false, int wait = -1)
        {
            int laucheLevel = GetAuraLevelBase();
            if (bonus)
            {
                laucheLevel = AppData.Clamp(laucheLevel + 1, AURA_BLUE, AURA_RAINBOW);
            }
            PutAura(laucheLevel, bonus, wait);
        }

        /// <summary>
        /// Updates aura state in one of three ways. If an aura is already held, it climbs one step,
        /// up to GetAuraLevelBase() + 1 or up to rainbow when level is -1, and the passed level is
        /// ignored. If an aura is in use, auraBuf_ is set near its max. Otherwise the level is
        /// scheduled as a delayed aura. The group's lastPutAuraTime_ is stamped in every case.
        /// </summary>
        public  void PutAura(int level, bool bonus = false, int wait = -1)
        {
            Human human = apdat_.SearchHuman(id_);
            int g = GetGroup();
            if (g != -1)
            {
                apdat_.groups_[g].lastPutAuraTime_ = AppData.GetTimeMillis();
            }
            if (auraLevel_ != -1)
            {
                int putMax = AURA_RAINBOW;
                if (level != -1)
                {
                    putMax = AppData.ClampMax(GetAuraLevelBase() + 1, AURA_RAINBOW);
                }
                // For example, a held red aura (1) with a silver base (2) rises to 2; a held gold
                // aura (3) with the same base stays at 3 because the cap is 3.
                level = AppData.ClampMax(auraLevel_ + 1, putMax);
                auraBuf_ = 0;
                if (auraLevel_ < level)
                {
                    // With a wait the raise is only scheduled; without one it applies at once and
                    // shows a speech bubble on the matching Human, with code 0 for a bonus and 23
                    // otherwise.
                    if (wait != -1)
                    {
                        delayAuraLevel_ = level;
                        delayAuraWait_ = wait;
                        auraBuf_ = 0;
                    }
                    else
                    {
                        auraLevel_ = level;
                        if (human != null)
                        {
                            if (bonus)
                            {
                                human.SetFukidashi(0, 40, 20);
                            }
                            else
                            {
                                human.SetFukidashi(23, 40, 20);
                            }
                        }
                    }
                }
            }
            else if (useAuraType_ != -1)
            {
                auraBuf_ = GetAuraBufMax() - 1;
            }
            else
            {
                // Without a given wait, the delay is 40 + Util.Random(40).
                if (wait == -1)
                {
                    wait = 40 + Util.Random(40);
                }
                if (level == -1)
                {
                    level = GetAuraLevelBase();
                    if (bonus)
                    {
                        level = AppData.Clamp(level + 1, AURA_BLUE, AURA_RAINBOW);
                    }
                }
                delayAuraLevel_ = level;
                delayAuraWait_ = wait;
                auraBuf_ = 0;
            }
        }

        public  int GetAuraBufMax()
        {
            return 1000000;
        }
        

        /// <summary>
        /// Returns the character's own color unless it is -1. Otherwise it starts from team 0's
        /// color and overrides it with team_'s color when the character is on a team.
        /// </summary>
        public  int GetColor()
        {
            if (color_ != -1)
            {
                return color_;
            }
            int col = 0;
            if (apdat_.teamData_ != null)
            {
                col = apdat_.teamData_[0].color_;
            }
            if (team_ != null)
            {
                col = team_.color_;
            }
            return col;
        }
        

        /// <summary>
        /// Adds the matching stat skill bonus in two parts: twice the skill value, with anything
        /// above 30 halved, then a percentage of the raised value. For example, a status of 100
        /// with a skill value of 20 adds 30 + 10 / 2 = 35 to make 135, then 135 * 20 / 100 = 27 for
        /// 162.
        /// </summary>
        public  int GetStatus(int statusId)
        {
            int val = status_[statusId];
            SkillData.Script script = SkillData.Script.None;
            if (statusId == STATUS_STR)
            {
                script = SkillData.Script.Vit;
            }
            if (statusId == STATUS_INT)
            {
                script = SkillData.Script.Int;
            }
            if (statusId == STATUS_TEC)
            {
                script = SkillData.Script.Tec;
            }
            if (statusId == STATUS_AGI)
            {
                script = SkillData.Script.Agi;
            }
            if (statusId == STATUS_ANALYSIS)
            {
                script = SkillData.Script.Analysis;
            }
            if (statusId == STATUS_CHR)
            {
                script = SkillData.Script.Chr;
            }
            if (script != SkillData.Script.None)
            {
                int scVal = GetSkillValue(script);
                int add = scVal * 2;
                if (add > 30)
                {
                    add = 30 + (add - 30) / 2;
                }
                val += add;
                val += val * scVal / 100;
            }
            return val;
        }

        /// <summary>
        /// The mean of effective strength, technique and agility.
        /// </summary>
        public  int GetDrivePower()
        {
            return (GetStatus(STATUS_STR) + GetStatus(STATUS_TEC) + GetStatus(STATUS_AGI)) / 3;
        }

        /// <summary>
        /// Softens totalGift_ twice (above 20 and above 40, capped at 60), turns it into 20 + 5 per
        /// gift, then halves the excess past 50 and past 100. For example, 10 gifts give 70, which
        /// becomes 60, and 140 or more gifts give 142.
        /// </summary>
        public  int GetFanGaugeMax()
        {
            int tmpTotalGift = totalGift_;
            if (tmpTotalGift > 20)
            {
                tmpTotalGift = 20 + (tmpTotalGift - 20) / 2;
            }
            if (tmpTotalGift > 40)
            {
                tmpTotalGift = 40 + (tmpTotalGift - 40) / 2;
            }
            tmpTotalGift = AppData.ClampMax(tmpTotalGift, 60);
            int c = 20 + (tmpTotalGift) * 5;
            if (c > 50)
            {
                c = 50 + (c - 50) / 2;
            }
            if (c > 100)
            {
                c = 100 + (c - 100) / 2;
            }
            if (c > RACEAURA_SPEED)
            {
                c = RACEAURA_SPEED + (c - RACEAURA_SPEED) / 2;
            }
            if (c > 200)
            {
                c = 200 + (c - 200) / 2;
            }
            return c;
        }

        /// <summary>
        /// Scales audienceHope_ up by the softened gift total as a percentage. For example, a hope
        /// of 100 with 30 gifts softens them to 25 and returns 125.
        /// </summary>
        public  int GetHope()
        {
            int tmpTotalGift = totalGift_;
            if (tmpTotalGift > 20)
            {
                tmpTotalGift = 20 + (tmpTotalGift - 20) / 2;
            }
            if (tmpTotalGift > 40)
            {
                tmpTotalGift = 40 + (tmpTotalGift - 40) / 2;
            }
            tmpTotalGift = AppData.ClampMax(tmpTotalGift, 60);
            return audienceHope_ * (100 + (tmpTotalGift)) / 100;
        }

        /// <summary>
        /// Returns the number of fans actually added, capped by room left. For example, 98 of 100
        /// fans with a draw of 7 adds only 2.
        /// </summary>
        public  int FanUp()
        {
            int val = 4 + Util.Random(6);
            if (!Check(FLAG_AUDIENCE))
            {
                val = 1;
            }
            val = AppData.ClampMax(val, GetFansMax() - fans_);
            fans_ += val;
            return val;
        }

        /// <summary>
        /// Picks an audience gift as a DataPack, or returns null, checking the cases in order.
        /// First comes the completion gift when fans are full, not yet complete, and
        /// audienceCompGift_[GIFTPARAM_FAN] is not -1. Next, from the second call on, item 150 may
        /// be chosen. Then the first row when totalGift_ is 0. Then the first unreached-before
        /// fan-threshold row. Finally, a weighted pick among rows without a threshold. Every call
        /// increments save_.ints[110].
        /// </summary>
        public  DataPack RandomGift()
        {
            List<int> matchIndexes = new List<int>();

            apdat_.save_.ints[110]++;
            if (fans_ >= GetFansMax() && !fansComplete_ && audienceCompGift_[GIFTPARAM_FAN] != -1)
            {
                return new DataPack(apdat_.itemData_[audienceCompGift_[GIFTPARAM_FAN]]).SetOption(audienceCompGift_[GIFTPARAM_ITEM], 1);
            }
            else if (apdat_.save_.ints[110] >= 2)
            {
                ItemData orgSpeedUp = apdat_.itemData_[150];
                // Item 150 qualifies only while its stock is 0 or less, save_.lngs[12] is
                // positive, and no pending gift in apdat_.audienceGifts_ already holds it. Its
                // chance comes from Graph.Easing(0, 30, one day, time since lngs[12] minus half a
                // day).
                if (orgSpeedUp.GetStock() <= 0 && apdat_.save_.lngs[12] > 0)
                {
                    bool alreadyHave = false;
                    for (int i = 0; i < apdat_.audienceGifts_.Count; i++)
                    {
                        DataPack pack = (DataPack)apdat_.audienceGifts_[i][1];
                        if (pack.Get<ItemData>() == orgSpeedUp)
                        {
                            alreadyHave = true;
                        }
                    }
                    if (!alreadyHave)
                    {
                        long passed = AppData.GetTimeMillis() - apdat_.save_.lngs[12];
                        int ch = (int)Graph.Easing(0L, 30L, AppData.MILLISPERDAY, passed - AppData.MILLISPERDAY / 2, 0);
                        if (Util.Random(100) < ch)
                        {
                            return new DataPack(orgSpeedUp).SetOption(1);
                        }
                    }
                }
            }

            if (totalGift_ == 0 && audienceGift_.Length > 0)
            {
                int[] g = audienceGift_[0];
                return new DataPack(apdat_.itemData_[g[GIFTPARAM_ITEM]]).SetOption(g[GIFTPARAM_NUM]);
            }
            for (int i = 0; i < audienceGift_.Length; i++)
            {
                int[] g = audienceGift_[i];
                if (g[GIFTPARAM_ITEM] == -1 || g[GIFTPARAM_FAN] == -1)
                {
                    continue;
                }
                // Takes only the first threshold row that the fan count has reached and that has
                // never been given, so threshold gifts arrive one per call in row order.
                if ((fans_ >= g[GIFTPARAM_FAN]) && giftCount_[i] == 0)
                {
                    matchIndexes.Add(i);
                    break;
                }
            }
            if (matchIndexes.Count == 0)
            {
                for (int i = 0; i < audienceGift_.Length; i++)
                {
                    int[] g = audienceGift_[i];
                    if (g[GIFTPARAM_ITEM] == -1 || g[GIFTPARAM_FAN] != -1)
                    {
                        continue;
                    }
                    matchIndexes.Add(i);
                }
            }
            if (matchIndexes.Count == 0)
            {
                return null;
            }
            int weightSum = 0;
            foreach (int i in matchIndexes)
            {
                int[] iP = audienceGift_[i];
                weightSum += iP[GIFTPARAM_WEIGHT];
            }
            if (weightSum <= 0)
            {
                return null;
            }
            // A weighted pick over the chosen rows. For example, weights 30 and 70 make a draw
            // below 30 choose the first row and any other draw the second.
            int sel = Util.Random(weightSum);
            weightSum = 0;
            foreach (int i in matchIndexes)
            {
                int[] iP = audienceGift_[i];
                weightSum += iP[GIFTPARAM_WEIGHT];
                if (sel < weightSum)
                {
                    giftCount_[i]++;
                    return new DataPack(apdat_.itemData_[iP[GIFTPARAM_ITEM]]).SetOption(iP[GIFTPARAM_NUM]);
                }
            }
            return null;
        }

        /// <summary>
        /// Experience from effective IQ as (2v + v² / 300) / 6; for example, 300 gives 150. With a
        /// limit, the excess above the limit and then above twice the limit is halved, so a limit
        /// of 60 turns 150 into 105.
        /// </summary>
        public  int GetExpInt(int limit = -1)
        {
            int val = GetStatus(STATUS_INT);
            int ex = (val * 2 + val * val / 300) / 6;
            if (limit != -1)
            {
                if (ex > limit * 1)
                {
                    ex = limit * 1 + (ex - limit * 1) / 2;
                }
                if (ex > limit * 2)
                {
                    ex = limit * 2 + (ex - limit * 2) / 2;
                }
            }
            return ex;
        }

        /// <summary>
        /// Returns -1 at max level. Otherwise it reads nextExpTable_[level_ - 1], and past the
        /// table's end it extends linearly by the last step: one level past the end gives the last
        /// entry plus that step.
        /// </summary>
        public  int GetNextExp()
        {
            if (level_ >= GetLevelMax())
            {
                return -1;
            }
            int nextLv = level_ - 1;
            if (nextLv < AppData.nextExpTable_.Length)
            {
                return AppData.nextExpTable_[nextLv];
            }
            int d = AppData.nextExpTable_[AppData.nextExpTable_.Length - 1] - AppData.nextExpTable_[AppData.nextExpTable_.Length - 2];
            return AppData.nextExpTable_[AppData.nextExpTable_.Length - 1] + (nextLv - AppData.nextExpTable_.Length + 1) * d;
        }
        
        public  int GetLevelMax()
        {
            return LEVEL_MAX;
        }

        /// <summary>
        /// Adds one level and raises every status by a random amount within its lvupStatusRange_.
        /// Gains halve past lvUpTs levels and again past twice that. For example, with potential 3
        /// the threshold is 45, and a range of [7, 10] becomes [3, 5] after level 45 and [1, 2]
        /// after level 90. Energy is refilled, and the team average is updated when the character
        /// is on team 0.
        /// </summary>
        public  void LevelUp()
        {
            level_++;
            int lvUpTs = 0;
            if (potential_ <= 0)
            {
                lvUpTs = 15;
            }
            else if (potential_ <= 2)
            {
                lvUpTs = 30;
            }
            else if (potential_ <= 4)
            {
                lvUpTs = 45;
            }
            else if (potential_ <= 6)
            {
                lvUpTs = 60;
            }
            else if (potential_ <= 8)
            {
                lvUpTs = 75;
            }
            else
            {
                lvUpTs = 90;
            }
            int sum = 0;
            for (int m = 0; m < MAIN_STATUS.Length; m++)
            {
                int mn = MAIN_STATUS[m];
                int minS = lvupStatusRange_[mn][0];
                int maxS = lvupStatusRange_[mn][1];
                if (level_ > lvUpTs)
                {
                    minS /= 2;
                    maxS = AppData.ClampMin(maxS / 2, minS + 1);
                }
                if (level_ > lvUpTs * 2)
                {
                    minS /= 2;
                    maxS = AppData.ClampMin(maxS / 2, minS + 1);
                }
                int valUp = minS + Util.Random(maxS - minS + 1);
                status_[mn] += valUp;
                sum += valUp;
            }
            // If every roll came out zero, one random status still gains 1, so each level-up
            // raises something.
            if (sum <= 0)
            {
                int ri = Util.Random(MAIN_STATUS.Length);
                int mn = MAIN_STATUS[ri];
                status_[mn]++;
            }
            if (energy_ < GetEnergyMax())
            {
                energy_ = GetEnergyMax();
            }
            if (team_ == apdat_.teamData_[0])
            {
                apdat_.UpdateAvgLevel();
            }
        }

        /// <summary>
        /// Cached result arrays of lengths 0 through SKILL_MAX plus one scratch buffer, reused on
        /// every GetSkillSlots call.
        /// </summary>
        private  int[][] GetSkillSlots_skillSlots_;

        private  int[] GetSkillSlots_skillSlotBuffer_ = new int[SKILL_MAX];

        /// <summary>
        /// Returns the ids of learned type-1 skills, at most SKILL_MAX, in id order, inside a
        /// cached array whose length equals the count. For example, learned skills 4 and 9 yield
        /// [4, 9]. The array is overwritten by the next call, so callers should copy anything they
        /// keep.
        /// </summary>
        public  int[] GetSkillSlots()
        {
            if (GetSkillSlots_skillSlots_ == null)
            {
                GetSkillSlots_skillSlots_ = new int[SKILL_MAX + 1][];
                for (int i = 0; i < GetSkillSlots_skillSlots_.Length; i++)
                {
                    GetSkillSlots_skillSlots_[i] = new int[i];
                }
            }
            Util.ArrayInit(GetSkillSlots_skillSlots_, -1);
            Util.ArrayInit(GetSkillSlots_skillSlotBuffer_, -1);
            int bidx = 0;
            if (Check(FLAG_DRIVER) || Check(FLAG_MECHANIC))
            {
                for (int i = 0; (i < skillLevels_.Length && bidx < GetSkillSlots_skillSlotBuffer_.Length); i++)
                {
                    if (skillLevels_[i] == -1)
                    {
                        continue;
                    }
                    if (apdat_.skillData_[i].type_ != 1)
                    {
                        continue;
                    }
                    GetSkillSlots_skillSlotBuffer_[bidx] = i;
                    bidx++;
                }
            }
            if (bidx > 0)
            {
                System.Array.Copy(GetSkillSlots_skillSlotBuffer_, 0, GetSkillSlots_skillSlots_[bidx], 0, bidx);
            }
            return GetSkillSlots_skillSlots_[bidx];
        }

        /// <summary>
        /// Starts at 100, applies the skill's own level value through SkillData.AddValue, and
        /// returns the change from 100. On team 0, a debug_ skill that fits the role adds 100 when
        /// skill.Check(8) holds, or adds its level-9 value when it is learned at level 0.
        /// </summary>
        public  int GetSkillValue(SkillData skill, bool includeTeamSkill = true)
        {
            int val = 100;
            if (skillLevels_[skill.id_] > 0)
            {
                val = SkillData.AddValue(skill, val, skill.GetValue(skillLevels_[skill.id_]));
            }
            if (skill != null && skill.debug_ && GetTeamId() == 0)
            {
                if ((BitUtil.Check(skill.learners_, 1) && Check(FLAG_DRIVER)) || (BitUtil.Check(skill.learners_, 2) && Check(FLAG_MECHANIC)))
                {
                    if (skill.Check(8))
                    {
                        val = SkillData.AddValue(skill, val, 100);
                    }
                    else if (skillLevels_[skill.id_] == 0)
                    {
                        val = SkillData.AddValue(skill, val, skill.GetValue(9));
                    }
                }
            }
            return val - 100;
        }

        /// <summary>
        /// Accumulates, through SkillData.AddValue from a base of 100, every learned skill above
        /// level 0 whose script_ matches. On team 0, debug_ skills that fit the role count as level
        /// 9, and the team-wide value is added when includeTeamSkill is true. Returns the change
        /// from 100, and 0 for Script.None.
        /// </summary>
        public  int GetSkillValue(SkillData.Script script, bool includeTeamSkill = true)
        {
            if (script == SkillData.Script.None)
            {
                return 0;
            }
            int val = 100;
            for (int i = 0; i < skillLevels_.Length; i++)
            {
                int lv = skillLevels_[i];
                SkillData skill = apdat_.skillData_[i];
                if (skill != null && skill.debug_ && GetTeamId() == 0)
                {
                    if ((BitUtil.Check(skill.learners_, 1) && Check(FLAG_DRIVER)) || (BitUtil.Check(skill.learners_, 2) && Check(FLAG_MECHANIC)))
                    {
                        lv = 9;
                    }
                }
                if (lv <= 0)
                {
                    continue;
                }
                if (skill != null && skill.script_ == script)
                {
                    val = SkillData.AddValue(script, val, skill.GetValue(lv));
                }
            }
            if (GetTeamId() == 0 && includeTeamSkill)
            {
                val = SkillData.AddValue(script, val, apdat_.GetSkillValue(script));
            }
            return val - 100;
        }

        /// <summary>
        /// Maps body styles 0 to 3 to the GT, sports, racing and rally scripts; any other style
        /// gives 0.
        /// </summary>
        public  int GetSkillValue(CarData car, bool includeTeamSkill = true)
        {
            if (car.bodyStyle_ == 0)
            {
                return GetSkillValue(SkillData.Script.GTCar, includeTeamSkill);
            }
            if (car.bodyStyle_ == 1)
            {
                return GetSkillValue(SkillData.Script.SportsCar, includeTeamSkill);
            }
            if (car.bodyStyle_ == 2)
            {
                return GetSkillValue(SkillData.Script.RacingCar, includeTeamSkill);
            }
            if (car.bodyStyle_ == 3)
            {
                return GetSkillValue(SkillData.Script.RallyCar, includeTeamSkill);
            }
            return 0;
        }

        /// <summary>
        /// Uses the script that PartsTypeData.PARTS_SCRIPT assigns to the part's type.
        /// </summary>
        public  int GetSkillValue(PartsData parts, bool includeTeamSkill = true)
        {
            return GetSkillValue(PartsTypeData.PARTS_SCRIPT[parts.type_], includeTeamSkill);
        }

        /// <summary>
        /// 24 plus one per two levels above 1, with the part above 25 halved. For example, level 1
        /// gives 24, level 51 gives 49, and level 99 gives 61.
        /// </summary>
        public  int GetEnergyMax()
        {
            int t = 24;
            int inc = (level_ - 1) / 2;
            if (inc > 25)
            {
                inc = 25 + (inc - 25) / 2;
            }
            return AppData.ClampMax(t + inc, LEVEL_MAX);
        }

        /// <summary>
        /// One energy point per 60 * 1000 ms, reusing RACEAURA_ACCEL's value of 1000.
        /// </summary>
        public  long GetEnergyHealTime()
        {
            int av = 1;
            return av * 60 * RACEAURA_ACCEL;
        }

        /// <summary>
        /// Adds one energy point per whole heal period since energyHealTime_, up to the max, and
        /// keeps the leftover time. For example, 10 of 24 energy after 150000 ms gains 2, and the
        /// timestamp moves on 120000 ms so 30000 ms carry over. A timestamp in the future is pulled
        /// back to now, and at full energy the timestamp tracks the current time.
        /// </summary>
        public  void UpdateEnergy()
        {
            long time = AppData.GetTimeMillis();
            if (energyHealTime_ > time)
            {
                energyHealTime_ = time;
            }
            if (energy_ < GetEnergyMax())
            {
                long cy = time - energyHealTime_;
                int hv = (int)AppData.ClampMax(cy / GetEnergyHealTime(), GetEnergyMax() - energy_);
                if (hv > 0)
                {
                    energy_ += hv;
                }
                energyHealTime_ += cy / GetEnergyHealTime() * GetEnergyHealTime();
            }
            if (energy_ >= GetEnergyMax())
            {
                energyHealTime_ = time;
            }
        }
        
        /// <summary>
        /// Writes a compact upload record: save_.ints[13] as a short, UPLOAD_CODE, level, tension,
        /// six raw statuses as ints, then the count and (id, level) pairs of skills above level 0.
        /// DeserializeUpload reads it in the same order.
        /// </summary>
        public  void SerializeUpload(OutputStream os)
        {
            List<int> lsklv = new List<int>();
            for (int i = 0; i < skillLevels_.Length; i++)
            {
                if (skillLevels_[i] > 0)
                {
                    lsklv.Add(i);
                }
            }
            StreamUtil.WriteShort(os, (short)apdat_.save_.ints[13]);
            StreamUtil.WriteByte(os, UPLOAD_CODE);
            StreamUtil.WriteShort(os, (short)level_);
            StreamUtil.WriteInt(os, tension_);
            for (int i = 0; i < status_.Length; i++)
            {
                StreamUtil.WriteInt(os, status_[i]);
            }
            StreamUtil.WriteByte(os, (sbyte)lsklv.Count);
            for (int j = 0; j < lsklv.Count; j++)
            {
                StreamUtil.WriteShort(os, (short)lsklv[j]);
                StreamUtil.WriteByte(os, (sbyte)skillLevels_[lsklv[j]]);
            }
        }

        /// <summary>
        /// Rebuilds a created driver from an upload record. It resets through NewGame first, then
        /// throws if the code byte does not match UPLOAD_CODE. Tension is read only for records
        /// whose leading short is at least 15, and out-of-range skill ids are skipped.
        /// </summary>
        public  void DeserializeUpload(InputStream stream)
        {
            type_ = TYPE_CREATE;
            flag_ = FLAG_DRIVER;
            NewGame();
            int eVer = StreamUtil.ReadShort(stream);
            int uploadCode = StreamUtil.ReadByte(stream);
            if (uploadCode != UPLOAD_CODE)
            {
                throw new System.Exception("ｷｬﾗｸﾀのﾃﾞｰﾀｺｰﾄﾞが不正:" + eVer + "," + uploadCode);
            }
            level_ = StreamUtil.ReadShort(stream);
            if (eVer >= 15)
            {
                tension_ = StreamUtil.ReadInt(stream);
            }
            else
            {
                tension_ = TENSION_NORMAL;
            }
            for (int i = 0; i < status_.Length; i++)
            {
                status_[i] = StreamUtil.ReadInt(stream);
            }
            for (int count = StreamUtil.ReadByte(stream), j = 0; j < count; j++)
            {
                int skill = StreamUtil.ReadShort(stream);
                int skillLevel = StreamUtil.ReadByte(stream);
                if (skill >= 0 && skill < skillLevels_.Length)
                {
                    skillLevels_[skill] = skillLevel;
                }
            }
        }

        /// <summary>ｵﾌｧｰが可能（陣容が足りない、未雇用）かをﾁｪｯｸする</summary>
        public  bool CheckOfferList()
        {
            // Only normal, found and teamless characters already marked by AddOfferList qualify.
            // Mechanics also need the FLAG_EMPLOY bit set in save_.ints[6].
            if (type_ != TYPE_NORMAL)
            {
                return false;
            }
            if (state_ == STATE_UNFINDED || team_ != null || !isOffer_)
            {
                return false;
            }
            if (Check(FLAG_MECHANIC))
            {
                if (!BitUtil.Check(apdat_.save_.ints[6], FLAG_EMPLOY))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>ｵﾌｧｰ可能Listへ追加する。ｵﾌｧｰ日の記録も行う。</summary>
        public  void AddOfferList()
        {
            isOffer_ = true;
            offerTime_ = AppData.GetTimeMillis();
            // Clears any pending layoff wait so the character starts fresh in the offer list.
            layoffWaitTime_ = 0L;
        }
        
        /// <summary>
        /// A skill can be used again only after putInterval_ ms have passed since its last recorded
        /// use; -1 means no limit. lastPutSkillTime_ must have been allocated, which happens only
        /// for drivers and mechanics.
        /// </summary>
        public  bool CheckPutInterval(SkillData skill)
        {
            long plastTime = lastPutSkillTime_[skill.id_];
            if (skill.putInterval_ != -1L && (AppData.GetTimeMillis() - plastTime) < skill.putInterval_)
            {
                return false;
            }
            return true;
        }


        public  int GetFansMax()
        {
            return audienceMax_;
        }

        public  int GetTeamId()
        {
            return team_ == null ? -1 : team_.id_;
        }

        /// <summary>
        /// Advances the tension phase by r and maps FastMath.Sin(phase) * 5 to a level. At -4 or
        /// below it is bad (this path never yields very bad), up to 3 normal, up to 4.5 good, and
        /// above that very good. Within an hour of the last revise, the fading revise bonus is
        /// added before clamping to 0 through 4.
        /// </summary>
        public  void AddTensionR(float r)
        {
            int auraV = 0;
            long auratime = 60L * 60L * 1000L;
            long passtime = AppData.GetTimeMillis() - tensionReviseTime_;
            if (passtime < auratime && tensionReviseValue_ > 0)
            {
                auraV = AppData.ClampMax((int)Graph.Easing(1L, tensionReviseValue_ + 1, auratime, passtime, 0), tensionReviseValue_);
            }
            tensionR_ = (tensionR_ + r) % 360;
            float v = FastMath.Sin(tensionR_) * 5;
            if (v <= -4)
            {
                tension_ = TENSION_BAD;
            }
            else if (v <= 3)
            {
                tension_ = TENSION_NORMAL;
            }
            else if (v <= 4.5)
            {
                tension_ = TENSION_GOOD;
            }
            else
            {
                tension_ = TENSION_VERY_GOOD;
            }
            tension_ = AppData.Clamp(tension_ + auraV, TENSION_VERY_BAD, TENSION_VERY_GOOD);
        }

        /// <summary>
        /// Applies the hour-long fade to the stored bonus, restamps the revise time, adds v to both
        /// the stored bonus and the current tension, and clamps tension to 0 through 4.
        /// </summary>
        public  void AddTensionRevise(int v)
        {
            long auratime = 60L * 60L * 1000L;
            long passtime = AppData.GetTimeMillis() - tensionReviseTime_;
            if (passtime < auratime && tensionReviseValue_ > 0)
            {
                tensionReviseValue_ = AppData.ClampMax((int)Graph.Easing(1L, tensionReviseValue_ + 1, auratime, passtime, 0), tensionReviseValue_);
            }
            tensionReviseTime_ = AppData.GetTimeMillis();
            tensionReviseValue_ += v;
            tension_ = AppData.Clamp(tension_ + v, TENSION_VERY_BAD, TENSION_VERY_GOOD);
        }

        /// <summary>
        /// Shifts the tension phase so GetTension lands v levels higher, capped at very good. It
        /// first scans ahead in 10-unit steps to find whether the next level change goes up (s = 1)
        /// or down (s = -1). It then steps the phase by growing multiples of s until the target
        /// level is reached, and finally walks backward while the level stays the same. tension_
        /// itself is raised by v directly.
        /// </summary>
        public  void TensionUp(int v)
        {
            int curLv = GetTension(tensionR_);
            int s = 0;
            for (int i = 0; i < 360; i += 10)
            {
                int lv = GetTension(tensionR_ + i);
                if (curLv == lv)
                {
                    continue;
                }
                if (curLv < lv)
                {
                    s = 1;
                }
                else
                {
                    s = -1;
                }
                break;
            }
            int nl = AppData.ClampMax(GetTension(tensionR_) + v, TENSION_VERY_GOOD);
            for (int i = 0; i < 360; i++)
            {
                int lv = GetTension(tensionR_);
                if (lv == nl)
                {
                    break;
                }
                tensionR_ = (tensionR_ + i * s) % 360;
            }
            for (int i = 1; i < 360; i++)
            {
                int lv = GetTension(tensionR_ - i);
                if (lv != nl)
                {
                    break;
                }
                tensionR_ = tensionR_ - i;
            }
            tension_ = AppData.ClampMax(tension_ + v, TENSION_VERY_GOOD);
        }

        /// <summary>
        /// Maps Sin(r) * 5 to five bands split at -3, -1, 1 and 3. These bands differ from those in
        /// AddTensionR and are used only by TensionUp.
        /// </summary>
        private  int GetTension(float r)
        {
            float v = FastMath.Sin(r) * 5;
            if (v < -3)
            {
                return TENSION_VERY_BAD;
            }
            if (v < -1)
            {
                return TENSION_BAD;
            }
            if (v < 1)
            {
                return TENSION_NORMAL;
            }
            if (v < 3)
            {
                return TENSION_GOOD;
            }
            return TENSION_VERY_GOOD;
        }

        /// <summary>
        /// Falls back to the character's name when no organization is set.
        /// </summary>
        public  string GetOrganization()
        {
            if (organization_.Length > 0)
            {
                return organization_;
            }
            return name_;
        }
        
        /// <summary>
        /// Requires FLAG_EMPLOY and a value at apdat_.save_.ints[(int)ISV.TEAM_RANK] of at least
        /// recruitEnv_; mechanics and others are checked the same way.
        /// </summary>
        public  bool CheckOfferPass()
        {
            if (!Check(FLAG_EMPLOY))
            {
                return false;
            }
            if (Check(FLAG_MECHANIC))
            {
                int envRc = apdat_.save_.ints[(int)ISV.TEAM_RANK];
                if (envRc < recruitEnv_)
                {
                    return false;
                }
            }
            else
            {
                int eChr = apdat_.save_.ints[(int)ISV.TEAM_RANK];
                if (eChr < recruitEnv_)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Scales a training's base cost with level - 1. Positive costs add 1 percent per level
        /// plus 2n², so a cost of 100 at level 11 gives 100 + 10 + 200 = 310 before rounding.
        /// Negative costs grow in size by 2.5 percent per level plus n² / 10 and stay negative, so
        /// -100 at level 11 gives -135.
        /// </summary>
        public  int GetTrainingCost(TrainingData training)
        {
            int nextL = level_ - 1;
            long cost;
            if (training.cost_ < 0)
            {
                cost = System.Math.Abs(training.cost_);
                cost = cost + nextL * cost / 40 + nextL * nextL / 10;
                cost *= -1;
            }
            else
            {
                cost = training.cost_ + nextL * training.cost_ / 100 + nextL * nextL * 2;
            }
            return Util.GetRoundValue((int)cost);
        }
    }
}
