/*
 * Serves as a base component for list items. Unity's Awake, Start, Update and OnDestroy call
 * virtual hooks that derived items override. Awake adds a UIWidget sized 20 by 20 to the item.
 * Each frame, after updateItem, UpdateVisible compares the item's vertical position with the clip
 * region of the assigned grid panel and passes the result to SetVisible.
 */
using UnityEngine;

/// <summary>
/// アイテム一覧図鑑の メニュー用ボタンクラス
/// </summary>
public class ItemObjBase : MonoBehaviour 
{
    protected Transform _transform;
    protected UIWidget  _baseWidget;
    protected UIPanel _uiGridPanel;
    protected bool _baseVisible;

    public    int IndexNo;

    protected virtual void awakeItem() { }
    protected virtual void startItem() { }
    protected virtual void updateItem() { }
    protected virtual void destroyItem() { }
    protected virtual void SetVisible(bool visible) { }

    public Vector3 widgetScale
    {
        set
        {
            // Only x and y are used, as width and height of a rect placed at the origin.
            if (_baseWidget != null)
            {
                _baseWidget.SetRect(0.0f, 0.0f, value.x, value.y);
            }
        }
    }

    public bool baseVisible
    {
        get
        {
            return _baseVisible;
        }
        set
        {
            _baseVisible = value;
            if (_baseWidget)
            {
                _baseWidget.enabled = _baseVisible;
            }
        }
    }

    public UIPanel uiGridPanel
    {
        get
        {
            return _uiGridPanel;
        }
        set
        {
            _uiGridPanel = value;
        }
    }

    protected void SetChild(Transform child)
    {
        if (_transform && child)
        {
            // Setting Transform.parent keeps the world pose, so the local values are saved and
            // restored to keep the child's offset relative to its new parent.
            Vector3 position = child.localPosition;
            Vector3 scale = child.localScale;
            Quaternion rot = child.localRotation;
            child.parent = _transform.transform;
            child.localPosition = position;
            child.localScale = scale;
            child.localRotation = rot;
        }
    }

    protected void UpdateVisible()
    {
        if (_uiGridPanel && _transform)
        {
            Vector4 baseCliR = _uiGridPanel.baseClipRegion;
            Vector3 localPos = _transform.localPosition;
            // baseClipRegion holds centre x, y, then width and height in w. With clip centre y 0
            // and height 400, an item at y -350 gives 350 < 400 and counts as visible, while one
            // at y -450 does not, so items stay visible up to one full clip height from the
            // centre.
            bool visible = Mathf.Abs(baseCliR.y - localPos.y) < baseCliR.w;
            SetVisible(visible);
        }
    }

    void Awake()
    {
        _transform   = transform;
        // The widget is added before widgetScale is set, because that setter does nothing while
        // _baseWidget is null.
        _baseWidget  = gameObject.AddComponent<UIWidget>();
        _baseVisible = true;
        widgetScale  = new Vector3(20, 20, 1);
        // The hook runs last, so a derived item already has the transform and the widget.
        awakeItem();
    }

    void Start()
    {
        startItem();
    }

    void Update()
    {
        updateItem();
        UpdateVisible();
    }

    void OnDestroy()
    {
        destroyItem();
    }
}
