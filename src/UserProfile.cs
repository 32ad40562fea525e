/*
 * Holds the player's profile fields as received and derives formatted or fallback values from
 * them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's own profile from the server: points, limits, counters and the leader monster.
/// </summary>
[Serializable]
public class UserProfile : ISetting
{
	public string gameuserId;
	public int userUid;
	public string nickname;
	public int level;
	public int exp;
	public int stamina;
	public int maxStamina;
	public int money;
	public int maxMoney;
	public int rarePoint;
	public int maxRarePoint;
	public int paidPoint;
	public int freePoint;
	public int totalPaidPoint;
	public int periodPaymentPrice;
	public int friendPoint;
	public int InventryNum;
	public int maxInventry;
	public int maxEquipment;
	public int maxDeckCost;
	public int mainDeckId;
	public int friendsNum;
	public int requestFriendsNum;
	public int maxFriend;
	public int presentNum;
	public int missionNum;
	public TrnMonster inventoryLeader;
	public GetItemUserData[] userItemList;
	/// <summary>
	/// Starts as an empty list rather than null.
	/// </summary>
	public List<string> achieveStates = new List<string>();
	public MyDateTime nowDate;

	/// <summary>
	/// Pads the id to twelve digits, so 345 becomes 000000000345.
	/// </summary>
	public string userUidD12 { get { return userUid.ToString("D12"); } }
	/// <summary>
	/// Without a nowDate the device clock is used; otherwise the value of nowDate.GetJstTime() is
	/// returned.
	/// </summary>
	public DateTime NowDateTime { get { return nowDate == null ? DateTime.Now : nowDate.GetJstTime(); } }
	/// <summary>
	/// Null when there is no inventoryLeader or it has no mst; the bundle and code properties below
	/// pass that null on.
	/// </summary>
	public MstMonster mainCharacterData { get { return inventoryLeader == null ? null : inventoryLeader.mst; } }
	public string mainCharacterBundle { get { var m = mainCharacterData; return m == null ? null : m.bundle; } }
	public string mainCharacterCode { get { var m = mainCharacterData; return m == null ? null : m.mdl_name; } }
}
