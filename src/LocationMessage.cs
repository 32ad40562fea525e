/*
 * Runs asset-bundle downloads through location entities. UtilityAssetBundleLoading.Reload<T>
 * clears and reloads the IAssetBundleDL<T> entity, appends the caller's callback to
 * OnFinishConfigureAction and sets AddPreAction to load the XML bundle list.
 * AutoComponentPreActionFinished later runs that pre-action once and registers the download with
 * QueboxCollection, gated on download.isLoaded(). When download.get completes, loadFinish sets
 * isLoadedOfAllAssets and calls OnFinishConfigureAction. The static Reload, Ready and related
 * entry points differ only in the IAssetBundleReloadSetting they pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Normal-play loader: it downloads the content id from LoaderSetting.assetbundle_content_id under
/// the base class's category.
/// </summary>
public class AssetBundleLoading : IAssetBundleDL<AssetBundleLoading> {
	public AssetBundleLoading(){}
	[ContextMenu("Assetbundle.Reload")]void OnEditorReload(){
		Reload (() => {
			Debug.Log ("execute reload ! ");
		});
	}
	protected override string content_id ()
	{
		return LoaderSetting.assetbundle_content_id;
	}

	protected override void loadFinish ()
	{
		base.loadFinish ();
	}
}

/// <summary>
/// Tutorial loader: it uses the builtin content id and the Builtin list category. The download
/// gauge shows only when a DialogLoadingController exists and its isAllDownload is set.
/// </summary>
public class AssetBundleTutorialLoading : IAssetBundleDL<AssetBundleTutorialLoading> {

	public AssetBundleTutorialLoading(){}
	[ContextMenu("Assetbundle.Reload")]void OnEditorReload(){
		Reload (() => {
			Debug.Log ("execute reload ! ");
		});
	}
	public override bool view_information ()
	{
		return DialogLoadingController.getInstance () != null && DialogLoadingController.getInstance ().isAllDownload;
	}
	protected override string content_id ()
	{
		return LoaderSetting.assetbundle_content_builtinid;
	}
	public override string getCategory(){
		return LoaderSetting.AssetBundleListNameType.Builtin.ToString();
	}

	protected override void loadFinish ()
	{
		base.loadFinish ();
	}
}
public class AssetBundleWaiting : LocationDefault<AssetBundleWaiting> {
	public AssetBundleWaiting(){}
	/// <summary>
	/// A null name makes LoaderAttatch.LoadConfigure call its callback at once, without loading any
	/// configuration.
	/// </summary>
	public override string AutoComponentName(){
		return null;
	}
	public override void setMessageTable()
	{
	}
}

public abstract class IAssetBundleDL<T>:LocationDefault<T>  where T:class{
	/// <summary>
	///  Assets 更新フラグ
	/// </summary>
	public bool UpdateOnAssetBundle=false;
	public IAssetBundleReloadSetting LoadSetting;
	/// <summary>
	/// Guards AutoComponentPreActionFinished so the pre-action and startDownload run only on the
	/// first call after AddPreAction is set.
	/// </summary>
	bool isAddPreActionCalled=false;

	public Action AddPreAction;
	protected abstract string content_id();
	public AssetBundleDLFromXML download;
	public Action OnFinishConfigureAction=new Action( ()=>{} );

	public bool isLoadedOfAllAssets=false;

	protected IAssetBundleDL(){
	}
	public virtual bool view_information(){
		return true;
	}
	public override string AutoComponentName(){
		return null;
	}
	public override void setMessageTable()
	{
	}
	public virtual string getCategory(){
		if (LoaderSetting.instance.isUse_Current_AssetBundleList_NameString) {
			return LoaderSetting.instance.Current_AssetBundleList_NameString;
		}
		return LoaderSetting.instance.Current_AssetBundleList_Name.ToString ();
	}

	/// <summary>
	/// 事前処理完了するまでに必要な処理.
	/// 基本的に処理はなく、デフォルト処理のDataDownloadのみだが、AssetBundleLoadingの場合は事前に処理が必要になる
	/// </summary>
	/// <returns><c>true</c>, if component pre action finished was autoed, <c>false</c> otherwise.</returns>
	public override bool AutoComponentPreActionFinished ()
	{
		// AddPreAction is assigned by UtilityAssetBundleLoading.Reload<T>. Until then the
		// pre-action phase is reported as unfinished.
		if (AddPreAction == null)
			return false;
		
		// On the first call it runs the list setup, starts the download and still returns false.
		// Only on later calls does the base class decide.
		if (isAddPreActionCalled == false) {
			isAddPreActionCalled = true;

			AddPreAction ();	//assetbundle config の初期化処理があればここ
			startDownload ();	//前処理が完了したら、ダウンロード開始

			return false;
		} else {
			return base.AutoComponentPreActionFinished ();
		}
	}

	void startDownload(){
		var callback=new Action(()=>{
			if(UtilityAssetBundleLoading.develop){
				Debug.Log("* * * * * * {0} / isTUtorial: {1} ...callback of AssetBundleLoading.AutoComponentPreAction() * * * * * *",typeof(T),Account.IsTutorial);
			}
			// download.get runs only after the list setup has finished loading. On completion
			// loadFinish fires first, then LoadBase.maskEnable is turned on.
			download.get (()=>{ loadFinish ();LoadBase.maskEnable=true;} , content_id(), LoaderSetting.assetbundle_node ,LoadSetting);
		});
		// The queue key is this instance's hash code, and the callback is gated on
		// download.isLoaded().
		QueboxCollection.createQueboxAndAddQue (this.GetHashCode ().ToString (), () => download.isLoaded () == true, callback);
	}

	protected virtual void loadFinish(){
		// isFinish reads this flag. OnFinishConfigureAction includes every callback that Reload<T>
		// appended.
		isLoadedOfAllAssets=true;
		Debug.Log ("finished of AssetBundleDLFromXML {0}",content_id());
		OnFinishConfigureAction ();
	}

	public static bool isFinish{
		// True when no instance of T exists, or when the instance has finished loading all assets.
		get{ return LocationEntityBase<T>.getInstance() != null && ( LocationEntityBase<T>.getInstance() as IAssetBundleDL<T> ).isLoadedOfAllAssets  || LocationEntityBase<T>.getInstance()==null ;}
	}
	//設定読み込み後に進む
	public static void Reload(Action cb , Action er=null){
		// Server list with AllReloadAsset. The other entry points pick server or local and
		// AllReloadAsset, ListDownloadOnly or UpdateAssetOnly in the combinations their names
		// show.
		UtilityAssetBundleLoading.Reload <T>(cb,er, new IAssetBundleReloadSetting(true,IAssetBundleReloadSetting.loadType.AllReloadAsset));
	}
	//更新を行わない。最低限のアセット準備(設定ファイル読み込みのみ)　HDD利用上限を使うと非効率のため内容量をセーブしたい時に
	public static void Ready(Action cb , Action er=null){
		UtilityAssetBundleLoading.Reload <T>(cb,er, new IAssetBundleReloadSetting(true,IAssetBundleReloadSetting.loadType.ListDownloadOnly));
	}

	//アセット更新と必要最低限の準備を行う。  空フォルダを用意した後、データ更新を行いたい時に
	public static void UpdateAndReady(Action cb , Action er=null){
		UtilityAssetBundleLoading.Reload <T>(cb,er,new IAssetBundleReloadSetting(true,IAssetBundleReloadSetting.loadType.UpdateAssetOnly));
	}
	//ローカルリストの準備(最低限) APKにあるリストを利用する。起動速度優先の時
	public static void ReadyLocal(Action cb , Action er=null){
		UtilityAssetBundleLoading.Reload <T>(cb,er,new IAssetBundleReloadSetting(false,IAssetBundleReloadSetting.loadType.ListDownloadOnly));
	}
	//完全更新(最新リストに更新後、部分更新、ロード)
	public static void ReloadLocal(Action cb , Action er=null){
		UtilityAssetBundleLoading.Reload <T>(cb,er,new IAssetBundleReloadSetting(false,IAssetBundleReloadSetting.loadType.AllReloadAsset));
	}
}
[Serializable]
public class IAssetBundleReloadSetting{
	public bool fromServer=true;
	public bool isOriginAccess = true;
	public enum loadType{
		AllReloadAsset		,//通常設定
		UpdateAssetOnly		,//アセット更新のみ  最新リストファイルのダウンロード/アセットファイルの更新/ロードのみ     ネットダウンロード+書き込み
		ListDownloadOnly	,//リストダウンロードのみ 起動時に一度リストをとれていればよい場合     ネットダウンロードのみ
		EverytimeNewAsset	,
	}
	public enum accessFrom{
		DownloadList	,//ダウンロードリストで指定された場所から取りに行く。終了したら、CONFIGに
		FactoryAsset	,//別途指定する
	}
	
	public loadType type;
	public accessFrom access;
	public bool isCacheAccesss=true;
	public bool isShowGauge=false;
	public Action<ABundleHundler,AssetBundleDLFromXML.AddDownloadType> AddList;
	

	public List<string> names=new List<string>();
	public Dictionary<string, ABundleHundler> entries=new Dictionary<string, ABundleHundler>();
	public List<ABundleHundler> fromxml=new List<ABundleHundler>();
	public bool isReady=false;
	public Action callback;
	public bool isStarted=false;
	public bool isLoaded=false;
	/// <summary>
	/// isCacheAccesss stays true only when LoaderSetting enables ASSETBUNDLE_isLoginAtReady.
	/// </summary>
	public IAssetBundleReloadSetting(bool f=true , IAssetBundleReloadSetting.loadType isload =IAssetBundleReloadSetting.loadType.AllReloadAsset){
		fromServer = f;
		type = isload;
		//ログイン前のレディだけ
		if(LoaderSetting.instance.ASSETBUNDLE_isLoginAtReady ==false)
			isCacheAccesss=false;
	}
}




public static class UtilityAssetBundleLoading{
	static float clearcache_sleeptime_default=1.5f;
	/// <summary>
	/// Countdown for checkCacheReady, reset to the 1.5 second default on each run.
	/// </summary>
	static float clearcache_sleeptime=0.0f;

	public static bool develop{
		get{ return LoaderSetting.instance.Debug_LoadStreaming;	}
	}
	
   	public static bool isCleanCache = false;
   	/// <summary>
   	/// Sets the hide list and shows the loading state, then clears the cache directory on the
   	/// BackGroundFrame coroutine. Next it deletes the saved bundle list and reboots. The reboot
   	/// action calls Caching.CleanCache and waits for checkCacheReady before continuing the boot.
   	/// </summary>
   	public static void CleanCache(){

		isCleanCache = true;
		LoadBase.isLoadingObjectHiddenList.Clear ();
		LoadBase.isLoading (true , "CleanCache");
		BackGroundFrame bg =LocationEntityBase<BackGroundFrame>.getInstance();
		Action CleanAction=new Action(()=>{
			
			SaveGameList<ABSettingFormat,ABSettingSaveJsonData>.Delete ();
			Action<Action> Reboot=(exec)=>{
				Debug.Log ("CleanCache.callback");
				Caching.CleanCache ();
				var R=new Action(()=>{
					Debug.Log ("finished Caching.CleanCache()");
					exec();
				});
				boot.StartCoroutine(checkCacheReady(R));
			
			};
			boot.Reboot (Reboot);
		});
		
		bg.StartCoroutine(ClearNowCheck (CleanAction));

   	}
	static IEnumerator ClearNowCheck(Action callback){
		AssetBundleCacheIO.ClearNow (true);
		// Polls once per frame until AssetBundleCacheIO reports the directory as cleared.
		while (AssetBundleCacheIO.isDirectoryCreard () == false) {
			yield return true;
		}
		callback ();
	}
	static OnBoot boot{
		get{ return GameObject.FindObjectOfType<OnBoot>(); }
	}
	static IEnumerator checkCacheReady(Action callback){
		clearcache_sleeptime=clearcache_sleeptime_default;
		while (true) {
			// The countdown is decremented on every frame before Caching.ready is checked. At 60
			// fps it takes about 90 frames, and the callback waits longer if the cache is not
			// ready by then.
			if(	(clearcache_sleeptime-=Time.deltaTime) <0  &&	Caching.ready==true){
				callback();
				break;
			}
			yield return true;
		}
	}
	
	
	public static void ClearLocation(){
		// Account.IsTutorial picks between the tutorial and normal loader, here and in the three
		// helpers below.
		if (Account.IsTutorial)
			LocationEntityBase<AssetBundleTutorialLoading>.ClearLocation ();
		else
			LocationEntityBase<AssetBundleLoading>.ClearLocation ();
	}
	public static void ReloadAtDefaultOrTutorial(Action callback,Action error=null){
		if (Account.IsTutorial)
			IAssetBundleDL<AssetBundleTutorialLoading>.Reload (callback,error);
		else
			IAssetBundleDL<AssetBundleLoading>.Reload (callback,error);
	}
	public static void ReadyAtDefaultOrTutorial(Action callback,Action error=null){
		if (Account.IsTutorial)
			IAssetBundleDL<AssetBundleTutorialLoading>.Ready (callback,error);
		else
			IAssetBundleDL<AssetBundleLoading>.Ready (callback,error);
	}
	public static void UpdateAndReadyAtDefaultOrTutorial(Action callback, Action error=null){
		if (Account.IsTutorial)
			IAssetBundleDL<AssetBundleTutorialLoading>.UpdateAndReady (callback ,error);
		else
			IAssetBundleDL<AssetBundleLoading>.UpdateAndReady (callback ,error);
	}
	public static void Reload<T> (Action cb, Action OnMissingConfig,IAssetBundleReloadSetting setting) where T:class
	{
		if (develop) {
			Debug.Log("call Reload @ {0}/ isLoadAsset :{1}, fromServer: {2}" ,typeof(T) , setting.type , setting.fromServer);
		}

		// OnLoadedConfig always starts null, so it becomes an empty action and then gets the
		// logging handler. A null OnMissingConfig is replaced the same way, so LoadXml never
		// receives a null delegate.
		Action OnLoadedConfig = null;
		if (OnLoadedConfig == null)
			OnLoadedConfig = () => {			};
		if (OnMissingConfig == null)
			OnMissingConfig = () => {			};

		OnLoadedConfig += () => {
			if(develop) Debug.Log (".OnLoadedConfig @ "+typeof(T));
		};
		OnMissingConfig += () => {
			if(develop) Debug.LogError (".OnMissingConfig @ "+typeof(T));
		};

			
		//一度初期化
		LocationEntityBase<T>.ClearLocation ();

		//開始
		var instance = LocationEntityBase<T>.LoadLocation (()=>{}) as IAssetBundleDL<T>;
		// Appended rather than assigned, so the finish actions already on the instance still run.
		instance.OnFinishConfigureAction += cb;
		// The setting, gauge flag and list load are deferred into the pre-action. They run the
		// first time AutoComponentPreActionFinished sees AddPreAction set.
		instance.AddPreAction = () => {
			instance.LoadSetting = setting;
			instance.LoadSetting.isShowGauge = instance.view_information ();
			Debug.Log("********* instance.download {0}, {1}",typeof(T) ,AssetBundleDLFromXML.getController(typeof(T))); 
			instance.download =AssetBundleDLFromXML.getController(typeof(T));
			// The list comes from the server only when both setting.fromServer and
			// IS_RELEASE_BUNDLE are true, otherwise the local list is used.
			instance.download.LoadXml (setting.fromServer && LoaderSetting_Method.IS_RELEASE_BUNDLE , instance.getCategory () , OnLoadedConfig, OnMissingConfig);
		};
	}

	public static void BackgroundLoadFromCache(Action entried,Action callback){
		// Clearing first gives each background load a fresh BootAssetManager.
		LocationEntityBase<BootAssetManager>.ClearLocation ();
		var Printmsg=new Action(()=>{
			return;
		});
		var x = LocationEntityBase<BootAssetManager>.LoadLocation (Printmsg);
		// Method groups are assigned, not arrays, so the bundle names are read only when
		// BootAssetManager calls them.
		x.preloadlist = AssetBundleCollectionOnPreload;
		x.assetlist = AssetBundleCollectionOnBoot;
		x.OnAssetEntried = entried;
		x.OnFinished = callback;
		x.Execute ();
	}
	public static string[] AssetBundleCollectionOnPreload(){

		return AssetBundleDLFromXML.getAssetOnPreload ().Select (c => c.name).ToArray ();
	}
	public static string[] AssetBundleCollectionOnBoot(){
		// With builtin assets in use, the tutorial boot-frame list is returned instead of the
		// normal one.
		if (LoaderSetting_Method.isUseBuiltinAssets ()) {
			return AssetBundleDLFromXML.getAssetOnBootFrame_Tutorial ().Select (c => c.name).ToArray ();

		} else {
			return AssetBundleDLFromXML.getAssetOnBootFrame ().Select (c => c.name).ToArray ();
		}
	}
}
