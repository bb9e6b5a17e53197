/*
 * Runs integer-coded event scripts: a script is an int[][] of lines, and each line's first value
 * picks an action such as changing money or resources, opening talk, news, dialog or wait forms,
 * or unlocking parts, cars, items, sponsors and races. Condition lines are checked by
 * CheckTermScript, where the first value negates the result and the second picks a check,
 * optionally compared against a range. GetDelayId and GetDelayScript turn a script into a number
 * made from its owning table block and index, and back, which lets waits and delays resume a
 * script later. Floating effect drawing, human and script serialization, season lookup and vector
 * conversion follow.
 */
using java.util;

using kairo.unity.form;
using kairo.unity.graph;
using kairo.unity.ui;
using kairo.unity.util;
using java.io;
using java.lang;
using form;
using data;
using System.Collections.Generic;
using System.Linq;
using game;

namespace main
{

	public partial class AppData : SaveRecorder
	{
		/// <summary>
		/// スクリプトを実行します
		///  新規に画面を作成します
		/// </summary>
		/// <returns></returns>
		/// <param name="scr">Source.</param>
		/// <param name="args">Arguments.</param>
		/// <param name="popup">画面をポップアップするか</param>
		/// <param name="argi">引数で使いたい整数</param>
		public SubForm ExecuteScript(int[] scr, bool popup, string args, int[] argi, int[][] script, out bool cancel)
		{
			// cancel tells the calling loop to stop running the remaining lines.
			cancel = false;
			if (scr == null || scr.Length == 0)
			{
				return null;
			}


			SubForm newForm = null;

			int label = scr[0];

			// Works on a copy so argument substitution never changes the stored script.
			int[] src = new int[scr.Length];
			JSystem.Arraycopy(scr, 0, src, 0, src.Length);

			for (int i = 1; i < src.Length; i++)
			{
				// Values from int.MinValue to int.MinValue + 99 refer to argi slots, e.g.
				// int.MinValue + 2 is replaced by argi[2].
				if (src[i] <= int.MinValue + 99)
				{
					int j = src[i] - int.MinValue;
					// The debug dialogs only report a bad reference; the read below still runs
					// afterward.
					if (kairo.common.cfg.Config.DEBUG)
					{
						if (argi == null)
						{
							Dialog dialog = new Dialog(0, "错误");

							dialog.SetText("脚本执行失败。整数自变量的参考是 null 。");
							dialog.Show();

						}
						else
						if (argi.Length <= j)
						{
							Dialog dialog = new Dialog(0, "错误");
							dialog.SetText("脚本执行失败。在整数自变量的参考编号范围外。" + j + "/" + argi.Length);
							dialog.Show();
						}
					}
					src[i] = argi[j];
					continue;
				}
			}

			scr = src;

			// Labels with no case do nothing and return null.
			switch (label)
			{
				// 資金増減
				case 0:
				{
					//record
					int mode = 5;
					if (2 < scr.Length)
						mode = scr[2];

					// Negative amounts are recorded as expense and positive ones as income under
					// report item 5, then money changes with the same sign.
					if (scr[1] < 0)
					{
						AddReport(1, 5, -scr[1]);
					}
					else
					{
						AddReport(0, 5, scr[1]);
					}

					if (scr[1] < 0)
					{
						SubMoney(-scr[1], true);
					}
					else
					{
						AddMoney(scr[1], true);
					}
					break;
				} 

					// イベント設定
				case 1:
				{
					// Goes through ExecEvent so the run count and repeat rule apply.
					newForm = ExecEvent(scr[1], args, argi); //自身を再帰呼出でのイベント実行
					break;
				}
					// トーク
				case 2:
				{
					// Each extra value indexes EventData.stringTable_; the strings get placeholder
					// substitution from the incoming args and are joined by tabs to become the
					// talk's args.
					if (2 < scr.Length)
					{
						string c = string.Empty;
						for (int i = 2; i < scr.Length; i += 1)
						{
							if (i != 2)
							{
								c += "\t";
							}
							string s = EventData.stringTable_ [scr [i]];
							c += StringUtil.Replace(s, args);
						}
						args = c;
					}

					newForm = SubForm.MakeTalkForm(scr[1], args);
					Push(newForm);
					break;
				} 

					// ニュース
				case 3:
				{
					// The announcement dialog is pushed before the news form.
					Push(SubForm.MakeDialog(LT("日常大奖赛") + LT("最新号\n发行了。")));
					newForm = SubForm.MakeNews(scr[1], args);
					Push(newForm);
					break;
				} 

					// 汎用ダイアログ
				case 4:
				{
					// Builds args from string table entries the same way as for talk lines.
					if (2 < scr.Length)
					{
						string c = string.Empty;
						for (int i = 2; i < scr.Length; i += 1)
						{
							if (i != 2)
							{
								c += "\t";
							}
							string s = EventData.stringTable_ [scr [i]];
							c += StringUtil.Replace(s, args);
						}
						args = c;
					}

					// scr[1] picks the text from eventMsgs_.
					newForm = SubForm.MakeEvent(eventMsgs_[scr[1]], args);
					Push(newForm);
					break;
				} 

					// ウェイト
				case 6:
				{
					// ExecEvent and the multi-line ExecuteScript stop after this form and defer
					// the remaining lines to it.
					newForm = SubForm.MakeWait(scr[1]);

					if (2 < scr.Length && scr[2] == 1)
						newForm.waitArg_ = 1;

					Push(newForm);
					break;
				} 

					// On
				case 7:
				{
					// scr[1] is a mask OR-ed into the global event flags.
					On(scr[1]);
					break;
				} 

					// termFinish
				case 8:
				{
					// Clears the bits of scr[1] in save_.ints[6].
					save_.ints[6] = BitUtil.Off(save_.ints[6], scr[1]);
					break;
				} 

					// 装備獲得
				case 9:
				{
					// scr[1] is a pack number that must unpack to Parts; Find(true) unlocks it and
					// its form is returned unless the get-item form replaces it.
					Parts p = UnpackElements(scr[1]).Get<Parts>();
					newForm = p.GetData().Find(true);

					if (2 < scr.Length && scr[2] == 1)
					{
						newForm = new SubForm(SubForm.TYPE_GETITEM);
						// The first list1_ value tags the kind obtained: 2 here, 0 for cars, 4 for
						// chips.
						newForm.list1_ = new int[] { 2, scr[1] };
						Push(newForm);
					}
					if (3 < scr.Length && scr[3] == 1)
					{
						// An optional fourth value 1 also starts the part's shop sale at its
						// grade.
						p.GetData().StartShopSale(true, p.grade_);
					}
					break;
				} 

					// テレコネクション
				case 10:
				{
					newForm = sponsorData_[scr[1]].Find();
					break;
				} 

					// アイテム取得
				case 11:
				{
					itemData_[scr[1]].Find(true);
					break;
				} 

					// 車獲得
				case 12:
				{
					newForm = carData_[scr[1]].Find(true);

					if (2 < scr.Length && scr[2] == 1)
					{
						newForm = new SubForm(SubForm.TYPE_GETITEM);
						newForm.list1_ = new int[] { 0, scr[1] };
						Push(newForm);
					}
					break;
				} 

					// ライセンス
				case 13:
				{
					newForm = driveData_[scr[1]].Find();
					break;
				} 

					// 研究
				case 14:
				{
					if (scr[1] < 0)
					{
						SubResearch(-scr[1]);
					}
					else
					{
						AddResearch(scr[1]);
					}
					break;
				} 

					// レース開催決定
				case 15:
				{
					if (2 < scr.Length && scr[2] == 1)
					{
						// An optional third value 1 opens a form for the race instead of calling
						// Find directly.
						newForm = new SubForm(RESCOM_NUM_WINPER_R);
						newForm.entry_ = entryData_[scr[1]];
						Push(newForm);
					}
					else
					{
						entryData_[scr[1]].Find(true);
					}
					break;
				} 

					// トレーニング
				case 16:
				{
					trainingData_[scr[1]].Find();
					break;
				} 

					// スポンサートーク
				case 17:
				{
					// The sponsor comes from the last three digits of the running script's delay
					// id.
					int spoId = GetDelayId(script) % 1000;
					SponsorData spo = sponsorData_[spoId];

					Vector ary = new Vector();
					// Candidates are sponsors with state 0.
					for (int i = 0; i < this.sponsorData_.Length; i++)
					{
						SponsorData d = sponsorData_[i];
						if (d.state_ != 0)
							continue;
						ary.AddElement(new JInteger(i));
					}
					// Bubble sort by GetHope, smallest first.
					for (int i = 0; i < ary.Size() - 1; i++)
					{
						for (int j = ary.Size() - 1; j > i; j--)
						{
							JInteger iId = (JInteger)ary.ElementAt(j - 1);
							JInteger jId = (JInteger)ary.ElementAt(j);
							if (this.sponsorData_[iId.IntValue()].GetHope() > this.sponsorData_[jId.IntValue()].GetHope())
							{
								ary.SetElementAt(jId, j - 1);
								ary.SetElementAt(iId, j);
							}
						}
					}


					Vector aryUes = new Vector();
					// Takes up to two from the front, then up to two more of the same business as
					// the script's sponsor.
					for (int i = 0; i < 2 && 0 < ary.Size(); i++)
					{
						aryUes.AddElement(ary.FirstElement());
						ary.RemoveElementAt(0);
					}
					for (int i = 0, j = 0; j < ary.Size() && i < 2; j++)
					{
						SponsorData addData = sponsorData_[((JInteger)ary.ElementAt(j)).IntValue()];
						if (addData.business_ == spo.business_)
						{
							aryUes.AddElement(ary.ElementAt(j));
							i++;
						}
					}

					// With no candidates nothing is shown, not even the talk.
					if (aryUes.Size() <= 0)
					{
						break;
					}

					newForm = new SubForm(SubForm.TYPE_SPONSOR_INTRODUCTION);
					newForm.list1_ = IntegerVectorToIntAry(aryUes);
					Push(newForm);

					// Talk args are built as for label 2, and the talk form is pushed after the
					// introduction.
					if (2 < scr.Length)
					{
						string c = string.Empty;
						for (int i = 2; i < scr.Length; i += 1)
						{
							if (i != 2)
							{
								c += "\t";
							}
							string s = EventData.stringTable_ [scr [i]];
							c += StringUtil.Replace(s, args);
						}
						args = c;
					}
					newForm = SubForm.MakeTalkForm(scr[1], args);
					Push(newForm);
					break;
				} 

				case 18:
				{
					characters_[scr[1]].ChangeState(1);
					break;
				} 

					// トレーニング&シーズン報賞
				case 19:
				case 20:
				{
					// 19 opens a gift form and 20 a wairo gift form for the unpacked pack.
					int packNum = scr[1];
					DataPack pack = UnpackElements(packNum);
					SubForm chara = null;

					if (label == 19)
						chara = new SubForm(SubForm.TYPE_GIFT);
					else
					if (label == 20)
						chara = new SubForm(SubForm.TYPE_WAIRO_GIFT);
					chara.data_ = pack;
					if (2 < scr.Length){
						// An optional third value sets the pack option; a fourth picks the
						// character, otherwise GetScriptChara works it out from the script.
						chara.data_.SetOption(scr[2]);
					}

					if (3 < scr.Length)
					{
						chara.chara_ = characters_[scr[3]];
					}
					else
					{
						chara.chara_ = GetScriptChara(scr, script);
					}

					newForm = chara;
					Push(newForm);
					break;
				} 

					// スポンサーからプレゼント
				case 34:
				{
					SponsorData sp = sponsorData_ [scr [1]];

					// scr[2] picks a sponsor reward row: [0] is the item index, [1] the pack
					// option.
					DataPack pack = new DataPack(itemData_ [sp.rewards_ [scr [2]] [0]]);

					SubForm s = new SubForm(SubForm.TYPE_SPONSOR_REWARDS);
					s.data_ = pack;
					s.data_.SetOption(sp.rewards_ [scr [2]] [1]);
					s.sponsor_ = sp;
					newForm = s;
					Push(newForm);

					break;
				} 


					// ライバルパイロット
				case 35:
				{
					// Finds the first race of type 6 with state 0 whose first racer entry has this
					// character's id at index 2.
					Character chara = characters_[scr[1]];

					bool findedRace = false;
					foreach (EntryData v in entryData_)
					{
						if (v == null || v.type_ != 6 || v.state_ != 0 || v.racers_ == null)
						{
							continue;
						}
						if (v.racers_[0][2] == chara.id_)
						{
							v.Find(true);
							findedRace = true;
							break;
						}
					}

					break;
				} 

					// 研究&商品獲得
				case 21:
				{
					DataPack pack = UnpackElements(scr[1]);

					// activate defaults to 1 and is passed only to item sales.
					int activate = 1;
					if (2 < scr.Length)
						activate = scr[2];

					if (pack.type_ == DataPack.TYPE_ITEM)
					{
						pack.Get<ItemData>().AddShopSale(popup, activate);
					}
					else 
					if (pack.type_ == DataPack.TYPE_PARTS)
					{
						pack.Get<Parts>().GetData().StartShopSale(popup, pack.Get<Parts>().grade_);
					}
					else
					if (pack.type_ == DataPack.TYPE_CAR)
					{
						pack.Get<Car>().GetData().StartShopSale(popup);
					}

					break;
				} 

					// 燃料
				case 22:
				{
					AddFuel(scr[1]);
					break;
				} 

					// ナイトロ
				case 23:
				{
					AddNitro(scr[1], true);
					break;
				} 

				case 40:
				{
					AddGrain(scr[1], true);
					break;
				} 

					// タッチガイド
				case 24:
				{
					// With a third value 1 the guide is skipped when touchGuide_[id][1] is
					// nonzero.
					if (2 < scr.Length && scr[2] == 1)
					{
						if (touchGuide_[scr[1]][1] != 0)
						{
							break;
						}
					}

					SetTouchGuide(scr[1]);
					break;
				} 

				case 25:
				{
					TechnologyData d = technologyData_[scr[1]];
					// Raising the level directly also raises the maxima that GetStorageBonus
					// reads.
					d.level_ += 1;
					newForm = new SubForm(SubForm.TYPE_TECHNOLOGY_LVUP);
					newForm.technology_ = d;
					Push(newForm);

					break;
				} 

				case 26:
				{
					newForm = new SubForm(SubForm.TYPE_PRESENT);
					Push(newForm);

					break;
				} 

				case 27:
				{
					ChipModel c = chipModels_[scr[1]];

					int num = 1;
					if (2 < scr.Length)
						num = scr[2];
					// Adds num stock entries one at a time.
					for (int i = 0; i < num; i++)
					{
						c.PushStock(1, string.Empty);
					}

					// チップ設計図を見たことない
					bool approach = true;
					if (3 < scr.Length)
						approach = scr[3] == 1;

					// A chip in state 0 shows the get-item form and moves to state 1; otherwise
					// flag 64 shows the form with arg1_ 1. approach false only suppresses the
					// form.
					if (c.state_ == 0)
					{
						if (approach)
						{
							newForm = new SubForm(SubForm.TYPE_GETITEM);
							newForm.list1_ = new int[] { 4, c.id_ };
							Push(newForm);
						}
						c.ChangeState(1);
					}
					else
					if (c.Check(64))
					{
						if (approach)
						{
							newForm = new SubForm(SubForm.TYPE_GETITEM);
							newForm.list1_ = new int[] { 4, c.id_ };
							newForm.arg1_ = 1;
							Push(newForm);
						}
					}

					break;
				} 

					// Itemの発見
				case 29:
				{
					itemData_[scr[1]].Find(true);
					break;
				} 
					// storeにあまり商品追加
				case 30:
				{
					int num = 1;
					if (2 < scr.Length)
						num = scr[2];
					store_.Add(itemData_[scr[1]], num);
					break;
				} 

					// 拡張モードをオン
				case 31:
				{
					int kind = 1;
					// kind defaults to 1 when the line has no argument.
					if (1 < scr.Length)
						kind = scr[1];
					frmGame_.ExtentionMode(kind);
					break;
				} 

					// 移籍点数
				case 32:
				{
					save_.ints[92] += scr[1];
					break;
				} 

					// 進化シーケンス
				case 33:
				{
					string expl1 = string.Empty;
					string expl2 = string.Empty;
					int sql = -1;
					// Values under 100 are parts type indices; from 100 up they select body style
					// scr[1] - 100. The grade limit rises by one, and the name and new grade go to
					// the evolution event as tab-separated args.
					if (scr[1] < 100)
					{
						partsTypeData_ [scr [1]].gradeLimit_++;
						expl1 = partsTypeData_ [scr [1]].name_;
						expl2 = "+" + partsTypeData_ [scr [1]].gradeLimit_;
						sql = AppData.EVENT_EVOLUTION_EXPL_PARTS;
					}
					else
					{
						BodyStyleData b = bodyStyleData_[scr[1] - 100];
						b.gradeLimit_ += 1;
						expl1 = b.name_;
						// CAR_GRADE_FOOTER is indexed by the new limit, so it needs an entry for
						// every reachable limit.
						expl2 = AppData.CAR_GRADE_FOOTER[b.gradeLimit_];
						sql = AppData.EVENT_EVOLUTION_EXPL_CAR;
					}
					ExecEvent(AppData.EVENT_EVOLUTION_UP, expl1 + "\t" + expl2, null);

					// 解説未再生ならトリガー発動
					if (!CheckAlreadyEvent(AppData.EVENT_EVOLUTION_EXPL_CAR) && 
						!CheckAlreadyEvent(AppData.EVENT_EVOLUTION_EXPL_PARTS)){
						ExecEvent(sql, expl1 + "\t" + expl2, null);
						save_.ints[94] = 1;

						// タッチガイドを進化に追加
						UpdateEvolutionTouchGuide();
					}

					break;
				} 

					// 買い物客終了
				case 36:
				{
					save_.ints[100] = scr[1];

					break;
				} 

					// Itemの発見+メニュー追加
				case 37:
				{
					itemData_[scr[1]].Find(true);
					break;
				} 

					// 複数商品表示
				case 39:
				{
					List<int[]> arySale = new List<int[]>();
					// Collects label-38 lines that come before this line in the same script; label
					// 38 has no case, so those lines only feed this list.
					for (int i = 0; i < script.Length; i++)
					{
						// Compared by reference, so scr must be the array taken from script, not a
						// copy.
						if (script[i] == scr)
						{
							break;
						}

						if (script[i][0] == 38)
						{
							arySale.Add(script[i]);
						}
					}

					newForm = new SubForm(RESCOM_NUM_WINPER_B);
					newForm.ary1_ = new Vector();
					foreach (int[] v in arySale)
					{
						DataPack pack = UnpackElements(v[1]);
						// The pack option defaults to 1.
						if (2 < v.Length)
							pack.SetOption(v[2]);
						else
							pack.SetOption(1);
						newForm.ary1_.Add (new object[]{-1, pack});
					}
					Push(newForm);

					break;
				} 

				case 41:
				{
					if (scr[1] == 1)
					{
						FormManager fm = FormManager.GetInstance();

						// 交流部屋ループしないように直接変更する。
						frmRace_.championshipCelemony_ = true;
						fm.ChangeCurrentForm(frmRace_, true);
					}
					if (scr[1] == 2)
					{
						FormManager fm = FormManager.GetInstance();
						fm.ChangeCurrentForm(frmGame_, false);
					}
					if (scr [1] == 3) {
						newForm = PushMovingDialog ();
					}
					if (scr [1] == 4) {
						frmGame_.MovingMode ();
					}
					if (scr [1] == 5) {
						
						// Stocks only the first building that is neither under construction nor
						// upgrading, and sets save_.ints[66].
						foreach(game.map.Building b in  this.mapFactory_.modelBuildings_[216].ToArray()){
							if (b.isConstruct_ || b.isUpgrade_)
								continue;
							b.stock_ = b.GetValue(true);
							save_.ints [66] = 1;
							break;
						}
					}
					if (scr [1] == 6) {
						newForm = PushPromoterDialog ();
					}
					if (scr[1] == 7)
					{
						// Looks for the car whose id is in save_.ints[90], not in development,
						// with analysis research above 10.
						bool flag_ = false;
						foreach (Car c in this.garage_)
						{
							if (c.id_ == save_.ints[90])
							{
								if (!c.IsDevelop())
								{
									int max = c.GetData().GetAnalyzeResearchDataMax();
									int n = c.GetResearchFromAnalyze();
									if (n > 10)
									{
										flag_ = true;
										break;
									}
								}
							}
						}

						// Without such a car the script stops and event 219 ends with a count of
						// 0, so it can trigger again.
						if (!flag_)
						{
							cancel = true;
							this.EndEvent(219);
							this.eventNum_[219] = 0;
							return null; 
						}
					}
					if (scr[1] == 8)
					{
						Car car = null;
						// Finds a staffed group on work 6 whose car is in state 4; the last match
						// wins.
						foreach (Group g in this.groups_)
						{
							if (g.driver_ == -1 && g.mechanic_.Size() <= 0)
							{
								continue;
							}
							if (g.mecWork_ == 6 && g.car_ != null && g.car_.state_ == 4)
							{
								car = g.car_;
							}
						}

						// Without one the script stops, save_.ints[135] drops by one, the script's
						// delay id goes to EndEvent and save_.lngs[22] is cleared.
						if (car == null)
						{
							cancel = true;
							save_.ints[135]--; // 調整
							this.EndEvent(this.GetDelayId(script));
							save_.lngs[22] = 0;
							return null;
						}
					}
					if (scr[1] == 9)
					{
						// Completes the work of the first such group.
						foreach (Group g in this.groups_)
						{
							if (g.driver_ == -1 && g.mechanic_.Size() <= 0)
							{
								continue;
							}
							if (g.mecWork_ == 6 && g.car_ != null && g.car_.state_ == 4)
							{
								g.CompleteWork();
								break;
							}
						}
					}

					if (scr[1] == 10) {
						// The dialog is also stored in frmRace_.dialog_.
						newForm = SubForm.MakeDialog (LT("レビューをお願いします!!\n今なら研究ﾃﾞｰﾀ<co=60,100,200>100P</co>GET!!"), LT("好的\t之后再说"));
						newForm.dialogId_ = SubForm.DLGID_REVIEW;
						Push (newForm);
						this.frmRace_.dialog_ = newForm;
					}
					break;
				} 
			}

			return newForm;
		}

