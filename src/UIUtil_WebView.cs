/*
 * Hosts an embedded WebViewObject on this GameObject and places it with pixel margins in Size (x
 * left, y top, z right, w bottom, the order passed to SetMargins). Margins come from a message
 * parameter, from an NGUI widget's screen corners, or from two widget bounds through SetViewSize.
 * View, ViewSelectScreen or LoadURL then create the web view, load the URL and show it. Visibility
 * follows both the requested enable flag and whether a dialog is open, rechecked every Update, and
 * the web view is destroyed along with this component.
 */
using System;
using UnityEngine;

/// <summary>内部Webページ開く用</summary>
public class UIUtil_WebView : MonoBehaviour
{
    public bool IsVisible
    {get{return _isvisible && hundle != null;}}

    private void View(VALVORIASendMessageTelegram args)
    {
        // The parameter has the form "margins@url". The margins text becomes Size, and the current
        // time is appended to the URL as a query value.
        string[] array = args.Parameter.Split('@');
        Size = MyRefretion.convertVector4(array[0].Trim());
        url = array[1].Trim() + "?time=" + DateTime.Now.ToString();
        hundle = gameObject.AddComponent<WebViewObject>();
        hundle.Init(Callback);
        hundle.LoadURL(url);
        hundle.SetMargins((int)Size.x, (int)Size.y, (int)Size.z, (int)Size.w);
        ChangeEnable(true);
    }

    private void ViewSelectScreen(VALVORIASendMessageTelegram args)
    {
        // Margins come from the widget's corners in screen space. NGUI orders worldCorners
        // bottom-left, top-left, top-right, bottom-right, and screen y grows upward, so left =
        // BL.x, top = height − TR.y, right = width − TR.x, bottom = BL.y. Without a widget, the
        // previous Size is kept.
        this.url = UIUtil_WebView.GetURL(args.Parameter);
        UIWidget component = base.gameObject.GetComponent<UIWidget>();
        if (component != null)
        {
            Camera camera = NGUITools.FindCameraForLayer(base.gameObject.layer);
            Vector3[] worldCorners = component.worldCorners;
            Vector3[] array = new Vector3[worldCorners.Length];
            for (int i = 0; i < worldCorners.Length; i++)
            {
                array[i] = camera.WorldToScreenPoint(worldCorners[i]);
            }
            this.Size.x = Mathf.Abs(array[0].x);
            this.Size.y = Mathf.Abs((float)Screen.height - array[2].y);
            this.Size.z = Mathf.Abs((float)Screen.width - array[2].x);
            this.Size.w = Mathf.Abs(array[0].y);
            // Converts from the current render size to the device's starting size, since
            // SetResolution may have lowered it. Example: on 1280x720 with a 1920x1080 start, a
            // left edge at 100 becomes 150.
            float num = ScreenResolution.start_screen_size.x / (float)Screen.width;
            float num2 = ScreenResolution.start_screen_size.y / (float)Screen.height;
            this.Size.x *= num;
            this.Size.y *= num2;
            this.Size.z *= num;
            this.Size.w *= num2;
            Debug.Log("ScreenResolution x : ", ScreenResolution.start_screen_size.x);
            Debug.Log("ScreenResolution y : ", ScreenResolution.start_screen_size.y);
            Debug.Log("Screen: {0} x {1}", Screen.width, Screen.height);
            for (int j = 0; j < component.worldCorners.Length; j++)
            {
                Debug.Log("widget.worldCorners[{0}]: {1}", j, component.worldCorners[j]);
            }
            for (int k = 0; k < array.Length; k++)
            {
                Debug.Log("WorldToScreenPoint[{0}]: {1}", k, array[k]);
            }
            Debug.Log("SetMargins: {0}", this.Size);
        }
        this.hundle = base.gameObject.AddComponent<WebViewObject>();
        // Messages are comma-separated. "OpenURL,<url>" opens the link outside the app;
        // "ChangeState,<type>[,<sub>]" switches the lobby state and, for the gacha state, jumps to
        // the given subcategory. After any message, open login-notice and web-view popups are told
        // to go non-active.
        this.hundle.Init(delegate(string msg)
        {
            Debug.LogWarning("msg : {0}", msg);
            string[] array2 = msg.Split(new char[]
            {
                ','
            });
            if (array2[0] == "OpenURL")
            {
                Application.OpenURL(array2[1]);
            }
            else if (array2[0] == "ChangeState")
            {
                APEvent_Lobby_ChildBase.changeState(Type.GetType(array2[1]));
                if (typeof(LLState_Lobby_Gasha) == Type.GetType(array2[1]))
                {
                    GachaTopMenu.PageJump(new BannerList
                    {
                        SubCategory = array2[2]
                    });
                }
            }
            if (LocationEntityBase<LoginNotice>.getInstance() != null)
            {
                LocationEntityBase<LoginNotice>.getInstance().state.callNonActive();
            }
            if (LocationEntityBase<OpenWebView>.getInstance() != null)
            {
                LocationEntityBase<OpenWebView>.getInstance().state.callNonActive();
            }
        });
        this.hundle.LoadURL(this.url);
        this.loading = true;
        this.hundle.SetMargins((int)this.Size.x, (int)this.Size.y, (int)this.Size.z, (int)this.Size.w);
        this.ChangeEnable(true);
    }

