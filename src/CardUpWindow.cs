/*
 * Shows a close-up of a character model together with an effect object. awakeControll finds the
 * "chara" and "effects" anchors and takes each anchor's layer from its ECC_Layer component, or
 * from the anchor's own layer when there is none. SetModelAndEffect first clears the old children,
 * then reparents the new objects under the anchors with reset transforms and layers. Back
 * reactivates the registered receiver, sends it backMethod with this window, and hides the window.
 */
using UnityEngine;

public class CardUpWindow : IMultiInfoPanel
{
	private UIButton btn_back;

	private GameObject charaModel;
	private GameObject effectModel;
	private Transform chara;
	private Transform effects;

	public GameObject CharaModel { get { return this.charaModel; } }
	public GameObject EffectModel { get { return effectModel; } }

	/// <summary>
	/// Both layers are read once in awakeControll; if an anchor is missing they keep the int
	/// default of 0.
	/// </summary>
	private int chara_layer;
	private int effects_layer;

	private GameObject receiverObject;
	private string backMethod;

	// Event
	private void OnBackButton()
	{
		// The window hides itself on back whether or not a receiver was set.
		if (receiverObject && !string.IsNullOrEmpty (backMethod)) {
			NGUITools.SetActive( receiverObject , true );
			receiverObject.SendMessage( backMethod , this );
		}
		SetView (false);
	}

	private void SetCharactorModel( GameObject gobj )
	{
		this.charaModel = gobj;
		// Passing null only clears the stored reference; nothing is reparented.
		if (this.charaModel) {
			UIControllBase.SetParent (charaModel, this.chara);
			this.charaModel.transform.localPosition = Vector3.zero;
			this.charaModel.transform.localRotation = Quaternion.identity;
			this.charaModel.transform.localScale = Vector3.one;
			// NGUITools.SetLayer applies the layer to the whole model hierarchy, not just its
			// root.
			NGUITools.SetLayer (this.charaModel, chara_layer);
		}
	}

	private void SetEffect( GameObject gobj )
	{
		effectModel = gobj;
		if (effectModel) {
			UIControllBase.SetParent (effectModel, effects);
			effectModel.transform.localPosition = Vector3.zero;
			effectModel.transform.localRotation = Quaternion.identity;
			effectModel.transform.localScale = Vector3.one;
			NGUITools.SetLayer (effectModel, effects_layer);
		}
	}

	public void RemoveCharaModel() {
		if (chara != null) {
			// GetComponentsInChildren includes the anchor itself, which is why the anchor is
			// skipped. The true argument makes inactive children get removed too.
			Transform[] ary = chara.GetComponentsInChildren<Transform> (true);
			foreach (var obj in ary) {
				if (chara != obj) {
					GameObject.Destroy (obj.gameObject);
				}
			}
		}
		if (effects != null) {
			Transform[] ary = effects.GetComponentsInChildren<Transform> (true);
			foreach (var obj in ary) {
				if (effects != obj) {
					GameObject.Destroy (obj.gameObject);
				}
			}
		}
	}

	protected override void awakeControll()
	{
		this.btn_back = getWidgetContainer<UIButton>("btn_back");
		if (this.btn_back != null) {
			LPDNGUI.AddEventTrigger(this.btn_back.gameObject,this,"OnBackButton","onClick");
		}

		chara = findTransform("chara");
		effects = findTransform("effects");
		if (null != this.chara) {
			// An ECC_Layer on the anchor overrides the anchor's own layer.
			ECC_Layer charaLayer = this.chara.GetComponent<ECC_Layer> ();
			if (null != charaLayer) {
				this.chara_layer = charaLayer.SettingLayer;
			} else {
				this.chara_layer = this.chara.gameObject.layer;
			}
		}
		if (null != this.effects) {
			ECC_Layer effectsLayer = this.effects.GetComponent<ECC_Layer> ();
			if (null != effectsLayer) {
				this.effects_layer = effectsLayer.SettingLayer;
			} else {
				this.effects_layer = this.effects.gameObject.layer;
			}
		}
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
	}

	protected override void destroyControll()
	{
	}

	public void SetBackReceiver(GameObject receiver, string method)
	{
		this.receiverObject = receiver;
		this.backMethod = method;
		// Registering a receiver also makes the window visible.
		NGUITools.SetActive(this.gameObject, true);
	}

	public void SetView(bool flag) { NGUITools.SetActive(this.gameObject, flag); }

	public void SetModelAndEffect(GameObject model,GameObject effect) {
		// The clearing has to run first. The child list is collected when RemoveCharaModel is
		// called, so models parented afterwards are not in it; running the clearing after
		// parenting would destroy the new model and effect.
		RemoveCharaModel ();
		SetCharactorModel (model);
		SetEffect (effect);
	}
}
