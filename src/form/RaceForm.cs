using System;
using System.Collections.Generic;

using java.util;
using main;
using kairo.unity.ui;
using kairo.unity.graph;
using game;
using data;
using surface;

namespace form
{
	public partial class RaceForm : MyFormBase
	{
		//region レース状態
		
		public void DrawWindow(Graphics g)
		{
			if (state_ != 0 && state_ != 3)
			{
				return;
			}
			
			SetCenterOrigin(g, 240, 240);
			
			if (MODEFLAG[mode_] == 1)
			{
				g.SetRenderMode(1, 165, 90);
				
				int windowNextFrame = 0;
				
				bool contentFlag = false;
				
				if (mode_ == 3)
				{
					if (modeFrame_ > 10)
					{
						windowNextFrame = modeFrame_ - 10;
					}
					
					if (modeFrame_ >= 33) 
					{
						contentFlag = true;
					}
				}
				else
				{
					windowNextFrame = 100;
					contentFlag = true;
				}
				
				int height = 216;
				
				height -= (10 - windowSize_) * 16;
				
				int x = 10;
				int y = 12;
				int width = 220;
				
				int windowHeight = AppData.ClampMax(30 + (windowNextFrame * 10), height);
				
				y = (240 - height) / 2;
				
				int winX = x + 8;
				
				// タイトル部分
				int titleX = y + 40;
				
				// コンテンツ部分
				int contentWidth = width - 16;
				int contentHeight = y + windowHeight - titleX - 8;
				
				// コンテンツ隠し部分
				int contentHideHeight = (y + 24 + (windowNextFrame * 10)) - titleX - 8;
				
				// 外枠
				g.SetColor(Graphics.GetColorOfRGB(108, 108, 108));
				
				if (windowHeight - 1 >= 0) 
				{
					g.DrawRect(x, y, width - 1, windowHeight - 1);
				}
				
				// 外線1
				g.SetColor(Graphics.GetColorOfRGB(0, 204, 204));
				
				if (windowHeight - 2 - 1 >= 0) 
				{
					g.DrawRect(x + 1, y + 1, width - 2 - 1, windowHeight - 2 - 1);
				}
				
				// 外線2
				g.SetColor(Graphics.GetColorOfRGB(0, 153, 204));
				
				if (windowHeight - 4 - 1 >= 0) 
				{
					g.DrawRect(x + 2, y + 2, width - 4 - 1, windowHeight - 4 - 1);
				}
				
				// 背景領域
				g.SetColor(Graphics.GetColorOfRGB(51, 102, 153));
				
				if (windowHeight - 3 - 3 > 0) 
				{
					g.FillRect(x + 3, y + 3, width - 3 - 3, windowHeight - 3 - 3);
				}
				
				g.SetRenderMode(0, 255, 0);
						
				apdat_.resRace_.DrawSeb(g, 120.0f, y + 4, 13);
				
				if (mode_ == 8 || mode_ == 9)
				{
					// シリーズ
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					
					g.DrawString(LT("<0> 年间点数排名", entry_.GetName(false)), 120.0f, y + 24 - 15, 2);
					
					if (contentFlag) {
						// テキストカラム
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						
						g.DrawStringBold("队伍名", winX + 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51));
						
						g.DrawStringBold("获得点数", winX + contentWidth - 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51), 4);
					}
				}
				else if (mode_ == 10)
				{
					// ターゲット
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					
					g.DrawString("获得粉丝", 120.0f, y + 24 - 15, 2);
					
					if (contentFlag) {
						// テキストカラム
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						
						g.DrawStringBold("姓名", winX + 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51));
						
						g.DrawStringBold("人气", winX + contentWidth - 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51), 4);
					}
				}
				else if (mode_ == 11)
				{
					// ターゲット
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					
					g.DrawString("取得经验值", 120.0f, y + 24 - 15, 2);
					
					if (contentFlag) {
						// テキストカラム
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						
						g.DrawStringBold("姓名", winX + 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51));
						
						g.DrawStringBold("经验值", winX + contentWidth - 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51), 4);
					}
				}
				else
				{
					// ターゲット
					Font font = g.GetFont();
					
					String text1 = "";
					
					if (entry_.circuits_.Length > 1)
					{
						text1 = "R" + (entry_.nextCircuit_ + 1) + " ";
					}
					
					String text2 = entry_.GetName(false);
					
					if (entry_.type_ == 1)
					{
						text2 = circuit_.name_;
					}
					
					if (state_ == 3)
					{
						text1 += LT("<0> 决胜赛结果", circuit_.name_);
					}
					else
					{
						if (entry_.type_ == 4)
						{
							text1 += LT("<0>", entry_.GetName(false));
						}
						else
						{
							text1 += LT("<0> 公式预选赛", circuit_.name_);
						}
					}
					
					if (En())
					{
						g.PushFont(10);
					}
					
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					
					g.DrawString(text1, 127.0f, y + 24 - 15 + (En() ? 1 : 0), 2);
					
					apdat_.DrawCircuitIcon(g, 127 - font.StringWidth(text1) / 2 - 20, y + 24 - 15, entry_, circuit_, false);
					
					if (En())
					{
						g.PopFont();
					}
					
					if (contentFlag) {
						// テキストカラム
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						
						g.DrawStringBold("出场者", winX + 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51));
						
						if (entry_.type_ != 4)
						{
							if (mode_ == 7)
							{
								g.DrawStringBold("奖金", winX + contentWidth - 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51), 4);
							}
							else
							{
								g.DrawStringBold("时间", winX + contentWidth - 10, titleX - 9, Graphics.GetColorOfRGB(0, 51, 51), 4);
							}
						}
					}
				}
				
				java.util.Vector racers = prelimRacers_;
				
				if (mode_ == 10)
				{
					racers = audiences_;
				}
				else if (mode_ == 11)
				{
					racers = expList_;
				}
				else if (mode_ == 8 || mode_ == 9)
				{
					racers = resultTeams_;
				}
				else if (state_ == 3)
				{
					racers = resultRacers_;
				}
				
				int size = windowSize_;
				
				if (size < racers.Size())
				{
					size = racers.Size();
				}
				
				bool firstLap = false;
				
				List<int[]> levelups = null;
				
				for (int i = 0; i < size; i++)
				{
					int rowY = titleX + 7 + i * 16;
					int gaugeBackY = titleX + contentHideHeight - (rowY - 2 + 16);
					
					// ゲージ背景のアニメーションコンテンツ骨格
					if (gaugeBackY >= 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						
						g.SetRenderMode(1, 128, 128);
						
						int w = Graph.Easing(0, contentWidth - 2 - 7, 80, gaugeBackY + 40, 0);
						
						if (w > 0)
						{
							if (i % 2 == 0)
							{
								g.FillRect(winX + 1 + 7, rowY + 1, w, 14);
							}
							else
							{
								g.FillRect(winX + 1 + 7 + contentWidth - 2 - 7 - w, rowY + 1, w, 14);
							}
						}
						
						g.SetRenderMode(0, 255, 0);
					}
					
					int vrightX = winX + contentWidth - 10;
					
					if (mode_ == 10 && i == size - 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 60, 100));
						
						g.DrawString("观众动员数", winX + 30, rowY + 2);
						
						g.DrawString(LT("<0>人", AppData.CommaSeparate(audienceMan_.audienceTotal_)), vrightX, rowY + 2, 4);
					}
					
					if (i >= racers.Size() || !contentFlag)
					{
						continue;
					}
					
					// コンテンツ
					if (mode_ == 10)
					{
						int characterID = ((java.lang.JInteger)racers.ElementAt(i)).IntValue();
						
						apdat_.resRace_.DrawSeb(g, 26.0f, rowY, 11, i % 2);
						
						if (characterID < 1000)
						{
							Character character = apdat_.characters_[characterID];
							
							// ヒト
							g.PushClip(0.0f, rowY, view_.GetGameWidth(), 15);
							
							apdat_.DrawResident(g, winX + 18, rowY + 14, 1, 0, character);
							
							g.PopClip();
							
							rowY += 1;
							
							// 名前
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							
							g.DrawText(character.name_, winX + 30, rowY, 48, 0);
							
							
							//region ゲージ
							int maxFanGauge = character.GetFanGaugeMax();
							
							//region 表示の位置
							// ゲージ
							int gaugeX = vrightX - 56;
							
							int gaugeW = (character.fanGauge_ * 1000) / maxFanGauge;
							
							int fanX = vrightX;
							//endregion
							
							if (character.Check(128))
							{
								apdat_.DrawFans(g, gaugeX - 2, rowY + 1, character, character.fans_, 1.0f, 4);
							}
							else
							{
								if (character.fans_ > 0)
								{
									gaugeW = 1000;
									
									apdat_.resCom_.DrawSeb(g, fanX, rowY + 13, 53, 0);
								}
							}
							
							//region ギフト
							
							if (audienceGifts_[i].Count > 0)
							{
								DataPack dp = audienceGifts_[i][audienceGifts_[i].Count - 1];
								
								int giftImage = 0;
								
								if (1 < dp.opt_.Length && dp.opt_[1] == 1)
								{
									giftImage = 2;
								}
								
								apdat_.resCom_.DrawSeb(g, fanX, rowY + 10, 117, giftImage);
								
								if (audienceParam_[i][0] == 0)
								{
									if (levelups == null)
									{
										levelups = new List<int[]>();
									}
									
									levelups.Add(new int[]{0, fanX, rowY + 6, 83, audienceParam_[i][0]});
									PlaySe(7, null);
								}
								
								audienceParam_[i][0]++;
							}
							
							//endregion
							
							// ゲージの描画
							apdat_.resGame_.DrawSeb(g, gaugeX, rowY + 1, 121, 0);
							
							// マテリアルゲージ
							apdat_.DrawSeb(g, gaugeX, rowY + 1, apdat_.resGame_.seb[121], apdat_.resGame_.img, 1, gaugeW, 1000);
							
							
							//endregion
						}
						else
						{
							characterID = characterID %  1000;
							
							SponsorData sponsorData = apdat_.sponsorData_[characterID];
							
							g.PushMatrix(Matrix.ScaleTemporary(0.87f, 0.87f, 0, 0));
							
							apdat_.resCom_.DrawSebAnchor(g, winX + 18, rowY, 8, sponsorData.icon_, 2);
							
							g.PopMatrix();
							
							rowY += 1;
							
							// 名前
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							
							g.DrawText(sponsorData.name_, winX + 30, rowY, 105, 0);
							
							// ゲージの描画
							apdat_.resCom_.DrawSeb(g, vrightX - 56, rowY + 1, 66, 0);
							
							// マテリアルゲージ
							apdat_.DrawSeb(g, vrightX - 56, rowY + 1, apdat_.resCom_.seb[66], apdat_.resCom_.img, 1, sponsorData.satisfaction_ * 1000 / sponsorData.GetSatisfactionMax(), 1000);
							
							if (sponsorData.satisfaction_ >= sponsorData.GetSatisfactionMax())
							{
								apdat_.resCom_.DrawSeb(g, vrightX - 56, rowY + 1, 48);
							}
						}
						
						if (publicity_[i] > 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
							
							g.DrawString("+" + publicity_[i], vrightX - 23, rowY);
						}
					}
					else if (mode_ == 11)
					{
						int[] exp = (int[])expList_.ElementAt(i);
						
						int characterID = exp[1];
						
						Character character = apdat_.characters_[characterID];
						
						apdat_.resRace_.DrawSeb(g, 26.0f, rowY, 11, i % 2);
						
						// ヒト
						g.PushClip(0.0f, rowY, view_.GetGameWidth(), 15);
						
						apdat_.DrawChara(g, winX + 18, rowY + 14, 0, 2, character, 0, -1);
						
						g.PopClip();
						
						rowY += 1;
						
						// 名前
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						
						g.DrawText(character.name_, winX + 30, rowY, 65, 0);
						// レベル
						int nextExp = character.GetNextExp();
						
						int extendX = vrightX - 56;
						
						apdat_.resCom_.DrawSebAnchor(g, extendX - 5 - 16 - 1, rowY + 1, 50, 0, 4);
						
						apdat_.DrawNumImage(g, 80, character.level_, extendX - 5, rowY + 1, 0, 4);
						
						// ゲージの描画
						apdat_.DrawSebGauge(g, extendX, rowY + 2, 32, 65, character.exp_, nextExp, 0, 3);

						if (lvupList_[i] > 0)
						{
							// LVUP
							if (levelupFrame_[i] < apdat_.resCom_.seb[83].GetMaxFrame())
							{
								if (levelups == null)
								{
									levelups = new List<int[]>();
								}
								
								levelups.Add(new int[]{0, extendX - 10, rowY + 6, 83, levelupFrame_[i]});
							}
							
							levelupFrame_[i]++;
						}
						else if (experience_[i] > 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
							
							g.DrawString("+" + experience_[i], vrightX - 23, rowY);
						}
					}
					else
					{
						int[] racer = (int[])racers.ElementAt(i);
						
						bool teamMode = mode_ == 8 || mode_ == 9;
						
						TeamData teamData = null;
						
						if (teamMode)
						{
							teamData = apdat_.teamData_[racer[0]];
						}
						else
						{
							teamData = apdat_.teamData_[racer[0]];
						}
						
						int rowType = i % 2;
						
						if (teamData.id_ == 0)
						{
							rowType = 2;
						}
						
						apdat_.resRace_.DrawSeb(g, 26.0f, rowY, 11, rowType);
						
						if (teamMode || racer[4] == 0)
						{
							apdat_.resRace_.DrawSeb(g, 25.0f, rowY + 7, 7, teamData.id_ == 0 ? 0 : 1);
							
							apdat_.resRace_.DrawSeb(g, 25.0f, rowY + 7, 8, i);
						}
						
						// ヒト
						g.PushClip(0.0f, rowY, view_.GetGameWidth(), 15);
						
						if (teamMode)
						{
							if (racer[2] != -1)
							{
								apdat_.DrawChara(g, winX + 28, rowY + 14, 0, 2, apdat_.characters_[racer[2]], 0, -1);
							}
						}
						else
						{
							apdat_.DrawChara(g, winX + 28, rowY + 14, 0, 2, apdat_.characters_[racer[1]], 0, -1);
						}
						
						g.PopClip();
						
						// チーム
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						
						if (teamData.id_ == 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
						}
						
						rowY += 1;
						
						String teamName = teamData.GetName();
						
						if (!teamMode)
						{
							int[] info = GetTeamInfo(teamData.id_);
							
							if (info[1] > 1)
							{
								teamName = apdat_.characters_[racer[1]].name_;
							}
						}
						
						g.DrawString(teamName, winX + 40, rowY);
						
						if (mode_ == 6)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString(apdat_.GetTimeString(racer[5]), vrightX, rowY, 4);
							if (teamData.id_ == 0 && circuit_.bestTime_ != -1 && !firstLap && racer[5] > 0 && circuit_.bestTime_ > racer[5])
							{
								apdat_.resCom_.DrawSeb(g, vrightX + 1, rowY + 2, 64);
								firstLap = true;
							}
						}
						else if (mode_ == 7)
						{
							// 賞金獲得
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString(YEN(racer[8]), vrightX, rowY, 4);
						}
						else if (mode_ == 8)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString(java.lang.JString.ValueOf(racer[4]), vrightX - 20, rowY, 4);
							if (racer[3] > 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
								g.DrawString("+" + racer[3], vrightX - 18, rowY);
							}
						}
						else if (mode_ == 9)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString(java.lang.JString.ValueOf(racer[6]), vrightX - 20, rowY, 4);
						}
						else if (racer[4] == 1)
						{
							// リタイア
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
							g.DrawString("行驶中", winX + contentWidth - 5, rowY, 4);
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							if (entry_.type_ != 4)
							{
								g.DrawString(apdat_.GetTimeString(racer[3]), vrightX, rowY, 4);
							}
						}
					}
				}
				
				if (levelups != null)
				{
					foreach (int[] seb in levelups)
					{
						if (seb[0] == 0)
						{
							apdat_.resCom_.DrawSeb(g, seb[1], seb[2], seb[3], seb[4]);
						}
					}
				}
				
				bool promptFlag = false;
				
				if (mode_ == 5 || 
					(mode_ == 6 && modeFrame_ > 10) || 
					mode_ == 7)
				{
					promptFlag = true;
				}
				
				if (mode_ == 10)
				{
					bool noPoint = true;
					
					for (int i = 0; i < publicity_.Length; i++)
					{
						if (publicity_[i] > 0)
						{
							noPoint = false;
						}
					}
					
					if (noPoint)
					{
						promptFlag = true;
					}
				}
				
				if (mode_ == 11)
				{
					if (lvupList_ != null)
					{
						bool noPoint = true;
						
						for (int i = 0; i < experience_.Length; i++)
						{
							if (experience_[i] > 0)
							{
								noPoint = false;
							}
						}
						
						if (noPoint)
						{
							promptFlag = true;
						}
					}
				}
				
				if (mode_ == 9 && modeFrame_ >= 100 && resultTeams_.Size() >= teamInfo_.Length)
				{
					promptFlag = true;
				}
				
				if (retryMode_ == 0) {
					// プロンプ
					if (promptFlag && frame_ / 8 % 2 == 0)
					{
						apdat_.resRace_.DrawSeb(g, x + width - 15, y + windowHeight - 6, 14, 2);
					}
					
					GameView.AddTouch(4);
				}
								
				if (mode_ == 11)
				{
					if (expAnalyzeMode_ == 1)
					{
						g.SetColor(0, 0, 0, 128);
						
						g.FillRect(x, y, width, windowHeight);
						
						int wx = x + width / 2;
						int wy = y + windowHeight / 2;
						int hx = wx;
						int hy = wy;
						
						apdat_.resRace_.DrawSebAnchor(g, wx, wy, 62, 0, 34);
						wx -= 18;
						wy += 29;
						
						int animationFrame = 0;
						
						if (expAnalyzeFrame_ < 28)
						{
							animationFrame = 1 + expAnalyzeFrame_ / 4 % 2;
						}
						else
						{
							animationFrame = 0;
						}
						
						apdat_.DrawChara(g, wx, wy, 38, animationFrame, expAnalyzer_, 0, -1);
						
						animationFrame = expAnalyzeFrame_ - 32;
						
						if (animationFrame >= 0)
						{
							if (animationFrame < apdat_.resCom_.seb[83].GetMaxFrame())
							{
								apdat_.resCom_.DrawSeb(g, wx, wy - 16, 83, animationFrame);
							}
							
							int balloonY = wy - 30;
							
							if (animationFrame < 16)
							{
								balloonY -= animationFrame / 4 % 2;
							}
							

							if (animationFrame < 30)
							{
								Balloon balloon = new Balloon("分析完成", unchecked((int)0xFF0C45FB));
								
								balloon.Draw(g, wx, balloonY);
							}
							
							g.PushFont(8);
							
							g.SetColor(255, 255, 0);
							
							Util.DrawStringShadow(g, LT("", 3L), hx - 39, hy + 30, Graphics.GetColorOfRGB(30, 30, 30), 64);
							
							g.PopFont();

							if (animationFrame / 8 % 2 == 0)
							{
								apdat_.resRace_.DrawSeb(g, hx + 34, hy + 27, 14, 2);
							}
						}
					}
				}
			}
			
			g.SetOrigin(0, 0);
			
			if (retryMode_ != 0 || mode_ == 7 || mode_ == 8 || mode_ == 9 || mode_ == 10 || mode_ == 11) 
			{
				if (showRetryButton_) 
				{
					int cancelButtonFrame = -1;
					
					// アニメーション
					if (retryMode_ == 1) 
					{
						cancelButtonFrame = retryFrame_;
					}
					
					// 決定
					if (retryMode_ == 2) 
					{
						cancelButtonFrame = 99;
					}
					
					g.PushOrigin(0, 0, false);
					
					DrawRetryButton(g, view_.GetGameWidth() / 2, view_.GetGameHeight() - 25, cancelButtonFrame);
					
					g.PopOrigin();
				}
			}

			if (retryMode_ == 2)
			{
				// FADE OUTの進行
				int fadeAlpha = Graph.Easing(0, 255, 5, retryFrame_, 0);
				
				// 黒画面
				g.SetRenderMode(1, fadeAlpha, 255 - fadeAlpha);
				
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				
				g.SetRenderMode(0, 255, 0);
			}
		}
		
		public override bool Resume()
		{
			return base.Resume();
		}
		
		public override bool Finish()
		{
			base.Finish();
			
			for (int i = 0; i < apdat_.resSound_.sound.Length; i++)
			{
				if (apdat_.resSound_.sound[i] == null)
				{
					continue;
				}
				
				if (Util.Search(AppData.BGM, i, 0, -1) == -1)
				{
					apdat_.resSound_.sound[i].SetVolume(apdat_.sysSave_.ints[4] * 51, false);
				}
			}
			
			if (apdat_.mapRace_ != null)
			{
				apdat_.mapRace_.Dispose();
			}
			
			apdat_.mapRace_ = null;
			
			for (int i = 0; i < apdat_.resChip_[1].Length; i++)
			{
				if (apdat_.resChip_[1][i] != null)
				{
					apdat_.resChip_[1][i].Dispose();
				}
				
				apdat_.resChip_[1][i] = null;
			}
			
			if (apdat_.resChip_[2][0] != null)
			{
				apdat_.resChip_[2][0].Dispose();
			}
			
			apdat_.resChip_[2][0] = null;
			
			if (apdat_.mapImage_ != null)
			{
				apdat_.mapImage_.Dispose();
			}
			
			apdat_.mapImage_ = null;
			
			if (apdat_.mapRace_ != null)
			{
				apdat_.mapRace_.Dispose();
			}
			
			apdat_.mapRace_ = null;
			
			if (apdat_.resCeremony_ != null)
			{
				apdat_.resCeremony_.Dispose();
			}
			
			apdat_.resCeremony_ = null;

			if (apdat_.resPrize_ != null)
			{
				apdat_.resPrize_.Dispose();
			}
			
			apdat_.resPrize_ = null;
			
			if (apdat_.resRace_ != null)
			{
				apdat_.resRace_.Dispose();
			}
			
			apdat_.resRace_ = null;
			
			for (int i = 0; i < apdat_.imgCarLamp_.Length; i++)
			{
				if (apdat_.imgCarLamp_[i] != null)
				{
					apdat_.imgCarLamp_[i].Dispose();
				}
				
				apdat_.imgCarLamp_[i] = null;
			}
			
			for (int i = 0; i < apdat_.imgBreakeLamp_.Length; i++)
			{
				if (apdat_.imgBreakeLamp_[i] != null)
				{
					apdat_.imgBreakeLamp_[i].Dispose();
				}
				
				apdat_.imgBreakeLamp_[i] = null;
			}
			
			apdat_.RemoveAllHumans(false);
			
			championshipCelemony_ = false;
			
			// ドライブボーナスの削除
			for (int i = 0; i < apdat_.garage_.Count; i++)
			{
				for (int j = 0; j < apdat_.garage_[i].driveBonus_.Length; j++)
				{
					apdat_.garage_[i].driveBonus_[j] = 0;
				}
			}
			
			for (int i = 0; i < apdat_.resSound_.sound.Length; i++)
			{
				if (apdat_.resSound_.sound[i] == null)
				{
					continue;
				}
				
				if (Util.Search(AppData.BGM, i, 0, -1) == -1)
				{
					apdat_.resSound_.sound[i].Stop();
				}
			}
			
			// レース結果チャートなどを削除する
			foreach (CircuitData circuitData  in apdat_.circuitData_)
			{
				if (circuitData != null)
				{
					circuitData.DisposeChart();
				}
			}
			
			if (offScreen_ != null)
			{
				offScreen_.Dispose();
			}
			
			offScreen_ = null;

			return true;
		}

		public void ChangeState(int state)
		{
			SetStateSoftLabel(state);
			
			frame_ = 0;

			if (state == 1)
			{
				signalTime_ = 0;
				signalMode_ = 0;
				signalFrame_ = 0;
				carInfoFrame_ = 0;
				
				int carCount = apdat_.mapRace_.GetNPCEntries() + 1;
				
				Human[] front = new Human[apdat_.allHumans_.Size() * 2];
				
				for (int i = 0; i < apdat_.allHumans_.Size(); i++)
				{
					Human human = (Human)apdat_.allHumans_.ElementAt(i);
					
					front[human.grid_ + human.grid_ / 2] = human;
					
					if (human.dataRank_ != -1)
					{
						human.gridDashRatio_ = Graph.Easing(100f, 0f, carCount, human.dataRank_, 0f);
					}
				}
				
				float padding = (100f - Graph.Easing(100f, 0f, carCount, 1f, 0f)) / 2f;
				
				for (int i = 1; i < front.Length; i++)
				{
					if (front[i] == null || front[i].dataRank_ == -1)
					{
						continue;
					}
					
					if (front[i - 1] != null)
					{
						front[i].gridDashRatio_ -= padding;
					}
				}
			}

			if (state == 4 && state_ != 4)
			{
				int orientation = app_.GetOrientation();
				
				app_.SetRotateCheck(false);
				
				try
				{
					InitCelemony();
				}
				finally
				{
					app_.SetRotateCheck(true);
				}
			}
			
			ResetOffscreen();
			
			dialog_ = null;

			state_ = state;
		}
		
		public void SetStateSoftLabel(int state)
		{
			int[] labels = softLabels_[state];
			
			if (labels != null)
			{
				int leftID = labels[0];
				int rightID = labels[1];
				
				SetSoftLabel(AppData.softLabels_[leftID], AppData.softLabels_[rightID], null, null);
			}
		}
		
		//endregion

		public Seb GetChipSeb(ChipModel model)
		{
			int chipType = model.GetSebId(1) / 1000;
			
			int chipWork = 0;
			
			if (chipType == 1 && model.GetSebId(1) % 1000 < 3)
			{
				chipWork = model.GetSebId(1) % 1000;
			}
			
			return apdat_.resChip_[chipType][chipWork].seb[model.GetSebId(1) % 1000];
		}
		
		public kairo.unity.ui.ResourceManager GetChipResource(ChipModel model)
		{
			int chipType = model.GetSebId(1) / 1000;
			
			int chipWork = 0;
			
			if (chipType == 1 && model.GetSebId(1) % 1000 < 3)
			{
				chipWork = model.GetSebId(1) % 1000;
			}
			
			return apdat_.resChip_[chipType][chipWork];
		}

		public void DrawLayout(game.map.MapChip mc, int zlist, int x, int y, int seb, int frame)
		{
			DrawLayout(mc, zlist, x, y, seb, frame, 0, 0);
		}
	
		public void DrawLayout(game.map.MapChip mc, int zlist, int x, int y, int seb, int frame, int flag)
		{
			DrawLayout(mc, zlist, x, y, seb, frame, flag, 0);
		}
	
		public void DrawLayout(game.map.MapChip mc, int zlist, int x, int y, int seb, int frame, int flag, int depthOffset)
		{
			if (mc == null)
			{
				return;
			}
			
			int[][] sprite = apdat_.resRace_.seb[seb].GetSprites(frame);
			
			for (int i = 0; i < sprite.Length; i+=2)
			{
				if (sprite[i][1] != -9)
				{
					continue;
				}
			}
		}
		
	//region カーソル処理関連
		private game.map.MapChip GetCursorChip()
		{
			return null;
		}
	//endregion
	}

	

}
