using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The lobby's jobs from its home, as a returning player's taps run them.</summary>
public class LobbyTests : ReturningPlayer
{

	[Fact]
	public void TheGachaFooterTabOpensTheGachaAndHidesTheHome()
	{
		FirstScene.Tap("Lobby/Footer/Gasha");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<Lobby_Gasha>.getInstance().gameObject.activeSelf, 60));
		var gasha = Frame().getAdditionStateInstance<LLState_Lobby_Gasha>();
		Assert.True(gasha.isActive && gasha.startMenu);
		Assert.Equal(typeof(LLState_Lobby_Gasha), LLState_Base<Lobby>.currentChildState);
		Assert.False(Frame().getAdditionStateInstance<LLState_Lobby_Home>().isActive);
		Assert.False(LocationEntityBase<Lobby_Home>.getInstance().gameObject.activeSelf);
	}

	/// <summary>A server job's loader destroyed while its call is under way: the single-file queue empties and its loading ends.</summary>
	[Fact]
	public void ALoaderDestroyedBeforeItsAnswerEndsTheLoading()
	{
		var info = new GameObject().AddComponent<LoadJsons_RaidInfo>();
		Assert.True(EngineHost.RunUntil(() => info.isStarted(), 60));
		Assert.False(info.isLoaded());
		UnityEngine.Object.Destroy(info.gameObject);
		EngineHost.RunFrames(60);
		Assert.False(LoadBase._isLoading.ContainsKey("LoadStreamAccessManager"));
	}

	const string Rare = "Lobby_Gasha/GachaTop/Menu/wrap_view/sort.0000_page_charge";
	const string Result = "Lobby_GachaResult/GachaResult/detail";

	static string Label(string path) { return EngineHost.FindPath(path).GetComponent<UILabel>().text; }

	static void Tap(string path, Func<bool> until)
	{
		Assert.True(EngineHost.RunUntil(() => FirstScene.CanTouch(path), 600), path);
		FirstScene.Tap(path);
		Assert.True(EngineHost.RunUntil(until, 600), path);
	}

	/// <summary>The gacha tab with its pages from GetGachaList, then a draw of the Rare gacha (stones) to its result.</summary>
	static UICardControllBig DrawFromTheGachaTop()
	{
		Tap("Lobby/Footer/Gasha", () => EngineHost.FindPath(Rare) != null && Label(Rare + "/Label_title") == "Rare");
		UICardControllBig card = null;
		Tap(Rare + "/btn_once", () => (card = EngineHost.FindPath(Result + "/card_big")?.GetComponent<UICardControllBig>()) != null && card.CharaModel != null);
		// The result then takes taps (GachaResult's step after the card is set).
		EngineHost.RunFrames(5);
		return card;
	}

	[Fact]
	public void AGachaDrawShowsTheMonsterDrawnAndSpendsTheStones()
	{
		var before = ParameterUserProfile.OwnerProfile;
		var card = DrawFromTheGachaTop();
		Assert.Contains(card.monsterJoin.mst.index, new[] { "3", "4" });
		Assert.Equal(before.totalPaidPoint - 50, ParameterUserProfile.OwnerProfile.totalPaidPoint);
		Assert.Equal(before.InventryNum + 1, ParameterUserProfile.OwnerProfile.InventryNum);

		Tap(Result + "/btn_back", () => LocationEntityBase<Lobby_GachaResult>.getInstance() == null && LocationEntityBase<Lobby_Gasha>.getInstance().gameObject.activeSelf);
		Assert.Equal(typeof(LLState_Lobby_Gasha), LLState_Base<Lobby>.currentChildState);
	}

	/// <summary>A draw again from the result (with its confirm) spends the last stones; the gacha top then asks to buy stones and draws nothing.</summary>
	[Fact]
	public void WithTooFewStonesTheGachaAsksToBuyStonesAndDrawsNothing()
	{
		DrawFromTheGachaTop();
		Tap(Result + "/page_charge/btn_once", () => EngineHost.FindPath("BackGroundFrame/DialogController/right") != null);
		Tap("BackGroundFrame/DialogController/right", () => ParameterUserProfile.OwnerProfile.totalPaidPoint == 0 && EngineHost.FindPath(Result + "/card_big").GetComponent<UICardControllBig>().CharaModel != null);
		EngineHost.RunFrames(5);
		Tap(Result + "/btn_back", () => LocationEntityBase<Lobby_GachaResult>.getInstance() == null && EngineHost.FindPath(Rare) != null && Label(Rare + "/Label_token") == "0");
		int monsters = ParameterUserProfile.OwnerProfile.InventryNum;

		Tap(Rare + "/btn_once", () => EngineHost.FindPath("BackGroundFrame/DialogController").activeInHierarchy);
		Assert.Equal(Messages.get(Frame().transform, "APEvent_Lobby_Gasha.Event_NotEnough_Stone").Split(',')[1], Label("BackGroundFrame/DialogController/message"));
		EngineHost.RunFrames(60);
		Assert.Null(LocationEntityBase<Lobby_GachaResult>.getInstance());
		Assert.Equal(monsters, ParameterUserProfile.OwnerProfile.InventryNum);
	}

	/// <summary>The Normal draw spends the 100 friend points; the code then disables its button, and a tap on it reaches nothing.</summary>
	[Fact]
	public void ATapOnTheNormalDrawDisabledForTooFewFriendPointsDoesNothing()
	{
		const string Normal = "Lobby_Gasha/GachaTop/Menu/wrap_view/sort.0001_page_no_charge";
		Tap("Lobby/Footer/Gasha", () => EngineHost.FindPath(Normal) != null && Label(Normal + "/Label_title") == "Normal");
		Tap(Normal + "/btn_once", () => EngineHost.FindPath(Result + "/card_big")?.GetComponent<UICardControllBig>()?.CharaModel != null);
		EngineHost.RunFrames(5);
		Tap(Result + "/btn_back", () => EngineHost.FindPath(Normal + "/btn_once")?.GetComponent<UIButton>().isEnabled == false);
		int monsters = ParameterUserProfile.OwnerProfile.InventryNum;

		FirstScene.Tap(Normal + "/btn_once");
		EngineHost.RunFrames(120);
		Assert.Null(LocationEntityBase<Lobby_GachaResult>.getInstance());
		Assert.False(EngineHost.FindPath("BackGroundFrame/DialogController")?.activeInHierarchy == true);
		Assert.Equal(monsters, ParameterUserProfile.OwnerProfile.InventryNum);
	}

	/// <summary>The header's stamina: the confirm names the recovery item held; yes recovers the stamina from RecoveryEnergy.</summary>
	[Fact]
	public void TheStaminaButtonRecoversTheStaminaForARecoveryItem()
	{
		var before = ParameterUserProfile.OwnerProfile;
		Func<int> potions = () => ParameterUserProfile.OwnerProfile.userItemList.Single(i => i.item_id == 1).num;
		int held = potions();
		Assert.True(before.stamina < before.maxStamina);
		Tap("Lobby/Header/Stamina", () => EngineHost.FindPath("BackGroundFrame/DialogController/YES") != null);
		Assert.Contains("Stamina potion", Label("BackGroundFrame/DialogController/message"));
		Tap("BackGroundFrame/DialogController/YES", () => ParameterUserProfile.OwnerProfile.stamina == before.maxStamina && potions() == held - 1);
		EngineHost.RunFrames(2);
		Assert.Equal(before.maxStamina.ToString(), Label("Lobby/Header/Stamina"));
	}

	/// <summary>A tap on the home's character plays no touch motion until the Other tab's switch turns the touch response on.</summary>
	[Fact]
	public void ATapOnTheHomeCharacterPlaysATouchMotionOnceTheOtherTabsSwitchIsOn()
	{
		var home = LocationEntityBase<Lobby_Home>.getInstance();
		Func<bool> idle = () => home.gameObject.activeSelf && home.homeChara?.controll != null && home.homeChara.controll.animation.IsPlaying("idle") && home.homeChara.controll.isIdle;
		Func<bool> touched = () => new[] { "gutspose", "preskill", "win" }.Any(home.homeChara.controll.animation.IsPlaying);
		Assert.True(EngineHost.RunUntil(idle, 600));
		Tap("Lobby_Home/Touch", () => true);
		Assert.False(EngineHost.RunUntil(touched, 60));

		Tap("Lobby/Footer/Other", () => LocationEntityBase<Lobby_Other>.getInstance().gameObject.activeSelf);
		Tap("Lobby_Other/TouchResponse", () => EngineHost.FindPath("BackGroundFrame/DialogController/yes") != null);
		Tap("BackGroundFrame/DialogController/yes", () => true);
		Tap("Lobby/Footer/Home", idle);
		Tap("Lobby_Home/Touch", touched);
	}

	/// <summary>The lobby's purchase event, then a product's purchase as the product list starts it (OnStartPayment).</summary>
	[Fact]
	public void APurchaseWithTheUnpaidStoreNeverCompletesAndTheBuyerGetsNoPaidPoints()
	{
		// The birthday that the age screen saved on an earlier visit, so the product list opens at once.
		var save = LocationDefault<BackGroundFrame>.getSaveInstance();
		var settings = save.Read<Savedata_OtherSettings>() ?? new Savedata_OtherSettings();
		settings.birthday = new DateTime(1990, 1, 1);
		settings.isSaveBirthday = true;
		save.Store<Savedata_OtherSettings>(settings);
		int paid = ParameterUserProfile.OwnerProfile.paidPoint;

		FirstScene.Tap("Lobby/Header/Purchase");
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<PurchaseSelectProduct>.getInstance() != null && LocationEntityBase<PurchaseSelectProduct>.getInstance().gameObject.activeInHierarchy && LLState_Lobby.isProgressFinishAll(), 300));
		Assert.Equal(typeof(LLState_Lobby_Shop), LLState_Base<Lobby>.currentChildState);
		var payment = LocationEntityBase<Purchase>.getInstance().GetComponent<PaymentControll>();
		Assert.Equal(PaymentControll.SelectAge.over20, payment.Age);

		var product = new MstPaymentProduct.Data { product_id = "stone.1", price = 120, item_quantity = 1 };
		EngineHost.OnMainThread(() => LocationEntityBase<PurchaseSelectProduct>.getInstance().SendMessage("OnStartPayment", product));
		EngineHost.RunFrames(60);
		Assert.False(payment.IsProcessing);

		// A store that takes the request (a test's own setting) still hands back no receipt: nothing is sent to the server.
		PaymentPlugin.TestSetCanMakePurchases(true);
		EngineHost.OnMainThread(() => LocationEntityBase<PurchaseSelectProduct>.getInstance().SendMessage("OnStartPayment", product));
		EngineHost.RunFrames(60);
		Assert.True(payment.IsProcessing);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LoadJsons_Payment>());

		ReloadProfile();
		Assert.Equal(paid, ParameterUserProfile.OwnerProfile.paidPoint);
	}

	/// <summary>The gacha top's next page (page_shift's right button) is Normal: its tab is the one on, and its detail shows Normal's own prize list.</summary>
	[Fact]
	public void TheNormalPagesDetailShowsNormalsOwnPrizeList()
	{
		const string Menu = "Lobby_Gasha/GachaTop/Menu";
		const string Normal = Menu + "/wrap_view/sort.0001_page_no_charge";
		Tap("Lobby/Footer/Gasha", () => EngineHost.FindPath(Normal) != null && Label(Normal + "/Label_title") == "Normal" && EngineHost.FindPath(Menu + "/tab/page01") != null);
		Tap(Menu + "/page_shift/btn_right", () => GachaTopMenu.nowPage == 1);
		Func<string, bool> on = tab => EngineHost.FindPath(Menu + "/tab/" + tab).GetComponent<UIToggle>().value;
		Assert.True(EngineHost.RunUntil(() => on("page01") && !on("page00"), 60));
		Tap(Normal + "/btn_detail", () => EngineHost.FindPath(Menu + "/detail(Clone)/scroll/offset_grid/0000") != null);
		Assert.Equal("Normal", Label(Menu + "/detail(Clone)/Label_title"));
		Assert.Equal("Monster 3(★2)", Label(Menu + "/detail(Clone)/scroll/offset_grid/0000"));
	}

	/// <summary>The result's Rare draw again is enabled with the 50 stones left after a draw, and disabled once a draw again has spent them.</summary>
	[Fact]
	public void TheResultsDrawAgainIsEnabledWithFiftyStonesAndDisabledWithNone()
	{
		const string Again = Result + "/page_charge/btn_once";
		DrawFromTheGachaTop();
		Assert.Equal(50, ParameterUserProfile.OwnerProfile.totalPaidPoint);
		Assert.True(EngineHost.FindPath(Again).GetComponent<UIButton>().isEnabled);
		Tap(Again, () => EngineHost.FindPath("BackGroundFrame/DialogController/right") != null);
		Tap("BackGroundFrame/DialogController/right", () => ParameterUserProfile.OwnerProfile.totalPaidPoint == 0 && EngineHost.FindPath(Result + "/card_big").GetComponent<UICardControllBig>().CharaModel != null);
		EngineHost.RunFrames(5);
		Assert.False(EngineHost.FindPath(Again).GetComponent<UIButton>().isEnabled);
	}
}
