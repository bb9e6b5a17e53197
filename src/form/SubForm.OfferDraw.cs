/*
 * Draws the detail window for one character, shared by the hire, layoff, member, recontract,
 * designer/wind-tunnel/test-run selection and item-use screens, with `type_` choosing the title,
 * caption and commands. `DrawWindow` returns the layout array `tbl`, and everything after it is
 * placed from that array. The window shows a header, the animated character, cost or remaining
 * days, skills and abilities, a status grid, a caption and the command buttons. In item-use mode
 * it also plays the item animation and result text from `frame3_`, `switch1_` and `qlist1_`. For
 * busy member groups it adds a work panel on top. Touch regions are registered with
 * `GameView.AddTouch` as each part is drawn.
 */
using data;
using game;
using game.ui;
using main;
using kairo.unity.ui;
using kairo.unity.surface;
using surface;

namespace form {
//MyForm用
public partial class SubForm : MyFormBase, java.lang.JRunnable {

//--------------------------------------------------------------
//TYPE_OFFER(60)時
//--------------------------------------------------------------
private void TYPE_OFFER_Draw(Graphics g){
	
	// The hire title is the default, and each other type replaces it; the literal types 101 and
	// 103 get their own titles here and their own start buttons below.
	string title="雇用人才";
	if(type_==TYPE_LAYOFF)		title="解雇";
	else if(type_==TYPE_MEMBER)	title="成员";
	else if(type_==TYPE_RECONTRACT)	title="续约";
	else if(type_==TYPE_DESIGNER_SELECT)	title="委托设计车体的人";
	else if(type_==101)	title="委托进行风洞实验的人";
	else if(type_==103)	title="委托进行试跑的人";
	else if(type_==TYPE_USE_TOOL_CHARA)	title="要对谁进行使用？";
	else if(type_==TYPE_USE_CHARA_TOOL)	title="要使用哪一个？";
	
	// Use mode holds only for the two item-use types once `mode_` is nonzero; it gates the item
	// animation, the status differences and the result text.
	bool useMode = (type_==TYPE_USE_TOOL_CHARA || type_==TYPE_USE_CHARA_TOOL) && mode_ != 0;
	
	// `leftArrow` is a flag set for `DrawWindow`: 4 always, with 8 added in use mode, giving 12.
	int leftArrow = 4;
	if(useMode){
		leftArrow |= 8;
	}
	
	bool headRepair = false;
	// `itemData_.useScript_` is read only in use mode, so it must then hold at least one entry; a
	// first value of 8 switches the header counter, body animation and bottom area to the
	// head-repair variants.
	if(useMode){
		int[] effect = itemData_.useScript_[0];
		if(effect[0]==8){
			headRepair = true;
		}
	}
	
	// Outside `TYPE_USE_CHARA_TOOL`, `list1_` holds indices into `apdat_.characters_` and `page_`
	// must be a valid position in it.
	Character chara = null;
	if(type_==TYPE_USE_CHARA_TOOL)
		chara = chara_;
	else
		chara = apdat_.characters_[list1_[page_]];
	
	// The 20 extra pixels of height are also subtracted from the bottom layout, so the status grid
	// and caption keep their distance from the window bottom.
	int arrowAreaH = 20;
	if(type_==TYPE_DESIGNER_SELECT || type_==101 || type_==103 || type_==TYPE_MEMBER || type_==TYPE_USE_TOOL_CHARA || type_==TYPE_USE_CHARA_TOOL){
		arrowAreaH = 0;
	}
	
	//機械班修理待ち
	int busy = 0;
	// A member whose group can skip mechanic work gets 50 px of room for the work panel drawn at
	// the end, and the window is shifted by -25.
	if(type_==TYPE_MEMBER){
		int groupId = chara.GetGroup();
		Group group = apdat_.groups_[groupId];
		if(group.CanMecWorkSkip()){
			busy = 50;
		}
	}
	
	int[] tbl = null;
	// Recontract uses the shorter overload without paging; the others pass `page_` and
	// `list1_.Length` for the page arrows. From here on, `tbl[9]`/`tbl[7]` serve as inner
	// left/right x and `tbl[6]`/`tbl[8]` as top/bottom y.
	if(type_==TYPE_RECONTRACT){
		tbl = DrawWindow(g,218,182+arrowAreaH,title,8,24,21,4);
	}
	else{
		tbl = DrawWindow(g,218,182+arrowAreaH,title,8,24,21,leftArrow,page_,list1_.Length,0,-busy/2);
	}
	
	int x = tbl[9]+10;
	int y = GetBoxHeaderY(tbl[6]);
	y = GetBoxHeaderY(tbl[6]);
	
	// Group id 1 maps to `Group2`, 2 to `Group3`, and any other id to `Group1`.
	if(type_==TYPE_LAYOFF || type_==TYPE_MEMBER){
		int groupId = chara.GetGroup();
		PopupPanel.PopupType type = PopupPanel.PopupType.Group1;
		if(groupId==1)		type = PopupPanel.PopupType.Group2;
		if(groupId==2)		type = PopupPanel.PopupType.Group3;
		DrawPopupIcon(g,tbl[9]+3,y+5,
			type,
			true,//left
			type_==TYPE_MEMBER,
			0.5f);
	}
	//title
	g.SetColor(Graphics.GetColorOfRGB(60,100,200));
	// `Check(8)` picks the mechanic label, and anything else is labelled driver.
	if(chara.Check(8))
		g.DrawString("机械师",tbl[9]+16,y);
	else
		g.DrawString("车手",tbl[9]+16,y);
	g.SetColor(Graphics.GetColorOfRGB(30,30,30));
	g.DrawString(chara.name_,125,y,2);
	//anchors
	apdat_.resCom_.DrawSebAnchor(g,tbl[7]-5-18,y+1,50,0,4);
	apdat_.DrawNumImage(g,80,chara.level_,tbl[7]-5,y+1,0,4);
	
	//ヘッドの修理回数を表示
	if(headRepair){
		// `list3_[1]` is a 1-based frame counter for effect sprite 83, advanced once per draw
		// while nonzero; 0 keeps it stopped. Example: 1 draws frame 0, then becomes 2.
		int graphicFrame = list3_[1]-1;
		if(graphicFrame < apdat_.resCom_.seb[83].GetMaxFrame()){
			apdat_.resCom_.DrawSeb(g,tbl[7]-5-4,y+1+5,83,graphicFrame);
		}
		if(list3_[1]!=0)
			list3_[1]++;
	}
	
	int topY = tbl[6]+13-4;
	y = topY;
	
	//new
	if(chara.new_ && type_==TYPE_OFFER){
		apdat_.resCom_.DrawSeb(g,x-10,tbl[6]-1,16);
		list2_[chara.id_]++;
	}
	
	//****CHARA
	int cFrame = 8;
	// Body animation 8 is the default and 1 is used for `Check(4)` characters. During use-mode
	// step 1 it plays animation 3, driven by `frame3_` instead of the global loop counter.
	if(chara.Check(4))		cFrame = 1;
	int cLoopC = loopCounter_;
	if(useMode && mode_==1 && 0<=frame3_){
		cFrame = 3;
		cLoopC = frame3_;
	}
	int cL2 = 102;
	// The character is centred between `x` and the right column at `cL2`-10. Example: `x`=20 gives
	// 20+(92-20)/2=56, moved 10 right except when hiring, and 13 px higher when hiring.
	int cL3 = x + (cL2-10 - x) / 2;
	int cCY = topY + 47;
	if(type_==TYPE_OFFER)	cCY-=13;
	
	if(type_!=TYPE_OFFER)		
		cL3+=10;
	
	int cx = cL3;
	int cy = cCY;

	cLoopC = apdat_.GetBodyFrame(cFrame,cLoopC);
	// The head-repair animation starts once `frame3_` reaches 10 and plays until `switch1_` is
	// set, stepping every `wait` frames from frame 1. Example: with `wait`=4 and 3 frames,
	// `frame3_` 10→1, 14→2, 18→0.
	if(headRepair && mode_==1 && 10<=frame3_ && !switch1_ ){
		cFrame = 19;
		int wait = AppData.BODY_PARAMS[cFrame][1];
		int cnt = apdat_.resBody_.seb[cFrame].GetMaxFrame();
		cLoopC = (1 + (frame3_-10) / wait) % cnt;
	}
	apdat_.DrawChara(g,cx,cy,
					cFrame,cLoopC,
					chara,8,-1);
	
	//エネルギー
	int cL4 = cL2 + (tbl[7]-10 - cL2)/2;
	y = topY;
	g.PushFont(10);
	
	y = topY+35;
	int cw = tbl[9]+10;
	
	// When hiring, a negative contract cost is shown as a held amount with its sign flipped.
	// Otherwise the cost is drawn in red if `CheckMoney` fails.
	if(type_==TYPE_OFFER){
	if(chara.GetContractCost()<0){
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString("持有",cw,y);
		g.SetColor(Graphics.GetColorOfRGB(0,0,255));
		g.DrawText(YEN(-chara.GetContractCost()),(cL2-10)-40,y,40,4);
	}
	else{
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString("契约",cw,y);
		g.SetColor(Graphics.GetColorOfRGB(30,30,30));
		if(!apdat_.CheckMoney(chara.GetContractCost())){
			g.SetColor(Graphics.GetColorOfRGB(255,0,0));
		}
		g.DrawText(YEN(chara.GetContractCost()),(cL2-10)-40,y,40,4);
	}
	}
	else{
		//残りの日数
		bool holding = type_!=TYPE_OFFER && (chara.Check(4)) && chara.GetContractCost()<0;
		// When no balloon is shown, the gauge sits 5 px higher.
		apdat_.DrawEnergyGauge(g,cx,cy-25-(holding ? 0 : 5),chara.energy_,chara.GetEnergyMax(),.5f);
		if(holding){
			// The inline `co` tag recolours only the amount inside the balloon.
			Balloon bl = new Balloon("持有 <co=30,30,30>"+YEN(-chara.GetContractCost())+"</co>",unchecked((int)0xff0c45fb));
			bl.Draw(g,cL3,cCY-31);
		}
	
		// Remaining contract days are shown only for `Check(4)` characters.
		if(chara.Check(4)){
			g.SetColor(60,100,200);
			g.DrawString("剩余",tbl[9]+10,y-16);
			g.SetColor(30,30,30);
			g.DrawString(LT("<0>日",chara.contract_),tbl[9]+10+10,y,2);
		}
	}
	
	
	y = topY-5;
	
	//Skill
	//フレームの高さと調節
	int sH = 10;
	// Skill rows are 13 px apart. The start shifts by (2-count) rows, so one slot moves down 13 px
	// and also gets the single-wrench correction image 124.
	int sH2 = sH + 4 - 1;
	int[] skills = chara.GetSkillSlots();
	y+= (2-skills.Length)*sH2;
	//レンチが一つしかない場合の補正
	if(skills.Length==1){
		apdat_.resCom_.DrawSeb(g,cL2,y-2,124);
	}
	y+=7;
	g.PushFont(sH);
	int sL1 = y;
	for(int d=0;d<skills.Length;++d){
		// A slot of -1 is empty: it gets no frame or text but still takes a row.
		if(skills[d]!=-1){
			g.SetColor(main.AppData.COLOR_LINE2);
			g.DrawRect2(cL2-2,y-2,(tbl[7]-10+2)-(cL2-2),sH+4);
		}
		
		SkillData sd = null;
		if(skills[d]!=-1)		sd = apdat_.skillData_[skills[d]];
		if(sd!=null){
			// The 14 px icon is scaled to 10/14 to fit the 10 px row, and the name starts after
			// the scaled icon width plus 3.
			float scale = sH/14.0f;
			g.PushMatrix(Matrix.ScaleTemporary(scale,scale,0));
			apdat_.DrawIcon(g,cL2+2,y,sd);
			g.PopMatrix();
			g.SetColor(Graphics.GetColorOfRGB(60,100,200));
			g.DrawText(sd.name_,cL2+2+14*scale+3,y,60);
			// Level 0 is shown as not learned in grey; otherwise the level is drawn right-aligned.
			if(chara.skillLevels_[sd.id_]==0){
				g.SetColor(128,128,128);
				g.DrawString("未学会",tbl[7]-10-2,y,4);
			}
			else{
				g.SetColor(Graphics.GetColorOfRGB(60,100,200));
				g.DrawString("Lv."+chara.skillLevels_[sd.id_],tbl[7]-10-2,y,4);
			}
		}
		y+=sH2;
	}
	g.PopFont();
	
	g.SetColor(main.AppData.COLOR_LINE);
	// The outer frame spans every skill row from `sL1`-2 down to the current `y`.
	g.DrawRect2(cL2-2,sL1-2,tbl[7]-10+2-(cL2-2)+1,y-sL1);
	
	y+=3;
	int sH3 = 13;
	// `Check(4)` selects the driver ability set, and otherwise the mechanic set is used. Icons are
	// 16 px apart with separator lines between them, and unlearned ones are drawn through blend
	// mode 3.
	SkillData[] abilities = chara.Check(4) ? apdat_.driverAbilities_ : apdat_.mechanicAbilities_;
	for(int d=0;d<abilities.Length;++d){
		SkillData sd= abilities[d];
		int lv = chara.skillLevels_[sd.id_];
		float ix = cL2 + d * 16;
		
		if(d!=0){
			g.SetColor(main.AppData.COLOR_LINE2);
			g.DrawLine(ix-2,y-2,ix-2,y-2+sH3+4-1,1);
		}

		float scale = 1;
		g.PushMatrix(Matrix.ScaleTemporary(scale,scale,0));
		
		if(lv<=0)
			g.PushBlendMode(3,0);
		apdat_.DrawIcon(g,ix+.5f-1,y+.5f-1,sd);
		if(lv<=0)
			g.PopBlendMode();
		
		g.PopMatrix();
		
		// Level numerals are drawn only for learned abilities, under a 0.67 scale.
		if(lv>0){
			g.PushMatrix(Matrix.ScaleTemporary(0.67f,0.67f,0));
			apdat_.DrawNumImage(g,122,chara.skillLevels_[sd.id_],ix+1+14,y+14,0,68);
			g.PopMatrix();
		}

	}
	// Two frames are drawn: an inner `COLOR_LINE2` one a pixel smaller and an outer `COLOR_LINE`
	// one.
	g.SetColor(main.AppData.COLOR_LINE2);
	g.DrawRect2(cL2-2,y-2,tbl[7]-10+2-(cL2-2)+1-1,sH3+4+1-1);
	g.SetColor(main.AppData.COLOR_LINE);
	g.DrawRect2(cL2-2,y-2,tbl[7]-10+2-(cL2-2)+1,sH3+4+1);
	
	y+=sH3+2;
	// A single touch region covers the skill and ability panels with 2 px padding, reachable with
	// `Key.SELECT`, under id 0x140001.
	GameView.AddTouch(g,3, cL2-2-2,sL1-2-2,tbl[7]-10+2-(cL2-2)+4,y-(sL1-2)+4,0x140001,TouchOption.Create(2048).Keys(Key.SELECT));
	
	//Hint
	if(type_==TYPE_OFFER && apdat_.save_.ints[87]==0){
		new Balloon("点击查看详细信息",unchecked((int)0xff0c45fb)){Scale=.67f}.Draw(g,cL2+(tbl[7]-cL2)/2,sL1+1-loopCounter_/10%2);
	}
	
	//下
	y = tbl[8]-32-4-arrowAreaH;
	int cx1 = y-17;
	g.SetColor(Graphics.GetColorOfRGB(60,100,200));
	g.DrawLine(tbl[9]+10-1,cx1+11,tbl[7]-10+1,cx1+11,1);
	//能力
	int[] area = apdat_.GetEvenlyDivisionArea(tbl[9]+10,tbl[7]-20,15,0,3,true);
	g.SetColor(60,100,200);
	g.DrawString("状态",area[0],cx1);
	
	{
	int tension = chara.tension_;
	int cola = Graphics.GetColorOfRGB(100,100,100);
	// Tension below 2 is drawn orange-red, above 2 blue, and exactly 2 grey. It also indexes
	// `TENSIONNAMES` and the frames of sprite 160, so it must stay within both.
	if(tension<2)	cola=Graphics.GetColorOfRGB(255,64,0);
	if(2<tension)	cola=Graphics.GetColorOfRGB(0,128,255);
	
	string val = Character.TENSIONNAMES[tension];
	
	int fs = 16;
	int x0 = area[1]-fs;
	apdat_.resCom_.DrawSeb(g,x0,cx1-2.5f,160,tension);
	g.SetColor(255,255,255);
	g.DrawStringBold(val,x0+fs,cx1,cola);
	int[] tbl3 = apdat_.GetEvenlyDivisionArea(tbl[9]+10,tbl[7]-20,15,2,3,true);
	g.SetColor(60,100,200);
	g.DrawString("成长性",tbl3[0]-6,cx1);
	apdat_.resCom_.DrawSebAnchor(g,tbl3[1]-9,cx1-1,34,chara.potential_,2);
	}
    
	// A phase of -1 means no highlight. Otherwise `PHASE_STATUS[devP]` is scanned at even indices
	// only, and a matching status id gets a green box.
	int devP = GetDevCarPhase();
	for(int d=0;d<Character.MAIN_STATUS.Length;++d){
		int z = Character.MAIN_STATUS[d];
		int[] tbl2 = apdat_.GetEvenlyDivisionArea(tbl[9]+10,tbl[7]-20,15,d%3,3,true);
		// The stats fill three columns with 16 px rows, so entry 4 lands in column 1 of row 1.
		cx1 = y + (d/3)*16;
		if(devP!=-1){
			bool contain = false;
			for(int cnt=0;cnt<Group.PHASE_STATUS[devP].Length;cnt+=2){
				if(Group.PHASE_STATUS[devP][cnt]==z){
					contain = true;
				}
			}
			if(contain){
				g.SetColor(Graphics.GetColorOfRGB(60,200,100));
				g.DrawRect2(tbl2[0]-3,cx1-2,tbl2[1]-tbl2[0]+6,17);
			}
		}
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString(Character.STATUSNAME[z],tbl2[0],cx1);
		int nowVal = chara.GetStatus(z);
		int numType = 60;
		// In use mode, `list2_` holds pre-use values by status id. A raised value switches to
		// numeral set 57, and any change also prints the signed difference, with negatives getting
		// their minus from the number itself.
		if(useMode && list2_[z]<nowVal) numType = 57;
		apdat_.DrawNumImage(g,numType,nowVal,tbl2[1],cx1+1,0,4);
		if(useMode && list2_[z]!=nowVal){
			int dif = nowVal - list2_[z];
			g.PushFont(8);
			g.SetColor(Graphics.GetColorOfRGB(0,0,255));
			g.DrawString((0<dif ? "+" : string.Empty)+dif,tbl2[1]+1,cx1+2);
			g.PopFont();
		}
	}
	
	//キャプション
	y = tbl[8]-18;
	// The caption line sits 18 px above the bottom; the recontract fee turns red when
	// unaffordable.
	if(type_==TYPE_LAYOFF){
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString(chara.layoffComment_,120,y,2);
	}
	else if(type_==TYPE_OFFER){
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString(chara.employComment_,120,y,2);
	}
	else if(type_==TYPE_RECONTRACT){
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawString("更新费",100,y,4);
		int cost = chara.GetReContractCost();
		g.SetColor(Graphics.GetColorOfRGB(30,30,30));
		if(!apdat_.CheckMoney(cost)){
			g.SetColor(Graphics.GetColorOfRGB(255,0,0));
		}
		g.DrawString(YEN(cost),130,y);
	}
	
	// This pops the size-10 font pushed before the energy section.
	g.PopFont();
	y = GetBoxFooterY(tbl[8]);
	//メニュー
	g.SetColor(Graphics.GetColorOfRGB(30,30,30));
	// Single-button screens register touch id 2. Member and recontract register 0x20000 plus the
	// button index, highlighted by `select_`.
	if(type_==TYPE_OFFER){
		int[] btn = DrawCommand(g,"雇用",120,y,2,true,10,true);
		GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
	}
	else if(type_==TYPE_MEMBER){
		for(int d=0;d<2;++d){
			int[] tbl2 = apdat_.GetEvenlyDivisionArea(tbl[9],
													tbl[7]-20,
													0,d,2
													,true
													);
			string str = string.Empty;
			if(d==0)	str="训练";
			else		str="学习技能";
			g.SetColor(Graphics.GetColorOfRGB(30,30,30));
			int[] r = DrawCommand(g,str,tbl2[2],y,2,select_==d,5,select_==d);
			GameView.AddTouch(g,2,r[0],r[1],r[2],r[3],0x20000+d);
			
			//new
			if(d==0){
				// The training button gets a New mark if any training entry has state 1 and is
				// flagged new.
				bool hasNew = false;
				foreach(TrainingData training in apdat_.trainingData_){
					if(training!=null && training.state_==1 && training.new_)
						hasNew = true;
				}
				if(hasNew)
					apdat_.DrawNew(g,tbl2[2]-g.StringWidth(str)/2-5,y-4,0,0.67f);
			}
		}
	}
	else if(type_==TYPE_LAYOFF){
		int[] btn = DrawCommand(g,"解雇",120,y,2,true,10,true,Graphics.GetColorOfRGB(255,0,0));
		GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
	}
	else if(type_==TYPE_RECONTRACT){
		int cost = chara.GetReContractCost();
		g.SetColor(Graphics.GetColorOfRGB(30,30,30));
		// An unaffordable renewal is only greyed out; its touch region is still added.
		if(!apdat_.CheckMoney(cost)){
			g.SetColor(Graphics.GetColorOfRGB(128,128,128));
		}
		int[] r = DrawCommand(g,"续约",70,y,2,select_==0,5,select_==0);
		GameView.AddTouch(g,2,r[0],r[1],r[2],r[3],0x20000+0);
		g.SetColor(Graphics.GetColorOfRGB(30,30,30));
		r = DrawCommand(g,"解约",170,y,2,select_==1,5,select_==1);
		GameView.AddTouch(g,2,r[0],r[1],r[2],r[3],0x20000+1);
	}
	else if(type_==TYPE_DESIGNER_SELECT){
		g.SetColor(0,0,0);
		int[] btn = DrawCommand(g,"开始设计",120,y,2,true,10,true);
		GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
	}
	else if(type_==101){
		g.SetColor(0,0,0);
		int[] btn = DrawCommand(g,"开始实验",120,y,2,true,10,true);
		GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
	}
	else if(type_==103){
		g.SetColor(0,0,0);
		int[] btn = DrawCommand(g,"开始试跑",120,y,2,true,10,true);
		GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
	}
	else if(type_==TYPE_USE_TOOL_CHARA || type_==TYPE_USE_CHARA_TOOL){
		if(headRepair){
			// The exp gauge spans from the left edge to 28 px short of the right edge, and the
			// gained exp in `qlist1_[0][1]` is printed only when positive, so `qlist1_` needs at
			// least one entry here. After `switch1_`, sprite 4 animates at the corner and touch 2
			// is registered.
			int leftmost = tbl[9];
			int sW = tbl[7] - 28 - leftmost;
			apdat_.DrawSebGauge(g,leftmost,y+3,sW,65,chara.exp_,chara.GetNextExp(),0                ,3);
			
			int diff = qlist1_[0][1];
			if(0<diff){
				g.SetColor(0,0,255);
				g.DrawString("+"+diff,leftmost+sW+2,y);
			}
			
			if(switch1_){
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g,tbl[7]-5,tbl[2]-5,apdat_.resCom_.img,-1);
				GameView.AddTouch(2);
			}
		}
		else if(useMode){
			if(switch1_){
				// An empty `qlist1_` means no effect. Otherwise the first result's code picks the
				// message: -1, -2 and -4 each have their own text, and every other code reports an
				// ability rise.
				if(qlist1_.Length==0){
					g.DrawString(LT("没有效果……"),120,y,2);
				}
				else{
					int type = qlist1_[0][0];
					int amount = qlist1_[0][2];
					if(type==-1){
						g.DrawString2(LT("气力回复了!!"),120,y,2);
					}
					else if(type==-2){
						g.DrawString2(LT("发生了气场!!"),120,y,2);
					}
					else if(type==-4){
						g.DrawString2(LT("状态变好了!!"),120,y,2);
					}
					else{
						g.DrawString2(LT("能力提升了!!"),120,y,2);
					}
				}
				apdat_.resCom_.seb[4].Frame();
				apdat_.resCom_.seb[4].Draw(g,tbl[7]-5,tbl[2]-5,apdat_.resCom_.img,-1);
				GameView.AddTouch(2);
			}
		}
		else{
			//データの文字列
			string num = itemData_.name_;
			int stock = itemData_.GetStock();
			if(type_==TYPE_USE_CHARA_TOOL){
				num = num + " " + itemData_.GetNumText(stock);
			}
			if(stock<=0)
				g.SetColor(Graphics.GetColorOfRGB(128,128,128));
			apdat_.DrawIcon(g,tbl[9]+5,y-2,itemData_,true);
			g.DrawString(num,tbl[9]+5+20,y);
			int bX = 135;
			int[] btn = DrawCommand(g,LT("使用"),bX + (tbl[7] - bX) /2,y,2,true,5,true);
			GameView.AddTouch(g,2,btn[0],btn[1],btn[2],btn[3]);
		}
	}
	
