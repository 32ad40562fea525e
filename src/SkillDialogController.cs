/*
 * Shows a confirmation dialog for a skill. Start finds the window and adds an
 * APEvent_QuestMainMenu trigger to each button: activate calls Event_Call_Skill and cancel calls
 * Event_SkillDialog_Close. It also caches the name, caption and cost labels, then hides itself.
 * OpenDialog fills those labels from the target player's combo or normal skill and sets the button
 * states. After a wait it forces the panel alpha to full, and IsOpenDialog uses that alpha to
 * decide whether the dialog counts as open. A separate flag lets a close result reserve one later
 * storm selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillDialogController : SystemBase<SkillDialogController>
{
    /// <summary>
    /// Paths are relative to this object, and the special label paths are relative to the window.
    /// </summary>
    private static readonly string Window_name = "offset_01/window";
    private static readonly string SkillMethod = "Event_Call_Skill";
    private static readonly string CloseMethod = "Event_SkillDialog_Close";

    private static readonly string Special_name_object_path = "special/Label_special_name";
    private static readonly string Special_caption_object_path = "special/Label_special_caption";
    private static readonly string Special_cost_object_path = "special/Label_special_cost_num";

    private static readonly string Button_activate_name = "btn_activate";
    private static readonly string Button_cancel_name = "btn_cancel";
    /// <summary>
    /// Dialog_alpha is the panel alpha that IsOpenDialog treats as fully shown; Wait_Dialog is the
    /// number of seconds before CheckDialogAlpha sets it.
    /// </summary>
    private static readonly float Dialog_alpha = 1f;
    private static readonly float Wait_Dialog = 1f;
    
    List<UILabel> m_labels;
    GameObject m_window;
    UIButton[] m_activates;
    UIPanel m_panel;
    bool m_use_skill;
    public bool use_skill
    {
        get { return m_use_skill; }
        set { m_use_skill = value; }
    }
    bool m_is_combo;
    public bool is_combo { get { return m_is_combo; } }
    bool m_is_call;
    public bool is_call { get { return m_is_call; } set { m_is_call = value; } }
    
    // Use this for initialization
    void Start()
    {
        m_labels = new List<UILabel>();
        // Start expects every path to exist; a missing child makes FindChild return null, and the
        // next access throws.
        m_window = base.transform.FindChild(Window_name).gameObject;
        // ボタン
        Transform Btn_activate = m_window.transform.FindChild(Button_activate_name);
        APEvent_QuestMainMenu aev = Btn_activate.gameObject.AddComponent<APEvent_QuestMainMenu>();
        LPDNGUI.AddEventTrigger(Btn_activate.gameObject, aev, SkillMethod, "onClick");
        // Holds all UIButton components on the activate object; ChangeButtonEnabeld toggles each
        // one.
        m_activates = Btn_activate.gameObject.GetComponents<UIButton>();
        // ボタン
        Transform Btn_cancel = m_window.transform.FindChild(Button_cancel_name);
        aev = Btn_cancel.gameObject.AddComponent<APEvent_QuestMainMenu>();
        LPDNGUI.AddEventTrigger(Btn_cancel.gameObject, aev, CloseMethod, "onClick");
        // スペシャルスキル表示領域
        m_labels.Add(m_window.transform.FindChild(Special_name_object_path).GetComponent<UILabel>());
        // Order matters: index 0 is the name, 1 the caption and 2 the cost, as OpenDialog writes
        // them.
        m_labels.Add(m_window.transform.FindChild(Special_caption_object_path).GetComponent<UILabel>());
        m_labels.Add(m_window.transform.FindChild(Special_cost_object_path).GetComponent<UILabel>());
        m_panel = base.gameObject.GetComponent<UIPanel>();
        // Starts hidden; OpenDialog activates it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// フェーズ移行ダイヤログ
    /// </summary>
    public void OpenDispSkillDialog()
    {
        // The first argument selects combo text over skill_setting text; the second enables the
        // activate buttons.
        OpenDialog(true, false);
    }
    /// <summary>
    /// 力溜めからの発動ダイヤログ
    /// </summary>
    public void OpenUseSkillDialog()
    {
        OpenDialog(true, true);
    }
    /// <summary>
    /// フェーズ移行ダイヤログ(スペシャル用)
    /// </summary>
    public void OpenDispSpecialDialog()
    {
        OpenDialog(false, false);
    }
    /// <summary>
    /// 力溜めからの発動ダイヤログ(スペシャル用)
    /// </summary>
    public void OpenUseSpecialDialog()
    {
        OpenDialog(false, true);
    }
    
    /// <summary>
    /// ダイヤログ設定
    /// </summary>
    /// <param name="is_combo"></param>
    /// <param name="is_enabled"></param>
    public void OpenDialog(bool is_combo, bool is_enabled)
    {
        // Re-entry guard: CloseDialog does not clear m_use_skill, only the use_skill setter does,
        // so further calls return early until a caller resets it.
        if (m_use_skill)
            return;

        m_is_call = false;
        m_use_skill = true;

        SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(false);
        APEvent_QuestMainMenu.Event_Character_SetPuase(false);
        m_is_combo = is_combo;
        base.gameObject.SetActive(true);
        // Without a target player, the dialog is shown with its flags set but leaves labels,
        // buttons and the alpha coroutine untouched.
        var Target = FieldInterface.TargetPlayer;
        if (Target == null)
        {
            return;
        }
        var cc = ObjectCharacterTemp.GetTemp<CharacterCore>(Target);
        if (is_combo)
        {   // 溜め攻撃から必殺技に移行する場合
            m_labels[0].text = cc.GetComboSkillName;
            m_labels[1].text = cc.GetComboSkillText;
            m_labels[2].text = cc.GetComboSkillUseCost.ToString();
        }
        else
        {   // 溜め攻撃なしの場合
            m_labels[0].text = cc.skill_setting.skill_name;
            m_labels[1].text = cc.skill_setting.skill_explain_text;
            m_labels[2].text = cc.skill_setting.skill_cost.ToString();
        };

        ChangeButtonEnabeld(is_enabled);
        // マニュアルチュートリアルの時はダイヤログを閉じれないように
        Transform Btn_Cancel = m_window.transform.FindChild(Button_cancel_name);
        // In the tutorial stage every UIButton on the cancel object ends disabled, so the dialog
        // cannot be closed from there.
        if (APEvent_PlayerGuide.isTutorialStage())
        {
            UIButton[] buttons = Btn_Cancel.GetComponents<UIButton>();
            foreach (UIButton btn in buttons)
            {
                btn.isEnabled = true;
                btn.isEnabled = false;
            }
        }
        APEvent_QuestMainMenu.Event_Change_Active(false);
        StartCoroutine(CheckDialogAlpha());
    }

    /// <summary>
    /// アルファをチェックします。
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckDialogAlpha()
    {
        // 1秒待たせる。 ※キャラの「!」マークとかぶらないように
        yield return new WaitForSeconds(Wait_Dialog);

        // After the wait, the panel alpha is set to 1 if it differs; only then does IsOpenDialog
        // with check_alpha report the dialog as open.
        if (!m_panel.alpha.Equals(Dialog_alpha))
        {
            m_panel.alpha = Dialog_alpha;
        }
    }


    public void ChangeButtonEnabeld(bool is_enabled)
    {
        foreach (UIButton btn in m_activates)
            btn.isEnabled = is_enabled;
    }

    public void CloseDialog()
    {
        this.gameObject.SetActive(false);
    }

    public bool IsOpenDialog(bool check_alpha=true)
    {
        if (check_alpha)
        {   // 優先はアルファ値
            return m_use_skill && m_panel.alpha.Equals(Dialog_alpha);
        }
        else
        {
            return m_use_skill;
        }
    }

    bool m_is_skill_reservation = false;
    public bool ReservationSkill()
    {
        // Records a reservation when the static close event returns true; the flag persists until
        // CallReservationSkill consumes it.
        if(APEvent_QuestMainMenu.Event_SkillDialog_Close_Static())
        {
            m_is_skill_reservation = true;
        }
        return m_is_skill_reservation;
    }
    public void CallReservationSkill()
    {
        // Fires the storm selection at most once per reservation.
        if(m_is_skill_reservation)
        {
            m_is_skill_reservation = false;
            APEvent_QuestMainMenu.Event_Select_Storm_Static();
        }
    }
}