		/// <summary>
		/// 引き抜きダイアログを表示
		/// </summary>
		public SubForm PushPromoterDialog(){
			// The cost is kept in value1_ and the dialog in frmGame_.dialog_ as well as being
			// pushed.
			SubForm subForm = SubForm.MakeDialog ("要和投资方签约吗？\n"+
			                                      "契约金:"+MyFormBase.YEN(AppData.PROMOTER_COST)
			                                      , "是\t否");
			subForm.dialogId_ = SubForm.DLGID_PROMOTER;
			subForm.value1_ = AppData.PROMOTER_COST;
			this.Push (subForm);
			frmGame_.dialog_ = subForm;

			return subForm;
		}

		/// <summary>
		/// 引越しダイアログを表示
		/// </summary>
		public SubForm PushMovingDialog(){
			// The cost depends on whether save_.ints[16] is 0.
			int cost = save_.ints [16] == 0 ? AppData.MOVING_COST1 : AppData.MOVING_COST2;
			SubForm subForm = SubForm.MakeDialog ("要接受邀请吗？\n"+
				"费用:"+MyFormBase.YEN(cost)
				, "是\t否");
			subForm.dialogId_ = SubForm.DLGID_MOVING;
			subForm.value1_ = cost;
			this.Push (subForm);
			frmGame_.dialog_ = subForm;

			return subForm;
		}
 

