/*
 * Drives a card detail screen. awakeControll adds a TraningCardInfomation panel and a big card
 * view with swipe rotation, and SetMonsterJoin pushes the chosen card into both and syncs the
 * favourite toggle to its locked flag. SetViewMode decides which buttons show, and the OK, sale
 * and strengthening buttons hand the current card to callbacks set by the owner. The favourite
 * toggle sends a lock request; on success the local locked flag flips and each registered list
 * refreshes its favourite marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TraningCardDetail : CardDetailBase
{
	public enum ViewMode
	{
		Normal,
		CardBox,
		Library,
	}

    private ViewMode viewMode;

    private TraningCardInfomation cardInfomation;
    /// <summary>
    /// Lists that are refreshed after a favourite change; RegisterList adds each list only once, so
    /// each list refreshes once per change.
    /// </summary>
    private List<TrnMonsterListBase> _listBases = new List<TrnMonsterListBase>();
    private UICardControllBig card_big;

    private MonsterJoin _monsterJoin;

    /// <summary>
    /// Callbacks that the buttons invoke with the current card; a null callback makes its button do
    /// nothing.
    /// </summary>
    private System.Action <MonsterJoin> okbuttonAction;
    private System.Action <MonsterJoin> salebuttonAction;
    private System.Action <MonsterJoin> strengtheningbuttonAction;

    public void SetMonsterJoin(MonsterJoin mj)
    {
        _monsterJoin = mj;

        // Both views are optional, because awakeControll creates them only when their transforms
        // exist.
        if(card_big) {
            card_big.monsterJoin = _monsterJoin;
        }
        if(cardInfomation) {
            cardInfomation.SetMonsterJoin (_monsterJoin);
        }

        // LockJob is called before the toggle value is set, and OnFavoritesButton returns early
        // unless execFavoritesJob is true. A card without trn shows as not locked.
        APEvent_Lobby_MonsterKyouka.LockJob ();
        if(_monsterJoin != null && _monsterJoin.trn != null) {
            favorites_btn.value = _monsterJoin.trn.locked;
        } else {
            favorites_btn.value = false;
        }

        SetDetailButtonEnable();
    }

    /// <summary>
    /// Requires awakeControll to have created cardInfomation, which is dereferenced here without a
    /// check.
    /// </summary>
    public void SetViewMode (ViewMode mode)
    {
        viewMode = mode;

        cardInfomation.SetViewMode(viewMode);

        SetButtonActive(viewMode);
    }

    public void SetOkButtonAction(System.Action <MonsterJoin> action) {
        okbuttonAction = action;
    }

    public void SetSaleButtonAction (System.Action <MonsterJoin> action)
    {
        salebuttonAction = action;
    }

    public void SetStrengtheningButtonAction (System.Action <MonsterJoin> action)
    {
        strengtheningbuttonAction = action;
    }

    public void RegisterList(TrnMonsterListBase listbase) {
        if (_listBases.Contains(listbase) == false) {
            _listBases.Add(listbase);
        }
    }

	/// <summary>
	/// Hands the big card's model and effect to cardUpWindow, registers OnBackCardUp as the way
	/// back and hides this screen. Nothing happens until CharaModel is loaded.
	/// </summary>
	private void OnCardButton(UICardControllBig uccbig) {
		if (cardUpWindow != null && card_big != null && card_big.CharaModel != null) {
			cardUpWindow.SetView(true);
			cardUpWindow.SetBackReceiver(this.gameObject, "OnBackCardUp");
			cardUpWindow.SetModelAndEffect(card_big.CharaModel, card_big.EffectModel);
			SetView(false);
		}
	}

	/// <summary>
	/// Takes the model and effect back from cardUpWindow, shows this screen again and hides the
	/// window.
	/// </summary>
	private void OnBackCardUp(CardUpWindow window) {
		if (cardUpWindow != null && card_big != null) {
			SetView(true);
			card_big.SetModelAndEffect(cardUpWindow.CharaModel, cardUpWindow.EffectModel);
			cardUpWindow.SetView(false);
		}
	}

	/// <summary>
	/// Only CardBox mode shows the sale button; OK and strengthening are hidden in both branches.
	/// </summary>
	private void SetButtonActive(ViewMode mode)
    {
        switch (mode)
        {
			case ViewMode.CardBox:
				if (btn_ok != null) { NGUITools.SetActive(btn_ok.gameObject, false); }
				if (btn_sale != null) { NGUITools.SetActive(btn_sale.gameObject, true); }
				if (btn_strengthening != null) { NGUITools.SetActive(btn_strengthening.gameObject, false); }
				break;

			default:
				if (btn_ok != null) { NGUITools.SetActive(btn_ok.gameObject, false); }
				if (btn_sale != null) { NGUITools.SetActive(btn_sale.gameObject, false); }
				if (btn_strengthening != null) { NGUITools.SetActive(btn_strengthening.gameObject, false); }
				break;
        }
    }

    private void SetDetailButtonEnable()
    {
        switch (viewMode)
        {
			default:
				break;
        }
    }

	protected override void awakeControll() {

		base.awakeControll ();
		
		var  trans = findTransform( "card_information" ) ;
		if( trans ) {
			cardInfomation = trans.gameObject.AddComponent<TraningCardInfomation>() ;
		}

		trans = findTransform( "card_big" ) ;
		if( trans )
		{
			card_big = trans.gameObject.AddComponent<UICardControllBig>() ;
			if (card_big != null) {
				// Reuses an existing ECC_SwipeRotation on the card_big object, or adds one, and
				// then sets its speed and target name.
				ECC_SwipeRotation rotation = trans.gameObject.GetComponent<ECC_SwipeRotation>();
				if (rotation == null) {
					rotation = trans.gameObject.AddComponent<ECC_SwipeRotation>();
				}
				rotation.speed = -1.0f;
				rotation.target_name = "Y_null";
			}
		}
	}

	protected override void startControll () {
		base.startControll();
	}

	protected override void updateControll ()
	{
		base.updateControll () ;
	}

	protected override void destroyControll () {
		base.destroyControll();
	}

	/// <summary>
	/// Requests the opposite of the current lock state, so lock_flag is 0 when locked and 1 when
	/// not. Any earlier request component is destroyed first, and the error flag is cleared for the
	/// new request.
	/// </summary>
	protected override void OnFavoritesButton() {
        if(!APEvent_Lobby_MonsterKyouka.execFavoritesJob) return;
        if (_monsterJoin == null || _monsterJoin.trn == null)
        {
            return;
        }
        LoadJsons_SetLockInventory loadj = this.gameObject.GetComponent<LoadJsons_SetLockInventory>();
        if (loadj != null)
        {
            Destroy(loadj);
        }
        loadj = this.gameObject.AddComponent<LoadJsons_SetLockInventory>();
        loadj.onError = OnSetLockInventoryError;
        loadj.onFinish = OnSetLockInventory;
        loadj.user_inventory_id = _monsterJoin.trn.userInventoryId;
        loadj.lock_flag = (_monsterJoin.trn.locked) ? 0 : 1;
        isSetLockInventoryError = false;
	}

    protected override void OnSetLockInventory( bool isError ){
        if (isError)
        {
            // The message entry is split on commas into title, body and button text, which are
            // used as indexes 0, 1 and 2.
            string[] msg_list = Messages.@get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "CardDetail.ErrorFavorite").Split(',');
            if (msg_list != null)
            {
                Dictionary<DialogController.selector, DialogController.Customize> actions = new Dictionary<DialogController.selector, DialogController.Customize>()
                {
                    { DialogController.selector.Positive, new DialogController.Customize() { text = msg_list[2], action = () => { DialogController.setActive(false); } } },
                };
                DialogController.setActive(new[] { msg_list[0], msg_list[1] }, actions, DialogRequestManager.Request.RequestType.message);
            }
            else
            {
                DialogController.setActive(false);
            }
            return;
        }
        if (_monsterJoin == null || _monsterJoin.trn == null)
        {
            return;
        }
        // On success the local flag flips to match the opposite state that the request asked for.
        _monsterJoin.trn.locked = (_monsterJoin.trn.locked) ? false : true;
        
        // Each registered list redraws its favourite marks for the new state.
        foreach (var list in _listBases) {
            list.UpdateCardFavorite();
        }
 
        DialogController.setActive(false);
    }

    protected override void OnUpdateInventoryNewFlag ()
    {
    }

	/// <summary>
	/// OK, sale and strengthening forward the current card to the callbacks the owner set, while
	/// SetButtonActive decides which of these buttons are visible.
	/// </summary>
	protected override void OnStrengtheningButton() {
		if (strengtheningbuttonAction != null) {
			strengtheningbuttonAction.Invoke(_monsterJoin);
		}
	}

	protected override void OnSaleButton() {
		if (salebuttonAction != null) {
			salebuttonAction.Invoke(_monsterJoin);
		}
	}

	protected override void OnOkButton() {
		if (okbuttonAction != null) {
			okbuttonAction.Invoke(_monsterJoin);
		}
	}
}
