// NGUI plug-in stand-in: UICamera and the interaction components (buttons, event triggers, toggles, inputs,
// popup lists, sliders, scroll bars, localize). A touch arrives as NGUI sends it: OnPress/OnClick messages
// on the touched object (UICamera.Notify); buttons then run their onClick delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static UICamera current;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;

	public bool allowMultiTouch = true;

	// Sends an NGUI event message to go as a touch on it would.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		var prevTouch = currentTouch;
		var prevID = currentTouchID;
		// NGUI's Notify sends the message under whatever touch is current; this one sets a fresh
		// touch on go with ID -1 for the call and puts the old one back afterwards, so handlers
		// see go as both current and pressed.
		currentTouch = new MouseOrTouch { current = go, pressed = go };
		currentTouchID = -1;
		try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
		finally { currentTouch = prevTouch; currentTouchID = prevID; }
	}
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = Color.grey;
	[SerializeField] Color mDefaultColor = Color.white;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	[SerializeField] string mNormalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public string normalSprite { get { return mNormalSprite; } set { mNormalSprite = value; UpdateSprite(); } }

	// Enabled while the component and its collider are; the sprite follows the state.
	public override bool isEnabled
	{
		// With no Collider this getter gives true; NGUI's UIButton gives false unless a Collider
		// or Collider2D on it is enabled.
		get
		{
			if (!enabled) return false;
			var col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value; else enabled = value;
			UpdateSprite();
		}
	}

	void UpdateSprite()
	{
		var go = tweenTarget != null ? tweenTarget : gameObject;
		var sprite = go.GetComponent<UISprite>();
		if (sprite == null) return;
		var name = isEnabled ? mNormalSprite : disabledSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { var col = GetComponent<Collider>(); return col != null && col.enabled; }
		set
		{
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			if (target != null) target.spriteName = value ? normalSprite : disabledSprite;
		}
	}
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
}

// The names of UIEventTrigger's lists, as callers pick one.
public class EventTrigger
{
	public enum Type { onHoverOver, onHoverOut, onPress, onRelease, onSelect, onDeselect, onClick, onDoubleClick }
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

	void Fire(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void OnHover(bool isOver) { Fire(isOver ? onHoverOver : onHoverOut); }
	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }
	void OnSelect(bool selected) { Fire(selected ? onSelect : onDeselect); }
	void OnClick() { Fire(onClick); }
	void OnDoubleClick() { Fire(onDoubleClick); }
}

// NGUI add-on: runs onLongPress when held past the threshold, onClick for a short tap.
public class UILongPressEvent : MonoBehaviour
{
	const float pressTime = 0.5f;
	public List<EventDelegate> onLongPress = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	float mPressStart = -1f;
	bool mFired;

	void OnPress(bool pressed)
	{
		mPressStart = pressed ? RealTime.time : -1f;
		if (pressed) mFired = false;
	}

	void Update()
	{
		if (mPressStart < 0f || mFired || RealTime.time - mPressStart < pressTime) return;
		mFired = true;
		mPressStart = -1f;
		EventDelegate.Execute(onLongPress);
	}

	void OnClick()
	{
		if (!mFired) EventDelegate.Execute(onClick);
		mFired = false;
	}
}

// NGUI add-on: a touch area that runs one action when tapped while shown.
public class UITouchResponse : MonoBehaviour
{
	[NonSerialized] Action mAction;

	public void SetTouchAction(Action action) { mAction = action; }

	public void SetView(bool view)
	{
		enabled = view;
		var col = GetComponent<Collider>();
		if (col != null) col.enabled = view;
	}

	void OnClick()
	{
		if (enabled && mAction != null) mAction();
	}
}

public class UIToggle : UIWidgetContainer
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[NonSerialized] bool mIsActive;
	[NonSerialized] bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; mIsActive = value; }
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = startsActive;
		// No onChange runs at start here; NGUI's Start goes through its Set and so runs onChange
		// once for the starting state.
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
		// As NGUI's start: one that starts on turns the others of its group off.
		if (mIsActive && group != 0) OthersOff();
	}

	void OthersOff()
	{
		foreach (var t in list.ToArray())
			if (t != this && t.group == group) { if (!t.mStarted) t.startsActive = false; t.Set(false); }
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (group != 0 && state) OthersOff();
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		var prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			// The prefab's input names its label; here that is the label on or under the input.
			if (label == null) label = GetComponentInChildren<UILabel>();
			// The label gets the value as it is; NGUI's input shows its default text instead when
			// the value is empty, and masks the value for a password field.
			if (label != null) label.text = value;
			var prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public void Submit()
	{
		var prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			var prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			var prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	[SerializeField] float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

public class UILocalize : MonoBehaviour
{
	public string key;

	public string value
	{
		set
		{
			var label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}

	void Start() { OnLocalize(); }

	// Sets the label from the dictionary; a key with no entry leaves the label as it is.
	public void OnLocalize()
	{
		// NGUI's UILocalize, unlike this one, writes the key itself into the label when the
		// dictionary lacks it, and with no key set takes the label's current text as the key.
		if (!string.IsNullOrEmpty(key) && Localization.dictionary.ContainsKey(key)) value = Localization.Get(key);
	}
}
