/*
 * The window is built on its first show and kept in a static until destroyed. setActive picks a
 * tip only when the tip type changes. Hiding resets the type to none, so the next show picks
 * again.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The loading tips window: while shown it gives a tip of the current type from the tips data.
/// </summary>
public class DialogTipsController : MonoBehaviour
{
	static DialogTipsController instance;
	public static QuestInfo questInfo;
	public TipsData.typeCode current_tips = TipsData.typeCode.none;
	public UILabel title;
	public UILabel text;

	public static DialogTipsController getInstance()
	{
		// This never builds the window.
		return instance;
	}

	static DialogTipsController create()
	{
		var frame = LocationEntityBase<BackGroundFrame>.getInstance();
		if (frame == null) {
			return null;
		}
		var go = new GameObject("DialogTipsController");
		UIControllBase.SetParent(go, frame.gameObject);
		instance = go.AddComponent<DialogTipsController>();
		instance.title = new GameObject("title").AddComponent<UILabel>();
		UIControllBase.SetParent(instance.title.gameObject, go);
		instance.text = new GameObject("text").AddComponent<UILabel>();
		UIControllBase.SetParent(instance.text.gameObject, go);
		return instance;
	}

	public static void setActive(bool bl, TipsData.typeCode type)
	{
		var d = bl ? (instance ?? create()) : instance;
		if (d == null) {
			return;
		}
		d.gameObject.SetActive(bl);
		if (!bl) {
			d.current_tips = TipsData.typeCode.none;
			return;
		}
		// Showing again with the same type keeps the tip already on screen.
		if (d.current_tips != type) {
			d.current_tips = type;
			d.showTip();
		}
	}

	void showTip()
	{
		var loader = ILoadJsonUserDefault<TipsData>.GetInstance();
		// If the tips are not loaded yet, the labels keep their text, and current_tips stays set,
		// so no tip is picked until the type changes or the window hides.
		if (loader == null || !loader.isLoaded()) {
			return;
		}
		// Type all takes every tip; any other type takes tips whose type string is its name or
		// all's.
		var tips = loader.GetAll().Values.Where(c => c != null && (current_tips == TipsData.typeCode.all || c.type == current_tips.ToString() || c.type == TipsData.typeCode.all.ToString())).ToList();
		if (tips.Count > 0) {
			// The int Range excludes its maximum, so with 4 tips the index is 0 to 3.
			var tip = tips[Random.Range(0, tips.Count)];
			title.text = tip.title;
			text.text = tip.text;
		}
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
}
