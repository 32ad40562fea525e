using UnityEngine;
using System.Collections;

/// <summary>
/// The large card of a detail screen: the monster's model (loaded from its asset bundle) under the
/// "chara" anchor, an effect under "effects", the new mark, and a tap passed to a target.
/// </summary>
public class UICardControllBig : UIControllBase
{
	private MonsterJoin _monsterJoin;
	private GameObject charaModel;
	private GameObject effectModel;
	private Transform chara;
	private Transform effects;
	private UISprite new_mark;
	private bool _new;
	private bool loading;

	private GameObject buttonTarget;
	private string clickMethod;
	private string longpressMethod;

	public GameObject CharaModel { get { return charaModel; } }
	public GameObject EffectModel { get { return effectModel; } }

	/// <summary>
	/// Setting a monster drops the shown model and loads the monster's own (once the card shows).
	/// </summary>
	public MonsterJoin monsterJoin
	{
		get { return _monsterJoin; }
		set {
			_monsterJoin = value;
			RemoveCharaModel();
			StopAllCoroutines();
			loading = false;
			if (gameObject.activeInHierarchy) {
				startLoad();
			}
		}
	}

	public bool New
	{
		get { return _new; }
		set {
			_new = value;
			if (new_mark != null) NGUITools.SetActive(new_mark.gameObject, value);
		}
	}

	public void SetButtonMethod(GameObject target, string clickmethod, string longpressmethod)
	{
		buttonTarget = target;
		clickMethod = clickmethod;
		longpressMethod = longpressmethod;
	}

	void startLoad()
	{
		if (_monsterJoin != null && _monsterJoin.mst != null && charaModel == null && !loading) {
			loading = true;
			StartCoroutine(loadModel(_monsterJoin.mst));
		}
	}

	/// <summary>
	/// A monster set while the card was hidden gets its model when the card is shown.
	/// </summary>
	void OnEnable()
	{
		startLoad();
	}

	void OnDisable()
	{
		StopAllCoroutines();
		loading = false;
	}

	IEnumerator loadModel(MstMonster mst)
	{
		var loader = new FactoryAssetFromAssetBundle<GameObject>();
		yield return StartCoroutine(loader.loadAsync(mst.bundle, mst.image, true, true));
		loading = false;
		if (_monsterJoin == null || _monsterJoin.mst != mst || loader.LoadAsyncResult == null) {
			yield break;
		}
		SetModelAndEffect(loader.LoadAsyncResult, null);
		mst.SetDetailPause(charaModel);
	}

	static void place(GameObject gobj, Transform anchor)
	{
		if (gobj == null || anchor == null) return;
		SetParent(gobj, anchor);
		gobj.transform.localPosition = Vector3.zero;
		gobj.transform.localRotation = Quaternion.identity;
		gobj.transform.localScale = Vector3.one;
		NGUITools.SetLayer(gobj, anchor.gameObject.layer);
	}

	/// <summary>
	/// Takes over a model and an effect (as handed back by the enlarged window).
	/// </summary>
	public void SetModelAndEffect(GameObject model, GameObject effect)
	{
		if (charaModel != null && charaModel != model) Destroy(charaModel);
		if (effectModel != null && effectModel != effect) Destroy(effectModel);
		charaModel = model;
		effectModel = effect;
		place(charaModel, chara);
		place(effectModel, effects);
	}

	public void RemoveCharaModel()
	{
		if (charaModel != null) Destroy(charaModel);
		if (effectModel != null) Destroy(effectModel);
		charaModel = null;
		effectModel = null;
	}

	void OnCardClick()
	{
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod)) buttonTarget.SendMessage(clickMethod, this);
	}

	void OnCardLongPress()
	{
		if (buttonTarget && !string.IsNullOrEmpty(longpressMethod)) buttonTarget.SendMessage(longpressMethod, this);
	}

	protected override void awakeControll()
	{
		chara = findTransform("chara");
		effects = findTransform("effects");
		new_mark = getWidget<UISprite>("new");
		AddEventTrigger(gameObject, this, "OnCardClick", "onClick");
		AddEventTrigger(gameObject, this, "OnCardLongPress", "onLongPress");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
