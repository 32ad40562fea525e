/*
 * Filter dialog for equipment lists that opens with a list's filter flags and routes toggle
 * changes to the equipment handler.
 */
using UnityEngine;
using System;

public class EquipFilterDialog : FilterDialogControll
{

	public void OpenDialog(EquipListBase list)
	{
		if (list == null)
		{
			return;
		}
		// A null list is ignored; otherwise the list's own FilterFlags are edited.
		OpenDialog(list.gameObject, list.FilterFlags, "FilterList");
	}

	public static EquipFilterDialog CreateDialog(UnityEngine.Object prefabDialog, UnityEngine.Object prefabScroll, UnityEngine.Object prefabToggle, string[] toggleTexts, string[] toggleKeys)
	{
		EquipFilterDialog component = null;
		// All three prefabs are required, otherwise null is returned. The dialog is created, built
		// and then closed, so it starts hidden.
		if (prefabDialog && prefabScroll && prefabToggle)
		{
			GameObject ins_dialog = UnityEngine.Object.Instantiate(prefabDialog) as GameObject;

			GameObject ins_scroll = UnityEngine.Object.Instantiate(prefabScroll) as GameObject;
			ins_scroll.name = "FilterScroll";
			SetParent(ins_scroll, ins_dialog);

			component = ins_dialog.AddComponent<EquipFilterDialog>();
			component.CreateButton(prefabToggle, toggleTexts, toggleKeys);
			component.CloseDialog();
		}
		return component;
	}

	protected override void ChangeToggle()
	{
		ChangeEquipToggle();
	}
}
