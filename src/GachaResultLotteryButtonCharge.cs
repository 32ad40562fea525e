/*
 * Lottery buttons for the charge layout, which check the owner's inventory space and balance
 * before allowing a draw. isEnough decides whether a setting is blocked, and UpdateButton greys
 * out the single-draw button through _SetButtonEnable when it is. The click handlers send
 * GachaResult either a not-enough message or Event_Select_Lottery with the chosen setting.
 */
using UnityEngine;

public class GachaResultLotteryButtonCharge : GachaResultLotteryButton
{
	//-----------------------------------------------------------------------------
	protected override bool isEnough( Gachasetting setting )
	{
		var user	 = ParameterUserProfile.OwnerProfile;
		// Returns true, blocking the draw, when the profile or setting is missing or the inventory
		// is full. Example: Price 5 with 3 tickets for the ticket cost type gives true, while with
		// 0 tickets the price is compared with totalPaidPoint instead.
		if (user != null && setting != null && (user.InventryNum < user.maxInventry)) {
			if( setting.costType == GachaTopItem.costtype_ticket && GachaTopItem.ticketnum > 0 ) {
				return setting.Price > GachaTopItem.ticketnum;
			} else {
				return setting.Price > user.totalPaidPoint;				
			}
		}
		return true;
	}
	//-----------------------------------------------------------------------------
	public void _SetButtonEnable(UnityEngine.GameObject	aObj,bool aFlag){
		if(aObj == null)return;
		// Disabling also copies the disabled sprite over the hover, pressed and normal sprites of
		// every child button; enabling restores the sprites saved when disabling.
		if(aFlag == false){
			int hashcode = aObj.gameObject.GetHashCode();
			Debug.Log("this : {0} ===> [ >>>> _SetButtonEnable <<<< ] : {1} ","" +gameObject.name.ToString()+ gameObject.GetHashCode().ToString(),""+aObj.name.ToString() + hashcode.ToString());
			// Each child button's sprites go through SaveSprites before all three states are set
			// to its disabled sprite.
			UIButton[] us = aObj.GetComponentsInChildren<UIButton>();
			foreach( UIButton ub in us ) {
				SaveSprites( ub );
				ub.hoverSprite = ub.disabledSprite;
				ub.pressedSprite = ub.disabledSprite;
				ub.normalSprite = ub.disabledSprite;
			}
		} else {
			RestoreSprites( aObj );
		}
		// The flag is true when the draw can be made (isEnough's result negated).
		SetButtonEnable( aObj, aFlag );
	}
	//-----------------------------------------------------------------------------
	public void UpdateButton( GachaTopMenu.PageData data )
	{
		var user	 = ParameterUserProfile.OwnerProfile;
		if (user == null) {
			return;
		}
		if( data == null ) {
			return;
		}
		// Only the single-draw button is checked; the multiple-draw button is left as it is.
		if( data.onceGacha != null && btn_once ) {
			bool flag = !isEnough( data.onceGacha );
			_SetButtonEnable( btn_once, flag );
		}
	}
	//-----------------------------------------------------------------------------
	protected override void SetButton( GachaTopMenu.PageData data )
	{
		if( data == null ) {
			return;
		}
		// Example: gachaId 42 updates the button, while 150 leaves it as SetParam styled it.
		if( data.gachaId < 100 ) {
			UpdateButton( data );
		}
	}
	//-----------------------------------------------------------------------------
	protected override void OnButtonOnce(  )
	{
		// The setting is read from GachaTopMenu.NowPageData at click time, not from the data given
		// to SetParam.
		var data = GachaTopMenu.NowPageData;
		if( data != null && data.onceGacha != null ) {
			if( isEnough( data.onceGacha ) ) {
				var user	= ParameterUserProfile.OwnerProfile;
				// A full inventory takes precedence, and a missing profile falls through to
				// Event_NotEnough_Stone.
				if (user != null && user.InventryNum >= user.maxInventry) {
					gachaResult.SendMessage( "Event_NotEnough_Inventry" );
				}
				else {
					gachaResult.SendMessage( "Event_NotEnough_Stone" );
				}
			} else {
				gachaResult.SendMessage( "Event_Select_Lottery", data.onceGacha );
			}
		}
	}
	//-----------------------------------------------------------------------------
	protected override void OnButtonMoreTimes()
	{
		// Mirrors OnButtonOnce for the multiple-draw setting.
		var data = GachaTopMenu.NowPageData;
		if( data != null && data.moreGacha != null ) {
			if( isEnough( data.moreGacha ) ) {
				var user	 = ParameterUserProfile.OwnerProfile;
				if (user != null && user.InventryNum >= user.maxInventry) {
					gachaResult.SendMessage( "Event_NotEnough_Inventry" );
				}
				else {
					gachaResult.SendMessage( "Event_NotEnough_Stone" );
				}
			} else {
				gachaResult.SendMessage( "Event_Select_Lottery", data.moreGacha );
			}
		}
	}
}
