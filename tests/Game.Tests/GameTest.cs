using System;
using System.IO;
using GameServerStub;
using UnityEngine;

/// <summary>
/// A test of the game on the engine stand-in: its own server stand-in and data folder; at its end the
/// account's save store (it lives as long as the process: the next test starts as a new player), the
/// engine's scene, the server and the folder are cleared.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly GameServer server = new GameServer();
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public virtual void Dispose()
	{
		PaymentPlugin.TestReset();
		// The scenes seen and the quests told open are read once a process, as the account is: they go with it.
		if (Frame() != null) { EngineHost.OnMainThread(() => { Account.DeleteAll(); SaveGameList<VSequenceLog, VSequenceLogSaveJsonData>.Delete(); SaveGameList<QuestInfo, QuestInfoListJson>.Delete(); }); }
		EngineHost.Reset();
		// The guides' lock, a static that a wave's load holds, stays set when the test ends during that load, as does the
		// gacha's while its banners load (the gacha top's settings asked again after a result); a new process starts without them.
		typeof(Account).Assembly.GetType("APEvent_PlayerGuide").GetField("_isExecLock").SetValue(null, false);
		GachaTopMenu.moveInitRecommendView = false;
		server.Stop();
		if (Directory.Exists(data)) { Directory.Delete(data, true); }
	}

	protected static BackGroundFrame Frame() { return LocationEntityBase<BackGroundFrame>.getInstance(); }
}
