/*
 * Relays a reach event's parameter to the drop treasure controller.
 */
using UnityEngine;

public class DropMoveEffect:MonoBehaviour {

	private void OnReach(string parameter)
	{
		SystemBase<DropTreasureController>.Instance.MoveReachProcess(parameter);
	}
}
