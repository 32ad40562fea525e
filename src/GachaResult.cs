/*
 * Drives the lobby gacha result screen as a per-frame state machine in updateControll, keyed on
 * gachaResultStep. Prefabs arrive through the Attach_ messages and the detail view through
 * SetGachaResultDetail. Once both are present, InitResultList builds the list, card-up window and
 * skip-touch objects, and CreateResultListData turns the lottery result into ResultData entries.
 * GachaAnimStart then spawns a GachaResultAnim, whose end sends GoToResult back here; for two to
 * five results this repeats once per card, counted by the static mAnimCount. Afterwards user data,
 * and sometimes gacha settings, are reloaded, and ResultSetting shows a detail or list view that
 * the back and card handlers navigate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GachaResult : IMultiInfoPanel
{
	/// <summary>
	/// Only InitDetail, InitList, GachaAnim, ResultSetting, ResultSetting_wait,
	/// ResultReload_reload, ResultReload_wait and WaitSetting have cases in updateControll. The
	/// other values are resting states, left only through GoToResult, the input handlers or
	/// AgainGacha.
	/// </summary>
	public enum GachaResultStep : int
	{
		InitDetail = 0,
		InitList,
		GachaAnim,
		WaitGachaAnim,
		ResultSetting,
		ResultSetting_wait,
		ResultReload_reload,
		ResultReload_wait,
		WaitSetting,
		CardList,
		CardListDetail,
		CardDetail,
		AgainGacha,
		ResultNone,
	};
	/// <summary>
	/// Picked by DecideGachaType. GachaAnimStart maps each value to one prefab from the
	/// 00/01/02/05/06 set for up to five results, or from the 10/11/12/15/16 set otherwise, so a
	/// new value needs a case in all three of its switches.
	/// </summary>
	public enum GachaAnimType : int
	{
		MISS = 0,
		GREAT_A,
		EXCELLENT_A,
		GREAT_B,
		EXCELLENT_B,
	};

	/// <summary>
	/// Lengths of the two cumulative tables built by GachaTypeProbabilityDecide; RARE_HIGH_MAX is
	/// also the position in the parsed parameter list where the rare table's values start.
	/// </summary>
	readonly int RARE_HIGH_MAX = 5;
	readonly int RARE_MAX = 3;

	//----Prefab
	GameObject prefabResultList;
	GameObject prefabCardUp;
	GameObject prefabGacha00;
	GameObject prefabGacha01;
	GameObject prefabGacha02;
	GameObject prefabGacha05;
	GameObject prefabGacha06;
	GameObject prefabGacha10;
	GameObject prefabGacha11;
	GameObject prefabGacha12;
	GameObject prefabGacha15;
	GameObject prefabGacha16;
	GameObject prefabTouch;
	//----Prefab

	//----Instance
	GachaMainResult gachaMainResult;
	GachaResultList gachaResultList;
	GachaResultDetail gachaResultDetail;
	CardUpWindow cardUpWindow;

	GachaResultAnim gachaAnim;
	UITouchResponse gachaAnimSkip;
	//----Instance

	//----ResultData
	List<ResultData> resultList;
	int newDetailIndex;
	//----ResultData

	GachaResultStep gachaResultStep;

	//----GachaAnimType
	int[] mRareHighProbabilityTable;
	int[] mRareProbabilityTable;
	//----GachaAnimType

	public static bool isReplayAnime()
	{
		return mAnimCount > -1 ? true : false;
	}

	protected bool IsReadyResultPregab
	{
		// Unity's Object-to-bool conversion is false for null or destroyed objects, so this stays
		// false until both Attach_ handlers have stored live prefabs.
		get{ return (bool)prefabResultList && (bool)prefabCardUp; }
	}
	/// <summary>
	/// Static, so the value outlives this component. CreateResultListData sets it to count - 1 only
	/// for two to five results; any other count keeps whatever value it already held.
	/// </summary>
	public static int mAnimCount;

	protected bool IsReadyGachaAnimPrefab
	{
		get{ return	(bool)prefabGacha00 &&
						(bool)prefabGacha01 &&
						(bool)prefabGacha02 &&
						(bool)prefabGacha05 &&
						(bool)prefabGacha06 &&
						(bool)prefabGacha10 &&
						(bool)prefabGacha11 &&
						(bool)prefabGacha12 &&
						(bool)prefabGacha15 &&
						(bool)prefabGacha16 &&
						(bool)prefabTouch; }
	}

	/// <summary>
	/// updateControll stays in InitDetail until this has been called, because InitResultList hands
	/// the card-up window to this detail view.
	/// </summary>
	public void SetGachaResultDetail(GachaResultDetail grd)
	{
		gachaResultDetail = grd;
	}

	/// <summary>
	/// Each Attach_ handler stores the prefab carried by a telegram; the two IsReady properties
	/// hold InitList back until every one of them is set.
	/// </summary>
	protected void Attach_ResultListPrefab(VALVORIASendMessageTelegram arg){	prefabResultList = arg.gameObject;	}
	private void Attach_CardUpPrefab(VALVORIASendMessageTelegram arg){ prefabCardUp = arg.gameObject; }

	private void Attach_Gacha00Prefab(VALVORIASendMessageTelegram arg){	prefabGacha00 = arg.gameObject;	}
	private void Attach_Gacha01Prefab(VALVORIASendMessageTelegram arg){	prefabGacha01 = arg.gameObject;	}
	private void Attach_Gacha02Prefab(VALVORIASendMessageTelegram arg){	prefabGacha02 = arg.gameObject;	}
	private void Attach_Gacha05Prefab(VALVORIASendMessageTelegram arg){	prefabGacha05 = arg.gameObject;	}
	private void Attach_Gacha06Prefab(VALVORIASendMessageTelegram arg){	prefabGacha06 = arg.gameObject;	}
	private void Attach_Gacha10Prefab(VALVORIASendMessageTelegram arg){	prefabGacha10 = arg.gameObject;	}
	private void Attach_Gacha11Prefab(VALVORIASendMessageTelegram arg){	prefabGacha11 = arg.gameObject; }
	private void Attach_Gacha12Prefab(VALVORIASendMessageTelegram arg){	prefabGacha12 = arg.gameObject; }
	private void Attach_Gacha15Prefab(VALVORIASendMessageTelegram arg){	prefabGacha15 = arg.gameObject; }
	private void Attach_Gacha16Prefab(VALVORIASendMessageTelegram arg){	prefabGacha16 = arg.gameObject; }
	private void Attatch_TouchPrefab(VALVORIASendMessageTelegram arg){	prefabTouch = arg.gameObject;	}

	private void OnBackButton()
	{
		// The handler is picked by whether a GachaResultList component can be found in the scene
		// at the moment of the press.
		if ((bool)Object.FindObjectOfType<GachaResultList>())
		{
			OnListBack();
		}
		else
		{
			OnDetailBack();
		}
	}

	private void OnDetailBack()
	{
		switch	(gachaResultStep)
		{
		case	GachaResultStep.CardDetail:
		case	GachaResultStep.ResultNone:
			SendMessage			("Event_Result_Back");
			break;

		// Back from a detail opened out of the list: hide the detail, show the list again and
		// return to CardList so card taps work again.
		case	GachaResultStep.CardListDetail:
			gachaResultDetail.SetView	(false);
			gachaResultList.SetView		(true);
			gachaResultList.UpdateButton();
			gachaResultStep = GachaResultStep.CardList;
			break;
		}
	}

	private void OnListBack()
	{
		switch	(gachaResultStep)
		{
		case	GachaResultStep.CardList:
		case	GachaResultStep.ResultNone:
			SendMessage			("Event_Result_Back");
			break;
		}
	}

	private void OnCardDetail(UICardControll cc)
	{
		switch	(gachaResultStep)
		{
		case	GachaResultStep.CardList:
			gachaResultDetail.SetView			(true);
			// The tapped card's object name is used as its integer index into resultList;
			// int.Parse throws for any other name.
			gachaResultDetail.SetMonsterJoin	(resultList[int.Parse(cc.name)].monsterJoin,
													resultList[int.Parse(cc.name)].newFlag);
			gachaResultList.SetView				(false);
			gachaResultStep = GachaResultStep.CardListDetail;
			break;
		}
	}
	private void OnCardBigDetail(UICardControllBig ccbig)
	{
		switch	(gachaResultStep)
		{
		case	GachaResultStep.CardList:
			gachaResultDetail.SetView			(true);
			// Unlike OnCardDetail, the big card carries its own MonsterJoin and new flag, so
			// resultList is not consulted.
			gachaResultDetail.SetMonsterJoin	(ccbig.monsterJoin,
													ccbig.New);
			gachaResultList.SetView				(false);
			gachaResultStep = GachaResultStep.CardListDetail;
			break;
		}
	}

	private void InitResultList()
	{
		ParameterUserProfile.SetVisibilty(false);
		LobbyFooterController.SetVisibilty(false);

		GameObject a;
		a = Instantiate(prefabResultList) as GameObject;
		gachaResultList = a.AddComponent<GachaResultList>();
		UIControllBase.SetParent(gachaResultList.gameObject, gameObject);

		a = Instantiate(prefabCardUp) as GameObject;
		UIControllBase.SetParent(a, transform);
		cardUpWindow = a.AddComponent<CardUpWindow>();
		cardUpWindow.SetView(false);
		// The detail view shares this card-up window, which is why InitResultList needs
		// gachaResultDetail set first.
		gachaResultDetail.SetCardUpWindow(cardUpWindow);

		// Deactivated here; the list is only shown later through SetView, from ResultSetting or
		// the back handler.
		NGUITools.SetActive(gachaResultList.gameObject, false);

		a = Instantiate(prefabTouch) as GameObject;
		UIControllBase.SetParent(a, transform);
		// One skip-touch layer serves every animation: GachaAnimStart shows it and GachaResultAnim
		// hides it when an animation ends.
		gachaAnimSkip = a.AddComponent<UITouchResponse>();
		gachaAnimSkip.SetView(false);
	}

	private bool CheckRareResultData(GachaResult.ResultData data)
	{
		// True when the entry has no master data or its rarity is below Define._RareHighGacha,
		// that is, when it is not a high-rare result.
		return data.monsterJoin == null || data.monsterJoin.mst == null
		       || data.monsterJoin.mst.rare < Define._RareHighGacha;
	}

	private GachaAnimType DecideGachaType(int rare)
	{
		GachaAnimType decideType = GachaAnimType.MISS;

		//-----レアによりパーセントを切り替え-----
		int needle = UnityEngine.Random.Range(1, 100);
	
		// Example with a high table of [10, 30, 60, 80, 100]: needle 45 is above 30 and at most
		// 60, giving GREAT_B, and needle 85 falls past index 3 into EXCELLENT_B. The last table
		// entry is never compared.
		if (rare >= Define._RareHighGacha)
		{
			//ExRare以上
			if (needle > 0 && needle <= mRareHighProbabilityTable[0])
			{
				decideType = GachaAnimType.MISS;
			}
			else if (needle > mRareHighProbabilityTable[0] && needle <= mRareHighProbabilityTable[1])
			{
				decideType = GachaAnimType.GREAT_A;
			}
			else if (needle > mRareHighProbabilityTable[1] && needle <= mRareHighProbabilityTable[2])
			{
				decideType = GachaAnimType.GREAT_B;
			}
			else if (needle > mRareHighProbabilityTable[2] && needle <= mRareHighProbabilityTable[3])
			{
				decideType = GachaAnimType.EXCELLENT_A;
			}
			else
			{
				decideType = GachaAnimType.EXCELLENT_B;
			}
		}
		else if (rare >= Define._RareGacha)
		{
			//Rare以上
			if (needle > 0 && needle <= mRareProbabilityTable[0])
			{
				decideType = GachaAnimType.MISS;
			}
			else if (needle > mRareProbabilityTable[0] && needle <= mRareProbabilityTable[1])
			{
				decideType = GachaAnimType.GREAT_A;
			}
			else
			{
				decideType = GachaAnimType.EXCELLENT_A;
			}
		}
		else
		{
			// Rarity below Define._RareGacha always plays the MISS animation; needle is not used.
			decideType = GachaAnimType.MISS;
		}
		//-----

		return decideType;
	}

	private void GachaTypeProbabilityDecide(VALVORIASendMessageTelegram telegram)
	{
		// Expects at least RARE_HIGH_MAX + RARE_MAX comma-separated integers: fewer values throw
		// IndexOutOfRangeException in the loops below, and a non-numeric value makes int.Parse
		// throw FormatException.
		string[] desParameter = telegram.Parameter.Split(',');

		int[] param = desParameter.Select(c => int.Parse(c)).ToArray();
		//-----ハイレア用テーブル-----
		mRareHighProbabilityTable = new int[RARE_HIGH_MAX];
		//-----

		int table = 0;
		// Running sums turn per-outcome weights into cumulative bounds; the values 10, 20, 30, 20,
		// 20 give [10, 30, 60, 80, 100].
		for (int i = 0; i < RARE_HIGH_MAX; i++)
		{
			table += param[i];
			mRareHighProbabilityTable[i] = table;
		}

		//-----レア用テーブル-----
		mRareProbabilityTable = new int[RARE_MAX];
		//-----

		table = 0;
		for (int i = 0; i < RARE_MAX; i++)
		{
			// The rare table continues from the sixth value; 50, 30, 20 there give [50, 80, 100].
			table += param[i + RARE_HIGH_MAX];
			mRareProbabilityTable[i] = table;
		}
	}

	private GachaResultStep GachaAnimStart()
	{
		int rare = 0;
		// Highest rarity across all results, used by the single-result and six-or-more branches.
		// CreateResultListData only adds entries whose monsterJoin and mst are set, so these
		// dereferences hold.
		foreach (ResultData data in resultList)
		{
			if (data.monsterJoin.mst.rare > rare)
			{
				rare = data.monsterJoin.mst.rare;
			}
		}

		ParameterUserProfile.SetVisibilty(false);
		LobbyFooterController.SetVisibilty(false);
		gachaResultDetail.SetView(false);
		gachaResultList.SetView(false);

		GameObject obj;

		if ( resultList.Count == 1 ){
			switch(DecideGachaType(rare)){
			case GachaAnimType.MISS:		obj = Instantiate(prefabGacha00) as GameObject;		break;
			case GachaAnimType.GREAT_A:		obj = Instantiate(prefabGacha01) as GameObject;		break;
			case GachaAnimType.GREAT_B:		obj = Instantiate(prefabGacha02) as GameObject;		break;
			case GachaAnimType.EXCELLENT_A:	obj = Instantiate(prefabGacha05) as GameObject;		break;
			case GachaAnimType.EXCELLENT_B:	obj = Instantiate(prefabGacha06) as GameObject;		break;
			default:						obj = Instantiate(prefabGacha00) as GameObject;		break;
			}
			UIControllBase.SetParent(obj, LocationEntityBase<Lobby_GachaResult>.getInstance().gameObject);
			gachaAnim = obj.AddComponent<GachaResultAnim>();
			gachaAnim.SetReceiver(this, gachaAnimSkip);
			gachaAnimSkip.SetView(true);
			return GachaResultStep.WaitGachaAnim;
		}else
		if ( 1 < resultList.Count && resultList.Count < 6){
			// Two to five results play one animation per card, each picked by that card's own
			// rarity. mAnimCount counts down from the last index, so with three results cards 2, 1
			// and 0 are shown in turn.
			switch(DecideGachaType(resultList[mAnimCount].monsterJoin.mst.rare)){
			case GachaAnimType.MISS:		obj = Instantiate(prefabGacha00) as GameObject;		break;
			case GachaAnimType.GREAT_A:		obj = Instantiate(prefabGacha01) as GameObject;		break;
			case GachaAnimType.GREAT_B:		obj = Instantiate(prefabGacha02) as GameObject;		break;
			case GachaAnimType.EXCELLENT_A:	obj = Instantiate(prefabGacha05) as GameObject;		break;
			case GachaAnimType.EXCELLENT_B:	obj = Instantiate(prefabGacha06) as GameObject;		break;
			default:						obj = Instantiate(prefabGacha00) as GameObject;		break;
			}
			UIControllBase.SetParent(obj, LocationEntityBase<Lobby_GachaResult>.getInstance().gameObject);
			gachaAnim = obj.AddComponent<GachaResultAnim>();
			gachaAnim.SetReceiver(this, gachaAnimSkip);
			gachaAnimSkip.SetView(true);
			return GachaResultStep.WaitGachaAnim;
		}else
		switch(DecideGachaType(rare)){
		case GachaAnimType.MISS:		obj = Instantiate(prefabGacha10) as GameObject;		break;
		case GachaAnimType.GREAT_A:		obj = Instantiate(prefabGacha11) as GameObject;		break;
		case GachaAnimType.GREAT_B:		obj = Instantiate(prefabGacha12) as GameObject;		break;
		case GachaAnimType.EXCELLENT_A:	obj = Instantiate(prefabGacha15) as GameObject;		break;
		case GachaAnimType.EXCELLENT_B:	obj = Instantiate(prefabGacha16) as GameObject;		break;
		default:						obj = Instantiate(prefabGacha10) as GameObject;		break;
		}
		gachaAnim = obj.AddComponent<GachaResultAnim>();
		gachaAnim.SetReceiver(this, gachaAnimSkip);
		gachaAnimSkip.SetView(true);
		return GachaResultStep.WaitGachaAnim;
	}

	private void CreateResultListData()
	{
		// Cleared first, so a repeated call such as the one from SetLotteryResult rebuilds the
		// list rather than appending to it.
		resultList.Clear();

		//全てのモンスター情報。差分抽出用
		IEnumerable<MonsterJoin> library = MonsterManager.JoinOfLibrary();

		//抽選結果のIDから情報を作る。
		foreach (GachaMainResult.GachaResult data in gachaMainResult.gachaResult)
		{
			if (data == null)
			{
				continue;
			}

			ResultData addData = new ResultData();

			addData.inventoryId = data.inventoryId;
			addData.newFlag = data.newFlag;

			// Count is checked before Single so that an id with no match leaves monsterJoin null.
			// Single still throws if two library entries share the index, and its lambda skips
			// null mst like the Count one.
			if (0 < library.Count(c => c.mst != null ? int.Parse(c.mst.index) == addData.inventoryId : false))
			{
				addData.monsterJoin = library.Single(c => c.mst != null ? int.Parse(c.mst.index) == addData.inventoryId : false);
			}

			// Results whose inventoryId matches no library entry are dropped, so resultList can be
			// shorter than gachaMainResult.gachaResult.
			if (addData.monsterJoin != null && addData.monsterJoin.mst != null)
			{
				resultList.Add(addData);
			}
		}

		if (1 < resultList.Count && resultList.Count < 6)
		{
			// Index of the last card, which is animated first; GachaAnimStart reads
			// resultList[mAnimCount] and GoToResult counts it down.
			mAnimCount = (resultList.Count - 1);
		}
	}

	public static System.Collections.IEnumerator coroutine_FooterChange()
	{
		// Retries the footer toggle change once per frame until it reports success.
		while(!UIToggleChanger.ChangeLobbyFooterToggleResponse("LLState_Lobby_Monster"))
		{
			yield return true;
		}
	}

	private GachaResultStep ResultSetting()
	{
		OneTimeMaskManager.OutMask(typeof(LLState_Lobby_GachaResult), 0.1f);

		//--- List View対応
		if (resultList.Count == 1)
		{
			gachaResultList.SetView(false);
			gachaResultDetail.SetView(true);
			gachaResultDetail.SetMonsterJoin(resultList[0].monsterJoin, resultList[0].newFlag);
			string Key_tutorialStep	= ".PGuide_Home_tutorial_04";
			bool TutorialStep	= true;
			// winfoAction is handed to the player guide for this tutorial step. When it runs it
			// only registers GlobalAction, which later starts the footer coroutine, changes to
			// LLState_Lobby_MonsterHensei and shows the footer.
			System.Action	winfoAction = ()=>{
				System.Action	GlobalAction = ()=>{
					if(PlayerGuide.CorutineRoot)	PlayerGuide.CorutineRoot.StartCoroutine(coroutine_FooterChange());
					APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_MonsterHensei));
					LobbyFooterController.SetVisibilty(true);
				};
				APEvent_PlayerGuide.tutorialSetAutoDeck2Action(GlobalAction);
			};
			APEvent_PlayerGuide.OnPlayerGuide(Key_tutorialStep, TutorialStep, winfoAction);
			GachaTopMenu.ReCheckOnce();
			gachaResultDetail.SetLotteryButton(GachaTopMenu.NowPageData);
		}
		else if (1 < resultList.Count)
		{
			gachaResultDetail.SetView(false);
			gachaResultList.SetView(true);
			gachaResultList.CreateList(resultList);
			gachaResultList.SetLotteryButton(GachaTopMenu.NowPageData);
		}
		return GachaResultStep.WaitSetting;
	}

	void AgainGacha()
	{
		// AgainGacha has no case in updateControll, so the state machine idles until something
		// such as SetLotteryResult sets a new step.
		gachaResultStep = GachaResultStep.AgainGacha;

		if (gachaResultList != null)
		{
			gachaResultList.RemoveCharaModel();
		}

		if (gachaResultDetail != null)
		{
			gachaResultDetail.RemoveCharaModel();
		}
	}

	private void SetLotteryResult(GachaMainResult Setting)
	{
		// Reuses the list, detail and skip-touch objects made by InitResultList, so this only
		// works after InitList has run.
		gachaMainResult = Setting;
		CreateResultListData();
		gachaResultStep = GachaResultStep.GachaAnim;
	}

	void GoToResult()
	{
		// Called by GachaResultAnim when an animation ends. Because the decrement comes first, any
		// value that drops below zero goes to ResultSetting; with mAnimCount at 1, one more
		// animation plays for card 0 before the results.
		mAnimCount--;

		if (mAnimCount < 0)
		{
			gachaResultStep = GachaResultStep.ResultSetting;
		}
		else
		{
			gachaResultStep = GachaResultStep.GachaAnim;
		}
	}

	protected int tryCount = 0;
	protected bool chkStepUpReload()
	{
		// Resetting tryCount here starts each reload cycle's retry count at zero.
		tryCount = 0;
		int _gacha_uid = gachaResultDetail.GetGachaId(GachaTopMenu.NowPageData);
		if(_gacha_uid < 0)
			return false;
		// Integer division: a gacha id of 412 gives 4 and triggers the reload, 399 gives 3 and
		// skips it, and a negative id returns false before the division.
		int type = (_gacha_uid/100);
		if( type != 4)
			return false;
		return true;
	}

	protected int waitCount = 0;
	protected void reloadSetpUpSetting()
	{
		// Because isLoadedSetpUpJson post-decrements, it returns false for the next five calls
		// (seeing 5 down to 1) before it checks the loader, giving at least five frames of delay.
		waitCount = 5;
		GachaReloadController.setReloadJson();
	}

	protected bool isLoadedSetpUpJson()
	{
		Debug.Log("--------------->> isLoadedSetpUpJson : wait [{0}] : try[{1}] ", waitCount, tryCount);
		if ( 0 < waitCount--)
			return false;
		if(ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>.GetInstance().isLoaded() == false)
			return false;
		return true;
	}

	protected int OverWriteStepUpSetting()
	{
		int ret = 0;
		//-- 再取得なので NowPageData を初期化
		GachaTopMenu.PageData refresh_page = GachaTopMenu.NowPageData;
		// The three gacha slots are emptied before rebuilding, so only settings found in the
		// reloaded data end up on the page.
		refresh_page.onceGacha = null;
		refresh_page.moreGacha = null;
		refresh_page.onceGacha_back = null;
		//--
		Dictionary<string, Gachasetting> gachasettings = 
										ISettingGetter<JsonData_Gachasetting, Gachasetting>.GetAll();
		foreach(var _setting in gachasettings){
			// ret counts every entry, including null ones and ids whose hundreds part is not 4, so
			// updateControll retries the reload only when the dictionary is empty.
			ret++;
			if(_setting.Value == null)
				continue;
			int type = (_setting.Value.gachaId/100);
			if( type == 4){
				refresh_page = GachaTopMenu.addPageData( refresh_page, _setting.Value);
				continue;
			}
		}
		GachaTopMenu.SetPageData(refresh_page);
		return ret;
	}

	protected override void awakeControll ()
	{
		// The lottery result is taken from the state instance that opened this screen;
		// SetLotteryResult can replace it later.
		LLState_Lobby_GachaResult calledParam = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_GachaResult>();
		gachaMainResult = calledParam.Setting;
		resultList = new List<ResultData>();

		gachaResultStep = GachaResultStep.InitDetail;
		gameObject.AddComponent<APEvent_Lobby_GachaResult>();
		gameObject.AddComponent<APEvent_Lobby>();
	}


	protected override void startControll()
	{
		ParameterUserProfile.SetVisibilty(false);
	}

	protected override void updateControll ()
	{
		// Runs once per frame; each case either waits on a readiness check or does its work and
		// advances gachaResultStep.
		switch(gachaResultStep)
		{
		case GachaResultStep.InitDetail:
			if ((bool)gachaResultDetail)
			{
				gachaResultStep = GachaResultStep.InitList;
			}
			break;

		case	GachaResultStep.InitList:
			if	(IsReadyResultPregab && IsReadyGachaAnimPrefab)
			{
				InitResultList			();
				CreateResultListData	();

				gachaResultStep = GachaResultStep.GachaAnim;
			}
			break;

		case	GachaResultStep.GachaAnim:
			gachaResultStep = GachaAnimStart();
			break;

		case	GachaResultStep.ResultSetting:
			// Nothing advances until the all-user-data loader reports loaded. The profile reload
			// then starts once, and ResultSetting_wait polls for its finish.
			if(ILoadJsonUserNlib<JsonData_AllUserDataList, AllUserDataList>.GetInstance().isLoaded()){
				OwnerProfileManager.Reload(false);
				gachaResultStep = GachaResultStep.ResultSetting_wait;
			}
			break;

		case	GachaResultStep.ResultSetting_wait:
			if(LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload()){
				// Settings are reloaded only when the current page's gacha id divided by 100 is 4;
				// otherwise the result views are set up right away.
				if(chkStepUpReload()){
					gachaResultStep = GachaResultStep.ResultReload_reload;
					break;
				}
				gachaResultStep = ResultSetting();
			}
			break;

		case	GachaResultStep.ResultReload_reload:
			reloadSetpUpSetting();
			gachaResultStep = GachaResultStep.ResultReload_wait;
			break;

		case	GachaResultStep.ResultReload_wait:
			if(isLoadedSetpUpJson()){
				// A return below 1 means no settings were read, so tryCount grows and the cycle
				// restarts from ResultReload_reload, which resets waitCount to 5.
				if(OverWriteStepUpSetting() < 1){
					tryCount++;
					gachaResultStep = GachaResultStep.ResultReload_reload;
					break;
				}
				gachaResultStep = ResultSetting();
			}

			break;

		case	GachaResultStep.WaitSetting:
			OneTimeMaskManager.OutMask(typeof(LLState_Lobby_GachaResult), 0.1f);
			// hasHighRare is true only when every result is below Define._RareHighGacha or lacks
			// master data, which plays se_GashaResult1; any high-rare result plays
			// se_GashaResult2.
			bool hasHighRare = resultList.TrueForAll(c => CheckRareResultData(c));
			if(resultList.Count == 1 )	//Single Card Result
			{
					gachaResultStep = GachaResultStep.CardDetail;
					if (hasHighRare)
					{
						SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_GashaResult1.ToString(), null);
					}
					else
					{
						SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_GashaResult2.ToString(), null);
					}
			} else if( 1 < resultList.Count)	//Mutiple Card Result
			{
					gachaResultStep = GachaResultStep.CardList;

					if (hasHighRare)
					{
						SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_GashaResult1.ToString(), null);
					}
					else
					{
						SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_GashaResult2.ToString(), null);
					}
			} else
			{
				// No usable results: ResultNone lets both back handlers send Event_Result_Back.
				gachaResultStep = GachaResultStep.ResultNone;
			}	// Not Result
			break;
		}
	}

	protected override void destroyControll ()
	{
	}
	

	/// <summary>
	/// One shown card: the matched MonsterJoin plus the new flag and inventory id copied from the
	/// lottery entry.
	/// </summary>
	public class ResultData
	{
		public MonsterJoin monsterJoin;
		public bool newFlag;
		public int inventoryId;
	}

}
