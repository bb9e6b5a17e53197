/*
 * Draws two SubForm screens. The grand-prix entry screen shows the entry at list1_[page_] with a
 * clipped banner, a swipe box, a star rating, typed description text and a join command. The
 * garage screen serves TYPE_GARAGE, TYPE_RACE_MACHINE, TYPE_REPAIR_CAR and TYPE_MODELCAR_INFO. It
 * first resolves a car: a cached sample for model info, otherwise the garage_ entry. It then draws
 * a header and one page picked by scrollValue_ (spec gauges, detailed stats or a description),
 * followed by a footer that depends on the car's state and then the screen type. Touch areas are
 * registered while drawing, each tagged with an id that input handling checks.
 */
using kairo.unity.surface;
using kairo.unity.ui;
using kairo.unity.util;
using java.lang;
using data;
using game;
using game.factory;
using game.paint;
using main;

namespace form
{
	/// <summary>
	/// SubForm.
	/// </summary>
	public partial class SubForm : MyFormBase, JRunnable
	{
		// TYPE_ENTRY_GRANDPRIX
		void TYPE_ENTRY_GRANDPRIX_Draw( Graphics g )
		{
			// The entry comes from the current page's index in list1_. textLay_ is built only when
			// null, so paging does not rebuild the text while it stays set.
			EntryData ent = apdat_.entryData_[list1_[page_]];
			string qua = ent == null ? null : ent.GetQualification();
			int[] pos = DrawWindow( g, 228, 186, "大奖赛 报名", 4, 6, 21, 0, page_, list1_.Length, 0, 0 );
			if( textLay_ == null )
			{
				textLay_ = new TextLayout( true, true );
				textLay_.SetSize( pos[10] - 6, 36 );
				textLay_.SetFontSize( 9 );
				textLay_.SetLineSpace( 3 );
				textLay_.SetAnchor( 2 );
				textLay_.SetSpeed( 1500 );
				string txt = ent.explain_;
				// The qualification line is appended after a <br> tag only when the entry has one.
				if( qua != null ) { txt += "<br>" + qua; }
				textLay_.SetText( txt );
			}
			
			int y = pos[9] + 10;
			int x, w;
			int HEIGHT;
			y = GetBoxHeaderY( pos[6] );
			y = GetBoxHeaderY( pos[6] );
			y = pos[6] + 14;
			x = pos[9] + 2;
			// py is the banner top and HEIGHT its fixed 91 px height. The two rectangles behind it
			// form a 2 px light outer border and a 1 px dark inner border.
			int py = pos[6] + 2;
			w = pos[10] - 5;
			HEIGHT = 91;
			g.SetColor( 204, 204, 204 );
			g.FillRect( x-2, py-2, w+4, HEIGHT+4 );
			g.SetColor( 153, 153, 153 );
			g.FillRect( x-1, py-1, w+2, HEIGHT+2 );
			
			// Clipping keeps the scaled banner, the dark layer and the swipe box content inside
			// the box.
			g.PushClip( x, py, w, HEIGHT );
			// Sprite frame 1 is used for world entries and frame 0 otherwise. The image is scaled
			// to the box width keeping its aspect ratio: a 200×100 sprite in a 219 px box gets
			// height 109 and is centered, so the clip trims its top and bottom.
			int[] spr = apdat_.resChart_.seb[6].GetSprite( ent.IsWorld() ? 1 : 0, 0 );
			int rw = spr[4];
			int rh = spr[5];
			int rw2 = w;
			int rh2 = rh * w / rw;
			g.DrawScaledImage( apdat_.resChart_.img[spr[1]], x + w / 2 - rw2 / 2, py + HEIGHT / 2 - rh2 / 2, rw2, rh2, spr[2], spr[3], spr[4], spr[5] );
			// A translucent black layer (alpha 96) darkens the banner before the swipe box draws
			// its content from 24 px below the top.
			g.SetColor( 0, 0, 0, 96 );
			g.FillRect( x, py, w, HEIGHT );
			swipeBox_.Draw( g, x, py + 24, w, HEIGHT - 24, GrandprixRender );

			g.PopClip();
			
			// titre
			g.SetColor( 255, 255, 160 );
			main.Util.DrawStringShadow( g, "『" + ent.GetName( false ) + "』", 120, pos[6] + 5, Graphics.GetColorOfRGB( 30, 30, 30 ), 2 );
			
			// etoile
			int num = AppData.ClampMin( (ent.level_ + 1) / 2, 5 );
			// The star count is (level_+1)/2 passed through ClampMin with 5. Each star draws frame
			// 0 and then an overlay: id 2 for stars before the last filled one, id 1 when i*2
			// equals level_-1. Level 5 gives three stars as 2, 2, 1; level 4 gives two stars, both
			// 2.
			int w1 = 8;
			g.PushMatrix( Matrix.ScaleTemporary( 0.5f, 0.5f, 0, 0 ) );
			for( int i = 0;	i < num; ++i )
			{
				int x1 = 120 - num * w1 / 2 + i * w1;
				int y1 = pos[6] + 17;
				int id = 0;
				if( i * 2 == ent.level_ - 1 ) { id = 1; }
				else if( i * 2 < ent.level_ - 1 ) { id = 2; }
				apdat_.resGame_.DrawSebAnchor( g, x1, y1, 22, 0, 2 );
				apdat_.resGame_.DrawSebAnchor( g, x1, y1, 22, id, 2 );
			}
			g.PopMatrix();
			
			// info
			y = py + HEIGHT + 5;
			apdat_.DrawBox( g, pos[9], y, pos[7], pos[8] );
			// Frame() is called on every draw to advance the typed text.
			textLay_.Draw( g, pos[9] + 3, y + 5 );
			textLay_.Frame();
			
			// new
			if( ent.new_ )
			{
				apdat_.resCom_.DrawSeb( g, pos[9], pos[6]-1, 16 );
				// This is incremented on every draw while the entry is flagged new, so it counts
				// rendered frames.
				list2_[ent.id_]++;
			}
			
			
			// commande
			y = GetBoxFooterY( pos[8] );
			g.SetColor( 0, 0, 0 );
			// The join command is registered as touch id 2 with its drawn rectangle.
			int[] rect = DrawCommand( g, "参加大奖赛", 120, y, 2, true, 10, true );
			surface.GameView.AddTouch( g, 2, rect[0], rect[1], rect[2], rect[3] );
		}
		
