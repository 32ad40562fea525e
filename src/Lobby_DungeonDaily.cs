/*
 * Lobby screen for daily dungeons. It returns a null auto component name and gives the loading
 * base class a cached collection whose load list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonDaily : Lobby_Basic<Lobby_DungeonDaily>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonDaily()
	{
	}

	public override void setMessageTable()
	{
	}

	public override string AutoComponentName()
	{
		return null;
	}

	protected override ILoadStreamUserCollection<Lobby_DungeonDaily> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonDaily>; }
	
	object collection {
		get {
			if (_collection == null) {
				_collection = new LSUser_Lobby_DungeonDaily<Lobby_DungeonDaily> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}


public class LSUser_Lobby_DungeonDaily<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		// Empty array: this collection requests no JSON loaders for the screen.
		return new System.Type[ ] { 
		};
	}
}
