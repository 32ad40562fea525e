using System;
using UnityEngine;

/// <summary>
/// Events of the strengthening and sale screens, and the selection step that their lists and
/// details share.
/// </summary>
class APEvent_Lobby_MonsterKyouka : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Where the picking stands: base or materials for strengthening, sale picks, or lock changes off.
	/// </summary>
	public enum KDMode
	{
		NonCheck,
		SelectBase,
		SelectBaseOk,
		SelectMaterial,
		SelectMaterialOK,
		SelectSaleOk,
		LockOff,
	}

	public static KDMode mode = KDMode.NonCheck;
	public static UICardControll keepUcc;
	public static UIEquipFrame keepUef;

	static int lockFrame = -1;

	/// <summary>
	/// False in the frame of a LockJob call, so that a favourite toggle set by the code is not
	/// taken for a tap.
	/// </summary>
	public static bool execFavoritesJob { get { return lockFrame != Time.frameCount; } }

	public static void LockJob()
	{
		lockFrame = Time.frameCount;
	}

	protected override Type backState()
	{
		return typeof(LLState_Lobby_Monster);
	}
}
