/*
 * Holds the SubForm panel's static tables, its factory methods and its Init entry point. Each
 * factory (MakeDialog, MakeWait, the MakeTalkForm overloads, MakeEvent and MakeNews) creates a
 * form, sets type_ and fills the fields that kind of form needs, such as tab-split button labels,
 * talk pages with their TextLayout, event id/text pairs or a news page count. Init later runs for
 * the form: it resets frame and jingle state and may reserve an auto-save from configData_. It
 * then dispatches on type_ to the matching TYPE_…_Init method, and several types share one
 * initializer. Static config fields and scratch buffers are shared by every SubForm instance.
 */
using System;
using System.Collections.Generic;


namespace form {

/// <summary>
/// サブパネル表示
/// </summary>
public partial class SubForm : MyFormBase, java.lang.JRunnable {
	//=========================================================

	private readonly static int[][] configData_ = new int[][] {
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{7, 3, 0, 1, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{11, 3, 0, 1, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{17, 18, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{1, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 1, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{13, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{30, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{30, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{14, 3, 0, 0, 0},
		new int[]{21, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{21, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 24, 0, 0, 0},
		new int[5],
		new int[]{0, 24, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[]{17, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{27, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{29, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{17, 18, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{37, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[5],
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 0},
		new int[]{0, 3, 0, 0, 1},
		new int[]{0, 3, 0, 0, 1},
		new int[]{0, 3, 0, 0, 1},
		new int[]{38, 3, 0, 0, 0},
		new int[5],
		new int[5],
		new int[5]
	};

	/// <summary>
	/// Thirty-six menu labels; the index comments mark positions 0 and 20.
	/// </summary>
	private readonly static string[] MENU_STR = new string[] {
	// 0
		"系统", "存档", "变更设定", "游玩方法", "高分记录",
		"结束游戏", "继续游戏", "重新开始", "删除存档", "返回标题",
		"研究", "本部", "工作人员", "情报", "比赛日程",
		"队伍排名", "赞助商", "比赛", "车库", "人才",
	// 20
		"成员列表", "更换配属", "放弃", "队伍情报", "装备部件",
		"出售", "改良", "建造", "持有物", "科技",
		"设施一览", "好友", "宝珠奖励", "快进", "发送SP",
		"つぶやき"
	};

	/// <summary>
	/// Two rows of six values, each within MENU_STR's index range 0–35.
	/// </summary>
	private readonly static int[][] MENU_HIERARCHY = new int[][] {
		new int[]{11, 20, 30, 23, 29, 32},
		new int[]{0, 1, 2, 3, 4, 31}
	};

	/// <summary>
	/// Same eleven-slot layout as POINT_MUL and POINT_STR, with the same per-slot labels.
	/// </summary>
	private readonly static int[] POINT_ADD = new int[]{
	// 初期定数
		400,
	// スバル研究
		400,
	// 冠車種
		400,
	// 冠GP
		400,
	// 研究bonus
		1000000,
	// 保有車種
		400,
	// 保有部品
		400,
	// 改良済み
		400,
	// 契約済み
		400,
	// 初期定数2
		400,
	// 研究bonus
		1000000
	};

	/// <summary>
	/// Per-slot percentage multipliers, applied in TYPE_CLEARPOINT_Init as value * POINT_MUL[n] /
	/// 100. Slots 4 and 10 start from a zero count and are then overwritten by totals, so their
	/// multipliers do not change the result.
	/// </summary>
	private readonly static int[] POINT_MUL = new int[]{
	// 初期定数
		30,
	// スバル研究
		3000,
	// 冠車種
		200000,
	// 冠GP
		1500000,
	// 初期定数
		100,
	// 保有車種
		250000,
	// 保有部品
		130000,
	// 改良済み
		32000,
	// 契約済み
		95000,
	// 初期定数2
		200,
	// 研究bonus
		100
	};

	/// <summary>
	/// Label templates whose "&lt;0&gt;" is replaced by a comma-separated value in
	/// TYPE_CLEARPOINT_Init. The field is not readonly because that method reassigns the whole
	/// array, passing each template through LT before formatting.
	/// </summary>
	private static string[] POINT_STR = new string[]{
		"最终资金  <0>万",
		"研究数据  <0>pt",
		"冠军比赛   <0>种",
		"冠军GP    <0>种",
		"合计 <0>P",
		"车种      <0>种",
		"部件      <0>种",
		"改良次数  <0>次",
		"赞助商    <0>家",
		"累计宣传  <0>pt",
		"合计 <0>P !!"
	};

	/// <summary>
	/// TYPE_CLEARPOINT_Init subtracts 2 from each entry to bound its two total loops: 5 - 2 = 3
	/// summed slots (0–2) for slot 4, and 11 - 2 = 9 summed slots (0–8) for slot 10.
	/// </summary>
	private readonly static int[] POINT_PAGE = new int[]{
	// 開始行
		5,
	// check=nullの開始行
		11
	};

	/// <summary>
	/// Eleven entries, matching the slot count of POINT_STR.
	/// </summary>
	private readonly static int[] POINT_LINES = new int[]{
		2,
		1,
		6,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1
	};

	/// <summary>
	/// オプション 品質(0:高 1:低)
	/// </summary>
	internal static int CONFIG_QUALITY = -1;
	/// <summary>
	/// オプション 文字速度
	/// </summary>
	internal static int CONFIG_SPEED = -1;
	/// <summary>
	/// オプション BGM
	/// </summary>
	internal static int CONFIG_BGM = -1;
	/// <summary>
	/// オプション SE
	/// </summary>
	internal static int CONFIG_SE = -1;
	/// <summary>
	/// オプション 単位
	/// </summary>
	internal static int CONFIG_CURRENCY = -1;
	/// <summary>
	/// オプション 画面向き
	/// </summary>
	internal static int CONFIG_ORIENTATION = -1;
	/// <summary>
	/// オプション 切替速度
	/// </summary>
	internal static int CONFIG_CHANGE_SPEED = -1;
	
	/// <summary>
	/// 各項目の名称
	/// </summary>
	internal static string[] CONFIG_NAMES = null;
	/// <summary>
	/// 各項目に対する表示メッセージ
	/// </summary>
	internal static string[][] CONFIG_VALUE_NAMES = null;
	/// <summary>
	/// 各項目の現在値
	/// </summary>
	internal static int[] CONFIG_VALUES = null;
	/// <summary>
	/// スライダー時、処理が逆向き
	/// </summary>
	internal static bool[] CONFIG_VALUE_REVERSE = null;
	/// <summary>
	/// スライダー用最大値
	/// </summary>
	internal static int[] CONFIG_VALUE_MAX = null;

	private readonly static int[][] THMODEPARAMS = new int[][] {
		new int[]{
			1,
			0
		},
		new int[]{
			1,
			0
		},
		new int[]{
			0,
			0
		},
		new int[]{
			0,
			0
		},
		new int[]{
			1,
			0
		},
		new int[]{
			0,
			0
		},
		new int[]{
			0,
			0
		},
		new int[]{
			0,
			0
		},
		new int[]{
			1,
			0
		}
	};

	/// <summary>
	/// Two rows of 45 and 38 values. TYPE_MAKE_TEAM_Init draws a random position within each row
	/// into list2_, so list2_ holds an index into the row, not the listed value itself.
	/// </summary>
	public readonly static int[][] OWNER_HEADS = new int[][] {
		new int[]{0, 1, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 17, 27, 30, 31, 34, 39, 45, 46, 47, 48, 50, 51, 60, 64, 65, 66, 68, 69, 70, 73, 76, 79, 81, 84, 85, 87, 88, 90, 91, 93, 94, 99},
		new int[]{2, 5, 18, 19, 20, 21, 22, 23, 24, 25, 26, 35, 36, 37, 38, 42, 44, 49, 52, 53, 54, 55, 56, 58, 59, 67, 71, 72, 74, 77, 78, 80, 82, 86, 89, 92, 95, 96}
	};

	private readonly static int[][] SHOPEVENTTABLE = new int[][] {
		new int[]{277, 278, 279, 280, -1, -1},
		new int[]{284, 285, 286, 287, -1, -1},
		new int[]{291, 292, 293, 377, -1, -1}
	};

	/// <summary>
	/// Eight-step sequence that rises from 0 to 3 and falls back to 0, with 3 repeated at the peak.
	/// </summary>
	private static int[] DESIGN_PARAM_ANIM = new int[]{0, 1, 2, 3, 3, 2, 1, 0};

	/// <summary>
	/// Twenty-one rows: the first eighteen offer three alternative lines each and the last three
	/// offer a single line. "&lt;0&gt;" and "&lt;1&gt;" are placeholders for substituted text.
	/// </summary>
	private readonly static string[][] PHASE_STR = new string[][] {
		new string[]{"那么，就开始<0>的设计吧。", "打开开关!!", "好，看来是平安启动了。"},
		new string[]{"要从哪里开始进行呢……", "嗯，还算一般吧……", "感觉好重啊……"},
		new string[]{"这里的角度非常重要。", "好，到目前为止都非常顺利。", "抓地性能也非常不错。"},
		new string[]{"<0>吗……", "<0>吗……", "<1>啊……"},
		new string[]{"<0>的话，应该在这附近吧。", "好，提高强度吧。", "再提升一下性能吧。"},
		new string[]{"肚子饿了……", "最后将数据收集全……", "有点晕了……"},
		new string[]{"唔唔，难道说这是……", "从这个角度的话……", "稍微有点低了呢。"},
		new string[]{"不错，我现在状态绝佳!!", "好，看来还算比较安定……", "非常容易驾驶呢。"},
		new string[]{"噢噢!!真是大发现!", "噢噢，这可真是强烈的下压力啊。", "这就是漂移!!"},
		new string[]{"现在的感觉非常不错!!", "已经积累不少数据了。", "再稍微调整一下这里……"},
		new string[]{"啊，难道说……应该将这里这样搞一下!?", "为了寻求更好的数值……", "全力踩踏油门吧!!"},
		new string[]{"嗯嗯，我的笔根本停不下来呢。", "噢噢，这可真是一台划时代的赛车啊。", "如果有这台赛车，冠军也不是梦想。"},
		new string[]{"啦啦啦啦啦♪", "怒吼吧，飓风!!", "直到句号的彼岸为止!!"},
		new string[]{"基本上就是这样了吧。", "辛苦了。", "好，差不多该回家了。"},
		new string[]{"呼～结束了，真是辛苦了。", "基本上就是这种感觉吧。", "接下来只要实际进行行驶就行了。"},
		new string[]{"我觉得这个手感非常不错。", "这一定能成为一台出色的赛车。", "乘坐的感觉真是很不错。"},
		new string[]{"嗯，这台赛车非常不错。", "这台赛车比我想象的要好很多。", "看来可以驾驶它获得冠军。"},
		new string[]{"真令人期待它完成的那一天。", "我真是太感动了!!", "以冠军为目标努力吧!!"},
		new string[]{"我要使用自己的技能来完善……"},
		new string[]{"将我的经验全部注入其中吧。"},
		new string[]{"尝尝名匠之技!!"}
	};

	/// <summary>
	/// Each of these two arrays holds three integer colour components.
	/// </summary>
	public readonly static int[] LOGIN_BONUS_BG_START_COLOR = new int[]{255, 169, 129};
	public readonly static int[] LOGIN_BONUS_BG_END_COLOR = new int[]{255, 185, 96};

	/// <summary>
	/// Static scratch buffers shared by every SubForm instance: one 3×2 position array and three
	/// four-int result arrays. Because they are static, their contents are whatever the last form
	/// to use them wrote.
	/// </summary>
	private static int[][] drawPartsInfo_pos = java.util.JTool.MakeArray<int[][]>(new int[]{3, 2});
	private static int[] DrawButton_Result = new int[4];
	private static int[] FillCaption_result = new int[4];
	private static int[] FillCaption4_result = new int[4];
	
	//=========================================================
	public override string ToString() {
		// Identifies the form by its numeric type_; a type_ of 12, for example, gives
		// "SubForm:12".
		return "SubForm:" + type_;
	}
	/// <summary>
	/// ダイアログ初期化(共通処理)
	/// </summary>
	public void InitDialog(string text, string buttons) {
		// Resets position and selection so the dialog starts on its first button; the
		// three-argument MakeDialog sets select_ again only after this has run.
		x_ = 0;
		y_ = 0;
		select_ = 0;
		
		text_ = text;
		// A zero-length button string, such as the string.Empty passed by the one-argument
		// MakeDialog, is replaced by a single default button label.
		if(java.lang.StringEx.Length(buttons) == 0) {
			buttons = LT("明白。");
		}
		// Buttons are tab-separated, so "A\tB" yields two entries in selectButtons_.
		selectButtons_ = kairo.unity.util.StringUtil.Split(buttons, "\t");
	}
	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public static SubForm MakeDialog(string text, string buttons) {
		SubForm form = new SubForm();
		// Setting type_ here is what makes Init later dispatch this form to TYPE_DIALOG_Init.
		form.type_ = TYPE_DIALOG;
		
		form.InitDialog(text, buttons);
		
		return form;
	}
	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public static SubForm MakeDialog(string text) {
		return MakeDialog(text, string.Empty);
	}
	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public static SubForm MakeDialog(string text, string buttons, int defaultSelect) {
		SubForm form = MakeDialog(text, buttons);
		// Applied after MakeDialog, because InitDialog resets select_ to 0.
		form.select_ = defaultSelect;
		return form;
	}
	/// <summary>
	/// ダイアログ作成(マイメニューなし)
	/// </summary>
	public static SubForm MakeNoMymenu(string text) {
		// Always a two-button yes/no dialog. type_ is overwritten after MakeDialog, so Init
		// dispatches on TYPE_NO_MYMENU rather than TYPE_DIALOG.
		SubForm form = MakeDialog(text, "是\t否");
		form.type_ = TYPE_NO_MYMENU;
		return form;
	}
	/// <summary>
	/// ウェイト作成
	/// </summary>
	public static SubForm MakeWait(int wait) {
		// Unlike the other factories, this one uses the type-taking constructor, and wait_ is the
		// only extra field it sets.
		SubForm form = new SubForm(TYPE_WAIT);
		
		form.wait_ = wait;
		return form;
	}
	/// <summary>
	/// トーク作成
	/// </summary>
	public static SubForm MakeTalkForm(int msgId, string arg) {
		// Looks up the tab-separated talk record in main.AppData.talks_ and delegates to the
		// string overload.
		return MakeTalkForm(main.AppData.talks_[msgId], arg);
	}
	/// <summary>
	/// トーク作成
	/// </summary>
	public static SubForm MakeTalkForm(string text, string arg) {
		main.AppData origin = main.AppData.GetInstance();
		if(arg != null) {
			// Substitution runs before the split, so it affects the header fields as well as the
			// pages.
			text = origin.Replace(text, arg);
		}
		
		// Record layout: field 0 is the speaker's character index, field 1 becomes nextIndex_, and
		// fields 2 onward are pages. For example, "3\t-1\tHello\tBye" gives speaker 3, next -1 and
		// two pages.
		string[] strTalk = kairo.unity.util.StringUtil.Split(text, "\t");
		int humanCharaIndex = java.lang.JInteger.ParseInt(strTalk[0]);
		// A value of -1 means the index stored in save_.ints[8] is used; if that is also -1, the
		// speaker falls back to character 0.
		if(humanCharaIndex == -1) {
			humanCharaIndex = origin.save_.ints[8];
		}
		if(humanCharaIndex == -1) {
			humanCharaIndex = 0;
		}
		// A speaker whose id_ is 22 or 23 is replaced by a randomly chosen group member. For id
		// 22, members with Check(4) score 1 and the rest score 2; for id 23 the scores are
		// swapped. Only members with the top score stay in the draw.
		if(origin.characters_[humanCharaIndex].id_ == 22
		|| origin.characters_[humanCharaIndex].id_ == 23) {
			System.Collections.Generic.List<int[]> param = new System.Collections.Generic.List<int[]>();
			foreach(var ch in origin.GetGroupMembers()) {
				if(origin.characters_[humanCharaIndex].id_ == 22) {
					if(ch.Check(4)) {
						param.Add(new int[]{ch.id_, 1});
					}
					else {
						param.Add(new int[]{ch.id_, 2});
					}
				}
				else {
					if(ch.Check(4)) {
						param.Add(new int[]{ch.id_, 2});
					}
					else {
						param.Add(new int[]{ch.id_, 1});
					}
				}
			}
			// 終端
			param.Add(new int[]{0, 0});
			
			// 条件が最大値の者だけ残す。
			int level = 0;
			// The {0, 0} terminator scores 0, so it is removed whenever a group member exists.
			// With no members it is the only entry left, level stays 0, and the speaker becomes
			// index 0.
			for(int i = 0; i < param.Count; i++) {
				if(param[i][1] > level) {
					level = param[i][1];
				}
			}
			
			// Removing from the end keeps the earlier indices valid. Example: speaker id 22 with
			// members A (Check(4)) and B (not) scores A=1, B=2 and terminator 0; level is 2, so
			// only B remains.
			for(var i = param.Count - 1; i >= 0; i--) {
				if(param[i][1] < level) {
					param.RemoveAt(i);
				}
			}
			
			var rnd = main.Util.Random(param.Count);
			// The chosen value is the member's id_, which is then used as an index into
			// characters_.
			humanCharaIndex = param[rnd][0];
		}
		
		data.Character humanChara = origin.characters_[humanCharaIndex];
		
		SubForm form = new SubForm();
		form.talkArg_ = arg;
		
		form.type_ = TYPE_TALK;
		form.x_ = 0;
		form.y_ = 0;
		form.select_ = 0;
		form.humanCharaIndex_ = humanCharaIndex;
		// The record needs at least three fields: textAry_ receives the pages from field 2 onward,
		// and the first page is shown immediately.
		form.nextIndex_ = java.lang.JInteger.ParseInt(strTalk[1]);
		form.textAry_ = new string[strTalk.Length - 2];
		java.lang.JSystem.Arraycopy(strTalk, 2, form.textAry_, 0, strTalk.Length - 2);
		form.textIdx_ = 0;
		form.textLay_ = new kairo.unity.ui.TextLayout();
		// Talk box layout: 172×60 area, speed 3000, colour RGB(7,7,7) and line space 4. Both talk
		// factories use identical settings.
		form.textLay_.SetSize(172, 60);
		form.textLay_.SetSpeed(3000);
		form.textLay_.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(7, 7, 7));
		form.textLay_.SetLineSpace(4);
		form.textLay_.SetText(form.textAry_[form.textIdx_]);
		
		return form;
	}
	/// <summary>
	/// Variant with no header fields. The speaker index is passed directly, every tab-separated
	/// field is a page, nextIndex_ is -1, and the id 22/23 substitution is not applied.
	/// </summary>
	public static SubForm MakeTalkForm(int characterIndex, string text, string arg) {
		main.AppData origin = main.AppData.GetInstance();
		if(arg != null) {
			text = origin.Replace(text, arg);
		}
		
		SubForm form = new SubForm();
		form.talkArg_ = arg;
		
		form.type_ = TYPE_TALK;
		form.x_ = 0;
		form.y_ = 0;
		form.select_ = 0;
		form.humanCharaIndex_ = characterIndex;
		form.nextIndex_ = -1;
		form.textAry_ = kairo.unity.util.StringUtil.Split(text, "\t");
		form.textIdx_ = 0;
		form.textLay_ = new kairo.unity.ui.TextLayout();
		form.textLay_.SetSize(172, 60);
		form.textLay_.SetSpeed(3000);
		form.textLay_.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(7, 7, 7));
		form.textLay_.SetLineSpace(4);
		form.textLay_.SetText(form.textAry_[form.textIdx_]);
		
		return form;
	}
	/// <summary>
	/// Builds an event sequence from "id&amp;text" entries separated by tabs; for example,
	/// "5&amp;Hi\t7&amp;Bye" gives eventIds_ {5, 7} and eventTexts_ {"Hi", "Bye"}. Each entry must
	/// contain an "&amp;", because value[1] is read directly. Unlike the talk factories, arg is
	/// substituted unconditionally.
	/// </summary>
	public static SubForm MakeEvent(string var_event, string arg) {
		main.AppData origin = main.AppData.GetInstance();
		var_event = origin.Replace(var_event, arg);
		
		string[] events = kairo.unity.util.StringUtil.Split(var_event, "\t");
		
		SubForm form = new SubForm();
		form.eventIds_ = new int[events.Length];
		form.eventTexts_ = new string[events.Length];
		for (int i = 0; i < events.Length; i++) {
			var value = kairo.unity.util.StringUtil.Split(events[i], "&", false, false, false);
			form.eventIds_[i] = java.lang.JInteger.ParseInt(value[0]);
			form.eventTexts_[i] = value[1];
		}
		
		// Init's TYPE_EVENT branch later allocates resEvents_ and starts the first entry through
		// SetEvent(0).
		form.type_ = TYPE_EVENT;
		form.x_ = 0;
		form.y_ = 0;
		form.select_ = 0;
		
		form.eventAnim_ = new int[3];
		return form;
	}
	public static SubForm MakeNews(int id, string arg) {
		main.AppData origin = main.AppData.GetInstance();
		string text = origin.Replace(origin.newsTexts_[id], arg);
		
		SubForm form = new SubForm();
		
		form.type_ = TYPE_NEWS;
		form.x_ = 0;
		form.y_ = 0;
		form.select_ = 0;
		form.text_ = text;
		form.textLay_ = new kairo.unity.ui.TextLayout(false, true);
		form.textLay_.SetSize(146, 106);
		form.textLay_.SetColor(kairo.unity.ui.Graphics.GetColorOfRGB(38, 35, 31));
		form.textLay_.SetLineSpace(6);
		form.textLay_.SetText(text);
		
		form.textLay_.Flush();
		form.page_ = 0;
		// Converts the layout height to lines of 18 units ((h + 6) / 18) and rounds lines up to
		// pages of six. Examples: h = 210 gives 216 / 18 = 12 lines and (12 + 5) / 6 = 2 pages; h
		// = 100 gives 5 lines and 1 page. Flush runs before GetHeight is read.
		form.pagesNum_ = ((form.textLay_.GetHeight() + 6) / 18 + 5) / 6;
		
		return form;
	}
	
	//=========================================================
	public override bool Init() {
		base.Init();

		store_ = game.Store.GetInstance();
		
		//ゲーム開始時の左キー押下状態をクリアする
		canvas_.DecideKeyState();
		
		jingle_ = -1;
		
		frame_ = 0;
		
		// addIds is passed only to TYPE_MEC_TRAINING_MEMBER_Init, and this method does not read it
		// afterwards.
		List<int> addIds = new List<int>();
		
		// configData_ holds one five-value row per type_, so type_ must be below its length; only
		// column 4 is read here, and only in combination with the id of the form at position 0.
		if(configData_[type_][4] == 1
		&& formMan_.GetForm(0).GetId() == 3
		) {
			//メッセージ確認画面が開く時の自動セーブが有効化している場合、メッセージ確認画面で自動セーブを行う
			apdat_.frmGame_.ReserveAutoSave = true;
		}
		// Dispatches on type_. Related types share one initializer (for example the race-entry,
		// garage, store, gift and shop families), and the literal types 100–104 and 111 are routed
		// together with the design and race-ready groups. Empty branches leave setup to the
		// factory; TYPE_NEWS, for instance, is fully prepared by MakeNews.
		if(type_ == TYPE_MAIN_MENU) {
			TYPE_MAIN_MENU_Init();
		}
		else if(type_ == TYPE_RACE_MENU) {
			TYPE_RACE_MENU_Init();
		}
		else if(type_ == TYPE_OFFICE_MENU) {
			TYPE_OFFICE_MENU_Init();
		}
		else if(type_ == TYPE_GRANDPRIX_MENU) {
			TYPE_GRANDPRIX_MENU_Init();
		}
		else if(type_ == TYPE_MEMBER_MENU) {
			TYPE_MEMBER_MENU_Init();
		}
		else if(type_ == TYPE_SYSTEM_MENU) {
			TYPE_SYSTEM_MENU_Init();
		}
		else if(type_ == TYPE_TALENT_MENU) {
		}
		else if(type_ == TYPE_TUNE_PARTS_LIST) {
			TYPE_TUNE_PARTS_LIST_Init();
		}
		else if(type_ == TYPE_TUNE_MACHINE_LIST) {
			TYPE_TUNE_MACHINE_LIST_Init();
		}
		else if(type_ == TYPE_CIRCUIT_INFO) {
		}
		else if(type_ == TYPE_TRAINING) {
			TYPE_TRAINING_Init();
		}
		else if(type_ == TYPE_SPONSOR_PAY) {
			TYPE_SPONSOR_PAY_Init();
		}
		else if(type_ == TYPE_ENTRY_RACE
		|| type_ == TYPE_ENTRY_GRANDPRIX
		|| type_ == TYPE_RIVALRACE_ENTRY
		|| type_ == TYPE_LVUP_RACE
		) {
			TYPE_ENTRY_RACE_Init();
		}
		else if(type_ == TYPE_ANALYSIS) {
			TYPE_ANALYSIS_Init();
		}
		else if(type_ == TYPE_MANUAL) {
			TYPE_MANUAL_Init();
		}
		else if(type_ == TYPE_CONFIG) {
			TYPE_CONFIG_Init();
		}
		else if(type_ == TYPE_SAVE) {
			TYPE_SAVE_Init();
		}
		else if(type_ == TYPE_NEWS) {
		}
		else if(type_ == TYPE_PAINT) {
			TYPE_PAINT_Init();
		}
		else if(type_ == TYPE_SETUP) {
			TYPE_SETUP_Init();
		}
		else if(type_ == TYPE_CLEARPOINT) {
			TYPE_CLEARPOINT_Init();
		}
		else if(type_ == TYPE_EVENT) {
			TYPE_EVENT_Init();
		}
		else if(type_ == TYPE_SAVE_MENU) {
			TYPE_SAVE_MENU_Init();
		}
		else if(type_ == TYPE_MAKE_TEAM) {
			TYPE_MAKE_TEAM_Init();
		}
		else if(type_ == TYPE_REPAIR_CAR) {
			TYPE_REPAIR_CAR_Init();
		}
		else if(type_ == TYPE_SPONSOR_SPACE) {
			TYPE_SPONSOR_SPACE_Init();
		}
		else if(type_ == TYPE_SPONSOR_INTRODUCTION) {
		}
		else if(type_ == TYPE_RACE_READY
		|| type_ == 111
		|| type_ == TYPE_RACE_READY_RETRY
		) {
			// TYPE_RACE_READY_Init handles 111 differently from the named types: it keeps the
			// entry_ set beforehand and uses circuit 0.
			TYPE_RACE_READY_Init();
		}
		else if(type_ == TYPE_MEMBERLIST) {
			TYPE_MEMBERLIST_Init();
		}
		else if(type_ == TYPE_OFFERLIST) {
			TYPE_OFFERLIST_Init();
		}
		else if(type_ == TYPE_TEAMINFO) {
			TYPE_TEAMINFO_Init();
		}
		else if(type_ == TYPE_GROUPINFO) {
			TYPE_GROUPINFO_Init();
		}
		else if(type_ == TYPE_CREATE_CAR) {
			TYPE_CREATE_CAR_Init();
		}
		else if(type_ == TYPE_LABORATORY) {
			TYPE_LABORATORY_Init();
		}
		else if(type_ == TYPE_GETITEM) {
			TYPE_GETITEM_Init();
		}
		else if(type_ == TYPE_GARAGE
		|| type_ == TYPE_RACE_MACHINE
		) {
			TYPE_GARAGE_Init();
		}
		else if(type_ == TYPE_SPONSOR_CONTRACT) {
			TYPE_SPONSOR_CONTRACT_Init();
		}
		else if(type_ == TYPE_DEVELOPED_MACHINE) {
			TYPE_DEVELOPED_MACHINE_Init();
		}
		else if(type_ == TYPE_COMPOSE_PARTS_SELECT) {
			TYPE_COMPOSE_PARTS_SELECT_Init();
		}
		else if(type_ == TYPE_COMPOSE_MATERIAL) {
			TYPE_COMPOSE_MATERIAL_Init();
		}
		else if(type_ == TYPE_COMPOSE_EXECUTE) {
			TYPE_COMPOSE_EXECUTE_Init();
		}
		else if(type_ == TYPE_EQUIP_PARTS) {
			TYPE_EQUIP_PARTS_Init();
		}
		else if(type_ == TYPE_HEAD_SELECT) {
			TYPE_HEAD_SELECT_Init();
		}
		else if(type_ == TYPE_BUILD_INFO) {
			TYPE_BUILD_INFO_Init();
			// Sound effect 34 is played only when the building's model id_ is 241.
			if(building_ != null && building_.model_.id_ == 241) {
				apdat_.PlaySe(34);
			}
		}
		else if(type_ == TYPE_UPGRADE_FINISH) {
			TYPE_UPGRADE_FINISH_Init();
		}
		else if(type_ == TYPE_STORE
		|| type_ == TYPE_GARBAGE
		|| type_ == TYPE_EVOLUTION_SELECT
		) {
			TYPE_STORE_Init();
		}
		else if(type_ == TYPE_BUILD) {
			TYPE_BUILD_Init();
		}
		else if(type_ == TYPE_GIFT
		|| type_ == TYPE_WAIRO_GIFT
		|| type_ == TYPE_SPONSOR_REWARDS
		|| type_ == TYPE_MATCH_GIFT
		|| type_ == TYPE_FRIEND_GIFT
		) {
			TYPE_GIFT_Init();
		}
		else if(type_ == TYPE_SHOP_SELECT) {
		}
		else if(type_ == TYPE_CAR_SHOP
		|| type_ == TYPE_ITEM_SHOP
		|| type_ == TYPE_TREASURE_SHOP
		|| type_ == TYPE_PAWN_SHOP
		) {
			TYPE_CAR_SHOP_Init();
		}
		else if(type_ == TYPE_FRIEND_INVITE) {
			TYPE_FRIEND_INVITE_Init();
		}
		else if(type_ == TYPE_LOTTERY) {
			TYPE_LOTTERY_Init();
		}
		else if(type_ == TYPE_GARAGE_LIST) {
			TYPE_GARAGE_LIST_Init();
		}
		else if(type_ == TYPE_DESIGNER_SELECT
		|| type_ == 101
		|| type_ == 103
		) {
			TYPE_DESIGNER_SELECT_Init();
		}
		else if(type_ == 100
		|| type_ == 102
		|| type_ == 104
		) {
			TYPE_DESIGN_Init();
		}
		else if(type_ == TYPE_NITRO_CHARGE) {
			TYPE_NITRO_CHARGE_Init();
		}
		else if(type_ == TYPE_TECHNOLOGY) {
			TYPE_TECHNOLOGY_Init();
		}
		else if(type_ == TYPE_TECHNOLOGY_LVUP) {
			TYPE_TECHNOLOGY_LVUP_Init();
		}
		else if(type_ == TYPE_PRESENT) {
			TYPE_PRESENT_Init();
		}
		else if(type_ == TYPE_LEVELUP) {
			TYPE_LEVELUP_Init();
		}
		else if(type_ == TYPE_MEC_TRAINING_PLAN) {
			TYPE_MEC_TRAINING_PLAN_Init();
		}
		else if(type_ == TYPE_MEC_TRAINING_SELECT) {
		}
		else if(type_ == TYPE_MEC_TRAINING_MEMBER) {
			TYPE_MEC_TRAINING_MEMBER_Init(addIds);
		}
		else if(type_ == TYPE_MEC_TRAINING_RESULT) {
			TYPE_MEC_TRAINING_RESULT_Init();
		}
		else if(type_ == TYPE_LVUP_SKILL_SELECT
		|| type_ == TYPE_SKILL_INFO
		) {
			TYPE_LVUP_SKILL_SELECT_Init();
		}
		else if(type_ == TYPE_LVUP_SKILL) {
			TYPE_LVUP_SKILL_Init();
		}
		else if(type_ == TYPE_PARTS_INFO) {
			TYPE_PARTS_INFO_Init();
		}
		else if(type_ == TYPE_RANKUP) {
			TYPE_RANKUP_Init();
		}
		else if(type_ == TYPE_ENTRY_LIST
		|| type_ == TYPE_LVUP_RACE_LIST
		) {
			TYPE_ENTRY_LIST_Init();
		}
		else if(type_ == TYPE_LICENSE) {
			TYPE_LICENSE_Init();
		}
		else if(type_ == TYPE_LOGIN_BONUS) {
			TYPE_LOGIN_BONUS_Init();
		}
		else if(type_ == TYPE_LOGIN_NEWS) {
			TYPE_LOGIN_NEWS_Init();
		}
		else if(type_ == TYPE_MATCHRACE_ENTRY
		|| type_ == TYPE_MATCHRACE_REVANGE
		) {
			TYPE_MATCHRACE_ENTRY_Init();
		}
		else if(type_ == TYPE_MATCHRACE_RESULT
		|| type_ == TYPE_RIVALRACE_RESULT
		) {
			TYPE_MATCHRACE_RESULT_Init();
		}
		else if(type_ == TYPE_MATCHRACE_LOG) {
			TYPE_MATCHRACE_LOG_Init();
		}
		else if(type_ == TYPE_TUNEUPD_MACHINE) {
			TYPE_TUNEUPD_MACHINE_Init();
		}
		else if(type_ == TYPE_CAR_COLOR_SELECT) {
			TYPE_CAR_COLOR_SELECT_Init();
		}
		else if(type_ == TYPE_OFFER) {
			TYPE_OFFER_Init();
		}
		else if(type_ == TYPE_BUILD_LIST) {
			TYPE_BUILD_LIST_Init();
		}
		else if(type_ == TYPE_USE_TOOL) {
			TYPE_USE_TOOL_Init();
		}
		else if(type_ == TYPE_EVOLUTION_WINDOW) {
			TYPE_EVOLUTION_WINDOW_Init();
		}
		else if(type_ == TYPE_EVOLUTION) {
			TYPE_EVOLUTION_Init();
		}
		else if(type_ == TYPE_DIALOG) {
			TYPE_DIALOG_Init();
		}
		else if(type_ == TYPE_OWNER_INFO) {
			TYPE_OWNER_INFO_Init();
		}
		else if(type_ == TYPE_OWNER_SKILL) {
			TYPE_OWNER_SKILL_Init();
		}
		else if(type_ == TYPE_BUILD_UPGRADE) {
			TYPE_BUILD_UPGRADE_Init();
		}
		else if(type_ == TYPE_TECH_UPGRADE) {
			TYPE_TECH_UPGRADE_Init();
		}
		else if(type_ == TYPE_USE_CHARA_TOOL) {
			TYPE_USE_CHARA_TOOL_Init();
		}
		else if(type_ == TYPE_LICENSE_ACQUIRE) {
			TYPE_LICENSE_ACQUIRE_Init();
		}
		else if(type_ == TYPE_RANK) {
			TYPE_RANK_Init();
		}
		else if(type_ == TYPE_FRIENDAUB_GET) {
			TYPE_FRIENDAUB_GET_Init();
		}
		else if(type_ == TYPE_FRIENDAUB_EDIT) {
			TYPE_FRIENDAUB_EDIT_Init();
		}
		else if(type_ == TYPE_NEW_ENTRY) {
			TYPE_NEW_ENTRY_Init();
		}
		else if(type_ == TYPE_BOX_OPEN) {
			TYPE_BOX_OPEN_Init();
		}
		else if(type_ == TYPE_MARKET_NOTES) {
			// Returns the initializer's result directly. For this type, Init skips the
			// Active()/SetSoftLabel step below and reports that result instead of true.
			return TYPE_MARKET_NOTES_Init();
		}
		else if(type_ == TYPE_BILLING_ERR) {
			TYPE_BILLING_ERR_Init();
		}
		else if(type_ == TYPE_BUY_BILLING_ITEM) {
			TYPE_BUY_BILLING_ITEM_Init();
		}
		else if(type_ == TYPE_RECEIVED_MARKET) {
		}
		else if(type_ == TYPE_RECEIVED_INSTALLBONUS) {
		}
		else if(type_ == TYPE_MARKET_RIREKI) {
			TYPE_MARKET_RIREKI_Init();
		}
		else if(type_ == TYPE_CHINDON) {
			TYPE_CHINDON_Init();
		}
		
		// Soft labels are set only when the form is active once its type-specific setup has run.
		if(Active()) {
			SetSoftLabel();
		}
		
		return true;
	}
}

} // namespace
