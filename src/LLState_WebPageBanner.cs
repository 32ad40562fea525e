/// <summary>
/// Additive state that opens the web page banner screen for one banner setting; closing it removes it.
/// </summary>
public class LLState_WebPageBanner : LLState_Base<WebPageBanner>
{
	public BannerList setting;
	public System.Action AddCallback;

	public LLState_WebPageBanner(BannerList setting)
	{
		this.setting = setting;
	}

	public override void Execute()
	{
		base.Execute();
		LocationEntityBase<WebPageBanner>.getInstance().setting = setting;
	}

	public override void callNonActive()
	{
		LocationEntityBase<BackGroundFrame>.RemoveLocation(this);
	}

	/// <summary>
	/// AddCallback runs once the banner is closed.
	/// </summary>
	public override void Close()
	{
		base.Close();
		var act = AddCallback;
		AddCallback = null;
		if (act != null) {
			act();
		}
	}
}
