using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Debug battle viewer screen: the quest picked (area id and prefab file), whether dummy quests
/// are listed, and the six characters of the viewer's deck.
/// </summary>
public class BattleViewerSelect : LocationDefault<BattleViewerSelect>
{
	const int slot_num = 6;

	string quest_id;
	string quest_name;
	bool dummy;
	string objflag;
	bool scrollflag;

	string[] slot_id = new string[slot_num];
	string[] slot_name = new string[slot_num];
	string[] write_id = new string[slot_num];
	public string[] select_no = new string[slot_num];

	List<string> character_id = new List<string>();
	public List<string> character_name = new List<string>();

	public void Init()
	{
		quest_id = quest_name = objflag = null;
		dummy = scrollflag = false;
		slot_id = new string[slot_num];
		slot_name = new string[slot_num];
		write_id = new string[slot_num];
		select_no = new string[slot_num];
	}

	/// <summary>
	/// The selectable characters: masters passing the filter, by id; list entries read "id : name".
	/// </summary>
	public void GetCharacterList(Func<MstMonster, bool> filter)
	{
		var list = ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().Values.Where(filter).OrderBy(c => c.inventoryId).ToList();
		character_id = list.Select(c => c.inventoryId.ToString()).ToList();
		character_name = list.Select(c => string.Format("{0} : {1}", c.inventoryId, c.name)).ToList();
	}

	/// <summary>
	/// The deck starts as the viewer setting's entries.
	/// </summary>
	public void CharaterInit()
	{
		int[] entries = DevelopPlayerSettings.instance.battleViewerSetting.entries;
		for (int i = 0; i < slot_num && i < entries.Length; i++)
		{
			slot_id[i] = entries[i].ToString();
			MstMonster mst = ISettingGetter<LitJson.JsonData, MstMonster>.table(slot_id[i]);
			slot_name[i] = mst == null ? null : mst.name;
		}
	}

	public string DefaultID(int i) { return slot_id[i]; }
	public string DefualtName(int i) { return slot_name[i]; }
	public int SizeCharacter() { return character_id.Count; }
	public string GetCharaID(int x) { return character_id[x]; }

	public bool GetDummyCheck() { return dummy; }
	public void OnDummyCheck() { dummy = true; }
	public void OffDummyCheck() { dummy = false; }

	public string GetID() { return quest_id; }
	public string GetName() { return quest_name; }
	public void SetID(string id) { quest_id = id; }
	public void SetName(string name) { quest_name = name; }
	public void ResetId() { quest_id = null; quest_name = null; }

	/// <summary>
	/// Slots are numbered 1 to 6.
	/// </summary>
	public string GetID(int slot) { return slot_id[slot - 1]; }
	public string GetName(int slot) { return slot_name[slot - 1]; }
	public void SetID(int slot, string id) { slot_id[slot - 1] = id; }
	public void SetName(int slot, string name) { slot_name[slot - 1] = name; }
	public void SetWriteID(int slot, string id) { write_id[slot - 1] = id; }
	public void SetSelectNo(int slot, string no) { select_no[slot - 1] = no; }

	/// <summary>
	/// Deck entry to write for the zero-based slot, null when unchanged.
	/// </summary>
	public string GetWriteID(int index) { return write_id[index]; }

	public string GetObjflag() { return objflag; }
	public void SetObjflag(string name) { objflag = name; }
	public bool GetScrollFlag() { return scrollflag; }

	/// <summary>
	/// Asks the scrolled list to go back to its start, or clears that request once handled.
	/// </summary>
	public void SetScorllFlag() { scrollflag = !scrollflag; }
}
