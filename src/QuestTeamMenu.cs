/*
 * Drives a quest team-formation screen: five member slots, a separate support slot and three
 * equipment slots, plus labels for title, team number, cost, AP and difficulty. awakeControll
 * finds the slot objects by name, adds card components where they are missing and clears them.
 * SetReceiver then routes card presses to the QuestTeamSelectRoot. Deck data arrives in two steps:
 * SetAllCard only stores the ids and lists, and CheckIconRead starts a coroutine that fills the
 * cards one per frame. isRead reports when that coroutine has finished. Main-team checks read the
 * stored data, not the cards.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class QuestTeamMenu : MonsterHenseiMenu
{
    /// <summary>
    /// Values match the memberCards indices set in awakeControll: 1st is 0, 2nd is 1, and sub_01 to
    /// sub_03 are 2 to 4. The first two are the main slots that IsFullMainMenber checks.
    /// </summary>
    public enum Member
    {
        main_1nd = 0,
        main_2nd = 1,
        sub_01 = 2,
        sub_02,
        sub_03,
    };

    /// <summary>
    /// Set by SetPageNo and shown as the team number in Label_team.
    /// </summary>
    private int     _PageNo;
    private QuestTeamSelectRoot     qtsRoot;
    private UIToggle                Set_in_the_main_team_btn;

    /// <summary>
    /// Count of leading slots, 1st and 2nd, that must hold a unit before the deck can be set as the
    /// main team.
    /// </summary>
    private static readonly int    _main_unit_num = 2;
    private UILabel Label_title;
    private UILabel Label_team;
    private UILabel Label_cost;
    private UILabel Label_ap;
    private UILabel Label_difficulty;

	/// <summary>
	/// Kept outside memberCards, so the support unit never enters the total cost, member count or
	/// the id list sent to the root.
	/// </summary>
	private QuestTeamMenuCard		mSupport;
    private List<QuestTeamMenuCard> memberCards;
    private List<MonsterHenseiMenuEquip> equipCards;

    private List<QuestTeamMenuExtra>    extraBtns;

    /// <summary>
    /// False only while CheckIconRead's coroutine is filling the cards; SetAllCard and the end of
    /// that coroutine set it to true.
    /// </summary>
    public bool isRead = false;

	/// <summary>
	/// Last deck data given to SetAllCard, read by CheckIconRead and IsFullMainMenber.
	/// </summary>
	public int[]	mBack_ids = null;
	public int[]	mBack_equip_ids = null;

	public List<MonsterJoin>		mBack_mjlist = null;
	public List<EquipJoin>			mBack_ejlist = null;

	/// <summary>
	/// True once CheckIconRead has started the fill coroutine for the stored data; SetAllCard
	/// clears it so the next CheckIconRead refills.
	/// </summary>
	public  bool			mBack_FastCreate = false;

    private MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }

    public int PageNo { get { return _PageNo; } }


	#region Interface
	/// <summary>
	/// Passes qtsRoot's GameObject and method names to each card so their presses reach the root.
	/// Member and support cards get OnMenuCardLongPress, equipment cards get OnMenuEquipLongPress
	/// twice, and extras get OnMenuExtraClick. Null slots from awakeControll are skipped.
	/// </summary>
	public void SetReceiver(QuestTeamSelectRoot root)
	{
        qtsRoot = root;
        this.memberCards.ForEach(delegate(QuestTeamMenuCard obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.SetButtonMethod(qtsRoot.gameObject, null, "OnMenuCardLongPress");
            obj.SetHenseiMenu(this);
        } );

        if (this.mSupport != null)
        {
            mSupport.SetButtonMethod(qtsRoot.gameObject, null, "OnMenuCardLongPress");
            mSupport.SetHenseiMenu(this);
        }

        this.equipCards.ForEach(delegate(MonsterHenseiMenuEquip obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.SetButtonMethod(qtsRoot.gameObject, "OnMenuEquipLongPress", "OnMenuEquipLongPress");
            obj.SetHenseiMenu(this);
        });

        this.extraBtns.ForEach(delegate(QuestTeamMenuExtra obj)
        { 
            if (obj == null)
            {
                return;
            }
            obj.SetButtonMethod(qtsRoot.gameObject, "OnMenuExtraClick", null);
            obj.SetHenseiMenu(this);
        });
	}
    public void SetPageNo(int pageNo)
    {
        this._PageNo = pageNo;

        string nDungeonName = null;
		// In raid team selection the title comes from the current raid boss list; otherwise it
		// comes from the current quest's sub entry.
		if(APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_RaidTeamSelect))
		{
			nDungeonName = APEvent_Lobby_DungeonRaidTop.mCurrentBossList.name;
		}
		else
		{
			nDungeonName = APEvent_Lobby_Dungeon.current_quest_combine.sub.name;
		}
        if (this.Label_title != null)
        {
            this.Label_title.text = nDungeonName;
        }

        if (this.Label_team != null)
        {
            // For example, page 2 shows チーム2.
            this.Label_team.text = string.Format("チーム{0}", pageNo);
        }

        this.UpdateCostLabel();
        this.UpdateMenuStatus();
    }
    public void SetMemberCard( int memberId, MonsterJoin mj)
    {
    }
    public MonsterJoin GetMenberCard(int memberId)
    {
        // Returns null when the list is missing or the slot has no card component.
        if (this.memberCards != null && this.memberCards[memberId] != null)
        {
        	MonsterJoin		join = this.memberCards[memberId].monsterJoin;
            return join;
        }
        return  null;
    }
    public void SetSupportCard(MonsterJoin mj)
    {
        if (this.mSupport != null)
        {
            mSupport.SetCardInfo(mj);
        }
    }

	/// <summary>
	/// Does nothing when there is no current cooper. Otherwise it copies the cooper's inventory
	/// leader into the support card, with master data looked up by inventoryId as a string and an
	/// empty library.
	/// </summary>
	public void SetSupportCardAuto()
	{
		// ユニットＩＤより 実体を検索して写す 
		MonsterJoin		mj= new MonsterJoin();

		if(APEvent_Lobby_Dungeon.current_cooper != null)
		{
			mj.trn = (TrnMonster)APEvent_Lobby_Dungeon.current_cooper.inventoryLeader;
			mj.mst = ISettingGetter<LitJson.JsonData, MstMonster>.table( mj.trn.inventoryId.ToString() );
			mj.lib = new TrnMonsterLibrary();
			SetSupportCard(mj);
		}
	}

    public void setMaskExtras()
    {
        this.extraBtns.ForEach(delegate(QuestTeamMenuExtra obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.SetButtonMask();
        });
    }

    //コルーチンのデリゲートを起動
	public static IEnumerator coroutine_SetAllCard(QuestTeamMenu pThis, int[] ids, int[] equip_ids, List<MonsterJoin> mjlist, List<EquipJoin> ejlist)
	{
		// With fewer ids than deck slots nothing is filled, and isRead keeps the false value
		// CheckIconRead gave it, so SetDeckDataFinish keeps returning false.
		if (ids.Length < Define._deck_unit_num)
		{
			yield break;
		}
        
        MonsterJoin mj;
		for (int i = 0; i < Define._deck_unit_num; i++)
		{
			// Find yields null when no join has the slot's id (for example id 0 for an empty
			// slot), so SetCardInfo(null) shows that slot as empty.
			mj = mjlist.Find(delegate(MonsterJoin obj)
			{
                return (obj.trn.id == ids[i]);
			});

			pThis.memberCards[i].SetCardInfo(mj);
			
			// Waits a frame after each card, so five units and three equipment take eight frames
			// before the status updates below.
			yield return true;
		}

        EquipJoin ej;
        for( int i=0; i < Define._deck_equip_num; i++ )
        {
            ej = ejlist.Find( delegate( EquipJoin obj )
            {
                return( obj.trn.id == equip_ids[i] );
            });
            pThis.equipCards[i].SetEquipInfo( ej );

            yield return true;
        }
        // Runs only after every slot is filled, so the main-team button, cost label and extra
        // masks reflect the new deck.
        pThis.SetMainTeamButtonEnable(pThis.IsFullMainMenber());
        pThis.UpdateCostLabel();
        pThis.setMaskExtras();

		pThis.isRead = true;
	}

	/// <summary>
	/// Only stores the data and marks it as needing a fill; the cards change when CheckIconRead
	/// runs next.
	/// </summary>
	public void	SetAllCard(int[] ids, int[] equip_ids, List<MonsterJoin> mjlist, List<EquipJoin> ejlist)
	{
        mBack_ids = ids;
        mBack_equip_ids = equip_ids;
        mBack_mjlist = mjlist;
        mBack_ejlist = ejlist;
		mBack_FastCreate = false;
		isRead = true;
	}

	public	bool	SetDeckDataFinish()
	{
		return(isRead);
	}

	/// <summary>
	/// Changing the toggle's value can trigger OnMainTeamButton through the onChange handler added
	/// in awakeControll.
	/// </summary>
	public void SetMainTeamToggle(bool flag) {

        if (this.Set_in_the_main_team_btn != null) {
            this.Set_in_the_main_team_btn.value = flag;
        }
    }
    /// <summary>
    /// メインチームに設定ボタンの有効/無効を設定する
    /// </summary>
    /// <param name="flag"> true=有効にする  false=無効にする</param>
    public void SetMainTeamButtonEnable( bool flag)
    {
        if ( this.Set_in_the_main_team_btn != null)
        {
            SetButtonEnable(this.Set_in_the_main_team_btn.gameObject, flag);
        }
	}

    // パーティの費用と、設定可能な費用を更新する
    public void UpdateCostLabel()
    {    
        UserProfile profile = ParameterUserProfile.OwnerProfile;
        if (this.Label_cost != null && profile != null)
        {
            int cost = this.GetTotalCost();
            int max_cost = profile.maxDeckCost;
            // Cost above the deck limit is wrapped in an NGUI red colour tag; for example, cost 45
            // with limit 40 shows [ff0000]45[-]/40, while 30 with limit 40 shows 30/40.
            if (cost > max_cost)
            {
                this.Label_cost.text = string.Format("[ff0000]{0}[-]/{1}", cost, max_cost);
            }
            else
            {
                this.Label_cost.text = string.Format("{0}/{1}", cost, max_cost);
            }
        }
    }

    public void UpdateAPLabel()
    {
		// Raid team selection leaves the AP label unchanged.
		if(APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_RaidTeamSelect))
		{
			return;
		}

		if(APEvent_Lobby_Dungeon.current_quest_combine.sub == null)
		{
			Debug.Log(" ---> UpdateAPLabel [ APEvent_Lobby_Dungeon.current_quest_combine.sub ] is null ");
			return;
		}
        int ap = APEvent_Lobby_Dungeon.current_quest_combine.sub.stamina;

        if (this.Label_ap)
        {
            // Right-aligns the value in three characters, so 7 shows as two spaces followed by 7.
            this.Label_ap.text = string.Format("{0,3}", ap);
        }
    }

    public void UpdateDifficultyLabel()
    {
        // Stays 0 in raid mode when no boss list is current.
        int difficulty = 0;

		// ダンジョンクエストと、レイドクエストで参照が違うのでここで設定
		if(APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_RaidTeamSelect))
		{
			if(APEvent_Lobby_DungeonRaidTop.mCurrentBossList != null)
			{
				difficulty = APEvent_Lobby_DungeonRaidTop.mCurrentBossList.level;
			}
		}
		else
		{
			if(APEvent_Lobby_Dungeon.current_quest_combine.sub == null)
			{
				Debug.Log(" ---> UpdateDifficultyLabel [ APEvent_Lobby_Dungeon.current_quest_combine.sub ] is null ");
				return;
			}
			difficulty = APEvent_Lobby_Dungeon.current_quest_combine.sub.level;
		}
		if (this.Label_difficulty)
		{
			this.Label_difficulty.text = string.Format("{0,3}", difficulty);
		}
    }

    /// <summary>
    /// Aを含む各種状態を更新する
    /// </summary>
    public void UpdateMenuStatus()
    {
        //Aの表記
        this.UpdateDifficultyLabel();
        this.UpdateAPLabel();
    }

    public MonsterJoin[] GetSelectUnit()
    {
        // One entry per slot, in slot order.
        return this.memberCards.Select(c => c.monsterJoin).ToArray();
    }

	public int[] GetSelectUnitId() {

		List<int>		lis = new List<int>();
		foreach(QuestTeamMenuCard c in memberCards)
		{
			if(c != null && c.monsterJoin != null)
			{
				lis.Add(c.monsterJoin.trn.id);
			}
			else
			{
				// An empty slot contributes 0, so the array always has one id per slot; for
				// example, units 12 and 30 in the first two slots give 12, 30, 0, 0, 0.
				lis.Add(0);
			}
		}

        return lis.ToArray();
	}

    public List<QuestTeamMenuCard> GetHenseiMenuCard()
    {
        return memberCards;
    }

	public void SendReqSetDeckData()
	{
		// The root receives the per-slot id array from GetSelectUnitId, with zeros for empty
		// slots.
		qtsRoot.SendMessage("ReqSetDeckData", GetSelectUnitId());
	}

    public int GetMemberNum()
    {
        // Counts only slots whose card exists and holds a unit.
        int result = 0;
        foreach (QuestTeamMenuCard card in this.memberCards)
        {
            if (card != null && card.monsterJoin != null)
            {
                ++result;
            }
        }

        return result;
    }

    public int GetTotalCost()
    {
        // Sums master cost over member slots and skips a slot with no card, no unit or no master
        // data; the support card is not included.
        int ret = 0;

      foreach (QuestTeamMenuCard card in this.memberCards)
        {
            if (card == null)
            {
                continue;
            }
            if (card.monsterJoin == null)
            {
                continue;
            }
            if (card.monsterJoin.mst == null)
            {
                continue;
            }

			ret += card.monsterJoin.mst.cost;
        }

        return ret;
    }

    public void CheckIconRead()
	{

		// Starts the fill only once for each SetAllCard. It clears isRead and activates the
		// Lobby_Dungeon object before starting the coroutine on it, because Unity starts
		// coroutines only on active objects.
		if(!mBack_FastCreate)
		{
			mBack_FastCreate = true;
			isRead = false;
			// The bool cast uses Unity's object-existence check, so a destroyed instance counts as
			// absent.
			if((bool)LocationEntityBase<Lobby_Dungeon>.getInstance())
			{
				//非表示はまだだめ。デフォルト表示なら呼んでもよいかな
				LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.SetActive(true);
				LocationEntityBase<Lobby_Dungeon>.getInstance().StartCoroutine(coroutine_SetAllCard(this,mBack_ids,mBack_equip_ids,mBack_mjlist,mBack_ejlist));
			}
		}
	}

    public bool CheckOkPossible()
    {
        if (!IsFullMainMenber())
        {
            return false;
        }

        return true;
     }
    
    #endregion //Interface

    #region Local Control Method
    /// <summary>
    /// Called through the toggle's onChange; asks the root to make this deck the main one only when
    /// both main slots are filled.
    /// </summary>
    private void OnMainTeamButton()
    {
        if (IsFullMainMenber())
        {
            qtsRoot.SendMessage("ReqSetNowMainDeck");
        }
    }

    /// <summary>
    /// Checks the stored SetAllCard data, not the cards on screen. Each of the first two stored ids
    /// must match a trn.id in mBack_mjlist; for example, ids 5 and 0 fail because no unit has id 0.
    /// </summary>
    private bool IsFullMainMenber()
    {
		//mj はSetAllCardで保存したデータより置き換わるので　その後に呼んでください
		if(mBack_mjlist == null) 
		{
			return false;
		}
		
		if(mBack_ids == null) 
		{
			return false;
		}

		bool ret = true;
		MonsterJoin		mj;

		for(int i=0;i<_main_unit_num;i++)
		{
			mj = mBack_mjlist.Find( delegate(MonsterJoin obj)
			{
				return(obj.trn.id == mBack_ids[i] );
			});
			if(mj == null)
			{
				ret = false;
				break;
			}
		}
		return ret;
    }

    /// <summary>
    /// Returns false when no owner profile is loaded; otherwise true when the total cost is at most
    /// maxDeckCost.
    /// </summary>
    private bool IsCostEnough()
    {
        UserProfile profile = ParameterUserProfile.OwnerProfile;
        if (profile != null)
        {
            int cost = this.GetTotalCost();
            int max_cost = profile.maxDeckCost;
            return (cost <= max_cost);
        }
        return false;
    }

    private bool IsNotSameChara()
    {
        // Returns false at the first repeated character_id among the filled slots and true when
        // all are distinct; slots with no unit or no master data are ignored.
        bool isSame = true;
        List<int> characterIdList = new List<int>();
        foreach (QuestTeamMenuCard card in this.memberCards)
        {
            if ((card.monsterJoin != null) 
                && (card.monsterJoin.mst != null))
            {
                if (characterIdList.Contains(card.monsterJoin.mst.character_id))
                {
                    isSame = false;
                    break;
                }
                else
                {
                    characterIdList.Add(card.monsterJoin.mst.character_id);
                }
            }
        }
        return isSame ; 
      }


        /// <summary>
        /// Finds the slot's extra_base child and returns its QuestTeamMenuExtra, adding one if it
        /// is missing; returns null when either the slot or the child is missing.
        /// </summary>
        private QuestTeamMenuExtra getExtraBtnTransform(Transform aRoot)
        {
            if (aRoot == null)
            {
                return null;
            }
            Transform kFref = aRoot.FindChild("extra_base");
            if (kFref == null)
            {
                return null;
            }
            QuestTeamMenuExtra ret = kFref.gameObject.GetComponent<QuestTeamMenuExtra>();
            if (ret == null)
            {
                ret = kFref.gameObject.AddComponent<QuestTeamMenuExtra>();
            }
            return ret;
        }

        #endregion //Local Control Method

        #region Game Flow Method

        /// <summary>
        /// Caches the labels and the toggle, then builds the slot lists in fixed order. Each named
        /// slot object gets a card component if it lacks one. A slot object that is not found
        /// leaves a null entry, which later loops skip.
        /// </summary>
        protected override void awakeControll()
        {

            this.Set_in_the_main_team_btn = this.getWidgetContainer<UIToggle>("Set_in_the_main_team_btn");
            if (this.Set_in_the_main_team_btn != null)
            {
            	this.Set_in_the_main_team_btn.onChange.Add(new EventDelegate(this, "OnMainTeamButton"));
            }        
            Label_title = this.getWidget<UILabel>("Label_title");	//[aaaaaaaaaa]のダンジョン名
            Label_team = this.getWidget<UILabel>("Label_team");		//[チーム１]
            Label_cost = this.getWidget<UILabel>("Label_cost");		//cost
	
			Label_ap = this.getWidget<UILabel>("Label_ap_num");						//封印ステータスの A数字表示
			Label_difficulty = this.getWidget<UILabel>("Label_difficulty_num");		//封印ステータスの 難易度数字表示

			// These local arrays hide the fields of the same names until they are copied into the
			// fields below.
			QuestTeamMenuCard[] memberCards = new QuestTeamMenuCard[Define._deck_unit_num];
            QuestTeamMenuExtra[] extraBtns = new QuestTeamMenuExtra[memberCards.Length];

			Transform t = this.findObject<Transform>("1st");
			QuestTeamMenuCard card;
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
				if (card == null)
				{
					card = t.gameObject.AddComponent<QuestTeamMenuCard>();
				}
				memberCards[0] = card;
                extraBtns[0] = this.getExtraBtnTransform(t);
			}
            t = this.findObject<Transform>("2nd");
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
				if (card == null)
				{
					card = t.gameObject.AddComponent<QuestTeamMenuCard>();
				}
				memberCards[1] = card;
                extraBtns[1] = this.getExtraBtnTransform(t);
			}
            t = this.findObject<Transform>("sub_01");
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
				if (card == null)
				{
					card = t.gameObject.AddComponent<QuestTeamMenuCard>();
				}
				memberCards[2] = card;
                extraBtns[2] = this.getExtraBtnTransform(t);
			}
            t = this.findObject<Transform>("sub_02");
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
				if (card == null)
				{
					card = t.gameObject.AddComponent<QuestTeamMenuCard>();
				}
				memberCards[3] = card;
                extraBtns[3] = this.getExtraBtnTransform(t);
			}
            t = this.findObject<Transform>("sub_03");
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
				if (card == null)
				{
					card = t.gameObject.AddComponent<QuestTeamMenuCard>();
				}
				memberCards[4] = card;
                extraBtns[4] = this.getExtraBtnTransform(t);
			}

            t = this.findObject<Transform>("support");
			if (t != null)
			{
				card = t.gameObject.GetComponent<QuestTeamMenuCard>();
                if (card == null) {
                    card = t.gameObject.AddComponent<QuestTeamMenuCard>();
                }
                
                this.mSupport = card;
            }

            this.memberCards = new List<QuestTeamMenuCard>(memberCards);
            this.extraBtns = new List<QuestTeamMenuExtra>(extraBtns);

            // Three equipment slots are looked up as item_1 to item_3, each reusing or adding a
            // MonsterHenseiMenuEquip.
            MonsterHenseiMenuEquip[] equipCards = new MonsterHenseiMenuEquip[ 3 ];
			for (int i = 0; i < 3; i++)
			{
				string path = string.Format("item_{0}", i + 1);
				t = this.findTransform(path);
				if (t != null)
				{
					equipCards[i] = t.gameObject.GetComponent<MonsterHenseiMenuEquip>();
					if (equipCards[i] == null)
					{
						equipCards[i] = t.gameObject.AddComponent<MonsterHenseiMenuEquip>();
					}
				}

			}

			this.equipCards = new List<MonsterHenseiMenuEquip>( equipCards );
            this.UpdateCostLabel();
            this.UpdateMenuStatus();
            // Starts every found slot empty, so nothing from the prefab shows until deck data is
            // filled in.
            for (int i = 0; i < Define._deck_unit_num; i++)
            {
                if (memberCards[i])
                {
                    this.memberCards[i].SetCardInfo(null);
                }
            }
            
            for (int i = 0; i < Define._deck_equip_num; i++)
            {
                if (equipCards[i])
                {
                    this.equipCards[i].SetEquipInfo(null);
                }
            }
        }
    #endregion //Game Flow Method

}
