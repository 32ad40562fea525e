/*
 * Specializes the gacha panel for paid draws. Set wires the btn_text link and records
 * totalPaidPoint, and UpdateLottery shows either the ticket count or the paid-point count. The
 * draw buttons check isEnough before asking gachaTopMenu to start a lottery or to report what is
 * lacking. Tickets are shown only when the first setting is ticket-priced and at least one ticket
 * is held.
 */
using UnityEngine;

public class GachaTopItemCharge : GachaTopItem
{
	private UIButton mBtnText;

	/// <summary>
	/// base.Set has already run a forced UpdateLottery before old_point is replaced here, so the
	/// stored baseline is the balance at the end of Set.
	/// </summary>
	protected override void Set()
	{
		base.Set();
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		if (userProfile == null)
		{
			return;
		}
		
		Transform btn = base.transform.Find("btn_text");
		if (btn != null)
		{
			this.mBtnText = btn.GetComponent<UIButton>();
			if (mBtnText)
			{
				AddEventTrigger(mBtnText.gameObject, this, "OnWebView", "onClick");
			}
		}
		
		old_point = userProfile.totalPaidPoint;
	}

	/// <summary>
	/// Returns true, meaning the draw is blocked, when the profile or setting is missing or the
	/// inventory is full. Otherwise, a ticket-priced setting with at least one ticket held compares
	/// Price with ticketnum; e.g. Price 5 against 3 tickets is blocked. Anything else compares
	/// Price with totalPaidPoint.
	/// </summary>
	protected override bool isEnough(Gachasetting setting)
	{
		UserProfile userProfile = ParameterUserProfile.OwnerProfile;
		if (userProfile != null && setting != null && userProfile.InventryNum < userProfile.maxInventry)
		{
			if(setting.costType == costtype_ticket && ticketnum > 0)
				return setting.Price > ticketnum;
			else
				return setting.Price > userProfile.totalPaidPoint;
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
		
		// The once setting decides the display when present, otherwise the multi setting does.
		Gachasetting _gs = (_pageData.onceGacha != null) ? _pageData.onceGacha : _pageData.moreGacha;
		
		if(_gs != null)
		{
			isUpdate = (old_point == userProfile.totalPaidPoint) ? false : true;
			if (!isUpdate && !force)
			{
				return;
			}
				
			Debug.Log("<color=#fff000>ticket {0}/ {1}</color>", ticketnum, _gs.costType);
			
			// Ticket display needs both a held ticket and a ticket cost type; a ticket gacha with
			// none held falls back to showing paid points.
			if(0 < ticketnum && _gs.costType == costtype_ticket)
			{
				changeTokenLabel(false);
				
				MstItem tm = ILoadJsonUserDefault<MstItem>.GetInstance().Get(tickeid.ToString());
				
				if (Label_ticket)
				{
					Label_ticket.text = string.Format("{0}", ticketnum);
				}
			}
			else
			{
				changeTokenLabel(true);
				
				MstItem tm = ILoadJsonUserDefault<MstItem>.GetInstance().Get(coinid.ToString());
				
				if (Label_token)
				{
					Label_token.text = string.Format("{0}", userProfile.totalPaidPoint);
				}
			}
		}
	}
		
	public void BtnUpdate()
	{
	}
		
	/// <summary>
	/// Exactly one of the token and ticket groups is visible after each call.
	/// </summary>
	private void changeTokenLabel(bool iscoin)
	{
		Label_token_name.gameObject.SetActive(iscoin);
		Label_ticket_name.gameObject.SetActive(!iscoin);
	}
		
	protected override void OnButtonOnce()
	{
		if (_pageData != null && _pageData.onceGacha != null)
		{
			// A blocked draw is reported as an inventory problem when the inventory is full, and
			// as a currency shortage otherwise.
			if (isEnough(_pageData.onceGacha))
			{
				UserProfile profile = ParameterUserProfile.OwnerProfile;
				if (profile != null && profile.InventryNum >= profile.maxInventry)
				{
					this.gachaTopMenu.SendMessage("Event_NotEnough_Inventry");
				}
				else
				{
					this.gachaTopMenu.SendMessage("Event_NotEnough_Stone");
				}
			}
			else
			{
				this.gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.onceGacha);
			}
		}
	}
	protected override void OnButtonMoreTimes()
	{
		if (_pageData != null && _pageData.moreGacha != null)
		{
			if (isEnough(_pageData.moreGacha))
			{
				UserProfile profile = ParameterUserProfile.OwnerProfile;
				if (profile != null && profile.InventryNum >= profile.maxInventry)
				{
					this.gachaTopMenu.SendMessage("Event_NotEnough_Inventry");
				}
				else
				{
					this.gachaTopMenu.SendMessage("Event_NotEnough_Stone");
				}
			}
			else
			{
				this.gachaTopMenu.SendMessage("Event_Select_Lottery", _pageData.moreGacha);
			}
		}
	}
	
	private void OnWebView()
	{
		// Opens the purchase_law page only when no web page banner state is already active.
		LLState_WebPageBanner state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_WebPageBanner>();
		if(state == null)
		{
			BannerList item = new BannerList();
			item.SubCategory = "purchase_law";
			BackGroundFrame.additive_state = new LLState_WebPageBanner(item);
		}
	}
}
