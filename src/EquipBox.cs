/*
 * Runs the equipment box screen as a step machine driven from updateControll. It waits for three
 * things: the top menu has registered itself, the list and detail prefabs are loaded, and the
 * lobby state's startMenu flag is set. It then builds the list, detail panel and dialogs over
 * successive frames through InitList. In Running, every new startMenu request brings back the list
 * view and rebuilds the list. The detail panel's sale and strengthening buttons send an event and
 * hand the selected equipment id to the matching lobby state. An empty inventory opens a dialog
 * that leads back to the monster state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipBox : MonsterMenuRoot
{
	public enum ViewMode
	{
		CardList,
		NormalCardDetail,
		StrengtheningCardDetail,
		EvolutionCardDetail
	}

	public enum EquipBoxStep
	{
		WaitPrefabLoad,
		ListInit,
		Running,
	}

	public enum ListInitStep
	{
		Start,
		Detail,
		Dialog,
		End,
	}

	private EquipBoxStep step;
	private ListInitStep listInitStep;


	// Top Menu
	private EquipBoxList equipboxList;
	private EquipBoxListTopMenu equipboxListTopMenu;
	private EquipSortDialog sortDialog;
	private EquipFilterDialog filterDialog;

	/// <summary>
	/// Each Ready property relies on Unity's bool conversion, so it is true only when every listed
	/// prefab is non-null.
	/// </summary>
	protected bool IsReadySortDialogPrefab
	{ get { return ( prefabDialogWindow && prefabSortScroll && prefabSortButton ); } }
	protected bool IsReadyFilterDialogPrefab
	{ get { return ( prefabDialogWindow && prefabFilterScroll && prefabFilterToggle ); } }
	protected bool IsReadyDetailPrefab
	{ get { return ( prefabEquipDetail ); } }
	protected bool IsReadyListPrefab
	{ get { return ( prefabListView && prefabEquipFrame ); } }

	/// <summary>
	/// Called by the top menu from its awake; a non-null menu is one of the conditions the
	/// WaitPrefabLoad step waits for.
	/// </summary>
	public void SetEquipBoxListTopMenu( EquipBoxListTopMenu menu )
	{
		equipboxListTopMenu = menu;
		if ( equipboxListTopMenu != null ) {
			equipboxListTopMenu.SetSortAndFilterDialogMethod (OpenSortDialog, OpenFilterDialog);
		}
	}

	/// <summary>
	/// Each call runs one stage and advances. Start, Detail and Dialog take one call each and
	/// return false; the fourth call, at End, returns true.
	/// </summary>
	private bool InitList()
	{
		GameObject instObj;

		switch ( listInitStep ) {
		case ListInitStep.Start:
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			instObj = GameObject.Instantiate( prefabListView ) as GameObject;
			UIControllBase.SetParent( instObj , transform.parent );
			equipboxList = instObj.AddComponent<EquipBoxList>();
			// Setting this root as receiver is what lets card clicks in the list reach
			// SelectEquipDetail.
			equipboxList.SetReceiver( this );
			equipboxList.CreateList( prefabEquipFrame , false );
			break;
		case ListInitStep.Detail:
			instObj = GameObject.Instantiate( prefabEquipDetail ) as GameObject;
			UIControllBase.SetParent( instObj , transform );
			equipDetail = instObj.AddComponent<EquipDetail> ();
			equipDetail.SetView (false);
			equipDetail.SetSaleButtonAction(GoToEquipSale);
			equipDetail.SetStrengtheningButtonAction(GoToEquipStrengthening);
			equipDetail.RegisterList( equipboxList );
			break;
		case ListInitStep.Dialog:
			// The Dialog stage reads texts and keys from equipboxList, so it depends on the Start
			// stage having created the list.
			sortDialog = EquipSortDialog.CreateDialog(prefabDialogWindow,prefabSortScroll,prefabSortButton,equipboxList.SortButtonText);
			filterDialog = EquipFilterDialog.CreateDialog(prefabDialogWindow,prefabFilterScroll,prefabFilterToggle,equipboxList.FilterToggleText , equipboxList.FilterToggleKey );
			UIControllBase.SetParent( sortDialog.gameObject , transform );
			UIControllBase.SetParent( filterDialog.gameObject , transform );
			break;
		case ListInitStep.End:
			return true;
		}

		// Advancing by increment relies on the enum declaring Start, Detail, Dialog and End in
		// build order.
		++listInitStep;

		return false;
	}

	/// <summary>
	/// Only CardList is handled here; any other mode leaves the views unchanged.
	/// </summary>
	private void SetViewMode(ViewMode mode)
	{
		switch ( mode ) {
		case ViewMode.CardList:
			ParameterUserProfile.SetVisibilty( false );
			LobbyFooterController.SetVisibilty( false );
			if ( equipboxList != null ) equipboxList.SetView( true );
			if ( equipboxListTopMenu != null ) equipboxListTopMenu.SetView( true );
			if ( equipDetail != null ) equipDetail.SetView( false );
			break;
		}
	}

	private void GoToCardList()
	{
		SetViewMode(ViewMode.CardList);
	}

	private void OpenSortDialog()
	{
		sortDialog.OpenDialog( equipboxList );
	}
	private void OpenFilterDialog()
	{
		filterDialog.OpenDialog( equipboxList );
	}

	private void GoToEquipSale( EquipJoin ej )
	{
		gameObject.SendMessage ("Event_Select_Sale");
		// The lobby state is found by exact type. The id is stored only if that state exists and
		// the entry carries trn data; the event has already been sent either way.
		LLState_Lobby_MonsterSale state = BackGroundFrame.additive_state_list.Find (c => c.GetType () == typeof(LLState_Lobby_MonsterSale)) as LLState_Lobby_MonsterSale;
		if ((state != null) && (ej != null) && (ej.trn != null)) {
			state.sale_userEquipmentId = ej.trn.userEquipmentId;
		}
	}

	private void GoToEquipStrengthening( EquipJoin ej )
	{
		gameObject.SendMessage ("Event_Select_Kyouka");
		// Same pattern as the sale path, but the id is stored as base_userEquipmentId on the
		// strengthening state.
		LLState_Lobby_MonsterKyouka state = BackGroundFrame.additive_state_list.Find (c => c.GetType () == typeof(LLState_Lobby_MonsterKyouka)) as LLState_Lobby_MonsterKyouka;
		if ((state != null) && (ej != null) && (ej.trn != null)) {
			state.base_userEquipmentId = ej.trn.userEquipmentId;
		}
	}

	protected override void awakeControll()
	{
		step = EquipBoxStep.WaitPrefabLoad;

		gameObject.AddComponent<APEvent_Lobby_MonsterEquip> ();
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
		switch ( step ) {
		case EquipBoxStep.WaitPrefabLoad:
			// startMenu is set back to false once it has been acted on, so each request starts the
			// build only once.
			if ( equipboxListTopMenu != null && IsReadyListPrefab && IsReadyDetailPrefab ) {
				LLState_Lobby_MonsterEquip state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterEquip>();
				if ( state.startMenu ) {
					step = EquipBoxStep.ListInit;
					listInitStep = ListInitStep.Start;
					state.startMenu = false;
				}
			}

			break;
		case EquipBoxStep.ListInit:
			if ( InitList() ) {
				// A missing user-data instance counts as empty, the same as a zero count. The
				// empty dialog runs as a coroutine, and the step still moves on to Running.
				if ( ILoadJsonUserDefault<EquipUserData>.GetInstance() == null || ILoadJsonUserDefault<EquipUserData>.GetInstance().GetAll().Count == 0 ) {
					StartCoroutine( OpenListEmptyWindow() );
				}

				step = EquipBoxStep.Running;

				if ( equipboxList != null ) {
					equipboxList.UpdateList( prefabEquipFrame );
				}

				// The loading indicator is cleared only after the first list fill.
				LoadBase.isLoading (false, (object)"MonsterMenuLoading");
			}
			break;
		case EquipBoxStep.Running:
			{
				LLState_Lobby_MonsterEquip state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterEquip>();
				// Each new request returns to the list view, resets the filter flag and rebuilds
				// the list, then consumes the flag.
				if ( state.startMenu ) {
					SetViewMode( ViewMode.CardList );
					if ( equipboxList != null ) {
						equipboxList.ResetFilterFlag();
						equipboxList.UpdateList ( prefabEquipFrame );
					}
					state.startMenu = false;

					LoadBase.isLoading (false, (object)"MonsterMenuLoading");
				}
			}
			break;
		}
	}

	protected override void destroyControll()
	{
	}

	protected override void SetDetailView( DetailMode mode )
	{
	}

	private System.Collections.IEnumerator OpenListEmptyWindow()
	{
		// Yields one frame at a time until the screen mask has gone inactive.
		while ( ScreenMaskController.getInstance().gameObject.activeSelf ) {
			yield return true;
		}

		// The message must split on commas into at least three parts: the first two go to
		// setActive, and the third labels the right button.
		string[] message = Messages.get( LocationEntityBase<BackGroundFrame>.getInstance().transform , "EquipBox.NoEquip" ).Split( ',' );
		var setting = new Dictionary<DialogController.selector , DialogController.Customize>{
			{ DialogController.selector.right , new DialogController.Customize{
				text = message[2],
				action = ()=>{
					// The right button removes the equip state, closes the dialog and switches to
					// LLState_Lobby_Monster.
					LocationEntityBase<BackGroundFrame>.RemoveLocation(LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterEquip>());
					DialogController.setActive( false , null );
					APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Monster));
				}
				}
			}
		};

		DialogController.setActive( message[0] , message[1] , setting );

		yield break;
	}
}
