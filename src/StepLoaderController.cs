/*
 * Loads enemies wave by wave under a temporary root object and decides when the current step is
 * cleared. Awake registers the static instance and, without a VALVORIA parameter, uses its own
 * object as the enemy box with a ".steploader" root; Attach_WaveRoot instead takes the box, root
 * name and wave count from a telegram. Next or Prev change the wave index, and then LoadCoroutine
 * replaces the root and creates a loader under it. Enemy deaths reach ToDeath, which records loop
 * parents, marks clear conditions, schedules respawns and resets the loader once the step is
 * clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

public class StepLoaderController : MonoBehaviour {
	[System.Serializable]
	public class Element
	{
		public string	decorat;
		public string	step_id;

		public bool		step_in_loop;			
		public int		step_in_loop_interval;	
		public string	step_in_loop_parent;	
		public string	step_in_loop_man;	

		public string	step_the_trigger_id;	
		public int		step_load_max;			
		public string	step_clear_condition;	

		public Element( UriElement val ){
			this.decorat				= val.decorat;
			this.step_id				= val.step_id;
			this.step_in_loop			= val.step_in_loop			;
			this.step_in_loop_interval	= val.step_in_loop_interval	;
			this.step_in_loop_parent	= val.step_in_loop_parent	;
			this.step_in_loop_man		= val.step_in_loop_man		;
			this.step_the_trigger_id	= val.step_the_trigger_id	;
			this.step_load_max			= val.step_load_max			;
			this.step_clear_condition	= val.step_clear_condition	;
		}
	}

	[System.Serializable]
	public class CustomLimiterSetting
	{
		public InitMode				 methodMode;
		public LimiterMode			 limiterMode;
		
		public System.Func
		<
			LoadPrefabs,
			UriElement,
			bool
		>							 method;

		public GameObject			 broadcastTarget;
	}

	public enum InitMode
	{
		none,
		useVALVORIAParameter,
		autoIndex,
	}

	public enum LimiterMode
	{
		none,
		checkLimiter,
		checkStep,
		PlayGuide,
		NotResource,
	}

	public static StepLoaderController instance;
	public static readonly string STEPLOADER_NAME = ".steploader";

	[SerializeField] private bool isVALVORIAStepLoader;
	[SerializeField] private bool isOnBootStart;
	[SerializeField] private GameObject loader;
	[SerializeField] private LoadPrefabs root_loader;
	
	[SerializeField]
	public StepLoaderData dataclass;
	[SerializeField] private UriElement element = new UriElement();
	[SerializeField] private GameObject Enemybox;
	[SerializeField] private GameObject tmpRoot;
	[SerializeField] private VALVORIASendMessageTelegram VALVORIAParameter;
	[SerializeField] private InitMode current_init_mode;

	public StepLoaderElementHolder stepLoaderElementHolder;

	/// <summary>
	/// Maps each trigger id to whether that trigger has been reached; built lazily by
	/// GetStepClearConditions and cleared by SetUriElement.
	/// </summary>
	private Dictionary<string,bool> stepClearConditionStatus = new Dictionary<string, bool>();
	/// <summary>
	/// Loop-man names of enemies that died during the current element; followers naming one of them
	/// as loop parent stop respawning.
	/// </summary>
	public List<string> deathloopman = new List<string>();

	/// <summary>
	/// Builds "source@content" from the element, e.g. "enemy@5", and returns true only when it
	/// differs from the name of the loader's parent.
	/// </summary>
	private System.Func<LoadPrefabs,UriElement,bool> check_samename_loader_and_stepname = (l,e)=>
	{
		string name = e.include_source_name + "@" + e.include_content_id;
		Debug.Log("   ...CustomLimiter: {0} x {1}",name,l.transform.parent.name);
		return !name.Equals(l.transform.parent.name);
	};

	private int StartWaveNum
	{get{
		// A quest resumed at wave 3 gives 2, so a following Next lands on wave 3 again; without a
		// resume telegram it gives 0.
		return LocationEntityBase<Quest>.getInstance().resumetelegram == null ? 0 : LocationEntityBase<Quest>.getInstance().resumetelegram.wave.current - 1;
	}}

	private string params_anchorname
	{get{
		// The VALVORIA parameter is read as "anchorname,maxcount"; a parameter without a comma makes
		// the max count lookup throw.
		return VALVORIAParameter.Parameter.Split(',')[0];	//"_____LOAD_ROOT";
	}}

	private string params_max_count
	{get{
		// For a parameter such as "ROOT,5" this yields "5", which Attach_WaveRoot parses as the
		// wave count.
		return VALVORIAParameter.Parameter.Split(',')[1];	//"0";
	}}

	public StepLoaderData.WaveType getWaveType(int index)
	{
		//Loader.xmlから仕様無効化ウエーブタイプ否か
		System.Xml.XmlElement rootobj = UriPrefabs.getConfigure(transform,index);
		// A missing configuration reads as Nothing, an empty attribute reads as value 0 (Normal),
		// and an unknown name makes Enum.Parse throw.
		if(rootobj == null) return StepLoaderData.WaveType.Nothing;
		string wavetype = MyXmls.XmlAttributeValue(rootobj,LoaderSetting.XmlKeys.wavetype.ToString(),0);
		return (StepLoaderData.WaveType)(string.IsNullOrEmpty(wavetype) ? 0 : System.Enum.Parse(typeof(StepLoaderData.WaveType),wavetype));
	}

	public bool IsBossWave( )
	{
		return getWaveType(dataclass.current).ToString() == StepLoaderData.WaveType.Boss.ToString();
	}

	public void SetUriElement(UriElement val)
	{
		// The clear status and dead loop-men belong to the previous element, so they are dropped
		// before the new one is stored.
		stepClearConditionStatus.Clear();
		deathloopman.Clear();
		element = val;
	}

	public static UriElement GetUriElementHolder(GameObject gameObject)
	{
		// Returns null for a null or destroyed object and expects any other object to carry a
		// UriElementHolder.
		return !gameObject ? null : gameObject.GetComponent<UriElementHolder>().element;
	}

	public static void ToDeath (GameObject gameObject) {
		UriElement e = GetUriElementHolder(gameObject);
		// Handles the dead enemy's element in order: record its loop-man name once, mark its
		// trigger in the clear conditions, schedule a respawn if it loops, then reset the loader
		// if the step is now clear.
		if (e != null) {
			if (!string.IsNullOrEmpty(e.step_in_loop_man)) {
				if (!instance.deathloopman.Contains(e.step_in_loop_man))
					instance.deathloopman.Add(e.step_in_loop_man);
				Debug.Log("<color=#ffffff>enemy death shaman : {0} is {1}</color>",e.inventoryId,e.step_in_loop_man);
			}

			if(!string.IsNullOrEmpty(e.step_the_trigger_id))
			{
				CallStepClear(e);
				Debug.Log("<color=#ffffff>enemy death keyman : {0} is {1}</color>",e.inventoryId,e.step_the_trigger_id);
			}

			// A looping enemy respawns when it has no loop parent or when its parent's loop-man
			// has not died; with parent "A", once an enemy whose loop-man is "A" dies, its
			// followers stop coming back.
			if(
					(e.step_in_loop && string.IsNullOrEmpty(e.step_in_loop_parent)) || 
					(e.step_in_loop && !string.IsNullOrEmpty(e.step_in_loop_parent) && !instance.deathloopman.Contains(e.step_in_loop_parent))
			){
				Debug.Log("<color=#ffffff>enemy death to reboot time: {0} / c.element.step_id: {1}/ GetStepId: {2} / c.element.decorat: {3}</color>",(float)e.step_in_loop_interval,e.step_id,GetStepId,e.decorat);
				// After the interval, the respawn happens only if the object still exists and the
				// same step id is still current, so an enemy never reloads into a different step.
				LocationEntityBase<Quest>.getInstance().StartCoroutine(
					invokeCustomLoadPrefab(
						e.step_in_loop_interval,
						()=>{
							if(!gameObject) return;
							if(e == null) return;
							if(e.step_id == GetStepId)
							{
								Debug.Log("<color=#ffffff>enemy death to reboot : {0} @ {1}</color>",e.inventoryId,e.decorat);
								LoadPrefabs.CustomLoadPrefab(gameObject.transform.parent,e);
							}
						}
					)
				);
			}
			
			Debug.Log("IsStepClear ? {0}",instance != null && instance.IsClear(e));
			if (instance != null && instance.IsClear(e)) {
				ResetStepLoader();
			}
		}
	}

	public static bool isGimmickBroken(GameObject gameObject)
	{
		UriElementHolder holder = gameObject.GetComponent<UriElementHolder>();
		return holder.element.challengequest;
	}

	/// <summary>
	/// Waits until the characters may act, waits the given seconds, then waits for that flag again,
	/// so the action runs only while that flag holds.
	/// </summary>
	public static IEnumerator invokeCustomLoadPrefab(float time,System.Action act)
	{
		// Each yield return true waits one frame before the flag is checked again.
		while(
			!APEvent_QuestMainMenu.Is_Character_Acting
		)
		{
			yield return true;
		}

		yield return new WaitForSeconds(time);

		while(
			!APEvent_QuestMainMenu.Is_Character_Acting
		)
		{
			yield return true;
		}

		act ();yield break;
	}

	public static void CallStepClear (UriElement e) {
		// Only triggers already listed in the step's clear conditions are marked; an unknown
		// trigger id changes nothing.
		if(
			instance != null && 
			instance.isUseStepClearCondition() && 
			instance.GetStepClearConditions().ContainsKey(e.step_the_trigger_id)
		){
			instance.GetStepClearConditions()[e.step_the_trigger_id] = true;
		}
	}

	/// <summary>
	/// Returns 1 when a step runs and all its conditions are met, 2 when a step runs without
	/// conditions, 3 when no step runs and no non-gimmick enemies remain, and 0 otherwise.
	/// </summary>
	public static int IsCheckClear () {
		if (instance != null) {
			UriElement ele = instance.element;
			if(!string.IsNullOrEmpty(ele.step_id))
			{
				if(
					instance.isUseStepClearCondition() && instance.GetStepClearConditions().All (c => c.Value)
				)
				{
					return 1;
				}
				else if(
					!instance.isUseStepClearCondition()
				)
				{
					return 2;
				}
			}
			else
			{
				Debug.Log("ObjectEnemy.GetAllCharactersExceptGimmick() : {0} , {1}",ObjectEnemy.GetAllCharactersExceptGimmick(),ObjectEnemy.GetAllCharactersExceptGimmick() == null ? "empty" : ObjectEnemy.GetAllCharactersExceptGimmick().Length.ToString());
				if(
					ObjectEnemy.GetAllCharactersExceptGimmick() == null || 
					ObjectEnemy.GetAllCharactersExceptGimmick().Length == 0
				){
					return 3;
				}
			}
		}

		return 0;
	}

	private static bool IsTriggerKeyMan(UriElement e)
	{
		// Returns false only for an element with a trigger, while conditions are in use, whose
		// step id differs from the current one, so an enemy from another step cannot complete this
		// one.
		if(e == null) return true;
		if(string.IsNullOrEmpty(e.step_id)) return true;
		if(string.IsNullOrEmpty(e.step_the_trigger_id)) return true;
		if(instance == null) return true;
		if(!instance.isUseStepClearCondition()) return true;
		return instance.GetUriElement().step_id == e.step_id;
	}

	public static bool IsStepClear (UriElement e) {
		if(instance != null && IsCheckClear() > 0 && IsTriggerKeyMan(e)) { return true; }
		return false;
	}

	public bool IsClear (UriElement e) {

		// When loaders exist under this object, the step is clear only after each one reports
		// processed; without loaders only the step check applies.
		LoadPrefabs[] list = GetComponentsInChildren<LoadPrefabs>();
		System.Func<bool> IsEnemyInitialFinished =()=>
		{
			if(list == null || list.Length == 0) {return true;}

			return list.All(c=>c.processed);
		};

		Debug.Log("<color=#ffffff>isEnemyInitialFinished? {0}</color>",IsEnemyInitialFinished());
		Debug.Log("<color=#ffffff>IsStepClear(e) : {0}</color>",IsStepClear(e));

		if(list != null && list.Length > 0) { return IsEnemyInitialFinished() && IsStepClear(e); }

		return IsStepClear(e);
	}

	private bool isUseStepClearCondition()
	{
		return !string.IsNullOrEmpty(instance.GetUriElement().step_clear_condition);
	}

	public Dictionary<string,bool> GetStepClearConditions()
	{
		// Built once from a comma list, so "a, b" becomes {a: false, b: false}; a repeated name
		// such as "a,a" makes ToDictionary throw.
		if(stepClearConditionStatus.Count == 0 && isUseStepClearCondition())
		{
			stepClearConditionStatus = instance.GetUriElement().step_clear_condition.Split(',').ToDictionary(
				c=>c.Trim(),
				c=>false
			);
		}

		return stepClearConditionStatus;
	}

	[ContextMenu("check stepClearConditionStatus")]
	private void debugview_stepClearConditionStatus()
	{
		Debug.Log("check stepClearConditionStatus...\n"+string.Join("\n",stepClearConditionStatus.Select(c=>c.Key+":"+c.Value).ToArray()));
	}

	public static string GetStepId
	{get{
		if (instance != null) {
			UriElement ele = instance.element;
			return ele.step_id;
		}
		return null;
	}}

	public static bool IsStepPlaying
	{get{
		if (instance != null) {
			UriElement ele = instance.element;
			return !string.IsNullOrEmpty(ele.step_id);
		}
		return false;
	}}

	public UriElement GetUriElement()
	{
		return element;
	}

	public void setEnemyLimiter(LimiterMode mode,System.Func<LoadPrefabs,UriElement,bool> method,GameObject target = null)
	{
		if(!target){target = gameObject;}

		CustomLimiterSetting setting = new CustomLimiterSetting(){
			methodMode = current_init_mode,
			limiterMode = mode,
			method = method,
			broadcastTarget = target,
		};

		this.stepLoaderElementHolder = gameObject.GetComponent<StepLoaderElementHolder>();
		if(!this.stepLoaderElementHolder){
			this.stepLoaderElementHolder = gameObject.AddComponent<StepLoaderElementHolder>();
		}
		this.stepLoaderElementHolder.customLimiterSetting = setting;

		// Only loaders found under target at this moment receive the setting, and
		// GetComponentsInChildren skips inactive ones by default.
		LoadPrefabs[] loaders = target.GetComponentsInChildren<LoadPrefabs>();
		foreach(LoadPrefabs loader in loaders)
		{
			loader.setCustomLimier(setting);
		}
	}

	public void setInitialLimiter()
	{
		// Only elements whose decorat is "VALVORIAStepLoader" count as VALVORIA entries.
		System.Func<UriElement,bool> isVALVORIA = elem=>
		{
			if(elem.decorat == "VALVORIAStepLoader"){return true;}
			return false;
		};

		// The filter reads the isVALVORIAStepLoader field each time it runs, so ResetStepLoader
		// clearing that field lets the next VALVORIA entry load again.
		System.Func<
			LoadPrefabs,
			UriElement,
			bool
		>
		method = (l,e)=>
		{
			// The first VALVORIA entry is loaded and sets the flag; each later one clears its progress
			// list and returns true, so it is skipped.
			if(!isVALVORIAStepLoader && isVALVORIA(e))
			{
				Debug.Log("<color=#ffffff>hit VALVORIAStepLoader : {0}</color>",e.step_id);
				isVALVORIAStepLoader = true;
				return false;
			}else

			if(
				isVALVORIAStepLoader && 
				isVALVORIA(e)
			)//true = 読まないもの
			{
				l.location_component.ProgressList.Clear();
				return true;
			}

			return false;
		};

		// The blank element drops the condition and loop-man state left by the previous element.
		instance.SetUriElement(new UriElement());
		setEnemyLimiter(
			LimiterMode.NotResource,
			method
		);
	}

	public static void ResetStepLoader()
	{
		if (instance != null) 
		{
			// Reached from LoadCoroutine in auto-index mode and from ToDeath when a step clears.
			instance.isVALVORIAStepLoader = false;
			Debug.Log("<color=#ffffff>clear isVALVORIAStepLoader</color>");
			instance.setInitialLimiter();
		}
	}

	//初期化
	public StepLoaderData setStepLoaderData(string keyname = "Enemys")
	{
		// Wave configs are fetched from index 1 upward until one is missing; with configs 1 to 3,
		// max becomes 3, elements holds three sets and object_count(1) reads the first.
		int counter = 0;

		dataclass = new StepLoaderData();
		UriElements elements;
		while((elements = UriPrefabs.getUriElements(this.transform , ++counter)) != null)
		{
			dataclass.max = counter;
			dataclass.elements.Add(elements);
			dataclass.object_count_total += elements.values.Where(c=>c.Tag == keyname).Count();
		}
		// Set after the loop so the clamp in current uses the final max.
		dataclass.current = StartWaveNum;
		
		return dataclass;
	}

	private bool isVALVORIAParameter{get{
		return VALVORIAParameter != null && !string.IsNullOrEmpty(VALVORIAParameter.Parameter);
	}}

	void Awake () {
		instance = this;

		// With an VALVORIA parameter, the roots are set up later by Attach_WaveRoot.
		if(isVALVORIAParameter){return;}

		Enemybox = gameObject;
		tmpRoot = new GameObject(STEPLOADER_NAME);
		tmpRoot.transform.parent = this.transform;
	}

	void Start () {
		if (dataclass == null) {
			setStepLoaderData();
		}
		if (isOnBootStart) {
			Next();
		}
	}

	/// <summary>
	/// The enemy box's prefab value: the first wave loads as the box starts.
	/// </summary>
	void Attach_BootStart(VALVORIASendMessageTelegram args)
	{
		isOnBootStart = true;
	}

	void Attach_WaveRoot(VALVORIASendMessageTelegram args)
	{
		Debug.Log("<color=#ff0000>steploader.Attach_WaveRoot</color>");
		VALVORIAParameter = args;
		Enemybox = args.gameObject;
		tmpRoot = new GameObject(params_anchorname);
		tmpRoot.transform.parent = Enemybox.transform;
		// This data holds only max, parsed from the parameter's second part; its element lists
		// stay empty and current starts at 0.
		dataclass = new StepLoaderData{ max = int.Parse(params_max_count) };
	}

	public void Prev () {
		if (0 <= dataclass.current - 1) {
			dataclass.current -= 1;
			Reload ();
		} else {
			Debug.LogError("min step! {0}/{1}",dataclass.current,dataclass.max);
		}
	}

	public void Next () {
		// At the last wave the index stays put and an error is logged, yet the wave is still
		// reloaded; with max 3 and current 3, wave 3 loads again.
		if (dataclass.max >= dataclass.current + 1) {
			dataclass.current += 1;
		} else {
			Debug.LogError("max step! {0}/{1}",dataclass.current,dataclass.max);
		}

		dataclass.entry_number = 0;
		Reload();
	}

	public void Reload(){
		StartCoroutine(LoadCoroutine());
	}

	IEnumerator LoadCoroutine () {
		BattleTurnController.steploaderWait(true);

		string root_anchor_name = tmpRoot.name;
		// Destroy takes effect at frame end, so the old root is renamed and given one frame to go
		// before the new root is built. Each reload appends a suffix: ".steploader@wave:1", then
		// ".steploader@wave:1@wave:2".
		tmpRoot.name = "_destroy";
		Destroy(tmpRoot);
		yield return true; //一個後に削除を反映
		tmpRoot = FactoryPrefab.Initialize (new GameObject (root_anchor_name + "@wave:" + dataclass.current), Enemybox);

		Debug.Log("<color=#ffffff>Load step... {0}/{1} at gameObject.name: {2}</color>",dataclass.current,dataclass.max,!isVALVORIAParameter ? "empty" : VALVORIAParameter.Parameter);

		//外部からの起動はルートポイントを起動して配下に生成する形になる
        if(isVALVORIAParameter){
			current_init_mode = InitMode.useVALVORIAParameter;
			int index = dataclass.current;
			GameObject go = new GameObject(index.ToString());
			go.transform.parent = tmpRoot.transform;
        	loader = LoaderAttatch.CreateAutoComponentObject(go);
        }else{
        	current_init_mode = InitMode.autoIndex;
			root_loader = LoaderAttatch.CreateAutoComponentObjectFromIndex(tmpRoot , dataclass.current + "");
			ResetStepLoader();
		}
		
		//steploaderロック
		while (!LocationEntityBase<Quest>.getInstance().isProgressFinish) {yield return true;}
		// The turn wait is released only after the quest reports its progress finished.
		BattleTurnController.steploaderWait (false);
	}
}
