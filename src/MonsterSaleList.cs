/*
 * Runs the monster sale list, where up to sale_max cards are picked into numbered slot markers
 * that stay packed from slot 1. CreateSelectMark builds the slots, and SetReceiver supplies the
 * owner and the top menu. UpdateNonSelectInfo collects deck inventory ids so that CardBaseSetting
 * can block cards that are in a deck, locked or tied to cooperation data. Taps toggle a card in or
 * out of the slots and refresh the menu totals, while sorting, filtering and resets clear every
 * slot. A long press opens the detail view through the owner and stores the card in
 * APEvent_Lobby_MonsterKyouka, so SetSelectCooperation can toggle it when the detail's OK action
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * @brief		売却 リスト画面
 */
public class MonsterSaleList : TrnMonsterListBase
{
    public int sale_max
    {
        get
        {
            return MonsterSale.sale_max;
        }
    }

    private MonsterSale saleRoot;
    private MonsterSaleListTopMenu saleListMenu;

    /// <summary>
    /// Slot markers in selection order; null until CreateSelectMark gets a prefab, so
    /// CreateSelectMark must run before any selection method.
    /// </summary>
    private List<MonsterSaleSelectCard> selectMark;

    /// <summary>
    /// Distinct user inventory ids used by any deck, refilled by UpdateNonSelectInfo and read by
    /// CardBaseSetting.
    /// </summary>
    private List<int> myDeckUseInventoryIds = new List<int>();

    /// <summary>
    /// User inventory id to select automatically when its card is next set up; 0 means none.
    /// </summary>
    private int _ResSelectionId;

    /// <summary>
    /// With onSet false the menu totals are refreshed without changing the active state, which is
    /// how ResetMultiSelect calls it.
    /// </summary>
    public void SetView(bool flag, bool onSet = true)
    {
        if (onSet)
        {
            NGUITools.SetActive(base.gameObject, flag);
        }
        if (flag)
        {
            this.saleListMenu.UpdateMenu();
        }
    }

    public void SetReceiver(MonsterSale root, MonsterSaleListTopMenu listMenu)
    {
        saleRoot = root;
        saleListMenu = listMenu;
    }

    public void SetResSelectionId(int userInventoryId)
    {
        this._ResSelectionId = userInventoryId;
    }

    public void CreateSelectMark(UnityEngine.Object prefabSelect)
    {
        // Unity's object truth test skips a null or destroyed prefab and leaves selectMark
        // unchanged.
        if (prefabSelect)
        {
            selectMark = new List<MonsterSaleSelectCard>();
            for (int i = 0; i < sale_max; ++i)
            {
                GameObject obj = UnityEngine.Object.Instantiate(prefabSelect) as GameObject;
                SetParent(obj, uiGrid.transform);

                MonsterSaleSelectCard comp = obj.AddComponent<MonsterSaleSelectCard>();
                selectMark.Add(comp);
            }
            // Slots are numbered from 1, so with sale_max 5 the markers show 1 to 5, and all of
            // them start hidden.
            for (int i = 0; i < selectMark.Count; ++i)
            {
                selectMark[i].SetValue(i+1);
                selectMark[i].SetView(false);
            }
        }
    }

    public void ResetMultiSelect()
    {
        if(selectMark != null)
        {
            foreach(MonsterSaleSelectCard card in selectMark)
            {
                card.SetCardControll(null);
            }
        }
        SetView(true, false);
    }

    public void UpdateNonSelectInfo()
    {
        // Merges the inventory ids of every deck into one list without duplicates.
        var loadJson = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();

        myDeckUseInventoryIds.Clear();

        foreach (var data in loadJson)
        {
            foreach(var id in data.Value.deckData)
            {
                if(!myDeckUseInventoryIds.Contains(id))
                {
                    myDeckUseInventoryIds.Add(id);
                }
            }
        }
    }

    public List<MonsterJoin> GetSelectMonsterJoin()
    {
        List<MonsterJoin> joins = new List<MonsterJoin>();
        // Returns monsters in slot order and skips empty slots and cards without a monster.
        foreach (MonsterSaleSelectCard card in selectMark)
        {
            if (card.uiCardControll != null && card.uiCardControll.monsterJoin != null)
            {
                joins.Add(card.uiCardControll.monsterJoin);
            }
        }
        return joins;
    }

    /**
   * @brief	売却ボタンで消えるNewマークを処理
   */
    public void OnSaleButtonNewMarkUpdate()
    {
        foreach (MonsterSaleSelectCard card in selectMark)
        {
            //NewMark消去
            if (card.uiCardControll != null && card.uiCardControll.monsterJoin != null)
            {
                card.uiCardControll.UpdateNewMark();
                // New flags are cleared by trn.inventoryId here, as in OnCardLongPress.
                UpdateCardNewFlag(card.uiCardControll.monsterJoin.trn.inventoryId);
            }
        }
    }

    protected override void awakeControll()
    {
        base.awakeControll();
    }

    protected override void startControll()
    {
        base.startControll();
    }

    protected override void updateControll()
    {
        base.updateControll();
    }

    protected override void destroyControll()
    {
        base.destroyControll();
    }

