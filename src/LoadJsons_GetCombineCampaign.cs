/*
 * Requests the combine campaign data with no post parameters and maps each record to
 * CombineCampaignData. OnLoad calls the optional onFinish callback before base.OnLoad, so
 * listeners run ahead of the base class's own load handling.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class LoadJsons_GetCombineCampaign: ILoadJsonUserNlib<JsonData_GetCombineCampaign, CombineCampaignData>
{
	/// <summary>
	/// Optional; when left null, OnLoad skips the callback.
	/// </summary>
	public Action onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetCombineCampaign.ToString();
	}
	
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
	
	protected override void setParamExtension (ref ISetting val)
	{
		base.setParamExtension (ref val);
	}
	
	public override void OnLoad ()
	{
		if( onFinish != null ) onFinish();
		
		base.OnLoad ();
	}
}

public class JsonData_GetCombineCampaign : JsonData {}

[Serializable]
public class CombineCampaignData : ISetting
{
	public int errorCode { get; set; }
	public string errorLog { get; set; }
	
	public int isCampaign { get; set; }
	public int id { get; set; }
	/// <summary>
	/// name and both rates are typed object, so callers must cast or convert them.
	/// </summary>
	public object name { get; set; }
	public object successRate { get; set; }
	public object superSuccessRate { get; set; }
	public MyDateTime fromDate { get; set; }
	public MyDateTime toDate { get; set; }
}
public class CombineCampaignDataGetter: ISettingGetter<JsonData_GetCombineCampaign, CombineCampaignData>
{
	
}
