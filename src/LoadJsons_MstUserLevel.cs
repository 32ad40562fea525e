/*
 * Declares a default loader, a getter and a serializable level row that holds experience, friend
 * limit and action points.
 */
using UnityEngine;
using MiniJSON;
using LitJson;

/// <summary>
/// ゲーム起動時にユーザレベルのマスター情報を取得
/// </summary>
public class LoadJsons_MstUserLevel : ILoadJsonUserDefault<MstUserLevel>
{

}

[System.Serializable]
public class MstUserLevel : ISetting
{
	public int user_exp{ get; set; }	/// ユーザーの経験値
	public int friend_count{ get; set; }	/// フレンド上限
	public int user_active{ get; set; }	/// 行動ポイント
}

public class MstUserLevelGetter : ISettingGetter<MstUserLevel>
{

}
