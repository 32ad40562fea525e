/*
 * States for the sound player and quest result screens; Back from the sound player returns to the
 * boot frame.
 */
using UnityEngine;

public class LLState_SoundPlayer : LLState_Base<SoundPlayer>
{
	public LLState_SoundPlayer() 
	{ 
	}
	public override void OnBackButton ()
	{
		BackGroundFrame.next_state = new LLState_BootFrame(true);
	}
}


/// <summary>
/// クエスト結果画面ヘ
/// </summary>
public class LLState_QuestResult : LLState_Base<QuestResult>
{
	public LLState_QuestResult() {}
}
