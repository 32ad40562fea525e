/*
 * Fetches banner rows from the GetBannerInfoData API with no post parameters and exposes them as
 * the loader's dictionary. After each load it runs a one-shot callback. When the call source is
 * none, it also asks the lobby home screen to rebuild its UI.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class JsonData_BannerList:JsonData{}
public class LoadJsons_BannerList:ILoadJsonUserNlib<JsonData_BannerList,BannerList>
{
	public CallFromType callFrom=CallFromType.none;

	public Action OnLoadAction=()=>{};

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetBannerInfoData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
	protected override void setParamExtension(ref ISetting val)
	{
		BannerList data= val as BannerList;

		val=data;

		base.setParamExtension (ref val);
	}

	public static Dictionary<string,BannerList> getBanner(){
		return GetAll();
	}
	
	/// <summary>
	/// The callback is reset to a no-op right after it runs, so a callback set before one load does
	/// not fire on later loads.
	/// </summary>
	public override void OnLoad()
	{
		OnLoadAction ();
		OnLoadAction=()=>{};

		switch(callFrom){
		case CallFromType.none:
			// The flag is set only when a Lobby_Home instance exists, and the
			// attachBannerJsonToWait source skips it entirely.
			if (LocationEntityBase<Lobby_Home>.getInstance())
				LocationEntityBase<Lobby_Home>.getInstance().reloadui = true;
			break;
		case CallFromType.attachBannerJsonToWait:
			break;
		}
		base.OnLoad();
	}

	public enum CallFromType{
		none,
		attachBannerJsonToWait,
	}
}

[System.Serializable]

public class BannerList : ISetting

{
	public string Category;
	public string SubCategory;
	public string State;
	public string Bundle;
	public string Atlas;
	public string Image;
	public int GroupType;
	public int Order;
	public string Index;
	public List<Attachment> Attachments;

	[System.Serializable]
	public class Attachment
	{
		public string AttachmentType;
		public string AttachmentPath;
	}

	public enum CategoryEnum
	{
		Home,
		Event,
		EventTitle,
		RaidTop,
		PaymentEx,
	}
}
