/*
 * Gathers tuning and debug values for battle, lobby and other screens into one MonoBehaviour whose
 * fields are filled in from the Unity inspector, with the [System.Serializable] classes below
 * grouping related values. Code reaches the component through the static instance property, which
 * goes through OnBoot.instance and yields null when that test fails. changeplayer_waittime and the
 * Hit region properties are read-only pass-throughs to battleHitSetting, so every read sees its
 * current values. Field initializers only set defaults; values already saved with a scene or
 * prefab take precedence.
 */
using System.Collections.Generic;
using UnityEngine;

public class DevelopPlayerSettings : MonoBehaviour
{
	/// <summary>
	/// Empty body, so calling it changes no state.
	/// </summary>
	public void Init()
	{
	}

	static public DevelopPlayerSettings instance
	{
		get{
			// This component is reached as a field of the OnBoot instance; when the
			// OnBoot.instance test is false, callers get null and must check for it before reading
			// any setting.
			return OnBoot.instance ? OnBoot.instance.developPlayerSettings : null;
		}
	}
#region Battle

	/// <summary>
	/// Sits in the Battle region but reads battleHitSetting like the Hit properties; its 0.2f
	/// default comes from BattleHitSetting.
	/// </summary>
	public float changeplayer_waittime {
		get {
			return battleHitSetting.changeplayer_waittime;
		}
	}

	public int Default_Lobby_Character = 401440016;
	/// <summary>
	/// Slash-separated chain of seven nested node names from Y_null down to head_j7; renaming any
	/// of those nodes in the model breaks this path.
	/// </summary>
	public string lobby_character_focus_node = "Y_null/X_j1/hip_j3/waist_j4/breast_j5/neck_j6/head_j7";

	public bool isTouchMotions = false;
	/// <summary>
	/// Three motion names by default; a list saved in the inspector replaces this initializer
	/// rather than merging with it.
	/// </summary>
	public List<string> homeTouchMotions = new List<string>() { "gutspose", "preskill", "wave_win" };
	public bool isRadialBlur = false;

	public int ResumeGameUseLimit = 1;
	public int ResumeGameUseLimit_ResetCount = 1;
	public int battleViewerCharacterCount = 12;

	/// <summary>
	/// Both spin fields share one type, so damage and death spins are tuned separately but with the
	/// same set of values.
	/// </summary>
	public SpinMoveSetting damageSpinMoveSetting;
	public SpinMoveSetting deathSpinMoveSetting;
	public DebugBattleSetting debugBattleSetting;
	public DebugDeckSetting debugDeckSetting;
	public BattleOtherSetting battleOtherSetting;
	public BattleTreasureSetting battleTreasureSetting;
	public BattleHitSetting battleHitSetting;
	public BlurSetting cameraBlurSetting;
	public BattleResultSetting battleResultSetting;
	public BattleShowEnemyGroupSetting battleShowEnemyGroupSetting;
	public CharacterCore_PlayWaveTelegram characterCore_PlayWaveTelegram;
	public BattleEnemyLevelRate battleEnemyLevelRate;
	public BattleAnimationCrossFade battleAnimationCrossFade;
	public ModelLodSetting modelLodSetting;
	public GimmickDevelopStatus gimmickDevelopStatus;
	public TutorialUserData tutorialUserData;
	public TapMoveSetting tapMoveSetting;
	public BattleViewerSetting battleViewerSetting;
	public StomSkillCoolTime stomSkillCoolTime;
	public BattleCameraSetting battleCameraSetting;
	public List<BattleCameraSwitchSetting> battleCameraSwitchSettings;
	public AudioClilpSettingDefine audioClilpSettingDefine;
	public OpeningSetting openingSetting;
	public InspectorOtherSettings othersettings;
	public TipsSetting tipsSetting;
	public EffectFilterSettings effectFilterSettings;
	public LobbyBaseUIPanelFader lobbyBaseUIPanelFader;
#endregion

#region Hit

	/// <summary>
	/// Each Hit property re-reads battleHitSetting on every call and throws a
	/// NullReferenceException if that field is null; the 2-suffixed properties mirror the first set
	/// with their own values.
	/// </summary>
	public float hitSceneTimescale {
		get {
			return battleHitSetting.hitSceneTimescale;
		}
	}

	public int hitSceneStopcount {
		get {
			return battleHitSetting.hitSceneStopcount;
		}
	}

