/*
 * Serializable holder grouping one monster's MstMonster, TrnMonster and TrnMonsterLibrary data.
 */
using MaxLib;

[System.Serializable]
public class MonsterJoin
{
	// 新着モンスター
	public MonsterJoin()
	{
	}
	
	// トレーナーソケットにあるモンスタープロパティを定義します。
	public MstMonster mst { get; set; }
	public TrnMonster trn { get; set; }
	public TrnMonsterLibrary lib { get; set; }
}
