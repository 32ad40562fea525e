 /// <summary>
 /// Holds game-wide constants as static readonly fields and nested enums: default stage selection,
 /// boot and game-start timings, resource folders, tags, layer numbers, dialog text layout, deck
 /// and material limits, and sort and filter keys. The class never computes or changes these
 /// values; callers read them directly. Because they are readonly fields rather than const, a
 /// changed value takes effect without recompiling the code that reads it. PrefabPath beside it
 /// keeps transform paths into the battle HUD.
 /// </summary>
 static public class Define
{
	public static readonly int _default_categ_number = 1;				// 作戦画面でのデフォルトチャプター部分番号
	public static readonly int _default_stage_number = 1;				// 作戦画面でのデフォルトステージ番号

	/// <summary>
	/// Values are read by position, so inserting or removing one shifts the meaning of every later
	/// entry; readonly fixes only the array reference, and the five elements can still be assigned.
	/// </summary>
	public static readonly float[] _boot_scene_time_collection = new[] {
		0.5f,
		1f,
		0.5f,
		0,
		0.8f
	};


	public static readonly string _folder_character = "Prefabs/Enemy";
	/// <summary>
	/// Members take implicit values 0 to 3, with NONE as 0 and therefore the default of an
	/// uninitialized field of this type.
	/// </summary>
	public enum EQUIP_TYPE
	{
		NONE,
		WEAPON,
		BELT,
		BIKE
	}

	public static readonly string _folder_effect = "Prefabs/Effect/mm";

	public static readonly string _folder_sound = "Sound/BGM";

	/// <summary>
	/// Tag strings must match the project's tag names exactly, since tag comparisons are
	/// case-sensitive.
	/// </summary>
	public static readonly string _tag_players = "Players";
	public static readonly string _tag_enemys = "Enemys";
	public static readonly string _tag_gimmick = "Gimmick";
	public static readonly string _tag_dead = "Dead";
	public static readonly string _tag_untag = "Untagged";
	public static readonly string _setting_common = "common";

	/// <summary>
	/// Plain layer numbers rather than lookups by name, so they must be kept in step by hand with
	/// the project's layer list.
	/// </summary>
	public static readonly int _layer_Default = 1;
	public static readonly int _layer_UINGUI = 8;
	public static readonly int _layer_Layer3D = 9;				// バトルUI（状態異常ゲージ）をカメラの前に置きたいのでUILayerよりカメラに近い3D限定レイヤー
	public static readonly int _layer_UIBack = 10;
	public static readonly int _layer_Layer3D_Tap = 18;			// タップ専用 当たり判定も出してるので、状態異常ゲージを置かないように
	public static readonly int _layer_Screen = 20;
	public static readonly int _layer_Map = 21;
	public static readonly int _layer_Field = 22;
	public static readonly int _layer_Cutin = 23;

	public static readonly float _update_scrollbar_waittime = 0.2f;
	public static readonly float _telop_alpha_offscreen = 0.7f;
	public static readonly float[] _gamestart_timers = new float[] { 2f, 1f, 3.5f, 3f };

	public static readonly string _dialog_head_text = "Information";
	/// <summary>
	/// A format of {0} passes its argument through unchanged, e.g. formatting "Saved" gives
	/// "Saved".
	/// </summary>
	public static readonly string _dialog_head_message_format = "{0}";
	public static readonly string _dialog_message_format = "{0}";
	public static readonly int _dialog_margin_height = 50;
	public static readonly int _dialog_margin_width = 100;
	public static readonly int _dialog_maxLineCount = 10;

	/// <summary>
	/// Prefixes the bracketed tag to every message, so "Hello" is formatted as "[6d6d6d]Hello".
	/// </summary>
	public static readonly string _information_message_format = "[6d6d6d]{0}";
	public static readonly int _information_margin_height = 0;
	public static readonly int _information_margin_width = 100;
	public static readonly int _information_maxLineCount = 4;
	public static readonly float _information_message_closetime = 3f;

	public static readonly string _lobby_information_message_format = "{0}";
	public static readonly int _lobby_information_margin_height = 0;
	public static readonly int _lobby_information_margin_width = 100;
	public static readonly int _lobby_information_maxLineCount = 4;
	public static readonly float _lobby_information_message_closetime = 3f;

	public static readonly int _deck_num = 5;
	public static readonly int _deck_unit_num = 5;
	public static readonly int _deck_equip_num = 3;
	public static readonly int _evolution_material_max = 5;
	public static readonly int _strengthening_material_max = 10;
	public static readonly int _RareThreshold = 20;
	public static readonly int _RareGacha = 30;
	public static readonly int _RareHighGacha = 40;
	public static readonly int _rebirth_num = 4;
	public static readonly int _cooperation_max = 2;
	public static readonly int _create_item_per_frame = 1;
	public static readonly float _span_reload_Gachasetting = 60f;
	public static readonly string _excute_gacha = "ガシャる";
	public static readonly string _rare_mark = "★";
	public static readonly int _display_limit_present_num = 50;
	public static readonly int _on_scroll_count = 2;

