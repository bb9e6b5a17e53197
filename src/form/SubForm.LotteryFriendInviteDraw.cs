/*
 * Draws two SubForm screens: the animated prize lottery and the friend-invite reward window.
 * TYPE_LOTTERY_Draw picks what to paint from mode_ and frame_. lotteryDecide and lotteryRun set
 * those values and fill lotMan_ with ropes, scissors, boxes and effects, which this method only
 * reads, apart from lotMan_.scroll_. Its layers are a fade, the glass backdrop, the ropes, the
 * scissors, the prize boxes, the effects, and then a per-mode overlay that also registers touch
 * regions. TYPE_FRIEND_INVITE_Draw lays out the invite window from counters in apdat_.save_.ints
 * and registers its two touch targets.
 */
namespace form {
	using graph = kairo.unity.graph.Graph;
	using Graphics = kairo.unity.ui.Graphics;
	using Image = kairo.unity.ui.Image;
	using Matrix = kairo.unity.ui.Matrix;
	using Seb = kairo.unity.ui.Seb;
	using Surface = surface.GameView;
	using touch = kairo.unity.surface.TouchOption;
	using java.lang;
	using java.util;
	using main;
	using data;
	using game;
	using game.ui;
	using Util = main.Util;
	using kairo.unity.ui;
	using kairo.unity.surface;
	public partial class SubForm : MyFormBase, JRunnable {
		/// <summary>
		/// Each call paints one frame. Black fades at the start and end of mode 0 and of mode
		/// TYPE_DESIGNER_SELECT frame the scene, and the early returns below skip the scene while
		/// the screen is fully covered.
		/// </summary>
		void TYPE_LOTTERY_Draw(Graphics g) {
			LotData lot = this.lot_;
			
			// For the first 10 frames of mode 0, only the previous dialog and a black overlay with
			// rising alpha are drawn.
			if(mode_ == 0 && frame_ < 10) {
				if(dialog_ != null) {
					// forceDraw_ is switched on just for this Draw call and then restored.
					dialog_.forceDraw_ = true;
					dialog_.Draw(g);
					dialog_.forceDraw_ = false;
				}
				g.SetColor(0, 0, 0, graph.Easing(0, 255, 10, frame_, 0));
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				return;
			}
			else if(mode_ == TYPE_DESIGNER_SELECT && frame_ >= 10) {
				g.SetColor(0, 0, 0, graph.Easing(255, 0, 5, frame_ - 10, 0));
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				return;
			}
			
			bool enable = this.Active();
			// Mode 0 stops touch registration, and clearing enable also keeps the category buttons
			// below from being drawn.
			if(mode_ == 0) {
				view_.SetTouchRegistEnable(false);
				enable = false;
			}
			
			int left;
			int top;
			int right;
			int bottom;
			
			Seb seb;
			int[] sprite;
			int ly;
			int ll;
			int lx;
			
			seb = apdat_.resLottery_.seb[0];
			
			// ガラスの描画
			left = 0;
			top = 0;
			right = view_.GetGameWidth();
			bottom = view_.GetGameHeight() - top;
			
			// ry puts the bottom of frame 1's bounding rect at the bottom edge of the screen, and
			// the rope row is laid out from it.
			int ry = view_.GetGameHeight() - seb.GetBoundingRect(1)[3];
			
			// This clip is matched by the PopClip after the effects, so the mode overlays are not
			// limited by it.
			g.PushClip(left, top, right, bottom);
			
			ly = ry;
			apdat_.resLottery_.DrawSeb(g, 0, ly, 0, 1);
			
			sprite = seb.GetSprite(0, 0);
			// Only the lowest ch rows of sprite 0 are sampled. For example, a 100-row sprite with
			// ly + 3 = 60 gives ch 60 and a source y 40 rows down.
			int ch = AppData.ClampMax(ly + 3, sprite[5]);
			g.DrawScaledImage(apdat_.resLottery_.img[sprite[1]], 0, 0, view_.GetGameWidth(), ly + 3, sprite[2], sprite[3] + (sprite[5] - ch), sprite[4], ch);
			
			// ll is the span of the rope row, taken as the last rope's x plus 1, and lx centres
			// that span. For example, a right of 240 and an ll of 183 give an lx of 120 - 91 = 29.
			ll = (int)lotMan_.lotRopes_[lotMan_.lotRopes_.Count - 1].x_ + 1;
			lx = left + right / 2 - ll / 2;
			ly = ry + 6;
			
			// Every rope gets its base sprite 15 in every mode. The upper pieces and the scissors
			// are drawn only from mode 3 onward.
			for(int i = 0;i < lotMan_.lotRopes_.Count;i++) {
				LotObject obj = lotMan_.lotRopes_[i];
				int dx = lx + (int)obj.x_;
				apdat_.resLottery_.DrawSeb(g, dx, ly, 15);
			}
			
			ly -= 3;
			if(mode_ >= 3) for(int i = 0;i < lotMan_.lotRopes_.Count;i++) {
				LotObject obj = lotMan_.lotRopes_[i];
				int dx = lx + (int)obj.x_;
				// In mode 3 the upper pieces fade in through render mode 1. SetRenderMode() after
				// the piece resets it for each rope.
				if(mode_ == 3) {
					int cl = graph.Easing(0, 255, 5, frame_, 0);
					g.SetRenderMode(1, cl, 255 - cl);
				}
				
				// f stays 0 or less until the rope's frame_ passes 5, and that picks frame spc for
				// an uncut rope or spc + 1 for a cut one. spc = premium_ * 3, so premium ropes use
				// frames 3 to 5.
				int f = obj.frame_ - 5;
				bool premium = obj.premium_ == 1;
				
				int sebNo = 13;
				int spc = obj.premium_ * 3;
				apdat_.resLottery_.DrawSeb(g, dx, ly, sebNo, spc + (f <= 0 ? 0 : 1));
				
				// Premium ropes are drawn a second time in render mode 1 at 128, as an extra
				// layer.
				if(premium) {
					g.PushRenderMode(1, 128, 255);
					apdat_.resLottery_.DrawSeb(g, dx, ly, sebNo, spc + (f <= 0 ? 0 : 1));
					g.PopRenderMode();
				}
				
				// dy2 equals dy1, so the target dy1 - dy2 - 5 is -5 and py moves from 0 toward -5
				// - dy2. For example, ly 100 gives dy2 84, and the cut piece slides up to -89,
				// fully above the screen.
				int dy1 = ly - 16;
				int dy2 = dy1;
				if(f > 0) {
					dy1 = graph.Easing(dy1, dy1 - dy2 - 5, 3, f, -80);
				}
				sprite = apdat_.resLottery_.seb[sebNo].GetSprite(spc + 2, 0);
				
				int py = dy1 - dy2;
				// The piece is stretched to dy2 rows on screen, while its source height is clamped
				// by ClampMax to the sprite's height sprite[5].
				int pw = AppData.ClampMax(dy2, sprite[5]);
				g.DrawScaledImage(apdat_.resLottery_.img[sprite[1]],
					dx + sprite[6], py, sprite[4], dy2,
					sprite[2], sprite[3], sprite[4], pw);
				
				if(premium) {
					g.PushRenderMode(1, 128, 255);
					g.DrawScaledImage(apdat_.resLottery_.img[sprite[1]],
						dx + sprite[6], py, sprite[4], dy2,
						sprite[2], sprite[3], sprite[4], pw);
					g.PopRenderMode();
				}
				
				int py2 = dy2;
				// Uncut ropes pass a lower end 16 px further down to the shine effect.
				if(f <= 0) py2 += 16;
				if(obj.shine_) AddShineRopeEffect(dx, py, py2);
				
				if(mode_ == 3) g.SetRenderMode();
				
				// Scissors appear only on ropes whose index lotteryDecide stored in scissors_.
				if(mode_ >= 3 && Util.Search(lotMan_.scissors_, i) != -1) {
					int dx2 = dx + 1;
					int dy3 = ly - 19;
					
					float num = 0.67f;
					int n = 1;
					// The scissor frame is 3 until scissorFrame_ reaches 5, and 2 after that.
					if(lotMan_.scissorFrame_ >= 5) n = 0;
					// Alpha stays full before mode 5, eases out in mode 5 from scissorFrame_ 20,
					// and is 0 after mode 5, which skips the drawing.
					int alp = 255;
					if(mode_ > 5) alp = 0;
					else if(mode_ == 5) alp = graph.Easing(255, 0, 5, lotMan_.scissorFrame_ - 20, 0);
					
					if(alp > 0) {
						if(alp != 255) g.SetRenderMode(1, alp, 255 - alp);
						
						// In mode 3 each scissor flies in from (120, below the screen) at scale 2,
						// shrinks to 0.67 and loses a white blend as frame_ advances.
						if(mode_ == 3) num = graph.Easing(2, num, 8, frame_, 80);
						g.PushMatrix(Matrix.Scale(num, num, 0, 0));
						
						if(mode_ == 3) {
							dx2 = graph.Easing(120, dx2, 8, frame_, 80);
							dy3 = graph.Easing(view_.GetGameHeight()+5, dy3, 8, frame_, 80);
							g.PushBlendMode(1, 255, 255, 255, graph.Easing(255, 0, 8, frame_, 80));
						}
						apdat_.resLottery_.DrawSeb(g, dx2, dy3, 9, 2 + n);
						g.PopMatrix();
						if(mode_ == 3) g.PopBlendMode();
						if(alp != 255) g.SetRenderMode();
					}
				}
			}
			
			// The frame index wraps through loopCounter_ modulo the sprite's frame count, so the
			// animation loops.
			apdat_.DrawResident(g, 12, ly+5, 2, loopCounter_ % apdat_.resResident_.seb[2].GetMaxFrame(), apdat_.characters_[9]);
			
			// Frame 2 is stretched over the whole screen after the ropes and the character, so it
			// covers them.
			sprite = seb.GetSprite(2, 0);
			ch = AppData.ClampMax(view_.GetGameHeight(), sprite[5]);
			g.DrawScaledImage(apdat_.resLottery_.img[sprite[1]], 0, 0, view_.GetGameWidth(), view_.GetGameHeight(), sprite[2], sprite[3], sprite[4], ch);
			
			// baseY anchors both the prize boxes and the effect positions.
			int baseY = ry + 40;
			
			// Each effect is an int array: e[0] is its kind, e[1] a counter, e[2] an x, and e[3] -
			// e[4] a y. Kind 1 is drawn here below the boxes, and kinds 0 and 2 are drawn after
			// them.
			if(lotMan_.effects_ != null)
			for(int i = 0;i < lotMan_.effects_.Size();i++) {
				int[] e = (int[])lotMan_.effects_.ElementAt(i);
				if(e[0] == 1) {
					int tc = e[1];
					int x2 = e[2];
					int y2 = e[3] - e[4];
					
					float w = Util.Easing2(0f, 1f, 8, tc, 40);
					int fade = Util.Easing2(0, 255, 8, tc, 40);
					g.PushMatrix(Matrix.Scale(w, w, 0, 0));
					g.SetRenderMode(1, fade, 255);
					apdat_.resLottery_.DrawSeb(g, x2, y2, 6, 0); //ライン光エフェクト
					g.SetRenderMode();
					g.PopMatrix();
				}
			}
			
			if(lotMan_.boxes_ != null) {
				int sx1 = 0;
				int sy1 = 0;
				int scissorFrame = -1;
				
				for(int i = 0;i < lotMan_.boxes_.Size();i++) {
					LotObject obj = (LotObject)lotMan_.boxes_.ElementAt(i);
					if(obj.mode_ == 0) continue; //まだ出現してないオブジェクト
					
					float x = obj.x_;
					float h = obj.h_;
					int spr;
					// The bright line under a box fades as the box height h rises toward 150.
					int cl = graph.Easing(200, 0, 150, (int)h, 0);
					float y = baseY + 20 + obj.y_;
					
					//明るい線
					g.SetRenderMode(1, cl, 255 - cl);
					apdat_.resLottery_.DrawSeb(g, x, y, 11);
					g.SetRenderMode();
					
					// spr is how far the lid (frame ms + 1) is raised. It eases to 50 after frame
					// 10 in mode 2, or after frame 20 over 25 frames in mode 5. int.MaxValue in
					// other modes from 3 up means no lid.
					spr = 0;
					int sh = 50; //ブロックの高さ
					if(obj.mode_ == 2 && obj.frame_ > 10) {
						spr = graph.Easing(0, sh, 8, obj.frame_ - 10, 80);
					}
					else if(obj.mode_ == 5) {
						spr = graph.Easing(0, sh, 25, obj.frame_ - 20, 0);
					}
					else if(obj.mode_ >= 3) {
						spr = int.MaxValue; //通常描画
					}
					
					// ms = premium_ * 2, which selects the body frame ms and the lid frame ms + 1.
					int ms = obj.premium_ * 2;
					apdat_.resLottery_.DrawSeb(g, x, y - h, obj.seb_, ms);
					
					float wx = 0;
					float wy = 0;
					int wtype = -1;
					
					if(obj.mode_ >= 2) {
						int ef = obj.frame_ - 10;
						// In mode 3, ef is forced to 100, so the contents are always shown.
						if(obj.mode_ == 3) ef = 100;
						
						if(ef > 0) {
							float px = x + 8;
							float py = y - h + 3;
							int md = 8; //アイテム描画上下位置調整
							
							// While a lid is present, the clip starts just below the lid's lower
							// edge. Contents above it are hidden, and the lid is drawn again after
							// the contents so it covers them.
							if(spr != int.MaxValue) {
								sprite = apdat_.resLottery_.seb[obj.seb_].GetSprite(ms + 1, 0);
								apdat_.resLottery_.DrawSeb(g, x, y - h - spr, obj.seb_, ms + 1);
								g.PushClip(0, y - h - spr + sprite[7] + sprite[5] - 2, view_.GetGameWidth(), view_.GetGameHeight());
							}
							
							int oy = 0;
							int gr = 0;
							
							if(obj.data_.type_ == DataPack.TYPE_ITEM) {
								oy = 14;
								apdat_.DrawIcon(g, px - oy, py - md - oy, obj.data_.Get<ItemData>(), false);
							}
							else if(obj.data_.type_ == DataPack.TYPE_PARTS) {
								oy = 16;
								md += 3;
								
								Parts part = obj.data_.Get<Parts>();
								// For shadowClip_ parts, the part is drawn in two passes with
								// different GetDrawParts selections. The first pass is confined to
								// a figure clip shaped by the box body.
								if(part.GetData().shadowClip_) {
									g.SetFigureClipBegin(true);
									apdat_.resLottery_.DrawSeb(g, x, y - h, obj.seb_, ms);
									g.SetFigureClipEnd();
									
									apdat_.DrawParts(g, px - oy/2, py - md, part, 100, apdat_.GetDrawParts(false, true, false, true, true), true, false);
									
									g.ClearFigureClip();
									apdat_.DrawParts(g, px - oy/2, py - md, part, 100, apdat_.GetDrawParts(false, false, true, true, true), true, false);
								} else {
									apdat_.DrawParts(g, px - oy/2, py - md, part, 100, apdat_.GetDrawParts(false, true, true, true, true), true, false);
								}
								
								gr = obj.data_.Get<Parts>().grade_;
							}
							else if(obj.data_.type_ == DataPack.TYPE_KIT) {
								apdat_.DrawKit(g, (int)px - 10, (int)py - 9, obj.data_.Get<CarKit>(), 1f, false, false);
								gr = obj.data_.Get<CarKit>().grade_;
							}
							
							if(spr != int.MaxValue) {
								g.PopClip();
							}
							
							//はさみが当たった箇所
							if(obj.mode_ == 5 && obj.frame_ > 20) {
								scissorFrame = obj.frame_ - 20;
								sx1 = (int)px - 10;
								sy1 = (int)py - 9;
								if(obj.data_.type_ != DataPack.TYPE_KIT) sx1 += 3;
								if(obj.frame_ == 21) apdat_.PlaySe(14); //ハサミ音
								if(obj.frame_ == 65) apdat_.PlaySe(31); //アイテム取得音
							}
							
							// Pickup effect 83 starts at ef 12 and plays its frames once. Its
							// offset depends on the pack type.
							if(ef > 0 && obj.mode_ == 2 && ef >= 12) {
								int zr = ef - 12;
								if(zr < apdat_.resCom_.seb[83].GetMaxFrame()) {
									wx = px;
									wy = py - md;
									wtype = zr;
									
									if(obj.data_.type_ == DataPack.TYPE_ITEM) {
										wx -= 6;
										wy -= 6;
									}
									else if(obj.data_.type_ == DataPack.TYPE_PARTS) {
										wx -= 8;
										wy -= 12;
									}
									else if(obj.data_.type_ == DataPack.TYPE_KIT) {
										wx -= 13;
										wy -= 15;
									}
								}
							}
						}
					}
					
					if(spr != int.MaxValue) {
						apdat_.resLottery_.DrawSeb(g, x, y - h - spr, obj.seb_, ms + 1);
					}
					
					if(wtype != -1) apdat_.resCom_.DrawSeb(g, wx, wy, 83, wtype); //取得エフェクト
				}
				
				if(scissorFrame != -1) {
					// The scissor rotates 4 degrees per frame, so frame 10 gives 40. Its scale and
					// alpha rise until frame 36 and fall after it.
					float r = scissorFrame * 4;
					float sx = 0;
					float s = 2f;
					int sa = 0;
					
					if(scissorFrame < 36) {
						sx = graph.Easing(0, s, 16, scissorFrame, 80);
						sa = graph.Easing(0, 255, 8, scissorFrame, 80);
					} else {
						sx = graph.Easing(s, 0, 8, scissorFrame - 36, -80);
						sa = graph.Easing(255, 0, 8, scissorFrame - 36, -80);
					}
					
					float sy = 0;
					float s2 = 3.2f;
					int ra = 0;
					
					if(scissorFrame < 36) {
						sy = graph.Easing(0, s2, 30, scissorFrame, 80);
						ra = graph.Easing(0, 255, 8, scissorFrame, 80);
					} else {
						sy = graph.Easing(s2, 0, 8, scissorFrame - 36, -80);
						ra = graph.Easing(255, 0, 8, scissorFrame - 36, -80);
					}
					
					Matrix mx = Matrix.Scale(sx, sx, 0, 0);
					mx.PreRotate(r, 0, 0);
					
					g.PushMatrix(mx);
					g.SetRenderMode(1, sa, 255);
					apdat_.resLottery_.DrawSeb(g, sx1, sy1, 3, 0);
					g.SetRenderMode();
					g.PopMatrix();
					
					g.PushMatrix(Matrix.Scale(sy, sy, 0, 0));
					g.SetRenderMode(1, sa, 255);
					apdat_.resLottery_.DrawSeb(g, sx1, sy1, 3, 1);
					g.SetRenderMode();
					g.PopMatrix();
				}
			}
			
			if(lotMan_.effects_ != null) {
				for(int i = 0;i < lotMan_.effects_.Size();i++) {
					int[] e = (int[])lotMan_.effects_.ElementAt(i);
					if(e[0] == 0) {
						// Kind 0 advances one frame of sprite 108 every two counts and stops
						// drawing once the frames run out.
						int hc = e[1] / 2;
						if(hc < apdat_.resCom_.seb[108].GetMaxFrame()) {
							int hx = -8;
							int hy = baseY + 22;
							int hx3 = hx + e[2];
							int hy3 = hy + e[3] - e[4];
							apdat_.resCom_.DrawSeb(g, hx3, hy3, 108, hc);
						}
					}
					else if(e[0] == 2) {
						int c = e[1];
						int x = e[2];
						int y = e[3] - e[4];
						// Kind 2 shrinks from scale 1 toward 0 as its counter advances.
						float w = graph.Easing(1f, 0f, 5f, c, -40f);
						int fade = Util.Easing2(255, 0, 5, c, -40);
						g.PushMatrix(Matrix.Scale(w, w, 0, 0));
						apdat_.resLottery_.DrawSeb(g, x, y, 5, 0); //カウントエフェクト
						g.PopMatrix();
					}
				}
			}
			
			g.PopClip();
			
			// If thState_ is not THSTATE_NONE, all mode overlays are replaced by the connecting
			// indicator.
			if(thState_ == THSTATE_NONE) {
				if(mode_ == 1 || mode_ == 2) {
					if(enable) {
						apdat_.DrawTopBar(g, this.Active(), -1, 1);
						
						int baseY2 = view_.GetGameHeight() / 2 - 60;
						
						// In mode 2 the swipe list slides up 20 px and fades in. Its cells come
						// from LotterySelectRender.
						if(mode_ == 2) {
							int barHeight = swipeBox_.ItemHeight + 25;
							int baseY3 = baseY2 + 49;
							baseY3 -= graph.Easing(20, 0, 5, frame_, 80);
							
							int alp = graph.Easing(0, 255, 5, frame_, 0);
							g.PushRenderMode(1, alp, 255-alp);
							swipeBox_.Draw(g, 0, baseY3, view_.GetGameWidth(), barHeight, LotterySelectRender);
							g.PopRenderMode();
						}
						
						// Category buttons are spaced 80 apart and centred on TYPE_PARTS_INFO;
						// three categories sit at -80, 0 and +80. In mode 2, every category other
						// than the chosen one is darkened.
						for(int i = 0;i < lotMan_.categories_.Length;i++) {
							bool dark = (mode_ == 2 && lotMan_.category_ != lotMan_.categories_[i].category_);
							
							int jump = 0;
							
							int[] rect = lotMan_.DrawCategory(g, TYPE_PARTS_INFO - (lotMan_.categories_.Length - 1) * 80/2 + i * 80, baseY2, lotMan_.categories_[i], jump, dark, view_.CheckTouch(TYPE_EVOLUTION_GROUP, i), mode_ == 1);
							Surface.AddTouch(g, TYPE_EVOLUTION_GROUP, rect[0], rect[1], rect[2], rect[3], i);
						}
						
						lotMan_.scroll_++;
						g.PopOrigin();
					}
				}
				else if(mode_ == 5) {
					// Only the first box with a started frame and nonzero alpha is shown. Alpha
					// fades in over 10 frames and out after the wait of 25 frames, or 45 for mode
					// 5 boxes.
					if(lotMan_.boxes_ != null) {
						for(int i = 0;i < lotMan_.boxes_.Size();i++) {
							LotObject obj = (LotObject)lotMan_.boxes_.ElementAt(i);
							int frame = -1;
							int wait = 25;
							if(obj.mode_ == 2) frame = obj.frame_ - 20;
							if(obj.mode_ == 5) {
								frame = obj.frame_ - 65;
								wait += 20;
							}
							
							if(frame >= 0) {
								int a = 255;
								if(frame < 10) a = graph.Easing(0, 255, 3, frame, 0);
								else a = graph.Easing(255, 0, 3, frame - wait, 0);
								if(a == 0) continue;
								
								int baseY2 = baseY + 14 + 6;
								g.SetRenderMode(1, a, 255-a);
								// The box x is compressed around 120. For example, x_ 180 on a
								// 240-wide view gives 120 + 20 = 140.
								DrawGetItemBox(g, 120 + (int)(obj.x_ - view_.GetGameWidth() / 2) / 3, baseY2 + (int)obj.y_, obj, true, 2);
								g.SetRenderMode();
								
								break;
							}
						}
					}
					
					Surface.AddTouch(5);
				}
				else if(mode_ == 6 || mode_ == 7) {
					if(mode_ == 6) {
						DrawGetItemWindow(g, left, top, right, bottom, frame_, lotMan_.boxes_, true);
					}
					else {
						// Mode 7 plays the window backwards: frame_ 0 draws frame 5, and from
						// frame_ 6 on nothing is drawn.
						int frame = 5 - frame_;
						if(0 <= frame) {
							DrawGetItemWindow(g, left, top, right, bottom, frame, lotMan_.boxes_, true);
						}
					}
				}
				
				if(mode_ == 3 || mode_ == 4) {
					bool enable2 = view_.CheckTouch(TYPE_ENTRY_RACE);
					int dx1 = 120;
					int dy1 = view_.GetGameHeight();
					// In mode 3 the button slides up from 80 px below its place, starting at frame
					// 3.
					if(mode_ == 3)
						dy1 = graph.Easing(dy1 + 80, dy1, 5, frame_ - 3, 80);
					
					apdat_.resLottery_.DrawSeb(g, 120, dy1, 18, enable2 ? 1 : 0);
					
					// In mode 4, while the button is not pressed, sprite 19 fades in above it and
					// bobs by 0 or 2 px every 4 loops.
					if(mode_ == 4 && !enable2) {
						int fade = graph.Easing(0, 255, 2, frame_, 0); //抽選外特殊演出
						g.SetRenderMode(1, fade, 255 - fade);
						apdat_.resLottery_.DrawSeb(g, dx1, dy1-75+loopCounter_/4%2*2, 19);
						g.SetRenderMode();
					}
					
					// The button accepts touches only in mode 4, and it passes its position as the
					// touch argument.
					if(mode_ == 4) {
						Surface.AddTouch(g, TYPE_ENTRY_RACE, dx1-TYPE_TRAINING,dy1-50-20, 80, TYPE_TRAINING, 0, touch.Create().Margin(0, 0, 0, 0).Arg(new int[]{dx1, dy1}));
					}
				}
			}
			else {
				apdat_.DrawConnecting(g, left + right / 2, top + bottom / 2);
			}
			
			// These closing fades sit on top of the scene. Mode 0 fades the black away from frame
			// 10 on, and mode TYPE_DESIGNER_SELECT fades to black during its first 10 frames.
			if(mode_ == 0 && frame_ >= 10) {
				g.SetColor(0, 0, 0, graph.Easing(255, 0, 5, frame_ - 10, 0));
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			}
			if(mode_ == TYPE_DESIGNER_SELECT && frame_ < 10) {
				g.SetColor(0, 0, 0, graph.Easing(0, 255, 5, frame_, 0));
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			}
		}
		
