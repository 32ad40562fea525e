/*
 * Builds and runs a single-choice sort dialog. CreateButton makes one button per text under a
 * scroll grid and wires each one to OnSortButton. OpenDialog stores the receiver and starts a
 * two-frame close lock on the BackGroundFrame instance. It then activates the dialog and switches
 * on the chosen toggle. OnSortButton sends the index of the first toggle that is on to the
 * receiver by method name, then closes. Grid layout uses the same frame-by-frame wait as the
 * filter dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//===========================================================================
/// <summary>
/// DialogControll.
/// </summary>
//===========================================================================
public class SortDialogControll : IMultiDialog {
    //=======================================================================
    /// <summary>
    /// UI.
    /// </summary>
    //=======================================================================
    private UIPanel uiPanel;
    private UIButton closeBtn;

    private GameObject scrollObj;
	private UIPanel uiScrollPanel;
	private UIGrid uiScrollGrid;

    private Animator animator;
    
    private bool gridRepositionFinish = false;

    //=======================================================================
    /// <summary>
    /// 初期化に使う配列情報.
    /// </summary>
    //=======================================================================
    private List<string> sortButtonNames;
    private List<GameObject> sortButtons;
    private GameObject receiverObject;
    private string receiverMethodName = "ListSort";
    /// <summary>
    /// While true, OnSortButton and CloseDialog return at once, so changes made while the dialog is
    /// opening cannot close it.
    /// </summary>
    bool closeLock = false;
    /// <summary>
    /// Kept so a new OpenDialog can stop the previous lock coroutine.
    /// </summary>
    Coroutine lastcngToCloseWait;

    private void SetToggle(int activeToggle)
    {
        // アクティブに変更
        foreach (UIToggle ut in sortButtons[activeToggle].GetComponentsInChildren<UIToggle>()) 
        {
            ut.value = true;
        }
    }

    private void OnSortButton()
    {
        if (closeLock)
        {
            return;
        }
        // Stays -1 when no toggle is on. In that case nothing is sent, but the dialog still
        // closes.
        int selIdx = -1;
        for (int i = 0; i < sortButtons.Count; ++i)
        {
            GameObject go = sortButtons[i];
            UIToggle ut = go.GetComponent<UIToggle>();
            if (ut != null && ut.value)
            {
                selIdx = i;
                break;
            }
        }
        if (selIdx > -1 && receiverObject != null)
        {
            receiverObject.SendMessage(receiverMethodName, selIdx);
        }
        CloseDialog();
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
		uiScrollGrid.sorted = true;
		gridRepositionFinish = false;
		uiScrollGrid.onReposition = OnRepositionGrid;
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

    protected void CreateButton(Object prefabButton, string[] buttonTexts)
    {
        if (buttonTexts == null)
        {
            return;
        }
        for (int i = 0; i < buttonTexts.Length; ++i)
        {
            GameObject buttonObj = Instantiate(prefabButton) as GameObject;
            SetParent(buttonObj, uiScrollGrid.gameObject);
            // Two-digit padding, for example index 7 gives sortbutton07, so the sorted grid keeps
            // creation order for indices 0 to 99.
            string sortButtonName = string.Format("sortbutton{0:00}", i);
            buttonObj.name = sortButtonName;

            foreach (UILabel label in buttonObj.GetComponentsInChildren<UILabel>(true))
            {
                label.text = buttonTexts[i];
            }
            UIToggle toggle = buttonObj.GetComponent<UIToggle>();
            if (toggle != null)
            {
                // A button with a toggle reports through onChange; a button without one gets an
                // event trigger that calls the same handler.
                toggle.onChange.Add(new EventDelegate(this, "OnSortButton"));
            }
            else
            {
                LPDNGUI.AddEventTrigger(buttonObj, this, "OnSortButton");
            }
            
            sortButtonNames.Add(sortButtonName);
            sortButtons.Add(buttonObj);
        }
        refreshUIPanelStatic();
    }

    protected override void awakeControll()
    {
        animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.enabled = false;
        }
        sortButtonNames = new List<string>();
        sortButtons = new List<GameObject>();
        uiPanel = GetComponent<UIPanel>();
        uiPanel.depth = 100;
        
        closeBtn = getWidgetContainer<UIButton>("Button");
        if (closeBtn != null)
        {
            AddEventTrigger(closeBtn.gameObject, this, "CloseDialog");
        }
        UISprite fadeWidget = getWidget<UISprite>("fade");
        if (fadeWidget != null)
        {
        }

        Transform trans = findObject<Transform>("SortScroll");
		if((bool)trans)
		{
			scrollObj = trans.gameObject;
			uiScrollPanel = scrollObj.GetComponentInChildren<UIPanel>();
			uiScrollGrid = scrollObj.GetComponentInChildren<UIGrid>();
			// Placed one depth above the dialog panel, so NGUI draws the list on top.
			uiScrollPanel.depth = 101;
        }
    }

    protected override void startControll()
    {
        GameObject titleObj = this.gameObject.transform.FindChild("popup_window/Label_title").gameObject;
        if (titleObj != null)
        {
            titleObj.GetComponent<UILabel>().text = "並べ替え";
        }
    }

    protected override void updateControll()
    {
    }

    /// <summary>
    /// The loop yields while count-- &gt; 0: with count 2 it yields twice, then stops, so the lock
    /// lasts two frames.
    /// </summary>
    IEnumerator cngToCloseWait()
    {
        int count = 2;
        closeLock = true;
        while ((count--) > 0) yield return true;
        closeLock = false;
        // Cleared so the next OpenDialog does not try to stop a coroutine that has already
        // finished.
        lastcngToCloseWait = null;
    }

    public void OpenDialog(GameObject receiver, int activeToggle, string methodName = null)
    {
        if (lastcngToCloseWait != null)
        {
			// Stops the previous lock so it cannot finish and clear closeLock while the new one
			// should still hold. Unity stops coroutines on an object when that object is
			// deactivated, and running the lock on the BackGroundFrame instance keeps it
			// independent of this dialog.
			BackGroundFrame.getInstance().StopCoroutine(lastcngToCloseWait);
        }
		lastcngToCloseWait = BackGroundFrame.getInstance().StartCoroutine(cngToCloseWait());

        receiverObject = receiver;
        if (!string.IsNullOrEmpty(methodName))
        {
            receiverMethodName = methodName;
        }
        // Sets panel opacity to full on every open.
        uiPanel.alpha = 1f;
        NGUITools.SetActive(this.gameObject, true);
        SetToggle(activeToggle);
    }

    //===========================================================================
    /// <summary>
    /// ダイアログを閉じる 
    /// </summary>
    //===========================================================================
    public void CloseDialog()
    {
        // A close that arrives during the two-frame lock is dropped, not postponed.
        if (closeLock)
        {
            return;
        }
        NGUITools.SetActive(this.gameObject, false);
    }
}
