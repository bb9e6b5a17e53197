/*
 * Draws the training and level-up window and the research list window, all from the same form
 * state. The training drawer switches on mode_: 0 shows the energy bar, a scrollable menu and
 * predicted stat arrows, 1 plays the training animation with an easing energy gauge, and 2 shows
 * the outcome with per-stat changes. frame_ drives all timed effects, and list1_, select_ and
 * scrollValue_ choose the rows and the highlighted entry. GetTainingMaxFrame and
 * GetTrainingEndInfo pick the body sprite and frames used for the character pose.
 */
using System;
using System.Linq;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
        /// <summary>
        /// Renders one frame of the training (type_ == TYPE_TRAINING) or level-up window. Vertical
        /// position is carried in num2 and reset several times: the header row, the character area
        /// below it, the menu or progress text, and finally the six-stat panel near the window
        /// bottom. Mode 2 also reads list2_, value2_, value3_ and trainingBigBonus_ as the stored
        /// outcome. It depends on DrawWindow's layout array, where d[9] and d[7] are used as the
        /// left and right x bounds and d[6] as the header base.
        /// </summary>
        void TYPE_TRAINING_Draw(kairo.unity.ui.Graphics g)
        {
            int[] d;
            if (type_ == TYPE_TRAINING)
            {
                // Only the training variant passes page_ and list3_.Length to DrawWindow; the
                // level-up window uses the shorter overload.
                d = DrawWindow(g, 218, 174, "训练", 8, 24, TYPE_TUNE_MACHINE, TYPE_DEVELOPED_PARTS, page_, list3_.Length, 0, 0);
            }
            else
            {
                d = DrawWindow(g, 218, 174, "升级", 8, 24, TYPE_TUNE_MACHINE, 4);
            }

            int num = d[9] + 10;
            int num2 = base.GetBoxHeaderY(d[6]);

            // "气力"绘制
            num2 = base.GetBoxHeaderY(d[6]);
            int num3;
            int num4 = d[9] + 55;
            int num5 = d[7] - 10;
            // The selected training supplies the stamina cost shown beside the energy value.
            // Outside mode 0 it comes from training_; in mode 0 it comes from the highlighted row,
            // and stays null if select_ has run past the list.
            data.TrainingData trainingData = null;
            if (mode_ != 0)
            {
                trainingData = training_;
            }
            else if (select_ < list1_.Length)
            {
                trainingData = apdat_.trainingData_[list1_[select_]];
            }
            g.SetColor(60, 100, 200);
            if (mode_ == 0)
            {
                int num6 = 37;
                apdat_.resGame_.DrawSeb(g, num4 - num6, num2 - 10, 100);
                if (chara_.energy_ < chara_.GetEnergyMax())
                {
                    // Seconds left until the next energy point: the heal interval minus the time
                    // elapsed since energyHealTime_, in milliseconds, divided by 1000. For
                    // example, 125 seconds left draws "05" for the seconds and then, because 125 /
                    // 60 = 2 is above zero, a separator sprite and "2" to its left.
                    long num7 = (chara_.GetEnergyHealTime() - (main.AppData.GetTimeMillis() - chara_.energyHealTime_)) / 1000L;
                    apdat_.DrawNumImage(g, 128, MyFormBase.Format(num7 % 60L, 2, '0'), num4 - num6 + 25, num2 - 10 + 3, 0f, 4);
                    if (num7 / 60L > 0L)
                    {
                        apdat_.resCom_.DrawSebAnchor(g, num4 - num6 + 14, num2 - 10 + 3, 128, 10, 4);
                        apdat_.DrawNumImage(g, 128, num7 / 60L, num4 - num6 + 9, num2 - 10 + 3, 0, 4);
                    }
                }
                else
                {
                    // At full energy a fixed sprite replaces the countdown.
                    apdat_.resGame_.DrawSeb(g, num4 - num6 + 6, num2 - 10 + 3, 101);
                }
                // Background bar geometry: num9 is its left x, num10 its width (90 + 5 pixels),
                // and num12 the height of sprite 129. The bar is drawn as a left cap, a middle
                // piece repeated across the width minus 10, and a right cap.
                int num8 = num4 + 90;
                int num9 = num4 - 3;
                int num10 = num8 - num4 + 5;
                int num11 = num2 - 3;
                int num12 = apdat_.resGame_.seb[129].GetBoundingRect()[3];
                apdat_.resGame_.DrawSeb(g, num9, num11, 129, 0);
                apdat_.DrawSebRepeat(g, apdat_.resGame_, num9 + 5, num11, 129, 1, num10 - 10);
                apdat_.resGame_.DrawSeb(g, num9 + num10 - 5, num11, 129, 2);
                g.DrawString(MyFormBase.LT("气力"), num4, num2);
                num3 = num4 + 50;
                g.SetColor(30, 30, 30);
                g.DrawString(chara_.energy_, num3, num2, 4);
                if (trainingData != null)
                {
                    // Stamina cost is drawn in red just right of the energy value, so the player
                    // can see what the selected training would take.
                    num3 += 4;
                    g.SetColor(255, 0, 0);
                    g.DrawString("-" + trainingData.stamina_, num3, num2);
                }
                // The button icon and its touch region (id 3, value 1310720, also bound to the
                // SELECT key) are added only while energy is below the maximum. The region gets a
                // translucent white overlay while it is being touched.
                if (chara_.energy_ < chara_.GetEnergyMax())
                {
                    apdat_.resCom_.DrawSebAnchor(g, num8, num2 + 6, 167, 1, 36);
                    if (view_.CheckTouch(3, 1310720))
                    {
                        g.SetColor(255, 255, 255, 128);
                        g.FillRect(num9, num11, num10, num12);
                    }
                    surface.GameView.AddTouch(g, 3, num9, num11, num10, num12, 1310720, kairo.unity.surface.TouchOption.Create().Keys(kairo.unity.ui.Key.SELECT));
                }
                g.SetColor(30, 30, 30);
                g.DrawString(MyFormBase.LT("费用"), num5, num2, 4);
            }
            else
            {
                g.DrawString(chara_.name_, 120f, num2, 2);
            }
            num2 = d[6] + 10;

            num3 = d[9] + 10 + 24;
            bool flag = false;
            // flag marks training animation 4, which later draws a car with the character instead
            // of the character alone.
            if (mode_ != 0 && type_ == TYPE_TRAINING && apdat_.trainingData_[list1_[select_]].animation_ == 4)
            {
                flag = true;
            }
            int seb = 1;
            // Mode 0 shows body sprite 1 (level-up uses it in mode 1 as well), animated from
            // loopCounter_. Modes 1 and 2 override seb and num13 below.
            int num13 = apdat_.GetBodyFrame(seb, loopCounter_);
            // Mode 1 plays the training's own body sprite when GetSeb gives one. num14 (from
            // BODY_PARAMS) is the number of ticks each frame is held, and num15 is the frame count
            // from GetTainingMaxFrame.
            if (mode_ == 1)
            {
                data.TrainingData trainingData2 = null;
                if (type_ == TYPE_TRAINING)
                {
                    trainingData2 = apdat_.trainingData_[list1_[select_]];
                }
                int animation_ = 0;
                if (trainingData2 != null)
                {
                    animation_ = trainingData2.animation_;
                    if (trainingData2.GetSeb() != -1)
                    {
                        seb = trainingData2.GetSeb();
                    }
                }
                int num14 = main.AppData.BODY_PARAMS[seb][1];
                bool flag2 = true;
                int num15 = GetTainingMaxFrame(seb, ref flag2);
                // A looping sprite cycles through frames starting at 1. A non-looping one stops on
                // its last frame, num15 - 1.
                if (flag2)
                {
                    num13 = (1 + frame_ / num14) % num15;
                }
                else
                {
                    num13 = 1 + frame_ / num14;
                    if (num15 - 1 < num13)
                    {
                        num13 = num15 - 1;
                    }
                }
                // num16 is one full cycle in ticks, rounded down to a multiple of itself that fits
                // within 40 or 50. For example, 4 frames held 6 ticks each give 24, and 40 / 24 *
                // 24 = 24. From frame_ 24 onward the pose returns to frame 0.
                int num16 = num15 * num14;
                if (num16 > 40)
                {
                    num16 = 50 / num16 * num16;
                }
                else
                {
                    num16 = 40 / num16 * num16;
                }
                if (num16 <= frame_)
                {
                    num13 = 0;
                }
            }
            // Mode 2 chooses a result pose. num17 is 0 for normal, 1 for big success or any
            // level-up, and 2 for failure (no gain in value2_ on a training with a non-negative
            // cost). Failure is checked last, so it overrides big success.
            if (mode_ == 2)
            {
                data.TrainingData trainingData3 = null;
                if (type_ == TYPE_TRAINING)
                {
                    trainingData3 = apdat_.trainingData_[list1_[select_]];
                }
                int num17 = 0;
                if (trainingBigBonus_ || type_ == TYPE_LEVELUP)
                {
                    num17 = 1;
                }
                if (trainingData3 != null && value2_ <= 0 && trainingData3.cost_ >= 0)
                {
                    num17 = 2;
                }
                int[] trainingEndInfo = GetTrainingEndInfo(trainingData3, num17);
                if (trainingEndInfo != null)
                {
                    seb = trainingEndInfo[0];
                    int num18 = trainingEndInfo[1];
                    int num19 = trainingEndInfo[2];
                    // When GetTrainingEndInfo gives a pose, its two frames alternate every 12
                    // ticks of frame_.
                    num13 = ((frame_ / 12 % 2 == 0) ? num18 : num19);
                }
                else
                {
                    int num21 = 0;
                    if (trainingData3 != null)
                    {
                        num21 = trainingData3.animation_;
                    }
                    // Otherwise animations 0–3 each map to a fixed body sprite. Any other value
                    // keeps the previous seb, and the big-success and failure blocks below fall
                    // back to sprites 3 and 4 for them.
                    switch (num21)
                    {
                        case 0:
                            seb = 18;
                            break;
                        case 1:
                            seb = 46;
                            break;
                        case 2:
                            seb = 21;
                            break;
                        case 3:
                            seb = 20;
                            break;
                    }
                    num13 = 0;
                    if (trainingBigBonus_ || type_ == TYPE_LEVELUP)
                    {
                        seb = 3;
                        switch (num21)
                        {
                            case 0:
                                seb = 48;
                                break;
                            case 1:
                                seb = 46;
                                break;
                            case 2:
                                seb = 50;
                                break;
                            case 3:
                                seb = 44;
                                break;
                        }
                        // The success and failure sprites flip between two frames based on
                        // GetBodyFrame four ticks behind frame_. The +1 on this line makes the
                        // success pose start on the opposite frame from the failure pose.
                        num13 = (1 + apdat_.GetBodyFrame(seb, frame_ - 4)) % 2;
                    }
                    if (trainingData3 != null && value2_ <= 0 && trainingData3.cost_ >= 0)
                    {
                        seb = 4;
                        switch (num21)
                        {
                            case 0:
                                seb = 49;
                                break;
                            case 1:
                                seb = 47;
                                break;
                            case 2:
                                seb = 51;
                                break;
                            case 3:
                                seb = 45;
                                break;
                        }
                        num13 = (0 + apdat_.GetBodyFrame(seb, frame_ - 4)) % 2;
                    }
                }
            }
            int num22 = num3;
            int num23 = num2 + 64 + 5;
            int num24 = 0;
            // Animation 12 uses frame 1 of the background sprite 11 and also gets an overlay,
            // drawn after the character.
            if (mode_ != 0 && type_ == TYPE_TRAINING && apdat_.trainingData_[list1_[select_]].animation_ == 12)
            {
                num24 = 1;
            }
            apdat_.resGame_.DrawSeb(g, d[9] + 10, num2, 11, num24);
            // A cheering second character is drawn left of the main one when trainingCheer_ is
            // set. It normally plays sprite 42, but copies the success or failure flip when the
            // main pose fell back to sprite 3 or 4. The main character then shifts 7 pixels left.
            if (trainingCheer_ != null)
            {
                data.TrainingData trainingData4 = apdat_.trainingData_[list1_[select_]];
                int num25 = 42;
                int bodyFrame = apdat_.GetBodyFrame(num25, frame_);
                if (seb == 3)
                {
                    num25 = 10;
                    bodyFrame = (1 + apdat_.GetBodyFrame(num25, frame_ - 4)) % 2;
                }
                if (seb == 4)
                {
                    num25 = 4;
                    bodyFrame = (0 + apdat_.GetBodyFrame(num25, frame_ - 4)) % 2;
                }
                apdat_.DrawChara(g, d[9] + 43, num23 - 5, num25, bodyFrame, trainingCheer_, 0, -1);
                num22 -= 7;
            }
            if (type_ == TYPE_TRAINING && mode_ != 0)
            {
                data.TrainingData trainingData5 = apdat_.trainingData_[list1_[select_]];
                // Per-training offsets move the character. offset[0] is added to x, and offset[1]
                // - offset[2] to y.
                int[] offset = trainingData5.GetOffset();
                num22 += offset[0];
                num23 += offset[1] - offset[2];
            }
            if (type_ == TYPE_TRAINING)
            {
                int num26 = num2 + 64 + 5 - 37;
                int num27 = chara_.energy_;
                // In mode 1 the gauge eases from current energy down to energy minus stamina over
                // 30 frames. Mode 2 shows the end value directly. chara_.energy_ itself is not
                // changed here.
                if (mode_ == 1 || mode_ == 2)
                {
                    data.TrainingData trainingData6 = apdat_.trainingData_[list1_[select_]];
                    if (mode_ == 1)
                    {
                        num27 = kairo.unity.graph.Graph.Easing(chara_.energy_, chara_.energy_ - trainingData6.stamina_, 30, frame_, 0);
                    }
                    else
                    {
                        num27 = chara_.energy_ - trainingData6.stamina_;
                    }
                }
                apdat_.DrawEnergyGauge(g, num3, num26, num27, chara_.GetEnergyMax(), 0.5f);
            }
            // The car variant is skipped for the failure fallback sprite 4.
            if (flag && seb != 4)
            {
                // The car's state value steps from 1 to 2 at frame 31 and to 3 at frame 36, and is
                // always 3 in mode 2. The rider pose is 5 on the second frame of the success flip,
                // and 2 otherwise.
                int num28 = 1;
                if (frame_ >= 36)
                {
                    num28 = 3;
                }
                else if (frame_ >= 31)
                {
                    num28 = 2;
                }
                if (mode_ == 2)
                {
                    num28 = 3;
                }
                int num29 = 0;
                // A character with useAuraType_ set is drawn with option 8, both on the car and
                // alone.
                if (chara_.useAuraType_ != 0)
                {
                    num29 = 8;
                }
                if (seb == 3 && num13 == 1)
                {
                    seb = 5;
                }
                else
                {
                    seb = 2;
                }
                apdat_.DrawCar(g, num22, num23, new game.paint.PaintCar(apdat_.carData_[0], num28, -1, -1, false, 0, 0, 0, 0).SetLoop(loopCounter_), new game.paint.PaintChara(chara_, seb, -1, num29, -1), 0, -1);
            }
            else
            {
                data.TrainingData trainingData7 = null;
                if (type_ == TYPE_TRAINING && mode_ != 0)
                {
                    trainingData7 = apdat_.trainingData_[list1_[select_]];
                }
                int num30 = 0;
                if (chara_.useAuraType_ != 0)
                {
                    num30 = 8;
                }
                apdat_.DrawChara(g, num22, num23, seb, num13, chara_, num30, -1);
            }
            // During the first 30 frames of mode 1, characters without an aura show bubble 22. Big
            // success shows bubble 0 throughout mode 2.
            if (mode_ == 1 && chara_.useAuraType_ == 0 && frame_ < 30)
            {
                apdat_.DrawFukidashi(g, num22, num23 - 35, 22, frame_, 1f);
            }
            if (mode_ == 2 && trainingBigBonus_)
            {
                apdat_.DrawFukidashi(g, num22, num23 - 35, 0, frame_, 1f);
            }
            if (mode_ != 0 && type_ == TYPE_TRAINING && apdat_.trainingData_[list1_[select_]].animation_ == 12)
            {
                // Overlay sprite 146 cycles through 6 frames, each held for 4 ticks of
                // loopCounter_.
                apdat_.resGame_.DrawSeb(g, num22, num23, 146, loopCounter_ / 4 % 6);
            }
            num3 = d[9] + 65;
            // Mode 0 training menu: five 16-pixel rows starting at scrollValue_, with the first
            // text column at d[9] + 65 and the price right-aligned at d[7] - 10.
            if (mode_ == 0 && type_ == TYPE_TRAINING)
            {
                num2++;
                DrawScroll(g, d, list1_.Length, 5, 0, 131072);
                int num31 = num2;
                g.PushFont(10);
                for (int i = scrollValue_; i < scrollValue_ + 5; i++)
                {
                    if (i >= list1_.Length)
                    {
                        break;
                    }
                    data.TrainingData trainingData8 = null;
                    if (list1_[i] != -1)
                    {
                        trainingData8 = apdat_.trainingData_[list1_[i]];
                    }
                    // The selected row gets an orange background and an arrow sprite at its right
                    // edge.
                    if (select_ == i)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 153, 0));
                        g.FillRect(num3 - 1, num2 - 2, d[7] - 10 - num3 + 1, 16f);
                    }
                    // Each visible row registers touch id 11 with value i | 131072, so the row
                    // index sits in the low bits. Rows whose list entry is -1 are drawn empty and
                    // get no touch option.
                    surface.GameView.AddTouch(g, 11, num3 - 1, num2 - 2, d[7] - 10 - num3 + 1, 16, i | 131072, (trainingData8 != null) ? kairo.unity.surface.TouchOption.Create(16) : null);
                    if (trainingData8 != null)
                    {
                        bool flag3;
                        // A row is greyed out when its cost cannot be paid or energy is below its
                        // stamina. A negative-cost row (one that pays the player) is also greyed
                        // out while chara_.Check(8) holds.
                        if (!apdat_.CheckMoney(trainingData8.GetCost(chara_)) || chara_.energy_ < trainingData8.stamina_)
                        {
                            flag3 = true;
                        }
                        else
                        {
                            flag3 = false;
                        }
                        if (trainingData8.cost_ < 0 && chara_.Check(8))
                        {
                            flag3 = true;
                        }
                        g.SetColor(30, 30, 30);
                        if (flag3)
                        {
                            g.SetColor(128, 128, 128);
                        }
                        g.DrawText(trainingData8.name_, num3, num2 + 1, 70f, 0);
                        // For negative costs the amount is negated and shown as "+" income, in
                        // blue unless the row is greyed out.
                        if (trainingData8.cost_ < 0)
                        {
                            if (!flag3)
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 255));
                            }
                            g.DrawString("+" + MyFormBase.YEN(-(long)trainingData8.GetCost(chara_)), d[7] - 10, num2 + 1, 4);
                        }
                        else
                        {
                            g.DrawString(MyFormBase.YEN(trainingData8.GetCost(chara_)), d[7] - 10, num2 + 1, 4);
                        }
                    }
                    if (select_ == i)
                    {
                        apdat_.resCom_.seb[0].Draw(g, d[7] - 5, num2 + 6, apdat_.resCom_.img, -1);
                    }
                    num2 += 16;
                }
                g.PopFont();
                num2 = num31;
                // A second pass over the same rows draws the "new" markers after the font is
                // popped, so they sit on top of the row text and highlight.
                for (int j = scrollValue_; j < scrollValue_ + 5; j++)
                {
                    if (j >= list1_.Length)
                    {
                        break;
                    }
                    if (list1_[j] != -1)
                    {
                        data.TrainingData trainingData8 = apdat_.trainingData_[list1_[j]];
                        if (trainingData8.new_)
                        {
                            apdat_.DrawNew(g, num3 - 6, num2 - 4, 0, 0.67f);
                        }
                    }
                    num2 += 16;
                }
            }
            else if (mode_ == 1)
            {
                // num32 centres text between the list column and the right margin.
                int num32 = num3 + (d[7] - 10 - num3) / 2;
                string text = string.Empty;
                if (type_ == TYPE_TRAINING)
                {
                    text = MyFormBase.LT("<0>中", apdat_.trainingData_[list1_[select_]].name_);
                }
                else
                {
                    text = "升级中";
                }
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString(text, num32, num2 + 20, 2);
                // The progress gauge runs for the first 40 frames, with 30 as its full length.
                if (frame_ < 40)
                {
                    apdat_.DrawSebGauge(g, num32 - 40, num2 + 50, 80, 154, frame_, 30L, 0, 3);
                }
                // Touch id 4 is registered every frame in modes 1 and 2, with no region.
                surface.GameView.AddTouch(4);
            }
            else if (mode_ == 2)
            {
                int num33 = num3 + (d[7] - 10 - num3) / 2;
                if (type_ == TYPE_TRAINING)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(MyFormBase.LT("<0>中", apdat_.trainingData_[list1_[select_]].name_), num33, num2 + 20, 2);
                }
                else if (type_ == TYPE_LEVELUP)
                {
                    // Level-up result sequence: two status lines for frames 0–39, then from frame
                    // 52 the new level and, if energy is below maximum, an extra line. The gained
                    // levels are read from element [1] of the page_ entry of ary1_.
                    if (frame_ < 40)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString("升级中", num33, num2 + 20, 2);
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString("完成", num33, num2 + 50, 2);
                    }
                    else if (frame_ >= 52)
                    {
                        int num34 = num2 + 20 + 6;
                        int[] array = (int[])ary1_.ElementAt(page_);
                        g.SetColor(30, 30, 30);
                        g.DrawString(MyFormBase.LT("Lv." + (chara_.level_ + array[1]) + "升级!!", chara_.level_ + array[1]), num33, num34, 2);
                        if (chara_.energy_ < chara_.GetEnergyMax())
                        {
                            g.DrawString("气力回复了。", num33, num34 + 18, 2);
                        }
                    }
                    // Sprite 56 rises 20 pixels above the character by easing over 10 frames,
                    // starting from frame 50.
                    apdat_.resCom_.DrawSeb(g, num22, num23 - 30 - kairo.unity.graph.Graph.Easing(0, 20, 10, frame_, 50), 56);
                }
                surface.GameView.AddTouch(4);
            }
            // The training outcome line appears from frame 43 of mode 1 and throughout mode 2.
            if (type_ == TYPE_TRAINING && (mode_ == 2 || (mode_ == 1 && frame_ >= 43)))
            {
                data.TrainingData trainingData9 = apdat_.trainingData_[list1_[select_]];
                int num35 = num2 + 50;
                if (mode_ == 1)
                {
                    // In mode 1 the text starts below its row, with offset 12 - (frame_ - 46)
                    // through ClampMax. It moves up as frames pass, and the 12-pixel clip hides it
                    // while it is outside the strip. In mode 2 it sits at the final row.
                    int num36 = frame_ - 46;
                    num35 += 12 - main.AppData.ClampMax(num36, 12);
                }
                g.SetClip(0f, num2 + 50, 240f, 12f);
                int num37 = num3 + (d[7] - 10 - num3) / 2;
                // Checks go in order: paying jobs show the reward value3_, then big success, then
                // failure (no value2_ gain), and otherwise plain completion.
                if (trainingData9.cost_ < 0)
                {
                    g.SetColor(30, 30, 30);
                    g.DrawString(MyFormBase.LT("报酬 <0>", MyFormBase.YEN(value3_)), num37, num35, 2);
                }
                else if (trainingBigBonus_)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 255));
                    g.DrawString("大成功!!", num37, num35, 2);
                }
                else if (value2_ <= 0 && trainingData9.cost_ >= 0)
                {
                    g.SetColor(30, 30, 30);
                    g.DrawString("失败…", num37, num35, 2);
                }
                else
                {
                    g.SetColor(30, 30, 30);
                    g.DrawString("完成", num37, num35, 2);
                }
                g.ClearClip();
            }
            num2 = d[2] - 32 - 1;
            int[] array2 = null;
            // Predicted stat changes are computed only for a real selected training in mode 0.
            // array2 is indexed by status id.
            if (mode_ == 0 && type_ == TYPE_TRAINING && select_ < list1_.Length && list1_[select_] != -1)
            {
                data.TrainingData trainingData9 = apdat_.trainingData_[list1_[select_]];
                array2 = apdat_.GetTrainingUpStatusTest(trainingData9, chara_);
            }
            int num38 = 0;
            for (int k = num38; k < 6; k++)
            {
                // Six stats are laid out in two rows of three. k % 3 selects the column cell from
                // GetEvenlyDivisionArea, and k / 3 moves down 16 pixels. TRAINING_TO_STATUS maps
                // the slot to the status id used everywhere below.
                int num39 = data.TrainingData.TRAINING_TO_STATUS[k];
                int[] evenlyDivisionArea = apdat_.GetEvenlyDivisionArea(d[9] + 2, d[7], 5, k % 3, 3, true);
                int num40 = num2 + k / 3 * 16;
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
                kairo.unity.ui.Font font = g.GetFont(null);
                int size = font.GetSize();
                int num41 = 0;
                int num42 = 0;
                // When MyFormBase.En() is true, names use font 10 shifted 2 pixels down, and
                // numbers move 4 pixels right.
                if (MyFormBase.En())
                {
                    num42 = 4;
                    num41 = 2;
                    g.PushFont(10);
                }
                g.DrawString(data.Character.STATUSNAME[num39], evenlyDivisionArea[0], num40 + num41);
                if (MyFormBase.En())
                {
                    g.PopFont();
                }
                if (mode_ == 0 && type_ == TYPE_TRAINING)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                    apdat_.DrawNumImage(g, 60, chara_.GetStatus(num39), evenlyDivisionArea[1] - 10 + num42, num40 + 2, 0, 4);
                    if (array2 != null)
                    {
                        int num43 = array2[num39];
                        if (num43 != 0)
                        {
                            int num44 = Math.Abs(num43);
                            int num45 = 0;
                            // The size of the predicted change sets the arrow count: 1–3 gives one
                            // arrow, 4–6 two, 7–9 three, and 10 or more four.
                            if (num44 >= 1)
                            {
                                num45++;
                            }
                            if (num44 >= 4)
                            {
                                num45++;
                            }
                            if (num44 >= 7)
                            {
                                num45++;
                            }
                            if (num44 >= 10)
                            {
                                num45++;
                            }
                            if (num45 > 0)
                            {
                                g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.67f, 0.67f, 0f, 0f));
                                // One arrow is drawn alone, two side by side, and three or four in
                                // a 2×2 grid, all at 0.67 scale. Frame 1 is used for a gain and
                                // frame 0 for a loss. For example, -5 gives two loss arrows next
                                // to each other.
                                int num46 = (num45 <= 2) ? 1 : 2;
                                int num47 = (num45 == 1) ? 1 : 2;
                                for (int l = 0; l < num45; l++)
                                {
                                    float num48 = evenlyDivisionArea[1] - 8 + num42;
                                    float num49 = num40 + 2.5f;
                                    if (num47 == 2)
                                    {
                                        num48 += 6f * (l % 2);
                                    }
                                    if (num46 == 2)
                                    {
                                        num49 += -2.5f + 6f * (l / 2);
                                    }
                                    apdat_.resCom_.DrawSeb(g, num48, num49, 181, (num43 > 0) ? 1 : 0);
                                }
                                g.PopMatrix();
                            }
                        }
                    }
                }
                else if (mode_ == 2)
                {
                    // list2_ holds the raw gain for each status. It is added to status_ for a
                    // moment, to measure how far GetStatus actually moves, and status_ is then
                    // restored. The delta drawn is the change as GetStatus reports it, not the raw
                    // amount.
                    int num50 = list2_[num39];
                    if (num50 != 0)
                    {
                        int num51 = chara_.status_[num39];
                        int num52 = chara_.GetStatus(num39);
                        chara_.status_[num39] += num50;
                        num50 = chara_.GetStatus(num39) - num52;
                        chara_.status_[num39] = num51;
                    }
                    // Timing starts 13 frames into mode 2. The signed delta blinks, visible for
                    // ticks 0–9 and 21–39 of num53.
                    int num53 = frame_ - 13;
                    if (num53 >= 0)
                    {
                        if (num53 < 10 || (20 < num53 && num53 < 40))
                        {
                            if (num50 < 0)
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(255, 0, 0));
                                g.DrawString(java.lang.JString.ValueOf(num50), evenlyDivisionArea[1] - 10, num40, 4);
                            }
                            else
                            {
                                if (num50 > 0)
                                {
                                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 255));
                                    g.DrawString("+" + num50, evenlyDivisionArea[1] - 10, num40, 4);
                                }
                            }
                        }
                        // Unchanged stats show their value from tick 40. Changed ones slide up
                        // into a 12-pixel clipped row from tick 45 over 12 frames, using number
                        // sprite 62 for a gain and 25 for a loss.
                        if (num50 == 0)
                        {
                            if (39 < num53)
                            {
                                apdat_.DrawNumImage(g, 60, chara_.GetStatus(num39) + num50, evenlyDivisionArea[1] - 10 + num42, num40 + 2, 0, 4);
                            }
                        }
                        else
                        {
                            if (44 < num53)
                            {
                                g.ClipRect(0f, num40, 240f, 12f, true);
                                g.SetColor(30, 30, 30);
                                int num54 = 60;
                                if (num50 > 0)
                                {
                                    num54 = 62;
                                }
                                else if (num50 < 0)
                                {
                                    num54 = 25;
                                }
                                apdat_.DrawNumImage(g, num54, chara_.GetStatus(num39) + num50, evenlyDivisionArea[1] - 10 + num42, num40 + 2 + kairo.unity.graph.Graph.Easing(12, 0, 12, num53 - 44, 0), 0, 4);
                                g.PopClip();
                            }
                        }
                    }
                }
            }
            num2 += 16;
            // After frame 69 of mode 2, sprite 5 frame 2 blinks at the bottom-right corner, shown
            // for 12 frames and hidden for 12 (counted from frame 56).
            if (mode_ == 2 && 69 < frame_)
            {
                int num55 = frame_ - 56;
                if (num55 / 12 % 2 == 0)
                {
                    apdat_.resCom_.DrawSeb(g, d[1] - 12, d[2] - 8, 5, 2);
                }
            }
        }

        /// <summary>
        /// Returns the number of frames used when playing a body sprite in mode 1. Sprites 65, 67,
        /// 68, 71, 72 and 74 drop their last three frames, which GetTrainingEndInfo uses as result
        /// poses. Sprite 66 clears loop so it stops on its last frame. For other sprites loop keeps
        /// the caller's value.
        /// </summary>
        int GetTainingMaxFrame(int seb, ref bool loop)
        {
            int maxFrame = apdat_.resBody_.seb[seb].GetMaxFrame();
            switch (seb)
            {
                case 65:
                case 67:
                case 68:
                case 71:
                case 72:
                case 74:
                    maxFrame -= 3;
                    break;
                case 66:
                    loop = false;
                    break;
            }
            return maxFrame;
        }

        /// <summary>
        /// Chooses the mode 2 result pose as {sprite, frame A, frame B}; the caller alternates A
        /// and B. It returns null for no training, for animations 0–3, for a negative sprite id,
        /// and for sprite 70, so the caller falls back to its fixed sprite mapping. type is 0 for
        /// normal, 1 for big success and 2 for failure.
        /// </summary>
        int[] GetTrainingEndInfo(data.TrainingData training, int type)
        {
            if (training == null)
            {
                return null;
            }
            int animation = training.animation_;
            if (animation == 0 || animation == 1 || animation == 2 || animation == 3)
            {
                return null;
            }
            int seb = training.GetSeb();
            if (seb < 0)
            {
                return null;
            }
            int maxFrame = apdat_.resBody_.seb[seb].GetMaxFrame();
            bool loop = false;
            // A frame count equal to the full one means the sprite has no reserved end frames.
            // Such trainings use the generic poses: sprite 18 for normal, and sprites 48 and 49
            // flipping frames 0 and 1 for success and failure.
            if (GetTainingMaxFrame(seb, ref loop) == maxFrame)
            {
                if (seb == 70)
                {
                    return null;
                }
                if (seb == 68)
                {
                    if (type == 0)
                    {
                        return new int[] { 68, 10, 10 };
                    }
                    if (type == 1)
                    {
                        return new int[] { 68, 10, 11 };
                    }
                    if (type == 2)
                    {
                        return new int[] { 68, 10, 12 };
                    }
                }
                if (type == 0)
                {
                    return new int[] { 18, 0, 0 };
                }
                if (type == 1)
                {
                    return new int[] { 48, 0, 1 };
                }
                if (type == 2)
                {
                    return new int[] { 49, 0, 1 };
                }
            }
            // Sprites with three reserved frames use them as the result. With a full count of 10,
            // normal is {7, 7}, big success {7, 8} and failure {7, 9}.
            maxFrame--;
            if (type == 0)
            {
                return new int[] { seb, maxFrame - 2, maxFrame - 2 };
            }
            if (type == 1)
            {
                return new int[] { seb, maxFrame - 2, maxFrame - 1 };
            }
            if (type == 2)
            {
                return new int[] { seb, maxFrame - 2, maxFrame };
            }
            return null;
        }

        /// <summary>
        /// Draws the research window: up to four scrollable item rows, a details area for the
        /// selected item below a separator, and a footer prompt. Rows register the same touch id 11
        /// with index | 131072 as the training menu.
        /// </summary>
        void TYPE_LABORATORY_Draw(kairo.unity.ui.Graphics g)
        {
            int[] d = DrawWindow(g, 218, 186, "可以研究全新的技术", 8, 24, 21, 4);
            int num = d[9] + 10;
            int num2 = base.GetBoxHeaderY(d[6]);
            DrawScroll(g, d, list1_.Length, 4, 0, 131072);
            num2 = base.GetBoxHeaderY(d[6]);
            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
            g.DrawString("等级", d[7] - 58 + (MyFormBase.En() ? -10 : 0), num2, 4);
            kairo.unity.ui.Font font = g.GetFont(null);
            int size = font.GetSize();
            g.DrawString("研究数据", d[7] - 5 + (MyFormBase.En() ? 10 : 0), num2, 4);
            num2 = d[6] + 10;

            // Each 18-pixel row shows the item icon, its rank sprite when GetRank is not -1, the
            // name, and the required devPoint_ right-aligned.
            for (int i = scrollValue_; i < scrollValue_ + 4; i++)
            {
                if (i >= list1_.Length)
                {
                    break;
                }
                data.ItemData itemData = apdat_.itemData_[list1_[i]];
                if (select_ == i)
                {
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    g.FillRect(num + 20 - 1, num2 - 1, d[7] - 10 - (num + 20) + 1, 14f);
                }
                surface.GameView.AddTouch(g, 11, num + 20 - 1, num2 - 1, d[7] - 10 - (num + 20) + 1, 14, i | 131072, kairo.unity.surface.TouchOption.Create(16));
                apdat_.resCom_.DrawSeb(g, num, num2 - 2, 8, itemData.GetIcon());
                int rank = itemData.GetRank();
                if (rank != -1)
                {
                    apdat_.resCom_.DrawSeb(g, d[7] - 70 + (MyFormBase.En() ? -10 : 0), num2, 34, rank);
                }
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(itemData.name_, num + 20, num2);
                // The point cost uses number sprite 139 when CheckPoint accepts it and sprite 63
                // when it does not.
                int seb = 139;
                if (!apdat_.CheckPoint(itemData.devPoint_))
                {
                    seb = 63;
                }
                apdat_.DrawNumImage(g, seb, itemData.devPoint_, d[7] - 10, num2, 0, 4);
                // While an item is marked new, a marker is drawn, and list2_ at the item's id is
                // incremented on every call that draws this row.
                if (itemData.new_)
                {
                    apdat_.resCom_.DrawSeb(g, num - 6, num2 - 2, 16);
                    list2_[itemData.id_]++;
                }
                if (select_ == i)
                {
                    apdat_.resCom_.seb[1].Draw(g, num - 10, num2 + 6, apdat_.resCom_.img, -1);
                }
                num2 += 18;
            }
            num2 = d[8] - 32 - 6;
            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(153, 153, 153));
            g.DrawLine(d[9] + 2, num2, d[7] - 3, num2, 1f);
            num2 += 6;
            data.ItemData itemData2 = null;
            if (select_ < list1_.Length)
            {
                itemData2 = apdat_.itemData_[list1_[select_]];
            }
            if (itemData2 != null)
            {
                // Items whose first script entry has code 9 are previewed as parts: the entry's
                // second value is unpacked into a game.Parts and passed to DrawPartsInfo. Other
                // items show their explanation text, wrapped to the window width.
                if (itemData2.execsScript_.Length > 0 && itemData2.execsScript_[0][0] == 9)
                {
                    game.Parts parts = apdat_.UnpackElements(itemData2.execsScript_[0][1]).Get<game.Parts>();
                    DrawPartsInfo(g, d[9] + 5, num2, d[10] - 10, parts, parts.GetData(), true, 10);
                }
                else
                {
                    g.PushFont(10);
                    kairo.unity.ui.TextLayout.Draw(g, itemData2.GetExplain(), d[9] + 5, num2, d[7] - 5 - (d[9] + 5), 26f, kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30), 6, 0);
                    g.PopFont();
                }
            }
            // The footer prompt is centred at x 120, under the details area.
            num2 = base.GetBoxFooterY(d[8]);
            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
            g.DrawString("点击后即可开始研究", 120f, num2, 2);
        }
	}
}