		void TYPE_FRIEND_INVITE_Draw(Graphics g) {
			// The win entries are used below as edges: win[9] left, win[7] right, win[6] top of
			// the content and win[8] bottom.
			int[] win = DrawWindow(g, 218, 186, LT("介绍奖励活动"), 8, 24, 21, 4);
			
			int left = win[9] + 10;
			int y = GetBoxHeaderY(win[6]);
			int bx = win[9] + 15;
			int by = y + 16;
			
			// Bits 18 and 20 form the argument used in both CheckTouch and AddTouch. The two must
			// match for the highlight to follow the touch.
			int WINDOW_ID = (1<<18) | (1<<20);
			bool overButton = view_.CheckTouch(3, WINDOW_ID);
			
			if(overButton) g.PushBlendMode(1, 255, 255, 255, 128);
			apdat_.DrawResident(g, bx, by, 1, 1, chara_);
			if(overButton) g.PopBlendMode();
			
			// The touch area is 20 px square above and to the left of the character. The margin
			// and the SELECT key widen the ways to hit it.
			Surface.AddTouch(g, 3, bx-10, by-20, 20, 20, WINDOW_ID, touch.Create().Keys(Key.SELECT).Margin(15, 15, 15, 15));
			
			g.SetColor(60, 100, 200);
			g.DrawString(LT("启动的人数"), win[7] - 50, y+2, 4);
			g.SetColor(30, 30, 30);
			g.DrawString(LT("<0>人", apdat_.save_.ints[55]), win[7] - 10, y+2, 4);
			
			// The speech bubble is hidden while the character is pressed. It bobs 1 px every 10
			// loops at 0.67 scale, and its text is drawn twice, 1 px apart, as a shadow.
			if(!overButton) {
				int ltx = bx;
				int lty = by-16-loopCounter_/10%2;
				g.PushMatrix(Matrix.Scale(0.67f, 0.67f, 0f, 0f));
				g.BeginLocalCoordination(ref ltx, ref lty);
				string text = LT("点击我");
				int w = g.StringWidth(text);
				apdat_.DrawFukidashiWindow(g, ltx, lty, w-2, true);
				ltx -= w/2;
				lty -= 15;
				g.SetColor(208, 214, 192);
				g.DrawString(text, ltx, lty+1);
				g.SetColor(55, 75, 255);
				g.DrawString(text, ltx, lty);
				g.EndLocalCoordination();
				g.PopMatrix();
			}
			
			// Row 0 is done when save_.ints[58] is 1, and row i is done when i - 1 <
			// save_.ints[57]. For example, a value of 2 marks rows 1 and 2 as done.
			int lines = 1 + apdat_.GetFriendInviteMax(); //启动条件
			int ox = win[7] - 49;
			y = win[6] + 5;
			for(int i = 0; i < lines; i++) {
				string label;
				bool done = false;
				
				if(i == 0) {
					label = LT("在初次发布介绍网址时……");
					done = apdat_.save_.ints[58] == 1;
				}
				else {
					label = LT("", i);
					done = i - 1 < apdat_.save_.ints[57];
				}
				
				g.SetColor(30, 30, 30);
				g.DrawString(label, left, y);
				
				// Finished rows show a half-scale mark in the right column. Unfinished rows show
				// the bonus coin icon and the GetFriendInviteBonus amount, right-aligned.
				if(done) {
					g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
					apdat_.resGame_.DrawSeb(g, ox + (win[7] - ox) / 2 - 6, y-1, 81);
					g.PopMatrix();
				}
				else {
					int num = apdat_.GetFriendInviteBonus();
					g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
					apdat_.resCom_.DrawSeb(g, win[7] - 10 - 32, y, 91, 1);
					g.PopMatrix();
					
					apdat_.DrawNumImage(g, 92, num, win[7] - 10, y, 0, 4);
				}
				
				// Each row is 16 px high with a rule under it. After the last row, the column
				// divider at ox runs from the top down to that rule.
				y += 16;
				
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine(win[9]+2, y-1, win[7]-2, y-1, 1);
				
				if(i == lines-1) {
					g.DrawLine(ox, win[6]+2, ox, y-1, 1);
				}
			}
			
			y = win[8] - 20;
			g.SetColor(60, 100, 200);
			g.DrawString(LT("此活动还有<0>日就会结束", apdat_.GetFriendInviteRemainDays()), 120f, y, 2);
			
			y = GetBoxFooterY(win[8]);
			
			g.SetColor(0, 0, 0);
			// The post button registers touch 2 with argument 0.
			int[] button = DrawCommand(g, LT("发布介绍网址"), 120, y, 2, true, 10, true);
			Surface.AddTouch(g, 2, button[0], button[1], button[2], button[3], 0);
		}
	}
}
