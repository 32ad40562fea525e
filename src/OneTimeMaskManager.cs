/*
 * Counts holders of one full-screen mask: InMask adds a key and fades alpha toward 1, OutMask
 * removes it and fades toward 0 only once the list is empty, otherwise running the event at once.
 * Update steps the shared fade state and apply tints the first child UIWidget; a new fade replaces
 * the pending event without running it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen mask shared by keys: InMask fades it in for a key, OutMask fades it out once no key holds
/// it; the event runs when the fade ends.
/// </summary>
public class OneTimeMaskManager : MonoBehaviour
{
	public static OneTimeMaskManager instance;

	public List<object> keys = new List<object>();
	public float alpha;
	public Color color = Color.black;
	float from;
	float to;
	float duration;
	float elapsed;
	EventDelegate onFinished;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	static OneTimeMaskManager getInstance()
	{
		// Created on demand and kept across scene loads; until a UIWidget child exists, apply only
		// records alpha.
		if (instance == null) {
			var go = new GameObject("OneTimeMaskManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<OneTimeMaskManager>();
		}
		return instance;
	}

	public static void InMask(object key, float time, EventDelegate ev = null)
	{
		InMask(key, time, getInstance().color, ev);
	}

	public static void InMask(object key, float time, Color color, EventDelegate ev = null)
	{
		var m = getInstance();
		if (!m.keys.Contains(key)) {
			m.keys.Add(key);
		}
		m.color = color;
		m.fade(1f, time, ev);
	}

	public static void OutMask(object key, float time, EventDelegate ev = null)
	{
		OutMask(key, time, getInstance().color, ev);
	}

	public static void OutMask(object key, float time, Color color, EventDelegate ev = null)
	{
		var m = getInstance();
		m.keys.Remove(key);
		m.color = color;
		if (m.keys.Count == 0) {
			m.fade(0f, time, ev);
		} else if (ev != null) {
			ev.Execute();
		}
	}

	public static void ClearMask()
	{
		if (instance) {
			instance.keys.Clear();
			instance.fade(0f, 0f, null);
		}
	}

	void fade(float target, float time, EventDelegate ev)
	{
		// Starting from the current alpha lets a fade reversed midway continue from where it
		// stands.
		from = alpha;
		to = target;
		duration = time;
		elapsed = 0f;
		onFinished = ev;
		if (time <= 0f) {
			apply(target);
			finish();
		}
	}

	void Update()
	{
		if (onFinished == null && alpha == to) {
			return;
		}
		elapsed += Time.deltaTime;
		// For example, fading 0 to 1 over 0.5 s gives alpha 0.4 after 0.2 s.
		apply(duration <= 0f ? to : Mathf.Lerp(from, to, elapsed / duration));
		if (elapsed >= duration) {
			finish();
		}
	}

	void apply(float a)
	{
		alpha = a;
		var widget = GetComponentInChildren<UIWidget>();
		if (widget) {
			widget.color = new Color(color.r, color.g, color.b, a);
		}
	}

	void finish()
	{
		var ev = onFinished;
		// Cleared before running, so an event that starts a new fade keeps that fade's own event.
		onFinished = null;
		if (ev != null) {
			ev.Execute();
		}
	}
}
