/*
 * Builds a paged gacha selection screen: it turns the gacha settings into one page per gacha
 * group, clones a page template for each, lays the pages out 1280 units apart in a wrap view, and
 * adds a tab per page. Banner prefabs are loaded from asset bundles by coroutine_initRecommendView
 * into tmpList, and coroutine_ResettingOption waits for that load before building pages and
 * handing each page the banners whose SubCategory matches its group. The current page index lives
 * on the Lobby_Gasha entity, so tabs, wrap view and arrow buttons all read and write the same
 * value. Both coroutines guard against re-entry with flags and are started on lobby entities.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GachaTopMenu : UIControllBase
{
	/// <summary>
	/// One page per gacha group; settings sharing a groupId are merged into one instance by
	/// addPageData, which fills the single-draw and multi-draw slots.
	/// </summary>
	public class PageData
	{
		public UIToggle pageTab;
		public GameObject gachaObj;
		public int cmpId;
		public string description;

		/// <summary>
		/// Taken from onceGacha first, then moreGacha, and -1 when neither is set, so a page with
		/// no settings yet matches no real group.
		/// </summary>
		public int groupId{ get { return ( onceGacha != null ) ? onceGacha.groupId : ( moreGacha != null ) ? moreGacha.groupId : -1; } }
		public int gachaId{ get { return ( onceGacha != null ) ? onceGacha.gachaId : ( moreGacha != null ) ? moreGacha.gachaId : -1; } }
		public string cmpName;
		public Gachasetting onceGacha = null;
		public Gachasetting moreGacha = null;
		public Gachasetting onceGacha_back = null;
		public GetGachaPrizeList gachaPrizeList = null;
	};

	public class RecommendData
	{
		public GameObject mView;
	}

	/// <summary>
	/// Banner object that has been loaded but not yet placed; mPos keeps the position given at load
	/// time so it can be restored after reparenting.
	/// </summary>
	public class TempRecommendData
	{
		public GameObject mObj;
		public Vector3 mPos;
		public BannerList mBL;
		/// <summary>
		/// Set once a page takes the object; untaken objects are destroyed at the end of
		/// coroutine_ResettingOption.
		/// </summary>
		public bool mMove;
	}

	private UIUtil_WebView _webview;
	private UISprite _webviewarea;

	private ECC_IntervalsPlacement						tabIntervals;
	private UIToggle									pageToggleOrigin;

	private bool										gridRepositionFinish;
	/// <summary>
	/// Index in this list is the page number used by nowPage, the tabs and the wrap view centre id.
	/// </summary>
	private List<PageData>								pageList;
	private List<RecommendData>							viewList;
	private List<TempRecommendData>						tmpList;
	private GachaTop									gachaTop;
	/// <summary>
	/// Maps gachaId / 100 to the hidden page template that gets cloned for that kind of page; keys
	/// 0 and 1 share the same template.
	/// </summary>
	private Dictionary<int, GameObject>					resDic;
	/// <summary>
	/// Loader per bundle name, kept so a loaded callback can release its asset after cloning.
	/// </summary>
	private Dictionary<string, FactoryAssetFromAssetBundle<GameObject> >	bundleCache;

	private GameObject									top;
	private GameObject									prefab_layout_base;

	private GameObject									warp_view;
	private ECC_WrapView								warp_view_cmp;

	private static GachaTopMenu							instance;
	/// <summary>
	/// Static, so it survives rebuilding this menu; true while banners load, and
	/// coroutine_ResettingOption waits on it.
	/// </summary>
	public static bool									moveInitRecommendView		= false;
	/// <summary>
	/// Page index of the first charge page built in the last rebuild, or -1; used only for the home
	/// tutorial.
	/// </summary>
	private static int stomePage =-1;
	/// <summary>
	/// Written by haveTicket as a side effect and read by event_ticket, so the ticket count always
	/// refers to the last setting checked.
	/// </summary>
	public static int check_ticket_id=0;
	
	/// <summary>
	/// Reads 0 and ignores writes when no Lobby_Gasha entity exists, so the page can be lost
	/// between screens without that entity.
	/// </summary>
	public static int nowPage
	{
		get
		{
			return (LocationEntityBase<Lobby_Gasha>.getInstance()) ? LocationEntityBase<Lobby_Gasha>.getInstance().nowPage : 0;
		}
		set
		{
			Debug.LogWarning("change nowPage : {0}",value);
			if (LocationEntityBase<Lobby_Gasha>.getInstance())
			LocationEntityBase<Lobby_Gasha>.getInstance().nowPage = value;
		}
	}
	private bool						moveResettingOption	= false;

	public static readonly string		categoryStr = "Gacha";

	/// <summary>
	/// Relies on instance, which is only assigned in startControll.
	/// </summary>
	public static PageData NowPageData {
		get { return instance.GetNowPageData();}
	}
	public static void SetPageData(PageData pd)
	{
		if(instance)	{
			instance.SetNowPageData(pd);
		}
	}

	public static void ReCheckOnce()
	{
		if(instance)	{
			instance.RecheckOnce();
		}
	}

	/// <summary>
	/// Null until startControll has run on a menu.
	/// </summary>
	public static GachaTopMenu getInstance()
	{
		return instance;
	}

	/// <summary>
	/// Stores the layout prefab that OnDetail clones.
	/// </summary>
	private void Attach_Instance(VALVORIASendMessageTelegram arg)
	{
		Debug.Log("Attach_Instance {0}",arg.gameObject);
		prefab_layout_base = arg.gameObject;
	}

	/// <summary>
	/// Sets up templates and the wrap view; pages themselves are only built later by
	/// ResettingOption.
	/// </summary>
	protected override void awakeControll()
	{
		Debug.Log(" -----------> GachaTopMenu : [{0}]", this.gameObject.name);

		gachaTop = transform.parent.GetComponent<GachaTop>();

		gameObject.AddComponent<APEvent_Lobby_Gasha>();
		gameObject.AddComponent<APEvent_Lobby>();

		pageList				= new List<PageData>();

		// The tab template is moved up two parent levels and far off screen, so cloned tabs are
		// not laid out alongside it.
		pageToggleOrigin 		= getWidgetContainer<UIToggle>("page");
		SetParent(pageToggleOrigin.gameObject, pageToggleOrigin.transform.parent.gameObject.transform.parent.gameObject);
		pageToggleOrigin.transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);

		tabIntervals			= findMonoBehaviour<ECC_IntervalsPlacement>("tab");
		if(tabIntervals.gameObject)
		{
			GachaReloadController tmp = tabIntervals.gameObject.transform.GetComponent<GachaReloadController> ();
			if(tmp == null)
			{
				tabIntervals.gameObject.AddComponent<GachaReloadController> ();
			}
		}
		tabDisp(false);
		
		Transform ts			= findTransform("page_shift");
		GachaTopSide ts_gts = null;
		if(ts)
		{
			ts_gts=ts.gameObject.AddComponent<GachaTopSide>();
			ts_gts.SetGachaTopMenu(this);
		}

		ts						= findTransform("wrap_view");
		if(ts)
		{
			warp_view			= ts.gameObject;
			warp_view_cmp		= warp_view.GetComponent<ECC_WrapView>();
			if(warp_view_cmp)
			{
				// Matches the 1280-unit spacing used when placing pages and banners, so each wrap
				// view item is one page.
				warp_view_cmp.itemSize = 1280;
				warp_view_cmp.switchRate = 0.08f;
				warp_view_cmp.returnRatio = 0.2f;
				warp_view_cmp.onNewCenter      = OnCenterItem;
			}
		}

		bundleCache			= new Dictionary<string, FactoryAssetFromAssetBundle<GameObject>>();
		resDic				= new Dictionary<int, GameObject>();

		// Each template is lifted two parents up, out of the wrap view, so it stays a hidden
		// source that is never counted as a page.
		ts						= findTransform("page_charge");
		if(ts)
		{
			SetParent(ts.gameObject, ts.transform.parent.gameObject.transform.parent.gameObject);
			resDic.Add(1, ts.gameObject);
			resDic.Add(0, ts.gameObject);
		}
		ts						= findTransform("page_charge_step");
		if(ts)
		{
			SetParent(ts.gameObject, ts.transform.parent.gameObject.transform.parent.gameObject);
			resDic.Add(4, ts.gameObject);
		}
		ts						= findTransform("page_event");
		if(ts){
			SetParent(ts.gameObject, ts.transform.parent.gameObject.transform.parent.gameObject);
			resDic.Add(2, ts.gameObject);
		}
		ts						= findTransform("page_no_charge");
		if(ts)
		{
			SetParent(ts.gameObject, ts.transform.parent.gameObject.transform.parent.gameObject);
			resDic.Add(3, ts.gameObject);
		}

		// Templates stay inactive; NGUITools.SetActive on each clone in coroutine_ResettingOption
		// is what makes a page visible.
		foreach(KeyValuePair<int, GameObject> c in resDic)
		{
			NGUITools.SetActive(c.Value.gameObject, false);
		}

		viewList				= new List<RecommendData>();
		tmpList					= new List<TempRecommendData>();

		_webviewarea            = getWidget<UISprite>("banner");

		if(pageToggleOrigin.gameObject != null){
			// The template is hidden after a 0.2 s delay rather than at once.
			pageToggleOrigin.gameObject.AddComponent<Timer>().WaitForCallback(0.2f, ()=>NGUITools.SetActive(pageToggleOrigin.gameObject, false));
		}
	}
	
	/// <summary>
	/// The static accessors are no-ops (or null) until this runs.
	/// </summary>
	protected override void startControll()
	{
		instance = this;
	}

	/// <summary>
	/// The startMenu flag is consumed once, so the settings request is sent a single time per
	/// request.
	/// </summary>
	protected override void updateControll()
	{
		LLState_Lobby_Gasha state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_Gasha>();

		if((state.startMenu == true) && gachaTop) {
			gachaTop.SendMessage("ReqGachasetting");
			state.startMenu = false;
		}
	}
	
	protected override void destroyControll()
	{
	}

	/// <summary>
	/// Called by the wrap view when a swipe settles; keeps the tab selection in step with the
	/// centred page.
	/// </summary>
	private void OnCenterItem(int centerId)
	{
		if(0 <= centerId && centerId < pageList.Count) {
			if(pageList[centerId].pageTab) {
				pageList[centerId].pageTab.value = true;
			}
		}
		// nowPage is written even when centerId is out of range, in which case GetNowPageData
		// returns null.
		nowPage = centerId;
	}

	/// <summary>
	/// Starts one asset bundle load per banner in the Gacha category, then yields until the loader
	/// lock clears and finally releases moveInitRecommendView.
	/// </summary>
	public IEnumerator coroutine_initRecommendView()
	{
		BannerList myBanner = null;

		foreach (string bundle in LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == categoryStr ).Select(c=>c.Value.Bundle ).ToArray())
		{
			UIAtlas[] bannerAtlas		= new UIAtlas[1];
			FactoryAssetFromAssetBundle<GameObject> asset = new FactoryAssetFromAssetBundle<GameObject>();
			Debug.Log("----------[{0}]",bundle);
			
			// Runs when a bundle finishes loading; name is the bundle name, used to find the
			// banner entry it belongs to.
			asset.callback = delegate(string name, GameObject obj)
			{
				if (!obj) return;
				foreach(var bnr in LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == categoryStr ).Select(c=>c.Value ).ToArray()) {
					if(bnr.Bundle != name)	continue;
					myBanner = bnr;
					break;
				}
				
				// With no matching banner entry, the loaded object is not cloned.
				if(myBanner == null)	return;
				foreach(var bnr in LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == categoryStr ).Select(c=>c.Value ).ToArray()) {
					if(bnr.Attachments == null)	continue;
					for (int i=0;i<bnr.Attachments.Count;i++) {
						Debug.Log("=====> [{0}]/[{1}]/[{2}]",bnr.Bundle,bnr.Attachments[i].AttachmentPath,name);
					}
				}
				GameObject _anim_bar = null;
				if(myBanner.Attachments != null) {
					for (int i=0;i<myBanner.Attachments.Count;i++) {
						if(myBanner.Attachments[i].AttachmentType != "Animation") continue;
						_anim_bar = FactoryPrefab.Create(obj, this.gameObject);
						if(_anim_bar == null) 	continue;
						// Placed at the x slot the next page would take, based on how many pages
						// exist at load time.
						_anim_bar.transform.localPosition = new Vector3(1280.0f * pageList.Count, 0.0f, 0.0f);
						// For animation banners the bundle asset is released straight after
						// cloning.
						if(bundleCache[name] != null) {
							bundleCache[name].Release(obj);
						}
						break;
					}
				}
				if(_anim_bar == null) {
					_anim_bar = FactoryPrefab.Create(obj, this.gameObject);
					if(_anim_bar != null) {
						_anim_bar.transform.localPosition = new Vector3(1280.0f * pageList.Count, 0.0f, 0.0f);
					}
				}
				
				if(_anim_bar != null) {
					tmpList.Add(new TempRecommendData()
					            {
						mObj = _anim_bar, 
						mPos = _anim_bar.transform.localPosition, 
						mBL  = myBanner, 
					});
				}
			}; 
			
			bundleCache[bundle] = asset;
			LLState_Lobby_Gasha state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_Gasha>();
			// asset.Create is given this menu and the stage asset object held by the gacha lobby
			// state.
			if(asset.Create(LLBundle.StageAsset_Tort, bundle, this, true, state.getLocalObject<LLBundle_StageAsset>()) == false) {
				// A failed load stops further loads from being started.
				break;
			}
		}
		// Gives at least one frame before checking the lock, so loads started above are counted.
		yield return true;
		while (FactoryAssetFromAssetBundle<GameObject>.isLock())	yield return true;

		moveInitRecommendView	= false;
	}

	/// <summary>
	/// The static flag makes a second call return at once while a load is still running.
	/// </summary>
	public void initRecommendView()
	{
		if(moveInitRecommendView) return;
		moveInitRecommendView		= true;
		
		clearRecomendList();

		if (LocationEntityBase<Lobby_Gasha>.getInstance ()) {
						LocationEntityBase<Lobby_Gasha>.getInstance ().StartCoroutine (coroutine_initRecommendView ());
				}
	}

	private void clearRecomendList()
	{
		foreach(var rd in viewList)
		{
			if(rd.mView)
			{
				GameObject.Destroy(rd.mView);
			}
		}
		viewList.Clear();
	}
	
	public void OnDetail()
	{
		GameObject obj			= Instantiate(prefab_layout_base) as GameObject;

		SetParent(obj, base.gameObject);

		var p					= obj.AddComponent<GachaTopDetail>();
		
		p.SetParam(GetNowPageData());
	}

	private void OnBuy()
	{
		base.SendMessage("Event_Select_StoneShop");
	}

	/// <summary>
	/// Called from a banner; an empty or non-numeric SubCategory leaves gachaId at 0, which
	/// _PageJump treats as the first page.
	/// </summary>
	public static void PageJump(BannerList myBanner)
	{
		GachaTopMenu gtm = GachaTopMenu.getInstance();
		int gachaId = 0;
		
		if (!string.IsNullOrEmpty(myBanner.SubCategory)){
			int.TryParse(myBanner.SubCategory, out gachaId);
		}
		Debug.Log("on banner: {0}, {1}", gtm, gachaId);
		

		if(gtm) {
			gtm.PageJump(gachaId);
		}
	}

	/// <summary>
	/// Runs on the Lobby entity, so the jump can wait across frames until pages are built.
	/// </summary>
	public void PageJump(int gachaId)
	{
		LocationEntityBase<Lobby>.getInstance().StartCoroutine(_PageJump(gachaId));
	}

	public IEnumerator _PageJump(int gachaId)
	{
		// Waits for pages, for general loading, then per page for its tab and settings, and for
		// any rebuild to finish, before comparing ids.
		while(pageList.Count == 0) {
			yield return true;
		}

		while(LoadBase.isLoading()){
			yield return true;
		}

		int page = 0;
		Debug.Log ("check gacha @ {0} : {1}", gachaId,pageList.Count);
		foreach(var pg in pageList)
		{
			while(!pg.pageTab) 		yield return true;
			while(pg.onceGacha == null && pg.moreGacha == null) 	yield return true;
			
			while(moveResettingOption)	yield return true;
			Debug.Log ("....gacha check @ {0} / {1}/ {2}/ {3}/ {4}", gachaId, pg.gachaId, pg.cmpName, nowPage, pageList.Count);
			// gachaId 0 matches the first page checked; otherwise the first page whose gachaId
			// equals it, e.g. page 2 when pageList[2].gachaId is the one asked for.
			if(pg.gachaId == gachaId || gachaId==0) {
				nowPage = page;

				Debug.Log(" ! gacha PageJump @ {0} / {1}/ {2}/ {3}", gachaId, pg.cmpName, nowPage, pageList.Count);

				SetPage(nowPage);
				if(warp_view_cmp)
				{
					warp_view_cmp.SetCenterId(nowPage);
					warp_view_cmp.WrapContent(false);
				}

				break;
			}
			page++;
		}
	}
 
	/// <summary>
	/// Wraps around: with 3 pages, moving left from 0 gives 2; with one page nothing happens.
	/// </summary>
	private void OnLeftPage()
	{
		if(1 < pageList.Count) {
			nowPage--;
			if(nowPage < 0) {
				nowPage = pageList.Count - 1;
			}
			SetPage(nowPage);
			if(warp_view_cmp)
			{
				warp_view_cmp.SetCenterId(nowPage);
				warp_view_cmp.WrapContent(false);
			}
		}
	}
	
	/// <summary>
	/// Wraps around: with 3 pages, moving right from 2 gives 0.
	/// </summary>
	private void OnRightPage()
	{
		if(1 < pageList.Count) {
			nowPage++;
			if(pageList.Count <= nowPage) {
				nowPage = 0;
			}
			SetPage(nowPage);
			if(warp_view_cmp)
			{
				warp_view_cmp.SetCenterId(nowPage);
				warp_view_cmp.WrapContent(false);
			}
		}
	}

	/// <summary>
	/// Destroys the cloned page bodies and tabs before the list is emptied, so a rebuild starts
	/// from no pages.
	/// </summary>
	private void ClearItem()
	{
		pageList.ForEach(delegate(PageData obj) {
			if((obj.pageTab != null) && (obj.pageTab.gameObject)) {
				Destroy(obj.pageTab.gameObject);
			}
			if(obj.gachaObj) {
				Destroy(obj.gachaObj);
			}
		});
		pageList.Clear();
	}

	private void GachaSettingUpdate()
	{
		if(gachaTop) {
			gachaTop.SendMessage("ReqGachasetting");
		}
	}

	/// <summary>
	/// Returns all settings ordered by groupId with charge settings first, then charge_step, then
	/// the rest; keys are four-digit sequence numbers, e.g. the third entry is "0002".
	/// </summary>
	public static Dictionary<string, Gachasetting> getSortList()
	{
		Dictionary<string, Gachasetting> sortDic = new Dictionary<string, Gachasetting>();
		int temp_key = 0;

		Dictionary<string, Gachasetting> godic = ISettingGetter<JsonData_Gachasetting, Gachasetting>.GetAll()
			.OrderBy(x => x.Value.groupId).ToDictionary(c=>c.Key, c=>c.Value);
		string[] s_godic = godic.Keys.ToArray();
		
		// Kind is gachaId / 100, e.g. 412 gives 4; matched entries are removed so later passes
		// skip them.
		foreach(string key in s_godic)
		{
			if(godic.ContainsKey(key))
			{
				Gachasetting value2 = godic[key];
				int rances = value2.gachaId/100;
				if(rances==GachaTopType.charge)
				{
					godic.Remove(key);
					sortDic.Add(string.Format("{0:0000}", temp_key++), value2);
				}
			}
		}
		
		foreach(string key in s_godic)
		{
			if(godic.ContainsKey(key))
			{
				Gachasetting value2 = godic[key];
				int rances = value2.gachaId/100;
				if(rances==GachaTopType.charge_step)
				{
					godic.Remove(key);
					sortDic.Add(string.Format("{0:0000}", temp_key++), value2);
				}
			}
		}

		// The key array is rebuilt so the last pass walks only what the first two left.
		s_godic = godic.Keys.ToArray();
		foreach(string key in s_godic)
		{
			if(godic.ContainsKey(key))
			{
				Gachasetting value = godic[key];
				sortDic.Add(string.Format("{0:0000}", temp_key++), value);
			}
		}

		return sortDic;
	}

	/// <summary>
	/// Merges one setting into a page and returns the same page.
	/// </summary>
	public static PageData addPageData(PageData pd, Gachasetting gs)
	{
		// True when the given slot is still empty; the first argument is unused by the check.
		Func<Gachasetting, Gachasetting, bool> predicate = (g, setting) => setting == null;

		Debug.Log("...gacha : name: {0}/ gs.Value.groupId: {5} / costType: {1} / onceGacha: {2}/ moreGacha: {3}/ isTicketGacha: {4}/ {6}/ {7}", gs.name, gs.costType, (predicate(gs, pd.onceGacha)), predicate(gs, pd.moreGacha), GachaTopItem.isTicketGacha(gs), gs.groupId, gs.startDate, gs.endDate);

		if (!string.IsNullOrEmpty(gs.description)){
			pd.description = gs.description;
		}
		// A ticket gacha always takes the single-draw slot, moving any earlier setting into
		// onceGacha_back so RecheckOnce can restore it.
		if (GachaTopItem.isTicketGacha(gs)) {
			if(pd.onceGacha != null) {
				pd.onceGacha_back = pd.onceGacha;
			}
			pd.onceGacha = gs;
		} else if ( gs.dischargeNumber > 1) {
			if (predicate(gs, pd.moreGacha)) {
				pd.moreGacha = gs;
			}
		} else {
			if(predicate(gs, pd.onceGacha)) {
				pd.onceGacha = gs;
			} else {
				// If onceGacha is already set, gs is not stored; onceGacha_back takes the existing
				// onceGacha.
				if(pd.onceGacha != null) {
					pd.onceGacha_back = pd.onceGacha;
				}
			}
		}
		return pd;
	}

	/// <summary>
	/// Returns a new list on each read, or null when the profile has no item list.
	/// </summary>
	public static List<GetItemUserData> itemList
	{
		get
		{
			return ParameterUserProfile.OwnerProfile.userItemList == null ? null : ParameterUserProfile.OwnerProfile.userItemList.ToList();
		}
	}
	
	private GetItemUserData event_ticket
	{
		get
		{
			// Looks up the owned item whose id is check_ticket_id, or null if none is held.
			return (itemList != null) && (itemList.Where (c => c.item_id==check_ticket_id ).Count () > 0) ? itemList.Find(c => c.item_id==check_ticket_id) : null;
		}
	}

	private int event_ticketnum
	{
		get
		{	
			return event_ticket == null ? 0 : event_ticket.num;
		}
	}

	/// <summary>
	/// True only for a setting priced in tickets where the owned count covers the price, e.g. price
	/// 1 with 0 held gives false.
	/// </summary>
	protected bool haveTicket(Gachasetting setting)
	{
		UserProfile uprof = ParameterUserProfile.OwnerProfile;
		if (uprof != null && setting != null && setting.PriceType == "Ticket"){
			check_ticket_id = setting.itemId;
			return setting.Price <= event_ticketnum;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds all pages from the current settings, then tabs and wrap view, and selects aNowPage
	/// or page 0 if it is out of range.
	/// </summary>
	public IEnumerator coroutine_ResettingOption(int aNowPage)
	{
		Dictionary<string, Gachasetting> sortDic = getSortList();

		while(moveInitRecommendView)	yield return true;
		// A rebuild already running causes this one to be dropped rather than queued.
		if(moveResettingOption == true) 	yield break;
		
		moveResettingOption = true;
		Debug.Log("==== <color=#FF6070>coroutine_ResettingOption</color> ==== ");
		ClearItem();

		// count is the index of the next page to create, which equals pageList.Count - 1 right
		// after each Add, so pageList[count] is the new page.
		int count = 0;
		int count_ofs = -1;
		stomePage=-1;
		foreach(var gs in sortDic)
		{
			count_ofs++;
			// A setting whose group already has a page is merged into that page instead of
			// creating another.
			var data = pageList.Find(obj => obj.groupId == gs.Value.groupId);
			if (data == null)
			{

				int rofs = gs.Value.gachaId/100;
				
				// Settings whose kind has no template get no page.
				if(!resDic.ContainsKey(rofs))	{
					Debug.Log("-----------> [coroutine_ResettingOption] not Found : rofs [{0}]", rofs);
					continue;
				}

				data = new PageData();

				// Event pages are created only when the player holds enough of the required
				// ticket.
				if (rofs == GachaTopType.event_ && !haveTicket (gs.Value)) {
					continue;
				}

				pageList.Add(data);
				
				var rs					= resDic[rofs];
				var body				= FactoryPrefab.Create(rs, warp_view);
				pageList[count].gachaObj = body;
				pageList[count].cmpId = rofs;
				body.transform.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				NGUITools.SetActive(pageList[count].gachaObj, true);
				
				// Pages sit side by side, e.g. page 3 at x = 3840.
				pageList[count].gachaObj.transform.localPosition = new Vector3(1280.0f * count, 0.0f, 0.0f);
				
				// The index prefix in the name keeps pages in order when the wrap view sorts by
				// name.
				pageList[count].gachaObj.name   = string.Format("sort.{0:d4}_{1}", count, pageList[count].gachaObj.name);

				switch(rofs)
				{
				case GachaTopType.charge:
				{
					GachaTopItemCharge tmp	= body.GetComponent<GachaTopItemCharge>();
					if (!tmp) {
						tmp					= body.AddComponent<GachaTopItemCharge>();
					}
					tmp.SetGachaTopMenu(this);
					tmp.mGroup = gs.Value.groupId;
					if(stomePage==-1)	stomePage=count;

					break;
				}
				case GachaTopType.charge_add:
				{
						GachaTopItemCharge tmp	= body.GetComponent<GachaTopItemCharge>();
						if (!tmp) {
								tmp					= body.AddComponent<GachaTopItemCharge>();
						}
						tmp.SetGachaTopMenu(this);
						tmp.mGroup = gs.Value.groupId;
						break;
				}
				case GachaTopType.event_:
				{
						GachaTopItemEvent tmp	= body.GetComponent<GachaTopItemEvent>();
						if (!tmp) {
								tmp					= body.AddComponent<GachaTopItemEvent>();
						}
						tmp.SetGachaTopMenu(this);
						tmp.mGroup = gs.Value.groupId;

						break;
				}
				case GachaTopType.no_charge:
				{
					GachaTopItemNoCharge tmp	= body.GetComponent<GachaTopItemNoCharge>();
					if (!tmp) {
						tmp					= body.AddComponent<GachaTopItemNoCharge>();
					}
					tmp.SetGachaTopMenu(this);

					tmp.mGroup = gs.Value.groupId;
					break;
				}
				case GachaTopType.charge_step:
				{
					GachaTopItemCharge tmp	= body.GetComponent<GachaTopItemCharge>();
					if (!tmp) {
						tmp					= body.AddComponent<GachaTopItemCharge>();
					}

					tmp.SetGachaTopMenu(this);
					tmp.mGroup = gs.Value.groupId;

					break;
				}
				}

				// The page's banner placeholder is hidden and replaced by loaded banners whose
				// SubCategory equals the page's groupId as text.
				Transform wv			= pageList[count].gachaObj.transform.FindChild("banner");
				if(wv)
				{
					NGUITools.SetActive(wv.gameObject, false);
					for(int i=0;i<tmpList.Count;i++)
					{
						if(tmpList[i].mMove) continue;
						if(tmpList[i].mBL.SubCategory != gs.Value.groupId.ToString()) continue;
						GachaTopItem cmp = body.GetComponent<GachaTopItem>();
						if(cmp)
						{
							GachaTopItem.baseRecommendData rd = new GachaTopItem.baseRecommendData();
							rd.mCharId = -1;
							// State holds a character id; when empty or not a number the id stays
							// -1.
							if(!string.IsNullOrEmpty(tmpList[i].mBL.State))
							{
								try
								{
									rd.mCharId = Int32.Parse(tmpList[i].mBL.State);
								}
								catch(FormatException)
								{
									rd.mCharId = -1;
								}
							}

							Debug.Log("========== [{0}]  CharID {1} ==========", i, rd.mCharId);
							rd.mObj = tmpList[i].mObj;
							rd.mObj.transform.localPosition = tmpList[i].mPos;
							cmp.AddRecommendData(rd);
							tmpList[i].mMove = true;
							// Moved next to the placeholder so the banner shows inside this page.
							SetParent(tmpList[i].mObj, wv.gameObject.transform.parent.gameObject);
						}
					}
				}
				count++;
			}				
			// Runs for new and existing pages alike, so every setting of the group ends up in the
			// page data.
			data = addPageData(data, gs.Value);
		}
		
		// Banners not claimed by any page are hidden and destroyed.
		for(int i=0;i<tmpList.Count;i++)
		{
			if(tmpList[i].mMove) continue;
			NGUITools.SetActive(tmpList[i].mObj, false);
			GameObject.Destroy(tmpList[i].mObj);
		}

		// Waits a frame before sorting the wrap view.
		yield return true;
		if(warp_view_cmp)
		{
			warp_view_cmp.SortBasedOnScrollMovement();
			warp_view_cmp.SetCenterIdReload();
			warp_view_cmp.WrapContent(false);
		}

		// One tab per page, cloned from the template; the page's item component then gets its page
		// data and recommend data.
		for(int pg = 0; pg < pageList.Count; pg++)
		{	
			UIToggle		tgl = Instantiate( pageToggleOrigin ) as UIToggle;
			tgl.name	 	    = string.Format("page{0:00}", pg);
			pageList[pg].pageTab= tgl;
			SetParent(tgl.gameObject, tabIntervals.gameObject);
			NGUITools.SetActive(tgl.gameObject, true);
			SetPageData(pg);
			var body = pageList[pg].gachaObj;
			GachaTopItem cmp = body.GetComponent<GachaTopItem>();
			if(cmp)
			{
				cmp.initRecommendData();
			}
		}
		// Tabs stay hidden until RepositionCoroutine has repositioned them.
		tabDisp(false);

		nowPage = (aNowPage >= pageList.Count) ? 0 : aNowPage;
		SetPage(nowPage);
		refreshUIPanelStatic();
		ResetRecommendInfo();
			
		if(warp_view_cmp)
		{
			warp_view_cmp.SortAlphabetically();
						
						// During the home tutorial the centred page becomes the first charge page
						// when there is one.
						if(APEvent_PlayerGuide.IsHomeTutorial()){

								if(stomePage!=-1)	nowPage=stomePage;
								warp_view_cmp.mBrockTach=true;
						}
			warp_view_cmp.SetCenterId(nowPage);
			warp_view_cmp.WrapContent(false);
		}
				
		// Cleared last, so _PageJump and another rebuild wait until pages, tabs and centre id are
		// all set.
		moveResettingOption = false;
	}

	/// <summary>
	/// Does nothing when no Lobby_Gasha entity exists.
	/// </summary>
	public void ResettingOption(int aNowPage=0)
	{
		if (LocationEntityBase<Lobby_Gasha>.getInstance())
				{
						LocationEntityBase<Lobby_Gasha>.getInstance().StartCoroutine(coroutine_ResettingOption(aNowPage));
				}
	}

	/// <summary>
	/// Banner load starts first, so the rebuild waits for it and keeps the current page.
	/// </summary>
	private void Resetting()
	{
		initRecommendView();
		ResettingOption(nowPage);
	}

	/// <summary>
	/// Refreshes recommend data and buttons on every page; the charge kinds share
	/// GachaTopItemCharge.
	/// </summary>
	public void ResetRecommendInfo()
	{
		for(int i=0;i<pageList.Count;i++)
		{
			switch(pageList[i].cmpId)
			{
				case GachaTopType.charge:
				{
					GachaTopItemCharge tmp = pageList[i].gachaObj.GetComponent<GachaTopItemCharge>();
					if(tmp)
					{
						tmp.initRecommendData();
						tmp.BtnUpdate();
					}
				}
					break;
				case GachaTopType.charge_add:
				{
						GachaTopItemCharge tmp = pageList[i].gachaObj.GetComponent<GachaTopItemCharge>();
						if(tmp)
						{
								tmp.initRecommendData();
								tmp.BtnUpdate();
						}
				}
					break;
				case GachaTopType.event_:
				{
						GachaTopItemEvent tmp = pageList[i].gachaObj.GetComponent<GachaTopItemEvent>();
						if(tmp)
						{
								tmp.initRecommendData();
								tmp.BtnUpdate();
						}
				}
					break;
				
				case GachaTopType.no_charge:
				{
					GachaTopItemNoCharge tmp = pageList[i].gachaObj.GetComponent<GachaTopItemNoCharge>();
					if(tmp)
					{
						tmp.initRecommendData();
						tmp.BtnUpdate();
					}
				}
					break;
				case GachaTopType.charge_step:
				{
					GachaTopItemCharge tmp = pageList[i].gachaObj.GetComponent<GachaTopItemCharge>();
					if(tmp)
					{
						tmp.initRecommendData();
						tmp.BtnUpdate();
					}
				}
					break;
			}
		}
	}

	/// <summary>
	/// Passes the page's data to the item component chosen by its kind; out-of-range pages are
	/// ignored.
	/// </summary>
	private void SetPageData(int page)
	{
		if(0 <= page && page < pageList.Count) {
			switch(pageList[page].cmpId)
			{
			case GachaTopType.charge:
			{
				GachaTopItemCharge cmp = pageList[page].gachaObj.GetComponent<GachaTopItemCharge>();
				if(cmp)
				{
					cmp.SetPageData(pageList[page]);
				}
				break;
			}
			case GachaTopType.charge_add:
			{
					GachaTopItemCharge cmp = pageList[page].gachaObj.GetComponent<GachaTopItemCharge>();
					if(cmp)
					{
							cmp.SetPageData(pageList[page]);
					}
					break;
			}
			case GachaTopType.event_:
			{
					GachaTopItemEvent cmp = pageList[page].gachaObj.GetComponent<GachaTopItemEvent>();
					if(cmp)
					{
							cmp.SetPageData(pageList[page]);
					}
					break;
			}
			case GachaTopType.no_charge:
			{
				GachaTopItemNoCharge cmp = pageList[page].gachaObj.GetComponent<GachaTopItemNoCharge>();
				if(cmp)
				{
					cmp.SetPageData(pageList[page]);
				}
				break;
			}
			case GachaTopType.charge_step:
			{
				GachaTopItemCharge cmp = pageList[page].gachaObj.GetComponent<GachaTopItemCharge>();
				if(cmp)
				{
					cmp.SetPageData(pageList[page]);
				}
				break;
			}
			}
		}
	}
	
	/// <summary>
	/// Selects the page's tab; the layout type is only logged. Needs the page's tab to exist, so it
	/// is called after tabs are created.
	/// </summary>
	private void SetPage(int page)
	{
		if(0 <= page && page < pageList.Count ) {
			pageList[page].pageTab.value = true;
			
			var ts_name_gachaetting			= string.Empty;
			if(pageList[page].onceGacha != null)	ts_name_gachaetting=pageList[page].onceGacha.layoutType;
			else									if(pageList[page].moreGacha != null)	ts_name_gachaetting=pageList[page].moreGacha.layoutType;
			Debug.Log(""+ts_name_gachaetting);
		}
		refreshUIPanelStatic();
	}
	private void UIPanelStatic (bool value)
	{
	}

	/// <summary>
	/// The finish flag is set straight away, so the wait in RepositionCoroutine ends after one
	/// frame.
	/// </summary>
	private void UIReposition()
	{
		gridRepositionFinish = false;
		tabIntervals.SortBasedOnScrollMovement();
		OnRepositionGrid();
	}
	
	private void OnRepositionGrid()
	{
		gridRepositionFinish = true;
	}

	/// <summary>
	/// Null when nowPage is out of range, e.g. before pages are built.
	/// </summary>
	public PageData GetNowPageData()
	{
		return GetPageData(nowPage);
	}

	public PageData GetPageData(int page)
	{
		if(0 <= page && page < pageList.Count) {
			return pageList[page];
		}
		return null;
	}

	/// <summary>
	/// Replaces the entry at the current page; out-of-range pages are ignored.
	/// </summary>
	public void SetNowPageData(PageData pd)
	{
		int page = nowPage;
		if(0 <= page && page < pageList.Count) {
			pageList[page] = pd;
		}
	}
	
	public void tabDisp(bool flag)
	{
		if((tabIntervals != null) && (tabIntervals.gameObject != null))	{
			NGUITools.SetActive(tabIntervals.gameObject, flag);
		}
	}

	/// <summary>
	/// Puts the saved single-draw setting back when the current one is not a ticket gacha, and
	/// clears the saved one.
	/// </summary>
	public void RecheckOnce()
	{
		if ((GetPageData(nowPage) != null) && (pageList[nowPage].onceGacha_back != null)) {
			if(!GachaTopItem.isTicketGacha(pageList[nowPage].onceGacha)) {
				pageList[nowPage].onceGacha = pageList[nowPage].onceGacha_back;
				pageList[nowPage].onceGacha_back = null;
			}
		}
	}

	/// <summary>
	/// Does nothing when no Lobby_Gasha entity exists.
	/// </summary>
	public void refreshUIPanelStatic()
	{
		if (LocationEntityBase<Lobby_Gasha>.getInstance())
		{
		LocationEntityBase<Lobby_Gasha>.getInstance().StartCoroutine(RepositionCoroutine());
		}
	}

	/// <summary>
	/// Waits a frame, repositions the tabs, shows them once repositioned, then reselects the
	/// current tab a frame later.
	/// </summary>
	public IEnumerator RepositionCoroutine()
	{
		yield return true;
		UIReposition();
		do {
			yield return true;
		}while(gridRepositionFinish == false);
		tabDisp(true);
		yield return true;
		int page = nowPage;
		if(0 <= page && page < pageList.Count ) {
			pageList[page].pageTab.value = true;
		}
	}
}
