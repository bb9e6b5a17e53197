/*
 * Builds and runs the award ceremony, either for a single race or for a whole championship.
 * InitCelemony loads the ceremony and prize resource packs and places a random crowd.
 * ChampionshipCelemony gathers drivers, mechanics and cars, refreshes their resources and switches
 * to state 4. _celemonyUpdate then runs once per frame. A queued mode_ takes priority over
 * everything else, then the end flag, then the skip fade in fadeType_, then the stage in
 * celemonyMode_ (0 camera drop, 1 race ceremony waiting for a key, 2 championship stepping through
 * celemonyProcess_). Confetti made by Createconfettis is moved at the end of every frame.
 */
namespace form
{
	using System;
	using System.Collections.Generic;

	using ArrayUtil = kairo.unity.util.ArrayUtil;

	using DataPack = game.DataPack;
	using Human = game.Human;

	using Util = main.Util;

	/// <summary>
	/// レース
	/// </summary>
	public partial class RaceForm : MyFormBase
	{
		//============================================================
		// method.
		//============================================================

		/// <summary>
		/// 表彰画面を生成する </summary>
		public void InitCelemony()
		{
			apdat_.PlaySe(-1);

			int time = entry_.GetTimeZone(-1);
			// Time zone 3 selects "img1.inf"; every other zone selects "img0.inf".
			string name = "img" + (time == 3 ? 1 : 0) + ".inf";
			//背景の色違いを読み込む
			if(apdat_.resCeremony_ != null)
			{
				// Releases the pack left by an earlier ceremony before the field is overwritten.
				apdat_.resCeremony_.Dispose();
			}
			apdat_.resCeremony_ = new kairo.unity.ui.ResourceManager(name, null, null, null, null, null, null);
			// The record number is 8 plus entry_.ceremony_, so each ceremony kind reads its own
			// record.
			apdat_.resCeremony_.Load(kairo.unity.io.RecordStore.ReadRecord(1, 8 + entry_.ceremony_), 0x3);

			if(apdat_.resPrize_ != null)
			{
				apdat_.resPrize_.Dispose();
			}
			apdat_.resPrize_ = new kairo.unity.ui.ResourceManager(name, null, null, null, null, null, null);
			// The prize pack always comes from record 6, whatever the ceremony kind.
			apdat_.resPrize_.Load(kairo.unity.io.RecordStore.ReadRecord(1, 6), 0x3);

			celemonyCamX_ = 0;
			// The camera starts 40 above its rest position. Mode 0 of _celemonyUpdate raises it by
			// 2 per frame after frame 10, so it takes 20 frames to reach 0.
			celemonyCamY_ = -40;
			celemonyFrame_ = 0;
			confettis_ = null;
			celemonyMode_ = 0;
			celemonyAudience_ = new List<int[]>();
			IList<int[]> positions = new List<int[]>();
			for(int i = 0 ; i < apdat_.resCeremony_.seb[1].GetMaxFrame() ; i++)
			{
				// Each candidate seat is {position number, weight}, and every seat starts at
				// weight 100.
				positions.Add(new int[] {i, 100});
			}
			if(entry_.ceremony_ >= 2)
			{
				for(int i = 0 ; i < apdat_.resCeremony_.seb[2].GetMaxFrame() ; i++)
				{
					// Seats in the second stand are numbered from 100. After the depth sort they
					// come after every first-stand seat, as long as seb[1] has fewer than 100
					// frames.
					positions.Add(new int[] {(int)(100 + i), (int)(200)});
				}
			}

			//人の数
			int winner = 0;

			if (championshipCelemony_)
			{
				winner = 0;
			}
			else
			{
				// winners_ is in finishing order, so this finds the player's best place. If team 0
				// never appears, winner stays 0 and every seat is filled.
				for (int i = 0; i < winners_.Length; i++)
				{
					if (winners_[i][0] == 0)
					{
						winner = i;
						break;
					}
				}
			}

			Util.Randomize(java.lang.JSystem.CurrentTimeMillis());
			int count = positions.Count;
			// Second place fills 75% of the seats and third place fills 50%, so 40 seats give 30
			// or 20 people. First place, and fourth place and below, fill them all.
			if(winner == 1) count = positions.Count * 75 / 100;
			if(winner == 2) count = positions.Count * 50 / 100;
			// The loop always ends: count is never more than positions.Count, and each pass takes
			// one seat out.
			while(celemonyAudience_.Count < count)
			{
				// The weight delegate is created on first use and then kept in a static field.
				int index = Util.RandomChoice(positions, audiencePositionWeight_ ?? (audiencePositionWeight_ = new Util.RandomWeightMeyhod<int[]>(AudiencePositionWeight)));
				// Halving the neighbours' weights, with a floor of 1, spreads people apart. A
				// neighbour at 100 drops to 50 after one pick next to it, and to 25 after two.
				if(0 <= index - 1)
				{
					positions[index - 1][1] = main.AppData.ClampMin(positions[index - 1][1] / 2, 1);
				}
				if(index + 1 < positions.Count)
				{
					positions[index + 1][1] = main.AppData.ClampMin(positions[index + 1][1] / 2, 1);
				}
				celemonyAudience_.Add(new int[] {positions[index][0], Util.Random(24)});
				// Removal has to come after the neighbour update, because until then index-1 and
				// index+1 still point at the neighbours.
				positions.RemoveAt(index);
			}
			// Sorts the crowd by position number in ascending order.
			ArrayUtil.Sort(celemonyAudience_, compareAudienceDepth_ ?? (compareAudienceDepth_ = new ArrayUtil.CompareMethod<int[]>(CompareAudienceDepth)), null);

			//演出の BGM を再生
			apdat_.PlayBgm(-1);
			//ビッグ盛り上がる音 **
			apdat_.PlaySe(MODE_SIGNAL);
		}

