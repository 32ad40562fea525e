using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// A returning player: a new player's start to the opening, the tutorial ended (what its last scene
/// does, Account.InitGame), the app opened again on the same server; at the title, or on at the
/// lobby once its tabs have loaded and it takes taps (what APEvent_Lobby._EventNext waits for).
/// </summary>
public abstract class ReturningPlayer : GameTest
{
	protected readonly string url;

	protected ReturningPlayer(bool toTheLobby = true)
	{
		url = server.Start(0);
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		StartTests.Agree();
		StartTests.SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Opening, 900));
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);
		FirstScene.Build(url, data);
		if (!toTheLobby) { return; }
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 1200));
	}

	/// <summary>The screens' re-read of the user's profile from the server.</summary>
	protected static void ReloadProfile()
	{
		EngineHost.OnMainThread(() => OwnerProfileManager.Reload(false));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload(), 600));
	}

	/// <summary>The screens' re-read of the user's monsters and equipment from the server.</summary>
	protected static void ReloadMonsters()
	{
		EngineHost.OnMainThread(() => MonsterManager.Reload());
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<MonsterManager>.getInstance().isFinishReload(), 600));
	}

	/// <summary>A tap once the object takes a touch and the lobby takes taps (no loading, no screen mask).</summary>
	protected static void Tap(string path)
	{
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(path) && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 600), path);
		FirstScene.Tap(path);
		EngineHost.RunFrames(60);
	}

	/// <summary>
	/// OK to each dialog by which the lobby tells the newly open maps, then their parts: the game keeps what it told
	/// for as long as the process lives (SaveGameList's cache), so after another test there may be none.
	/// </summary>
	protected static void OkToTheNewQuests()
	{
		const string ok = "BackGroundFrame/DialogController/yes";
		while (EngineHost.RunUntil(() => FirstScene.CanTouch(ok), 60))
		{
			FirstScene.Tap(ok);
			EngineHost.RunFrames(30);
		}
	}
}
