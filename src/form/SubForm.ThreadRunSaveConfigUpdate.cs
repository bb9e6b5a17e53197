/*
** 表单类
*/
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using kairo;
using kairo.common.cfg;
using kairo.unity.system;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using system;
using system.friend;
using system.billing;
using game;
using game.multiplay;
using data;

namespace form
{
	public partial class SubForm: MyFormBase, java.lang.JRunnable
	{
	// 通信スレッド
	//
	public void Run()
	{
		// Runs on the worker thread and branches on thMode_. The result reaches the caller only
		// through shared fields: thState_ becomes THSTATE_OK or THSTATE_NG, thExp_ holds the
		// exception, and modes that fetch data fill thResult_, compensation_ or matchRankingNew_.
		// A thMode_ that matches no branch still ends as THSTATE_OK.
		try
		{
			// Runs before any mode branch, so it is called for every thMode_.
			KairoBase.ExecuteAsyncConnects();
			// 新規登録
			//
			if (thMode_==THMODE_TEAM_REGIST)
			{
				KairoService service = KairoService.GetInstance();
				ServerData server = ServerData.GetInstance();
				MyFriend friend = MyFriend.GetInstance();
				// The same name goes to the friend registration, the local friend name, the server
				// data and the game data record.
				string name = text_;
				friend.CgiRegistFriend(name, friend.friSave_.ints[1].Get());
				friend.SetFriendName(text_);
				service.Save();
				server.name_ = name;
				apdat_.SaveSystem();
				// human_ is chosen from ary1_ at index value1_, so value1_ must already be a valid
				// position in ary1_.
				human_ = (Human)ary1_.ElementAt(value1_);
				GameDataRecord rd = new GameDataRecord(0, true);
				rd.Add("v0", main.AppData.defSaveI_[TYPE_COMPOSE_MATERIAL]);
				rd.Add("owner_gender", owner_.gender_);
				rd.Add("owner_head", owner_.head_);
				rd.Add("owner_career", owner_.career_);
				// The car code is color*100 + TYPE_EVOLUTION_GROUP, so color 3 gives 300 +
				// TYPE_EVOLUTION_GROUP. The same value goes into sysSave_.ints[21] so the local
				// and uploaded values match.
				rd.Add("owner_car", (long)(human_.color_*100 + TYPE_EVOLUTION_GROUP));
				apdat_.sysSave_.ints[21] = human_.color_*100 + TYPE_EVOLUTION_GROUP;
				service.ConnectGameData(rd);
				try
				{
					// Rebuilds characters_ from characterSource_, one Character per source entry,
					// before AdjustDataList post-processes the array.
					apdat_.characters_ = new data.Character[apdat_.characterSource_.Length];
					for (int i = 0; i<apdat_.characterSource_.Length; i++)
					{
						apdat_.characters_[i] = new data.Character(apdat_.characterSource_[i]);
					}
					apdat_.characters_ = apdat_.AdjustDataList<data.Character>(apdat_.characters_);
					// NewGame runs on the UI thread; the steps after it assign owner_ and the team
					// name into the new save.
					IApplication.GetCurrentApp().RunOnUiThread(new System.Threading.ThreadStart(() => {
						apdat_.NewGame(text_, human_.color_);
					}), true);
					apdat_.owner_ = owner_;
					apdat_.save_.strs[0] = text_;
					owner_.NewGame();
					apdat_.LoadMapChipResource(apdat_.mapFactory_);
				}
				catch
				{
					// Any failure while setting up the new game nulls save_ and rethrows one
					// generic message, which the outer catch records as THSTATE_NG.
					apdat_.save_ = null;
					throw new Exception("开始游戏失败了。");
				}
			}
			// プレゼントコード
			//
			else if (thMode_==THMODE_COMPENSATION)
			{
				KairoService service = KairoService.GetInstance();
				// The gift result stays in compensation_ for the form to read after the thread
				// ends.
				compensation_ = service.ConnectGift(password_);
			}
			// 課金アイテムの更新
			//
			else if (thMode_==7)
			{
				MyBilling billing = MyBilling.GetInstance();
				// In the treasure shop the apply task is also updated, and its failures are
				// swallowed so the item refresh still ends as THSTATE_OK.
				billing.UpdateBillingItems(true);
				if (type_==TYPE_TREASURE_SHOP)
				{
					try
					{
						billing.UpdateApplyTask(true);
					}
					catch (Exception)
					{
					}
				}
			}
			// 購入
			//
			else if (thMode_==8)
			{
				MyBilling billing = MyBilling.GetInstance();
				billing.LaunchPurchaseFlow(billingItem_);
			}
			// 対戦相手の検索
			//
			else if (thMode_==THMODE_MATCHRACE_SEARCH)
			{
				KairoService service = KairoService.GetInstance();
				List<OnlineTeam> teams = new List<OnlineTeam>();
				if (battleLog_!=null)
				{
					// Revenge match: the rival comes from battleLog_ instead of a search. The log
					// download gets two attempts, and the second failure is rethrown.
					byte[] logData = null;
					const int RETRY_MAX = 2;
					for (int retry = 0; retry<RETRY_MAX; retry++)
					{
						try
						{
							logData = service.ConnectArenaLogData(battleLog_);
							break;
						}
						catch (Exception)
						{
							if (retry==RETRY_MAX-1) {throw;}
						}
					}
					OnlineTeam rival = new OnlineTeam();
					rival.friendId_ = battleLog_.vsFriendid_;
					rival.name_ = battleLog_.team_.name_;
					rival.leaguePoint_ = battleLog_.team_.leaguePoint_;
					rival.UnpackInfo(battleLog_.vsInfo_);
					// Owner, car and driver are read from one stream in this order, the order in
					// which the start branch serializes them into d0.
					java.io.ByteArrayInputStream stream = new java.io.ByteArrayInputStream(logData);
					rival.owner_.DeserializeUpload(stream);
					rival.car_.DeserializeUpload(stream);
					rival.driver_.DeserializeUpload(stream);
					stream.Close();
					teams.Add(rival);
				}
				else
				{
					// Conditions are comma-separated. They exclude the player's own friend id and
					// match the ban flag to the player's cheater state. When defense is enabled
					// they also require the team's defensed time, in seconds, to be at least 3
					// hours old (10800000 ms).
					string columns = "friendid, v0, t_user.name, league, money, grain, s_info";
					string where = "pid=" + Config.PID + ", ban=" + (service.IsCheater()? 1: 0) + ", is_alive=1, reg_friend=1, chara_code=0, car_code=0";
					if (!cfg.MyConfig.DEFENSE_DISABLE)
					{
						where += ", defensed <= " + (ClockTime.GetTime() - 10800000L)/1000L;
					}
					where += ", friendid!=" + service.GetFriendIdInt();
					// The search window runs from point up to point+range, with its center in
					// between. A player at 1200 gets range 300, center 1350 and upper 1500.
					int point = apdat_.GetLeaguePoint();
					int range;
					if      (point<500)  {range = 200;}
					else if (point<1000) {range = 250;}
					else if (point<1500) {range = 300;}
					else if (point<2000) {range = 350;}
					else                 {range = 400;}
					int center = point + range/2;
					int upper = point + range;
					GameDataRecord[] rds = service.ConnectGameDataSearch(columns, where, null, "v0", point, center, upper, "3,3", 2);
					foreach (GameDataRecord rd in rds)
					{
						try
						{
							// A record that fails to build an OnlineTeam is logged and skipped, so
							// the search can return fewer than three teams.
							teams.Add(new OnlineTeam(rd));
						}
						catch (Exception e)
						{
							Log.Info(e);
						}
					}
					// 足りない分は既定のチームから補う
					//
					if (teams.Count<3)
					{
						// Fallback teams below the player count their full gap, and teams above
						// count half. At point 1000, a team at 800 scores 200 and a team at 1300
						// scores 150, so stronger teams are preferred.
						int[] distances = new int[apdat_.defaultOnlineTeams_.Length];
						int[] indexes = new int[apdat_.defaultOnlineTeams_.Length];
						for (int i = 0; i<apdat_.defaultOnlineTeams_.Length; i++)
						{
							OnlineTeam team = apdat_.defaultOnlineTeams_[i];
							int distance;
							if (team.leaguePoint_<point)
							{
								distance = Math.Abs(point - team.leaguePoint_);
							}
							else
							{
								distance = Math.Abs(team.leaguePoint_ - point)/2;
							}
							distances[i] = distance;
							indexes[i] = i;
						}
						// Bubble sort by distance, ascending. indexes is swapped in step so it
						// keeps mapping sorted slots to defaultOnlineTeams_.
						for (int i = 0; i<distances.Length-1; i++)
						{
							for (int j = distances.Length-1; j>i; j--)
							{
								if (distances[j-1]>distances[j])
								{
									main.Util.ArrayChange(distances, j-1, j);
									main.Util.ArrayChange(indexes, j-1, j);
								}
							}
						}
						while (teams.Count<3)
						{
							// Draws only from the nearer half of the sorted list. A used slot is
							// set to -1, so the same default team is not added twice.
							int r = main.Util.Random(indexes.Length/2);
							if (indexes[r]!=-1)
							{
								teams.Add(apdat_.defaultOnlineTeams_[indexes[r]]);
								indexes[r] = -1;
							}
						}
					}
				}

				// サーキットと賞品を決める
				//
				List<int[]> circuitParams = new List<int[]>();
				List<DataPack[]> prizes = new List<DataPack[]>();
				List<int> monies = new List<int>();
				foreach (OnlineTeam opponent in teams)
				{
					// circuitParam slot 0 holds the circuit id, 1 a value that depends on
					// lighting, 2 the weather index, 3 the temperature and 5 the minimum laps.
					// Slots 4, 6 and 7 stay 0.
					int[] circuitParam = new int[8];
					Car car = opponent.car_;
					List<int[]> candidates = new List<int[]>();
					List<int[]> rareCandidates = new List<int[]>();
					// Each circuit is matched against whichever of the four car values 22 to 25 is
					// highest, and ties let several of them match. Candidate entries are {circuit
					// id, weather index, weight}.
					int speck0 = car.GetSpeck(22, true, true);
					int speck1 = car.GetSpeck(23, true, true);
					int speck3 = car.GetSpeck(25, true, true);
					int speck2 = car.GetSpeck(24, true, true);
					// rank is derived from the opponent's league point by Graph.Easing with bounds
					// 0 and 12 over 5000. Circuits whose rank_ is above it are excluded.
					int rank = kairo.unity.graph.Graph.Easing(0, 12, 5000, opponent.leaguePoint_, 0);
					foreach (CircuitData circuit in apdat_.circuitData_)
					{
						if (circuit==null || rank<circuit.rank_)
						{
							continue;
						}
						if (speck0>=speck1 && speck0>=speck3 && speck0>=speck2 && circuit.GetRoad(0)==0)
						{
							candidates.Add(new int[]{circuit.id_, 0, 100});
						}
						if (speck2>=speck0 && speck2>=speck1 && speck2>=speck3)
						{
							if (circuit.GetRoad(0)==2)
							{
								candidates.Add(new int[]{circuit.id_, 0, 100});
							}
							if (circuit.weatherRatios_[0]>0 && circuit.GetRoad(0)==0)
							{
								candidates.Add(new int[]{circuit.id_, 1, 30});
							}
						}
						if (speck1>=speck0 && speck1>=speck3 && speck1>=speck2 && circuit.GetRoad(0)==1)
						{
							candidates.Add(new int[]{circuit.id_, 0, 100});
						}
						if (speck3>=speck0 && speck3>=speck1 && speck3>=speck2)
						{
							if (circuit.GetRoad(0)==3)
							{
								candidates.Add(new int[]{circuit.id_, 0, 100});
							}
							if (circuit.weatherRatios_[1]>0 && circuit.GetRoad(2)==3)
							{
								rareCandidates.Add(new int[]{circuit.id_, 2, 30});
							}
						}
					}
					// Rare candidates replace the normal list when the normal list is empty, and
					// otherwise 10% of the time.
					if (rareCandidates.Count>0)
					{
						if (candidates.Count==0 || main.Util.Random(100)<10)
						{
							candidates = rareCandidates;
						}
					}
					// If nothing matched, every circuit within rank becomes a candidate with
					// weight 100.
					if (candidates.Count==0)
					{
						foreach (CircuitData circuit in apdat_.circuitData_)
						{
							if (circuit!=null && circuit.rank_<=rank)
							{
								candidates.Add(new int[]{circuit.id_, 0, 100});
							}
						}
					}
					int total = 0;
					for (int i = 0; i<candidates.Count; i++)
					{
						total += candidates[i][2];
					}
					// Weighted pick. With weights 100, 100 and 30 the total is 230, and pick 150
					// passes the running total 100 and stops at 200, choosing index 1. pick is
					// then reused as that index.
					int pick = main.Util.Random(total);
					total = 0;
					for (int i = 0; i<candidates.Count; i++)
					{
						total += candidates[i][2];
						if (pick<total)
						{
							pick = i;
							break;
						}
					}
					// circuitData_ is indexed by the candidate's circuit id, so each id must equal
					// its array position.
					CircuitData selected = apdat_.circuitData_[candidates[pick][0]];
					circuitParam[0] = selected.id_;
					circuitParam[2] = candidates[pick][1];
					circuitParam[5] = selected.lapsMin_;
					circuitParam[1] = 1;
					// Slot 1 defaults to 1. On a circuit with hasLight_ it becomes 3 in 10% of
					// draws and 2 in another 10%.
					if (selected.hasLight_)
					{
						int r = main.Util.Random(100);
						if (r<10)
						{
							circuitParam[1] = 3;
						}
						else if (r<20)
						{
							circuitParam[1] = 2;
						}
					}
					circuitParam[3] = EntryData.GetRandomTempertature(selected, circuitParam[1], circuitParam[2]);
					// The weather is forced to 3 after the temperature has been computed, so the
					// temperature still reflects the earlier weather.
					if (selected.Check(2) && circuitParam[2]!=2)
					{
						circuitParam[2] = 3;
					}
					circuitParams.Add(circuitParam);

					List<DataPack> prize = new List<DataPack>();
					// Points above 4000 grow at half rate, clamped at 9999. An opponent at 5000
					// gives 4500, which becomes 3500+500 = 4000, adding 160000 to grain before the
					// blend below.
					int excess = opponent.leaguePoint_ - 500;
					if (excess>3500)
					{
						excess = main.AppData.ClampMax(3500 + (excess-3500)/2, 9999);
					}
					int grainMax = apdat_.GetGrainMax();
					int grain = kairo.unity.graph.Graph.Easing(300, 500, 500, opponent.leaguePoint_, 0) + excess*excess/100;
					grain = grain/2 + opponent.grain_/4 + grainMax/10;
					grain = main.Util.GetRoundValue(grain);
					prize.Add(new DataPack(apdat_.itemData_[5]).SetOption(grain));
					// Base money is half the base prize from car values 1 to 3. The opponent's
					// money/10 is added as a bonus, and each band above 1x, 2x and 3x of the base
					// is halved, with a cap at 4x. With base 1000 and bonus 5000, the bonus
					// becomes 3000, then 2500, so the total is 3500 before rounding.
					long money = EntryData.GetBasePrize(car.GetSpeck(1, true, true), car.GetSpeck(2, true, true), car.GetSpeck(3, true, true))/2;
					long bonus = opponent.money_/10L;
					if (bonus>money*1L)
					{
						bonus = money*1L + (bonus - money*1L)/2L;
					}
					if (bonus>money*2L)
					{
						bonus = money*2L + (bonus - money*2L)/2L;
					}
					if (bonus>money*3L)
					{
						bonus = money*3L + (bonus - money*3L)/2L;
					}
					if (bonus>money*4L)
					{
						bonus = money*4L;
					}
					money += bonus;
					money = main.Util.GetRoundValue(money);
					monies.Add((int)money);
					prizes.Add(prize.ToArray());
				}

				// 一度描画しておく
				//
				IApplication.GetCurrentApp().RunOnUpdate(new System.Threading.ThreadStart(() => {
					// Draw reads the match-race fields and the paging fields, so they are swapped
					// to the new results for one offscreen pass onto a 240x240 image. The finally
					// block restores them so the form's live state is left unchanged, and
					// exceptions from Draw are ignored.
					kairo.unity.ui.Image bg = kairo.unity.ui.Image.CreateImage(240, 240, kairo.unity.ui.Image.Format.RGB24, kairo.unity.ui.Image.Filter.Default);
					kairo.unity.graphics.Offscreen.Render(bg, new kairo.unity.graphics.Offscreen.RenderMethod((kairo.unity.ui.Graphics g, kairo.unity.graphics.Offscreen offscreen) => {
						List<OnlineTeam> teamsBackup = matchRaceTeams_;
						List<int[]> circuitsBackup = matchRaceCircuits_;
						List<DataPack[]> prizesBackup = matchRacePrizes_;
						List<int> moniesBackup = matchRaceMonies_;
						int value1Backup = value1_;
						int modeBackup = mode_;
						int frameBackup = frame_;
						int pageBackup = page_;
						try
						{
							forceDraw_ = true;
							matchRaceTeams_ = teams;
							matchRaceCircuits_ = circuitParams;
							matchRacePrizes_ = prizes;
							matchRaceMonies_ = monies;
							value1_ = -1;
							mode_ = 0;
							frame_ = 0;
							page_ = 0;
							Draw(g);
						}
						catch
						{
						}
						finally
						{
							forceDraw_ = false;
							matchRaceTeams_ = teamsBackup;
							matchRaceCircuits_ = circuitsBackup;
							matchRacePrizes_ = prizesBackup;
							matchRaceMonies_ = moniesBackup;
							value1_ = value1Backup;
							mode_ = modeBackup;
							frame_ = frameBackup;
							page_ = pageBackup;
						}
						return true;
					}));
					bg.Dispose();
				}));
				// Consumers read thResult_ by position: teams, circuit params, prizes, then
				// monies, each with one entry per team.
				thResult_ = new object[]{teams, circuitParams, prizes, monies};
			}
			// ランキングの取得
			//
			else if (thMode_==THMODE_MATCHRACE_RANKING)
			{
				KairoService service = KairoService.GetInstance();
				string columns = "friendid, number, v0, t_user.name, s_info";
				string where = "pid=" + Config.PID + ", ban=0, is_alive=1";
				// The ranking call returns several record groups. matchRankingNew_ must already
				// have at least rankings.Length slots, because only the inner arrays are allocated
				// here.
				GameDataRecord[][] rankings = service.ConnectGameDataRanking(service.GetFriendId(), columns, where, "v0", java.lang.JString.ValueOf(30), true, null);
				for (int i = 0; i<rankings.Length; i++)
				{
					matchRankingNew_[i] = new MatchRankingRecord[rankings[i].Length];
					for (int j = 0; j<matchRankingNew_[i].Length; j++)
					{
						GameDataRecord rd = rankings[i][j];
						MatchRankingRecord record = matchRankingNew_[i][j] = new MatchRankingRecord();
						record.friendId_ = rd.GetFriendId();
						record.score_ = (int)rd.GetValue("v0");
						record.teamName_ = rd.GetString("t_user.name");
						record.rank_ = (int)rd.GetValue("_rank");
						// A team with no name is shown by its friend id formatted with commas.
						if (record.teamName_==null)
						{
							record.teamName_ = MyFormBase.Comma(record.friendId_);
						}
						string info = rd.GetString("s_info");
						record.owner_ = BattleLog.MakeOwner(info);
					}
				}
			}
			// 対戦開始
			//
			else if (thMode_==THMODE_MATCHRACE_START)
			{
				KairoService service = KairoService.GetInstance();
				ServerData server = ServerData.GetInstance();
				GameDataRecord rd;
				int rivalId = team_.GetFriendId();
				// Pending server data is sent before the match data is uploaded.
				if (server.IsSendRequired())
				{
					server.Send();
				}
				// 最も性能の高い組み合わせを選ぶ
				//
				Car bestCar = null;
				game.Group bestGroup = null;
				int bestPoint = -1;
				// Each qlist1_ entry is {group index, car index}, and -1 in either slot means
				// unused. Performance is scored under entry_'s road, weather, temperature and time
				// zone, and because of the strict comparison the first best pair wins ties.
				for (int i = 0; i<qlist1_.Length; i++)
				{
					int groupIndex = qlist1_[i][0];
					int carIndex = qlist1_[i][1];
					if (carIndex==-1 || groupIndex==-1)
					{
						continue;
					}
					Car car = apdat_.SearchGarage(carIndex);
					game.Group group = apdat_.groups_[groupIndex];
					int performance = apdat_.GetPerformancePoint(null, apdat_.teamData_[0], car, group.GetDriver(), entry_.GetRoad(-1), entry_.GetWeather(-1), entry_.GetTemperature(-1), entry_.GetTimeZone(-1));
					if (bestPoint<performance)
					{
						bestPoint = performance;
						bestCar = car;
						bestGroup = group;
					}
				}
				data.Character driver = bestGroup.GetDriver();
				// A new attack on a real rival reads the rival's defensed time, which is stored in
				// seconds and is converted to milliseconds here. A rival defended in the last 3
				// hours is refused, as is one with no saved d0 data.
				if (battleLog_==null && rivalId!=-1)
				{
					rd = new GameDataRecord(rivalId, 0, true);
					rd.Add("defensed");
					rd.Add("d0");
					rd = service.ConnectGameData(rd);
					team_.onlineTeam_.defensed_ = rd.GetValue("defensed")*1000L;
					if (!cfg.MyConfig.DEFENSE_DISABLE && team_.onlineTeam_.defensed_>ClockTime.GetTime() - 10800000L)
					{
						throw new UserException(MyFormBase.LT("对手正在与其他队伍进行对战。"));
					}
					byte[] saved = rd.GetData("d0");
					if (saved==null || saved.Length<=0)
					{
						throw new UserException(MyFormBase.LT("取得存档失败了。"));
					}
					java.io.ByteArrayInputStream stream = new java.io.ByteArrayInputStream(saved);
					team_.onlineTeam_.owner_.DeserializeUpload(stream);
					team_.onlineTeam_.car_.DeserializeUpload(stream);
					team_.onlineTeam_.driver_.DeserializeUpload(stream);
					stream.Close();
					team_.onlineTeam_.car_.ChangeState(8);
				}
				// While TYPE_HEAD_SELECT is 0 the arena log is cleared and the league point v0 is
				// uploaded. It is then set to 1, so later starts skip both steps.
				if (apdat_.save_.ints[TYPE_HEAD_SELECT]==0)
				{
					service.ConnectArenaLogClear();
				}
				rd = new GameDataRecord(service.GetFriendIdInt(), 0, true);
				string info = BattleLog.MakeInfo(apdat_.teamData_[0], apdat_.GetLeaguePoint(), apdat_.owner_, bestCar, driver, apdat_.GetSimulatorPowers());
				// The car code is grade*1000 + color*100 + base, so grade 2, color 3 and base 5
				// give 2305. The same code is uploaded as owner_car.
				apdat_.sysSave_.ints[21] = bestCar.grade_*1000 + bestCar.color_*100 + bestCar.base_;
				// speck is the integer mean of car values 1 to 3, and status is the integer mean
				// of the driver's six status values.
				int speck = (bestCar.GetSpeck(1, true, true) + bestCar.GetSpeck(2, true, true) + bestCar.GetSpeck(3, true, true))/3;
				int status = 0;
				for (int i = 0; i<6; i++)
				{
					status += driver.GetStatus(i);
				}
				status /= 6;
				rd.Add("s_info", info);
				rd.Add("chara_code", 0L);
				rd.Add("car_code", 0L);
				rd.Add("owner_car", (long)(bestCar.grade_*1000 + bestCar.color_*100 + bestCar.base_));
				// Money and grain are clamped before upload. Playtime is sent as lngs[7]/60000
				// after integer division.
				rd.Add("money", main.AppData.ClampMax(apdat_.save_.lngs[0], 100000000L));
				rd.Add("grain", main.AppData.ClampMax(apdat_.GetGrain(), 100000));
				rd.Add("playtime", (long)(int)(apdat_.save_.lngs[7]/60000L));
				rd.Add("speck", speck);
				rd.Add("status", status);
				rd.Add("is_alive", 1L);
				if (service.IsCheater())
				{
					rd.Add("ban", 1L);
				}
				if (apdat_.save_.ints[TYPE_HEAD_SELECT]==0)
				{
					rd.Add("v0", apdat_.GetLeaguePoint());
				}
				// Serialized as owner, car, driver, the order in which both deserialize paths read
				// d0.
				java.io.ByteArrayOutputStream output = new java.io.ByteArrayOutputStream();
				apdat_.owner_.SerializeUpload(output);
				bestCar.SerializeUpload(output);
				driver.SerializeUpload(output);
				rd.Add("d0", output.ToByteArray());
				service.ConnectGameData(rd);
				apdat_.save_.ints[TYPE_HEAD_SELECT] = 1;
				if (battleLog_==null)
				{
					// Stamps the rival's defensed time in seconds, which the 3-hour check in the
					// search and the start branches compares against.
					if (rivalId!=-1)
					{
						rd = new GameDataRecord(rivalId, 0, true);
						rd.Add("defensed", (long)(int)(ClockTime.GetTime()/1000L));
						service.ConnectGameData(rd);
					}
					apdat_.AddMatchOffenceLog(team_, bestCar, driver);
					apdat_.save_.ints[TYPE_MATCHRACE_LOG] = 0;
				}
				else
				{
					// Revenge: the league result score is stored on the log, the log is marked
					// revenge and decided, and the score is added to save slot TYPE_EQUIP_PARTS.
					int score = apdat_.GetLeagueResultScore(apdat_.GetLeaguePoint(), apdat_.save_.ints[TYPE_COMPOSE_EXECUTE], team_.onlineTeam_.leaguePoint_, false);
					battleLog_.revengeScore_ = score;
					battleLog_.isRevenge_ = true;
					battleLog_.decision_ = true;
					battleLog_.result_ = 0;
					apdat_.save_.ints[TYPE_EQUIP_PARTS] += battleLog_.revengeScore_;
				}
			}
			// 対戦結果の送信
			//
			else if (thMode_==THMODE_MATCHRACE_RESULT)
			{
				apdat_.UpdateMatchLog();
				// The match log is updated once, then sending gets three attempts, and the third
				// failure is rethrown.
				for (int retry = 0; retry<3; retry++)
				{
					try
					{
						apdat_.SendMatch();
						break;
					}
					catch (Exception e)
					{
						if (Config.PRINT) {Log.Info(e);}
						if (retry==2) {throw;}
					}
				}
			}
			// サーバーデータの送信
			//
			else if (thMode_==THMODE_SERVER_UPDATE)
			{
				ServerData server = ServerData.GetInstance();
				if (server.IsSendRequired())
				{
					server.Send();
				}
			}
			thState_ = THSTATE_OK;
		}
		catch (Exception e)
		{
			if (Config.PRINT) {Log.Info(e);}
			thExp_ = e;
			thState_ = THSTATE_NG;
		}
		finally
		{
			// th_ is cleared whether the branch succeeded or failed.
			th_ = null;
		}
	}

