namespace data {

using game;
using game.factory;
using kairo;
using kairo.unity;
using kairo.unity.graph;
using kairo.unity.util;
using java.lang;
using java.io;
using main;
using form;

/**
 * 道具データ
 */
public class ItemData : BaseData {
	// flags

	/** 道具出現フラグ */
	public const int FLAG_INIT_FIND = 1;
	/** 倉庫表示フラグ */
	public const int FLAG_STORE = 1 << 1;
	/** 合成フラグ */
	public const int FLAG_COMPOSE = 1 << 2;
	/** 課金通貨 */
	public const int FLAG_CASH = 1 << 3;
	/** 卵 */
	public const int FLAG_EGG = 1 << 4;
	/** 新部品獲得シード */
	public const int FLAG_SEED = 1 << 5;
	/** 本 */
	public const int FLAG_BOOK = 1 << 6;
	/** ランダム入荷 */
	public const int FLAG_RANDOM_ARRIVAL = 1 << 7;
	/** 入荷発生 */
	public const int FLAG_ARRIVAL = 1 << 8;
	/** 落し物なし */
	public const int FLAG_NODROP = 1 << 9;
	/** 来訪フラグ */
	public const int FLAG_CALL = 1 << 10;

	// states

	/** 未発見 */
	public const int STATE_UNFINDED = 0;
	/** 発見済 */
	public const int STATE_FINDED = 1;
	/** 再研究 */
	public const int STATE_RESEARCH = 2;
	/** 研究完了 */
	public const int STATE_COMPLETE = 3;

	// categorys

	/** アイテム */
	public const int CATEGORY_ITEM = 0;
	/** 研究 */
	public const int CATEGORY_RESEARCH = 1;
	/** その他 */
	public const int CATEGORY_ETC = 2;
	/** 巴錠 */
	public const int CATEGORY_MEDAL = 3;
	/** 100円 */
	public const int CATEGORY_MONEY = 4;
	/** 10点 */
	public const int CATEGORY_POINT = 5;
	/** 燃料 */
	public const int CATEGORY_FUEL = 6;
	/** ニトロ */
	public const int CATEGORY_NITRO = 7;
	/** 購読料 */
	public const int CATEGORY_SUBSCRIPTION = 8;
	/** 資料 */
	public const int CATEGORY_BILLING = 9;
	/** 技術進歩 */
	public const int CATEGORY_TECHNOLOGY = 10;
	/** スペシャル */
	public const int CATEGORY_SPECIAL = 11;
	/** 新型車体 */
	public const int CATEGORY_BUILD = 12;
	/** 設計資料 */
	public const int CATEGORY_USEITEM = 13;
	/** 阿武 */
	public const int CATEGORY_AUB = 14;
	/** グレインチップ */
	public const int CATEGORY_GRAIN = 15;

	/** ショップの絞り込みで使う分類 */
	public enum CATEGORY {
		RESEARCH = CATEGORY_RESEARCH,
		METAL = CATEGORY_MEDAL,
		POINT_RESET = CATEGORY_POINT,
		SUPPLY = CATEGORY_FUEL,
		SALE_PARTS = CATEGORY_SPECIAL,
	}

	// shops

	/** 車体部品ショップ */
	public const int SHOP_CAR = 0;
	/** 設計資料ショップ */
	public const int SHOP_ITEM = 1;
	/** 宝 */
	public const int SHOP_TREASURE = 2;
	/** 来客ショップ */
	public const int SHOP_FREE = 3;
	
	public const int SHOP_END = 4;

	// IDs

