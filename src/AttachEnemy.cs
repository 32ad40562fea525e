/*
 * Finds attach-enemy records by matching the season held in the second include parameter of a
 * UriElement. GetAttachEnemy also requires the linkid to match and returns one hit or null, while
 * GetAllAttachEnemy returns every season match. Both log an error and stop early when the loader
 * instance is missing, fewer than two parameters are given, or the table is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_AttachEnemy:ILoadJsonUserDefault<AttachEnemy>
{

	public static AttachEnemy GetAttachEnemy( UriElement element)
	{
		if (ILoadJsonUserDefault<AttachEnemy>.GetInstance () == null) {
			Debug.LogError ("GetAllAttachEnemy null instance" );
			return null;
		}
		// A one-element include_parameters fails this check, so the read of index 1 below stays
		// within bounds.
		if (element.include_parameters.Length < 2) {
			Debug.LogError ("GetAllAttachEnemy null include_parameters" );
			return null;
		}
		if (ILoadJsonUserDefault<AttachEnemy>.GetInstance ().GetAll ().Count < 1) {
			Debug.LogError ("GetAllAttachEnemy null AttachEnemy" );
			return null;
		}
		// Dictionary enumeration order decides which record is returned when several share the
		// same season and linkid.
		foreach (var m in ILoadJsonUserDefault<AttachEnemy>.GetInstance().GetAll())
		{
			if( m.Value.season == element.include_parameters[1] &&
				m.Value.linkid == element.linkid)
			{
				return m.Value;
			}
		}
		Debug.LogError("GetAllAttachEnemy miss match linkid or season @ linkid: {0}, season: {1}",element.linkid, element.include_parameters[1] );
		return null;
	}

	public static List<AttachEnemy> GetAllAttachEnemy(UriElement element)
	{
		// Returned empty, never null, on every failure path.
		List<AttachEnemy> r = new List<AttachEnemy> ();
		if (ILoadJsonUserDefault<AttachEnemy>.GetInstance () == null) {
			Debug.LogError ("GetAllAttachEnemy null instance" );
			return r;
		}
		if (element.include_parameters.Length < 2) {
			Debug.LogError ("GetAllAttachEnemy null include_parameters" );
			return r;
		}
		if (ILoadJsonUserDefault<AttachEnemy>.GetInstance ().GetAll ().Count < 1) {
			Debug.LogError ("GetAllAttachEnemy null AttachEnemy" );
			return r;
		}
		foreach (var m in ILoadJsonUserDefault<AttachEnemy>.GetInstance().GetAll().Values)
		{
			if( m.season == element.include_parameters[1])
			{	
				r.Add (m);
			}
		}
		return r;
	}

}

[System.Serializable]
public class AttachEnemy : ISetting
{
	public string season;
	public string linkid;
	public string InventryId;
}
