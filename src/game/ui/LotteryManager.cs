/*
 * Runs the lottery screen: it holds the screen state, draws each category card and rolls prizes.
 * The constructor fetches the shared AppData, builds 15 rope objects, picks one LotData per
 * category in display order, and prepares a sample part and two sample car kits as card previews.
 * DrawCategory renders one card from that state, using scroll_ as the clock for rotation, title
 * shine and scrolling text, and returns the card rectangle in a shared static array.
 * MakeLotteryItem rolls a prize in three steps. It picks a prize type from the lot's ratios and
 * filters candidates by premium level and free flags. It then picks a value rank from ValueRatio
 * weights, picks one candidate by weight, and wraps it as a car kit, graded parts or item.
 */
using System.Collections.Generic;
using java.util;
using kairo;
using kairo.unity.ui;
using kairo.unity.util;
using main;

namespace game.ui
{
    /// <summary>
    /// ガチャマネージャクラス
    /// </summary>
    public class LotteryManager
    {
        /// <summary>
        /// アプリデータ
        /// </summary>
        public AppData apdat_;
        /// <summary>
        /// アイテムボックス
        /// </summary>
        public Vector boxes_ = new Vector();
        /// <summary>
        /// エフェクト
        /// </summary>
        public Vector effects_ = new Vector();
        /// <summary>
        /// アイテムボックス表示用のバッファ
        /// </summary>
        public Vector boxBuffer_ = new Vector();
        /// <summary>
        /// ガチャオブジェクト
        /// </summary>
        public List<LotObject> lotRopes_;
        /// <summary>
        /// ガチャデータ
        /// </summary>
        public data.LotData[] categories_;
        /// <summary>
        /// ガチャデータ
        /// </summary>
        public data.LotData[] lotteries_;
        /// <summary>
        /// シェイク
        /// </summary>
        public int shake_ = 0;
        /// <summary>
        /// チョキフレーム
        /// </summary>
        public int scissorFrame_ = 0;
        /// <summary>
        /// ガチャカテゴリ
        /// </summary>
        public int category_;
        /// <summary>
        /// ガチャカテゴリスクロールフレーム
        /// </summary>
        public int scroll_ = 0;
        /// <summary>
        /// ハサミ
        /// </summary>
        public int[] scissors_;

        /// <summary>
        /// First parts entry with rare_ 0 and type_ 1, used only as the preview on category 2
        /// cards; it stays null if no entry matches.
        /// </summary>
        private data.PartsData sampleParts_;
        /// <summary>
        /// Preview kit drawn on category 0 cards; samplePremiumCar_ below plays the same role for
        /// category 1.
        /// </summary>
        private CarKit sampleCar_;
        private CarKit samplePremiumCar_;

        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_FADE_IN = 0;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_SELECT_CATEGORY = 1;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_SELECT_COUNT = 2;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_START = 3;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_RUN = 4;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_DECIDE = 5;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_FINISH = 6;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_CLOSE = 7;
        /// <summary>
        /// 表示モード
        /// </summary>
        public const int MODE_FADE_OUT = 99;

