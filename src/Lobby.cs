/*
 * Runs the lobby's background work once the lobby's loaders finish. AutoComponentPostAction queues
 * two steps. The first schedules a loop that reloads the owner profile and checks for new asset
 * bundles every ASSETBUNDLE_CHECK_INTERVALTIME seconds, and after new assets load a dialog sends
 * the game back through the login check. The second reads the banner list to decide whether a raid
 * is open and, if it is, adds the raid JSON loaders and posts the raid news once they load. The
 * loop also restarts when the app regains focus or resumes, if a full interval has passed since
 * the last pass.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class Lobby : LocationDefault<Lobby>
{
	public string currentChildStateName = "";

	public int progressfinishall_checkframe = -1;
	public int progressfinishall_checkresult = -1;
	[SerializeField] bool isLobbyLoadEnd = false;
	[SerializeField] public bool isQeustContinue = false;
	[SerializeField] public bool mSelectPrevEnable = false;
	public bool	setMask	=	true;
	public int changeStateFrame = -1;
	public string changestate;
	[SerializeField] bool _NowAssetBundleCheckingOrNearTimeChecked = false;
	[SerializeField] bool isJumpToTitled = false;
	[SerializeField] float lastTotalTimeSpan = 0;
	[SerializeField] DateTime lastReloadAssetBundleDate = new DateTime();
	[SerializeField] DateTime lastAssetBundleCheckTime = new DateTime();
	public bool NowAssetBundleCheckingOrNearTimeChecked {
		// True while the flag is set, or for ASSETBUNDLE_CHECK_INTERVALTIME seconds after the last
		// assignment. The setter stamps the time on every assignment, so setting it to false also
		// starts a new quiet window.
		get { return this._NowAssetBundleCheckingOrNearTimeChecked || (DateTime.Now - lastAssetBundleCheckTime).TotalSeconds < LoaderSetting.instance.ASSETBUNDLE_CHECK_INTERVALTIME; }
		set 
		{ 
			this._NowAssetBundleCheckingOrNearTimeChecked = value; 
			this.lastAssetBundleCheckTime = DateTime.Now;
		}
	}
	void ReloadAssetBundleInvoke()
	{
		this.StartCoroutine ("ReloadAssetBundle");
	}

	public override void AutoComponentPostAction()
	{
		// The hash code and current time make the key distinct per object and call; the raid
		// entries extend it with suffixes.
		string key = "Lobby.AutoComponentPostAction." + GetHashCode () +"."+Time.time;
		Func<bool> isEnd = ()=>{
			if(LLState_Lobby.isProgressFinishAll())return true;
			return false;
		};

		Action endAc = ()=>{
			AssetBundleDLFromXML.NewAssetLoadedReset();
			// Invoke can only call a method by name, so the first reload pass starts one interval
			// after the lobby finishes loading, through ReloadAssetBundleInvoke.
			this.Invoke("ReloadAssetBundleInvoke",LoaderSetting.instance.ASSETBUNDLE_CHECK_INTERVALTIME);
			
			
			// OnApplicationFocus and OnApplicationPause do nothing until this is set.
			isLobbyLoadEnd = true;
			Debug.Log("************** isLobbyLoadEnd **************");

			return;
		};


		QueboxCollection.createQueboxAndAddQue(key,isEnd, endAc);
		// A raid is held while its event banner is up: the raid's data loads for the raid screens.
		QueboxCollection.createQueboxAndAddQue(key + ".raid", () => checkReadRaidList () != ChechRaidResponse.wait, () => {
			// The queue waited until the check stopped answering wait; the flag records whether it
			// then answered open.
			APEvent_Lobby_DungeonRaidTop.mIsRaidExec = checkReadRaidList () == ChechRaidResponse.open;
			if (APEvent_Lobby_DungeonRaidTop.mIsRaidExec) {
				addJsons_RaidInfo ();
				// The home's news tells of the raid once its data is in.
				QueboxCollection.createQueboxAndAddQue(key + ".raidinfo", isFinished_RaidInfo, APEvent_Lobby_DungeonRaidTop.createRaidInfomationMessage);
			}
		});
		

		base.AutoComponentPostAction ();
	}





	void _ReloadAssetBundleCallback()
	{
		// Assigning false also restamps lastAssetBundleCheckTime, so the property keeps reporting
		// true for another interval.
		NowAssetBundleCheckingOrNearTimeChecked = false;
		Debug.Log ("AssetBundleDLFromXML.instance.NewAsset.Count :{0}", AssetBundleDLFromXML.instance.NewAsset.Count);
		if (AssetBundleDLFromXML.isNewAssetLoaded) {
			
			// The dialog text is one message split on commas; confirming closes it and runs an
			// asset-bundle waiting state whose completion moves to the login check.
			DialogController.setActive (Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform,"Lobby._ReloadAssetBundleCallback").Split(new char[]{','}), () => {
				DialogController.setActive (false);
				BackGroundFrame.additive_state = new LLState_AssetBundleWaiting(()=>{
					BackGroundFrame.next_state = new LLState_LoginCheck (LLState_LoginCheck.ProcessMode.None);
				},null,false); 
			});

		}
	}
	void JumpToTitleOfParameteUserProfile()
	{

		DialogController.setActive (Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform,"Lobby.JumpToTitleOfParameteUserProfile").Split(new char[]{','}), () => {
			DialogController.setActive (false);
			BackGroundFrame.next_state = new LLState_LoginCheck (LLState_LoginCheck.ProcessMode.None);
		});
	}




	void OnApplicationFocus(bool focusStatus)
	{
		if (!isLobbyLoadEnd)return;
		if(!isMustReload())return;
		if (focusStatus)
		{
			
			// Stopping by name before starting keeps a single reload loop running.
			this.StopCoroutine ("ReloadAssetBundle");
			this.StartCoroutine ("ReloadAssetBundle");
		}

	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!isLobbyLoadEnd)return;
		if(!isMustReload())return;
		if (!pauseStatus)
		{
			this.StopCoroutine ("ReloadAssetBundle");
			this.StartCoroutine ("ReloadAssetBundle");
		}
	}

	/// <summary>
	/// Records the seconds since the last reload pass and reports whether they exceed the interval,
	/// e.g. interval 300 and 310 s elapsed gives true. Before any pass the default date lies far in
	/// the past, so the result is true.
	/// </summary>
	bool isMustReload()
	{
		TimeSpan timeSpan = DateTime.Now - lastReloadAssetBundleDate;
		this.lastTotalTimeSpan = (float)timeSpan.TotalSeconds;
		if(this.lastTotalTimeSpan >LoaderSetting.instance.ASSETBUNDLE_CHECK_INTERVALTIME)return true;
		return false;
	}

	/// <summary>
	/// Each pass stamps the time, polls once a second while a dialog is shown or a stream is
	/// loading, then reloads the owner profile and waits for it. The loop ends on a jump to the
	/// title, which happens once because of isJumpToTitled, or when new assets are already loaded;
	/// otherwise it starts a bundle check if none ran recently, then sleeps one interval.
	/// </summary>
	IEnumerator ReloadAssetBundle()
	{
		if(Account.IsTutorial)
		{
			yield break;
		}

		while(true){

			Debug.Log ("* check.ReloadAssetBundle");

			lastReloadAssetBundleDate = DateTime.Now;

			while(DialogController.IsActiveDialog || LoadStreamAccessManager.isLoading()){
				yield return new WaitForSeconds (1f);
			};

			OwnerProfileManager.Reload (false);
			// Yielding a non-null value waits one frame before isFinishReload is polled.
			yield return true;
			while(!LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload()){
				yield return true;
			}
			if(isJumpToTitled)break;
			if(ParameterUserProfile.isJumpToTitle()){
				isJumpToTitled = true;
				JumpToTitleOfParameteUserProfile();
				break;
			}

			// After new assets load, the loop stops; _ReloadAssetBundleCallback's dialog handles
			// the restart.
			if(AssetBundleDLFromXML.isNewAssetLoaded)break;
			if(!NowAssetBundleCheckingOrNearTimeChecked){
				NowAssetBundleCheckingOrNearTimeChecked = true;
				UtilityAssetBundleLoading.ReadyAtDefaultOrTutorial(_ReloadAssetBundleCallback);
				Debug.Log ("...ReloadAssetBundle called");
				
			}
			yield return new WaitForSeconds (LoaderSetting.instance.ASSETBUNDLE_CHECK_INTERVALTIME);
		}
	}

#region IAnyLoadJsonUser<Lobby>
	protected override ILoadStreamUserCollection<Lobby> getLSUserCollectionClass()
	{
		return (collection as ILoadStreamUserCollection<Lobby>);
	}
	/// <summary>
	/// Built on first read and bound to this object; getLSUserCollectionClass casts it to the typed
	/// collection.
	/// </summary>
	object _collection = null;
	object collection {
		get {
			if(_collection==null){
				var cls= new LSUser_Lobby<Lobby>();
				cls.gameObject = gameObject;
				_collection = cls;
			}
			return _collection;
		}
	}

	public enum ChechRaidResponse
	{
		close,
		/// <summary>
		/// wait means the lobby loaders or the banner list have not finished loading yet.
		/// </summary>
		wait,
		open
	}
	public Type[] Jsons_RaidList()
	{
		return new Type[]{
			typeof(LoadJsons_RaidInfo),
			typeof(LoadJsons_RaidBossList),
		};
	}

	/// <summary>
	/// A loader is added only when the component is absent, so repeated calls never duplicate it.
	/// </summary>
	public void addJsons_RaidInfo()
	{
		foreach (var item in Jsons_RaidList()) {
			if(gameObject != null)
			{
				var jw = gameObject.GetComponent(item);
				if(jw == null)
				{
					gameObject.AddComponent(item);
				}
			}
		}
	}
	public bool isJsonsFinished()
	{
		return getLSUserCollectionClass().isFinished();
	}
	/// <summary>
	/// Loaders that are not attached count as finished, as does a missing gameObject; the result is
	/// false only when an attached loader is still loading.
	/// </summary>
	public bool isFinished_RaidInfo()
	{
		foreach (var item in Jsons_RaidList()) {
			if(gameObject && gameObject.GetComponent(item))
			if(! (gameObject.GetComponent(item) as ILoadStreamUser).isLoaded())
			{
				return false;
			}
		}
		return true;
	}

	public ChechRaidResponse checkReadRaidList(){
		// Waits for the lobby's own loaders (LSUser_Lobby) before reading banners.
		if(getLSUserCollectionClass() == null)return ChechRaidResponse.wait;;
		if(! getLSUserCollectionClass().isFinished())return ChechRaidResponse.wait;
		return CheckReadRaidList();
	}
	
	/// <summary>
	/// Returns wait until the banner list is loaded, then open as soon as any Event-category banner
	/// has GroupType 2 and Order 2, else close. For example, event banners (1,2) then (2,2) give
	/// open at the second.
	/// </summary>
	public static ChechRaidResponse CheckReadRaidList(){
		if(!LoadJsons_BannerList.GetInstance())return ChechRaidResponse.wait;
		if(!LoadJsons_BannerList.GetInstance().isLoaded())return ChechRaidResponse.wait;
		var coll = LoadJsons_BannerList.getBanner ().Where(c=>c.Value.Category == BannerList.CategoryEnum.Event.ToString());
		if(coll.Count()>0)
		{
			var list = coll.Select(c=>c.Value);
			foreach (var item in list) {
				Debug.Log ("--->> checkReadRaidList [ GroupType={0} : Order={1} ]",item.GroupType,item.Order);
				if(item.GroupType == 2 && item.Order == 2)
				{
					return ChechRaidResponse.open;
				}
			}
		}
		return ChechRaidResponse.close;
	}
#endregion
	
}

/// <summary>
/// The extra JSON loaders the lobby waits on through its collection.
/// </summary>
public class LSUser_Lobby<T> : ILoadStreamUserCollection<T>
{
	
	public override System.Type[] List()
	{
		return new Type[]{
			typeof(LoadJsons_LobbyOtherMenus),
			typeof(LoadJsons_MotionSetting),
		};
	}
}
