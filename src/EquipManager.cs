using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Joins the equipment masters with the user's equipment, as MonsterManager does for monsters.
/// </summary>
public static class EquipManager
{
	static List<EquipJoin> listHaving;

	public static void ResetHavingCache()
	{
		if (listHaving != null) listHaving.Clear();
	}

	/// <summary>
	/// The user's equipment joined to its master by equipId; cached until ResetHavingCache.
	/// </summary>
	public static IEnumerable<EquipJoin> JoinOfHaving()
	{
		if (listHaving == null) listHaving = new List<EquipJoin>();
		if (listHaving.Count == 0) {
			var masters = ISettingGetter<JsonData, MstEquip>.GetAll();
			foreach (var trn in ISettingGetter<JsonData, EquipUserData>.GetAll().Values) {
				MstEquip mst;
				if (masters.TryGetValue(trn.equipId.ToString(), out mst)) {
					listHaving.Add(new EquipJoin() { mst = mst, trn = trn });
				}
			}
		}
		return listHaving;
	}

	/// <summary>
	/// The equipment the user has known (GetEquipLibrary) joined to its master, with no user row.
	/// </summary>
	public static IEnumerable<EquipJoin> JoinOfLibrary()
	{
		var masters = ISettingGetter<JsonData, MstEquip>.GetAll();
		var all = LoadJsons_EquipLibrary.GetAll();
		if (all == null) return new List<EquipJoin>();
		return all.Values.Where(c => masters.ContainsKey(c.equipId.ToString())).Select(c => new EquipJoin() { mst = masters[c.equipId.ToString()] }).ToList();
	}

	public static int EquipUserDataCount()
	{
		return ISettingGetter<JsonData, EquipUserData>.GetAll().Count;
	}

	public static int MstEquipCount(Func<MstEquip, bool> filter = null)
	{
		return ISettingGetter<JsonData, MstEquip>.GetAll().Values.Count(filter ?? (c => true));
	}

	public static int EquipLibraryCount()
	{
		var all = LoadJsons_EquipLibrary.GetAll();
		return all == null ? 0 : all.Count;
	}
}
