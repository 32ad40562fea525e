/*
 * Polls the gacha settings and banner list JSON for changes and rebuilds the gacha top menu when
 * they differ. Update runs a Step state machine. The start step arms a countdown, and wait counts
 * it down or jumps straight to a reset when reloadSet is raised. The check step snapshots the
 * current data and requests a fresh load, check_wait compares the result with the snapshot, and
 * reset rebuilds the menu on its current page once loading finishes. If either loader instance is
 * missing, the machine goes to reset_error until both report loaded.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class GachaReloadController:MonoBehaviour
{
	public enum Step
	{
		start,
		wait,
		check,
		check_wait,
		reset_wait,
		reset,
		reset_error,
	}

	/// <summary>
	/// Seconds between checks, read from the loader settings each time it is used.
	/// </summary>
	public float INTERVAL { get { return LoaderSetting.instance.GachaReloadInterval; } }


	/// <summary>
	/// Remaining seconds in the wait step; set to INTERVAL on start and reduced by frame time.
	/// </summary>
	public float timer = 0;

	public Step step;

	/// <summary>
	/// Gacha settings captured in the check step, before the reload is requested.
	/// </summary>
	private Dictionary<string, Gachasetting> srcGS;


	/// <summary>
	/// Gacha settings read after the reload finishes, compared against srcGS.
	/// </summary>
	private Dictionary<string, Gachasetting> dstGS;
	
	/// <summary>
	/// Banner snapshot, filtered to entries whose Category matches the gacha top menu's category
	/// string.
	/// </summary>
	private Dictionary<string, BannerList> srcBL;

	
	private Dictionary<string, BannerList> dstBL;

	/// <summary>
	/// When set, the wait step skips the comparison and goes straight to reset_wait; the flag is
	/// cleared as it is consumed.
	/// </summary>
	public bool reloadSet = false;
	
	
	/// <summary>
	/// Returns true only when the settings have the same keys with equal gachaId per key, and the
	/// banners have the same keys with equal Bundle, Image and Atlas per key; any count difference
	/// or missing key returns false at once.
	/// </summary>
	private bool cmpData()
	{
		//ガチャ設定に差分がない（gachaIdリストが同じ）
		if(srcGS.Count != dstGS.Count)return false;
		foreach(var c in srcGS)
		{
			if(dstGS.ContainsKey(c.Key))
			{
				var a = c.Value;
				var b = dstGS[c.Key];
				if(a.gachaId != b.gachaId)return false;
			}
			else
			{
				return false;	
			}
		}
		
		//バナー設定に差分がない（アセットバンドル、画像、アトラスが同じ）
		if(srcBL.Count != dstBL.Count)return false;
		foreach(var c in srcBL)
		{
			if(dstBL.ContainsKey(c.Key))
			{
				var a = c.Value;
				var b = dstBL[c.Key];
				if(a.Bundle != b.Bundle)return false;
				if(a.Image != b.Image)return false;
				if(a.Atlas != b.Atlas)return false;
			}
			else
			{
				return false;	
			}
		}
		return true;
	}

	/// <summary>
	/// Requests a polling load of both JSON sources together; check_wait and reset then wait until
	/// both report loaded.
	/// </summary>
	public static void setReloadJson()
	{
		LoadStreamPolling.Create<LoadJsons_Gachasetting>(
			ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance() as LoadJsons_Gachasetting,
			0);
		LoadStreamPolling.Create<LoadJsons_BannerList>(
			ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance() as LoadJsons_BannerList,
			0);
	}
	
	/// <summary>
	/// The existence checks come before the isLoaded calls, so isLoaded is only called on instances
	/// that exist.
	/// </summary>
	private bool isLoadedReloadJson()
	{
		if(!ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance()) return false;
		if(!ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance()) return false;
		if(!ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance().isLoaded()) return false;
		if(!ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance().isLoaded()) return false;
		return true;
	}
	
	/// <summary>
	/// True when either loader instance is missing.
	/// </summary>
	private bool isNullJson()
	{
		//失敗したら・・・
		if(ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance() == null)return true;
		if(ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance() == null)return true;
		return false;
	}
	
	
	private void Update()
	{

		// Checked every frame before the switch; the step test keeps it from running again while
		// already in reset_error. It ensures a LoadJsons_Gachasetting component exists on the
		// lobby object.
		if(isNullJson() && step != Step.reset_error)
		{
			var obj = LocationEntityBase<Lobby>.getInstance().gameObject;
			var ji = obj.GetComponent<LoadJsons_Gachasetting>();
			if(ji == null)ji = obj.AddComponent<LoadJsons_Gachasetting>();
			step = Step.reset_error;
		}
		
		switch(step)
		{
		case Step.start:
			timer = INTERVAL;
			step = Step.wait;
			break;
		case Step.wait:
			if(reloadSet)
			{
				step = Step.reset_wait;
				reloadSet = false;						
			}
			else
			{
				timer -= Time.deltaTime;
				if(timer <= 0)step = Step.check;
			}
			break;
		case Step.check:
			srcGS = ISettingGetter<JsonData_Gachasetting, Gachasetting>.GetAll();
			// Only banners in the gacha top menu's category are kept, so changes in other
			// categories do not count as a difference.
			srcBL = LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == GachaTopMenu.categoryStr).ToDictionary(c=>c.Key,c=>c.Value);
			setReloadJson();
			step = Step.check_wait;
			break;
		case Step.check_wait:
			// Stays in this step frame after frame until both reloads report loaded.
			if(ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance() && isLoadedReloadJson())
			{	
				//初期ロード中読めちゃうので注意
				
				//再ロードが終わったら
				dstGS = ISettingGetter<JsonData_Gachasetting, Gachasetting>.GetAll();
				dstBL = LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == GachaTopMenu.categoryStr).ToDictionary(c=>c.Key,c=>c.Value);
				// Equal data returns to start for another full interval; any difference goes to
				// reset_wait to rebuild the menu.
				if(cmpData())
				{
					//一緒だった場合は再度監視
					step = Step.start;
				}
				else
				{
					//差がある場合はリロード設定して、リロードループ初めから
					step = Step.reset_wait;
				}
			}
			break;
		case Step.reset_wait:
			//なぜか失敗する場合は、JSONロードし直し！
			if(ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance())
			{
				// Requests another load before the reset; the step advances to reset whether or
				// not a load was requested.
				setReloadJson();
			}
			step = Step.reset;
			break;
		case Step.reset:
			if(ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance() &&
			   ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance().isLoaded() &&
			   ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance().isLoaded())
			{
				// The page is read before the menu is rebuilt so ResettingOption can restore it.
				int page = GachaTopMenu.nowPage;
				GachaTopMenu ins = GachaTopMenu.getInstance();
				if(ins)
				{
					ins.initRecommendView();
					ins.ResettingOption(page);
				}
				timer = INTERVAL;
				step = Step.start;
			}
			break;
		case Step.reset_error:
			// Leaves the error state only once both instances exist and are loaded.
			if(isLoadedReloadJson())
			{
				step = Step.reset;
			}
			break;
		}
	}

	private void Start()
	{
		// Until Start runs, getInstance returns null.
		instance = this;
	}

	public static GachaReloadController instance;
	public static GachaReloadController getInstance()
	{
		return instance;
	}
	
}
