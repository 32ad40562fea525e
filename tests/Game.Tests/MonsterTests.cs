using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The Monster tab's screens, reached from the lobby by the footer's tap, as a returning player's taps run them.</summary>
public class MonsterTests : ReturningPlayer
{
	/// <summary>A returning player (as in LobbyTests) in the lobby, then the Monster tab's menu.</summary>
	public MonsterTests()
	{
		FirstScene.Tap("Lobby/Footer/Monster");
		Assert.True(EngineHost.RunUntil(() => LLState_Base<Lobby>.currentChildState == typeof(LLState_Lobby_Monster) && LocationEntityBase<Lobby_Monster>.getInstance().gameObject.activeSelf, 300));
		EngineHost.RunFrames(200);
	}

	/// <summary>The monster box's cards shown.</summary>
	static int CardsShown() { return UnityEngine.Object.FindObjectOfType<MonsterCardBoxList>().GetComponentsInChildren<UICardControll>().Count(c => c.gameObject.activeInHierarchy); }

	/// <summary>The team: deck 1's third member taken out by the list's remove button, OK: the server's deck 1 holds the other two.</summary>
	[Fact]
	public void ATeamMemberTakenOutIsSavedOnTheServer()
	{
		TakeOutDeck1sThirdMember();
		var deck = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll().Values.First(c => c.deckId == 1);
		Assert.Equal(2, deck.deckData.Count(c => c != 0));
		Assert.Equal(0, deck.deckData[2]);
	}

