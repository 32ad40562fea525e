/*
 * Runs the battle scene's on-screen helpers. Start launches two polling coroutines: postStart
 * waits frame by frame for the effect settings and asset bundles, builds the hidden skill effects
 * and lock-on marker template, then finds and wires the HUD buttons; LoadStage waits for the stage
 * and picks its single active floor renderer. Later calls reparent and show or hide the effects,
 * swap the floor for preloaded skill backgrounds, and spawn or clear lock-on markers. The effect,
 * button and floor methods use their fields directly, so they need the matching coroutine to have
 * finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------
public class BattleObjectController : SystemBase<BattleObjectController>
{
	//ボタンなどが収納されている
	UIPanel m_battle_panel = null;

	//ターゲットマーカー
	GameObject m_skill_target_marker = null;
	//ロックオンレンジ
	List<GameObject> m_lockon_target = new List<GameObject>();

	//スキル用エフェクト
	GameObject m_player_skill_effect = null;
	GameObject m_enemy_skill_effect = null;

	//床のオブジェクト
	[SerializeField]public MeshRenderer m_floor_renderer = null;
	/// <summary>
	/// Filled by LoadStage with the first renderer whose name contains the transition name; it is
	/// only assigned while still null.
	/// </summary>
	[SerializeField]public MeshRenderer m_transition_renderer = null;

	//CommonEffectSetting用参照(READONLY)
	ModelEffectSetting m_common_effect_setting = null;

	//ロードするスキル背景を格納するアセットバンドル
	AssetBundle m_skill_space_bundle = null;
	//サーブしたスキル背景のGameObjectを保持
	Dictionary<int, GameObject> m_skill_spaces;

	//自動・倍速ボタン
	GameObject m_play_mode_auto = null;
	/// <summary>
	/// Each of these HUD references is found once in postStart and then kept.
	/// </summary>
	BoxCollider m_play_mode_auto_collider = null;
	GameObject m_play_speed_fast = null;
	BoxCollider m_play_speed_fast_collider = null;
	UIToggle m_play_speed_fast_toggle = null;

	//戦闘一時中断ボタン
	GameObject m_pause_btn = null;

	//カメラ切り替えボタン
	GameObject m_camera_btn = null;
	GameObject m_camera_child_in = null;

	Collider m_floor_collider = null;

	/// <summary>
	/// Lazily caches the floor renderer's collider; once cached it is returned as is until
	/// m_floor_renderer becomes null, which clears the cache and yields null.
	/// </summary>
	public Collider floor_collider
	{
		get
		{
			if (m_floor_collider == null && m_floor_renderer != null)
			{
				m_floor_collider = m_floor_renderer.GetComponent<Collider>();
			}
			else if (m_floor_renderer == null)
			{
				m_floor_collider = null;
			}

			return m_floor_collider;
		}
	}



	void Start()
	{
		//スキル背景アッセトバンドル
		//----------------------------------------
		// "BG_skill#" として取得する
		//----------------------------------------
		m_skill_spaces = new Dictionary<int, GameObject>();

		//------------------------------
		// エフェクトとボタンの参照が出来るまでループする
		//------------------------------
		StartCoroutine(postStart());

		//------------------------------
		// ステージの情報を取得
		//------------------------------
		SetStageInfo();
	}

	/// <summary>
	/// Each wait loop yields one frame per failed check, so setup spreads over as many frames as
	/// the settings, bundles and HUD need to appear.
	/// </summary>
	IEnumerator postStart()
	{
		//エフェクト情報が参照出来るまでループ
		while(true)
		{
			// The common effect setting is fetched only once; until the settings singleton exists
			// the loop yields and restarts.
			if(m_common_effect_setting == null)
			{
				if(ILoadJsonUserDefault<ModelEffectSetting>.GetInstance() == null){ yield return true; continue; }
				//Common
				m_common_effect_setting = ILoadJsonUserDefault<ModelEffectSetting>.GetInstance().Get(Define._setting_common);
			}
			// Leaves the first loop only when the effect bundle table is available, since the
			// three effects below load from it.
			AssetBundleDLFromXML axml = AssetBundleDLFromXML.instance;
			if( axml != null && axml.table(LoaderSetting.effect_asset) != null) 
				break;
			yield return true;
		}
		
		// Both skill effects start hidden under the Quest entity; OnPlayerSkillEffect and
		// OnEnemySkillEffect later move them onto a character.
		m_player_skill_effect = FactoryPrefab.Create(
			new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, m_common_effect_setting.fx_skill_operation),
			LocationEntityBase<Quest>.getInstance().gameObject
			);
		m_player_skill_effect.SetActive(false);

		m_enemy_skill_effect = FactoryPrefab.Create(
			new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0255_00"),
			LocationEntityBase<Quest>.getInstance().gameObject
			);
		m_enemy_skill_effect.SetActive(false);

		// The marker is kept as a hidden template under this object; SetLockOn clones it for each
		// target.
		m_skill_target_marker = FactoryPrefab.Create(
			new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0522_00")
			,gameObject
			);
		m_skill_target_marker.SetActive(false);

		// skill_space 背景アタッチメントを取得	
		while(true)
		{
			AssetBundleDLFromXML axml = AssetBundleDLFromXML.instance;
			if( axml != null && axml.table(LoaderSetting.bg_asset) != null) 
				break;
			yield return true;
		}
		m_skill_space_bundle = AssetBundleDLFromXML.instance.table(LoaderSetting.bg_asset);

		//自動・倍速ボタン設定
		while(true)
		{
			if(m_battle_panel == null)
			{
				GameObject hud = GameObject.Find(PrefabPath.battle_panel);
				if(hud == null){ yield return true; continue; }
				m_battle_panel = hud.GetComponent<UIPanel>();
			}
			if(m_play_speed_fast == null)
			{
				Transform temp = m_battle_panel.transform.FindChild(PrefabPath.time_change);
				if(temp == null){ yield return true; continue; }
				m_play_speed_fast_collider = temp.GetComponent<BoxCollider>();
				m_play_speed_fast_toggle = temp.GetComponent<UIToggle>();
				// The returned "active" child is the object whose activeSelf play_speed_fast
				// reads.
				m_play_speed_fast = ButtonSetting(temp, "ChangePlaySpeed","active");
				// In the tutorial stage the buttons stay hidden, and ChangeButtonActive returns
				// early there, so nothing shows them again.
				if (APEvent_PlayerGuide.isTutorialStage() == true)
				{
					this.m_play_speed_fast_collider.gameObject.SetActive(false);
				}
			}
			if(m_play_mode_auto == null)
			{
				Transform temp = m_battle_panel.transform.FindChild(PrefabPath.mode_change);
				if(temp == null){ yield return true; continue; }
				m_play_mode_auto_collider = temp.GetComponent<BoxCollider>();
				m_play_mode_auto = ButtonSetting(temp, "ChangePlayMode","active");
				if (APEvent_PlayerGuide.isTutorialStage() == true)
				{
					this.m_play_mode_auto_collider.gameObject.SetActive(false);
				}
			}
			if(m_pause_btn == null)
			{
				Transform temp = m_battle_panel.transform.FindChild(PrefabPath.pause_btn);
				if(temp == null){ yield return true; continue; }
				m_pause_btn = temp.gameObject;
				if (APEvent_PlayerGuide.isTutorialStage() == true)
				{
					this.m_pause_btn.SetActive(false);
				}

			}
			if(m_camera_btn == null)
			{
				Transform temp = m_battle_panel.transform.FindChild(PrefabPath.camera_btn);
				if(temp == null){ yield return true; continue; }
				m_camera_btn = temp.gameObject;
				// The "in" child's activeSelf is what camera_mode reports.
				m_camera_child_in = m_camera_btn.transform.Find("in").gameObject;
				if (APEvent_PlayerGuide.isTutorialStage() == true)
				{
					this.m_camera_btn.SetActive(false);
				}
			}
			break;
		}

		yield break;
	}

	/// <summary>
	/// Registers the named method on the toggle's onChange when a UIToggle is present, then returns
	/// the named child object.
	/// </summary>
	GameObject ButtonSetting(Transform temp, string method, string child_name)
	{
		UIToggle toggle = temp.gameObject.GetComponent<UIToggle>();
		if (toggle != null){
		toggle.onChange.Add(new EventDelegate(this, method));
		}
		return temp.transform.FindChild(child_name).gameObject;
	}

	//ボタンの初期動作設定
	public void ChangeButtonActive(bool is_active)
	{
		// 操作説明中は動作しない

		if (APEvent_PlayerGuide.isTutorialStage() == true)
		{
			return;
		}

		// Uses the button fields without null checks, so it expects postStart to have found every
		// button.
		this.m_play_speed_fast_collider.gameObject.SetActive(is_active);
		this.m_play_mode_auto_collider.gameObject.SetActive(is_active);
		m_pause_btn.SetActive(is_active);
		m_camera_btn.SetActive(is_active);
	}

	//----------------------------------------
	//自動、倍速の動作
	//----------------------------------------
	public bool play_mode_auto
	{
		get
		{
			// Reports false until postStart has found the button; after that it follows whether
			// the "active" child is active itself.
			if(m_play_mode_auto == null){return false;}
			return m_play_mode_auto.activeSelf;
		}
	}
	public bool play_speed_fast
	{
		get
		{
			if(m_play_speed_fast == null){return false;}
			return m_play_speed_fast.activeSelf;
		}
	}
	public bool camera_mode
	{
		get
		{
			if(m_camera_child_in == null){return false;}
			return m_camera_child_in.activeSelf;
		}
	}
	
	/// <summary>
	/// Runs from the toggle's onChange, reading the new state through play_speed_fast to pick the
	/// fast or default timescale.
	/// </summary>
	public void ChangePlaySpeed()
	{
		if(play_speed_fast)
		{
			APEvent_QuestMainMenu.ChangeTimeScale(MathStatus.GetFastTimescale());
		}
		else
		{
			APEvent_QuestMainMenu.ChangeTimeScale(MathStatus.GetDefaultTimescale());
		}
	}

	public void ReturnPlaySpeed()
	{
		if(play_speed_fast)
		{
			// Turns fast mode off through the toggle rather than setting the timescale here; the
			// timescale change is left to the onChange handler registered in postStart.
			m_play_speed_fast_toggle.value = false;
		}
	}
	
	void ChangePlayMode(){}

	public void OnBattlePanel()
	{
		// Showing the panel sets its alpha to 1 and enables the NGUI camera so its buttons receive
		// touches again.
		if (this.m_battle_panel != null)
		{
			//表示
			this.m_battle_panel.alpha = 1.0f; 
			//タッチの判定
			ObjectCamera.NGUICamera.enabled = true;
		}
	}

	public void OffBattlePanel()
	{
		if (this.m_battle_panel != null)
		{
			//表示
			this.m_battle_panel.alpha = 0.0f; 
			//タッチの判定
			ObjectCamera.NGUICamera.enabled = false;
		}
	}

	//プレイヤーとエネミースキル使用のとき式にエフェクトを出す
	public void OnPlayerSkillEffect(GameObject obj)
	{
		// Parenting to the target and zeroing local rotation and position puts the effect at the
		// target's origin so it follows the target.
		m_player_skill_effect.transform.parent = obj.transform;
		m_player_skill_effect.transform.localEulerAngles = Vector3.zero;
		m_player_skill_effect.transform.localPosition = Vector3.zero;
		m_player_skill_effect.SetActive(true);
	}
	
	public void OffPlayerSkillEffect()
	{
		// Moved back under the Quest entity before hiding so it no longer follows the character.
		m_player_skill_effect.transform.parent = LocationEntityBase<Quest>.getInstance().gameObject.transform;
		m_player_skill_effect.SetActive(false);
	}
	
	public void OnEnemySkillEffect(GameObject obj)
	{
		m_enemy_skill_effect.transform.parent = obj.transform;
		m_enemy_skill_effect.transform.localEulerAngles = Vector3.zero;
		m_enemy_skill_effect.transform.localPosition = Vector3.zero;
		m_enemy_skill_effect.SetActive(true);
	}
	
	public void OffEnemySkillEffect()
	{
		m_enemy_skill_effect.transform.parent = LocationEntityBase<Quest>.getInstance().gameObject.transform;
		m_enemy_skill_effect.SetActive(false);
	}
	
	//コンボスキルのエフェクトを出す
	public void OnComboSkillEffect(GameObject obj)
	{
		// Needs m_common_effect_setting, which postStart loads.
		ParticleController.View(
			obj,
			m_common_effect_setting.fx_combo_skill,
			m_common_effect_setting.fx_combo_skill_type
			);

	}

	//ステージのオブジェクトを取得
	public void SetStageInfo()
	{
		StartCoroutine(LoadStage());
	}
	
	IEnumerator LoadStage()
	{
		GameObject stage = null;

		while(true){
			// Polls by name once per frame until the stage object exists.
			stage = GameObject.Find(BattleDefine._stage_name);
			if(stage == null){ yield return true; continue;}
			break;
		}

		while(true)
		{
			//すべての子供オブジェクトを取得
			int count = 0;
			// The transition renderer is looked for on every renderer, before the active check,
			// while floors are counted only among active ones.
			foreach(MeshRenderer renderer in stage.GetComponentsInChildren<MeshRenderer>())
			{
				if(m_transition_renderer == null)
				{
					if(renderer.gameObject.name.Contains(BattleDefine._transition_name))
					{
						m_transition_renderer = renderer;
					}
				}
				if(renderer.gameObject.activeSelf == false){continue;}
				if(renderer.gameObject.name.Contains(BattleDefine._floor_name))
				{
					count++;
					m_floor_renderer = renderer;
				}
			}
			// Exactly one active floor is required; with two, count is 2 and the scan repeats next
			// frame, and m_floor_renderer holds the last match meanwhile.
			if(count == 1){break;}
			//そもそも見つかるまでループ
			yield return true;
		}
	}

	//SuperAttack時の背景変更（バックグラウンド用)
	public void OnSuperAttackBackGround(){
		// Reading Renderer.material gives this renderer its own material instance, so only this
		// floor's color changes.
		m_floor_renderer.material.color = BattleDefine._skill_stage_color;
	}	
		
	public void OffSuperAttackBackGround(){
		m_floor_renderer.material.color = BattleDefine._default_stage_color;
	}	


	//-------------------------------------------------------
	//スキルシーン始まるより前に呼ぶ : アセットを参照できるように
	//-------------------------------------------------------
	public void PreCallSkillSpace(int space_number)
	{
		// エラーチェック（'0'以下の場合は処理を抜ける。）
		if(space_number < 1){	return;	}

		//すでにロードしていたら何もしない
		if(m_skill_spaces.ContainsKey(space_number)){	return;	}

		//------------------------------
		// prefabタグ名を作成
		//------------------------------
		string prefab_name = string.Format("BG_skill{0:00}", space_number); 

		//------------------------------
		// フィールドサーブ
		//------------------------------
		FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle();
		
		//呼ぶ
		GameObject obj = FactoryPrefab.Create(
			loader.load<GameObject>(LoaderSetting.bg_asset, prefab_name),
			LocationEntityBase<Quest>.getInstance().gameObject
			);
		
		//そもそもバックグラウンドエフェクトが見つからなければ何もせずに抜ける
		if(obj == null){return;}
		obj.SetActive(false);

		m_skill_spaces.Add(space_number, obj);
	}
	
	//-------------------------------------------------------
	//スキルシーンが始まった時に呼ぶ
	//-------------------------------------------------------
	public void CallStartSkillSpace(int space_number)
	{
		// Numbers never preloaded are ignored, so the floor stays visible.
		if(m_skill_spaces.ContainsKey(space_number))
		{
			//元のステージを非表示にする
			m_floor_renderer.gameObject.SetActive(false);
			//設定のパターンを表示する
			m_skill_spaces[space_number].SetActive(true);
		}
	}
	
	//-------------------------------------------------------
	//バックグラウンド表示を元に戻す
	//-------------------------------------------------------
	public void CallEndSkillSpace(int space_number)
	{
		// Hides the background and shows the floor again, undoing CallStartSkillSpace for the same
		// number.
		if(m_skill_spaces.ContainsKey(space_number))
		{
			//それぞれのパターンを非表示にする
			m_skill_spaces[space_number].SetActive(false);
			//元に戻す
			m_floor_renderer.gameObject.SetActive(true);
		}
	}

	//ターゲットのロックオン再生
	public void SetLockOn(GameObject obj)
	{
		// Each call adds a new marker named after the target and placed at its current position;
		// it is parented to this object, so it does not follow the target.
		GameObject effect = FactoryPrefab.Create(m_skill_target_marker, gameObject);
		effect.name = string.Format("lockon.{0}", obj.name);
		effect.transform.position = obj.transform.position;
		
		m_lockon_target.Add(effect);
	}
	
	//ロックオン全解除
	public void SetUnLockOn()
	{
		if(m_lockon_target.Count < 1){return;}
		
		// Destroys every marker created since the last clear, then empties the list.
		foreach(GameObject obj in m_lockon_target)
		{
			Destroy(obj);
		}
		m_lockon_target.Clear ();
	}
}
