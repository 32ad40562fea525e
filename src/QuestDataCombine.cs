/*
 * Groups a category, a quest and a sub entry into one serializable setting.
 */
using UnityEngine;


[System.Serializable]
public class QuestDataCombine : ISetting
{
	public QuestCategList categ;
	public QuestList quest;
	public QuestListSub sub;
}
