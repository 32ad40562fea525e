// NGUI plug-in stand-in: BetterList, EventDelegate, NGUITools, NGUIMath, NGUIText, Localization, RealTime (called members only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size = 0;
	public delegate int CompareFunc(T left, T right);

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public void Sort(CompareFunc comparer)
	{
		// Array.Sort is not stable, so items the comparer calls equal may come out in any order;
		// NGUI's own BetterList.Sort swaps only on a positive result and keeps their order.
		Array.Sort(buffer, 0, size, Comparer<T>.Create((a, b) => comparer(a, b)));
	}
}

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCachedCallback = call; if (call != null) { target = call.Target as MonoBehaviour; methodName = call.Method.Name; } }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Runs the callback, or the named method on the target found by reflection.
	public bool Execute()
	{
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			// Only a method with no parameters is matched here; NGUI's EventDelegate also calls
			// methods that take parameters, passing its stored parameter values.
			var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, null); return true; }
		}
		Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			var del = list[i];
			// A null entry is removed from the list in this stub; NGUI's Execute steps over it and
			// leaves it in place.
			if (del == null) { list.RemoveAt(i); continue; }
			try { del.Execute(); }
			catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
			if (i >= list.Count || list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (var d in list) if (d != null && d.mCachedCallback == callback) return d;
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (var d in list) if (d != null && d.Equals(ev)) return;
		list.Add(new EventDelegate(ev.target, ev.methodName) { mCachedCallback = ev.mCachedCallback, oneShot = oneShot });
	}

	public override bool Equals(object obj)
	{
		var d = obj as EventDelegate;
		if (d == null) return false;
		if (mCachedCallback != null || d.mCachedCallback != null) return mCachedCallback == d.mCachedCallback;
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode() { return methodName == null ? 0 : methodName.GetHashCode(); }
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		// compatibilityMode is ignored and only go itself changes; in that mode NGUI also turns on
		// all of an object's children when every one of them was inactive.
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (var t = go.transform; t != null; t = t.parent)
		{
			var comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component { return trans == null ? null : FindInParents<T>(trans.gameObject); }

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (var cam in Camera.allCameras)
			if ((cam.cullingMask & mask) != 0) return cam;
		foreach (var cam in GameObject.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		foreach (Transform child in t)
		{
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}
}

public static class NGUIMath
{
	// World-space bounds of every widget under trans.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		var widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
		bool first = true;
		var b = new Bounds();
		foreach (var w in widgets)
			foreach (var c in w.worldCorners)
			{
				if (first) { b = new Bounds(c, Vector3.zero); first = false; }
				else b.Encapsulate(c);
			}
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	// Bounds of the widgets under content, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		var b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (var w in content.GetComponentsInChildren<UIWidget>())
			foreach (var c in w.worldCorners)
			{
				var p = relativeTo.InverseTransformPoint(c);
				if (first) { b = new Bounds(p, Vector3.zero); first = false; }
				else b.Encapsulate(p);
			}
		return b;
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class Localization
{
	static string mLanguage;
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();
	public static string[] knownLanguages;

	public static string language
	{
		get { return mLanguage ?? (knownLanguages != null && knownLanguages.Length > 0 ? knownLanguages[0] : "English"); }
		// Nothing is loaded or saved here: NGUI's setter loads the new language's dictionary,
		// stores the choice in PlayerPrefs and sends OnLocalize under every UI root, not only to
		// UILocalize components.
		set { mLanguage = value; foreach (var loc in GameObject.FindObjectsOfType<UILocalize>()) loc.OnLocalize(); }
	}

	public static string Get(string key)
	{
		string val;
		return key != null && dictionary.TryGetValue(key, out val) ? val : key;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
