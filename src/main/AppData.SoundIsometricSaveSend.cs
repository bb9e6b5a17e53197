/*
 * Provides the shared helpers of AppData: sound control, integer isometric geometry, score and
 * money storage, bool/int array serialization, sprite outlines, and an interactive screen that
 * uploads save data. Sound calls index the resSound_.sound table, with BGM listing the music slots
 * that PlayBgm manages and PlaySe leaves alone. The geometry methods return shared temp fields, so
 * each call overwrites the array that the previous call returned, and callers must copy values
 * they keep. SendSaveData runs its own key-driven loop. It goes from state 0 (wait for confirm) to
 * state 1 (read save bytes, split them into chunks, post each with Http), and Draw repaints from
 * sendState_ and can also change it.
 */
using System;
using System.Threading;
using cfg;
using form;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.util;
using kairo.unity.sound;
using java.lang;
using java.io;
using java.util;

#pragma warning disable 109
namespace main
{
    public partial class AppData : SaveRecorder
    {
        /// <summary>
        /// Passing -1 stops every BGM slot whose state is 2. Any other index stops the other BGM
        /// slots in state 2 and starts the requested one.
        /// </summary>
        public void PlayBgm(int bgm)
        {
            if (bgm == -1)
            {
                for (int i = 0; i < BGM.Length; i++)
                {
                    if (resSound_.sound[BGM[i]].GetState() == 2)
                    {
                        resSound_.sound[BGM[i]].Stop();
                    }
                }
                return;
            }
            // If the requested track already reports state 2, the method returns before the stop
            // loop, so asking for the current music does not restart it.
            if (resSound_.sound[bgm].GetState() == 2)
            {
                return;
            }
            // The other BGM slots are stopped before the new track starts, so only the requested
            // music is left in state 2.
            for (int i = 0; i < BGM.Length; i++)
            {
                if (resSound_.sound[BGM[i]].GetState() == 2)
                {
                    resSound_.sound[BGM[i]].Stop();
                }
            }
            SoundPlayer sp = SoundPlayer.GetInstance();
            sp.Play(resSound_.sound[bgm]);
        }
        //--
        public void PlaySe(int se)
        {
            // Passing -1 stops sound effects only. It walks every slot in the table, so null slots
            // and BGM slots must be skipped.
            if (se == -1)
            {
                for (int i = 0; i < resSound_.sound.Length; i++)
                {
                    if (resSound_.sound[i] == null)
                    {
                        continue;
                    }
                    // Any index that Util.Search finds in BGM (a result other than -1) belongs to
                    // PlayBgm and is left untouched here.
                    if (Util.Search(BGM, i, 0, -1) != -1)
                    {
                        continue;
                    }
                    if (resSound_.sound[i].GetState() == 2)
                    {
                        resSound_.sound[i].Stop();
                    }
                }
                return;
            }
            // A non-negative index is played directly and nothing else is stopped first, unlike
            // PlayBgm. The index is not range-checked here.
            SoundPlayer sp = SoundPlayer.GetInstance();
            sp.Play(resSound_.sound[se]);
        }
        //--
        public void PlayJingle(int jingle, int wait = 20)
        {
            // With -1, the jingle currently held by Main is stopped, if there is one. No other
            // sound is touched.
            if (jingle == -1)
            {
                SoundBase jingle_ = Main.GetJingle();
                if (jingle_ != null)
                {
                    SoundPlayer.GetInstance().Stop(jingle_);
                }
            }
            else
            {
                // The jingle is registered with Main together with its wait value (default 20)
                // before it is played. Playback itself reuses PlaySe, so a jingle is simply a
                // sound slot index.
                Main.SetJingle(resSound_.sound[jingle], wait);
                PlaySe(jingle);
            }
        }
        //--
        public String GetHttpErrorText()
        {
            // This default message asks the user to turn on networking and check the signal. It is
            // replaced whenever Http holds its own error text.
            String str = "请打开联网功能，\n确认网络信号。";
            if (Http.GetErrorText() != null)
            {
                str = Http.GetErrorText();
            }
            return str;
        }
        //--
        public int GetIsometricX(int xi, int yi)
        {
            // Each grid step moves 30 px horizontally, rightward for xi and leftward for yi. For
            // example, cell (2,1) gives 60 - 30 = 30.
            return xi * 30 - yi * 30;
        }
        //--
        public int GetIsometricY(int xi, int yi, int stepY)
        {
            // Same diagonal layout as the fixed 15 px version, with a caller-chosen vertical step.
            // Both indices push the point downward.
            return yi * stepY + xi * stepY;
        }
        //--
        public int GetIsometricX(int xi, int yi, int stepX)
        {
            // Caller-chosen horizontal step. With stepX = 30 this equals the two-argument
            // overload.
            return xi * stepX - yi * stepX;
        }
        //--
        public int GetIsometricY(int xi, int yi)
        {
            // The vertical step of 15 is half the horizontal 30, which gives the 2:1 diamond grid.
            // For example, cell (2,1) gives 30 + 15 = 45.
            return yi * 15 + xi * 15;
        }
        //--
        public int[] GetIsometric(int xi, int yi)
        {
            // Returns the shared getIsometricView_tmp array. A second call overwrites the first
            // result.
            getIsometricView_tmp[0] = GetIsometricX(xi, yi);
            getIsometricView_tmp[1] = GetIsometricY(xi, yi);
            return getIsometricView_tmp;
        }
        //--
        public int[] GetCellCenter(int xi, int yi, int ofsx, int ofsy)
        {
            // The +30/+15 moves from the cell origin to the centre of its 60x30 diamond. Sub-cell
            // offsets follow the same 2:1 slope, so (0,0) with ofsx = 1 gives (32, 16). The array
            // is the shared getCellCenter_tmp.
            getCellCenter_tmp[0] = GetIsometricX(xi, yi) + 30 + (ofsx - ofsy) * 2;
            getCellCenter_tmp[1] = GetIsometricY(xi, yi) + 15 + (ofsx + ofsy) * 1;
            return getCellCenter_tmp;
        }
        //--
        public int[] GetCellCenter(int xi, int yi)
        {
            // Zero offsets give the plain diamond centre, e.g. cell (0,0) maps to (30, 15).
            return GetCellCenter(xi, yi, 0, 0);
        }
        //--
        public int TransormTopViewX(int isoX, int isoY)
        {
            // Undoes the 2:1 isometric squash into a square top view. For example, iso (30,15)
            // gives top (60, 0), and TransormIsometricView(60,0) returns (30,15). Integer division
            // in the Y part drops the half when isoX is odd, so odd inputs do not round-trip
            // exactly.
            return isoX + isoY * 2;
        }
        public int TransormTopViewY(int isoX, int isoY)
        {
            return isoY - isoX / 2;
        }
        /// <summary>
        /// Both components are written into the shared transormTopView_tmp array, which the next
        /// call overwrites.
        /// </summary>
        public int[] TransormTopView(int isoX, int isoY)
        {
            transormTopView_tmp[0] = TransormTopViewX(isoX, isoY);
            transormTopView_tmp[1] = TransormTopViewY(isoX, isoY);
            return transormTopView_tmp;
        }
        //--
        public int TransormIsometricViewX(int topX, int topY)
        {
            // Inverse of the top-view transform. Top (60,0) gives X = 30 - 0 = 30, and the Y
            // method gives (0 + 30)/2 = 15.
            return topX / 2 - topY;
        }
        public int TransormIsometricViewY(int topX, int topY)
        {
            return (topY + topX / 2) / 2;
        }
        /// <summary>
        /// Returns the shared transormIsometricView_tmp. GetCrossPoint reads X and Y separately
        /// instead of using this array.
        /// </summary>
        public int[] TransormIsometricView(int topX, int topY)
        {
            transormIsometricView_tmp[0] = TransormIsometricViewX(topX, topY);
            transormIsometricView_tmp[1] = TransormIsometricViewY(topX, topY);
            return transormIsometricView_tmp;
        }
        //--
        public long IntsToLong(int hi, int lo)
        {
            // The mask keeps lo from sign-extending into the upper half. For hi = 1, lo = -1 the
            // result is 0x1_FFFFFFFF = 8589934591; without the mask the OR would fill all 64 bits
            // and give -1.
            return ((long)hi << 32) | (lo & 0xFFFFFFFFL);
        }
        //--
        public long GetHighScore()
        {
            // The system save keeps four longs here: slot 0 local high score, 1 net high score, 2
            // money high score, 3 money net high score. The setters only change memory, and
            // persisting them is left to a later SaveSystem.
            return sysSave_.lngs[0];
        }
        //--
        public void SetHighScore(long score)
        {
            sysSave_.lngs[0] = score;
        }
        //--
        public long GetNetHighScore()
        {
            return sysSave_.lngs[1];
        }
        //--
        public void SetNetHighScore(long score)
        {
            sysSave_.lngs[1] = score;
        }
        //--
        public long GetMoneyHighScore()
        {
            return sysSave_.lngs[2];
        }
        //--
        public void SetMoneyHighScore(long score)
        {
            sysSave_.lngs[2] = score;
        }
        //--
        public long GettMoneyNetHighScore() // typo
        {
            return sysSave_.lngs[3];
        }
        //--
        public void SettMoneyNetHighScore(long score)
        {
            sysSave_.lngs[3] = score;
        }
        //--
        public void SendSaveData(String text)
        {
            // The SendSaveData overloads all funnel into the (text, int type, Exception) version.
            // scratchpad true maps to type 1, false to type 0, and a missing exception becomes
            // null.
            SendSaveData(text, false);
        }
        //--
        public void SendSaveData(String text, bool scratchpad)
        {
            SendSaveData(text, scratchpad, null);
        }
        //--
        public void SendSaveData(String text, bool scratchpad, Exception th)
        {
            // 0:通常データ(RecordStore0) 1:SCRATCHPAD 2:SCRATCHPAD+通常データ
            SendSaveData(text, (scratchpad ? 1 : 0), th);
        }
        //--
        public void SendSaveData(String text, int type)
        {
            SendSaveData(text, type, null);
        }
        //--
        public void SendSaveData(String text, int type, Exception th)
        {
            // Two header lines with the platform and the build number 108 are put before the
            // caller's text. The same build number is also sent as a URL parameter.
            text = "dev=" + platform_ + "\nver" + 108 + "\n" + text;
            Canvas canvas = Canvas.GetInstance();
            // Both soft-key labels are blanked while this screen owns the display.
            canvas.SetSoftLabel(0, String.Empty);
            canvas.SetSoftLabel(1, String.Empty);
            // Builds a timestamp of the form YYYY.MM.DD_hh.mm.ss for the upload. The field numbers
            // follow java.util.Calendar (1 year, 2 zero-based month, 5 day, 11 hour of day, 12
            // minute, 13 second), hence the +1 on the month.
            JCalendar cal = JCalendar.GetInstance();
            cal.SetTime(new JDate(JSystem.CurrentTimeMillis()));
            String str = String.Empty + cal.Get(1);
            String str2 = String.Empty + (cal.Get(2) + 1);
            // Single-digit parts get a leading zero, e.g. month index 1 becomes "02".
            if (StringEx.Length(str2) == 1)
            {
                str2 = "0" + str2;
            }
            String str3 = String.Empty + cal.Get(5);
            if (StringEx.Length(str3) == 1)
            {
                str3 = "0" + str3;
            }
            String str4 = String.Empty + cal.Get(11);
            if (StringEx.Length(str4) == 1)
            {
                str4 = "0" + str4;
            }
            String str5 = String.Empty + cal.Get(12);
            if (StringEx.Length(str5) == 1)
            {
                str5 = "0" + str5;
            }
            String str6 = String.Empty + cal.Get(13);
            if (StringEx.Length(str6) == 1)
            {
                str6 = "0" + str6;
            }
            String text2 = String.Empty + str + "." + str2 + "." + str3 + "_" + str4 + "." + str5 + "." + str6 + String.Empty;
            // flag makes sure the note about which data source was read is appended to text only
            // once. Otherwise the sending state could add it again if the data is re-read after a
            // retry.
            bool flag = false;
            // sendState_ 0 waits for the user to confirm and 1 performs the upload. Draw reads
            // this field as well.
            sendState_ = 0;
            canvas.ClearKeyBuffer();
            String str7 = null;
            // An error description is built only when an exception was passed in. It holds the
            // failing URL's file name without extension plus the HTTP error code, then the
            // exception text and any status.
            if (th != null)
            {
                str7 = String.Empty;
                if (Http.GetErrorUrl() != null)
                {
                    String errorUrl = Http.GetErrorUrl();
                    // Strips the path and extension, so an error URL ending in "dir/get.php" is
                    // reported as "get".
                    int num = errorUrl.LastIndexOf('/');
                    if (num != -1)
                    {
                        errorUrl = errorUrl.SubstringJ(num + 1);
                    }
                    num = errorUrl.LastIndexOf('.');
                    if (num != -1)
                    {
                        errorUrl = errorUrl.SubstringJ(0, num);
                    }
                    str7 += errorUrl + "," + Http.GetErrorCode() + "\n";
                }
                // The exception's string form is cut to start at its simple type name, dropping
                // any prefix in front of it. Status codes are added for ConnectionException and
                // UIException.
                String str8 = "" + th; 
                String str9 = th.GetType().Name;
                int num2 = str9.LastIndexOf('.');
                if (num2 != -1)
                {
                    str9 = str9.SubstringJ(num2 + 1);
                }
                num2 = str8.IndexOf(str9);
                if (num2 != -1)
                {
                    str8 = str8.SubstringJ(num2);
                }
                if (th is ConnectionException)
                {
                    str8 = str8 + "," + ((ConnectionException)th).GetStatus();
                }
                if (th is UIException)
                {
                    str8 = str8 + "," + ((UIException)th).GetStatus();
                }
                str7 += str8;
            }
            // For APPLI_TYPE 0, the screen is drawn once and the code waits until the FLAG_KERS
            // key is released. Otherwise the press that opened this screen could count as the
            // confirm and start sending at once.
            if (kairo.common.cfg.Config.APPLI_TYPE == 0)
            {
                Draw(str7);
                while ((canvas.GetKeypadState() & FLAG_KERS) != 0)
                {
                    try
                    {
                        JThread.Sleep(100L);
                    }
                    catch (ThreadAbortException) { }
                }
            }
            // Main loop, polling about every 100 ms. The only exit is the break after a fully
            // successful upload, so the user keeps retrying until every chunk is posted.
            for (; ; )
            {
                canvas.DecideKeyState();
                try
                {
                    if (sendState_ == 0) // 開始
                    {
                        // Draw also checks the FLAG_KERS pulse and may switch to state 1 itself.
                        // The check below then only matters if Draw did not consume it.
                        Draw(str7, true);
                        // FLAG_LOTTEY opens an IME block holding the error text, so the user can
                        // copy it. FLAG_KERS starts the upload.
                        if (canvas.CheckKeyPulse(FLAG_LOTTEY))
                        {
                            // コピー
                            canvas.ImeOnBlock(str7, 0, 0);
                        }
                        else if (canvas.CheckKeyPulse(FLAG_KERS))
                        {
                            sendState_ = 1;
                        }
                    }
                    else if (sendState_ == 1) // 送信中
                    {
                        Draw(str7);
                        //---- セーブデータ
                        byte[] array = null;
                        // The source of the bytes depends on APPLI_TYPE and type. Type 1 reads
                        // scratchpad area 0, type 2 joins areas 0 and 1, and type 0 reads record 1
                        // of record store 0.
                        if (kairo.common.cfg.Config.APPLI_TYPE == 0)
                        {
                            if (type == 1) // scratchpad
                            {
                                if (!flag) text += "\nscratchpad";
                                flag = true;
                                array = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
                            }
                            else if (type == 2) // scratchpad + 通常データ
                            {
                                if (!flag) text += "\nall-scratchpad";
                                flag = true;
                                byte[] array2 = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
                                byte[] array3 = ScratchPad.ReadByteArray(1, 0, ScratchPad.GetSPSize(1));
                                // Area 0 comes first and area 1 right after it, so the receiver
                                // can split them only if it knows area 0's size.
                                array = new byte[array2.Length + array3.Length];
                                JSystem.Arraycopy(array2, 0, array, 0, array2.Length);
                                JSystem.Arraycopy(array3, 0, array, array2.Length, array3.Length);
                            }
                            else if (type == 0) // 通常データ
                            {
                                RecordStore rs = null;
                                try 
                                {
                                    rs = RecordStore.OpenRecordStore(0);
                                    array = RecordStore.ReadRecord(0, 1);
                                    rs.CloseRecordStore();
                                } 
                                catch (Exception e)
                                {
                                    // If reading fails, the store is closed quietly if it was
                                    // opened. The exception text is noted in the info text, and
                                    // scratchpad area 0 is sent instead so the upload still
                                    // carries data.
                                    if (rs != null)
                                    {
                                        try { rs.CloseRecordStore(); } catch (Exception) { }
                                    }
                                    if(!flag) text += "\nRecordStore[" + e + "]";
                                    array = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));  
                                    flag = true;
                                }
                            }
                        }
                        else if (kairo.common.cfg.Config.APPLI_TYPE == 1)
                        {
                            // For APPLI_TYPE 1 only the record store is used. A failure sends an
                            // empty payload, and only the info chunk goes out.
                            try
                            {
                                RecordStore rs = RecordStore.OpenRecordStore(0);
                                array = RecordStore.ReadRecord(0, 1);
                                rs.CloseRecordStore();
                            } 
                            catch (Exception)
                            {
                                array = new byte[0];
                                flag = true;
                            }  
                        }
                        String str10 = kairo.common.cfg.Config.URL_SP + "&ver=" + 108;
                        // One slot for the info header plus ceil(length / 51200) data chunks. For
                        // example, 120000 bytes gives (120000 + 51199) / 51200 = 3, so 4 posts
                        // (info, 51200, 51200, 17600). An empty array gives just the info post.
                        byte[][] array5 = new byte[(array.Length + 51200 - 1) / 51200 + 1][];
                        // array6 holds the file name and array7 the index string sent with each
                        // post, kept parallel to array5.
                        String[] array6 = new String[array5.Length];
                        String[] array7 = new String[array6.Length];
                        if (kairo.common.cfg.Config.DEBUG)
                        {
                            // In DEBUG builds the info text gets a trailing newline. The record
                            // store read that follows ignores its own failures.
                            String arg2 = ((save_ != null) ? save_.strs[0] : String.Empty) + "\n" + text + "\n";
                            try
                            {
                                RecordStore rs = RecordStore.OpenRecordStore(0);
                                byte[] array64 = RecordStore.ReadRecord(0, 1);
                                Property property = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
                                property.Load(array64);
                                rs.CloseRecordStore();
                            }
                            catch (Exception) { }
                            array5[0] = StringEx.GetBytes(arg2);
                        }
                        else
                        {
                            // The info chunk is save_.strs[0] (or empty when no save is loaded), a
                            // newline, then the header text built above.
                            array5[0] = StringEx.GetBytes(((save_ != null) ? save_.strs[0] : String.Empty) + "\n" + text);
                        }
                        array6[0] = "info";
                        array7[0] = "0";
                        int num3 = 0;
                        // Chunk j comes from offset num3 and lands in slot j+1, because slot 0 is
                        // the info chunk. Its index parameter is j, so it restarts at "0" just
                        // like the info post.
                        for (int j = 0; j < array5.Length - 1; j++)
                        {
                            int num4 = array.Length - num3;
                            if (num4 > 51200)
                            {
                                num4 = 51200;
                            }
                            int num5 = j + 1;
                            array5[num5] = new byte[num4];
                            JSystem.Arraycopy(array, num3, array5[num5], 0, num4);
                            // The file name tells the receiver the source: "save" for record data,
                            // "save-sys" for type 1, "save-all" for type 2.
                            array6[num5] = "save";
                            if (type == 1)
                            {
                                array6[num5] += "-sys";
                            }
                            else if (type == 2)
                            {
                                array6[num5] += "-all";
                            }
                            array7[num5] = JString.ValueOf(j);
                            num3 += num4;
                        }
                        int num6 = 0;
                        bool restart = false;
                        // num6 advances only after a successful Post. When the retry dialog
                        // returns anything but 8, the same chunk is posted again in place.
                        while (num6 < array5.Length)
                        {
                            Draw(str7);
                            try
                            {
                                Post(str10, array6[num6], array7[num6], text2, array5[num6]);
                                num6++;
                            }
                            catch (Exception exception)
                            {
                                if (kairo.common.cfg.Config.PRINT)
                                {
                                    Log.Info(exception);
                                }
                                Dialog dialog2 = new Dialog(3, "错误");
                                dialog2.SetText("发生错误。要重试吗？");
                                // A dialog result of 8 abandons this pass. The code waits for key
                                // release and drops back to state 0, and restart makes the outer
                                // loop re-read the data and resend everything from the info chunk.
                                if (dialog2.Show() == 8)
                                {                    
                                    while ((canvas.GetKeypadState() & FLAG_KERS) != 0)
                                    {
                                        try
                                        {
                                            JThread.Sleep(100L);
                                        }
                                        catch (ThreadAbortException) { }
                                    }
                                    sendState_ = 0;
                                    canvas.ClearKeyBuffer();
                                    restart = true;
                                    break;
                                }
                            }
                        }
                        if (restart)
                        {
                            continue;
                        }
                        // Only after every chunk succeeded is sysSave_.strs[4] cleared and the
                        // system save written. The completion dialog is then shown and the loop
                        // exits.
                        sysSave_.strs[4] = String.Empty;
                        SaveSystem();
                        Dialog dialog3 = new Dialog(0, "完成");
                        dialog3.SetText("发送存档完毕，\n非常感谢您的协力。\n今后还请继续关照星野乐园。");
                        dialog3.Show();
                        break;
                    }
                    // Paces the polling loop. The restart path skips this sleep through continue.
                    JThread.Sleep(100L);                    
                }
                catch (Exception exception) 
                {
                    if (kairo.common.cfg.Config.PRINT)
                    {
                        Log.Info(exception);
                    }
                    // Failures outside the chunk loop, such as reading the save data, show the
                    // same retry dialog. Result 8 returns to state 0, and any other result keeps
                    // the current state, so the next pass tries it again.
                    Dialog dialog = new Dialog(3, "错误");
                    dialog.SetText("发生错误。要重试吗？");
                    if (dialog.Show() == 8)
                    {
                        while ((canvas.GetKeypadState() & FLAG_KERS) != 0)
                        {
                            try
                            {
                                JThread.Sleep(100L);
                            }
                            catch (ThreadAbortException) { }
                        }
                        sendState_ = 0;
                        canvas.ClearKeyBuffer();
                    }
                }
            }
        }
        //--
        private void Draw(String err)
        {
            // Repaints without the copy hint. It is used while waiting and sending, when copying
            // is not offered.
            Draw(err, false);
        }
        //--
        private void Draw(String err, bool copy)
        {
            // Every call paints a full frame between BeginPaint and EndPaint. The background is
            // filled dark blue, and then an error box is drawn when err is non-null.
            Canvas canvas = Canvas.GetInstance();
            Graphics gra = canvas.BeginPaint();
            Font font = gra.GetFont(null);
            gra.SetColor(Graphics.GetColorOfRGB(0, 0, 64));
            gra.FillRect(0f, 0f, cfg.MyConfig.SCREEN_WIDTH, cfg.MyConfig.SCREEN_HEIGHT);
            if (err != null)
            {
                gra.SetColor(Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
                gra.DrawRect(1f, 1f, 237f, 147f);
                gra.DrawRect(1f, 150f, 237f, 88f);
                gra.SetColor(Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
                gra.DrawString("【错误情报】", 120f, 5f, 2);
                // The error text is laid out in a 230x100 area inside the upper box. The copy hint
                // appears only when the caller is in state 0 and passed copy = true.
                TextLayout.Draw(gra, err, 5f, 20f, 230f, 100f, Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP), 2, 0);
                if (copy)
                {
                    gra.SetColor(Graphics.GetColorOfRGB(0, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
                    gra.DrawString("按[＊]键拷贝", 120f, 133f, 2);
                }
            }
            // The status line goes at y = 106 without an error, or at 186 with one, which puts it
            // in the lower box.
            int num = 106;
            if (err != null)
            {
                num = 186;
            }
            // Drawing in state 0 also reads the FLAG_KERS pulse and can set sendState_ to 1.
            // Painting can therefore start the upload.
            if (sendState_ == 0) // 開始
            {
                gra.SetColor(Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
                String text = "按下确定键开始发送。";
                // Text is centred on x = 120 by subtracting half its font width.
                gra.DrawString(text, 120 - font.StringWidth(text) / 2, num);
                if (canvas.CheckKeyPulse(FLAG_KERS))
                {
                    sendState_ = 1;
                }
            }
            else if (sendState_ == 1) // 送信中
            {
                gra.SetColor(Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
                String text2 = "游戏存档发送中...";
                gra.DrawString(text2, 120 - font.StringWidth(text2) / 2, num);
                text2 = "请不要触碰电源键。";
                gra.DrawString(text2, 120 - font.StringWidth(text2) / 2, num + 16);
            }
            canvas.EndPaint();
        }
        //--
        private void Post(String url, String file, String index, String date, byte[] data)
        {
			// The file name, index and timestamp go in the query string (the timestamp in
			// parentheses), and the chunk bytes go in the request body.
			Http.Connect(url + "&file=" + file + "&index=" + index + "&date=(" + date + ")", data, true);
        }
        //--
        public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
        {
            // Both iso points are moved into top view, where the grid axes are square. There the
            // two remaining corners of the rectangle spanned by the points are (x2, y1) and (x1,
            // y2), and the chosen one is converted back to iso.
            int x1_ = TransormTopViewX(x1, y1);
            int y1_ = TransormTopViewY(x1, y1);
            int x2_ = TransormTopViewX(x2, y2);
            int y2_ = TransormTopViewY(x2, y2);
            // Example: iso (0,0) and (0,30) give top (0,0) and (60,30). side true gives corner
            // (60,0), which is iso (30,15); side false gives (0,30), which is iso (-30,15).
            if (side)
            {
                crossPointTmp_[0] = TransormIsometricViewX(x2_, y1_);
                crossPointTmp_[1] = TransormIsometricViewY(x2_, y1_);
            }
            else
            {
                crossPointTmp_[0] = TransormIsometricViewX(x1_, y2_);
                crossPointTmp_[1] = TransormIsometricViewY(x1_, y2_);
            }
            // Returns the shared crossPointTmp_, which the next call overwrites.
            return crossPointTmp_;
        }
        //--
        public int[][] GetCrossPoint(int x1, int y1, int x2, int y2)
        {
            int x1_ = TransormTopViewX(x1, y1);
            int y1_ = TransormTopViewY(x1, y1);
            int x2_ = TransormTopViewX(x2, y2);
            int y2_ = TransormTopViewY(x2, y2);
            // Row 0 always holds the (x2, y1) corner and row 1 the (x1, y2) corner, matching side
            // true and false of the other overload. Both rows are reused fields.
            crossPoint2Tmp_[0][0] = TransormIsometricViewX(x2_, y1_);
            crossPoint2Tmp_[0][1] = TransormIsometricViewY(x2_, y1_);
            crossPoint2Tmp_[1][0] = TransormIsometricViewX(x1_, y2_);
            crossPoint2Tmp_[1][1] = TransormIsometricViewY(x1_, y2_);
            return crossPoint2Tmp_;
        }
        //--
        public int DateToTime(int year, int month, int day, int time)
        {
            // Days are turned into seconds and time is added in int arithmetic. For example,
            // DateToDays(0,1,0) = 28 days gives 2419200 + time. The result stays in range only
            // while the day count is below 24856.
            return DateToDays(year, month, day) * 24 * 60 * 60 + time;
        }
        //--
        public int DateToDays(int year, int month, int week)
        {
            // Months count as 28 days and the third argument as 7-day units, so month 1, week 2
            // gives 28 + 14 = 42 days before the year term.
            return year * CHIP_SNOW_POUDER + month * 28 + week * 7;
        }
        //--
        public long AddMoney(long add, bool se = true)
        {
            // The money total in save_.lngs[0] is updated. While save_.ints[11] is 0, beating the
            // money high score also copies save_.strs[0] into sysSave_.strs[1] as the record
            // holder.
            save_.lngs[0] = Clamp(save_.lngs[0] + add, long.MinValue, long.MaxValue);
            if (save_.ints[11] == 0 && save_.lngs[0] > GetMoneyHighScore())
            {
                sysSave_.strs[1] = save_.strs[0];
                SetMoneyHighScore(save_.lngs[0]);
            }
            // Sound 59 plays only for a positive gain with se true. Adding zero or a negative
            // amount stays silent.
            if (add > 0L && se)
            {
                PlaySe(59);
            }
            return save_.lngs[0];
        }
        //--
        public long SubMoney(long sub, bool se = true)
        {
            // Mirror of AddMoney, but it never touches the high score. Sound 60 plays only for a
            // positive deduction.
            save_.lngs[0] = Clamp(save_.lngs[0] - sub, long.MinValue, long.MaxValue);
            if (sub > 0L && se)
            {
                PlaySe(60);
            }
            return save_.lngs[0];
        }
        //--
        public int AddResearch(int add) 
        { 
            // Research values go through the point counter of AddPoint and SubPoint, and those
            // methods' results are returned.
            return AddPoint(add); 
        }
        //--
        public int SubResearch(int sub) 
        { 
            return SubPoint(sub); 
        }
        //--
        public int[] RotatePoint(int x, int y, int dir)
        {
            // Rotates by quarter turns. From (1,0): dir 1 gives (0,1), dir 2 gives (-1,0), and dir
            // 3 or any other value gives (0,-1). The result is the shared rotatePoint_tmp.
            if (dir == 0)
            {
                rotatePoint_tmp[0] = x;
                rotatePoint_tmp[1] = y;
            } 
            else if (dir == 1)
            {
                rotatePoint_tmp[0] = -y;
                rotatePoint_tmp[1] = x;
            }
            else if (dir == 2)
            {
                rotatePoint_tmp[0] = -x;
                rotatePoint_tmp[1] = -y;
            }
            else
            {
                rotatePoint_tmp[0] = y;
                rotatePoint_tmp[1] = -x;
            }
            return rotatePoint_tmp;
        }
        //--
        public bool RemoveAllMenuForms()
        {
            FormManager instance = FormManager.GetInstance();
            int formsNum = instance.GetFormsNum();
            // Walks from the top form downward, so if Pop removes a form from the list, the lower
            // indices still to be visited keep pointing at the same forms.
            for (int i = formsNum - 1; i >= 0; i--)
            {
                FormBase form = instance.GetForm(i);
                // Only forms with id 5 are cast to SubForm. Any other form is skipped, so the cast
                // cannot hit another form type.
                if (form.GetId() != 5)
                {
                    continue;
                }
                SubForm subForm = (SubForm)form;
                if (subForm.IsMenu())
                {
                    instance.Pop(subForm);
                }
            }
            // The result is always true, whatever was removed.
            return true;
        }
        //--
        public static int[] GetIntArray(String src)
        {
            // Comma-separated integers, e.g. "1,2,3" gives {1,2,3}.
            String[] array = StringUtil.Split(src, ",");
            int[] array2 = new int[array.Length];
            for (int i = 0; i < array2.Length; i++)
            {
                array2[i] = JInteger.ParseInt(array[i]);
            }
            return array2;
        }
        //--
        public static int[][] GetInt2Array(String src)
        {
            // "&" separates rows, e.g. "1,2&3" gives {{1,2},{3}}.
            String[] array = StringUtil.Split(src, "&");
            int[][] array2 = new int[array.Length][];
            for (int i = 0; i < array2.Length; i++)
            {
                array2[i] = GetIntArray(array[i]);
            }
            return array2;
        }
        //--
        public static int[][][] GetInt3Array(String src)
        {
            // "@" separates the outer level, e.g. "1&2@3" gives {{{1},{2}},{{3}}}.
            String[] array = StringUtil.Split(src, "@");
            int[][][] array2 = new int[array.Length][][];
            for (int i = 0; i < array2.Length; i++)
            {
                array2[i] = GetInt2Array(array[i]);
            }
            return array2;
        }
        //--
        public byte[] BooleanToByteArray(bool[] bools)
        {
            ByteArrayOutputStream byteArrayOutputStream = new ByteArrayOutputStream();
            // The format is the element count written with WriteInt, then one byte per flag (1 or
            // 0). For example, {true,false} gives the count 2 followed by bytes 1, 0.
            // SbyteArrayToBoolean reads this format back.
            StreamUtil.WriteInt(byteArrayOutputStream, bools.Length);
            for (int i = 0; i < bools.Length; i++)
            {
                StreamUtil.WriteByte(byteArrayOutputStream, (bools[i] ? ((sbyte)1) : ((sbyte)0)));
            }
            byte[] result = byteArrayOutputStream.ToByteArray();
            byteArrayOutputStream.Close();
            return result;
        }
        //--
        public bool[] SbyteArrayToBoolean(byte[] src)
        {
            // Uses the stored count as the result length.
            return SbyteArrayToBoolean(src, -1);
        }
        //--
        public bool[] SbyteArrayToBoolean(byte[] src, int size)
        {
            ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(src);
            // The stored count decides how many bytes are read. A size larger than the count
            // leaves the extra entries false, and a smaller one truncates and ignores the rest.
            // Only a byte equal to 1 reads as true.
            int num = StreamUtil.ReadInt(byteArrayInputStream);
            if (size == -1)
            {
                size = num;
            }
            bool[] array = new bool[size];
            for (int i = 0; i < num && i < array.Length; i++)
            {
                array[i] = StreamUtil.ReadByte(byteArrayInputStream) == 1;
            }
            byteArrayInputStream.Close();
            return array;
        }
        //--
        public byte[] IntToByteArray(int[] ints)
        {
            ByteArrayOutputStream byteArrayOutputStream = new ByteArrayOutputStream();
            // Same layout as the boolean form: count first, then each value written with WriteInt.
            StreamUtil.WriteInt(byteArrayOutputStream, ints.Length);
            for (int i = 0; i < ints.Length; i++)
            {
                StreamUtil.WriteInt(byteArrayOutputStream, ints[i]);
            }
            byte[] result = byteArrayOutputStream.ToByteArray();
            byteArrayOutputStream.Close();
            return result;
        }
        //--
        public int[] SbyteArrayToInt(byte[] src)
        {
            return SbyteArrayToInt(src, -1);
        }
        //--
        public int[] SbyteArrayToInt(byte[] src, int size)
        {
            ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(src);
            // The same sizing rules as SbyteArrayToBoolean apply. Missing entries stay 0, and
            // surplus stored values are not read.
            int num = StreamUtil.ReadInt(byteArrayInputStream);
            if (size == -1)
            {
                size = num;
            }
            int[] array = new int[size];
            for (int i = 0; i < num && i < array.Length; i++)
            {
                array[i] = StreamUtil.ReadInt(byteArrayInputStream);
            }
            byteArrayInputStream.Close();
            return array;
        }
        //--
        public int FrameToMilliSecond(int frame)
        {
            // Assumes 20 frames per second. Multiplying before dividing keeps precision, so 1
            // frame gives 50 ms and 30 frames give 1500 ms.
            return 1000 * frame / 20;
        }
        //--
        public void DrawOutline(Graphics g, int x, int y, Seb[] seb, Image[][] images, int[] frame, int[][] offset, int lineWidth, int color)
        {
            // Builds the union of every sprite's bounding rect, shifted by its offset, as [left,
            // top, right, bottom]. seb, images, frame and offset must be parallel, and seb must
            // not be empty.
            int[] array = new int[4];
            JSystem.Arraycopy(seb[0].GetBoundingRect(), 0, array, 0, array.Length);
            array[0] += offset[0][0];
            array[1] += offset[0][1];
            array[2] += offset[0][0];
            array[3] += offset[0][1];
            for (int i = 1; i < seb.Length; i++)
            {
                int[] boundingRect = seb[i].GetBoundingRect();
                int num = boundingRect[0] + offset[i][0];
                int num2 = boundingRect[1] + offset[i][1];
                int num3 = boundingRect[2] + offset[i][0];
                int num4 = boundingRect[3] + offset[i][1];
                if (num < array[0])
                {
                    array[0] = num;
                }
                if (num2 < array[1])
                {
                    array[1] = num2;
                }
                if (num3 > array[2])
                {
                    array[2] = num3;
                }
                if (num4 > array[3])
                {
                    array[3] = num4;
                }
            }
            // The work image is the union plus lineWidth on every side. For example, bounds
            // [-10,-20,10,0] with lineWidth 2 give a 24x24 image.
            int num5 = array[2] - array[0] + lineWidth * 2;
            int num6 = array[3] - array[1] + lineWidth * 2;
            // Both cached images are dropped together and recreated when the first is too small in
            // either dimension. They are never shrunk, so they keep the largest size needed so
            // far.
            if (imgOutline1_ != null && (imgOutline1_.GetWidth() < num5 || imgOutline1_.GetHeight() < num6))
            {
                graOutline1_.Dispose(false);
                graOutline1_ = null;
                imgOutline1_.Dispose();
                imgOutline1_ = null;
                graOutline2_.Dispose(false);
                graOutline2_ = null;
                imgOutline2_.Dispose();
                imgOutline2_ = null;
            }
            if (imgOutline1_ == null)
            {
                imgOutline1_ = Image.CreateImage(num5, num6, Image.Format.A8, unchecked((Image.Filter)(-1)));
                graOutline1_ = imgOutline1_.GetGraphics();
                imgOutline2_ = Image.CreateImage(num5, num6, Image.Format.A8, unchecked((Image.Filter)(-1)));
                graOutline2_ = imgOutline2_.GetGraphics();
            }
            graOutline1_.SetColor(Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP));
            // Image 1 is cleared before the mask pass, so nothing from an earlier, larger outline
            // remains.
            graOutline1_.FillRect(0f, 0f, imgOutline1_.GetWidth(), imgOutline1_.GetHeight());
            graOutline1_.SetRenderMode(0, 0, 0);
            // Each sprite is drawn at the eight neighbouring positions of a 3x3 grid spaced
            // lineWidth apart, skipping the centre (k = 1, l = 1). This spreads the shape outward
            // by lineWidth.
            for (int j = 0; j < seb.Length; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    for (int l = 0; l < 3; l++)
                    {
                        if (k != 1 || l != 1)
                        {
                            seb[j].DrawFrame(graOutline1_, l * lineWidth - array[0] + offset[j][0], k * lineWidth - array[1] + offset[j][1], images[j], frame[j], -1);
                        }
                    }
                }
            }
            graOutline1_.SetRenderMode(0, EVENT_FIRST_RACE_CHAMP, 0);
            // Image 2 is filled with the outline colour, and then the spread mask from image 1 is
            // drawn over it in render mode 2.
            graOutline2_.SetColor(color);
            graOutline2_.FillRect(0f, 0f, imgOutline2_.GetWidth(), imgOutline2_.GetHeight());
            graOutline2_.SetRenderMode(2, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP);
            graOutline2_.DrawImage(imgOutline1_, 0f, 0f, 0, 0, num5, num6);
            graOutline2_.SetRenderMode(0, 0, 0);
            // The sprites themselves are drawn last, at the centre offset lineWidth, so they sit
            // on top of the coloured band around them.
            for (int l = 0; l < seb.Length; l++)
            {
                seb[l].DrawFrame(graOutline2_, lineWidth - array[0] + offset[l][0], lineWidth - array[1] + offset[l][1], images[l], frame[l], -1);
            }
            graOutline2_.SetRenderMode(0, EVENT_FIRST_RACE_CHAMP, 0);
            // Pure black pixels in image 2 become transparent. The result is blitted so the
            // union's top-left lands at (x, y), e.g. x - 12, y - 22 for the bounds above.
            imgOutline2_.SetTransparentColor(Graphics.GetColorOfRGB(0, 0, 0));
            imgOutline2_.SetTransparentEnabled(true);
            g.DrawImage(imgOutline2_, x + array[0] - lineWidth, y + array[1] - lineWidth, 0, 0, num5, num6);
        }
    }
}
