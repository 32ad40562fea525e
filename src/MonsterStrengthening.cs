/// <summary>
/// どろっぷわーるど
/// ごくあく育成面クラス
/// ファイル名 : MonsterStrengthening.cs
/// 機能説明   : ごくあく育成面管理
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs the strengthening screen for monsters and for equipment: it builds every child view,
/// switches which of them are visible, and sends combine requests to the server. updateControll is
/// a per-frame state machine held in step. In WaitPrefabLoad it waits for the prefabs and the lobby
/// state's startMenu flag. In ListInit it calls InitList once per frame until every view exists,
/// and then it stays in Running. A combine request is accepted only in Running; its callbacks move
/// step to a wait for reloaded user data, and the execution screen is then shown again with the
/// result. SetViewMode rebinds the back-button targets for each mode, so a detail view returns to
/// whichever screen opened it.
/// </summary>
public class MonsterStrengthening : MonsterMenuRoot
{
	/// <summary>
	/// Names the screen that SetViewMode shows. The stored value also decides what ListChange,
	/// OnBackButton, OpenSortDialog and OpenFilterDialog do.
	/// </summary>
	public enum ViewMode
	{
		CardList   = 0,
		MaterialList,
		EquipList, //装備品一覧
		MaterialEquipList,//素材となる装備品一覧
		StrengtheningExequte,
		StrengtheningExequte2,
		StrengtheningEquipExequte,
		StrengtheningEquipExequte2,
		StrengtheningDrama,
		StrengtheningResult,
		NormalCardDetail,
		TraningCardDetail
	}

	/// <summary>
	/// Phase of updateControll. The two WaitCombine values have no case in updateControll, so
	/// nothing happens each frame until a loader callback moves step on to a WaitGet value or back
	/// to Running.
	/// </summary>
	public enum StrengtheningStep
	{
		WaitPrefabLoad,
		ListInit,
		WaitCombineInventory,
		WaitGetInventoryList,
		WaitCombineEquipment,
		WaitGetEquipmentList,
		Running,
	}

	/// <summary>
	/// Each value is one frame of InitList, and the order matters because later steps use objects
	/// built earlier. ListMenu needs both lists, UnitList and EquipList need the material menu,
	/// Detail needs both lists, and the dialogs read text from the lists.
	/// </summary>
	public enum ListInitStep
	{
		Start = 0,
		EquipListBase,
		ListMenu,
		UnitList,
		EquipList,
		Execution,
		Result,
		Detail,
		Dialog,
		EquipDialog,
		End,
	}

	/// <summary>
	/// The mode most recently passed to SetViewMode. It is stored before any view changes.
	/// </summary>
	[SerializeField]
	private ViewMode _viewmode;

	[SerializeField]
	public static readonly int material_max = 10;
	[SerializeField]
	private string[] _list_title;

	[SerializeField]
	private StrengtheningStep step;
	[SerializeField]
	private ListInitStep listInitStep;
	/// <summary>
	/// Loader component for the pending monster combine. Each new request destroys it and replaces
	/// it.
	/// </summary>
	[SerializeField]
	private LoadJsons_CombineInventory ljCombineInventory;
	/// <summary>
	/// Set false by each request of either kind and set true only by the monster error callback.
	/// </summary>
	[SerializeField]
	private bool isCombineInventoryError;
	/// <summary>
	/// Last successful monster combine result. GoToResult and the WaitGetInventoryList step read
	/// it.
	/// </summary>
	[SerializeField]
	private CombineInventoryResult resultCombineInventory;
	[SerializeField]
	private LoadJsons_CombineEquipment ljCombineEquipment;
	[SerializeField]
	private CombineEquipmentResult resultCombineEquipment;
	[SerializeField]
	private MonsterStrengtheningExecution strengtheningExecution;
	[SerializeField]
	private MonsterStrengtheningList strengtheningList;
	[SerializeField]
	private MonsterStrengtheningListTopMenu strengtheningListTopMenu;
	[SerializeField]
	private MonsterStrengtheningMaterialListTopMenu strengtheningMaterialListTopMenu;
	[SerializeField]
	private MonsterStrengtheningResult strengtheningResult;
	[SerializeField]
	private TrnMonsterSortDialog sortDialog;
	[SerializeField]
	private TrnMonsterFilterDialog filterDialog;
	[SerializeField]
	private EquipStrengtheningExecution strengtheningEquipExecution;
	[SerializeField]
	private EquipStrengtheningList strengtheningEquipList;
	[SerializeField]
	private EquipSortDialog equipSortDialog;
	[SerializeField]
	private EquipFilterDialog equipFilterDialog;

	/// <summary>
	/// Filled by the Attach message handlers below and instantiated by InitList.
	/// </summary>
	private Object prefabMaterialListButton;
	private Object prefabStrengtheningExecution;
	private Object prefabEquipStrengtheningExecution;
	private Object prefabStrengtheningResult;
	private Object prefabTraningEffect;

	/// <summary>
	/// Material ids of the most recent request, shared by the monster and equipment paths. The
	/// result callbacks use only its Length: a request with 3 materials leads to RemoveItemBase(3).
	/// </summary>
	private int[] request_inventory_ids;

	/// <summary>
	/// When true, the material list modes reset the list and disable its reset and OK buttons. The
	/// _3 navigation methods set it false for exactly one SetViewMode call, and that call sets it
	/// back to true.
	/// </summary>
	[SerializeField]
	private bool resetListFlag = true;
	[SerializeField]
	private bool resetEquipListFlag = true;

	/// <summary>
	/// Each readiness property relies on Unity's Object-to-bool conversion, which is false for an
	/// unassigned or destroyed object.
	/// </summary>
	protected bool IsReadySortDialogPrefab
	{
		get
		{
			return (prefabDialogWindow && prefabSortScroll && prefabSortButton);
		}
	}

	protected bool IsReadyFilterDialogPrefab
	{
		get
		{
			return (prefabDialogWindow && prefabFilterScroll && prefabFilterToggle);
		}
	}

