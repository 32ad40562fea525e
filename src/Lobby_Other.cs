/*
 * Other-menu screen location holding its menu items; its loader collection, built on first use,
 * lists the hint loader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Lobby_Other : Lobby_Basic<Lobby_Other>
{
	#region IAnyLoadJsonUser<Lobby_Other>
	protected override ILoadStreamUserCollection<Lobby_Other> getLSUserCollectionClass()
	{
		return (collection as ILoadStreamUserCollection<Lobby_Other>);
	}
	object _collection = null;
	object collection {
		get {
			// Built once on first read and bound to the registered Lobby_Other instance's object,
			// which may differ from this one.
			if(_collection==null){
				var cls= new LSUser_LobbyOther<Lobby_Other>();
                cls.gameObject = LocationEntityBase<Lobby_Other>.getInstance().gameObject;
				_collection = cls;
			}
			return _collection;
		}
	}
	#endregion

	public List<LobbyOtherMenuItem> menus = new List<LobbyOtherMenuItem>();
	
}
public class LSUser_LobbyOther<T> : ILoadStreamUserCollection<T>
{
	
	public override System.Type[] List()
	{
		return new Type[]{
			typeof(LoadJsons_LobbyOtherHint),
		};
	}
}
