/*
 * Runs the game's server jobs the way its screens do, on the one logged-in session that xUnit's
 * class fixture shares across every test in this class. Each test configures a job through
 * ServerSession.Call's lambda, calls ServerSession.Reload where it then reads cached state, and
 * asserts on the static profile, monster and deck caches. Because the session and its user persist
 * from test to test, tests read money, points or item counts just before acting and assert the
 * difference, not absolute values. NewMonster gives the sell and combine tests monsters of their
 * own, so they do not touch the seed's cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's server jobs, called the way its screens call them, on one logged-in session.</summary>
public class ServerJobTests : IClassFixture<ServerSession>
{
	/// <summary>
	/// The fixture instance xUnit creates once for the class and hands to each test's constructor;
	/// it exposes startItems, log and Post.
	/// </summary>
	readonly ServerSession session;
	public ServerJobTests(ServerSession session) { this.session = session; }

	/// <summary>
	/// Read anew on each access rather than stored, so a read after ServerSession.Reload sees the
	/// refreshed profile.
	/// </summary>
	static UserProfile Profile { get { return ParameterUserProfile.OwnerProfile; } }
	/// <summary>
	/// Every deck of the user, keyed by string; tests pick one by deckId.
	/// </summary>
	static Dictionary<string, DeckData> Decks { get { return ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll(); } }

	/// <summary>A monster of the user's own, made by the game's debug call.</summary>
	static TrnMonster NewMonster()
	{
		// The existing indexes are snapshotted first, so the new monster is the one index absent
		// before; Single throws if the debug call added none or more than one.
		var before = ServerSession.Monsters.Keys.ToList();
		ServerSession.Call<LoadJsons_SetInventoryUserData>(c => c.inventory_id = "2");
		ServerSession.Reload();
		return ServerSession.Monsters.Values.Single(m => !before.Contains(m.index));
	}

	[Fact]
	public void StartCreatesTheAccountAndLogsIn()
	{
		Assert.True(Account.isAccount && Account.isLogin);
		Assert.Equal(Account.Param.gameuser_id, Profile.gameuserId);
		Assert.NotEmpty(Account.Param.password);
	}

	[Fact]
	public void StartLoadsTheUsersMonstersItemsAndDecks()
	{
		// The seed's first card, the crystal, is out of deck 1.
		var monsters = ServerSession.Monsters.Values.Skip(1).ToList();
		// After skipping the crystal, the first three monsters carry inventory ids 1, 2 and 3 in
		// that order.
		Assert.Equal(new[] { 1, 2, 3 }, monsters.Take(3).Select(m => m.inventoryId));
		Assert.Equal(3, session.startItems[1]);
		var main = Decks.Values.Single(d => d.deckId == Profile.mainDeckId);
		// The main deck's first three slots hold the ids of those same three monsters, in the same
		// order.
		Assert.Equal(monsters.Take(3).Select(m => m.id), main.deckData.Take(3));
	}

	/// <summary>A null in a server's answer reads as the marker string that the screens test for (a gacha row's itemId).</summary>
	[Fact]
	public void ANullInAnAnswerReadsAsTheMissingMarker()
	{
		// The result is indexed as a list, so the single object in the text is reached as row 0; a
		// non-null field such as count keeps its number.
		var rows = LitJson.JsonMapper.ToObject(LoaderSetting_Method.GetWWWText("{\"itemId\":null,\"count\":1}"));
		Assert.Equal(LoaderSetting_Method.JSON_NULL_PARAM, rows[0]["itemId"].ToString());
		Assert.Equal(1, (int)rows[0]["count"]);
	}

	[Fact]
	public void SetDeckDataSavesTheDeck()
	{
		var ids = ServerSession.Monsters.Values.Take(2).Select(m => m.id.ToString()).ToList();
		bool finished = false;
		// Deck 2 gets two monster ids padded with three "0"s to five slots, and three empty equip
		// slots; onFinish flips finished.
		ServerSession.Call<LoadJsons_SetDeckData>(c => { c.deck_id = "2"; c.user_inventory_ids.AddRange(ids.Concat(new[] { "0", "0", "0" })); c.user_equip_ids.AddRange(new[] { "0", "0", "0" }); c.onFinish = () => finished = true; });
		ServerSession.Reload();
		Assert.True(finished);
		// Compared as strings, because the job took its ids as strings while the deck stores them
		// as numbers.
		Assert.Equal(ids.Concat(new[] { "0", "0", "0" }), Decks.Values.Single(d => d.deckId == 2).deckData.Select(i => i.ToString()));
	}

	[Fact]
	public void GachaMainDrawsAMonsterAndWarnsWhenThePointsRunOut()
	{
		GachaMainResult drawn = null;
		var warnings = new List<LoadJsons_GachaMain.DataStatus>();
		ServerSession.Call<LoadJsons_GachaMain>(c => { c.gacha_id = 301; c.discharge_number = 1; c.onFinish = r => drawn = r; c.onWarning = warnings.Add; });
		ServerSession.Reload();
		Assert.Empty(warnings);
		Assert.Contains(drawn.gachaResult.Single().userInventoryId, ServerSession.Monsters.Values.Select(m => m.id));
		// The one draw used up the friend points, which is what makes the next draw short.
		Assert.Equal(0, Profile.friendPoint);

		ServerSession.Call<LoadJsons_GachaMain>(c => { c.gacha_id = 301; c.discharge_number = 1; c.onWarning = warnings.Add; });
		// The second draw has no onFinish and yields exactly one cost_short warning.
		Assert.Equal(new[] { LoadJsons_GachaMain.DataStatus.cost_short }, warnings);
	}

	[Fact]
	public void QuestStartAndEndClearTheQuestAndOpenTheNext()
	{
		int money = Profile.money;
		ServerSession.Call<LoadJsons_QuestStart>(c => { c.map_id = 1; c.part_id = 1; c.quest_id = 1; c.deck_id = Profile.mainDeckId; c.helper_ids.Add("helper01"); });
		var started = LoadJsons_QuestStart.getQuestStartResult();
		Assert.NotEmpty(started.instanceId);
		Assert.NotEmpty(started.deckData);
		// Ends the started instance with 100 coins wrapped in CryptInt; the profile shows them
		// only after the Reload below.
		ServerSession.Call<LoadJsons_QuestEnd>(c => { c.send_instanceId = started.instanceId; c.coin_count = new Utility.CryptInt(100); });
		Assert.NotNull(LoadJsons_QuestEnd.getResultData().alreadyChallengeList);
		ServerSession.Reload();
		Assert.Equal(money + 100, Profile.money);
		var list = ServerSession.Call<LoadJsons_QuestListSubTrn>(c => c.setCategory(new QuestDataCombine() { categ = new QuestCategList() { mapId = "1" } }));
		// The quest list for map 1 now has quest 1-2 enabled, opened by the clear of 1-1.
		Assert.True(list.GetAll(true).Values.Single(q => q.partId == "1" && q.questId == "2").isEnabled);

		int dialogs = DialogRequestManager.Count();
		// Ending the same instance a second time is refused: the call fails, its one recovery
		// action is toError, and exactly one dialog request is queued.
		var again = ServerSession.Call<LoadJsons_QuestEnd>(c => c.send_instanceId = started.instanceId);
		Assert.False(again.isSucceeded);
		Assert.Equal(new[] { LoadRecoverActions.ActionType.toError }, again.RecoverActions);
		Assert.Equal(dialogs + 1, DialogRequestManager.Count());
	}

	[Fact]
	public void BuyShopItemPaysAndGivesTheItemOrTellsThePointsAreShort()
	{
		int points = Profile.totalPaidPoint;
		int potions = ILoadJsonUserDefault<GetItemUserData>.GetInstance().GetAll().Values.Single(i => i.item_id == 1).num;
		// Product 1 is a stamina potion (item 1) costing 5 paid points; the next assertions check
		// both sides of the trade.
		var buy = ServerSession.Call<LoadJsons_BuyShopItem>(c => c.shop_product_id = 1);
		ServerSession.Reload();
		Assert.Equal("Stamina potion", buy.getResult().name);
		Assert.Equal(points - 5, Profile.totalPaidPoint);
		Assert.Equal(potions + 1, ILoadJsonUserDefault<GetItemUserData>.GetInstance().GetAll().Values.Single(i => i.item_id == 1).num);

		var shortOf = ServerSession.Call<LoadJsons_BuyShopItem>(c => c.shop_product_id = 2);
		// Product 2 is not affordable from the points left, so the status is cost_short and there
		// is no result.
		Assert.Equal((int)BuyShopItemResult.data_status_id.cost_short, shortOf.data_status);
		Assert.Null(shortOf.getResult());
	}

	[Fact]
	public void SellInventorySellsAnUnlockedMonsterAndRefusesALockedOne()
	{
		var monster = NewMonster();
		// Locking first makes the sale fail through onError, and the monster stays, still locked.
		ServerSession.Call<LoadJsons_SetLockInventory>(c => { c.user_inventory_id = monster.id; c.lock_flag = 1; });
		bool refused = false;
		ServerSession.Call<LoadJsons_SellInventory>(c => { c.inventory_ids.Add(monster.id); c.onError = () => refused = true; });
		ServerSession.Reload();
		Assert.True(refused);
		Assert.Contains(monster.index, ServerSession.Monsters.Keys);
		Assert.True(ServerSession.Monsters[monster.index].locked);

		int money = Profile.money;
		ServerSession.Call<LoadJsons_SetLockInventory>(c => { c.user_inventory_id = monster.id; c.lock_flag = 0; });
		SellInventoryResult sold = null;
		ServerSession.Call<LoadJsons_SellInventory>(c => { c.inventory_ids.Add(monster.id); c.onFinish = r => sold = r; });
		ServerSession.Reload();
		// Once unlocked, the same monster sells: one sold, money up by exactly the reported
		// getMoney, and the monster gone.
		Assert.Equal(1, sold.sellCount);
		Assert.Equal(money + sold.getMoney, Profile.money);
		Assert.DoesNotContain(monster.index, ServerSession.Monsters.Keys);
	}

	[Fact]
	public void CombineInventoryLevelsTheBaseAndUsesUpTheMaterial()
	{
		var baseMonster = NewMonster();
		var material = NewMonster();
		int money = Profile.money;
		CombineInventoryResult result = null;
		ServerSession.Call<LoadJsons_CombineInventory>(c => { c.base_id = baseMonster.id; c.material_ids.Add(material.id); c.onFinish = r => result = r; });
		ServerSession.Reload();
		// The base's level rises by one, the material is consumed, and money falls by the reported
		// cost.
		Assert.Equal(baseMonster.level + 1, ServerSession.Monsters[baseMonster.index].level);
		Assert.DoesNotContain(material.index, ServerSession.Monsters.Keys);
		Assert.Equal(money - result.cost, Profile.money);
	}

	[Fact]
	public void FriendSearchFindsAnotherPlayerByUidAndTellsAnUnknownUid()
	{
		// A second account made by a raw post; its uid is 100000000 plus its numeric id, so id 7
		// is searched as 100000007.
		string otherId = session.Post("CreateAccount", "app_id", "other")["gameuser_id"].ToString();
		FindFriendData found = null;
		ServerSession.Call<LoadJsons_SearchUserFromUid>(c => { c.user_uid = 100000000 + int.Parse(otherId); c.onFinish = f => found = f; });
		Assert.Equal(otherId, found.gameuserId);

		var statuses = new List<int>();
		FindFriendData none = null;
		// Uid 1 matches no player: onNotFound gets not_found once, and found stays null.
		ServerSession.Call<LoadJsons_SearchUserFromUid>(c => { c.user_uid = 1; c.onNotFound = statuses.Add; c.onFinish = f => none = f; });
		Assert.Equal(new[] { (int)LoadJsons_SearchUserFromUid.DataStatus.not_found }, statuses);
		Assert.Null(none);
	}

	[Fact]
	public void RequestFriendToAPlayerFoundByUidWhoAcceptsMakesThemFriends()
	{
		var other = session.Post("CreateAccount", "app_id", "friend");
		string otherId = other["gameuser_id"].ToString();
		// Logging in as the other player gives the session key it needs to answer the request
		// itself.
		string key = session.Post("Login", "gameuser_id", otherId, "password", other["password"].ToString())["session_key"].ToString();
		FindFriendData found = null;
		ServerSession.Call<LoadJsons_SearchUserFromUid>(c => { c.user_uid = 100000000 + int.Parse(otherId); c.onFinish = f => found = f; });
		bool requested = false;
		ServerSession.Call<LoadJsons_RequestFriend>(c => { c.gameuser_id = found.gameuserId; c.onFinish = () => requested = true; });
		Assert.True(requested);

		// The other player accepts with consent "1", after which the friend list holds just that
		// player.
		session.Post("ReplyRequestFriend", "gameuser_id", otherId, "session_key", key, "target_gameuser_id", Account.Param.gameuser_id, "consent", "1");
		GetFriendList friends = null;
		ServerSession.Call<LoadJsons_GetFriendList>(c => { c.friend_status = (int)FriendData.FriendStatus.FRIEND; c.onFinish = f => friends = f; });
		Assert.Equal(new[] { otherId }, friends.friendList.Select(f => f.gameuserId));
	}

	[Fact]
	public void GetLoginBonusGivesTodaysStampOnce()
	{
		// The debug call moves the last bonus date back so that today's stamp is due.
		ServerSession.Call<LoadJsons_DebugChangeLastLoginBonusDate>();
		int money = Profile.money;
		var sheet = ServerSession.Call<LoadJsons_GetLoginBonus>().Get("0");
		ServerSession.Reload();
		Assert.Equal(3, sheet.bonus_prize_list.Length);
		Assert.Equal(1, sheet.now_stamp_number);
		Assert.Equal(money + 1000, Profile.money);
		// A second claim the same day returns no sheet.
		Assert.Null(ServerSession.Call<LoadJsons_GetLoginBonus>().Get("0"));
	}

	[Fact]
	public void AStaleSessionLogsInAgainAndTheCallIsRetried()
	{
		string key = Account.Param.session_key;
		// A fresh login for the same user issues a new session key, leaving the client's key
		// stale.
		session.Post("Login", "gameuser_id", Account.Param.gameuser_id, "password", Account.Param.password);
		var profile = ServerSession.Call<LoadJsons_OwnerProfile>();
		// RunUntil pumps frames while the job logs in again and retries; it must end loaded and
		// succeeded within 600.
		Assert.True(EngineHost.RunUntil(() => profile.isLoaded() && profile.isSucceeded, 600));
		Assert.NotEqual(key, Account.Param.session_key);
		Assert.Equal(Account.Param.gameuser_id, profile.Get("0").gameuserId);
	}

	[Fact]
	public void TheBootFindsNoUnfinishedPurchaseWithTheUnpaidStore()
	{
		// Reads the session's log from boot: only the unpaid-store check entry, with neither the
		// other purchase entry nor a purchase dialog.
		Assert.Contains(session.log, l => l.Contains("PurchaseProcessing 2"));
		Assert.DoesNotContain(session.log, l => l.Contains("PurchaseProcessing 3") || l.Contains("Dialog: Purchase"));
	}
}
