/*
 * Routes each per-frame update of a SubForm to the handler for its current type_, runs the flow
 * where the player watches a movie offer in exchange for a reward, and applies shop purchases and
 * sales to the player's store and the visible goods list. It also holds the scroll, menu and
 * event-resource helpers that those screens share. They work on shared instance state: select_ is
 * the highlighted row, scrollValue_ is the first visible row, and frame_ is a 0–3 open-animation
 * counter. FrameMenu advances frame_ and reads input before DrawMenu uses it to size the box.
 * ShopBuyGoods and ShopPurchaseGoods edit dataTable_ and then clamp select_ and resync
 * scrollValue_ through ScrollUpdate.
 */
using java.lang;
using kairo.unity;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.sound;
using kairo.unity.surface;
using kairo.unity.ui;
using main;
using System;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{

        /// <summary>
        /// Picks an update handler from type_ through a chain of equality checks, so the first
        /// match wins. Several types share one handler, for example the three race-ready variants.
        /// The bool that comes back is the handler's own result. TYPE_MEC_TRAINING_SELECT, and any
        /// type not listed, does no work and returns true.
        /// </summary>
        private bool _update()
        {
            // The rank-up finish screen uses the same update logic as a plain dialog.
            if ((type_ == TYPE_DIALOG) || (type_ == TYPE_RANKUP_FINISH))
            {
                return TYPE_DIALOG_Update();
            }
            else if (type_ == TYPE_MAIN_MENU)
            {
                return TYPE_MAIN_MENU_Update();
            }
            else if (type_ == TYPE_RACE_MENU)
            {
                return TYPE_RACE_MENU_Update();
            }
            else if (type_ == TYPE_OFFICE_MENU)
            {
                return TYPE_OFFICE_MENU_Update();
            }
            else if (type_ == TYPE_GRANDPRIX_MENU)
            {
                return TYPE_GRANDPRIX_MENU_Update();
            }
            else if (type_ == TYPE_SYSTEM_MENU)
            {
                return TYPE_SYSTEM_MENU_Update();
            }
            else if (type_ == TYPE_MEMBER_MENU)
            {
                return TYPE_MEMBER_MENU_Update();
            }
            else if (type_ == TYPE_MACINE_MENU)
            {
                return TYPE_MACINE_MENU_Update();
            }
            else if (type_ == TYPE_TALENT_MENU)
            {
                return TYPE_TALENT_MENU_Update();
            }
            else if (type_ == TYPE_TEAMINFO)
            {
                return TYPE_TEAMINFO_Update();
            }
            else if (type_ == TYPE_SAVE_MENU)
            {
                return TYPE_SAVE_MENU_Update();
            }
            else if (type_ == TYPE_TALK)
            {
                return TYPE_TALK_Update();
            }
            else if (type_ == TYPE_CREATE_CAR)
            {
                return TYPE_CREATE_CAR_Update();
            }
            else if (type_ == TYPE_EVENT)
            {
                return TYPE_EVENT_Update();
            }
            else if (type_ == TYPE_LAYOFF)
            {
                return TYPE_LAYOFF_Update();
            }
            else if (type_ == TYPE_GROUPINFO)
            {
                return TYPE_GROUPINFO_Update();
            }
            else if (type_ == TYPE_SETUP)
            {
                return TYPE_SETUP_Update();
            }
            else if ((type_ == TYPE_GETITEM) || (type_ == TYPE_NEW_ENTRY))
            {
                // An item-get screen and a new-entry screen share one handler.
                return TYPE_GETITEM_Update();
            }
            else if (type_ == TYPE_CONFIG)
            {
                return TYPE_CONFIG_Update();
            }
            else if (type_ == TYPE_MANUAL)
            {
                return TYPE_MANUAL_Update();
            }
            else if (type_ == TYPE_SAVE)
            {
                return TYPE_SAVE_Update();
            }
            else if (type_ == TYPE_NEWS)
            {
                return TYPE_NEWS_Update();
            }
            else if (type_ == TYPE_WAIT)
            {
                return TYPE_WAIT_Update();
            }
            else if (type_ == TYPE_CLEARPOINT)
            {
                return TYPE_CLEARPOINT_Update();
            }
            else if ((type_ == TYPE_GARAGE) || (type_ == TYPE_RACE_MACHINE))
            {
                // The garage and the race-machine screen use the same update routine.
                return TYPE_GARAGE_Update();
            }
            else if (type_ == TYPE_MAKE_TEAM)
            {
                return TYPE_MAKE_TEAM_Update();
            }
            else if ((type_ == TYPE_RACE_READY) || (type_ == TYPE_LVUP_RACE_READY) || (type_ == TYPE_RACE_READY_RETRY))
            {
                // All three race-ready variants, including level-up and retry, are handled
                // together.
                return TYPE_RACE_READY_Update();
            }
            else if ((type_ == TYPE_ENTRY_RACE) || (type_ == TYPE_ENTRY_GRANDPRIX) || (type_ == TYPE_MATCHRACE_ENTRY) || (type_ == TYPE_MATCHRACE_REVANGE) || (type_ == TYPE_RIVALRACE_ENTRY) || (type_ == TYPE_LVUP_RACE))
            {
                // Every entry-type screen (normal race, grand prix, match race and its rematch,
                // rival race, level-up race) goes through one entry handler.
                return TYPE_ENTRY_RACE_Update();
            }
            else if (type_ == TYPE_REPAIR_CAR)
            {
                return TYPE_REPAIR_CAR_Update();
            }
            else if ((type_ == TYPE_TRAINING) || (type_ == TYPE_LEVELUP))
            {
                return TYPE_TRAINING_Update();
            }
            else if (type_ == TYPE_RECONTRACT)
            {
                return TYPE_RECONTRACT_Update();
            }
            else if (type_ == TYPE_OFFER)
            {
                return TYPE_OFFER_Update();
            }
            else if (type_ == TYPE_MEMBER)
            {
                return TYPE_MEMBER_Update();
            }
            else if ((type_ == TYPE_USE_TOOL_CHARA) || (type_ == TYPE_USE_CHARA_TOOL))
            {
                return TYPE_USE_TOOL_CHARA_Update();
            }
            else if ((type_ == TYPE_MEMBERLIST) || (type_ == TYPE_OFFERLIST) || (type_ == TYPE_MEC_TRAINING_MEMBER))
            {
                // The member list, the offer list and the mechanic-training member list share a
                // single list handler.
                return TYPE_MEMBERLIST_Update();
            }
            else if (type_ == TYPE_SPONSOR_SPACE)
            {
                return TYPE_SPONSOR_SPACE_Update();
            }
            else if (type_ == TYPE_SPONSOR_INTRODUCTION)
            {
                return TYPE_SPONSOR_INTRODUCTION_Update();
            }
            else if (type_ == TYPE_SPONSOR_CONTRACT)
            {
                return TYPE_SPONSOR_CONTRACT_Update();
            }
            else if (type_ == TYPE_SPONSOR_INFO)
            {
                return TYPE_SPONSOR_INFO_Update();
            }
            else if (type_ == TYPE_CIRCUIT_INFO)
            {
                return TYPE_CIRCUIT_INFO_Update();
            }
            else if (type_ == TYPE_LABORATORY)
            {
                return TYPE_LABORATORY_Update();
            }
            else if (type_ == TYPE_TUNE_PARTS_LIST)
            {
                return TYPE_TUNE_PARTS_LIST_Update();
            }
            else if (type_ == TYPE_TUNE_MACHINE_LIST)
            {
                return TYPE_TUNE_MACHINE_LIST_Update();
            }
            else if ((type_ == TYPE_RESEARCH_GROUP) || (type_ == TYPE_DEVCAR_GROUP) || (type_ == TYPE_TUNEUP_GROUP) || (type_ == TYPE_EVOLUTION_GROUP) || (type_ == TYPE_ANALYSIS_GROUP))
            {
                // The five group screens (research, dev car, tune-up, evolution, analysis) are
                // driven by one handler.
                return TYPE_RESEARCH_GROUP_Update();
            }
            else if (type_ == TYPE_RACE_GROUP)
            {
                return TYPE_RACE_GROUP_Update();
            }
            else if (type_ == TYPE_EMPROY_GROUP)
            {
                return TYPE_EMPROY_GROUP_Update();
            }
            else if (type_ == TYPE_REPORT)
            {
                return TYPE_REPORT_Update();
            }
            else if (type_ == TYPE_SPONSOR_PAY)
            {
                return TYPE_SPONSOR_PAY_Update();
            }
            else if (type_ == TYPE_DEVELOPED_MACHINE)
            {
                return TYPE_DEVELOPED_MACHINE_Update();
            }
            else if ((type_ == TYPE_TUNEUPD_PARTS) || (type_ == TYPE_TUNEUPD_MACHINE))
            {
                return TYPE_TUNEUPD_PARTS_Update();
            }
            else if (type_ == TYPE_UPGRADE_FINISH)
            {
                return TYPE_UPGRADE_FINISH_Update();
            }
            else if (type_ == TYPE_ANALYSIS)
            {
                return TYPE_ANALYSIS_Update();
            }
            else if (type_ == TYPE_PAINT)
            {
                return TYPE_PAINT_Update();
            }
            else if (type_ == TYPE_COMPOSE_PARTS_SELECT)
            {
                return TYPE_COMPOSE_PARTS_SELECT_Update();
            }
            else if (type_ == TYPE_COMPOSE_MATERIAL)
            {
                return TYPE_COMPOSE_MATERIAL_Update();
            }
            else if (type_ == TYPE_COMPOSE_EXECUTE)
            {
                return TYPE_COMPOSE_EXECUTE_Update();
            }
            else if (type_ == TYPE_EQUIP_PARTS)
            {
                return TYPE_EQUIP_PARTS_Update();
            }
            else if (type_ == TYPE_HEAD_SELECT)
            {
                return TYPE_HEAD_SELECT_Update();
            }
            else if (type_ == TYPE_BUILD_INFO)
            {
                return TYPE_BUILD_INFO_Update();
            }
            else if ((type_ == TYPE_STORE) || (type_ == TYPE_GARBAGE) || (type_ == TYPE_EVOLUTION_SELECT))
            {
                // The store, the garbage screen and the evolution selection all use the store
                // update.
                return TYPE_STORE_Update();
            }
            else if (type_ == TYPE_BUILD)
            {
                return TYPE_BUILD_Update();
            }
            else if ((type_ == TYPE_GIFT) || (type_ == TYPE_WAIRO_GIFT) || (type_ == TYPE_SPONSOR_REWARDS) || (type_ == TYPE_MATCH_GIFT) || (type_ == TYPE_FRIEND_GIFT))
            {
                // All gift variants, including sponsor rewards, go through the gift handler.
                return TYPE_GIFT_Update();
            }
            else if ((type_ == TYPE_CAR_SHOP) || (type_ == TYPE_ITEM_SHOP) || (type_ == TYPE_TREASURE_SHOP) || (type_ == TYPE_PAWN_SHOP))
            {
                // The car, item, treasure and pawn shops share one shop update.
                return TYPE_CAR_SHOP_Update();
            }
            else if (type_ == TYPE_FRIEND_INVITE)
            {
                return TYPE_FRIEND_INVITE_Update();
            }
            else if (type_ == TYPE_LOTTERY)
            {
                return TYPE_LOTTERY_Update();
            }
            else if (type_ == TYPE_GARAGE_LIST)
            {
                return TYPE_GARAGE_LIST_Update();
            }
            else if ((type_ == TYPE_DESIGNER_SELECT) || (type_ == TYPE_CHANGE_COLOR) || (type_ == TYPE_CHANGE_MARK))
            {
                // Designer selection and the colour and mark change screens share one handler. The
                // creation and equip variants go to TYPE_DESIGN_Update below.
                return TYPE_DESIGNER_SELECT_Update();
            }
            else if ((type_ == TYPE_CREATE_COLOR) || (type_ == TYPE_CREATE_MARK) || (type_ == TYPE_EQUIP_MARK))
            {
                return TYPE_DESIGN_Update();
            }
            else if (type_ == TYPE_NITRO_CHARGE)
            {
                return TYPE_NITRO_CHARGE_Update();
            }
            else if (type_ == TYPE_TECHNOLOGY)
            {
                return TYPE_TECHNOLOGY_Update();
            }
            else if (type_ == TYPE_TECHNOLOGY_LVUP)
            {
                return TYPE_TECHNOLOGY_LVUP_Update();
            }
            else if (type_ == TYPE_PRESENT)
            {
                return TYPE_PRESENT_Update();
            }
            else if (type_ == TYPE_MEC_TRAINING_PLAN)
            {
                return TYPE_MEC_TRAINING_PLAN_Update();
            }
            else if (type_ == TYPE_MEC_TRAINING_SELECT)
            {
                // This type has no update work of its own, so it simply reports true.
                return true;
            }
            else if (type_ == TYPE_MEC_TRAINING_RESULT)
            {
                return TYPE_MEC_TRAINING_RESULT_Update();
            }
            else if ((type_ == TYPE_LVUP_SKILL_SELECT) || (type_ == TYPE_SKILL_INFO))
            {
                return TYPE_LVUP_SKILL_SELECT_Update();
            }
            else if (type_ == TYPE_LVUP_SKILL)
            {
                return TYPE_LVUP_SKILL_Update();
            }
            else if (type_ == TYPE_PARTS_INFO)
            {
                return TYPE_PARTS_INFO_Update();
            }
            else if (type_ == TYPE_RANKUP)
            {
                return TYPE_RANKUP_Update();
            }
            else if ((type_ == TYPE_ENTRY_LIST) || (type_ == TYPE_LVUP_RACE_LIST))
            {
                return TYPE_ENTRY_LIST_Update();
            }
            else if (type_ == TYPE_LICENSE)
            {
                return TYPE_LICENSE_Update();
            }
            else if (type_ == TYPE_LOGIN_BONUS)
            {
                return TYPE_LOGIN_BONUS_Update();
            }
            else if (type_ == TYPE_LOGIN_NEWS)
            {
                return TYPE_LOGIN_NEWS_Update();
            }
            else if (type_ == TYPE_MATCHRACE_LOG)
            {
                return TYPE_MATCHRACE_LOG_Update();
            }
            else if (type_ == TYPE_MATCHRACE_RESULT)
            {
                return TYPE_MATCHRACE_RESULT_Update();
            }
            else if (type_ == TYPE_RIVALRACE_RESULT)
            {
                return TYPE_RIVALRACE_RESULT_Update();
            }
            else if (type_ == TYPE_TUNE_MACHINE)
            {
                return TYPE_TUNE_MACHINE_Update();
            }
            else if (type_ == TYPE_CAR_COLOR_SELECT)
            {
                return TYPE_CAR_COLOR_SELECT_Update();
            }
            else if (type_ == TYPE_STATUS_HINT)
            {
                return TYPE_STATUS_HINT_Update();
            }
            else if (type_ == TYPE_BUILD_LIST)
            {
                return TYPE_BUILD_LIST_Update();
            }
            else if (type_ == TYPE_USE_TOOL)
            {
                return TYPE_USE_TOOL_Update();
            }
            else if (type_ == TYPE_EVOLUTION_WINDOW)
            {
                return TYPE_EVOLUTION_WINDOW_Update();
            }
            else if (type_ == TYPE_EVOLUTION)
            {
                return TYPE_EVOLUTION_Update();
            }
            else if (type_ == TYPE_MODELCAR_INFO)
            {
                return TYPE_MODELCAR_INFO_Update();
            }
            else if (type_ == TYPE_OWNER_INFO)
            {
                return TYPE_OWNER_INFO_Update();
            }
            else if (type_ == TYPE_OWNER_SKILL)
            {
                return TYPE_OWNER_SKILL_Update();
            }
            else if (type_ == TYPE_BUILD_UPGRADE)
            {
                return TYPE_BUILD_UPGRADE_Update();
            }
            else if (type_ == TYPE_TECH_UPGRADE)
            {
                return TYPE_TECH_UPGRADE_Update();
            }
            else if (type_ == TYPE_LICENSE_ACQUIRE)
            {
                return TYPE_LICENSE_ACQUIRE_Update();
            }
            else if (type_ == TYPE_RANK)
            {
                return TYPE_RANK_Update();
            }
            else if (type_ == TYPE_FRIENDAUB_GET)
            {
                return TYPE_FRIENDAUB_GET_Update();
            }
            else if (type_ == TYPE_FRIENDAUB_EDIT)
            {
                return TYPE_FRIENDAUB_EDIT_Update();
            }
            else if (type_ == TYPE_BOX_OPEN)
            {
                return TYPE_BOX_OPEN_Update();
            }
            else if (type_ == TYPE_COMPENSATION)
            {
                return TYPE_COMPENSATION_Update();
            }
            else if (type_ == TYPE_MARKET_NOTES)
            {
                return TYPE_MARKET_NOTES_Update();
            }
            else if (type_ == TYPE_BILLING_ERR)
            {
                return TYPE_BILLING_ERR_Update();
            }
            else if (type_ == TYPE_BUY_BILLING_ITEM)
            {
                return TYPE_BUY_BILLING_ITEM_Update();
            }
            else if ((type_ == TYPE_RECEIVED_MARKET) || (type_ == TYPE_RECEIVED_INSTALLBONUS))
            {
                return TYPE_RECEIVED_MARKET_Update();
            }
            else if (type_ == TYPE_KIYAKU)
            {
                return TYPE_KIYAKU_Update();
            }
            else if (type_ == TYPE_MARKET_RIREKI)
            {
                return TYPE_MARKET_RIREKI_Update();
            }
            else if (type_ == TYPE_CHINDON)
            {
                return TYPE_CHINDON_Update();
            }
            // Reached only when type_ matched no branch above. Such a form is treated as still
            // running.
            return true;
        }

        /// <summary>
        /// 珍童ｾﾝｻｰﾌｫｰﾑ作成
        /// </summary>
        public static SubForm CreateChindon()
        {
            // Only builds the form with the TYPE_CHINDON type. _update then sends it to
            // TYPE_CHINDON_Update each frame.
            return new SubForm(TYPE_CHINDON);
        }

        /// <summary>
        /// 珍童ｾﾝｻｰ初期化
        /// </summary>
        private void InitChindon()
        {
        }

        /// <summary>
        /// Walks the list at apdat_.humans_[4] in order and returns the first human whose
        /// chindonNumber_ is 0. It returns null when the list is empty or no entry matches.
        /// ProChindon treats that null as a reason to close the form.
        /// </summary>
        public game.Human GetChindonTrack()
        {
            for (int num = 0; num < apdat_.humans_[4].Size(); num++)
            {
                // The list holds untyped elements, so each one is cast to game.Human. An element
                // of another type would throw here.
                game.Human human = (game.Human)apdat_.humans_[4].ElementAt(num);
                if (human.chindonNumber_ == 0)
                {
                    return human;
                }
            }
            return null;
        }

        /// <summary>
        /// 珍童ｾﾝｻｰ処理
        /// </summary>
        private bool ProChindon()
        {

            // Holds the chosen dialog option. 0 means the first button.
            int selecter = 0;
            game.Human human = GetChindonTrack();

            // With no matching human there is nothing to drive, so the form pops itself right
            // away.
            if (human == null)
            {
                return Pop();
            }

            // 開始
            if (processStep_ == STEP_CHINDON_START)
            {
                // Counts every time the flow is started, whether or not a movie is watched
                // afterwards.
                human.chindonTalkCnt_++;

                // A save slot, indexed by the TYPE_USE_CHARA_TOOL constant, acts as a one-shot
                // flag. When it is 1 it is reset to 0, a different event plays, and the form
                // closes without offering the movie.
                if (apdat_.save_.ints[TYPE_USE_CHARA_TOOL] == 1)
                {
                    apdat_.save_.ints[TYPE_USE_CHARA_TOOL] = 0;
                    apdat_.ExecEvent(468, null, null);
                    return Pop();
                }

                // 初回
                if (human.chindonReadCnt_ == 0)
                {
                    // A first-time visitor gets an introductory event and then the yes/no prompt.
                    apdat_.ExecEvent(463, null, null);
                    processStep_ = STEP_CHINDON_START_SELECT;
                }
                // 非初回
                else
                {
                    // CMが終わっていたらﾀﾞｲｱﾛｸﾞ表示
                    if (human.chindonCmEnd_)
                    {
                        // Once the ad flag is set, a returning visitor only sees an event and the
                        // flow ends here.
                        apdat_.ExecEvent(465, null, null);
                        return Pop();
                    }
                    // CMを見るか
                    apdat_.ExecEvent(464, null, null);
                    processStep_ = STEP_CHINDON_START_SELECT;
                }
            }
            // 選択
            else if (processStep_ == STEP_CHINDON_START_SELECT)
            {
                // The prompt takes two frames. On the first pass dialog_ is null, so the dialog is
                // created and pushed. On a later pass dialog_ is set again, which means the player
                // has answered and the result can be read.
                if (dialog_ == null)
                {
                    // The button labels are separated by a tab. The first label maps to result 0.
                    dialog_ = MakeDialog("观看广告，获得徽章吧!!", "是\t否");
                    return Push(dialog_);
                }
                else
                {
                    selecter = dialog_.result_;
                    // Clearing dialog_ makes the next entry into this step build a fresh dialog
                    // rather than reuse a stale result.
                    dialog_ = null;

                    // Yを選んだら通信開始
                    if (selecter == 0)
                    {
                        // Accepting starts movie playback through the shared singleton. The step
                        // then switches to polling its state on later frames.
                        system.tapjoy.MyTapjoy myTapjoy = system.tapjoy.MyTapjoy.GetInstance();
                        myTapjoy.ShowMovie();
                        processStep_ = STEP_CHINDON_START_APP;
                    }
                    else
                    {
                        // Any answer other than the first button cancels the flow.
                        return Pop();
                    }
                }
            }
            //　開始誘導通信中
            else if (processStep_ == STEP_CHINDON_START_APP)
            {
                // Polled once per update while playback runs. States other than Failed and
                // Completed fall through to return true, so the form keeps waiting.
                system.tapjoy.MyTapjoy myTapjoy = system.tapjoy.MyTapjoy.GetInstance();
                system.tapjoy.ui.Tapjoy.OfferState offerState = myTapjoy.GetOfferState();
                if (offerState == system.tapjoy.ui.Tapjoy.OfferState.Failed)
                {
                    // On failure this form pops first, and only then is an error dialog pushed.
                    Pop();
                    return Push(MakeDialog(MyFormBase.LT("通信失败了。")));
                }
                else if (offerState == system.tapjoy.ui.Tapjoy.OfferState.Completed)
                {
                    // A completed viewing raises the watch count before the reward decision is
                    // made.
                    human.chindonReadCnt_++;

                    // CM見たら1/2の確率でﾀﾞｲｱﾛｸﾞなしに
                    if ((human.chindonReadCnt_ >= 1) && (main.Util.Random(2) == 0))
                    {
                        for (int num = 0; num < apdat_.humans_[4].Size(); num++)
                        {
                            game.Human human2 = (game.Human)apdat_.humans_[4].ElementAt(num);
                            human2.chindonCmEnd_ = true;
                            human2.ClearScript();
                        }
                    }

                    // Reads the flag just set in the loop above, so which event plays depends on
                    // that random roll.
                    if (human.chindonCmEnd_)
                    {
                        apdat_.ExecEvent(467, null, null);
                    }
                    else
                    {
                        apdat_.ExecEvent(466, null, null);
                    }
                    // The result is saved before the form closes, so the higher watch count and
                    // any flag changes persist.
                    apdat_.AutoSave();
                    return Pop();
                }
            }
            // Every path that does not close the form ends here, so the form stays on the stack
            // for the next frame.
            return true;
        }

        /// <summary>
        /// 珍童ｾﾝｻｰ描画
        /// </summary>
        private void DrawChindon(Graphics g)
        {
            // The connection indicator appears only while the movie state is being polled, the one
            // step with no dialog of its own.
            if (processStep_ == STEP_CHINDON_START_APP)
            {
                system.form.ConnectForm.DrawConnect(g);
            }
        }

        /// <summary>
        /// Buys one unit of goods and hands back a new DataPack wrapping what was added to the
        /// store. It returns null if the goods type is not item, parts, parts data or kit. Only one
        /// currency is charged, chosen in this order: points if GetPrice reports any, else medals,
        /// else money. Afterwards the limited stock is reduced, the goods leave every page once
        /// sold out, and the selection and scroll are brought back into range.
        /// </summary>
        public game.DataPack ShopBuyGoods(game.DataPack goods, bool free = false)
        {
            game.DataPack dataPack = null;
            int point;
            int medal;
            long price = GetPrice(goods, out point, out medal);
            if (point > 0)
            {
                apdat_.SubPoint(point);
            }
            else if (medal > 0)
            {
                apdat_.SubMedal(medal, 4);
            }
            else if (price > 0)
            {
                apdat_.SubMoney(price, true);
            }
            if (goods.type_ == game.DataPack.TYPE_ITEM)
            {
                // Fuel (category 6), nitro (7) and grain (15) refills are a percentage of the
                // maximum, capped by the room left. For example, a value of 50 with a fuel maximum
                // of 200 and 150 held gives 50 * 200 / 100 = 100, which is capped to 200 - 150 =
                // 50. Integer division drops any fraction. Other categories keep num at 0.
                data.ItemData itemData = goods.Get<data.ItemData>();
                int num = 0;
                if (itemData.category_ == 6)
                {
                    num = AppData.ClampMax(itemData.data_[0][0] * apdat_.GetFuelMax() / 100, apdat_.GetFuelMax() - apdat_.GetFuel());
                }
                if (itemData.category_ == 7)
                {
                    num = AppData.ClampMax(itemData.data_[0][0] * apdat_.GetNitroMax() / 100, apdat_.GetNitroMax() - apdat_.GetNitro());
                }
                if (itemData.category_ == 15)
                {
                    num = AppData.ClampMax(itemData.data_[0][0] * apdat_.GetGrainMax() / 100, apdat_.GetGrainMax() - apdat_.GetGrain());
                }

                // 残り個数が存在する場合、使用時、処理個数を減らす
                if (itemData.Check(256) && (itemData.saleNum_ > 0))
                {
                    itemData.saleNum_--;
                }
                try
                {
                    // num goes to the item's script both as a comma-formatted string and as the
                    // single element of an int array.
                    apdat_.ExecuteScript(itemData.execsScript_, true, MyFormBase.Comma(num), new int[]
                    {
                        num
                    }, 0);
                }
                catch (System.Exception)
                {
                }
                apdat_.store_.Add(itemData, 1);
                itemData.buyNum_++;
                dataPack = new game.DataPack(itemData);
            }
            else if ((goods.type_ == game.DataPack.TYPE_PARTS) || (goods.type_ == game.DataPack.TYPE_PARTSDATA))
            {
                // A TYPE_PARTS entry already holds a Parts instance, which is copied so the shop
                // entry and the stored copy stay separate. A TYPE_PARTSDATA entry holds only
                // definition data, so a new Parts with no team is built from it.
                game.Parts parts = (goods.type_ != game.DataPack.TYPE_PARTS) ? null : goods.Get<game.Parts>();
                if (parts == null)
                {
                    data.PartsData partsData = goods.Get<data.PartsData>();
                    parts = new game.Parts((data.TeamData)null);
                    parts.Init(partsData);
                }
                else
                {
                    parts = new game.Parts(parts);
                }
                apdat_.store_.Add(parts, true);
                dataPack = new game.DataPack(parts);
            }
            else if (goods.type_ == game.DataPack.TYPE_KIT)
            {
                // The kit is copied as well, so later edits to the stored kit do not change the
                // shop entry.
                game.CarKit carKit = new game.CarKit(goods.Get<game.CarKit>());
                apdat_.store_.Add(carKit);
                dataPack = new game.DataPack(carKit);
            }
            bool flag = false;
            // num_ of -1 means unlimited stock and is never decremented. Any other value drops by
            // one, and reaching zero or below marks the goods as sold out.
            if (goods.num_ != -1)
            {
                goods.num_--;
                if (goods.num_ <= 0)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                for (int i = 0; i < dataTable_.Count; i++)
                {
                    // The same goods object can appear on several pages, so it is removed from
                    // every page's list.
                    dataTable_[i].List.Remove(goods);
                }
            }
            // Keeps select_ inside the current page after a removal. For a list of 3 with select_
            // at 3, ClampMax gives 2. For an empty list ClampMax gives -1 and ClampMin lifts that
            // to 0.
            select_ = AppData.ClampMin(AppData.ClampMax(select_, dataTable_[page_].List.Count - 1), 0);
            ScrollUpdate(dataTable_[page_].List.Count, scrollMax_);
            apdat_.PlaySe(TYPE_OFFER);
            // This runs for every purchase, whether or not the goods sold out.
            shopBuyCount_++;
            return dataPack;
        }

        /// <summary>
        /// Sells goods back, the reverse of ShopBuyGoods. The one-argument GetPrice value is always
        /// added as money, and the goods are removed from the store by type. A TYPE_PARTSDATA entry
        /// matches no branch, so it only credits money and touches the stock count.
        /// </summary>
        public void ShopPurchaseGoods(game.DataPack goods)
        {
            long price = GetPrice(goods);
            apdat_.AddMoney(price, true);
            if (goods.type_ == game.DataPack.TYPE_ITEM)
            {
                data.ItemData item = goods.Get<data.ItemData>();
                apdat_.store_.Sub(item, 1);
            }
            else if (goods.type_ == game.DataPack.TYPE_PARTS)
            {
                game.Parts parts = goods.Get<game.Parts>();
                apdat_.store_.Sub(parts);
            }
            else if (goods.type_ == game.DataPack.TYPE_KIT)
            {
                game.CarKit item2 = goods.Get<game.CarKit>();
                apdat_.store_.Sub(item2);
            }
            // Same stock rule as buying: -1 is unlimited. Selection and scroll are re-clamped only
            // when the entry actually leaves the lists.
            if (goods.num_ != -1)
            {
                goods.num_--;
                if (goods.num_ <= 0)
                {
                    for (int i = 0; i < dataTable_.Count; i++)
                    {
                        dataTable_[i].List.Remove(goods);
                    }
                    select_ = AppData.ClampMin(AppData.ClampMax(select_, dataTable_[page_].List.Count - 1), 0);
                    ScrollUpdate(dataTable_[page_].List.Count, scrollMax_);
                }
            }
            shopBuyCount_++;
        }

        /// <summary>
        /// Moves select_ with the up and down keys over num rows and keeps the visible window
        /// following it.
        /// </summary>
        private void ScrollControl(int num, int showMax)
        {
            select_ = ScrollControl(num, showMax, select_);
        }

        /// <summary>
        /// Returns the new index with wrap-around. With num = 5, up from 0 gives (0 - 1 + 5) % 5 =
        /// 4 and down from 4 gives 0. Adding num before the modulo keeps the result from going
        /// negative. An empty list returns 0 and leaves scrollValue_ untouched.
        /// </summary>
        private int ScrollControl(int num, int showMax, int value)
        {
            if (num <= 0)
            {
                return 0;
            }
            if (canvas_.CheckKeyRepeat(KEY_UP))
            {
                value = (value - 1 + num) % num;
            }
            else if (canvas_.CheckKeyRepeat(KEY_DOWN))
            {
                value = (value + 1) % num;
            }
            ScrollUpdate(num, showMax, value);
            return value;
        }

        public void ScrollUpdate(int num, int showMax)
        {
            ScrollUpdate(num, showMax, select_);
        }

        /// <summary>
        /// Adjusts scrollValue_ so that row value falls inside the window of showMax rows starting
        /// at scrollValue_. It then pulls the window back so it does not run past the last row. For
        /// example, with num = 10, showMax = 4 and scrollValue_ = 0, value 6 sets scrollValue_ to 6
        /// - 3 = 3, so rows 3 to 6 show.
        /// </summary>
        public void ScrollUpdate(int num, int showMax, int value)
        {
            if (num <= 0)
            {
                return;
            }
            // The value is below the window, so the window slides down until value is its last
            // row.
            if (value >= scrollValue_ + showMax)
            {
                scrollValue_ = value - (showMax - 1);
            }
            // The value is above the window, so value becomes the first visible row.
            if (value < scrollValue_)
            {
                scrollValue_ = value;
            }
            // This fixes a window that hangs past the end, for example after rows were removed.
            // With num = 5, showMax = 4 and scrollValue_ = 3, the loop steps down to 1. When num
            // is below showMax it stops at 0.
            while (scrollValue_ > 0 && num < scrollValue_ + showMax)
            {
                scrollValue_--;
            }
        }

        /// <summary>
        /// Registers a thin touch strip, 3 wide, just right of wnd[7], running from wnd[6] to
        /// wnd[8] and lengthened by expand. The touch option carries the row count, the window size
        /// and selectValueType for the touch handler.
        /// </summary>
        private void DrawScroll(Graphics g, int[] wnd, int num, int showMax, int expand, int selectValueType)
        {
            int num2 = 0;
            int num3 = 0;
            // The group-info screen stretches the strip. At the top position it adds 30 to the
            // height. Once scrolled, it starts 15 higher and adds 15, so the strip covers a
            // different span.
            if (type_ == TYPE_GROUPINFO)
            {
                if (scrollValue_ == 0)
                {
                    num2 = 0;
                    num3 = 30;
                }
                else
                {
                    num2 = -15;
                    num3 = 15;
                }
            }
            surface.GameView.AddTouch(g, 12, wnd[7] + 2, wnd[6] + 1 + num2, 3, wnd[8] - wnd[6] - 2 + expand + num3, 262144, TouchOption.Create(new int[]
            {
                    num,
                    showMax,
                    selectValueType
            }));
        }

        /// <summary>
        /// Registers the same strip as the other overload without the group-info adjustment. The
        /// value argument does not affect the region.
        /// </summary>
        private void DrawScroll(Graphics g, int[] wnd, int num, int showMax, int expand, int value, int selectValueType)
        {
            surface.GameView.AddTouch(g, 12, wnd[7] + 2, wnd[6] + 1, 3, wnd[8] - wnd[6] - 2 + expand, 262144, TouchOption.Create(new int[]
            {
                    num,
                    showMax,
                    selectValueType
            }));
        }

        private void DrawHorizontalScroll(Graphics g, int[] wnd, int y, int num, int showMax)
        {
            // The bar spans from wnd[9] + 3 to wnd[7] - 3 and is 3 high. scrollValue_ is the
            // position out of a maximum of num - 1, with showMax as the visible size.
            apdat_.DrawHorizontallScroll(g, wnd[9] + 3, y, wnd[7] - 3 - (wnd[9] + 3), 3, scrollValue_, num - 1, showMax);
        }

        /// <summary>
		/// メニュー追加
		/// </summary>
		private void AddMenu(int menuId, int state)
        {
            // A null list is treated as empty so the first call can append.
            if (menus_ == null)
            {
                menus_ = new int[0][];
            }
            // Each call allocates an array one longer, copies the old rows over and appends the
            // new row. Insertion order is the display order and the order select_ indexes.
            int[][] array = new int[menus_.Length + 1][];
            if (menus_.Length > 0)
            {
                JSystem.Arraycopy(menus_, 0, array, 0, menus_.Length);
            }
            // Each row is a pair: the menu id, which indexes MENU_STR and picks the icon, and a
            // state. A state of 0 draws the row greyed.
            array[array.Length - 1] = new int[]
            {
                    menuId,
                    state
            };
            menus_ = array;
        }

        /// <summary>
        /// メニュー描画
        /// </summary>
        /// <param name="g">描画ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="type">描画ﾀｲﾌﾟ</param>
        private void DrawMenu(Graphics g, int type)
        {
            DrawMenu(g, type, true);
        }

        /// <summary>
        /// Draws the menu box and its rows, and registers one touch area per row. type (0 to 2)
        /// picks the box width and the row background sprites. Any other value throws when the
        /// width array is indexed. frame_ scales the box from 0 to full size over three frames, so
        /// FrameMenu should be called each frame to grow it. Each row is 28 high.
        /// </summary>
        private void DrawMenu(Graphics g, int type, bool cursor)
        {
            int ui = 28;
            // The box height is 3 plus 28 per row. For 4 rows that gives 115.
            int num = ui * menus_.Length + 3;
            int[] array = new int[]
            {
                    TYPE_SPONSOR_INTRODUCTION,
                    TYPE_COMPOSE_EXECUTE,
                    TYPE_RESEARCH_GROUP
            };
            int num2 = array[type];
            int num3 = 0;
            int num4 = 0;
            int gameWidth = view_.GetGameWidth();
            int gameHeight = view_.GetGameHeight();
            // When the box would pass the right or bottom edge of the game area, num3 and num4
            // become negative offsets from the graphics origin that pull it back inside.
            if (g.GetOriginX() + num2 > gameWidth)
            {
                num3 = gameWidth - num2 - g.GetOriginX();
            }
            if (g.GetOriginY() + num > gameHeight)
            {
                num4 = gameHeight - num - g.GetOriginY();
            }
            g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
            // Two outlines one pixel apart, followed by a zero-height line that draws the top edge
            // in a third colour. Each is scaled by frame_ / 3 for the opening animation.
            g.DrawRect(num3, num4, num2 * frame_ / 3, num * frame_ / 3);
            g.SetColor(Graphics.GetColorOfRGB(174, 175, 177));
            g.DrawRect(num3, num4, (num2 - 1) * frame_ / 3, (num - 1) * frame_ / 3);
            g.SetColor(Graphics.GetColorOfRGB(TYPE_COMPOSE_CAR_SELECT, TYPE_BUILD_INFO, TYPE_UPGRADE_FINISH));
            g.DrawRect(num3, num4, (num2 - 1) * frame_ / 3, 0f);
            for (int i = 0; i < menus_.Length; i++)
            {
                int[] array2 = menus_[i];
                int num5 = 1000 * frame_ / 3;
                // Each menu type owns two background frames: type * 2 for a normal row and the
                // next one for the selected row.
                int ch = type * 2;
                if (i == select_)
                {
                    ch++;
                }
                apdat_.DrawSeb(g, num3 + 1, num4 + 1 + ui * i, apdat_.resCom_.seb[12], apdat_.resCom_.img, ch, num5, num5);
                int num6 = num3 + 10;
                if (type == 0)
                {
                    num6 += 10;
                }
                int num7 = num4 + 5 + ui * i;
                int x = num6;
                int num8 = num7 + 5;
                // On the main menu each row gets an icon picked from its menu id. The label is
                // centred a little right of the box middle, and touches are registered with id 8
                // rather than 9. Ids not listed keep icon 0.
                if (type_ == TYPE_MAIN_MENU)
                {
                    int ch2 = 0;
                    int num9 = array2[0];
                    if (num9 == 10)
                    {
                        ch2 = 3;
                    }
                    if (num9 == 13)
                    {
                        ch2 = 4;
                    }
                    if (num9 == 0)
                    {
                        ch2 = 5;
                    }
                    if (num9 == 17)
                    {
                        ch2 = 0;
                    }
                    if (num9 == 27)
                    {
                        ch2 = 21;
                    }
                    if (num9 == 18)
                    {
                        ch2 = 2;
                    }
                    if (num9 == 10)
                    {
                        ch2 = 3;
                    }
                    if (num9 == 26)
                    {
                        ch2 = 21;
                    }
                    if (num9 == 19)
                    {
                        ch2 = 1;
                    }
                    if (num9 == 11)
                    {
                        ch2 = 4;
                    }
                    int[] sprite = apdat_.resCom_.seb[8].GetSprite(ch2, 0);
                    // The icon is scaled to a height of MENU_ICON_SIZE, with the width scaled in
                    // proportion from the sprite's own size.
                    apdat_.DrawSebScale(g, num6 - 16 - 1, num7 - 1, apdat_.resCom_.seb[8], ch2, sprite[4] * MENU_ICON_SIZE / sprite[5], MENU_ICON_SIZE);
                    x = num3 + num2 / 2 + 11;
                    // The touch code combines 131072 with the row index, so the handler can tell
                    // which row was hit.
                    surface.GameView.AddTouch(g, 8, num3, num4 + ui * i, num2, ui + 2, 131072 | i);
                }
                else
                {
                    if (type_ == TYPE_SAVE_MENU)
                    {
                        x = num6 - 4;
                    }
                    else
                    {
                        x = num6;
                    }
                    surface.GameView.AddTouch(g, 9, num3, num4 + ui * i, num2, ui + 2, 131072 | i);
                }
                if (i == select_)
                {
                    // The selected row's text is drawn one pixel higher than the others.
                    num8--;
                }
                if (array2[1] == 0)
                {
                    g.SetColor(Graphics.GetColorOfRGB(TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT, TYPE_MATCHRACE_RESULT));
                }
                else if (i != select_)
                {
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                }
                string text = MENU_STR[array2[0]];
                Font font = g.GetFont(null);
                int size = font.GetSize();
                if (type_ == TYPE_MAIN_MENU)
                {
                    g.DrawString(MENU_STR[array2[0]], x, num8, 2);
                }
                else
                {
                    // In English mode the label moves 2 pixels to the left.
                    g.DrawString(MENU_STR[array2[0]], x + ((!MyFormBase.En()) ? 0 : -2), num8);
                }
                bool flag = CheckNewMenu(array2[0]);
                if (flag)
                {
                    apdat_.resCom_.DrawSeb(g, num6 - 20, num7 - 3, 16);
                }
                if (CheckConnectMenuGuide(array2[0]) && cursor && apdat_.IsTopForm(this))
                {
                    // The guide marker shifts by one pixel every 10 loop ticks, since loopCounter_
                    // / 10 % 2 alternates between 0 and 1. It shows only when the cursor is
                    // enabled and this form is on top.
                    apdat_.resCom_.DrawSeb(g, num3 + num2 - 5 - loopCounter_ / 10 % 2, num7 + 7, TYPE_MEC_TRAINING_PLAN, 3);
                }
                if (i == select_ && cursor && apdat_.IsTopForm(this))
                {
                    int num10 = 0;
                    if (type == 2)
                    {
                        num10 = 3;
                    }
                    // The cursor goes to the right of the box when the box starts left of that x
                    // position, otherwise to its left.
                    if (num3 < TYPE_PARTS_INFO)
                    {
                        apdat_.resCom_.seb[0].Draw(g, num3 + 1 + num2 + 1 + num10, num4 + 5 + ui * i + 8, apdat_.resCom_.img, -1);
                    }
                    else
                    {
                        apdat_.resCom_.seb[1].Draw(g, num3 - 2, num4 + 5 + ui * i + 8, apdat_.resCom_.img, -1);
                    }
                }
            }
        }

        private int[] FrameMenu()
        {
            return FrameMenu(-1);
        }

        /// <summary>
        /// Runs one frame of menu input. It grows the open animation, redraws every form, and moves
        /// the selection with wrap-around. It returns the selected {menuId, state} row on confirm
        /// and null otherwise. menus_ must hold at least one row, because the wrap divides by its
        /// length. On cancel, result_ gets backResult (-1 by default) and the form pops, unless a
        /// popup panel is open, in which case only the panel is closed.
        /// </summary>
        private int[] FrameMenu(int backResult)
        {
            // Caps frame_ at 3, the full size that DrawMenu scales against.
            frame_++;
            if (frame_ > 3)
            {
                frame_ = 3;
            }
            formMan_.DrawAllForms();
            if (canvas_.CheckKeyRepeat(KEY_UP))
            {
                select_ = (select_ + menus_.Length - 1) % menus_.Length;
            }
            if (canvas_.CheckKeyRepeat(KEY_DOWN))
            {
                select_ = (select_ + 1) % menus_.Length;
            }
            // Left and right act as back and confirm only on the main menu itself, or on a SubForm
            // with id 5 stacked directly above a main-menu SubForm.
            bool flag = false;
            if (type_ == TYPE_MAIN_MENU)
            {
                flag = true;
            }
            else
            {
                int formIndex = formMan_.GetFormIndex(this);
                if (formIndex > 0)
                {
                    kairo.unity.form.FormBase form = formMan_.GetForm(formIndex - 1);
                    if (form.GetId() == 5 && ((SubForm)form).type_ == TYPE_MAIN_MENU)
                    {
                        flag = true;
                    }
                }
            }
            if (canvas_.CheckKeyPulse(KEY_CENTER) || (flag && canvas_.CheckKeyPulse(KEY_RIGHT)))
            {
                // Setting frame_ to 3 on confirm draws the box at full size before control leaves
                // the menu.
                frame_ = 3;
                formMan_.DrawAllForms();
                return menus_[select_];
            }
            if (apdat_.IsPushSoftLabel(3) || (flag && canvas_.CheckKeyPulse(KEY_LEFT)))
            {
                if (apdat_.frmGame_.popupPanel_.IsOpen())
                {
                    apdat_.frmGame_.popupPanel_.Close(false);
                }
                else
                {
                    result_ = backResult;
                    Pop();
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the graphics of at most one event loaded. index selects a resource number from
        /// eventIds_. If that resource is already loaded nothing changes, not even the animation.
        /// If it is not, every loaded resource is disposed first and then the new one is loaded.
        /// </summary>
        private void SetEvent(int index)
        {
            int num = eventIds_[index];
            if (resEvents_[num] == null)
            {
                for (int i = 0; i < resEvents_.Length; i++)
                {
                    if (resEvents_[i] != null)
                    {
                        resEvents_[i].Dispose();
                    }
                    resEvents_[i] = null;
                }
                // The file names are built from the resource number, so resource 2 reads img2.inf
                // and seb2.inf.
                resEvents_[num] = new ResourceManager("img" + num + ".inf", "seb" + num + ".inf", null, null, null, null, null);
                resEvents_[num].Load(RecordStore.ReadRecord(1, 3), 3);
                // A fresh load restarts the open animation and every event animation counter.
                frame_ = 0;
                if (eventAnim_ != null)
                {
                    for (int i = 0; i < eventAnim_.Length; i++)
                    {
                        eventAnim_[i] = 0;
                    }
                }
                // Only on the event screen, resources 0 and 1 also choose jingle 5 or 6. Other
                // resources leave jingle_ as it was.
                if (type_ == TYPE_EVENT)
                {
                    if (num == 0)
                    {
                        jingle_ = 5;
                    }
                    if (num == 1)
                    {
                        jingle_ = 6;
                    }
                }
            }
        }
	}
}
