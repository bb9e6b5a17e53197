/*
 * Draws one frame of the popup used for gifts, match spoils, friend gifts, sponsor rewards,
 * rank-ups, race results and owner skills, choosing the title, the scene and the message by type_.
 * Each call draws the window and an event background taken from resEvents_[eventIds_[page_]]. It
 * then clips to a 177x78 scene box and draws the figures, icons and count badges for the active
 * type. After that it clips to a message strip whose height grows with frame_, and lays out the
 * localized text. frame_ is advanced here for every type except the owner-skill type, and it sets
 * when the text is fully shown, the timing of the skill gauge and effect, and when the continue
 * icon appears.
 */
using System;
using kairo;
using kairo.unity.form;
using kairo.unity.ui;
using main;
using game;
using data;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
#region TYPE_GIFT

		//****************************************
		// 描画
		//****************************************
		private void TYPE_GIFT_Draw( Graphics g )
		{
			// Only the top-most form draws, so a covered popup returns before frame_ moves and its
			// animation pauses.
			if ( !apdat_.IsTopForm( this ) )	return;
			
			// The title stays empty for any type not matched below, and the two race-result types
			// share one title.
			string title = string.Empty;
			if ( type_ == TYPE_GIFT || type_ == TYPE_FRIEND_GIFT ) {
				title = LT("赠品");
			}
			if ( type_ == TYPE_WAIRO_GIFT ) {
				title = LT("歪罗商会");
			}
			if ( type_ == TYPE_RANKUP ) {
				title = LT("等级提升!!");
			}
			if ( type_ == TYPE_MATCHRACE_RESULT ) {
				title = LT("对战结果");
			}
			if ( type_ == TYPE_RIVALRACE_RESULT ) {
				title = LT("对战结果");
			}
			if ( type_ == TYPE_OWNER_SKILL ) {
				// The skill name is joined to the text before LT is called, so the lookup key is
				// different for each skill name.
				title = LT(skill_.name_ + "的使用");
			}
			if ( type_ == TYPE_SPONSOR_REWARDS ) {
				title = LT("赠送奖品");
			}
			if ( type_ == TYPE_MATCH_GIFT ) {
				title = LT("战利品");
			}
			apdat_.DrawWindow( g, 200, 170, 0, title );

			//明るいBOX
			apdat_.DrawBox( g, 25, TYPE_SCRAP, 212, 199 );

			//イベント背景
			int event_idx = eventIds_[page_];
			// TYPE_MEMBERLIST is used here as a y coordinate, and every scene and message position
			// below is an offset from base_y.
			int base_y = TYPE_MEMBERLIST;	//描画位置
			resEvents_[event_idx].seb[0].DrawFrame( g, 29f, base_y + 2, resEvents_[event_idx].img, 0, -1 );

			int x = 30;
			int y = base_y + 3;
			int w = 177;
			int h = 78;
			// Race results add two half-scale anchor sprites at the top corners of the scene box.
			// The player's team name goes on the left and the opponent's name on the right, each
			// as shadowed text 76 px wide.
			if ( type_ == TYPE_MATCHRACE_RESULT || type_ == TYPE_RIVALRACE_RESULT ) {
				g.PushMatrix( Matrix.ScaleTemporary( 0.5f, 0.5f, 0, 0 ) );
				resEvents_[event_idx].DrawSebAnchor( g, x-4, y-4, 1, 0, 1 );
				resEvents_[event_idx].DrawSebAnchor( g, x+w+4, y-4, 1, 0, 4 );
				g.PopMatrix();
				int name_height = 76;
				g.PushFont( 10 );
				g.SetColor( 100, 255, 255 );
				main.Util.DrawTextShadow( g, apdat_.GetTeamName(), x-4, y+1, name_height, Graphics.GetColorOfRGB( 0, 0, 0 ), 2 );
				string oname = string.Empty;
				if ( onlineTeam_ != null ) {
					oname = onlineTeam_.name_;
				}
				else {
					oname = chara_.name_;
				}
				g.SetColor( 255, 100, 200 );
				// The right name starts at x+w+4-76 = 30+177+4-76 = 135, so its 76 px end at the
				// box's right edge plus 4.
				main.Util.DrawTextShadow( g, oname, x+w+4-name_height, y+1, name_height, Graphics.GetColorOfRGB( 0, 0, 0 ), 2 );
				g.PopFont();
			}
			int clip_x = x;
			int clip_y = y;
			int clip_w = w;
			int clip_h = h;
			// Everything up to ClearClip is cut to the scene box at (30, base_y+3).
			g.SetClip( clip_x, clip_y, clip_w, clip_h );
			
			
			// frame_ does not advance for the owner-skill type, so its gauge and effect timings
			// below hold still.
			if ( type_ != TYPE_OWNER_SKILL ) {
				frame_++;
			}
			// The message strip grows 3 px per frame and stops at 49. For example, frame_ 10 gives
			// 30, and frame_ 17 or later gives 51, clamped to 49.
			int ybase = frame_ * 3;
			if ( ybase >= 49 ) ybase = 49;

			//キャラ
			int cy = base_y + 42;
			if ( type_ == TYPE_GIFT || type_ == TYPE_WAIRO_GIFT || type_ == TYPE_MATCH_GIFT || type_ == TYPE_FRIEND_GIFT ) {
				cy = base_y + 42;
				int px = 120;
				int py = cy;
				resEvents_[event_idx].DrawSeb( g, px, py, 1 );
				cy = cy + 24;
				int cx = 129;
				int my = cy+1;
				// cnt is the number of rewards to draw: the single data_ for ordinary gifts, or
				// every entry of ary1_ for match gifts.
				int cnt = 1;
				if ( type_ == TYPE_MATCH_GIFT ) {
					cnt = ary1_.Size();
				}
				// Category-12 items draw a chip model, chosen by execsScript_[0][1], inside the
				// bounding rect of event sprite 1 inset by 3 px. The figure and the balloon then
				// shift 38 px right and 12 px down to make room.
				if ( data_ != null && data_.type_ == DataPack.TYPE_ITEM && data_.Get<ItemData>().category_ == 12 ) {
					ItemData iidat = data_.Get<ItemData>();
					ChipModel md = apdat_.chipModels_[iidat.execsScript_[0][1]];
					int[] rect = resEvents_[event_idx].seb[1].GetBoundingRect();
					g.PushClip( px + rect[0] + 3, py + rect[1] + 3, rect[2] - 6, rect[3] - 6 );
					int n1 = md.GetWidthNum() - 1;
					int n2 = md.GetHeightNum() - 1;
					//描画座標取得
					int chip_x = px - (((-n1)+n2) * 30 / 2) - 30;
					int chip_y = py - (((-n1)-n2) * 15 / 4) + 5;
					apdat_.DrawChipModel( g, md, chip_x, chip_y, false, false );
					g.PopClip();
					cx += 38;
					my += 12;
				}
				// With two or more match-gift entries, the figure moves to x 144 and the icons use
				// offsets 122 and 100. A third or later entry keeps the default offset of 110.
				if ( type_ == TYPE_MATCH_GIFT && ary1_.Size() >= 2 ) {
					cx = 144;
				}
				if ( chara_ != null ) {
					// When chara_ has flag 2048, characters_[30] is drawn instead as a resident
					// sprite 10 px further right, with balloon 59.
					if ( chara_.Check( 2048 ) ) {
						apdat_.DrawResident( g, cx+10, my, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), apdat_.characters_[30] );
						apdat_.DrawFukidashi( g, cx+10, my-31, 59, 0, 1f );
					}
					else {
						// A character whose talk_ is not -1 is drawn as a resident sprite; any
						// other is drawn with body 1.
						if ( chara_.talk_ != -1 ) {
							apdat_.DrawResident( g, cx, my, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), chara_ );
						}
						else {
							//下向き再生
							apdat_.DrawChara( g, cx, my, 1, apdat_.GetBodyFrame( 1, loopCounter_ ), chara_, 0, -1 );
						}
						if ( type_ == TYPE_WAIRO_GIFT ) {
							apdat_.DrawFukidashi( g, cx, my-31, 29, 0, 1f );
						}
						else if ( type_ == TYPE_MATCH_GIFT ) {
							apdat_.DrawFukidashi( g, cx, my-31, 55, 0, 1f );
						}
						else {
							apdat_.DrawFukidashi( g, cx, my-31, 28, 0, 1f );
						}
					}
				}
				for ( int n = 0; n < cnt; n++ ) {
					// Each pass draws data_, except for match gifts, where it draws the n-th entry
					// of ary1_.
					DataPack data = data_;
					int n_offset = 110;
					if ( type_ == TYPE_MATCH_GIFT ) {
						data = (DataPack)ary1_.ElementAt(n);
						if ( ary1_.Size() >= 2 ) {
							if ( n==0 ) {
								n_offset = 122;
							}
							if ( n==1 ) {
								n_offset  = 100;
							}
						}
					}
					if ( data.type_ == DataPack.TYPE_ITEM ) {
						ItemData item = data.Get<ItemData>();
						int ix = n_offset-8+1;
						int iy = cy-15;
						if ( item.category_ != 12 ) {
							//アイテムアイコン
							if ( item.id_ == 3 || item.id_ == 4 || item.id_ == 5 ) {
								apdat_.DrawIcon( g, ix-4.5f, iy-2, item, false );
								apdat_.DrawIcon( g, ix+4.5f, iy-2, item, false );
								apdat_.DrawIcon( g, ix, iy+2, item, false );
							}
							else {
								apdat_.DrawIcon( g, ix, iy, item, false );
							}
						}
					}
					else if ( data.type_ == DataPack.TYPE_PARTS ) {
						///パーツ
						apdat_.DrawIcon( g, n_offset-8, cy-16,data.Get<Parts>(), true, true, 50 );
					}
					else if ( data.type_ == DataPack.TYPE_KIT ) {
						///クルマのキット
						apdat_.DrawIcon( g, n_offset-8, cy-16,data.Get<CarKit>(), true );
					}
					// A count badge appears only when opt_[0] is above 1. It is hidden for item id
					// 0 and for ids 3-5, whose stacked icons are shown instead, and ids 1 and 2
					// drop the "<" prefix.
					if ( data.opt_ != null && 0 < data.opt_.Length && data.opt_[0] > 1 ) {
						bool isDraw = true;
						string prefix = "<";
						if ( data.type_ == DataPack.TYPE_ITEM ) {
							ItemData itemData = data.Get<ItemData>();
							if ( itemData.id_ == 0 ) {
								isDraw = false;
							}
							if ( itemData.id_ == 3 || itemData.id_ == 4 || itemData.id_ == 5 ) {
								isDraw = false;
							}
							if ( itemData.id_ == 1 || itemData.id_ == 2 ) {
								prefix = string.Empty;
							}
						}
						if ( isDraw ) {
							apdat_.DrawNumImage( g, 24, prefix, data.opt_[0], string.Empty, n_offset-8+8, cy-15-3, 0f, 66 );
						}
					}
				}

				// The owners of every friend in the list fan out around x 120 along the bottom of
				// the scene box, with even i to the left and odd i to the right. For example, i=0
				// is at 72, i=1 at 168 and i=2 at 55. From i=6 on they start wider, at 58, and 7
				// px lower, so i=6 is at 62 and i=7 at 178.
				if ( type_ == TYPE_FRIEND_GIFT ) {
					system.friend.MyFriend myFriend = system.friend.MyFriend.GetInstance();
					game.friend.GameFriendManager gcf = game.friend.GameFriendManager.GetInstance();
					for ( int i = 0; i < myFriend.friendList_.Size(); i++ ) {
						system.friend.ui.Friend f = (system.friend.ui.Friend)myFriend.friendList_.ElementAt(i);
						// friendId_ is read as text and parsed with int.Parse, which throws a
						// FormatException if the text is not numeric.
						game.friend.GameFriend gf = gcf.Get( int.Parse(f.friendId_.Get()) );
						int owner_base_x = 120;
						int owner_base_y = y + h - 8;
						if ( i >= 6 ) {
							if ( i % 2 == 0 ) {
								owner_base_x -= 58 + 17 * ( (i-6)/2 );
							}
							else {
								owner_base_x += 58 + 17 * ( (i-6)/2 );
							}
							//y 下げる
							owner_base_y += 7;
						}
						else {
							if ( i % 2 == 0 ) {
								owner_base_x -= 48 + 17 * ( i/2 );
							}
							else {
								owner_base_x += 48 + 17 * ( i/2 );
							}

						}
						apdat_.DrawOwner( g, owner_base_x, owner_base_y, 28, apdat_.GetBodyFrame( 28, loopCounter_ ), gf.owner_ );
					}
				}
			}

			else if ( type_ == TYPE_SPONSOR_REWARDS ) {
				// The sponsor scene puts chara_ as a resident sprite at px+15 (if it is set), the
				// owner at px-35, and sprite 126 at px-60.
				cy = base_y + 75;
				int px = 130;
				if ( chara_!= null ) {
					int spokeman_x = px + 15;
					apdat_.DrawResident( g, spokeman_x, cy+1, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), chara_ );
					apdat_.DrawFukidashi( g, spokeman_x, cy-30, 28, 0, 1f );
				}
				apdat_.DrawOwner( g, px-35, cy+1, 28, apdat_.GetBodyFrame( 28, loopCounter_ ), apdat_.owner_ );
				// (loopCounter_/4)%2 switches between frames 0 and 1 every four loop ticks.
				apdat_.resGame_.DrawSeb( g, px-60, cy+1, 126, (loopCounter_/4) % 2 );
				if ( data_.type_ == DataPack.TYPE_ITEM ) {
					apdat_.DrawIcon( g, px-8-9, cy-15, data_.Get<ItemData>(), false );
				}
				else if ( data_.type_ == DataPack.TYPE_PARTS ) {
					///パーツ
					apdat_.DrawIcon( g, px-8-10, cy-16, data_.Get<Parts>(), true, true, 50 );
				}
				else if ( data_.type_ == DataPack.TYPE_KIT ) {
					///クルマのキット
					apdat_.DrawIcon( g, px-8-10, cy-16, data_.Get<CarKit>(), true );
				}
				// Unlike the gift scene, the sponsor badge is hidden only for item id 0.
				if ( data_.opt_ != null && 0 < data_.opt_.Length && data_.opt_[0] > 1 ) {
					bool drawText = true;
					if ( data_.type_ == DataPack.TYPE_ITEM && data_.Get<ItemData>().id_ == 0 ) {
						drawText = false;
					}
					if ( drawText ) {
						apdat_.DrawNumImage( g, 24, "<", data_.opt_[0], string.Empty, px-8-9+7, cy-15-3, 0f, 66 );
					}
				}
			}

			else if ( type_ == TYPE_RANKUP ) {
				// cy becomes base_y+72.
				cy += 30;
				int px = 120;
				apdat_.resGame_.DrawSeb( g, 40, cy+2-12, 126, (loopCounter_/4) % 2 );
				if ( mode_ == 0 ) {
					// Mode 0 places the characters from list1_ on alternate sides of the owner in
					// 25 px steps: j=0 at 95, j=1 at 145, j=2 at 70, j=3 at 170.
					for ( int j = 0; j < list1_.Length; j++ ) {
						int ox = px;
						if ( j % 2 == 0 ) {
							ox -= 25 * ( j/2 + 1 );
						}
						else {
							ox += 25 * ( j/2 + 1 );
						}
						Character c = apdat_.characters_[list1_[j]];
						int body = 3;
						// Flag 8 selects body 10 in place of body 3.
						if ( c.Check( 8 ) ) {
							body = 10;
						}
						apdat_.DrawChara( g, ox, cy+2-2, body, apdat_.GetBodyFrame( body, loopCounter_ ), c, 0, -1 );
					}
					apdat_.DrawOwner( g, px, cy+2, 28, apdat_.GetBodyFrame( 28, loopCounter_ ), apdat_.owner_ );
					apdat_.DrawFukidashi( g, px, cy-32, 0, loopCounter_, 1f );
				}
				else {
					// In any other mode, the owner faces the national-president resident, with the
					// three-icon stack for itemData_[3] between them.
					int yc = cy + 2;
					apdat_.DrawOwner( g, px-30, yc, 28, apdat_.GetBodyFrame( 28, loopCounter_ ), apdat_.owner_ );
					//国家代表
					apdat_.DrawResident( g, px+30, yc, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), apdat_.characters_[apdat_.charaNationalPresident_] );
					apdat_.DrawFukidashi( g, px+30, yc-31, 28, 0, 1f );
					ItemData itemData = apdat_.itemData_[3];
					apdat_.DrawIcon( g, px-8-4.5f, cy-10-2, itemData, false );
					apdat_.DrawIcon( g, px-8+4.5f, cy-10-2, itemData, false );
					apdat_.DrawIcon( g, px-8, cy-10+2, itemData, false );
				}
			}

			else if ( type_ == TYPE_MATCHRACE_RESULT || type_ == TYPE_RIVALRACE_RESULT ) {
				// The player is on the left (x 60) and the opponent on the right (x 180). value1_
				// == 0 selects the loss message later, and here it swaps bodies 28 and 29 between
				// the two sides.
				int cy2 = base_y + 80;
				int ox = 0;
				for( int i = 0; i < 2; i++ ) {
					int cx = 120 + 60 * ( i==0 ? -1 : 1 );
					//主役
					if ( onlineTeam_ == null && i == 1 ) {
						int b = 4;
						if ( value1_ == 0 ) {
							b = 3;
						}
						apdat_.DrawChara( g, cx, cy2, b, apdat_.GetBodyFrame( b, loopCounter_ ), chara_, 0, -1 );
					}
					else {
						Owner owner = ( i==0 ) ? apdat_.owner_ : onlineTeam_.owner_;
						int body = 0;
						if ( i == 0 ) {
							if ( value1_ == 0 ) {
								body = 29;
							}
							else {
								body = 28;
							}
						}
						else {
							if ( value1_ == 0 ) {
								body = 28;
							}
							else {
								body = 29;
							}
						}
						apdat_.DrawOwner( g, cx, cy2, body, apdat_.GetBodyFrame( body, loopCounter_ ), owner );
					}
					if ( i == 0 ) {
						// ox keeps the left x so that the balloon sits over the player.
						ox = cx;
					}
				}
				//フキダシ
				if ( value1_ == 0 ) {
					apdat_.DrawFukidashi( g, ox, cy2-30, 41, loopCounter_, 1f );
				}
				else {
					apdat_.DrawFukidashi( g, ox, cy2-35, 0, loopCounter_, 1f );
				}
				//ランク表示
				g.PushMatrix( Matrix.ScaleTemporary( 0.5f, 0.5f, 0f, 0f ) );
				// The rank sprite uses frame value1_ and is drawn at half scale around the box
				// centre.
				resEvents_[event_idx].DrawSeb( g, (int)(x+w/2), y + 45, 2, value1_ );
				g.PopMatrix();
			}
			else if ( type_ == TYPE_OWNER_SKILL ) {
				cy = base_y + 80;
				// For each row of qlist1_: [0] indexes characters_, [1] times 22 gives the x
				// offset, [2] is the reverse flag, [3] is a frame counter advanced once per draw,
				// and [5]==1 marks the attacked state. [6] is the effect and balloon frame, and
				// [7] enables the balloon. Rows are walked from last to first, so earlier rows are
				// drawn on top.
				for ( int i = qlist1_.Length-1; 0 <= i; i-- ) {
					int cidx = qlist1_[i][1];	//キャラ0と1
					int reverse = qlist1_[i][2];
					int x_mov;
					// Reverse rows move 11 px toward the centre and 5 px up. For example, cidx -1
					// with reverse gives cx = 98+11 = 109 and cy_wait = cy-13.
					int cx = 120 + cidx * 22;
					int cy_wait = cy - 8 - reverse * 5;
					if ( reverse == 1 ) {
						if ( cx < 120 ) {
							cx += 11;
						}
						else {
							cx -= 11;
						}
					}
					// The easing is fed the distance from the centre minus 20, and its result is
					// added to the row's y.
					x_mov = kairo.unity.graph.Graph.Easing( 0, 8, 60, System.Math.Abs( 120 - cx )-20, -80 );
					cy_wait += x_mov;
					Character chara = apdat_.characters_[qlist1_[i][0]];
					int body = 0;
					//描画する体を決める
					if ( chara.Check( 4 ) ) {
						if ( cx < 120 ) {
							body = 52;
						}
						else {
							body = 1;
						}
					}
					else {
						if ( cx < 120 ) {
							body = 7;
						}
						else {
							body = 9;
						}
					}
					//デフォルト攻撃されてる時
					if ( qlist1_[i][5]==1 ) {
						if ( chara.Check( 4 ) ) {
							body = 3;
						}
						else {
							body = 10;
						}
					}
					int body_f = apdat_.GetBodyFrame( body, qlist1_[i][3] );
					// Mode 1 of skill 6 uses body 14, with frames alternating every 8 ticks: 2 or
					// 3 on the left, 4 or 5 on the right. For example, a counter of 17 gives
					// 17/8%2 = 0, so frame 2 or 4.
					if ( mode_ == 1 && skill_.id_ == 6 ) {
						body = 14;
						if( cx < 120 ) {
							body_f = 2 + (qlist1_[i][3]/8)%2;
						}
						else {
							body_f = 4 + (qlist1_[i][3]/8)%2;
						}
					}
					apdat_.DrawChara( g, cx, cy_wait, body, body_f, chara, 0, -1 );

					//デフォエフェクト
					if ( qlist1_[i][5]==1 && qlist1_[i][6] < apdat_.resGame_.seb[108].GetMaxFrame() ) {
						apdat_.resGame_.DrawSeb( g, cx, cy_wait, 108, qlist1_[i][6] );
					}

					//吹き出し
					if ( qlist1_[i][5]==1 ) {
						if ( skill_.id_ == 3 && qlist1_[i][7]==1) {
							apdat_.DrawFukidashi( g, cx, cy_wait-30, 48, qlist1_[i][6], 1f );
						}
						if ( skill_.id_ == 4 && qlist1_[i][7]==1) {
							apdat_.DrawFukidashi( g, cx, cy_wait-30, 49, qlist1_[i][6], 1f );
						}
					}
					qlist1_[i][3]++;
				}

				//圧力スキル
				int pos = 0;
				int owner_body = 53;
				int frame = 0;
				// The owner's pose frame is 0 below frame_ 10, 1 for 10-14, 2 for 15-24, and 0
				// again from 25. Mode 1 switches to body 28 with frames based on 4+frame2_.
				if ( frame_ < 10 ) {
					frame = 0;
				}
				else if ( frame_ < 15 ) {
					frame = 1;
				}
				else if( frame_ < 25 ) {
					frame = 2;
				}
				else {
					frame = 0;
				}
				if ( mode_ == 1 ) {
					owner_body = 28;
					frame = apdat_.GetBodyFrame( owner_body, 4+frame2_ );
				}
				apdat_.DrawOwner( g, 120, cy, owner_body, frame, apdat_.owner_ );

				//ポジション取得
				pos = frame_ - 15;
				if ( 0<= pos && frame_ < 27 ) {
					apdat_.owner_.skillGauge_ %= 100;
					int dy = kairo.unity.graph.Graph.Easing( cy-30, cy-50, 10, pos, 80 );
					g.PushMatrix( Matrix.ScaleTemporary( 0.75f, 0.75f, 0f, 0f ) );
					apdat_.resGame_.DrawSebAnchor( g, 120, dy, 122, value1_-1, 34 );
					g.PopMatrix();
				}
				if ( mode_ >= 1 ) {
					int cy4 = cy - 50;
					// Element 0 of ary1_ is read before any branch, so ary1_ must be non-empty
					// whenever mode_ is 1 or more.
					DataPack dt = (DataPack)ary1_.ElementAt(0);
					data.ItemData dd = dt.Get<ItemData>();
					if ( skill_.id_ == 5 ) {
						for ( int i = 0; i < ary1_.Size(); i++ ) {
							dt = (DataPack)ary1_.ElementAt(i);
							dd = dt.Get<ItemData>();
							// Icons are spaced 20 px apart and centred on 120, so 3 items land at
							// 100, 120 and 140. Each one eases out from 120 using frame3_, which
							// is advanced once per draw.
							int cx = 120 - (ary1_.Size()-1)*20/2 + i * 20;
							cx = kairo.unity.graph.Graph.Easing( 120, cx, 5, frame3_, 80 );
							apdat_.DrawIcon( g, cx-8, cy4-8, dd, false );
						}
						frame3_++;
					}
					else if ( dt.type_ == DataPack.TYPE_INT ) {
						// Skill ids 0, 3, 4 and 6 each map to a label sprite, and any other id
						// leaves name at -1.
						int name = -1;
						if ( skill_.id_ == 0 ) {
							name = 62;
						}
						if ( skill_.id_ == 3 ) {
							name = 170;
						}
						if ( skill_.id_ == 4 ) {
							name = 171;
						}
						if ( skill_.id_ == 6 ) {
							name = 20;
						}
						// Width is the digit width of sprite 24 times the number of digits, plus
						// the label (20 for skill 6, 15 for the others), centred on 120. For
						// example, 8 px digits and the value 250 give 24+15 = 39, so nx = 101 and
						// the digits start at 116.
						int name_w = apdat_.resCom_.seb[24].GetBoundingRect(0)[2] * main.Util.GetNumFigures( dt.opt_[0] );
						if ( skill_.id_ == 6 ) {
							name_w += 20;
						}
						else {
							name_w += 15;
						}
						int nx = 120 - name_w/2;
						if ( skill_.id_ == 6 ) {
							apdat_.resCom_.DrawSeb( g, nx, cy4-2-7, 8, name );
							nx += 20;
						}
						else {
							apdat_.resCom_.DrawSeb( g, nx, cy4-7, 8, name );
							nx += 15;
						}
						apdat_.DrawNumImage( g, 24, dt.opt_[0], nx, cy4, 0, 32 );
					}
					else {
						// Item id 0 is shown as money and id 1 as an icon followed by a number,
						// and other ids show nothing.
						if ( dd.id_ == 0 ) {
							apdat_.DrawMoney( g, 120, cy4, dt.opt_[0], 34, 125, false );
						}
						else if ( dd.id_ == 1 ) {
							int name_w = 16;
							name_w += apdat_.resCom_.seb[139].GetBoundingRect()[2] * main.Util.GetNumFigures( dt.opt_[0] );
							int nx = 120 - name_w/2;
							apdat_.DrawIcon( g, nx, cy4-8, dd, false );
							apdat_.DrawNumImage( g, 139, dt.opt_[0], nx+16, cy4, 0, 32 );
						}
					}
				}

				// Effect sprite 83 starts at frame_ 24 and plays one time through its frames.
				pos = frame_ - 24;
				if ( 0<= pos && pos < apdat_.resCom_.seb[83].GetMaxFrame() ) {
					apdat_.resCom_.DrawSeb( g, 120, cy-50, 83, pos );
				}
			}

			g.ClearClip();
			
			//メッセージ
			g.SetClip( 28, base_y + 90, 182, ybase );
			// Must stay paired with PopLocalizeSetting below, because every path reaches it.
			Font.PushLocalizeSetting( false );
			int tx = base_y + 90;
			int ax = 44;
			string text1 = null;
			// flag starts at 2, and the types below add 32, except the match-race result and mode
			// 0 of the rank-up type.
			int flag = 2;
			if ( type_ == TYPE_GIFT || type_ == TYPE_WAIRO_GIFT || type_ == TYPE_SPONSOR_REWARDS ) {
				string itemName = data_.GetName();
				int cnt = 1;
				if ( data_.opt_ != null && 0 < data_.opt_.Length && data_.opt_[0] > 1 ) {
					cnt = data_.opt_[0];
				}
				string label = string.Empty;
				// In the label, slot <0> takes the item name and slot <1> takes the count text,
				// and an empty name keeps only the count slot.
				if ( itemName.Length > 0 ) {
					if ( type_ == TYPE_SPONSOR_REWARDS ){
						if ( cnt > 1 ) {
							label = "<co=3c64c8><0></co><co=3c64c8><1></co>";
						}
						else {
							label = "<co=3c64c8><0></co>";
						}
					}
					else {
						if ( cnt > 1 ) {
							label = "<co=3c64c8><0></co><co=3c64c8><1></co>";
						}
						else {
							label = "<co=3c64c8><0></co>";
						}
					}
				}
				else {
					label = "<co=3c64c8><1></co>";
				}

				string num = string.Empty;
				// Count text appears only when opt_[0] is above 4, so counts of 2-4 show a badge
				// but no count text. Items use their own GetNumText, and everything else uses a
				// comma-formatted number.
				if ( data_.opt_ != null && data_.opt_[0] > 4 ) {
					if ( data_.type_ == DataPack.TYPE_ITEM ) {
						num = data_.Get<data.ItemData>().GetNumText( data_.opt_[0] );
					}
					else {
						num = LT("<0>个", Comma(data_.opt_[0]));
					}
				}
				// LT takes its placeholder values joined by tabs, one value per slot.
				label = LT( label, itemName + "\t" + num );
				if ( type_ == TYPE_WAIRO_GIFT ) {
					text1 = LT( "[" + "<co=3c64c8><0></co><1>" + "]" + "获得啦!!", label );
				}
				else if ( type_ == TYPE_SPONSOR_REWARDS ) {
					text1 = LT("<0>赠送了\n<1>!!", sponsor_.name_ + "\t" + label );
				}
				else if ( chara_ == null || chara_.id_==0 ) {
					text1 = LT( "[" + "<co=3c64c8><0></co><1>" + "]" + "获得啦!!", label );
				}
				else {
					text1 = LT("<0>赠送了\n<1>!!", chara_.GetOrganization() + "\t" + label );
				}
				flag|=32;
			}
			else if ( type_ == TYPE_FRIEND_GIFT ) {
				data.ItemData itemData = apdat_.itemData_[2];
				// The friend-gift text uses itemData_[2], with data_.opt_[0] as the player's count
				// and value1_ as the friend's count.
				text1 = LT("获得了<co=3c64c8><0></co><co=3c64c8><1></co>!!\n"+
						"好友也将获赠<2>!!", itemData.name_ + "\t" + itemData.GetNumText(data_.opt_[0]) + "\t" + itemData.GetNumText(value1_) );
				flag|=32;
			}
			else if ( type_ == TYPE_MATCH_GIFT ) {
				text1 = string.Empty;
				// Each entry of ary1_ adds one line with its name and count, and a fixed closing
				// word follows.
				for ( int i = 0; i < ary1_.Size(); i++ ) {
					DataPack dat = (DataPack)ary1_.ElementAt(i);
					string num = string.Empty;
					if ( dat.type_ == DataPack.TYPE_ITEM ) {
						num = dat.Get<data.ItemData>().GetNumText( dat.opt_[0] );
					}
					else {
						num = LT("<0>个", Comma(dat.opt_[0]));
					}
					text1 += LT("<co=3c64c8><0></co> <co=3c64c8><1></co>", dat.GetName() + "\t" + num );
					text1 += "\n";
				}
				text1 += "入手!!";
				flag|=32;
			}
			else if ( type_ == TYPE_RANKUP ) {
				if ( mode_ == 0 ) {
					text1 = LT("队伍的等级提升了!!");
					// Mode 0 also draws a level readout: value1_, then three arrow segments at x
					// 120, 128 and 136, then value2_.
					TextLayout.Draw( g, text1, 28, base_y+90, 182, 44, Graphics.GetColorOfRGB( 37, 35, 54 ), 4, 2 );
					int iy = base_y + 90 + 24;
					apdat_.resCom_.DrawSeb( g, 60, iy, 163 );
					apdat_.DrawNumImage( g, 90, value1_, 110, iy-1, 0, 4 );
					//->
					for ( int i = 0; i < 3; i++ ) {
						apdat_.resCom_.DrawSeb( g, 120+i*8, iy+4, 17, 1 );
					}
					apdat_.DrawNumImage( g, 90, value2_, 152, iy-1, 0, 0 );
				}
				else {
					data.ItemData itemData = apdat_.itemData_[3];
					text1 = LT( "<0>赠送了" + "\n" + 
								"<co=3c64c8><1></co> <co=3c64c8><2></co>" + "!!", apdat_.characters_[apdat_.charaNationalStaff_].GetOrganization() + "\t" + itemData.name_ + "\t" + itemData.GetNumText(value3_) );
					flag|=32;
				}
			}
			else if ( type_ == TYPE_MATCHRACE_RESULT ) {
				if ( value1_ == 0 ) {
					text1 = LT("输给了\n<co=3c64c8><0></co>…", onlineTeam_.name_ );
				}
				else {
					text1 = LT("战胜了\n<co=3c64c8><0></co>!!", onlineTeam_.name_ );
				}
				// A non-negative value2_ uses number sprite 24, and a negative one uses sprite 25
				// with the absolute value.
				apdat_.resCom_.DrawSebAnchor( g, 117, tx+35-1, 135, 4 );
				if ( value2_ >= 0 ) {
					apdat_.DrawNumImage( g, 24, ";", value2_, string.Empty, 120, tx+35, 0f, 0 );
				}
				else {
					apdat_.DrawNumImage( g, 25, ";", System.Math.Abs(value2_), string.Empty, 120, tx+35, 0f, 0 );
				}
			}
			else if ( type_ == TYPE_RIVALRACE_RESULT ) {
				if ( value1_ == 0 ) {
					text1 = LT("输给了\n<co=3c64c8><0></co>…", chara_.name_ );
				}
				else {
					text1 = LT("战胜了\n<co=3c64c8><0></co>!!", chara_.name_ );
				}
				flag|=32;
			}
			else if ( type_ == TYPE_OWNER_SKILL ) {
				text1 = text_;
				flag|=32;
			}
			// text1 stays null for any type not handled above, and then no message is drawn.
			if ( text1 != null ) {
				TextLayout.Draw( g, text1, 28, tx, 182, ax, Graphics.GetColorOfRGB( 37, 35, 54 ), 4, flag );
			}

			Font.PopLocalizeSetting();
			g.ClearClip();
			
			
			//アイコン
			if ( type_ == TYPE_OWNER_SKILL ) {
				// The continue icon appears when switch1_ is set for the owner-skill type, and
				// from frame_ 17 for the others, which is the first frame whose strip height (51)
				// reaches the clamp.
				if ( switch1_ ) {
					apdat_.resCom_.seb[4].Draw( g, 203, base_y + 145, apdat_.resCom_.img, -1 );
				}
			}
			else if ( frame_ >= 17 ) {
				apdat_.resCom_.seb[4].Draw( g, 203, base_y + 145, apdat_.resCom_.img, -1 );
			}
			
			// The touch is registered again on every drawn frame.
			surface.GameView.AddTouch( 2 );
		}
#endregion

	}
}
