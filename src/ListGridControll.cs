/*
 * Runs an NGUI grid list that scrolls through a draggable camera and keeps a scroll bar in step
 * with it. InitGridObject finds the drag and view roots in the template and wires the grid, panel,
 * camera and a ScrollBarControll added at run time. AddItemBase then fills itemBases with items
 * placed under the grid, and CreateCard builds card prefabs whose clicks come back to this object.
 * awakeControll turns off every child camera, and updateControll turns them all back on only once
 * every camera has an AspectUtility whose isScaled is false. updateControll also refreshes the
 * scroll bar each frame, and each grid reposition recalculates it through OnReposition.
 */
using UnityEngine;
using System.Collections.Generic;
using Cutt2D;
using System.Linq;

/// <summary>
/// リスト表示基本
/// </summary>
public class ListGridControll : UIControllBase
{
	/// <summary>
	/// These are read-only pass-throughs that read the Define values on every access instead of
	/// caching them.
	/// </summary>
	static public int yieldnum { get { return Define.monsterlist_yieldnum; } }
	static public int mRecalculationInterval { get { return Define.monsterlist_mRecalculationInterval; } }
	static public int mSortRecalculationInterval { get { return Define.monsterlist_mSortRecalculationInterval; } }

	[SerializeField]
	protected UIGrid		uiGrid;		//Grid			

	[SerializeField]
	protected UIPanel		uiGridPanel = null;	//Panel

	[SerializeField]
	protected GameObject	gridGobj = null;
	[SerializeField]
	protected GameObject	parentObject = null;
	[SerializeField]
	protected GameObject	viewportGobj = null;
	[SerializeField]
	protected UIDraggableCamera draggableCamera = null;

	[SerializeField]
	protected List<Camera>	camraList = null;
	[SerializeField]
	protected ScrollBarControll	scrollBarCtrl = null;
	[SerializeField]
	protected List<ItemObjBase>	itemBases = null;
	/// <summary>
	/// AddItemBase copies this into the widgetScale of each item it creates.
	/// </summary>
	[SerializeField]
	protected Vector3	ItemFrameSize = Vector3.zero;
	/// <summary>
	/// While this is true, updateControll checks the cameras' AspectUtility state every frame. It
	/// is cleared once the cameras are turned on, or by SetCameraEnable.
	/// </summary>
	[SerializeField]
	protected bool res_flag = true;

	//--------------------------------------------------
	[SerializeField]
	private Vector3 cameraDefaultPosition = Vector3.zero;
	/// <summary>
	/// DefaultCameraPositionを初期化
	/// </summary>
	protected void	InitCameraPosition()
	{
		if( draggableCamera )
		{
			SpringPosition	sp;
			// Destroying a leftover SpringPosition stops a running spring tween from moving the
			// camera away from the position set below.
			if( sp = draggableCamera.GetComponent<SpringPosition>() )
			{
				Destroy(sp);
			}
			// Zero means no default has been recorded, so the first call records the default and
			// later calls restore it. A camera whose default is exactly the origin is recorded
			// again on every call.
			if( cameraDefaultPosition == Vector3.zero )
			{
				cameraDefaultPosition = draggableCamera.camera.transform.localPosition;
			}
			else
			{
				Debug.Log("InitCameraPosition {0}",cameraDefaultPosition);
				draggableCamera.transform.localPosition = cameraDefaultPosition;
			}
			scrollBarCtrl.UpdateScrollBar(uiGridPanel,draggableCamera);
		}
	}

	//------------
	protected void	SetVisibleAll(bool bl)
	{
		if( itemBases != null )
		{
			// The cast to CardObjBase means every entry is handled as a card when its view is
			// toggled.
			itemBases.ForEach(
				(obj) => {
					obj.baseVisible = bl;
					(obj as CardObjBase).SetCardView(bl);
				});
		}
	}
	/// <summary>
	/// This holds the last prefab whose UIDragCamera was pointed at draggableCamera, so the child
	/// search runs only when a different prefab is passed in.
	/// </summary>
	private GameObject	setPrefabCard = null;
	/// <summary>
	/// UIGridにカードを作成
	/// </summary>
	/// <param name="prefabCard">モンスターのプレハブ</param>
	/// <param name="cardbase">親</param>
	/// <param name="CardViewMode">ビューのモード</param>
	protected UICardControll	CreateCard(GameObject prefabCard,CardObjBase cardbase,UICardControll.ViewMode CardViewMode)
	{
		if( setPrefabCard != prefabCard )
		{
			UIDragCamera[]	uiDragCameras = prefabCard.GetComponentsInChildren<UIDragCamera>(true);
			// Only the first UIDragCamera found, inactive ones included, is wired. The prefab is
			// changed before instantiation so that its clones carry the reference.
			if( uiDragCameras != null && 0 < uiDragCameras.Length )
				uiDragCameras[0].draggableCamera = draggableCamera;
			setPrefabCard = prefabCard;
		}
		GameObject	go = FactoryPrefab.Create(prefabCard,cardbase.transform,prefabCard.name,true);
		NGUITools.SetLayer(go,uiGrid.gameObject.layer);
		UICardControll	cardInstance = go.AddComponent<UICardControll>();
		cardInstance.SetViewMode(CardViewMode);
		// Clicks and long presses on the card are sent to this object as the named methods.
		cardInstance.SetButtonMethod(this.gameObject,"OnCardClick","OnCardLongPress");
		return cardInstance;
	}
	//---
	[SerializeField]
	protected bool[]	currentfilterflags = new bool[]{};

