/*
 * Close deactivates the web page state; attaching a page sends the setting's sub category to
 * ViewSelectScreen as the parameter.
 */
using UnityEngine;

public class APEvent_WebPageBanner : AttachPrefabEvent_Base
{
	void Event_Select_Close()
	{
		LocationEntityBase<WebPageBanner>.getInstance ().state.callNonActive();
	}

	void Attach_Page( VALVORIASendMessageTelegram args )
	{
		args.Parameter = LocationEntityBase<WebPageBanner>.getInstance ().setting.SubCategory;
		gameObject.SendMessage ("ViewSelectScreen", args);
	}
}
