using LitJson;

/// <summary>
/// エナジー回復系が返すデータ型用クラス
/// </summary>
public class JsonData_RecoveryEnergy : JsonData
{
}
