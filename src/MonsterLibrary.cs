/*
 * Runs the library screen, which is built once from prefabs that reach the base class by message.
 * Each frame, updateControll waits until the top menu and the needed prefabs are present. It then
 * creates the monster list, the equipment list, both card details, the equipment detail and the
 * filter and sort dialogs, shows the monster list and ends loading. viewMode remembers the last
 * list shown, so details and back buttons return to it, and the sort and filter buttons open
 * dialogs for whichever list it names.
 */
using UnityEngine;

/// <summary>
/// The library (zukan) screen: the monster library list and the equipment list, their filter dialog and details.
/// </summary>
public class MonsterLibrary : MonsterMenuRoot
{
	public enum ViewMode
	{
		CardList,
		EquipList,
		NormalCardDetail,
		TraningCardDetail,
	}

	ViewMode viewMode;
	bool isBuilt;
	MonsterLibraryList libraryList;
	EquipLibraryList equipList;
	MonsterLibraryListTopMenu topMenu;
	LibraryFilterDialog filterDialog;
	LibraryFilterDialog equipFilterDialog;
	EquipSortDialog equipSortDialog;

	/// <summary>
	/// The dialog prefabs are not part of this check; if the filter prefabs are missing, the filter
	/// dialogs are simply not built.
	/// </summary>
	bool IsReadyPrefab { get {
		return topMenu != null && prefabListView && prefabCard && prefabEquipFrame
			&& prefabNormalCardDetail && prefabTraningCardDetail && prefabEquipDetail;
	} }

	public void SetLibraryListTopMenu(MonsterLibraryListTopMenu menu)
	{
		topMenu = menu;
		topMenu.SetBackButtonMethod(gameObject, "GoToCardList");
		topMenu.SetSortAndFilterDialogMethod(OpenSortDialog, OpenFilterDialog);
	}

	/// <summary>
	/// Switches between the monster list and the equipment list.
	/// </summary>
	public void ListChange()
	{
		// Before the screen is built the lists do not exist, so the switch is ignored.
		if (!isBuilt) return;
		SetViewMode(viewMode == ViewMode.CardList ? ViewMode.EquipList : ViewMode.CardList);
		if (viewMode == ViewMode.EquipList) equipList.RestUpdateList(prefabEquipFrame);
		else libraryList.RestUpdateList(prefabCard);
	}

