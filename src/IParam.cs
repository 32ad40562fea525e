/*
 * Holds a numeric parameter (current, temporary and maximum value) and draws it on NGUI sliders
 * and a name label each time a value or flag changes. The setters clamp into 0..MaxValue,
 * depending on MinCheck and MaxCheck, and then call View. View divides the view values by
 * viewMaxValue to fill the main and sub sliders, then refreshes the label. Sync first pulls state
 * from an origin parameter and then pushes it to a child, writing backing fields directly and
 * calling View once. Floating labels made through Labeling are kept per style name, so showing a
 * style again replaces its old label and OnDestroy removes them all.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤのパラメータ
/// </summary>
public abstract class IParam {

    /// <summary>
    /// Only the sync methods write these backing fields directly; other writes go through the
    /// clamping setters.
    /// </summary>
    private float _TmpValue;
    private float _Value;
    private float _MaxValue;
    /// <summary>
    /// When true the sliders show MaxValue minus the value, so the bar grows as the value falls.
    /// </summary>
    public bool CountDownType = false;
    public bool MinCheck = true;
    public bool MaxCheck = true;

    /// <summary>
    /// Keyed by style name, which allows at most one live label per style on this parameter.
    /// </summary>
    protected Dictionary<string, Labeling> labelingObjects = new Dictionary<string, Labeling>();


    public float TmpValue {
        get {
            return _TmpValue;
        }
        set {
            _TmpValue = value;
			// Clamps to 0 only when MinCheck is set: -5 becomes 0, but stays -5 with MinCheck
			// false.
			_TmpValue = !MinCheck || 0 <= _TmpValue ? _TmpValue : 0;
			// Clamps against the MaxValue at the time of writing; lowering MaxValue later does not
			// re-clamp a stored value.
			_TmpValue = !MaxCheck || _TmpValue <= MaxValue ? _TmpValue : MaxValue;
            View();
        }
    }

    public float Value {
        get {
            return _Value;
        }
        set {
            _Value = value;
			_Value = !MinCheck || 0 <= _Value ? _Value : 0;
			_Value = !MaxCheck || MaxValue >= _Value ? _Value : MaxValue;
            View();
        }
    }

    public float MaxValue {
        get {
            return _MaxValue;
        }
        set {
			// Only the lower bound applies here, and Value and TmpValue are left as they are even
			// if they now exceed the new maximum.
			_MaxValue = !MinCheck || 0 <= value ? value : 0;
            View();
        }
    }


    /// <summary>
    /// ビューに適用する最大値
    /// </summary>
    /// <returns>The max value.</returns>
    protected virtual float viewMaxValue()
    {
        return MaxValue;
    }

    /// <summary>
    /// ビューに適用する値
    /// </summary>
    /// <returns>The value.</returns>
    protected virtual float viewValue()
    {
        // For example, MaxValue 100 and Value 30 give 70 when CountDownType is set.
        return CountDownType ? MaxValue - Value : Value;
    }

    /// <summary>
    /// ビューに適用するTmp値
    /// </summary>
    /// <returns>The tmp value.</returns>
    protected virtual float viewTmpValue ()
    {
        return CountDownType ? MaxValue - TmpValue : TmpValue;
    }


    public GameObject ownerObject { get; set; }

    public GameObject labelObject { get; set; }

    public GameObject tmpviewObject { get; set; }

    public GameObject viewObject { get; set; }

    public Func<IParam> syncOriginObject { get; set; }

    public Func<IParam> syncChildrenObject { get; set; }

    /// <summary>
    /// 追従しているオリジナルのパラメータと同期を図る
    /// </summary>
    protected void syncFromOrigin ()
    {
        // The delegate must be set and must return a non-null parameter; it is then called again
        // to fetch the origin.
        if (null != syncOriginObject && null != syncOriginObject())
        {
            IParam origin = syncOriginObject ();
            if (null != origin.ownerObject)
            {
                ownerObject = origin.ownerObject;
            }
            CountDownType = origin.CountDownType;
            MaxCheck = origin.MaxCheck;
            MinCheck = origin.MinCheck;
            _MaxValue = origin.MaxValue;
            _Value = origin.Value;
            // TmpValue takes the origin's Value rather than its TmpValue, so both sliders match
            // right after a sync.
            _TmpValue = origin.Value;
            View ();
        }
    }

    /// <summary>
    /// 追従している対象パラメータと同期を図る
    /// </summary>
    protected void syncToChildren ()
    {
        if (null != syncChildrenObject && null != syncChildrenObject())
        {
            IParam children = syncChildrenObject ();
            if (null != ownerObject)
            {
                children.ownerObject = ownerObject;
            }
            children.CountDownType = CountDownType;
            children.MaxCheck = MaxCheck;
            children.MinCheck = MinCheck;
            children._MaxValue = MaxValue;
            children._Value = Value;
            children._TmpValue = Value;
            children.View ();
        }
    }

    /// <summary>
    /// パラメータを同期
    /// </summary>
    public virtual void Sync ()
    {
        // The origin is pulled first, so the values pushed to the child already include it.
        syncFromOrigin ();
        syncToChildren ();
    }

    private UISlider _mainslider;
    protected UISlider mainslider
    {
        get {
            // The slider is looked up once and cached, so replacing viewObject afterwards keeps
            // using the first slider found.
            if (null != viewObject && null == _mainslider)
            {
                _mainslider = ObjectCharacterTemp.GetTemp <UISlider> (viewObject);
            }
            return _mainslider;
        }
    }
    private UISlider _subslider;
    protected UISlider subslider
    {
        get {
            if (null != tmpviewObject && null == _subslider) {
                _subslider = ObjectCharacterTemp.GetTemp <UISlider> (tmpviewObject);
            }
            return _subslider;
        }
    }
    private UILabel _viewlabel;
    protected UILabel viewlabel
    {
        get {
            if (null != labelObject && null == _viewlabel) {
                _viewlabel = ObjectCharacterTemp.GetTemp <UILabel> (labelObject);
            }
            return _viewlabel;
        }
    }

    /// <summary>
    /// パラメータを画面に反映する
    /// </summary>
    public virtual void View()
    {
		if (null != mainslider)
		{
			// A non-positive view maximum leaves the slider at 0 and avoids a division by zero;
			// view max 200 and view value 50 give 0.25.
			mainslider.value = 0 < viewMaxValue () ? viewValue () / viewMaxValue () : 0;
		}
		if (null != subslider)
		{
			subslider.value = 0 < viewMaxValue () ? viewTmpValue () / viewMaxValue () : 0;
		}
        ViewLabel();
    }

    /// <summary>
    /// 最初の描画
    /// </summary>
    public virtual void ViewFirst() {}

    /// <summary>
    /// 非表示
    /// </summary>
    public virtual void Hidden (){}

    /// <summary>
    /// ラベルに反映
    /// </summary>
    public virtual void ViewLabel()
    {
        if (null != viewlabel)
        {
            // Shows a single space when no owner is set.
            viewlabel.text = null != ownerObject ? ownerObject.name : " ";
        }
    }


    /// <summary>
    /// 複製
    /// </summary>
    /// <returns>The clone.</returns>
    public IParam Clone()
    {
        // This is a shallow copy: the clone shares the labelingObjects dictionary, the cached UI
        // components and the sync delegates with the original.
        return (IParam)MemberwiseClone();
    }

    /// <summary>
    /// 現在のパーセント取得
    /// </summary>
    /// <returns>The percent.</returns>
    public int Percent()
    {
        // The result is truncated toward zero: Value 2 with MaxValue 3 gives 66.
        return (int)((MaxValue > 0 ? Value / MaxValue : 0f) * 100f);
    }

    public virtual void OnDestroy ()
    {
        //イメージの破壊
        labelingObjects.All(c =>
        {
           UnityEngine.Object.Destroy(c.Value.gameObject);
           return true;
        });
        labelingObjects = new Dictionary<string, Labeling> ();
    }

	public virtual void ViewLabeling(string sendvalue, string stylename, GameObject owner)
	{
		// Destroys any label of the same style first, so repeated calls replace it instead of
		// stacking.
		HiddenLabel (stylename);
		labelingObjects[stylename] = Labeling.View ( owner, sendvalue, stylename );
	}

    public virtual void ViewLabeling (string sendvalue, string stylename)
    {
        ViewLabeling (sendvalue, stylename, ownerObject);
    }

    public virtual void HiddenLabel(string stylename)
    {
        if (labelingObjects.ContainsKey(stylename) && isViewing(stylename))
        {
            UnityEngine.Object.Destroy(labelingObjects[stylename].gameObject);
            // Removing the entry makes isViewing return false for this style afterwards.
            labelingObjects.Remove(stylename);
        }
    }

	public virtual bool isViewing(string stylename)
	{
		return labelingObjects.ContainsKey(stylename);
	}

    /// <summary>
    /// 最大値を超えないように設定するかを設定します
    /// </summary>
    /// <param name="check">If set to <c>true</c> check.</param>
    public T setMaxCheck<T>(bool check) where T : class
    {
        // Changing a flag only redraws and does not re-clamp stored values. The cast returns null
        // when T is not compatible with this instance.
        MaxCheck = check;
        View ();
        return (this as T);
    }

    public T setMinCheck<T>(bool check) where T : class
    {
        MinCheck = check;
        View();
        return (this as T);
    }

    public T setCountDownType<T> (bool check) where T : class
    {
        CountDownType = check;
        View ();
        return (this as T);
    }
}
