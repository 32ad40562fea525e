/*
 * Sort dialog for equipment lists. CreateDialog clones the dialog and scroll prefabs, nests the
 * scroll as SortScroll, adds the buttons and returns it closed. It returns null if any prefab is
 * missing.
 */
using UnityEngine;
public class EquipSortDialog : SortDialogControll
{
	public void OpenDialog(EquipListBase list)
	{
		if (list == null) return;
		// Passes the list's current sort type as the starting choice and names SortList as the
		// handler on the list's GameObject.
		OpenDialog(list.gameObject, (int)list.NowSortType, "SortList");
	}

	public static EquipSortDialog CreateDialog(UnityEngine.Object prefabDialog, UnityEngine.Object prefabScroll, UnityEngine.Object prefabButton, string[] buttonTexts)
	{
		EquipSortDialog dialog = null;
		if (prefabDialog && prefabScroll && prefabButton)
		{
			GameObject ob1 = (GameObject)GameObject.Instantiate(prefabDialog);
			// ソートボタン影&分野配置
			GameObject ob2 = (GameObject)GameObject.Instantiate(prefabScroll);
			ob2.name = "SortScroll";
			SetParent(ob2, ob1);

			dialog = ob1.AddComponent<EquipSortDialog>();
			dialog.CreateButton(prefabButton, buttonTexts);
			dialog.CloseDialog();
		}
		return dialog;
	}
}
