/*
 * Lobby screen that returns a null auto component name. It builds, once, a load-stream collection
 * bound to its own gameObject and hands it to the loading base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonKourin : Lobby_Basic<Lobby_DungeonKourin>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonKourin()
	{
	}

	public override void setMessageTable()
	{
	}

	public override string AutoComponentName()
	{
		return null;
	}

	protected override ILoadStreamUserCollection<Lobby_DungeonKourin> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonKourin>; }
	
	object collection {
		get {
			if (_collection == null) {
				// Created on first access and reused afterwards; since its list is empty, it
				// requests no data.
				_collection = new LSUser_Lobby_DungeonDaily<Lobby_DungeonKourin> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}
public class LSUser_Lobby_DungeonKourin<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		// Lists no loader types.
		return new System.Type[ ] { 
		};
	}
}
