/*
 * Shows the invite web page as an overlay. awakeControll finds the area sprite and the close
 * button, builds a web view fitted to the area, and loads the page; OnClose destroys the whole
 * object.
 */
using UnityEngine;

public class FriendInviteWebView : UIControllBase
{
	private UIUtil_WebView _webview;
	
	private UISprite area;
	private UIButton btn_close;
	
	protected override void awakeControll()
	{
		area = this.getWidget<UISprite>("area");
		
		btn_close = this.getWidgetContainer<UIButton>("btn_close");
		AddEventTrigger( btn_close.gameObject, this, "OnClose" );
		
		InitWebView();
	}
	protected override void startControll()
	{}
	protected override void updateControll()
	{}
	protected override void destroyControll()
	{}
	
	private void InitWebView()
	{
		if (area)
		{
			_webview = UIUtil_WebView.CreateWebView(this.gameObject, area.cachedTransform, area.cachedTransform.parent);
			MstDefines mdef = MstDefinesGetter.GetCommon();
			// If the master URL id is empty, the web view is created but loads nothing.
			if (!string.IsNullOrEmpty(mdef.invite_urlid_string))
				_webview.LoadURL(UIUtil_WebView.GetURL(mdef.invite_urlid_string));
		}
	}
	
	private void OnClose()
	{
		Destroy(this.gameObject);
	}
	
}
