/*
 * SubForm's per-frame lifecycle: drawing, teardown and update. Draw centres the form, wraps most
 * types in a window, paints menu chrome beneath, then calls _draw under a pushed origin and adds
 * the popup panel on top. _draw decides whether this form shows at all, from wait_, waitArg_,
 * forceDraw_ and the form stack, and then hands off by type_ to the matching type draw method.
 * Finish frees per-type resources, settles garage and group state, runs a delayed script and
 * clears read and new flags. Update counts down wait_, drops key combinations, turns the result of
 * a background job (thState_, thMode_, thResult_) into form changes, and then runs _update once
 * or, in debug builds, many times.
 */
using System;
using System.Collections.Generic;
using kairo.unity.form;
using kairo.unity.surface;
using game;
using data;
using kairo.common.cfg;
using kairo.unity.io;
using kairo.unity.ui;
using system.billing;
using system.billing.ui;
using system;
using game.multiplay;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Draws in a fixed order: the base form, the menu chrome beneath, this type's content
        /// offset by x_ and y_ plus any centring, and last the popup panel in screen coordinates.
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            int num = x_;
            int num2 = y_;
            // Every type but TYPE_LOTTERY is wrapped in BeginWindow and EndWindow. The outer
            // finally makes sure EndWindow still runs when any later step throws, so the window is
            // always closed.
            bool flag = type_ != TYPE_LOTTERY;
            try
            {
                if (flag)
                {
                    view_.BeginWindow(g);
                }
                // No centring when the bottom form has id 2 or 3 and this form is a menu, and
                // never for lottery or present. Any other case centres a 240 by 240 area on the
                // screen.
                FormBase form = formMan_.GetForm(0);
                int id = form.GetId();
                if (!((id == 2 || id == 3) && IsMenu()) && type_ != TYPE_LOTTERY && type_ != TYPE_PRESENT)
                {
                    if (type_ == TYPE_BUILD)
                    {
                        // For example, a game area 320 wide and 480 tall adds 40 to x and 120 to
                        // y.
                        num += (view_.GetGameWidth() - 240) / 2;
                        num2 += (view_.GetGameHeight() - 240) / 2;
                    }
                    else
                    {
                        num += (view_.GetGameWidth() - 240) / 2;
                        num2 += (view_.GetGameHeight() - 240) / 2;
                    }
                }
                // A popup panel raises the whole form by 19 px to leave room for it at the bottom.
                if (popupPanel_ != null)
                {
                    num2 -= 19;
                }
                // Menus other than the race menu draw the game form's shop panel first, so the
                // menu content covers it.
                if (IsMenu() && type_ != TYPE_RACE_MENU)
                {
                    apdat_.frmGame_.shopPanel_.Draw(g);
                    if (type_ == TYPE_MAIN_MENU)
                    {
                        // Reveals a main-menu sprite from left to right as frame_ grows. The clip
                        // width is frame_ * sprite[4] / 3, so with sprite[4] = 90, frame 1 shows
                        // 30 px and frame 3 shows all 90. The height is twice sprite[5], capped at
                        // VIEW_Y + VIEW_H - 20.
                        int[] sprite = apdat_.resGame_.seb[2].GetSprite(0, 0);
                        int num3 = frame_ * sprite[4] / 3;
                        int num4 = sprite[5] * 2;
                        // At frame 0 the width is 0, so nothing is clipped or drawn.
                        if (num3 > 0 && num4 > 0)
                        {
                            kairo.unity.ui.Image image = apdat_.resGame_.img[sprite[1]];
                            int num5 = sprite[6];
                            int num6 = GameForm.VIEW_Y + sprite[7];
                            int num7 = num3;
                            int num8 = num4;
                            int num9 = GameForm.VIEW_Y + GameForm.VIEW_H - 20;
                            if (num9 < num8)
                            {
                                num8 = num9;
                            }
                            // The clip is set around a single draw and cleared straight after.
                            // Subtracting the current origin puts the sprite at the absolute point
                            // (sprite[6], VIEW_Y + sprite[7]), whatever origin is in force.
                            Seb.SetClip(num5, num6, num7, num8);
                            apdat_.resGame_.seb[2].Draw(g, sprite[6] - g.GetOriginX(), GameForm.VIEW_Y + sprite[7] - g.GetOriginY(), apdat_.resGame_.img, -1);
                            Seb.ClearClip();
                        }
                    }
                    // Factory info and the game form's popup panel are drawn only when this form
                    // is on top, so lower menus don't paint them twice.
                    if (apdat_.IsTopForm(this))
                    {
                        apdat_.frmGame_.DrawFactoryInfo(g, true);
                        apdat_.frmGame_.popupPanel_.Draw(g);
                    }
                }
                // The type body draws relative to (num, num2). The inner finally pops that origin
                // before the popup panel draws, so the panel uses screen coordinates even when the
                // body throws.
                g.PushOrigin(num, num2, false);
                try
                {
                    this._draw(g);
                }
                finally
                {
                    g.PopOrigin();
                    // The popup is drawn only for the active form, with its bottom 3 px above the
                    // screen edge. A touch strip of TYPE_TRAINING px high across the bottom sends
                    // KEY_SOFT2.
                    if (popupPanel_ != null && Active())
                    {
                        popupPanel_.SetBottom(view_.GetGameHeight() - 3);
                        popupPanel_.Draw(g);
                        surface.GameView.AddTouch(g, 3, 0, view_.GetGameHeight() - TYPE_TRAINING, view_.GetGameWidth(), TYPE_TRAINING, 0, TouchOption.Create(2).Keys(KEY_SOFT2));
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    view_.EndWindow();
                }
            }
        }




        /// <summary>
        /// Chooses whether this form shows and then calls one type draw method. forceDraw_, which
        /// TYPE_HEAD_SELECT sets on the form under it, skips every visibility check below.
        /// </summary>
        private void _draw(Graphics g)
        {
            if (!this.forceDraw_)
            {
                try
                {
                    // While waiting with waitArg_ 1, the form directly beneath is drawn first. If
                    // that form has id 5, it is cast to SubForm and its waitArg_ is set to 1 only
                    // for the call, so it also draws what lies under it. This chains down the
                    // stack. Any exception here is swallowed, so a bad lower form cannot stop this
                    // one.
                    if (this.wait_ > 0 && this.waitArg_ == 1)
                    {
                        int formIndex = this.formMan_.GetFormIndex(this);
                        if (formIndex > 0)
                        {
                            FormBase form = this.formMan_.GetForm(formIndex - 1);
                            SubForm subForm = null;
                            if (form.GetId() == 5)
                            {
                                subForm = (SubForm)form;
                            }
                            if (subForm != null)
                            {
                                subForm.waitArg_ = 1;
                            }
                            form.Draw(g);
                            if (subForm != null)
                            {
                                subForm.waitArg_ = 0;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // untilActiveHide_ and a pending wait_ hide this form's own content. The lower
                // forms drawn above still show.
                if (this.untilActiveHide_ || this.wait_ > 0)
                {
                    return;
                }
                // A form below the top that is not a menu and not lottery, drawn with waitArg_ 0,
                // shows only if the top form is a SubForm that is a menu or has the same type_.
                // For example, a garage under another garage still draws, but a garage under a
                // dialog of another type does not.
                if (this.waitArg_ == 0 && !this.IsMenu() && !this.apdat_.IsTopForm(this) && this.type_ != TYPE_LOTTERY)
                {
                    FormBase topForm = this.formMan_.GetTopForm();
                    if (topForm.GetId() != 5)
                    {
                        return;
                    }
                    SubForm subForm2 = (SubForm)topForm;
                    if (!subForm2.IsMenu() && subForm2.type_ != this.type_)
                    {
                        return;
                    }
                }
            }
            // The font is read once before the type dispatch and passed on only to the dialog
            // draw.
            Font font = g.GetFont(null);
            // While a background job is active, the connecting indicator replaces the content when
            // THMODEPARAMS[thMode_][0] is 1. For types other than lottery it replaces it in every
            // case. So only lottery content can draw while a job runs.
            if (this.thState_ != THSTATE_NONE && THMODEPARAMS[this.thMode_][0] == 1)
            {
                this.apdat_.DrawConnecting(g, TYPE_PARTS_INFO, TYPE_PARTS_INFO);
                return;
            }
            if (this.thState_ != THSTATE_NONE && this.type_ != TYPE_LOTTERY)
            {
                this.apdat_.DrawConnecting(g, TYPE_PARTS_INFO, TYPE_PARTS_INFO);
                return;
            }
            // The first dispatch chain. TYPE_WAIT and TYPE_ENDING draw nothing in it, and a type
            // with no branch here falls through to the second chain below.
            if (this.type_ == TYPE_DIALOG || this.type_ == TYPE_SAVE || this.type_ == TYPE_NO_MYMENU)
            {
                this.TYPE_DIALOG_Draw(g, font);
            }
            else if (this.type_ == TYPE_MAIN_MENU)
            {
                this.TYPE_MAIN_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_RACE_MENU)
            {
                this.TYPE_RACE_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_OFFICE_MENU)
            {
                this.TYPE_OFFICE_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_GRANDPRIX_MENU)
            {
                this.TYPE_GRANDPRIX_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_MEMBER_MENU)
            {
                this.TYPE_MEMBER_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_INFO_MENU)
            {
                this.TYPE_INFO_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_SYSTEM_MENU)
            {
                this.TYPE_SYSTEM_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_MACINE_MENU)
            {
                this.TYPE_MACINE_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_TALENT_MENU)
            {
                this.TYPE_TALENT_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_SAVE_MENU)
            {
                this.TYPE_SAVE_MENU_Draw(g);
            }
            else if (this.type_ == TYPE_TALK)
            {
                this.TYPE_TALK_Draw(g);
            }
            else if (this.type_ == TYPE_EVENT)
            {
                this.TYPE_EVENT_Draw(g);
            }
            else if (this.type_ == TYPE_GETITEM || this.type_ == TYPE_NEW_ENTRY)
            {
                this.TYPE_GETITEM_Draw(g);
            }
            else if (this.type_ == TYPE_CONFIG)
            {
                this.TYPE_CONFIG_Draw(g);
            }
            else if (this.type_ == TYPE_MANUAL)
            {
                this.TYPE_MANUAL_Draw(g);
            }
            else if (this.type_ == TYPE_NEWS)
            {
                this.TYPE_NEWS_Draw(g);
            }
            else if (this.type_ != TYPE_WAIT && this.type_ != TYPE_ENDING)
            {
                if (this.type_ == TYPE_CLEARPOINT)
                {
                    this.TYPE_CLEARPOINT_Draw(g);
                }
                else if (this.type_ == TYPE_MAKE_TEAM)
                {
                    this.TYPE_MAKE_TEAM_Draw(g);
                }
                else if (this.type_ == TYPE_CIRCUIT_INFO)
                {
                    this.TYPE_CIRCUIT_INFO_Draw(g);
                }
                else if (this.type_ == TYPE_RACE_READY || this.type_ == TYPE_ENTRY_MACHINE || this.type_ == TYPE_RACE_READY_RETRY)
                {
                    this.TYPE_RACE_READY_Draw(g);
                }
                else if (this.type_ == TYPE_ENTRY_GRANDPRIX)
                {
                    this.TYPE_ENTRY_GRANDPRIX_Draw(g);
                }
                else if (this.type_ == TYPE_ENTRY_RACE || this.type_ == TYPE_MATCHRACE_ENTRY || this.type_ == TYPE_MATCHRACE_REVANGE || this.type_ == TYPE_RIVALRACE_ENTRY || this.type_ == TYPE_LVUP_RACE)
                {
                    this.TYPE_ENTRY_RACE_Draw(g);
                }
                else if (this.type_ == TYPE_CREATE_CAR)
                {
                    this.TYPE_CREATE_CAR_Draw(g);
                }
                else if ((this.type_ == TYPE_GROUPINFO && this.scrollValue_ == 0) || this.type_ == TYPE_RESEARCH_GROUP || this.type_ == TYPE_DEVCAR_GROUP || this.type_ == TYPE_TUNEUP_GROUP || this.type_ == TYPE_RACE_GROUP || this.type_ == TYPE_EMPROY_GROUP || this.type_ == TYPE_EVOLUTION_GROUP || this.type_ == TYPE_ANALYSIS_GROUP)
                {
                    this.TYPE_GROUPINFO_Draw(g);
                }
                else if (this.type_ == TYPE_GARAGE || this.type_ == TYPE_RACE_MACHINE || this.type_ == TYPE_REPAIR_CAR || this.type_ == TYPE_MODELCAR_INFO)
                {
                    this.TYPE_GARAGE_Draw(g);
                }
                else if (this.type_ == TYPE_MEMBERLIST || this.type_ == TYPE_OFFERLIST || (this.type_ == TYPE_GROUPINFO && this.scrollValue_ == 1) || this.type_ == TYPE_MEC_TRAINING_MEMBER)
                {
                    this.TYPE_MEMBERLIST_Draw(g);
                }
                else if (this.type_ == TYPE_OFFER || this.type_ == TYPE_LAYOFF || this.type_ == TYPE_MEMBER || this.type_ == TYPE_RECONTRACT || this.type_ == TYPE_DESIGNER_SELECT || this.type_ == TYPE_EXPERIMENTER_SELECT || this.type_ == TYPE_TESTER_SELECT || this.type_ == TYPE_USE_TOOL_CHARA || this.type_ == TYPE_USE_CHARA_TOOL)
                {
                    this.TYPE_OFFER_Draw(g);
                }
                else if (this.type_ == TYPE_REPORT)
                {
                    this.TYPE_REPORT_Draw(g);
                }
                else if (this.type_ == TYPE_SETUP)
                {
                    this.TYPE_SETUP_Draw(g);
                }
                else if (this.type_ == TYPE_SPONSOR_PAY)
                {
                    this.TYPE_SPONSOR_PAY_Draw(g);
                }
                else if (this.type_ == TYPE_DEVELOPED_MACHINE)
                {
                    this.TYPE_DEVELOPED_MACHINE_Draw(g);
                }
                else if (this.type_ == TYPE_UPGRADE_FINISH)
                {
                    this.TYPE_UPGRADE_FINISH_Draw(g);
                }
                else if (this.type_ == TYPE_ANALYSIS)
                {
                    this.TYPE_ANALYSIS_Draw(g);
                }
                else if (this.type_ == TYPE_PAINT)
                {
                    this.TYPE_PAINT_Draw(g);
                }
                else if (this.type_ == TYPE_TEAMINFO)
                {
                    this.TYPE_TEAMINFO_Draw(g);
                }
                else if (this.type_ == TYPE_SPONSOR_SPACE)
                {
                    this.TYPE_SPONSOR_SPACE_Draw(g);
                }
                else if (this.type_ == TYPE_SPONSOR_CONTRACT || this.type_ == TYPE_SPONSOR_INFO || this.type_ == TYPE_SPONSOR_INTRODUCTION)
                {
                    this.TYPE_SPONSOR_CONTRACT_Draw(g);
                }
                else if (this.type_ == TYPE_LABORATORY)
                {
                    this.TYPE_LABORATORY_Draw(g);
                }
                else if (this.type_ == TYPE_TRAINING || this.type_ == TYPE_LEVELUP)
                {
                    this.TYPE_TRAINING_Draw(g);
                }
                else if (this.type_ == TYPE_COMPOSE_PARTS_SELECT)
                {
                    this.TYPE_COMPOSE_PARTS_SELECT_Draw(g);
                }
                else if (this.type_ == TYPE_COMPOSE_MATERIAL)
                {
                    this.TYPE_COMPOSE_MATERIAL_Draw(g);
                }
                else if (this.type_ == TYPE_COMPOSE_EXECUTE)
                {
                    this.TYPE_COMPOSE_EXECUTE_Draw(g);
                }
                else if (this.type_ == TYPE_EQUIP_PARTS)
                {
                    this.TYPE_EQUIP_PARTS_Draw(g);
                }
                else if (this.type_ == TYPE_HEAD_SELECT)
                {
                    this.TYPE_HEAD_SELECT_Draw(g);
                }
                else if (this.type_ == TYPE_BUILD_INFO)
                {
                    this.TYPE_BUILD_INFO_Draw(g);
                }
                else if (this.type_ == TYPE_STORE || this.type_ == TYPE_GARBAGE || this.type_ == TYPE_EVOLUTION_SELECT)
                {
                    this.TYPE_STORE_Draw(g);
                }
                else if (this.type_ == TYPE_BUILD)
                {
                    this.TYPE_BUILD_Draw(g);
                }
            }
            // The second dispatch chain runs after the first whatever the first drew. A type drawn
            // by the first chain and not named here still reaches the process_ fallback at the
            // end.
            if (this.type_ == TYPE_GIFT || this.type_ == TYPE_WAIRO_GIFT || this.type_ == TYPE_SPONSOR_REWARDS || this.type_ == TYPE_RANKUP || this.type_ == TYPE_MATCHRACE_RESULT || this.type_ == TYPE_RIVALRACE_RESULT || this.type_ == TYPE_OWNER_SKILL || this.type_ == TYPE_MATCH_GIFT || this.type_ == TYPE_FRIEND_GIFT)
            {
                this.TYPE_GIFT_Draw(g);
            }
            else if (this.type_ == TYPE_CAR_SHOP || this.type_ == TYPE_ITEM_SHOP || this.type_ == TYPE_TREASURE_SHOP || this.type_ == TYPE_PAWN_SHOP)
            {
                this.TYPE_CAR_SHOP_Draw(g);
            }
            else if (this.type_ == TYPE_FRIEND_INVITE)
            {
                this.TYPE_FRIEND_INVITE_Draw(g);
            }
            else if (this.type_ == TYPE_LOTTERY)
            {
                this.TYPE_LOTTERY_Draw(g);
            }
            else if (this.type_ == TYPE_GARAGE_LIST)
            {
                this.TYPE_GARAGE_LIST_Draw(g);
            }
            else if (this.type_ == TYPE_DESIGN || this.type_ == TYPE_EXPERIMENT || this.type_ == TYPE_TEST)
            {
                this.TYPE_DESIGN_Draw(g);
            }
            else if (this.type_ == TYPE_NITRO_CHARGE)
            {
                this.TYPE_NITRO_CHARGE_Draw(g);
            }
            else if (this.type_ == TYPE_TECHNOLOGY)
            {
                this.TYPE_TECHNOLOGY_Draw(g);
            }
            else if (this.type_ == TYPE_TECHNOLOGY_LVUP)
            {
                this.TYPE_TECHNOLOGY_LVUP_Draw(g);
            }
            else if (this.type_ == TYPE_PRESENT)
            {
                this.TYPE_PRESENT_Draw(g);
            }
            else if (this.type_ == TYPE_MEC_TRAINING_PLAN)
            {
                this.TYPE_MEC_TRAINING_PLAN_Draw(g);
            }
            else if (this.type_ != TYPE_MEC_TRAINING_SELECT)
            {
                if (this.type_ == TYPE_MEC_TRAINING_RESULT)
                {
                    this.TYPE_MEC_TRAINING_RESULT_Draw(g);
                }
                else if (this.type_ == TYPE_LVUP_SKILL_SELECT || this.type_ == TYPE_SKILL_INFO)
                {
                    this.TYPE_LVUP_SKILL_SELECT_Draw(g);
                }
                else if (this.type_ == TYPE_LVUP_SKILL)
                {
                    this.TYPE_LVUP_SKILL_Draw(g);
                }
                else if (this.type_ == TYPE_PARTS_INFO)
                {
                    this.TYPE_PARTS_INFO_Draw(g);
                }
                else if (this.type_ == TYPE_ENTRY_LIST || this.type_ == TYPE_LVUP_RACE_LIST)
                {
                    this.TYPE_ENTRY_LIST_Draw(g);
                }
                else if (this.type_ == TYPE_LICENSE)
                {
                    this.TYPE_LICENSE_Draw(g);
                }
                else if (this.type_ == TYPE_LOGIN_BONUS)
                {
                    this.TYPE_LOGIN_BONUS_Draw(g);
                }
                else if (this.type_ == TYPE_LOGIN_NEWS)
                {
                    this.TYPE_LOGIN_NEWS_Draw(g);
                }
                else if (this.type_ == TYPE_MATCHRACE_LOG)
                {
                    this.TYPE_MATCHRACE_LOG_Draw(g);
                }
                else if (this.type_ == TYPE_TUNE_MACHINE_LIST)
                {
                    this.TYPE_TUNE_MACHINE_LIST_Draw(g);
                }
                else if (this.type_ == TYPE_TUNE_MACHINE)
                {
                    this.TYPE_TUNE_MACHINE_Draw(g);
                }
                else if (this.type_ == TYPE_TUNEUPD_MACHINE)
                {
                    this.TYPE_TUNEUPD_MACHINE_Draw(g);
                }
                else if (this.type_ == TYPE_CAR_COLOR_SELECT)
                {
                    this.TYPE_CAR_COLOR_SELECT_Draw(g);
                }
                else if (this.type_ == TYPE_STATUS_HINT)
                {
                    this.TYPE_STATUS_HINT_Draw(g);
                }
                else if (this.type_ == TYPE_BUILD_LIST)
                {
                    this.TYPE_BUILD_LIST_Draw(g);
                }
                else if (this.type_ == TYPE_USE_TOOL)
                {
                    this.TYPE_USE_TOOL_Draw(g);
                }
                else if (this.type_ == TYPE_EVOLUTION_WINDOW)
                {
                    this.TYPE_EVOLUTION_WINDOW_Draw(g);
                }
                else if (this.type_ == TYPE_EVOLUTION)
                {
                    this.TYPE_EVOLUTION_Draw(g);
                }
                else if (this.type_ == TYPE_OWNER_INFO)
                {
                    this.TYPE_OWNER_INFO_Draw(g);
                }
                else if (this.type_ == TYPE_BUILD_UPGRADE)
                {
                    this.TYPE_BUILD_UPGRADE_Draw(g);
                }
                else if (this.type_ == TYPE_TECH_UPGRADE)
                {
                    this.TYPE_TECH_UPGRADE_Draw(g);
                }
                else if (this.type_ == TYPE_LICENSE_ACQUIRE)
                {
                    this.TYPE_LICENSE_ACQUIRE_Draw(g);
                }
                else if (this.type_ == TYPE_RANK)
                {
                    this.TYPE_RANK_Draw(g);
                }
                else if (this.type_ == TYPE_FRIENDAUB_GET)
                {
                    this.TYPE_FRIENDAUB_GET_Draw(g);
                }
                else if (this.type_ == TYPE_FRIENDAUB_EDIT)
                {
                    this.TYPE_FRIENDAUB_EDIT_Draw(g);
                }
                else if (this.type_ == TYPE_BOX_OPEN)
                {
                    this.TYPE_BOX_OPEN_Draw(g);
                }
                else if (this.type_ == TYPE_MARKET_NOTES)
                {
                    this.TYPE_MARKET_NOTES_Draw(g);
                }
                else if (this.type_ == TYPE_BILLING_ERR)
                {
                    this.TYPE_BILLING_ERR_Draw(g);
                }
                else if (this.type_ == TYPE_BUY_BILLING_ITEM)
                {
                    this.TYPE_BUY_BILLING_ITEM_Draw(g);
                }
                else if (this.type_ == TYPE_RECEIVED_MARKET || this.type_ == TYPE_RECEIVED_INSTALLBONUS)
                {
                    this.TYPE_RECEIVED_MARKET_Draw(g);
                }
                else if (this.type_ == TYPE_KIYAKU)
                {
                    this.TYPE_KIYAKU_Draw(g);
                }
                else if (this.type_ == TYPE_MARKET_RIREKI)
                {
                    this.TYPE_MARKET_RIREKI_Draw(g);
                }
                else if (this.process_ != null && this.process_.draw_ != null)
                {
                    this.process_.draw_(g);
                }
            }
            // Reaching this point with a job active is possible only for lottery, because other
            // types returned earlier. Mode parameter 0 lays the indicator over the drawn content.
            if (this.thState_ != THSTATE_NONE && THMODEPARAMS[this.thMode_][0] == 0)
            {
                this.apdat_.DrawConnecting(g, TYPE_PARTS_INFO, TYPE_PARTS_INFO);
            }
        }


        /// <summary>
        /// Runs base.Finish and then per-type cleanup, and always returns true. Exceptions are
        /// caught only in the flag-clearing block at the end.
        /// </summary>
        public override bool Finish()
        {
            base.Finish();
            // Stops sound 34 when a build-info form for a building whose model id is 241 closes.
            if (this.type_ == TYPE_BUILD_INFO && this.building_ != null && this.building_.model_.id_ == 241)
            {
                this.apdat_.resSound_.sound[34].Stop();
            }
            // Calls EndEquip on every garage car, not only the one shown.
            if (this.type_ == TYPE_GARAGE || this.type_ == TYPE_RACE_MACHINE)
            {
                for (int i = 0; i < this.apdat_.garage_.Count; i++)
                {
                    this.apdat_.garage_[i].EndEquip();
                }
            }
            if (this.type_ == TYPE_MAIN_MENU)
            {
                this.apdat_.frmGame_.shopPanel_.Close(false);
            }
            // Disposes the shared society and lottery resources and clears the fields, so later
            // code finds null rather than a disposed object.
            if (this.type_ == TYPE_LICENSE_ACQUIRE)
            {
                if (this.apdat_.resSociety_ != null)
                {
                    this.apdat_.resSociety_.Dispose();
                }
                this.apdat_.resSociety_ = null;
            }
            if (this.type_ == TYPE_LOTTERY)
            {
                if (this.lotMan_ != null)
                {
                    this.lotMan_.Dispose();
                }
                this.lotMan_ = null;
                if (this.apdat_.resLottery_ != null)
                {
                    this.apdat_.resLottery_.Dispose();
                }
                this.apdat_.resLottery_ = null;
            }
            // The head background image is released for every type that created one.
            if (this.imgHeadBack_ != null)
            {
                this.imgHeadBack_.Dispose();
                this.imgHeadBack_ = null;
            }
            // For training, an energy below value4_ when the form closes sets the put-skill
            // trigger for the character's group. TYPE_MEC_TRAINING_MEMBER is passed as the single
            // trigger value.
            if (this.type_ == TYPE_TRAINING && this.chara_.energy_ < this.value4_)
            {
                this.apdat_.SetPutSkillTrigger(this.apdat_.groups_[this.chara_.GetGroup()], new int[]
                {
                    TYPE_MEC_TRAINING_MEMBER
                });
            }
            // Runs only when page_ is a valid index into list1_ and the garage index stored there
            // is in range. A car that no group holds is given to a group.
            if (this.type_ == TYPE_GARAGE && this.list1_.Length > 0 && 0 <= this.page_ && this.page_ < this.list1_.Length && this.list1_[this.page_] < this.apdat_.garage_.Count)
            {
                Car car = this.apdat_.garage_[this.list1_[this.page_]];
                bool flag = false;
                foreach (Group group in this.apdat_.groups_)
                {
                    if (group.car_ == car)
                    {
                        flag = true;
                    }
                }
                if (!flag)
                {
                    Group group2 = null;
                    Group group3 = null;
                    // Neither loop breaks, so the last match wins in each. A group without a car
                    // is preferred; otherwise the last group whose mecWork_ is 0, 2 or 4, or 7
                    // with parts work data.
                    foreach (Group group4 in this.apdat_.groups_)
                    {
                        if (group4.car_ == null)
                        {
                            group2 = group4;
                        }
                        if (group4.mecWork_ == 0 || group4.mecWork_ == 2 || group4.mecWork_ == 4 || (group4.mecWork_ == 7 && group4.mecData_.type_ == DataPack.TYPE_PARTS))
                        {
                            group3 = group4;
                        }
                    }
                    Group group5 = (group2 != null) ? group2 : group3;
                    // The car is placed only when the chosen group's CheckWorkCar returns false,
                    // and the room objects of that group are then rebuilt.
                    if (group5 != null && !group5.CheckWorkCar())
                    {
                        group5.SetCar(car);
                        this.apdat_.ResetRoomObjects(group5.id_);
                    }
                }
            }
            // Event resources are disposed in reverse order, each slot is nulled, and then the
            // array is dropped.
            if (this.resEvents_ != null)
            {
                for (int j = this.resEvents_.Length - 1; j >= 0; j--)
                {
                    if (this.resEvents_[j] != null)
                    {
                        this.resEvents_[j].Dispose();
                    }
                    this.resEvents_[j] = null;
                }
                this.resEvents_ = null;
            }
            // Circuit images are disposed only when refImgCircuits_ is false. When it is true,
            // only this form's reference to the arrays is dropped.
            if (this.imgCircuits_ != null)
            {
                if (!this.refImgCircuits_)
                {
                    for (int k = this.imgCircuits_.Length - 1; k >= 0; k--)
                    {
                        for (int l = this.imgCircuits_[k].Length - 1; l >= 0; l--)
                        {
                            if (this.imgCircuits_[k][l] != null)
                            {
                                this.imgCircuits_[k][l].Dispose();
                            }
                            this.imgCircuits_[k][l] = null;
                        }
                        this.imgCircuits_[k] = null;
                    }
                }
                this.imgCircuits_ = null;
            }
            // Leaving the paint screen rebuilds the resource list from the room defaults plus
            // every human in allHumans_, and passes it to UpdateResource.
            if (this.type_ == TYPE_PAINT)
            {
                java.util.Vector vector = new java.util.Vector();
                this.apdat_.AddRoomDefaultResource(vector);
                for (int m = 0; m < this.apdat_.allHumans_.Size(); m++)
                {
                    vector.AddElement(this.apdat_.allHumans_.ElementAt(m));
                }
                this.apdat_.UpdateResource(vector);
            }
            // The manual form passes its own resource list in ary3_ to UpdateResource when it
            // closes.
            if (this.type_ == TYPE_MANUAL && this.ary3_ != null)
            {
                this.apdat_.UpdateResource(this.ary3_);
            }
            if (this.type_ == TYPE_ENTRY_GRANDPRIX && this.imgCircuits_ != null)
            {
                for (int n = this.imgCircuits_.Length - 1; n >= 0; n--)
                {
                    if (this.imgCircuits_[n] != null)
                    {
                        for (int num = this.imgCircuits_[n].Length - 1; num >= 0; num--)
                        {
                            if (this.imgCircuits_[n][num] != null)
                            {
                                this.imgCircuits_[n][num].Dispose();
                            }
                            this.imgCircuits_[n][num] = null;
                        }
                    }
                }
            }
            // save_.ints[8] is set to the ride character before the delayed script runs, so the
            // script can read it.
            if (this.delayEvent_ != null)
            {
                this.apdat_.save_.ints[8] = this.delayEvent_.rideChara_;
                this.apdat_.ExecuteScript(this.apdat_.GetDelayScript(this.delayEvent_.delayId_), true, this.delayEvent_.args_, this.delayEvent_.argi_, this.delayEvent_.line_);
            }
            // Match-race log entries that were read lose their new mark.
            if (this.type_ == TYPE_MATCHRACE_LOG)
            {
                for (int num2 = 0; num2 < this.apdat_.matchLog_.Length; num2++)
                {
                    for (int num3 = 0; num3 < this.apdat_.matchLog_[num2].Count; num3++)
                    {
                        if (this.apdat_.matchLog_[num2][num3].read_)
                        {
                            this.apdat_.matchLog_[num2][num3].new_ = false;
                        }
                    }
                }
            }
            // Runs only when a form exists below this one and its id is not 5, which is a
            // SubForm's id. Any exception in the block is swallowed so Finish still returns true.
            try
            {
                // Shop flags are cleared only for the car, item and treasure shops; the pawn shop
                // does not count.
                bool flag2 = this.type_ == TYPE_CAR_SHOP || this.type_ == TYPE_ITEM_SHOP || this.type_ == TYPE_TREASURE_SHOP;
                FormManager instance = FormManager.GetInstance();
                int formIndex = instance.GetFormIndex(this);
                if (formIndex - 1 >= 0 && instance.GetForm(formIndex - 1).GetId() != 5)
                {
                    // Each item marked read has read_ cleared. In the store it then loses
                    // storeNew_; elsewhere it loses new_, and shopNew_ too in a shop. For example,
                    // an item read in the item shop ends with read_, new_ and shopNew_ all false.
                    foreach (ItemData itemData in this.apdat_.itemData_)
                    {
                        if (itemData != null && itemData.read_)
                        {
                            itemData.read_ = false;
                            if (this.type_ == TYPE_STORE)
                            {
                                itemData.storeNew_ = false;
                            }
                            else
                            {
                                itemData.new_ = false;
                                if (flag2)
                                {
                                    itemData.shopNew_ = false;
                                }
                            }
                        }
                    }
                    foreach (CarData carData in this.apdat_.carData_)
                    {
                        if (carData != null && carData.read_)
                        {
                            carData.read_ = false;
                            // Car data works the same way, except that the tune-machine list
                            // clears tuneNew_ in place of new_.
                            if (this.type_ == TYPE_TUNE_MACHINE_LIST)
                            {
                                carData.tuneNew_ = false;
                            }
                            else
                            {
                                carData.new_ = false;
                                if (flag2)
                                {
                                    carData.shopNew_ = false;
                                }
                            }
                        }
                    }
                    // Parts, licence, sale-part and entry data always lose new_ with read_; only
                    // parts data also loses shopNew_, and only in a shop.
                    foreach (PartsData partsData in this.apdat_.partsData_)
                    {
                        if (partsData != null && partsData.read_)
                        {
                            partsData.new_ = false;
                            partsData.read_ = false;
                            if (flag2)
                            {
                                partsData.shopNew_ = false;
                            }
                        }
                    }
                    foreach (LicenseData licenseData in this.apdat_.licenseData_)
                    {
                        if (licenseData != null && licenseData.read_)
                        {
                            licenseData.new_ = false;
                            licenseData.read_ = false;
                        }
                    }
                    if (this.apdat_.salePartsList_ != null)
                    {
                        foreach (Parts parts in this.apdat_.salePartsList_)
                        {
                            if (parts != null && parts.read_)
                            {
                                parts.new_ = false;
                                parts.read_ = false;
                            }
                        }
                    }
                    foreach (EntryData entryData in this.apdat_.entryData_)
                    {
                        if (entryData != null && entryData.read_)
                        {
                            entryData.new_ = false;
                            entryData.read_ = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }


        /// <summary>
        /// Adds nothing to the base resume.
        /// </summary>
        public override bool Resume()
        {
            return base.Resume();
        }

        /// <summary>
        /// Returns false only when _update does; every early exit before that returns true or the
        /// result of a push or pop.
        /// </summary>
        public override bool Update()
        {
            base.Update();
            FormManager instance = FormManager.GetInstance();
            // untilActiveHide_ is reset on every update, so it hides the form in _draw until this
            // point at most.
            this.untilActiveHide_ = false;
            // While wait_ is positive, every form is redrawn and the count goes down by one. With
            // wait_ = 3, the first two calls return here; the third takes it to 0 and goes on in
            // the same call.
            if (this.wait_ > 0)
            {
                this.formMan_.DrawAllForms();
                this.wait_--;
                if (this.wait_ > 0)
                {
                    return true;
                }
            }
            this.apdat_.UpdatePlayTime();
            // Counts held direction keys. When two or more are held at once, the key buffer is
            // cleared so the combination is dropped.
            int num = 0;
            if (this.canvas_.CheckKeyState(KEY_UP))
            {
                num++;
            }
            if (this.canvas_.CheckKeyState(KEY_DOWN))
            {
                num++;
            }
            if (this.canvas_.CheckKeyState(KEY_LEFT))
            {
                num++;
            }
            if (this.canvas_.CheckKeyState(KEY_RIGHT))
            {
                num++;
            }
            if (num > 1)
            {
                this.canvas_.ClearKeyBuffer();
            }
            // The modulo wraps the counter without overflow: from 2147483646 the next value is
            // 2147483647 % 2147483647 = 0. It stays between 0 and 2147483646.
            this.loopCounter_ = (this.loopCounter_ + 1) % 2147483647;
            // Pressing soft label 23 while a job runs interrupts the HTTP request. A failure to
            // interrupt is ignored.
            if (this.thState_ == THSTATE_RUN && this.apdat_.IsPushSoftLabel(23))
            {
                try
                {
                    Http.Interrupt();
                }
                catch (Exception)
                {
                }
            }
            // While the job runs, the rest of Update and _update are skipped; only the title form
            // is framed, and only for team registration. After success or failure, the finally
            // resets thState_ to none and clears thResult_, unless something in between has set
            // the state back to running.
            if (this.thState_ != THSTATE_NONE)
            {
                if (this.thState_ == THSTATE_RUN)
                {
                    if (this.thMode_ == THMODE_TEAM_REGIST)
                    {
                        this.apdat_.frmTitle_.Frame();
                    }
                    return true;
                }
                KairoService instance2 = KairoService.GetInstance();
                try
                {
                    if (this.thState_ == THSTATE_OK)
                    {
                        // A successful team registration starts the history for owner_ and pops
                        // one form.
                        if (this.thMode_ == THMODE_TEAM_REGIST)
                        {
                            this.apdat_.history_.Start(this.owner_);
                            return this.Pop(1);
                        }
                        // Compensation entries are wrapped in apply tasks from last to first, and
                        // only enabled ones are queued. After SaveAll the task queue is updated
                        // and the received-market form is pushed.
                        if (this.thMode_ == THMODE_COMPENSATION)
                        {
                            BillingManager instance3 = BillingManager.GetInstance();
                            for (int i = this.compensation_.Length - 1; i >= 0; i--)
                            {
                                ApplyTask applyTask = new ApplyTask(this.compensation_[i]);
                                if (applyTask.Enable())
                                {
                                    instance3.AddApplyTask(applyTask);
                                }
                            }
                            instance2.SaveAll();
                            instance3.UpdateApplyTask(true);
                            this.PushReceivedMarket();
                            return true;
                        }
                        if (this.thMode_ == THMODE_MATCHRACE_SEARCH)
                        {
                            // A search made while a result list is already held subtracts 100
                            // money and autosaves; the first search does not.
                            if (this.matchRaceTeams_ != null)
                            {
                                this.apdat_.SubMoney(100L, true);
                                this.apdat_.AutoSave();
                            }
                            // thResult_ is read as an object array in a fixed order: teams,
                            // circuits, prizes and monies. The screen then moves to mode 2, frame
                            // 1, page 0, with value1_ at -1.
                            object[] array = (object[])this.thResult_;
                            this.matchRaceTeams_ = (List<OnlineTeam>)array[0];
                            this.matchRaceCircuits_ = (List<int[]>)array[1];
                            this.matchRacePrizes_ = (List<DataPack[]>)array[2];
                            this.matchRaceMonies_ = (List<int>)array[3];
                            this.mode_ = 2;
                            this.frame_ = 1;
                            this.page_ = 0;
                            this.value1_ = -1;
                        }
                        else if (this.thMode_ == THMODE_MATCHRACE_RANKING)
                        {
                            // The new ranking is adopted and the success flag set; the form stays
                            // open.
                            this.matchRanking_ = this.matchRankingNew_;
                            this.matchRankingSucceed_ = true;
                        }
                        else
                        {
                            if (this.thMode_ == THMODE_MATCHRACE_START)
                            {
                                // Index TYPE_BUILD_INFO of save_.ints is set to 1 and index 17 to
                                // the racer count before the race entry is decided and the form
                                // pops.
                                this.apdat_.save_.ints[TYPE_BUILD_INFO] = 1;
                                this.apdat_.save_.ints[17] = this.entry_.racers_.Length;
                                this.DecideRaceEntry(true);
                                return base.Pop();
                            }
                            if (this.thMode_ == THMODE_MATCHRACE_RESULT)
                            {
                                this.apdat_.AutoSave();
                                return base.Pop();
                            }
                            if (this.thMode_ == THMODE_SERVER_UPDATE)
                            {
                                this.apdat_.AutoSave();
                                this.DecideRaceEntry(true);
                                return base.Pop();
                            }
                            // A billing list in the treasure shop refreshes the sale list and
                            // restarts mode 2 at frame 0. This success path returns nothing, so
                            // Update goes on to the jingle and _update.
                            if (this.thMode_ == THMODE_BILLING_LIST)
                            {
                                if (this.type_ == TYPE_TREASURE_SHOP)
                                {
                                    this.UpdateSaleList();
                                    this.mode_ = 2;
                                    this.frame_ = 0;
                                }
                            }
                            else if (this.thMode_ == THMODE_BILLING_PURCHASE)
                            {
                                this.PushReceivedMarket();
                                return base.Pop();
                            }
                        }
                    }
                    else if (this.thState_ == THSTATE_NG)
                    {
                        // When the treasure shop cannot load its list and service flag 65536 is
                        // not yet on, four talk forms are pushed and the flag is turned on. Later
                        // failures therefore skip these talk forms.
                        if (this.thMode_ == THMODE_BILLING_LIST && this.type_ == TYPE_TREASURE_SHOP && !instance2.Check(65536))
                        {
                            base.Push(MakeTalkForm(this.chara_.id_, KairoText.LT("哎呀，<br>与本部的<co=60,100,200>通信</co>失败了。"), string.Empty));
                            base.Push(MakeTalkForm(this.chara_.id_, KairoText.LT("请确认电波与通信的状态后，<br>再到店里来吧……"), string.Empty));
                            base.Push(MakeTalkForm(this.chara_.id_, KairoText.LT("届时这里会摆满各种有用的商品。"), string.Empty));
                            base.Push(MakeTalkForm(this.chara_.id_, KairoText.LT("所以……<br>我会恭候您的再次光临。"), string.Empty));
                            instance2.On(65536);
                            if (this.type_ == TYPE_TREASURE_SHOP)
                            {
                                return true;
                            }
                            return base.Pop();
                        }
                        else if (this.thMode_ == THMODE_COMPENSATION && Http.PopErrorCode() == 210)
                        {
                            return base.Push(MakeDialog(Http.PopErrorText()));
                        }
                        else if (this.thMode_ == THMODE_BILLING_LIST && this.type_ != TYPE_TREASURE_SHOP)
                        {
                            return base.Pop();
                        }
                        else
                        {
                            if (this.thMode_ == THMODE_BILLING_PURCHASE)
                            {
                                return base.Pop();
                            }
                            // The message is chosen in order: a UserException's own message, a
                            // generic error for code 0, the server text for code 2, and a
                            // communication error for any other code.
                            if (this.thExp_ != null && this.thExp_ is SubForm.UserException)
                            {
                                this.Push(this.thExp_.Message);
                            }
                            else if (Http.GetErrorCode() == 0)
                            {
                                this.Push(MyFormBase.LT("发生了错误。"));
                            }
                            else if (Http.GetErrorCode() == 2)
                            {
                                this.Push(Http.GetErrorText());
                            }
                            else
                            {
                                this.Push(MyFormBase.LT("发生了通信错误。"));
                            }
                            return true;
                        }
                    }
                }
                finally
                {
                    if (this.thState_ != THSTATE_RUN)
                    {
                        this.thResult_ = null;
                        this.thState_ = THSTATE_NONE;
                    }
                }
            }
            // A queued jingle plays once and the queue is reset to -1, whether or not one was set.
            if (this.jingle_ != -1)
            {
                this.apdat_.PlayJingle(this.jingle_, 20);
            }
            this.jingle_ = -1;
            try
            {
                // The two shared common animations advance once per update. A failure here is
                // ignored so the update goes on.
                this.apdat_.resCom_.seb[0].Frame();
                this.apdat_.resCom_.seb[1].Frame();
            }
            catch
            {
            }
            // Debug builds run _update 20 times while key 16 is held, and 400 times when key 32 is
            // held too.
            int num2 = 1;
            if (Config.DEBUG && this.canvas_.CheckKeyState(16))
            {
                num2 = 20;
                if (this.canvas_.CheckKeyState(32))
                {
                    num2 = 400;
                }
            }
            bool flag = true;
            // The loop ends early when _update returns false, passing that result on, or when this
            // form is no longer on top, so a newly pushed form is not updated by the old one's
            // loop.
            for (int i = 0; i < num2; i++)
            {
                flag = this._update();
                if (!flag)
                {
                    return flag;
                }
                if (!this.apdat_.IsTopForm(this))
                {
                    break;
                }
            }
            // Soft labels are set after the updates, so they match the state the last _update
            // left.
            this.SetSoftLabel();
            return flag;
        }
    }
}
