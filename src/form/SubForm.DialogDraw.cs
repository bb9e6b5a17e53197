/*
 * Renders the SubForm modal dialog in one of three layouts, chosen by dialogExtension_. If its
 * first element is 2, it draws an animated medal-shortage window with two buttons. Any other first
 * element gives a medal-priced confirmation with a priced button and a 否 button. With no extension
 * at all, it draws a plain message with one label per selectButtons_ entry. Each frame draws the
 * window, its text and its buttons, and registers touch areas under id 3. Their values OR the
 * button index into 131072, so input handling can tell which button was hit.
 */
using kairo;
using kairo.unity;
using kairo.unity.sound;
using kairo.unity.graph;
using kairo.unity.ui;
using kairo.unity.surface;
using surface;
using java.lang;
using java.io;
using main;
using data;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {

        //---------------------------------
        private void TYPE_DIALOG_Draw(Graphics g, Font font)
        {

            if (dialogExtension_ != null)
            {
                // Element 0 picks the layout and element 1 is the medal target. The title shows
                // limit minus the medals owned, so a limit of 50 with 30 owned reads 20.
                int expType = dialogExtension_[0];
                int limit = dialogExtension_[1];
                if (expType == 2)
                {
                    data.Character me = apdat_.characters_[0];
                    // i starts at 1, so the window eases from zero size to 210×138 over its first
                    // five frames and stays full after that.
                    int i = frame_ + 1;
                    int width = Graph.Easing(0, 210, 5, i, TYPE_COMPOSE_EXECUTE);
                    int height = Graph.Easing(0, 138, 5, i, TYPE_COMPOSE_EXECUTE);
                    int[] dimTxt = DrawWindow(g, width, height, LT("<0>枚不足", limit - apdat_.GetMedal()), 8, 9, 32, 4);
                    apdat_.resCom_.seb[3].Draw(g, dimTxt[7] - 25, dimTxt[8] - 2, apdat_.resCom_.img, -1);
                    // The text, buttons and character appear only once the window has reached full
                    // size.
                    if (i >= 5)
                    {
                        // The layout is built lazily and kept across frames so its typing
                        // animation keeps advancing; while textLay_ stays set, later changes to
                        // text_ are not picked up. Its size is the inner area minus 20, so drawing
                        // it at +10 leaves a 10 px margin on each side.
                        if (textLay_ == null)
                        {
                            textLay_ = new TextLayout();
                            textLay_.SetSize(dimTxt[10] - 20, dimTxt[11] - 20);
                            textLay_.SetSpeed(3000);
                            textLay_.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
                            textLay_.SetLineSpace(4);
                            textLay_.SetText(text_);
                            textLay_.Flush();
                        }
                        textLay_.Draw(g, dimTxt[9] + 10, dimTxt[6] + 10);
                        string[] texts = { "去商店", "免费GET!!" };
                        int[] frames = { 2, 1 };
                        for (int bctr = 0; bctr < 2; bctr++)
                        {
                            // This per-iteration copy is needed because a captured for-loop
                            // variable is shared by all iterations, and the delegate must see this
                            // button's index.
                            int _bctr = bctr;
                            // The buttons sit at x 62 and 149 (87 apart), just below the window
                            // footer. The first uses sprite frame 2 and the second frame 1. The
                            // same 131072|bctr value goes to CheckTouch and AddTouch, which ties
                            // each drawn button to its hit area.
                            int[] btnDim = DrawButton(g, delegate (Graphics btnG, int btnX, int btnY, int btnW, int btnH)
                            {
                                if (_bctr == 0)
                                {
                                    btnG.PushFont(9);
                                    string text = texts[_bctr];
                                    // The first button centers icon and label as one unit: 20 px
                                    // for the icon and gap, then the text width. The icon sits 8
                                    // px and the text 20 px to the right of baseX.
                                    int lineWidth = 20 + btnG.StringWidth(text);
                                    int baseX = btnX + btnW / 2 - lineWidth / 2;
                                    apdat_.DrawResident(g, baseX + 8, btnY + 8 + 11, 1, 1, apdat_.characters_[8]);
                                    btnG.SetColor(255, 255, 255);
                                    btnG.DrawStringBold(text, baseX + 20, btnY + 8, Graphics.GetColorOfRGB(60, 100, 200));
                                    btnG.PopFont();
                                }
                                else
                                {
                                    btnG.PushFont(9);
                                    string text = texts[_bctr];
                                    btnG.SetColor(255, 255, 255);
                                    btnG.DrawStringBold(text, btnX + btnW / 2, btnY + 8, Graphics.GetColorOfRGB(60, 100, 200), 2);
                                    btnG.PopFont();
                                }
                            }, 62 + bctr * 87, GetBoxFooterY(dimTxt[8]) + 1, apdat_.resGame_.seb[38], frames[bctr], 70, view_.CheckTouch(3, 131072 | bctr), 2);
                            GameView.AddTouch(g, 3, btnDim[0], btnDim[1], btnDim[2], btnDim[3], 131072 | bctr, TouchOption.Create(0x400));
                        }
                        // The character animation loops by taking loopCounter_ modulo the sprite's
                        // frame count.
                        apdat_.DrawResident(g, dimTxt[7] - 6, dimTxt[2] - 4, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), me);
                    }
                }
                else
                {
                    int[] dimTxt = DrawWindow(g, 210, 120, "信息", 8, 9, 37, 4);
                    TextLayout.Draw(g, text_, dimTxt[9] + 4, dimTxt[6] + 4, dimTxt[10] - 9, dimTxt[11] - 9, Graphics.GetColorOfRGB(6, 6, 6), 6, 34);
                    // The first button uses frame buttonnum and the second frame 3. With selectnum
                    // 2 the x positions are 120 - 47 + bctr*95, which gives 73 and 168, roughly
                    // centered on 120.
                    int buttonnum = 1;
                    int selectnum = 2;
                    for (int bctr = 0; bctr < selectnum; bctr++)
                    {
                        int _bctr = bctr;
                        int[] btnDim = DrawButton(g, delegate (Graphics btnG, int btnX, int btnY, int btnW, int btnH)
                        {
                            if (_bctr == 0)
                            {
                                ItemData currItem = apdat_.itemData_[2];
                                // Digit width is taken from glyph 0 and multiplied by value2_'s
                                // digit count, which assumes equal-width digits. The row is an 18
                                // px medal, the digits, a 1 px gap and frame 10. For example, 6 px
                                // glyphs and value2_ 120 give 18+18+1 plus frame 10's width.
                                int numDig = apdat_.resCom_.seb[92].GetBoundingRect(0)[2] * main.Util.GetNumFigures(value2_);
                                int lineWidth = 18 + numDig + 1 + apdat_.resCom_.seb[92].GetBoundingRect(10)[2];
                                int baseX = btnX + btnW / 2 - lineWidth / 2;
                                int baseY = btnY + 8;
                                apdat_.DrawMedal(btnG, baseX, baseY - 4, 0.5f);
                                baseX += 18;
                                apdat_.DrawNumImage(btnG, TYPE_CAR_SHOP, value2_, baseX, baseY - 2, 0, 0);
                                apdat_.resCom_.DrawSeb(g, baseX + numDig + 1, baseY - 2, 92, 10);
                            }
                            else
                            {
                                btnG.PushFont(9);
                                string text = "否";
                                btnG.SetColor(255, 255, 255);
                                btnG.DrawStringBold(text, btnX + btnW / 2, btnY + 8, Graphics.GetColorOfRGB(60, 100, 200), 2);
                                btnG.PopFont();
                            }
                        }, 120 - (selectnum - 1) * 95 / 2 + bctr * 95, GetBoxFooterY(dimTxt[8]) + 1, apdat_.resGame_.seb[38], (bctr == 0 ? buttonnum : 3), 75, view_.CheckTouch(3, 131072 | bctr), 2);
                        GameView.AddTouch(g, 3, btnDim[0], btnDim[1], btnDim[2], btnDim[3], 131072 | bctr, TouchOption.Create(0x400));
                    }
                }
            }
            else
            {
                int[] dimTxt = DrawWindow(g, 210, 110, "信息", 8, 9, 27, 4);
                TextLayout.Draw(g, text_, dimTxt[9] + 4, dimTxt[6] + 4, dimTxt[10] - 9, dimTxt[11] - 9, Graphics.GetColorOfRGB(6, 6, 6), 6, 34);
                // Buttons are hidden for TYPE_SAVE unless saveState_ is 2; every other type shows
                // them.
                if (!(type_ == TYPE_SAVE && saveState_ != 2))
                {
                    // Every label uses the widest label's width plus 2, so all highlight boxes
                    // come out the same size.
                    int maxWidth = 0;
                    for (int ctr = 0; ctr < selectButtons_.Length; ctr++)
                    {
                        int width = font.StringWidth(selectButtons_[ctr]);
                        if (maxWidth < width) maxWidth = width;
                    }
                    maxWidth += 2;
                    for (int ctr = 0; ctr < selectButtons_.Length; ctr++)
                    {
                        // Buttons are spaced 72 px apart and centered on 120: two labels land at
                        // 84 and 156, three at 48, 120 and 192.
                        int x = 120 - (selectButtons_.Length - 1) * 72 / 2 + ctr * 72;
                        int y = GetBoxFooterY(dimTxt[8]) + 3;

                        //描画
                        int dimX = x - maxWidth / 2 - 5 - 4;
                        // The highlight box is maxWidth+18 by 16 around x, and the touch box is
                        // maxWidth+42 by 30, a larger hit area. With maxWidth 40, the drawn box
                        // spans x-29..x+29 and the touchable one x-41..x+41.
                        int dimY = y - 1 - 1;
                        int dimW = maxWidth + 10 + 8;
                        int dimH = 16;
                        int dimX2 = x - maxWidth / 2 - 5 - 16;
                        int dimY2 = y - 1 - 8;
                        int dimW2 = maxWidth + 10 + 32;
                        int dimH2 = 30;
                        if (ctr == select_)
                        {
                            g.SetColor(AppData.COLOR_COMMAND_BG);
                            g.FillRect(dimX, dimY, dimW, dimH);
                        }
                        // A single button registers id 3 with no rectangle or index. When there
                        // are several, each gets its own rectangle tagged 131072|ctr.
                        if (selectButtons_.Length <= 1) GameView.AddTouch(3);
                        else GameView.AddTouch(g, 3, dimX2, dimY2, dimW2, dimH2, 131072 | ctr);
                        g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
                        // The selected label switches to the command text color, drawn over its
                        // highlight.
                        if (ctr == select_) g.SetColor(AppData.COLOR_COMMAND_TEXT);
                        g.DrawString(selectButtons_[ctr], x, y, 2);
                    }
                }
            }
        }

    }
}
