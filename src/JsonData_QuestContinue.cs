using UnityEngine;
using LitJson;

public class JsonData_QuestContinue : JsonData { }



[System.Serializable]
public class QuestContinueSetting : ISetting
{
	/// <summary>
	/// wwwによるJSONロード結果を取得
	/// </summary>
	public int freePoint{ get; set; }	/// JuelFree
	/// <summary>
	/// Jewel balances after the continue; cost is the number of jewels used.
	/// </summary>
	public int paidPoint{ get; set; }	/// JuelPaid
	public int itemId{ get; set; }	/// アイテムID
	public int itemNum{ get; set; }	/// アイテム持ち数
	public int cost{ get; set; }	/// 消費ジュエル数
}
