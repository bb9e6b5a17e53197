/*
 * Draws SubForm's dialog screens and menus, one method per form type, each given the Graphics for
 * the current frame. Each method lays out a window through DrawWindow or apdat_.DrawWindow, draws
 * text, sprites and cars from apdat_ resources, and registers touch regions with
 * GameView.AddTouch. Drawing has side effects: TYPE_GETITEM_Draw and TYPE_EVENT_Draw advance
 * frame_ and eventAnim_, so their text reveal and sprite motion move one step per drawn frame, and
 * TYPE_MANUAL_Draw swaps a character's team while it draws. Fields such as page_, select_, list1_,
 * eventIds_, resEvents_ and textLay_ must be prepared before these methods run.
 */
using System.IO;
using kairo.unity.ui;
using kairo.unity.surface;
using kairo.common.cfg;
using form;
using data;
using game;
using game.paint;
using cfg;
using main;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		void TYPE_CLEARPOINT_Draw(Graphics g)
		{
			// pos holds the window geometry from DrawWindow; here pos[9] and pos[7] set the left
			// and right text columns, pos[6] the top for header and rows, and pos[8] the bottom
			// for the footer.
			var pos = DrawWindow(g, 228, TYPE_LVUP_RACE, "通关点数", 8, 24, 21, 4);
			var x = 0;
			var y = 0;
			var x2 = pos[9] + 10;
			var x3 = pos[7] - 10;
			y = GetBoxHeaderY(pos[6]);
			g.SetColor(Graphics.GetColorOfRGB(0x1E, 0x1E, 0x1E));
			g.DrawString(LT("计算通关点数 <0>", TYPE_SPONSOR_PAY + page_), 120.0f, y, 2);
			y = pos[6] + 10;
			var index = 0;
			var num5 = 0;
			// POINT_PAGE holds each page's end index, so page_ covers items from the previous
			// page's end (0 for page 0) up to POINT_PAGE[page_] - 1.
			if (page_ > 0)
			{
				num5 = POINT_PAGE[page_ - 1];
			}

			int k;
			// Items are revealed up to select_. The page's last item goes into the footer and ends
			// the loop; every other item draws as a label with its points at the right, and a
			// POINT_LINES value of 2 moves the points down one 16-pixel row. Example: on a page
			// ending at 5 with select_ 2, items 0 to 2 show; with select_ 4, items 0 to 3 are rows
			// and item 4 is in the footer.
			for (k = num5; k <= select_ && k < POINT_PAGE[page_]; k++)
			{
				if (k == POINT_PAGE[page_] - 1)
				{
					g.SetColor(Graphics.GetColorOfRGB(0x1E, 0x1E, 0x1E));
					g.DrawString(edItems_[k], 120.0f, GetBoxFooterY(pos[8]), 2);
					break;
				}

				g.SetColor(Graphics.GetColorOfRGB(0x3C, 100, 200));
				g.DrawString(edItems_[k], x2, y + (index * 0x10));
				if (POINT_LINES[k] == 2)
				{
					index++;
				}

				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0x3c));
				g.DrawString(("= + " + AppData.CommaSeparate(edEffectPoints_[k]) + "P"), x3, y + (index * 0x10),
					4);
				index++;
			}

			y = GetBoxFooterY(pos[8]);
			// The continue command and its touch region appear only once select_ reaches
			// POINT_PAGE[page_], one step after the footer item is shown.
			if (select_ == POINT_PAGE[page_])
			{
				var pos2 = DrawCommand(g, "继续", pos[7] - 1, y, 4, true, 1, false);
				GameView.AddTouch(g, 2, pos2[0], pos2[1], pos2[2], pos2[3]);
			}
		}
		
		void TYPE_NEWS_Draw(Graphics g)
		{
			Font font = g.GetFont(null);
			int size = font.GetSize();
			var pos = DrawWindow(g, 180, 180, "日常大奖赛", 8, 0x25, 8, 4, page_, this.pagesNum_, 0, 0);
			var y = GetBoxHeaderY(pos[6]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			string text = string.Empty;
			// Issue number: in Japanese a stored count of 0 gets the first-issue title and other
			// counts show as stored; in other languages the count plus one is shown, so 0 reads as
			// issue 1. 0x7e is the same slot, 126.
			if (Jp())
			{
				if (apdat_.save_.ints[126] == 0)
				{
					text = LT("创刊号");
				}
				else
				{
					text = LT("第 <0>号", apdat_.save_.ints[126]);
				}
			}
			else
			{
				text = LT("第 <0>号", apdat_.save_.ints[0x7e] + 1);
			}

			g.DrawString(text, 178.0f, y, 4);
			apdat_.resCom_.seb[9].DrawFrame(g, 40.0f, y + 14, apdat_.resCom_.img, 0, -1);
			apdat_.resCom_.seb[9].DrawFrame(g, 200.0f, y + 12, apdat_.resCom_.img, 1, -1);
			// The text layout scrolls by 0x6c, 108 pixels, per page.
			this.textLay_.Draw(g, 47.0f, pos[6] + 9, this.page_ * 0x6c);
			GameView.AddTouch(2, TouchOption.Create(2));
		}
		
		void TYPE_MANUAL_Draw(Graphics g)
		{
			// Non-Japanese text gets a window 40 pixels wider, and the box and text shift left by
			// half of that.
			int num = 0;
			if (!Jp())
			{
				num = 40;
			}

			// Page counter: page_ + 1 and the number of manual texts are joined with a tab to fill
			// the two LT placeholders.
			apdat_.DrawWindow(g, 180 + num, 180, 0,
				LT("游玩方式 <0>/<1>", (this.page_ + 1) + "\t" + apdat_.manualTexts_.Length), 0, 0);
			GameView.AddTouch(4);
			// The arrows sit about 50 pixels either side of centre, 8 pixels further out in
			// English, and bob outward by (frame_ % 20) / 5, that is 0 to 3 pixels.
			GameView.AddTouch(g, 1,
				((((MyConfig.SCREEN_WIDTH / 2) - 50) - 6) + (En() ? -8 : 0)) - ((this.frame_ % 20) / 5),
				7 + ((MyConfig.SCREEN_HEIGHT - 180) / 2), apdat_.resCom_.seb[5], 3, 0x10);
			GameView.AddTouch(g, 1,
				((((MyConfig.SCREEN_WIDTH / 2) + 50) + 3) + (En() ? 8 : 0)) + ((this.frame_ % 20) / 5),
				7 + ((MyConfig.SCREEN_HEIGHT - 180) / 2), apdat_.resCom_.seb[5], 1, 0x12);
			apdat_.DrawBox(g, 0x25 - (num / 2), 0x37, 0xcb + (num / 2), 0xca);
			// The last page shows the about screen instead of manual text.
			if (this.page_ == (apdat_.manualTexts_.Length - 1))
			{
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("关于这个游戏", 120.0f, 70f, 2);
				// characters_[40] is drawn with teamData_[0] by swapping its team_ and restoring
				// the saved team right after DrawCar, so the shared character data is left as it
				// was.
				TeamData data = apdat_.characters_[40].team_;
				apdat_.characters_[40].team_ = apdat_.teamData_[0];
				apdat_.DrawCar(g, 130f, 135f,
					new PaintCar(apdat_.carData_[6], 4, -1, -1, false, 0, 0, 0, 0).SetLoop(loopCounter_),
					new PaintChara(apdat_.characters_[40], -1, -1, 0, -1), 0, -1);
				apdat_.characters_[40].team_ = data;
				apdat_.DrawChara(g, 100f, 150f, 0x12, apdat_.GetBodyFrame(0x12, loopCounter_),
					apdat_.characters_[10], 0, -1);
				if (En())
				{
					g.DrawString("Grand Prix Story" + (Config.TRIAL_VERSION ? " Lite" : string.Empty), 120f, 162f,
						2);
				}
				else
				{
					g.DrawString("开幕!!GP赛车" + (Config.TRIAL_VERSION ? " Lite" : string.Empty), 120f, 162f,
						2);
				}

				g.DrawString(En() ? "(C) Welmelia Co., Ltd." : "(C)示例软件", 120f, 178f, 2);
			}
			else
			{
				this.textLay_.Draw(g, 0x30 - (num / 2), 70f);
			}
		}
		
		void TYPE_GETITEM_Draw(Graphics g)
		{
			// Only the top form draws; while another form is above, nothing is drawn and frame_
			// does not advance.
			if (!apdat_.IsTopForm(this))
			{
				return;
			}

			string text = string.Empty;
			// The title follows the kind in list1_[0]: 0 car type, 1 drive, 2 parts, 3 sponsor, 5
			// training, and 4 facility, where arg1_ 0 means buildable and any other value means
			// obtained. For every kind but parts, which uses parts_, list1_[1] indexes the
			// matching table.
			if (type_ == TYPE_GETITEM)
			{
				if (list1_[0] == 0)
				{
					text = "新的车种";
				}
				else if (list1_[0] == 1)
				{
					text = "新的驱动方式";
				}
				else if (list1_[0] == 2)
				{
					text = "获得部件";
				}
				else if (list1_[0] == 3)
				{
					text = "新的赞助商";
				}
				else if (list1_[0] == 5)
				{
					text = "新的训练";
				}
				else if (list1_[0] == 4)
				{
					if (arg1_ == 0)
					{
						text = "新的设施";
					}
					else
					{
						text = "获得设施";
					}
				}
			}
			else if (type_ == TYPE_NEW_ENTRY)
			{
				text = "新的比赛";
			}

			apdat_.DrawWindow(g, 0xc8, 170, 0, text, 0, 0);
			apdat_.DrawBox(g, 0x1a, 0x36, 0xd4, 0xc7);
			// The event resource is chosen through eventIds_ at page_.
			int num = eventIds_[page_];
			int num2 = 0x38;
			resEvents_[num].seb[0].DrawFrame(g, 0x1d, num2 + 2, resEvents_[num].img, 0, -1);
			// frame_ counts draws, and num3 grows by 3 pixels per draw up to TYPE_EVOLUTION_GROUP;
			// it is the clip height that reveals the message text.
			frame_++;
			int num3 = frame_*3;
			if (num3 >= TYPE_EVOLUTION_GROUP)
			{
				num3 = TYPE_EVOLUTION_GROUP;
			}

			int num4 = num2 + TYPE_GROUPINFO;
			int num5 = TYPE_PARTS_INFO;
			int num6 = num4;
			resEvents_[num].DrawSeb(g, num5, num6, 1);
			num4 += 0x18;
			if (type_ == TYPE_GETITEM)
			{
				if (list1_[0] == 0)
				{
					apdat_.DrawCar(g, 120f, num4,
						new PaintCar(apdat_.carData_[list1_[1]], 4, -1, -1, false, 0, 0, 0, 0)
							.SetLoop(this.loopCounter_), 0, -1);
				}
				else if (list1_[0] == 1)
				{
					apdat_.resGame_.DrawSeb(g, 108f, (num4 - TYPE_TRAINING), 0x12, list1_[1]);
				}
				else if (list1_[0] == 2)
				{
					apdat_.DrawParts(g, 120f, (num4 - 5), parts_, 100,
						apdat_.GetDrawParts(false, true, true, true, false), true, false);
				}

				else if (list1_[0] == 3)
				{
					SponsorData data = apdat_.sponsorData_[list1_[1]];
					Character character = apdat_.characters_[data.character_];
					if (character.talk_ != -1)
					{
						apdat_.DrawResident(g, 129f, (num4 + 1), 0,
							(this.loopCounter_) % apdat_.resResident_.seb[0].GetMaxFrame(),
							character.talk_);
					}
					else
					{
						apdat_.DrawChara(g, 129f, num4 + 1, 1, apdat_.GetBodyFrame(1, loopCounter_), character,
							0, -1);
					}

					apdat_.resCom_.DrawSeb(g, 103f, (num4 - 15), 8, data.icon_);
				}
				else if (list1_[0] == 5)
				{
					// For training, a seb of -1 means no body animation: the car with chara_ is
					// drawn when both are set, otherwise the owner when there is one.
					TrainingData data2 = apdat_.trainingData_[list1_[1]];
					int seb = data2.GetSeb();
					if (seb == -1)
					{
						if ((this.chara_ != null) && (this.car_ != null))
						{
							apdat_.DrawCar(g, 120f, num4,
								new PaintCar(this.car_, 3, 0, 0, 0).SetLoop(this.loopCounter_),
								new PaintChara(this.chara_, -1, -1, 0, -1), 0, -1);
						}
						else if (apdat_.owner_ != null)
						{
							apdat_.DrawOwner(g, 120f, num4, 28,
								apdat_.GetBodyFrame(28, this.loopCounter_), apdat_.owner_);
						}
					}

					else if (this.chara_ != null)
					{
						// num8 is the frame duration from BODY_PARAMS. A looping animation cycles
						// its frames starting from 1, while a non-looping one stops at the last
						// frame. Example: num8 4, maxFrame 6 and loopCounter_ 30 give 1 + 7 = 8,
						// which wraps to 2 when looping or is held at 5 otherwise.
						int num8 = AppData.BODY_PARAMS[seb][1];
						bool flag = true;
						int maxFrame = GetTainingMaxFrame(seb, ref flag);
						int num10 = 0;
						int[] offset = data2.GetOffset();
						if (flag)
						{
							num10 = (1 + (loopCounter_ / num8)) % maxFrame;
						}
						else
						{
							num10 = 1 + (loopCounter_ / num8);
							if ((maxFrame - 1) < num10)
							{
								num10 = maxFrame - 1;
							}
						}

						apdat_.DrawChara(g, 0x78 + offset[0], ((num4 + offset[1]) - offset[2]), seb,
							num10, chara_, 0, -1);
					}
				}
				else if (list1_[0] == 4)
				{
					ChipModel data3 = apdat_.chipModels_[list1_[1]];
					// The facility model is clipped to the item frame's bounding rect, inset by 3
					// pixels on each side.
					int[] boundingRect = resEvents_[num].seb[1].GetBoundingRect();
					g.PushClip(num5 + boundingRect[0] + 3, num6 + boundingRect[1] + 3, boundingRect[2] - 6,
						boundingRect[3] - 6);
					// Centres an isometric model from its cell counts minus one, 30 pixels across
					// and 15 down per cell. Example: 2 by 1 cells give num13 1 and num14 0, so x =
					// 120 + 15 - 30 = 105 and y = num4 + 3 - 15, since -15 / 4 truncates to -3.
					int num13 = data3.GetWidthNum() - 1;
					int num14 = data3.GetHeightNum() - 1;
					int num15 = (((0x78 - ((((-num13 + num14) * 30) / 2)) - 30)));
					int num16 = ((num4 - ((((-num13 - num14) * 15) / 4))) - 15);
					apdat_.DrawChipModel(g, data3, num15, num16, false, false);
					g.PopClip();
				}
			}

			else
			{
				// New-entry branch: the circuit map fits a box centred on num5 and num6, with its
				// top 5 pixels trimmed.
				var bgW = TYPE_DUMMY1;
				var bgH = TYPE_DEVELOPED_MACHINE;
				var bgX = num5 - (bgW/2);
				var bgY = num6 - (bgH/2);
				bgY += 5;
				bgH -= 5;
				Image img = imgCircuits_[0][0];
				var info = apdat_.mapInfo_[circuit_.course_][circuit_.stage_];
				if ((info != null) && (img != null))
				{
					// The scale is a percentage: each axis gives box size * 100 / map size
					// (info[3] wide, info[4] high), ClampMax combines the two and then 50, and the
					// drawn size is map size * ratio / 100, centred in the box. Nothing is drawn
					// when info or img is null.
					var ratio = AppData.ClampMax(((bgW*100)/info[3]), ((bgH*100)/info[4]));
					ratio = AppData.ClampMax(ratio, 50);
					var imgW = ((info[3]*ratio)/100);
					var imgH = ((info[4]*ratio)/100);
					g.DrawScaledImage(img, (bgX + (bgW/2)) - (imgW/2), (bgY + (bgH/2)) - (imgH/2), imgW, imgH,
						info[1], info[2], info[3], info[4]);
				}

				var listW = (int) apdat_.GetCircuitIconWidth(g, this.entry_, this.circuit_, true);
				apdat_.DrawCircuitIcon(g, bgX + (bgW/2) - (listW/2), num6 - 0x20, entry_, circuit_, true);
				if ((car_ != null) && (chara_ != null))
				{
					apdat_.DrawCar(g, (float) (bgX + (bgW/2)), (float) (num6 + 0x1f),
						new PaintCar(car_, 1, 0, 0, 0).SetLoop(loopCounter_),
						new PaintChara(chara_, -1, -1, 0, -1), 0, -1);
				}
			}
			resEvents_[num].DrawSeb(g, 60f, num2 + TYPE_COMPOSE_EXECUTE, 2,
				(this.loopCounter_%resEvents_[num].seb[2].GetMaxFrame()));
			resEvents_[num].DrawSeb(g, 180f, num2 + TYPE_COMPOSE_EXECUTE, 2,
				(this.loopCounter_%resEvents_[num].seb[2].GetMaxFrame()));
			// The message is clipped to the growing height num3, so it appears from the top down
			// as frame_ rises.
			g.SetClip(28f, num2 + TYPE_GIFT, 182f, num3);
			string text2 = null;
			if (type_ == TYPE_GETITEM)
			{
				if (list1_[0] == 0)
				{
					text2 = LT("可以开发新车种\n<co=3c64c8><0></co>了!!", apdat_.carData_[list1_[1]].name_);
				}
				else if (list1_[0] == 1)
				{
					text2 = LT("可是使用新驱动方式\n<co=3c64c8><0></co>了!!",
						apdat_.driveData_[list1_[1]].name_);
				}
				else if (list1_[0] == 2)
				{
					text2 = LT("获得了<0>部件\n<co=3c64c8><1></co>!!",
						parts_.GetData().GetPartsType().name_ + "\t" + parts_.GetName());
				}
				else if (list1_[0] == 3)
				{
					text2 = LT("认识了新的赞助商\n<co=3c64c8><0></co>!!", apdat_.sponsorData_[list1_[1]].name_);
				}

				else if (list1_[0] == 5)
				{
					text2 = LT("可以进行新训练\n<co=3c64c8><0></co>了!!", apdat_.trainingData_[list1_[1]].name_);
				}
				else if (list1_[0] == 4)
				{
					if (arg1_ == 0)
					{
						text2 = LT("可以建造新设施\n<co=3c64c8><0></co>了!!", apdat_.chipModels_[list1_[1]].name_);
					}
					else
					{
						text2 = LT("获得了设施\n<co=3c64c8><0></co>!!", apdat_.chipModels_[list1_[1]].name_);
					}
				}
			}
			else
			{
				text2 = LT("可以参加新的比赛\n<co=3c64c8><0></co>了!!", entry_.GetName(false));
			}

			TextLayout.Draw(g, text2, 28f, num2 + TYPE_GIFT, 182f, 44f,
				Graphics.GetColorOfRGB(0x25, 0x23, TYPE_SCRAP), 4, 0x22);
			g.ClearClip();
			// From the 17th draw on, resCom_ seb 4 is drawn below the text.
			if (frame_ >= 0x11)
			{
				apdat_.resCom_.seb[4].Draw(g, 203f, num2 + TYPE_BUILD_UPGRADE,
					apdat_.resCom_.img, -1);
			}

			GameView.AddTouch(4);
		}
		
		void TYPE_EVENT_Draw(Graphics g)
		{
			// Uses the same frame_ reveal as TYPE_GETITEM_Draw; only the top form draws and
			// advances it.
			if (!apdat_.IsTopForm(this))
			{
				return;
			}

			apdat_.DrawWindow(g, 0xc8, 170, 0, "活动", 0, 0);
			apdat_.DrawBox(g, 0x1a, 0x36, 0xd4, 0xc7);
			int num = eventIds_[page_];
			int num2 = 0x38;
			resEvents_[num].seb[0].DrawFrame(g, 0x1d, num2 + 2, resEvents_[num].img, 0, -1);
			frame_++;
			int num3 = frame_ * 3;
			if (num3 >= TYPE_EVOLUTION_GROUP)
			{
				num3 = TYPE_EVOLUTION_GROUP;
			}

			g.SetClip(28f, num2 + TYPE_GIFT, 182f, num3);
			TextLayout.Draw(g, eventTexts_[page_], 28f, num2 + TYPE_GIFT, 182f, 44f,
				Graphics.GetColorOfRGB(0x25, 0x23, TYPE_SCRAP), 4, 0x22);
			g.SetClip(30f, num2 + 2 + 1, 178f, 78f);
			// Event ids 0 and 1 animate the sprites of seb[1], each id with its own 25-entry table
			// of vertical offsets.
			if ((num == 0) || (num == 1))
			{
				int[] numArray;
				if (num == 0)
				{
					numArray = new int[25];
					numArray[0] = 10;
					numArray[1] = 9;
					numArray[2] = 8;
					numArray[3] = 7;
					numArray[4] = 6;
					numArray[5] = 5;
					numArray[6] = 4;
					numArray[7] = 3;
					numArray[8] = 2;
					numArray[9] = 1;
					numArray[16] = 1;
					numArray[17] = 2;
					numArray[18] = 3;
					numArray[19] = 4;
					numArray[20] = 4;
					numArray[21] = 3;
					numArray[22] = 2;
					numArray[23] = 1;
				}
				else
				{
					numArray = new int[25];
					numArray[2] = 1;
					numArray[3] = 1;
					numArray[4] = 2;
					numArray[5] = 2;
					numArray[6] = 3;
					numArray[7] = 4;
					numArray[8] = 4;
					numArray[9] = 5;
					numArray[10] = 5;
					numArray[11] = 6;
					numArray[12] = 6;
					numArray[13] = 7;
					numArray[14] = 7;
					numArray[15] = 6;
					numArray[16] = 5;
					numArray[17] = 4;
					numArray[18] = 3;
					numArray[19] = 2;
					numArray[20] = 1;
					numArray[21] = 1;
					numArray[22] = 1;
					numArray[23] = 2;
					numArray[24] = 3;
				}

				num3 = 0;
				// For each sprite, eventAnim_ / 2 picks the offset: a negative counter holds the
				// first entry until it counts up to 0, and a counter of 50 or more keeps the last
				// entry. Each counter rises by one per draw. Example: eventAnim_ 7 picks entry 3.
				while (num3 < eventAnim_.Length)
				{
					int num5 = numArray[0];
					if (eventAnim_[num3] >= 0)
					{
						if (numArray.Length > (eventAnim_[num3]/2))
						{
							num5 = numArray[eventAnim_[num3]/2];
						}
						else
						{
							num5 = numArray[numArray.Length - 1];
						}
					}

					// Sprite i is frame i of seb[1], placed TYPE_DEVCAR_GROUP pixels apart from
					// TYPE_SPONSOR_INTRODUCTION.
					resEvents_[num].seb[1].DrawFrame(g, (float) (TYPE_SPONSOR_INTRODUCTION + (num3*TYPE_DEVCAR_GROUP)),
						num2 + TYPE_EQUIP_PARTS + num5, resEvents_[num].img, num3, -1);
					eventAnim_[num3]++;
					num3++;
				}

				resEvents_[num].DrawSeb(g, 45f, num2 + TYPE_COMPOSE_EXECUTE, 2,
					(this.loopCounter_%resEvents_[num].seb[2].GetMaxFrame()));
				resEvents_[num].DrawSeb(g, 195f, num2 + TYPE_COMPOSE_EXECUTE, 2,
					(this.loopCounter_%resEvents_[num].seb[2].GetMaxFrame()));
			}
			g.ClearClip();
			if (frame_ >= 0x11)
			{
				apdat_.resCom_.seb[4].Draw(g, 203f, num2 + TYPE_BUILD_UPGRADE,
					apdat_.resCom_.img, -1);
			}

			GameView.AddTouch(4);
		}
		
		void TYPE_TALK_Draw(Graphics g)
		{
			// humanCharaIndex_ selects the speaker. Save slot 100 picks the talk window (0) or the
			// letter window (1); any other value draws neither, and only the touch is registered.
			Character data = apdat_.characters_[humanCharaIndex_];
			if (apdat_.save_.ints[100] == 0)
			{
				apdat_.DrawWindow(g, 0xcc, 0x84, 0, "对话窗口", 0, 0);
				apdat_.DrawBox(g, 0x1a, 0x51, 0xd5, 0x9e);
				apdat_.resCom_.seb[3].Draw(g, 166f, 156f, apdat_.resCom_.img, -1);
				textLay_.Draw(g, 36f, 90f);
				if (textLay_.IsEnd())
				{
					apdat_.resCom_.seb[4].Draw(g, 201f, 151f, apdat_.resCom_.img, -1);
				}

				g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
				g.DrawString(data.name_, 104f, 166f, 2);
				// The body resource is 1 by default, 8 when the character passes Check(8), and
				// 0x3a when it passes Check(0x800); the later check wins.
				int resIdx = 1;
				int charaFrame = loopCounter_;
				if (data.Check(8))
				{
					resIdx = 8;
				}

				if (data.Check(0x800))
				{
					resIdx = 0x3a;
				}

				// Characters with a talk_ value draw a resident sprite instead of a body, animated
				// by loopCounter_ modulo that sprite's frame count.
				if (data.talk_ == -1)
				{
					apdat_.DrawChara(g, 186f, 179f, resIdx, apdat_.GetBodyFrame(resIdx, charaFrame), data,
						0, -1);
				}

				else
				{
					apdat_.DrawResident(g, 186f, 179f, 0,
						(this.loopCounter_)%apdat_.resResident_.seb[0].GetMaxFrame(), data.talk_);
				}
			}

			else if (apdat_.save_.ints[100] == 1)
			{
				apdat_.DrawWindow(g, 0xcc, 0x84, 0, "信件窗口", 0, 0);
				apdat_.DrawBox(g, 0x1a, 0x51, 0xd5, 0x9e);
				apdat_.resCom_.seb[3].Draw(g, 166f, 156f, apdat_.resCom_.img, -1);
				int y = TYPE_GIFT;
				int i;
				// Draws up to 10 ruled lines under the text rows, each one pixel below a line's
				// height plus i line steps, stopping before y + TYPE_DEVELOPED_PARTS.
				for (i = 0; i < 10; i++)
				{
					int num5 = ((y + textLay_.GetLineHeight()) + 1) + (textLay_.GetLineStep()*i);
					if (num5 >= (y + TYPE_DEVELOPED_PARTS))
					{
						break;
					}

					g.SetColor(200, 200, 200);
					g.DrawLine(35f, num5, 205f, num5, 1f);
				}

				textLay_.Draw(g, 36f, y);
				if (textLay_.IsEnd())
				{
					apdat_.resCom_.seb[4].Draw(g, 201f, 151f, apdat_.resCom_.img, -1);
				}

				g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
				// The sender is organization_ when it is non-empty, otherwise the character's name
				// with a 20-pixel portrait before it; the whole From line is centred on x 100
				// using its measured width.
				bool flag = data.organization_.Length > 0;
				string text = "From:";
				string str2 = flag ? data.organization_ : data.name_;
				int num3 = g.StringWidth(text) + g.StringWidth(str2);
				if (!flag)
				{
					num3 += 20;
				}

				int x = 100 - (num3/2);
				y = TYPE_KIYAKU;
				g.DrawString(text, x, y);
				x += g.StringWidth(text);
				if (!flag)
				{
					if (data.talk_ == -1)
					{
						apdat_.DrawChara(g, x + 10, y + 12, 0, 3, data, 0, -1);
					}
					else
					{
						apdat_.DrawResident(g, x + 10, y + 12, 1, 3, data.talk_);
					}

					x += 20;
				}

				g.DrawString(str2, x, y);
				// The letter window always shows resident 0xa9 at the right, whoever the sender
				// is.
				apdat_.DrawResident(g, 186f, 179f, 0,
					(this.loopCounter_)%apdat_.resResident_.seb[0].GetMaxFrame(), 0xa9);
			}

			GameView.AddTouch(2);
		}
		
		void TYPE_SAVE_MENU_Draw(Graphics g)
		{
			// This and the other submenu draws below share one body: DrawMenu with 1, then the
			// same touch registration.
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_TALENT_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_MACINE_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_SYSTEM_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_INFO_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_MEMBER_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_GRANDPRIX_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_OFFICE_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_RACE_MENU_Draw(Graphics g)
		{
			DrawMenu(g, 1);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
		
		void TYPE_MAIN_MENU_Draw(Graphics g)
		{
			// Scheduled entries are listed only when this is the top form; the menu below is drawn
			// in either case.
			if (apdat_.IsTopForm(this))
			{
				var index = 0;
				var num2 = view_.GetSideSoftWidth();
				var num3 = AppData.ClampMin(view_.GetGameWidth(), 240 + (num2*2));
				if (pad_.GetMode() == 2)
				{
					index += num2;
				}

				var num4 = num3 - (num2*2);
				var num5 = apdat_.resGame_.seb[0x21].GetSprite(0, 0)[4];
				// Save slots 0x16 and 0x17 hold up to two entry ids, with -1 for an empty slot;
				// slot 23 also decides whether TYPE_MAIN_MENU_Init adds menu 15.
				int[] numArray = new int[] {apdat_.save_.ints[0x16], apdat_.save_.ints[0x17]};
				var num7 = 0;
				for (var j = 0; j < numArray.Length; j++)
				{
					if (numArray[j] == -1)
					{
						continue;
					}

					var data2 = apdat_.entryData_[numArray[j]];
					var x = 1 - this.x_;
					// Rows stack upward by 21 pixels per shown entry from near the bottom of the
					// game area, shifted by x_ and y_.
					var y = (view_.GetGameHeight() - TYPE_GARAGE) - (num7*0x15) - y_;
					g.PushFont(11);
					g.SetColor(Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
					// Type 1 entries also show the round as nextCircuit_ + 1 over the circuit
					// count, e.g. R2/5 when nextCircuit_ is 1 of 5 circuits.
					if (data2.type_ == 1)
					{
						apdat_.resGame_.seb[0x21].Draw(g, x, (y - 4), apdat_.resGame_.img, -1);
						g.DrawString("R" + (data2.nextCircuit_ + 1) + "/" + data2.circuits_.Length,
							x + 8, y);
						g.DrawString(data2.GetName(false), x + TYPE_ENTRY_RACE, y);
					}
					else
					{
						apdat_.resGame_.seb[0x21].Draw(g, x, (y - 4), apdat_.resGame_.img, -1);
						g.DrawString(data2.GetName(false), x + 8, y);
					}

					// Time left is element [4] of the next circuit minus the time since
					// lastRaceTime_, both in GetTimeMillis units and never below 0. Example: 60000
					// with 15000 elapsed leaves 45000.
					var num10 = AppData.ClampMin(
						(data2.circuits_[data2.nextCircuit_][4] -
						 ((AppData.GetTimeMillis() - data2.lastRaceTime_))), (long)0);
					g.DrawString(LT("<0>后", AppData.GetTimeTextUnit(num10, true, 1, false, ' ')),
						x + TYPE_FRIEND_GIFT, y, 4);
					g.PopFont();
					num7++;
				}
			}

			DrawMenu(g, 0, this.mode_ == 0);
			GameView.AddTouch(4, 0x16, TouchOption.Create(2));
		}
	}
}
