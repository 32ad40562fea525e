/*
 * Drives the library screen's top bar. awakeControll wires the back, home, sort, filter and change
 * buttons, registers this menu with the parent MonsterLibrary, and fills the title and count
 * labels for either the monster or the equipment list. Back sends a named message to a target set
 * by SetBackButtonMethod, sort and filter call the delegates from SetSortAndFilterDialogMethod,
 * and change asks the library root to switch lists. Until those setters run, back, sort and filter
 * do nothing.
 */
using UnityEngine;
using System;

public class MonsterLibraryListTopMenu : UIControllBase
{
    #region Fields

    private UIButton sortBtn;
    // ソートボタン
    private UIButton filterBtn;
    // フィルターボタン

    private UIButton backBtn;
    // Backボタン
    private UIButton homeBtn;
    // Homeボタン
    private GameObject btn_change;
    private UILabel Label_btn_change;
    private Transform _transform;

    //モンスター数ラベル
    private UILabel Label_num;

    //タイトル
    private UILabel title_name;

    private GameObject backbuttonTarget;
    private string backbuttonMethod;

    private Action onSortDialog;
    private Action onFilterDialog;

    private MonsterLibrary libraryRoot;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Clears only the count label. Title and button text are kept.
    /// </summary>
    public void ResetValue()
    {
        if (this.Label_num != null)
        {
            this.Label_num.text = string.Empty;
        }
    }


    public void SetView(bool flag)
    {
        NGUITools.SetActive(gameObject,flag);
    }

    /// <summary>
    /// Sets the label now and again through a Timer added to the label with a 0.1 delay. Each call
    /// adds another Timer component.
    /// </summary>
    public void SetTitle(string title)
    {
        // リストの取得できたタイミングで書き換えないと...反映されなかった
        if (this.title_name != null) 
        {
            this.title_name.text = title;
            this.title_name.gameObject.AddComponent<Timer>().WaitForCallback(0.1f, () => 
            {
                this.title_name.text = title;	
            });
        }
    }


    /// <summary>
    /// CardList and any unlisted mode take the monster branch, where the title uses the
    /// MonsterLibrary key and the button the EquipLibrary key. EquipList swaps them, so the button
    /// always names the other list. The count label shows the library record count over the number
    /// of masters with a non-zero library id. For example, 12 and 80 give "12/80". An empty message
    /// clears the title.
    /// </summary>
    public void SetLisMode(MonsterLibrary.ViewMode mode)
    {
        string message = string.Empty;
        string buttonText = string.Empty;

        int getCount = 0, allCount = 0;

        switch (mode)
        {
            case MonsterLibrary.ViewMode.CardList: //キャラ使った
            default:
                message = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "MonsterLibrary.ChangeButton");
                buttonText = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "EquipLibrary.ChangeButton");

                getCount = MonsterManager.MstMonsterCount(f => f.library_id != 0);
                allCount = MonsterManager.TrnLibraryCount();
                break;

            case MonsterLibrary.ViewMode.EquipList:  //装備使った
                message = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "EquipLibrary.ChangeButton");
                buttonText = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "MonsterLibrary.ChangeButton");

                getCount = EquipManager.MstEquipCount(f => f.equip_library_id != 0);
                allCount = EquipManager.EquipLibraryCount();
                break;
        }

        if (this.Label_btn_change != null 
            && !string.IsNullOrEmpty(buttonText))
        {
            this.Label_btn_change.text = buttonText;
        }

        SetTitle(message);

        if (this.Label_num != null)
        {
            this.Label_num.text = string.Format("{0}/{1}", allCount, getCount);
        }
    }

    public void SetBackButtonMethod(GameObject target,string clickmethod)
    {
        this.backbuttonTarget = target;
        this.backbuttonMethod = clickmethod;
    }


    public void SetSortAndFilterDialogMethod(Action openSortDialog ,Action openFilterDialog)
    {
        this.onSortDialog = openSortDialog;
        this.onFilterDialog = openFilterDialog;
    }


    /// <summary>
    /// Does nothing unless both a target and a method name were set. The method is called by name
    /// through Unity's SendMessage.
    /// </summary>
    void OnBackButton()
    {
        if(this.backbuttonTarget && !string.IsNullOrEmpty(this.backbuttonMethod))
            this.backbuttonTarget.SendMessage(this.backbuttonMethod);
    }

    void OnSortButton()
    {
        if (this.onSortDialog != null)
        {
            this.onSortDialog();
        }        
    }

    void OnFilterButton()
    {
        if (this.onFilterDialog != null)
        {
            this.onFilterDialog();
        }
    }

    /// <summary>
    /// 一覧の表示を切り替えるボタン
    /// </summary>
    void OnChangeButton()
    {
        if (this.libraryRoot != null)
        {
            this.libraryRoot.ListChange();
        }
    }

    /// <summary>
    /// The home button gets an added APEvent_Lobby component whose OnSelect_Home handles its click.
    /// The parent transform must exist, and the library root is looked up on it. After the
    /// Monster.LibraryTitle text is set, SetLisMode calls SetTitle again with its own message and
    /// sets the count label.
    /// </summary>
    protected override void awakeControll()
    {
        _transform = transform;
        this.title_name = this.getWidget<UILabel>("Label_section");
        this.Label_num = this.getWidget<UILabel>("Label_num");

        this.backBtn = this.getWidgetContainer<UIButton>("btn_back");
        if (this.backBtn != null)
        {
            this.AddEventTrigger(this.backBtn.gameObject, this, "OnBackButton", "onClick");
            this.backBtn.isEnabled = true;
        }

        this.homeBtn = this.getWidgetContainer<UIButton>("btn_home");
        if (this.homeBtn != null)
        {
            APEvent_Lobby apelobby = this.homeBtn.gameObject.AddComponent<APEvent_Lobby>();
            this.AddEventTrigger(this.homeBtn.gameObject, apelobby, "OnSelect_Home", "onClick");
        }

        this.sortBtn = this.getWidgetContainer<UIButton>("UI_btn_01");
        if (this.sortBtn != null)
        {
            this.AddEventTrigger(this.sortBtn.gameObject,this, "OnSortButton", "onClick");
        }

        this.filterBtn = this.getWidgetContainer<UIButton>("UI_btn_02");
        if (this.filterBtn != null)
        {
            this.AddEventTrigger(this.filterBtn.gameObject, this, "OnFilterButton", "onClick");
        }

        var ibtn = this.getWidgetContainer<UIButton>("btn_change");
        if (ibtn != null)
        {
            this.btn_change = ibtn.gameObject;
            this.Label_btn_change = this.btn_change.GetComponentInChildren<UILabel>();
            this.AddEventTrigger(this.btn_change, this, "OnChangeButton", "onClick");
        }

        this.libraryRoot = this.transform.parent.GetComponent<MonsterLibrary>();
        if (this.libraryRoot != null)
        {
            this.libraryRoot.SetLibraryListTopMenu(this);
        }

        string pen = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.LibraryTitle");
        if (!string.IsNullOrEmpty(pen))
        {
            SetTitle(pen);
        }

        SetLisMode(MonsterLibrary.ViewMode.CardList);
    }

    protected override void startControll(){}

    protected override void updateControll(){}

    #endregion Methods
}
