using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The game's reboot (OnBoot.Reboot, as LoadRecoverActions calls it): back to the title, where a saved account logs in again.</summary>
public class RebootTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		if (LocationEntityBase<BackGroundFrame>.getInstance() != null) { Account.DeleteAll(); }
		EngineHost.Reset();
		server.Stop();
		if (Directory.Exists(data)) { Directory.Delete(data, true); }
	}

	[Fact]
	public void RebootComesBackToTheTitleAndTheSavedAccountLogsInAgain()
	{
		FirstScene.Build(server.Start(0), data);
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Opening, 900));
		string user = Account.Param.gameuser_id;
		// The tutorial's end (as StartTests does): the account goes to the lobby after its login.
		Account.InitGame();
		EngineHost.RunFrames(30);

		OnBoot.instance.Reboot((exec) => exec());
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BackGroundFrame>.getInstance() != null && State() is LLState_BootFrame, 600));
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		Assert.IsType<LLState_Lobby>(State());
		Assert.Equal(user, Account.Param.gameuser_id);
		Assert.Equal(user, ParameterUserProfile.OwnerProfile.gameuserId);
	}

	static ILocationLoaderOnState State()
	{
		return LocationEntityBase<BackGroundFrame>.getInstance().state;
	}

	static void TapTheTitle()
	{
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady, 600));
		EngineHost.RunFrames(60);
		FirstScene.Tap("BootFrame/TouchScreen");
	}
}
