/*
 * Holds the user's evolution material counts; isLoadable returns false, so data is fed in from
 * outside. Each record looks up its master EvolutionMaterial by id on first access and keeps it.
 * The getter rebuilds a list from all loaded records on every call and returns the first record
 * whose material id matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_GetEvolutionMaterialUserData: ILoadJsonUserDefault<EvolutionMaterialUserData>
{
	public override bool isLoadable()
	{
		return false;
	}
}

[Serializable]
public class EvolutionMaterialUserData : ISetting
{
	public int evolutionMaterialId { get; set; }
	public int num { get; set; }
	EvolutionMaterial _mstdata;
	public EvolutionMaterial mstdata{ get {
			// The result is cached only once a lookup returns non-null; a null result is looked up
			// again on the next access.
			if( _mstdata == null ) _mstdata = EvolutionMaterialGetter.GetEvolutionMaterial(evolutionMaterialId);
			return _mstdata;
		}}
}
public class EvolutionMaterialUserDataGetter : ISettingGetter<EvolutionMaterialUserData>
{
	public static List<EvolutionMaterialUserData> GetList()
	{
		List<EvolutionMaterialUserData> list = (from c in ISettingGetter<JsonData, EvolutionMaterialUserData>.GetAll() select c.Value).ToList();
		return list;
	}
	
	
	/// <summary>
	/// Returns 0 when no records are loaded or when none matches the id.
	/// </summary>
	public static int GetEvolutionMaterialNum( int materialId )
	{
		int num = 0;
		List<EvolutionMaterialUserData> list = GetList();
		if( list != null && 0 < list.Count ){
			EvolutionMaterialUserData data = list.Find(c => c.evolutionMaterialId == materialId);
			if( data != null ) num = data.num;
		}
		return num;
	}
	
	/// <summary>
	/// Returns null in the same cases.
	/// </summary>
	public static EvolutionMaterialUserData GetEvolutionMaterialUserData( int materialId )
	{
		List<EvolutionMaterialUserData> list = GetList();
		if( list != null && 0 < list.Count ){
			EvolutionMaterialUserData data = list.Find(c => c.evolutionMaterialId == materialId);
			return data;
		}
		return null;
	}
}
