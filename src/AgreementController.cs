/*
 * Drives a single agreement dialog. Awake stores the live instance statically, and Attach receives
 * telegrams that hand it the window panel, message label, submit button and webview button. Once
 * all four are wired, the dialog deactivates itself until setActive shows it. Submit runs the
 * callback given to setActive, which always ends by closing the dialog with the OUT animation, and
 * the webview button opens a web banner state.
 */
using UnityEngine;

public class AgreementController : DialogController {
	private enum ObjectTypes{
		None , Window , Label , Submit , Webview
	}

	private static AgreementController instance;
	[SerializeField] private UILabel label;
	[SerializeField] private UIPanel panel;
	[SerializeField] private GameObject submit;
	[SerializeField] private GameObject webview;
	[SerializeField] private string webview_name;
	public 	System.Action callback = () => { Debug.LogWarning("blank event..."); };

	public static AgreementController getInstance(){ return instance; }

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {

	}
	
	public void hidden()
	{
		NGUIUtil_TweenController.Begin( instance.Hidden() , string.Empty );
	}

	private void Attach(VALVORIASendMessageTelegram args)
	{
		string[] sets = args.Parameter.Trim().Split(',');
		// The parameter is "Type" or "Type,name"; Enum.Parse throws when the first part names no
		// ObjectTypes value.
		ObjectTypes types = (ObjectTypes)System.Enum.Parse(typeof(ObjectTypes),sets[0].Trim());

		switch(types)
		{
			case ObjectTypes.Window:panel = args.gameObject.GetComponentInChildren<UIPanel>();setBool(ECC_Animator_Controll.types.STOP);panel.alpha = 0.0f;break;
			case ObjectTypes.Label:label = args.gameObject.GetComponentInChildren<UILabel>();break;
			case ObjectTypes.Submit:submit = args.gameObject;LPDNGUI.AddEventTrigger(submit,this,"Event_Select_Submit","onClick");break;
			// For a parameter like "Webview,terms" the banner subcategory becomes "terms"; without
			// a second part the earlier name is kept.
			case ObjectTypes.Webview:webview = args.gameObject;LPDNGUI.AddEventTrigger(webview,this,"Event_Select_Webview","onClick");if(sets.Length > 1){webview_name = sets[1].Trim();}break;
		}

		if(label && panel && submit && webview)
		{
			instance.gameObject.SetActive(false);
		}
	}

	private void Event_Select_Submit()
	{
		callback();
	}

	private void Event_Select_Webview()
	{
		BannerList args = new BannerList();
		args.SubCategory = webview_name;
		BackGroundFrame.additive_state = new LLState_WebPageBanner(args);
	}

	static string message()
	{
		return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform,"AgreementController.message");
	}
	
	public static void setActive( bool bl , string[] message = null , System.Action act = null )
	{
		if( instance == null ){ return; }

		instance.callback = act;
		// The close step is appended after act, so a null act still leaves a callback that closes
		// the dialog.
		instance.callback += ()=>{ setActive(false,null,null); };
		instance.gameObject.SetActive(true);

		if(bl) { instance.setBool(ECC_Animator_Controll.types.IN ); }
		else   { instance.setBool(ECC_Animator_Controll.types.OUT,()=>{ instance.gameObject.SetActive(false); },true ); }
	}

}
