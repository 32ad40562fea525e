/*
 * Keeps the base equipment and the list of materials for one strengthening, and mirrors them into
 * frames that awakeControll finds under chara_status_base and chara_status_material. Every setter
 * replaces this state and then calls UpdateView, which fills the frames, writes the count label
 * and enables OK only when there is a base and at least one material. OK passes the ids to
 * MonsterStrengthening.ReqCombineEquipment. When the answer comes back, PlayCombineResult takes
 * the base again from the owned list, clears the materials and plays the effect over the base
 * frame for one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Strengthening panel of an equipment: the base frame, the picked materials, OK to send the
/// strengthening, auto choice, and the effect played on the result; the twin of
/// MonsterStrengtheningExecution.
/// </summary>
public class EquipStrengtheningExecution : UIControllBase
{
	private MonsterStrengthening strengtheningRoot;
	private EquipJoin baseEquip;
	/// <summary>
	/// Kept in pick order; slot i of materialFrames shows materials[i], and entries past the frame
	/// count are still counted and sent.
	/// </summary>
	private List<EquipJoin> materials = new List<EquipJoin>();
	private UIEquipFrame baseFrame;
	private List<UIEquipFrame> materialFrames = new List<UIEquipFrame>();
	private UILabel Label_num;
	private GameObject btn_ok;
	private GameObject backTarget;
	private string backMethod;
	private UnityEngine.Object prefabEffect;
	private EquipStrengtheningList materialList;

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

	public void GetAnimator(UnityEngine.Object prefab)
	{
		prefabEffect = prefab;
	}

	public void SetBaseEquipData(EquipJoin ej)
	{
		baseEquip = ej;
		materials.Clear();
		UpdateView();
	}

	public void SetMaterialEquipData(EquipJoin[] ejs)
	{
		// A null array becomes empty and null entries are dropped.
		materials = (ejs ?? new EquipJoin[0]).Where(c => c != null).ToList();
		UpdateView();
	}

	public void SetMaterialEquipCardInfo(UIEquipFrame[] list)
	{
		materials = (list ?? new UIEquipFrame[0]).Where(c => c != null && c.equipJoin != null).Select(c => c.equipJoin).ToList();
		UpdateView();
	}

	public void ResetEquipData()
	{
		baseEquip = null;
		materials.Clear();
		UpdateView();
	}

	/// <summary>
	/// Gives the list its base; the list keeps its picked materials and marks them as it fills.
	/// </summary>
	public void ReSelectMaterialEquip(EquipStrengtheningList list)
	{
		materialList = list;
		if (list == null) return;
		list.SetBaseEquipJoin(baseEquip);
	}

	/// <summary>
	/// Picks unlocked level-1 equipment, not in a team and not the base, lowest rarity first.
	/// </summary>
	void AutoChoiceMaterial()
	{
		// The base's user row is needed, because its id is what keeps the base out of its own
		// materials.
		if (baseEquip == null || baseEquip.trn == null) return;
		// Every equipment id used in any deck; materials are compared with it by trn.id.
		var deck = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll().Values
			.Where(c => c.equip_deck_data != null).SelectMany(c => c.equip_deck_data).ToList();
		materials = EquipManager.JoinOfHaving()
			.Where(c => c.trn != null && c.mst != null && c.trn.id != baseEquip.trn.id && !c.trn.locked && c.trn.level <= 1 && !deck.Contains(c.trn.id))
			.OrderBy(c => c.mst.equip_rare).Take(MonsterStrengthening.material_max).ToList();
		UpdateView();
	}

	public void PlayCombineResult(CombineEquipmentResult result)
	{
		// When no owned row has the result's userEquipmentId, the previous base stays.
		var ej = EquipManager.JoinOfHaving().FirstOrDefault(c => c.trn != null && c.trn.userEquipmentId == result.userEquipmentId);
		if (ej != null) baseEquip = ej;
		materials.Clear();
		UpdateView();
		StartCoroutine(playEffect());
	}

	IEnumerator playEffect()
	{
		GameObject effect = null;
		// With no prefab or no base frame, nothing is shown, but the wait still runs.
		if (prefabEffect && baseFrame != null) {
			effect = Instantiate(prefabEffect) as GameObject;
			SetParent(effect, baseFrame.transform);
		}
		yield return new WaitForSeconds(1.0f);
		if (effect != null) Destroy(effect);
	}

	void UpdateView()
	{
		if (baseFrame != null) baseFrame.equipJoin = baseEquip;
		for (int i = 0; i < materialFrames.Count; i++) {
			// Frames past the material count are cleared with null.
			materialFrames[i].equipJoin = i < materials.Count ? materials[i] : null;
		}
		if (Label_num != null) Label_num.text = string.Format("{0}/{1}", materials.Count, MonsterStrengthening.material_max);
		if (btn_ok != null) SetButtonEnable(btn_ok, baseEquip != null && materials.Count > 0);
	}

	void OnOkButton()
	{
		if (strengtheningRoot == null || baseEquip == null || baseEquip.trn == null || materials.Count == 0) return;
		// Sends the trn.id of the base and of each material, in pick order.
		strengtheningRoot.ReqCombineEquipment(baseEquip.trn.id, materials.Select(c => c.trn.id).ToArray());
	}

	void OnBackButton()
	{
		if (backTarget && !string.IsNullOrEmpty(backMethod)) backTarget.SendMessage(backMethod);
	}

	void OnBaseClick()
	{
		OnBackButton();
	}

	void OnMaterialClick()
	{
		// Goes to the material list only once a base is chosen.
		if (strengtheningRoot != null && baseEquip != null) strengtheningRoot.SendMessage("GoToMaterialEquipList_2");
	}

	static UIEquipFrame frame(Transform t)
	{
		var uef = t.GetComponent<UIEquipFrame>();
		// Reuses the frame component on the object, or adds one.
		return uef != null ? uef : t.gameObject.AddComponent<UIEquipFrame>();
	}

	protected override void awakeControll()
	{
		Transform area = transform.Find("chara_status_base");
		if (area != null) {
			// The search includes inactive children; the first object named UI_parts_accessory
			// becomes the base frame.
			var t = area.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c.name == "UI_parts_accessory");
			if (t != null) {
				baseFrame = frame(t);
				baseFrame.SetButtonMethod(gameObject, "OnBaseClick", null);
			}
		}
		area = transform.Find("chara_status_material");
		if (area != null) {
			// Each match becomes a material slot, in hierarchy order.
			foreach (var t in area.GetComponentsInChildren<Transform>(true).Where(c => c.name == "UI_parts_accessory")) {
				var uef = frame(t);
				uef.SetButtonMethod(gameObject, "OnMaterialClick", null);
				materialFrames.Add(uef);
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
