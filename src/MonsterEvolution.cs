/*
 * Drives the monster evolution screen as a per-frame state machine in updateControll. It waits
 * until the list, detail and execution prefabs have arrived through the Attatch_ message handlers,
 * builds the UI one ListInitStep per frame, then stays in Running, where SetViewMode shows one
 * panel at a time. ReqEvolveInventory adds a JSON loader whose callbacks move step to
 * WaitGetInventoryList. Once the user data reload finishes, the screen fades to black, loads the
 * model for the stored MstMonster, plays the drama and then opens the detail of the evolved card.
 * ReqEvolveInventory is ignored unless step is Running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEvent;
using Monster;
using UnityEngine;

public class MonsterEvolution : MonsterMenuRoot
{

	// モンスター強化の進行状態
	public enum EvolutionStep
	{
		WaitPrefabLoad,							// プリファブの読み込み待ち
		ListInit,								// カード一覧の初期化
		WaitEvolveInventory,					// モンスター強化処理が走っている待ち
		WaitGetInventoryList,					// モンスター強化結果の待ち
		WaitBlackOut,							// 進化カットシーンからのフェードアウト待ち
		WaitModelLoad,							// 進化カートシーンのモデル読み込み待ち
		Running,								// 動作中（ボタン入力有効）
	}

	// 初期化の進行状態
	public enum ListInitStep
	{
		Start,
		Detail,
		Execution,
		Dialog,
		End
	}

	// 表示状態
	public enum ViewMode
	{
		CardList,								// カード一覧
		EvolutionExequte,						// 進化実行
		NormalCardDetail,						// 通常カード詳細
		EvolutionCardDetail,					// 進化カード詳細
		EvolutionDrama,							// 進化ドラマ演出
	}

	/// <summary>
	/// Current phase. updateControll switches on it every frame, and ReqEvolveInventory acts only
	/// when it is Running.
	/// </summary>
	private EvolutionStep step;
	/// <summary>
	/// Which part InitList builds on its next call; it is reset to Start when the prefabs are
	/// ready.
	/// </summary>
	private ListInitStep listInitStep;
	private LoadJsons_EvolveInventory		ljEvolveInventory;
	/// <summary>
	/// Set true by OnEvolveInventoryError and cleared by each ReqEvolveInventory.
	/// </summary>
	private bool							isEvolveInventoryError;
	/// <summary>
	/// Kept from a successful request; GoToResult opens the detail for its evolvedUserInventoryId
	/// and skips the detail while this is null.
	/// </summary>
	private EvolveInventoryResult			resultEvolveInventory;
	/// <summary>
	/// Master data passed to ReqEvolveInventory, read after the black fade to load the drama model.
	/// </summary>
	private MstMonster base_mst;

	private MonsterEvolutionExecution evolutionExecution;
	private MonsterEvolutionList evolutionList;
	private MonsterEvolutionListTopMenu evolutionListTopMenu;
	private MonsterEvolutionDrama evolutionDrama;
	private UITouchResponse evolutionDramaSkip;

	/// <summary>
	/// Filled by the Attatch_ handlers and null until their message arrives; the IsReady properties
	/// test them.
	/// </summary>
	private UnityEngine.Object prefabEvolutionExecution;
	private UnityEngine.Object prefabDrama;
	private UnityEngine.Object prefabTouch;
	/// <summary>
	/// The instantiated drama object, destroyed in destroyControll if it still exists.
	/// </summary>
	private GameObject mDramaEft;

	private TrnMonsterSortDialog sortDialog;
	private TrnMonsterFilterDialog filterDialog;
	protected bool IsReadySortDialogPrefab
	{
		get
		{
			// Uses Unity's object-to-bool conversion, which is false for null or destroyed
			// objects.
			return prefabDialogWindow && prefabSortScroll && prefabSortButton;
		}
	}
	protected bool IsReadyFilterDialogPrefab
	{
		get
		{
			return prefabDialogWindow && prefabFilterScroll && prefabFilterToggle;
		}
	}

	/// <summary>
	/// 一覧の上メニューのセット
	/// </summary>
	public void SetEvolutionListTopMenu( MonsterEvolutionListTopMenu menu )
	{
		evolutionListTopMenu = menu;

		// ソートとフィルターボタンを登録
		if( evolutionListTopMenu != null )
		{
			// These callbacks dereference sortDialog and filterDialog, which exist only after
			// InitList's Dialog step.
			evolutionListTopMenu.SetSortAndFilterDialogMethod( OpenSortDialog, OpenFilterDialog );
		}
	}

	/// <summary>
	/// モンスター進化の処理に必要なプレファブが揃っているか
	/// </summary>
	protected bool IsReadyExecutionPregab
	{
		get
		{
			return prefabEvolutionExecution && prefabDrama && prefabTouch;
		}
	}

	/// <summary>
	/// モンスター詳細画面プレファブが揃っているか
	/// </summary>
	protected bool IsReadyDetailPrefab
	{
		get
		{
			return prefabNormalCardDetail && prefabCardUp;
		}
	}

	/// <summary>
	/// モンスター一覧プレファブが揃っているか
	/// </summary>
	protected bool IsReadyListPrefab
	{
		get
		{
			return prefabListView && prefabCard;
		}
	}

	/// <summary>
	/// 進化を開始
	/// </summary>
	public void SelectUnitEvolution( MonsterJoin mj, EvolutionConfirmationData data )
	{
		// The EvolutionExequte mode also rebinds the detail back button to GoToEvolutionExequte,
		// so a detail opened from here returns to this panel.
		SetViewMode( ViewMode.EvolutionExequte );	// 進化実行表示に変更

		evolutionExecution.SetUnitData( mj, data );
	}

	/// <summary>
	/// モンスター進化APIを叩く
	/// </summary>
	public void ReqEvolveInventory( int base_id, MstMonster mst )
	{
		// Drops a request made during any other phase, such as a second tap while a request is
		// pending.
		if( step != MonsterEvolution.EvolutionStep.Running ) return;

		// Removes the previous loader component so that only one set of onFinish and onError
		// callbacks stays attached.
		if( ljEvolveInventory != null ) Destroy( ljEvolveInventory );

		ljEvolveInventory = gameObject.AddComponent<LoadJsons_EvolveInventory>();
		ljEvolveInventory.onFinish	= OnEvolveInventoryResult;
		ljEvolveInventory.onError	= OnEvolveInventoryError;
		ljEvolveInventory.base_id = base_id;
		this.base_mst = mst;

		isEvolveInventoryError = false;
		// The loader answers through OnEvolveInventoryResult or OnEvolveInventoryError, and both
		// of them move step on.
		step = MonsterEvolution.EvolutionStep.WaitEvolveInventory;
	}

	/// <summary>
	/// 進化実行パレファブをロードしたのを受け取る
	/// </summary>
	/// <param name="arg"></param>
	private void Attatch_EvolutionExecutionPrefab( VALVORIASendMessageTelegram arg )
	{
		// プリファブの受け取り
		prefabEvolutionExecution = arg.gameObject;
	}

	/// <summary>
	/// 進化ドラマパレファブをロードしたのを受け取る
	/// </summary>
	/// <param name="arg"></param>
	private void Attatch_EvolutionDramaPrefab( VALVORIASendMessageTelegram arg )
	{
		// プリファブの受け取り
		prefabDrama = arg.gameObject;
	}

	
	/// <summary>
	/// タッチレスポンスプレファブをロードしたのを受け取る
	/// </summary>
	/// <param name="arg"></param>
	private void Attatch_TouchPrefab( VALVORIASendMessageTelegram arg )
	{
		// プリファブの受け取り
		prefabTouch = arg.gameObject;
	}

	/// <summary>
	/// 進化先カード一覧の初期化
	/// </summary>
	private bool InitList()
	{
		// Builds one part per call and advances listInitStep by one. It returns true only on
		// reaching End, so a full build takes five updateControll frames: Start, Detail,
		// Execution, Dialog, End.
		GameObject obj;
		switch ( listInitStep )
		{
			case ListInitStep.Start:
				ParameterUserProfile.SetVisibilty( false );
				LobbyFooterController.SetVisibilty( false );

				obj = Instantiate( prefabListView ) as GameObject;
				// The list is parented to this object's parent, while the other panels go under
				// this transform.
				UIControllBase.SetParent( obj, transform.parent );
				evolutionList = obj.AddComponent<MonsterEvolutionList>();
				evolutionList.SetReceiver( this );
				evolutionList.CreateList( this.prefabCard, false );
				break;
			case ListInitStep.Execution:
				obj = Instantiate( prefabEvolutionExecution ) as GameObject;
				UIControllBase.SetParent( obj, transform );
				evolutionExecution = obj.AddComponent<MonsterEvolutionExecution>();
				evolutionExecution.SetView( false );
				evolutionExecution.SetReceiver( this );
				evolutionExecution.SetBackButtonMethod( gameObject, "GoToCardList" );

				obj = Instantiate( prefabTouch ) as GameObject;
				UIControllBase.SetParent( obj, transform );
				evolutionDramaSkip = obj.AddComponent<UITouchResponse>();
				evolutionDramaSkip.SetView( false );
				break;
			// Runs second, because the step advances by enum value rather than by case order;
			// RegisterList needs the list created at Start.
			case ListInitStep.Detail:
				obj = Instantiate( prefabNormalCardDetail ) as GameObject;
				UIControllBase.SetParent( obj, transform );
				normalCardDetail = obj.AddComponent<NormalCardDetail>();
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
				normalCardDetail.RegisterList( evolutionList );

				obj = Instantiate( prefabEvolutionDetail ) as GameObject;
				UIControllBase.SetParent( obj, transform );
				materialDetail = obj.AddComponent<EvolutionMaterialDetail>();
				materialDetail.SetView( false );

				obj = Instantiate( prefabCardUp ) as GameObject;
				UIControllBase.SetParent( obj, transform );
				cardUpWindow = obj.AddComponent<CardUpWindow>();
				cardUpWindow.SetView( false );

				normalCardDetail.SetCardUpWindow( cardUpWindow );	// 詳細に抱かせる

				break;
			case ListInitStep.Dialog:
				// ソートとフィルター機能のダイアログを作りました！！
				sortDialog = TrnMonsterSortDialog.CreateDialog( prefabDialogWindow, prefabSortScroll, prefabSortButton, evolutionList.SortButtonText );
				filterDialog = TrnMonsterFilterDialog.CreateDialog( prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, evolutionList.FilterToggleText, evolutionList.FilterToggleKey );
				// 親の調整
				UIControllBase.SetParent( sortDialog.gameObject, transform );
				UIControllBase.SetParent( filterDialog.gameObject, transform );
				break;
			case ListInitStep.End:
				return true;
		}
		// Relies on the declaration order of ListInitStep; reordering the enum changes the build
		// order.
		listInitStep = (ListInitStep)( (int)listInitStep + 1 );
		return false;
	}

	/// <summary>
	/// 表示モード変更
	/// </summary>
	private void SetViewMode( ViewMode mode )
	{
		// Every mode hides the profile and the footer. Only CardList and EvolutionExequte rebind
		// the detail back button, so leaving a detail returns to whichever of these two screens
		// set it last.
		switch( mode )
		{
		case ViewMode.CardList:
			if( evolutionExecution != null ) evolutionExecution.SetView( false );
			if( evolutionList != null ) evolutionList.SetView( true );
			if( evolutionListTopMenu != null )
			{
				evolutionListTopMenu.SetView( true );
				// 上段水色メニュー更新
				evolutionListTopMenu.UpdateMenu();
			}
			if( normalCardDetail != null )
			{
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToCardList" );
			}
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			break;
		case ViewMode.NormalCardDetail:
			if( evolutionExecution != null ) evolutionExecution.SetView( false );
			if( evolutionList != null ) evolutionList.SetView( false );
			if( evolutionListTopMenu != null ) evolutionListTopMenu.SetView( false );
			if( normalCardDetail != null ) normalCardDetail.SetView( true );
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			break;
		// Hides every panel this method manages; the material detail and card-up windows are not
		// touched here.
		case ViewMode.EvolutionCardDetail:
			if( evolutionExecution != null ) evolutionExecution.SetView( false );
			if( evolutionList != null ) evolutionList.SetView( false );
			if( evolutionListTopMenu != null ) evolutionListTopMenu.SetView( false );
			if( normalCardDetail != null ) normalCardDetail.SetView( false );
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			break;
		case ViewMode.EvolutionDrama:
			if( evolutionExecution != null ) evolutionExecution.SetView( false );
			if( evolutionList != null ) evolutionList.SetView( false );
			if( evolutionListTopMenu != null ) evolutionListTopMenu.SetView( false );
			if( normalCardDetail != null ) normalCardDetail.SetView( false );
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			break;
		case ViewMode.EvolutionExequte:
			if( evolutionExecution != null ) evolutionExecution.SetView( true );
			if( evolutionList != null ) evolutionList.SetView( false );
			if( evolutionListTopMenu != null ) evolutionListTopMenu.SetView( false );
			if( normalCardDetail != null )
			{
				normalCardDetail.SetView( false );
				normalCardDetail.SetBackButtonMethod( gameObject, "GoToEvolutionExequte" );
			}
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			break;
		}
	}

	/// <summary>
	/// 進化ドラマへ
	/// </summary>
	private void GoToEvolutionDrama()
	{
		// Without a drama prefab, the fade and the cut-in are skipped and the result is shown at
		// once.
		if( prefabDrama != null )
		{
			step = EvolutionStep.WaitBlackOut;
			// 黒フェード
			OneTimeMaskManager.InMask( typeof( MonsterEvolution ), 1f, Color.black, new EventDelegate( this, "OnEvolutionFadeEnd" ) );
		}
		else
		{
			GoToResult();
		}
	}

	/// <summary>
	/// カットシーンの切り替わり
	/// </summary>
	private void OnEvolutionFadeEnd()
	{
		step = EvolutionStep.WaitModelLoad;
		// step stays at WaitModelLoad until SetCharactorModel sets Running again.
		StartCoroutine( EvolutionDramaCharaModelLoad( base_mst ) );
	}

	/// <summary>
	/// 進化後モンスターモデルの読み込み
	/// </summary>
	/// <param name="mst"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator EvolutionDramaCharaModelLoad( MstMonster mst )
	{
		// With a null mst nothing is loaded and SetCharactorModel is not called.
		if( mst != null )
		{
			var loader = new FactoryAssetFromAssetBundle<GameObject>();
			StartCoroutine( loader.loadAsync( mst.bundle, mst.image, true, true ) );

			TryLoop tryLoop = new TryLoop();
			TryLoop loop = tryLoop.setMethod( () => { return !loader.isLoaded; } );
			// Polls the asset bundle loader at the end of each frame until it reports isLoaded.
			while( loop.Next() )
			{
				yield return new WaitForEndOfFrame();
			}

			SetCharactorModel( loader.LoadAsyncResult, mst );
		}
	}

	/// <summary>
	/// モンスターのモデルをセットしてドラマをスタート
	/// </summary>
	/// <param name="model"></param>
	/// <param name="mst"></param>
	private void SetCharactorModel( GameObject model, MstMonster mst )
	{
		// The panels are hidden before the mask is cleared with a zero-time fade, so the drama
		// appears straight after the black screen.
		SetViewMode( ViewMode.EvolutionDrama );
		OneTimeMaskManager.OutMask( typeof( MonsterEvolution ), 0f, Color.black );
		
		mDramaEft = Instantiate( prefabDrama ) as GameObject;

		mst.SetDetailPause( model );	// ポーズ処理を追加
		evolutionDrama = mDramaEft.AddComponent<MonsterEvolutionDrama>();
		// Hands over the skip touch, so a touch on it ends the drama early.
		evolutionDrama.SetReceiver( this, evolutionDramaSkip );
		evolutionDrama.SetCharaModel( model );
		evolutionDramaSkip.SetView( true );

		// モンスター進化SEき～ん
		SystemBase<AudioManager2>.Instance.ReqSE( AudioClipsetting.CallSE.se_MixEvo.ToString() );

		// Returning to Running lets the lobby's startMenu request and new evolution requests
		// through again during the drama.
		step = EvolutionStep.Running;
	}

	/// <summary>
	/// カード一覧へ戻る
	/// </summary>
	private void GoToCardList()
	{
		// Reached by name from the back buttons bound in InitList and SetViewMode.
		SetViewMode( ViewMode.CardList );
		if( evolutionList != null )
		{
			evolutionList.RestUpdateList( prefabCard );
		}
	}

	/// <summary>
	/// 進化実行へ戻る
	/// </summary>
	private void GoToEvolutionExequte()
	{
		SetViewMode( ViewMode.EvolutionExequte );
	}
	
	/// <summary>
	/// ユーザーのインベントリIDと一致したインスタンスか
	/// </summary>
	private static bool CheckUserInventoryId( MonsterJoin mj, int user_inventory_id )
	{
		// False for a null join or a null trn instead of throwing.
		return (mj != null) && (mj.trn != null) && (mj.trn.id == user_inventory_id);
	}
	
	/// <summary>
	/// カード詳細へ移動
	/// </summary>
	private void GoToCardDetail( int user_inventory_id )
	{
		// Single throws when no owned monster, or more than one, matches the id, so the reloaded
		// inventory must hold the evolved id exactly once.
		List<MonsterJoin> mjList = MonsterManager.JoinOfHaving().ToList();
		MonsterJoin mj = mjList.Single( c => CheckUserInventoryId( c, user_inventory_id ) );
		NormalCardDetail.ViewMode normalMode = NormalCardDetail.ViewMode.Normal;
		SelectUnitDetail( mj, normalMode );
	}

	/// <summary>
	/// 進化後詳細へ移動
	/// </summary>
	private void GoToResult()
	{
		// Called by the drama through SendMessage, or directly when no drama prefab exists.
		step = EvolutionStep.Running;
		LobbyFooterController.SetVisibilty( true );
		ParameterUserProfile.SetVisibilty( true );
		if( evolutionDramaSkip != null ) evolutionDramaSkip.SetView( false );
		if( normalCardDetail != null )
		{
			normalCardDetail.SetView( false );
			// Back from the evolved detail goes to ResultEnd, which rebuilds the list with the
			// changed inventory.
			normalCardDetail.SetBackButtonMethod( gameObject, "ResultEnd" );
		}
		if( resultEvolveInventory != null )
		{
			// Fades the mask out to white over one second before the evolved card's detail opens.
			OneTimeMaskManager.OutMask( typeof( MonsterEvolution ), 1f, Color.white );
			GoToCardDetail( resultEvolveInventory.evolvedUserInventoryId );
			
		}
	}

	/// <summary>
	/// 進化後からの戻り
	/// </summary>
	private void ResultEnd()
	{
		// Reached by name from the back button set in GoToResult.
		SetViewMode( ViewMode.CardList );
		if( evolutionList != null )
		{
			evolutionList.UpdateList( prefabCard );
		}

		// 上段水色メニュー更新
		if ( evolutionListTopMenu != null )
		{
			evolutionListTopMenu.UpdateMenu();
		}
	}

	/// <summary>
	/// EvolveInventory完了後にリザルトが呼ばれている
	/// </summary>
	private void OnEvolveInventoryResult( EvolveInventoryResult result )
	{
		// A null result counts as a failure and shows a dialog built from a comma-split message;
		// indexes 0 and 1 are passed as the dialog's two strings and index 2 as the button text,
		// so the message needs at least three parts.
		if( result == null )
		{
			string str = Messages.get( transform, "MonsterEvolution.EvolutionError" );
			string[] str_ary = str.Split(',');
			if (str_ary != null)
			{
				DialogController.setActive(
					new string[] { str_ary[0], str_ary[1] },
					new Dictionary<DialogController.selector, DialogController.Customize> {
						{DialogController.selector.A, new DialogController.Customize{
							text = str_ary[2],
							action = () => {
								// The button returns to the card list and reopens input by setting
								// Running.
								SetViewMode( ViewMode.CardList );
								step = EvolutionStep.Running;
								DialogController.setActive( false );
							}
						}
					}
					}, DialogRequestManager.Request.RequestType.message);
			}
			else
			{
				DialogController.setActive(false);
				step = EvolutionStep.Running;
			}


		}
		else
		{
			resultEvolveInventory = result;
			// Requests the user data again; updateControll waits in WaitGetInventoryList until the
			// AllUserDataList loader reports it is loaded.
			MonsterManager.Reload( false );	// skip_load_last_time=false で再度ダウンロード
			step = EvolutionStep.WaitGetInventoryList;
		}
	}

	/// <summary>
	/// EvolveInventory完了後
	/// </summary>
	private void OnEvolveInventoryError()
	{
		this.isEvolveInventoryError = true;
		// On error the screen returns straight to Running without a dialog here.
		step = EvolutionStep.Running;
	}

	private void CommunicationDialog()
	{
	}
	/// <summary>
	/// ソートダイアログを開く
	/// </summary>
	private void OpenSortDialog()
	{
		sortDialog.OpenDialog( evolutionList );
	}
	/// <summary>
	/// フィルターダイアログを開く
	/// </summary>
	private void OpenFilterDialog()
	{
		filterDialog.OpenDialog( evolutionList );
	}

	protected override void awakeControll()
	{
		// The prefabs arrive later by message, so updateControll starts by waiting for them.
		step = EvolutionStep.WaitPrefabLoad;
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
		switch( step )
		{
		case EvolutionStep.WaitPrefabLoad: // プリファブの読み込み待ち
			// プリファブが揃ったら一覧を作成
			if( IsReadyListPrefab && IsReadyDetailPrefab && IsReadyExecutionPregab )
			{
				step = EvolutionStep.ListInit;
				listInitStep = ListInitStep.Start;
			}
			break;
		case EvolutionStep.ListInit: // カード一覧の初期化
			if( InitList() )
			{
                if (evolutionList != null)
                {
                    evolutionList.UpdateList(prefabCard);
                }
				// Clears the loading indicator that the menu shows while the screen is built.
				LoadBase.isLoading( false, "MonsterMenuLoading" );
				step = EvolutionStep.Running;
			}
			break;
		case MonsterEvolution.EvolutionStep.WaitGetInventoryList: // モンスター強化結果の待ち
			if( ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded() )
			{
				// Closes the dialog that was open during the request before the drama starts.
				DialogController.setActive(false);	// 終了時BB端末メッセージ
				GoToEvolutionDrama();
			}
			break;
		case EvolutionStep.Running: // 動作中（ボタン入力有効）
			var statemachine = LocationEntityBase<BackGroundFrame>.getInstance()
				.getAdditionStateInstance<LLState_Lobby_MonsterShinka>();
			// The lobby state sets startMenu to ask for a fresh list. Filters are reset, the list
			// is rebuilt, and the flag is cleared so that one request is handled only once.
			if( statemachine.startMenu )
			{
				SetViewMode( MonsterEvolution.ViewMode.CardList );
				if( evolutionList != null )
				{
					evolutionList.ResetFilterFlag();
					evolutionList.UpdateList( prefabCard );
				}
				statemachine.startMenu = false;
				LoadBase.isLoading( false, "MonsterMenuLoading" );
			}
			break;
		}
	}

	protected override void destroyControll()
	{
		// 進化ドラマ消す★
		if( mDramaEft != null ) Destroy( mDramaEft );

	}

	/// <summary>
	/// Maps the base class's detail modes to view modes; any other value leaves the view unchanged.
	/// </summary>
	protected override void SetDetailView( DetailMode mode )
	{
		switch( mode )
		{
			case DetailMode.Normal:
				SetViewMode( ViewMode.NormalCardDetail );
				break;
			case DetailMode.Evolution:
				SetViewMode( ViewMode.EvolutionCardDetail );
				break;
		}
	}

}
