/*
 * Builds and runs a multi-select filter dialog. A derived class calls CreateButton to make one
 * toggle per key and label under a scroll grid, then waits over several frames for the grid to lay
 * the toggles out. OpenDialog stores a receiver and applies a bool array to the toggles. OnOk
 * first turns back on any group whose toggles are all off, then sends the toggle states as a bool
 * array to the receiver by method name. SetToggle and OnOk both walk filterToggleinfos.Values, so
 * array positions follow that one enumeration order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//===========================================================================
/// <summary>
/// DialogControll.
/// </summary>
//===========================================================================
public class FilterDialogControll : IMultiDialog {
    //=======================================================================
    /// <summary>
    /// UI.
    /// </summary>
    //=======================================================================
    private UIPanel uiPanel;
    private UIButton allSelectBtn;
    private UIButton allCancelBtn;
    private UIButton okBtn;
    private UIButton closeBtn;

    private GameObject scrollObj;
	private UIPanel uiScrollPanel;
	private UIGrid uiScrollGrid;

    private Animator animator;

    /// <summary>
    /// Set by the grid's onReposition callback; RepositionCoroutine polls it to learn when layout
    /// has finished.
    /// </summary>
    private bool gridRepositionFinish = false;

    //=======================================================================
    /// <summary>
    /// 初期化に使う配列情報.
    /// </summary>
    //=======================================================================
    private List<string> filterToggleNames;
    private List<UIToggle> filterToggles;
    /// <summary>
    /// Maps each key passed to CreateButton to its toggle. ChangeUnitToggle and ChangeEquipToggle
    /// look toggles up here by enum name, so those keys must be present.
    /// </summary>
    private Dictionary<string, UIToggle> filterToggleinfos;
    private GameObject receiverObject;
    /// <summary>
    /// Default receiver method; OpenDialog replaces it only when given a non-empty name, and the
    /// new name then stays for later opens.
    /// </summary>
    private string receiverMethodName = "ListFilter";

    private void SetToggle(bool[] flags)
    {
        // Flags are applied only when the array has at least one entry per toggle; extra entries
        // are ignored, and a shorter array leaves every toggle unchanged.
        if (filterToggleinfos.Count <= flags.Length)
        {
            int cnt = 0;
            foreach (UIToggle toggle in filterToggleinfos.Values)
            {
                toggle.value = flags[cnt];
                cnt++;
            }
        }
    }

    private void OnAllSelect()
    {
        foreach (UIToggle toggle in filterToggleinfos.Values)
        {
            toggle.value = true;
        }
    }
    private void OnAllCancel()
    {
        foreach (UIToggle toggle in filterToggleinfos.Values)
        {
            toggle.value = false;
        }
    }
    private void OnOk()
    {
        List<bool> flags = new List<bool>();
        // Runs before the values are read, so the receiver never gets a group with every option
        // off.
        ChangeToggle();
        foreach (UIToggle toggle in filterToggleinfos.Values)
        {
            flags.Add(toggle.value);
        }
        // The array has one entry per toggle, in the same order that SetToggle reads it back.
        receiverObject.SendMessage(receiverMethodName, flags.ToArray());
        
        CloseDialog();
    }

    /// <summary>
    /// Virtual, so a derived dialog can apply different group rules, such as ChangeEquipToggle, in
    /// place of the unit rules.
    /// </summary>
    protected virtual void ChangeToggle()
    {
        ChangeUnitToggle();
    }
    /// <summary>
    /// Treats each group as meaning no restriction when nothing in it is chosen. For example, if
    /// all five attack-type toggles are off, all five are turned on; if even one is on, the group
    /// is left alone. A key missing from the map makes the indexer throw KeyNotFoundException.
    /// </summary>
    protected void ChangeUnitToggle()
    {
        if ( filterToggleinfos[Define.FilterFlag.AttackTypeA.ToString()].value == false &&
             filterToggleinfos[Define.FilterFlag.AttackTypeB.ToString()].value == false &&
             filterToggleinfos[Define.FilterFlag.AttackTypeC.ToString()].value == false &&
             filterToggleinfos[Define.FilterFlag.AttackTypeD.ToString()].value == false &&
             filterToggleinfos[Define.FilterFlag.AttackTypeE.ToString()].value == false )
        {
            filterToggleinfos[Define.FilterFlag.AttackTypeA.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.AttackTypeB.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.AttackTypeC.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.AttackTypeD.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.AttackTypeE.ToString()].value = true;
        }
        if (filterToggleinfos[Define.FilterFlag.NUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterFlag.RUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterFlag.SRUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterFlag.HRUnit.ToString()].value == false)
        {
            filterToggleinfos[Define.FilterFlag.NUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.RUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.SRUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.HRUnit.ToString()].value = true;
        }
        if (filterToggleinfos[Define.FilterFlag.CharaUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterFlag.StrengthUnit.ToString()].value == false)
        {
            filterToggleinfos[Define.FilterFlag.CharaUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterFlag.StrengthUnit.ToString()].value = true;
        }
    }
    /// <summary>
    /// Applies the same all-off-means-all-on rule to the equipment-effect group and to the three
    /// unit toggles keyed by FilterEquipFlag.
    /// </summary>
    protected void ChangeEquipToggle()
    {
        if (filterToggleinfos[Define.FilterEquipFlag.EquipEffectA.ToString()].value == false &&
             filterToggleinfos[Define.FilterEquipFlag.EquipEffectB.ToString()].value == false &&
             filterToggleinfos[Define.FilterEquipFlag.EquipEffectC.ToString()].value == false)
        {
            filterToggleinfos[Define.FilterEquipFlag.EquipEffectA.ToString()].value = true;
            filterToggleinfos[Define.FilterEquipFlag.EquipEffectB.ToString()].value = true;
            filterToggleinfos[Define.FilterEquipFlag.EquipEffectC.ToString()].value = true;
        }
        if (filterToggleinfos[Define.FilterEquipFlag.NUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterEquipFlag.RUnit.ToString()].value == false &&
            filterToggleinfos[Define.FilterEquipFlag.HRUnit.ToString()].value == false)
        {
            filterToggleinfos[Define.FilterEquipFlag.NUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterEquipFlag.RUnit.ToString()].value = true;
            filterToggleinfos[Define.FilterEquipFlag.HRUnit.ToString()].value = true;
        }
    }

    //==============================================================================
    /// <summary>
    /// changeVisible.
    /// </summary>
    //==============================================================================
    private void UIPanelStatic(bool value)
	{
		
	}
	
	private void UIReposition()
	{
		// NGUI's sorted grid orders children by name, so the zero-padded names from CreateButton
		// keep creation order.
		uiScrollGrid.sorted = true;
		// Cleared before the request so a true value left over from an earlier layout cannot end
		// the wait early.
		gridRepositionFinish = false;
		uiScrollGrid.onReposition = OnRepositionGrid;
		// NGUI performs the layout on the grid's next update and then invokes onReposition.
		uiScrollGrid.repositionNow = true;
	}
	
	/// <summary>
	/// リポジション終了時の呼び出し.
	/// </summary>
	private void OnRepositionGrid()
	{
		gridRepositionFinish = true;
	}
	private void refreshUIPanelStatic()
	{
		StartCoroutine(RepositionCoroutine());
    }
	
	private IEnumerator RepositionCoroutine()
	{
		// 描画を一瞬アンチアーティファクトが出るので見えなくしちゃう
		UIPanelStatic(false);
		// Each yield waits one frame, giving the grid an update between steps.
		yield return 0;
		
		// 再配置
		UIReposition();
		yield return 0;
		
		// 終了待ち
		while(gridRepositionFinish == false)
		{
			yield return 0;
		}
		yield return 0;
		
		// 描画再開
		UIPanelStatic(true);
	}

    /// <summary>
    /// Each text makes one prefab instance under the scroll grid, and toggleKeys[i] becomes its
    /// dictionary key, so toggleKeys needs at least as many entries as toggleTexts. A repeated key
    /// makes Dictionary.Add throw ArgumentException.
    /// </summary>
    protected void CreateButton(Object prefabButton, string[] toggleTexts, string[] toggleKeys)
    {
        if (toggleTexts == null)
        {
            return;
        }
        // A map whose size differs from the new label count is replaced by an empty one before the
        // toggles are added.
        if ( filterToggleinfos.Count != toggleTexts.Length )
        {
            filterToggleinfos = new Dictionary<string, UIToggle>();
        }
        for (int i = 0; i < toggleTexts.Length; ++i)
        {
            GameObject buttonObj = Instantiate(prefabButton) as GameObject;
            SetParent(buttonObj, uiScrollGrid.gameObject);
            // The format pads to two digits, so index 3 gives filtertoggle03; name sorting keeps
            // creation order for indices 0 to 99.
            string sortButtonName = string.Format("filtertoggle{0:00}", i);
            buttonObj.name = sortButtonName;

            // Passing true includes inactive children, so hidden labels also get the text.
            foreach (UILabel label in buttonObj.GetComponentsInChildren<UILabel>(true))
            {
                label.text = toggleTexts[i];
            }
            filterToggleNames.Add(sortButtonName);
            filterToggles.Add(buttonObj.GetComponentInChildren<UIToggle>());
            filterToggleinfos.Add(toggleKeys[i], buttonObj.GetComponentInChildren<UIToggle>());
        }
        // Starts the frame-by-frame layout only after every toggle is in the grid.
        refreshUIPanelStatic();
    }

    protected override void awakeControll()
    {
        animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.enabled = false;
        }
        // Creates the collections here so that CreateButton, SetToggle and the button handlers can
        // use them later.
        filterToggleNames = new List<string>();
        filterToggles = new List<UIToggle>();
        filterToggleinfos = new Dictionary<string, UIToggle>();
        uiPanel = GetComponent<UIPanel>();
        // The scroll panel gets depth 101 below, one above this panel, so NGUI draws the list over
        // the dialog body.
        uiPanel.depth = 100;
        
        closeBtn = getWidgetContainer<UIButton>("Button");
        if (closeBtn != null)
        {
            // Handlers are given by name, so these strings must match the method names in this
            // class.
            AddEventTrigger(closeBtn.gameObject, this, "CloseDialog");
        }
        UISprite fadeWidget = getWidget<UISprite>("fade");
        if (fadeWidget != null)
        {
        }
        allSelectBtn = getWidgetContainer<UIButton>("all_select_btn");
        if (allSelectBtn != null)
        {
            AddEventTrigger(allSelectBtn.gameObject, this, "OnAllSelect");
        }
        allCancelBtn = getWidgetContainer<UIButton>("cancel_btn");
        if (allCancelBtn != null)
        {
            AddEventTrigger(allCancelBtn.gameObject, this, "OnAllCancel");
        }
        okBtn = getWidgetContainer<UIButton>("ok_btn");
        if (okBtn != null)
        {
            AddEventTrigger(okBtn.gameObject, this, "OnOk");
        }
        
        // If FilterScroll is not found, uiScrollGrid stays null, and CreateButton would then throw
        // when it parents the buttons.
        Transform trans = findObject<Transform>("FilterScroll");
		if((bool)trans)
		{
			scrollObj = trans.gameObject;
			uiScrollPanel = scrollObj.GetComponentInChildren<UIPanel>();
			uiScrollGrid = scrollObj.GetComponentInChildren<UIGrid>();
			uiScrollPanel.depth = 101;
        }
    }

    protected override void startControll()
    {
        GameObject titleObj = gameObject.transform.FindChild("popup_window/Label_title").gameObject;
        if (titleObj != null)
        {
            titleObj.GetComponent<UILabel>().text = "絞り込み";
        }
    }

    protected override void updateControll()
    {
    }

    public void OpenDialog(GameObject receiver, bool[] flags, string methodName = null)
    {
        receiverObject = receiver;
        if (!string.IsNullOrEmpty(methodName))
        {
            receiverMethodName = methodName;
        }
        // The dialog is activated before the flags are applied, so the toggles are set on an
        // active object.
        NGUITools.SetActive(this.gameObject, true);
        SetToggle(flags);
    }

    //===========================================================================
    /// <summary>
    /// ダイアログを閉じる 
    /// </summary>
    //===========================================================================
    public void CloseDialog()
    {
        // Only deactivates the dialog; toggles, receiver and method name are kept for the next
        // OpenDialog.
        NGUITools.SetActive(this.gameObject, false);
    }
}