	[SerializeField]
	protected Define.SortType	currentSortType = Define.SortType.NoSortType;
	[SerializeField]
	protected Define.SortType	lastsorttype = Define.SortType.NoSortType;

	[SerializeField]
	protected bool[]	lastfilterflags = new bool[]{};
	protected string	getFlagString(bool[] data)
	{
		// Each flag becomes "True" or "False" joined by colons, so {true,false} gives "True:False"
		// and an empty array gives an empty string.
		return string.Join(":",data.Select(c=>c.ToString()).ToArray());
	}

	//-----
	public int GridMaxPerLine
	{
		get 
		{
			// This returns 0 when no grid is assigned.
			if( uiGrid )
				return uiGrid.maxPerLine;
			return 0;
		}
	}

	/// <summary>
	/// テンプレートから必要なオブジェクト取得
	/// </summary>
	protected	void InitGridObject()
	{
		Transform	tr;

		tr = findObject<Transform>("DragRoot");
		if( tr != null )
			gridGobj = tr.gameObject;
		tr = findObject<Transform>("ViewRoot");
		if( tr != null )
			viewportGobj = tr.gameObject;
		// The rest is wired only when both roots are found. Otherwise the serialized references
		// stay as they are.
		if( viewportGobj && gridGobj )
		{
			uiGrid = gridGobj.GetComponentInChildren<UIGrid>();
			uiGridPanel = gridGobj.GetComponentInChildren<UIPanel>();
			draggableCamera = gridGobj.GetComponentInChildren<UIDraggableCamera>();

			UIDragCamera	uiDragCamera = viewportGobj.GetComponentInChildren<UIDragCamera>();
			// Drags on the view root move the grid's camera.
			uiDragCamera.draggableCamera = draggableCamera;

			// A new ScrollBarControll is added on every call.
			scrollBarCtrl = gameObject.AddComponent<ScrollBarControll>();
			scrollBarCtrl.scrollBar = viewportGobj.GetComponentInChildren<UIScrollBar>();
			scrollBarCtrl.SetCollider(false);

			// Assigning the callback replaces any earlier handler, so the scroll bar is
			// recalculated after each reposition.
			uiGrid.onReposition = new UIGrid.OnReposition(OnReposition);
			if( uiGridPanel )
				uiGridPanel.clipping = UIDrawCall.Clipping.SoftClip;
		}
	}

