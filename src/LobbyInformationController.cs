/*
 * Shows a one-line information ticker. setActive formats the message and restarts the Play
 * coroutine. Play holds the label at its starting position, then steps it sideways until the text
 * has scrolled past, and repeats. Awake records the starting position that every reset returns to.
 * Attach reads the timing, margin and step from a slash-separated telegram parameter. One live
 * controller is kept in the static instance.
 */
using UnityEngine;
using System.Collections;

public class LobbyInformationController : DialogController 
{
    public float wait_movetime = 1;
    public float tween_movetime = 0.01f;
    public int margin = 200;
    public Vector3 pos = new Vector3(-8, 0, 0);
    [SerializeField]
    Vector3 defaultpos;
    public GameObject target
    {
        get { return instance.gameObject;  }
    }

    [SerializeField]
    UILabel _label;
    public static LobbyInformationController instance
    {
        set;get;
    }
    public static void Reset()
    {
        instance._label = null;
        instance = null;
    }
    public UILabel label
    {
        get {
            if (_label == null && instance != null)
            {
                _label = instance.GetComponentInChildren<UILabel>();
            }
            return _label;
        }
    }
    [SerializeField]
    GameObject ancor
    {
        get { return gameObject; }
    }

    void Awake()
    {
        instance = this;
        defaultpos = new Vector3(ancor.transform.localPosition.x, ancor.transform.localPosition.y, ancor.transform.localPosition.z);
    }

	// Use this for initialization
	void Start () {
	}

    void Attach(VALVORIASendMessageTelegram args)
    {
        // Expects four parts: wait, step time, margin and step. wait_movetime and margin go
        // through int.Parse, so a fractional wait such as 1.5 throws FormatException.
        string[] ary = args.Parameter.Split('/');
        wait_movetime = int.Parse(ary[0]);
        tween_movetime = float.Parse(ary[1]);
        margin = int.Parse(ary[2]);
        pos = MyRefretion.convertVector3(ary[3]);
    }
     
    public static void setActive(string message)
    {
        if (instance == null)
            return;
        if (!instance.gameObject.activeInHierarchy)
            return;

        // Starting the coroutine by name lets StopCoroutine end the previous ticker before the new
        // message begins.
        instance.StopCoroutine("Play");
        instance.StartCoroutine("Play", string.Format(Define._lobby_information_message_format, message));
    }
    public IEnumerator Play(string message)
    {
        yield return true;
        Vector3 tmppos = defaultpos;

        System.Action reset = () =>
        {
            tmppos = defaultpos;
            ancor.transform.localPosition = defaultpos;            
        };
        label.text = message;
        float waittime = instance.wait_movetime;
        // Re-applies the start position every frame during the initial hold.
        while (waittime > 0)
        {
            reset();
            waittime -= Time.deltaTime;
            yield return true;
        }
        while (true)
        {
            // A label that fits on screen together with its margin is not scrolled at all.
            if ((label.width + margin) < Screen.width)
                break;
            // Take defaultpos.x 0, the default step of -8, a label width of 1000 and a margin of
            // 200. This check sees x = -8n and first passes at n = 151. The label then jumps back
            // and pauses for wait_movetime seconds.
            if (Mathf.Abs(tmppos.x) - Mathf.Abs(defaultpos.x) > (label.width + margin))
            {
                reset();
                yield return new WaitForSeconds(instance.wait_movetime);
            }
            tmppos.x += instance.pos.x;
            ancor.transform.localPosition = tmppos;
            yield return new WaitForSeconds(instance.tween_movetime);
        }
    }
}
