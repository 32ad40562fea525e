/*
 * Shows a friend's unit as a big card with its information while the owner-only action buttons
 * stay hidden, and can swap to a full-screen card-up window. FriendSearch.CreateDetail supplies
 * the card-up window, the MonsterJoin and the screen to return to. SetBackObject hides the lobby
 * footer and OnBackButton shows it again. Tapping the card gives its model and effect to the
 * card-up window, and OnBackCardUp takes them back.
 */
using UnityEngine;

public class FriendUnitDetail : CardDetailBase {

	private NormalCardInfomation cardInfomation;
	private UICardControllBig card_big;
	private MonsterJoin	_monsterJoin;
	private GameObject backObject = null;

	/// <summary>
	/// Optional callback, run first when the back button is pressed.
	/// </summary>
	public System.Action backButtonAction;

	public void SetMonsterJoin(MonsterJoin mj){
		_monsterJoin = mj;
		if( card_big ){
			card_big.monsterJoin = _monsterJoin;
		}
		if( cardInfomation ){
			cardInfomation.SetMonsterJoin( _monsterJoin );
		}

		// The action buttons are hidden again after new data is set.
		SetDetailButtonEnable ();
	}

	public void SetBackObject(GameObject gobj){
		backObject = gobj;
		LobbyFooterController.SetVisibilty (false);
	}

	/// <summary>
	/// Acts only once the big card has a character model loaded.
	/// </summary>
	private void OnCardButton(UICardControllBig uccbig){
		if (cardUpWindow != null && card_big != null && card_big.CharaModel != null) {
			cardUpWindow.SetView (true);
			cardUpWindow.SetBackReceiver(this.gameObject, "OnBackCardUp");
			cardUpWindow.SetModelAndEffect (card_big.CharaModel, card_big.EffectModel);
			SetView (false);
		}
	}

	//カードウィンドウ：カード、エフェクト表示部をクリックしときの応答
	private void OnBackCardUp(CardUpWindow window){
		// Restores this view and moves the model and effect back from the card-up window to the
		// big card.
		if (cardUpWindow != null && card_big != null) {
			SetView(true);
			card_big.SetModelAndEffect(cardUpWindow.CharaModel,cardUpWindow.EffectModel);
			cardUpWindow.SetView (false);
		}
	}

	private void SetDetailButtonEnable(){
		// 詳細ボタンのON/OFF
		if (btn_ok != null) {
			NGUITools.SetActive (btn_ok.gameObject, false);
		}
		if (btn_sale != null) {
			NGUITools.SetActive (btn_sale.gameObject, false);
		}
		if (btn_strengthening != null) {
			NGUITools.SetActive (btn_strengthening.gameObject, false);
		}
		if (btn_home != null) {
			NGUITools.SetActive (btn_home.gameObject, false);
		}
	}

	protected override void awakeControll(){
		base.awakeControll ();

		{
			Transform tranInfo = findTransform ("card_information");
			if (tranInfo) {
				cardInfomation = tranInfo.gameObject.AddComponent<NormalCardInfomation> ();
				cardInfomation.SetViewMode (NormalCardDetail.ViewMode.Friend);
			}
		}
		Transform tran = findTransform ("card_big");
		if (tran) {
			card_big = tran.gameObject.AddComponent<UICardControllBig> ();
			card_big.SetButtonMethod (this.gameObject, "OnCardButton", string.Empty);
			//タッチ中だけはカードが回るようにしたい
			if (card_big != null) {
				var monoEffect = tran.gameObject.GetComponent<ECC_SwipeRotation> ();
				if (monoEffect == null) {
					monoEffect = tran.gameObject.AddComponent<ECC_SwipeRotation> ();
				}
				monoEffect.speed = -1;
				monoEffect.target_name = "Y_null";
			}
		}
		SetDetailButtonEnable ();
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

	/// <summary>
	/// Runs the optional callback, reactivates the screen that opened this detail, shows the footer
	/// again, and destroys this detail object.
	/// </summary>
	protected override void OnBackButton(){
		if (backButtonAction != null) {
			backButtonAction ();
		}
		NGUITools.SetActive (backObject, true);
		LobbyFooterController.SetVisibilty (true);
		Destroy(this.gameObject);
	}
}
