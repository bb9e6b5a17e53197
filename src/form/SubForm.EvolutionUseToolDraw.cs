/*
 * Draws five SubForm screens: the evolution result animation, the evolution preview window, the
 * item-use animation, the facility list and the status hint list. Each method asks DrawWindow for
 * a window and places its content using the returned layout array, where index 9 is used as the
 * left edge, 7 as the right edge, 6 as the top and 8 as the bottom. State such as frame_, mode_,
 * data_, list1_, select_ and scrollValue_ is read here, while other SubForm code sets it.
 * Animation phases are chosen by comparing frame_ with fixed thresholds. Touch areas are
 * registered through GameView.AddTouch with numeric ids that the input side must match. Every
 * matrix, clip, blend, render mode and font push is paired with a pop on the same path.
 */
namespace form
{
	using kairo;
	using kairo.unity;
	using System.IO;
	using data;
	using game;
	using game.map;
	using game.paint;


	using surface;
	using kairo.unity.ui;

	using java;
	using main;
	using System;
	using kairo.unity.graph;
	using kairo.unity.form;

	public partial class SubForm : main.MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Plays the evolution result as a timeline driven by frame_: the character summon runs for
		/// the first 40 frames, "进化中" shows until frame 45, effect 113 starts at 50, the aura at
		/// 62, the car loop at 70, the grade badge from 71, and the result text is revealed from
		/// 76.
		/// </summary>
		private void TYPE_EVOLUTION_Draw(Graphics g)
		{
			// When another form is on top, nothing is drawn and no touch is registered.
			if (!apdat_.IsTopForm(this)) {
				return;
			}
			int[] lyt = DrawWindow(g, 203, 186, "进化完毕", 8, 24, 8, 4);

			int y2 = GetBoxHeaderY(lyt[6]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(data_.GetName(), 120.0f, y2, 2);
			
			// page_ picks the event id, and that id picks the resEvents_ entry that supplies the
			// chip and backdrop.
			int index = eventIds_[page_];

			int chipX = lyt[9] + 4;
			int chipY = lyt[6] + 4;
			// The chip size comes from the bounding rect of frame 0 and is reused later as the
			// confetti area.
			int chipW = resEvents_[index].seb[0].GetBoundingRect(0)[2];
			int chipH = resEvents_[index].seb[0].GetBoundingRect(0)[3];


			// チップを描画する
			resEvents_[index].seb[0].DrawFrame(g, chipX, chipY, resEvents_[index].img, 0, -1);

			// baseY is the anchor for everything drawn below the chip, at 83 pixels under the box
			// top.
			int baseY = lyt[6] + 4 + 79;
			
			resEvents_[index].DrawSeb(g, 120.0f, baseY - 39, 1);

			// The aura starts at frame 62 and loops over seb 102; for example, frame_ 70 gives
			// step 8 and frame 8 modulo the sprite's frame count.
			int step = frame_ - 62;
			int auraFrame = -1;
			if (0 <= step) {
				auraFrame = step % apdat_.resGame_.seb[102].GetMaxFrame();
			}
			int auraAlpha = 0;
			if (0 <= step) {
				auraAlpha = Graph.Easing(255, 0, 20, step, 0);
			}
			// Once the eased alpha reaches 0, auraFrame becomes -1, which turns off both aura
			// layers.
			if (auraAlpha == 0) {
				auraFrame = -1;
			}

			int drawX = 120;
			int drawY = baseY - 39 + 24;
			if (auraFrame != -1) {
				// The aura is drawn twice, with layer argument 0 before the item and 1 after it,
				// so that it wraps around the item.
				g.PushRenderMode(1, auraAlpha, 255 - auraAlpha);
				apdat_.resGame_.DrawSebAnchor(g, drawX, drawY + 15, 102, auraFrame,
				                             0, 66);
				g.PopRenderMode();
			}

			// The item is drawn according to data_.type_; any other type draws no item.
			if (data_.type_ == DataPack.TYPE_CAR) {
				var pc = new PaintCar(data_.Get<Car>(), 4, 0, 0, 0);

				// The car's loop counter begins at 0 on frame 70.
				if (frame_ >= 70) {
					pc.SetLoop(frame_ - 70);
				}
				apdat_.DrawCar(g, drawX, drawY, pc, 0, -1);
			}
			else if (data_.type_ == DataPack.TYPE_PARTS) {
				apdat_.DrawParts(g, drawX, drawY, data_.Get<Parts>(), 100,
				                 apdat_.GetDrawParts(false, true, true, false, true), true, false);
			}
			else if (data_.type_ == DataPack.TYPE_KIT) {
				apdat_.DrawKit(g, drawX, drawY, data_.Get<CarKit>(), 1.0f, true, true);
			}

			if (auraFrame != -1) {
				g.PushRenderMode(1, auraAlpha, 255 - auraAlpha);
				apdat_.resGame_.DrawSebAnchor(g, drawX, drawY + 15, 102, auraFrame,
				                             1, 66);
				g.PopRenderMode();
			}

			step = frame_ - 70;
			if (step > 0) {
				// The grade stays 0 for a type other than car, parts or kit.
				int grade = 0;
				if (data_.type_ == DataPack.TYPE_CAR) {
					grade = data_.Get<Car>().grade_;
				}
				else if (data_.type_ == DataPack.TYPE_PARTS) {
					grade = data_.Get<Parts>().grade_;
				}
				else if (data_.type_ == DataPack.TYPE_KIT) {
					grade = data_.Get<CarKit>().grade_;
				}
				
				// The scale is eased between 5.0 and 1.0 and the white flash between 255 and 0, so
				// the badge settles from large to normal size.
				float scale = Graph.Easing(5.0f, 1.0f, 5.0f, step, 80.0f);
				int flash = Graph.Easing(255, 0, 5, step, - 80);
				g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0.0f, 0.0f));
				int gradeY = drawY - 40;
				// The blend push and pop are both guarded by flash > 0, so the two conditions must
				// stay identical.
				if (flash > 0) {
					g.PushBlendMode(1, 255, 255, 255, flash);
				}
				apdat_.DrawGrade(g, 120.0f, gradeY, data_, grade, 34);

				if (flash > 0) {
					g.PopBlendMode();
				}
				g.PopMatrix();
			}

