using LitJson;



/// <summary>

/// ジェネレートするのでユーザーメソッドの実装はこのファイルに記載。

/// </summary>

public class LoadJsons_GetGachaList:LoadJsons_Gachasetting

{

}
