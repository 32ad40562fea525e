using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The Other tab, the takeover, the login bonuses and the title's viewers, by taps as a returning player.</summary>
public class OtherTests : ReturningPlayer
{
	readonly string other = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>A returning player (as in StartTests) with the app opened again, at the title.</summary>
	public OtherTests() : base(false)
	{
	}

	public override void Dispose()
	{
		if (Directory.Exists(other)) { Directory.Delete(other, true); }
		base.Dispose();
	}

	static bool Until(Func<bool> done, int frames = 300) { return EngineHost.RunUntil(done, frames); }
	static string Dialog() { var m = EngineHost.FindPath("BackGroundFrame/DialogController/message"); return m != null && m.activeInHierarchy ? m.GetComponent<UILabel>().text : null; }
	/// <summary>The title, ready for taps (as StartTests.TapTheTitle, without its tap).</summary>
	static void AtTheTitle()
	{
		Assert.True(Until(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady, 600));
		EngineHost.RunFrames(60);
	}

	static string Text(string path) { return EngineHost.FindPath(path).GetComponent<UILabel>().text; }

	/// <summary>Taps, then waits until the dialog shows the message.</summary>
	static void TapUntilDialog(string path, string message)
	{
		FirstScene.Tap(path);
		Assert.True(Until(() => Dialog() == message, 200), Dialog());
	}

	static void ToTheLobby()
	{
		StartTests.TapTheTitle();
		Assert.True(Until(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 900));
		// The tutorial's quest left unfinished: not resumed.
		FirstScene.Tap("BackGroundFrame/DialogController/right");
		EngineHost.RunFrames(30);
	}

	/// <summary>The lobby's Other tab, then one of its screens.</summary>
	static void OtherScreen(string button, string screen)
	{
		ToTheLobby();
		FirstScene.Tap("Lobby/Footer/Other");
		EngineHost.RunFrames(200);
		FirstScene.Tap("Lobby_Other/" + button);
		Assert.True(Until(() => EngineHost.FindPath(screen) != null && EngineHost.FindPath(screen).activeInHierarchy && LLState_Lobby.isProgressFinishAll()));
	}

	[Fact]
	public void SettingsSwitchTheSoundOffAndTellTheServerThatPushNotificationsAreOff()
	{
		OtherScreen("Settings", "Lobby_OtherSettings/btn_push_off");
		// With push on, the app sent to the background sets the login reminders (LocalPush); with it off, none.
		EngineHost.ApplicationPause(true);
		Assert.True(PluginInterface.CheckScheduledNotification("notLoginOneDayNotifyKey", 1));
		EngineHost.ApplicationPause(false);
		Assert.True(Until(() => LocationEntityBase<Lobby_OtherSettings>.getInstance().m_toggle_list.ContainsKey("btn_bgm")));
		FirstScene.Tap("Lobby_OtherSettings/btn_bgm");
		FirstScene.Tap("Lobby_OtherSettings/btn_push_off");
		var setting = EngineHost.FindPath("Lobby_OtherSettings/btn_push_off").GetComponent<LoadJsons_GameSetting>();
		Assert.True(Until(() => setting.isLoaded()));
		Assert.Equal(0, setting.data_status);
		var saved = LocationDefault<BackGroundFrame>.getSaveInstance().Read<Savedata_OtherSettings>();
		Assert.False(saved.on_bgm);
		Assert.Equal(0f, saved.bgm_volume);
		Assert.False(saved.on_push);
		EngineHost.ApplicationPause(true);
		Assert.False(PluginInterface.CheckScheduledNotification("notLoginOneDayNotifyKey", 1));
	}

	[Fact]
	public void TheNameChangesOnTheServerAndAnUnchangedEmptyOrTooLongNameIsRefused()
	{
		OtherScreen("NameModify", "Lobby_OtherNameModify/field_name");
		TapUntilDialog("Lobby_OtherNameModify/Submit", "The name is unchanged.");
		FirstScene.Tap("BackGroundFrame/DialogController/Middle");
		FirstScene.Type("Lobby_OtherNameModify/field_name", "AliceInWonderland");
		TapUntilDialog("Lobby_OtherNameModify/Submit", "The name is too long.");
		FirstScene.Tap("BackGroundFrame/DialogController/Middle");
		FirstScene.Type("Lobby_OtherNameModify/field_name", "Alice");
		TapUntilDialog("Lobby_OtherNameModify/Submit", "Change the name  to Alice?");
		TapUntilDialog("BackGroundFrame/DialogController/Left", "The name was changed.");
		FirstScene.Tap("BackGroundFrame/DialogController/Middle");
		FirstScene.Type("Lobby_OtherNameModify/field_name", " ");
		TapUntilDialog("Lobby_OtherNameModify/Submit", "Enter a name.");

		ReloadProfile();
		Assert.Equal("Alice", ParameterUserProfile.OwnerProfile.nickname);
	}

