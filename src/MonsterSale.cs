/*
 * Runs a card and equipment sale screen as a state machine stepped by updateControll. It waits
 * until its prefab fields and top menu are set and startMenu is raised. InitList then builds one
 * group of lists, panels, detail views and dialogs per frame, and the screen reaches Running.
 * ReqSellInventory and ReqSellEquipment add a loader component whose callbacks move step to a wait
 * state; there updateControll polls the shared user data loader, rebuilds the list and returns to
 * Running. SetViewMode switches which list, panel and detail view is visible, and
 * LLState_Lobby_MonsterSale passes in startMenu and preselected ids that are cleared once applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterSale : MonsterMenuRoot
{
	public static readonly int 			sale_max = 10;
	public static readonly int 			material_max = 10;

	/// <summary>
	/// Current screen. CardList and EquipList are the two browsing modes: ListChange toggles
	/// between them, and the sort and filter dialogs respond only to them. The other modes are
	/// entered from sale or detail requests.
	/// </summary>
	public enum ViewMode {
		CardList,
		EquipList,
		SaleExequte,
		SaleEquipExequte,
		NormalCardDetail,
		TraningCardDetail
	};

	private ViewMode							_viewmode;

	/// <summary>
	/// Phase of updateControll's state machine. The callbacks are the only way out of
	/// WaitSellInventory and WaitSellEquipment, since updateControll has no case for them. The
	/// WaitGet steps end by polling the user data loader.
	/// </summary>
	public enum SaleStep
	{
		WaitPrefabLoad,
		ListInit,
		WaitSellInventory,
		WaitGetInventoryList,
		WaitSellEquipment,
		WaitGetEquipmentList,
		Running,
	}

	/// <summary>
	/// InitList handles one value per call and then increments, so this order is the build order.
	/// EquipList needs saleList for the top menu, Detail needs both lists, and the dialogs read the
	/// lists' texts.
	/// </summary>
	public enum ListInitStep
	{
		Start,
		EquipList,
		Execution,
		Detail,
		Dialog,
		EquipDialog,
		End,
	};


	SaleStep						step;
	ListInitStep					listInitStep;

	/// <summary>
	/// Loader for the card sale in flight; each new request destroys the previous component and
	/// adds a fresh one.
	/// </summary>
	LoadJsons_SellInventory					ljSellInventory;
	bool									isSellInventoryError;
	SellInventoryResult						resultSellInventory;

	LoadJsons_SellEquipment					ljSellEquipment;	
	SellEquipmentResult						resultSellEquipment;

	MonsterSaleExecution					saleExecution;
	MonsterSaleList							saleList;
	MonsterSaleListTopMenu					saleListTopMenu;
	TrnMonsterSortDialog					sortDialog;
	TrnMonsterFilterDialog					filterDialog;
	
	EquipSaleExecution						saleEquipExecution;
	EquipSaleList							saleEquipList;
	EquipSortDialog							equipSortDialog;
	EquipFilterDialog						equipFilterDialog;

	/// <summary>
	/// Null until the matching Attach method receives it; WaitPrefabLoad polls these through the
	/// IsReady properties.
	/// </summary>
	UnityEngine.Object						prefabSaleExecution;
	UnityEngine.Object						prefabCardSelect;

	/// <summary>
	/// Each IsReady property uses UnityEngine.Object's implicit bool conversion, which is false for
	/// null or destroyed objects.
	/// </summary>
	protected bool IsReadySortDialogPrefab{get{
			return prefabDialogWindow && prefabSortScroll && prefabSortButton;
	}}
	
	protected bool IsReadyFilterDialogPrefab{get{
			return prefabDialogWindow && prefabFilterScroll && prefabFilterToggle;
	}}
	
	protected bool IsReadyDetailPrefab{get{
		return prefabNormalCardDetail && prefabCardUp && prefabEquipDetail && prefabTraningCardDetail;
	}}
	
	protected bool IsReadyExecutionPregab{get{
			return prefabSaleExecution;
	}}
	
	/// <summary>
	/// Because saleListTopMenu is part of this check, SetSaleListTopMenu must be called with a
	/// non-null menu before the screen can leave WaitPrefabLoad.
	/// </summary>
	protected bool IsReadyListPrefab{get{
		return prefabListView && prefabCard && prefabCardSelect && saleListTopMenu;
	}}

	/// <summary>
	/// Hands the top menu this screen's sort and filter openers. A null menu is still stored, but
	/// it keeps IsReadyListPrefab false.
	/// </summary>
	public void SetSaleListTopMenu(MonsterSaleListTopMenu menu)
	{
		saleListTopMenu = menu;
		if(saleListTopMenu!=null)
		{
			saleListTopMenu.SetSortAndFilterDialogMethod(OpenSortDialog, OpenFilterDialog);
		}
	}

	/// <summary>
	/// Shows the card sale execution panel for the chosen cards; a null or empty array changes
	/// nothing. It needs InitList to have passed its Execution step, since saleExecution is created
	/// there.
	/// </summary>
	public void SalelUnit(MonsterJoin[] mjs)
	{
		if(mjs==null)return;
		Debug.Log("mjs.Length={0}", mjs.Length);
		if(0<mjs.Length)
		{
			SetViewMode(ViewMode.SaleExequte);
			saleExecution.SetSalelUnit(mjs);
		}
	}

	/// <summary>
	/// Equipment counterpart of SalelUnit, using saleEquipExecution and the SaleEquipExequte view.
	/// </summary>
	public void SalelEquip(EquipJoin[] ejs)
	{
		if(ejs==null)return;
		Debug.Log("ejs.Length={0}", ejs.Length);
		if(0<ejs.Length)
		{
			SetViewMode(ViewMode.SaleEquipExequte);
			saleEquipExecution.SetSalelEquip(ejs);
		}
	}

	/// <summary>
	/// Starts a card sale only while Running, so a request made while another is pending is
	/// ignored. The ids are kept because OnSellInventoryResult uses their count.
	/// </summary>
	public void ReqSellInventory(int[] inventory_ids)
	{
		if(step!=SaleStep.Running)return;
		// 自前でロードするらしい？
		if(ljSellInventory!=null)
		{
			// The old loader is destroyed so it and its callbacks don't stay attached next to the
			// new one.
			Destroy(ljSellInventory);
		}

		sale_inventory_ids = inventory_ids;
			
		ljSellInventory = gameObject.AddComponent<LoadJsons_SellInventory>();
		ljSellInventory.onFinish = OnSellInventoryResult;
		ljSellInventory.onError = OnSellInventoryError;

		ljSellInventory.inventory_ids.Clear();
		ljSellInventory.inventory_ids.AddRange(inventory_ids);

		CommunicationDialog();

		isSellInventoryError = false;
		
		// No update case handles this step, so the screen idles and refuses further sell requests
		// and list changes until onFinish or onError fires.
		step = SaleStep.WaitSellInventory;
		
	}
	
	/// <summary>
	/// Mirrors ReqSellInventory for equipment, but the ids are not kept: the equipment result path
	/// rebuilds saleEquipList instead of removing a counted number of items.
	/// </summary>
	public void ReqSellEquipment(int[] equipment_ids)
	{
		if(step!=SaleStep.Running)return;
		// 自前でロードするらしい？
		if(ljSellEquipment!=null)
		{
			Destroy(ljSellEquipment);
		}

		ljSellEquipment = gameObject.AddComponent<LoadJsons_SellEquipment>();
		ljSellEquipment.onFinish = OnSellEquipmentResult;
		ljSellEquipment.onError = OnSellEquipmentError;

		ljSellEquipment.equip_ids.Clear();
		ljSellEquipment.equip_ids.AddRange(equipment_ids);

		CommunicationDialog();

		step = SaleStep.WaitSellEquipment;
	}

	/// <summary>
	/// Toggles between the card and equipment lists while Running; in any other view mode it does
	/// nothing. Switching to equipment resets mSortEquipType to 0 and rebuilds with
	/// prefabEquipFrame, while the card list is rebuilt with prefabCard.
	/// </summary>
	public void ListChange()
	{
		if(step!=SaleStep.Running)return;
		switch(_viewmode)
		{
		case ViewMode.CardList:
			SetViewMode(ViewMode.EquipList);
			if(saleEquipList!=null)
			{
				saleEquipList.mSortEquipType = 0;
				saleEquipList.RestUpdateList(prefabEquipFrame);
			}
			break;
		case ViewMode.EquipList:
			SetViewMode(ViewMode.CardList);
			if(saleList!=null)
			{
				saleList.RestUpdateList(prefabCard);
			}
			break;
		}
	}

	/// <summary>
	/// Receives the loaded execution prefab through a telegram. InitList instantiates this one
	/// prefab twice, once for cards and once for equipment.
	/// </summary>
	private void Attatch_SaleExecutionPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSaleExecution = arg.gameObject;
	}

	/// <summary>
	/// Receives the selection-mark prefab that both lists instantiate in InitList; it also gates
	/// IsReadyListPrefab.
	/// </summary>
	private void Attach_CardSelectPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabCardSelect = arg.gameObject;
	}

	/// <summary>
	/// Called once per frame from ListInit and takes seven calls. Start, EquipList, Execution,
	/// Detail, Dialog and EquipDialog each build their objects and advance, and the seventh call
	/// sees End and returns true. It does not increment on that call, so later calls keep returning
	/// true.
	/// </summary>
	private bool InitList()
	{
		GameObject game;
		switch(listInitStep)
		{
		case ListInitStep.Start:
			// The lobby profile bar and footer are hidden for the whole sale screen; every
			// SetViewMode branch hides them again.
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			game = Instantiate(prefabListView) as GameObject;
			// Both lists are parented to this object's parent. The execution panels, detail views
			// and dialogs are parented to this transform.
			UIControllBase.SetParent(game, transform.parent);
			
			saleList = game.AddComponent<MonsterSaleList>();
			saleList.SetReceiver(this, saleListTopMenu);
			saleList.UpdateNonSelectInfo();
			
			saleList.CreateList(prefabCard, false);
			saleList.CreateSelectMark(prefabCardSelect);
			
			break;
		case ListInitStep.EquipList:
			
			game = Instantiate(prefabListView) as GameObject;
			UIControllBase.SetParent(game, transform.parent);

			saleEquipList = game.AddComponent<EquipSaleList>();
			saleEquipList.SetReceiver(this, saleListTopMenu);
			saleEquipList.UpdateNonSelectInfo();

			saleEquipList.CreateList(prefabCard, false);
			saleEquipList.CreateSelectMark(prefabCardSelect);
			// Created hidden, so the card list is the one shown until SetViewMode chooses.
			saleEquipList.SetView(false, true);
			
			// Needs saleList from the Start step, which is why EquipList runs after it.
			saleListTopMenu.SetSaleList(saleList, saleEquipList);
			break;
		case ListInitStep.Execution:
			
			game = Instantiate(prefabSaleExecution) as GameObject;
			UIControllBase.SetParent(game, transform);
			
			saleExecution = game.AddComponent<MonsterSaleExecution>();
			// Both execution panels start hidden and report back through SetReceiver; SalelUnit
			// and SalelEquip show them later.
			saleExecution.SetView(false, false);
			saleExecution.SetReceiver(this);

			game = Instantiate(prefabSaleExecution) as GameObject;
			UIControllBase.SetParent(game, transform);

			saleEquipExecution = game.AddComponent<EquipSaleExecution>();
			saleEquipExecution.SetView(false, false);
			saleEquipExecution.SetReceiver(this);

			break;

		case ListInitStep.Detail:
			game = Instantiate(prefabNormalCardDetail) as GameObject;
			UIControllBase.SetParent(game, transform);
			normalCardDetail = game.AddComponent<NormalCardDetail>();
			normalCardDetail.SetView(false);
			// The string names this class's public GoToCardList, so that method's name must stay
			// in step with it. Both card detail views are bound to saleList.
			normalCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");
			normalCardDetail.RegisterList(saleList);

			game = Instantiate(prefabTraningCardDetail) as GameObject;
			UIControllBase.SetParent(game, transform);
			traningCardDetail = game.AddComponent<TraningCardDetail>();
			traningCardDetail.SetView(false);
			traningCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");
			traningCardDetail.RegisterList(saleList);
				
			game = Instantiate(prefabCardUp) as GameObject;
			UIControllBase.SetParent(game, transform);
			cardUpWindow = game.AddComponent<CardUpWindow>();
			cardUpWindow.SetView(false);
			// Only the normal detail view gets the card-up window.
			normalCardDetail.SetCardUpWindow(cardUpWindow);
			
			game = Instantiate(prefabEquipDetail) as GameObject;
			UIControllBase.SetParent(game, transform);
			equipDetail = game.AddComponent<EquipDetail>();
			equipDetail.SetView(false);
			equipDetail.RegisterList(saleEquipList);

			break;
		case ListInitStep.Dialog:

			// Dialog labels and keys come from saleList, so the list must already exist when this
			// step runs.
			sortDialog = TrnMonsterSortDialog.CreateDialog(
				prefabDialogWindow, prefabSortScroll, prefabSortButton, saleList.SortButtonText);
			filterDialog = TrnMonsterFilterDialog.CreateDialog(
				prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, saleList.FilterToggleText, saleList.FilterToggleKey);

			UIControllBase.SetParent(sortDialog.gameObject, transform);
			UIControllBase.SetParent(filterDialog.gameObject, transform);

			break;
		
		case ListInitStep.EquipDialog:
			equipSortDialog = EquipSortDialog.CreateDialog(
				prefabDialogWindow, prefabSortScroll, prefabSortButton, saleEquipList.SortButtonText);
			equipFilterDialog = EquipFilterDialog.CreateDialog(
				prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, saleEquipList.FilterToggleText, saleEquipList.FilterToggleKey);

			UIControllBase.SetParent(equipSortDialog.gameObject, transform);
			UIControllBase.SetParent(equipFilterDialog.gameObject, transform);
			
			break;

		case ListInitStep.End:
			return true;
		}
		
		listInitStep++;
		return false;
	}

	/// <summary>
	/// Stores the mode and sets visibility for every panel that exists so far, null-checking each
	/// one. List modes show the top menu and pass it the mode. Detail modes hide every list and the
	/// top menu. The two execute modes keep their list visible behind the execution panel and leave
	/// the top menu's list mode as it was.
	/// </summary>
	private void SetViewMode(ViewMode mode)
	{
		_viewmode = mode;
		switch(_viewmode)
		{
		case ViewMode.CardList:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);

			if(saleExecution!=null)
			{
				saleExecution.SetView(false, true);
			}
			if(saleEquipExecution!=null)
			{
				saleEquipExecution.SetView(false, true);
			}
			if(saleList!=null)
			{
				saleList.SetView(true, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(false, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(true);
				saleListTopMenu.SetLisMode(_viewmode);
				saleListTopMenu.UpdateMenu();
			}
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(false);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(false);
			}
			break;
		case ViewMode.EquipList:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			if(saleExecution!=null)
			{
				saleExecution.SetView(false, true);
			}
			if(saleEquipExecution!=null)
			{
				saleEquipExecution.SetView(false, true);
			}
			if(saleList!=null)
			{
				saleList.SetView(false, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(true, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(true);
				saleListTopMenu.SetLisMode(_viewmode);
				saleListTopMenu.UpdateMenu();
			}
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(false);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(false);
			}
			break;
		case ViewMode.NormalCardDetail:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			if(saleExecution!=null)
			{
				saleExecution.SetView(false, true);
			}
			if(saleEquipExecution!=null)
			{
				saleEquipExecution.SetView(false, true);
			}
			
			if(saleList!=null)
			{
				saleList.SetView(false, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(false, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(false);
			}
			
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(true);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(false);
			}
			break;
		
		case ViewMode.TraningCardDetail:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			if(saleExecution!=null)
			{
				saleExecution.SetView(false, true);
			}
			if(saleEquipExecution!=null)
			{
				saleEquipExecution.SetView(false, true);
			}
			
			if(saleList!=null)
			{
				saleList.SetView(false, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(false, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(false);
			}
			
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(false);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(true);
			}
			break;

		case ViewMode.SaleExequte:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			if(saleExecution!=null)
			{
				saleExecution.SetView(true, true);
			}
			if(saleEquipExecution!=null)
			{
				saleEquipExecution.SetView(false, true);
			}
			
			if(saleList!=null)
			{
				saleList.SetView(true, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(false, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(true);
			}
			
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(false);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(false);
			}
			break;

		case ViewMode.SaleEquipExequte:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			
			if(saleExecution!=null)
			{
				saleExecution.SetView(false, true);
			}
			if(saleEquipExecution!=null)
			{				
				saleEquipExecution.SetView(true, false);
			}
			
			if(saleList!=null)
			{
				saleList.SetView(false, true);
			}
			if(saleEquipList!=null)
			{
				saleEquipList.SetView(true, true);
			}
			if(saleListTopMenu!=null)
			{
				saleListTopMenu.SetView(true);
			}
			
			if(normalCardDetail!=null)
			{
				normalCardDetail.SetView(false);
			}
			if(traningCardDetail!=null)
			{
				traningCardDetail.SetView(false);
			}
			break;
		}
	}

	/// <summary>
	/// Back target for the detail views: switches to the card list and rebuilds it with prefabCard.
	/// A locked kept card from the enhancement event is checked after that rebuild.
	/// </summary>
	public void GoToCardList()
	{
		SetViewMode(ViewMode.CardList);

		if(saleList!=null)
		{
			saleList.RestUpdateList(prefabCard);
			
			//進化ボタンで遷移してきたか
			if(APEvent_Lobby_MonsterKyouka.keepUcc != null)
			{
				//ロックされているか？
				if(APEvent_Lobby_MonsterKyouka.keepUcc.monsterJoin.trn.locked == true)
				{
					//チェック
					saleList.checkSelected(APEvent_Lobby_MonsterKyouka.keepUcc);
				}
			}
		}
	}
	
	/// <summary>
	/// Equipment counterpart of GoToCardList, rebuilt with prefabEquipFrame and without the
	/// kept-card check.
	/// </summary>
	private void GoToEquipList()
	{
		SetViewMode(ViewMode.EquipList);
		
		if(saleEquipList!=null)
		{
			saleEquipList.RestUpdateList(prefabEquipFrame);
		}
	}
	
	/// <summary>
	/// Returns to the card list once a card sale's data has reloaded; GoToSellEquipResult does the
	/// same for equipment.
	/// </summary>
	private void GoToSellResult(SellInventoryResult result=null)
	{
		SetViewMode(ViewMode.CardList);
	}
	
	private void GoToSellEquipResult(SellEquipmentResult result=null)
	{
		SetViewMode(ViewMode.EquipList);
	}

	/// <summary>
	/// True only when mj and its trn exist and trn.id equals the id; null input gives false.
	/// </summary>
	private bool CheckUserInventoryId(MonsterJoin mj, int user_inventory_id)
	{
		if(mj!=null && mj.trn!=null && mj.trn.id == user_inventory_id)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ids of the card sale in flight, set by ReqSellInventory and read by OnSellInventoryResult.
	/// </summary>
	int[] sale_inventory_ids; 
	/// <summary>
	/// Success callback: reloads monster data and waits in WaitGetInventoryList until the user data
	/// loader finishes. For example, selling three cards passes 3 to saleList.RemoveItemBase before
	/// the full list update starts.
	/// </summary>
	private void OnSellInventoryResult(SellInventoryResult result)
	{
		MonsterManager.Reload(false);
		
		step = SaleStep.WaitGetInventoryList;
		
		saleList.lastmonsterjoin = null;
		saleList.RemoveItemBase(sale_inventory_ids.Length);
		
		// リスト全更新
		saleList.UpdateHavingCardStep_SetStart();
	}

	/// <summary>
	/// Goes straight back to Running so new requests are accepted; no list is touched.
	/// </summary>
	private void OnSellInventoryError()
	{
		isSellInventoryError = true;
		step = SaleStep.Running;
		
	}



	/// <summary>
	/// Equipment success path: reloads like the card path and waits in WaitGetEquipmentList.
	/// Nothing is removed here, and saleEquipList is rebuilt once loading ends.
	/// </summary>
	private void OnSellEquipmentResult(SellEquipmentResult result)
	{
		Debug.Log("OnSellEquipmentResult");

		MonsterManager.Reload(false);
		
		step = SaleStep.WaitGetEquipmentList;
	}

	/// <summary>
	/// Goes back to Running without touching saleEquipList.
	/// </summary>
	private void OnSellEquipmentError()
	{
		step = SaleStep.Running;
	}

	private void CommunicationDialog()
	{
	}

	/// <summary>
	/// Handed to the top menu by SetSaleListTopMenu. It opens the dialog for the current list mode
	/// and does nothing in execute or detail modes, even though the top menu stays visible in
	/// execute modes.
	/// </summary>
	private void OpenSortDialog()
	{
		switch(_viewmode)
		{
		case ViewMode.CardList:
			sortDialog.OpenDialog(saleList);
			break;
		case ViewMode.EquipList:
			equipSortDialog.OpenDialog(saleEquipList);
			break;
		}
	}

	private void OpenFilterDialog()
	{
		switch(_viewmode)
		{
		case ViewMode.CardList:
			filterDialog.OpenDialog(saleList);
			break;
		case ViewMode.EquipList:
			equipFilterDialog.OpenDialog(saleEquipList);
			break;
		}
	}
	
	/// <summary>
	/// Puts the state machine at WaitPrefabLoad and adds the APEvent_Lobby_MonsterKyouka component,
	/// whose static keepUcc GoToCardList reads.
	/// </summary>
	protected override void awakeControll()
	{
		step = SaleStep.WaitPrefabLoad;

		gameObject.AddComponent<APEvent_Lobby_MonsterKyouka>();
	}
	
	protected override void startControll()
	{

	}

	
	protected override void updateControll()
	{
		switch(step)
		{
		case SaleStep.WaitPrefabLoad:
			
			if(IsReadyListPrefab &&
			 IsReadyDetailPrefab &&
			 IsReadyExecutionPregab)
			{
				
				// Ready prefabs are not enough: list building also waits for startMenu, which is
				// cleared here so the request is consumed once.
				LLState_Lobby_MonsterSale DefaultParameter = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterSale>();
				
				if(DefaultParameter.startMenu == true)
				{
					step = SaleStep.ListInit;
					listInitStep = ListInitStep.Start;
					DefaultParameter.startMenu = false;
				}
			}
			
			break;
			
		case SaleStep.ListInit:
			if(InitList())
			{
				LLState_Lobby_MonsterSale DefaultParameter = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterSale>();
				
				// A non-zero equipment id opens the equipment list with that item preselected;
				// otherwise the card list opens. For example, sale_userEquipmentId 0 and
				// sale_userInventoryId 42 open the card list and pass 42 to
				// saleList.SetResSelectionId.
				if(DefaultParameter.sale_userEquipmentId != 0)
				{
					SetViewMode(ViewMode.EquipList);
					
					if(saleList != null)
					{
						// The list not being opened is reset as well, so both start without
						// filters or multi-selection.
						saleList.ResetFilterFlag();
						saleList.ResetMultiSelect();
						saleList.UpdateNonSelectInfo();
						
					}
					
					if(saleEquipList != null)
					{
						saleEquipList.SetResSelectionId(DefaultParameter.sale_userEquipmentId);
						saleEquipList.ResetFilterFlag();
						saleEquipList.ResetMultiSelect();
						saleEquipList.UpdateNonSelectInfo();
						
						saleEquipList.UpdateList(prefabEquipFrame);
					}
					
				}
				else
				{
					SetViewMode(ViewMode.CardList);
					
					if(saleList != null)
					{
						saleList.SetResSelectionId(DefaultParameter.sale_userInventoryId);
						saleList.ResetFilterFlag();
						saleList.ResetMultiSelect();
						saleList.UpdateNonSelectInfo();
						
						saleList.UpdateList(prefabCard);
					}
					
					if(saleEquipList != null)
					{						
						saleEquipList.ResetFilterFlag();
						saleEquipList.ResetMultiSelect();
						saleEquipList.UpdateNonSelectInfo();
					}
					
				}
				
				// Both ids are zeroed after use, so a later startMenu without new ids opens the
				// card list.
				step = SaleStep.Running;
				DefaultParameter.sale_userInventoryId = 0;
				DefaultParameter.sale_userEquipmentId = 0;
				
				LoadBase.isLoading(false, "MonsterMenuLoading");
			}
			
			break;
			
		case SaleStep.WaitGetInventoryList:
			// Polls the shared user data loader each frame; the step stays here until it reports
			// loaded.
			if(ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded())
			{
				Debug.Log("WaitGetInventoryList end");
				step = SaleStep.Running;
				
				DialogController.setActive(false);
				
				if(saleList != null)
				{
					saleList.ResetMultiSelect();
					// The filter flags are saved, cleared for the rebuild, restored and reapplied
					// through FilterListRef, so the refreshed list shows the same filter as before
					// the sale.
					saleList.PushFilterFlag();
					saleList.ResetFilterFlag();
					saleList.UpdateList(prefabCard);
					saleList.PopFilterFlag();
					saleList.FilterListRef(saleList.FilterFlags);
				}
				
				GoToSellResult(null);
			}
			break;
		case SaleStep.WaitGetEquipmentList:
			if(ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded())
			{
				Debug.Log("WaitGetEquipmentList end");
				
				step = SaleStep.Running;
				
				DialogController.setActive(false);
				
				if(saleEquipList != null)
				{
					saleEquipList.ResetMultiSelect();
				}
				
				// Rebuilt unfiltered with prefabEquipFrame; unlike the card path, no filter flags
				// are restored.
				if(saleEquipList != null)
				{
					saleEquipList.UpdateList(prefabEquipFrame);
				}
				
				GoToSellEquipResult(null);
			}
			break;
		case SaleStep.Running:
		{
			// A new startMenu while Running reapplies the ListInit opening logic without
			// rebuilding the UI, then clears startMenu and both ids.
			LLState_Lobby_MonsterSale DefaultParameter = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterSale>();
			
			if(DefaultParameter.startMenu == true)
			{
				if(DefaultParameter.sale_userEquipmentId != 0)
				{
					SetViewMode(ViewMode.EquipList);
					
					if(saleList != null)
					{
						saleList.ResetFilterFlag();
						saleList.ResetMultiSelect();
						saleList.UpdateNonSelectInfo();
						
					}
					
					if(saleEquipList != null)
					{
						saleEquipList.SetResSelectionId(DefaultParameter.sale_userEquipmentId);
						saleEquipList.ResetFilterFlag();
						saleEquipList.ResetMultiSelect();
						saleEquipList.UpdateNonSelectInfo();
						
						saleEquipList.UpdateList(prefabEquipFrame);
					}
					
				}
				else
				{
					SetViewMode(ViewMode.CardList);
					
					if(saleList != null)
					{
						saleList.SetResSelectionId(DefaultParameter.sale_userInventoryId);
						saleList.ResetFilterFlag();
						saleList.ResetMultiSelect();
						saleList.UpdateNonSelectInfo();
						
						saleList.UpdateList(prefabCard);
					}
					
					if(saleEquipList != null)
					{						
						saleEquipList.ResetFilterFlag();
						saleEquipList.ResetMultiSelect();
						saleEquipList.UpdateNonSelectInfo();
					}
					
				}
				
				DefaultParameter.startMenu = false;
				DefaultParameter.sale_userInventoryId = 0;
				DefaultParameter.sale_userEquipmentId = 0;
				
				LoadBase.isLoading(false, "MonsterMenuLoading");
			}
			
			break;
		}
		}		
	}

	protected override void destroyControll()
	{
		
	}

	/// <summary>
	/// Normal and Traning map to their detail view modes; any other DetailMode leaves the view
	/// unchanged.
	/// </summary>
	protected override void SetDetailView(DetailMode mode)
	{
		DetailMode _mode = mode;
		switch(_mode)
		{
		case DetailMode.Normal:
			SetViewMode(ViewMode.NormalCardDetail);
			break;
		case DetailMode.Traning:
			SetViewMode(ViewMode.TraningCardDetail);
			break;
		}
	}
}
