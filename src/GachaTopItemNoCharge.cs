/// <summary>
/// Gacha panel whose draws cost friend points. Set records the point total in old_point and enables
/// each draw button the points cover. UpdateLottery rewrites the point label when the total differs
/// from that record or when forced. The button handlers either pass the chosen setting to
/// gachaTopMenu or send a shortage event. isEnough2 returns true to mean the draw is blocked, and
/// also checks storage room when isMax is set.
/// </summary>
public class GachaTopItemNoCharge : GachaTopItem
{
	protected override void Set()
	{
		base.Set();
		var player = ParameterUserProfile.OwnerProfile;
		
		if(player == null) return;
		BtnUpdate();
		old_point = player.friendPoint;		   

	}
	
	// ガチャが回せるかどうかをチェック
	protected override bool isEnough(Gachasetting setting)
	{
		return isEnough2(setting, false);
	}
	
	protected bool isEnough2(Gachasetting setting, bool isMax)
	{
		var player = ParameterUserProfile.OwnerProfile;
		if(player != null && setting != null)
		{
			// Example: dischargeNumber 10, InventryNum 95 and maxInventry 100 give 105 > 100, so
			// the draw is blocked before the price is checked.
			if(isMax && setting.dischargeNumber + player.InventryNum >player.maxInventry)
			{
				return true;
			}
			return (setting.Price > player.friendPoint);
		}
		
		// A missing profile or setting counts as blocked.
		return true;
	}
	
	protected override void UpdateLottery(bool force)
	{
		var player = ParameterUserProfile.OwnerProfile;
		if(player == null) return;
		if(_pageData == null) return;
		var enable = false;
		if(_pageData.onceGacha != null)
		{
			enable = (old_point != player.friendPoint);
			// Unless forced, the label is rewritten only when the point total differs from
			// old_point.
			if(!enable && !force) return;
			
			// ラベル更新.
			if(Label_token)
			{
				Label_token.text = string.Format("{0}", player.friendPoint);
			}
		}
	}
	
	//-------------------------------------
	// Events.
	//-------------------------------------

	public void BtnUpdate()
	{
		if(_pageData == null) return;
		if(_pageData.onceGacha != null)
		{
			// isEnough passes isMax false, so full storage does not disable the buttons; the
			// storage check runs when a button is pressed.
			SetButtonEnable(btn_once, !isEnough(_pageData.onceGacha));
		}		
		if(_pageData.moreGacha != null)
		{
			SetButtonEnable(btn_more_times, !isEnough(_pageData.moreGacha));
		}
	}
	
	protected override void OnButtonOnce()
	{
		if(_pageData != null && _pageData.onceGacha != null)
		{
			if(isEnough2(_pageData.onceGacha, true))
			{
				gachaTopMenu.SendMessage("Event_NotEnough_Inventry");	// 引当数不足.
			}
			else
			{
				gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.onceGacha);
			}
		}
	}
	protected override void OnButtonMoreTimes()
	{
		if(_pageData != null && _pageData.moreGacha != null)
		{

			if(isEnough2(_pageData.moreGacha, true))
			{
				var player = ParameterUserProfile.OwnerProfile;
				// Storage that the draw would overfill is reported ahead of a shortage of points.
				if(player != null && _pageData.moreGacha.dischargeNumber + player.InventryNum > player.maxInventry)
				{
					gachaTopMenu.SendMessage("Event_NotEnough_Inventry");	// 引当数不足.
				}
				else
				{
					gachaTopMenu.SendMessage("Event_NotEnough_Stone");	// フレンドポイント不足.
				}

			}
			else
			{
				gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.moreGacha);
			}
		}
	}

}
