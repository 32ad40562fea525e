using System.Collections.Generic;
using LitJson;

/// <summary>
/// The monsters that the user has ever owned, for the library.
/// </summary>
public class LoadJsons_TrnMonsterLibrary : ILoadJsonUserNlib<JsonData_TrnMonsterLibrary, TrnMonsterLibrary>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetLibraryList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
}
