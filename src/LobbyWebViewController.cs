/*
 * Keeps the last anchor telegram in a static field and rebuilds or removes the web view under it.
 * Enable tears down first, then renames the anchor to the telegram's Parameter and passes it to
 * LoaderAttatch.CreateAutoComponentObject.
 */
using UnityEngine;

public class LobbyWebViewController : MonoBehaviour {
    static VALVORIASendMessageTelegram webview_anchor;
	public static void Enable()
    {
        Disable();        
        if (webview_anchor != null)
        {
            webview_anchor.gameObject.name = webview_anchor.Parameter;
            LoaderAttatch.CreateAutoComponentObject(webview_anchor.gameObject);    
        }
    }
    public static void Disable()
    {
        if (webview_anchor != null)
        {
            var getwebview = webview_anchor.gameObject.GetComponentInChildren<UIUtil_WebView>();
            if (getwebview != null)
            {
                Destroy(getwebview.gameObject);
            }
            // Disable destroys only the first UIUtil_WebView found among the anchor's children and
            // renames the anchor to a fixed disabled name.
            webview_anchor.gameObject.name = "_:disable";
        }
    }
    void Attach_WebView_Anchor(VALVORIASendMessageTelegram args)
    {
        webview_anchor = args;
    }
    
}
