using System;
using UnityEngine;

/// <summary>
/// The saved place of one gimmick of a quest under way (index: its object name).
/// </summary>
[Serializable]
public class Savedata_QuestMainMenu_gimmickIni
{
	public string index;
	public Vector3 position;
	public Quaternion rotation;
}
