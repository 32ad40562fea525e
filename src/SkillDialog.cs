/*
 * Runs a skill dialog built from a prefab. CreateDialog instantiates the prefab under a parent and
 * adds this component. awakeControll finds the close button, the scroll panel and grid, and the
 * first grid child, which serves as an item template. OpenDialog and CloseDialog switch the dialog
 * object on and off. refreshUIPanelStatic starts a coroutine that brackets a grid reposition with
 * UIPanelStatic calls. The coroutine waits until the grid's onReposition callback sets
 * gridRepositionFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillDialog : UIControllBase {

	// Member : Private
	private UIPanel uiPanel = null;
	private UIButton closeBtn = null;
	private GameObject itemOrigin = null;
	private GameObject scrollObj = null;
	private UIPanel uiScrollPanel = null;
	private UIGrid uiScrollGrid = null;
	private bool gridRepositionFinish = false;

	void UIPanelStatic( bool value ) {
	}

	/// <summary>
	/// Clears the flag before requesting the reposition, so the coroutine waits for this run's
	/// callback rather than an earlier one.
	/// </summary>
	private void UIReposition() {
		uiScrollGrid.sorted = true;
		gridRepositionFinish = false;
		uiScrollGrid.onReposition = OnRepositionGrid;
		uiScrollGrid.repositionNow = true;
		// リポジショニングの最後にコールバックされる.
		// その後UIPanelの有効化を行うとグリッドが全部表示される.
	}

	private void OnRepositionGrid() {
		gridRepositionFinish = true;
	}

	private void refreshUIPanelStatic() {
		StartCoroutine( RepositionCoroutine() );
	}

	private IEnumerator RepositionCoroutine() {
		// 無効化
		UIPanelStatic( false );
		// 1F待つ.
		yield return 0;
		// リポジショニング開始
		UIReposition();
		// 1F待つ.
		yield return 0;
		// Checks once per frame until OnRepositionGrid fires.
		while( !gridRepositionFinish ) {
			yield return 0;
		}
		// 1F待つ.
		yield return 0;
		// 有効化
		UIPanelStatic( true );
	}

	/**
	 * アウェイク関数.
	 * コントローラの初期化を行う.
	 */
	override protected void awakeControll() {
		uiPanel = GetComponent<UIPanel>();
		// Depth 100 here and 101 for the scroll panel keep the list drawn in front of the dialog.
		uiPanel.depth = 100;
		closeBtn = getWidgetContainer<UIButton>( "Button" );
		// The button's onClick calls CloseDialog by name.
		if( closeBtn ) {
			// 閉じるボタン
			LPDNGUI.AddEventTrigger( closeBtn.gameObject, this, "CloseDialog", "onClick" );
		}
		BoxCollider[] costCols = GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider col in costCols ){
			if( col.name == "fade" ) {
			}
		}
		// スクロールパネル.
		var scroll = findObject<Transform>( "win_scroll" );
		if( scroll ) {
			scrollObj = scroll.gameObject;
			uiScrollPanel = scrollObj.GetComponentInChildren<UIPanel>();
			uiScrollGrid = scrollObj.GetComponentInChildren<UIGrid>();
			// スクロールパネルをスキルダイアログより前に出す.
			uiScrollPanel.depth = 101;
			if( uiScrollGrid != null ) {
				// 表示するスキル説明項目.
				var item = uiScrollGrid.transform.GetChild( 0 );
				if( item != null ) {
					itemOrigin = item.gameObject;
				}
			}
		}
	}

	protected override void startControll() {
	}
	
	protected override void updateControll() {
	}

	protected override void destroyControll() {
	}

	// PUBLIC.
	// ダイアログを開く.
	public void OpenDialog() {
		NGUITools.SetActive( gameObject, true );
	}

	// ダイアログを閉じる.
	public void CloseDialog() {
		NGUITools.SetActive( gameObject, false );
	}

	public static SkillDialog CreateDialog( Transform parent, UnityEngine.Object prefabDialog ) {
		SkillDialog com = null;
		// Returns null when no prefab is given.
		if( prefabDialog ) {
			var obj = Instantiate( prefabDialog ) as GameObject;
			obj.name = "SkillDialog";
			SetParent( obj, parent );
			com = obj.AddComponent<SkillDialog>();
		}
		return( com );
	}
}
