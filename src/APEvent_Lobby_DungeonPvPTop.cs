/*
 * Drives the raid lobby top screen and holds static raid state that other screens query. UI
 * elements report themselves through SetTarget_RaidTopList, which stores each one in the shared
 * listObject table by its objectType and fills it from the cached RaidInfo, the current prize or
 * the selected boss. A coroutine in RaidTop_lp_time_text recomputes stamina each second from the
 * last server value and the elapsed time, then redraws the countdown label and the stamina icons
 * found in that table. Button handlers switch the shared profile and footer on or off through
 * SetView, open confirm dialogs for stamina recovery and send load messages for ranking, history
 * and co-op screens. Static helpers lazily build and cache the raid info, prize and slayer lists,
 * and answer whether a unit or piece of equipment gets a raid bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System;


/// <summary>
/// ダンジョントップ.
/// </summary>
internal class APEvent_Lobby_DungeonPvPTop : IAPEvent_Lobby_Dungeon {
	public static readonly	string	methodname_BtnStamina = "Event_RecoverStamina_StartButton";

	//	============================================================================================================

//	==================================[ native object ]==================================

	/// <summary>
	/// オブジェクトリスト.
	/// </summary>
	private static	Dictionary<objectType,GameObject>	listObject = new Dictionary<objectType, GameObject>();
	/// <summary>
	/// 回復時間表示.
	/// </summary>
	private static	RaidTop_lp_time_text	mRpTime = new RaidTop_lp_time_text();
	/// <summary>
	/// 表示モデル
	/// </summary>
	public enum ViewMode {
		Top,
		Exit,
	}
	/// <summary>
	/// オブジェクトのタイプ
	/// </summary>
	public enum objectType {
		Section_Label,		// ラベル
		RaidMenu,			// BtnPrefab_RaidMenu
		RaidMenu_Window,	// RaidMenuWindow
		RaidMenu_Item,		// RaidMenuItem
		Banner,				// ダンジョンバナー
		boss_name,			// 名称
		remain,				// 残り時間
		level,				// レベル
		hp,					// HP
		discover,			// 発見者
		participate,		// 参加者
		Info_Subdue,		// 戦闘勝利数
		Info_Next,			// 次のグレード
		Info_Name,			// グレード内容
		Info_Icon,			// グレード報酬
		Info_Icon_NoUse,	// グレード報酬	
		Info_RpIcon_1,		// 所持人数
		Info_RpIcon_2,		// 所持人数
		Info_RpIcon_3,		// 所持人数
		Info_RpTime,		// 回復時間
		ScrollBar,
		ScrollView,
		BtnRanking,
		Ranking,
		RankingRank,
		RankingPoint,
	}
	/// <summary>
	/// timerに必要な情報
	/// </summary>
	public class RaidTop_lp_time_text : IParam {
		/// <summary>
		/// コンストラクタ/
		/// </summary>
		public RaidTop_lp_time_text()
		{
		}
		/// <summary>
		/// くっつけ
		/// </summary>
		/// <param name="g"></param>
		public virtual void Attach(GameObject g) {
			// Starts from the server stamina value; ViewLabel then adds what has recovered since
			// the last update.
			mStamina = mCurentInfo.stamina;
			labelObject = g;
			Value = 0f;
			// The coroutine is hosted on the Lobby singleton rather than on this plain object,
			// which cannot run coroutines itself.
			LocationEntityBase<Lobby>.getInstance().StartCoroutine (viewloop ());
		}
		/// <summary>
		/// 更新、
		/// </summary>
		/// <returns></returns>
		private IEnumerator viewloop(){
			// Loops until viewlabel is null, calling View once per second.
			for (;;) {

				if (viewlabel == null) {
					yield break;
				}

				View();
				
				//1秒ごとに更新
				yield return new WaitForSeconds(1f);
			}
		}

		public override void ViewLabel( ) {
			// Does nothing but clear the label when the locally computed stamina already equals
			// the maximum.
			if (mCurentInfo.maxStamina != mStamina) {
				//最後更新したときからの経過秒数　０以下は初期値で再ロード前
				int time = (int)mCurentInfo.getLastUpdateStaminaDate.elapsedTime.TotalSeconds;
				if (time < 0) {
					time = 0;
				}

				// Integer division counts whole recovery periods. Example: stamina 1, recoverTime
				// 600 and 1300 seconds elapsed gives 1 + 2 = 3.
				mStamina = mCurentInfo.stamina + time / mCurentInfo.recoverTime;

				// Clamps to the maximum, so long waits cannot show more than full stamina.
				if (mStamina > mCurentInfo.maxStamina) {
					mStamina = mCurentInfo.maxStamina;
				}
				
				//数値表示
				if (viewlabel != null) {
					// Seconds left in the current period. With 250 seconds elapsed and recoverTime
					// 600, remain is 350 and the label reads "回復まで 00:05:50"; at full stamina the
					// label is cleared.
					int remain = mCurentInfo.recoverTime - (time % mCurentInfo.recoverTime);
					viewlabel.text = mStamina == mCurentInfo.maxStamina ? string.Empty : string.Format("回復まで {0}", TimeSpan.FromSeconds(remain));
				}
			} else {
				if (viewlabel != null) {
					viewlabel.text = string.Empty;
				}
			}

			// One icon per stamina point. Names are built as Info_RpIcon_1, _2, … and resolved
			// through Enum.Parse, so they must match objectType members.
			for(int index = 0; index < mCurentInfo.maxStamina; index++){
				string objkey = string.Format("Info_RpIcon_{0}", index+1);
				GameObject obj = getListObject(objkey);
				if( obj != null ){
					UISprite sp = obj.GetComponentInChildren<UISprite>();
					
					if( sp != null ){
						// Icons at index mStamina and above get the empty base sprite. With
						// mStamina 2, icons 1 and 2 are filled and icon 3 is empty.
						sp.spriteName = mStamina <= index ? "icon_RP_base" : "icon_RP";
					}
				}
			}
		}
	}
	/// <summary>
	/// 親rootのゲームオブジェクト.
	/// </summary>
	public static GameObject mRootObj {
		get;
		set;
	}
	public static GameObject mRootCamera {
		get;
		set;
	}
//	============================================================================================================
	public static RaidBossList mCurrentBossList {
		get;
		set;
	}
	public static RaidInfo _mCurentInfo = null;
	public static RaidInfo mCurentInfo
	{
		get {
			// Loads on first access and again on every access while no raid info is available,
			// since the field stays null in that case.
			if( _mCurentInfo == null ){
				GetInfoData();
			}
			return _mCurentInfo;
		}
		set{
			_mCurentInfo = value;
		}
	}
	
	/// <summary>
	/// Item id looked up in the player's inventory for stamina recovery; also used to name that
	/// item in the confirm dialog.
	/// </summary>
	public static int recover_itemid = 50;
	/// <summary>
	/// Item id whose master-data name is shown in the confirm dialog when recovery is paid with
	/// paid points.
	/// </summary>
	public static int ridermedal = 900;
	
	public static int mStamina{
		get;
		set;
	}
	/// <summary>
	/// Resets the locally counted stamina to the server value of the cached raid info.
	/// </summary>
	public static void reloadStamina(){
		if( mCurentInfo != null ){
			mStamina = mCurentInfo.stamina;
		}
	}

	
	public static PrizeData _mCurentPrize{
		get;
		set;
	}
	public static PrizeData mCurentPrize{
		get{
			// Built lazily from the first entry of nextPrize. It is reset to null by GetInfoData,
			// so it is rebuilt after each info reload.
			if( _mCurentPrize == null ){
				_mCurentPrize = new PrizeData();
				if( mCurentInfo != null ){
					_mCurentPrize.category	= mCurentInfo.nextPrize[0].category;
					_mCurentPrize.itemId	= mCurentInfo.nextPrize[0].itemId;
					_mCurentPrize.count		= mCurentInfo.nextPrize[0].count;
				}
			}
			return _mCurentPrize;
		}
		set{
			_mCurentPrize = value;
		}
	}
	
	public void BtnEvent_Select_Back(){
		// When entered with mBack2Back set, returns to the previous dungeon screen and re-enables
		// its back selection; otherwise resets panel transitions and goes home.
		if( mBack2Back ){
			mBack2Back = false;
			APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
			SetView(ViewMode.Exit);
			APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();
		}
		else{
			PanelChangeControllerCollection.Reset();
			BtnEvent_Select_Home();
		}
	}
	
	/// <summary>
	/// Restores the profile and footer before asking the main lobby component to handle the home
	/// selection.
	/// </summary>
	public void BtnEvent_Select_Home(){
		mBack2Back = false;
		SetView(ViewMode.Exit);
		
		var l = LocationEntityBase<BackGroundFrame>.getInstance().state.location_instance.GetComponentInChildren<APEvent_Lobby>();
		if( l != null ){
			l.SendMessage("Event_Select_Home");
		}
	}
	
	private void BtnEvent_Select_RP() {
		Debug.Log (" ------[ Push ( APEvent_Lobby_DungeonPvPTop::BtnEvent_Select_RP ) ] --> {0}", name);
		// All availability checks and dialogs are handled in Event_RecoverStamina.
		Event_RecoverStamina();
	}
	
	private void BtnEvent_Select_Ranking() {
		Debug.Log (" ------[ Push ( APEvent_Lobby_DungeonPvPTop::BtnEvent_Select_Ranking ) ] --> {0}", name);
		// Hides the profile and footer before the parent loads the ranking screen, passing this
		// component along.
		SetView(ViewMode.Top);
		base.SendMessage(APEvent_Lobby_Dungeon.methodname_Load_RaidRanking, this);
	}
	
	private void BtnEvent_Select_History() {
		Debug.Log (" ------[ Push ( APEvent_Lobby_DungeonPvPTop::BtnEvent_Select_History ) ] --> {0}", name);
		SetView(ViewMode.Top);
		base.SendMessage(APEvent_Lobby_Dungeon.methodname_Load_RaidHistroy, this);
	}
	
	private void Event_Select_EntryOf_RaidMenu_Item(){
		Debug.Log (" ------[ Push ( APEvent_Lobby_DungeonPvPTop::Event_Select_EntryOf_RaidMenu_Item ) ] --> {0}", name);
		// Stores the selected entry (null if currentdata is not a RaidBossList) before the co-op
		// load message is sent.
		mCurrentBossList = currentdata as RaidBossList;
		base.SendMessage(APEvent_Lobby_Dungeon.methodname_Load_Coop, this);
	}
	
	private void BtnEvent_Select_WebView(){
		Debug.Log (" ------[ Push ( APEvent_Lobby_DungeonPvPTop::BtnEvent_Select_WebView ) ] --> {0}", name);
		//次の子供システムを取得.
		LLState_WebPageBanner	child = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_WebPageBanner>();
		//子供システムのの状態判断.
		if( child == null ){
			//URL用コンテナを取得.
			BannerList	data = new BannerList();
			data.SubCategory	= "raidinfo";

			//指定URLページON.
			BackGroundFrame.additive_state	= new LLState_WebPageBanner( data );
		}
	}
	
	
	//	============================================================================================================
//	===========================[ message method ]===========================
	
	private void ToXml_SetCamera(VALVORIASendMessageTelegram args){
		// Records this object so CheckRaidTopBack can later find this component.
		mRootObj = gameObject;
	}
	
	
	/// <summary>
	/// 子供案件のTOP.
	/// </summary>
	/// <param name="args"></param>
	private void SetTarget_RaidTopList(VALVORIASendMessageTelegram args){
		RaidBossList obj	= currentdata as RaidBossList;
		GameObject	child	= args.gameObject;
		// Parameter format is "objectType name[,active flag]". For example "level,false" registers
		// the object as level and deactivates it.
		string[] str		= args.Parameter.Split( new char[]{','} );
		
		listObject[ MyRefretion.parseEnum<objectType>(str[0]) ]	= args.gameObject;
		if( str.Length > 1 ){
			args.gameObject.SetActive(bool.Parse(str[1]));
		}
		
		
		// Turns a null value into an empty string so labels never receive null.
		Func<object, string>	arangeFunc = delegate(object _inparam)
		{
			if (_inparam == null) _inparam = string.Empty;
			return _inparam.ToString();
		};

		switch (MyRefretion.parseEnum<objectType>(str[0])){
		case objectType.BtnRanking:break;
		case objectType.Ranking:break;
		// A rank or point of zero or less is shown as " - ".
		case objectType.RankingRank:
			if (mCurentInfo.ranking.rank > 0)
			{
				child.GetComponentInChildren<UILabel>().text = mCurentInfo.ranking.rank.ToString();
			}
			else
			{
				child.GetComponentInChildren<UILabel>().text = " - ";
			}
			break;
		case objectType.RankingPoint:
			if (mCurentInfo.ranking.point > 0)
			{
				child.GetComponentInChildren<UILabel>().text = mCurentInfo.ranking.point.ToString();
			}
			else
			{
				child.GetComponentInChildren<UILabel>().text = " - ";
			}
			break;
		}

		switch( MyRefretion.parseEnum<objectType>(str[0]) ){
		case objectType.Info_Subdue: child.GetComponentInChildren<UILabel>().text = arangeFunc(mCurentInfo.subdue).ToString(); break;
		case objectType.Info_Next  : child.GetComponentInChildren<UILabel>().text = string.Format("次の報酬まで{0}体",arangeFunc(mCurentInfo.next).ToString()); break;
		// The prize name comes from mCurentPrize, which is built from the first next-prize entry.
		case objectType.Info_Name  : child.GetComponentInChildren<UILabel>().text = mCurentPrize.name; break;
		case objectType.Info_Icon  : mCurentPrize.FactoryThumbnailAndFrame(child); break;
		case objectType.Info_RpIcon_1:
		case objectType.Info_RpIcon_2:
		case objectType.Info_RpIcon_3:
			// Registration resets each stamina icon to the empty sprite; the timer's ViewLabel
			// fills them in later.
			UISprite rpui = child.GetComponentInChildren<UISprite>();
			rpui.spriteName = "icon_RP_base";
			break;
		// Starts the countdown coroutine, attaching this component's own object rather than the
		// registered child.
		case objectType.Info_RpTime : mRpTime.Attach(gameObject); break;
		case objectType.boss_name  :
			child.GetComponentInChildren<UILabel>().text = arangeFunc(obj.name).ToString();
			break;

		case objectType.remain      :
			// Shows only the Hours and Minutes components of the remaining time. For example, 5 h
			// 7 m gives "05:07", and any whole days are not shown.
			child.GetComponentInChildren<UILabel>().text = string.Format("{0:d2}:{1:d2}", obj.limitdate.remainTime.Hours, obj.limitdate.remainTime.Minutes );
			break;
		case objectType.level       :
			child.GetComponentInChildren<UILabel>().text = arangeFunc(obj.level).ToString();break;
		case objectType.hp          :
			child.GetComponentInChildren<UILabel>().text = arangeFunc(obj.nowHp).ToString();break;
		case objectType.discover    :
			child.GetComponentInChildren<UILabel>().text = arangeFunc(obj.discover).ToString();break;
		case objectType.participate :
			child.GetComponentInChildren<UILabel>().text = arangeFunc(obj.participant).ToString();break;
		case objectType.RaidMenu:
			// Adds the reload controller only when the menu does not already have one, so repeated
			// registration does not add duplicates.
			RaidMenuReloadController mc = child.gameObject.transform.GetComponent<RaidMenuReloadController>();
			if( mc == null ){
				child.gameObject.AddComponent<RaidMenuReloadController>();
			}
			break;
		}
	}
	
	/// <summary>
	/// ラベル設定.
	/// </summary>
	/// <param name="args"></param>
	void SetLabel(VALVORIASendMessageTelegram args) {
		// Applies only to the object named "Label_section"; every other receiver ignores the
		// message.
		if (name == "Label_section") {
			UILabel l = gameObject.GetComponent<UILabel>();
			if (l) {
				l.text = args.Parameter;
			}
		}
	}
	/// <summary>
	/// listObjectを参照
	/// </summary>
	/// <returns>The list object.</returns>
	/// <param name="type">Type.</param>
	public static GameObject getListObject(objectType type) {
		// Returns null for types that have not been registered yet.
		if( listObject.ContainsKey(type) ){
			return listObject[type];
		}
		return null;
	}
	/// <summary>
	/// listObjectを参照
	/// </summary>
	/// <returns>The list object.</returns>
	/// <param name="typename">Type.</param>
	public static GameObject getListObject(string typename) {
		// Enum.Parse throws for a name that is not an objectType member.
		objectType type = (objectType)Enum.Parse(typeof(objectType), typename);
		return getListObject(type);
	}
	//	============================================================================================================
//	======================[ static method ]======================
	/// <summary>
	/// 表示切り替え
	/// </summary>
	/// <param name="aMode"></param>
	public static void SetView(ViewMode aMode) {
		// Top hides the shared profile and footer bars, and Exit shows them again. No other modes
		// are handled.
		switch (aMode) {
		case ViewMode.Top:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			break;
			
		case ViewMode.Exit:
			ParameterUserProfile.SetVisibilty(true);
			LobbyFooterController.SetVisibilty(true);
			break;
		}
	}
	
	public static RaidInfo GetInfoData(){
		// Clears both caches first, so if no raid info exists, both stay null.
		_mCurentInfo = null;
		_mCurentPrize = null;
		if( LoadJsons_RaidInfo.getInfo().Count() > 0 ){
			Dictionary<string, RaidInfo> dic = LoadJsons_RaidInfo.getInfo();
			// Takes only the first dictionary entry as the current raid and resyncs mStamina from
			// it.
			foreach(RaidInfo info in dic.Select(c => c.Value)){
				_mCurentInfo = info;
				reloadStamina();
				break;
			}
		}
		return _mCurentInfo;
	}
	
	
	
	
	public static List<GetItemUserData> itemList {
		get {
			// Returns a new list copied from the owner's items, or null when the owner has no item
			// list.
			return ParameterUserProfile.OwnerProfile.userItemList == null ? null : ParameterUserProfile.OwnerProfile.userItemList.ToList();
		}
	}
	
	public static GetItemUserData recoveritem {
		get {
			// Returns the first recovery-item entry with a positive count, or null when the player
			// holds none.
			if( itemList != null && itemList.Where(c => c.item_id == recover_itemid).Count() > 0 ){
				return itemList.Find(c => c.item_id == recover_itemid && c.num > 0);
			}
			return null;
		}
	}
	
/////////////////////////////////////
///					
	private void Event_RecoverStamina(){
		// Branches three ways: already at full stamina, unable to pay, or confirm payment. Each
		// branch shows a dialog whose comma-separated message gives the dialog text in parts 0 and
		// 1 and button labels after that.
		if( mCurentInfo == null ){
			return;
		}
		
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		//	判定系
		if( mStamina < mCurentInfo.maxStamina ){
			// Paying is impossible only when the player has no recovery item and fewer paid points
			// than the shop's recovery cost.
			if( recoveritem == null && profile.totalPaidPoint < APEvent_Lobby_Shop.RecoveryEnergyCost ){
				//石不足
				var dialog_data = Messages.@get( transform, "APEvent_Lobby_DungeonPvPTop.Eror_StoneNotEnough", APEvent_Lobby_Shop.RecoveryEnergyCost ).Split(new char[]{','});
				
				Dictionary<DialogController.selector, DialogController.Customize>	SelItem	= new Dictionary<DialogController.selector, DialogController.Customize>();
				SelItem.Add(
					DialogController.selector.first,
					new DialogController.Customize{
						text	= dialog_data[2],
						action	= () =>
						{
							DialogController.setActive(false);
							// The first button leads to the purchase state.
							changeState(typeof(LLState_Purchase));
						},
					}
				);
				SelItem.Add(
					DialogController.selector.second,
					new DialogController.Customize{
						text	= dialog_data[3],
						action	= () =>
						{
							DialogController.setActive(false);
						},
					}
				);
				
				DialogController.setActive( new string[]{dialog_data[0],dialog_data[1]}, SelItem, DialogRequestManager.Request.RequestType.message );
			
			}
			else{
				//問い合わせ
				int item_id = (recoveritem == null) ? ridermedal : recover_itemid;
				int cost    = (recoveritem == null) ? APEvent_Lobby_Shop.RecoveryEnergyCost : 1;
				
				var dialog_data = Messages.@get( transform, "APEvent_Lobby_DungeonPvPTop.Event_RecoverStamina" ,ILoadJsonUserDefault<MstItem>.GetInstance().Get(item_id.ToString()).name, cost).Split(new char[]{','});
				
				Dictionary<DialogController.selector, DialogController.Customize>	SelItem	= new Dictionary<DialogController.selector, DialogController.Customize>();
				SelItem.Add(
					DialogController.selector.first,
					new DialogController.Customize{
						text	= dialog_data[2],
						action	= () =>{
									// Confirming runs the recovery request;
									// Event_RecoverStaminaExec closes this dialog itself.
									Event_RecoverStaminaExec();
						},
					}
				);
				SelItem.Add(
					DialogController.selector.second,
					new DialogController.Customize{
						text	= dialog_data[3],
						action	= () =>
						{
							DialogController.setActive(false);
						},
					}
				);
				
				DialogController.setActive( new string[]{dialog_data[0],dialog_data[1]}, SelItem, DialogRequestManager.Request.RequestType.message );
			}
		}
		else{
			//絶対数超えてる
			var dialog_data = Messages.@get( transform, "APEvent_Lobby_DungeonPvPTop.RecoveryEnergyError_AlreadyMax").Split(new char[]{','});
			
			Dictionary<DialogController.selector, DialogController.Customize>	SelItem	= new Dictionary<DialogController.selector, DialogController.Customize>();
			SelItem.Add(
				DialogController.selector.third,
				new DialogController.Customize{
					text	= dialog_data[2],
					action	= () =>
					{
						DialogController.setActive(false);
					},
				}
			);
			
			DialogController.setActive( new string[]{dialog_data[0],dialog_data[1]}, SelItem, DialogRequestManager.Request.RequestType.message );
		}
	}
	
	
	
	//		Exec
	private void Event_RecoverStaminaExec(){
		// Closes the confirm dialog and reads the result text before the request, so the callback
		// can use it.
		DialogController.setActive(false);
		
		var dialog_data = Messages.get( transform, "APEvent_Lobby_DungeonPvPTop.Event_Select_RecoverStamina").Split(new char[]{','});
		
		// The result dialog opens only from the callback of the recovery API call.
		this.callAPI<LoadJsons_RecoveryEnergyRaid>(() => {
			Dictionary<DialogController.selector, DialogController.Customize>	SelItem	= new Dictionary<DialogController.selector, DialogController.Customize>();
			SelItem.Add(
				DialogController.selector.third,
				new DialogController.Customize{
					text	= dialog_data[2],
					action	= () =>
					{
						// Reloads the owner profile so that stamina and item counts reflect the
						// recovery.
						OwnerProfileManager.Reload(true);
                        //ダイアログ閉じるだけでトップに戻る
                        DialogController.setActive(false);
					},
				}
			);
			
			DialogController.setActive( new string[]{dialog_data[0],dialog_data[1]}, SelItem, DialogRequestManager.Request.RequestType.message );
		});
	}
	
	/// <summary>
	/// レイド期間か判断
	/// </summary>
	/// <returns> TRUE : レイド期間
	/// 		  FALSE: レイド期間以外</returns>
	public static bool isRaidPeriod(){
		// Reflects mIsRaidExec, which other code sets; every slayer lookup below depends on it.
		return mIsRaidExec;
	}

    public static bool mIsRaidExec = false;
	
	/// <summary>
	/// レイドで使用するユニットの抽出
	/// </summary>
	/// <param name="aInventory_id">A inventory_id.</param>

	public static bool isSlayer(int aInventory_id){
		// No bonus outside the raid period, while team select is open or was the previous state,
		// or when the previous state was the sub menu.
		if( !isRaidPeriod() ) {
			return false;
		}
		if ( APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_TeamSelect) ) {
			return false;
		}
		if ( APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_TeamSelect) ) {
			return false;
		}
		if ( APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_SubMenu) ) {
			return false;
		}
		// Otherwise the unit counts only if its inventory id is in the current slayer list.
		RaidSlayerList lSlayerList = APEvent_Lobby_DungeonPvPTop.getId2RaidSlayerData( aInventory_id );
		if ( lSlayerList == null ) {
			return false;
		}
		return true;
	}

	public static	IEnumerable<RaidSlayerList> _mCurrent_RaidSlayerList = null;
	/// <summary>
	/// レイドのユニット特効対象リスト（倒し手リスト）を取得.
	/// </summary>
	public static	IEnumerable<RaidSlayerList>	mCurrent_RaidSlayerList {
		get {
			// While no raid is running, reloadSlayerList leaves the field null, so each access
			// retries and returns null.
			if( _mCurrent_RaidSlayerList == null ) {
				reloadSlayerList();
			}
			return _mCurrent_RaidSlayerList;
		}
		set {
			_mCurrent_RaidSlayerList = value;
		}
	}

	/// <summary>
	/// レイドのユニット特効対象リスト（倒し手リスト）をリロード.
	/// </summary>
	public static void reloadSlayerList(string aRaid_id = null) {
		// Clears the cache first, so leaving the raid period drops any earlier list.
		_mCurrent_RaidSlayerList = null;

		if ( !isRaidPeriod() ) {
			return;
		}

		// A null or empty boss id keeps every entry; otherwise only entries for that boss are
		// kept. The query is deferred, so items are read when it is enumerated.
		if ( aRaid_id == null || aRaid_id == String.Empty ) {
			_mCurrent_RaidSlayerList =  from	c in LoadJsons_RaidSlayerList.getList()
											select	c.Value;
		}
		else {
			_mCurrent_RaidSlayerList =	from	c in LoadJsons_RaidSlayerList.getList()
										where	c.Value.bossId == aRaid_id
										select	c.Value;
		}
	}

	/// <summary>
	/// inventekeyをRaidSlayerListの中から特定.
	/// </summary>
	/// <param name="aInventory_id"></param>
	public static RaidSlayerList getId2RaidSlayerData(int aInventory_id){
		// Linear search that returns the first entry with a matching inventory id, or null.
		if( mCurrent_RaidSlayerList == null ) {
			return null;
		}
		foreach( RaidSlayerList lList in mCurrent_RaidSlayerList ) {
			if( lList.Inventory_id == aInventory_id ) {
				return lList;
			}
		}
		return null;
	}

	/// <summary>
	/// 特効対象ユニットの攻撃力を浮動小数点数で取得.
	/// データがない場合は1.0fを返す.
	/// </summary>
	/// <returns>The slayer rate attack.</returns>
	/// <param name="aInventory_id">A inventory_id.</param>
	public static float getSlayerRateAttack(int aInventory_id) {
		RaidSlayerList lList = getId2RaidSlayerData( aInventory_id );
		// A missing entry yields the neutral value 1.0.
		if( lList == null) return 1.0f;
		return lList.rate_attack;
	}
	
	/// <summary>
	/// レイドのアイテム装備で特効効果.
	/// </summary>
	/// <param name="aEquipId">A equip id.</param>
	public static bool isSlayerEquip(int aEquipId){
		//	restrict:
		if( !isRaidPeriod() ) {
			return false;
		}
		if ( APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_TeamSelect) ) {
			return false;
		}
		if ( APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_TeamSelect) ) {
			return false;
		}
		if ( APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_SubMenu) ) {
			return false;
		}
		//	------------
		RaidSlayerEquipList lSlayerList = APEvent_Lobby_DungeonPvPTop.getId2RaidSlayerEquipData( aEquipId );
		if ( lSlayerList == null ) {
			return false;
		}
		//	------------
		return true;
	}
	
	
	public static	IEnumerable<RaidSlayerEquipList> _mCurrent_RaidSlayerEquipList = null;
	/// <summary>
	/// レイドのアイテム特効対象リスト.
	/// </summary>
	public static	IEnumerable<RaidSlayerEquipList> mCurrent_RaidSlayerEquipList {
		get {
			if( _mCurrent_RaidSlayerEquipList == null ) {
				reloadSlayerEquipList();
			}
			return _mCurrent_RaidSlayerEquipList;
		}
		set {
			_mCurrent_RaidSlayerEquipList = value;
		}
	}
	/// <summary>
	/// レイドのアイテム特効対象リストリロード.
	/// </summary>
	public static void reloadSlayerEquipList(string aRaid_id = null) {
		// Same rules as reloadSlayerList: cleared first, stays null outside the raid period, and
		// is filtered by boss id when one is given.
		_mCurrent_RaidSlayerEquipList = null;
		//	restrict:
		if( !isRaidPeriod() ) {
			return;
		}
		//	------------
		if ( aRaid_id == null || aRaid_id == String.Empty ) {
			_mCurrent_RaidSlayerEquipList =	from	c in LoadJsons_RaidSlayerEquipList.getList()
											select	c.Value;
		}
		else {
			_mCurrent_RaidSlayerEquipList =	from	c in LoadJsons_RaidSlayerEquipList.getList()
											where	c.Value.bossId == aRaid_id
											select	c.Value;
		}
		return;
	}

	/// <summary>
	/// 装備IDをRaidSlayerEquipListの中から特定.
	/// </summary>
	/// <param name="aEquipId"></param>
	public static RaidSlayerEquipList getId2RaidSlayerEquipData( int aEquipId ){
		// Returns the first entry whose equipId matches, or null.
		if( mCurrent_RaidSlayerEquipList == null ) {
			return null;
		}
		foreach( RaidSlayerEquipList lList in mCurrent_RaidSlayerEquipList ) {
			if( lList.equipId == aEquipId ) {
				return lList;
			}
		}
		return null;
	}
	
	/// <summary>
	/// 特効対象装備の攻撃力を浮動小数点数で取得.
	/// データがない場合は1.0fを返す.
	/// </summary>
	/// <returns>The slayer rate attack.</returns>
	/// <param name="aEquipId">A equip id.</param>
	public static float getSlayerEquipRateAttack(int aEquipId) {
		RaidSlayerEquipList lList = getId2RaidSlayerEquipData( aEquipId );
		// A missing entry yields 1.0, as for units.
		if( lList == null) return 1.0f;
		return lList.rate_attack;
	}
	
	/// <summary>
	/// 対人戦モードかを取得する.
	/// </summary>
	public static bool isPvPBattle() {
		return mIsPvPBattle;
	}
	
    public static bool mIsPvPBattle = false;
	
	/// <summary>
	/// 対人戦にかかるスタミナ量を取得.
	/// </summary>
	/// <returns>The P vP use stamina.</returns>
	public static int mPvPUseStamina{
		get;
		set;
	}
	
	/// <summary>
	/// Returns the value most recently set on mPvPUseStamina.
	/// </summary>
	public static int getPvPUseStamina() {
		return mPvPUseStamina;
	}
	
	public static	void	createRaidInfomationMessage() {
		Debug.Log("==================== <color=#FF6070>createRaidInfomationMessage</color> ==================== ");
		// プレイヤーガイドから開放
		bool isClear = APEvent_PlayerGuide.isClear(".PGuide_Menu_AreaMap");

		// Nothing is posted until the map guide step is cleared.
		if (!isClear) {
			Debug.Log("==== <color=#FF6070>Now locked </color> ====");
			return;
		}

		string lMsg = String.Empty;

		//	現在討伐中のボス
		RaidBossList lBoss = null;
		//	発見していない他モンハンを数えるカウンタ
		int lCount = 0;
		//	forループ
		for (int i = 0; i < LoadJsons_RaidBossList.getList().Count; i++) {
			// Looks up bosses by the string keys "0" to "Count-1". The last entry whose discoverer
			// is "あなた" becomes the current boss, and every other entry adds to the rescue count.
			RaidBossList lList = LoadJsons_RaidBossList.getList()["" + i];
			if (lList.discover.Equals("あなた")) {
				lBoss = lList;
			}
			else {
				lCount++;
			}
		}
		//	現在討伐中のボス
		if (lBoss == null) {
			lMsg += "\n強敵未発見\n\n\n\n";
		}
		else {
			// The bracketed hex codes and "[-]" are NGUI label color tags that highlight the
			// values in yellow.
			lMsg += "\n強敵遭遇中!!\n"
				  + lBoss.name
				  + "　Lv[FFFF00]"
				  + lBoss.level
				  + "[-]\n"
				  + "残りＨＰ　[FFFF00]"
				  + lBoss.nowHp
				  + "/"
				  + lBoss.maxHp
                  + "[-]\n\n";
        }
		//	発見していない他モンハンを数えるカウンタ
        lMsg += "救援数　[FFFF00]" + lCount + "体[-]\n\n";
		//	次の報酬まで
		RaidInfo	lInfo	= GetInfoData();
		if (lInfo != null) {
			lMsg += "次の討伐報酬まで あと\n　[FFFF00]" + lInfo.next + "体[-]\n";
		}
		//	メッセージ構築
		APEvent_Lobby_Home.Set_News_Message(lMsg);
	}
    ///
    /// 10.2.1 Start raid 00104
    /// レイド共闘ダンジョンのラインフィード
    /// 10.2.3 29 関連
    /// 戦闘終了時にトップ戻す
    public static bool mBack2BackReq {
		get;
		set;
	}
    public static bool mBack2Back {
		get;
		set;
	}
	public static bool CheckRaidTopBack(){
		Type currentLobbyState = null;
		LLState_Lobby_Dungeon lobbyDungeonState = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance <LLState_Lobby_Dungeon>();
		if( lobbyDungeonState != null ){
			currentLobbyState = lobbyDungeonState.currentLobbyState;
		}
		// Returns true whenever the raid top is the current lobby state, even if no root object is
		// set to perform the back action.
		if( currentLobbyState == typeof(LLState_Lobby_DungeonRaidTop) ){
			if( mRootObj ){
				APEvent_Lobby_DungeonPvPTop o	= mRootObj.GetComponent<APEvent_Lobby_DungeonPvPTop>();
				if( o ){
					o.BtnEvent_Select_Back();
				}
			}
			return true;
		}
		return false;
	}
    public static int mListCountBack {
		get;
		set;
	}
    public static int mListCount {
		get;
		set;					
	}
	public static bool mListReloaded {
		get;
		set;
	}
    /// <summary>
    /// Copies the button's disabled color into its normal, hover and pressed colors and its first
    /// child label, so it looks disabled.
    /// </summary>
    public static void SetButtonDisabledColor( GameObject aObj )
    {
        if ( aObj == null ) {
            return;
        }

        UIButton btn = aObj.GetComponentInChildren<UIButton>();
        if ( btn ) {
            btn.defaultColor = btn.disabledColor;
            btn.hover = btn.disabledColor;
            btn.pressed = btn.disabledColor;

            UILabel label = aObj.GetComponentInChildren<UILabel>();
            if ( label ) {
                label.color = btn.disabledColor;
            }
        }
    }
    public static void NextCorrespondence() { }
}
