/*
 * A debug menu form that lets a tester edit save values, unlock game data in bulk, and open
 * sub-screens for previewing characters and cars, test-starting a race on any course, viewing
 * parts, probing terrain collision, toggling skills and changing car or parts grades, plus two
 * export tools for course data and map atlases. Init builds the lookup lists, loads lamp images
 * and scans the course archives into courses_. Update handles input for the screen in state_ and
 * Draw renders the same screen; on the main menu both read the row table from GetText, so select_
 * means the same row in each. ChangeState switches screens and Finish applies the pending rank
 * increase and releases circuit chart images.
 */
namespace form
{
	public class DebugForm : MyFormBase
	{
		/// <summary>
		/// Screen identifiers held in state_; each value picks one case in both Update and Draw,
		/// and only Init and ChangeState assign state_.
		/// </summary>
		private const int STATE_MAIN = 0;
		private const int STATE_CHARA = 1;
		private const int STATE_BODY = 2;
		private const int STATE_CAR = 3;
		private const int STATE_CHARA2 = 4;
		private const int STATE_COURSE = 5;
		private const int STATE_PARTS = 6;
		private const int STATE_TERRAIN = 7;
		private const int STATE_SKILL = 8;
		private const int STATE_CAR_REINFORCE = 9;
		private const int STATE_PARTS_REINFORCE = 10;
		private const int STATE_MAKEATLAS = 11;

		/// <summary>
		/// Key bit masks tested through canvas_; left/right value edits use CheckKeyRepeat, while
		/// one-shot actions on SELECT use CheckKeyPulse.
		/// </summary>
		private const int KEY_LEFT = 0x10000;
		private const int KEY_UP = 0x20000;
		private const int KEY_RIGHT = 0x40000;
		private const int KEY_DOWN = 0x80000;
		private const int KEY_SELECT = 0x100000;
		/// <summary>
		/// Soft label index checked with apdat_.IsPushSoftLabel; the main menu pops the form on it,
		/// and every sub-screen except the atlas export returns to STATE_MAIN.
		/// </summary>
		private const int SOFTLABEL_RIGHT = 3;

		/// <summary>
		/// Touch value tags live in the upper 16 bits so a row or stage index can be OR-ed into the
		/// low bits; GetTouchValue and SetTouchValue mask the low bits off to recover the tag, e.g.
		/// TOUCH_CHAR_CURSOR | 5 is 0x20005 and masks back to 0x20000.
		/// </summary>
		private const int TOUCH_CHAR_CURSOR = 0x20000;
		private const int TOUCH_CHAR_SCROLL = 0x40000;
		private const int TOUCH_CHAR_SELECT = 0x150000;
		private const int TOUCH_COURSE_SELECT = 0x1B0000;

		/// <summary>
		/// Touch component ids given to AddTouch; OnTouchEvent reacts itself only to
		/// TOUCH_TERRAIN_SELECT and passes every event on to the base class.
		/// </summary>
		private const int TOUCH_ID_COMMAND = 2;
		private const int TOUCH_ID_COURSE = 3;
		private const int TOUCH_ID_CURSOR = 11;
		private const int TOUCH_ID_SCROLL = 12;
		private const int TOUCH_TERRAIN_SELECT = 17;
		private const int TOUCH_ARROWL = 24;
		private const int TOUCH_ARROWR = 25;

		/// <summary>
		/// SEB_ARROW is the sprite index in apdat_.resCom_.seb used for the left/right arrows;
		/// RECORD_RES is the record store id from which resource records and archives are read.
		/// </summary>
		private const int SEB_ARROW = 17;
		private const int RECORD_RES = 1;

		/// <summary>
		/// Cursor row on the main menu and on the skill list; on the main menu it must follow the
		/// row order of GetText, because Update compares it against a counter that walks the same
		/// rows.
		/// </summary>
		private int select_;
		private int state_;
		/// <summary>
		/// Animation tick advanced once per Draw on the sub-screens; the reinforce screens reset it
		/// to 0 so their "+n" gain label plays again for 40 ticks.
		/// </summary>
		private int frame_;
		private int chara_;
		private int car_;
		private int[] charaList_;
		private int[] headList_;
		private int[] bodyList_;
		private int[] carList_;
		private int[] driverList_;
		/// <summary>
		/// Remaining Draw calls for which text_ is shown at the bottom of the screen; ShowText sets
		/// it to 20 and Draw decrements it every frame.
		/// </summary>
		public int wait_;
		/// <summary>
		/// First visible row on the list screens, or a pixel offset on the parts and course
		/// screens; touch scrolling reads and writes it through TOUCH_CHAR_SCROLL.
		/// </summary>
		private int scrollValue_;
		/// <summary>
		/// Selected row inside a sub-screen (character, car, course or reinforce); ChangeState
		/// resets it to 0 on every switch.
		/// </summary>
		private int select2_;
		private bool all_;
		private int keyWait_;
		private int headIndex_;
		private int bodyIndex_;
		private int color_;
		private int driver_;
		private int tire_;
		private int grade_;
		private bool lamp_;
		private bool brake_;
		private bool damage_;
		private int courseIndex_;
		private int stageIndex_;
		private int weatherIndex_;
		private int soundBGM_;
		private int soundSE_;
		private int getCarIndex_;
		/// <summary>
		/// Grid for the parts screen, indexed [row][column], each cell holding {parts id, variant};
		/// variants 0 and 1 are two drawings of the same part and an id of -1 marks an unused cell.
		/// </summary>
		private int[][][] partsTable_;
		/// <summary>
		/// Main-menu scroll position and cursor saved by ChangeState when the parts, course or
		/// skill screen is entered, and restored when it returns to STATE_MAIN.
		/// </summary>
		private int backupScroll_;
		private int backupSelect_;
		private kairo.unity.ui.Image[] imgCircuits_;
		private data.CircuitData[] circuits_;
		private int circuitHeight_;
		/// <summary>
		/// Course index whose charts are currently in imgCircuits_ and circuits_; Init sets it to
		/// -1 so the first Draw of the course screen always builds them.
		/// </summary>
		private int circuitCourse_;
		private int terrainPointX_;
		private int terrainPointY_;
		private data.SkillData[] mecSKillList_;
		private int mecSkillIndex_;
		private data.SkillData[] skillList_;
		private game.Car[] reinforceCarList_;
		private game.Parts[] reinforcePartsList_;
		private int reinforceIndex_;
		/// <summary>
		/// Stat gains from the last grade or level change on a reinforce screen, stored in the
		/// order those screens draw their rows; four entries for cars, ten for parts.
		/// </summary>
		private int[] reinforceSpecks_;
		private data.RankBonusData[] rankBonusList_;
		private int rankBonusIndex_;
		/// <summary>
		/// Queue of {map name, stage} pairs for the atlas export; makeAtlasCount_ is the position
		/// of the next entry, advanced by one per Update.
		/// </summary>
		private string[][] makeAtlasList_;
		private int makeAtlasCount_;
		private string circuitAudiences_;
		/// <summary>
		/// Rank increase chosen on the menu; until Finish passes it to apdat_.RankUp it only
		/// changes the displayed rank.
		/// </summary>
		private int addRank_;
		public string text_ = string.Empty;
		private string keyValue_ = string.Empty;
		/// <summary>
		/// One entry per course archive found by Init: Key is the course number taken from the file
		/// name and Value the stage count reported by Map.GetStagesNum.
		/// </summary>
		private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> courses_ = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
		/// <summary>
		/// Index into data.EntryData.TIMEZONENAMES for the test race; it starts at 1 and, unlike
		/// the course and stage, ChangeState does not reset it.
		/// </summary>
		private int timezoneIndex_ = 1;

		public DebugForm() : base(6)
		{
		}

		/// <summary>
		/// Value cycled 0..2 on the main menu and displayed as offscreenMode_ + 1 out of 3; being
		/// static, it keeps its value across instances of this form.
		/// </summary>
		public static int offscreenMode_ = 0;

		/// <summary>
		/// Builds the main-menu rows as {label, value} pairs; Update and Draw call it every frame,
		/// so every value shows the current save state. Row order is the contract with Update: the
		/// n-th row here is handled by the n-th select_ == i++ test there. Under Config.PTW only
		/// the first row exists. The rank bonus, car and mechanic rows index their lists with the
		/// current cursor, so those lists need at least one entry.
		/// </summary>
		internal string[][] GetText()
		{
			int[] cal = apdat_.GetCalendar(main.AppData.GetTimeMillis(), false);
			// Display names for save value ints[113]; the menu clamps that value to 0..3, so it
			// always indexes inside these four entries.
			string[] offscreenModeStr = new string[]{"無し", "低", "中", "高"};
			if (kairo.common.cfg.Config.PTW)
			{
				return new string[][]{new string[]{"经过时间(+1h)", "" + cal[2] + "天" + cal[4] + "时" + cal[5] + "分"}};
			}
			return new string[][]{
				new string[]{"经过时间(+1h)", "" + cal[2] + "天" + cal[4] + "时" + cal[5] + "分"},
				new string[]{"经过时间(+1d)", "" + cal[2] + "天" + cal[4] + "时" + cal[5] + "分"},
				new string[]{"资金", main.AppData.CommaSeparate(apdat_.save_.lngs[0]) + " G"},
				new string[]{"研究数据", apdat_.save_.ints[21] + " P"},
				new string[]{"徽章", apdat_.GetMedal() + " 枚"},
				new string[]{"年", (apdat_.save_.ints[0] + 1) + " 年"},
				new string[]{"月", (apdat_.save_.ints[1] + 1) + " 月"},
				new string[]{"等级", "" + (apdat_.save_.ints[(int)data.ISV.TEAM_RANK] + addRank_)},
				new string[]{"等级奖励", "" + MyFormBase.Format(rankBonusIndex_ + 1, 2) + "/" + rankBonusList_.Length + " ID[" + MyFormBase.Format(rankBonusList_[rankBonusIndex_].id_, 2) + "] " + (rankBonusList_[rankBonusIndex_].state_ == 1 ? "○" : "－")},
				new string[]{"地图Lv", "" + offscreenModeStr[apdat_.save_.ints[113]]},
				new string[]{"帧滞后", "" + apdat_.save_.ints[116]},
				new string[]{"描绘", "" + (apdat_.save_.ints[117] == 0 ? "ON" : "OFF")},
				new string[]{"更新", "" + (apdat_.save_.ints[118] == 0 ? "ON" : "OFF")},
				new string[]{"透视图", "" + (apdat_.save_.ints[119] == 0 ? "ON" : "OFF")},
				new string[]{"看台", apdat_.chipModels_[5].Check(32768) ? "static" : "dynamic"},
				new string[]{"香蕉", apdat_.itemData_[200].GetStock() + "个"},
				new string[]{"车GET", MyFormBase.Format(getCarIndex_ + 1, 2) + "/" + carList_.Length + " " + apdat_.carData_[carList_[getCarIndex_]].name_},
				new string[]{"机械师技能", MyFormBase.Format(mecSkillIndex_ + 1, 2) + "/" + mecSKillList_.Length + " " + mecSKillList_[mecSkillIndex_].name_},
				new string[]{"标志ALL", ""},
				new string[]{"车种ALL", ""},
				new string[]{"部件ALL", ""},
				new string[]{"报名ALL", ""},
				new string[]{"赞助商ALL", ""},
				new string[]{"建筑ALL", ""},
				new string[]{"许可证ALL", ""},
				new string[]{"驱动方式ALL", ""},
				new string[]{"科技ALL", ""},
				new string[]{"确认角色", ""},
				new string[]{"确认车", ""},
				new string[]{"强化车体", ""},
				new string[]{"追加道具", ""},
				new string[]{"确认路线", ""},
				new string[]{"宅急便", ""},
				new string[]{"满罐", ""},
				new string[]{"部件情报", ""},
				new string[]{"地形检查", ""},
				new string[]{"许可证", ""},
				new string[]{"搬家", ""},
				new string[]{"技能排错", ""},
				new string[]{"赛事胜利", ""},
				new string[]{"给予车辆伤害", ""},
				new string[]{"可以进化", ""},
				new string[]{"部件升级", ""},
				new string[]{"获得许可", ""},
				new string[]{"锁屏测试", offscreenMode_ + 1 + "/3"},
				new string[]{"增加宝珠", ""},
				new string[]{"车体强化", ""},
				new string[]{"部件强化", ""},
				new string[]{"环线情报输出", ""},
				new string[]{"环线地图提示输出", ""},
				new string[]{"宣传乐队", ""},
				new string[]{"吉祥物像", ""},
				new string[]{"全日本選手権優勝", ""}};
		}