		public Character GetScriptChara(int[] scr, int[][] script)
		{
			Character chara = null;
			int delayId = GetDelayId(script);
			if (delayId != -1)
			{
				// Splits the delay id into the table index (last three digits) and its thousand
				// block.
				int iId = delayId % 1000;
				int part = delayId / 1000 * 1000;

				if (script != null)
				{
					int currentId = script.Length;
					for (int i = 0; i < script.Length; i++)
					{
						if (script[i] == scr)
						{
							currentId = i;
							break;
						}
					}

					Character mostMatch = null;
					int bestMatchStep = 0;
					// Tracks the speaker of the latest talk line (label 2): the first tab-split
					// field of its text is a character index, with -1 meaning save_.ints[8]. The
					// speaker in effect at the line sharing the longest prefix with scr is kept.
					for (int i = 0; i < script.Length; i++)
					{
						if (script[i][0] == 2)
						{
							string[] str = StringUtil.Split(talks_[script[i][1]], "\t");
							int usern = JInteger.ParseInt(str[0]);
							if (usern == -1)
							{
								usern = save_.ints[8];
							}
							if (usern != -1)
							{
								chara = characters_[usern];
							}
						}
						if (script[i].Length == scr.Length)
						{
							int match = 0;
							for (int n = 0; n < scr.Length; n++)
							{
								if (script[i][n] != scr[n])
								{
									break;
								}
								match++;
							}
							// Strictly greater, so a tie keeps the earlier line.
							if (bestMatchStep < match)
							{
								bestMatchStep = match;
								mostMatch = chara;
							}
						}

					}

					chara = mostMatch;

				}


				// For blocks 9000, 10000 and 11000 the speaker restarts from the sponsor at the
				// index and follows talk lines up to the first line equal to scr.
				if (part == 9000 || part == 10000
				    || part == 11000)
				{
					chara = characters_[sponsorData_[iId].character_];

					for (int i = 0; i < script.Length; i++)
					{
						if (script[i][0] == 2)
						{
							string[] str = StringUtil.Split(talks_[script[i][1]], "\t");
							int usern = JInteger.ParseInt(str[0]);
							if (usern == -1)
							{
								usern = save_.ints[8];
							}
							if (usern != -1)
							{
								chara = characters_[usern];
							}
						}
						bool match = script[i].Length == scr.Length;
						if (match)
						{
							for (int j = 0; j < scr.Length; j++)
							{
								if (script[i][j] != scr[j])
								{
									match = false;
								}
							}
						}
						if (match)
						{
							break;
						}
					}

				}
			}

			// Falls back to the character in save_.ints[8] when nothing was found.
			if (chara == null && save_.ints[8] != -1)
			{
				chara = characters_[save_.ints[8]];
			}

			return chara;
		}

