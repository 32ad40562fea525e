using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>A story quest from the dungeon tab, as a returning player's taps run it.</summary>
public class QuestTests : ReturningPlayer
{
	const string storm = "QuestMainMenu/UILayer/Panel/UI_layout_battle_swipe/Anchor_RB/storm/offset_storm/btn_storm";

	/// <summary>A returning player at the lobby taps the dungeon tab, quest 1-1-1 and the helper: the team select.</summary>
	public QuestTests()
	{
		foreach (var path in new[] { "Lobby/Footer/Dungeon", "Lobby_Dungeon/Map/QuestIcon.1-1", "Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-1", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => QuestTeamSelectRoot.instance != null && QuestTeamSelectRoot.instance.nowPage.SetDeckDataFinish(), 300));
	}

	[Fact]
	public void StartingWithTooLittleStaminaOffersTheRecoveryInsteadOfTheQuest()
	{
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		profile.stamina = 0;
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		EngineHost.RunFrames(30);
		Assert.Null(Frame().getAdditionStateInstance<LLState_QuestCheck>());
		Assert.Equal("Not enough stamina", EngineHost.FindPath("BackGroundFrame/DialogController/title").GetComponent<UILabel>().text);

		// Yes spends the recovery item: the server fills the stamina, and the start goes on to the quest.
		Tap("BackGroundFrame/DialogController/YES");
		Assert.True(EngineHost.RunUntil(() => ParameterUserProfile.OwnerProfile.stamina == profile.maxStamina, 300));
		Tap("BackGroundFrame/DialogController/MU");
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest, 300));
	}

	/// <summary>The app closed in the quest and opened again: the title offers the quest (the resume save), and yes plays it.</summary>
	[Fact]
	public void AQuestLeftByClosingTheAppIsOfferedAgainAtTheTitle()
	{
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest, 300));
		FirstScene.Build(url, data);
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/title") != null && EngineHost.FindPath("BackGroundFrame/DialogController/title").GetComponent<UILabel>().text == "Resume", 900));
		FirstScene.Tap("BackGroundFrame/DialogController/left");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest && LocationEntityBase<Quest>.getInstance() != null, 300));
		QuestCheckTelegram quest = LocationEntityBase<Quest>.getInstance().questtelegram;
		Assert.Equal("1-1-1", quest.mapid + "-" + quest.partid + "-" + quest.questid);
		Assert.Equal(4, quest.QuestStartResultData.deckData.Length);
	}

	/// <summary>The quest's start spends its stamina; its battle runs to the clear, the result ends it on the server (its coins and the next quest opened) and leads back to the dungeon tab.</summary>
	[Fact]
	public void AQuestFromTheTeamSelectRunsToItsResultAndBackToTheDungeon()
	{
		UserProfile before = ParameterUserProfile.OwnerProfile;
		int stamina = before.stamina, money = before.money;
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestResult>.getInstance() != null, 3000));
		// The scene after 1-1-1's clear.
		StartTests.SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>() != null && LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.activeSelf, 900));
		Assert.Equal(stamina - 1, ParameterUserProfile.OwnerProfile.stamina);
		Assert.Equal(money + 120, ParameterUserProfile.OwnerProfile.money);
		Tap("Lobby_Dungeon/Map/QuestIcon.1-1");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-2") != null, 300));
	}

	/// <summary>Quest 1-1-2 (open after 1-1-1's clear): its enemy fells the deck; at the game over a continue spends stones (ContinueQuest) and
	/// the fallen stand again, fall again, and a give up leaves the quest uncleared, back at the dungeon tab.</summary>
	[Fact]
	public void AQuestLostIsContinuedThenGivenUpUnclearedBackAtTheDungeon()
	{
		Func<bool> gameOver = () => SystemBase<ContinueDialogController>.Instance != null && SystemBase<ContinueDialogController>.Instance.IsOpenMainWindow();
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestResult>.getInstance() != null, 3000));
		// The scene after 1-1-1's clear.
		StartTests.SkipTheScene();
		foreach (var path in new[] { "Lobby_Dungeon/Map/QuestIcon.1-1", "Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-2", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01", "Lobby_DungeonTeamselect/Btn_Start" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(gameOver, 1200));
		FirstScene.Tap("QuestMainMenu/ContinueDialog/window/btn_continue");
		Assert.True(EngineHost.RunUntil(() => !gameOver() && ObjectPlayer.GetAliveCharacters() != null, 120));
		Assert.Contains("\"freePoint\":95", server.UserState(Account.Param.gameuser_id));
		Assert.True(EngineHost.RunUntil(gameOver, 900));
		FirstScene.Tap("QuestMainMenu/ContinueDialog/window/btn_giveup");
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>() != null && LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.activeSelf, 900));
		Assert.Contains("\"cleared\":[\"1-1-1\"]", server.UserState(Account.Param.gameuser_id));
		Assert.Equal(8, ParameterUserProfile.OwnerProfile.stamina);
	}

	/// <summary>The storm button, tapped while the gauge holds no stock, opens no skill and shows its navigation message for a while; once the first wave's fall has filled a stock, in the second wave it
	/// opens the selected player's skill on the enemies in its range, and activate spends the stock and fells them.</summary>
	[Fact]
	public void ASkillIsRefusedWithoutAStockThenUsedOnTheEnemiesInItsRange()
	{
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().menuInput, 900));
		var navi = EngineHost.FindPath("QuestMainMenu/UILayer/Panel/navigation/grid").transform;
		int count = navi.childCount;
		FirstScene.Tap(storm);
		Assert.False(SystemBase<SkillDialogController>.Instance.use_skill);
		Assert.Equal("Too few storm stocks", navi.GetChild(count).Find("position/Label").GetComponent<UILabel>().text);
		Assert.True(EngineHost.RunUntil(() => navi.childCount == count, 90));
		Assert.True(EngineHost.RunUntil(() => SystemBase<StormGaugeController>.Instance.StormGaugeStock >= 1 && StepLoaderController.instance.dataclass.current == 2 && ObjectEnemy.GetCharacters()?.Length == 2, 300));
		EngineHost.RunFrames(40);
		FirstScene.Tap(storm);
		EngineHost.RunFrames(10);
		var targets = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer).m_skill_targets.ToArray();
		Assert.Equal(2, targets.Length);
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/skill_dialog/offset_01/window/btn_activate");
		Assert.True(EngineHost.RunUntil(() => Array.TrueForAll(targets, t => !ObjectCharacterTemp.GetTemp<CharacterCore>(t).GaugeController.isAlive()), 60));
		Assert.Equal(1, LocationEntityBase<Quest>.getInstance().ChallengeQuestData.use_stormgauge);
	}

	/// <summary>The skip button, tapped while a skill's motion plays, ends its production: the enemies in its range take its damage at once,
	/// and the storm button is back.</summary>
	[Fact]
	public void TheSkipButtonEndsASkillsProduction()
	{
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => SystemBase<StormGaugeController>.Instance != null && SystemBase<StormGaugeController>.Instance.StormGaugeStock >= 1 && StepLoaderController.instance.dataclass.current == 2 && ObjectEnemy.GetCharacters()?.Length == 2, 1200));
		EngineHost.RunFrames(40);
		FirstScene.Tap(storm);
		EngineHost.RunFrames(10);
		var targets = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer).m_skill_targets.ToArray();
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/skill_dialog/offset_01/window/btn_activate");
		Assert.True(EngineHost.RunUntil(() => SkipButtonController.Instance.OnSkipAction != null, 60));
		EngineHost.RunFrames(2);
		FirstScene.Tap("QuestMainMenu/SkipButton");
		Assert.True(EngineHost.RunUntil(() => Array.TrueForAll(targets, t => !ObjectCharacterTemp.GetTemp<CharacterCore>(t).GaugeController.isAlive()), 15));
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(storm), 60));
	}

	/// <summary>The skill dialog closed by the back key, then by its cancel, then activated: its production holds the battle as the open dialog did, so
	/// its damage fells the first wave's last enemy and the next wave comes; then the storm button takes taps again.</summary>
	[Fact]
	public void ASkillActivatedAfterItsDialogWasClosedHoldsTheBattleUntilItsDamage()
	{
		const string dialog = "QuestMainMenu/UILayer/Panel/skill_dialog/offset_01/window/";
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().menuInput && SystemBase<StormGaugeController>.Instance.StormGaugeStock >= 1, 900));
		FirstScene.Tap(storm);
		EngineHost.RunFrames(10);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(10);
		Assert.False(SystemBase<SkillDialogController>.Instance.use_skill);
		foreach (var path in new[] { storm, dialog + "btn_cancel", storm })
		{
			FirstScene.Tap(path);
			EngineHost.RunFrames(10);
		}
		var targets = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer).m_skill_targets.ToArray();
		Assert.NotEmpty(targets);
		FirstScene.Tap(dialog + "btn_activate");
		EngineHost.RunFrames(20);
		Assert.False(APEvent_QuestMainMenu.Is_Character_Acting);
		Assert.True(EngineHost.RunUntil(() => Array.TrueForAll(targets, t => !ObjectCharacterTemp.GetTemp<CharacterCore>(t).GaugeController.isAlive()), 90));
		Assert.True(EngineHost.RunUntil(() => StepLoaderController.instance.dataclass.current == 2 && FirstScene.CanTouch(storm) && APEvent_QuestMainMenu.Is_Character_Acting, 300));
		Assert.False(SystemBase<SkillDialogController>.Instance.use_skill);
	}

	/// <summary>On the battle field, a tap on another player selects it; its drag onto the enemy, let go there, makes the enemy its target.</summary>
	[Fact]
	public void ADragFromAPlayerOntoAnEnemySetsItAsItsTarget()
	{
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().isBattle, 900));
		FirstScene.Press3D("Quest/2", null);
		Assert.Equal("2", FieldInterface.TargetPlayer.name);
		var enemy = ObjectEnemy.GetCharacters()[0];
		FirstScene.Press3D("Quest/2", "Quest/Enemybox/.steploader@wave:1/" + enemy.name);
		var direction = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer).directionObject;
		Assert.Equal(enemy.transform, direction.enemy);
		Assert.NotNull(direction.enemy_gauge);
	}

	/// <summary>The pause button opens the pause window and holds the battle; its retire leaves the quest for the lobby home.</summary>
	[Fact]
	public void ThePausesRetireLeavesTheQuestForTheLobbyHome()
	{
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().isBattle, 900));
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/UI_layout_battle_swipe/Anchor_RT/btn_pause");
		EngineHost.RunFrames(10);
		Assert.True(PauseWindowController.getInstance().gameObject.activeInHierarchy);
		Assert.False(APEvent_QuestMainMenu.Is_Character_Acting);
		FirstScene.Tap("QuestMainMenu/UILayer/Panel/pause_window/btn_retire");
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Home>() != null && LocationEntityBase<Lobby_Home>.getInstance() != null, 900));
		Assert.Null(LocationEntityBase<Quest>.getInstance());
	}

	/// <summary>Deck 2 filled on the team screen: the team select's next page shows it, and the quest starts with it (its two members and the helper).</summary>
	[Fact]
	public void AQuestGoesWithTheSecondTeamShownByTheTeamSelectsNextPage()
	{
		foreach (var path in new[] { "Lobby/Footer/Monster", "Lobby_Monster/Hensei", "Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_next",
			"Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2/1st/card_prefab_link/UI_parts_card", "Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card",
			"Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2/2nd/card_prefab_link/UI_parts_card", "Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0001/UI_parts_card",
			"Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_ok", "Lobby/Footer/Dungeon", "Lobby_Dungeon/Map/QuestIcon.1-1",
			"Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-1", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => QuestTeamSelectRoot.instance != null && QuestTeamSelectRoot.instance.nowPage.SetDeckDataFinish(), 300));
		Tap("Lobby_DungeonTeamselect/TeamSelect/btn_next");
		Assert.Equal(2, QuestTeamSelectRoot.instance.nowDeckId);
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest && LocationEntityBase<Quest>.getInstance() != null, 300));
		Assert.Equal(3, LocationEntityBase<Quest>.getInstance().questtelegram.QuestStartResultData.deckData.Length);
	}

	/// <summary>With the stones spent on two draws of the Rare gacha, the continue at quest 1-1-2's game over is refused (ContinueQuest's 160014):
	/// its message over the continue dialog, which stays.</summary>
	[Fact]
	public void AContinueWithTooFewStonesIsRefusedWithItsMessage()
	{
		const string rare = "Lobby_Gasha/GachaTop/Menu/wrap_view/sort.0000_page_charge/btn_once";
		// Two draws, each with its confirm; the home guide's page after the first.
		foreach (var path in new[] { "Lobby/Footer/Gasha", rare, "BackGroundFrame/DialogController/right", "PlayerGuide/Touch", "Lobby/Footer/Gasha", rare, "BackGroundFrame/DialogController/right" })
		{
			// The guide's page comes up a moment after the result; a touch before that reaches none.
			if (path == "PlayerGuide/Touch") { Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0") != null, 300)); }
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => ParameterUserProfile.OwnerProfile.totalPaidPoint == 0, 300));
		foreach (var path in new[] { "Lobby_GachaResult/GachaResult/detail/btn_back", "Lobby/Footer/Dungeon", "Lobby_Dungeon/Map/QuestIcon.1-1", "Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-1", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01", "Lobby_DungeonTeamselect/Btn_Start" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestResult>.getInstance() != null, 3000));
		// The scene after 1-1-1's clear.
		StartTests.SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>() != null && LocationEntityBase<Lobby_Dungeon>.getInstance() != null && LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.activeSelf, 900));
		OkToTheNewQuests();
		foreach (var path in new[] { "Lobby_Dungeon/Map/QuestIcon.1-1", "Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-2", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01", "Lobby_DungeonTeamselect/Btn_Start" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => SystemBase<ContinueDialogController>.Instance != null && SystemBase<ContinueDialogController>.Instance.IsOpenMainWindow(), 1200));
		FirstScene.Tap("QuestMainMenu/ContinueDialog/window/btn_continue");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/middle") != null, 120));
		Assert.Equal("Not enough stones", EngineHost.FindPath("BackGroundFrame/DialogController/title").GetComponent<UILabel>().text);
		Assert.Equal("You have too few stones to continue.", EngineHost.FindPath("BackGroundFrame/DialogController/message").GetComponent<UILabel>().text);
		Assert.True(SystemBase<ContinueDialogController>.Instance.IsOpenMainWindow());
	}
}