	protected bool IsReadyDetailPrefab
	{
		get
		{
			return (prefabNormalCardDetail && prefabCardUp && prefabEquipDetail && prefabTraningCardDetail);
		}
	}

	protected bool IsReadyResultPrefab
	{
		get
		{
			return (prefabStrengtheningResult);
		}
	}

	protected bool IsReadyExecutionPregab
	{
		get
		{
			return (prefabStrengtheningExecution && prefabEquipStrengtheningExecution && prefabTraningEffect);
		}
	}

	/// <summary>
	/// The cast lets the menu component pass the same Unity null test as the prefab objects.
	/// </summary>
	protected bool IsReadyListPrefab
	{
		get
		{
			return (prefabListView && prefabCard && prefabCardSelect && (Object)strengtheningListTopMenu);
		}
	}


	/// <summary>
	/// ごく悪リストトップメニューを設定します。
	/// </summary>
	/// <param name='menu'>
	/// ごく悪リストトップメニュー
	/// </param>
	public void SetStrengtheningListTopMenu( MonsterStrengtheningListTopMenu menu )
	{
		// Keeps the menu for SetViewMode and wires its sort and filter buttons to OpenSortDialog
		// and OpenFilterDialog, which choose the monster or equipment dialog from _viewmode.
		strengtheningListTopMenu = menu;
		strengtheningListTopMenu.SetBackButtonMethod( gameObject, "OnBackButton" );
		if( strengtheningListTopMenu != null )
		{
			strengtheningListTopMenu.SetSortAndFilterDialogMethod( OpenSortDialog, OpenFilterDialog );
		}
	}
	/// <summary>
	/// ごく悪にする素体モンスターを選びます。
	/// </summary>
	/// <param name='mj'>
	/// 演算モンスター ( Monster Join )
	/// </param>
	public void SelectBaseUnit( MonsterJoin mj )
	{

		// The base data is set first, then the execution view is shown, and the material selection
		// is rebuilt against strengtheningList afterwards. GoToMaterialList_2 makes the same
		// re-selection call but passes true.
		strengtheningExecution.SetBaseUnitData( mj );
		SetViewMode( ViewMode.StrengtheningExequte );

		if( strengtheningExecution != null )
		{
			strengtheningExecution.ReSelectMaterialUnit( strengtheningList ,false);
		}
	}
	/// <summary>
	/// ごく悪にする素材モンスターを選びます。
	/// </summary>
	/// <param name='mjs'>
	/// 演算モンスター ( Monster Join ) 複数
	/// </param>
	public void SelectMaterialUnit( MonsterJoin[] mjs )
	{
		// StrengtheningExequte2 differs from StrengtheningExequte only in the detail views' back
		// target, GoToStrengtheningExequte2, so a detail view opened from here returns to this
		// state.
		strengtheningExecution.SetMaterialUnitData( mjs );
		SetViewMode( ViewMode.StrengtheningExequte2 );

	}
	/// <summary>
	/// Forwards the material card widgets to the monster execution view. The equipment method after
	/// this one does the same for the equipment view.
	/// </summary>
	public void SetMaterialUnitCardInfo( UICardControll[] list )
	{
		strengtheningExecution.SetMaterialUnitCardInfo( list );
	}

	public void SetMaterialEquipCardInfo( UIEquipFrame[] list ) 
	{
		strengtheningEquipExecution.SetMaterialEquipCardInfo( list );
	}

	/// <summary>
	/// ごく悪にするモンスター。
	/// </summary>
	/// <param name='base_id'>
	/// 素体モンスターのID。
	/// </param>
	/// <param name='material_ids'>
	/// 素材モンスターのID。
	/// </param>
	public void ReqCombineInventory( int base_id, int[] material_ids )
	{
		// Outside Running, which covers initialisation and pending requests of either kind, the
		// call is silently ignored.
		if( step != StrengtheningStep.Running ) { return; }

		if( ljCombineInventory != null )
		{
			// The previous loader is removed, so each request runs on a component of its own.
			Destroy( ljCombineInventory );
		}

		// Kept so the result callback knows how many list items to remove. A null array would fail
		// at AddRange and again at Length.
		request_inventory_ids = material_ids;

		ljCombineInventory = gameObject.AddComponent<LoadJsons_CombineInventory>();
		ljCombineInventory.onFinish = OnCombineInventoryResult;
		ljCombineInventory.onError = OnCombineInventoryError;
		ljCombineInventory.base_id = base_id;
		// The id list on the component is cleared and refilled, so it holds exactly this request's
		// materials.
		ljCombineInventory.material_ids.Clear();
		ljCombineInventory.material_ids.AddRange( material_ids );

		isCombineInventoryError = false;

		// Setting this step blocks further requests and list switching until updateControll sees
		// the reloaded user data and returns to Running, or the request fails.
		step = StrengtheningStep.WaitCombineInventory;
	}

	/// <summary>
	/// ごく悪にする素体装備品番号を選びます。
	/// </summary>
	/// <param name='ej'>
	/// 演算装備品インスタンス(装備品の生成、コピー、比較などのメソッドが入った定義クラス）
	/// </param>
	public void SelectBaseEquip( EquipJoin ej )
	{
		strengtheningEquipExecution.SetBaseEquipData ( ej );
		SetViewMode( ViewMode.StrengtheningEquipExequte );
		if( strengtheningEquipExecution != null )
		{
			strengtheningEquipExecution.ReSelectMaterialEquip( strengtheningEquipList );
		}
	}

	/// <summary>
	/// ごく悪にする素材番号を選びます。
	/// </summary>
	/// <param name='ejs'>
	/// 演算装備品インスタンス(装備品の生成、コピー、比較などのメソッドが入った定義クラス) ※複数
	/// </param>
	public void SelectMaterialEquip( EquipJoin[] ejs )
	{
		strengtheningEquipExecution.SetMaterialEquipData( ejs );
		SetViewMode( ViewMode.StrengtheningEquipExequte2 );
	}

