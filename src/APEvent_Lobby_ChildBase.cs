/*
 * Base for lobby event components. changeState switches LLState_Lobby's sub-state and forwards the
 * target to any loaded sub-state and to an open Purchase state. If the target is nested in a
 * sub-state that is not loaded yet, it first changes to that parent and hands the target to the
 * _toChangeState coroutine, which retries it after the lobby settles.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class APEvent_Lobby_ChildBase : AttachPrefabEvent_Base
{
	/// <summary>
	/// Target kept for a pending _toChangeState run; a later nested changeState overwrites it.
	/// </summary>
	private static Type _toChangeStateType;

	protected virtual Type backState()
	{
		return typeof(LLState_Lobby);
	}

	private static bool isInside(Type t)
	{
		return LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(t) != null;
	}

	/// <summary>
	/// Shows a loading indicator keyed by the target type while it waits frame by frame. startwait
	/// lets the first six passes through without progress. Afterwards, while lobby progress is
	/// finished, attime counts down the first footer tween time, and once it reaches zero, endwait
	/// must fail 16 more checks (15 down to 0) before the loop exits and the target change runs.
	/// </summary>
	public static IEnumerator _toChangeState()
	{
		string hundlestring = "Lobby.changeState." + _toChangeStateType;
		LoadBase.isLoading(true, hundlestring);
		int startwait = 5;
		int endwait = 15;
		float attime = LobbyMainPanelController.tween_movetime[0];
		while (true)
		{
			if (startwait-- < 0 && LLState_Lobby.isProgressFinishAll())
			{
				attime -= Time.deltaTime;
				if (attime <= 0f && endwait-- < 0)
				{
					break;
				}
			}
			yield return true;
		}
		Debug.Log("call changeSubState {0}", _toChangeStateType);
		changeState(_toChangeStateType);
		LoadBase.isLoading(false, hundlestring);
	}

	public static void changeState(Type t)
	{
		// Returns early when a change to t is already in progress.
		if (LLState_Lobby.isChangeStateNow(t))
		{
			return;
		}
		Debug.Log("change state >> {0}", t.ToString());
		APEvent_Lobby.callInformationWindow("info@" + t);
		APEvent_Lobby.InterPredicate = null;
		LLState_Lobby stateInstance = LocationEntityBase<BackGroundFrame>.getInstance().getStateInstance<LLState_Lobby>();
		stateInstance.changeSubState(t);
		if (t == typeof(LLState_Purchase))
		{
			LocationEntityBase<BackGroundFrame>.RemoveLocation(LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(typeof(LLState_Purchase)));
		}
		ILocationLoaderOnState[] array = stateInstance.subStateArray();
		foreach (ILocationLoaderOnState iLocationLoaderOnState in array)
		{
			// A loaded sub-state that lists t as a child is not yet present. The code changes to
			// that parent first and defers t to _toChangeState. The break leaves the remaining
			// sub-states unvisited.
			if (Enumerable.Count(Enumerable.Where(iLocationLoaderOnState.subStateArray(), (ILocationLoaderOnState c) => c.GetType() == t)) > 0 && !isInside(iLocationLoaderOnState.GetType()))
			{
				changeState(iLocationLoaderOnState.GetType());
				_toChangeStateType = t;
				LocationEntityBase<Lobby>.getInstance().StopCoroutine(_toChangeState());
				LocationEntityBase<Lobby>.getInstance().StartCoroutine(_toChangeState());
				break;
			}
			if (isInside(iLocationLoaderOnState.GetType()))
			{
				iLocationLoaderOnState.changeSubState(t);
			}
		}
		if (LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Purchase>() != null)
		{
			LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Purchase>().changeState(t);
		}
		if (t == typeof(LLState_Lobby_Gasha))
		{
			ParameterUserProfile.SetVisibilty(false);
		}
		if (t == typeof(LLState_Lobby_Dungeon))
		{
			APEvent_Lobby_Dungeon.Event_Select_ChangeCategory();
		}
		if (t == typeof(LLState_Lobby_DungeonRaidTop))
		{
			PanelChangeContainer panelChangeContainer = new PanelChangeContainer();
			panelChangeContainer.type = t;
			PanelChangeControllerCollection.addPanel(panelChangeContainer);
		}
		// Keeps the footer toggle in step with the resulting child state's name.
		UI.Model.UIToggleChanger.ChangeLobbyFooterToggle(LLState_Base<Lobby>.currentChildState.ToString());
	}

	protected void Event_Select_Back()
	{
		Debug.Log(this);
		changeState(backState());
	}
}
