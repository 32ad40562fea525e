using UnityEngine;
using LitJson;

/// <summary>
/// クエスト終了時に戻って来るデータの共通形式クラス
/// </summary>
public class JsonData_QuestEnd : JsonData {
}