		// TYPE_GARAGE
		void TYPE_GARAGE_Draw( Graphics g )
		{
			string title = string.Empty;
			if( type_ == TYPE_GARAGE )
			{
				title = "车库";
			}
			else if( type_ == TYPE_RACE_MACHINE )
			{
				title = "出场的赛车";
			}
			else if( type_ == TYPE_REPAIR_CAR )
			{
				title = "修理的赛车";
			}
			else if( type_ == TYPE_MODELCAR_INFO )
			{
				title = "车种情报";
			}
			
			// Model-car info is a read-only mode. The window is 35 px shorter, and several widgets
			// below switch to plain or hidden forms.
			bool DevelopMode = type_ == TYPE_MODELCAR_INFO;
			
			int height = 214;
			int y = 43;
			if( DevelopMode ) { height -= 35; y -= 35; }
			int[] pos = DrawWindow( g, 230, height, title, 8, 24, y, 4, page_, list1_.Length, 0, 0 );
			
			int x = pos[9] + 10;
			y = GetBoxHeaderY( pos[6] );
			Car car = null;
			if( type_ == TYPE_MODELCAR_INFO )
			{
				// A sample car is cached in car_ and rebuilt only when the shown base id changes.
				if( car_ == null || car_.base_ != list1_[page_] )
				{
					car_ = new Car( 0, -1, list1_[page_], -1 );
					car_.sample_ = true;
				}
				car = car_;
			}
			else
			{
				// All other types show the player's own car at the page's garage index.
				car = apdat_.garage_[list1_[page_]];
			}
			
			// en-tete
			y = GetBoxHeaderY( pos[6] );
			if( car.lock_ )
			{
				apdat_.DrawLock( g, pos[9] + 5 - 11, y + 1, 0 );
			}
			g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
			g.DrawString( car.GetBodyStyle().name_, pos[9] + 5, y );
			g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
			if( car != null )
			{
				int selWidth = 74;
				int tw = 120 - selWidth / 2;
				if( DevelopMode ) { g.DrawText( car.GetData().name_, tw, y, selWidth, 0 ); }
				else
				{
					// Outside model-car info the name is a select control (touch id 3, PLUS key).
					// Rarity, level and rank follow, placed leftward from pos[7].
					int[] r = DrawSelect( g, car.name_, tw, y, selWidth, 2, true, false );
					surface.GameView.AddTouch( g, 3, r[0], r[1], r[2], r[3], 0, TouchOption.Create( 2048 ).Keys( Key.PLUS ) );
					apdat_.DrawSebLevel( g, pos[7] - 15 - 20, y + 1, car.GetRare(), 4 );
					apdat_.DrawLevel( g, pos[7] - 15, y + 1, car, -1, 4 );
					apdat_.resCom_.DrawSebAnchor( g, pos[7], y + 1, 34, car.GetRank(), 4 );
				}
			}
			
			// speck
			int scroll = scrollValue_;
			if( car == null ) { scroll = 0; }
			// Pages 0 and 1 share this stats layout; any other scrollValue_ falls through to the
			// description page.
			if( scrollValue_ == 0 || scrollValue_ == 1 )
			{
				y = pos[6] + 14;
			
				g.PushFont( 10 );
				// Rows start at y1 and step 15 px. Labels begin at x1, values at x2, and gauges
				// run from posx to 10 px inside the right edge.
				int y1 = pos[6] + 9;
				int y2 = y1 + 3 + 45 + 1,
					x1 = pos[9] + 77,
					x2 = x1 + 55, x3;
				int py1 = y1,
					posx = x2 + 5;
				if( scrollValue_ == 0 )
				{
					// Page 0 lists five specs, each with a number and a gauge; the number is drawn
					// at 0.83 scale.
					int[] spe = {1,2,3,18,19};
					for( int i = 0; i < spe.Length; ++i )
					{
						int s = spe[i];
						g.SetColor( 60, 100, 200 );
						g.DrawString( CarData.SPECKNAMES[s], x1, py1 );
						if( car != null )
						{
							int speck = car.GetSpeck( s, true, true );
							int x4 = posx;
							int gaugeWidth = pos[7] - 10 - x4;
							g.PushMatrix( Matrix.ScaleTemporary( 0.83f, 0.83f, 0, 0 ) );
							apdat_.DrawNumImage( g, 23, speck, x2, py1 + 1, 0, 4 );
							g.PopMatrix();
							apdat_.DrawCarGauge( g, x4, py1, gaugeWidth, s, speck, 0 );
						}
						
						py1 += 15;
					}
					g.SetColor( 60, 100, 200 );
					g.DrawString( "抓地性", x1, py1 );
					for( int i = 0; i < CarData.ROADSPECKS.Length; ++i )
					{
						int s = CarData.ROADSPECKS[i];
						int w1 = 14;
						int w2 = w1 + 2;
						// Road icons are right-aligned, 16 px apart, with the last one ending 10
						// px inside pos[7]. With three specs, icon 2 starts at pos[7]-24.
						x3 = pos[7] - 10 - w1 - (CarData.ROADSPECKS.Length - 1) * w2 + i * w2;
						int speed = 100;
						if( car != null ) speed = car.GetSpeck( s, true, true );
						// A value of exactly 100 is treated as neutral: the icon is dimmed and no
						// rank badge is drawn.
						if( speed == 100 ) { g.PushRenderMode( 1, 64, 191 ); }
						g.PushMatrix( Matrix.ScaleTemporary( w1 / 14f, w1 / 14f, 0, 0 ) );
						apdat_.resCom_.DrawSeb( g, x3, py1 - 1, 131, i );
						g.PopMatrix();
						if( speed == 100 ) { g.PopRenderMode(); }
						if( car != null && speed != 100 )
						{
							int rk = apdat_.GetCompatiRank( speed );
							g.PushMatrix( Matrix.ScaleTemporary( 0.5f, 0.5f, 0, 0 ) );
							apdat_.resCom_.DrawSebAnchor( g, x3 + w1, py1 - 1, TYPE_MACINE_MENU, rk, 4 );
							g.PopMatrix();
						}
					}
				}
				else if( scrollValue_ == 1 )
				{
					// Page 1 fills two columns of six rows: i/6 picks the column and i%6 the row.
					// Negative ids are pseudo-rows with fixed labels instead of CarData names.
					int[] spe = {
						22, 23, 24, 25, -4, -3, -5,
						-2, -1, 6, 7, 26
					};
					for( int i = 0; i < spe.Length; ++i )
					{
						int s = spe[i];
						
						if( s == -9 ) { continue; }
					
						bool canUpdate = s >= 0 && BitUtil.Check( CarData.SPECKPARAMS[s][4], 8 );
					
						int w2 = i / 6;
						int h1 = i % 6;
						int x4 = x1;
						int x5 = pos[7] - 10;
						// Column 0 values end at x2-9. Column 1 labels start at posx-3 and its
						// values sit 10 px inside the right edge.
						if( w2 == 0 ) { x5 = x2 - 9; }
						else { x4 = posx - 3; }
						py1 = y1 + h1 * 15;
						string txt = string.Empty;
						if( s == -1 )
						{
							txt = "特性";
						}
						else if( s == -2 )
						{
							txt = "风格";
						}
						else if( s == -3 )
						{
							txt = "改良";
						}
						else if( s == -4 )
						{
							txt = "KERS";
						}
						else if( s == -5 )
						{
							txt = "等级";
						}
						else
						{
							txt = CarData.SPECKNAMES2[s];
						}
						g.SetColor( 60, 100, 200 );
						g.DrawString( txt, x4, py1 );
						if( car == null ) { continue; }
						g.SetColor( 30, 30, 30 );
						txt = string.Empty;
						if( s == -1 )
						{
							txt = car.GetFeature().name_;
						}
						else if( s == -2 )
						{
							txt = car.GetBodyStyle().name_;
						}
						else if( s == -3 )
						{
							CarData cd = car.GetData();
							txt = "" + (cd.GetTuneRatio()) + "%";
						}
						else if( s == -4 )
						{
							// KERS is shown as a percentage of capacity, so kers_ 30 of 120 reads
							// 25%.
							txt = "" + (car.kers_ * 100 / car.GetKersCapacity()) + "%";
						}
						else if( s == -5 )
						{
							// The grade is drawn as graphics, so the row ends here.
							apdat_.DrawGrade( g, x5, py1 - 1, car.GetData(), car.grade_, 4 );
							continue;
						}
						else
						{
							int speed = car.GetSpeck2( s, true, true );
							
							// When bit 4 of the spec's parameter flags is set, values above 100
							// are drawn blue and values below 100 red.
							if( BitUtil.Check( CarData.SPECKPARAMS[s][4], 4 ) )
							{
								if( speed > 100 ) { g.SetColor( 0, 0, 255 ); }
								if( speed < 100 ) { g.SetColor( 255, 0, 0 ); }
							}
						
							string unit = CarData.GetSpeckUnit( s );
							// When there is a unit, it is drawn at x5-10 and the value is anchored
							// 4 px to its left.
							if( unit.Length > 0 )
							{
								g.DrawString( unit, x5-10, py1 );
								g.DrawString( CarData.GetSpeckText( s, speed, false, false ), x5-10-4, py1, 4 );
								continue;
							}
							else
							{
								txt = CarData.GetSpeckText( s, speed, false, true );
							}
						}
						g.DrawString( txt, x5, py1, 4 );
					}
				}
			
				// grades
				py1 = y1 + 60;
				// Rows from y1+60, the fifth row slot, show durability and fuel or potential on
				// page 0, and nitro and repair time on page 1.
				if( scrollValue_ == 0 )
				{
					g.SetColor( 60, 100, 200 );
					g.DrawString( "耐久", pos[9] + 7, py1 );
					if( car != null )
					{
						int durability = car.durability_;
						// A car in state 5, labelled 废车 further down, shows zero durability.
						if( car.state_ == 5 ) { durability = 0; }
						g.SetColor( 30, 30, 30 );
						if( DevelopMode )
						{
							g.DrawString(car.GetSpeck(0, true, true), x1 - 10, py1, 4 );
						}
						else
						{
							g.DrawString( durability + "/" + Format( car.GetSpeck( 0, true, true ), 2 ), x1 - 10, py1, 4 );
						}
					}
					py1 += 15;
					if( type_ == TYPE_RACE_MACHINE )
					{
                        ItemData item = apdat_.itemData_[3];
                        g.PushMatrix( Matrix.ScaleTemporary( 0.86f, 0.86f, 0, 0 ) );
                        apdat_.DrawIcon( g, pos[9] + 7, py1 - 2, item, false );
                        g.PopMatrix();
						// The fuel cost for the pending entry comes from entry_ with arg1_.
						int fuel = entry_.GetFuelCost( arg1_, car );
						apdat_.DrawNumFuel( g, fuel, x1 - 10, py1, 4 );
					}
					else
					{
						g.SetColor( 60, 100, 200 );
						g.DrawString( "潜力", pos[9] + 7, py1 );
						// Potential averages speck_ 1, speck_ 2, and half of speck_ 3 boosted by
						// speck_ 18 percent. For example, 60, 80, 100 and 20 give
						// (60+80+(100+20)/2)/3 = 66.
						int val = (car.speck_[1] + car.speck_[2] + (car.speck_[3] + car.speck_[3] * car.speck_[18] / 100) / 2) / 3;
						g.SetColor( 30, 30, 30 );
						g.DrawString(val, x1 - 10, py1, 4 );
					}
				}
				else
				{
					g.SetColor( 60, 100, 200 );
					g.DrawString( "硝化", pos[9] + 7, py1 );
					if( car != null )
					{
						g.SetColor( 30, 30, 30 );
						if( DevelopMode )
						{
							g.DrawString( Comma( car.GetNitroMax() ), x1 - 10, py1, 4 );
						}
						else
						{
							g.DrawString( "" + (car.nitro_ * 100 / car.GetNitroMax()) + "%", x1 - 10, py1, 4 );
						}
					}
					py1 += 15;
					g.SetColor( 60, 100, 200 );
					g.DrawString( "修理", pos[9] + 7, py1 );
					if( car != null )
					{
						int durability = car.GetSpeck( 0, true, true ) - car.durability_; // 回復量
						// The repair time is the shortest over all groups. If a group already
						// holds this car as car_ or repair_, that group's time is used and the
						// scan stops. If nothing is missing, time stays long.MaxValue and dashes
						// are drawn.
						long time = long.MaxValue;
						if( durability > 0 )
						{
							for( int i = 0; i < apdat_.groups_.Length; ++i )
							{
								Group g_ = apdat_.groups_[i];
								long t = g_.GetRepairTime( car, durability );
								if( time > t ) time = t;
								if( g_.car_ == car || g_.repair_ == car )
								{
									time = t; break;
								}
							}
						}
						if( time == long.MaxValue || DevelopMode )
						{
							g.SetColor( 128, 128, 128 );
							g.DrawString( "------", x1 - 10, py1, 4 );
						}
						else
						{
							g.SetColor( 30, 30, 30 );
							g.DrawString( AppData.GetTimeTextUnit( time, true, 1, false, ' ' ), x1 - 10, py1, 4 );
						}
					}
				}
				// parties
				if( car != null )
				{
					int charaIndex = -1;
					if( car.id_ == apdat_.save_.ints[30] ) { charaIndex = apdat_.save_.ints[29]; }
					else if( car.id_ == apdat_.save_.ints[32] ) { charaIndex = apdat_.save_.ints[31]; }
					if( charaIndex != -1 && apdat_.characters_[charaIndex].GetTeamId() != 0 ) { charaIndex = -1; }
				
					// The car and durability pie are centered between the window's left edge and
					// x1.
					int ox = pos[9] + (x1 - pos[9]) / 2 - 3,
						oy = y + 38 + 6 - 20 + 14;
					int skin = 4;
					
					// durability pie
					if( !DevelopMode && !car.IsDevelop() )
					{
						apdat_.DrawDuraCircle( g, ox, oy, car.state_ == 5 ? 0 : car.durability_, car.GetSpeck( 0, true, true ), 1f );
					}
					
					// car
					apdat_.DrawCar( g, ox, oy, new game.paint.PaintCar( car, skin, 0, 0, 0 ).SetLoop( loopCounter_ ), 0, -1 );
					
					if( !DevelopMode )
					{
						// nitro
						int xx = pos[9] + 6;
						DrawNitroButton( g, xx+1, pos[6]+5 + 1, car );
						
						// KERS
						if( apdat_.Check( 1048576 ) )
						{
							// KERS is drawn only when apdat_.Check passes for its flag.
							apdat_.DrawCarKers( g, x1-20, pos[6]+11 - 4, car, car.kers_, 0f, 0, 0.5f, 0 );
						}
						
						// trash
						if( car.state_ == 5 )
						{
							g.PushFont( 8 );
							string text = "废车";
							int ty = y1;
							int len = g.StringWidth( text );
							int tx = x1-10-len;
							g.SetColor( 255, 0, 0 );
							g.DrawRect2( tx-1.5f, ty-1.5f, len+3, 11 );
							g.SetColor( 255, 0, 0 );
							g.DrawString( text, tx, ty );
							g.PopFont();
						}
					}
					
					// entry estimation
					if( type_ == TYPE_RACE_MACHINE )
					{
						// The estimate shows while touch 1 is held or while nothing is touched.
						if( view_.CheckTouch( 1 ) || !view_.IsTouch() )
						{
							DrawEntryEstimate( g, ox, oy-25, entry_, team_, group_, car, true, true );
						}
					}
				}
				
				// upgrade buttons
				int com = 8,
					parw = 32 * TYPE_PAINT / 100,
					marg = parw + 1,
					rowWidth = parw + (marg) * (com - 1);
				// Eight slots of size parw (32 px scaled by TYPE_PAINT percent) are spaced parw+1
				// apart, centered in the window, and sit 6 px above pos[8].
				int slotX, slotY,
					rowX = pos[9] + pos[10] / 2 - rowWidth / 2 - 1,
					rowY = pos[8] - 6 - parw;
				if( car != null )
				{
					int[] cate = car.GetEquipCategory();
					int qk = 0;
					// Parts of scrapped or developing cars are drawn dimmed, and those cars get no
					// build markers.
					bool usable = car.state_ != 5 && !car.IsDevelop();
					for( int i = 0; i < com; ++i )
					{
						slotX = rowX + i * marg;
						slotY = rowY;
						// Slots past GetPartsMax draw a fixed placeholder and get no touch area.
						bool cancom = i < car.GetPartsMax(); // placement fixe de parties
						if( cancom )
						{
							if( !usable ) { g.PushBlendMode( 3, 0 ); }
							apdat_.DrawIcon( g, slotX, slotY, car.parts_[i], true, false, TYPE_PAINT );
							if( car.parts_[i] != null && car.parts_[i].HasLevel() )
							{
								float zoom = TYPE_PAINT / 50.0f;
								g.PushMatrix( Matrix.Scale( 0.67f, 0.67f, 0, 0 ) );
								apdat_.DrawSebIconLevel( g, slotX, slotY + 16 * zoom - 6 - 1, car.parts_[i].GetRare(), 0 );
								apdat_.DrawNumImage( g, TYPE_EQUIP_PARTS, car.parts_[i].level_, slotX + 7, slotY + 16 * zoom - 6, 0, 0 );
								g.PopMatrix();
							}
							if( !usable ) { g.PopBlendMode(); }
						}
						else
						{
							g.PushMatrix( Matrix.ScaleTemporary( TYPE_PAINT / 100.0f, TYPE_PAINT / 100.0f, 0, 0 ) );
							apdat_.resCom_.DrawSeb( g, slotX, slotY, 69, 2 );
							g.PopMatrix();
						}
						if( !cancom || DevelopMode ) { continue; }
						// An empty slot with a category shows that category's icon; categories 1,
						// 2 and 0 map to frames 0, 2 and 1.
						if( cate[i] != -1 && car.parts_[i] == null )
						{
							int seb = -1;
							if( cate[i] == 1 ) { seb = 0; }
							if( cate[i] == 2 ) { seb = 2; }
							if( cate[i] == 0 ) { seb = 1; }
							apdat_.resGame_.DrawSeb( g, slotX, slotY, 87, seb );
						}
						if( car.parts_[i] == null && usable )
						{
							bool canSeb = car.IsPartsChangePossible( i );
							if( canSeb )
							{
								// The build marker bobs by one pixel every 20 frames. Only the
								// first changeable slot gets the touch guide, which qk tracks.
								apdat_.resGame_.DrawSeb( g, slotX+1, slotY + 21 + (loopCounter_ / 20) % 2, TYPE_BUILD );
								if( qk == 0 && apdat_.IsTouchGuideVisible( 16 ) )
								{
									apdat_.DrawTouchGuide( g, slotX + parw / 2, slotY+5, 2 );
								}
								qk++;
							}
						}
						// Slot touches carry 0x150000 ORed with the slot index and also respond to
						// SELECT.
						if( usable || car.parts_[i] != null )
						{
							surface.GameView.AddTouch( g, 3, slotX, slotY, parw, parw, 0x150000 | i, 
								TouchOption.Create( 2048 ).Keys( Key.SELECT ) );
						}
					}
				}
				
				// effect race machine
				if( type_ == TYPE_RACE_MACHINE )
				{
					// The not-qualified warning blinks: shown for 20 frames, then hidden for 20.
					if( !entry_.CheckQualification( car ) && frame_ / 20 % 2 == 0 )
					{
						Balloon bal = new Balloon( "并未满足出场资格。", Graphics.GetColorOfRGB( 255, 0, 0 ) );
						bal.SetTail( false );
						bal.Draw( g, 120, pos[6] + 16 );
					}
				}
				
				g.PopFont();
			}
			else
			{
				// The description page lists the model name, body style, explanation and feature
				// skill. It draws the car with the driver of the first group that has one, or a
				// default PaintChara if none does.
				int top = pos[6] + 9 + 3;
				CarData cd;
				cd = car.GetData();
				int left = pos[9] + 7;
				int wi =  pos[7] - 3 - left;
				g.PushFont( 10 );
				int hi = 12;
				y = top;
				g.SetColor( 60, 100, 200 );
				g.DrawString( "车种      : " + cd.name_, left, y ); y += hi;
				g.DrawString( "车身风格 : " + cd.GetBodyStyle().name_, left, y ); y += hi*2-3;
				TextLayout.Draw( g, cd.GetExplain(), left, y, wi, pos[8] - y, Graphics.GetColorOfRGB( 60, 100, 200 ), 3, hi+5 );
				
				game.paint.PaintCar pcar = new game.paint.PaintCar( car, 4, 0, 0, 0 );
				PaintChara pchar = new PaintChara();
				foreach( Group g_ in apdat_.groups_ )
				{
					int id = g_.GetDriverId();
					if( id == -1 ) { continue; }
					pchar = new PaintChara( apdat_.characters_[id], -1, -1, 0, -1 );
					break;
				}
				int carX = pos[9] + 140;
				apdat_.DrawCar( g, carX, top + 10 * 2, pcar.SetLoop( loopCounter_ ), pchar, 0, -1 );
				
				SkillData skill = apdat_.skillData_[car.GetData().feature_];
				y = y + hi * 5-2;
				g.DrawString( "特性 : " + skill.name_, left, y ); y += hi;
				TextLayout.Draw( g, TextLayout.RemovePositionTag( skill.explain_ ), left, y, wi, pos[8] - y, Graphics.GetColorOfRGB( 60, 100, 200 ), 3, hi+5 );
				g.PopFont();
			}
			
			if( type_ == TYPE_GARAGE || type_ == TYPE_MODELCAR_INFO )
			{
				// Only the garage and model-car info screens show the page scroller, with id base
				// 131072.
				if( car != null ) DrawScroll( g, pos, 3, 1, 0, scrollValue_, 131072 );
			}
			
			// pie de page
			y = GetBoxFooterY( pos[8] );
			g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
			
			// The footer checks car state before screen type. A developing car shows mecTime_ as a
			// percentage of mecMaxTime_.
			if( car.IsDevelop() )
			{
				int ptr = apdat_.GetCarGroup( car );
				int progress = apdat_.groups_[ptr].mecTime_ * 100 / apdat_.groups_[ptr].mecMaxTime_;
				g.DrawString( LT( "进度 {0}%", progress ), 120, y+10, 2 );
			}
			else if( car.state_ == 4 || car.state_ == 6 )
			{
				// States 4 and 6 are analysis and evolution work. Progress is mecProgress_ over
				// that state's maximum, so 30 of 120 gives 25%, and medal is the cost of skipping
				// the remaining time.
				int ptr = apdat_.GetWorkCarGroup( car );
				long progMax = 0;
				int medal = 0;
				if( car.state_ == 4 )
				{
					progMax = car.GetAnalysisProgressMax();
					medal = TimeManager.GetSkipTimeMedal( apdat_.groups_[ptr].GetAnalysisTime( car, car.GetAnalysisProgressMax() - apdat_.groups_[ptr].mecProgress_ ) );
				}
				else if( car.state_ == 6 )
				{
					progMax = car.GetEvolutionTime();
					medal = TimeManager.GetSkipTimeMedal( apdat_.groups_[ptr].GetEvolutionTime( new DataPack( car ), apdat_.groups_[ptr].mecProgress_ ) );
				}
				int progress = (int)(((float)apdat_.groups_[ptr].mecProgress_) * 100 / progMax);
				// The character alternates between two frames every 8 ticks.
				apdat_.DrawChara( g, 125, y+35, 14, 4+loopCounter_/8%2, 
					apdat_.characters_[apdat_.groups_[ptr].GetMainTalkChara()],
					0, -1 );
				if( car.state_ == 4 )
				{
					Balloon bal = new Balloon( LT( "分析解明部件属性...{0}%", progress ), -15972869 );
					bal.Draw( g, 120, y+12 );
				}
				else if( car.state_ == 6 )
				{
					Balloon bal = new Balloon( LT( "进化中...{0}%", progress ), -15972869 );
					bal.Draw( g, 120, y+12 );
				}
				y += 20;
				for( int i = 0; i < 2; ++i )
				{
					// Two commands split the area evenly: finish for medals, and stop. Both are
					// tagged 0xE0000 with their index, and value3_ marks the selected one.
					int[] r = apdat_.GetEvenlyDivisionArea( pos[9] + 10, pos[7] - 10, 10, i, 2, true );
					if( i == 0 )
					{
						int[] rect = DrawCommandMedal( g, r[2], y, medal, "完毕", 1, 2, value3_ == i );
						surface.GameView.AddTouch( g, 2, rect[0], rect[1], rect[2], rect[3], 0xE0000 | i );
					}
					else
					{
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						int[] rect = DrawCommand( g, "中止", r[0] + (r[1] - r[0])/2, y, 2, value3_ == i, 5, value3_ == i );
						surface.GameView.AddTouch( g, 2, rect[0], rect[1], rect[2], rect[3], 0xE0000 | i );
					}
				}
			}
			else if( type_ == TYPE_GARAGE )
			{
				// The garage and race-machine screens draw their command strip through the swipe
				// box below pos[8].
				y = pos[8];
				swipeBox_.Draw( g, pos[3], y, pos[4], pos[2]-y-1, GarageCommandRender );
			}
			else if( type_ == TYPE_RACE_MACHINE )
			{
				y = pos[8];
				swipeBox_.Draw( g, pos[3], y, pos[4], pos[2]-y-1, GarageCommandRender );
			}
			else if( type_ == TYPE_REPAIR_CAR )
			{
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				int[] rect = DrawCommand( g, "修理", 120, y, 2, true, 10, true );
				surface.GameView.AddTouch( g, 2, rect[0], rect[1], rect[2], rect[3] );
			}
		}
	}
}
