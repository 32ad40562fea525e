using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Request for the game setting API; the only parameter posted is push_notification.
/// </summary>
public class LoadJsons_GameSetting : ILoadJsonUserNlib<JsonData_GameSetting, GameSetting>
{
	/// <summary>
	/// Sent as given, so a null value is posted under the key as null.
	/// </summary>
	public string push_notification;

	/// <summary>
	/// ロードした時のステータスを参照
	/// </summary>
	public int data_status;

	/// <summary>
	/// アプリ側に返すステータス ロード結果の取得チェック処理で使っている
	/// </summary>
	public enum DataStatus
	{
		/// <summary>
		/// Status values the caller compares against data_status after the request.
		/// </summary>
		no_master = 240001,
		unknown_error = 999999
	}

	/// <summary>
	/// 叩くAPIを指定するくだりの共通化
	/// </summary>
	/// <returns></returns>
	public override string getMyApiName()
	{
		return ApiTarget.Name.GameSetting.ToString();
	}

	/// <summary>
	/// POSTパラメータの参照型格納する処理の共通化
	/// </summary>
	/// <param name="dict"></param>
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var dict = new Dictionary<string, object>();
		// The key name must match what the server expects for this parameter.
		dict.Add("push_notification", push_notification);
		return dict;
	}

	/// <summary>
	/// ステータスを受け取ったらメンバ変数に格納しておき後からユーザ側で参照できるようにしておくくだり ダウンキャストして使う させる
	/// </summary>
	/// <param name="status"></param>
	public override void OnDataStatus(int status)
	{
		// Kept so the caller can read the status after the load finishes.
		this.data_status = status;
	}
}

public class JsonData_GameSetting : JsonData { }


[System.Serializable]
public class GameSetting : ISetting
{
}
