/*
 * Builds the login bonus board once the prefab is loaded: a coroutine on the background frame
 * waits until the monster manager exists and reports its UI parts attached, then, after the root
 * panel refresh, fills the grid from the login bonus sheet. A template cell is cloned per run of
 * equal stamps; the current and next stamps get their prizes and go to the login bonus controller,
 * and earlier stamps turn on a marker child.
 */
using UnityEngine;
using System.Collections;
using System;

public class VALVORIALoginBonus :  VALVORIADefault{
	
	public VALVORIALoginBonus(){
		
	}
	
	/// <summary>
	/// Child paths looked up under the new prefab: the sheet window and the template cell in its
	/// grid.
	/// </summary>
	private static readonly string gold = "window_gold";
	private static readonly string item = "grid/item01";
	
	public override void PostAction ()
	{
		base.PostAction ();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (PostStart (this.newpref));		
	}
	
	private IEnumerator PostStart (GameObject newpref)
	{
		Debug.Log("VALVORIALoginBonus.start");
		while (true) {
			if (LocationEntityBase<MonsterManager>.getInstance () != null) {
				if (MonsterManager.CheckAttachUIParts ()){
					break;
				}
			}
			yield return true;
		}
		Debug.Log("VALVORIALoginBonus.end");
		this.callGetLoginBonus (newpref);
	}
	
	/// <summary>
	/// Turns a cloned cell into a prize icon: right-aligns its label, removes its own sprite,
	/// raises the stamp sprite depth, builds thumbnail and frame, sets the prize name, disables
	/// buttons and fixes the alternating display as visible. A null cell is ignored.
	/// </summary>
	private void setItemIcon (GameObject aObj, StampData aStamp)
	{
		if (aObj == null) {
			return;
		}
		UILabel label = aObj.GetComponentInChildren<UILabel>();
		label.alignment = NGUIText.Alignment.Right;
		
		UnityEngine.Object.Destroy (aObj.GetComponent<UISprite>());
		
		Transform stamp = aObj.transform.FindChild("stamp");
		if (stamp) {
			var s = stamp.gameObject.GetComponent<UISprite>();
			if (s != null) {
				s.depth = 55;
			}
		}
		
		aStamp.FactoryThumbnailAndFrame(aObj); 
		label.text = aStamp.getLoginBonusPrizeName();
		
		UIButton[] ui_list = aObj.GetComponentsInChildren<UIButton>();
		if (ui_list != null) {
			foreach (var ui in ui_list) {
				ui.enabled = false;
			}
		}
		
		ECC_DisplayAlternately disply_subject = aObj.GetComponentInChildren<ECC_DisplayAlternately> ();
		if (disply_subject != null) {
			disply_subject.UpdateVisible (true);
			UnityEngine.Object.Destroy (disply_subject);
		}
		
	}

	private void callGetLoginBonus (GameObject obj)
	{
		// Runs only after the root panel refresh; returns early when the login bonus component or
		// its sheet is missing.
		System.Action repositionAction = () => {
			if (LocationEntityBase<LoginBonus>.getInstance()==null){
				return;
			}
			LoginBonusSheet sheet = LocationEntityBase<LoginBonus>.getInstance().GetSheet();
			if(sheet==null){
				return;
			}  
			Transform selectSheet = obj.transform.FindChild(gold);
			GameObject item_obj = selectSheet.FindChild(item).gameObject;

			int stamp = sheet.stamp;
			int stamp_length = sheet.bonus_prize_list.Length;
			int now_stamp = sheet.now_stamp_number;
			int next_stamp = sheet.next_stamp_number;
			// SKIP holds the last stamp seen; consecutive entries with equal stamps share one
			// cell, so stamps 1,1,2 give bonus_1 and bonus_2.
			int SKIP = -1;

			for (int index=0; index < stamp_length; index ++) {
				if (SKIP == sheet.bonus_prize_list[index].stamp){
					continue;
				}
				SKIP = sheet.bonus_prize_list[index].stamp;
				// An invalid first prize of a run is rewritten in the sheet itself to gold with
				// item id 1 before display.
				if (! sheet.bonus_prize_list [index].isValid ()) {
					Debug.Log (" error ------> [temp {0}] category {1} : id {2} "
						, SKIP
						, sheet.bonus_prize_list[index].category
						, sheet.bonus_prize_list[index].itemId);
					sheet.bonus_prize_list [index].category = MasterDataTable.CommonRewardType.GOLD;
					sheet.bonus_prize_list [index].itemId = 1;
				}
				GameObject obj_item = FactoryPrefab.Create(item_obj, "bonus_" + SKIP.ToString());
				setItemIcon (obj_item, sheet.bonus_prize_list[index]);
				// The current stamp wins if it equals the next one; each gets its prizes collected
				// from this index on.
				if (SKIP == now_stamp){
					SetBonusData(sheet.bonus_prize_list, obj_item, now_stamp, index);
					SystemBase<LoginBonusController>.Instance.SetNowObject(obj_item);
				} else if (SKIP == next_stamp){
					SetBonusData(sheet.bonus_prize_list, obj_item, next_stamp, index);
					SystemBase<LoginBonusController>.Instance.SetNextObject(obj_item);
				} else if (SKIP < now_stamp){
					obj_item.transform.GetChild(0).gameObject.SetActive(true);
				}
				obj_item.GetComponentInChildren<Collider>().enabled = false;
			}
			SystemBase<LoginBonusController>.Instance.SetSheetName(sheet.bonusName);
			// The template is hidden after cloning so only generated cells remain before the grid
			// repositions them.
			item_obj.SetActive(false);
			// 反映
			parent_transform.GetComponentInChildren<UIGrid>().Reposition();
		};		

		LPDNGUI.refreshUIPanelStatic (LoadUri.getRootTransform (this.parent_transform).gameObject, () => {
			repositionAction ();
		});
	}
	
	/// <summary>
	/// Adds a BonusData with every prize from count on whose stamp matches, including later repeats
	/// of the stamp.
	/// </summary>
	private void SetBonusData(StampData[] stamp_data, GameObject obj, int stamp_number, int count=0)
	{
		BonusData data = obj.AddComponent<BonusData>();
		for (int i = count; i < stamp_data.Length; i++) {
			if (stamp_data[i].stamp == stamp_number) {
				data.Add (stamp_data[i]);
			}
		}
	}
}
