/*
 * Extends FriendData into a quest helper entry whose Clone copies the fields shallowly but
 * rebuilds the join.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// フレンドリスト取得処理で戻ってくるデータ構造
/// </summary>
public class JsonData_QuestCooper : JsonData { }


[System.Serializable]
public class QuestCooper: FriendData
{
	public int type;
	public int point;
	public bool enableRequestFriend; // フレンド申請できるかどうか（VIEWタイプだと０のが返ってくるので）
	public object userUid = 0;

	[SerializeField]
	public MonsterJoin join;

	public QuestCooper Clone()
	{
		var clone = this.MemberwiseClone() as QuestCooper;
		// Gives the clone its own MonsterJoin instead of the one that MemberwiseClone shares with
		// the original.
		clone.join = new MonsterJoin (){ trn = inventoryLeader , mst = inventoryLeader.mst};
		return clone;
	}
}