	public static readonly int monsterlist_yieldnum = 3;
	public static readonly int monsterlist_mRecalculationInterval = 80;
	public static readonly int monsterlist_mSortRecalculationInterval = 8;

	public static readonly string _twitter_key = "YOUR_TWITTER_CONSUMER_KEY";
	public static readonly string _twitter_secret = "YOUR_TWITTER_CONSUMER_SECRET";
	public static string _advertiser_id = "YOUR_ADVERTISER_ID";
	public static string _conversion_key = "YOUR_CONVERSION_KEY";
	/// <summary>
	/// Not readonly, so it can be replaced at run time; with 3 as the argument it yields "SC3SET".
	/// </summary>
	public static string _purchase_format = "SC{0}SET";

	/// <summary>
	/// LiblaryId is 6 here but 10 in SortType, so converting between the two sort enums by integer
	/// value keeps the meaning only for the first six members.
	/// </summary>
	public enum EquipSortType
	{
		EquipType,
		Rare,
		Level,
		CreateDate,
		Lock,
		Price,
		LiblaryId
	}

	/// <summary>
	/// Values run 0 to 9 in order and are not powers of two, so they act as indices; OR-ing two of
	/// them does not give a distinct combined flag.
	/// </summary>
	public enum FilterEquipFlag
	{
		NUnit,
		RUnit,
		HRUnit,
		SRUnit,
		EquipEffectA,
		EquipEffectB,
		EquipEffectC,
		EquipEffectD,
		EquipEffectE,
		EquipEffectF
	}

	public enum FilterFlag
	{
		NUnit,
		RUnit,
		HRUnit,
		SRUnit,
		AttackTypeA,
		AttackTypeB,
		AttackTypeC,
		AttackTypeD,
		AttackTypeE,
		CharaUnit,
		StrengthUnit
	}

	/// <summary>
	/// Explicit, non-contiguous values; casting an unlisted number such as 3 to this enum still
	/// succeeds but matches no named member.
	/// </summary>
	public enum ITEM_CATEGORY
	{
		NONE = 0,
		RECOVER_ENERGY = 1,
		BATTLE_CONTINUE = 2,
		GASHA_TICKET = 10,
		RECOVER_ENERGY_RAID = 50,
		STORM_COIN = 900,
		TRANING_POINT = 901,
		NORMAL_COIN = 902,
		KIZUNA_POINT = 903
	}

	public enum SortType
	{
		Type,
		Rare,
		Level,
		CreateDate,
		Lock,
		Price,
		Cost,
		HP,
		Attack,
		MaterialRate,
		LiblaryId,
		NoSortType
	}
}

/// <summary>
/// Paths starting with Anchor_ match the Anchor_ level that sits directly under
/// UI_layout_battle_swipe in the absolute paths below; the short names near the end are single node
/// names or two-level paths.
/// </summary>
static public class PrefabPath
{

	public static readonly string battle_panel = "UI_layout_battle_swipe";       // バトル開幕のHUD

	public static readonly string mode_change = "Anchor_RB/command/base";       // バトル開幕のモード切り替えの場所

	public static readonly string time_change = "Anchor_RT/btn_auto";       // バトル開幕の時の切り替えの場所

	public static readonly string pause_btn = "Anchor_RT/btn_pause";		// ポーズボタンの場所

	public static readonly string camera_btn = "Anchor_RT/btn_camera";		// カメラ反転ボタンの場所

	public static readonly string change_gauge = "charge_base/charge_gauge";	// キャラ切り替え用のゲージ

	public static readonly string change_status = "change_status";           // キャラが切り替えられない理由表示

	public static readonly string front_plate = "front/plate";       // 手前の円

	public static readonly string rear_plate = "rear/plate";       // 奥の円

	public static readonly string chr_icon = "chr";				// キャラのアイコン用のテクスチャ

	public static readonly string gauge_hp = "gauge_hp";			// HPのテクスチャ

	public static readonly string type_icon = "type_base/type_icon";	// タイプ

	public static readonly string name_string = "string";       // キャラの名前

	public static readonly string skill_cost = "skill_cost_base/Label_skill";     // スキルのコスト

	public static readonly string treasure_count = "treasurecount";     // 宝箱で増えるカウント

	public static readonly string coin_count = "coincount";              // 増えるコインのカウント

	/// <summary>
	/// Absolute path that repeats the battle_panel name as a segment, so renaming that prefab means
	/// updating this string and touch_parent as well.
	/// </summary>
	public static readonly string screen_parent = "UILayer/Panel/UI_layout_battle_swipe/Anchor_C/marker";     // スクリーンのUIのキャラ画像ある部分

	public static readonly string touch_parent = "UILayer/Panel/UI_layout_battle_swipe/Anchor_C/touch";      // バトル画面左右へのスワイプに対応したタッチ判定

	public static readonly string touch_ring = "ring";        // タッチ判定にある""ring"""

    public static readonly string touch_before = "before";    // タッチ判定にある""before"""

    public static readonly string touch_enemy = "enemy";      // タッチ判定にある""enemy"""

    public static readonly string touch_child = "enemy/add";  // タッチ判定にある""enemy/add"""
}
