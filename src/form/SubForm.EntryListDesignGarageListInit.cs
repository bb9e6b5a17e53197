/*
 * Builds the starting state for the pop-up sub-screens, one Init method per screen type, by
 * reading the shared apdat_ game data and filling SubForm fields such as list1_, qlist1_, qlist2_,
 * tabs_, ary1_, page_ and value1_ to value4_. Those fields are read later by the same form's
 * drawing and input code. Several Init methods also change game state as they run: they fire story
 * events once through CheckAlreadyEvent/ExecEvent, charge money, start a car development or queue
 * a skill upgrade and autosave. Some screens expect their caller to have set fields before Init
 * runs, such as list1_ for the login news or car_, chara_ and group_ for the design screens.
 */
using System;
using System.Collections.Generic;
using kairo;
using kairo.unity.ui;
using kairo.unity.io;
using kairo.unity.util;
using java.lang;
using java.util;

namespace form {
public partial class SubForm : MyFormBase, java.lang.JRunnable
{
//-----------------------------------------------------------------------------
	void TYPE_LOGIN_NEWS_Init()
{
	// list1_ must already hold year, month, day and weekday index, in that order. The weekday
	// value is used again as an index into WEEKS for the date header.
	int year_ = this.list1_[0];
	int month_ = this.list1_[1];
	int day_ = this.list1_[2];
	int week_ = this.list1_[3];
	
	this.text_ = string.Empty;
	
	apdat_.calendarBonus_ = 0;
	
	List<data.EntryData> viewEntries = new List<data.EntryData>();
	foreach (data.EntryData entry in apdat_.entryData_)
	{
		if (entry == null) continue;
		// Only entries of type 3 or 5 with a remaining time of at least 1000 are listed.
		if (entry.type_ != 3 && entry.type_ != 5) continue;
		if (entry.GetRemainingTime() < 1000L) continue;
		
		viewEntries.Add( entry );
	}
	
	if (viewEntries.Count <= 0 && apdat_.calendarBonus_ == 0)
	{
		// With nothing open for entry the form closes here, before any text is built.
		this.Pop();
		return;
	}
	
	if (apdat_.save_.ints[137] == 1)
	{
		this.text_ += MyFormBase.LT("\n<co=60,100,200>〜 最新情報 〜</co>");
		this.text_ += "\nﾁﾝﾄﾞﾝ屋の通信障害が復旧完了\n話しかけてﾎﾞｰﾅｽを受け取ってね";
		this.text_ += "\n";
	}
	
	if (viewEntries.Count > 0)
	{
		this.text_ += MyFormBase.LT("\n<co=60,100,200>〜 正在接受报名 〜</co>");
		foreach (data.EntryData entry in viewEntries)
		{
			string name = string.Empty;
			data.CircuitData course = entry.GetCircuit( -1 );
			game.DataPack prize = entry.GetPrizeItem( 0 );
			// When an entry has no prize item, the TYPE_ENTRY_MENU value is used as the icon tag.
			int iconTag = SubForm.TYPE_ENTRY_MENU;
			if (prize != null)
			{
				data.ItemData icon = prize.Get<data.ItemData>();
				iconTag = icon.GetIcon();
			}
			name = "<pic=icon," + iconTag + ">";
			
			// LT fills the numbered placeholders from the tab-separated values, so each line shows
			// the prize icon, the entry name and its remaining time.
			this.text_ += MyFormBase.LT(
					"\n" + name + "<0> / <1>",
					entry.GetName(false) + "\t"
						 + main.AppData.GetTimeTextUnit(entry.GetRemainingTime(), true, 1, false, ' ') + "\t"
						 + MyFormBase.YEN(entry.GetPrize(0)) );
		}
	}
	
	// The date header is added in front only when some text was built, so an empty result can
	// still close the form below.
	if (StringEx.Length(this.text_) > 0)
		this.text_ = MyFormBase.LT("<co=60,100,200><0>月<1>日(<2>)</co>", month_ + "\t" + day_ + "\t" + MyFormBase.LT(main.AppData.WEEKS[this.list1_[3]])).Trim() + "\n" + this.text_;
	
	// <po=m> and </po> markers are removed from the finished text before it is shown.
	this.text_ = kairo.unity.util.StringUtil.Replace(this.text_, "<po=m>", string.Empty);
	this.text_ = kairo.unity.util.StringUtil.Replace(this.text_, "</po>", string.Empty);
	
	if (StringEx.Length(this.text_) == 0)
	{
		this.Pop();
		return;
	}
	
	this.text_ += MyFormBase.LT("\n…………");
}
//-----------------------------------------------------------------------------
	void TYPE_LOGIN_BONUS_Init()
{
	this.frame2_ = 0;
	this.frame3_ = 0;
	
	// ary2_ collects title item packs, with the title number stored in option 0.
	this.ary2_ = new Vector();
	
	int title1 = 0;
	int title2 = 0;
	if (apdat_.save_.ints[77] >= 2)
	{
		title1 = 10;
		// The title number grows with save_.ints[77] and is capped by ClampMax at 10. For example,
		// a value of 4 gives 1 + 3 = 4, and any value of 11 or more gives 10.
		title2 = main.AppData.ClampMax(1 + (apdat_.save_.ints[77] - 1) * 1, 10); //最新のタイトル
	}
	
	if (title1 > 0) this.ary2_.Add( new game.DataPack(apdat_.itemData_[2]).SetOption(0, title1) );
	if (title2 > 0) this.ary2_.Add( new game.DataPack(apdat_.itemData_[1]).SetOption(0, title2) );
	for (int i = 0; i < this.ary2_.Size(); i++)
	{
		game.DataPack pack = (game.DataPack)this.ary2_.ElementAt(i);
		// value1_ ends up as the largest opt_[1] among the collected packs. It is compared against
		// its current value and is not reset here.
		if (pack.opt_[1] > this.value1_)
			this.value1_ = pack.opt_[1];
	}
	
	this.value2_ = 0;
	this.value3_ = 0;
	this.value4_ = 0;
	
	// Event 344 fires once, the first time this screen opens with save_.ints[77] at 2 or more.
	if (apdat_.save_.ints[77] >= 2 && !apdat_.CheckAlreadyEvent(344))
	{
		apdat_.ExecEvent(344, null, null);
	}
}

//-----------------------------------------------------------------------------
	void TYPE_LICENSE_Init()
{
	java.util.Vector v = new java.util.Vector();
	foreach (data.LicenseData lic in apdat_.licenseData_)
	{
		if (lic == null || lic.state_ != 1) continue;
		apdat_.entryData_[lic.entry_].nextCircuit_ = 0;	// as TYPE_ENTRY_RACE_Init does for the entries it lists
		
		v.Add( new JInteger( lic.id_ ) );
	}
	this.list1_ = apdat_.IntegerVectorToIntAry( v );
	
	// This bubble pass moves licences flagged new_ ahead of the others. It swaps only when an
	// older licence sits right before a new one, so the order within each group is kept.
	for (int i = 0; i < this.list1_.Length - 1; i++)
	for (int j = this.list1_.Length - 1; j > i; j--)
		if (!apdat_.licenseData_[this.list1_[j - 1]].new_ && apdat_.licenseData_[this.list1_[j]].new_)
			main.Util.ArrayChange( this.list1_, j - 1, j );
}

//-----------------------------------------------------------------------------
	void TYPE_ENTRY_LIST_Init()
{
	bool makingGrandPrix = (apdat_.save_.ints[23] != -1 || apdat_.GetGrandPrixEntries().Length > 0);
	
	if (this.type_ == SubForm.TYPE_LVUP_RACE_LIST)
	{
		// The level-up race list has a single tab that reuses the caller's list1_.
		this.tabs_ = new int[1];
		
		this.qlist1_ = new int[this.tabs_.Length][];
		this.qlist1_[0] = this.list1_;
		
		for (int i = 0; i < this.qlist1_[0].Length - 1; i++)
		for (int j = this.qlist1_[0].Length - 1; j > i; j--)
		{
			// Rows of -1 are markers and are never compared or moved.
			if (this.qlist1_[0][j - 1] == -1 || this.qlist1_[0][j] == -1) continue;
			// Entries are sorted by ascending sort_. qlist1_[0] and list1_ are the same array, so
			// swapping list1_ reorders the tab.
			if (apdat_.entryData_[ this.qlist1_[0][j - 1] ].sort_ > apdat_.entryData_[ this.qlist1_[0][j] ].sort_)
				main.Util.ArrayChange( this.list1_, j - 1, j );
		}
	}
	else
	{
		List<int> tabs = new List<int>();
		// Tab 0 is always present. Flag 1 adds either tab 1 or tab 3, depending on whether
		// save_.ints[23] is -1, and either of the two flags below adds tab 2.
		tabs.Add( 0 );
		if (apdat_.Check(1))
		{
			if (apdat_.save_.ints[23] == -1)
				tabs.Add( 1 );
			else
				tabs.Add( 3 );
		}
		if ( apdat_.Check(4096) || apdat_.Check(33554432) ) //ラリーレース or 練習ミッション
		{
			tabs.Add( 2 );
		}
		this.tabs_ = tabs.ToArray();
		
		this.qlist1_ = new int[this.tabs_.Length][];
		for (int i = 0; i < this.tabs_.Length; i++)
		{
			int type = this.tabs_[i];
			
			if (type == 3)
			{
				// Tab 3 lists the teams of the entry stored at save_.ints[23]. It begins with a -1
				// row followed by the indices of entryRecord.temas_.
				data.EntryData entry = apdat_.entryData_[ apdat_.save_.ints[23] ];
				record.EntryRecord entryRecord = entry.record_;
				
				List<int> qlist1 = new List<int>();
				qlist1.Add( -1 );
				for (int j = 0; j < entryRecord.temas_.Length; j++)
					qlist1.Add( j );
				
				this.qlist1_[i] = qlist1.ToArray();
			}
			else
			{
				if (type == 0)
				{
					this.qlist1_[i] = apdat_.GetNormalEntries();
				}
				if (type == 1)
				{
					this.qlist1_[i] = apdat_.GetGrandPrixEntries();
				}
				if (type == 2)
				{
					this.qlist1_[i] = apdat_.GetMatchEntries();
					if (apdat_.Check(4096)) //対戦 (the -1 row: 与其他队伍进行对战)
					{
						int[] ary = new int[this.qlist1_[i].Length + 1];
						System.Array.Copy( this.qlist1_[i], 0, ary, 1, this.qlist1_[i].Length );
						ary[0] = -1;
						this.qlist1_[i] = ary;
					}
				}
				
				for (int j = 0; j < this.qlist1_[i].Length - 1; j++)
				for (int k = this.qlist1_[i].Length - 1; k > j; k--)
				{
					if (this.qlist1_[i][k - 1] == -1 || this.qlist1_[i][k] == -1) continue;
					// Unlike the level-up list, these tabs are sorted by descending sort_. Rows of
					// -1 are again skipped.
					if (apdat_.entryData_[ this.qlist1_[i][k - 1] ].sort_ < apdat_.entryData_[ this.qlist1_[i][k] ].sort_)
						main.Util.ArrayChange( this.qlist1_[i], k - 1, k );
				}
				
				if (type == 0) //普通レース
				{
					//特別レースを先頭へ
					int[] specialEntries = apdat_.GetSpecialEntries();
					if (specialEntries.Length > 0)
					{
						// Special entries are placed before the sorted normal entries. Their own
						// order is kept.
						int[] ary = new int[this.qlist1_[i].Length + specialEntries.Length];
						System.Array.Copy( specialEntries, 0, 
										   ary, 0, specialEntries.Length );
						System.Array.Copy( this.qlist1_[i], 0,
										   ary, specialEntries.Length, this.qlist1_[i].Length );
						this.qlist1_[i] = ary;
					}
					
					int licenseCount = 0;
					foreach (data.LicenseData lic in apdat_.licenseData_)
					{
						if (lic != null && lic.state_ == 1) licenseCount++;
					}
					if (licenseCount > 0)
					{
						// When at least one licence has state 1, a -2 row is inserted at the very
						// front, so tab 0 reads [-2, special entries..., normal entries].
						int[] ary = new int[this.qlist1_[i].Length + 1];
						System.Array.Copy( this.qlist1_[i], 0,
										   ary, 1, this.qlist1_[i].Length );
						this.qlist1_[i] = ary;
						this.qlist1_[i][0] = -2; //ライセンス
					}
				}
			}
		}
		
		// qlist2_ matches qlist1_ row for row and holds the summed fuel cost of each row's
		// auto-entry racers. It stays zero for tab 3 and for marker rows.
		this.qlist2_ = new int[this.qlist1_.Length][];
		for (int i = 0; i < this.qlist2_.Length; i++)
		{
			this.qlist2_[i] = new int[this.qlist1_[i].Length];
			if (this.tabs_[i] == 3) continue;
			
			for (int j = 0; j < this.qlist2_[i].Length; j++)
			{
				int v = this.qlist1_[i][j];
				
				int[][] rs = null;
				if (v == -2)
				{
					foreach (data.LicenseData lic in apdat_.licenseData_)
					{
						// For the -2 licence row, the racers come from the entry of the last
						// licence with state 1.
						if (lic != null && lic.state_ == 1)
							rs = GetAutoEntryRacers( apdat_.entryData_[lic.entry_] );
					}
				}
				if (v >= 0)
				{
					rs = GetAutoEntryRacers( apdat_.entryData_[v] );
				}
				if (rs == null) continue;
				
				for (int k = 0; k < rs.Length; k++)
				{
					// Racer rows whose car slot ([1]) is -1 add no cost. The others look up their
					// car with SearchGarage.
					if (rs[k][1] == -1) continue;
					
					game.Car car = apdat_.SearchGarage( rs[k][1] );
					int cost = 0;
					if (v >= 0)
					{
						// Fuel cost is added only for real entry indices, so the -2 row keeps a
						// total of 0.
						cost = apdat_.entryData_[v].GetFuelCost( 0, car );
					}
					this.qlist2_[i][j] += cost;
				}
			}
			
			int execEvent = -1;
			string execEventText = null;
			for (int j = 0; j < this.qlist2_[i].Length; j++)
			{
				int v = this.qlist1_[i][j];
				if (v < 0) continue;
				
				data.EntryData entry = apdat_.entryData_[v];
				if (entry.type_ == 6)
				{
					// For type 6 entries the winning percentage is recalculated every time the
					// list opens. The first value seen becomes the starting high mark.
					entry.winningPercent_ = apdat_.GetWinningPercentage( entry, null, null );
					if (entry.highWinningPercent_ == 0) entry.highWinningPercent_ = entry.winningPercent_;
					
					// An event fires when the percentage rises past 50 or 90 compared with the
					// stored high mark. For example, a high of 40 and a new value of 95 pass both
					// checks, and the 90 event (439) wins because it is checked later. Only the
					// last crossing in a tab fires.
					if (entry.highWinningPercent_ < 50 && 50 <= entry.winningPercent_)
					{
						//50%もあるよかわいいね
						execEvent = 438;
						execEventText = apdat_.characters_[ entry.racers_[0][2] ].name_;
					}
					if (entry.highWinningPercent_ < 90 && 90 <= entry.winningPercent_)
					{
						//90%もあるよかわいいね
						execEvent = 439;
						execEventText = apdat_.characters_[ entry.racers_[0][2] ].name_;
					}
					// The high mark is overwritten with the current value even when that value is
					// lower, so a later rise can trigger the event again.
					entry.highWinningPercent_ = entry.winningPercent_;
				}
			}
			if (execEvent != -1)
			{
				apdat_.ExecEvent( execEvent, execEventText, null );
			}
		}
		
		// Event 207 runs only the first time a non-level-up entry list opens.
		if (!apdat_.CheckAlreadyEvent(207))
		{
			apdat_.ExecEvent(207, null, null);
		}
	}
}
//-----------------------------------------------------------------------------
	void TYPE_RANKUP_Init()
{
	this.resEvents_ = new ResourceManager[5];
	// eventIds_ holds the single event resource id 2, and SetEvent(0) selects it.
	this.eventIds_ = new int[] { 2 };
	this.SetEvent( 0 );
	this.jingle_ = 5;
	
	
	List<data.Character> chars = apdat_.GetStaffs(-1);
	Vector v = new Vector();
	for (int i = 0; i < chars.Count; i++)
	{
		data.Character ch = chars[i];
		v.AddElement( new JInteger( ch.id_ ) );
	}
	// list1_ holds the ids of all staff returned by GetStaffs(-1), in that order.
	this.list1_ = main.Util.IntegerVectorToIntAry( v );
	
	
	this.value3_ = apdat_.GetFuelMax();
}

//-----------------------------------------------------------------------------
	void TYPE_PARTS_INFO_Init()
{
	// ary1_ is built only once, so re-running Init keeps the same swipe pages. The part being
	// shown comes first, followed by store stock of type 1.
	if (this.ary1_ == null)
	{
		this.ary1_ = new Vector();
		if (this.parts_ != null)
		{
			this.ary1_.Add( this.parts_ );
		}
		
		game.Store store = game.Store.GetInstance();
		foreach (game.DataPack pack in store.stock_)
		{
			if (pack.type_ != game.DataPack.TYPE_PARTS) continue;
			game.Parts parts = pack.Get<game.Parts>();
			
			// With a car set, only stock parts of the same data type as parts_ are offered.
			if (this.car_ != null && this.parts_.GetData().type_ != parts.GetData().type_) continue;
			
			this.ary1_.Add( parts );
		}
	}
	for (int i = 0; i < this.ary1_.Size(); i++)
	{
		game.Parts parts = (game.Parts)this.ary1_.ElementAt(i);
		// page_ points to the last position whose reference equals parts_, so the swipe opens on
		// the part being shown.
		if (parts == this.parts_)
		{
			this.page_ = i;
		}
	}
	
	
	if (this.parts_ != null)
	{
		this.list1_ = main.Util.ArrayCopy( this.parts_.GetPerformances(null) );
	}
	
	
	List<int> commands = new List<int>();
	// Command 7 is offered only when the part on the current page is fitted to a car. Commands 2
	// and 9 depend on flags, and 8 is always last.
	if (this.ary1_.Size() > 0 && ((game.Parts)this.ary1_.ElementAt(this.page_)).GetEquipCar() != null)
	{
		commands.Add( 7 );
	}
	if (apdat_.Check( 0x01000000 ))
	{
		commands.Add( 2 );
	}
	if (apdat_.Check( 0x40000 ))
	{
		commands.Add( 9 );
	}
	commands.Add( 8 );
	this.commands_ = commands.ToArray();
	
	this.swipeBox_ = new game.ui.SwipeBox();
	// The swipe box is sized to the number of commands, so it has to be created after commands_ is
	// filled.
	this.swipeBox_.Init( TYPE_TRAINING, TYPE_TRAINING, this.commands_.Length, 2, true );
	this.swipeBox_.scrollEnable_ = false;
}
//-----------------------------------------------------------------------------
	void TYPE_LVUP_SKILL_Init()
{
	this.resEvents_ = new ResourceManager[5];
	this.eventIds_ = new int[] { 2 };
	this.SetEvent( 0 );
	
	//レベルアップアニメ用
	this.list5_ = new int[10];
	
	//スキル強化はここでやる
	game.ReserveTask task = new game.ReserveTask( game.ReserveTask.Type.SkillLvup, null );
	// The upgrade is queued as a SkillLvup reserve task with the character and the skill. AutoSave
	// runs right after so the queued task is stored.
	task.AddData( new game.DataPack( this.chara_ ), new game.DataPack( skill_ ) );
	apdat_.PushReserveTask( task );
	
	apdat_.AutoSave();
}
//-----------------------------------------------------------------------------
	void TYPE_LVUP_SKILL_SELECT_Init()
{
	java.util.Vector v = new java.util.Vector();
	foreach (data.SkillData skill in apdat_.skillData_)
	{
		if (skill == null) continue;
		
		// Skills at a negative level for this character are left out of the list.
		if (this.chara_.skillLevels_[skill.id_] >= 0)
			v.Add( new JInteger( skill.id_ ) );
	}
	this.list1_ = main.Util.IntegerVectorToIntAry( v );
	
	int[] sorts = new int[this.list1_.Length];
	for (int i = 0; i < this.list1_.Length; i++)
	{
		data.SkillData skill = apdat_.skillData_[ this.list1_[i] ];
		int sort = skill.sort_;
		if (skill.type_ == 1) sort -= 1000; //パーツスキルは先に
		sorts[i] = sort;
	}
	
	
	for (int i = 0; i < this.list1_.Length - 1; i++)
	for (int j = this.list1_.Length - 1; j > i; j--)
	{
		// sorts is swapped together with list1_ so both arrays stay aligned during the sort.
		// Sorting by sort_ alone would lose the link between a skill and its key.
		if (sorts[j - 1] > sorts[j])
		{
			main.Util.ArrayChange( this.list1_, j - 1, j );
			main.Util.ArrayChange( sorts, j - 1, j );
		}
	}
}

//-----------------------------------------------------------------------------
	void TYPE_MEC_TRAINING_RESULT_Init()
{
	this.resEvents_ = new ResourceManager[5];
	this.eventIds_ = new int[] { 2 };
	this.SetEvent( 0 );
	
	List<int[]> qlist = new List<int[]>();
	for (int i = 0; i < this.qlist1_.Length; i++)
	{
		// Each input row is [character id, bonus]. Rows for the same character are merged by
		// adding their bonuses, in order of first appearance. For example, (5,3), (7,2), (5,4)
		// becomes (5,7), (7,2).
		int charaId = this.qlist1_[i][0];
		int valueBonus = this.qlist1_[i][1];
		
		int[] v = null;
		for (int j = 0; j < qlist.Count; j++)
		{
			if (qlist[j][0] == charaId) v = qlist[j];
		}
		if (v == null)
		{
			// Merged rows are int[10], and only slots 0 and 1 are filled here.
			v = new int[10];
			v[0] = charaId;
			qlist.Add( v );
		}
		
		v[1] += valueBonus;
	}
	this.qlist1_ = qlist.ToArray();
}
//-----------------------------------------------------------------------------
	void TYPE_MEC_TRAINING_MEMBER_Init(List<int> intAry)
{
	foreach (game.Group group in apdat_.groups_)
	{
		if (group == null) continue;
		// Each group is marked by -100 - group.id_ (group 3 gives -103), followed by its mechanic
		// ids. Items are appended after whatever the caller already put into intAry.
		intAry.Add( -100 - group.id_ );
		
		for (int j = 0; j < group.mechanic_.Size(); j++)
		{
			int charaId = ((JInteger)group.mechanic_.ElementAt(j)).IntValue();
			intAry.Add( charaId );
		}
	}
	this.list1_ = intAry.ToArray();
	
	// There is one training slot per mechanic training the building allows, and -1 marks an empty
	// slot.
	this.list2_ = new int[ this.building_.GetMecTrainings() ];
	main.Util.ArrayInit( this.list2_, -1 );
	
	this.tabs_ = new int[] { 4, 1, 5 };
	
	//習得スキルがある場合はタブを追加
	for (int i = 0; i < this.list1_.Length; i++)
	{
		// Group markers are negative and are skipped. Tab 6 is added once as soon as any mechanic
		// has more than one skill slot.
		if ( 0 <= this.list1_[i] && apdat_.characters_[ this.list1_[i] ].GetSkillSlots().Length > 1)
		{
			this.tabs_ = main.Util.ArrayExpand( this.tabs_, this.tabs_.Length + 1 );
			this.tabs_[ this.tabs_.Length - 1 ] = 6;
			break;
		}
	}
	
	this.ary3_ = new Vector();
	this.select_ = 1;
}
//-----------------------------------------------------------------------------
	void TYPE_MEC_TRAINING_PLAN_Init()
{
	this.training_ = apdat_.trainingData_[0];
	// The five plan slots start empty (-1), and the first training data entry is selected.
	this.list1_ = new int[5];
	main.Util.ArrayInit( this.list1_, -1 );
}
//-----------------------------------------------------------------------------
	void TYPE_LEVELUP_Init()
{
	// NextLevelUp starts from page_ -1.
	this.page_ = -1;
	this.NextLevelUp();
}
//-----------------------------------------------------------------------------
	void TYPE_PRESENT_Init()
{
	this.resEvents_ = new ResourceManager[5];
	this.eventIds_ = new int[] { 2 };
	this.SetEvent( 0 );
	
	this.ary1_ = new java.util.Vector();
	for (int i = 0; i < apdat_.audienceGifts_.Count; i++)
	{
		int idx_ = (int)apdat_.audienceGifts_[i][0];
		game.DataPack pack = (game.DataPack)apdat_.audienceGifts_[i][1];
		
		for (int j = 0; j < this.ary1_.Size(); j++)
		{
			object[] ary_ = (object[])this.ary1_.ElementAt(j);
			game.DataPack pack2 = (game.DataPack)ary_[1];
			// Gifts of type 4 from the same audience index with the same item are merged into one
			// row by adding their opt_[0] counts. The merged count is written into the pack object
			// that was stored first, which is the same object held in audienceGifts_.
			if ((int)ary_[0] == idx_ && pack.type_ == game.DataPack.TYPE_ITEM
				&& pack.Get<data.ItemData>() == pack2.Get<data.ItemData>())
			{
				pack2.opt_[0] += pack.opt_[0];
				pack = null;
				break;
			}
		}
		
		if (pack != null)
		{
			// Each row of ary1_ is an object[] of {audience index, DataPack}.
			this.ary1_.AddElement( new object[] { idx_, pack } );
		}
	}
	
	int TYPE_TRAINING_BACK = TYPE_TRAINING;
	int TYPE_TRAINING_SCROLL = TYPE_TRAINING_BACK + 15;
	int TYPE_TRAINING_SCROLL2 = TYPE_TRAINING_SCROLL + 10;
	
	// list1_ holds three layout type ids: the back id TYPE_TRAINING, then +15 for the scroll and
	// +25 for the second scroll.
	this.list1_ = new int[] { TYPE_TRAINING_BACK, TYPE_TRAINING_SCROLL, TYPE_TRAINING_SCROLL2 };
}
//-----------------------------------------------------------------------------
	void TYPE_TECHNOLOGY_LVUP_Init()
{
	this.resEvents_ = new ResourceManager[5];
	this.eventIds_ = new int[] { 2 };
	this.SetEvent( 0 );
	
	frame_ = -5;
}
//-----------------------------------------------------------------------------
	void TYPE_TECHNOLOGY_Init()
{
	List<int> ary = new List<int>();
	for (int i = 0; i < apdat_.technologyData_.Length; i++)
	{
		// Only technologies with state 1 are listed. The stable pass below then moves the ones
		// flagged new_ to the front.
		if (apdat_.technologyData_[i].state_ != 1) continue;
		
		ary.Add( i );
	}
	this.list1_ = ary.ToArray();
	for (int i = 0; i < this.list1_.Length - 1; i++)
	for (int j = this.list1_.Length - 1; j > i; j--)
		if (!apdat_.technologyData_[this.list1_[j - 1]].new_ && apdat_.technologyData_[this.list1_[j]].new_)
			main.Util.ArrayChange( this.list1_, j - 1, j );
	
	// When no building was passed in, the first type-204 model building whose laboTask_.type_ is
	// -1 is used. If there is none, building_ stays null.
	if (this.building_ == null)
	{
		foreach (game.map.Building building in apdat_.mapFactory_.modelBuildings_[204])
		{
			if (building.laboTask_.type_ == -1)
			{
				this.building_ = building;
				break;
			}
		}
	}
}

//-----------------------------------------------------------------------------
	void TYPE_NITRO_CHARGE_Init()
{
	this.value1_ = this.car_.nitro_;
	// list1_ becomes the [min, max] range for the car's nitro. The car can give back only as much
	// as the space left in the apdat_ nitro amount, and can take only what that amount holds, up
	// to the car's own maximum. For example, an amount of 70 out of 100, a car holding 20 and a
	// car maximum of 50 gives [0, 50].
	int nitroPin = apdat_.GetNitroMax() - apdat_.GetNitro();
	int min = main.AppData.ClampMin( this.car_.nitro_ - nitroPin, 0 );
	nitroPin = apdat_.GetNitro();
	int max = main.AppData.ClampMax( this.car_.nitro_ + nitroPin, this.car_.GetNitroMax() );
	this.list1_ = new int[] { min, max };
}

//-----------------------------------------------------------------------------
	void TYPE_DESIGN_Init()
{
	// A new development starts only when no car is given. The cost is reported and deducted before
	// StartDevelopCar, and a used kit is removed from the store.
	if (this.car_ == null)
	{
		long cost = apdat_.GetDevelopCarCost( data_, drive_.id_ );
		if (cost > 0)
		{
			apdat_.AddReport( 1, 4, cost );
			apdat_.SubMoney( cost, true );
		}
		this.car_ = apdat_.StartDevelopCar( group_.id_, carData_.id_, drive_.id_, kit_ );
		if (kit_ != null)
		{
			game.Store store = game.Store.GetInstance();
			store.Sub( kit_ );
		}
	}
	
	int[] log = group_.phaseLog_[ this.GetDevCarPhase() ];
	// The phase log is shifted with this character's id. After that, log[1] and log[2] are
	// compared with the character to pick the teamwork case.
	main.Util.ArrayShift( log, true, chara_.id_ );
	
	
	this.list1_ = new int[20];
	this.list2_ = new int[3];
	this.qlist1_ = JTool.MakeArray<int[][]>( new int[] { 28, 2 } );
	this.ary1_ = new Vector();
	this.ary2_ = new Vector();
	
		
		//0:力 1:速 2:技 3:耐 4:意
		//5:体力 6:精神 7:笑顔 8:混乱時間 9:前回接触 10:摩耗度
		//17:使用中のスキル値(制搭士)
		//18:スキルポイント 19:パーツ付随スキルポイント
		list1_[0] = 0;
		list1_[1] = 0;
		list1_[2] = 0;
		list1_[3] = 0;
		list1_[4] = 0;
		list1_[5] = 0;
		list1_[6] = 0;
		list1_[7] = 0;
		list1_[17] = 0;
		data.SkillData.Script skillId = data.SkillData.Script.None;
		if (type_ == TYPE_DESIGN)
			skillId = data.SkillData.Script.Design;
		if (type_ == TYPE_EXPERIMENT)
			skillId = data.SkillData.Script.Experimenter;
		if (type_ == TYPE_TEST)
			skillId = data.SkillData.Script.TestDriver;
		
		if (skillId != data.SkillData.Script.None)
			list1_[17] = chara_.GetSkillValue( skillId, true );
		
		int point = 0;
		int teamWork = 0;
		// teamWork 1 means only log[1] matches, 2 means both match, and 3 means only log[2]
		// matches. Any other case leaves the points unscaled.
		if (log[1] == chara_.id_) teamWork = 1;
		if (log[1] == chara_.id_ && log[2] == chara_.id_) teamWork = 2;
		if (log[1] != chara_.id_ && log[2] == chara_.id_) teamWork = 3;
		
		int phase = this.GetDevCarPhase();
		for (int j = 0; j < game.Group.PHASE_STATUS[phase].Length; j += 2)
		{
			// PHASE_STATUS holds pairs of (status index, percent). For example, pairs (0,50) and
			// (1,30) with statuses 80 and 60 give 40 + 18 = 58 points.
			point += chara_.GetStatus( game.Group.PHASE_STATUS[phase][j] ) * game.Group.PHASE_STATUS[phase][j + 1] / 100;
		}
		
		point += point * data.Character.TENSIONVALUES[chara_.tension_] / 100;
		
		if (teamWork == 1)
		{
			// Each teamwork case rolls Random(2) first, and if that misses it rolls Random(6),
			// giving one of three percent multipliers for that case.
			if (main.Util.Random(2) == 0)
				point = point * 120 / 100;
			else if (main.Util.Random(6) == 0)
				point = point * 50 / 100;
			else
				point = point * 80 / 100;
		}
		else if (teamWork == 2)
		{
			if (main.Util.Random(2) == 0)
				point = point * 70 / 100;
			else if (main.Util.Random(6) == 0)
				point = point * 100 / 100;
			else
				point = point * 50 / 100;
		}
		else if (teamWork == 3)
		{
			if (main.Util.Random(2) == 0)
				point = point * 120 / 100;
			else if (main.Util.Random(6) == 0)
				point = point * 150 / 100;
			else
				point = point * 130 / 100;
		}
		
		point += point * this.chara_.GetSkillValue( car_.GetData(), false ) / 100;
		
		//建物のボーナス
		//建物リスト作る
		data.ChipModel modelData = null;
		if (type_ == TYPE_DESIGN)
			modelData = apdat_.chipModels_[225]; //設計所
		if (type_ == TYPE_EXPERIMENT)
			modelData = apdat_.chipModels_[226]; //研究施設
		if (type_ == TYPE_TEST)
			modelData = apdat_.chipModels_[227]; //研修施設
		
		int[] ary = new int[ apdat_.mapFactory_.modelBuildings_[modelData.id_].Count ];
		// Each matching building contributes its value. After sorting, every later building counts
		// half as much as the one before it: values 40, 20 and 10 give 40 + 10 + 2 = 52 with
		// integer division, and 52 × 5 = 260 points.
		for (int i = 0; i < ary.Length; i++) ary[i] = apdat_.mapFactory_.modelBuildings_[modelData.id_][i].GetValue( true, -1 );
		kairo.unity.util.ArrayUtil.Sort( ary, delegate(int[] output_, int index1_, int index2_) {
				return output_[index1_] > output_[index2_]; } );
		
		int buildingPoint = 0;
		int buildingRate = 100;
		for (int i = 0; i < ary.Length; i++)
		{
			buildingPoint += ary[i] * buildingRate / 100;
			buildingRate = buildingRate / 2;
		}
		
		point += buildingPoint * 5;
		
		// Only slot 2 of list1_ receives the design points here.
		list1_[2] = point;
		
		int skillNum = 0;
		skillNum = main.Util.Random(3);
		
		// save_.ints[8] is set to the designer before the event runs. Each screen type picks one
		// of three consecutive events using skillNum, and passes the car name and drive name
		// separated by a tab.
		apdat_.save_.ints[8] = chara_.id_;
		if (type_ == TYPE_DESIGN)
			apdat_.ExecEvent( 300 + skillNum, this.car_.GetData().name_ + "\t" + apdat_.driveData_[this.car_.drive_].name_, null );
		if (type_ == TYPE_EXPERIMENT)
			apdat_.ExecEvent( 303 + skillNum, this.car_.GetData().name_ + "\t" + apdat_.driveData_[this.car_.drive_].name_, null );
		if (type_ == TYPE_TEST)
			apdat_.ExecEvent( 306 + skillNum, this.car_.GetData().name_ + "\t" + apdat_.driveData_[this.car_.drive_].name_, null );
	
	frame_ = -4;
}

//-----------------------------------------------------------------------------
	void TYPE_DESIGNER_SELECT_Init()
{
	if (type_ == SubForm.TYPE_DESIGNER_SELECT)
		apdat_.ExecEvent( 297, null, null );
	else if (type_ == TYPE_EXPERIMENTER_SELECT)
		apdat_.ExecEvent( 298, null, null );
	else if (type_ == TYPE_TESTER_SELECT)
		apdat_.ExecEvent( 299, null, null );
	
	java.util.Vector v = new java.util.Vector();
	if (group_.driver_ != -1)
	{
		// The driver is listed first when set, followed by the mechanics.
		v.Add( new JInteger( group_.driver_ ) );
	}
	for (int i = 0; i < group_.mechanic_.Size(); i++)
	{
		v.Add( group_.mechanic_.ElementAt(i) );
	}
	this.list1_ = main.Util.IntegerVectorToIntAry( v );
	
	
	int[] points = new int[this.list1_.Length];
	
	int phase = this.GetDevCarPhase();
	for (int i = 0; i < points.Length; i++)
	{
		// This local chara_ hides the field of the same name within the loop.
		data.Character chara_ = apdat_.characters_[this.list1_[i]];
		for (int j = 0; j < game.Group.PHASE_STATUS[phase].Length; j += 2)
		{
			points[i] += chara_.GetStatus( game.Group.PHASE_STATUS[phase][j] ) * game.Group.PHASE_STATUS[phase][j + 1] / 100;
		}
	}
	
	//看板ドライバーを選択させる
	int max = -1;
	for (int i = 0; i < points.Length; i++)
	{
		// The comparison is strict, so on a tie page_ keeps the earliest candidate.
		if (max < points[i])
		{
			max = points[i];
			page_ = i; //看板ドライバーを探す
		}
	}
}
//-----------------------------------------------------------------------------
	void TYPE_GARAGE_LIST_Init()
{
	java.util.Vector ary = new java.util.Vector();
	for (int i = 0; i < apdat_.garage_.Count; i++)
		ary.Add( new JInteger(i) );
	// A trailing -1 row follows the garage indices.
	ary.Add( new JInteger(-1) );
	this.list1_ = apdat_.IntegerVectorToIntAry( ary );
	this.store_.Sort( null );
	
	this.dataTable_ = new List<game.map.DataTable>();
	this.dataTable_.Add( new game.map.DataTable( 0, null ) );
	this.dataTable_.Add( new game.map.DataTable( 1, null ) );
	game.Store drugStore = game.Store.GetInstance();
	for (int i = 0; i < drugStore.kits_.Count; i++)
	{
		game.DataPack pack = drugStore.kits_[i];
		if (pack.type_ != game.DataPack.TYPE_KIT) continue;
		
		game.CarKit kit = pack.Get<game.CarKit>();
		bool found = false;
		for (int j = 0; j < this.dataTable_[0].List.Count; j++)
		{
			game.CarKit stockKit = this.dataTable_[0].List[j].Get<game.CarKit>();
			// Kits of type 9 that EqualsKit treats as equal share one row. The row keeps the kit
			// with the higher exp_ and counts copies in opt_[0], which starts at 1.
			if (this.EqualsKit( kit, stockKit ))
			{
				if (kit.exp_ > stockKit.exp_)
				{
					this.dataTable_[0].List[j].data_ = kit;
				}
				this.dataTable_[0].List[j].opt_[0]++;
				found = true;
				break;
			}
		}
		if (!found)
		{
			this.dataTable_[0].List.Add( new game.DataPack(pack.Get<game.CarKit>()).SetOption(1) );
		}
	}
	
	// dataTable_[1] lists the parts fitted to garage cars first, then the store's type-1 stock.
	for (int i = 0; i < apdat_.garage_.Count; i++)
	{
		game.Car car = apdat_.garage_[i];
		for (int j = 0; j < car.parts_.Length; j++)
		{
			if (car.parts_[j] != null)
			{
				this.dataTable_[1].List.Add( new game.DataPack(car.parts_[j]) );
			}
		}
	}
	
	for (int i = 0; i < drugStore.stock_.Count; i++)
	{
		game.DataPack pack = drugStore.stock_[i];
		if (pack.type_ == game.DataPack.TYPE_PARTS)
		{
			this.dataTable_[1].List.Add( new game.DataPack(pack.Get<game.Parts>()) );
		}
	}
	
	this.popupPanel_ = new game.ui.PopupPanel();
	this.popupPanel_.Open( view_.GetGameWidth() / 2, view_.GetGameHeight() - 3, false );
	// Paint and Lock are always offered. Tune and Evolution are added only when their flags are
	// set.
	this.popupPanel_.Add( game.ui.PopupPanel.PopupType.Paint );
	if (apdat_.Check( 0x00002000 ))
	{
		this.popupPanel_.Add( game.ui.PopupPanel.PopupType.Tune );
	}
	if (apdat_.Check( 0x00040000 ))
	{
		this.popupPanel_.Add( game.ui.PopupPanel.PopupType.Evolution );
	}
	this.popupPanel_.Add( game.ui.PopupPanel.PopupType.Lock );
	
	this.swipeBox_ = new game.ui.SwipeBox();
	this.swipeBox_.Init( TYPE_TRAINING, 16, 3, 5, true );
	this.swipeBox_.singleTouch_ = true;
	this.swipeBox_.focusLight_ = false;
	this.swipeBox_.focusScale_ = false;
	this.swipeBox_.SetSpace( 0, 30, 0, 0 );
	this.swipeBox_.SetItemSpace( 0, 30, 0, 0 );
	this.swipeBox_.SetRender( delegate( kairo.unity.ui.Graphics g, int x, int y, int width, int height, game.ui.SwipeBox.SwipeItem item )
	{
		int dstX = x + item.Width / 2  - 8;
		int dstY = y + item.Height / 2 - 8;
		
		// Only the focused item (page_) draws the anchor. It is raised 2 pixels when frame2_ is 1
		// and 1 pixel when it is 2.
		bool focused = (item.Index == this.page_);
		if (focused)
		{
			apdat_.resCom_.DrawSebAnchor( g, dstX + 8, dstY - 2, 112,
				(focused ? 1 : 0), 2 );
		}
		
		int x1 = dstX;
		int y1 = dstY;
		
		if (focused)
		{
			if (this.frame2_ == 1)
				y1 -= 2;
			if (this.frame2_ == 2)
				y1--;
		}
		// Item 0 and item 1 each get their own icon, and every later item shares a third one.
		if (item.Index == 0)
			apdat_.resCom_.DrawSeb( g, x1 + 1, y1 + 1, 8, 20 );
		else if (item.Index == 1)
			apdat_.resCom_.DrawSeb( g, x1 + 1, y1 + 1, 8, 64 );
		else
			apdat_.resCom_.DrawSeb( g, x1 + 1, y1 + 1, 8, 23 );
	} );
}
//-----------------------------------------------------------------------------
	void TYPE_LOTTERY_Init()
{
	this.lotMan_ = new game.ui.LotteryManager();
	// The lottery resources are loaded once and then stay in apdat_ for later openings.
	if (apdat_.resLottery_ == null)
	{
		apdat_.resLottery_ = new ResourceManager();
		apdat_.resLottery_.Load( RecordStore.ReadRecord( 1, 24 ), 3 );
	}
}
//-----------------------------------------------------------------------------
	void TYPE_FRIEND_INVITE_Init()
{
	//--試運転用
	this.chara_ = apdat_.characters_[0];
}
};
}
