using System;
using kairo.unity.io;
using kairo.unity.ui;
using game;

namespace form
{
	public class RankForm : MyFormBase
	{
		public RankForm( ) : base(4)
		{
		}
		
		public override string ToString()
		{
			return "RankForm:" + state_;
		}

		public override bool Init()
		{
			base.Init();
			noCar_ = false;
			InitMyCar(null);
			resEvent_ = new kairo.unity.ui.ResourceManager("img2.inf", "seb2.inf", null, null, null, null, null);
			resEvent_.Load(kairo.unity.io.RecordStore.ReadRecord(1, 3), 3);
			ChangeState(STATE_TOP);
			return true;
		}

		private void InitMyCar( kairo.unity.ui.Graphics g )
		{
			java.util.Vector<java.lang.JInteger> v2 = new java.util.Vector<java.lang.JInteger>();
			
			for( int i = 0; i < apdat_.sysSave_.bins[0].Length; i++ )
			{
				if( apdat_.sysSave_.bins[0][i] <= 0 ) continue;
				if( !apdat_.characters_[i].Check(0x100) )
				{
					data.Character ch = apdat_.characters_[i];
					v2.AddElement(new java.lang.JInteger(i)); 
				}
			}
			
			java.util.Vector<java.lang.JInteger> v3 = new java.util.Vector<java.lang.JInteger>();
			for( int i = 0; i < apdat_.carData_.Length; i++ )
			{
				int[] tc = apdat_.takeCars_[i];
				if( tc[0] != 1 ) continue;
				v3.AddElement(new java.lang.JInteger(i)); 
			}
			
			int ran_car_type = apdat_.sysSave_.ints[8];
			if( 0 < v3.Size() ) ran_car_type = v3.ElementAt(main.Util.Random(v3.Size())).IntValue();
			int ran_driver_type = apdat_.sysSave_.ints[9];
			if( 0 < v2.Size() ) ran_driver_type = v2.ElementAt(main.Util.Random(v2.Size())).IntValue();
			
			
			
			myCar_ = new game.Human(1, ran_car_type);
			myCar_.color_ = apdat_.sysSave_.ints[10];
			myCar_.driver_ = apdat_.characters_[ran_driver_type];
		
			
			
			if( CALL_FORM != 0 )
			{
				myCar_.color_ = apdat_.teamData_[0].color_;
				myCar_.driver_ = apdat_.groups_[0].GetDriver();
				
				if( myCar_.driver_ == null )
				{
					if( ran_driver_type != -1 ) myCar_.driver_ = apdat_.characters_[ran_driver_type];
				}
		    }
			
		}
	

		public override bool Update()
		{
			frame_ = (frame_ + 1) % int.MaxValue;
			if (state_ == STATE_TOP)
			{
				if( canvas_.CheckKeyRepeat(KEY_LEFT) )
				{
					page_ = (page_ - 1 + 2 ) % 2;
				}
				else if( canvas_.CheckKeyRepeat(KEY_RIGHT) )
				{
					page_ = (page_ + 1 ) % 2;
				}
				else if( apdat_.IsPushSoftLabel(3) ) {
					return formMan_.Pop();
				}
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			int mx = 0;
			int my = 13;
			
			mx += (view_.GetGameWidth() - 240) / 2;
			my += (view_.GetGameHeight() - 240) / 2;
			g.SetOrigin(mx, my);
			
			try 
			{
				_draw(g);
			} 
			finally {
				g.SetOrigin(0, 0);
			}
		}
		
		public override int GetTouchValue(int type, int index)
		{
			return 0;
		}

		/// 数に単位を付ける（例 1,200P）
		private static string UNI(string unit, long value)
		{
			return Comma(value) + unit;
		}

		public override void SetTouchValue(int type, int value)
		{
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		private void _draw(Graphics g)
		{
			Font f = g.GetFont(null);
			long score = apdat_.GetNetHighScore();
			long grade = apdat_.GetHighScore();
			
			if( page_ == 1 ) {
				score = apdat_.GettMoneyNetHighScore();
				grade = apdat_.GetMoneyHighScore();
			}
			
			if (state_ == STATE_TOP)
			{
				apdat_.DrawWindow(g, 200, 170, 0, "最高分" + " " + (page_+1) +"/"+2, 0, 0);

				
				surface.GameView.AddTouch(g, 1, (int)(44-frame_%20/5), 42, apdat_.resCom_.seb[5], 3, 16);
				surface.GameView.AddTouch(g, 1, (int)(193+frame_%20/5), 42, apdat_.resCom_.seb[5], 1, 18);

				string s = "最高通关点数";
				
				if( page_ == 1 ) {
					s = LT("恥", 13);
				}

				int oy2 = -9;
				
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(s, 120-f.StringWidthF(s)/2f, (68+oy2));
				
				oy2 = 76;
				resEvent_.DrawSeb( g, 29,  oy2+2, 0);
				resEvent_.DrawSeb( g, 52,  oy2+2+80-2, 2, frame2_);
				resEvent_.DrawSeb( g, 186, oy2+2+80-2, 2, frame2_);
				
				frame2_ = (frame2_ + 1)%resEvent_.seb[2].GetMaxFrame();
				

				
				
				s = apdat_.sysSave_.strs[0+page_];
				if( !s.Equals(main.AppData.defSysSaveS_[0+page_]) )
				{
					game.Human c = myCar_;
					data.CarData carData = c.GetCarData();
					
					int ox = 120 + main.AppData.RoundFloat(c.x_ - myCar_.x_ );
					int oy = 180 + main.AppData.RoundFloat(c.y_) - 20 - 8;
					try{
						if( !noCar_ ) apdat_.DrawCar( g, ox, oy, c, 4, 0 );
					} 
					catch(Exception) {
						InitMyCar(g);
					}
					apdat_.DrawFukidashi(g, 120, oy2+81-30, 0, frame_, 1);
				}
				
				
				oy2 = 72;
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
				g.DrawString(s, 120-f.StringWidthF(s)/2f, (94+oy2));
				
				
				oy2 = 68;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("最高分", 58, (118+oy2));
				s = string.Empty;
				if( page_ == 0 ) {
					s = UNI("P", grade);
				} else if( page_ == 1 ) {
					s = YEN(grade);
				}
				g.SetColor(Graphics.GetColorOfRGB(200, 100, 60));
				g.DrawString( s, 186-f.StringWidth(s), (118+oy2));
			}
		}

		public override bool Resume()
		{
			return true;
		}

		
		
		public override bool Finish()
		{
			if( resEvent_ != null ) {
				resEvent_.Dispose();
			}
			resEvent_ = null;
			return true;
		}
		
		private void ChangeState( int state ) {
			state_ = state;
			SetSoftLabel();
		}
		
		private void SetSoftLabel()
		{
			int[] labels = softLabels_[state_];
			if( labels == null ) { return; }
			int l = labels[0];
			int r = labels[1];
			base.SetSoftLabel( main.AppData.softLabels_[l], main.AppData.softLabels_[r], null, null );
		}

		public static int CALL_FORM = 0;
		private const int STATE_TOP = 0;
		
		private static readonly int[][] softLabels_ = { new int[]{ 0, 3 } };
		
		private const int RESEVENT_BG = 0;
		private const int RESEVENT_CHARA = 1;
		private const int RESEVENT_BOX = 1;
		private const int RESEVENT_MINIHAPPY = 2;
		
		private int frame_;
		private int frame2_;
		private int page_;
		
		public Human myCar_;
		private int state_;
		private ResourceManager resEvent_;
		private bool noCar_;
	}
}
