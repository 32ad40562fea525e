/*
 * Lobby screen for cooperative dungeons. It repositions its layout whenever OnLoaded fires, and
 * gives the loading base class a lazily built collection that requests LoadJsons_QuestCooper data.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_DungeonCoop : Lobby_Basic<Lobby_DungeonCoop>
{
	object _collection;
	
	/* constructor */
	public Lobby_DungeonCoop()
	{
	}

	public override void setMessageTable()
	{
		
	}

	public override void AutoComponentPostAction ()
	{
		base.AutoComponentPostAction ();

		this.OnLoaded += () => {
			repositionNow ();
		};
	}

	protected override ILoadStreamUserCollection<Lobby_DungeonCoop> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_DungeonCoop>; }
	
	object collection {
		get {
			if (_collection == null) {
				// Bound to the singleton instance's gameObject rather than this component's own;
				// it is built once and then cached.
				_collection = new LSUser_Lobby_DungeonCoop<Lobby_DungeonCoop> () {
					gameObject = LocationEntityBase<Lobby_DungeonCoop>.getInstance ().gameObject
				};
			}
			
			return _collection;
		}
	}
}


public class LSUser_Lobby_DungeonCoop<T> : ILoadStreamUserCollection<T>{ 
	public override System.Type[ ] List () 
	{
		return new System.Type[ ] { 
			typeof(LoadJsons_QuestCooper)  
		};
	}
}
