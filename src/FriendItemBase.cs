/*
 * Base for one friend row. awakeControll makes the whole row its detail button, finds the labels
 * and the NEW marker, and adds a card controller to the card button. SetFriendData fills the
 * labels and builds a card icon from the friend's leader monster. Subclasses override
 * OnDetailButton to handle taps on the row or the card.
 */
using UnityEngine;

public class FriendItemBase : UIControllBase
{
	protected GameObject btn_detail = null;
	protected FriendData _frienddata;
	
	// 表示物
	protected UILabel Label_friendName = null;
	protected UILabel Label_time = null;
	protected UILabel Label_level = null;
	protected Transform tran_new = null;

	protected UICardControll uiCardControll = null;	
	
	protected virtual void OnDetailButton()
	{}
	
	private void SetIcon(TrnMonster trnMonster)
	{
		if (uiCardControll != null)
		{
			uiCardControll.LabelParam = UICardControll.LabelParamEnum.Level;

			// Joins the friend's monster record with the master entry looked up by its inventoryId
			// string and an empty library object. Taps on the card are routed to OnDetailButton.
			MonsterJoin monsterJoin = new MonsterJoin();
			monsterJoin.trn = trnMonster;
			monsterJoin.mst = ISettingGetter<LitJson.JsonData, MstMonster>.table(monsterJoin.trn.inventoryId.ToString());
			monsterJoin.lib = new TrnMonsterLibrary();
			uiCardControll.monsterJoin = monsterJoin;

			uiCardControll.SetButtonMethod(btn_detail, "OnDetailButton", "OnDetailButton");			
		}
	}
	
	/// <summary>
	/// Uses the largest non-zero unit. For example, 1 day 5 hours gives "1日前", 3 hours 10 minutes
	/// gives "3時間前", and 45 seconds gives "0分前".
	/// </summary>
	public static string GetTimeAgoString(System.TimeSpan timespan)
	{
		string str;
		
		if (0 != timespan.Days)
		{
			str = string.Format("{0}日前", timespan.Days);
		} else if (0 != timespan.Hours) {
			str = string.Format("{0}時間前", timespan.Hours);
		} else {
			str = string.Format("{0}分前", timespan.Minutes);
		}
		
		return str;
	}
	
	public void SetFriendData(FriendData frienddata, bool checkNew)
	{
		_frienddata = frienddata;
		
		Label_friendName.text = _frienddata.nickname;
		Label_time.text = _frienddata.timeAgoString;
		Label_level.text = _frienddata.level.ToString();
		
		SetIcon(_frienddata.inventoryLeader);
		
		// The NEW marker is only touched when checkNew is set and both the marker and the card
		// exist; otherwise it keeps its current state.
		if(tran_new != null && uiCardControll != null)
		{
			if (checkNew)
			{
				// flagが"0"以外の場合, NEW表示
				tran_new.gameObject.SetActive(!(frienddata.flag == 0));
			}
		}
	}

	protected override void awakeControll()
	{
		btn_detail = this.gameObject;
		AddEventTrigger( btn_detail, this, "OnDetailButton" );
		Label_friendName = this.getWidget<UILabel>("friend_name");
		Label_time = this.getWidget<UILabel>("time");
		Label_level = this.getWidget<UILabel>("level_num");
		tran_new = this.transform.FindChild("new");
		
		UIButton card = this.getWidgetContainer<UIButton>("UI_parts_card");
		if (card)
		{
			uiCardControll = card.gameObject.AddComponent<UICardControll>();
		}
	}
	
	protected override void startControll()
	{
	}
	
	protected override void updateControll()
	{
	}
	
	protected override void destroyControll()
	{
	}
}
