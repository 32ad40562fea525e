/*
 * Specializes the gacha panel for event draws priced, by PriceType, in friend points, paid stones
 * or an event ticket. Set refreshes button enablement through BtnUpdate, takes friendPoint as the
 * baseline and forces a label redraw. UpdateLottery compares that baseline with the balance
 * matching the once setting's price type. The draw buttons refuse when isEnough2 reports a lack of
 * space or of currency.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;

public class GachaTopItemEvent : GachaTopItem
{
	/// <summary>
	/// Item id of the event ticket; BtnUpdate overwrites it with the once setting's itemId, and
	/// event_ticket counts that item.
	/// </summary>
	[SerializeField]
	private int event_tickeid;
	private string _event_ticket_name = "";

	protected override void Set()
	{
		base.Set();
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		if (userProfile == null)
		{
			return;
		}
		
		BtnUpdate();
		
		this.old_point = userProfile.friendPoint;
		UpdateLottery(true);
	}

	protected override bool isEnough(Gachasetting setting)
	{
		return isEnough2(setting, false);
	}
	
	/// <summary>
	/// Returns true when the draw is blocked. With isMax it also checks room for the whole batch:
	/// 10 draws at 95 of 100 gives 105 &gt; 100 and blocks. A missing profile or setting, or a
	/// PriceType other than Point, Stone or Ticket, also blocks.
	/// </summary>
	protected bool isEnough2(Gachasetting setting, bool isMax)
	{
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		if (userProfile != null && setting != null)
		{
			if (isMax && setting.dischargeNumber + userProfile.InventryNum > userProfile.maxInventry)
			{
				return true;
			}
			switch (setting.PriceType)
			{
				case "Point":
					return setting.Price > userProfile.friendPoint;
				case "Stone":
					return setting.Price > userProfile.totalPaidPoint;
				case "Ticket":
					return setting.Price > event_ticketnum;
			}
		}
		return true;
	}
	protected override void UpdateLottery(bool force)
	{
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		if (userProfile == null)
		{
			return;
		}
		
		if (_pageData == null)
		{
			return;
		}
		
		bool isUpdate = false;
		
		// Only the once setting is checked; a page with just a multi setting never updates the
		// token label here.
		if(_pageData.onceGacha != null)
		{
			switch (_pageData.onceGacha.PriceType)
			{
				case "Point":
					// Set stores friendPoint as old_point whatever the price type, so each case
					// compares its own balance with that value.
					isUpdate = (old_point == userProfile.friendPoint) ? false : true;
					break;
				case "Stone":
					isUpdate = (old_point == userProfile.totalPaidPoint) ? false : true;
					break;
				case "Ticket":
					isUpdate = (old_point == event_ticketnum) ? false : true;
					break;
			}
			
			if (!isUpdate && !force)
			{
				return;
			}
			
			if (Label_token)
			{
				switch (_pageData.onceGacha.PriceType)
				{
					case "Point":
						Label_token.text = string.Format("所持友情P:{0}", userProfile.friendPoint);
						break;
					case "Stone":
						Label_token.text = string.Format("所持★:{0}", userProfile.totalPaidPoint);
						break;
					case "Ticket":
						Label_token.text = string.Format("{0}", event_ticketnum.ToString());
						break;
				}
			}
		}
	}
		
	/// <summary>
	/// Enables each draw button only when its setting is affordable; event_tickeid is set first so
	/// that a Ticket price is checked against the right item.
	/// </summary>
	public void BtnUpdate()
	{
		if(_pageData == null) return;
		
		if(_pageData.onceGacha != null)
		{
			event_tickeid = _pageData.onceGacha.itemId;
			SetButtonEnable(btn_once, !isEnough(_pageData.onceGacha));
		}
		
		if(_pageData.moreGacha != null)
		{
			SetButtonEnable(btn_more_times, !isEnough(_pageData.moreGacha));
		}
	}
		
	private int event_ticketnum
	{
		get{return event_ticket == null? 0 : event_ticket.num;}
	}
	
	private string event_ticket_name
	{
		get
		{
			// The name is looked up once and cached; a missing master item falls back to チケット.
			if(string.IsNullOrEmpty(_event_ticket_name))
				_event_ticket_name = (ILoadJsonUserDefault<MstItem>.GetInstance().Get(event_tickeid.ToString()) ?? new MstItem(){name = "チケット"}).name;
			return _event_ticket_name;
		}
	}
	
	private GetItemUserData event_ticket
	{
		get
		{
			return itemList == null || itemList.Where(c => c.item_id == event_tickeid).Count() <= 0? null : 
				itemList.Find(c => c.item_id == event_tickeid);
		}
	}
		
	protected override void OnButtonOnce()
	{
		if (_pageData != null && _pageData.onceGacha != null)
		{
			// With isMax set, both a lack of space and a lack of the price currency lead to the
			// Event_NotEnough_Inventry message.
			if (this.isEnough2(_pageData.onceGacha, true))
			{
				this.gachaTopMenu.SendMessage("Event_NotEnough_Inventry");
				return;
			}
			this.gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.onceGacha);
		}
	}
	protected override void OnButtonMoreTimes()
	{
		if (_pageData != null && _pageData.moreGacha != null)
		{
			if (this.isEnough2(_pageData.moreGacha, true))
			{
				this.gachaTopMenu.SendMessage("Event_NotEnough_Inventry");
				return;
			}
			this.gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.moreGacha);
		}
	}
}