	public bool Debug_motionEvent {
		get {
			return battleHitSetting.Debug_motionEvent;
		}
	}

	public float hitSceneTimescale2 {
		get {
			return battleHitSetting.hitSceneTimescale2;
		}
	}

	public int hitSceneStopcount2 {
		get {
			return battleHitSetting.hitSceneStopcount2;
		}
	}

	public float hitImpactTiming {
		get {
			return battleHitSetting.hitImpactTiming;
		}
	}

	public float hitImpactTiming2 {
		get {
			return battleHitSetting.hitImpactTiming2;
		}
	}

	public float hitImpact_AnimationSpeed {
		get {
			return battleHitSetting.hitImpact_AnimationSpeed;
		}
	}

	public float hitImpact_DamageAnimationSpeed {
		get {
			return battleHitSetting.hitImpact_DamageAnimationSpeed;
		}
	}

	public float hitImpact_StopTime {
		get {
			return battleHitSetting.hitImpact_StopTime;
		}
	}
#endregion


}

#region Battle

/// <summary>
/// Fields without an initializer start at zero or false, so hitSceneTimescale, hitSceneTimescale2
/// and both animation speeds are 0 until set; the stop counts default to 12 and 2.
/// </summary>
[System.Serializable]
public class BattleHitSetting
{
	public float changeplayer_waittime = 0.2f;
	public float hitSceneTimescale;
	public int hitSceneStopcount = 12;
	public bool Debug_motionEvent;
	public float hitSceneTimescale2;
	public int hitSceneStopcount2 = 2;
	public float hitImpactTiming = 0.1f;
	public float hitImpactTiming2 = 0.1f;
	public float hitImpact_AnimationSpeed;
	public float hitImpact_DamageAnimationSpeed;
	public float hitImpact_StopTime = 0.5f;
}
// 作戦画面の各種設定
[System.Serializable]
public class BattleOtherSetting
{
	public bool Single_Tap_Change = false;								// シングルタップだけでの操作切り替え対応を有効にする
	public float Skill_Production_Fade_Time = 0.2f;						// スキル演出画面から戻って行く時のフェード
	public float Change_Judge_Time = 0.4f;								// スワイプをして切り替えを行う時に判定するタップを行ってからの時間
	public float Change_Judge_Distance = 20f;							// スワイプをして切り替えを行う際に指定方向に移動しなければいけない距離
	public float Change_Judge_Swipe_Rate = 0.2f;						// 移動距離と指定方向の角度のチェック判定する際の移動距離の割合
	/// <summary>
	/// With no initializer this takes the enum's zero value until set in the inspector.
	/// </summary>
	public BattleDefine.COLLIDERTYPE Touch_Range_Type;					// キャラに対するタップ座標を拾う当たり判定のタイプ

	public bool Touch_Player_Marker_Display = true;						// 自キャラのタッチ機能の表示
	public Color Touch_Player_Color = Color.yellow;						// 自機のタッチ部分の色
	public Color Touch_Enemy_Normal_Color = Color.white;				// 敵.の弱点属性色じゃないとき
	/// <summary>
	/// The three-argument Color constructor sets alpha to 1, so both tints are fully opaque.
	/// </summary>
	public Color Touch_Enemy_Weak_Color = new Color(0, 1, 0.7921569f);	// 敵.の弱点属性色
	public Color Touch_Enemy_Resist_Color = new Color(1, 0.21960784f, 0);// 敵.の耐性属性色
	public float Touch_Enemy_Radius = 100;								// 判定リングの大きさ

	/// <summary>
	/// Each shake array holds an x then a y value; reading [0] and [1] needs both entries present.
	/// </summary>
	public float[] Damage_Shake_Width = { 0.08f, 0.1f };				// ダメージ時に画面を揺らす時の幅(x, y)
	public float[] Damage_Shake_Value = { 0.04f, 0.1f };				// ダメージ時に画面を揺らす時の強度_方向追加(x, y)
	public float[] Damage_Shake_Time = { 0.2f, 0.25f };					// ダメージ時に画面を揺らす時間(x, y)

	public Vector3 Touch_Range_Size = Vector3.one;						// 自機橙ボックスのサイズ
	public float Enemy_Special_Skill_Wait_Time = 5;                     // 敵がスペシャルスキルを準備にかける時間
    public float Enemy_Special_Skill_Target_Distance = 5;               // 敵がスペシャルスキルを準備にかけるターゲットとの距離
}

