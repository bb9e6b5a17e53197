/*
 * Draws two list screens. The first is a group panel shared by the group-info view and by the
 * pickers that choose a group for research, car development, tune-up, assignment, evolution,
 * analysis and race entry. The second is the car-creation screen, where a car type and then a
 * drive type are chosen. Both build a window with base.DrawWindow and place everything from the
 * int array it returns: index 6 is used as the top, 7 as the right edge, 8 as the bottom and 9 as
 * the left, and 10 and 11 as the clip width and height. Each command or slot registers a touch
 * area whose id carries its index in the low bits, and value3_ marks the highlighted command.
 */
using main;
using java.lang;
using java.util;
namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Picks the group, the title, and the count and index passed to DrawWindow by type_. Group
        /// info indexes groups_ with value1_ and adds the driver's name to the title when there is
        /// one. The race picker pages through list1_, and every other picker pages through all of
        /// groups_ by page_. For a type matching none of the branches, str stays null.
        /// </summary>
        private void TYPE_GROUPINFO_Draw(kairo.unity.ui.Graphics g)
        {
            game.Group group = null;
            string str = null;
            int valueB = 4;
            int @params, valueA;
            if (type_ == TYPE_GROUPINFO)
            {
                @params = apdat_.groups_.Length;
                valueA = value1_;
                group = apdat_.groups_[value1_];
                str = group.GetName();
                if (group.driver_ != -1)
                {
                    str = str + " - " + apdat_.characters_[group.driver_].name_;
                }
            }
            else if (type_ == TYPE_RACE_GROUP)
            {
                @params = list1_.Length;
                valueA = page_;
                group = apdat_.groups_[list1_[page_]];
                str = MyFormBase.LT("出场团队 ");
            }
            else
            {
                group = apdat_.groups_[page_];
                @params = apdat_.groups_.Length;
                valueA = page_;
                if (type_ == TYPE_RESEARCH_GROUP)
                {
                    str = "研究团队";
                }
                else if (type_ == TYPE_DEVCAR_GROUP)
                {
                    str = "开发团队";
                }
                else if (type_ == TYPE_TUNEUP_GROUP)
                {
                    str = "改良团队";
                }
                else if (type_ == TYPE_EMPROY_GROUP)
                {
                    str = "配属团队";
                }
                else if (type_ == TYPE_EVOLUTION_GROUP)
                {
                    str = "进化团队";
                }
                else if (type_ == TYPE_ANALYSIS_GROUP)
                {
                    str = "分析团队";
                }
            }
            // The window height is 0xba (186), reduced by 0x12 (18) to 168 for the dev-car and
            // race pickers.
            int num5 = 0xba;
            if (type_ == TYPE_DEVCAR_GROUP)
            {
                num5 -= 0x12;
            }
            if (type_ == TYPE_RACE_GROUP)
            {
                num5 -= 0x12;
            }
            int n = 0x25;
            // For group info on scroll page 1, the value n passed to DrawWindow drops from 0x25 to
            // 8.
            if ((type_ == TYPE_GROUPINFO) && (this.scrollValue_ == 1))
            {
                n = 8;
            }
            if (type_ == TYPE_GROUPINFO)
            {
                // For group info, the height eases from a tenth of itself (18 for 186) to its full
                // value as frame_ runs, using easing argument 5. The contents are skipped until
                // frame_ reaches 5, so only the growing window is drawn before that.
                num5 = kairo.unity.graph.Graph.Easing(num5 / 10, num5, 5, this.frame_, 0x50);
            }
            int[] numArray = base.DrawWindow(g, 0xda, num5, str, 8, 8, n, valueB, valueA, @params, 0, 0);
            if ((type_ != TYPE_GROUPINFO) || (this.frame_ >= 5))
            {
                if (type_ == TYPE_GROUPINFO)
                {
                    base.DrawScroll(g, numArray, 2, 1, 0, 0x20000);
                }
                int num7 = numArray[9] + 10;
                // The member row is placed from numArray[6]+7, which is the value left after the
                // last of these assignments.
                int boxHeaderY = GetBoxHeaderY(numArray[6]);
                boxHeaderY = GetBoxHeaderY(numArray[6]);
                boxHeaderY = numArray[6] + 7;
                // Mechanics default to body 8. When the group is busy with work, they use body
                // 0x0e, with frame 4 or 5 switching every BODY_PARAMS[14][1] ticks. mecWork_ 2
                // then overrides that with body 0x11, because it is checked afterwards.
                int imgType = 8;
                int bodyFrame = this.apdat_.GetBodyFrame(8, this.loopCounter_);
                if (group.CheckWorkOccupy())
                {
                    imgType = 0x0e;
                    bodyFrame = 4 + (this.loopCounter_ / main.AppData.BODY_PARAMS[imgType][1]) % 2;
                }
                if (group.mecWork_ == 2)
                {
                    imgType = 0x11;
                    bodyFrame = this.apdat_.GetBodyFrame(imgType, this.loopCounter_);
                }
                // There is one slot per mechanic up to GetMechanicMax(), plus slot 0 for the
                // driver, spaced 27 px (0x1b) apart and centred on 120. For example, 4 slots put
                // viewX at 80, 107, 134 and 161, because (3*27)/2 = 40.
                int num10 = this.apdat_.GetMechanicMax() + 1;
                for (int i = 0; i < num10; i++)
                {
                    int viewX = 120 - (((num10 - 1) * 0x1b) / 2) + (i * 0x1b);
                    int viewY = boxHeaderY + 30;
                    // The slot background uses frame 1 for the driver slot and frame 0 for the
                    // mechanic slots.
                    this.apdat_.resGame_.DrawSeb(g, viewX + 4, viewY, 0x13, (i == 0) ? 1 : 0);
                    if (i == 0)
                    {
                        int driver = group.driver_;
                        if (driver != -1)
                        {
                            this.apdat_.DrawChara(g, viewX, viewY, 1, this.apdat_.GetBodyFrame(1, this.loopCounter_), this.apdat_.characters_[driver], 8, -1);
                            if (type_ == TYPE_RACE_GROUP)
                            {
                                // Only the race picker draws the entry estimate, 25 px above the
                                // driver.
                                this.DrawEntryEstimate(g, viewX, viewY - 0x19, this.entry_, this.team_, group, this.car_, true, false);
                            }
                        }
                    }
                    else if ((i - 1) < group.mechanic_.Size())
                    {
                        int chara = ((java.lang.JInteger)group.mechanic_.ElementAt(i - 1)).IntValue();
                        this.apdat_.DrawChara(g, viewX, viewY, imgType, bodyFrame, this.apdat_.characters_[chara], 8, -1);
                    }
                    // A 30x40 touch area over each figure carries the id 0x1b0000 | slot together
                    // with the SELECT key.
                    surface.GameView.AddTouch(g, 3, viewX - 15, viewY - 0x23, 30, 40, 0x1b0000 | i, kairo.unity.surface.TouchOption.Create(0x802).Keys(kairo.unity.ui.Key.SELECT));
                }
                boxHeaderY += 0x21;
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x99, 0x99, 0x99));
                g.DrawLine(numArray[9] + 2, boxHeaderY, numArray[7] - 3, boxHeaderY, 1f);
                boxHeaderY += 6;
                // The stats block is drawn for every type except the dev-car picker. Labels are
                // always shown, but values appear only when there is a driver. The En() font push
                // and pop use the same condition, so they stay paired.
                if (type_ != TYPE_DEVCAR_GROUP)
                {
                    if (MyFormBase.En())
                    {
                        g.PushFont(10);
                    }
                    data.Character character = null;
                    if (group.driver_ != -1)
                    {
                        character = this.apdat_.characters_[group.driver_];
                    }
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    g.DrawString("成绩", numArray[9] + 10, boxHeaderY);
                    if (character != null)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(MyFormBase.LT("<0>战<1>胜", character.entryCount_ + "\t" + character.entryWin_), 0x73, boxHeaderY, 4);
                    }
                    boxHeaderY += 0x12;
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    // A prize total of 1,000,000 (0xf4240) or more moves the prize label 6 px
                    // left, from +10 to +4.
                    if ((character != null) && (character.prizeTotal_ >= 0xf4240))
                    {
                        g.DrawString("奖金", numArray[9] + 4, boxHeaderY);
                    }
                    else
                    {
                        g.DrawString("奖金", numArray[9] + 10, boxHeaderY);
                    }
                    if (character != null)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(MyFormBase.YEN(character.prizeTotal_), 0x73, boxHeaderY, 4);
                    }
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    g.DrawString("更新", 0x7d, boxHeaderY);
                    if (character != null)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawText(MyFormBase.YEN(character.GetReContractCost()), numArray[7] - 10 - 0x37, boxHeaderY, 0x37, 4);
                    }
                    if (MyFormBase.En())
                    {
                        g.PopFont();
                    }
                }
                // Group info shows the group's work text 40 px above the bottom, when the text is
                // not null.
                if (type_ == TYPE_GROUPINFO)
                {
                    boxHeaderY = numArray[8] - 20 - 20;
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    string workText = group.GetMecWorkText();
                    if (workText != null)
                    {
                        g.DrawString2(workText, 120, boxHeaderY, 2);
                    }
                    boxHeaderY = numArray[8] - 0x26;
                }
                // For the work pickers, a group with no members gets a red notice. A free group
                // gets an estimate, and a busy group gets a red status line chosen by mecWork_ (1,
                // 2, 5, 4, 6, 7); any other value draws an empty string.
                if (((type_ == TYPE_RESEARCH_GROUP) || (type_ == TYPE_DEVCAR_GROUP)) || ((type_ == TYPE_TUNEUP_GROUP) || (type_ == TYPE_EVOLUTION_GROUP)) || (type_ == TYPE_ANALYSIS_GROUP))
                {
                    if (MyFormBase.En())
                    {
                        g.PushFont(10);
                    }
                    boxHeaderY = numArray[8] - 20 - 20;
                    if (group.GetMemberNum() == 0)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0xff, 0, 0));
                        g.DrawString("没有成员。", 120, boxHeaderY, 2);
                    }
                    else if (!group.CheckWorkOccupy())
                    {
                        if (((type_ == TYPE_RESEARCH_GROUP) || (type_ == TYPE_TUNEUP_GROUP)) || ((type_ == TYPE_ANALYSIS_GROUP) || (type_ == TYPE_EVOLUTION_GROUP)))
                        {
                            string timeText = string.Empty;
                            if (type_ == TYPE_RESEARCH_GROUP)
                            {
                                // Each estimate is the group's time for the selected target,
                                // formatted by AppData.GetTimeText: itemData_ for research,
                                // carData_ with arg1_ for tune-up, car_ for analysis, data_ for
                                // evolution.
                                timeText = AppData.GetTimeText(group.GetResearchTime(this.itemData_, this.itemData_.GetResearchProgressMax()));
                            }
                            else if (type_ == TYPE_TUNEUP_GROUP)
                            {
                                timeText = AppData.GetTimeText(group.GetTuneTime(this.carData_, this.arg1_, this.carData_.GetTuneProgressMax(this.arg1_)));
                            }
                            else if (type_ == TYPE_ANALYSIS_GROUP)
                            {
                                timeText = AppData.GetTimeText(group.GetAnalysisTime(this.car_, this.car_.GetAnalysisProgressMax()));
                            }
                            else if (type_ == TYPE_EVOLUTION_GROUP)
                            {
                                timeText = AppData.GetTimeText(group.GetEvolutionTime(this.data_, this.apdat_.GetEvolutionTime(this.data_)));
                            }
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString2(MyFormBase.LT("", timeText), 120, boxHeaderY, 2);
                        }
                        else if (type_ == TYPE_DEVCAR_GROUP)
                        {
                            data.CarData data3 = this.carData_;
                            int num13 = 0;
                            if (this.kit_ != null)
                            {
                                num13 = this.kit_.grade_;
                            }
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                            // The opening phrase is singular for one member and plural otherwise,
                            // and the next line is the group's development comment for the car
                            // rank and kit_.
                            g.DrawString(((group.GetMemberNum() == 1) ? "我" : "我们") + "的技术力进行开发的话，", 120, boxHeaderY - 0x12, 2);
                            g.DrawString(group.GetDevelopComment(data3.GetRank(), false, this.kit_), 120, boxHeaderY, 2);
                        }
                    }
                    else
                    {
                        string str3 = string.Empty;
                        if (group.mecWork_ == 1)
                        {
                            str3 = "正在进行赛车的开发。";
                        }
                        else if (group.mecWork_ == 2)
                        {
                            str3 = "正在进行研究。";
                        }
                        else if (group.mecWork_ == 5)
                        {
                            str3 = "正在改良部件。";
                        }
                        else if (group.mecWork_ == 4)
                        {
                            str3 = "正在改良车种。";
                        }
                        else if (group.mecWork_ == 6)
                        {
                            str3 = "正在进行分析。";
                        }
                        else if (group.mecWork_ == 7)
                        {
                            str3 = "正在进行进化。";
                        }
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0xff, 0, 0));
                        g.DrawString(str3, 120, boxHeaderY, 2);
                    }
                    if (MyFormBase.En())
                    {
                        g.PopFont();
                    }
                }
                // The command row sits 20 px above the bottom of the window.
                boxHeaderY = numArray[8] - 20;
                if (type_ == TYPE_GROUPINFO)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                    if (group.driver_ == -1)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x80, 0x80, 0x80));
                    }
                    // When the current work can be skipped, the row is split into two evenly
                    // divided slots: slot 0 is a medal command costing GetMecWorkSkipMedal(), and
                    // slot 1 is a stop command. Both use the touch id 0xe0000 | k.
                    if (group.CanMecWorkSkip())
                    {
                        int medal = group.GetMecWorkSkipMedal();
                        for (int k = 0; k < 2; k++)
                        {
                            int[] numArray3 = this.apdat_.GetEvenlyDivisionArea(numArray[9] + 10, numArray[7] - 10, 10, k, 2);
                            if (k == 0)
                            {
                                int[] area = DrawCommandMedal(g, numArray3[2], boxHeaderY, medal, "完毕", 1, 2, k == value3_);
                                surface.GameView.AddTouch(g, 2, area[0], area[1], area[2], area[3], 0xe0000 | k);
                            }
                            else
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                                int[] numArray5 = base.DrawCommand(g, "中止", numArray3[0] + ((numArray3[1] - numArray3[0]) / 2), boxHeaderY, 2, k == value3_, 5, k == value3_);
                                surface.GameView.AddTouch(g, 2, numArray5[0], numArray5[1], numArray5[2], numArray5[3], 0xe0000 | k);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the two commands are training and repair orders. Both are
                        // disabled for a group with no members, and repair also needs
                        // GetRepairCars() to be non-zero and the group to be free. A disabled
                        // command is drawn grey but still registers the same touch id.
                        string[] strArray = new string[] { "训练", "下达修理指示" };
                        for (int j = 0; j < strArray.Length; j++)
                        {
                            int[] numArray6 = this.apdat_.GetEvenlyDivisionArea(numArray[9] + 10, numArray[7] - 10, 10, j, strArray.Length);
                            bool flag = true;
                            if ((group.GetMemberNum() == 0) || (((j == 0) && (group.GetMemberNum() <= 0)) || ((j == 1) && ((this.apdat_.GetRepairCars() == 0) || group.CheckWorkOccupy()))))
                            {
                                flag = false;
                            }
                            if (flag)
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                                int[] numArray4 = base.DrawCommand(g, strArray[j], numArray6[0] + ((numArray6[1] - numArray6[0]) / 2), boxHeaderY, 2, j == value3_, 5, j == value3_);
                                surface.GameView.AddTouch(g, 2, numArray4[0], numArray4[1], numArray4[2], numArray4[3], 0xe0000 | j);
                            }
                            else
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x80, 0x80, 0x80));
                                int[] numArray8 = base.DrawCommand(g, strArray[j], numArray6[0] + ((numArray6[1] - numArray6[0]) / 2), boxHeaderY, 2, j == value3_, 5, j == value3_, kairo.unity.ui.Graphics.GetColorOfRGB(0x80, 0x80, 0x80));
                                surface.GameView.AddTouch(g, 2, numArray8[0], numArray8[1], numArray8[2], numArray8[3], 0xe0000 | j);
                            }
                            if (j == 0)
                            {
                                // The training command gets a "new" mark when any trainingData_
                                // entry with state_ 1 has new_ set. The mark sits 5 px left of the
                                // text, whose left edge is the slot centre minus half the text
                                // width.
                                bool flag2 = false;
                                foreach (data.TrainingData data5 in this.apdat_.trainingData_)
                                {
                                    if ((data5 != null) && (data5.state_ == 1))
                                    {
                                        if (data5.@new_)
                                        {
                                            flag2 = true;
                                        }
                                    }
                                }
                                if (flag2)
                                {
                                    this.apdat_.DrawNew(g, ((numArray6[0] + ((numArray6[1] - numArray6[0]) / 2)) - (g.StringWidth(strArray[j]) / 2)) - 5, boxHeaderY - 4, 0, 0.67f);
                                }
                            }
                        }
                    }
                }
                else if (type_ == TYPE_RACE_GROUP)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                    // The race and assignment pickers draw one command and register its touch area
                    // without an id.
                    int[] numArray9 = base.DrawCommand(g, "设定", TYPE_PARTS_INFO, boxHeaderY, 2, true, 10, true);
                    surface.GameView.AddTouch(g, 2, numArray9[0], numArray9[1], numArray9[2], numArray9[3]);
                }
                else if (type_ == TYPE_EMPROY_GROUP)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                    int[] numArray10 = base.DrawCommand(g, "配属", TYPE_PARTS_INFO, boxHeaderY, 2, true, 10, true);
                    surface.GameView.AddTouch(g, 2, numArray10[0], numArray10[1], numArray10[2], numArray10[3]);
                }
                else
                {
                    string str4 = string.Empty;
                    if (type_ == TYPE_RESEARCH_GROUP)
                    {
                        str4 = "开始研究";
                    }
                    else if (type_ == TYPE_DEVCAR_GROUP)
                    {
                        str4 = "交给这个团队";
                    }
                    else if (type_ == TYPE_TUNEUP_GROUP)
                    {
                        str4 = "开始改良";
                    }
                    else if (type_ == TYPE_ANALYSIS_GROUP)
                    {
                        str4 = "分解之后进行分析";
                    }
                    else if (type_ == TYPE_EVOLUTION_GROUP)
                    {
                        str4 = "开始进化";
                    }
                    // The start command is drawn in dark text only when the group has members and
                    // is free. Otherwise it is grey, but its touch area is still registered.
                    if ((group.GetMemberNum() > 0) && !group.CheckWorkOccupy())
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                    }
                    else
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x80, 0x80, 0x80));
                    }
                    int[] numArray11 = base.DrawCommand(g, str4, TYPE_PARTS_INFO, boxHeaderY, 2, true, 10, true);
                    surface.GameView.AddTouch(g, 2, numArray11[0], numArray11[1], numArray11[2], numArray11[3]);
                }
                // Five stat panels are spread evenly across the footer. Each panel runs from the
                // previous panel's right edge (drawX) to its own right edge, so neighbouring
                // panels touch with no gap.
                boxHeaderY = GetBoxFooterY(numArray[8]);
                int drawX = 0;
                g.PushFont(8);
                for (int m = 0; m < 5; m++)
                {
                    int[] numArray12 = this.apdat_.GetEvenlyDivisionArea(numArray[9] + 3, numArray[7] - 3, 0, m, 5);
                    int num17 = boxHeaderY + 1;
                    if (m == 0)
                    {
                        drawX = numArray12[0];
                    }
                    string value6 = null;
                    int valueC = 0;
                    int num19 = 0;
                    bool frame = false;
                    bool flag5 = false;
                    // num19 restarts at 0 for each m, and each block tests m against the next
                    // value, so panel m shows the m-th block below. Reordering the blocks reorders
                    // the panels.
                    if (m == num19++)
                    {
                        value6 = "驾驶";
                        valueC = 0;
                        // Drive and charm set frame, which gives them an orange header instead of
                        // a blue one.
                        frame = true;
                        int num20 = group.GetDriverId();
                        if (num20 != -1)
                        {
                            valueC = this.apdat_.characters_[num20].GetDrivePower();
                        }
                        if (type_ == TYPE_RACE_GROUP)
                        {
                            // flag5 marks the stat that matters for the current picker (drive and
                            // charm for race, development for dev-car, repair speed for research),
                            // and it switches the number style from 0x3c to 0x39.
                            flag5 = true;
                        }
                    }
                    if (m == num19++)
                    {
                        value6 = "魅力";
                        valueC = group.GetCharm(-1);
                        frame = true;
                        if (type_ == TYPE_RACE_GROUP)
                        {
                            flag5 = true;
                        }
                    }
                    if (m == num19++)
                    {
                        value6 = "开发力";
                        valueC = group.GetDevelopmentPower(null, -1);
                        if (type_ == TYPE_DEVCAR_GROUP)
                        {
                            flag5 = true;
                        }
                    }
                    if (m == num19++)
                    {
                        value6 = "分析力";
                        valueC = group.GetAnalysys(-1);
                    }
                    if (m == num19++)
                    {
                        value6 = "修理速度";
                        valueC = group.GetRepairSpeed(-1);
                        if (type_ == TYPE_RESEARCH_GROUP)
                        {
                            flag5 = true;
                        }
                    }
                    int panelWidth = numArray12[1] - drawX;
                    int num22 = 8;
                    int num23 = 12;
                    int num24 = drawX;
                    g.SetColor(0xff, 0xff, 0xff);
                    // Each panel has a white body 25 px tall (8+12+5), a 10 px coloured header
                    // (8+2), and an outline around both.
                    g.FillRect(drawX, num17 - 1, panelWidth, num22 + num23 + 5);
                    if (frame)
                    {
                        g.SetColor(200, 100, 0x3c);
                    }
                    else
                    {
                        g.SetColor(0x3c, 100, 200);
                    }
                    g.FillRect(drawX, num17 - 1, panelWidth, num22 + 2);
                    g.SetColor(main.AppData.COLOR_RULED_LINE);
                    g.DrawRect2(drawX - 1, num17 - 2, panelWidth + 2, (num22 + num23) + 5 + 2);
                    g.DrawRect2(drawX - 1, num17 - 2, panelWidth + 2, num22 + 4);
                    g.SetColor(0xff, 0xff, 0xff);
                    g.DrawString(value6, num24 + (panelWidth / 2), num17, 2);
                    int type = flag5 ? 0x39 : 0x3c;
                    // The value is centred in the panel, at y = num17+8+3+6+0.5.
                    this.apdat_.DrawNumImage(g, type, valueC, (num24 + (panelWidth / 2)), ((num17 + num22) + 3) + (num23 / 2f) + 0.5f, 0, 0x22);
                    drawX = numArray12[1];
                }
                g.PopFont();
            }
        }

        /// <summary>
        /// Reads the highlighted car type from dataTable_[0] at list1_[0], as a kit (which may be
        /// null) and as car data, and the highlighted drive from dataTable_[1] at list1_[1]. car is
        /// the existing car at that index, and car2 is a sample built from the choice, with the
        /// drive applied only in mode 1. Every spec comparison below sets car against car2.
        /// </summary>
        private void TYPE_CREATE_CAR_Draw(kairo.unity.ui.Graphics g)
        {
            game.CarKit kit = this.dataTable_[0].List[this.list1_[0]].Get<game.CarKit>();
            data.CarData data2 = this.dataTable_[0].List[this.list1_[0]].Get<data.CarData>();
            data.DriveData drivedata = this.dataTable_[1].List[this.list1_[1]].Get<data.DriveData>();
            game.Car car = this.cars_[this.list1_[0]];
            game.Car car2 = this.apdat_.MakeSampleCar(data2, kit, (mode_ == 1) ? drivedata : null);
            // The kit's name is used when there is a kit; otherwise the car data's name is used.
            string carName = (kit != null) ? kit.GetName(false) : data2.GetName(0);
            string str2 = string.Empty;
            int num6 = -1;
            if (mode_ == 0)
            {
                str2 = "选择车种";
            }
            else if (mode_ == 1)
            {
                str2 = "选择驱动方式";
                num6 = drivedata.id_;
            }
            int prevItemNum = this.dataTable_[mode_].List.Count;
            int[] numArray4 = base.DrawWindow(g, 0xda, 0xba, str2, 8, 8, 8, 4);
            int drawX = numArray4[9] + 10;
            int boxHeaderY = GetBoxHeaderY(numArray4[6]);
            int num9 = 50;
            base.DrawScroll(g, numArray4, 2, 1, 0, -1);
            boxHeaderY = numArray4[6] + 8;
            g.PushFont(10);
            int num10 = drawX + num9 + 10 - 5;
            int num2 = boxHeaderY;
            // Spec values are right-aligned against num10 = drawX + 50, which is also where the
            // vertical divider sits.
            num10 = drawX + num9;
            int num18 = boxHeaderY;
            int num11 = boxHeaderY + 0x38 + 0x12;
            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x99, 0x99, 0x99));
            // Scroll page 0 shows the spec table, and any other page shows the description.
            if (this.scrollValue_ == 0)
            {
                int num12 = numArray4[6] + 0x15;
                g.DrawLine(drawX + num9, num12, drawX + num9, num11 - 1, 1f);
                g.DrawLine(numArray4[9] + 2, num12, numArray4[7] - 3, num12, 1f);
            }
            g.DrawLine(numArray4[9] + 2, num11, numArray4[7] - 3, num11, 1f);
            int num13 = num18 + 0x12;
            if (this.scrollValue_ == 0)
            {
                // The four main specs are drawn in rows 14 px apart, starting 18 px below the
                // header row.
                int[] numArray5 = new int[] { 0, 1, 2, 3 };
                for (int i = 0; i < numArray5.Length; i++)
                {
                    num2 = num13 + (i * 14);
                    int index = numArray5[i];
                    if (index != -1)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                        g.DrawString(data.CarData.SPECKNAMES[index], numArray4[9] + 10, num2);
                        int speck = car.GetSpeck(index, true, true);
                        int num16 = car2.GetSpeck(index, true, true);
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                        // The sample's value is the one printed. It is blue with up sprite 0x18
                        // when it beats the current car, red with sprite 0x19 when it is lower,
                        // and dark when equal.
                        if (speck < num16)
                        {
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 200));
                        }
                        else if (speck > num16)
                        {
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(200, 0, 0));
                        }
                        g.DrawString(java.lang.JString.ValueOf(num16), num10 - 4, num2, 4);
                        if (speck < num16)
                        {
                            this.apdat_.resCom_.DrawSeb(g, num10 - 3, num2, 0x18, 11);
                        }
                        else if (speck > num16)
                        {
                            this.apdat_.resCom_.DrawSeb(g, num10 - 3, num2, 0x19, 11);
                        }
                    }
                    else
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                        g.DrawString(data2.GetBodyStyle().name_, numArray4[9] + 10, num2);
                    }
                }
                int num17 = 0;
                int num19 = 0;
                int num20 = 0;
                // Eight entries form two columns of four, with column j/4 and row j%4. The -1
                // entry is the feature row, which shows the name of skillData_[feature_] and
                // records its right edge minus 10 and its y as the anchor for the balloon.
                int[] numArray6 = new int[] { 6, 7, 0x1a, -1, 0x16, 0x17, 0x18, 0x19 };
                for (int j = 0; j < numArray6.Length; j++)
                {
                    int num21 = j / 4;
                    int num22 = j % 4;
                    int[] numArray7 = this.apdat_.GetEvenlyDivisionArea(num10 + 8, numArray4[7] - 8, 8, num21, 2);
                    // The left column's right edge and the right column's left edge are each
                    // pushed 8 px right of the even split.
                    if (num21 == 0)
                    {
                        numArray7[1] += 8;
                    }
                    else
                    {
                        numArray7[0] += 8;
                    }
                    if (num21 == 1)
                    {
                        num17 = numArray7[0];
                    }
                    num2 = num13 + (num22 * 14);
                    int num23 = numArray6[j];
                    if (num23 == -1)
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                        g.DrawString("特性", numArray7[0], num2);
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(this.apdat_.skillData_[data2.feature_].name_, numArray7[1], num2, 4);
                        num19 = numArray7[1] - 10;
                        num20 = num2;
                    }
                    else
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                        g.DrawString(data.CarData.SPECKNAMES2[num23], numArray7[0], num2);
                        int num24 = car.GetSpeck2(num23, true, true);
                        int num25 = car2.GetSpeck2(num23, true, true);
                        // Mode 1 shows only the comparison sprites, 15 px inside the right edge.
                        // Mode 0 prints the coloured sample value.
                        if (mode_ == 1)
                        {
                            if (num24 < num25)
                            {
                                this.apdat_.resCom_.DrawSeb(g, numArray7[1] - 15, num2, 0x18, 11);
                            }
                            else if (num24 > num25)
                            {
                                this.apdat_.resCom_.DrawSeb(g, numArray7[1] - 15, num2, 0x19, 11);
                            }
                        }
                        else
                        {
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                            if (num24 < num25)
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 0xff));
                            }
                            else if (num24 > num25)
                            {
                                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0xff, 0, 0));
                            }
                            if (num21 == 0)
                            {
                                int num27 = numArray7[0] + 20;
                                string str3 = num25.ToString();
                                // Entry 0x1a is formatted with GetDecimalInt(v, 2, 0), SPECKPARAMS
                                // flag 0x100 uses GetDecimalInt(v, 2, 2), and flag 0x800 uses
                                // comma grouping. The unit is drawn just right of the number, and
                                // the right column uses GetSpeckText instead.
                                if (num23 == 0x1a)
                                {
                                    str3 = main.Util.GetDecimalInt(num25, 2, 0);
                                }
                                else if (kairo.unity.util.BitUtil.Check(data.CarData.SPECKPARAMS[num23][4], 0x100))
                                {
                                    str3 = main.Util.GetDecimalInt(num25, 2, 2);
                                }
                                else if (kairo.unity.util.BitUtil.Check(data.CarData.SPECKPARAMS[num23][4], 0x800))
                                {
                                    str3 = MyFormBase.Comma(num25);
                                }
                                string speckUnit = data.CarData.GetSpeckUnit(num23);
                                g.DrawString(str3, numArray7[1] - 10 - 4, num2, 4);
                                g.DrawString(speckUnit, numArray7[1] - 10, num2);
                            }
                            else
                            {
                                g.DrawString(data.CarData.GetSpeckText(num23, num25, true, true), numArray7[1], num2, 4);
                            }
                        }
                    }
                }
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                g.DrawString(data2.GetBodyStyle().name_, numArray4[9] + 10, num18);
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                // The car name starts at num10+26. The half-scale car preview is drawn from
                // (num10+16, num18+8) inside a local coordinate block, which must be ended before
                // the matrix is popped.
                g.DrawString(carName, num10 + 0x1a, num18);
                int num28 = (num10 + 0x1a) - 10;
                int num29 = num18 + 8;
                g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
                g.BeginLocalCoordination(ref num28, ref num29);
                this.apdat_.DrawCar(g, num28, num29, (kit == null) ? new game.paint.PaintCar(data2, 3, -1, -1, false, 0, 0, 0, 0) : new game.paint.PaintCar(kit, 3, 0, 0, 0, 0), 0, -1);
                g.EndLocalCoordination();
                g.PopMatrix();
                g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                g.DrawString("制造难度", (numArray4[7] - 10) - 15, num18, 4);
                // The rank sprite 0x22, at frame GetRank(), is anchored to the right edge beside
                // its label.
                this.apdat_.resCom_.DrawSebAnchor(g, numArray4[7] - 10, num18 - 1, 0x22, data2.GetRank(), 4);
                // When value1_ is 1, a balloon with the feature's explanation points at the
                // feature row. Its left x is passed through AppData.ClampMax with the game width
                // minus 30 minus the text width as its limit.
                if (this.value1_ == 1)
                {
                    data.SkillData data4 = this.apdat_.skillData_[data2.feature_];
                    int num30 = num19;
                    int width = g.StringWidth(data4.explain_);
                    int num5 = AppData.ClampMax(num30 - (width / 2), this.view_.GetGameWidth() - 30 - width);
                    int num7 = num20 - 2;
                    this.apdat_.DrawFukidashiWindow2(g, num5, num7, width, true, num30, data4.explain_, false);
                }
            }
            else
            {
                // On the description page, the text box height flag1 is
                // (boxHeaderY+74)-2-(num18+27) with both measured from numArray4[6]+8, which gives
                // 82-2-35 = 45 px.
                num18 = numArray4[6] + 8;
                boxHeaderY = num18;
                int num3 = numArray4[9] + 8;
                int viewY1 = num18 + 0x1b;
                int viewY2 = (numArray4[7] - 3) - num3;
                int flag1 = num11 - 2 - viewY1;
                g.PushFont(8);
                if (mode_ == 0)
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    g.DrawString("车种      : " + carName, numArray4[9] + 8, num18 + 1);
                    g.DrawString("车身风格 : " + data2.GetBodyStyle().name_, numArray4[9] + 8, (num18 + 1) + 11);
                    kairo.unity.ui.TextLayout.Draw(g, data2.GetExplain(), num3, viewY1, viewY2, flag1, kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200), 3, 0x11);
                    game.paint.PaintCar pcar = (kit != null) ? new game.paint.PaintCar(data2, 4, kit.color_, kit.grade_, false, 0, 0, 0, 0) : new game.paint.PaintCar(data2, 4, -1, -1, false, 0, 0, 0, 0);
                    game.paint.PaintChara pchara = new game.paint.PaintChara();
                    // The car is drawn with the driver of the first group that has one, or with a
                    // default PaintChara when none does.
                    foreach (game.Group local1 in this.apdat_.groups_)
                    {
                        int driver = local1.GetDriverId();
                        if (driver != -1)
                        {
                            pchara = new game.paint.PaintChara(this.apdat_.characters_[driver], -1, -1, 0, -1);
                            break;
                        }
                    }
                    // The car preview sits at the left edge plus 130, or 32 px further right when
                    // a kit is shown.
                    int num33 = numArray4[9] + 0x82;
                    if (kit != null)
                    {
                        num33 += 0x20;
                    }
                    this.apdat_.DrawCar(g, num33, num18 + 0x12, pcar.SetLoop(this.loopCounter_), pchara, 0, -1);
                }
                else
                {
                    g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200));
                    g.DrawString("引擎  : " + drivedata.engine_, numArray4[9] + 8, num18 + 1);
                    g.DrawString("驱动 : " + drivedata.drive_, numArray4[9] + 8, (num18 + 1) + 11);
                    kairo.unity.ui.TextLayout.Draw(g, drivedata.explain_, num3, viewY1, viewY2, flag1, kairo.unity.ui.Graphics.GetColorOfRGB(0x3c, 100, 200), 3, 0x11);
                }
                g.PopFont();
                boxHeaderY += 0x38;
            }
            boxHeaderY += 0x0f;
            // This pops the size-10 font pushed before the page branch, while the inner size-8
            // font is popped inside the branch.
            g.PopFont();
            // The swipe list fills the bottom of the window, with a height of ItemHeight+12, and
            // is clipped to the window's content area. Each row is drawn by CreateCarRender.
            int num34 = this.swipeBox_.ItemHeight + 12;
            g.PushClip(numArray4[9] + 2, numArray4[6], numArray4[10] - 5, numArray4[11]);
            this.swipeBox_.Draw(g, numArray4[9] + 2, numArray4[8] - num34, numArray4[10] - 5, num34, new game.ui.SwipeBox.ItemRender(this.CreateCarRender));
            g.PopClip();
        }
    }
}
