/*
 * Per-frame update handlers for sub-forms: the race lineup, team creation, garage, clear-point
 * tally, wait timer, news pages and group pickers. Each returns true to stay open or returns the
 * result of Push or Pop. Most use the same pattern: a child form is stored in dialog_ and pushed.
 * On a later frame, while dialog_ is still set, its result_ or dialogId_ is read first and dialog_
 * is cleared; only then is input handled. Parents and children pass values through shared fields
 * such as list1_, page_, arg1_, car_ and qlist1_.
 */
using game;
using java;
using java.lang;
using java.util;
using kairo.unity;
using kairo.unity.form;
using kairo.unity.ui;
using main;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Lineup update. It runs a one-time event, applies results from pickers and confirm
        /// dialogs, drops slots whose car has left the garage, moves the cursor, opens pickers, and
        /// checks the lineup and fuel before DecideRaceEntry.
        /// </summary>
        private bool TYPE_RACE_READY_Update()
        {
            data.EntryData entryData = this.entry_;
            data.CircuitData circuitData = this.circuit_;
            // Event 257 fires only once, guarded by CheckAlreadyEvent. It needs at least two
            // garage cars that are not in development and is passed that count. Returning right
            // after it skips the rest of the frame.
            if (!this.apdat_.CheckAlreadyEvent(257))
            {
                int num = 0;
                for (int i = 0; i < this.apdat_.garage_.Count; i++)
                {
                    if (this.apdat_.garage_[i] != null && !this.apdat_.garage_[i].IsDevelop())
                    {
                        num++;
                    }
                }
                if (num >= 2)
                {
                    this.apdat_.ExecEvent(257, JString.ValueOf(num), null);
                    return true;
                }
            }
            if (this.dialog_ != null)
            {
                // Fuel-shortage confirm: choice 0 tries DecideRaceEntry and closes the form only
                // if that succeeds; otherwise the form stays open.
                if (this.dialog_.dialogId_ == DLGID_LACK_FUEL_RACE)
                {
                    if (this.dialog_.result_ == 0)
                    {
                        if (!this.DecideRaceEntry(false)) return true;
                        return base.Pop();
                    }
                }
                else if (this.dialog_.dialogId_ == DLGID_ITEMSHOP)
                {
                    if (this.dialog_.result_ == 0)
                    {
                        // dialog_ is cleared before the shop is pushed, so the shop's later return
                        // is not read as one of this form's dialogs.
                        this.dialog_ = null;
                        SubForm subForm = new SubForm(TYPE_ITEM_SHOP);
                        subForm.arg1_ = 1;
                        return base.Push(subForm);
                    }
                }
                else
                {
                    int num2 = this.list1_[1] / 2;
                    if (this.dialog_.type_ == TYPE_RACE_MACHINE)
                    {
                        // Car picker result. -99 (sent by the garage form's clear command) empties
                        // the slot. Any other non-cancel value is a garage index, turned into a
                        // car id. save_.ints[TYPE_PAWN_SHOP + row] records 1 for a cleared slot
                        // and 0 for a filled one.
                        if (this.dialog_.result_ == -99)
                        {
                            this.qlist1_[this.dialog_.arg1_][1] = -1;
                            this.apdat_.save_.ints[TYPE_PAWN_SHOP + this.dialog_.arg1_] = 1;
                        }
                        else if (this.dialog_.result_ != -1)
                        {
                            this.qlist1_[this.dialog_.arg1_][1] = this.apdat_.garage_[this.dialog_.result_].id_;
                            this.apdat_.save_.ints[TYPE_PAWN_SHOP + this.dialog_.arg1_] = 0;
                        }
                    }
                    else if (this.dialog_.type_ == TYPE_RACE_GROUP)
                    {
                        // The group picker returns a group index, stored in slot 0 of the row
                        // given by arg1_.
                        if (this.dialog_.result_ != -1)
                        {
                            this.qlist1_[this.dialog_.arg1_][0] = this.dialog_.result_;
                        }
                    }
                    else if (this.dialog_.result_ == 0)
                    {
                        if (this.type_ == TYPE_RACE_READY_RETRY)
                        {
                            return this.Pop(0);
                        }
                        if (entryData.type_ == 1)
                        {
                            this.apdat_.ExecEvent(TYPE_EVOLUTION_SELECT, LT(entryData.GetName(false)), null);
                        }
                        else
                        {
                            this.apdat_.ExecEvent(TYPE_USE_TOOL, LT(entryData.GetName(false)), null);
                        }
                        entryData.Retire();
                        this.apdat_.save_.ints[TYPE_MATCHRACE_ENTRY] = 1;
                        return base.Pop();
                    }
                }
                // Every handled result clears dialog_ so it is applied only once. The branches
                // above that push or pop return before this point.
                this.dialog_ = null;
            }
            // Clears car ids that SearchGarage can no longer find, for example after a car was
            // sold elsewhere.
            for (int j = 0; j < this.qlist1_.Length; j++)
            {
                if (this.qlist1_[j][1] != -1 && this.apdat_.SearchGarage(this.qlist1_[j][1]) == null)
                {
                    this.qlist1_[j][1] = -1;
                }
            }
            int num3 = this.list1_[1];
            // The cursor runs from 0 to Length*2 and wraps, with the last value being the start
            // command. With two rows the modulus is 5, so pressing up from 0 gives 4.
            int num4 = this.qlist1_.Length * 2 + 1;
            if (this.canvas_.CheckKeyRepeat(KEY_UP))
            {
                this.list1_[1] = (this.list1_[1] - 1 + num4) % num4;
            }
            else if (this.canvas_.CheckKeyRepeat(KEY_DOWN))
            {
                this.list1_[1] = (this.list1_[1] + 1 + num4) % num4;
            }
            // Moving onto the command row sets list1_[0] to 1, and moving back onto a slot sets it
            // to 0.
            if (num3 != this.list1_[1])
            {
                if (num3 < this.qlist1_.Length * 2 && this.list1_[1] == this.qlist1_.Length * 2)
                {
                    this.list1_[0] = 1;
                }
                if (this.list1_[1] < this.qlist1_.Length * 2 && num3 == this.qlist1_.Length * 2)
                {
                    this.list1_[0] = 0;
                }
            }
            // In slot rows, left/right wraps over 2 columns. On the command row the modulus is 1,
            // so any left/right press resets the column to 0.
            int num5 = 1;
            if (this.list1_[1] < this.qlist1_.Length * 2)
            {
                num5 = 2;
            }
            if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
            {
                this.list1_[0] = (this.list1_[0] - 1 + num5) % num5;
            }
            else if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
            {
                this.list1_[0] = (this.list1_[0] + 1 + num5) % num5;
            }
            // num6 holds the row whose car picker should open, or -1; the picker is opened after
            // the input checks.
            int num6 = -1;
            if (this.canvas_.CheckKeyPulse(KEY_SELECT))
            {
                int num7 = this.list1_[0];
                int num8 = this.list1_[1];
                if (num8 < this.qlist1_.Length * 2)
                {
                    // Cursor to row and slot: cursor 3 is row 1, slot 1. Slot 1 defers to the car
                    // picker; slot 0 builds the driver list here.
                    int num9 = num8 / 2;
                    int num10 = num8 % 2;
                    int[] array = this.qlist1_[num9];
                    if (num10 == 1)
                    {
                        num6 = num9;
                    }
                    else
                    {
                        int num11 = 0;
                        Vector vector = new Vector();
                        for (int j = 0; j < this.apdat_.groups_.Length; j++)
                        {
                            game.Group group = this.apdat_.groups_[j];
                            if (group != null)
                            {
                                if (group.driver_ != -1)
                                {
                                    // Only groups with a driver are listed. With two or more rows,
                                    // the group already set in row (row+1)%2 is left out so one
                                    // group cannot fill both rows. num11 ends at the list position
                                    // of the row's current group, so the picker opens on it.
                                    if (!(this.qlist1_.Length >= 2 ? (this.qlist1_[(num9 + 1) % 2][num10] == j) : false))
                                    {
                                        vector.AddElement(new JInteger(j));
                                        if (this.qlist1_[num9][num10] == j)
                                        {
                                            num11 = vector.Size() - 1;
                                        }
                                    }
                                }
                            }
                        }
                        if (vector.Size() == 0)
                        {
                            return base.Push(MakeDialog("没有车手。"));
                        }
                        // The picker gets the group indexes, the starting page, the row in arg1_,
                        // and the row's current car for display.
                        this.dialog_ = new SubForm(TYPE_RACE_GROUP);
                        this.dialog_.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
                        this.dialog_.page_ = num11;
                        this.dialog_.arg1_ = num9;
                        this.dialog_.entry_ = this.entry_;
                        this.dialog_.car_ = this.apdat_.SearchGarage(array[1]);
                        this.dialog_.team_ = this.team_;
                        return base.Push(this.dialog_);
                    }
                }
                else
                {
                    // Start pressed. Bit 1 marks a row with a driver but no car, and bit 2 a row
                    // with a car but no driver. car and group2 take the first complete row.
                    int num12 = 0;
                    game.Car car = null;
                    game.Car car2 = null;
                    game.Group group2 = null;
                    game.Group group3 = null;
                    for (int k = 0; k < this.qlist1_.Length; k++)
                    {
                        int num13 = this.qlist1_[k][0];
                        int num14 = this.qlist1_[k][1];
                        if (num14 == -1 && num13 != -1)
                        {
                            num12 |= 1;
                        }
                        if (num14 != -1 && num13 == -1)
                        {
                            num12 |= 2;
                        }
                        if (num14 != -1 && num13 != -1)
                        {
                            if (car == null)
                            {
                                car = this.apdat_.SearchGarage(num14);
                                group2 = this.apdat_.groups_[num13];
                            }
                            else
                            {
                                car2 = this.apdat_.SearchGarage(num14);
                                group3 = this.apdat_.groups_[num13];
                            }
                        }
                    }
                    // With no complete row, a value of exactly 1 or 2 picks the specific
                    // missing-car or missing-driver message. A value of 0 or 3 gets the general
                    // one.
                    if (car == null)
                    {
                        if (num12 == 1)
                        {
                            return base.Push(MakeDialog("没有设定\n能够出场比赛的赛车。"));
                        }
                        if (num12 == 2)
                        {
                            return base.Push(MakeDialog("没有设定\n能够出场比赛的赛手。"));
                        }
                        return base.Push(MakeDialog("请设定能出场比赛的\n赛车与赛手。"));
                    }
                    // Event 444 fires only once, when the first complete car's spec for this road
                    // (22 + road index) is below 100. It is passed the circuit name, road name and
                    // car name, and returning here delays the start to a later frame.
                    if (!this.apdat_.CheckAlreadyEvent(444) && car.GetSpeck(22 + entryData.GetRoad(-1), true, true) < 100)
                    {
                        this.apdat_.ExecEvent(444, entryData.GetCircuit(-1).name_ + "\t" + main.AppData.ROADNAMES[entryData.GetRoad(-1)] + "\t" + car.name_, null);
                        return true;
                    }
                    int entryFuelCost = this.GetEntryFuelCost();
                    // Zero fuel blocks entry with a message carrying the cost. Fuel that is short
                    // but above zero asks for confirmation, which the fuel-shortage handler above
                    // reads. Enough fuel enters directly.
                    if (this.apdat_.GetFuel() < entryFuelCost)
                    {
                        if (this.apdat_.GetFuel() <= 0)
                        {
                            return this.Push("没有燃料。", 3, entryFuelCost);
                        }
                        this.dialog_ = MakeDialog("由于燃料不足，\n最高速度会降低。", "参赛\t返回", 1);
                        this.dialog_.dialogId_ = DLGID_LACK_FUEL_RACE;
                        return base.Push(this.dialog_);
                    }
                    else
                    {
                        if (!this.DecideRaceEntry(false)) return true;
                        return base.Pop();
                    }
                }
            }
            else
            {
                // Key.SELECT, a different check from KEY_SELECT, opens the fuel purchase flow. One
                // of four events fires first, picked by lineup type and by whether fuel is empty.
                // The yes/no dialog is tagged DLGID_ITEMSHOP for the handler above.
                if (this.canvas_.CheckKeyPulse(Key.SELECT))
                {
                    if (this.type_ == TYPE_RACE_READY || this.type_ == TYPE_RACE_READY_RETRY)
                    {
                        if (this.apdat_.GetFuel() <= 0)
                        {
                            this.apdat_.ExecEvent(318, null, null);
                        }
                        else
                        {
                            this.apdat_.ExecEvent(316, null, null);
                        }
                    }
                    else if (this.apdat_.GetFuel() <= 0)
                    {
                        this.apdat_.ExecEvent(319, null, null);
                    }
                    else
                    {
                        this.apdat_.ExecEvent(317, null, null);
                    }
                    this.dialog_ = MakeDialog("要去购买燃料吗？", "是\t否");
                    this.dialog_.dialogId_ = DLGID_ITEMSHOP;
                    return base.Push(this.dialog_);
                }
                if (this.canvas_.CheckKeyPulse(Key.PLUS))
                {
                    // PLUS opens the car picker for the row in select2_.
                    num6 = this.select2_;
                }
                else
                {
                    // Soft labels: 17 opens circuit info, 18 asks to withdraw (worded for a series
                    // or a single race), and 3 closes the form.
                    if (this.apdat_.IsPushSoftLabel(17))
                    {
                        SubForm subForm2 = new SubForm(TYPE_CIRCUIT_INFO);
                        subForm2.entry_ = entryData;
                        subForm2.circuit_ = this.circuit_;
                        return base.Push(subForm2);
                    }
                    if (this.apdat_.IsPushSoftLabel(18))
                    {
                        if (this.entry_.type_ == 1)
                        {
                            this.dialog_ = MakeDialog(LT("现在还在<0>的中途，\n要中止参加吗？", this.entry_.GetName(false)), "是\t否", 1);
                        }
                        else
                        {
                            this.dialog_ = MakeDialog(LT("要放弃\n参加<0>吗？", circuitData.name_), "是\t否", 1);
                        }
                        return base.Push(this.dialog_);
                    }
                    if (this.apdat_.IsPushSoftLabel(3)) return base.Pop();
                }
            }
            // Car picker list. It holds garage indexes of cars that pass CanEntry(null), leaving
            // out the car set in the other row. num15 ends at the position of the row's current
            // car.
            if (num6 != -1)
            {
                int num15 = 0;
                Vector vector2 = new Vector();
                for (int l = 0; l < this.apdat_.garage_.Count; l++)
                {
                    game.Car car3 = this.apdat_.garage_[l];
                    if (car3 != null)
                    {
                        if (!(this.qlist1_.Length >= 2 ? (this.qlist1_[(num6 + 1) % 2][1] == car3.id_) : false))
                        {
                            if (car3.CanEntry(null))
                            {
                                vector2.AddElement(new JInteger(l));
                                if (this.qlist1_[num6][1] == car3.id_)
                                {
                                    num15 = vector2.Size() - 1;
                                }
                            }
                        }
                    }
                }
                if (vector2.Size() == 0)
                {
                    return base.Push(MakeDialog("没有能参赛的赛车。"));
                }
                int num16 = this.qlist1_[num6][0];
                this.dialog_ = new SubForm(TYPE_RACE_MACHINE);
                this.dialog_.list1_ = this.apdat_.IntegerVectorToIntAry(vector2);
                this.dialog_.page_ = num15;
                // arg1_ is assigned twice, and the value that remains is the row index num6. The
                // car result handler above uses it to index qlist1_.
                this.dialog_.arg1_ = ((this.type_ == TYPE_RACE_READY || this.type_ == TYPE_RACE_READY_RETRY) ? this.entry_.nextCircuit_ : -1);
                this.dialog_.entry_ = this.entry_;
                this.dialog_.circuit_ = this.circuit_;
                this.dialog_.car_ = this.apdat_.SearchGarage(this.qlist1_[num6][1]);
                this.dialog_.arg1_ = num6;
                this.dialog_.group_ = ((num16 == -1) ? null : this.apdat_.groups_[num16]);
                this.dialog_.team_ = this.team_;
                return base.Push(this.dialog_);
            }
            return true;
        }

        /// <summary>
        /// Team creation update. Mode 0 has three items: name, colour and continue. Mode 1 has
        /// four: gender, face, career and start. Results from the head and colour pickers are
        /// applied first.
        /// </summary>
        private bool TYPE_MAKE_TEAM_Update()
        {
            if (this.dialog_ != null)
            {
                if (this.dialog_.type_ == TYPE_HEAD_SELECT)
                {
                    if (this.dialog_.result_ != -1)
                    {
                        this.list2_[this.owner_.gender_] = this.dialog_.result_;
                    }
                }
                else if (this.dialog_.type_ == TYPE_CAR_COLOR_SELECT && this.dialog_.result_ != -1)
                {
                    this.value1_ = this.dialog_.result_;
                }
                this.dialog_ = null;
            }
            // frame_ cycles through 0 to 19 for animation timing.
            this.frame_ = (this.frame_ + 1) % 20;
            if (this.mode_ == 0)
            {
                int num = 0;
                int num2 = 1;
                int num3 = 2;
                int num4 = 3;
                if (this.canvas_.CheckKeyRepeat(KEY_UP))
                {
                    // Wraps over the three mode-0 items, so pressing up from 0 gives 2.
                    this.select_ = (this.select_ - 1 + num4) % num4;
                }
                if (this.canvas_.CheckKeyRepeat(KEY_DOWN))
                {
                    this.select_ = (this.select_ + 1 + num4) % num4;
                }
                if (this.select_ == num2)
                {
                    if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
                    {
                        // On the colour item, left/right cycles value1_ through ary1_. The same
                        // index picks the preview car and the colour name.
                        this.value1_ = (this.value1_ - 1 + this.ary1_.Size()) % this.ary1_.Size();
                    }
                    if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
                    {
                        this.value1_ = (this.value1_ + 1 + this.ary1_.Size()) % this.ary1_.Size();
                    }
                }
                if (this.canvas_.CheckKeyPulse(KEY_SELECT))
                {
                    if (this.select_ == num)
                    {
                        // The input panel reports back through the callback, which keeps the old
                        // name when it receives null. The form returns at once, so text_ changes
                        // on a later callback rather than in this frame.
                        new system.panel.InputPanel("队伍的名字", this.text_, 12, 0, "队伍的名字").Show(this.canvas_, delegate (string name)
                        {
                            if (name != null)
                            {
                                this.text_ = name;
                            }
                        });
                        return true;
                    }
                    if (this.select_ == num2)
                    {
                        Human human = (Human)this.ary1_.ElementAt(this.value1_);
                        this.dialog_ = new SubForm(TYPE_CAR_COLOR_SELECT);
                        this.dialog_.car_ = new game.Car(-1, -1, human.GetCarData().id_);
                        this.dialog_.select_ = this.value1_;
                        return base.Push(this.dialog_);
                    }
                    if (this.select_ == num3)
                    {
                        // Continue needs a name that is not blank after Trim; a blank name reopens
                        // the input instead.
                        if (this.text_.Trim().Length == 0)
                        {
                            new system.panel.InputPanel("队伍的名字", this.text_, 12, 0, "队伍的名字").Show(this.canvas_, delegate (string name)
                            {
                                if (name != null)
                                {
                                    this.text_ = name;
                                }
                            });
                            return true;
                        }
                        // Moves to owner setup. text_ is kept, so going back shows the name again.
                        this.mode_ = 1;
                        this.select_ = 0;
                        return true;
                    }
                }
                else if (this.apdat_.IsPushSoftLabel(3))
                {
                    return base.Pop();
                }
            }
            else if (this.mode_ == 1)
            {
                int num5 = 0;
                int num6 = 1;
                int num7 = 2;
                int num8 = 3;
                int num9 = 4;
                if (this.canvas_.CheckKeyRepeat(KEY_UP))
                {
                    this.select_ = (this.select_ - 1 + num9) % num9;
                }
                if (this.canvas_.CheckKeyRepeat(KEY_DOWN))
                {
                    this.select_ = (this.select_ + 1 + num9) % num9;
                }
                // On the career item, left/right cycles owner_.career_ through careerData_ with
                // wraparound.
                if (this.select_ == num7)
                {
                    if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
                    {
                        this.owner_.career_ = (this.owner_.career_ - 1 + this.apdat_.careerData_.Length) % this.apdat_.careerData_.Length;
                    }
                    if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
                    {
                        this.owner_.career_ = (this.owner_.career_ + 1 + this.apdat_.careerData_.Length) % this.apdat_.careerData_.Length;
                    }
                }
                if (this.canvas_.CheckKeyPulse(KEY_SELECT))
                {
                    if (this.select_ == num6)
                    {
                        // The face picker gets the head ids for the current gender and starts on
                        // that gender's stored choice.
                        this.dialog_ = new SubForm(TYPE_HEAD_SELECT);
                        this.dialog_.list1_ = SubForm.OWNER_HEADS[this.owner_.gender_];
                        this.dialog_.select_ = this.list2_[this.owner_.gender_];
                        this.dialog_.owner_ = this.owner_;
                        return base.Push(this.dialog_);
                    }
                    if (this.select_ == num8)
                    {
                        // Fixes the head from gender and face before team registration starts on
                        // its thread.
                        this.owner_.head_ = SubForm.OWNER_HEADS[this.owner_.gender_][this.list2_[this.owner_.gender_]];
                        this.ThreadStart(THMODE_TEAM_REGIST, null);
                        return true;
                    }
                    if (this.select_ == num5)
                    {
                        // Flips gender between 0 and 1. The face stored for each gender in list2_
                        // is kept.
                        this.owner_.gender_ = (this.owner_.gender_ + 1 + 2) % 2;
                        return true;
                    }
                }
                else if (this.apdat_.IsPushSoftLabel(3))
                {
                    // Back from owner setup returns to mode 0 at the first item.
                    this.mode_ = 0;
                    this.select_ = 0;
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Garage update. list1_ holds garage indexes and page_ the one shown. The same form also
        /// serves as the race car picker (TYPE_RACE_MACHINE) and returns a garage index or -99.
        /// </summary>
        private bool TYPE_GARAGE_Update()
        {
            game.Car car = null;
            // Bounds check, because a result handler below may remove cars before the list is
            // rebuilt.
            if (this.list1_[this.page_] < this.apdat_.garage_.Count)
            {
                car = this.apdat_.garage_[this.list1_[this.page_]];
            }
            if (this.dialog_ != null)
            {
                SubForm subForm = this.dialog_;
                // The finally block clears dialog_ on every exit path, including returns, but only
                // if it still holds the child that was read. This keeps a result from being
                // applied twice.
                try
                {
                    // Analysis group chosen: the car goes to state 4 and is handed to the group as
                    // mechanic work. The TYPE_BUILD_LIST counter fires 460, 461 and 462 on its
                    // first three uses (counter 0, 1, 2) and stamps the time. After that, event
                    // 469 fires when the first three calendar fields differ from the stamped time,
                    // at most once per change.
                    if (this.dialog_.type_ == TYPE_ANALYSIS_GROUP)
                    {
                        if (this.dialog_.result_ != -1)
                        {
                            game.Group group = this.apdat_.groups_[this.dialog_.result_];
                            car.ChangeState(4);
                            group.SetMechanicWork(6, 0, true);
                            group.SetCar(car);
                            this.apdat_.ResetRoomObjects(group.id_);
                            this.apdat_.save_.ints[8] = group.GetMainTalkChara();
                            this.apdat_.ExecEvent(352, car.name_, null);
                            if (this.apdat_.save_.ints[TYPE_BUILD_LIST] < 3)
                            {
                                if (this.apdat_.save_.ints[TYPE_BUILD_LIST] == 0)
                                {
                                    this.apdat_.ExecEvent(460, null, null);
                                }
                                else if (this.apdat_.save_.ints[TYPE_BUILD_LIST] == 2)
                                {
                                    this.apdat_.ExecEvent(462, null, null);
                                }
                                else
                                {
                                    this.apdat_.ExecEvent(461, null, null);
                                }
                                this.apdat_.save_.ints[TYPE_BUILD_LIST]++;
                                this.apdat_.save_.lngs[22] = AppData.GetTimeMillis();
                            }
                            else
                            {
                                int[] array = main.Util.ArrayCopy(this.apdat_.GetCalendar(apdat_.save_.lngs[22], false));
                                int[] array2 = main.Util.ArrayCopy(this.apdat_.GetCalendar(null, false));
                                if (array[0] != array2[0] || array[1] != array2[1] || array[2] != array2[2])
                                {
                                    this.apdat_.ExecEvent(469, null, null);
                                    this.apdat_.save_.lngs[22] = AppData.GetTimeMillis();
                                }
                            }
                            this.apdat_.EndEvent(219);
                            return base.Pop();
                        }
                    }
                    else if (this.dialog_.type_ == TYPE_NITRO_CHARGE)
                    {
                        // The nitro result is a signed amount. A positive amount moves nitro from
                        // stock into the car; a negative one returns -num to stock. The old car
                        // amount is kept in value2_.
                        if (this.dialog_.result_ != 0)
                        {
                            int num = this.dialog_.result_;
                            this.value1_ = 1;
                            this.value2_ = car.nitro_;
                            car.nitro_ += num;
                            if (num > 0)
                            {
                                this.apdat_.SubNitro(num);
                                game.ui.Toast.Add("补充了硝化氮气。", Graphics.GetColorOfRGB(0, 255, 255));
                                this.apdat_.PlaySe(TYPE_SCRAP);
                            }
                            else
                            {
                                this.apdat_.AddNitro(-num, true);
                                game.ui.Toast.Add("回收了硝化氮气。", Graphics.GetColorOfRGB(0, 255, 255));
                                this.apdat_.PlaySe(TYPE_LEVELUP_MACHINE_PARTS);
                            }
                        }
                    }
                    else if (this.dialog_.type_ == TYPE_COMPOSE_MATERIAL)
                    {
                        // After composing, a non-cancel result closes with 1. On cancel, the
                        // snapshot of listed cars kept in object_ is filtered to cars still in the
                        // garage, going backwards so RemoveAt doesn't skip entries. It is then
                        // turned back into garage indexes, with page_ kept on the composed car.
                        if (this.dialog_.result_ != -1)
                        {
                            return this.Pop(1);
                        }
                        this.dialog_.car_.UpdateEquipDurabilityRecord();
                        List<game.Car> list = (List<game.Car>)this.object_;
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            if (!this.apdat_.garage_.Contains(list[i]))
                            {
                                list.RemoveAt(i);
                            }
                        }
                        this.list1_ = new int[list.Count];
                        for (int j = 0; j < list.Count; j++)
                        {
                            this.list1_[j] = this.apdat_.garage_.IndexOf(list[j]);
                            if (list[j] == this.dialog_.car_)
                            {
                                this.page_ = j;
                            }
                        }
                        this.object_ = null;
                    }
                    else if (this.dialog_.type_ == TYPE_EQUIP_PARTS)
                    {
                        if (this.dialog_.result_ != -1)
                        {
                            return this.Pop(1);
                        }
                    }
                    else if (this.dialog_.dialogId_ == DLGID_TIMESKIP)
                    {
                        if (this.dialog_.result_ == 0)
                        {
                            // Whether the car was in state 4 is read before the skip runs. Only
                            // then is it dropped from the list, with page_ clamped; the form
                            // closes if the list is empty.
                            bool flag = car.state_ == 4;
                            this.GroupWorkDecideSkip(this.apdat_.groups_[this.apdat_.GetWorkCarGroup(car)]);
                            if (flag)
                            {
                                this.list1_ = this.RemoveGarageList(this.list1_, this.page_);
                                this.page_ = main.AppData.ClampMax(this.page_, this.list1_.Length - 1);
                                if (this.list1_.Length == 0)
                                {
                                    return base.Pop();
                                }
                            }
                            return true;
                        }
                    }
                    else if (this.dialog_.dialogId_ == DLGID_CANCEL)
                    {
                        if (this.dialog_.result_ == 0)
                        {
                            int num2 = -1;
                            // Only cars in state 4 or 6 are looked up as group work to cancel.
                            if (car.state_ == 4 || car.state_ == 6)
                            {
                                num2 = this.apdat_.GetWorkCarGroup(car);
                            }
                            if (num2 != -1)
                            {
                                this.GroupWorkDecideCancel(this.apdat_.groups_[num2]);
                            }
                            return true;
                        }
                    }
                    else if (this.dialog_.result_ == 0)
                    {
                        if (this.dialog_.dialogId_ == DLGID_SALE)
                        {
                            // Sale: the report and money are recorded, parts removed, and the car
                            // taken from the garage. Then list1_ is rebuilt and page_ clamped, and
                            // the form closes when no cars remain.
                            int salePrice = car.GetSalePrice();
                            this.apdat_.AddReport(0, 5, salePrice);
                            this.apdat_.AddMoney(salePrice, true);
                            car.RemoveAllParts();
                            this.apdat_.ExecEvent(TYPE_TECH_UPGRADE, LT(car.name_) + "\t" + YEN(salePrice), null);
                            this.apdat_.RemoveGarageCar(this.list1_[this.page_]);
                            this.list1_ = this.RemoveGarageList(this.list1_, this.page_);
                            this.page_ = main.AppData.ClampMax(this.page_, this.list1_.Length - 1);
                            if (this.list1_.Length == 0)
                            {
                                return base.Pop();
                            }
                        }
                        else if (this.dialog_.dialogId_ != DLGID_PAINT)
                        {
                            if (this.dialog_.dialogId_ == DLGID_REPAIR)
                            {
                                // Repair costs medals for a state-5 car and points otherwise. It
                                // resets durability to spec 0, sets state 0 and autosaves. Other
                                // choice-0 dialogs close the form, except DLGID_PAINT.
                                if (car.state_ == 5)
                                {
                                    this.apdat_.SubMedal(car.GetRepairCoin(), 4, new int[0]);
                                }
                                else
                                {
                                    this.apdat_.SubPoint(car.GetRepairPoint());
                                }
                                car.durability_ = car.GetSpeck(0, true, true);
                                car.ChangeState(0);
                                car.UpdateEquipDurabilityRecord();
                                this.apdat_.AutoSave();
                                this.apdat_.ExecEvent(309, car.name_, null);
                                return true;
                            }
                            return base.Pop();
                        }
                        return true;
                    }
                }
                finally
                {
                    if (this.dialog_ == subForm)
                    {
                        this.dialog_ = null;
                    }
                }
            }
            // Left/right paging wraps, and value1_ is reset whenever the page changes.
            int num3 = this.page_;
            if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
            {
                this.page_ = (this.page_ - 1 + this.list1_.Length) % this.list1_.Length;
            }
            else if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
            {
                this.page_ = (this.page_ + 1 + this.list1_.Length) % this.list1_.Length;
            }
            if (num3 != this.page_)
            {
                this.value1_ = 0;
            }
            car = this.apdat_.garage_[this.list1_[this.page_]];
            // As a race picker, command slot 0 becomes 7 (clear, returns -99) when the shown car
            // is the slot's current car, and 5 (choose, returns its garage index) otherwise.
            if (this.type_ == TYPE_RACE_MACHINE)
            {
                if (this.car_ == car)
                {
                    this.commands_[0] = 7;
                }
                else
                {
                    this.commands_[0] = 5;
                }
            }
            game.ui.SwipeBox.SwipeItem[] items = this.swipeBox_.GetItems();
            for (int k = 0; k < items.Length; k++)
            {
                bool b = default(bool);
                // A swipe item is enabled when GetCommandInfo returns a positive value for the
                // command in its position.
                items[k].Enable = (this.GetCommandInfo(car, this.commands_[items[k].Index], out b) > 0);
            }
            if (this.swipeBox_.GetDecide() != -1)
            {
                // The finally block cancels the swipe decision so the same command is not run
                // again next frame.
                try
                {
                    int decide = this.swipeBox_.GetDecide();
                    if (items[decide].Enable)
                    {
                        int num4 = this.commands_[decide];
                        if (num4 == 0)
                        {
                            this.dialog_ = new SubForm(TYPE_NITRO_CHARGE);
                            this.dialog_.car_ = car;
                            return base.Push(this.dialog_);
                        }
                        // Repair checks the cost before asking: GP medals for a state-5 car,
                        // points otherwise. If the balance is short it shows a message with the
                        // amount instead of the confirm.
                        if (num4 == 1)
                        {
                            if (car.state_ == 5)
                            {
                                int repairCoin = car.GetRepairCoin();
                                if (!this.apdat_.CheckMedal(repairCoin))
                                {
                                    return this.Push("GP徽章不足。", 2, repairCoin);
                                }
                                this.dialog_ = MakeDialog("使用" + ("<co=60,100,200>" + repairCoin + "枚</co>") + "GP徽章\n进行复活。", "是\t否");
                            }
                            else
                            {
                                int repairPoint = car.GetRepairPoint();
                                if (!this.apdat_.CheckPoint(repairPoint))
                                {
                                    return this.Push("<pic=pt>研究数据不足。", 1, repairPoint);
                                }
                                this.dialog_ = MakeDialog("<pic=pt>使用研究数据" + ("<co=60,100,200>" + repairPoint + "P</co>") + "\n回复耐久度。", "是\t否");
                            }
                            this.dialog_.dialogId_ = DLGID_REPAIR;
                            return base.Push(this.dialog_);
                        }
                        if (num4 == 2)
                        {
                            // Keeps the cars now listed in object_, so the list can be rebuilt by
                            // identity after composing changes garage indexes.
                            List<game.Car> list2 = new List<game.Car>();
                            for (int l = 0; l < this.list1_.Length; l++)
                            {
                                list2.Add(this.apdat_.garage_[this.list1_[l]]);
                            }
                            this.object_ = list2;
                            this.dialog_ = new SubForm(TYPE_COMPOSE_MATERIAL);
                            this.dialog_.car_ = car;
                            return base.Push(this.dialog_);
                        }
                        if (num4 == 3)
                        {
                            this.apdat_.ClearTouchGuide(18);
                            // Analysis is refused once the store holds 500 kits. Event 350 fires
                            // the first time and 353 after that.
                            if (this.store_.kits_.Count >= 500)
                            {
                                return this.Push("无法保管更多的零件。");
                            }
                            if (!this.apdat_.CheckAlreadyEvent(350))
                            {
                                this.apdat_.ExecEvent(350, LT(car.name_), null);
                            }
                            else
                            {
                                this.apdat_.ExecEvent(353, LT(car.name_), null);
                            }
                            this.dialog_ = new SubForm(TYPE_ANALYSIS_GROUP);
                            this.dialog_.car_ = car;
                            return base.Push(this.dialog_);
                        }
                        if (num4 == 4)
                        {
                            this.dialog_ = MakeDialog(LT("将<0>分解为零件。", LT(car.name_)), "是\t否");
                            this.dialog_.dialogId_ = DLGID_KIT;
                            return base.Push(this.dialog_);
                        }
                        if (num4 == 5)
                        {
                            return this.Pop(this.list1_[this.page_]);
                        }
                        if (num4 == 8)
                        {
                            // A locked car cannot be sold. The confirm wording depends on whether
                            // any parts are fitted, because they are moved to storage first.
                            if (car.lock_)
                            {
                                return true;
                            }
                            int num5 = 0;
                            for (int m = 0; m < car.parts_.Length; m++)
                            {
                                if (car.parts_[m] != null)
                                {
                                    num5++;
                                }
                            }
                            if (num5 > 0)
                            {
                                this.dialog_ = MakeDialog(LT("确定要将部件放回仓库中，\n在<1>中进行出售吗？", LT(car.name_) + "\t" + YEN(car.GetSalePrice())), "是\t否");
                            }
                            else
                            {
                                this.dialog_ = MakeDialog(LT("要将<0>在\n<1>中进行出售吗？", LT(car.name_) + "\t" + YEN(car.GetSalePrice())), "是\t否");
                            }
                            this.dialog_.dialogId_ = DLGID_SALE;
                            return base.Push(this.dialog_);
                        }
                        if (num4 == 7)
                        {
                            return this.Pop(-99);
                        }
                    }
                }
                finally
                {
                    this.swipeBox_.CancelDecide();
                }
            }
            // PLUS renames the shown car through an input panel; a null callback value leaves the
            // name unchanged.
            if (this.canvas_.CheckKeyPulse(Key.PLUS) && car != null)
            {
                new system.panel.InputPanel("赛车的名字", car.name_, 12, 0, "赛车的名字").Show(this.canvas_, delegate (string name)
                {
                    if (name != null)
                    {
                        car.name_ = name;
                    }
                });
            }
            else
            {
                if (this.canvas_.CheckKeyPulse(KEY_SELECT))
                {
                    // KEY_SELECT acts only on a car that a group is working on: value3_ 0 asks to
                    // skip the work and 1 asks to cancel it.
                    int workCarGroup = this.apdat_.GetWorkCarGroup(car);
                    if (workCarGroup != -1)
                    {
                        game.Group op = this.apdat_.groups_[workCarGroup];
                        if (this.value3_ == 0)
                        {
                            return this.GroupWorkSelectSkip(op);
                        }
                        if (this.value3_ == 1)
                        {
                            return this.GroupWorkSelectCancel(op);
                        }
                    }
                }
                else
                {
                    if (this.canvas_.CheckKeyPulse(Key.SELECT))
                    {
                        // Key.SELECT opens the part picker for slot select2_. An empty slot with
                        // no possible part shows a toast instead.
                        Parts parts = car.parts_[this.select2_];
                        if (parts == null && !car.IsPartsChangePossible(this.select2_))
                        {
                            game.ui.Toast.Add("没有能装备在那里的部件。");
                            return true;
                        }
                        this.dialog_ = new SubForm(TYPE_EQUIP_PARTS);
                        this.dialog_.car_ = car;
                        this.dialog_.parts_ = parts;
                        this.dialog_.arg1_ = this.select2_;
                        return base.Push(this.dialog_);
                    }
                    if (this.apdat_.IsPushSoftLabel(3))
                    {
                        return base.Pop();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Animates the clear points. For each item below POINT_PAGE[page_], edEffectPoints_ rises
        /// by POINT_ADD per frame up to edPoints_, and a select press fills it at once. With target
        /// 25 and step 10 it goes 10, 20, 25, then moves to the next item. After the page's items,
        /// select advances the page.
        /// </summary>
        private bool TYPE_CLEARPOINT_Update()
        {
            if (this.select_ < POINT_PAGE[this.page_])
            {
                this.edEffectPoints_[this.select_] = AppData.ClampMax(this.edEffectPoints_[this.select_] + POINT_ADD[this.select_], this.edPoints_[this.select_]);
                if (this.edEffectPoints_[this.select_] >= this.edPoints_[this.select_] || this.canvas_.CheckKeyPulse(KEY_SELECT))
                {
                    this.edEffectPoints_[this.select_] = this.edPoints_[this.select_];
                    this.select_++;
                    return true;
                }
            }
            else if (this.canvas_.CheckKeyPulse(KEY_SELECT))
            {
                this.page_++;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Countdown: value1_ is the number of frames left, and the form closes when it reaches 0
        /// or below.
        /// </summary>
        private bool TYPE_WAIT_Update()
        {
            this.value1_--;
            if (this.value1_ <= 0)
            {
                return base.Pop();
            }
            return true;
        }

        /// <summary>
        /// Left/right wraps through pagesNum_ pages. Select, or key state 64 when DEBUG_CMD is set,
        /// goes to the next page and closes after the last. Closing by that route or by soft label
        /// 3 adds one to the TYPE_LOGIN_NEWS save counter.
        /// </summary>
        private bool TYPE_NEWS_Update()
        {
            this.frame_ = (this.frame_ + 1) % 20;
            bool flag = false;
            if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
            {
                this.page_ = (this.page_ - 1 + this.pagesNum_) % this.pagesNum_;
            }
            if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
            {
                this.page_ = (this.page_ + 1 + this.pagesNum_) % this.pagesNum_;
            }
            if (this.canvas_.CheckKeyPulse(KEY_SELECT) || (kairo.common.cfg.Config.DEBUG_CMD && this.canvas_.CheckKeyState(64)))
            {
                this.page_++;
                if (this.page_ >= this.pagesNum_)
                {
                    flag = true;
                }
            }
            if (this.apdat_.IsPushSoftLabel(3))
            {
                flag = true;
            }
            if (flag)
            {
                this.apdat_.save_.ints[TYPE_LOGIN_NEWS]++;
                return base.Pop();
            }
            return true;
        }

        /// <summary>
        /// Driver group picker: list1_ holds group indexes. Selecting returns the group index in
        /// result_, and groups with no members are refused with a message.
        /// </summary>
        private bool TYPE_RACE_GROUP_Update()
        {
            if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
            {
                this.page_ = (this.page_ - 1 + this.list1_.Length) % this.list1_.Length;
            }
            else if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
            {
                this.page_ = (this.page_ + 1 + this.list1_.Length) % this.list1_.Length;
            }
            game.Group group = this.apdat_.groups_[this.list1_[this.page_]];
            if (this.canvas_.CheckKeyPulse(KEY_SELECT))
            {
                if (group.GetMemberNum() == 0)
                {
                    return base.Push(MakeDialog("没有成员。"));
                }
                this.result_ = this.list1_[this.page_];
                return base.Pop();
            }
            if (this.apdat_.IsPushSoftLabel(3))
            {
                return base.Pop();
            }
            return true;
        }

        /// <summary>
        /// Pages through every group. A selection is refused for a group with no members and only
        /// fires an event for a group whose work is occupied. For most types it returns page_.
        /// TYPE_DEVCAR_GROUP instead opens a designer picker and closes with 0 once that returns a
        /// choice.
        /// </summary>
        private bool TYPE_RESEARCH_GROUP_Update()
        {
            if (this.dialog_ != null)
            {
                if (this.dialog_.type_ == TYPE_DESIGNER_SELECT)
                {
                    if (this.dialog_.result_ != -1)
                    {
                        return this.Pop(0);
                    }
                }
                else if (this.dialog_.result_ == 0)
                {
                    this.result_ = this.page_;
                    return base.Pop();
                }
                this.dialog_ = null;
            }
            if (this.canvas_.CheckKeyRepeat(KEY_LEFT))
            {
                this.page_ = (this.page_ - 1 + this.apdat_.groups_.Length) % this.apdat_.groups_.Length;
            }
            else if (this.canvas_.CheckKeyRepeat(KEY_RIGHT))
            {
                this.page_ = (this.page_ + 1 + this.apdat_.groups_.Length) % this.apdat_.groups_.Length;
            }
            game.Group group = this.apdat_.groups_[this.page_];
            if (this.canvas_.CheckKeyPulse(KEY_SELECT))
            {
                if (group.GetMemberNum() == 0)
                {
                    return base.Push(MakeDialog("没有成员。"));
                }
                if (group.CheckWorkOccupy())
                {
                    this.apdat_.ExecEvent(TYPE_OWNER_SKILL, null, null);
                }
                else
                {
                    if (this.type_ == TYPE_RESEARCH_GROUP)
                    {
                        this.result_ = this.page_;
                        return base.Pop();
                    }
                    if (this.type_ == TYPE_DEVCAR_GROUP)
                    {
                        this.dialog_ = new SubForm(TYPE_DESIGNER_SELECT);
                        this.dialog_.carData_ = this.carData_;
                        this.dialog_.kit_ = this.kit_;
                        SubForm subForm = this.dialog_;
                        // The chained assignment stores the chosen group both on this form and on
                        // the designer picker.
                        game.Group group3 = this.group_ = this.apdat_.groups_[this.page_];
                        subForm.group_ = group3;
                        this.dialog_.data_ = this.data_;
                        this.dialog_.drive_ = this.drive_;
                        return base.Push(this.dialog_);
                    }
                    if (this.type_ == TYPE_EVOLUTION_GROUP)
                    {
                        this.result_ = this.page_;
                        return base.Pop();
                    }
                    if (this.type_ == TYPE_TUNEUP_GROUP)
                    {
                        this.result_ = this.page_;
                        return base.Pop();
                    }
                    if (this.type_ == TYPE_ANALYSIS_GROUP)
                    {
                        this.result_ = this.page_;
                        return base.Pop();
                    }
                }
            }
            else if (this.apdat_.IsPushSoftLabel(3))
            {
                return base.Pop();
            }
            return true;
        }
    }
}
