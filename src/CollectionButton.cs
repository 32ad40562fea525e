/*
 * Shows the library's sort and filter buttons and an opened/total count label, and opens the
 * filter dialog. Five prefab references arrive through the Attach_ handlers in any order.
 * updateControll keeps the step at Init until all five are present, then switches to Running.
 * OpenFilterDialog does nothing until Running. It builds the dialog once from those prefabs and
 * opens it on the LibraryControll found in the scene, passing a copy of that controller's filter
 * flags.
 */
using UnityEngine;

public class CollectionButton : UIControllBase
{
	#region private member
	/// <summary>
	/// Stays Init until every sort and filter prefab has been attached; OpenFilterDialog checks
	/// this before using the prefabs.
	/// </summary>
	CollectionButtonStep step = CollectionButtonStep.Init;

	Object prefabWindow;
	Object prefabSortScroll;
	Object prefabSortButton;
	Object prefabFilterScroll;
	Object prefabFilterToggle;

	UIButton sortBtn;
	UIButton filterBtn;

	Transform _transform;

	LibraryFilterDialog filterDialog;
	#endregion

	public UILabel numLabel;

	/// <summary>
	/// ソート・フィルター用ゲームオブジェクトが揃ったか
	/// </summary>
	/// <value><c>true</c> if this instance is ready sort dialog prefab; otherwise, <c>false</c>.</value>
	protected bool IsReadySortDialogPrefab
	{
		get
		{
			return (prefabWindow && prefabSortScroll && prefabSortButton);
		}
	}
	protected bool IsReadyFilterDialogPrefab
	{
		get
		{
			return (prefabWindow && prefabFilterScroll && prefabFilterToggle);
		}
	}
	/// <summary>
	/// The first argument goes left of the slash; LibraryControll passes (open count, max), so 3
	/// opened of 120 shows "3/120".
	/// </summary>
	public void SetNumLabel(int denominator,int molecular)
	{
		if(numLabel)
		{
			numLabel.text = string.Format("{0}/{1}",denominator,molecular);
		}
	}

	/// <summary>
	/// フィルター用ダイアログを開く
	/// </summary>
	public void OpenFilterDialog()
	{
		if( step != CollectionButtonStep.Running )
		{
			return;
		}
		// The dialog is created once and reused on later clicks. If a prefab is missing,
		// CreateDialog returns null and this retries on the next click.
		if(filterDialog == null)
		{
			filterDialog = LibraryFilterDialog.CreateDialog(prefabWindow,prefabFilterScroll,prefabFilterToggle,
				LibraryControll.FilterToggleText,LibraryControll.FilterToggleText);
			// The dialog is parented next to this object under the same parent, not under the
			// button itself.
			SetParent(filterDialog.gameObject,transform.parent);
		}
		if(filterDialog != null)
		{
			// The LibraryControll is looked up on every open, so its flags reflect the latest
			// filter state.
			var library = GameObject.FindObjectOfType<LibraryControll>();
			filterDialog.OpenDialog(library.gameObject,library.FilterFlags,null);
		}
	}

	void Attach_WindowPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabWindow = arg.gameObject;
	}

	void Attach_SortScrollPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSortScroll = arg.gameObject;
	}

	void Attach_SortButtonPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSortButton = arg.gameObject;
	}

	void Attach_FilterScrollPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabFilterScroll = arg.gameObject;
	}

	void Attach_FilterTogglePrefab(VALVORIASendMessageTelegram arg)
	{
		prefabFilterToggle = arg.gameObject;
	}

	#region CessController members

	// Use this for initialization
	protected override void awakeControll () {
		_transform = base.transform;
		step = CollectionButtonStep.Init;
	}
	
	protected override void startControll () {
		// A label found at this child path replaces any numLabel set in the Inspector.
		Transform _transformBtn = _transform.FindChild("collection_btn/Label");
		if(_transformBtn)
		{
			numLabel = _transformBtn.GetComponent<UILabel>();
		}

		sortBtn = getWidgetContainer<UIButton>("UI_btn_01");
		if(sortBtn != null)
		{
			UILabel sortLabel = sortBtn.GetComponentInChildren<UILabel>();
			sortLabel.text = "ソート";
			AddEventTrigger(sortBtn.gameObject,this,"OpenSortDialog","onClick");
		}

		filterBtn = getWidgetContainer<UIButton>("UI_btn_02");
		if(filterBtn != null)
		{
			UILabel filterLabel = filterBtn.GetComponentInChildren<UILabel>();
			filterLabel.text = "絞り込み";
			AddEventTrigger(filterBtn.gameObject,this,"OpenFilterDialog","onClick");
		}
	}
	
	protected override void updateControll () {

		switch(step)
		{
		case CollectionButtonStep.Init:
			// Both readiness checks share prefabWindow, so the window prefab must also be attached
			// before the step advances.
			if(IsReadySortDialogPrefab && IsReadyFilterDialogPrefab)
				step = CollectionButtonStep.Running;
			break;
		case CollectionButtonStep.Running:
			break;
		}
	}

	#endregion
	public enum CollectionButtonStep
	{
		Init,
		Running,
	}
}
