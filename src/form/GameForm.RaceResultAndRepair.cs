/*
 * Part of the game form. It saves on app lifecycle events, applies the last race's outcome to its
 * entry (events, rank points, prizes, history, advancing to the next circuit, cars in state 5),
 * runs the pedestrian simulation ahead, centres the camera, picks background music, and advances
 * mechanic repair both live and for time spent away. Data passes through apdat_.save_ slots.
 * RaceResult reads slot 24 as the entry index and slot 17 as the finishing place (0 is first),
 * then clears both so each race is applied once. ThreadStart runs Run on a worker thread, which
 * reports back through thState_ and thExp_.
 */
using System;
using System.Collections.Generic;
using data;
using form;
using game;
using game.map;
using java.lang;
using java.util;
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.graph;
using kairo.unity.system;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using @record;
namespace form
{
	public partial class GameForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// For Started, Pause, Stop and Close the event is consumed. The game is saved only while
		/// state_ is 1 and either this form is on top or every live form above index 0 is a menu
		/// sub-form with id 5. Any other event returns false.
		/// </summary>
		public override bool ProcessEvent(AppEvent evt)
		{
			switch (evt.Type) {
				case AppEventType.Started    :
				case AppEventType.Pause      :
				case AppEventType.Stop       :
				case AppEventType.Close      :
					bool exitMenu = true;
					for (int i = 1; i < formMan_.GetFormsNum(); i++) {
						FormBase form = formMan_.GetForm(i);
						if (!form.IsAlive()) continue;
						if(form.GetId() != 5 || !((SubForm)form).IsMenu()){
							exitMenu = false;
						}
					}
					// Outside state 1 the event is consumed without saving and without clearing
					// initialMatchUpdate_.
					if (state_ !=1)
					{
						return true;
					}
					FormBase baseForm = formMan_.GetTopForm();
					if (this == baseForm || exitMenu)
					{
						apdat_.SaveGame();
					}

					// Clearing the flag makes the next mode-2 thread run call
					// ConnectMatchRaceUpdate with true.
					if (evt.Type == AppEventType.Started) {
						initialMatchUpdate_ = false;
					}
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns true when any set cell of the building's way map for buildFrame_ falls on a
		/// linked gate cell. The map's last column and row sit one cell up and left of sel. For
		/// example, a 2-wide building at sel x 10 puts column 0 at 10-1-1+0 = 8 and column 1 at 9.
		/// </summary>
		public bool CheckLink(MapChip sel, ChipModel build)
		{
			bool[][] map = build.GetWayMap(buildFrame_);
			bool link = false;
			for (int i = 0; i < map.Length; i++) {
				for (int j = 0; j < map[i].Length; j++) {
					if (!map[i][j]) continue;
					int x = sel.GetXi() - (build.GetWidthNum() - 1) - 1 + j;
					int y = sel.GetYi() - (build.GetHeightNum() - 1) - 1 + i;
					if (apdat_.mapFactory_.linkGateMap_[y][x]) {
						link = true;
					}
				}
			}
			return link;
		}

		/// <summary>
		/// Applies the race outcome to the entry whose index is in slot 24, using the finishing
		/// place in slot 17. It also handles pending withdrawals and license scripts, then clears
		/// both slots.
		/// </summary>
		private void RaceResult()
		{
			// An out-of-range entry index becomes -1, which skips every entry-based step below.
			if (apdat_.save_.ints[24] != -1 && apdat_.save_.ints[24] >= apdat_.entryData_.Length) {
				apdat_.save_.ints[24] = -1;
			}

			//レース棄権
			if (apdat_.save_.ints[84] == 1) {
				if (apdat_.save_.ints[24] != -1) {
					var entry = apdat_.entryData_[apdat_.save_.ints[24]];
					string teamName = entry.type_ == 1 ? entry.GetName(true) : entry.GetName(false);
					entry.Retire();
					
					//ポップアップメッセージ
					apdat_.AddPopupMessage(0, LT("", teamName));
				}
				// The flag is cleared even when no entry is set, so a withdrawal is handled at
				// most once.
				apdat_.save_.ints[84] = 0;
			}
			
			if (apdat_.save_.ints[91] > 0) {
				apdat_.save_.ints[91] = 0;
			}

			// A pending license index runs that license's script with its staff character placed
			// in slot 8 first, then the index is reset to -1.
			if (apdat_.save_.ints[122] != -1) {
				LicenseData license = apdat_.licenseData_[apdat_.save_.ints[122]];
				apdat_.save_.ints[8] = license.charaStaff_;
				apdat_.ExecuteScript(license.script_, true, license.name_, null, 0);
				apdat_.save_.ints[122] = -1;
			}

			// The main block needs both a finishing place and an entry.
			if (apdat_.save_.ints[17] != -1 && apdat_.save_.ints[24] != -1)
			{
				EntryData entry = apdat_.entryData_[apdat_.save_.ints[24]];
				entry.lastRaceTime_ = AppData.GetTimeMillis();
				// Keeps nextCircuit_ within the records. For example, 5 records and nextCircuit_ 7
				// give 4.
				entry.nextCircuit_ = AppData.ClampMax(entry.nextCircuit_, entry.record_.records_.Length - 1);

				RaceRecord record			= entry.record_.records_[entry.nextCircuit_];
				// retireAll stays true only when no racer row has 0 in column 0. Such rows are the
				// ones this method treats as team 0 throughout.
				bool retireAll = true;
				foreach (int[] racer in record.racers_) {
					if (racer[0] == 0) retireAll = false;
				}
				// While humans_[4] is empty, slot 136 counts races. From 5 on, AppearChindon is
				// tried after every race, and the counter resets only when it returns true.
				if ((apdat_.humans_[4]).Size() == 0) {
					apdat_.save_.ints[136]++;
					if (apdat_.save_.ints[136] >= 5) {
						bool result = AppearChindon();
						if (result) {
							apdat_.save_.ints[136] = 0;
						}
					}
				}

				if (!retireAll)
				{
					//カスケット変数＆書物変数をセットしておく。抽選はCheckAlreadyEvent以降で行われる
					if (entry.caskets_ <= 0 && entry.type_ == 0 && Util.Random(100) < 5) {
						entry.caskets_++;
					}
					
					//イベント
					errLine_ = 2007;
					// The placement announcement runs only while CheckAlreadyEvent reports none of
					// 252–255.
					if (!apdat_.CheckAlreadyEvent(252) && !apdat_.CheckAlreadyEvent(253) && !apdat_.CheckAlreadyEvent(254) && !apdat_.CheckAlreadyEvent(255))
					{
						int[] team = record.GetTeamRecord(0);
						if (team != null)
						{
							int[] racer = null;
							// Keeps the last racer row whose column 0 is 0.
							for (int i = 0; i < record.racers_.Length; i++)
							{
								if (record.racers_[i][0] == 0)
									racer = record.racers_[i];
							}
							
							if (racer != null)
							{
								if (apdat_.save_.ints[37] == 0)
								{
									apdat_.ExecEvent(330, null, null);
								}
								else
								{
									apdat_.ExecEvent(329, null, null);
								}
								
								// A rank of -1 picks event 253 and 0 picks 255, and 0 also sets
								// eventNum_[242]. The last racer index, or a rank at or past the
								// last team index, picks 254. Anything else picks 252, passing the
								// team whose column 2 equals rank + 1 and the text of rank + 1.
								int rank = entry.GetRaceRank(entry.nextCircuit_, 0);
								if (rank == -1)		{ apdat_.ExecEvent(253, LT(entry.GetName(false)), null); }
								else if (rank == 0)	{
									apdat_.ExecEvent(255, LT(entry.GetName(false)), null);
									apdat_.eventNum_[242] = 1;	//決勝で1着になる
								}
								else if (rank == (record.racers_.Length - 1) || rank >= record.teams_.Length - 1) { apdat_.ExecEvent(254, LT(entry.GetName(false)), null); }
								else
								{
									TeamData team2 = null;
									for (int i = 0; i < record.teams_.Length; i++)
									{
										if (record.teams_[i][2] == rank + 1)
										{
											team2 = apdat_.teamData_[record.teams_[i][0]];
										}
									}
									apdat_.ExecEvent(252, LT(entry.GetName(false)) + "\t" + LT(team2.GetName()) + "\t" + (rank + 1), null);
								}
								
								//エレナの発言＆ジェムおまけ
								Character mec = apdat_.groups_[0].GetChiefMechanic();
								// The follow-up event runs only when group 0 has a chief mechanic,
								// whose id goes in slot 8.
								if (mec != null)
								{
									apdat_.save_.ints[8] = mec.id_;
									apdat_.ExecEvent(388, null, null);
								}
							}
						}
					}
					
					errLine_ = 2008;
					errLine_ = 2009;
					errLine_ = 2010;
					// Runs event 227 for places 0–2 on entries not of type 4, with slot 8 set to
					// group 0's driver.
					if (!apdat_.CheckAlreadyEvent(227) && apdat_.save_.ints[17] < 3 && entry.type_ != 4) {
						apdat_.save_.ints[8] = apdat_.groups_[0].driver_;
						apdat_.ExecEvent(227, null, null);
					}
					
					//レートアップ
					int rankPoint = entry.GetRankPoint(apdat_.save_.ints[17]);
					// A zero point gain skips AddRankPoint.
					if (rankPoint != 0) {
						apdat_.AddRankPoint(rankPoint);
					}

					//ランクダウン許可
					if (apdat_.save_.ints[17] == 0) {
						entry.rankPointDown_ = true;	//優勝
					}
					
					// 年間最終戦、式典決勝ならば
					bool circuitFinish = false;
					// Type 1 counts as finished only on its last circuit, and type 6 never does
					// here. Every other type finishes after any race.
					if (entry.type_ == 1) {
						if (entry.nextCircuit_ == entry.circuits_.Length - 1) {
							circuitFinish = true;
						}
					} else if (entry.type_ != 6) {
						circuitFinish = true;
					}
					
					if (circuitFinish){
						//参加賞が設定されていた場合の処理
						if(!entry.acquireParticPrize_){
							DataPack particPrize = entry.GetPrizePartic();
							if(particPrize != null){
								int particPrizeNum = particPrize.opt_[0];
								string getMessage = "获得了参与奖<0><co=60,100,200><1></co>!!";
								string particName = string.Empty;
								string particPrizeIcon = string.Empty;
								// An icon tag is built only when the item id is not 0.
								if(particPrize.Get<ItemData>().id_ != 0){
									particPrizeIcon = "<pic=icon," + particPrize.Get<ItemData>().GetIcon() + ",,-1>";
								}
								
								particName = particPrize.Get<ItemData>().name_;
								// For counts above 1 the count text is appended, with a separating
								// space only when the name is non-empty.
								if(particPrizeNum > 1){
									if(particName.Length > 0){
										particName += " ";
									}
									particName += particPrize.Get<ItemData>().GetNumText(particPrizeNum);
								}
								
								//ろくすんと対話：参加賞ゲット
								apdat_.AddPopupScriptBuffer(new int[]{30, particPrize.Get<ItemData>().id_, particPrizeNum}, 1,
									LT(getMessage,
									particPrizeIcon + "\t" + particName),
									null, -1, 88, 1);	
							}
							entry.acquireParticPrize_ = true;
						}
						
						//優勝したチーム
						if (apdat_.save_.ints[17] == 0 && entry.winningRecord_ == null) {
							int[] champion = record.racers_[0];
							int[][] others = {
								new int[]{25, 26},
								new int[]{27, 28},
							};
							int[] save_ints = apdat_.save_.ints;
							for (int i = 0; i < others.Length; i++) {
								if (save_ints[others[i][0]] == -1 || save_ints[others[i][1]] == -1) {
									continue;
								}
								if (apdat_.groups_[save_ints[others[i][0]]].driver_ == champion[1]) {
									Car mycar						= apdat_.SearchGarage(save_ints[others[i][1]]);
									CarRecord car					= new CarRecord(CarRecord.Type.Entry, mycar, apdat_.characters_[champion[1]]);
									car.time_						= champion[2];
									entry.winningRecord_			= car;
									break;
								}
							}
						}
						
						//6大会アシストカー購入
						if (entry.type_ == 2) {
							DataPack prize = entry.GetPrizeItem(0);
							ItemData prize_item = prize.Get<ItemData>();
							// The prize count is scaled by the grain-ratio percent for the place,
							// rounded down to a multiple of 10, with a floor of 10. For example,
							// 250 × 37 / 100 = 92, which becomes 90, while a result of 4 becomes 0
							// and then 10.
							int prize_num = prize.opt_[0] * entry.GetMatchGrainRatio(apdat_.save_.ints[17]) / 100;
							prize_num = AppData.ClampMin((prize_num / 10) * 10, 10);
							// The first time, event 447 shows the purchase with the 1-based place.
							// After that, a popup script buffer hands out the same prize.
							if (!apdat_.CheckAlreadyEvent(447)) {
								//購買ビュー：こまちとアキラ
								apdat_.save_.ints[8] = 15;
								apdat_.ExecEvent(447, "" + (apdat_.save_.ints[17] + 1), new int[]{prize_num});
							} else {
								//ろくすんと対話：アシストカー
								string getMessage = "获得了<0>名奖品<co=60,100,200><1> <2></co>!!";
								apdat_.AddPopupScriptBuffer(new int[]{30, prize_item.id_, prize_num}, 1,
									LT(getMessage, (apdat_.save_.ints[17] + 1) + "\t" + prize_item.name_ + "\t" + prize_item.GetNumText(prize_num)),
									null, -1, 88, 1);
							}
						} else {
							//景品
							if (apdat_.save_.ints[17] == 0 && !entry.acquireWinningPrize_)
							{
								List<DataPack> prizes = new List<DataPack>();
								for (int i = 0, prizeNum = entry.GetPrizeItemNum(); i < prizeNum; i++)
								{
									prizes.Add(new DataPack(entry.GetPrizeItem(i)));
								}
								
								// Merge same entry's prize.
								for (int i = 0; i < prizes.Count; i++)
								{	
									for (int e = i + 1; e < prizes.Count; e++)
									{
										if (prizes[i].Get<ItemData>() != prizes[e].Get<ItemData>()) continue;
										prizes[i].opt_[0] += prizes[e].opt_[0];
										prizes.RemoveAt(e);
										e--;
									}
								}
								
								// A flat array of pairs, each a packed item then its count, so its
								// length is twice the prize count.
								int[] prizeNameAndNum = new int[prizes.Count * 2];
								for (int i = 0; i < prizes.Count; i++)
								{
									prizeNameAndNum[i * 2] = apdat_.PackElements(prizes[i]);
									prizeNameAndNum[i * 2 + 1] = prizes[i].opt_[0];
								}
								
								// Type 1 puts the national or world staff in slot 8 and runs event
								// 459 for entry id 9, otherwise 446. Other types run 420 for one
								// prize or 421 for two, and no event for other counts, though the
								// flag is still set.
								if (entry.type_ == 1)
								{
									if (!entry.IsWorld())
									{
										apdat_.save_.ints[8] = apdat_.charaNationalStaff_;
									}
									else
									{
										apdat_.save_.ints[8] = apdat_.charaWorldStaff_;
									}
									if (entry.id_ == 9){
										apdat_.ExecEvent(459, entry.name_, prizeNameAndNum);
									}else{
										apdat_.ExecEvent(446, entry.name_, prizeNameAndNum);
									}
								}
								else if(prizeNameAndNum.Length == 2){
									apdat_.ExecEvent(420, entry.name_, prizeNameAndNum);
								}else if(prizeNameAndNum.Length == 4){
									apdat_.ExecEvent(421, entry.name_, prizeNameAndNum);
								}
								entry.acquireWinningPrize_ = true;
							}
						}
					}
					
					errLine_ = 2011;
					errLine_ = 2012;
					
				}
				
				// Racer rows are in place order. The loop stops at the first row with column 0
				// equal to 0 whose index beats circuit.highRank_, or any such row when none is
				// stored. For type 0 it runs event 265 on a first place and puts an aura on that
				// character for places 0–2.
				CircuitData circuit = apdat_.circuitData_[entry.circuits_[entry.nextCircuit_][0]];
				RaceRecord raceRecord		= entry.record_.GetRaceRecord(entry.nextCircuit_);
				for (int i = 0; i < raceRecord.racers_.Length; i++)
				{
					int[] racer				= raceRecord.racers_[i];
					if (racer[0] != 0) continue;
					
					if (circuit.highRank_ == -1 || i < circuit.highRank_)
					{
						if (i == 0 && entry.type_ == 0) {
							apdat_.ExecEvent(265, LT(circuit.name_), null);
						}
						
						circuit.highRank_ = i;
						if (circuit.highRank_ < 3 && entry.type_ == 0) {
							apdat_.characters_[racer[1]].PutAura(false, -1);
						}
						break;
					}
				}

				errLine_ = 2013;
				
				if (apdat_.save_.ints[17] == 0) {
					string name = entry.GetName(false);
					if (entry.type_ == 1) {
						name = circuit.name_;
					}
				}

				errLine_ = 2014;
				
				// Advancing first lets the checks below tell whether any circuit remains.
				entry.nextCircuit_++;
				if (entry.type_ == 1) {
					entry.ResetRandomAudience();
				}
				int serialCircuit = entry.nextCircuit_;
				// Slot 127 equal to 1 ends the entry at once. When entryCount_ is 1, its history
				// record gets -2 in args_[1] instead of a place.
				if (apdat_.save_.ints[127] == 1) {
					entry.EntryFinish();
					if (entry.type_ == 1) {
						apdat_.AddPopupMessage(0, LT("<co=0000c8><0></co>结束了。", entry.name_));
					}
					if (entry.entryCount_ == 1) {
						game.History.Record record_ = (apdat_.history_.GetRecord(game.History.RecordType.Entry, new int[] {entry.id_}));
						record_.args_[1] = -2;
					}
				} else if (serialCircuit < entry.circuits_.Length) {
					circuit										= entry.GetCircuit(-1);
					if (apdat_.save_.ints[17] == 0) {
						entry.speckUp_							+= entry.level_;
					} else if (apdat_.save_.ints[17] >= 2) {
						if (apdat_.save_.ints[17] == 2) {
							entry.speckUp_						-= entry.level_ / 2;
						} else {
							entry.speckUp_						-= entry.level_;
						}
					}
					int[] param									= entry.GetCircuitParam(-1);
					// The popup shows the time from circuit parameter 4 and the circuit name,
					// using different wording when the next race is the last.
					long checkTime								= param[0x04];
					string languageCommon = string.Empty;
					if (serialCircuit == entry.circuits_.Length - 1) {
						languageCommon							= "最终战<0>还剩下<1>";
					} else {
						languageCommon							= "下一战<0>还剩下<1>";
					}
					
					apdat_.AddPopupMessage(0, LT(languageCommon,
						AppData.GetTimeTextUnit(checkTime, true, 1, false, ' ') + "\t" + LT(circuit.name_)));
				} else {
					// A lower place is better, so highRank_ keeps the minimum.
					if (entry.highRank_ == -1 || entry.highRank_ > apdat_.save_.ints[17]) {
						entry.highRank_							= apdat_.save_.ints[17];
					}
					if (apdat_.save_.ints[17] == 0) {
						entry.championCount_					+= 1;
					}
					
					int[] racer							= null;
					// Finds the car and driver from slot pairs 25/26 and 27/28 whose group driver
					// matches the racer at the final place, for the history updates below.
					if (0 <= apdat_.save_.ints[17] && apdat_.save_.ints[17] < record.racers_.Length) {
						racer							= record.racers_[apdat_.save_.ints[17]];
					}
					
					Car mycar							= null;
					Character driver							= null;
					if (racer != null) {
						int[][] others				= {
													new int[]{25, 26},
													new int[]{27, 28},
											};
						int[] save_ints				= apdat_.save_.ints;
						for (int i = 0; i < others.Length; i++) {
							if (save_ints[others[i][0]] == -1 || save_ints[others[i][1]] == -1) {
								continue;
							}
							if (apdat_.groups_[save_ints[others[i][0]]].driver_ == racer[1]) {
								mycar			= apdat_.SearchGarage(save_ints[others[i][1]]);
								driver			= apdat_.characters_[racer[1]];
								break;
							}
						}
					}

					// When entryCount_ is 1, the existing history record takes the place and, if
					// found, the car.
					if (entry.entryCount_ == 1) {
						game.History.Record record_ = (apdat_.history_.GetRecord(game.History.RecordType.Entry, new int[] {entry.id_}));
						if (record_ != null) {
							record_.args_[1] = apdat_.save_.ints[17];
							if (mycar != null) {
								record_.car_				= new CarRecord(CarRecord.Type.Entry, mycar, driver);
							}
						}
					}
					
					entry.EntryFinish();

					if (apdat_.save_.ints[17] == 0) {
						if (entry.type_ == 0) {
							entry.levelupPossible_ = true;
							if (apdat_.save_.lngs[12] == 0) {
								apdat_.save_.lngs[12] = AppData.GetTimeMillis();
							}
						}
						// On the first championship of an entry not of type 4, champScriptTerm_
						// selects the true or false script, which is queued with delay 20.
						if (entry.championCount_ == 1 && entry.type_ != 4) {
							if (apdat_.CheckTermScript(entry.champScriptTerm_)) {
								apdat_.AddDelayScript(entry.champScriptTrue_, entry.GetName(false), null, 20);
							} else {
								apdat_.AddDelayScript(entry.champScriptFalse_, entry.GetName(false), null, 20);
							}
						}
						
						// Victory history is written only when entryCount_ is above 1, because
						// count 1 already updated its record above.
						if (entry.championCount_ == 1 && entry.entryCount_ > 1) {
							apdat_.history_.Victory(entry, mycar, driver);
						}
						
						// For type 5, entry id 112 with two or more level-ups moves to state 3.
						// Any other type-5 entry levels up and gets a special prize ranked by the
						// average of racer row 0's columns 3–5. For example, 4, 5, 6 averages to
						// 5.
						if (entry.type_ == 5) {
							if (entry.levelupCount_ >= 2 && entry.id_ == 112) {
								entry.ChangeState(3);
								apdat_.AddPopupMessage(0, Language.LT("<co=0000c8><0></co>结束了。", entry.GetName(false)));
							} else {
								entry.LevelUp();
								
								entry.rankPointDown_ = true;	//優勝
								entry.acquireParticPrize_ = true;//ユウスケ戦景品を獲得した場合には既存参加賞はもらえないようにする
								
								//レース結果ランク付け
								int rank = (entry.racers_[0][3] + entry.racers_[0][4] + entry.racers_[0][5]) / 3;
								int[] prize = apdat_.MakeSpecialPrize(rank, false, entry);
								
								//ステ変更＆景品追加
								if (prize[0] != -1) {
									int packPrize = apdat_.PackElements(new DataPack(apdat_.itemData_[prize[0]]));
									entry.prizeItemFirst_ = new int[1][] {new int[]{packPrize, prize[1]}};
									entry.prizes_ = Util.ArrayCopy(entry.prizeItemFirst_);
								}
							}
						}
						
						//優勝トレーナックル処理
						if (entry.type_ == 1) {
							// A type-1 win puts an aura on every group's driver, skipping groups
							// with no driver.
							for (int i = 0; i < apdat_.groups_.Length; i++) {
								if (apdat_.groups_[i].driver_ == -1) continue;
								Character donDriver = apdat_.characters_[apdat_.groups_[i].driver_];
								donDriver.PutAura(true, -1);
							}
						}
					}

					if (entry.type_ == 1) {
						apdat_.AddPopupMessage(0, LT("<co=0000c8><0></co>结束了。", entry.name_));
					}
				}
				apdat_.save_.ints[17]						= -1;
				// Runs once this race's records and counts are final, so license conditions met by
				// this race are found now.
				FindLicenses();
				
				errLine_ = 2015;
				
				//年間、親善試合はチーム消す処理
				errLine_ = 2016;
				
				// ﾊﾞﾄﾙﾏｯﾁ終了
				if (entry.type_ == 2)
				{
					apdat_.ProcessMatchRaceResult(entry);

					TeamData team										= apdat_.teamData_[entry.racers_[0][0]];
					Character chara										= apdat_.characters_[entry.racers_[0][2]];
					chara.type_											= -1;
					entry.type_											= -1;
					team.type_											= -1;
					
					apdat_.battleMatchLog_								= null;
					
					apdat_.save_.ints[80]								+= 1;
				}
				else if (entry.type_ == 6)
				{
					apdat_.ProcessRivalRaceResult(entry);
				}
				
				//貼り付けスキル登録
				apdat_.SetPutSkillTrigger(new int[]{113, 116, 117});

				// Each slot pair whose car is in state 5 runs event 381 the first time and 382
				// after that, with the car's repair coin cost. The car is then passed to
				// history_.Destroy.
				for (int j = 0; j < 2; j++) {
					int g										= -1;
					int m										= -1;
					if (j == 0) {
						g											= apdat_.save_.ints[25];
						m											= apdat_.save_.ints[26];
					} else {
						g											= apdat_.save_.ints[27];
						m											= apdat_.save_.ints[28];
					}
					if (g == -1 || m == -1) {
						continue;
					}
					Car mycar									= apdat_.SearchGarage(m);
					if (mycar != null && mycar.state_ == 5) {
						int eventNo								= 382;
						if (!apdat_.CheckAlreadyEvent(381)) {
							eventNo								= 381;
						}
						int  price							 	= mycar.GetRepairCoin();
						apdat_.ExecEvent(eventNo, mycar.name_, new int[]{price});
						apdat_.history_.Destroy(entry, mycar, apdat_.groups_[g].GetDriver());
					}
				}
				
				apdat_.save_.ints[24]						= -1;
				apdat_.save_.ints[85]						= 1;
			}
			
			// A place is cleared even when no entry was set, so it cannot carry into the next
			// call.
			if (apdat_.save_.ints[17] != -1) {
				apdat_.save_.ints[17] = -1;
			}
		}
		
		/// <summary>
		/// Runs 600 pedestrian steps in one go. Each step spawns via Appear and updates every human
		/// not of type 2, collecting those whose Update returns false. It removes them, ignoring
		/// any exception, then runs the break and move passes and records positions.
		/// </summary>
		public void ResetPasser()
		{
			List<Human> list = new List<Human>();
			for (int i = 0; i < 600; i++) {
				Appear();
				
				for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--) {
					Human h = (Human)apdat_.allHumans_.ElementAt(j);
					if (h.type_ == 2) continue;
					
					if (!h.Update(-1)) {
						list.Add(h);
					}
				}
				
				for (int j = 0; j < list.Count; j++) {
					try {
						RemoveHuman(list[j]);
					} catch (System.Exception) {
					}
				}
				for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--) {
					Human h = (Human)apdat_.allHumans_.ElementAt(j);
					h.UpdateBreak(-1);
				}
				for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--) {
					Human h = (Human)apdat_.allHumans_.ElementAt(j);
					h.UpdateMove(-1);
					h.RecordPosition();
				}
			}
			
