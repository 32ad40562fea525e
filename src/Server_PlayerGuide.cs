using System.Linq.Expressions;
using UnityEngine;
using m2d;

/// <summary>
/// One guide-book entry: its name, its page count and whether it is cleared.
/// </summary>
public class PlayerGuideData
{
	public string	mName;		//!< 名前
	public int		mMaxPage;	//!< ページ数最大値

	/// <summary>
	/// クリアの確認
	/// </summary>
	public bool		mClear;		//!< クリアの確認
}

/// <summary>
/// Save data holding every guide-book entry.
/// </summary>
public class SavePlayerGuideData : ISavedata
{
	/// <summary>
	/// 攻略本
	/// </summary>
	public PlayerGuideData[]	mBuff;
}
