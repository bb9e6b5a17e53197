/*
 * Draws three sub-screens of the form. The head-select screen paints the form beneath it, dims it,
 * and shows a swipe list that previews each head on owner_, plus a scrollbar that fades out. The
 * equip-parts screen draws the car with a stat panel, lists candidate parts with touch regions,
 * and shows a detail and help area. When the list has focus, the stat panel briefly puts the
 * selected part in car_.parts_[arg1_] to read the new stats, then puts parts_ back. The
 * compose-execute screen draws z-sorted animated objects by type, then stat rows with gain labels
 * from qlist1_, then a footer message that enables touch from frame 8. All three are driven by
 * shared counters and modes such as frame_, mode_, value1_, value2_ and loopCounter_.
 */
#pragma warning disable 109
using System;
using form;
using game;
using game.ui;
using kairo;
using kairo.unity.form;
using kairo.unity.ui;
using kairo.unity.graph;
using surface;
using data;
using main;
using kairo.unity;
using kairo.unity.m3d4.util3d;
using game.paint;
using kairo.unity.surface;

namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Assumes the form at this form's index minus one in formMan_ exists and is a SubForm,
		/// because the cast has no check.
		/// </summary>
		void TYPE_HEAD_SELECT_Draw( kairo.unity.ui.Graphics g)
		{
			g.PushOrigin(0, 0, false);
			// Touch registration is off while the lower form draws, so that form adds no touch
			// regions under the overlay; forceDraw_ is raised only for the length of that call.
			view_.SetTouchRegistEnable(false);
			int num = formMan_.GetFormIndex(this);
			SubForm subForm = (SubForm)formMan_.GetForm(num - 1);
			subForm.forceDraw_ = true;
			subForm.Draw(g);
			subForm.forceDraw_ = false;
			view_.SetTouchRegistEnable(true);
			// Alpha 128 of 255 black over the whole game area dims the lower form.
			g.SetColor(0, 0, 0, 128);
			g.FillRect(0f, 0f, view_.GetGameWidth(), view_.GetGameHeight());
			// The row is item height plus 100 tall and centred at two-thirds of the screen height;
			// for example, height 320 and item height 60 give a row of 160 starting at 213 - 80 =
			// 133.
			int num2 = swipeBox_.ItemHeight + 100;
			int num3 = (int)(view_.GetGameHeight() / 1.5f) - num2 / 2;
			swipeBox_.Draw(g, 0, num3, view_.GetGameWidth(), num2, delegate(kairo.unity.ui.Graphics g2, int x, int y, int width, int height, SwipeBox.SwipeItem item)
			{
				// The delegate draws on the outer g, not g2. The title image is drawn at half
				// scale, and the number shown is Index + 1, so the first item reads 1.
				g.PushMatrix(kairo.unity.ui.Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
				apdat_.resTitle_.DrawSeb(g, x, y, 15);
				g.PopMatrix();
				apdat_.DrawNumImage(g, TYPE_MODELCAR_INFO, item.Index + 1, x + TYPE_ENTRY_GRANDPRIX, y + 6, 0, 2);
				// owner_.head_ is set to each item's head so DrawOwner previews it; after the list
				// draws, it holds the head of the last item drawn.
				owner_.head_ = list1_[item.index_];
				apdat_.DrawOwner(g, x + width / 2 - 2, y + height, 27, apdat_.GetBodyFrame(27, loopCounter_), owner_);
			});
			int scrollValue = swipeBox_.GetScrollValue();
			int scrollLargeChange = swipeBox_.GetScrollLargeChange();
			int scrollMaximum = swipeBox_.GetScrollMaximum();
			// num4 is the scrollbar alpha. It stays 0 while value1_ is 0; otherwise it is eased
			// from 255 toward 0 over 20 steps using value1_ - 20.
			int num4 = 0;
			if (value1_ > 0)
			{
				num4 = Graph.Easing(255, 0, 20, value1_ - 20, 0);
			}
			// The bar shows only when the content is longer than one page and the alpha is
			// non-zero.
			if (scrollMaximum > scrollLargeChange && num4 != 0)
			{
				g.PushRenderMode(1, num4, 255 - num4);
				int x2 = 0;
				int num5 = num3 + num2 / 2 + 35;
				int gameWidth = view_.GetGameWidth();
				apdat_.DrawSebRepeat(g, apdat_.resCom_, x2, num5, 141, 0, gameWidth);
				// The thumb width is in proportion to the page; for example, a page of 240, a
				// maximum of 720 and a width of 240 give 80. Its x is eased from 0 to width minus
				// thumb as scrollValue goes from 0 to scrollMaximum.
				int num6 = scrollLargeChange * gameWidth / scrollMaximum;
				int x3 = Graph.Easing(0, gameWidth - num6, scrollMaximum, scrollValue, 0);
				apdat_.DrawSebRepeat(g, apdat_.resCom_, x3, num5, 141, 1, num6);
				g.PopRenderMode();
			}
			g.PopOrigin();
		}

		void TYPE_EQUIP_PARTS_Draw( kairo.unity.ui.Graphics g)
		{
			// The returned window array is used here as [6] content top, [7] right edge, [8]
			// bottom, [9] left edge and [10] width.
			int[] array = DrawWindow(g, 218, 206, MyFormBase.LT("变更部件"), 8, 44, 21, 4);
			int num = array[9] + 10;
			int num2 = GetBoxHeaderY(array[6]);
			game.DataPack dataPack = null;
			// A select_ outside the list leaves dataPack null, so the stats show no comparison and
			// the footer shows the prompt.
			if (0 <= select_ && select_ < ary1_.Size())
			{
				dataPack = (game.DataPack)ary1_.ElementAt(select_);
			}
			int part_ = -1;
			if (car_.id_ == apdat_.save_.ints[30])
			{
				part_ = apdat_.save_.ints[29];
			}
			else if (car_.id_ == apdat_.save_.ints[32])
			{
				part_ = apdat_.save_.ints[31];
			}
			if (part_ != -1 && apdat_.characters_[part_].GetTeamId() != 0)
			{
				part_ = -1;
			}
			apdat_.DrawDuraCircle(g, array[9] + 24 + 10, array[6] - 14, car_.durability_, car_.GetSpeck(0, true, true), 1f);
			apdat_.DrawCar(g, array[9] + 24 + 10, array[6] - 14, new PaintCar(car_, 4, 0, 0, 0).SetLoop(loopCounter_), 0, -1);
			g.PushFont(8);
			// Slot i goes in column i / 3 and row i % 3. The -1 entry leaves column 1, row 1
			// empty, so stat 7 sits alone at column 1, row 2.
			int[] array2 = new int[]
			{
				1,
				2,
				3,
				0,
				-1,
				7
			};
			for (int i = 0; i < array2.Length; i++)
			{
				int num3 = array2[i];
				if (num3 != -1)
				{
					int num4 = array[6] - 35 + i % 3 * 12;
					int[] array3 = apdat_.GetEvenlyDivisionArea(array[9] + 80, array[7] - 10, 10, i / 3, 2, true);
					// In the left column the value's right edge moves 5 right; in the right column
					// the label start moves 5 right.
					if (i / 3 == 0)
					{
						array3[1] += 5;
					}
					else
					{
						array3[0] += 5;
					}
					int num5 = car_.durability_;
					int colorOfRGB = kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30);
					int num6 = car_.GetSpeck2(num3, true, true);
					int num7;
					// num6 is the current stat and num7 is the stat with the candidate in slot
					// arg1_; a null dataPack previews removing the part. The slot is then set back
					// to parts_, so parts_ must be the part already equipped in that slot, or this
					// draw changes the car.
					if (focus_ == 1)
					{
						Parts parts = (dataPack == null) ? null : dataPack.Get<Parts>();
						int[] equipDurability = car_.GetEquipDurability(arg1_, parts);
						num5 = equipDurability[0];
						car_.parts_[arg1_] = parts;
						num7 = car_.GetSpeck2(num3, true, true);
						car_.parts_[arg1_] = parts_;
						// Stat 7 is coloured the other way from the others: a rise turns red and a
						// fall turns blue, while other stats turn blue when they rise and red when
						// they fall.
						if (num3 == 7)
						{
							if (num6 < num7)
							{
								colorOfRGB = kairo.unity.ui.Graphics.GetColorOfRGB(255, 0, 0);
							}
							if (num6 > num7)
							{
								colorOfRGB = kairo.unity.ui.Graphics.GetColorOfRGB(60, 60, 255);
							}
						}
						else
						{
							if (num6 < num7)
							{
								colorOfRGB = kairo.unity.ui.Graphics.GetColorOfRGB(0, 0, 255);
							}
							if (num6 > num7)
							{
								colorOfRGB = kairo.unity.ui.Graphics.GetColorOfRGB(255, 60, 60);
							}
						}
					}
					else
					{
						num7 = car_.GetSpeck2(num3, true, true);
					}
					// The durability row shows the (possibly previewed) current durability over
					// the stat value num7.
					if (num3 == 0)
					{
						g.SetColor(60, 100, 200);
						g.DrawString("耐久", array3[0], num4);
						g.SetColor(colorOfRGB);
						g.SetColor(30, 30, 30);
						g.DrawString(num5 + "/" + num7, array3[1], num4, 4);
					}
					else if (num3 == 7)
					{
						g.SetColor(colorOfRGB);
						g.DrawString(CarData.GetSpeckText(num3, num7, false, true), array3[1], num4, 4);
					}
					else
					{
						g.SetColor(60, 100, 200);
						g.DrawString(CarData.SPECKNAMES2[num3], array3[0], num4);
						g.SetColor(30, 30, 30);
						g.DrawString(CarData.GetSpeckText(num3, num7, false, true), array3[1] - 16 - 1, num4, 4);
						// The delta is the new stat minus the old one; 120 to 135 prints "+15",
						// and a negative delta brings its own minus sign, so only a positive one
						// gets a prefix.
						int num8 = num7 - num6;
						if (num8 != 0)
						{
							g.SetColor(colorOfRGB);
							g.DrawString(((num8 > 0) ? "+" : string.Empty) + num8, array3[1] - 16, num4);
						}
					}
				}
			}
			g.PopFont();
			DrawScroll(g, array, ary1_.Size(), 5, 0, 131072);
			num2 = array[6] + 9;
			g.PushFont(10);
			// Five rows are drawn from scrollValue_, 20 px apart; indices past the end of ary1_
			// are skipped.
			for (int j = 0; j < 5; j++)
			{
				int num9 = scrollValue_ + j;
				if (num9 < ary1_.Size())
				{
					game.DataPack dataPack2 = (game.DataPack)ary1_.ElementAt(num9);
					Parts parts2 = (dataPack2 == null) ? null : dataPack2.Get<Parts>();
					if (parts2 != null)
					{
						apdat_.DrawIcon(g, array[9] + 10, num2 - 3, parts2, true, true, 50);
					}
					int num10 = array[9] + 10 + 20;
					// Reference equality marks the row that holds the part currently equipped.
					if (parts_ != null && parts_ == parts2)
					{
						g.SetColor(AppData.COLOR_SELECTED);
						g.FillRect(num10 - 1, num2 - 2, array[7] - 10 - num10 + 2, 14f);
					}
					int num11 = (select_ != num9) ? kairo.unity.ui.Graphics.GetColorOfRGB(30, 30, 30) : AppData.COLOR_SELECT_TEXT;
					// A pack whose opt_[0] is 0 is greyed.
					if (dataPack2 != null && dataPack2.opt_ != null && dataPack2.opt_[0] == 0)
					{
						num11 = kairo.unity.ui.Graphics.GetColorOfRGB(128, 128, 128);
					}
					// The focused selection highlight starts at the window margin num for the null
					// "remove" row, which has no icon, and at the text column otherwise.
					if (select_ == num9 && focus_ == 1)
					{
						int num12 = num10;
						if (parts2 == null)
						{
							num12 = num;
						}
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(num12 - 1, num2 - 2, array[7] - 10 - num12 + 2, 14f);
					}
					if (parts2 == null)
					{
						g.SetColor(num11);
						g.DrawString("[卸下部件]", array[9] + array[10] / 2, num2, 2);
					}
					else
					{
						data.PartsData partsData = parts2.GetData();
						// In mode 0 a row shows name, part type and fuel cost. In other modes the
						// name is clipped to 60 px and performance boxes 45 wide are laid out to
						// its right, 50 apart, from a start pulled left by (w + 5) times
						// AppData.ClampMax of the count minus one. Drawing stops at the first box
						// for which DrawPartsPerfomanceInfo returns false.
						if (mode_ == 0)
						{
							g.SetColor(num11);
							g.DrawString(dataPack2, num10, num2, 0);
							g.SetColor(60, 100, 200);
							g.DrawString(parts2.GetPartsType().name_, array[7] - 70, num2, 2);
							g.SetColor(num11);
							g.DrawString(apdat_.GetFuelText(parts2.GetFuelCost(-1)), array[7] - 10, num2, 4);
						}
						else
						{
							g.PushClip(num10, num2 - 2, 60f, 14f);
							g.SetColor(num11);
							g.DrawString(dataPack2, num10, num2, 0);
							g.PopClip();
							int w = 45;
							int num13 = array[7] - 10 - w;
							num13 -= (w + 5) * AppData.ClampMax(partsData.displayPerformances_.Length - 1, 1);
							for (int k = 0; k < partsData.displayPerformances_.Length; k++)
							{
								bool flag = DrawPartsPerfomanceInfo(g, num13, num2, w, partsData.displayPerformances_[k], parts2, null, 10);
								if (!flag)
								{
									break;
								}
								num13 += w + 5;
							}
						}
						if (apdat_.CheckWorkEvolution(dataPack2))
						{
							apdat_.DrawWorkEvolutionMark(g, array[9] - 8, num2 - 3, dataPack2, 0);
						}
					}
					// The touch value ORs 131072 with the row's list index, so the handler can
					// recover which entry was tapped.
					surface.GameView.AddTouch(g, 11, num10 - 1, num2 - 2, array[7] - 10 - num10 + 2, 14, 131072 | num9, TouchOption.Create(16).ExtendValues(1441793));
					num2 += 20;
				}
			}
			// The detail area for the selected part begins 19 px above the window bottom, under a
			// rule.
			num2 = array[8] - 19;
			g.SetColor(AppData.COLOR_RULED_LINE);
			g.DrawLine(array[9] + 2, num2, array[7] - 3, num2, 1f);
			num2 += 4;
			if (dataPack != null)
			{
				Parts parts3 = dataPack.Get<Parts>();
				DrawPartsInfo(g, array[9] + 5, num2, array[10] - 10, parts3, null, false, 10);
			}
			g.PopFont();
			num2 = GetBoxFooterY(array[8]);
			if (dataPack != null && focus_ == 1)
			{
				// A pack of type 1 takes its text from Parts; any other type is read as PartsData.
				string str = (dataPack.type_ == game.DataPack.TYPE_PARTS) ? dataPack.Get<Parts>().GetExplain() : dataPack.Get<data.PartsData>().explain_;
				g.SetColor(60, 100, 200);
				g.DrawString(str, 120f, num2, 2);
			}
			else
			{
				g.SetColor(60, 100, 200);
				g.DrawString("请选择要装备的部件", 120f, num2, 2);
			}
		}
		void TYPE_COMPOSE_EXECUTE_Draw( kairo.unity.ui.Graphics g)
		{
			// The window is 216 tall less 42 for a part (one stat row) or less 20 for a car
			// (two-column stat rows).
			int num = 216;
			if (parts_ != null)
			{
				num -= 42;
			}
			else
			{
				num -= 20;
			}
			int[] array = DrawWindow(g, 206, num, MyFormBase.LT("进行合成"), 8, 8, 21, 4);
			int num2 = array[9] + 10;
			int num3 = GetBoxHeaderY(array[6]);
			int num4 = array[9] + 10;
			int num5 = array[6] + 5;
			int num6 = array[10] - 20 - 1;
			int num7 = 95;
			int num8 = num5 + 5;
			// num9 is the base line that objects stand on, set from the second image's height. It
			// is 10 higher when value2_ is 1, and in mode 0 it slides from -10 to 0 over 10
			// frames.
			int num9 = num8 + resEvents_[2].seb[1].GetBoundingRect()[3] - 14;
			if (value2_ == 1)
			{
				num9 -= 10;
			}
			if (mode_ == 0)
			{
				num9 += Graph.Easing(-10, 0, 10, frame_, 0);
			}
			resEvents_[2].DrawSebAnchor(g, num4 + num6 / 2, num5, 0, 2, 2);
			resEvents_[2].DrawSebAnchor(g, num4 + num6 / 2, num8, 1, 0, 2);
			// Sorting first makes overlapping objects draw back to front.
			objMan_.ZSort();
			foreach (game.MyObject current in objMan_.list_)
			{
				if (!current.kill)
				{
					if (current.seb != null)
					{
						if (current.seb != null)
						{
							if (current.frame >= 0)
							{
								if (current.count >= 0)
								{
									// Image objects draw only when both frame and count are
									// non-negative, raised by their height h.
									current.seb.DrawFrame(g, (int)current.x, (int)current.y - (int)current.h + num9, current.seb.GetManager().img, current.frame, -1);
								}
							}
						}
					}
					else if (current.type == 0)
					{
						game.DataPack data = current.data;
						int num10 = 0;
						bool flag = false;
						// For the first counts of state 1 the item flashes: counts 0 and 3 offset
						// it by 1, counts 1 and 2 by 2. An additive white blend eases from 255
						// toward 0 over 5 counts, and flag makes sure the pop matches the push.
						if (current.state == 1 && current.count < 10)
						{
							if (current.count == 0 || current.count == 3)
							{
								num10 = 1;
							}
							if (current.count == 1 || current.count == 2)
							{
								num10 = 2;
							}
							int blendParam = Graph.Easing(255, 0, 5, current.count, -80);
							g.PushBlendMode(1, 255, 255, 255, blendParam);
							flag = true;
						}
						if (data.type_ == game.DataPack.TYPE_CAR)
						{
							apdat_.DrawCar(g, (int)current.x, (int)current.y + num9 - (int)current.h, new PaintCar(data.Get<Car>(), 1, 0, 0, num10), 0, -1);
						}
						else
						{
							apdat_.DrawPartsShadow(g, (int)current.x, (int)current.y + num9, data.Get<Parts>(), 100, true, -1);
							apdat_.DrawParts(g, (int)current.x, (int)current.y + num9 - (int)current.h + num10, data.Get<Parts>(), 100, apdat_.GetDrawParts(false, false, true, true, true), true, false);
						}
						if (flag)
						{
							g.PopBlendMode();
						}
					}
					else if (current.type == 1)
					{
						game.DataPack data2 = current.data;
						int num11 = 120;
						int num12 = num9 - 16;
						float num13 = 1f;
						float param = 0f;
						int blendParam2 = 0;
						// State 1 fades a material icon in while its orbit radius grows from 30 to
						// 50. State 2 shrinks the radius to 0 and the scale to 0.3, and adds 1000
						// to pick the blend path; after count - 2 passes 5 it is hidden.
						if (current.state == 1)
						{
							param = Graph.Easing(30, 50, 4, current.count, 80);
							blendParam2 = Graph.Easing(0, 255, 4, current.count, 80);
						}
						else if (current.state == 2)
						{
							param = Graph.Easing(50, 0, 5, current.count - 2, -80);
							blendParam2 = 1000 + Graph.Easing(0, 255, 5, current.count, 80);
							num13 = Graph.Easing(num13, 0.3f, 5f, current.count - 2, -80f);
							if (current.count - 2 > 5)
							{
								blendParam2 = 0;
							}
						}
						if (blendParam2 <= 0)
						{
							continue;
						}
						// Sin for x and minus cos for y put angle 0 straight above the centre x of
						// 120.
						num11 = (int)(num11 + FastMath.Sin(current.angle) * param);
						num12 = (int)(num12 - FastMath.Cos(current.angle) * param);
						// The thousands digit picks the mode and the remainder is its strength;
						// for example, 1128 gives mode 1 (additive white) with 128, while a value
						// under 1000 uses render-mode alpha.
						int num14 = blendParam2 / 1000;
						blendParam2 %= 1000;
						if (num14 == 0)
						{
							g.PushRenderMode(1, blendParam2, 255 - blendParam2);
						}
						else if (num14 == 1)
						{
							g.PushBlendMode(1, 255, 255, 255, blendParam2);
						}
						kairo.unity.ui.Matrix value = kairo.unity.ui.Matrix.Scale(num13 * 0.67f, num13 * 0.67f, 0f, 0f);
						g.PushMatrix(value);
						apdat_.resGame_.DrawSeb(g, num11, num12, 39);
						g.PopMatrix();
						g.PushMatrix(kairo.unity.ui.Matrix.Scale(num13, num13, 0f, 0f));
						g.PushMatrix(kairo.unity.ui.Matrix.Translate(-8f, -8f));
						if (data2.type_ == game.DataPack.TYPE_CAR)
						{
							apdat_.DrawIcon(g, num11, num12, data2.Get<Car>(), false);
						}
						else if (data2.type_ == game.DataPack.TYPE_KIT)
						{
							apdat_.DrawIcon(g, num11, num12, data2.Get<CarKit>(), false);
						}
						else if (data2.type_ == game.DataPack.TYPE_PARTS)
						{
							apdat_.DrawIcon(g, num11, num12, data2.Get<Parts>(), false, false, 50);
						}
						else if (data2.type_ == game.DataPack.TYPE_ITEM)
						{
							apdat_.DrawIcon(g, num11, num12, data2.Get<ItemData>(), false);
						}
						g.PopMatrix();
						g.PopMatrix();
						// The glow image is drawn again over the icon at a fixed 64/191 render
						// mode.
						g.SetRenderMode(1, 64, 191);
						g.PushMatrix(value);
						apdat_.resGame_.DrawSeb(g, num11, num12, 39);
						g.PopMatrix();
						g.SetRenderMode();
						if (num14 == 0)
						{
							g.PopRenderMode();
						}
						else if (num14 == 1)
						{
							g.PopBlendMode();
						}
					}
					else if (current.type == 2)
					{
						int num15 = 2;
						// The label image, a 2 px gap and list1_[0]'s digits are centred on x =
						// 120; for example, a label 30 wide, digits 8 wide and a value of 150 give
						// 30 + 2 + 24 = 56, so drawing starts at 92.
						int length = apdat_.resCom_.seb[79].GetBoundingRect()[2] + num15 + apdat_.resCom_.seb[21].GetBoundingRect()[2] * main.Util.GetNumFigures(this.list1_[0]);
						int num16 = 120 - length / 2;
						int num17 = Graph.Easing(num9 - 30, num9 - 55, 5, current.count, 80);
						apdat_.resCom_.DrawSeb(g, num16, num17 + 1, 79, 0);
						num16 += apdat_.resCom_.seb[79].GetBoundingRect()[2] + num15;
						apdat_.DrawNumImage(g, 173, this.list1_[0], num16, num17, 0, 0);
						// When value1_ is 1, an extra image flashes from count 4: it fades 255 to
						// 0 while scaling 2 to 0.95 over 5 counts, is held at scale 1 at step 6,
						// then pulses 0 to 128 on a 20-count cycle.
						if (this.value1_ == 1)
						{
							int num18 = current.count - 4;
							if (num18 >= 0)
							{
								int num19 = Graph.Easing(255, 0, 5, num18, -80);
								if (num18 >= 5)
								{
									num19 = main.Util.Easing2(0, 128, 20, (num18 - 5) % 20, 0);
								}
								g.PushBlendMode(1, 255, 255, 255, num19);
								float num20 = Graph.Easing(2f, 0.95f, 5f, num18, 80f);
								if (num18 == 6)
								{
									num20 = 1f;
								}
								g.PushMatrix(kairo.unity.ui.Matrix.Scale(num20, num20, 0f, 0f));
								apdat_.resGame_.DrawSebAnchor(g, 120f, num9 - 41, 40, 0, 2);
								g.PopMatrix();
								g.PopBlendMode();
							}
						}
					}
					else if (current.type == 3)
					{
						// Level and experience come from car_ when it is set, otherwise from
						// parts_, so one of the two must be non-null.
						int level_ = (this.car_ != null) ? this.car_.level_ : this.parts_.level_;
						int exp_ = (this.car_ != null) ? this.car_.exp_ : this.parts_.exp_;
						int num21 = (this.car_ != null) ? this.car_.GetNextExp() : this.parts_.GetNextExp();
						int rare = (this.car_ != null) ? this.car_.GetRare() : this.parts_.GetRare();
						int num22 = num5 + num7 - 3;
						apdat_.DrawSebLevel(g, num2 + 1, num22, rare, 64);
						apdat_.DrawLevel(g, num2 + 18, num22, this.car_, null, this.parts_, level_, false, 65);
						int num23 = num2 + 60;
						apdat_.resCom_.DrawSebAnchor(g, num23 - 1, num22, 79, 0, 68);
						apdat_.DrawSebGauge(g, num23, num22 - 9, num2 + num6 - 1 - num23, 65, exp_, num21, 0, 3);
					}
					else if (current.type == 4)
					{
						// This image rises one pixel per count and fades out over 5 counts after
						// count 15.
						int blendParam3 = Graph.Easing(255, 0, 5, current.count - 15, 0);
						g.SetRenderMode(1, blendParam3, 255 - blendParam3);
						g.PushMatrix(kairo.unity.ui.Matrix.Scale(0.67f, 0.67f, 0f, 0f));
						apdat_.resCom_.DrawSeb(g, 120f, num9 - 16 - current.count, 56);
						g.PopMatrix();
						g.SetRenderMode();
					}
				}
			}
			// Drawn after the objects, this black cover fades the display box in from 255 to 0
			// over 10 frames.
			if (mode_ == 0)
			{
				int a = Graph.Easing(255, 0, 10, frame_, 0);
				g.SetColor(0, 0, 0, a);
				g.FillRect(num4, num5, num6, num7);
			}
			num3 = num5 + num7 + 8;
			if (car_ != null)
			{
				// Car stats use two columns by index % 2 and rows 21 px apart by index / 2.
				// qlist1_[stat][1] is the gain shown in blue, and [2] slides that label in from 5
				// px left over 3 steps.
				int num24 = 0;
				while (num24 < CarData.MAINSPECKS.Length)
				{
					int num25 = CarData.MAINSPECKS[num24];
					int[] array2 = apdat_.GetEvenlyDivisionArea(array[9] + 10, array[7] - 10, 10, num24 % 2, 2, true);
					int num26 = num3 + num24 / 2 * 21;
					g.SetColor(30, 30, 30);
					apdat_.DrawNumImage(g, 24, car_.GetSpeck(num25, true, true), array2[1] - 30, num26 + 1, 0, 4);
					if (qlist1_[num25][1] != 0)
					{
						g.SetColor(0, 0, 255);
						g.DrawString("+" + qlist1_[num25][1], array2[1] - 30 + 2 + Graph.Easing(-5, 0, 3, qlist1_[num25][2], 80), num26);
					}
					g.SetColor(60, 100, 200);
					g.DrawString(CarData.SPECKNAMES[num25], array2[0], num26);
					num26 += 21;
					num24++;
				}
			}
			else
			{
				data.PartsData partsData = parts_.GetData();
				// Part performances all share the row num3, alternating columns. The qlist1_ index
				// here is the performance id, not a car stat id.
				for (int num31 = 0; num31 < partsData.displayPerformances_.Length; num31++)
				{
					int num32 = partsData.performance_[partsData.displayPerformances_[num31]][0];
					int[] array3 = apdat_.GetEvenlyDivisionArea(array[9] + 10, array[7] - 10, 10, num31 % 2, 2, true);
					// Performance ids 12 to 15 are drawn with the full info box and end the loop.
					if (num32 == 12 || num32 == 13 || num32 == 15 || num32 == 14)
					{
						DrawPartsPerfomanceInfo(g, array3[0], num3, array3[1] - array3[0], partsData.displayPerformances_[num31], parts_, null, 10);
						break;
					}
					g.SetColor(30, 30, 30);
					if (parts_.GetPerformance(num32) >= 0)
					{
						apdat_.DrawNumImage(g, 24, parts_.GetPerformance(num32), array3[1] - 30, num3 + 1, 0, 4);
					}
					else
					{
						// Negative values are drawn as their absolute value with number image set
						// 25 and a prefix string.
						apdat_.DrawNumImage(g, 25, ";", System.Math.Abs(parts_.GetPerformance(num32)), string.Empty, array3[1] - 30, num3 + 1, 0f, 4);
					}
					if (qlist1_[num32][1] != 0)
					{
						g.SetColor(0, 0, 255);
						g.DrawString("+" + qlist1_[num32][1], array3[1] - 30 + 2 + Graph.Easing(-5, 0, 3, qlist1_[num32][2], 80), num3);
					}
					g.SetColor(60, 100, 200);
					g.DrawString(data.PartsData.PERNAMES[num32], array3[0], num3);
				}
			}
			num3 = GetBoxFooterY(array[8]);
			// In mode 5 the footer text rises 2 px per frame, from 14 px below into a 12 px clip.
			// From frame 8 a corner image animates, touch 2 is registered and switch1_ is set.
			if (mode_ == 5)
			{
				g.PushClip(0f, num3, 240f, 12f);
				g.SetColor(30, 30, 30);
				g.DrawString2(text_, 120f, num3 + AppData.ClampMin(14 - frame_ * 2, 0), 2);
				g.PopClip();
				if (frame_ >= 8)
				{
					apdat_.resCom_.seb[4].Frame();
					apdat_.resCom_.seb[4].Draw(g, array[7] - 5, array[2] - 5, apdat_.resCom_.img, -1);
					surface.GameView.AddTouch(2);
					switch1_ = true;
				}
			}
		}
	}
}
