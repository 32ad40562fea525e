/*
 * Telop kinds played during a quest and abnormal status types. TelopDefines is abstract with a
 * protected constructor, so it can't be created directly. The status types number from FREEZE at 1
 * to AURA_SPD at 10.
 */
using UnityEngine;

public abstract class TelopDefines
{
	public enum Telop
	{
		None,
		GameStart,//始めに出る
		GameOver,//時間による負け
		Player,//自手番で出る
		Enemy,//敵手番で出る
		VSInfo,//クエスト開始時に見える演出
		WaveScreen,
		Nextwave,
		Boss,//ボスの為の演出
		Keyenemy,//キーエネミーの為の演出
	}

	protected TelopDefines(){}
}

public static class AbnormalStatusDefine
{
	public enum eType
	{
		ALL		= -1,
		NONE	= 0,

		FREEZE = 1,
		SEAL,
		POISON,
		CURSE,
		PARALYSIS,
		FIRE,
		AURA_DMG,
		AURA_ATK,
		AURA_DEF,
		AURA_SPD,
	};
}