	/** 円 */
	public const int ID_MONEY = 0;
	/** 点 */
	public const int ID_POINT = 1;
	/** 巴章 */
	public const int ID_MEDAL = 2;
	/** 燃料 */
	public const int ID_FUEL = 3;
	/** ニトロ */
	public const int ID_NITRO = 4;
	/** グレインチップ */
	public const int ID_GRAIN = 5;
	/** 酢卵 */
	public const int ID_EGGA0 = 510;
	/** 小卵 */
	public const int ID_EGGA1 = 511;
	/** 卵 */
	public const int ID_EGG1 = 500;
	/** 卵 */
	public const int ID_EGG2 = 501;
	/** 卵 */
	public const int ID_EGG3 = 502;
	/** 卵 */
	public const int ID_EGG4 = 503;
	/** 卵 */
	public const int ID_EGG5 = 504;
	/** 卵 */
	public const int ID_EGG6 = 505;
	/** 卵 */
	public const int ID_EGG7 = 506;
	/** 卵 */
	public const int ID_EGG8 = 507;
	/** 卵 */
	public const int ID_EGG9 = 508;
	/** 卵 */
	public const int ID_EGG10 = 509;
	/** 銅の原石 */
	public const int ID_COPPER_STONE = 700;
	/** ローマン・コッパー */
	public const int ID_COPPER_COIN = 701;
	/** ローマン・コッパーインゴット */
	public const int ID_COPPER_INGOT = 702;
	/** 銀の原石 */
	public const int ID_SILVER_STONE = 703;
	/** ローマン・シルバー */
	public const int ID_SILVER_COIN = 704;
	/** ローマン・シルバーインゴット */
	public const int ID_SILVER_INGOT = 705;
	/** 金の原石 */
	public const int ID_GOLD_STONE = 706;
	/** ローマン・ゴールド */
	public const int ID_GOLD_COIN = 707;
	/** ローマン・ゴールドインゴット */
	public const int ID_GOLD_INGOT = 708;
	/** アメリカ車体資料1 */
	public const int ID_BOOK1 = 487;
	/** アメリカ車体資料2 */
	public const int ID_BOOK2 = 488;
	/** アメリカ車体資料3 */
	public const int ID_BOOK3 = 489;
	/** アメリカ車体資料4 */
	public const int ID_BOOK4 = 490;
	/** アメリカ車体資料5 */
	public const int ID_BOOK5 = 491;
	/** アメリカ車体資料6 */
	public const int ID_BOOK6 = 492;
	/** アメリカ車体資料7 */
	public const int ID_BOOK7 = 493;
	/** スタートプログラム */
	public const int ID_BEGINNER_SET = 187;
	/** ゴールド勲章 */
	public const int ID_GOLD_WAPPEN = 185;
	/** プラチナ勲章 */
	public const int ID_PLAT_WAPPEN = 186;
	/** 拡張権 */
	public const int ID_EXTENTION = 92;
	/** 昇段稽古 */
	public const int ID_RACE_LVUP = 150;
	/** バナナ */
	public const int ID_BANANA = 200;
	/** パーツ券 */
	public const int ID_PARTS_TICKET = 156 ;
	/** 車体券 */
	public const int ID_CAR_TICKET = 157 ;
	/** ホラガイ */
	public const int ID_HORAGAI = 158 ;
	/** 富田* */
	public const int ID_CALL_PROMOTER = 83;
	/** 富田 */
	public const int ID_CALL_TOMITA = 84 ;
	/** モナポ */
	public const int ID_CALL_MONAPO = 85 ;
	/** ポンプ */
	public const int ID_FULE_PUMP = 52 ;
	
	// 以下ランダムアイテム
	public const int RANDOM_MATERIAL = -2;
	public const int RANDOM_EGG = -3;
	public const int RANDOM_PARTS = -4;
	public const int RANDOM_CASH = -5;
	public const int RANDOM_MONEY = -6;
	public const int RANDOM_DATA = -7;
	public const int RANDOM_MEDAL = -8;
	public const int RANDOM_SEED = -9;
	public const int RANDOM_ETC = -10;
	public const int RANDOM_END = -11;

	// use types
	public const int USETYPE_CHARA = 0;
	public const int USETYPE_ALL = 1;
	public const int USETYPE_DRIVER = 2;

	// use effects
	public const int USEEFF_STR = 0;
	public const int USEEFF_AGI = 1;
	public const int USEEFF_TEC = 2;
	public const int USEEFF_INT = 3;
	public const int USEEFF_ANA = 4;
	public const int USEEFF_CHR = 5;
	public const int USEEFF_ENERGY = 6;
	public const int USEEFF_AURA = 7;
	public const int USEEFF_EXP = 8;
	public const int USEEFF_TENSION = 9;
	
	public static main.AppData apdat_;
	public string name_;
	public int category_;
	public int saleShop_;
	public bool isShop_;
	
	// ショップ
	/** 抽選 */
	public bool isLottery_;     
	/** 出現条件 */
	public int[][] saleTerms_;
	/** 初期入荷数 */
	public int firstSaleNum_;
	
	// 出現にかんする
	/** 出現ランク */
	public int appearRank_;
	/** 出現技術レベル */
	public sbyte[] appearTechnology_;
	/** 器械低度 */
	public int gymLevel_;
	/** * アイテムの獲得テーブルとなる値 */
	private int value_;
	/** レア度 */
	public int rare_;
	
	// 初期設定
	/** アイコン */
	private int icon_;
	/** 初期要因数 */
	public int firstStock_;
	/** 初期価格 */
	public int firstPrice_;
	/** 初期データ */
	public int firstResearchData_;
	/** 巴章数 */
	public int medal_;
	/** 単位 */
	public string unit_;
	
	public int raiseBuyCount_;
	public int raiseRatio_;
	
	// use
	public int useType_;
	public bool isUseScript_;
	public int[][] useScript_;
	public string useText_;
	public long useTime_;
	public int useAfter_;
	
	// 研究
	/** 成果単位 */
	public int devLevel_;
	/** 成果達成値 */
	public int devPoint_;
	/** 実研究に必要な時間 */
	public long devTime_;
	/** 成果達成値倍率 */
	public int devPointRatio_;
	/** 研究時間倍率 */
	public int devTimeRatio_;
	