	if(useMode){
		//道具の画像
		int 開始x = tbl[9]+5+7;
		int 開始y = GetBoxFooterY(tbl[8])-1+7;
		
		int x3 = cx;
		int y3 = cy-18;
		// For the first 10 frames the item icon flies along a Bezier curve from the footer to 18
		// px above the character. The control point is 70 px left of the start and a third of the
		// way down.
		int x2 = 開始x - 70;
		int y2 = 開始y + (y3-開始y)/3;
		int wait = 10;
		if(frame3_ < wait){
			int[] ds = kairo.unity.graph.Graph.Bezier(開始x,開始y,x2,y2,x3,y3,kairo.unity.graph.Graph.Easing(0,4096,wait-1,frame3_,-20),null);
			apdat_.DrawIcon(g,ds[0]-7,ds[1]-7,itemData_,false);
		}
		if(frame3_ >= wait){
			int gf = frame3_-wait;
			// After the flight, sprite 84 plays when there are no results and 83 otherwise,
			// running until its frame count is exhausted.
			int gn = qlist1_.Length==0 ? 84 : 83;
			if(gf < apdat_.resCom_.seb[gn].GetMaxFrame()){
				apdat_.resCom_.DrawSeb(g,x3,y3,gn,gf);
			}
		}
	}

