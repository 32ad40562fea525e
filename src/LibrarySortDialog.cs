/*
 * Library sort dialog whose list overload of OpenDialog returns after a null check.
 */
using UnityEngine;

public class LibrarySortDialog : SortDialogControll
{
	new public void OpenDialog(MonsterLibraryList list)
	{
		if(list == null)
		{
			return;
		}
	}
}