	// 部品の合成
	/** 合成で得られる経験値 */
	public int composeExperience_;
	/** 合成相性 */
	public int[][] composeCompatible_;
	
	// 商品コード
    /** プロダクトID */
	public int productId_;
	
	/** 獲得時変化 */
	public int[][] data_;
	
	/** 再検査タイミング */
	public int timing_;
	
	/** 表示条件 */
	public int[][] termsScript_;

	/** 出現スクリプト */
	public int[][] findsScript_;
	
	/** 発見時スクリプト */
	public int[][] execsScript_;
	
	/** 説明 */
	private string explain_;
	
	/** ソートパラメータ */
	public int sort_;
	
	// 以下セーブデータ用	
	/** 状態ステータス */
	public int state_;
	/** 入荷数 */
	public int saleNum_;
	/** 購入数 */
	public int buyNum_;
	/** 使用数 */
	public int useNum_;
	/** 所持数 */
	public int stock_;
	/** 研究データ */
	public int researchData_;
	/** 価格 */
	public long price_;
	/** 見てないナウ */
	public bool new_;
	/** 通知発火したならた */
	public bool read_;
	/** 販売中 */
	public bool shopSale_;
	/** shop_に対しての見てないナウ */
	public bool shopNew_;
	/** 「入手、非購入状態」ショップ内リストの見てないナウ */
	public bool storeNew_;
	/** 購入したならた 復活道具以外 */
	public bool acquired_;
	
	/** 出現条件が設定されているならtrue */
	public bool isAppearTerm_;
	/** 部品道具 */
	public game.DataPack datapack_;
	/** 発見ロック */
	public bool saleLock_;
    /** 発見ロック設定手段 */
	public ItemData saleLockTo_;
	/** 責任者等による売上げ量変化 */
	public int rankBonusSales_;

	/** 合成相性車体 */
	public int composeCompatibleCar_;
	/** 合成相性部品 */
	public int[] composeCompatibleParts_;
	
	public ItemData() {
		if(apdat_ == null) {
			apdat_ = AppData.GetInstance();
		}
	}
	
	public ItemData(int no) {
		if(apdat_ == null) {
			apdat_ = AppData.GetInstance();
		}
		
		sort_ = no;
		id_ = no;
	}

	public ItemData(int no, string src) {
		if(apdat_ == null) {
			apdat_ = AppData.GetInstance();
		}
		
		sort_ = no;
		Load(src);
	}
	
	public static readonly int[] CATEGORYICONS = new int[] {
			63, // アイテム
			72, // 研究
			72, // その他
			76, // 巴章
			78, // 円
			77, // 点
			79, // 燃料
			80, // ニトロ
			72, // 購読料
			72, // 資料
			72, // 技術進歩
			72, // スペシャル
			60, // 新型車体
			63, // 設計資料
			63, // 阿武
			63, // グレインチップ
		};
	
	public static readonly bool[] CATEGORYICON_OMIT = new bool[] {
			false, // アイテム
			true, // 研究
			false, // その他
			false, // 巴章
			false, // 円
			false, // 点
			false, // 燃料
			false, // ニトロ
			false, // 購読料
			false, // 資料
			false, // 技術進歩
			true, // スペシャル
			true, // 新型車体
			false, // 設計資料
			false, // 阿武
			false, // グレインチップ
		};

	// useEffect <-> status
	public static readonly int[] USEEFF_TO_STATUS = new int[] {
		0, // USEEFF_STR
		1, // USEEFF_AGI
		2, // USEEFF_TEC
		3, // USEEFF_INT
		4, // USEEFF_ANA
		5, // USEEFF_CHR
		-1, // USEEFF_ENERGY
		-1, // USEEFF_AURA
		-1, // USEEFF_EXP
		-1 // USEEFF_TENSION
	};
	
