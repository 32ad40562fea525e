/*
 * Maps an original inventory id to the id it evolved into. GetInventoryEvolution returns the first
 * loaded record whose org_inventory_id matches, or null. GetEvolutionInventoryId turns that record
 * into the evolved id as a string, or an empty string when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_InventoryEvolution: ILoadJsonUserDefault<InventoryEvolution>
{
}

[Serializable]
public class InventoryEvolution : ISetting
{
	public int org_inventory_id { get; set; }
	public int evolved_inventory_id { get; set; }
}
public class InventoryEvolutionGetter : ISettingGetter<InventoryEvolution>
{
	public static string GetEvolutionInventoryId( string inventory_id )
	{
		InventoryEvolution data = GetInventoryEvolution(inventory_id);
		if( data != null ) return data.evolved_inventory_id.ToString();
		return string.Empty;
	}
	public static InventoryEvolution GetInventoryEvolution( string inventory_id )
	{
		List<InventoryEvolution> list = (from c in ISettingGetter<JsonData, InventoryEvolution>.GetAll() select c.Value).ToList();
		// int.Parse runs inside the predicate, once per record tested.
		return list.Find(c => c.org_inventory_id == int.Parse(inventory_id));
	}
}
