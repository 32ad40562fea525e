/*
 * Lobby screen for the mission list. It gives the loading base class a collection that requests
 * LoadJsons_MissionDetail, created on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_MissionList : Lobby_Basic<Lobby_MissionList>
{
	object _collection;
	
	/* constructor */
	public Lobby_MissionList()
	{
	}

	protected override ILoadStreamUserCollection<Lobby_MissionList> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_MissionList>; }
	
	object collection {
		get {
			if (_collection == null) {
				// Bound to the singleton instance's gameObject, which need not be this
				// component's.
				_collection = new LSUser_LobbyMission<Lobby_MissionList> () {
					gameObject = LocationEntityBase<Lobby_MissionList>.getInstance ().gameObject
				};
			}
			
			return _collection;
		}
	}
}


public class LSUser_LobbyMission<T> : ILoadStreamUserCollection<T>
{ 
	public override System.Type[ ] List () 
	{
		return new System.Type[ ] { 
			typeof(LoadJsons_MissionDetail)
		};
	}
}
