/*
 * Drives one NGUI card icon for a monster: the card picture, rarity frame and background,
 * attribute icon, a one-line stat label and optional overlay marks such as New, Lock or Slayer.
 * Data comes in through the monsterJoin, mstMonster or trnMonster setters. Each setter applies
 * rarity before the sprite name, because the sprite name setter picks its atlas by the stored
 * rarity. The label is rebuilt from whichever data source is present, and the marks are prefabs
 * that are created on first use and cached per kind. Call SetViewMode before assigning data, since
 * visibility, the sprite choice and the label text all read the view mode. Click and long press
 * are forwarded by SendMessage to a target object with the card itself as the argument.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Widget references are looked up by child name in awakeControll. Button sprite sync, culling and
/// SetVisible work on the base class arrays _widgetContainerArr and _widgetArr.
/// </summary>
public class UICardControll : UIControllBase
{
	/// <summary>
	/// BASEのパス指定無し.
	/// </summary>
    #region spriteConstant

    public static string DummySpriteName = "DMY00_00_00_icon";

    /// <summary>
    /// Both this name and DummySpriteName make SpriteName look up the atlas with rarity 0 instead
    /// of the stored rarity. monsterJoin shows this name when it has no data and the dummy name for
    /// Library entries that have no lib record.
    /// </summary>
    public static string EmptySpriteName = "EMP00_00_00_icon";

    #endregion

    // Kind of the card's master (MstMonster.type): 0 a monster, 1 an egg.
    public enum CARD_TYPE { NORMAL, EGG }

    // 表示モード
    public enum ViewMode
    {
        Normal,
        /// <summary>
        /// In Library mode, a join without a lib record shows the dummy sprite, and its label reads
        /// "No.&lt;library_id&gt;" whatever LabelParam is set to.
        /// </summary>
        Library,
        /// <summary>
        /// Detail mode always hides the label and the rarity effect in SetAllVisible, while the
        /// rarity sprite follows the visibility flag.
        /// </summary>
        Detail,
    };

    // 表示カラム
    public enum LabelParamEnum
    {
        /// <summary>
        /// Selects what SetLabelText writes into the label. Attack, HP, Level and Price are
        /// computed from the owned level when trn data exists and from level 1 otherwise.
        /// </summary>
        CardNo,
        Attack,
        Defence,
        HP,
        Cost,
        Level,
        Price,
    }

    /// <summary>
    /// Read by SetAllVisible, SetLabelText and the monsterJoin setter, so it only affects data
    /// assigned after SetViewMode changes it.
    /// </summary>
    private ViewMode _viewmode = ViewMode.Normal;

    /// <summary>
    /// Cache of instantiated mark prefabs, one per kind, parented to this card. A kind is added
    /// only the first time its mark is turned on.
    /// </summary>
    [SerializeField] private Dictionary<IconResManager.OptionPrefab,GameObject> options = new Dictionary<IconResManager.OptionPrefab, GameObject>();

    /// <summary>
    /// The three data sources: the getters prefer the join's mst and trn and fall back to the
    /// separately set _mstMonster and _trnMonster.
    /// </summary>
    [SerializeField] private MonsterJoin _monsterJoin;
    [SerializeField] private MstMonster _mstMonster;
    [SerializeField] private TrnMonster _trnMonster;

	[SerializeField] private UIButton[]           buttons;
	[SerializeField] private UISprite 		      card_bg;
    [SerializeField] private UISprite             card_base;		// カードベース
	[SerializeField] private UISprite             card_frame;		// カード枠
    [SerializeField] private UISprite             type_base;		// 属性ベース
    [SerializeField] private UISprite             Sprite_type;		// 属性
    [SerializeField] private UISprite             Sprite_rare;
    [SerializeField] private UILabel              Label_rare;
    [SerializeField] private GameObject           gobjLabel;		// Label表示オブジェクト
    [SerializeField] private UILabel              label;			// Label
    [SerializeField] private ECC_DisplayAlternately eccDisplayAlternately;      // レアリティの虹演出スクリプト

    /// <summary>
    /// Two-digit rarity code: the tens digit picks the background, the frame and the number shown,
    /// and the ones digit picks the rarity sprite, so 35 shows "3", uses frame entry 3 and rarity
    /// sprite entry 5.
    /// </summary>
    [SerializeField] private int                  _rare;
    [SerializeField] private int                  _attribute;

    /// <summary>
    /// Only gates the click path; long press is forwarded even when this is false.
    /// </summary>
    [SerializeField] private bool                 _PossibleClick;		// クリック可能有無 nullOK
    /// <summary>
    /// clickMethod and longpressMethod are method names sent to this object with SendMessage, so an
    /// empty name or a missing target means the event is dropped.
    /// </summary>
    [SerializeField] private GameObject           buttonTarget;
    [SerializeField] private string               clickMethod;
    [SerializeField] private string               longpressMethod;

    [SerializeField] private LabelParamEnum       _labelparam;

    /// <summary>
    /// Kept only so callers can attach a PrizeData and read it back through setPrize and
    /// GetPrizeData.
    /// </summary>
    private PrizeData       prize;

    public UIAtlas Atlas
    {

        get
        {
            if (card_base)
            {
                return card_base.atlas;
            }
            return null;
        }
        set
        {
        }
    }

    private string SpriteName
    {
        get
        {
            if (card_base)
            {
                return card_base.spriteName;
            }
            return string.Empty;
        }

        // Without a card_base widget nothing is assigned at all, so the button sync does not run
        // either.
        set
        {
            if (card_base)
            {

                if (value == DummySpriteName || value == EmptySpriteName)
                {
                    card_base.atlas = IconResManager.Instance.GetChrAtlas(value, 0);
                }
                else
                {
                    // _rare must already hold the new rarity here; the data setters assign Rare
                    // before SpriteName for that reason.
                    card_base.atlas = IconResManager.Instance.GetChrAtlas(value, _rare);
                }

                card_base.spriteName = value;

                // Keeps the normal-state sprite of any button tweening card_base equal to the new
                // icon.
                SetButtonSetting(card_base);
            }
        }
    }

    public string LabelText
    {
        get
        {
            if (label)
            {
                return label.text;
            }
            return String.Empty;
        }
        
        set
        {
            if (label)
            {
                label.text = value;
            }
        }
    }

    public int Attribute
    {
        set
        {
            _attribute = value;
            // Attributes with no entry in icon_type_sprite keep the previous attribute icon.
            if (Sprite_type != null && mstDefines.icon_type_sprite.ContainsKey(_attribute))
            {
	            Sprite_type.spriteName = mstDefines.icon_type_sprite[_attribute];
            }
        }
    }

    public int Rare
    {
        set
        {
            // Without a Rare label none of the rarity state is stored or shown, and _rare keeps
            // its old value for the next atlas lookup.
            if (Label_rare != null)
            {
                _rare = value;
                Label_rare.text = string.Format("{0}", _rare/10);
                
                // Integer division and remainder split the code, for example 42 gives wide_rare 4
                // and nar_rare 2.
                int wide_rare = _rare/10;
                int nar_rare = _rare%10;

                if (Sprite_rare != null && mstDefines.rares_base_sprite.ContainsKey(nar_rare))
                {
                    Sprite_rare.spriteName = mstDefines.rares_base_sprite[nar_rare];
                }

                if (card_bg != null && mstDefines.card_bg_rare_sprite.ContainsKey(wide_rare))
                {
                    card_bg.spriteName = mstDefines.card_bg_rare_sprite[wide_rare];
                }

                if (card_frame != null && mstDefines.card_frame_rare_sprite.ContainsKey(wide_rare))
                {
                    card_frame.spriteName = mstDefines.card_frame_rare_sprite[wide_rare];

                    // The frame's button normal sprite follows the new frame sprite, just as
                    // card_base does in SpriteName.
                    SetButtonSetting(card_frame);
                }
            }
        }
    }

    public bool New
    {
        // False both when the mark was never created and when it exists but is inactive; the other
        // mark properties read the same way.
        get { return IsActiveIconMark(IconResManager.OptionPrefab.New); }
        set { 
            SetIconMark(IconResManager.OptionPrefab.New, value);
        }
    }

    public bool Lock
    {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.Lock); }
        set
        {
            SetIconMark(IconResManager.OptionPrefab.Lock, value);
        }
    }

    public bool Slayer {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.Slayer); }
        set {
            SetIconMark(IconResManager.OptionPrefab.Slayer, value);
        }
    }

    public bool CantSelect {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.CantSelect); }
        set {
            SetIconMark(IconResManager.OptionPrefab.CantSelect, value);
        }
    }

    public bool NeedChange {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.Change); }
        set {
            SetIconMark(IconResManager.OptionPrefab.Change, value);
        }
    }

    public bool Parent {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.Parent); }
        set {
            SetIconMark(IconResManager.OptionPrefab.Parent, value);
        }
    }

    public bool Cooperated {
        get { return IsActiveIconMark(IconResManager.OptionPrefab.Cooperated); }
        set {
            SetIconMark(IconResManager.OptionPrefab.Cooperated, value);
        }
    }


	/// <summary>
	/// Gets or sets the monster data. 
	/// </summary>
	/// <value>MonsterJoinインスタンス</value>
    public MonsterJoin monsterJoin
    {
        get
        {
            return _monsterJoin;
        }

        set
        {
            _monsterJoin = value;
            if (_monsterJoin != null && _monsterJoin.mst != null)
            {
                // SetAllVisible runs before the marks are set, so the later Slayer and UpdateMark
                // calls can turn marks on again that an egg card just hid.
                SetAllVisible(true);
                Rare      = _monsterJoin.mst.rare;
                Attribute = _monsterJoin.mst.attribute;

                // Assigning the current value back makes the label text rebuild from the new join.
                LabelParam = _labelparam;

                // The real icon shows whenever a lib record exists or the mode is not Library.
                if (_monsterJoin.lib != null || _viewmode != ViewMode.Library)
                {
                    SpriteName = _monsterJoin.mst.icon_name;
                }
                else
                {
                    SpriteName = DummySpriteName;
                }

                // スレイヤー
                Slayer = false;
                if (_monsterJoin.trn != null)
                {
                    int inventoryId = _monsterJoin.trn.inventoryId;
                    
                    Slayer = APEvent_Lobby_DungeonRaidTop.isSlayer(
                            inventoryId
                            );
                }


                // マーク反映
                UpdateMark();

            }
            else
            {
                // With no data only the sprite becomes the empty icon. The label text, rarity and
                // attribute sprites keep their old values but are hidden for non-Detail modes by
                // SetAllVisible.
                SetAllVisible(false);
                SpriteName = EmptySpriteName;
            }
        }
    }

    public MstMonster mstMonster
    {
        get
        {
            if (_monsterJoin != null && _monsterJoin.mst != null)
            {
                return _monsterJoin.mst;
            }
            return _mstMonster;
        }

        // Setting null only stores it: the sprites, rarity and label stay as they were.
        set
        {
            // This setter does not touch _monsterJoin, so the getter returns the join's master
            // data when a join is set, and the value set here otherwise.
            _mstMonster = value;
            if (_mstMonster != null)
            {
                Rare = _mstMonster.rare;
                Attribute = _mstMonster.attribute;

                LabelParam = _labelparam;
                
                SpriteName = _mstMonster.icon_name;
            }
        }
    }

    public TrnMonster trnMonster
    {
        get
        {
            if (_monsterJoin != null && _monsterJoin.trn != null)
            {
                return _monsterJoin.trn;
            }
            return _trnMonster;
        }

        set
        {
            _trnMonster = value;
            if (_trnMonster != null)
            {
                try
                {
                    // The master row is looked up with the inventory id as a string key, so trn
                    // data without a matching row leaves the card's visuals unchanged.
                    mstMonster = ISettingGetter<LitJson.JsonData, MstMonster>.table(_trnMonster.inventoryId.ToString());
                }
                catch (Exception e)
                {
                    mstMonster = null;
                    Debug.LogError("Missins ID of MstMonster.txt! :{0}\n{1}", _trnMonster.inventoryId, e);
                }
            }
            else
            {
                mstMonster = null;
            }
        }
    }

    public MstDefines mstDefines
    {
        get
        {
            // Fetched anew on each access; the Rare and Attribute setters read it several times
            // per call.
            return MstDefinesGetter.GetCommon();
        }
    }

    public LabelParamEnum LabelParam
    {
        get
        {
            return _labelparam;
        }
        set
        {
            _labelparam = value;
            SetLabelText(_labelparam);
        }
    }

    // 非表示するWidgetを指定
    public void SetVisible(bool visible)
    {
        // Unlike SetAllVisible this toggles the widget components' enabled flags and leaves
        // GameObjects and marks active.
        Array.ForEach(_widgetArr, obj => obj.enabled = visible);
    }

    // ボタンの押下許可設定
    public void SetButtonEnable(bool flag)
    {
        if (buttons != null)
        {
            // Each button goes to the opposite value and then to flag, so every call passes
            // through a state change; the end value is flag.
            Array.ForEach(buttons, obj => { obj.isEnabled = !flag; obj.isEnabled = flag; });
        }
    }

    /// <summary>
    /// クリック(押下)許可設定
    /// </summary>
    /// <param name="flag">押下を許可するか</param>
    public void SetPossibleClick(bool flag)
    {
        _PossibleClick = flag;
    }

    public void SetButtonMethod(GameObject target, string clickmethod, string longpressmethod)
    {
        buttonTarget = target;
        clickMethod = clickmethod;
        longpressMethod = longpressmethod;
    }

    public void SetViewMode(ViewMode mode)
    {
        _viewmode = mode;
    }

    // 進化可能マークの反映処理
    public void SetEvolutionMark(bool view, bool evol,float material_rate) {

        // When view is false and the mark was never created this returns null and the children are
        // not touched; an existing mark is hidden but its children are still updated.
        GameObject obj = SetIconMark(IconResManager.OptionPrefab.Evolution, view);

        if (obj != null )
        {
            UILabel label = findMonoBehaviour<UILabel>(obj, "Label");
            UISprite image = findMonoBehaviour<UISprite>(obj, "image");

            if (label != null )
            {
                // The rate is a fraction shown as a rounded whole percent: 0.356 shows "36%".
                label.text = String.Format("{0:0}%", material_rate * 100);
                // The label and the image are exclusive: the percentage shows while evolution is
                // not yet possible, and the image shows once it is.
                NGUITools.SetActive(label.gameObject, !evol);
            }

            if (image != null )
            {
                // Viewの表示設定が切り替わるのでSetIconMarkの引数とは逆転する
                NGUITools.SetActive(image.gameObject, evol);
            }
        }
    }

    // 取得されたときに一度NEWに登場させて以降は非表示
    public void UpdateMark()
    {
        if (_monsterJoin != null && _monsterJoin.trn != null)
        {
            // Lock applies to any trn, including cards of other users, before the ownership check
            // returns.
            Lock = _monsterJoin.trn.locked;

            // 自分のモンスターだけ NEW を付ける
            if (_monsterJoin.trn.gameuserId == null || !_monsterJoin.trn.gameuserId.Equals(ParameterUserProfile.OwnerProfile.gameuserId) )
            {
                return;
            }

            // ここでNEWのセットをする
            if (!BackGroundFrame.data_other_settings.inventry_list.Contains(_monsterJoin.trn.inventoryId) )
            {
                // デッキにはってあるモンスターでNewがついていない場合は強制的につける
                List<int> allDeckMenberIds = DeckDataGetter.GetAllDeckMenberIds(); // 強化の素材などはデッキから除外する必要があるので、引数つきのgetterを使用している
                // Monsters placed in any deck are not flagged: UpdateNewMark records their kind as
                // seen and clears New.
                if (allDeckMenberIds.Contains(_monsterJoin.trn.id) ) {
                    UpdateNewMark();
                } else {
                    New = true;
                }
            }
            else
            {
                New = false;
            }

        }
    }

    // NEWつけるスクリプトから呼ばれる
    public void UpdateNewMark()
    {
        // ここでNEWのセットをする
        if (_monsterJoin != null && _monsterJoin.trn != null && !BackGroundFrame.data_other_settings.inventry_list.Contains(_monsterJoin.trn.inventoryId) )
        {
            // The list is changed on the fetched settings value, and that value is then assigned
            // back through BackGroundFrame.data_other_settings so the stored settings hold the
            // added id.
            Savedata_OtherSettings data = BackGroundFrame.data_other_settings;
            data.inventry_list.Add(_monsterJoin.trn.inventoryId);
            BackGroundFrame.data_other_settings = data;
            
            New = false;
        }
    }

    // Newを消してく
    public void UpdateNewMarkWithSameInventry(int id)
    {
        // Only the visual mark is cleared here; nothing is added to the saved seen list.
        if (_monsterJoin != null && _monsterJoin.trn != null && _monsterJoin.trn.inventoryId.Equals(id) )
        {
            New = false;
        }
    }

    // 初期化時に一度だけ通るのでdisableしかない
    protected override void awakeControll()
    {
        // CardNo is the default label content, and any LabelParam set before Awake is overwritten.
        _labelparam = LabelParamEnum.CardNo;

		card_base = this.getWidget<UISprite>("card_base");
		card_frame = this.getWidget<UISprite>("card_frame");
		card_bg = this.getWidget<UISprite>("card_bg");
        type_base = this.getWidget<UISprite>("type_base");
        Sprite_type = this.getWidget<UISprite>("type");
        Sprite_rare = this.getWidget<UISprite>("rare");
        Label_rare = this.getWidget<UILabel>("Label_rare");
        label = this.getWidget<UILabel>("Label");
		if(label != null) label.text = "?";
        _PossibleClick = true;

        // The handlers are bound by name, so renaming OnCardClick or OnCardLongPress breaks the
        // event wiring without a compile error.
        AddEventTrigger(this.gameObject, this, "OnCardClick", "onClick");
		AddEventTrigger(this.gameObject, this, "OnCardLongPress", "onLongPress");

        eccDisplayAlternately = this.GetComponentInChildren<ECC_DisplayAlternately>();


    }

    void OnCardClick()
    {
		// SetPossibleClick(false) blocks only this path.
		if (_PossibleClick == false) return;

		if (buttonTarget)
		{
			if (string.IsNullOrEmpty(clickMethod) == false)
				buttonTarget.SendMessage(clickMethod, this);
		}
    }

    void OnCardLongPress()
    {
		if (buttonTarget)
		{
			if (string.IsNullOrEmpty(longpressMethod) == false)
				buttonTarget.SendMessage(longpressMethod, this);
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
    // 表示するカードのVisible設定
    private void SetAllVisible(bool flag)
    {
        // The attribute parts always follow the flag, whatever the view mode is.
        if (type_base != null)
        {
            NGUITools.SetActive(type_base.gameObject, flag);
        }

        if (Sprite_type != null)
        {
                NGUITools.SetActive(Sprite_type.gameObject, flag);
        }

        switch (_viewmode)
        {
            case ViewMode.Detail:
                if (Sprite_rare != null)
                {
                    NGUITools.SetActive(Sprite_rare.gameObject, flag);
                }

                if (label != null)
                {
                    NGUITools.SetActive(label.gameObject, false);
                }

                if (eccDisplayAlternately != null)
                {
                    eccDisplayAlternately.enabled = false;
                }
                break;

            default:
                // When showing, the rarity sprite and label are not turned on here, so they stay
                // in the state an earlier hide left them in.
                if (!flag)
                {
                    if (Sprite_rare != null)
                    {
                        NGUITools.SetActive(Sprite_rare.gameObject, flag);
                    }
                    if (label != null)
                    {
                        NGUITools.SetActive(label.gameObject, flag);
                    }
                }

                // レアリティの星とNoをモンスターの種類で判定
                if (_monsterJoin != null && _monsterJoin.mst != null && _monsterJoin.mst.type == 1) // 1 は　タマゴ
                {
                    // モンスターの種類が卵ならvisibleをfalseにして隠す
                    if (Sprite_rare != null)
                    {
                        NGUITools.SetActive(Sprite_rare.gameObject, flag);
                    }

                    flag = false;
                    if (label != null)
                    {
                        NGUITools.SetActive(label.gameObject, flag);
                    }
                }
                
                if (eccDisplayAlternately != null)
                {
                    eccDisplayAlternately.enabled =	flag;
                }
                
                break;
        }

        // Marks are only hidden here, never shown; the mark properties turn them on again
        // individually.
        if (!flag)
        {
            foreach (var widget in this.options)
            {
                NGUITools.SetActive(widget.Value, flag);
            }
        }
    }

    // カードの表示・非表示フラグ
    private void SetCardVisible(Vector4 vec4)
    {
        // The vector is a visible box: x and y are its center and z and w its half width and half
        // height in the parent's space. With (0,0,100,50) a card at (120,10) is 120 away on x, so
        // all its widgets are disabled.
        float i  = vec4.x;
        float j  = vec4.y;
        float ix = vec4.z;
        float iy = vec4.w;
        Vector3 pos = this.transform.localPosition;

        if (ix < Mathf.Abs(i - pos.x) || iy < Mathf.Abs(j - pos.y))
        {
            Array.ForEach(_widgetArr, (obj) => { obj.enabled = false; });
        }
        else
        {
            Array.ForEach(_widgetArr, (obj) => { obj.enabled = true; });
        }
    }

    // NEW, 使用不可の時と実際にセットするとき
    private GameObject SetIconMark(IconResManager.OptionPrefab mark, bool flag)
    {
        // A cached mark is reused and only toggled, even when it is being hidden.
        if (options.ContainsKey(mark))
        {
            NGUITools.SetActive(options[mark], flag);
            return options[mark];
        }
        else if(flag)
        {
            UnityEngine.Object obj = IconResManager.Instance.GetCardOption(mark);
            options[mark] = UnityEngine.Object.Instantiate(obj) as GameObject;
            SetParent(options[mark], this.gameObject);
            NGUITools.SetActive(options[mark], flag);
            return options[mark];
        }

        return null;
    }

    private bool IsActiveIconMark(IconResManager.OptionPrefab mark)
    {
        return (options.ContainsKey(mark) && NGUITools.GetActive(options[mark]));
    }

    // ラベルのテキスト変更
    private void SetLabelText(LabelParamEnum param)
    {
        // The Library check uses the join alone; cards filled only through mstMonster or
        // trnMonster always take the stat branch below.
        if (_monsterJoin != null && _monsterJoin.lib == null && _viewmode == ViewMode.Library)
        {
            if (mstMonster != null)
            {
                LabelText = String.Format("No.{0}", mstMonster.library_id);
            }
            else
            {
                LabelText = "?";
            }
        }
        else
        {
			// trnMonster may come from _trnMonster even when _monsterJoin is null, and mstMonster
			// then comes from _mstMonster; this branch expects both to be present.
			if (trnMonster != null)
			{
				switch(param)
				{
				case LabelParamEnum.CardNo:
					// With trn data the card number shows bare, while the master-only branch adds
					// the "No." prefix.
					LabelText = mstMonster.library_id.ToString();
					break;
				case LabelParamEnum.Attack:
					LabelText = UtilityGame.CalcAtk(trnMonster.level, mstMonster.level_max, mstMonster.attack, mstMonster.attack_max, mstMonster.attack_max2, mstMonster.rare, mstMonster.growth_type).ToString();
					break;
				case LabelParamEnum.Defence:
					// Defence is read precomputed from trn, unlike Attack and HP, which are
					// computed from level and master values.
					LabelText = trnMonster.calc_defence.ToString();
					break;
				case LabelParamEnum.HP:
					LabelText = UtilityGame.CalcHp(trnMonster.level, mstMonster.level_max, mstMonster.hit_point, mstMonster.hit_point_max, mstMonster.hit_point_max2, mstMonster.rare, mstMonster.growth_type).ToString();
					break;
				case LabelParamEnum.Cost:
					LabelText = mstMonster.cost.ToString();
					break;
				case LabelParamEnum.Level:
					{
                        int level_max = UtilityGame.CalcMaxLv(mstMonster.level_max, trnMonster.limitbreakCount);
                        // Lv MAX shows once the level reaches the cap that CalcMaxLv derives from
                        // the master cap and the limit-break count.
                        if (trnMonster.level < level_max)
                        {
						    LabelText = String.Format("Lv{0}", trnMonster.level);
                        }
                        else
                        {
                            LabelText = String.Format("Lv MAX");
                        }
                    }
					break;
				case LabelParamEnum.Price:
					LabelText = UtilityGame.CalcSellTP(trnMonster.level, mstMonster.rare).ToString();
					break;
				}
			}
			else if (mstMonster != null)
			{
				switch(param)
				{
				case LabelParamEnum.CardNo:
					LabelText = String.Format("No.{0}", mstMonster.library_id);
					break;
				case LabelParamEnum.Attack:
					// Without trn data every level-dependent value is computed at level 1.
					LabelText = UtilityGame.CalcAtk(1, mstMonster.level_max, mstMonster.attack, mstMonster.attack_max, mstMonster.attack_max2, mstMonster.rare, mstMonster.growth_type).ToString();
					break;
				case LabelParamEnum.Defence:
					LabelText = mstMonster.defence.ToString();
					break;
				case LabelParamEnum.HP:
					LabelText = UtilityGame.CalcHp(1, mstMonster.level_max, mstMonster.hit_point, mstMonster.hit_point_max, mstMonster.hit_point_max2, mstMonster.rare, mstMonster.growth_type).ToString();
					break;
				case LabelParamEnum.Cost:
					LabelText = mstMonster.cost.ToString();
					break;
				case LabelParamEnum.Level:
					LabelText = String.Format("Lv1");
					break;
				case LabelParamEnum.Price:
					LabelText = UtilityGame.CalcSellTP(1, mstMonster.rare).ToString();
					break;
				}
			}

			// Reached only when neither source exists; it then shows the same "?" that Awake sets.
			if (mstMonster == null && trnMonster == null)
			{
                LabelText = "?";
			}
        }
    }

    private void SetButtonSetting(UISprite sprite)
    {
        // Matches buttons by tween target, so only buttons that animate this exact sprite get
        // their normal sprite replaced.
        foreach (UIWidgetContainer button in _widgetContainerArr)
        {
            if (button is UIButton)
            {
                UIButton btn = button as UIButton;

                // Without this, the button would use its old normal sprite on the next state
                // change and undo the new icon or frame.
                if (btn.tweenTarget == sprite.gameObject)
                {
                    btn.normalSprite = sprite.spriteName;
                }
            }
        }
    }

    /// <summary>
    /// Plain store and fetch of the PrizeData that callers attach to this card.
    /// </summary>
    public void setPrize( PrizeData p ) {
        prize = p;
    }

    public PrizeData GetPrizeData() {
        return prize;
    }
}
