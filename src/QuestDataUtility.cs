using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a master list and then the user's data of it on an object, then calls back.
/// </summary>
public static class QuestDataUtility
{
	public static void LoadToMasterAndTransaction<TMaster, TTrn>(GameObject hundle, Action masterLoaded, Action callback)
		where TMaster : ILoadStreamUser
		where TTrn : ILoadStreamUser
	{
		var master = hundle.GetComponent<TMaster>();
		if (master == null) master = hundle.AddComponent<TMaster>();
		master.StartCoroutine(load<TTrn>(hundle, master, masterLoaded, callback));
	}

	static IEnumerator load<TTrn>(GameObject hundle, ILoadStreamUser master, Action masterLoaded, Action callback)
		where TTrn : ILoadStreamUser
	{
		while (!master.isLoaded()) yield return true;
		if (masterLoaded != null) masterLoaded();
		var trn = hundle.GetComponent<TTrn>();
		if (trn == null) trn = hundle.AddComponent<TTrn>();
		while (!trn.isLoaded()) yield return true;
		if (callback != null) callback();
	}
}
