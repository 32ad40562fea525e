/*
 * Shows a scrolling friend list as a generic screen whose rows are components of type T, cloned
 * from a hidden template row. The Attach_ handlers supply the prefabs for the sort dialog, the
 * unit detail and the card, and the IsReady properties report when each group has arrived.
 * Subclasses fill in SortList, SettingList and ResettingList. Sort stores the chosen type and then
 * calls SortList and SettingList in that order. After rows are added, a coroutine waits for the
 * NGUI grid to report its reposition before updating the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListBase<T> : UIControllBase where T: FriendItemBase {
	public enum FriendSortType {
		PlayTime,
		UnitLevel,
		UnitAttribute,
		UnitAttack,
		UnitHP,
	};

	/// <summary>
	/// Labels handed to the sort dialog as its button texts, in the same order as FriendSortType,
	/// so an index chosen in the dialog casts straight back to the enum in Sort.
	/// </summary>
	private static string[] SortButtonText = new string[5]{"最近プレイした順","ユニットのレベルが高い順","ユニットのタイプ別","ユニットのＡＴＫが高い順","ユニットのＨＰが高い順",};
	
	GameObject prefabSortDialog, prefabSortScroll, prefabSortButton;
	protected GameObject prefabDetail;
	protected GameObject prefabCardUp;
	protected GameObject prefabSkillWin;
	protected GameObject prefabCard;

	GameObject itemOrigin;
	GameObject btn_sort;
	
	/// <summary>
	/// True only once all three sort dialog prefabs are attached; a null or destroyed Unity object
	/// counts as false.
	/// </summary>
	protected bool IsReadyDialogPrefab {
		get { return (prefabSortDialog && prefabSortScroll && prefabSortButton); }
	}
	
	protected bool IsReadyDetailPrefab {
		get { return (prefabDetail && prefabCardUp ); }
	}
	
	protected bool IsReadyListPrefab {
		get { return ( prefabCard ); }
	}
	
	UIPanel listPanel;
	UIGrid listGrid;
	UIScrollView scrollview;
	UIScrollBar scrollbar;
	
	protected UILabel Label_num;
	
	/// <summary>
	/// Row components in creation order; CreateListItem only appends, so existing rows are reused
	/// across refreshes.
	/// </summary>
	protected List<T> items;
	FriendSortDialog sortDialog;
	protected FriendSortType nowSortType;
	
	/// <summary>
	/// Clones the detail and card-up prefabs as siblings of this list, links them, and hides this
	/// list, passing it to the detail through SetBackObject. Returns null when no detail prefab has
	/// been attached.
	/// </summary>
	public FriendUnitDetail CreateDetail( TrnMonster trnMonster ) {
		if ( prefabDetail ) {
			
			GameObject obj = GameObject.Instantiate( prefabDetail ) as GameObject;
			SetParent( obj, transform.parent );
			FriendUnitDetail detail = obj.AddComponent<FriendUnitDetail>();
			
			obj = GameObject.Instantiate( prefabCardUp ) as GameObject;
			SetParent( obj, transform.parent );
			CardUpWindow cardup = obj.AddComponent<CardUpWindow>();
			cardup.SetView(false);
			
			detail.SetCardUpWindow( cardup );
			
			
			// Pairs the record with its master data in the MonsterJoin form that the detail view
			// takes.
			MonsterJoin mj = new MonsterJoin() { trn = trnMonster, mst = trnMonster.mst };
			detail.SetMonsterJoin( mj );
			detail.SetViewLockButton(false);
			detail.SetBackObject( gameObject );
			
			NGUITools.SetActive( gameObject, false );
			
			return detail;
		}
		return null;
	}
	
	/// <summary>
	/// Creates the sort dialog on the first press and keeps it under this list for reuse; each
	/// press opens it with the current sort type preselected.
	/// </summary>
	void OnSortButton() {
		Debug.Log("OnSortButton");
		if ( sortDialog == null ) {
			Debug.Log("Create SortDialog 1");
			sortDialog = FriendSortDialog.CreateSortDialog( prefabSortDialog, prefabSortScroll, prefabSortButton, SortButtonText );
			
			Debug.Log("Create SortDialog 2");
			SetParent( sortDialog.gameObject, gameObject );
		}
		
		if ( sortDialog != null ) {
			
			Debug.Log("Open SortDialog 1");
			sortDialog.OpenDialog( gameObject, (int)nowSortType );
			Debug.Log("Open SortDialog 2");
		}
	}
	
	/// <summary>
	/// The int is cast directly, so 0 selects PlayTime and 4 selects UnitHP; the data must be
	/// sorted before SettingList fills the rows.
	/// </summary>
	void Sort(int sorttype) {
		nowSortType = (FriendSortType)sorttype;
		
		SortList();
		SettingList();
	}
	
	void UIPanelStatic ( bool value ) {
	}
	
	/// <summary>
	/// Clears the completion flag before requesting the reposition, so only the grid's callback
	/// ends the wait in RepositionCoroutine.
	/// </summary>
	void UIReposition() {
		listGrid.sorted = true;
		gridRepositionFinish = false;
		listGrid.onReposition = OnRepositionGrid;
		listGrid.repositionNow = true;
	}
	
	bool gridRepositionFinish = false;
	
	void OnRepositionGrid() {
		gridRepositionFinish = true;
	}
	
	void refreshUIPanelStatic() {
		StartCoroutine( RepositionCoroutine() );
	}

	/// <summary>
	/// Waits a frame around the request and polls each frame until the grid callback fires, then
	/// waits one more frame before updating the scroll view to the repositioned rows.
	/// </summary>
	IEnumerator RepositionCoroutine() {
		UIPanelStatic( false );
		yield return 0;
		UIReposition();
		yield return 0;
		while ( ! gridRepositionFinish ) yield return 0;
		yield return 0;
		UIPanelStatic( true );
		scrollview.UpdatePosition();
	}
	
	/// <summary>
	/// Each Attach_ handler stores the telegram's GameObject in one prefab field, which the IsReady
	/// properties test.
	/// </summary>
	protected void Attach_DetailPrefab(VALVORIASendMessageTelegram arg) {
		prefabDetail = arg.gameObject;
	}
	
	void Attach_CardUpPrefab(VALVORIASendMessageTelegram arg) {
		prefabCardUp = arg.gameObject;
	}
	
	protected void Attach_CardPrefab(VALVORIASendMessageTelegram arg) {
		prefabCard = arg.gameObject;	
	}
	
	protected void Attach_SortDialog(VALVORIASendMessageTelegram arg) {
		prefabSortDialog = arg.gameObject;
	}
	
	protected void Attach_SortScroll(VALVORIASendMessageTelegram arg) {
		prefabSortScroll = arg.gameObject;
	}
	

	protected void Attach_SortButton(VALVORIASendMessageTelegram arg) {
		prefabSortButton = arg.gameObject;
	}

	void Attach_SkillWinPrefab( VALVORIASendMessageTelegram arg ) {
		
		prefabSkillWin = arg.gameObject;
	}

	/// <summary>
	/// Adds rows up to num from the hidden template; with 3 rows and num 5, only item_0003 and
	/// item_0004 are made. The reposition starts even when no row is added.
	/// </summary>
	protected void CreateListItem(int num) {
		for ( int i=items.Count; i<num; i++ ) {
			GameObject obj = GameObject.Instantiate(itemOrigin) as GameObject;
			obj.name = string.Format("item_{0:0000}", i);
			
			SetParent( obj, listGrid.gameObject );
			NGUITools.SetActive( obj, true );
			T item = obj.AddComponent<T>();
			items.Add(item);
		}
		refreshUIPanelStatic();
	}
	
	protected void refreshUIPanel( int count ) {
		StartCoroutine( RepositionCoroutine() );
	}
	
	protected void ClearItemAll() {
		items.ForEach( ( obj ) => {
			Destroy(obj.gameObject);
		});
	}
	

	
	/// <summary>
	/// SortList reorders the data, SettingList pushes it into rows, and ResettingList rebuilds
	/// after removals; all are empty here.
	/// </summary>
	protected virtual void SortList() {}
	
	protected virtual void SettingList() {}
	
	protected virtual void ResettingList() {}
	
	/// <summary>
	/// Looks up each widget by name and leaves it null when it is missing. Deactivating the
	/// template keeps it out of view so only its clones show. items must exist before
	/// CreateListItem runs.
	/// </summary>
	protected override void awakeControll() 
	{
		items = new List<T>();
		
		Transform trans = getWidgetContainerTransform<UIButton>( "btn_sort" );
		if ( trans ) {
			btn_sort = trans.gameObject;
			AddEventTrigger( btn_sort, this, "OnSortButton" );
		}

		trans = getWidgetContainerTransform<UIButton>( "item_00" );
		if ( trans ) {
			itemOrigin = trans.gameObject;
			NGUITools.SetActive( itemOrigin, false );
		}
		
		Label_num = getWidget<UILabel>( "Label_num" );
	
		trans = findObject<Transform>( "scroll_view" );
		if ( trans ) {
			listPanel = trans.GetComponentInChildren<UIPanel>();
			listGrid = trans.GetComponentInChildren<UIGrid>();
			scrollview = trans.GetComponent<UIScrollView>();
		}
		
		trans = findObject<Transform>( "Scroll Bar" );
		if ( trans ) {
			scrollbar = trans.GetComponent<UIScrollBar>();
		}
		
		nowSortType = FriendSortType.PlayTime;
	}
	
	protected override void startControll() 
	{

	}
	
	protected override void updateControll() {
		
	}

	protected override void destroyControll()
	{
		
	}
}
