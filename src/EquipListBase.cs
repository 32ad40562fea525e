/*
 * Builds a grid of equipment frames from joined master and user rows. SortedEquipJoins filters and
 * orders the rows, and buildList walks them, reusing existing frames by index and creating new
 * ones through AddEquipBase only when a prefab is known. Filter state lives in mFilterFlag, one
 * bool per GetFilterValues entry, while the chosen sort lives in the saved other-settings:
 * SortList writes it and NowSortType reads it back. Subclasses narrow the list by overriding
 * GetSortValues, GetFilterValues, CheckFilter and SortedEquipJoins, and receive taps through
 * OnCardClick and OnCardLongPress, which frames call by name. Every rebuild stops this component's
 * coroutines first, so two buildList runs never fill the grid at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of the equipment lists: the owned equipment, filtered and sorted as the player chose, one
/// frame per equipment in the grid; the equipment twin of TrnMonsterListBase.
/// </summary>
public class EquipListBase : ListGridControll
{
	/// <summary>
	/// The sorts offered by default, in button order; SortList maps button index i to entry i of
	/// GetSortValues.
	/// </summary>
	protected Define.EquipSortType[] DefaltSortValues = new Define.EquipSortType[] {
		Define.EquipSortType.EquipType,
		Define.EquipSortType.Rare,
		Define.EquipSortType.Level,
		Define.EquipSortType.CreateDate,
		Define.EquipSortType.Lock,
		Define.EquipSortType.Price,
	};

	/// <summary>
	/// Every filter flag of the enum in declaration order; position i here is position i in
	/// mFilterFlag and in the array FilterList receives.
	/// </summary>
	protected Define.FilterEquipFlag[] DefaltFilterValues = (Define.FilterEquipFlag[])Enum.GetValues(typeof(Define.FilterEquipFlag));

	/// <summary>
	/// Only equipment of this effect type is listed; 0 lists every type.
	/// </summary>
	public int mSortEquipType = 0;

	/// <summary>
	/// Called after a rebuild has filled the frames, with the whole frame list, hidden frames
	/// included.
	/// </summary>
	public Action<List<ItemObjBase>> mSortAndFilterHavingCard_After;

	protected UIButton remove_btn = null;
	/// <summary>
	/// True means that category is shown; awakeControll sizes it to GetFilterValues with every
	/// entry true.
	/// </summary>
	private List<bool> mFilterFlag = new List<bool>();
	/// <summary>
	/// Camera position taken at awake and put back whenever the filters change.
	/// </summary>
	private Vector3 mDefaultCameraPos;
	/// <summary>
	/// Last non-null prefab given to buildList; rebuilds started with null reuse it to create any
	/// missing frames.
	/// </summary>
	private UnityEngine.Object prefabLast;

	/// <summary>
	/// Looks up each key; a missing key or a null table leaves the key itself as the label, e.g.
	/// key "Rare" with no entry shows "Rare".
	/// </summary>
	static string[] texts(IEnumerable<string> keys, Dictionary<string, string> table)
	{
		return keys.Select(c => (table != null && table.ContainsKey(c)) ? table[c] : c).ToArray();
	}

	public string[] SortButtonText { get { return texts(GetSortValues().Select(c => c.ToString()), MstDefinesGetter.GetCommon().sort_button); } }
	public string[] FilterToggleText { get { return texts(FilterToggleKey, MstDefinesGetter.GetCommon().filter_button); } }
	public string[] FilterToggleKey { get { return GetFilterValues().Select(c => c.ToString()).ToArray(); } }

	/// <summary>
	/// ToArray makes a new array, so callers cannot change the list's flags through it.
	/// </summary>
	public bool[] FilterFlags { get { return mFilterFlag.ToArray(); } }

	/// <summary>
	/// The saved equipment sort; one this list does not offer falls back to the first.
	/// </summary>
	public Define.EquipSortType NowSortType
	{
		get {
			var os = LocationDefault<BackGroundFrame>.getSaveInstance().Read<Savedata_OtherSettings>();
			// The saved int is cast without a range check; with no saved settings the enum value 0
			// is used. A type this list does not offer, e.g. Level in a list offering only
			// LiblaryId, EquipType and Rare, gives way to the first offered sort.
			var type = (os == null) ? (Define.EquipSortType)0 : (Define.EquipSortType)os.equip_sort_type;
			return GetSortValues().Contains(type) ? type : GetSortValues()[0];
		}
	}

	protected virtual Define.EquipSortType[] GetSortValues() { return DefaltSortValues; }
	protected virtual Define.FilterEquipFlag[] GetFilterValues() { return DefaltFilterValues; }

	protected override void awakeControll()
	{
		base.awakeControll();
		remove_btn = getWidgetContainer<UIButton>("remove_btn");
		if (remove_btn != null) {
			AddEventTrigger(remove_btn.gameObject, this, "OnRemoveClick", "onClick");
			NGUITools.SetActive(remove_btn.gameObject, false);
		}
		// Must run before FilterList or FilterEquipJoin, which index these flags by the position
		// of a value in GetFilterValues.
		mFilterFlag = GetFilterValues().Select(c => true).ToList();
		var cam = transform.Find("DragRoot/DragCamera");
		if (cam != null) {
			mDefaultCameraPos = cam.localPosition;
		}
	}

	protected override void startControll()
	{
		base.startControll();
		gridGobj = gameObject;
	}

	protected override void updateControll() { base.updateControll(); }
	protected override void destroyControll() { base.destroyControll(); }

	protected virtual void OnRemoveClick() { }
	protected virtual void OnCardClick(UIEquipFrame uef) { }
	protected virtual void OnCardLongPress(UIEquipFrame uef) { }

	protected virtual bool CheckFilter(EquipJoin ej)
	{
		// Both rows are needed, so lists of rows with no user record override this. With
		// mSortEquipType 0 every effect type passes; otherwise the master needs an equip_effect of
		// exactly that type.
		if (ej.trn == null || ej.mst == null) return false;
		return mSortEquipType == 0 || (ej.mst.equip_effect != null && ej.mst.equip_effect.eq_effect_type == mSortEquipType);
	}

	protected bool FilterEquipJoin(EquipJoin ej, bool[] flags)
	{
		if (!CheckFilter(ej)) return false;
		var values = GetFilterValues().ToList();
		// A flag this list does not offer never excludes; an offered one is read at its index in
		// the flags snapshot.
		Func<Define.FilterEquipFlag, bool> flag = f => !values.Contains(f) || flags[values.IndexOf(f)];
		// The tens digit of the rarity picks the band, e.g. equip_rare 23 gives 2, checked against
		// the RUnit toggle. Rarities outside 10 to 49 skip the rarity check.
		switch (ej.mst.equip_rare / 10) {
		case 1: if (!flag(Define.FilterEquipFlag.NUnit)) return false; break;
		case 2: if (!flag(Define.FilterEquipFlag.RUnit)) return false; break;
		case 3: if (!flag(Define.FilterEquipFlag.HRUnit)) return false; break;
		case 4: if (!flag(Define.FilterEquipFlag.SRUnit)) return false; break;
		}
		int effect = ej.mst.equip_effect != null ? ej.mst.equip_effect.eq_effect_type : 0;
		// Effect types 1 to 6 map onto consecutive flags from EquipEffectA, e.g. type 3 reads
		// EquipEffectA + 2; any other type, or no effect, passes.
		if (1 <= effect && effect <= 6) {
			return flag(Define.FilterEquipFlag.EquipEffectA + (effect - 1));
		}
		return true;
	}

	protected static IEnumerable<EquipJoin> SortEquipJoin(IEnumerable<EquipJoin> ejs, Define.EquipSortType type)
	{
		switch (type) {
		// An unknown type falls back to EquipType. Level, CreateDate, Lock and Price read trn, so
		// they need user rows.
		default:
		case Define.EquipSortType.EquipType: return ejs.OrderBy(c => c.mst.equip_effect != null ? c.mst.equip_effect.eq_effect_type : 0);
		case Define.EquipSortType.Rare: return ejs.OrderByDescending(c => c.mst.equip_rare);
		case Define.EquipSortType.Level: return ejs.OrderByDescending(c => c.trn.level);
		case Define.EquipSortType.CreateDate: return ejs.OrderByDescending(c => c.trn.createDate != null ? c.trn.createDate.datetime : DateTime.MinValue);
		case Define.EquipSortType.Lock: return ejs.OrderByDescending(c => c.trn.locked);
		// Ranks by the sell value CalcSellTP returns for the equipment's level and rarity.
		case Define.EquipSortType.Price: return ejs.OrderByDescending(c => UtilityGame.CalcSellTP(c.trn.level, c.mst.equip_rare));
		case Define.EquipSortType.LiblaryId: return ejs.OrderBy(c => c.mst.equip_library_id);
		}
	}

	/// <summary>
	/// Owned equipment passing the filters, in the chosen order (ties by rarity, then newest).
	/// </summary>
	protected virtual List<EquipJoin> SortedEquipJoins()
	{
		// Snapshot taken once, so the deferred Where reads one consistent set of flags.
		var flags = FilterFlags;
		IEnumerable<EquipJoin> ejs = EquipManager.JoinOfHaving().Where(c => FilterEquipJoin(c, flags));
		// LINQ OrderBy is a stable sort, so sorting by date, then rarity, then the chosen key
		// leaves the earlier keys as tie-breakers; reversing these lines would change which key
		// wins.
		ejs = SortEquipJoin(ejs, Define.EquipSortType.CreateDate);
		ejs = SortEquipJoin(ejs, Define.EquipSortType.Rare);
		ejs = SortEquipJoin(ejs, NowSortType);
		return ejs.ToList();
	}

	protected virtual void CardBaseSetting(ref EquipObjBase equipBase)
	{
		UIEquipFrame uef = equipBase.uiEquipFrame;
		if (uef != null) {
			// Frames label price while the list is sorted by price, and level otherwise.
			uef.LabelParam = (NowSortType == Define.EquipSortType.Price) ? UIEquipFrame.LabelParamEnum.Price : UIEquipFrame.LabelParamEnum.Level;
			uef.UpdateMark();
		}
	}

	protected virtual void SortList(int index)
	{
		var save = LocationDefault<BackGroundFrame>.getSaveInstance();
		// Creates settings when none are saved yet, so the choice is always stored.
		var os = save.Read<Savedata_OtherSettings>() ?? new Savedata_OtherSettings();
		os.equip_sort_type = (int)GetSortValues()[index];
		save.Store(os);
		StopAllCoroutines();
		// A null prefab makes buildList reuse prefabLast.
		StartCoroutine(buildList(null));
	}

	protected virtual void FilterList(bool[] flags)
	{
		// A flags array shorter than mFilterFlag is ignored and no rebuild happens; entries past
		// mFilterFlag's length are dropped. The camera is reset in both cases.
		if (mFilterFlag.Count <= flags.Length) {
			for (int i = 0; i < mFilterFlag.Count; ++i) {
				mFilterFlag[i] = flags[i];
			}
			StopAllCoroutines();
			StartCoroutine(buildList(null));
		}
		var cam = transform.Find("DragRoot/DragCamera");
		if (cam != null) {
			cam.localPosition = mDefaultCameraPos;
		}
	}

	/// <summary>
	/// Only clears the flags; nothing is rebuilt until a later build call.
	/// </summary>
	public void ResetFilterFlag()
	{
		for (int i = 0; i < mFilterFlag.Count; ++i) {
			mFilterFlag[i] = true;
		}
	}

	public void SetmSortAndFilterHavingCardAfterAction(Action<List<ItemObjBase>> aAction)
	{
		mSortAndFilterHavingCard_After = aAction;
	}

	public void CreateList(UnityEngine.Object prefabEquip, bool createList = true)
	{
		InitGridObject();
		// The cell size is measured once from a throwaway instance of the prefab, and only while
		// ItemFrameSize is still zero.
		if (prefabEquip && ItemFrameSize == Vector3.zero) {
			GameObject go = UnityEngine.Object.Instantiate(prefabEquip) as GameObject;
			if (go) {
				ItemFrameSize = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform).size;
				UnityEngine.Object.Destroy(go);
			}
		}
		// Passing createList false only prepares the grid and the size.
		if (uiGrid && createList) {
			StopAllCoroutines();
			StartCoroutine(buildList(prefabEquip));
		}
	}

	public void UpdateList(UnityEngine.Object prefabEquip)
	{
		StopAllCoroutines();
		StartCoroutine(buildList(prefabEquip));
	}

	public void RestUpdateList(UnityEngine.Object prefabEquip)
	{
		UpdateList(prefabEquip);
	}

	EquipObjBase AddEquipBase(int indexNo, UnityEngine.Object prefabEquip)
	{
		EquipObjBase eb = AddItemBase<EquipObjBase>(indexNo);
		// With no item base or no prefab, the base is returned without a frame.
		if (eb == null || !prefabEquip) {
			return eb;
		}
		int line = indexNo + ((remove_btn != null && NGUITools.GetActive(remove_btn.gameObject)) ? 1 : 0);
		int x = 0;
		if (uiGrid.maxPerLine > 0) {
			x = line / uiGrid.maxPerLine;
			line = line % uiGrid.maxPerLine;
		}
		float z = eb.transform.localPosition.z;
		eb.transform.localPosition = (uiGrid.arrangement == UIGrid.Arrangement.Horizontal) ? new Vector3(uiGrid.cellWidth * line, -uiGrid.cellHeight * x, z) : new Vector3(uiGrid.cellWidth * x, -uiGrid.cellHeight * line, z);

		GameObject go = FactoryPrefab.Create(prefabEquip as GameObject, eb.transform, prefabEquip.name, true);
		NGUITools.SetLayer(go, uiGrid.gameObject.layer);
		UIEquipFrame uef = go.AddComponent<UIEquipFrame>();
		// Taps reach OnCardClick and OnCardLongPress on this object by name, so subclass overrides
		// receive them.
		uef.SetButtonMethod(gameObject, "OnCardClick", "OnCardLongPress");
		eb.uiEquipFrame = uef;
		return eb;
	}

	/// <summary>
	/// Fills the frames in order (new frames only when a prefab is given), hides the rest, then
	/// runs the after-action.
	/// </summary>
	IEnumerator buildList(UnityEngine.Object prefabEquip)
	{
		if (prefabEquip) prefabLast = prefabEquip; else prefabEquip = prefabLast;
		// Every frame hidden first (SetVisibleAll is the cards' own); the filled ones are shown again below.
		if (itemBases != null) {
			itemBases.ForEach(obj => {
				obj.baseVisible = false;
				EquipObjBase hide = obj as EquipObjBase;
				if (hide != null) hide.SetCardView(false);
			});
		}
		InitCameraPosition();
		var ejs = SortedEquipJoins();
		for (int i = 0; i < ejs.Count; i++) {
			// Existing frames are reused by index and new ones are added past the end; a null base
			// stops the loop, leaving the remaining rows unshown.
			EquipObjBase eb = (i < itemBases.Count) ? itemBases[i] as EquipObjBase : AddEquipBase(i, prefabEquip);
			if (eb == null) {
				break;
			}
			eb.equipJoin = ejs[i];
			eb.SetCardView(true);
			eb.OnView(eb);
			CardBaseSetting(ref eb);
			eb.baseVisible = true;
			// At i = 0 and every mRecalculationInterval rows after it, the grid is laid out and
			// the coroutine yields a frame, spreading a long list over several frames.
			if (i % ListGridControll.mRecalculationInterval == 0) {
				Recalculation();
				yield return true;
			}
		}
		// The after-action sees the filled frames before the final layout.
		if (mSortAndFilterHavingCard_After != null) {
			mSortAndFilterHavingCard_After(itemBases);
		}
		Recalculation();
	}

	public virtual void UpdateCardFavorite()
	{
		// Reapplies CardBaseSetting to every frame, hidden ones included.
		itemBases.ForEach(obj => {
			EquipObjBase eb = obj as EquipObjBase;
			if (eb != null) CardBaseSetting(ref eb);
		});
	}

	/// <summary>
	/// Drops the new mark of every frame of this equipment (by equip id).
	/// </summary>
	public virtual void UpdateCardNewFlag(int equipId)
	{
		itemBases.ForEach(obj => {
			EquipObjBase eb = obj as EquipObjBase;
			if (eb != null && eb.uiEquipFrame != null) eb.uiEquipFrame.UpdateNewMarkWithSameEquip(equipId);
		});
	}
}