	public void Load(string src) {
		int i = 0;
		string[] b = StringUtil.Split(src, "\t");
		id_ = JInteger.ParseInt(b[i++]);
		name_ = b[i++];
		
		category_ = JInteger.ParseInt(b[i++]);
		 
		// ショップ
		saleShop_ = JInteger.ParseInt(b[i++]);
		isShop_ = JInteger.ParseInt(b[i++]) == 1;
		isLottery_ = JInteger.ParseInt(b[i++]) == 1;
		saleTerms_ = EventData.ReadScript(b[i++]);
		firstSaleNum_ = JInteger.ParseInt(b[i++]);
		
		// 出現に関する
		appearRank_ = JInteger.ParseInt(b[i++]);
		appearTechnology_ = Util.GetSByteArray(b[i++]);
		
		gymLevel_ = JInteger.ParseInt(b[i++]);
		value_ = JInteger.ParseInt(b[i++]);
		rare_ = JInteger.ParseInt(b[i++]);
		
		// 初期設定
		icon_ = JInteger.ParseInt(b[i++]);
		firstStock_ = JInteger.ParseInt(b[i++]);
		firstPrice_ = JInteger.ParseInt(b[i++]);
		firstResearchData_ = JInteger.ParseInt(b[i++]);
		medal_ = JInteger.ParseInt(b[i++]);
		unit_ = b[i++];
		
		raiseBuyCount_ = JInteger.ParseInt(b[i++]);
		raiseRatio_ = JInteger.ParseInt(b[i++]);
		
		// use
		useType_ = JInteger.ParseInt(b[i++]);
		isUseScript_ = JInteger.ParseInt(b[i++]) == 1;
		useScript_ = AppData.GetInt2Array(b[i++]);
		useText_ = b[i++];
		useTime_ = JLong.ParseLong(b[i++]);
		useAfter_ = JInteger.ParseInt(b[i++]);
		
		// 研究
		devLevel_ = JInteger.ParseInt(b[i++]);
		devPoint_ = JInteger.ParseInt(b[i++]);
		devTime_ = JInteger.ParseInt(b[i++]);
		devPointRatio_ = JInteger.ParseInt(b[i++]);
		devTimeRatio_ = JInteger.ParseInt(b[i++]);
		
		composeExperience_ = JInteger.ParseInt(b[i++]);
		composeCompatible_ = AppData.GetInt2Array(b[i++]);
		productId_ = JInteger.ParseInt(b[i++]);
		data_ = AppData.GetInt2Array(b[i++]);
		timing_ = JInteger.ParseInt(b[i++]);
		
		termsScript_ = EventData.ReadScript(b[i++]);
		findsScript_ = EventData.ReadScript(b[i++]);
		execsScript_ = EventData.ReadScript(b[i++]);
		explain_ = b[i++];
		flag_ = JInteger.ParseInt(b[i++]);

		// 現在のランクだけで実在するならその判定を採用する
		// 出現条件が無条件の場合優先的にバーを出すことで、その周辺のエリアに存在していることを匂わせる
		if(appearRank_ >= 0) {
			isAppearTerm_ = true;
		}
		for (int j = 0; j < appearTechnology_.Length; j++) {
			if (appearTechnology_[j] >= 0) {
				isAppearTerm_ = true;
			}
		}
		

		if(value_ == -1) {
			for (int j = 0; j < appearTechnology_.Length; j++) {
				if (appearTechnology_[j] > 0 && appearTechnology_[j] > value_) {
					value_ = appearTechnology_[j];
				}
			}
			if (value_ != -1) {
				value_ = Graph.Easing(0, CATEGORY_TECHNOLOGY, 7, value_, 0);
			}
		}
		
		// 研究点
		if (devPoint_ == 0 && category_ == CATEGORY_RESEARCH) {
			devPoint_ = Graph.Easing(CATEGORY_GRAIN, 300, CATEGORY_TECHNOLOGY, value_, -50) * devPointRatio_ / 100;
			if (devPoint_ <= 30) {
				devPoint_ = (devPoint_+4)/5*5;
			} else {
				devPoint_ = (devPoint_+9)/10*10;
			}
		}
		
		// 研究時間
		if(devTime_ == 0 && category_== CATEGORY_RESEARCH) {
			devTime_ = game.factory.TimeManager.GetTime(TimeManager.Type.Research, value_);
			devTime_ = devTime_ * devTimeRatio_ / 100;
			
			long _5m = 5 * 60 * 1000;
			long _15m = 15 * 60 * 1000;
			long _30m = 30 * 60 * 1000;
			
			if(devTime_ >= 24 * 3600 * 1000) {
				devTime_ = devTime_ / (24 * 3600 * 1000) * (24 * 3600 * 1000);
			} else if(devTime_ >= 3600 * 1000) {
				devTime_ = devTime_ / (3600 * 1000) * (3600 * 1000);
			} else if(devTime_ >= _30m) {
				devTime_ = devTime_ / _30m * _30m;
			} else if(devTime_ >= _15m) {
				devTime_ = devTime_ / _15m * _15m;
			} else {
				devTime_ = devTime_ / _5m * _5m;
			}
		}
	}
	public void ChangeState(int state) {
		// 未発見から発見へ変わった
		if (state_ == STATE_UNFINDED && state == STATE_FINDED) {
			// 『見てないナウ』を発生させる
			new_ = true;
			// 倉庫購入は抽選しているので別途処理しなければならない
			state_ = state;
			UpdateShopSale();
		}

		// 研究完了
		if (state_ != STATE_COMPLETE && state == STATE_COMPLETE) {
			apdat_.ExecuteScript(execsScript_, true, name_, null, 0);
		}
		
		state_ = state;
	}
	
