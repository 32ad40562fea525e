/*
 * Shows the treasure box for open_time seconds. Awake takes the first child as the window, or the
 * object itself, which is then never hidden. OpenWindow picks the sprite by level and starts the
 * close timer.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// "New" popup of the quest result: shows the newly got treasure box for a moment.
/// </summary>
public class ResultNewGetController : SystemBase<ResultNewGetController>
{
	public float open_time = 1.5f;
	GameObject window;

	void Awake()
	{
		window = transform.childCount > 0 ? transform.GetChild(0).gameObject : gameObject;
		if (window != gameObject)
		{
			window.SetActive(false);
		}
	}

	public void OpenWindow(QuestTresure treasure)
	{
		UISprite sprite = window.GetComponentInChildren<UISprite>(true);
		if (sprite != null)
		{
			// Any level other than gold or silver, 0 included, shows the bronze box.
			sprite.spriteName = treasure.isGold ? "treasure_box_gold" : treasure.isSilver ? "treasure_box_silver" : "treasure_box_bronze";
		}
		window.SetActive(true);
		// Opening again before the close restarts the timer.
		StopAllCoroutines();
		StartCoroutine(closeLater());
	}

	IEnumerator closeLater()
	{
		yield return new WaitForSeconds(open_time);
		CloseWindow();
	}

	public void CloseWindow()
	{
		if (window != gameObject)
		{
			window.SetActive(false);
		}
	}
}
