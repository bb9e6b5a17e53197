/*
 * Draws game sprites for AppData. The sprites are frame-based sprite lists from Seb objects, drawn
 * as characters, residents, owners and cars, along with a few geometry, number-format and
 * scroll-bar helpers. Each Seb frame yields int[] rows. Index 1 picks the layer or image, 2–5 are
 * the source rectangle passed to DrawImage, 6–7 the offset from the anchor, 8–9 the flip bits, and
 * 10–11 a render mode and colour. DrawCar is the hub: it draws the vehicle layers and hands the
 * driver layers to DrawChara or DrawOwner. Flip mode, clips, matrices and render modes are pushed
 * and then restored inside each call. DrawSeb and GetBRectSeb return shared arrays that the next
 * call overwrites.
 */
namespace main
{
    #region Namespaces

    using System;
    using data;
    using form;
    using game;
    using game.map;
    using game.paint;
    using java.lang;
    using kairo.unity.form;
    using kairo.unity.graph;
    using kairo.unity.ui;
    using kairo.unity.util;

    #endregion

    public partial class AppData : kairo.unity.ui.SaveRecorder
    {
        #region Methods

        /// <summary>
        /// Draws every sprite of a frame cropped or stretched to w1000/1000 of its size, and
        /// returns the union of the drawn rectangles as {x, y, w, h}. With g null nothing is drawn
        /// and only the bounds are measured. maxWidth or maxHeight of -1 means use each sprite's
        /// own size. The result is the shared drawSeb_tmp array, so callers must copy it before
        /// calling again. When no sprite is drawn it stays {x, y, 0, 0}.
        /// </summary>
        public float[] DrawSeb(kairo.unity.ui.Graphics g, float x, float y, kairo.unity.ui.Seb seb, kairo.unity.ui.Image[] imgs, int frame, int w1000, int h1000, int maxWidth, int maxHeight)
        {
            drawSeb_tmp[0] = x;
            drawSeb_tmp[1] = y;
            drawSeb_tmp[2] = 0;
            drawSeb_tmp[3] = 0;

            // Ratios are per mille: 1000 is the full size and 500 is half. Either ratio at zero
            // after clamping means nothing is visible, so the start point is returned with an
            // empty size.
            w1000 = Clamp(w1000, 0, 1000);
            h1000 = Clamp(h1000, 0, 1000);
            if ((w1000 <= 0) || (h1000 <= 0))
            {
                return drawSeb_tmp;
            }

            int index = 0;
            foreach (int[] sprite in seb.GetSprites(frame))
            {
                // Negative image indices mark sprites that have no image. They add nothing to the
                // drawing or to the bounds.
                if (sprite[1] < 0)
                {
                    continue;
                }

                int mWidth = maxWidth;
                int mHeight = maxHeight;
                if (mWidth == -1)
                {
                    mWidth = sprite[4];
                }

                if (mHeight == -1)
                {
                    mHeight = sprite[5];
                }

                kairo.unity.ui.Image img = imgs[sprite[1]];
                // Scales size minus one and then adds one back, so any positive ratio gives at
                // least 1 pixel and 1000 gives the exact size. Example: width 64 at 500 is
                // (63*500)/1000 = 31, plus 1 = 32. At 1000 it is 63 + 1 = 64.
                int drawWidth = ((mWidth - 1) * w1000) / 1000;
                int drawHeight = ((mHeight - 1) * h1000) / 1000;
                if (w1000 > 0)
                {
                    drawWidth++;
                }

                if (h1000 > 0)
                {
                    drawHeight++;
                }

                if (g != null)
                {
                    // When the target is larger than the sprite (maxWidth/maxHeight above its
                    // size), the source is capped at the sprite size and stretched. Otherwise the
                    // source rectangle is cut down to drawWidth × drawHeight, which crops rather
                    // than scales.
                    if ((sprite[4] < drawWidth) || (sprite[5] < drawHeight))
                    {
                        g.DrawScaledImage(img, x + sprite[6], y + sprite[7], drawWidth, drawHeight, sprite[2], sprite[3], ClampMax(drawWidth, sprite[4]), ClampMax(drawHeight, sprite[5]));
                    }
                    else
                    {
                        g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], drawWidth, drawHeight);
                    }
                }

                // Grows the right and bottom edges of the running bounds to cover this sprite. For
                // the first sprite this is overwritten just below.
                float imageWidth = x + sprite[6] + drawWidth;
                if (drawSeb_tmp[0] + drawSeb_tmp[2] < imageWidth)
                {
                    drawSeb_tmp[2] = imageWidth - drawSeb_tmp[0];
                }

                float imageHeight = y + sprite[7] + drawHeight;
                if (drawSeb_tmp[1] + drawSeb_tmp[3] < imageHeight)
                {
                    drawSeb_tmp[3] = imageHeight - drawSeb_tmp[1];
                }

                float left = x + sprite[6];
                float top = y + sprite[7];
                // The first drawn sprite starts the bounds. Later sprites widen them leftward or
                // upward, moving the origin and adding the same amount to the size so the far edge
                // stays put.
                if (index == 0)
                {
                    drawSeb_tmp[0] = left;
                    drawSeb_tmp[1] = top;
                    drawSeb_tmp[2] = drawWidth;
                    drawSeb_tmp[3] = drawHeight;
                }
                else
                {
                    if (left < drawSeb_tmp[0])
                    {
                        drawSeb_tmp[2] += drawSeb_tmp[0] - left;
                        drawSeb_tmp[0] = left;
                    }

                    if (top < drawSeb_tmp[1])
                    {
                        drawSeb_tmp[3] += drawSeb_tmp[1] - top;
                        drawSeb_tmp[1] = top;
                    }
                }

                index++;
            }