    /// <summary>有効/無効切り替え</summary>
    public	void ChangeEnable(bool enabled)
    {
        _isenable   = enabled;

        if (hundle != null)
        {
            _isvisible  = _isenable && !DialogController.IsActiveDialog;
            hundle.SetVisibility(_isvisible);
        }
    }
    
    void Enable()
    {
        ChangeEnable(false);
    }

    void Update()
    {
        // _isvisible equal to IsActiveDialog means the two are out of step: shown while a dialog
        // is open, or hidden while none is. Example: a dialog opens while the view is shown, so
        // true == true and the view is hidden.
        if ( _isenable && hundle != null && _isvisible == DialogController.IsActiveDialog)
        {
            ChangeEnable(_isenable);
        }
        if(this.loading)
        {
            this.hundle.Progress(this.url);
        }
    }

    void OnDestroy()
    {
        if(hundle)	Destroy(hundle);
    }

    void OnDisable()
    {
        // Clears _isenable, so re-enabling the component does not show the web view again until
        // ChangeEnable(true) is called.
        ChangeEnable(false);
    }

    void OnGUI()
    {
    }
    
    public void SetViewSize(Transform baseTransform, Transform screenTransform)
    {
        if(baseTransform && screenTransform)
        {
            Bounds abase	= NGUIMath.CalculateAbsoluteWidgetBounds(baseTransform);
            Bounds aview	= NGUIMath.CalculateAbsoluteWidgetBounds(screenTransform);
            SetViewSize(abase, aview);
        }
    }
    
    /// <summary>
    /// The screen bounds are divided by the camera's viewport rect, and each pad becomes a fraction
    /// of that size mapped onto Screen pixels. Example: screen bounds 2 units wide, rect width 1,
    /// left pad 0.25 on a 1280 px screen gives 1280*0.125 = 160.
    /// </summary>
    public void SetViewSize(Bounds baseBounds, Bounds screenBounds)
    {
        Camera camera	= NGUITools.FindCameraForLayer(gameObject.layer);
        Rect cr	= camera.rect;
        Vector3 tsize	= screenBounds.size;
        tsize.x	= tsize.x * (1f / cr.width);
        tsize.y	= tsize.y * (1f / cr.height);
        screenBounds.size	= tsize;
        float valvoria	= Mathf.Abs(screenBounds.min.x - baseBounds.min.x);
        float tpd	= Mathf.Abs(screenBounds.max.y - baseBounds.max.y);
        float rpd	= Mathf.Abs(screenBounds.max.x - baseBounds.max.x);
        float bpd	= Mathf.Abs(screenBounds.min.y - baseBounds.min.y);
        float sw	= Screen.width;
        float sh	= Screen.height;
        Size.x		= (int)( sw * (valvoria / tsize.x ) );
        Size.y		= (int)( sh * (tpd / tsize.y ) );
        Size.z		= (int)( sw * (rpd / tsize.x ) );
        Size.w		= (int)( sh * (bpd / tsize.y ) );
    }

    /// <summary>
    /// Replaces any existing WebViewObject here with a fresh one and uses the current Size, so
    /// margins should be set before this call.
    /// </summary>
    public void LoadURL(string u)
    {
        url = u;
        hundle = gameObject.GetComponent<WebViewObject>();
        if (hundle != null)
        {
            Destroy(hundle);
        }
        hundle = gameObject.AddComponent<WebViewObject>();
        hundle.Init(Callback);
        hundle.LoadURL(url);
        loading = true;
        hundle.SetMargins((int)Size.x, (int)Size.y, (int)Size.z, (int)Size.w);
        ChangeEnable(true);
    }

    /// <summary>
    /// Only adds the component and computes margins; LoadURL must be called to show a page.
    /// </summary>
    public static UIUtil_WebView CreateWebView(GameObject gobj, Transform baseTransform, Transform screenTransform)
    {
        UIUtil_WebView v	= gobj.AddComponent<UIUtil_WebView>();
        v.SetViewSize(baseTransform, screenTransform);
        return v;
    }
    
    /// <summary>
    /// IDs that already start with "http" (including https) are returned unchanged. Other IDs are
    /// joined to the configured web view base and path, followed by kpi_platform and time query
    /// values.
    /// </summary>
    public static string GetURL(string urlID)
    {
        if (!string.IsNullOrEmpty(urlID) && urlID.StartsWith("http"))
        {
            return urlID;
        }
        string result = string.Format("{0}{1}{2}&kpi_platform={3}&time={4}",LoaderSetting_Method.urltarget_instance.Webview,LoaderSetting_Method.urltarget_instance.webview_string,urlID,LoaderSetting_Method.getKpiPlatform(),DateTime.Now.ToString(LoaderSetting.instance.Webview_DateFormat));
        Debug.Log("GetURL: {0}", result);
        return result;
    }

    public string url;
    public Vector4 Size;
    public WebViewObject hundle;

    private bool _isenable;
    private bool _isvisible;
    private bool loading;

    /// <summary>
    /// Empty default handler used by View and LoadURL; ViewSelectScreen installs its own.
    /// </summary>
    public Action<string> Callback = delegate(string msg)
    {
    };
}
