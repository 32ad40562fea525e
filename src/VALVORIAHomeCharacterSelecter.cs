/*
 * Spawns the player's main character in the lobby home (VALVORIAHomeCharacterSelecter) and drives
 * its animations through a queue (HomeCharacterController). The selecter waits for the cached
 * prefab and instantiates it inactive. It then either reuses the camera already stored in
 * Lobby_Home.homeChara, or polls for a 3D-layer camera and light before filling homeChara. In both
 * cases it then activates the model and adds the controller. The controller's Start looks up the
 * monster and its motion settings, raises the camera to the focus node, and once loading ends
 * queues change_in followed by idle. Update treats current as a first-in, first-out queue: it
 * starts the head, marks it played, then runs its callback and removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HomeCharacterController : MonoBehaviour {
	/// <summary>
	/// Extra seconds toCharaIn waits after loading finishes; the selecter sets 0 on reload and 0.3
	/// on the first setup.
	/// </summary>
	public float loadtime = 0;
	public float CharaIntime = 0.3f;
	public float CharaOuttime = 0.1f;
	public Transform mTransfrom;
	public MstMonster mst;
	public MotionSetting motion;
	/// <summary>
	/// Animation queue; index 0 is the entry Update is working on.
	/// </summary>
	public List<Data> current = new List<Data>();
	/// <summary>
	/// Layer saved in Init; Update puts it back on all children when the first clip starts.
	/// </summary>
	public int fromlayer;
	/// <summary>
	/// Set while a free-play clip is queued, so further CharaFreePlay calls are ignored until its
	/// callback clears it.
	/// </summary>
	[SerializeField] public bool isReserve = false;
	[SerializeField] string clip;
	System.Action callback = ()=>{
	};
	[SerializeField] AnimationState lastState;
	[SerializeField] string test_clip;
	void Awake(){
		Init();
	}

	[ContextMenu("Init")]
	void Init(){
		// AlwaysAnimate keeps clips advancing even when the model is not rendered, so queue timing
		// does not stall off screen.
		this.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		fromlayer = this.gameObject.layer;
		// Children sit on the Default layer until the first queued clip starts.
		NGUITools.SetChildLayer(this.transform, LayerMask.NameToLayer("Default"));
	}

	[ContextMenu("setCameraPosition")]
	void Start () {
		// homeChara.inventoryId is filled in by the selecter before it adds this component.
		mst = MonsterManager.getMonster( LocationEntityBase<Lobby_Home>.getInstance().homeChara.inventoryId.ToString() );
		motion = ILoadJsonUserDefault<MotionSetting>.GetInstance().Get(mst.resource).Clone();

		LocationEntityBase<Lobby>.getInstance().StartCoroutine(init_camera());

	}

	/// <summary>
	/// Plays idle for one frame and stops before the focus node is measured. The null checks cover
	/// an object destroyed across the yield.
	/// </summary>
	IEnumerator init_camera(){
		if(this.gameObject == null) yield break;

		this.gameObject.animation.Play(motion.idle);
		yield return true;
		if(this.gameObject == null) yield break;

		this.gameObject.animation.Stop();

		setCameraPosition();
		toCharaIn();
	}

	void setCameraPosition(){
		GameObject target = LocationEntityBase<Lobby_Home>.getInstance().homeChara.character;
		Camera charaCamera = LocationEntityBase<Lobby_Home>.getInstance().homeChara.camera;
		float position = target.transform.Find(DevelopPlayerSettings.instance.lobby_character_focus_node).position.y;
		Debug.Log("<color=#ffffff>...VALVORIAHomeCharacterSelecter.LatePostAction .callback at set @{0} / {1}</color>",target, charaCamera);
		Debug.Log("position + {0} / charaCamera.transform.position: {1}", position, charaCamera.transform.position);
		// Adds the node's world Y to the current camera position: a node at y 1.2 moves a camera
		// at (0,1,-5) to (0,2.2,-5). Because the offset is additive, the selecter puts the camera
		// back to its default position before each new controller.
		charaCamera.transform.position = charaCamera.transform.position + (Vector3.up * position);
	}
	
	[ContextMenu("CharaIn")]
	public void CharaIn(){
		Debug.Log("HomeCharacterController.CharaIn");
		// change_in is queued without crossfade, so Update plays it directly.
		current.Add(new Data("change_in", motion.change_in));
		System.Func<bool> func = () => {
			return LoadBase.isLoading();
		};
		// The Timer gets a condition that is true while loading is in progress, a 0.1 interval,
		// and CharaIdle as the callback.
		gameObject.AddComponent<Timer>().setTaskName("wait CharaIdle").WaitForCallback(func, 0.1f, CharaIdle);
	}

	void toCharaIn(){
		System.Func<bool> func = () => {
			// Because || short-circuits, loadtime is only decremented once the motion JSON is
			// loaded and Lobby progress is finished. Each check subtracts one frame's deltaTime,
			// not the 0.1 polling interval.
			return 
				   ! ILoadJsonUserDefault<MotionSetting>.GetInstance().isLoaded()
				|| ! LocationEntityBase<Lobby>.getInstance().isProgressFinish
				|| (loadtime -= Time.deltaTime) > 0;
		};
		gameObject.AddComponent<Timer>().setTaskName("wait CharaIn").WaitForCallback(func, 0.1f, CharaIn);
	}
	
	/// <summary>
	/// An empty queue counts as idle. Otherwise the head must have played at least 1 second of clip
	/// time and be the idle clip: an idle head at 0.4 s returns false, and at 1.5 s returns true.
	/// </summary>
	public bool isIdle{
		get{
			if(current.Count > 0){
				AnimationState state = this.gameObject.animation[current[0].clip];
				if(state != null && state.time < 1){
					return false;
				}
				return state != null && state.name == motion.idle;
			}
			return true;
		}
	}
	
	public void CharaFreePlay(string c, System.Action ck){
		if(isReserve) return;
		isReserve = true;
		clip = c;
		callback = ck;
		CharaFreePlay();
	}

	[ContextMenu("Chara free play")]
	void CharaFreePlay(){
		if(string.IsNullOrEmpty(clip) || callback == null) return;

		// clip names a MotionSetting property; reflection reads that property to get the real
		// animation clip name.
		System.Reflection.PropertyInfo propInfo = MyRefretion.GetProperty<MotionSetting>(motion, clip);
		string freePlayClip = (string)propInfo.GetValue(motion, null);
		
		// Appended to the caller's callback: after the free play ends, it restores the default
		// weapon, queues idle and clears isReserve.
		callback += ()=>{
			ObjectCharacterBase.SetWeapon(this.gameObject, mst.weapon_default);
			
			CharaIdle();
			isReserve = false;
		};
		current.Add(new Data(clip, freePlayClip, callback){isCrossfade = true, crossfade=CharaIntime});
	}
	
	[ContextMenu("CharaIdle")]
	void CharaIdle(){
		current.Add(new Data("idle", motion.idle){isCrossfade = true, crossfade=CharaIntime});
	}
	
	[ContextMenu("CharaOut")]
	void CharaOut(){
		CharaOut(()=>{});
	}

	public void CharaOut(System.Action callback){
		Debug.Log("HomeCharacterController.CharaOut");
		// change_out is queued, then the current head is jumped to 0.01 s before its recorded
		// length so it finishes almost at once and the queue moves on.
		current.Add( new Data("change_out", motion.change_out, callback){isCrossfade = true, crossfade=CharaOuttime});
		
		if(current.Count() > 0 && this.gameObject.animation[current[0].clip] != null){
			this.gameObject.animation[current[0].clip].time = current[0].length - 0.01f;
		}
	}
	
	/// <summary>
	/// Each entry takes at least three frames. The first frame starts it, a later frame marks it
	/// played, and the next frame runs its callback and removes it. Only then does the following
	/// entry start.
	/// </summary>
	void Update(){
		if(current.Count > 0){
			AnimationState clip = this.gameObject.animation[current[0].clip];
			if(clip == null){
				// With no state for the head clip the entry is never removed, so the queue stays
				// stopped on it.
				Debug.LogWarning("null animation state @ {0}, {1}", clip, current[0].clip);
				return;
			}
			current[0].time = clip.time;
			current[0].speed = clip.speed;
			current[0].length = clip.length;
			if(current[0].isStart == false){
				Debug.Log("play.1 :{0}", clip.name);
				NGUITools.SetChildLayer(transform, fromlayer);
				current[0].isStart = true;
				// A crossfade needs the clip that just ended, so the first entry, or one queued
				// without crossfade, just plays directly.
				if(current[0].isCrossfade == true && lastState != null){
		
					if(clip.name == motion.gutspose 
					   || clip.name == motion.gutspose_loop){
						ObjectCharacterBase.SetWeapon(this.gameObject, mst.weapon_guts);
					}else if(clip.name == motion.preskill){
						ObjectCharacterBase.SetWeapon(this.gameObject, mst.weapon_comboskill);
					}else{
						ObjectCharacterBase.SetWeapon(this.gameObject, mst.weapon_default);
					}
					// Replays the previous clip; if the new clip is not already playing, that clip
					// is held at its last frame with speed 0, so the fade starts from its final
					// pose.
					this.gameObject.animation.Play(lastState.name);
					if(! this.animation.IsPlaying(clip.name)){
						this.gameObject.animation[lastState.name].time = lastState.length - 0.01f;
						this.gameObject.animation[lastState.name].speed = 0f;
					}
					this.animation.CrossFade(clip.name, current[0].crossfade);
				}else{
					this.gameObject.animation.Play(clip.name);
				}
				// Resets the speed in case this clip is the one just frozen, as in idle following
				// idle.
				this.gameObject.animation[clip.name].speed = 1;
			}else{
				if(current[0].isPlayed == false
					&& (! this.animation.IsPlaying(clip.name)
				    || clip.time >= clip.length
					|| (clip.name == motion.idle && current.Count > 1)
					)
				){
					Debug.Log("play.2 :{0}", clip.name);
					current[0].isPlayed = true;
				}else if(current[0].isPlayed == true){
					Debug.Log("play.3 :{0}", clip.name);
					lastState = clip;
					current[0].callback();
					current.RemoveAt(0);
				}
			}
		}
	}
	
	[ContextMenu("Play Clip")]
	void PlayClip(){
		AnimationState state = this.gameObject.animation[test_clip];
		this.gameObject.animation.Play(state.name);
	}
	
	[ContextMenu("Play Cross Fade")]
	void CrossFade(){
		AnimationState state = this.gameObject.animation[test_clip];
		this.animation.CrossFade(state.name, 0.3f);
	}

	[System.Serializable]
	public class Data{
		public string name;
		public string clip;
		public bool isStart = false;
		public bool isPlayed = false;
		public bool isCrossfade = false;//外部から変更されると危険
		public bool isCrossfadeWaiting = false;//外部から変更されると危険
		public float crossfade;
		public float time;
		public float speed;
		public float length;
		public System.Action callback;
		public Data(string n, string c, System.Action act = null){
			name = n;
			clip = c;
			if(act == null){
				act = ()=>{
				};
			}
			callback = act;
		}
	}
}

public class VALVORIAHomeCharacterSelecter : VALVORIADefault {
	public override void preAction(){
		this.element.resource = null;//取り込み先で親としてしようしないようにする。
	}

	/// <summary>
	/// The coroutine is started before base.PostAction, but it only instantiates the model after
	/// the prefab appears in PrefabCollection.
	/// </summary>
	public override void PostAction(){
		showCharacter();
		base.PostAction();
	}

	void showCharacter(){
		LocationEntityBase<Lobby>.getInstance().StartCoroutine(showCharacterCoroutine());
	}

	IEnumerator showCharacterCoroutine(){
		Debug.Log("<color=#ffffff>...VALVORIAHomeCharacterSelecter.showCharacterCoroutine</color>");

		// The profile is saved, and the main character is reloaded only if its load has not
		// already started; the loop then polls the cache once per frame.
		Account.SaveOwnerProfile(ParameterUserProfile.OwnerProfile);
		if(! LocationEntityBase<OwnerProfileManager>.getInstance().isMainCharacterLoadstart){
			OwnerProfileManager.Reload(false);
		}
		PrefabData c = null;
		while(c == null) {
			c =  PrefabCollection.getInstance()
				.GetPrefab(OwnerProfileManager.LoadprefabCacheKey.OwnerProfile_mainCharacterCode.ToString());
			yield return true;
		}

		// If the parent is gone by the time the prefab is ready, nothing is created.
		if(! parent_transform) yield break;

		GameObject target = FactoryPrefab.Create(c.prefab, parent_transform.gameObject);
		// Kept inactive until the good_callback below has the camera and has filled homeChara.
		target.SetActive(false);
		// The model goes through a separate VALVORIADefault pass with this element, whose resource
		// was cleared in preAction.
		new VALVORIADefault()
			.Ready(parent_transform, element)
			.Execute(target);

		LatePostAction(target);
	}

	void LatePostAction(GameObject target){
		Debug.Log("<color=#ffffff>...VALVORIAHomeCharacterSelecter.LatePostAction @{0}</color>", target);
		HomeCharaStatus status = LocationEntityBase<Lobby_Home>.getInstance().homeChara;
		// A stored camera means a reload: it is reused and the controller is added immediately
		// with loadtime 0. Otherwise the camera and light are searched for first.
		if(status != null && status.camera){
			ObjectCharacterBase.SetWeapon(target, ParameterUserProfile.OwnerProfile.mainCharacterData.weapon_default);
			if(status.camera){
				Camera charaCamera = status.camera;
				// Resetting to the stored default undoes the focus offset added by the previous
				// controller's setCameraPosition.
				charaCamera.transform.position = status.default_camera_position;

				System.Action good_callback = new System.Action(()=>{
					if(! target) return;
					status.inventoryId = ParameterUserProfile.OwnerProfile.inventoryLeader.inventoryId;
					status.character = target;
					status.initialized = HomeCharaStatus.inittype.reload;
					target.SetActive(true);
					NGUITools.SetLayer(target, Define._layer_Layer3D);
					status.controll = target.AddComponent<HomeCharacterController>();
					status.controll.loadtime = 0;
				});
				good_callback();
			}
		}else{
			ObjectCharacterBase.SetWeapon(target, ParameterUserProfile.OwnerProfile.mainCharacterData.weapon_default);
			Camera charaCamera = null;
			Light charaLight = null;

			System.Func<bool> cameraStack = () => {
				// True while no camera renders the 3D layer or no Light sits under that camera's
				// parent; the found objects are kept through the assignments.
				return 
					!(charaCamera = NGUITools.FindCameraForLayer(Define._layer_Layer3D)) 
					|| !(charaLight = charaCamera.transform.parent.GetComponentInChildren<Light>());
			};
			Vector3 default_camera_position;

			System.Action good_callback = new System.Action(()=>{
					if(! target) return;
					// Recorded before the new controller's Start adds the focus offset, so later
					// reloads can return to it.
					default_camera_position = charaCamera.transform.position;
					status.inventoryId = ParameterUserProfile.OwnerProfile.inventoryLeader.inventoryId;
					status.character = target;
					status.camera = charaCamera;
					status.light = charaLight.gameObject;
					status.default_camera_position = default_camera_position;
					status.initialized = HomeCharaStatus.inittype.firstset;
					target.SetActive(true);
					NGUITools.SetLayer(target, Define._layer_Layer3D);

					status.controll = target.AddComponent<HomeCharacterController>();
					status.controll.loadtime = 0.3f;
			});
			LocationEntityBase<Lobby_Home>.getInstance().homeChara = status;

			// Polled every 0.1 by a Timer on Lobby_Home; good_callback runs once both the camera
			// and the light are found.
			LocationEntityBase<Lobby_Home>.getInstance().gameObject.AddComponent<Timer>()
					  .setTaskName("check isCameraLoading")
					  .WaitForCallback(cameraStack, 0.1f, good_callback);
		}
	}
}