	public override void NewGame() {
		buyNum_ = 0;
		useNum_ = 0;
		state_ = STATE_UNFINDED;
		new_ = false;
		stock_ = firstStock_;
		researchData_ = firstResearchData_;
		price_ = firstPrice_;
		shopSale_ = false;
		shopNew_ = false;
		saleNum_ = 0;
		storeNew_ = false;
		saleLock_ = false;
		saleLockTo_ = null;
		storeNew_ = false;
		rankBonusSales_ = 0;

		if (!Check(FLAG_RANDOM_ARRIVAL)) {
			saleNum_ = firstSaleNum_;
		}
		
		// 合成相性を初期化
		composeCompatibleCar_ = 0;
		composeCompatibleParts_ = new int[apdat_.partsTypeData_.Length];
		foreach (int[] compatible in composeCompatible_) {
			if (compatible[0] == -1) {
				composeCompatibleCar_ = compatible[1];
			}
			else {
				composeCompatibleParts_[compatible[0]] = compatible[1];
			}
		}

		// アイコン未設定ならスクリプトから決定する
		if (icon_ == -1) {
			icon_ = 0;
			if (execsScript_ != null) {
				foreach (int[] src in execsScript_) {
					if (src[0] == FLAG_EGG) {//走行用の卵はアイコンが違う
						icon_ = apdat_.trainingData_[src[1]].icon_;
					}
					if (src[0] == 9) {//部品はアイコンを取ります
						icon_ = apdat_.UnpackElements(src[1]).Get<PartsData>()
								.GetTypeIcon();
					}
				}
			}
			if (isUseScript_) {
				foreach (int[] src in useScript_) {
					if (src[0] == FLAG_EGG) {//走行用の卵はアイコンが違う
						icon_ = apdat_.trainingData_[src[1]].icon_;
					}
					if (src[0] == 9) {//部品はアイコンを取ります
						icon_ = apdat_.UnpackElements(src[1]).Get<PartsData>()
								.GetTypeIcon();
					}
				}
			}
		}
		
		// 初期状態が発見済みか
		ChangeState(STATE_UNFINDED);
		if (stock_ > 0 || Check(FLAG_INIT_FIND) || (devLevel_ <= 1 && devPoint_ <= 0)) {
			ChangeState(STATE_FINDED);
		}

		// 部品・車体データの展開
		if (execsScript_ != null) {
			foreach (int[] src in execsScript_) {
				if (src == null) {
					continue;
				}
				
				// 新規獲得
				if (src[0] == 9 || src[0] == CATEGORY_BUILD) {
					datapack_ = apdat_.UnpackElements(src[1]);
				}
			}
		}


		// 中可扱いで追加時ロックするアイテムはスイッチを付与する
		if (category_ == CATEGORY_BUILD) {
			ChipModel model = apdat_.chipModels_[execsScript_[0][1]];
			foreach (ItemData id in apdat_.itemData_) {
				if(
						id != null &&
						id.category_ == CATEGORY_RESEARCH && 
						id.execsScript_[0][0] == 27 &&
						apdat_.chipModels_[id.execsScript_[0][1]] == model) {
					saleLock_ = true;
					id.saleLockTo_ = this;
					break;
				}
			}
		}
	}
	
	public override void Deserialize(InputStream stream) {
		price_ = StreamUtil.ReadLong(stream);
		researchData_ = StreamUtil.ReadInt(stream);
		saleNum_ = StreamUtil.ReadInt(stream);
		buyNum_ = StreamUtil.ReadInt(stream);
		useNum_ = StreamUtil.ReadInt(stream);
		state_ = StreamUtil.ReadByte(stream);
		new_ = StreamUtil.ReadBoolean(stream);
		shopSale_ = StreamUtil.ReadBoolean(stream);
		shopNew_ = StreamUtil.ReadBoolean(stream);
		acquired_ = StreamUtil.ReadBoolean(stream);
		saleLock_ = StreamUtil.ReadBoolean(stream);
		stock_ = StreamUtil.ReadInt(stream);
		if(apdat_.save_.ints[CATEGORY_USEITEM] >= 5) {
			storeNew_ = StreamUtil.ReadBoolean(stream);
		}
		if(apdat_.save_.ints[CATEGORY_USEITEM] >= 14) {
			rankBonusSales_ = StreamUtil.ReadInt(stream);
		}
	}
	
	public override void Serialize(OutputStream stream) {
		StreamUtil.WriteLong(stream, price_);
		StreamUtil.WriteInt(stream, researchData_);
		StreamUtil.WriteInt(stream, saleNum_);
		StreamUtil.WriteInt(stream, buyNum_);
		StreamUtil.WriteInt(stream, useNum_);
		StreamUtil.WriteByte(stream, (sbyte)state_);
		StreamUtil.WriteBoolean(stream, new_);
		StreamUtil.WriteBoolean(stream, shopSale_);
		StreamUtil.WriteBoolean(stream, shopNew_);
		StreamUtil.WriteBoolean(stream, acquired_);
		StreamUtil.WriteBoolean(stream, saleLock_);
		StreamUtil.WriteInt(stream, stock_);
		StreamUtil.WriteBoolean(stream, storeNew_);
		StreamUtil.WriteInt(stream, rankBonusSales_);
	}

