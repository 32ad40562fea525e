/*
 * On an OnClick message, runs the configured JavaScript in the assigned web view, or does nothing
 * without one.
 */
using UnityEngine;

/// <summary>
/// アタッチしたボタンをJSでコマンドに置き換える。
/// </summary>
public class UIUtil_WebView_JSButton : MonoBehaviour
{
    [SerializeField]
    protected	WebViewObject	webViewObject;
    [SerializeField]
    protected	string			js;
    
    void OnClick()
    {
        if(webViewObject != null){
            webViewObject.EvaluateJS(js);
        }
    }
}
