/*
 * Quest result location with an empty message table.
 */
using UnityEngine;

public class QuestResult : LocationDefault<QuestResult> {
	public override void setMessageTable()
	{
	}
}
