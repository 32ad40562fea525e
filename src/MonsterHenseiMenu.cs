using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One team page: five member slots (two main, three sub), three equipment slots, extra buttons
/// and the main team toggle; it checks the team and sends it to the team screen.
/// </summary>
public class MonsterHenseiMenu : UIControllBase
{
	protected static readonly string[] member_slot_names = { "1st", "2nd", "sub_01", "sub_02", "sub_03" };
	protected const int main_unit_num = 2;

	MonsterHensei receiver;
	MonsterHenseiMenuCard[] members;
	MonsterHenseiMenuEquip[] equips;
	UIToggle mainTeamToggle;
	public bool isRead;

	public void SetReceiver(MonsterHensei root)
	{
		receiver = root;
		foreach (var c in members.Where(c => c != null))
		{
			c.SetHenseiMenu(this);
			c.SetButtonMethod(root.gameObject, "OnMenuCardClick", "OnMenuCardLongPress");
		}
		foreach (var e in equips.Where(c => c != null))
		{
			e.SetHenseiMenu(this);
			e.SetButtonMethod(root.gameObject, "OnMenuEquipClick", "OnMenuEquipLongPress");
		}
		foreach (var x in GetComponentsInChildren<MonsterHenseiMenuExtra>(true))
		{
			x.SetHenseiMenu(this);
			x.SetButtonMethod(root.gameObject, "OnMenuExtraClick", null);
		}
	}

	public MonsterHenseiMenuCard[] GetMemberCard()
	{
		return members;
	}

	public MonsterHenseiMenuEquip[] GetEquipCard()
	{
		return equips;
	}

	/// <summary>
	/// Fills the slots from the team's ids (0 is an empty slot) looked up in the owned lists.
	/// </summary>
	public void SetAllCard(int[] ids, int[] equip_ids, List<MonsterJoin> mjlist, List<EquipJoin> ejlist)
	{
		for (int i = 0; i < members.Length; i++)
		{
			int id = (ids != null && i < ids.Length) ? ids[i] : 0;
			if (members[i] != null)
			{
				members[i].SetCardInfo(id == 0 ? null : mjlist.Find(c => c.trn.id == id));
			}
		}
		for (int i = 0; i < equips.Length; i++)
		{
			int id = (equip_ids != null && i < equip_ids.Length) ? equip_ids[i] : 0;
			if (equips[i] != null)
			{
				equips[i].SetEquipInfo(id == 0 ? null : ejlist.Find(c => c.trn.id == id));
			}
		}
		isRead = true;
	}

	public MonsterJoin[] GetSelectUnit()
	{
		return members.Select(c => c == null ? null : c.monsterJoin).ToArray();
	}

	public List<int> GetSelectUnitIds()
	{
		return members.Select(c => c != null && c.monsterJoin != null && c.monsterJoin.trn != null ? c.monsterJoin.trn.id : 0).ToList();
	}

	public List<int> GetSelectEquipIds()
	{
		return equips.Select(c => c != null && c.equipJoin != null && c.equipJoin.trn != null ? c.equipJoin.trn.id : 0).ToList();
	}

	public int GetTotalCost()
	{
		return GetSelectUnit().Where(c => c != null && c.mst != null).Sum(c => c.mst.cost);
	}

	public bool IsCostEnough()
	{
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		return profile != null && GetTotalCost() <= profile.maxDeckCost;
	}

	/// <summary>
	/// True when no character stands twice in the team.
	/// </summary>
	public bool IsNotSameChara()
	{
		var chars = GetSelectUnit().Where(c => c != null && c.mst != null).Select(c => c.mst.character_id).ToList();
		return chars.Count == chars.Distinct().Count();
	}

	bool IsFullMainMember()
	{
		return GetSelectUnit().Take(main_unit_num).All(c => c != null);
	}

	/// <summary>
	/// A team may be saved when its main slots are filled, its cost fits and no character is
	/// doubled; any team but the first may also be emptied.
	/// </summary>
	public bool CheckOkPossible(int deckIndex)
	{
		if (deckIndex > 0 && CheckReqReleaceDeckData())
		{
			return true;
		}
		return IsFullMainMember() && IsCostEnough() && IsNotSameChara();
	}

	public bool CheckResetPossible()
	{
		return GetSelectUnitIds().Any(c => c != 0) || GetSelectEquipIds().Any(c => c != 0);
	}

	/// <summary>
	/// An emptied team is released instead of saved.
	/// </summary>
	public bool CheckReqReleaceDeckData()
	{
		return GetSelectUnitIds().All(c => c == 0);
	}

	public void ResetMember()
	{
		foreach (var c in members.Where(c => c != null))
		{
			c.SetCardInfo(null);
		}
	}

	public void ResetEquip()
	{
		foreach (var e in equips.Where(c => c != null))
		{
			e.SetEquipInfo(null);
		}
	}

	public void SendReqSetDeckData()
	{
		if (receiver != null)
		{
			receiver.ReqSetDeckData(GetSelectUnitIds().ToArray(), GetSelectEquipIds().ToArray());
		}
	}

	public void SendReqReleaceDeckData(int index)
	{
		if (receiver != null)
		{
			receiver.ReqReleaceDeckData(index);
		}
	}

	public void SetMainTeamToggle(bool flag)
	{
		if (mainTeamToggle != null)
		{
			mainTeamToggle.value = flag;
		}
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		mainTeamToggle = getWidgetContainer<UIToggle>("Set_in_the_main_team_btn");
		members = member_slot_names.Select(n => slot<MonsterHenseiMenuCard>(findTransform(n))).ToArray();
		equips = Enumerable.Range(1, Define._deck_equip_num).Select(i => slot<MonsterHenseiMenuEquip>(findTransform("item_" + i))).ToArray();
		for (int i = 0; i < equips.Length; i++)
		{
			if (equips[i] != null)
			{
				equips[i].equipType = i + 1;
			}
		}
		foreach (var m in member_slot_names.Select(n => findTransform(n)).Where(t => t != null))
		{
			Transform extra = m.Find("extra_base");
			if (extra != null)
			{
				slot<MonsterHenseiMenuExtra>(extra);
			}
		}
	}

	static T slot<T>(Transform t) where T : Component
	{
		if (t == null)
		{
			return null;
		}
		return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
	}
}
