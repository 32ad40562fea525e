/// <summary>
/// The first boot location: it holds the server endpoints for the session (ApiTarget reads them
/// from the UrlTarget) and, once made, lets the boot go on to the asset bundles.
/// </summary>
public class EndpointManager : LocationDefault<EndpointManager>
{
	public string api;
	public string endpoint;

	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }

	public override void AutoComponentPreAction()
	{
		var target = LoaderSetting_Method.urltarget_instance;
		if (target != null) {
			api = target.Api;
			endpoint = string.IsNullOrEmpty(target.ApiEndPoint) ? target.Api : target.ApiEndPoint;
		}
		Debug.Log("EndpointManager api: {0}, endpoint: {1}", api, endpoint);
		base.AutoComponentPreAction();
	}
}
