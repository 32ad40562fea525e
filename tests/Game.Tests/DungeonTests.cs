using System;
using System.IO;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The dungeon tab's raid and daily dungeons, as a returning player's taps run them.</summary>
public class DungeonTests : ReturningPlayer
{
	/// <summary>A returning player (as in QuestTests) taps the dungeon tab and its menu.</summary>
	public DungeonTests()
	{
		Tap("Lobby/Footer/Dungeon");
		Tap("Lobby_Dungeon/Menu");
	}

	static string Label(string path) { return EngineHost.FindPath(path).GetComponent<UILabel>().text; }

	/// <summary>The raid top, a boss and its helper: the raid team select.</summary>
	static void ToTheRaidTeamSelect()
	{
		Tap("Lobby_DungeonMenu/Btn_Raid");
		Tap("Lobby_DungeonRaidTop/RaidMenu_Window/RaidMenu_Item.0000");
		Tap("Lobby_DungeonCoop/Coop_List/Coop_Item.helper01");
	}

	[Fact]
	public void ARaidBattleOnABossOfTheRaidTopSpendsRaidStaminaAndRunsToItsResultAndTheHistory()
	{
		ToTheRaidTeamSelect();
		Assert.Equal("Raid boss", Label("Lobby_DungeonRaidTop/RaidMenu_Window/RaidMenu_Item.0000/boss_name"));
		Assert.Equal("次の報酬まで3体", Label("Lobby_DungeonRaidTop/Info/Info_Next"));
		Tap("Lobby_DungeonRaidTeamSelect/Btn_One");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest, 300));
		var telegram = LocationEntityBase<Quest>.getInstance().questtelegram;
		Assert.Equal("1", telegram.unique_id);
		Assert.Equal(2500, telegram.QuestStartResultData.raidStatus.raidBossBattleHp);

		var info = new GameObject().AddComponent<LoadJsons_RaidInfo>();
		Assert.True(EngineHost.RunUntil(() => info.isLoaded(), 300));
		Assert.Equal(2, LoadJsons_RaidInfo.getInfo()["0"].stamina);

		// The boss falls: the result's raid window shows the boss's damage (QuestEnd), and the history the raid.
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("QuestResult/RaidBossWindow/boss_damage") != null && Label("QuestResult/RaidBossWindow/boss_damage") != "", 3000));
		Assert.True(int.Parse(Label("QuestResult/RaidBossWindow/boss_damage")) >= 2500);
		Tap("Lobby_Dungeon/Menu");
		Tap("Lobby_DungeonMenu/Btn_Raid");
		Tap("Lobby_DungeonRaidTop/History");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_DungeonRaidHistory/RaidHistory_Window/RaidHistory_Item.1") != null, 300));
	}

	[Fact]
	public void TooLittleRaidStaminaOffersItsRecoveryForStones()
	{
		// Two raid stamina: a raid battle started (one spent on the server), the app closed in it and the quest not resumed.
		ToTheRaidTeamSelect();
		Tap("Lobby_DungeonRaidTeamSelect/Btn_One");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest, 300));
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/title") != null && Label("BackGroundFrame/DialogController/title") == "Resume", 1200));
		FirstScene.Tap("BackGroundFrame/DialogController/right");
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 1200));
		OkToTheNewQuests();
		Tap("Lobby/Footer/Dungeon");
		Tap("Lobby_Dungeon/Menu");
		ToTheRaidTeamSelect();
		Assert.Equal(2, LoadJsons_RaidInfo.getInfo()["0"].stamina);
		int stones = ParameterUserProfile.OwnerProfile.totalPaidPoint;
		Tap("Lobby_DungeonRaidTeamSelect/Btn_Three");
		Assert.Null(Frame().getAdditionStateInstance<LLState_RaidCheck>());
		Assert.Equal("Not enough raid stamina", Label("BackGroundFrame/DialogController/title"));
		Tap("BackGroundFrame/DialogController/yes");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/ok") != null, 300));
		Assert.Equal("Your raid stamina has recovered.", Label("BackGroundFrame/DialogController/message"));
		ReloadProfile();
		Assert.Equal(stones - 1, ParameterUserProfile.OwnerProfile.totalPaidPoint);
	}

	[Fact]
	public void WithNoRaidFoughtTheHistoryWarnsAndGoesBackAndTheRankingIsEmpty()
	{
		Tap("Lobby_DungeonMenu/Btn_Raid");
		Tap("Lobby_DungeonRaidTop/History");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/OK") != null, 300));
		Assert.Equal("You have fought no raid boss yet.", Label("BackGroundFrame/DialogController/message"));
		Tap("BackGroundFrame/DialogController/OK");
		Assert.Equal(typeof(LLState_Lobby_DungeonRaidTop), Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>().currentLobbyState);

		Tap("Lobby_DungeonRaidTop/Ranking");
		Tap("Lobby_DungeonRaidRanking/Top");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("BackGroundFrame/DialogController/OK") != null, 300));
		Assert.Equal("There is no ranking yet.", Label("BackGroundFrame/DialogController/message"));
	}

	[Fact]
	public void ADailyQuestFromTheDailyDungeonsMapRunsToItsResultAndBack()
	{
		int money = ParameterUserProfile.OwnerProfile.money;
		Tap("Lobby_DungeonMenu/Btn_Daily");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_Dungeon/Map/QuestIcon.3-1") != null, 300));
		Assert.Equal("Daily", Label("Lobby_Dungeon/Category"));
		Tap("Lobby_Dungeon/Map/QuestIcon.3-1");
		Tap("Lobby_DungeonSubMenu/Quest_List/Quest_Item.3-1-1");
		// The helper's card opens its detail; back to the helpers.
		Tap("Lobby_DungeonCoop/PrefabCard/UI_parts_card");
		Assert.Equal(typeof(LLState_Lobby_DungeonCoopDetail), Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>().currentLobbyState);
		Tap("Lobby_DungeonCoopDetail/Detail/PrefabDetail(Clone)/btn_back");
		Tap("Lobby_DungeonCoop/Coop_List/Coop_Item.helper01");
		Tap("Lobby_DungeonTeamselect/Btn_Start");
		Assert.True(EngineHost.RunUntil(() => Frame().state is LLState_Quest, 300));
		Assert.Equal(3, LocationEntityBase<Quest>.getInstance().questtelegram.mapid);
		// The clear: QuestEnd on the server (the coins its two enemies dropped), the result and back to the dungeon tab.
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestResult>.getInstance() != null, 3000));
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>() != null && LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.activeSelf, 900));
		Assert.Equal(money + 40, ParameterUserProfile.OwnerProfile.money);
	}

	[Fact]
	public void AnAreaPickedInTheAreaSelectOpenedFromTheDailyMapShowsThatAreasMap()
	{
		Tap("Lobby_DungeonMenu/Btn_Daily");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_Dungeon/Map/QuestIcon.3-1") != null, 300));
		Tap("Lobby_Dungeon/Menu");
		Tap("Lobby_DungeonMenu/Btn_Area");
		Tap("Lobby_DungeonAreaSelectPopup/Area_List/Area_Item.1");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_Dungeon/Map/QuestIcon.1-1") != null, 300));
		Assert.Null(Frame().getAdditionStateInstance<LLState_Lobby_Dungeon>().currentLobbyState);
		Assert.Equal("Map 1", Label("Lobby_Dungeon/Category"));
		Assert.Equal("Quests", Label("Lobby/Information/Label"));
		Tap("Lobby_Dungeon/Map/QuestIcon.1-1");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_DungeonSubMenu/Quest_List/Quest_Item.1-1-1") != null, 300));
	}

	/// <summary>The quests opened as the Other tab's debug opens them, the app opened again: map 2 by the area select, quest 2-1-1's battle.</summary>
	void ToTheBattleOfQuestTwoOneOne()
	{
		EngineHost.OnMainThread(() => new GameObject().AddComponent<LoadJsons_DebugQuestAllClear>());
		EngineHost.RunFrames(30);
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 1200));
		foreach (var path in new[] { "Lobby/Footer/Dungeon", "Lobby_Dungeon/Menu", "Lobby_DungeonMenu/Btn_Area", "Lobby_DungeonAreaSelectPopup/Area_List/Area_Item.2", "Lobby_Dungeon/Map/QuestIcon.2-1", "Lobby_DungeonSubMenu/Quest_List/Quest_Item.2-1-1", "Lobby_DungeonCoop/Coop_List/Coop_Item.helper01", "Lobby_DungeonTeamselect/Btn_Start" })
		{
			Tap(path);
		}
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().isBattle && ObjectGimmick.GetCharacters() != null, 900));
	}

	/// <summary>
	/// Quest 2-1-1's gimmicks: the storm item fills a stock, the poison bomb poisons the second monster (its HP ticks
	/// down, the guide's page) until it wears off, the bomb's damage on the leader and the heal item's
	/// heal, all while the enemies stand.
	/// </summary>
	[Fact]
	public void QuestTwoOneOnesGimmicksHurtHealPoisonAndFillTheStorm()
	{
		ToTheBattleOfQuestTwoOneOne();
		Func<string, GameObject> gimmick = name => Array.Find(ObjectGimmick.GetCharacters(), g => g.name.Contains(name));
		Func<string, CharacterCore> player = name => ObjectCharacterTemp.GetTemp<CharacterCore>(Array.Find(ObjectPlayer.GetCharacters(), p => p.name == name));
		GameObject bomb = gimmick("Gimmick_Bomb"), heal = gimmick("Gimmick_HealItem");
		CharacterCore leader = player("1"), second = player("2");
		float max = leader.GaugeController.getHitpointIns().MaxValue, hp2 = second.GaugeController.getHitpointIns().Value;

		Assert.True(EngineHost.RunUntil(() => SystemBase<StormGaugeController>.Instance.StormGaugeStock == 1, 600));
		Assert.True(EngineHost.RunUntil(() => second.IsAbnormalStatus(AbnormalStatusDefine.eType.POISON), 600));
		Assert.True(EngineHost.RunUntil(() => !bomb.activeSelf, 600));
		float hurt = leader.GaugeController.getHitpointIns().Value;
		Assert.True(hurt <= max - 200, hurt.ToString());
		Assert.True(EngineHost.RunUntil(() => !heal.activeSelf, 600));
		Assert.True(leader.GaugeController.getHitpointIns().Value > hurt);
		Assert.True(EngineHost.RunUntil(() => !second.IsAbnormalStatus(AbnormalStatusDefine.eType.POISON), 600));
		Assert.True(second.GaugeController.getHitpointIns().Value <= hp2 - 20);
		Assert.Equal("A poisoned monster loses HP for a while. Abnormal statuses wear off in time.", EngineHost.FindPath("PlayerGuide/GuideRoot/page_0/window/Label_explanation").GetComponent<UILabel>().text);
		Assert.Equal(3, ObjectEnemy.GetCharacters().Length);
	}

	/// <summary>
	/// Quest 2-1-1's enemies' drops: E0005's fall drops a heal item (its guide's page), E0004's a
	/// bronze treasure and its coins, which the result counts.
	/// </summary>
	[Fact]
	public void QuestTwoOneOnesEnemiesDropAHealItemAndATreasureAndTheResultCountsTheCoins()
	{
		ToTheBattleOfQuestTwoOneOne();
		GameObject placed = Array.Find(ObjectGimmick.GetCharacters(), g => g.name.Contains("Gimmick_HealItem"));
		var telegram = LocationEntityBase<Quest>.getInstance().questtelegram;
		Assert.True(EngineHost.RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<GimmickActionHealItem>(), h => h.gameObject != placed), 900));
		// The poison's guide page read, a tap shows the drop's.
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch("PlayerGuide/Touch"), 300));
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0/window/Label_explanation")?.GetComponent<UILabel>()?.text == "A fallen enemy may drop a recovery item. Touch it to heal.", 300));
		Assert.True(EngineHost.RunUntil(() => telegram.TreasureBoxList.bronze.Param == 1, 900));
		Assert.True(telegram.coinCount.Param >= 30);
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("QuestResult/ResultWindow/coin")?.GetComponent<UILabel>()?.text == telegram.coinCount.Param.ToString(), 1800), EngineHost.FindPath("QuestResult/ResultWindow/coin")?.GetComponent<UILabel>()?.text);
	}

	/// <summary>
	/// The dungeon tab tapped at once after quest 2-1-1's clear, as the lobby takes taps again and waits for the lists
	/// of the map (which the tap loads anew) to tell what is new: the new maps, then the new parts; the app opened
	/// again tells nothing more.
	/// </summary>
	[Fact]
	public void TheDungeonTabTappedAtOnceAfterAClearTellsTheNewMapsAndPartsOnce()
	{
		const string ok = "BackGroundFrame/DialogController/yes", message = "BackGroundFrame/DialogController/message";
		ToTheBattleOfQuestTwoOneOne();
		Assert.True(EngineHost.RunUntil(() => {
			if (FirstScene.CanTouch("PlayerGuide/Touch")) { FirstScene.Tap("PlayerGuide/Touch"); }
			return LocationEntityBase<Lobby_Dungeon>.getInstance() != null;
		}, 3000));
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch("Lobby/Footer/Dungeon") && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 300));
		FirstScene.Tap("Lobby/Footer/Dungeon");
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(ok), 300));
		Assert.StartsWith("Map 2 is open.", Label(message));
		FirstScene.Tap(ok);
		EngineHost.RunFrames(30);
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(ok), 300));
		Assert.StartsWith("Part 2-1 is open.", Label(message));
		FirstScene.Tap(ok);
		EngineHost.RunFrames(30);
		FirstScene.Build(url, data);
		StartTests.TapTheTitle();
		Assert.True(EngineHost.RunUntil(() => Frame().getAdditionStateInstance<LLState_Lobby_Other>() != null && LLState_Lobby.isProgressFinishAll() && !ScreenMaskController.getInstance().gameObject.activeSelf, 1200));
		Assert.False(EngineHost.RunUntil(() => FirstScene.CanTouch(ok), 300));
	}
}
