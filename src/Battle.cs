/*
 * Loads monster master records and turns a voice asset name into a bundle name using substring
 * rules read from a second loaded table. Those rules are cached in a static list on first use, and
 * each reload clears the cache so it is rebuilt from fresh data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class LoadJsons_MstMonster : ILoadJsonUserDefault<MstMonster>
{
	public static List<VoiceBundleNamesetting> _charactervoice_substring;

	public override MstMonster Get(string index)
	{
		if (this.data.ContainsKey(index))
		{
			return base.Get(index);
		}
		Debug.LogError("Missing MstMonster! InventoryId : {0}", new object[] { index });
		// An unknown key is logged and answered with the first record; First throws if the table
		// is empty.
		return this.GetAll().First<KeyValuePair<string, MstMonster>>().Value;
	}

	public static string getVoiceBundleName(string source)
	{
		VoiceBundleNamesetting tgt = null;
		// The last matching rule wins, because every later match overwrites tgt.
		foreach (VoiceBundleNamesetting name in LoadJsons_MstMonster.charactervoice_substring)
		{
			if (string.IsNullOrEmpty(name.name))
			{
				continue;
			}
			if (source.Contains(name.name))
			{
				tgt = name;
			}
		}
		if (tgt == null)
		{
			return source.Substring(0, VoiceBundleNamesetting.DefaultSubstring);
		}
		// With rule name "abc", empty Bundle and substring 4, source "abc_01" gives "abc_".
		string text = tgt.Bundle;
		if (string.IsNullOrEmpty(text))
		{
			text = source.Substring(0, tgt.substring);
		}
		return text;
	}

	public static List<VoiceBundleNamesetting> charactervoice_substring
	{
		get
		{
			// An empty cache counts as unloaded, so an empty table is queried again on every
			// access.
			if (LoadJsons_MstMonster._charactervoice_substring == null || LoadJsons_MstMonster._charactervoice_substring.Count<VoiceBundleNamesetting>() == 0)
			{
				if (ILoadJsonUserDefault<VoiceBundleNamesetting>.GetInstance())
				{
					LoadJsons_MstMonster._charactervoice_substring = (from c in ILoadJsonUserDefault<VoiceBundleNamesetting>.GetInstance().GetAll()
						select c.Value).ToList<VoiceBundleNamesetting>();
				}
			}
			return LoadJsons_MstMonster._charactervoice_substring;
		}
	}

	public override void Load()
	{
		// Clearing the cache makes the next access rebuild the rules.
		LoadJsons_MstMonster._charactervoice_substring = null;
		base.Load();
	}
}
public class MstMonsterGetter : ISettingGetter<MstMonster>
{
}
public class JsonData_SellInventoryResult : JsonData
{
}
public class JsonData_SetDeckData : JsonData
{
}
public class JsonData_SetLockInventory : JsonData
{
}
public class JsonData_SetMainDeck : JsonData
{
}
public class JsonData_TrnMonster : JsonData
{
}
public class JsonData_TrnMonsterLibrary : JsonData
{
}
[Serializable]
public class TrnMonsterLibrary : ISetting
{
}
public class TrnMonsterLibraryGetter : ISettingGetter<JsonData_TrnMonsterLibrary, TrnMonsterLibrary>
{
}
