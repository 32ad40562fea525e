/*
 * Manages the home screen's character and banners. HomeCharaStatus switches the home character,
 * light and camera on or off through a coroutine run on the Lobby object. Lobby_Home reloads the
 * character when the party leader changes and rebuilds the banner from a template. When the home
 * object is inactive, both actions are queued on OnCallActive instead. A countdown coroutine
 * rebuilds the home, dungeon and purchase banners after BannerReloadInterval, or sooner when a
 * flag requests it.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HomeCharaStatus
{
	public int inventoryId;
	/// <summary>
	/// Fade times are copied from the develop settings when the status is constructed.
	/// </summary>
	public float fadetime = DevelopPlayerSettings.instance.lobbyBaseUIPanelFader.fadetime;
	public float start_fadetime = DevelopPlayerSettings.instance.lobbyBaseUIPanelFader.start_fadetime;
	public float close_fadetime = DevelopPlayerSettings.instance.lobbyBaseUIPanelFader.close_fadetime;

	public GameObject character;
	public GameObject light;
	public Camera camera;
	public Vector3 default_camera_position;
	public HomeCharacterController controll;
	
	public enum inittype{
		initialize,
		firstset,
		reload
	}
	public inittype initialized;
	
	UnityEngine.Coroutine activeAction = null;
	/// <summary>
	/// The coroutine runs on the Lobby object, so it keeps running if the home object is
	/// deactivated; any running switch is stopped first, so only the latest request applies.
	/// </summary>
	public void SetHomeActive(bool bl)
	{
		if(LocationEntityBase<Lobby_Home>.getInstance())
		{
			if(this.activeAction!=null){
				LocationEntityBase<Lobby>.getInstance().StopCoroutine(activeAction);
				this.activeAction = null;
			}
			this.activeAction = LocationEntityBase<Lobby>.getInstance().StartCoroutine(_SetHomeActive(bl));
		}
	}
	IEnumerator _SetHomeActive(bool bl)
	{

		if(bl)
		{
			// Turning on waits out the sum of the three fade times plus one frame, e.g. 0.3 + 0.2
			// + 0.2 = 0.7 s; turning off happens at once.
			for(float time = fadetime+start_fadetime+close_fadetime;(time-=Time.deltaTime)>0f;){
				yield return true;
			}
			yield return true;
		}

		if(character)
			character.SetActive(bl);
		if(light)
			light.SetActive(bl);
		if(camera) 
			camera.enabled = bl;

		activeAction = null;
	}
}

public class Lobby_Home : Lobby_Basic<Lobby_Home>
{
	private LLState_Lobby_Home state;

	public HomeCharaStatus homeChara;


	public GameObject CharacterLoader;//キャラローダーー
	
	public GameObject CharacterBox;


	public enum BannerentryState{
		none,
		Entry,
		Reserve,
		Prosessing,
		Finish,
	};

	public BannerentryState	setbannerentry	= BannerentryState.none;
	

	public System.Action OnCallActive = ()=>{};
	public System.Action OnCallNonActive = ()=>{};
	private System.Action lastOnCallActive;

	[ContextMenu("Load_HomeCharacter")]
	public void Load_HomeCharacter_Reset()
	{
		Load_HomeCharacter();
	}
	public void Load_HomeCharacter()
	{
		var x = UriPrefabs.getConfigure (this.gameObject);
		// Stops when the prefab configuration is missing or has no child nodes.
		if(x==null || x.ChildNodes.Count == 0)
		{
			Debug.Log("...Load_HomeCharacter is stop from node empty");
			return;
		}//問答無用ガード
		
		if(LocationEntityBase<Lobby_Home>.getInstance().homeChara==null)
		{
			LocationEntityBase<Lobby_Home>.getInstance().homeChara = new HomeCharaStatus();
		}
		HomeCharaStatus homeChara = LocationEntityBase<Lobby_Home>.getInstance().homeChara;
		UserProfile user = ParameterUserProfile.OwnerProfile;
		// Loads when no character was set yet (id 0) or the leader's inventory id differs.
		if(homeChara.inventoryId == 0 || homeChara.inventoryId != user.inventoryLeader.inventoryId)
		{
			Debug.Log("<color=#ffffff>set SendCallActive :Load_HomeCharacter</color>");
			Action callcharacter = ()=>{
				Debug.Log("<color=#ffffff>...SendCallActive :Load_HomeCharacter</color>");
				gameObject.SetActive(true);
				Action _app = ()=>{
					string key="APEvent_Lobby_Home.Load_HomeCharacter";
					LoaderAttatch.CreateAutoComponentObjectFromIndex(gameObject,key);
					LocationEntityBase<Lobby_Home>.getInstance().homeChara.initialized = HomeCharaStatus.inittype.initialize;
				};
				// An existing controller plays its exit first and loads the new character in its
				// callback; otherwise the load runs now.
				if(LocationEntityBase<Lobby_Home>.getInstance().homeChara != null && LocationEntityBase<Lobby_Home>.getInstance().homeChara.controll != null){
					LocationEntityBase<Lobby_Home>.getInstance().homeChara.controll.CharaOut(_app);
				}else{
					_app.Invoke();
				}

			};
			SendCallActive(callcharacter);
			// Each call adds another handler that reloads on activation if the character object is
			// gone.
			OnCallActive += ()=>{
				if(!LocationEntityBase<Lobby_Home>.getInstance().homeChara.character)
				{
					callcharacter.Invoke();
				}
			};
		}else{
			Debug.Log("<color=#ffffff>skip homecharacter</color>");
		}
		
		
	}

	private static string newbannername = ".newbanner";
	[SerializeField] public GameObject originbanner;
	public GameObject originbannerline;
	public UIGrid bannergrid;

	[SerializeField] public GameObject currentbanner;


	void Attach_home_banner(VALVORIASendMessageTelegram args)
	{
		originbanner = args.gameObject;
		originbanner.SetActive (false);
		
		Load_HomeBanner ();
	}
	private System.Action setbanner = null;
	public System.Action finishLoadDungeonBannerAction = ()=>{};
	public void Load_HomeBanner(bool isNewLoad = true)
	{

		Debug.Log ("1. homebanner");
		Debug.Log("<color=#ffffff>set SendCallActive :Load_HomeBanner</color>");
		// The builder is created once and reused by every later call.
		if(setbanner == null)
		{
			setbanner = ()=>
			{
				Debug.Log ("2. homebanner");
				Debug.Log("...SendCallActive :Load_HomeBanner");
				string key="APEvent_Lobby_Home.Load_HomeBanner";
				this.setbannerentry = BannerentryState.Prosessing;

				if(originbanner)
				{
					// The old banner's scrollbar listeners are cleared before it is destroyed and
					// replaced by a new copy of the template.
					if(currentbanner)
					{
						var scrollview = currentbanner.GetComponentInChildren<UIScrollView>();
						if(scrollview && scrollview.verticalScrollBar)
						{
							scrollview.verticalScrollBar.onChange = new List<EventDelegate>();
						}
						GameObject.DestroyImmediate(currentbanner);
						currentbanner = null;
					}
					currentbanner = FactoryPrefab.Create(originbanner,newbannername);

					// A marker object sits in the progress list until
					// finishLoadDungeonBannerAction removes it; that action then replaces itself
					// with a no-op, so it runs once per build.
					GameObject o = new GameObject ("._LoadHomeBanner");
					GameObject _LoadHomeBanner = FactoryPrefab.Initialize (o, currentbanner);
					LocationEntityBase<Lobby_Home>.getInstance ().AddProgressList (_LoadHomeBanner);

					this.finishLoadDungeonBannerAction = ()=>{
						LocationEntityBase<Lobby_Home>.getInstance().RemoveProgressList (_LoadHomeBanner);
						GameObject.Destroy(_LoadHomeBanner);
						this.setbannerentry = BannerentryState.Finish;
						finishLoadDungeonBannerAction = ()=>{};
						Debug.LogWarning ("3. homebanner");
					};

					if(currentbanner!=null && currentbanner.activeInHierarchy)
					{
						LoaderAttatch.CreateAutoComponentObjectFromIndex(currentbanner,key);
					}else{
						Debug.LogError("missing banner gameobject!");
					}

				}

			};
		}

		// With isNewLoad false and the banner finished, nothing is built. An active object builds
		// now, and a pending Reserve is left alone. Otherwise the build is marked Reserve and
		// queued on OnCallActive.
		if(!isNewLoad && setbannerentry == BannerentryState.Finish )
		{
			Debug.LogWarning ("bannerbox finished");
		}else if(gameObject.activeInHierarchy)
		{
			setbannerentry = BannerentryState.Entry;
			setbanner.Invoke();
		} else if (setbannerentry == BannerentryState.Reserve) {
			Debug.LogWarning ("bannerbox already entry");
		}else{
			setbannerentry = BannerentryState.Reserve;
			LocationEntityBase<Lobby_Home>.getInstance().OnCallActive += setbanner;
		}
		// Every call starts another reloadBanner countdown on the Lobby object.
		if (LocationEntityBase<Lobby> .getInstance ()) {
			LocationEntityBase<Lobby> .getInstance ().StartCoroutine (reloadBanner());
		}
	}

	public bool reloadnow = false;
	public bool reloadui = false;
	public bool reloadable_bannerinfo = false; //bannerのreloadが可能か

	/// <summary>
	/// Counts BannerReloadInterval down frame by frame, stopping early when reloadui or reloadnow
	/// is set. reloadable_bannerinfo is set only when the stop was not through reloadui. Both flags
	/// are then cleared and the banners reloaded; Load_HomeBanner starts the next countdown, so the
	/// cycle repeats.
	/// </summary>
	public IEnumerator reloadBanner()
	{
		float reloadtime = LoaderSetting.instance.BannerReloadInterval;
		while ((reloadtime -= Time.deltaTime) > 0f) {
			if(reloadui){
				Debug.LogWarning ("reload banner @ reloadUI");
				break;
			}
			if (reloadnow) {
				Debug.LogWarning ("reload banner @ reload now");
				break;
			}
			yield return true;
		}
		if(!reloadui)reloadable_bannerinfo = true;
		reloadui = false;
		reloadnow = false;
		Load_HomeBanner();
		APEvent_Lobby_Dungeon.LoadDungeonBanner (true);
		APEvent_PurchaseSelectProduct.LoadPurchaseBanner ();
		yield break;
	}

	/// <summary>
	/// Runs the action now when the home object is active; otherwise it saves the current
	/// OnCallActive and appends the action. A null action while inactive restores the saved
	/// delegate.
	/// </summary>
	void SendCallActive(Action act)
	{
		if(LocationEntityBase<Lobby_Home>.getInstance().gameObject.activeSelf)
		{
			act.Invoke();
		}else if(act == null){
			OnCallActive = lastOnCallActive;
		}else{
			lastOnCallActive = OnCallActive;
			OnCallActive += act;
		}
	}


}
