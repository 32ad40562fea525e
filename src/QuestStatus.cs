/*
 * Quest status location with an empty message table.
 */
using UnityEngine;

using DataBase;

public class QuestStatus : LocationDefault<QuestStatus> {


	public  override void setMessageTable()
	{
	}

}