			// The first entry of list1_ is the index of the summoned character; with an empty
			// list, no character is drawn.
			if (list1_.Length > 0) {
				int charaIndex = list1_[0];

				drawX = 133;
				drawY = baseY - 10;

				int summonFrame = 40;
				int motion = 14;

				// Frames 0–19 alternate steps 6 and 7 every 5 frames. Frames 20–39 move 29 left
				// and 4 down and alternate steps 0 and 1. From frame 40, motion 10 is used 38
				// left; it holds step 0 until frame 64 and then animates. For example, frame_ 27
				// gives drawX 104 and step 27/5%2 = 1.
				if (frame_ < summonFrame) {
					if (frame_ < summonFrame / 2) {
						step = 6 + frame_ / 5 % 2;
					}
					else {
						drawX -= 29;
						drawY += 4;
						step = 0 + frame_ / 5 % 2;
					}
				}
				else {
					if (64 < frame_) {
						motion = 10;
						step = apdat_.GetBodyFrame(10, (frame_ - 64));
						drawX -= 38;
						drawY += 6;
					}
					else {
						motion = 10;
						step = 0;
						drawX -= 38;
						drawY += 6;
					}
				}

  				// キャラ召喚描画
				apdat_.DrawChara(g, drawX, drawY, motion, step, apdat_.characters_[charaIndex], 8, -1);
			}
			
			// エフェクト描画
			if (frame_ >= 50) {
				// Effect 113 plays at half speed and stops when it runs out of frames; for
				// example, frame_ 60 gives step 5.
				step = (frame_ - 50) / 2;
				if (0 <= step && step < apdat_.resGame_.seb[113].GetMaxFrame()) {
					apdat_.resGame_.DrawSeb(g, 120.0f, baseY - 39 + 24 - 12, 113, step);
				}
			}
			
			// 紙吹雪を描畫する
			DrawConffetti(g, chipX + 1, chipY + 1, chipW - 2, chipH - 2);

			y2 = baseY + 14;
			// The text clip grows 3 pixels per frame after frame 75 and is capped at 32; frame 80
			// gives 15, so nothing is revealed before frame 76.
			int clipH = main.AppData.ClampMax((frame_ - 75) * 3, 32);
			if (clipH > 0) {
				g.SetClip(0f, y2, 240f, clipH);

				string str = string.Empty;
				
				// Parts show two grade_num pictures, 10 and then value1_+1; cars and kits show a
				// single grade picture at value1_+1.
				if (data_.type_ == DataPack.TYPE_PARTS) {
					str = "<pic=grade_num,10><pic=grade_num," + (value1_ + 1) + ">";
				} else {
					str = "<pic=grade," + (value1_ + 1) + ">";
				}
                // LT fills <0> and <1> from the tab-separated pair of text_ and the picture
                // markup.
                TextLayout.Draw(g, LT("<0>的等级\n进化为了<1>!!", text_ + "\t" + str),
				                lyt[9] + 5, y2, lyt[7] - lyt[9] - 10, 28f, Graphics.GetColorOfRGB(30, 30, 30), 4, 2);
                g.ClearClip();
			}
			
