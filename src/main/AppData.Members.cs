/*
 * Collects AppData's shared helpers: clamping and rounding, wall-clock and calendar conversion,
 * soft-key checks, running events and their scripts, the bottom-of-screen notices, the resource
 * counters and the team rank. Most state sits in fixed slots of save_.ints and save_.lngs, so
 * nearly all of these methods need save_ to be loaded before they are called. Events run through
 * ExecEvent or the multi-line ExecuteScript, which hand each line to the single-line ExecuteScript
 * and stop after a wait line, parking the rest of the script in a DelayEvent on the wait form.
 * Timed work is queued in delayEvents_ and reserveTasks_ and drained by UpdateDelayScripts and
 * ProcessReserveTask.
 */
namespace main
{
	using System;
	using System.Collections.Generic;
	using data;
	using form;
	using game;
	using game.multiplay;
	using java.lang;
	using java.util;
	using kairo.unity.form;
	using kairo.unity.surface;
	using kairo.unity.ui;
	using kairo.unity.util;

	/// <summary>
	/// AppData: イベント、お知らせ、資源、チームの問い合わせ
	/// </summary>
	public partial class AppData : kairo.unity.ui.SaveRecorder
	{
		#region 数値

		/// <summary>
		/// Returns min when value is below it, max when above, else value; if min exceeds max, a
		/// value below min still gets min, e.g. Clamp(5, 10, 3) gives 10.
		/// </summary>
		public static int Clamp(int value, int min, int max)
		{
			return (value < min) ? min : ((value > max) ? max : value);
		}

		public static long Clamp(long value, long min, long max)
		{
			return (value < min) ? min : ((value > max) ? max : value);
		}

		public static int ClampMax(int value, int max)
		{
			return (value > max) ? max : value;
		}

		public static long ClampMax(long value, long max)
		{
			return (value > max) ? max : value;
		}

		public static float ClampMax(float value, float max)
		{
			return (value > max) ? max : value;
		}

		public static int ClampMin(int value, int min)
		{
			return (value < min) ? min : value;
		}

		public static long ClampMin(long value, long min)
		{
			return (value < min) ? min : value;
		}

		public static float ClampMin(float value, float min)
		{
			return (value < min) ? min : value;
		}

		/// <summary>
		/// 小数第1位で四捨五入
		/// </summary>
		public static int RoundFloat(float value)
		{
			// Adds 0.5 and floors, so halves round toward positive infinity: 2.5 gives 3 and -2.5
			// gives -2.
			return (int)System.Math.Floor(value + 0.5f);
		}

		public static string LT(string text)
		{
			return MyFormBase.LT(text);
		}

		public static string LT(string text, string args)
		{
			return MyFormBase.LT(text, args);
		}

		/// <summary>
		/// &lt;0&gt;… をタブ区切りの引数で置き換えます
		/// </summary>
		public string Replace(string text, string args)
		{
			// Same call as the two-argument LT; it only differs in being an instance method.
			return MyFormBase.LT(text, args);
		}

		#endregion

		#region 時間

		/// <summary>
		/// 現在の時刻 (ミリ秒)：デバッグ画面の経過時間 (save_.lngs[3]) だけ進めた時刻
		/// </summary>
		public static long GetTimeMillis()
		{
			// The debug offset in save_.lngs[3] is added only when both the singleton and its save
			// exist, so before a save is loaded this is plain system time.
			return JSystem.CurrentTimeMillis() + (instance_ != null && instance_.save_ != null ? instance_.save_.lngs[3] : 0L);
		}

		/// <summary>
		/// 0:年 1:月(1～12) 2:日 3:曜日(0:日曜) 4:時 5:分 6:秒 (その地の時刻)
		/// </summary>
		public int[] GetCalendar(long time, bool gameTime)
		{
			// time is Unix milliseconds converted to the machine's local zone; DayOfWeek casts to
			// 0 for Sunday.
			DateTime d = DateTimeOffset.FromUnixTimeMilliseconds(time).ToLocalTime().DateTime;
			return new int[] { d.Year, d.Month, d.Day, (int)d.DayOfWeek, d.Hour, d.Minute, d.Second };
		}

