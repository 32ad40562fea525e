using System;
using UnityEngine;

/// <summary>
/// Events of the team screen; the warp view (the moving background) shows while the team shown
/// is saved, the still background while it has changes.
/// </summary>
class APEvent_Lobby_MonsterHensei : APEvent_Lobby_ChildBase
{
	public static GameObject mObject_Bg;
	public static GameObject mObject_WarpView;

	public static void ChangeWarpViewMode(bool warp)
	{
		if (mObject_WarpView) {
			mObject_WarpView.SetActive(warp);
		}
		if (mObject_Bg) {
			mObject_Bg.SetActive(!warp);
		}
	}

	protected override Type backState()
	{
		return typeof(LLState_Lobby_Monster);
	}
}
