/*
 * Runs the per-frame update for several SubForm dialog types, each handler returning true to stay
 * open or the result of Push or Pop. Most handlers first look at a child form kept in dialog_,
 * acting on its type_ and result_ and then clearing it. After that they read keys: left and right
 * cycle page_ with modular wrap, Enter commits or pushes a new child, and soft label 3 pops.
 * page_, select_, mode_ and frame_ carry each dialog's state from one update to the next, so a
 * child pushed in one update is handled in a later one.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using java.lang;
using java.io;
using java.util;
using kairo.unity.form;
using kairo.unity.sound;
using kairo.unity.graph;
using kairo.unity.ui;
using kairo.unity.util;
using data;
using game;
using main;
using kairo.common.cfg;
using game.map;
using game.multiplay;
using game.ui;
using form;

namespace form
{
	public partial class SubForm :  MyFormBase, JRunnable
	{

		/// <summary>
		/// When the group-choice child returns a group index, commits the evolution: the group gets
		/// mechanic work 7, the target data_, the chosen material and the cost. The material is
		/// then consumed by its type, research is deducted, and the form pops with 1. Without a
		/// committed choice, the update handles paging between targets and choosing a material.
		/// </summary>
		private bool TYPE_EVOLUTION_WINDOW_Update()
		{
			//■TYPE_EVOLUTION_WINDOW
			if(dialog_!=null) {
				if(dialog_.type_==TYPE_EVOLUTION_GROUP 
						&& dialog_.result_!=-1) 
				{
					// result_ is the index into apdat_.groups_ that the group-choice child picked.
					int n = dialog_.result_;
					Group group = apdat_.groups_[n];
					
					apdat_.save_.ints[8] = (group.GetMainTalkChara());
					apdat_.ExecEvent(392, LT(data_.GetName()), null);

					// cost is taken here and deducted from research only after the material is
					// consumed.
					int cost = apdat_.GetEvolutionCost(data_);
					group.SetMechanicWork(7, 0, false);
					group.mecData_ = data_;
					group.evolMaterial_ = dataList_[select_];
					group.mecCostPoint_ = (apdat_.
							GetEvolutionCost(data_));
					// An evolving car is put into state 6 and handed to the group.
					if(data_.type_==DataPack.TYPE_CAR) {
						Car car = data_.Get<Car>();
						car.ChangeState(6);
						group.SetCar(car);
					}
					
					Store store = Store.GetInstance();
					// The material is the dataList_ entry at select_, the one the player
					// highlighted before pushing the child.
					DataPack dataPack = dataList_[select_];
					if(dataPack.type_==DataPack.TYPE_CAR) {
						Car car = dataPack.Get<Car>();
						car.RemoveAllParts();
						apdat_.RemoveGarageCar(car);
					} else if(dataPack.type_==DataPack.TYPE_KIT) {
						store.Sub(dataPack.Get<CarKit>());
					} else if(dataPack.type_==DataPack.TYPE_PARTS) {
						Parts parts = dataPack.Get<Parts>();
						Car car = parts.GetEquipCar();
						if(car!=null) {
							// Every slot of the equipped car that holds this parts instance is
							// cleared before the parts leave the store.
							for(int i = 0; i < car.parts_.Length; i++) {
								if(car.parts_[i] == parts) {
									car.parts_[i] = null;
								}
							}
						}
						store.Sub(parts);
					}

					apdat_.SubResearch(cost);
					apdat_.ResetRoomObjects(group.id_);
					
					return Pop(1);
				} else {
					// Any other child, or one with result_ -1, is dropped without side effects.
					dialog_ = null;
				}
			}

			// The old page is kept so the window is rebuilt only when paging actually changed it.
			int page = page_;
			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				// Adding Size() keeps the left operand non-negative, because C# % keeps the
				// dividend's sign. With 3 pages, page 0 goes to (0+3-1)%3 = 2. ary1_ must be
				// non-empty, since % 0 throws.
				page_ = (page_+ ary1_.Size()-1)% ary1_
						.Size();
			}
			if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				// With 3 pages, page 2 goes to (2+1+3)%3 = 0.
				page_ = (page_+1+ ary1_.Size())% ary1_
						.Size();
			}
			if(page!=page_) {
				data_ = (DataPack) ary1_.ElementAt(page_);
				ResetEvolutionWindow();
			}
			// The Count > 0 guard keeps the modulo from dividing by zero when no material exists.
			if(dataList_.Count > 0 && canvas_.CheckKeyRepeat(KeyEvent.VK_PAGE_UP))
			{
				select_ = (select_-1+dataList_.Count)%dataList_.Count;
			}
			if(dataList_.Count > 0 && canvas_.CheckKeyRepeat(KeyEvent.VK_PAGE_DOWN))
			{
				select_ = (select_+1+dataList_.Count)%dataList_.Count;
			}
			
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER))
			{
				//■進化
				bool max = false;
				// Type codes 3, 9 and 1 are the car, kit and parts cases read through Get<Car>,
				// Get<CarKit> and Get<Parts>. The limit comes from the car_, kit_ or parts_ field,
				// not from data_.
				if(data_.type_ ==  (3)) {
					max = data_.Get<Car>().grade_ >= car_.GetGradeLimit();
				} else if(data_.type_ ==  (9)) {
					max = data_.Get<CarKit>().grade_ >= kit_.GetGradeLimit();
				} else if(data_.type_ ==  (1)) {
					max = data_.Get<Parts>().grade_>=parts_.GetGradeLimit();
				}
				if(max) {
					return Push(LT("没有能用来\n进化的技术。"));
				}
				// With no material, the message names the grade below the current one. A later
				// non-null car_, kit_ or parts_ overrides an earlier one, and the name stays empty
				// if all three are null.
				if(dataList_.Count <= 0)
				 {
					string name = string.Empty;
					if(car_!=null) {
						name = car_.GetData().GetName((car_.grade_-1));
					}
					if(kit_!=null) {
						name = kit_.GetData().GetName((kit_.grade_-1));
					}
					if(parts_!=null) {
						name = parts_.GetData().GetName((parts_.grade_-1));
					}
					
					return Push(LT("<0>", name));
				}
				int cost = apdat_.GetEvolutionCost(data_);
				if(!apdat_.CheckPoint(cost)) {
					return Push("<pic=pt>研究数据不足。", 1, cost);
				}

				// The group-choice child carries data_; its result_ is read at the top of a later
				// update.
				dialog_ = new SubForm(TYPE_EVOLUTION_GROUP);
				dialog_.data_ = data_;
				return Push(dialog_);
			}
			
			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true; 
		}

		/// <summary>
		/// Uses an item as a state machine on mode_: 0 waits for confirmation, 1 plays the use and
		/// applies effects, 2 waits on a sound and then snapshots staff, 3 shows the released list,
		/// and 4 plays a jingle and runs an event. frame_ counts updates within the current mode.
		/// </summary>
		private bool TYPE_USE_TOOL_Update()
		{
			//■TYPE_USE_TOOL
			//■アイテムを使用
			if(dialog_!=null) {
				//■TYPE_OFFERLIST
				if(dialog_.type_==TYPE_OFFERLIST) {
					// The offer list has closed, so the current staff ids are compared with the
					// list2_ snapshot from mode 2. Any change in count or order consumes one box
					// item. For example, a snapshot [4,7] against current [4,7,9] differs in
					// count.
					ItemData boxItem = apdat_.itemData_[TYPE_BOX_OPEN];
					bool b = false;
					List<Character> staffs = apdat_.GetStaffs((-1));
					if(staffs.Count!=list2_.Length) {
						b = true;
					} else {
						// The loop does not stop early; b only ever turns true.
						for(int j = 0; j < staffs.Count; j++) {
							if(list2_[j]
									!=staffs[j].id_)
							 {
								b = true;
							}
						}
					}
					if(b) {
						apdat_.PlaySe(50);
						boxItem.SubStock(1);
						Push(LT("<0>退役了。", 
								boxItem.name_));
					}
					return Pop();
				}
				// A type-1 child answering 0 restarts at mode 2 from frame 0.
				if(dialog_.type_ ==  (1)) {
					if(dialog_.result_ ==  (0)) {
						frame_ = 0;
						mode_ = 2;
					}
					dialog_ = null;
				}
			}
			
			if(mode_ ==  (0)) {
				//■確認中
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					//■使用
					frame_ = 0;
					mode_ = 1;
					// The box-open item skips the use animation; nulling list1_ makes mode 2
					// rebuild the lists. Flag 1024 is checked last, so it overrides both cases and
					// sends the item to mode 4.
					if(itemData_.id_==TYPE_BOX_OPEN) {
						mode_ = 2;
						list1_ = null;
					}
					if(itemData_.Check(1024)) {
						mode_ = 4;
					}
				} else if(apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if(mode_ ==  (1)) {
				//■使用中
				if(frame_ ==  (10)) {
					apdat_.PlaySe(7);
					// Items with flag 1024 keep their stock.
					if(!itemData_.Check(1024)) {
						itemData_.SubStock(1);
					}
					// useAfter_ of -1 means no follow-up item; otherwise it indexes itemData_ and
					// that item gains one stock.
					if(itemData_.useAfter_!=-1) {
						apdat_.itemData_[itemData_.
							useAfter_].AddStock(1);
					}
					if(itemData_.useTime_!=-1) {
						apdat_.AddUsingItem(itemData_.id_);
					}
					// A script item pops right after its script runs, so the Enter check below is
					// not reached.
					if(itemData_.isUseScript_) {
						apdat_.ExecuteScript(itemData_.
								useScript_, 
								true, null, null, 0);
						return Pop();
					}
				}
				// Enter closes the form only while switch1_ is set.
				if(switch1_&&canvas_.CheckKeyPulse(
						KeyEvent.VK_ENTER))
				{
					return Pop();
				}
				frame_++;
			} else if(mode_==2) {
				//■スカウトサポート
				if(frame_==0) {
					apdat_.PlaySe(TYPE_COMPOSE_PARTS_SELECT);
				}
				if(list1_==null&&frame_>0) {
					//■スタッフキット更新
					if(frame_>=TYPE_OFFER||apdat_.resSound_
							.sound[TYPE_COMPOSE_PARTS_SELECT]
							.GetState()!=2) {
						// list1 ends up holding employed characters (employCount_ > 0) that are
						// not among the current staff.
						List<Character> list1 = new List<Character>();
						foreach(Character ch in apdat_
								.characters_) 
						{
							if(ch!=null)
							if(ch.employCount_>0) {
								list1.Add(ch);
							}
						}
						List<Character> list2 = apdat_.GetStaffs((-1));
						foreach(Character ch in list2) {
							list1.Remove(ch);
						}
						list1_ = new int[list1.Count];
						for(int i = 0; i < list1_.Length; i++) {
							// Each such character's team_ is cleared while its id is recorded.
							list1[i].team_ = null;
							list1_[i] = list1[i].id_;
						}
						// list2_ is the staff snapshot that the offer-list branch above compares
						// against.
						list2_ = new int[list2.Count];
						for(int i = 0; i < list2.Count; i++) {                                                                                                                                                                                    
							list2_[i] = list2[i].id_;
						}
						// list1_ is non-null from here on, so the rebuild runs only once.
						mode_ = 3;
						frame_ = 0;
					}
				}
				// frame_ advances only while mode 2 lasts, so mode 3 starts at frame 0.
				if(mode_==2) {
					frame_++;
				}
			} else if(mode_==3) {
				//■派遣表
				if(frame_==0&&list1_.Length==0) {
					apdat_.PlaySe(TYPE_MEMBERLIST);
				}
				if(frame_==0&&list1_.Length>0) {
					apdat_.PlaySe(7);
				}
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					// With nobody released, Enter just closes; otherwise the offer list is pushed
					// with the ids.
					if(list1_.Length==0) {
						return Pop();
					}
					dialog_ = new SubForm(TYPE_OFFERLIST);
					dialog_.list1_ = list1_;
					return Push(dialog_);
				}
				frame_++;
			} else if(mode_==4) {
				// Mode 4 starts a jingle, stops it at frame TYPE_TRAINING with an effect sound,
				// and from frame 50 runs the event matching the item id before popping with 1.
				if(frame_==0) {
					apdat_.PlayJingle(TYPE_MACINE_MENU, 20);
				}
				if(frame_==TYPE_TRAINING) {
					apdat_.PlayJingle((-1), 20);
					apdat_.PlaySe(TYPE_RACE_MACHINE);
				}
				if(frame_>=50) {
					if(itemData_.id_==TYPE_HEAD_SELECT) {
						apdat_.ExecEvent(386, null, null);
					}
					if(itemData_.id_==TYPE_BUILD_INFO) {
						apdat_.ExecEvent(394, null, null);
					}
					if(itemData_.id_==TYPE_UPGRADE_FINISH) {
						apdat_.ExecEvent(399, null, null);
					}
					return Pop(1);
				}
				frame_++;
			}
			return true;
		}
		
		
    
		/// <summary>
		/// Lists buildings in 7 visible rows. Enter pushes an info dialog for the selected
		/// building, then pops this list and returns Pop's result.
		/// </summary>
		private bool TYPE_BUILD_LIST_Update()
		{
			//■TYPE_BUILD_LIST
			ScrollControl(ary1_.Size(), 7);
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER))
			{
				SubForm dialog = new SubForm(TYPE_BUILD_INFO);
				dialog.building_ = (Building) ary1_
						.ElementAt(select_);
				Push(dialog);
				return Pop();
			}

			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}
		
		/// <summary>
		/// Enter runs event 362 + select_, so select_ 2 runs event 364, and the form stays open.
		/// </summary>
		private bool TYPE_STATUS_HINT_Update()
		{
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER))
			{
				//■TYPE_STATUS_HINT
				apdat_.ExecEvent(362 + select_, 
						null, null);
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}
		
		/// <summary>
		/// Enter pops with select_ as the result and writes it to car_.color_ only when arg1_ is 1.
		/// Back pops without that result.
		/// </summary>
		private bool TYPE_CAR_COLOR_SELECT_Update()
		{
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER))
			{
				if(arg1_ ==  (1)) {
					car_.color_ = select_;
				}
				return Pop(select_);
			}

			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}
		
		/// <summary>
		/// When the group-choice child returns a group, assigns mechanic work 4 to it for the car
		/// at list1_[page_] and tune slot select_. It then deducts the research cost and runs the
		/// announcement event.
		/// </summary>
		private bool TYPE_TUNE_MACHINE_Update()
		{
			//■TYPE_TUNE_MACHINE
			if(dialog_!=null) {
				// A result_ of -1 drops the child without changes.
				if(dialog_.result_!=-1) {
					Group tuneMachine = apdat_.
							groups_[dialog_
							.result_];
					CarData carData = apdat_.
							carData_[list1_[
							page_]];
					int cost = carData.GetTuneResearch(
							select_);
					tuneMachine.SetMechanicWork(4, 0, 
							true);
					tuneMachine.mecCar_ = carData.id_;
					tuneMachine.mecCarTune_ = select_;
					tuneMachine.mecCostPoint_ = cost;
					apdat_.ResetRoomObjects(
							tuneMachine.id_);
					apdat_.SubResearch(cost);
					apdat_.save_.ints[8] = (tuneMachine
							.GetMainTalkChara());
					apdat_.ExecEvent(TYPE_CAR_COLOR_SELECT, 
							LT(carData.name_), null);
					// result_ -1 on commit contrasts with the back path, which returns the shown
					// car id.
					result_ = -1;
					return Pop();
				}
				dialog_ = null;
			}

			// Until event 211 counts as already run, each update starts it and skips all input.
			if(!apdat_.CheckAlreadyEvent(211)) {
				apdat_.ExecEvent(211, null, null);
				return true;
			}
			

			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				page_ = (page_-1+list1_.Length)%list1_.Length;
			}
			else if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				page_ = (page_+1+list1_.Length)%list1_.Length;
			}
			if(canvas_.CheckKeyRepeat(KeyEvent.VK_UP))
			{
				// select_ cycles through 4 tune slots: from 0, Up gives (0-1+4)%4 = 3.
				select_ = (select_-1+4)%4;
			}
			else if(canvas_.CheckKeyRepeat(KeyEvent.VK_DOWN))
			{
				select_ = (select_+1+4)%4;
			}
			
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)
					||apdat_.IsPushSoftLabel(1))
			{
				CarData carData = apdat_.carData_[
						list1_[page_]];
				// Tuning is allowed only below the slot's tune maximum and while no group is
				// already tuning this car (-1 from GetTuneCarGroup).
				if(carData.tuneCount_[select_] < carData
						.GetTuneMax()&&apdat_
						.GetTuneCarGroup(carData.id_) ==  (-1)) {
					int cost = carData.GetTuneResearch(
							select_);
					// A zero cost skips the check; otherwise save_.ints[21] must reach the cost.
					if(cost > 0&&apdat_.save_.ints[21] < cost) {
	 					return Push("<pic=pt>研究数据不足。", 1, cost);
					}
					apdat_.ExecEvent(TYPE_OWNER_INFO, 
							LT(carData.name_), null);
					// The child receives the car data and, in arg1_, the tune slot.
					dialog_ = new SubForm(TYPE_TUNEUP_GROUP);
					dialog_.carData_ = carData;
					dialog_.arg1_ = select_;
					return Push(dialog_);
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				// Back returns the currently shown car id through result_.
				result_ = list1_[page_];
				return Pop();
			}

			return true;
		}
		
		/// <summary>
		/// Waits until frame_ reaches 17, which the debug 0 key forces, then animates seb[4] and
		/// closes on Enter. A type-6 entry with value1_ 1 first moves the entry to state 4 and
		/// pushes a gift dialog listing its prize items.
		/// </summary>
		private bool TYPE_RIVALRACE_RESULT_Update()
		{
			//■TYPE_RIVALRACE_RESULT
			if(Config.DEBUG_CMD&&canvas_.CheckKeyState(KeyEvent.VK_0))
			{
				frame_ = 17;
			}

			if(frame_>=17)
			{
				apdat_.resCom_.seb[4].Frame();
				
				// && binds tighter than ||, so the test reads Enter or (debug build and key 0).
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)
						||Config.DEBUG_CMD
						&&canvas_.CheckKeyState(
						KeyEvent.VK_0))
				{
					if(entry_.type_ ==  (6)
							&&value1_ ==  (1)) {
						entry_.ChangeState(4);
						SubForm dialog = new 
								SubForm(TYPE_MATCH_GIFT);
						dialog.chara_ = chara_;
						dialog.ary1_ = new Vector();
						for(int i = 0; i < entry_
								.GetPrizeItemNum(); i++)
						{
							dialog.ary1_.Add(new DataPack(entry_
										.GetPrizeItem(i)));
						}
						Push(dialog);
					}
					return Pop();
				}
			}
			return true;
		}
		
		/// <summary>
		/// Same frame-17 gate as the rival result; closing writes 1 into save_.ints at index
		/// TYPE_STORE.
		/// </summary>
		private bool TYPE_MATCHRACE_RESULT_Update()
		{
			//■TYPE_MATCHRACE_RESULT
			if(Config.DEBUG_CMD&&canvas_.CheckKeyState(KeyEvent.VK_0))
			{
				frame_ = 17;
			}

			if(frame_>=17)
			{
				apdat_.resCom_.seb[4].Frame();
				
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)
						||Config.DEBUG_CMD
						&&canvas_.CheckKeyState(
						KeyEvent.VK_0))
				{
					apdat_.save_.ints[TYPE_STORE] = 1;
					return Pop();
				}
				
			}
			return true;
		}
		
		/// <summary>
		/// Shows two pages: page 0 lists battle logs, and page 1 shows a ranking loaded on a
		/// thread. Any non-(-1) answer from the revenge child pops this form with 0.
		/// </summary>
		private bool TYPE_MATCHRACE_LOG_Update()
		{
			//■TYPE_MATCHRACE_LOG
			if(dialog_!=null 
					&&dialog_.type_==TYPE_MATCHRACE_REVANGE 
					&&dialog_.result_!=-1) 
			{
				return Pop(0);
			}

			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				// With two pages, left and right both toggle between 0 and 1.
				page_ = (page_-1+2)
						%2;
			}
			else if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				page_ = (page_+1+2)
						%2;
			}
			// Changing page resets the selection and scroll of the list just shown.
			if(oldPage_ !=  (page_)) {
				select_ = scrollValue_ = 0;
				oldPage_ = page_;
			}
			
			if(page_ ==  (0)) {
				// While the ranking has not loaded, page 0 raises the request flag so the fetch
				// starts on page 1.
				if(!matchRankingSucceed_)
				{
					requestMatchRanking_ = true;
				}

				ScrollControl(ary1_.Size(), 4);
				// The revenge dialog opens from the entry at select2_, not select_, and only for a
				// log whose decision_ is false.
				if(ary1_.Size () > 0 && canvas_.
						CheckKeyPulse(
						KeyEvent.VK_SELECT_STATE)) {
					BattleLog battleLog_ = (BattleLog) 
							ary1_.ElementAt (select2_);
					if(!battleLog_.decision_) {
						dialog_ = new 
								SubForm(TYPE_MATCHRACE_REVANGE);
						dialog_.battleLog_ = battleLog_;
						return Push(dialog_);
					}
				}
				else if(apdat_.IsPushSoftLabel(30))
				{
					// Soft label 30 toggles mode_ between 0 and 1.
					mode_ = (mode_+1)%2;
				}
			}
			else if(page_ ==  (1))
			{
				if(apdat_.IsPushSoftLabel(31))
				{
					requestMatchRanking_ = true;
				}

				// The flag is cleared right after starting the thread, so each request starts one
				// fetch.
				if(requestMatchRanking_)
				{
					ThreadStart(THMODE_MATCHRACE_RANKING, null);
					requestMatchRanking_ = false;
				}
				else if(matchRanking_[0].Length>0)
				{
					// Scrolling uses the length of matchRanking_[0] and is skipped while it is
					// empty.
					ScrollControl(matchRanking_[0]
							.Length, 7);
					
				}

			}

			if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}
		
		private bool TYPE_LOGIN_NEWS_Update()
		{
			//■TYPE_LOGIN_NEWS
			if(textLay_!=null)
			{
				// num2 is the scroll range. Height 300 with rendering height 200 gives 0..100, and
				// pressing Down at 90 clamps 108 to 100. With num2 <= 0 the scroll keys are
				// ignored.
				int num2 = (textLay_
						.GetHeight()-
						textLay_
						.GetRenderingHeight());
				if(num2 > 0) {
					int dy = 18;
					int sign = 0;
					if(canvas_.CheckKeyRepeat(
							KeyEvent.VK_UP))
					{
						sign = -dy;
					}
					else if(canvas_.CheckKeyRepeat(
							KeyEvent.VK_DOWN))
					{
						sign = dy;
					}

					scrollValue_ = (AppData.Clamp(
							scrollValue_+sign,
							0, num2));
				}
			}

			// Input is ignored for the first 8 updates; mode 1 is checked right after the switch,
			// so Enter works on that same update.
			frame_++;
			if(mode_ ==  (0)) {
				if(frame_>=8) {
					mode_ = 1;
				}
			}
			if(mode_ ==  (1)) {
				if(canvas_.CheckKeyPulse(
						KeyEvent.VK_ENTER)) {
					return Pop();
				}
				else if(apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			}
			return true;
		}
		
		private bool TYPE_LOGIN_BONUS_Update()
		{
			//■TYPE_LOGIN_BONUS
			if(ary1_!=null) {
				// Each int[] is an effect whose element 2 counts frames. It is dropped once that
				// count reaches seb[TYPE_HEAD_SELECT]'s max frame, and iterating backwards keeps
				// RemoveElementAt from skipping entries.
				for(int i = ary1_.Size()-
						1; i >= 0; i--) {
					int[] array1 = (int[]) ary1_
							.ElementAt(i);
					array1[2]++;
					if(array1[2] >= apdat_
							.resCom_
							.seb[TYPE_HEAD_SELECT]
							.GetMaxFrame())
					{
						ary1_.RemoveElementAt(i);
					}
				}
			}
			if(mode_ ==  (0)) {
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					// Enter jumps frame2_ past 20, so the fade-in ends on this update.
					frame2_ = 21;
				}
				value2_ = Graph.Easing(0, 255, 20, frame2_, 
						TYPE_COMPOSE_EXECUTE);
				value3_ = Graph.Easing(0, 100, 20, frame2_, 
						TYPE_COMPOSE_EXECUTE);

				// frame2_ is reset to 0 here and then incremented, so mode 1 starts with frame2_
				// 1.
				if(frame2_ > 20) {
					frame2_ = 0;
					mode_ = 1;
				}
				// The % int.MaxValue wraps int.MaxValue-1 + 1 back to 0 instead of overflowing.
				frame2_ = (frame2_+1)%int.MaxValue;
			}
			else if(mode_ ==  (1))
			{
				int num = 10;
				// Enter sets frame3_ to 14 (num+4). That lands items at opt_[1] and passes the
				// num+3 check, so mode 2 starts on this update.
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					value2_ = 0;
					frame2_ = 11;
					frame3_ = num+4;
				}
				// frame2_ advances only after value2_ has dropped to 0 at 20 per update, and the
				// drop starts once frame2_ exceeds 10.
				if(frame2_ > 10) {
					if(frame3_ < num) {
						for(int i = 0; i < ary2_
								.Size(); i++)
						{
							DataPack dataPack =
									(DataPack) 
									ary2_
									.ElementAt(i);
							// opt_[0] eases from 0 toward opt_[1] over num steps, with frame3_
							// advancing on every second frame2_.
							dataPack.opt_[0]
									= (Graph
									.Easing(0, 
									dataPack
									.opt_[1],
									num,
									frame3_,
									TYPE_COMPOSE_EXECUTE));
						}
					} else {
						for(int i = 0; i < ary2_
								.Size(); i++)
						{
							DataPack dataPack =
									(DataPack) 
									ary2_
									.ElementAt(i);
							dataPack.opt_[0]
									= dataPack
									.opt_[1];
						}
						if(frame3_ > (num+3)) {
							//■降ってきてから1秒待ってからフェードアウト開始
							int n = 0;
							ary1_ = new Vector();
							// A new effect with frame count 0 replaces any remaining ones.
							ary1_.AddElement(new int[]{TYPE_CAR_SHOP,
								n+TYPE_EMPROY_GROUP, 0});
							mode_ = 2;
							apdat_.PlaySe(7);
						}
					}

					if(frame2_%2 == 0) {
						frame3_ = (frame3_+1)%int.MaxValue;
					}
				}
				
				value2_ -= 20;
				if(value2_ <= 0) {
					value2_ = 0;
					frame2_ = (frame2_+1)%int.MaxValue;
				}
			} else if(mode_ ==  (2)) {
				//■拾う
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					Store store = Store.GetInstance();
					for(int i = 0; i < ary2_.Size(); i++) {
						DataPack itemPack 
							= (DataPack) ary2_
							.ElementAt(i);
						ItemData item = 
							itemPack.Get<ItemData>();
						// Item id 2 becomes medals counted by opt_[1]; any other item is added to
						// the store opt_[1] times.
						if(item.id_ == 2) {
							apdat_.AddMedal(itemPack
								.opt_[1], 
								1, new int[0]);
						} else {
							store.Add(itemPack.Get<ItemData>(), 
								itemPack.opt_[1]);
						}
					}

					return Pop();
				}
			}
			return true;
		}
		
		/// <summary>
		/// When the confirm child (type 111) answers, enters the licence's entry, stores its id in
		/// save_.ints[24], switches the game to transport mode and charges the cost before popping
		/// with 0.
		/// </summary>
		private bool TYPE_LICENSE_Update()
		{
			if(dialog_!=null) {
				//■TYPE_LICENSE
				if(dialog_.type_ == 111
						&&dialog_.result_ !=  (-1)) {
					// page_ is unchanged while the confirm child is open, so this is the licence
					// that was confirmed.
					LicenseData licenseData = apdat_
							.licenseData_[list1_[page_]];
					EntryData entryData = dialog_
							.entry_;
					entryData.Entry();
					apdat_.save_.ints[24] = (entryData
							.id_);
					apdat_.frmGame_.TransportMode();
					apdat_.SubMoney(
							licenseData.cost_, 
							true);
					return Pop(0);
				} else {
					dialog_ = null;
				}
			}

			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				page_ = (page_-1+list1_.Length)%list1_.Length;
			}
			else if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				page_ = (page_+1+list1_.Length)%list1_.Length;
			}
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
				//■申請
				LicenseData licenseData = apdat_
						.licenseData_[list1_[page_]];
				// Only licences in state 1 can be applied for; the cost must be affordable before
				// confirmation.
				if(licenseData.state_ ==  (1)) {
					if(!apdat_.CheckMoney(licenseData.cost_)) {
						return Push("资金不足。", 0,
						licenseData.cost_);
					}
					//■TYPE_LICENSE_CONFIRM
					dialog_ = new SubForm(111);
					dialog_.entry_ = apdat_.entryData_[licenseData.entry_];
					return Push(dialog_);
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}
		
		private bool TYPE_ENTRY_LIST_Update()
		{
			//■TYPE_ENTRY_LIST
			int maxData;
			if(dialog_!=null ) {
				// A child answering 0 closes this list too, with 0.
				if(dialog_.result_ == 0) {
					return Pop(0);
				}
				if(dialog_.type_ ==  (TYPE_ENTRY_RACE)
						 || dialog_.type_ ==  
						(TYPE_ENTRY_GRANDPRIX) 
						||dialog_.type_
						 ==  (TYPE_RIVALRACE_ENTRY) 
						 || type_ == TYPE_LVUP_RACE) {
					// For race-type children, the row the child ended on is reselected and
					// scrolled into view, with 6 rows or 3 for a grand prix.
					maxData = 6;
					if(dialog_.type_ ==  (TYPE_ENTRY_GRANDPRIX)) {
						maxData /= 2;
					}
					// The child's page_ indexes its own list1_, which may differ from this form's
					// list.
					int oldEntry = dialog_.list1_[dialog_
							.page_];
					for(int i = 0; i < list1_.Length;
							 i++) {
						if(list1_[i]==oldEntry) {
							select_ = i;
							ScrollUpdate(
									list1_.Length
									, 
									maxData);
							break;
						}
					}
				}
				dialog_ = null;
			}

			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				page_ = (page_-1+tabs_.Length)
						%tabs_.Length;
			}
			else if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				page_ = (page_+1+tabs_.Length)
						%tabs_.Length;
			}
			// list1_ and qlist1_ entries are compared by reference, so only a tab change resets
			// the selection.
			if(list1_!=qlist1_[page_]) {
				list1_ = qlist1_[page_];
				select_ = 0;
				scrollValue_ = 0;
			}

			int type = tabs_[page_];
			maxData = 6;
			// Tab type 1 shows 3 rows instead of 6. Tab type 3 has no list: Enter switches to
			// program mode and pops.
			if(type ==  (1)) {
				maxData /= 2;
			}

			if(type ==  (3)) {
				if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
					apdat_.frmGame_.ProgramMode();
					return Pop();
				} else if(apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
				
				return true;
			}
			if(type == 2) {
				apdat_.ClearTouchGuide(21);
			}
			
			ScrollControl(list1_.Length, maxData);
			if(canvas_.CheckKeyPulse(KeyEvent.VK_ENTER)) {
				if(select_<list1_.Length) {
					// The value -1 marks the match row and -2 the licence row; any other value is
					// an index into entryData_.
					if(list1_[select_]==
							-1) {
						//■Match
						dialog_ = new 
								SubForm(TYPE_MATCHRACE_ENTRY);
						return Push(dialog_);
					}
					if(list1_[select_]==
							-2) {
						//■ライセンス
						dialog_ = new 
								SubForm(TYPE_LICENSE);
						return Push(dialog_);
					}
					EntryData entry = apdat_.entryData_
							[list1_[select_]];
					if(entry.type_ ==  (1)) {
						//■TYPE_ENTRY_GRANDPRIX
						dialog_ = new SubForm(TYPE_ENTRY_GRANDPRIX);
						dialog_.list1_ = list1_;
						dialog_.page_ = select_;
						return Push(dialog_);
					}
					if(entry.type_ ==  (6)) {
						//■ライバルレース
						List<int> temp = new List<int>();
						int page = 0;
						for(int i = 0; i < list1_.Length; i++)
						{
							if(list1_[i]>=0&&apdat_.
									entryData_[list1_[i]]
									.type_ ==  (6))
							{
								temp.Add(list1_[i]);
								if(list1_[i]==
										entry.id_)
								{
									page = temp.Count-1;
								}
							}
						}
						dialog_ = new SubForm(TYPE_RIVALRACE_ENTRY);
						dialog_.list1_ = temp.ToArray();
						dialog_.entry_ = entry;
						dialog_.page_ = page;
						return Push(dialog_);
					}
					
					// This form's own type picks between the level-up race dialog and the normal
					// entry dialog.
					if(type_ == TYPE_LVUP_RACE_LIST) {
						dialog_ = new SubForm(TYPE_LVUP_RACE);
					}
					else {
						dialog_ = new SubForm(TYPE_ENTRY_RACE);
					}
					dialog_.list1_ = list1_;
					dialog_.page_ = select_;
					return Push(dialog_);
				}
			} else if(apdat_.IsPushSoftLabel(3)) {
				return Pop();
			}
			return true;
		}
		
		/// <summary>
		/// After the frame-17 gate, Enter starts the rank or technology update. A positive value3_
		/// either pushes a one-time gift (event 412) or switches to mode 1, where the next Enter
		/// adds value3_ as fuel.
		/// </summary>
		private bool TYPE_RANKUP_Update()
		{
			//■TYPE_RANKUP / TYPE_ADD_FUEL
			if(Config.DEBUG_CMD&&canvas_.CheckKeyState(KeyEvent.VK_0))
			{
				frame_ = 17;
			}

			if(mode_ ==  (0)) {
				if(frame_>=17)
				{
					apdat_.resCom_.seb[4].Frame();
					if(canvas_.CheckKeyPulse(
							KeyEvent.VK_ENTER)
							||Config.DEBUG_CMD
							&&canvas_
							.CheckKeyState(
							KeyEvent.VK_0))
					{
						apdat_.
								StartUpdateRankOrTechnology();

						if(value3_ > 0) {
							if(!apdat_
									.CheckAlreadyEvent(
									412))
							{
								apdat_.ExecEvent(
										412, 
										null, null);
								SubForm gift = new 
										SubForm(TYPE_GIFT);
								gift.data_ = new DataPack(
										apdat_.itemData_[3])
										.SetOption(
										value3_);
								gift.chara_ = apdat_.characters_[apdat_
										.charaNationalStaff_];
								Push(gift);
							} else {
								// Once event 412 has already run, the form stays open in mode 1
								// instead of popping below.
								mode_ = 1;
							}
						}
						apdat_.ExecuteRankupBonus(
								true);

						if(!apdat_.CheckAlreadyEvent(413)) {
							apdat_.ExecEvent(
									413, 
									null, null);
						}
						// Pops only when mode_ is still 0, so the gift path and the fuel path
						// close later.
						if(mode_ ==  (0)) {
							formMan_.DrawAllForms();
							apdat_.UpdateOfferList(1);
							return Pop(); 
						}
					}
				}
			} else {
				if(frame_>=17)
				{
					apdat_.resCom_.seb[4].Frame();
					if(canvas_.CheckKeyPulse(
							KeyEvent.VK_ENTER)
							||Config.DEBUG_CMD
							&&canvas_
							.CheckKeyState(
							KeyEvent.VK_0))
					{
						apdat_.AddFuel(value3_);
						apdat_.UpdateOfferList(1);
						return Pop();
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Shows the parts in ary1_, one per page_, with swipe-box commands enabled by
		/// GetCommandInfo. It also reacts to the compose, evolution and sale children.
		/// </summary>
		private bool TYPE_PARTS_INFO_Update()
		{
			if(dialog_!=null) {
				//■TYPE_PARTS_INFO
				if(dialog_.type_ == TYPE_COMPOSE_MATERIAL) {
					if(dialog_.result_ != -1) {
						return Pop(1);
					}
				} else if(dialog_.type_ == TYPE_EVOLUTION_WINDOW) {
					if(dialog_.result_ 
							!=  (-1)) {
						return Pop(dialog_.result_);
					}
				} else if(dialog_.dialogId_ == DLGID_SALE
						&&dialog_.result_ ==  (0)) 
				{
					// A confirmed sale credits the purchase price, runs the sale event, unequips
					// the parts and removes them from the store and from ary1_.
					Parts parts = (Parts) ary1_.ElementAt(page_);
					long price = parts.GetPurchasePrice();
									
					apdat_.AddMoney(price, true);

					apdat_.ExecEvent(TYPE_TECH_UPGRADE, 
							LT(parts.GetName())
							+ "\t" + 
							YEN(price), null);

					Car equipCar = parts.GetEquipCar();
					if(equipCar!=null) {
						for(int i = 0; i < equipCar.parts_.Length; i++) {
							if(equipCar.parts_[i]==parts) {
								equipCar.SetEquip(i, null);
							}
						}
					}
					Store.GetInstance().Sub(parts);
					ary1_.RemoveElementAt(page_);
					// With 3 items, removing page 2 leaves 2, and page_ clamps to 1. Removing the
					// last item pops the form.
					page_ = AppData.ClampMax(page_, ary1_.Size()-1);
					if(ary1_.Size() == 0) {
						return Pop();
					}
					UpdatePartsInfoCommand();
				}
				dialog_ = null;
			}

			int n = page_;

			if(canvas_.CheckKeyRepeat(KeyEvent.VK_LEFT))
			{
				page_ = (page_-1+ary1_.Size())%ary1_.Size();
			}
			if(canvas_.CheckKeyRepeat(KeyEvent.VK_RIGHT))
			{
				page_ = (page_+1+ary1_.Size())%ary1_.Size();
			}
			// This local shadows the parts_ field; this.parts_ below still refers to the field.
			Parts parts_ = (Parts) ary1_.ElementAt(page_);
			if(n != page_) {
				UpdatePartsInfoCommand();
			}

			SwipeBox.SwipeItem[] item = swipeBox_.GetItems();
			for(int i = 0; i < item.Length; i++) {
				bool b = false;
				// A command is enabled only when GetCommandInfo returns more than 0; the out value
				// is not used.
				item[i].Enable = (GetCommandInfo(parts_, 
						commands_[item[i]
						.Index], out b) > 0);
			}

			if(swipeBox_.GetDecide()!=-1)
			{
				try
				{
					int  cmd_ = swipeBox_.GetDecide();
					if(item[cmd_].Enable) {
						int cmd = commands_[cmd_];
						
						if(cmd ==  (2)) {
							//■TYPE_COMPOSE_MATERIAL
							dialog_ = new SubForm(TYPE_COMPOSE_MATERIAL);
							dialog_.parts_ = parts_;
							return Push(dialog_);
						}
						if(cmd ==  (6)) {
							//■装着
							if(parts_!=this.parts_) {
								car_.SetEquip(arg1_, parts_);
								apdat_.ClearTouchGuide(16);
							}
							UpdatePartsInfoCommand();
							return Pop();
						}
						if(cmd ==  (7)) {
							//■外す
							Car equipCar = parts_.GetEquipCar();
							if(equipCar!=null) {
								for(int i = 0; i < equipCar.parts_.Length; i++) {
									if(equipCar.parts_[i]==parts_) {
										equipCar.SetEquip(i, null);
									}
								}
							}
							UpdatePartsInfoCommand();
							return Pop();
						}
						
						if(cmd ==  (9)) {
							//■TYPE_EVOLUTION_WINDOW
							dialog_ = new SubForm(TYPE_EVOLUTION_WINDOW);
							dialog_.data_ = new DataPack(parts_);
							return Push(dialog_);
						}
						
						if(cmd ==  (8))
						{
							dialog_ = MakeDialog(LT("要将<0>在\n<1>中进行出售吗？", 
									LT(parts_.GetName())
									+ "\t" + 
									YEN(parts_.GetPurchasePrice())), "是\t否");
							dialog_.dialogId_ = DLGID_SALE;
							return Push(dialog_);
						}
					}
				}
				finally
				{
					// finally clears the decision even when a branch returns, so one swipe
					// decision is handled once.
					swipeBox_.CancelDecide();
				}
			}
			else if(apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}

			return true;
		}
	}
}