	protected override void updateControll()
	{
		LLState_Lobby_MonsterZukan state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterZukan>();
		// Each later entry loads the library again after a reload of the user's data, as the screen's first load does,
		// and shows the monster list anew.
		if (isBuilt && state.startMenu) {
			// The flag is cleared at once, so the reload starts only once per entry even though
			// the load finishes later.
			state.startMenu = false;
			if (LocationEntityBase<MonsterManager>.getInstance().isReloaded) {
				MonsterManager.loadLibraryData(GoToLibraryList);
			} else {
				GoToLibraryList();
			}
		}
		// Building runs once, on the first frame with every prefab present. The flag is also
		// cleared here so that the first entry does not set off the reload above on the next
		// frame.
		if (isBuilt || !IsReadyPrefab) return;
		isBuilt = true;
		state.startMenu = false;
		ParameterUserProfile.SetVisibilty(false);
		LobbyFooterController.SetVisibilty(false);

		// Both lists use the list-view prefab and hang under this screen's parent, beside it,
		// while the details hang under this screen.
		var game = Instantiate(prefabListView) as GameObject;
		UIControllBase.SetParent(game, transform.parent);
		libraryList = game.AddComponent<MonsterLibraryList>();
		libraryList.SetReceiver(this);
		libraryList.CreateList(prefabCard);

		game = Instantiate(prefabListView) as GameObject;
		UIControllBase.SetParent(game, transform.parent);
		equipList = game.AddComponent<EquipLibraryList>();
		equipList.SetReceiver(this);
		equipList.CreateList(prefabEquipFrame, false);

		game = Instantiate(prefabNormalCardDetail) as GameObject;
		UIControllBase.SetParent(game, transform);
		normalCardDetail = game.AddComponent<NormalCardDetail>();
		normalCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");

		game = Instantiate(prefabTraningCardDetail) as GameObject;
		UIControllBase.SetParent(game, transform);
		traningCardDetail = game.AddComponent<TraningCardDetail>();
		traningCardDetail.SetBackButtonMethod(gameObject, "GoToCardList");

		game = Instantiate(prefabEquipDetail) as GameObject;
		UIControllBase.SetParent(game, transform);
		equipDetail = game.AddComponent<EquipDetail>();
		equipDetail.SetView(false);

		if (prefabDialogWindow && prefabFilterScroll && prefabFilterToggle) {
			filterDialog = LibraryFilterDialog.CreateDialog(prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, libraryList.FilterToggleText, libraryList.FilterToggleKey);
			UIControllBase.SetParent(filterDialog.gameObject, transform);
			equipFilterDialog = LibraryFilterDialog.CreateDialog(prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, equipList.FilterToggleText, equipList.FilterToggleKey);
			UIControllBase.SetParent(equipFilterDialog.gameObject, transform);
		}
		// Unlike the filter dialogs, this dialog has no prefab check; a null result is left
		// unparented, and OpenSortDialog then does nothing.
		equipSortDialog = EquipSortDialog.CreateDialog(prefabDialogWindow, prefabSortScroll, prefabSortButton, equipList.SortButtonText);
		if (equipSortDialog != null) UIControllBase.SetParent(equipSortDialog.gameObject, transform);
		GoToLibraryList();
		LoadBase.isLoading(false, (object)"MonsterMenuLoading");
	}

	void GoToLibraryList()
	{
		if (equipDetail != null) equipDetail.SetView(false);
		libraryList.ResetFilterFlag();
		SetViewMode(ViewMode.CardList);
		libraryList.RestUpdateList(prefabCard);
	}

	protected override void SetDetailView(DetailMode mode)
	{
		SetViewMode(mode == DetailMode.Traning ? ViewMode.TraningCardDetail : ViewMode.NormalCardDetail);
	}

	void SetViewMode(ViewMode mode)
	{
		// Only list modes are remembered, so after a detail viewMode still names the list to
		// return to: CardList, then NormalCardDetail, then GoToCardList shows CardList again.
		bool isList = mode == ViewMode.CardList || mode == ViewMode.EquipList;
		if (isList) viewMode = mode;
		if (libraryList != null) libraryList.SetView(mode == ViewMode.CardList);
		if (equipList != null) equipList.SetView(mode == ViewMode.EquipList);
		if (topMenu != null) {
			topMenu.SetView(isList);
			if (isList) topMenu.SetLisMode(mode);
		}
		if (normalCardDetail != null) normalCardDetail.SetView(mode == ViewMode.NormalCardDetail);
		if (traningCardDetail != null) traningCardDetail.SetView(mode == ViewMode.TraningCardDetail);
	}

	void GoToCardList()
	{
		if (equipDetail != null) equipDetail.SetView(false);
		// Applying the remembered list mode again hides whichever detail is open.
		SetViewMode(viewMode);
	}

	/// <summary>
	/// The equipment list sorts by the dialog's choice; the monster list keeps its library order (LibrarySortDialog opens nothing).
	/// </summary>
	void OpenSortDialog()
	{
		if (viewMode == ViewMode.EquipList && equipSortDialog != null) equipSortDialog.OpenDialog(equipList);
	}

	void OpenFilterDialog()
	{
		// Each list has its own filter dialog, built with that list's toggle texts and keys.
		if (viewMode == ViewMode.EquipList) {
			if (equipFilterDialog != null) equipFilterDialog.OpenDialog(equipList);
		} else if (filterDialog != null) {
			filterDialog.OpenDialog(libraryList);
		}
	}
}
