using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The start, as the Player runs it: the first scene, the server stand-in, frames.</summary>
public class StartTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		EngineHost.Reset();
		server.Stop();
		if (Directory.Exists(data)) { Directory.Delete(data, true); }
	}

	[Fact]
	public void BootLoadsTheBootFrame()
	{
		FirstScene.Build(server.Start(0), data);
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null, 600));
		Assert.IsType<LLState_BootFrame>(LocationEntityBase<BackGroundFrame>.getInstance().state);
	}
}