	bool TYPE_SAVE_Update()
	{
		// State 0 only advances to 1, so the save runs on the next call. State 2 waits for soft
		// label 3 before popping the form.
		if      (saveState_==0)
		{
			saveState_ = 1;
		}
		else if (saveState_==1)
		{
			// 現状を保存する
			//
			try
			{
				apdat_.SaveGame(false);
				text_ = "存档完毕。";
			}
			catch (Exception e)
			{
				if (Config.PRINT) {Log.Info(e);}
				// The message includes saveLine_ and the exception text, and is cut to 256
				// characters.
				text_ = MyFormBase.LT("存档失败【<0>】", apdat_.saveLine_) + "\n" + e;
				if (text_.Length>256) {text_ = text_.Substring(0, 256);}
				saveState_ = 2; return true;
			}
			saveState_ = 2;
		}
		else if (saveState_==2)
		{
			if (apdat_.IsPushSoftLabel(3, gplay.Button.ANY))
			{
				return Pop();
			}
		}
		return true;
	}

	bool TYPE_MANUAL_Update()
	{
		// frame_ cycles 0 to 19 for animation.
		frame_ = (frame_+1)%20;
		frame2_ = (frame2_+1)%Int32.MaxValue;

		int prePage = page_;

		if (canvas_.CheckKeyPulse(gplay.Button.ANY) ||
			canvas_.CheckKeyRepeat(gplay.Button.DOWN))
		{
			// Any key pulse or a repeated DOWN moves to the next page, wrapping to 0.
			page_ = (page_+1)%apdat_.manualTexts_.Length;
		}
		if (canvas_.CheckKeyRepeat(gplay.Button.UP))
		{
			// Length is added before the modulo so going back from page 0 wraps to the last page
			// instead of going negative. With 5 pages, 0 becomes 4.
			page_ = (page_-1 +
				apdat_.manualTexts_.Length)%
				apdat_.manualTexts_.Length;
		}

		// The text layout is rebuilt only when the page actually changed.
		if (prePage!=page_)
		{
			textLay_.SetText(apdat_.manualTexts_[page_]);
			textLay_.Flush();
		}

		if (apdat_.IsPushSoftLabel(3, gplay.Button.ANY))
		{
			return Pop();
		}

		return true;
	}

