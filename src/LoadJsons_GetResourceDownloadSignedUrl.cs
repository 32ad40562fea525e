using System.Collections.Generic;
using LitJson;

/// <summary>
/// Asks the server for a signed address from which the bundle file_name can be downloaded.
/// </summary>
public class LoadJsons_GetResourceDownloadSignedUrl : ILoadJsonUserNlib<JsonData_GetResourceDownloadSignedUrl, JsonData>
{
	public string file_name;
	public string url;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetResourceDownloadSignedUrl.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"file_name", file_name} };
	}

	public override void OnLoad()
	{
		var row = Get("0");
		if (row != null && row.IsObject && row.Keys.Contains("url")) {
			url = row["url"].ToString();
		}
		base.OnLoad();
	}
}

public class JsonData_GetResourceDownloadSignedUrl : JsonData { }
