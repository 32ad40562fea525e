using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Card icon resources: the character atlases by rarity and the option marks put on cards.
/// </summary>
public class IconResManager : SystemBase<IconResManager>
{
	public enum OptionPrefab
	{
		Selected, Team, New, Lock, Slayer, CantSelect, Change, Cooperated, Evolution, Parent,
	}

	public UIAtlas defaultAtlas;
	public List<UIAtlas> rareAtlases = new List<UIAtlas>();
	public List<GameObject> optionPrefabs = new List<GameObject>();

	/// <summary>
	/// The atlas named after the rarity (ending in its code), else the default atlas.
	/// </summary>
	public UIAtlas GetChrAtlas(string spriteName, int rare)
	{
		var atlas = rare == 0 ? null : rareAtlases.FirstOrDefault(c => c != null && c.name.EndsWith(rare.ToString()));
		return atlas ?? defaultAtlas;
	}

	/// <summary>
	/// The prefab of the mark, named after it; a plain object stands in when none was set.
	/// </summary>
	public Object GetCardOption(OptionPrefab mark)
	{
		var prefab = optionPrefabs.FirstOrDefault(c => c != null && c.name == mark.ToString());
		if (prefab == null) {
			prefab = new GameObject(mark.ToString());
			prefab.transform.parent = transform;
			prefab.SetActive(false);
			optionPrefabs.Add(prefab);
		}
		return prefab;
	}
}
