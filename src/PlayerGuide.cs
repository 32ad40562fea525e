// ここはゲーム側のスクリプト
// PlayerGuideに起因する処理・イベントが記述されています
using System;					// Serializable
using System.Collections.Generic;		// List
using System.Linq;				// First/Last
using System.Text;				// StringBuilder
using System.Text.RegularExpressions;	// 正規表現パーサー・ジェネレータ
using UnityEngine;				// UnityEngine.Debug 用
using UnityEngineLibraryCSharp;

public class PlayerGuide : LocationDefault<PlayerGuide>
{
	/// <summary>
	/// NGUIをパス付きで操作するイベントを動かすゲームオブジェクト
	/// </summary>
	public string EventHackName = "Call_NGUI_Touch";

	/// <summary>
	/// 自動前進YES/NO
	/// </summary>
	public bool isEventHack = false;

	/// <summary>
	/// Hackリクエスト中のYES/NO
	/// </summary>
	public bool isForcingBattle = false;

	/// <summary>
	///	ガイドの為に必要なコルーチンを処理するMonoBehaviour
	/// </summary>
	public MonoBehaviour _CorutineRoot;
	/// <summary>
	/// Creates a child ".CorutineRoot" holder on first use; returns null when no PlayerGuide
	/// exists.
	/// </summary>
	public static MonoBehaviour CorutineRoot{
		get{
			if(! LocationEntityBase<PlayerGuide>.getInstance()) return null;	// プレイヤーガイドが無い
			if(! LocationEntityBase<PlayerGuide>.getInstance()._CorutineRoot)
				LocationEntityBase<PlayerGuide>.getInstance()._CorutineRoot =
					FactoryPrefab.Initialize(new GameObject(".CorutineRoot"), LocationEntityBase<PlayerGuide>.getInstance().gameObject)
					.AddComponent<PlayerGuideCorutineRoot>();	// ペアレントとコンポーネントを設定し

			return LocationEntityBase<PlayerGuide>.getInstance()._CorutineRoot;
		} 
		// Ignored when no PlayerGuide exists.
		set {
			if(LocationEntityBase<PlayerGuide>.getInstance())
				LocationEntityBase<PlayerGuide>.getInstance()._CorutineRoot = value;
		}
	}

	void Start () {
		APEvent_PlayerGuide.DbgSetList();
	}

	/// <summary>
	/// NGUIをパス付きで操作する
	/// </summary>
	public void Call_NGUI_Touch(){
		// The lock-on lesson's page turns only by its drag (TutorialBattleController.EndLockOnTutorial).
		if(SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.IsLockOnFirstTutorial()) return;
		APEvent_PlayerGuide.Touch2NextPage();
	}

	/// <summary>
	/// Refreshes the guide list, then turns automatic forwarding on only for the home tutorial.
	/// </summary>
	public void HackCheck() {
		// チュートリアル中ではないかをチェック
		APEvent_PlayerGuide.DbgSetList();

		if(APEvent_PlayerGuide.IsHomeTutorial())
			isEventHack = true;
		else
			isEventHack = false;
	}
}

/// <summary>
/// ガイドの為に必要なコルーチンを処理するクラス
/// </summary>
public class PlayerGuideCorutineRoot : MonoBehaviour
{
}
