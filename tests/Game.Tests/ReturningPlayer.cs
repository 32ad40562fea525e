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
public abstract class ReturningPlayer : IDisposable
{
	protected readonly GameServer server = new GameServer();
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly string url;

	protected ReturningPlayer(bool toTheLobby = true)
	{
		url = server.Start(0);
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Opening, 900));
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);
		FirstScene.Build(url, data);
		if (!toTheLobby) { return; }
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 1200));
	}

	public virtual void Dispose()
	{
		PaymentPlugin.TestReset();
		if (Frame() != null) { EngineHost.OnMainThread(() => Account.DeleteAll()); }
		EngineHost.Reset();
		server.Stop();
		if (Directory.Exists(data)) { Directory.Delete(data, true); }
	}

	/// <summary>The screens' re-read of the user's profile from the server.</summary>
	protected static void ReloadProfile()
	{
		EngineHost.OnMainThread(() => OwnerProfileManager.Reload(false));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload(), 600));
	}

	protected static BackGroundFrame Frame() { return LocationEntityBase<BackGroundFrame>.getInstance(); }
}
