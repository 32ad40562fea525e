using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

/// <summary>
/// Requests a social-sharing reward; the caller sets social_type and create_date before sending.
/// </summary>
public class LoadJsons_SocialLinkage : ILoadJsonUserNlib<JsonData_SocialLinkage, SocialLinkage>
{
	public enum DataStatus
	{
		/// <summary>
		/// Server status codes, stored as-is in data_status by OnDataStatus.
		/// </summary>
		no_master = 260001,	/// SocialTypeのマスター情報がない場合。
		out_of_period = 260002,	/// 告知エリアからの時限特典発行期間が終了している場合。
		upper_limit = 260003,	/// そのSocialTypeで発行できる上限回数を超えている場合。
		not_achieved = 260004,	/// ツイートや投稿をしていない場合。
		unknown_error = 999999,	/// 想定外のエラー。リクエストの引数がない、抜けている場合等。
	}
	
	/// <summary>
	/// ソーシャル連携種別
	/// </summary>
	public enum SocialType
	{
		/// <summary>
		/// The numeric values are sent in social_type, so they must stay in step with the server.
		/// </summary>
		review = 0,			//レビュー
		twitter_auth = 1,	//TW連携認証
		twitter_tweet = 2,	//Tweet
		facebook = 3,		//FB連携
	}
	
	
	/// <summary>
	/// 取得した情報に格納するパラメータの種類
	/// </summary>
	public int social_type;
	/// <summary>
	/// Unix seconds, as produced by GetUnixTimeStamp.
	/// </summary>
	public int create_date;
	public int data_status;
	
	/// <summary>
	/// unix時間からDatetimeに変換する際に使用
	/// </summary>
	static System.DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	/// <summary>
	/// 叩くAPIを指定するくだりの共通化
	/// </summary>
	/// <returns></returns>
	public override string getMyApiName()
	{
		return ApiTarget.Name.SocialLinkage.ToString();
	}
	
	/// <summary>
	/// POSTパラメータの参照型格納する処理の共通化
	/// </summary>
	/// <param name="dict"></param>
	protected override System.Collections.Generic.Dictionary<string, object> getNlibPostParameter()
	{
		var dict = new Dictionary<string, object>();
		// Both values are posted as ints.
		dict.Add("social_type", social_type);
		dict.Add("create_date", create_date);
		return dict;
	}
	
	/// <summary>
	/// ステータスを受け取ったらメンバ変数に格納しておき
	/// </summary>
	/// <param name="status"></param>
	public override void OnDataStatus(int status)
	{
		data_status = status;
	}

	/// <summary>
	/// DateTimeのUnixTime変換用ユーティリティ
	/// </summary>
	/// <param name="dt"></param>
	/// <returns></returns>
	public static int GetUnixTimeStamp(System.DateTime dt)
	{
		// Converts to UTC first, so local time zones do not shift the result; for example,
		// 1970-01-02 00:00 UTC gives 86400. The int cast limits the range to dates before 2038.
		return (int)(dt.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}
}



public class JsonData_SocialLinkage : JsonData { }


[System.Serializable]
public class SocialLinkage : ISetting
{
	/// <summary>
	/// Rewards granted when the linkage succeeds.
	/// </summary>
	public PrizeData[] present { get; set; }	/// 進呈する報酬内容
}
