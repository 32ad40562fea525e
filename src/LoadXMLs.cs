/*
 * Loads XML text assets from Resources and exposes their node lists through named child objects,
 * one per UriOfXml entry, which static helpers find by name.
 */
using System.Collections.Generic;
using System.Xml;
using System;

using UnityEngine;

public class LoadXMLs : LoadBase
{
	protected override void LoaderStart()
	{
		foreach(KeyValuePair<string, Xmlset> item in UriOfXml.uris)
		{
			Xmlset set = item.Value;
			GameObject instance = new GameObject();
			LoadXMLData xdata = instance.AddComponent<LoadXMLData>();
			xdata.nodelist = access(set.path, set.node);
			instance.name = item.Key;
			instance.transform.parent = this.gameObject.transform;
		}
	}


	public static XmlNodeList access(string path, string node) {
		return access (path).SelectNodes (node);
	}
	public static XmlDocument access(string path) {
		// Cuts the path at its first dot to drop the extension that Resources.Load does not take,
		// so "data/items.xml" becomes "data/items". A missing asset gives an empty document.
		var splited = path.Split ("." [0]) [0];

		var asset =  Resources.Load(splited) as TextAsset;
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.XmlResolver = null;
		if (asset != null) {
			xmldoc.LoadXml(asset.text.ToString());
		}
		return xmldoc;
	}
}
public class LoadXMLData: MonoBehaviour {
	public XmlNodeList nodelist{get; set;}

	public static XmlNodeList findXMLNodeList(string name) {
		return GameObject.Find (name).GetComponent<LoadXMLData> ().nodelist;
	}
	public static XmlNode getItem(string name, string path, int index) {
		// Only the first node of the list is searched, and Item returns null for an index out of
		// range.
		return findXMLNodeList (name).Item(0).SelectNodes (path).Item (index);
	}
}
