/*
 * Lobby screen for the raid top page. It gives the loading base class a collection built once and
 * bound to its gameObject, whose load list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonRaidTop : Lobby_Basic<Lobby_DungeonRaidTop>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonRaidTop()
	{
	}
	
	protected override ILoadStreamUserCollection<Lobby_DungeonRaidTop> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonRaidTop>; }
	
	object collection {
		get {
			if (_collection == null) {
				_collection = new LSUser_Lobby_DungeonRaidTop<Lobby_DungeonRaidTop> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}
public class LSUser_Lobby_DungeonRaidTop<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		// Empty: nothing is requested here.
		return new System.Type[ ] { 
		};
	}
}