		/// <summary>
		/// チャンピオンシップモードで表彰を行う </summary>
		public void ChampionshipCelemony()
		{
			// This flag is set first because Init, InitCelemony, NextMode and DrawCelemony all
			// branch on it.
			championshipCelemony_ = true;

			//キャラクターの配列を作る
			java.util.Vector vec = new java.util.Vector();

			//ドライバー
			for(int i = 0 ; i < apdat_.groups_.Length ; i++)
			{
				game.Group group = apdat_.groups_[i];
				if(group.driver_ != -1)
				{
					// Each entry is {character id, column, row}. Only groups that have a driver
					// add one.
					vec.AddElement(new int[] { group.driver_, 1, 0 });
				}
			}

			//いなければ -1 で埋める
			if(vec.Size() == 0)
			{
				// With no driver, a -1 placeholder keeps championCharas_ from being empty; both
				// the resource loop and DrawCelemony skip it. With exactly two drivers they move
				// to columns 0 and 2. A single driver, or three or more, stay in column 1.
				vec.AddElement(new int[] {-1, 1, 0} );
			}
			else if(vec.Size() == 2)
			{
				((int[])vec.ElementAt(0))[1] = 0;
				((int[])vec.ElementAt(1))[1] = 2;
			}


			//メカニック
			java.util.Vector mech = new java.util.Vector();
			// Collects the mechanics of every group into one list, in group order.
			for(int i = 0 ; i < apdat_.groups_.Length ; i++)
			{
				game.Group group = apdat_.groups_[i];
				for(int j = 0 ; j < group.mechanic_.Size() ; j++)
				{
					mech.AddElement(group.mechanic_.ElementAt(j));
				}
			}

			// The i-th mechanic takes pos[i]. The first four fill row 1 in columns 1, 2, 0, 3. The
			// next eight fill row 2, alternating around the middle as 3, 4, 2, 5, 1, 6, 0, 7.
			int[][] pos = new int[][] { new int[]{ 1, 1 }, new int[]{ 2, 1 }, new int[]{ 0, 1 }, new int[]{ 3, 1 }, new int[]{ 3, 2 }, new int[]{ 4, 2 }, new int[]{ 2, 2 }, new int[]{ 5, 2 }, new int[]{ 1, 2 }, new int[]{ 6, 2 }, new int[]{ 0, 2 }, new int[]{ 7, 2 } };
			for(int i = 0 ; i < mech.Size() ; i++)
			{
				// The mechanic_ lists hold boxed JInteger ids.
				int chara = ((java.lang.JInteger)mech.ElementAt(i)).IntValue();
				vec.AddElement(new int[] {chara, pos[i][0], pos[i][1]});
			}

			championCharas_ = new int[vec.Size()][];
			for(int i = 0 ; i < vec.Size() ; i++)
			{
				championCharas_[i] = (int[])vec.ElementAt(i);
			}

			//車を並べる
			//レースに登場しているなら直接取得
			vec = new java.util.Vector();
			// Starts from the cars that raced and were not destroyed.
			if(players_ != null)
			{
				for(int i = 0 ; i < players_.Length ; i++)
				{
					if(!players_[i].destroy_)
					{
						vec.AddElement(players_[i].car_);
					}
				}
			}
			//足りない分はガレージのマシンから取得
			for(int k = 0 ; k < apdat_.garage_.Count && vec.Size() < 2 ; k++)
			{
				game.Car car = apdat_.garage_[k];
				// Garage cars are added only until there are two, and a car already taken is
				// skipped. With two or more racing cars, nothing is added here.
				if(vec.IndexOf(car) == -1)
				{
					vec.AddElement(car);
				}
			}

			championCars_ = new game.Car[vec.Size()];
			for(int i = 0 ; i < championCars_.Length ; i++)
			{
				championCars_[i] = (game.Car)vec.ElementAt(i);
			}

			//リソースの更新
			for(int i = 0 ; i < championCharas_.Length; i++)
			{
				if (championCharas_[i][0] == -1)
					continue; //ダミーは表示しない

				// Characters are queued as Human type 0 and cars as type 1 with the car's base.
				// All are queued on team 0 before a single UpdateResource call.
				game.Human human = new Human(0, championCharas_[i][0]);
				human.team_ = 0;
				human.color_ = apdat_.teamData_[0].color_;
				apdat_.updateResourceHumans_.AddElement(human);
			}

			for(int i = 0 ; i < championCars_.Length ; i++)
			{
				game.Human human = new Human(1, championCars_[i].base_);
				human.team_ = 0;
				human.color_ = championCars_[i].color_;
				apdat_.updateResourceHumans_.AddElement(human);
			}
			apdat_.UpdateResource(apdat_.updateResourceHumans_);

			ChangeState(4);

			celemonyMsgFrame_ = 0;

			// Setting mode_ to -1 bypasses the queued-mode switch, and celemonyMode_ 2 selects the
			// championship branch of _celemonyUpdate.
			mode_ = -1;
			celemonyFrame_ = 0;
			confettis_ = null;
			celemonyProcess_ = 0;
			celemonyMode_ = 2;
			celemonyCamX_ = 0;
			celemonyCamY_ = 0;

			// The camera is aimed near the control tower only when a race map exists and the
			// camera is still at the origin. The offset depends on the course direction.
			if(apdat_.mapRace_ != null && camX_ == 0 && camY_ == 0)
			{
				//視線を初期化
				int[] center = apdat_.GetCellCenter(apdat_.mapRace_.controlTower_[0], apdat_.mapRace_.controlTower_[1]);
				if(apdat_.mapRace_.courseDirection_ == 3)
				{
					SetCursor(center[0] -40, center[1] -10);
				}
				else if(apdat_.mapRace_.courseDirection_ == 1)
				{
					SetCursor(center[0] - 80, center[1] - 50);
				}
				else if(apdat_.mapRace_.courseDirection_ == 0)
				{
					SetCursor(center[0] + 45, center[1] + 0);
				}
				else if(apdat_.mapRace_.courseDirection_ == 2)
				{
					SetCursor(center[0] + 70, center[1] - 50);
				}
			}


			//音を止める
			apdat_.resSound_.sound[MODE_SIGNAL].Stop();
			//ビッグ盛り上がる音 **
			apdat_.PlaySe(10);

			//ファンイベントの処理
			for(int i = 0 ; i < entry_.audiences_.Length ; i++)
			{
				data.Character character = apdat_.characters_[entry_.audiences_[i]];
				if(character.Check(1024) && !character.fansComplete_)
				{
					// For characters that pass Check(1024) and have not had this event, the fan
					// count is set to 1 and the gauge is cleared. Then a gift is drawn,
					// fansComplete_ is set so later championships skip the character, and the fan
					// script runs if there is one.
					character.fans_ = 1;
					character.fanGauge_ = 0;
					//プレゼント
					DataPack pack = character.RandomGift();
					if(pack != null)
					{
						apdat_.audienceGifts_.Add(new object[] { character.id_, pack });
					}
					//リピート防止
					character.fansComplete_ = true;
					//ファンスクリプト
					if(character.fanScript_.Length > 0)
					{
						apdat_.ExecuteScript(character.fanScript_, true, entry_.GetName(false), null, 0);
					}
				}
			}
		}

