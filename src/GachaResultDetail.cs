/*
 * Shows one drawn card in detail on the gacha result screen, along with the lottery buttons for
 * drawing again. On awake it finds the scene's GachaResult and registers itself there. It then
 * attaches the card info panel, the large card with swipe rotation and three lottery button pages
 * to named children, with every page hidden. SetMonsterJoin fills the card views, and
 * SetLotteryButton shows the one page that matches the gacha's layout type. Back and draw clicks
 * go to GachaResult by message name; tapping the large card hands its model to the CardUpWindow
 * given through SetCardUpWindow, and OnBackCardUp takes it back.
 */
using UnityEngine;

public class GachaResultDetail :IMultiInfoPanel
{
	//-----------------------------------------------------------------------------
	private GachaResult					gachaResult;
	private CardUpWindow				cardUpWindow;
	private UIButton					btn_back;
	private UIButton									btn_home;
	private GachaResultLotteryButtonCharge				page_charge;
	private GachaResultLotteryButtonNoCharge			page_no_charge;
	private GachaResultLotteryButtonEvent				page_event;
	private GameObject									backbuttonTarget;
	private string										backbuttonMethod;
	private NormalCardInfomation				cardInfomation;
	private UICardControllBig				card_big;

	private MonsterJoin							_monsterJoin;

	//-----------------------------------------------------------------------------
	protected MstDefines mstDefines {
		// Fetched anew on each read rather than cached in a field.
		get { return MstDefinesGetter.GetCommon(); }
	}
	//-----------------------------------------------------------------------------
	public void SetView( bool flag )
	{
		NGUITools.SetActive( this.gameObject, flag );
	}
	//-----------------------------------------------------------------------------
	public void SetMonsterJoin( MonsterJoin mj,bool new_flag )
	{
		_monsterJoin = mj;
		// Either view stays null when its child was not found in awake, so each is filled only if
		// it exists.
		if( cardInfomation != null )
		{
			cardInfomation.SetMonsterJoin( _monsterJoin );
		}
		if( card_big != null )
		{
			// The player-guide flag is raised before the card is assigned, as
			// GachaResultList.CreateList also does for its large cards.
			APEvent_PlayerGuide.mUnitGuideResultFlag = true;
			card_big.monsterJoin	= _monsterJoin;
			card_big.New			= new_flag;
		}
	}
	//-----------------------------------------------------------------------------
	public void SetCardUpWindow( CardUpWindow window )
	{
		cardUpWindow = window;
	}
	//-----------------------------------------------------------------------------
	public string GetLayoutType( GachaTopMenu.PageData pageData )
	{
		// The once gacha's layout wins when both exist; with neither, the empty string makes
		// SetLotteryButton fall to its default case.
		string layoutType = string.Empty;
		if( pageData.onceGacha != null )
		{
			layoutType = pageData.onceGacha.layoutType;
		}
		else if( pageData.moreGacha != null )
		{
			layoutType = pageData.moreGacha.layoutType;
		}
		return layoutType;
	}
	//-----------------------------------------------------------------------------
	public int GetGachaId( GachaTopMenu.PageData pageData )
	{
		// Uses the same precedence as GetLayoutType; -1 means the page has neither a once gacha
		// nor a more gacha.
		if( pageData.onceGacha != null )
		{
			return pageData.onceGacha.gachaId;
		}
		else if( pageData.moreGacha != null )
		{
			return pageData.moreGacha.gachaId;
		}
		return -1;
	}
	//-----------------------------------------------------------------------------
	public void SetLotteryButton( GachaTopMenu.PageData pageData )
	{
		// Exactly one page ends up visible. Example: a page with only a more gacha whose
		// layoutType is "charge" shows page_charge, while "event", an empty type or any unknown
		// value shows page_event.
		string layoutType = GetLayoutType( pageData );

		switch( layoutType )
		{
		case "nocharge":
			// Each page is tested with Unity's bool conversion because awake leaves it null when
			// its child is missing; visibility is set before SetParam fills the shown page.
			if( page_charge ) { page_charge.SetView( false ); }
			if( page_no_charge ) { page_no_charge.SetView( true ); }
			if( page_event ) { page_event.SetView( false ); }
			if( page_no_charge ) { page_no_charge.SetParam( pageData ); }
			break;
		case "charge":
			if( page_charge ) { page_charge.SetView( true ); }
			if( page_no_charge ) { page_no_charge.SetView( false ); }
			if( page_event ) { page_event.SetView( false ); }
			if( page_charge ) { page_charge.SetParam( pageData ); }
			break;
		case "event":
		default:
			if( page_charge ) { page_charge.SetView( false ); }
			if( page_no_charge ) { page_no_charge.SetView( false ); }
			if( page_event ) { page_event.SetView( true ); }
			if( page_event ) { page_event.SetParam( pageData ); }
			break;
		}
	}

