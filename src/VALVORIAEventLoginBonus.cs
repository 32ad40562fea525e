/*
 * Builds the event login bonus board once the prefab is loaded: a coroutine on the background
 * frame waits until the monster manager exists and reports its UI parts attached, then, after the
 * root panel refresh, fills the grid from the event's bonus sheet. A template cell is cloned per
 * run of equal stamps; the current and next stamps get their prizes and go to the login bonus
 * controller, earlier stamps turn on a marker child, and the term label shows the end date.
 */
using UnityEngine;
using System.Collections;
using System;

public class VALVORIAEventLoginBonus :  VALVORIADefault{
	
	public VALVORIAEventLoginBonus(){
		
	}
	
	/// <summary>
	/// Child paths looked up under the new prefab: the sheet window, its template cell, the goal
	/// mark inside each cell and the term label.
	/// </summary>
	private static readonly string gold = "window_gold";
	private static readonly string item = "grid/item01";
	private static readonly string goal = "goal";
	private static readonly string label_term = "Label_term";
	
	public override void PostAction ()
	{
		base.PostAction ();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (PostStart (this.newpref));		
	}
	
	private IEnumerator PostStart (GameObject newpref)
	{
		Debug.Log ("VALVORIAEventLoginBonus.start");
		while (true) {
			if (LocationEntityBase<MonsterManager>.getInstance () != null) {
				if (MonsterManager.CheckAttachUIParts ()) {
					break;
				}
			}
			yield return true;
		}
		Debug.Log ("VALVORIAEventLoginBonus.end");
		this.callGetLoginBonus (newpref);
	}
	
	/// <summary>
	/// Turns a cloned cell into a prize icon: right-aligns its label, removes its own sprite,
	/// raises the stamp sprite depth, builds the thumbnail and frame, sets the prize name and
	/// disables its buttons. A null cell is ignored.
	/// </summary>
	private void setItemIcon (GameObject aObj, StampData aStamp)
	{
		if (aObj == null) {
			return;
		}
		UILabel label = aObj.GetComponentInChildren<UILabel> ();
		label.alignment = NGUIText.Alignment.Right;
		
		UnityEngine.Object.Destroy (aObj.GetComponent<UISprite> ());
		Transform stamp = aObj.transform.FindChild ("stamp");
		if (stamp) {
			var s = stamp.gameObject.GetComponent<UISprite> ();
			if (s != null) {
				s.depth = 55;
			}
		}
		
		aStamp.FactoryThumbnailAndFrame (aObj);
		label.text = aStamp.getLoginBonusPrizeName ();
		
		UIButton[] ui_list = aObj.GetComponentsInChildren<UIButton> ();
		if (ui_list != null) {
			foreach (var ui in ui_list) {
				ui.enabled = false;
			}
		}


		// The alternating display is forced visible and then removed, so the cell stops switching.
		ECC_DisplayAlternately disply_subject = aObj.GetComponentInChildren<ECC_DisplayAlternately> ();
		if (disply_subject != null) {
			disply_subject.UpdateVisible (true);
			UnityEngine.Object.Destroy (disply_subject);
		}
		
	}
	
	private void callGetLoginBonus (GameObject obj)
	{
		// Runs only after the root panel refresh; returns early when the event component or its
		// sheet is missing.
		System.Action repositionAction = () => {
			if (LocationEntityBase<EventLoginBonus>.getInstance () == null) {
				return;
			}
			EventLoginBonusSheet sheet = LocationEntityBase<EventLoginBonus>.getInstance ().GetSheet ();
			if (sheet == null) {
				return;
			}  
			Transform selectSheet = obj.transform.FindChild (gold);
			GameObject item_obj = selectSheet.FindChild (item).gameObject;
			GameObject term_label = selectSheet.FindChild (label_term).gameObject;
			
			// 更新の終了期間を表示
			string format = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "LoginBonusController.LabelFormat");
			string time_format = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "LoginBonusController.TimeFormat");
			// With an end date, the label shows it from GetJstTime in the localized formats;
			// without one it keeps its prefab text.
			if (sheet.endDate != null) {
				term_label.GetComponentInChildren<UILabel> ().text = 
					string.Format (format, sheet.endDate.GetJstTime ().ToString (time_format));
			}
			
			int stamp = sheet.stamp;
			int stamp_length = sheet.bonus_prize_list.Length;
			int now_stamp = sheet.now_stamp_number;
			int next_stamp = sheet.next_stamp_number;
			// SKIP holds the last stamp seen, so consecutive entries with the same stamp share one
			// cell: stamps 1,1,2 give cells bonus_1 and bonus_2. A stamp repeated later, not next
			// to its run, gets another cell.
			int SKIP = -1;
			
			for (int index = 0; index < stamp_length; index++) {
				if (SKIP == sheet.bonus_prize_list [index].stamp) {
					continue;
				}
				SKIP = sheet.bonus_prize_list [index].stamp;
				// An invalid first prize of a run is rewritten in the sheet itself to gold with
				// item id 1 before display.
				if (!sheet.bonus_prize_list [index].isValid ()) {
					Debug.Log (" error ------> [temp {0}] category {1} : id {2} "
						, SKIP
						, sheet.bonus_prize_list [index].category
						, sheet.bonus_prize_list [index].itemId);
					sheet.bonus_prize_list [index].category = MasterDataTable.CommonRewardType.GOLD;
					sheet.bonus_prize_list [index].itemId = 1;
				}
				GameObject obj_item = FactoryPrefab.Create(item_obj, "bonus_" + SKIP.ToString());
				setItemIcon (obj_item, sheet.bonus_prize_list [index]);
				// The current stamp wins if it equals the next one; SetBonusData collects every
				// prize with that stamp from this index on.
				if (SKIP == now_stamp) {
					SetBonusData (sheet.bonus_prize_list, obj_item, now_stamp, index);
					SystemBase<LoginBonusController>.Instance.SetNowObject (obj_item);
				} else if (SKIP == next_stamp) {
					SetBonusData (sheet.bonus_prize_list, obj_item, next_stamp, index);
					SystemBase<LoginBonusController>.Instance.SetNextObject (obj_item);
				} else if (SKIP < now_stamp) {
					obj_item.transform.GetChild (0).gameObject.SetActive (true);
				}
				// Cell colliders are disabled along with the buttons above.
				obj_item.GetComponentInChildren<Collider> ().enabled = false;
				
				Transform goal_mark = obj_item.transform.FindChild (goal);
				if (goal_mark != null) {
					// The goal mark shows only on a cell whose first prize is the list's last
					// entry: with stamps 1,2,3 the bonus_3 cell shows it.
					goal_mark.gameObject.SetActive (index.Equals(stamp_length - 1));
				}
			}
			SystemBase<LoginBonusController>.Instance.SetSheetName (sheet.bonusName);
			// The template is hidden after cloning so only the generated cells remain, then the
			// grid repositions them.
			item_obj.SetActive (false);
			// 反映
			parent_transform.GetComponentInChildren<UIGrid> ().Reposition ();
		};
		
		LPDNGUI.refreshUIPanelStatic (LoadUri.getRootTransform (this.parent_transform).gameObject, () => {
			repositionAction ();
		});
	}
	
	/// <summary>
	/// Adds a BonusData with every prize from count on whose stamp matches, so later repeats of the
	/// stamp are included too.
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
