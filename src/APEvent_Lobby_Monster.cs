/// <summary>
/// Event用クラス
/// </summary>
class APEvent_Lobby_Monster : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// 編成する
	/// </summary>
	private void Event_Select_Hensei()
	{
		// Each handler only switches to the matching monster screen state; none carries data.
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterHensei) );
	}


	/// <summary>
	/// 強化する
	/// </summary>
	private void Event_Select_Kyouka()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterKyouka) );
	}


	/// <summary>
	/// 進化する
	/// </summary>
	private void Event_Select_Shinka()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterShinka) );
	}
	/// <summary>
	/// 売却する
	/// </summary>
	private void Event_Select_Sale()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterSale) );
	}

	/// <summary>
	/// カードボックスへ
	/// </summary>
	private void Event_Select_CardBox()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterCardBox) );
	}


	/// <summary>
	/// 装備するする
	/// </summary>
	private void Event_Select_Equip()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterEquip) );
	}

	
	/// <summary>
	/// 強化素材へ
	/// </summary>
	private void Event_Select_Material()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterMaterial) );
	}


	/// <summary>
	/// 図鑑へ
	/// </summary>
	private void Event_Select_Zukan()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MonsterZukan) );
	}
}
