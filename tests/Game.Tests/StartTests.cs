using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The start, as the Player runs it: the first scene, the server stand-in, frames.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void BootLoadsTheBootFrame()
	{
		FirstScene.Build(server.Start(0), data);
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null, 600));
		Assert.IsType<LLState_BootFrame>(LocationEntityBase<BackGroundFrame>.getInstance().state);
	}

	[Fact]
	public void ReturningPlayerReachesTheLobbyHome()
	{
		string url = server.Start(0);
		NewPlayerUntilTheOpening(url);
		// What the tutorial's last scene does at its end (LLState_VSequence.Close): the tutorial is over.
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);

		FirstScene.Build(url, data);
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		Assert.IsType<LLState_Lobby>(State());
		Assert.NotNull(LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_Home>());
		Assert.Equal(Account.Param.gameuser_id, ParameterUserProfile.OwnerProfile.gameuserId);
	}

	/// <summary>The boot with the boot bundles' background load off (USE_BACKGROUNDLOAD_ONBOOT): the boot locations still load, and the lobby home shows the leader's model idle.</summary>
	[Fact]
	public void ReturningPlayerWithoutTheBootsBackgroundLoadReachesTheLobbyHomesLeader()
	{
		string url = server.Start(0);
		NewPlayerUntilTheOpening(url);
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);

		FirstScene.Build(url, data);
		EngineHost.OnMainThread(() => UnityEngine.Object.FindObjectOfType<LoaderSetting>().setting_AssetBundleLoad.USE_BACKGROUNDLOAD_ONBOOT = false);
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		var home = LocationEntityBase<Lobby_Home>.getInstance();
		Assert.True(EngineHost.RunUntil(() => home.gameObject.activeSelf && home.homeChara?.controll != null && home.homeChara.controll.isIdle, 900));
	}

	/// <summary>A tap as soon as the title takes taps, while the relogin of the returning player's loads runs.</summary>
	[Fact]
	public void ReturningPlayerTappingAtOnceReachesTheLobbyHomeWithTheProfile()
	{
		string url = server.Start(0);
		NewPlayerUntilTheOpening(url);
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);

		FirstScene.Build(url, data);
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady, 600));
		FirstScene.Tap("BootFrame/TouchScreen");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		Assert.Equal(Account.Param.gameuser_id, ParameterUserProfile.OwnerProfile.gameuserId);
	}

	[Fact]
	public void ReturningPlayerWithTheServerGoneGetsTheLoginError()
	{
		string url = server.Start(0);
		NewPlayerUntilTheOpening(url);
		server.Stop();

		FirstScene.Build(url, data);
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_LoginError, 900));
	}

	/// <summary>The game's reboot (OnBoot.Reboot, as LoadRecoverActions calls it): back to the title, where the saved account logs in again.</summary>
	[Fact]
	public void RebootComesBackToTheTitleAndTheSavedAccountLogsInAgain()
	{
		NewPlayerUntilTheOpening(server.Start(0));
		string user = Account.Param.gameuser_id;
		EngineHost.OnMainThread(() => Account.InitGame());
		EngineHost.RunFrames(30);

		EngineHost.OnMainThread(() => OnBoot.instance.Reboot((exec) => exec()));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BackGroundFrame>.getInstance() != null && State() is LLState_BootFrame, 600));
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		Assert.IsType<LLState_Lobby>(State());
		Assert.Equal(user, Account.Param.gameuser_id);
		Assert.Equal(user, ParameterUserProfile.OwnerProfile.gameuserId);
	}

	/// <summary>The opening's prologue, then its movie, which ends by itself, or the back key cuts it: the tutorial's quest check, then its battle.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheOpeningEndsIntoTheTutorialsQuest(bool back)
	{
		NewPlayerUntilTheOpening(server.Start(0));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Opening>.getInstance()?.checkAction != null, 1200));
		if (back) { EngineHost.PressKey(KeyCode.Escape); }
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_QuestCheck>() != null, back ? 10 : 300));
		// The tutorial's quest's scene before it.
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Quest, 300));
	}

	/// <summary>
	/// A new player's way on: the tutorial's battle (its waves, the lock-on lesson in the first, the guide's page after the second,
	/// turned by a tap; the storm gauge held back until the boss's wave fills it, and the boss felled by the
	/// storm button's skill, aimed in the skill lesson; the gauge lesson's pages after it), its clear, the last scene with InitGame, and the lobby home; there the home
	/// guide's name button: an empty name refused, a typed one on the server; the tutorial is over.
	/// </summary>
	[Fact]
	public void NewPlayerFightsTheTutorialsBattleOnToTheLobbyHome()
	{
		string url = server.Start(0);
		NewPlayerUntilTheOpening(url);
		SkipTheScene();
		TheLockOnLesson();
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0") != null, 2400));
		Assert.Equal(2, StepLoaderController.instance.dataclass.current);
		Assert.Equal(0, SystemBase<StormGaugeController>.Instance.StormGaugeStock);
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => SystemBase<StormGaugeController>.Instance.StormGaugeStock == 3, 120));
		EngineHost.RunFrames(20);
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/UI_layout_battle_swipe/Anchor_RB/storm/offset_storm/btn_storm");
		EngineHost.RunFrames(10);
		// The skill lesson: the skill aimed at the boss, in its range.
		FirstScene.Press3D("Quest/Enemybox/.steploader@wave:1@wave:2@wave:3/Enemy:1/Enemy_1/wave.3", null);
		Assert.True(EngineHost.RunUntil(() => SystemBase<TutorialBattleController>.Instance.SkillCallOk, 30));
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/skill_dialog/offset_01/window/btn_activate");
		// The gauge lesson follows the skill: its two pages, the second by a tap.
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0") != null, 300));
		EngineHost.RunFrames(10);
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_1") != null, 60));
		EngineHost.RunFrames(30);
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestResult>.getInstance() != null, 300));
		Assert.Equal(1, LocationEntityBase<Quest>.getInstance().ChallengeQuestData.use_stormgauge);
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 3000));
		Assert.IsType<LLState_Lobby>(State());
		Assert.False(Account.IsTutorial);
		using (var http = new System.Net.Http.HttpClient())
		{
			var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "gameuser_id", Account.Param.gameuser_id }, { "password", Account.Param.password } });
			string answer = http.PostAsync(url + "index.php?api=Login", form).Result.Content.ReadAsStringAsync().Result;
			Assert.False((bool)LitJson.JsonMapper.ToObject(answer)["data"]["tutorial"]);
		}
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0/window/Name") != null, 600));
		FirstScene.Tap("PlayerGuide/GuideRoot/page_0/window/Name");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_TutorialName/OK") != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 300));
		EngineHost.RunFrames(30);
		NameDialog("", "The name is unchanged.");
		FirstScene.Tap("BackGroundFrame/DialogController/Middle");
		NameDialog("Alice", "Change the name  to Alice?");
		FirstScene.Tap("BackGroundFrame/DialogController/Left");
		Assert.True(EngineHost.RunUntil(() => Dialog() == "The name was changed.", 300));
		Assert.Contains("\"nickname\":\"Alice\"", server.UserState(Account.Param.gameuser_id));
	}

	/// <summary>
	/// A new player on from the name through the home guide by taps (a page turned by PlayerGuide/Touch; the
	/// present box, the gacha tab, a draw with no confirm, the team, the Quest button, the dungeon's screens),
	/// each step on the server; past its last step a gacha draw is confirmed first: Cancel draws nothing, Draw draws.
	/// </summary>
	[Fact]
	public void TheHomeGuideRunsByTapsToItsEndAndAGachaDrawIsThenConfirmedFirst()
	{
		NewPlayerThroughTheHomeGuide(server.Start(0));
		// The draw's end set the team: the monster drawn (the newest) leads it.
		var user = LitJson.JsonMapper.ToObject(server.UserState(Account.Param.gameuser_id));
		Assert.Equal((int)user["monsters"][user["monsters"].Count - 1]["id"], (int)user["decks"][0]["deckData"][0]);
		TapWhenReady("Lobby/Footer/Gasha");
		TapWhenReady(page);
		TapWhenReady(once);
		Assert.True(EngineHost.RunUntil(() => Dialog() == "Draw this gacha?", 300), Dialog());
		Func<int> monsters = () => server.UserState(Account.Param.gameuser_id).Split("\"inventoryId\"").Length;
		int held = monsters();
		FirstScene.Tap("BackGroundFrame/DialogController/left");
		EngineHost.RunFrames(60);
		Assert.Equal(held, monsters());
		FirstScene.Tap(once);
		Assert.True(EngineHost.RunUntil(() => Dialog() == "Draw this gacha?", 300), Dialog());
		FirstScene.Tap("BackGroundFrame/DialogController/right");
		Assert.True(EngineHost.RunUntil(() => monsters() == held + 1, 600));
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_GachaResult/GachaResult/detail")?.activeInHierarchy == true, 600));
	}

	const string page = "PlayerGuide/GuideRoot/page_0";
	const string once = "Lobby_Gasha/GachaTop/Menu/wrap_view/sort.0000_page_charge/btn_once";

	/// <summary>A tap once the object is up and the lobby idle; the guide's page by PlayerGuide/Touch, until it is gone.</summary>
	static void TapWhenReady(string path)
	{
		Ready(path);
		FirstScene.Tap(path == page ? "PlayerGuide/Touch" : path);
		Assert.True(EngineHost.RunUntil(() => path != page || EngineHost.FindPath(page) == null, 300), path);
	}

	static void Ready(string path)
	{
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath(path) != null && EngineHost.FindPath(path).activeInHierarchy && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 900), path);
		EngineHost.RunFrames(30);
	}

	/// <summary>The start's graphics dialog, closed as a player would: the next dialogs wait for it.</summary>
	static void CloseTheGraphicsDialog()
	{
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/mini") != null, 300));
		FirstScene.Tap("BackGroundFrame/DialogController/mini");
	}

	static string Dialog() { var m = EngineHost.FindPath("BackGroundFrame/DialogController/message"); return m != null && m.activeInHierarchy ? m.GetComponent<UILabel>().text : null; }

	static void NameDialog(string name, string message)
	{
		FirstScene.Type("Lobby_TutorialName/field_name", name);
		FirstScene.Tap("Lobby_TutorialName/OK");
		Assert.True(EngineHost.RunUntil(() => Dialog() == message, 300), Dialog());
	}

	static ILocationLoaderOnState State()
	{
		return LocationEntityBase<BackGroundFrame>.getInstance().state;
	}

	internal static void TapTheTitle()
	{
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady, 600));
		// Two seconds at the title, as a player: a returning player's relogin ends in that time.
		EngineHost.RunFrames(60);
		FirstScene.Tap("BootFrame/TouchScreen");
	}

	/// <summary>A new player's terms agreement after the title's tap, once it takes a touch: its submit.</summary>
	internal static void Agree()
	{
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(agreement + "/Submit"), 300));
		FirstScene.Tap(agreement + "/Submit");
	}

	const string agreement = "BackGroundFrame/Agreement";

	/// <summary>
	/// The tutorial battle's first lesson, after its first enemy falls (.PGuide_Tutorial_BattleFastDefeated): the battle
	/// holds until a drag from the leader onto the enemy left locks on and turns the page (a tap on the guide before it leaves the page); a tap ends the guide.
	/// </summary>
	public static void TheLockOnLesson()
	{
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0") != null, 2400));
		Assert.Equal(1, StepLoaderController.instance.dataclass.current);
		Assert.True(SystemBase<TutorialBattleController>.Instance.IsLockOnFirstTutorial());
		FirstScene.Tap("PlayerGuide/Touch");
		EngineHost.RunFrames(30);
		Assert.NotNull(EngineHost.FindPath("PlayerGuide/GuideRoot/page_0"));
		Assert.Null(EngineHost.FindPath("PlayerGuide/GuideRoot/page_1"));
		FirstScene.Press3D("Quest/1", "Quest/Enemybox/.steploader@wave:1/Enemy:2/Enemy_1/wave.1");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_1") != null, 60));
		Assert.False(SystemBase<TutorialBattleController>.Instance.IsLockOnTutorial());
		EngineHost.RunFrames(30);
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_1") == null, 60));
	}

	/// <summary>A new player: the title, the terms agreed, a new account on the server, and the tutorial's opening.</summary>
	void NewPlayerUntilTheOpening(string url)
	{
		FirstScene.Build(url, data);
		CloseTheGraphicsDialog();
		TapTheTitle();
		Agree();
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Opening, 900));
		Assert.True(Account.isAccount);
	}

	/// <summary>
	/// Past the home guide, the next login opens the dungeon tab's map with the area map guide (the home's
	/// battle button hidden until it is cleared, then shown); a monster drawn after it, and the logins after
	/// the guide leave deck 1 as the player set it (no SetDeckData puts the newest monster at its lead).
	/// </summary>
	[Fact]
	public void TheLoginsAfterTheAreaMapGuideLeaveDeckOneAsThePlayerSetIt()
	{
		string url = server.Start(0);
		NewPlayerThroughTheHomeGuide(url);
		Assert.False(EngineHost.FindPath("Lobby_Home/Battle").activeSelf);
		FirstScene.Build(url, data);
		TapTheTitle();
		Ready(page);
		Assert.Equal("This is the area map. Tap a quest to play it. The home's Battle button brings you here.", EngineHost.FindPath(page + "/window/Label_explanation").GetComponent<UILabel>().text);
		Assert.False(EngineHost.FindPath("Lobby_Home/Battle").activeSelf);
		// The new quests' dialogs (the maps', then the parts'): OK to each.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(EngineHost.RunUntil(() => Dialog() != null, 300));
			FirstScene.Tap("BackGroundFrame/DialogController/yes");
			EngineHost.RunFrames(30);
		}
		TapWhenReady(page);
		Assert.True(EngineHost.RunUntil(() => server.UserState(Account.Param.gameuser_id).Contains(".PGuide_Menu_AreaMap"), 300));
		TapWhenReady("Lobby/Footer/Home");
		Assert.True(EngineHost.FindPath("Lobby_Home/Battle").activeSelf);
		foreach (string path in new[] { "Lobby/Footer/Gasha", page, once }) { TapWhenReady(path); }
		Assert.True(EngineHost.RunUntil(() => Dialog() == "Draw this gacha?", 300), Dialog());
		FirstScene.Tap("BackGroundFrame/DialogController/right");
		Func<LitJson.JsonData> user = () => LitJson.JsonMapper.ToObject(server.UserState(Account.Param.gameuser_id));
		Assert.True(EngineHost.RunUntil(() => user()["monsters"].Count == 6, 600));
		string deck = user()["decks"][0]["deckData"].ToJson();
		Assert.NotEqual((int)user()["monsters"][5]["id"], (int)user()["decks"][0]["deckData"][0]);
		for (int i = 0; i < 2; i++)
		{
			FirstScene.Build(url, data);
			TapTheTitle();
			Ready("Lobby_Home/Battle");
			Assert.Equal(deck, user()["decks"][0]["deckData"].ToJson());
		}
	}

	/// <summary>A new player through the home guide by taps to its last step, each step on the server.</summary>
	void NewPlayerThroughTheHomeGuide(string url)
	{
		NewPlayerUntilTheOpening(url);
		SkipTheScene();
		TheLockOnLesson();
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath(page) != null, 2400));
		FirstScene.Tap("PlayerGuide/Touch");
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Home>.getInstance() != null, 3000));
		TapWhenReady(page + "/window/Name");
		Ready("Lobby_TutorialName/OK");
		NameDialog("Alice", "Change the name  to Alice?");
		FirstScene.Tap("BackGroundFrame/DialogController/Left");
		Assert.True(EngineHost.RunUntil(() => Dialog() == "The name was changed.", 300));
		FirstScene.Tap("BackGroundFrame/DialogController/Middle");
		foreach (string path in new[] { "Lobby/Footer/Home", "Lobby_Home/Present", page, "Lobby/Footer/Gasha", page, once, page, page + "/window/Quest",
			"Lobby_Dungeon/Menu", page, "Lobby_DungeonMenu/Btn_Area", page, "Lobby_DungeonAreaSelectPopup/Area_List/Area_Item.1",
			"Lobby_Dungeon/Map/QuestIcon.1-1", page, "Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-1", page })
		{
			TapWhenReady(path);
		}
		Assert.True(EngineHost.RunUntil(() => server.UserState(Account.Param.gameuser_id).Contains(".PGuide_Home_tutorial_09"), 300));
		for (int i = 0; i < 9; i++) { Assert.Contains(".PGuide_Home_tutorial_0" + i, server.UserState(Account.Param.gameuser_id)); }
	}

	/// <summary>A story scene left by its skip button, once it takes a touch: its close, until the scene is gone.</summary>
	internal static void SkipTheScene()
	{
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch("VSequence/UI/Skip"), 1800));
		FirstScene.Tap("VSequence/UI/Skip");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<VSequence>.getInstance() == null, 300));
	}

	/// <summary>
	/// The tutorial's first scene: each line typed out under its speaker with the next icon, a touch on to the
	/// next; the back key opens the log of the lines said and closes it; the last line's touch closes the
	/// scene: the opening, the scene seen.
	/// </summary>
	[Fact]
	public void TheFirstScenesLinesTurnByTouchesToItsEnd()
	{
		FirstScene.Build(server.Start(0), data);
		CloseTheGraphicsDialog();
		TapTheTitle();
		Agree();
		foreach (var line in new[] { "Aria|Wake up! The gate is open.", "Rex|Monsters are coming through!", "Aria|Then we fight. Stay close." })
		{
			string[] part = line.Split('|');
			Assert.True(EngineHost.RunUntil(() => Said() == part[1] && FirstScene.CanTouch("VSequence/UI/Touch"), 600), Said());
			Assert.Equal(part[0], EngineHost.FindPath("VSequence/UI/PlayerNameArea").GetComponent<UILabel>().text);
			Assert.True(EngineHost.FindPath("VSequence/UI/NextIcon").activeInHierarchy);
			if (part[0] == "Rex")
			{
				EngineHost.PressKey(KeyCode.Escape);
				Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("VSequence/UI/LogWindow").activeInHierarchy, 10));
				Assert.Equal("Aria : Wake up! The gate is open.\nRex : Monsters are coming through!", EngineHost.FindPath("VSequence/UI/LogWindow").GetComponent<UILabel>().text);
				EngineHost.PressKey(KeyCode.Escape);
				Assert.True(EngineHost.RunUntil(() => !EngineHost.FindPath("VSequence/UI/LogWindow").activeInHierarchy, 10));
			}
			FirstScene.Tap("VSequence/UI/Touch");
		}
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Opening, 300));
		Assert.False(LLState_VSequence.isFirsttimeSequence(101001));
	}

	/// <summary>The skip button at the scene's first line: the scene closes to the opening, seen.</summary>
	[Fact]
	public void TheSkipButtonEndsTheSceneAtItsFirstLine()
	{
		FirstScene.Build(server.Start(0), data);
		CloseTheGraphicsDialog();
		TapTheTitle();
		Agree();
		Assert.True(EngineHost.RunUntil(() => Said() == "Wake up! The gate is open.", 600), Said());
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Opening, 300));
		Assert.False(LLState_VSequence.isFirsttimeSequence(101001));
	}

	/// <summary>The line in the scene's message window.</summary>
	static string Said()
	{
		var window = ISequenceHundle.getCharacter(ISequenceHundle.chara_categ.message);
		return window == null ? null : window.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// A new player's title tap shows the terms agreement (its text; the back key leaves it up): no account until
	/// its submit, then the account is made on the server and the agreement closes.
	/// </summary>
	[Fact]
	public void ANewPlayerAgreesToTheTermsBeforeTheAccountIsMade()
	{
		FirstScene.Build(server.Start(0), data);
		CloseTheGraphicsDialog();
		TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(agreement + "/Submit"), 300));
		Assert.Equal("Please read and accept the terms of use.", EngineHost.FindPath(agreement + "/Label").GetComponent<UILabel>().text);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(60);
		Assert.IsType<LLState_LoginCheck>(State());
		Assert.False(Account.isAccount);
		Agree();
		Assert.True(EngineHost.RunUntil(() => Account.isAccount && !EngineHost.FindPath(agreement).activeSelf, 300));
		Assert.Contains("\"gameuser_id\":\"" + Account.Param.gameuser_id + "\"", server.UserState(Account.Param.gameuser_id));
	}

	/// <summary>
	/// The tutorial's first scene left by closing the app: the next start offers it, and Yes plays it from its
	/// first line (the scene's lines found again); its skip closes it to the opening.
	/// </summary>
	[Fact]
	public void AFirstSceneLeftByClosingTheAppIsResumedAtTheNextStart()
	{
		string url = server.Start(0);
		FirstScene.Build(url, data);
		CloseTheGraphicsDialog();
		TapTheTitle();
		Agree();
		Assert.True(EngineHost.RunUntil(() => Said() == "Wake up! The gate is open.", 600), Said());
		FirstScene.Build(url, data);
		Assert.True(EngineHost.RunUntil(() => Dialog() == "Resume the story you were reading?" && FirstScene.CanTouch("BackGroundFrame/DialogController/left"), 600), Dialog());
		FirstScene.Tap("BackGroundFrame/DialogController/left");
		Assert.True(EngineHost.RunUntil(() => Said() == "Wake up! The gate is open.", 900), Said());
		SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => State() is LLState_Opening, 300));
	}
}
