/*
 * Shows the detail screen for one card and decides which action buttons appear and which can be
 * pressed for the screen that opened it. A caller sets the view mode, which picks which buttons
 * are visible, then passes the card data. That data goes to the big card view and the info panel
 * and drives the enable checks, which only look at buttons already made visible. Presses on OK,
 * sale and strengthening go to callbacks the caller registers. The favorites toggle sends a lock
 * request through a component added at run time, and on success flips the card's local lock flag
 * and tells each registered list to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalCardDetail : CardDetailBase {
	/// <summary>表示モード</summary>
	public enum ViewMode
	{
		Normal = 0,
		Hensei,
		Cooperation,
		HenseiList,
		CooperationList,
		CardBox,
		Library,
		Team,
		Friend,
		Kyouka,
		Sale,
        Evolution
	};
	/// <summary>
	/// Read by SetDetailButtonEnable, so it must be set before card data is passed for the enable
	/// state to match the current screen.
	/// </summary>
	private ViewMode viewMode;
	private NormalCardInfomation cardInfomation;					// カード情報
	private UICardControllBig card_big;
	private MonsterJoin _monsterJoin;								// カードデータ
	/// <summary>
	/// Lists told to refresh their favorite marks after a lock change succeeds; RegisterList keeps
	/// each entry at most once.
	/// </summary>
	private List<TrnMonsterListBase> _listBases = new List<TrnMonsterListBase>();
	/// <summary>
	/// Each callback gets the card shown when its button is pressed; an unset callback makes that
	/// button do nothing.
	/// </summary>
	private System.Action<MonsterJoin> okbuttonAction;
	private System.Action<MonsterJoin> salebuttonAction;
	private System.Action<MonsterJoin> strengtheningbuttonAction;

	/// <summary>カードデータのセット</summary>
	public void SetMonsterJoin(MonsterJoin mj)
	{
		// The big card view and the info panel get the data only if they were created in
		// awakeControll.
		_monsterJoin = mj;
		if(card_big){
			card_big.monsterJoin = _monsterJoin;
		}
		if(cardInfomation){
			cardInfomation.SetMonsterJoin(this._monsterJoin);
		}

		APEvent_Lobby_MonsterKyouka.LockJob();
		// With no card data or no trn part, the favorites toggle shows unlocked.
		if(_monsterJoin != null && _monsterJoin.trn != null) {
			favorites_btn.value = _monsterJoin.trn.locked;
		}
		else {
			favorites_btn.value = false;
		}
		// Runs after the data is stored because every enable check reads _monsterJoin and the
		// button visibility chosen by SetViewMode.
		SetDetailButtonEnable();
	}

	/// <summary>表示モードのセット</summary>
	public void SetViewMode(ViewMode mode)
	{
		viewMode = mode;
		// SetViewMode does not re-run the enable checks, so SetMonsterJoin should follow it to
		// evaluate the card under the new mode.
		cardInfomation.SetViewMode(viewMode);
		SetButtonActive(viewMode);		// ボタンの有効の切替
	}

	/// <summary>
	/// 強化ボタン、売却ボタンのメッソッドのセット
	/// </summary>
	/// <param name='clickmethod'>メソッド名</param>
	public void SetCooperationButtonMethod(GameObject target, string clickmethod)
	{
		if(cardInfomation != null){
			cardInfomation.SetButtonMethod(target, clickmethod);
		}
	}

	public void SetOkButtonAction(System.Action<MonsterJoin> action){
		okbuttonAction = action;
	}

	public void SetSaleButtonAction(System.Action<MonsterJoin> action){
		salebuttonAction = action;
	}

	public void SetStrengtheningButtonAction(System.Action<MonsterJoin> action){
		strengtheningbuttonAction = action;
	}

	public void RegisterList(TrnMonsterListBase listbase)
	{
		// Registering the same list twice would make it refresh twice per lock change, so
		// duplicates are skipped.
		if(!_listBases.Contains(listbase)){
			_listBases.Add(listbase);
		}
	}

	/// <summary>
	/// Cards button on call.
	/// </summary>
	private void OnCardButton(UICardControllBig uccbig)
	{
		// Reached by name from the big card's button; the character model and effect move to the
		// zoom window and this screen hides until OnBackCardUp takes them back.
		if(cardUpWindow != null && card_big != null && card_big.CharaModel != null){
			cardUpWindow.SetView(true);
			// OnBackCardUp is found by name, so renaming that method breaks the way back.
			cardUpWindow.SetBackReceiver(gameObject, "OnBackCardUp");
			cardUpWindow.SetModelAndEffect(card_big.CharaModel,card_big.EffectModel);
			SetView(false);
		}
	}


	/// <summary>
	/// Raises the back call.
	/// </summary>
	/// <param name="window">Window.</param>
	private void OnBackCardUp(CardUpWindow window)
	{
		if(cardUpWindow != null && card_big != null){
			SetView(true);
			card_big.SetModelAndEffect(cardUpWindow.CharaModel,cardUpWindow.EffectModel);
			cardUpWindow.SetView(false);

			// The enable state is computed again after the screen is shown again.
			SetDetailButtonEnable();
		}
	}

	/// <summary>ボタンの切替</summary>
	private void SetButtonActive(ViewMode mode)
	{
		// Only controls visibility; whether a visible button can be pressed is decided later in
		// SetDetailButtonEnable. The favorites button is changed only in the Kyouka, Sale and
		// Evolution cases, so other modes leave it as it was.
		switch(mode){
		case ViewMode.HenseiList:
		case ViewMode.CooperationList:
			// OKボタン
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,true);
			if(btn_sale != null)
				NGUITools.SetActive(btn_sale.gameObject,false);
			if(btn_strengthening != null)
				NGUITools.SetActive(btn_strengthening.gameObject,false);
			break;
		case ViewMode.CardBox:
			// 売却ボタン、強化ボタン
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,false);
			if(btn_sale != null)
				NGUITools.SetActive(btn_sale.gameObject,true);
			if(btn_strengthening != null)
				NGUITools.SetActive(btn_strengthening.gameObject,true);
			break;
		case ViewMode.Kyouka:
			// 強化素材の時はOKボタン
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,false);
			// OK is hidden first and shown again only in the two confirm modes, so any other
			// APEvent_Lobby_MonsterKyouka mode keeps it hidden.
			switch(APEvent_Lobby_MonsterKyouka.mode){
			case APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk:
			case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
				if(btn_ok != null)
					NGUITools.SetActive(btn_ok.gameObject,true);
				break;
			}


			if(favorites_btn != null){
				NGUITools.SetActive(favorites_btn.gameObject,false);
			}
			break;
		case ViewMode.Sale:
			if(favorites_btn != null){
				NGUITools.SetActive(favorites_btn.gameObject,false);
			}
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,false);
			if(APEvent_Lobby_MonsterKyouka.mode == APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk){
				if(btn_ok != null)
					NGUITools.SetActive(btn_ok.gameObject,true);
			}
			break;
		case ViewMode.Evolution:
			//選択以外全部非表示
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,false);
			if(btn_sale != null)
				NGUITools.SetActive(btn_sale.gameObject,false);
			if(btn_strengthening != null)
				NGUITools.SetActive(btn_strengthening.gameObject,false);

			if(favorites_btn != null){
				NGUITools.SetActive(favorites_btn.gameObject,false);
			}
			break;
		default:
			// 何も残らない
			if(btn_ok != null)
				NGUITools.SetActive(btn_ok.gameObject,false);
			if(btn_sale != null)
				NGUITools.SetActive(btn_sale.gameObject,false);
			if(btn_strengthening != null)
				NGUITools.SetActive(btn_strengthening.gameObject,false);
			break;
		}
	}

	private void SetDetailButtonEnable()
	{
		// Each check only touches a button that is currently active, so hidden buttons keep
		// whatever enable state they had.
		switch(viewMode){
		case ViewMode.HenseiList:
		if(btn_ok != null && NGUITools.GetActive(btn_ok.gameObject)){
			if(LoadJsons_SetCooperation.IsCooperationInventory(_monsterJoin.trn.userInventoryId)){
				SetButtonEnable(btn_ok.gameObject, false);
			}
			else{
				SetButtonEnable(btn_ok.gameObject, true);
			}
		}
		break;
// === WPスペ情報実装対応領域追加 ============ 2012/12/17
		case ViewMode.Library:
		case ViewMode.Team:
		case ViewMode.Friend:
			break;
// === WPスペ情報実装対応領域追加 ここまで ===
		case ViewMode.CooperationList:
		if(btn_ok != null && NGUITools.GetActive(btn_ok.gameObject)){
			List<int> deckInventories = DeckDataGetter.GetAllDeckMenberIds();
			// OK is disabled when the card is in any deck, has cooperation data, or is the
			// cooperation inventory; only a card free of all three can be picked.
			if(deckInventories.Contains(_monsterJoin.trn.userInventoryId)){
				SetButtonEnable(btn_ok.gameObject, false);
			}
			else if(LoadJsons_SetCooperation.IsHaveCooperationInventoryData(_monsterJoin.trn.userInventoryId)){
				SetButtonEnable(btn_ok.gameObject, false);
			}
			else if(LoadJsons_SetCooperation.IsCooperationInventory(_monsterJoin.trn.userInventoryId)){
				SetButtonEnable(btn_ok.gameObject, false);
			}
			else{
				SetButtonEnable(btn_ok.gameObject, true);
			}
		}
		break;
		case ViewMode.CardBox:
			// 売却ボタン、強化ボタン
		if(btn_sale != null && NGUITools.GetActive(btn_sale.gameObject)){
				//各無効条件
				List<int> deckInventories = DeckDataGetter.GetAllDeckMenberIds();
				bool isInDeck = false;
				bool isLocked = false;
				bool isSelectedCooperation = false;
				bool isHaveCooperationInventoryData = false;

				// Without full card data every flag stays false, so sale stays enabled.
				if(_monsterJoin != null && _monsterJoin.mst != null && _monsterJoin.trn != null){
					isInDeck = deckInventories.Contains(_monsterJoin.trn.userInventoryId);
					isLocked = _monsterJoin.trn.locked;
					isHaveCooperationInventoryData = LoadJsons_SetCooperation.IsHaveCooperationInventoryData(_monsterJoin.trn.userInventoryId);
					isSelectedCooperation = LoadJsons_SetCooperation.IsCooperationInventory(_monsterJoin.trn.userInventoryId);
				}

				// Sale is allowed only when none of the four blocking conditions holds; a locked
				// favorite can never be sold from here.
				SetButtonEnable(btn_sale.gameObject, !(isInDeck || isLocked || isSelectedCooperation || isHaveCooperationInventoryData));
		}

		if(btn_strengthening != null && NGUITools.GetActive(btn_strengthening.gameObject)){

				bool maxlevel = false;
				bool maxlimitbreak = false;
				if(_monsterJoin != null && _monsterJoin.mst != null && _monsterJoin.trn != null){
					// Strengthening is blocked only when both limits are reached; for example, a
					// card at its computed max level with 3 of 4 limit breaks stays enabled, and
					// it is disabled only once limitbreakCount reaches max_limitbreak_count.
					maxlevel = _monsterJoin.trn.level >= UtilityGame.CalcMaxLv(_monsterJoin.mst.level_max, _monsterJoin.trn.limitbreakCount);
					maxlimitbreak = _monsterJoin.trn.limitbreakCount >= _monsterJoin.mst.max_limitbreak_count;
				}
				SetButtonEnable(btn_strengthening.gameObject, !(maxlevel&&maxlimitbreak));

		}
			break;
		case ViewMode.Kyouka:
			// 強化素材の時はOKボタン
			if(btn_ok != null && NGUITools.GetActive(btn_ok.gameObject)){
				switch(APEvent_Lobby_MonsterKyouka.mode){
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk:
					SetButtonEnable(btn_ok.gameObject, true);

						// Same both-limits rule as the card box, applied to the base card being
						// selected.
						bool maxlevel = _monsterJoin.trn.level >= UtilityGame.CalcMaxLv(_monsterJoin.mst.level_max, _monsterJoin.trn.limitbreakCount);
						bool maxlimitbreak = _monsterJoin.trn.limitbreakCount >= _monsterJoin.mst.max_limitbreak_count;

						if(maxlevel && maxlimitbreak){
							SetButtonEnable(btn_ok.gameObject, false);
						}

					break;
// === WPスペ情報実装対応領域追加 ============ 2012/12/17
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial:
				// Case labels match by value, not by order, so SelectMaterialOK still reaches its
				// own case below even though default comes first.
				default:
					SetButtonEnable(btn_ok.gameObject, false);
					break;
// === WPスペ情報実装対応領域追加 ここまで ===
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
					SetButtonEnable(btn_ok.gameObject, true);
					break;
				}
			}
			break;
		case ViewMode.Sale:
			if(favorites_btn != null && NGUITools.GetActive(favorites_btn.gameObject)){
				NGUITools.SetActive(favorites_btn.gameObject,false);
			}
			if(btn_ok != null && NGUITools.GetActive(btn_ok.gameObject)){
				// In any other mode the OK button's enable state is left unchanged.
				if(APEvent_Lobby_MonsterKyouka.mode == APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk){
					SetButtonEnable(btn_ok.gameObject, true);
				}
			}
			break;
		}
	}

	/// <summary>awakeControll.</summary>
	protected override void awakeControll()
	{
		base.awakeControll();

		// カード詳細情報
		Transform ctrans = findTransform("card_information");
		if(ctrans){
			// Components are added at run time to the named children; if a child is missing its
			// field stays null and the code that uses it skips its work.
			cardInfomation = ctrans.gameObject.AddComponent<NormalCardInfomation>();
		}
		ctrans = findTransform("card_big");
		if(ctrans){
			card_big = ctrans.gameObject.AddComponent<UICardControllBig>();
			// Card taps are routed by method name to OnCardButton on this object.
			card_big.SetButtonMethod(gameObject, "OnCardButton", string.Empty);
// === WPスペ情報実装対応統合作業 ============ 2012/12/18
			//右フリック左フリックで裏表
			if(card_big != null){
				ECC_SwipeRotation swipe_script = ctrans.gameObject.GetComponent<ECC_SwipeRotation>();
				// An existing swipe component is reused, so running this twice does not stack two
				// rotations.
				if (swipe_script == null){
					swipe_script = ctrans.gameObject.AddComponent<ECC_SwipeRotation>();
				}
				swipe_script.speed = -1.0f;
				swipe_script.target_name = "Y_null";
			}
// === WPスペ情報実装対応統合作業 ここまで ===
		}
	}

	/// <summary>startControll.</summary>
	protected override void startControll()
	{
		base.startControll();
	}

	/// <summary>updateControll.</summary>
	protected override void updateControll()
	{
		base.updateControll();
	}

	/// <summary>destroyControll.</summary>
	protected override void destroyControll()
	{
		base.destroyControll();
	}

	/// <summary>お気に入りボタンの処理</summary>
	protected override void OnFavoritesButton()
	{
		// The lock request is skipped entirely when APEvent_Lobby_MonsterKyouka.execFavoritesJob
		// is false.
		if(APEvent_Lobby_MonsterKyouka.execFavoritesJob == false) return;
		if(_monsterJoin == null || _monsterJoin.trn == null) return;

		LoadJsons_SetLockInventory set_lock_inventory = this.gameObject.GetComponent<LoadJsons_SetLockInventory>();
		if(set_lock_inventory != null)
		{
			// Only one lock request component lives on this object at a time; any earlier one is
			// removed before a new one is added.
			Destroy(set_lock_inventory) ;
		}
		set_lock_inventory = this.gameObject.AddComponent<LoadJsons_SetLockInventory>();
		set_lock_inventory.onError = OnSetLockInventoryError;
		set_lock_inventory.onFinish = OnSetLockInventory;
		set_lock_inventory.user_inventory_id = _monsterJoin.trn.userInventoryId;
		// Asks for the opposite of the current state: 1 when the card is unlocked now, 0 when it
		// is locked.
		set_lock_inventory.lock_flag = _monsterJoin.trn.locked ? 0 : 1;

		isSetLockInventoryError = false;

		switch(viewMode){
		case ViewMode.CardBox:
				if(btn_sale != null){
					//各無効条件
					List<int> deckInventories = DeckDataGetter.GetAllDeckMenberIds();
					bool isInDeck = false;
					bool isSelectedCooperation = false;
					bool isHaveCooperationInventoryData = false;

					if(_monsterJoin != null && _monsterJoin.mst != null && _monsterJoin.trn != null){
						isInDeck = deckInventories.Contains(_monsterJoin.trn.userInventoryId);
						isHaveCooperationInventoryData = LoadJsons_SetCooperation.IsHaveCooperationInventoryData(_monsterJoin.trn.userInventoryId);
						isSelectedCooperation = LoadJsons_SetCooperation.IsCooperationInventory(_monsterJoin.trn.userInventoryId);
					}

					if(true == isInDeck || true == isSelectedCooperation || true == isHaveCooperationInventoryData){
						// 売却ボタンは出さない
					}
					else{
						// Sale is enabled from the lock value as it stands before the toggle: a
						// card locked now will be unlocked once the request succeeds, so it
						// becomes sellable.
						SetButtonEnable(btn_sale.gameObject, _monsterJoin.trn.locked);
					}
				}
			break;
		}
	}

	protected override void OnSetLockInventory(bool isError)
	{
		if(isError){
			// The localized message is split on commas; fields 0 and 1 go to the dialog as its
			// strings and field 2 becomes the center button's text, so the message must have at
			// least three fields.
			string[] messageText = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "CardDetail.ErrorFavorite").Split(','); 
			if( null != messageText ){
				Dictionary<DialogController.selector, DialogController.Customize> selectorDict = new Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.center, new DialogController.Customize{text = messageText[2], action= ()=>{
								DialogController.setActive(false);
						}
						}
					}
				};
				DialogController.setActive(new string[]{messageText[0],messageText[1]}, selectorDict, DialogRequestManager.Request.RequestType.message);
			}
			else{
				DialogController.setActive(false);
			}
        }
		else{
			if(_monsterJoin == null || _monsterJoin.trn == null) return;
			// The local flag is flipped only after the request succeeds, which keeps it in step
			// with the lock_flag that was sent.
			_monsterJoin.trn.locked = !_monsterJoin.trn.locked;
			// 現在表示されている一覧にお気に入りの更新を促す
			foreach(TrnMonsterListBase listbase in _listBases){
				listbase.UpdateCardFavorite();
			}
			DialogController.setActive(false);
		}

	}

	/// <summary>
	/// The body is empty, so this hook does nothing on this screen.
	/// </summary>
	protected override void OnUpdateInventoryNewFlag()
	{
	}


	/// <summary>強化ボタンの処理</summary>
	protected override void OnStrengtheningButton()
	{
		if(strengtheningbuttonAction != null)
		{
			// The player guide flags are set only when a strengthening callback is registered,
			// after that callback has run.
			strengtheningbuttonAction(_monsterJoin);

			APEvent_PlayerGuide.SetGuideSaveFlag(".PGuide_Menu_Base", 1, true);
			APEvent_PlayerGuide.OnPlayerGuide(".PGuide_Menu_Strengthening", true);
		}
	}

	/// <summary>売却ボタンの処理</summary>
	protected override void OnSaleButton()
	{
		if(salebuttonAction != null)
		{
			salebuttonAction(_monsterJoin);
		}
	}

	/// <summary>OKボタンの処理</summary>
	protected override void OnOkButton()
	{
		if(okbuttonAction != null)
		{
			// Passes the card currently shown, which may be null if no data was set.
			okbuttonAction(_monsterJoin);
		}
	}
}
