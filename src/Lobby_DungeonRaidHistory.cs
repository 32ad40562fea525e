/*
 * Lobby screen for raid boss history. It gives the loading base class a collection that requests
 * LoadJsons_RaidBossHistoryList, built on first use and then cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonRaidHistory : Lobby_Basic<Lobby_DungeonRaidHistory>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonRaidHistory()
	{
	}
	
	public override void setMessageTable()
	{
	}

	protected override ILoadStreamUserCollection<Lobby_DungeonRaidHistory> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonRaidHistory>; }
	
	object collection {
		get {
			if (_collection == null) {
				// Bound to this component's gameObject; later reads return the same object.
				_collection = new LSUser_Lobby_DungeonRaidHistory<Lobby_DungeonRaidHistory> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}
public class LSUser_Lobby_DungeonRaidHistory<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		return new System.Type[ ] { 
			typeof(LoadJsons_RaidBossHistoryList)
		};
	}
}
