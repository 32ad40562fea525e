/*
 * Lobby screen for raid rankings. It hands the loading base class a lazily created, cached
 * collection bound to its gameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonRaidRanking : Lobby_Basic<Lobby_DungeonRaidRanking>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonRaidRanking()
	{
	}
	
	public override void setMessageTable()
	{
	}

	protected override ILoadStreamUserCollection<Lobby_DungeonRaidRanking> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonRaidRanking>; }
	
	object collection {
		get {
			if (_collection == null) {
				_collection = new LSUser_Lobby_DungeonRaidRanking<Lobby_DungeonRaidRanking> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}
public class LSUser_Lobby_DungeonRaidRanking<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		// No loader types are listed, so this screen requests no JSON data through this
		// collection.
		return new System.Type[ ] { 
		};
	}
}
