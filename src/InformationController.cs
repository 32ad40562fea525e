/*
 * Shows a short information message in a dialog label and hides it again after a delay. setActive
 * with a message formats the text, plays the show tween, and queues a callback that hides the
 * dialog only if the label still holds that same text. Show and hide run as a coroutine hosted on
 * the BackGroundFrame instance, using the tween settings built by GetSetting. Awake registers the
 * singleton, and Reset clears it together with the cached label.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 情報表示コントローラ
/// </summary>
public class InformationController : DialogController {

    /// <summary>
    /// Set in Awake; every static entry point returns early while it is null.
    /// </summary>
    public static InformationController instance { get; set; }

	private UILabel _label = null;
    public UILabel label
    {
        get {
            // The label is found lazily and sized once from the screen size minus margins, so a
            // later screen size change does not resize it.
            if(null == _label
               && null != instance)
            {
                _label = instance.GetComponentInChildren<UILabel>();
                if(null != _label)
                {
                    _label.height = Screen.height - Define._information_margin_height ;
                    _label.width = Screen.width - Define._information_margin_width;
                    _label.maxLineCount = Define._information_maxLineCount;
                }
            }
            return _label;
        }
    }

    public static void Reset ()
    {
        // Clears the cached label before dropping the singleton, so the next instance looks up and
        // sizes its own label.
        instance._label = null;
        instance = null;
    }

	void Awake ()
	{
        instance = this;
	}

	void Start ()
	{
	}

	void Initialize ()
	{
        System.Action action = () =>
        {
            hidden(); 
        };
        action();
	}

	/// <summary>
	/// モーダルを表示(非アクティブ時)
	/// </summary>
	public void hidden () {
        // Plays the singleton's hidden tween setting with NGUIUtil_TweenController.
        NGUIUtil_TweenController.Begin (instance.Hidden (), string.Empty);
	}

	/// <summary>
	/// モーダル情報を表示
	/// </summary>
	/// <param name="message">Message.</param>
    /// <param name="time">Time.</param>
    public static void setActive (string message, float time)
    {
        if (null == instance || null == instance.label) {
            return;
        }
        instance.label.text     = string.Format(Define._information_message_format, message);
        setActive(true);

        // Captures the text so the timed callback can tell whether a newer message replaced it. If
        // message A is queued with 3 s and B is shown at 1 s, A's callback sees B and leaves the
        // dialog open.
        string que_tmp = instance.label.text;
        QueboxCollection.Que.Add(new QueEntity_Default(()=> {
            if(instance.label.text == que_tmp)
            {
                setActive(false);
            }
        }), time, true);
    }
	/// <summary>
	/// モーダル情報を表示
	/// </summary>
	/// <param name="message">Message.</param>
    public static void setActive (string message)
    {
        if (null == instance) {
            return;
        }
        setActive (message, Define._information_message_closetime);
    }

	/// <summary>
	/// モーダルを表示(非アクティブ化)
	/// </summary>
	/// <param name="bl">If set to <c>true</c> bl.</param>
	public static void setActive (bool bl)
	{
        if (null == instance) {
            return;
        }
        // The coroutine runs on the BackGroundFrame instance, not on this component. bl chooses
        // the Enable or Disable setting and also whether the target stays active afterwards.
        LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine (instance.Play (bl ? instance.Enable () : instance.Disable (), bl));
    }




    protected override IEnumerator Play (NGUIUtil_TweenController.Setting setting, bool tomasking = false)
    {
        // The target is activated first, so the tween also plays while hiding.
        setting.target.SetActive (true);
        // The root panel's static flag is off while the tween runs and is turned back on after
        // setting.time.
        LPDNGUI.UIPanelStatic(LoadUri.getRootTransform(setting.target.transform).gameObject, false);
        NGUIUtil_TweenController.Begin (setting, string.Empty);
        yield return new WaitForSeconds(setting.time);
        LPDNGUI.UIPanelStatic(LoadUri.getRootTransform(setting.target.transform).gameObject, true);
        // Only a hide deactivates the target at the end.
        if (!tomasking) {
            setting.target.SetActive (false);
        }
        yield break;
    }

    /// <summary>
    /// GetSetting indexes each of these arrays, so each needs an entry for every index it is called
    /// with.
    /// </summary>
    public static float[] tween_movetime    = new float[]{0.5f, 0.5f};
    public static float[] tween_alpha       = new float[]{1.0f, 0.0f};
    public static Vector3[] tween_scale     = new Vector3[]{Vector3.one, Vector3.one};
    /// <summary>
    /// Computed once from Screen.width when the class is initialized; the second entry is one
    /// screen width to the left.
    /// </summary>
    public static Vector3[] pos             = new Vector3[]{Vector3.zero,Vector3.left * Screen.width};
    public static iTween.EaseType[] tween_type  = new iTween.EaseType[]{iTween.EaseType.easeInOutCubic, iTween.EaseType.easeInOutCubic};

    protected override DialogSetting GetSetting(int index)
    {
        DialogSetting setting               = new DialogSetting();
        setting.target                      = instance.gameObject;
        // The alpha target is the first child sprite, or null when there is none.
        setting.alpha_target                = (null != instance.GetComponentInChildren<UISprite>() ? instance.GetComponentInChildren<UISprite>().gameObject : null);
        setting.tween_movetime              = tween_movetime[index];
        setting.tween_scale                 = tween_scale[index];
        setting.tween_alpha                 = tween_alpha[index];
        setting.pos                         = pos[index];
        setting.tween_type                  = tween_type[index];
        return setting;
    }

}
