// Stands in for the game server: the table of API handlers and the user state they read and change.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStub
{
	public partial class GameServer
	{
		readonly Dictionary<string, Func<Call, JsonData>> handlers;

		Dictionary<string, Func<Call, JsonData>> Handlers()
		{
			return new Dictionary<string, Func<Call, JsonData>>() {
				// account
				{"CreateAccount", CreateAccount},
				{"Login", Login},
				{"InitGame", c => { c.user["tutorial"] = false; return Obj(); }},
				{"GetUserProfile", c => Profile(c.user)},
				{"ChangeNickName", ChangeNickName},
				{"SetUserAcieveState", c => { List(c.user, "achieveStates").Add(c.Str("achieve_state")); return Obj(); }},
				{"GameSetting", c => { c.user["push_notification"] = c.Str("push_notification"); return Arr(); }},
				{"TakeoverStart", TakeoverStart},
				{"TakeoverCheck", c => { TakeoverSource(c); return Obj(); }},
				{"TakeoverEnd", TakeoverEnd},
				{"SocialLinkage", c => { var d = Obj(); d["present"] = Arr(); return d; }},
				{"GetResourceDownloadSignedUrl", c => { var d = Obj(); d["url"] = Str(seed, "signed_url_base") + c.Str("file_name"); return d; }},
				{"Payment", c => { throw new ApiError(50002); }},
				// A recovery item (item 1) when one is held, as the game offers it; else stones.
				{"RecoveryEnergy", c => { if (!TryCost(c.user, 4, 1, 1)) Pay(c.user, Price("recovery_energy")); c.user["stamina"] = Int(c.user, "maxStamina"); return Profile(c.user); }},
				{"RecoveryEnergyRaid", c => { if (RaidStamina(c.user) >= Int(c.user, "maxRaidStamina")) throw new ApiError(119000); if (!TryCost(c.user, 4, 1, 50)) Pay(c.user, Price("recovery_energy")); c.user["raidStamina"] = Int(c.user, "maxRaidStamina"); c.user["raidStaminaDate"] = Now(); return Profile(c.user); }},
				// user data
				{"GetAllUserDataList", AllUserData},
				{"GetDeckDataAll", c => Arr(Items(List(c.user, "decks")).Select(DeckRow))},
				{"GetDeckData", c => Items(List(c.user, "decks")).Where(d => Int(d, "deckId") == c.Int("deck_id")).Select(DeckRow).FirstOrDefault() ?? Obj()},
				{"SetDeckData", SetDeckData},
				{"SetMainDeck", c => { c.user["mainDeckId"] = c.Int("deck_id"); return Obj(); }},
				{"ResetDeckData", c => { SetDeck(c.user, c.Int("deck_id"), new List<int>(), new List<int>()); return Obj(); }},
				{"SetCooperation", c => { List(c.user, "cooperations").Add(Row("org_inventory_id", c.Int("org_inventory_id"), "order", c.Int("order"), "cooperation_id", c.Int("cooperation_id"))); return Obj(); }},
				{"SetLockInventory", c => { Find(c.user, "monsters", "id", c.Int("user_inventory_id"))["locked"] = c.Int("lock_flag") != 0; return Obj(); }},
				{"SetLockEquipment", c => { Find(c.user, "equipment", "id", c.Int("user_equip_id"))["locked"] = c.Int("lock_flag") != 0; return Obj(); }},
				{"CombineInventory", c => Combine(c, "monsters", "userInventoryId", "inventoryId")},
				{"CombineEquipment", c => Combine(c, "equipment", "userEquipmentId", "equipId")},
				{"EvolveInventory", EvolveInventory},
				{"SellInventory", c => Sell(c, "monsters", "inventory_ids")},
				{"SellEquipment", c => Sell(c, "equipment", "equip_ids")},
				{"GetLibraryList", c => Arr(Items(List(c.user, "library")).Select(i => Row("index", i.ToString(), "inventoryId", Num(i))))},
				{"GetEquipLibrary", c => Arr(Items(List(c.user, "equip_library")).Select(i => Row("index", i.ToString(), "equipId", Num(i))))},
				{"GetCombineCampaign", c => Has(seed, "combine_campaign") ? Copy(seed["combine_campaign"]) : Obj()},
				// gacha, shop, banners
				{"GetGachaList", c => Copy(seed["gacha"])},
				{"GetGachaPrizeList", c => Copy(GachaPrize(c.Int("gacha_id")))},
				{"GachaMain", GachaMain},
				{"GetBannerInfoData", c => Copy(seed["banners"])},
				{"GetShopProductList", c => Has(seed["shops"], c.Str("shop_id")) ? Copy(seed["shops"][c.Str("shop_id")]) : Arr()},
				{"BuyShopItem", BuyShopItem},
				// present box
				{"GetPresentList", c => Copy(List(c.user, "presents"))},
				{"ReceivePresent", ReceivePresent},
				{"GetMissionList", c => Copy(List(c.user, "missions"))},
				// quests
				{"GetMapList", c => Arr(QuestRows(c.user).GroupBy(q => Str(q, "mapId")).Select(g => Row("index", g.Key, "mapId", g.Key, "isEnabled", g.Any(q => (bool)q["isEnabled"]))))},
				{"GetPartList", c => Arr(QuestRows(c.user).Where(q => Str(q, "mapId") == c.Str("map_id")).GroupBy(q => Str(q, "partId")).Select(g => Row("index", g.Key, "mapId", c.Str("map_id"), "partId", g.Key, "isEnabled", g.Any(q => (bool)q["isEnabled"]))))},
				{"GetQuestList", c => Arr(QuestRows(c.user).Where(q => Str(q, "mapId") == c.Str("map_id")))},
				{"GetQuestLastInfo", c => Copy(c.user["last_quest"])},
				{"GetHelperList", c => Arr(Items(seed["helpers"]).Select(Helper))},
				{"QuestStart", QuestStart},
				{"QuestEnd", QuestEnd},
				{"ContinueQuest", ContinueQuest},
				// friends
				{"GetFriendList", GetFriendList},
				{"RequestFriend", RequestFriend},
				{"ReplyRequestFriend", ReplyRequestFriend},
				{"FriendRelease", c => { var other = Other(c.Str("target_gameuser_id")); SetFriend(c.user, other, 0); SetFriend(other, c.user, 0); return Obj(); }},
				{"SearchUserFromUid", SearchUserFromUid},
				{"GetInviteTopData", c => Arr(new[] { Row("index", "0", "userUid", Int(c.user, "userUid"), "numInvite", Int(c.user, "numInvite")) })},
				{"InviteUser", InviteUser},
				// login bonus
				{"GetLoginBonus", c => LoginBonus(c, "login_bonus")},
				{"GetEventLoginBonus", c => LoginBonus(c, "event_login_bonus")},
				// raid
				{"GetRaidUserData", RaidUserData},
				{"GetRaidBossList", GetRaidBossList},
				{"GetRaidBattlePartUser", GetRaidBattlePartUser},
				{"GetRaidRankingList", GetRaidRankingList},
				{"SendRaidHelper", c => { Raid(c.Str("unique_id"))["help"] = c.Int("send") != 0; return Row("index", "0", "state", c.Int("send")); }},
				// debug
				{"SetPoint", c => { Add(c.user, "paidPoint", c.Int("set_paid")); Add(c.user, "friendPoint", c.Int("set_friend")); Add(c.user, "rarePoint", c.Int("set_rare")); Add(c.user, "money", c.Int("set_money")); return Obj(); }},
				{"SetUserLevel", c => { c.user["level"] = Math.Max(1, c.Int("level")); return Obj(); }},
				{"SetInventoryUserData", c => NewMonster(c.user, c.Int("inventory_id"), Math.Max(1, c.Int("level")))},
				{"SetEquipmentUserData", c => NewEquipment(c.user, c.Int("equipment_id"), Math.Max(1, c.Int("level")))},
				{"SetItemUserData", c => { Give(c.user, 4, c.Int("item_id"), c.Int("num")); return Obj(); }},
				{"SetEvoMaterialUserData", c => { Give(c.user, 7, c.Int("material_id"), c.Int("num")); return Obj(); }},
				{"DebugClearChallengeInfoData", c => { c.user["challenges"] = Obj(); return Obj(); }},
				{"DebugChangeLastLoginBonusDate", c => { c.user["login_bonus_date"] = string.Empty; c.user["event_login_bonus_date"] = string.Empty; return Obj(); }},
				{"DebugRaidBossEscape", c => { Raid(c.Str("unique_id"))["limit"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); return Obj(); }},
				{"DebugUserDataMax", c => { c.user["money"] = Int(c.user, "maxMoney"); c.user["rarePoint"] = Int(c.user, "maxRarePoint"); c.user["stamina"] = Int(c.user, "maxStamina"); return Obj(); }},
				{"DebugQuestAllClear", c => { c.user["cleared"] = Arr(Items(seed["quests"]).Select(q => (JsonData)QuestKey(q))); return Obj(); }},
			};
		}

		#region account
		JsonData CreateAccount(Call c)
		{
			int n = nextUser++;
			var user = NewUser(n.ToString("D8"), 100000000 + n, c.Str("app_id"));
			// The seed's other players whom a new user has as friends or requests (friend states as GetFriendList's).
			foreach (var k in Has(user, "friends") ? user["friends"].Keys.ToList() : new List<string>())
				if (users.ContainsKey(k)) SetFriend(users[k], user, new[] { 0, 1, 3, 2 }[Int(user["friends"], k)]);
			return Row("index", "0", "gameuser_id", Str(user, "gameuser_id"), "app_id", Str(user, "app_id"), "password", Str(user, "password"), "user_token", Str(user, "user_token"));
		}

		/// <summary>
		/// The seed's other players (seed "players": a new user's data with their own fields), as accounts of other devices.
		/// </summary>
		void SeedPlayers()
		{
			foreach (var p in Items(Has(seed, "players") ? seed["players"] : null)) {
				var user = NewUser(Str(p, "gameuser_id"), Int(p, "userUid"), string.Empty);
				user.Remove("friends");
				foreach (var k in p.Keys) user[k] = p[k];
			}
		}

		JsonData NewUser(string id, int uid, string appId)
		{
			var user = Copy(seed["new_user"]);
			user["gameuser_id"] = id;
			user["userUid"] = uid;
			user["app_id"] = appId;
			user["password"] = Guid.NewGuid().ToString("N");
			user["user_token"] = Guid.NewGuid().ToString("N");
			user["session_key"] = string.Empty;
			user["tutorial"] = true;
			user["next_id"] = 1;
			var monsters = Copy(user["monsters"]); user["monsters"] = Arr();
			foreach (var m in Items(monsters)) NewMonster(user, Int(m, "inventoryId"), Math.Max(1, Int(m, "level")));
			var equipment = Copy(user["equipment"]); user["equipment"] = Arr();
			foreach (var e in Items(equipment)) NewEquipment(user, Int(e, "equipId"), Math.Max(1, Int(e, "level")));
			user["decks"] = Arr();
			// Deck 1 holds the seed's monsters but those marked "deck": false (a material, as the crystal).
			var first = Items(user["monsters"]).Where((m, i) => !Has(monsters[i], "deck") || (bool)monsters[i]["deck"]).Take(Int(seed, "deck_slots")).Select(m => Int(m, "id")).ToList();
			for (int d = 1; d <= Int(seed, "deck_count"); d++) SetDeck(user, d, d == 1 ? first : new List<int>(), new List<int>());
			user["mainDeckId"] = 1;
			foreach (var p in Items(List(user, "presents"))) p["receiveDate"] = Date(DateTime.Now);
			users[id] = user;
			return user;
		}

		JsonData Login(Call c)
		{
			JsonData user;
			if (!users.TryGetValue(c.Str("gameuser_id"), out user)) throw new ApiError(40007);
			if (Str(user, "password") != c.Str("password")) throw new ApiError(40000);
			user["session_key"] = Guid.NewGuid().ToString("N");
			user["last_login"] = Now();
			return Row("index", "0", "gameuser_id", Str(user, "gameuser_id"), "session_key", Str(user, "session_key"), "nickname", Str(user, "nickname"), "tutorial", (bool)user["tutorial"]);
		}

		JsonData ChangeNickName(Call c)
		{
			string name = c.Str("nickname").Trim();
			if (name.Length == 0) { c.status = 121001; return Obj(); }
			if (name.Length > Int(seed, "nickname_max")) { c.status = 121004; return Obj(); }
			c.user["nickname"] = name;
			return Row("index", "0", "nickname", name);
		}

		JsonData TakeoverStart(Call c)
		{
			var t = Row("uid", random.Next(100000000, 999999999).ToString(), "code", Guid.NewGuid().ToString("N").Substring(0, 8));
			c.user["takeover"] = t;
			return Row("index", "0", "uid", Str(t, "uid"), "code", Str(t, "code"), "expiration", Date(DateTime.Now.AddDays(7)));
		}

		JsonData TakeoverSource(Call c)
		{
			var from = users.Values.FirstOrDefault(u => Has(u, "takeover") && Str(u["takeover"], "uid") == c.Str("uid"));
			if (from == null) { c.status = 300001; return null; }
			if (Str(from["takeover"], "code") != c.Str("code")) { c.status = 300002; return null; }
			return from;
		}

		/// <summary>
		/// The account of the id and code is given to this device: it takes this device's password.
		/// </summary>
		JsonData TakeoverEnd(Call c)
		{
			var from = TakeoverSource(c);
			if (from == null) return Obj();
			from["password"] = Str(c.user, "password");
			from["app_id"] = Str(c.user, "app_id");
			from.Remove("takeover");
			from["session_key"] = string.Empty;
			return Row("index", "0", "gameuserId", Str(from, "gameuser_id"));
		}

		JsonData Profile(JsonData user)
		{
			var p = Obj();
			foreach (var k in new[] { "level", "exp", "stamina", "maxStamina", "money", "maxMoney", "rarePoint", "maxRarePoint", "paidPoint", "freePoint", "friendPoint", "maxInventry", "maxEquipment", "maxDeckCost", "mainDeckId", "maxFriend", "userUid" }) p[k] = Int(user, k);
			p["index"] = "0";
			p["gameuserId"] = Str(user, "gameuser_id");
			p["nickname"] = Str(user, "nickname");
			p["totalPaidPoint"] = Int(user, "paidPoint") + Int(user, "freePoint");
			p["InventryNum"] = List(user, "monsters").Count;
			p["friendsNum"] = Friends(user, 1).Count();
			p["requestFriendsNum"] = Friends(user, 3).Count();
			p["presentNum"] = List(user, "presents").Count;
			p["missionNum"] = Items(List(user, "missions")).Count(m => Int(m, "state") == 1);
			var deck = Items(List(user, "decks")).FirstOrDefault(d => Int(d, "deckId") == Int(user, "mainDeckId"));
			var leader = deck == null ? null : Items(deck["deckData"]).Select(i => Find(user, "monsters", "id", Num(i), false)).FirstOrDefault(m => m != null);
			if (leader != null) p["inventoryLeader"] = Copy(leader);
			p["userItemList"] = Copy(List(user, "items"));
			p["achieveStates"] = Copy(List(user, "achieveStates"));
			p["nowDate"] = Date(DateTime.Now + Clock);
			return p;
		}
		#endregion

		#region user data
		JsonData AllUserData(Call c)
		{
			return Row("index", "0", "userInventoryList", Copy(List(c.user, "monsters")), "userEquipmentList", Copy(List(c.user, "equipment")),
				"userEvolutionMaterialList", Copy(List(c.user, "evo_materials")), "userItemBoxList", Copy(List(c.user, "items")));
		}

		JsonData NewMonster(JsonData user, int inventoryId, int level)
		{
			int id = NextId(user);
			var m = Row("index", id.ToString(), "id", id, "gameuserId", Str(user, "gameuser_id"), "inventoryId", inventoryId, "level", level, "exp", 0, "limitbreakCount", 0, "locked", false, "createDate", Date(DateTime.Now));
			List(user, "monsters").Add(m);
			if (!Items(List(user, "library")).Any(i => i.ToString() == inventoryId.ToString())) List(user, "library").Add(inventoryId);
			return m;
		}

		JsonData NewEquipment(JsonData user, int equipId, int level)
		{
			int id = NextId(user);
			var e = Row("index", id.ToString(), "id", id, "userEquipmentId", id, "gameuserId", Str(user, "gameuser_id"), "equipId", equipId, "mstId", equipId, "level", level, "exp", 0, "locked", false,
				"createDate", Date(DateTime.Now), "updateDate", Date(DateTime.Now));
			List(user, "equipment").Add(e);
			if (!Items(List(user, "equip_library")).Any(i => i.ToString() == equipId.ToString())) List(user, "equip_library").Add(equipId);
			return e;
		}

		static int NextId(JsonData user) { int id = Int(user, "next_id"); user["next_id"] = id + 1; return id; }

		JsonData DeckRow(JsonData deck)
		{
			var d = Copy(deck);
			d["strDeckData"] = string.Join(",", Items(deck["deckData"]).Select(i => i.ToString()));
			return d;
		}

		void SetDeck(JsonData user, int deckId, List<int> monsters, List<int> equipment)
		{
			RemoveWhere(user, "decks", d => Int(d, "deckId") == deckId);
			int slots = Int(seed, "deck_slots"), equipSlots = Int(seed, "deck_equip_slots");
			var deck = Row("index", deckId.ToString(), "deckId", deckId,
				"deckData", Arr(Enumerable.Range(0, slots).Select(i => (JsonData)(i < monsters.Count ? monsters[i] : 0))),
				"equip_deck_data", Arr(Enumerable.Range(0, equipSlots).Select(i => (JsonData)(i < equipment.Count ? equipment[i] : 0))));
			List(user, "decks").Add(deck);
			user["decks"] = Arr(Items(user["decks"]).OrderBy(d => Int(d, "deckId")).ToList());
		}

		JsonData SetDeckData(Call c)
		{
			var monsters = c.Str("user_inventory_ids").Split(',').Select(s => { int v; int.TryParse(s, out v); return v; }).ToList();
			var equipment = c.Str("user_equip_ids").Split(',').Select(s => { int v; int.TryParse(s, out v); return v; }).ToList();
			foreach (var id in monsters.Where(i => i != 0)) Find(c.user, "monsters", "id", id);
			SetDeck(c.user, c.Int("deck_id"), monsters, equipment);
			return Obj();
		}

		/// <summary>
		/// The materials go; the base gains a level for each of them, for a price for each.
		/// </summary>
		JsonData Combine(Call c, string list, string idName, string kindName)
		{
			var baseRow = Find(c.user, list, "id", c.Int("base_id"));
			var materials = c.Ints("material_ids");
			if (materials.Count == 0 || materials.Contains(c.Int("base_id"))) throw new ApiError(30000);
			foreach (var m in materials) Find(c.user, list, "id", m);
			int cost = Price("combine_per_material") * materials.Count;
			if (Int(c.user, "money") < cost) throw new ApiError(119000);
			Add(c.user, "money", -cost);
			RemoveWhere(c.user, list, r => materials.Contains(Int(r, "id")));
			int before = Int(baseRow, "level"), after = Math.Min(Int(seed, "level_max"), before + materials.Count);
			baseRow["level"] = after;
			return Row("index", "0", idName, Int(baseRow, "id"), kindName, Int(baseRow, kindName), "beforeLevel", before, "afterLevel", after,
				"beforeExp", Int(baseRow, "exp"), "afterExp", Int(baseRow, "exp"), "addExp", 0, "cost", cost, "successType", 0);
		}

		JsonData EvolveInventory(Call c)
		{
			var m = Find(c.user, "monsters", "id", c.Int("base_id"));
			string before = Str(m, "inventoryId");
			if (!Has(seed["evolutions"], before)) throw new ApiError(119000);
			int after = Int(seed["evolutions"], before);
			m["inventoryId"] = after;
			m["level"] = 1;
			if (!Items(List(c.user, "library")).Any(i => i.ToString() == after.ToString())) List(c.user, "library").Add(after);
			return Row("index", "0", "evolvedUserInventoryId", Int(m, "id"), "beforeInventoryId", int.Parse(before), "afterInventoryId", after, "cost", 0);
		}

		/// <summary>
		/// Each piece sells as the game's masters price it (UtilityGame.CalcSellTP): (1 + level / 10) times the
		/// base, 100 for every rarity, as MstDefines names no rares_tp_base.
		/// </summary>
		JsonData Sell(Call c, string list, string idsName)
		{
			var ids = c.Ints(idsName);
			foreach (var id in ids) if ((bool)Find(c.user, list, "id", id)["locked"]) throw new ApiError(139000);
			int price = ids.Sum(id => (int)((1.0f + Int(Find(c.user, list, "id", id), "level") * 0.1f) * Price("sell_tp_base")));
			RemoveWhere(c.user, list, r => ids.Contains(Int(r, "id")));
			Add(c.user, "money", price);
			return Row("index", "0", "sellCount", ids.Count, "getMoney", price, "money", Int(c.user, "money"));
		}
		#endregion

		#region gacha and shop
		JsonData GachaPrize(int gachaId)
		{
			var prizes = seed["gacha_prize"];
			return Has(prizes, gachaId.ToString()) ? prizes[gachaId.ToString()] : prizes[prizes.Keys.First()];
		}

		JsonData GachaMain(Call c)
		{
			var gacha = Items(seed["gacha"]).FirstOrDefault(g => Int(g, "gachaId") == c.Int("gacha_id"));
			if (gacha == null) { c.status = 211003; return Obj(); }
			int count = Math.Max(1, Int(gacha, "dischargeNumber"));
			if (List(c.user, "monsters").Count + count > Int(c.user, "maxInventry")) { c.status = 211001; return Obj(); }
			if (!TryCost(c.user, Int(gacha, "costType"), Int(gacha, "cost"), Int(gacha, "itemId"))) { c.status = 211002; return Obj(); }
			var prize = GachaPrize(c.Int("gacha_id"));
			var results = Arr();
			for (int i = 0; i < count; i++) {
				int rarity = Pick(Items(prize["rarityInfo"]), "ratio", "rarity");
				var info = Items(prize["prizeInfo"]).FirstOrDefault(p => Int(p, "rarity") == rarity) ?? prize["prizeInfo"][0];
				int inventoryId = Pick(Items(info["ratioInfo"]), "ratio", "inventoryId");
				bool isNew = !Items(List(c.user, "library")).Any(l => l.ToString() == inventoryId.ToString());
				var m = NewMonster(c.user, inventoryId, 1);
				results.Add(Row("inventoryId", inventoryId, "userInventoryId", Int(m, "id"), "newFlag", isNew));
			}
			return Row("index", "0", "gachaResult", results);
		}

		int Pick(IEnumerable<JsonData> rows, string weight, string value)
		{
			var list = rows.ToList();
			int roll = random.Next(Math.Max(1, list.Sum(r => Int(r, weight))));
			foreach (var r in list) { roll -= Int(r, weight); if (roll < 0) return Int(r, value); }
			return list.Count > 0 ? Int(list[0], value) : 0;
		}

		JsonData BuyShopItem(Call c)
		{
			var product = seed["shops"].Keys.SelectMany(k => Items(seed["shops"][k])).FirstOrDefault(p => Int(p, "id") == c.Int("shop_product_id"));
			if (product == null) throw new ApiError(30000);
			if (!TryCost(c.user, Int(product, "costType"), Int(product, "price"), 0)) { c.status = 271011; return Obj(); }
			Give(c.user, Int(product, "category"), Int(product, "itemId"), Int(product, "count"));
			return Row("index", "0", "shopProductId", Int(product, "id"), "name", Str(product, "name"), "count", Int(product, "count"));
		}

		/// <summary>
		/// The presents of present_ids go from the box into the user's state; one not in the box is
		/// refused: already received (140002), never there (140003), the box empty (140001).
		/// </summary>
		JsonData ReceivePresent(Call c)
		{
			var ids = c.Str("present_ids").Split(',').Where(s => s.Length > 0).ToList();
			var box = Items(List(c.user, "presents")).ToList();
			if (box.Count == 0) throw new ApiError(140001);
			foreach (var id in ids)
				if (!box.Any(p => Str(p, "index") == id)) throw new ApiError(Items(List(c.user, "received")).Any(r => r.ToString() == id) ? 140002 : 140003);
			var got = box.Where(p => ids.Contains(Str(p, "index"))).ToList();
			foreach (var p in got) {
				foreach (var prize in Items(p["present"])) Give(c.user, Int(prize, "category"), Int(prize, "itemId"), Int(prize, "count"));
				List(c.user, "received").Add(Str(p, "index"));
			}
			RemoveWhere(c.user, "presents", p => ids.Contains(Str(p, "index")));
			return Arr(got.Select(Copy));
		}

		/// <summary>
		/// costType 1: paid then free points; 0: friend points; 2: rare points; else the item itemId.
		/// </summary>
		bool TryCost(JsonData user, int costType, int cost, int itemId)
		{
			switch (costType) {
			case 1:
				if (Int(user, "paidPoint") + Int(user, "freePoint") < cost) return false;
				int paid = Math.Min(cost, Int(user, "paidPoint"));
				Add(user, "paidPoint", -paid); Add(user, "freePoint", -(cost - paid));
				return true;
			case 0: return Spend(user, "friendPoint", cost);
			case 2: return Spend(user, "rarePoint", cost);
			default:
				var item = Items(List(user, "items")).FirstOrDefault(i => Int(i, "item_id") == itemId);
				if (item == null || Int(item, "num") < cost) return false;
				item["num"] = Int(item, "num") - cost;
				return true;
			}
		}

		static bool Spend(JsonData user, string key, int cost)
		{
			if (Int(user, key) < cost) return false;
			Add(user, key, -cost);
			return true;
		}

		void Pay(JsonData user, int cost)
		{
			if (!TryCost(user, 1, cost, 0)) throw new ApiError(119000);
		}

		/// <summary>
		/// Gives a prize by the categories of PrizeData: 0 monster, 1/2 points, 3 money, 4 item,
		/// 5 friend points, 6 equipment, 7 evolution material, 8 rare points.
		/// </summary>
		void Give(JsonData user, int category, int itemId, int count)
		{
			switch (category) {
			case 0: for (int i = 0; i < count; i++) NewMonster(user, itemId, 1); break;
			case 1: Add(user, "paidPoint", count); break;
			case 2: Add(user, "freePoint", count); break;
			case 3: Add(user, "money", count); break;
			case 5: Add(user, "friendPoint", count); break;
			case 6: for (int i = 0; i < count; i++) NewEquipment(user, itemId, 1); break;
			case 8: Add(user, "rarePoint", count); break;
			case 4: case 7:
				string list = category == 4 ? "items" : "evo_materials", key = category == 4 ? "item_id" : "evolutionMaterialId";
				var row = Items(List(user, list)).FirstOrDefault(i => Int(i, key) == itemId);
				if (row == null) List(user, list).Add(row = Row("index", itemId.ToString(), key, itemId, "num", 0));
				row["num"] = Int(row, "num") + count;
				break;
			}
		}
		#endregion

		#region quests
		/// <summary>
		/// The seed's quests with the user's state: the first one and each after a cleared one are open;
		/// an event quest (daily, advent) is always open and opens none.
		/// </summary>
		IEnumerable<JsonData> QuestRows(JsonData user)
		{
			bool open = true;
			var challenges = Has(user, "challenges") ? user["challenges"] : Obj();
			foreach (var q in Items(seed["quests"])) {
				string key = QuestKey(q);
				bool clear = Items(List(user, "cleared")).Any(k => k.ToString() == key);
				var got = Has(challenges, key) ? Items(challenges[key]).Select(l => l.ToString()).ToList() : new List<string>();
				bool isEvent = Has(q, "event");
				yield return Row("index", key, "mapId", Str(q, "mapId"), "partId", Str(q, "partId"), "questId", Str(q, "questId"), "isEnabled", open || isEvent, "clear", clear,
					"challengeFlags", Row("bronze", got.Contains("1"), "silver", got.Contains("2"), "gold", got.Contains("3")));
				if (!isEvent) open = clear;
			}
		}

		static string QuestKey(JsonData q) { return Str(q, "mapId") + "-" + Str(q, "partId") + "-" + Str(q, "questId"); }
		static string QuestKey(Call c) { return c.Str("map_id") + "-" + c.Str("part_id") + "-" + c.Str("quest_id"); }

		JsonData Helper(JsonData h)
		{
			var leader = Row("index", "0", "id", 0, "inventoryId", Int(h, "inventoryId"), "level", Int(h, "monsterLevel"), "exp", 0, "limitbreakCount", 0, "locked", false);
			return Row("index", Str(h, "gameuserId"), "gameuserId", Str(h, "gameuserId"), "nickname", Str(h, "nickname"), "level", Int(h, "level"), "flag", 0,
				"inventoryLeader", leader, "lastLoginDate", Date(DateTime.Now), "type", 0, "point", Int(h, "point"), "enableRequestFriend", false, "userUid", Int(h, "userUid"));
		}

		JsonData QuestStart(Call c)
		{
			if (c.Str("unique_id") != string.Empty) return RaidStart(c);
			var quest = Items(seed["quests"]).FirstOrDefault(q => QuestKey(q) == QuestKey(c));
			if (quest == null || !QuestRows(c.user).Any(q => Str(q, "index") == QuestKey(c) && (bool)q["isEnabled"])) throw new ApiError(30000);
			if (!IsTutorial(c.user) && !Spend(c.user, "stamina", Int(quest, "stamina"))) throw new ApiError(119000);
			string instance = Guid.NewGuid().ToString("N");
			c.user["quest_instance"] = Row("instanceId", instance, "key", QuestKey(c));
			c.user["last_quest"] = Row("index", "0", "mapId", c.Str("map_id"), "partId", c.Str("part_id"), "questId", c.Str("quest_id"));
			return Row("index", "0", "instanceId", instance, "deckData", Members(c), "raidStatus", Row("raidBattleId", c.Str("unique_id"), "raidBossMaxHp", 0, "raidBossBattleHp", 0, "fullAttackRate", 1));
		}

		/// <summary>
		/// The deck's slots are orders 1 to 5 and the helper's leader is order 6, as the client reads them.
		/// </summary>
		JsonData Members(Call c)
		{
			var deck = Items(List(c.user, "decks")).FirstOrDefault(d => Int(d, "deckId") == c.Int("deck_id"));
			var members = Arr();
			int order = 1;
			foreach (var id in deck == null ? new List<JsonData>() : Items(deck["deckData"]).ToList()) {
				var m = Find(c.user, "monsters", "id", Num(id), false);
				if (m != null) { var t = Copy(m); t["order"] = order; members.Add(t); }
				order++;
			}
			var helper = Items(seed["helpers"]).FirstOrDefault(h => c.Str("helper_ids").Split(',').Contains(Str(h, "gameuserId")));
			if (helper != null) { var t = Copy(Helper(helper)["inventoryLeader"]); t["order"] = 6; members.Add(t); }
			return members;
		}

		/// <summary>
		/// Tutorial quests cost no stamina.
		/// </summary>
		static bool IsTutorial(JsonData user) { return (bool)user["tutorial"]; }

		JsonData QuestEnd(Call c)
		{
			if (!Has(c.user, "quest_instance") || Str(c.user["quest_instance"], "instanceId") != c.Str("instance_id")) throw new ApiError(30000);
			if (Has(c.user["quest_instance"], "raid")) return RaidEnd(c);
			string key = Str(c.user["quest_instance"], "key");
			c.user.Remove("quest_instance");
			var quest = Items(seed["quests"]).First(q => QuestKey(q) == key);
			if (!Items(List(c.user, "cleared")).Any(k => k.ToString() == key)) List(c.user, "cleared").Add(key);
			Add(c.user, "exp", Int(quest, "exp"));
			Add(c.user, "money", c.Int("coin_count"));
			var already = Has(c.user, "challenges") && Has(c.user["challenges"], key) ? Items(c.user["challenges"][key]).Select(Num).ToList() : new List<int>();
			return Row("index", "0", "challengeRewardList", NewChallenges(c.user, key, already), "alreadyChallengeList", Arr(already.Select(l => Row("level", l))));
		}

		/// <summary>
		/// The challenges of the seed's quest_challenges that a clear of the quest meets and the user
		/// had not met: their prizes given, their levels kept in the user's challenges (the quest
		/// list's challengeFlags).
		/// </summary>
		JsonData NewChallenges(JsonData user, string key, List<int> already)
		{
			if (!Has(seed, "quest_challenges") || !Has(seed["quest_challenges"], key)) return Arr();
			var met = Items(seed["quest_challenges"][key]).Where(t => !already.Contains(Int(t, "level"))).ToList();
			if (!Has(user, "challenges")) user["challenges"] = Obj();
			if (!Has(user["challenges"], key)) user["challenges"][key] = Arr();
			foreach (var t in met) {
				Give(user, Int(t, "category"), Int(t, "itemId"), Int(t, "count"));
				user["challenges"][key].Add(Int(t, "level"));
			}
			return Arr(met.Select(Copy));
		}

		JsonData ContinueQuest(Call c)
		{
			int cost = Price("continue");
			if (!TryCost(c.user, 1, cost, 0)) { c.status = 160014; return Obj(); }
			return Row("index", "0", "freePoint", Int(c.user, "freePoint"), "paidPoint", Int(c.user, "paidPoint"), "itemId", 0, "itemNum", 0, "cost", cost);
		}
		#endregion

		#region friends
		JsonData Other(string gameuserId)
		{
			JsonData other;
			if (!users.TryGetValue(gameuserId ?? string.Empty, out other)) throw new ApiError(159989);
			return other;
		}

		static int FriendState(JsonData user, JsonData other) { return Has(user, "friends") ? Int(user["friends"], Str(other, "gameuser_id")) : 0; }
		static void SetFriend(JsonData user, JsonData other, int state)
		{
			if (!Has(user, "friends")) user["friends"] = Obj();
			if (state == 0) user["friends"].Remove(Str(other, "gameuser_id")); else user["friends"][Str(other, "gameuser_id")] = state;
		}
		IEnumerable<JsonData> Friends(JsonData user, int state)
		{
			return Has(user, "friends") ? user["friends"].Keys.Where(k => Int(user["friends"], k) == state && users.ContainsKey(k)).Select(k => users[k]).ToList() : new List<JsonData>();
		}

		JsonData FriendRow(JsonData user)
		{
			var p = Profile(user);
			return Row("index", Str(user, "gameuser_id"), "gameuserId", Str(user, "gameuser_id"), "nickname", Str(user, "nickname"), "level", Int(user, "level"), "flag", 0,
				"inventoryLeader", Has(p, "inventoryLeader") ? p["inventoryLeader"] : Obj(), "lastLoginDate", Date(DateTime.Now));
		}

		JsonData GetFriendList(Call c)
		{
			var list = Friends(c.user, c.Int("friend_status")).Select(FriendRow).ToList();
			return Row("index", "0", "friendNum", list.Count, "friendList", Arr(list));
		}

		JsonData RequestFriend(Call c)
		{
			var other = Other(c.Str("target_gameuser_id"));
			if (other == c.user) throw new ApiError(159988);
			int state = FriendState(c.user, other);
			if (state == 1) { c.status = 150003; return Obj(); }
			if (state == 2) { c.status = 150004; return Obj(); }
			if (Friends(c.user, 1).Count() >= Int(c.user, "maxFriend")) { c.status = 150001; return Obj(); }
			SetFriend(c.user, other, 2);
			SetFriend(other, c.user, 3);
			return Obj();
		}

		JsonData ReplyRequestFriend(Call c)
		{
			var other = Other(c.Str("target_gameuser_id"));
			if (FriendState(c.user, other) != 3) throw new ApiError(150006);
			if (c.Int("consent") == 1) {
				if (Friends(c.user, 1).Count() >= Int(c.user, "maxFriend")) { c.status = 150001; return Obj(); }
				if (Friends(other, 1).Count() >= Int(other, "maxFriend")) { c.status = 150002; return Obj(); }
				SetFriend(c.user, other, 1); SetFriend(other, c.user, 1);
			} else {
				SetFriend(c.user, other, 0); SetFriend(other, c.user, 0);
			}
			return Obj();
		}

		JsonData SearchUserFromUid(Call c)
		{
			var other = users.Values.FirstOrDefault(u => Int(u, "userUid").ToString() == c.Str("user_uid") && u != c.user);
			if (other == null) { c.status = 159989; return Obj(); }
			int state = FriendState(c.user, other);
			if (state == 1) c.status = 150003;
			if (state == 2) c.status = 150004;
			return FriendRow(other);
		}

		JsonData InviteUser(Call c)
		{
			var inviter = users.Values.FirstOrDefault(u => Int(u, "userUid").ToString() == c.Str("user_uid"));
			if (inviter == null || inviter == c.user) { c.status = 159989; return Arr(); }
			if (Has(c.user, "invited_by")) { c.status = 152002; return Arr(); }
			c.user["invited_by"] = Str(inviter, "gameuser_id");
			Add(inviter, "numInvite", 1);
			return Arr(new[] { Row("index", "0", "gameuserId", Str(inviter, "gameuser_id"), "nickname", Str(inviter, "nickname")) });
		}
		#endregion

		#region login bonus and raid
		/// <summary>
		/// Once a day: the next stamp of the sheet, and its prize given; nothing more that day.
		/// </summary>
		JsonData LoginBonus(Call c, string sheetName)
		{
			if (!Has(seed, sheetName)) return Arr();
			string today = (DateTime.Now + Clock).ToString("yyyy-MM-dd");
			if (Str(c.user, sheetName + "_date") == today) return Arr();
			c.user[sheetName + "_date"] = today;
			var sheet = seed[sheetName];
			var prizes = Items(sheet["prizes"]).ToList();
			int stamp = Int(c.user, sheetName + "_stamp") % Math.Max(1, prizes.Count) + 1;
			c.user[sheetName + "_stamp"] = stamp;
			var prize = prizes[stamp - 1];
			Give(c.user, Int(prize, "category"), Int(prize, "itemId"), Int(prize, "count"));
			return Row("index", "0", "bonusName", Str(sheet, "bonusName"), "stamp", stamp, "now_stamp_number", stamp, "next_stamp_number", stamp % prizes.Count + 1,
				"bonus_prize_list", Arr(prizes.Select((p, i) => { var d = Copy(p); d["index"] = (i + 1).ToString(); d["stamp"] = i + 1; return d; })));
		}

		/// <summary>
		/// The raid stamina, one point back each raid_recover_seconds up to its maximum.
		/// </summary>
		int RaidStamina(JsonData user)
		{
			int max = Int(user, "maxRaidStamina"), every = Math.Max(1, Int(seed, "raid_recover_seconds"));
			DateTime since;
			if (!DateTime.TryParse(Str(user, "raidStaminaDate"), out since) || Int(user, "raidStamina") >= max) since = DateTime.Now;
			int back = (int)(DateTime.Now - since).TotalSeconds / every;
			user["raidStamina"] = Math.Min(max, Int(user, "raidStamina") + back);
			user["raidStaminaDate"] = since.AddSeconds(back * every).ToString("yyyy-MM-dd HH:mm:ss");
			return Int(user, "raidStamina");
		}

		JsonData RaidUserData(Call c)
		{
			int subdue = Int(c.user, "raidSubdue"), every = Math.Max(1, Int(seed, "raid_prize_every")), stamina = RaidStamina(c.user);
			var rank = RaidRanks().FirstOrDefault(r => Str(r, "gameuserId") == Str(c.user, "gameuser_id"));
			return Row("index", "0", "subdue", subdue, "next", every - subdue % every, "maxStamina", Int(c.user, "maxRaidStamina"), "stamina", stamina,
				"recoverTime", Math.Max(1, Int(seed, "raid_recover_seconds")), "recoverElapsedTime", 0, "lastUpdateStaminaDate", Date(DateTime.Parse(Str(c.user, "raidStaminaDate"))),
				"nowDataTime", Date(DateTime.Now), "nextPrize", Arr(new[] { Copy(seed["raid_prize"]) }), "ranking", Row("rank", rank == null ? 0 : Int(rank, "rank"), "point", Int(c.user, "raidPoint")));
		}

		/// <summary>
		/// The raids, seeded once: each ends at its time limit; its damage by player and who asked for help.
		/// </summary>
		JsonData raids;
		IEnumerable<JsonData> Raids()
		{
			if (raids == null) {
				raids = Arr();
				foreach (var r in Items(seed["raids"])) {
					var d = Copy(r);
					d["nowHp"] = Int(r, "maxHp");
					d["date"] = Now();
					d["limit"] = DateTime.Now.AddMinutes(Int(r, "minutes")).ToString("yyyy-MM-dd HH:mm:ss");
					d["damage"] = Obj();
					raids.Add(d);
				}
			}
			return Items(raids);
		}

		JsonData Raid(string uniqueId)
		{
			var raid = Raids().FirstOrDefault(r => Str(r, "uniqueId") == uniqueId);
			if (raid == null) throw new ApiError(30000);
			return raid;
		}

		static bool RaidOpen(JsonData r) { return Int(r, "nowHp") > 0 && DateTime.Parse(Str(r, "limit")) > DateTime.Now; }

		/// <summary>
		/// mode 1: the raids still open, indexed by position ("0", "1", ...: the Other tab's develop button reads them so);
		/// else (history) those over that the user fought in, indexed by uniqueId.
		/// </summary>
		JsonData GetRaidBossList(Call c)
		{
			string me = Str(c.user, "gameuser_id");
			var list = Raids().Where(r => c.Int("mode") == 1 ? RaidOpen(r) : !RaidOpen(r) && Has(r["damage"], me)).ToList();
			if (list.Count == 0) { c.status = c.Int("mode") == 1 ? 320005 : 320006; return Arr(); }
			return Arr(list.Select((r, i) => Row("index", c.Int("mode") == 1 ? i.ToString() : Str(r, "uniqueId"), "uniqueId", Str(r, "uniqueId"), "bossId", Int(r, "bossId"), "name", Str(r, "name"), "rarity", Str(r, "rarity"),
				"level", Int(r, "level"), "maxHp", Int(r, "maxHp"), "nowHp", Math.Max(0, Int(r, "nowHp")), "questId", Str(r, "questId"), "limitdate", Date(DateTime.Parse(Str(r, "limit"))),
				"discover", Str(r, "discover") == me ? "あなた" : Nickname(Str(r, "discover")), "participant", r["damage"].Count, "date", Date(DateTime.Parse(Str(r, "date"))),
				"first_attack", Has(r, "first") && Str(r, "first") == me)));
		}

		string Nickname(string gameuserId)
		{
			JsonData u;
			if (users.TryGetValue(gameuserId, out u)) return Str(u, "nickname");
			var h = Items(seed["helpers"]).FirstOrDefault(x => Str(x, "gameuserId") == gameuserId);
			return h == null ? gameuserId : Str(h, "nickname");
		}

		JsonData GetRaidBattlePartUser(Call c)
		{
			var raid = Raid(c.Str("unique_id"));
			var rows = raid["damage"].Keys.Where(users.ContainsKey).Select(k => users[k]).OrderByDescending(u => Int(raid["damage"], Str(u, "gameuser_id"))).ToList();
			if (rows.Count == 0) { c.status = 320011; return Arr(); }
			return Arr(rows.Select((u, i) => {
				var p = Profile(u);
				var leader = Has(p, "inventoryLeader") ? p["inventoryLeader"] : Obj();
				return Row("index", Str(u, "gameuser_id"), "gameuserId", Str(u, "gameuser_id"), "userUid", Int(u, "userUid"), "nickname", Str(u, "nickname"), "level", Int(u, "level"),
					"damage", Int(raid["damage"], Str(u, "gameuser_id")), "userType", Str(raid, "discover") == Str(u, "gameuser_id") ? "discover" : "helper", "rank", i + 1,
					"inventoryLeader", Row("inventoryId", Int(leader, "inventoryId"), "level", Int(leader, "level"), "exp", Int(leader, "exp"), "attack", 0, "hitPoint", 0));
			}));
		}

		/// <summary>
		/// The players with raid points, by points.
		/// </summary>
		List<JsonData> RaidRanks()
		{
			return users.Values.Where(u => Int(u, "raidPoint") > 0).OrderByDescending(u => Int(u, "raidPoint")).Select((u, i) => {
				var p = Profile(u);
				return Row("gameuserId", Str(u, "gameuser_id"), "nickname", Str(u, "nickname"), "level", Int(u, "level"), "rank", i + 1, "point", Int(u, "raidPoint"),
					"inventoryLeader", Row("inventoryId", Has(p, "inventoryLeader") ? Int(p["inventoryLeader"], "inventoryId") : 0));
			}).ToList();
		}

		/// <summary>
		/// mode 1: the ranks around the user's own (none before the user has points); else the top ones.
		/// </summary>
		JsonData GetRaidRankingList(Call c)
		{
			var ranks = RaidRanks();
			int size = Math.Max(1, Int(seed, "raid_ranking_size"));
			int mine = ranks.FindIndex(r => Str(r, "gameuserId") == Str(c.user, "gameuser_id"));
			var list = c.Int("mode") == 1 ? (mine < 0 ? new List<JsonData>() : ranks.Skip(Math.Max(0, mine - size / 2)).Take(size).ToList()) : ranks.Take(size).ToList();
			if (list.Count == 0) { c.status = 320010; return Obj(); }
			return Row("index", "0", "rankingNum", ranks.Count, "rankingList", Arr(list));
		}

		/// <summary>
		/// A raid battle: the raid stamina that the player chose, against an open raid's boss as it is now.
		/// </summary>
		JsonData RaidStart(Call c)
		{
			var raid = Raid(c.Str("unique_id"));
			if (!RaidOpen(raid)) { c.status = 320005; return Obj(); }
			RaidStamina(c.user);
			if (!Spend(c.user, "raidStamina", Math.Max(1, c.Int("use_point")))) throw new ApiError(119000);
			string instance = Guid.NewGuid().ToString("N"), battle = Guid.NewGuid().ToString("N");
			c.user["quest_instance"] = Row("instanceId", instance, "key", QuestKey(c), "battle", battle, "raid", Str(raid, "uniqueId"), "use_point", Math.Max(1, c.Int("use_point")));
			return Row("index", "0", "instanceId", instance, "deckData", Members(c), "raidStatus", Row("raidBattleId", battle, "raidBossMaxHp", Int(raid, "maxHp"), "raidBossBattleHp", Int(raid, "nowHp"),
				"fullAttackRate", c.Int("use_point") >= 3 ? 4 : 1));
		}

		/// <summary>
		/// The boss takes the battle's damage; the player gains as many raid points; a boss brought down counts to the player's subdue.
		/// </summary>
		JsonData RaidEnd(Call c)
		{
			var raid = Raid(Str(c.user["quest_instance"], "raid"));
			c.user.Remove("quest_instance");
			string me = Str(c.user, "gameuser_id");
			int damage = Math.Max(0, Math.Min(c.Int("boss_damage"), Int(raid, "nowHp")));
			raid["damage"][me] = Int(raid["damage"], me) + damage;
			raid["nowHp"] = Int(raid, "nowHp") - damage;
			Add(c.user, "raidPoint", damage);
			if (Int(raid, "nowHp") <= 0 && !Has(raid, "first")) {
				raid["first"] = me;
				Add(c.user, "raidSubdue", 1);
				if (Int(c.user, "raidSubdue") % Math.Max(1, Int(seed, "raid_prize_every")) == 0) Give(c.user, Int(seed["raid_prize"], "category"), Int(seed["raid_prize"], "itemId"), Int(seed["raid_prize"], "count"));
			}
			Add(c.user, "exp", Int(raid, "exp"));
			Add(c.user, "money", Int(raid, "money"));
			return Row("index", "0", "challengeRewardList", Arr(), "alreadyChallengeList", Arr());
		}
		#endregion

		#region state helpers
		int Price(string name) { return Int(seed["prices"], name); }
		static void Add(JsonData user, string key, int v) { user[key] = Int(user, key) + v; }
		static int Num(JsonData d) { int v; return d != null && int.TryParse(d.ToString(), out v) ? v : 0; }

		static JsonData Find(JsonData user, string list, string key, int id, bool required = true)
		{
			var row = Items(List(user, list)).FirstOrDefault(r => Int(r, key) == id);
			if (row == null && required) throw new ApiError(30000);
			return row;
		}

		/// <summary>
		/// An object of name, value pairs; null values are left out, as the client cannot read null.
		/// </summary>
		static JsonData Row(params object[] pairs)
		{
			var d = Obj();
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				object v = pairs[i + 1];
				string k = (string)pairs[i];
				if (v == null) continue;
				if (v is JsonData) d[k] = (JsonData)v;
				else if (v is int) d[k] = (int)v;
				else if (v is bool) d[k] = (bool)v;
				else if (v is long) d[k] = (long)v;
				else if (v is double) d[k] = (double)v;
				else d[k] = v.ToString();
			}
			return d;
		}
		#endregion
	}
}