	/// <summary>Sale: the monster out of the decks sold for coins; a deck monster (every one at the start) can't be picked (the crystal, the new user's fourth card, stays).</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AMonsterOutOfTheDecksSellsForCoinsAndADeckMonsterIsRefused(bool outOfTheDecks)
	{
		if (outOfTheDecks) { TakeOutDeck1sThirdMember(); FirstScene.Tap("Lobby/Footer/Monster"); EngineHost.RunFrames(120); }
		FirstScene.Tap("Lobby_Monster/Sale");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0002") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0002/UI_parts_card");
		FirstScene.Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_ok");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterSale/MonsterSale/SaleExecution(Clone)/popup_btn_02_right");
		EngineHost.RunFrames(120);

		ReloadProfile();
		Assert.Equal(outOfTheDecks ? 1110 : 1000, ParameterUserProfile.OwnerProfile.money);
		Assert.Equal(outOfTheDecks ? 3 : 4, MonsterManager.JoinOfHaving().Count(c => c.trn != null));
	}

	/// <summary>Equipment sale: a free piece sold for coins through the equipment's own confirm; a piece set in deck 1 can't be picked.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void APieceOfEquipmentSellsForCoinsAndADeckPieceIsRefused(bool inDeck)
	{
		if (inDeck)
		{
			FirstScene.Tap("Lobby_Monster/Hensei");
			Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterHensei/ListView(Clone)") != null, 600));
			EngineHost.RunFrames(30);
			FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck1/item_1");
			EngineHost.RunFrames(60);
			FirstScene.Tap("Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
			EngineHost.RunFrames(30);
			FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_ok");
			EngineHost.RunFrames(60);
			FirstScene.Tap("Lobby/Footer/Monster");
			EngineHost.RunFrames(120);
		}
		FirstScene.Tap("Lobby_Monster/Sale");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0002") != null, 600));
		EngineHost.RunFrames(120);
		FirstScene.Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_change");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
		EngineHost.RunFrames(10);
		FirstScene.Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_ok");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterSale/MonsterSale/SaleExecution(Clone)/popup_btn_02_right");
		EngineHost.RunFrames(120);

		ReloadProfile();
		Assert.Equal(inDeck ? 1000 : 1110, ParameterUserProfile.OwnerProfile.money);
		Assert.Equal(inDeck ? 4 : 3, EquipManager.JoinOfHaving().Count(c => c.trn != null));
	}

	/// <summary>Strengthening: a base from the list and the monster out of the decks as its material, OK: the base's new level and attack; with no material OK sends nothing.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AStrengthenedMonsterGainsALevelAndNoMaterialIsRefused(bool material)
	{
		TakeOutDeck1sThirdMember();
		FirstScene.Tap("Lobby/Footer/Monster");
		EngineHost.RunFrames(120);
		FirstScene.Tap("Lobby_Monster/Kyouka");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0002") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		EngineHost.RunFrames(60);
		if (material)
		{
			FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/StrengtheningExecution(Clone)/chara_status_material/UI_parts_card");
			EngineHost.RunFrames(60);
			FirstScene.Tap("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0002/UI_parts_card");
			FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/MaterialListButton(Clone)/btn_ok");
			EngineHost.RunFrames(60);
		}
		FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/StrengtheningExecution(Clone)/btn_ok");
		EngineHost.RunFrames(120);

		ReloadMonsters();
		var owned = MonsterManager.JoinOfHaving().Where(c => c.trn != null).ToList();
		Assert.Equal(material ? 3 : 4, owned.Count);
		Assert.Equal(material ? 2 : 1, owned.Max(c => c.trn.level));
		// The attack grows with the level (MstGrowCoef): above the level 1 base once strengthened.
		var top = owned.OrderByDescending(c => c.trn.level).First();
		Assert.Equal(material, top.trn.calc_attack > top.mst.attack);
	}

	/// <summary>Evolution: the list holds only the monster with an evolution (1 to 4); OK: the server's monster is the evolved one.</summary>
	[Fact]
	public void AMonsterEvolvesIntoItsEvolvedForm()
	{
		FirstScene.Tap("Lobby_Monster/Shinka");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterShinka/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		Assert.Null(EngineHost.FindPath("Lobby_MonsterShinka/ListView(Clone)/DragRoot/Grid/0001"));
		FirstScene.Tap("Lobby_MonsterShinka/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterShinka/MonsterEvolution/EvolutionExecution(Clone)/btn_ok");
		EngineHost.RunFrames(300);

		var owned = MonsterManager.JoinOfHaving().Where(c => c.trn != null).Select(c => c.trn.inventoryId).ToList();
		Assert.Contains(4, owned);
		Assert.DoesNotContain(1, owned);

	}

	/// <summary>The library: the monsters of GetLibraryList, a monster's detail, then the equipment of GetEquipLibrary.</summary>
	[Fact]
	public void TheLibraryShowsAMonstersDetailAndTheEquipment()
	{
		FirstScene.Tap("Lobby_Monster/Zukan");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterZukan/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterZukan/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		EngineHost.RunFrames(30);
		Assert.Equal("Monster 1", EngineHost.FindPath("Lobby_MonsterZukan/MonsterLibrary/NormalCardDetail(Clone)/card_information/chara_name").GetComponent<UILabel>().text);
		FirstScene.Tap("Lobby_MonsterZukan/MonsterLibrary/NormalCardDetail(Clone)/btn_back");
		FirstScene.Tap("Lobby_MonsterZukan/MonsterLibrary/TopMenu/btn_change");
		EngineHost.RunFrames(60);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<EquipLibraryList>().GetComponentInChildren<UIEquipFrame>());
	}

	/// <summary>The equipment box: a piece's detail, its lock toggle: the server's piece is locked.</summary>
	[Fact]
	public void APieceOfEquipmentIsLockedFromItsDetail()
	{
		FirstScene.Tap("Lobby_Monster/Equip");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterEquip/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterEquip/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterEquip/EquipBox/EquipDetail(Clone)/favorites_btn");
		EngineHost.RunFrames(60);

		ReloadMonsters();
		Assert.Single(EquipManager.JoinOfHaving(), c => c.trn != null && c.trn.locked);
	}

	/// <summary>The equipment box: a piece's detail shows its effect (EquipEffect 1's "Attack +{0}") in Label_effect, and in Label_profile the master's caption (none).</summary>
	[Fact]
	public void APieceOfEquipmentsDetailShowsItsEffectApartFromItsCaption()
	{
		FirstScene.Tap("Lobby_Monster/Equip");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterEquip/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterEquip/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
		EngineHost.RunFrames(30);
		var detail = UnityEngine.Object.FindObjectOfType<EquipDetail>().transform;
		Assert.StartsWith("Attack +", detail.GetComponentsInChildren<UILabel>(true).First(c => c.name == "Label_effect").text);
		Assert.True(string.IsNullOrEmpty(detail.GetComponentsInChildren<UILabel>(true).First(c => c.name == "Label_profile").text));
	}

	/// <summary>The monster box: a card's detail, its lock toggle: the server's monster is locked.</summary>
	[Fact]
	public void TheMonsterBoxLocksAMonsterFromItsDetail()
	{
		FirstScene.Tap("Lobby_Monster/CardBox");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterCardBox/MonsterCardBox/NormalCardDetail(Clone)/favorites_btn");
		EngineHost.RunFrames(60);

		ReloadMonsters();
		Assert.Single(MonsterManager.JoinOfHaving(), c => c.trn != null && c.trn.locked);
	}

	/// <summary>The monster box: monster 2's detail, its profile button: the dialog holds its profile (LoadJsons_MonsterProfile by the master's profile_id).</summary>
	[Fact]
	public void TheMonsterBoxShowsAMonstersProfile()
	{
		Tap("Lobby_Monster/CardBox");
		Tap("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0001/UI_parts_card");
		Tap("Lobby_MonsterCardBox/MonsterCardBox/NormalCardDetail(Clone)/card_information/btn_profile");
		Assert.Equal("A monster of the woods that keeps to the shade and strikes from it.", EngineHost.FindPath("BackGroundFrame/DialogController/message").GetComponent<UILabel>().text);
	}

	/// <summary>The monster box: monster 1's detail (its skill and combo skill), back, monster 2's (a skill, no combo skill): its skill shown, no combo skill.</summary>
	[Fact]
	public void TheMonsterBoxShowsASkillWithoutAComboSkill()
	{
		const string skill = "Lobby_MonsterCardBox/MonsterCardBox/NormalCardDetail(Clone)/card_information/skill/";
		Tap("Lobby_Monster/CardBox");
		Tap("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		Tap("Lobby_MonsterCardBox/MonsterCardBox/NormalCardDetail(Clone)/btn_back");
		Tap("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0001/UI_parts_card");
		Assert.True(EngineHost.FindPath(skill + "active_skill_name").activeInHierarchy);
		Assert.Equal("Skill 1", EngineHost.FindPath(skill + "active_skill_name").GetComponent<UILabel>().text);
		Assert.Equal("", EngineHost.FindPath(skill + "skill_name").GetComponent<UILabel>().text);
	}

	/// <summary>The monster box: the crystal's card (after the monsters), its detail (TraningCardDetail): its name and explanation; its lock toggle: the server's crystal is locked.</summary>
	[Fact]
	public void TheMonsterBoxShowsTheCrystalsDetailAndLocksIt()
	{
		Tap("Lobby_Monster/CardBox");
		Tap("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0003/UI_parts_card");
		const string detail = "Lobby_MonsterCardBox/MonsterCardBox/TraningCardDetail(Clone)";
		Assert.Equal("Crystal", EngineHost.FindPath(detail + "/card_information/chara_name").GetComponent<UILabel>().text);
		Assert.Equal("A crystal of power: fed to a monster as a material, it strengthens it.", EngineHost.FindPath(detail + "/card_information/Label_effect_detail").GetComponent<UILabel>().text);
		Tap(detail + "/favorites_btn");

		ReloadMonsters();
		Assert.Equal(800000000, MonsterManager.JoinOfHaving().Single(c => c.trn != null && c.trn.locked).trn.inventoryId);
	}

	/// <summary>The materials: a row for the evolution material the new user holds, its name and count.</summary>
	[Fact]
	public void TheMaterialsShowTheHeldEvolutionMaterials()
	{
		FirstScene.Tap("Lobby_Monster/Material");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterMaterial/MonsterMaterial/grid/material_01") != null, 300));
		Assert.Equal("Material 1", EngineHost.FindPath("Lobby_MonsterMaterial/MonsterMaterial/grid/material_01/Label_name").GetComponent<UILabel>().text);
		Assert.Equal("1", EngineHost.FindPath("Lobby_MonsterMaterial/MonsterMaterial/grid/material_01/Label_num").GetComponent<UILabel>().text);
	}

	/// <summary>The cooperation: a long press on deck 1's leader, its detail's first cooperation slot, the monster out of the decks: the leader's follower; removed again.</summary>
	[Fact]
	public void ALongPressedLeaderTakesAFollowerFromItsDetail()
	{
		TakeOutDeck1sThirdMember();
		FirstScene.Hold("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck1/1st/card_prefab_link/UI_parts_card", 1f);
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/NormalCardDetail(Clone)/card_information/cooperation_1");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0002/UI_parts_card");
		EngineHost.RunFrames(60);
		Assert.True(LoadJsons_SetCooperation.IsCooperationInventory(4));
		Assert.True(LoadJsons_SetCooperation.IsHaveCooperationInventoryData(2));
		// The slot again, the list's remove button: no follower (the cooperations are kept for the next tests' same ids).
		FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/NormalCardDetail(Clone)/card_information/cooperation_1");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterHensei/ListView(Clone)/remove_btn");
		EngineHost.RunFrames(60);
		Assert.False(LoadJsons_SetCooperation.IsCooperationInventory(4));
	}

	/// <summary>A long press on an empty equipment slot opens no detail and leaves the slot's tap its list.</summary>
	[Fact]
	public void ALongPressOnAnEmptyEquipmentSlotLeavesItsListOpening()
	{
		FirstScene.Tap("Lobby_Monster/Hensei");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterHensei/ListView(Clone)") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Hold("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck1/item_1", 1f);
		EngineHost.RunFrames(60);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<EquipHenseiList>());
	}

	/// <summary>The monster box's sort: the dialog, a choice by its toggle: the list's sort is that one.</summary>
	[Fact]
	public void TheMonsterBoxSortsByTheChosenToggle()
	{
		FirstScene.Tap("Lobby_Monster/CardBox");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterCardBox/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterCardBox/MonsterCardBox/TopMenu/UI_btn_01");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterCardBox/MonsterCardBox/DialogWindow(Clone)/SortScroll/sortbutton02");
		EngineHost.RunFrames(30);
		Assert.Equal(Define.SortType.Level, UnityEngine.Object.FindObjectOfType<MonsterCardBoxList>().NowSortType);
	}

	/// <summary>Strengthening: a base, the auto choice of its materials: each card of the list still shows the monster it showed.</summary>
	[Fact]
	public void TheAutoChoiceLeavesTheListsCardsAsShown()
	{
		FirstScene.Tap("Lobby_Monster/Kyouka");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0002") != null, 600));
		EngineHost.RunFrames(30);
		Func<string> shown = () => string.Join(",", EngineHost.FindPath("Lobby_MonsterKyouka/ListView(Clone)").GetComponentsInChildren<CardObjBase>(true).Select(c => c.monsterJoin == null || c.monsterJoin.trn == null ? 0 : c.monsterJoin.trn.userInventoryId));
		FirstScene.Tap("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		EngineHost.RunFrames(60);
		string before = shown();
		FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/StrengtheningExecution(Clone)/chara_status_material/btn_auto");
		EngineHost.RunFrames(60);
		Assert.Equal(before, shown());
	}

	/// <summary>Equipment strengthening: a base piece, the other three by the auto choice, OK: the server's base at level 4, the materials gone.</summary>
	[Fact]
	public void APieceOfEquipmentIsStrengthenedByTheOther()
	{
		FirstScene.Tap("Lobby_Monster/Kyouka");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0000") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/TopMenu/btn_change");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterKyouka/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/EquipStrengtheningExecution(Clone)/chara_status_material/btn_auto");
		EngineHost.RunFrames(60);
		FirstScene.Tap("Lobby_MonsterKyouka/MonsterStrengthening/EquipStrengtheningExecution(Clone)/btn_ok");
		EngineHost.RunFrames(100);

		ReloadMonsters();
		Assert.Equal(4, EquipManager.JoinOfHaving().Single(c => c.trn != null).trn.level);
	}

	/// <summary>The exp past the level reached, which the details' next-level count subtracts, near the top of the build-up masters
	/// (LoadJsons_MstBuildUp: rare 30's column to row 50 = 4900; LoadJsons_MstEquipBuildUp: 10 rows, row 10 = 900).</summary>
	[Fact]
	public void TheExpPastTheLevelReachedIsKeptNearTheTopOfTheLevelTables()
	{
		Assert.Equal(50, UtilityGame.CalcExpFromTotalExp(30, 4850));
		Assert.Equal(50, UtilityGame.CalcExpFromTotalExpEquip(10, 850));
	}

	/// <summary>The team: deck 2 given a member and a piece in item_2 (its type's list), not saved, made main: the server's deck 2 is the team shown, and the main one.</summary>
	[Fact]
	public void TheMainButtonOnAnUnsavedTeamSavesTheTeamShown()
	{
		Tap("Lobby_Monster/Hensei");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_next");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2/1st/card_prefab_link/UI_parts_card");
		Tap("Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2/item_2");
		Tap("Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0000/UI_parts_accessory");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_main");

		var user = LitJson.JsonMapper.ToObject(server.UserState(Account.Param.gameuser_id));
		Assert.Equal(2, (int)user["mainDeckId"]);
		var deck = user["decks"][1];
		Assert.NotEqual(0, (int)deck["deckData"][0]);
		var piece = Enumerable.Range(0, user["equipment"].Count).Select(i => user["equipment"][i]).Single(e => (int)e["id"] == (int)deck["equip_deck_data"][1]);
		Assert.Equal(2, (int)piece["equipId"]);
	}

	/// <summary>The team: deck 2 given a member and made main: the main team's mark on deck 2, and on it again when the screen is entered again, which opens on it.</summary>
	[Fact]
	public void TheMainTeamsMarkIsOnTheNewMainTeam()
	{
		Func<int, bool> marked = i => EngineHost.FindPath("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck" + i + "/Set_in_the_main_team_btn").GetComponent<UIToggle>().value;
		Tap("Lobby_Monster/Hensei");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_next");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2/1st/card_prefab_link/UI_parts_card");
		Tap("Lobby_MonsterHensei/ListView(Clone)/DragRoot/Grid/0000/UI_parts_card");
		Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_main");
		Assert.True(marked(2) && !marked(1));

		Tap("Lobby/Footer/Monster");
		Tap("Lobby_Monster/Hensei");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck2").activeInHierarchy, 300));
		Assert.True(marked(2) && !marked(1));
	}

	/// <summary>The monster box entered again after a sale: the monster sold is gone from its list.</summary>
	[Fact]
	public void TheMonsterBoxEnteredAgainAfterASaleListsWhatIsHeld()
	{
		Tap("Lobby_Monster/CardBox");
		Assert.True(EngineHost.RunUntil(() => CardsShown() == 4, 600));
		Tap("Lobby_MonsterCardBox/MonsterCardBox/TopMenu/btn_home");
		Tap("Lobby/Footer/Monster");
		TakeOutDeck1sThirdMember();
		Tap("Lobby/Footer/Monster");
		Tap("Lobby_Monster/Sale");
		Tap("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0002/UI_parts_card");
		Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_ok");
		Tap("Lobby_MonsterSale/MonsterSale/SaleExecution(Clone)/popup_btn_02_right");
		Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_home");
		Tap("Lobby/Footer/Monster");
		Tap("Lobby_Monster/CardBox");
		EngineHost.RunFrames(60);
		Assert.Equal(3, CardsShown());
	}

	/// <summary>Sale: the confirm's coins after the sale ("Coins: 1000 to N") are the coins the server holds after it.</summary>
	[Fact]
	public void TheSalesConfirmShowsTheCoinsTheServerPays()
	{
		TakeOutDeck1sThirdMember();
		Tap("Lobby/Footer/Monster");
		Tap("Lobby_Monster/Sale");
		Tap("Lobby_MonsterSale/ListView(Clone)/DragRoot/Grid/0002/UI_parts_card");
		Tap("Lobby_MonsterSale/MonsterSale/TopMenu/btn_ok");
		string shown = EngineHost.FindPath("Lobby_MonsterSale/MonsterSale/SaleExecution(Clone)/Label_sale").GetComponent<UILabel>().text;
		Tap("Lobby_MonsterSale/MonsterSale/SaleExecution(Clone)/popup_btn_02_right");

		var user = LitJson.JsonMapper.ToObject(server.UserState(Account.Param.gameuser_id));
		Assert.EndsWith(" to " + (int)user["money"], shown);
		Assert.NotEqual(1000, (int)user["money"]);
	}

	/// <summary>The monster box's filter: the dialog, its first toggle (N) off, ok_btn: the list holds the one R monster (the N monsters and the crystal hidden).</summary>
	[Fact]
	public void TheMonsterBoxFilterLeavesTheChosenMonsters()
	{
		Tap("Lobby_Monster/CardBox");
		Assert.True(EngineHost.RunUntil(() => CardsShown() == 4, 600));
		Tap("Lobby_MonsterCardBox/MonsterCardBox/TopMenu/UI_btn_02");
		Tap("Lobby_MonsterCardBox/MonsterCardBox/DialogWindow(Clone)/FilterScroll/filtertoggle00");
		Tap("Lobby_MonsterCardBox/MonsterCardBox/DialogWindow(Clone)/ok_btn");
		Assert.Equal(1, CardsShown());
	}

	/// <summary>The team screen by taps: deck 1's third slot, the list's remove button, OK; then the decks read anew.</summary>
	static void TakeOutDeck1sThirdMember()
	{
		FirstScene.Tap("Lobby_Monster/Hensei");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MonsterHensei/ListView(Clone)") != null, 600));
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/Deck1/sub_01/card_prefab_link/UI_parts_card");
		EngineHost.RunFrames(30);
		FirstScene.Tap("Lobby_MonsterHensei/ListView(Clone)/remove_btn");
		EngineHost.RunFrames(10);
		FirstScene.Tap("Lobby_MonsterHensei/MonsterHensei/TopMenu/btn_ok");
		EngineHost.RunFrames(60);
		ReloadMonsters();
	}
}
