/*
 * Runs the per-frame update for several SubForm modes: a store or stock list, building info, a
 * head-selection swipe view, a parts-equip list and the composition sequence. Most paths return
 * true to keep the form running. The others return the result of Push, which opens a child SubForm
 * usually kept in dialog_, or of Pop, which closes this form with a result. When dialog_ is set on
 * entry, a handler reads the child's type_, result_, page_ and other fields, applies the outcome,
 * and then clears dialog_. Fields such as page_, select_, frame_, mode_, list1_ and ary1_ are
 * shared, and their meaning depends on the form's type.
 */
namespace form {
    using data;
    using game;
    using game.factory;
    using game.map;
    using game.ui;
    using java.lang;
    using java.util;
    using kairo.unity.form;
    using kairo.unity.graph;
    using kairo.unity.ui;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using main;

    public partial class SubForm : MyFormBase, JRunnable {
        /// <summary>
        /// Updates the store list. It first applies the outcome of a closed tool, evolution,
        /// parts-info or race-list child: it refreshes stock counts, rebuilds or prunes dataTable_,
        /// and bounds the selection. It then handles page swipes, scrolling, soft labels and
        /// selection, and opens the child that matches the selected DataPack.
        /// </summary>
        private bool TYPE_STORE_Update() {
            if (this.dialog_ != null) {
                // Only these five child types are applied and cleared here. For any other type,
                // dialog_ is left as it is.
                if (this.dialog_.type_ == TYPE_USE_TOOL_CHARA || this.dialog_.type_ == TYPE_USE_TOOL || this.dialog_.type_ == TYPE_EVOLUTION_WINDOW || this.dialog_.type_ == TYPE_PARTS_INFO || this.dialog_.type_ == TYPE_LVUP_RACE_LIST) {
                    if (this.dialog_.type_ == TYPE_EVOLUTION_WINDOW) {
                        // The evolution window was opened with page_ set to select_ and with this
                        // page's rows as ary1_, so copying its page_ back keeps the cursor on the
                        // entry last viewed there.
                        this.select_ = this.dialog_.page_;
                        if (this.dialog_.result_ == 1) {
                            // A result of 1 from the evolution window closes this store with
                            // result 1. Any other result keeps the store open.
                            return Pop(1);
                        }
                    } else if (this.dialog_.result_ != -1) {
                        // For the tool, race-list and parts-info children, any result other than
                        // -1 is passed straight up. A result of -1 means carry on with the refresh
                        // below.
                        return Pop(this.dialog_.result_);
                    }

                    // The child may have used up items, so the num_ of every TYPE_ITEM row in
                    // every table is read again from GetStock. No rows are removed here.
                    foreach (game.map.DataTable table2 in this.dataTable_) {
                        for (int i = table2.List.Count - 1; i >= 0; i--) {
                            if (table2.List[i].type_ == DataPack.TYPE_ITEM) {
                                table2.List[i].num_ = table2.List[i].Get<ItemData>().GetStock();
                            }
                        }
                    }

                    // ResetStoreWindow builds new tables into dataTable_. The old list is put
                    // back, and each old table merges the new table that has the same Id, so the
                    // table objects already held are kept and updated in place. If no Id matches,
                    // Merge is passed null.
                    if (this.dialog_.type_ == TYPE_USE_TOOL) {
                        List<game.map.DataTable> list = this.dataTable_;
                        this.ResetStoreWindow();
                        List<game.map.DataTable> list2 = this.dataTable_;
                        this.dataTable_ = list;
                        for (int j = 0; j < this.dataTable_.Count; j++) {
                            game.map.DataTable table = null;
                            foreach (game.map.DataTable table3 in list2) {
                                if (table3.Id == this.dataTable_[j].Id) {
                                    table = table3;
                                    break;
                                }
                            }

                            this.dataTable_[j].Merge(table);
                        }
                    }

                    // After parts info, a non -1 result is passed up. Otherwise every part still
                    // owned is gathered: parts in store stock and parts mounted on any garage car.
                    if (this.dialog_.type_ == TYPE_PARTS_INFO) {
                        if (this.dialog_.result_ != -1) {
                            return Pop(this.dialog_.result_);
                        }

                        List<Parts> list3 = new List<Parts>();
                        foreach (DataPack pack in this.store_.stock_) {
                            if (pack != null && pack.type_ == DataPack.TYPE_PARTS) {
                                list3.Add(pack.Get<Parts>());
                            }
                        }

                        foreach (Car car3 in this.apdat_.garage_) {
                            foreach (Parts parts in car3.parts_) {
                                if (parts != null) {
                                    list3.Add(parts);
                                }
                            }
                        }

                        // Table 0 is scanned from the end. Any part in it that is no longer owned
                        // is removed from every table, taking the last matching row of each table.
                        // Rows that hold no part are skipped, and parts that appear only in other
                        // tables are not checked.
                        for (int k = this.dataTable_[0].List.Count - 1; k >= 0; k--) {
                            Parts item = this.dataTable_[0].List[k].Get<Parts>();
                            if (item == null) {
                                continue;
                            }

                            bool flag = !list3.Contains(item);
                            if (flag) {
                                for (int m = 0; m < this.dataTable_.Count; m++) {
                                    for (int num5 = this.dataTable_[m].List.Count - 1; num5 >= 0; num5--) {
                                        if (this.dataTable_[m].List[num5].Get<Parts>() == item) {
                                            this.dataTable_[m].List.RemoveAt(num5);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The info dialog's page_ indexes the parts Vector it was given. If it is
                        // in range, select_ moves to the row of the current page that holds that
                        // same part object, matched by reference.
                        if (0 <= this.dialog_.page_ && this.dialog_.page_ < this.dialog_.ary1_.Size()) {
                            Parts parts2 = (Parts)this.dialog_.ary1_.ElementAt(this.dialog_.page_);
                            for (int n = 0; n < this.dataTable_[this.page_].List.Count; n++) {
                                if (this.dataTable_[this.page_].List[n] != null && parts2 == this.dataTable_[this.page_].List[n].Get<Parts>()) {
                                    this.select_ = n;
                                    break;
                                }
                            }
                        }
                    }

                    // Keeps select_ between 0 and the last row index of the current page. This
                    // also covers pages that shrank through the removals above. For an empty page
                    // it ends at 0.
                    this.select_ = AppData.ClampMax(this.select_, this.dataTable_[this.page_].List.Count - 1);
                    this.select_ = AppData.ClampMin(this.select_, 0);
                    // Scrolling is recomputed from the page's row count and 6, the same figure
                    // passed to ScrollControl below.
                    this.ScrollUpdate(this.dataTable_[this.page_].List.Count, 6);

                    // The character picker may change the chosen character. Its chara_ is copied
                    // back so the next picker opens on that character.
                    if (this.dialog_.type_ == TYPE_USE_TOOL_CHARA) {
                        this.chara_ = this.dialog_.chara_;
                    }

                    this.dialog_ = null;
                }
            }

            // frame2_ stays at 0 until a page change sets it to 1. It then steps 2, 3, 4 and wraps
            // to 0 (5 % 5), so it is non-zero for four more calls and then stops.
            if (frame2_ > 0) {
                frame2_ = (frame2_ + 1) % 5;
            }

            frame_++;

            // A swipe decision switches the page and resets scroll and selection to the top.
            // CancelDecide makes the decision count only once, and map markers are cleared.
            SwipeBox swipeBox_ = this.swipeBox_;
            if (swipeBox_ != null && swipeBox_.GetDecide() != -1) {
                this.page_ = this.swipeBox_.GetDecide();
                this.frame2_ = 1;
                this.scrollValue_ = 0;
                this.select_ = 0;
                this.swipeBox_.CancelDecide();
                surface.GameView.ClearMarker();
            }

            // pack2 stays null when select_ is outside the page, for example on an empty page.
            // Every action below that needs a row checks for that.
            List<DataPack> list4 = this.dataTable_[this.page_].List;
            DataPack pack2 = null;
            if (0 <= this.select_ && this.select_ < list4.Count) {
                pack2 = list4[this.select_];
            }

            this.ScrollControl(this.dataTable_[this.page_].List.Count, 6);

            // In evolution-select mode, confirming a row opens the evolution window. The window
            // gets the selected pack, every row of this page as ary1_, and the cursor index as
            // page_.
            if (this.canvas_.CheckKeyPulse(KEY_SELECT) && pack2 != null) {
                if (this.type_ == TYPE_EVOLUTION_SELECT) {
                    this.dialog_ = new SubForm(TYPE_EVOLUTION_WINDOW);
                    this.dialog_.data_ = pack2;
                    this.dialog_.ary1_ = new Vector();
                    foreach (DataPack pack in list4) {
                        this.dialog_.ary1_.Add(pack);
                    }

                    this.dialog_.page_ = this.select_;
                    return Push(this.dialog_);
                }

                // For a part, the Vector holds only the part rows, in page order, and num8
                // converts select_ to a position in that Vector. For example, rows [item, part A,
                // item, part B] with select_ 3 give [A, B] and num8 1. Other row types do nothing
                // on this key.
                if (pack2.type_ == DataPack.TYPE_PARTS) {
                    int num8 = 0;
                    Vector vector = new Vector();
                    foreach (DataPack pack3 in list4) {
                        if (pack3.type_ != DataPack.TYPE_PARTS) {
                            continue;
                        }

                        vector.Add(pack3.Get<Parts>());
                        if (list4[this.select_] == pack3) {
                            num8 = vector.Size() - 1;
                        }
                    }

                    this.dialog_ = new SubForm(TYPE_PARTS_INFO);
                    this.dialog_.ary1_ = vector;
                    this.dialog_.page_ = num8;
                    return Push(this.dialog_);
                }
            } else if (this.apdat_.IsPushSoftLabel(30)) {
                // Soft label 30 toggles mode_ between 0 and 1.
                this.mode_ = (this.mode_ + 1) % 2;
            } else {
                if (this.apdat_.IsPushSoftLabel(3)) {
                    return Pop();
                }

                // This second select key is only checked when the KEY_SELECT branch was not taken.
                // It acts only on item rows whose item has stock and is usable.
                if (this.canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT) && pack2 != null && pack2.type_ == DataPack.TYPE_ITEM) {
                    ItemData data = pack2.Get<ItemData>();
                    if (data.GetStock() > 0 && data.IsUsable()) {
                        long useTime_ = data.useTime_;
                        // Item id 150 is used through a race list. Normal entries with a negative
                        // index are skipped, as are entries without levelupPossible_. If none are
                        // left, a message is pushed instead of the list.
                        if (data.id_ == 150) {
                            this.apdat_.ClearTouchGuide(19);
                            List<int> list6 = new List<int>();
                            foreach (int num10 in this.apdat_.GetNormalEntries()) {
                                if (num10 >= 0 && this.apdat_.entryData_[num10].levelupPossible_) {
                                    list6.Add(num10);
                                }
                            }

                            if (list6.Count <= 0) {
                                return Push("没有已胜利的赛事");
                            }
                            this.dialog_ = new SubForm(TYPE_LVUP_RACE_LIST);
                            this.dialog_.list1_ = list6.ToArray();
                            return Push(this.dialog_);
                        }

                        // For useType_ 0, the picker lists every member of every group. For
                        // useType_ 2, it lists each group's driver_, skipping groups whose driver_
                        // is -1.
                        if (data.useType_ == 0 || data.useType_ == 2) {
                            List<int> list7 = new List<int>();
                            if (data.useType_ == 0) {
                                foreach (Group group in this.apdat_.groups_) {
                                    foreach (Character character in group.GetMembers()) {
                                        list7.Add(character.id_);
                                    }
                                }
                            } else if (data.useType_ == 2) {
                                foreach (Group group2 in this.apdat_.groups_) {
                                    if (group2.driver_ != -1) {
                                        list7.Add(group2.driver_);
                                    }
                                }
                            }

                            this.dialog_ = new SubForm(TYPE_USE_TOOL_CHARA);
                            this.dialog_.list1_ = list7.ToArray();
                            this.dialog_.itemData_ = data;
                            this.dialog_.chara_ = this.chara_;
                            // page_ is set to the position of the current character in the id
                            // list; with duplicates, the last match wins. If the character is
                            // absent, page_ keeps the default of the new form.
                            if (this.chara_ != null) {
                                for (int i = 0; i < this.dialog_.list1_.Length; i++) {
                                    if (this.dialog_.list1_[i] == this.chara_.id_) {
                                        this.dialog_.page_ = i;
                                    }
                                }
                            }

                            return Push(this.dialog_);
                        }

                        // Any other useType_ opens the general tool dialog without a character
                        // list.
                        this.dialog_ = new SubForm(TYPE_USE_TOOL);
                        this.dialog_.itemData_ = data;
                        return Push(this.dialog_);
                    }
                }
            }

            return true;
        }



        /// <summary>
        /// Updates a building's info view. It first applies closed children: upgrade confirm,
        /// time-skip confirm, mechanic training members, sponsor contract and the labo power-up
        /// confirm. With no building_, it browses chip models to build. With a building, it
        /// advances the building every frame and sends a select press to the action that matches
        /// its model and state.
        /// </summary>
        private bool TYPE_BUILD_INFO_Update() {
            if (this.dialog_ != null) {
                // A confirmed upgrade (result 0) charges GetUpgradeCost(-1), the same figure that
                // was checked before the dialog opened. It then starts the upgrade, posts a popup
                // and closes the form.
                if ((this.dialog_.type_ == TYPE_BUILD_UPGRADE) && (this.dialog_.result_ == 0)) {
                    long upgradeCost = this.building_.GetUpgradeCost(-1);
                    this.apdat_.SubMoney(upgradeCost, true);
                    this.apdat_.PlaySe(0x49);
                    this.building_.StartUpgrade();
                    this.apdat_.AddPopupMessage(0, "<co=60,100,200>" + this.building_.GetName() + "</co>开始升级");
                    return Pop();
                }
                // dialog_ is cleared first. The medal cost comes from the remaining time and the
                // cases are checked in the same order as when the offer was made: construction
                // first, then an active labo task, then the upgrade. After construction ends,
                // value1_ is set to 1 and the form stays open.
                if ((this.dialog_.dialogId_ == DLGID_TIMESKIP) && (this.dialog_.result_ == 0)) {
                    this.dialog_ = null;
                    if (this.building_.IsConstructing()) {
                        int skipTimeMedal = TimeManager.GetSkipTimeMedal(this.building_.model_.GetBuildTime() - this.building_.progressConstructTime_);
                        this.apdat_.SubMedal(skipTimeMedal, 4, new int[0]);
                        this.value1_ = 1;
                        this.apdat_.PlaySe(7);
                        this.building_.BuildEnd(false);
                        Toast.Add(this.building_.GetName() + "已完成", Graphics.GetColorOfRGB(0, 0xff, 0xff));
                    } else if ((this.building_.laboTask_ != null) && (this.building_.laboTask_.type_ != -1)) {
                        int num2 = TimeManager.GetSkipTimeMedal(this.building_.laboTask_.GetRemainingTime());
                        this.apdat_.SubMedal(num2, 4, new int[0]);
                        LaboTaskFinish(this.building_);
                    } else {
                        int num4 = TimeManager.GetSkipTimeMedal(this.building_.GetUpgradeTime(-1) - this.building_.progressUpgradeTime_);
                        this.apdat_.SubMedal(num4, 4, new int[0]);
                        this.building_.UpgradeEnd();
                    }
                    return true;
                }
                // list2_ holds character indexes, with -1 for an empty slot. The labo task is
                // reset to type 1, and each chosen character is added with one GetTrainingCost
                // charged for each. For example, [5, -1, 8] gives two trainees and twice the cost,
                // charged once after Start.
                if ((this.dialog_.type_ == TYPE_MEC_TRAINING_MEMBER) && (this.dialog_.result_ != -1)) {
                    int[] list = this.dialog_.list2_;
                    LaboTask laboTask_ = this.building_.laboTask_;
                    laboTask_.Init(1, new DataPack());
                    long num5 = 0L;
                    int index = 0;
                    while (index < list.Length) {
                        if (list[index] != -1) {
                            laboTask_.AddWorkTaskTraining(this.apdat_.characters_[list[index]]);
                            num5 += this.building_.GetTrainingCost();
                        }
                        index++;
                    }
                    laboTask_.Start();
                    this.apdat_.SubMoney(num5, true);
                    this.apdat_.PlaySe(0x2d);
                    this.apdat_.AddPopupMessage(0, LT("开始机械师的教育"));
                    return Pop(1);
                }
                if ((this.dialog_.type_ == TYPE_SPONSOR_CONTRACT) && (this.dialog_.result_ != -1)) {
                    return Pop(this.dialog_.result_);
                }
                // A plain dialog confirmed with 0 on a building with flag 0x2000000 spends points.
                // If select2_ is 0, only this building is toggled. Otherwise the total from
                // GetAllPowerLaboCost is charged, and every power-up labo that is not toggled, not
                // constructing and not upgrading is toggled; null entries are skipped.
                if ((((this.dialog_.type_ == TYPE_DIALOG) && (this.dialog_.result_ == 0)) && (this.building_ != null)) && this.building_.Check(0x2000000)) {
                    if (this.select2_ == 0) {
                        this.apdat_.SubPoint(this.building_.GetPowerUpLaboCost());
                        this.building_.SetToggle(true);
                    } else {
                        this.apdat_.SubPoint(this.GetAllPowerLaboCost());
                        int index = 0;
                        while (index < this.apdat_.mapFactory_.buildings_.Size()) {
                            Building building = (Building) this.apdat_.mapFactory_.buildings_.ElementAt(index);
                            if ((((building != null) && building.IsPowerUpLabo()) && !building.isToggle_) && (!building.IsConstructing() && !building.isUpgrade_)) {
                                building.SetToggle(true);
                            }
                            index++;
                        }
                    }
                    this.apdat_.PlaySe(0x2d);
                }
                // dialog_ is cleared for every child type that reaches this point, matched or not.
                this.dialog_ = null;
            }
            // The local chipModel is taken before this frame's left or right move. A select press
            // in the same frame therefore builds the model that was shown on entry.
            ChipModel chipModel = this.chipModel_;
            Building building2 = this.building_;
            // With no building, this is build selection over the chip model ids in list1_. While
            // the form is not Active, no input is read.
            if (building2 == null) {
                if (!this.Active()) {
                    return true;
                }
                if (this.canvas_.CheckKeyRepeat(KEY_LEFT)) {
                    // Adding the length keeps the index non-negative before the modulo. For
                    // example, with 4 entries and page 0, pressing left gives (-1 + 4) % 4 = 3.
                    this.page_ = ((this.page_ - 1) + this.list1_.Length) % this.list1_.Length;
                } else if (this.canvas_.CheckKeyRepeat(KEY_RIGHT)) {
                    this.page_ = ((this.page_ + 1) + this.list1_.Length) % this.list1_.Length;
                }
                this.chipModel_ = this.apdat_.chipModels_[this.list1_[this.page_]];
                if (this.canvas_.CheckKeyPulse(KEY_SELECT)) {
                    // Building needs an idle carpenter unless the model's build time is 0. The
                    // message takes its name from chip model 0xf6.
                    if ((this.apdat_.GetIdleCarpenters() <= 0) && (chipModel.GetBuildTime() > 0L)) {
                        return Push(LT("全部<co=60,100,200><0></co>都在工作中", this.apdat_.chipModels_[0xf6].name_));
                    }
                    this.DecideBuild(chipModel);
                    return true;
                }
                if (this.apdat_.IsPushSoftLabel(3)) {
                    return Pop();
                }
            } else {
                chipModel = building2.model_;
                // The building's update and UpdateCrop run every frame before the Active check, so
                // they keep running while a child form is on top.
                building2.Update(true);
                building2.UpdateCrop();
                if (!this.Active()) {
                    return true;
                }
                // flag is false only when the building has flag 0x800000 and linkedGate_ is not
                // set. It gates the facility actions reached by a select press.
                bool flag = ((building2 == null) || !building2.Check(0x800000)) || building2.linkedGate_;
                if (this.canvas_.CheckKeyPulse(KEY_SELECT)) {
                    // During construction or an active labo task, select offers a medal skip. The
                    // cost is computed from the build time and replaced by the task's remaining
                    // time when a task is active. Without enough medals, a notice is pushed with
                    // code 2 and the cost. Otherwise a confirm tagged DLGID_TIMESKIP is opened,
                    // which is handled at the top on a later frame.
                    if (building2.IsConstructing() || ((building2.laboTask_ != null) && (building2.laboTask_.type_ != -1))) {
                        int num11 = TimeManager.GetSkipTimeMedal(building2.model_.GetBuildTime() - building2.progressConstructTime_);
                        if ((building2.laboTask_ != null) && (building2.laboTask_.type_ != -1)) {
                            num11 = TimeManager.GetSkipTimeMedal(building2.laboTask_.GetRemainingTime());
                        }
                        if (!this.apdat_.CheckMedal(num11)) {
                            return Push(string.Empty, 2, num11);
                        }
                        this.dialog_ = MakeDialog("使用徽章后，\n就能马上结束。", "是\t否");
                        this.dialog_.dialogId_ = DLGID_TIMESKIP;
                        return Push(this.dialog_); 
                    }

                    if (flag) {
                        // Facility actions apply only when no upgrade is running. Model 0xcc
                        // pushes the technology form and discards the result of Push, so this call
                        // ends by returning true.
                        if ((chipModel.id_ == 0xcc) && !building2.isUpgrade_) {
                            SubForm form = new SubForm(TYPE_TECHNOLOGY) {
                                building_ = building2
                            };
                            Push(form);
                        } else {
                            if ((chipModel.id_ == 0xd0) && !building2.isUpgrade_) {
                                // Mechanic training opens only when the groups have at least one
                                // mechanic in total.
                                int num12 = 0;
                                foreach (Group group in this.apdat_.groups_) {
                                    num12 += group.mechanic_.Size();
                                }
                                if (num12 <= 0) {
                                    return Push("没有机械师");
                                }
                                this.dialog_ = new SubForm(TYPE_MEC_TRAINING_MEMBER);
                                this.dialog_.building_ = building2;
                                return Push(this.dialog_);
                            }
                            // The sponsor list puts the current sponsor first. It then adds each
                            // enabled sponsor with state_ 1 whose officeLevel_ is not above the
                            // building's level. With no candidates, event 0x9f runs instead of the
                            // dialog. When there is no current sponsor, event 0x74 runs with the
                            // candidate count before the contract form opens.
                            if ((chipModel.id_ == 0xdd) && !building2.isUpgrade_) {
                                SponsorData sponsor = building2.GetSponsor();
                                this.apdat_.EndEvent(0x1aa);
                                List<int> list2 = new List<int>();
                                if (sponsor != null) {
                                    list2.Add(sponsor.id_);
                                }
                                foreach (SponsorData data2 in this.apdat_.sponsorData_) {
                                    if (((data2 != null) && data2.CheckEnable()) && ((data2.state_ == 1) && (data2.officeLevel_ <= building2.level_))) {
                                        list2.Add(data2.id_);
                                    }
                                }
                                if (list2.Count == 0) {
                                    this.apdat_.ExecEvent(0x9f, null, null);
                                    return true;
                                }
                                if (sponsor == null) {
                                    this.apdat_.ExecEvent(0x74, JString.ValueOf(list2.Count), null);
                                }
                                this.dialog_ = new SubForm(TYPE_SPONSOR_CONTRACT) {
                                    list1_ = list2.ToArray(),
                                    building_ = building2
                                };
                                return Push(this.dialog_);
                            }
                            if (chipModel.IsProduct() && !building2.isUpgrade_) {
                                building2.Crop();
                                return true;
                            }
                            // For models with flag 0x2000000, the point cost covers one labo when
                            // select2_ is 0 or all labos otherwise. The confirm dialogs pushed
                            // here come back through the TYPE_DIALOG branch at the top. If
                            // select2_ is neither 0 nor 1, nothing is pushed.
                            if (chipModel.Check(0x2000000) && !building2.isUpgrade_) {
                                int points = 0;
                                if (this.select2_ == 0) {
                                    points = building2.GetPowerUpLaboCost();
                                } else {
                                    points = this.GetAllPowerLaboCost();
                                }
                                if (!this.apdat_.CheckPoint(points)) {
                                    return Push("<pic=pt>研究数据不足。", 1, points);
                                }
                                if (this.select2_ == 0) {
                                    return Push("<pic=pt>使用研究数据，\n启用该实验室", "是\t否");
                                }
                                if (this.select2_ == 1) {
                                    return Push("<pic=pt>使用研究数据，\n启动全部实验室", "是\t否");
                                }
                            } else {
                                // Model 0xd6 pushes the store and 0xd7 the garage, and in both
                                // cases this form then returns Pop(). Any other model only pops.
                                if (chipModel.id_ == 0xd6) {
                                    Push(new SubForm(TYPE_STORE));
                                } else if (chipModel.id_ == 0xd7) {
                                    Push(new SubForm(TYPE_GARAGE));
                                } else {
                                    return Pop();
                                }
                                return Pop();
                            }
                        }
                    }
                } else {
                    // This select key is checked only when KEY_SELECT was not pulsed, and it
                    // handles upgrades. A running upgrade offers a medal skip. At the maximum
                    // level nothing happens. Otherwise the money is checked before the upgrade
                    // confirm opens.
                    if (this.canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
                        if (building2.isUpgrade_) {
                            int num15 = TimeManager.GetSkipTimeMedal(building2.GetUpgradeTime(-1) - building2.progressUpgradeTime_);
                            if (!this.apdat_.CheckMedal(num15)) {
                                return Push(string.Empty, 2, num15);
                            }
                            this.dialog_ = MakeDialog("使用徽章后，\n就能马上结束。", "是\t否");
                            this.dialog_.dialogId_ = DLGID_TIMESKIP;
                            return Push(this.dialog_);
                        }
                        if (building2.level_ >= building2.model_.GetLevelMax()) {
                            return true;
                        }
                        long num16 = building2.GetUpgradeCost(-1);
                        if (!this.apdat_.CheckMoney(num16)) {
                            return Push("资金不足。", 0, num16);
                        }
                        this.dialog_ = new SubForm(TYPE_BUILD_UPGRADE) { building_ = building2 };
                        return Push(this.dialog_);
                    }

                    if (this.apdat_.IsPushSoftLabel(3)) {
                        return Pop();
                    }

                    // Soft label 0x24 switches to the game form only if its ReplaceMode accepts
                    // this building's map chip.
                    if (this.apdat_.IsPushSoftLabel(0x24) && this.apdat_.frmGame_.ReplaceMode(building2.mapchip_)) {
                        return this.formMan_.ChangeCurrentForm(this.apdat_.frmGame_, false);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Updates the head-selection view. value1_ stays 0 until the first touch and then counts
        /// up by one each call, and every new touch resets it to 1. A swipe decision closes with
        /// its index, and soft label 3 closes with the default result.
        /// </summary>
        private bool TYPE_HEAD_SELECT_Update() {
            if (this.value1_ > 0) {
                this.value1_++;
            }
            if (this.swipeBox_.IsTouch()) {
                this.value1_ = 1;
            }
            if (this.swipeBox_.GetDecide() != -1) {
                return Pop(this.swipeBox_.GetDecide());
            }
            if (this.apdat_.IsPushSoftLabel(3)) {
                return Pop();
            }
            return true;
        }

        /// <summary>
        /// Updates the list of parts that can be equipped. A closed parts-info child is only
        /// cleared. A closed composition child with any result other than -1 closes this form with
        /// 1.
        /// </summary>
        private bool TYPE_EQUIP_PARTS_Update() {
            if (this.dialog_ != null) {
                if (this.dialog_.type_ == TYPE_PARTS_INFO) {
                } else if (this.dialog_.type_ == TYPE_COMPOSE_MATERIAL) {
                    if (this.dialog_.result_ != -1) {
                        return Pop(1);
                    }
                }
                this.dialog_ = null;
            }
            if (this.ary1_.Size() > 0) {
                this.ScrollControl(this.ary1_.Size(), 5);
                if (this.canvas_.CheckKeyPulse(KEY_SELECT)) {
                    // Rows whose opt_[0] is 0 are refused with a message. Parts of type id 10 are
                    // named by the part's own data, and other parts by their type name.
                    DataPack pack = (DataPack) this.ary1_.ElementAt(this.select_);
                    Parts parts = null;
                    if (pack != null) {
                        parts = pack.Get<Parts>();
                    }
                    if ((pack != null) && ((pack.opt_ != null) && (pack.opt_[0] == 0))) {
                        if (parts.GetPartsType().id_ == 10) {
                            return Push(parts.GetData().name_ + "已经装备了");
                        }
                        return Push(parts.GetPartsType().name_ + "部件装备完毕");
                    }
                    // Choosing a different part equips it in slot arg1_. A null row equips null,
                    // which plays a different sound. Choosing the part already held only closes
                    // the form.
                    if (parts != this.parts_) {
                        this.car_.SetEquip(this.arg1_, parts);
                        if (parts != null) {
                            this.apdat_.PlaySe(51);
                        } else {
                            this.apdat_.PlaySe(0x38);
                        }
                        Canvas.Vibrator(10L);
                        this.apdat_.ClearTouchGuide(16);
                    }
                    return Pop();
                }
                // The second select key opens composition for the part in the selected row; null
                // rows are skipped.
                if (this.canvas_.CheckKeyPulse(kairo.unity.ui.Key.SELECT)) {
                    DataPack pack2 = (DataPack) this.ary1_.ElementAt(this.select_);
                    if (pack2 != null) {
                        this.dialog_ = new SubForm(TYPE_COMPOSE_MATERIAL) { parts_ = pack2.Get<Parts>() };
                        return Push(this.dialog_);
                    }
                }
            }
            if (this.apdat_.IsPushSoftLabel(30)) {
                this.mode_ = (this.mode_ + 1) % 2;
            }
            if (this.apdat_.IsPushSoftLabel(3)) {
                return Pop();
            }
            return true;
        }

        /// <summary>
        /// Updates the composition sequence, a state machine over mode_ driven by frame_ and
        /// objMan_ objects. Modes 0 to 2 animate the materials flying in, 3 consumes them and
        /// applies the result, 4 adds experience step by step, and 5 waits to close.
        /// </summary>
        private bool TYPE_COMPOSE_EXECUTE_Update() {
            this.frame_++;
            // The list is walked from the end and each object is updated. Type-4 objects are only
            // flagged kill once their count reaches 20, and CheckAndKill removes every flagged
            // object.
            for (int i = this.objMan_.list_.Count - 1; i >= 0; i--) {
                game.MyObject obj2 = this.objMan_.list_[i];
                obj2.Update();
                if ((obj2.type == 4) && (obj2.count >= 20)) {
                    obj2.kill = true;
                }
            }
            this.objMan_.CheckAndKill();
            if (this.mode_ == 0) {
                // After 15 frames, the type-1 objects start with staggered counts j × -2 (0, -2,
                // -4, …), so they move one after another.
                if (this.frame_ >= 15) {
                    this.frame_ = 0;
                    this.mode_ = 1;
                    game.MyObject[] objArray = this.objMan_.SearchAll(1);
                    for (int j = 0; j < objArray.Length; j++) {
                        objArray[j].state = 1;
                        objArray[j].count = j * -2;
                    }
                }
            } else if (this.mode_ == 1) {
                // Mode 1 waits until every type-1 object's count has reached 10. It then restarts
                // them all together in state 2.
                bool flag = true;
                game.MyObject[] objArray2 = this.objMan_.SearchAll(1);
                for (int k = 0; k < objArray2.Length; k++) {
                    if (objArray2[k].count < 10) {
                        flag = false;
                    }
                }
                if (flag) {
                    this.frame_ = 0;
                    this.mode_ = 2;
                    for (int m = 0; m < objArray2.Length; m++) {
                        objArray2[m].state = 2;
                        objArray2[m].count = 0;
                    }
                }
            } else if (this.mode_ == 2) {
                game.MyObject[] objArray3 = this.objMan_.SearchAll(1);
                for (int n = 0; n < objArray3.Length; n++) {
                    if ((objArray3[n].state == 2) && (objArray3[n].count >= 8)) {
                        objArray3[n].kill = true;
                    }
                    if ((objArray3[n].state == 2) && (objArray3[n].count == 7)) {
                        // qlist3_ is a 3×3 grid of used cells, built once with the centre and four
                        // corners marked. That leaves the four edge cells for random placement,
                        // and the loop redraws until it finds a free cell.
                        if (this.qlist3_ == null) {
                            this.qlist3_ = JTool.MakeArray<int[][]>(new int[] { 3, 3 });
                            this.qlist3_[1][1] = 1;
                            this.qlist3_[0][0] = 1;
                            this.qlist3_[0][2] = 1;
                            this.qlist3_[2][0] = 1;
                            this.qlist3_[2][2] = 1;
                        }
                        game.MyObject obj3 = this.objMan_.Search(0);
                        // An object with id 0 spawns exactly at the centre, 16 above the object
                        // found by Search(0), with sprite 86. Others use sprite 86 + id and are
                        // offset by (cell - 1) × 8. For example, column 2 and row 0 give x + 8 and
                        // a height of h + 8.
                        if (objArray3[n].id == 0) {
                            obj3 = this.objMan_.Add(-1, objArray3[n].id, obj3.x, obj3.y, obj3.h + 16f, 20, 0, this.apdat_.resCom_.seb[86], 0, 1);
                        } else {
                            int num4;
                            int num5;
                            do {
                                num4 = Util.Random(3);
                                num5 = Util.Random(3);
                            }
                            while (this.qlist3_[num5][num4] == 1);
                            this.qlist3_[num5][num4] = 1;
                            obj3 = this.objMan_.Add(-1, objArray3[n].id, obj3.x + ((num4 - 1) * 8), obj3.y, ((obj3.h + 16f) + ((num5 - 1) * 8)), 20, 0, this.apdat_.resCom_.seb[86 + objArray3[n].id], 0, 1);
                        }
                        // The count starts at id × -3, so higher ids start later.
                        obj3.count = obj3.id * -3;
                        this.apdat_.PlaySe(0x2d);
                    }
                }
                // Mode 2 ends once no type-1 objects are left and Search(-1) finds nothing.
                if ((objArray3.Length == 0) && (this.objMan_.Search(-1) == null)) {
                    this.mode_ = 3;
                    this.frame_ = 0;
                }
            } else if (this.mode_ == 3) {
                if (this.frame_ == 5) {
                    game.MyObject obj4 = this.objMan_.Search(0);
                    // value1_ chooses the effect: sprite 0x53 with sound 7 when it is 0, or sprite
                    // 0x55 with jingle 0x30 otherwise.
                    if (this.value1_ == 0) {
                        this.objMan_.Add(-2, 0, obj4.x, obj4.y, obj4.h + 16f, 30, 0, this.apdat_.resCom_.seb[0x53], 0, 0);
                        this.apdat_.PlaySe(7);
                    } else {
                        this.objMan_.Add(-2, 0, obj4.x, obj4.y, obj4.h + 16f, 30, 0, this.apdat_.resCom_.seb[0x55], 0, 1);
                        this.apdat_.PlayJingle(0x30, 5);
                    }
                    game.MyObject obj5 = this.objMan_.Add(2, 0, obj4.x, obj4.y, obj4.h + 16f, 40, 0, null, 0, -1);
                    obj5.count = -1;
                    obj4.state = 1;
                    obj4.count = 0;
                    this.mode_ = 4;
                    this.frame_ = 0;
                    // Every material in ary1_ is consumed. A car has each equipped slot emptied
                    // before it leaves the garage, kits and parts are removed from the store, and
                    // items lose one unit.
                    for (int num6 = 0; num6 < this.ary1_.Size(); num6++) {
                        DataPack pack = (DataPack) this.ary1_.ElementAt(num6);
                        switch (pack.type_) {
                            case DataPack.TYPE_CAR: {
                                    Car car = pack.Get<Car>();
                                    for (int num7 = 0; num7 < car.parts_.Length; num7++) {
                                        if (car.parts_[num7] != null) {
                                            car.SetEquip(num7, null);
                                        }
                                    }
                                    this.apdat_.RemoveGarageCar(car);
                                    break;
                                }
                            case DataPack.TYPE_KIT:
                                this.store_.Sub(pack.Get<CarKit>());
                                break;

                            case DataPack.TYPE_PARTS:
                                this.store_.Sub(pack.Get<Parts>());
                                break;

                            case DataPack.TYPE_ITEM:
                                this.store_.Sub(pack.Get<ItemData>(), 1);
                                break;
                        }
                    }
                    // The old level and exp are saved, and the full gain from GetLevelUpInfo
                    // (level gain, remaining exp) is applied and autosaved. The old values are
                    // then restored, so the save holds the final result while mode 4 adds the
                    // experience on screen.
                    int level_ = 0;
                    int num9 = 0;
                    int num10 = 0;
                    int speck = 0;
                    if (this.car_ != null) {
                        level_ = this.car_.level_;
                        num9 = this.car_.exp_;
                        num10 = this.car_.durability_;
                        speck = this.car_.GetSpeck(0, true, true);
                        int[] levelUpInfo = this.car_.GetLevelUpInfo(this.list1_[0]);
                        this.car_.level_ += levelUpInfo[0];
                        this.car_.exp_ = levelUpInfo[1];
                    } else {
                        level_ = this.parts_.level_;
                        num9 = this.parts_.exp_;
                        int[] numArray2 = this.parts_.GetLevelUpInfo(this.list1_[0]);
                        this.parts_.level_ += numArray2[0];
                        this.parts_.exp_ = numArray2[1];
                    }
                    this.apdat_.AutoSave();
                    if (this.car_ != null) {
                        this.car_.level_ = level_;
                        this.car_.exp_ = num9;
                    } else {
                        this.parts_.level_ = level_;
                        this.parts_.exp_ = num9;
                    }
                }
            } else if (this.mode_ == 4) {
                // frame_ is not reset in mode 4, so after 20 frames a step runs on every call.
                // Each step passes a third of the next-level need through Graph.Easing with the
                // remaining amount, with a minimum of 1. At the maximum level, shown by -1, the
                // whole remainder is added at once. Either way the step is capped at what remains.
                if (this.frame_ > 20) {
                    int exp = 0;
                    int nextExp = (this.car_ != null) ? this.car_.GetNextExp() : this.parts_.GetNextExp();
                    if (nextExp != -1) {
                        exp = nextExp / 3;
                        exp = Graph.Easing(exp / 20, exp, exp * 20, this.list1_[0], 0);
                        if (exp <= 0) {
                            exp = 1;
                        }
                    } else {
                        exp = this.list1_[0];
                    }
                    exp = AppData.ClampMax(exp, this.list1_[0]);
                    bool flag2 = false;
                    if (this.car_ != null) {
                        this.car_.exp_ += exp;
                        // The loop allows several level-ups in one step. After each one,
                        // qlist1_[i][1] stores the stat's change from the baseline qlist1_[i][0]:
                        // 28 car specs, or 0x1b (27) part performances.
                        while ((this.car_.GetNextExp() != -1) && (this.car_.exp_ >= this.car_.GetNextExp())) {
                            this.car_.exp_ -= this.car_.GetNextExp();
                            this.car_.LevelUp();
                            flag2 = true;
                            for (int num14 = 0; num14 < 28; num14++) {
                                int param = this.car_.GetSpeck(num14, true, true) - this.qlist1_[num14][0];
                                this.qlist1_[num14][1] = param;
                            }
                        }
                    } else {
                        this.parts_.exp_ += exp;
                        while ((this.parts_.GetNextExp() != -1) && (this.parts_.exp_ >= this.parts_.GetNextExp())) {
                            this.parts_.exp_ -= this.parts_.GetNextExp();
                            this.parts_.LevelUp();
                            flag2 = true;
                            for (int num15 = 0; num15 < 0x1b; num15++) {
                                int num16 = this.parts_.GetPerformance(num15) - this.qlist1_[num15][0];
                                this.qlist1_[num15][1] = num16;
                            }
                        }
                    }
                    if (flag2) {
                        this.objMan_.Add(4, 0, 0f, 0f, 0f, 0x23, 0, null, 0, -1);
                        this.apdat_.PlaySe(7);
                    }
                    // The sequence finishes when list1_[0] and list1_[3] are both no more than 0.
                    // The text then shows the level gain against the starting level in list1_[2],
                    // or the exp from list1_[1] if the level did not change.
                    this.list1_[0] -= exp;
                    if ((this.list1_[0] <= 0) && (this.list1_[3] <= 0)) {
                        this.mode_ = 5;
                        this.frame_ = 0;
                        int num17 = (this.car_ != null) ? this.car_.level_ : this.parts_.level_;
                        if (this.list1_[2] != num17) {
                            this.text_ = LT("等级提升了 <co=0,0,255> <0> </co>!!", num17 - this.list1_[2]);
                        } else {
                            this.text_ = LT("获得 <0> 经验值", this.list1_[1]);
                        }
                    }
                }
            } else if ((this.mode_ == 5) && (this.switch1_ && this.canvas_.CheckKeyPulse(KEY_SELECT))) {
                return Pop();
            }
            // Each stat with a non-zero change advances its own counter in qlist1_[i][2] on every
            // call. Stats that have not changed stay at their count.
            for (int i = 0; i < this.qlist1_.Length; i++) {
                if (this.qlist1_[i][1] != 0) {
                    this.qlist1_[i][2]++;
                }
            }
            return true;
        }

    }
}