	/// <summary>
	/// The ID issued on the Other tab, entered at the title of another device (its own data folder):
	/// an empty password is ignored, a wrong password or ID refused, the right pair takes the account over.
	/// </summary>
	[Fact]
	public void AnIdIssuedHereTakesTheAccountOverOnAnotherDevice()
	{
		OtherScreen("Id", "Lobby_OtherIdUnissued/Issue");
		FirstScene.Tap("Lobby_OtherIdUnissued/Issue");
		Assert.True(Until(() => EngineHost.FindPath("Lobby_OtherIdResult/code") != null && Text("Lobby_OtherIdResult/code") != ""));
		string uid = Text("Lobby_OtherIdResult/uid"), code = Text("Lobby_OtherIdResult/code"), user = Account.Param.gameuser_id;

		EngineHost.PersistentDataPath = other;
		EngineHost.OnMainThread(() => Account.DeleteAll());
		FirstScene.Build(url, other);
		AtTheTitle();
		FirstScene.Tap("BackGroundFrame/DialogController/mini");
		FirstScene.Tap("BootFrame/Takeover");
		Assert.True(Until(() => EngineHost.FindPath("Takeover/Submit") != null));
		FirstScene.Type("Takeover/uid", uid);
		FirstScene.Tap("Takeover/Submit");
		EngineHost.RunFrames(30);
		Assert.Null(Dialog());
		foreach (var pair in new[] { new[] { uid, "wrong", "The password is wrong." }, new[] { "1", code, "The ID was not found." } })
		{
			FirstScene.Type("Takeover/uid", pair[0]);
			FirstScene.Type("Takeover/code", pair[1]);
			TapUntilDialog("Takeover/Submit", "Take over the account of this ID? The data on this device will be replaced.");
			TapUntilDialog("BackGroundFrame/DialogController/yes", pair[2]);
			FirstScene.Tap("BackGroundFrame/DialogController/yes");
			Assert.True(Until(() => Dialog() == null), Dialog());
		}
		FirstScene.Type("Takeover/uid", uid);
		TapUntilDialog("Takeover/Submit", "Take over the account of this ID? The data on this device will be replaced.");
		TapUntilDialog("BackGroundFrame/DialogController/yes", "The account was taken over. The game will restart.");
		Assert.Equal(user, Account.Param.gameuser_id);

		FirstScene.Tap("BackGroundFrame/DialogController/yes");
		Assert.True(Until(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 1200));
		Assert.Equal(user, ParameterUserProfile.OwnerProfile.gameuserId);
	}

	/// <summary>A new day on the server, the app opened again: the bonuses on the way to the lobby.</summary>
	[Fact]
	public void ANewDayGivesTheLoginBonusesOnTheWayToTheLobby()
	{
		ToTheLobby();
		int money = ParameterUserProfile.OwnerProfile.money;
		server.Clock = TimeSpan.FromDays(1);
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		Assert.True(Until(() => EngineHost.FindPath("LoginBonus/window/btn_ok") != null, 900));
		Assert.Equal("Money x1000", Text("LoginBonus/window/item01"));
		// Close waits for the bonus window's OK.
		FirstScene.Tap("LoginBonus/btn_close");
		EngineHost.RunFrames(60);
		Assert.IsType<LLState_LoginBonus>(Frame().state);
		foreach (var screen in new[] { "LoginBonus", "EventLoginBonus" })
		{
			Assert.True(Until(() => EngineHost.FindPath(screen + "/window/btn_ok") != null, 900));
			FirstScene.Tap(screen + "/window/btn_ok");
			FirstScene.Tap(screen + "/btn_close");
		}
		Assert.True(Until(() => EngineHost.FindPath("LoginNotice/btn_close") != null));
		FirstScene.Tap("LoginNotice/btn_close");
		Assert.True(Until(() => LocationEntityBase<Lobby_Home>.getInstance() != null && ParameterUserProfile.OwnerProfile.money == money + 1000, 900));

		// Another day starts in the lobby: its check (every ten minutes) sends the player through the title.
		server.Clock = TimeSpan.FromDays(2);
		Assert.True(Until(() => Dialog() == "A new day has begun. Return to the title.", 20000));
		FirstScene.Tap("BackGroundFrame/DialogController/yes");
		Assert.True(Until(() => EngineHost.FindPath("LoginBonus/window/btn_ok") != null, 900));
		Assert.Equal("Stones x5", Text("LoginBonus/window/item01"));
	}

