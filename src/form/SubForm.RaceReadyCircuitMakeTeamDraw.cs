/*
 * Draws three sub-form windows: the pre-race lineup, the circuit information card and the two-step
 * team and owner registration screen. Each method calls DrawWindow and then lays out content from
 * the returned array. In that array win[9] and win[7] serve as the left and right x edges, and
 * win[6] and win[8] as the top and bottom y edges. The methods only read form state such as
 * qlist1_, list1_, mode_, value1_ and select_; the matching Update methods change it. While
 * drawing, each method registers touch areas with GameView.AddTouch and gives each one an id for
 * that area.
 */
using java.lang;
using java.util;
using kairo.unity.ui;
using data;
using game;
using game.paint;
using kairo.unity.surface;
using main;


namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Draws the lineup window. It has an upper box with one block per qlist1_ row and a
		/// 24-pixel lower box for the fuel cost. Each qlist1_ row is a pair: [0] is a group index
		/// and [1] is a garage car id, and -1 in either means the slot is empty.
		/// </summary>
		private void TYPE_RACE_READY_Draw(Graphics g)
		{
			EntryData entry = entry_;
			CircuitData circuit = circuit_;
			TeamData playerTeam = apdat_.teamData_[0];
			// The height grows with the row count: a per-row block, the 24-pixel fuel box, and a
			// 5-pixel gap between rows but not after the last. With two rows this is
			// TYPE_TUNEUPD_MACHINE + 2*TYPE_ENTRY_MENU + 24 + 5.
			int windowHeight = TYPE_TUNEUPD_MACHINE + qlist1_.Length * TYPE_ENTRY_MENU + 24 + (qlist1_.Length - 1) * 5;
			string title = circuit.name_;
			// For entry type 1 the round number (nextCircuit_ + 1) and the circuit name are passed
			// tab-separated to fill the <0> and <1> placeholders. The last circuit of the series
			// uses a different format. Other entry types show the entry's own name.
			if (entry_.type_ == 1) {
				if (entry.nextCircuit_ == entry.circuits_.Length - 1) {
					title = LT("", title);
				} else {
					title = LT("第<0>战 <1>", entry.nextCircuit_ + 1 + "\t" + title);
				}
			} else {
				title = entry_.GetName(false);
			}
			// Only the default caption has a <0> placeholder, which is filled with the title when
			// the window is drawn. The other two types show a fixed caption.
			string caption = "出发前往<0>";
			if (type_ == 111) {
				caption = "登录出场者";
			}
			if (type_ == TYPE_RACE_READY_RETRY) {
				caption = "重新开始比赛";
			}
			int offsetY = 0;
			int[] win = DrawWindow(g, 218, windowHeight + offsetY, LT(caption, title), 8, 24, 21 + offsetY, 0);
			int upperTop = win[6];
			// The window is split 24 pixels above its bottom edge. win[8] is then narrowed to the
			// upper box. Later, the top and bottom are switched to the lower box before the fuel
			// footer is drawn.
			int upperBottom = win[8] - 24;
			int lowerTop = upperBottom;
			int lowerBottom = win[8];
			apdat_.DrawBox(g, win[9], upperTop, win[7], upperBottom);
			apdat_.DrawBox(g, win[9], lowerTop, win[7], lowerBottom);
			win[8] = upperBottom;
			int left = win[9] + 10;
			int y = GetBoxHeaderY(win[6]);
			int specLeft = left + TYPE_OFFER;
			// Four column headers: three car spec names and the road column. They are spread
			// evenly across the area right of specLeft, and each row's values use the same
			// division.
			string[] headers = new string[] {
				CarData.SPECKNAMES[1],
				CarData.SPECKNAMES[2],
				CarData.SPECKNAMES[3],
				"路面",
			};
			Font font = g.GetFont(null);
			int fontSize = font.GetSize();
			for (int col = 0; col < headers.Length; col++) {
				int[] area = apdat_.GetEvenlyDivisionArea(specLeft + 5, win[7] + 3, 0, col, headers.Length, true);
				g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
				g.DrawString(headers[col], area[0] + (area[1] - area[0]) / 2, y, 2);
			}
			int top = list1_[0];
			// list1_[1] is the cursor, encoded as row*2 + slot (slot 0 is the driver, slot 1 is
			// the car). The value qlist1_.Length*2 stands for the start command.
			int cursor = list1_[1];
			y = win[6] + 6;
			int[] command;
			bool balloonShown = false;
			for (int row = 0; row < qlist1_.Length; row++) {
				Group group = null;
				Car car = null;
				// A -1 entry leaves group or car null, and each drawing branch below checks for
				// that.
				if (qlist1_[row][0] != -1) {
					group = apdat_.groups_[qlist1_[row][0]];
				}
				if (qlist1_[row][1] != -1) {
					car = apdat_.SearchGarage(qlist1_[row][1]);
				}
				int driverId = -1;
				if (group != null) {
					driverId = group.GetDriverId();
				}
				int centerX = left + (specLeft - 5 - left) / 2;
				if (car != null) {
					PaintChara chara;
					chara = new PaintChara();
					// Without a driver, an empty PaintChara is used, so the car is drawn with no
					// character in it.
					if (driverId != -1) {
						chara = new PaintChara(apdat_.characters_[driverId], -1, -1, 0, -1);
					}
					int carX = centerX - 1;
					int carY = y + 32 + 10;
					int nitroX = win[9] + 6 + 1;
					apdat_.DrawDuraCircle(g, carX, carY, car.durability_, car.GetSpeck(0, true, true), 1f);
					int nitroRight = DrawNitroButton(g, nitroX - 10, y + 1 - 1, car);
					// The refill balloon appears at most once per frame, over the first car whose
					// nitro is below its maximum. It needs the TYPE_USE_TOOL save flag set to 1
					// and some nitro in stock. Subtracting loopCounter_/4 % 2 makes it bob by one
					// pixel every 4 frames.
					if (apdat_.save_.ints[TYPE_USE_TOOL] == 1 && !balloonShown && apdat_.GetNitro() > 0 && car.nitro_ < car.GetNitroMax()) {
						Balloon balloon = new Balloon("点击补充", -15972869);
						balloon.Draw(g, nitroX - 10 + (nitroRight - (nitroX - 10)) / 2 - 2, y - loopCounter_ / 4 % 2);
						balloonShown = true;
					}
					if (apdat_.Check(1048576)) {
						apdat_.DrawCarKers(g, specLeft - 18, y - 1, car, car.kers_, 0f, 0, 0.47f, 0);
					}
					apdat_.DrawCar(g, carX, carY, new PaintCar(car, 4, 0, 0, 0).SetLoop(loopCounter_), chara, 0, -1);
					// The estimate overlay is skipped on touch views.
					if (!view_.IsTouch()) {
						DrawEntryEstimate(g, carX, carY - 25, entry, team_, group, car, true, true);
					}
					int fuelY = y + TYPE_OFFER;
					// Type 111 passes -1 as the circuit index to GetFuelCost. Other types use the
					// entry's next circuit.
					int circuitIndex = type_ == 111 ? -1 : entry.nextCircuit_;
					int fuelCost = entry.GetFuelCost(circuitIndex, car);
					apdat_.DrawNumFuel(g, fuelCost, specLeft - 5, fuelY, TYPE_DEVELOPED_PARTS);
				} else {
					if (driverId != -1) {
						apdat_.DrawChara(g, centerX, y + TYPE_EMPROY_GROUP + 8, 1, apdat_.GetBodyFrame(1, loopCounter_), apdat_.characters_[driverId], 8, -1);
					}
				}
				// Adds a touch area over the car cell. The row index is ORed into the id, so each
				// row gets a distinct id.
				surface.GameView.AddTouch(g, 3, left - 7, y + 15, specLeft - left + 5, TYPE_TRAINING, 1376256 | row, TouchOption.Create(2048).Keys(Key.PLUS).Margin(5, 5, 5, 5));
				// A row with neither car nor driver shows a placeholder naming its 1-based start
				// position instead of spec values.
				if (car == null && driverId == -1) {
					g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
					g.DrawString(LT("<0>台的出场位置", row + 1), specLeft + (win[7] - specLeft) / 2, y, 2);
				} else {
					// Spec ids 1 to 3 match the first three headers. The road column reads spec 22
					// + road index, so road 2 reads spec 24. That value is shown as a rank icon
					// from GetCompatiRank rather than as a number.
					int[] speckIds = new int[] {
						1,
						2,
						3,
						22 + entry.GetRoad(-1)
					};
					if (car != null) {
						for (int spec = 0; spec < headers.Length; spec++) {
							int[] specArea = apdat_.GetEvenlyDivisionArea(specLeft + 5, win[7] + 3, 0, spec, speckIds.Length, true);
							if (spec <= 2) {
								apdat_.DrawNumImage(g, 23, car.GetSpeck(speckIds[spec], true, true), specArea[0] + (specArea[1] - specArea[0]) / 2, y, 0, 2);
							} else {
								int rank = apdat_.GetCompatiRank(car.GetSpeck(speckIds[spec], true, true));
								apdat_.resCom_.DrawSeb(g, specArea[0] + (specArea[1] - specArea[0]) / 2 - 7, y - 3, TYPE_MACINE_MENU, rank);
							}
						}
					}
				}
				// Moves past the spec line and draws a divider 5 pixels above the new y, between
				// the spec values and the two slot bars.
				y += 20;
				g.SetColor(Graphics.GetColorOfRGB(TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT));
				g.DrawLine(specLeft, y - 5, win[7] - 3, y - 5, 1);
				y += 2;
				centerX = specLeft + 5 + 24 - 5;
				centerX += (win[7] - 5 - centerX) / 2;
				// Two bars per row: slot 0 shows the driver (group) and slot 1 the car. Each bar
				// is 20 pixels tall.
				for (int slot = 0; slot < 2; slot++) {
					bool isCursor = cursor / 2 == row && cursor % 2 == slot;
					string label = string.Empty;
					bool hasLabel = false;
					if (qlist1_[row][slot] != -1) {
						if (slot == 0 && group != null) {
							label = group.GetDriver().name_;
							hasLabel = true;
						} else if (slot == 1 && car != null) {
							label = car.name_;
							hasLabel = true;
						}
					}
					// Because + binds tighter than |, the low bits hold slot + row*2, the same
					// numbering as the cursor. For example, row 1 slot 0 gives 2.
					int touchId = 786432 | (0 | slot + row * 2);
					int slotX = specLeft + 10;
					int slotY = y;
					int slotWidth = win[7] - 10 - slotX;
					int slotHeight = 18;
					// The driver bar is drawn 2 pixels higher and the car bar 1 pixel higher than
					// y.
					if (slot == 0) {
						slotY -= 2;
					} else {
						slotY -= 1;
					}
					apdat_.DrawSeb3Piece(g, apdat_.resCom_, slotX, slotY, 180, slot * 3, slotWidth, 0);
					int textX = slotX + 5;
					if (slot == 0 && group != null) {
						apdat_.DrawChara(g, textX + 8, slotY + 16, 0, 2, group.GetDriver(), 0, -1);
					} else {
						if (slot == 1 && car != null) {
							apdat_.DrawIcon(g, textX, slotY, car, true);
						}
					}
					textX += 20;
					g.SetColor(30, 30, 30);
					if (hasLabel) {
						g.DrawText(label, textX, slotY + 3, slotX + slotWidth - 2 - textX, 0);
					}
					// The touch area starts 20 pixels right of the bar, leaving the icon column
					// out of it.
					surface.GameView.AddTouch(g, 2, slotX + 20, slotY, slotWidth - 20, slotHeight, touchId);
					if (qlist1_[row][slot] == -1) {
						g.SetColor(Graphics.GetColorOfRGB(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT));
					} else {
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					}
					y += 20;
				}
				g.SetColor(Graphics.GetColorOfRGB(TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT));
				g.DrawLine(win[9] + 2, y, win[7] - 3, y, 1);
				// The 5-pixel gap is skipped after the last row, matching the (Length - 1) * 5 in
				// the height formula.
				if (row != qlist1_.Length - 1) {
					y += 5;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT, TYPE_FRIENDAUB_EDIT));
			// Vertical divider between the car column and the spec/slot column, running from the
			// box top to the last row's bottom.
			g.DrawLine(specLeft, win[6] + 2, specLeft, y, 1);
			win[6] = lowerTop;
			win[8] = lowerBottom;
			y = win[6] + 6;
			apdat_.resGame_.DrawSeb(g, win[9] + 10, y - 2, TYPE_TUNEUP_GROUP);
			string costLabel = "消耗";
			int nextCircuit = entry.nextCircuit_;
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(costLabel, win[9] + 25, y);
			// Both the needed and the held fuel turn red when stock is below the cost. The values
			// are right-aligned (anchor 4): the held part " / n" ends at the right edge, and the
			// needed amount ends where that text starts, found by subtracting its width.
			int fuelNeeded = GetEntryFuelCost();
			string fuelText = " / " + CarData.GetSpeckText(7, apdat_.GetFuel(), true, true);
			g.SetColor(0, 0, 255);
			if (apdat_.GetFuel() < fuelNeeded) {
				g.SetColor(255, 0, 0);
			}
			g.DrawString(fuelText, win[7] - 10, y, 4);
			g.SetColor(30, 30, 30);
			if (apdat_.GetFuel() < fuelNeeded) {
				g.SetColor(255, 0, 0);
			}
			g.DrawString(Comma(fuelNeeded), win[7] - 10 - g.StringWidth(fuelText), y, 4);
			// When fuel is short, a resident character is drawn with its own touch id. While it is
			// pressed it is tinted through a pushed blend mode; otherwise a speech bubble is drawn
			// above it.
			if (apdat_.GetFuel() < GetEntryFuelCost()) {
				int residentX = win[9] + 7;
				int residentY = y + 17;
				int residentTouch = 1310720;
				bool touched = view_.CheckTouch(3, residentTouch);
				if (touched) {
					g.PushBlendMode(1, 255, 255, 255, TYPE_MATCHRACE_RESULT);
				}
				apdat_.DrawResident(g, residentX, residentY, 1, 1, apdat_.characters_[0]);
				if (touched) {
					g.PopBlendMode();
				}
				surface.GameView.AddTouch(g, 3, residentX - 10, residentY - 20, 20, 20, residentTouch, TouchOption.Create().Keys(Key.SELECT).Margin(15, 15, 15, 15));
				if (!touched) {
					int bubbleX = residentX;
					int bubbleY = residentY - 16 - loopCounter_ / 10 % 2;
					// The bubble is drawn at 0.67 scale. The bubble position goes by reference
					// into BeginLocalCoordination, and the pushes are undone in reverse order:
					// EndLocalCoordination, then PopMatrix.
					g.PushMatrix(Matrix.Scale(0.67f, 0.67f, 0f, 0f));
					g.BeginLocalCoordination(ref bubbleX, ref bubbleY);
					string tapText = LT("点击我");
					int tapWidth = g.StringWidth(tapText);
					apdat_.DrawFukidashiWindow(g, bubbleX, bubbleY, tapWidth - 2, true);
					bubbleX -= tapWidth / 2;
					bubbleY -= 15;
					// A pale copy drawn 1 pixel lower acts as a shadow under the coloured text.
					g.SetColor(208, 214, 192);
					g.DrawString(tapText, bubbleX, bubbleY + 1);
					g.SetColor(255, TYPE_PAINT, TYPE_SALE_CAR);
					g.DrawString(tapText, bubbleX, bubbleY);
					g.EndLocalCoordination();
					g.PopMatrix();
				}
			}
			y = GetBoxFooterY(win[8]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			// The start command is greyed unless at least one row has both a driver and a car. Its
			// touch id uses qlist1_.Length*2, the cursor value just past the last slot.
			bool ready = false;
			for (int n = 0; n < qlist1_.Length; n++) {
				if (qlist1_[n][0] != -1 && qlist1_[n][1] != -1) {
					ready = true;
				}
			}
			if (!ready) {
				g.SetColor(Graphics.GetColorOfRGB(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT));
			}
			if (type_ == TYPE_RACE_READY_RETRY) {
				command = DrawCommand(g, "重新开始比赛", TYPE_PARTS_INFO, y + offsetY, 2, true, 10, false);
				surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 851968 | qlist1_.Length * 2);
			} else {
				if (type_ == TYPE_RACE_READY) {
					command = DrawCommand(g, "出发", TYPE_PARTS_INFO, y + offsetY, 2, true, 10, false);
					surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 851968 | qlist1_.Length * 2);
				} else {
					command = DrawCommand(g, "出发", TYPE_PARTS_INFO, y + offsetY, 2, true, 10, false);
					surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 851968 | qlist1_.Length * 2);
				}
			}
		}
		
		/// <summary>
		/// Draws the circuit information card: the circuit icon and name, a course chart, and rows
		/// for prize, best time, time zone, weather, temperature and road. Distance and lap count
		/// go in a second column on the right.
		/// </summary>
		private void TYPE_CIRCUIT_INFO_Draw(Graphics g)
		{
			EntryData entry = entry_;
			int[] param = entry.GetCircuitParam(-1);
			CircuitData circuit = circuit_;
			int stage = circuit.stage_;
			string title = string.Empty;
			// Series entries (type 1) add a round label after the entry name: a fixed final-round
			// word on the last circuit, otherwise round and total count tab-separated.
			if (entry.type_ != 1) {
				title = entry.GetName(false);
			} else {
				title = entry.GetName(false) + " ";
				if (entry.type_ == 1) {
					if (entry.nextCircuit_ == entry.circuits_.Length - 1) {
						title += "最终战";
					} else {
						title += LT("<0>战", entry.nextCircuit_ + 1 + "\t" + entry.circuits_.Length);
					}
				}
			}
			int[] win = DrawWindow(g, 218, 176, title, 8, 24, 21, 4);
			int iconX = win[9] + 10;
			int y = GetBoxHeaderY(win[6]);
			int nameWidth = g.StringWidth(circuit.name_) + 20;
			// Centres the icon-plus-name group on x = TYPE_PARTS_INFO. The icon starts half the
			// name width (plus 20) to the left, and the name starts 20 pixels after the icon.
			iconX = TYPE_PARTS_INFO - nameWidth / 2;
			apdat_.DrawCircuitIcon(g, iconX, y + 2, entry, circuit, false);
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString(circuit.name_, iconX + 20, y);
			y = win[6] + 12;
			int chartWidth = TYPE_GIFT;
			int chartHeight = TYPE_MEMBER;
			int x = win[7] - 10 - chartWidth;
			int chartY = win[6] + 13;
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.DrawRect(x, chartY, chartWidth - 1, chartHeight - 1);
			// The chart is clipped to the inside of its 1-pixel frame.
			g.SetClip(x + 1, chartY + 1, chartWidth - 2, chartHeight - 2);
			Image chart = circuit.GetChart(true);
			int[] map = apdat_.mapInfo_[circuit.course_][stage];
			if (map != null && chart != null) {
				// map[1..4] give the chart's source x, y, width and height. The scale comes from
				// ClampMin over the two source-to-frame ratios and is capped at 0.5. The +0.1f
				// stops float error from truncating a size one pixel short; for example a
				// 200-pixel source at 0.5 gives 100.
				float scale = AppData.ClampMin((float)map[3] / chartWidth, (float)map[4] / chartHeight);
				if (scale > 0.5f) {
					scale = 0.5f;
				}
				int drawWidth = (int)(map[3] * scale + 0.1f);
				int drawHeight = (int)(map[4] * scale + 0.1f);
				g.DrawScaledImage(chart, x + chartWidth / 2 - drawWidth / 2, chartY + chartHeight / 2 - drawHeight / 2, drawWidth, drawHeight, map[1], map[2], map[3], map[4]);
			}
			g.ClearClip();
			g.PushFont(10);
			// x becomes the right-aligned value edge for the left column. Each label/value row is
			// 16 pixels below the last.
			x = x - 10;
			int prize = entry.GetPrize(0);
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("奖金", win[9] + 10, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(YEN(prize), x, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("BEST", win[9] + 10, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(apdat_.GetTimeString(circuit.bestTime_), x, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("小时", win[9] + 10, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(EntryData.TIMEZONENAMES[entry.GetTimeZone(-1)], x, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("天候", win[9] + 10, y);
			int weatherIcon = EntryData.WEATHERICONS[entry.GetWeather(-1)];
			// A weather icon value of -1 means no icon; only the name is drawn.
			if (weatherIcon != -1) {
				g.PushMatrix(Matrix.ScaleTemporary(0.78f, 0.78f, 0f, 0f));
				apdat_.resCom_.DrawSeb(g, win[9] + TYPE_RESEARCH_GROUP, y - 1, TYPE_STATUS_HINT, weatherIcon);
				g.PopMatrix();
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(EntryData.WEATHER_NAMES[entry.GetWeather(-1)], x, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("气温", win[9] + 10, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			int tempLevel = EntryData.GetTemperaturesLevel(entry.GetTemperature(-1));
			// Temperature level -1 is drawn blue, level 1 red-orange, and anything else in the
			// default dark colour.
			if (tempLevel == -1) {
				g.SetColor(0, TYPE_MATCHRACE_RESULT, 255);
			}
			if (tempLevel == 1) {
				g.SetColor(255, 64, 0);
			}
			g.DrawString(entry.GetTemperature(-1) + "℃", x, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("路面", win[9] + 10, y);
			g.PushMatrix(Matrix.ScaleTemporary(0.78f, 0.78f, 0f, 0f));
			apdat_.resCom_.DrawSeb(g, win[9] + TYPE_RESEARCH_GROUP, y - 1, TYPE_ANALYSIS_GROUP, entry.GetRoad(-1));
			g.PopMatrix();
			// When the weather value is 0, the circuit's stageRoads_ value for the current road is
			// drawn as a small number over the road icon, but only if it is at most
			// TYPE_COMPOSE_EXECUTE.
			if (entry.GetWeather(-1) == 0) {
				int stageRoad = circuit.stageRoads_[entry.GetRoad(-1)];
				if (stageRoad <= TYPE_COMPOSE_EXECUTE) {
					g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
					apdat_.DrawNumImage(g, TYPE_MATCHRACE_ENTRY, string.Empty, stageRoad, ";", win[9] + TYPE_RESEARCH_GROUP + 5, y - 1 + 9, 0, 2);
					g.PopMatrix();
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(AppData.ROADNAMES[entry.GetRoad(-1)], x, y, 4);
			// The second column starts back at the earlier x and one row up. Distance therefore
			// shares the temperature row and laps the road row, with values right-aligned at
			// win[7] - 10.
			x = x + 10;
			y = y - 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("距离", x, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(circuit.GetCourseKm(1, 1) + "Km", win[7] - 10, y, 4);
			y += 16;
			g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
			g.DrawString("绕圈数", x, y);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			// param[5] from GetCircuitParam is shown as the lap count.
			g.DrawString(param[5] + "圈", win[7] - 10, y, 4);
			g.PopFont();
			y = GetBoxFooterY(win[8]);
			DrawCommand(g, "关闭", TYPE_PARTS_INFO, y, 2, true, 10, false);
			surface.GameView.AddTouch(2);
		}
		
		/// <summary>
		/// Draws the registration window in two modes. Mode 0 sets the team name and colour with a
		/// car preview. Mode 1 sets the owner's gender, face and career, using a taller window.
		/// </summary>
		private void TYPE_MAKE_TEAM_Draw(Graphics g)
		{
			int width = 202;
			int height = TYPE_MARKET_RIREKI;
			if (mode_ == 1) {
				height = 220;
			}
			int margin = 8;
			string caption, label;
			if (mode_ == 0) {
				caption = "登录赛车队伍";
			} else {
				caption = "登录队伍所有者";
			}
			int[] win = DrawWindow(g, width, height, caption, 8, margin, 21, 4);
			int left = win[9] + 10;
			int y = GetBoxHeaderY(win[6]);
			int fieldX, fieldY;
			bool touched;
			float scale;
			if (mode_ == 0) {
				int nameId = 0;
				int colorId = 1;
				int nextId = 2;
				int spareId = 3;
				y = win[6] + 12;
				apdat_.resTitle_.DrawSebAnchor(g, 120f, win[6] + 5, 10, 0, 2);
				// value1_ selects the Human in ary1_ for the preview car. The same value also
				// indexes TEAMCOLOR_NAME below.
				Human human = (Human)ary1_.ElementAt(value1_);
				CarData carData = human.GetCarData();
				apdat_.DrawCar(g, win[7] - TYPE_TUNEUPD_MACHINE, win[8] - TYPE_GROUPINFO, human, 4, 0);
				// While the field is pressed it is drawn through a blend mode. Otherwise a cursor
				// sprite alternates between frames 1 and 2 every 10 frames.
				touched = view_.CheckTouch(3, 131072 | nameId);
				scale = 0.5f;
				fieldY = win[6] + 25;
				if (touched) {
					g.PushBlendMode(1, 255, 255, 255, TYPE_MATCHRACE_RESULT);
				}
				apdat_.resTitle_.DrawSebAnchor(g, 120f, fieldY, 11, 0, 34);
				if (touched) {
					g.PopBlendMode();
				}
				// An empty team name shows the placeholder label in the accent colour instead.
				if (text_.Length == 0) {
					g.SetColor(TYPE_OFFER, 100, 200);
					g.DrawString("队伍名", 120, fieldY, 34);
				} else {
					g.SetColor(0, 0, 0);
					g.DrawString(text_, 120, fieldY, 34);
				}
				g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
				if (!touched) {
					apdat_.resTitle_.DrawSebAnchor(g, 120f, fieldY - 0.5f, 11, 1 + ((loopCounter_ / 10 % 2)), 34);
				}
				g.PopMatrix();
				surface.GameView.AddTouch(g, 3, TYPE_TUNEUPD_MACHINE, fieldY - 10, 100, 20, 131072 | nameId, TouchOption.Create(1024));
				touched = view_.CheckTouch(3, 131072 | colorId);
				// The colour button grows from 0.5 to 0.55 scale while pressed.
				scale = touched ? 0.55f : 0.5f;
				fieldX = win[9] + 35;
				fieldY = win[8] - 22;
				g.PushFont(8);
				g.SetColor(TYPE_OFFER, 100, 200);
				g.DrawStringBold("队伍颜色", fieldX, fieldY - 20, Graphics.GetColorOfRGB(255, 255, 255), 34);
				g.PopFont();
				g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
				apdat_.resTitle_.DrawSebAnchor(g, fieldX, fieldY, 13, 0, 34);
				g.PushFont(24);
				g.SetColor(0, 0, 0);
				g.DrawString(AppData.TEAMCOLOR_NAME[value1_], fieldX, fieldY, 34);
				g.PopFont();
				apdat_.resTitle_.DrawSebAnchor(g, fieldX, fieldY, 13, 1 + ((touched ? 0 : loopCounter_ / 10 % 2)), 34);
				g.PopMatrix();
				surface.GameView.AddTouch(g, 3, fieldX - 25, fieldY - 10, 50, 20, 131072 | colorId, TouchOption.Create(1024));
				y = GetBoxFooterY(win[8]);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// Highlighted when select_ is 2, the index the update method uses for the continue
				// item.
				int[] command = DrawCommand(g, "继续 >>", TYPE_PARTS_INFO, y, 2, select_ == nextId, 1, select_ == nextId);
				surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 131072 | nextId, TouchOption.Create(258));
			} else {
				if (mode_ == 1) {
					int genderId = 0;
					int faceId = 1;
					int careerId = 2;
					int startId = 3;
					int spareId = 4;
					y = win[6] + 14;
					apdat_.resTitle_.DrawSebAnchor(g, 120f, win[6] + 5, 10, 1, 2);
					// The owner's head is recomputed every frame from the current gender and that
					// gender's face index in list2_. This keeps the drawn owner in step with the
					// pickers.
					owner_.head_ = OWNER_HEADS[owner_.gender_][list2_[owner_.gender_]];
					apdat_.DrawOwner(g, win[9] + TYPE_GROUPINFO, win[6] + TYPE_MEMBER_MENU, 27, apdat_.GetBodyFrame(27, loopCounter_), owner_);
					// Two pickers sit 50 pixels apart: side 0 is gender and side 1 is face. The
					// face is shown 1-based, so face index 0 appears as "1".
					for (int side = 0; side < 2; side++) {
						int touchId = side == 0 ? genderId : faceId;
						int x = win[9] + TYPE_PAWN_SHOP + side * 50;
						int selectY = win[6] + TYPE_TRAINING;
						touched = view_.CheckTouch(3, 131072 | touchId);
						scale = touched ? 0.55f : 0.5f;
						g.PushFont(10);
						label = side == 0 ? "性别" : "脸";
						g.SetColor(TYPE_OFFER, 100, 200);
						g.DrawStringBold(label, x, selectY - 20, Graphics.GetColorOfRGB(255, 255, 255), 34);
						g.PopFont();
						g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
						g.PushFont(24);
						apdat_.resTitle_.DrawSebAnchor(g, x, selectY, 12, 0, 34);
						label = side == 0 ? data.Character.GENDERNAMES[owner_.gender_] : string.Empty + (list2_[owner_.gender_] + 1);
						g.SetColor(0, 0, 0);
						g.DrawString(label, x, selectY, 34);
						apdat_.resTitle_.DrawSebAnchor(g, x, selectY, 12, 1 + ((touched ? 0 : loopCounter_ / 10 % 2)), 34);
						g.PopFont();
						g.PopMatrix();
						surface.GameView.AddTouch(g, 3, x - 18, selectY - 12, TYPE_TUNE_MACHINE, 24, 131072 | touchId, TouchOption.Create(1024));
					}
					CareerData career = apdat_.careerData_[owner_.career_];
					int lineSize = 8;
					left = win[9] + 10;
					int boxWidth = TYPE_OFFER;
					int textWidth = win[7] - 20 - boxWidth;
					int innerWidth = textWidth - TYPE_TRAINING;
					// y is placed so that the 21-pixel header row and 7 text lines of lineSize + 3
					// pixels end 4 pixels above the bottom. With lineSize 8 this is bottom - 4 -
					// 77 - 21 = bottom - 102.
					y = win[8] - 4 - 7 * (lineSize + 3) - 21;
					g.PushFont(10);
					for (int column = 0; column < 2; column++) {
						// Column 0's right edge and column 1's left edge are both pushed 15 pixels
						// right, widening the career column.
						int[] area = apdat_.GetEvenlyDivisionArea(win[9] + 10, win[7] - 10, 6, column, 2, true);
						if (column == 0) {
							area[1] += 15;
						} else {
							area[0] += 15;
						}
						if (column == 0) {
							int nameWidth = TYPE_TUNEUPD_MACHINE;
							g.SetColor(TYPE_OFFER, 100, 200);
							g.DrawString("经历", area[0], y);
							g.SetColor(30, 30, 30);
							g.DrawText(career.name_, area[1] - nameWidth + 10, y, nameWidth - 20, 2);
							// Two arrow touches (24 and 25) frame the career name and share the
							// career id. loopCounter_ % 20 / 5 runs 0 to 3, so the arrows pulse in
							// and out.
							surface.GameView.AddTouch(g, 24, area[1] + 5 - nameWidth - loopCounter_ % 20 / 5, y + 4, apdat_.resCom_.seb[5], 3, 131072 | careerId);
							surface.GameView.AddTouch(g, 25, area[1] - 8 + loopCounter_ % 20 / 5, y + 4, apdat_.resCom_.seb[5], 1, 131072 | careerId);
						} else {
							int skillWidth = TYPE_TRAINING;
							g.SetColor(TYPE_OFFER, 100, 200);
							g.DrawString("特技", area[0], y);
							g.SetColor(30, 30, 30);
							g.DrawString(career.GetSKill().name_, area[1] - skillWidth / 2, y, 2);
						}
					}
					g.PopFont();
					y = y + 21;
					g.PushFont(lineSize);
					// One rule under each of the 7 explanation lines, aligned with the line height
					// used by TextLayout.Draw.
					for (int line = 0; line < 7; line++) {
						int lineY = y + line * (lineSize + 3) + lineSize + 1;
						g.SetColor(200, 200, 200);
						g.DrawLine(win[9] + 8, lineY, win[7] - 8, lineY, 1);
					}
					TextLayout.Draw(g, career.explain_, left, y, win[7] - 8 - left, (lineSize + 3) * 7, Graphics.GetColorOfRGB(30, 30, 30), 3, 0);
					g.PopFont();
					y = GetBoxFooterY(win[8]);
					g.SetColor(30, 30, 30);
					int[] command = DrawCommand(g, "开始游戏", TYPE_PARTS_INFO, y, 2, select_ == startId, 1, select_ == startId);
					surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 131072 | startId, TouchOption.Create(256));
				}
			}
		}
	}
}
