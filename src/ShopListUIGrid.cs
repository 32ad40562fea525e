/*
 * Lays out shop rows in an NGUI UIGrid found under the list view. An empty product list waits
 * until the screen mask is hidden, then opens a dialog whose centre button removes the shop item
 * state and changes to the shop lobby state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public	class	ShopListUIGrid : ShopListBase<ShopItem>
{
	private	UIGrid			listGrid;

	#region Monobehaviour
	protected	override Transform	initListView(Transform listView)
	{
		listGrid	= listView.GetComponentInChildren<UIGrid>();
		return	listGrid != null ? listGrid.transform : null; 
	}
	#endregion

	#region Inheritance Function
	/// <summary>
	/// Requests a sorted reposition; gridRepositionFinish is cleared here and OnRepositionGrid is
	/// passed as the grid's completion callback.
	/// </summary>
	protected	override	void	uiReposition() {
		listGrid.sorted					= true;
		gridRepositionFinish			= false;
		listGrid.onReposition			= this.OnRepositionGrid;
		listGrid.repositionNow			= true;
	}
	#endregion


	protected override void checkEmptyItem(int ItemNum){
		if (ItemNum <= 0) {
            StartCoroutine(OpenListEmptyWindow());
		}
	}

	private IEnumerator OpenListEmptyWindow()
	{
		while (ScreenMaskController.getInstance().gameObject.activeSelf) {
			yield return true;
		}

		Debug.LogWarning("1 ShopListUIGrid.NoItem");
		
		// The message holds three comma fields: the first two are passed to the dialog and the
		// third labels the centre button.
		string[]	message	= Messages.get(BackGroundFrame.getInstance().transform, "ShopListUIGrid.NoItem").Split(',');
		var dictionary	= new Dictionary<DialogController.selector, DialogController.Customize>() {
			{DialogController.selector.center, new DialogController.Customize() { text = message[2], 
				action = () => {
					BackGroundFrame.RemoveLocation(BackGroundFrame.getInstance().getAdditionStateInstance<LLState_Lobby_ShopItem>());
					DialogController.setActive(false);
					APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Shop));
				}}},
		};
		DialogController.setActive(message[0], message[1], dictionary);

		yield break;
	}
}