            return drawSeb_tmp;
        }

        /// <summary>
        /// Draws each sprite of a frame shifted ucnt cells to the right in its source image, with
        /// cells as wide as the sprite. This picks a variant laid out horizontally in the sheet.
        /// </summary>
        public void DrawSebU(kairo.unity.ui.Graphics g, int x, int y, kairo.unity.ui.Seb seb, kairo.unity.ui.Image[] imgs, int frame, int ucnt)
        {
            foreach (int[] sprite in seb.GetSprites(frame))
            {
                kairo.unity.ui.Image img = imgs[sprite[1]];

                // The shifted cell is used only when it ends before the image width, or else the
                // base cell is drawn. Example: x 0, width 16, ucnt 2 in a 64-wide image gives
                // 0+32+16 = 48 < 64, so it draws from x 32.
                if (sprite[2] + (ucnt * sprite[4]) + sprite[4] < img.GetWidth())
                {
                    g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2] + (ucnt * sprite[4]), sprite[3], sprite[4], sprite[5]);
                }
                else
                {
                    g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
                }
            }
        }

        /// <summary>
        /// Single-layer form of the horizontal variant draw. It takes one sprite by frame and layer
        /// from GetSprite instead of walking the whole frame, and falls back to the base cell the
        /// same way.
        /// </summary>
        public void DrawSebU(kairo.unity.ui.Graphics g, int x, int y, kairo.unity.ui.Seb seb, kairo.unity.ui.Image[] imgs, int frame, int layer, int ucnt)
        {
            int[] sprite = seb.GetSprite(frame, layer);
            kairo.unity.ui.Image img = imgs[sprite[1]];

            if (sprite[2] + (ucnt * sprite[4]) + sprite[4] < img.GetWidth())
            {
                g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2] + (ucnt * sprite[4]), sprite[3], sprite[4], sprite[5]);
            }
            else
            {
                g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawSebU. The source y moves down vcnt sprite heights, and the
        /// base cell is used when the shifted cell would not end above the image's bottom.
        /// </summary>
        public void DrawSebV(kairo.unity.ui.Graphics g, int x, int y, kairo.unity.ui.Seb seb, kairo.unity.ui.Image[] imgs, int frame, int vcnt)
        {
            foreach (int[] sprite in seb.GetSprites(frame))
            {
                kairo.unity.ui.Image img = imgs[sprite[1]];

                if (sprite[3] + (vcnt * sprite[5]) + sprite[5] < img.GetHeight())
                {
                    g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3] + (vcnt * sprite[5]), sprite[4], sprite[5]);
                }
                else
                {
                    g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
                }
            }
        }

        /// <summary>
        /// Draws every sprite of a frame from one supplied image, using sprite[1] only to skip rows
        /// with negative indices rather than to pick an image.
        /// </summary>
        public void DrawSeb(kairo.unity.ui.Graphics g, int x, int y, kairo.unity.ui.Seb seb, kairo.unity.ui.Image img, int frame)
        {
            foreach (int[] sprite in seb.GetSprites(frame))
            {
                if (sprite[1] < 0)
                {
                    continue;
                }

                g.DrawImage(img, x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
            }
        }

        /// <summary>
        /// Mirrors the sprite layout horizontally around x. Each sprite's right edge is placed at x
        /// minus its offset. No flip mode is set, so each image itself is drawn unmirrored.
        /// </summary>
        public void DrawSebReverse(kairo.unity.ui.Graphics g, int x, int y, kairo.unity.ui.Seb seb, int frame, kairo.unity.ui.Image[] imgs)
        {
            foreach (int[] sprite in seb.GetSprites(frame))
            {
                if (sprite[1] < 0)
                {
                    continue;
                }

                g.DrawImage(imgs[sprite[1]], x - sprite[6] - sprite[4], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
            }
        }

        /// <summary>
        /// Builds PaintCar and PaintChara descriptions from a Human's live state and draws them.
        /// dir -1 takes the human's current direction. mod divides frame_ to slow wheel animation:
        /// higher rapid_ gives a smaller divisor and so faster spinning.
        /// </summary>
        public void DrawCar(kairo.unity.ui.Graphics g, float x, float y, game.Human human, int dir = -1, int flag = 0)
        {
            if (dir == -1)
            {
                dir = human.GetDirect();
            }

            Group devGroup = null;
            if ((human.belong_ != -1) && (this.groups_ != null))
            {
                devGroup = this.groups_[human.belong_];
            }

            int mod = 4;
            if (human.rapid_ >= 8)
            {
                mod = 1;
            }
            else if (human.rapid_ >= 6)
            {
                mod = 2;
            }
            else if (human.rapid_ >= 3)
            {
                mod = 3;
            }

            int jumpFrame = 0;
            int jumpHeight = 0;

            // Outside a race, a group whose carFrame_ is below 5 plays a five-step hop with
            // heights 5, 6, 5, 4, 2 for carFrame_ 0 through 4. jumpFrame stays 0.
            if ((this.mapRace_ == null) && (devGroup != null) && (devGroup.carFrame_ < 5))
            {
                int dframe = devGroup.carFrame_;
                if (dframe == 0)
                {
                    jumpHeight = 5;
                }
                else if (dframe == 1)
                {
                    jumpHeight = 6;
                }
                else if (dframe == 2)
                {
                    jumpHeight = 5;
                }
                else if (dframe == 3)
                {
                    jumpHeight = 4;
                }
                else if (dframe == 4)
                {
                    jumpHeight = 2;
                }
            }
            else
            {
                // In a race, or without a hopping group, larger divisors apply. jumpFrame advances
                // every mod*2 frames, and the height comes from the human's h_. Example: rapid_ 7
                // gives mod 5, so frame_ 30 yields tire frame 6 and jumpFrame 3. While airborne
                // (h_ > 0) jumpFrame is forced to 0.
                mod = 7;
                if (human.rapid_ >= 10)
                {
                    mod = 3;
                }
                else if (human.rapid_ >= 8)
                {
                    mod = 4;
                }
                else if (human.rapid_ >= 6)
                {
                    mod = 5;
                }
                else if (human.rapid_ >= 3)
                {
                    mod = 6;
                }

                jumpFrame = human.frame_ / (mod * 2);
                jumpHeight = (int)human.h_;
                if (jumpHeight > 0)
                {
                    jumpFrame = 0;
                }
            }

            PaintChara pchara = PaintChara.New();
            if (human.driver_ != null)
            {
                pchara.Chara = human.driver_;
                pchara.HeadDir = human.headDir_;
                pchara.Flag = flag;
            }

            PaintCar pcar;
            if (human.car_ != null)
            {
                pcar = new PaintCar(human.car_, dir, human.frame_ / mod, jumpFrame, jumpHeight);
            }
            else
            {
                // Without a car object, the car is built from carData_ indexed by characterIndex_
                // modulo 1000, so 1012 selects entry 12. The human's colour is used.
                pcar = new PaintCar(this.carData_[human.characterIndex_ % 1000], dir, human.color_, -1, false, 0, human.frame_ / mod, jumpFrame, jumpHeight);
            }

            if (human.lamp_)
            {
                pcar.Lamp = true;
            }

            if (human.brakeLamp_)
            {
                pcar.BrakeLamp = true;
            }

            pcar.Kers = human.kersFrame_;
            // Movement since the last paint position is the velocity that DrawCar uses to trail
            // KERS ghosts behind the tires.
            pcar.OldVX = human.x_ - human.oldPaintX_;
            pcar.OldVY = human.y_ - human.oldPaintY_;

            if (human.downForce_ > 0)
            {
                // Maps downForce_ through Graph.Easing into 0..255 over a span of 20. startFrames_
                // drives the effect's animation phase in DrawDownForce.
                pcar.DownForce = Graph.Easing(0, 255, 20, human.downForce_, 0);
                pcar.DownForceFrame = human.startFrames_;
            }

            DrawCar(g, x, y, pcar, pchara);
        }

        /// <summary>
        /// Draws a character sprite set at (x, y). Talking characters (talk_ set) are drawn as
        /// residents. Everyone else is drawn from body, head, body-part and cap images plus an
        /// optional aura. Through BitUtil.Check, flag 2 mirrors the whole drawing, 8 ignores the
        /// selected aura, 16 hides the aura and 32 hides the cap. headDir other than -1 swaps in a
        /// head facing from a companion seb.
        /// </summary>
        public void DrawChara(kairo.unity.ui.Graphics g, float x, float y, int sebId, int frame, data.Character chara, int flag = 0, int headDir = -1)
        {
            if (BitUtil.Check(flag, 2))
            {
                g.SetFlipMode(1);
            }

            // With a local matrix, each sprite's offset is pushed as a translation and zeroed
            // further down, instead of being added to x and y.
            bool local = g.CheckLocalMatrix();

            // Residents only have two poses here: seb 1 maps to resident seb 0 and every other seb
            // to 1. Seb ids 2 and 5 stay on the normal path.
            if ((chara.talk_ != -1) && (sebId != 5) && (sebId != 2))
            {
                if (sebId == 1)
                {
                    sebId = 0;
                }
                else
                {
                    sebId = 1;
                }

                this.DrawResident(g, x, y, sebId, frame, chara);
            }
            else
            {
                int color = chara.GetColor();

                Character c = chara;
                // Characters with Check(8) use alternate body sebs: 0→16, 1→8, 3→10, 4→11. The
                // tests run in sequence, but no remapped id matches a later test.
                if (c.Check(8))
                {
                    if (sebId == 0)
                    {
                        sebId = 16;
                    }

                    if (sebId == 1)
                    {
                        sebId = 8;
                    }

                    if (sebId == 3)
                    {
                        sebId = 10;
                    }

                    if (sebId == 4)
                    {
                        sebId = 11;
                    }
                }

                if ((sebId == 42) && (c.gender_ == 1))
                {
                    sebId = 43;
                }

                int[][] spriteDatas = this.resBody_.seb[sebId].GetSprites(frame);

                if (!BitUtil.Check(flag, 16))
                {
                    // useAuraLevel_ replaces the innate auraLevel_ when an aura type is selected,
                    // unless flag 8 asks for the innate one.
                    int auraLevel = c.auraLevel_;
                    if (!BitUtil.Check(flag, 8) && (c.useAuraType_ != -1))
                    {
                        auraLevel = c.useAuraLevel_;
                    }

                    if ((auraLevel != -1) && (sebId != 0) && (sebId != 25) && (sebId != 22))
                    {
                        FormManager fm = FormManager.GetInstance();

                        int ax = 0;
                        int ay = 0;
                        // For sebs 2 and 5 the aura anchors to the first sprite whose layer is 1
                        // or less (the face), nudged by frame. Its frames start at 10. The frame
                        // is 10 + level*2 + blink, where blink flips every 2 loop counts. Example:
                        // level 1 at loopCounter_ 6 gives 10+2+1 = 13.
                        if ((sebId == 2) || (sebId == 5))
                        {
                            ax = 15;
                            ay = 22;
                            if ((frame == 4) || (frame == 5) || (frame == 6))
                            {
                                ax++;
                            }

                            if (frame == 7)
                            {
                                ay--;
                            }

                            for (int i = 0; i < spriteDatas.Length; i++)
                            {
                                if (spriteDatas[i][1] > 1)
                                {
                                    continue;
                                }

                                this.resCom_.DrawSeb(g, x + spriteDatas[i][6] + ax, y + spriteDatas[i][7] + ay, 61, 10 + (auraLevel * 2) + ((fm.loopCounter_ / 2) % 2));
                                break;
                            }
                        }
                        else
                        {
                            if (sebId == 19)
                            {
                                ax = 7;
                            }

                            // Other poses draw the aura at the character origin from frame level*2
                            // + blink. Seb 19 is shifted 7 pixels right.
                            this.resCom_.DrawSeb(g, x + ax, y + ay, 61, (auraLevel * 2) + ((fm.loopCounter_ / 2) % 2));
                        }
                    }
                }

                for (int i = 0; i < spriteDatas.Length; i++)
                {
                    int[] data = spriteDatas[i];

                    int w = data[2];
                    int h = data[3];
                    int ax = data[6];
                    int ay = data[7];
                    int layer = data[1];
                    if (layer < 0)
                    {
                        continue;
                    }

                    // Layers 10 and up are body parts and layers 0–1 the face. Anything else is
                    // drawn straight from resBody_ by its layer number.
                    bool head = layer >= 10;
                    bool face = layer <= 1;

                    kairo.unity.ui.Image img = null;
                    if (face)
                    {
                        layer = c.head_;

                        layer = 0 + layer;

                        img = this.resHead_.img[layer];

                        // A head direction either borrows the layer-0 sprite of seb
                        // BODY_PARAMS[sebId][2] + headDir, taking its source rectangle while
                        // keeping this sprite's offset, or picks the head column headDir*32 when
                        // the head is under 128 pixels square.
                        if (headDir != -1)
                        {
                            int spriteId = BODY_PARAMS[sebId][2];
                            if (spriteId != -1)
                            {
                                int[][] headSprites = this.resBody_.seb[spriteId + headDir].GetSprites(frame);
                                for (int j = 0; j < headSprites.Length; j++)
                                {
                                    if (headSprites[j][1] == 0)
                                    {
                                        data = headSprites[j];
                                        w = data[2];
                                        h = data[3];
                                        break;
                                    }
                                }
                            }
                             else if ((w < 128) && (h < 128))
                            {
                                w = headDir * 32;
                            }
                        }

                        // BODY_PARAMS[sebId][5] == 1 marks poses where the face is raised by the
                        // character's headHeight_.
                        if (BODY_PARAMS[sebId][5] == 1)
                        {
                            ay -= c.headHeight_;
                        }

                        if ((sebId == 42) && (c.gender_ == 1))
                        {
                            ay -= 2;
                        }
                    }
                    else if (head && (BODY_PARAMS[sebId][0] == 0))
                    {
                        layer = c.body_[0];

                        // BODY_PARAMS[sebId][4], when not -1, picks which body_ entry replaces
                        // body_[0] for this pose.
                        int bodyspriteId = BODY_PARAMS[sebId][4];
                        if (bodyspriteId != -1)
                        {
                            layer = c.body_[bodyspriteId];
                        }

                        // Body values below 100 index resBody_ images from 10 upward, so body 3
                        // uses image 13. A value of 200 uses the colour- and gender-specific
                        // imgBody_[0] set (200 % 100). Other values of 100 and up index resBody_
                        // directly.
                        if (layer < 100)
                        {
                            layer = 10 + layer;

                            img = this.resBody_.img[layer];
                        }
                        else if (layer == 200)
                        {
                            layer = layer % 100;
                            img = this.imgBody_[layer][color][c.gender_];
                        }
                        else
                        {
                            img = this.resBody_.img[layer];
                        }
                    }
                    else
                    {
                        img = this.resBody_.img[layer];
                    }

                    // cap
                    int cap = -1;
                    // Caps are drawn only over the face and only when capHeight_ is not -100.
                    // Check(8) picks the cap matching the character colour. Check(64) overrides it
                    // with cap 10.
                    if (!BitUtil.Check(flag, 32))
                    {
                        if (face && c.Check(8) && (chara.capHeight_ != -100))
                        {
                            cap = color;
                        }

                        if (face && c.Check(64) && (chara.capHeight_ != -100))
                        {
                            cap = 10;
                        }
                    }

                    if (local)
                    {
                        g.PushMatrix(kairo.unity.ui.Matrix.TranslateTemporary(ax, ay));
                        ax = ay = 0;
                    }

                    if (BitUtil.Check(flag, 2))
                    {
                        // Mirrored mode places the sprite's right edge at x - ax, so the layout
                        // flips around x.
                        float capX = x - ax - data[4];
                        float capY = y + ay - chara.capHeight_;
                        if ((cap != -1) && c.capCut_)
                        {
                            // capCut_ clips the face to a 21-pixel band starting 11 pixels below
                            // the cap's top. The cap, drawn after at capHeight_ above the face,
                            // then covers the part cut away.
                            g.SetImageClip(capX, capY + 11, data[4], 21);
                        }

                        g.DrawImage(img, x - ax - data[4], y + ay, w, h, data[4], data[5]);
                        if ((cap != -1) && c.capCut_)
                        {
                            g.ClearImageClip();
                        }

                        if (cap != -1)
                        {
                            g.DrawImage(this.resCaps_.img[cap], x - ax - data[4], y + ay - chara.capHeight_, w, h, data[4], data[5]);
                        }
                    }
                    else
                    {
                        // Per-sprite flip: data[8] sets bit 1 and data[9] bit 2 of the flip mode.
                        // It is reset after the sprite, so the next sprite starts unflipped.
                        int drawd = (data[8] * 1) + (data[9] * 2);
                        if (drawd != 0)
                        {
                            g.SetFlipMode(drawd);
                        }

                        float capX = x + ax;
                        float capY = y + ay - chara.capHeight_;
                        if ((cap != -1) && c.capCut_)
                        {
                            g.SetImageClip(capX, capY + 11, data[4], 21);
                        }

                        g.DrawImage(img, x + ax, y + ay, w, h, data[4], data[5]);
                        if ((cap != -1) && c.capCut_)
                        {
                            g.ClearImageClip();
                        }

                        if (cap != -1)
                        {
                            g.DrawImage(this.resCaps_.img[cap], x + ax, y + ay - chara.capHeight_, w, h, data[4], data[5]);
                        }

                        if (drawd != 0)
                        {
                            g.SetFlipMode(0);
                        }
                    }

                    if (local)
                    {
                        g.PopMatrix();
                    }
                }
            }

            if (BitUtil.Check(flag, 2))
            {
                g.SetFlipMode(0);
            }
        }

        /// <summary>
        /// Draws a car with no driver by passing an empty PaintChara. Only sprites from beginLayer
        /// for layerLength rows are drawn, and -1 means through the end.
        /// </summary>
        public void DrawCar(kairo.unity.ui.Graphics g, float x, float y, PaintCar car, int beginLayer = 0, int layerLength = -1)
        {
            DrawCar(g, x, y, car, new PaintChara(), beginLayer, layerLength);
        }

        /// <summary>
        /// Draws a car's sprite layers in order, with the driver inserted at layers 30 (head) and
        /// 31 (body), tires below 20, and body art at 50 and up. Cars in state_ 1 show a
        /// maintenance scene instead of the car. Jump lifts everything but sprite 0, and KERS
        /// trails follow the motion vector in OldVX/OldVY.
        /// </summary>
        public void DrawCar(kairo.unity.ui.Graphics g, float x, float y, PaintCar car, PaintChara driver, int beginLayer = 0, int layerLength = -1)
        {
            if ((car.Car != null) && (car.Car.state_ == 1))
            {
                x -= 2;
                y -= 1;

                this.resGame_.DrawSeb(g, x, y, 20);

                // The last group whose mechanic is working (mecWork_ 1) on this car supplies the
                // parts being fitted.
                Group g2 = null;
                for (int i = 0; i < this.groups_.Length; i++)
                {
                    if ((this.groups_[i].mecWork_ == 1) && (this.groups_[i].car_ == car.Car))
                    {
                        g2 = this.groups_[i];
                    }
                }

                // 整備中アニメーション
                if (g2 != null)
                {
                    // Plays one overlay frame per installed part and stops at the first 0 entry.
                    // Returns before any car layer is drawn.
                    for (int i = 0; i < g2.devCarParts_.Length; i++)
                    {
                        int parts = g2.devCarParts_[i];
                        if (parts == 0)
                        {
                            break;
                        }

                        this.resGame_.DrawSeb(g, x, y, 21, i);
                    }
                }

                return;
            }

            int driverX = 0;
            int driverY = 0;

            // A driver with its own seb is drawn as a full figure. The offset of its anchor
            // sprite, layer 10 for a character or layer 0 for an owner, is negated so the anchor
            // lands on the car's seat sprite. An unset frame follows the car direction.
            if ((!driver.IsEmpty()) && (driver.Seb != -1))
            {
                if (driver.Frame == -1)
                {
                    driver.Frame = car.Dir;
                }

                foreach (int[] seb in this.resBody_.seb[driver.Seb].GetSprites(driver.Frame))
                {
                    if (driver.Chara != null)
                    {
                        if (seb[1] == 10)
                        {
                            driverX = -seb[6];
                            driverY = -seb[7];
                            break;
                        }
                    }
                    else if ((driver.Owner != null) && (seb[1] == 0))
                    {
                        driverX = -seb[6];
                        driverY = -seb[7];
                        break;
                    }
                }
            }

            // Tires stop rotating while the car is in the air.
            if (car.Jump > 0)
            {
                car.TireRotation = 0;
            }

            int[][] spriteDatas = this.resVehicle_.seb[car.Data.sebId_].GetSprites(car.Dir);
            // Example: 8 sprites with beginLayer 2 and layerLength -1 draw rows 2–7. With
            // layerLength 10 the end is clamped to 8.
            if (layerLength == -1)
            {
                layerLength = spriteDatas.Length - beginLayer;
            }

            int endLayer = ClampMax(beginLayer + layerLength, spriteDatas.Length);

            float[] rect = null;
            // A sprite with layer -10 defines the window that the driver layers 30 and 31 are
            // clipped to. The whole frame is scanned, not just the drawn range, and the rectangle
            // lives in the shared DrawCar_clip array.
            foreach (int[] data in spriteDatas)
            {
                if (data[1] == -10)
                {
                    rect = DrawCar_clip;
                    rect[0] = x + data[6];
                    rect[1] = y + data[7];
                    rect[2] = data[4];
                    rect[3] = data[5];
                    break;
                }
            }

            bool driverDrawn = false;

            int driverTop2X = 0;
            int driverTop2Y = 0;
            // The bottom centre of the last layer-30 sprite in range is where a seated driver's
            // aura is drawn.
            for (int i = beginLayer; i < endLayer; i++)
            {
                int[] data = spriteDatas[i];
                if (data[1] == 30)
                {
                    driverTop2X = data[6] + (data[4] / 2);
                    driverTop2Y = data[7] + data[5];
                }
            }

            for (int i = beginLayer; i < endLayer; i++)
            {
                int[] data = spriteDatas[i];

                bool colorNegative = false;
                // A sprite's own render mode (data[10]) is applied only when no render mode is
                // already active, that is operator 0 at ratio 255. An enclosing effect is
                // therefore not overridden.
                if ((data[10] != 0) && (g.GetRenderModeOperator() == 0) && (g.GetRenderModeSrcRatio() == 255))
                {
                    colorNegative = true;
                }

                int w = data[2];
                int h = data[3];
                int ax = data[6];
                int ay = data[7];
                int layer = data[1];
                if (layer < 0)
                {
                    continue;
                }

                int layer2 = layer;

                // From the third row on, a damaged car sags 1 pixel and a shaking car on the
                // ground rises 1 pixel. Every row but the first is then lifted by the jump height.
                if ((i >= 2) && (layer2 >= 0))
                {
                    if (car.Damaged)
                    {
                        ay++;
                    }
                    else if ((car.Shake > 0) && (car.Jump == 0))
                    {
                        ay--;
                    }
                }

                if ((i >= 1) && (car.Jump > 0))
                {
                    ay -= car.Jump;
                }

                // Car id 37 also raises its tire layers, easing from 0 to 3 as Jump passes 5.
                if ((layer2 >= 0) && (layer2 < 20) && (car.Data.id_ == 37))
                {
                    ay -= Graph.Easing(0, 3, 5, car.Jump - 5, 0);
                }

                bool isClip = (rect != null) && ((layer2 == 30) || (layer2 == 31));
                if (isClip)
                {
                    g.SetImageClip(rect[0], rect[1], rect[2], rect[3]);
                }

                // Row 0 stays on the ground and fades as the car rises: ratio eases from 128
                // toward 0 over a Jump of 40. colorNegative is set so the finally block pops this
                // mode.
                if (i == 0)
                {
                    int ratio = Graph.Easing(128, 0, 40, car.Jump, 0);
                    g.PushRenderMode(1, ratio, 255 - ratio);
                    colorNegative = true;
                }
                else if (colorNegative)
                {
                    // The blend ratio is the top byte of data[11]; 0x80FF0000 gives 128. Mode 1
                    // mixes ratio with its complement, 2 adds at full strength, and 3 uses
                    // operator 2.
                    int colorRatio = (int)(((data[11] & 0xFF000000L) >> 24) & 0xFF);
                    if (data[10] == 1)
                    {
                        g.PushRenderMode(1, colorRatio, 255 - colorRatio);
                    }
                    else if (data[10] == 2)
                    {
                        g.PushRenderMode(1, colorRatio, 255);
                    }
                    else if (data[10] == 3)
                    {
                        g.PushRenderMode(2, colorRatio, 255);
                    }
                }

                // The finally block runs on every continue below as well. This keeps clip and
                // render-mode pushes balanced with their pops, whichever layer branch exits early.
                try
                {
                    int kersBoard = -1;
                    // Down-force effects go between row 0 and row 1, so they sit above the ground
                    // row and under the car.
                    if ((i == 1) && (car.DownForce > 0))
                    {
                        DrawDownForce(g, x, y, car.Dir, car.DownForceFrame, car.DownForce);
                    }

                    kairo.unity.ui.Image img = null;
                    // Body layers take the car image for its colour, grade and damage state.
                    if (layer2 >= 50)
                    {
                        img = car.Data.GetImage(car.Color, car.Grade, car.Damaged);
                    }
                    else if ((layer2 == 30) || (layer2 == 31))
                    {
                        if (driver.IsEmpty())
                        {
                            continue;
                        }

                        // A driver drawn only from the car's own layers (no seb) gets its aura
                        // once, before its first driver layer. The aura sits at the seat's bottom
                        // centre, raised by 11 and by waisted_.
                        if (!driverDrawn)
                        {
                            if ((driver.Seb == -1) && (driver.Chara != null) && !BitUtil.Check(driver.Flag, 16))
                            {
                                int auraLevel = driver.Chara.auraLevel_;
                                if (!BitUtil.Check(driver.Flag, 8) && (driver.Chara.useAuraType_ != -1))
                                {
                                    auraLevel = driver.Chara.useAuraLevel_;
                                }

                                if (auraLevel != -1)
                                {
                                    FormManager fm = FormManager.GetInstance();
                                    this.resCom_.DrawSeb(g, x + (driverTop2X), y + (ay - data[7]) + (driverTop2Y) - 11 - car.Data.waisted_, 61, 10 + (auraLevel * 2) + ((fm.loopCounter_ / 2) % 2));
                                }
                            }
                        }

                        // waisted_ raises every driver layer so the figure sits at the car's seat
                        // height.
                        ay -= car.Data.waisted_;
                        driverDrawn = true;

                        Character driverCharacter = driver.Chara;
                        if (layer2 == 30)
                        {
                            if (driverCharacter != null)
                            {
                                layer2 = driverCharacter.head_;

                                img = this.resHead_.img[layer2];

                                // With a full-figure seb, the head layer is skipped because the
                                // whole character is drawn at layer 31 through DrawChara.
                                if (driver.Seb != -1)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Owners are drawn whole at layer 30 through DrawOwner. Layer 31
                                // is skipped for them.
                                if (driver.Seb != -1)
                                {
                                    DrawOwner(g, x + ax + (driverX), y + ay + driverY, driver.Seb, driver.Frame, driver.Owner);
                                }

                                continue;
                            }
                        }
                        else if (layer2 == 31)
                        {
                            if (driverCharacter != null)
                            {
                                // Body choice follows DrawChara: values below 100 use resBody_
                                // image 10 + body, and larger ones use imgBody_ by body % 100,
                                // colour and gender.
                                if (driver.Chara.body_[0] < 100)
                                {
                                    img = this.resBody_.img[10 + driverCharacter.body_[0]];
                                }
                                else
                                {
                                    img = this.imgBody_[driverCharacter.body_[0] % 100][driverCharacter.GetColor()][driverCharacter.gender_];
                                }

                                if (driver.Seb != -1)
                                {
                                    // Flag 32 is added so no cap is drawn over a driver's head.
                                    DrawChara(g, x + ax + driverX, y + ay + driverY, driver.Seb, driver.Frame, driver.Chara, driver.Flag | 32, driver.HeadDir);
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else if (layer2 < 20)
                    {
                        int realTire = car.Data.tire_;
                        if (car.Data.tire_ == -1)
                        {
                            // Cars with tire_ -1 pick the tire image from the layer plus the car's
                            // Tire setting.
                            realTire = layer2 + car.Tire;
                        }

                        img = this.resVehicle_.img[realTire];
                        // Each rotation step moves the source x by two sprite widths in the tire
                        // image, cycling through its frames.
                        w += (car.TireRotation * data[4] * 2);

                        if (car.Damaged)
                        {
                            continue;
                        }

                        // Each group of three tire images shares a KERS glow image from 40 up;
                        // tire 7 gives 47.
                        kersBoard = 40 + (realTire / 3);
                    }
                    else
                    {
                        img = this.resVehicle_.img[layer2];
                    }

                    if (img == null)
                    {
                        continue;
                    }

                    int drawd = (data[8] * 1) + (data[9] * 2);
                    if (drawd != 0)
                    {
                        g.SetFlipMode(drawd);
                    }

                    g.DrawImage(img, x + ax, y + ay, w, h, data[4], data[5]);

                    // The motion vector is normalised, and a zero-length vector uses a divisor of
                    // 1 so nothing divides by zero. The trail length is capped at 6 pixels.
                    float oldv = (float)System.Math.Sqrt((car.OldVX * car.OldVX) + (car.OldVY * car.OldVY));
                    if (oldv <= 0)
                    {
                        oldv = 1;
                    }

                    float oldvx = car.OldVX / oldv;
                    float oldvy = car.OldVY / oldv;
                    oldv = ClampMax(oldv, 6);

                    if ((kersBoard != -1) && (car.Kers > 0))
                    {
                        int ratio = Graph.Easing(0, 255, 10, car.Kers, -80);

                        g.PushBlendMode(0, 0);

                        // Draws ghosts every 2 pixels back along the motion, fading with distance;
                        // a length of 5 gives ghosts at 5, 3 and 1. w modulo the glow image width
                        // keeps the rotated source x inside that image.
                        for (float j = oldv; j > 0; j -= 2)
                        {
                            int ratio2 = ratio * (int)Graph.Easing(255.0f, 0.0f, oldv, j, 0.0f) / 255;

                            g.PushRenderMode(1, ratio2, 255 - ratio2);
                            g.DrawImage(this.resVehicle_.img[kersBoard], x + ax - (oldvx * j), y + ay - (oldvy * j), w % this.resVehicle_.img[kersBoard].GetWidth(), h, data[4], data[5]);
                            g.PopRenderMode();
                        }

                        g.PushRenderMode(1, ratio, 255 - ratio);

                        g.DrawImage(this.resVehicle_.img[kersBoard], x + ax, y + ay, w % this.resVehicle_.img[kersBoard].GetWidth(), h, data[4], data[5]);
                        g.PopRenderMode();
                        g.PopBlendMode();
                    }

                    bool check = true;
                    // Cars with Check(32) blink their lamps: lit only on 2 frames out of every 20
                    // app frames.
                    if (car.Data.Check(32))
                    {
                        int frame = IApplication.GetCurrentApp().GetTotalFrames() % 20;

                        if (frame > 1)
                        {
                            check = false;
                        }
                    }

                    if ((layer >= 50) && car.Lamp && (car.Data.lamp_ != -1) && check)
                    {
                        img = this.imgCarLamp_[car.Data.lamp_];
                        // Lamp overlays are drawn only when the sprite's source rectangle fits
                        // inside the lamp image.
                        if ((img != null) && (((w + data[4]) <= img.GetWidth()) && ((h + data[5]) <= img.GetHeight())))
                        {
                            g.PushBlendMode(0, 0);
                            g.DrawImage(img, x + ax, y + ay, w, h, data[4], data[5]);
                            g.PopBlendMode();
                        }
                    }

                    // Brake lamps ignore the blink and draw additively at full strength.
                    if ((layer >= 50) && car.BrakeLamp && (car.Data.lamp_ != -1))
                    {
                        img = this.imgBreakeLamp_[car.Data.lamp_];
                        if ((img != null) && (((w + data[4]) <= img.GetWidth()) && ((h + data[5]) <= img.GetHeight())))
                        {
                            g.PushBlendMode(0, 0);
                            g.PushRenderMode(1, 255, 255);
                            g.DrawImage(img, x + ax, y + ay, w, h, data[4], data[5]);
                            g.PopRenderMode();
                            g.PopBlendMode();
                        }
                    }

                    if (drawd != 0)
                    {
                        g.SetFlipMode(0);
                    }
                }
                finally
                {
                    if (isClip)
                    {
                        g.ClearImageClip();
                    }

                    if (colorNegative)
                    {
                        g.PopRenderMode();
                    }
                }
            }
        }

        /// <summary>
        /// Draws an owner figure from the owner's career look, with an aura for owners with skill.
        /// With a local matrix the whole figure is translated once and each sprite again, and both
        /// are popped.
        /// </summary>
        public void DrawOwner(kairo.unity.ui.Graphics g, float x, float y, int sebId, int frame, game.Owner owner)
        {
            bool local = g.CheckLocalMatrix();
            if (local)
            {
                g.PushMatrix(Matrix.TranslateTemporary(x, y));
                x = y = 0;
            }

            CareerData cdata = this.careerData_[owner.career_];

            // Skill level 1 uses aura frames 0–1, level 2 frames 2–3, and so on, with the same
            // blink as characters. Seb 26 shifts the aura 1 pixel right.
            if (owner.GetSkillLevel() > 0)
            {
                FormManager fm = FormManager.GetInstance();
                int dx = 0;
                if (sebId == 26)
                {
                    dx = 1;
                }

                int auraLevel = owner.GetSkillLevel() - 1;
                this.resCom_.DrawSeb(g, x + dx, y, 61, (auraLevel * 2) + ((fm.loopCounter_ / 2) % 2));
            }

            int[][] spriteDatas = this.resBody_.seb[sebId].GetSprites(frame);

            for (int i = 0; i < spriteDatas.Length; i++)
            {
                int[] data = spriteDatas[i];

                int w = data[2];
                int h = data[3];
                int ax = data[6];
                int ay = data[7];
                int layer = data[1];
                if (layer < 0)
                {
                    continue;
                }

                bool head = layer >= 10;
                bool face = layer <= 1;
                // Layer 3 is the owner's cap slot. Faces and caps of gender 1 sit 1 pixel lower.
                bool cap = layer == 3;

                kairo.unity.ui.Image img;
                if (face)
                {
                    layer = owner.head_;
                    img = this.resHead_.img[layer];
                    if (owner.gender_ == 1)
                    {
                        ay++;
                    }
                }
                else if (head && (BODY_PARAMS[sebId][0] == 0))
                {
                    // Body images come from the career's per-gender entry, offset by 10 into
                    // resBody_.
                    layer = 10 + cdata.body_[owner.gender_];
                    img = this.resBody_.img[layer];
                }
                else if (cap)
                {
                    // A career with cap -1 for this gender draws no cap.
                    layer = cdata.cap_[owner.gender_];
                    if (layer == -1)
                    {
                        continue;
                    }

                    img = this.resOwnerCaps_.img[layer];

                    if (owner.gender_ == 1)
                    {
                        ay++;
                    }
                }
                else
                {
                    img = this.resBody_.img[layer];
                }

                int drawd = (data[8] * 1) + (data[9] * 2);
                if (drawd != 0)
                {
                    g.SetFlipMode(drawd);
                }

                if (local)
                {
                    g.PushMatrix(Matrix.TranslateTemporary(ax, ay));
                    ax = ay = 0;
                }

                g.DrawImage(img, x + ax, y + ay, w, h, data[4], data[5]);

                if (local)
                {
                    g.PopMatrix();
                }

                if (drawd != 0)
                {
                    g.SetFlipMode(0);
                }
            }

            if (local)
            {
                g.PopMatrix();
            }
        }

        /// <summary>
        /// Draws a talking character as a resident, using talk_ as the resident's image id.
        /// </summary>
        public void DrawResident(kairo.unity.ui.Graphics g, float x, float y, int seb, int frame, data.Character chara)
        {
            this.DrawResident(g, x, y, seb, frame, chara.talk_);
        }

        /// <summary>
        /// Draws a resident seb frame. Sprites with layer 0 are replaced by the resident's own
        /// image id, and layer -1 sprites are skipped.
        /// </summary>
        public void DrawResident(kairo.unity.ui.Graphics g, float x, float y, int seb, int frame, int id)
        {
            bool local = g.CheckLocalMatrix();

            foreach (int[] data in this.resResident_.seb[seb].GetSprites(frame))
            {
                int layer = data[1];
                if (layer == -1)
                {
                    continue;
                }

                if (layer == 0)
                {
                    layer = id;
                }

                int drawd = (data[8] * 1) + (data[9] * 2);
                if (drawd != 0)
                {
                    g.SetFlipMode(drawd);
                }

                int dx = data[6];
                int dy = data[7];
                if (local)
                {
                    g.PushMatrix(Matrix.TranslateTemporary(dx, dy));
                    dx = dy = 0;
                }

                g.DrawImage(this.resResident_.img[layer], x + dx, y + dy, data[2], data[3], data[4], data[5]);

                if (local)
                {
                    g.PopMatrix();
                }

                if (drawd != 0)
                {
                    g.SetFlipMode(0);
                }
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// The point must lie strictly inside the rectangle. A point on any edge, such as x ==
        /// left, is outside.
        /// </summary>
        public static bool ColRect(int x, int y, int left, int top, int right, int bottom)
        {
            return (left < x) && (x < right) && (top < y) && (y < bottom);
        }

        /// <summary>
        /// Edges are inclusive, so rectangles that only touch count as overlapping. Example: right1
        /// == left2 returns true.
        /// </summary>
        public static bool ColRect(int left1, int top1, int right1, int bottom1, int left2, int top2, int right2, int bottom2)
        {
            if ((right1 < left2) || (bottom1 < top2) || (left1 > right2) || (top1 > bottom2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Formats an integer with a comma before every group of three digits, counting from the
        /// right. 1234567 gives "1,234,567" and -1000 gives "-1,000".
        /// </summary>
        public static string CommaSeparate(long value)
        {
            bool flag = value < 0;
            if (flag)
            {
                value = -value;
            }

            string str1 = string.Empty + value;
            string str2 = string.Empty;
            int digitCount = 0;
            int i = StringEx.Length(str1) - 1;
            while (i >= 0)
            {
                // Digits are prepended from the last one, so a comma goes in front whenever three
                // more digits have been placed.
                if ((digitCount > 0) && ((digitCount % 3) == 0))
                {
                    str2 = "," + str2;
                }

                str2 = StringEx.CharAt(str1, i) + str2;
                i--;
                digitCount++;
            }

            if (flag)
            {
                str2 = "-" + str2;
            }

            return str2;
        }

        /// <summary>
        /// Returns the frame's bounding rectangle moved to (x, y) as {x, y, w, h}. The result is
        /// the shared getBRectSeb_tmp array, which the next call overwrites.
        /// </summary>
        public int[] GetBRectSeb(kairo.unity.ui.Seb seb, int x, int y, int frame)
        {
            short[] rect = seb.GetBoundingRect(frame);
            this.getBRectSeb_tmp[0] = x + rect[0];
            this.getBRectSeb_tmp[1] = y + rect[1];
            this.getBRectSeb_tmp[2] = rect[2];
            this.getBRectSeb_tmp[3] = rect[3];
            return this.getBRectSeb_tmp;
        }

        /// <summary>
        /// Draws a vertical scroll bar: a track outline, then a thumb sized largeChange over
        /// maximum + 1 of the inner height, with corner pixels in the darker colour.
        /// </summary>
        public void DrawVerticalScroll(kairo.unity.ui.Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
        {
            // maximum is raised so the full range covers at least one page. The later floor at 0
            // keeps maximum + 1 from being zero when largeChange is 0.
            if (maximum < (largeChange - 1))
            {
                maximum = largeChange - 1;
            }

            g.SetColor(Graphics.GetColorOfRGB(196, 27, 123));
            g.FillRect(x + 1, y, 1, h - 2);
            g.FillRect(x, y, w, 1);
            g.FillRect(x, y - 1 + h - 2, w, 1);

            if (maximum < 0)
            {
                maximum = 0;
            }

            h -= 2;
            // Example: h 102 becomes 100. With maximum 99 and largeChange 10, value 45 puts the
            // thumb at y+45 with height 10. Value 95 would reach y+105, so the height is cut to 5.
            int scrollY = y + ((value * h) / (maximum + 1));
            int scrollH = (largeChange * h) / (maximum + 1);
            if ((scrollY + scrollH) > (y + h))
            {
                scrollH = y + h - scrollY;
            }

            // A thumb of zero or negative height leaves only the track.
            if (scrollH <= 0)
            {
                return;
            }

            g.SetColor(Graphics.GetColorOfRGB(242, 30, 129));
            g.FillRect(x, scrollY, w, scrollH);
            g.SetColor(Graphics.GetColorOfRGB(196, 27, 123));
            g.FillRect(x, scrollY, 1, 1);
            g.FillRect(x + w - 1, scrollY, 1, 1);
            g.FillRect(x, scrollY + scrollH - 1, 1, 1);
            g.FillRect(x + w - 1, scrollY + scrollH - 1, 1, 1);
        }
        #endregion
    }
}