			apdat_.save_.ints[54]	= 0;
		}	
		
		/// <summary>
		/// Centres the camera on the factory chip grid. Left comes from the last row's first chip,
		/// top from chip [0][0] minus 50, right from the first row's last chip plus 60, and bottom
		/// from the last chip plus 29. With bounds 0–400 by 0–300 and a 200×100 view, the camera
		/// goes to (100, 100).
		/// </summary>
		public void ResetCamera()
		{
			Building build				= apdat_.mapFactory_.GetFactoryChip();
			MapChipF[][] mapchips		= build.mapchips_;
			int left					= mapchips[mapchips.Length - 1][0].GetDrawX();
			int top						= mapchips[0][0].GetDrawY() - 50;
			int right					= mapchips[0][mapchips[0].Length - 1].GetDrawX() + 60;
			int bottom					= mapchips[mapchips.Length - 1][mapchips[0].Length - 1].GetDrawY() + 29;
			
			SetCameraPosition(left + (right - left) / 2 - GetGameWidth() / 2, top + (bottom - top) / 2 - GetGameHeight() / 2);
		}

		/// <summary>
		/// State 3 passes -1. Otherwise slot 16 at 0 or below picks track 1, exactly 1 picks 2, and
		/// anything higher picks 61.
		/// </summary>
		void PlayBGM()
		{
			if (state_ == 3) {
				apdat_.PlayBgm(-1);
			} else if (apdat_.save_.ints[16] <= 0) {
				apdat_.PlayBgm(1);
			} else if (apdat_.save_.ints[16] <= 1) {
				apdat_.PlayBgm(2);
			} else {
				apdat_.PlayBgm(61);
			}
		}
		
		/// <summary>
		/// Advances mechanic work up to nowTime for groups that have members and are not occupied
		/// by CheckWorkOccupy. Nothing happens unless some car not in state 5 is below full
		/// durability, meaning GetSpeck(0, true, true). Groups are sorted by repair speed, fastest
		/// first, so faster groups are processed first.
		/// </summary>
		public void ProgressRepair(long nowTime)
		{
			List<Car> repairCars				= new List<Car>();
			List<Group> workGroups			= new List<Group>();
			foreach (Car c in apdat_.garage_)
			{
				if (c.durability_ < c.GetSpeck(0, true, true) && c.state_ != 5)
				{
					repairCars.Add(c);
				}
			}
			foreach (Group g in apdat_.groups_)
			{
				if (g.GetMemberNum() <= 0 || g.CheckWorkOccupy())
				{
					continue;
				}
				workGroups.Add(g);
			}
			if (repairCars.Count <= 0 || workGroups.Count <= 0)
			{
				return;
			}
			
			// mec bubble sort
			for (int i = 0; i < workGroups.Count - 1; i++)
			{
				for (int e = workGroups.Count - 1; e > i; e--)
				{
					if (workGroups[e - 1].GetRepairSpeed(-1) < workGroups[e].GetRepairSpeed(-1))
					{
						Util.ArrayChange(workGroups, e - 1, e);
					}
				}
			}
			
			foreach (Group g in workGroups)
			{
				long lastTime					= g.mecLastTime_;
				// In work 0, AutoRepair starts a job or the loop stops. In work 3, the remaining
				// time is the full repair time minus time already done. For example, 1000 − 200 ×
				// 2.0 = 600. A shorter elapsed span applies partial progress and stops. Otherwise
				// the car is filled, lastTime advances by the remainder and the group returns to
				// work 0.
				while (lastTime < nowTime)
				{
					if (g.mecWork_ == 0) {
						Car c					= g.AutoRepair(true);
						if (c == null)
						{
							break;
						}
					} else if (g.mecWork_ == 3) {
						Car c					= g.car_;
						long remainTime			= g.GetRepairTime(c, c.GetSpeck(0, true, true) - c.durability_) - (long)(g.GetRepairTime(c, 1f) * c.repair_);
						if (nowTime - lastTime < remainTime)
						{
							c.Repair(g.GetRepairProgress(c, nowTime - lastTime), false);
							break;
						}
						c.durability_			= c.GetSpeck(0, true, true);
						c.repair_				= 0.0f;
						lastTime				+= remainTime;
						g.SetMechanicWork(0, 0, true);
						if (g.repair_ == c)
						{
							g.repair_			= null;
						}
					} else {
						break;
					}
				}
				// Always stored, so the same span is never counted twice.
				g.mecLastTime_					= nowTime;
				
			}
			
		}
		
		/// <summary>
		/// Eases the bar height between 20 and BOTTOM_INFO_BAR_MAX by pullFactoryInfoFrame_.
		/// </summary>
		public int GetFactoryInfoHeight()
		{
			return Graph.Easing(20, BOTTOM_INFO_BAR_MAX, 3, pullFactoryInfoFrame_, 0);
		}
		
		public bool Push(string text, int itemId, long num)
		{
			return base.Push(SubForm.MakeDialog(text, itemId, num));
		}
		
		/// <summary>
		/// Sets thState_ to 1 and starts a thread running Run. Run sets thState_ to 2 on success,
		/// or to 3 with the exception in thExp_ on failure.
		/// </summary>
		public void ThreadStart(int thMode)
		{
			SetSoftLabel(0, 0, -1, -1);
			thExp_			= null;
			thMode_			= thMode;
			thState_		= 1;
			th_				= new JThread(this);
			th_.Start();
		}
		
		public void Run()
		{
			try
			{
				// Modes other than 0 run the async connects. Mode 2 also updates the match race,
				// passing true until one update has succeeded since the last Started event.
				if (thMode_ != 0)
				{
					KairoBase.ExecuteAsyncConnects();
				}
				if(thMode_ == 0){
				}else if (thMode_ == 1)
				{
				}
				else if (thMode_ == 2)
				{
					apdat_.ConnectMatchRaceUpdate(!initialMatchUpdate_);
					initialMatchUpdate_		= true;
				}
				thState_					= 2;
			}
			catch (System.Exception e)
			{
				if (Config.DEBUG)
				{
					Log.Info(e);
				}
				thExp_						= e;
				thState_					= 3;
			}
			finally
			{
				// th_ is cleared on both the success and the failure path.
				th_							= null;
			}
		}
		
		/// <summary>
		/// Catches up repair for the time since the timestamp in lngs[18]. Candidates are cars in
		/// state 0 or 6 below full durability. Each staffed group first finishes its current work
		/// through ProgressGroupWork. If that returns true, its spare time is the elapsed time
		/// minus its remaining work. Otherwise a car the group holds in work 1, 7 or 3 is dropped
		/// from the candidates.
		/// </summary>
		private void BackgroundRepair()
		{
			if (apdat_.save_.lngs[18] > 0)
			{
				long workTime					= AppData.GetTimeMillis() - apdat_.save_.lngs[18];
				if (workTime > 0)
				{
					List<Car> needRepairCars	= new List<Car>();
					foreach (Car car in apdat_.garage_)
					{
						if (car.state_ == 0 || car.state_ == 6)
						{
							if (car.durability_ < car.GetSpeck(0, true, true))
							{
								needRepairCars.Add(car);
							}
						}
					}
					long[] useableMinutes		= new long[apdat_.groups_.Length];
					for (int i = 0; i < useableMinutes.Length; i++)
					{
						Group group				= apdat_.groups_[i];
						if (group.GetMemberNum() <= 0)
						{//member did not hire
							continue;
						}
						long lastWorkTime		= group.GetMecWorkRemainTime();	// 研究あったら研究の残り時間も取得する
						bool count				= ProgressGroupWork(group, false);			// 残り10秒以下の作業は完成させる。
						
						if (count)
						{
							useableMinutes[i]		= main.AppData.ClampMin(workTime - lastWorkTime, 0);
						}
						else if (group.mecWork_ == 1 || group.mecWork_ == 7 || group.mecWork_ == 3)
						{
							needRepairCars.Remove(group.car_);
						}
					}
					List<Car> alreadyRepCars	= new List<Car>();
					int cnt						= 0;
					for (int i = 0; i < useableMinutes.Length; i++)
					{
						if (useableMinutes[i] <= 0)
						{
							continue;
						}
						Group group				= apdat_.groups_[i];
						// cnt is shared across groups, so each group starts where the previous one
						// stopped and visits the cars round-robin.
						for (int e = 0; e < needRepairCars.Count; cnt++, e++)
						{
							Car repairCar		= needRepairCars[cnt % needRepairCars.Count];
							if (repairCar.durability_ >= repairCar.GetSpeck(0, true, true))
							{
								continue;
							}
							if (alreadyRepCars.Contains(repairCar))
							{
								continue;
							}
							long repairTime		= group.GetRepairTime(repairCar, repairCar.GetSpeck(0, true, true) - repairCar.durability_);
							if (repairTime <= useableMinutes[i])
							{
								repairCar.durability_	= repairCar.GetSpeck(0, true, true);
								useableMinutes[i]		= useableMinutes[i] - repairTime;
							}
							else
							{
								// A partial repair is proportional to the available time. For
								// example, 30 missing durability needing 600 with 200 available
								// gives Repair(200 × 30 / 600 = 10). The group's time then runs
								// out.
								repairCar.Repair(useableMinutes[i] * (repairCar.GetSpeck(0, true, true) - repairCar.durability_) / repairTime, false);
								if (!alreadyRepCars.Contains(repairCar))
								{
									alreadyRepCars.Add(repairCar);
								}
								useableMinutes[i]	= 0;
								break;
							}
						}
					}
					
					// Only cars still below full remain for assignment to idle groups.
					for (int i = alreadyRepCars.Count - 1; i >= 0; i--)
					{
						// 修理完了した車は、再修理対象から外す
						if (alreadyRepCars[i].durability_ >= alreadyRepCars[i].GetSpeck(0, true, true))
						{
							alreadyRepCars.RemoveAt(i);
						}
						
					}
					
					foreach (Group group in apdat_.groups_)
					{
						// The loop stops as soon as no partially repaired cars remain, so later
						// groups are not checked.
						if (alreadyRepCars.Count <= 0)
						{
							break;
						}
						if (group.mecWork_ == 3 && group.car_ != null && group.car_.durability_ >= group.car_.GetSpeck(0, true, true))
						{
							group.ResetWork(true);
							group.repair_	= null;
						}
						if (group.mecWork_ == 0) {
							for (int i = 0; i < alreadyRepCars.Count; i++)
							{
								Car repairCar = alreadyRepCars[i];
								int carGroup = repairCar.GetGroup();
								// A car already bound to another group is skipped; a car with -1
								// or this group's id can be assigned here.
								if (carGroup != -1 && carGroup != group.id_) continue;
								
								group.SetCar(repairCar);
								group.SetMechanicWork(3, 0, true);
								
								apdat_.ResetRoomObjects(group.id_);
								alreadyRepCars.RemoveAt(i);
								break;
							}
						}
						
					}
				}
				
			}
			
			// Always refreshed, including on the first call when it was 0, so the next call
			// measures from now.
			apdat_.save_.lngs[18]				= AppData.GetTimeMillis();
			
		}
		
		
	}
}
