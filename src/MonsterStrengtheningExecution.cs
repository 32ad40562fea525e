/*
 * Holds the state of one strengthening: a base monster and a list of materials, which UpdateView
 * copies after every change into the base card, the material cards, the count label and the OK
 * button. Materials come from the list's cards, from an array or from the list's auto choice, and
 * ReSelectMaterialUnit pushes them back into the list as marks. OK sends the base and material ids
 * to the strengthening screen. PlayCombineResult later reloads the base, plays the effect for a
 * second and asks the screen for the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Strengthening panel of a monster: the base card, the picked materials, OK to send the
/// strengthening, auto choice of materials, and the effect played on the result.
/// </summary>
public class MonsterStrengtheningExecution : UIControllBase
{
	private MonsterStrengthening strengtheningRoot;
	private MonsterJoin baseUnit;
	private List<MonsterJoin> materials = new List<MonsterJoin>();
	private UICardControll baseCard;
	private List<UICardControll> materialCards = new List<UICardControll>();
	private UILabel Label_num;
	private GameObject btn_ok;
	private GameObject backTarget;
	private string backMethod;
	private UnityEngine.Object prefabEffect;
	private MonsterStrengtheningList materialList;

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
		if (flag) UpdateView();
	}

	public void SetReceiver(MonsterStrengthening root)
	{
		strengtheningRoot = root;
	}

	public void SetBackButtonMethod(GameObject target, string method)
	{
		backTarget = target;
		backMethod = method;
	}

	/// <summary>
	/// Keeps the effect prefab played over the base when a strengthening succeeds.
	/// </summary>
	public void GetAnimator(UnityEngine.Object prefab)
	{
		prefabEffect = prefab;
	}

	public void SetBaseUnitData(MonsterJoin mj)
	{
		baseUnit = mj;
		// A new base drops the materials picked for the previous one.
		materials.Clear();
		UpdateView();
	}

	public void SetMaterialUnitData(MonsterJoin[] mjs)
	{
		// A null array and null entries are dropped, so null or empty input leaves no materials
		// and OK disabled.
		materials = (mjs ?? new MonsterJoin[0]).Where(c => c != null).ToList();
		UpdateView();
	}

	public void SetMaterialUnitCardInfo(UICardControll[] list)
	{
		materials = (list ?? new UICardControll[0]).Where(c => c != null && c.monsterJoin != null).Select(c => c.monsterJoin).ToList();
		UpdateView();
	}

	public List<MonsterJoin> GetMaterialList()
	{
		return materials;
	}

	public void ResetUnitData()
	{
		baseUnit = null;
		materials.Clear();
		UpdateView();
	}

	/// <summary>
	/// Marks the picked materials again in the list (with the list's base set first).
	/// </summary>
	public void ReSelectMaterialUnit(MonsterStrengtheningList list, bool setClick)
	{
		materialList = list;
		if (list == null) return;
		list.SetBaseMonsterJoin(baseUnit);
		// Materials are matched by userInventoryId; those without inventory data are skipped.
		list.ResetMaterialUnitCardInfo(materials.Where(c => c.trn != null).Select(c => c.trn.userInventoryId).ToList(), setClick);
	}

	/// <summary>
	/// Picks the materials that the list offers for auto choice.
	/// </summary>
	void AutoChoiceMaterial()
	{
		// Auto choice needs a base and the list given by an earlier ReSelectMaterialUnit.
		if (materialList == null || baseUnit == null) return;
		materialList.SetBaseMonsterJoin(baseUnit);
		// The list's offer is cut to material_max: with a limit of 5, eight offered materials keep
		// the first five.
		materials = materialList.GetAutoChoiceMaterial().Select(c => c.monsterJoin).Where(c => c != null).Take(MonsterStrengthening.material_max).ToList();
		ReSelectMaterialUnit(materialList, true);
		UpdateView();
	}

	/// <summary>
	/// Shows the strengthened base (read again from the owned monsters), plays the effect, then
	/// asks the screen for the result.
	/// </summary>
	public void PlayCombineResult(CombineInventoryResult result)
	{
		// The base is looked up again among the owned monsters by inventory id so the card shows
		// the updated data; if no match is found, the old base stays.
		var mj = MonsterManager.JoinOfHaving().FirstOrDefault(c => c.trn != null && c.trn.userInventoryId == result.userInventoryId);
		if (mj != null) baseUnit = mj;
		materials.Clear();
		UpdateView();
		StartCoroutine(playEffect());
	}

	IEnumerator playEffect()
	{
		GameObject effect = null;
		if (prefabEffect && baseCard != null) {
			effect = Instantiate(prefabEffect) as GameObject;
			SetParent(effect, baseCard.transform);
		}
		// The effect is destroyed after one second, then GoToResult is sent, even when no effect
		// was made.
		yield return new WaitForSeconds(1.0f);
		if (effect != null) Destroy(effect);
		if (strengtheningRoot != null) strengtheningRoot.SendMessage("GoToResult");
	}

	void UpdateView()
	{
		if (baseCard != null) baseCard.monsterJoin = baseUnit;
		for (int i = 0; i < materialCards.Count; i++) {
			// Slots past the material count are cleared; materials beyond the number of slots are
			// not shown.
			materialCards[i].monsterJoin = i < materials.Count ? materials[i] : null;
		}
		if (Label_num != null) Label_num.text = string.Format("{0}/{1}", materials.Count, MonsterStrengthening.material_max);
		// OK is enabled only with a base and at least one material, which OnOkButton checks again.
		if (btn_ok != null) SetButtonEnable(btn_ok, baseUnit != null && materials.Count > 0);
	}

	void OnOkButton()
	{
		if (strengtheningRoot == null || baseUnit == null || baseUnit.trn == null || materials.Count == 0) return;
		strengtheningRoot.ReqCombineInventory(baseUnit.trn.id, materials.Select(c => c.trn.id).ToArray());
	}

	void OnBackButton()
	{
		if (backTarget && !string.IsNullOrEmpty(backMethod)) backTarget.SendMessage(backMethod);
	}

	void OnBaseClick()
	{
		// Tapping the base card acts as the back button.
		OnBackButton();
	}

	void OnMaterialClick()
	{
		if (strengtheningRoot != null && baseUnit != null) strengtheningRoot.GoToMaterialList_2();
	}

	static UICardControll card(Transform t)
	{
		var ucc = t.GetComponent<UICardControll>();
		return ucc != null ? ucc : t.gameObject.AddComponent<UICardControll>();
	}

	protected override void awakeControll()
	{
		Transform area = transform.Find("chara_status_base");
		if (area != null) {
			// The base card is the first UI_parts_card anywhere under the base area, inactive ones
			// included; every UI_parts_card under the material area becomes a material slot, in
			// hierarchy order.
			var t = area.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c.name == "UI_parts_card");
			if (t != null) {
				baseCard = card(t);
				baseCard.SetButtonMethod(gameObject, "OnBaseClick", null);
			}
		}
		area = transform.Find("chara_status_material");
		if (area != null) {
			foreach (var t in area.GetComponentsInChildren<Transform>(true).Where(c => c.name == "UI_parts_card")) {
				var ucc = card(t);
				ucc.SetButtonMethod(gameObject, "OnMaterialClick", null);
				materialCards.Add(ucc);
			}
		}
		Label_num = getWidget<UILabel>("Label_num");
		var b = getWidgetContainer<UIButton>("btn_ok");
		if (b != null) {
			btn_ok = b.gameObject;
			AddEventTrigger(btn_ok, this, "OnOkButton");
		}
		b = getWidgetContainer<UIButton>("btn_back");
		if (b != null) AddEventTrigger(b.gameObject, this, "OnBackButton");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