	//グループのワーク
	if(busy>0){
		Group group = apdat_.groups_[chara.GetGroup()];
		//background
		int panelH=busy-5;
		int y2 = tbl[2]+busy-panelH;
		
		int cy1 = y2;
		int cy2 = y2+panelH;
		
		int right = tbl[1];
		int wx1 = tbl[3];
		int cx2 = wx1+40;
		apdat_.resGame_.DrawSeb(g,wx1,cy1,118,0);
		apdat_.resGame_.DrawSeb(g,right-10,cy1,118,2);
		apdat_.DrawSebRepeat(g,apdat_.resGame_,wx1+10,cy1
					,118,1
					,right-wx1-20);
		
		g.SetColor(Graphics.GetColorOfRGB(60,100,200));
		g.DrawText(group.GetMecWorkText(),cx2,y2+6,right-cx2,2);
		
		cy1 = cy2-20;
		
		int finishMedal = group.GetMecWorkSkipMedal();
		// Button 0 finishes the work for `finishMedal` medals and button 1 stops it; both are
		// touch ids 0x1b0000+d and respond to `Key.PLUS`.
		for(int d=0;d<2;d++){
			int[] tbl2 = apdat_.GetEvenlyDivisionArea(cx2+10,right-10,0,d,2,true);
		
			int[] btn = DrawButton(g,(Graphics bg, int x1, int y1, int w, int h) => {
			
				bg.PushFont(8);
				int tX = x1 + w / 2;
				int tY = y1 + 6;
				string text = d==0 ? "完毕" : "中止";
				if(d==0){
					float mucho = 0.9f;
					// The medal label is centred as one unit. It is 13 px of icon (int(14*0.9)+1),
					// then digit count × glyph width × 0.9 + 2, then the text width, all shifted
					// left by half the total.
					int span1 = (int)(14 * mucho) + 1;
					int span2 = (int)(
									main.Util.GetNumFigures(finishMedal) * apdat_.resCom_.seb[92].GetBoundingRect()[2] * mucho
								) + 2;
					int span = span1 + span2+bg.StringWidth(text);
					tX -= span/2;
					
					g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.88f*mucho,0.88f*mucho,0));
					apdat_.DrawMedal(g,tX,tY-3,0.5f);
					g.PopMatrix();
					
					tX+=span1;
					
					g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(mucho,mucho,0));
					apdat_.DrawNumImage(g,92,finishMedal,tX,tY-2,0,0);
					g.PopMatrix();
					
					tX+=span2;
					
				}
				else{
					tX -= bg.StringWidth(text)/2;
				}
				
				bg.SetColor(255,255,255);
				bg.DrawStringBold(text,tX,tY,Graphics.GetColorOfRGB(60,100,200));
				bg.PopFont();
				
			},tbl2[2],cy1-4,apdat_.resGame_.seb[38],d==0?1:3
			,60,view_.CheckTouch(3,0x1b0000+d),2);
			GameView.AddTouch(g,3,btn[0],btn[1],btn[2],btn[3],0x1b0000+d
							,TouchOption.Create(1024).Keys(Key.PLUS));
		}
		
		//画像
		g.PushClip(wx1+2,y2+2,right-wx1-4,panelH-4);
		Human human = apdat_.SearchHuman(chara.id_);
		if(human!=null){
			wx1 = cx2-8;
			cy2 = cy2-5;
			
			int drawDir = 3;//←
			
			bool dif = group.mecWork_==2 || group.mecWork_==4 || (group.mecWork_==7 && !(group.mecData_.type_==DataPack.TYPE_CAR));
			
			if(dif){
				int px = wx1-8 + main.AppData.DIRECT4[drawDir][0]*11;
				int py = cy2-16;
				if(drawDir==0 || drawDir==3)	py-=2;
				
				// A research item whose first exec script starts with 9 lowers the item by the
				// part type offset of the unpacked entry 3.
				if(group.mecWork_==2 && apdat_.itemData_[group.mecResearchItem_].execsScript_.Length>0 && apdat_.itemData_[group.mecResearchItem_].execsScript_[0][0]==9){
					int[] values = apdat_.UnpackElementsInfo(apdat_.itemData_[group.mecResearchItem_].execsScript_[0][1]);
					py+=apdat_.partsData_[values[3]].GetPartsType().offset_+1;
				}
				
				if(group.mecWork_==4){
					apdat_.resCom_.DrawSeb(g,px+1,py+1,8,20);
				}
				if(group.mecWork_==7){
					DataPack allocation = group.mecData_;
					if(allocation.type_ == DataPack.TYPE_PARTS){
						PartsTypeData pt = allocation.Get<Parts>().GetPartsType();
						apdat_.resCom_.DrawSeb(g,px,py+pt.offset_+2,8,allocation.Get<Parts>().GetData().GetTypeIcon());
						
					}
					if(allocation.type_ == DataPack.TYPE_KIT)
						apdat_.resCom_.DrawSeb(g,px+1,py+3,8,64);
				}
			}
			else{
				Human car = apdat_.SearchCar(group.car_);
				if(car!=null){
					apdat_.DrawCar(g,wx1-16,cy2-8,car,car.dir_,0);
				}
			}
		
			int hf2 = 14;
			// Facing left (direction 3), the idle sprite alternates frames 6 and 7 every
			// `BODY_PARAMS[14][1]` ticks. Work type 2 uses animation 17 instead.
			int hf = drawDir*2 + loopCounter_ / main.AppData.BODY_PARAMS[hf2][1] % 2;
			if(group.mecWork_==2){
				hf2 = 17;
				hf = apdat_.GetBodyFrame(hf2,loopCounter_);
			}
			apdat_.DrawChara(g,wx1,cy2,
						hf2,
						hf,
						chara,
						0,-1
						);
			
			
		}
		g.PopClip();
	}
}

}
}// namespace form 終了
