using UnityEngine;


/// <summary>
/// UriOf... 系のクラス内にクラスを作る事により、基底値を持つ事が出来ないので、専用クラスを作って回避
/// </summary>
[System.Serializable]
public class UriElement :  UriElementBase
{

	/// <summary>
	/// Holds the raw battlefield value. The battlefield getter expands it on every read.
	/// </summary>
	string _battlefield;

	/// <summary>
	/// Unity serializes public fields such as this one and the CryptInt stats, but not the
	/// auto-properties in this class.
	/// </summary>
	public bool challengequest;

	public UriElement()
	{
		// Damage rate is the only value the constructor sets. It starts at 1 while the other
		// numbers start at 0, and init() leaves it alone.
		st_damage_rateing = 1;
	}

	public string Animator_Controll_Awake {get;set;}
	public bool Dont_Animator_Controll {get;set;}
	public bool Dont_Attach_AspectUtility {get;set;}
    /// <summary>
    /// ToolData arguments are Use, Enable and the item name. Here the sequencer entry has both Use
    /// and Enable set to false.
    /// </summary>
    [ToolData(false, false, "[Click]シーケンサー")]
	public string seq{get;set;}
	public float seq_time{get;set;}
	public string seq_value{get;set;}

    [ToolData(false, false, "[Dc.BtlInventoryID]使用予定のDragCardのID")]
	public string inventoryId {get;set;}

	/// <summary>
	/// [FIL2015] down load の最大数
	/// </summary>
	public int step_load_max {get;set;}
	/// <summary>
	/// [FIL2015] stepの名前
	/// </summary>
	public string step_id {get;set;}
	/// <summary>
	/// [FIL2015] Step内でループするか（すべてのStepが終了すると最初のStepに戻る
	/// </summary>
	public bool step_in_loop {get;set;}
	/// <summary>
	/// [FIL2015] ループの時のインターバル
	/// </summary>
	public int step_in_loop_interval {get;set;}
	/// <summary>
	/// [FIL2015] 呼び出す人の親
	/// </summary>
	public string step_in_loop_parent {get;set;}
	/// <summary>
	/// [FIL2015] 呼び出す人
	/// </summary>
	public string step_in_loop_man {get;set;}

	/// <summary>
	/// [FIL2015] 発生条件（トリガーアクションのID番号）
	/// </summary>
	[ToolData(false, true, "[Fil15.EnemyTriggerActionId]")]
	public string step_the_trigger_id {get;set;}

	/// <summary>
	/// [FIL2015] 終了条件
	/// </summary>
	[ToolData(false, false, "[Fil15.EnemyClearCondition]")]
	public string step_clear_condition {get;set;}

	/// <summary>
	/// [FIL2015]
	/// 戦場名を外部変数に置き換える
	/// </summary>
	[ToolData(true, false, "[Sn,BtlFilMap]戦場情報")]
	public string battlefield {
        // Reads pass the stored value through getIncludeParameter, so a read can differ from what
        // was assigned. The setter stores the value unchanged.
        get { return getIncludeParameter(_battlefield); }
        set { _battlefield = value; }
    }

	/// <summary>
	/// 任意にレベルを変化させた時に紐づく参照用データ
	/// </summary>
	[ToolData(true, false, "[Obes.linkid]レベル差替用グループキー")]
	public string linkid {get;set;}
	/// <summary>
	/// HPの設定値
	/// </summary>
	public Utility.CryptInt hitpoint;
	/// <summary>
	/// HPの最大値
	/// </summary>
	public Utility.CryptInt hitpointMax;
	/// <summary>
	/// キャラクターのレベル
	/// </summary>
	public int level {get;set;}
	/// <summary>
	/// グループナンバー
	/// </summary>
	public int group_num {get;set;}
	/// <summary>
	/// ボス判定
	/// </summary>
	public bool is_boss {get;set;}
	/// <summary>
	/// ランダム判定
	/// </summary>
	public bool is_rand {get;set;}
	/// <summary>
	/// アビリティーポイント
	/// </summary>
	public int skillpoint {get;set;}
	/// <summary>
	/// FX情報
	/// </summary>
	public FxSettings[] fx_start_settings{get;set;}
	public FxSettings[] fx_hit_settings{get;set;}
	public bool is_storm {get;set;}
	public bool is_charge {get;set;}
	/// <summary>
	/// 物理攻撃
	/// </summary>
	public Utility.CryptInt st_offence;
	/// <summary>
	/// 物理防御
	/// </summary>
	public Utility.CryptInt st_defence;
	/// <summary>
	/// クリティカル
	/// </summary>
	public Utility.CryptInt st_critical;
	/// <summary>
	/// ダメージ割合
	/// </summary>
	public int st_damage_rateing {get;set;}
	public int st_attribute {get;set;}
	/// <summary>
	/// 属性ダメージ
	/// </summary>
	public int damage_attribute {get;set;}
	/// <summary>
	/// 属性ダメージ割合
	/// </summary>
	public int damage_rate_attribute {get;set;}
	/// <summary>
	/// ゴールドアビリティ係数
	/// </summary>
	public bool is_skill {get;set;}