		/// <summary>
		/// 条件をチェックします
		/// </summary>
		/// <returns><c>true</c>, if term script was checked, <c>false</c> otherwise.</returns>
		/// <param name="terms">Terms.</param>
		public bool CheckTermScript(int[][] terms)
		{

			// Every line must hold; stops at the first false one, and an empty list is true.
			bool match = true;
			for (int i = 0; i < terms.Length; i++)
			{
				match = CheckTermScript(terms[i]);
				if (!match)
				{
					break;
				}
			}

			return match;

		}

		/// <summary>
		/// 条件をチェックします
		/// </summary>
		/// <returns><c>true</c>, if term script was checked, <c>false</c> otherwise.</returns>
		/// <param name="terms">Terms.</param>
		public bool CheckTermScript(int[] terms)
		{
			// term[0] equal to 1 negates; term[1] picks the check; any id the check reads comes
			// from index 2, then an optional minimum and maximum for cur.
			long cur = 0;


			cur = 0;
			Character ch = null;
			int[] term = terms;
			int p = 2;
			bool match = true;
			switch (term[1])
			{
				case 0:
				{
					// Kind 0 fails before negation.
					match = false;
					break;
				} case 1:
				{
					cur = save_.lngs[0];
					break;
				} case 2:
				{
					match = CheckAlreadyEvent(term[p++]);
					break;
				} case 3:
				{
					// Kinds 3 to 5 compare the stored value plus one.
					cur = save_.ints[0] + 1;
					break;
				}
				case 4:
				{
					cur = save_.ints[1] + 1;
					break;
				}
				case 5:
				{
					cur = save_.ints[2] + 1;
					break;
				}
				case 6:
				{
					// Kind 6 compares save_.ints[3] divided by TIME_HOUR, plus one.
					cur = save_.ints[3] / TIME_HOUR + 1;
					break;
				}
				case 7:
				{
					match = characters_[term[p++]].state_ == 1;
					break;
				}
				case 8:
				{
					cur = save_.ints[21];
					break;
				} case 9:
				{
					match = entryData_[term[p++]].state_ != 0;
					break;
				} 
				case 10:
				{
					// Kinds 10, 11, 24, 25 and unknown kinds leave cur at 0 and match true, so
					// only the range check applies.
					break;
				}
				case 11:
				{
					break;
				} case 12:
				{
					match = partsData_[term[p++]].state_ == 1;
					break;
				}
				case 13:
				{
					match = carData_[term[p++]].state_ == 1;
					break;
				} 
				case 14:
				{
					EntryData ed = entryData_[term[p++]];
					int rank = ed.highRank_;
					if (rank != -1)
					{
						if (p < term.Length)
						{
							// With a limit n, passes when the 0-based best rank is below n;
							// without one, only first place passes; -1 means never placed and
							// fails.
							match = rank <= term[p++] - 1;
						}
						else
						{
							match = rank == 0;
						}
					}
					else
					{
						match = false;
					}
					break;
				}
				case 15:
				{
					cur = GetFuelMax();
					break;
				}
				case 16:
				{
					cur = GetNitroMax();
					break;
				}
				case 17:
				{
					cur = technologyData_[term[p++]].level_;
					break;
				}
				case 18:
				{
					cur = save_.ints[(int)ISV.TEAM_RANK];
					break;
				}
				case 19:
				{
					cur = save_.ints[50];
					break;
				}
				case 20:
				{
					match = Check(term[p++]);
					break;
				}
				case 21:
				{
					match = licenseData_[term[p++]].state_ == 2;
					break;
				}
				case 22:
				{
					match = itemData_[term[p++]].state_ == 3;
					break;
				}
				case 23:
				{
					cur = save_.ints[33];
					break;
				}
				case 24:
				{
					break;
				}
				case 25:
				{
					break;
				}
			}


			// When matched and values remain, cur must be at least term[p] and, if a second value
			// follows, at most term[p + 1], e.g. {0, 1, 500, 1000} passes for money from 500 to
			// 1000.
			if (match && p < term.Length)
			{
				{
					match = term[p] <= cur && (term.Length <= p + 1 ||
					                           !(cur > term[p + 1]));
				}
			}

			if (term[0] == 1)
			{
				match = !match;
			}

			if (!match)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Finds the table and field holding this exact array by reference and returns block base
		/// plus index, e.g. item 5's execsScript_ gives 31005; GetDelayScript reverses it, so each
		/// index must stay below 1000.
		/// </summary>
		public int GetDelayId(int[][] script)
		{
			for (int i = 0; i < eventData_.Length; i++)
			{
				if (eventData_[i] != null && script == eventData_[i].execsScript_)
				{
					return 0 + i;
				}
			}
			for (int i = 0; i < characters_.Length; i++)
			{
				if (characters_[i] != null && script == characters_[i].execsScript_)
				{
					return 10000 + i;
				}
				if (characters_[i] != null && script == characters_[i].fanScript_)
				{
					return 11000 + i;
				}
				if (characters_[i] != null && script == characters_[i].employScript_)
				{
					return 12000 + i;
				}
				if (characters_[i] != null && script == characters_[i].layoffScript_)
				{
					return 13000 + i;
				}
			}
			for (int i = 0; i < entryData_.Length; i++)
			{
				if (entryData_[i] != null && script == entryData_[i].findsScript_)
				{
					return AppData.MOVING_COST1 + i;
				}
				if (entryData_[i] != null && script == entryData_[i].champScriptTrue_)
				{
					return 21000 + i;
				}
				if (entryData_[i] != null && script == entryData_[i].champScriptFalse_)
				{
					return 22000 + i;
				}
			}
			for (int i = 0; i < itemData_.Length; i++)
			{
				if (itemData_[i] != null && script == itemData_[i].findsScript_)
				{
					return 30000 + i;
				}
				if (itemData_[i] != null && script == itemData_[i].execsScript_)
				{
					return 31000 + i;
				}
				if (itemData_[i] != null && script == itemData_[i].useScript_)
				{
					return 32000 + i;
				}
			}
			for (int i = 0; i < trainingData_.Length; i++)
			{
				if (trainingData_[i] != null && script == trainingData_[i].execsScript_)
				{
					return 40000 + i;
				}
			}
			for (int i = 0; i < sponsorData_.Length; i++)
			{
				if (sponsorData_[i] != null && script == sponsorData_[i].findsScript_)
				{
					return 50000 + i;
				}
				if (sponsorData_[i] != null && script == sponsorData_[i].bonusScript_)
				{
					return 51000 + i;
				}
			}

			for (int i = 0; i < rankBonusData_.Length; i++)
			{
				if (rankBonusData_[i] != null && script == rankBonusData_[i].script1_)
				{
					return 60000 + i;
				}
				if (rankBonusData_[i] != null && script == rankBonusData_[i].script2_)
				{
					return 61000 + i;
				}
			}

			for (int i = 0; i < licenseData_.Length; i++)
			{
				if (licenseData_[i] != null && script == licenseData_[i].script_)
				{
					return 70000 + i;
				}
			}


			if (kairo.common.cfg.Config.PRINT)
			{
				Log.Info("getDelayId:-1", null);
			}
			return -1;
		}


		/// <summary>
		/// 遅延実行で使用する番号からスクリプトを取得します。
		/// </summary>
		/// <returns>The delay script.</returns>
		/// <param name="delayId">
		/// Delay identifier.
		///</param>
		public int[][] GetDelayScript(int delayId)
		{
			// Splits into block and index, e.g. 31005 gives block 31 and item 5's execsScript_;
			// unknown blocks give null.
			int magni = delayId / 1000;
			int nom = delayId % 1000;
			switch (magni)
			{
				case 0:
				{
					return eventData_[nom].execsScript_;
				}
				case 10:
				{
					return characters_[nom].execsScript_;
				}
				case 11:
				{
					return characters_[nom].fanScript_;
				}
				case 12:
				{
					return characters_[nom].employScript_;
				}
				case 13:
				{
					return characters_[nom].layoffScript_;
				}
				case 20:
				{
					return entryData_ [nom].findsScript_;
				}
				case 21:
				{
					return entryData_ [nom].champScriptTrue_;
				}
				case 22:
				{
					return entryData_ [nom].champScriptFalse_;
				}
					// Itemの発見
				case 30:
				{
					return itemData_ [nom].findsScript_;
				}
					// Itemの実行
				case 31:
				{
					return itemData_ [nom].execsScript_;
				}
					// Itemの使用
				case 32:
				{
					return itemData_ [nom].useScript_;
				}
					// trainingの実行
				case 40:
				{
					return trainingData_ [nom].execsScript_;
				}
					// spourceの発見
				case 50:
				{
					return sponsorData_ [nom].findsScript_;
				}
					// spourceのスポンサーボーナス
				case 51:
				{
					return sponsorData_ [nom].bonusScript_;
				}
					// ランクボーナス
				case 60:
				{
					return rankBonusData_ [nom].script1_;
				}
				case 61:
				{
					return rankBonusData_ [nom].script2_;
				}
					// ライセンス
				case 70:
				{
					return licenseData_ [nom].script_;
				}
			} 
			return null;
		}

		public bool Push(FormBase form)
		{
			FormManager f = FormManager.GetInstance();
			// Pushes the form on top of the current form.
			return f.Push(f.GetCurrentForm(), form);
		}



		public void AddEffectSurplus(int xi, int yi, int x, int y, int value)
		{
			// Entries are {type, xi, yi, x, y, frame, value}; type 0 money, 1 fuel, 2 nitro, 3
			// points, 4 fireworks.
			effect_.AddElement(new int[]{0, xi, yi, x, y, 0, value});
		}

		public void AddEffectFuel(int xi, int yi, int x, int y, int value)
		{
			effect_.AddElement(new int[]{1, xi, yi, x, y, 0, value});
		}

		public void AddEffectNitro(int xi, int yi, int x, int y, int value)
		{
			effect_.AddElement(new int[]{2, xi, yi, x, y, 0, value});
		}

		public void AddEffectPoint(int xi, int yi, int x, int y, int value)
		{
			effect_.AddElement(new int[]{3, xi, yi, x, y, 0, value});
		}

		public void AddEffectFireWorks(int xi, int yi, int x, int y, int value)
		{
			effect_.AddElement(new int[]{4, xi, yi, x, y, 0, value});
		}

		public void DrawEffect(Graphics g, int camX, int camY, int scale = 100)
		{
			for (int i = 0; i < effect_.Size(); i++)
			{
				int[] ary = (int[])effect_.ElementAt(i);
				int type = ary[0];

				if (type == 0)
				{
					// Positions are scaled by scale percent, and the number rises by the eased
					// offset of its frame count.
					int cy = (ary[4] + camY) * scale / 100 - Graph.Easing(2, 10, 4, ary[5], 100) - 2;
					int cx = DrawMoney(g, (ary[3] + camX) * scale / 100, cy, ary[6], 2, 125, false);
					resCom_.DrawSeb(g, cx - 8, cy - 1, 126, ary[5] / 3 % 4);
				}
				if (type == 1 || type == 2 || type == 3)
				{
					int cx = (ary[3] + camX) * scale / 100 + 6;
					int cy = (ary[4] + camY) * scale / 100 - Graph.Easing(2, 10, 4, ary[5], 100) - 2;
					// Glyph width times digit count gives the number's width, used to place the
					// icon to its left.
					int w = resCom_.seb[57].GetBoundingRect()[2] * Util.GetNumFigures(ary[6]);
					if (type == 1)
					{
						resGame_.DrawSebAnchor(g, cx - w / 2 - 1, cy - 4, 47, 4);
					}
					if (type == 2)
					{
						resGame_.DrawSebAnchor(g, cx - w / 2 - 1, cy - 4, 48, 4);
					}
					if (type == 3)
					{
						resCom_.DrawSebAnchor(g, cx - w / 2 - 1, cy - 4, 45, 4);
					}
					DrawNumImage(g, 57, ary[6], cx, cy);
				}
				if (type == 4)
				{
					int cx = (ary[3] + camX) * scale / 100;
					int cy = (ary[4] + camY) * scale / 100;
					resCom_.DrawSeb(g, cx, cy, 83, ary[5]);
				}
			}
		}

		public void UpdateEffect()
		{
			// Walks backwards so removal doesn't skip entries.
			for (int i = effect_.Size() - 1; 0 <= i; i--)
			{
				int[] ary = (int[])effect_.ElementAt(i);
				int type = ary[0];

				ary[5]++;

				if (type == 4)
				{
					// Fireworks last for their animation length; other effects are removed after
					// frame 20.
					if (ary[5] >= resCom_.seb[83].GetMaxFrame())
					{
						effect_.RemoveElementAt(i);
					}
				}
				else
				if (20 < ary[5])
				{
					effect_.RemoveElementAt(i);
				}

			}

		}

		/// <summary>
		/// Serialize the specified humans.
		/// </summary>
		/// <param name="humans">Humans.</param>
		public void SerializeHumans(java.io.OutputStream os, Vector humans)
		{
			// -1 marks null so DeserializeHumans returns null.
			if (humans == null)
				StreamUtil.WriteInt(os, -1);
			else
			{
				StreamUtil.WriteInt(os, humans.Size());
				for (int i = 0; i < humans.Size(); i++)
				{
					Human h = (Human)humans.ElementAt(i);
					h.Serialize(os);
				}
			}
		}

		public Vector DeserializeHumans(java.io.InputStream var_is)
		{
			int num = StreamUtil.ReadInt(var_is);
			if (num == -1)
				return null;
			Vector humans = new Vector();
			// All Humans are created before any is read.
			for (int i = 0; i < num; i++)
			{
				Human h = new Human();
				humans.AddElement(h);
			}
			for (int i = 0; i < humans.Size(); i++)
			{
				Human h = (Human)humans.ElementAt(i);
				h.Deserialize(var_is);
			}
			return humans;
		}

		/// <summary>
		/// スクリプト集合をバイナリ配列でシリアライズ
		/// </summary>
		/// <param name="os">出力ストリーム</param>
		/// <param name="scripts">スクリプト集合</param>
		/// <returns></returns>
		public void SerializeScripts(java.io.OutputStream os, Vector scripts)
		{
			// Layout: count, then each script as its length followed by its values;
			// DeserializeScripts reads the same layout.
			StreamUtil.WriteInt(os, scripts.Size());
			for (int j = 0; j < scripts.Size(); j++)
			{
				int[] sc = (int[])scripts.ElementAt(j);
				StreamUtil.WriteInt(os, sc.Length);
				for (int k = 0; k < sc.Length; k++)
				{
					StreamUtil.WriteInt(os, sc[k]);
				}
			}
		}
		/// <summary>
		/// スクリプト集合をバイナリ配列でデシリアライズ
		/// </summary>
		/// <param name="var_is">入力ストリーム</param>
		/// <returns>スクリプト集合</returns>
		public Vector DeserializeScripts(java.io.InputStream var_is)
		{
			Vector scripts = new Vector();
			int len = StreamUtil.ReadInt(var_is);
			for (int j = 0; j < len; j++)
			{
				int[] sc = new int[StreamUtil.ReadInt(var_is)];
				for (int k = 0; k < sc.Length; k++)
				{
					sc[k] = StreamUtil.ReadInt(var_is);
				}
				scripts.AddElement(sc);
			}
			return scripts;
		}

		/// <summary>
		/// 0:春 1:夏 2:秋 3:冬
		/// </summary>
		public int GetSeason(int month)
		{
			// month is 0-based; after adding 1, months 3–5 give 0, 6–8 give 1, 9–11 give 2, and
			// 12, 1 and 2 give 3.
			month++;
			if (3 <= month && month <= 5)
				return 0;
			if (6 <= month && month <= 8)
				return 1;
			if (9 <= month && month <= 11)
				return 2;
			return 3;
		}

		public int[] IntegerVectorToIntAry(Vector ary)
		{
			int[] result = new int[ary.Size()];
			for (int i = 0; i < result.Length; i++)
			{
				// Every element must be a JInteger.
				result[i] = ((JInteger)ary.ElementAt(i)).IntValue();
			}
			return result;
		}
	}

}
