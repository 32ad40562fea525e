/// <summary>
/// The access step of ILoadStreamUser.Load: one request through a streamer of the data type.
/// </summary>
public abstract partial class ILoadStreamUser
{
	void startAccess<Tdata, TStrmAs>(string path) where Tdata : class where TStrmAs : ILoadStreamingAssets, new()
	{
		this.path = path;
		var streamer = new TStrmAs();
		if (isLoadingDialogView()) {
			streamer.setDelegete(typeof(Tdata));
		}
		streamer.setFromInfo(new ILoadStreamInfo() { From = this, Dataformat = typeof(Tdata) });
		toDestroy = () => airCallback<Tdata, TStrmAs>();
		StartCoroutine(streamer.Get<Tdata>(new WWWFactory(this, path)));
	}
}
