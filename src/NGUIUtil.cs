/*
 * Collected NGUI helpers. A scalable-root component watches the screen size each frame and, when
 * it changes, rewrites its UIRoot height from the manual resolution in LoaderSetting, publishing
 * the virtual screen and a size ratio through shared static properties. A tween controller drives
 * iTween moves, scales and shakes plus NGUI alpha tweens from one Setting object, or applies the
 * values at once when time is zero. A grid helper keeps forcing a UIGrid to reposition, and a
 * UIGrid subclass sorts children with a replaceable comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Util

/// <summary>
///	Misc Utils
/// </summary>
public class NGUIUtil_ScalableUIRoot : MonoBehaviour
{
    /// <summary>
    /// The manual (design) size is read from LoaderSetting on every access and not cached, so a
    /// changed loader setting takes effect at the next rescale.
    /// </summary>
    public int mHeight
    {
        get
        {
            return LoaderSetting.instance.screen_manualHeight;
        }
    }
    public int mWidth
    {
        get
        {
            return LoaderSetting.instance.screen_manualWidth;
        }
    }


    /// <summary>
    /// These statics are shared by every instance, so the root that rescaled last decides the
    /// value. _seeded stops the lazy seed from overwriting a value already written by setScreen.
    /// </summary>
    static Vector2 _screen;
    static float _size;
    static bool _seeded;


    public static Vector2 screen{get{seedScreen(); return _screen;}}
    public static float size{get{seedScreen(); return _size;}}

    /// <summary>
    /// Seeds screen and size from the manual resolution on first read, so readers get a value even
    /// if no root ever rescales.
    /// </summary>
    private static void seedScreen ()
    {
        if (_seeded) return;
        _seeded = true;
        _screen =  new Vector2(LoaderSetting.instance.screen_manualWidth, LoaderSetting.instance.screen_manualHeight);
        // Float arithmetic, e.g. manual 1280x720 on a 1920x1080 screen gives 1280*1080/(720*1920)
        // = 1; on 2340x1080 it gives 1382400/1684800 ≈ 0.82.
        _size   =  screen.x * Screen.height/ (screen.y * Screen.width);
    }

    /// <summary>
    /// lastSize starts at zero, so the first Update treats any real screen as changed and scales
    /// once.
    /// </summary>
    Vector2 lastSize = new Vector2();
    
    UIRoot root;
    bool isScaled
    {
        get
        {
            // screen_debuging forces a rescale every frame, whether or not the size changed.
            return LoaderSetting.instance.screen_debuging || (
                                                                    lastSize.x != Screen.width || 
                                                                    lastSize.y != Screen.height)
            ;
        }
    }

    void setLastScreenSize()
    {
        lastSize.x = Screen.width;
        lastSize.y = Screen.height;
        Debug.Log("last screen at {0}", lastSize);
        
        // Anchors are switched back on after each rescale so they run again against the new root
        // height.
        UIAnchor[] anc = gameObject.GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor a in anc)
        {
            a.enabled = true;
        }

    }


    void Update ()
    {
        //更新がないなら処理を行わず終了
        if (!isScaled)
        {
            return;
        }

        // Get the UI root
        if (root == null) root = GetComponent<UIRoot>();

        //Rootではない・サイズが不正な場合は処理を行わない
        if(root == null || mWidth <= 0 || mHeight <= 0){
            return;
        }

        int x = mHeight, y = mWidth;
        // The ratio keeps the virtual width equal to the manual width. Example: manual 1280x720 on
        // a 2340x1080 screen gives 1080*1280/(2340*720) ≈ 0.8205, so x = (int)(720*0.8205) = 590,
        // and 590 units of height over 1080 px make 590*2340/1080 ≈ 1278 units of width.
        float deltaRatio    = (float)(Screen.height * mWidth) / (Screen.width * mHeight);
        float deltaRatioGui = (float)(Screen.width * mHeight) / (Screen.height * mWidth);


        x = (int)(x * deltaRatio);
        y = (int)(y * deltaRatioGui);


        // FixedSize roots only get manualHeight and leave the static screen untouched. Other
        // styles pin minimum and maximum to the same value and then publish it through setScreen.
        if (root.scalingStyle == UIRoot.Scaling.FixedSize)
        {
            root.manualHeight = x;
        }
        else
        {
            root.minimumHeight = x;
            root.maximumHeight = x;
            setScreen();
        }
        Debug.Log("scalable \n{0}, {1}, {2}", root.scalingStyle, root.minimumHeight, LoaderSetting.instance.screen_manualWidth);


        // Recorded only after the new height is applied, so later frames skip work until the
        // screen size changes again.
        setLastScreenSize();
    }


    /// <summary>
    /// Reads root.minimumHeight, so it must run after that field is assigned. It sets _seeded so a
    /// later lazy read cannot replace this value with the manual height.
    /// </summary>
    private void setScreen()
    {
        _seeded = true;
        _screen = new Vector2(LoaderSetting.instance.screen_manualWidth, root.minimumHeight);
        _size   = screen.x * Screen.height/ (screen.y * Screen.width);
        
        Debug.Log("set screen {0}", screen);
    }

}

/// <summary>シンプルなTweenController</summary>
public class NGUIUtil_TweenController
{
    /// <summary>Tween設定用データ</summary>
    public class Setting
    {
        /// <summary>tweenの時間</summary>
        public float time;
        
        /// <summary>Tween対象</summary>
        public GameObject target;
        
        /// <summary>アルファTween対象</summary>
        public GameObject alpha_target;
        
        /// <summary>拡縮</summary>
        public Vector3 scale;

        public Quaternion rotation;

        public Vector3 pos;

        public float alpha;
        
        public iTween.EaseType[] easetypes = new iTween.EaseType[]
        {
            iTween.EaseType.linear,
            iTween.EaseType.linear,
            iTween.EaseType.linear,
        };

        public iTween.EaseType easey    = iTween.EaseType.linear;
        public iTween.EaseType easez    = iTween.EaseType.linear;
        
        public UITweener.Method ease_alpha;

        public bool localposition = true;

        public string name;

        public Setting()
        {
            scale       = Vector3.one;
            rotation    = Quaternion.Euler(Vector3.zero);
            alpha       = 1.0f;
        }
    }
    
    /// <summary>
    /// Returns with no effect when target is null. With time &gt; 0, MoveTo and ScaleTo run under
    /// the same name, and only the move carries the completion callback. Otherwise position and
    /// scale are set at once and the callback is sent directly.
    /// </summary>
    public static void Begin(Setting s, string callbackname = "")
    {
        if (s.target == null)
        {
            return;
        }
        
        if (s.time > 0) 
        {
            // Null names become empty so the iTween hash never holds a null name.
            if (string.IsNullOrEmpty(s.name))
            {
                s.name = string.Empty;
            }
            
            // アニメーション設定
            iTween.MoveTo(
                s.target
                , iTween.Hash(
                    "name",         s.name
                    , "x",          s.pos.x
                    , "y",          s.pos.y
                    , "z",          s.pos.z
                    , "time",       s.time
                    , "easetype",   s.easetypes[0]
                    , "islocal",    s.localposition
                    , "delay",      0f
                    , "oncompletetarget",   s.target
                    , "oncomplete",         callbackname
                )
            );
            // Scale uses easetypes[1] when the array has more than one entry; a single entry is
            // shared with the move.
            iTween.ScaleTo(
                s.target
                , iTween.Hash(
                    "name",         s.name
                    , "x",          s.scale.x
                    , "y",          s.scale.y
                    , "z",          s.scale.z
                    , "time",       s.time
                    , "easetype",   s.easetypes.Length <= 1 ? s.easetypes[0] : s.easetypes[1]
                    , "islocal",    s.localposition
                    , "delay",      0f
                )
            );
            
            // アルファ操作
            if(s.alpha_target != null)
            {
                TweenAlpha tmp = BeginTween(s.alpha_target, s.time, s.alpha, s.ease_alpha);
            }
        }
        else
        {
            // 移動反映
            if (s.localposition)
            {
                // localposition picks local or world position, while scale is always written as
                // localScale.
                s.target.transform.localPosition   = s.pos;
                s.target.transform.localScale      = s.scale;
            }
            else
            {
                s.target.transform.position         = s.pos;
                s.target.transform.localScale       = s.scale;
            }
            
            // アルファ操作
            if(s.alpha_target != null)
            {
                TweenAlpha tmp = BeginTween(s.alpha_target, s.time, s.alpha, s.ease_alpha);
            }
            
            // コールバック
            if(callbackname != null)
            {
                s.target.SendMessage(callbackname, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    
    /// <summary>
    /// Fades the first UIPanel found in the object or its children, because a panel's alpha applies
    /// to the widgets it draws. If there is no panel it uses the first UIWidget. Returns null, and
    /// attaches no callback, when the object is null or neither is found.
    /// </summary>
    public static TweenAlpha BeginTween(GameObject gameObject, float duration, float alpha, UITweener.Method tween = UITweener.Method.Linear, Action callback = null)
    {
        TweenAlpha tmp  = null;
        GameObject obj  = null;
        if(gameObject != null)
        {
            UIPanel up	= gameObject.GetComponentInChildren<UIPanel>();
            if(up != null)
            {	obj	= up.gameObject;	}
            else
            {
                UIWidget uw	= gameObject.GetComponentInChildren<UIWidget>();
                if(uw != null)
                {	obj	= uw.gameObject;	}
            }
            
            if(obj != null)
            {
                tmp				= TweenAlpha.Begin(obj, duration, alpha);
                tmp.method      = tween;
            }
            
            if(callback != null && tmp != null)
            {
                tmp.SetOnFinished(new EventDelegate.Callback(callback));
            }
        }
        return tmp;
    }
    
    /// <summary>
    /// pos is used as the per-axis shake amount. No scale or alpha is touched, and a zero time only
    /// fires the callback.
    /// </summary>
    public static void BeginShake(Setting s, string callbackname = "")
    {
        if (s.target == null)
        {
            return;
        }
        
        if (s.time > 0) 
        {
            if (string.IsNullOrEmpty(s.name))
            {
                s.name = string.Empty;
            }
            
            // アニメーション設定
            iTween.ShakePosition(
                s.target
                , iTween.Hash(
                    "name",         s.name
                    , "x",          s.pos.x
                    , "y",          s.pos.y
                    , "z",          s.pos.z
                    , "time",       s.time
                    , "easetype",   s.easetypes[0]
                    , "delay",      0f
                    , "oncompletetarget",   s.target
                    , "oncomplete",         callbackname
                )
            );
        }
        else
        {
            // コールバック
            if(callbackname != null)
            {
                s.target.SendMessage(callbackname, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

/// <summary>外部UI制御用MonoBehaviour</summary>
public class NGUIUtil_UIGridRespositionNow : MonoBehaviour 
{
    UIGrid hundle;
    
    public	float	intervaltime=0.1f;
    
    void Awake () 
    {
        hundle = gameObject.GetComponent<UIGrid>();
        StartCoroutine(OnChange());
    }
    
    /// <summary>
    /// The first yield lets a frame pass before the loop starts. The loop then sets repositionNow
    /// every intervaltime seconds until the grid is gone or loop.Next() returns false, after which
    /// the component removes itself.
    /// </summary>
    IEnumerator	OnChange()
    {
        yield return true;
        
        TryLoop loop    = new TryLoop(999).setMethod(() => {	return true;    });
        
        while (hundle != null && loop.Next())
        {
            hundle.repositionNow = true;
            yield return new WaitForSeconds(intervaltime);
        }
        
        OnDestroy();
        yield break;
    }
    
    void OnDestroy()
    {
        Destroy(this);
    }
}


public class NGUIUtil_UIGrid_CustomSort : UIGrid
{
    /// <summary>
    /// Comparison used by Sort. It defaults to a culture-sensitive String.Compare of child names
    /// and can be replaced at any time.
    /// </summary>
    public Comparison<Transform> method;

    public NGUIUtil_UIGrid_CustomSort()
    {
        method = new Comparison<Transform>((a, b) =>   {
            return System.String.Compare(a.name, b.name);
       });
    }
    protected override void Sort(List<Transform> list)
    {
        list.Sort(method);
    }

    /// <summary>
    /// Copies another grid's layout fields onto this one and flags a reposition. Returns this so
    /// the call can be chained after AddComponent.
    /// </summary>
    public NGUIUtil_UIGrid_CustomSort SetValiable(UIGrid c)
    {
        arrangement = c.arrangement;
        maxPerLine = c.maxPerLine;
        cellWidth = c.cellWidth;
        cellHeight = c.cellHeight;
        animateSmoothly = c.animateSmoothly;
        sorted = c.sorted;
        hideInactive = c.hideInactive;
        keepWithinPanel = c.keepWithinPanel;
        repositionNow = true;
        return this;
    }
}
#endregion
