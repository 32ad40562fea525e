using UnityEngine;

/// <summary>
/// Web page banner screen; the banner list is set from outside this class.
/// </summary>
public class WebPageBanner : LocationDefault<WebPageBanner>
{
	/// <summary>
	/// 設定.
	/// </summary>
	public BannerList setting;	// バナーリストへの参照.
	
	/* constructor */
	public WebPageBanner()
	{
	}

	public override void setMessageTable()
	{
	}
}
