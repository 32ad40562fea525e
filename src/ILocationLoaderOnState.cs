/*
 * Abstract base of the states; subclasses must supply only Execute, and every other hook does
 * nothing or answers neutrally: no sub-states, no fade wait.
 */
using System;
using UnityEngine;

/// <summary>
/// A state of the program: executing it opens its location, closing it removes that location.
/// </summary>
public abstract class ILocationLoaderOnState
{
	/// <summary>
	/// Starts as an empty action, so states can append with += and invoke it without a null check.
	/// </summary>
	public Action callback = () => {};
	public GameObject location_instance;
	public ILocationEntity location_hundler;

	public virtual void OnSetNextState() {}
	public virtual void ExecutePreAction() {}
	public abstract void Execute();
	public virtual void ExecutePostAction() {}
	public virtual void Close() {}
	public virtual void OnBackButton() {}
	public virtual void callActive() {}
	public virtual void callNonActive() {}
	public virtual ILocationLoaderOnState[] subStateArray() { return new ILocationLoaderOnState[0]; }
	public virtual void changeSubState(Type t) {}
	public virtual bool isWaitChangeStateOfFadeTime() { return false; }
	/// <summary>
	/// Zero when no LoaderSetting instance exists.
	/// </summary>
	public virtual float changeStateScreenTime() { return LoaderSetting.instance ? LoaderSetting.screenfilter_time : 0f; }
	public virtual BackGroundFrame.ScreenFilter changeStateScreenType() { return BackGroundFrame.ScreenFilter.ScreenBlack; }
}
