/*
 * Lists owned equipment for strengthening in one of two modes set by SetSelectMode. In base mode a
 * tap hands the equipment to MonsterStrengthening; in material mode taps fill numbered marks.
 * Frames are reused on every rebuild, so picks are also kept as joins in selectMarkJoin, and
 * CardBaseSetting and LinkMaterialUnitCardInfo lay the marks back onto whichever frames now show
 * those items. A long press opens a detail whose OK replays the tap through static fields of
 * APEvent_Lobby_MonsterKyouka.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Equipment list of the strengthening screen: picks the base equipment, or up to material_max
/// materials, greying out what cannot be used; the equipment twin of MonsterStrengtheningList.
/// </summary>
public class EquipStrengtheningList : EquipListBase
{
	public enum SelectMode
	{
		None,
		BaseSelect,
		MaterialSelect,
	}

	SelectMode listMode = SelectMode.BaseSelect;
	EquipJoin base_ej;
	MonsterStrengthening strengtheningRoot;
	MonsterStrengtheningMaterialListTopMenu strengtheningMaterialListMenu;
	/// <summary>
	/// selectMark[i] and selectMarkJoin[i] together form slot i + 1; CreateSelectMark sizes both
	/// lists. Until it runs, both are empty and a material tap picks nothing, since zero picks
	/// already fill zero slots.
	/// </summary>
	List<EquipStrengthSelectCard> selectMark = new List<EquipStrengthSelectCard>();
	List<EquipJoin> selectMarkJoin = new List<EquipJoin>();
	List<int> deckUseEquipIds = new List<int>();

	public SelectMode ListMode { get { return listMode; } }

	public void SetView(bool flag)
	{
		SetView2(flag, flag);
	}

	/// <summary>
	/// Passing aReset false keeps the picks when the list is shown again.
	/// </summary>
	public void SetView2(bool flag, bool aReset)
	{
		NGUITools.SetActive(gameObject, flag);
		if (flag) {
			if (aReset) ResetMultiSelect();
			UpdateListMenu();
		}
	}

	public void SetReceiver(MonsterStrengthening root, MonsterStrengtheningMaterialListTopMenu materialMenu)
	{
		strengtheningRoot = root;
		strengtheningMaterialListMenu = materialMenu;
	}

	public void SetSelectMode(SelectMode mode, Object prefabEquip)
	{
		listMode = mode;
		// Refreshed on each mode change, before the rebuild that reads it in CardBaseSetting.
		deckUseEquipIds = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll().Values
			.Where(c => c.equip_deck_data != null).SelectMany(c => c.equip_deck_data).Distinct().ToList();
		UpdateList(prefabEquip);
	}

	/// <summary>
	/// One numbered mark per material slot.
	/// </summary>
	public void CreateSelectMark(Object prefabSelect)
	{
		// A null prefab leaves the current marks in place.
		if (!prefabSelect) return;
		selectMark = new List<EquipStrengthSelectCard>();
		selectMarkJoin = new List<EquipJoin>();
		for (int i = 0; i < MonsterStrengthening.material_max; i++) {
			GameObject obj = Instantiate(prefabSelect) as GameObject;
			SetParent(obj, uiGrid.transform);
			var mark = obj.AddComponent<EquipStrengthSelectCard>();
			mark.SetValue(i + 1);
			mark.SetView(false);
			selectMark.Add(mark);
			selectMarkJoin.Add(null);
		}
	}

	public List<EquipStrengthSelectCard> GetSelectMark()
	{
		return selectMark;
	}

	public void ResetMultiSelect()
	{
		// Clears the frames and joins; the marks themselves stay.
		selectMark.ForEach(c => c.SetEquipFrame(null));
		for (int i = 0; i < selectMarkJoin.Count; i++) selectMarkJoin[i] = null;
	}

	public void SetBaseEquipJoin(EquipJoin ej)
	{
		base_ej = ej;
	}

	/// <summary>
	/// Lays the marks again over the frames that now hold the picked equipment.
	/// </summary>
	public void LinkMaterialUnitCardInfo(List<ItemObjBase> aList)
	{
		for (int i = 0; i < selectMark.Count; i++) {
			if (selectMarkJoin[i] == null || selectMarkJoin[i].trn == null) continue;
			// Matched by trn.id; when the picked equipment is no longer listed, the mark gets no
			// frame but its join is kept.
			var eb = aList.OfType<EquipObjBase>().FirstOrDefault(c => c.equipJoin != null && c.equipJoin.trn != null && c.equipJoin.trn.id == selectMarkJoin[i].trn.id);
			selectMark[i].SetEquipFrame(eb != null ? eb.uiEquipFrame : null);
		}
	}

	void UpdateListMenu()
	{
		if (strengtheningMaterialListMenu != null) strengtheningMaterialListMenu.ReqUpdateListMenu();
	}

	public void OnResetButton()
	{
		ResetMultiSelect();
		UpdateListMenu();
	}

	void OnOkButton()
	{
		// The picked frames in slot order; their new marks are cleared before the root receives
		// them.
		var picked = selectMark.Where(c => c.uiEquipFrame != null && c.uiEquipFrame.equipJoin != null).Select(c => c.uiEquipFrame).ToList();
		picked.ForEach(c => { c.UpdateNewMark(); UpdateCardNewFlag(c.equipJoin.trn.equipId); });
		strengtheningRoot.SelectMaterialEquip(picked.Select(c => c.equipJoin).ToArray());
		strengtheningRoot.SetMaterialEquipCardInfo(picked.ToArray());
	}

	/// <summary>
	/// A picked frame is taken off (the others close up); another goes into the first free slot.
	/// </summary>
	void OnCardClick_MaterialSelect(UIEquipFrame uef)
	{
		var frames = selectMark.Select(c => c.uiEquipFrame).Where(c => c != null).ToList();
		// With slots A, B and C filled, tapping B leaves A and C in slots 1 and 2 and frees slot
		// 3. A new frame tapped while every slot is full is ignored.
		if (!frames.Remove(uef)) {
			if (frames.Count >= selectMark.Count) return;
			frames.Add(uef);
		}
		for (int i = 0; i < selectMark.Count; i++) {
			selectMark[i].SetEquipFrame(i < frames.Count ? frames[i] : null);
			selectMarkJoin[i] = i < frames.Count ? frames[i].equipJoin : null;
		}
		UpdateListMenu();
	}

	bool isSelect(UIEquipFrame uef)
	{
		// True when the frame is selectable, not yet picked, and a slot is free; this decides
		// whether the detail opens with an OK.
		return !uef.CantSelect && selectMark.All(c => c.uiEquipFrame != uef) && selectMark.Any(c => c.uiEquipFrame == null);
	}

	protected override void OnCardClick(UIEquipFrame uef)
	{
		if (strengtheningRoot == null || uef.equipJoin == null || uef.equipJoin.trn == null) return;
		switch (listMode) {
		case SelectMode.BaseSelect:
			// Kept here as well, so material mode later greys out the base.
			base_ej = uef.equipJoin;
			uef.UpdateNewMark();
			UpdateCardNewFlag(uef.equipJoin.trn.equipId);
			strengtheningRoot.SelectBaseEquip(uef.equipJoin);
			break;
		case SelectMode.MaterialSelect:
			OnCardClick_MaterialSelect(uef);
			break;
		}
	}

	/// <summary>
	/// OK of the detail opened by a long press: the same as tapping the kept frame.
	/// </summary>
	void SetSelectEquip(EquipJoin ej)
	{
		switch (APEvent_Lobby_MonsterKyouka.mode) {
		case APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk:
		case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
			OnCardClick(APEvent_Lobby_MonsterKyouka.keepUef);
			break;
		}
	}

	protected override void OnCardLongPress(UIEquipFrame uef)
	{
		if (strengtheningRoot == null || uef.equipJoin == null || uef.equipJoin.trn == null) return;
		// The frame and the mode are stored in static fields, so SetSelectEquip can tap that frame
		// when the detail's OK is pressed.
		APEvent_Lobby_MonsterKyouka.keepUef = uef;
		if (listMode == SelectMode.MaterialSelect) {
			// SelectMaterialOK when the frame could be added now; otherwise SelectMaterial.
			APEvent_Lobby_MonsterKyouka.mode = isSelect(uef) ? APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK : APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial;
		} else {
			// SelectBase when the base frame is greyed out; otherwise SelectBaseOk.
			APEvent_Lobby_MonsterKyouka.mode = uef.CantSelect ? APEvent_Lobby_MonsterKyouka.KDMode.SelectBase : APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk;
		}
		strengtheningRoot.SetEquipDetailOkAction(SetSelectEquip);
		uef.UpdateNewMark();
		UpdateCardNewFlag(uef.equipJoin.trn.equipId);
		strengtheningRoot.SelectEquipDetail(uef.equipJoin, EquipDetail.ViewMode.Kyouka);
	}

	/// <summary>
	/// A base at its top level cannot be picked; as material, neither the base itself, locked
	/// equipment nor equipment in a team.
	/// </summary>
	protected override void CardBaseSetting(ref EquipObjBase equipBase)
	{
		base.CardBaseSetting(ref equipBase);
		EquipJoin ej = equipBase.equipJoin;
		UIEquipFrame uef = equipBase.uiEquipFrame;
		if (uef == null || ej == null || ej.trn == null || ej.mst == null) return;
		bool cant;
		if (listMode == SelectMode.MaterialSelect) {
			// For materials, the base itself, locked equipment and equipment in any deck cannot be
			// picked.
			cant = (base_ej != null && base_ej.trn != null && ej.trn.id == base_ej.trn.id) || ej.trn.locked || deckUseEquipIds.Contains(ej.trn.id);
			// During a rebuild, a picked item gets its mark back on the frame that now shows it.
			int slot = selectMarkJoin.FindIndex(c => c != null && c.trn != null && c.trn.id == ej.trn.id);
			if (slot >= 0) selectMark[slot].SetEquipFrame(uef);
		} else {
			// For the base, e.g. level 10 with equip_level_max 10 is greyed out.
			cant = ej.trn.level >= ej.mst.equip_level_max;
		}
		uef.SetPossibleClick(!cant);
		uef.CantSelect = cant;
	}

	protected override void awakeControll() { base.awakeControll(); }
	protected override void startControll() { base.startControll(); }
	protected override void updateControll() { base.updateControll(); }
	protected override void destroyControll() { base.destroyControll(); }
}
