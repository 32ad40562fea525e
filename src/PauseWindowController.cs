/*
 * Drives the pause window's in and out animation and fills its labels with the current quest's
 * counts. Child objects register through Attach, which records each one by type, wires the resume
 * and retire buttons and expands the treasure box into gold, silver and bronze entries. A
 * coroutine started in Awake waits until the registered entries number as many as the enum has
 * names, then plays the out animation and deactivates the window. Showing the window plays a sound
 * and copies quest values into each entry's label.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A class to control animation process of Pause window object.
/// </summary>
public class PauseWindowController : ECC_Animator_Controll
{
    private static PauseWindowController instance;
    
    /// <summary>
    /// Attach parses these names from message text, so renaming a member changes which parameter
    /// strings are accepted.
    /// </summary>
    enum ObjectTypes
    {
        yes = 0,
        no = 1,
        Label_training_point,
        treasure_box,
        treasure_box_gold,
        treasure_box_silver,
        treasure_box_bronze,
        achieve_icon_bronze,
        achieve_icon_silver,
        achieve_icon_gold,
        
    }
    
    [System.Serializable]
    private class objectTypeStatus
    {
        public ObjectTypes type;
        public GameObject gameObject;
    }
    
    [SerializeField]
    private List<objectTypeStatus> objects = new List<objectTypeStatus>();
    
    void Awake()
    {
        instance = this;
        AwakeType = types.OUT;

		StartCoroutine(checkInitialize());
		
		Debug.Log("pause panel window. awake");
    }
    
    
    /// <summary>
    /// Counts entries, not distinct types: attaching yes, no, Label_training_point, treasure_box
    /// (which adds three more entries) and the three achievement icons gives 10, matching the 10
    /// names.
    /// </summary>
    IEnumerator checkInitialize()
    {
    	for(;;)
    	{
    		if(this.objects.Count == System.Enum.GetNames(typeof(ObjectTypes)).Length)
    		{
    			break;
    		}
    		
    		// Polls once per frame; until the count is reached the out animation and deactivation
    		// below never run.
    		yield return true;
    	}
    	
    	setBool(AwakeType, () =>{
             this.gameObject.SetActive(false);
        });

	        
    }
	
	
    void Start ()
    {
        Debug.Log("pause panel window. start");
    }

    public static PauseWindowController getInstance()
    {
        return instance;
    }

    [ContextMenu("set true")]
    void setActiveTrue()
    {
        this.setActive(true);
    }
    [ContextMenu("set false")]
    void setActiveFalse()
    {
        this.setActive(false);
    }

    
    /// <summary>
    /// Both branches pass an empty completion step; the label filling below runs only when showing,
    /// right after the in animation is requested.
    /// </summary>
    public void setActive(bool bl)
    {
        if (bl)
        {
            
            this.setBool(types.IN, () =>
            {
            });
        }
        else
        {
            
            this.setBool(types.OUT, () =>
                {
                });
        }


        if (bl)
        {
            SystemBase<AudioManager2>.Instance.ReqSE(
                AudioClipsetting.CallSE.se_Window.ToString(),
                Singleton<AudioManager_DefineSetting>.GetInstance().assetBundleCmn);

            foreach(var obj in this.objects)
            {
                // Looked up for every entry, including yes, no and treasure_box, which the switch
                // leaves unchanged.
                var label = obj.gameObject.GetComponentInChildren<UILabel>();
                
                switch(obj.type)
                {
                    case ObjectTypes.yes: break; // set in Attach Method
                    case ObjectTypes.no: break; // set in Attach Method
                    case ObjectTypes.Label_training_point:
                        // Values are read when the window opens, so each pause shows the quest
                        // state at that moment.
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.coinCount.Param.ToString();
                        break;
                    
                    case ObjectTypes.treasure_box_gold:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.TreasureBoxList.gold.Param.ToString();
                        break;
                    
                    case ObjectTypes.treasure_box_silver:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.TreasureBoxList.silver.Param.ToString();
                        break;
                    
                    case ObjectTypes.treasure_box_bronze:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.TreasureBoxList.bronze.Param.ToString();
                        break;
                    
                    
                    case ObjectTypes.achieve_icon_gold:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.challenge.label_gold;
                        break;
                    case ObjectTypes.achieve_icon_silver:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.challenge.label_silver;
                        break;
                    case ObjectTypes.achieve_icon_bronze:
                        label.text = LocationEntityBase<Quest>.getInstance().questtelegram.challenge.label_bronze;
                        break;
            
                }
            }
        }
    }

    public void Attach(VALVORIASendMessageTelegram args)
    {
        // Enum.Parse throws on a name not in ObjectTypes, before anything is added.
        var objtype = (ObjectTypes)System.Enum.Parse(typeof(ObjectTypes), args.Parameter);
        
        objects.Add(new objectTypeStatus()
            { 
                type = objtype, 
                gameObject = args.gameObject
            });
        
        switch(objtype)
        {
            case ObjectTypes.yes:
                LPDNGUI.AddEventTrigger(args.gameObject, this, "Event_Select_Button_Yes", "onClick");
                args.gameObject.GetComponentInChildren<UILabel>().text = "再開";
                break;
            case ObjectTypes.no:
                LPDNGUI.AddEventTrigger(args.gameObject, this, "Event_Select_Button_No", "onClick");
                args.gameObject.GetComponentInChildren<UILabel>().text = "リタイア";
                break;
                
            case ObjectTypes.treasure_box:
                // One treasure_box attach becomes four entries: two new children for silver and
                // gold plus the original object renamed bronze, which is also stored as the
                // treasure_box entry.
                var child_silver = FactoryPrefab.Create(args.gameObject, "silver");
                child_silver.GetComponentInChildren<UISprite>().spriteName = "treasure_box_silver";
                objects.Add(new objectTypeStatus()
                    { 
                        type = ObjectTypes.treasure_box_silver, 
                        gameObject = child_silver
                    });
                
                var child_gold = FactoryPrefab.Create(args.gameObject, "gold");
                child_gold.GetComponentInChildren<UISprite>().spriteName = "treasure_box_gold";
                objects.Add(new objectTypeStatus()
                    { 
                        type = ObjectTypes.treasure_box_gold, 
                        gameObject = child_gold
                    });
                
                args.gameObject.name = "bronze";
                var child_bronze = args.gameObject;
                child_bronze.GetComponentInChildren<UISprite>().spriteName = "treasure_box_bronze";
                objects.Add(new objectTypeStatus()
                    { 
                        type = ObjectTypes.treasure_box_bronze, 
                        gameObject = child_bronze
                    });
                    
                // Asks the enclosing grid, if any, to lay out the two added children.
                var grid = args.gameObject.GetComponentInParent<UIGrid>();
                if(grid != null)
                {
                     grid.repositionNow = true;
                }
                break;
                
         }
    }
    
    void Event_Select_Button_No()
    {
        Debug.Log("select no");
        // Leaves the quest scene through the main menu's event component.
        LocationEntityBase<QuestMainMenu>.getInstance().GetComponentInChildren<APEvent_QuestMainMenu>().Event_Scene_Exit();
    }
    void Event_Select_Button_Yes()
    {
        Debug.Log("select yes");
        // Routed through the same static handler as the pause button.
        APEvent_QuestMainMenu.StaticEvent_Button_Pause();
    }
}
