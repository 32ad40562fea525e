/*
 * Plays named telops. ActionTelopAnimator.Add stores a template object and its telegram under a
 * name in static dictionaries. Play clones the template under :TelopRoot and runs an
 * ActionTelopAnimatorCoroutine on the clone's data: it fills labels from the comma-separated
 * parameter, holds for the move time, drives the animator to OUT and then STOP, and destroys the
 * clone. ActionTelopDefault instead tweens the registered object itself in and back out. The
 * dictionaries are shared by every instance and emptied when any instance of the owning class is
 * destroyed, so names must be added again before the next Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class	ActionTelopAnimator : MonoBehaviour , IActionTelop
{
	private	GameObject	_telopRoot;

	///<summary>ターン開始表示などの時登録している</summary>
	static private Dictionary<string,VALVORIASendMessageTelegram>	telopParamter	= new Dictionary<string, VALVORIASendMessageTelegram>();
	///<summary>ターン開始表示の時登録している</summary>
	static private	Dictionary<string,GameObject>	telopObject	=  new Dictionary<string, GameObject>();
	static private	Dictionary<string, GameObject>	telopTmpObject	= new Dictionary<string, GameObject>();

	static private Dictionary<string, ActionTelopAnimatorCoroutine>	telopTmpCoroutine	= new Dictionary<string, ActionTelopAnimatorCoroutine>();

	/// <summary>テロップ表示内容 / テキスト内のフォーマット</summary>
	static readonly string telop_system_text_format="{0}/{1} ターン";
	
	/// <summary>テロップシステム名</summary>
	static readonly string telop_systemname="System";

	public static readonly string telop_style_name = "Telop_{0}";

	/// <summary>
	/// Finds the root by name on first use and caches it; while no such object exists the result is
	/// null and the search repeats on each access.
	/// </summary>
	private GameObject telopRoot { get { 
			if (_telopRoot==null) _telopRoot = GameObject.Find(":TelopRoot");
			return _telopRoot;
		} }

	void OnDestroy(){
		telopObject.Clear();
		telopParamter.Clear();
		telopTmpObject.Clear();
		telopTmpCoroutine.Clear();
	}

	public static void	Reset()
	{
	}

	public	static	void	Add(string name, GameObject target,VALVORIASendMessageTelegram args)
	{
		telopObject[name] = target;
		telopParamter[name] = args;
	}
	
	public GameObject getObject(string name){
		if (telopTmpObject.ContainsKey (name) == false)
			return null;
		return telopTmpObject[name];
	}

	/// <summary>
	/// Unlike getObject, this throws KeyNotFoundException for a name that has never been played.
	/// </summary>
	public ActionTelopAnimatorCoroutine getCoroutine(string name){
		return telopTmpCoroutine[name];
	}

	public	void	Play(string name)
	{

		// Throws KeyNotFoundException unless Add registered the name first.
		telopTmpObject[name] = FactoryPrefab.Create(telopObject[name], telopRoot);
		telopTmpCoroutine[name] = telopTmpObject[name].AddComponent<ActionTelopAnimatorCoroutine>().SetTelegram(name,telopParamter[name]);

		// This must be set before the coroutine starts, because CommonAnimation reads its times
		// before its first yield; e.g. the name Nextwave reads the style Telop_Nextwave.
		telopTmpCoroutine[name].setting = new AttackMenusetting_Getter(string.Format(telop_style_name, name));
				// The coroutine runs on this component, not on the clone, so it keeps running only
				// while this object is alive and active.
				StartCoroutine(telopTmpCoroutine[name].CommonAnimation());

	}

}

public class ActionTelopAnimatorCoroutine : MonoBehaviour{
	public string telop_name;
	public float timer;
	public string label;
	public  UILabel labelObject;
	public ECC_Animator_Controll.types currentstate;
	public AttackMenusetting_Getter setting = null;
	public string info;
	public VALVORIASendMessageTelegram args;
	public ActionTelopAnimatorCoroutine SetTelegram(string name, VALVORIASendMessageTelegram a){
		telop_name = name;
		args = a;
		return this;
	}
	public	IEnumerator	CommonAnimation()
		{
		// Adds an ECC_Animator_Controll when the clone has none, so the later state changes have a
		// target.
		var	animator	= GetComponent<ECC_Animator_Controll>();
		
		if( animator == null )
		{
			animator	= gameObject.AddComponent<ECC_Animator_Controll>();
		}

		// For Nextwave with a parameter longer than one character, fields 1 to 3 are child paths
		// for the max, current and previous step labels; e.g. "Nextwave,Max,Now,Prev" with max 5
		// and current 3 shows 5, 3 and 2.
		if (telop_name == "Nextwave" && args.Parameter.Length > 1) {
			string[] list = args.Parameter.Split (',');

			var labelMax = transform.Find(list[1].Trim());
			labelMax.gameObject.SetActive(true);
			labelMax.GetComponentInChildren<UILabel>().text = (StepLoaderController.instance.dataclass.max).ToString();

			var labelTwoCurrent = transform.Find(list[2].Trim());
			labelTwoCurrent.gameObject.SetActive(true);
			labelTwoCurrent.GetComponentInChildren<UILabel>().text = (StepLoaderController.instance.dataclass.current).ToString();

			var labelTwoPrevious = transform.Find(list[3].Trim());
			labelTwoPrevious.gameObject.SetActive(true);
			labelTwoPrevious.GetComponentInChildren<UILabel>().text = (StepLoaderController.instance.dataclass.current - 1).ToString();
		} else {
			// Other telops only switch on the child named by field 1 and keep its label in
			// labelObject; a parameter without a comma leaves labelObject unset.
			string[] list = args.Parameter.Split(',');

			if (list.Length>1) {
				var label = transform.Find(list[1].Trim());
				label.gameObject.SetActive(true);
				labelObject = label.GetComponentInChildren<UILabel>();
			}
		}

		currentstate = ECC_Animator_Controll.types.IN;
		timer = setting.tween_movetime;
		
		currentstate = ECC_Animator_Controll.types.VIEW;
		// Counts down on unscaled time, so a changed Time.timeScale doesn't stretch the hold; e.g.
		// tween_movetime 1.5 ends after about 1.5 real seconds.
		while(true){
			timer = timer - Time.unscaledDeltaTime;
			if(timer < 0.0f){
				break;
			}
			yield return true;
		}
		
		currentstate = ECC_Animator_Controll.types.OUT;
		if(animator != null){
			animator.setBool(currentstate);
		}
		
		// tween_start_waittime sets how long the OUT state plays before STOP.
		timer = setting.tween_start_waittime;
		while(true){
			timer = timer - Time.unscaledDeltaTime;
			if(timer < 0.0f){
				break;
			}
			yield return true;
		}
		
		currentstate = ECC_Animator_Controll.types.STOP;
		animator.setBool(currentstate);
		
		yield return true;
			
		Destroy(gameObject);
	}
	
}

/// <summary>
/// デフォルトの演出作成処理
/// </summary>
class	ActionTelopDefault : MonoBehaviour, IActionTelop
{
	///<summary>ターン開始表示の時登録している</summary>
	static private	Dictionary<string,GameObject>	telopObject	=  new Dictionary<string, GameObject>();

	/// <summary>テロップ表示内容 / テキスト内のフォーマット</summary>
	static readonly string telop_system_text_format="{0}/{1} ターン";
	
	/// <summary>テロップシステム名</summary>
	static readonly string telop_systemname="System";

	public static readonly string telop_style_name = "Telop_{0}";

	void OnDestroy(){
		telopObject.Clear();
	}

	public static void	Reset()
	{
	}

	/// <summary>
	/// Registers the object itself; Play animates it in place without cloning it.
	/// </summary>
	public	static	void	Add(string name, GameObject target)
	{
		telopObject[name] = target;
	}
	
	public GameObject getObject(string name){
		return telopObject[name];
	}

	public	void	Play(string name)
	{
		StartCoroutine(CommonAnimation(telopObject[name], new AttackMenusetting_Getter(string.Format(telop_style_name, name))));
	}

	private	IEnumerator	CommonAnimation(GameObject t, AttackMenusetting_Getter setting, string info = null)
	{
		if (t == null)
			yield break;
		
		// Deactivating first makes the object pass through OnDisable and OnEnable, which restarts
		// it even when it is already active.
		t.SetActive(false);
		t.SetActive(true);
		if (info != null)
		{
			var	label	= t.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = info;
			}
		}
		
		// A 0.01 second tween snaps the object to its from position, scale and alpha before the
		// move begins.
		float	initial_time	= 0.01f;
		UISprite	alphaTarget	= t.GetComponentInChildren<UISprite>();
		
		
		//--------------
		// フェードイン部分
		NGUIUtil_TweenController.Begin(new NGUIUtil_TweenController.Setting(){
			target		= t,
			alpha_target = alphaTarget == null ? null : alphaTarget.gameObject,
			time		= initial_time,
			pos			= setting.tween_from_position,
			scale		= setting.tween_from_scale,
			alpha		= setting.tween_from_alpha,
		}, string.Empty);
		yield return new WaitForSeconds(initial_time);
		
		NGUIUtil_TweenController.Begin(new NGUIUtil_TweenController.Setting(){
			target		= t,
			alpha_target = alphaTarget == null ? null : alphaTarget.gameObject,
			time		= setting.tween_movetime,
			pos			= Vector3.zero,
			easetypes	= new []{setting.tween_type},
		}, string.Empty);
		// Waits for the move and then holds for tween_start_waittime; e.g. with 0.3 and 1.0 the
		// object stays in place until 1.3 seconds after the move began.
		yield return new WaitForSeconds(setting.tween_movetime + setting.tween_start_waittime);
		
		//--------------
		// フェードアウト部分
		
		NGUIUtil_TweenController.Begin(new NGUIUtil_TweenController.Setting(){
			target		= t,
			alpha_target = alphaTarget == null ? null : alphaTarget.gameObject,
			time		= setting.tween_start_waittime,
			pos			= setting.tween_from_position,
			scale		= setting.tween_from_scale,
			alpha		= setting.tween_from_alpha,
		}, string.Empty);
		// The fade-out reuses tween_start_waittime as its duration before the object is hidden.
		yield return new WaitForSeconds(setting.tween_start_waittime);
		
		t.SetActive(false);
	}
}