	/// <summary>
	/// Follows the same sequence as ReqCombineInventory and shares its guard and
	/// request_inventory_ids, so only one request of either kind can be pending at once.
	/// </summary>
	public void ReqCombineEquipment( int base_id, int[] material_ids )
	{
		if( step != StrengtheningStep.Running ){ return; }

		if( ljCombineEquipment != null )
		{
			Destroy( ljCombineEquipment );
		}

		request_inventory_ids = material_ids;

		ljCombineEquipment = gameObject.AddComponent<LoadJsons_CombineEquipment>();
		ljCombineEquipment.onFinish = OnCombineEquipmentResult;
		ljCombineEquipment.onError = OnCombineEquipmentError;
		ljCombineEquipment.base_id = base_id;
		ljCombineEquipment.material_ids.Clear();
		ljCombineEquipment.material_ids.AddRange( material_ids );

		// Clears the same flag as the monster path. The equipment error callback never sets it.
		isCombineInventoryError = false;

		// Like the monster path, this step holds the screen until WaitGetEquipmentList completes
		// or the request fails.
		step = StrengtheningStep.WaitCombineEquipment;
	}

	/// <summary>
	/// Switches between the base monster list and the base equipment list only. In any other mode,
	/// or when step is not Running, nothing happens.
	/// </summary>
	public void ListChange()
	{
		if( step != StrengtheningStep.Running ){ return; }

		switch( _viewmode )
		{
		case ViewMode.CardList:
			SetViewMode( ViewMode.EquipList );
			if( strengtheningEquipList != null ) 
			{
				// Example: from CardList the equipment list is made visible first and then rebuilt
				// with equipment frames. From EquipList the monster list is rebuilt with card
				// prefabs instead.
				strengtheningEquipList.RestUpdateList( prefabEquipFrame );
			}
			break;
		case ViewMode.EquipList:
			SetViewMode( ViewMode.CardList );
			if( strengtheningList != null ) 
			{
				strengtheningList.RestUpdateList( prefabCard );
			}
			break;
		}
	}

	/// <summary>
	/// The Attach message handlers each store the telegram's GameObject as a prefab. The readiness
	/// properties and InitList read these fields.
	/// </summary>
	void Attach_MaterialListButtonPrefab( VALVORIASendMessageTelegram arg )
	{
		prefabMaterialListButton = arg.gameObject;
	}

	void Attatch_StrengtheningExecutionPrefab( VALVORIASendMessageTelegram arg )
	{
		prefabStrengtheningExecution = arg.gameObject;
	}

	void Attatch_EquipStrengtheningExecutionPrefab( VALVORIASendMessageTelegram arg )
	{
		prefabEquipStrengtheningExecution = arg.gameObject;
	}
	void Attatch_StrengtheningResultPrefab( VALVORIASendMessageTelegram arg )
	{
		prefabStrengtheningResult = arg.gameObject;
	}

	void Attatch_TraningEffectPrefab( VALVORIASendMessageTelegram arg )
	{
		prefabTraningEffect = arg.gameObject;
	}

