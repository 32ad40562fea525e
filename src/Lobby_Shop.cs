/*
 * Lobby shop screen. It gives the loading base class a collection, built once and then cached,
 * that requests the shop setting and shop menu JSON loaders.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_Shop : Lobby_Basic<Lobby_Shop>
{
	object _collection;
	
	/* constructor */
	public Lobby_Shop()
	{
	}

	protected override ILoadStreamUserCollection<Lobby_Shop> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<Lobby_Shop>; }

	object collection {
		get {
			if (_collection == null) {
				// Bound to the singleton instance's gameObject.
				_collection = new LSUser_LobbyShop<Lobby_Shop> () {
					gameObject = LocationEntityBase<Lobby_Shop>.getInstance ().gameObject
				};
			}

			return _collection;
		}
	}

}


public class LSUser_LobbyShop<T> : ILoadStreamUserCollection<T>
{ 
	public override System.Type[ ] List () 
	{
		// Two loader types, listed in this order.
		return new System.Type[ ] { 
			typeof(LoadJsons_LobbyShopSetting), 
			typeof(LoadJsons_LobbyShopMenu)
		};
	}
}
