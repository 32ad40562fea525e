// NGUI plug-in stand-in: UIGrid and UITable (lay their children out for real), UIScrollView, UIDragScrollView,
// UIDragCamera, UIDraggableCamera, UIDragDropItem, SpringPosition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool sorted;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	[NonSerialized] public OnReposition onReposition;
	public bool repositionNow;

	protected virtual void Start()
	{
		bool smooth = animateSmoothly;
		animateSmoothly = false;
		Reposition();
		animateSmoothly = smooth;
	}

	protected virtual void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	protected virtual void Sort(List<Transform> list) { list.Sort((a, b) => string.Compare(a.name, b.name)); }

	// Places each child in a cell: rows of maxPerLine (Horizontal) or columns (Vertical).
	public virtual void Reposition()
	{
		var list = GetChildList();
		if (sorted) Sort(list);
		int x = 0, y = 0;
		foreach (var t in list)
		{
			float z = t.localPosition.z;
			var pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (animateSmoothly) SpringPosition.Begin(t.gameObject, pos, 15f);
			else t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	[NonSerialized] public OnReposition onReposition;
	public bool repositionNow;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Rows and columns as wide and tall as their largest child (widget bounds), plus padding on each side.
	public virtual void Reposition()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));
		int cols = columns > 0 ? columns : Math.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		var bounds = new Bounds[list.Count];
		var colWidth = new float[cols];
		var rowHeight = new float[Math.Max(1, rows)];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			colWidth[i % cols] = Math.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			int x = i % cols, y = i / cols;
			var b = bounds[i];
			var pos = list[i].localPosition;
			pos.x = xOffset - b.min.x + padding.x;
			pos.y = direction == Direction.Down ? -yOffset - b.max.y - padding.y : yOffset - b.min.y + padding.y;
			list[i].localPosition = pos;
			xOffset += colWidth[x] + padding.x * 2f;
			if (x == cols - 1) { xOffset = 0f; yOffset += rowHeight[y] + padding.y * 2f; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	[NonSerialized] Vector3 mStartPos;
	[NonSerialized] Vector2 mStartOffset;
	[NonSerialized] bool mInit;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mStartPos = transform.localPosition;
		if (panel != null) mStartOffset = panel.clipOffset;
	}

	void Awake() { Init(); }

	// Back to where the content started.
	public void ResetPosition()
	{
		// Content returns to the position and clip offset it had at Awake; NGUI's ResetPosition
		// computes them from the content's bounds and contentPivot, so content that has grown or
		// shrunk can land elsewhere.
		Init();
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipOffset = mStartOffset;
		UpdatePosition();
	}

	// Sets the scroll bars from the content's bounds against the clip area.
	public void UpdatePosition()
	{
		var p = panel;
		if (p == null) return;
		var b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		var clip = p.baseClipRegion;
		if (verticalScrollBar != null)
		{
			float extra = b.size.y - clip.w;
			var bar = verticalScrollBar as UIScrollBar;
			if (bar != null) bar.barSize = b.size.y > 0f ? Mathf.Clamp01(clip.w / b.size.y) : 1f;
			verticalScrollBar.value = extra > 0f ? Mathf.Clamp01((b.max.y - (clip.y + p.clipOffset.y + clip.w * 0.5f)) / extra) : 0f;
		}
		if (horizontalScrollBar != null)
		{
			float extra = b.size.x - clip.z;
			var bar = horizontalScrollBar as UIScrollBar;
			if (bar != null) bar.barSize = b.size.x > 0f ? Mathf.Clamp01(clip.z / b.size.x) : 1f;
			horizontalScrollBar.value = extra > 0f ? Mathf.Clamp01(((clip.x + p.clipOffset.x - clip.z * 0.5f) - b.min.x) / extra) : 0f;
		}
	}
}

/// <summary>
/// Empty in this stub: a press or drag on it scrolls nothing, where NGUI's UIDragScrollView passes
/// it on to scrollView.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIDraggableCamera : MonoBehaviour
{
	// Inspector values that a blank placeholder prefab lacks: the root it drags (its parent) and an orthographic UI camera.
	public Transform rootForBounds;

	void Awake()
	{
		if (rootForBounds == null) rootForBounds = transform.parent;
		if (camera != null) camera.orthographic = true;
	}

	public Camera camera { get { return GetComponent<Camera>(); } }
}

/// <summary>
/// Empty as well: drags are not passed on to draggableCamera as NGUI's UIDragCamera does.
/// </summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected int mTouchID = int.MinValue;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
	}

	void OnDragStart()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		mTouchID = UICamera.currentTouchID;
		OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove((Vector3)delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart()
	{
		if (mTrans == null) Start();
		if (mCollider != null) mCollider.enabled = false;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
	}

	protected virtual void OnDragDropMove(Vector3 delta) { mTrans.localPosition += delta; }

	/// <summary>
	/// surface is not read and the item never changes parent, so the grid or table puts it back in
	/// its place; NGUI's release moves it under a UIDragDropContainer found at surface.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTouchID = int.MinValue;
		if (mCollider != null) mCollider.enabled = true;
		if (mGrid != null) mGrid.repositionNow = true;
		if (mTable != null) mTable.repositionNow = true;
	}
}

// Moves an object's local position towards a target, easing out, then stops.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		// Time.deltaTime makes this spring stand still while the time scale is zero; NGUI's UIGrid
		// sets ignoreTimeScale on the springs it starts, so they move on real time.
		var pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
