/*
 * Filter dialog shared by the monster and equipment lists. The OpenDialog overload used decides
 * whether toggles go to the base handler or to ChangeEquipToggle. CreateDialog builds the dialog
 * from its prefabs and leaves it closed.
 */
using UnityEngine;

public class LibraryFilterDialog : FilterDialogControll
{
	/// <summary>
	/// Opening through the inherited three-argument OpenDialog leaves this at its last value; it
	/// starts true.
	/// </summary>
	bool is_unit = true;
	new public void OpenDialog(MonsterLibraryList list)
	{
		if(list == null)
		{
			return;
		}
		base.OpenDialog(list.gameObject, list.FilterFlags, "FilterList");
		is_unit = true;
	}
	
	//装備用として
	new public void OpenDialog(EquipLibraryList list)
	{
		if(list == null)
		{
			return;
		}
		base.OpenDialog(list.gameObject,list.FilterFlags,"FilterList");
		is_unit  = false;
	}


	static public LibraryFilterDialog
	CreateDialog(Object prefabDialog,Object prefabScroll,Object prefabToggle,string[] toggleTexts, string[] toggleKeys)
	{
		LibraryFilterDialog retDialog = null;
		
		// Returns null unless all three prefabs are given.
		if( prefabDialog && prefabScroll && prefabToggle)
		{
			var creatDlg = UnityEngine.Object.Instantiate(prefabDialog) as GameObject;
			var creatScl = UnityEngine.Object.Instantiate(prefabScroll) as GameObject;
			creatScl.name = "FilterScroll";
			SetParent(creatScl,creatDlg);
			retDialog = creatDlg.AddComponent<LibraryFilterDialog>();
			retDialog.CreateButton(prefabToggle, toggleTexts,toggleKeys);
			// Closed right after creation; callers open it later.
			retDialog.CloseDialog();
		}
		return retDialog;
	}

	protected override void ChangeToggle ()
	{
		if(is_unit){
			base.ChangeToggle ();
		}else{
			ChangeEquipToggle();
		}
	}

}
