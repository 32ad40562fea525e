/*
 * Filter dialog for a TrnMonsterListBase. CreateDialog builds it from prefabs with one toggle per
 * text and key and leaves it closed, and OpenDialog opens it with a list's game object, its
 * current FilterFlags and FilterList as the method name.
 */
using UnityEngine;
using System;

public class TrnMonsterFilterDialog : FilterDialogControll{
	
	/// <summary>
	/// A null list opens nothing.
	/// </summary>
	public void OpenDialog(TrnMonsterListBase list) {
		if(list == null) {
			return;
		}
		OpenDialog(list.gameObject, list.FilterFlags, "FilterList");
	}

	public static TrnMonsterFilterDialog CreateDialog(UnityEngine.Object prefabDialog, UnityEngine.Object prefabScroll, UnityEngine.Object prefabToggle, string[] toggleTexts, string[] toggleKeys) {
		TrnMonsterFilterDialog filter = null;
		// Returns null unless all three prefabs are set. The scroll is named FilterScroll and
		// parented under the dialog before the toggles are built.
		if (prefabDialog && prefabScroll && prefabToggle) {
			GameObject	parent = Instantiate(prefabDialog) as GameObject;
			GameObject	scroll = Instantiate(prefabScroll) as GameObject;
			scroll.name = "FilterScroll";
			UIControllBase.SetParent(scroll, parent);

      		filter = parent.AddComponent<TrnMonsterFilterDialog>();
	      	filter.CreateButton(prefabToggle, toggleTexts, toggleKeys);
			filter.CloseDialog();
		}
		return filter;
	}

	protected override void ChangeToggle() {
		base.ChangeToggle ();
	}
}
