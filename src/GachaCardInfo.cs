/*
 * A card detail panel for the gacha draw screen that shows the drawn card large with its
 * information and hides the buttons, home anchor and favorites. During awake it hides itself and
 * registers with an ancestor through SendMessageUpwards("SetGachaCardInfo"). That ancestor fills
 * it later through SetMonsterJoin and SetCardUpWindow. Tapping the card moves the model and effect
 * to the GachaCardUpWindow and hides this panel, and OnBackCardUp reverses that.
 */
using UnityEngine;

public class GachaCardInfo : IMultiInfoPanel {

	private MonsterJoin	_monsterJoin;
	private UICardControllBig card_big;
	private NormalCardInfomation cardInfomation;
	protected UIButton btn_back;
	protected GachaCardUpWindow cardUpWindow;


	/// <summary>
	/// Unlike FriendUnitDetail, this does not check that a model is loaded and deactivates the
	/// whole object rather than calling SetView.
	/// </summary>
	private void OnCardButton(UICardControllBig uccbig){
		if (cardUpWindow != null && card_big != null) {
			cardUpWindow.SetView (true);
			cardUpWindow.SetBackReceiver(this.gameObject, "OnBackCardUp");
			cardUpWindow.SetModelAndEffect (card_big.CharaModel, card_big.EffectModel);
			NGUITools.SetActive (this.gameObject, false);
		}
	}

	//カードウィンドウ：カード、エフェクト表示部をクリックしときの応答
	public void OnBackCardUp(CardUpWindow window){
		if (cardUpWindow != null && card_big != null) {
			NGUITools.SetActive (this.gameObject, true);
			card_big.SetModelAndEffect(cardUpWindow.CharaModel,cardUpWindow.EffectModel);
			cardUpWindow.SetView (false);
		}
	}

	//カードウィンドウインスタンスを設定
	public void SetCardUpWindow( GachaCardUpWindow cuw ){
		cardUpWindow = cuw;
	}

	/// <summary>
	/// card_big and cardInfomation are set in awakeControll; before that runs, the data is only
	/// stored in _monsterJoin.
	/// </summary>
	public void SetMonsterJoin(MonsterJoin mj){
		_monsterJoin = mj;
		if( card_big ){
			card_big.monsterJoin = _monsterJoin;
		}
		if( cardInfomation ){
			cardInfomation.SetMonsterJoin( _monsterJoin );
		}
	}
	//元いたくじ引きシーンにもどる
	protected virtual void OnBackButton(){
		// Asks an ancestor to handle "OnGachaCardInfoBack"; this panel does nothing else here.
		SendMessageUpwards ("OnGachaCardInfoBack");
	}

	protected override void awakeControll(){
		base.awakeControll ();

		btn_back = getWidgetContainer<UIButton> ("btn_back");
		if (btn_back != null) {
			AddEventTrigger (btn_back.gameObject, this, "OnBackButton", "onClick");
		}


		Transform tranButtonList = findTransform("buttons");
		if(tranButtonList != null){	NGUITools.SetActive (tranButtonList.gameObject, false);	}

		Transform tranObject = findTransform ("Anchor_home");
		if(tranObject != null){	NGUITools.SetActive (tranObject.gameObject, false);	}

		Transform tranFavoritesBTN = findTransform("favorites_btn");
		if(tranFavoritesBTN != null){ NGUITools.SetActive(tranFavoritesBTN.gameObject,false); }

		Transform tran;
		Transform tranInfo = findTransform ("card_information");
		if (tranInfo != null) {
			cardInfomation = tranInfo.gameObject.AddComponent<NormalCardInfomation> ();
			if( cardInfomation != null ){
				// Uses the Team view mode, where FriendUnitDetail uses Friend.
				cardInfomation.SetViewMode( NormalCardDetail.ViewMode.Team );
			}
		}

		tran = findTransform ("card_big");
		if (tran != null) {
			card_big = tran.gameObject.AddComponent<UICardControllBig> ();
			card_big.SetButtonMethod (this.gameObject, "OnCardButton", string.Empty);
			//タッチ中だけはカードが回るようにしたい
			if (card_big != null) {
				var monoEffect = card_big.GetComponent<ECC_SwipeRotation> ();
				if (monoEffect == null) {
					monoEffect = card_big.gameObject.AddComponent<ECC_SwipeRotation> ();
				}
				monoEffect.speed = -1;
				monoEffect.target_name = "Y_null";
			}
		}

		// The panel starts hidden; the ancestor that receives SetGachaCardInfo decides when to
		// show it.
		GameObject this_go = this.gameObject;
		NGUITools.SetActive (this_go, false);
		SendMessageUpwards("SetGachaCardInfo",this);
	}

	protected override void startControll()
	{
		base.startControll ();
	}

	protected override void updateControll()
	{
		base.updateControll ();
	}

	protected override void destroyControll()
	{
		base.destroyControll ();
	}
}
