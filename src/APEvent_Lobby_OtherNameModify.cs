/*
 * Renames the player from the lobby's other-settings menu. Start on the object named field_name
 * stores the input field and the profile name label in static fields. Event_Name_Modify checks the
 * trimmed text and opens a confirm or error dialog, and confirming calls ChangeNickName.
 * ChangeNickNameInfo attaches a LoadJsons_ChangeNickName loader and queues a "ChangeNickName" task
 * that, once the loader reports loaded, passes its data_status to DispResult. DispResult picks the
 * result message and, only on status 0, copies the returned nickname into the owner profile, the
 * label and an optional callback.
 */
using UnityEngine;
using System.Collections.Generic;

internal class APEvent_Lobby_OtherNameModify : APEvent_Lobby_ChildBase
{
    /// <summary>
    /// Static, so one input is shared by every instance; Event_Name_Modify on any instance reads
    /// the field_name object's input, so that object's Start must run first.
    /// </summary>
    static UIInput m_input;
    static UILabel m_label;

    static readonly string USERNAME_OBJECT_NAME = "UILayer/Panel/Layout/player_profile_root/name_text/Label";

    void Start()
    {
        // Other instances of this component skip setup and use the statics set here.
        if (name.Equals("field_name"))
        {
            m_input = gameObject.GetComponentInChildren<UIInput>();
            // Pre-filling with the current nickname means an unchanged submit hits the same-name
            // case.
            m_input.value = ParameterUserProfile.OwnerProfile.nickname;
            var nameobj = LocationEntityBase<Lobby>.getInstance().gameObject.transform.FindChild(USERNAME_OBJECT_NAME);
            m_label = nameobj.GetComponent<UILabel>();
        }
    }

    protected override System.Type backState()
    {
        return typeof(LLState_Lobby_Other);
    }

    void Event_Name_Modify()
    {
        var profile = ParameterUserProfile.OwnerProfile;
        // The trimmed text is written back to the field, so the user sees exactly what is checked
        // and sent.
        m_input.value = m_input.value.Trim();
        string label_name = m_input.value;
        // The comma-separated list is used by position: 0 title, 1 confirmation text filled with
        // old and new names, 2 and 3 the two confirm buttons, 4, 6 and 7 the error texts, 5 the
        // close button.
        string[] items = Messages.@get(LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherNameModify.Event_Name_Modify", "{0}", "{1}").Split(',');
        items[1] = string.Format(items[1], profile.nickname, label_name);
        int item_num = 1;
        Dictionary<DialogController.selector, DialogController.Customize> select;

        // Checks run in order and the first match wins: same name gives 4, then more than 9
        // characters gives 6, then empty gives 7; for example "abcdefghij" has length 10 and
        // selects 6. An empty name equal to an empty current nickname gets 4.
        if (profile.nickname.Equals(label_name))
        {
            item_num = 4;
        }
        else if (label_name.Length > 9)
        {
            item_num = 6;
        }
        else if (string.IsNullOrEmpty(label_name))
        {
            item_num = 7;
        }

        // Any error index gets a single close button; only index 1 offers confirm and cancel.
        if (item_num > 1)
        {
            select = new Dictionary<DialogController.selector, DialogController.Customize>()
            {
                {DialogController.selector.Middle, new DialogController.Customize(){text=items[5],action = () => DialogController.setActive(false)}},
            };
        }
        else
        {

            select = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
            {DialogController.selector.Left, new DialogController.Customize(){text=items[2],action = () => {DialogController.StaticChangeUseEncoding(true);
                    DialogController.setActive(false,() => ChangeNickName(label_name)); }}},
            {DialogController.selector.Right, new DialogController.Customize(){text=items[3],action = () => {DialogController.StaticChangeUseEncoding(true);DialogController.setActive(false);}}},
        };
        }

        // The dialog opens with encoding off, and each button turns it back on before closing.
        DialogController.StaticChangeUseEncoding(false);
        DialogController.setActive(items[0], items[item_num], select);
    }

    /// <summary>
    /// Maps the status to a message index: 0 to 1, the five 1210xx codes to 3 through 7, anything
    /// else to 8; info[0] is the title and info[2] the button text.
    /// </summary>
    static private void DispResult(int result, string[] info, System.Action<string> okAction = null)
    {
        int index;
        Dictionary<DialogController.selector, DialogController.Customize> select;
        switch (result)
        {
            case 0:
                index = 1;
                break;
            case 121004:
                index = 3;
                break;
            case 121001:
                index = 4;
                break;
            case 121005:
                index = 5;
                break;
            case 121002:
                index = 6;
                break;
            case 121003:
                index = 7;
                break;

            default:
                index = 8;
                break;
        }

        select = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
            {DialogController.selector.Middle, new DialogController.Customize(){text=info[2],action = () =>
            {
                // Profile, label and okAction change only on success and only when the button is
                // pressed, reading the loader's stored result at that time.
                if (result == 0)
                {
                    ChangeNickName profile = LoadJsons_ChangeNickName.getChangeNickNameResult();
                    ParameterUserProfile.OwnerProfile.nickname = profile.nickname;
                    // Unity null check; m_label is only set once a field_name object has started.
                    if (m_label)
                    {
                        m_label.text = profile.nickname;
                    }
                    if (okAction != null)
                    {
                        okAction(profile.nickname);
                    }
                }
                DialogController.StaticChangeUseEncoding(true);
                DialogController.setActive(false);
            }}},
        };

        DialogController.StaticChangeUseEncoding(false);
        DialogController.setActive(info[0], info[index], select);
    }

    private void ChangeNickName(string nickname)
    {
        string[] info = Messages.@get(LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherNameModify.DispResult").Split(',');
        ChangeNickNameInfo(nickname, base.gameObject, info);
    }

    public static void ChangeNickNameInfo(string nickname, GameObject obj, string[] info, System.Action<string> okAction = null)
    {
        // Each call adds a new loader component to obj.
        LoadJsons_ChangeNickName load_plofile = obj.AddComponent<LoadJsons_ChangeNickName>();

        load_plofile.nickname = nickname;

        // data_status is read when the callback runs, after the queue's isLoaded condition holds,
        // not at this point.
        System.Action callback = () => DispResult(load_plofile.data_status, info, okAction);

        QueboxCollection.createQueboxAndAddQue("ChangeNickName", () => load_plofile.isLoaded(), () => callback());
    }
}
