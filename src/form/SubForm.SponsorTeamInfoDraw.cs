/*
 * Draws the sponsor detail screens, the sponsor-slot summary and the four-page team information
 * window. Each method sizes a window with DrawWindow and places content from its bounds array,
 * where index 9 is used as the left edge, 7 as the right, 6 as the top and 8 as the bottom of the
 * content area. Paging and selection state (type_, page_, select_, scrollValue_, list1_, list2_,
 * qlist1_, ary1_, ary2_) is prepared elsewhere and only read here, except for the per-sponsor view
 * counter in list2_. Every button or selectable row registers a GameView.AddTouch area at the
 * position just drawn. Row ids are built as 0x20000 | index, or 0x1d0000 joined with row and
 * column.
 */
using System;
using java.util;
using kairo.unity.surface;
using kairo.unity.ui;
using kairo.unity.util;
using data;
using game;
using game.friend;
using main;
using surface;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// One method serves three screens chosen by type_: signing a contract, showing the current
        /// sponsor, and an introduction screen, which is the fallback. page_ indexes list1_, which
        /// holds sponsor ids, so list1_ must be non-empty and page_ within range. A scrollValue_ of
        /// 0 shows the reward track; any other value shows the sponsor's description.
        /// </summary>
        private void TYPE_SPONSOR_CONTRACT_Draw(Graphics g)
        {
            string core = string.Empty;
            if (type_ == TYPE_SPONSOR_CONTRACT)
            {
                core = "与赞助商签约";
            }
            else if (type_ == TYPE_SPONSOR_INFO)
            {
                core = "现在的赞助商";
            }
            else
            {
                core = "介绍赞助商";
            }
            // The window is paged, with page_ out of list1_.Length, and its title is the screen
            // name chosen above.
            int[] ns = DrawWindow(g, 198, 190, core, 8, 24, 21, 4, page_, list1_.Length, 0, 0);
            int paths = ns[9] + 10;
            int targetPath = GetBoxHeaderY(ns[6]);
            DrawScroll(g, ns, 2, 1, 0, -1);
            SponsorData sponsorData = apdat_.sponsorData_[list1_[page_]];
            // The header row holds the sponsor icon at the left, the business category 30 pixels
            // in, and the name centred at x 150.
            apdat_.resCom_.DrawSeb
            (
                g,
                ns[9] + 4,
                targetPath - 2,
                8,
                sponsorData.icon_
            );
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString(SponsorData.BUSINESS_CATEGORY[sponsorData.business_],
                ns[9] + 30,
                targetPath);
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            g.DrawString(sponsorData.name_, 150f, targetPath, 2);
            // Sponsors still flagged new_ get badge sprite 16 at the content's top-left corner.
            if (sponsorData.new_)
            {
                apdat_.resCom_.DrawSeb(g, ns[9], ns[6] - 1, 16);
            }
            int x = 0;
            int targetPath2 = ns[6] + 10;
            g.PushFont(10);
            if (scrollValue_ == 0)
            {
                int headerY = ns[6] + 14;
                targetPath2 = headerY + 10 + 16;
                int left = ns[9] + 10;
                int width = ns[7] - 10 - left;
                // The track heading sprite is drawn under a half-scale matrix, which is popped
                // before the reward icons are placed.
                g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
                apdat_.resGame_.DrawSebAnchor
                (
                    g,
                    120f,
                    headerY - 7,
                    TYPE_MATCHRACE_ENTRY,
                    0,
                    2
                );
                g.PopMatrix();
                for (int i = 0; i < sponsorData.rewards_.Length; i++)
                {
                    // Reward icons are 37 pixels apart and centred on left + width / 2. With three
                    // rewards the offsets are -37, 0 and +37. With two they are -18 and +19,
                    // because 37 / 2 truncates to 18.
                    x = left + width / 2 - (sponsorData.rewards_.Length - 1) * 37 / 2 + i * 37;
                    int numberY = targetPath2 + 19;
                    int itemId = sponsorData.rewards_[i][0];
                    int value = sponsorData.rewards_[i][1];
                    ItemData itemData = apdat_.itemData_[itemId];
                    // Item icons are enlarged 1.5 times and shifted 12 pixels left so they sit
                    // centred over x.
                    g.PushMatrix(Matrix.ScaleTemporary(1.5f, 1.5f, 0f, 0f));
                    apdat_.DrawIcon(g, x - 12f, targetPath2 - 5, itemData, false);
                    g.PopMatrix();
                    // Rewards at an index below rewardsGet_ count as earned: they show the
                    // TYPE_DUMMY2 stamp at half scale instead of their rewards_[i][1] number.
                    if (i < sponsorData.rewardsGet_)
                    {
                        g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
                        apdat_.resGame_.DrawSebAnchor
                        (
                            g,
                            x,
                            numberY - 2,
                            TYPE_DUMMY2,
                            0,
                            2
                        );
                        g.PopMatrix();
                    }
                    else
                    {
                        apdat_.DrawNumImage(g, 24, value, x, numberY, 0, 2);
                    }
                }
            }
            else
            {
                g.PushFont(12);
                // The description is laid out in a box as wide as the content minus 10, and three
                // 12-point lines tall.
                TextLayout.Draw
                (
                    g,
                    sponsorData.explain_,
                    ns[9] + 5,
                    ns[6] + 27,
                    ns[7] - ns[9] - 10,
                    3 * 12,
                    Graphics.GetColorOfRGB(30, 30, 30),
                    6,
                    0
                );
                g.PopFont();
            }
            // The info block starts 46 pixels above the content bottom and moves down 14 per row:
            // base pay, contract benefit, then satisfaction. Values start at valueX, 60 pixels in
            // from the left edge.
            targetPath = ns[8] - 4 - 42;
            int valueX = ns[9] + 10 + 40 + 10;
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString("赞助费", paths, targetPath);
            g.SetColor(30, 30, 30);
            g.DrawText(MyFormBase.YEN(sponsorData.GetBasePay()), valueX, targetPath, ns[7] - valueX,
                0);
            targetPath += 14;
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString("签约赠品", paths, targetPath);
            string text = sponsorData.GetBenefitExplain();
            // When GetBenefitExplain returns null, the benefit value is left blank and only its
            // label shows.
            if (text != null)
            {
                g.SetColor(30, 30, 30);
                g.DrawText(sponsorData.GetBenefitExplain(), valueX, targetPath, ns[7] - valueX,
                    0);
            }
            targetPath += 14;
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString("活动评价", paths, targetPath);
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            // The satisfaction number is right-aligned 10 pixels from the right edge. The gauge
            // runs from valueX to 30 pixels short of that, scaled against GetSatisfactionMax.
            g.DrawString(java.lang.JString.ValueOf(sponsorData.satisfaction_), ns[7] - 10, targetPath, 4);
            x = valueX;
            apdat_.DrawSebGauge
            (
                g,
                x,
                targetPath,
                ns[7] - 10 - 30 - x,
                TYPE_DUMMY1,
                sponsorData.satisfaction_,
                sponsorData.GetSatisfactionMax(),
                4,
                3);
            g.PopFont();
            targetPath = GetBoxFooterY(ns[8]);
            // On the contract screen, while the current sponsor has cancelLock_ set, a notice
            // naming the next allowed weekday replaces the button. calendar[3] is the weekday
            // index that AppData.WEEKS is read with. It is advanced mod 7, starting one day past
            // its current value, until it equals some SPONSOR_DAY[i] - 1, so SPONSOR_DAY holds
            // values 1 to 7. For example, 5 with SPONSOR_DAY {1} checks 6, then 0, and picks 0. If
            // no entry lies in 1 to 7, the loop cannot end.
            if (type_ == TYPE_SPONSOR_CONTRACT && building_.GetSponsor() != null && building_.GetSponsor().cancelLock_)
            {
                int[] calendar = apdat_.GetCalendar(null, false);
                int weekday = -1;
                while (weekday == -1)
                {
                    calendar[3] = (calendar[3] + 1) % 7;
                    for (int i = 0; i < SponsorData.SPONSOR_DAY.Length; i++)
                    {
                        if (SponsorData.SPONSOR_DAY[i] - 1 == calendar[3])
                        {
                            weekday = calendar[3];
                            break;
                        }
                    }
                }
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString(LT("在<0>前无法变更。", AppData.WEEKS[weekday].Trim()), 120f, targetPath, 2);
            }
            else if (type_ == TYPE_SPONSOR_CONTRACT)
            {
                // The button depends on whether the shown sponsor is the building's current one:
                // other sponsors offer 申请签约, and the current sponsor offers a red 解除契约. The local
                // array holds the rectangle DrawCommand returns, which becomes touch area id 2.
                int[] calendar;
                if (building_.GetSponsor() != sponsorData)
                {
                    g.SetColor(30, 30, 30);
                    calendar = DrawCommand(g, "申请签约", TYPE_PARTS_INFO, targetPath, 2, true, 10, true);
                }
                else
                {
                    g.SetColor(255, 0, 0);
                    calendar = DrawCommand
                    (
                        g,
                        "解除契约",
                        TYPE_PARTS_INFO,
                        targetPath,
                        2,
                        true,
                        10,
                        true,
                        Graphics.GetColorOfRGB(255, 0, 0)
                    );
                }
                GameView.AddTouch(g, 2, calendar[0], calendar[1], calendar[2], calendar[3]);
            }
            else if (type_ == TYPE_SPONSOR_INTRODUCTION)
            {
                // The introduction screen offers only the search button, with the same touch id 2.
                g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                int[] calendar = DrawCommand(g, "寻找赞助商", TYPE_PARTS_INFO, targetPath, 2, true, 10, true);
                GameView.AddTouch(g, 2, calendar[0], calendar[1], calendar[2], calendar[3]);
            }
            else
            {
                // This branch is the current-sponsor screen, which offers only cancellation.
                g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                int[] calendar = DrawCommand(g, "解除契约", TYPE_PARTS_INFO, targetPath, 2, true, 10, true);
                GameView.AddTouch(g, 2, calendar[0], calendar[1], calendar[2], calendar[3]);
            }
            // The sponsor's character is animated by taking loopCounter_ modulo the frame count of
            // resident sprite 2, so the animation repeats forever.
            apdat_.DrawResident
            (
                g,
                ns[9] + 3,
                ns[2] - 3,
                2,
                loopCounter_ % apdat_.resResident_.seb[2].GetMaxFrame(),
                apdat_.characters_[sponsorData.character_]
            );
            // list2_ is indexed by sponsor id_ and is incremented once per draw of that sponsor,
            // when it exists.
            if (list2_ != null)
            {
                list2_[sponsorData.id_]++;
            }
        }
        
        /// <summary>
        /// Summarises sponsor slots. Row 0 shows the number of contracted sponsors with their
        /// combined base pay (touch id 0x20000). Row 1 shows the free slots, GetSponsorSpace minus
        /// the number of contracts (touch id 0x20001). select_ highlights one row and picks the
        /// footer hint.
        /// </summary>
        private void TYPE_SPONSOR_SPACE_Draw(Graphics g)
        {
            SponsorData[] contractSponsors = apdat_.GetContractSponsors();
            int[] ns = DrawWindow(g, 202, 150 + (En() ? 16 : 0), LT("<0> 赞助商", apdat_.teamData_[0].GetName()), 8, 8, 21, 4);
            int paths = ns[9] + 10;
            int y = GetBoxHeaderY(ns[6]);
            y = ns[8] - 50;
            int offsetY = 0;
            // The English layout moves the decorative scene up 20 pixels, which leaves room for
            // the taller window and the shifted rows below.
            if (En())
            {
                offsetY = -20;
            }
            // The scene is four fixed sprites at x 70, 90, 120 and 150, plus a resident figure at
            // 170, all on the same baseline.
            apdat_.resGame_.DrawSeb
            (
                g,
                120f,
                y + offsetY,
                8,
                0
            );
            apdat_.resGame_.DrawSeb
            (
                g,
                70f,
                y + offsetY,
                7,
                0
            );
            apdat_.resGame_.DrawSeb
            (
                g,
                90f,
                y + offsetY,
                7,
                1
            );
            apdat_.resGame_.DrawSeb
            (
                g,
                150f,
                y + offsetY,
                7,
                2
            );
            apdat_.DrawResident(g, 170f, y + offsetY, 0, 0, 0);
            // The first row sits 37 pixels above the content bottom; the second follows 17 pixels
            // lower.
            y = ns[8] - 17 - 12 - 8;
            int sponsorSpace = apdat_.GetSponsorSpace();
            int value = contractSponsors.Length;
            int freeSpace = sponsorSpace - contractSponsors.Length;
            int totalPay = 0;
            // totalPay adds every contract's GetBasePay as an int, e.g. sponsors paying 1000, 2000
            // and 500 give 3500.
            for (int i = 0; i < contractSponsors.Length; i++)
            {
                totalPay += contractSponsors[i].GetBasePay();
            }
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString(LT("", value), paths, y + (En() ? -26 : 0));
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            // The pay figure is a command, not plain text, so it is highlighted and made touchable
            // when select_ is 0.
            int[] command =  DrawCommand
            (
                g,
                MyFormBase.YEN(totalPay),
                ns[7] - 10,
                y + (En() ? -10 : 0),
                4,
                select_ == 0,
                select_ == 0
            );
            GameView.AddTouch(g, 3, command[0], command[1], command[2], command[3], 0x20000);
            y += 17;
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            g.DrawString("剩余赞助商位置", paths, y + (En() ? -14 : 0));
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            command = DrawCommand(g, LT("", freeSpace), ns[7] - 10, y, 4, select_ == 1, select_ == 1);
            GameView.AddTouch(g, 3, command[0], command[1], command[2], command[3], 0x20001);
            bool hasNew = false;
            // The new badge appears when any sponsor is non-null, enabled, in state_ 1 and still
            // flagged new_. The scan does not stop at the first match, which does not change the
            // result.
            for (int j = 0; j < apdat_.sponsorData_.Length; j++)
            {
                SponsorData sponsorData = apdat_.sponsorData_[j];
                if (sponsorData != null && sponsorData.CheckEnable() && sponsorData.state_ == 1 && sponsorData.new_)
                {
                    hasNew = true;
                }
            }
            if (hasNew)
            {
                // The badge sits 52 pixels inside the right edge, or 104 in the English layout,
                // next to the free-slot figure.
                apdat_.resCom_.DrawSeb
                (
                    g,
                    ns[7] - 52 + (En() ? -52 : 0),
                    y + 2,
                    16
                );
            }
            y = GetBoxFooterY(ns[8]);
            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
            if (select_ == 0)
            {
                g.DrawString("可以查看现在的赞助商", 120f, y, 2);
            }
            else
            {
                g.DrawString("寻找新的赞助商", 120f, y, 2);
            }
        }
        /// <summary>
        /// Team information over four fixed pages: 0 is an overview with members and statistics, 1
        /// is a grid of cars, 2 lists licences and 3 is the team history. Pages 1 to 3 are
        /// scrollable lists sized from qlist1_, list2_ and ary2_.
        /// </summary>
        private void TYPE_TEAMINFO_Draw(Graphics g)
        {
            int pageCount = 4;
            
            int[] ns = DrawWindow(g, 218, 186, " 队伍情报", 8, 24, 8, 4, page_, pageCount, 0, 0);
            TeamData teamData = apdat_.teamData_[0];
            int paths = ns[9] + 10;
            int targetPath = GetBoxHeaderY(ns[6]);
            if (page_ == 0)
            {
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(teamData.GetName(), 120f, targetPath, 2);
                targetPath = ns[6] + 12 + 30;
                // Members are centred on x 120 using the horizontal span list1_[1] - list1_[0]; a
                // span of 80 gives baseX 80. Each ary1_ entry is int[] {character id, x offset, y
                // offset}.
                int baseX = 120 - (list1_[1] - list1_[0]) / 2;
                for (int i = 0; i < ary1_.Size(); i++)
                {
                    int[] member = (int[]) ary1_.ElementAt(i);
                    int charaId = member[0];
                    // Characters that pass Check(4) are drawn with motion 3; all others use motion
                    // 12.
                    int motion = 12;
                    if (apdat_.characters_[charaId].Check(4))
                    {
                        motion = 3;
                    }
                    apdat_.DrawChara(g, baseX + member[1], targetPath + 30 + member[2], motion, 0, apdat_.characters_[charaId], 0,
                        -1);
                }
                targetPath += 37;
                if (En())
                {
                    g.PushFont(10);
                }
                g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                g.DrawString("全员", paths, targetPath);
                int count = 0;
                // The member count adds GetMemberNum over every group in apdat_.groups_.
                for (int j = 0; j < apdat_.groups_.Length; j++)
                {
                    count += apdat_.groups_[j].GetMemberNum();
                }
                
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(LT("", count), 115f, targetPath, 4);
                targetPath += 22;
                g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                g.DrawString("奖金", paths, targetPath);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // Prize money is save_.lngs[2], drawn in a 60-pixel box. The record line joins
                // save_.ints[50] and [51] with a tab to fill the two placeholders.
                g.DrawText(MyFormBase.YEN(apdat_.save_.lngs[2]), 55f, targetPath, 60f, 4);
                g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                g.DrawString("成绩", 125f, targetPath);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(LT("<0>战<1>胜", apdat_.save_.ints[50] + "\t" + apdat_.save_.ints[51]), ns[7] - 10,
                    targetPath, 4);
                targetPath += 16;
                g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                g.DrawString("车种", paths, targetPath);
                count = 0;
                // Every carData_ entry is read without a null check, whereas parts below skip null
                // entries.
                for (int k = 0; k < apdat_.carData_.Length; k++)
                {
                    if (apdat_.carData_[k].acquired_)
                    {
                        count++;
                    }
                }
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(LT("", count), 115f, targetPath, 4);
                g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                g.DrawString("部件", 125f, targetPath);
                count = 0;
                for (int l = 0; l < apdat_.partsData_.Length; l++)
                {
                    if (apdat_.partsData_[l] != null && apdat_.partsData_[l].acquired_)
                    {
                        count++;
                    }
                }
                
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(LT("", count), ns[7] - 10, targetPath, 4);
                if (En())
                {
                    g.PopFont();
                }
            }
            else
            {
                
                if (page_ == 1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("获得车种一览", 120f, targetPath, 2);
                    // Three rows are visible. Each qlist1_ row is an array of car ids, with -1
                    // marking an empty cell.
                    DrawScroll(g, ns, qlist1_.Length, 3, 0, 0x20000);
                    targetPath = ns[6] + 12;
                    for (int m = 0; m < 3; m++)
                    {
                        // Rows are 43 pixels apart, starting at scrollValue_.
                        // GetEvenlyDivisionArea gives cell n of row.Length its left x in [0] and
                        // right x in [1].
                        int rowIndex = scrollValue_ + m;
                        if (rowIndex < qlist1_.Length)
                        {
                            int[] row = qlist1_[rowIndex];
                            int rowY = targetPath + 26 + m * 43;
                            for (int n = 0; n < row.Length; n++)
                            {
                                int[] evenlyDivisionArea = apdat_.GetEvenlyDivisionArea
                                (
                                    ns[9] + 5,
                                    ns[7] - 5,
                                    0,
                                    n, row.Length,
                                    true);
                                // The cell matching selects_ (row in [0], column in [1]) gets the
                                // selection background.
                                if (selects_[0] == rowIndex && selects_[1] == n)
                                {
                                    g.SetColor(AppData.COLOR_SELECT_BG);
                                    g.FillRect
                                    (
                                        evenlyDivisionArea[0],
                                        rowY - 29,
                                        evenlyDivisionArea[1] - evenlyDivisionArea[0],
                                        40f);
                                }
                                // The (byte) casts keep only the low 8 bits of the row and the
                                // column before BitUtil.Join combines them with 0x1d0000, so
                                // indexes of 256 or more would repeat earlier ids.
                                int touchId = 0x1d0000 | BitUtil.Join((byte) rowIndex, (byte) n);
                                if (row[n] != -1)
                                {
                                    CarData carData = apdat_.carData_[row[n]];
                                    // Cars not yet acquired are drawn without SetLoop and with 1
                                    // as the last argument. Acquired cars animate with
                                    // loopCounter_ and get rank badge sprite 34 (frame GetRank())
                                    // at the cell's bottom right.
                                    if (!carData.acquired_)
                                    {
                                        apdat_.DrawCar
                                        (
                                            g,
                                            evenlyDivisionArea[0] +
                                                     (evenlyDivisionArea[1] - evenlyDivisionArea[0]) / 2,
                                            rowY,
                                            new game.paint.PaintCar(carData, 4, -1, -1, false, 0, 0, 0, 0),
                                            0,
                                            1);
                                    }
                                    else
                                    {
                                        apdat_.DrawCar
                                        (
                                            g,
                                            evenlyDivisionArea[0] +
                                                     (evenlyDivisionArea[1] - evenlyDivisionArea[0]) / 2,
                                            rowY,
                                            new game.paint.PaintCar
                                                (carData, 4, -1, -1, false, 0, 0, 0, 0).SetLoop(loopCounter_),
                                            0,
                                            -1);
                                        apdat_.resCom_.DrawSebAnchor
                                        (
                                            g,
                                            evenlyDivisionArea[1] - 1,
                                            rowY + 11 - 1,
                                            34,
                                            carData.GetRank(),
                                            68
                                        );
                                        // While an acquired car's cell is touched, the car is
                                        // drawn a second time under PushBlendMode and
                                        // PushRenderMode; both are popped in reverse order.
                                        if (view_.CheckTouch(11, touchId))
                                        {
                                            g.PushBlendMode(1, 255, 255, 255, 255);
                                            g.PushRenderMode(1, 128, 128);
                                            apdat_.DrawCar
                                            (
                                                g,
                                                evenlyDivisionArea[0] +
                                                         (evenlyDivisionArea[1] - evenlyDivisionArea[0]) / 2,
                                                rowY,
                                                new game.paint.PaintCar
                                                    (carData, 4, -1, -1, false, 0, 0, 0, 0).SetLoop(loopCounter_),
                                                1,
                                                -1);
                                            g.PopRenderMode();
                                            g.PopBlendMode();
                                        }
                                    }
                                }
                                // A touch area is registered for every cell, including empty ones
                                // marked -1. Each area is 43 pixels tall from rowY - 32 and has no
                                // margin.
                                GameView.AddTouch
                                (
                                    g,
                                    11,
                                    evenlyDivisionArea[0],
                                    rowY - 32,
                                    evenlyDivisionArea[1] - evenlyDivisionArea[0],
                                    43,
                                    touchId,
                                    TouchOption.Create().Margin(0, 0, 0, 0)
                                );
                            }
                            // A body-style heading goes above a row when no earlier row's first
                            // car has the same bodyStyle_. Only first cars are compared, so rows
                            // starting with styles A, A, B get headings above rows 0 and 2. row[0]
                            // is used as an index, so it must not be -1.
                            if (row.Length > 0)
                            {
                                bool firstOfStyle = true;
                                CarData carData2 = apdat_.carData_[row[0]];
                                for (int k = 0; k < rowIndex; k++)
                                {
                                    if (qlist1_[k].Length > 0 &&
                                        apdat_.carData_[qlist1_[k][0]].bodyStyle_ == carData2.bodyStyle_)
                                    {
                                        firstOfStyle = false;
                                        break;
                                    }
                                }
                                if (firstOfStyle)
                                {
                                    string styleName = apdat_.bodyStyleData_[carData2.bodyStyle_].name_;
                                    int lineY = rowY - 31;
                                    // Row 0 has no ruled line above its heading, because it sits
                                    // directly under the page title.
                                    if (rowIndex != 0)
                                    {
                                        g.SetColor(AppData.COLOR_RULED_LINE);
                                        g.DrawLine
                                        (
                                            ns[9] + 2,
                                            lineY,
                                            ns[7] - 2,
                                            lineY,
                                            1f);
                                    }
                                    g.PushFont(8);
                                    g.SetColor(100, 255, 255);
                                    Util.DrawStringShadow(g, styleName, ns[9] + 6, lineY + 2, Graphics.GetColorOfRGB(0, 0, 0));
                                    g.PopFont();
                                }
                            }
                        }
                    }
                }
                else if (page_ == 2)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("モータースポーツ 资格证", 120f, targetPath, 2);
                    // The licence page shows 7 rows of 18 pixels from scrollValue_. list2_ holds
                    // licence ids, and each licence's entry_ selects its entryData_.
                    DrawScroll(g, ns, list2_.Length, 7, 0, 0x20000);
                    targetPath = ns[6] + 10;
                    g.PushFont(10);
                    for (int index = scrollValue_; index < scrollValue_ + 7; index++)
                    {
                        if (index >= list2_.Length)
                        {
                            break;
                        }
                        LicenseData licenseData = apdat_.licenseData_[list2_[index]];
                        EntryData entryData = apdat_.entryData_[licenseData.entry_];
                        g.SetColor(30, 30, 30);
                        int color = Graphics.GetColorOfRGB(30, 30, 30);
                        // The selected row gets a background and switches its date text to the
                        // selection colour. Each row's touch id is 0x20000 | index.
                        if (select_ == index)
                        {
                            g.SetColor(AppData.COLOR_SELECT_BG);
                            g.FillRect
                            (
                                paths + 20 - 1,
                                targetPath - 1,
                                ns[7] - 10 - (paths + 20) + 1,
                                14f);
                            color = AppData.COLOR_SELECT_TEXT;
                        }
                        GameView.AddTouch
                        (
                            g,
                            11,
                            paths + 20 - 1,
                            targetPath - 1,
                            ns[7] - 10 - (paths + 20) + 1,
                            14,
                            0x20000 | index);
                        apdat_.resCom_.DrawSeb
                        (
                            g,
                            paths,
                            targetPath,
                            145,
                            licenseData.icon_
                        );
                        g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                        g.DrawString(licenseData.name_, paths + 20, targetPath + 1);
                        // A licence in state_ 1 shows 未取得. Otherwise, if its entry has a
                        // winningRecord_, the row shows that record's driver and date, with month
                        // and day zero-padded to two digits, e.g. 3 becomes 03. Neither appears
                        // when no record exists.
                        if (licenseData.state_ == 1)
                        {
                            g.SetColor(128, 128, 128);
                            g.DrawString("未取得", ns[7] - 10, targetPath + 1, 4);
                        }
                        else if (
                            entryData.winningRecord_ != null)
                        {
                            int[] calendar = apdat_.GetCalendar(entryData.winningRecord_.date_, false);
                            apdat_.DrawChara
                            (
                                g,
                                ns[7] - 70,
                                targetPath + 12, 0,
                                2,
                                apdat_.characters_[entryData.winningRecord_.driver_], 0, -1);
                            g.SetColor(color);
                            g.DrawString
                            (
                                LT
                                (
                                    "<0>/<1>/<2>",
                                    calendar[0] + "\t" + Format(calendar[1], 2, '0') + "\t" + Format(calendar[2], 2, '0')),
                                ns[7] - 10,
                                targetPath + 1,
                                4);
                        }
                        // The selected row also gets the cursor sprite 10 pixels left of its icon.
                        if (select_ == index)
                        {
                            apdat_.resCom_.seb[1].Draw
                                (g, paths - 10, targetPath + 6, apdat_.resCom_.img, -1);
                        }
                        targetPath += 18;
                    }
                    // With no licences, a message is centred vertically using ns[11] / 2 below the
                    // content top.
                    if (list2_.Length == 0)
                    {
                        g.SetColor(30, 30, 30);
                        g.DrawString("没有取得的资格证", 120f, ns[6] + ns[11] / 2, 34);
                    }
                    g.PopFont();
                }
                else if (page_ == 3)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("队伍的历史", 120f, targetPath, 2);
                    // The owner portrait and sprite 126 are clipped to a 36-pixel strip around the
                    // page title.
                    g.PushClip(ns[3], targetPath - 20, ns[4], 36f);
                    apdat_.DrawOwner(g, ns[9] + 32, targetPath + 24, 27, 0, apdat_.owner_);
                    apdat_.resGame_.DrawSeb
                    (
                        g,
                        ns[9] + 15,
                        targetPath + 26,
                        126,
                        0
                    );
                    g.PopClip();
                    DrawScroll(g, ns, ary2_.Size(), 7, 0, 0x20000);
                    targetPath = ns[6] + 10;
                    g.PushFont(10);
                    // ary2_ mixes History.Record entries with long timestamps. Timestamps become
                    // year/month/day headings and records become an icon plus a line of text. 7
                    // rows of 18 pixels are shown from scrollValue_.
                    for (int index = scrollValue_; index < scrollValue_ + 7; index++)
                    {
                        if (index >= ary2_.Size())
                        {
                            break;
                        }
                        if (ary2_.ElementAt(index) is History.Record)
                        {
                            History.Record record = (History.Record) ary2_.ElementAt(index);
                            g.SetColor(30, 30, 30);
                            int textX = paths + 20;
                            int iconX = paths + 8;
                            int iconY = targetPath + 12;
                            // Icons are clipped to the strip left of textX so larger icons cannot
                            // spill into the text. The clip is popped after the switch for every
                            // record type.
                            g.PushClip(ns[9], targetPath - 4, textX - ns[9] - 2, 17f);
                            EntryData entry = null;
                            string text = string.Empty;
                            // text stays empty for values not covered here: Moving other than 1 or
                            // 2, and type-6 entries with a result other than 0. Such rows show
                            // only their icon.
                            switch (record.type_)
                            {
                                case History.RecordType.Rank:
                                    text = LT("到达了<0>等级。", record.args_[0]);
                                    apdat_.DrawNumImage(g, 90, record.args_[0], iconX, targetPath, 0, 2);
                                    break;
                                case History.RecordType.Moving:
                                    if (record.args_[0] == 1)
                                    {
                                        text = LT("将据点转移至富田市。");
                                    }
                                    else if (record.args_[0] == 2)
                                    {
                                        text = LT("将据点转移至摩纳哥公国。");
                                    }
                                    break;
                                case History.RecordType.Employ:
                                    text = LT("<0>加入。", apdat_.characters_[record.args_[0]].name_);
                                    g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0f, 0f));
                                    apdat_.DrawChara(g, iconX, iconY, 0, 2, apdat_.characters_[record.args_[0]], 0,
                                        -1);
                                    g.PopMatrix();
                                    break;
                                case History.RecordType.LayOff:
                                    text = LT("与<0>分别。", apdat_.characters_[record.args_[0]].name_);
                                    g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0f, 0f));
                                    apdat_.DrawChara(g, iconX, iconY, 0, 2, apdat_.characters_[record.args_[0]], 0,
                                        -1);
                                    g.PopMatrix();
                                    break;
                                case History.RecordType.MakeCar:
                                    text = LT("<0>的开发成功了。", apdat_.carData_[record.args_[0]].name_);
                                    apdat_.DrawIcon(g, paths + 20 - 22, targetPath - 2,
                                        apdat_.carData_[record.args_[0]], false);
                                    break;
                                case History.RecordType.Build:
                                    text = LT("<0>在领地内完成。", apdat_.chipModels_[record.args_[0]].name_);
                                {
                                    data.ChipModel chipModel = apdat_.chipModels_[record.args_[0]];
                                    // Chip models are drawn at quarter scale, halved again and
                                    // moved 5 down when their footprint area is 4 or more. For
                                    // example, a 2 x 2 model ends up at 0.125.
                                    float scale = 0.25f;
                                    int modelX = iconX - 1;
                                    int modelY = targetPath + 5;
                                    if (chipModel.sizeWidth_ * chipModel.sizeHeight_ >= 4)
                                    {
                                        scale /= 2f;
                                        modelY += 5;
                                    }
                                    g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
                                    g.BeginLocalCoordination(ref modelX, ref modelY);
                                    apdat_.DrawChipModel(g, apdat_.chipModels_[record.args_[0]], modelX, modelY, false,
                                        true);
                                    g.EndLocalCoordination();
                                    g.PopMatrix();
                                    break;
                                }
                                case History.RecordType.Entry:
                                    entry = apdat_.entryData_[record.args_[0]];
                                    // Entry type 6 names the character from racers_[0][2] and gets
                                    // text only for a result of 0.
                                    if (entry.type_ == 6)
                                    {
                                        Character character = apdat_.characters_[entry.racers_[0][2]];
                                        // For other entries, args_[1] is the result: -1 first
                                        // entry, -2 withdrew, 0 first-time win, 1 or 2 a high
                                        // finish. Larger values print place args_[1] + 1, so 4
                                        // reads 第5名.
                                        if (record.args_[1] == 0)
                                        {
                                            text = LT("战胜<0>!!", character.name_);
                                        }
                                    }
                                    else if (record.args_[1] == -1)
                                    {
                                        text = LT("第一次参加<0>。", entry.name_);
                                    }
                                    else if (record.args_[1] == -2)
                                    {
                                        text = LT("首次参加<0>，但最终还是放弃了比赛。", entry.name_);
                                    }
                                    else if (record.args_[1] == 0)
                                    {
                                        text = LT("首次挑战<0>，并获得了冠军!!", entry.name_);
                                    }
                                    else if (record.args_[1] <= 2)
                                    {
                                        text = LT("挑战<0>，并获得了高名次。", entry.name_);
                                    }
                                    else
                                    {
                                        text = LT("挑战<0>，获得了第<1>名。", entry.name_ + "\t" + (record.args_[1] + 1));
                                    }
                                    // Results 0 to 2 also draw sprite 40 with the result as its
                                    // frame.
                                    if (record.args_[1] >= 0 && record.args_[1] < 3)
                                    {
                                        apdat_.resCom_.DrawSeb
                                        (
                                            g,
                                            iconX,
                                            iconY,
                                            40,
                                            record.args_[1]
                                        );
                                    }
                                    break;
                                case History.RecordType.Victory:
                                {
                                    entry = apdat_.entryData_[record.args_[0]];
                                    // Victory text depends on entry type: 6 names the beaten
                                    // character, 1 and all other types use two different
                                    // championship sentences. All of them get frame 0 of sprite
                                    // 40.
                                    if (entry.type_ == 6)
                                    {
                                        Character character2 = apdat_.characters_[entry.racers_[0][2]];
                                        text = LT("战胜<0>!!", character2.name_);
                                    }
                                    else if (entry.type_ == 1)
                                    {
                                        text = LT("获得了<0>的冠军!!", entry.name_);
                                    }
                                    else
                                    {
                                        text = LT("在<0>上获得冠军!!", entry.name_);
                                    }
                                    apdat_.resCom_.DrawSeb
                                    (
                                        g,
                                        iconX,
                                        targetPath + 11,
                                        40,
                                        0
                                    );
                                    break;
                                }
                                case History.RecordType.Destroy:
                                    text = LT("<0>爆炸了……", apdat_.carData_[record.args_[0]].name_);
                                    break;
                                case History.RecordType.Sponsor:
                                    text = LT("与<0>签订了契约。", apdat_.sponsorData_[record.args_[0]].name_);
                                    apdat_.DrawIcon(g, paths, targetPath - 2,
                                        apdat_.sponsorData_[record.args_[0]]);
                                    break;
                                case History.RecordType.License:
                                    text = LT("顺利通过了<0>!!", apdat_.licenseData_[record.args_[0]].name_);
                                    apdat_.resCom_.DrawSeb
                                        (g, paths, targetPath, 145, apdat_.licenseData_[record.args_[0]].icon_);
                                    break;
                                case History.RecordType.Research:
                                    text = LT("<0>的研究成功了。", apdat_.itemData_[record.args_[0]].name_);
                                    apdat_.DrawIcon(g, paths, (float) targetPath - 2,
                                        apdat_.itemData_[record.args_[0]], false);
                                    break;
                                case History.RecordType.Start:
                                    // The start record reads the team name from save_.strs[0] and
                                    // draws the owner at 0.8 scale.
                                    text = apdat_.save_.strs[0] + "设立了!!";
                                    g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0f, 0f));
                                    g.BeginLocalCoordination(ref iconX, ref iconY);
                                    apdat_.DrawOwner(g, iconX, iconY, 54, 2, apdat_.owner_);
                                    g.EndLocalCoordination();
                                    g.PopMatrix();
                                    break;
                                case History.RecordType.Friend:
                                    text = LT("与<0>成为了好友。", record.str_);
                                    GameFriend gameFriend = GameFriendManager.GetInstance().Get
                                        (record.args_[0]);
                                    // The friend's owner picture is drawn only when
                                    // GameFriendManager finds that id; the text is shown either
                                    // way.
                                    if (gameFriend != null)
                                    {
                                        g.PushMatrix(Matrix.ScaleTemporary(0.8f, 0.8f, 0f, 0f));
                                        g.BeginLocalCoordination(ref iconX, ref iconY);
                                        apdat_.DrawOwner(g, iconX, iconY, 54, 2, gameFriend.owner_);
                                        g.EndLocalCoordination();
                                        g.PopMatrix();
                                    }
                                    break;
                            }
                            g.PopClip();
                            g.SetColor(30, 30, 30);
                            g.DrawText(text, textX, targetPath + 1, ns[7] - 5 - textX, 0);
                        }
                        else
                        {
                            // Entries that are not History.Record are cast to long, so ary2_ must
                            // hold only records and boxed long timestamps.
                            long time = (long) ary2_.ElementAt(index);
                            int[] date = apdat_.GetCalendar(time, false);
                            g.SetColor(Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200));
                            g.DrawString
                            (
                                string.Concat
                                (
                                    date[0], 
                                    "年 ", 
                                    date[1], 
                                    "月 ", 
                                    date[2], 
                                    "日"
                                ), 
                                paths, 
                                (float) targetPath + 1);
                        }
                        targetPath += 18;
                    }
                    g.PopFont();
                }
            }
        }
    }
}