		/// <summary>
		/// date: {年, 月, 日, 時, 分, 秒} (null なら今)
		/// </summary>
		public int[] GetCalendar(int[] date, bool gameTime)
		{
			if (date == null)
			{
				return GetCalendar(GetTimeMillis(), gameTime);
			}
			// Missing fields default to month 1, day 1 and 0 for the time parts; day is clamped to
			// 1..28 so every month accepts it, e.g. {Y, 2, 31} becomes February 28. Hour, minute
			// and second are not clamped, so out-of-range values make DateTime throw
			// ArgumentOutOfRangeException.
			DateTime d = new DateTime(date[0], date.Length > 1 ? Clamp(date[1], 1, 12) : 1, date.Length > 2 ? Clamp(date[2], 1, 28) : 1,
				date.Length > 3 ? date[3] : 0, date.Length > 4 ? date[4] : 0, date.Length > 5 ? date[5] : 0);
			return new int[] { d.Year, d.Month, d.Day, (int)d.DayOfWeek, d.Hour, d.Minute, d.Second };
		}

		/// <summary>
		/// ミリ秒を「1天2小时」のように、大きい単位から units 個
		/// </summary>
		public static string GetTimeTextUnit(long time, bool ceil, int units, bool zero, char pad)
		{
			string[] names = { "天", "小时", "分", "秒" };
			// Parallel to names: day, hour, minute and second lengths in milliseconds, largest
			// first.
			long[] ms = { MILLISPERDAY, 60L * 60 * 1000, 60L * 1000, 1000L };
			if (time < 0)
			{
				time = 0;
			}
			if (ceil)
			{
				// 最後の単位へ先に切り上げる (59分59.5秒 は 1小时、59分60秒 にしない)
				int first = 0;
				// first finds the largest unit with a nonzero count, stopping at seconds, so
				// rounding is done in the last unit that will be printed.
				while (first < ms.Length - 1 && time / ms[first] == 0)
				{
					first++;
				}
				long unit = ms[Math.Min(first + units - 1, ms.Length - 1)];
				// Rounds up to a whole multiple of that unit: with units 2, 3,599,500 ms (59 min
				// 59.5 s) has first at minutes and unit 1000, becomes 3,600,000, and prints as
				// 1小时.
				time = (time + unit - 1) / unit * unit;
			}
			string text = string.Empty;
			int count = 0;
			for (int i = 0; i < ms.Length && count < units; i++)
			{
				long v = time / ms[i];
				// Leading zero units are skipped until a nonzero one appears, but the seconds unit
				// is never skipped here, so zero time still gives 0秒.
				if (v == 0 && count == 0 && i < ms.Length - 1)
				{
					continue;
				}
				// A zero unit after the first shown one is left out when zero is false but still
				// uses one of the units slots; with units 2 and ceil false, one day and five
				// minutes prints only 1天.
				if (v == 0 && !zero && count > 0)
				{
					count++;
					continue;
				}
				// pad goes between units; '\0' means no separator.
				if (text.Length > 0 && pad != '\0')
				{
					text += pad;
				}
				text += v + names[i];
				time -= (v * ms[i] > time) ? time : v * ms[i];
				count++;
			}
			return text.Length == 0 ? "0" + names[names.Length - 1] : text.Trim();
		}

		public static string GetTimeTextUnit(long time)
		{
			// Default form: round up, the two largest units, no zero units, space-separated.
			return GetTimeTextUnit(time, true, 2, false, ' ');
		}

		public static string GetTimeText(long time)
		{
			// Gives the same text as the one-argument GetTimeTextUnit.
			return GetTimeTextUnit(time, true, 2, false, ' ');
		}

		/// <summary>
		/// レースのタイム (フレーム) を 分'秒"1/100 にします
		/// </summary>
		public string GetTimeString(int frame)
		{
			// Zero or negative frame counts mean no time and show the dash placeholder.
			if (frame <= 0)
			{
				return "--'--\"--";
			}
			int ms = FrameToMilliSecond(frame);
			// Minutes are not wrapped; seconds and hundredths are zero-padded to two digits, e.g.
			// 83,456 ms gives 1'23"45.
			return (ms / 60000) + "'" + MyFormBase.Format(ms / 1000 % 60, 2, '0') + "\"" + MyFormBase.Format(ms / 10 % 100, 2, '0');
		}

