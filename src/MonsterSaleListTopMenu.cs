/*
 * Drives the sale list header. It shows TP and spirits totals for the current selection, switches
 * labels between monster and equipment mode, and passes its buttons on to the owner. awakeControll
 * finds the MonsterSale on the parent, registers itself there and caches the labels and buttons;
 * SetSaleList and SetLisMode then supply the two lists and the active mode. UpdateMenu reads the
 * active list's selection, so it shows values only once the matching list is set. The sale button
 * clears New marks and then passes the selection to the owner, the change button asks the owner to
 * swap lists, and reset empties the active list's slots.
 */
using System;
using UnityEngine;

/**
 * @brief		売却 リスト画面 タブメニュー
 */
public class MonsterSaleListTopMenu : TrnMonsterListTopMenuBase
{
    private MonsterSale saleRoot;
    private MonsterSaleList saleList;
    private EquipSaleList saleEquipList;

    private UILabel Label_TP;
    private UILabel Label_spirits;
    private UILabel Label_section;
    private GameObject btn_ok;
    private GameObject btn_reset;
    private GameObject btn_change;
    private UILabel Label_btn_change;

    /// <summary>
    /// The list the menu reads and acts on. SetLisMode and UpdateMenu treat any value other than
    /// EquipList as the card list.
    /// </summary>
    private MonsterSale.ViewMode listmode;

    public void SetSaleList(MonsterSaleList list, EquipSaleList equiplist)
    {
        // Either list may be null; UpdateMenu then blanks the values while that mode is active.
        saleList = list;
        saleEquipList = equiplist;
    }

    public void SetLisMode(MonsterSale.ViewMode mode)
    {
        listmode = mode;

        string btnstr = string.Empty;
        string secstr = string.Empty;

        // Card mode takes the change button text from the EquipSale key and equip mode takes it
        // from the MonsterSale key; the section title follows the mode.
        switch (listmode)
        {
            default:
            case MonsterSale.ViewMode.CardList:
                {
                    btnstr = Messages.get(transform, "EquipSale.ChangeButton");
                    secstr = Messages.get(transform, "MonsterSale.SectionTitle_Unit");
                }
                break;
            case MonsterSale.ViewMode.EquipList:
                {
                    btnstr = Messages.get(transform, "MonsterSale.ChangeButton");
                    secstr = Messages.get(transform, "MonsterSale.SectionTitle_Equip");
                }
                break;
        }

        // A null or empty lookup leaves the previous label text in place.
        if (Label_btn_change != null && !string.IsNullOrEmpty(btnstr))
        {
            Label_btn_change.text = btnstr;
        }
        if (Label_section != null && !string.IsNullOrEmpty(secstr))
        {
            Label_section.text = secstr;
        }
    }

    public void SetOkButtonEnable(bool flag)
    {
        SetButtonEnable(btn_ok.gameObject, flag);
    }

    public void SetResetButtonEnable(bool flag)
    {
        SetButtonEnable(btn_reset.gameObject, flag);
    }

    public void UpdateMenu()
    {
        bool error = false;

        // Totals are summed per item: TP adds CalcSellTP by level and rare, and spirits adds
        // CalcSellSpirits by rare, for each selected monster.
        switch (listmode)
        {
            default:
            case MonsterSale.ViewMode.CardList:
                {
                    if (saleList != null)
                    {
                        int value_TP = 0;
                        int value_spirits = 0;
                        int value_num = 0;
                        var joins = saleList.GetSelectMonsterJoin();
                        foreach (var join in joins)
                        {
                            // Entries missing trn or mst add nothing and do not count toward
                            // enabling the buttons.
                            if (join != null && join.trn != null && join.mst != null)
                            {
                                value_TP += UtilityGame.CalcSellTP(join.trn.level, join.mst.rare);
                                value_spirits += UtilityGame.CalcSellSpirits(join.mst.rare);
                                value_num++;
                            }
                        }
                        if (Label_TP != null)
                        {
                            Label_TP.text = value_TP.ToString();
                        }
                        if (Label_spirits != null)
                        {
                            Label_spirits.text = value_spirits.ToString();
                        }
                        // Reset and OK are enabled only while at least one valid item is selected.
                        SetResetButtonEnable(0 < value_num);
                        SetOkButtonEnable(0 < value_num);
                    }
                    else
                    {
                        error = true;
                    }
                }
                break;
            case MonsterSale.ViewMode.EquipList:
                {
                    if (saleEquipList != null)
                    {
                        // Equipment adds TP from equip_rare only; spirits stays 0 and is still
                        // written to its label.
                        int value_TP = 0;
                        int value_spirits = 0;	// Warning防止
                        int value_num = 0;
                        var equips = saleEquipList.GetSelectEquipJoin();
                        foreach (var equip in equips)
                        {
                            if (equip != null && equip.trn != null && equip.mst != null)
                            {
                                value_TP += UtilityGame.CalcSellTP(equip.trn.level, equip.mst.equip_rare);
                                value_num++;
                            }
                        }
                        if (Label_TP != null)
                        {
                            Label_TP.text = value_TP.ToString();
                        }
                        if (Label_spirits != null)
                        {
                            Label_spirits.text = value_spirits.ToString();
                        }
                        SetResetButtonEnable(0 < value_num);
                        SetOkButtonEnable(0 < value_num);
                    }
                    else
                    {
                        error = true;
                    }
                }
                break;
        }

        // A missing list for the active mode blanks the value labels instead of leaving old
        // totals.
        if (error)
        {
            ResetValue();
        }
    }