	//-----------------------------------------------------------------------------
	public void RemoveCharaModel()
	{
		if( card_big != null )
		{
			card_big.RemoveCharaModel();
		}
	}
	//-----------------------------------------------------------------------------
	public void UpdateButton()
	{
		// Only the no-charge and event pages are refreshed, each with null page data; the charge
		// page is not refreshed here.
		if( page_no_charge ) { page_no_charge.UpdateButton( null ); }
		if( page_event ) { page_event.UpdateButton( null ); }
	}
	//-----------------------------------------------------------------------------
	private void OnBackButton()
	{
		// SendMessage calls the named method on GachaResult's game object, so these strings must
		// match the receiver's method names.
		gachaResult.SendMessage( "OnDetailBack" );
	}
	//-----------------------------------------------------------------------------
	private void OnOnceButton()
	{
		gachaResult.SendMessage( "OnButtonOnce" );
	}
	//-----------------------------------------------------------------------------
	private void OnMoreTimesButton()
	{
		gachaResult.SendMessage( "OnButtonMoreTimes" );
	}
	//-----------------------------------------------------------------------------
	private void OnCardButton( UICardControllBig uccbig )
	{
		// Opens the enlarged view only when a window was set and the large card has a character
		// model to hand over.
		if( cardUpWindow != null && card_big != null && card_big.CharaModel != null )
		{
			cardUpWindow.SetView( true );
			// OnBackCardUp, the receiver registered here, reverses these steps.
			cardUpWindow.SetBackReceiver( this.gameObject, "OnBackCardUp" );
			// The model and effect move to the window, and the detail panel stays hidden while the
			// window is shown.
			cardUpWindow.SetModelAndEffect( card_big.CharaModel, card_big.EffectModel );
			SetView( false );
		}
	}
	//-----------------------------------------------------------------------------
	private void OnBackCardUp( CardUpWindow window )
	{
		if( cardUpWindow != null && card_big != null )
		{
			SetView( true );
			// Takes back the model and effect that OnCardButton handed to the window, then hides
			// the window and refreshes the lottery buttons.
			card_big.SetModelAndEffect( cardUpWindow.CharaModel, cardUpWindow.EffectModel );
			cardUpWindow.SetView( false );
			UpdateButton();
		}
	}
	//-----------------------------------------------------------------------------
	protected override void awakeControll( )
	{
		// A GachaResult must exist in the scene, because it is dereferenced at once to register
		// this panel as its detail view.
		gachaResult = FindObjectOfType( typeof( GachaResult ) ) as GachaResult;
		gachaResult.SetGachaResultDetail( this );
		btn_back		= this.getWidgetContainer<UIButton>( "btn_back" );
		btn_home					= this.getWidgetContainer<UIButton>( "btn_home" );
		if( btn_back != null ) {
			// The back click goes to OnBackButton, which forwards OnDetailBack to GachaResult.
			AddEventTrigger( btn_back.gameObject, this, "OnBackButton", "onClick" );
		}
		if (btn_home != null) {
			// The home button gets its own APEvent_Lobby component to receive the click.
			var lobby_script							= btn_home.gameObject.AddComponent<APEvent_Lobby>( );
			AddEventTrigger( btn_home.gameObject, lobby_script, "OnSelect_Home", "onClick" );
		}
		var card_information 	= this.findTransform( "card_information" );
		if( card_information ) {
			cardInfomation					= card_information.gameObject.AddComponent<NormalCardInfomation>();
			cardInfomation.SetViewMode(NormalCardDetail.ViewMode.Library);
		}
		var transObj			= this.findTransform( "card_big" );
		if( transObj ) {
			card_big = transObj.gameObject.AddComponent<UICardControllBig>( );
			// Clicks on the large card call OnCardButton on this object.
			card_big.SetButtonMethod( this.gameObject, "OnCardButton", string.Empty );

			if( card_big != null )
			{
				// A rotation component already on the object is reused rather than duplicated.
				ECC_SwipeRotation rotation = transObj.gameObject.GetComponent<ECC_SwipeRotation>();
				if( rotation == null )
				{
					rotation = transObj.gameObject.AddComponent<ECC_SwipeRotation>();
				}
				rotation.speed = -1;
				rotation.target_name = "Y_null";
			}
		}
		// Pages start hidden until SetLotteryButton shows one.
		transObj				= this.findTransform( "page_charge" );
		if( transObj ) {
			page_charge			= transObj.gameObject.AddComponent<GachaResultLotteryButtonCharge>();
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
}
