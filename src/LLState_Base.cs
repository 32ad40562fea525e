using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State that opens the location T on Execute and clears it on Close; callback runs once T is made.
/// </summary>
public class LLState_Base<T> : ILocationLoaderOnState where T : LocationEntityBase<T>
{
	public static Type currentChildState;
	Dictionary<Type, object> localObjects = new Dictionary<Type, object>();

	public override void Execute()
	{
		var loaded = LocationEntityBase<T>.LoadLocation(() => callback());
		location_hundler = loaded;
		location_instance = loaded.gameObject;
		loaded.state = this;
	}

	public override void Close()
	{
		// A state whose own Execute opened T without recording it (LLState_VSequence) clears T too.
		if (location_hundler == null && location_instance == null || location_hundler != null && LocationEntityBase<T>.getInstance() == location_hundler as T) {
			LocationEntityBase<T>.ClearLocation();
		} else if (location_instance) {
			UnityEngine.Object.Destroy(location_instance);
		}
		location_instance = null;
		location_hundler = null;
	}

	public override void callActive()
	{
		if (location_instance) {
			location_instance.SetActive(true);
		}
	}

	public override void callNonActive()
	{
		if (location_instance) {
			location_instance.SetActive(false);
		}
	}

	public override void OnBackButton()
	{
		// The lobby calls this as it walks additive_state_collect: the state leaves the list a frame later.
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(removeLocation());
	}

	IEnumerator removeLocation()
	{
		yield return null;
		LocationEntityBase<BackGroundFrame>.RemoveLocation(this);
	}

	public TObj getLocalObject<TObj>() where TObj : class, new()
	{
		object o;
		if (!localObjects.TryGetValue(typeof(TObj), out o)) {
			o = new TObj();
			localObjects[typeof(TObj)] = o;
		}
		return o as TObj;
	}
}