	/// <summary>
	/// アイテムを作成
	/// </summary>
	/// <param name="indexNo">テーブルのインデックス番号</param>
	protected T AddItemBase<T>(int indexNo) where T : ItemObjBase
	{
		// This returns null until the camera's bounds root has at least one child, so callers must
		// handle a null item.
		if(draggableCamera == null || draggableCamera.rootForBounds == null || draggableCamera.rootForBounds.childCount == 0 )
		{
			return null;
		}

		// The name is zero-padded to four digits: 7 becomes "0007", and 12345 stays "12345".
		GameObject	itemObj = new GameObject(string.Format("{0:0000}",indexNo));
		var		item = itemObj.AddComponent<T>();

		item.IndexNo = indexNo;
		item.widgetScale = ItemFrameSize;
		item.uiGridPanel = uiGridPanel;
		SetParent(itemObj,uiGrid.gameObject);
		NGUITools.SetLayer(itemObj,uiGrid.gameObject.layer);

		itemBases.Add(item);

		// The scroll-bar spacer is added only for index 0 and only when T is exactly CardObjBase.
		// Subclasses do not match.
		if( indexNo == 0 && typeof(T) == typeof(CardObjBase) )
		{
			//スクロールバー用のwidgetを追加
			GameObject	widget = FactoryPrefab.Initialize(new GameObject("widget"),uiGrid.gameObject);
			UIWidget	uiWidget = widget.AddComponent<UIWidget>();
			uiWidget.pivot = UIWidget.Pivot.TopLeft;
			uiWidget.SetDimensions(100,100);
		}

		// The item is left active.
		return item;			//最初はオフにしない
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void	RemoveItemBase(int count)
	{
		for(int i = 0; i < count; i++)
		{
			// Items come off the end of the list. They are deactivated and removed from itemBases,
			// but they stay in the hierarchy.
			int	idx = itemBases.Count-1;
			{
				itemBases[idx].gameObject.SetActive(false);
				itemBases.RemoveAt(idx);
			}
		}
	}

	/// <summary>
	/// すべて削除
	/// </summary>
	protected void	ClearItemAll()
	{
		if( uiGrid == null || uiGrid.transform.childCount == 0 )
			return;
		// Children are collected first and destroyed afterwards. itemBases is not changed here.
		List<GameObject>	olds = new List<GameObject>();
		for(int i = 0; i < uiGrid.transform.childCount; i++)
		{
			olds.Add(uiGrid.transform.GetChild(i).gameObject);
		}
		olds.ForEach((obj)=>{
			Destroy(obj);
		});
	}

	/// <summary>
	/// 親子付け
	/// </summary>
	protected	void	SetParent(GameObject gobj,GameObject parent)
	{
		if( parent && gobj )
		{
			// Setting transform.parent keeps the world pose, so the local values are saved and put
			// back. This keeps the object's previous local offsets under its new parent.
			Vector3	trans = gobj.transform.localPosition;
			Vector3	scale = gobj.transform.localScale;
			Quaternion	rotat = gobj.transform.localRotation;
			gobj.transform.parent = parent.transform;
			gobj.transform.localPosition = trans;
			gobj.transform.localScale = scale;
			gobj.transform.localRotation = rotat;
		}
	}

	/// <summary>
	/// すぐに整列させる
	/// </summary>
	protected	void	ReqGridReposition()
	{
		// The grid lays itself out on its next update and then calls OnReposition.
		uiGrid.repositionNow = true;
	}

	protected	void	Recalculation()
	{
		scrollBarCtrl.Recalculation(draggableCamera,ref uiGridPanel);
	}

	protected	void	SetCameraEnable(bool flag)
	{
		// Cameras with no AspectUtility or with a scaled one are counted and not toggled. All
		// others are set directly, and every UICamera is set. With three cameras of which one
		// lacks AspectUtility, enabling turns on two of them, count becomes 1, and res_flag hands
		// the third camera to updateControll.
		int		count = 0;
		res_flag = false;
		Debug.Log("SetCameraEnable({0})",flag);
		camraList.ForEach(delegate(Camera obj) {
			AspectUtility aspect = obj.GetComponent<AspectUtility>();
			if (aspect == null || aspect.isScaled)
				++count;
			else
				obj.enabled = flag;
			UICamera ui_camera = obj.GetComponent<UICamera>();
			if( ui_camera != null )
				ui_camera.enabled = flag;
		});
		if( flag == true && 0 < count )
			res_flag = true;
	}

	//=====================
	// callback
	//=====================
	/// <summary>
	/// 整列した際に再計算
	/// </summary>
	private void OnReposition()
	{
		scrollBarCtrl.Recalculation(draggableCamera,ref uiGridPanel);
	}

	private	void OnChangeScrollBar()
	{
		if( uiGrid && scrollBarCtrl )
		{
			if(draggableCamera == null || draggableCamera.rootForBounds == null || draggableCamera.rootForBounds.childCount == 0 )
			{
				return;
			}
			//CameraとPanelの座標をスクロールバーの値で制御
			Camera camera = draggableCamera.camera;
			// The camera is moved from the scroll bar value, and the panel clip centre then
			// follows it relative to the panel. An offset of (0,-300) with the panel at (0,-50)
			// gives a clip centre of (0,-250).
			Vector3	offsetPos = scrollBarCtrl.UpdateScrollCamPos(ref camera);

			//クリッピング位置を調整
			if( uiGridPanel )
			{
				Vector4		clipRegion = uiGridPanel.baseClipRegion;
				Vector3		diffvec = offsetPos - uiGridPanel.transform.localPosition;
				clipRegion.x = diffvec.x;
				clipRegion.y = diffvec.y;
				uiGridPanel.baseClipRegion = clipRegion;
			}
		}
	}

	//==============================
	// つかう
	//==============================
	protected override void awakeControll()
	{
		itemBases = new List<ItemObjBase>();

		camraList = new List<Camera>();
		// Inactive children are included, and all of these cameras stay off until updateControll
		// turns them on.
		camraList.AddRange( base.gameObject.GetComponentsInChildren<Camera>(true) );
		camraList.ForEach((Camera c)=>{
			c.enabled = false;
			Debug.Log(c.name);
		});
		res_flag = true;
	}

	protected override void startControll ()
	{

	}
	
	protected override void updateControll ()
	{
		if( res_flag )
		{
			int		count = 0;
			camraList.ForEach(delegate(Camera obj) {
				AspectUtility aspect = obj.GetComponent<AspectUtility>();
				if (aspect == null || aspect.isScaled)
					++count;
			});
			if( count == 0 )
			{
				camraList.ForEach((Camera c)=>{c.enabled = true;});
				res_flag = false;
			}
		}

		if( scrollBarCtrl )
			scrollBarCtrl.UpdateScrollBar(uiGridPanel,draggableCamera);
	}
	
	protected override void destroyControll ()
	{
	}

}
