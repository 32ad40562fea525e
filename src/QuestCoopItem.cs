/*
 * Represents one co-op partner entry in the co-op quest list. Initialize takes the lobby dungeon
 * event and shows a friend or guild badge for the member type. It then adds a UICardControll to
 * the event's card prefab and fills it with the partner's leader monster. A tap on the card's
 * UI_parts_card child sends SelectDetail up the hierarchy. The list answers by sending
 * method_createDetail back to this object, and that opens the detail view through QuestCoopList.
 */
using UnityEngine;

public class QuestCoopItem : FriendItemBase
{	
	/// <summary>
	/// Holds the exact name of the private method below, so SendMessage with this string reaches
	/// it; renaming either one without the other breaks opening the detail.
	/// </summary>
	public static readonly string method_createDetail = "Event_Select_EntryOf_Coop_Item_To_CreateDetail";
// Awake() で呼ばれる初期化メソッド
	protected override void	awakeControll()
	{
		base.awakeControll();
	}

    /// <summary>
    /// Acts only on co-op events that carry a member. COOPER and any unlisted member type hide both
    /// badges, FRIEND shows only friend_icon, GUILD shows only guild_icon, and a badge child that
    /// is not found is skipped.
    /// </summary>
    protected void setFriendIcon(IAPEvent_Lobby_Dungeon aFrom)
    {
        APEvent_Lobby_DungeonCoop kFrom = aFrom as APEvent_Lobby_DungeonCoop;
        if (kFrom == null)
        {
            return;
        }
        if (kFrom.member == null)
        {
            return;
        }
        bool bFriend = false;
        bool bGuild = false;
        switch (kFrom.member.type)
        {
            default:
            case FriendsMemberData.Type.COOPER:
                break;
            case FriendsMemberData.Type.FRIEND:
                bFriend = true;
                break;
            case FriendsMemberData.Type.GUILD:
                bGuild = true;
                break;
        }
        Transform top = this.transform;
        
        if (top)
        {
            Transform kFref = null;
            kFref = top.Find("friend_icon");
            if (kFref != null)
            {
                NGUITools.SetActive(kFref.gameObject, bFriend);
            }
            kFref = top.Find("guild_icon");
            if (kFref != null)
            {
                NGUITools.SetActive(kFref.gameObject, bGuild);
            }
        }
    }
    public void Initialize(IAPEvent_Lobby_Dungeon from)
    {
        // The telegram supplies both the card prefab used for the icon and the friend data whose
        // inventory leader fills the card.
        FriendItemTelegram param = APEvent_Lobby_DungeonCoop.getFriendTelegram(from);
        setFriendIcon(from );
        _CreateIcon(param.prefabCard);
        if (this.uiCardControll != null)
        {
            TrnMonster kLeader = param.frienddata.inventoryLeader;
            MonsterJoin	kJoin = new MonsterJoin();
            kJoin.trn = kLeader;
            // Master monster data is looked up by the leader's inventoryId as a string key, and
            // the library is left as a new, empty TrnMonsterLibrary.
            kJoin.mst = ISettingGetter<LitJson.JsonData, MstMonster>.table(kJoin.trn.inventoryId.ToString());
            kJoin.lib = new TrnMonsterLibrary();
            this.uiCardControll.monsterJoin = kJoin;
        }
    }

	private void Event_Select_EntryOf_Coop_Item_To_CreateDetail() 
	{
        // Copies this entry's prefabs into the list before asking it to build the detail, so the
        // detail is created from those prefabs.
        QuestCoopList.setPrefab(APEvent_Lobby_DungeonCoop.getFriendTelegram());
        QuestCoopList.callCreateDetail(this.uiCardControll.trnMonster);
	}

	private 	void	Event_Call_ClickOnTtem()
	{
	 	SendMessageUpwards("SelectDetail", gameObject);
	}

    private void _CreateIcon(GameObject prefabCard)
    {
        // A new UICardControll is added to the prefab object each time this runs, and the field
        // keeps the latest one.
        uiCardControll = prefabCard.AddComponent<UICardControll>();
        if (uiCardControll != null)
        {
            uiCardControll.SetViewMode(UICardControll.ViewMode.Normal);
            uiCardControll.LabelParam = UICardControll.LabelParamEnum.Level;
        }
        if (prefabCard != null)
        {
            Transform kFref = prefabCard.transform.Find("UI_parts_card");
            if (kFref != null)
            {
                // The click target is named by string and must match the private method
                // Event_Call_ClickOnTtem above.
                AddEventTrigger(kFref.gameObject, this, "Event_Call_ClickOnTtem", "onClick");
            }
        }
    }
}