        /// <summary>
        /// ガチャカテゴリ表示サイズ
        /// </summary>
        public const int CATE_WIDTH = 75;
        /// <summary>
        /// ガチャカテゴリ表示サイズ
        /// </summary>
        public const int CATE_HEIGHT = 98;
        /// <summary>
        /// ガチャ回数表示サイズ
        /// </summary>
        public const int COUNT_WIDTH = 79;
        /// <summary>
        /// ガチャ回数表示サイズ
        /// </summary>
        public const int COUNT_HEIGHT = 71;

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public LotteryManager()
        {
            // Every lookup below and in the other methods reads tables from this shared instance,
            // so it must be set before anything else here.
            apdat_ = AppData.GetInstance();

            lotRopes_ = new List<LotObject>();
            // The third constructor argument steps by 13 per rope, giving 0, 13, 26 up to 182 for
            // the fifteenth.
            for (int n = 0; n < 15; n++)
            {
                lotRopes_.Add(new LotObject(0, 0, n * 13, 0, 0));
            }
            // Display order of the cards: categories_[0] holds category 2, categories_[1] category
            // 0 and categories_[2] category 1.
            int[] cateids = new int[3] { 2, 0, 1 };
            categories_ = new data.LotData[cateids.Length];
            for (int n = 0; n < categories_.Length; n++)
            {
                int cate = cateids[n];
                // Only a lottery entry with num_ == 1 represents its category, and the first match
                // wins; if none matches, that slot stays null.
                foreach (data.LotData l in apdat_.lotData_)
                {
                    if (l != null && l.category_ == cate && l.num_ == 1)
                    {
                        categories_[n] = l;
                        break;
                    }
                }
            }
            foreach (data.PartsData p in apdat_.partsData_)
            {
                if (p != null && p.rare_ == 0 && p.type_ == 1)
                {
                    sampleParts_ = p;
                    break;
                }
            }
            // Both preview cars are marked isLots_, as the car prizes built in MakeLotteryItem
            // are.
            sampleCar_ = new CarKit(new Car(0, 0, 19));
            sampleCar_.isLots_ = true;
            samplePremiumCar_ = new CarKit(new Car(0, 0, 18));
            samplePremiumCar_.isLots_ = true;

            // scroll_ is the shared animation counter that DrawCategory reads for the rotating
            // backdrop, the shine and the scrolling explanation text.
            scroll_ = 0;
        }

