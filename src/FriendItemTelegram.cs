using UnityEngine;

//------------------------------------------------------------ 
/// <summary>
/// フレンドアイテムのデータ格納クラス
/// 各画面で使い分け
/// </summary>	
public class FriendItemTelegram {
	/// <summary>
	/// Plain data holder; each screen fills only the fields it uses.
	/// </summary>
	public FriendData   frienddata;      // フレンド格納
	public GameObject   prefabDetail;    // 詳細のプレハブ
	public GameObject   prefabCard;      // カードのプレハブ
}