			// "进化中" occupies the same area that the result text later slides into.
			if (frame_ < 45) {
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString("进化中……", (float)120.0f, (float)y2 + 6, 2);
            }
			
			y2 = GetBoxFooterY(lyt[8]);

            // The corner advance icon appears only in mode_ 1, but touch id 4 is registered in
            // every mode.
            if (mode_ == 1) {
				apdat_.resCom_.seb[4].Draw(g, lyt[7] - 5, lyt[2] - 5, apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(4);
		}

		/// <summary>
		/// Compares the current item data_ with its evolved copy (car_, kit_ or parts_). It shows
		/// grade, level, specs or performance as before→after pairs, then either the material
		/// selector and cost or, when maxed, the next required material.
		/// </summary>
		private void TYPE_EVOLUTION_WINDOW_Draw(Graphics g)
		{
            string str = string.Empty;
            if (car_ != null || kit_ != null) {
                str = "赛车进化";
            } else {
                str = "部件进化";
            }
            // The title depends on whether a car or kit copy exists; page_ and the size of ary1_
            // feed the page indicator.
            int[] array = DrawWindow(g, 218, 199, LT(str), 8, 0x18, 0x15, 0, this.page_, this.ary1_.Size(), 0, 0);

            int gradeLimit;
            int cost;
			int y = GetBoxHeaderY(array[6]);
			
            // GetGrade returns the current grade and outputs gradeLimit and cost. When the grade
            // reaches the limit, every "after" value is hidden and the material section changes to
            // the required-item hint.
            int grade = this.GetGrade(this.data_, out gradeLimit, out cost);
            bool maxed = grade >= gradeLimit;


			y = GetBoxHeaderY(array[6]);
			g.SetColor(30, 30, 30);
            // textAry_[0] is centred between the left edge and 115, the arrow sits at 120, and
            // textAry_[1] is centred between 125 and the right edge.
            g.DrawString(this.textAry_[0], array[9] + ((115 - array[9]) / 2), y, 2);
            this.apdat_.resCom_.DrawSebAnchor(g, (float)120f, y + 4, 5, 5, 2);
			if (!maxed) {
                g.DrawString(this.textAry_[1], 125 + ((array[7] - 125) / 2), y, 2);
            }
			
			float scale = 0.9f;
            int boxX = array[9] + 11;
            int boxY = array[6] + 8;
            // The box is 72x73 scaled by 0.9 and truncated: boxW 64 and boxH 65+5 = 70.
            int boxW = (int)(72f * scale);
            int boxH = ((int)(73f * scale)) + 5;
            this.apdat_.DrawBox(g, array[9], array[6], array[7], boxY + boxH + 8);
            g.PushFont(10);
            g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
            this.resEvents_[2].DrawSeb(g, boxX + (boxW / 2), boxY + (boxH / 2), 1);
            g.PopMatrix();

			// The preview branch is chosen by which evolved copy is non-null, not by data_.type_.
			if (car_ != null) {
				apdat_.DrawCar(g, boxX + (boxW / 2), boxY + boxH - 13, new PaintCar(data_.Get<Car>(), 4, 0, 0, 0), 0, -1);
            } else if (kit_ != null) {
                apdat_.DrawKit(g, (boxX + (boxW / 2)), (boxY + boxH - 6), data_.Get<CarKit>(), 1f, true, true);
            } else {
				apdat_.DrawParts(g, boxX + (boxW / 2), boxY + boxH - 15, data_.Get<Parts>(), 100, apdat_.GetDrawParts(false, true, true, true, true), true, false);
			}
			
			int colX = boxX + boxW + 7;
            int rightX = array[7] - 10;
            int rowY;
            int labelX = colX + 5;
            // valueX is colX+60 for "before" values, arrowX is 50 in from the right edge, and
            // "after" values are drawn at the right edge minus 10.
            int valueX = (colX + 5) + 50 + 5;
            int arrowX = array[7] - 50;
            rowY = boxY;
            g.SetColor(60, 100, 200);
            g.DrawString("等级", labelX, rowY);
            // list1_[2] and [3] hold the before and after grades; list1_[0] and [1] hold the
            // before and after levels.
            this.apdat_.DrawGrade(g, valueX, rowY - 1, this.data_, this.list1_[2], 4);
            this.apdat_.resCom_.DrawSeb(g, arrowX, rowY + 5, 5, 5);
            if (!maxed) {
                this.apdat_.DrawGrade(g, array[7] - 10, rowY - 1, this.data_, this.list1_[3], 4);
            }
            rowY += 15;

            // The level row is skipped for parts without levels, but rowY still advances, which
            // leaves the row blank.
            if ((this.parts_ == null) || this.parts_.HasLevel()) {
                g.SetColor(60, 100, 200);
                g.DrawString("等级", labelX, rowY);
				g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
                this.apdat_.DrawNumImage(g, 151, this.list1_[0], valueX, rowY + 1, 0, 4);
                g.PopMatrix();

                this.apdat_.resCom_.DrawSeb(g, arrowX, rowY + 5, 5, 5);
                if (!maxed) {
					g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
                    this.apdat_.DrawNumImage(g, 151, this.list1_[1], array[7] - 10, rowY + 1, 0, 4);
					g.PopMatrix();
                }
            }
            rowY += 15;
			
			if (car_ != null || kit_ != null) {
				// Each spec in EVOL_SPECKS compares data_ with the evolved copy; kits compare
				// through their GetCar().
				for (int i = 0; i < CarData.EVOL_SPECKS.Length; i++) {
	                int speckId = CarData.EVOL_SPECKS[i];
	                int before = 0;
	                int after = 0;
					
					if (car_ != null) {
						before = data_.Get<Car>().GetSpeck(speckId, true, true);
						after = car_.GetSpeck(speckId, true, true);
	                }
					else {
						CarKit carKit = data_.Get<CarKit>();
						before = carKit.GetCar().GetSpeck(speckId, true, true);
						after = kit_.GetCar().GetSpeck(speckId, true, true);
	                }
	
	                g.SetColor(60, 100, 200);
	                g.DrawString(CarData.SPECKNAMES[speckId], labelX, rowY);
					g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
	                this.apdat_.DrawNumImage(g, 151, before, valueX, rowY + 1, 0, 4);
	                g.PopMatrix();
	                this.apdat_.resCom_.DrawSeb(g, arrowX, rowY + 5, 5, 5);
	                if (!maxed) {
						g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
	                    // Number font 23 marks a value that rises; 151 is used otherwise.
	                    this.apdat_.DrawNumImage(g, (before < after) ? 23 : 151, after, array[7] - 10, rowY + 1, 0, 4);
						g.PopMatrix();
	                }
	                rowY += 15;
	            }
			}

            //抓地
            if (this.parts_ != null) {
                // Grip ids 12–15 merge into one "抓地性" row drawn by DrawPartsGrip; only the first
                // grip id met produces a row. For example, ids [3,12,13,5] give rows 3, grip and
                // 5.
                int gripCount = 0;
                rowY += 15;
                PartsData partsData = this.parts_.GetData();
                for (int j = 0; j < partsData.performance_.Length; j++) {
                    int perfId = partsData.performance_[j][0];
                    bool isGrip = (perfId >= 12) && (perfId <= 15);
                    if (isGrip) {
                        if (gripCount > 0) {
                            continue;
                        }
                        gripCount++;
                    }
                    int before = this.data_.Get<Parts>().GetPerformance(perfId);
                    int after = this.parts_.GetPerformance(perfId);
                    if (isGrip) {
                        g.SetColor(60, 100, 200);
                        g.DrawString("抓地性", labelX, rowY);
                    } else {
                        g.SetColor(60, 100, 200);
                        g.DrawString(PartsData.PERNAMES[perfId], labelX, rowY);
                    }
                    if (isGrip) {
                        this.DrawPartsGrip(g, array[7] - 10, rowY - 1, this.data_.Get<Parts>(), 2, 4, 1f);
                    } else {
                        g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
                        this.apdat_.DrawNumImage(g, 151, before, valueX, rowY + 1, 0, 4);
                        g.PopMatrix();
                        this.apdat_.resCom_.DrawSeb(g, arrowX, rowY + 5, 5, 5);
                        if (!maxed) {
                            g.PushMatrix(Matrix.ScaleTemporary(0.83f, 0.83f, 0f, 0f));
                            this.apdat_.DrawNumImage(g, (before < after) ? 23 : 151,(long)after,
                                                    (float)(array[7] - 10),(float)(rowY + 1),0, 4);
                            g.PopMatrix();
                        }
                    }
                    rowY += 15;
                }
            }
            

			// The lower box starts 10 below the item box and reaches the window bottom.
			y = ((boxY + boxH) + 10);
			this.apdat_.DrawBox(g, array[9], y, array[7], array[8]);
            y += 10;
            colX += 10;

			if (maxed) {
				ItemData[] evolItems = null;
				// Cars and kits both read evolItems_ through Get<CarData>().
				if (this.data_.type_ == DataPack.TYPE_CAR || this.data_.type_ == DataPack.TYPE_KIT) {
					evolItems = this.data_.Get<CarData>().evolItems_;
				}
				else if (this.data_.type_ == DataPack.TYPE_PARTS) {
					evolItems = this.data_.Get<Parts>().GetData().evolItems_;
				}
				
				ItemData nextItem = null;
	            // count starts at gradeLimit. The first pass counts items whose state_ is neither
	            // 0 nor 3, and the second pass counts state 0. The first item whose running count
	            // exceeds the grade is the next material. For example, gradeLimit 2, grade 3 and
	            // states [1,0,2] give item 2. Items with state 3 are never counted.
	            int count = gradeLimit;
	            for (int k = 0; (k < evolItems.Length) && (nextItem == null); k++) {
	                if ((evolItems[k].state_ != 3) && (evolItems[k].state_ != 0)) {
	                    count++;
	                    if (grade < count) {
	                        nextItem = evolItems[k];
	                    }
	                }
	            }
	            for (int m = 0; (m < evolItems.Length) && (nextItem == null); m++) {
	                if (evolItems[m].state_ == 0) {
	                    count++;
	                    if (grade < count) {
	                        nextItem = evolItems[m];
	                    }
	                }
	            }
	            g.SetColor(60, 100, 200);
	            if (nextItem == null) {
	                g.DrawString("已经到达进化的上限", (float)120f, y + 11, 2);
	            }
				else {
                    g.DrawString("<pic=icon," + nextItem.GetIcon() + ">" + nextItem.name_ + " 是必要素材",
					             (float)120f, y + 11, 2);
	            }
			}
			else {

	            g.SetColor(60, 100, 200);
	            // The counter shows select_+1 out of dataList_.Count, or 0/0 when the list is
	            // empty.
	            if (this.dataList_.Count == 0) {
	                g.DrawString("素材(0/0)", array[9] + 10, y);
	            } else {
	                g.DrawString("素材(" + (this.select_ + 1) + "/" + this.dataList_.Count + ")", array[9] + 10, y);
	            }
	            // When select_ is past the end of dataList_, a grey "no material" line is shown.
	            if (this.select_ < this.dataList_.Count) {
	                DataPack pack = this.dataList_[this.select_];
	                string name = pack.GetName();
	                int iconX = colX;
	                if (pack.type_ == DataPack.TYPE_CAR) {
	                    this.apdat_.DrawIcon(g, iconX, y - 4, pack.Get<Car>(), true);
	                }
	                if (pack.type_ == DataPack.TYPE_KIT) {
	                    this.apdat_.DrawIcon(g, iconX, y - 4, pack.Get<CarKit>(), true);
	                }
	                if (pack.type_ == DataPack.TYPE_PARTS) {
	                    Parts parts = pack.Get<Parts>();
	                    this.apdat_.DrawIcon(g, iconX, y - 4, pack.Get<Parts>(), false, true, 50);
	                    // A part fitted to a car also shows that car's icon 22 pixels to the left.
	                    Car equipCar = parts.GetEquipCar();
	                    if (equipCar != null) {
	                        this.apdat_.DrawIcon(g, iconX - 22, y - 4, equipCar, true);
	                    }
	                }
	                iconX += 22;
	                g.SetColor(30, 30, 30);
	                g.DrawString(name, iconX, y);
	                // The arrows (ids 24 and 25) appear only with more than one material;
	                // loopCounter_%20/5 moves them 0–3 pixels outward.
	                if (this.dataList_.Count > 1) {
	                    GameView.AddTouch(g, 0x18, (colX - 15) - ((this.loopCounter_ % 20) / 5), y + 5, this.apdat_.resCom_.seb[5], 3, 0x1a);
	                    GameView.AddTouch(g, 0x19, (rightX - 8) + ((this.loopCounter_ % 20) / 5), y + 5, this.apdat_.resCom_.seb[5], 1, 0x1b);
	                }
	            } else {
	                g.SetColor(0x80, 0x80, 0x80);
	                g.DrawString("没有必要的素材", colX, y);
	            }
            y += 20;
            g.SetColor(60, 100, 200);
            g.DrawString("进化费用", array[9] + 10, y);
            int costX = colX;
            g.PushMatrix(Matrix.ScaleTemporary(0.9f, 0.9f, 0f, 0f));
            this.apdat_.resCom_.DrawSeb(g, costX, y - 2, 0x2d);

            // The cost number font depends on CheckPoint(cost): 139 when it is true and 63 when it
            // is false.
            int costFont = this.apdat_.CheckPoint(cost) ? 139 : 63;
            this.apdat_.DrawNumImage(g, costFont, cost, costX + 0x16, y, 0, 0);
            g.PopMatrix();
            }
            g.PopFont();
            y = GetBoxFooterY(array[8]);
            // The "继续" button's returned rectangle is registered as touch id 2.
            int[] command = this.DrawCommand(g, "继续", 120, y, 2, true, 10, false);
            GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3]);
        }
		
		private void TYPE_USE_TOOL_Draw(Graphics g)
		{
			// mode_ selects the phase: 0 is the use prompt, 1 the burst for several items, 2
			// calculating, 3 the summoned characters and 4 a calling animation. The footer and
			// touches depend on the mode.
			int[] array = DrawWindow(g, 208, 154, LT("使用道具"), 8,
                                     8 * 3, 21, 4);

			int y = GetBoxHeaderY(array[6]);
			y = GetBoxHeaderY(array[6]);
			g.SetColor(60, 100, 200);
			g.DrawString(itemData_.name_, (float)120f, y, 2);
			int baseY = array[6] + 46;
			ResourceManager resourceManager = (resEvents_[2]);
			resourceManager.DrawSebAnchor(g, 120f, baseY, 0, 0, 34);
			baseY += 24;
			int standX = 65;
			int standY = baseY + 10;
			int iconX = 120;
			int iconY = baseY + 2;
			// Backdrop frame 1 is centred in the box, with array[10] and array[11] used as its
			// width and height.
			resourceManager.DrawSebAnchor(g, array[9] + (array[10] / 2), (array[6] + ((array[11] / 2)) - 1),
			                              (1), (0),
			                              34);

			//１体
			if (mode_ == 0) {
				// Mode 0 shows stand frame 0 and the item icon at double scale.
				apdat_.resGame_.DrawSeb(g, standX, standY, 111, 0);
				g.PushMatrix(Matrix.Scale(2f, 2f, 0f, 0f));
				apdat_.DrawIcon(g, iconX - 16, iconY - ((16 * 2)), itemData_, false);
				g.PopMatrix();
			}
			//多数
			else if (mode_ == 1) {
				// The footer sets switch1_ once the use text settles. From then on, frame2_ is
				// incremented here on every draw and the stand alternates between frames 1 and 0
				// every 10 draws.
				if (switch1_) {
					apdat_.resGame_.DrawSeb(g, standX, standY, 111, (1 + (frame2_++) / 10) % 2);
				}
				else {
					apdat_.resGame_.DrawSeb(g, standX, standY, 111, 0);
				}
				// The large icon shows only during the first 10 frames.
				if (frame_ < 10) {
					g.PushMatrix(Matrix.Scale(2f, 2f, 0f, 0f));
					apdat_.DrawIcon(g, iconX - 16, iconY - ((0x10 * 2)), itemData_, false);
					g.PopMatrix();
				}

				// Each int[] in ary2_ is paired by index with the item in ary1_. Positions are in
				// hundredths of a pixel, with y subtracted, so pos[1] 300 moves the icon 3 pixels
				// up. A negative pos[4] hides the icon.
				if (ary2_ != null) {
					for (int i = 0; i < ary2_.Size(); i++) {
						int[] pos = (int[])(ary2_.ElementAt(i));
						DataPack dataPack = (DataPack)(ary1_.ElementAt(i));
						if (pos[4] >= 0) {
							apdat_.DrawIcon(g, (iconX - 8) + (pos[0] / 100),
							                (iconY - 16) + 2 - (pos[1] / 100),
							                dataPack.Get<ItemData>(), false);
						}
					}
				}
				
				{
					// Effect 116 plays at half speed until its frames run out.
					int effectFrame = frame_ / 2;
					if (effectFrame < apdat_.resCom_.seb[116].GetMaxFrame()) {
						apdat_.resCom_.DrawSeb(g, iconX, iconY - 16, 116, effectFrame);
					}
				}
			}			
			//計算中
			else if (mode_ == 2) {
				// While calculating, frames 2 and 3 of seb 140 alternate every 10 frames.
				apdat_.resGame_.DrawSeb(g, standX, standY, 140, 2 + ((frame_ / 10)) % 2);
			}
			//エフェクト描画
			else if (mode_ == 3) {
				//バトラーなしか、フレーム数が５以内なら
				if (list1_.Length == 0 || frame_ < 5) {
					// With no characters, or before frame 5, seb 140 frame 0 is shown; otherwise
					// seb 111 alternates frames 0 and 1.
					apdat_.resGame_.DrawSeb(g, standX, standY, 140, 0);
				}
				else {
					apdat_.resGame_.DrawSeb(g, standX, standY, 111, ((frame_ - 5) / 10) % 2);
				}

				// Characters are clipped to a 68x69 area centred on the backdrop.
				int clipW = 68;
				int clipH = 69;
				int clipX = (array[9] + (array[10] / 2)) - (clipW / 2);
				int clipY = (array[6] + (array[11] / 2)) - (clipH / 2);
				g.PushClip(clipX, clipY, clipW, clipH);

				// A white flash fades out, starting from frame 1.
				int alpha = Graph.Easing(255, 0, 5, frame_ - 1, 0);
				g.PushBlendMode(1, 255, 255, 255, alpha);

				for (int n = 0; n < list1_.Length; n++) {
					Character character = apdat_.characters_[list1_[n]];
					// Characters are spaced 20 pixels apart and centred on 120; for example, 3
					// characters sit at 100, 120 and 140.
					int charaX = 120 - ((((list1_.Length - 1) * 20) / 2)) + (n * 20);
					// Check(4) selects motion 3; otherwise motion 10 is used.
					if (character.Check(4)) {
						apdat_.DrawChara(g, charaX, baseY, 3, ((frame_ - 5) / 10) % 2, character, 0, -1);
					}

					else {
						apdat_.DrawChara(g, charaX, baseY, 10, ((frame_ - 5) / 10) % 2, character, 0, -1);
					}
				}
				g.PopBlendMode();
				g.PopClip();
			}
			//通話アニメーション
			else if (mode_ == 4) {
				apdat_.resGame_.DrawSeb(g, standX, standY, 111, 0);
				// For the first 40 frames, "呼叫中" gains one dot every 10 frames (frame 25 gives 2
				// dots). textX is computed before the dots are added, so the text grows to the
				// right. After frame 40, "通话中" is centred again.
				bool calling = frame_ < 40;
				g.PushFont(9);
				string text = "呼叫中";
				int textX = 120 - g.StringWidth(text) / 2;
				for (int i = 0; i < (frame_ / 10); i++) {
					text += ".";
				}
				if (!calling) {
					text = "通话中";
					textX = 120 - g.StringWidth(text) / 2;
				}
				g.SetColor(0, 0, 0);
				g.DrawString(text, textX, baseY - 10);
				g.PopFont();
				Character resident = null;
				// Item ids 83, 84 and 85 select characters 15, 16 and 17; any other id leaves
				// resident null.
				if (itemData_.id_ == 83) {
					resident = apdat_.characters_[15];
				}
				if (itemData_.id_ == 84) {
					resident = apdat_.characters_[16];
				}
				if (itemData_.id_ == 85) {
					resident = apdat_.characters_[17];
				}
				if (calling) {
					// Until the call connects, the resident is drawn under render mode (0,0,0).
					g.PushRenderMode(0, 0, 0);
				}
				apdat_.DrawResident(g, 120f, (baseY - 10) - 2, 1, 0, resident);
				if (calling) {
					g.PopRenderMode();
				}
			}

			y = GetBoxFooterY(array[8]);
			if (mode_ == 0) {
				g.SetColor(30, 30, 30);
				string str = LT("使用");
				// The button reads "延长时间" when GetUsingItem returns an entry for this item id.
				if (apdat_.GetUsingItem(itemData_.id_) != null) {
					str = LT("延长时间");
				}
				int[] command = DrawCommand(g, str, 120, y, 2, true, 10, true);
				GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3], 0, kairo.unity.surface.TouchOption.Create().Margin(31, 31, 9, 18));
			}
			// useText_ slides up within a 14-pixel clip by max(14−2·elapsed, 0); elapsed 3 gives
			// 8. From elapsed 7, switch1_ is set and the advance icon and touch 2 appear.
			if ((mode_ == 1) && (frame_ > 8)) {
				int elapsed = frame_ - 8;
				string useText = itemData_.useText_;
				g.PushClip(0f, y - 1f, 240f, 14f);
				g.SetColor(30, 30, 30);
				g.DrawString(useText, (float)120f, y + main.AppData.ClampMin(((14 - (elapsed * 2))), 0), 2);
				g.PopClip();
				if (elapsed >= 7) {
					switch1_ = true;
					apdat_.resCom_.seb[4].Frame();
					apdat_.resCom_.seb[4].Draw(g, array[7] - 5, array[2] - 5, apdat_.resCom_.img, -1);
					GameView.AddTouch(2);
				}
			}
			// Mode 3 reports the summoned count, or no effect when there is none, and registers
			// touch 2.
			if (mode_ == 3) {
				g.SetColor(30, 30, 30);
				if (list1_.Length == 0) {
					g.DrawString("没有效果……", (float)120f, y, 2);
				}
				else {
					g.DrawString(LT("呼叫了<0>人!!", list1_.Length), (float)120f, y, 2);
				}
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g, array[7] - 5, array[2] - 5, apdat_.resCom_.img, -1);
				GameView.AddTouch(2);
			}
		}
		//施設一覧
		private void TYPE_BUILD_LIST_Draw(Graphics g)
		{
            // Lists the buildings in ary1_, showing up to 7 rows from scrollValue_, 18 pixels
            // apart.
            int[] array = DrawWindow(g, 218, 186, "设施一览", 8, 8, 21, 4);
            int x = array[9] + 10;
            int y = GetBoxHeaderY(array[6]);
            // DrawScroll gets a row count of 7 and the same 0x20000 flag that the row touches
            // carry.
            this.DrawScroll(g, array, this.ary1_.Size(), 7, 0, 0x20000);
            y = GetBoxHeaderY(array[6]);
			g.SetColor(60, 100, 200);
			y = array[6] + 10;
			for (int i = this.scrollValue_; i < (this.scrollValue_ + 7); i++) {
				if (i >= this.ary1_.Size()) {
					break;
				}
				Building building = (Building)(this.ary1_.ElementAt(i));
				ChipModel chipModel = building.model_;
				// The touch param 0x20000|i lets the handler recover the row index i.
				if (this.select_ == i) {
					g.SetColor(main.AppData.COLOR_SELECT_BG);
					g.FillRect((float)(x + 20) - 1, (float)y - 1, (float)((array[7] - 10) - (x + 20)) + 1, 14);
				}
                GameView.AddTouch(g, 11, (x + 20) - 1, y - 1, ((array[7] - 10) - (x + 20)) + 1, 14, 0x20000 | i);
                // The model is clipped to 30x18 and drawn at quarter scale in local coordinates;
                // buildings with rotate direction 1 are shifted 15 pixels left.
                g.PushClip(array[9], (float)y - 3, (float)30f, (float)18f);
                g.PushMatrix(Matrix.ScaleTemporary(0.25f, 0.25f, 0f,
                                                  0f));

                int modelX = x + 5;
                int modelY = y + 5;
				if (building.GetRotateDirect() == 1) {
					modelX -= 15;
				}
                g.BeginLocalCoordination(ref modelX, ref modelY);

				apdat_.DrawChipModel(g, building, modelX, modelY, true);
                g.EndLocalCoordination();
				g.PopMatrix();
				g.PopClip();
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(building.GetName(), x + 20, y);
				// The level appears only for models that have levels.
				if (chipModel.HasLevel()) {
					apdat_.resCom_.DrawSeb(g, array[7] - 45, y + 1, 0x32);
					apdat_.DrawNumImage(g, 80, building.level_, array[7] - 10, y + 1, 0, 4);
				}
				// The cursor sprite sits to the left of the selected row.
				if (this.select_ == i) {
					apdat_.resCom_.seb[1].Draw(g, x - 10, y + 6, apdat_.resCom_.img, -1);
				}
				y += 18;
			}
            y = GetBoxFooterY(array[8]);
            g.SetColor(60, 100, 200);
            g.DrawString("点击确认详细信息", (float)120f, y, 2);
        }
		
		/// <summary>
		/// Lists each MAIN_STATUS name with its explanation strings; nothing is drawn unless this
		/// form is on top.
		/// </summary>
		private void TYPE_STATUS_HINT_Draw(Graphics g)
		{
            if (!this.apdat_.IsTopForm(this)) {
                return;
            }
            int[] array = DrawWindow(g, 218, 176, "关于能力", 8, 8, 21, 4);
            int x = array[9] + 10;
            int y = GetBoxHeaderY(array[6]);
            y = array[6] + 10;
            for (int i = 0; i < Character.MAIN_STATUS.Length; i++) {
                int statusId = Character.MAIN_STATUS[i];
                g.SetColor(60, 100, 200);
                // The selected row is highlighted and keeps the select text colour; the other rows
                // switch to dark grey after their name.
                if (this.select_ == i) {
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    g.FillRect(x - 1, y - 1, ((array[7] - 10) - x) + 2, 14);
                    g.SetColor(main.AppData.COLOR_SELECT_TEXT);
                }
                g.DrawString(Character.STATUSNAME[statusId], x, y);
				if (select_ != i) {
                	g.SetColor(30, 30, 30);
				}
                // Explanation j goes into column j of 2 evenly divided columns between x+50 and
                // the right edge; null entries leave that column empty.
                for (int j = 0; j < Character.STATUSEXPLAIN[statusId].Length; j++) {
                    string str = Character.STATUSEXPLAIN[statusId][j];
                    if (str != null) {
                        int[] area = this.apdat_.GetEvenlyDivisionArea(x + 50, array[7] - 10, 0, j, 2, true);
                        g.DrawString(str, area[2], y, 2);
                    }
                }
                // Touch id 10 carries 0x20000|i so the handler can identify the status row.
                GameView.AddTouch(g, 10, x, y, (array[7] - 10) - x, 12, 0x20000 | i, kairo.unity.surface.TouchOption.Create(16));
                y += 20;
            }
            y = GetBoxFooterY(array[8]);
            g.SetColor(60, 100, 200);
            g.DrawString("请点击想要确认的项目", (float)120f, y, 2);
        }
	}
}