        /// <summary>
        /// One array shared by all instances and calls; each DrawCategory call overwrites it, so a
        /// caller that keeps a rectangle must copy it before drawing the next card.
        /// </summary>
        private static int[] DrawCategory_Result = new int[4];

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// カテゴリ選択
        /// </summary>
        /// <param name="g">グラフィックス</param>
        /// <param name="category">カテゴリ</param>
        /// <param name="jump">ジャンプ量</param>
        /// <param name="focus">フォーカスされている場合はtrue</param>
        /// <param name="select">選択されている場合はtrue</param>
        /// <returns>領域</returns>
        public int[] DrawCategory(Graphics g, int x, int y, data.LotData category, int jump, bool dark, bool focus, bool select)
        {
            // The card size comes from sprite 23's bounding rectangle, and x, y are treated as the
            // card centre; with width 150 and x 200 the stored left edge is 125.
            int[] rect = apdat_.resLottery_.seb[23].GetBoundingRect();
            int width = rect[2];
            int height = rect[3];
            int[] result = DrawCategory_Result;
            result[0] = x - width / 2;
            result[1] = y - height / 2;
            result[2] = width;
            result[3] = height;
            // From here on x and y are the top-left corner, which every later draw offsets from.
            x -= width / 2;
            y -= height / 2;

            apdat_.resLottery_.DrawSeb(g, x, y, 23);

            int cx = x + width / 2;
            // The preview centre sits CATE_WIDTH pixels below the top edge, horizontally centred.
            int cy = y + CATE_WIDTH;

            if (category.category_ == 1)
            {
                // Only category 1 cards get sprite 26 behind the preview, rotated by scroll_ and
                // raised 20 pixels; the push and pop must stay paired.
                g.PushMatrix(Matrix.RotateTemporary(scroll_, 0, 0));
                apdat_.resLottery_.DrawSeb(g, cx, cy - 20, 26);
                g.PopMatrix();
            }

            float scale = 1.5f;

            // Preview art is drawn at 0.75 scale (0.5 times 1.5), with sprite 11 under a special
            // render mode that is reset right after.
            g.PushMatrix(Matrix.ScaleTemporary(0.5f * scale, 0.5f * scale, 0, 0));
            g.SetRenderMode(1, 128, 127);
            apdat_.resLottery_.DrawSeb(g, cx, cy, 11);
            g.SetRenderMode();
            // Frame sprite 16 is used when ratios_[0] is positive (the car type can be drawn),
            // otherwise 14; frame 2 is chosen when Check(2) holds.
            int size = category.ratios_[0] > 0 ? 16 : 14;
            int sel = category.Check(2) ? 2 : 0;
            apdat_.resLottery_.DrawSeb(g, cx, cy, size, sel);
            g.PopMatrix();

            // The preview follows the category: normal car kit for 0, premium kit for 1, sample
            // part for 2; jump raises the preview by that many pixels.
            if (category.category_ == 0)
            {
                apdat_.DrawKit(g, cx, cy - 5 - jump, sampleCar_, 0.5f * scale, false, true);
            }
            if (category.category_ == 1)
            {
                apdat_.DrawKit(g, cx, cy - 5 - jump, samplePremiumCar_, 0.5f * scale, false, true);
            }
            if (category.category_ == 2)
            {
                // The sample part is drawn twice with different GetDrawParts flag sets, and only
                // the second copy is raised by jump.
                apdat_.DrawParts(g, cx, cy - 6, sampleParts_, 0, (int)(50 * scale), apdat_.GetDrawParts(false, true, false, false, true), true);
                apdat_.DrawParts(g, cx, cy - 6 - jump, sampleParts_, 0, (int)(50 * scale), apdat_.GetDrawParts(false, false, true, false, true), true);
            }

            g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
            // The title width is halved to match the 0.5 scale in effect, then used to centre the
            // title; cards whose Check(2) holds get the shining version driven by scroll_.
            int titleWidth = apdat_.resLottery_.seb[24].GetBoundingRect(category.category_)[2] / 2;
            if (category.Check(2))
            {
                apdat_.DrawSebShine(g, x + width / 2 - titleWidth / 2, y + 4, apdat_.resLottery_.seb[24], category.category_, scroll_);
            }
            else
            {
                apdat_.resLottery_.DrawSeb(g, x + width / 2 - titleWidth / 2, y + 4, 24, category.category_);
            }
            g.PopMatrix();

            cy = y + height - 12;
            g.PushFont(8);
            // The explanation scrolls as a loop with a 60 pixel gap: with sw 200 and scroll_ 290,
            // pos is 250, 250 % 200 is 50, so copies start at x - 45 and x + 155. Drawing the
            // second copy one period later hides the seam.
            int sw = g.StringWidth(category.explain_) + 60;
            // While scroll_ is below 40, pos is negative and C# % keeps the sign, so the text
            // starts to the right; with scroll_ 0, tx is x + 45.
            int pos = scroll_ - 40;
            int tx = x + 5 - pos % sw;
            // The clip confines the scrolling text to the card's inner width, 3 pixels in from
            // each side.
            g.PushClip(x + 3, 0, width - 6, 240);
            g.SetColor(0, 0, 0, 128);
            g.FillRect(x, cy - 1, width, 10);
            g.SetColor(255, 255, 255);
            g.DrawString(category.explain_, tx, cy);
            g.DrawString(category.explain_, tx + sw, cy);
            g.PopClip();
            g.PopFont();

            // Frame 1 of sprite 23 is drawn last so it sits above the preview, title and text.
            apdat_.resLottery_.DrawSeb(g, x, y, 23, 1);

            // A free category that is selected shows the two-frame sprite 27 badge centred 8
            // pixels below the card at half scale. A non-free category with free tickets instead
            // shows a ticket icon and count in its lower-left corner.
            if (select && category.free_)
            {
                g.PushMatrix(Matrix.TranslateTemporary(x + width / 2, y + height + 8));
                g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0, 0));
                apdat_.resLottery_.DrawSebAnchor(g, 0, 0, 27, 0, 34);
                apdat_.resLottery_.DrawSebAnchor(g, 0, 0, 27, 1, 34);
                g.PopMatrix();
                g.PopMatrix();
            }
            else if (!category.free_ && category.GetFreeTicketsNum() > 0)
            {
                data.ItemData ticket = category.GetFreeTicket();
                apdat_.DrawIcon(g, x + 3, y + height - 28, ticket, false);
                int ix2 = x + 3 + 12;
                int iy2 = y + height - 28 + 3;
                apdat_.DrawNumImage(g, 95, category.GetFreeTicketsNum(), ix2 + 5, iy2);
            }

