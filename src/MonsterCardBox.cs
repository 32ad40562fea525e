/*
 * The screen is built once, on the first update where every prefab is assigned: the list, two
 * detail panels, the card-up window, and the sort and filter dialogs, all tied to the one list.
 * Each later raise of the state's startMenu clears the list's filters and last monster and shows
 * the list again. SetDetailView and GoToCardList move between list and detail by toggling views,
 * never by rebuilding.
 */
using UnityEngine;

/// <summary>
/// The monster box screen: the owned monsters' list with its sort and filter dialogs, and a card's
/// detail (the big card, the lock, and the sale and strengthening buttons of the card box mode).
/// </summary>
public class MonsterCardBox : MonsterMenuRoot
{
	bool isBuilt;
	MonsterCardBoxList cardList;
	TrnMonsterListTopMenuBase topMenu;
	TrnMonsterSortDialog sortDialog;
	TrnMonsterFilterDialog filterDialog;

	bool IsReadyPrefab { get {
		return prefabListView && prefabCard && prefabNormalCardDetail && prefabTraningCardDetail && prefabCardUp
			&& prefabDialogWindow && prefabSortScroll && prefabSortButton && prefabFilterScroll && prefabFilterToggle;
	} }

	protected override void updateControll()
	{
		LLState_Lobby_MonsterCardBox state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterCardBox>();
		// Each later entry shows the list of what is held anew, as the evolution's list does.
		if (isBuilt && state.startMenu) {
			// The flag is cleared at once, so one raise gives one refresh of the list.
			state.startMenu = false;
			cardList.ResetFilterFlag();
			cardList.lastmonsterjoin = null;
			GoToCardList();
		}
		if (isBuilt || !IsReadyPrefab) return;
		// isBuilt is set before the build so it runs once even if a step below fails.
		isBuilt = true;
		// The first GoToCardList below already shows the list, so a startMenu raised before the
		// build needs no second refresh.
		state.startMenu = false;
		ParameterUserProfile.SetVisibilty(false);
		LobbyFooterController.SetVisibilty(false);

		var game = Instantiate(prefabListView) as GameObject;
		UIControllBase.SetParent(game, transform.parent);
		cardList = game.AddComponent<MonsterCardBoxList>();
		cardList.SetReceiver(this);
		cardList.CreateList(prefabCard, false);

		game = Instantiate(prefabNormalCardDetail) as GameObject;
		UIControllBase.SetParent(game, transform);
		normalCardDetail = game.AddComponent<NormalCardDetail>();
		normalCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");
		// Both detail panels share the box's list, so a change made in a detail is seen by the
		// list.
		normalCardDetail.RegisterList(cardList);

		game = Instantiate(prefabTraningCardDetail) as GameObject;
		UIControllBase.SetParent(game, transform);
		traningCardDetail = game.AddComponent<TraningCardDetail>();
		traningCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");
		traningCardDetail.RegisterList(cardList);

		game = Instantiate(prefabCardUp) as GameObject;
		UIControllBase.SetParent(game, transform);
		cardUpWindow = game.AddComponent<CardUpWindow>();
		cardUpWindow.SetView(false);
		// The card-up window starts hidden and goes only to the normal detail.
		normalCardDetail.SetCardUpWindow(cardUpWindow);

		sortDialog = TrnMonsterSortDialog.CreateDialog(prefabDialogWindow, prefabSortScroll, prefabSortButton, cardList.SortButtonText);
		filterDialog = TrnMonsterFilterDialog.CreateDialog(prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, cardList.FilterToggleText, cardList.FilterToggleKey);
		UIControllBase.SetParent(sortDialog.gameObject, transform);
		UIControllBase.SetParent(filterDialog.gameObject, transform);

		// The top menu is optional and may be inactive; without it, sort and filter cannot be
		// opened.
		topMenu = GetComponentInChildren<TrnMonsterListTopMenuBase>(true);
		if (topMenu != null) {
			topMenu.SetSortAndFilterDialogMethod(OpenSortDialog, OpenFilterDialog);
		}
		GoToCardList();
		LoadBase.isLoading(false, (object)"MonsterMenuLoading");
	}

	protected override void SetDetailView(DetailMode mode)
	{
		cardList.SetView(false);
		if (topMenu != null) topMenu.SetView(false);
		// Only the panel for the mode is shown; any other mode leaves both hidden.
		normalCardDetail.SetView(mode == DetailMode.Normal);
		traningCardDetail.SetView(mode == DetailMode.Traning);
	}

	void GoToCardList()
	{
		normalCardDetail.SetView(false);
		traningCardDetail.SetView(false);
		if (topMenu != null) topMenu.SetView(true);
		cardList.SetView(true);
		// The list is refilled each time it is shown, so it reflects what is held now.
		cardList.UpdateList(prefabCard);
	}

	void OpenSortDialog()
	{
		sortDialog.OpenDialog(cardList);
	}

	void OpenFilterDialog()
	{
		filterDialog.OpenDialog(cardList);
	}
}