	/**
	 * アイコンを取得する
	 * @return アイコン番号
	 */
	public int GetIcon() {
		return icon_;
	}

	/**
	 * 再検査タイミング
	 * @return 再検査タイミング
	 */
	public override int GetTiming() {
		return timing_;
	}

	/**
	 * 発見状況再確認処理。
	 * @return 発見に成功したならtrue
	 */
	public override bool CheckTerm() {
		bool result = apdat_.CheckTermScript(termsScript_);
		
		// 発見条件が満たされているなら発見処理をしてしまう
		if (result) {
			Find(true);
		}
		
		return result;
	}
	
	public override bool CheckNotFind() {
		return state_ == STATE_UNFINDED;
	}
	
	/**
	 * 発見
	 */
	public void Find(bool popup = true) {
		// 通知開始（リザルト、コンソール）
		ChangeState(STATE_FINDED);
		
		// 発見時スクリプト実行
		apdat_.ExecuteScript(findsScript_, true, name_, null, 0);

		if(isShop_) {
			StartShopSale(popup);
		}
		
		if(category_ == CATEGORY_RESEARCH) {
			apdat_.AddPopupMessage(0, main.MyFormBase.LT("<0>の研究に着手した。", name_));
			if(!apdat_.CheckAlreadyEvent(424)) {
				if(findsScript_ != null && findsScript_.Length > 0) {
					apdat_.ExecEvent(425, name_, null);
					apdat_.EndEvent(424);
				} else {
					apdat_.ExecEvent(424, name_, null);
					apdat_.EndEvent(425);
				}
			}
		}
	}
	
	/**
	 * 基本スピード
	 * @return 基本スピード
	 */
	public int GetBaseSpeed() {
		int result = 0;
		
		return result * 2;
	}
	
	/**
	 * 車格を取得する
	 * 持たない場合-1で返す
	 * @return 車格
	 */
	public int GetRank(){
		if (execsScript_.Length == 0) {
			return -1;
		}
		int[] s = execsScript_[0];
		if (s[0] == 9) {
			int[] es = apdat_.UnpackElementsInfo(s[1]);
			return apdat_.partsData_[es[3]].GetRank(es[2]);
		}
		if (s[0] == CATEGORY_BUILD) {
			return apdat_.carData_[s[1]].GetRank();
		}
		return -1;
	}

	/**
	 * Gets the number text
	 * @return テキスト
	 * @param num 
	 */
	public string GetNumText(long num) {
		// お金扱い
		if (id_ == 0) {
			return MyFormBase.YEN(num);
		}
		if (unit_ != null && unit_.Length > 0) {
			return Language.LT(unit_, MyFormBase.Comma(num));
		}
		return Language.LT("<0>个", MyFormBase.Comma(num));
	}
	
	
	/**
	 * Starts the shop sale
	 * 
	 * @param popup ポップアップアイテムで入荷ポップを生成しない場合false
	 */
	public void StartShopSale(bool popup) {
		if (shopSale_) return;
		if (saleLock_) return;
		
		shopSale_ = true;
		shopNew_ = true;
		
		if(popup && !Check(ItemData.FLAG_INIT_FIND)) {
			if (saleShop_ == SHOP_CAR && !apdat_.Check(FLAG_ARRIVAL)) {
				return;
			}
			if (saleShop_ == SHOP_ITEM && !apdat_.Check(FLAG_NODROP)) {
				return;
			}
			
			int cid = -1;
			if(saleShop_ == SHOP_CAR) {
				cid = 6;
			}
			if(saleShop_ == SHOP_ITEM) {
				cid = 7;
			}
			if(saleShop_ == SHOP_TREASURE) {
				cid = 8;
			}
			
			// ランダム入荷を除く
			if(!Check(ItemData.FLAG_RANDOM_ARRIVAL) && cid != -1) {
				apdat_.AddPopupScriptBuffer(null, 0, 
						Language.LT("『<co=0,0,200><0></co>』の新商品が倉庫に残されていた。", name_), apdat_.characters_[cid], 
						-1, 44, 0);
			}
		}
		
		// 入荷判定用パッチ
		if(Check(ItemData.FLAG_ARRIVAL) && saleNum_ <= 0 && !Check(FLAG_RANDOM_ARRIVAL)) {
			saleNum_ = 1;
		}
	}
	