            // dark wins over focus when both are set; either way the card sprite is redrawn
            // tinted, darkened or brightened, and both pushed modes must be popped in reverse
            // order.
            if (dark || focus)
            {
                if (dark)
                {
                    g.PushBlendMode(1, 0, 0, 0, 255);
                    g.PushRenderMode(1, 164, 91);
                }
                else if (focus)
                {
                    g.PushBlendMode(1, 255, 255, 255, 255);
                    g.PushRenderMode(1, 64, 191);
                }
                apdat_.resLottery_.DrawSeb(g, x, y, 23);
                g.PopRenderMode();
                g.PopBlendMode();
            }

            // This is the same shared static array as result, not a fresh copy.
            return DrawCategory_Result;
        }

        /// <summary>
        /// ガチャプライズ
        /// </summary>
        public struct LotPrize
        {
            /// <summary>
            /// 値
            /// </summary>
            public DataPack Data;
            /// <summary>
            /// 値
            /// </summary>
            public int Value;
            /// <summary>
            /// レア
            /// </summary>
            public int Rare;

            /// <summary>
            /// インスタンス生成
            /// </summary>
            public LotPrize(DataPack data, int value, int rare)
            {
                // Value is compared directly with the rank index drawn in MakeLotteryItem, and
                // Rare halves a candidate's weight once per level.
                Data = data;
                Value = value;
                Rare = rare;
            }
        }

        /// <summary>
        /// ガチャアイテム作成
        /// </summary>
        /// <param name="lot">ガチャデータ</param>
        /// <param name="premium">プレミアム</param>
        /// <param name="free">フリーだった場合はtrue</param>
        /// <returns>ガチャプライズ</returns>
        public DataPack MakeLotteryItem(data.LotData lot, int premium, bool free)
        {
            DataPack result = null;

            while (result == null)
            {
                List<LotPrize> prizes = new List<LotPrize>();

                int type = 0;
                // The type is redrawn until it yields at least one candidate; a type outside 0 to
                // 2, or a filter that leaves nothing, just triggers another draw.
                while (prizes.Count == 0)
                {
                    type = Util.RandomChoice(lot.ratios_);
                    if (type == 0)
                    {
                        // One body style is chosen at random first, and only lottery cars of that
                        // style compete.
                        int body = Util.Random(apdat_.bodyStyleData_.Length);
                        foreach (data.CarData c in apdat_.carData_)
                        {
                            if (c == null || !c.isLottery_ || c.bodyStyle_ != body)
                            {
                                continue;
                            }
                            // Free normal draws only allow cars whose Check(256) holds. Premium 0
                            // then needs rare 0, premium 1 needs rare exactly 1, and premium 2
                            // needs rare 2 or more.
                            if (free && premium == 0 && !c.Check(256))
                            {
                                continue;
                            }
                            if (premium == 0 && c.rare_ != 0)
                            {
                                continue;
                            }
                            if (premium == 1 && c.rare_ != 1)
                            {
                                continue;
                            }
                            if (premium == 2 && c.rare_ < 2)
                            {
                                continue;
                            }
                            prizes.Add(new LotPrize(new DataPack(c), c.GetValue(0), c.rare_));
                        }
                    }
                    else if (type == 1)
                    {
                        // Parts work the same way: one random parts type. Premium draws take only
                        // rare parts and normal draws only common ones, and free normal draws also
                        // need Check(2).
                        int parts = Util.Random(apdat_.partsTypeData_.Length);
                        foreach (data.PartsData p in apdat_.partsData_)
                        {
                            if (p == null || !p.isLottery_ || parts != p.type_)
                            {
                                continue;
                            }
                            if (free && premium == 0 && !p.Check(2))
                            {
                                continue;
                            }
                            if (premium > 0 ? p.rare_ == 0 : p.rare_ > 0)
                            {
                                continue;
                            }
                            prizes.Add(new LotPrize(new DataPack(p), p.GetValue(0), p.rare_));
                        }

                    }
                    else if (type == 2)
                    {
                        // Only item values 0, 1 and 2 add candidates (Check(8), Check(32) or any
                        // item). Higher values add nothing, and the outer loop draws the type
                        // again.
                        int item = Util.Random(8);
                        foreach (data.ItemData i in apdat_.itemData_)
                        {
                            if (i == null || !i.isLottery_)
                            {
                                continue;
                            }
                            if (premium > 0 ? i.rare_ == 0 : i.rare_ > 0)
                            {
                                continue;
                            }
                            bool check = false;
                            if (item == 0 && i.Check(8))
                            {
                                check = true;
                            }
                            else if (item == 1 && i.Check(32))
                            {
                                check = true;
                            }
                            else if (item == 2)
                            {
                                check = true;
                            }
                            if (check)
                            {
                                prizes.Add(new LotPrize(new DataPack(i), i.GetValue(), i.rare_));
                            }
                        }
                    }
                }

                if (prizes.Count <= 0)
                {
                    return null;
                }
                // Eleven rank weights come from ValueRatio for the chosen type, indexed by value
                // rank 0 to 10.
                int[] rs = new int[11];
                for (int i = 0; i < rs.Length; i++)
                {
                    if (type == 0)
                    {
                        rs[i] = ValueRatio.GetRatio(ValueRatio.Type.Car, i, true);
                    }
                    else if (type == 1)
                    {
                        rs[i] = ValueRatio.GetRatio(ValueRatio.Type.Parts, i, true);
                    }
                    else if (type == 2)
                    {
                        rs[i] = ValueRatio.GetRatio(ValueRatio.Type.Item, i, true);
                    }
                }
                while (true)
                {
                    // If no candidate has the drawn rank, that rank's weight is set to zero so it
                    // cannot come up again, and a new rank is drawn.
                    int rank = Util.RandomChoice(rs);
                    List<LotPrize> selected = new List<LotPrize>();
                    foreach (LotPrize pr in prizes)
                    {
                        if (pr.Value == rank)
                        {
                            selected.Add(pr);
                        }
                    }
                    if (selected.Count <= 0)
                    {
                        rs[rank] = 0;
                        continue;
                    }

                    int[] setrs = new int[selected.Count];
                    for (int i = 0; i < selected.Count; i++)
                    {
                        // Each candidate starts at weight 100, or the car's lotRatio_ for cars,
                        // and is halved per rarity level. For example, 40 with rare 2 becomes 10.
                        // The clamp keeps the weight at least 1, so 100 with rare 7 ends at 1
                        // instead of 0.
                        int r = 100;
                        if (selected[i].Data.type_ == DataPack.TYPE_CARDATA)
                        {
                            r = selected[i].Data.Get<data.CarData>().lotRatio_;
                            Log.Info("A:" + selected[i].Data.Get<data.CarData>().name_ + "," + r + "%");
                        }
                        for (int ran = 0; ran < selected[i].Rare; ran++)
                        {
                            r /= 2;
                        }
                        setrs[i] = AppData.ClampMin(r, 1);
                    }

                    int setindex = Util.RandomChoice(setrs);
                    DataPack pack = selected[setindex].Data;
                    if (pack.type_ == DataPack.TYPE_CARDATA)
                    {
                        // A car prize becomes a new car of the chosen id whose durability is set
                        // from GetSpeck(0, true, true), marked isLots_ and wrapped in a CarKit.
                        Car car = new Car(0, 0, pack.Get<data.CarData>().id_);
                        car.durability_ = car.GetSpeck(0, true, true);
                        car.isLots_ = true;
                        return new DataPack(new CarKit(car));
                    }
                    if (pack.type_ == DataPack.TYPE_PARTSDATA)
                    {
                        // Parts get a random feature, then a grade roll out of 100: below 2 gives
                        // grade 3 (2%), 2 to 7 grade 2 (6%), 8 to 19 grade 1 (12%), and the other
                        // 80% keep the grade Parts starts with.
                        Parts parts = new Parts(pack.Get<data.PartsData>(), null);
                        parts.SetRandomFeature();
                        int rand = Util.Random(100);
                        if (rand < 2)
                        {
                            parts.SetGrade(3);
                        }
                        else if (rand < 8)
                        {
                            parts.SetGrade(2);
                        }
                        else if (rand < 20)
                        {
                            parts.SetGrade(1);
                        }
                        return new DataPack(parts);
                    }
                    if (pack.type_ == DataPack.TYPE_ITEM)
                    {
                        // Item prizes are returned as the DataPack built for the candidate list,
                        // with no further changes.
                        return pack;
                    }
                }
            }

            return result;
        }
    }
}