    /// <summary>
    /// True only when the card is not in a slot, is not marked CantSelect and at least one slot is
    /// free; a card that is already selected returns false.
    /// </summary>
    public bool isSelect(UICardControll ucc)
    {
        List<UICardControll> selists = selectMark.Select(c => c.uiCardControll).ToList();
        int idx = selists.IndexOf(ucc);
        if (idx < 0)
        {
            if (ucc.CantSelect)
            {
                return false;
            }
            for (int i = 0; i < selectMark.Count; ++i)
            {
                if (selectMark[i].uiCardControll == null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void checkSelected(UICardControll ucc)
    {
        // Only a card already in a slot is passed on, and OnCardClick then removes it, repacks the
        // remaining slots and refreshes the menu.
        List<UICardControll> selists = selectMark.Select(c => c.uiCardControll).ToList();
        int idx = selists.IndexOf(ucc);
        // 未選択なのでスルー
        if (idx >= 0)
        {
            OnCardClick(ucc);
        }
    }

    //モンスター協力強化専用

    public void SetSelectCooperation(MonsterJoin mj)
    {
        // Toggles the card saved by the last long press, not mj, then returns the owner to the
        // card list.
        OnCardClick(APEvent_Lobby_MonsterKyouka.keepUcc);
        this.saleRoot.GoToCardList();
    }

    protected override void OnCardClick(UICardControll ucc)
    {
        if (saleRoot != null && ucc.monsterJoin != null && ucc.monsterJoin.trn != null)
        {
            List<UICardControll> selists = selectMark.Select(c => c.uiCardControll).ToList();
            // A successful Remove means the card was selected. The rest move forward: slots
            // [A,B,C,empty] with B tapped give selists [A,C,empty], so slots 0 to 2 become A, C,
            // empty and the last slot is cleared.
            if (selists.Remove(ucc))
            {
                int i = 0;
                for (; i < selists.Count; ++i)
                {
                    selectMark[i].SetCardControll(selists[i]);
                }
                for (; i < selectMark.Count; ++i)
                {
                    selectMark[i].SetCardControll(null);
                }
            }
            else
            {
                // A new card goes into the first empty slot; when every slot is taken the tap
                // changes nothing.
                for (int i = 0; i < selectMark.Count; ++i)
                {
                    if (selectMark[i].uiCardControll == null)
                    {
                        selectMark[i].SetCardControll(ucc);
                        break;
                    }
                }
            }
            // Runs after either branch so the TP and spirits totals match the slots.
            saleListMenu.UpdateMenu();
        }
    }

    protected override void OnCardLongPress(UICardControll ucc)
    {
        if (saleRoot != null && ucc.monsterJoin != null && ucc.monsterJoin.trn != null)
        {
            //協力強化用
            //入替モード
            //入替ができなかった際は、通常モードに変更
            APEvent_Lobby_MonsterKyouka.keepUcc = ucc;
            // Starts as NonCheck and becomes SelectSaleOk only when isSelect says the card could
            // be added.
            APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.NonCheck;

            //入替の時だけ例外で登録候補にした時だけボタン表示
            if (this.isSelect(ucc))
            {
                APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk;
            }
            // The detail's OK action comes back to SetSelectCooperation, which toggles the stored
            // card.
            saleRoot.SetNormalDetailOkAction(this.SetSelectCooperation);

            //長押しでNew消去
            ucc.UpdateNewMark();
            UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);

            saleRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.Sale);
        }
    }

    protected override bool CheckFilter(MonsterJoin mj)
    {
        bool res = base.CheckFilter(mj);
        return res;
    }

    protected override void CardBaseSetting(ref CardObjBase cardBase)
    {
        base.CardBaseSetting(ref cardBase);
        MonsterJoin join = cardBase.monsterJoin;
        bool belongInDeck = false;
        bool isLock = false;
        bool isCooperation = false;
        bool isHaveCooperationData = false;
        bool setSelect = false;

        if (join != null && join.mst != null && join.trn != null)
        {
            // Deck membership depends on the ids from the last UpdateNonSelectInfo call.
            belongInDeck = myDeckUseInventoryIds.Contains(join.trn.userInventoryId);
            isLock = join.trn.locked;
            isHaveCooperationData = LoadJsons_SetCooperation.IsHaveCooperationInventoryData(join.trn.userInventoryId);
            isCooperation = LoadJsons_SetCooperation.IsCooperationInventory(join.trn.userInventoryId);

            // Runs once: the id is reset to 0 as soon as the matching card is set up.
            if (_ResSelectionId != 0 && join.trn.userInventoryId == _ResSelectionId)
            {
                setSelect = true;
                _ResSelectionId = 0;
            }
        }

        UICardControll ucc = cardBase.uiCardControll;
        if (ucc != null)
        {
            // Cards that are in a deck, locked or carry cooperation data cannot be clicked, and
            // CantSelect makes isSelect reject them.
            if (belongInDeck || isLock || isCooperation || isHaveCooperationData)
            {
                ucc.SetPossibleClick(false);
                ucc.CantSelect = true;
            }
            else
            {
                ucc.SetPossibleClick(true);
                ucc.CantSelect = false;
            }

            if (setSelect)
            {
                // Takes the first empty slot; if none is free the card stays unselected.
                for (int i = 0; i < selectMark.Count; ++i)
                {
                    if (selectMark[i].uiCardControll == null)
                    {
                        selectMark[i].SetCardControll(ucc);
                        break;
                    }
                }
                this.saleListMenu.UpdateMenu();
            }
        }
    }

    protected override void SortList(int index)
    {
        // Selections are dropped before the base sorts, so the slots are empty once the list is
        // rebuilt.
        ResetMultiSelect();
        base.SortList(index);
    }

    protected override void FilterList(bool[] flags)
    {
        ResetMultiSelect();
        base.FilterList(flags);
    }

    /// <summary>
    /// Public entry to the protected FilterList, which also clears the selection.
    /// </summary>
    public void FilterListRef(bool[] flags)
    {
        FilterList(flags);
    }
}
