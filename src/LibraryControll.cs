/*
 * Monster library grid: loads a card prefab, builds a fixed pool of grid frames sized from that
 * prefab, then fills the frames with filtered and sorted monster entries. updateControll moves the
 * step from PrefabLoad through PreInit (finding the viewport) to Init, which sizes and creates the
 * frames. ListSort, ListFilter and ListUpdate all funnel into FindMonsterLibraryInfo. That method
 * hides frames beyond the result count and starts a coroutine that assigns MonsterJoin data to
 * frames row by row. Filter state is one bool per FilterFlag value, indexed by the enum's integer
 * value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LibraryControll : ListGridControll
{
	#region Enum
	public enum LibraryStep
	{
		PrefabLoad,
		LibraryDataLoad,
		PreInit,
		Init,
		Sorting,
		Running,
	};
	public enum SortType
	{
		CardNo,
		Rare,
		RareRev,
		CategoryOld,
		CategoryNew,
	};
	public enum FilterFlag
	{
		AttributeFire,
		AttributeWind,
		AttributeSoil,
		AttributeWater,
		AttributeLight,
		AttributeDark,
		AttributeNaught,
		// レア
		Rare01,
		Rare02,
		Rare03,
		Rare04,
		Rare05,
		Rare06,
		Rare07,
		Rare08,
		Rare09,
		Rare10,
	};
	#endregion
	#region static member
	public static string[] SortButtonText = 
	{
		"番号順",
		"レア昇順",
		"レア降順",
		"作品の古い順",
		"作品の新しい順",
	};

	public static string[] FilterToggleText =
	{
		"火",
		"水",
		"土",
		"風",
		"光",
		"闇",
		"無",
		"レア1",
		"レア2",
		"レア3",
		"レア4",
		"レア5",
		"レア6",
		"レア7",
		"レア8",
		"レア9",
		"レア10",
	};
	#endregion
	#region member

	/// <summary>
	/// Advanced only by updateControll; the shown transitions stop at LibraryDataLoad.
	/// </summary>
	public LibraryStep step = LibraryStep.PrefabLoad;
	UnityEngine.Object prefabCard;
	UnityEngine.Object prefabSkillWin;
	CollectionButton collectionButton;
	MonsterZukanDetail _libraryDetail;
	SortType mSortType;
	/// <summary>
	/// Sized in awakeControll to one entry per FilterFlag value, all true, so nothing is filtered
	/// out at first.
	/// </summary>
	List<bool> mFilterFlag;
	int mMonsterLibraryMaxSize;
	int mMonsterLibraryOpenCount;
	int mMonsterLibraryNowSize;
	List<MonsterJoin> monsterJoins;
	string errorcode = string.Empty;
	public string viewportName = "viewport";
	#endregion member

	#region pblic member取得設定
	/// <summary>
	/// LibraryのMAX数
	/// </summary>
	public int LibraryMax { get { return mMonsterLibraryMaxSize;} }
	/// <summary>
	/// Libraryが解放された数
	/// </summary>
	public int LibraryOpenCount { get { return mMonsterLibraryOpenCount; } }
	public LibraryStep Step { get { return step; } }
	public SortType NowSortType { get { return mSortType; } }
	/// <summary>
	/// ToArray returns a new array, so callers can change it without touching the stored flags.
	/// </summary>
	public bool[] FilterFlags { get { return mFilterFlag.ToArray();} }

	public MonsterZukanDetail libraryDetail{
		get{
			return _libraryDetail;
		}
		// The skill-window prefab held at assignment time is handed over; attaching it later does
		// not reach an already assigned detail.
		set{
			_libraryDetail = value;
			if(_libraryDetail != null){
				_libraryDetail.SetPrefabSkillWin( prefabSkillWin );
			}
			
		}
	}
	#endregion public member取得設定

	#region public function
	/// <summary>
	/// Sorts the library.
	/// </summary>
	/// <param name="sortType">SortType</param>
	public void ListSort(int sortType)
	{
		mSortType = (SortType)sortType;
		FindMonsterLibraryInfo();
	}
	/// <summary>
	/// Filters the cards.
	/// </summary>
	/// <param name="flags">filter flags.</param>
	public void ListFilter(bool[] flags)
	{
		// Arrays shorter than the flag list are ignored entirely. Extra trailing values are
		// ignored; only the first Count entries are copied before the list is rebuilt.
		if(mFilterFlag.Count <= flags.Length)
		{
			for(int i=0; i < mFilterFlag.Count; i++)
			{
				mFilterFlag[i] = flags[i];
			}
			ListUpdate();
		}
	}

	public void ListUpdate(){
		FindMonsterLibraryInfo();
	}

	public void SetView(bool view){
		if(collectionButton != null){
			NGUITools.SetActive(collectionButton.gameObject,view);
		}
		if(uiGrid != null){
			NGUITools.SetActive(uiGrid.gameObject,view);
		}
		if(scrollBarCtrl != null){
			scrollBarCtrl.SetActive(view);
		}
	}
	#endregion public function

	void Attach_CardPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabCard = arg.gameObject;
	}

	void Attach_SkillWinPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabSkillWin = arg.gameObject;
	}

	#region static method
	/// <summary>
	/// Gives the sort key: the parsed card index for CardNo and the category orders, and the rare
	/// value for both rare orders. An index that is not numeric makes int.Parse throw.
	/// </summary>
	static int GetMstSortParam(MstMonster mm,SortType type)
	{
		switch(type)
		{
		case SortType.CardNo :
			return int.Parse(mm.index);
		case SortType.Rare:
		case SortType.RareRev:
			return mm.rare;
		default:
			return int.Parse(mm.index);
		}
	}

	/// <summary>
	/// Direction is separate from the key, so Rare and RareRev share one key and differ only here.
	/// </summary>
	static bool IsDescending(SortType type)
	{
		switch(type)
		{
		case SortType.CardNo:
		case SortType.Rare:
		case SortType.CategoryOld:
			return false;
		
		case SortType.RareRev:
		case SortType.CategoryNew:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// A monster passes only if its attribute flag and its rare flag are both on. Attribute values
	/// outside 1–7 and rare values outside 10–55 in steps of 5 always fail. Example: attribute 4
	/// with rare 25 reads flags[AttributeWater] and then flags[Rare04], index 10.
	/// </summary>
	static bool CheckFilterParam(MstMonster mm, bool[] flags)
	{
		bool check = true;
		switch(mm.attribute)
		{
		default:
			check = false;
			break;
		case 1:
			check = flags[(int)FilterFlag.AttributeFire];
			break;
		case 2:
			check = flags[(int)FilterFlag.AttributeWind];
			break;
		case 3:
			check = flags[(int)FilterFlag.AttributeSoil];
			break;
		case 4:
			check = flags[(int)FilterFlag.AttributeWater];
			break;
		case 5:
			check = flags[(int)FilterFlag.AttributeLight];
			break;
		case 6:
			check = flags[(int)FilterFlag.AttributeDark];
			break;
		case 7:
			check = flags[(int)FilterFlag.AttributeNaught];
			break;
		}
		
		if(check)
		{
			switch(mm.rare)
			{
			case 10:
				check = flags[(int)FilterFlag.Rare01];
				break;
			case 15:
				check = flags[(int)FilterFlag.Rare02];
				break;
			case 20:
				check = flags[(int)FilterFlag.Rare03];
				break;
			case 25:
				check = flags[(int)FilterFlag.Rare04];
				break;
			case 30:
				check = flags[(int)FilterFlag.Rare05];
				break;
			case 35:
				check = flags[(int)FilterFlag.Rare06];
				break;
			case 40:
				check = flags[(int)FilterFlag.Rare07];
				break;
			case 45:
				check = flags[(int)FilterFlag.Rare08];
				break;
			case 50:
				check = flags[(int)FilterFlag.Rare09];
				break;
			case 55:
				check = flags[(int)FilterFlag.Rare10];
				break;
			default:
				check = false;
				break;
			}
		}
		
		return check;
	}
	#endregion static method

	#region CessController members

	// Use this for initialization
	protected override void awakeControll () {
		base.awakeControll ();
		monsterJoins = new List<MonsterJoin>();
		{
			//フィルター初期化
			mFilterFlag = new List<bool>();
			// One true is added per enum value, so the list length follows the FilterFlag enum.
			foreach (var elm  in Enum.GetValues(typeof(FilterFlag)))
			{
				mFilterFlag.Add(true);
			}
		}
		
		{
			//ソート初期化
			mSortType = SortType.CardNo;
		}
	}
	
	
	protected override void startControll () {
		base.startControll ();
		parentObject = this.transform.parent.gameObject;
		gridGobj = this.gameObject;
		step = LibraryStep.PrefabLoad;
	}

	protected override void updateControll () {
		Debug.Log("step: {0}",step);
		switch(step)
		{
		case LibraryStep.PrefabLoad:
			if(prefabCard)
				step = LibraryStep.PreInit;
			break;
			
		// The viewport is searched by name under the parent each frame until it is found; the step
		// advances on a later frame.
		case LibraryStep.PreInit:
			// オブジェクトが準備できていない時は、用意する
			if(viewportGobj && gridGobj)
				step = LibraryStep.Init;
			else if(gridGobj && parentObject)
			{
				// GetComponentsInChildren also returns the parent's own Transform, so the parent
				// itself matches if it carries viewportName.
				Transform[] tms = parentObject.GetComponentsInChildren<Transform>();
				if(0 < tms.Length)
				{
					Transform find = System.Array.Find(tms,delegate(Transform tf){
						return tf.name == viewportName;
					});
					if(find)
					{
						viewportGobj = find.gameObject;
					}
				}
			}
			
			break;
		// Runs once: frames are built and data loading starts, then the step leaves Init.
		case LibraryStep.Init:
			// オブジェクトが用意できたので、最初に必要な情報をロードへ
			InitLibraryObject();
			LoadMonsterLibraryInfo();
			step = LibraryStep.LibraryDataLoad;
			break;
		case LibraryStep.LibraryDataLoad:
			break;
		case LibraryStep.Running:
			break;
		default:
			break;
		}
		base.updateControll ();
	}
	
	protected override void destroyControll ()
	{
		base.destroyControll ();
	}
	#endregion

	#region library
	/// <summary>
	/// 最初にMonsterLibraryのMAX数を取得し、必要な枠を用意する
	/// </summary>
	void InitLibraryObject()
	{
		// Without a card prefab, no frames or counts are set up. A throwaway instance measures the
		// frame size used by InitGridObject and is destroyed right after.
		if(prefabCard)
		{
			var temp = UnityEngine.Object.Instantiate(prefabCard) as GameObject;

			Bounds bounds = new Bounds();
			if(temp){
				bounds = NGUIMath.CalculateAbsoluteWidgetBounds(temp.transform);
				ItemFrameSize = bounds.size;
				UnityEngine.Object.Destroy(temp);
			}

			//枠用意
			InitGridObject();

			var temporaryMonsterLibraries  = MonsterManager.JoinOfLibrary();

			if(temporaryMonsterLibraries!=null){
				// Max and current size start equal to the unfiltered library count; the open count
				// is reset to zero.
				mMonsterLibraryMaxSize = temporaryMonsterLibraries.Count();
				mMonsterLibraryNowSize = mMonsterLibraryMaxSize;
			}else{
				mMonsterLibraryNowSize = mMonsterLibraryMaxSize = 0;
			}

			mMonsterLibraryOpenCount = 0;
		}
	}
	
	/// <summary>
	/// モンスターの図鑑情報を取ってくる
	/// </summary>
	void LoadMonsterLibraryInfo()
	{
		monsterJoins.Clear();
		
		if(0 < mMonsterLibraryMaxSize)
		{
			StartCoroutine(loadMonsterLibrary());
		}
		
	}
	
	IEnumerator loadMonsterLibrary()
	{
		Debug.LogError("loadHavingCard ...これは古い形式の処理です\n{0}",this);
		yield break;
	}

	/// <summary>
	/// フィルター等の条件により、実際に表示する枠を決める
	/// </summary>
	void FindMonsterLibraryInfo()
	{
		var temporaryLibraries  = MonsterManager.JoinOfLibrary(
			(mst)=>{
				return CheckFilterParam(mst,FilterFlags);
			},(mst)=>{
				return GetMstSortParam(mst,mSortType);
			},IsDescending(mSortType));

		mMonsterLibraryNowSize = 0;
		if(temporaryLibraries != null)
		{
			mMonsterLibraryNowSize = temporaryLibraries.Count();
		}

		// A non-positive per-line value falls back to 10 so the row arithmetic below never divides
		// by or compares against zero.
		int perline = GridMaxPerLine;
		// １行10個の時
		if(perline <= 0)
			perline = 10;

		// With 25 results and 10 per line, idx_last is 15. Frames 0–9 and 16 onward get
		// baseVisible, and frames 0–24 are active.
		int idx_last = mMonsterLibraryNowSize - perline;
		if(idx_last < 0)
		{
			idx_last = 0;
		}

		itemBases.ForEach((obj)=>{
			// スクロールバーの表示状態判定用の初期表示枠をいくつ用意するか
			if(obj.IndexNo < perline || idx_last < obj.IndexNo)
			{
				obj.baseVisible = true;
			}
			else
			{
				obj.baseVisible = false;
			}

			if(obj.IndexNo < mMonsterLibraryNowSize)
			{
				obj.gameObject.SetActive(true);
			}
			else
			{
				obj.gameObject.SetActive(false);
			}
		});

		// Old joins are dropped before the coroutine refills them in the new order.
		monsterJoins.Clear();
		Recalculation();
		
		if(0 < mMonsterLibraryNowSize)
		{
			StartCoroutine(findMonsterLibrary());
		}

	}
	
	/// <summary>
	/// 表示すべきモンスターの情報を取得
	/// </summary>
	/// <returns>The monster library.</returns>
	IEnumerator findMonsterLibrary()
	{
		// Assigns each result to the frame at the same position. Frames beyond the pool's size get
		// no data, though the join is still recorded.
		int maxPerLine = GridMaxPerLine;
		if(maxPerLine <= 0)
			maxPerLine = 10;

		int count = 0;
		foreach(var mj in MonsterManager.JoinOfLibrary(
			(mst)=>{
				return CheckFilterParam(mst,FilterFlags);
			},(mst)=>{
				return GetMstSortParam(mst,mSortType);
			},IsDescending(mSortType))){
			
			monsterJoins.Add(mj);

			if(count < itemBases.Count)
			{
				CardObjBase cardBase = itemBases[count] as CardObjBase;
				cardBase.monsterJoin = mj;
			}

			count++;

			// Recalculates and yields after every full row, spreading a long list over several
			// frames; the last Recalculation covers a partial final row.
			if(count % maxPerLine == 0)
			{
				Recalculation();
				yield return mj;
			}
		}
		Recalculation();
		
		yield break;
	}

	/// <summary>
	/// Each card calls OnCardDetail on this object when pressed and drags the grid's camera.
	/// </summary>
	UICardControll CreateCard()
	{
		GameObject obj = UnityEngine.Object.Instantiate(prefabCard) as GameObject;
		obj.name = prefabCard.name;
		UICardControll cardCtrl = obj.AddComponent<UICardControll>();
		cardCtrl.SetViewMode(UICardControll.ViewMode.Library);
		cardCtrl.SetButtonMethod(gameObject,"OnCardDetail","OnCardDetail");

		UIDragCamera cameraController = obj.GetComponentInChildren<UIDragCamera>();
		cameraController.draggableCamera = draggableCamera;

		return cardCtrl;
	}
	
	/// <summary>
	/// The CollectionButton is looked up lazily and cached once found.
	/// </summary>
	void UpdateTotalNumberLabel()
	{
		if(!collectionButton)
			collectionButton = GameObject.FindObjectOfType<CollectionButton>();
		if(collectionButton)
		{
			collectionButton.SetNumLabel(mMonsterLibraryOpenCount,mMonsterLibraryMaxSize);
		}
	}
	#endregion library

	/// <summary>
	/// Only entries with library data open the detail view; the grid and its controls are hidden
	/// while it shows.
	/// </summary>
	void OnCardDetail(UICardControll cardCtrl) {
		if(libraryDetail && cardCtrl)
		{
			MonsterJoin join = cardCtrl.monsterJoin;
			if(join.lib != null)
			{
				libraryDetail.mstMonster = join.mst;
				libraryDetail.SetView(true);
				SetView(false);
			}
		}
	}
	
}
