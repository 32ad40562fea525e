using UnityEngine;

/// <summary>
/// Drops of a defeated enemy: adds the coins and the treasure box to the quest, and flies a drop
/// mark to the player, whose arrival plays the drop's sound.
/// </summary>
public class DropTreasureController : SystemBase<DropTreasureController>
{
	public float move_time = 0.6f;

	public void DropProcess(GameObject from, int coin, TreasureBox.Grade kind, string audioname)
	{
		Quest quest = LocationEntityBase<Quest>.getInstance();
		if (quest != null)
		{
			quest.questtelegram.coinCount.Param += coin;
			quest.treasureBoxList.Add(kind);
		}
		GameObject target = FieldInterface.TargetPlayer;
		GameObject mark = FactoryPrefab.Initialize(new GameObject(":drop@" + kind), gameObject);
		mark.transform.position = from.transform.position;
		mark.AddComponent<DropMoveEffect>();
		if (target == null)
		{
			MoveReachProcess(audioname);
			Destroy(mark);
			return;
		}
		iTween.MoveTo(mark, iTween.Hash(
			"position", target.transform.position,
			"time", move_time,
			"oncomplete", "OnReach",
			"oncompleteparams", audioname
		));
		Destroy(mark, move_time + 0.1f);
	}

	/// <summary>
	/// A drop reached the player.
	/// </summary>
	public void MoveReachProcess(string parameter)
	{
		if (!string.IsNullOrEmpty(parameter) && SystemBase<AudioManager2>.Instance != null)
		{
			SystemBase<AudioManager2>.Instance.ReqSE(parameter, null);
		}
	}
}
