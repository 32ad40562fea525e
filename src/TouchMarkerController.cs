/*
 * Places and animates touch markers on a UI layer laid over the battle field. A press on a
 * character shows a ring over that character and hides the gauges. It also clones a hit marker
 * over each living enemy. Dragging onto an enemy moves that enemy's marker and recolours it from
 * the favoured-target checks. On release, a coroutine either keeps the enemy marker over its
 * target or the marker is cancelled, and then the clones are removed. m_disp_enemy_target and
 * m_touchable_list carry state between these calls. During a weak or resist lock-on tutorial,
 * release goes through a separate path that reports to TutorialBattleController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タッチマーカー処理クラス
/// </summary>
/// <example>
/// システムクラスのため、コンポーネントアクセス方法が特殊
/// GetInstance().xxxxとしてアクセスすること
/// </example>
public class TouchMarkerController : SystemBase<TouchMarkerController>
{
    /// <summary>
    /// トラッキング処理の上限
    /// </summary>
    private static readonly float m_tracking_value = 0.01f;
    /// <summary>
    /// タッチマーカーのアニメーション種別
    /// </summary>
    public enum TOUCH_ANIME { IN, OUT, CANCEL }

    /// <summary>
    /// タッチマーカー本体
    /// </summary>
    private Transform m_touch_transform;
    /// <summary>
    /// プレイヤー用
    /// </summary>
    private Transform m_touch_player_transform;
    /// <summary>
    /// プレイヤーのタッチ状態のマーカー
    /// </summary>
    private Transform m_touch_enemy_transform;
    /// <summary>
    /// プレイヤーのタッチ状態のマーカー
    /// </summary>
    private UIWidget m_touch_enemy_widget;
    /// <summary>
    /// プレイヤーのタッチ状態のマーカー
    /// </summary>
    private Transform m_touch_enemy_child;
    /// <summary>
    /// ターゲット状態のマーカー(TouchMarker.prefab内に設置)
    /// </summary>
    private Transform m_touch_target_transform;
    /// <summary>
    /// プレイヤーのタッチ状態のマーカーのアニメーター
    /// </summary>
    private Animator m_touch_enemy_animator;
    /// <summary>
    /// ヒットマーカーリスト
    /// </summary>
    private Dictionary<CharacterCore, GameObject> m_touchable_list = new Dictionary<CharacterCore, GameObject>();
    /// <summary>
    /// 現在ターゲットしている敵キャラ
    /// </summary>
    private GameObject m_disp_enemy_target;
    /// <summary>
    /// トラッキング用コルーチン
    /// </summary>
    private IEnumerator m_tracking_corutine;

    /// <summary>
    /// TouchMarker親のTransform
    /// </summary>
    public Transform touch_transform { get { return m_touch_transform; } }

    /// <summary>
    /// Setup is deferred to a coroutine that waits for the TouchMarker prefab's objects, because
    /// the marker lookups below need them to exist.
    /// </summary>
    private void Start()
    {
        StartCoroutine(InitializeCorutine());
    }

    /// <summary>
    /// 初期化確認用コルーチン
    /// TouchMarker.prefabが生成されてから初期化処理を行う
    /// </summary>
    private IEnumerator InitializeCorutine()
    {
        // Polls once per frame and yields before each lookup, so the first search runs a frame
        // after Start. It needs transform.parent to be set, and it keeps looping as long as the
        // child named PrefabPath.touch_parent is not found.
        while (m_touch_transform == null)
        {
            yield return true;
            m_touch_transform = transform.parent.FindChild(PrefabPath.touch_parent);
        }

        // Runs only after m_touch_transform is found, so every FindChild below has a root to
        // search.
        InitilizeTouchMarkerInfo();
        yield break;
    }

    /// <summary>
    /// TouchMarkerの初期化処理
    /// </summary>
    private void InitilizeTouchMarkerInfo()
    {
        m_touch_transform.gameObject.SetActive(true);
        // The player ring is recoloured once from the settings and then hidden;
        // OnPressDownCharacter shows it again on each press.
        m_touch_player_transform = m_touch_transform.FindChild(PrefabPath.touch_ring);
        foreach (var sprite in m_touch_player_transform.GetComponentsInChildren<UISprite>())
        {
            sprite.color = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Player_Color;
        }
        m_touch_player_transform.gameObject.SetActive(false);

        // This object is only a template: it stays hidden, and MakeTouchableList clones it and
        // activates each clone.
        m_touch_target_transform = m_touch_transform.FindChild(PrefabPath.touch_before);
        m_touch_target_transform.gameObject.SetActive(false);

        m_touch_enemy_transform = m_touch_transform.FindChild(PrefabPath.touch_enemy);
        // The child is looked up under the root, not under the enemy marker, and ChangeMarkerColor
        // uses it without a null check.
        m_touch_enemy_child = m_touch_transform.FindChild(PrefabPath.touch_child);
        // The animator and widget are set only when the enemy marker exists; the press-up, drag
        // and cancel handlers check the animator for null and skip the enemy-marker work without
        // it.
        if (m_touch_enemy_transform != null)
        {
            m_touch_enemy_animator = m_touch_enemy_transform.GetComponent<Animator>();
            m_touch_enemy_widget = m_touch_enemy_transform.GetComponent<UIWidget>();
        }
    }

    /// <summary>
    /// キャラタッチ処理
    /// UITouchButtonControlで呼び出される
    /// </summary>
    public void OnPressDownCharacter(GameObject obj)
    {
        // Ignores the press entirely while the quest menu reports field input as off, leaving
        // markers and gauges as they were.
        if (LocationEntityBase<QuestMainMenu>.getInstance().fieldInput == false)
        {
            return;
        }
        CharacterCore mine_core = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
        Vector3 localpos, screenpos;

        //マーカーの表示
        if (DevelopPlayerSettings.instance.battleOtherSetting.Touch_Player_Marker_Display)
        {
            if (m_touch_player_transform != null && !m_touch_player_transform.gameObject.activeSelf)
            {
                m_touch_player_transform.gameObject.SetActive(true);
            }

            localpos = Vector3.zero;
            // Converts the point one unit above the character to screen space, then to
            // marker-local space as (screen − CenterPosition) × Ratio. For example, screen point
            // (700, 400), centre (640, 360) and ratio 1.5 give a local position of (90, 60).
            screenpos = ObjectCamera.Fieldbox.WorldToScreenPoint(obj.transform.position + Vector3.up);

            if (m_touch_player_transform != null)
            {
                localpos.y = (screenpos.y - SystemBase<ScreenMarkerController>.Instance.CenterPosition.y) * SystemBase<ScreenMarkerController>.Instance.Ratio;
                localpos.x = (screenpos.x - SystemBase<ScreenMarkerController>.Instance.CenterPosition.x) * SystemBase<ScreenMarkerController>.Instance.Ratio;
                m_touch_player_transform.localPosition = localpos;
            }
        }

        //ゲージの非表示
        ObjectPlayer.ChangeGaugeActive(false, false);
        mine_core.ChangeGaugeHideStatus(true);

        SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(false);
        //ターゲットリストの作成
        if (ObjectEnemy.GetCharacters() != null)
        {
            // Only enemies whose CharacterCore exists and whose gauge reports alive get a hit
            // marker, so the list built here is what GetNearestCharacterFromTouchPosition
            // searches.
            foreach (GameObject enemy in ObjectEnemy.GetCharacters())
            {
                CharacterCore target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(enemy);
                if (target_core != null && target_core.GaugeController.isAlive())
                {
                    MakeTouchableList(mine_core, enemy);
                }
            }
        }

        //コルーチンの停止
        if (m_tracking_corutine != null)
        {
            // A new press stops any marker still tracking the previous target and clears that
            // target, so a release without a fresh drag cancels instead of resuming the old
            // tracking.
            StopCoroutine(m_tracking_corutine);
            m_disp_enemy_target = null;
        }

    }

    /// <summary>
    /// キャラタッチ終了処理
    /// UITouchButtonControlで呼び出される
    /// </summary>
    public bool OnPressUpCharacter(GameObject obj, bool is_touch = true)
    {
        // Because && binds tighter than ||, this reads as: the tutorial controller exists and
        // either the weak or the resist lock-on step has started.
        if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.LockOnWeakStart ||
            SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.LockOnResistStart)
        {
            // The tutorial path returns false while the normal path returns true, which lets the
            // caller tell the two apart.
            return OnPressUpCharacterTutorial(obj, is_touch);
        }

        //マーカーの非表示
        if (m_touch_player_transform != null && m_touch_player_transform.gameObject.activeSelf)
        {
            m_touch_player_transform.gameObject.SetActive(false);
        }

        //ターゲット処理
        if (m_touch_enemy_animator != null)
        {
            // Tracking starts only when a drag has chosen a target and the release counts as a
            // touch; is_touch false or no target plays CANCEL instead.
            if (m_disp_enemy_target != null && is_touch == true)
            {
                //コルーチンのスタート
                m_tracking_corutine = TrackingCorutine(m_disp_enemy_target, m_touch_enemy_transform, m_touch_enemy_widget);
                // The coroutine is stored before it is started so the next press can stop this
                // exact instance.
                ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.OUT);
                StartCoroutine(m_tracking_corutine);
            }
            else
            {
                ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.CANCEL);
            }
        }

        // Hit-marker clones are destroyed and the gauges and storm objects are shown again
        // whichever branch ran above.
        DeleteTouchableList();

        //ゲージの表示
        ObjectPlayer.ChangeGaugeActive(true, true);

        SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(true);

        return true;
    }

    private bool OnPressUpCharacterTutorial(GameObject obj, bool is_touch = true)
    {
        //マーカーの非表示
        if (m_touch_player_transform != null && m_touch_player_transform.gameObject.activeSelf)
        {
            m_touch_player_transform.gameObject.SetActive(false);
        }

        //ターゲット処理
        if (m_touch_enemy_animator != null)
        {
            if (m_disp_enemy_target != null && is_touch == true)
            {
                // With a target chosen, the weak step is ended and tracking is left to
                // WaitPauseCorutine. The resist step is ended without playing OUT or starting
                // tracking. Each End call completes only if its matching Check method last
                // received true.
                if (SystemBase<TutorialBattleController>.Instance.LockOnWeakStart)
                {
                    SystemBase<TutorialBattleController>.Instance.EndLockOnWeakTutorial();
                    StartCoroutine(WaitPauseCorutine());
                }
                else
                {
                    SystemBase<TutorialBattleController>.Instance.EndLockOnResistTutorial();
                }
            }
            else
            {
                ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.CANCEL);
            }
        }

        DeleteTouchableList();

        //ゲージの表示
        ObjectPlayer.ChangeGaugeActive(true, true);

        SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(true);

        return false;
    }

    private IEnumerator WaitPauseCorutine()
    {
        // Waits frame by frame until the quest menu reports characters running, then starts
        // tracking whatever target is current at that moment, not the one at release time.
        while(!APEvent_QuestMainMenu.Is_Character_Runing)
        {
            yield return true;
        }

        //コルーチンのスタート
        m_tracking_corutine = TrackingCorutine(m_disp_enemy_target, m_touch_enemy_transform, m_touch_enemy_widget);
        ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.OUT);
        StartCoroutine(m_tracking_corutine);

        yield break;
    }

    /// <summary>
    /// Plays CANCEL on the enemy marker from outside; the resist branch of the tutorial release
    /// does not do this itself.
    /// </summary>
    public void CancelResistMarker()
    {
        ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.CANCEL);
    }

    /// <summary>
    /// キャラの掴みはずし時のフック処理
    /// DevelopUIDragEvent.csの_OnDelegateDragEnemyで呼び出される
    /// </summary>
    public void NonDragEnemy()
    {
        if (m_touch_enemy_animator == null) return;

        // Clearing the target makes a following release play CANCEL. During the weak tutorial it
        // also resets the weak check to false, so EndLockOnWeakTutorial will not complete.
        if(m_disp_enemy_target != null)
        {
            m_disp_enemy_target = null;
            ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.CANCEL);

            if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.LockOnWeakStart)
            {
                SystemBase<TutorialBattleController>.Instance.CheckLockOnWeakTutorial(false);     
            }
        }
    }

    /// <summary>
    /// キャラを掴んだ時のフック処理
    /// DevelopUIDragEvent.csの_OnDelegateDragEnemyで呼び出される
    /// </summary>
    public void OnDragEnemy(GameObject player, GameObject enemy)
    {
        CharacterCore player_core = ObjectCharacterTemp.GetTemp<CharacterCore>(player);
        CharacterCore enemy_core = ObjectCharacterTemp.GetTemp<CharacterCore>(enemy);

        if (m_touch_enemy_animator != null)
        {
            // IN is played only when the dragged-over enemy changes, so repeated drag events over
            // the same enemy do not restart it, while the position and colour below are refreshed
            // on every call.
            if (m_disp_enemy_target == null || ! enemy.Equals(m_disp_enemy_target))
            {
                m_disp_enemy_target = enemy;
                ChangeTouchMarker(m_touch_enemy_animator, TOUCH_ANIME.IN);
            }
        }

        if (m_touch_enemy_transform != null && m_disp_enemy_target != null)
        {
            SetMarkerPositionAndColor(player_core, enemy_core, m_touch_enemy_transform);

            // The weak step checks whether the player is favoured against the enemy. The resist
            // step swaps the arguments to check the enemy against the player, and it also hands
            // over the player core that EndLockOnResistTutorial later stops.
            if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.LockOnWeakStart)
            {
                SystemBase<TutorialBattleController>.Instance.CheckLockOnWeakTutorial(MathStatus.JudgeOnFavoredTarget(player_core, enemy_core));
            }

            if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.LockOnResistStart)
            {
                SystemBase<TutorialBattleController>.Instance.CheckLockOnResistTutorial(MathStatus.JudgeOnFavoredTarget(enemy_core, player_core),player_core);
            }
        }
    }

    /// <summary>
    /// キャラ背面へのマーカー移動/色変更処理
    /// ドラッグイベント、ヒットマーカー動作の２つから呼び出される
    /// </summary>
    private void SetMarkerPositionAndColor(CharacterCore mine_core, CharacterCore target_core, Transform touch_tranform)
    {
        //背面への移動
        Vector3 localpos = Vector3.zero;
        // Same screen-to-local conversion as in OnPressDownCharacter, applied to the target's
        // position.
        Vector3 screenpos = ObjectCamera.Fieldbox.WorldToScreenPoint(target_core.transform.position + Vector3.up);
        localpos.y = (screenpos.y - SystemBase<ScreenMarkerController>.Instance.CenterPosition.y) * SystemBase<ScreenMarkerController>.Instance.Ratio;
        localpos.x = (screenpos.x - SystemBase<ScreenMarkerController>.Instance.CenterPosition.x) * SystemBase<ScreenMarkerController>.Instance.Ratio;
        touch_tranform.localPosition = localpos;
        //色の変更
        ChangeMarkerColor(MathStatus.JudgeOnFavoredTarget(mine_core, target_core), MathStatus.JudgeOnFavoredTarget(target_core, mine_core), touch_tranform);
    }

    /// <summary>
    /// タッチマーカーの色変更処理
    /// </summary>
    private void ChangeMarkerColor(bool is_weak, bool is_resist, Transform touch_transform)
    {
        Color normal_color = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Enemy_Normal_Color;
        // Weak takes priority over resist when both judgements are true. Every call also reports
        // to BattleAttributeController, passing true only in the weak case, including the calls
        // made for each hit-marker clone.
        if (is_weak)
        {
            normal_color = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Enemy_Weak_Color;
            SystemBase<BattleAttributeController>.Instance.CallDamageUp(true);
        }
        else if (is_resist)
        {
            normal_color = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Enemy_Resist_Color;
            SystemBase<BattleAttributeController>.Instance.CallDamageUp(false);
        }
        else
        {
            SystemBase<BattleAttributeController>.Instance.CallDamageUp(false);
        }

        // Recolours every active sprite under the given marker, whether it is the enemy marker or
        // a hit-marker clone.
        foreach (var sprite in touch_transform.GetComponentsInChildren<UISprite>())
        {
            sprite.color = normal_color;
        }

        // Only for the enemy marker: its child is briefly activated, because
        // GetComponentsInChildren without includeInactive skips inactive objects, then recoloured
        // and hidden again.
        if (touch_transform.Equals(m_touch_enemy_transform))
        {
            m_touch_enemy_child.gameObject.SetActive(true);
            foreach (var sprite in m_touch_enemy_child.GetComponentsInChildren<UISprite>())
            {
                sprite.color = normal_color;
            }
            m_touch_enemy_child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タッチマーカーのアニメーション切り替え処理
    /// </summary>
    private void ChangeTouchMarker(Animator touch_animator, TOUCH_ANIME touch_anime)
    {
        // Animator bool parameters are named after the enum members. All others are cleared before
        // the requested one is set, so exactly one of IN, OUT and CANCEL is true afterwards.
        foreach (var value in Enum.GetValues(typeof(TOUCH_ANIME)))
        {
            if (!value.Equals(touch_anime))
            {
                touch_animator.SetBool(value.ToString(), false);
            }
        }
        touch_animator.SetBool(touch_anime.ToString(), true);
    }

    /// <summary>
    /// ヒットマーカー作成用メソッド
    /// </summary>
    public void MakeTouchableList(CharacterCore mine_core, GameObject target)
    {
        // Requires initialization to have finished, since the template and root found there are
        // used here.
        CharacterCore target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
        GameObject obj = FactoryPrefab.Create(m_touch_target_transform.gameObject, m_touch_transform.gameObject);
        obj.SetActive(true);
        obj.name = string.Format("touchalbe.{0}", target.name);
        SetMarkerPositionAndColor(mine_core, target_core, obj.transform);

        // A second marker for the same character replaces the first: the old clone is destroyed
        // before the new one is stored, keeping one clone per key.
        if(m_touchable_list.ContainsKey(target_core))
        {
            GameObject.Destroy(m_touchable_list[target_core]);
            m_touchable_list.Remove(target_core);
        }
        m_touchable_list.Add(target_core, obj);
    }

    /// <summary>
    /// ヒットマーカー削除用メソッド
    /// </summary>
    public void DeleteTouchableList()
    {
        if (m_touchable_list.Count < 1) { return; }
        foreach (GameObject obj in m_touchable_list.Values)
        {
            GameObject.Destroy(obj);
        }
        // Clearing after destroying keeps the dictionary from holding references to destroyed
        // objects.
        m_touchable_list.Clear();
    }

    /// <summary>
    /// タッチ位置から一番近いキャラクターの取得
    /// </summary>
    public GameObject GetNearestCharacterFromTouchPosition(Vector3 position)
    {
        // The touch position is converted to marker-local space the same way markers are placed,
        // so distances compare like with like.
        var value = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Enemy_Radius;
        var converted = Vector3.zero;
        converted.y = (position.y - SystemBase<ScreenMarkerController>.Instance.CenterPosition.y) * SystemBase<ScreenMarkerController>.Instance.Ratio;
        converted.x = (position.x - SystemBase<ScreenMarkerController>.Instance.CenterPosition.x) * SystemBase<ScreenMarkerController>.Instance.Ratio;
        GameObject resultCharacter = null;
        Transform resultMarker = null;

        foreach (var pair in m_touchable_list)
        {
            var distance = Vector3.Distance(converted, pair.Value.transform.localPosition);
            // The search radius shrinks to each accepted distance, so the result is the nearest
            // marker within Touch_Enemy_Radius. With radius 100 and markers at 80, 50 and 120, the
            // picks are 80 then 50, and 120 is rejected. On ties the later entry wins; an empty
            // list, or no marker in range, gives null.
            if (distance <= value)
            {
                value = Vector3.Distance(converted, pair.Value.transform.localPosition);
                resultCharacter = pair.Key.gameObject;
                resultMarker = pair.Value.transform;

            }
        }

        return resultCharacter;
    }

    /// <summary>
    /// トラッキング追跡コルーチン
    /// </summary>
    private IEnumerator TrackingCorutine(GameObject target,Transform target_transform, UIWidget target_widget)
    {
        // Repositions the marker over the target each frame until the widget's alpha is at or
        // below m_tracking_value (0.01), which ends the coroutine; a new press stops it earlier.
        while (target_widget.alpha > m_tracking_value)
        {
            Vector3 set_position = Vector3.zero;
            Vector3 screenpoint = ObjectCamera.Fieldbox.WorldToScreenPoint(target.transform.position + Vector3.up);
            set_position.y = (screenpoint.y - SystemBase<ScreenMarkerController>.Instance.CenterPosition.y) * SystemBase<ScreenMarkerController>.Instance.Ratio;
            set_position.x = (screenpoint.x - SystemBase<ScreenMarkerController>.Instance.CenterPosition.x) * SystemBase<ScreenMarkerController>.Instance.Ratio;
            target_transform.localPosition = set_position;
            yield return true;
        }
        yield break;
    }

}
