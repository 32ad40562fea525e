/*
 * Posts shopId as shop_id to the GetShopProductList API and hands every product row to onFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Gets the products of the shop shopId.
/// </summary>
public class LoadJsons_GetShopProductList : ILoadJsonUserNlib<JsonData_GetShopProductList, ShopProductData>
{
	public string shopId;
	public Action<List<ShopProductData>> onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetShopProductList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"shop_id", shopId} };
	}

	public override void OnLoad()
	{
		// Unlike the other list loaders here, this runs onFinish without checking isSucceeded,
		// with whatever GetAll(true) returns.
		if (onFinish != null) onFinish(GetAll(true).Values.ToList());
		base.OnLoad();
	}
}

public class JsonData_GetShopProductList : JsonData { }
