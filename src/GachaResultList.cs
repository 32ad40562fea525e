/*
 * Shows the results of a multiple draw: the two rarest cards as large rotatable cards and the rest
 * as small cards in a scrolling grid. Awake finds GachaResult, wires the back and home buttons and
 * attaches the three lottery button pages. It also keeps the hidden "card" child as the template
 * for small cards. CreateList sorts the results, fills the large cards and clones one small card
 * per remaining result. It then starts a coroutine that asks the grid to reposition, and
 * CreateListFinish turns true only when the grid reports that it is done. Clicks on any card go
 * straight to GachaResult by message name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultList : UIControllBase
{
	//-----------------------------------------------------------------------------
	private GachaResult					gachaResult;
	private GachaResultLotteryButtonCharge			page_charge;
	private GachaResultLotteryButtonNoCharge		page_no_charge;
	private GachaResultLotteryButtonEvent			page_event;
	private UICardControllBig				card_big_left;
	private UICardControllBig				card_big_right;
	/// <summary>
	/// Hidden template cloned by CreateCard; while it is null, CreateCard returns null and no small
	/// cards are made.
	/// </summary>
	private UnityEngine.Object				card_origin;
	/// <summary>
	/// Small cards made by CreateList and destroyed by ClearItemAll.
	/// </summary>
	private List<UICardControll>			cardArray = new List<UICardControll>();
	private UIScrollView					scroll_view;
	private UIGrid							offset_grid;
	/// <summary>
	/// Set by the grid's reposition callback and polled by RepositionCoroutine.
	/// </summary>
	private bool							gridRepositionFinish;
	private bool							createListFinish;
	public bool								CreateListFinish { get { return createListFinish; } }
	//-----------------------------------------------------------------------------
	public void CreateList(List<GachaResult.ResultData> resultList)
	{
		// Old small cards are destroyed first.
		ClearItemAll();
		// Sorts in place by descending rarity, so the caller's list is reordered too; List.Sort is
		// unstable, so results of equal rarity may come in any order.
		resultList.Sort( (x,y) => y.monsterJoin.mst.rare - x.monsterJoin.mst.rare );
		createListFinish = false;
		// The first loop always leaves num at 2. Indices 0 and 1 go to the left and right large
		// cards when those exist and never become small cards; both are read by index, so two
		// results are expected whenever the large cards exist.
		int num = 0;
		for( ; num < 2; num++ )
		{
			if( num == 0 && card_big_left != null )
			{
				APEvent_PlayerGuide.mUnitGuideResultFlag = true;
				card_big_left.monsterJoin	= resultList[num].monsterJoin;
				card_big_left.New			= resultList[num].newFlag;
			}
			if( num == 1 && card_big_right != null )
			{
				APEvent_PlayerGuide.mUnitGuideResultFlag = true;
				card_big_right.monsterJoin	= resultList[num].monsterJoin;
				card_big_right.New			= resultList[num].newFlag;
			}
		}
		// Example: ten results give two large cards and eight small cards named "2" through "9",
		// each parented under the grid.
		for( ; num < resultList.Count; num++ )
		{
			UICardControll uccc = CreateCard();
			if( uccc != null ) {
				SetParent( uccc.gameObject, offset_grid.gameObject );
				// Clones inherit the template's inactive state, so each one is activated here.
				NGUITools.SetActive( uccc.gameObject, true );
				uccc.monsterJoin = resultList[num].monsterJoin;
				uccc.name = num.ToString();
				uccc.New = resultList[num].newFlag;
				cardArray.Add( uccc );
			}
		}
		// Starts the reposition coroutine; CreateListFinish stays false until that coroutine's
		// grid callback fires.
		refreshUIPanelStatic();

	}
	//-----------------------------------------------------------------------------
	public void SetView( bool flag )
	{
		NGUITools.SetActive( this.gameObject, flag );
	}
	//-----------------------------------------------------------------------------
	public void SetLotteryButton( GachaTopMenu.PageData pageData )
	{
		// Makes the same layout choice as GachaResultDetail.SetLotteryButton, but every page is
		// used without a null test, so all three children must exist.
		string layoutType = string.Empty;
		if( pageData.onceGacha != null )
		{
			layoutType = pageData.onceGacha.layoutType;
		}
		else if( pageData.moreGacha != null )
		{
			layoutType = pageData.moreGacha.layoutType;
		}

		switch( layoutType )
		{
		case "nocharge":
			page_charge.SetView( false );
			page_no_charge.SetView( true );
			page_event.SetView( false );
			page_no_charge.SetParam( pageData );
			break;
		case "charge":
			page_charge.SetView( true );
			page_no_charge.SetView( false );
			page_event.SetView( false );
			page_charge.SetParam( pageData );
			break;
		case "event":
		default:
			page_charge.SetView( false );
			page_no_charge.SetView( false );
			page_event.SetView( true );
			page_event.SetParam( pageData );
			break;
		}
	}

	//-----------------------------------------------------------------------------
	public void ClearItemAll()
	{
		// Nothing is destroyed when the grid is missing or has no children.
		if (offset_grid == null || offset_grid.transform.childCount == 0)
		{
			return;
		}
		// Destroyed cards stay in cardArray; Unity reports them as null afterwards, and the null
		// test skips them on later calls.
		cardArray.ForEach( obj =>
		{
			if( obj != null )
			{
				UnityEngine.Object.Destroy( obj.gameObject );
			}
		});
	}
	//-----------------------------------------------------------------------------
	public void RemoveCharaModel()
 	{
		if( card_big_left != null )
		{
			card_big_left.RemoveCharaModel();
		}
		if( card_big_right != null )
		{
			card_big_right.RemoveCharaModel();
		}
	}
	//-----------------------------------------------------------------------------
	public void refreshUIPanelStatic()
	{
		StartCoroutine(RepositionCoroutine());
	}
	//-----------------------------------------------------------------------------
	public IEnumerator RepositionCoroutine()
	{
		// Steps run a frame apart: call UIPanelStatic(false), request a grid reposition, wait
		// until OnRepositionGrid sets the flag, wait one more frame, then call
		// UIPanelStatic(true).
		UIPanelStatic(false);
		yield return 0;
		UIReposition();
		yield return 0;
		while (!gridRepositionFinish)
		{
			yield return 0;
		}
		yield return 0;
		UIPanelStatic(true);
		yield break;
	}
	//-----------------------------------------------------------------------------
	private UICardControll CreateCard()
	{
		if( card_origin == null )
		{
			return null;
		}
		// The clone takes this panel's layer and a UICardControll whose click sends OnCardDetail
		// to GachaResult.
		var obj						= UnityEngine.Object.Instantiate( card_origin ) as GameObject;
		obj.layer 					= gameObject.layer;
		var uccc 					= obj.AddComponent<UICardControll>( );
		uccc.SetButtonMethod( gachaResult.gameObject, "OnCardDetail", "OnCardDetail" );
		// Every clone gets a UIDragScrollView that points at this list's scroll view, added when
		// the template lacks one, so dragging a card scrolls the grid.
		var dragview				= obj.GetComponent<UIDragScrollView>();
		if( dragview == null )
		{
			dragview = obj.AddComponent<UIDragScrollView>();
		}
		dragview.scrollView			= scroll_view;
		return uccc;
	}
	//-----------------------------------------------------------------------------
	private void UIPanelStatic(bool value)
	{
	}
	//-----------------------------------------------------------------------------
	private void UIReposition()
	{
		// The flag is cleared and the callback set before repositionNow, so the next
		// OnRepositionGrid call marks the end of this reposition.
		offset_grid.sorted = true;
		gridRepositionFinish = false;
		offset_grid.onReposition = new UIGrid.OnReposition(OnRepositionGrid);
		offset_grid.repositionNow = true;
	}

	private void OnRepositionGrid()
	{
		gridRepositionFinish = true;
		// Finishing the grid also marks the whole list as finished for CreateListFinish.
		createListFinish = true;
	}
	//-----------------------------------------------------------------------------
	private void OnOnceButton()
	{
		// Forwards to GachaResult by message name, like OnMoreTimesButton below.
		gachaResult.SendMessage( "OnButtonOnce" );
	}
	//-----------------------------------------------------------------------------
	private void OnMoreTimesButton()
	{
		gachaResult.SendMessage( "OnButtonMoreTimes" );
	}
	//-----------------------------------------------------------------------------
	public void UpdateButton()
	{
		// Only the no-charge page is refreshed, with null page data.
		if( page_no_charge ) { page_no_charge.UpdateButton( null ); }
	}
	//-----------------------------------------------------------------------------
	protected override void awakeControll( )
	{
		// The back button is wired straight to GachaResult's OnListBack, so this class has no back
		// handler of its own.
		gachaResult	= 	FindObjectOfType(typeof( GachaResult ) ) as GachaResult;
		var btn_back	=	this.getWidgetContainer<UIButton>( "btn_back" );
		if( btn_back ) {
			AddEventTrigger( btn_back.gameObject, gachaResult, "OnListBack", "onClick" );
		}
		var btn_home				= this.getWidgetContainer<UIButton>( "btn_home" );
		if (btn_home != null) {
			var lobby_script							= btn_home.gameObject.AddComponent<APEvent_Lobby>( );
			AddEventTrigger( btn_home.gameObject, lobby_script, "OnSelect_Home", "onClick" );
		}
		var transObj				= this.findTransform( "page_charge" );
		if( transObj ) {
			page_charge				= transObj.gameObject.AddComponent<GachaResultLotteryButtonCharge>();
			page_charge.SetView( false );
		}
		transObj				= this.findTransform( "page_no_charge" );
		if( transObj ) {
			page_no_charge		= transObj.gameObject.AddComponent<GachaResultLotteryButtonNoCharge>();
			page_no_charge.SetView( false );
		}
		transObj				= this.findTransform( "page_event" );
		if( transObj ) {
			page_event			= transObj.gameObject.AddComponent<GachaResultLotteryButtonEvent>();
			page_event.SetView( false );
		}
		scroll_view				= this.gameObject.GetComponentInChildren<UIScrollView>();
		offset_grid				= this.gameObject.GetComponentInChildren<UIGrid>( );
		// The card template is hidden so that only its clones appear in the grid.
		var card				= this.findMonoBehaviour<UIButton>( "card" );
		if( card != null ) {
			card_origin			= card.gameObject;
			NGUITools.SetActive( card.gameObject, false );
		}
		transObj				= this.findTransform( "card_big_left" );
		if( transObj ) {
			// Each large card is the "card_big" child of its side object, while the swipe rotation
			// goes on the side object itself; clicks send OnCardBigDetail to GachaResult.
			Transform tcard		= transObj.Find( "card_big" );
			if( tcard ) {
				card_big_left		= tcard.gameObject.AddComponent<UICardControllBig>( );
				card_big_left.SetButtonMethod( gachaResult.gameObject, "OnCardBigDetail", "OnCardBigDetail" );

				if( card_big_left != null )
				{
					ECC_SwipeRotation rotation = transObj.gameObject.GetComponent<ECC_SwipeRotation>();
					if( rotation == null )
					{
						rotation = transObj.gameObject.AddComponent<ECC_SwipeRotation>();
					}
					rotation.speed = -1;
					rotation.target_name = "Y_null";
				}
			}
		}
		// The right side is set up the same way as the left.
		transObj				= this.findTransform( "card_big_right" );
		if( transObj ) {
			Transform tcard		= transObj.Find( "card_big" );
			if( tcard ) {
				card_big_right		= tcard.gameObject.AddComponent<UICardControllBig>( );
				card_big_right.SetButtonMethod( gachaResult.gameObject, "OnCardBigDetail", "OnCardBigDetail" );

				if( card_big_right != null )
				{
					ECC_SwipeRotation rotation = transObj.gameObject.GetComponent<ECC_SwipeRotation>();
					if( rotation == null )
					{
						rotation = transObj.gameObject.AddComponent<ECC_SwipeRotation>();
					}
					rotation.speed = -1;
					rotation.target_name = "Y_null";
				}

			}
		}
	}
	//-----------------------------------------------------------------------------
	protected override void startControll( )
	{
	}
	//-----------------------------------------------------------------------------
	protected override void updateControll( )
	{
	}
	//-----------------------------------------------------------------------------
	protected override void destroyControll( )
	{
	}
	//-----------------------------------------------------------------------------
	void OnEnable()
	{
		// On every enable, each large card that holds a character model passes that model to its
		// monster's SetDetailPause.
		if( card_big_left && card_big_left.CharaModel ) {
			card_big_left.monsterJoin.mst.SetDetailPause( card_big_left.CharaModel );
		}
		if( card_big_right && card_big_right.CharaModel ) {
			card_big_right.monsterJoin.mst.SetDetailPause( card_big_right.CharaModel );
		}
	}
}
