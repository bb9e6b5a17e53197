/*
 * Draws the material-compose screen and the part-select screen of SubForm, using the window bounds
 * array returned by DrawWindow for all positions. The compose screen draws five parts from top to
 * bottom: the target car or part with a strip of material slots from ary1_, a summary box
 * totalling experience, level gain and cost over those slots, a scrolling list of candidates from
 * ary2_, and icon flights driven by int arrays in ary3_. The part-select screen reads a page of
 * ary1_, shows the part table, and draws a footer for the selected part. All state is kept in
 * fields, so each call only redraws from it.
 */
using System;
using java.lang;
using java.util;
using data;
using game;
using kairo.unity.graph;
using kairo.unity.m3d4.util3d;
using kairo.unity.math;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using surface;
using system;
using game.ui;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        // 合成制御画面
        void TYPE_COMPOSE_MATERIAL_Draw(Graphics g)
        {
            // The tab strip exists only with swipeBox_, so the window grows by 24 and the content
            // shifts down by 24 only in that case.
            int tabH = swipeBox_ != null ? 24 : 0;
            int[] wnd = DrawWindow(g, 230, 219 + tabH, LT("请选择合成素材"), 8, 24 + tabH, 27, 0);
            // tabY is an x coordinate. It is the left edge of the list's icon column and is also
            // used as the horizontal start of icon flights.
            int tabY = wnd[9] + 10;
            int baseY = GetBoxHeaderY(wnd[6]);

            g.PushImageClip(wnd[3] - 1, wnd[0] + 1, wnd[4] + 2, tabH - 1);
            apdat_.resCom_.DrawSeb(g, wnd[3] - 1, wnd[0] + 1, 111, 0);
            g.PopImageClip();
            if (swipeBox_ != null) {
                g.PushClip(wnd[3], wnd[0], wnd[4], tabH);
                swipeBox_.Draw(g, wnd[3] - 1, wnd[0], wnd[4] + 2, tabH, null);
                g.PopClip();
                DrawSwipeScroll(g, wnd, swipeBox_);
            }

            // The target is the car when car_ is set and the current tab holds -1, one of car_'s
            // parts_ for any other tab value, or parts_ when there is no car_. Totals, level and
            // compatibility below all depend on which of car and parts is non-null.
            Vector list = ary2_;
            Car car = null;
            Parts parts = null;
            if (car_ != null)
            {
                if (tabs_[page_] == -1)
                {
                    car = car_;
                }
                else
                {
                    parts = car_.parts_[tabs_[page_]];
                }
            }
            else
            {
                parts = parts_;
            }
            // 車描画
            if (car != null)
            {
                int carX = wnd[9] + 8;
                int carY = baseY + 10;
                // The car is drawn at half scale. carX and carY go by ref into
                // BeginLocalCoordination under the scaled matrix, and DrawCar uses the values it
                // gives back.
                g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                g.BeginLocalCoordination(ref carX, ref carY);
                apdat_.DrawCar(g, carX, carY, new game.paint.PaintCar(car, 4, 0, 0, 0), 0, -1);
                g.EndLocalCoordination();
                g.PopMatrix();
                int listX = wnd[9] + 20;
                // The name is narrowed by 16 per slot, so it doesn't run into the slot strip drawn
                // at the right edge.
                int listW = wnd[7] - 10 - 16 * ary1_.Size();
                TextLayout.Draw(g, car.name_, listX, baseY, listW, 12, Graphics.GetColorOfRGB(60, 100, 200), 0, 32);
            }
            // 部品アイコン
            if (parts != null)
            {
                apdat_.DrawIcon(g, wnd[9], baseY - 2, parts, true, true, 50);
                int listX = wnd[9] + 20;
                int listW = wnd[7] - 10 - 16 * ary1_.Size();
                TextLayout.Draw(g, parts.GetName(), listX, baseY, listW, 12, Graphics.GetColorOfRGB(60, 100, 200), 0, 32);
            }
            
            
            // btns keeps the centre point of each slot. The flight code later uses it as the
            // flight destination, so every slot index receives an entry.
            int[][] btns = new int[ary1_.Size()][];
            int listX2 = wnd[7];
            for (int i = 0; i < ary1_.Size(); i++)
            {
                // Slots are laid out from right to left, last index first, 17 pixels apart (16
                // wide plus a 1-pixel gap). For example, with wnd[7]=200 and three slots, slot 2
                // sits at x 184, slot 1 at x 167 and slot 0 at x 150, so slot 0 ends up leftmost.
                int idx = ary1_.Size() - 1 - i;
                DataPack data = (DataPack)ary1_.ElementAt(idx);
                // A slot is shown as empty while any ary3_ entry in state 1 or 100 targets it, so
                // the material appears only after its icon has flown in.
                bool exclusion = true;
                if (data != null) {
                    for (int j = 0; j < ary3_.Size(); j++) {
                        int[] ary3 = (int[])ary3_.ElementAt(j);
                        if (ary3[0] == 1 || ary3[0] == 100) {
                            if (ary3[1] == idx) {
                                exclusion = false;
                            }
                        }
                    }
                }

                if (data == null || exclusion == false) {
                    listX2 -= 16;
                    apdat_.DrawIcon(g, listX2, baseY - 3, null, true, true, 50);
                }
                else if (data.type_ == DataPack.TYPE_CAR) {
                    listX2 -= 16;
                    g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                    apdat_.resCom_.DrawSeb(g, listX2, baseY - 3, 69, 1);
                    g.PopMatrix();
                    apdat_.DrawIcon(g, listX2, baseY - 3, data.Get<Car>(), true);
                }
                else if (data.type_ == DataPack.TYPE_KIT) {
                    listX2 -= 16;
                    g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                    apdat_.resCom_.DrawSeb(g, listX2, baseY - 3, 69, 1);
                    g.PopMatrix();
                    apdat_.DrawIcon(g, listX2, baseY - 3, data.Get<CarKit>(), true);
                }
                else if (data.type_ == DataPack.TYPE_PARTS) {
                    listX2 -= 16;
                    apdat_.DrawIcon(g, listX2, baseY - 3, data.Get<Parts>(), true, true, 50);
                }
                else if (data.type_ == DataPack.TYPE_ITEM) {
                    listX2 -= 16;
                    apdat_.DrawIcon(g, listX2, baseY - 3, data.Get<ItemData>(), true);
                }
                // The centre is 7 pixels right of and 6 pixels below the slot's top-left corner.
                btns[idx] = new int[] { listX2 + 7, baseY + 6 };
                listX2--;
            }


            apdat_.DrawBox(g, wnd[9], wnd[6], wnd[7], wnd[6] + 24);
            baseY = wnd[6] + 6;
            int exp = 0;
            int cost = 0;
            // Experience and cost are summed over every slot, and the sums use the same car or
            // parts target as the list rows.
            for (int i = 0; i < ary1_.Size(); i++)
            {
                DataPack data = (DataPack)ary1_.ElementAt(i);
                exp += apdat_.GetComposeExp(car, parts, data);
                cost += apdat_.GetComposeCost(car, parts, data);
            }
            // levelUpInfo[0] is used as the number of levels gained if exp were added.
            int[] levelUpInfo = car != null ? car.GetLevelUpInfo(exp) : parts.GetLevelUpInfo(exp);
            g.PushFont(10);
            
            int lv = car != null ? car.level_ : parts.level_;
            int rare = car != null ? car.GetRare() : parts.GetRare();
            // Three fields are drawn: level on the left, then experience and cost, which split the
            // right-hand span into two areas with GetEvenlyDivisionArea and are then nudged left
            // by hand.
            for (int i = 0; i < 3; i++)
            {
                int x = wnd[9] + 10;
                int x2 = wnd[7] - 10;
                if (i == 0)
                {
                    x2 -= TYPE_PARTS_INFO + 15;
                }
                else
                {
                    int[] eqPos2 = apdat_.GetEvenlyDivisionArea(x2 - TYPE_LOGIN_BONUS, x2, 10, i - 1, 2, true);
                    x = eqPos2[0];
                    x2 = eqPos2[1];
                    if (i == 1)
                    {
                        x -= 3;
                        x2 -= 15;
                    }
                    else
                    {
                        x -= 15;
                    }
                }
                if (i == 0)
                {
                    apdat_.DrawSebIconLevel(g, x, baseY, rare, 0);
                    apdat_.DrawLevel(g, x2 - 20 - 2, baseY, car, null, parts, lv, true, 4);
                    // When a level gain is predicted, an arrow shifts by one pixel every 5 frames.
                    // The level after the gain is drawn over it with an alpha that rises from 0 to
                    // 200 over a repeating 14-frame cycle.
                    if (levelUpInfo[0] > 0)
                    {
                        apdat_.resCom_.DrawSeb(g, x2 - 20 + (loopCounter_ / 5) % 2, baseY + 5, 5, 5);
                        int a = Util.Easing2(0, 200, 14, loopCounter_ % 14, 0);
                        g.PushBlendMode(1, 255, 255, 255, a);
                        apdat_.DrawLevel(g, x2 - 13, baseY, car, null, parts, lv + levelUpInfo[0], true, 0);
                        g.PopBlendMode();
                    }
                }
                else if (i == 1)
                {
                    apdat_.resCom_.DrawSeb(g, x, baseY + 1, 79);
                    g.SetColor(30, 30, 30);
                    g.DrawString(exp, x2, baseY + 1, 4);
                }
                else if (i == 2)
                {
                    g.SetColor(60, 100, 200);
                    g.DrawString("费用", x, baseY + 1);
                    g.SetColor(30, 30, 30);
                    // The total cost turns red when CheckMoney rejects it.
                    if (!apdat_.CheckMoney(cost))
                    {
                        g.SetColor(255, 0, 0);
                    }
                    g.DrawString(YEN(cost), x2, baseY + 1, 4);
                }
            }
            g.PopFont();


            // The candidate list box starts 27 pixels below the summary box's top.
            wnd[6] += 27;
            apdat_.DrawBox(g, wnd[9], wnd[6], wnd[7], wnd[8]);
            DrawScroll(g, wnd, list.Size(), 5, 0, 131072);
            int lineHeight = 23;
            int y = wnd[6] + 9;
            baseY = y;
            if (mode_ == 1)
            {
                apdat_.resCom_.DrawSeb(g, tabY + 20, wnd[6] - 3, 79);
            }
            g.PushFont(10);

            // Only five rows, starting at scrollValue_, are drawn, 23 pixels apart. The loop stops
            // early at the end of the list.
            for (int i = scrollValue_; i < scrollValue_ + 5; i++)
            {
                if (i >= list.Size())
                {
                    break;
                }
                DataPack data = (DataPack)list.ElementAt(i);
                bool selected = select_ == i;
                int listX = wnd[7] - 70;
                int rgb = selected ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30);
                if (selected)
                {
                    listX2 = tabY + 20;
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    g.FillRect(listX2 - 1, baseY - 1, listX - listX2 + 2, 14);
                }
                // opt_[0] is compared against opt_[1] as a used count against its limit. A fully
                // used candidate is greyed even when selected.
                if (data.opt_[0] >= data.opt_[1])
                {
                    rgb = Graphics.GetColorOfRGB(128, 128, 128);
                }
                // The row's touch value is ORed with the row index i, so the handler can tell rows
                // apart.
                GameView.AddTouch(g, 11, tabY + 20 - 1, baseY - 1, listX - (tabY + 20) + 2, 14, 131072 | i, TouchOption.Create().ExtendValues(1441792));

                bool fNew = false;
                bool fLock = false;
                if (data.type_ == 1)
                {
                    Parts parts_ = data.Get<Parts>();
                    apdat_.DrawIcon(g, tabY, baseY - 2, parts_, true, true, 50);
                    if (mode_ == 0)
                    {
                        g.SetColor(rgb);
                        g.DrawString(data.GetName(), tabY + 20, baseY + 1, 17);
                    }
                    // Drawing a row marks its data as read. The new flag is read separately, so
                    // the New badge still shows on this frame.
                    parts_.GetData().read_ = true;
                    fNew = parts_.GetData().new_;
                    fLock = parts_.lock_;
                }
                else if (data.type_ == DataPack.TYPE_CAR)
                {
                    Car car_ = data.Get<Car>();
                    int listX3 = listX - 6;
                    apdat_.DrawIcon(g, tabY, baseY - 2, car_, true);
                    if (mode_ == 0)
                    {
                        g.SetColor(rgb);
                        g.DrawText(car_.name_, tabY + 20, baseY + 1, listX3 - (tabY + 20) - 1, 17);
                        apdat_.resGame_.DrawSebAnchor(g, listX - 14, baseY + 2, 74, 4);
                        apdat_.resCom_.DrawSebAnchor(g, listX, baseY, 34, car_.GetRank(), 4);
                    }
                    car_.GetData().read_ = true;
                    fNew = car_.GetData().new_;
                    fLock = car_.lock_;
                }
                else if (data.type_ == DataPack.TYPE_KIT)
                {
                    CarKit kit_ = data.Get<CarKit>();
                    apdat_.DrawIcon(g, tabY, baseY - 2, kit_, true);
                    if (mode_ == 0)
                    {
                        g.SetColor(rgb);
                        g.DrawString(kit_.name_, tabY + 20, baseY + 1, 17);
                        apdat_.resGame_.DrawSebAnchor(g, listX - 14, baseY + 2, 74, 4);
                        apdat_.resCom_.DrawSebAnchor(g, listX, baseY, 34, kit_.GetRank(), 4);
                    }
                    kit_.car_.read_ = true;
                    fNew = kit_.car_.new_;
                    fLock = kit_.lock_;
                }
                else if (data.type_ == DataPack.TYPE_ITEM)
                {
                    ItemData item = data.Get<ItemData>();
                    apdat_.DrawIcon(g, tabY, baseY - 2, item, true);
                    if (mode_ == 0)
                    {
                        g.SetColor(rgb);
                        g.DrawString(item.name_, tabY + 20, baseY + 1, 17);
                    }
                    g.SetColor(rgb);
                    // Items show how many remain unused, which is opt_[1] minus opt_[0].
                    g.DrawString(item.GetNumText(data.opt_[1] - data.opt_[0]), wnd[7] - 70, baseY + 1, 4);
                    item.read_ = true;
                    fNew = item.new_;
                }
                // In mode_ 1 each row shows its experience and cost instead of its name.
                if (mode_ == 1)
                {
                    g.SetColor(rgb);
                    g.DrawString(apdat_.GetComposeExp(car, parts, data), tabY + 20, baseY + 1);
                    int cost2 = apdat_.GetComposeCost(car, parts, data);
                    g.SetColor(rgb);
                    // The row's cost is red when the current total plus this row could not be
                    // paid, which warns before the material is added.
                    if (!apdat_.CheckMoney(cost + cost2))
                    {
                        g.SetColor(255, 0, 0);
                    }
                    g.DrawString(YEN(cost2), wnd[7] - 70 - 26, baseY + 1, 4);
                }
                if (fLock)
                {
                    apdat_.DrawLock(g, wnd[9] - 9, baseY + 1, 0);
                }
                else if (apdat_.GetComposeCompatible(car, parts, data) == 1)
                {
                    apdat_.resCom_.DrawSeb(g, wnd[9] - 6, baseY, 77, 0);
                }
                // Locked rows get no add or remove buttons. Add exists only while opt_[0] is below
                // opt_[1], and remove only while opt_[0] is above zero.
                if (!fLock)
                {
                    if (data.opt_[0] < data.opt_[1])
                    {
                        GameView.AddTouch(g, 31, wnd[7] - 40 - 30, baseY - 6, 30, 24, 131072 | i, TouchOption.Create().Keys(Key.PLUS).ExtendValues(1441792));
                    }
                    if (data.opt_[0] > 0)
                    {
                        GameView.AddTouch(g, 32, wnd[7] - 40, baseY - 6, 30, 24, 131072 | i, TouchOption.Create().Keys(Key.MINUS).ExtendValues(1441792));
                    }
                }
                if (fNew)
                {
                    apdat_.DrawNew(g, tabY - 6, baseY - 2, 0, 0.67f);
                }
                baseY += lineHeight;
            }
            // With an empty list a message is centred in the box instead.
            if (list.Size() == 0)
            {
                int msgY = wnd[6] + wnd[11] / 2 - 6 - 8;
                g.SetColor(60, 100, 200);
                g.DrawString(LT("没有可合成的素材。"), 120, msgY, 2);
            }
            g.PopFont();

            
            // ary3_ entries in state 100 or -100 are requests. Each is converted into a flight
            // entry in state 1 or -1, which the same loop then draws.
            for (int i = 0; i < ary3_.Size(); i++) {
                int[] ary3 = (int[])ary3_.ElementAt(i);
                if (ary3[0] == 100 || ary3[0] == -100) {
                    int onTouch = 0;
                    // The source y is the row centre of list index ary3[2] relative to the scroll
                    // offset. For example, with ary3[2]=7, scrollValue_=5 and y=100, srcY is
                    // 2*23+100+6 = 152.
                    int srcY = ((ary3[2] - scrollValue_) * lineHeight) + y + 6;
                    int dstX = btns[ary3[1]][0];
                    int dstY = btns[ary3[1]][1];

                    // The source x is near the add button for 100 and near the remove button for
                    // -100.
                    if (ary3[0] == 100) {
                        // ON: TOUCH BEGAN
                        onTouch = wnd[7] - TYPE_TRAINING - 30 + 15;
                    }
                    else if (ary3[0] == -100) {
                        // OFF: TOUCH ENDED
                        onTouch = wnd[7] - TYPE_TRAINING + 15;
                    }

                    // A value of 1 in ary3[3] moves the source x to the list's icon column.
                    if (ary3[3] == 1) {
                        // 部品所持品側
                        onTouch = tabY + 7;
                    }

                    int a = onTouch - dstX;
                    int b = dstY - srcY;
                    // The flight length grows with distance. For example, a=96 and b=72 give a
                    // distance of 120, so side = 4 + 1 = 5.
                    int side = 4 + (int)(FastMath.Sqrt(a * a + b * b) / 120);
                    if (ary3[0] == 100) {
                        // A flight entry holds state, slot, row, a progress value starting at 0,
                        // side, and then the start and end points. For -1 the points are swapped,
                        // so the icon flies from the slot back to the list.
                        ary3_.Add(new int[]{1, ary3[1], ary3[2], 0, side, onTouch, srcY, dstX, dstY});
                    }
                    else if (ary3[0] == -100) {
                        ary3_.Add(new int[]{-1, ary3[1], ary3[2], 0, side, dstX, dstY, onTouch, srcY});
                    }
                    // The request is removed after its flight is appended, and i steps back one.
                    // For example, with [request], the array becomes [request, flight], then
                    // [flight] with i=-1, so the flight is drawn at index 0 on this same pass.
                    ary3_.RemoveElementAt(i);
                    i--;
                    continue;
                }
                int x;
                int y2;
                if (ary3[0] == 1 || ary3[0] == -1) {
                    // The Bezier control point is the midpoint pushed sideways along the segment's
                    // unit normal by 10*side pixels. With side 5, the curve bows out by 50 pixels.
                    float[] vec = KairoMath.GetNormalVector2D(ary3[5], ary3[6], ary3[7], ary3[8]);
                    Vector3D vec3 = new Vector3D(vec[0], vec[1], 0);
                    vec3.Normalize();
                    int vecX = ary3[5] + (ary3[7] - ary3[5]) / 2 + (int)(vec3.GetX() * 10f * ary3[4]);
                    int vecY = ary3[6] + (ary3[8] - ary3[6]) / 2 + (int)(vec3.GetY() * 10f * ary3[4]);
                    if (ary3[0] == -1) {
                        // Progress runs from 0 to 4096 over side steps of ary3[3]. Outgoing and
                        // returning flights use different easing arguments.
                        int[] pos = Graph.Bezier(ary3[5], ary3[6], vecX, vecY, ary3[7], ary3[8], Graph.Easing(0, 4096, ary3[4], ary3[3], TYPE_COMPOSE_EXECUTE), null);
                        x = pos[0];
                        y2 = pos[1];
                    }
                    else {
                        int[] pos = Graph.Bezier(ary3[5], ary3[6], vecX, vecY, ary3[7], ary3[8], Graph.Easing(0, 4096, ary3[4], ary3[3], -80), null);
                        x = pos[0];
                        y2 = pos[1];
                    }
                    // An incoming icon fades from 255 to 0 and grows from 0.5 to 1.1. A returning
                    // icon does the reverse.
                    int a2 = Graph.Easing(255, 0, ary3[4], ary3[3], -80);
                    float a3 = Graph.Easing(0.5f, 1.1f, ary3[4], ary3[3], 80);
                    if (ary3[0] == -1) {
                        a2 = Graph.Easing(0, 255, ary3[4], ary3[3], TYPE_COMPOSE_EXECUTE);
                        a3 = Graph.Easing(1.1f, 0.5f, ary3[4], ary3[3], -80);
                    }
                    g.PushBlendMode(1, 255, 255, 255, a2);
                    g.PushMatrix(Matrix.Scale(a3, a3, 0, 0));
                    // The flying icon is taken from list row ary3[2], so that index must be valid
                    // in ary2_.
                    DataPack data = (DataPack)list.ElementAt(ary3[2]);
                    apdat_.DrawIcon(g, x, y2, data, 34);
                    g.PopMatrix();
                    g.PopBlendMode();
                }
            }

            baseY = GetBoxFooterY(wnd[8]);
            int buttonX = TYPE_PARTS_INFO;
            bool fEvolution = false;
            bool isNew = false;
            // The evolution popup is offered for a car in state_ 0 or a part below its grade
            // limit. It is marked new when evolution candidates exist.
            if (car != null && car.state_ == 0 && car.grade_ < car.GetGradeLimit())
            {
                fEvolution = true;
                isNew = car.GetEvolutionCars().Count > 0;
            }
            if (parts != null && parts.grade_ < parts.GetGradeLimit())
            {
                fEvolution = true;
                isNew = parts.GetEvolutionParts().Count > 0;
            }
            if (fEvolution)
            {
                int eqX = wnd[9] + 6;
                int eqY = baseY + 9;
                DrawPopupIcon(g, eqX, eqY, PopupPanel.PopupType.Evolution, isNew, true, 0.5f);
                // With the popup present, the compose button moves 5 pixels right.
                buttonX += 5;
            }

            g.SetColor(0, 0, 0);
            // When the total cost is zero, the compose button is greyed and gets no touch area, so
            // it can't be pressed.
            if (cost == 0)
            {
                g.SetColor(128, 128, 128);
            }
            int[] button = DrawCommand(g, LT("开始合成"), buttonX, baseY + 3, 2, focus_ == 1, 10, focus_ == 1);
            if (cost > 0)
            {
                GameView.AddTouch(g, 2, button[0], button[1], button[2], button[3], 1441793, TouchOption.Create(258).Keys(Key.SELECT));
            }
        }

        // 合成改良
        void TYPE_COMPOSE_PARTS_SELECT_Draw(Graphics g)
        {
            // Picks the part to improve: page_ selects an object[] in ary1_ whose first element is
            // an int for DrawPartsTable and whose second is the part list. A footer then shows the
            // selected part's level and experience.
            int[] wnd = DrawWindow(g, 218, 206, LT("选择要改良的部件"), 8, 24, 21, 4, page_, ary1_.Size(), 0, 0);
            int listX = wnd[9] + 10;
            int baseY = GetBoxHeaderY(wnd[6]);
            object[] obj = (object[])ary1_.ElementAt(page_);
            DrawPartsTable(g, wnd, ((JInteger)obj[0]).IntValue(), (Vector)obj[1], tabs_[tab_]);
            Vector list = (Vector)obj[1];
            listX = wnd[9] + 5;
            baseY = GetBoxFooterY(wnd[8]);
            // The footer is drawn only in this screen type and only when select_ points into the
            // current page's list.
            if (type_ == TYPE_COMPOSE_PARTS_SELECT && 0 <= select_ && select_ < list.Size())
            {
                DataPack data = (DataPack)list.ElementAt(select_);
                Parts parts = data.Get<Parts>();
                if (parts != null)
                {
                    if (parts.HasLevel())
                    {
                        apdat_.DrawSebLevel(g, wnd[9], baseY + 11, parts.GetRare(), 64);
                        apdat_.DrawLevel(g, wnd[9] + 18, baseY + 11, parts, -1, TYPE_SPONSOR_PAY);
                        apdat_.resCom_.DrawSeb(g, wnd[9] + TYPE_TRAINING, baseY + 1, 79);
                        int x = wnd[9] + TYPE_TRAINING + 18;
                        int rx = wnd[7] - 45;
                        // The gauge fills the space between the experience icon and 45 pixels from
                        // the right edge, with exp_ measured against GetNextExp().
                        apdat_.DrawSebGauge(g, x, baseY, rx - x, TYPE_SPONSOR_PAY, parts.exp_, parts.GetNextExp(), 0, 3);
                        // When GetNextExp() returns -1 the numeric text is omitted, but the gauge
                        // is still drawn.
                        if (parts.GetNextExp() != -1)
                        {
                            g.PushFont(10);
                            g.SetColor(30, 30, 30);
                            g.DrawString("" + parts.exp_ + "/" + parts.GetNextExp(), rx + 2, baseY + 1);
                            g.PopFont();
                        }
                    }
                    else
                    {
                        // A part without a level shows a centred message instead of the gauge.
                        g.SetColor(30, 30, 30);
                        g.DrawString(LT("此部件无法进行合成。"), 120, baseY, 2);
                    }
                }
            }
        }
    }

}
