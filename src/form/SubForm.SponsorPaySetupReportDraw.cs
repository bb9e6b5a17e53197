/*
 * Draws three SubForm windows: the sponsor payment table, the driving or practice view during car
 * setup, and the income and expense report. Each method sizes a window with DrawWindow and places
 * everything from the returned bounds array, where index 9 is used as the left edge, 7 as the
 * right edge, 6 as the top and 8 as the bottom of the content area. Most state (qlist1_, qlist2_,
 * qlist3_, ary4_, page_, select_, frame_) is only read. Some counters, such as the qlist2_ easing
 * counters, human_.frame_ and value1_, are advanced inside the draw, so each call should match one
 * rendered frame. Buttons register their touch areas with GameView.AddTouch right after they are
 * drawn.
 */
using System;
using kairo.unity;
using kairo.unity.ui;
using kairo.unity.math;
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.util;
using game;
using main;
using data;
using surface;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Two pages share this layout: page_ 0 lists each contracted sponsor's base fee and
        /// reward, and page_ 1 lists the goods sponsors supply. Cells on page 0 are revealed step
        /// by step: each stays hidden while its qlist1_ value is negative. qlist1_ needs one row
        /// per contract plus one extra row, at index contracts.Length, whose [0] holds the total.
        /// </summary>
        void TYPE_SPONSOR_PAY_Draw(Graphics g)
        {
            string TXT_SPONSORPAY = "支付赞助费";
            string title = LT(TXT_SPONSORPAY);
            SponsorData[] contracts = apdat_.GetContractSponsors();
            // The base height is the constant TYPE_BUY_BILLING_ITEM, which fits four sponsors;
            // each extra sponsor adds an 18-pixel row, e.g. six contracts add (6 - 4) * 18 = 36.
            int addH = TYPE_BUY_BILLING_ITEM;
            if (contracts.Length > 4) {
                addH += (contracts.Length - 4) * 18;
            }
            int[] windows = DrawWindow(g, 232, addH, title, 8, 8, 21, 4);
            // Sponsor icons start 5 pixels inside the content's left edge; the name follows 20
            // pixels further right.
            int left = windows[9] + 5;

            int top = windows[6];
            // Columns are laid out from the right edge. right0 starts the reward column,
            // TYPE_GETITEM + 2 in from the edge. left0 starts the base-fee column a further
            // TYPE_GETITEM to the left. The sponsor column runs from the left edge to left0.
            int right0 = windows[7] - 5 - TYPE_GETITEM + 3;
            int left0 = right0 - TYPE_GETITEM;

            // top is reassigned so the header baseline sits 6 pixels below the content top.
            top = windows[6] + 6;
            g.PushFont(10);
            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            // Each header is centred in its column, here at the midpoint between the left edge and
            // left0; the fee and reward headers use the same midpoint rule for their columns.
            g.DrawString("赞助商", windows[9] + (left0 - windows[9]) / 2, top + 1, 2);

            if (page_ == 0) {
                g.DrawString("基本费用", left0 + (right0 - left0) / 2, top + 1, 2);
                g.DrawString("奖励", right0 + (windows[7] - right0) / 2, top + 1, 2);
            }
            else {
                // Page 1 has no money columns, so a single goods header starts at right0.
                g.DrawString("支给品", right0, top + 1, 2);
            }

            // After the 14-pixel header, a grey rule is drawn and rows begin 5 pixels below it.
            top += 14;
            g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
            g.DrawLine(windows[9] + 2, top, windows[7] - 3, top, 1);
            top += 5;
            for (int i = 0; i < contracts.Length; i++) {
                SponsorData sponsor = contracts[i];
                // On page_ 1 every icon and name is shown at once. On page_ 0 a sponsor's icon and
                // name appear only once qlist1_[i][0] turns non-negative.
                if (page_ == 1 || qlist1_[i][0] >= 0) {
                    apdat_.resCom_.DrawSeb(g, left, top - 2, 8, sponsor.icon_);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(sponsor.name_, left + 18 + 2, top + 1);
                }
                if (page_ == 0)
                {
                    int addX = 0, addY = 0;
                    // A money cell is drawn only when its qlist1_ value is non-negative. Its
                    // qlist2_ counter is post-incremented on every draw and passed to
                    // Graph.Easing, and the result is added to x, so the amount moves while it
                    // appears.
                    if (qlist1_[i][1] >= 0)
                    {
                        // The fee column's x is 3 pixels left of the right0 divider (windows[7] -
                        // 5 - TYPE_GETITEM). The reward column below uses the window edge minus 5.
                        int x = windows[7] - 5 - TYPE_GETITEM;
                        // Amounts of 10000 or more get their x moved 2 pixels right; the reward
                        // column below applies the same adjustment.
                        if (qlist1_[i][1] >= 10000) {
                            x += 2;
                        }
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(YEN(qlist1_[i][1]), x + Graph.Easing(-1, 0, 1, qlist2_[i][1]++) + addX, top + 1 + addY, 4);
                    }
                    if (qlist1_[i][2] >= 0)
                    {
                        int x = windows[7] - 5;
                        if (qlist1_[i][2] >= 10000) {
                            x += 2;
                        }
                        g.SetColor(30, 30, 30);
                        g.DrawString(YEN(qlist1_[i][2]), x + Graph.Easing(-1, 0, 1, qlist2_[i][2]++), top + 1 + addY, 4);
                    }
                }
                else
                {
                    // Only sponsors whose benefitType_ is 2 get a goods row. benefitContents_
                    // indexes apdat_.itemData_, and marker 103 is drawn at the right edge when the
                    // item's stock is at or below benefitValue_; for example, stock 3 against
                    // benefitValue_ 5 shows it.
                    if (sponsor.benefitType_ == 2) {
                        ItemData item = apdat_.itemData_[sponsor.benefitContents_];
                        apdat_.DrawIcon(g, left0 + 4, top - 2, item, false);
                        g.SetColor(30, 30, 30);
                        g.DrawText(item.name_, left0 + 4 + 18, top, 57 - 10, 0);
                        if (item.GetStock() <= sponsor.benefitValue_) {
                            apdat_.resGame_.DrawSebAnchor(g, windows[7] - 5, top + 0.5f, 103, 0, 4);
                        }
                    }
                }
                // Every sponsor takes 18 pixels even when nothing was drawn for it, so rows keep
                // their positions while cells are revealed.
                top += 18;
            }

            // The total row sits 18 pixels above the bottom margin. The divider at left0 runs to
            // the bottom so it also splits the total row. The right0 divider, drawn only on page
            // 0, stops at the total line because the total spans both money columns.
            int YEN_SUMTOP = windows[8] - 3 - 18;
            g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
            g.DrawLine(left0, windows[6] + 2, left0, windows[8] - 3, 1);
            if (page_ == 0) {
                g.DrawLine(right0, windows[6] + 2, right0, YEN_SUMTOP, 1);
            }
            g.DrawLine(windows[9] + 2, YEN_SUMTOP, windows[7] - 3, YEN_SUMTOP, 1);
            top = windows[8] - 17;

            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            g.DrawString("合计", windows[9] + (left0 - windows[9]) / 2, top + 1, 2);
            // The total comes from the extra row qlist1_[contracts.Length][0] and is centred
            // across both money columns. It is eased vertically through
            // qlist2_[contracts.Length][2], and page_ 1 shows it without waiting for the reveal.
            if (page_ == 1 || qlist1_[contracts.Length][0] >= 0) {
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(YEN(qlist1_[contracts.Length][0]), left0 + (windows[7] - left0) / 2, top + 1 + Graph.Easing(-2, 0, 1, qlist2_[contracts.Length][2]++), 2);
            }

            g.PopFont();

            // The command button appears, and becomes touchable, only after select_ has reached
            // qlist1_.Length, i.e. once every row including the total has been revealed. On page 0
            // the label is 继续 when any contract has benefitType_ 2 and 接受 otherwise; both pages
            // register touch id 2.
            if (page_ == 0) {
                if (select_ >= qlist1_.Length) {
                    int ads = 0;
                    for (int i = 0; i < contracts.Length; i++) {
                        if (contracts[i].benefitType_ == 2) {
                            ads++;
                        }
                    }
                    top = GetBoxFooterY(windows[8]);
                    int[] area1 = DrawCommand(g, ads > 0 ? "继续" : "接受", TYPE_PARTS_INFO, top, 2, true, 10, true);
                    GameView.AddTouch(g, 2, area1[0], area1[1], area1[2], area1[3]);
                }
            }
            else {
                if (select_ >= qlist1_.Length) {
                    top = GetBoxFooterY(windows[8]);
                    int[] area1 = DrawCommand(g, "接受", TYPE_PARTS_INFO, top, 2, true, 10, true);
                    GameView.AddTouch(g, 2, area1[0], area1[1], area1[2], area1[3]);
                }
            }
        }

        /// <summary>
        /// Shows the running or practice view: the car inside a clipped map view, a list of
        /// modifiers, phase bubbles, best and result times, a three-reel gear counter and an aura
        /// banner. page_, mode_ and frame_ select what appears. page_ 4 after frame 20 is the
        /// result phase.
        /// </summary>
        void TYPE_SETUP_Draw(Graphics g)
        {
            var driver = human_.driver_;
            int h = 0;
            // value3_ equal to 1 makes the window 16 pixels taller.
            if (value3_ == 1) {
                h = 16;
            }
            string title1 = "<0> 行驶中";
            // entry_.type_ 4 is handled as practice: the title changes here, and the time displays
            // further down are skipped.
            if (entry_.type_ == 4) {
                title1 = "<0> 练习中";
            }
            int[] bw = DrawWindow(g, 218, 206 + h, LT(title1, driver.name_), 8, 8, 8, 4);
            int x1 = bw[9];

            // The clip is the content area inset 2 pixels on every side, e.g. a 200 x 150 area
            // gives a 196 x 146 clip. It stays in force for the car, modifier list and times, and
            // is cleared before the corner sprites.
            int sx = bw[9] + 2;
            int sy = bw[6] + 2;
            int sw = bw[7] - bw[9] - 4;
            int sh = bw[8] - bw[6] - 4;
            g.SetClip(sx, sy, sw, sh);

            int baseY = bw[8] - TYPE_EVOLUTION_WINDOW;
            int gamenX = baseY + 12;

            // The car's y lies 12 + 30 + 15 pixels below baseY, plus carSetup_[CARSETUP_LINE]. Its
            // x is the right edge plus CARSETUP_POS minus CARSETUP_CAMERA, so raising the camera
            // value both moves the car left and changes the zoom passed below.
            int offsetY = gamenX + 30 + 15 + carSetup_[CARSETUP_LINE];
            int wayX;

            wayX = bw[7] + carSetup_[CARSETUP_POS] - carSetup_[CARSETUP_CAMERA];

            int auraId = 0;
            // DrawCar receives 0x10 as its last argument unless the driver's useAuraType_ is 2, in
            // which case it receives 0.
            if (driver.useAuraType_ != 2) {
                auraId = 0x10;
            }

            int zoom = carSetup_[CARSETUP_CAMERA];
            // DrawCar is placed between DrawViewFactorBegin and DrawViewFactorEnd, which take the
            // content bounds and the camera value as zoom; keep the two calls paired around it.
            apdat_.mapRace_.DrawViewFactorBegin(g, bw[9], bw[6], bw[7], bw[8], zoom, 5, int.MinValue);

            // Every draw resets human_.rapid_ to 0 and advances human_.frame_, so the car's frame
            // counter moves once per rendered frame.
            human_.rapid_ = 0.0f;
            human_.frame_++;
            apdat_.DrawCar(g, wayX, offsetY, human_, 5, auraId);

            apdat_.mapRace_.DrawViewFactorEnd(g);

            int setX = 8;
            float x2 = sx + 4;
            float y2 = sy + 4;
            g.PushFont(setX);
            // Each ary4_ entry is an object[] holding [0] an icon (a SkillData or an int sprite
            // frame), [1] the label string and [2] a signed percentage as int. Rows are 10.5
            // pixels apart (setX + 2.5), each over a translucent black strip about 82 pixels wide.
            for (int i = 0; i < ary4_.Size(); i++) {
                object[] o = (object[])ary4_.ElementAt(i);
                float x3 = x2 + 80;
                SkillData skill = null;
                if (o[0] is SkillData) {
                    skill = (SkillData)o[0];
                }
                g.SetColor(0, 0, 0, 128);
                g.FillRect(x2 - 1, y2 - 1, x3 - x2 + 2, setX + 2);
                g.SetColor(255, 255, 255);

                if (skill != null) {
                    // Icons are scaled by setX / 14, here 8 / 14 ≈ 0.57, so they fit the 8-point
                    // rows.
                    float r = setX / 14f;
                    g.PushMatrix(Matrix.ScaleTemporary(r, r, 0, 0));
                    apdat_.DrawIcon(g, x2, y2, skill);
                    g.PopMatrix();
                }
                if (o[0] is int) {
                    float r = setX / 14f;
                    g.PushMatrix(Matrix.ScaleTemporary(r, r, 0, 0));
                    apdat_.resCom_.DrawSeb(g, x2, y2, TYPE_MARKET_NOTES, (int)o[0]);
                    g.PopMatrix();
                }

                g.DrawString((string)o[1], x2 + 10, y2);
                int num = (int)o[2];
                // Positive values show as +N% in cyan. Negative values show as N% with their own
                // minus sign, in a colour built from TYPE_GIFT. Zero shows no percentage.
                if (num > 0) {
                    g.SetColor(0, 255, 255);
                    g.DrawString("+" + num + "%", x3, y2, 4);
                }
                else if (num < 0) {
                    g.SetColor(255, TYPE_GIFT, TYPE_GIFT);
                    g.DrawString(num + "%", x3, y2, 4);
                }
                y2 = y2 + (setX + 2.5f);
            }
            g.PopFont();

            // On page_ 4 the bubble id comes from mode_: 0 gives 4, 1 gives 2, 2 gives 3 and 3
            // gives 5, and any other mode keeps -1. A fuelSpeckRatio_ below 100 overrides all of
            // these with 42.
            int statR = -1;
            if (page_ == 4) {
                if (mode_ == 0) {
                    statR = 4;
                }
                else if (mode_ == 1) {
                    statR = 2;
                }
                else if (mode_ == 2) {
                    statR = 3;
                }
                else if (mode_ == 3) {
                    statR = 5;
                }

                if (human_.fuelSpeckRatio_ < 100)
                {
                    statR = 42;
                }
                apdat_.DrawFukidashi(g, wayX, offsetY - 30, statR, 1, 1f);
            }
            // With aura type 2, bubble 21 shows on page_ 0 for frames 13 through 41.
            if (driver.useAuraType_ == 2 && page_ == 0 && 12 < frame_ && frame_ < 42) {
                apdat_.DrawFukidashi(g, wayX, offsetY - 30, 21, 1, 1f);
            }

            if (entry_.type_ != 4) {
                // The run time appears on page_ 4 after frame 20. Its y is built from
                // CARSETUP_DECIDE_LINE the same way the car's y uses CARSETUP_LINE.
                if ((page_ == 4) && (frame_ > 20)) {
                    int setY = gamenX + 30 + 15 + carSetup_[CARSETUP_DECIDE_LINE];
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    g.DrawStringBold(apdat_.GetTimeString(result_), 120, setY - 23, Graphics.GetColorOfRGB(0, 0, 255), 2);
                }

                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                g.DrawStringBold("最佳时间", bw[7] - 5 - TYPE_MEMBERLIST, bw[6] + 5, Graphics.GetColorOfRGB(60, 100, 200), 4);
                string time = "--:--:--";
                // An arg3_ of -1 keeps the --:--:-- placeholder.
                if (arg3_ != -1) {
                    time = apdat_.GetTimeString(arg3_);
                }

                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                g.DrawStringBold(time, bw[7] - 5, bw[6] + 5, Graphics.GetColorOfRGB(30, 30, 30), 4);
            }
            // The clip is cleared first so the two corner sprites at the content's top corners are
            // not cut off.
            g.ClearClip();
            apdat_.resCom_.DrawSeb(g, bw[9] + 2, bw[6] + 2, 2, 4);
            apdat_.resCom_.DrawSeb(g, bw[7] - 4, bw[6] + 2, 2, 5);
            // value1_ grows by 13 on every draw. While page_ is below 4 or frame_ is below 10,
            // value2_ records how far value1_ has passed setY1 (the horizontal centre minus
            // TYPE_TRAINING), e.g. 130 against 100 gives 30. After that, value2_ keeps its last
            // value.
            value1_ = value1_ + 13;

            int setY1 = bw[9] + (bw[7] - bw[9]) / 2 - TYPE_TRAINING;
            if (setY1 < value1_) {
                if ((page_ < 4) || (frame_ < 10)) {
                    value2_ = value1_ - setY1;
                }
            }

            // The gear block is drawn under a 0.5 scale, so its coordinates are in doubled units.
            // hGear and vGear are half the width and height of sprite 34's bounding rectangle.
            g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
            int hGear = apdat_.resRace_.seb[34].GetBoundingRect()[2] / 2;
            int vGear = apdat_.resRace_.seb[34].GetBoundingRect()[3] / 2;
            int x5 = TYPE_PARTS_INFO - hGear / 2;
            int y5 = bw[8] - vGear - 5;
            apdat_.resRace_.DrawSeb(g, x5, y5, 34);

            x1 = x5 + 16;
            int y11 = y5 + 22;
            int wGauge = TYPE_GETITEM;
            int hGauge = TYPE_TALENT_MENU;
            int[] col = new int[3] { 1, 2, 3 };
            // Three reels sit 31 units apart, each clipped to wGauge x hGauge. Each reel stacks
            // qlist2_[i][0], [1] and [2] at -22, 0 and +22 units. qlist3_[i][0] % 100 is a
            // percentage of the 22-unit step that shifts them up, e.g. 250 gives 50 * 22 / 100 =
            // 11 units.
            for (int i = 0; i < col.Length; i++) {
                int cx = x1 + 31 * i;
                int cy = y11;
                int hNumTbl = 22;
                g.PushClip(cx, cy, wGauge, hGauge);
                int y6 = y11 + (hGauge / 4) - (hNumTbl / 2) - qlist3_[i][0] % 100 * hNumTbl / 100;
                for (int i2 = 0; i2 < 3; i2++) {
                    int y7 = y6 + ((i2 - 1) * hNumTbl);
                    int n = Util.GetNumFigures(qlist2_[i][i2]);
                    // Numbers with three or more digits are squeezed to 80% width so they stay
                    // inside the reel.
                    if (n >= 3) {
                        g.PushMatrix(Matrix.ScaleTemporary(0.8f, 1.0f, 0, 0));
                    }
                    apdat_.DrawNumImage(g, TYPE_SKILL_INFO, qlist2_[i][i2], cx + wGauge / 2 / 2, y7 + hNumTbl / 2, 0, 34);
                    if (n >= 3) {
                        g.PopMatrix();
                    }
                }
                g.PopClip();
                // Frame sprite 35 is drawn after the clip is popped, so it lies over the numbers
                // and is not clipped itself.
                apdat_.resRace_.DrawSeb(g, cx, cy, 35);
            }
            g.PopMatrix();

            for (int i = 0; i < col.Length; i++) {
                int cx = x1 + 31 * i;
                // Marker sprite 64 is drawn under reel i when qlist3_[i][1] is at least 3 and
                // save_.ints[TYPE_LEVELUP + i] is positive but still below list1_[i].
                if (qlist3_[i][1] >= 3 && apdat_.save_.ints[TYPE_LEVELUP + i] > 0 && apdat_.save_.ints[TYPE_LEVELUP + i] < list1_[i]) {
                    apdat_.resCom_.DrawSebAnchor(g, cx + wGauge / 2 / 2, y5 + vGear - 10, 64, 0, 2);
                }
            }

            if ((page_ == 4) && (frame_ > 20)) {
                int j3 = frame_ - 20;
                // The sprite blinks on a 24-frame cycle: it is visible for 12 frames, then hidden
                // for 12. For example, frame 25 gives j3 5 and shows it, while frame 35 gives j3
                // 15 and hides it.
                if ((j3 / 12) % 2 == 0) {
                    apdat_.resCom_.DrawSeb(g, bw[1] - 12, bw[2] - 8, 5, 2);
                }
            }

            GameView.AddTouch(4);

            // The aura banner needs an aura level other than -1. It is shown on pages below 3, and
            // on page 3 only during its first 10 frames.
            if ((driver.auraLevel_ != -1) && ((page_ < 3) || ((page_ == 3) && (frame_ < 10)))) {
                string TXT_COUPON_AGAIN = "使用气场来提升性能!!";
                int wText = (g.StringWidth(TXT_COUPON_AGAIN) + 10);
                x2 = TYPE_PARTS_INFO - wText / 2;
                y2 = bw[2] + 3;
                // The banner is drawn in up to two passes. The second pass runs only while touch
                // region 3 with id 1310720 is held, and it redraws the banner under
                // PushRenderMode(1, 128, 255). The yellow caption is drawn only in the first pass.
                bool touching = view_.CheckTouch(3, 1310720);
                int[] seb = apdat_.resRace_.seb[64].GetSprite(1, 0);
                for (int pass = 0; pass < 2; pass++) {
                    if (pass == 1 && !touching) {
                        break;
                    }
                    if (pass == 1) {
                        g.PushRenderMode(1, 128, 255);
                    }
                    apdat_.resRace_.DrawSebAnchor(g, x2, y2, 64, 0, 4);
                    // The banner is built from a left cap, a repeated middle slice and a right
                    // cap. i3 advances by the same width each tile is drawn with, so the tiles sit
                    // edge to edge from x2 to x2 + wText, where the right cap is anchored.
                    for (int i3 = 0; i3 < wText; i3 += AppData.ClampMax(seb[4], wText - i3)) {
                        g.DrawImage(apdat_.resRace_.img[seb[1]], x2 + i3, y2, seb[2], seb[3], AppData.ClampMax(seb[4], wText - i3), seb[5]);
                    }
                    apdat_.resRace_.DrawSebAnchor(g, x2 + wText, y2, 64, 2, 1);
                    if (pass == 1) {
                        g.PopRenderMode();
                    }
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 0));
                    if (pass == 0) {
                        Util.DrawStringShadow(g, TXT_COUPON_AGAIN, 120f, y2 + 4, Graphics.GetColorOfRGB(0, 0, 0), 2);
                    }
                }
                // The touch area uses the same id that CheckTouch tests above and also answers to
                // the SELECT key.
                GameView.AddTouch(g, 3, (int)x2, (int)y2, wText, seb[5], 1310720, TouchOption.Create(1024).Keys(Key.SELECT));
            }
        }

        /// <summary>
        /// Shows apdat_.recordReports_[page_] as a two-page report: page_ 0 is monthly and page_ 1
        /// yearly. rpt[0] holds income and rpt[1] expense for six categories. page_ must be 0 or 1,
        /// both for TTL and for the fixed page count of 2 in the title.
        /// </summary>
        void TYPE_REPORT_Draw(Graphics g)
        {
            var TTL = new String[] { "月间", "年间" };
            // The title arguments are joined with tabs: <0> is the period word, <1> is page_ + 1
            // and <2> is the page count 2.
            string title = LT("收支报告(<0>) <1>/<2>", LT(TTL[page_]) + "\t" + (page_ + 1) + "\t" + 2);
            int[] bw = DrawWindow(g, 218, 170, title, 8, 24, 21, 7);
            int left = bw[9];

            int y = bw[6];
            y = GetBoxHeaderY(bw[6]);
            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            g.DrawString("收入", left + 83, y);
            g.DrawString("支出", left + 156, y);
            y = bw[6];
            long total = 0;
            long total1 = 0;
            long[][] rpt = apdat_.recordReports_[page_];

            // Rows 0 to 5 are 16 pixels apart, starting 9 below the content top, so row 5 sits at
            // top + 89. Both totals add every category, including amounts that REPORTFLAGS hides.
            for (int i = 0; i <= 5; i++) {
                int y2 = y + 9 + i * 16;
                String s = AppData.REPORTTEXT[i];
                long v = rpt[0][i];
                long w = rpt[1][i];
                total += v;
                total1 += w;
                // With En(), category labels use a 10-point font so longer text fits before the
                // income column.
                if (En()) {
                    g.PushFont(10);
                }

                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString(s, left + 53, y2, 4);

                if (En()) {
                    g.PopFont();
                }

                // REPORTFLAGS bit 1 shows a category's income (blue) and bit 2 its expense (red),
                // so a row can show one, both or neither.
                if (BitUtil.Check(AppData.REPORTFLAGS[i], 1)) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
                    g.DrawString(YEN(v), left + 119, y2, 4);
                }

                if (BitUtil.Check(AppData.REPORTFLAGS[i], 2)) {
                    g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
                    g.DrawString(YEN(w), left + 197, y2, 4);
                }

                g.SetColor(Graphics.GetColorOfRGB(240, 240, 255));
                g.DrawLine(left + 24, y2 + 12, bw[7] - 6, y2 + 12, 1);
            }

            // The totals row sits at the footer and uses the same x positions as the rows, so its
            // figures line up with the columns.
            y = GetBoxFooterY(bw[8]);
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            g.DrawString("合计", left + 53, y, 4);
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
            g.DrawString(YEN(total), left + 119, y, 4);
            g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
            g.DrawString(YEN(total1), left + 197, y, 4);
        }
    }
}