	public void AddShopSale(bool popup, int num) {
		// より優れているナウなら棄却する
		if (GetPartsData() != null) {
			foreach (ItemData item in apdat_.itemData_) {
				if (item == null || !item.shopSale_) {
					continue;
				}

				if (item != this && item.GetPartsData() == GetPartsData() &&
						item.GetParts().grade_ >= GetParts().grade_) {
					return;
				}
			}
		}
		if (GetCarData() != null) {
			foreach (ItemData item in apdat_.itemData_) {
				if (item == null || !item.shopSale_) {
					continue;
				}

				if (item != this && item.GetCarData() == GetCarData() &&
						item.GetCar().grade_ >= GetCar().grade_) {
					return;
				}
			}
		}
		
		int befsale = saleNum_;
		
		saleNum_ += num;
		
		// ショップロック時には発火しない
		if(saleLock_) {
			return;
		}
		
		if(!shopSale_) {
			// 初進荷
			StartShopSale(popup);
		} else if(popup) {
			// 追加進荷ポップを生成する
			if (saleShop_ == SHOP_CAR && !apdat_.Check(FLAG_ARRIVAL)) {
				return;
			}
			if (saleShop_ == SHOP_ITEM && !apdat_.Check(FLAG_NODROP)) {
				return;
			}
			
			int cid = -1;
			int pop_cid= -1;
			if(saleShop_ == 0) {
				cid = 6;
				pop_cid = 10004;
			}
			if(saleShop_ == 1) {
				cid = 7;
				pop_cid = 10005;
			}
			if(saleShop_ == 2) {
				cid = 8;
				pop_cid = 10006;
			}
			
			// ランダム入荷を除く
			if(!Check(ItemData.FLAG_RANDOM_ARRIVAL) && cid != -1) {
				string text = string.Empty;
				if(befsale <= 0) {
					if(apdat_.ExistPopupMessages(pop_cid)) {
						text = "商品重新进货了。";						
					} else {
						text = "『<co=0,0,200><0></co>』重新进货了。";						
					}
				} else {
					if(apdat_.ExistPopupMessages(pop_cid)) {
						text = "商品进货了。";						
					} else {
						text = "『<co=0,0,200><0></co>』进货了。";	
					}
				}
				apdat_.RemovePopupMessages(pop_cid);
				apdat_.AddPopupScriptBuffer(null, 0, 
						Language.LT(text, name_), apdat_.characters_[cid], 
						pop_cid, 44, 0);
			}
		}
		
		// スペシャル道具は見てないナウマークを点灯しておく
		if(category_ == CATEGORY_SPECIAL) {
			shopNew_ = true;
		}
	}

	/**
	 * 
	 * 商品の販売開始を条件を検査して適切であれば開始する
	 */
	public void UpdateShopSale(bool popup = true) {
		if(shopSale_ || !isShop_) {
			return;
		}
		
		bool t = false;
		
		if(saleTerms_.Length > 0) {
			t = apdat_.CheckTermScript(saleTerms_);
		} else {
			t = state_ != STATE_UNFINDED;
		}
		
		if (t) {
			StartShopSale(popup);
		}
	}

	/**
	 * 値段を取得
	 * 
	 */
	public long GetPrice() {
		// 最低料金
		int c = 1;
		if(GetMedal() > 0 || GetPoint() > 0)
			c = 0;

		long p = price_;
		if(id_ == ID_EXTENTION) {
			p = Util.GetRoundValue(5000L + buyNum_*buyNum_*100000L);
		}
		
		p = AppData.ClampMin((p - (p * apdat_.GetSkillValue(SkillData.Script.Discount) / 100)) / 10 * 10, c);

		return p;
	}
	
	/**
	 * Gets the medal
	 * @return 
	 */
	public int GetMedal() {
		if (category_ == CATEGORY_FUEL) {
			return apdat_.GetMedalOfFuel(AppData.ClampMax(apdat_.GetFuelMax() * data_[0][0] / 100, apdat_.GetFuelMax() - apdat_.GetFuel()));
		}
		if (category_ == CATEGORY_NITRO) {
			return apdat_.GetMedalOfNitro(AppData.ClampMax(apdat_.GetNitroMax() * data_[0][0] / 100, apdat_.GetNitroMax() - apdat_.GetNitro()));
		}
		if (category_ == CATEGORY_GRAIN) {
			return apdat_.GetMedalOfGrain(AppData.ClampMax(apdat_.GetGrainMax() * data_[0][0] / 100, apdat_.GetGrainMax() - apdat_.GetGrain()));
		}
		if (category_ == CATEGORY_MONEY) {
			return apdat_.GetMedalOfMoney(execsScript_[0][2]);
		}
		if (category_ == CATEGORY_POINT) {
			return apdat_.GetMedalOfPoint(execsScript_[0][2]);
		}
		return medal_;
	}
	
	/**
	 * Gets the point
	 * @return 
	 */
	public int GetPoint() {
		return researchData_;
	}

	/**
	 * 質屋にて買い取ってもらえる価格を返す
	 * @return ItemData.FLAG_NODROPを持つ場合-1
	 */
	public long GetPurchasePrice() {
		if(Check(ItemData.FLAG_NODROP)) {
			return -1;
		}
		return AppData.ClampMin(GetPrice() / 5, 500);
	}

