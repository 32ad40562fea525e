/*
 * One row of a present box list. It shows a present's icon, name, count, source text and receive
 * time. It also tracks whether the row is selected. Selected rows and filter results live in
 * static dictionaries keyed by GameObject name, shared by every row, so several rows with the same
 * name share one entry. The release button sends the row's data to the scene's PresentBox for
 * receipt. SetPresetnBoxData replaces the icon and fills the labels from the first present in the
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PresentListItem : UIControllBase
{
	#region protected member

	protected GameObject btn_release;
	
	protected GameObject btn_select;
	
	protected UILabel Label_num;

	protected UILabel Label_present_name; 

	protected UILabel Label_receiving;

	protected UILabel Label_acquisition;

	protected UICardControll uiCardControll;
	#endregion protected member

	#region private member
	private PresentBoxData _presentBoxData;
	/// <summary>
	/// Holds one entry per selected row name; it persists across instances until
	/// ReleaseSelectPrezentBox clears it.
	/// </summary>
	private static Dictionary<string,PresentBoxData> selectPresentBoxData = new Dictionary<string, PresentBoxData>();

	/// <summary>
	/// Dictionary.Add throws on a name already present, so ReleaseFilterPrezentBox must clear it
	/// before rows are added again.
	/// </summary>
	private static Dictionary<string,PresentBoxData> filterPresentBoxData = new Dictionary<string, PresentBoxData>();
	#endregion private member

	#region function
	/// <summary>
	/// Receipt works only once SetPresetnBoxData has given this row data.
	/// </summary>
	void OnReceiptPresent()
	{
		PresentBox presentBox = Transform.FindObjectOfType<PresentBox>();

		if(_presentBoxData != null)
		{
			presentBox.ReceiptPresent(_presentBoxData);	
		}
	}

	void OnSelectPresent()
	{
		// Selection state is the active flag of the icon's "selected" child. Each click toggles it
		// and adds or removes this row's name to match.
		GameObject selectImage = transform.FindChild("icon/selected").gameObject;
		if(selectImage.activeSelf)
		{
			selectImage.SetActive(false);
			if(selectPresentBoxData.ContainsKey(name))
				selectPresentBoxData.Remove(name);
		}
		else
		{
			selectImage.SetActive(true);
			if(!selectPresentBoxData.ContainsKey(name))
				selectPresentBoxData.Add(name,_presentBoxData);
		}
	}

	public static Dictionary<string,PresentBoxData> GetSelectPrezentBox()
	{
		return selectPresentBoxData;
	}
	public static void ReleaseSelectPrezentBox()
    {
		selectPresentBoxData.Clear();
	}
    /// <summary>
    /// Unlike OnSelectPresent, this only deselects; an unselected row is left as is.
    /// </summary>
    public void ReleaseSelected() 
    {
        GameObject selectImage = transform.FindChild("icon/selected").gameObject;
        if (selectImage.activeSelf)
        {
            selectImage.SetActive(false);
            if (selectPresentBoxData.ContainsKey(name))
                selectPresentBoxData.Remove(name);
        }
    }


	public static void AddFilterPrezentBox(string name,PresentBoxData data)
	{
		filterPresentBoxData.Add(name,data);
	}

	public static Dictionary<string,PresentBoxData> GetFilterPrezentBox()
	{
		return filterPresentBoxData;
	}

	public static void ReleaseFilterPrezentBox()
	{
		filterPresentBoxData.Clear();
	}

	/// <summary>
	/// Returns true for any non-null data, even when no "icon" child exists. The created icon's
	/// collider is removed so presses fall through to the row's own buttons.
	/// </summary>
	public bool CreateIcon(PresentBoxData aPData)
	{
		if(aPData != null)
		{
			Transform transform = this.findObject<Transform>("icon");

			if(transform != null)
			{
				aPData.FactoryThumbnailAndFrame(transform.gameObject);
				Collider CreatedCard  = transform.GetComponentInChildren<Collider>();
				UnityEngine.Object.Destroy(CreatedCard);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes every descendant of "icon" whose name contains "UI". The icon transform itself is
	/// kept unless its own name matches.
	/// </summary>
	public bool DeleteIcon()
	{
		Transform transform = this.findObject<Transform>("icon");

		if(transform != null)
		{
			Transform[] child = transform.GetComponentsInChildren<Transform>();

			foreach (Transform t in child)
			{
				if(t.name.Contains("UI"))
				{
					UnityEngine.Object.Destroy(t.gameObject);
				}
			}
			return true;
		}
		return false;
	}


	/// <summary>
	/// The old icon is removed before the new one is built. The labels follow the first present's
	/// category, and only that present is shown.
	/// </summary>
	public void SetPresetnBoxData(PresentBoxData presentdata)
	{
		this._presentBoxData = presentdata;

		DeleteIcon();

		CreateIcon(presentdata);

		if(this._presentBoxData.present != null && 0 < _presentBoxData.present.Length)
		{
			// Monsters and equipment take names from their master tables by item id. Other
			// categories use the item master and hide the card display when one is set. Count
			// shows as "x5" for monsters, equipment, items and evolution material, and as plain
			// "5" for points, money and spirit.
			switch((PrizeData.prize_type)this._presentBoxData.present[0].category)
			{
			case PrizeData.prize_type.CATEGORY_INVENTORY :
				                                        
				int monsterIndex = (int)this._presentBoxData.present[0].itemId;
				MstMonster mstMonster = 
					ISettingGetter<LitJson.JsonData, MstMonster>.table(monsterIndex.ToString());
	
				Label_present_name.text = mstMonster.name;
				Label_num.text = string.Format("x{0}",this._presentBoxData.present[0].count);
				break;
			case PrizeData.prize_type.CATEGORY_EQUIPMENT :
				MstEquip mstEquip = 
					ISettingGetter<LitJson.JsonData, MstEquip>.table(this._presentBoxData.present[0].itemId.ToString());

				Label_present_name.text = mstEquip.equip_name;
				Label_num.text = string.Format("x{0}",_presentBoxData.present[0].count);
				break;
            case PrizeData.prize_type.CATEGORY_ITEM :
                Label_present_name.text = string.Format("{0}",presentdata.getMstItem<MstItem>().name);
				Label_num.text = string.Format("x{0}",_presentBoxData.present[0].count);

				if(uiCardControll != null)
				{
					NGUITools.SetActive(uiCardControll.gameObject,false);
				}

                break;
            case PrizeData.prize_type.CATEGORY_EVOLUTION_MATERIAL :
                Label_present_name.text = string.Format("{0}",presentdata.getMstItem<MstItem>().name);
                Label_num.text = string.Format("x{0}", _presentBoxData.present[0].count);
    
                if (uiCardControll != null)
                {
                    NGUITools.SetActive(uiCardControll.gameObject, false);
                }
                break;
            case PrizeData.prize_type.CATEGORY_PAIDPOINT:
            case PrizeData.prize_type.CATEGORY_FREEPOINT:
                Label_present_name.text = string.Format("{0}", presentdata.getMstItem<MstItem>().name);
                Label_num.text = string.Format("{0}", _presentBoxData.present[0].count);
                
                if (uiCardControll != null)
                {
                    NGUITools.SetActive(uiCardControll.gameObject, false);
                }
                break;
			case PrizeData.prize_type.CATEGORY_MONEY:
                Label_present_name.text = string.Format("{0}", presentdata.getMstItem<MstItem>().name);
                Label_num.text = string.Format("{0}", _presentBoxData.present[0].count);
                
                if (uiCardControll != null)
                {
                    NGUITools.SetActive(uiCardControll.gameObject, false);
                }
                break;
			case PrizeData.prize_type.CATEGORY_FRIENDPOINT:
                Label_present_name.text = string.Format("{0}", presentdata.getMstItem<MstItem>().name);
                Label_num.text = string.Format("{0}", _presentBoxData.present[0].count);
                
                if (uiCardControll != null)
                {
                    NGUITools.SetActive(uiCardControll.gameObject, false);
                }
                break;
			case PrizeData.prize_type.CATEGORY_SPIRIT:
                Label_present_name.text = string.Format("{0}", presentdata.getMstItem<MstItem>().name);
                Label_num.text = string.Format("{0}", _presentBoxData.present[0].count);
                
                if (uiCardControll != null)
                {
                    NGUITools.SetActive(uiCardControll.gameObject, false);
                }
                break;
            }
		}
		
		Label_acquisition.text = _presentBoxData.param;
		
		// The receive date is converted by GetJstTime and shown as month, day and 24-hour time.
		Label_receiving.text = _presentBoxData.receiveDate.GetJstTime().ToString("M月d日 HH:mm");
	}
		
	#endregion function

	#region override
	protected override void awakeControll ()
	{
		// The select button is the UIButton container named like this GameObject itself; the
		// receipt button is named "btn_release".
		Transform selected_btn = 
			this.getWidgetContainerTransform<UIButton>(this.name);
		if(selected_btn)
		{
			btn_select = selected_btn.gameObject;
			AddEventTrigger(btn_select,this,"OnSelectPresent","onClick");
		} 

		selected_btn = 
			this.getWidgetContainerTransform<UIButton>("btn_release");
		if(selected_btn)
		{
			btn_release = selected_btn.gameObject; 
			AddEventTrigger(btn_release,this,"OnReceiptPresent","onClick");
		} 
		
		Label_num = this.getWidget<UILabel>("num");	
		
		Label_present_name= this.getWidget<UILabel>("present_name");

		Label_receiving = this.getWidget<UILabel>("receiving");

		Label_acquisition= this.getWidget<UILabel>("acquisition");


		// The "term" label is always hidden for present rows.
		GameObject aTermObject = getWidget<UILabel>("term").gameObject;
		if(aTermObject != null)
		{
			aTermObject.SetActive(false);
		}


	}
	protected override void startControll ()
	{
		
	}
	protected override void updateControll ()
	{
		
	}
	protected override void destroyControll ()
	{
		
	}
	#endregion override

} 