	[Theory]
	[InlineData("AssetBundleViewer", typeof(LLState_AssetBundleViewer))]
	[InlineData("BattleViewer", typeof(LLState_BattleViewerSelect))]
	[InlineData("SequenceViewer", typeof(LLState_VSequenceViewer))]
	[InlineData("SoundPlayer", typeof(LLState_SoundPlayer))]
	public void EachViewerOpensFromItsTitleButton(string button, Type state)
	{
		AtTheTitle();
		FirstScene.Tap("BootFrame/" + button);
		Assert.True(Until(() => Frame().state.GetType() == state, 600), Frame().state.GetType().Name);
	}

	/// <summary>The battle viewer refuses to start with no quest picked, then starts the picked one.</summary>
	[Fact]
	public void TheBattleViewerStartsThePickedQuest()
	{
		AtTheTitle();
		FirstScene.Tap("BootFrame/BattleViewer");
		Assert.True(Until(() => EngineHost.FindPath("BattleViewerSelect/NextScene") != null));
		TapUntilDialog("BattleViewerSelect/NextScene", "Choose a quest.");
		FirstScene.Tap("BackGroundFrame/DialogController/yes");
		FirstScene.Type("BattleViewerSelect/Load_Quest_FromInput", "UriOfPrefab_Quest_001_001_001");
		TapUntilDialog("BattleViewerSelect/NextScene", "Start quest 1-1-1?");
		FirstScene.Tap("BackGroundFrame/DialogController/yes");
		Assert.True(Until(() => Frame().state is LLState_Quest && ((LLState_Quest)Frame().state).questtelegram.isBattleViewer));
	}

	/// <summary>The graphics set low and the name plates off on the settings screen; after a restart the start reads the graphic level, and the screen shows both as saved.</summary>
	[Fact]
	public void SettingsAreSavedAndReadBackAfterARestart()
	{
		OtherScreen("Settings", "Lobby_OtherSettings/btn_graphic_low");
		Assert.True(Until(() => EngineHost.FindPath("Lobby_OtherSettings/btn_graphic_low").GetComponent<APEvent_Lobby_OtherSettings>().isSetObjectValues));
		FirstScene.Tap("Lobby_OtherSettings/btn_graphic_low");
		FirstScene.Tap("Lobby_OtherSettings/btn_nameplate_off");
		Assert.Equal(0, SystemBase<ScreenResolution>.Instance.current);

		FirstScene.Build(url, data);
		OtherScreen("Settings", "Lobby_OtherSettings/btn_graphic_low");
		Assert.Equal(0, SystemBase<ScreenResolution>.Instance.current);
		Assert.True(Until(() => EngineHost.FindPath("Lobby_OtherSettings/btn_graphic_low").GetComponent<APEvent_Lobby_OtherSettings>().isSetObjectValues));
		foreach (var toggle in new[] { "btn_graphic_low", "btn_nameplate_off" }) { Assert.True(EngineHost.FindPath("Lobby_OtherSettings/" + toggle).GetComponent<UIToggle>().value, toggle); }
		Assert.False(EngineHost.FindPath("Lobby_OtherSettings/btn_graphic_middle").GetComponent<UIToggle>().value);
	}

	/// <summary>The Other tab's develop button for the user's level: its field, a level typed and submitted, the level on the server.</summary>
	[Fact]
	public void ADevelopButtonSetsTheUsersLevelOnTheServer()
	{
		OtherScreen("SetUserLevel", "Lobby_Other/SetUserLevel/input1");
		EngineHost.RunFrames(30);
		FirstScene.Type("Lobby_Other/SetUserLevel/input1", "5");
		FirstScene.Submit("Lobby_Other/SetUserLevel/input1");
		Assert.True(Until(() => server.UserState(Account.Param.gameuser_id).Contains("\"level\":5,")));
	}
}
