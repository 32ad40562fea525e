/*
 * Adds the scenes named by its elements to the running game, starting one asynchronous additive
 * load per element each frame; Load replaces the current scene instead.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class LoadScenes : LoadBase
{
    protected override void LoaderAwake()
    {
    }
	protected override void LoaderStart () {
		UriScenes.loadSetting (this);
	}

	protected override IEnumerator ImplementLoad () {
		if (elements == null) {
			yield break;
		}
		foreach (UriElement item in elements.values) {
			LoadAdditive(item.name);
			yield return true;
		}
	}

	public static void Load(string name) {
		Application.LoadLevelAsync (name);
	}
	public static void LoadAdditive(string name) {
		Application.LoadLevelAdditiveAsync (name);
	}
}
