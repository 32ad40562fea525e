/*
 * Drives one equipment frame: assigning equipJoin shows or hides the rarity sprite and label, then
 * fills in the rarity, the level or sell price text, and the lock and new marks. Mark prefabs are
 * instantiated the first time they are shown, kept in options and afterwards only toggled.
 * awakeControll finds the widgets by name and registers OnCardClick and OnCardLongPress as
 * triggers. These pass this frame by SendMessage to the object and method names given to
 * SetButtonMethod.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Frame of one equipment (the accessory icon): rarity, a label, the new, lock and cannot-select
/// marks, and click and long press passed to a target, as UICardControll does for monsters.
/// </summary>
public class UIEquipFrame : UIControllBase
{
	public enum ViewMode
	{
		Normal,
		Detail,
	}

	public enum LabelParamEnum
	{
		Level,
		Price,
	}

	private ViewMode _viewmode = ViewMode.Normal;
	private LabelParamEnum _labelparam = LabelParamEnum.Level;
	/// <summary>
	/// Mark objects created so far, one per kind; a kind is absent until it is first shown.
	/// </summary>
	private Dictionary<IconResManager.OptionPrefab, GameObject> options = new Dictionary<IconResManager.OptionPrefab, GameObject>();
	private EquipJoin _equipJoin;
	private PrizeData prize;

	private UISprite card_frame;
	private UISprite Sprite_rare;
	private UILabel Label_rare;
	private UILabel label;

	private bool _PossibleClick = true;
	private GameObject buttonTarget;
	private string clickMethod;
	private string longpressMethod;

	public EquipJoin equipJoin
	{
		get { return _equipJoin; }
		set {
			_equipJoin = value;
			bool visible = _equipJoin != null && _equipJoin.mst != null;
			if (Sprite_rare != null) NGUITools.SetActive(Sprite_rare.gameObject, visible);
			// The level or price label stays hidden in Detail mode, so SetViewMode has to be
			// called before equipJoin is assigned to take effect.
			if (label != null) NGUITools.SetActive(label.gameObject, visible && _viewmode != ViewMode.Detail);
			if (visible) {
				Rare = _equipJoin.mst.equip_rare;
				LabelParam = _labelparam;
				UpdateMark();
			} else {
				// Only marks already created are hidden; none are instantiated for an empty frame.
				foreach (var o in options.Values) NGUITools.SetActive(o, false);
			}
		}
	}

	public EquipUserData trn { get { return _equipJoin != null ? _equipJoin.trn : null; } }

	/// <summary>
	/// Tens and above pick the label and frame, the ones digit the rarity base (as for monsters).
	/// </summary>
	int Rare
	{
		set {
			var defines = MstDefinesGetter.GetCommon();
			// For a value of 35, Label_rare shows 3, the rarity base sprite is looked up under 5
			// and the frame sprite under 3; a key missing from the defines leaves that sprite
			// unchanged.
			if (Label_rare != null) Label_rare.text = (value / 10).ToString();
			if (defines == null) return;
			if (Sprite_rare != null && defines.rares_base_sprite.ContainsKey(value % 10)) Sprite_rare.spriteName = defines.rares_base_sprite[value % 10];
			if (card_frame != null && defines.card_frame_rare_sprite.ContainsKey(value / 10)) card_frame.spriteName = defines.card_frame_rare_sprite[value / 10];
		}
	}

	public LabelParamEnum LabelParam
	{
		get { return _labelparam; }
		set {
			_labelparam = value;
			if (label == null || trn == null || _equipJoin.mst == null) return;
			// Price shows UtilityGame.CalcSellTP of the level and rarity; Level shows the level
			// itself.
			label.text = (value == LabelParamEnum.Price ? UtilityGame.CalcSellTP(trn.level, _equipJoin.mst.equip_rare) : trn.level).ToString();
		}
	}

	public bool New { get { return isMark(IconResManager.OptionPrefab.New); } set { SetIconMark(IconResManager.OptionPrefab.New, value); } }
	public bool Lock { get { return isMark(IconResManager.OptionPrefab.Lock); } set { SetIconMark(IconResManager.OptionPrefab.Lock, value); } }
	public bool CantSelect { get { return isMark(IconResManager.OptionPrefab.CantSelect); } set { SetIconMark(IconResManager.OptionPrefab.CantSelect, value); } }

	public void SetViewMode(ViewMode mode) { _viewmode = mode; }
	public void SetPossibleClick(bool flag) { _PossibleClick = flag; }

	public void SetButtonMethod(GameObject target, string clickmethod, string longpressmethod)
	{
		buttonTarget = target;
		clickMethod = clickmethod;
		longpressMethod = longpressmethod;
	}

	public void SetButtonEnable(bool flag)
	{
		// Each button is first set to the opposite value, so the final assignment of flag always
		// differs from the value before it.
		Array.ForEach(GetComponentsInChildren<UIButton>(true), obj => { obj.isEnabled = !flag; obj.isEnabled = flag; });
	}

	public void setPrize(PrizeData p) { prize = p; }
	public PrizeData GetPrizeData() { return prize; }

	/// <summary>
	/// Lock from the user's record; New until the equipment (by its equip id) has been looked at.
	/// </summary>
	public void UpdateMark()
	{
		if (trn == null) return;
		Lock = trn.locked;
		New = !BackGroundFrame.data_other_settings.equip_list.Contains(trn.equipId);
	}

	/// <summary>
	/// Records the equipment as looked at and drops its new mark.
	/// </summary>
	public void UpdateNewMark()
	{
		if (trn != null && !BackGroundFrame.data_other_settings.equip_list.Contains(trn.equipId)) {
			Savedata_OtherSettings data = BackGroundFrame.data_other_settings;
			// The list is changed and then written back through
			// BackGroundFrame.data_other_settings, so that property's setter receives it.
			data.equip_list.Add(trn.equipId);
			BackGroundFrame.data_other_settings = data;
		}
		// Runs even when there is no equipment, so the mark is dropped in every case.
		New = false;
	}

	public void UpdateNewMarkWithSameEquip(int equipId)
	{
		// Lets frames that show the same equipment drop their new mark after another frame has
		// recorded it.
		if (trn != null && trn.equipId == equipId) New = false;
	}

	GameObject SetIconMark(IconResManager.OptionPrefab mark, bool flag)
	{
		if (options.ContainsKey(mark)) {
			NGUITools.SetActive(options[mark], flag);
			return options[mark];
		}
		// Turning off a mark that was never instantiated creates nothing and returns null.
		if (!flag) return null;
		UnityEngine.Object obj = IconResManager.Instance.GetCardOption(mark);
		if (obj == null) return null;
		options[mark] = UnityEngine.Object.Instantiate(obj) as GameObject;
		// SetParent puts the mark at this frame's origin with unit scale and gives it this frame's
		// layer.
		SetParent(options[mark], gameObject);
		NGUITools.SetActive(options[mark], true);
		return options[mark];
	}

	bool isMark(IconResManager.OptionPrefab mark)
	{
		return options.ContainsKey(mark) && NGUITools.GetActive(options[mark]);
	}

	void OnCardClick()
	{
		// _PossibleClick gates only the click, so a long press is still passed on; a destroyed
		// target counts as false.
		if (_PossibleClick && buttonTarget && !string.IsNullOrEmpty(clickMethod)) buttonTarget.SendMessage(clickMethod, this);
	}

	void OnCardLongPress()
	{
		if (buttonTarget && !string.IsNullOrEmpty(longpressMethod)) buttonTarget.SendMessage(longpressMethod, this);
	}

	protected override void awakeControll()
	{
		card_frame = getWidget<UISprite>("card_frame");
		Sprite_rare = getWidget<UISprite>("rare");
		Label_rare = getWidget<UILabel>("Label_rare");
		label = getWidget<UILabel>("Label");
		AddEventTrigger(gameObject, this, "OnCardClick", "onClick");
		AddEventTrigger(gameObject, this, "OnCardLongPress", "onLongPress");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
