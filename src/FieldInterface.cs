/*
 * Turns battle touch input into character moves, enemy lock-ons, character switching and
 * camera-marker motion, with one scene component held in a static instance. OnPress classifies a
 * press as landing on the selected player, another player or empty ground. OnDrag steers the
 * dragged character or slides the camera marker, and OnPressUp issues the final move order and
 * resets state. Update runs during battle, advancing tap-move timing through the isDowning
 * counter, keeping the marker on the target player and healing reserve players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
public partial class FieldInterface : MonoBehaviour
{
	/// <summary>
	/// Set in Start; TargetPlayer reads null and ignores writes until then.
	/// </summary>
	static FieldInterface instance;

	#region MarkerObject
	[SerializeField]
	GameObject m_target_player;

	[SerializeField]
	Camera m_target_camera;

	public GameObject m_drag_on_player = null;
	public GameObject m_last_raycast_hit = null;
	public GameObject m_camera_marker;
	public GameObject m_key_marker;
	public GameObject m_skill_range_marker;
	public GameObject m_drag_mark;
	public GameObject m_current_mark;
	public GameObject m_targetenemy_mark;
	public GameObject move;

	public CameraEntity_Default m_camera_entity;

	int m_tap_target_layer = 1 << Define._layer_Layer3D_Tap;
	/// <summary>
	/// &lt;&lt; binds tighter than |, so this is (1 &lt;&lt; map) | (1 &lt;&lt; 3D layer): a mask
	/// hitting both layers.
	/// </summary>
	int m_target_layer = 1 << mainLayer | 1 << Define._layer_Layer3D;
	int m_target_layer2 = 1 << mainLayer;
	/// <summary>
	/// Map and field layers together; setAutoRunMarker raycasts with this mask.
	/// </summary>
	int m_target_layer3 = 1 << mainLayer | 1 << Define._layer_Field;
	/// <summary>
	/// Child node path that OnDrag passes to SetDirectionObject when it attaches the drag marker.
	/// </summary>
	string m_drag_object_node = "null/j_j1";
	public float kakudo = 0;
	public float kakudo2 = 0;
	private bool set = false;

	public static GameObject TargetPlayer {
		get
		{
			if (instance == null) return null;
			return instance.m_target_player; 
		}
		set
		{
			if (instance != null) instance.m_target_player  = value; 
		}
	}

	/// <summary>
	/// Assigned at the start of postStart, which Start launches.
	/// </summary>
	public static CameraEntity_Default cameraentity 
	{
		get
		{
			return getInstance().m_camera_entity;
		}
	}

	#endregion

	#region Basic

	[SerializeField]
	bool FirstChanged;

	public static FieldInterface getInstance ()
	{
		return instance;
	}

	static int mainLayer
	{ 
		get 
		{
			return Define._layer_Map; 
		}
	}
	#endregion
	#region Pinch
	[SerializeField]
	int toMoveStartPoint = DevelopPlayerSettings.instance.battleCameraSetting.toMoveStartPoint;

	public enum DragOn{
		none,
		character,
		floor,
		camerascreen
	}

	/// <summary>
	/// The pinch record is stored on the quest main menu location object, not on this component.
	/// </summary>
	private PinchStatus pinch
	{
		get
		{
			return LocationEntityBase<QuestMainMenu>.getInstance().pinch; 
		}
		set
		{
			LocationEntityBase<QuestMainMenu>.getInstance().pinch = value;
		}
	}

	static bool IsPinchStatus
	{
		get
		{
			// True when an instance exists and its pinch record has created set, as Update sets it
			// when it builds a record.
			return getInstance() != null && getInstance().pinch != null && getInstance().pinch.created;
		}
	}

	/// <summary>
	/// Always return value or null.
	/// </summary>
	public static PinchStatus GetPinchStatus
	{
		get
		{
			return IsPinchStatus ? getInstance().pinch : null;
		}
	}

	public static bool IsPinchActive
	{
		get
		{
			// Pinch handling applies only while the quest menu is in battle.
			return LocationEntityBase<QuestMainMenu>.getInstance() != null &&
				LocationEntityBase<QuestMainMenu>.getInstance().isBattle;
		}
	}

	public static bool IsPinching
	{
		get
		{
			return false;
		}
	}

	public static bool IsPinched
	{
		get
		{
			return IsPinchActive && IsPinchStatus;
		}
	}

	private bool isTaped
	{
		get
		{
			// isDowning is 1 (isdown) at a press and 99999 (isup) after release, so this reads
			// true from a press until its release while the finger is down.
			return _isDown && isDowning >= (int)TapmoveStatus.isdown && isDowning < (int)TapmoveStatus.isup;
		}
	}

	private bool isTapMoveStart
	{
		get
		{
			// Reading this has a side effect: while a tap is held it post-increments isDowning, so
			// each read counts one more frame. Example: toMoveStartPoint 3 and counter 1 give
			// reads 1, 2, 3 (false) then 4 (true), leaving 5.
			return isTaped && isDowning++ > toMoveStartPoint;
		}
	}

	private bool isTapMoveEnd
	{
		get
		{
			// True once released and the counter has been set to isup by OnPressUp or
			// PressUpForcing.
			return !_isDown && isDowning >= (int)TapmoveStatus.isup;
		}
	}

	public bool isTapMove
	{
		get
		{
			// OnPressUp reads this before it sets isup, so the end check there still sees the live
			// counter.
			return isDraged && isDowning > toMoveStartPoint && !isTapMoveEnd;
		}
	}

	private bool isTapFloor
	{
		get
		{
			return currentDragOn == DragOn.floor;
		}
	}

	private bool isTapCharacter
	{
		get
		{
            return currentDragOn == DragOn.character;
		}
	}

    private bool isTapCamerascreen
    {
        get
        {
            return currentDragOn == DragOn.camerascreen;
        }
    }

	/// <summary>
	/// Drag中のオブジェクトを返してください。
	/// Dragしてない場合は、nullを返してください。
	/// </summary>
	/// <value>The is draging.</value>
	public GameObject isDraging
	{
		get
		{
			if(currentDragOn == DragOn.character){
				return m_drag_on_player;
			}
			if(currentDragOn == DragOn.camerascreen){
				return m_camera_marker;
			}
			return null;
		}
	}

	/// <summary>
	/// Set in OnPressDown and cleared to none by initParam.
	/// </summary>
	public DragOn currentDragOn = DragOn.none;

	/// <summary>
	/// Values for isDowning: wait (0) with no press, isdown (1) at a press, isup (99999) after
	/// release. The counter climbs from 1 in between.
	/// </summary>
	private enum TapmoveStatus
	{
		wait,
		isdown = 1,
		isup = 99999
	}

	[SerializeField]
	bool isDraged;
	[SerializeField]
	bool isOnPressReleaseMoveing;

	[SerializeField]
	int isDowning;
	int lastPressFrame;
	#endregion

	#region RemarkBackPlayerLife
	float mBackPlayerCureTime;     //バックプレイヤーのHP 回復時間 残り
	#endregion

	#region Ui
	/// <summary>
	/// Start stores the instance, puts this object on the map layer and makes sure an input
	/// collider exists.
	/// </summary>
	void Start() {
		instance = this;
		StartCoroutine(postStart());
		if(!gameObject.layer.Equals(mainLayer)) {
			gameObject.layer = mainLayer;
		}
		m_input_collider = gameObject.GetComponent<BoxCollider>();
		if(m_input_collider == null) {
			m_input_collider = gameObject.AddComponent<BoxCollider>();
			// A 2000 by 2000 flat box centred on this object acts as the touch plane. It starts
			// disabled and Update enables it once characters may act. Because the object is on the
			// map layer, GetRayCastHitPoint can hit it. This size is set only when the collider
			// was added here.
			m_input_collider.size = new Vector3(2000f, 0.01f, 2000f);
			m_input_collider.center = Vector3.zero;
			m_input_collider.enabled = false;
		}
	}

	Vector3 camera_marker_position
	{
		get
		{
			// Each read moves the stored position up to camera_marker_speed units toward the
			// player. Example: at speed 1, a marker 5 units away arrives on the fifth frame of
			// Update's glide branch.
			_camera_marker_position = Vector3.MoveTowards(_camera_marker_position, TargetPlayer.transform.position, camera_marker_speed);
			return _camera_marker_position;
		}
	}

	[SerializeField]
	float camera_marker_speed = 1f;
	[SerializeField]
	float cameramarker_max_distance = 35f;

	//壁押し戻し判定のレイの長さ
	[SerializeField]
	float onwall_pushcheck_distance = 100f;

	//マーカーの当たり判定半径
	[SerializeField]
	float move_marker_radius = 0.5f;

	/// <summary>
	/// Sets isCameraMoveing and starts a tween of the marker to the player's current position,
	/// using camera_marker_speed as the tween time.
	/// </summary>
	void tweenCameraMarker()
	{
		isCameraMoveing = true;
		NGUIUtil_TweenController.Setting setting = new NGUIUtil_TweenController.Setting();
		setting.target = m_camera_marker;
		setting.time = camera_marker_speed;
		setting.pos = TargetPlayer.transform.position;
		NGUIUtil_TweenController.Begin(setting, string.Empty);
	}
	
	void LateUpdate()
	{
		
	}

	/// <summary>
	/// Trace string: Update overwrites it with a branch code after the acting check and appends a
	/// code for each later step; the paused path only appends.
	/// </summary>
	[SerializeField]private string updatestatus;
	[SerializeField]
	public bool isCameraMoveing;
	[SerializeField]
	Vector3 _camera_marker_position;
	/// <summary>
	/// Marker position before the latest drag step; WallPushUpdate2 derives the step direction from
	/// it.
	/// </summary>
	[SerializeField]
	Vector3 mLastPos;

	public Vector3 touch_position;

	public GameObject touchPositionObejct;
	public GameObject tapmovePositionObject;

	BoxCollider m_input_collider;

	/// <summary>
	/// Raw press state, stored by OnPress before any of its checks.
	/// </summary>
	[SerializeField]
	bool _isDown;

	[SerializeField]
	bool _isTapCamerascreen;
	/// <summary>
	/// During battle, a paused frame only steers the dragged character or holds the camera on the
	/// player. Otherwise one of camera glide, pinch, ground tap or character tap runs. Then the
	/// marker is snapped, skill state refreshed, the dragged character aimed and reserve players
	/// healed.
	/// </summary>
	void Update() {
		// クエスト選択時呼ばれるので、その時はreturn... Game.csで呼び出そうとしたけど、誰から呼ばれても同じなので変更なし;
		if(LocationEntityBase<QuestMainMenu>.getInstance() == null || !LocationEntityBase<QuestMainMenu>.getInstance().isBattle) {
			return;
		}

		// While the characters may not act, Update returns after this block. The pinch, tap-move,
		// skill-status and reserve-healing steps below run only while they may act.
		if(!APEvent_QuestMainMenu.Is_Character_Acting){
			if(is_character_move_touch && m_drag_on_player){
				setTapPosition();
				// The read advances isDowning while characters are paused, so tap-move timing
				// keeps counting.
				if(isTapMoveStart){
				}
				CharaCore(m_drag_on_player).SetDirectionObjectTargetPosition(touch_position);
			}else if(m_camera_marker != null && TargetPlayer && !_isTapCamerascreen && SkillDialogController.Instance.use_skill){
				updatestatus += "/ 001-001";
				m_camera_marker.transform.position = TargetPlayer.transform.position;
			}
			return;
		}
		// Enabled here rather than in Start, so the touch plane exists once characters may act.
		if(!m_input_collider.enabled) m_input_collider.enabled = true;
		updatestatus = "000-000";
		// Marks a stored pinch record inactive when pinch input does not apply, so the next pinch
		// builds a fresh record.
		if(!IsPinching || !IsPinchActive){
			if(IsPinchStatus){
				GetPinchStatus.isActive = false;
			}
		}
		if(isCameraMoveing){
			updatestatus = "000-001";
			// While the marker is still moving, the frame returns early, so the snap, skill and
			// healing steps wait until it arrives.
			Vector3 worldPos = camera_marker_position;
			if(worldPos == m_camera_marker.transform.position){
				isCameraMoveing = false;
			}else{
				m_camera_marker.transform.position = worldPos;
				return;
			}
		}else if (IsPinching && IsPinchActive){
			updatestatus = "000-002";
			if(pinch == null || !pinch.isActive){
				currentDragOn = DragOn.none;
				// The initializer reads the old pinch before the new one is stored, so a new pinch
				// continues from the last clamped value. Example: a last value of 120 becomes the
				// new offset, so clamping starts from Difference + 120.
				pinch = new PinchStatus(){offset = (pinch == null)? 0f : pinch.diffefence_and_offset, created = true};
			}
			pinch.Update();
			if(TargetPlayer != null){
				// A pinch cancels the target player's direction input and halts its movement.
				CharaCore(TargetPlayer).SetDirectionIsRelease();
				CharaCore(TargetPlayer).MoveStop();
			}
		}else if (isTapCamerascreen) {
			updatestatus = "000-003";
		}else if(isTaped){
			// A frozen or missing dragged character ends the drag and sets the counter back to
			// wait, which also clears _isDown.
			if(m_drag_on_player && !CharaCore(m_drag_on_player).IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)){
				setTapPosition();
				// isTapMoveStart advances the counter too, so the move begins only after the hold
				// passes toMoveStartPoint frames; isEnd false marks it as still dragging.
				if(isTapMoveStart && m_drag_on_player){
					updatestatus = "000-004";
					MoveControll(false, CharaCore(m_drag_on_player));
				}
			}else{
				initParam();
				initUpdateParam();
			}
		}

		// Update TargetPlayer Camera Pos;
		if(m_camera_marker != null && TargetPlayer && !_isTapCamerascreen) {
			updatestatus += "/ 001-001";
			m_camera_marker.transform.position = TargetPlayer.transform.position;
		}

		// Update Skill Control;
		if(TargetPlayer && LocationEntityBase<QuestMainMenu>.getInstance().isBattle) {
			updatestatus += "/ 002-001";
			CharaCore(TargetPlayer).CheckSkillStatusToController();
		}
		if(m_drag_on_player){
			updatestatus += "/ 003-001";
			CharaCore(m_drag_on_player).SetDirectionObjectTargetPosition(touch_position);
		}
		// Reached only after the acting check, so reserve players do not heal while characters are
		// paused.
		RecoveryRearPlayer();
	}
	#endregion

	#region PlayerControll



	/// <summary>
	/// Snaps the marker to the first player whose name matches, or to TargetPlayer when the name is
	/// empty or nothing matches.
	/// </summary>
	public void ForcingCameraMove(string target_name = "")
	{
		GameObject target = null;

		target = TargetPlayer;
		if(!string.IsNullOrEmpty(target_name))
		{
			foreach(GameObject go in ObjectPlayer.GetAllPlayerList())
			{
				if(go.name.Equals(target_name))
				{
					target = go;
					break;
				}
			}
		}

		m_camera_marker.transform.position = target.transform.position;
	}

	public void SetCameraPos(Vector3 Pos){
		// Turns on free camera mode, which OnDrag requires before ground drags move the marker.
		LocationEntityBase<QuestMainMenu>.getInstance().freeCameraActive = true;
		m_camera_marker.transform.position = Pos;
	}

	#endregion 

	#region BackPlayerController
	/// <summary>
	/// Adds battle time each call. When the total reaches BACK_PLAYER_CURE_TIME, it resets to zero
	/// and heals each alive reserve player by its back_cure in the same pass. Skill icons and
	/// cool-downs are refreshed on each call. Example: cure time 1 and 0.4 s steps heal on the
	/// third call (1.2), and the 0.2 overshoot is dropped. With no reserve players the timer does
	/// not advance.
	/// </summary>
	private void RecoveryRearPlayer()
	{
		if(TimeController.Instance == null) return;
		if(ObjectPlayer.GetAliveBackPlayerList().Count < 1) return;

		mBackPlayerCureTime += TimeController.Instance.GetBattleDeltaTime();

		bool is_cure = false;
		if(mBackPlayerCureTime >= BattleDefine.BACK_PLAYER_CURE_TIME) {
			is_cure = true;
			mBackPlayerCureTime = 0f;
		}

		foreach(GameObject go in ObjectPlayer.GetAliveBackPlayerList()) {
			CharacterCore cc = CharaCore(go);

			if(is_cure) {
				cc.GaugeController.Recovery(cc.character_setting.back_cure, false);
			}

			cc.CheckSkillStatusToIcon();
			cc.UpdateSkillCoolTime();
		}
	}
	#endregion

	/// <summary>
	/// 壁押し戻し処理
	/// 強制停止しない
	/// 移動中に壁に当たったら
	/// 壁と垂直になる方向へ移動スピード交互に同じ方向に進むのをやめる
	/// </summary>
	/// <param name="SourcePos">Marker現在位置</param>
	bool WallPushUpdate(ref Vector3 SourcePos){
		// Returns true when the floor collider was hit and SourcePos was replaced.
		return WallPushUpdate2(ref SourcePos);
	}

	//壁押し戻し
	//ターゲット移動方向に床壁確認のためのレイキャストを作る＞＞マーカー当たり判定半径分レイキャストが当たった所に置く＞＞マーカー当たり判定半径分奥に戻してやる（見た目マーカー当たり判定半径分手前に置いたのが確定）
	bool WallPushUpdate2(ref Vector3 SourcePos){
		bool hit_result = false;

		//壁当たり向けマスク
		int mask = 1<<Define._layer_Field;


		//移動進行方向
		Vector3 dir = (SourcePos - mLastPos).normalized;
		// With no movement since mLastPos the position is returned as is; this also skips the
		// distance clamp below.
		if(dir == Vector3.zero)return hit_result;

		// The ray starts onwall_pushcheck_distance behind the new position and runs forward that
		// length, so it can only hit between there and the new position. Example: distance 100 at
		// (10,0,0) moving +x runs from (-90,0,0) to (10,0,0).
		var StartPos = SourcePos + dir * onwall_pushcheck_distance * -1f; 	//レイキャストスタート位置
		var RayPos = SourcePos;												//Ray生成位置(ターゲット位置)
		var ray = new Ray (StartPos, dir);
		RaycastHit hit;

		if(SystemBase<BattleObjectController>.Instance.floor_collider.Raycast (ray, out hit, onwall_pushcheck_distance)) {

				// s ends at the hit point: test plus the unit vector toward the hit times the
				// distance to it. Example: a hit at (5,0,0) gives SourcePos (5,0,0), whatever test
				// was.
				var test = SourcePos - dir * move_marker_radius;
				var s = test;

				var c = hit.point;
				Vector3 vector_new = (c - test);
				var move = vector_new.normalized;
				var c1 = (c - test).magnitude;

				s += move * Vector3.Distance (test, c);
				// A true result makes OnDrag skip applying movepos, so on a hit the marker stays
				// where it was for that step.
				hit_result = true;
				SourcePos = s;
		}
		
		// Keeps the marker within cameramarker_max_distance of the world origin, along its own
		// position direction. Example: with a max of 35 and a result 40 units out, it becomes 35
		// units along the same direction from the origin.
		if(SourcePos.magnitude > cameramarker_max_distance)
			SourcePos = SourcePos.normalized * cameramarker_max_distance;
		
		return hit_result;
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield inside Start, so the camera entity, camera
	/// and marker exist once Start ends. It then waits a frame at a time until the effect asset
	/// table loads. After that it creates the skill-range and current-player markers inactive and
	/// keeps the drag mark as a prefab.
	/// </summary>
	IEnumerator postStart() {
		m_camera_entity = CameraController.Get() as CameraEntity_Default;
		m_target_camera = m_camera_entity.camera;

		if(!m_camera_marker) {
			m_camera_marker = FactoryPrefab.Initialize(new GameObject(BattleDefine._move_marker_name), gameObject);
			SphereCollider col = m_camera_marker.AddComponent<SphereCollider>();
			col.radius = move_marker_radius;
			// The marker gets a sphere collider of move_marker_radius on the field layer.
			col.gameObject.layer = Define._layer_Field;
		}
		while(true) {
			if(AssetBundleDLFromXML.instance.table(LoaderSetting.effect_asset) == null) {
				yield return true;
				continue;
			}

			m_skill_range_marker = effectInstantiate("eff_cm_0500_00", false);
			m_current_mark = effectInstantiate("eff_cm_0532_00", false);

			m_drag_mark = effectPrefab("eff_cm_0533_00");
			break;
		}
	}

	void OnDestroy() {
		if(m_camera_marker != null){
			Destroy(m_camera_marker);
		}
	}

	static CharacterCore CharaCore(GameObject t)
	{
		return ObjectCharacterTemp.GetTemp<CharacterCore>(t);
	}

	#region Cam

	/// <summary>
	/// Points the camera entity at the marker with smoothing off and clears drag state; setCamera
	/// calls this before sending its camera order.
	/// </summary>
	public void initCamera() {
		GameObject camera_marker_pin_point = m_camera_marker;
		getInstance().m_camera_entity.systemuse_SmoothCamera = false;
		getInstance().m_camera_entity.setCameraTarget(camera_marker_pin_point);
		initParam();
	}
	#endregion
	#region FieldFramework

	/// <summary>
	/// Loads the named effect from the effect asset bundle and instantiates it under this object,
	/// active or not as asked.
	/// </summary>
	GameObject effectInstantiate(string name, bool setactive = true) {
		FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle ();
		GameObject instance = FactoryPrefab.Create(loader.load(LoaderSetting.effect_asset, name), gameObject);
		instance.SetActive(setactive);
		return instance;
	}

	GameObject effectInstantiate(GameObject prefab, GameObject owner, bool setactive = true) {
		GameObject instance = FactoryPrefab.Create(prefab, owner);
		instance.SetActive(setactive);
		return instance;
	}

	/// <summary>
	/// Returns the prefab without instantiating it; OnDrag instantiates the drag mark from it when
	/// a character drag begins.
	/// </summary>
	GameObject effectPrefab(string name) {
		FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle ();
		return loader.load(LoaderSetting.effect_asset, name);
	}

	#endregion
	#region RayCast
	/// <summary>
	/// Map layer only; a miss returns Vector3.zero, and SkillControll treats zero as no hit, so a
	/// real hit exactly at the origin is ignored there.
	/// </summary>
	Vector3 GetRayCastHitPoint() {
		Ray ray = m_target_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycasthit;
		if(Physics.Raycast(ray, out raycasthit, float.MaxValue, m_target_layer2)) {
			return raycasthit.point;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Returns the parent of the hit transform as the tapped object.
	/// </summary>
	GameObject GetRayCastHitObject() {
		Ray ray = m_target_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycasthit;
		if(Physics.Raycast(ray, out raycasthit, float.MaxValue, m_tap_target_layer)) {
			return raycasthit.transform.parent.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Returns the first player in the reversed hit list whose parent is not target, or null; a
	/// single hit is not reordered.
	/// </summary>
	GameObject GetRayCastAllHitNonPlayer(GameObject target) {
		Ray ray = m_target_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] arrayRaycasthit = Physics.RaycastAll(ray, float.MaxValue, m_tap_target_layer);

		//逆順で調べる
		if(arrayRaycasthit.Length > 1) arrayRaycasthit = arrayRaycasthit.Reverse().ToArray();
        
		foreach(RaycastHit hit in arrayRaycasthit) {
			GameObject hit_object = hit.transform.parent.gameObject;
			if(!target.Equals(hit_object) && ObjectPlayer.IsMatchType(hit_object)) return hit_object;
		}
		return null;
	}

	/// <summary>
	/// Returns target when any tap-layer hit belongs to it and it is a player, otherwise null.
	/// </summary>
	GameObject GetRayCastAllHitPlayer(GameObject target) {
		Ray ray = m_target_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] arrayRaycasthit = Physics.RaycastAll(ray, float.MaxValue, m_tap_target_layer);
		foreach(RaycastHit hit in arrayRaycasthit) {
			GameObject hit_object = hit.transform.parent.gameObject;
			if(target.Equals(hit_object) && ObjectPlayer.IsMatchType(hit_object)) return hit_object;
		}
		return null;
	}

	/// <summary>
	/// Picks, from live active objects in the tagged list, one within 1.5 units of where the ray
	/// meets the touch plane. The threshold does not shrink, so when several qualify the last in
	/// list order is kept. Example: objects 1.0 and 0.5 away, in that order, both pass and the
	/// second is kept.
	/// </summary>
	GameObject GetNearestCharacterFromTouchPosition(string target_tag_name) {
		GameObject target = null;
		if(ObjectCharacterBase.GetTargetList(target_tag_name) == null) return target;

		Ray ray = m_target_camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycasthit;
		// 浮かせたターゲットマーカーからRaycastする

		if(m_input_collider.Raycast(ray, out raycasthit, float.MaxValue)) {
			float distance = 1.5f;
			//プレイヤータッチ判定拡張
			foreach(GameObject obj in ObjectCharacterBase.GetTargetList(target_tag_name)) {
				if(obj == null || !obj.activeSelf || !CharaCore(obj).GaugeController.isAlive())
					continue;

				if(distance > Vector3.Distance (obj.transform.position, raycasthit.point)) {
					target = obj;
				}
			}
		}
		return target;
	}
	#endregion
	#region TapControll

	/// <summary>
	/// A skill in use routes the press to SkillControll. In battle, a new press is ignored while a
	/// character is still being dragged, and a release is passed to OnPressUp with the dragged
	/// character.
	/// </summary>
	void OnPress(bool isDown) {
		_isDown = isDown;
		
		// クエスト選択時呼ばれるので、その時はreturn;
		if(LocationEntityBase<QuestMainMenu>.getInstance() == null) return;

		if(!LocationEntityBase<QuestMainMenu>.getInstance().fieldInput) return;

		// スキル操作中、移動させない
		if(SkillDialogController.Instance != null && SkillDialogController.Instance.use_skill) {
			SkillControll(CharaCore(TargetPlayer), isDown);
			return;
		}

		if(!LocationEntityBase<QuestMainMenu>.getInstance().isBattle) {
			return;
		}

		if(isDown) // OnPress!!
		{
			if(m_drag_on_player != null)return;
			initParam();
			CharacterCore targetCore = CharaCore(TargetPlayer);
			mouse_org = Input.mousePosition;
			OnPressDown(targetCore);
		}else{			// OnRelease!!
			OnPressUp(CharaCore(m_drag_on_player));
		}
	}

	/// <summary>
	/// タップした位置をtouch_positionにセット
	/// </summary>
	/// <returns>The tap position.</returns>
	Vector3 setTapPosition() {
		touch_position = GetRayCastHitPoint();
		// The sphere marker is placed at the raw hit before y is flattened; the tap-move marker
		// and the returned value use y = 0.
		setTapPositionMarker();
		touch_position.y = 0f;
		setTapMoveMarker(touch_position);
		return touch_position;
	}

	/// <summary>
	/// 敵に向かうのか床に向かうのかを決め、touch_positionにセットする
	/// </summary>
	/// <param name="target">Target.</param>
	void setAutoRunMarker(GameObject target) {
		if(CharaCore(target).IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)){
			return;
		}

		//一旦、押した場所の角度を算出し、押した点からレイを投げ、ヒットしたポイントを返す。
		Vector3 dir = (touch_position - target.transform.position).normalized;
		RaycastHit hit_release;

		int raylength = 9999;
		//床と敵にあたり判定
		if(Physics.Raycast (target.transform.position, dir, out hit_release, raylength, m_target_layer3)) {
			Debug.Log ("<color=#fff000>setAutoRunMarker...  hit.point:{0}</color>", hit_release.point);
			touch_position = hit_release.point;
			setTapMoveMarker(hit_release.point);
		}
	}
	#region Move&SkillController

	/// <summary>
	/// Skips frozen characters and passes input to the character, with isEnd marking a release. The
	/// callback given clears drag and press state.
	/// </summary>
	void MoveControll(bool isEnd, CharacterCore target) {
		if(target.IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)){
			return;
		}
		var result = target.InputTargetPosition(isEnd, ()=>{
			initParam();
			initUpdateParam();
		});
	}

	void SkillControll(CharacterCore target, bool is_down = true) {
		if(SkillDialogController.Instance.is_combo) return;
		// The local touch_position shadows the field, which stays unchanged. A miss (zero) sends
		// no skill position.
		Vector3 touch_position = GetRayCastHitPoint();
		if(!touch_position.Equals(Vector3.zero)) {
			touch_position.y = 0f;
			target.InputPositionOfSkill(touch_position, false);
		}

		if(!APEvent_PlayerGuide.isTutorialBossStage()) return;

		// Only on the tutorial boss stage does a release start the tutorial check.
		if(!is_down) instance.StartCoroutine(CheckTutorialSkill());
	}

	/// <summary>
	/// Blocks field input and waits 0.2 s. If an enemy is in range, it marks the skill call as
	/// allowed, first advancing the guide page on the first call, and fieldInput stays false here.
	/// Otherwise it gives input back.
	/// </summary>
	IEnumerator CheckTutorialSkill() {
		LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
		yield return new WaitForSeconds(0.2f);
		if(SystemBase<TutorialBattleController>.Instance.SkillRangeInEnemy) {
			if(SystemBase<TutorialBattleController>.Instance.CheckFirstCallSkill()) {
				APEvent_PlayerGuide.Touch2NextPage();
				yield return new WaitForSeconds(0.5f);
			}

			SystemBase<TutorialBattleController>.Instance.SkillCallOk = true;
		}
		else {
			LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
		}
	}
	#endregion
	#region mouseController

	Vector3 mouse_org;

	/// <summary>
	/// Classifies the press in order: the selected player, another player (made the selected player
	/// first), then empty ground. A damaged-moving, frozen or tutorial-rejected character returns
	/// before isDowning is set, so Update never treats that press as a tap.
	/// </summary>
	void OnPressDown(CharacterCore target) {
		// touch at the player character
		Debug.Log ("OnPressDown");
		GameObject getplayer;
		if((getplayer = GetRayCastAllHitPlayer(target.gameObject)) != null) {
			if(CharaCore(getplayer).IsDamageMove) return;
			if(CharaCore(getplayer).IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) return;
			if(SystemBase<TutorialBattleController>.Instance != null && !SystemBase<TutorialBattleController>.Instance.CheckTouchChar(getplayer)) return;
			currentDragOn = DragOn.character;
			APEvent_QuestMainMenu.Event_Character_Pause();

			is_character_move_touch = true;
			SystemBase<TouchMarkerController>.Instance.OnPressDownCharacter(getplayer);

			m_drag_on_player = getplayer;
			SystemBase<BattleAttributeController>.Instance.SetActive(true);
		}else if((getplayer = GetRayCastAllHitNonPlayer(target.gameObject)) != null){
			if(CharaCore(getplayer).IsDamageMove) return;
			if(CharaCore(getplayer).IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) return;
			if(SystemBase<TutorialBattleController>.Instance != null && !SystemBase<TutorialBattleController>.Instance.CheckTouchChar(getplayer)) return;
			// The third argument true sets _isTapCamerascreen, so Update stops snapping the marker
			// to the new player.
			ChangePlayer(getplayer.name, false, true);
			currentDragOn = DragOn.character;
			APEvent_QuestMainMenu.Event_Character_Pause();
			
			is_character_move_touch = true;
			SystemBase<TouchMarkerController>.Instance.OnPressDownCharacter(getplayer);

			m_drag_on_player = getplayer;
			SystemBase<BattleAttributeController>.Instance.SetActive(true);
		} else { // else touch the ground

			if(SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.IsNotInput)
				return;

			currentDragOn = DragOn.camerascreen;
			_isTapCamerascreen = true;
		}
		isDowning = (int)TapmoveStatus.isdown;
	}
	/// <summary>
	/// True between a character press and its release; while set, Update steers the dragged
	/// character even when characters are paused.
	/// </summary>
	public bool is_character_move_touch = false;

	/// <summary>
	/// When a drag happened with no tap move and no locked enemy, it raycasts toward the touch and
	/// moves there. Otherwise it drops any enemy lock and ends the move. A ground press is reset
	/// through initParam and initUpdateParam; other presses only drop m_drag_on_player. isup is set
	/// last.
	/// </summary>
	void OnPressUp(CharacterCore target) {
		Debug.Log ("OnPressUp {0}/ {1}", currentDragOn, target);
		if(target) {
			target.SetDirectionIsRelease();

			switch(currentDragOn) {
			case DragOn.character:
			if(isDraged){
				if(!isTapMove && (target.directionObject == null || target.directionObject.enemy == null)){
					//タップ終了した時動いてなければ、ターゲットの位置を取得し動く
					//一旦、押した場所の角度を算出し、押した点からレイを投げ、ヒットしたポイントを返す。
					Debug.Log ("...setAutoRunMarker");
					setAutoRunMarker(target.gameObject);
					MoveControll(true, CharaCore(target.gameObject));
				}else{
					//動いていたら、鉛筆を外し、どこで停止しかなを指定し、終了
					if(target.directionObject != null && target.directionObject.enemy != null) {
						target.SetTargetEnemy(null);
						if(SystemBase<TutorialBattleController>.Instance != null) {
							SystemBase<TutorialBattleController>.Instance.EndLockOnTutorial();
						}
					}
					MoveControll(true, CharaCore(target.gameObject));
				}
			}
				is_character_move_touch = false;
				// The character pause from OnPressDown is released only when the touch marker
				// controller returns true.
				if(SystemBase<TouchMarkerController>.Instance.OnPressUpCharacter(target.gameObject, true)){
					APEvent_QuestMainMenu.Event_Character_Pause_Release();
				}
				break;
			case DragOn.floor :
				target.SetNoTarget();
				MoveControll(true, CharaCore(target.gameObject));
				break;
			case DragOn.camerascreen :
				break;
			}
		}
		if(currentDragOn != DragOn.camerascreen){
			m_drag_on_player = null;
		}else{
			initParam();
			initUpdateParam();
		}
		isDraged = false;
		isDowning = (int)TapmoveStatus.isup;
		SystemBase<BattleAttributeController>.Instance.SetActive(false);
	}

	/// <summary>
	/// Ends the press like OnPressUp, but issues no move, does not release the character pause and
	/// leaves the battle attribute display as is.
	/// </summary>
	public void PressUpForcing()
	{
		CharacterCore target = CharaCore(m_drag_on_player);
		Debug.Log ("ForcingPressUp {0}/ {1}", currentDragOn, target);
		if(target) {
			target.SetDirectionIsRelease();
			if(currentDragOn.Equals(DragOn.character))
			{
				if(isDraged && target.directionObject != null && target.directionObject.enemy != null){
					target.SetTargetEnemy(null);
				}
				is_character_move_touch = false;
				SystemBase<TouchMarkerController>.Instance.OnPressUpCharacter(target.gameObject, false);
			}
		}
		if(currentDragOn != DragOn.camerascreen){
			m_drag_on_player = null;
		}else{
			initParam();
			initUpdateParam();
		}
		isDraged = false;
		isDowning = (int)TapmoveStatus.isup;
	}

	/// <summary>
	/// Runs for each drag step. A ground drag in free camera mode slides the marker. A character
	/// drag creates the direction marker on its first step and turns characters other than the
	/// selected one. Then the character nearest the touch is set or cleared as the enemy target.
	/// </summary>
	void OnDrag(Vector2 delta) {
		if(!LocationEntityBase<QuestMainMenu>.getInstance().fieldInput) return;

		// スキル操作中、移動させない
		if(SkillDialogController.Instance.use_skill) {
			SkillControll(CharaCore(TargetPlayer));
			return;
		}

		if(!LocationEntityBase<QuestMainMenu>.getInstance().isBattle) {
			return;
		}

		GameObject target = SystemBase<TouchMarkerController>.Instance.GetNearestCharacterFromTouchPosition(Input.mousePosition);

		// in camera screen.
		if(isTapCamerascreen) {
			if(LocationEntityBase<QuestMainMenu>.getInstance().freeCameraActive) {
				getInstance().m_camera_entity.systemuse_SmoothCamera = false;
				getInstance().m_camera_entity.setCameraTarget(m_camera_marker);
				TapMoveSetting setting = DevelopPlayerSettings.instance.tapMoveSetting;
				Vector3 drag_offset = Input.mousePosition - mouse_org;
				Vector3 movepos = m_camera_marker.transform.position;

				Vector3 forward = m_target_camera.transform.TransformDirection(Vector3.forward);
				// y is zeroed but the vector is not renormalised, so a steeper camera gives a
				// smaller step. Example: forward (0,-0.6,0.8) yields 0.8 per unit of delta.y.
				forward.y = 0;
				Vector3 right = m_target_camera.transform.TransformDirection(Vector3.right);

				// The marker moves opposite to the finger. Example: delta.x 10 with floor_drag_x
				// 0.1 moves it 1 unit along -right.
				movepos -= right * (delta.x * setting.floor_drag_x) + forward * (delta.y * setting.floor_drag_z);

				// Taken before the wall check so WallPushUpdate2 can derive the step direction.
				mLastPos = m_camera_marker.transform.position;

				if(DevelopPlayerSettings.instance.debugBattleSetting.Debug_Wall_Stop){
					if(!WallPushUpdate(ref movepos))m_camera_marker.transform.position = movepos;
				}else{
					m_camera_marker.transform.position = movepos;
				}
			}
		}

		// tapFloor
		else if(isTapFloor) { // In tapFloorAndMove
			Debug.Log ("OnDrag ...5");
			currentDragOn = DragOn.floor;
		}

		// In tapTarget
		else if(isTapCharacter) { // In tapTarget
			if(m_drag_on_player && !CharaCore(m_drag_on_player).IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) {
				// OnDrag in Ray hit target.
				if(!isDraged) {
					// Runs on the first drag step only, since isDraged is set at the end of this
					// method. A fresh drag-mark instance is attached at m_drag_object_node and
					// aimed at the touched point.
					CharaCore(m_drag_on_player).SetDirectionObject(effectInstantiate(m_drag_mark, gameObject, true),
						m_drag_object_node, setTapPosition());
				}

				if(TargetPlayer != m_drag_on_player) {
					// The selected player is not turned here; other dragged characters face the
					// touch point.
					CharaCore(m_drag_on_player).SetDirection(touch_position);
				}
			}
		}else if(isTaped){
		}

		if(m_drag_on_player != null) {
			// No character near the touch clears the enemy lock and calls CallDamageUp(false);
			// otherwise that character becomes the lock-on target.
			if(target == null) {
				CharaCore(m_drag_on_player).UnsetDirectionOfEnemy();

				SystemBase<TouchMarkerController>.Instance.NonDragEnemy();
				BattleAttributeController.Instance.CallDamageUp(false);
			}
			else {
				CharaCore(m_drag_on_player).SetDirectionOfEnemy(target);

				SystemBase<TouchMarkerController>.Instance.OnDragEnemy(m_drag_on_player, target);
			}
		}

		// OnPressUp reads this to choose between auto-run and ending a move.
		isDraged = true;

	}

	#endregion
	#endregion

	#region Debug
	//キャラ入れ替え
	//pinchでキャラ切り先したりするからdebugじゃない
	public static void ChangePlayer(string charaId, bool is_camera_moving = false, bool is_tap_camera_screen = true) {
		// 配置されたCharacterを順な捜索し、丁度いい奴を入れる。
		List<GameObject> players = ObjectPlayer.GetAllPlayerList();

		// Selects the living player named charaId and deselects the other active ones. If the
		// match is dead, the current TargetPlayer is reselected afterwards. The first successful
		// change seeds the marker from the camera root, sets up the camera and reopens field
		// input.
		Debug.Log ("players.Count : {0}, {1}", players.Count, charaId);

		if(players.Count < 1) return;
		//デフォルトは未選択で初期化 ..
		//フラッグを使って回る;
		bool fail_changed = false;

		foreach(GameObject go in players) {

			if(go.name.Equals(charaId)) {
				Debug.Log("execute ChangePlayer ...go : {0}", go);
				CharacterCore cc = CharaCore(go);

				if(!cc.GaugeController.isAlive()) {
					fail_changed = true;
					Debug.Log("fail_changed @ {0}", go);
					continue;
				}

				TargetPlayer = go;
				cc.ChangeSelect(true);

				if(!instance.FirstChanged){
					instance.FirstChanged = true;
					instance._camera_marker_position = cameraentity.rootObject.transform.position;

					setCamera ();
					getInstance().toNextTouch();
				}
				AudioClipsetting.play(AudioClipsetting.Call.change_player, cc, false, null);
				getInstance().tapmovePositionObjectDisable();
				// The current-player mark is moved onto the new selection.
				FactoryPrefab.Initialize(instance.m_current_mark, go);
                cc.GaugeController.ViewHpGauge(GaugeController.GaugeType.hp);

			}else if(go.activeSelf) {
				CharacterCore cc = CharaCore(go);
				cc.ChangeSelect(false);
			}
		}

		if(fail_changed) {
			CharacterCore cc = CharaCore(TargetPlayer);
			cc.ChangeSelect(true);
		}

		// Applied after the loop, even when no name matched, along with a drag-state reset.
		instance.isCameraMoveing = is_camera_moving;
		instance.initParam();
		instance._isTapCamerascreen = is_tap_camera_screen;

		CharaCore(TargetPlayer).status_controller.UpdateStatusIcon(CharaCore(TargetPlayer));
	}

	public static void CallChangeByDeck(string charaId)
	{
		Debug.Log("CallChangeByDeck {0}, {1}", charaId, TargetPlayer.name.Equals(charaId));
		// Acts only when charaId names the current target player.
		if(!TargetPlayer.name.Equals(charaId)) return;
		CharaCore(TargetPlayer).DebugCharaChange();
		return;
	}
	#endregion
	#region Update
	private void initUpdateParam() {
		Debug.Log ("initUpdateParam");
		// With the counter at wait and _isDown false, isTaped reads false until the next press.
		isDowning = (int)TapmoveStatus.wait;
		_isDown = false;
	}

	private void initParam() {
Debug.Log ("<color=#ffffff>initParam</color>");
		// The counter is left alone, so callers needing a full reset also call initUpdateParam.
		currentDragOn = DragOn.none;
		isOnPressReleaseMoveing = false;
		m_drag_on_player = null;
	}
	#endregion

	#region Common_Library
	// フィールドモデルの名称を取得（ミッション判定で使用）
	public static string getFieldModel()
	{
		// Logs an error and returns null when the instance or its UriElementHolder is missing;
		// otherwise returns the element's resource name.
		if(instance == null || instance.GetComponent<UriElementHolder>() == null)
		{
			Debug.LogError("Missing Element! @Field Model");
		}
		return (instance != null && instance.GetComponent<UriElementHolder>() != null) ? instance.GetComponent<UriElementHolder>().element.resource : null;
	}

	public static bool checkFieldModel(string name)
	{
		// name must not be null, since Equals is called on it; a null field model compares false.
		return name.Equals(getFieldModel());
	}
	#endregion

	#region tapMoveControll
	public static void setCamera(System.Action callback = null){
        // Does nothing before Start; otherwise resets the camera onto the marker and sends the
        // attack_ready_tapmove order, attaching the callback when one is given.
        if(instance == null)return;
		instance.initCamera();
		if(callback == null)
        	new CameraEntity_TargetTelegram().Set(CameraEntity_Default.CameraOrder.attack_ready_tapmove.ToString (), instance.m_camera_marker);

        else
            new CameraEntity_TargetTelegram().SetCallback(callback).Set(CameraEntity_Default.CameraOrder.attack_ready_tapmove.ToString(), instance.m_camera_marker);
    }

	public static void SetSpecialCamera(System.Action callback)
	{
		if(instance == null) return;
		new CameraEntity_TargetTelegram().SetCallback(callback).Set(CameraEntity_Default.CameraOrder.skill_select.ToString(), instance.m_camera_marker);
	}

	public void toNextTouch()
	{
		LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
	}

	#endregion
	#region touchController
	#region markerController

	static void setTapMoveMarker(Vector3 pos)
	{
		// Creates the tap-move effect on first use and moves it to pos;
		// tapmovePositionObjectDisable destroys it, so the next call creates it again.
		FieldInterface instance = getInstance();
		if(instance == null) return;
		if(instance.tapmovePositionObject == null) 
		{
			instance.tapmovePositionObject = instance.effectInstantiate("eff_cm_0530_00", true);
			instance.tapmovePositionObject.transform.parent = instance.transform;
		}

		instance.tapmovePositionObject.transform.position = pos;
	}

	static void setTapPositionMarker()
	{
		// Creates a half-size primitive sphere under this object on first use and moves it to
		// touch_position.
		FieldInterface instance = getInstance();
		if(instance == null) return;
		if(instance.touchPositionObejct == null) {
			instance.touchPositionObejct = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			instance.touchPositionObejct.transform.parent = getInstance().transform;
			instance.touchPositionObejct.transform.localScale = Vector3.one * 0.5f;
		}
		instance.touchPositionObejct.transform.position = instance.touch_position;
	}

	public static void ChangeSkillRangeMarkerActive(bool is_active, GameObject character = null, float size = 1f)
	{
		// A null character parks the marker at the world origin; size scales only the horizontal
		// axes.
		if(character == null)
			instance.m_skill_range_marker.transform.position = Vector3.zero;
		else
			instance.m_skill_range_marker.transform.position = character.transform.position;
		instance.m_skill_range_marker.transform.localScale = new Vector3(size, 1f, size);
		instance.m_skill_range_marker.SetActive(is_active);
	}

	public void effectDisable() 
	{
		tapmovePositionObjectDisable();
		m_current_mark.SetActive(false);
	}

	public void ChangeCurrentMarkActive(bool is_active)
	{
		if(m_current_mark == null)return;
		m_current_mark.SetActive(is_active);
	}

	public void tapmovePositionObjectDisable() {
		// Destroys rather than hides the marker, using the static instance's field.
		if(instance.tapmovePositionObject) 
			Destroy(instance.tapmovePositionObject);
	}

	#endregion
	#endregion
}
