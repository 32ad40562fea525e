/*
 * Wraps a card UI object inside an item object. Assigning the UI makes it a child and pushes the
 * current monster data into it, and assigning the monster data pushes it again, so either may be
 * set first.
 */
using UnityEngine;

public class CardObjBase : ItemObjBase
{
	private UICardControll _uiCardControll;
	private MonsterJoin _monsterJoin;
	public System.Action<CardObjBase> OnView = _=>{ };
	private bool _cardVisible = true;

	public UICardControll uiCardControll
	{
		set {
			_uiCardControll = value;
			if(_uiCardControll)
			{
				SetChild(_uiCardControll.transform);
				SettingUI();
			}
		}
		get { return _uiCardControll; }
	}

	public MonsterJoin monsterJoin
	{
		set {
			_monsterJoin = value;
			SettingUI();
		}
		get { return _monsterJoin; }
	}

	public void SetButtonEnable(bool flag)
	{
		if(_uiCardControll != null)
		{
			_uiCardControll.SetButtonEnable(flag);
		}
	}

	public void SetCardView(bool flag)
	{
		_cardVisible = flag;
		if(_uiCardControll) 
		{
			_uiCardControll.enabled = _cardVisible;
			NGUITools.SetActive(_uiCardControll.gameObject,_cardVisible);
		}
	}

	private void SettingUI()
	{
		if(_uiCardControll)
		{
			_uiCardControll.monsterJoin = _monsterJoin;
		}
	}

	protected override void awakeItem(){}
	protected override void startItem(){}
	protected override void updateItem(){}
	protected override void destroyItem(){}

	protected override void SetVisible(bool visible)
	{
		if(_uiCardControll) 
		{
			// A card hidden through SetCardView stays inactive whatever visibility the base class
			// asks for; otherwise it follows visible.
			NGUITools.SetActive(_uiCardControll.gameObject,_cardVisible == false ? false : visible);
		}
	}
}
