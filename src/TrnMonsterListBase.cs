/*
 * Drives a scrolling grid of owned monster cards: it filters the owned list by rarity, attribute
 * and kind toggles, sorts it by a sort type kept in save data, and assigns the results to reusable
 * card slots. awakeControll builds one filter flag per entry of GetFilterValues, all on, and
 * records the drag camera's start position. Rebuilds run as coroutines, updateHavingCard or
 * SortAndFilterHavingCard, and each start is preceded by StopAllCoroutines, so at most one rebuild
 * from this component is running at a time. The last filtered and sorted query is cached in
 * lastmonsterjoin and reused while the filter and sort settings are unchanged. Subclasses change
 * behaviour through the virtual sort and filter lists, CheckFilter, CardBaseSetting and the click
 * hooks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// モンスター一覧制御の基底
/// </summary>
public class TrnMonsterListBase : ListGridControll {

	// リスト作成時に必要なプロパティ
	protected Define.SortType[] DefaltSortValues = new Define.SortType[] {
		Define.SortType.Type,
		Define.SortType.Rare,
		Define.SortType.Level,
		Define.SortType.CreateDate,
		Define.SortType.Lock,
		Define.SortType.Price,	//売値
		Define.SortType.Cost,	//コスト
		Define.SortType.HP,
		Define.SortType.Attack
	};
	/// <summary>
	/// Button labels in the same order as GetSortValues, so label i belongs to the sort chosen by
	/// SortList(i); a sort type with no entry in the master sort_button table shows its enum name
	/// instead.
	/// </summary>
	public string[] SortButtonText
	{
		get {
			Define.SortType[] types = GetSortValues();
			Dictionary<string, string> SortButton = MstDefinesGetter.GetCommon().sort_button;
			List<string> names = new List<string>();
			foreach(Define.SortType type in types) {
				if(SortButton.ContainsKey(type.ToString())) {
					names.Add(SortButton[type.ToString()]);
				} else {
					names.Add(type.ToString());
				}
			}
			return names.ToArray();
		}
	}

	protected Define.FilterFlag[] DefaltFilterValues = new Define.FilterFlag[] {
		Define.FilterFlag.NUnit, 
		Define.FilterFlag.RUnit,
		Define.FilterFlag.HRUnit,  
		Define.FilterFlag.SRUnit,
		Define.FilterFlag.AttackTypeA,
		Define.FilterFlag.AttackTypeB,
		Define.FilterFlag.AttackTypeC,
		Define.FilterFlag.AttackTypeD,
		Define.FilterFlag.AttackTypeE,
		Define.FilterFlag.CharaUnit,
		Define.FilterFlag.StrengthUnit
	};
	/// <summary>
	/// Toggle labels in GetFilterValues order, looked up in the master filter_button table by enum
	/// name, falling back to the name itself; index i matches mFilterFlag[i].
	/// </summary>
	public string[] FilterToggleText
	{
		get {
			Define.FilterFlag[] flags = GetFilterValues();
			Dictionary<string, string> FilterButton = MstDefinesGetter.GetCommon().filter_button;
			List<string> names = new List<string>();
			foreach(Define.FilterFlag flag in flags) {
				if(FilterButton.ContainsKey(flag.ToString())) {
					names.Add(FilterButton[flag.ToString()]);
				} else {
					names.Add(flag.ToString());
				}
			}
			return names.ToArray();
		}
	}
	/// <summary>
	/// Enum names of the filter values in the same order as FilterToggleText, so key i and label i
	/// describe the same toggle.
	/// </summary>
	public string[] FilterToggleKey
	{
		get {
			Define.FilterFlag[] flags = GetFilterValues();
			List<string> names = new List<string>();
			foreach(Define.FilterFlag flag in flags) {
				names.Add(flag.ToString());
			}
			return names.ToArray();
		}
	}

	/// <summary>
	/// Cached filtered and sorted query of owned monsters; it is a deferred LINQ chain, so each
	/// Count() or ToArray() on it runs the filter and sorts again against
	/// MonsterManager.JoinOfHaving().
	/// </summary>
	[SerializeField] public IEnumerable<MonsterJoin> lastmonsterjoin;

	public enum UpdateHavingCardStep {
		start,
		step1,
		step2,
		step3,
		end
	};
	/// <summary>
	/// updateHavingCard changes start to step1 when it begins building and sets end when it
	/// finishes; while the value is end, a later run skips building and takes the refresh branch.
	/// </summary>
	[SerializeField] public UpdateHavingCardStep _updateHavingCardStep;

	public void UpdateHavingCardStep_SetStart() {
		_updateHavingCardStep = UpdateHavingCardStep.start;
	}
	[SerializeField] int UpdateHavingCardCreateCount = 0;

	/// <summary>
	/// Inventory ids that appear in any deck, without duplicates; refilled by
	/// UpdateDeckUseInventoryIds before each list build and available to subclasses.
	/// </summary>
	protected List<int> DeckUseInventoryIds = new List<int>();

	/// <summary>
	/// One bool per entry of GetFilterValues at the same index, all true after awakeControll; false
	/// hides monsters of that category.
	/// </summary>
	private List<bool> mFilterFlag = null;
	/// <summary>
	/// Backup of mFilterFlag with the same length, written by PushFilterFlag and restored by
	/// PopFilterFlag.
	/// </summary>
	private List<bool> mFilterFlag_Back = null;
	/// <summary>ユーザーが選択したソートタイプを取得</summary>
	public Define.SortType NowSortType
	{
		// Goes through GetSortType, which reads save data on each access, and an out-of-list value
		// is reset there.
		get {
			return GetSortType();
		}
	}
	/// <summary>ユーザーが選択したフィルターフラグを取得</summary>
	public bool[] FilterFlags
	{
		get {
			// Returns a new array, so callers cannot change the stored flags through it.
			return mFilterFlag.ToArray();
		}
	}

	protected UIScrollBar scrollBar;
	protected UIWidget uiPanelArea;	// スクロール可能エリア
	protected UIAnchor TopLeft;
	protected UIAnchor BottomRight;
	protected Bounds boundsArea;

	protected UIButton remove_btn = null;    

	private Vector3 mDefaultCameraPos; //リストを生成した時最初から持っているカメラの位置
	#region NGUI Override Methods/Property

	/// <summary>
	/// カードの閲覧モード
	/// </summary>
	/// <value>The card view.</value>
	protected virtual UICardControll.ViewMode CardViewMode {
		get {
			return UICardControll.ViewMode.Normal;
		}
	}
	//needs wizard script callback on your script
	protected override void awakeControll() {
		base.awakeControll();

		scrollBar = getWidgetContainer<UIScrollBar>("Scroll Bar");
		// Its bounds, measured in InitListObject, become the scroll area set in SetScrollArea.
		uiPanelArea = getWidget<UIWidget>("area");
		TopLeft = findMonoBehaviour<UIAnchor>("TopLeft");
		BottomRight = findMonoBehaviour<UIAnchor>("BottomRight");

		remove_btn = getWidgetContainer<UIButton>("remove_btn");
		if(remove_btn != null) {
			// The remove button starts hidden; while it is active, AddCardBase shifts every card
			// one cell to leave its slot free.
			AddEventTrigger(remove_btn.gameObject, this, "OnRemoveClick", "onClick");
			NGUITools.SetActive(remove_btn.gameObject, false);
		}

		// Both flag lists get the length of GetFilterValues here, which FilterList,
		// FilterMonsterJoin and Push/PopFilterFlag depend on.
		mFilterFlag = new List<bool>();
		mFilterFlag_Back = new List<bool>();
		Define.FilterFlag[] filterValues = GetFilterValues();
		foreach(Define.FilterFlag flag in filterValues) {
			mFilterFlag.Add(true);
			mFilterFlag_Back.Add(true);
		}

		// FilterList moves the camera back to this position when the filters change.
		mDefaultCameraPos = this.gameObject.transform.Find("DragRoot/DragCamera").localPosition;
	}

	//needs wizard script callback on your script
	protected override void startControll() {
		base.startControll();
		gridGobj = this.gameObject;
	}

	//needs wizard script callback on your script
	protected override void updateControll() {
		base.updateControll();
	}

	//needs wizard script callback on your script
	protected override void destroyControll() {
		base.destroyControll();
	}	
	
	
	/// <summary>
	/// 削除ボタンがクリックされた時呼ばれる
	/// </summary>
	protected virtual void OnRemoveClick() {
	}

	/// <summary>
	/// モンスター情報がクリックされた時呼ばれる
	/// </summary>
	protected virtual void OnCardClick(UICardControll ucc) {
	}

	protected virtual void OnCardLongPress(UICardControll ucc) {
	}

		
	/// <summary>
	/// ソートしたモンスター情報をリストにする
	/// </summary>
	private IEnumerable<MonsterJoin> SortMonsterJoin(IEnumerable<MonsterJoin> mjs, Define.SortType type) {
		// Unlisted types, including the default, order by mst.index parsed as an int, so a
		// non-numeric index makes int.Parse throw a FormatException when the query is enumerated.
		switch(type) {
			default:
				return mjs.OrderBy(c=>int.Parse(c.mst.index));
			case Define.SortType.LiblaryId:
				return mjs.OrderBy(c=>c.mst.library_id);
			case Define.SortType.Rare:
				return mjs.OrderByDescending(c=>c.mst.rare);
			case Define.SortType.Level:
				return mjs.OrderByDescending(c=>c.trn.level);
			case Define.SortType.CreateDate:
				return mjs.OrderByDescending(c=>c.trn.createDate.datetime);
			case Define.SortType.Lock:
				return mjs.OrderByDescending(c=>c.trn.locked);
			case Define.SortType.Price:
				return mjs.OrderByDescending(c=>UtilityGame.CalcSellTP(c.trn.level, c.mst.rare));
			case Define.SortType.Type:
				return mjs.OrderBy(c=>c.mst.attribute);
			case Define.SortType.Cost:
				return mjs.OrderByDescending(c=>c.mst.cost);
			case Define.SortType.HP:
				return mjs.OrderByDescending(c=>UtilityGame.CalcHp(c.trn.level, c.mst.level_max, c.mst.hit_point, 
					c.mst.hit_point_max, c.mst.hit_point_max2, 
					c.mst.rare, 
					c.mst.growth_type));
			case Define.SortType.Attack:
				return mjs.OrderByDescending(c=>UtilityGame.CalcAtk(c.trn.level, c.mst.level_max, c.mst.attack, 
					c.mst.attack_max, c.mst.attack_max2, 
					c.mst.rare, 
					c.mst.growth_type));
			case Define.SortType.MaterialRate:
				return mjs.OrderByDescending(c=>GetEvolutionMaterialRate(c));
		}
	}

	/// <summary>
	/// フィルターをかけたモンスター情報をリストにする
	/// </summary>
	private IEnumerable<MonsterJoin> FilterMonsterJoin(IEnumerable<MonsterJoin> mjs, bool[] flags) {
		// Deferred: the per-monster check runs only when the result is enumerated.
		return mjs.Where(c => FilterMonsterJoin(c, flags));
	}

	/// <summary>
	/// モンスターがフィルターの条件に合うか
	/// </summary>
	/// <returns>trueなら表示</returns>
	private bool FilterMonsterJoin(MonsterJoin mj, bool[] flags) {
		// Categories combine as AND: each later block runs only while the monster is still
		// visible. In checkFlag, a flag found in the current filter list returns the user's bool
		// at that flag's index; a flag not in the list leaves the current result unchanged.
		bool visible = CheckFilter(mj);
		List<Define.FilterFlag> filterValues = GetFilterValues().ToList();
		Func<Define.FilterFlag, bool, bool> checkFlag = (flag, current) => 
			filterValues.Contains(flag) ? flags[filterValues.IndexOf(flag)] : current;

		//レア度
		if(visible) {
			// Each rarity group covers two values. For example, rare 25 uses the RUnit toggle,
			// which is index 1 in the default list, so flags[1] == false hides it. Rarities
			// outside these cases are not filtered.
			switch(mj.mst.rare) {
				case 10:
				case 15:
					visible = checkFlag(Define.FilterFlag.NUnit, visible);
					break;
				case 20:
				case 25:
					visible = checkFlag(Define.FilterFlag.RUnit, visible);
					break;
				case 30:
				case 35:
					visible = checkFlag(Define.FilterFlag.HRUnit, visible);
					break;
				case 40:
				case 45:
					visible = checkFlag(Define.FilterFlag.SRUnit, visible);
					break;
			}
		}

		//属性
		if(visible) {
			// Attributes 1 to 5 map to toggles A to E; any other attribute passes.
			switch(mj.mst.attribute) {
				case 1:
					visible = checkFlag(Define.FilterFlag.AttackTypeA, visible);
					break;
				case 2:
					visible = checkFlag(Define.FilterFlag.AttackTypeB, visible);
					break;
				case 3:
					visible = checkFlag(Define.FilterFlag.AttackTypeC, visible);
					break;
				case 4:
					visible = checkFlag(Define.FilterFlag.AttackTypeD, visible);
					break;
				case 5:
					visible = checkFlag(Define.FilterFlag.AttackTypeE, visible);
					break;
			}
		}

		//種類
		if(visible) {
			// Kind 0 uses CharaUnit and kind 1 uses StrengthUnit; other kinds pass.
			switch(mj.mst.type) {
				case 0:
					visible = checkFlag(Define.FilterFlag.CharaUnit, visible);
					break;
				case 1:
					visible = checkFlag(Define.FilterFlag.StrengthUnit, visible);
					break;
			}
		}
		return visible;
	}

	/// <summary>
	/// カードのベース設定
	/// </summary>
	protected virtual void CardBaseSetting(ref CardObjBase cardBase) {
		UICardControll ucc = cardBase.uiCardControll;
		if(ucc != null) {
			// Chooses which number the card label shows to match the active sort. Level,
			// CreateDate, Lock and any unlisted sort all show the level.
			switch(NowSortType) {
				case Define.SortType.Level:
				case Define.SortType.CreateDate:
				case Define.SortType.Lock:
				default:
					ucc.LabelParam = UICardControll.LabelParamEnum.Level;
					break;
				case Define.SortType.Price:
					ucc.LabelParam = UICardControll.LabelParamEnum.Price;
					break;
				case Define.SortType.Cost:
					ucc.LabelParam = UICardControll.LabelParamEnum.Cost;
					break;
				case Define.SortType.HP:
					ucc.LabelParam = UICardControll.LabelParamEnum.HP;
					break;
				case Define.SortType.Attack:
					ucc.LabelParam = UICardControll.LabelParamEnum.Attack;
					break;
			}

			//進化素材の場合は素材数を表示
			ucc.UpdateMark();
		}
	}

	/// <summary>
	/// 指定位置のソートボタンでソートする
	/// </summary>
	protected virtual void SortList(int index) {
		// index is a position in GetSortValues, such as a sort button index; a value outside that
		// array throws. The choice is saved before rebuilding, so the rebuild reads it back
		// through NowSortType.
		SetSortType(GetSortTypeForIndex(index));
		SortAndFilterHavingCardInfo();
	}

	/// <summary>
	/// フィルターフラグを設定してリストを再構築する
	/// </summary>
	protected virtual void FilterList(bool[] flags) {
		// The flags are applied only when the array holds at least one entry per stored flag;
		// extra entries are ignored. A shorter array changes nothing and starts no rebuild, but
		// the camera and scroll reset below still run.
		if(mFilterFlag.Count <= flags.Length) {
			for(int i = 0; i < mFilterFlag.Count; ++i) {
				mFilterFlag[i] = flags[i];
			}
			SortAndFilterHavingCardInfo();
		}

		//カメラとスクロールを初期位置に戻す
		Transform dragCamera = this.gameObject.transform.Find("DragRoot/DragCamera");
		if(dragCamera != null) {
			dragCamera.localPosition = mDefaultCameraPos;
		}
		ScrollBarControll scrollBarControll = this.gameObject.transform.GetComponent<ScrollBarControll>();
		if(scrollBarControll != null) {
			scrollBarControll.scrollBar.value = 0f;
		}
		SpringPosition spring = this.gameObject.transform.Find("DragRoot/DragCamera").GetComponent<SpringPosition>();
		if(spring != null) {
			// Removing SpringPosition stops any spring motion that would otherwise keep moving the
			// camera away from the position just restored.
			UnityEngine.Object.Destroy(spring);
		}
	}

	/// <summary>
	/// ソートした設定情報を保存
	/// </summary>
	private void SetSortType(Define.SortType type) {
		SaveGame save = LocationDefault<BackGroundFrame>.getSaveInstance();
		// A fresh settings object is used when none has been saved, so the first save creates the
		// entry.
		Savedata_OtherSettings os = save.Read<Savedata_OtherSettings>();
		if(os == null) {
			os = new Savedata_OtherSettings();
		}
		os.sort_type = (int)type;
		save.Store(os);
	}

	/// <summary>
	/// ソートした設定情報を取得
	/// </summary>
	/// <returns>ソート位置の番号</returns>
	private Define.SortType GetSortType() {
		SaveGame save = LocationDefault<BackGroundFrame>.getSaveInstance();
		Savedata_OtherSettings os = save.Read<Savedata_OtherSettings>();
		if(os == null) {
			os = new Savedata_OtherSettings();
		}
		//ソートタイプが保存されているタイプにない場合は初期値にする
		List<Define.SortType> sorttypes = GetSortValues().ToList();
		if(!sorttypes.Contains((Define.SortType)os.sort_type)) {
			os.sort_type = 0;
			save.Store(os);
		}

		return (Define.SortType)os.sort_type;
	}

	/// <summary>
	/// ソートボタンの種類リストを取得
	/// </summary>
	/// <returns>ソートボタンの種類</returns>
	protected virtual Define.SortType[] GetSortValues() {
		return DefaltSortValues;
	}

	/// <summary>
	/// フィルターの種類リストを取得
	/// </summary>
	/// <returns>フィルターの種類</returns>
	protected virtual Define.FilterFlag[] GetFilterValues() {
		return DefaltFilterValues;
	}

	/// <summary>
	/// sortタイプの取得
	/// </summary>
	/// <returns>sortタイプ</returns>
	private Define.SortType GetSortTypeForIndex(int index) {
		Define.SortType[] sortvalues = GetSortValues();
		return sortvalues[index];
	}

	/// <summary>
	/// リストを作成する
	/// </summary>
	public void CreateList(UnityEngine.Object prefabCard, bool createList = true) {
		// Order matters: InitListObject measures boundsArea, which SetScrollArea then passes to
		// the scroll bar control.
		InitListObject(prefabCard);
		SetScrollArea();
		if(uiGrid) {
			LoadHavingCardInfo(prefabCard, createList);
		}
	}
	
	/// <summary>
	/// リストの初期化を行います
	/// </summary>
	protected void InitListObject(UnityEngine.Object prefabCard) {
		InitGridObject();
		if(uiPanelArea != null) {
			boundsArea = NGUIMath.CalculateRelativeWidgetBounds(uiPanelArea.transform);
		}
		// Measures the card prefab once. A temporary instance gives the widget bounds for
		// ItemFrameSize and is then destroyed, and later calls skip this while ItemFrameSize is
		// non-zero.
		if (prefabCard && ItemFrameSize == Vector3.zero){
			GameObject go = UnityEngine.Object.Instantiate(prefabCard) as GameObject;
			if(go){
				Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
				ItemFrameSize = b.size;
				UnityEngine.Object.Destroy(go);
			}
		}
	}

	/// <summary>
	/// カードベースを追加する
	/// </summary>
	protected CardObjBase AddCardBase(int indexNo) {
		CardObjBase cb = AddItemBase<CardObjBase>(indexNo);
		Transform tr = cb.transform;
		
		//tableの座標調整をする
		int line = indexNo + ((remove_btn != null && NGUITools.GetActive(remove_btn.gameObject)) ? 1 : 0);
		int x = 0;
		if( uiGrid.maxPerLine > 0 ){
			x = line / uiGrid.maxPerLine;
			line = line % uiGrid.maxPerLine;
		}
		
		//インスタンス化したプレハブの位置を調整する
		float z = tr.localPosition.z;	// NGUIではz座標は無視
        // Horizontal grids fill columns across a row and move down by cellHeight per row; vertical
        // grids swap the two axes. The y offset is negative so later rows go down.
        Vector3 vec = (uiGrid.arrangement == UIGrid.Arrangement.Horizontal) ? new Vector3(uiGrid.cellWidth * line, -uiGrid.cellHeight * x, z) : new Vector3(uiGrid.cellWidth * x, -uiGrid.cellHeight * line, z);
		
		//ポジションを設定
		tr.localPosition = vec;
		return cb;
	}

	/// <summary>
	/// 所持カード情報の作成
	/// </summary>
	protected void LoadHavingCardInfo(UnityEngine.Object prefabCard, bool createList) {
		// The deck ids are refreshed even when no card building is requested.
		UpdateDeckUseInventoryIds();
		if(createList){
			StopAllCoroutines();
			StartCoroutine(loadHavingCard(prefabCard, createList));
		}
	}

	protected void UpdateDeckUseInventoryIds() {
		// Walks every deck's id list and adds each inventory id once, so an id used in two decks
		// appears a single time.
		Dictionary<string, DeckData> decks = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();
		DeckUseInventoryIds.Clear();
		foreach(KeyValuePair<string, DeckData> d in decks) {
			foreach(int id in d.Value.deckData) {
				if(!DeckUseInventoryIds.Contains(id)) {
					DeckUseInventoryIds.Add(id);
				}
			}
		}
	}

	/// <summary>
	/// 所持カード情報の更新
	/// </summary>
	public void UpdateList(UnityEngine.Object prefabCard) {
		UpdateHavingCardInfo(prefabCard);
	}

	protected void UpdateHavingCardInfo(UnityEngine.Object prefabCard) {
		UpdateDeckUseInventoryIds();
		// Resetting the step to start makes updateHavingCard build card slots again instead of
		// taking its refresh branch.
		_updateHavingCardStep = UpdateHavingCardStep.start;
		StopAllCoroutines();
		StartCoroutine(updateHavingCard(prefabCard));
	}

	/// <summary>
	/// 所持カード情報の更新(Listのステータス,スクロールが初期化されてから)
	/// </summary>
	public void RestUpdateList(UnityEngine.Object prefabCard) {
		// Unlike UpdateList, this keeps the current step, so after a finished build
		// updateHavingCard takes its refresh branch.
		StopAllCoroutines();
		StartCoroutine(updateHavingCard(prefabCard));
	}

	/// <summary>
	/// リストを更新し始める時カードを非表示
	/// </summary>
	public void ResetList() {
		itemBases.ForEach(obj => {
			CardObjBase card = obj as CardObjBase;            
			card.SetCardView(false);

			// Only cards with IndexNo below maxPerLine, the first grid line, keep their base
			// visible; the rest are hidden until they are filled again.
			if(obj.IndexNo < uiGrid.maxPerLine) {
				obj.baseVisible = true;
			} else {
				obj.baseVisible = false;
			}
		});
	}

	/// <summary>
	/// リストの表示モンスターと要素のモンスターを比較して重複したモンスターをボタン無効化にする
	/// </summary>
	public void SetDisableCard(MonsterJoin[] mjs) {
		itemBases.ForEach(item => {
			CardObjBase card = item as CardObjBase;
			if(card != null && card.monsterJoin != null) {
				// Matching is by trn.id, and null entries or entries without trn are skipped; a
				// card whose monster is in mjs gets its button disabled, and all other cards are
				// enabled again.
				MonsterJoin mj = Array.Find(mjs, obj => obj != null && obj.trn != null 
				                            && card.monsterJoin != null && card.monsterJoin.trn != null 
				                            && obj.trn.id == card.monsterJoin.trn.id);
				if(mj != null) {
					card.SetButtonEnable(false);
				} else {
					card.SetButtonEnable(true);
				}
			}
		});
	}

	/// <summary>
	/// リストの全モンスターをボタン有効化
	/// </summary>
	public void SetEnableCardAll() {
		itemBases.ForEach(item => {
			CardObjBase card = item as CardObjBase;
			if(card != null) {
				card.SetButtonEnable(true);
			}
		});
	}

	/// <summary>
	/// 表示するかしないかのフラグの初期化
	/// </summary>
	public void ResetFilterFlag() {
		if(mFilterFlag != null) {
			// Turns every toggle back on; it does not rebuild the list.
			for(int i = 0; i < mFilterFlag.Count; ++i) {
				mFilterFlag[i] = true;
			}
		}
	}
	/// <summary>
	/// 表示するかしないかのフラグのタメ
	/// </summary>
	public void PushFilterFlag() {
		if(mFilterFlag != null) {
			for(int i = 0; i < mFilterFlag.Count; ++i) {
				// Copies the flags into the backup list, for example before a filter dialog
				// changes them.
				mFilterFlag_Back[i] = mFilterFlag[i];
			}
		}
	}
	/// <summary>
	/// 表示するかしないかのフラグの登録
	/// </summary>
	public void PopFilterFlag() {
		if(mFilterFlag != null) {
			for(int i = 0; i < mFilterFlag.Count; ++i) {
				// Restores the flags saved by PushFilterFlag. This does not rebuild the list; a
				// rebuild such as SortAndFilterHavingCardInfo or FilterList applies them.
				mFilterFlag[i] = mFilterFlag_Back[i];
			}
		}
	}

	/// <summary>
	/// カードリストの再構築/フィルターとソートをかける
	/// </summary>
	protected void SortAndFilterHavingCardInfo() {
		// The lambda is called right away, so the query captures FilterFlags as they are now;
		// monsters without trn are dropped before filtering.
		Func<IEnumerable<MonsterJoin>> cb_monsterjoin = () => FilterMonsterJoin(MonsterManager.JoinOfHaving().Where(c => c.trn != null), this.FilterFlags);
		StopAllCoroutines();
		StartCoroutine(SortAndFilterHavingCard(cb_monsterjoin()));
	}

	/// <summary>
	/// スクロール可能エリアを作る
	/// </summary>
	protected void SetScrollArea() {
		if(scrollBar != null) {
			scrollBar.SendMessage("OnStart");
		}

		if(uiPanelArea != null) {
			if(TopLeft != null){
				TopLeft.container = uiPanelArea.gameObject;
			}
			if(BottomRight != null){
				BottomRight.container = uiPanelArea.gameObject;
			}

			// boundsArea is only measured in InitListObject, so that must run before this for the
			// area to be current.
			scrollBarCtrl.ChangeScrollArea(boundsArea, ref uiGridPanel);
		}
	}

	/// <summary>
	/// ソート/フィルターをかけたモンスターリストの情報をビューにセットしていく
	/// </summary>
	public Action<List<ItemObjBase>> mSortAndFilterHavingCard_After;
	/// <summary>
	/// The action stored here is called by SortAndFilterHavingCard with every card slot once it has
	/// filled them.
	/// </summary>
	public void SetmSortAndFilterHavingCardAfterAction(Action<List<ItemObjBase>> aAction)
	{
		mSortAndFilterHavingCard_After = aAction;
	}

	//カードを作る
	private void setCreateCardAddCardBase(UnityEngine.Object prefabCard, IEnumerable<MonsterJoin> mjs, MonsterJoin mj, int lastLine, int request) {
		CardObjBase cardbase;
		// A slot at this index is reused when one exists. Otherwise a new slot is added at that
		// grid position and a card is created in it, so slot count grows to the largest list
		// shown.
		if(itemBases.Count > request) {
			cardbase = itemBases[request] as CardObjBase;
		} else {
			cardbase = AddCardBase(request);
			setCreateCard(prefabCard, cardbase);
		}
		if(cardbase != null) {
			cardbase.monsterJoin = mj;
			CardBaseSetting(ref cardbase);
		}
	}
	private void setCreateCard(UnityEngine.Object prefabCard, CardObjBase cardbase) {
		UICardControll ucc = CreateCard(prefabCard as GameObject, cardbase, this.CardViewMode);
		if(ucc) {
			cardbase.uiCardControll = ucc;
		}
	}

	private void setCardView(UnityEngine.Object prefabCard, IEnumerable<MonsterJoin> mjs, MonsterJoin mj, int lastLine, int request) {
		// Does nothing for an index with no card slot yet.
		if(itemBases.Count <= request) {
			return;
		}
		ItemObjBase itemBase = itemBases.ElementAt(request);
		CardObjBase cardbase = itemBase as CardObjBase;

		cardbase.SetCardView(true);
		cardbase.OnView(cardbase);
		CardBaseSetting(ref cardbase);

		itemBase.baseVisible = true;
	}
	private bool isCardView(int request) {
		// Always true, so the waiting loops in updateHavingCard never yield on it.
		return true;
	}

	/// <summary>
	/// 親画面でリスト作成した後の独自処理
	/// (モンスター合成の呼び出しのために使用)
	/// </summary>
	public void call_LinkMaterialUnitCardInfo(Action<List<ItemObjBase>> act) {
		// A null action is ignored; otherwise it receives the live slot list, not a copy.
		if(act != null) {
			act(this.itemBases);
		}
	}

	/// <summary>
	/// モンスターのフィルタリング条件
	/// </summary>
	/// <param name="mj">モンスター情報</param>
	/// <returns>trueなら表示</returns>
	protected virtual bool CheckFilter(MonsterJoin mj) {
		// Default rule: a monster with no trn record is never shown; subclasses override this to
		// exclude more.
		return (mj.trn != null);
	}

	/// <summary>
	/// ソート/フィルターをかけたモンスターリストの情報をビューに生成する順にセットしていく
	/// </summary>
	private System.Collections.IEnumerator loadHavingCard(UnityEngine.Object prefabCard, bool createList) {
		Debug.LogError("loadHavingCard ...これは古い形式の処理です\n{0}", this);
		yield break;
	}

	/// <summary>
	/// 所持カード情報の更新
	/// </summary>
	private System.Collections.IEnumerator updateHavingCard(UnityEngine.Object prefabCard) {
		if(this._updateHavingCardStep != UpdateHavingCardStep.end) {
			Debug.Log("updateHavingCard . create {0} , {1}", this, _updateHavingCardStep );
			Debug.Log("lastmonsterjoin.Count() ...{0} / {1}", 
			          (itemBases == null)? 0 : itemBases.Count, 
			          (lastmonsterjoin == null)? 0 : (int)lastmonsterjoin.Count() );
			int maxPerLine = GridMaxPerLine;
			if(maxPerLine <= 0)
			{
				maxPerLine = 10;
			}

			currentSortType = NowSortType;
			currentfilterflags = FilterFlags;
			// The cached query is rebuilt only when it is null or empty, or when the filter flags
			// or the sort type differ from those it was built with. Otherwise the existing order
			// is kept and only the slots are refreshed.
			if(lastmonsterjoin == null || lastmonsterjoin.Count() <= 0
			   || getFlagString(FilterFlags) != getFlagString(lastfilterflags)
			   || NowSortType != lastsorttype ) {
				Debug.Log("reset list  ...count:{0}", MonsterManager.JoinOfHaving().Count());
				SetVisibleAll(false);
				InitCameraPosition();

				lastfilterflags = FilterFlags;
				lastsorttype = NowSortType;

				lastmonsterjoin = MonsterManager.JoinOfHaving().Where(c => FilterMonsterJoin(c, this.FilterFlags));
				// Enumerable.OrderBy is stable, so each later sort keeps the earlier order among
				// ties. The final key, NowSortType, therefore comes first, then attribute
				// ascending, level descending, library id ascending and creation date descending.
				// For example, under a Rare sort two equal-rarity monsters are ordered by
				// attribute, then level.
				lastmonsterjoin = SortMonsterJoin(lastmonsterjoin, Define.SortType.CreateDate);
				lastmonsterjoin = SortMonsterJoin(lastmonsterjoin, Define.SortType.LiblaryId);
				lastmonsterjoin = SortMonsterJoin(lastmonsterjoin, Define.SortType.Level);
				lastmonsterjoin = SortMonsterJoin(lastmonsterjoin, Define.SortType.Type);
				lastmonsterjoin = SortMonsterJoin(lastmonsterjoin, NowSortType);
			}
			// Number of items beyond one grid line, never below 0; for example, 23 monsters with
			// maxPerLine 5 give 18.
			int lastLine = lastmonsterjoin.Count() - maxPerLine;
			if(lastLine < 0) { lastLine = 0; }


			if(this._updateHavingCardStep == UpdateHavingCardStep.start) {
				_updateHavingCardStep = UpdateHavingCardStep.step1;
				UpdateHavingCardCreateCount = 0;
			}

			int i = 0;
			// ToArray takes one snapshot so the loop is not affected by the query being evaluated
			// again. Yields spread the work over frames: every mRecalculationInterval items the
			// grid is recalculated first, and every yieldnum items it simply yields; index 0
			// triggers both.
			foreach(MonsterJoin mj in lastmonsterjoin.ToArray()) {
				setCreateCardAddCardBase(prefabCard, lastmonsterjoin, mj, lastLine, i);
				setCardView(prefabCard, lastmonsterjoin, mj, lastLine, i);

				if(i % ListGridControll.mRecalculationInterval == 0) {
					Recalculation();
					yield return true;
				}
				while(!isCardView(i)){
					yield return true;
				}
				if(i % ListGridControll.yieldnum == 0) {
					yield return true;
				}
				i++;
			}
			this._updateHavingCardStep = UpdateHavingCardStep.end;
		} else {
			Debug.Log("updateHavingCard else lastmonsterjoin.Count() ...{0} / {1}", itemBases.Count, lastmonsterjoin.Count());
			// Runs only when there are fewer slots than monsters, and setCardView skips indexes
			// without a slot, so only the existing slots are refreshed.
			if(itemBases.Count < lastmonsterjoin.Count()) {
				MonsterJoin[] mjAry = lastmonsterjoin.ToArray();
				for(int id = 0; id < lastmonsterjoin.Count(); ++id) {
					setCardView(prefabCard, lastmonsterjoin, mjAry[id], lastmonsterjoin.Count() - GridMaxPerLine, id);
					while(!isCardView(id)) {
						yield return true;
					}
					if(id % ListGridControll.mSortRecalculationInterval == 0) {
						yield return true;
					}
				}
			}
		}
		Recalculation();
		yield break;
	}

	/// <summary>
	/// 所持カードリストを、フィルタリング/ソートをかけて再構築する
	/// </summary>
	private System.Collections.IEnumerator SortAndFilterHavingCard(IEnumerable<MonsterJoin> monsterjoins) {
		Debug.LogWarning("SortAndFilterHavingCard {0}", this);
		// まず、全てをTrans化する(全体数はこれで決まる).
		SetVisibleAll(false);
		InitCameraPosition();

		int count = 0;
		int maxPerLine = GridMaxPerLine;
		if(maxPerLine <= 0)
		{
			maxPerLine = 10;
		}

		// Same stable sort chain as in updateHavingCard, so both routes give the same order for
		// the same settings.
		monsterjoins = SortMonsterJoin(monsterjoins, Define.SortType.CreateDate);
		monsterjoins = SortMonsterJoin(monsterjoins, Define.SortType.LiblaryId);
		monsterjoins = SortMonsterJoin(monsterjoins, Define.SortType.Level);
		monsterjoins = SortMonsterJoin(monsterjoins, Define.SortType.Type);		
		monsterjoins = SortMonsterJoin(monsterjoins, NowSortType);
		//前回のリスト情報をキャッシュ
		lastmonsterjoin = monsterjoins;
		lastfilterflags = FilterFlags;
		lastsorttype = NowSortType;
		int lastLine = monsterjoins.Count() - maxPerLine;
		if(lastLine < 0) { lastLine = 0; }

		yield return true;

		// Fills slots in sorted order and stops when the slots run out; monsters beyond the slot
		// count are not shown.
		foreach(MonsterJoin mj in monsterjoins) {
			if(count < itemBases.Count) {
				CardObjBase cardbase = itemBases[count] as CardObjBase;
				cardbase.monsterJoin = mj;
				CardBaseSetting(ref cardbase);				
				cardbase.SetCardView(true);
			}
			else{
				break;
			}

			count++;

			if(count % ListGridControll.mSortRecalculationInterval == 0){
				yield return true;
			}
		}
		Debug.Log(" SortAndFilterHavingCard end");
		// Runs after all slots are assigned, handing them to the action set by
		// SetmSortAndFilterHavingCardAfterAction.
		call_LinkMaterialUnitCardInfo(mSortAndFilterHavingCard_After);

		Recalculation();
		yield break;
	}

	//ソートする時の独自処理
	protected virtual float GetEvolutionMaterialRate(MonsterJoin mj) {
		// Returning 0 for every monster makes a MaterialRate sort keep the order left by the
		// earlier sorts in the chain.
		return 0;
	}

	public virtual void UpdateCardFavorite() {
		// Runs CardBaseSetting again on every slot, which resets the label to the current sort and
		// calls UpdateMark.
		itemBases.ForEach(obj => {
			CardObjBase cardbase = obj as CardObjBase;
			CardBaseSetting(ref cardbase);
		});
	}

	/// <summary>
	///  所持カードの新規フラグを更新
	/// </summary>
	public virtual void UpdateCardNewFlag(int id) {
		itemBases.ForEach(obj => {
			CardObjBase cardbase = obj as CardObjBase;
			// Passes id to every card's UpdateNewMarkWithSameInventry.
			cardbase.uiCardControll.UpdateNewMarkWithSameInventry(id);
		});
	}

	#endregion
}