    public void ResetValue()
    {
        if (Label_TP != null)
        {
            Label_TP.text = string.Empty;
        }
        if (Label_spirits != null)
        {
            Label_spirits.text = string.Empty;
        }
    }



    //--------------------------------------------

    private void OnResetButton()
    {
        // There is no default case, so an unknown mode only refreshes the menu below.
        switch (listmode)
        {
            case MonsterSale.ViewMode.CardList:
                {
                    if (saleList != null)
                    {
                        saleList.ResetMultiSelect();
                    }
                }
                break;
            case MonsterSale.ViewMode.EquipList:
                {
                    if (saleEquipList != null)
                    {
                        saleEquipList.ResetMultiSelect();
                    }
                }
                break;
        }
        // Recomputes the totals so the emptied selection shows zeros and disabled buttons.
        UpdateMenu();
    }



    private void OnSaleButton()
    {
        if (saleRoot != null)
        {
            switch (listmode)
            {
                case MonsterSale.ViewMode.CardList:
                    {
                        if (saleList != null)
                        {
                            // New marks of the selected items are cleared before the selection is
                            // read and handed to the owner.
                            saleList.OnSaleButtonNewMarkUpdate();
                            var joins = saleList.GetSelectMonsterJoin();
                            // An empty selection sends nothing.
                            if (0 < joins.Count)
                            {
                                saleRoot.SalelUnit(joins.ToArray());
                            }
                        }
                    }
                    break;
                case MonsterSale.ViewMode.EquipList:
                    {
                        if (saleEquipList != null)
                        {
                            saleEquipList.OnSaleButtonNewMarkUpdate();
                            var equips = saleEquipList.GetSelectEquipJoin();
                            if (0 < equips.Count)
                            {
                                saleRoot.SalelEquip(equips.ToArray());
                            }
                        }
                    }
                    break;
            }
        }
    }

    private void OnChangeButton()
    {
        if (saleRoot != null)
        {
            saleRoot.ListChange();
        }
    }

    //--------------------------------------------



    override protected void awakeControll()
    {
        base.awakeControll();

        // The owner has to be a MonsterSale on the direct parent; without one the sale and change
        // buttons do nothing.
        saleRoot = transform.parent.GetComponent<MonsterSale>();
        if (saleRoot != null)
        {
            saleRoot.SetSaleListTopMenu(this);
        }

        // The title text comes from the messages of the Lobby_Monster instance and is applied only
        // when it is non-empty.
        var titletext = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.SaleListTitle");
        if (!string.IsNullOrEmpty(titletext))
        {
            SetTitle(titletext);
        }

        Label_TP = this.getWidget<UILabel>("Label_TP");
        Label_spirits = this.getWidget<UILabel>("Label_spirits");
        Label_section = this.getWidget<UILabel>("Label_section");
        UIButton ui_btn = null;
        ui_btn = this.getWidgetContainer<UIButton>("btn_ok");
        if (ui_btn != null)
        {
            btn_ok = ui_btn.gameObject;
            // Handlers are bound by method name strings, so these strings must follow any rename
            // of the handler methods.
            AddEventTrigger(btn_ok, this, "OnSaleButton");
        }
        ui_btn = this.getWidgetContainer<UIButton>("btn_reset");
        if (ui_btn != null)
        {
            btn_reset = ui_btn.gameObject;
            AddEventTrigger(btn_reset, this, "OnResetButton");
        }
        ui_btn = this.getWidgetContainer<UIButton>("btn_change");
        if (ui_btn != null)
        {
            btn_change = ui_btn.gameObject;
            // The first UILabel under the change button receives the mode text from SetLisMode.
            Label_btn_change = btn_change.GetComponentInChildren<UILabel>();
            AddEventTrigger(btn_change, this, "OnChangeButton");
        }
    }

    //--------------------------------------------
}
