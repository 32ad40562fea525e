/*
 * Base class for card-detail panels. awakeControll looks up each button by widget name and wires
 * the ones it finds to virtual handlers, which subclasses override. It then hides the
 * strengthening, sale, support and ok buttons, which stay hidden until a subclass shows them. The
 * back button is forwarded through SendMessage to a target and method registered with
 * SetBackButtonMethod. The two error handlers only raise flags for subclasses to read.
 */
using UnityEngine;

public class CardDetailBase : IMultiInfoPanel
{
	protected CardUpWindow cardUpWindow;

	protected UIButton btn_back;
	protected UIButton btn_home;
	protected UIToggle favorites_btn;
	protected UIButton btn_strengthening;
	protected UIButton btn_sale;
	protected UIButton btn_support_unit;
	protected UIButton btn_ok;

	protected bool isSetLockInventoryError;
	protected bool isUpdateInventoryNewFlagError;

	/// <summary>
	/// Looked up through MstDefinesGetter.GetCommon on every access; nothing is cached in this
	/// class.
	/// </summary>
	protected MstDefines mstDefines {get{return MstDefinesGetter.GetCommon();}}

	private GameObject backbuttonTarget;
	private string backbuttonMethod;

	public void SetView(bool flag) { NGUITools.SetActive(this.gameObject,flag); }

	/// <summary>
	/// The pair is read only when back is clicked, so it can be set or replaced at any time before
	/// that.
	/// </summary>
	public void SetBackButtonMethod(GameObject target,string clickmethod) {
		this.backbuttonTarget = target;
		this.backbuttonMethod = clickmethod;
	}

	public void SetViewLockButton(bool flag) {
		// Uses favorites_btn as found in awakeControll, so it needs awake to have run and the
		// widget to exist.
		NGUITools.SetActive(favorites_btn.gameObject, flag);
	}

	public void SetCardUpWindow(CardUpWindow window) {
		cardUpWindow = window;
	}

	protected virtual void OnBackButton() {
		// Both a live target and a non-empty method name are needed; otherwise the click does
		// nothing. Unity's bool conversion also treats a destroyed target as missing.
		if (this.backbuttonTarget && !string.IsNullOrEmpty(this.backbuttonMethod)) {
			this.backbuttonTarget.SendMessage (this.backbuttonMethod);
		}
	}

	protected virtual void OnFavoritesButton() {}

	/// <summary>
	/// This class only ever sets the flag to true; resetting it is left to subclasses.
	/// </summary>
	protected virtual void OnSetLockInventoryError() {
		isSetLockInventoryError = true;
	}

	protected virtual void OnSetLockInventory(bool isError) {}

	protected virtual void OnUpdateInventoryNewFlagError() {
		isUpdateInventoryNewFlagError = true;
	}

	protected virtual void OnUpdateInventoryNewFlag() {}

	protected virtual void OnStrengtheningButton() {}

	protected virtual void OnSaleButton() {}

	protected virtual void OnOkButton() {}

	/// <summary>
	/// Any lookup may return null, so each button is wired and hidden only when it was found.
	/// </summary>
	protected override void awakeControll() {
		btn_back = this.getWidgetContainer<UIButton>("btn_back");
		btn_home = this.getWidgetContainer<UIButton>("btn_home");
		favorites_btn = this.getWidgetContainer<UIToggle>("favorites_btn");
		btn_strengthening = this.getWidgetContainer<UIButton>("btn_strengthening");
		btn_sale = this.getWidgetContainer<UIButton>("btn_sale");
		btn_support_unit = this.getWidgetContainer<UIButton>("btn_support_unit");
		btn_ok = this.getWidgetContainer<UIButton>("btn_ok");

		if (btn_back != null) {
			this.AddEventTrigger(btn_back.gameObject,this,"OnBackButton","onClick");
		}

		if (btn_home != null) {
			// The home click goes to a new APEvent_Lobby component's OnSelect_Home, not to a
			// handler on this panel.
			APEvent_Lobby      home = btn_home.gameObject.AddComponent<APEvent_Lobby>();
			AddEventTrigger(btn_home.gameObject,home,"OnSelect_Home","onClick");
		}

		if (favorites_btn != null) {
			// The toggle is hooked through onChange instead of a click trigger, so the handler
			// follows changes of the toggle's value.
			favorites_btn.onChange.Add(new EventDelegate(this,"OnFavoritesButton"));
		}

		if (btn_strengthening != null) {
			this.AddEventTrigger(btn_strengthening.gameObject,this,"OnStrengtheningButton","onClick");
			NGUITools.SetActive(btn_strengthening.gameObject,false);
		}

		if (btn_sale != null) {
			this.AddEventTrigger(btn_sale.gameObject,this,"OnSaleButton","onClick");
			NGUITools.SetActive(btn_sale.gameObject,false);
		}

		if (btn_support_unit != null) {
			// The support button gets no handler here; it is only hidden.
			NGUITools.SetActive(btn_support_unit.gameObject,false);
		}

		if (btn_ok != null) {
			this.AddEventTrigger(btn_ok.gameObject,this,"OnOkButton","onClick");
			NGUITools.SetActive(btn_ok.gameObject,false);
		}
	}

	protected override void startControll() {}

	protected override void updateControll() {}

	protected override void destroyControll() {}
}
