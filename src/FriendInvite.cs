/*
 * Runs a friend-invite screen as a step machine that advances once per frame in updateControll.
 * awakeControll finds the buttons, the ID input and the labels, then starts at Init. Init waits
 * until the builder has attached both the banner atlas and the web view prefab, builds the banner,
 * and moves to View. From View, a requestData flag on the lobby invite state starts a fetch of the
 * invite summary, and the send button leads to SendInvite. SendInvite parses the typed ID and
 * starts an invite request; OnFinishInvite returns to View. bFailure links the failure and finish
 * callbacks so the success dialog is skipped after a known rejection.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendInvite : UIControllBase
{
	/// <summary>
	/// updateControll does nothing in either Wait step, so the machine holds there while a request
	/// runs.
	/// </summary>
	public enum FriendInviteStep
	{
		Init				= 0,
		View				= 1,
		SendInvite			= 2,
		WaitInvite			= 3,
		ReqInviteTopData	= 4,
		WaitInviteTopData	= 5,
	}
	private FriendInviteStep friendInviteStep;
	/// <summary>
	/// OnFailureInvite sets this for the three known rejection statuses. SendInvite clears it
	/// before every request, so an earlier failure cannot hide the next success dialog.
	/// </summary>
	private bool bFailure = false;

	private GameObject btn_send = null;
	private GameObject btn_copy = null;
	private GameObject btn_facebook = null;
	private GameObject btn_mail = null;
	private GameObject btn_twitter = null;
	
	private GameObject prefabBannerAtlas = null;
	private GameObject prefabWebView = null;
	/// <summary>
	/// Init polls this every frame and only builds the view once both Attach_ calls have supplied
	/// non-null objects.
	/// </summary>
	protected bool IsReadyInvitePregab { get { return (prefabBannerAtlas != null && prefabWebView != null); } }
	
	private UIAtlas uiAtlasBanner = null;

	private UISprite banner = null;
	private UIInput field_id = null;
	private UILabel Label_my_id_num = null;
	private UILabel Label_invite_num = null;
	private UITable  scroll_table  = null;

	private FriendInviteWebView friendInviteWebView = null;
	
	/// <summary>
	/// Kept so a repeated summary request can destroy the previous loader before a new one is
	/// added.
	/// </summary>
	private LoadJsons_GetInviteTopData ljGetInviteTopData = null;

	// 初期化時にビルダーから呼ばれる
	private void Attach_BannerAtlas(VALVORIASendMessageTelegram arg)
	{
		prefabBannerAtlas = arg.gameObject;
		// If the builder passes no object, the atlas stays null and InitView leaves the banner
		// sprite unset.
		if (prefabBannerAtlas != null)
			uiAtlasBanner = prefabBannerAtlas.GetComponent<UIAtlas>();
	}

	// 初期化時にビルダーから呼ばれる
	private void Attach_WebView(VALVORIASendMessageTelegram arg)
	{
		prefabWebView = arg.gameObject;
	}

	private void InitView()
	{
		MstDefines mdef = MstDefinesGetter.GetCommon();
		// The banner is reconfigured only when the atlas, the master defines, a non-empty sprite
		// name and the banner widget all exist. The click trigger further down is still added
		// whenever the banner widget exists.
		if (uiAtlasBanner != null && mdef != null && !string.IsNullOrEmpty(mdef.invite_banner_string) && banner)
		{
			banner.atlas = uiAtlasBanner;
			banner.spriteName = mdef.invite_banner_string;
			banner.MakePixelPerfect();
			SetButtonSetting(banner);
			// MakePixelPerfect can change the banner's size, so the table is told to lay its rows
			// out again.
			if (scroll_table != null)
				scroll_table.repositionNow = true;
		}
		if(banner) AddEventTrigger( banner.gameObject, this, "OnBannerButton" );
	}

	private void OnBannerButton()
	{
		// Each tap creates a new web view under this controller's parent. The FriendInviteWebView
		// added to it loads the page, and its close button destroys that instance.
		GameObject webview = Instantiate(prefabWebView) as GameObject;
		SetParent(webview, this.transform.parent);
		friendInviteWebView = webview.AddComponent<FriendInviteWebView>();
	}
	
	private void OnSendButton()
	{
		// This only changes the step; the input field is read on the next update, in the
		// SendInvite case.
		friendInviteStep = FriendInviteStep.SendInvite;
	}

	private void OnCopyButton()
	{
		string UserID = ParameterUserProfile.OwnerProfile.userUidD12;
		// The localized text is split on commas into title, body and button text, so it needs at
		// least three parts for indexes 0 to 2.
		string[] message = Messages.get(this.transform, "FriendInvite.CopyId", UserID).Split(',');
		AndroidTools.SetClipBoard(UserID);
		
		DialogController.setActive(new string[] { message[0], message[1] }, new Dictionary<DialogController.selector, DialogController.Customize>() {
			{ DialogController.selector.OK, new DialogController.Customize(){
					text = message[2],
					action = ()=>{
						DialogController.setActive(false, null);
					}
				}
			}
		}, DialogRequestManager.Request.RequestType.message);
	}

	private void OnTwitterButton()
	{
		// Every tap adds another APEvent_Lobby_FriendInvite component before running its tweet
		// process.
		this.gameObject.AddComponent<APEvent_Lobby_FriendInvite>().Event_Tweet_process();
	}

	/// <summary>
	/// Has no body; awakeControll hides the Facebook button and registers no trigger for it.
	/// </summary>
	private void OnFacebookButton()
	{
	}
	
	private void OnMailButton()
	{
		string UserID = ParameterUserProfile.OwnerProfile.userUidD12;
		string msg = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform,
		                          "FriendInvite.OnMailButton", UserID);
		SocialMail.Send(msg);
	}

	private void SendInvite(long uid)
	{
		// Any earlier invite loader is removed first, so only one LoadJsons_InviteUser sits on
		// this object. The callbacks are set right after the new one is added.
		LoadJsons_InviteUser lj = this.gameObject.GetComponent<LoadJsons_InviteUser>();
		if (lj != null)
			Destroy(lj);
		
		bFailure = false;
		lj = this.gameObject.AddComponent<LoadJsons_InviteUser>();
		lj.user_uid = uid;
		lj.onFinish = OnFinishInvite;
		lj.onFailure = OnFailureInvite;		
	}
	
	private void OnFailureInvite(int status)
	{
		string[] message = null;

		// Only the three listed statuses show a dialog. Any other status leaves bFailure false and
		// shows nothing here.
		switch((LoadJsons_InviteUser.DataStatus)status)
		{
		case LoadJsons_InviteUser.DataStatus.invalid_invite:
			message = Messages.get(this.transform, "FriendInvite.InvalidInvite").Split(',');
			bFailure = true;
			break;
		case LoadJsons_InviteUser.DataStatus.invalid_uid:
			message = Messages.get(this.transform, "FriendInvite.InvalidUid").Split(',');
			bFailure = true;
			break;
		case LoadJsons_InviteUser.DataStatus.already_invite:
			message = Messages.get(this.transform, "FriendInvite.AlreadyInvite").Split(',');
			bFailure = true;
			break;
		default:
			bFailure = false;
			break;
		}
		
		if (bFailure)
		{
			DialogController.setActive(new string[] { message[0], message[1] }, new Dictionary<DialogController.selector, DialogController.Customize>() {
				{ DialogController.selector.OK, new DialogController.Customize(){
						text = message[2],
						action = ()=>{
							DialogController.setActive(false, null);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
		}
	}

	private void OnFinishInvite(List<InviteUserData> parames)
	{
		// Sends the machine back to View whether or not the dialog was shown.
		if (bFailure == false)
		{
			string[] message = Messages.get(this.transform, "FriendInvite.SuccessInvite").Split(',');
			DialogController.setActive(new string[] { message[0], message[1] }, new Dictionary<DialogController.selector, DialogController.Customize>() {
				{ DialogController.selector.OK, new DialogController.Customize(){
						text = message[2],
						action = ()=>{
							DialogController.setActive(false, null);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
		}
		friendInviteStep = FriendInviteStep.View;
	}

	private void SetInviteTopData()
	{
		Dictionary<string, InviteTopData> rd = ISettingGetter<JsonData_GetInviteTopData, InviteTopData>.GetAll();
		
		// Only the first dictionary entry is used, because the loop breaks once i reaches 1.
		int i = 0;
		foreach(KeyValuePair<string, InviteTopData> ji in rd)
		{
			if (1 <= i)
				break;

			// D12 pads to twelve digits; for example, a userUid of 123 shows as "000000000123".
			Label_my_id_num.text = string.Format("{0:D12}", ji.Value.userUid);
			Label_invite_num.text = ji.Value.numInvite.ToString();
			i++;
		}
	}

	protected override void awakeControll()
	{
		// Each button is optional, and a trigger is registered only for those found.
		Transform wdg = this.getWidgetContainerTransform<UIButton>("btn_send");
		if (wdg)
		{
			btn_send = wdg.gameObject;
			AddEventTrigger( btn_send, this, "OnSendButton" );
		}

		wdg = this.getWidgetContainerTransform<UIButton>("btn_copy");
		if (wdg)
		{
			btn_copy = wdg.gameObject;
			AddEventTrigger( btn_copy, this, "OnCopyButton" );
		}

		wdg = this.getWidgetContainerTransform<UIButton>("btn_twitter");
		if (wdg)
		{
			btn_twitter = wdg.gameObject;
			AddEventTrigger( btn_twitter, this, "OnTwitterButton" );
		}

		wdg = this.getWidgetContainerTransform<UIButton>("btn_facebook");
		if (wdg)
		{
			btn_facebook = wdg.gameObject;
			btn_facebook.SetActive(false);
		}

		wdg = this.getWidgetContainerTransform<UIButton>("btn_mail");
		if (wdg)
		{
			btn_mail = wdg.gameObject;
			AddEventTrigger( btn_mail, this, "OnMailButton" );
		}

		wdg = this.getWidgetTransform<UIWidget>("field_id");
		if (wdg)
		{
			field_id = wdg.GetComponent<UIInput>();
		}

		banner = this.getWidget<UISprite>("banner");
		Label_my_id_num = this.getWidget<UILabel>("Label_my_id_num");
		UserProfile userprofile = ParameterUserProfile.OwnerProfile;
		// Shows the profile ID at once; SetInviteTopData overwrites it when the summary arrives.
		Label_my_id_num.text = userprofile.userUidD12;
		Label_invite_num = this.getWidget<UILabel>("Label_invite_num");
		scroll_table = this.gameObject.GetComponentInChildren<UITable>();
		friendInviteStep = FriendInviteStep.Init;
	}

	protected override void startControll()
	{}

	protected override void updateControll()
	{
		switch(friendInviteStep)
		{
		case FriendInviteStep.Init:
			if (IsReadyInvitePregab)
			{
				InitView();
				friendInviteStep = FriendInviteStep.View;
			}
			break;
		case FriendInviteStep.View:
			LLState_Lobby_FriendInvite additionInstance = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_FriendInvite>();
			if (additionInstance.requestData)
			{
				friendInviteStep = FriendInviteStep.ReqInviteTopData;
				// The flag is reset here, so each raise of requestData causes exactly one fetch.
				additionInstance.requestData = false;
			}
			break;
		case FriendInviteStep.ReqInviteTopData:
			if (ljGetInviteTopData != null)
				Destroy(ljGetInviteTopData);

			ljGetInviteTopData = this.gameObject.AddComponent<LoadJsons_GetInviteTopData>();
			ljGetInviteTopData.onFinish = SetInviteTopData;
			friendInviteStep = FriendInviteStep.WaitInviteTopData;
			break;
		case FriendInviteStep.WaitInviteTopData:
			break;
		case FriendInviteStep.SendInvite:
			// Empty or non-numeric input, such as "12ab", returns to View without a message.
			// "000000000123" parses to 123 and is sent.
			if (string.IsNullOrEmpty(field_id.value))
			{
				friendInviteStep = FriendInviteStep.View;
			} else {
				long targetID = 0L;
				if (long.TryParse(field_id.value, out targetID))
				{
					SendInvite(targetID);
					friendInviteStep = FriendInviteStep.WaitInvite;
				} else {
					friendInviteStep = FriendInviteStep.View;
				}
			}
			break;
		case FriendInviteStep.WaitInvite:
			break;
		}
	}

	protected override void destroyControll()
	{}
}
