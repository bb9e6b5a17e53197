/*
 * Draws four screens of the partial SubForm: a notice window, a login bonus panel, a license
 * detail page and a tabbed race list. Each method reads form state that is set outside these
 * methods (mode_, value1_ to value3_, page_, select_, scrollValue_, list1_, qlist1_, qlist2_,
 * tabs_, ary1_, ary2_). It frames its content with DrawWindow, which returns an int array of box
 * edges and inner sizes. It then registers touch rectangles through GameView.AddTouch, so taps on
 * drawn controls map to ids. Drawing also writes some state back: the notice caches a measured
 * height in value1_ and a text layout in textLay_, and the license and list screens set read_ on
 * the data they show.
 */
namespace form
{
    using kairo.unity.ui;
    using kairo.unity.graph;
    using kairo.unity.surface;

    using game;
    using data;
    using main;

    using java.lang;
    using java.util;
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Works in two phases. While value1_ is 0, it measures the text at full size to decide the
        /// window height. On every call it then eases the window open from frame_. Only when mode_
        /// is 1 does it draw the scrollable text and the close command.
        /// </summary>
        private void TYPE_LOGIN_NEWS_Draw(kairo.unity.ui.Graphics g)
        {
            int[] box;
            if (this.value1_ == 0)
            {
                // This full-size window is drawn only to obtain the inner width box[10] and inner
                // height box[11], which are used to measure the text.
                box = this.DrawWindow(g, 188, 233, string.Empty, 8, 8, 0x15, 0x10);
                int textWidth = (box[10] - 20);
                int textHeight = (box[11] - 16);
                // Rounds the height down to whole 14-pixel lines plus 10, and removes one line if
                // that overshoots. The result never exceeds the original height. For example, 200
                // gives 14*14+10 = 206 > 200, so 192. 25 gives 14+10 = 24, which is kept.
                int fitHeight = ((textHeight / 14) * 14) + 10;
                if (fitHeight > textHeight)
                {
                    fitHeight -= 14;
                }
                textHeight = fitHeight;
                this.textLay_ = new kairo.unity.ui.TextLayout(false, false);
                this.textLay_.SetSize(textWidth, textHeight);
                this.textLay_.SetFontSize(10);
                this.textLay_.SetLineSpace(4);
                this.textLay_.SetAnchor(2);
                this.textLay_.SetText(this.text_);
                // Starts from the full window height of 233. Once value1_ is nonzero, this
                // measuring block does not run again on later calls.
                this.value1_ = 233;
                int visibleHeight = this.textLay_.GetHeight();
                // When GetHeight is below GetRenderingHeight, the difference is clamped to
                // 0..TYPE_TUNEUPD_MACHINE and subtracted from 233. For example, with a difference
                // of 40 and a clamp limit of at least 40, the window height becomes 193.
                if (visibleHeight < this.textLay_.GetRenderingHeight())
                {
                    this.value1_ -= main.AppData.Clamp((this.textLay_.GetRenderingHeight() - visibleHeight), 0, TYPE_TUNEUPD_MACHINE);
                }
                // The measuring layout is dropped so that the mode_ 1 branch builds a fresh
                // layout, sized from the eased box and given a text colour.
                this.textLay_ = null;
            }
            // Both sizes are recomputed every call from frame_. The height's start value is a
            // tenth of the measured height, so 233 gives 23.
            int width = kairo.unity.graph.Graph.Easing(0x12, 188, 8, this.frame_, TYPE_COMPOSE_EXECUTE);
            int height = kairo.unity.graph.Graph.Easing((this.value1_ / 10), this.value1_, 8, this.frame_, TYPE_COMPOSE_EXECUTE);
            box = this.DrawWindow(g, width, height, MyFormBase.LT("通知"), 8, 8, 0x15, 4);
            // This header y is overwritten by the footer y before it is read.
            int y = GetBoxHeaderY(box[6]);
            if (this.mode_ == 1)
            {
                // Repeats the line-fitting rule above, this time on the inner size of the box
                // actually drawn in this call.
                int textWidth = (box[10] - 20);
                int textHeight = (box[11] - 16);
                int fitHeight = ((textHeight / 14) * 14) + 10;
                if (fitHeight > textHeight)
                {
                    fitHeight -= 14;
                }
                textHeight = fitHeight;
                // The layout is built once and then reused on later frames until textLay_ is
                // cleared. Flush is called after SetText and before the first draw.
                if (this.textLay_ == null)
                {
                    this.textLay_ = new kairo.unity.ui.TextLayout(false, false);
                    this.textLay_.SetSize(textWidth, textHeight);
                    this.textLay_.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(TYPE_TUNE_MACHINE, 35, TYPE_SCRAP));
                    this.textLay_.SetFontSize(10);
                    this.textLay_.SetLineSpace(4);
                    this.textLay_.SetAnchor(2);
                    this.textLay_.SetText(this.text_);
                    this.textLay_.Flush();
                }
                // DrawScroll receives the layout's visible height and rendering height.
                // scrollValue_ then gives the vertical offset at which the text is drawn.
                this.DrawScroll(g, box, this.textLay_.GetHeight(), this.textLay_.GetRenderingHeight(), 0, -1);
                this.textLay_.Draw(g, box[9] + 10, box[6] + 8, this.scrollValue_);
            }
            y = GetBoxFooterY(box[8]);
            if (this.mode_ == 1)
            {
                g.SetColor(0x1e, 0x1e, 0x1e);
                // DrawCommand returns the command's rectangle as four ints. They are passed
                // straight to AddTouch under id 2.
                int[] command = this.DrawCommand(g, MyFormBase.LT("关闭"), TYPE_PARTS_INFO, y, 2, true, 10, false);
                surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3]);
            }
        }

        /// <summary>
        /// Draws a reward panel scaled by value3_ percent around the point (TYPE_PARTS_INFO,
        /// TYPE_PARTS_INFO). In mode 0 it draws only a white rectangle with alpha value2_. Modes 1
        /// and 2 draw the full contents, and mode 2 adds a command. In every mode, touch id 2 is
        /// registered at the end.
        /// </summary>
        private void TYPE_LOGIN_BONUS_Draw(kairo.unity.ui.Graphics g)
        {
            int rowHeight = 0x13;
            int baseWidth = 0xb8;
            // Each reward in ary2_ after the first adds one 19-pixel row to the base height. For
            // example, three rewards give TYPE_COMPOSE_MATERIAL + 38.
            int baseHeight = (TYPE_COMPOSE_MATERIAL + ((this.ary2_.Size() - 1) * rowHeight));
            // Integer scaling of the panel size. At value3_ 50 the width is 184*50/100 = 92. At
            // 100 it is the full 184.
            int width = ((baseWidth * this.value3_) / 100);
            int height = ((baseHeight * this.value3_) / 100);
            // Subtracting half the size from the same centre keeps the panel centred while value3_
            // grows.
            int left = (TYPE_PARTS_INFO - (width / 2));
            int top = (TYPE_PARTS_INFO - (height / 2));
            if (this.mode_ == 0)
            {
                g.SetColor(0xff, 0xff, 0xff, this.value2_);
                g.FillRect(left, top, width, height);
            }
            else if ((this.mode_ == 1) || (this.mode_ == 2))
            {
                // Three nested one-pixel outlines, each one pixel further in. The gradient fill
                // then starts 3 pixels in so that it sits inside them.
                g.SetColor(176, TYPE_LOGIN_BONUS, TYPE_COMPOSE_PARTS_SELECT);
                g.DrawRect2(left, top, width, height);
                g.SetColor(0xff, 0xff, 0xff);
                g.DrawRect2(left + 1, top + 1, width - 2, height - 2);
                g.SetColor(0xff, 0xe9, 0xcc);
                g.DrawRect2(left + 2, top + 2, width - 4, height - 4);
                main.AppData.FillRect(g, (left + 3), (top + 3), (width - 6), (height - 6), LOGIN_BONUS_BG_START_COLOR, LOGIN_BONUS_BG_END_COLOR, 2);
                // When the save counter at TYPE_COMPOSE_CAR_SELECT is 1 or less, only the first
                // text line is drawn, so it is moved down 8 pixels. Above 1, a second line showing
                // the count is drawn 17 pixels below.
                int textY = (top + 7);
                if (this.apdat_.save_.ints[TYPE_COMPOSE_CAR_SELECT] <= 1)
                {
                    textY += 8;
                }
                g.SetColor(0x1e, 0x1e, 0x1e);
                g.DrawString(MyFormBase.LT("日期发生了改变"), left + (width / 2), textY, 2);
                if (this.apdat_.save_.ints[TYPE_COMPOSE_CAR_SELECT] > 1)
                {
                    g.DrawString(MyFormBase.LT("<0>日连续启动!", (java.lang.JString.ValueOf(this.apdat_.save_.ints[TYPE_COMPOSE_CAR_SELECT]) + "")), left + (width / 2), textY + 0x11, 2);
                }
                int offsetY = 0;
                g.SetColor(0xff, 0xe3, TYPE_CAR_COLOR_SELECT);
                // The background strip behind the reward rows is 18 pixels high plus 19 per extra
                // row, matching rowHeight.
                g.FillRect((left + (width / 2)) - TYPE_PAINT, (top + TYPE_ENTRY_GRANDPRIX) + offsetY, 151f, 0x12 + ((this.ary2_.Size() - 1) * rowHeight));
                int rowY = (top + TYPE_GROUPINFO + offsetY);
                for (int i = 0; i < this.ary2_.Size(); i++)
                {
                    game.DataPack pack = ((game.DataPack)this.ary2_.ElementAt(i));
                    int labelWidth = 0x11;
                    // The row's width depends on the digit count of value1_, not of the row's own
                    // amount. For example, value1_ 1234 gives 17 + 4*8 + 5 = 54. The icon sits
                    // left of centre by half that width, and the number is anchored right of
                    // centre by the same half.
                    int itemWidth = (labelWidth + (main.Util.GetNumFigures(this.value1_) * 8) + 5);
                    data.ItemData item = pack.Get<data.ItemData>();
                    // Items with id 1 and id 2 get different icons. Items with any other id get
                    // only the number.
                    if (item.id_ == 1)
                    {
                        this.apdat_.resCom_.DrawSeb(g, (left + (width / 2)) - (itemWidth / 2) - 3, rowY - 2, TYPE_RESEARCH_GROUP);
                    }
                    else if (item.id_ == 2)
                    {
                        this.apdat_.DrawMedal(g, ((left + (width / 2)) - (itemWidth / 2)) - 1.5f, rowY - 2, 0.5f);
                    }
                    // Id 2 selects the TYPE_CAR_SHOP number style. Every other id uses
                    // TYPE_EVOLUTION_SELECT.
                    this.apdat_.DrawNumImage(g, (item.id_ == 2 ? TYPE_CAR_SHOP : TYPE_EVOLUTION_SELECT), pack.opt_[0], (left + (width / 2)) + (itemWidth / 2), rowY, 0, 4);
                    rowY += rowHeight;
                }
                // Moves the content below the rows down by the height of the extra rows, so a
                // single reward uses the base layout unchanged.
                offsetY += (ary2_.Size() - 1) * rowHeight;
                this.apdat_.resGame_.DrawSeb(g, left + TYPE_USE_CHARA_TOOL, (top + TYPE_TALENT_MENU) + offsetY, 0x67);
                if (this.mode_ == 2)
                {
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    this.DrawCommand(g, MyFormBase.LT("获得奖励"), left + (width / 2), (top + TYPE_LAYOFF) + offsetY, 2, true, 10, true);
                }
                // ary1_ is optional. Each element is an int array holding an x offset and a y
                // offset relative to the panel, plus a frame index for the effect sprite.
                if (this.ary1_ != null)
                {
                    for (int i = 0; i < this.ary1_.Size(); i++)
                    {
                        int[] effect = ((int[])this.ary1_.ElementAt(i));
                        this.apdat_.resCom_.DrawSeb(g, left + effect[0], (top + effect[1]) + offsetY, TYPE_HEAD_SELECT, effect[2]);
                    }
                }
                // A positive value2_ draws a white overlay with that alpha on top of the finished
                // contents.
                if (this.value2_ > 0)
                {
                    g.SetColor(0xff, 0xff, 0xff, this.value2_);
                    g.FillRect(left, top, width, height);
                }
            }
            surface.GameView.AddTouch(2);
        }

        /// <summary>
        /// Shows the license at list1_[page_]. list1_ holds indices into licenseData_, and
        /// DrawWindow gets page_ and list1_.Length for paging. When page_ is past the end of
        /// list1_, only the window is drawn.
        /// </summary>
        private void TYPE_LICENSE_Draw(kairo.unity.ui.Graphics g)
        {
            int[] box = this.DrawWindow(g, 0xda, 170, "新资格证", 8, 0x18, 0x15, 4, this.page_, this.list1_.Length, 0, 0);
            int chartWidth = TYPE_OFFER;
            // The course chart occupies a TYPE_OFFER-wide column at the right of the box. Values
            // are right-aligned 10 pixels left of that column.
            int chartX = ((box[7] - 8) - chartWidth);
            int labelX = (box[9] + 10);
            int y = GetBoxHeaderY(box[6]);
            int textX = (labelX + 10);
            int right = chartX;
            if (this.page_ < this.list1_.Length)
            {
                data.LicenseData license = this.apdat_.licenseData_[this.list1_[this.page_]];
                // The related entry and circuit are optional. An entry_ of -1 means no entry.
                // Otherwise the circuit is taken from the entry's first circuit.
                data.EntryData entry = null;
                if (license.entry_ != -1)
                {
                    entry = this.apdat_.entryData_[license.entry_];
                }
                data.CircuitData circuit = null;
                if (entry != null)
                {
                    circuit = entry.GetCircuit(0);
                }
                // Viewing a page marks its license as read.
                license.read_ = true;
                y = GetBoxHeaderY(box[6]);
                this.apdat_.resCom_.DrawSeb(g, box[9], y, TYPE_BUILD_UPGRADE, license.icon_);
                g.SetColor(0xff, 0xff, 0xff);
                g.DrawStringBold(("『 " + license.name_ + " 』"), 120f, y, kairo.unity.ui.Graphics.GetColorOfRGB(TYPE_OFFER, 100, 200), 2);
                g.PushFont(10);
                y = (box[6] + 10);
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString("考试会场", labelX, y);
                if (circuit != null)
                {
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    g.DrawText(circuit.name_, right - 10 - TYPE_OFFER, y, 60f, 4);
                }
                y += 16;
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString("合格时间", labelX, y);
                g.SetColor(0x1e, 0x1e, 0x1e);
                g.DrawString(this.apdat_.GetTimeString(license.passTime_), right - 10, y, 4);
                y += 16;
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString("报考费用", labelX, y);
                g.SetColor(0x1e, 0x1e, 0x1e);
                // The cost is drawn in red when CheckMoney(cost_) returns false.
                if (!this.apdat_.CheckMoney(license.cost_))
                {
                    g.SetColor(0xff, 0, 0);
                }
                g.DrawString(MyFormBase.YEN(license.cost_), right - 10, y, 4);
                y += 16;
                if (entry != null)
                {
                    // The chart is drawn only when the entry exists and both the map info and the
                    // chart image are available.
                    kairo.unity.ui.Image chart = circuit.GetChart(false);
                    int[] mapInfo = this.apdat_.mapInfo_[circuit.course_][circuit.stage_];
                    if ((mapInfo != null) && (chart != null))
                    {
                        int chartY = (box[6] + 8);
                        // The chart box reaches from the content top to 5 pixels above the current
                        // y, so it spans the three rows drawn so far.
                        int chartHeight = ((y - 5) - chartY);
                        g.SetColor(0x1e, 0x1e, 0x1e);
                        g.DrawRect2(chartX - 1, chartY - 1, chartWidth + 2, chartHeight + 2);
                        // The scale is a percentage derived from how the map's source size
                        // (mapInfo[3] by mapInfo[4]) fits the chart box, capped at 50. The scaled
                        // image is centred in the box, and mapInfo[1] and mapInfo[2] give the
                        // source origin.
                        int scale = main.AppData.ClampMax(((chartWidth * 100) / mapInfo[3]), ((chartHeight * 100) / mapInfo[4]));
                        if (scale > 50)
                        {
                            scale = 50;
                        }
                        g.DrawScaledImage(chart, (chartX + (chartWidth / 2)) - (((mapInfo[3] * scale) / 100) / 2), (chartY + (chartHeight / 2)) - (((mapInfo[4] * scale) / 100) / 2), (mapInfo[3] * scale) / 100, (mapInfo[4] * scale) / 100, mapInfo[1], mapInfo[2], mapInfo[3], mapInfo[4]);
                        g.PushFont(8);
                        // The entry's road value selects both the label from SPECKNAMES, offset by
                        // 0x16, and its colour from ROADTYPECOLORS.
                        int road = entry.GetRoad(-1);
                        g.SetColor(0xff, 0xff, 0xff);
                        g.DrawStringBold(data.CarData.SPECKNAMES[(0x16 + road)], chartX + 1, (chartY + chartHeight) - 1, data.ChipModel.ROADTYPECOLORS[road], 0x40);
                        g.PopFont();
                    }
                }
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString("概要", labelX, y);
                y += 16;
                g.SetColor(0x1e, 0x1e, 0x1e);
                g.DrawString(license.explain_, textX, y);
                y += 16;
                string grandprixes = string.Empty;
                // Joins the names of the grand prix entries listed in grandprixs_, separated by
                // commas. Each name is wrapped in <co> colour markup. The sentence below is
                // skipped when the list is empty.
                for (int k = 0; k < license.grandprixs_.Length; k++)
                {
                    if (grandprixes.Length > 0)
                    {
                        grandprixes = (grandprixes + "，");
                    }
                    grandprixes = ((grandprixes + "<co=60,100,200>") + this.apdat_.entryData_[license.grandprixs_[k]].GetName(false)) + "</co>";
                }
                if (grandprixes.Length > 0)
                {
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    g.DrawString(grandprixes + "的参加需要此资格。", textX, y);
                }
                g.PopFont();
                if (license.new_)
                {
                    this.apdat_.resCom_.DrawSeb(g, box[9] - 6, box[6] - 2, 0x10);
                }
                y = GetBoxFooterY(box[8]);
                // State 1 shows the exam command and registers it as touch id 2. Any other state
                // shows plain text with no touch.
                if (license.state_ == 1)
                {
                    int[] command = this.DrawCommand(g, "接受考试", TYPE_PARTS_INFO, y, 2, true, true);
                    surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3]);
                }
                else
                {
                    g.SetColor(TYPE_OFFER, 100, 200);
                    g.DrawString("已经取得完毕", 120f, y, 2);
                }
            }
        }

        /// <summary>
        /// Draws the race list for the current tab page_. The window height is derived from the
        /// longest tab. Each tab kind lays out its rows differently, and the footer describes the
        /// row at select_.
        /// </summary>
        private void TYPE_ENTRY_LIST_Draw(kairo.unity.ui.Graphics g)
        {
            // Rows in tab kind 1 take two lines, so they count double. The maximum is clamped to
            // 4..6 and the window shrinks 19 pixels for each row below 6. For example, a maximum
            // of 4 gives 186 - 38 = 148, and 6 or more gives 186.
            int height = 0xba;
            int maxRows = 0;
            for (int t = 0; t < this.qlist1_.Length; t++)
            {
                int rows = this.qlist1_[t].Length;
                if (this.tabs_[t] == 1)
                {
                    rows *= 2;
                }
                if (maxRows < rows)
                {
                    maxRows = rows;
                }
            }
            height -= (0x13 * (0x6 - main.AppData.Clamp(maxRows, 0x4, 0x6)));
            string title = "比赛一览";
            if (this.type_ == TYPE_LVUP_RACE_LIST)
            {
                title = "晋级可能的比赛一览";
            }
            int[] box = this.DrawWindow(g, 0xda, height, title, 8, 0x18, 0x15, 4);
            if (this.type_ == TYPE_ENTRY_LIST)
            {
                this.apdat_.DrawChatButton(g, box[3], (box[0] - 0x1c));
            }
            int left = (box[9] + 10);
            int y = GetBoxHeaderY(box[6]);
            // list1_ is the current tab's list. Kind 1 rows are two lines high, so only 3 rows fit
            // instead of 6.
            int[] list = this.list1_;
            int tabType = this.tabs_[this.page_];
            int visibleRows = 6;
            if (tabType == 1)
            {
                visibleRows /= 2;
            }
            data.EntryData currentEntry = null;
            // Save slot 0x17 holds an entryData index, or -1 when there is none. The kind 3 tab's
            // label and rows read currentEntry.
            if (this.apdat_.save_.ints[0x17] != -1)
            {
                currentEntry = this.apdat_.entryData_[this.apdat_.save_.ints[0x17]];
            }
            // The scroll bar gets the list length and the number of visible rows, with 0x20000 as
            // the same base used by the row touch ids below.
            this.DrawScroll(g, box, list.Length, visibleRows, 0, 0x20000);
            y = GetBoxHeaderY(box[6]);
            if (this.type_ == TYPE_LVUP_RACE_LIST)
            {
                g.SetColor(TYPE_OFFER, 100, 200);
                g.DrawString("请选择要晋级的比赛", 120f, y, 2);
            }
            else
            {
                // Each tab is a third of the inner width. Tabs are stepped by one pixel less than
                // their width, so adjacent tabs share their border pixel.
                int tabWidth = box[10] / 3;
                int tabStep = (tabWidth - 1);
                for (int t = 0; t < this.tabs_.Length; t++)
                {
                    int kind = this.tabs_[t];
                    int tabX = (box[9] + (t * tabStep));
                    int tabY = (y - 4);
                    int tabW = tabWidth;
                    int tabH = 0x13;
                    string label = string.Empty;
                    if (kind == 0)
                    {
                        label = MyFormBase.LT("比赛(<0>)", qlist1_[t].Length);
                    }
                    else if (kind == 1)
                    {
                        label = MyFormBase.LT("大奖赛(<0>)", qlist1_[t].Length);
                    }
                    else if (kind == 2)
                    {
                        label = MyFormBase.LT("对战(<0>)", qlist1_[t].Length);
                    }
                    else if (kind == 0x3)
                    {
                        label = currentEntry.name_;
                    }
                    g.SetColor(TYPE_EVOLUTION, TYPE_MODELCAR_INFO, TYPE_COMPOSE_CAR_SELECT);
                    g.FillRect(tabX, tabY, tabW, tabH);
                    // The current tab gets a gradient fill. Other tabs get three stacked fills,
                    // each inset further.
                    if (t == this.page_)
                    {
                        main.AppData.FillGradientRect(g, (tabX + 1), (tabY + 1), (tabW - 2), (tabH - 2), 0xfb, 0xd5, 0x68, 0xf8, 0xf6, 0xdf, 0);
                    }
                    else
                    {
                        g.SetColor(0x21, TYPE_ENTRY_RACE, TYPE_TUNE_MACHINE);
                        g.FillRect(tabX + 1, tabY + 1, tabW - 2, tabH - 2);
                        g.SetColor(TYPE_RECONTRACT, TYPE_TUNEUPD_PARTS, TYPE_LAYOFF);
                        g.FillRect(tabX + 2, tabY + 2, tabW - 3, tabH - 3);
                        g.SetColor(TYPE_EMPROY_GROUP, TYPE_SCRAP, TYPE_SCRAP);
                        g.FillRect(tabX + 3, tabY + 3, tabW - 5, tabH - 4);
                    }
                    if (t == this.page_)
                    {
                        g.SetColor(0, 0, 0);
                    }
                    else
                    {
                        g.SetColor(TYPE_RIVALRACE_RESULT, TYPE_RIVALRACE_RESULT, TYPE_RIVALRACE_RESULT);
                    }
                    g.DrawText(label, tabX + 2, tabY + 4, tabW - 4, 2);
                    // A tab shows a new marker when any entry in it is flagged new_, when it has a
                    // -2 row and any license in state 1 is new, or when it has a -1 row and the
                    // save flag at TYPE_MATCHRACE_LOG is 1. The scan stops at the first hit.
                    bool hasNew = false;
                    if (kind != 0x3)
                    {
                        for (int k = 0; k < this.qlist1_[t].Length; k++)
                        {
                            if (((this.qlist1_[t][k] >= 0) && this.apdat_.entryData_[this.qlist1_[t][k]].new_))
                            {
                                hasNew = true;
                            }
                            if ((this.qlist1_[t][k] == -2))
                            {
                                for (int l = 0; l < this.apdat_.licenseData_.Length; l++)
                                {
                                    data.LicenseData license = this.apdat_.licenseData_[l];
                                    if (((license != null) && (license.state_ == 1)) && license.new_)
                                    {
                                        hasNew = true;
                                    }
                                }
                            }
                            if (((this.qlist1_[t][k] == -1) && (this.apdat_.save_.ints[TYPE_MATCHRACE_LOG] == 1)))
                            {
                                hasNew = true;
                            }
                            if (hasNew)
                            {
                                break;
                            }
                        }
                    }
                    if (hasNew)
                    {
                        this.apdat_.DrawNew(g, tabX, (tabY - 2), 0, 1f);
                    }
                    // Tab touches are added only when there is more than one tab and touch ids 11
                    // and 13 are not reported by CheckTouch. The tab index is OR-ed into the low
                    // bits of the id.
                    if (((this.tabs_.Length > 1) && (!this.view_.CheckTouch(11)) && (!this.view_.CheckTouch(13))))
                    {
                        surface.GameView.AddTouch(g, TYPE_TALENT_MENU, tabX, tabY, tabW, tabH, ((1835008 | t)), kairo.unity.surface.TouchOption.Create(4));
                    }
                    if (((kind == 2) && this.apdat_.IsTouchGuide(0x15)))
                    {
                        this.apdat_.DrawTouchGuide(g, (tabX + (tabW / 2)), (tabY + 5), 2);
                    }
                }
                // Arrows are drawn on both sides of the current tab only when this form is on top.
                // (draw_ % 20) / 5 cycles 0..3 to move them in and out.
                int cursorX = (box[9] + (this.page_ * tabStep));
                if (this.apdat_.IsTopForm(this) && (this.tabs_.Length > 1))
                {
                    this.apdat_.resCom_.seb[0x11].DrawFrame(g, ((cursorX - 1) - ((this.draw_ % 20) / 5)) + 3, y + 5, this.apdat_.resCom_.img, 0, -1);
                    this.apdat_.resCom_.seb[0x11].DrawFrame(g, (((cursorX + tabWidth) + 1) + ((this.draw_ % 20) / 5)) - 3, y + 5, this.apdat_.resCom_.img, 1, -1);
                }
            }
            g.PushFont(10);
            y = (box[6] + 9);
            // An empty list shows a message chosen by tab kind. Kind 3 has no message, so an empty
            // string is drawn.
            if (list.Length == 0)
            {
                string message = string.Empty;
                if (tabType == 1)
                {
                    message = "没有能参加的大奖赛";
                }
                if (tabType == 0)
                {
                    message = "没有能参加的比赛";
                }
                if (tabType == 2)
                {
                    message = "没有能进行对战的对手";
                }
                g.SetColor(0x1e, 0x1e, 0x1e);
                g.DrawString(message, 120f, box[6] + (box[11] / 2), 0x22);
            }
            // Draws from scrollValue_ for at most visibleRows rows, stopping early at the end of
            // the list.
            for (int row = this.scrollValue_; row < (this.scrollValue_ + visibleRows); row++)
            {
                if (row >= list.Length)
                {
                    break;
                }
                // Grand prix rows are two lines high. Each row registers touch id 0x20000 | row,
                // so the row index can be recovered from the low bits.
                if (tabType == 1)
                {
                    if (this.select_ == row)
                    {
                        g.SetColor(main.AppData.COLOR_SELECT_BG);
                        int selWidth = ((box[7] - 10) + 1);
                        g.FillRectPoint(left - 1, y - 2, selWidth, (y + 30) + 1);
                    }
                    int touchX = left;
                    surface.GameView.AddTouch(g, 0xb, (touchX - 1), (y - 1), (((box[7] - 10) - touchX) + 2), TYPE_TUNE_MACHINE_LIST, ((0x20000 | row)));
                    int textColor = main.AppData.COLOR_FONT_BLACK;
                    if (this.select_ == row)
                    {
                        textColor = main.AppData.COLOR_SELECT_TEXT;
                    }
                    g.SetColor(textColor);
                    // The name turns red when the row's fuel cost in qlist2_ exceeds GetFuel.
                    if (this.qlist2_[this.page_][row] > this.apdat_.GetFuel())
                    {
                        g.SetColor(200, 0, 0);
                    }
                    data.EntryData entry = this.apdat_.entryData_[list[row]];
                    g.DrawString(entry.GetName(false), left, y + 2);
                    g.SetColor(textColor);
                    g.DrawString(MyFormBase.YEN(entry.GetPrize(0)), box[7] - 10, y + 2, 4);
                    int prizeY = (y + 14);
                    // (level_ + 1) / 2 is passed through ClampMin with 5, and each star covers two
                    // levels. For level 3 this gives 2 stars: star 0 has 0 < 2, giving frame 2,
                    // and star 1 has 2 == 2, giving frame 1. For level 4, both stars get frame 2.
                    int stars = main.AppData.ClampMin((((entry.level_ + 1) / 2)), 5);
                    int starStep = 0x11;
                    for (int s = 0; s < stars; s++)
                    {
                        int starX = (left + (s * starStep));
                        int starY = prizeY;
                        int starFrame = 0;
                        if ((s * 2) == (entry.level_ - 1))
                        {
                            starFrame = 1;
                        }
                        else if ((s * 2) < (entry.level_ - 1))
                        {
                            starFrame = 2;
                        }
                        // Frame 0 is always drawn as the base, and the chosen frame is drawn over
                        // it.
                        this.apdat_.resGame_.DrawSeb(g, starX, starY, 0x16, 0);
                        this.apdat_.resGame_.DrawSeb(g, starX, starY, 0x16, starFrame);
                    }
                    game.DataPack prize = entry.GetPrizeItem(0);
                    if (prize != null)
                    {
                        data.ItemData prizeItem = prize.Get<data.ItemData>();
                        // DrawItemNum draws the number right-aligned and returns its width, so the
                        // icon can be placed just left of it.
                        int numWidth = this.apdat_.DrawItemNum(g, (box[7] - 10), (prizeY + 2), prizeItem, prize.opt_[0], 4);
                        this.apdat_.DrawIcon(g, ((box[7] - 10) - numWidth) - 16, prizeY - 1, prizeItem, false);
                    }
                    g.SetColor(TYPE_OFFER, 100, 200);
                    g.DrawString("奖金", box[7] - TYPE_OFFER, y + 1, 4);
                    g.DrawString("奖品", box[7] - TYPE_OFFER, prizeY + 3, 4);
                    if (entry.new_)
                    {
                        this.apdat_.resCom_.DrawSeb(g, left - 6, y - 4, 0x10);
                    }
                    // Only rows actually drawn, within the scrolled window, get read_ set.
                    entry.read_ = true;
                    if (this.apdat_.IsTopForm(this) && (this.select_ == row))
                    {
                        this.apdat_.resCom_.seb[1].Draw(g, left - 12, y + 6, this.apdat_.resCom_.img, -1);
                    }
                    y += TYPE_ENTRY_RACE;
                }
                else if (tabType == 0x3)
                {
                    // Standings for the current entry. list holds -1 for the header row and team
                    // indices for the rest. Rows with even indices get a tinted band.
                    record.EntryRecord entryRecord = currentEntry.record_;
                    int index = list[row];
                    if ((index >= 0) && ((index % 2) == 0))
                    {
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(230, 230, 0xff));
                        g.FillRect(box[9] + 2, y - 3, (box[7] - box[9]) - 4, 18f);
                    }
                    if (index == -1)
                    {
                        g.SetColor(TYPE_OFFER, 100, 200);
                        g.DrawString("队伍名", box[9] + TYPE_TRAINING, y + 2);
                        g.DrawString("本期点数", box[7] - 10, y + 2, 4);
                    }
                    if (index >= 0)
                    {
                        int[] team = entryRecord.temas_[index];
                        g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
                        // A team whose teamData index team[0] is 0 is drawn in blue. team[1] is
                        // the points value shown on the right.
                        if (team[0] == 0)
                        {
                            g.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 0xff));
                        }
                        g.DrawString(java.lang.JString.ValueOf((index + 1)), box[9] + 10, y + 2);
                        g.DrawString(this.apdat_.teamData_[team[0]].GetName(), box[9] + 25, y + 2);
                        g.DrawString(java.lang.JString.ValueOf(team[1]), box[7] - 30, y + 2, 4);
                    }
                    y += 19;
                }
                else
                {
                    // One-line rows for the remaining tab kinds. -1 is the match race row, -2 is
                    // the license row, and any other value is an entryData index.
                    if (this.select_ == row)
                    {
                        g.SetColor(main.AppData.COLOR_SELECT_BG);
                        int selWidth = ((box[7] - 10) + 1);
                        g.FillRectPoint(left - 1, y - 2, selWidth, (y + 14) + 1);
                    }
                    int touchX = left;
                    surface.GameView.AddTouch(g, 0xb, (touchX - 1), (y - 1), (((box[7] - 10) - touchX) + 2), 14, ((0x20000 | row)));
                    int textColor = main.AppData.COLOR_FONT_BLACK;
                    if (this.select_ == row)
                    {
                        textColor = main.AppData.COLOR_SELECT_TEXT;
                    }
                    g.SetColor(textColor);
                    if (((this.qlist2_ != null) && (this.qlist2_[this.page_][row] > this.apdat_.GetFuel())))
                    {
                        g.SetColor(200, 0, 0);
                    }
                    int trophy = -1;
                    bool isNew = false;
                    if (list[row] == -1)
                    {
                        this.apdat_.resCom_.DrawSeb(g, left, y, TYPE_BUILD_LIST, 0);
                        g.DrawString("与其他队伍进行对战", left + 0x12, y + 2);
                        // Drivers of teams 2 to 4 are drawn right to left at a 15-pixel step.
                        for (int team = 2; team < 5; team++)
                        {
                            data.Character driver = this.apdat_.characters_[this.apdat_.teamData_[team].driver_];
                            this.apdat_.DrawChara(g, (((box[7] - 10) - 8) - ((team - 2) * 0xf)), (y + 0xf), 0, 2, driver, 0, -1);
                        }
                        if (this.apdat_.save_.ints[TYPE_MATCHRACE_LOG] == 1)
                        {
                            isNew = true;
                        }
                    }
                    else if (list[row] == -2)
                    {
                        data.LicenseData license = null;
                        // Picks a state-1 license: the last one flagged new_, or the first one
                        // found if none is new. Any new state-1 license also sets the row's new
                        // marker.
                        for (int k = 0; k < this.apdat_.licenseData_.Length; k++)
                        {
                            if (((this.apdat_.licenseData_[k] != null) && (this.apdat_.licenseData_[k].state_ == 1)))
                            {
                                if (((license == null) || this.apdat_.licenseData_[k].new_))
                                {
                                    license = this.apdat_.licenseData_[k];
                                }
                                if (this.apdat_.licenseData_[k].new_)
                                {
                                    isNew = true;
                                }
                            }
                        }
                        this.apdat_.resCom_.DrawSeb(g, left, y, TYPE_BUILD_UPGRADE, license.icon_);
                        g.DrawString("取得新的资格证", left + 0x12, y + 2);
                    }
                    else
                    {
                        data.EntryData entry = this.apdat_.entryData_[list[row]];
                        this.apdat_.DrawIcon(g, left, y, entry);
                        string name = entry.GetName(false);
                        // For type 6 entries, the name shown is the name of the character at
                        // racers_[0][2] instead of the entry name.
                        if (entry.type_ == 6)
                        {
                            name = this.apdat_.characters_[entry.racers_[0][2]].name_;
                        }
                        g.DrawText(name, left + 0x12, y + 1, 75f, 0);
                        g.SetColor(textColor);
                        int gaugeWidth = 29;
                        int gaugeX = (((box[7] - 10) - gaugeWidth));
                        int gaugeY = y;
                        // The gauge background sprite is drawn under a temporary 0.67 scale. The
                        // matrix is popped before the gauge itself is drawn.
                        g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.67f, 0.67f, 0f, 0f));
                        this.apdat_.resCom_.DrawSeb(g, gaugeX, gaugeY, TYPE_RECEIVED_MARKET, 0);
                        g.PopMatrix();
                        this.apdat_.DrawRankGauge(g, gaugeX, (gaugeY + 7), gaugeWidth, this.apdat_.save_.ints[TYPE_LAYOFF], this.apdat_.GetNextRankPoint(-1), entry.GetRankPoint(0));
                        gaugeX -= 3;
                        // Types 3 and 5 show the remaining time in place of the prize.
                        if (((entry.type_ == 3) || (entry.type_ == 5)))
                        {
                            long remaining = entry.GetRemainingTime();
                            this.apdat_.DrawTimeDigital(g, gaugeX, (y + 2.5f), remaining, 4);
                        }
                        else
                        {
                            g.DrawString(MyFormBase.YEN(entry.GetPrize(0)), gaugeX, y + 2, 4);
                        }
                        if (entry.new_)
                        {
                            isNew = true;
                        }
                        entry.read_ = true;
                        // The trophy image comes from highRank_. -1 means no trophy is drawn.
                        trophy = entry.GetTrophyImage(entry.highRank_);
                        if (trophy != -1)
                        {
                            this.apdat_.resCom_.DrawSeb(g, gaugeX - TYPE_TUNEUP_GROUP, y + 11, TYPE_TRAINING, trophy, 0);
                        }
                    }
                    if (isNew)
                    {
                        this.apdat_.resCom_.DrawSeb(g, left - 6, y - 2, 0x10);
                    }
                    if (((this.apdat_.IsTopForm(this) && (this.select_ == row))))
                    {
                        this.apdat_.resCom_.seb[1].Draw(g, left - 12, y + 6, this.apdat_.resCom_.img, -1);
                    }
                    y += 19;
                }
            }
            g.PopFont();
            y = GetBoxFooterY(box[8]);
            g.SetColor(TYPE_OFFER, 100, 200);
            // The footer depends on list[select_]. An empty list shows nothing, and kind 3 shows a
            // schedule command as touch id 2. The -1 and -2 rows each show a line of text, and
            // entries are described according to their type_.
            if (list.Length == 0)
            {
            }
            else if (tabType == 0x3)
            {
                g.SetColor(0, 0, 0);
                int[] command = this.DrawCommand(g, "查看日程", TYPE_PARTS_INFO, y, 2, true, 10, true);
                surface.GameView.AddTouch(g, 2, command[0], command[1], command[2], command[3]);
            }
            else if (list[this.select_] == -1)
            {
                g.DrawString("获得<pic=score>与研究数据", 120f, y, 2);
            }
            else if (list[this.select_] == -2)
            {
                g.DrawString("以合格时间为目标努力吧", 120f, y, 2);
            }
            else
            {
                data.EntryData selected = this.apdat_.entryData_[list[this.select_]];
                if (selected.type_ == 1)
                {
                    g.SetColor(TYPE_OFFER, 100, 200);
                    g.DrawString("成绩", box[9] + 5, y);
                    // entryCount_ and championCount_ are joined with a tab to fill the <0> and <1>
                    // placeholders. A count of 0 shows a first-attempt text instead.
                    string result = "<0>战<1>胜";
                    if (selected.entryCount_ == 0)
                    {
                        result = "初挑战";
                    }
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    g.DrawString(MyFormBase.LT(result, (((selected.entryCount_ + "\t") + selected.championCount_) + "")), 100f, y, 4);
                    int circuitX = (box[7] - 10);
                    // Circuit icons are drawn right to left at 16-pixel steps, so the last circuit
                    // ends up rightmost.
                    for (int c = selected.circuits_.Length - 1; c >= 0; c--)
                    {
                        data.CircuitData circuit = this.apdat_.circuitData_[selected.circuits_[c][0]];
                        this.apdat_.DrawCircuitIcon(g, circuitX - 15, y, selected, circuit, false);
                        circuitX -= 0x10;
                    }
                }
                else if (selected.type_ == 6)
                {
                    g.SetColor(TYPE_OFFER, 100, 200);
                    g.DrawString("奖品", box[9], y);
                    int prizeX = (box[9] + 30);
                    string prizeText = string.Empty;
                    game.DataPack prizePack = selected.GetPrizeItem(0);
                    if (prizePack != null)
                    {
                        this.apdat_.DrawIcon(g, prizeX, y - 2, prizePack, 0);
                        prizeX += 20;
                        prizeText = prizePack.GetName();
                        // A quantity suffix is added only when opt_[0] is above 1. Item packs
                        // format it with GetNumText, and other packs append the number.
                        if (prizePack.opt_[0] > 1)
                        {
                            if (prizePack.type_ == game.DataPack.TYPE_ITEM)
                            {
                                prizeText = (prizeText + " " + prizePack.Get<data.ItemData>().GetNumText(prizePack.opt_[0]));
                            }
                            else
                            {
                                prizeText = (prizeText + " " + prizePack.opt_[0] + "个");
                            }
                        }
                    }
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    g.DrawString(prizeText, prizeX, y);
                    g.SetColor(TYPE_OFFER, 100, 200);
                    g.DrawString("胜率", box[7] - 28, y, 4);
                    g.SetColor(0x1e, 0x1e, 0x1e);
                    // A win rate of 30 or less is drawn red, and a rate of TYPE_TUNEUPD_MACHINE or
                    // more is drawn blue.
                    if (selected.winningPercent_ <= 30)
                    {
                        g.SetColor(0xff, 0, 0);
                    }
                    else if (selected.winningPercent_ >= TYPE_TUNEUPD_MACHINE)
                    {
                        g.SetColor(0, 0, 0xff);
                    }
                    g.DrawString((selected.winningPercent_ + "%"), box[7], y, 4);
                }
                else if (selected.entryCount_ == 0)
                {
                    g.DrawString("初挑战的比赛", 120f, y, 2);
                }
                else
                {
                    g.DrawString("粉丝", box[9], y);
                    int count = selected.audiences_.Length;
                    int index = 0;
                    // Fans are placed into ClampMin(count, 3) equal slots from
                    // GetEvenlyDivisionArea. area[0] and area[1] are each slot's left and right
                    // edges.
                    int division = main.AppData.ClampMin(count, 3);
                    int margin = 5;
                    int areaLeft = ((box[9] + 18) + 5);
                    int areaRight = (box[7] + 5);
                    for (int a = 0; a < selected.audiences_.Length; a++)
                    {
                        data.Character fan = this.apdat_.characters_[selected.audiences_[a]];
                        int[] area = this.apdat_.GetEvenlyDivisionArea(areaLeft, areaRight, margin, index, division, true);
                        if (fan.talk_ != -1)
                        {
                            this.apdat_.DrawResident(g, area[0] + 8, y + 13, 1, 2, fan.talk_);
                        }
                        int fanX = (area[0] + 16);
                        int fanWidth = (area[1] - fanX);
                        this.apdat_.DrawFans(g, (fanX + (fanWidth / 2)), (y + 7), fan, fan.fans_, 0.67f, 2);
                        g.PushFont(8);
                        int nameWidth = g.StringWidth(fan.name_);
                        // The name is limited to its slot width and centred. It is drawn first in
                        // white half a pixel lower, then in dark, to give a shadow.
                        if (fanWidth < nameWidth)
                        {
                            nameWidth = fanWidth;
                        }
                        int nameX = ((fanX + (fanWidth / 2)) - (nameWidth / 2));
                        int nameY = (y + 6);
                        g.SetColor(0xff, 0xff, 0xff);
                        g.DrawText(fan.name_, nameX, ((float)(nameY + 0.5f)), nameWidth, TYPE_DUMMY1);
                        g.SetColor(0x1e, 0x1e, 0x1e);
                        g.DrawText(fan.name_, nameX, nameY, nameWidth, TYPE_DUMMY1);
                        g.PopFont();
                        index++;
                    }
                }
            }
        }
    }
}
