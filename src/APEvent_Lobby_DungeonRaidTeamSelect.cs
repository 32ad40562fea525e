/*
 * Handles the buttons on the raid team selection screen. Each selection writes its stamina cost
 * into the shared APEvent_Lobby_DungeonRaidTop.mRaidUseStamina, compares it with the current
 * stamina, and then either asks for the raid confirmation load or opens a stamina recovery dialog.
 * The recovery dialog spends a recovery item when one is set and otherwise paid points, and it
 * offers the purchase screen when neither is available. When the player confirms recovery, the
 * raid recovery API is called and a result dialog is shown afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FlickAction;
using ExtensionMethods;


class APEvent_Lobby_DungeonRaidTeamSelect : APEvent_Lobby_DungeonTeamselect{
	void Event_Select_One(){
		Debug.Log(" ------[ Push ( APEvent_Lobby_DungeonRaidTeamSelect::Event_Select_One ) ] --> {0}", name);
		// The cost goes into the shared static before the check because EventExec_GotoRaidBattle
		// reads the cost from there.
		APEvent_Lobby_DungeonRaidTop.mRaidUseStamina = 1;
		int nowStamina = APEvent_Lobby_DungeonRaidTop.nowStamina();
		
		// For example, a stamina of 0 against a cost of 1 leads to the recovery dialog instead of
		// the battle.
		if( nowStamina < APEvent_Lobby_DungeonRaidTop.mRaidUseStamina ){
			EventExec_NotEnoughRP();
		}
		else{
			EventExec_GotoRaidBattle();
		}
	}

	void Event_Select_free(){
		Debug.Log(" ------[ Push ( APEvent_Lobby_DungeonRaidTeamSelect::Event_Select_free ) ] --> {0}", name);
		APEvent_Lobby_DungeonRaidTop.mRaidUseStamina = 1;
		// There is no stamina check here, but the cost is still set to 1 for the confirmation
		// request.
		EventExec_GotoRaidBattle();
	}

	void Event_Select_Three(){
		Debug.Log(" ------[ Push ( APEvent_Lobby_DungeonRaidTeamSelect::Event_Select_Three ) ] --> {0}", name);
		APEvent_Lobby_DungeonRaidTop.mRaidUseStamina = 3;
		int nowStamina = APEvent_Lobby_DungeonRaidTop.nowStamina();
		
		// For example, a stamina of 2 against a cost of 3 takes this branch and opens the recovery
		// dialog.
		if( nowStamina < APEvent_Lobby_DungeonRaidTop.mRaidUseStamina ){
			EventExec_NotEnoughRP();
		}
		else{
			EventExec_GotoRaidBattle();
		}
	}

	// 【実行用メソッド】戻る
	public override void Event_Select_Prev()
	{
		APEvent_Lobby_Dungeon.setBgCollider(true);
		
		// The flag is saved because the static back handler runs with it forced to true, and it is
		// restored afterwards.
		bool defaultPrevEnable = APEvent_Lobby_Dungeon.mSelectPrevEnable;

		APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();
		
		APEvent_Lobby_Dungeon.mSelectPrevEnable = defaultPrevEnable;
	}

	public void EventExec_NotEnoughRP(){
		Event_RecoverStamina_StartButton();
	}

	public void Event_RecoverStamina_StartButton(){
		// Nothing is shown while no current raid info is loaded.
		if(APEvent_Lobby_DungeonRaidTop.mCurentInfo == null)return;
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		// The purchase prompt appears only when there is no recovery item and the paid points are
		// below RecoveryEnergyCost.
		if(APEvent_Lobby_DungeonRaidTop.recoveritem == null && userProfile.totalPaidPoint < APEvent_Lobby_Shop.RecoveryEnergyCost){
			// The message is split on commas: parts 0 and 1 are the body lines, and parts 2 and 3
			// are the button labels.
			string[] message = Messages.get(transform, "APEvent_Lobby_DungeonRaidTeamSelect.Eror_StoneNotEnough_StartButton",APEvent_Lobby_Shop.RecoveryEnergyCost).Split( new char[]{ ',' } );
			Dictionary<DialogController.selector, DialogController.Customize> FooterWordSetting = new Dictionary<DialogController.selector, DialogController.Customize>();
			FooterWordSetting.Add( 0, new DialogController.Customize() { text = message[2], action = ()=>{
					DialogController.setActive( false );
					APEvent_Lobby_ChildBase.changeState( typeof( LLState_Purchase ) );
				} } );
			FooterWordSetting.Add( (DialogController.selector)1, new DialogController.Customize() { text = message[3],  action = ()=>{
					DialogController.setActive( false );
				} } );
			
			DialogController.setActive( new string[]{ message[ 0 ], message[ 1 ] }, FooterWordSetting, DialogRequestManager.Request.RequestType.message);

		}
		else{
			// With no recovery item, the cost is RecoveryEnergyCost of ridermedal; otherwise it is
			// one recover_itemid.
			int itemlid = APEvent_Lobby_DungeonRaidTop.recoveritem == null ? APEvent_Lobby_DungeonRaidTop.ridermedal : APEvent_Lobby_DungeonRaidTop.recover_itemid;
			int cnt = APEvent_Lobby_DungeonRaidTop.recoveritem == null? APEvent_Lobby_Shop.RecoveryEnergyCost : 1;

			string[] message = Messages.get(transform, 
				                               "APEvent_Lobby_DungeonRaidTeamSelect.Event_RecoverStamina_StartButton", 
				                               ILoadJsonUserDefault<MstItem>.GetInstance().Get(itemlid.ToString()).name,cnt).Split( new char[]{ ',' } );
			Dictionary<DialogController.selector, DialogController.Customize> FooterWordSetting = new Dictionary<DialogController.selector, DialogController.Customize>();
			// The confirm button does not close the dialog itself, because
			// Event_RecoverStaminaExec closes it first.
			FooterWordSetting.Add( 0, new DialogController.Customize() { text = message[2], action = ()=>{
					Event_RecoverStaminaExec();
				} } );
			FooterWordSetting.Add( (DialogController.selector)1, new DialogController.Customize() { text = message[3],  action = ()=>{
					DialogController.setActive( false );
				} } );
			
			DialogController.setActive( new string[]{ message[ 0 ], message[ 1 ] }, FooterWordSetting, DialogRequestManager.Request.RequestType.message);

		}
	}

	private void Event_RecoverStaminaExec(){
		DialogController.setActive( false );

		// The text is read before the API call so the callback can build the result dialog from
		// parts 0 to 2.
		string[] message = Messages.get( transform, "APEvent_Lobby_DungeonRaidTeamSelect.Event_Select_RecoverStamina").Split( new char[]{ ',' } );
		
		// The result dialog appears only once the callAPI callback runs.
		callAPI< LoadJsons_RecoveryEnergyRaid >( ()=>{
			Dictionary<DialogController.selector, DialogController.Customize> FooterWordSetting = new Dictionary<DialogController.selector, DialogController.Customize>();
			FooterWordSetting.Add( (DialogController.selector)2, new DialogController.Customize() { text = message[ 2 ], action = ()=>{
					DialogController.setActive( false );
				} } );
			
			DialogController.setActive( new string[]{ message[ 0 ], message[ 1 ] }, FooterWordSetting, DialogRequestManager.Request.RequestType.message);
		});
	}


	public void EventExec_GotoRaidBattle(){
		Debug.Log(" ------[ APEvent_Lobby_DungeonRaidTeamSelect::EventExec_GotoRaidBattle ] --> stamina {0}", APEvent_Lobby_DungeonRaidTop.mCurentInfo.maxStamina);

		// On failure, pending panel changes are reset and the state returns to the raid top
		// screen.
		Action errorAction = ()=>{
						PanelChangeControllerCollection.Reset();
			APEvent_Lobby_Dungeon.changeDungeonState( typeof( LLState_Lobby_DungeonRaidTop ), false );
		};

		{
			raidQuest_container contaner = new raidQuest_container();
			contaner.Stamina = APEvent_Lobby_DungeonRaidTop.mRaidUseStamina;
			contaner.ErrAction = errorAction;
			// Through Unity SendMessage, the named method on this GameObject receives the stamina
			// cost and the error action.
			SendMessage( APEvent_Lobby_Dungeon.methodname_Load_RaidConfirm, contaner );
		}
	}

}