		/// <summary>
		/// 表彰を行う </summary>
		public bool _celemonyUpdate(int frameCount)
		{
			// While a queued mode is active, nothing else in this method runs. Mode 1 advances
			// after 6 calls (modeFrame_ 1 to 6), and mode 16 advances at once.
			if(mode_ != -1)
			{
				switch(mode_)
				{
					case 1: //文字を同時に消す
					{
						modeFrame_++;
						if(modeFrame_ > 5)
						{
							NextMode();
						}
					}
					return true;
					case 16: //イベント呼出し
					{
						NextMode();
					}
					return true;
				}
			}
			else if(celemonyEnd_)
			{
				//セレモニー終了
				modeStack_ = new java.util.Vector();
				// Queues 16, 1, then scene change. NextMode consumes 16 at once; outside a
				// championship ceremony on a final grand prix race, it also puts a scene change in
				// front of 1.
				modeStack_.AddElement(new java.lang.JInteger(16));
				modeStack_.AddElement(new java.lang.JInteger(1));
				modeStack_.AddElement(new java.lang.JInteger(MODE_SCENE_CHANGE));
				NextMode();
				return true;
			}
			else if(fadeType_ == 1)
			{
				//チャンピオンシップスキップ
				fadeFrame_++;
				// The fade-out lasts 10 frames. After that, the championship ceremony is built
				// directly and the fade-in starts.
				if(fadeFrame_ >= 10)
				{

					fadeType_ = 2;
					fadeFrame_ = 0;
					//表彰をスキップ
					ChampionshipCelemony();
				}
				return true;
			}
			else if(fadeType_ == 2)
			{
				//チャンピオンシップスキップ
				fadeFrame_++;
				// The fade-in lasts 11 frames before event 161 runs.
				if(fadeFrame_ > 10)
				{
					fadeType_ = 0;
					fadeFrame_ = 0;

					//優勝イベント
					if(entry_.IsWorld())
					{
						// save_.ints[8] is set by IsWorld before each president event in this
						// file; the same choice is repeated in three places.
						apdat_.save_.ints[8] = apdat_.charaWorldPresident_;
					}
					else
					{
						apdat_.save_.ints[8] = apdat_.charaNationalPresident_;
					}
					// Event 161 gets three tab-separated values: the entry name, the circuit count
					// and teamInfo_[0][6].
					apdat_.ExecEvent(161, LT(entry_.GetName(false)) + "\t" + entry_.circuits_.Length + "\t" + teamInfo_[0][6], null);
				}
				return true;
			}
			else if(celemonyMode_ == 0)
			{
				//演出
				celemonyFrame_++;
				if(celemonyFrame_ > 10 && celemonyCamY_ != 0)
				{
					// After frame 10 the frame count is pinned at 10 while the camera rises. It
					// only passes 20 once the camera is at 0: 10 frames, then 20 rising frames,
					// then 11 more.
					celemonyCamY_ = main.AppData.ClampMax(celemonyCamY_ + 2, 0);
					celemonyFrame_ = 10; //下げるスピード調整用
				}

				//次の演出へ
				if(celemonyFrame_ > MODE_RESULT_RIVAL)
				{
					celemonyMode_ = 1;
					celemonyFrame_ = 0;
				}
			}
			else if(celemonyMode_ == 1)
			{
				//紙吹雪の処理
				if(bestPlayer_ == 0)
				{
					// Confetti appears at frame 80, and only when the player's team won.
					if(celemonyFrame_ == 80) Createconfettis();
				}

				celemonyFrame_++;

				if(canvas_.CheckKeyPulse(KEY_SELECT))
				{
					// On the last circuit of a type-1 entry whose first season row is team 0, the
					// key starts the fade into the championship ceremony instead of leaving.
					if(entry_.type_ == 1 && entry_.nextCircuit_ + 1 >= entry_.circuits_.Length && entry_.record_.temas_[0][0] == 0)
					{
						//ゲームクリア！
						fadeType_ = 1;
						fadeFrame_ = 0;
					}
					else
					{
						//出る
						modeStack_ = new java.util.Vector();
						modeStack_.AddElement(new java.lang.JInteger(16));
						modeStack_.AddElement(new java.lang.JInteger(1));
						modeStack_.AddElement(new java.lang.JInteger(MODE_SCENE_CHANGE));
						NextMode();
					}
				}
			}
			else if(celemonyMode_ == 2)
			{
				//演出(チャンピオン)
				celemonyFrame_++;
				// Double-density confetti starts at frame 40.
				if(celemonyFrame_ == MODE_WCHAMPCELEMONY) Createconfettis(2);

				bool end = false;
				if(celemonyProcess_ == 0)
				{

					// The key is ignored for the first 20 frames. After that, it adds the prize to
					// save_.lngs[2] and moves on to process 1.
					if(celemonyFrame_ > MODE_RESULT_RIVAL && canvas_.CheckKeyPulse(KEY_SELECT))
					{

						//優勝決定
						int prize = entry_.GetPrize(0);
						if(entry_.IsWorld())
						{
							apdat_.save_.ints[8] = apdat_.charaWorldPresident_;
						}
						else
						{
							apdat_.save_.ints[8] = apdat_.charaNationalPresident_;
						}
						apdat_.ExecEvent(162, YEN(prize), new int[] { prize });

						apdat_.save_.lngs[2] += prize;
						celemonyProcess_ = 1;
					}
				}
				else if(celemonyProcess_ == 1)
				{
					//選択付きイベント
					if(entry_.Check(32) && apdat_.save_.ints[139] == 0)
					{
						// Runs event 470 when entry_.Check(32) holds and save_.ints[139] is still
						// 0; otherwise the ceremony ends.
						apdat_.ExecEvent(470, null, null);
					}
					else
					{
						end = true;
					}
				}
				else if(celemonyProcess_ == 2)
				{
					// Process 2 stores 2 and process 3 stores 0 in save_.ints[139]. Each runs its
					// own event and then moves to process 4, which ends the ceremony.
					apdat_.save_.ints[139] = 2;
					apdat_.ExecEvent(471, null, null);
					celemonyProcess_ = 4;
				}
				else if(celemonyProcess_ == 3)
				{
					apdat_.save_.ints[139] = 0;
					apdat_.ExecEvent(472, null, null);
					celemonyProcess_ = 4;
				}
				else if(celemonyProcess_ == 4)
				{
					//選択後
					end = true;
				}


				// Event 473 closes the ceremony. celemonyEnd_ makes the next frame queue the exit
				// modes.
				if(end)
				{
					if(entry_.IsWorld())
					{
						apdat_.save_.ints[8] = apdat_.charaWorldPresident_;
					}
					else
					{
						apdat_.save_.ints[8] = apdat_.charaNationalPresident_;
					}
					apdat_.ExecEvent(473, null, null);
					celemonyEnd_ = true;
				}
			}

			//紙吹雪の処理
			if(confettis_ != null)
			{
				// Iterates backwards so that RemoveElementAt does not skip the element after a
				// removed one.
				for(int i = confettis_.Size()-1 ; 0 <= i ; i--)
				{
					int[] confetti = (int[])confettis_.ElementAt(i);
					// Each piece is {x, y, colour, phase}. It falls 1 plus Util.Random(2) per
					// frame.
					confetti[1] += 1 + Util.Random(2);
					// Near the edges of each 30-step half of the phase the fall slows by 1, which
					// gives a flutter.
					if(confetti[3] % 30 < 4 || 26 < confetti[3] % 30)
					{
						confetti[1]--;
					}
					// The phase advances 1 plus Util.Random(5) and wraps at 60.
					confetti[3] = (confetti[3] + 1 + Util.Random(5)) % 60;
					// The low bit of colour follows the phase half: even in the first half, odd in
					// the second.
					if(confetti[3] < 30) confetti[2] = (confetti[2] / 2) * 2;
					if(30 <= confetti[3]) confetti[2] = (confetti[2] / 2) * 2 + 1;
					// x drifts right for phases 11 to 19 and left for phases 31 to 49.
					if(10 < confetti[3] && confetti[3] < MODE_RESULT_RIVAL) confetti[0]++;
					if(30 < confetti[3] && confetti[3] < 50) confetti[0]--;
					// A piece is dropped once y passes 222.
					if(confetti[1] > 222) confettis_.RemoveElementAt(i);
				}
			}

			//フレームカウンタ加算
			frame_ = (frame_ + 1) % int.MaxValue;
			return true;
		}
		/// <summary>
		/// 紙吹雪を作る </summary>
		public void Createconfettis()
		{
			Createconfettis(1);
		}
		/// <summary>
		/// 紙吹雪を作る </summary>
		public void Createconfettis(int scale)
		{
			// Replaces any confetti already on screen.
			confettis_ = new java.util.Vector();

			int _x = 0;
			// Scale 1 makes 28 rows, 6 apart, from -14 to -176. Scale 2 halves both steps and
			// makes 56 rows.
			int stepX = 4;
			int stepY = -6;
			//2だったら密度を倍に
			if(scale == 2)
			{
				stepX = 2;
				stepY = -3;
			}
			for(int y = -14 ; y >= -180 ; y+=stepY)
			{
				for(int x = 10 ; x < view_.GetGameWidth() ; x+=stepX)
				{
					// The row offset plus a jitter of Util.Random(6) - 3 breaks up the grid.
					int _x2 = x + _x + Util.Random(6) - 3;
					int _y2 = y + Util.Random(6) - 3;
					// Each piece starts with a colour from Util.Random(9) and a phase from
					// Util.Random(20).
					confettis_.AddElement(new int[] {_x2, _y2, Util.Random(9), Util.Random(MODE_RESULT_RIVAL)} );
				}
				// The row offset cycles 0, 8, 16, 4, 12, 0.
				_x = (_x + 8) % MODE_RESULT_RIVAL;
				// The column gap widens by 3 for each row higher up, so the upper rows are
				// sparser.
				stepX += 3;
			}
		}
	}
}
