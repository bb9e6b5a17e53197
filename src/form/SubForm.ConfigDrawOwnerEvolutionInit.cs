/*
 * Draw code for the config screen and init routines for many SubForm screen types. Each init
 * prepares the shared fields, such as list1_, ary1_, qlist1_, value1_ and value2_, that the
 * matching update and draw code later read. The config draw lays out one row per CONFIG_NAMES
 * entry: a highlight, the label, then either a volume number with step and drag touches or two
 * option cells. Every touch area is tagged with its row index. Several inits set up event
 * resources through resEvents_, eventIds_ and SetEvent(0). Others build ordered lists with
 * in-place bubble passes that swap adjacent entries.
 */
using system;
using kairo.unity.ui;
using kairo.unity.util;
using kairo.unity.io;
using kairo.unity.surface;
using kairo.unity.form;
using kairo.common.cfg;
using main;
using system.coin;
using system.coin.ui;
using system.billing;
using system.billing.ui;
using system.friend.ui;
using java.lang;
using system.friend;
using java.util;
using game;
using game.multiplay;
using game.map;
using game.friend;
using data;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Draws the config window and registers its touch areas. Its height grows by 24 per row
		/// beyond five: with 7 rows and non-English text, 210 - 35 + 11 + 2 * 24 = 234.
		/// </summary>
		private void TYPE_CONFIG_Draw(kairo.unity.ui.Graphics g)
		{
			int offset = -35;
			if (kairo.unity.util.Language.English())
			{
				offset = 10;
			}
			int height = 210 + offset + 11;
			if (CONFIG_NAMES.Length != 5)
			{
				height += (CONFIG_NAMES.Length - 5) * 24;
			}
			int[] area = base.DrawWindow(g, 210, height, "设定", 4, 4, TYPE_ENTRY_GRANDPRIX, 4);
			// Rows start 10 in from area[9] and area[6]. The value column runs from x +
			// TYPE_SPONSOR_PAY to 15 short of area[7].
			int x = area[9] + 10;
			int y = area[6] + 10;
			int valueLeft = x + TYPE_SPONSOR_PAY;
			int valueRight = area[7] - 15;
			for (int i = 0; i < CONFIG_NAMES.Length; i++)
			{
				// Volume rows, currency and orientation rows, and all other rows each use their
				// own highlight width, but non-Japanese text always uses 56.
				int highlightWidth = TYPE_TUNE_MACHINE_LIST;
				if (i == CONFIG_BGM || i == CONFIG_SE)
				{
					highlightWidth = TYPE_SCRAP;
				}
				else if (i == CONFIG_CURRENCY || i == CONFIG_ORIENTATION)
				{
					highlightWidth = TYPE_EMPROY_GROUP;
				}
				if (select_ == i)
				{
					g.SetColor(TYPE_COMPENSATION, 189, 255);
					if (MyFormBase.Jp())
					{
						g.FillRect(x - 1, y - 1, highlightWidth + 2, 14f);
					}
					else
					{
						g.FillRect(x - 1, y - 1, 56f, 14f);
					}
				}
				int touchLeft = x + 30;
				// Each touch area on a row carries 131072 | i, so the row index i travels with
				// every touch.
				surface.GameView.AddTouch(g, 6, -120, y - 6, TYPE_PARTS_INFO + touchLeft, 24, 131072 | i);
				g.SetColor(30, 30, 30);
				g.DrawString(CONFIG_NAMES[i], x, y);
				int value = GetTouchValue(CONFIG_VALUES[i], 0);
				// Reversed rows flip a 0/1 value so the first cell matches the stored setting. The
				// written value is flipped the same way further down.
				if (CONFIG_VALUE_REVERSE[i])
				{
					value = (value + 1) % 2;
				}
				// Volume rows show the number and add three touches: a left step, a right step,
				// and a drag bar between them bound to CONFIG_VALUES[i].
				if (i == CONFIG_BGM || i == CONFIG_SE)
				{
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(value, valueLeft - 12, y, 4);
					surface.GameView.AddTouch(g, 21, touchLeft, y - 6, valueLeft + 20 - touchLeft, 24, 131072 | i, kairo.unity.surface.TouchOption.Create().ExtendValues(65552));
					surface.GameView.AddTouch(g, 20, valueRight - 20, y - 6, 240, 24, 131072 | i, kairo.unity.surface.TouchOption.Create().ExtendValues(65554));
					surface.GameView.AddTouch(g, 19, valueLeft + 25, y - 6, valueRight - valueLeft - 50, 24, CONFIG_VALUES[i], kairo.unity.surface.TouchOption.Drag(g.GetOriginX() + valueLeft + 25, g.GetOriginY(), valueRight - valueLeft - 50, 0, 6, 0).Flag(4).ExtendValues(131072 | i));
				}
				else
				{
					for (int j = 0; j < CONFIG_VALUE_NAMES[i].Length; j++)
					{
						// Option rows split the value column into two even cells and highlight the
						// one matching the current value.
						int[] division = apdat_.GetEvenlyDivisionArea(valueLeft, valueRight, 2, j, 2, true);
						bool changeColor = false;
						// Orientation stores -1 for the first choice and a device orientation for
						// the second, so cell 0 matches -1 and cell 1 matches any other value.
						if (i == CONFIG_ORIENTATION)
						{
							if (j == 0 && value == -1)
							{
								changeColor = true;
							}
							if (j == 1 && value != -1)
							{
								changeColor = true;
							}
						}
						else if (value == j)
						{
							changeColor = true;
						}
						if (changeColor)
						{
							g.SetColor(TYPE_COMPENSATION, 189, 255);
							g.FillRect(division[0] + (division[1] - division[0]) / 2 - 26 - 1, y - 1, 54f, 14f);
						}
						g.SetColor(30, 30, 30);
						// Speed cell 0 is greyed and gets no touch while sysSave_.ints[7] is 0.
						// Orientation cell 0 is greyed but stays touchable when
						// Config.ADMOB_ENABLE and Config.TRIAL_VERSION are both set.
						if (i == CONFIG_SPEED && j == 0 && apdat_.sysSave_.ints[7] == 0)
						{
							g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
						}
						if (i == CONFIG_ORIENTATION && j == 0 && Config.ADMOB_ENABLE && Config.TRIAL_VERSION)
						{
							g.SetColor(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT);
						}
						g.DrawString(CONFIG_VALUE_NAMES[i][j], division[0] + (division[1] - division[0]) / 2, y, 2);
						if (i != CONFIG_SPEED || j != 0 || apdat_.sysSave_.ints[7] != 0)
						{
							int touchValue;
							if (i == CONFIG_ORIENTATION)
							{
								if (j == 0)
								{
									touchValue = -1;
								}
								else
								{
									// Picking cell 1 stores whatever orientation app_ reports at
									// draw time.
									touchValue = app_.GetOrientation();
								}
							}
							else
							{
								touchValue = j;
								if (CONFIG_VALUE_REVERSE[i])
								{
									touchValue = (touchValue + 1) % 2;
								}
							}
							// Cell 0's touch reaches left to the label, so tapping the label picks
							// the first option. The other cell extends 240 to the right.
							if (j == 0)
							{
								surface.GameView.AddTouch(g, 6, touchLeft, y - 6, division[1] + 2 - touchLeft, 24, Tv(CONFIG_VALUES[i], touchValue), kairo.unity.surface.TouchOption.Create().ExtendValues(131072 | i));
							}
							else
							{
								surface.GameView.AddTouch(g, 6, division[0] - 2, y - 6, 240, 24, Tv(CONFIG_VALUES[i], touchValue), kairo.unity.surface.TouchOption.Create().ExtendValues(131072 | i));
							}
						}
					}
					// The arrows on both sides shift 0 to 3 pixels as loopCounter_ runs through
					// 20.
					apdat_.resCom_.DrawSeb(g, valueLeft - 7 - loopCounter_ % 20 / 5, y + 4, 5, 3);
					apdat_.resCom_.DrawSeb(g, valueRight + loopCounter_ % 20 / 5, y + 4, 5, 1);
				}
				y += 24;
			}
			// The footer explains the selected row; rows not listed here leave it empty.
			y = base.GetBoxFooterY(area[8]);
			if (select_ == CONFIG_QUALITY)
			{
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("如果设定为速度优先的话，", area[9] + 15, y, 17);
				g.DrawString("一部分的画面效果与显示将被删除。", area[9] + 15, y + 18, 17);
			}
			else if (select_ == CONFIG_SPEED)
			{
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("更改游戏的动作速度。", area[9] + 15, y, 17);
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(200, 0, 0));
				g.DrawString("在通关之后可以进行更改。", area[9] + 15, y + 18);
			}
			else if (select_ == CONFIG_BGM || select_ == CONFIG_SE)
			{
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("设定游戏中的", area[9] + 15, y, 17);
				g.DrawString("音量。", area[9] + 15, y + 18, 17);
			}
			else if (select_ == CONFIG_CURRENCY)
			{
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("可以更改金钱的单位。", area[9] + 15, y, 17);
				g.DrawString("转换汇率是\\100 = $1。", area[9] + 15, y + 18, 17);
			}
			else if (select_ == CONFIG_ORIENTATION)
			{
				if (Config.ADMOB_ENABLE && Config.TRIAL_VERSION)
				{
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(200, 0, 0));
					g.DrawString(MyFormBase.En() ? "Landscape mode available" : "横向画面模式", area[9] + 15, y, 17);
					g.DrawString(MyFormBase.En() ? "in the Full Version!" : "可以在正式版中进行使用!!", area[9] + 15, y + 18, 17);
				}
				else
				{
					g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("设定是否要让画面", area[9] + 15, y, 17);
					g.DrawString("随着设备旋转而旋转。", area[9] + 15, y + 18, 17);
				}
			}
			else if (select_ == CONFIG_CHANGE_SPEED)
			{
				g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("将游戏中的速度单位", area[9] + 15, y, 17);
				g.DrawString("变更为mph、km/h。", area[9] + 15, y + 18, 17);
			}
		}

		private void TYPE_CHINDON_Init()
		{
			// Installs InitChindon, ProChindon and DrawChindon as this screen's process_
			// callbacks.
			process_ = new SubForm.Process(InitChindon, ProChindon, DrawChindon);
		}

		/// <summary>
		/// Keeps the coin history entries that have a real item id. Their coin counts are summed
		/// into value1_ and their billing provision values into value2_, both added to whatever the
		/// fields already held.
		/// </summary>
		private void TYPE_MARKET_RIREKI_Init()
		{
			MyCoin myCoin = MyCoin.GetInstance();
			MyBilling myBilling = MyBilling.GetInstance();
			System.Collections.Generic.List<CoinSet> coinList = myCoin.GetCoinList();
			ary1_ = new java.util.Vector();
			for (int i = 0; i < coinList.Count; i++)
			{
				CoinSet coinSet = coinList[i];
				if ((int)coinSet.ItemId != -1)
				{
					int coinNum = (int)coinSet.Num;
					int provisionValue = myBilling.GetItem((int)coinSet.ItemId).GetProvisionValue();
					value1_ += coinNum;
					value2_ += provisionValue;
					ary1_.Add(coinList[i]);
				}
			}
		}

		private static void TYPE_BUY_BILLING_ITEM_Init()
		{
			// Fetches both singletons and discards them; nothing else is set up.
			_ = system.KairoService.GetInstance();
			_ = MyBilling.GetInstance();
		}

		/// <summary>
		/// Picks the message by Config.APPLI_TYPE, joining three lines for type 0, and lays it out
		/// in a 166 x 124 box with 6 pixels of line spacing.
		/// </summary>
		private void TYPE_BILLING_ERR_Init()
		{
			string text;
			if (Config.APPLI_TYPE == 0)
			{
				text = MyFormBase.LT("请允许通信，确认信号之后再重新启动。") + "\n" + MyFormBase.LT("委托锁定的人请在进行解除之后再重新确认。") + "\n" + MyFormBase.LT("在儿童模式中，将无法使用部分功能。");
			}
			else
			{
				text = system.KairoText.LT("请开启通信功能，确认信号再重新进行启动。\n在关闭通信功能时，将无法使用一部分功能。");
			}
			textLay_ = new kairo.unity.ui.TextLayout();
			textLay_.SetSize(166f, 124f);
			textLay_.SetLineSpace(6);
			textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			textLay_.SetText(text.ToString());
			textLay_.Flush();
		}

		private bool TYPE_MARKET_NOTES_Init()
		{
			// The policy page address depends on the debug flag, on platform 3 or any other
			// platform, and on Japanese or another language. The form opens the page and pops at
			// once, pushing an error dialog first if the browser can't be opened.
			string url = (Config.DEBUG ? "http://test.racing-portal.example/" : "http://racing-portal.example/");
			if (main.AppData.GetPlatform() == 3)
			{
				if (kairo.unity.util.Language.Japanese())
				{
					url = url + "iphone/policy/app_gm" + Config.PID + "_kiyaku.html";
				}
				else
				{
					url = url + "iphone/en/policy/app_gm" + Config.PID + "_kiyaku.html";
				}
			}
			else if (kairo.unity.util.Language.Japanese())
			{
				url = url + "android/policy/app_gm" + Config.PID + "_kiyaku.html";
			}
			else
			{
				url = url + "android/en/policy/app_gm" + Config.PID + "_kiyaku.html";
			}
			if (!kairo.unity.ui.Canvas.OpenBrowser(url))
			{
				base.Push(MakeDialog(system.KairoText.LT("通信失败了。")));
			}
			return Pop();
		}

		private void TYPE_BOX_OPEN_Init()
		{
			apdat_.PlayJingle(5, 20);
		}

		private void TYPE_NEW_ENTRY_Init()
		{
			// Loads the circuit chart, starts event slot 0 with id 2, sets jingle 5 and fills car_
			// and chara_ with their defaults.
			circuit_ = entry_.GetCircuit(-1);
			imgCircuits_ = new kairo.unity.ui.Image[1][] { new[] { circuit_.GetChart(false) } };
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			jingle_ = 5;
			GetDefaultCarDriver(out car_, out chara_);
		}

		private void TYPE_FRIENDAUB_EDIT_Init()
		{
			// list1_ gets the indices of the non-null bonus entries, and list2_ copies one
			// save_.ints value per aub item starting at 101. flist1_ caches each bonus value at
			// its own index, leaving 0 for null entries. Event 418 runs only once.
			apdat_.ClearTouchGuide(23);
			java.util.Vector vector = new java.util.Vector();
			int i = 0;
			while (i < apdat_.aubBonusData_.Length)
			{
				if (apdat_.aubBonusData_[i] != null)
				{
					vector.Add(new java.lang.JInteger(i));
				}
				i++;
			}
			list1_ = main.Util.IntegerVectorToIntAry(vector);
			list2_ = new int[apdat_.aubItemData_.Length];
			for (i = 0; i < list2_.Length; i++)
			{
				list2_[i] = apdat_.save_.ints[101 + i];
			}
			flist1_ = new float[apdat_.aubBonusData_.Length];
			for (i = 0; i < apdat_.aubBonusData_.Length; i++)
			{
				if (apdat_.aubBonusData_[i] != null)
				{
					flist1_[i] = apdat_.aubBonusData_[i].GetValue();
				}
			}
			selects_ = new int[2];
			ary1_ = new java.util.Vector();
			if (!apdat_.CheckAlreadyEvent(418))
			{
				apdat_.ExecEvent(418, null, null);
			}
		}

		private void TYPE_FRIENDAUB_GET_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			jingle_ = 5;
		}

		private void TYPE_LICENSE_ACQUIRE_Init()
		{
			// Picks one of two image sets by license_.Check(2); both load from record (1, 28)
			// before jingle 5 plays.
			if (license_.Check(2))
			{
				apdat_.resSociety_ = new kairo.unity.ui.ResourceManager("img0.inf").SetRecordNameBits(0);
				apdat_.resSociety_.Load(RecordStore.ReadRecord(1, 28), 3);
			}
			else
			{
				apdat_.resSociety_ = new kairo.unity.ui.ResourceManager("img1.inf").SetRecordNameBits(0);
				apdat_.resSociety_.Load(RecordStore.ReadRecord(1, 28), 3);
			}
			apdat_.PlayJingle(5, 20);
		}

		private void TYPE_USE_CHARA_TOOL_Init()
		{
			java.util.Vector vector = new java.util.Vector();
			// Lists items in stock that chara_ can use: type 0 always, and type 2 only when
			// chara_.Check(4).
			foreach (ItemData itemData in apdat_.useItemData_)
			{
				if (itemData == null)
				{
					continue;
				}
				if (itemData.useType_ == 0 || (itemData.useType_ == 2 && chara_.Check(4)))
				{
					if (itemData.GetStock() > 0)
					{
						vector.Add(new java.lang.JInteger(itemData.id_));
					}
				}
			}
			list1_ = main.Util.IntegerVectorToIntAry(vector);
			// page_ has to index the new list, because itemData_ is read from list1_[page_]
			// straight away.
			itemData_ = apdat_.itemData_[list1_[page_]];
		}

		private void TYPE_TECH_UPGRADE_Init()
		{
			java.util.Vector vector = new java.util.Vector();
			// Keeps the technologies below their level limit and moves page_ onto technology_ if
			// it is among them.
			foreach (TechnologyData technologyData in apdat_.technologyData_)
			{
				if (technologyData != null && technologyData.level_ < technologyData.GetLevelLimit(null))
				{
					vector.Add(new java.lang.JInteger(technologyData.id_));
					if (technology_ == technologyData)
					{
						page_ = vector.Size() - 1;
					}
				}
			}
			list1_ = main.Util.IntegerVectorToIntAry(vector);
		}

		private void TYPE_BUILD_UPGRADE_Init()
		{
			// Collects what the next building level unlocks as {0, DataPack, message} rows.
			// Building 204 adds technologies that have a laboLevels_ entry for that level, 208
			// adds unresearched items at that gym level, and 221 adds sponsors at that office
			// level.
			int nextLevel = building_.level_ + 1;
			ary1_ = new java.util.Vector();
			if (building_.model_.id_ == 204)
			{
				foreach (TechnologyData technologyData in apdat_.technologyData_)
				{
					// The length check keeps nextLevel inside laboLevels_, and entries of -1 are
					// skipped.
					if (technologyData != null && nextLevel < technologyData.laboLevels_.Length && technologyData.laboLevels_[nextLevel] != -1)
					{
						// State 0 gets the first message and any other state the level message.
						// Both are passed the name and level joined by a tab.
						if (technologyData.state_ == 0)
						{
							ary1_.Add(new object[3]
							{
								0,
								new DataPack(technologyData),
								MyFormBase.LT("<co=60,100,200><0></co>的科技可以进化了。", technologyData.name_ + "\t" + technologyData.laboLevels_[nextLevel])
							});
						}
						else
						{
							ary1_.Add(new object[3]
							{
								0,
								new DataPack(technologyData),
								MyFormBase.LT("可以将<co=60,100,200><0></co>进化为<co=60,100,200>Lv.<1></co>。", technologyData.name_ + "\t" + technologyData.laboLevels_[nextLevel])
							});
						}
					}
				}
			}
			if (building_.model_.id_ == 208)
			{
				foreach (ItemData itemData in apdat_.itemData_)
				{
					if (itemData != null && itemData.state_ == 0 && itemData.gymLevel_ == nextLevel)
					{
						ary1_.Add(new object[3]
						{
							0,
							new DataPack(itemData),
							MyFormBase.LT("可以研究<co=60,100,200><0></co>。", itemData.name_)
						});
					}
				}
			}
			if (building_.model_.id_ != 221)
			{
				return;
			}
			foreach (SponsorData sponsorData in apdat_.sponsorData_)
			{
				if (sponsorData != null && sponsorData.officeLevel_ == nextLevel)
				{
					ary1_.Add(new object[3]
					{
						0,
						new DataPack(sponsorData),
						MyFormBase.LT("可以与<co=60,100,200><0></co>签约。", sponsorData.name_)
					});
				}
			}
		}

		private void TYPE_OWNER_SKILL_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			System.Collections.Generic.List<int> skilled = new System.Collections.Generic.List<int>();
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				if (apdat_.characters_[i] != null && apdat_.characters_[i].Check(8))
				{
					skilled.Add(i);
				}
			}
			// Collects the drivers first, then the mechanics of every group. Each member gets a
			// 10-int row in qlist1_ with its id, an offset pair and a main.Util.Random(100) value.
			System.Collections.Generic.List<int> members = new System.Collections.Generic.List<int>();
			foreach (Group group in apdat_.groups_)
			{
				if (group.driver_ != -1)
				{
					members.Add(group.driver_);
				}
			}
			foreach (Group group2 in apdat_.groups_)
			{
				for (int j = 0; j < group2.mechanic_.Size(); j++)
				{
					members.Add(((java.lang.JInteger)group2.mechanic_.ElementAt(j)).IntValue());
				}
			}
			// Offsets alternate left and right of centre: six on row 0 and eight on row 1, 14 in
			// all.
			int[][] offsets = new int[14][]
			{
				new[] { -1, 0 },
				new[] { 1, 0 },
				new[] { -2, 0 },
				new[] { 2, 0 },
				new[] { -3, 0 },
				new[] { 3, 0 },
				new[] { -1, 1 },
				new[] { 1, 1 },
				new[] { -2, 1 },
				new[] { 2, 1 },
				new[] { -3, 1 },
				new[] { 3, 1 },
				new[] { -4, 1 },
				new[] { 4, 1 }
			};
			qlist1_ = new int[members.Count][];
			for (int k = 0; k < members.Count; k++)
			{
				qlist1_[k] = new int[10];
				qlist1_[k][0] = members[k];
				qlist1_[k][1] = offsets[k][0];
				qlist1_[k][2] = offsets[k][1];
				qlist1_[k][3] = main.Util.Random(100);
			}
			value1_ = apdat_.owner_.GetSkillLevel();
		}

		private void TYPE_OWNER_INFO_Init()
		{
			// Gathers each friend's owner, then lays out seat positions in rows alternating 10 and
			// 9 wide, 18 apart, with each row 10 above the last.
			owner_ = apdat_.owner_;
			apdat_.owner_.UpdateSkillGague();
			System.Collections.Generic.List<Owner> owners = new System.Collections.Generic.List<Owner>();
			MyFriend myFriend = MyFriend.GetInstance();
			GameFriendManager friendManager = GameFriendManager.GetInstance();
			for (int i = 0; i < myFriend.friendList_.Size(); i++)
			{
				Friend friend = (Friend)myFriend.friendList_.ElementAt(i);
				GameFriend gameFriend = friendManager.Get(int.Parse(friend.friendId_.Get()));
				owners.Add(gameFriend.owner_);
			}
			int row = 0;
			int spacingX = 18;
			int spacingY = 10;
			int columns = 10;
			System.Collections.Generic.List<int[]> positions = new System.Collections.Generic.List<int[]>();
			// remaining = 10 * 3 + 9 * 2 = 48, and rows of 10, 9, 10, 9 and 10 use it up exactly,
			// so the loop ends after five rows.
			int remaining = columns * 3 + (columns - 1) * 2;
			while (remaining > 0)
			{
				int count = columns - row % 2;
				for (int j = 0; j < count; j++)
				{
					// px centres each row: with 10 seats, -18 * 9 / 2 = -81, so seats run from -81
					// to 81 in steps of 18.
					int px = -spacingX * (count - 1) / 2 + j * spacingX;
					int py = -row * spacingY;
					int dy = py + spacingY;
					// The sort key adds px squared to dy squared weighted by TYPE_TRAINING, where
					// dy is measured from one row below the first, so seats nearest that point
					// come first. Ties compare the (x, y) pair.
					positions.Add(new int[3]
					{
						px,
						py,
						px * px + dy * dy * TYPE_TRAINING
					});
					remaining--;
				}
				row++;
			}
			kairo.unity.util.ArrayUtil.Sort<int[]>(positions, delegate(int[] e1, int[] e2)
			{
				int result = main.Util.Compare(e1[2], e2[2]);
				return (result != 0) ? result : main.Util.Compare(new int[2]
				{
					e1[0],
					e1[1]
				}, new int[2]
				{
					e2[0],
					e2[1]
				});
			}, null);
			System.Collections.Generic.List<object[]> entries = new System.Collections.Generic.List<object[]>();
			// Owners take the nearest seats in friend order, each with a random value. The entries
			// are then re-sorted by their position pair.
			for (int k = 0; k < owners.Count && k < positions.Count; k++)
			{
				entries.Add(new object[4]
				{
					owners[k],
					positions[k][0],
					positions[k][1],
					main.Util.Random(100)
				});
			}
			kairo.unity.util.ArrayUtil.Sort<object[]>(entries, delegate(object[] e1, object[] e2)
			{
				int[] pos1 = new int[2]
				{
					(int)e1[1],
					(int)e1[2]
				};
				int[] pos2 = new int[2]
				{
					(int)e2[1],
					(int)e2[2]
				};
				return main.Util.Compare(pos1, pos2);
			}, null);
			ary1_ = new java.util.Vector();
			for (int l = 0; l < entries.Count; l++)
			{
				ary1_.Add(entries[l]);
			}
		}

		private void TYPE_DIALOG_Init()
		{
			// Unless kind is 2, finds the largest amount with the same medal price as the
			// shortfall. The amount first has the held money, points, fuel, nitro or grain taken
			// off (kinds 0, 1, 3, 4, 5). value1_ gets the amount and value2_ the medal price.
			if (dialogExtension_ == null)
			{
				return;
			}
			int kind = dialogExtension_[0];
			int amount = dialogExtension_[1];
			if (kind == 2)
			{
				return;
			}
			int medal = 0;
			if (kind == 0)
			{
				amount -= (int)apdat_.save_.lngs[0];
			}
			if (kind == 1)
			{
				amount -= apdat_.GetPoint();
			}
			if (kind == 3)
			{
				amount -= apdat_.GetFuel();
			}
			if (kind == 4)
			{
				amount -= apdat_.GetNitro();
			}
			if (kind == 5)
			{
				amount -= apdat_.GetGrain();
			}
			medal = apdat_.GetMedalOfItem(kind, amount);
			int step = 100;
			// Kind 0 grows by steps of 100 and then 50. Other kinds use 100, 10 and 1. Example:
			// from 250 with the same price up to 399, the amount goes 350, then 360 to 390, then
			// 391 to 399, and stops there.
			while (true)
			{
				int next = amount + step;
				int medalOfItem = apdat_.GetMedalOfItem(kind, next);
				if (medalOfItem == medal)
				{
					amount = next;
					continue;
				}
				if (kind == 0)
				{
					if (step == 100)
					{
						step = 50;
					}
					else
					{
						step /= 10;
						if (step <= 10)
						{
							break;
						}
					}
				}
				else
				{
					step /= 10;
					if (step <= 0)
					{
						break;
					}
				}
			}
			value1_ = amount;
			value2_ = medal;
		}

		private void TYPE_EVOLUTION_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			// list1_ holds every driver and mechanic, bubble-sorted by GetStatus(3) from high to
			// low. Members of group_ get a 100000 bonus, which puts them first.
			int groupId = -1;
			if (group_ != null)
			{
				groupId = group_.id_;
			}
			java.util.Vector vector = new java.util.Vector();
			for (int i = 0; i < apdat_.groups_.Length; i++)
			{
				Group group = apdat_.groups_[i];
				if (group.driver_ != -1)
				{
					vector.AddElement(new java.lang.JInteger(group.driver_));
				}
				for (int j = 0; j < group.mechanic_.Size(); j++)
				{
					vector.AddElement(group.mechanic_.ElementAt(j));
				}
			}
			list1_ = apdat_.IntegerVectorToIntAry(vector);
			for (int k = 0; k < list1_.Length - 1; k++)
			{
				for (int m = list1_.Length - 1; m > k; m--)
				{
					Character upper = apdat_.characters_[list1_[m - 1]];
					Character lower = apdat_.characters_[list1_[m]];
					int upperStatus = upper.GetStatus(3);
					if (groupId == upper.GetGroup())
					{
						upperStatus += 100000;
					}
					int lowerStatus = lower.GetStatus(3);
					if (groupId == lower.GetGroup())
					{
						lowerStatus += 100000;
					}
					if (upperStatus < lowerStatus)
					{
						int tmp = list1_[m];
						list1_[m] = list1_[m - 1];
						list1_[m - 1] = tmp;
					}
				}
			}
			// text_ and value1_ take the name and grade of data_'s car, kit or parts; a car also
			// gets ChangeState(0).
			if (data_.type_ == DataPack.TYPE_CAR)
			{
				text_ = data_.Get<Car>().name_;
				value1_ = data_.Get<Car>().grade_;
				data_.Get<Car>().ChangeState(0);
			}
			if (data_.type_ == DataPack.TYPE_KIT)
			{
				text_ = data_.Get<CarKit>().GetName(true);
				value1_ = data_.Get<CarKit>().grade_;
			}
			if (data_.type_ == DataPack.TYPE_PARTS)
			{
				text_ = data_.Get<Parts>().GetName();
				value1_ = data_.Get<Parts>().grade_;
			}
		}

		private void TYPE_EVOLUTION_WINDOW_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			// Without a prepared list, the window works on data_ alone.
			if (ary1_ == null)
			{
				ary1_ = new java.util.Vector();
				ary1_.Add(data_);
			}
			ResetEvolutionWindow();
			apdat_.ClearTouchGuide(22);
		}

		private void TYPE_USE_TOOL_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
		}

		private void TYPE_BUILD_LIST_Init()
		{
			// Lists the buildings that pass Check(TYPE_MATCHRACE_RESULT), ordered by model sort_
			// and then by name. sortKeys is swapped together with ary1_ so the two stay aligned.
			ary1_ = new java.util.Vector();
			System.Collections.Generic.List<int> sortKeys = new System.Collections.Generic.List<int>();
			for (int i = 0; i < apdat_.mapFactory_.buildings_.Size(); i++)
			{
				Building building = (Building)apdat_.mapFactory_.buildings_.ElementAt(i);
				if (building.Check(TYPE_MATCHRACE_RESULT))
				{
					ary1_.Add(building);
					sortKeys.Add(building.model_.sort_ * 10000);
				}
			}
			for (int j = 0; j < ary1_.Size() - 1; j++)
			{
				for (int k = ary1_.Size() - 1; k > j; k--)
				{
					Building building2 = (Building)ary1_.ElementAt(k - 1);
					Building building3 = (Building)ary1_.ElementAt(k);
					if (sortKeys[k - 1] > sortKeys[k] || (sortKeys[k - 1] == sortKeys[k] && building2.GetName().CompareTo(building3.GetName()) > 0))
					{
						main.Util.ArrayChange(sortKeys, k - 1, k);
						main.Util.ArrayChange(ary1_, k - 1, k);
					}
				}
			}
		}

		private void TYPE_OFFER_Init()
		{
			apdat_.ClearTouchGuide(17);
		}

		private void TYPE_CAR_COLOR_SELECT_Init()
		{
			// Offers colour indices 0 to 8, with the cursor on the car's current colour.
			list1_ = new int[9];
			for (int i = 0; i < list1_.Length; i++)
			{
				list1_[i] = i;
			}
			select_ = car_.color_;
		}

		private void TYPE_TUNEUPD_MACHINE_Init()
		{
			// Records each of the 28 specs before and after a raised tuneCount_[arg3_] as {index,
			// before, after}, then restores the count. Every garage car of this model keeps the
			// difference added to speck_. qlist1_ takes the four rows named by CarData.TUNESTATUS.
			CarData carData = apdat_.carData_[arg2_];
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			eventIds_ = new[] { 2 };
			SetEvent(0);
			int[][] specks = java.util.JTool.MakeArray<int[][]>(new int[] { 28, 3 });
			for (int i = 0; i < 28; i++)
			{
				specks[i][0] = i;
				specks[i][1] = carData.GetSpeck(i, null, true, true);
			}
			carData.tuneCount_[arg3_]++;
			int[] diffs = new int[28];
			for (int j = 0; j < 28; j++)
			{
				diffs[j] = carData.GetSpeck(j, null, true, true) - specks[j][1];
			}
			for (int k = 0; k < apdat_.garage_.Count; k++)
			{
				Car car = apdat_.garage_[k];
				if (car != null && car.base_ == carData.id_)
				{
					for (int l = 0; l < diffs.Length; l++)
					{
						car.speck_[l] += diffs[l];
					}
				}
			}
			for (int m = 0; m < 28; m++)
			{
				specks[m][2] = carData.GetSpeck(m, null, true, true);
			}
			carData.tuneCount_[arg3_]--;
			java.util.Vector vector = new java.util.Vector();
			for (int n = 0; n < 4; n++)
			{
				vector.AddElement(specks[CarData.TUNESTATUS[n]]);
			}
			qlist1_ = new int[vector.Size()][];
			for (int p = 0; p < qlist1_.Length; p++)
			{
				qlist1_[p] = (int[])vector.ElementAt(p);
			}
		}

		private void TYPE_MATCHRACE_LOG_Init()
		{
			// Merges all match logs and bubble-sorts them newest first. A second pass, which keeps
			// equal entries in order, moves logs with decision_ false ahead of true ones without
			// disturbing time order within each group.
			System.Collections.Generic.List<BattleLog> logs = new System.Collections.Generic.List<BattleLog>();
			for (int i = 0; i < apdat_.matchLog_.Length; i++)
			{
				for (int j = 0; j < apdat_.matchLog_[i].Count; j++)
				{
					logs.Add(apdat_.matchLog_[i][j]);
				}
			}
			for (int k = 0; k < logs.Count - 1; k++)
			{
				for (int m = logs.Count - 1; m > k; m--)
				{
					if (logs[m - 1].timestamp_ < logs[m].timestamp_)
					{
						BattleLog tmp = logs[m];
						logs[m] = logs[m - 1];
						logs[m - 1] = tmp;
					}
				}
			}
			for (int l = 0; l < logs.Count - 1; l++)
			{
				for (int m = logs.Count - 1; m > l; m--)
				{
					if (logs[m - 1].decision_ && !logs[m].decision_)
					{
						BattleLog tmp = logs[m];
						logs[m] = logs[m - 1];
						logs[m - 1] = tmp;
					}
				}
			}
			ary1_ = new java.util.Vector();
			for (int m = 0; m < logs.Count; m++)
			{
				ary1_.Add(logs[m]);
			}
			// Rankings start as empty arrays, and requestMatchRanking_ asks for them to be filled.
			matchRanking_ = new MatchRankingRecord[2][];
			matchRankingNew_ = new MatchRankingRecord[2][];
			for (int n = 0; n < matchRanking_.Length; n++)
			{
				matchRanking_[n] = new MatchRankingRecord[0];
				matchRankingNew_[n] = new MatchRankingRecord[0];
			}
			requestMatchRanking_ = true;
		}

		private void TYPE_MATCHRACE_RESULT_Init()
		{
			resEvents_ = new kairo.unity.ui.ResourceManager[5];
			// Event id 4 for time zone 3, otherwise 3. For a match result, value1_ and value2_
			// come from battleLog_, using the revenge score when isRevenge_ is set. A value1_ of 1
			// picks jingle 5, anything else jingle 6.
			if (entry_ != null && entry_.GetTimeZone(-1) == 3)
			{
				eventIds_ = new[] { 4 };
			}
			else
			{
				eventIds_ = new[] { 3 };
			}
			SetEvent(0);
			if (type_ == TYPE_MATCHRACE_RESULT)
			{
				value1_ = battleLog_.result_;
				value2_ = (battleLog_.isRevenge_ ? battleLog_.revengeScore_ : battleLog_.myScore_);
			}
			if (value1_ == 1)
			{
				jingle_ = 5;
			}
			else
			{
				jingle_ = 6;
			}
		}

		private void TYPE_MATCHRACE_ENTRY_Init()
		{
			// Resets the cursor, starts the match search thread and clears touch guide 21.
			select_ = 0;
			ThreadStart(THMODE_MATCHRACE_SEARCH, null);
			apdat_.ClearTouchGuide(21);
		}
	}
}
