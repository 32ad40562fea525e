using System;
using UnityEngine;

/// <summary>
/// The saved state of one character of a quest under way (index: its object name).
/// </summary>
[Serializable]
public class Savedata_QuestMainMenu_characterIni
{
	public string index;
	public Vector3 position;
	public Quaternion rotation;
	public GaugeControllerSetting[] gauges;
	public TreasureDropChoice dropchoice;
	public CharacterCore.ADD_ABNORMAL_STATUS[] abnormal;
	public CharacterCore.SELF_EFFECTIVE_COMBOSKILL_SAVEDATA[] comboskill;
	public CharacterCore.ABILITY[] ability;
	public string[] abilityHashCodeList;
	public bool is_front;
}
