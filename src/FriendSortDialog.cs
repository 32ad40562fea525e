/*
 * A popup that lists sort options as toggle buttons in a scrolling grid and sends the chosen index
 * to a receiver with SendMessage("Sort", index). CreateSortDialog puts a scroll instance named
 * "SortScroll" under the dialog before adding this component, because awakeControll looks for that
 * name to find the grid that CreateButton fills. OpenDialog stores the receiver, shows the dialog,
 * turns on the current option, and starts a 0.3 second lock during which CloseDialog is ignored.
 * The lock is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSortDialog : UIControllBase
{
	UIPanel uiPanel = null;
	UIButton closeBtn = null;
	GameObject scrollObj = null;
	UIPanel uiScrollPanel = null;
	UIGrid uiScrollGrid = null;
	bool gridRepositionFinish;
	static bool closeLock;

	List<string> sortButtonNames;
	List<GameObject> sortButtons;

	GameObject receiverObject = null;

	private Animator animator = null;

	/// <summary>
	/// Turns on every toggle under the button at that index; the index must be within the range of
	/// sortButtons.
	/// </summary>
	private void SetToggle(int activeToggle){
		foreach(var uiToggle in sortButtons[activeToggle].GetComponentsInChildren<UIToggle>()){
			uiToggle.value = true;
		}
	}
	/// <summary>
	/// Selects the first button whose own UIToggle is on. If there is no such button or no
	/// receiver, nothing is sent, but the dialog still tries to close.
	/// </summary>
	private void OnSortButton(){
		int selectedSortIndex = -1;
		for(int i=0;i<sortButtons.Count;i++){
			var goBtn = sortButtons [i];
			var toggle = goBtn.GetComponent<UIToggle> ();
			if (toggle != null && toggle.value == true) {
				selectedSortIndex = i;
				break;
			}
		}
		if (selectedSortIndex > -1 && receiverObject != null) {
			receiverObject.SendMessage ("Sort",selectedSortIndex);
		}
		CloseDialog ();
	}

	private void UIPanelStatic(bool value)
	{
	}

	/// <summary>
	/// Asks the grid to sort and lay out its children; OnRepositionGrid sets the flag when the grid
	/// reports that it has finished.
	/// </summary>
	private void UIReposition()
	{
		uiScrollGrid.sorted = true;
		gridRepositionFinish = false;
		uiScrollGrid.onReposition = OnRepositionGrid;
		uiScrollGrid.repositionNow = true;
	}

	private void OnRepositionGrid()
	{
		gridRepositionFinish = true;
	}

	private void refreshUIPanelStatic()
	{
		StartCoroutine (RepositionCoroutine ());
	}
		

	/// <summary>
	/// Waits one frame, starts the reposition, then waits until the grid's callback has fired, plus
	/// one more frame.
	/// </summary>
	IEnumerator RepositionCoroutine()
	{
		UIPanelStatic (false);
		yield return 0;
		UIReposition ();
		yield return 0;
		while(!gridRepositionFinish){
			yield return 0;
		}
		yield return 0;
		UIPanelStatic (true);
	}

	protected override void awakeControll()
	{
		animator = GetComponent<Animator>();
		if(animator != null){
			animator.enabled = false;
		}

		sortButtonNames = new List<string> ();
		sortButtons = new List<GameObject>();
		var trnPanel = GetComponent<UIPanel> ();
		if (trnPanel) {
			uiPanel = trnPanel;
		}

		closeBtn = getWidgetContainer<UIButton>("Button");
		if (closeBtn) {
			LPDNGUI.AddEventTrigger( closeBtn.gameObject, this, "CloseDialog", "onClick");
		}

		Transform trnScroll = findObject<Transform>("SortScroll");
		if (trnScroll) {
			scrollObj = trnScroll.gameObject;
			uiScrollPanel = scrollObj.GetComponentInChildren<UIPanel> ();
			uiScrollGrid = scrollObj.GetComponentInChildren<UIGrid> ();
		}

		{
			GameObject lbl_go = gameObject.transform.FindChild ("popup_window/Label_title").gameObject;
			if (lbl_go != null) {
				lbl_go.GetComponent<UILabel> ().text = "並べ替え";
			}
		}
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
	}

	protected override void destroyControll()
	{
	}

	/// <summary>
	/// Static, so the lock blocks CloseDialog on every FriendSortDialog while it runs.
	/// </summary>
	static IEnumerator cngToCloseWait(){
		closeLock = true;
		yield return new WaitForSeconds (0.3f);
		closeLock = false;
	}

	public void OpenDialog(GameObject receiver,int activeToggle){
		receiverObject = receiver;
		NGUITools.SetActive (this.gameObject, true);
		// The coroutine's first step runs at once and sets closeLock before SetToggle. If turning
		// on a toggle triggers OnSortButton, the dialog that was just opened therefore stays open.
		StartCoroutine (cngToCloseWait ());
		SetToggle (activeToggle);
	}
	public void CloseDialog(){
		if (closeLock) {
			return;
		}
		NGUITools.SetActive (this.gameObject, false);
	}

	/// <summary>
	/// Adds one button per text in array order, so a button's position equals the index sent to
	/// Sort. A null array adds nothing and skips the reposition.
	/// </summary>
	public void CreateButton(Object prefabButton, System.String[] buttonTexts){
		if (buttonTexts == null) {
			return;
		}
		for (int i = 0; i < buttonTexts.Length; i++) {
			GameObject inst = Instantiate (prefabButton) as GameObject;
			SetParent (inst, uiScrollGrid.gameObject);

			// With i = 3 the name is "sortbutton03"; from 100 upward it has three digits.
			string buttonName = string.Format("sortbutton{0:00}",i);
			inst.name = buttonName;

			foreach(var lbl in inst.GetComponentsInChildren<UILabel>(true)){
				lbl.text = buttonTexts[i];
			}

			var uiToggle = inst.GetComponent<UIToggle>();
			if( uiToggle != null ){
				// Buttons with a toggle report through onChange, and buttons without one report
				// through onClick.
				uiToggle.onChange.Add(new EventDelegate(this, "OnSortButton"));
			}else{
				LPDNGUI.AddEventTrigger(inst, this, "OnSortButton", "onClick");
			}
			sortButtonNames.Add(buttonName);
			sortButtons.Add(inst);
			
		}
		refreshUIPanelStatic ();
	}

	/// <summary>
	/// Returns null unless all three prefabs are given.
	/// </summary>
	public static FriendSortDialog CreateSortDialog(Object prefabDialog, Object prefabScroll, Object prefabButton, System.String[] buttonTexts){
	 
		FriendSortDialog inst = null;
		if (prefabDialog && prefabScroll && prefabButton) {
			GameObject inst_dialog = Instantiate (prefabDialog) as GameObject;
			GameObject inst_scroll = Instantiate (prefabScroll) as GameObject;
			inst_scroll.name = "SortScroll";
			SetParent (inst_scroll, inst_dialog);
			inst = inst_dialog.AddComponent<FriendSortDialog> ();
			inst.CreateButton (prefabButton, buttonTexts);
		}	
		return inst;
	}
}
