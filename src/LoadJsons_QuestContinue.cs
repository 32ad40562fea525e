using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Requests a quest continue for mSendContinueID.
/// </summary>
public class LoadJsons_QuestContinue : ILoadJsonUserNlib<JsonData_QuestContinue, QuestContinueSetting>
{

	/// <summary>
	/// ロードした時のステータスを参照
	/// </summary>
	public int mDataStatus;

	/// <summary>
	/// アプリ側に返すステータス ロード結果の取得チェック処理で使っている
	/// </summary>
	public enum DATA_STATUS
	{
		/// <summary>
		/// Server status codes for a failed continue.
		/// </summary>
		SHORT_OF_POINT = 160014,
		ALREADY_CONTINUE = 160015
	}
	
	/// <summary>
	/// 叩くAPIを指定するくだりの共通化
	/// </summary>
	/// <returns></returns>
	public override string getMyApiName()
	{
		return ApiTarget.Name.ContinueQuest.ToString();
	}

	/// <summary>
	/// 送る内容
	/// </summary>
	public string mSendContinueID;

	/// <summary>
	/// POSTパラメータの参照型格納する処理の共通化
	/// </summary>
	/// <param name="dict"></param>
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var dict = new Dictionary<string, object>
		{
			{"continue_id", mSendContinueID}
		};
		
		return dict;
	}
	

	/// <summary>
	/// ステータスを受け取ったらメンバ変数に格納しておき後からユーザ側で参照できるようにしておくくだり ダウンキャストして使う させる
	/// </summary>
	/// <param name="status"></param>
	public override void OnDataStatus(int status)
	{
		// Any status is stored; SHORT_OF_POINT is only logged in addition.
		if ((DATA_STATUS)status == DATA_STATUS.SHORT_OF_POINT) 
		{
			Debug.Log ("data_status : SHORT_OF_POINT-----------------------");
		}
		this.mDataStatus = status;
	}
}
