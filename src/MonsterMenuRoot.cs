using UnityEngine;

/// <summary>
/// Base of the monster menus (team, strengthening, evolution, sale, equipment box): the prefabs
/// that their lists, dialogs and details are made from, and the card details they share.
/// </summary>
public abstract class MonsterMenuRoot : UIControllBase
{
	protected UnityEngine.Object prefabListView;
	protected UnityEngine.Object prefabCard;
	protected UnityEngine.Object prefabEquipFrame;
	protected UnityEngine.Object prefabCircleBg;
	protected UnityEngine.Object prefabDialogWindow;
	protected UnityEngine.Object prefabSortScroll;
	protected UnityEngine.Object prefabSortButton;
	protected UnityEngine.Object prefabFilterScroll;
	protected UnityEngine.Object prefabFilterToggle;
	protected UnityEngine.Object prefabNormalCardDetail;
	protected UnityEngine.Object prefabTraningCardDetail;
	protected UnityEngine.Object prefabEvolutionDetail;
	protected UnityEngine.Object prefabEquipDetail;
	protected UnityEngine.Object prefabCardUp;
	protected UnityEngine.Object prefabCardSelect;

	protected NormalCardDetail normalCardDetail;
	protected TraningCardDetail traningCardDetail;
	protected EquipDetail equipDetail;
	protected CardUpWindow cardUpWindow;
	protected EvolutionMaterialDetail materialDetail;

	/// <summary>
	/// Shows the menu's detail view of the given kind.
	/// </summary>
	protected abstract void SetDetailView(DetailMode mode);

	/// <summary>
	/// Opens the card's detail: a fighting card (type 0) in the normal detail with mode, any other
	/// card in the training detail.
	/// </summary>
	public void SelectUnitDetail(MonsterJoin mj, NormalCardDetail.ViewMode mode)
	{
		if (mj == null || mj.mst == null) {
			return;
		}
		if (mj.mst.type == 0 || traningCardDetail == null) {
			SetDetailView(DetailMode.Normal);
			if (normalCardDetail != null) {
				normalCardDetail.SetViewMode(mode);
				normalCardDetail.SetMonsterJoin(mj);
			}
		} else {
			SetDetailView(DetailMode.Traning);
			switch (mode) {
			case NormalCardDetail.ViewMode.CardBox: traningCardDetail.SetViewMode(TraningCardDetail.ViewMode.CardBox); break;
			case NormalCardDetail.ViewMode.Library: traningCardDetail.SetViewMode(TraningCardDetail.ViewMode.Library); break;
			default: traningCardDetail.SetViewMode(TraningCardDetail.ViewMode.Normal); break;
			}
			traningCardDetail.SetMonsterJoin(mj);
		}
	}

	public void SetNormalDetailOkAction(System.Action<MonsterJoin> action)
	{
		if (normalCardDetail != null) normalCardDetail.SetOkButtonAction(action);
		if (traningCardDetail != null) traningCardDetail.SetOkButtonAction(action);
	}

	/// <summary>
	/// Opens the equipment detail over the menu.
	/// </summary>
	public void SelectEquipDetail(EquipJoin ej, EquipDetail.ViewMode mode)
	{
		if (ej == null || ej.mst == null || equipDetail == null) {
			return;
		}
		equipDetail.SetView(true);
		equipDetail.SetViewMode(mode);
		equipDetail.SetEquipJoin(ej);
	}

	public void SetEquipDetailOkAction(System.Action<EquipJoin> action)
	{
		if (equipDetail != null) equipDetail.SetOkButtonAction(action);
	}

	public void SetReturnViewAction(System.Action<EquipJoin> action)
	{
		if (equipDetail != null) equipDetail.SetReturnViewAction(action);
	}

	/// <summary>
	/// Whether the equipment about to be shown in the detail may not be picked (no OK button).
	/// </summary>
	public void SetNotSelectFlag(bool flag)
	{
		if (equipDetail != null) equipDetail.mNotSelectFlag = flag;
	}

	void Attach_ListViewPrefab(VALVORIASendMessageTelegram arg) { prefabListView = arg.gameObject; }
	void Attach_CardPrefab(VALVORIASendMessageTelegram arg) { prefabCard = arg.gameObject; }
	void Attach_EquipFramePrefab(VALVORIASendMessageTelegram arg) { prefabEquipFrame = arg.gameObject; }
	void Attach_CircleBgPrefab(VALVORIASendMessageTelegram arg) { prefabCircleBg = arg.gameObject; }
	void Attach_DialogWindowPrefab(VALVORIASendMessageTelegram arg) { prefabDialogWindow = arg.gameObject; }
	void Attach_SortScrollPrefab(VALVORIASendMessageTelegram arg) { prefabSortScroll = arg.gameObject; }
	void Attach_SortButtonPrefab(VALVORIASendMessageTelegram arg) { prefabSortButton = arg.gameObject; }
	void Attach_FilterScrollPrefab(VALVORIASendMessageTelegram arg) { prefabFilterScroll = arg.gameObject; }
	void Attach_FilterTogglePrefab(VALVORIASendMessageTelegram arg) { prefabFilterToggle = arg.gameObject; }
	void Attach_NormalCardDetailPrefab(VALVORIASendMessageTelegram arg) { prefabNormalCardDetail = arg.gameObject; }
	void Attach_TraningCardDetailPrefab(VALVORIASendMessageTelegram arg) { prefabTraningCardDetail = arg.gameObject; }
	void Attach_EvolutionDetailPrefab(VALVORIASendMessageTelegram arg) { prefabEvolutionDetail = arg.gameObject; }
	void Attach_EquipDetailPrefab(VALVORIASendMessageTelegram arg) { prefabEquipDetail = arg.gameObject; }
	void Attach_CardUpPrefab(VALVORIASendMessageTelegram arg) { prefabCardUp = arg.gameObject; }
	void Attach_CardSelectPrefab(VALVORIASendMessageTelegram arg) { prefabCardSelect = arg.gameObject; }
}