// 宝箱とコイン関係の挙動
[System.Serializable]
public class BattleTreasureSetting
{
	public bool Show_Treasure_And_Coin = true;							// 宝箱とコインを表示するか
	public bool Not_Move_During_Pause = true;							// ポーズ中は移動を行わない

	public float Move_Wait_Time = 0.6f;									// 移動を行う前の待ち時間
	public float Move_Speed = 3f;										// 移動速度
	public iTween.EaseType Ease_Type = iTween.EaseType.easeOutQuad;		// 動きのタイプ

	// パス
	public Vector3[] Right_Up_Path = { Vector3.zero, Vector3.zero };
	public Vector3[] Right_Down_Path = { Vector3.right, Vector3.right * 0.8f };
	public Vector3[] Left_Up_Path = { Vector3.up * 0.75f, Vector3.up * 0.5f };
	/// <summary>
	/// Adds the two axis vectors per point, giving (0.45, 0.25, 0) and then (-0.15, 0.15, 0); each
	/// path here holds two points, and Right_Up_Path is two zero vectors.
	/// </summary>
	public Vector3[] Left_Down_Path = { Vector3.up * 0.25f + Vector3.right * 0.45f , Vector3.up * 0.15f + Vector3.left * 0.15f };
}

[System.Serializable]
public class DebugBattleSetting
{
	public bool Debug_Skill_Check = false;								// デバック用_スキルをつねに使える
	public bool Debug_Chara_Change = false;								// キャラ切り替え
	public int Debug_Change_Deck_Chara_Number = 5;						// バトル開始時に表示していたいキャラ

	public bool Debug_Damage_Control = false;							// ダメージ量操作
	public int Debug_Set_Damage = -1;									// 相手に与えるダメージ量

	public bool Debug_Critical_Damage = false;							// クリティカル時に少し遅くする
	public bool Debug_Add_Atribute_Damage = false;						// 属性補正時のプレイヤーにエフェクトを表示する

	public bool Debug_Wall_Stop = true;									// 壁で止まる
    public bool Debug_Use_Voice_Player = true;							// キャラの音源をカメラ位置にするデバッグ表示
	public string Debug_Use_Battle_Icon_Name = "DRV00_Bicon";			// 使用するキャラ名(Resource上のパス、Battle依存)

	public bool Debug_Change_Time_Ignored = false;						// バトル中に切り替えたときにBattlePlayerのChangeTimeを無視する
	public bool Debug_HP_Gauge_Change = false;
}

[System.Serializable]
public class DebugDeckSetting
{
    public bool Debug_Disp_Chara_Change = false;						// キャラ画像を変更する
    public string Debug_Change_Inventry_Id = "100110001";               // 変更するキャラクターのID

	public bool Inventry_List_Clear = false;							// インベントリのリストをクリアするか
	public bool Equip_List_Clear = false;								// 装備リストをクリアするか
	public string Initial_Member_List = string.Empty;					// 最初のパーティを設定するか
}

[System.Serializable]
public class SpinMoveSetting
{
	/// <summary>
	/// Defaults split into a first phase, easeOutSine at 40, and a second, easeOutQuad at 18.
	/// </summary>
	public float MidRating = 0.17f;

	public iTween.EaseType FirstEaseType = iTween.EaseType.easeOutSine;
	public float FirstSpeed = 40f;

	public iTween.EaseType SecondEaseType = iTween.EaseType.easeOutQuad;
	public float SecondSpeed = 18f;

	public float WaitTime = 0.05f;
	public float Distance = 8f;
}

[System.Serializable]
public class BattleViewerSetting
{
	/// <summary>
	/// Six-element initializer; an inspector-saved array may have another length, so its Length,
	/// not six, bounds valid indexes.
	/// </summary>
	public int[] entries = new int[6]{
		401440327 ,
		402741037 ,
		402540897 ,
		402641027 ,
		402440767 ,
		400140007
	};
}

[System.Serializable]
public class StomSkillCoolTime
{
	/// <summary>
	/// Each entry equals its index, e.g. times[4] is 4f, so valid indexes run 0 to 9 as written.
	/// </summary>
	public float[] times = new float[10] {
		0f,//なしでもいける（スルー）
		1f,
		2f,
		3f,
		4f,
		5f,
		6f,
		7f,
		8f,
		9f
	};
}

#endregion