	/// <summary>
	/// Runs one case per call and then advances listInitStep. The End case returns true before that
	/// increment, so the step stays at End. From Start there are ten build frames and the eleventh
	/// call returns true.
	/// </summary>
	bool InitList()
	{
		GameObject work_go;

		switch( listInitStep )
		{
		case ListInitStep.Start:
			// The header and footer are hidden as soon as the screen starts building.
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );

			// Both list views come from the same prefabListView and get different components. They
			// are parented to this object's parent, so they sit beside this menu rather than under
			// it.
			work_go = Instantiate( prefabListView ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform.parent );

			strengtheningList = work_go.AddComponent<MonsterStrengtheningList>();
			break;

		case ListInitStep.EquipListBase:
			work_go = Instantiate( prefabListView ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform.parent );

			strengtheningEquipList = work_go.AddComponent<EquipStrengtheningList>();
			break;

		case ListInitStep.ListMenu:
			// The material menu receives both list objects, so it must come after Start and
			// EquipListBase. Its sort and filter buttons use the same openers as the top menu.
			work_go = Instantiate( prefabMaterialListButton ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );

			strengtheningMaterialListTopMenu = work_go.AddComponent<MonsterStrengtheningMaterialListTopMenu>();

			strengtheningMaterialListTopMenu.SetReceiver( this, strengtheningList, strengtheningEquipList );
			strengtheningMaterialListTopMenu.SetSortAndFilterDialogMethod( OpenSortDialog, OpenFilterDialog );
			strengtheningMaterialListTopMenu.SetView( false );
			break;

		case ListInitStep.UnitList:
			// Must run after ListMenu because SetReceiver takes the material menu built in that
			// step.
			strengtheningList.CreateList( prefabCard, false );
			strengtheningList.CreateSelectMark( prefabCardSelect );
			strengtheningList.SetReceiver( this , strengtheningMaterialListTopMenu);
			break;

		case ListInitStep.EquipList:
			strengtheningEquipList.CreateList( prefabEquipFrame, false );
			strengtheningEquipList.CreateSelectMark( prefabCardSelect );
			strengtheningEquipList.SetReceiver( this, strengtheningMaterialListTopMenu);
			break;

		case ListInitStep.Execution:

			work_go = Instantiate( prefabStrengtheningExecution ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );

			//モンスター強化
			strengtheningExecution = work_go.AddComponent<MonsterStrengtheningExecution>();
			// Created hidden, with GoToCardList as its first back target. Each execution mode in
			// SetViewMode replaces that target with GoToCardList_SelectReset.
			strengtheningExecution.SetView( false );
			strengtheningExecution.SetReceiver( this );
			strengtheningExecution.SetBackButtonMethod( gameObject, "GoToCardList" );
			strengtheningExecution.GetAnimator( prefabTraningEffect );

			//ごく悪ボタン( 自動選択に表現が変わります )
			Transform btn = work_go.transform.Find( "chara_status_material/btn_auto" );
			if( btn )
			{
				LPDNGUI.AddEventTrigger( btn.gameObject, strengtheningExecution, "AutoChoiceMaterial", "onClick" );
			}

			//装備品強化
			work_go = Instantiate( prefabEquipStrengtheningExecution ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			strengtheningEquipExecution = work_go.AddComponent<EquipStrengtheningExecution>();
			//強化画面を非表示
			strengtheningEquipExecution.SetView( false );
			strengtheningEquipExecution.SetReceiver( this );
			//戻るボタン	素材選択かbaseの強化の一覧の戻る
			strengtheningEquipExecution.SetBackButtonMethod( gameObject, "GoToEquipList" );
			//強化エフェクト
			strengtheningEquipExecution.GetAnimator( prefabTraningEffect );

			//ごく悪ボタン( 自動選択に表現が変わります )
			Transform btn2 = work_go.transform.Find( "chara_status_material/btn_auto" );
			if( btn2 )
			{
				LPDNGUI.AddEventTrigger( btn2.gameObject, strengtheningEquipExecution, "AutoChoiceMaterial", "onClick" );
			}
			break;

		case ListInitStep.Result:

			//結果暗転文字表示
			work_go = Instantiate( prefabStrengtheningResult ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			// Created hidden. Only the StrengtheningResult mode shows it.
			strengtheningResult = work_go.AddComponent<MonsterStrengtheningResult>();
			strengtheningResult.SetView( false );
			strengtheningResult.SetReceiver( this );
			break;

		case ListInitStep.Detail:

			//詳細
			work_go = Instantiate( prefabNormalCardDetail ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			// Both card detail views register strengtheningList and start with GoToCardList as
			// their back target. SetViewMode later changes that target to match where they are
			// opened from.
			normalCardDetail = work_go.AddComponent<NormalCardDetail>();
			normalCardDetail.SetView( false );
			normalCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
			normalCardDetail.RegisterList( strengtheningList );

			//育成詳細
			work_go = Instantiate( prefabTraningCardDetail ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			traningCardDetail = work_go.AddComponent<TraningCardDetail>();
			traningCardDetail.SetView( false );
			traningCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
			traningCardDetail.RegisterList( strengtheningList );

			//進化後ステータス
			work_go = Instantiate( prefabCardUp ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			cardUpWindow = work_go.AddComponent<CardUpWindow>();
			cardUpWindow.SetView( false );
			// The card-up window is handed to the normal detail view, so it has to be created
			// after that view.
			normalCardDetail.SetCardUpWindow( cardUpWindow );



			//装備品詳細
			work_go = Instantiate( prefabEquipDetail ) as GameObject;
			UIControllBase.SetParent( work_go, this.transform );
			// The equipment detail gets no back target here or in SetViewMode. It is tied to the
			// equipment list only.
			equipDetail = work_go.AddComponent<EquipDetail>();
			equipDetail.SetView( false );
			equipDetail.RegisterList( strengtheningEquipList );
			break;

		case ListInitStep.Dialog:
			//ダイアログ
			sortDialog = TrnMonsterSortDialog.CreateDialog( prefabDialogWindow, prefabSortScroll, prefabSortButton, strengtheningList.SortButtonText );
			filterDialog = TrnMonsterFilterDialog.CreateDialog( prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, strengtheningList.FilterToggleText, strengtheningList.FilterToggleKey );

			UIControllBase.SetParent( sortDialog.gameObject, this.transform );
			UIControllBase.SetParent( filterDialog.gameObject, this.transform );
			break;

		case ListInitStep.EquipDialog:
			//ダイアログ
			equipSortDialog = EquipSortDialog.CreateDialog( 
				prefabDialogWindow, prefabSortScroll, prefabSortButton, 
				strengtheningEquipList.SortButtonText);
			equipFilterDialog = EquipFilterDialog.CreateDialog( 
				prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, 
				strengtheningEquipList.FilterToggleText, strengtheningEquipList.FilterToggleKey );

			UIControllBase.SetParent( equipSortDialog.gameObject, this.transform );
			UIControllBase.SetParent( equipFilterDialog.gameObject, this.transform );
			break;

		case ListInitStep.End:
			
			return true;

		default:
			break;
		}

		listInitStep++;
		return false;
	}

	/// <summary>
	/// Every case hides the header and footer and sets each child view's visibility explicitly,
	/// checking each view for null so the method works with whichever views exist. An unlisted mode
	/// is stored and changes nothing else.
	/// </summary>
	void SetViewMode( ViewMode mode )
	{
		_viewmode = mode;
		switch( _viewmode )
		{
		// Base monster selection: only the monster list and the top menu are visible. Both card
		// detail views return to GoToCardList.
		case ViewMode.CardList:
			APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectBase;
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( true );
				strengtheningList.ResetFilterFlag();
				// The list is shown first, its filter flag is reset, and then it switches to
				// choosing a base.
				strengtheningList.SetSelectMode( MonsterStrengtheningList.SelectMode.BaseSelect, prefabCard );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( true );
				strengtheningListTopMenu.SetBackButtonMethod( gameObject, "OnBackButton" ); 
				strengtheningListTopMenu.SetLisMode( _viewmode );
				strengtheningListTopMenu.UpdateMenu();
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
				traningCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			// The player guide is triggered each time this mode is entered.
			APEvent_PlayerGuide.OnPlayerGuide( ".PGuide_Menu_Base" );
			break;
		// Material monster selection: only the list and the material menu are visible. The list is
		// rebuilt unless resetListFlag was cleared.
		case ViewMode.MaterialList:
			APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial;
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				// When resetListFlag is false, as after GoToMaterialList_3, the list is passed
				// false instead, and the reset and OK buttons below keep their state.
				strengtheningList.SetView2( true ,resetListFlag);
				strengtheningList.ResetFilterFlag();
				strengtheningList.SetSelectMode( MonsterStrengtheningList.SelectMode.MaterialSelect, prefabCard  );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}

			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( true );
				strengtheningMaterialListTopMenu.SetBackButtonMethod( gameObject, "OnBackButton" ); 
				strengtheningMaterialListTopMenu.SetLisMode( _viewmode ) ;
				strengtheningMaterialListTopMenu.ReqUpdateListMenu();
				if(resetListFlag)
				{
					strengtheningMaterialListTopMenu.SetResetButtonEnable( false );
					strengtheningMaterialListTopMenu.SetOkButtonEnable( false );
				}
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
				// The normal detail view returns through GoToMaterialList_3, which keeps the
				// current selection. The training detail view returns through GoToMaterialList,
				// which resets it.
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToMaterialList_3" );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
				traningCardDetail.SetBackButtonMethod( gameObject, "GoToMaterialList" );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			//詳細から戻ってきた場合はリストのリセットはおこなわない。
			resetListFlag = true;
			break;
		// Base equipment selection: the equipment list and the top menu are visible, and the
		// detail back targets are left as they were.
		case ViewMode.EquipList:
			APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectBase;
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( true ) ;
				strengtheningEquipList.mSortEquipType = 0;

				strengtheningEquipList.ResetFilterFlag();
				strengtheningEquipList.SetSelectMode( EquipStrengtheningList.SelectMode.BaseSelect ,prefabEquipFrame );
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( true );
				strengtheningListTopMenu.SetBackButtonMethod( gameObject, "OnBackButton" ); 
				strengtheningListTopMenu.SetLisMode( _viewmode );
				strengtheningListTopMenu.UpdateMenu();
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			APEvent_PlayerGuide.OnPlayerGuide( ".PGuide_Menu_Equip" );
			break;
		// Material equipment selection. It reads resetListFlag, the same flag as the monster
		// material list, which GoToMaterialEquipList_3 also clears.
		case ViewMode.MaterialEquipList:
			APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial;
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView2( true,resetListFlag ) ;
				strengtheningEquipList.ResetFilterFlag();

				strengtheningEquipList.SetSelectMode( EquipStrengtheningList.SelectMode.MaterialSelect ,prefabEquipFrame );
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( true );
				strengtheningMaterialListTopMenu.SetBackButtonMethod( gameObject, "OnBackButton" ); 
				strengtheningMaterialListTopMenu.SetLisMode( _viewmode ) ;
				strengtheningMaterialListTopMenu.ReqUpdateListMenu();
				if( resetListFlag )
				{
					strengtheningMaterialListTopMenu.SetResetButtonEnable( false );
					strengtheningMaterialListTopMenu.SetOkButtonEnable( false );
				}
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			//詳細から戻ってきた場合はリストのリセットはおこなわない。
			resetListFlag = true;
			break;
		// Only the normal detail view is shown. Its back target is whatever the last list or
		// execution mode set.
		case ViewMode.NormalCardDetail:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}

			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}

			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( true );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// Only the training detail view is shown, and its back target comes from the previous mode
		// in the same way.
		case ViewMode.TraningCardDetail:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( true );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// The monster execution view is shown. Its back button now clears the unit data before
		// returning to the card list, and both detail views return here.
		case ViewMode.StrengtheningExequte:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( true );
				strengtheningExecution.SetBackButtonMethod( gameObject, "GoToCardList_SelectReset" );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}

			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}

			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToStrengtheningExequte" );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
				traningCardDetail.SetBackButtonMethod( gameObject, "GoToStrengtheningExequte" );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// Same as the previous mode except that the detail views return to
		// GoToStrengtheningExequte2.
		case ViewMode.StrengtheningExequte2:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( true );
				strengtheningExecution.SetBackButtonMethod( gameObject, "GoToCardList_SelectReset" );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}

			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}

			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToStrengtheningExequte2" );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
				traningCardDetail.SetBackButtonMethod( gameObject, "GoToStrengtheningExequte2" );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// The equipment execution view is shown, and its back button clears the equipment data
		// before returning to the list. This mode and the next one set the same visibility.
		case ViewMode.StrengtheningEquipExequte:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( true ) ;
				strengtheningEquipExecution.SetBackButtonMethod( gameObject, "GoToEquipList_SelectReset" );
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		case ViewMode.StrengtheningEquipExequte2:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( true ) ;
				strengtheningEquipExecution.SetBackButtonMethod( gameObject, "GoToEquipList_SelectReset" );
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// Every child view is hidden.
		case ViewMode.StrengtheningDrama:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( false );
			}
			break;
		// Only the result view is visible. GoToCombineResult fills it after this switch.
		case ViewMode.StrengtheningResult:
			//ヘッダとフッターを非表示
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			//強化画面
			if( strengtheningExecution != null ) 
			{
				strengtheningExecution.SetView( false );
			}
			//装備品強化画面
			if( strengtheningEquipExecution != null ) 
			{
				strengtheningEquipExecution.SetView( false ) ;
			}
			//リスト
			if( strengtheningList != null ) 
			{
				strengtheningList.SetView( false );
			}
			//装備品リスト
			if( strengtheningEquipList != null ) 
			{
				strengtheningEquipList.SetView( false ) ;
			}
			//リストメニュー
			if( strengtheningListTopMenu != null ) 
			{
				strengtheningListTopMenu.SetView( false );
			}
			//リスト素材一覧
			if( strengtheningMaterialListTopMenu != null ) 
			{
				strengtheningMaterialListTopMenu.SetView( false );
			}
			//詳細
			if( normalCardDetail != null ) 
			{
				normalCardDetail.SetView( false );
			}
			//育成詳細
			if( traningCardDetail != null ) 
			{
				traningCardDetail.SetView( false );
			}
			//結果暗転文字表示
			if( strengtheningResult != null ) 
			{
				strengtheningResult.SetView( true );
			}
			break;
		default:
			break;
		}
	}

	//モンスター選びに戻る
	void GoToCardList_SelectReset()
	{
		// The chosen base and materials are cleared before the list is shown, so returning this
		// way starts the selection over.
		if(strengtheningExecution != null) {
			strengtheningExecution.ResetUnitData();
		}
		SetViewMode( ViewMode.CardList );
	}
	//モンスター選びに戻る
	void GoToCardList()
	{
		// The execution view's current materials are handed to the list before it is shown. Both
		// objects must exist, since neither is checked for null here.
		strengtheningList.SetCheckMaterialList( strengtheningExecution.GetMaterialList() );
		SetViewMode( ViewMode.CardList );
	}

	void GoToMaterialList()
	{
		SetViewMode( ViewMode.MaterialList );
	}

	public void GoToMaterialList_2()
	{
		if( strengtheningExecution != null ) 
		{
			// Passing true marks this re-selection apart from the one in SelectBaseUnit. The
			// method then continues through the _3 path, so the list is not reset.
			strengtheningExecution.ReSelectMaterialUnit( strengtheningList,true );
		}
		GoToMaterialList_3();
	}

	public void GoToMaterialList_3()
	{
		// Clearing the flag makes the next SetViewMode keep the existing list and buttons, and
		// that call sets the flag back to true.
		resetListFlag = false;
		SetViewMode( ViewMode.MaterialList );
	}

	//装備品のベース選びに戻る
	void GoToEquipList_SelectReset()
	{
		//ごく悪処理
		if(strengtheningEquipExecution != null) {
			// Clears the equipment base and materials before returning to the base equipment list.
			strengtheningEquipExecution.ResetEquipData();
		}
		SetViewMode( ViewMode.EquipList );
	}
	//装備品のベース選びに戻る
	void GoToEquipList()
	{
		SetViewMode( ViewMode.EquipList );
	}
	//装備品素材選びに戻る
	void GoToMaterialEquipList()
	{
		SetViewMode( ViewMode.MaterialEquipList );
	}
	void GoToMaterialEquipList_2()
	{
		//ごく悪処理
		if(strengtheningEquipExecution != null) {
			// Rebuilds the material selection against the equipment list, then shows it without
			// resetting the list.
			strengtheningEquipExecution.ReSelectMaterialEquip( strengtheningEquipList );
		}
		GoToMaterialEquipList_3();
	}
	//装備品素材選びに戻る
	void GoToMaterialEquipList_3()
	{
		resetListFlag = false;
		SetViewMode( ViewMode.MaterialEquipList );
	}
	//ごくあく画面を開く
	void GoToStrengtheningExequte()
	{
		SetViewMode( ViewMode.StrengtheningExequte );
	}
	//ごくあく画面を開く(素材選択を一つでもしていたら)
	void GoToStrengtheningExequte2()
	{
		SetViewMode( ViewMode.StrengtheningExequte2 );
	}
	//装備ごくあく画面を開く
	void GoToStrengtheningEquipExequte()
	{
		SetViewMode( ViewMode.StrengtheningEquipExequte );
	}
	//装備ごくあく画面を開く(素材選択を一つでもしていたら)
	void GoToStrengtheningEquipExequte2()
	{
		SetViewMode( ViewMode.StrengtheningEquipExequte2 );
	}
	// モンスターが自分の持っているモンスターだったらTrue
	bool CheckUserInventoryId( MonsterJoin mj, int user_inventory_id )
	{
		// Matches only when the monster and its owned record are non-null and the ids are equal.
		// Example: trn.id 57 with 57 gives true, and a null trn gives false.
		return mj != null && mj.trn != null && mj.trn.id == user_inventory_id;
	}
	// 装備品が自分の持っている装備品だったらTrue
	bool CheckUserEquipmentId( EquipJoin ej, int user_equipment_id )
	{
		// The same null-safe id match for owned equipment.
		return ej != null && ej.trn != null && ej.trn.id == user_equipment_id;
	}

	void GoToCardDetail( int user_inventory_id )
	{
		// Single throws InvalidOperationException when no owned monster has this id or when more
		// than one does.
		MonsterJoin mj = MonsterManager.JoinOfHaving()
			.Single( c => CheckUserInventoryId( c, user_inventory_id ) );

		SelectUnitDetail( mj, NormalCardDetail.ViewMode.Normal );
	}

	void GoToResult()
	{
		// Does nothing until a monster combine has succeeded. Equipment results are never shown
		// through this path.
		if( resultCombineInventory != null )
		{
			GoToCombineResult( resultCombineInventory );
		}
	}

	// モンスター強化結果画面表示
	void GoToCombineResult( CombineInventoryResult result )
	{
		// The view switches first so the result view is visible before its parameters are set and
		// its fade-out starts.
		SetViewMode( ViewMode.StrengtheningResult );
		strengtheningResult.SetResultParam( result );
		strengtheningResult.PlayFadeOut();
	}

	//モンスター強化の結果を受け取っている
	void OnCombineInventoryResult( CombineInventoryResult result )
	{
		// The result is stored and monster data is reloaded. step then waits until the
		// all-user-data loader reports loaded, and the list drops one item per requested material.
		resultCombineInventory = result;
		MonsterManager.Reload();

		step = StrengtheningStep.WaitGetInventoryList;
		strengtheningList.lastmonsterjoin = null;
		strengtheningList.RemoveItemBase( request_inventory_ids.Length );
		strengtheningList.UpdateHavingCardStep_SetStart();

	}
	// モンスター強化に失敗したとき
	void OnCombineInventoryError()
	{
		// Returns to Running without changing the view, so a new request can be sent at once.
		isCombineInventoryError = true;
		step = StrengtheningStep.Running;
	}

	//装備品強化の結果を受け取っている
	void OnCombineEquipmentResult( CombineEquipmentResult result )
	{
		// Unlike the monster path, this callback does not clear a last selection or restart the
		// list's card update. It only removes one item per material.
		resultCombineEquipment = result;
		MonsterManager.Reload();

		step = StrengtheningStep.WaitGetEquipmentList;
		strengtheningEquipList.RemoveItemBase( request_inventory_ids.Length );
	}

	// 装備品強化に失敗したとき
	void OnCombineEquipmentError()
	{
		// Returns to Running and accepts new requests. The error flag is left unchanged.
		step = StrengtheningStep.Running;
	}

	// 戻るボタンが押されたとき
	void OnBackButton()
	{
		// In the base lists, SendMessage calls Event_Select_Back on this GameObject's components.
		// In the material lists, back opens the execution screen in its first mode, not the …2
		// mode. Any other mode ignores the button.
		switch( _viewmode )
		{
		case ViewMode.CardList:    SendMessage( "Event_Select_Back" );        break;
		case ViewMode.MaterialList:GoToStrengtheningExequte();        break;
		case ViewMode.EquipList:    SendMessage( "Event_Select_Back" );        break;
		case ViewMode.MaterialEquipList:GoToStrengtheningEquipExequte();        break;
		}
	}

	// 進化先をソートするボタンの方式
	void OpenSortDialog()
	{
		// The callback that runs after sorting is registered before the dialog opens. For monsters
		// it does nothing, and for equipment it relinks the material card info to the sorted list.
		// Modes outside the four lists open nothing.
		switch( _viewmode )
		{
		case ViewMode.CardList:    
		case ViewMode.MaterialList:    
			strengtheningList.SetmSortAndFilterHavingCardAfterAction( ( List<ItemObjBase> list ) =>
			{ 
			});

			sortDialog.OpenDialog( strengtheningList );
			break;
		case ViewMode.EquipList:// 装備品選択
		case ViewMode.MaterialEquipList:// 装備品選択
			strengtheningEquipList.SetmSortAndFilterHavingCardAfterAction( ( List<ItemObjBase> list ) =>
			{ 
				Debug.Log("--------------------> OpenSortDialog  [ Equip ] End <---------------------");
				strengtheningEquipList.LinkMaterialUnitCardInfo( list );
		});
			equipSortDialog.OpenDialog(strengtheningEquipList);
			break;
		}
	}
	// 進化先をフィルタリングするボタンの方式
	void OpenFilterDialog()
	{
		// After filtering, the affected list's OnResetButton runs, which is its reset step.
		switch( _viewmode )
		{
		case ViewMode.CardList: 
		case ViewMode.MaterialList:  
			strengtheningList.SetmSortAndFilterHavingCardAfterAction( ( List<ItemObjBase> list ) =>
			{ 
				strengtheningList.OnResetButton();
		});

			filterDialog.OpenDialog( strengtheningList );
			break;
		case ViewMode.EquipList:// 装備品選択
		case ViewMode.MaterialEquipList:// 装備品選択
		
			strengtheningEquipList.SetmSortAndFilterHavingCardAfterAction(  ( List<ItemObjBase> list ) =>
			{ 
				Debug.Log("--------------------> OpenFilterDialog  [ Equip ] End <---------------------");
				strengtheningEquipList.OnResetButton();
		});

			equipFilterDialog.OpenDialog( strengtheningEquipList ) ;

			break;

		}
	}

	protected override void awakeControll()
	{
		// Starts the state machine in its waiting phase. The attached event component is the one
		// whose mode SetViewMode sets for the list screens.
		step = StrengtheningStep.WaitPrefabLoad;
		//イベント用スクリプトをアタッチ
		gameObject.AddComponent<APEvent_Lobby_MonsterKyouka>();
	}

	protected override void startControll()
	{

	}

	protected override void updateControll()
	{
		switch( step )
		{
		case StrengtheningStep.WaitPrefabLoad:
			// Waits for the list, detail and result prefab sets, and then also for the lobby
			// state's startMenu. startMenu is cleared here, so this start is used up.
			if( IsReadyListPrefab && IsReadyDetailPrefab && IsReadyResultPrefab )
			{

				LLState_Lobby_MonsterKyouka lobbyclass = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterKyouka>();

				if( lobbyclass.startMenu )
				{
					step = StrengtheningStep.ListInit;
					listInitStep = ListInitStep.Start;
					lobbyclass.startMenu = false;
				}
			}
			break;

		case StrengtheningStep.ListInit:
			// Once InitList returns true, a base monster id takes precedence over a base equipment
			// id. If both are zero, or the matching item is not found, the card list opens with
			// both lists' filters and both execution views reset.
			if( InitList() )
			{
				LLState_Lobby_MonsterKyouka lobbyclass = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterKyouka>();

				//基礎になるモンスターの持ち物IDがゼロではない場合、最初のモンスターを基礎にしたモンスターリストを作成する。
				MonsterJoin base_join = null;
				EquipJoin base_equip_join = null;
				if( lobbyclass.base_userInventoryId != 0 )
				{
					// Find returns null when nothing matches, which sends control to the final
					// default branch.
					base_join = MonsterManager.JoinOfHaving().ToList().Find( c => CheckUserInventoryId( c, lobbyclass.base_userInventoryId ) );
				}
				else if( lobbyclass.base_userEquipmentId != 0 )
				{
					base_equip_join = EquipManager.JoinOfHaving().ToList().Find( c => CheckUserEquipmentId( c, lobbyclass.base_userEquipmentId ) );
				}

				if( base_join != null )
				{
					if( strengtheningList != null)
					{
						//選んだベースモンスターを上に表示する
						strengtheningList.SetBaseMonsterJoin( base_join );
					}

					//選べないモンスターを(ごく悪で作った)Viewから省く
					SelectBaseUnit( base_join );
				}
				else if( base_equip_join != null )
				{
					if( strengtheningEquipList != null)
					{
						//選んだベースモンスターを上に表示する
						strengtheningEquipList.SetBaseEquipJoin( base_equip_join );
					}
					//選べない装備品を(ごく悪で作った)Viewから省く
					SelectBaseEquip( base_equip_join );
				}
				else
				{
					SetViewMode( ViewMode.CardList );
					if( strengtheningList != null ) 
					{
						strengtheningList.ResetFilterFlag();
						strengtheningList.UpdateList( prefabCard );
					}
					if( strengtheningEquipList != null )
					{
						strengtheningEquipList.ResetFilterFlag();
					}
					if(strengtheningExecution != null) {
						strengtheningExecution.ResetUnitData();
					}
					if(strengtheningEquipExecution != null) {
						strengtheningEquipExecution.ResetEquipData();
					}
				}

				// The base ids are cleared so they are used only once, and the loading indicator
				// is hidden.
				step = StrengtheningStep.Running;
				lobbyclass.base_userInventoryId = 0;
				lobbyclass.base_userEquipmentId = 0;
				//ローディング表示を非表示
				//-----ローディング表示-----
				LoadBase.isLoading( false, "MonsterMenuLoading" );
				//--------------------------
			}
			break;

		case StrengtheningStep.WaitGetInventoryList:
			// Waits for the all-user-data loader. step is set to Running before any view changes,
			// so new requests are accepted again.
			if( ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded() )
			{
				step = StrengtheningStep.Running;

				if( strengtheningList != null ) 
				{
					strengtheningList.ResetFilterFlag();
				}

				if( strengtheningListTopMenu != null ) 
				{
					strengtheningListTopMenu.UpdateMenu();
				}

				// On success the monster execution screen is shown and plays the result. Otherwise
				// the same screen is shown without it.
				if( resultCombineInventory != null )
				{
					//ごくあく画面を再表示
					SetViewMode( ViewMode.StrengtheningExequte );
					strengtheningExecution.PlayCombineResult( resultCombineInventory );
				}
				else
				{
					//ごくあく画面を再表示
					SetViewMode( ViewMode.StrengtheningExequte );
					step = StrengtheningStep.Running;
				}
			}
			break;

		case StrengtheningStep.WaitGetEquipmentList:
			// The equipment counterpart: it refreshes the equipment list filter and the top menu,
			// then shows the equipment execution screen.
			if( ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded() )
			{
				step = StrengtheningStep.Running;

				if( strengtheningEquipList != null ) 
				{
					strengtheningEquipList.ResetFilterFlag();
				}

				if( strengtheningListTopMenu != null ) 
				{
					strengtheningListTopMenu.UpdateMenu();
				}

				if( resultCombineEquipment != null )
				{
					//ごくあく画面を再表示
					SetViewMode( ViewMode.StrengtheningEquipExequte );
					strengtheningEquipExecution.PlayCombineResult( resultCombineEquipment );
				}
				else
				{
					//ごくあく画面を再表示
					SetViewMode( ViewMode.StrengtheningEquipExequte );
					step = StrengtheningStep.Running;
				}
			}
			break;

		case StrengtheningStep.Running:
		{
			// After initialisation, each time the lobby state raises startMenu again, the base is
			// selected again with the same precedence as in ListInit. The flag and both ids are
			// then cleared so this runs once per raise.
			LLState_Lobby_MonsterKyouka lobbyclass = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterKyouka>();

			if( lobbyclass.startMenu )
			{
				//基礎になるモンスターの持ち物IDがゼロではない場合、最初のモンスターを基礎にしたモンスターリストを作成する。
				MonsterJoin base_join = null;
				EquipJoin base_equip_join = null;
				if( lobbyclass.base_userInventoryId != 0 )
				{
					base_join = MonsterManager.JoinOfHaving().ToList().Find( c => CheckUserInventoryId( c, lobbyclass.base_userInventoryId ) );
				}
				else if( lobbyclass.base_userEquipmentId != 0 )
				{
					base_equip_join = EquipManager.JoinOfHaving().ToList().Find( c => CheckUserEquipmentId( c, lobbyclass.base_userEquipmentId ) );
				}
			
				if( base_join != null )
				{
					//選んだベースモンスターを上に表示する
					if( strengtheningList != null)
					{
						strengtheningList.SetBaseMonsterJoin( base_join );
					}

					//選べないモンスターを(ごく悪で作った)Viewから省く
					SelectBaseUnit( base_join );
				}
				else if( base_equip_join != null )
				{
					//選んだベースモンスターを上に表示する
					if( strengtheningEquipList != null)
					{
						strengtheningEquipList.SetBaseEquipJoin( base_equip_join );
					}
					//選べない装備品を(ごく悪で作った)Viewから省く
					SelectBaseEquip( base_equip_join );
				}
				else
				{
					SetViewMode( ViewMode.CardList );
					if( strengtheningList != null ) 
					{
						strengtheningList.ResetFilterFlag();
						strengtheningList.UpdateList( prefabCard );
					}
					if( strengtheningEquipList != null )
					{
						strengtheningEquipList.ResetFilterFlag();
					}
					if(strengtheningExecution != null) {
						//その時選択しているモンスターの素材を表示する場所を
						//空っぽにする
						strengtheningExecution.ResetUnitData();
					}
					if(strengtheningEquipExecution != null) {
						//その時選択している装備品の素材を表示する場所を
						//空っぽにする
						strengtheningEquipExecution.ResetEquipData();
					}
				}
				lobbyclass.startMenu = false;
				lobbyclass.base_userInventoryId = 0;
				lobbyclass.base_userEquipmentId = 0;
				//-----ローディング表示-----
				//ローディング表示を非表示
				LoadBase.isLoading( false, "MonsterMenuLoading" );
				//--------------------------
			}

			break;
		}

		default:
			break;
		}
	}

	protected override void destroyControll()
	{

	}

	protected override void SetDetailView( DetailMode mode )
	{
		// The evolution detail mode has no screen here and is ignored.
		switch( mode )
		{
		case DetailMode.Normal:
			SetViewMode( ViewMode.NormalCardDetail );
			break;
		case DetailMode.Traning:
			SetViewMode( ViewMode.TraningCardDetail );
			break;
		case DetailMode.Evolution: 
			break;
		}
	}

	public void UpdateMonsterList()
	{
		// The list's GameObject is activated before it is rebuilt with card prefabs.
		strengtheningList.gameObject.SetActive( true );
		strengtheningList.UpdateList( prefabCard );
	}
	// 装備品リストを更新
	public void UpdateEquipList()
	{
		// The equipment list's GameObject is activated in the same way before it is rebuilt with
		// equipment frames.
		strengtheningEquipList.gameObject.SetActive( true );
		strengtheningEquipList.UpdateList( prefabEquipFrame );
	}
	/// <summary>
	/// Switches the monster list to material selection without changing which views are visible.
	/// </summary>
	public void SetSelectModeMaterial()
	{
		//素材モンスター選択時のモンスター処理が入っているstrengtheningListに
		//戻す
		strengtheningList.SetSelectMode(
			MonsterStrengtheningList.SelectMode.MaterialSelect,
			prefabCard
			);
	}
}
