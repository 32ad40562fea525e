/*
 * Looks up another user by the numeric id typed into an input field, then shows that user in a
 * result panel or shows a warning dialog. The search button replaces any
 * LoadJsons_SearchUserFromUid component on this object with a new one. The new component gets
 * OnDataStatus as its status callback and OnSearchResult as its finish callback. OnDataStatus sets
 * bWarningDialog, and OnSearchResult checks it, so a reported status keeps the result panel
 * hidden. Prefabs arrive through the Attach_* message handlers before any result or detail can be
 * built.
 */
using UnityEngine;

public class FriendSearch : UIControllBase
{
	private GameObject prefabSearchResult = null;
	private GameObject prefabDetail = null;
	private GameObject prefabCardUp = null;
	private GameObject prefabSkillWin = null;
	private GameObject prefabCard = null;

	private UILabel	Label_my_id = null;
	private UIInput field_id = null;
	private GameObject btn_search = null;
	private FriendSearchResult searchResult = null;

	/// <summary>
	/// Builds a FriendUnitDetail and a hidden CardUpWindow as siblings of this screen under its
	/// parent, links them, gives the detail the unit data, and then hides this screen. Only
	/// prefabDetail is checked; prefabCardUp is instantiated as given.
	/// </summary>
	public void CreateDetail(TrnMonster trnMonster)
	{
		if (prefabDetail) {
			GameObject inst;
			inst = Instantiate (prefabDetail) as GameObject;
			SetParent (inst, transform.parent);

			FriendUnitDetail fud = inst.AddComponent<FriendUnitDetail> ();

			inst = Instantiate (prefabCardUp) as GameObject;
			SetParent (inst, transform.parent);
			CardUpWindow cuw = inst.AddComponent<CardUpWindow>();
			cuw.SetView (false);
			fud.SetCardUpWindow (cuw);

			MonsterJoin mj;
			mj = new MonsterJoin ();
			mj.trn = trnMonster;
			// The master data comes from trnMonster.mst here, whereas FriendSearchResult.SetIcon
			// looks it up by inventoryId.
			mj.mst = trnMonster.mst;
			fud.SetMonsterJoin (mj);

			fud.SetViewLockButton (false);
			fud.SetBackObject (gameObject);	// 検索画面から開くのでActiveFalseすることでトップへ戻ってしまう

			// Hiding comes after SetBackObject, so the detail's back button can reactivate this
			// object.
			NGUITools.SetActive (gameObject, false);
		}
	}

	/// <summary>
	/// Holds the last status reported by OnDataStatus and is reset to 0 at the start of each
	/// search.
	/// </summary>
	private int searchUserFromUidStatus = 0;
	private LoadJsons_SearchUserFromUid searchUserFromUid = null;
	private FindFriendData findFriendData = null;
	private void OnSearchButton()
	{
		long uid;
		// Input that does not parse as a long, such as "abc" or more digits than a long can hold,
		// makes the button do nothing.
		if (long.TryParse (field_id.value, out uid)){
			searchUserFromUidStatus = 0;
			// Clearing the flag lets a new search show its result even after an earlier search
			// produced a warning.
			bWarningDialog = false;
			searchUserFromUid = gameObject.GetComponent<LoadJsons_SearchUserFromUid> ();
			// An earlier loader is destroyed and replaced, so each search gets a fresh component
			// with its own uid and callbacks.
			if (searchUserFromUid) {
				Destroy (searchUserFromUid);
			}
			searchUserFromUid = gameObject.AddComponent<LoadJsons_SearchUserFromUid> ();
			searchUserFromUid.user_uid = uid;
			searchUserFromUid.onNotFound = OnDataStatus;
			searchUserFromUid.onFinish = OnSearchResult;
		}
	}

	private bool	bWarningDialog;
	/// <summary>
	/// Maps the loader status to a message key. Each message is a comma-separated string: fields 0
	/// and 1 are the dialog texts and field 2 is the yes-button label, so it needs at least three
	/// fields. An unknown status clears the flag and shows nothing.
	/// </summary>
	private void OnDataStatus(int status)
	{
		searchUserFromUidStatus = status;
		string[] msgParam = null;
		switch ((LoadJsons_SearchUserFromUid.DataStatus)status) {
		case LoadJsons_SearchUserFromUid.DataStatus.not_found:
			msgParam = Messages.get (transform, "FriendSearch.NotFound").Split (',');
			bWarningDialog = true;
			break;
		case LoadJsons_SearchUserFromUid.DataStatus.friend_already:
			msgParam = Messages.get (transform, "FriendSearch.FriendAlready").Split (',');
			bWarningDialog = true;
			break;
		case LoadJsons_SearchUserFromUid.DataStatus.friend_request_already:
			msgParam = Messages.get (transform, "FriendSearch.FriendRequestAlready").Split (',');
			bWarningDialog = true;
			break;
		default:
			bWarningDialog = false;
			break;
		}
		if (msgParam != null && bWarningDialog) {
			var custom = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize> (){
				{DialogController.selector.singleYesButton,new DialogController.Customize(){
						text=msgParam[2],
						action=()=>{DialogController.setActive(false);}
					}},
			};
			// The single yes button only closes the dialog.
			DialogController.setActive (
				new string[] { msgParam [0], msgParam [1] },
				custom
			);
		}
	}

	private void OnSearchResult(FindFriendData findData)
	{
		// If OnDataStatus already reported a status for this search, the finish callback is
		// ignored and no result panel appears.
		if (bWarningDialog) {
			return;
		}

		findFriendData = findData;

		// The result panel is built once and reused by later searches; building it needs both
		// prefabSearchResult and prefabCard to be set.
		if (prefabSearchResult && prefabCard && searchResult == null) {
			GameObject inst;
			inst = Instantiate (prefabSearchResult) as GameObject;
			SetParent (inst, gameObject);
			searchResult = inst.AddComponent<FriendSearchResult> ();
		}
		if (searchResult != null) {
			NGUITools.SetActive (searchResult.gameObject, true);
			searchResult.SetFriendData (findFriendData);
		}
	}

	/// <summary>
	/// Each Attach_* handler stores the prefab carried by the telegram's gameObject.
	/// </summary>
	protected void Attach_SearchResultPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSearchResult = arg.gameObject;
	}
	protected void Attach_DetailPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabDetail = arg.gameObject;
	}
	private void Attach_CardUpPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabCardUp = arg.gameObject;
	}
	protected void Attach_CardPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabCard = arg.gameObject;
	}
	private void Attach_SkillWinPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSkillWin = arg.gameObject;
	}

	protected override void awakeControll()
	{
		Transform tranBtn = getWidgetTransform<UIWidget> ("btn_search");
		if (tranBtn) {
			btn_search = tranBtn.gameObject;
			AddEventTrigger (btn_search, this, "OnSearchButton", "onClick");
		}
		Transform tranInput = getWidgetTransform<UIWidget>("field_id");
		if (tranInput) {
			field_id = tranInput.GetComponent<UIInput>();
		}

		// Pads the owner's uid with zeros to 12 digits, so 345 is shown as 000000000345.
		Label_my_id = getWidget<UILabel> ("Label_my_id");
		UserProfile my_profile = ParameterUserProfile.OwnerProfile;
		Label_my_id.text = string.Format ("{0:D12}", my_profile.userUid);
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
	}

	protected override void destroyControll()
	{
	}
}
