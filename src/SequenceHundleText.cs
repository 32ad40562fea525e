/*
 * Shows one sequence message with a typewriter effect. The first run fetches a "user, message"
 * line, logs it and finds the name, message, next-icon and log objects. One character then appears
 * per interval until a touch shows all the text. A second touch after the full text ends the step,
 * after which the labels are cleared and the icon tween is reset.
 */
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;

public class SequenceMessageBox
{
    public string user;
    public string message;
}

public class SequenceHundleText : ISequenceHundle
{
    public int message_position;
    SequenceMessageBox message_instance;
    GameObject m_User;
    GameObject m_Message;
    GameObject m_Icon;
    GameObject m_Log;

    public SequenceHundleText(MonoBehaviour from, UriElement item) : base(from, item) { }

    public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria)
    {
        return this;
    }

    public override void close()
    {
    }

    public override bool isFinish()
    {
        // Finished only when the whole text is out and a touch is pending. The touch that
        // completes the text is consumed, so a further touch is needed.
        return message_position >= message_instance.message.Length && touched;
    }

    public override IEnumerator View()
    {
        if (message_position == 0)
        {
            var nickName = "!nickName!";
            if (ParameterUserProfile.OwnerProfile != null)
            {
                nickName = ParameterUserProfile.OwnerProfile.nickname;
            }
            // Only the first two comma-separated fields are used, so "Guide, Hi, there" gives the
            // message "Hi".
            string messages = Messages.get(LocationEntityBase<VSequence>.getInstance().transform, element.name, nickName);
            message_instance = new SequenceMessageBox() { 
                user = messages.Split(new char[]{','})[0].Trim(),
                message = messages.Split(new char[]{ ','})[1].Trim()
            };
            SequenceLogPanelController.getInstance().messagecollection.Add(message_instance);
            m_User = getCharacter(chara_categ.playername);
            m_Message = getCharacter(chara_categ.message);
            m_Icon = getCharacter(chara_categ.nexticon);
            m_Log = getCharacter(chara_categ.logbutton);
        }

        m_User.GetComponentInChildren<UILabel>().text = message_instance.user;
        string str = message_instance.message;
        
        m_Icon.SetActive(true);

        #region タッチ後のアイコンの点滅設定
        TweenAlpha ta = m_Icon.GetComponentInChildren<TweenAlpha>();
        if (ta == null)
        {
            ta = m_Icon.AddComponent<TweenAlpha>();
        }
        ta.ResetToBeginning();
        ta.enabled = false;
        m_Icon.GetComponentInChildren<UIWidget>().alpha = 0.01f;
        #endregion

        #region メッセージ設定
        UILabel mes = m_Message.GetComponentInChildren<UILabel>();
        mes.text = str;
        mes.text = string.Empty;
        StringBuilder sb = new StringBuilder();
        string work = string.Empty;
        #endregion

        #region タグ処理に関する設定*ここから
        // Because this reset comes after the check above, a repeat run replays the stored message
        // without fetching it again.
        message_position = 0;
        while (!isFinish())
        {
            if (str.Length > 0 && message_position < str.Length)
            {
                work = str.Substring(message_position, 1);
                // A color tag is skipped to its ']' so it appears whole. For "[ff0000]Hi" the
                // first step shows "[ff0000]" and the next adds "H".
                if (work == "[") //カラータグ処理
                {
                    while (work != "]")
                    {
                        message_position++;
                        work = str.Substring(message_position, 1);
                    }
                }
                // Moves one character on and shows the text up to it.
                mes.text = message_instance.message.Substring(0, ++message_position);
            }
            if (touched)
            {
                // A touch while typing jumps to the full text and consumes the touch.
                message_position = message_instance.message.Length;
                mes.text = message_instance.message;
                touched = false;
            }
            #region 20140730 ジャンプ処理追加
            // Restores the speaker name if the label was cleared meanwhile.
            if (m_User.GetComponentInChildren<UILabel>().text == string.Empty)
            {
                m_User.GetComponentInChildren<UILabel>().text = message_instance.user;
            }
            // The next icon starts blinking once the text is complete.
            if (message_position >= message_instance.message.Length && ta.enabled == false)
            {
                ta.enabled = true;
            }
            yield return new WaitForSeconds(MyConfigure.interval_seqence_message_time);
            #endregion
        }
        #endregion
        
        m_User.GetComponentInChildren<UILabel>().text = string.Empty;
        m_Message.GetComponentInChildren<UILabel>().text = string.Empty;
        ta.value = 0.01f;
        ta.ResetToBeginning();
        ta.enabled = false;
    }
}
