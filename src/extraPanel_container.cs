/*
 * Describes an extra panel list: its source, its load item (None by default, with text given by
 * xml_node_string), event and state types, objects and builder callbacks. toReLoad defaults to
 * always reloading. The generic form adds a getter for a keyed data collection.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class extraPanel_container<Tdata> : extraPanel_container{
	public Func<Dictionary<string,Tdata>> getCollection;
}

public class extraPanel_container
{
	public object from;
	public object loaditem=APEvent_Lobby_Dungeon.objectType.None;
	public string xml_node_string{
		get{
			return loaditem.ToString();
		}
	}

	public System.Type apevent;
	public System.Type state;
	public object loadtarget;

	public GameObject list_root_object;
	public GameObject origin_item_object;

	public Func<MonoBehaviour,bool> toReLoad=(last)=>true;

	public Func<GameObject> getPanelObject;
	public Func<GameObject> getItemObject;
}
