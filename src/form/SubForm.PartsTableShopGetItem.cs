/*
 * Draws the shop and parts sub-window pieces and runs the key, price and effect logic behind them.
 * GetPartsTable and MakeDataTable group goods into pages: one "all" page plus one page per
 * category. ControlPartsTable and the swipe tab strip then move page_ and select_ through those
 * pages. ShopProcess and GetPrice read the selected DataPack and price it differently in the pawn
 * shop. The remaining methods draw grip icons, car specs, reward windows and shine sparks, with
 * loopCounter_ and the frame counters driving their animation.
 */
using System.Collections.Generic;
using game;
using game.map;
using game.ui;
using java.lang;
using kairo.unity.form;
using kairo.unity.ui;
using kairo.unity.util;
using system;
using Vector = java.util.Vector;

namespace form
{
public partial class SubForm
:
 MyFormBase,
  JRunnable
{
	/// <summary>
	/// Draws one icon per performance entry of type 12 to 15. Beside each icon it draws arrows
	/// whose count grows with the rating and whose frame shows its sign. Icons are taken from the
	/// gripCount entries starting at firstGrip, so these entries are expected to sit next to each
	/// other in performance_.
	/// </summary>
	public void DrawPartsGrip(Graphics g, int x, int y, Parts parts, int margin = 0, int anchor = 0, float scale = 0.85714287f)
	{
		data.PartsData partsData = parts.GetData();
		int gripCount = 0;
		int firstGrip = -1;
		for (int i = 0; i < partsData.performance_.Length; i++) {
			int performanceType = partsData.performance_[i][0];
			// Example: types {3, 12, 14} give gripCount 2 and firstGrip 1; with no such type the
			// drawing loop below never runs.
			if (performanceType == 12 || performanceType == 13 || performanceType == 15 || performanceType == 14) {
				gripCount++;
				if (firstGrip == -1) {
					firstGrip = i;
				}
			}
		}
		// With the default scale, 14 * 0.857 is 12.0, so the +0.1 keeps the cast from truncating
		// it to 11.
		int iconSize = (int)(14f * scale + 0.1f);
		int step = iconSize + margin;
		for (int j = 0; j < gripCount; j++) {
			int i = firstGrip + j;
			int performanceType = partsData.performance_[i][0];
			// Types 12 to 15 map to icon frames 0 to 3.
			int iconIndex = performanceType - 12;
			int performance = 0;
			if (parts != null) {
				performance = parts.GetPerformance(partsData.performance_[i][0]);
			}else {
				performance = partsData.GetPerformance(partsData.performance_[i][0]);
			}
			int drawX = x;
			if (BitUtil.Check(anchor, 4)) {
				// Anchor bit 4 right-aligns the row so the last icon ends at x. Example: three
				// icons at size 12 with margin 0 shift left by 12 + 2 * 12 = 36.
				drawX = drawX - iconSize - (gripCount - 1) * step;
			}
			drawX += j * step;
			int drawY = y;
			// The scale matrix wraps only the icon; the arrows are drawn without it.
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, 0f, 0f));
			apdat_.resCom_.DrawSeb(g, drawX, drawY, TYPE_ANALYSIS_GROUP, iconIndex);
			g.PopMatrix();
			// loopCounter_ / 10 % 2 toggles between 0 and 1 every ten ticks. Negative ratings
			// therefore bob downward and the rest bob upward.
			if (performance < 0) {
				drawY += loopCounter_ / 10 % 2;
			}else {
				drawY -= loopCounter_ / 10 % 2;
			}
			// Rounds the absolute rating up to tens: 25 gives 3 arrows, 10 gives 1 and 0 gives
			// none.
			int arrowCount = (System.Math.Abs(performance) + 9) / 10;
			for (int k = 0; k < arrowCount; k++) {
				// Arrows are 4 apart and centred on the icon by subtracting half of (arrowCount -
				// 1) * 4. Frame 0 is used for positive ratings and frame 1 for the rest.
				apdat_.resCom_.DrawSebAnchor(g, drawX + 9.5f + (iconSize - 12) / 2 - (arrowCount - 1) * 4 / 2 + k * 4, drawY + 1 + (iconSize - 12) / 2, TYPE_RACE_READY_RETRY, (performance > 0) ? 0 : 1, 4);
			}
		}
	}
	
	/// <summary>
	/// Lays specs 0 to 3 across evenly divided columns of the given width, each with a coloured
	/// label at area[0] and a dark value at area[1]. DrawCarInfo below does the same for a bare
	/// Car. PushFont must stay paired with the PopFont after the loop.
	/// </summary>
	public void DrawCarKitInfo(Graphics g, int x, int y, int width, CarKit kit, int padding = 5)
	{
		g.PushFont(10);
		int left = x;
		int right = x + width;
		int[] specks = new int[] { 0, 1, 2, 3 };
		for (int i = 0; i < specks.Length; i++) {
			int[] evenlyDivisionArea = apdat_.GetEvenlyDivisionArea(left, right, padding, i, specks.Length, true);
			int speck = specks[i];
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(data.CarData.SPECKNAMES2[speck], evenlyDivisionArea[0], y);
			g.SetColor(30, 30, 30);
			g.DrawString(kit.GetCar().GetSpeck(speck, true, true), evenlyDivisionArea[1], y, 4);
		}
		g.PopFont();
	}
	
	public void DrawCarInfo(Graphics g, int x, int y, int width, Car car, int padding = 5)
	{
		g.PushFont(10);
		int left = x;
		int right = x + width;
		int[] specks = new int[] { 0, 1, 2, 3 };
		for (int i = 0; i < specks.Length; i++) {
			int[] evenlyDivisionArea = apdat_.GetEvenlyDivisionArea(left, right, padding, i, specks.Length, true);
			int speck = specks[i];
			g.SetColor(TYPE_OFFER, 100, 200);
			g.DrawString(data.CarData.SPECKNAMES2[speck], evenlyDivisionArea[0], y);
			g.SetColor(30, 30, 30);
			g.DrawString(car.GetSpeck(speck, true, true), evenlyDivisionArea[1], y, 4);
		}
		g.PopFont();
	}
	
	/// <summary>
	/// Handles one frame of key input on the parts pages in ary1_ and returns the Parts under the
	/// cursor, or null. ary1_ must hold at least one page, since its size is the modulus.
	/// </summary>
	private Parts ControlPartsTable()
	{
		int previousPage = page_;
		if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
			// Adding Size() before the modulo keeps the index non-negative, so page 0 wraps to the
			// last page.
			page_ = (page_ - 1 + ary1_.Size()) % ary1_.Size();
		}
		if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
			page_ = (page_ + 1 + ary1_.Size()) % ary1_.Size();
		}
		// Switching pages restarts scroll and cursor. When value4_ is 1 the cursor starts on the
		// second row instead.
		if (previousPage != page_) {
			scrollValue_ = 0;
			select_ = 0;
			if (value4_ == 1) {
				select_ = 1;
			}
		}
		object[] page = (object[])ary1_.ElementAt(page_);
		Vector items = (Vector)page[1];
		Parts result = null;
		int direction = 0;
		if (canvas_.CheckKeyRepeat(KEY_UP)) {
			direction = -1;
		}else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
			direction = 1;
		}
		if (direction != 0) {
			// Steps at most Size() times in the pressed direction and stops on the first row whose
			// type_ is 1. Other rows are skipped. If no row qualifies, Size() steps bring the
			// cursor back to where it began.
			for (int j = 0; j < items.Size(); j++) {
				select_ = (select_ + direction + items.Size()) % items.Size();
				DataPack dataPack = (DataPack)items.ElementAt(select_);
				if (dataPack.type_ == DataPack.TYPE_PARTS) {
					break;
				}
			}
			ScrollUpdatePartstable();
		}
		// An empty page leaves select_ at or past its end, and null is returned.
		if (select_ < items.Size()) {
			DataPack dataPack = (DataPack)items.ElementAt(select_);
			result = dataPack.Get<Parts>(); 
		}
		return result;
	}
	
	/// <summary>
	/// Rescrolls the current page with 5 as the second ScrollUpdate argument. It then undoes a
	/// scroll of 1 when the cursor is on row 1 and row 0 has type_ 3, so that first row stays in
	/// view.
	/// </summary>
	private void ScrollUpdatePartstable()
	{
		object[] page = (object[])ary1_.ElementAt(page_);
		Vector items = (Vector)page[1];
		ScrollUpdate(items.Size(), 5);
		if (scrollValue_ == 1 && select_ == 1 && ((DataPack)items.FirstElement()).type_ == DataPack.TYPE_CAR) {
			scrollValue_ = 0;
		}
	}
	
	/// <summary>
	/// Turns a Vector of object[]{Parts, optional Car} entries into pages of object[]{JInteger id,
	/// rows}, which ControlPartsTable reads back through page[1]. Page -1 holds every entry. Each
	/// part type with at least one entry gets its own page with the type id.
	/// </summary>
	private Vector GetPartsTable(Vector partsList, bool remove)
	{
		int[] partsMax = new int[apdat_.partsTypeData_.Length];
		int[] partsNum = new int[apdat_.partsTypeData_.Length];
		if (car_ != null) {
			for (int i = 0; i < partsMax.Length; i++) {
				partsMax[i] = car_.GetPartsMax(i);
				partsNum[i] = car_.GetPartsNum(i);
			}
			if (parts_ != null) {
				partsNum[parts_.GetPartsType().id_]--;
			}
		}
		int[] typeIds = new int[apdat_.partsTypeData_.Length];
		for (int j = 0; j < typeIds.Length; j++) {
			typeIds[j] = j;
		}
		Vector table = new Vector();
		for (int k = -1; k < typeIds.Length; k++) {
			Vector typeParts = new Vector();
			for (int l = 0; l < partsList.Size(); l++) {
				object[] entry = (object[])partsList.ElementAt(l);
				if (k == -1 || ((Parts)entry[0]).GetPartsType().id_ == typeIds[k]) {
					typeParts.AddElement(entry);
				}
			}
			if (k != -1 && typeParts.Size() <= 0) {
				continue;
			}
			Vector cars = new Vector();
			Vector carParts = new Vector();
			// Slot 0 is the null car, so parts without a car are listed first. Every later car
			// gets a DataPack(car) header row above its parts, and grouping matches cars by
			// IndexOf.
			cars.AddElement(null);
			carParts.AddElement(new Vector());
			for (int m = 0; m < typeParts.Size(); m++) {
				object[] entry = (object[])typeParts.ElementAt(m);
				Parts parts = (Parts)entry[0];
				Car car = (Car)((1 >= entry.Length) ? null : entry[1]);
				int carIndex = cars.IndexOf(car);
				if (carIndex == -1) {
					cars.AddElement(car);
					carParts.AddElement(new Vector());
					carIndex = cars.Size() - 1;
				}
				Vector partsOfCar = (Vector)carParts.ElementAt(carIndex);
				partsOfCar.AddElement(parts);
			}
			Vector rows = new Vector();
			for (int n = 0; n < cars.Size(); n++) {
				Car car = (Car)cars.ElementAt(n);
				Vector partsOfCar = (Vector)carParts.ElementAt(n);
				// Car slots that collected no parts add no rows; this mainly skips an empty null
				// slot.
				if (partsOfCar.Size() == 0) {
					continue;
				}
				if (car != null) {
					rows.AddElement(new DataPack(car));
				}
				for (int p = 0; p < partsOfCar.Size(); p++) {
					Parts parts = (Parts)partsOfCar.ElementAt(p);
					rows.AddElement(new DataPack(parts));
				}
			}
			table.AddElement(new object[] { new JInteger((k == -1) ? -1 : typeIds[k]), rows });
		}
		// With exactly two pages, the single type page repeats the "all" page, so only "all" is
		// kept.
		if (table.Size() == 2) {
			table.RemoveElementAt(1);
		}
		return table;
	}
	
	/// <summary>
	/// Every DrawSelect overload shows the cursor only while thState_ is 0. They also pass this
	/// form and loopCounter_ on to apdat_.DrawSelect. The shorter ones default anchor to 0 and
	/// margin to 1.
	/// </summary>
	public int[] DrawSelect(Graphics g, string str, int x, int y, bool active, bool cursor)
	{
		return DrawSelect(g, str, x, y, 0, active, 1, (thState_ == THSTATE_NONE) && cursor);
	}
	
	public int[] DrawSelect(Graphics g, string str, int x, int y, int anchor, bool active, bool cursor)
	{
		return DrawSelect(g, str, x, y, anchor, active, 1, (thState_ == THSTATE_NONE) && cursor);
	}
	
	public int[] DrawSelect(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor)
	{
		return apdat_.DrawSelect(g, str, x, y, anchor, active, margin, (thState_ == THSTATE_NONE) && cursor, this, loopCounter_);
	}
	
	public int[] DrawSelect(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, int color)
	{
		return apdat_.DrawSelect(g, str, x, y, anchor, active, margin, (thState_ == THSTATE_NONE) && cursor, this, loopCounter_, color);
	}
	
	public int[] DrawSelect(Graphics g, string str, int x, int y, int w, int anchor, bool active, bool cursor)
	{
		return apdat_.DrawSelect(g, str, x, y, w, anchor, active, (thState_ == THSTATE_NONE) && cursor, this, loopCounter_);
	}
	
	/// <summary>
	/// Buckets packs into item tables by category_, kit tables and parts tables by part type. The
	/// ids are -1 for all, the category itself for items, 200 + m for kits and 100 + type for
	/// parts. Every kit (type_ 9) lands in bucket 0, so only id 200 can appear among kits. Packs of
	/// other types show up only in the "all" table.
	/// </summary>
	private List<DataTable> MakeDataTable(List<DataPack> dataList)
	{
		List<DataPack>[] itemLists = new List<DataPack>[20];
		List<DataPack>[] partsLists = new List<DataPack>[apdat_.partsTypeData_.Length];
		List<DataPack>[] kitLists = new List<DataPack>[10];
		for (int i = 0; i < itemLists.Length; i++) {
			itemLists[i] = new List<DataPack>();
		}
		for (int j = 0; j < partsLists.Length; j++) {
			partsLists[j] = new List<DataPack>();
		}
		for (int k = 0; k < kitLists.Length; k++) {
			kitLists[k] = new List<DataPack>();
		}
		foreach (DataPack pack in dataList) {
			if (pack.type_ == DataPack.TYPE_ITEM) {
				data.ItemData itemData = pack.Get<data.ItemData>();
				itemLists[itemData.category_].Add(pack);
			} else if (pack.type_ == DataPack.TYPE_PARTS) {
				Parts parts = pack.Get<Parts>();
				partsLists[parts.GetData().type_].Add(pack);
			} else if (pack.type_ == DataPack.TYPE_KIT) {
				kitLists[0].Add(pack);
			}
		}
		List<DataTable> tables = new List<DataTable>();
		// Order in the result is all, items, kits, then parts, and the tab strip follows that
		// order.
		tables.Add(new DataTable(-1, dataList.ToArray()));
		for (int l = 0; l < itemLists.Length; l++) {
			if (itemLists[l].Count > 0) {
				tables.Add(new DataTable(l, itemLists[l].ToArray()));
			}
		}
		for (int m = 0; m < kitLists.Length; m++) {
			if (kitLists[m].Count > 0) {
				tables.Add(new DataTable(200 + m, kitLists[m].ToArray()));
			}
		}
		for (int n = 0; n < partsLists.Length; n++) {
			if (partsLists[n].Count > 0) {
				tables.Add(new DataTable(100 + n, partsLists[n].ToArray()));
			}
		}
		// Two tables mean one category holding everything, which would only repeat "all", so it is
		// dropped.
		if (tables.Count == 2) {
			tables.RemoveAt(tables.Count - 1);
		}
		return tables;
	}
	
	/// <summary>
	/// Builds the tab strip with one swipe item per entry of dataTable_. It must run after
	/// dataTable_ is filled, because Init takes its count.
	/// </summary>
	private void MakeDataTableSwipe()
	{
		swipeBox_ = new SwipeBox();
		swipeBox_.Init(32, 16, dataTable_.Count, 4, true);
		swipeBox_.singleTouch_ = true;
		swipeBox_.focusLight_ = false;
		swipeBox_.focusScale_ = false;
		swipeBox_.SetSpace(0, 30, 0, 0);
		swipeBox_.SetItemSpace(0, 30, 0, 0);
		swipeBox_.SetRender(delegate(Graphics g, int x, int y, int width, int height, SwipeBox.SwipeItem item)
		{
			int iconX = x + item.Width / 2 - 8;
			int iconY = y + item.Height / 2 - 8;
			// The tab matching page_ gets a marker and rises by 2 or 1 pixels when frame2_ is 1 or
			// 2.
			bool selected = item.Index == page_;
			if (selected) {
				apdat_.resCom_.DrawSebAnchor(g, iconX + 8, iconY - 2, 112, selected ? 1 : 0, 2);
			}
			int drawY = iconY;
			if (selected) {
				if (frame2_ == 1) {
					drawY -= 2;
				}
				if (frame2_ == 2) {
					drawY--;
				}
			}
			DataTable dataTable = dataTable_[item.Index];
			if (dataTable.Id == -1) {
				g.PushFont(10);
				g.SetColor(255, 255, 255);
				g.DrawStringBold("ALL", iconX + 8, drawY + 8, Graphics.GetColorOfRGB(200, 100, TYPE_OFFER), 34);
				g.PopFont();
			} else {
				// The table id is split back into a group and an index. Example: 105 gives group
				// 1, parts type 5; 200 gives the kit tab; 13 gives item category 13 with an extra
				// "use" label.
				int group = dataTable.Id / 100;
				int index = dataTable.Id % 100;
				if (group == 0) {
					int icon = data.ItemData.CATEGORYICONS[index];
					apdat_.resCom_.DrawSeb(g, iconX + 1, drawY + 1, 8, icon);
					if (index == 13) {
						g.PushFont(8);
						g.SetColor(255, 255, 255);
						g.DrawStringBold("use", iconX + 6, drawY + 15, Graphics.GetColorOfRGB(TYPE_OFFER, 200, 100), TYPE_DUMMY1);
						g.PopFont();
					}
				} else if (group == 1) {
					apdat_.resCom_.DrawSeb(g, iconX, drawY, 8, apdat_.partsTypeData_[index].icon_);
				} else if (group == 2 && index == 0) {
					apdat_.resCom_.DrawSeb(g, iconX + 1, drawY + 1, 8, 20);
				} else if (group == 2 && index == 1) {
					apdat_.resCom_.DrawSeb(g, iconX + 1, drawY + 1, 8, 64);
				}
			}
			// The badge counts a pack whose num_ is -1 as one and otherwise adds its num_.
			// Example: nums {-1, 3, 2} total 6.
			int total = 0;
			for (int i = 0; i < dataTable.List.Count; i++) {
				if (dataTable.List[i].num_ == -1) {
					total++;
				} else {
					total += dataTable.List[i].num_;
				}
			}
			g.PushMatrix(Matrix.ScaleTemporary(0.67f, 0.67f, 0f, 0f));
			apdat_.DrawNumImage(g, 23, total, item.x_ + item.Width - 2, item.y_ + item.Height - 1, 0, TYPE_DEVELOPED_PARTS);
			g.PopMatrix();
		});
	}
	
	/// <summary>
	/// Runs the shop action for the selected pack, then clamps the cursor and scroll to the list as
	/// it is afterwards. The pack is read before the action because the action may change that
	/// list.
	/// </summary>
	private void ShopProcess(bool free = false)
	{
		DataPack dataPack = dataTable_[page_].List[select_];
		switch1_ = true;
		// In the pawn shop, locked parts and kits return before any event or action runs; switch1_
		// has already been set by then. list5_[3] of -1 means no event, and otherwise the event
		// gets the name and the YEN price separated by a tab.
		if (type_ == TYPE_PAWN_SHOP) {
			long price = 0L;
			if (dataPack.type_ == DataPack.TYPE_ITEM) {
				price = dataPack.Get<data.ItemData>().GetPurchasePrice();
			}else if (dataPack.type_ == DataPack.TYPE_PARTS) {
				if (dataPack.Get<game.Parts>().lock_) {
					return;
				}
				price = dataPack.Get<game.Parts>().GetPurchasePrice();
			}else if (dataPack.type_ == DataPack.TYPE_KIT) {
				if (dataPack.Get<game.CarKit>().lock_) {
					return;
				}
				price = dataPack.Get<game.CarKit>().GetPurchasePrice();
			}
			if (list5_[3] != -1) {
				apdat_.ExecEvent(list5_[3], dataPack.GetName() + "\t" + YEN(price), null);
			}
			ShopPurchaseGoods(dataPack);
		}else {
			ShopBuyGoods(dataPack, free);
			if (list5_[3] != -1) {
				apdat_.ExecEvent(list5_[3], dataPack.GetName(), null);
			}
		}
		// Clamping to the maximum first and the minimum second turns an emptied list's -1 into 0.
		select_ = main.AppData.ClampMax(select_, dataTable_[page_].List.Count - 1);
		select_ = main.AppData.ClampMin(select_, 0);
		ScrollUpdate(dataTable_[page_].List.Count, scrollMax_);
	}
	
	public long GetPrice(DataPack goods)
	{
		int point;
		int medal;
		return GetPrice(goods, out point, out medal);
	}
	
	/// <summary>
	/// Prices items (type_ 4), kits (type_ 9) and parts (type_ 1 or 0); any other type stays at 0.
	/// The pawn shop uses the purchase price and reports no point or medal cost.
	/// </summary>
	public long GetPrice(DataPack goods, out int point, out int medal)
	{
		long price = 0L;
		point = 0;
		medal = 0;
		if (goods.type_ == DataPack.TYPE_ITEM) {
			data.ItemData itemData = goods.Get<data.ItemData>();
			if (type_ == TYPE_PAWN_SHOP) {
				price = itemData.GetPurchasePrice();
			}else {
				price = itemData.GetPrice();
				point = itemData.GetPoint();
				medal = itemData.GetMedal();
			}
		}else if (goods.type_ == DataPack.TYPE_KIT) {
			CarKit carKit = goods.Get<CarKit>();
			if (type_ == TYPE_PAWN_SHOP) {
				price = carKit.GetPurchasePrice();
			}else {
				price = carKit.GetPrice();
				point = carKit.GetPoint();
				medal = carKit.GetMedal();
			}
		}else if (goods.type_ == DataPack.TYPE_PARTS || goods.type_ == DataPack.TYPE_PARTSDATA) {
			Parts parts = goods.Get<Parts>();
			if (type_ == TYPE_PAWN_SHOP) {
				price = parts.GetPurchasePrice();
			}else {
				price = parts.GetPrice();
				point = parts.GetPoint();
				medal = parts.GetMedal();
			}
		}
		if (price > 0L) {
			// Rounds down to tens with a floor of 10. Example: 1234 becomes 1230 and 7 becomes 10.
			price = main.AppData.ClampMin(price / 10L * 10L, 10L);
		}
		// Goods that cost points or medals have a money price of 0.
		if (medal > 0 || point > 0) {
			price = 0L;
		}
		return price;
	}
	
	/// <summary>
	/// Scatters shine sparks down a vertical rope in 20-pixel slots. Example: height 100 checks
	/// offsets 0, 20, 40 and 60, because 80 is not below 100 - 20. Each slot spawns a spark at a
	/// random height with a one-in-four chance.
	/// </summary>
	public void AddShineRopeEffect(int x, int y, int height)
	{
		int interval = 20;
		int offset = 0;
		while (offset < height - interval) {
			int ropeY = offset + main.Util.Random(interval);
			if (main.Util.Random(4) == 0) {
				int effectX = x;
				if (main.Util.Random(2) == 0) {
					effectX = effectX - 1 - main.Util.Random(3);
				}else {
					effectX = effectX + 1 + main.Util.Random(3);
				}
				int effectY = y + ropeY;
				bool tooClose = false;
				int j = 0;
				while (j < lotMan_.effects_.Size()) {
					int[] effect = (int[])lotMan_.effects_.ElementAt(j);
					if (effect[0] == 1) {
						// Horizontal distance counts half as much as vertical. Example: dx 4 and
						// dy 6 give 8 + 36 = 44, which is under 64, so the spark is skipped. Only
						// effects of kind 1 are compared.
						int distance = (effectX - effect[2]) * (effectX - effect[2]) / 2 + (effectY - effect[3]) * (effectY - effect[3]);
						if (distance < 64) {
							tooClose = true;
							break;
						}
					}
					j++;
				}
				if (!tooClose) {
					// Effect layout read above: kind at index 0, x at index 2 and y at index 3.
					lotMan_.effects_.AddElement(new int[]
					{
						1,
						0,
						effectX,
						effectY,
						0,
						0,
						0
					});
				}
			}
			offset += interval;
		}
	}
	
	public void AddShineContainerEffect(int x, int y, int frame, int open)
	{
	}
	
	/// <summary>
	/// Draws a reward window and returns the layout array from DrawWindow. Items 9 and 6 serve as
	/// the content x and y, and items 1 and 2 place the push icon.
	/// </summary>
	public int[] DrawGetWindow(Graphics g, string caption, string title, string text, bool push)
	{
		bool darken = apdat_.save_.ints[9] == 1;
		if (darken) {
			g.SetRenderMode(1, TYPE_EMPROY_GROUP, 207);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			// The origin is moved to 0,0 so the dimming rectangle covers the whole game area or
			// view, whatever translation is in effect. It is restored right after.
			g.SetOrigin(0, 0);
			if (formMan_.GetTopForm() == apdat_.frmGame_) {
				g.FillRect(GameForm.VIEW_X, GameForm.VIEW_Y, apdat_.frmGame_.GetGameWidth(), apdat_.frmGame_.GetGameHeight());
			}else {
				g.FillRect(0f, 0f, view_.GetGameWidth(), view_.GetGameHeight());
			}
			g.SetOrigin(originX, originY);
			g.SetRenderMode(0, 255, 0);
		}
		int windowStyle = 4;
		int[] result = DrawWindow(g, 214, TYPE_LVUP_SKILL, KairoText.LT(caption), 6, 4, 7, windowStyle);
		ResourceManager resFriend = system.form.FriendForm.resFriend_;
		resFriend.seb[system.form.FriendForm.RESFRIEND_SEB_FOUNDATION].DrawFrame(g, result[9] + 4, result[6] + 6, resFriend.img, 0, -1);
		if (title != null) {
			apdat_.resLottery_.seb[21].DrawFrame(g, result[9] + TYPE_TREASURE_SHOP, result[6] + 13, apdat_.resLottery_.img, 0, -1);
			g.SetColor(0, TYPE_MATCHRACE_RESULT, 255);
			g.DrawString(KairoText.LT(title), result[9] + TYPE_PARTS_INFO, result[6] + 19, 1);
		}
		if (text != null) {
			int textY = result[6] + TYPE_LEVELUP;
			// The clip height grows with frame_, which reveals the text row by row. It is capped
			// so the clip never reaches past the bottom of the view.
			int textHeight = frame_;
			if (textHeight > view_.GetGameHeight() - textY) {
				textHeight = view_.GetGameHeight() - textY;
			}
			g.SetClip(0f, textY, view_.GetGameWidth(), textHeight);
			TextLayout.Draw(g, KairoText.LT(text), result[9] + TYPE_BUILD, textY, 120f, 30f, Graphics.GetColorOfRGB(0, 0, 0), 4, 2);
			g.ClearClip();
		}
		if (push) {
			apdat_.resCom_.seb[4].Frame();
			apdat_.resCom_.seb[4].Draw(g, result[1] - 17, result[2] - 14, apdat_.resCom_.img, -1);
		}
		return result;
	}
	
	/// <summary>
	/// Draws the get-item window and fills in its list once the opening animation ends. The width
	/// eases in over openFrames frames, and the height fits up to five rows. Example: three rows
	/// give 22 + 30 + 10 + 36 * 2 + 33 = 167. Lists longer than five get 6 extra pixels.
	/// </summary>
	public void DrawGetItemWindow(Graphics g, int bx, int by, int bw, int bh, int frame, Vector list, bool lottery)
	{
		int openFrames = 5;
		int rowHeight = 33;
		int rowPitch = rowHeight + 3;
		int headerHeight = 22;
		int footerHeight = 30;
		int visibleRows = main.AppData.ClampMax(list.Size(), 5);
		int windowWidth = kairo.unity.graph.Graph.Easing(TYPE_TRAINING, 200, openFrames, frame, TYPE_COMPOSE_EXECUTE);
		int windowHeight = headerHeight + footerHeight + 10 + rowPitch * (visibleRows - 1) + rowHeight;
		if (list.Size() > visibleRows) {
			windowHeight += 6;
		}
		int windowX = bx + bw / 2 - windowWidth / 2;
		int windowY = by + bh / 2 - windowHeight / 2;
		g.SetRenderMode(1, 200, TYPE_SALE_CAR);
		g.SetColor(TYPE_MATCH_GIFT, TYPE_RIVALRACE_RESULT, 105);
		g.DrawRect2(windowX - 1, windowY - 1, windowWidth + 2, windowHeight + 2);
		g.DrawRect2(windowX, windowY, windowWidth, windowHeight);
		g.SetColor(219, 214, 188);
		g.FillRect(windowX, windowY, windowWidth, windowHeight);
		g.SetRenderMode();
		if (frame >= openFrames) {
			// The row swipe box is created on the first fully open frame and reused afterwards.
			if (swipeBox2_ == null) {
				swipeBox2_ = new SwipeBox();
				swipeBox2_.Init(windowWidth, rowHeight, list.List.Count, rowPitch - rowHeight, false);
				swipeBox2_.SelectEnable = false;
			}
			apdat_.resGame_.DrawSeb(g, windowX + windowWidth / 2, windowY + headerHeight / 2, TYPE_RACE_READY_RETRY);
			g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
			apdat_.resGame_.DrawSeb(g, windowX + windowWidth / 2, windowY + headerHeight / 2, TYPE_STATUS_HINT);
			g.PopMatrix();
			int listY = windowY + 5 + headerHeight;
			g.PushClip(windowX, listY, windowWidth, windowY + windowHeight - footerHeight - listY);
			swipeBox2_.Draw(g, windowX, listY, windowWidth, windowY + windowHeight - footerHeight - listY, delegate(Graphics g2, int x2, int y2, int width, int height, SwipeBox.SwipeItem item)
			{
				game.ui.LotObject lotObject = null;
				DataPack dataPack = null;
				data.Character character = null;
				// Lottery lists hold LotObject entries. Other lists hold object[]{character index
				// or -1, DataPack}, and -1 means no character.
				if (lottery) {
					lotObject = (game.ui.LotObject)list.ElementAt(item.Index);
					dataPack = lotObject.data_;
				}else {
					object[] entry = (object[])list.ElementAt(item.Index);
					character = (((int)entry[0] == -1) ? null : apdat_.characters_[(int)entry[0]]);
					dataPack = (DataPack)entry[1];
				}
				DrawGetItemBox(g2, x2 + width / 2, y2, lotObject, dataPack, lottery, character, 2);
			});
			g.PopClip();
			switch1_ = true;
			if (switch1_) {
				int buttonX = TYPE_PARTS_INFO;
				int buttonY = windowY + windowHeight - 14;
				bool touched = view_.CheckTouch(3, 0);
				g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
				if (touched) {
					g.PushBlendMode(1, 255, 255, 255, TYPE_FRIEND_INVITE);
				}
				apdat_.resGame_.DrawSeb(g, buttonX, buttonY, TYPE_CAR_COLOR_SELECT);
				if (touched) {
					g.PopBlendMode();
				}
				g.PopMatrix();
				// The close button is registered as touch id 3. That id is also what CheckTouch(3,
				// 0) tests above to draw its pressed tint.
				surface.GameView.AddTouch(g, 3, buttonX - 30, buttonY - 10, TYPE_OFFER, 20, 0, kairo.unity.surface.TouchOption.Create(1024));
			}
		}
	}
	
	/// <summary>
	/// Forwards with the LotObject's own data_ as the pack.
	/// </summary>
	public void DrawGetItemBox(Graphics g, int x, int y, game.ui.LotObject obj, bool lottery, int anchor = 0)
	{
		DrawGetItemBox(g, x, y, obj, obj.data_, lottery, anchor);
	}
	
	/// <summary>
	/// Forwards with no character.
	/// </summary>
	public void DrawGetItemBox(Graphics g, int x, int y, game.ui.LotObject obj, DataPack data, bool lottery, int anchor = 0)
	{
		DrawGetItemBox(g, x, y, obj, data, lottery, null, anchor);
	}
}
}
