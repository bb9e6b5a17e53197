/*
 * Draws five sub-form screens: a car-colour picker laid over the form beneath it, the animated
 * result of a car tuning, the tuning table for one car, the list of cars that can be tuned, and a
 * two-tab match-race screen with a battle log and a ranking. Each method only reads form state
 * that is set elsewhere (select_, page_, frame_, scrollValue_, mode_, list1_, ary1_,
 * matchRanking_), draws, and registers touch regions. Touch ids OR a fixed prefix with an item
 * index, so a touch handler can recover which row or colour was hit. Layout comes from the array
 * returned by DrawWindow. Here win[9] is used as the content left edge, win[7] as the right edge,
 * win[6] as the top, win[8] as the bottom, and win[10] and win[11] as the width and height.
 */
using System;
using data;
using java.lang;
using java.util;
using kairo.unity.graph;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using surface;
using system;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Redraws the form beneath this one, dims the screen and lays the colours out in a grid
        /// three cells wide, each cell a scaled badge with the car painted in that colour. The loop
        /// runs list1_.Length + 1 times. The selected colour is skipped in its own turn and drawn
        /// in the extra last pass, so it ends up on top of its neighbours.
        /// </summary>
        private void TYPE_CAR_COLOR_SELECT_Draw(Graphics g)
        {
            // Touch registration is turned off while the underlying form draws, so its buttons are
            // not registered behind the overlay, and is turned back on right after.
            this.view_.SetTouchRegistEnable(false);
            int index = this.formMan_.GetFormIndex(this);
            // Assumes the previous form in formMan_ is a SubForm; the cast throws if it is not.
            SubForm subForm = (SubForm)this.formMan_.GetForm(index - 1);
            // forceDraw_ is raised only for the duration of this one Draw call and is reset
            // straight after it.
            subForm.forceDraw_ = true;
            subForm.Draw(g);
            subForm.forceDraw_ = false;
            this.view_.SetTouchRegistEnable(true);
            g.PushOrigin(0, 0, false);
            // Half-alpha black over the whole game area dims the redrawn form so the picker stands
            // out.
            g.SetColor(0, 0, 0, 128);
            g.FillRect(0.0f, 0.0f, this.view_.GetGameWidth(), this.view_.GetGameHeight());
            for (int i = 0; i < this.list1_.Length + 1; i++)
            {
                // Example: with 6 colours and select_ = 2, i runs 0 to 6; i = 2 is skipped and i =
                // 6 draws colour 2.
                int color = i;
                if (i >= this.list1_.Length)
                {
                    color = this.select_;
                }
                else if (i == this.select_)
                {
                    continue;
                }
                // The pressed state is read from the touch id for this colour; a pressed cell is
                // drawn inside an extra 1.2 scale that is popped at the end of the pass.
                bool pushed = this.view_.CheckTouch(3, 131072 | color);
                if (pushed)
                {
                    g.PushMatrix(Matrix.ScaleTemporary(1.2f, 1.2f, 0.0f, 0.0f));
                }
                // Cells are 61 by 52 with the grid starting one cell left of and one cell above
                // the screen centre. Example: colour 4 gives col 1, row 1, so x = width/2 and y =
                // height/2.
                int col = color % 3;
                int row = color / 3;
                int x = this.view_.GetGameWidth() / 2 - 61 + col * 61;
                int y = this.view_.GetGameHeight() / 2 - 52 + row * 52;
                // The badge alone is drawn at 0.6 scale; the matrix is popped before the car is
                // drawn.
                g.PushMatrix(Matrix.ScaleTemporary(0.6f, 0.6f, 0.0f, 0.0f));
                this.apdat_.resCom_.DrawSebAnchor(g, x, y, 143, 0, 34);
                g.PopMatrix();
                int carX = x;
                int carY = y + 8;
                // carX and carY are passed by ref and then used for the car, so the car is drawn
                // with whatever local coordinates this call sets up until EndLocalCoordination.
                g.BeginLocalCoordination(ref carX, ref carY);
                this.apdat_.DrawCar(g, carX, carY, new game.paint.PaintCar(this.car_.GetData(), 4, color, this.car_.grade_, this.car_.state_ == 5, this.car_.GetTire(), 0, 0, 0), 0, -1);
                g.EndLocalCoordination();
                if (pushed)
                {
                    g.PopMatrix();
                }
                // The touch rectangle starts at x - 30, y - 26 and has the cell size, so it
                // roughly centres on the cell point. The selected colour is registered last, as it
                // is drawn last.
                GameView.AddTouch(g, 3, x - 30, y - 26, 61, 52, 131072 | color, TouchOption.Create().Margin(0, 0, 0, 0));
            }
            g.PopOrigin();
        }

        /// <summary>
        /// Plays the tuning result for the car carData_[arg2_]. frame_ drives a talking character,
        /// an effect sprite, and the per-spec value changes held in qlist1_. Each row of qlist1_ is
        /// read as [spec index, value before, value after].
        /// </summary>
        private void TYPE_TUNEUPD_MACHINE_Draw(Graphics g)
        {
            // Nothing is drawn, and no touch is added, unless this form is on top.
            if (!this.apdat_.IsTopForm(this))
            {
                return;
            }
            int mainTalkChara = this.apdat_.groups_[this.arg1_].GetMainTalkChara();
            CarData carData = this.apdat_.carData_[this.arg2_];
            string title = "车种的改良结果";
            int[][] results = this.qlist1_;
            int teamColor = this.apdat_.teamData_[0].color_;
            int[] win = this.DrawWindow(g, 203, 186, title, 8, 24, 21, 4);
            int y = GetBoxHeaderY(win[6]);
            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            g.DrawString(carData.GetName(0), 120.0f, y, 2);
            int eventIndex = this.eventIds_[this.page_];
            this.resEvents_[eventIndex].seb[0].DrawFrame(g, win[9] + 4, win[6] + 4, this.resEvents_[eventIndex].img, 0, -1);
            int baseY = win[6] + 4 + 79;
            // anim is still 0 when the car is painted below, so SetLoop always receives 0; anim is
            // reused later for the effect and value timings.
            int anim = 0;
            this.resEvents_[eventIndex].DrawSeb(g, 120.0f, baseY - 39, 1);
            this.apdat_.DrawCar(g, 120.0f, baseY - 39 + 24, new game.paint.PaintCar(carData, 4, teamColor, -1, false, 0, 0, 0, 0).SetLoop(anim), 0, -1);
            int frame;
            int motion;
            // Before frame 64 the character uses motion 14 and alternates frames 6 and 7,
            // switching every BODY_PARAMS[14][1] frames. At exactly 64 it shows motion 10 frame 0;
            // after that GetBodyFrame plays motion 10 from frame_ - 64.
            if (this.frame_ < 64)
            {
                frame = 6 + this.frame_ / AppData.BODY_PARAMS[14][1] % 2;
                motion = 14;
            }
            else
            {
                if (this.frame_ > 64)
                {
                    motion = 10;
                    frame = this.apdat_.GetBodyFrame(10, this.frame_ - 64);
                }
                else
                {
                    motion = 10;
                    frame = 0;
                }
            }
            this.apdat_.DrawChara(g, 133, baseY - 10, motion, frame, this.apdat_.characters_[mainTalkChara], 0, -1);
            // From frame 24 the effect sprite plays at half speed until its last frame. Example:
            // frame_ 30 gives anim 3.
            if (this.frame_ >= 24)
            {
                anim = (this.frame_ - 24) / 2;
                if (anim < this.apdat_.resGame_.seb[32].GetMaxFrame())
                {
                    this.apdat_.resGame_.DrawSeb(g, 120.0f, baseY - 22, 32, anim);
                }
            }
            y = baseY + 7;
            if (results != null)
            {
                // Results are set out two per row. Example: i = 3 goes to column 1 of the second
                // row, at y + 17; area[0] is the label x and area[1] the right-aligned value x.
                int columns = 2;
                for (int i = 0; i < results.Length; i++)
                {
                    int[] area = this.apdat_.GetEvenlyDivisionArea(win[9] + 30, win[7] - 30, 10, i % columns, columns, true);
                    int rowY = y + i / columns * 17;
                    string specName = CarData.SPECKNAMES2[results[i][0]];
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(specName, area[0], rowY);
                    if (this.frame_ >= 24)
                    {
                        // Here anim counts raw frames since 24, without the halving used for the
                        // effect sprite.
                        anim = this.frame_ - 24;
                        int diff = results[i][2] - results[i][1];
                        // An unchanged spec shows only its value, and only once anim passes 39.
                        if (diff == 0)
                        {
                            if (anim > 39)
                            {
                                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                                g.DrawString(JString.ValueOf(results[i][2]), area[1], rowY, 4);
                            }
                        }
                        else
                        {
                            // A changed spec shows its signed difference, red when negative and
                            // blue with a plus sign when positive. It is visible for anim 0 to 9
                            // and 21 to 39, so it blinks off from 10 to 20; at exactly 40 no text
                            // is drawn.
                            if ((anim < 10 || (20 < anim && anim < 40)) && diff < 0)
                            {
                                g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                                g.DrawString(JString.ValueOf(diff), area[1], rowY, 4);
                            }
                            else
                            {
                                if ((anim < 10 || (20 < anim && anim < 40)) && diff > 0)
                                {
                                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
                                    g.DrawString("+" + diff, area[1], rowY, 4);
                                }
                            }
                            // After anim 40 the new value slides up by Graph.Easing from 12 px
                            // below the row to the row. The 12 px clip hides it while it is still
                            // below the row.
                            if (40 < anim)
                            {
                                g.ClipRect(0.0f, rowY, 240f, 12f, true);
                                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                                if (diff < 0)
                                {
                                    g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                                }
                                else
                                {
                                    if (diff > 0)
                                    {
                                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
                                    }
                                }
                                g.DrawString(JString.ValueOf(results[i][2]), area[1], rowY + Graph.Easing(12, 0, 12, anim - 40, 0), 4);
                                g.PopClip();
                            }
                        }
                    }
                }
                y = GetBoxFooterY(win[8]);
                // In mode_ 1 a footer names the spec at TUNESTATUS[arg3_]. It uses the stronger
                // wording when tuneBonus_ is above zero and adds the seb[4] marker near the window
                // corner.
                if (this.mode_ == 1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    if (carData.tuneBonus_ > 0)
                    {
                        g.DrawString(MyFormBase.LT("<0>大幅提升了!!", MyFormBase.LT(CarData.SPECKNAMES2[CarData.TUNESTATUS[this.arg3_]])), 120.0f, y, 2);
                    }
                    else
                    {
                        g.DrawString(MyFormBase.LT("<0>提升了!!", MyFormBase.LT(CarData.SPECKNAMES2[CarData.TUNESTATUS[this.arg3_]])), 120.0f, y, 2);
                    }
                    this.apdat_.resCom_.seb[4].Draw(g, win[7] - 5, win[2] - 5, this.apdat_.resCom_.img, -1);
                }
            }
            // Reached only when this form is on top, whether or not results is null.
            GameView.AddTouch(4);
        }

        /// <summary>
        /// Shows the car list1_[page_], with DrawWindow given page_ and the list length for paging.
        /// It draws a four-row table (spec name, tune gauge, research figure), the current value of
        /// each spec, the car, and a footer chosen by tuning state.
        /// </summary>
        private void TYPE_TUNE_MACHINE_Draw(Graphics g)
        {
            int[] win = this.DrawWindow(g, 218, 186, "车种的改良", 8, 24, 21, 4, this.page_, this.list1_.Length, 0, 0);
            int y = GetBoxHeaderY(win[6]);
            y = GetBoxHeaderY(win[6]);
            CarData carData = this.apdat_.carData_[this.list1_[this.page_]];
            this.apdat_.resCom_.DrawSeb(g, win[9], y - 2, 8, 20);
            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            this.apdat_.resCom_.DrawSeb(g, win[9] + 20, y, 34, carData.GetRank());
            g.DrawString(carData.GetName(0), win[9] + 38, y);
            this.apdat_.resCom_.DrawSeb(g, win[7] - 80, y - 1, 45);
            g.DrawString("研究数据", win[7] - 10, y, 4);
            y = win[6] + 13;
            int col1 = win[9] + 10;
            int col2 = win[9] + 60;
            int col3 = win[7] - 40;
            int col4 = win[7] - 10;
            // Drawing this screen marks the car as read, even when it is only visible and not
            // selected.
            carData.read_ = true;
            if (carData.tuneNew_)
            {
                this.apdat_.DrawNew(g, win[9] + 1, win[6] + 3, 0, 0.67f);
            }
            // Row i covers the spec CarData.TUNESTATUS[i], and its touch id carries i, so select_
            // indexes both the rows and tuneCount_.
            for (int i = 0; i < 4; i++)
            {
                int rowY = y + 16 * i;
                int status = CarData.TUNESTATUS[i];
                if (this.select_ == i)
                {
                    g.SetColor(AppData.COLOR_SELECT_BG);
                    g.FillRect(win[9] + 10, rowY - 3, 51f, 16f);
                }
                GameView.AddTouch(g, 3, win[9] + 10, rowY - 3, win[7] - 20, 16, 131072 | i);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString(CarData.SPECKNAMES2[status], col1 + (col2 - col1) / 2 + 1, rowY, 2);
                // The gauge gets this row's tune count against the car's maximum and is
                // highlighted for the selected row.
                this.DrawTuneGauge(g, col2 + 4, col3 - 2, rowY, carData.tuneCount_[i], carData.GetTuneMax(), i == this.select_);
                int tuneResearch = carData.GetTuneResearch(i);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // A research value of -1 shows sprite 58 instead of a number.
                if (tuneResearch == -1)
                {
                    this.apdat_.resCom_.DrawSeb(g, col4 - 5 - 23, rowY + 2, 58);
                }
                else
                {
                    int numImage = 139;
                    // A positive research value larger than save_.ints[21] switches the number
                    // image set from 139 to 63.
                    if (tuneResearch > 0 && this.apdat_.save_.ints[21] < tuneResearch)
                    {
                        numImage = 63;
                    }
                    this.apdat_.DrawNumImage(g, numImage, tuneResearch, col4 - 5, rowY, 0, 4);
                }
            }
            g.SetColor(Graphics.GetColorOfRGB(200, 200, 200));
            // Five horizontal lines bound four 16 px rows, and the four vertical lines below span
            // the same 64 px.
            for (int j = 0; j < 5; j++)
            {
                int lineY = y + 16 * j - 3;
                g.DrawLine(win[9] + 10, lineY, win[7] - 10, lineY, 1f);
            }
            g.DrawLine(col1, y - 3, col1, y + 64 - 3, 1f);
            g.DrawLine(col2, y - 3, col2, y + 64 - 3, 1f);
            g.DrawLine(col3, y - 3, col3, y + 64 - 3, 1f);
            g.DrawLine(col4, y - 3, col4, y + 64 - 3, 1f);
            // The row cursor follows select_ in 16 px steps.
            this.apdat_.resCom_.seb[1].Draw(g, col1 - 6, y + 16 * this.select_ + 6, this.apdat_.resCom_.img, -1);
            y = win[8] - 22 - 17;
            // The lower block repeats the four specs in a 2 by 2 grid with their current values
            // from GetSpeck. English text shifts the values 8 px right, and the selected spec gets
            // an extra marker.
            for (int k = 0; k < 4; k++)
            {
                int[] area = this.apdat_.GetEvenlyDivisionArea(win[9] + 60, win[7] - 10, 10, k % 2, 2, true);
                int rowY = y + k / 2 * 17;
                int status = CarData.TUNESTATUS[k];
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString(CarData.SPECKNAMES2[status], area[0], rowY);
                int offset = 0;
                if (MyFormBase.En())
                {
                    offset = 8;
                }
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(JString.ValueOf(carData.GetSpeck(status, null, true, true)), area[1] - 12 + offset, rowY, 4);
                if (k == this.select_)
                {
                    this.apdat_.resCom_.DrawSeb(g, area[1] - 12 + 2 + offset, rowY + 1, 24, 11);
                }
            }
            this.apdat_.DrawCar(g, win[9] + 28, win[8] - 18, new game.paint.PaintCar(carData, 4, this.apdat_.teamData_[0].color_, -1, false, 0, 0, 0, 0), 0, -1);
            y = GetBoxFooterY(win[8]);
            // Footer priority: a car being tuned by another group wins. Otherwise the start prompt
            // shows while the selected spec is below the maximum. A maximum of 0 means the car
            // cannot be tuned; any other value means the selected spec is maxed.
            if (this.apdat_.GetTuneCarGroup(carData.id_) != -1)
            {
                g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                g.DrawString("其他团队还在进行改良", 120.0f, y, 2);
            }
            else
            {
                if (carData.tuneCount_[this.select_] < carData.GetTuneMax())
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("点击开始进行改良", 120.0f, y, 2);
                }
                else
                {
                    if (carData.GetTuneMax() == 0)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString("此车种无法进行改良", 120.0f, y, 2);
                    }
                    else
                    {
                        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString(MyFormBase.LT("<0>已经改良至最大程度", MyFormBase.LT(CarData.SPECKNAMES2[CarData.TUNESTATUS[this.select_]])), 120.0f, y, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the cars in list1_ six at a time from scrollValue_, with rows 19 px apart. Each
        /// row shows the name, rank, and either the tune ratio or an in-progress label.
        /// </summary>
        private void TYPE_TUNE_MACHINE_LIST_Draw(Graphics g)
        {
            int[] win = this.DrawWindow(g, 218, 186, "车种的改良", 8, 24, 21, 4);
            int x = win[9] + 10;
            int y = GetBoxHeaderY(win[6]);
            int[] cars = this.list1_;
            this.DrawScroll(g, win, cars.Length, 6, 0, 131072);
            y = GetBoxHeaderY(win[6]);
            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            g.DrawString("车种一览", win[9] + 5, y);
            g.DrawString("等级", win[7] - 58, y, 4);
            // The ratio header sits 1 px lower when English text is in use.
            g.DrawString("改良率", win[7] - 10, y + ((!MyFormBase.En()) ? 0 : 1), 4);
            y = win[6] + 9;
            for (int i = this.scrollValue_; i < this.scrollValue_ + 6; i++)
            {
                // Stops early when fewer than six cars remain past scrollValue_.
                if (i >= cars.Length)
                {
                    break;
                }
                if (this.select_ == i)
                {
                    g.SetColor(Graphics.GetColorOfRGB(255, 153, 0));
                    g.FillRect(x - 1, y - 2, win[7] - 10 - x + 1, 16f);
                }
                // The touch id carries the absolute list index i, not the visible row, so select_
                // stays a list index.
                GameView.AddTouch(g, 11, x - 1, y - 2, win[7] - 10 - x + 1, 16, 131072 | i);
                CarData carData = this.apdat_.carData_[cars[i]];
                this.apdat_.resCom_.DrawSeb(g, x, y - 2, 8, 20);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // A car that GetTuneCarGroup reports as held by a group (not -1) is drawn grey,
                // and its ratio is replaced by the in-progress label.
                if (this.apdat_.GetTuneCarGroup(carData.id_) != -1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                }
                g.DrawString(carData.GetName(0), x + 25, y);
                this.apdat_.resCom_.DrawSeb(g, win[7] - 70, y, 34, carData.GetRank());
                if (this.apdat_.GetTuneCarGroup(carData.id_) == -1)
                {
                    g.DrawString(carData.GetTuneRatio() + "%", win[7] - 10, y, 4);
                }
                else
                {
                    g.DrawString("改良中", win[7] - 10, y, 4);
                }
                // Every visible row is marked read as it is drawn, whether or not it is selected.
                carData.read_ = true;
                if (carData.tuneNew_)
                {
                    this.apdat_.DrawNew(g, x - 6, y - 2, 0, 0.67f);
                }
                if (this.select_ == i)
                {
                    this.apdat_.resCom_.seb[1].Draw(g, x - 10, y + 6, this.apdat_.resCom_.img, -1);
                }
                y += 19;
            }
            y = GetBoxFooterY(win[8]);
            g.SetColor(60, 100, 200);
            g.DrawString("要改良哪个车种？", 120.0f, y, 2);
        }

        /// <summary>
        /// Draws a two-tab window. Page 0 is the battle log from ary1_, four entries per view; page
        /// 1 is the ranking from matchRanking_[0], seven rows per view, with the player's own rank
        /// from matchRanking_[1].
        /// </summary>
        private void TYPE_MATCHRACE_LOG_Draw(Graphics g)
        {
            int[] win = this.DrawWindow(g, 218, 223, MyFormBase.LT("单挑赛的情报"), 8, 24, 21, 4);
            int left = win[9] + 10;
            int y = GetBoxHeaderY(win[6]);
            // The tabs step one pixel less than their width, so neighbours share a border pixel.
            // Example: win[10] = 200 gives width 101 and step 100, so tab 1 spans win[9] + 100 to
            // win[9] + 201.
            int tabWidth = win[10] / 2 + 1;
            int tabStep = tabWidth - 1;
            for (int i = 0; i < 2; i++)
            {
                int tabX = win[9] + i * tabStep;
                int tabY = y - 2;
                int tabW = tabWidth;
                int tabH = 19;
                string label = string.Empty;
                if (i == 0)
                {
                    label = MyFormBase.LT("对战记录");
                }
                else
                {
                    if (i == 1)
                    {
                        label = MyFormBase.LT("排行榜");
                    }
                }
                g.SetColor(141, 142, 77);
                g.FillRect(tabX, tabY, tabW, tabH);
                if (i == this.page_)
                {
                    AppData.FillGradientRect(g, tabX + 1, tabY + 1, tabW - 2, tabH - 2, 251, 213, 104, 248, 246, 223, 0);
                }
                else
                {
                    g.SetColor(33, 38, 37);
                    g.FillRect(tabX + 1, tabY + 1, tabW - 2, tabH - 2);
                    g.SetColor(73, 69, 61);
                    g.FillRect(tabX + 2, tabY + 2, tabW - 3, tabH - 3);
                    g.SetColor(48, 54, 54);
                    g.FillRect(tabX + 3, tabY + 3, tabW - 5, tabH - 4);
                }
                if (i == this.page_)
                {
                    g.SetColor(0, 0, 0);
                }
                else
                {
                    g.SetColor(150, 150, 150);
                }
                g.DrawString(label, tabX + tabW / 2, tabY + tabH / 2 + 1, 34);
                // Tabs take touches only while no thread state is running and no touch of kind 11
                // or 13 is active; the id carries the tab index.
                if (this.thState_ == THSTATE_NONE && !this.view_.CheckTouch(11) && !this.view_.CheckTouch(13))
                {
                    GameView.AddTouch(g, 44, tabX, tabY, tabW, tabH, 1835008 | i, TouchOption.Create(4));
                }
            }
            int arrowX = win[9] + this.page_ * tabStep;
            if (this.apdat_.IsTopForm(this) && this.thState_ == THSTATE_NONE)
            {
                // draw_ % 20 / 5 cycles 0 to 3, moving the left arrow left and the right arrow
                // right by up to 3 px, so the pair bobs apart and back.
                this.apdat_.resCom_.seb[17].DrawFrame(g, arrowX + 4 - this.draw_ % 20 / 5 + 3, y + 7, this.apdat_.resCom_.img, 0, -1);
                this.apdat_.resCom_.seb[17].DrawFrame(g, arrowX + tabWidth - 4 + this.draw_ % 20 / 5 - 3, y + 7, this.apdat_.resCom_.img, 1, -1);
            }
            // int.MaxValue means no selected row is visible; the cursor after the loop is drawn
            // only when a row set these values.
            int cursorX = 2147483647;
            int cursorY = 2147483647;
            if (this.page_ == 0)
            {
                int rowHeight = 28;
                int rowStep = rowHeight + 10;
                this.DrawScroll(g, win, this.ary1_.Size(), 4, 0, 131072);
                y = win[6] + 10;
                // Visible entries start at scrollValue_ and are spaced 38 px (row height 28 plus
                // 10); the loop stops at the end of ary1_.
                for (int j = this.scrollValue_; j < this.scrollValue_ + 4; j++)
                {
                    if (j >= this.ary1_.Size())
                    {
                        break;
                    }
                    game.multiplay.BattleLog battleLog = (game.multiplay.BattleLog)this.ary1_.ElementAt(j);
                    int result = battleLog.result_;
                    // An undecided log is given result -1, which chooses the fight button and
                    // remaining-time text instead of a win or loss.
                    if (!battleLog.decision_)
                    {
                        result = -1;
                    }
                    int boxX = left - 4;
                    int boxY = y - 4;
                    int boxW = win[7] - 10 + 4 - boxX;
                    int boxH = y + rowHeight + 4 - boxY;
                    g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                    g.DrawRect2(boxX, boxY, boxW, boxH);
                    g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
                    g.DrawRect2(boxX + 1, boxY + 1, boxW - 1, boxH - 1);
                    g.SetColor(Graphics.GetColorOfRGB(250, 250, 240));
                    g.FillRect(boxX + 1, boxY + 1, boxW - 2, boxH - 2);
                    g.SetColor(Graphics.GetColorOfRGB(255, 200, 100));
                    // The 20 px stripe on the left of the box is green for type_ 0 and orange
                    // otherwise.
                    if (battleLog.type_ == 0)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(180, 240, 180));
                    }
                    g.FillRect(boxX + 1, boxY + 1, 20f, boxH - 2);
                    int ownerX = left + 6;
                    int ownerY = y + rowHeight + 2;
                    int textX = left + 22;
                    int textColor = ((this.select_ != j) ? AppData.COLOR_FONT_BLACK : AppData.COLOR_SELECT_TEXT);
                    if (this.select_ == j)
                    {
                        g.SetColor(AppData.COLOR_SELECT_BG);
                        int selX = textX;
                        g.FillRect(selX - 1, y - 1, win[7] - 10 - selX + 2, 14f);
                        cursorX = win[7] - 10 + 6;
                        cursorY = y + 5;
                    }
                    GameView.AddTouch(g, 11, boxX - 1, boxY - 1, boxW + 2, boxH + 2, 131072 | j);
                    int rowY = y;
                    int topY = rowY;
                    int bottomY = rowY + 16 + 1;
                    // In mode_ 0 a row shows a short date and the opponent team name. Otherwise it
                    // shows a date that takes calendar[0] as its first field, and the opponent
                    // friend id with comma grouping. The tab-joined fields fill the numbered
                    // placeholders in order.
                    if (this.mode_ == 0)
                    {
                        if (result != -1)
                        {
                            int[] calendar = this.apdat_.GetCalendar(battleLog.timestamp_, false);
                            string date = MyFormBase.LT("<0>/<1> <2>:<3>", MyFormBase.Format(calendar[1], 2, '0') + "\t" + MyFormBase.Format(calendar[2], 2, '0') + "\t" + MyFormBase.Format(calendar[4], 2) + "\t" + MyFormBase.Format(calendar[5], 2, '0'));
                            g.PushFont(10);
                            g.SetColor(60, 100, 200);
                            if (this.select_ == j)
                            {
                                g.SetColor(textColor);
                            }
                            g.DrawString(date, boxX + boxW - 45, topY + 1, 4);
                            g.PopFont();
                        }
                        g.SetColor(30, 30, 30);
                        g.DrawString(battleLog.team_.name_, textX, bottomY);
                    }
                    else
                    {
                        if (result != -1)
                        {
                            int[] calendar2 = this.apdat_.GetCalendar(battleLog.timestamp_, false);
                            string date2 = MyFormBase.LT("<0>/<1>/<2> <3>:<4>", calendar2[0] + "\t" + MyFormBase.Format(calendar2[1], 2, '0') + "\t" + MyFormBase.Format(calendar2[2], 2, '0') + "\t" + MyFormBase.Format(calendar2[4], 2) + "\t" + MyFormBase.Format(calendar2[5], 2, '0'));
                            g.PushFont(10);
                            g.SetColor(60, 100, 200);
                            if (this.select_ == j)
                            {
                                g.SetColor(textColor);
                            }
                            g.DrawString(date2, textX, topY + 1);
                            g.PopFont();
                        }
                        g.SetColor(30, 30, 30);
                        g.DrawString(MyFormBase.Comma(battleLog.vsFriendid_), textX, bottomY);
                    }
                    // Undecided rows get a fight button whose touch id carries j and that also
                    // answers the SELECT key, plus the time left from GetRevangeRemainTime.
                    if (result == -1)
                    {
                        bool isPush = this.view_.CheckTouch(3, 1376256 | j);
                        int[] button = DrawButton(g, MyFormBase.LT("对战"), boxX + boxW - 5, bottomY - 3, this.apdat_.resGame_.seb[38], 2, 50, isPush, 4);
                        g.PushFont(10);
                        long revengeRemainTime = battleLog.GetRevangeRemainTime();
                        g.SetColor(textColor);
                        g.DrawString(MyFormBase.LT("剩余 <0>", AppData.GetTimeText(revengeRemainTime)), boxX + boxW - 5, topY + 1, 4);
                        g.PopFont();
                        GameView.AddTouch(g, 3, button[0], button[1], button[2], button[3], 1376256 | j, TouchOption.Create(4).Keys(Key.SELECT).Margin(16, 6, 8, 8));
                    }
                    else
                    {
                        g.PushFont(11);
                        // result_ 0 is shown as a loss in red; any other value is shown as a win.
                        if (battleLog.result_ == 0)
                        {
                            g.SetColor(255, 64, 64);
                            Util.DrawStringShadow(g, MyFormBase.LT("败北"), boxX + boxW - 5, topY, Graphics.GetColorOfRGB(0, 0, 0), 4);
                        }
                        else
                        {
                            g.SetColor(64, 255, 255);
                            Util.DrawStringShadow(g, MyFormBase.LT("胜利"), boxX + boxW - 5, topY, Graphics.GetColorOfRGB(0, 0, 0), 4);
                        }
                        g.PopFont();
                        this.apdat_.resCom_.DrawSeb(g, boxX + boxW - 52, bottomY - 1, 135);
                        // A revenge battle shows revengeScore_ instead of myScore_. A negative
                        // score is drawn as its absolute value with image set 25; for example -120
                        // draws 120 in set 25.
                        int score = (!battleLog.isRevenge_) ? battleLog.myScore_ : battleLog.revengeScore_;
                        if (score >= 0)
                        {
                            this.apdat_.DrawNumImage(g, 24, ";", score, string.Empty, boxX + boxW - 5, bottomY + 1, 0f, 4);
                        }
                        else
                        {
                            this.apdat_.DrawNumImage(g, 25, ";", Math.Abs(score), string.Empty, boxX + boxW - 5, bottomY + 1, 0f, 4);
                        }
                    }
                    this.apdat_.DrawOwner(g, ownerX, ownerY, 27, this.apdat_.GetBodyFrame(27, this.loopCounter_), battleLog.team_.owner_);
                    // Showing a new log also marks it read.
                    if (battleLog.new_)
                    {
                        this.apdat_.DrawNew(g, left - 6, y - 5, 0, 0.67f);
                        battleLog.read_ = true;
                    }
                    y += rowStep;
                }
                if (this.apdat_.IsTopForm(this) && cursorX != 2147483647)
                {
                    this.apdat_.resCom_.seb[0].Draw(g, cursorX, cursorY, this.apdat_.resCom_.img, -1);
                }
                y = GetBoxFooterY(win[8]);
                // Reads the log at select_, so select_ must index ary1_ whenever the list is
                // non-empty.
                if (this.ary1_.Size() > 0)
                {
                    global::game.multiplay.BattleLog selected = (global::game.multiplay.BattleLog)this.ary1_.ElementAt(this.select_);
                    // In mode_ 0 the footer adds the full date of the selected log, because its
                    // rows show the short form. Otherwise it shows the team name, which those rows
                    // leave out.
                    if (this.mode_ == 0)
                    {
                        int[] calendar3 = this.apdat_.GetCalendar(selected.timestamp_, false);
                        string date3 = MyFormBase.LT("<0>/<1>/<2> <3>:<4> ", calendar3[0] + "\t" + MyFormBase.Format(calendar3[1], 2, '0') + "\t" + MyFormBase.Format(calendar3[2], 2, '0') + "\t" + MyFormBase.Format(calendar3[4], 2) + "\t" + MyFormBase.Format(calendar3[5], 2, '0'));
                        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString(date3, win[9], y);
                    }
                    else
                    {
                        g.SetColor(60, 100, 200);
                        g.DrawString(selected.team_.name_, win[9], y);
                    }
                    string direction;
                    if (selected.type_ == 0)
                    {
                        direction = MyFormBase.LT("从自己");
                    }
                    else
                    {
                        direction = MyFormBase.LT("从对方");
                    }
                    g.DrawString(direction, win[7], y, 4);
                }
            }
            else
            {
                int rankRowHeight = 22;
                this.DrawScroll(g, win, this.matchRanking_[0].Length, 7, 0, 131072);
                y = win[6] + 10;
                // All seven rows draw their separator; rows past the end of the list draw nothing
                // else.
                for (int k = 0; k < 7; k++)
                {
                    int index = this.scrollValue_ + k;
                    global::form.SubForm.MatchRankingRecord matchRankingRecord = ((index >= this.matchRanking_[0].Length) ? null : this.matchRanking_[0][index]);
                    g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
                    g.DrawLine(left - 1, y + 13, win[7] - 10, y + 13, 1f);
                    if (matchRankingRecord != null)
                    {
                        // The player's own row is highlighted when its friend id matches the
                        // signed-in friend id. It reaches 7 px above the first row and 9 px above
                        // later rows.
                        if (matchRankingRecord.friendId_ == KairoService.GetInstance().GetFriendIdInt())
                        {
                            int padding = ((k != 0) ? 9 : 7);
                            g.SetColor(100, 255, 200);
                            g.FillRect(win[9] + 9, y - padding, win[10] - 20, 12 + padding);
                        }
                        g.SetColor(60, 100, 200);
                        // Tied ranks print their label only once. The first visible row always
                        // prints it, which also keeps index - 1 from being read at the top of the
                        // view.
                        if (k == 0 || this.matchRanking_[0][index - 1].rank_ != matchRankingRecord.rank_)
                        {
                            g.DrawString(MyFormBase.LT("<0>位", matchRankingRecord.rank_), left, y);
                        }
                        this.apdat_.DrawOwner(g, left + 35, y + 12, 0, 0, matchRankingRecord.owner_);
                        g.SetColor(30, 30, 30);
                        g.DrawString(matchRankingRecord.teamName_, left + 45, y);
                        this.apdat_.resCom_.DrawSeb(g, win[7] - 10 - 42 - 3, y - 1, 135);
                        this.apdat_.DrawNumImage(g, 136, matchRankingRecord.score_, win[7] - 10 - 2, y + 1, 0, 4);
                    }
                    y += rankRowHeight;
                }
                y = GetBoxFooterY(win[8]);
                int myRank = -1;
                // An empty own-record list leaves myRank at -1, and then no rank is shown in the
                // footer.
                if (this.matchRanking_[1].Length > 0)
                {
                    myRank = this.matchRanking_[1][0].rank_;
                }
                if (myRank != -1)
                {
                    g.SetColor(0, 0, 0);
                    g.DrawString2(MyFormBase.LT("<0>位", myRank), 120.0f, y, 2);
                }
                // While thState_ is THSTATE_RUN a connecting indicator is drawn at the window
                // centre.
                if (this.thState_ == THSTATE_RUN)
                {
                    this.apdat_.DrawConnecting(g, win[9] + win[10] / 2, win[6] + win[11] / 2);
                }
            }
        }
    }
}