	/**
	 * ランダムな要素を持っているか否か判定する
	 * 
	 * @param id
	 * @return
	 */
	public static bool IsRandomId(int id) {
		return ItemData.RANDOM_END < id && id <= ItemData.RANDOM_MATERIAL;
	}
	
	/**
	 * stockを取得
	 * @return 
	 */
	public int GetStock() {
		Store store = Store.GetInstance();
		return store.GetStock(this);
	}
	
	/**
	 * Adds the stock
	 * @param num 
	 */
	public void AddStock(int num) {
		Store store = Store.GetInstance();
		store.Add(this, num);
	}

	/**
	 * Subtracts the stock
	 * @param num 
	 */
	public void SubStock(int num) {
		Store store = Store.GetInstance();
		store.Sub(this, num);
	}
	
	/**
	 * 現在のマップにおいて存在する条件を満たしているか否か
	 * 基本的にisAppearTerm_と等価だが、それを都合の良いように書き換える
	 * 下位を偽とするものは真にしていいというだけで、下位を真とするものはisAppearTerm_に依拠する
	 */
	public bool CheckAppearTerm() {
		return CheckAppearTerm(isAppearTerm_, appearRank_, appearTechnology_);
	}
	
	public static bool CheckAppearTerm(bool isAppearTerm, int appearRank, sbyte[] appearTechnology) {
		if(!isAppearTerm) {
			return false;
		}
		
		AppData apdat_ = AppData.GetInstance();
		if(appearRank >= 0 && appearRank > apdat_.save_.ints[(int)ISV.TEAM_RANK]) {
			return false;
		}
		if(appearTechnology != null) {
			for(int i = 0; i < appearTechnology.Length; i++) {
				if(appearTechnology[i] >= 0 && appearTechnology[i] > apdat_.technologyData_[i].level_) {
					return false;
				}
			}
		}
		
		return true;
	}
	
	public int GetValue() {
		if(value_ == -1) {
			// -1は、技術の影響を受ける成長
			return 1;
		}
		return value_;
	}
	
	public long GetResearchProgressMax() {
		if(devTime_ > 0) {
			return devTime_;
		}
		return TimeManager.GetTime(TimeManager.Type.DevelopItem, 
				devLevel_ != -1 ? devLevel_ : 2 + value_);
	}
	
	public string GetExplain() {
		string text = string.Empty;
		string title = string.Empty;
		foreach(int[] s in execsScript_) {
			if(s[0] == 9) {
				int[] info = apdat_.UnpackElementsInfo(s[1]);
				text = apdat_.partsData_[info[3]].explain_;
				title = apdat_.partsData_[info[3]].name_;
			}
			if(s[0] == CATEGORY_BUILD) {
				text = apdat_.carData_[s[1]].explain_;
				title = apdat_.carData_[s[1]].name_;
			}
			if(s[0] == 27) {
				text = apdat_.chipModels_[s[1]].explain_;
				title = apdat_.chipModels_[s[1]].name_;
			}
		}
		if(explain_ != null && explain_.Length > 0) {
			text = explain_;
		}
		return Language.LT(text, title);
	}
	
	public bool IsUsable() {
		return useType_ != -1;
	}
	
	/**
	 * 汎用換装著換で取得した時の展開情報を取得する
	 */
	public PartsData GetPartsData() {
		if (datapack_ != null && datapack_.type_ == DataPack.TYPE_PARTS) {
			return datapack_.Get<PartsData>();
		}
		return null;
	}
	
	public Parts GetParts() {
		if (datapack_ != null && datapack_.type_ == DataPack.TYPE_PARTS) {
			return datapack_.Get<Parts>();
		}
		return null;
	}
	
	public CarData GetCarData() {
		if (datapack_ != null && datapack_.type_ == DataPack.TYPE_CAR) {
			return datapack_.Get<CarData>();
		}
		return null;
	}
	
	public Car GetCar() {
		if (datapack_ != null && datapack_.type_ == DataPack.TYPE_CAR) {
			return datapack_.Get<Car>();
		}
		return null;
	}
	
	public bool IsIconOmitable() {
		return CATEGORYICON_OMIT[category_];
	}
	
	public bool IsNeedStoreNew() {
		return category_ == CATEGORY_USEITEM;
	}

	/**
	 * 指定アイテムと類似したアイテムか否か
	 */
	public bool IsSimilar(ItemData item) {
		if(id_ == item.id_) {
			return true;
		}
		if(Check(FLAG_CASH) && item.Check(FLAG_CASH)) {
			return true;
		}
		if(Check(FLAG_EGG) && item.Check(FLAG_EGG)) {
			return true;
		}
		if(Check(FLAG_SEED) && item.Check(FLAG_SEED)) {
			return true;
		}
		if(Check(FLAG_BOOK) && item.Check(FLAG_BOOK)) {
			return true;
		}
		
		return false;
	}
}

}
