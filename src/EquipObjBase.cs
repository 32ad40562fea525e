/*
 * Wraps an equipment frame UI inside an item object. Assigning the frame makes it a child and
 * pushes the current equip data into it, and assigning the data pushes it again, so the two may be
 * set in either order.
 */
using UnityEngine;

public class EquipObjBase : ItemObjBase {
	private UIEquipFrame _uiEquipFrame;
	private EquipJoin _equipJoin;
	public System.Action<EquipObjBase> OnView = _=>{ };
	private bool _cardVisible = true;

	public UIEquipFrame uiEquipFrame
	{
		set {
			_uiEquipFrame = value;
			if(_uiEquipFrame)
			{
				SetChild(_uiEquipFrame.transform);
				SettingUI();
			}
		}
		get { return _uiEquipFrame; }
	}

	public EquipJoin equipJoin
	{
		set {
			_equipJoin = value;
			SettingUI();
		}
		get { return _equipJoin; }
	}

	public void SetButtonEnable(bool flag)
	{
		if(_uiEquipFrame != null)
		{
			_uiEquipFrame.SetButtonEnable(flag);
		}
	}

	public void SetCardView(bool flag)
	{
		_cardVisible = flag;
		if(_uiEquipFrame) 
		{
			NGUITools.SetActive(_uiEquipFrame.gameObject,_cardVisible);
		}
	}

	private void SettingUI()
	{
		if(_uiEquipFrame)
		{
			_uiEquipFrame.equipJoin = _equipJoin;
		}
	}

	protected override void awakeItem(){}
	protected override void startItem(){}
	protected override void updateItem(){}
	protected override void destroyItem(){}

	protected override void SetVisible(bool visible)
	{
		if(_uiEquipFrame) 
		{
			// Once SetCardView(false) hides the frame, base-class visibility requests cannot show
			// it again until SetCardView(true).
			NGUITools.SetActive(_uiEquipFrame.gameObject,_cardVisible == false ? false : visible);
		}
	}
}
