/*
 * Draws the shop windows (car, item, lottery and pawn) in one routine with an immediate-mode
 * Graphics, choosing the title and background by type_. Before the visible rows are drawn, one
 * pass over the whole list finds the widest price or medal number, so currency icons line up. Each
 * visible row registers a touch area, draws its entry by DataPack type, and chooses one price
 * display: billing store price, lock, price, medal or money. It then shows details of the selected
 * entry, and for the lottery shop adds two buttons and a connecting indicator while thState_ is
 * active. Drawing a row sets read_ flags, except in the pawn shop.
 */
using System;
using System.Collections.Generic;

using game;
using game.ui;
using game.map;
using main;
using system;
using data;
using surface;

using kairo.common.cfg;
using kairo.unity;
using kairo.unity.ui;
using kairo.unity.util;
using kairo.unity.surface;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		// 車屋.
		private void TYPE_CAR_SHOP_Draw(Graphics g)
		{
			string title = string.Empty;
			if(type_==form.SubForm.TYPE_CAR_SHOP)
			{
				title = "车店";
			}
			else if(type_==form.SubForm.TYPE_ITEM_SHOP)
			{
				title = "道具商店";
			}
			else if(type_==form.SubForm.TYPE_TREASURE_SHOP)
			{
				title = "彩票店";
			}
			else if(type_==form.SubForm.TYPE_PAWN_SHOP)
			{
				title = "购买";
			}

			int top = 209;

			// When arg1_ is set the window moves up 20 px for each unused row: scrollMax_ 8 with 5
			// entries gives top = 209 - 60 = 149.
			if(arg1_!=0){
				top-= (scrollMax_-dataTable_[0].List.Count)*20;
			}

			// The lottery shop switches the window title style to 1 for this DrawWindow call only
			// and then back to 0.
			if(type_==form.SubForm.TYPE_TREASURE_SHOP){
				apdat_.SetWindowTitle(1);
			}
			int[]pos = DrawWindow(
				g, 
				218, 
				top, title, 8, 24, 21, 4);
			if(type_==form.SubForm.TYPE_TREASURE_SHOP){
				apdat_.SetWindowTitle(0);
			}

			int page = dataTable_[page_].Id;
			List<DataPack> commList = dataTable_[page_].List;
			
			// The pawn shop shows no NEW marks and never sets read_ flags.
			bool showNew = type_!=TYPE_PAWN_SHOP;

			int drawY = pos[ 9] + 10;
			int dy = GetBoxHeaderY( pos[6]);

			g.PushImageClip( pos[3] - 1, pos[0] + 1, pos[4] + 2, pos[6] - pos[0] - 1);
			apdat_.resCom_ . DrawSeb( g, pos[3] - 1, pos[0] + 1, 111, type_ == TYPE_TREASURE_SHOP ? 1 : 0);
			g.PopImageClip ();

			
			g.PushClip( pos[3] - 1, pos[0] + 1, pos[4] + 2, pos[6] - pos[0] - 1);
			
			swipeBox_.Draw(g, pos[3], pos[0], pos[4], pos[6]-pos[0], null);
			g.PopClip();

			DrawSwipeScroll(g, pos, swipeBox_);
			
			DrawScroll( g, pos, commList.Count, scrollMax_, 0, 131072);
			
			// Widest digit count over every entry, not only visible ones: prices 500 and 12000
			// give 5, so each price icon sits 5*8+14 = 54 px left of the right edge.
			int figures = 1;
			for(int i=0;i<commList.Count;i++){
				DataPack data = commList[i];
				int medal;
				int price;
				GetPrice(data, out price, out medal);
				if(medal>0 && figures < main.Util.GetNumFigures(medal)){
					figures = main.Util.GetNumFigures(medal);
				}
				if(price>0 && figures < main.Util.GetNumFigures(price)){
					figures = main.Util.GetNumFigures(price);
				}
			}
			dy = pos[6] + 8;
			for( int p = scrollValue_; p < scrollValue_ + scrollMax_; p++)
			{
				if( p >= commList.Count){
					break;
				}
				DataPack comm = commList[p];

				bool isSelect = select_ == p;
     
				int right = pos[7] - 10;

				int fontColor = isSelect ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30,30,30);
	
				int left;

				if(isSelect){
					left = drawY + 20;
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(left - 1, dy - 1, right - left + 2, 14);
				}
				bool click = true;
				if(comm.type_==DataPack.TYPE_ITEM){
					ItemData item = comm.Get<ItemData>();
					// Items with a productId_ get no TouchOption unless Config.PTW is set; the
					// sell-items entry (int 0) gets none either.
					if(item.productId_!=-1 && !Config.PTW){
						click = false;
					}
				}
				if(comm.type_==DataPack.TYPE_INT && comm.Get<int>()==0){
					click = false;
				}
				
				GameView.AddTouch(g, 11, drawY + 20 - 1, dy - 1, right - (drawY + 20) + 2, 14,
				         131072 | p, click ? TouchOption.Create(16) : null);
				
				int medal;
				
				int price;

				bool isLock = false;
				
		    	long money = GetPrice(comm, out price, out medal);
					
		    	system.billing.ui.BillingItem billingItem = null;
		    	
		        g.PushFont( 10);  

				money = GetPrice(comm, out price, out medal);
				bool noNew = false;
				// Entries of TYPE_INT are fixed menu rows: 0 opens selling with a stored/maximum
				// count, 1 opens the user terms.
				if(comm.type_==DataPack.TYPE_INT && comm.Get<int>()==0){
					//持ち物売却.
					apdat_.resGame_.DrawSeb(g, drawY - 4, dy - 1, form.SubForm.TYPE_COMPOSE_EXECUTE);

					g.SetColor(fontColor);
					g.DrawString(LT("出售持有物"), drawY + 20, dy);
					g.DrawString(LT("<0>/<1>个", apdat_.store_.GetTotal()+"\t"+apdat_.store_.GetMax()), pos[7]-10, dy, 4);

				}else if(comm.type_ == DataPack.TYPE_INT && comm.Get<int>()==1){
					apdat_.resCom_.DrawSeb(g, drawY, dy - 1, 8, form.SubForm.TYPE_SPONSOR_PAY);
					
					g.SetColor(fontColor);
					g.DrawString(LT("阅读用户守则"), drawY + 20, dy);

				}else if(comm.type_==DataPack.TYPE_ITEM){
					ItemData item = comm.Get<ItemData>();
					

					if(item.productId_!=-1){
						billingItem = system.billing.MyBilling.GetInstance().GetItem(item.productId_);
					}
					
					// Categories 6, 7 and 15 draw at 0.75 scale with one, two or three icons by
					// data_[0][0]: under 50 one, under 100 two side by side, otherwise three in a
					// triangle. Category 7 packs them closer.
					if (item.category_==6 || item.category_==7 || item.category_==15){
						
						float offset = 3.5f;
						float offsetY = 1.5f;
						
						if(item.category_ == 7){
							offset = 2.5f;
							offsetY = 1.0f;
						}
						
						g.PushMatrix(Matrix.ScaleTemporary(0.75f, 0.75f, 0, 0));
						
						if (item.data_[0][0] < 50){
							apdat_.DrawIcon(g, (float)(drawY+2), (float)dy, item, false);
						}
						else if (item.data_[0][0] < 100){
							apdat_.DrawIcon(g, drawY+2-offset, dy, item, false);
							apdat_.DrawIcon(g, drawY+2+offset, dy, item, false);
						}
						else{
							apdat_.DrawIcon(g, (float)(drawY+2-offset), (float)(dy-offsetY), item, false);
							apdat_.DrawIcon(g, drawY+2+offset, (float)(dy-offsetY), item, false);
							apdat_.DrawIcon(g, (float)(drawY+2), (float)(dy+offsetY), item, false);
						}
						g.PopMatrix();
					}else{
						apdat_.DrawIcon(g, drawY, dy-2, item, false);
					}
					
					g.SetColor(fontColor);
					if(item.category_==3){
						// For category 3 only the text before the first "|" of the billing name is
						// shown, followed by the provision value with a medal sprite.
						string[]nameAry = StringUtil.Split(billingItem.name_, "|");
						g.DrawString(nameAry[0], drawY + 20, dy+1);
						int numDrawX = drawY + 20 + g.StringWidth(nameAry[0]) + apdat_.resCom_.seb[form.SubForm.TYPE_CAR_SHOP].GetBoundingRect()[2]*5;
						system.form.FormUtil.DrawNumMedal(g, numDrawX, dy, billingItem.GetProvisionValue(), 4);
						apdat_.resCom_.DrawSeb(g, numDrawX+1, dy, form.SubForm.TYPE_CAR_SHOP, 10);
					}else if(item.category_==5){
						//タイプが進化の場合.
						medal = apdat_.GetMedalOfPoint(item.execsScript_[0][2]);
						g.DrawString(item.name_, drawY + 20, dy + 1);					
						apdat_.DrawNumImage(g, form.SubForm.TYPE_EVOLUTION_SELECT, item.execsScript_[0][2], drawY + form.SubForm.TYPE_MATCHRACE_REVANGE, dy, 0, 4);
						
					}else if(item.category_==4){
						medal = apdat_.GetMedalOfMoney(item.execsScript_[0][2]);						
						g.DrawString(item.name_, drawY + 20, dy + 1);					
						g.DrawString(YEN(item.execsScript_[0][2]), drawY+TYPE_MATCHRACE_REVANGE, dy + 1, 4);
					}else if(item.category_==6){
						//燃料.
						int num = AppData.ClampMax(item.data_[0][0] * apdat_.GetFuelMax()/100, apdat_.GetFuelMax() - apdat_.GetFuel());
						g.DrawString(item.name_, drawY + 20, dy + 1);
						medal = apdat_.GetMedalOfFuel(num);
						
					}else if(item.category_==7){
						int num = AppData.ClampMax(item.data_[0][0] * apdat_.GetNitroMax()/100, apdat_.GetNitroMax() - apdat_.GetNitro());
						g.DrawString(item.name_, drawY + 20, dy + 1);
						medal = apdat_.GetMedalOfNitro(num);
						
					}else if(item.category_==15){
						//穀物.
						int num = AppData.ClampMax(item.data_[0][0] * apdat_.GetGrainMax()/100, apdat_.GetGrainMax() - apdat_.GetGrain());
						g.DrawString(item.name_, drawY + 20, dy + 1);
						medal = apdat_.GetMedalOfGrain(num);
						
					}else{
						g.DrawString(item.name_, drawY + 20, dy + 1);							
						// The count is shown only when num_ is 0 or more.
						if(comm.num_>=0){
							//個数.
							g.SetColor(fontColor);
							g.DrawString(item.GetNumText(comm.num_), drawY + form.SubForm.TYPE_MATCHRACE_REVANGE, dy + 1, 4);
						}
					}
					
					if(showNew){
						item.read_ = true;
						noNew = item.shopNew_;
					}
					
				}else if(comm.type_==DataPack.TYPE_PARTS){
					Parts part = comm.Get<Parts>();
					
					isLock = part.lock_;
					
					if(type_==TYPE_PAWN_SHOP){
						apdat_.DrawIcon(g, drawY, dy-2, part, true, true, 50);
					}else{
						apdat_.DrawIcon(g, drawY, dy-2, part, true, false, 50);
					}
					g.SetColor(fontColor);
					main.GraphicsExtensions.DrawString(g, new DataPack(part), drawY + 20, dy + 1, 0);
					if(showNew){
						part.read_ = true;
						noNew = part.new_;
					}
				}else if(comm.type_==DataPack.TYPE_KIT){
					// 車キット.
					CarKit carKit = comm.Get<CarKit>();
					
					Car car = carKit.GetCar();
					CarData carData = car.GetData();
					
					isLock = carKit.lock_;
					
					if(type_==TYPE_PAWN_SHOP){
						apdat_.DrawIcon(g, drawY, dy-2, carKit, true);
					}else{
						apdat_.DrawIcon(g, drawY, dy-2, carKit, false);
					}
					g.SetColor(fontColor);
					g.DrawString(carKit.GetName(true), drawY + 20, dy + 1);
					if(showNew){
						carData.read_ = true;
						noNew = carData.shopNew_;
					}
				}
								
				// Outside the pawn shop a parts row shows how many store entries share its
				// modelId_ and grade_.
				if(type_ != TYPE_PAWN_SHOP && comm.type_==DataPack.TYPE_PARTS){
					// 持ち物数.

					// 所持数.
					Parts parts1 = comm.Get<Parts>();
					
					int i=0;
					for(int r=0;r<apdat_.store_.stock_.Count;r++){
						if(apdat_.store_.stock_[r].type_==DataPack.TYPE_PARTS){
							Parts parts2 = apdat_.store_.stock_[r].Get<Parts>();
							if(parts1.modelId_ == parts2.modelId_ && parts1.grade_==parts2.grade_){
								i++;
							}
						}
					}

					g.SetColor(fontColor);

					g.DrawString(Format(i, 2)+"个", drawY + form.SubForm.TYPE_MATCHRACE_REVANGE, dy + 1, 4);
					g.SetColor(60, 100, 200);
					g.DrawString("持有", drawY + form.SubForm.TYPE_MATCHRACE_REVANGE-22, dy + 1, 4);
				}
			
				// Only one price display is drawn, first match winning: billing entry (sold out if
				// GetState is not 0, "…" while its price string is empty), lock, price, medal,
				// then money.
				if(billingItem != null){
					if(billingItem.GetState() != 0){
						g.SetColor(255, 0, 0);
						g.DrawString(KairoText.LT("售罄"), pos[7]-10, dy+1, 4);
					}else{
						g.SetColor(255, 255, 255);
						if(java.lang.StringEx.Length(billingItem.GetPrice()) > 0){
							g.DrawStringBold(billingItem.GetPrice(), pos[7]-10, dy+1, 
							                 Graphics.GetColorOfRGB(29,73,156),
							                 4);
						}else{
							g.DrawStringBold("…", pos[7]-10, dy+1, 
							                 Graphics.GetColorOfRGB(29,73,156),
							                 4);
						}
					}
				}else if(isLock){
					apdat_.DrawLock(g, pos[7]-10, dy+1, 4);
				}else if(price>0){
					g.PushMatrix( Matrix.ScaleTemporary(0.84f,0.84f,0,0));
					apdat_.resCom_.DrawSebAnchor(g, pos[7] - 10 - figures * 8 - 14, dy + 6, form.SubForm.TYPE_RESEARCH_GROUP, 34);
					g.PopMatrix();
					// The digit font changes when price is above save_.ints[21].
					int fontInd = price>apdat_.save_.ints[21] ? form.SubForm.TYPE_REPORT : form.SubForm.TYPE_EVOLUTION_SELECT;
					apdat_.DrawNumImage(g, fontInd, price, pos[7]-10, dy, 0, 4);
				}else if(medal > 0){
					g.PushMatrix( Matrix.ScaleTemporary(0.84f,0.84f,0,0));
					apdat_.resCom_.DrawSebAnchor(g, pos[7] - 10 - figures * 8 -10, dy + 6, form.SubForm.TYPE_WAIRO_GIFT, 34);
					g.PopMatrix();
					apdat_.DrawNumImage(g, form.SubForm.TYPE_CAR_SHOP, medal, pos[7]-10, dy, 0, 4);
				}else if(money>0){
					g.SetColor(fontColor);
					// Money turns red when it cannot be afforded, except in the pawn shop.
					if(type_ != TYPE_PAWN_SHOP && !apdat_.CheckMoney(money)){
						g.SetColor(255, 0, 0);
					}
					g.DrawText(YEN(money), pos[7]-10-form.SubForm.TYPE_EMPROY_GROUP, dy+1, 48, 4);
				}
				
				g.PopFont();

				if(apdat_.CheckWorkEvolution(comm)){
					apdat_.DrawWorkEvolutionMark(g, pos[9] - 8, dy+14, comm, 64);
				}
				
				if(noNew){
					apdat_.DrawNew(g, drawY - 6, dy - 2, 0, 0.67f);
				}
				
				dy += 20;
			}
			
			
			dy = pos[8] - 19;
			
			// The ruled line is drawn for every shop except the lottery shop; the detail area
			// below starts 4 px under it in all of them.
			if(type_ == TYPE_CAR_SHOP ||
			   type_ == TYPE_ITEM_SHOP ||
				type_ == TYPE_PAWN_SHOP)
			{
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine(pos[9] + 2, dy, pos[7] - 3, dy, 1);				
			}
			
			dy+=4;
			
			if(0 <= select_ && select_ < commList.Count)
			{
				if(commList[select_].type_ == DataPack.TYPE_ITEM){
					// アイテム.
					ItemData data = commList[select_].Get<ItemData>();
					DrawItemInfo(g, pos[9] + 5, dy, pos[10] - 10, data);
					g.SetColor(60, 100, 200);
					// Position tags are removed from item descriptions before they are drawn in
					// the footer.
					g.DrawString2(kairo.unity.ui.TextLayout.RemovePositionTag(data.GetExplain()), 120, GetBoxFooterY(pos[8]), 2);
					
				}else if(commList[select_].type_ == DataPack.TYPE_PARTS){
					//パーツ.
					Parts parts = commList[select_].Get<Parts>();
					
					DrawPartsInfo(g, pos[9] + 5, dy, pos[10] - 10, parts, null, false, 10);
					
					g.SetColor(60, 100, 200);
					g.DrawString2(parts.GetExplain(), 120, GetBoxFooterY(pos[8]), 2);
					
				}else if(commList[select_].type_ == DataPack.TYPE_KIT){
					//車キット.
					CarKit carKit = commList[select_].Get<CarKit>();
					
					DrawCarKitInfo(g, pos[9] + 5, dy, pos[10] - 10, carKit, 5);
					
					g.SetColor(60, 100, 200);
					g.DrawString2("使用零件制作新车", 120, GetBoxFooterY(pos[8]), 2);					
				}
			}

			// The lottery shop splits the strip above the list into two boxes: the left is half of
			// pos[4] wide, the right one starts one pixel before the left one ends and runs to
			// pos[1].
			if(type_==TYPE_TREASURE_SHOP){
				int w = pos[4]/2;
				int x = pos[3];
				int h = 24;

				int y = pos[2] + 3;
				int fy = y + 6 + 1;

				g.PushFont(10);
				apdat_.DrawRirekiBox(g, x, y, w);
				g.SetColor(0, 0, 0);
				g.DrawString(LT("<pic=medal>徽章的购买记录"), x+w/2, fy, 2);			
				// The two boxes use touch ids 1310720 and 1310721, mapped to the PLUS and MINUS
				// keys.
				surface.GameView.AddTouch(g, 2, x+3, y + 3, w -6, h -6, 1310720, 
				                          TouchOption.Create(256).Keys(Key.PLUS));

				x += w-1;
				w = pos[1] - x;
				apdat_.DrawRirekiBox(g, x, y, w);
				g.SetColor(60, 60, 0);
				g.DrawString(LT("无法收到请点击这里"), x+w/2, fy, 2);			
				surface.GameView.AddTouch(g, 2, x+3, y + 3, w -6, h -6, 1310721, 
				                          TouchOption.Create(256).Keys(Key.MINUS));

				g.PopFont();
				
				// A connecting indicator is drawn over the shop while thState_ is not
				// THSTATE_NONE.
				if(thState_!=THSTATE_NONE){
					apdat_.DrawConnecting(g, form.SubForm.TYPE_PARTS_INFO, form.SubForm.TYPE_PARTS_INFO);
				}
			}
		}		
		
	}
}
