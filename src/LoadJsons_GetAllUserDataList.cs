/*
 * Fetches the user's monsters, item box, evolution materials and equipment in one request and
 * hands each list to its own loader. OnLoad clears the monster and equipment holding caches and
 * takes the first record returned. For each of the four lists it replaces the matching loader
 * component on the MonsterManager instance's GameObject, then feeds it that list re-serialized
 * with ToJson. base.OnLoad runs last, whether or not any data arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class LoadJsons_GetAllUserDataList : ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetAllUserDataList.ToString();
	}
	
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){};
	}

	public override void OnLoad()
	{
		// The caches are reset before the result is checked, so even an empty response leaves them
		// cleared.
		MonsterManager.ResetHavingCache();
		EquipManager.ResetHavingCache();
		Dictionary<string, AllUserDataList> all = GetAll();
		if( all != null && all.Count() > 0 )
		{
			// Only the first entry is used; any further records in the dictionary are ignored.
			AllUserDataList data = all.First().Value;
			// DestroyImmediate removes the old loader before AddComponent, so the GameObject ends
			// up with one fresh loader of this type; the same steps repeat for the other three
			// lists.
			LoadJsons_TrnMonster loadMonster = LocationEntityBase<MonsterManager>.getInstance().gameObject.GetComponent<LoadJsons_TrnMonster>();
			if( loadMonster ){
				GameObject.DestroyImmediate( loadMonster );
			}
			LocationEntityBase<MonsterManager>.getInstance().gameObject.AddComponent<LoadJsons_TrnMonster>();
			// A null list skips the feed and leaves the new loader empty.
			if( data.userInventoryList != null )
			{
				ILoadJsonUserDefault<TrnMonster>.GetInstance().AddJsonData( data.userInventoryList.ToJson() );
			}
			LoadJsons_GetItemUserData loadItemBox = LocationEntityBase<MonsterManager>.getInstance().gameObject.GetComponent<LoadJsons_GetItemUserData>();
			if( loadItemBox ){
				GameObject.DestroyImmediate( loadItemBox );
			}
			LocationEntityBase<MonsterManager>.getInstance().gameObject.AddComponent<LoadJsons_GetItemUserData>();
			if( data.userItemBoxList != null )
			{
				ILoadJsonUserDefault<GetItemUserData>.GetInstance().AddJsonData( data.userItemBoxList.ToJson() );
			}
			LoadJsons_GetEvolutionMaterialUserData loadEvoMat = LocationEntityBase<MonsterManager>.getInstance().gameObject.GetComponent<LoadJsons_GetEvolutionMaterialUserData>();
			if( loadEvoMat ){
				GameObject.DestroyImmediate( loadEvoMat );
			}
			LocationEntityBase<MonsterManager>.getInstance().gameObject.AddComponent<LoadJsons_GetEvolutionMaterialUserData>();
			if( data.userEvolutionMaterialList != null )
			{
				ILoadJsonUserDefault<EvolutionMaterialUserData>.GetInstance().AddJsonData( data.userEvolutionMaterialList.ToJson() );
			}
			LoadJsons_GetEquipList loadEquips = LocationEntityBase<MonsterManager>.getInstance().gameObject.GetComponent<LoadJsons_GetEquipList>();
			if( loadEquips ){
				GameObject.DestroyImmediate( loadEquips );
			}
			LocationEntityBase<MonsterManager>.getInstance().gameObject.AddComponent<LoadJsons_GetEquipList>();
			if( data.userEquipmentList != null )
			{
				ILoadJsonUserDefault<EquipUserData>.GetInstance().AddJsonData( data.userEquipmentList.ToJson() );
			}
		}
		
		base.OnLoad();
	}
}

[Serializable]
public class AllUserDataList : ISetting
{
	public JsonData userInventoryList;
	public JsonData userEquipmentList;
	public JsonData userEvolutionMaterialList;
	public JsonData userItemBoxList;
}
