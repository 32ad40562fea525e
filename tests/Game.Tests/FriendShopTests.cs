/*
 * Tests that drive the lobby's friend, shop, purchase, present box and mission screens through
 * taps on scene paths, then check both the screen's labels and the stub server's user state read
 * as JSON. Tap runs a fixed number of frames after a touch, while Open waits until the screen
 * type's instance is active and the lobby has finished loading. User and Friend read the server
 * side, so each server-changing tap can be checked without the client's own copy. FriendTop has to
 * run before any friend screen path is tapped, and MinorAtTheProducts before any product path.
 */
using System;
using System.IO;
using GameServerStub;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Friends, the shop, purchases, the present box and the missions, by a returning player's taps from the lobby.</summary>
public class FriendShopTests : ReturningPlayer
{
	/// <summary>
	/// Hides ReturningPlayer.Tap in this class; frames sets how many frames run after the touch (30
	/// by default, with 60, 90 or 200 where a test passes more), and the present box tests call
	/// ReturningPlayer.Tap by name to get the inherited one.
	/// </summary>
	static void Tap(string path, int frames = 30)
	{
		FirstScene.Tap(path);
		EngineHost.RunFrames(frames);
	}

	/// <summary>A tap that opens the screen T: until it shows and the lobby has finished loading.</summary>
	static void Open<T>(string path) where T : class
	{
		FirstScene.Tap(path);
		// The `is Component c` pattern is false while getInstance returns null, so the wait goes
		// on until the screen exists and is active; the path is the assertion's message, naming
		// the tap whose screen never showed.
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<T>.getInstance() is Component c && c.gameObject.activeInHierarchy && LLState_Lobby.isProgressFinishAll(), 600), path);
		// After the screen shows, 30 more frames run before the next tap.
		EngineHost.RunFrames(30);
	}

	/// <summary>The Other tab's Friend button.</summary>
	static void FriendTop()
	{
		Open<Lobby_Other>("Lobby/Footer/Other");
		FirstScene.Tap("Lobby_Other/Friend");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Friend>.getInstance() is Component c && c.gameObject.activeInHierarchy && LLState_Lobby.isProgressFinishAll(), 600));
	}

	static string DialogText() { return EngineHost.FindPath("BackGroundFrame/DialogController/message").GetComponent<UILabel>().text; }

	/// <summary>
	/// A null id reads the account's own user; the server hands back a JSON string that LitJson
	/// turns into a JsonData tree.
	/// </summary>
	JsonData User(string id = null) { return JsonMapper.ToObject(server.UserState(id ?? Account.Param.gameuser_id)); }

	/// <summary>
	/// Returns 0 when the user has no "friends" key or no entry for id, otherwise the entry cast to
	/// int: the first test reads 1 after the accept and 0 after the release.
	/// </summary>
	static int Friend(JsonData user, string id) { return user.Keys.Contains("friends") && user["friends"].Keys.Contains(id) ? (int)user["friends"][id] : 0; }

	[Fact]
	public void ARequestAcceptedShowsInTheListAndItsReleaseEndsTheFriendship()
	{
		FriendTop();
		Open<Lobby_FriendNotice>("Lobby_Friend/Notice");
		Tap("Lobby_FriendNotice/FriendNotice/scroll_view/item_0000/btn_recognize");
		Tap("BackGroundFrame/DialogController/Left");
		// The relation is checked on the other player's state, keyed by this account's id.
		Assert.Equal(1, Friend(User("90000001"), Account.Param.gameuser_id));
		Tap("BackGroundFrame/DialogController/Center");
		Assert.True(EngineHost.RunUntil(() => DialogText() == "No friend requests.", 300));
		// The 200 frames give the dialog time to close before the friend screen is tapped again.
		Tap("BackGroundFrame/DialogController/Center", 200);
		Open<Lobby_FriendSearch>("Lobby_Friend/Search");
		Search("900000001");
		Assert.Equal("This player is already your friend.", DialogText());
		Tap("BackGroundFrame/DialogController/singleYesButton");
		Open<Lobby_Friend>("Lobby_FriendSearch/Back");

		Open<Lobby_FriendList>("Lobby_Friend/List");
		Assert.Equal("Ren", EngineHost.FindPath("Lobby_FriendList/FriendList/scroll_view/item_0000/friend_name").GetComponent<UILabel>().text);
		Tap("Lobby_FriendList/FriendList/scroll_view/item_0000/btn_release");
		Tap("BackGroundFrame/DialogController/Left", 60);
		Assert.Equal(0, Friend(User("90000001"), Account.Param.gameuser_id));
	}

	[Fact]
	public void ASearchByUserIdFindsThePlayerAndSendsHimARequest()
	{
		FriendTop();
		Open<Lobby_FriendSearch>("Lobby_Friend/Search");
		Search("900000002");
		Assert.Equal("Mio", EngineHost.FindPath("Lobby_FriendSearch/FriendSearch/SearchResult(Clone)/friend_name").GetComponent<UILabel>().text);
		Tap("Lobby_FriendSearch/FriendSearch/SearchResult(Clone)/btn_yes");
		// The request writes 3 on the searched player's entry for this account.
		Assert.Equal(3, Friend(User("90000002"), Account.Param.gameuser_id));
		Tap("BackGroundFrame/DialogController/singleYesButton");
		Search("900000002");
		// The second search of the same ID gives a dialog instead of a new result row.
		Assert.Equal("You have already asked this player.", DialogText());
	}

	static void Search(string id)
	{
		FirstScene.Type("Lobby_FriendSearch/FriendSearch/field_id", id);
		Tap("Lobby_FriendSearch/FriendSearch/btn_search");
	}

	[Fact]
	public void ASearchWithAnEmptyIdAsksNothingAndAnUnknownIdIsNotFound()
	{
		FriendTop();
		Open<Lobby_FriendSearch>("Lobby_Friend/Search");
		Tap("Lobby_FriendSearch/FriendSearch/btn_search");
		// With the field left empty, no search loader is added under the screen, so nothing is
		// asked of the server.
		Assert.Null(LocationEntityBase<Lobby_FriendSearch>.getInstance().GetComponentInChildren<LoadJsons_SearchUserFromUid>());
		Search("123");
		Assert.Equal("No player has this ID.", DialogText());
		Assert.Null(EngineHost.FindPath("Lobby_FriendSearch/FriendSearch/SearchResult(Clone)"));
	}

	[Fact]
	public void AnInviteCountsOnTheInviterOnlyOnceAndAnUnknownIdIsRefused()
	{
		FriendTop();
		Open<Lobby_FriendInvite>("Lobby_Friend/Invite");
		FirstScene.Type("Lobby_FriendInvite/FriendInvite/field_id", "123");
		Tap("Lobby_FriendInvite/FriendInvite/btn_send");
		Assert.Equal("No player has this ID.", DialogText());
		Tap("BackGroundFrame/DialogController/OK");
		FirstScene.Type("Lobby_FriendInvite/FriendInvite/field_id", "900000001");
		Tap("Lobby_FriendInvite/FriendInvite/btn_send");
		Tap("BackGroundFrame/DialogController/OK");
		Tap("Lobby_FriendInvite/FriendInvite/btn_send");
		Assert.Equal("You have already been invited.", DialogText());
		// Two sends of the same ID leave the inviter's numInvite at 1.
		Assert.Equal(1, (int)User("90000001")["numInvite"]);
	}

	[Fact]
	public void AnItemBoughtInTheShopSpendsThePoints()
	{
		int free = (int)User()["freePoint"];
		Open<Lobby_Shop>("Lobby/Footer/Shop");
		Open<Lobby_ShopItem>("Lobby_Shop/Item");
		Tap("Lobby_ShopItem/ShopList/scroll_view/list/item_0000/btn_buy", 90);
		Assert.Equal("You bought Stamina potion.", DialogText());
		// The potion costs 5 free points, and the first item's count reads 4 after the buy.
		Assert.Equal(free - 5, (int)User()["freePoint"]);
		Assert.Equal(4, (int)User()["items"][0]["num"]);
	}

	[Fact]
	public void TooFewRarePointsRefuseTheExchange()
	{
		int monsters = User()["monsters"].Count;
		Open<Lobby_Shop>("Lobby/Footer/Shop");
		Open<Lobby_ShopExchange>("Lobby_Shop/Exchange");
		Tap("Lobby_ShopExchange/ShopList/scroll_view/list/item_0000/btn_buy", 90);
		Assert.Equal("You have too few rare points.", DialogText());
		// The monster count is unchanged, so the refused exchange gives nothing.
		Assert.Equal(monsters, User()["monsters"].Count);
	}

	/// <summary>A birthday typed; the age screen's OK takes a touch from its next frame (AgeInputController.Update).</summary>
	static void TypeBirthday(string digits)
	{
		FirstScene.Type("PurchaseConfirmAge/Age/popup_window/field_birthday", digits);
		// One frame lets AgeInputController.Update run, so the OK button takes the next touch.
		EngineHost.RunFrames(1);
	}

	/// <summary>The age screen: a short, impossible or future birthday is refused; a minor's, once confirmed, is saved and sets the age.</summary>
	void MinorAtTheProducts()
	{
		Open<Lobby_Shop>("Lobby/Footer/Shop");
		Open<PurchaseConfirmAge>("Lobby_Shop/Purchase");
		TypeBirthday("2012");
		Tap("PurchaseConfirmAge/Age/popup_window/popup_btn_02_right");
		// Four digits alone do not make a birthday; the warning label shows instead of the field
		// being cleared.
		Assert.True(EngineHost.FindPath("PurchaseConfirmAge/Age/popup_window/field_birthday/Label_warning").activeSelf);
		// A month of 13 and a future date are each refused by emptying the field, checked after
		// every try.
		foreach (var refused in new[] { "20121340", "20990101" })
		{
			TypeBirthday(refused);
			Tap("PurchaseConfirmAge/Age/popup_window/popup_btn_02_right");
			Assert.Equal("", EngineHost.FindPath("PurchaseConfirmAge/Age/popup_window/field_birthday").GetComponent<UIInput>().value);
		}
		TypeBirthday("20120615");
		Tap("PurchaseConfirmAge/Age/popup_window/popup_btn_02_right");
		Open<PurchaseSelectProduct>("BackGroundFrame/DialogController/ok");
		// The minor's birthday sets the payment control's age to under16.
		Assert.Equal(PaymentControll.SelectAge.under16, LocationEntityBase<Purchase>.getInstance().GetComponent<PaymentControll>().Age);
	}

	const string ConsentYes = "PurchaseSelectProduct/AgeAgreement/popup_window/popup_btn_02_right";
	const string ConsentNo = "PurchaseSelectProduct/AgeAgreement/popup_window/popup_btn_02_left";

	[Fact]
	public void AMinorsProductPastTheMonthlyLimitIsRefusedAndTheUnpaidStoreRefusesTheOther()
	{
		MinorAtTheProducts();
		Tap("PurchaseSelectProduct/stone.60");
		Tap(ConsentYes);
		// The first product goes past the minor's monthly limit, so the dialog starts with the
		// amount spent this month.
		Assert.StartsWith("You have spent 0 this month", DialogText());
		Tap("BackGroundFrame/DialogController/yes");
		Tap("PurchaseSelectProduct/stone.1");
		Tap(ConsentYes);
		Assert.Equal("The store cannot take purchases now.", DialogText());
		// Neither product adds paid points on the server.
		Assert.Equal(0, (int)User()["paidPoint"]);
	}

	[Fact]
	public void TheLawTheHistoryAndThePassBookOpenFromTheProductsAndGoBack()
	{
		MinorAtTheProducts();
		foreach (var page in new[] { "Law", "History", "PassBookHistory" })
		{
			// The pass book page's button is named PassBook, while its screen is
			// PurchasePassBookHistory; the other two pages use the same name for both.
			Tap("PurchaseSelectProduct/" + (page == "PassBookHistory" ? "PassBook" : page), 60);
			Assert.True(EngineHost.FindPath("Purchase" + page).activeInHierarchy);
			Tap("Purchase" + page + "/Back", 60);
			// After each Back the product list is active again, so the next page starts from it.
			Assert.True(LocationEntityBase<PurchaseSelectProduct>.getInstance().gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void ThePresentBoxAndTheMissionsOpenFromTheHome()
	{
		Open<Lobby_PresentBox>("Lobby_Home/Present");
		Assert.NotNull(EngineHost.FindPath("Lobby_PresentBox/PresentBox").GetComponent<PresentBox>());
		Open<Lobby_Home>("Lobby_PresentBox/Back");
		Open<Lobby_MissionList>("Lobby_Home/Mission");
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_MissionList/MissionList/mission_1") != null, 300));
		Assert.Equal("First quest", EngineHost.FindPath("Lobby_MissionList/MissionList/mission_1/title").GetComponent<UILabel>().text);
		Assert.True(EngineHost.FindPath("Lobby_MissionList/MissionList/mission_1/clear").activeSelf);
		Assert.False(EngineHost.FindPath("Lobby_MissionList/MissionList/mission_2/clear").activeSelf);
	}

	[Fact]
	public void APresentReceivedByItsRowIsInTheUsersStateAndGoneFromTheBoxAndTheHomesCount()
	{
		int free = (int)User()["freePoint"];
		Open<Lobby_PresentBox>("Lobby_Home/Present");
		ReturningPlayer.Tap("Lobby_PresentBox/PresentBox/present_1/btn_release");
		// Receiving the first present adds 50 free points and leaves 2 presents in the user's
		// state.
		Assert.Equal(free + 50, (int)User()["freePoint"]);
		Assert.Equal(2, User()["presents"].Count);
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_PresentBox/PresentBox/present_1") == null, 300));
		Open<Lobby_Home>("Lobby_PresentBox/Back");
		// The home's present label shows the 2 left.
		Assert.Equal("2", EngineHost.FindPath("Lobby_Home/Present").GetComponent<UILabel>().text);
	}

	[Fact]
	public void APresentAlreadyReceivedIsRefusedByTheBoxAndNotGivenTwice()
	{
		Open<Lobby_PresentBox>("Lobby_Home/Present");
		// Received by another call of the account while the box shows it.
		ServerSession.Call<LoadJsons_ReceivePresent>(c => c.present_ids = "3");
		int monsters = User()["monsters"].Count;
		ReturningPlayer.Tap("Lobby_PresentBox/PresentBox/present_3/btn_release");
		// The box's receive loader records status 140002, and the monster count is unchanged, so
		// nothing is given twice.
		Assert.Equal(140002, EngineHost.FindPath("Lobby_PresentBox/PresentBox").GetComponent<LoadJsons_ReceivePresent>().data_status);
		Assert.Equal(monsters, User()["monsters"].Count);
		// The refused row is removed from the box all the same.
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("Lobby_PresentBox/PresentBox/present_3") == null, 300));
	}

	[Fact]
	public void TheConsentsNoStopsThePayment()
	{
		MinorAtTheProducts();
		Tap("PurchaseSelectProduct/stone.1");
		Assert.True(FirstScene.CanTouch(ConsentNo));
		Tap(ConsentNo);
		// No closes the consent window, so its yes can no longer be touched, and no dialog opens.
		Assert.False(FirstScene.CanTouch(ConsentYes));
		Assert.False(EngineHost.FindPath("BackGroundFrame/DialogController").activeSelf);
		Assert.Equal(0, (int)User()["paidPoint"]);
	}
}
