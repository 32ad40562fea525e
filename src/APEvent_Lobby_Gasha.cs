/*
 * Handles the lobby gacha screen. It routes to the exchange shop and purchase screens, builds
 * confirmation dialogs from comma-split messages, and runs draws. A draw runs
 * Event_Select_Lottery, then Lottery, which attaches a fresh LoadJsons_GachaMain whose callbacks
 * lead to GachaResult or Event_Warning. The isApiError flag they share decides whether a result is
 * used. A kept result waits in GachaResultValue until the mask calls Event_GachaResult, which
 * opens the result screen with it. The static gacha top reference lets Event_Select_Update reach
 * the list from anywhere.
 */
using System.Collections.Generic;
using UnityEngine;

using RedBlackServer;

/// <summary>
/// Event用クラス
/// </summary>
class APEvent_Lobby_Gasha : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Static, so every instance and the static Event_Select_Update share the last attached gacha
	/// top object.
	/// </summary>
	static private GameObject gobj_gachaTop = null;

	/// <summary>
	/// Set by Event_Warning or Event_ApiError and cleared at the start of each Lottery; while it is
	/// set, GachaResult drops the result.
	/// </summary>
	private bool isApiError;
	/// <summary>
	/// Holds the latest draw between GachaResult and the masked call to Event_GachaResult.
	/// </summary>
	private GachaMainResult GachaResultValue=null;
	
	/// <summary>
	/// GachaTopList
	/// </summary>
	private void Attach_GachaTop(VALVORIASendMessageTelegram args)
	{
		gobj_gachaTop = args.gameObject;
	}

	/// <summary>
	/// 交換所へ
	/// </summary>
	private void Event_Select_Shop()
	{
		Debug.Log("<color=#ffffff>Event_Select_Shop</color>");
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Shop));
	}


	/// <summary>
	/// 購入へ
	/// </summary>
	private void Event_Select_Purchase()
	{
		Debug.Log("<color=#ffffff>Event_Select_Purchase</color>");
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Purchase));
	}


	/// <summary>
	/// ストーンショップ
	/// </summary>
	private void Event_Select_StoneShop()
	{
		// The message is split on commas and needs at least four parts: parts 0 and 1 become the
		// dialog text, part 2 labels the right button, which leads to purchase, and part 3 labels
		// the left button, which only closes.
		var text = Messages.get( LocationEntityBase<BackGroundFrame>.getInstance().transform ,"APEvent_Lobby_Gasha.Event_Select_StoneShop" ).Split(',');
		var DialogActionList = new Dictionary<DialogController.selector,DialogController.Customize>();
		DialogActionList.Add( DialogController.selector.right  , new DialogController.Customize(){ text = text[2],action = ()=>{ DialogController.setActive(false);Event_Select_Purchase();}});
		DialogActionList.Add( DialogController.selector.left ,  new DialogController.Customize(){ text = text[3],action = ()=>{ DialogController.setActive(false);}});
		DialogController.setActive(new string[]{ text[0],text[1] } , DialogActionList , DialogRequestManager.Request.RequestType.message);
	}


	/// <summary>
	/// ストーンが足りない
	/// </summary>
	private void Event_NotEnough_Stone()
	{
		var text = Messages.get( LocationEntityBase<BackGroundFrame>.getInstance().transform ,"APEvent_Lobby_Gasha.Event_NotEnough_Stone" ).Split(',');
		var DialogActionList = new Dictionary<DialogController.selector,DialogController.Customize>();
		DialogActionList.Add( DialogController.selector.right  , new DialogController.Customize(){ text = text[2],action = ()=>{ DialogController.setActive(false);Event_Select_Purchase();}});
		DialogActionList.Add( DialogController.selector.left ,  new DialogController.Customize(){ text = text[3],action = ()=>{ DialogController.setActive(false);}});
		DialogController.setActive(new string[]{ text[0] , text[1] }, DialogActionList , DialogRequestManager.Request.RequestType.message);
	}

	
	/// <summary>
	/// 空きが足りない
	/// </summary>
	private void Event_NotEnough_Inventry()
	{
		var text = Messages.get( LocationEntityBase<BackGroundFrame>.getInstance().transform ,"APEvent_Lobby_Gasha.Event_NotEnough_Inventry" ).Split(',');
		var DialogActionList = new Dictionary<DialogController.selector,DialogController.Customize>();
		// Unlike the stone dialogs, the right button here leads to the exchange shop instead of
		// purchase.
		DialogActionList.Add( DialogController.selector.right  , new DialogController.Customize(){ text = text[2],action = ()=>{ DialogController.setActive(false);Event_Select_Shop();}});
		DialogActionList.Add( DialogController.selector.left ,  new DialogController.Customize(){ text = text[3],action = ()=>{ DialogController.setActive(false);}});
		DialogController.setActive(new string[]{ text[0] , text[1] }, DialogActionList , DialogRequestManager.Request.RequestType.message);
	}

	
	/// <summary>
	/// 抽選処理
	/// </summary>
	private void Event_Select_Lottery(Gachasetting gachasetting)
	{
		// Outside the home tutorial the player confirms first; during the tutorial the draw starts
		// at once.
		if( APEvent_PlayerGuide.IsHomeTutorial() !=true ){
			var text = Messages.get( LocationEntityBase<BackGroundFrame>.getInstance().transform ,"APEvent_Lobby_Gasha.Event_Select_Lottery" ).Split(',');
			var DialogActionList = new Dictionary<DialogController.selector,DialogController.Customize>();
			// The draw starts in the close callback, so it runs only after the dialog has closed.
			DialogActionList.Add( DialogController.selector.right  , new DialogController.Customize(){ text = text[2],action = ()=>{ DialogController.setActive(false,()=>{ Lottery(gachasetting); });}});
			DialogActionList.Add( DialogController.selector.left ,  new DialogController.Customize(){ text = text[3],action = ()=>{ DialogController.setActive(false);}});
			DialogController.setActive(new string[]{ text[0],text[1] } , DialogActionList , DialogRequestManager.Request.RequestType.message);
		}
		else{
			Lottery(gachasetting);
		}
	}
	private void Lottery(Gachasetting gachasetting){
		// Any loader left from an earlier draw is destroyed, so only one set of callbacks is live
		// on this object.
		LoadJsons_GachaMain myJson  = this.gameObject.GetComponent<LoadJsons_GachaMain>();
		if(myJson)
			GameObject.Destroy(myJson);
		
		// Cleared before the new loader is added, so an error from a past draw cannot block this
		// one.
		isApiError = false;
		LoadJsons_GachaMain ljson = this.gameObject.AddComponent<LoadJsons_GachaMain>();
		ljson.gacha_id = gachasetting.gachaId;
		ljson.discharge_number = gachasetting.dischargeNumber;
		ljson.onFinish = GachaResult;
		ljson.onWarning = Event_Warning;
	}

	private void Event_Warning( LoadJsons_GachaMain.DataStatus status ){
		LoadJsons_GachaMain.WarningMessage( status );
		isApiError = true;
	}
	
	
	/// <summary>
	/// 抽選結果の受け取り
	/// </summary>
	private void GachaResult(GachaMainResult val)
	{
		// A warning or API error reported during this draw means the result is ignored.
		if(isApiError)
			return;
		
		GachaResultValue = val;
		// The monsters drawn are the user's now: the result screen waits for this reload of the user's data.
		MonsterManager.Reload(false);
		// The delegate names Event_GachaResult by string, so renaming that method breaks this
		// call.
		OneTimeMaskManager.InMask(typeof(LLState_Lobby_GachaResult) ,0f ,new EventDelegate(this,"Event_GachaResult"));
		
	}
	
	/// <summary>
	/// 抽選結果
	/// </summary>
	private void Event_GachaResult()
	{
		// A result left by another way than its back (the home guide's team, the footer) is dropped first: the new draw opens a fresh one.
		LocationEntityBase<BackGroundFrame>.RemoveLocation(LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(typeof(LLState_Lobby_GachaResult)));
		// Built from the result stored by GachaResult, before changeState switches to it.
		BackGroundFrame.additive_state = new LLState_Lobby_GachaResult( GachaResultValue ,false );
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_GachaResult) );
	}
	
	private void Event_ApiError()
	{
		// Setting the flag makes a later GachaResult for the current draw return without showing a
		// result.
		isApiError=true;
		var text = Messages.get( this.transform ,"APEvent_Lobby_Gasha.Event_ApiError" ).Split(',');
		var DialogActionList = new Dictionary<DialogController.selector,DialogController.Customize>();
		DialogActionList.Add( DialogController.selector.right  , new DialogController.Customize(){ text = text[2],action = ()=>{ DialogController.setActive(false);}});
		DialogController.setActive(new string[]{ text[0] , text[1] }, DialogActionList , DialogRequestManager.Request.RequestType.message);
	}

	/// <summary>
	/// ガチャ設定の更新
	/// </summary>
	static public void Event_Select_Update()
	{
		// Unity's object check also skips a destroyed object; the attached object is expected to
		// handle GachaSettingUpdate.
		if( gobj_gachaTop )
			gobj_gachaTop.SendMessage("GachaSettingUpdate");
	}
}
