/*
 * Gives screen controllers a shared base: Unity's Awake, Start, Update and OnDestroy are forwarded
 * to virtual awakeControll, startControll, updateControll and destroyControll, which subclasses
 * override. Lookups by name search the components below this object, inactive ones included.
 * Widgets and widget containers come from two arrays that are filled on first use, cleared by
 * awakeControll and refilled when a name is not found; other lookups scan the hierarchy on each
 * call. Further helpers parent objects, wire event triggers and switch buttons on or off.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the screen controllers: life calls (awake/start/update/destroyControll), lookups of
/// the widgets, containers and objects under this object by name, and button helpers.
/// </summary>
public class UIControllBase : MonoBehaviour
{
	/// <summary>
	/// Cache of every UIWidget below this object, inactive ones included; null means the next read
	/// of _widgetArr fills it.
	/// </summary>
	UIWidget[] widgetArr;
	UIWidgetContainer[] widgetContainerArr;

	protected UIWidget[] _widgetArr {
		get {
			if (widgetArr == null) {
				widgetArr = GetComponentsInChildren<UIWidget>(true);
			}
			return widgetArr;
		}
	}

	protected UIWidgetContainer[] _widgetContainerArr {
		get {
			if (widgetContainerArr == null) {
				widgetContainerArr = GetComponentsInChildren<UIWidgetContainer>(true);
			}
			return widgetContainerArr;
		}
	}

	void Awake() { awakeControll(); }
	void Start() { startControll(); }
	void Update() { updateControll(); }
	void OnDestroy() { destroyControll(); }

	/// <summary>
	/// Both caches are dropped, so the next lookup rescans the children as they are at that time.
	/// </summary>
	protected virtual void awakeControll()
	{
		widgetArr = null;
		widgetContainerArr = null;
	}
	protected virtual void startControll() {}
	protected virtual void updateControll() {}
	protected virtual void destroyControll() {}

	public void CallAwakeControll()
	{
		awakeControll();
	}

	/// <summary>
	/// Returns the first component whose object has the given name, or null when none match;
	/// entries destroyed since the array was filled compare equal to null in Unity and are skipped.
	/// </summary>
	static T findIn<T>(T[] list, string name) where T : Component
	{
		return list.FirstOrDefault(c => c != null && c.name == name);
	}

	public T getWidget<T>(string name) where T : UIWidget
	{
		// On a miss the cache is dropped and rebuilt once, so a widget created after the first
		// scan is still found; a name that is not present costs a full rescan on every call.
		var found = findIn(_widgetArr.OfType<T>().ToArray(), name);
		if (found == null) {
			widgetArr = null;
			found = findIn(_widgetArr.OfType<T>().ToArray(), name);
		}
		return found;
	}

	public T getWidgetContainer<T>(string name) where T : UIWidgetContainer
	{
		var found = findIn(_widgetContainerArr.OfType<T>().ToArray(), name);
		if (found == null) {
			widgetContainerArr = null;
			found = findIn(_widgetContainerArr.OfType<T>().ToArray(), name);
		}
		return found;
	}

	public Transform getWidgetTransform<T>(string name) where T : UIWidget
	{
		var w = getWidget<T>(name);
		return w == null ? null : w.transform;
	}

	public Transform getWidgetContainerTransform<T>(string name) where T : UIWidgetContainer
	{
		var w = getWidgetContainer<T>(name);
		return w == null ? null : w.transform;
	}

	public Transform findTransform(string name)
	{
		return findObject<Transform>(name);
	}

	public T findObject<T>(string name) where T : Component
	{
		return findMonoBehaviour<T>(gameObject, name);
	}

	public T findMonoBehaviour<T>(string name) where T : Component
	{
		return findMonoBehaviour<T>(gameObject, name);
	}

	public T findMonoBehaviour<T>(GameObject parent, string name) where T : Component
	{
		// Scans the children on every call, without a cache; a null parent gives null.
		return parent == null ? null : findIn(parent.GetComponentsInChildren<T>(true), name);
	}

	public UIEventTrigger AddEventTrigger(GameObject target, MonoBehaviour receiver, string method, string trigger = "onClick")
	{
		return LPDNGUI.AddEventTrigger(target, receiver, method, trigger);
	}

	public UIEventTrigger AddEventTrigger(GameObject target, MonoBehaviour receiver, string method, UIButtonForEventTrigger.ElementType trigger)
	{
		return AddEventTrigger(target, receiver, method, trigger.ToString());
	}

	public UIEventTrigger AddEventTrigger(GameObject target, MonoBehaviour receiver, string method, EventTrigger.Type trigger)
	{
		return AddEventTrigger(target, receiver, method, trigger.ToString());
	}

	/// <summary>
	/// Puts child under parent as NGUI does: same layer, no local offset, unit scale.
	/// </summary>
	public static void SetParent(GameObject child, Transform parent)
	{
		if (child == null) {
			return;
		}
		// Local position, rotation and scale are reset after reparenting, so the child sits at the
		// parent's origin whatever its earlier place.
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		if (parent != null) {
			NGUITools.SetLayer(child, parent.gameObject.layer);
		}
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		SetParent(child, parent == null ? null : parent.transform);
	}

	/// <summary>
	/// Enables or disables every button on the object.
	/// </summary>
	public void SetButtonEnable(GameObject target, bool flag)
	{
		if (target == null) {
			return;
		}
		// Includes buttons on inactive children and on the target itself.
		foreach (var button in target.GetComponentsInChildren<UIButton>(true)) {
			button.isEnabled = flag;
		}
	}

	/// <summary>
	/// Buttons that tint the sprite take its sprite as their normal sprite.
	/// </summary>
	protected void SetButtonSetting(UISprite sprite)
	{
		// Searches the cached container array, so only buttons already found below this object are
		// changed.
		foreach (var button in _widgetContainerArr.OfType<UIButton>()) {
			if (button.tweenTarget == sprite.gameObject) {
				button.normalSprite = sprite.spriteName;
			}
		}
	}
}