		/// <summary>
		/// 遊んだ時間を数えます (ミリ秒を save_.lngs[13] に足す)
		/// </summary>
		public void UpdatePlayTime()
		{
			if (save_ == null)
			{
				return;
			}
			long now = GetTimeMillis();
			long last = save_.lngs[14];
			// Only gaps under one minute are added, so long pauses and a clock moved backwards are
			// not counted; the stamp in lngs[14] is refreshed in every case so counting resumes
			// from now.
			if (last > 0 && now > last && now - last < 60 * 1000)
			{
				save_.lngs[13] += now - last;
			}
			save_.lngs[14] = now;
		}

		public static int GetPlatform()
		{
			return 3;
		}

		public void SetWindowTitle(int type)
		{
			// Type 0 sets soft label 0 to null; any other type sets it to an empty string.
			Canvas.GetInstance().SetSoftLabel(0, type == 0 ? null : string.Empty);
		}

		#endregion

		#region 画面

		public bool IsTopForm(FormBase form)
		{
			return FormManager.GetInstance().GetTopForm() == form;
		}

		/// <summary>
		/// ソフトキーのラベル softLabels_[id] が押されたか
		/// </summary>
		public bool IsPushSoftLabel(int id)
		{
			// A missing table, out-of-range id or empty label counts as not pushed.
			if (softLabels_ == null || id < 0 || id >= softLabels_.Length)
			{
				return false;
			}
			Canvas canvas = Canvas.GetInstance();
			string label = softLabels_[id];
			if (string.IsNullOrEmpty(label))
			{
				return false;
			}
			// The label counts only if it is the one currently on soft key 0 or 1 and that key's
			// flag pulsed this frame.
			if (label == canvas.GetSoftLabel(0) && canvas.CheckKeyPulse(FLAG_LOTTEY))
			{
				return true;
			}
			if (label == canvas.GetSoftLabel(1) && canvas.CheckKeyPulse(FLAG_KERS))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ソフトキーか、ボタン button (gplay.Button.ANY ならどれでも) が押されたか
		/// </summary>
		public bool IsPushSoftLabel(int id, int button)
		{
			if (IsPushSoftLabel(id))
			{
				return true;
			}
			// -1 widens the pulse check to the mask 0x7FFFFFFF.
			return Canvas.GetInstance().CheckKeyPulse(button == -1 ? 0x7FFFFFFF : button);
		}

		#endregion

		#region イベント

		/// <summary>
		/// イベントを実行し、実行回数を数えます (flag 1 の無いイベントは一度だけ)。画面を開いたらその画面
		/// </summary>
		public SubForm ExecEvent(int id, string args = null, int[] argi = null)
		{
			// Unknown or out-of-range ids do nothing and return null.
			if (id < 0 || eventData_ == null || id >= eventData_.Length || eventData_[id] == null)
			{
				return null;
			}
			// An event that has run before is skipped unless its flag 1 is set.
			if (eventNum_[id] > 0 && !eventData_[id].Check(1))
			{
				return null;
			}
			// The count rises before the script runs, so a line that calls the same event again
			// sees it as already run.
			eventNum_[id]++;
			SubForm form = null;
			int[][] script = eventData_[id].execsScript_;
			for (int i = 0; i < script.Length; i++)
			{
				bool cancel;
				// Lines run in order; the last non-null form any line opens is returned.
				SubForm f = ExecuteScript(script[i], true, args, argi, script, out cancel);
				if (cancel)
				{
					break;
				}
				if (f != null)
				{
					form = f;
				}
				// After a wait line the rest is deferred to the wait form and this loop stops.
				if (HoldAfterWait(script, i, f, args, argi))
				{
					break;
				}
			}
			return form;
		}

		/// <summary>
		/// ウェイト (命令 6) の後の行は、ウェイトの画面が閉じてから実行します (SubForm.Finish が delayEvent_ の line_ から)
		/// </summary>
		private bool HoldAfterWait(int[][] script, int i, SubForm f, string args, int[] argi)
		{
			// Only a wait line that opened a form and has lines after it defers anything;
			// otherwise execution goes on at once.
			if (script[i][0] != 6 || f == null || i + 1 >= script.Length)
			{
				return false;
			}
			// The script must belong to a data table so it can be fetched again by id; an
			// unregistered script keeps running without waiting.
			int delayId = GetDelayId(script);
			if (delayId == -1)
			{
				return false;
			}
			// Resumes at line i + 1; save_.ints[8] and the arguments are stored with it.
			f.delayEvent_ = new DelayEvent(delayId, i + 1, 0, -1, save_.ints[8], args, argi);
			return true;
		}

		public SubForm ExecuteScript(int[] scr, bool popup, string args, int[] argi, int[][] script)
		{
			bool cancel;
			return ExecuteScript(scr, popup, args, argi, script, out cancel);
		}

		/// <param name="line">the line to start from (the rest of a script after a wait)</param>
		public SubForm ExecuteScript(int[][] script, bool popup, string args, int[] argi = null, int line = 0)
		{
			// Same loop as ExecEvent but starting at line, with no run count and popup passed
			// through; used to resume deferred scripts from their saved line.
			SubForm form = null;
			if (script == null)
			{
				return null;
			}
			for (int i = line; i < script.Length; i++)
			{
				bool cancel;
				SubForm f = ExecuteScript(script[i], popup, args, argi, script, out cancel);
				if (cancel)
				{
					break;
				}
				if (f != null)
				{
					form = f;
				}
				if (HoldAfterWait(script, i, f, args, argi))
				{
					break;
				}
			}
			return form;
		}

		/// <summary>
		/// 実行の時期が timing の物 (イベント・人・レース・品物・スポンサー・資格) の条件を調べ、
		/// 満たした物を実行します
		/// </summary>
		public void CheckTimingEvents(int timing)
		{
			// The six tables are scanned in this order, so at one timing events are checked before
			// characters, races, items, sponsors and licenses; every table must be non-null.
			BaseData[][] tables = { eventData_, characters_, entryData_, itemData_, sponsorData_, licenseData_ };
			foreach (BaseData[] table in tables)
			{
				foreach (BaseData d in table)
				{
					// Only entries for which CheckNotFind holds are checked; CheckTerm decides
					// whether conditions hold and what runs.
					if (d != null && d.GetTiming() == timing && d.CheckNotFind())
					{
						d.CheckTerm();
					}
				}
			}
		}

		public bool CheckAlreadyEvent(int id)
		{
			// Out-of-range ids read as not run.
			return eventNum_ != null && 0 <= id && id < eventNum_.Length && eventNum_[id] > 0;
		}

		/// <summary>
		/// イベントを実行済みにします
		/// </summary>
		public void EndEvent(int id)
		{
			// Only an event with a count of 0 is set to 1; higher counts are left as they are.
			if (eventNum_ != null && 0 <= id && id < eventNum_.Length && eventNum_[id] == 0)
			{
				eventNum_[id] = 1;
			}
		}

		/// <summary>
		/// ゲーム全体のフラグ (save_.ints[POINT_EVENT_FLAGS])
		/// </summary>
		public bool Check(int bit)
		{
			// bit is a mask; true if any of its bits is set, false while no save is loaded.
			return save_ != null && (save_.ints[POINT_EVENT_FLAGS] & bit) != 0;
		}

		public void On(int bit)
		{
			save_.ints[POINT_EVENT_FLAGS] |= bit;
		}

		/// <summary>
		/// スクリプトを後で実行します (wait フレーム後)
		/// </summary>
		public void AddDelayScript(int[][] script, string args, int[] argi, int wait)
		{
			// An unregistered script can't be fetched again by id, so it runs at once instead of
			// waiting.
			int delayId = GetDelayId(script);
			if (delayId == -1)
			{
				ExecuteScript(script, true, args, argi, 0);
				return;
			}
			// Only the delay id is stored; the script is fetched again through GetDelayScript when
			// the wait ends.
			delayEvents_.AddElement(new DelayEvent(delayId, 0, wait, -1, -1, args, argi));
		}

		/// <summary>
		/// 待ちの終わった遅延スクリプトを実行します
		/// </summary>
		public void UpdateDelayScripts()
		{
			for (int i = 0; i < delayEvents_.Size(); i++)
			{
				DelayEvent d = (DelayEvent)delayEvents_.ElementAt(i);
				// Waits are decremented in order until the first one expires, so entries after it
				// skip this call's countdown.
				if (--d.wait_ > 0)
				{
					continue;
				}
				// At most one script runs per call, and it is removed before it runs.
				delayEvents_.RemoveElementAt(i);
				ExecuteScript(GetDelayScript(d.delayId_), true, d.args_, d.argi_, 0);
				return;
			}
		}

		public void PushReserveTask(ReserveTask task)
		{
			reserveTasks_.Add(task);
		}

		/// <summary>
		/// 予約した処理を順に実行します
		/// </summary>
		public void ProcessReserveTask()
		{
			// Swaps in a fresh list first, so tasks pushed while these run wait for the next call
			// and the list being iterated doesn't change.
			List<ReserveTask> tasks = reserveTasks_;
			reserveTasks_ = new List<ReserveTask>();
			foreach (ReserveTask task in tasks)
			{
				task.Execute();
			}
		}

		#endregion

		#region お知らせ

		/// <summary>
		/// 画面下のお知らせ: {種類, 文章, 人, 番号, 引数, アイコン}
		/// </summary>
		public void AddPopupMessage(int type, string text)
		{
			AddPopupMessage(type, text, null, -1, null, 0);
		}

		public void AddPopupMessage(int type, string text, object chara, int id, object arg, int icon)
		{
			// Also shown at once as a toast; the queued entry keeps the id at index 3 for lookup.
			popupMessages_.AddElement(new object[] { type, text, chara, id, arg, icon });
			game.ui.Toast.Add(text);
		}

		public void AddPopupMessage(int type, string text, int id, int arg, int form, int icon)
		{
			// arg and form are packed into a two-element int array in the arg slot.
			AddPopupMessage(type, text, null, id, new int[] { arg, form }, icon);
		}

		/// <summary>
		/// スクリプト付きのお知らせ: 知らせて、スクリプト (品物の受け取りなど) を実行します
		/// </summary>
		public void AddPopupScriptBuffer(int[] script, int type, string text, Character chara, int id, int icon, int option)
		{
			AddPopupMessage(type, text, chara, id, script, icon);
			if (script != null)
			{
				bool cancel;
				// Runs the single line with popup off, wrapped as a one-line script, so GetDelayId
				// finds no owner for it.
				ExecuteScript(script, false, null, null, new int[][] { script }, out cancel);
			}
		}

		public bool ExistPopupMessages(int id)
		{
			for (int i = 0; i < popupMessages_.Size(); i++)
			{
				// The cast requires every queued entry to be an object[] holding a boxed int at
				// index 3.
				if ((int)((object[])popupMessages_.ElementAt(i))[3] == id)
				{
					return true;
				}
			}
			return false;
		}

		public void RemovePopupMessages(int id)
		{
			// Walks backwards so removing an entry doesn't shift entries not yet checked.
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				if ((int)((object[])popupMessages_.ElementAt(i))[3] == id)
				{
					popupMessages_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>
		/// 収支の記録 (kind 0:収入 1:支出, item: REPORTTEXT の番号)
		/// </summary>
		public void AddReport(int kind, int item, long value)
		{
			// item outside 0..REPORT_KINDS-1 is ignored; kind is not range-checked.
			if (item < 0 || item >= REPORT_KINDS)
			{
				return;
			}
			// Added to period 0 of recordReports_.
			recordReports_[0][item][kind] += value;
		}

		#endregion

		#region 資源

		public bool CheckMoney(long cost)
		{
			return save_.lngs[0] >= cost;
		}

		public int GetPoint()
		{
			return save_.ints[POINT_RESEARCH];
		}

		public int AddPoint(int add)
		{
			// The sum is taken in long and clamped, so an add past int.MaxValue stops there
			// instead of wrapping, and results below 0 become 0.
			save_.ints[POINT_RESEARCH] = (int)Clamp((long)save_.ints[POINT_RESEARCH] + add, 0, int.MaxValue);
			return save_.ints[POINT_RESEARCH];
		}

		public int SubPoint(int sub)
		{
			// Floored at 0; the subtraction itself is in int.
			save_.ints[POINT_RESEARCH] = ClampMin(save_.ints[POINT_RESEARCH] - sub, 0);
			return save_.ints[POINT_RESEARCH];
		}

		public bool CheckPoint(int point)
		{
			return GetPoint() >= point;
		}

		public int GetMedal()
		{
			return save_.ints[POINT_MEDAL];
		}

		public bool CheckMedal(int medal)
		{
			return GetMedal() >= medal;
		}

		/// <summary>
		/// GP徽章を足します (reason: 記録用の番号)
		/// </summary>
		public int AddMedal(int add, int reason, int[] args = null)
		{
			// Never below zero, e.g. 3 medals with add -5 leaves 0.
			save_.ints[POINT_MEDAL] = ClampMin(save_.ints[POINT_MEDAL] + add, 0);
			return save_.ints[POINT_MEDAL];
		}

		public int SubMedal(int sub, int reason, int[] args = null)
		{
			save_.ints[POINT_MEDAL] = ClampMin(save_.ints[POINT_MEDAL] - sub, 0);
			return save_.ints[POINT_MEDAL];
		}

		public int GetFuel()
		{
			return save_.ints[POINT_FUEL];
		}

		/// <summary>
		/// レースで出せる最高速度の割合 (%)：燃料が足りなければ足りた割合、半分まで
		/// </summary>
		public int GetFuelSpeedRate(int fuelNeeded)
		{
			// Full speed when no fuel is needed; otherwise fuel as a percentage of the need,
			// bounded to 50..100, e.g. 30 for 80 needed gives 37, raised to 50.
			return fuelNeeded <= 0 ? 100 : Clamp(GetFuel() * 100 / fuelNeeded, 50, 100);
		}

		public int GetFuelMax()
		{
			// Base 100 plus 20 per level of technology 0.
			return 100 + GetStorageBonus(0);
		}

		public int AddFuel(int add)
		{
			// Clamped to 0 and the current maximum, so fuel beyond the tank is dropped.
			save_.ints[POINT_FUEL] = Clamp(save_.ints[POINT_FUEL] + add, 0, GetFuelMax());
			return save_.ints[POINT_FUEL];
		}

		public string GetFuelText(int fuel)
		{
			return fuel + "L";
		}

		public int GetNitro()
		{
			return save_.ints[POINT_NITRO];
		}

		public int GetNitroMax()
		{
			return 10 + GetStorageBonus(1);
		}

		public int AddNitro(int add, bool se)
		{
			// PlaySe(59) plays only when se is set and something was added.
			save_.ints[POINT_NITRO] = Clamp(save_.ints[POINT_NITRO] + add, 0, GetNitroMax());
			if (se && add > 0)
			{
				PlaySe(59);
			}
			return save_.ints[POINT_NITRO];
		}

		public int SubNitro(int sub)
		{
			return AddNitro(-sub, false);
		}

		public int GetGrain()
		{
			return save_.ints[POINT_GRAIN];
		}

		public int GetGrainMax()
		{
			return 50 + GetStorageBonus(2);
		}

		public int AddGrain(int add, bool se)
		{
			save_.ints[POINT_GRAIN] = Clamp(save_.ints[POINT_GRAIN] + add, 0, GetGrainMax());
			if (se && add > 0)
			{
				PlaySe(59);
			}
			return save_.ints[POINT_GRAIN];
		}

		/// <summary>
		/// 研究レベルによる貯蔵量の増分 (0:燃料 1:ナイトロ 2:穀物)
		/// </summary>
		private int GetStorageBonus(int kind)
		{
			// A missing table or entry counts as level 0.
			int level = (technologyData_ != null && kind < technologyData_.Length && technologyData_[kind] != null) ? technologyData_[kind].level_ : 0;
			// Nitro gains 5 per level, fuel and grain 20, e.g. level 3 gives a nitro maximum of 10
			// + 15 = 25.
			return level * (kind == 1 ? 5 : 20);
		}

		/// <summary>
		/// 足りない分を徽章で買う値段 (10 ごとに 1)
		/// </summary>
		public int GetMedalOfFuel(int num)
		{
			// Rounds up per ten with a floor of 1: 25 fuel costs 3 medals and 0 still costs 1.
			return ClampMin((num + 9) / 10, 1);
		}

		public int GetMedalOfNitro(int num)
		{
			return ClampMin(num, 1);
		}

		public int GetMedalOfGrain(int num)
		{
			// Rounds up per five with a floor of 1: 12 grain costs 3.
			return ClampMin((num + 4) / 5, 1);
		}

		public int GetMedalOfMoney(int money)
		{
			// Rounds down per thousand: 2,500 costs 2, anything under 1,000 costs 1.
			return ClampMin(money / 1000, 1);
		}

		public int GetMedalOfPoint(int point)
		{
			return ClampMin(point / 10, 1);
		}

		/// <summary>
		/// kind = 道具の id : 0:資金 1:研究データ 3:燃料 4:ナイトロ 5:穀物
		/// </summary>
		public int GetMedalOfItem(int kind, int amount)
		{
			// Unlisted kinds, including 1 for research data, are priced as points.
			switch (kind)
			{
				case 0: return GetMedalOfMoney(amount);
				case 3: return GetMedalOfFuel(amount);
				case 4: return GetMedalOfNitro(amount);
				case 5: return GetMedalOfGrain(amount);
			}
			return GetMedalOfPoint(amount);
		}

		#endregion

		#region ランク

		public int GetNextRankPoint(int rank)
		{
			// -1 means the current team rank.
			if (rank == -1)
			{
				rank = save_.ints[(int)ISV.TEAM_RANK];
			}
			// Grows triangularly: rank 0 needs 15, rank 1 needs 45, rank 2 needs 90.
			return 15 * (rank + 1) * (rank + 2) / 2;
		}

		public void AddRankPoint(int point)
		{
			// Added without a clamp.
			save_.ints[61] += point;
		}

		/// <summary>
		/// ランクを上げ、ランクアップの画面を出します（ランクボーナスはその画面を閉じるときに実行されます）
		/// </summary>
		public void RankUp(int count)
		{
			form.SubForm f = new form.SubForm(form.SubForm.TYPE_RANKUP);
			// value1_ and value2_ hold the old and new rank as 1-based numbers; no bonus is given
			// here.
			f.value1_ = save_.ints[(int)ISV.TEAM_RANK] + 1;
			for (int i = 0; i < count; i++)
			{
				save_.ints[(int)ISV.TEAM_RANK]++;
			}
			f.value2_ = save_.ints[(int)ISV.TEAM_RANK] + 1;
			Push(f);
		}

		public void ExecuteRankupBonus(bool popup)
		{
			foreach (RankBonusData d in rankBonusData_)
			{
				// Skips bonuses whose state is not STATE_NONE and those for ranks above the
				// current one.
				if (d == null || d.state_ != RankBonusData.STATE_NONE || d.id_ > save_.ints[(int)ISV.TEAM_RANK])
				{
					continue;
				}
				d.Execute(popup);
			}
		}

		public bool StartUpdateRankOrTechnology()
		{
			// save_.ints[54] holds the last rank whose bonuses were processed; a higher current
			// rank means bonuses are pending.
			return save_.ints[(int)ISV.TEAM_RANK] > save_.ints[54];
		}

		public void UpdateRankOrTechnology(bool popup)
		{
			if (save_.ints[(int)ISV.TEAM_RANK] > save_.ints[54])
			{
				// The processed rank is stored before the bonuses run.
				save_.ints[54] = save_.ints[(int)ISV.TEAM_RANK];
				ExecuteRankupBonus(popup);
			}
		}

		#endregion
	}
}
