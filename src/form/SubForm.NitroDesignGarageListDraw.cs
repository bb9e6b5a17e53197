/*
 * Draws three SubForm screens: the nitro charge dialog, the car design animation with its three
 * phases, and the garage list with its car, kit and parts pages. Each method takes geometry from
 * the array DrawWindow returns and lays out everything relative to it. Each reads form state kept
 * in fields such as value1_, list1_, list2_, qlist1_, ary1_, ary2_, page_, select_ and
 * scrollValue_, and registers touch regions through surface.GameView.AddTouch with ids and values
 * that input handling receives. The methods mostly only read state; the garage parts page is the
 * exception, marking each drawn part's data as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using data;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        private void TYPE_NITRO_CHARGE_Draw(kairo.unity.ui.Graphics g)
        {
            // window1 holds the dialog geometry: index 9 and 10 act as the left edge and width, 6
            // as the top of the box, 7 as the right edge and 8 as the bottom.
            int[] window1 = DrawWindow(g, 186, 206, "补充硝化气体", 8, 24, 21, 4);
            int top1 = window1[9] + 10;
            int y1 = GetBoxHeaderY(window1[6]);
            y1 = GetBoxHeaderY(window1[6]);
            g.SetColor(60, 100, 200);
            g.DrawString(car_.name_, 120, y1, 2);
            y1 = window1[6] + 12;
            int cx = window1[9] + (window1[10]) / 2;
            int y = window1[8] - 45 - 10;
            int x = cx - 35;
            int value;
            // value1_ is the nitro amount being set on the car, and value is what the shared stock
            // would hold after the change. Example: stock 100, car 20 and value1_ 50 give 100 - 30
            // = 70, while value1_ 10 gives 110.
            value = apdat_.GetNitro() - (value1_ - car_.nitro_);
            int gaugeWidth;
            gaugeWidth = apdat_.resGame_.seb[93].GetBoundingRect()[2];
            apdat_.resGame_.DrawSebAnchor(g, cx, y, 93, 0, 66);
            apdat_.DrawTankGauge(g, cx - gaugeWidth / 2 - 3, y - 28, value, apdat_.GetNitroMax(), 207);
            x = cx + 35;
            apdat_.DrawCar(g, x, y - 15, new game.paint.PaintCar(car_, 3, 0, 0, 0), 0, -1);
            int tankNum1;
            tankNum1 = car_.GetNitroTankNum();
            // The car's tanks are drawn at the proposed amount value1_, not at the current
            // car_.nitro_.
            apdat_.DrawNitroTank(g, 122, y - 10, car_, 1, value1_, 2, 11);
            int v;
            // The digit count of the larger of the two maxima sets the number scale: at 14 pixels
            // per digit the numbers must fit in 50 pixels, so 5 digits give 50 / 70, about 0.71,
            // and 3 digits or fewer stay at 1.
            v = main.AppData.ClampMin(apdat_.GetNitroMax(), car_.GetNitroMax());
            int figures;
            figures = main.Util.GetNumFigures(v);
            float rat;
            rat = main.AppData.ClampMax(50 / (float)(figures * 14), 1);
            // Pass 0 draws the stock gauge 35 pixels left of centre, value against GetNitroMax;
            // pass 1 draws the car gauge 35 pixels right, value1_ against the car's maximum.
            for (int pos1 = 0; pos1 < 2; pos1++) {
                int px;
                px = cx;
                int vx;
                int vm;
                if (pos1 == 0) {
                    px -= 35;
                    vx = value;
                    vm = apdat_.GetNitroMax();
                } else {
                    px += 35;
                    vx = value1_;
                    vm = car_.GetNitroMax();
                }
                int py;
                py = y - 37;
                apdat_.resGame_.DrawSeb(g, px, py, 95, 0);
                int[] area1;
                area1 = apdat_.resGame_.seb[95].GetSprite(1 + pos1, 0);
                int height;
                height = 0;
                // The fill height comes from Graph.Easing between 1 and the sprite's full height
                // area1[5], over vm - 1 steps at step vx - 1; an empty gauge has height 0.
                if (vx > 0) {
                    height = kairo.unity.graph.Graph.Easing(1, area1[5], vm - 1, vx - 1);
                }
                int clip1Height;
                // The fill sprite is cut from the bottom: clip1Height, the unfilled part, is added
                // to both the destination y and the source y, so only the lowest height pixels are
                // drawn.
                clip1Height = area1[5] - height;
                g.DrawImage(apdat_.resGame_.img[area1[1]], (px + area1[6]), (py + area1[7] + clip1Height), area1[2], area1[3] + clip1Height, area1[4], height);
                g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(rat, rat, 0, 0));
                apdat_.DrawNumImage(g, 120, vx, px - 0.5f, py - 36 + 8.5f, 0, 34);
                g.PopMatrix();
            }
            int y2;
            // y2 and y3 hold x positions 70 pixels either side of centre, used for buttons 21
            // (left) and 20 (right).
            y2 = cx - 70;
            int y3;
            y3 = cx + 70;
            y = window1[8] - 30 - 10;
            surface.GameView.AddTouch(g, 21, y2 - 8, y - 6, 30, 24, 131072, kairo.unity.surface.TouchOption.Create().ExtendValues(65552));
            surface.GameView.AddTouch(g, 20, y3 - 20, y - 6, 30, 24, 131072, kairo.unity.surface.TouchOption.Create().ExtendValues(65554));
            // The slider between the buttons, 25 pixels in from each, is set up with
            // car_.GetNitroMax() + 1 positions and gets the car's current nitro, the car maximum
            // and the stock as its argument.
            surface.GameView.AddTouch(g, 41, y2 + 25, y - 6, y3 - y2 - 50, 24, 1703936, kairo.unity.surface.TouchOption.Drag(g.GetOriginX() + y2 + 25, g.GetOriginY(), y3 - y2 - 50, 0, car_.GetNitroMax() + 1, 0).Flag(4).ExtendValues(131072).Arg(new int[] { car_.nitro_, car_.GetNitroMax(), apdat_.GetNitro() }));
            y1 = window1[8] - 22;
            // The boost percent is value1_ * 100 / tank capacity, capped at 100, and is shown only
            // when value1_ is above 0; 100 gets the !! suffix. Example: 30 in a capacity of 40
            // gives 75%.
            if (value1_ > 0) {
                int percent;
                percent = main.AppData.ClampMax((value1_ * 100) / (car_.GetNitroTankCapacity()), 100);
                g.SetColor(60, 100, 200);
                g.DrawString("加速力", 120, y1, 4);
                g.SetColor(30, 30, 30);
                if (percent < 100) g.DrawString(percent + "%", 125, y1); else g.DrawString(percent + "%!!", 125, y1);
            }
            y1 = GetBoxFooterY(window1[8]);
            g.SetColor(30, 30, 30);
            // With no change the command is grey, passed to DrawCommand as disabled, and gets no
            // touch region.
            if (value1_ == car_.nitro_) {
                g.SetColor(128, 128, 128);
            }
            string text1;
            text1 = "补充";
            // The label switches to recover when value1_ is below car_.nitro_, and says charge
            // otherwise.
            if (value1_ < car_.nitro_) {
                text1 = "回收";
            }
            int[] area2;
            area2 = DrawCommand(g, text1, 120, y1, 2, value1_ != car_.nitro_, 10);
            if (value1_ != car_.nitro_) {
                surface.GameView.AddTouch(g, 2, area2[0], area2[1], area2[2], area2[3], 131073, kairo.unity.surface.TouchOption.Create().Margin(31, 31, 5, 18));
            }
        }

        private void TYPE_DESIGN_Draw(kairo.unity.ui.Graphics g)
        {
            int[] window1;
            window1 = DrawWindow(g, 218, 152, chara_.name_ + "", 8, 24, 21, 4);
            int top1;
            top1 = window1[9] + 10;
            int y1;
            y1 = GetBoxHeaderY(window1[6]);
            y1 = GetBoxHeaderY(window1[6]);
            g.SetColor(60, 100, 200);
            // type_ 100, 102 and 104 are the three phases, each with its own heading and scene.
            if (type_ == 100) {
                g.DrawString("车体设计中", 120, y1, 2);
            } else if (type_ == 102) {
                g.DrawString("风洞实验中", 120, y1, 2);
            } else if (type_ == 104) {
                g.DrawString("试跑中", 120, y1, 2);
            }
            y1 = window1[6] + 12;
            int wx1;
            // The scene box is 82 by 64 pixels; valtop1 is its x and valbot1 its y, bottom-aligned
            // 13 pixels above the window bottom.
            wx1 = 82;
            int wy1;
            wy1 = 64;
            int valtop1;
            valtop1 = window1[9] + 10;
            int valbot1;
            valbot1 = window1[8] - 23 + 10 - wy1;
            int x1;
            int y2;
            int y3;
            int fy1;
            x1 = 0;
            y2 = 0;
            y3 = 0;
            fy1 = 0;
            // Character frame in phase 100: 1 by default, 0 when list2_[0] is 0 and list2_[1] is
            // under 4, 3 when list2_[0] is 2 and list2_[1] is within the limit, and 0 when
            // list2_[0] is 99. The limit is list1_[6] / 2 - 1 clamped to 0..1, so list1_[6] 5
            // gives 1 and list1_[6] 1 gives 0.
            if (type_ == 100) {
                y2 = valtop1 + 43 + 5;
                y3 = valbot1 + 39;
                fy1 = y3;
                int frame1;
                frame1 = 39;
                int f;
                f = 1;
                int selected;
                selected = list2_[0];
                int key;
                key = list2_[1];
                if (selected == 0) {
                    if (key < 4) {
                        f = 0;
                    }
                } else {
                    if (selected == 2) {
                        int max;
                        max = main.AppData.Clamp((list1_[6]) / 2 - 1, 0, 1);
                        if (key <= max) {
                            f = 3;
                        }
                    } else if (selected == 99) {
                        f = 0;
                    }
                }
                apdat_.resDevCar_.DrawSeb(g, valtop1, valbot1, 0, 0);
                apdat_.resDevCar_.DrawSeb(g, valtop1, valbot1, 4);
                apdat_.DrawChara(g, y2, y3, 39, f, chara_, 0, -1);
            } else if (type_ == 102) {
                y2 = valtop1 + 18 + 5;
                y3 = valbot1 + 61;
                fy1 = y3;
                int frame2;
                frame2 = 38;
                int f2;
                f2 = 2;
                int selected2;
                selected2 = list2_[0];
                int key2;
                key2 = list2_[1];
                if (selected2 == 0) {
                    if (key2 < 4) {
                        f2 = 0;
                    }
                } else {
                    if (selected2 == 2) {
                        int max2;
                        max2 = main.AppData.Clamp((list1_[6]) / 2 - 1, 0, 1);
                        if (key2 <= max2) {
                            f2 = 1;
                        }
                    } else if (selected2 == 99) {
                        f2 = 0;
                    }
                }
                int loopFrame;
                loopFrame = 0;
                // While list2_[0] is neither 0 nor 99, the scene sprite cycles frames 1 to 3,
                // changing every 2 ticks of loopCounter_.
                if (selected2 != 0 && selected2 != 99) {
                    loopFrame = 1 + ((loopCounter_ / 2) % 3);
                }
                apdat_.resDevCar_.DrawSeb(g, valtop1, valbot1, 1, loopFrame);
                apdat_.resDevCar_.DrawSeb(g, valtop1, valbot1, 4);
                apdat_.DrawChara(g, y2, y3, 38, f2, chara_, 0, -1);
            } else if (type_ == 104) {
                // Phase 104: the car sits at the box's horizontal centre, list1_[11] pixels below
                // its base line, and fy1 marks where floating icons start.
                y2 = valtop1 + wx1 / 2 + 5;
                y3 = valbot1 + wy1 - 2 - 10 + list1_[11];
                fy1 = valbot1 + wy1 - 2 - 10 - 5;
                g.SetColor(98, 237, 253);
                g.FillRect(valtop1, valbot1, wx1, wy1);
                game.paint.PaintCar paintCar1;
                paintCar1 = new game.paint.PaintCar(car_, 5, 0, 0, 0);
                int n;
                n = list2_[0];
                int t;
                t = list2_[1];
                // When list1_[12] is positive, the car animation runs 1 + list1_[12] / 8 times
                // faster in integer steps; for example 16 gives 3.
                if (list1_[12] > 0) {
                    paintCar1.SetLoop(loopCounter_ * (1 + (list1_[12]) / 8));
                }
                g.SetClip(valtop1, valbot1, wx1, wy1);
                int[] area1;
                // Ground tiles scroll left with list1_[10]: the first tile starts one tile width
                // left of the box, shifted by the scroll modulo the tile width, and tiles repeat
                // until they pass the box's right edge. Example: tile width 40 and scroll 95 start
                // at valtop1 - 55.
                area1 = apdat_.resDevCar_.seb[2].GetBoundingRect();
                int sx1;
                sx1 = valtop1 - (area1[2]) - ((list1_[10]) % (area1[2]));
                int sx2;
                sx2 = sx1;
                while (sx2 < valtop1 + wx1) {
                    apdat_.resDevCar_.DrawSeb(g, sx2, valbot1, 2, 0);
                    sx2 += area1[2];
                }
                bool isPaint;
                isPaint = false;
                // Objects in ary2_ are int arrays drawn in list order. The car is drawn just
                // before the first one whose pv[1] is at least list1_[11], so objects at or below
                // it cover it; the extra pass with pv null draws the car if no object qualified,
                // then ends the loop.
                for (int pos1 = 0; pos1 < ary2_.Size() + 1; pos1++) {
                    int[] pv;
                    pv = null;
                    if (pos1 < ary2_.Size()) {
                        pv = (int[])ary2_.ElementAt(pos1);
                    }
                    if (isPaint == false) {
                        if (pv == null || list1_[11] <= pv[1]) {
                            apdat_.DrawCar(g, y2, y3, paintCar1, new game.paint.PaintChara(chara_, -1, -1, 0, -1), 0, -1);
                            // From list1_[12] of 10 upward, an effect sprite cycles 4 frames
                            // beside the car.
                            if (list1_[12] >= 10) {
                                apdat_.resDevCar_.DrawSeb(g, y2 - 15, y3 - 22, 3, (loopCounter_ / 2) % 4);
                            }
                            isPaint = true;
                        }
                    }
                    if (pv == null) break;
                    int dx;
                    // Objects scroll with list1_[10] too; their frame is pv[3] / 2, held at the
                    // last frame of seb 5.
                    dx = y2 + pv[0] - list1_[10];
                    int dy;
                    dy = valbot1 + wy1 - 2 - 10 + pv[1];
                    int frame;
                    frame = main.AppData.ClampMax(pv[3] / 2, apdat_.resDevCar_.seb[5].GetMaxFrame() - 1);
                    apdat_.resDevCar_.DrawSeb(g, dx, dy, 5, frame);
                }
                g.ClearClip();
                apdat_.resDevCar_.DrawSeb(g, valtop1, valbot1, 4);
            }
            int pos1x;
            pos1x = top1 + wx1 + 10;
            int bot1;
            bot1 = window1[8] - 23 - 12;
            // One column per DESIGNSPECKS entry, split evenly across the area right of the scene:
            // qlist1_[spec][0] is the number shown, and a non-zero qlist1_[spec][1] picks a
            // vertical offset from DESIGN_PARAM_ANIM at that value minus one.
            for (int i = 0; i < CarData.DESIGNSPECKS.Length; i++) {
                int spec;
                spec = CarData.DESIGNSPECKS[i];
                int high1;
                high1 = 0;
                if (qlist1_[spec][1] != 0) {
                    high1 = DESIGN_PARAM_ANIM[(qlist1_[spec][1]) - 1];
                }
                int[] area2;
                area2 = apdat_.GetEvenlyDivisionArea(pos1x, window1[7] - 10, 0, i, CarData.DESIGNSPECKS.Length);
                apdat_.DrawNumImage(g, 57, qlist1_[spec][0], area2[2], bot1, 0, 2);
                apdat_.resDevCar_.DrawSebAnchor(g, area2[2], bot1 - 23 + high1, 6, i, 2);
                g.PushFont(8);
                g.SetColor(60, 100, 200);
                g.DrawString(CarData.SPECKNAMES[spec], area2[2], bot1 + 14, 2);
                g.PopFont();
            }
            g.SetClip(0, window1[6] + 1, 240, 240);
            // Floating icons from ary1_: v[0] is a spec that picks frame 1 for 2, 2 for 3 and 0
            // otherwise, and v[1] is a vertical offset. A v[3] of 1 puts the icon at 0.75 scale
            // above the character, 20 pixels up or 30 in phase 102; otherwise it goes in its
            // spec's column, found with Util.Search.
            for (int i = 0; i < ary1_.Size(); i++) {
                int[] v = (int[])ary1_.ElementAt(i);
                int j;
                j = 0;
                if (v[0] == 2) {
                    j = 1;
                } else if (v[0] == 3) {
                    j = 2;
                }
                int x3;
                x3 = 0;
                int y4;
                y4 = 0;
                if (v[3] == 1) {
                    int ofy1;
                    ofy1 = 20;
                    if (type_ == 102) {
                        ofy1 = 30;
                    }
                    x3 = y2;
                    y4 = fy1 - ofy1 + v[1];
                    g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.75f, 0.75f, 0, 0));
                    apdat_.resDevCar_.DrawSebAnchor(g, x3, y4, 6, j, 66);
                    g.PopMatrix();
                } else {
                    int[] area3;
                    area3 = apdat_.GetEvenlyDivisionArea(pos1x, window1[7] - 10, 0, main.Util.Search(CarData.DESIGNSPECKS, v[0], 0, -1), CarData.DESIGNSPECKS.Length);
                    x3 = area3[2];
                    y4 = bot1 - 23 + v[1];
                    apdat_.resDevCar_.DrawSebAnchor(g, x3, y4, 6, j, 2);
                }
            }
            g.ClearClip();
            string text1;
            text1 = string.Empty;
            // The label above the columns shows the count in list1_[0] when it is at least 2; once
            // switch1_ is set, the completion label replaces it.
            if (list1_[0] >= 2) {
                text1 = list1_[0] + "次";
            }
            if (switch1_) {
                text1 = "完成";
            }
            g.SetColor(60, 100, 200);
            g.DrawString(text1, pos1x + ((window1[7] - 10 - pos1x) / 2), bot1 - 48 + 4, 2);
            y1 = GetBoxFooterY(window1[8]);
            if (text_ != null) {
                g.SetColor(30, 30, 30);
                g.DrawString(text_, 120, y1, 2);
            }
            // Once switch1_ is set, resCom_ seb 4 is drawn and its frame advanced, and touch 2 is
            // registered.
            if (switch1_) {
                apdat_.resCom_.DrawSeb(g, (window1[7] - 5), window1[2] - 3, 4);
                apdat_.resCom_.seb[4].Frame();
                surface.GameView.AddTouch(2);
            }
        }

        private void TYPE_GARAGE_LIST_Draw(kairo.unity.ui.Graphics g)
        {
            // Page 0 lists list1_, where -1 is the new-car row and other values index
            // apdat_.garage_. Page 1 lists car kits and later pages list parts, both from
            // dataTable_[page_ - 1]. carKits stays null on page 0, where count comes from list1_
            // instead.
            System.Collections.Generic.List<game.DataPack> carKits;
            carKits = null;
            if (page_ > 0) {
                carKits = dataTable_[(page_ - 1)].List;
            }
            int ah;
            ah = 218;
            int ah2;
            ah2 = 216;
            // The window height eases from a tenth of 216 up to 216 over the first 5 values of
            // frame_, and the contents are skipped until frame_ reaches 5.
            ah2 = kairo.unity.graph.Graph.Easing(ah2 / 10, ah2, 5, frame_, 80);
            int[] window2;
            window2 = DrawWindow(g, ah, ah2, "车库", 8, 24, 8, 4);
            if (frame_ < 5) {
                return ;
            }
            int top1;
            top1 = window2[9] + 10;
            int y1;
            y1 = GetBoxHeaderY(window2[6]);
            int count;
            count = (page_ == 0) ? list1_.Length : carKits.Count;
            int row;
            // Pages 0 and 1 show 3 tall rows per view and other pages 6 short ones; DrawScroll
            // gets the item count and that row count.
            row = (page_ == 0 || page_ == 1) ? 3 : 6;
            y1 = GetBoxHeaderY(window2[6]);
            // Background sprite 111 is clipped to the box area, then the swipe box is drawn
            // clipped to the same region.
            g.PushImageClip((window2[3] - 1), window2[0] + 1, window2[4] + 2, window2[6] - window2[0] - 1);
            apdat_.resCom_.DrawSeb(g, window2[3] - 1, window2[0] + 1, 111, 0);
            g.PopImageClip();
            g.PushClip(window2[3], window2[0], window2[4], window2[6] - window2[0]);
            swipeBox_.Draw(g, (window2[3] - 1), window2[0], window2[4] + 2, window2[6] - window2[0]);
            g.PopClip();
            DrawSwipeScroll(g, window2, swipeBox_);
            DrawScroll(g, window2, count, row, 0, 0x20000);
            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(60, 100, 200));
            top1 = window2[9] + 15;
            y1 = window2[6] + 9;
            g.PushFont(10);
            if (page_ == 0 || page_ == 1) {
                g.PushFont(10);
                top1 = window2[9] + 5;
                y1 = window2[6] + 5;
                // Rows start at scrollValue_; pos1 is the item index and pos2 the row on screen.
                // Each row is 51 pixels plus a ruled line and a 4-pixel gap, so the third row
                // starts 110 pixels below the first.
                for (int pos1 = scrollValue_, pos2 = 0; pos1 < scrollValue_ + row; pos1++, pos2++) {
                    if (pos1 >= count) break;
                    int ats;
                    ats = kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30);
                    g.SetColor(30, 30, 30);
                    // The selected row gets a filled 52-pixel background and the select text
                    // colour in ats, which the name text uses later.
                    if (select_ == pos1) {
                        // 選択中は白抜き
                        g.SetColor(main.AppData.COLOR_SELECT_BG);
                        g.FillRect(top1 - 1, y1 - 2, window2[7] - 5 - top1 + 2, 52);
                        ats = main.AppData.COLOR_SELECT_TEXT;
                        g.SetColor(ats);
                    }
                    // Touch 11 carries 131072 | pos1, so the item index is ORed into the value.
                    surface.GameView.AddTouch(g, 11, top1 - 1, y1 - 2, window2[7] - 5 - top1 + 1, 52, 131072 | pos1, kairo.unity.surface.TouchOption.Create(16));
                    int px;
                    px = window2[9] + 45;
                    int py;
                    py = y1 + 50 - 12;
                    int eqx;
                    eqx = 12;
                    int mtx;
                    mtx = window2[9] + 90;
                    if (page_ == 1) {
                        game.CarKit a;
                        a = carKits[pos1].Get<game.CarKit>();
                        // Kit row: a durability ring with its percentage at half scale, the kit
                        // drawing, and a count badge when opt_[0] is above 1.
                        apdat_.DrawDuraCircle(g, px - 30, py - 3, a.duraRatio_, 100, 0.34f);
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                        apdat_.DrawNumImage(g, 104, string.Empty, a.duraRatio_, ":", (px - 30 + 1), (py - 3 - 4), 0, 2);
                        g.PopMatrix();
                        apdat_.DrawKit(g, px, py, a, 0.5f, false);
                        if (carKits[pos1].opt_[0] > 1) {
                            apdat_.DrawNumImage(g, 26, ":", carKits[pos1].opt_[0], string.Empty, (px + 16), (py - 5), 1, 64);
                        }
                        long pr;
                        pr = apdat_.GetDevelopCarCost(carKits[pos1], -1);
                        g.SetColor(30, 30, 30);
                        // The cost turns red when CheckMoney fails, and gets a ～ suffix when more
                        // than one drive in driveData_ has state_ 1.
                        if (apdat_.CheckMoney(pr) == false) {
                            g.SetColor(255, 0, 0);
                        }
                        string t7;
                        t7 = YEN(pr);
                        int qc;
                        qc = 0;
                        for (int j = 0; j < apdat_.driveData_.Length; j++) {
                            if (apdat_.driveData_[j] != null && apdat_.driveData_[j].state_ == 1) {
                                qc++;
                            }
                        }
                        if (qc > 1) {
                            t7 += "～";
                        }
                        g.PushFont(8);
                        g.DrawString(t7, px, (y1 + 50 - 2), 66);
                        g.PopFont();
                        int y2;
                        y2 = y1;
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
                        apdat_.DrawSebLevel(g, top1, y2 + 2, a.GetData().rare_, 0);
                        apdat_.DrawLevel(g, top1 + 32, y2 + 2, a, a.level_, 4);
                        g.PopMatrix();
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.8f, 0.8f, 0, 0));
                        apdat_.resCom_.DrawSeb(g, (top1 + 37), y2 + 2, 34, a.GetRank());
                        g.PopMatrix();
                        g.SetColor(ats);
                        g.DrawString(a.name_, (top1 + 37 + 16), y2 + 2);
                        if (a.lock_) {
                            apdat_.DrawLock(g, top1 + 4, y2 + 15, 0);
                        }
                        for (int j = 0; j < CarData.ROADSPECKS.Length; j++) {
                            int spec6;
                            spec6 = CarData.ROADSPECKS[j];
                            int iconSize;
                            iconSize = 12;
                            int dx2;
                            dx2 = iconSize + 2;
                            int x2;
                            x2 = window2[7] - 5 - iconSize - (CarData.ROADSPECKS.Length - 1) * dx2 + j * dx2;
                            int value;
                            value = a.GetCar().GetSpeck(spec6, true, true);
                            // A spec value of exactly 100 draws its icon under the pushed render
                            // mode and gets no rank badge; any other value gets a badge ranked by
                            // GetCompatiRank. The icons are right-aligned 14 pixels apart and
                            // drawn at 12/14 scale.
                            if (value == 100) {
                                g.PushRenderMode(1, 64, 0xbf);
                            }
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(iconSize / (float)(14), iconSize / (float)(14), 0, 0));
                            apdat_.resCom_.DrawSeb(g, x2, y2 + 2, 131, j);
                            g.PopMatrix();
                            if (value == 100) {
                                g.PopRenderMode();
                            }
                            if (value != 100) {
                                int rank;
                                rank = apdat_.GetCompatiRank(value);
                                g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                                apdat_.resCom_.DrawSebAnchor(g, x2 + iconSize, y2 + 2, 43, rank, 4);
                                g.PopMatrix();
                            }
                        }
                        // Three gauges, for specs 1 to 3, sit 11 pixels apart starting 17 pixels
                        // below the row top, each with its value at 0.83 scale and a bar reaching
                        // the right edge.
                        y2 += eqx + 5;
                        int[] ar;
                        ar = new int[] { 1, 2, 3 };
                        for (int yc = 0; yc < ar.Length; yc++) {
                            int spec2;
                            spec2 = ar[yc];
                            int post5;
                            post5 = y2 + yc * 11;
                            int value2;
                            value2 = a.GetCar().GetSpeck2(spec2, true, true);
                            int dat4;
                            dat4 = mtx + 25;
                            int carWidth;
                            carWidth = window2[7] - 5 - dat4;
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
                            apdat_.DrawNumImage(g, 23, value2, dat4 - 5, post5, 0, 4);
                            g.PopMatrix();
                            apdat_.DrawCarGauge(g, dat4, post5, carWidth, spec2, value2, 0);
                        }
                    }else if (list1_[pos1] == -1) {
                        // New-car row: the driver of the first group that has one is drawn beside
                        // the car frame sprites, and every frame of seb 0x15 is layered on top.
                        py += 2;
                        Character skipper;
                        skipper = null;
                        for (int j = 0; j < apdat_.groups_.Length; j++) {
                            game.Group g2;
                            g2= apdat_.groups_[j];
                            skipper = g2.GetDriver();
                            if (skipper != null) break;
                        }
                        if (skipper != null) {
                            apdat_.DrawChara(g, px - 12, py - 7, 14, 2 + ((loopCounter_ / 8) % 2), skipper, 0, -1);
                        }
                        apdat_.resGame_.DrawSeb(g, px, py, 0x14, 0);
                        for (int j = 0; j < apdat_.resGame_.seb[0x15].GetMaxFrame(); j++) {
                            apdat_.resGame_.DrawSeb(g, px, py, 0x15, j);
                        }
                        g.SetColor(0, 0, 0);
                        g.DrawString("开发新车", 140, y1 + 25, 2 | 32);
                        if (apdat_.IsTouchGuideVisible(6)) {
                            apdat_.DrawTouchGuide(g, window2[9] + 65, y1 + 25, 3);
                        }
                    } else {
                        game.Car a;
                        a = apdat_.garage_[list1_[pos1]];
                        // Car row: the durability ring is drawn against GetSpeck(0); cars with
                        // state_ 5 skip the nitro, kers_ and fuel line.
                        apdat_.DrawDuraCircle(g, px, py, a.durability_, a.GetSpeck(0, true, true));
                        apdat_.DrawCar(g, px, py, new game.paint.PaintCar(a, 4, 0, 0, 0).SetLoop(loopCounter_), 0, -1);
                        if (a.state_ != 5) {
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                            float x2;
                            x2 = top1 + 1;
                            int py2;
                            py2 = y1 + 50 - 10;
                            // DrawNitroTank returns the x after the tanks so the kers_ display
                            // follows them, and kers_ is drawn only when apdat_.Check(1048576)
                            // passes; both are at half scale.
                            x2 = apdat_.DrawNitroTank(g, x2, py2 - 0.5f, a, 1, a.nitro_, 0, 5.5f);
                            if (apdat_.Check(1048576)) {
                                apdat_.DrawCarKers(g, (int)x2 + 2, py2, a, a.kers_, 0, 0, 0.5f, 0);
                            }
                            g.PopMatrix();
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
                            apdat_.DrawNumFuel(g, a.GetFuelCost(true), top1 + 75, (y1 + 50 - 2), 68);
                            g.PopMatrix();
                        }
                        int y2;
                        y2 = y1;
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
                        apdat_.DrawSebLevel(g, top1, y2 + 2, a.GetRare(), 0);
                        apdat_.DrawLevel(g, top1 + 32, y2 + 2, a, a.level_, 4);
                        g.PopMatrix();
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.8f, 0.8f, 0, 0));
                        apdat_.resCom_.DrawSeb(g, (top1 + 37), y2 + 2, 34, a.GetRank());
                        g.PopMatrix();
                        g.SetColor(ats);
                        g.DrawString(a.name_, (top1 + 37 + 16), y2 + 2);
                        if (a.lock_) {
                            apdat_.DrawLock(g, top1, y2 + 15, 0);
                        }
                        for (int j = 0; j < CarData.ROADSPECKS.Length; j++) {
                            int spec6;
                            spec6 = CarData.ROADSPECKS[j];
                            int iconSize;
                            iconSize = 12;
                            int dx2;
                            dx2 = iconSize + 2;
                            int x2;
                            x2 = window2[7] - 5 - iconSize - (CarData.ROADSPECKS.Length - 1) * dx2 + j * dx2;
                            int value;
                            value = a.GetSpeck(spec6, true, true);
                            if (value == 100) {
                                g.PushRenderMode(1, 64, 0xbf);
                            }
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(iconSize / (float)(14), iconSize / (float)(14), 0, 0));
                            apdat_.resCom_.DrawSeb(g, x2, y2 + 2, 131, j);
                            g.PopMatrix();
                            if (value == 100) {
                                g.PopRenderMode();
                            }
                            if (value != 100) {
                                int rank;
                                rank = apdat_.GetCompatiRank(value);
                                g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                                apdat_.resCom_.DrawSebAnchor(g, x2 + iconSize, y2 + 2, 43, rank, 4);
                                g.PopMatrix();
                            }
                        }
                        y2 += eqx + 5;
                        int[] ar;
                        ar = new int[] { 1, 2, 3 };
                        for (int yc = 0; yc < ar.Length; yc++) {
                            int spec2;
                            spec2 = ar[yc];
                            int post5;
                            post5 = y2 + yc * 11;
                            int value2;
                            value2 = a.GetSpeck2(spec2, true, true);
                            int dat4;
                            dat4 = mtx + 25;
                            int carWidth;
                            carWidth = window2[7] - 5 - dat4;
                            g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
                            apdat_.DrawNumImage(g, 23, value2, dat4 - 5, post5, 0, 4);
                            g.PopMatrix();
                            apdat_.DrawCarGauge(g, dat4, post5, carWidth, spec2, value2, 0);
                        }
                        // state_ 4 and 6 draw frames 4 and 5 of sprite 35 at the row's bottom
                        // left.
                        if (a.state_ == 4) {
                            apdat_.resGame_.DrawSebAnchor(g, top1, y1 + 50 - 1, 35, 4, 65);
                        }
                        if (a.state_ == 6) {
                            apdat_.resGame_.DrawSebAnchor(g, top1, y1 + 50 - 1, 35, 5, 65);
                        }
                        // Touch guide 18 is drawn only on the car whose id_ equals save slot 90.
                        if (apdat_.IsTouchGuideVisible(18) && apdat_.save_.ints[90] == a.id_) {
                            apdat_.DrawTouchGuide(g, window2[9] + 65, y1 + 25, 3);
                        }
                    }
                    // The ruled line and gap are added only between rows, not after the last one.
                    if (pos2 < row - 1) {
                        y1 += 51;
                        g.SetColor(main.AppData.COLOR_RULED_LINE);
                        g.DrawLine(window2[9] + 2, y1, window2[7] - 3, y1);
                        y1 += 4;
                    }
                }
                g.PopFont();
            } else {
                // Parts pages use 20-pixel rows with a 16-pixel highlight, an icon, the name, the
                // type name or a lock, a level when HasLevel passes, and an evolution mark when
                // CheckWorkEvolution passes.
                for (int pos1 = scrollValue_; pos1 < scrollValue_ + row; pos1++) {
                    if (pos1 >= count) break;
                    bool nvf;
                    nvf = false;
                    int ats;
                    ats = kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30);
                    g.SetColor(30, 30, 30);
                    if (select_ == pos1) {
                        // 選択中は白抜き
                        g.SetColor(main.AppData.COLOR_SELECT_BG);
                        g.FillRect(top1 - 1, y1 - 2, window2[7] - 10 - top1 + 2, 16);
                        ats = main.AppData.COLOR_SELECT_TEXT;
                        g.SetColor(ats);
                    }
                    surface.GameView.AddTouch(g, 11, top1 - 1, y1 - 2, window2[7] - 10 - top1 + 1, 16, 131072 | pos1, kairo.unity.surface.TouchOption.Create(16));
                    game.DataPack pack;
                    pack = carKits[pos1];
                    game.Parts parts;
                    parts = pack.Get<game.Parts>();
                    apdat_.DrawIcon(g, top1, y1 - 2, parts, true, true, 50);
                    int x2;
                    x2 = top1 + 20;
                    main.GraphicsExtensions.DrawString(g, pack, x2, y1 + 1);
                    if (parts.lock_) {
                        apdat_.DrawLock(g, window2[7] - 70, y1 + 1, 2);
                    } else {
                        g.SetColor(60, 100, 200);
                        g.DrawString(parts.GetPartsType().name_, window2[7] - 70, y1 + 1, 2);
                    }
                    if (parts.HasLevel()) {
                        apdat_.DrawSebLevel(g, window2[7] - 32, y1, parts.GetRare(), 4);
                        apdat_.DrawLevel(g, window2[7] - 10, y1, parts, parts.level_, 4);
                    }
                    if (apdat_.CheckWorkEvolution(carKits[pos1])) {
                        apdat_.DrawWorkEvolutionMark(g, window2[9] - 8, y1 - 3, pack);
                    }
                    // Drawing marks the part's data as read; new_ is read afterwards and decides
                    // the new badge.
                    parts.GetData().read_ = true;
                    nvf = parts.GetData().new_;
                    game.Car b;
                    b = parts.GetEquipCar();
                    // A part fitted to a car shows that car's icon at the left edge.
                    if (b != null) {
                        apdat_.DrawIcon(g, window2[9] - 6, y1 - 2, b, true);
                    }
                    if (nvf) {
                        apdat_.DrawNew(g, top1 - 6, y1 - 2, 0, 0.67f);
                    }
                    y1 += 20;
                }
            }
            if (page_ == 2) {
                y1 = window2[8] - 19 - 20;
                g.SetColor(main.AppData.COLOR_RULED_LINE);
                g.DrawLine(window2[9] + 2, y1, window2[7] - 3, y1);
                y1 += 6;
                int yp;
                yp = 16;
                if (select_ < carKits.Count) {
                    game.Parts c;
                    c = carKits[select_].Get<game.Parts>();
                    DrawPartsInfo(g, window2[9] + 5, y1, window2[10] - 10, c, null, false, 10);
                    g.SetColor(30, 30, 30);
                    g.DrawText(c.GetExplain(), window2[9], y1 + yp, window2[10], 2);
                }
            }
            // Pops the font pushed before the page branches; pages 0 and 1 pop their own inner
            // font after their loop.
            g.PopFont();
        }
    }
}