	/// <summary>
	/// 攻撃タイプ -1:スタブタイプなし, 0:物理攻撃1, 1:物理攻撃2, 2:物理攻撃3, 3:魔法攻撃1
	/// </summary>
	public int common_type {get;set;}

	/// <summary>
	/// ATB計算削除フラグ
	/// </summary>
	public int damage_flg {get;set;}

	/// <summary>
	/// ダメージ計算に置ける直接攻撃力項目
	/// </summary>
	public int direct_damage {get;set;}
	/// <summary>
	/// ダメージ計算に置ける間接攻撃力項目
	/// </summary>
	public int indirect_damage {get;set;}
	/// <summary>
	/// 受け取ったダメージ値を自HPから減算する割合
	/// </summary>
	public int self_damage {get;set;}


	/// <summary>
	/// カメラワーク制御：カメラ直交判定
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 直交設定")]
	public int orthographic {get;set;}
	/// <summary>
	/// カメラワーク制御：プレイヤー横位置
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 横位置")]
	public float side {get;set;}
	/// <summary>
	/// カメラワーク制御：カメラ位置（奥行）
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 位置（奥行）")]
	public float distance {get;set;}
	/// <summary>
	/// カメラワーク制御：カメラの高さ
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 高さ")]
	public float height {get;set;}
	/// <summary>
	/// カメラワーク制御：位置遅延
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 位置遅延")]
	public float positionDamping {get;set;}
	/// <summary>
	/// カメラワーク制御：回転減遅延
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 回転遅延")]
	public float rotationDamping {get;set;}
	/// <summary>
	/// カメラワーク制御：カメラ移動速度
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 移動速度")]
	public float diffSpeed {get;set;}
	/// <summary>
	/// カメラワーク制御：カメラニア深度
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 手前限界")]
	public float nearClipPlane {get;set;}
	/// <summary>
	/// カメラワーク制御：カメラ奥深度
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 奥限界")]
	public float farClipPlane { get; set; }

	/// <summary>
	/// カメラワーク制御：カメラ画角parm1
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角 小")]
	public int fieldOfView_s { get; set; }
	/// <summary>
	/// カメラワーク制御：カメラ画角parm2
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角 中")]
	public int fieldOfView_m { get; set; }
	/// <summary>
	/// カメラワーク制御：カメラ画角parm3
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角 大")]
	public int fieldOfView_l { get; set; }

	/// <summary>
	/// カメラワーク制御：カメラ画角S
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角サイズ S")]
	public float orthographicSize_s { get; set; }
	/// <summary>
	/// カメラワーク制御：カメラ画角M
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角サイズ L")]
	public float orthographicSize_m { get; set; }
	/// <summary>
	/// カメラワーク制御：カメラ画角L
	/// </summary>
	[ToolData(true, true, " [Weka]カメラワーク 画角サイズ M")]
	public float orthographicSize_l { get; set; }

	/// <summary>
	/// ビューポートの名前
	/// </summary>
	[ToolData(false, false, "[ViLst]ビューポート名")]
	public string viewportname {get;set;}
	/// <summary>
	/// ダイアログの名前
	/// </summary>
	[ToolData(false, false, "[DgVLst.ListName]ダイアログの名前")]
    public string sortDialogName { get; set; }
	/// <summary>
	/// ファイルの名前
	/// </summary>
    [ToolData(false, false, "[DgVLst.ListFile]参照するxmlの名前")]
    public string filterDialogName { get; set; }


	/// <summary>
	/// キャラクターカットインのID
	/// </summary>
	[ToolData(false, true, "[ChCt.ChCutin]キャラクターカットインのID")]
    public string CutinID { get; set; }

	[ToolData(true, false, "[MessageBalloon]フキダシScript")]
	public string balloon { get; set; }

	/// <summary>
	/// The constructor does not create the CryptInt fields, so call init() before reading them. It
	/// gives hitpoint 1 and hitpointMax 0, so hitpoint is above its maximum until hitpointMax is
	/// set.
	/// </summary>
	public void init(){
		hitpoint = new Utility.CryptInt (1);
		hitpointMax = new Utility.CryptInt (0);
		st_offence = new Utility.CryptInt (0);
		st_defence = new Utility.CryptInt (0);
		st_critical = new Utility.CryptInt (0);
	}
}
