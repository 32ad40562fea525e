/*
 * Defines battle start message records, keyed by a four-part underscore-joined index format.
 */
using UnityEngine;

public class LoadJsons_BattleStartMessage : ILoadJsonUserDefault<BattleStartMessage>
{
	public static string indexformat = "{0}_{1}_{2}_{3}";
}

[System.Serializable()]
public class BattleStartMessage : ISetting
{
	public int type;
}
