/*
 * Drives a battle camera through a chain of helper GameObjects: a root that follows a root object,
 * a rotate helper, a root-anchor under the root, and a target and anchor under the root-anchor,
 * plus a symbol object whose pose is copied onto the real camera. Initialize builds the helpers,
 * Activate clears per-helper move flags and tweens before handing off to the base class, and
 * executeStyle starts tweens that move the helpers toward positions from the current setting. Each
 * late update re-attaches helpers to the objects they follow only once their tweens have finished,
 * then eases the symbol toward the anchor while looking at the target. It may then override the
 * symbol for wall hits, pinch or switched camera modes before copying it to the camera. Field of
 * view, scene render settings and time scale changed by a setting are remembered so a later
 * setting can roll them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleUI_Information;
using DataPath;
using FieldScripts;
using Lbuff;
using Lbuff.ConstStatus;
using UnityEngine;

public class CameraEntity_Default : ICameraEntity
{
	/// <summary>
	/// Keyed by helper object, one entry per tween lifecycle. Entries are created only in Reset,
	/// and forPlayMovePosition, forPlayRotate and executeStyle index the dictionary directly, so a
	/// target without an entry throws KeyNotFoundException.
	/// </summary>
	Dictionary<GameObject, MoveFlag> moveFlags = new Dictionary<GameObject, MoveFlag> ();
	/// <summary>
	/// Returned by onUpdate when a helper has no entry; its start and end stay false, so it reads
	/// as ready, never as finished or moving, and the follow step for that helper is skipped.
	/// </summary>
	MoveFlag moveFlagBlank = new MoveFlag ();
	Vector3 lastposition;
	[SerializeField]
	private Transform c_camera_symbol_transform;
	[SerializeField]
	private Transform c_root_transform;
	[SerializeField]
	private Transform c_rootanchor_transform;
	[SerializeField]
	private Transform c_anchor_transform;
	[SerializeField]
	private Transform c_target_transform;
	[SerializeField]
	private Transform rootObject_transform;
	[SerializeField]
	private Transform focusObject_transform;
	public string camera_setting_log;
	public string camera_setting_log2;
	/// <summary>
	/// Fallback for position_rate when there is no setting or its rate is not positive.
	/// </summary>
	public float position_rate_default = 0.05f;
	public bool useSmoothCamera;
	public bool systemuse_SmoothCamera;


	/// <summary>
	/// Inspector-visible trace of which branches of the late update ran; the point flags are only
	/// ever set to true here, never cleared.
	/// </summary>
	[SerializeField]
	AttachTransformUpdateLog attachTransformUpdateLog = new AttachTransformUpdateLog ();
	[Serializable]
	public class AttachTransformUpdateLog{
		public bool point0;
		public bool point1;
		public bool point2;
		public bool point3;
		public bool point4;
		public bool point5;
		public string c_root_rotate_isFinish;
		public string c_root_isFinish;
		public string c_root_isMoving;
		public string c_target_isFinish;
		public bool isPosition;
		public GameObject rootObject;
		public GameObject focusObject;
		public GameObject c_target;
		public GameObject c_anchor;
	}
	/// <summary>
	/// Snapshot of the arguments of the last forPlayRotate call, held in mlastForPlayRotateSetting.
	/// </summary>
	[Serializable]
	public class lastForPlayRotateSetting{
		public GameObject moveTarget;
		public Vector3 add;
		public bool isLocal;
		public float time;
		public string easetype;
		public iTween.LoopType loopType;
	}

	/// <summary>
	/// Two flags give three states: neither set is ready, start only is moving, both set is
	/// finished; end without start reads as none of them. init is independent and is set by
	/// executeStyle's root callback.
	/// </summary>
	class MoveFlag{
		public bool isInit{
			get{ return init; }
		}
		public bool isReady{
			get{ return !start && !end; }
		}
		public bool isFinish{
			get{ return start && end; }
		}
		public bool isMoving{
			get{ return start && !end; }
		}
		public bool init{ private get; set; }
		public bool start{ private get; set; }
		public bool end{ private get; set; }
	}


	/// <summary>
	/// Caches transforms for the helpers and the followed objects; a null object leaves its
	/// previously cached transform in place. Runs from attachTransformUpdate and at the start of
	/// executeStyle so new root or focus objects are picked up.
	/// </summary>
	private void setTransform ()
	{
		if (c_camera_symbol != null) {
			c_camera_symbol_transform = c_camera_symbol.transform;
		}
		if (c_target != null) {
			c_target_transform = c_target.transform;
		}
		if (c_root != null) {
			c_root_transform = c_root.transform;
		}
		if (rootObject != null) {
			rootObject_transform = rootObject.transform;
		}
		if (c_anchor != null) {
			c_anchor_transform = c_anchor.transform;
		}
		if (c_rootanchor != null) {
			c_rootanchor_transform = c_rootanchor.transform;
		}
		if (focusObject != null) {
			focusObject_transform = focusObject.transform;
		}
	}


	/// <summary>
	/// Example: a setting whose position_rate is 0 or negative yields the default 0.05; a positive
	/// value such as 0.2 is used as is.
	/// </summary>
	public float position_rate {
		get {
			if (setting == null) {
				return position_rate_default;
			} else if (setting.position_rate > 0) {
				return (float)setting.position_rate;
			} else {
				return position_rate_default;
			}
		}
	}

	public bool isSmoothCamera{
		get{ return useSmoothCamera || systemuse_SmoothCamera; }
	}


	[SerializeField]
	lastForPlayRotateSetting mlastForPlayRotateSetting;

	/// <summary>
	/// True while any helper has started but not ended a tween. Looping rotations from
	/// forPlayRotate never set end, so they keep this true until Reset rebuilds the flags.
	/// </summary>
	public bool isTweenMoving{
		get{ 
			return moveFlags.Where (c => c.Value.isMoving).Count () > 0;
		}
	}


	/// <summary>
	/// The helpers are created under this object's parent, not under it, so they are destroyed
	/// here; c_rootanchor, c_target and c_anchor are also children of c_root.
	/// </summary>
	protected virtual void OnDestroy ()
	{
		if (c_anchor != null) {
			Destroy (c_anchor);
		}
		if (c_target != null) {
			Destroy (c_target);
		}
		if (c_camera_symbol != null) {
			Destroy (c_camera_symbol);
		}
		if (c_root_rotate != null) {
			Destroy (c_root_rotate);
		}
		if (c_root != null) {
			Destroy (c_root);
		}
		base.OnDestroy ();
	}



	protected override void attachTransformUpdate ()
	{
		setTransform ();
	}

	void onUpdate(){
		
		// Each flag lookup falls back to moveFlagBlank when c_target is null or the key is absent.
		// The root copies the root object's rotation once the rotate tween has finished, or every
		// frame when rootRotateLink is set, unless lockRotation is on.
		var cTargetMoveFlag = c_target == null || !moveFlags.ContainsKey (c_root_rotate) ? moveFlagBlank : moveFlags [c_root_rotate];
		attachTransformUpdateLog.c_root_rotate_isFinish = !moveFlags.ContainsKey (c_root_rotate)?"empty":moveFlags[c_root_rotate].isFinish.ToString();
		if (rootObject != null) {
			if (cTargetMoveFlag.isFinish || setting.rootRotateLink) {
				attachTransformUpdateLog.point0 = true;
				if(!setting.lockRotation){
					c_root_transform.rotation = rootObject_transform.rotation;
				}
			}
		}
		// The root snaps to the root object's position only after its move tween has finished;
		// while that tween runs, only the log is updated, so the tween is not fought.
		var rootTargetMoveFlag = c_target == null || !moveFlags.ContainsKey (c_root) ? moveFlagBlank : moveFlags [c_root];
		if (rootObject != null && rootTargetMoveFlag.isFinish) {
			attachTransformUpdateLog.point1 = true;
			attachTransformUpdateLog.c_root_isFinish = !moveFlags.ContainsKey (c_root)?"empty":moveFlags[c_root].isFinish.ToString();
			if(!setting.lockPosition){
				c_root_transform.position = rootObject_transform.position;
			}
		}else if(rootObject != null && rootTargetMoveFlag.isMoving){
			attachTransformUpdateLog.point2 = true;
			attachTransformUpdateLog.c_root_isMoving = !moveFlags.ContainsKey (c_root)?"empty":moveFlags[c_root].isMoving.ToString();
		}
		// After its tween finishes, the target tracks the focus object each frame, offset by
		// target_pos in world space.
		var cTargettMoveFlag = c_target == null || !moveFlags.ContainsKey (c_target) ? moveFlagBlank : moveFlags [c_target];
		if (focusObject != null && cTargettMoveFlag.isFinish) {
			attachTransformUpdateLog.point3 = true;
			attachTransformUpdateLog.c_target_isFinish = !moveFlags.ContainsKey (c_target)?"empty":moveFlags[c_target].isFinish.ToString();
			c_target_transform.position = focusObject_transform.position + setting.target_pos; 
			c_target_transform.rotation = focusObject_transform.rotation; 
		}


		if(!cTargettMoveFlag.isMoving && cTargettMoveFlag.isInit)
			Debug.Log("flg2");


		// Smoothing example: with rate 0.05 and the symbol 10 units from the anchor, the symbol
		// moves 0.5 toward it and keeps looking from its own position. Once the distance is within
		// the rate itself, it snaps onto the anchor and looks from there. With smoothing off, it
		// always snaps.
		var vectorIn = c_anchor_transform;
		var diffvector2 = c_camera_symbol_transform.position - c_anchor_transform.position;
		c_camera_symbol_transform.position =  !isSmoothCamera || 
		diffvector2.magnitude <= position_rate ? vectorIn.position : c_camera_symbol_transform.position - diffvector2 * position_rate ;
		c_camera_symbol_transform.rotation = !isSmoothCamera ||
		diffvector2.magnitude <= position_rate ? lookRotation (c_target, c_anchor) : lookRotation (c_target, c_camera_symbol);
		// Added after the rotation was fully reassigned above, so the offset does not accumulate
		// from frame to frame.
		c_camera_symbol_transform.eulerAngles += setting.camera_rotate_vector;
		attachTransformUpdateLog.isPosition = isSmoothCamera && diffvector2.magnitude > position_rate;

	}
	void onLateUpdate(){
		
		// Wall, pinch and switch handling runs only when both the global development flag and the
		// current setting enable camera collision.
		if (DevelopPlayerSettings.instance.battleCameraSetting.USE_CAMERA_COLLIGION) {
			if (setting.camera_collision) {
				onWallUpdate (c_camera_symbol_transform);
			}
		}
	}


	/// <summary>
	/// Order matters: follow and smoothing first, then the collision override of the symbol, then
	/// the copy to the camera, so the camera shows the final pose in the same frame.
	/// </summary>
	protected override void attachTransformLateUpdate ()
	{
		onUpdate ();
		onLateUpdate ();
		if (c_camera_symbol != null) {
			attachTransformUpdateLog.point4 = true;
			camera.transform.position = c_camera_symbol_transform.position;
			camera.transform.rotation = c_camera_symbol_transform.rotation;
		}
	}

	/// <summary>
	/// Indexes the switch settings by the numeric value of the current camera type; returns null
	/// when either instance is missing.
	/// </summary>
	public BattleCameraSwitchSetting battleCameraSwitch{
		get{
			if(LocationEntityBase<QuestMainMenu>.getInstance() && DevelopPlayerSettings.instance){
				return DevelopPlayerSettings.instance.battleCameraSwitchSettings[(int)LocationEntityBase<QuestMainMenu>.getInstance().current_camera_type];
			}
			return null;
		}
	}

	/// <summary>
	/// Spheres keep their renderer as visible markers but lose their collider. The name comes from
	/// getHundleName so isShakeThis can match helpers by name.
	/// </summary>
	GameObject createCameraAnchor (GameObject parent, camera_hundles index, bool create_primitive)
	{
		GameObject tmp;
		if (create_primitive) {
			tmp = GameObject.CreatePrimitive (PrimitiveType.Sphere);
			Destroy (tmp.GetComponent<SphereCollider>());
		} else {
			tmp = new GameObject ();
		}
		tmp = FactoryPrefab.Initialize (tmp, null, parent.transform, getHundleName (index), true);
		return tmp;
	}

	static float hundle_size = 5;
	public enum camera_hundles{
		camera_symbol,
		root,
		rootrotate,
		rootanchor,
		target,
		anchor,

	}
	public enum CameraOrder{
		awake_stage,
		awake_enemy,
		awake_player,
		turn_change,

		touch_input,
		touch_input_end,


		attack_ready_tapmove,
		simple_move,
		attack_default,
		attack_ready,
		attack_enemy,
		onWall,

		result_loop,
		result_finishmove,
		result_victory,
		result_window,

		wave_start,
		wave_transition_ready,
		wave_transition,

		wave_clear,

		skill_select,
		skill_triggered_production,
		skill_triggered_production_enemy,
		skill_ready,
		skill_default,
		no_target,

		comboskill_excute,

		key_enemy,
		key_enemy_death,

	}
	/// <summary>
	/// Example: index "target" on a camera named "Main" gives "hundl:target@Main".
	/// </summary>
	string getHundleName (string index){
		return string.Format("hundl:{0}@{1}",index.ToString(), camera_basename);
	}
	string camera_basename{
		get{ 
			return camera.name;
		}
	}
	string getHundleName (camera_hundles index){
		return getHundleName (index.ToString ());
	}



	/// <summary>
	/// Dictionary.Add throws on a null or repeated key, so this must run after Initialize has
	/// created the five distinct helpers.
	/// </summary>
	public override void Reset ()
	{
		Debug.Log ("moveFlags.Reset()");
		moveFlags.Clear ();
		moveFlags.Add (c_root_rotate, new MoveFlag ());
		moveFlags.Add (c_root, new MoveFlag ());
		moveFlags.Add (c_rootanchor, new MoveFlag ());
		moveFlags.Add (c_target, new MoveFlag ());
		moveFlags.Add (c_anchor, new MoveFlag ());
		resetTween ();
		base.Reset ();
	}
	/// <summary>
	/// The rotation tween of executeStyle runs on c_rootanchor, which is covered here;
	/// c_root_rotate itself is not tweened in this class.
	/// </summary>
	void resetTween ()
	{
		destroyTween (c_root);
		destroyTween (c_anchor);
		destroyTween (c_target);
		destroyTween (c_rootanchor);

	}

	/// <summary>
	/// Builds the hierarchy so that moving c_root carries c_rootanchor, and through it c_target and
	/// c_anchor. The camera starts disabled and not viewing.
	/// </summary>
	protected override ICameraEntity Initialize ()
	{
		camera = GetComponentInChildren<Camera> ();
		if(camera == null){
			camera = gameObject.AddComponent<Camera>();
		}
		c_camera_symbol = createCameraAnchor (transform.parent.gameObject, camera_hundles.camera_symbol,true);
		c_root_rotate = createCameraAnchor (transform.parent.gameObject, camera_hundles.rootrotate,false);
		c_root = createCameraAnchor (transform.parent.gameObject, camera_hundles.root,false);
		c_rootanchor = createCameraAnchor (c_root, camera_hundles.rootanchor,true);
		c_target = createCameraAnchor (c_rootanchor, camera_hundles.target,true);
		c_anchor = createCameraAnchor (c_rootanchor, camera_hundles.anchor,true);
		camera.enabled = false;
		viewing = false;

		return base.Initialize ();
	}


	/// <summary>
	/// Clears flags and tweens first so leftovers from the previous setting cannot block the follow
	/// logic in onUpdate.
	/// </summary>
	public override void Activate (CameraEntity_TargetHolder t, CameraSetting s){
		Reset ();
		base.Activate (t, s);

	}
	public override ICameraEntity setCameraTarget (GameObject t){
		return base.setCameraTarget (t);
	}
	public override ICameraEntity setCameraActive (bool b){
		return base.setCameraActive (b);
	}


	/// <summary>
	/// Uses the identity rotation.
	/// </summary>
	public void forPlayMovePosition (GameObject moveTarget, Vector3 toPosition, Action act, bool isLocal = true)
	{
		forPlayMovePosition (moveTarget, toPosition, Quaternion.Euler (Vector3.zero), act, isLocal);
	}


	/// <summary>
	/// Marks start now and appends the end marking to the caller's callback. A new
	/// CameraEntity_CallbackHolder is added on every call to carry it, and the tween is given the
	/// name "callbackAction". When this helper is the shake target, the shake uses
	/// setting.amount_vector instead of toPosition.
	/// </summary>
	public void forPlayMovePosition (GameObject moveTarget, Vector3 toPosition, Quaternion toRotation,Action act, bool isLocal = true)
	{
		moveFlags [moveTarget].start = true;
		act += delegate {
			moveFlags [moveTarget].end = true;
		};

		var callbackHolder = moveTarget.AddComponent<CameraEntity_CallbackHolder> ();
		callbackHolder.callback = act;

		callbackHolder.startPosition = moveTarget.transform.position;
		callbackHolder.toPosition = toPosition;
		if (isShakeThis (moveTarget)) {
			NGUIUtil_TweenController.BeginShake (getSetting (moveTarget, setting.amount_vector, toRotation, isLocal), "callbackAction");
		} else {
			NGUIUtil_TweenController.Begin (getSetting (moveTarget, toPosition, toRotation, isLocal), "callbackAction");
		}
	}
	/// <summary>
	/// With loopType loop the rotation never completes, so this sets only start and the target
	/// stays in the moving state.
	/// </summary>
	public void forPlayRotate (GameObject moveTarget, Vector3 add, bool isLocal = true)
	{
		mlastForPlayRotateSetting = new lastForPlayRotateSetting ();
		mlastForPlayRotateSetting.moveTarget = moveTarget;
		mlastForPlayRotateSetting.add = add;
		mlastForPlayRotateSetting.isLocal = isLocal;
		mlastForPlayRotateSetting.time = (float)setting.camera_move_time;
		mlastForPlayRotateSetting.easetype = setting.camera_move_easetype;
		mlastForPlayRotateSetting.loopType = iTween.LoopType.loop;

		moveFlags [moveTarget].start = true;
		iTween.RotateAdd (moveTarget, iTween.Hash (
			"x", mlastForPlayRotateSetting.add.x,
			"y", mlastForPlayRotateSetting.add.y,
			"z", mlastForPlayRotateSetting.add.z,
			"time", mlastForPlayRotateSetting.time,
			"loopType", mlastForPlayRotateSetting.loopType,
			"easetype", mlastForPlayRotateSetting.easetype,
			"islocal", mlastForPlayRotateSetting.isLocal
		));
	}
	/// <summary>
	/// Unity's overloaded bool test also returns early for objects that were already destroyed.
	/// </summary>
	void destroyTween (GameObject moveTarget)
	{
		if (!moveTarget) {
			return;
		}
		var tweens = moveTarget.GetComponents<iTween> ();
		if (tweens != null && tweens.Length > 0) {
			foreach (var c in tweens) {
				Destroy (c);
			}
		}
	}
	void destroyHolder (GameObject moveTarget)
	{
		var holder = moveTarget.GetComponents<CameraEntity_CallbackHolder> ();
		if (holder != null && holder.Length > 0) {
			foreach (var c in holder) {
				Destroy (c);
			}
		}
	}
	/// <summary>
	/// Parses the setting's ease string once and applies the same ease type to all three axes.
	/// </summary>
	NGUIUtil_TweenController.Setting getSetting (GameObject t, Vector3 p, Quaternion r, bool isLocal)
	{
		var tmp = new NGUIUtil_TweenController.Setting ();
		var type = ILoadJsonsUserConverter.ParseTweeneri (setting.camera_move_easetype);
		tmp.localposition = isLocal;
		tmp.target = t;
		tmp.pos = p;
		tmp.rotation = r;
		tmp.time = (float)setting.camera_move_time;
		tmp.easetypes = new iTween.EaseType[] {
			type,type,type
		};
		return tmp;
	}
	/// <summary>
	/// Compares against the full generated helper name, so shake_target must be a camera_hundles
	/// name such as "anchor".
	/// </summary>
	bool isShakeThis (GameObject target)
	{
		return !string.IsNullOrEmpty (setting.shake_target) && getHundleName (setting.shake_target) == target.name;
	}
	/// <summary>
	/// When both positions coincide the look vector is zero, and Unity returns the identity
	/// rotation.
	/// </summary>
	public Quaternion lookRotation (GameObject targetObject, GameObject anchorObject)
	{
		var lookVector = targetObject.transform.position - anchorObject.transform.position;
		return Quaternion.LookRotation (lookVector);
	}

	void callLoopPlayMovePosition ()
	{
		forPlayRotate (c_target, setting.loopRotateSpeed_vector, true);
	}

	protected override void executeStyle ()
	{
		// Re-caches transforms first so tweens start from the objects of the new setting.
		setTransform ();
		var c = camera;
		MyRefretion.convertRefrection<Camera,CameraSetting> (ref c, setting);

		// init is set only when the root reaches the root object's position.
		Action action = delegate {
			moveFlags [c_root].init = true;
		};
		if (rootObject != null) {
			forPlayMovePosition (c_root, rootObject_transform.position, base.transform.localRotation, action);
		} 

		// Three modes: a looping rotation of the target, a zoom that offsets one helper relative
		// to where it is, or tweens to absolute positions taken from the setting.
		if (setting.loopRotate) {
			callLoopPlayMovePosition ();
		} else if (setting.zoom_vector != Vector3.zero) {
			// After the zoom finishes, the reached world positions are written back into the
			// setting; the helper that is not zoomed has its position stored immediately.
			Action actCmplU = delegate {
				setting.anchor_pos = c_anchor_transform.position;
				setting.target_pos = c_target_transform.position;
			};
			if (focusObject == null) {
				forPlayMovePosition (c_anchor, c_anchor_transform.localPosition + setting.zoom_vector, actCmplU);
				setting.target_pos = c_target_transform.position;
			} else {
				forPlayMovePosition (c_target, c_target_transform.localPosition + setting.zoom_vector, actCmplU);
				setting.anchor_pos = c_anchor_transform.position;
				
			}
			setting.rootanchor_pos = c_rootanchor_transform.position;

		} else {
			// Absolute mode tweens in local space, except a target with a focus object, which goes
			// to the focus position plus target_pos in world space.
			forPlayMovePosition (c_rootanchor, setting.rootanchor_pos, delegate {});
			c_target_transform.localRotation = Quaternion.Euler(Vector3.zero);
			if (focusObject == null) {
				forPlayMovePosition (c_target, setting.target_pos, delegate {});
			} else {
				forPlayMovePosition (c_target, focusObject_transform.position + setting.target_pos, delegate {}, false);
			}
			forPlayMovePosition (c_anchor, setting.anchor_pos, delegate {});
		}

		// roate キャラクター回転
		var tgt = c_root;
		// The rotation tween runs on c_rootanchor while its flags live under c_root_rotate. On
		// completion, c_rootanchor's local angles are zeroed and end is set, letting onUpdate copy
		// the root object's rotation onto c_root. Any earlier holder is removed first, so only one
		// completion callback remains.
		var tgt2 = c_rootanchor;
		var hol = tgt2.GetComponent<CameraEntity_CallbackHolderRotate> ();
		if(hol != null){
			Destroy (hol);
		}
		if (setting.rootRotate) {
			moveFlags [c_root_rotate].start = true;
			Action actCmpl = delegate {
				Debug.Log ("<color=#fff000>call callbackActionRotate @{0}</color>",tgt);
				tgt2.transform.localEulerAngles = Vector3.zero;
				moveFlags [c_root_rotate].end = true;
			};
			hol = tgt2.AddComponent<CameraEntity_CallbackHolderRotate> ();
			hol.callback = actCmpl;
			float to = tgt.transform.eulerAngles.y;
			float from;
			if (rootObject != null) {
				from = rootObject_transform.eulerAngles.y;
			} else {
				from = 0;
			}
			// The target yaw is the root object's yaw cast to int, which truncates it; for example
			// 37.8 becomes 37.
			float angle = from;
			Debug.Log ("<color=#fff000>to: {0}/ (tgt)from: {1}/ angle: {2}</color>",from,tgt.transform.eulerAngles.y,angle);
			// iTween sends the oncomplete message to the tweened object, which the holder just
			// added to c_rootanchor receives.
			iTween.RotateTo (tgt2, iTween.Hash (
				"y", (int)angle,
				"time", setting.rootRotatetime,
				"easetype", setting.camera_move_easetype,
				"oncomplete", "callbackActionRotate"
			));

		}


		// conditional

		if (setting.fieldofview > 0) {
			// The original value is saved only for the first override in a chain. Example: FOV 60,
			// then settings of 40 and 30, then a rollback restores 60.
			if (!fromChangeFieldofview) {
				lastFieldofview = c.fieldOfView;
			}
			c.fieldOfView = setting.fieldofview;
			fromChangeFieldofview = true;
		} else if (setting.fieldofview_rollback) {
			fromChangeFieldofview = false;
			c.fieldOfView = lastFieldofview;
		} 

		if (!string.IsNullOrEmpty (setting.rendersetting)) {
			// Same save-once rule as the field of view: only the render setting in place before
			// the first override is restored on rollback.
			if (!fromChangeSceneRendersetting) {
				lastSceneRendersetting = LoadJsons_SceneRenderSettings.GetLastSetting ();
			}
			LoadJsons_SceneRenderSettings.Set (setting.rendersetting);
			fromChangeSceneRendersetting = true;
		} else if (setting.rendersetting_rollback) {
			fromChangeSceneRendersetting = false;
			lastSceneRendersetting.Execute ();
		} 

		if (setting.timescale > 0) {
			if (!fromChangeTimeScale) {
				lastTimeScale = Time.timeScale;
			}
			Time.timeScale = (float)setting.timescale;
			fromChangeTimeScale = true;

		} else if (setting.timescale_rollback) {
			fromChangeTimeScale = false;
			// A saved value of 0, meaning nothing was saved or the game was paused, falls back to
			// the quest menu's time scale.
			if (lastTimeScale == 0) {
				lastTimeScale = LocationEntityBase<QuestMainMenu>.getInstance ().timeScale;
			}
			Time.timeScale = lastTimeScale;
		}
		// trigger_actions must not be null; each action is started in array order.
		if (setting.trigger_actions.Length > 0) {
			setting.trigger_actions.ToList ().ForEach (s => {
				s.StartAction ();
			});
		}
		
	}

	public float onwall_distance_y_rate{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_distance_y_rate; }
	}
	public float onwall_camera_smooth_rate{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_camera_smooth_rate; }
	}

	public float onwall_camera_y_min{
		// The y and z limits are offsets from the root's position, so the clamping window moves
		// with the root.
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_camera_y_min + c_root_transform.position.y; }
	}
	public float onwall_camera_y_max{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_camera_y_max + c_root_transform.position.y; }
	}
	public float onwall_camera_z_min{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_camera_z_min + c_root_transform.position.z; }
	}
	public float onwall_camera_z_max{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_camera_z_max + c_root_transform.position.z; }
	}
	public bool onwall_y_use_distance{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_y_use_distance; }
	}

	public int onwall_action_buffer_const{
		get{ return DevelopPlayerSettings.instance.battleCameraSetting.onwall_action_buffer_const; }
	}

	/// <summary>
	/// Frames to wait after a wall hit begins before the camera moves; refilled from the constant
	/// whenever no override mode applies.
	/// </summary>
	public int onwall_action_buffer;
	public bool isUseOnWallCamera;
	public bool isUseOnPinchCamera;
	public bool isUseOnCameraSwitch;

	Vector3 mLastPos;
	GameObject pushpos;
	GameObject wallhit;
	/// <summary>
	/// Casts a ray from the target toward the anchor, limited to their distance and the field
	/// layer, and treats only hits tagged as walls as obstructions.
	/// </summary>
	void onWallUpdate (Transform symbol)
	{
		// raycast範囲
		var ray_layerMask = 1 << Define._layer_Field;

		Vector3 targetPos = c_target_transform.position;
		Vector3 rayStartPos = c_target_transform.position;

		var cameraPos = c_anchor_transform.position;

		var rayDirection = (cameraPos - rayStartPos).normalized;

		// ワールドユニット距離
		// ray対象を距離判定できる
		var hitRange = (cameraPos - rayStartPos).magnitude;

		isUseOnWallCamera = false;
		isUseOnPinchCamera = false;
		isUseOnCameraSwitch = false;

		// Moves the value toward the camera's current height by the smooth rate, then clamps it.
		// Example: t.y 10, camera y 4, rate 0.25 gives 10 − 6 × 0.25 = 8.5, then clamped to the
		// range from min to max; min wins if it exceeds max.
		Func<Vector3, float> newY = t => Mathf.Max( // ymin～max の中に収める
			onwall_camera_y_min,
			Mathf.Min (
				onwall_camera_y_max, // カメラ画面上端
				t.y - (t.y - camera.transform.position.y) * onwall_camera_smooth_rate // カメラ画面
			)
		);
		Func<Vector3,float> newZ = t => Mathf.Max( // zmin～max の中に収める
			onwall_camera_z_min,
			Mathf.Min (
				onwall_camera_z_max,
				t.z - (t.z - camera.transform.position.z) * onwall_camera_smooth_rate
			)
		);
		// Same clamps without smoothing.
		Func<Vector3, float> newY2 = t => Mathf.Max( // ymin～max の中に収める
			onwall_camera_y_min,
			Mathf.Min (
				onwall_camera_y_max, // カメラ画面上端
				t.y // カメラ画面
			)
		);
		Func<Vector3,float> newZ2 = t => Mathf.Max( // zmin～max の中に収める
			onwall_camera_z_min,
			Mathf.Min (
				onwall_camera_z_max,
				t.z
			)
		);

		var newpos = Vector3.zero;

		if (LocationEntityBase<QuestMainMenu>.getInstance () &&
		    LocationEntityBase<QuestMainMenu>.getInstance ().current_camera_type != FieldScripts.QuestMainMenu.CameraType.Default) {
			// The local shadows the setting field. The switch setting's position is rewritten each
			// frame; with isCharacterFit, x and z follow the symbol.
			var setting = battleCameraSwitch;
			var tpos = setting.position;
			tpos.x = (setting.isCharacterFit ? symbol.position.x : 0) + setting.addCameraPos.x;
			tpos.y = setting.addCameraPos.y;
			tpos.z = (setting.isCharacterFit ? symbol.position.z : 0) + setting.addCameraPos.z;
			setting.position = tpos;
			symbol.position = setting.position;
			symbol.rotation = Quaternion.LookRotation (setting.focusposition - symbol.position);
			isUseOnCameraSwitch = true;
		} else {
			if (FieldInterface.IsPinched) {
				var pinch = FieldInterface.GetPinchStatus;
				var p = pinch.camera;


				// FixCameraOnPinch
				if (pinch.isActive && !pinch.isSet) {
					pinch.isSet = true;
					pinch.camera = symbol.position;
				}

				var tpos = symbol.position;

				p.x = tpos.x;
				p.y = pinch.camera.y - pinch.addCameraYPos;
				p.z = symbol.position.z + pinch.addCameraZPos;

				pinch.step1 = p;

				p.y = newY2 (p);
				p.z = newZ2 (p);

				pinch.step2 = p;
				symbol.position = p;
				symbol.rotation = Quaternion.LookRotation (targetPos - symbol.position);

				isUseOnPinchCamera = true;
			} else {
				RaycastHit hit;
				if (Physics.Raycast (rayStartPos, rayDirection, out hit, hitRange, ray_layerMask) && hit.collider.gameObject.tag.Equals (BattleDefine._wall_name)) {

					// Once the buffer is used up, the symbol moves to the hit point, raised either
					// by distance times rate or from the y maximum, smoothed and clamped, and is
					// then aimed at the target.
					if (onwall_action_buffer <= 0) {
						var hitPos = hit.point;

						newpos = hitPos;
						if (onwall_y_use_distance) {
							newpos.y += Vector3.Distance (hitPos, cameraPos) * onwall_distance_y_rate;
							newpos.y = newY (newpos);
						} else {
							newpos.y = onwall_camera_y_max;
							newpos.y = newY (newpos);
						}
						symbol.position = newpos;
						symbol.rotation = Quaternion.LookRotation (targetPos - symbol.position);
					} else {
						onwall_action_buffer--;
					}

					isUseOnWallCamera = true; 
				} // end raycast
			} // end else
		} // end isQuestMainMenu

		// With no override active, the buffer is refilled and the symbol keeps its position but is
		// re-aimed at the target.
		if (!isUseOnWallCamera && !isUseOnPinchCamera &&!isUseOnCameraSwitch) {
			onwall_action_buffer = onwall_action_buffer_const;
			newpos = symbol.position;
			symbol.position = newpos;
			symbol.rotation = Quaternion.LookRotation (targetPos - symbol.position);
		}
	} // end onwall update

	/// <summary>
	/// Each fromChange flag marks an active override; the matching last field holds the value to
	/// restore on rollback.
	/// </summary>
	[SerializeField]bool fromChangeFieldofview;
	[SerializeField]float lastFieldofview;
	[SerializeField]bool fromChangeSceneRendersetting;
	[SerializeField]SceneRenderSettings lastSceneRendersetting;
	[SerializeField]bool fromChangeTimeScale;
	[SerializeField]float lastTimeScale;



}
