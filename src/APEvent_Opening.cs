/*
 * Receives the opening screen's messages. PlayMovie gives the movie arguments to the Opening
 * location, chains the finish callback to LLState_Opening.OnMovieFinished, and starts the
 * end-of-movie watcher coroutine. Event_Select_Prologue skips the prologue.
 */
using UnityEngine;

class APEvent_Opening : AttachPrefabEvent_Base
{
	/// <summary>
	/// Opening.csから呼び出して、再生したいムービーを指定する
	/// </summary>
	void PlayMovie ( VALVORIASendMessageTelegram args )
	{
		Debug.Log ("<color=#fff000>play opening</color>");

		// Opindgから直にムービー再生を起動
		LocationEntityBase<Opening>.getInstance().playMovieData = new Opening.PlayMovieData();
		LocationEntityBase<Opening>.getInstance().playMovieData.args = args;
		LocationEntityBase<Opening>.getInstance().playMovieData.callback += new System.Action( () =>
		{
			(LocationEntityBase<Opening>.getInstance().state as LLState_Opening).OnMovieFinished();
		});

		// ムービー再生の監視
		LocationEntityBase<Opening>.getInstance().checkAction = LocationEntityBase<Opening>.getInstance().checkEndMovie();
		LocationEntityBase<Opening>.getInstance().StartCoroutine(LocationEntityBase<Opening>.getInstance().checkAction);
	}

	/// <summary>
	/// OPことプロローグを飛ばす
	/// </summary>
	void Event_Select_Prologue()
	{
		// Ignored when no Opening location instance exists.
		if (LocationEntityBase<Opening>.getInstance() == null)
		{
			return;
		}

		LocationEntityBase<Opening>.getInstance().prologueSkip();	// プロローグを飛ばす
	}
}
