/*
 * Draws one z-list of packed game objects: each entry is an int array whose slot 0 picks the kind
 * of thing drawn and whose other slots carry position (5, 6), sprite and frame (3, 4), a hide bit
 * (7), sub-frame or layer range (8), a render mode (9) and packed map coordinates (11). Entries
 * whose type bit is not in typeBits are skipped, so callers can draw the same list in several
 * passes with different masks. For each object, the mode from slot 9 and a light-map blend from
 * slot 11 are pushed before drawing and popped after, so the Graphics state is restored before the
 * next object. Map-chip objects can also be recorded into the chip's cached mesh while they are
 * drawn.
 */
using UnityEngine;
using java.lang;
using java.util;

namespace main{
public partial class AppData : kairo.unity.ui.SaveRecorder {

	public void DrawZSortObjects(kairo.unity.ui.Graphics g, int zlist, int typeBits){
		// Shared by every case that looks up a Human by gameObject[1]; it is reassigned each time
		// and never carried from one object to the next.
		game.Human hum = null;

		// isOpac is false only when the current render operator is 0 and its source ratio equals
		// EVENT_FIRST_RACE_CHAMP; hidden objects are skipped only when it is true.
		bool isOpac = !(g.GetRenderModeOperator() == 0
					&& g.GetRenderModeSrcRatio() == EVENT_FIRST_RACE_CHAMP);
		// Save slot 9 equal to 1 makes chip-model map chips draw as one whole sprite instead of
		// per solid layer (see case 3).
		bool is_chip = (save_.ints[9] == 1);
		int gosize = gameObjectSize_[zlist];
		int[][] gameObjects = gameObjects_[zlist];
		kairo.unity.graphics.MeshManager meshManager = g.GetMeshManager();
		for(int i = 0; i < gosize; i++){
			int[] gameObject = gameObjects[i];
			int type = gameObject[0];
			// typeBits is a mask indexed by type, so type 3 passes only if bit 3 (value 8) is set
			// in typeBits.
			if(!kairo.unity.util.BitUtil.Check(typeBits, 1 << type)){
				continue;
			}

			bool hideFlag = kairo.unity.util.BitUtil.Check(gameObject[7], 1);
			if(hideFlag && isOpac) continue;

			int render_mode = -1;
			if(gameObject[9] != -1){
				// Slot 9 packs mode*1000 + parameter; for example 2128 gives mode 2 with parameter
				// 128, which pushes render mode (1, 128, EVENT_FIRST_RACE_CHAMP). Mode 3 pushes a
				// blend mode instead, which is why the pop at the end checks for 3.
				render_mode = gameObject[9] / 1000;
				int render_param = gameObject[9] % 1000;
				switch(render_mode) {
				case 0:
					g.PushRenderMode(1, render_param, EVENT_FIRST_RACE_CHAMP-render_param);
					break;
				case 1:
					g.PushRenderMode(0, render_param, 0);
					break;
				case 2:
					g.PushRenderMode(1, render_param, EVENT_FIRST_RACE_CHAMP);
					break;
				case 3:
					g.PushBlendMode(1, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, render_param);
					break;
				}
			}
			// Each object sets its own depth from slot 2 before drawing.
			meshManager.SetDepth(gameObject[2], false);
			bool isPopLightMode = false;
			game.map.MapChip chip = null;
			if(gameObject[11]!=-1){
				// Slot 11 packs three 10-bit coordinates: x in bits 20-29, y in bits 10-19, z in
				// bits 0-9, each 0..1023. For example (3<<20)|(5<<10)|2 gives mx 3, my 5, mz 2,
				// read as mapchips_[5][3][2].
				int mx = gameObject[11] >> 20 & 0x3ff,
					my = gameObject[11] >> 10 & 0x3ff,
					mz = gameObject[11] & 0x3ff;
				UnityEngine.Color light;
				// The race map is used when one is loaded; otherwise the factory map supplies the
				// chip and the light colour.
				if(mapRace_ != null) {
					try{
						chip = mapRace_.mapchips_[my][mx][mz];
						light = mapRace_.lightMap_[my][mx];
					}
					catch {
						throw;
					}
				}else{
					chip = mapFactory_.mapchips_[my][mx][mz];
					light = mapFactory_.lightMap_[my][mx];
				}
				// Map chips (type 3) are not tinted here; every other type with map coordinates
				// gets a blend mode built from the light colour scaled from 0..1 to 0..255, which
				// must be popped at the end.
				if(type != 3) {
					g.PushBlendMode(2, (int)(light.r*255), (int)(light.g*255), (int)(light.b*255), EVENT_FIRST_RACE_CHAMP);
					isPopLightMode = true;
				}
			}



			switch(type) {
			case 0:
				DrawFukidashi(g, gameObject[5], gameObject[6], gameObject[4], gameObject[8], 1.0f);
				break;
			case 37:
				DrawFukidashi(g, gameObject[5], gameObject[6], gameObject[4], gameObject[8], 0.67f);
				break;
			case 11:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				// The balloon rises with the animation frame in slot 4. Below frame 20 only a
				// small marker is drawn, frames 20 to 24 draw nothing, and from frame 25 the full
				// window appears with a second easing offset.
				int fky = gameObject[6] - 25 + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				if(gameObject[4] < 20){
					resCom_.DrawSeb(g, gameObject[5], fky-2, 53);
				}else if(gameObject[4] >= 25){
					fky += (int)kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4]-25, 0);
					DrawFukidashiWindow(g, gameObject[5], fky, 30);
					resCom_.DrawSeb(g, gameObject[5]-17, fky-16, 45);
					int ch = gameObject[5]+5;
					// Numbers of 10 or more are shifted 4 pixels left so the wider number stays
					// placed within the window.
					if(hum.fukidashiArg_ >= 10) ch -= 4;
					DrawNumImage(g, 44, hum.fukidashiArg_, ch, fky-15+1, 2, 0);
					resCom_.DrawSeb(g, gameObject[5]+5, fky-22, 52);
				}
				break;
			case 12:
				break;
			case 13:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int fkiy = gameObject[6] - 25 + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				if(gameObject[4] < 20){
					resCom_.DrawSeb(g, gameObject[5], fkiy-2, 53);
				}else if(gameObject[4] >= 25){
					string str = string.Empty;
					// Fukidashi values 36, 37 and 38 map to SPECKNAMES2 entries 1, 2 and 3; any
					// other value leaves the label empty.
					if(hum.GetFukidashi() == 36){
						str = data.CarData.SPECKNAMES2[1];
					}else if(hum.GetFukidashi() == 37){
						str = data.CarData.SPECKNAMES2[2];
					}else if(hum.GetFukidashi() == 38){
						str = data.CarData.SPECKNAMES2[3];
					}
					fkiy += (int)kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4]-25, 0);
					// Space reserved for the number is the width of sprite 24 times (GetNumFigures
					// + 1) plus 1; with a sprite width of 6 and a value of three figures that is
					// 6*4+1 = 25.
					int w = resCom_.seb[24].GetBoundingRect()[2]*(Util.GetNumFigures(hum.fukidashiArg_)+1)+1;
					// Copied into a local so the delegate below draws the value read now.
					int n = hum.fukidashiArg_;
					kairo.unity.ui.Balloon texpoint = new kairo.unity.ui.Balloon(str, -15972869);
					// The balloon calls this delegate with its layout rectangles; the number is
					// drawn one pixel right of the right rectangle's left edge.
					texpoint.SetSpace(0, w, 0, 0, delegate(kairo.unity.ui.Graphics gra, float fy, kairo.unity.graphics.RectangleF left, kairo.unity.graphics.RectangleF right){
						DrawNumImage(gra, 24, ";", n, string.Empty, right.left+1, fy-0.5f, 0, 0);
					});
					texpoint.Draw(g, gameObject[5], fkiy);
				}
				break;
			case 21:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int fkpy = gameObject[6] - 25 + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				if(gameObject[4] < 20){
					resCom_.DrawSeb(g, gameObject[5], fkpy-2, 53);
				}else if(gameObject[4] >= 25){
					fkpy += (int)kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4]-25, 0);
					int n = hum.fukidashiArg_;
					int w = resCom_.seb[24].GetBoundingRect()[2]*(Util.GetNumFigures(n)+1)+1;
					kairo.unity.ui.Balloon texpoint = new kairo.unity.ui.Balloon("经验", -15972869);
					texpoint.SetSpace(0, w, 0, 0, delegate(kairo.unity.ui.Graphics gra, float fy, kairo.unity.graphics.RectangleF left, kairo.unity.graphics.RectangleF right){
						DrawNumImage(gra, 24, ";", n, string.Empty, right.left+1, fy-0.5f, 0, 0);
					});
					texpoint.Draw(g, gameObject[5], fkpy);
				}
				break;
			case 1:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				if(hum.type_ == 1){
					DrawCar(g, gameObject[5], gameObject[6], hum, -1, 0);
				}else if(hum.type_ == 0 ||
						hum.type_ == 2 ||
						hum.type_ == 4){
					data.Character chara = characters_[hum.characterIndex_];
					int phase = hum.flag_;
					DrawChara(g, gameObject[5], gameObject[6], gameObject[3], gameObject[4], chara, phase, hum.headDir_);
					
				}
				break;
			case 31:
				resBody_.DrawSeb(g, gameObject[5], gameObject[6], gameObject[3], gameObject[4]);
				break;
			case 2:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				DrawCar(g, gameObject[5], gameObject[6], hum, -1, 0);
				break;
			case 3:
				// Slot 3 packs resource set*1000 + sprite. The sequence index is taken from the
				// sprite only for set 1 with sprite below 3: 1002 reads resChip_[1][2] sprite 2,
				// while 1005 reads resChip_[1][0] sprite 5.
				int effindex = gameObject[3]/1000;
				int seq = 0;
				if(effindex == 1 && gameObject[3]%1000 < 3) {
					seq = gameObject[3]%1000;
				}
				kairo.unity.ui.ResourceManager eres = resChip_[effindex][seq];
				kairo.unity.ui.Seb seb = eres.seb[gameObject[3]%1000];
				// Only chips with both flag FLAG_RACELVUP and flag 16 record their draw calls; the
				// record is opened here and must be closed after all layers below are drawn.
				bool canRecord = chip != null && chip.Check(FLAG_RACELVUP) && chip.Check(16);
				if(canRecord)
					g.BeginMeshRecord();
				// gameObject[1] of -1 means no chip model, so slot 8 alone decides what is drawn.
				if(gameObject[1] == -1){
					if(gameObject[8] == -1){
						DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], -1);
					}else{
						// When slot 8 is not -1 it is split into two shorts: split[0] is how many
						// layers to draw and split[1] the first layer, so (3, 4) draws layers 4, 5
						// and 6.
						short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
						for(int s = 0; s < split[0]; s++){
							DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], split[1] + s);
						}
					}
				}else{
					// Chip models are numbered by gameObject[1] / 10000; for example 20015 selects
					// chipModels_[2].
					int index = gameObject[1] / 10000;
					data.ChipModel chipModel = chipModels_[index];
					if(gameObject[8] == -1){
						if(is_chip == true){
							DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], -1);
						}else if(chipModel.solidLayers_.Length == 0){
							DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], -1);
						}else{
							for(int i2 = 0; i2 < chipModel.solidLayers_.Length; i2++){
								DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], chipModel.solidLayers_[i2]);
							}
						}
					}else{
						short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
						for(int s = 0; s < split[0]; s++){
							DrawMapChip(g, gameObject[5], gameObject[6], chip, seb, eres.img, gameObject[4], split[1] + s);
						}
					}
				}
				if(canRecord)
					chip.mesh_ = kairo.unity.graphics.MeshRecord.Combine(chip.mesh_, g.EndMeshRecord());
				break;
			case 7:
				// Shadows use the same set/sprite decoding as case 3 but are never recorded and
				// ignore chip models.
				int shadowEffindex = gameObject[3] / 1000;
				int shadowSeq = 0;
				if(shadowEffindex == 1 && gameObject[3] % 1000 < 3) {
					shadowSeq = gameObject[3] % 1000;
				}
				kairo.unity.ui.ResourceManager shadowEres = resChip_[shadowEffindex][shadowSeq];
				kairo.unity.ui.Seb shadowSeb = shadowEres.seb[gameObject[3] % 1000];
				if(gameObject[8] == -1){
					DrawMapChip(g, gameObject[5], gameObject[6], chip, shadowSeb, shadowEres.img, gameObject[4], -1);
				}else{
					short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
					for(int s = 0; s < split[0]; s++){
						DrawMapChip(g, gameObject[5], gameObject[6], chip, shadowSeb, shadowEres.img, gameObject[4], split[1] + s);
					}
				}
				break;
			case 4:
				if(gameObject[8] == -1){
					resRace_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resRace_.img, gameObject[4], gameObject[8]);
				}else{
					short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
					// For these resource sprites split[1] is the frame count and split[0] the
					// first frame, the opposite order of the map-chip cases.
					for(int s = 0; s < split[1]; s++){
						resRace_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resRace_.img, gameObject[4], split[0] + s);
					}
				}
				break;
			case 5:
				if(gameObject[8] == -1){
					resGame_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resGame_.img, gameObject[4], gameObject[8]);
				}else{
					short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
					for(int s = 0; s < split[1]; s++){
						resGame_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resGame_.img, gameObject[4], split[0] + s);
					}
				}
				break;
			case 6:
				if(gameObject[8] == -1){
					resCom_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resCom_.img, gameObject[4], gameObject[8]);
				}else{
					short[] split = kairo.unity.util.BitUtil.Split(gameObject[8]);
					for(int s = 0; s < split[1]; s++){
						resCom_.seb[gameObject[3]].DrawFrame(g, gameObject[5], gameObject[6], resCom_.img, gameObject[4], split[0] + s);
					}
				}
				break;
			case 8:
				break;
			case 9:
				int avater_index = gameObject[1];
				// Avatars without a car draw nothing.
				if(groups_[avater_index].car_ != null){
					resGame_.DrawSeb(g, gameObject[5], gameObject[6], 34, 0);
					int l = gameObject[5]-28, t = gameObject[6]-56;

					// A zero entry in showCarStatus_ is filled from the car's spec 1, 2 or 3 on
					// first draw and reused afterwards; a spec that really is 0 is read again
					// every frame.
					if(frmGame_.showCarStatus_[avater_index][0] == 0){
						frmGame_.showCarStatus_[avater_index][0] = groups_[avater_index].car_.GetSpeck(1, true, true);
					}
					if(frmGame_.showCarStatus_[avater_index][1] == 0){
						frmGame_.showCarStatus_[avater_index][1] = groups_[avater_index].car_.GetSpeck(2, true, true);
					}
					if(frmGame_.showCarStatus_[avater_index][2] == 0){
						frmGame_.showCarStatus_[avater_index][2] = groups_[avater_index].car_.GetSpeck(3, true, true);
					}
					// The three spec values are drawn in rows 12 pixels apart, right-aligned at
					// l+41.
					DrawNumImage(g, 57, frmGame_.showCarStatus_[avater_index][0],
						 l+41, t+2, 0, 4);
					DrawNumImage(g, 57, frmGame_.showCarStatus_[avater_index][1],
						 l+41, t+2+12, 0, 4);
					DrawNumImage(g, 57, frmGame_.showCarStatus_[avater_index][2],
						 l+41, t+2+24, 0, 4);
					for(int s = 0; s < frmGame_.showCarStatusAdd_[avater_index].Length; s++){
						int preText = -1;
						// A negative change uses sprite 25 and a positive one sprite 24; a zero
						// change draws nothing. Only the absolute value is drawn, sliding in by an
						// easing on the per-row frame counter.
						if(frmGame_.showCarStatusAdd_[avater_index][s] < 0){
							preText = 25;
						}else if(frmGame_.showCarStatusAdd_[avater_index][s] > 0){
							preText = 24;
						}
						if(preText == -1) continue;
						DrawNumImage(g, preText, ";", java.lang.JMath.Abs(frmGame_.showCarStatusAdd_[avater_index][s]),
							 string.Empty, l+39+kairo.unity.graph.Graph.Easing(0, 4, 5, frmGame_.showCarStatusFrame_[avater_index][s], 80), t+2+12*s-1, 0, 0);
					}
				}
				break;
			case 10:{
				resGame_.DrawSeb(g, gameObject[5], gameObject[6], 120, 0);
				DrawSeb(g, gameObject[5], gameObject[6], resGame_.seb[gameObject[3]], resGame_.img, gameObject[4], gameObject[1], 1000);
				break;
			}
			case 14:
				DrawOwner(g, gameObject[5], gameObject[6], gameObject[3], gameObject[4], owner_);
				break;
			case 15:
				// Slot 1 splits into a map position whose second half is the row and first half
				// the column, read from layer 0 of the factory map.
				short[] tankPos = kairo.unity.util.BitUtil.Split(gameObject[1]);
				DrawTankGauge(g, gameObject[5], gameObject[6], ((game.map.MapChipF)mapFactory_.mapchips_[tankPos[1]][tankPos[0]][0]).GetBuilding());
				break;
			case 16:
				resGame_.DrawSeb(g, gameObject[5], gameObject[6], 68, gameObject[4]);
				// The extra balloon appears only while the store holds more than its maximum.
				if(store_.GetTotal() > store_.GetMax()){
					int y = gameObject[6]-20;
					var ob = frmGame_.GetSelectObject();
					// When the selected object has type 4 the sprite is drawn a second time under
					// a pushed render and blend mode, popped in reverse order right after.
					if(ob != null && ob.type_ == 4){
						g.PushRenderMode(1, 128, 128);
						g.PushBlendMode(1, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP);
						resGame_.DrawSeb(g, gameObject[5], gameObject[6], 68, gameObject[4]);
						g.PopBlendMode();
						g.PopRenderMode();
						// The loop counter makes the balloon bob: y drops by 1 for 4 frames, then
						// returns for 4 frames.
						y -= (kairo.unity.form.FormManager.GetInstance().loopCounter_/4)%2;

						g.PushFont(6);
						string text = "看里面";
						int sw = g.StringWidth(text);
						DrawFukidashiWindow(g, gameObject[5], y, sw-5);
						g.SetColor(172,172,172);
						// The text is drawn twice, first one pixel lower in grey as a shadow, then
						// in the main colour.
						g.DrawString(text, gameObject[5], y-12+1, 2);
						g.SetColor(12,69,EVENT_PAINT_ENABLE);
						g.DrawString(text, gameObject[5], y-12, 2);
						g.PopFont();
					}else{
						// Otherwise the balloon shows the remaining collect time, with a smaller
						// caption 5.5 pixels above it.
						string text = GetTimeTextUnit(store_.GetCollectTime(), true, 2, true, ' ');
						g.PushFont(6);
						int sw = g.StringWidth(text);
						DrawFukidashiWindow(g, gameObject[5], y, sw-5);
						g.SetColor(0,0,0);
						g.DrawString(text, gameObject[5], y-10+0.5f, 2);
						g.SetColor(EVENT_FIRST_RACE_CHAMP,60,60);
						g.DrawString(text, gameObject[5], y-10, 2);
						g.PopFont();

						text = "距放弃";
						g.PushFont(4);
						g.SetColor(0,0,0);
						g.DrawString(text, gameObject[5], y-10-5.5f, 2);
						g.PopFont();
					}
				}
				break;
			case 17:
				short[] buildPos = kairo.unity.util.BitUtil.Split(gameObject[1]);
				game.map.Building build = ((game.map.MapChipF)mapFactory_.mapchips_[buildPos[1]][buildPos[0]][0]).GetBuilding();
				long t1 = 0, t2 = 0;
				if(build != null) {
					// Progress and total time come from construction if it is running, else from
					// an upgrade; with no building or neither state t2 stays 0 and nothing is
					// drawn.
					if(build.isConstruct_) {
						t1 = build.progressConstructTime_;
						t2 = build.model_.GetBuildTime();
					}else if(build.isUpgrade_) {
						t1 = build.progressUpgradeTime_;
						t2 = build.GetUpgradeTime(-1);
					}
				}
				if(t2 != 0) DrawBuildTime(g, gameObject[5], gameObject[6], t1, t2, 1);
				break;
			case 18:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				DrawDuraCircle(g, gameObject[5], gameObject[6], gameObject[4], gameObject[3], 1.0f);
				break;
			case 19:
				// Uses the chip found through slot 11, so this type needs map coordinates there.
				game.map.Building build2 = ((game.map.MapChipF)chip).GetBuilding();
				int dx = gameObject[5] + 30 + 5;
				int dy = gameObject[6] - 30;
				long t3 = build2.laboTask_.passageTime_, t4 = build2.laboTask_.totalTime_;
				DrawBuildTime(g, dx, dy, t3, t4, 0);
				dx -= 35; dy -= 7;
				int scw = 14, sch = 14;
				// The task icon is clipped to a 14x14 box placed 35 pixels left and 7 up from the
				// timer.
				g.PushImageClip(dx, dy, scw, sch);
				// Work tasks show the character of the first queued task (field 8 of its int
				// array); technology tasks show the tech icon scaled from the sprite atlas.
				if(build2.laboTask_.type_ == 1 && 
					build2.laboTask_.workTask_.Size() > 0) {
					int[] wtask = (int[])build2.laboTask_.workTask_.ElementAt(0);
					data.Character pale_c = characters_[wtask[8]];
					DrawChara(g, dx + scw/2, dy + sch, 0, 2, pale_c, 0, -1);
				} else if(build2.laboTask_.type_ == 0) {
					data.TechnologyData tech = build2.laboTask_.target_.Get<data.TechnologyData>();
					int[] atlas = resCom_.seb[8].GetSprite(tech.icon_, 0);
					int x = atlas[3]+1, w = atlas[5]-2;
					int y = w, h = atlas[2] + (atlas[4]-y)/2;
					g.DrawScaledImage(resCom_.img[atlas[1]], dx, dy, scw, sch, h, x, y, w);
				}
				g.PopImageClip();
				break;


			
			case 20:
				resGame_.DrawSeb(g, gameObject[5], gameObject[6], 92, gameObject[4]);
				var selobj = frmGame_.GetSelectObject();
				// Like case 16, a selected object of type 8 gets its sprite redrawn under a pushed
				// render and blend mode.
				if(selobj != null && selobj.type_ == 8){
					g.PushRenderMode(1, 128, 128);
					g.PushBlendMode(1, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP, EVENT_FIRST_RACE_CHAMP);
					resGame_.DrawSeb(g, gameObject[5], gameObject[6], 92, gameObject[4]);
					g.PopBlendMode();
					g.PopRenderMode();
				}
				break;
			case 23:
				// Slot 3 splits into two preset values passed through to DrawNitroBoost.
				short[] preset = kairo.unity.util.BitUtil.Split(gameObject[3]);
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				float n2oPower = 1f;
				// While nitro is switched on the power follows the ignition frame: 1.8 up to frame
				// 1, 2.0 at frame 2, 1.4 at frame 3 and 1.0 after. Otherwise it is nitroPower_ as
				// a fraction, so 50 gives 0.5.
				if(hum.nitroSwitch_) {
					if(hum.nitroIgnitionFrame_ <= 1) n2oPower = 1.8f;
					else if(hum.nitroIgnitionFrame_ == 2) n2oPower = 2f;
					else if(hum.nitroIgnitionFrame_ == 3) n2oPower = 1.4f;
				}else{
					n2oPower = (float)hum.nitroPower_/100;
				}
				DrawNitroBoost(g, gameObject[5], gameObject[6], gameObject[4], preset[0], preset[1], n2oPower);
				break;
			case 24:
				// Sprite 39 is rotated by slot 3 plus 180 degrees; the matrix is popped right
				// after so later objects are not rotated.
				g.PushMatrix(kairo.unity.ui.Matrix.RotateTemporary(gameObject[3]+180, 0, 0));
				resRace_.DrawSeb(g, gameObject[5], gameObject[6], 39, gameObject[4]);
				g.PopMatrix();
				break;
			case 26:
				// Two layered sprites, with slot 3 the frame of the first and slot 4 the frame of
				// the second.
				resRace_.DrawSeb(g, gameObject[5], gameObject[6], 7, gameObject[3]);
				resRace_.DrawSeb(g, gameObject[5], gameObject[6], 8, gameObject[4]);
				break;
			case 27:
				// Slot 3 holds seconds; multiplying by 1000 as a long gives milliseconds. The
				// black copy half a pixel down and right acts as a shadow.
				string timeText = GetTimeTextUnit(gameObject[3]*1000L, true, 3, true, ' ');
				g.PushFont(6);
				g.SetColor(0,0,0);
				g.DrawString(timeText, gameObject[5]+0.5f, gameObject[6]+0.5f, 2);
				g.SetColor(EVENT_FIRST_RACE_CHAMP,EVENT_FIRST_RACE_CHAMP,EVENT_FIRST_RACE_CHAMP);
				g.DrawString(timeText, gameObject[5], gameObject[6], 2);
				g.PopFont();
				break;
			case 28:
				if(gameObject[3] < 10000){ //アイテムPU
					// Item and car indices are (slot 3 % 10000) / 10, so 1234 gives 123; group
					// pick-ups use slot 3 % 10000 as the group index.
					data.ItemData itdata = itemData_[gameObject[3]%10000/10];
					DrawIcon(g, gameObject[5], gameObject[6], itdata, false);
				}else if(gameObject[3] < MOVING_COST1){ //車両PU
					data.CarData cdata = carData_[gameObject[3]%10000/10];
					resCom_.DrawSeb(g, gameObject[5]+1, gameObject[6]+1, 8, 20);
				}else if(gameObject[3] < 30000){ //パーツPU
					game.Group group = groups_[gameObject[3]%10000];
					game.DataPack pack = group.mecData_;
					// Parts draw their type icon shifted down by the parts type offset plus 2;
					// kits draw icon 64.
					if(pack.type_ == game.DataPack.TYPE_PARTS) {
						data.PartsTypeData ptd = pack.Get<game.Parts>().GetPartsType();
						resCom_.DrawSeb(g, gameObject[5], gameObject[6]+ptd.offset_+2, 8, pack.Get<game.Parts>().GetData().GetTypeIcon());
					}
					if(pack.type_ == game.DataPack.TYPE_KIT) {
						resCom_.DrawSeb(g, gameObject[5]+1, gameObject[6]+3, 8, 64);
					}
				}
				break;
			case 29:
				DrawTouchGuide(g, gameObject[5], gameObject[6], gameObject[4]);
				break;
			case 30:
				resGame_.DrawSeb(g, gameObject[5], gameObject[6], 29, gameObject[4]);
				long remCircuit = -1;
				// Save slot 23 holds the entry index, or -1 when there is none, and then nothing
				// is drawn.
				if(save_.ints[23] != -1) {
					data.EntryData entry = entryData_[save_.ints[23]];
					int next = entry.nextCircuit_;
					// The next circuit is one further when save slot 17 is set and this entry's id
					// matches save slot 24.
					if(save_.ints[17] != -1 && entry.id_ == save_.ints[24])
						next++;
					// Remaining time is the circuit's field 4 minus the time since the last race,
					// held at 0 or more. With 5 circuits, next 4 is valid but next 5 leaves
					// remCircuit at -1 and nothing is drawn.
					if(next < entry.circuits_.Length)
						remCircuit = ClampMin(entry.circuits_[next][4] - (GetTimeMillis()-entry.lastRaceTime_), 0L);
				}
				if(remCircuit >= 0){
					int x = gameObject[5]-24, y = gameObject[6]-53+gameObject[4], w = 42, h = 24;
					g.PushFont(8);
					string str = "距赛事";
					if(save_.ints[23] != -1) {
						data.EntryData entry = entryData_[save_.ints[23]];
						// The label changes when the next circuit is the last one in the entry.
						if(entry.nextCircuit_ == entry.circuits_.Length-1) {
							str = LT("距最终战");
						}
					}
					g.SetColor(EVENT_FIRST_RACE_WIN,72,10);
					Util.DrawTextShadow(g, str , x, y+3, w, kairo.unity.ui.Graphics.GetColorOfRGB(EVENT_SMILE_CHAMPION, 222, 214), 2);
					Util.DrawTextShadow(g, GetTimeTextUnit(remCircuit, true, 1, false, ' ') , x, y+13, 34, kairo.unity.ui.Graphics.GetColorOfRGB(EVENT_SMILE_CHAMPION, 222, 214), 4);
					g.PopFont();
				}
				break;
			case 32:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int fkdy = gameObject[6] - 25 + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				fkdy += kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				// The skill name from fukidashiArg_ is drawn in a plain balloon.
				string stext2 = skillData_[hum.fukidashiArg_].name_;
				kairo.unity.ui.Balloon texpoint2 = new kairo.unity.ui.Balloon(stext2, -15972869);
				texpoint2.Draw(g, gameObject[5], fkdy);
				break;
			case 33:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int fkjy = gameObject[6] - 25 + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				fkjy += kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				string stext = itemData_[hum.fukidashiArg_].name_;
				int itemId = hum.fukidashiArg_;
				kairo.unity.ui.Balloon texpointItem = new kairo.unity.ui.Balloon(stext, -15972869);
				// The item balloon reserves 15 pixels left for the icon, drawn at 0.83 scale, and
				// 20 pixels right for sprite 52.
				texpointItem.SetSpace(15, 20, 0, 0, delegate(kairo.unity.ui.Graphics bg, float by, kairo.unity.graphics.RectangleF bleft, kairo.unity.graphics.RectangleF bright){
					bg.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.83f, 0.83f, 0, 0));
					DrawIcon(bg, bleft.left - 7, by - 6, itemData_[itemId], false);
					bg.PopMatrix();
					resCom_.DrawSebAnchor(bg, bright.right, by+1, 52, 0, 4);
				});
				texpointItem.Draw(g, gameObject[5], fkjy);
				break;
			case 34:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				data.Character preCh = hum.GetCharacter();
				DrawEnergyGauge(g, gameObject[5], gameObject[6], preCh.energy_, preCh.GetEnergyMax(), 0.5f);
				break;
			case 35:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int numy = gameObject[6] + kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4], 0);
				numy += (int)kairo.unity.graph.Graph.Easing(3, 0, 4, gameObject[4]-25, 0);
				int numexp = hum.acquireExp_;
				// Reserved width is sprite 79's width plus sprite 24's width times (figures + 1)
				// plus 1.
				int w3 = resCom_.seb[79].GetBoundingRect()[2]+resCom_.seb[24].GetBoundingRect()[2]*(Util.GetNumFigures(numexp)+1)+1;
				int jump = 0;
				// The number hops with acquireExpFrame_: frames 1 to 4 lift it by 1, 2, 2, 1
				// pixels, and any other frame by 0.
				if(hum.acquireExpFrame_ == 1) jump = 1;
				if(hum.acquireExpFrame_ == 2) jump = 2;
				if(hum.acquireExpFrame_ == 3) jump = 2;
				if(hum.acquireExpFrame_ == 4) jump = 1;
				kairo.unity.ui.Balloon texpoint3 = new kairo.unity.ui.Balloon(string.Empty, -15972869);
				// Seb is cleared so the balloon is drawn without its usual sprite.
				texpoint3.Seb = null;
				texpoint3.SetSpace(w3, 0, 0, 0, delegate(kairo.unity.ui.Graphics gra, float fy, kairo.unity.graphics.RectangleF left, kairo.unity.graphics.RectangleF right){
					resCom_.DrawSeb(gra, left.left, fy-0.5f, 79);
					DrawNumImage(gra, 172, ":", numexp, string.Empty, left.left+resCom_.seb[79].GetBoundingRect()[2]+1, fy-1-jump, 0, 0);
				});
				texpoint3.Draw(g, gameObject[5], numy);
				break;
			case 36:
				hum = (game.Human)allHumans_.ElementAt(gameObject[1]);
				int att = hum.attention_;
				kairo.unity.ui.Balloon texpoint4 = new kairo.unity.ui.Balloon(string.Empty, -15972869);
				texpoint4.Seb = null;
				texpoint4.SetSpace(47, 0, 0, 0, delegate(kairo.unity.ui.Graphics gra, float fy, kairo.unity.graphics.RectangleF left, kairo.unity.graphics.RectangleF right){
					AppData inst = AppData.GetInstance();
					int X = (int)left.left;
					inst.resRace_.DrawSeb(gra, X, (int)fy, 73, 0);
					// Attention is passed as a fraction of 1000, so an attention of 75 becomes
					// 750.
					inst.DrawSeb(gra, X, (int)fy, resRace_.seb[73], resRace_.img, 1, att*1000/100, 1000);
				});
				texpoint4.Draw(g, gameObject[5], gameObject[6]);
				break;
			case 38:
				int iconOffsetY = 0;
				// Counts of 5 or more lift the icon by 2 pixels and add sprite 148 above it.
				if(gameObject[3] >= 5) iconOffsetY = -2;
				float itemX2 = gameObject[5]-13, itemY2 = gameObject[6]-25+iconOffsetY;
				// A count of 0 shows the balloon with the scaled sprite 144; any other count shows
				// sprite 143 with the icon of item 510 and the number.
				if(gameObject[3] == 0){
					data.ItemData item = itemData_[5];
					kairo.unity.ui.Balloon texpoint5 = new kairo.unity.ui.Balloon("不足", kairo.unity.ui.Graphics.GetColorOfRGB(EVENT_FIRST_RACE_CHAMP,0,0));
					texpoint5.SetSpace(14, 0, 0, 0, delegate(kairo.unity.ui.Graphics gra, float fy, kairo.unity.graphics.RectangleF left, kairo.unity.graphics.RectangleF right){
						gra.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.8f, 0.8f, 0, 0));
						resGame_.DrawSeb(gra, left.left-3, fy-5, 144);
						gra.PopMatrix();
					});
					texpoint5.Draw(g, gameObject[5], gameObject[6]);
				}else{
					resGame_.DrawSeb(g, gameObject[5], gameObject[6], 143, 0);
					DrawIcon(g, itemX2, itemY2, itemData_[510], false);
					DrawNumImage(g, 24, gameObject[3],
						itemX2+15, itemY2+5, 0, 0);
					if(gameObject[3] >= 5){
						resCom_.DrawSebAnchor(g, gameObject[5], gameObject[6]-12, 148, 2);
					}
				}
				break;
			case 39:
				short[] buildPreset = kairo.unity.util.BitUtil.Split(gameObject[3]);
				int bX = gameObject[5], bY = gameObject[6];
				game.map.Building buildDetail = ((game.map.MapChipF)mapFactory_.mapchips_[buildPreset[1]][buildPreset[0]][0]).GetBuilding();
				if(buildDetail != null){
					int mode = gameObject[4], counter = gameObject[8];
					// Local coordination is only begun when a building exists and is ended in the
					// same block, so the two calls stay paired.
					g.BeginLocalCoordination(ref bX, ref bY);
					int aX = FUKIDASHIPARAM[mode][0];
					int realY = GetFukidashiY(bY, mode, counter);
					int bnum = buildDetail.drawFukidashiArg_;
					// Width is 9 plus 8 per figure plus 10; with bnum of -120 and three figures
					// that is 43.
					int numberWidth = 9
						+ Util.GetNumFigures(System.Math.Abs(bnum))*8
						+ 10;
					kairo.unity.ui.Balloon texpoint6 = new kairo.unity.ui.Balloon(buildDetail.model_.effOmit_, -15972869);
					texpoint6.SetSpace(0, numberWidth, 0, 0, delegate(kairo.unity.ui.Graphics bg, float by, kairo.unity.graphics.RectangleF bleft, kairo.unity.graphics.RectangleF bright){
						// Sign picks sprite 24 for zero or positive and 25 for negative; the
						// number itself is drawn as an absolute value.
						int p = bnum >= 0 ? 24 : 25;
						resCom_.DrawSebAnchor(bg, bright.right, bright.top-1, p, 13, 4);
						DrawNumImage(bg, p, ";",
							System.Math.Abs(bnum), string.Empty, bright.right-10, bright.top-1, 0, 4);
					});
					texpoint6.Draw(g, bX, realY);
					g.EndLocalCoordination();
				}
				break;
			case 40:
				int ekX = gameObject[5], ekY = gameObject[6];
				// Only entries with a winning record draw that car, with character 10 as its
				// driver.
				if(entryData_[gameObject[3]].winningRecord_ != null) {
					game.CarRecord rowCar = entryData_[gameObject[3]].winningRecord_;
					game.paint.PaintCar pc = new game.paint.PaintCar(rowCar.GetData(),
							gameObject[4], rowCar.color_, rowCar.grade_, false,0, 0, 0, 0);
					DrawCar(g, ekX, ekY, 
						new game.paint.PaintCar(rowCar.GetData(),
							gameObject[4], rowCar.color_, rowCar.grade_, false,0, 0, 0, 0), 
						new game.paint.PaintChara(characters_[10], 5, -1, 0, -1),
						1, -1);
				}
				break;
			}
			// Undoes the slot 9 mode: a blend pop for mode 3, a render pop for the other modes.
			if(render_mode != -1) {
				if(render_mode == 3){
					g.PopBlendMode();
				}else{
					g.PopRenderMode();
				}
			}
			// Removes the light-map blend pushed for objects with map coordinates.
			if(isPopLightMode) g.PopBlendMode();
		}
	}


}

}
