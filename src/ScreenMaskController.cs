/*
 * Shows a screen mask while any loading key is registered and hides it once none remain. The first
 * Update registers the instance and clears the keys, so setActive calls made before then are
 * ignored. In the lobby, hiding also waits until LLState_Lobby reports that all progress is
 * finished. Locks on the key list guard every change to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenMaskController : MonoBehaviour {
	private static ScreenMaskController instance;
	[SerializeField]
	private bool Cleared;
	[SerializeField]
	private List<string> loadingkey = new List<string>();
	private static bool result { get { return instance && instance.loadingkey.Count > 0; } }
	public static ScreenMaskController getInstance()
	{
		return instance;
	}

	void Awake()
	{

	}
	void Update()
	{
		if (!Cleared)
		{
			instance= this;
			Cleared = true;
			Clear();
		}
		lock (instance.loadingkey)
		{
			if (!result)
			{
				if (LocationEntityBase<Lobby>.getInstance())
				{
					if (LLState_Lobby.isProgressFinishAll() && gameObject)
					{
						gameObject.SetActive(false);
					}
				}
				else if (gameObject)
				{
					gameObject.SetActive(false);
				}
			}
			else if(gameObject)
			{
				gameObject.SetActive(true);
			}
		}
	}

	public static void setActive(bool bl, string key)
	{
		if (instance == null)
		{
			return;
		}
		lock (instance.loadingkey)
		{
			// true adds the key only if it is absent, and false removes it only if it is present,
			// so repeated calls have no further effect.
			if (!instance.loadingkey.Contains(key) && bl == true)
				instance.loadingkey.Add(key);
			else
			if (instance.loadingkey.Contains(key) && bl == false)
				instance.loadingkey.Remove(key);
			// Shows the mask immediately. Hiding is left to Update, so the lobby progress check
			// still applies.
			if (result && instance.gameObject)
			{
				instance.gameObject.SetActive(true);
			}
		}

	}

	public static void Clear()
	{
		if (!instance)
		{
			return;
		}
		lock (instance.loadingkey)
		{
			instance.loadingkey.Clear();
			instance.gameObject.SetActive(false);
		}

	}
}