		/// <summary>
		/// Prepares every list the sub-screens cycle through, loads lamp images and the parts plate
		/// resource, moves the save timestamps forward and scans the course archives into courses_.
		/// </summary>
		public override bool Init()
		{
			base.Init();
			canvas_.DecideKeyState();
			SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], null, null);
			state_ = STATE_MAIN;
			// charaList_ collects the index of every non-null character without flag 0x100; the
			// character screen and the resource preload below both walk this list.
			java.util.Vector v = new java.util.Vector();
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				data.Character character = apdat_.characters_[i];
				if (character == null)
				{
					continue;
				}
				if (character.Check(0x100))
				{
					continue;
				}
				v.AddElement(new java.lang.JInteger(i));
			}
			charaList_ = apdat_.IntegerVectorToIntAry(v);
			// driverList_ collects characters with flag 4; the car screen picks its driver from it
			// and the car reinforce screen always draws with its first entry.
			v = new java.util.Vector();
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				data.Character character = apdat_.characters_[i];
				if (character == null)
				{
					continue;
				}
				if (!character.Check(4 /* ドライバ */))
				{
					continue;
				}
				v.AddElement(new java.lang.JInteger(i));
			}
			driverList_ = apdat_.IntegerVectorToIntAry(v);
			// The head and body lists are built from these two flag tables, collecting each index
			// whose entry is true; the head and body screen cycles through them.
			bool[] bodyLevelMax = new bool[256];
			bool[] headLevelMax = new bool[256];
			v = new java.util.Vector();
			for (int i = 0; i < headLevelMax.Length; i++)
			{
				if (!headLevelMax[i])
				{
					continue;
				}
				v.AddElement(new java.lang.JInteger(i));
			}
			headList_ = apdat_.IntegerVectorToIntAry(v);
			v = new java.util.Vector();
			for (int i = 0; i < bodyLevelMax.Length; i++)
			{
				if (!bodyLevelMax[i])
				{
					continue;
				}
				v.AddElement(new java.lang.JInteger(i));
			}
			bodyList_ = apdat_.IntegerVectorToIntAry(v);
			// carList_ holds the index of every non-null car record, then a bubble sort orders it
			// by sort_ ascending; swapping only on a strict greater-than keeps equal sort_ values
			// in index order. Example: indices 4, 7, 9 with sort_ 30, 10, 20 end as 7, 9, 4.
			v = new java.util.Vector();
			for (int i = 0; i < apdat_.carData_.Length; i++)
			{
				if (apdat_.carData_[i] == null)
				{
					continue;
				}
				v.AddElement(new java.lang.JInteger(i));
			}
			carList_ = apdat_.IntegerVectorToIntAry(v);
			for (int i = 0; i < carList_.Length - 1; i++)
			{
				for (int j = carList_.Length - 1; j > i; j--)
				{
					if (apdat_.carData_[carList_[j - 1]].sort_ > apdat_.carData_[carList_[j]].sort_)
					{
						int wk = carList_[j - 1];
						carList_[j - 1] = carList_[j];
						carList_[j] = wk;
					}
				}
			}
			// The three mechanic skills offered on the menu are the fixed entries 113, 116 and
			// 117, the same ids Update tests to choose which command to queue.
			mecSKillList_ = new data.SkillData[]{apdat_.skillData_[113], apdat_.skillData_[116], apdat_.skillData_[117]};
			// skillList_ keeps each non-null skill whose type_ is 1 and whose learners_ is
			// non-zero; the skill screen toggles debug_ on exactly these.
			System.Collections.Generic.List<data.SkillData> skills = new System.Collections.Generic.List<data.SkillData>();
			foreach (data.SkillData skill in apdat_.skillData_)
			{
				if (skill == null)
				{
					continue;
				}
				if (skill.type_ != 1)
				{
					continue;
				}
				if (skill.learners_ == 0)
				{
					continue;
				}
				skills.Add(skill);
			}
			skillList_ = skills.ToArray();
			// One Human per listed character for each of the nine colours, followed by the humans
			// already queued in updateResourceHumans_, all passed to a single UpdateResource call;
			// nine matches the colour count the character screen cycles through.
			java.util.Vector v2 = new java.util.Vector();
			for (int i = 0; i < charaList_.Length; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					game.Human man = new game.Human(0, charaList_[i]);
					man.team_ = 0;
					man.color_ = j;
					v2.AddElement(man);
				}
			}
			for (int j = 0; j < apdat_.updateResourceHumans_.Size(); j++)
			{
				v2.AddElement(apdat_.updateResourceHumans_.ElementAt(j));
			}
			apdat_.UpdateResource(v2);
			soundBGM_ = 0;
			soundSE_ = 0;
			// Adds the time elapsed since lngs[6] to lngs[7] and restarts lngs[6] at now; Finish
			// stamps lngs[6] again when this form closes.
			long now = main.AppData.GetTimeMillis();
			apdat_.save_.lngs[7] += now - apdat_.save_.lngs[6];
			apdat_.save_.lngs[6] = now;
			System.Collections.Generic.List<data.PartsData> partsList = new System.Collections.Generic.List<data.PartsData>();
			foreach (data.PartsData d in apdat_.partsData_)
			{
				if (d != null)
				{
					partsList.Add(d);
				}
			}
			// Each part takes two cells (variants 0 and 1) in a grid four cells wide, so the row
			// count is the ceiling of count * 2 / 4. Example: 5 parts need 10 cells, w = (10 + 3)
			// / 4 = 3 rows, and the last 2 of the 12 cells keep id -1.
			int h = 4;
			int w = (partsList.Count * 2 + h - 1) / h;
			partsTable_ = new int[w][][];
			for (int i = 0; i < partsTable_.Length; i++)
			{
				partsTable_[i] = new int[h][];
				for (int j = 0; j < partsTable_[i].Length; j++)
				{
					partsTable_[i][j] = new int[]{-1, 0};
				}
			}
			// q runs through the cells in reading order: cell q sits at row q / 4 and column q %
			// 4, so part k fills cells 2k and 2k + 1 with variants 0 and 1.
			int q = 0;
			for (int i = 0; i < partsList.Count; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					int a = q / h;
					int b = q % h;
					partsTable_[a][b][0] = partsList[i].id_;
					partsTable_[a][b][1] = j;
					q++;
				}
			}
			// The parts plate resource is stored on apdat_, so it is read from record 24 only when
			// no earlier call has loaded it.
			if (apdat_.resLottery_ == null)
			{
				apdat_.resLottery_ = new kairo.unity.ui.ResourceManager(null, null, null, null, null, null, null).SetRecordNameBits(0);
				apdat_.resLottery_.Load(kairo.unity.io.RecordStore.ReadRecord(RECORD_RES, 24), 3);
			}
			circuitCourse_ = -1;
			// Loads lamp images for every car with a lamp number from the archive in record 27,
			// e.g. lamp 3 gives "car03.png" and the brake lamp "car03b.png"; slots already filled
			// are kept, so only missing images are read.
			kairo.unity.util.JarInflater jar = new kairo.unity.util.JarInflater(kairo.unity.io.RecordStore.ReadRecord(RECORD_RES, 27));
			foreach (data.CarData carData in apdat_.carData_)
			{
				if (carData == null)
				{
					continue;
				}
				int lamp = carData.lamp_;
				if (lamp == -1)
				{
					continue;
				}
				if (apdat_.imgCarLamp_[lamp] == null)
				{
					string name = "car" + kairo.unity.util.StringUtil.FormatString("" + lamp, 2, '0') + ".png";
					// This continue also skips the brake-lamp check for the same car, so a car
					// whose head lamp file is missing gets neither image from this loop.
					if (!jar.Exist(name))
					{
						continue;
					}
					byte[] imgData = jar.GetData(name);
					apdat_.imgCarLamp_[lamp] = kairo.unity.ui.Image.Load(imgData);
					// The optimisation data is applied only when the image loaded and its option
					// file exists in the archive.
					if (apdat_.imgCarLamp_[lamp] != null && jar.Exist(kairo.unity.ui.Image.GetOptionFile(name)))
					{
						apdat_.imgCarLamp_[lamp].LoadOptimize(jar.GetData(kairo.unity.ui.Image.GetOptionFile(name)), null);
					}
				}
				if (apdat_.imgBreakeLamp_[lamp] == null)
				{
					string name = "car" + kairo.unity.util.StringUtil.FormatString("" + lamp, 2, '0') + "b.png";
					if (!jar.Exist(name))
					{
						continue;
					}
					byte[] imgData = jar.GetData(name);
					apdat_.imgBreakeLamp_[lamp] = kairo.unity.ui.Image.Load(imgData);
					if (apdat_.imgBreakeLamp_[lamp] != null && jar.Exist(kairo.unity.ui.Image.GetOptionFile(name)))
					{
						apdat_.imgBreakeLamp_[lamp].LoadOptimize(jar.GetData(kairo.unity.ui.Image.GetOptionFile(name)), null);
					}
				}
			}
			jar.Close();
			// rankBonusList_ keeps only bonus records with at least one non-empty bonus, sales or
			// script list; the menu row cycles through these.
			System.Collections.Generic.List<data.RankBonusData> rankBonusList = new System.Collections.Generic.List<data.RankBonusData>();
			foreach (data.RankBonusData rbd in apdat_.rankBonusData_)
			{
				if (rbd != null)
				{
					if (rbd.bonus_.Length > 0 || rbd.sales_.Length > 0 || rbd.script1_.Length > 0 || rbd.script2_.Length > 0)
					{
						rankBonusList.Add(rbd);
					}
				}
			}
			rankBonusList_ = rankBonusList.ToArray();
			// The finally block closes the archive and the record store even if the scan throws,
			// and clears both locals.
			kairo.unity.io.RecordStore store = null;
			try
			{
				store = kairo.unity.io.RecordStore.OpenRecordStore(RECORD_RES);
				jar = new kairo.unity.util.JarInflater("map");
				kairo.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(new System.Threading.ThreadStart(() =>
				{
					for (int i = 0; i < 100; i++)
					{
						// Probes course00.mab to course99.mab; missing numbers are skipped, so Key
						// keeps the real course number, e.g. only course05 present gives the
						// single entry (5, its stage count).
						string file = "course" + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(i), 2, '0') + ".mab";
						if (!jar.Exist(file))
						{
							continue;
						}
						int stagesNum = game.map.Map.GetStagesNum(jar.GetData(file));
						courses_.Add(new System.Collections.Generic.KeyValuePair<int, int>(i, stagesNum));
					}
				}), true);
			}
			finally
			{
				if (jar != null)
				{
					jar.Close();
				}
				jar = null;
				if (store != null)
				{
					store.CloseRecordStore();
				}
				store = null;
			}
			return true;
		}

		/// <summary>
		/// Runs the input logic of the current screen once per frame; it returns true to stay on
		/// this form, or the result of Pop, Push or ChangeCurrentForm when an action leaves it.
		/// </summary>
		public override bool Update()
		{
			base.Update();

			switch (state_)
			{
			case STATE_MAIN:
				{
					string[][] texts = GetText();
					int i = 0;
					// Under PTW only the elapsed-time row exists, so the counter i ends at 1 and
					// the cursor can only sit on that row.
					if (kairo.common.cfg.Config.PTW)
					{
						// 経過時間
						if (select_ == i++)
						{
							// lngs[3] moves by 3,600,000 ms (one hour) per step and is floored at
							// 0; e.g. 1,800,000 minus one step becomes 0.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.lngs[3] = main.AppData.ClampMin(apdat_.save_.lngs[3] - 3600000L, 0L);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 3600000L;
							}
						}
					}
					else
					{
						// 経過時間
						if (select_ == i++)
						{
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.lngs[3] = main.AppData.ClampMin(apdat_.save_.lngs[3] - 3600000L, 0L);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 3600000L;
							}
						}
						// 経過時間
						if (select_ == i++)
						{
							// The same value moves by 86,400,000 ms (one day) per step, again
							// floored at 0.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.lngs[3] = main.AppData.ClampMin(apdat_.save_.lngs[3] - 86400000L, 0L);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 86400000L;
							}
						}
						// 資金
						if (select_ == i++)
						{
							// Money in lngs[0] moves by 100,000 per step and cannot go below 0.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.lngs[0] = main.AppData.ClampMin(apdat_.save_.lngs[0] - 100000L, 0L);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.lngs[0] = apdat_.save_.lngs[0] + 100000L;
							}
						}
						// 研究データ
						if (select_ == i++)
						{
							// ints[21], shown with the P unit, moves by 10 per step and is floored
							// at 0.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[21] = main.AppData.ClampMin(apdat_.save_.ints[21] - 10, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[21] = apdat_.save_.ints[21] + 10;
							}
						}
						// メダル
						if (select_ == i++)
						{
							// A decrease is limited to the current medal count so the total cannot
							// go negative: with 7 medals, left gives add = -10, clamped to -7.
							int add = 0;
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								add = -10;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								add = 10;
							}
							if (add < 0)
							{
								add = main.AppData.ClampMin(add, -apdat_.GetMedal());
							}
							if (add != 0)
							{
								apdat_.AddMedal(add, 0);
							}
						}
						// 年
						if (select_ == i++)
						{
							// ints[0] is stored from 0 and shown plus one; it has a floor of 0 and
							// no ceiling.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[0] = main.AppData.ClampMin(apdat_.save_.ints[0] - 1, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[0] = apdat_.save_.ints[0] + 1;
							}
						}
						// 月
						if (select_ == i++)
						{
							// ints[1] is kept in 0..11 and displayed as 1 to 12.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[1] = main.AppData.ClampMin(apdat_.save_.ints[1] - 1, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[1] = main.AppData.ClampMax(apdat_.save_.ints[1] + 1, 11);
							}
						}
						// レベル
						if (select_ == i++)
						{
							// Only addRank_ changes here; the saved rank is raised by this amount
							// in Finish.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								addRank_ = main.AppData.ClampMin(addRank_ - 1, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								addRank_ = addRank_ + 1;
							}
						}
						// レベルボーナス
						if (select_ == i++)
						{
							// Left and right wrap around the list; with 5 bonuses, index 0 moves
							// left to (0 - 1 + 5) % 5 = 4.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								rankBonusIndex_ = (rankBonusIndex_ - 1 + rankBonusList_.Length) % rankBonusList_.Length;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								rankBonusIndex_ = (rankBonusIndex_ + 1 + rankBonusList_.Length) % rankBonusList_.Length;
							}
							// SELECT executes the shown bonus only while its state_ is 0; other
							// bonuses are left unchanged.
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								data.RankBonusData rbd = rankBonusList_[rankBonusIndex_];
								if (rbd.state_ == 0)
								{
									rbd.Execute(true);
									ShowText(texts[select_][0]);
								}
							}
						}
						// マップLv
						if (select_ == i++)
						{
							// ints[113] is clamped to 0..3, the range of offscreenModeStr used to
							// display it.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[113] = main.AppData.ClampMin(apdat_.save_.ints[113] - 1, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[113] = main.AppData.ClampMax(apdat_.save_.ints[113] + 1, 3);
							}
						}
						// フレーム遅れ
						if (select_ == i++)
						{
							// The frame delay steps through the fixed list: the current value is
							// found with ArrayUtil.Search, the index moves and is clamped, and the
							// value at that index is written back. Example: 60 is index 2, right
							// gives 120, a further right stays at 120. The write happens on every
							// frame the row is selected, even with no key.
							int[] values = new int[]{20, 30, 60, 120};
							int index = kairo.unity.util.ArrayUtil.Search(values, apdat_.save_.ints[116], null);
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								index = main.AppData.ClampMin(index - 1, 0);
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								index = main.AppData.ClampMax(index + 1, values.Length - 1);
							}
							apdat_.save_.ints[116] = values[index];
						}
						// 描画
						if (select_ == i++)
						{
							// Left sets ints[117] to 1 and right to 0; GetText shows 0 as ON, as
							// for the next two rows.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[117] = 1;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[117] = 0;
							}
						}
						// 更新
						if (select_ == i++)
						{
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[118] = 1;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[118] = 0;
							}
						}
						// 透視図
						if (select_ == i++)
						{
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								apdat_.save_.ints[119] = 1;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								apdat_.save_.ints[119] = 0;
							}
						}
						// 観客席
						if (select_ == i++)
						{
							// The starting value comes from flag 0x8000 on chip model 5; every
							// frame this row is selected both models 5 and 6 are set to the same
							// state, so they stay in step even without input.
							data.ChipModel cm = apdat_.chipModels_[5];
							int a = cm.Check(0x8000) ? 0 : 1;
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								a = 0;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								a = 1;
							}
							if (a == 0)
							{
								apdat_.chipModels_[6].flag_ = kairo.unity.util.BitUtil.On(apdat_.chipModels_[6].flag_, 0x8000);
								apdat_.chipModels_[5].flag_ = kairo.unity.util.BitUtil.On(apdat_.chipModels_[5].flag_, 0x8000);
							}
							else
							{
								apdat_.chipModels_[6].flag_ = kairo.unity.util.BitUtil.Off(apdat_.chipModels_[6].flag_, 0x8000);
								apdat_.chipModels_[5].flag_ = kairo.unity.util.BitUtil.Off(apdat_.chipModels_[5].flag_, 0x8000);
							}
						}
						// バナナ
						if (select_ == i++)
						{
							// Item 200 gets one more per right press; left removes one only while
							// its stock is above 0.
							int add = 0;
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								add = -1;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								add = 1;
							}
							if (add > 0)
							{
								apdat_.itemData_[200].AddStock(1);
							}
							if (add < 0 && apdat_.itemData_[200].GetStock() > 0)
							{
								apdat_.itemData_[200].SubStock(1);
							}
						}
						// 车GET
						if (select_ == i++)
						{
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								// Wraps around carList_, which Init sorted by sort_.
								getCarIndex_ = (getCarIndex_ - 1 + carList_.Length) % carList_.Length;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								getCarIndex_ = (getCarIndex_ + 1 + carList_.Length) % carList_.Length;
							}
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// SELECT builds a new car of the shown type: devcnt_ is raised
								// first so the name suffix counts this copy, specks 0..27 are
								// copied from the car data, and durability starts at GetSpeck(0).
								int carId = carList_[getCarIndex_];
								data.CarData cd = apdat_.carData_[carId];
								cd.devcnt_++;
								game.Car car = new game.Car(0, apdat_.save_.ints[19], carId, 0);
								car.color_ = apdat_.teamData_[0].color_;
								for (int j = 0; j < 28; j++)
								{
									car.speck_[j] = cd.GetSpeck(j, null, false, true);
								}
								car.durability_ = car.GetSpeck(0, true, true);
								car.name_ = cd.omitName_ + apdat_.driveData_[0].name_ + cd.devcnt_;
								car.ChangeState(0);
								// The next car id wraps through the modulo: from int.MaxValue - 1
								// the sum int.MaxValue becomes 0.
								apdat_.save_.ints[19] = (apdat_.save_.ints[19] + 1) % int.MaxValue;
								// When the garage already holds GetCarMax() cars, the new car
								// replaces the last one instead of being added.
								if (apdat_.garage_.Count < apdat_.GetCarMax())
								{
									apdat_.garage_.Add(car);
								}
								else
								{
									apdat_.garage_[apdat_.garage_.Count - 1] = car;
								}
								text_ = car.name_;
								wait_ = 20;
							}
						}
						// メカニック技能
						if (select_ == i++)
						{
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								mecSkillIndex_ = (mecSkillIndex_ - 1 + mecSKillList_.Length) % mecSKillList_.Length;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								mecSkillIndex_ = (mecSkillIndex_ + 1 + mecSKillList_.Length) % mecSKillList_.Length;
							}
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Takes the first mechanic of group 0 and queues the command that
								// matches the chosen skill id; the form then pops, so the command
								// runs on the screen underneath.
								data.SkillData skill = mecSKillList_[mecSkillIndex_];
								int teamId = ((java.lang.JInteger)apdat_.groups_[0].mechanic_.ElementAt(0)).IntValue();
								if (skill.id_ == 113)
								{
									apdat_.SearchHuman(teamId).AddCommandHeapUp();
								}
								if (skill.id_ == 116)
								{
									apdat_.SearchHuman(teamId).AddCommandHeal();
								}
								if (skill.id_ == 117)
								{
									apdat_.SearchHuman(teamId).AddCommandStudy();
								}
								return base.Pop();
							}
						}
						// フラグALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Passes all 31 positive bits to apdat_.On in one call.
								apdat_.On(int.MaxValue);
								ShowText(texts[select_][0]);
							}
						}
						// 車種ALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Every non-null car record gets ChangeState(1).
								for (int j = 0; j < apdat_.carData_.Length; j++)
								{
									if (apdat_.carData_[j] != null)
									{
										apdat_.carData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// パーツALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Besides changing each part record's state, one Parts with a
								// random feature per record is added to the store on every press.
								for (int j = 0; j < apdat_.partsData_.Length; j++)
								{
									if (apdat_.partsData_[j] != null)
									{
										apdat_.partsData_[j].ChangeState(1);
										game.Parts parts = new game.Parts(apdat_.partsData_[j], null);
										parts.SetRandomFeature();
										game.Store.GetInstance().Add(parts, true);
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// エントリーALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								for (int j = 0; j < apdat_.entryData_.Length; j++)
								{
									if (apdat_.entryData_[j] != null)
									{
										apdat_.entryData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
								// Entry records set bit 1 of ints[6]; the sponsor and building
								// rows both set bit 2.
								apdat_.save_.ints[6] |= 1;
							}
						}
						// スポンサーALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								for (int j = 0; j < apdat_.sponsorData_.Length; j++)
								{
									if (apdat_.sponsorData_[j] != null)
									{
										apdat_.sponsorData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
								apdat_.save_.ints[6] |= 2;
							}
						}
						// 建物ALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Only chip models with flag 128 are changed, each also receiving
								// one unit of stock.
								for (int j = 0; j < apdat_.chipModels_.Length; j++)
								{
									if (apdat_.chipModels_[j] != null && apdat_.chipModels_[j].Check(128))
									{
										apdat_.chipModels_[j].ChangeState(1);
										apdat_.chipModels_[j].PushStock(1, string.Empty);
									}
								}
								ShowText(texts[select_][0]);
								apdat_.save_.ints[6] |= 2;
							}
						}
						// ライセンスALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								for (int j = 0; j < apdat_.licenseData_.Length; j++)
								{
									if (apdat_.licenseData_[j] != null)
									{
										apdat_.licenseData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// 駆動方式ALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								for (int j = 0; j < apdat_.driveData_.Length; j++)
								{
									if (apdat_.driveData_[j] != null)
									{
										apdat_.driveData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// 技術ALL
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								for (int j = 0; j < apdat_.technologyData_.Length; j++)
								{
									if (apdat_.technologyData_[j] != null)
									{
										apdat_.technologyData_[j].ChangeState(1);
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// キャラデータ
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Opens a sub-screen; ChangeState clears the sub-screen cursor and
								// indices before the first frame of it.
								ChangeState(STATE_CHARA);
							}
						}
						// 車データ
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								ChangeState(STATE_CAR);
							}
						}
						// ボディー強化
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Adds 10 to specks 0, 1 and 2 and to durability_ of every garage
								// car; the message stays for 5 frames.
								for (int k = 0; k < apdat_.garage_.Count; k++)
								{
									apdat_.garage_[k].speck_[1] += 10;
									apdat_.garage_[k].speck_[2] += 10;
									apdat_.garage_[k].speck_[0] += 10;
									apdat_.garage_[k].durability_ += 10;
								}
								text_ = "将全部赛车强化为了+10";
								wait_ = 5;
							}
						}
						// アイテム追加
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Store adjustment is switched off for the bulk add and switched
								// back on afterwards; only items of category 0, 10 or 13 get one
								// unit each.
								game.Store store = game.Store.GetInstance();
								store.SetAdjustEnable(false);
								for (int j = 0; j < apdat_.itemData_.Length; j++)
								{
									data.ItemData id = apdat_.itemData_[j];
									if (id == null)
									{
										continue;
									}
									if (id.category_ == 0 || id.category_ == 13 || id.category_ == 10)
									{
										store.Add(apdat_.itemData_[j], 1);
									}
								}
								store.SetAdjustEnable(true);
								ShowText(texts[select_][0]);
							}
						}
						// 路線確認
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								ChangeState(STATE_COURSE);
							}
						}
						// 宅配便
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Queues at most one gift per press: characters with flag 128
								// whose RandomGift returns null are skipped, and the loop stops at
								// the first gift.
								foreach (data.Character character in apdat_.characters_)
								{
									if (character != null && character.Check(128))
									{
										game.DataPack dp = character.RandomGift();
										if (dp == null)
										{
											continue;
										}
										apdat_.audienceGifts_.Add(new object[]{character.id_, dp});
										break;
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// 缶MAX
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Each resource is raised by the gap to its maximum, only when
								// that maximum is above 0; e.g. fuel 30 of 100 gets 70. Garage
								// cars also get full nitro and KERS.
								if (apdat_.GetFuelMax() > 0)
								{
									apdat_.AddFuel(apdat_.GetFuelMax() - apdat_.GetFuel());
								}
								if (apdat_.GetNitroMax() > 0)
								{
									apdat_.AddNitro(apdat_.GetNitroMax() - apdat_.GetNitro(), true);
								}
								if (apdat_.GetGrainMax() > 0)
								{
									apdat_.AddGrain(apdat_.GetGrainMax() - apdat_.GetGrain(), true);
								}
								foreach (game.Car garageCar in apdat_.garage_)
								{
									if (garageCar == null)
									{
										continue;
									}
									garageCar.nitro_ = garageCar.GetNitroMax();
									garageCar.kers_ = garageCar.GetKersCapacity();
								}
								ShowText(texts[select_][0]);
							}
						}
						// パーツ情報
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								ChangeState(STATE_PARTS);
							}
						}
						// 地形確認
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// The terrain probe starts at the centre of the screen; touches
								// move it afterwards.
								terrainPointX_ = view_.GetGameWidth() / 2;
								terrainPointY_ = view_.GetGameHeight() / 2;
								ChangeState(STATE_TERRAIN);
							}
						}
						if (select_ == i++)
						{
							// The 37th row of GetText; SELECT calls AddShopSale on item 92.
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								apdat_.itemData_[92].AddShopSale(true, 1);
								ShowText(texts[select_][0]);
							}
						}
						// 引っ越し
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// MovingMode is started on the game form, then this form pops so
								// that mode is visible.
								apdat_.frmGame_.MovingMode();
								return base.Pop();
							}
						}
						// 技能排错
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								ChangeState(STATE_SKILL);
							}
						}
						// レース勝利
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Only entries with type_ 0 and state_ 1 are changed: one more win
								// and entry, best rank set to 0 and levelupPossible_ set.
								foreach (data.EntryData entryData in apdat_.entryData_)
								{
									if (entryData == null)
									{
										continue;
									}
									if ((entryData.type_ == 0) && (entryData.state_ == 1))
									{
										entryData.championCount_++;
										entryData.entryCount_++;
										entryData.highRank_ = 0;
										entryData.levelupPossible_ = true;
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// 車両破損
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Sets durability_ to 1 on every garage car.
								foreach (game.Car car in apdat_.garage_)
								{
									if (car != null)
									{
										car.durability_ = 1;
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// 進化可能
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Grade limits of all body styles and parts types become 3, and
								// flag 0x40000 is passed to apdat_.On.
								foreach (data.BodyStyleData bsd in apdat_.bodyStyleData_)
								{
									if (bsd != null)
									{
										bsd.gradeLimit_ = 3;
									}
								}
								foreach (data.PartsTypeData ptd in apdat_.partsTypeData_)
								{
									if (ptd != null)
									{
										ptd.gradeLimit_ = 3;
									}
								}
								apdat_.On(0x40000);
								ShowText(texts[select_][0]);
							}
						}
						// パーツ等級アップ
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Raises by one the grade of every part in the store and in every
								// garage car while it is below 5; a part at grade 4 becomes 5, one
								// at 5 is unchanged.
								foreach (game.DataPack dp in apdat_.store_.stock_)
								{
									if ((dp != null) && (dp.type_ == game.DataPack.TYPE_PARTS))
									{
										game.Parts parts = dp.Get<game.Parts>();
										if (parts != null && (parts.grade_ < 5))
										{
											parts.SetGrade(parts.grade_ + 1);
										}
									}
								}
								foreach (game.Car garageCar in apdat_.garage_)
								{
									if (garageCar != null)
									{
										foreach (game.Parts garageCarPart in garageCar.parts_)
										{
											if (garageCarPart != null && (garageCarPart.grade_ < 5))
											{
												garageCarPart.SetGrade(garageCarPart.grade_ + 1);
											}
										}
									}
								}
								ShowText(texts[select_][0]);
							}
						}
						// ライセンス
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Pushes an acquire screen for the first license whose state_ is
								// not 2 and returns at once, so each press handles one license;
								// the text is shown only when none is left.
								foreach (data.LicenseData license in apdat_.licenseData_)
								{
									if ((license != null) && (license.state_ != 2))
									{
										SubForm frm = new SubForm(SubForm.TYPE_LICENSE_ACQUIRE);
										frm.license_ = license;
										return base.Push(frm);
									}
								}
								ShowText("已经全部获得了");
							}
						}
						// オフスクリーン
						if (select_ == i++)
						{
							// Cycles 0..2 with wrap; 0 moves left to 2.
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								offscreenMode_ = (offscreenMode_ - 1 + 3) % 3;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								offscreenMode_ = (offscreenMode_ + 1 + 3) % 3;
							}
						}
						// ビーズ加算
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Adds one unit to every entry of aubItemData_.
								for (int k = 0; k < apdat_.aubItemData_.Length; k++)
								{
									apdat_.aubItemData_[k].AddStock(1);
								}
								ShowText(texts[select_][0]);
							}
						}
						// 車強化
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Collects the non-null garage cars and clears the reinforce
								// state; the screen opens only if at least one car exists.
								System.Collections.Generic.List<game.Car> sourceCars = new System.Collections.Generic.List<game.Car>();
								foreach (game.Car car in apdat_.garage_)
								{
									if (car != null)
									{
										sourceCars.Add(car);
									}
								}
								reinforceCarList_ = sourceCars.ToArray();
								reinforceIndex_ = 0;
								select2_ = 0;
								frame_ = 0;
								reinforceSpecks_ = new int[4];
								if (reinforceCarList_.Length > 0)
								{
									ChangeState(STATE_CAR_REINFORCE);
								}
								else
								{
									ShowText("没有赛车");
								}
							}
						}
						// パーツ強化
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Collects every parts entry from the store; the reinforce screen
								// opens only when there is at least one.
								System.Collections.Generic.List<game.Parts> sourceStocks = new System.Collections.Generic.List<game.Parts>();
								foreach (game.DataPack dp in game.Store.GetInstance().stock_)
								{
									if (dp != null && dp.type_ == game.DataPack.TYPE_PARTS)
									{
										sourceStocks.Add(dp.Get<game.Parts>());
									}
								}
								reinforcePartsList_ = sourceStocks.ToArray();
								reinforceIndex_ = 0;
								select2_ = 0;
								frame_ = 0;
								reinforceSpecks_ = new int[10];
								if (reinforcePartsList_.Length > 0)
								{
									ChangeState(STATE_PARTS_REINFORCE);
								}
								else
								{
									ShowText("没有部件");
								}
							}
						}
						// サーキット情報出力
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Reads course_info.txt from the map archive and closes both the
								// archive and the record store before parsing it.
								kairo.unity.io.RecordStore storeRecord = kairo.unity.io.RecordStore.OpenRecordStore(RECORD_RES);
								kairo.unity.util.JarInflater jar = new kairo.unity.util.JarInflater("map");
								string[] lines = java.lang.JString.New(jar.GetData("course_info.txt")).Split('\n');
								jar.Close();
								storeRecord.CloseRecordStore();
								System.Collections.Generic.List<int[]> list = new System.Collections.Generic.List<int[]>();
								string[] CSV_ROAD = new string[]{"道路", "土", "草", "沙", "雪", "冰雪", "水", "熔岩", "牧场", "砂砾", "湿润"};
								string csv = "\"ID\",\"ステージ\",\"逆走/照明\",\"路面\",\"ｵﾝ/ｵﾌ/凍\",\"距離\",\"カーブ\",\"強カーブ\"\n";
								for (int l = 0; l < lines.Length; l++)
								{
									// Each line holds tab-separated fields in this order: course
									// id, pattern flag, light flag, surface table, curve table,
									// stage distances and landform table, one sub-array per stage.
									string[] cs = lines[l].Split('\t');
									int index = 0;
									int courseId = int.Parse(cs[index++]);
									bool canPattern = int.Parse(cs[index++]) == 1;
									bool canLight = int.Parse(cs[index++]) == 1;
									int[][] completesTable = main.Util.GetInt2Array(cs[index++]);
									int[][] curvesTable = main.Util.GetInt2Array(cs[index++]);
									int[] distances = main.Util.GetIntArray(cs[index++]);
									int[][] landform = main.Util.GetInt2Array(cs[index++]);
									// First CSV: one row per stage, with the course id written
									// only on the stage 0 row and an empty cell on the others.
									for (int stageId = 0; stageId < distances.Length; stageId++)
									{
										if (stageId == 0)
										{
											csv += "\"" + courseId + "\"";
										}
										else
										{
											csv += "\"\"";
										}
										// 全制覇数の最多種類を取得する
										int maxCompIndex = -1;
										// Picks the surface with the most entries; the strict
										// greater-than keeps the lower index on ties, e.g. {40,
										// 40, 20} gives 0.
										for (int k = 0; k < completesTable[stageId].Length; k++)
										{
											if (maxCompIndex == -1 || completesTable[stageId][k] > completesTable[stageId][maxCompIndex])
											{
												maxCompIndex = k;
											}
										}
										string road = main.AppData.ROADNAMES[maxCompIndex];
										csv += ",\"" + stageId + "\",\"" + (canPattern ? "○" : "×") + "/" + (canLight ? "○" : "×") + "\",";
										csv += "\"" + road + "\",\"" + completesTable[stageId][0] + "/" + completesTable[stageId][1] + "/" + completesTable[stageId][2] + "\",\"" + MyFormBase.Comma(distances[stageId]) + "m\",\"" + landform[stageId][0] + "\",\"" + landform[stageId][1] + "\"\n";
									}
									csv += "\n";
									// Second pass builds one numeric summary per stage for the
									// list used by the second CSV.
									for (int stageId = 0; stageId < distances.Length; stageId++)
									{
										// Pairs {surface, value} bubble-sorted by value
										// descending; e.g. {20, 50, 30} becomes (1,50), (2,30),
										// (0,20).
										int[][] roadTable = new int[completesTable[stageId].Length][];
										for (int i2 = 0; i2 < roadTable.Length; i2++)
										{
											roadTable[i2] = new int[]{i2, completesTable[stageId][i2]};
										}
										for (int j = 0; j < roadTable.Length - 1; j++)
										{
											for (int k = roadTable.Length - 1; k > j; k--)
											{
												int[] a = roadTable[k - 1];
												int[] b = roadTable[k];
												if (a[1] < b[1])
												{
													main.Util.ArrayChange(roadTable, k - 1, k);
												}
											}
										}
										int maxRoadType = roadTable[0][0];
										int maxComp = roadTable[0][1];
										int subRoadType = -1;
										int subRoadTypeValue = 0;
										// A second surface is recorded only when its value is at
										// least 30; otherwise it stays -1 with value 0.
										if (roadTable[1][1] >= 30)
										{
											subRoadType = roadTable[1][0];
											subRoadTypeValue = roadTable[1][1];
										}
										// Curve counts become integer percentages of their total,
										// e.g. {3, 1} with total 4 gives 75 and 25, then are
										// sorted the same way as the surfaces.
										int[][] curveTable = new int[curvesTable[stageId].Length][];
										int cT = main.Util.Sum(curvesTable[stageId]);
										for (int i2 = 0; i2 < curveTable.Length; i2++)
										{
											curveTable[i2] = new int[]{i2, curvesTable[stageId][i2] * 100 / cT};
										}
										for (int j = 0; j < curveTable.Length - 1; j++)
										{
											for (int k = curveTable.Length - 1; k > j; k--)
											{
												int[] a = curveTable[k - 1];
												int[] b = curveTable[k];
												if (a[1] < b[1])
												{
													main.Util.ArrayChange(curveTable, k - 1, k);
												}
											}
										}
										int maxLandType = curveTable[0][0];
										int maxLandValue = curveTable[0][1];
										int subLandType = -1;
										int subLandTypeValue = 0;
										if (curveTable[1][1] >= 30)
										{
											subLandType = curveTable[1][0];
											subLandTypeValue = curveTable[1][1];
										}
										// Worked values: landform {10, 5} at 10,000 m gives (10 +
										// 5 * 3) * 16000 / 10000 = 40; the same landform at 16,000
										// m divides by 10000 + 6000 / 3 = 12000 and gives 33.
										int f = 3;
										int kt = (int)(((landform[stageId][0]) + (landform[stageId][1]) * f) * 16000L / (10000L + (distances[stageId] - 10000L) / f));
										// Row layout: course, stage, distance, kt, top surface and
										// value, second surface and value, top curve and value,
										// second curve and value, pattern flag, light flag.
										list.Add(new int[]{courseId, stageId, distances[stageId], kt, maxRoadType, maxComp, subRoadType, subRoadTypeValue, maxLandType, maxLandValue, subLandType, subLandTypeValue, canPattern ? 1 : 0, canLight ? 1 : 0});
									}
								}

								// The first CSV always goes to the log; files are written only
								// under Config.UNITY_EDITOR, encoded as Shift_JIS.
								kairo.unity.util.Log.Info(csv, null);

								if (kairo.common.cfg.Config.UNITY_EDITOR)
								{
									kairo.unity.io.Storage.Write(1, false, "サーキット情報.csv", java.lang.StringEx.GetBytes(csv, "Shift_Jis"));
								}

								// Second CSV: one row per circuit record whose course and stage
								// match a summary row, naming the circuit and listing kt and the
								// four type/percent pairs.
								csv = string.Empty;

								for (int l = 0; l < list.Count; l++)
								{
									int courseId = list[l][0];
									int stageId = list[l][1];
									foreach (data.CircuitData circuitData in apdat_.circuitData_)
									{
										if (circuitData == null)
										{
											continue;
										}
										if (circuitData.course_ == courseId && circuitData.stage_ == stageId)
										{
											int[] ts = list[l];
											csv += "\n";
											csv += "\"" + circuitData.name_ + "\",\"" + ts[3] + "\"";
											// Surface indices are shown through CarData.SPECKNAMES
											// starting at entry 22; a type of -1 gives an empty
											// cell.
											csv += ",\"" + (ts[4] == -1 ? string.Empty : data.CarData.SPECKNAMES[22 + ts[4]] + " " + ts[5] + "%") + "\"";
											csv += ",\"" + (ts[6] == -1 ? string.Empty : data.CarData.SPECKNAMES[22 + ts[6]] + " " + ts[7] + "%") + "\"";
											csv += ",\"" + (ts[8] == -1 ? string.Empty : CSV_ROAD[ts[8]] + " " + ts[9] + "%") + "\"";
											csv += ",\"" + (ts[10] == -1 ? string.Empty : CSV_ROAD[ts[10]] + " " + ts[11] + "%") + "\"";
										}
									}
								}

								if (kairo.common.cfg.Config.UNITY_EDITOR)
								{
									kairo.unity.io.Storage.Write(1, false, "サーキット情報2.csv", java.lang.StringEx.GetBytes(csv, "Shift_Jis"));
								}

								ShowText(texts[select_][0]);
							}
						}
						// アトラスヒント出力
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Builds the export queue: factory00 to factory02 at stage 0
								// first, then every stage of every scanned course, e.g. (5, 3)
								// adds course05 stages 0, 1 and 2.
								System.Collections.Generic.List<string[]> al = new System.Collections.Generic.List<string[]>();
								for (int j = 0; j < 3; j++)
								{
									string name = "factory" + kairo.unity.util.StringUtil.FormatString("" + j, 2, '0');
									al.Add(new string[]{name, "" + 0});
								}
								for (int j = 0; j < courses_.Count; j++)
								{
									string name = "course" + kairo.unity.util.StringUtil.FormatString("" + courses_[j].Key, 2, '0');
									for (int k = 0; k < courses_[j].Value; k++)
									{
										al.Add(new string[]{name, "" + k});
									}
								}
								makeAtlasList_ = al.ToArray();
								makeAtlasCount_ = 0;
								circuitAudiences_ = "";
								// Entries with the same map name are added next to each other,
								// which lets STATE_MAKEATLAS load each map only once.
								ChangeState(STATE_MAKEATLAS);
							}
						}
						// チンドン出現
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Calls AppearChindon on the game form and shows the row label.
								apdat_.frmGame_.AppearChindon();
								ShowText(texts[select_][0]);
							}
						}
						// 像
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								// Needs at least one garage car: entry 9 gets a winning record
								// from the first garage car and the group 0 driver, and chip model
								// 241 gets one stock and state 1.
								if (apdat_.garage_.Count <= 0)
								{
									ShowText("没有赛车");
									return true;
								}
								apdat_.entryData_[9].winningRecord_ = new game.CarRecord(game.CarRecord.Type.Entry, apdat_.garage_[0], apdat_.groups_[0].GetDriver());
								apdat_.chipModels_[241].PushStock(1, string.Empty);
								apdat_.chipModels_[241].ChangeState(1);
								ShowText(texts[select_][0]);
							}
						}
						// 全日本チャンピオン
						if (select_ == i++)
						{
							if (canvas_.CheckKeyPulse(KEY_SELECT))
							{
								if (apdat_.garage_.Count <= 0)
								{
									ShowText("没有赛车");
									return true;
								}
								// Enters entry 2 and adds one race record per circuit, then moves
								// to its last circuit and raises event 166, as if the series had
								// been played.
								data.EntryData entryData = apdat_.entryData_[2];
								entryData.Entry();
								for (int j = 0; j < entryData.circuits_.Length; j++)
								{
									@record.RaceRecord raceRecord = new @record.RaceRecord();
									// racers_ has one row more than the entry's racers, three ints
									// each; row k + 1 copies racer k's fields 0 and 2, leaving row
									// 0 for the player.
									raceRecord.racers_ = java.util.JTool.MakeArray<int[][]>(new int[]{entryData.racers_.Length + 1, 3});
									for (int k = 0; k < entryData.racers_.Length; k++)
									{
										int[] a = entryData.racers_[k];
										int[] b = raceRecord.racers_[k + 1];
										b[1] = a[2];
										b[0] = a[0];
										b[2] = 0;
									}
									// Row 0 is the player's group 0 driver with a 0 in field 0.
									raceRecord.racers_[0][1] = apdat_.groups_[0].GetDriverId();
									raceRecord.racers_[0][0] = 0;
									// One team row per racer row, with fields 1 and 2 both set to
									// the row index k.
									raceRecord.teams_ = java.util.JTool.MakeArray<int[][]>(new int[]{raceRecord.racers_.Length, 3});
									for (int k = 0; k < raceRecord.teams_.Length; k++)
									{
										int[] a = raceRecord.racers_[k];
										int[] b = raceRecord.teams_[k];
										b[0] = a[0];
										b[2] = k;
										b[1] = k;
									}
									entryData.record_.AddRaceRecord(raceRecord, entryData);
								}
								entryData.nextCircuit_ = entryData.circuits_.Length - 1;
								// ints[24..26] receive entry id, group 0 and the first garage car
								// id before the event runs; the form then pops.
								apdat_.save_.ints[25] = 0;
								apdat_.save_.ints[26] = apdat_.garage_[0].id_;
								apdat_.save_.ints[24] = entryData.id_;
								apdat_.ExecEvent(166, entryData.GetName(false), null);
								return base.Pop();
							}
						}
					}

					// カーソル移動
					if (canvas_.CheckKeyRepeat(KEY_UP))
					{
						// i now equals the number of handled rows because every test incremented
						// it, so the cursor wraps over exactly the menu rows: with 53 rows, up
						// from 0 gives 52.
						select_ = (select_ - 1 + i) % i;
					}
					if (canvas_.CheckKeyRepeat(KEY_DOWN))
					{
						select_ = (select_ + 1 + i) % i;
					}
					// 次表示位置
					int show = GetScrollShowMax();
					if (select_ >= (scrollValue_ + show))
					{
						scrollValue_ = select_ - (show - 1);
					}
					if (select_ < scrollValue_)
					{
						scrollValue_ = select_;
					}
					// Pulls the window back so it never runs past the last row; with 53 rows and
					// show 20, scrollValue_ ends at most at 33.
					while (scrollValue_ > 0 && texts.Length < scrollValue_ + show)
					{
						scrollValue_--;
					}

					// メインメニューへ
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						// Leaves the debug form entirely, while the sub-screens only return to
						// STATE_MAIN.
						return formMan_.Pop();
					}
				}
				break;
			case STATE_CHARA:
				{
					// Two rows: row 0 cycles the character through charaList_, row 1 the colour
					// through 0..8.
					if (canvas_.CheckKeyRepeat(KEY_UP))
					{
						select2_ = (select2_ - 1 + 2) % 2;
					}
					if (canvas_.CheckKeyRepeat(KEY_DOWN))
					{
						select2_ = (select2_ + 1) % 2;
					}

					if (select2_ == 0)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							chara_ = (chara_ - 1 + charaList_.Length) % charaList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							chara_ = (chara_ + 1 + charaList_.Length) % charaList_.Length;
						}
					}
					if (select2_ == 1)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							color_ = (color_ - 1 + 9) % 9;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							color_ = (color_ + 1 + 9) % 9;
						}
					}
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_BODY:
				{
					// On this screen up and down move the colour and the row together, both
					// cycling.
					if (canvas_.CheckKeyRepeat(KEY_UP))
					{
						color_ = (color_ - 1 + 9) % 9;
					}
					if (canvas_.CheckKeyRepeat(KEY_DOWN))
					{
						color_ = (color_ + 1 + 9) % 9;
					}

					if (canvas_.CheckKeyRepeat(KEY_UP))
					{
						select2_ = (select2_ - 1 + 2) % 2;
					}
					if (canvas_.CheckKeyRepeat(KEY_DOWN))
					{
						select2_ = (select2_ + 1) % 2;
					}

					if (select2_ == 0)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							headIndex_ = (headIndex_ - 1 + headList_.Length) % headList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							headIndex_ = (headIndex_ + 1 + headList_.Length) % headList_.Length;
						}
					}
					if (select2_ == 1)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							bodyIndex_ = (bodyIndex_ - 1 + bodyList_.Length) % bodyList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							bodyIndex_ = (bodyIndex_ + 1 + bodyList_.Length) % bodyList_.Length;
						}
					}
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_CAR:
				{
					// Colour and grade are clamped to the current car before input, so a smaller
					// car keeps them in range: with grade_ 3 and a car of 2 grades, grade_ becomes
					// 1. A car without flag 4 has only colour 0.
					data.CarData carData = apdat_.carData_[carList_[car_]];
					int maxColor = carData.Check(4) ? 9 : 1;
					int maxGrade = carData.GetGradeNum();
					color_ = main.AppData.ClampMax(color_, maxColor - 1);
					grade_ = main.AppData.ClampMax(grade_, maxGrade - 1);
					// 車選択
					if (select2_ == 0)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							car_ = (car_ - 1 + carList_.Length) % carList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							car_ = (car_ + 1 + carList_.Length) % carList_.Length;
						}
					}
					// 色選択
					if (select2_ == 1)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							color_ = (color_ - 1 + maxColor) % maxColor;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							color_ = (color_ + 1 + maxColor) % maxColor;
						}
					}
					// 等級選択
					if (select2_ == 2)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							grade_ = (grade_ - 1 + maxGrade) % maxGrade;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							grade_ = (grade_ + 1 + maxGrade) % maxGrade;
						}
					}
					// タイヤ選択
					if (select2_ == 3)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							tire_ = (tire_ - 1 + 3) % 3;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							tire_ = (tire_ + 1 + 3) % 3;
						}
					}
					// ドライバー選択
					if (select2_ == 4)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							driver_ = (driver_ - 1 + driverList_.Length) % driverList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							driver_ = (driver_ + 1 + driverList_.Length) % driverList_.Length;
						}
					}
					// ランプ
					if (select2_ == 5)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							lamp_ = !lamp_;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							lamp_ = !lamp_;
						}
					}
					// ブレーキ
					if (select2_ == 6)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							brake_ = !brake_;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							brake_ = !brake_;
						}
					}
					// ダメージ
					if (select2_ == 7)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							damage_ = !damage_;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							damage_ = !damage_;
						}
					}
					// メインメニューへ
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_COURSE:
				{
					// Rows 0 to 3 select course, stage, time zone and weather; SELECT starts a
					// race from any row.
					if (select2_ == 0)
					{
						int index = courseIndex_;
						// コース選択
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							courseIndex_ = (courseIndex_ - 1 + courses_.Count) % courses_.Count;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							courseIndex_ = (courseIndex_ + 1 + courses_.Count) % courses_.Count;
						}
						// Changing the course restarts the stage at 0, since stage counts differ
						// per course.
						if (index != courseIndex_)
						{
							stageIndex_ = 0;
						}
					}
					if (select2_ == 1)
					{
						// A course with no stages keeps its stage index, avoiding a modulo by
						// zero.
						if (courses_[courseIndex_].Value > 0)
						{
							// サーキット選択
							if (canvas_.CheckKeyRepeat(KEY_LEFT))
							{
								stageIndex_ = (stageIndex_ - 1 + courses_[courseIndex_].Value) % courses_[courseIndex_].Value;
							}
							if (canvas_.CheckKeyRepeat(KEY_RIGHT))
							{
								stageIndex_ = (stageIndex_ + 1 + courses_[courseIndex_].Value) % courses_[courseIndex_].Value;
							}
						}
					}
					// 時間帯選択
					if (select2_ == 2)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							timezoneIndex_ = (timezoneIndex_ - 1 + data.EntryData.TIMEZONENAMES.Length) % data.EntryData.TIMEZONENAMES.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							timezoneIndex_ = (timezoneIndex_ + 1 + data.EntryData.TIMEZONENAMES.Length) % data.EntryData.TIMEZONENAMES.Length;
						}
					}
					// 天気選択
					if (select2_ == 3)
					{
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							weatherIndex_ = (weatherIndex_ - 1 + data.EntryData.WEATHERICONS.Length) % data.EntryData.WEATHERICONS.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							weatherIndex_ = (weatherIndex_ + 1 + data.EntryData.WEATHERICONS.Length) % data.EntryData.WEATHERICONS.Length;
						}
					}
					// 出発
					if (canvas_.CheckKeyPulse(KEY_SELECT))
					{
						// A course whose archive reported no stages cannot start and shows a
						// message instead.
						if (courses_[courseIndex_].Value <= 0)
						{
							text_ = "存档损坏了，请重新进行保存。";
							wait_ = 20;
							return true;
						}
						// 車選択
						game.Car car = null;
						// Uses the first garage car with state_ 0.
						for (int a = 0; a < apdat_.garage_.Count; a++)
						{
							if (apdat_.garage_[a].state_ == 0)
							{
								car = apdat_.garage_[a];
								break;
							}
						}
						if (car == null)
						{
							text_ = "没有赛车";
							wait_ = 20;
							return true;
						}
						// ドライバー選択
						int group = -1;
						// Uses the first group that has a driver; its index is saved as the group
						// of the race.
						for (int b = 0; b < apdat_.groups_.Length; b++)
						{
							game.Group teams = apdat_.groups_[b];
							data.Character driver = teams.GetDriver();
							if (driver != null)
							{
								group = b;
								break;
							}
						}
						if (group == -1)
						{
							text_ = "没有车手。";
							wait_ = 20;
							return true;
						}
						// エントリー取得
						data.EntryData entry = null;
						// Uses the first entry with flag 0x0001 as the carrier of the test race.
						for (int c = 0; c < apdat_.entryData_.Length; c++)
						{
							if (apdat_.entryData_[c] != null && apdat_.entryData_[c].Check(0x0001))
							{
								entry = apdat_.entryData_[c];
								break;
							}
						}
						// 出走
						data.CircuitData circuitData = null;
						// Finds the circuit record matching the course number from courses_ and
						// the chosen stage; without one a red toast is shown and nothing else
						// changes.
						foreach (data.CircuitData cd in apdat_.circuitData_)
						{
							if (cd == null)
							{
								continue;
							}
							if (cd.course_ == courses_[courseIndex_].Key && cd.stage_ == stageIndex_)
							{
								circuitData = cd;
								break;
							}
						}
						if (circuitData == null)
						{
							game.ui.Toast.Add("失败", kairo.unity.ui.Graphics.GetColorOfRGB(255, 0, 0));
						}
						else
						{
							// Clears the entry's record, refills fuel, and restores nitro and
							// durability on every garage car before the race.
							entry.ClearRecord();
							apdat_.AddFuel(apdat_.GetFuelMax());
							for (int gi = 0; gi < apdat_.garage_.Count; gi++)
							{
								game.Car gcar = apdat_.garage_[gi];
								gcar.nitro_ = gcar.GetNitroMax();
								gcar.durability_ = gcar.GetSpeck(0, true, true);
							}

							// The chosen circuit, time zone and weather go into the entry's first
							// slot and progress restarts at 0.
							entry.nextCircuit_ = 0;
							entry.record_.progress_ = 0;
							entry.circuits_[0][0] = circuitData.id_;
							entry.circuits_[0][1] = timezoneIndex_;
							entry.weathers_[0] = weatherIndex_;
							// ints[24], [25] and [26] receive entry, group and car ids and
							// ints[91] is cleared, then the current form is replaced by the race
							// form.
							apdat_.save_.ints[24] = entry.id_;
							apdat_.save_.ints[25] = group;
							apdat_.save_.ints[26] = car.id_;
							apdat_.save_.ints[91] = 0;
							return formMan_.ChangeCurrentForm(apdat_.frmRace_, false);
						}
					}
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_PARTS:
				{
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_TERRAIN:
				{
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_SKILL:
				{
					// 技能切替
					if (canvas_.CheckKeyRepeat(KEY_LEFT) || canvas_.CheckKeyRepeat(KEY_RIGHT))
					{
						// Left or right toggles debug_ on the skill under select_; touch changes
						// select_ through TOUCH_CHAR_CURSOR.
						data.SkillData skill = skillList_[select_];
						skill.debug_ = !skill.debug_;
					}
					// メインメニューへ
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_CAR_REINFORCE:
				{
					// 車選択
					if (select2_ == 0)
					{
						// Changing the car clears the shown gains, since they belonged to the
						// previous car.
						int old = reinforceIndex_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							reinforceIndex_ = (reinforceIndex_ - 1 + reinforceCarList_.Length) % reinforceCarList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							reinforceIndex_ = (reinforceIndex_ + 1 + reinforceCarList_.Length) % reinforceCarList_.Length;
						}
						if (reinforceIndex_ != old)
						{
							main.Util.ArrayInit(reinforceSpecks_, 0);
						}
					}
					game.Car car = reinforceCarList_[reinforceIndex_];
					// Stats before this frame's change, read with the same GetSpeck flags as after
					// it, so the difference is the gain of the change alone.
					int preSpeedParam = car.GetSpeck(1, true, true);
					int preCornerParam = car.GetSpeck(2, true, true);
					int preBrakeParam = car.GetSpeck(3, true, true);
					int preDurabilityParam = car.GetSpeck(0, true, true);
					// 等級値
					if (select2_ == 1)
					{
						// Grade stays in 0..gradeMax_ of the car data; SetGrade runs only when the
						// value actually changed.
						int newGrade = car.grade_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							newGrade = main.AppData.ClampMin(newGrade - 1, 0);
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							newGrade = main.AppData.ClampMax(newGrade + 1, car.GetData().gradeMax_);
						}
						if (newGrade != car.grade_)
						{
							car.SetGrade(newGrade);
						}
					}
					// デバッグレベル
					if (select2_ == 2)
					{
						// Level stays in 1..120.
						int newLevel = car.level_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							newLevel = main.AppData.ClampMin(newLevel - 1, 1);
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							newLevel = main.AppData.ClampMax(newLevel + 1, 120);
						}
						if (newLevel != car.level_)
						{
							car.SetLevel(newLevel);
						}
					}
					// 上がったステータスを取得する
					if (preSpeedParam != car.GetSpeck(1, true, true) || preCornerParam != car.GetSpeck(2, true, true) || preBrakeParam != car.GetSpeck(3, true, true) || preDurabilityParam != car.GetSpeck(0, true, true))
					{
						reinforceSpecks_[0] = car.GetSpeck(1, true, true) - preSpeedParam;
						reinforceSpecks_[1] = car.GetSpeck(2, true, true) - preCornerParam;
						reinforceSpecks_[2] = car.GetSpeck(3, true, true) - preBrakeParam;
						reinforceSpecks_[3] = car.GetSpeck(0, true, true) - preDurabilityParam;
						frame_ = 0;
					}
					// メインメニューへ
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_PARTS_REINFORCE:
				{
					// パーツ選択
					if (select2_ == 0)
					{
						// Changing the part clears the shown gains.
						int old = reinforceIndex_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							reinforceIndex_ = (reinforceIndex_ - 1 + reinforcePartsList_.Length) % reinforcePartsList_.Length;
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							reinforceIndex_ = (reinforceIndex_ + 1 + reinforcePartsList_.Length) % reinforcePartsList_.Length;
						}
						if (reinforceIndex_ != old)
						{
							main.Util.ArrayInit(reinforceSpecks_, 0);
						}
					}

					game.Parts parts = reinforcePartsList_[reinforceIndex_];
					data.PartsData pData = parts.GetData();
					// One value per performance entry of the part data, read before the change so
					// the gain can be computed.
					int[] preSpecks = new int[pData.performance_.Length];
					for (int i = 0; i < preSpecks.Length; i++)
					{
						preSpecks[i] = parts.GetPerformance(pData.performance_[i][0]);
					}
					int preGrade = parts.grade_;
					int preLevel = parts.level_;
					// 等級値
					if (select2_ == 1)
					{
						int newGrade = parts.grade_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							newGrade = main.AppData.ClampMin(newGrade - 1, 0);
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							newGrade = main.AppData.ClampMax(newGrade + 1, pData.gradeMax_);
						}
						if (newGrade != parts.grade_)
						{
							parts.SetGrade(newGrade);
						}
					}
					// デバッグレベル
					if (select2_ == 2)
					{
						int newLevel = parts.level_;
						if (canvas_.CheckKeyRepeat(KEY_LEFT))
						{
							newLevel = main.AppData.ClampMin(newLevel - 1, 1);
						}
						if (canvas_.CheckKeyRepeat(KEY_RIGHT))
						{
							newLevel = main.AppData.ClampMax(newLevel + 1, 120);
						}
						if (newLevel != parts.level_)
						{
							// Unlike the car screen, the level is written straight into the field.
							parts.level_ = newLevel;
						}
					}
					// 上がったステータスを取得する
					if (preGrade != parts.grade_ || preLevel != parts.level_)
					{
						for (int i = 0; i < preSpecks.Length; i++)
						{
							reinforceSpecks_[i] = parts.GetPerformance(pData.performance_[i][0]) - preSpecks[i];
						}
						frame_ = 0;
					}
					// メインメニューへ
					if (apdat_.IsPushSoftLabel(SOFTLABEL_RIGHT))
					{
						ChangeState(STATE_MAIN);
					}
				}
				break;
			case STATE_MAKEATLAS:
				{
					// Processes one queue entry per frame; the map is loaded only when its name
					// differs from the previous entry, so each grouped run of stages shares one
					// load.
					string[] make = makeAtlasList_[makeAtlasCount_];
					if (makeAtlasCount_ == 0 || make[0] != makeAtlasList_[makeAtlasCount_ - 1][0])
					{
						kairo.unity.io.RecordStore storeMapRecord = null;
						kairo.unity.util.JarInflater jarMap = null;
						try
						{
							storeMapRecord = kairo.unity.io.RecordStore.OpenRecordStore(RECORD_RES);
							jarMap = new kairo.unity.util.JarInflater("map");
							apdat_.mapRace_ = apdat_.LoadMap(make[0] + ".mab", true, null);
						}
						finally
						{
							if (jarMap != null)
							{
								jarMap.Close();
							}
							jarMap = null;
							if (storeMapRecord != null)
							{
								storeMapRecord.CloseRecordStore();
							}
							storeMapRecord = null;
						}
					}
					// Selects the entry's stage on the loaded map; factory maps skip the audience
					// step.
					apdat_.mapRace_.Setup(int.Parse(make[1]), false);
					if (!apdat_.mapRace_.isFactory_)
					{
						game.map.AudienceManager am = game.map.AudienceManager.GetInstance();
						am.Create(apdat_.mapRace_);
						// Records the seat count as "name_stage:seats" for the log written at the
						// end.
						circuitAudiences_ += make[0] + "_" + make[1] + ":" + am.seatMax_ + "\n";
					}
					apdat_.LoadMapResource(apdat_.mapRace_);
					// Builds the image atlas of the stage and writes the hint of its first page to
					// atlas_hint/name_stage.txt.
					kairo.unity.ui.ImageAtlas[] atlas = apdat_.mapRace_.CreateImageAtras(10, false);
					string hint = atlas[0].GetHint();
					kairo.unity.io.Storage.Write(1, false, "atlas_hint/" + make[0] + "_" + make[1] + ".txt", java.lang.StringEx.GetBytes(hint));

					makeAtlasCount_++;
					// After the last entry the race map is disposed, factory resources are loaded
					// again, the seat log is written and the menu returns.
					if (makeAtlasCount_ >= makeAtlasList_.Length)
					{
						apdat_.mapRace_.Dispose();
						apdat_.mapRace_ = null;
						apdat_.LoadMapResource(apdat_.mapFactory_);
						kairo.unity.util.Log.Info(circuitAudiences_, null);
						ChangeState(STATE_MAIN);
					}
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Clears the screen to black and draws the screen for state_; it also registers the touch
		/// areas for that frame and advances per-frame counters such as frame_ and wait_.
		/// </summary>
		public override void Draw(kairo.unity.ui.Graphics g)
		{
			base.Draw(g);
			string[][] texts = GetText();
			g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			int color;
			switch (state_)
			{
			case STATE_MAIN:
				{
					// Draws show rows starting at scrollValue_, 14 px apart from y = 10, with a
					// ring marking the cursor; each row also gets a touch strip tagged with its
					// index.
					int show = GetScrollShowMax();
					for (int i = 0; i < show; i++)
					{
						int textIndex = scrollValue_ + i;
						if (textIndex < texts.Length)
						{
							int drawY = 10 + i * 14;
							g.SetColor(255, 255, 255);
							g.DrawString(texts[textIndex][0], 20, drawY);
							g.DrawString(texts[textIndex][1], 120, drawY);
							if (select_ == textIndex)
							{
								g.DrawString("○", 5, drawY);
							}
							// タッチ描画
							surface.GameView.AddTouch(g, TOUCH_ID_CURSOR, 0, drawY - 1, view_.GetGameWidth(), 14, TOUCH_CHAR_CURSOR | textIndex, kairo.unity.surface.TouchOption.Create(18));
						}
					}
					// The scroll bar touch receives the row count, the visible count and the
					// cursor tag.
					surface.GameView.AddTouch(g, TOUCH_ID_SCROLL, view_.GetGameWidth() - 12, 1, 3, view_.GetGameHeight() - 2, TOUCH_CHAR_SCROLL, kairo.unity.surface.TouchOption.Create(new int[]{texts.Length, show, TOUCH_CHAR_CURSOR}));

					for (int i = 0; i < show; i++)
					{
						int textIndex = scrollValue_ + i;
						if (textIndex < texts.Length)
						{
							int drawY = 10 + i * 14;
							// Arrows appear only on the selected row and only when it has a value
							// text, i.e. on rows edited with left/right.
							if (select_ == textIndex && texts[textIndex][1].Length > 0)
							{
								// loopCounter_ / 5 % 2 alternates 0 and 1 every five counts,
								// nudging the arrows one pixel outward.
								surface.GameView.AddTouch(g, TOUCH_ARROWL, 110 - (loopCounter_ / 5 % 2), drawY + 8, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_CURSOR | textIndex);
								surface.GameView.AddTouch(g, TOUCH_ARROWR, 220 + (loopCounter_ / 5 % 2), drawY + 8, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_CURSOR | textIndex, kairo.unity.surface.TouchOption.Create().Margin(10, -30, 0, 0));
							}
						}
					}

					// A pending message takes the bottom line while wait_ counts down once per
					// frame.
					if (wait_-- > 0)
					{
						color = kairo.unity.ui.Graphics.GetColorOfRGB(0, 255, 255);
						g.SetColor(color);
						g.DrawString(text_, 2, view_.GetGameHeight() - 14);
					}
					else if (select_ < 2)
					{
						// Without a message, the first two rows, which change the elapsed time,
						// show the full calendar date at the bottom.
						int[] cal = apdat_.GetCalendar(null, false);
						color = kairo.unity.ui.Graphics.GetColorOfRGB(0, 255, 255);
						g.SetColor(color);
						g.DrawString(cal[0] + "年 " + cal[1] + "月 " + cal[2] + "日(" + main.AppData.WEEKS[cal[3]].Trim() + ") " + MyFormBase.Format(cal[4], 2, ' ') + ":" + MyFormBase.Format(cal[5], 2, '0') + ":" + MyFormBase.Format(cal[6], 2, '0'), 2, view_.GetGameHeight() - 14);
					}
				}
				break;
			case STATE_CHARA:
				{
					// The two rows of the character screen, followed by sample sprites of the
					// chosen character.
					frame_ = (frame_ + 1) % int.MaxValue;
					int charaId = charaList_[chara_];
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					int y = 10;
					for (int n = 0; n < 2; n++)
					{
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
						string text = string.Empty;
						string param = string.Empty;
						if (n == 0)
						{
							text = "角色";
							param = chara_ + 1 + "/" + charaList_.Length;
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(apdat_.characters_[charaList_[chara_]].name_, 150, y);
						}
						else if (n == 1)
						{
							text = "颜色";
							param = color_ + 1 + "/" + 9;
						}
						g.DrawString(text, 20, y);
						g.DrawString(param, 110, y, 2);
						surface.GameView.AddTouch(g, TOUCH_ARROWL, 85 - (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4));
						surface.GameView.AddTouch(g, TOUCH_ARROWR, 135 + (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4).Margin(10, -30, 0, 0));
						y += 20;
					}

					data.Character c = apdat_.characters_[charaId];
					// The sprite ids drawn depend on the character flags: drivers (flag 4), flag
					// 32, flag 0x0800 and all others each get their own set.
					if (c.Check(4 /* ドライバ */))
					{
						apdat_.DrawChara(g, 15, 90, 1, apdat_.GetBodyFrame(1, frame_), c);
						apdat_.DrawChara(g, 44, 90, 3, apdat_.GetBodyFrame(3, frame_), c);
						apdat_.DrawChara(g, 73, 90, 4, apdat_.GetBodyFrame(3, frame_), c);

						apdat_.DrawChara(g, 15, 122, 18, apdat_.GetBodyFrame(18, frame_), c);
						apdat_.DrawChara(g, 44, 122, 19, apdat_.GetBodyFrame(19, frame_), c);
						apdat_.DrawChara(g, 73, 122, 20, apdat_.GetBodyFrame(20, frame_), c);
						apdat_.DrawChara(g, 102, 122, 21, apdat_.GetBodyFrame(21, frame_), c);

						// Sprite 14 is drawn with frame pairs 0/1, 2/3, 4/5 and 6/7, switching
						// within each pair every 8 ticks.
						apdat_.DrawChara(g, 15, 154, 14, 0 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 44, 154, 14, 2 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 73, 154, 14, 4 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 102, 154, 14, 6 + ((frame_ / 8) % 2), c);

						apdat_.DrawChara(g, 15, 186, 23, apdat_.GetBodyFrame(23, frame_), c);
						apdat_.DrawChara(g, 44, 186, 24, apdat_.GetBodyFrame(23, frame_), c);

						apdat_.DrawChara(g, 15, 218, 64, 0, c);
						apdat_.DrawChara(g, 44, 218, 65, 0, c);
						apdat_.DrawChara(g, 73, 218, 66, 0, c);
						apdat_.DrawChara(g, 102, 218, 67, 0, c);
						apdat_.DrawChara(g, 131, 218, 68, 0, c);
						apdat_.DrawChara(g, 160, 218, 69, 0, c);

						apdat_.DrawChara(g, 15, 250, 70, 0, c);
						apdat_.DrawChara(g, 44, 250, 71, 0, c);
						apdat_.DrawChara(g, 73, 250, 72, 0, c);
						apdat_.DrawChara(g, 102, 250, 73, 0, c);
						apdat_.DrawChara(g, 131, 250, 74, 0, c);
					}
					else if (c.Check(32))
					{
						apdat_.DrawChara(g, 15, 90, 34, apdat_.GetBodyFrame(34, frame_), c);
						apdat_.DrawChara(g, 44, 90, 35, apdat_.GetBodyFrame(35, frame_), c);
						apdat_.DrawChara(g, 73, 90, 36, apdat_.GetBodyFrame(36, frame_), c);
						apdat_.DrawChara(g, 102, 90, 37, apdat_.GetBodyFrame(37, frame_), c);
					}
					else if (c.Check(0x0800))
					{
						apdat_.DrawChara(g, 15, 90, 60, apdat_.GetBodyFrame(60, frame_), c);
						apdat_.DrawChara(g, 44, 90, 61, apdat_.GetBodyFrame(61, frame_), c);
						apdat_.DrawChara(g, 73, 90, 62, apdat_.GetBodyFrame(62, frame_), c);
						apdat_.DrawChara(g, 102, 90, 63, apdat_.GetBodyFrame(63, frame_), c);
					}
					else
					{
						apdat_.DrawChara(g, 15, 90, 8, apdat_.GetBodyFrame(8, frame_), c);
						apdat_.DrawChara(g, 44, 90, 10, apdat_.GetBodyFrame(10, frame_), c);
						apdat_.DrawChara(g, 73, 90, 11, apdat_.GetBodyFrame(11, frame_), c);

						apdat_.DrawChara(g, 15, 122, 14, 0 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 44, 122, 14, 2 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 73, 122, 14, 4 + ((frame_ / 8) % 2), c);
						apdat_.DrawChara(g, 102, 122, 14, 6 + ((frame_ / 8) % 2), c);

						if (c.Check(8))
						{
							apdat_.DrawChara(g, 15, 154, 42, apdat_.GetBodyFrame(42, frame_), c);
						}
						apdat_.DrawChara(g, 15, 186, 64, 0, c);
						apdat_.DrawChara(g, 44, 186, 65, 0, c);
						apdat_.DrawChara(g, 73, 186, 66, 0, c);
						apdat_.DrawChara(g, 102, 186, 67, 0, c);
						apdat_.DrawChara(g, 131, 186, 68, 0, c);
						apdat_.DrawChara(g, 160, 186, 69, 0, c);

						apdat_.DrawChara(g, 15, 218, 70, 0, c);
						apdat_.DrawChara(g, 44, 218, 71, 0, c);
						apdat_.DrawChara(g, 73, 218, 72, 0, c);
						apdat_.DrawChara(g, 102, 218, 73, 0, c);
						apdat_.DrawChara(g, 131, 218, 74, 0, c);
					}
				}
				break;
			case STATE_CAR:
				{
					// The colour is read before the rows are drawn and passed to every car image
					// below.
					int colorSelect = color_;
					frame_ = (frame_ + 1) % int.MaxValue;
					int carId = carList_[car_];
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					data.CarData cd = apdat_.carData_[carId];
					int y = 10;
					for (int n = 0; n < 8; n++)
					{
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
						string text = string.Empty;
						string param = string.Empty;
						if (n == 0)
						{
							text = "车种";
							param = car_ + 1 + "/" + carList_.Length;
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(kairo.unity.util.StringUtil.FormatString("" + cd.id_, 2, '0') + " " + cd.name_, 150, y);
						}
						else if (n == 1)
						{
							text = "颜色";
							param = color_ + 1 + "/" + (cd.Check(4) ? 9 : 1);
						}
						else if (n == 2)
						{
							text = "等级";
							param = grade_ + 1 + "/" + cd.GetGradeNum();
						}
						else if (n == 3)
						{
							text = "轮胎";
							param = tire_ + 1 + "/" + 3;
						}
						else if (n == 4)
						{
							text = "车手";
							param = driver_ + 1 + "/" + driverList_.Length;
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(apdat_.characters_[driverList_[driver_]].name_, 150, y);
						}
						else if (n == 5)
						{
							text = "灯光";
							param = lamp_ ? "on" : "off";
						}
						else if (n == 6)
						{
							text = "刹车";
							param = brake_ ? "on" : "off";
						}
						else if (n == 7)
						{
							text = "伤害";
							param = damage_ ? "on" : "off";
						}
						g.DrawString(text, 20, y);
						g.DrawString(param, 110, y, 2);
						surface.GameView.AddTouch(g, TOUCH_ARROWL, 85 - (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4));
						surface.GameView.AddTouch(g, TOUCH_ARROWR, 135 + (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4).Margin(10, -30, 0, 0));
						y += 20;
					}

					// The race resource is read from record 11 only when no earlier call loaded
					// it.
					if (apdat_.resRace_ == null)
					{
						apdat_.resRace_ = new kairo.unity.ui.ResourceManager(null, null, null, null, null, null, null);
						apdat_.resRace_.Load(kairo.unity.io.RecordStore.ReadRecord(RECORD_RES, 11), 3);
					}

					// Direction types laid out in three rows; columns are 90 px apart from x = 30,
					// and the two-item middle row moves 45 px right so it sits between the columns
					// above and below.
					int[][] SEB = new int[][]{new int[]{0, 7, 6}, new int[]{5, 1}, new int[]{2, 3, 4}};
					int driverId = driverList_[driver_];
					for (int i = 0; i < SEB.Length; i++)
					{
						for (int j = 0; j < SEB[i].Length; j++)
						{
							int type = SEB[i][j];
							int drawX = 30 + (j * 90);
							if (SEB[i].Length == 2)
							{
								drawX += 45;
							}
							y = 190 + (40) * i;
							// The lamp overlay is drawn only with lamps on, a lamp number, its
							// image loaded and flag 64 on the car; for types 0, 6 and 7 it goes
							// under the car, for the others over it.
							bool t1 = lamp_ && cd.lamp_ != -1 && apdat_.imgCarLamp_[cd.lamp_] != null && cd.Check(64);
							bool t2 = type == 0 || type == 6 || type == 7;
							if (t1 && t2)
							{
								apdat_.resRace_.DrawSeb(g, drawX, y, 58, type);
							}
							game.paint.PaintCar pc = new game.paint.PaintCar(cd, type, colorSelect, grade_, damage_, tire_, frame_ / 2, frame_ / 3, 0);
							pc.Lamp = lamp_;
							pc.BrakeLamp = brake_;
							pc.DownForce = 255;
							// Direction 5 moves the car left by nose_.
							if (pc.Dir == 5)
							{
								drawX -= cd.nose_;
							}
							apdat_.DrawCar(g, drawX, y, pc, new game.paint.PaintChara(apdat_.characters_[driverId], -1, -1, 0, -1));
							if (t1 && !t2)
							{
								apdat_.resRace_.DrawSeb(g, drawX, y, 58, type);
							}
						}
					}
				}
				break;
			case STATE_BODY:
				{
					// Four copies of sprite 1 with the chosen head and body, 29 px apart.
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
					if (select2_ == 0)
					{
						g.DrawString("頭  << " + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(headList_[headIndex_]), 2) + " >>", 20, 10);
					}
					else
					{
						g.DrawString("頭     " + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(headList_[headIndex_]), 2) + "   ", 20, 10);
					}
					if (select2_ == 1)
					{
						g.DrawString("体  << " + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(bodyList_[bodyIndex_]), 2) + " >>", 20, 24);
					}
					else
					{
						g.DrawString("体     " + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(bodyList_[bodyIndex_]), 2) + "   ", 20, 24);
					}
					for (int n = 0; n < 4; n++)
					{
						DrawChara(g, 15 + n * 29, 102, 1, 0, bodyList_[bodyIndex_], headList_[headIndex_]);
					}
				}
				break;
			case STATE_COURSE:
				{
					// Five rows (course, stage, time zone, weather, start) above a clipped,
					// scrollable list of stage charts.
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					int y = 10;
					for (int j = 0; j < 5; j++)
					{
						string text = string.Empty;
						string param = string.Empty;
						if (j == 0)
						{
							text = "コース";
							param = courseIndex_ + 1 + "/" + courses_.Count;
							string courseCode = "course" + kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(courses_[courseIndex_].Key), 2, '0');
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(courseCode, 150, y);
						}
						else if (j == 1)
						{
							text = "场景";
							param = stageIndex_ + 1 + "/" + courses_[courseIndex_].Value;
							if (courses_[courseIndex_].Value <= 0)
							{
								g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 60, 60));
								g.DrawString("损坏", 150, y);
							}
						}
						else if (j == 2)
						{
							text = "时间带";
							param = data.EntryData.TIMEZONENAMES[timezoneIndex_];
							data.CircuitData cd = null;
							foreach (data.CircuitData cirD in apdat_.circuitData_)
							{
								if (cirD == null)
								{
									continue;
								}
								if (cirD.course_ == courses_[courseIndex_].Key && cirD.stage_ == stageIndex_)
								{
									cd = cirD;
									break;
								}
							}
							if (cd != null && !cd.hasLight_)
							{
								g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
								g.DrawString("无街灯", 150, y);
							}
						}
						else if (j == 3)
						{
							text = "天气";
							param = data.EntryData.WEATHER_NAMES[weatherIndex_];
						}
						else if (j == 4)
						{
							text = "出发";
						}
						// When the course differs from the one loaded, old charts are disposed and
						// charts for every stage are fetched, and cursor and scroll reset.
						// circuitHeight_ adds 22 per stage plus half the chart height: charts of
						// 80 and 60 px plus a stage without circuit give 10 + 62 + 52 + 22 = 146.
						if (courseIndex_ != circuitCourse_)
						{
							circuitCourse_ = courseIndex_;
							scrollValue_ = 0;
							select_ = 0;
							if (imgCircuits_ != null)
							{
								for (int dispose_i = 0; dispose_i < imgCircuits_.Length; dispose_i++)
								{
									if (imgCircuits_[dispose_i] != null)
									{
										imgCircuits_[dispose_i].Dispose();
									}
								}
							}
							int length = courses_[courseIndex_].Value;
							imgCircuits_ = new kairo.unity.ui.Image[length];
							circuits_ = new data.CircuitData[length];
							circuitHeight_ = 10;
							for (int k = 0; k < length; k++)
							{
								data.CircuitData cd = null;
								foreach (data.CircuitData cirD in apdat_.circuitData_)
								{
									if (cirD == null)
									{
										continue;
									}
									if (cirD.course_ == courses_[courseIndex_].Key && cirD.stage_ == k)
									{
										cd = cirD;
										break;
									}
								}
								circuits_[k] = cd;
								if (cd != null)
								{
									imgCircuits_[k] = cd.GetChart(false);
									int[] cirMapInfo = apdat_.mapInfo_[cd.course_][k];
									if (cirMapInfo != null && imgCircuits_[k] != null)
									{
										circuitHeight_ += cirMapInfo[4] / 2;
									}
								}
								circuitHeight_ += 22;
							}
						}
						// Rows with a value get arrows that set select2_; the start row has no
						// value and is drawn as a command instead.
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
						if (param.Length > 0)
						{
							g.DrawString(text, 20, y);
							g.DrawString(param, 110, y, 2);
							surface.GameView.AddTouch(g, TOUCH_ARROWL, 85 - (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_SELECT | j, kairo.unity.surface.TouchOption.Create(4));
							surface.GameView.AddTouch(g, TOUCH_ARROWR, 135 + (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_SELECT | j, kairo.unity.surface.TouchOption.Create(4).Margin(10, -30, 0, 0));
						}
						else
						{
							int[] a = DrawCommand(g, text, 20, y, 1, select_ == j, 5, false);
							surface.GameView.AddTouch(g, TOUCH_ID_COMMAND, a[0], a[1], a[2], a[3]);
						}
						y += 20;
					}

					// The chart list starts under a line at y = 110 and is drawn at half size
					// within a clip rectangle, moved up by scrollValue_ pixels.
					int SCROLLX = 5;
					int SCROLLY = 110;

					g.SetColor(255, 255, 255);
					g.DrawLine(0, SCROLLY, view_.GetGameWidth() - 1, SCROLLY, 1);
					int startY = SCROLLY + 1;
					int showHeight = view_.GetGameHeight() - startY;
					g.PushClip(0, startY, view_.GetGameWidth(), view_.GetGameHeight() - startY);
					SCROLLY += 10 - scrollValue_;
					for (int i = 0; i < circuits_.Length; i++)
					{
						data.CircuitData circuitData = circuits_[i];
						g.SetColor(255, 255, 255);
						g.DrawString(i + "." + (circuitData == null ? "null" : circuitData.name_), SCROLLX, SCROLLY);
						g.SetColor(255, 255, 0);
						if (circuitData != null)
						{
							g.DrawString(circuitData.country_ + " / " + circuitData.place_, 120, SCROLLY);
						}
						SCROLLY += 17;
						if (circuitData != null)
						{
							int[] mapInfo = apdat_.mapInfo_[circuitData.course_][i];
							// Only stages with both map info and a chart get an image; the
							// selected stage gets a highlight, and a touch on the chart selects
							// that stage.
							if (mapInfo != null && imgCircuits_[i] != null)
							{
								if (stageIndex_ == i)
								{
									g.SetColor(main.AppData.COLOR_SELECT_BG);
									g.FillRect(SCROLLX - 1, SCROLLY - 1, mapInfo[3] / 2 + 2, mapInfo[4] / 2 + 2);
								}
								surface.GameView.AddTouch(g, TOUCH_ID_COURSE, SCROLLX - 1, SCROLLY - 1, mapInfo[3] / 2 + 2, mapInfo[4] / 2 + 2, TOUCH_COURSE_SELECT | i, kairo.unity.surface.TouchOption.Create(16));
								g.DrawScaledImage(imgCircuits_[i], SCROLLX, SCROLLY, mapInfo[3] / 2, mapInfo[4] / 2, mapInfo[1], mapInfo[2], mapInfo[3], mapInfo[4]);
								SCROLLY += mapInfo[4] / 2;
							}
						}
						SCROLLY += 5;
					}
					g.PopClip();
					// The scroll bar uses circuitHeight_ as content height against the visible
					// height.
					surface.GameView.AddTouch(g, TOUCH_ID_SCROLL, view_.GetGameWidth() - 12, startY + 3, 3, showHeight - 7, TOUCH_CHAR_SCROLL, kairo.unity.surface.TouchOption.Create(new int[]{circuitHeight_, showHeight, TOUCH_CHAR_CURSOR}));
					if (wait_-- > 0)
					{
						color = kairo.unity.ui.Graphics.GetColorOfRGB(0, 255, 255);
						g.SetColor(color);
						g.DrawString(text_, 2, view_.GetGameHeight() - 14);
					}
				}
				break;
			case STATE_PARTS:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					// Cells lie 54 px apart horizontally and 48 px vertically; e.g. row 1, column
					// 2 with no scroll is at (138, 96), and its variant 1 drawing at (122, 70).
					for (int i = 0; i < partsTable_.Length; i++)
					{
						for (int j = 0; j < partsTable_[i].Length; j++)
						{
							if (partsTable_[i][j][0] == -1)
							{
								continue;
							}
							data.PartsData pd = apdat_.partsData_[partsTable_[i][j][0]];
							int partsX = j * 54 + 3 + 27;
							int partsY = i * 48 - scrollValue_ + 48;
							if (partsTable_[i][j][1] == 1)
							{
								partsX -= 16;
								partsY -= 26;
							}
							// Cells far outside the screen are skipped.
							if (partsY < -20 || view_.GetGameHeight() + 40 < partsY)
							{
								continue;
							}
							// プレートを描画
							if (partsTable_[i][j][1] == 0)
							{
								apdat_.resLottery_.DrawSeb(g, partsX, partsY, 14, 0);
								// With shadowClip_ set, the part is drawn twice, once clipped to
								// the plate shape and once unclipped with different GetDrawParts
								// flags.
								if (pd.shadowClip_)
								{
									g.SetFigureClipBegin(true);
									apdat_.resLottery_.DrawSeb(g, partsX, partsY, 14, 0);
									g.SetFigureClipEnd();
									apdat_.DrawParts(g, partsX, partsY - 8, pd, 0, 100, apdat_.GetDrawParts(false, true, false, true, true), partsTable_[i][j][1] == 0, partsTable_[i][j][1] == 1);
									g.ClearFigureClip();
									apdat_.DrawParts(g, partsX, partsY - 8, pd, 0, 100, apdat_.GetDrawParts(false, false, true, true, true), partsTable_[i][j][1] == 0, partsTable_[i][j][1] == 1);
								}
								else
								{
									apdat_.DrawParts(g, partsX, partsY - 8, pd, 0, 100, apdat_.GetDrawParts(partsTable_[i][j][1] == 1, true, true, true, true), partsTable_[i][j][1] == 0, partsTable_[i][j][1] == 1);
								}
							}
							else
							{
								apdat_.DrawParts(g, partsX, partsY - 8, pd, 0, 100, apdat_.GetDrawParts(partsTable_[i][j][1] == 1, true, true, true, true), partsTable_[i][j][1] == 0, partsTable_[i][j][1] == 1);
							}
						}
					}
					// Content height for the scroll bar is 48 px per grid row plus 20.
					int scrollMax = partsTable_.Length * 48 + 20;
					surface.GameView.AddTouch(g, TOUCH_ID_SCROLL, view_.GetGameWidth() - 6, 1, 3, view_.GetGameHeight() - 2, TOUCH_CHAR_SCROLL, kairo.unity.surface.TouchOption.Create(new int[]{scrollMax, view_.GetGameHeight(), TOUCH_CHAR_CURSOR}));
				}
				break;
			case STATE_TERRAIN:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					// Draws every frame of chip model 9 in a grid of three per row, 70 by 40 px
					// apart, with tiles of 60 by 30 px; e.g. frame 4 sits at (80, 50).
					data.ChipModel cm = apdat_.chipModels_[9];
					int seb = cm.GetSeb().GetMaxFrame();
					bool hot = false;
					for (int i = 0; i < seb; i++)
					{
						int x = 10 + (i % 3) * 70;
						int y = 10 + ((i / 3) * 40);
						int w = 60;
						int h = 30;
						g.SetColor(255, 255, 255);
						g.DrawRect2(x - 1, y - 1, w + 2, h + 2);
						apdat_.resChip_[0][0].DrawSeb(g, x, y, cm.GetSebId(1), i);
						// For the tile under the probe, the point is shifted by the isometric
						// offset of cell (1, 1) and converted to a cell; only a hit on cell (1, 1)
						// is tested further.
						if (x <= terrainPointX_ && terrainPointX_ < x + w && y <= terrainPointY_ && terrainPointY_ < y + h)
						{
							int[] isometric = apdat_.GetIsometric(1, 1);
							int[] cell = apdat_.mapFactory_.GetCellLocation(isometric[0] + terrainPointX_ - x, isometric[1] + terrainPointY_ - y);
							if (cell[0] == 1 && cell[1] == 1)
							{
								// A table entry is a line from (t[0], t[1]) to (t[2], t[3]) in
								// tile coordinates, and the probe counts as a hit on its negative
								// side; a null entry is a solid block, so any point inside hits.
								int[] t = main.AppData.TERRAIN_COLLISION[cm.terrainTable_[i]];
								// 線の場合
								if (t != null)
								{
									int side = kairo.unity.math.KairoMath.GetLineSide(terrainPointX_, terrainPointY_, x + t[0], y + t[1], x + t[2], y + t[3]);
									if (side < 0)
									{
										hot = true;
									}
								}
								// 立方体の場合
								else
								{
									hot = true;
								}
							}
						}
					}
					// The probe dot is red on a hit and cyan otherwise.
					if (hot)
					{
						g.SetColor(255, 0, 0);
					}
					else
					{
						g.SetColor(0, 255, 255);
					}
					g.FillArc((terrainPointX_ - 1), (terrainPointY_ - 1), 3, 3, 0, 360);
					surface.GameView.AddTouch(TOUCH_TERRAIN_SELECT);
				}
				break;
			case STATE_SKILL:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 0));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					// Same row layout as the main menu, with each skill's debug_ state as the
					// value.
					int show = GetScrollShowMax();
					for (int i = 0; i < show; i++)
					{
						int textIndex = scrollValue_ + i;
						if (textIndex < skillList_.Length)
						{
							int drawY = 10 + i * 14;
							g.SetColor(255, 255, 255);
							g.DrawString(skillList_[textIndex].name_, 20, drawY);
							g.DrawString(skillList_[textIndex].debug_ ? "ON" : "OFF", 120, drawY);
							if (select_ == textIndex)
							{
								g.DrawString("○", 5, drawY);
							}
							// タッチ描画
							surface.GameView.AddTouch(g, TOUCH_ID_CURSOR, 0, drawY - 1, view_.GetGameWidth(), 14, TOUCH_CHAR_CURSOR | textIndex, kairo.unity.surface.TouchOption.Create(2));
						}
					}
					for (int i = 0; i < show; i++)
					{
						int textIndex = scrollValue_ + i;
						if (textIndex < skillList_.Length)
						{
							int drawY = 10 + i * 14;
							if (textIndex == select_)
							{
								surface.GameView.AddTouch(g, TOUCH_ARROWL, 110 - (loopCounter_ / 5 % 2), drawY + 8, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_CURSOR | textIndex);
								surface.GameView.AddTouch(g, TOUCH_ARROWR, 150 + (loopCounter_ / 5 % 2), drawY + 8, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_CURSOR | textIndex, kairo.unity.surface.TouchOption.Create().Margin(10, -30, 0, 0));
							}
						}
					}
					surface.GameView.AddTouch(g, TOUCH_ID_SCROLL, view_.GetGameWidth() - 12, 1, 3, view_.GetGameHeight() - 2, TOUCH_CHAR_SCROLL, kairo.unity.surface.TouchOption.Create(new int[]{skillList_.Length, show, TOUCH_CHAR_CURSOR}));
				}
				break;
			case STATE_CAR_REINFORCE:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					game.Car car = reinforceCarList_[reinforceIndex_];
					int y = 10;
					for (int n = 0; n < 3; n++)
					{
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
						string text = string.Empty;
						string param = string.Empty;
						if (n == 0)
						{
							text = "车";
							param = reinforceIndex_ + 1 + "/" + reinforceCarList_.Length;
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(car.name_, 150, y);
						}
						else if (n == 1)
						{
							text = "等级";
							param = car.grade_ + "/" + (car.GetData().GetGradeNum() - 1);
						}
						else if (n == 2)
						{
							text = "等级";
							param = "" + car.level_;
						}
						g.DrawString(text, 20, y);
						g.DrawString(param, 110, y, 2);
						surface.GameView.AddTouch(g, TOUCH_ARROWL, 85 - (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4));
						surface.GameView.AddTouch(g, TOUCH_ARROWR, 135 + (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4).Margin(10, -30, 0, 0));
						y += 20;
					}
					y += 50;
					// Stats drawn in the order 1, 2, 3, 0, the same order Update stores the gains
					// in reinforceSpecks_.
					int[] SPECK = new int[]{1, 2, 3, 0};
					for (int i = 0; i < SPECK.Length; i++)
					{
						int j = SPECK[i];
						g.SetColor(255, 255, 255);
						g.DrawString(data.CarData.SPECKNAMES[j], 20, y);
						g.DrawString("" + car.GetSpeck(j, true, true), 80, y, 4);
						// A positive gain is shown next to its stat for the first 40 frames after
						// the change, moving with Graph.Easing.
						if (reinforceSpecks_[i] > 0 && frame_ < 40)
						{
							int vx = 80 + kairo.unity.graph.Graph.Easing(-5, 5, 5, frame_, 80);
							g.SetColor(0, 255, 255);
							g.DrawString("+" + reinforceSpecks_[i], vx, y);
						}
						y += 20;
					}
					// The car is drawn with the first driver in driverList_.
					apdat_.DrawCar(g, view_.GetGameWidth() - 70, y - 20, new game.paint.PaintCar(car, 2, 0, 0, 0), new game.paint.PaintChara(apdat_.characters_[driverList_[0]], -1, -1, 0, -1));
				}
				break;
			case STATE_PARTS_REINFORCE:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					game.Parts parts = reinforcePartsList_[reinforceIndex_];
					data.PartsData pData = parts.GetData();
					int y = 10;
					for (int n = 0; n < 3; n++)
					{
						g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
						string text = string.Empty;
						string param = string.Empty;
						if (n == 0)
						{
							text = "部件";
							param = reinforceIndex_ + 1 + "/" + reinforcePartsList_.Length;
							g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(parts.GetName(), 150, y);
						}
						else if (n == 1)
						{
							text = "等级";
							param = parts.grade_ + "/" + parts.GetData().gradeMax_;
						}
						else if (n == 2)
						{
							text = "等级";
							param = "" + parts.level_;
						}
						g.DrawString(text, 20, y);
						g.DrawString(param, 110, y, 2);
						surface.GameView.AddTouch(g, TOUCH_ARROWL, 85 - (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 0, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4));
						surface.GameView.AddTouch(g, TOUCH_ARROWR, 135 + (loopCounter_ / 5 % 2), y + 6, apdat_.resCom_.seb[SEB_ARROW], 1, TOUCH_CHAR_SELECT | n, kairo.unity.surface.TouchOption.Create(4).Margin(10, -30, 0, 0));
						y += 20;
					}
					y += 50;
					// One row per performance entry of the part; gains index reinforceSpecks_ in
					// the same order.
					for (int i = 0; i < pData.performance_.Length; i++)
					{
						int type = pData.performance_[i][0];
						g.SetColor(255, 255, 255);
						g.DrawString(data.PartsData.PERNAMES[type], 20, y);
						g.DrawString("" + parts.GetPerformance(type), 80, y, 4);
						if (reinforceSpecks_[i] > 0 && frame_ < 40)
						{
							int vx = 80 + kairo.unity.graph.Graph.Easing(-5, 5, 5, frame_, 80);
							g.SetColor(0, 255, 255);
							g.DrawString("+" + reinforceSpecks_[i], vx, y);
						}
						y += 20;
					}
					apdat_.DrawParts(g, view_.GetGameWidth() - 70, y - 20, parts, 100, apdat_.GetDrawParts(false, true, true, true, true), true, false);
				}
				break;
			case STATE_MAKEATLAS:
				{
					frame_ = (frame_ + 1) % int.MaxValue;
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128));
					g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
					g.SetColor(255, 255, 255);
					// Shows the next map and stage and the progress, e.g. 15 of 60 done gives 25%.
					if (makeAtlasCount_ < makeAtlasList_.Length)
					{
						g.DrawString("" + makeAtlasList_[makeAtlasCount_][0] + "_" + makeAtlasList_[makeAtlasCount_][1], 5, 5);
						g.DrawString("" + (makeAtlasCount_ * 100 / makeAtlasList_.Length) + "%", 5, 20);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Draws sprite sebId from the body resource using a chosen head and body: image 0 is
		/// replaced by head from the head resource, images 10 and above by the body image (10 +
		/// body when body is below 100, e.g. body 3 gives image 13, otherwise body itself), and
		/// images 1 to 9 and negative ones are skipped.
		/// </summary>
		public void DrawChara(kairo.unity.ui.Graphics g, int x, int y, int sebId, int frame, int body, int head)
		{
			kairo.unity.ui.ResourceManager res = apdat_.resBody_;
			foreach (int[] s in res.seb[sebId].GetSprites(frame))
			{
				kairo.unity.ui.Image[] imgs = res.img;
				int sizeX = s[2];
				int sizeY = s[3];
				int imgNo = s[1];
				if (imgNo < 0)
				{
					continue;
				}
				if (imgNo == 0)
				{
					imgs = apdat_.resHead_.img;
					imgNo = head;
				}
				else if (imgNo >= 10)
				{
					imgNo = body;
					if (body < 100)
					{
						imgNo = 10 + body;
					}
					else
					{
						imgNo = body;
					}
				}
				else
				{
					continue;
				}
				// Each sprite entry also gives the draw offset (6, 7), size (2, 3) and source
				// position (4, 5).
				int drawX = x + s[6];
				int drawY = y + s[7];
				g.DrawImage(imgs[imgNo], drawX, drawY, sizeX, sizeY, s[4], s[5]);
			}
		}

		/// <summary>
		/// Switches screens: entering the parts, course or skill screen saves the menu's scroll and
		/// cursor and starts them at 0, and returning from one of them restores both. Every switch
		/// also resets the sub-screen indices and clears any pending message; entering the course
		/// screen also resets course and stage.
		/// </summary>
		private void ChangeState(int state)
		{
			if ((state == STATE_PARTS && state_ != STATE_PARTS) || (state == STATE_COURSE && state_ != STATE_COURSE) || (state == STATE_SKILL && state_ != STATE_SKILL))
			{
				backupScroll_ = scrollValue_;
				backupSelect_ = select_;
				scrollValue_ = 0;
				select_ = 0;
			}
			if ((state == STATE_MAIN && state_ == STATE_PARTS) || (state == STATE_MAIN && state_ == STATE_COURSE) || (state == STATE_MAIN && state_ == STATE_SKILL))
			{
				scrollValue_ = backupScroll_;
				select_ = backupSelect_;
			}
			state_ = state;
			chara_ = 0;
			car_ = 0;
			driver_ = 0;
			select2_ = 0;
			grade_ = 0;
			wait_ = 0;
			if (state_ == STATE_COURSE)
			{
				courseIndex_ = 0;
				stageIndex_ = 0;
			}
		}

		/// <summary>
		/// Shows str at the bottom for the next 20 Draw calls.
		/// </summary>
		private void ShowText(string str)
		{
			text_ = str;
			wait_ = 20;
		}

		public override bool Resume()
		{
			return base.Resume();
		}

		/// <summary>
		/// Applies the pending rank increase, disposes the circuit charts and stamps lngs[6], which
		/// the next Init uses to add elapsed time to lngs[7].
		/// </summary>
		public override bool Finish()
		{
			base.Finish();
			if (addRank_ > 0)
			{
				apdat_.RankUp(addRank_);
			}
			if (imgCircuits_ != null)
			{
				for (int i = 0; i < imgCircuits_.Length; i++)
				{
					if (imgCircuits_[i] != null)
					{
						imgCircuits_[i].Dispose();
					}
				}
				imgCircuits_ = null;
			}
			apdat_.save_.lngs[6] = main.AppData.GetTimeMillis();
			return true;
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		/// <summary>
		/// Number of 14 px rows that fit the screen: (height - 28) / 14, e.g. a height of 320 gives
		/// 20.
		/// </summary>
		private int GetScrollShowMax()
		{
			return (view_.GetGameHeight() - 10 - 14 - 6 + 2) / 14;
		}

		/// <summary>
		/// Returns the value the touch layer reads for a tag after the low 16 bits (row or stage
		/// index) are masked off; unknown tags go to the base class.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			type = (int)(type & 0xFFFF0000L);
			switch (type)
			{
			case TOUCH_CHAR_CURSOR:
				return select_;
			case TOUCH_CHAR_SELECT:
				return select2_;
			case TOUCH_COURSE_SELECT:
				return stageIndex_;
			case TOUCH_CHAR_SCROLL:
				return scrollValue_;
			default:
				return base.GetTouchValue(type, index);
			}
		}

		/// <summary>
		/// Counterpart of GetTouchValue: writes a touched value into the field for that tag, so a
		/// touched row or stage becomes the current selection.
		/// </summary>
		public override void SetTouchValue(int type, int value)
		{
			type = (int)(type & 0xFFFF0000L);
			switch (type)
			{
			case TOUCH_CHAR_CURSOR:
				select_ = value;
				break;
			case TOUCH_CHAR_SELECT:
				select2_ = value;
				break;
			case TOUCH_COURSE_SELECT:
				stageIndex_ = value;
				break;
			case TOUCH_CHAR_SCROLL:
				scrollValue_ = value;
				break;
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}

		// タッチのイベント処理
		public override bool OnTouchEvent(kairo.unity.surface.TouchEvent e)
		{
			// A touch on the terrain area moves the probe to the touch point; the event then goes
			// to the base handler.
			kairo.unity.surface.TouchComponent c = e.component;
			int id = c.id;
			switch (id)
			{
			case TOUCH_TERRAIN_SELECT:
				terrainPointX_ = e.x;
				terrainPointY_ = e.y;
				break;
			}
			return base.OnTouchEvent(e);
		}
	}
}