	bool TYPE_CONFIG_Update()
	{
		frame_ = (frame_+1)%20;
		if (canvas_.CheckKeyRepeat(gplay.Button.LEFT))
		{
			// LEFT and RIGHT cycle the selected item with wrap-around.
			select_ = (select_-1 +CONFIG_NAMES.Length)%CONFIG_NAMES.Length;
		}
		if (canvas_.CheckKeyRepeat(gplay.Button.RIGHT))
		{
			select_ = (select_+1)%CONFIG_NAMES.Length;
		}

		// Stored values are turned into display values. Reversed items flip 0 and 1, and
		// orientation maps a stored -1 to 0 and any other stored value to 1.
		int val = GetTouchValue(CONFIG_VALUES[select_], 0);
		if (CONFIG_VALUE_REVERSE[select_])
		{
			val = (val+1)%2;
		}
		if (select_==CONFIG_ORIENTATION)
		{
			if (val==-1)
			{
				val = 0;
			}
			else
			{
				val = 1;
			}
		}
		int val_pre = val;

		// 流速：スペシャル版では変更できない
		//
		if (select_!=CONFIG_SPEED || apdat_.sysSave_.ints[7]!=0)
		{

		if (canvas_.CheckKeyRepeat(gplay.Button.UP))
		{
			val = (val-1 +CONFIG_VALUE_MAX[select_])%CONFIG_VALUE_MAX[select_];
		}
		if (canvas_.CheckKeyRepeat(gplay.Button.DOWN))
		{
			val = (val+1)%CONFIG_VALUE_MAX[select_];
		}

		}

		// On change the display value is mapped back before storing. Reversed items flip again,
		// and orientation 0 stores -1 while 1 stores the app's current orientation.
		if (val_pre!=val)
		{
			if (CONFIG_VALUE_REVERSE[select_])
			{
				val = (val+1)%2;
			}
			if (select_==CONFIG_ORIENTATION)
			{
				if (val==0)
				{
					val = -1;
				}
				else
				{
					val = app_.GetOrientation();
				}
			}
			SetTouchValue(CONFIG_VALUES[select_], val);
		}

		if (apdat_.IsPushSoftLabel(3))
		{
			try
			{
				// A failed system save is only logged, and the form still closes.
				apdat_.SaveSystem();
			}
			catch (Exception e)
			{
				if (Config.PRINT) {Log.Info(e);}
			}
			return Pop();
		}
		return true;
	}

	bool TYPE_GETITEM_Update()
	{
		// frame_ is not advanced here. Input is accepted once frame_ reaches 17, and the debug
		// jump key sets that frame at once.
		if (Config.DEBUG_CMD && canvas_.CheckKeyState(gplay.Button.JUMP))
		{
			frame_ = 17;
		}
		if (frame_>=17)
		{
			apdat_.resCom_.seb[4].Frame();
			if (canvas_.CheckKeyPulse(gplay.Button.ANY) ||
				(Config.DEBUG_CMD && canvas_.CheckKeyState(gplay.Button.JUMP)))
			{
				// A received item of kind 2 is added to the Store before the form closes, and a
				// new entry runs entry_.Find(false).
				if (type_==TYPE_GETITEM &&
					list1_[0]==2)
				{
					Store.GetInstance().Add(parts_, true);
				}
				if (type_==TYPE_NEW_ENTRY)
				{
					entry_.Find(false);
				}
				return Pop();
			}
		}
		return true;
	}
}
}
