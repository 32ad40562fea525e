/*
 * Drives one gacha page panel in the NGUI top menu. awakeControll binds the buttons and labels.
 * SetPageData stores a GachaTopMenu.PageData, and Set paints names, prices and button sprites from
 * its onceGacha and moreGacha settings, then forces UpdateLottery. Subclasses supply isEnough,
 * UpdateLottery and the draw-button handlers, while the detail and buy buttons forward to
 * gachaTopMenu through SendMessage. Separately, Update rotates a list of recommended monster
 * sprites every INTERVAL seconds with a cross-fade, and tapping the visible one loads the
 * card-detail layout and shows that monster.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GachaTopItem : UIControllBase
{
	/// <summary>
	/// Seconds each recommended entry stays shown before Update fades to the next one;
	/// initRecommendData also resets timer to this value.
	/// </summary>
	public const float INTERVAL = 3.0f;
	[SerializeField] protected GachaTopMenu gachaTopMenu;
	[SerializeField] protected GameObject btn_once;
	[SerializeField] protected GameObject btn_more_times;
	[SerializeField] protected UILabel Label_ticket_name;
	[SerializeField] protected UILabel Label_ticket;
	[SerializeField] protected UILabel Label_token_name;
	[SerializeField] protected UILabel Label_token;
	[SerializeField] protected UILabel Label_possesses;
	[SerializeField] protected UILabel Label_package;
	[SerializeField] protected UILabel Label_title;
	[SerializeField] protected UILabel Label_btn_once;
	[SerializeField] protected UILabel Label_btn_more_times;
	[SerializeField] protected UILabel Label_btn_once_num;
	[SerializeField] protected UILabel Label_btn_more_times_num;
	[SerializeField] protected UISprite Sprite_btn_once;
	[SerializeField] protected UISprite Sprite_btn_more_times;
	[SerializeField] protected UISprite Sprite_btn_once_mark;
	[SerializeField] protected UISprite Sprite_btn_more_times_mark;
	[SerializeField] protected UISprite Sprite_icon_token;
	protected GachaTopMenu.PageData _pageData;

	/// <summary>
	/// Balance recorded by the subclasses' Set. Their UpdateLottery compares the live balance with
	/// it and skips a non-forced redraw while the two match.
	/// </summary>
	protected int old_point;

	public static int coinid = 900;
	/// <summary>
	/// Item id whose user-item entry ticketnum counts; isTicketGacha also requires a setting's
	/// itemId to equal it.
	/// </summary>
	public static int tickeid = 100;
	/// <summary>
	/// costType value treated as ticket-priced by isTicketGacha and GachaTopItemCharge; Set's
	/// switch tests the same value as the literal 20.
	/// </summary>
	public static int costtype_ticket = 20;
	public void SetGachaTopMenu(GachaTopMenu topMenu)
	{
		this.gachaTopMenu = topMenu;
	}

	public void SetView(bool flag)
	{
		NGUITools.SetActive(base.gameObject, flag);
	}

	public void SetPageData(GachaTopMenu.PageData data)
	{
		this._pageData = data;
		this.Set();
	}

	/// <summary>
	/// Forces a redraw of the holdings labels, bypassing the old_point comparison.
	/// </summary>
	public void UpdateButtonEnable()
	{
		this.UpdateLottery(true);
	}
		
	protected override void awakeControll()
	{
		// One local is reused for each button lookup. Every binding is guarded, so a layout
		// missing a button gets no handler and keeps the serialized reference.
		UIButton detail = getWidgetContainer<UIButton>("btn_detail");
		if(detail)
			AddEventTrigger(detail.gameObject, this, "OnButtonDetail", "onClick");
		detail = getWidgetContainer<UIButton>("btn_buy");
		if(detail)
			AddEventTrigger(detail.gameObject, this, "OnButtonBuy", "onClick");
		// The draw button's currency mark, price label and caption are found as children named
		// mark, Label_number and Label_buy, which Set later writes to.
		detail = getWidgetContainer<UIButton>("btn_once");
		if(detail)
		{
			this.btn_once = detail.gameObject;
			Sprite_btn_once = this.btn_once.GetComponent<UISprite>();
			Sprite_btn_once_mark = findMonoBehaviour<UISprite>(this.btn_once, "mark");
			Label_btn_once_num = findMonoBehaviour<UILabel>(this.btn_once, "Label_number");
			Label_btn_once = findMonoBehaviour<UILabel>(this.btn_once, "Label_buy");
			AddEventTrigger(detail.gameObject, this, "OnButtonOnce", "onClick");
		}

		detail = getWidgetContainer<UIButton>("btn_more_times");
		if(detail)
		{
			this.btn_more_times = detail.gameObject;
			Sprite_btn_more_times = this.btn_more_times.GetComponent<UISprite>();
			Sprite_btn_more_times_mark = findMonoBehaviour<UISprite>(this.btn_more_times, "mark");
			Label_btn_more_times_num = findMonoBehaviour<UILabel>(this.btn_more_times, "Label_number");
			Label_btn_more_times = findMonoBehaviour<UILabel>(this.btn_more_times, "Label_buy");
			AddEventTrigger(detail.gameObject, this, "OnButtonMoreTimes", "onClick");
		}

		// ルーレット石
		Label_token_name = getWidget<UILabel>("Label_token_name");
		Label_token = getWidget<UILabel>("Label_token");
		if((bool)Label_token_name.gameObject)
			Sprite_icon_token = Label_token_name.GetComponentInChildren<UISprite>();
		
		// The ticket count label is the Label_token child of the ticket group, not the top-level
		// Label_token. The group starts hidden, and GachaTopItemCharge.changeTokenLabel switches
		// between it and the token group.
		Label_ticket_name = getWidget<UILabel>("Label_ticket_name");
		if(Label_ticket_name)
		{
			Label_ticket = findMonoBehaviour<UILabel>(Label_ticket_name.gameObject, "Label_token");
			Label_ticket_name.gameObject.SetActive(false);
		}

		Label_possesses = getWidget<UILabel>("Label_possesses");
		Label_package = getWidget<UILabel>("Label_package");
		Label_title = getWidget<UILabel>("Label_title");
			
		// おすすめガチャ変更.
		RecommendDataList = new List<baseRecommendData>();
	}
	protected override void startControll(){}
	protected override void updateControll()
	{
		// Polls without forcing, so subclasses redraw only when their tracked balance has moved
		// away from old_point.
		this.UpdateLottery(false);
	}
	protected override void destroyControll(){}

	/// <summary>
	/// Returns without drawing until both the owner profile and page data exist. Otherwise the once
	/// button is shown only when onceGacha exists, and gs falls back to moreGacha for the shared
	/// title, description and inventory labels. For example, a page with only a moreGacha hides
	/// btn_once but still shows that setting's name.
	/// </summary>
	protected virtual void Set()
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
		
		NGUITools.SetActive(this.btn_once, _pageData.onceGacha != null);
		
		Gachasetting gs = (_pageData.onceGacha != null) ? _pageData.onceGacha : _pageData.moreGacha;
		
		if(gs != null)
		{
			if (Label_possesses)
			{
				// Shown as held/max, e.g. 95/100.
				Label_possesses.text = string.Format("{0}/{1}", userProfile.InventryNum, userProfile.maxInventry);
			}
			
			if (Label_title)
			{
				Label_title.text = gs.name;
			}
			
			if (Label_package)
			{
				Label_package.text = _pageData.description;
			}
			
			// Only an event layout whose webviewSpaceId reads silver_gasha swaps the token icon to
			// the silver ticket mark; other layouts keep the icon's current sprite.
			if(gs.layoutType == "event" && gs.webviewSpaceId.ToString() == "silver_gasha")
			{
				if((bool)Sprite_icon_token)
				{
					Sprite_icon_token.spriteName = MarkSprite.mark_pt_silver_ticket.ToString();
				}
			}
			
			if (Label_btn_once)
			{
				// Caption is the discharge count, then 回, then Define._excute_gacha; a setting
				// with dischargeNumber 10 gives "10回" followed by that text.
				Label_btn_once.text = string.Format("{0}回{1}", gs.dischargeNumber, Define._excute_gacha);
			}
			
			// ガチャ実行ボタンの数値.
			if (Label_btn_once_num)
			{
				Label_btn_once_num.text = string.Format("{0}", gs.Price);
			}
			
			// For charge layouts, costType 20 selects the green button and ticket mark; costType 1
			// and every other value share the red button and paid-point mark.
			if(gs.layoutType == "charge")
			{
				switch (gs.costType)
				{
					case 1:
					default:
					{
						if(Sprite_btn_once)
						{
							Sprite_btn_once.spriteName = ButtonSprite.cmn_btn_lottery_red.ToString();
						}
					
						if(Sprite_btn_once_mark)
						{
							Sprite_btn_once_mark.spriteName = MarkSprite.mark_pt_charge.ToString();
						}
					}
						break;
					case 20:
					{
						if(Sprite_btn_once)
						{
							Sprite_btn_once.spriteName = ButtonSprite.cmn_btn_lottery_green.ToString();
						}
					
						if(Sprite_btn_once_mark)
						{
							Sprite_btn_once_mark.spriteName = MarkSprite.mark_pt_charge_ticket.ToString();
						}
					}
						break;
				}
			}
			else if(gs.layoutType == "event" && gs.webviewSpaceId.ToString() == "silver_gasha")
			{
				if(Sprite_btn_once_mark)
				{
					Sprite_btn_once_mark.spriteName = MarkSprite.mark_pt_silver_ticket.ToString();
				}
			}
		}
		
		// Same painting as above for the multi-draw button, driven only by moreGacha.
		NGUITools.SetActive(btn_more_times, _pageData.moreGacha != null);
		
		if (_pageData.moreGacha != null)
		{
			if (Label_btn_more_times)
			{
				Label_btn_more_times.text = string.Format("{0}回{1}", _pageData.moreGacha.dischargeNumber, Define._excute_gacha);
			}
		
			// ガチャ実行ボタンの数値.
			if (Label_btn_more_times_num)
			{
				Label_btn_more_times_num.text = string.Format("{0}", _pageData.moreGacha.Price);
			}
			
			if(_pageData.moreGacha.layoutType == "charge")
			{
				switch (_pageData.moreGacha.costType)
				{
					case 1:
					default:
					{
						if(Sprite_btn_more_times)
						{
							Sprite_btn_more_times.spriteName = ButtonSprite.cmn_btn_lottery_red.ToString();
						}
					
						if(Sprite_btn_more_times_mark)
						{
							Sprite_btn_more_times_mark.spriteName = MarkSprite.mark_pt_charge.ToString();
						}
					}
						break;
					case 20:
					{
						if(Sprite_btn_more_times)
						{
							Sprite_btn_more_times.spriteName = ButtonSprite.cmn_btn_lottery_green.ToString();
						}
					
						if(Sprite_btn_more_times_mark)
						{
							Sprite_btn_more_times_mark.spriteName = MarkSprite.mark_pt_charge_ticket.ToString();
						}
					}
						break;
				}
			}
			else if(_pageData.moreGacha.layoutType == "event" && _pageData.moreGacha.webviewSpaceId.ToString() == "silver_gasha")
			{
				if(Sprite_btn_more_times_mark)
				{
					Sprite_btn_more_times_mark.spriteName = MarkSprite.mark_pt_silver_ticket.ToString();
				}
			}
		}
		
		// Each UIButton on a draw button gets, as normalSprite, the sprite name of the widget it
		// tweens. After hover or press the button then returns to the sprite just assigned above
		// rather than an earlier one. A tweenTarget matching none of the first three falls back to
		// the multi-draw background name.
		Func<GameObject, bool> setting_normalSprite = (obj) => {
			foreach(UIButton button in obj.GetComponents<UIButton>())
			{
				string name;
				if(button.tweenTarget == Sprite_btn_once_mark.gameObject)
				{
					name = Sprite_btn_once_mark.spriteName;
				}
				else if(button.tweenTarget == Sprite_btn_once.gameObject)
				{
					name = Sprite_btn_once.spriteName;
				}
				else if(button.tweenTarget == Sprite_btn_more_times_mark.gameObject)
				{
					name = Sprite_btn_more_times_mark.spriteName;
				}
				else
				{
					name = Sprite_btn_more_times.spriteName;
				}
				
				button.normalSprite = name;
			}
			return false;
		};
		
		if(this.btn_once)
		{
			setting_normalSprite(this.btn_once);
		}
		
		if(this.btn_more_times)
		{
			setting_normalSprite(this.btn_more_times);
		}
			
		// Forced, so holdings labels are redrawn for the new page even when the balance has not
		// changed.
		UpdateLottery(true);
			
		// The notice button is optional; its click opens the gacha_notice web page through
		// OnWebViewNotice.
		Transform notice_ = this.transform.Find("btn_notice");
		if(notice_ != null)
		{
			AddEventTrigger(notice_.gameObject, this, "OnWebViewNotice", "onClick");
		}
	}

	/// <summary>
	/// Returns true when the setting cannot be drawn; the base version always reports it as
	/// drawable.
	/// </summary>
	protected virtual bool isEnough(Gachasetting setting){ return false;}
	protected virtual void UpdateLottery(bool force){}
	protected virtual void OnButtonOnce(){}
	protected virtual void OnButtonMoreTimes(){}

	/// <summary>
	/// True when there is no page or no once setting, so a missing setting counts the same as an
	/// unaffordable one.
	/// </summary>
	protected bool isOnceEnough()
	{
		return _pageData == null || _pageData.onceGacha == null || isEnough(_pageData.onceGacha);
	}
	
	protected bool isMoreEnough()
	{
		return _pageData == null || _pageData.moreGacha == null || isEnough(_pageData.moreGacha);
	}
	
	private void OnButtonDetail()
	{
		gachaTopMenu.SendMessage("OnDetail");
	}
	
	private void OnButtonBuy()
	{
		gachaTopMenu.SendMessage("OnBuy");
	}
	
	public static void SetButtonEnable(GameObject gobj, bool value)
	{
		// Each UIButton is first given the opposite value, so the final assignment is always a
		// change from the state just set rather than a repeat of the current one.
		foreach(UIButton button in gobj.GetComponents<UIButton>())
		{
			button.isEnabled = !value;
			button.isEnabled = value;
		}
	}		
		
	
	/// <summary>
	/// Each read copies the owner's userItemList into a new list, or yields null if that list is
	/// null; the owner profile itself is dereferenced without a check.
	/// </summary>
	public static List<GetItemUserData> itemList
	{
		get
		{
			return ParameterUserProfile.OwnerProfile.userItemList == null? null : 
				new List<GetItemUserData>(ParameterUserProfile.OwnerProfile.userItemList);
		}
	}
	
	/// <summary>
	/// The first item whose item_id equals tickeid, or null when none match; itemList is read, and
	/// so copied, up to three times per call.
	/// </summary>
	private static GetItemUserData ticket
	{
		get {
			return itemList == null || itemList.Where(c => c.item_id == tickeid).Count() <= 0? null : 
				itemList.Find(c => c.item_id == tickeid);
		}
	}
	
	public static int ticketnum
	{
		// Zero when no ticket entry exists.
		get{return ticket == null? 0 : ticket.num;}
	}
	
	public static bool isTicketGacha(Gachasetting g)
	{
		// True only for a costType 20 setting priced in the tickeid item whose cost the held
		// tickets cover, e.g. cost 1 with 3 tickets held.
		return g.costType == costtype_ticket && g.itemId == tickeid && ticketnum >= g.cost;
	}
	
	
		
	// おすすめ君情報.
	public class baseRecommendData
	{
		public GameObject mObj;		// 参照オブジェクト.
		public int mCharId;			// モンスターの識別用ID.
	}
	
	/// <summary>
	/// Rotation runs only with two or more entries. timer counts down by frame time, and at zero
	/// three things happen. The current entry becomes the fade source and loses its collider. mOfs
	/// advances with wrap-around. The next entry becomes the fade target with its collider on. With
	/// one or no entry, the fade alpha is held at zero.
	/// </summary>
	void Update()
	{
		// おすすめ君制御.
		if(1 < RecommendDataList.Count)
		{
			timer -= Time.deltaTime;
			if(timer <= 0.0f)
			{
				mFade_Src = null;
				mFade_Dis = null;
				mFadeAflpa = 1.0f;
				
				// 消し.
				if(RecommendDataList[mOfs].mObj)
				{
					mFade_Src = RecommendDataList[mOfs].mObj.GetComponent<UISprite>();
					
					// ボタンタップ無効.
					BoxCollider col = RecommendDataList[mOfs].mObj.GetComponent<BoxCollider>();
					if(col)
					{
						col.enabled = false;
					}
				}
				
				// 次へ.
				mOfs = ++mOfs % (int)RecommendDataList.Count;
				
				// 表示.
				if(RecommendDataList[mOfs].mObj)
				{
					mFade_Dis = RecommendDataList[mOfs].mObj.GetComponent<UISprite>();
					
					// ボタンタップ有効.
					BoxCollider col = RecommendDataList[mOfs].mObj.GetComponent<BoxCollider>();
					if(col)
					{
						col.enabled = true;
					}
				}
				
				timer = INTERVAL;
			}
		}
		else
		{
			mFadeAflpa = 0.0f;
		}
		
		// Alpha falls by 0.06 per frame from 1, so the cross-fade takes 17 frames (1 / 0.06 ≈
		// 16.7) regardless of frame time; once it reaches zero the target is pinned fully opaque.
		if(0.0f < mFadeAflpa)
		{
			mFadeAflpa -= 0.06f;
			if(mFadeAflpa < 0.0f)
			{
				mFadeAflpa = 0.0f;
			}
			
			if(mFade_Src)
			{
				mFade_Src.color = new Color(1.0f,1.0f,1.0f,mFadeAflpa);
			}
			
			if(mFade_Dis)
			{
				mFade_Dis.color = new Color(1.0f,1.0f,1.0f,1.0f-mFadeAflpa);
			}
		}
		else
		if(mFade_Dis)
		{
			mFade_Dis.color = new Color(1.0f,1.0f,1.0f,1.0f);
		}
	}
	
	
	/// <summary>
	/// Entries without an object are ignored. Call initRecommendData after adding, so that
	/// visibility, colliders and tap handlers are set up.
	/// </summary>
	public void AddRecommendData(baseRecommendData aData)
	{
		if(aData == null)	return;
		if(aData.mObj == null)	return;
		
		RecommendDataList.Add(aData);
	}
	
	/// <summary>
	/// Makes entry 0 visible and tappable and every other entry transparent with its collider off.
	/// It adds a UIButton where one is missing and wires its click to OnTrg, then restarts rotation
	/// from index 0. Entries with no UISprite are skipped entirely, including the tap wiring.
	/// </summary>
	public void initRecommendData()
	{
		Debug.Log("----->> initRecommendData() : [{0}] count[{1}]", mGroup, RecommendDataList.Count);
		
		for(int i=0; i<RecommendDataList.Count; ++i)
		{
			UISprite spr = RecommendDataList[i].mObj.GetComponent<UISprite>();
			BoxCollider col = RecommendDataList[i].mObj.GetComponent<BoxCollider>();
			
			if(!spr)	continue;
			
			if(i == 0)
			{
				spr.color = new Color(1.0f,1.0f,1.0f,1.0f);
				
				// ボタンタップ有効.
				if(col)
				{
					col.enabled = true;
				}
			}
			else
			{
				spr.color = new Color(1.0f,1.0f,1.0f,0.0f);
				
				// ボタンタップ無効.
				if(col)
				{
					col.enabled = false;
				}
			}
			
			UIButton button = RecommendDataList[i].mObj.GetComponent<UIButton>();
			if(!button)
			{
				button = RecommendDataList[i].mObj.AddComponent<UIButton>();
			}
			
			AddEventTrigger(button.gameObject, this, "OnTrg", "onClick");
		}
		
		mOfs = 0;
		
		timer = INTERVAL;
		mFadeAflpa = 0.0f;
	}
		
	public int mGroup;
	/// <summary>
	/// Index in RecommendDataList of the entry currently shown; OnTrg and _selectDetailSet read it.
	/// </summary>
	public int mOfs;	// 現在値.
	
	// おすすめ火販処理.
	public UISprite mFade_Src;
	public UISprite mFade_Dis;
	public float mFadeAflpa;
	public float timer = 3.0f;
	
	// 子の値を参照して、カードの差し替えを行う.
	static public bool mFlag_DetailSetMove{get;set;}
	
	/// <summary>
	/// If the card-detail layout is not yet under the top menu's parent, this shows the loading
	/// indicator, asks LoaderAttatch to create the layout and polls every frame until it appears.
	/// It then looks up the master monster for the entry shown at that moment, which may differ
	/// from the one tapped if rotation moved on during loading, and switches GachaTop to card info.
	/// After a 0.2 s pause it clears mFlag_DetailSetMove.
	/// </summary>
	public IEnumerator _selectDetailSet()
	{
		bool isOn = false;
		
		GameObject trgNord = GachaTopMenu.getInstance().gameObject.transform.parent.gameObject;
		
		Transform trans = trgNord.transform.Find("UI_layout_normal_card_detail");
		if(trans == null)
		{
			if(isOn == false)
			{
				LoadBase.isLoading(true,_selectDetailSet_Handle);
				isOn = true;
			}
			
			LoaderAttatch.CreateAutoComponentObjectFromIndex(trgNord,".Read_UICardData_Gacha");
			
			do{
				trans = trgNord.transform.Find("UI_layout_normal_card_detail");
				yield return 1;
			}while(trans == null);
		}
		
		MonsterJoin mj = new MonsterJoin();
		// The master-table key is mCharId as a string.
		mj.mst = ISettingGetter<LitJson.JsonData,MstMonster>.table(RecommendDataList[mOfs].mCharId.ToString());
		mj.lib = new TrnMonsterLibrary();
		
		if(mj != null && mj.mst != null)
		{
			GachaTop.getInstance().SetDetailView(GachaTop.DetailMode.CardInfo);
			GachaTop.getInstance().SetGachaCardInfo2MonsterJoin(mj);
		}
		
		// Hides the indicator under the same handle used to show it; this runs whether or not it
		// was shown.
		LoadBase.isLoading(false,_selectDetailSet_Handle);
	
		yield return new WaitForSeconds(0.2f);
		
		// 入れ替え不可状態を解除.
		mFlag_DetailSetMove = false;
	}
	
	private static string _selectDetailSet_Handle = "_selectDetailSet_";
	
	// おすすめ君ボタンが押されたら、のタップメソッド.
	public void OnTrg()
	{
		// A negative mCharId marks an entry that opens no detail.
		if(RecommendDataList[mOfs].mCharId < 0)	return;
		
		// The flag is static, so one pending detail load blocks taps on every GachaTopItem until
		// the coroutine clears it. The coroutine runs on the BackGroundFrame instance, so it
		// follows that object's lifetime rather than this panel's.
		if(mFlag_DetailSetMove)	return;
		
		// 入れ替え不可状態にする.
		mFlag_DetailSetMove = true;
		
		// 子のガチャを参照して、カードの差し替えを行う.
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_selectDetailSet());
	}
	
	private void OnWebViewNotice()
	{
		// Opens the gacha_notice banner page only when no LLState_WebPageBanner state is already
		// active, so repeated taps do not stack pages.
		LLState_WebPageBanner state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_WebPageBanner>();
		if(state == null)
		{
			BannerList item = new BannerList();
			item.SubCategory = "gacha_notice";
			
			BackGroundFrame.additive_state = new LLState_WebPageBanner(item);
		}
	}
	
	
	
	/// <summary>
	/// Created in awakeControll. Update and AddRecommendData use it without a null check, so it
	/// must exist before either runs.
	/// </summary>
	private List<baseRecommendData> RecommendDataList;
	/// <summary>
	/// Member names are turned into atlas sprite names with ToString, so renaming a member changes
	/// the sprite that gets drawn.
	/// </summary>
	public enum MarkSprite{
		mark_pt_no_charge,
		mark_pt_charge,
		mark_pt_event,
		mark_pt_charge_ticket,
		mark_pt_silver_ticket,
	}
	public enum ButtonSprite{
		cmn_btn_lottery_red,
		cmn_btn_lottery_green,
	}
}
